/*
 * Switches between category pages with a row of tab buttons, so that the selected tab's page is
 * the one shown. Start points every button at TapButtonClick, deselects all of them and hides all
 * pages, then selects the entry for the starting TapType. TapButtonClick finds the entry for the
 * current TapType and turns it off, stores the new type, then turns on the matching entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GameCategoryTaps : MonoBehaviour
{
    public List<TapInfo> TapList;
    public HDDefine.CategoryTapButtonType TapType;

    // Use this for initialization
    void Start()
    {
        TapList.ForEach(delegate (TapInfo i)
        {
            i.Button.onClick = TapButtonClick;
            i.Button.GetComponent<TapButton>().UnSelect();
            i.Page.gameObject.SetActive(false);
        });

        // The starting tab is found by its position in the list, so TapList must be in enum order.
        // Clicks look entries up by their TapType field instead.
        TapList[(int)TapType].Button.GetComponent<TapButton>().Select();
        TapList[(int)TapType].Page.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }


    void TapButtonClick(HDDefine.CategoryTapButtonType TapType)
    {
        TapInfo TapData = TapList.Find(delegate (TapInfo i)
        {
            return i.TapType == this.TapType;
        });

        TapData.Button.GetComponent<TapButton>().UnSelect();
        TapData.Page.gameObject.SetActive(false);

        // The parameter hides the field of the same name, so the field is written here before the
        // second Find uses it.
        this.TapType = TapType;

        TapData = TapList.Find(delegate (TapInfo i)
        {
            return i.TapType == this.TapType;
        });

        TapData.Button.GetComponent<TapButton>().Select();
        TapData.Page.gameObject.SetActive(true);
    }

    [System.Serializable]
    public class TapInfo
    {
        public HDDefine.CategoryTapButtonType TapType;
        public UIScrollView Page;
        public TapButton Button;
    }
}
