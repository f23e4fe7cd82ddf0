/*
 * Drives the settings popup: on initialization it reads the BGM, sound and push flags from
 * DataManager, shows the matching On or Off label and sprite for each, and fills the captions from
 * TextManager plus a language name picked by the country code. Each toggle handler flips its flag
 * on the shared DataManager first and then redraws its own pair of objects from the new value, so
 * the screen and the stored flag stay in step. The other handlers hand off to Google Play screens,
 * PopupManager popups and toasts, or an external store page.
 */
using HDDefine;
using HDPopup;
using HDTextLanguage;
using UnityEngine.Advertisements;
using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// Fills in the PopupBase hooks; only InitializePopup does any work among them, and the button
/// handlers below carry the rest.
/// </summary>
public class PreferencesPopup : PopupBase
{
    #region Text

    /// <summary>
    /// Captions for the three toggle rows; each is null-checked before its text is set, so a row
    /// may be left unassigned.
    /// </summary>
    public UILabel BGMLabel = null;
    public UILabel SoundLabel = null;
    public UILabel NotiLabel = null;

    #endregion

    #region BGM

    /// <summary>
    /// For each toggle the On label and sprite are active together and the Off pair is their exact
    /// opposite, so only one pair is visible at a time.
    /// </summary>
    public GameObject BGMOnLabel = null;
    public GameObject BGMOffLabel = null;
    public GameObject BGMOnSprite = null;
    public GameObject BGMOffSprite = null;
    public UISprite BGMSprite = null;

    #endregion

    #region SoundFlag

    /// <summary>
    /// Same On/Off pairing as the BGM group, driven by m_bSoundFlag.
    /// </summary>
    public GameObject SoundOnLabel = null;
    public GameObject SoundOffLabel = null;
    public GameObject SoundOnSprite = null;
    public GameObject SoundOffSprite = null;
    public UISprite SoundSprite = null;

    #endregion

    #region PushFlag

    /// <summary>
    /// Same On/Off pairing, driven by m_bPushNotificationFlag.
    /// </summary>
    public GameObject PushOnLabel = null;
    public GameObject PushOffLabel = null;
    public GameObject PushOnSprite = null;
    public GameObject PushOffSprite = null;
    public UISprite PushSprite = null;

    #endregion

    #region Text

    /// <summary>
    /// Captions filled from text keys in InitializePopup; there all of them except TitleLabel are
    /// checked for null first.
    /// </summary>
    public UILabel ReviewLabel = null;
    public UILabel MagicStoneLabel = null;
    public UILabel RankingLabel = null;
    public UILabel AchievementLabel = null;
    public UILabel CouponLabel = null;
    public UILabel SaveDataLabel = null;
    public UILabel LoadDataLabel = null;
    public UILabel TitleLabel = null;
    public UILabel IDLabel = null;
    public UILabel LanguageLabel = null;
    public UILabel UUIDLabel = null;

    #endregion

    #region Method
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;// 관리할 게임 오브젝트 설정 
        SetAppearAnimationType(PopupAnimationType.Scale2);

        // Sound Check 
        if (Unity_Singleton<DataManager>.GetInstance().m_bSoundFlag)
        {
            // Sound on shows the On pair and hides the Off pair; sound off does the reverse.
            SoundOnSprite.SetActive(true);
            SoundOnLabel.SetActive(true);

            SoundOffLabel.SetActive(false);
            SoundOffSprite.SetActive(false);
        }
        else
        {
            SoundOffLabel.SetActive(true);
            SoundOffSprite.SetActive(true);

            SoundOnSprite.SetActive(false);
            SoundOnLabel.SetActive(false);
        }

        // BGM and push show their flags as well
        bool bBGM = Unity_Singleton<DataManager>.GetInstance().m_bBGMFlag;
        // Same rule written with the flag and its negation: bBGM true shows the On pair and hides
        // the Off pair, false does the opposite.
        BGMOnSprite.SetActive(bBGM);
        BGMOnLabel.SetActive(bBGM);
        BGMOffLabel.SetActive(!bBGM);
        BGMOffSprite.SetActive(!bBGM);

        bool bPush = Unity_Singleton<DataManager>.GetInstance().m_bPushNotificationFlag;
        PushOnSprite.SetActive(bPush);
        PushOnLabel.SetActive(bPush);
        PushOffLabel.SetActive(!bPush);
        PushOffSprite.SetActive(!bPush);

        // ids
        if (IDLabel != null)
        {
            // Shows the DataManager's UniqueID after a fixed "ID : " prefix.
            IDLabel.text = "ID : " + Unity_Singleton<DataManager>.GetInstance().UniqueID;
        }

        // Text
        if (BGMLabel != null)
        {
            // Each caption comes from TextManager by its key, so the words follow the current
            // language table.
            BGMLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_BGMText");
        }

        if (SoundLabel != null)
        {
            SoundLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_SoundText");
        }

        if (NotiLabel != null)
        {
            NotiLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_NotiText");
        }

        if (RankingLabel != null)
        {
            RankingLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_RankingText");
        }

        if (AchievementLabel != null)
        {
            AchievementLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_AchieveText");
        }

        if (ReviewLabel != null)
        {
            ReviewLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_ReviewText");
        }

        if (CouponLabel != null)
        {
            CouponLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_CouponText");
        }

        if (SaveDataLabel != null)
        {
            SaveDataLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_SaveDataText");
        }

        if (LoadDataLabel != null)
        {
            LoadDataLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_LoadDataText");
        }

