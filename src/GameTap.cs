/*
 * Fills a grid with one button for each data row of the single category chosen by TapType. Start
 * creates the button dictionary, gets the UIGrid on the same object, runs the loader for that
 * category and then lays out the grid. Each loader loads the prefab at PrefabPath through
 * AssetsManager, initializes it with a data row from DataManager and parents it under this object.
 * Training buttons are also added to DataManager's TraningButtonList.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTap : MonoBehaviour
{
    public string PrefabPath;
    public HDDefine.CategoryTapButtonType TapType;

    UIGrid Grid;

    /// <summary>
    /// Hero buttons keyed by the hero data's Index. Only LoadHeroButton fills it, and Add throws if
    /// two heroes share an Index.
    /// </summary>
    Dictionary<int, HeroButton> ButtonList;

    // Use this for initialization
    void Start()
    {
        ButtonList = new Dictionary<int, HeroButton>();
        Grid = GetComponent<UIGrid>();

        switch (TapType)
        {
            case HDDefine.CategoryTapButtonType.Hero:
                LoadHeroButton();
                break;
            case HDDefine.CategoryTapButtonType.Training:
                LoadTraningButton();
                break;
            case HDDefine.CategoryTapButtonType.Item:
                LoadItemButton();
                break;
            case HDDefine.CategoryTapButtonType.Shop:
                LoadShopButton();
                break;
            case HDDefine.CategoryTapButtonType.Deco:
                LoadDecoButton();
                break;
        }

        // Layout runs after all buttons are parented. Setting repositionNow also asks the grid for
        // another layout pass.
        Grid.Reposition();
        Grid.repositionNow = true;

    }

    void LoadHeroButton()
    {
        for (int i = 0; i < DataManager.GetInstance().GetHeroDataCount(); i++)
        {
            HeroButton button = AssetsManager.GetInstance().Load<HeroButton>(PrefabPath);
            HeroData Data = DataManager.GetInstance().GetHeroData(i);

            ButtonList.Add(Data.Index, button);

            // The local transform is reset before parenting, and SetParent with false keeps these
            // local values under the new parent.
            button.transform.localPosition = Vector3.zero;
            button.transform.localRotation = Quaternion.identity;
            button.transform.localScale = Vector3.one;

            button.Initialize(Data);
            button.transform.SetParent(transform, false);
        }
    }
    void LoadTraningButton()
    {
        for (int i = 0; i < DataManager.GetInstance().GetHeroDataCount(); i++)
        {
            TraningButton button = AssetsManager.GetInstance().Load<TraningButton>(PrefabPath);
            HeroData Data = DataManager.GetInstance().GetHeroData(i);

            button.Initialize(Data);
            button.transform.SetParent(transform, false);

            // Each training button is also registered in DataManager's shared list. The list is
            // added to here and is not cleared.
            DataManager.GetInstance().TraningButtonList.Add(button);
        }
    }
    void LoadItemButton()
    {
        for (int i = 0; i < DataManager.GetInstance().GetItemDataCount(); i++)
        {
            ItemButton button = AssetsManager.GetInstance().Load<ItemButton>(PrefabPath);
            ItemData Data = DataManager.GetInstance().GetItemData(i);

            button.Initialize(Data);
            button.transform.SetParent(transform, false);
        }
    }
    void LoadShopButton()
    {
        for (int i = 0; i < DataManager.GetInstance().GetShopDataCount(); i++)
        {
            ShopButton button = AssetsManager.GetInstance().Load<ShopButton>(PrefabPath);
            ShopData Data = DataManager.GetInstance().GetShopData(i);

            button.Initialize(Data);
            button.transform.SetParent(transform, false);
        }
    }

    void LoadDecoButton()
    {
        // Iterates decoration enum values from Deco_HeroCopy up to but not including Deco_Max;
        // DecoLevel must have that many entries.
        for (HDDefine.DecoType i = HDDefine.DecoType.Deco_HeroCopy; i < HDDefine.DecoType.Deco_Max; i++)
        {
            DecoButton button = AssetsManager.GetInstance().Load<DecoButton>(PrefabPath);
            // The starting level for each decoration is read from the user info array, indexed by
            // the enum value.
            button.Initialize(i, DataManager.GetInstance().GetUserInfo().DecoLevel[(int)i]);
            button.transform.SetParent(transform, false);
        }
    }


    // Update is called once per frame
    void Update()
    {

    }

}
