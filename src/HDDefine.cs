// HeroDataFile.cs names HeroUpgradeType without a using of its own.
global using HDDefine;

namespace HDDefine
{
    public enum PriceType
    {
        Gold,
        Soul,
        UpgradeStone,
    }

    /// <summary>
    /// The save keeps types 0..4; item types 0..4 cast straight to these.
    /// </summary>
    public enum BuffType
    {
        Buff_GetGold,
        Buff_GetUpgradeStone,
        Buff_AddDemage,
        Buff_AddUpgradeRate,
        Buff_AutoPlay,
        Max,
    }

    /// <summary>
    /// Ten slots (UserInfo.DecoLevel); the turrets stay contiguous at the end.
    /// </summary>
    public enum DecoType
    {
        Deco_HeroCopy = 0,
        Deco_CoinBank,
        Deco_HeroCoating,
        Deco_EmergencyRescue,
        Deco_StrengthRescue,
        Deco_ThunderboltTemple,
        Deco_DevilTemple,
        Deco_Turret_1,
        Deco_Turret_2,
        Deco_Turret_3,
        Deco_Turret_4 = Deco_Turret_3,
        Deco_Max = 10,
    }

    public enum HeroUpgradeType
    {
        NormalUpgrade,
        BonusUpgrade,
        Max,

        Normal = NormalUpgrade,
        Bonus = BonusUpgrade,
    }

    /// <summary>
    /// Names are the skeleton's animation names.
    /// </summary>
    public enum AnimationType
    {
        None,
        waiting,
        walking,
        attack,
        dead,
    }

    public enum HDCountryCode
    {
        None = 0,
        US,
        KR,
        JP,
        TW,
        CN,
        FR,
        ES,
    }

    public enum RankRefreshState
    {
        NONE,
        Refreshing,
        Finish,
        Error,
    }

    /// <summary>
    /// Order of GameCategoryTaps.TapList.
    /// </summary>
    public enum CategoryTapButtonType
    {
        Hero,
        Training,
        Item,
        Shop,
        Deco,
    }

    public enum TabType
    {
        Traning,
    }

    public enum PopupType
    {
        PreferencePopup,
        CouponPopup,
        CouponTextPopup,
        UpgradePopup,
        BannerPopup,
        ExitPopup,
    }

    public enum PopupAddType
    {
        Overlap,
        PrevDelete,
        Push,
    }

    public enum PopupAnimationType
    {
        UpDown,
        DownUp,
        Scale1,
        Scale2,
        Left,
        Toast,
    }

    public enum PopupStyle
    {
        OK,
    }

    public enum EffectType
    {
        LevelUP,
        HeroHud,
    }
}
