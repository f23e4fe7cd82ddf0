/*
 * Shows one decoration in the shop list and lets the player buy or upgrade it with Soul currency.
 * Initialize stores the decoration type and the owned level, then calls RefreshInfo. RefreshInfo
 * reads the row for the next level from DataManager, or the current row when there is no next
 * level. It uses that row to choose which of the buy, upgrade and max buttons is visible and to
 * fill the image, texts and price. BuyDecoClick spends the price, raises the stored level in the
 * user info, reruns Initialize with the new level, applies the buff, refreshes the user display
 * and saves.
 */
using UnityEngine;
using HDPopup;
using HDTextLanguage;

public class DecoButton : MonoBehaviour
{
    public UISprite Image;
    public UILabel Level;
    public UILabel Title;
    public UILabel Description;
    public UILabel SubDescription;
    public UILabel Price;

    public HDButton BuyDecoButton;
    public HDButton UpgradeDecoButton;
    public HDButton MaxDecoButton;

    /// <summary>
    /// The decoration this entry shows and the level the player owns; level 0 means it has not been
    /// bought yet.
    /// </summary>
    HDDefine.DecoType decoType;
    int level;

    public void Initialize(HDDefine.DecoType decoType,int level)
    {
        this.decoType = decoType;
        this.level = level;

        RefreshInfo();
    }

    public void BuyDecoClick()
    {
        // The price comes from the next level's row, so an item at level 2 costs what the level 3
        // row lists. At the last level the current level's row is used instead.
        DecoData decoData = DataManager.GetInstance().GetDecoData(decoType, level + 1);

        if (decoData == null)
            decoData = DataManager.GetInstance().GetDecoData(decoType, level);

        if (decoData == null)
            return;

        if (Util.PriceCheck(HDDefine.PriceType.Soul, decoData.decoPrice))
        {
            DataManager.GetInstance().MinusPrice(HDDefine.PriceType.Soul, decoData.decoPrice);
            // The level is raised in the user info first, so that Initialize at the next line sets
            // the level field to the new value before the buff and the redraw use it.
            DataManager.GetInstance().GetUserInfo().DecoLevel[(int)decoType]++;

            Initialize(decoType, DataManager.GetInstance().GetUserInfo().DecoLevel[(int)decoType]);
            // level here is the field Initialize has just updated, so the buff is added for the
            // newly reached level.
            DataManager.GetInstance().gameMain.decoBuff.AddDecoBuff(decoType, level);
            DataManager.GetInstance().gameMain.RefreshUserInfo();
            DataManager.GetInstance().SaveDataFile();
        }
        else
            PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("SoulLessText"));
    }

    /// <summary>
    /// Picks the visible controls from the owned level, then fills the texts from the next level's
    /// row, or from the current row at the top level.
    /// </summary>
    void RefreshInfo()
    {

        // At level 0 only the buy button and the price show. From level 1 the "+level" label
        // shows, together with either the upgrade button or the max button.
        if(level==0)
        {
            Level.gameObject.SetActive(false);
            BuyDecoButton.gameObject.SetActive(true);
            UpgradeDecoButton.gameObject.SetActive(false);
            MaxDecoButton.gameObject.SetActive(false);
            Price.gameObject.SetActive(true);
        }
        else
        {
            Level.gameObject.SetActive(true);
            Level.text = string.Format("+{0}", level);
            BuyDecoButton.gameObject.SetActive(false);
            // A missing row for level+1 marks the top level: the max button is shown and the price
            // is hidden.
            if (DataManager.GetInstance().GetDecoData(decoType, level + 1) == null)
            {
                MaxDecoButton.gameObject.SetActive(true);
                UpgradeDecoButton.gameObject.SetActive(false);
                Price.gameObject.SetActive(false);
            }
            else
            {
                UpgradeDecoButton.gameObject.SetActive(true);
                MaxDecoButton.gameObject.SetActive(false);
                Price.gameObject.SetActive(true);
            }
        }

        DecoData decoData = DataManager.GetInstance().GetDecoData(decoType, level+1);

        if (decoData == null)
            decoData = DataManager.GetInstance().GetDecoData(decoType, level);

        switch(decoData.decoType)
        {
            case HDDefine.DecoType.Deco_Turret_1:
            case HDDefine.DecoType.Deco_Turret_2:
            case HDDefine.DecoType.Deco_Turret_3:
                // Before purchase or at the top level one value is shown; in between, the text
                // shows the current value and the next one.
                if (level == 0 || DataManager.GetInstance().GetDecoData(decoType,level+1) == null)
                    Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text06", new string[] { decoData.value.ToString() });
                else
                    Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text07", new string[] { DataManager.GetInstance().GetDecoData(decoType, level).value.ToString(), decoData.value.ToString() });
                break;
            case HDDefine.DecoType.Deco_ThunderboltTemple:
                if (level == 0 || DataManager.GetInstance().GetDecoData(decoType, level + 1) == null)
                    Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text08", new string[] { (decoData.value*0.001f).ToString() });
                else
                    Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text09", new string[] { (DataManager.GetInstance().GetDecoData(decoType, level).value * 0.001f).ToString(), (decoData.value * 0.001f).ToString() });
                break;
            default:
                // Other decorations show time when their time is above zero. Otherwise they show
                // their rate as a percent, so a rate of 0.15 is shown as 15.
                if (decoData.time > 0)
                {
                    if (level == 0 || DataManager.GetInstance().GetDecoData(decoType, level + 1) == null)
                        Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text05", new string[] { decoData.time.ToString() });
                    else
                        Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text03", new string[] { DataManager.GetInstance().GetDecoData(decoType, level).time.ToString(), decoData.time.ToString() });
                }
                else
                {
                    if (level == 0 || DataManager.GetInstance().GetDecoData(decoType, level + 1) == null)
                        Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text04", new string[] { (decoData.rate * 100).ToString() });
                    else
                        Util.UpdateTextAndValue(SubDescription, "Deco_Menu_Text02", new string[] { (DataManager.GetInstance().GetDecoData(decoType, level).rate * 100).ToString(), (decoData.rate * 100).ToString() });
                }
                break;
        }

        Image.spriteName = decoData.imageName;

        Image.MakePixelPerfect();

        // Limits the sprite to 130 high and keeps its aspect: a 200x260 sprite gets factor 0.5 and
        // becomes 100x130.
        if (Image.height > 130)
        {
            float fAdjust = 130f / Image.height;

            Image.width = (int)(Image.width * fAdjust);
            Image.height = (int)(Image.height * fAdjust);
        }

        Util.UpdateText(Title, decoData.name);
        Util.UpdateText(Description, decoData.description);

        // Shows the price of the row chosen above. At the top level that is the current level's
        // price, but the label is hidden there.
        Price.text = decoData.decoPrice.ToString();
    }
}
