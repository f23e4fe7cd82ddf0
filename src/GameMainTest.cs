/*
 * While the Up arrow is held, this ChildMain adds the configured upgrade stones, gold and soul
 * through DataManager every frame. It then refreshes the currency labels through the gameMain it
 * inherits.
 */
using UnityEngine;

public class GameMainTest : ChildMain {

    public int addClick;
    public int addGold;
    public int addSoul;
    public int addUpgradeStone;
    public int CtrlPressInRate;

    void Update()
    {
        if (int.MaxValue < addGold)
        {
            addGold = int.MaxValue;
        }

        if ( Input.GetKey(KeyCode.UpArrow))
        {
            // Holding Right Control multiplies each amount by CtrlPressInRate. Since the code runs
            // on every held frame, addGold 100 with rate 10 adds 1000 gold per frame.
            if ( Input.GetKey(KeyCode.RightControl))
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.UpgradeStone, addUpgradeStone * CtrlPressInRate);
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Gold, addGold * CtrlPressInRate);
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Soul, addSoul * CtrlPressInRate);
            }
            else
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.UpgradeStone, addUpgradeStone);
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Gold, addGold);
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Soul, addSoul);
            }
            gameMain.RefreshUserInfo();
        }
    }
}