        // TitleLabel has no null check, so it must be assigned or this line throws a
        // NullReferenceException and the language label below is never set.
        TitleLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Preferences_Title");

        if (LanguageLabel != null)
        {
            // Writes each language's name in its own script; a country code not listed here leaves
            // LanguageLabel's text as it was.
            switch (Unity_Singleton<DataManager>.GetInstance().CountryCode)
            {
                case HDCountryCode.US:
                    LanguageLabel.text = "English";
                    break;
                case HDCountryCode.ES:
                    LanguageLabel.text = "Español";
                    break;
                case HDCountryCode.FR:
                    LanguageLabel.text = "Français";
                    break;
                case HDCountryCode.JP:
                    LanguageLabel.text = "日本語";
                    break;
                case HDCountryCode.KR:
                    LanguageLabel.text = "한국어";
                    break;
                case HDCountryCode.CN:
                    LanguageLabel.text = "简体中文";
                    break;
                case HDCountryCode.TW:
                    LanguageLabel.text = "繁體中文";
                    break;
            }
        }
    }

    /// <summary>
    /// The remaining PopupBase hooks do nothing for this popup.
    /// </summary>
    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
    }


    public void BGMButtonClick()
    {
        // Flips the stored flag first, so the volume assignment and the redraw below both see the
        // new value.
        Unity_Singleton<DataManager>.GetInstance().m_bBGMFlag = !Unity_Singleton<DataManager>.GetInstance().m_bBGMFlag;
        // Hands the boolean flag straight to SoundManager.bgmVolume, so music follows the toggle
        // at once.
        Unity_Singleton<HDSound.SoundManager>.GetInstance().bgmVolume = Unity_Singleton<DataManager>.GetInstance().m_bBGMFlag;

        if (Unity_Singleton<DataManager>.GetInstance().m_bBGMFlag)
        {
            BGMOnSprite.SetActive(true);
            BGMOnLabel.SetActive(true);

            BGMOffLabel.SetActive(false);
            BGMOffSprite.SetActive(false);
        }
        else
        {
            BGMOnSprite.SetActive(false);
            BGMOnLabel.SetActive(false);

            BGMOffLabel.SetActive(true);
            BGMOffSprite.SetActive(true);
        }
    }
    public void SoundButtonClick()
    {
        // Flips the sound flag, then switches gameMain's AudioListener to match; with the listener
        // disabled Unity plays nothing through it.
        Unity_Singleton<DataManager>.GetInstance().m_bSoundFlag = !Unity_Singleton<DataManager>.GetInstance().m_bSoundFlag;

        if (Unity_Singleton<DataManager>.GetInstance().m_bSoundFlag)
        {
            SoundOnSprite.SetActive(true);
            SoundOnLabel.SetActive(true);

            SoundOffLabel.SetActive(false);
            SoundOffSprite.SetActive(false);

            Unity_Singleton<DataManager>.GetInstance().gameMain.audioLIstener.enabled = true;
        }
        else
        {

            SoundOffLabel.SetActive(true);
            SoundOffSprite.SetActive(true);

            SoundOnSprite.SetActive(false);
            SoundOnLabel.SetActive(false);

            Unity_Singleton<DataManager>.GetInstance().gameMain.audioLIstener.enabled = false;
        }
    }

    public void NotiButtonClick()
    {
        // Flips the push flag; only the Off branch does more than redraw the icons.
        Unity_Singleton<DataManager>.GetInstance().m_bPushNotificationFlag = !Unity_Singleton<DataManager>.GetInstance().m_bPushNotificationFlag;

        if (Unity_Singleton<DataManager>.GetInstance().m_bPushNotificationFlag)
        {
            PushOnSprite.SetActive(true);
            PushOnLabel.SetActive(true);

            PushOffLabel.SetActive(false);
            PushOffSprite.SetActive(false);
        }
        else
        {
            PushOffLabel.SetActive(true);
            PushOffSprite.SetActive(true);

            PushOnSprite.SetActive(false);
            PushOnLabel.SetActive(false);

            // Turning push off cancels every scheduled local notification through
            // AndroidNotificationManager; turning it back on only changes the flag and the icons.
            AndroidNotificationManager.Instance.CancelAllLocalNotifications();
        }
    }

    public void EvaluateButtonClick()
    {
    }

    public void RankingButtonClick()
    {
        // Opens the Google Play Games leaderboard list.
        GooglePlayManager.Instance.ShowLeaderBoardsUI();
    }

    public void AchievementClick()
    {
        // Opens the Google Play Games achievements screen.
        GooglePlayManager.Instance.ShowAchievementsUI();
    }



    public void SaveDataClick()
    {
        // The save, load and language buttons only raise a toast with the "NextUpdateWaitText"
        // string.
        Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("NextUpdateWaitText"));
    }
    public void LoadDataClick()
    {
        Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("NextUpdateWaitText"));
    }

    public void FacebookLoginButtonClick()
    {

    }
    public void GoogleLoginButtonClick()
    {
    }

    public void ReviewButtonClick()
    {
        string url = "market://details?id=com.example.app";
        // Hands the store page URL to the operating system through Application.OpenURL.
        Application.OpenURL(url);
    }
    public void CouponButtonClick()
    {
        // Asks PopupManager for a CouponPopup with PopupAddType.Overlap.
        Unity_Singleton<PopupManager>.GetInstance().CreatePopup(PopupType.CouponPopup, PopupAddType.Overlap);
    }

    public void LanguageButtonClick()
    {
        Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("NextUpdateWaitText"));
    }
    #endregion
}
