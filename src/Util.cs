using UnityEngine;
using System.Collections;
using HDTextLanguage;

public static class Util
{
    /// <summary>
    /// True with the chance rate (0..1); 1 or more always, 0 or less never.
    /// </summary>
    public static bool RateCheck(float rate)
    {
        if (rate >= 1f)
            return true;

        if (rate <= 0f)
            return false;

        return Random.value < rate;
    }

    /// <summary>
    /// True when the player's purse holds at least price of the type.
    /// </summary>
    public static bool PriceCheck(HDDefine.PriceType type, int price)
    {
        DataManager.UserInfo userInfo = DataManager.GetInstance().GetUserInfo();

        switch (type)
        {
            case HDDefine.PriceType.Gold:
                return price <= 0 || userInfo.Gold >= (ulong)price;
            case HDDefine.PriceType.Soul:
                return userInfo.Soul >= price;
            case HDDefine.PriceType.UpgradeStone:
                return userInfo.UpgradeStone >= price;
        }

        return false;
    }

    public static void UpdateText(UILabel label, string key)
    {
        label.text = TextManager.GetInstance().GetText(key);
    }

    /// <summary>
    /// The key's text with {0}, {1}… replaced by values in order.
    /// </summary>
    public static void UpdateTextAndValue(UILabel label, string key, string[] values)
    {
        string text = TextManager.GetInstance().GetText(key);

        for (int i = 0; i < values.Length; i++)
        {
            text = text.Replace("{" + i + "}", values[i]);
        }

        label.text = text;
    }

    /// <summary>
    /// Runs action after delay seconds through a coroutine on behaviour (at once when delay is 0).
    /// </summary>
    public static void FuncAfterCallBack(MonoBehaviour behaviour, float delay, System.Action action)
    {
        behaviour.StartCoroutine(CallAfter(delay, action));
    }

    static IEnumerator CallAfter(float delay, System.Action action)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        action();
    }
}
