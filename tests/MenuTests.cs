/*
 * Checks menus, popups, saving and loading, localisation and sound by steering the game through
 * Play, Host and EngineHost. Facts that need coupons or sign-in start the local server on 8413 and
 * stop it in finally. ToMainNoBanner enters battle, waits for the banner popup and closes it, so
 * those facts begin with no popup open. OpenCoupon reaches the coupon popup through the settings
 * popup, and SendCoupon types a code and confirms it. Several facts restart the game on a kept
 * data directory to compare what was saved with what loads back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using HDDefine;
using HDPopup;

public class MenuTests
{
    /// <summary>
    /// Must stay on the same port as the Play.Server(8413) call in Server.
    /// </summary>
    const string Url = "http://127.0.0.1:8413/";
    /// <summary>
    /// Both prefixes end in "/" so child names can be appended directly.
    /// </summary>
    const string Pref = "Main/PopupParent/PreferencePopup(Clone)/";
    const string Coupon = "Main/PopupParent/CouponPopup(Clone)/";

    static GameServer Server()
    {
        return Play.Server(8413);
    }

    static void Key(KeyCode key)
    {
        // Press and release each get their own frame, so two Key calls in a row give two separate
        // key-down edges.
        EngineHost.SetKey(key, true);
        Play.Frames(1f / 30);
        EngineHost.SetKey(key, false);
        Play.Frames(1f / 30);
    }

    static bool Active(string path)
    {
        // Host.Find can return null for a missing path. activeInHierarchy is false if any parent
        // is inactive, unlike activeSelf.
        GameObject go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    static PopupManager Popups { get { return PopupManager.GetInstance(); } }

    // Into the battle, the banner up and closed again.
    static string ToMainNoBanner(string server = Play.NoServer)
    {
        // The banner appears about 1.2 seconds after entering battle, and its close takes about
        // 0.7 seconds, so the popup count is back to 0. Returns the data directory for later
        // restarts.
        string dir = Play.ToMain(server);
        Play.Frames(1.2f);
        Play.Tap("Main/PopupParent/BannerPopup(Clone)/CloseButton");
        Play.Frames(0.7f);
        Assert.Equal(0, Popups.PopupOpenCount());
        return dir;
    }

    static void OpenCoupon()
    {
        Play.Tap("Main/Hud/OptionButton");
        Play.Frames(0.5f);
        Play.Tap(Pref + "CouponButton");
        Play.Frames(0.5f);
    }

    static void SendCoupon(string code)
    {
        // Host.Type returns whether the text went into the input; a false result fails here
        // instead of sending an empty code.
        Assert.True(Host.Type(Coupon + "Input", code));
        Play.Tap(Coupon + "OkButton");
        Play.Frames(0.5f);
    }

    static void BuyItem(int row)
    {
        Play.Tap("Main/Tabs/ItemTab");
        // Row 0 is the bare clone name, and later rows take a bracketed index, as with the hero
        // buttons in BattleTests.
        Play.Tap("Main/Tabs/ItemPage/ItemButton(Clone)" + (row > 0 ? "[" + row + "]" : "") + "/BuyButton");
    }

    [Fact]
    public void SaveRestore()
    {
        string dir = ToMainNoBanner();
        Play.User.Soul = 30;
        // Nothing is saved on entering battle. Buying item 1 is what first writes SaveData.
        Assert.Equal("", PlayerPrefs.GetString("SaveData"));
        BuyItem(1);
        string saved = PlayerPrefs.GetString("SaveData");
        Assert.NotEmpty(saved);
        // Gold changed after the purchase stays out of the save for at least 26 seconds and is in
        // it by 31 seconds, so the next automatic save falls in that window.
        Play.User.Gold = 777;
        Play.Data.gameMain.RefreshUserInfo();
        Play.Frames(26);
        Assert.Equal(saved, PlayerPrefs.GetString("SaveData"));
        Play.Frames(5);
        Assert.NotEqual(saved, PlayerPrefs.GetString("SaveData"));

        // Reloading from the same directory shows the 777 gold from the later save. Souls read 20
        // (30 minus the item's cost), and the bought item left a gold buff running.
        Play.ToMain(dataDir: dir);
        Assert.Equal("777", Play.Text("Main/Hud/Gold"));
        Assert.Equal("20", Play.Text("Main/Hud/Soul"));
        Assert.True(Active("Main/Hud/GoldBuff"));
        Assert.StartsWith("00:", Play.Text("Main/Hud/GoldBuff/Time"));
        Play.NoErrors();
    }

    [Fact]
    public void SaveRoundTrip()
    {
        string dir = ToMainNoBanner();
        var user = Play.User;
        user.Gold = 100000;
        user.UpgradeStone = 100;
        HeroData hero = Play.Data.GetHeroData(0);
        hero.UpgradeInfo[0].Rate = 1;
        hero.UpgradeInfo[1].Rate = 1;
        string row = "Main/Tabs/TrainingPage/TraningButton(Clone)";
        Play.Tap("Main/Tabs/TrainingTab");
        // Three normal upgrades and one confirmed bonus upgrade raise hero 0 to levels 3 and 1.
        // Row [1]'s buy button opens hero 1, zeroing its OpenPrice.
        for (int i = 0; i < 3; i++)
            Play.Tap(row + "/NormalUpgradeButton");
        Play.Tap(row + "/BonusUpgradeButton");
        Play.Frames(0.5f);
        Play.Tap("Main/PopupParent/UpgradePopup(Clone)/OkButton");
        Play.Tap(row + "[1]/BuyButton");
        Assert.Equal(0, Play.Data.GetHeroData(1).OpenPrice);

        // A name mixing Hangul and Latin letters, and gold above the 32-bit unsigned range
        // (5,000,000,000), check that text and 64-bit values survive saving.
        user.Name = "용사 Ann";
        user.Gold = 5000000000UL;
        user.Soul = 44;
        user.UpgradeStone = 55;
        user.MonsterIDX = 7;
        user.DecoLevel = new[] { 1, 2, 0, 1, 2, 0, 1, 2, 0, 1 };
        // The snapshot compares play time as an int, so 1234.9 only needs to come back as 1234.
        Play.Data.mTotalPlayTime = 1234.9f;
        for (int t = 0; t < 5; t++)
            Play.Data.publicBuff.AddBuff((BuffType)t, 100 * t + 100.7f);
        Play.Tap("Main/Hud/OptionButton");
        Play.Frames(0.5f);
        Play.Tap(Pref + "SoundButton");
        // The purchase writes SaveData, as in SaveRestore, so every value set above, including the
        // sound toggle, is in the save.
        BuyItem(0);

        Func<object[]> snapshot = () =>
        {
            var d = Play.Data;
            var list = new List<object> { d.GetUserInfo().Name, d.GetUserInfo().Gold, d.GetUserInfo().Soul, d.GetUserInfo().UpgradeStone,
                d.GetUserInfo().MonsterIDX, string.Join(",", d.GetUserInfo().DecoLevel), (int)d.mTotalPlayTime, d.m_bSoundFlag };
            for (int i = 0; i < d.GetHeroDataCount(); i++)
            {
                HeroData h = d.GetHeroData(i);
                list.Add(i + ":" + h.UpgradeInfo[0].HeroLevel + "/" + h.UpgradeInfo[1].HeroLevel + "/" + (h.OpenPrice == 0) + "/" + h.HeroAttack + "/" + h.HeroAttackAdd + "/" + h.UpgradeInfo[0].Price);
            }
            for (int t = 0; t < 5; t++)
                list.Add(d.publicBuff.GetTime((BuffType)t));
            return list.ToArray();
        };
        object[] before = snapshot();
        // Hero 0's entry reads levels 3/1 and opened; hero 1's reads 0/0 and opened.
        Assert.StartsWith("0:3/1/True/", (string)before[8]);
        Assert.StartsWith("1:0/0/True/", (string)before[9]);

        // Restarting on the same directory and waiting on the title must load values equal to the
        // snapshot, field by field. After entering, the audio listener stays off because sound was
        // saved as off.
        Play.Start(dataDir: dir);
        Play.Frames(7);
        Assert.Equal(before, snapshot());
        Play.Tap("Title/TouchButton");
        Play.Frames(0.1f);
        Assert.False(Play.Data.gameMain.audioLIstener.enabled);
        Play.NoErrors();
    }

    [Fact]
    public void Settings()
    {
        GameServer server = Server();
        try
        {
            ToMainNoBanner(Url);
            Play.Tap("Main/Hud/OptionButton");
            Play.Frames(0.5f);
            Assert.Equal("Settings", Play.Text(Pref + "Title"));
            // The ID label shows the UUID kept in PlayerPrefs.
            Assert.Equal("ID : " + PlayerPrefs.GetString("UUID"), Play.Text(Pref + "ID"));
            Assert.True(PlayerPrefs.GetString("UUID").Length > 8);

            // The collected log lines hold the messages of the platform calls behind the push,
            // ranking, achievements and review buttons.
            List<string> log = Play.Logged(() =>
            {
                Play.Tap(Pref + "SoundButton");
                Assert.False(Play.Data.gameMain.audioLIstener.enabled);
                Assert.True(Active(Pref + "SoundButton/OffLabel") && !Active(Pref + "SoundButton/OnLabel"));
                Play.Tap(Pref + "SoundButton");
                Assert.True(Play.Data.gameMain.audioLIstener.enabled);
                Play.Tap(Pref + "BGMButton");
                Assert.False(Play.Data.m_bBGMFlag);
                Assert.True(Active(Pref + "BGMButton/OffSprite"));
                Play.Tap(Pref + "PushButton");
                Assert.False(Play.Data.m_bPushNotificationFlag);
                Play.Tap(Pref + "RankingButton");
                Play.Tap(Pref + "AchievementButton");
                Play.Tap(Pref + "ReviewButton");
            });
            Assert.Contains(log, l => l.Contains("notifications cancelled"));
            Assert.Contains(log, l => l.Contains("leaderboards screen"));
            Assert.Contains(log, l => l.Contains("achievements screen"));
            Assert.Contains("OpenURL market://details?id=com.example.app", log);

            // Opened again, music and push show off as they were left.
            Play.Tap(Pref + "CloseButton");
            Play.Frames(0.7f);
            Play.Tap("Main/Hud/OptionButton");
            Play.Frames(0.5f);
            // Reopening settings shows music and push in the off state they were left in.
            foreach (string b in new[] { "BGMButton", "PushButton" })
                Assert.True(Active(Pref + b + "/OffSprite") && Active(Pref + b + "/OffLabel") && !Active(Pref + b + "/OnLabel"), b);

            foreach (string b in new[] { "SaveDataButton", "LoadDataButton", "LanguageButton" })
            {
                Play.Tap(Pref + b);
                // Each of these three buttons only raises the same placeholder toast.
                Assert.Equal("Coming in the next update.", Play.Toasts().Last());
            }
            Play.Tap(Pref + "CouponButton");
            Play.Frames(0.5f);
            Assert.Equal("Enter a coupon code", Play.Text(Coupon + "Input"));
            // The coupon popup opens on top of settings, so two popups are open.
            Assert.Equal(2, Popups.PopupOpenCount());
            Play.NoErrors();
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CouponReward()
    {
        GameServer server = Server();
        try
        {
            ToMainNoBanner(Url);
            OpenCoupon();
            SendCoupon("WELCOME");
            // The WELCOME reward adds 5000 gold, 50 souls and 20 stones. The HUD shows gold with a
            // thousands separator.
            Assert.Equal("Gold +5000\nSouls +50\nUpgrade stones +20\n\nRewards received!", Play.Text("Main/PopupParent/CouponTextPopup(Clone)/TextLabel"));
            Assert.Equal("5,000", Play.Text("Main/Hud/Gold"));
            Assert.Equal("50", Play.Text("Main/Hud/Soul"));
            Assert.Equal("20", Play.Text("Main/Hud/UpgradeStone"));
            Play.Tap("Main/PopupParent/CouponTextPopup(Clone)/OkButton");
            Play.Frames(0.7f);
            Assert.Null(Host.Find("Main/PopupParent/CouponTextPopup(Clone)"));
            Play.NoErrors();
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void CouponResults()
    {
        GameServer server = Server();
        try
        {
            ToMainNoBanner(Url);
            OpenCoupon();
            SendCoupon("buff");
            Assert.Equal("Upgrade stone buff 600s\nGold buff 600s\nDouble touch buff 300s\n\nRewards received!", Play.Text("Main/PopupParent/CouponTextPopup(Clone)/TextLabel"));
            Buff buff = Play.Data.publicBuff;
            // The buff coupon starts timed buffs instead of paying gold. The two-second range
            // allows for the frames that ran since the reply.
            Assert.InRange(buff.GetTime(BuffType.Buff_GetUpgradeStone), 598, 600);
            Assert.InRange(buff.GetTime(BuffType.Buff_GetGold), 598, 600);
            Assert.InRange(buff.GetTime(BuffType.Buff_AddDemage), 298, 300);
            Assert.Equal(0UL, Play.User.Gold);
            Play.Tap("Main/PopupParent/CouponTextPopup(Clone)/OkButton");
            Play.Frames(0.7f);

            SendCoupon("NOPE");
            // An unknown code gives only a toast and no reward popup. Two seconds later that toast
            // is gone before the next attempt.
            Assert.Equal("This coupon code is not valid.", Play.Toasts().Single());
            Assert.Null(Host.Find("Main/PopupParent/CouponTextPopup(Clone)"));
            Play.Frames(2);

            // With the server down, the WELCOME code does nothing visible: no toast, no reward
            // popup and no gold. Settings and the coupon popup stay open, and total play time
            // keeps rising.
            server.Stop();
            SendCoupon("WELCOME");
            Play.Frames(1);
            Assert.Empty(Play.Toasts());
            Assert.Null(Host.Find("Main/PopupParent/CouponTextPopup(Clone)"));
            Assert.Equal(0UL, Play.User.Gold);
            Assert.Equal(2, Popups.PopupOpenCount());
            float time = Play.Data.mTotalPlayTime;
            Play.Frames(1);
            Assert.True(Play.Data.mTotalPlayTime > time);
            Play.NoErrors();
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void Banner()
    {
        Play.ToMain();
        // The banner is absent right after entering and shown by 1.2 seconds. In the culture used
        // here, it has the English banners, an English close label and the US font.
        Assert.Null(Host.Find("Main/PopupParent/BannerPopup(Clone)"));
        Play.Frames(1.2f);
        string b = "Main/PopupParent/BannerPopup(Clone)/";
        Assert.True(Active(b + "EnglishBanner1") && Active(b + "EnglishBanner2"));
        Assert.False(Active(b + "KoreanBanner1") || Active(b + "KoreanBanner2"));
        Assert.Equal("Close", Play.Text(b + "CloseButton/Label"));
        Assert.Equal("GameFont_US", Play.Find(b + "CloseButton/Label").GetComponent<UILabel>().trueTypeFont.name);
        List<string> log = Play.Logged(() =>
        {
            Play.Tap(b + "EnglishBanner1");
            Play.Tap(b + "EnglishBanner2");
        });
        // Each banner tap opens its own store page, in tap order.
        Assert.Equal(new[] { "OpenURL market://details?id=com.example.herostores", "OpenURL market://details?id=com.example.heroassassin" },
            log.Where(l => l.StartsWith("OpenURL")));
        Play.Tap(b + "CloseButton");
        Play.Frames(0.7f);
        Assert.Null(Host.Find("Main/PopupParent/BannerPopup(Clone)"));
        Assert.Equal(0, Popups.PopupOpenCount());
        Play.NoErrors();
    }

    [Fact]
    public void BackKey()
    {
        ToMainNoBanner();
        OpenCoupon();
        // The first Escape closes only the top popup, coupon, leaving settings. The second closes
        // settings, so nothing is open.
        Key(KeyCode.Escape);
        Play.Frames(0.7f);
        Assert.Null(Host.Find("Main/PopupParent/CouponPopup(Clone)"));
        Assert.NotNull(Host.Find("Main/PopupParent/PreferencePopup(Clone)"));
        Key(KeyCode.Escape);
        Play.Frames(0.7f);
        Assert.Equal(0, Popups.PopupOpenCount());

        // With no popup open, Escape asks to quit. Cancel closes the prompt without a quit
        // request, while OK signs out and then requests the quit.
        Key(KeyCode.Escape);
        Play.Frames(0.5f);
        Assert.Equal("Do you want to quit the game?", Play.Text("Main/PopupParent/ExitPopup(Clone)/Message"));
        Play.Tap("Main/PopupParent/ExitPopup(Clone)/CancelButton");
        Play.Frames(0.7f);
        Assert.Equal(0, Popups.PopupOpenCount());
        Assert.False(EngineHost.QuitRequested);

        Key(KeyCode.Escape);
        Play.Frames(0.5f);
        List<string> log = Play.Logged(() => Play.Tap("Main/PopupParent/ExitPopup(Clone)/OkButton"));
        Assert.Contains(log, l => l.Contains("signed out"));
        Assert.True(EngineHost.QuitRequested);
        Play.NoErrors();
    }

    [Fact]
    public void KoreanAndTaiwaneseTexts()
    {
        CultureInfo ui = CultureInfo.CurrentUICulture, culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            // ClearCachedData makes the culture's cached settings be read again after
            // CurrentCulture changes.
            CultureInfo.CurrentCulture.ClearCachedData();
            Play.Start();
            Play.Frames(7);
            Assert.True(Active("Title/TouchButton/TouchKR"));
            Assert.False(Active("Title/TouchButton/TouchUS"));
            Play.Tap("Title/TouchButton");
            Play.Frames(1.2f);
            string name = "Main/GamePanel/Monster(Clone)/Name";
            // Either monster name is accepted, and its label uses the Korean font; the Korean
            // banner shows instead of the English one.
            Assert.Contains(Play.Text(name), new[] { "Lv.1 해골", "Lv.1 해골 전사" });
            Assert.Equal("GameFont_KR", Play.Find(name).GetComponent<UILabel>().trueTypeFont.name);
            string b = "Main/PopupParent/BannerPopup(Clone)/";
            Assert.True(Active(b + "KoreanBanner1") && !Active(b + "EnglishBanner1"));
            Assert.Equal("닫기", Play.Text(b + "CloseButton/Label"));
            Play.Tap("Main/Hud/OptionButton");
            Play.Frames(0.5f);
            Assert.Equal("환경 설정", Play.Text(Pref + "Title"));
            Assert.Equal("한국어", Play.Text(Pref + "LanguageButton/Label"));
            Play.NoErrors();

            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("zh-TW");
            CultureInfo.CurrentCulture.ClearCachedData();
            // For zh-TW, the monster label falls back to the Arial font, while labels and the
            // placeholder toast are in Traditional Chinese.
            Play.ToMain();
            Play.Frames(1.1f);
            Assert.Contains(Play.Text(name), new[] { "Lv.1 骷髏", "Lv.1 骷髏戰士" });
            Assert.Equal("Arial", Play.Find(name).GetComponent<UILabel>().trueTypeFont.name);
            Assert.Equal("關閉", Play.Text(b + "CloseButton/Label"));
            Play.Tap("Main/Hud/OptionButton");
            Play.Frames(0.5f);
            Assert.Equal("設定", Play.Text(Pref + "Title"));
            Play.Tap(Pref + "SaveDataButton");
            Assert.Equal("敬請期待下次更新。", Play.Toasts().Last());
            Play.NoErrors();
        }
        finally
        {
            // Restores both cultures and clears the cache again, so other facts do not inherit
            // ko-KR or zh-TW.
            CultureInfo.CurrentUICulture = ui;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentCulture.ClearCachedData();
        }
    }

    [Fact]
    public void Sound()
    {
        Play.Start();
        Play.Frames(3);
        AudioSource title = Play.Find("TitleBGM(Clone)").GetComponent<AudioSource>();
        // The title music loops. Entering battle removes it and starts the main music, and opening
        // settings plays the popup-open sound.
        Assert.True(title.isPlaying && title.loop);
        Play.Frames(4);
        Play.Tap("Title/TouchButton");
        Play.Frames(1.2f);
        Assert.Null(Host.Find("TitleBGM(Clone)"));
        AudioSource main = Play.Find("MainBGM(Clone)").GetComponent<AudioSource>();
        Assert.True(main.isPlaying);
        Play.Tap("Main/Hud/OptionButton");
        Play.Frames(0.1f);
        Assert.True(Play.Find("PopupOpen(Clone)").GetComponent<AudioSource>().isPlaying);

        var sound = HDSound.SoundManager.GetInstance();
        // With effects already off, the BGM button turns music off and back on. The effect flag
        // stays off through both taps.
        sound.sfxVolume = false;
        Play.Tap(Pref + "BGMButton");
        Assert.False(sound.sfxVolume || sound.bgmVolume);
        Play.Tap(Pref + "BGMButton");
        Assert.True(sound.bgmVolume);
        Assert.False(sound.sfxVolume);

        bool ended = false;
        // PlayEffectSound plays the clip once, without looping, and calls the callback after the
        // clip's length, by which point the source has stopped.
        AudioSource effect = sound.PlayEffectSound(Resources.Load<AudioSource>("Prefab/Sound/PopupOpen"), () => ended = true);
        Assert.True(effect.isPlaying && !effect.loop);
        Play.Frames(effect.clip.length + 0.1f);
        Assert.True(ended);
        Assert.False(effect.isPlaying);
        sound.StopBGM();
        Assert.False(main.isPlaying);
        Play.NoErrors();
    }

    [Fact]
    public void Reload()
    {
        string dir = ToMainNoBanner();
        Play.User.Soul = 5;
        Play.User.MonsterIDX = 2;
        // Buying item 0 writes the save. The 999 gold set afterwards is not kept: after the reload
        // the HUD shows the 1,000 read back from that save.
        BuyItem(0);
        Play.User.Gold = 999;
        Play.Tap("Main/Hud/ReloadButton");
        Play.Frames(0.1f);
        // The reload button destroys Main and returns to Title. Entering again restores stage
        // index 2 (a Lv.3 monster) with localised monster and hero names.
        Assert.Null(Host.Find("Main"));
        Assert.NotNull(Host.Find("Title"));
        Play.Frames(7);
        Play.Tap("Title/TouchButton");
        Play.Frames(0.1f);
        Assert.Equal(2, Play.User.MonsterIDX);
        Assert.Equal("1,000", Play.Text("Main/Hud/Gold"));
        Assert.StartsWith("Lv.3 ", Play.Text("Main/GamePanel/Monster(Clone)/Name"));
        Assert.DoesNotContain("Monster_Name", Play.Text("Main/GamePanel/Monster(Clone)/Name"));
        Assert.Equal("Swordsman", Play.Text("Main/Tabs/TrainingPage/TraningButton(Clone)/HeroName"));
        Play.Frames(1.2f);
        Assert.Equal("Close", Play.Text("Main/PopupParent/BannerPopup(Clone)/CloseButton/Label"));
        Play.NoErrors();
    }

    static string Popup(PopupType type) { return "Main/PopupParent/" + type + "(Clone)"; }

    [Fact]
    public void PopupStack()
    {
        Play.ToMain();
        Play.Frames(1.2f);
        // Overlap leaves the banner open beneath, and the new popup's panel is drawn at a greater
        // depth.
        Popups.CreatePopup(PopupType.PreferencePopup, PopupAddType.Overlap);
        Play.Frames(0.5f);
        Assert.Equal(2, Popups.PopupOpenCount());
        Assert.True(Play.Find(Popup(PopupType.PreferencePopup)).GetComponent<UIPanel>().depth > Play.Find(Popup(PopupType.BannerPopup)).GetComponent<UIPanel>().depth);
        // Closing all popups also hides TouchBlocking and fades the popup background to alpha 0.
        Popups.CloseAllPopup();
        Play.Frames(0.7f);
        Assert.Equal(0, Popups.PopupOpenCount());
        Assert.Null(Host.Find(Popup(PopupType.BannerPopup)));
        Assert.False(Active("Main/TouchBlocking"));
        Assert.Equal(0, Play.Find("Main/PopupBackground").GetComponent<UISprite>().alpha);

        Popups.CreatePopup(PopupType.PreferencePopup);
        Play.Frames(0.5f);
        // PrevDelete removes the popup under the new one, so only the coupon popup remains, at
        // full scale.
        Assert.NotNull(Popups.CreatePopup(PopupType.CouponPopup, PopupAddType.PrevDelete));
        Play.Frames(1);
        Assert.Null(Host.Find(Popup(PopupType.PreferencePopup)));
        Assert.Equal(1, Popups.PopupOpenCount());
        Assert.Equal(Vector3.one, Play.Find(Popup(PopupType.CouponPopup)).transform.localScale);

        // Push keeps the coupon popup open but scales it to zero while the pushed popup shows.
        // Cancelling the pushed popup restores the coupon popup's scale.
        Popups.CreatePopup(PopupType.ExitPopup, PopupAddType.Push);
        // While the pushed popup is set up, the bonus upgrade opens nothing.
        Play.Tap("Main/Tabs/TrainingTab");
        Play.Tap("Main/Tabs/TrainingPage/TraningButton(Clone)/BonusUpgradeButton");
        Play.Frames(1);
        Assert.Equal(2, Popups.PopupOpenCount());
        Assert.Equal(Vector3.zero, Play.Find(Popup(PopupType.CouponPopup)).transform.localScale);
        Assert.Equal(Vector3.one, Play.Find(Popup(PopupType.ExitPopup)).transform.localScale);
        Play.Tap(Popup(PopupType.ExitPopup) + "/CancelButton");
        Play.Frames(1);
        Assert.Equal(1, Popups.PopupOpenCount());
        Assert.Equal(Vector3.one, Play.Find(Popup(PopupType.CouponPopup)).transform.localScale);

        Popups.CreateTextPopup("Hello there");
        Play.Frames(0.5f);
        Assert.Equal("Hello there", Play.Text("Main/PopupParent/TextPopup(Clone)/TextLabel"));
        // DeleteSelectPopup removes the named popup even while a text popup sits above it.
        Popups.DeleteSelectPopup(PopupType.CouponPopup);
        Play.Frames(0.7f);
        Assert.Null(Host.Find(Popup(PopupType.CouponPopup)));
        Assert.Equal(1, Popups.PopupOpenCount());
        Play.Tap("Main/PopupParent/TextPopup(Clone)/OkButton");
        Play.Frames(0.7f);
        Assert.Equal(0, Popups.PopupOpenCount());

        Popups.CreateToast("One");
        Popups.CreateToast("Two");
        Play.Frames(0.5f);
        // Toasts are listed in the order they were created and are gone 2.5 seconds after
        // creation.
        Assert.Equal(new[] { "One", "Two" }, Play.Toasts());
        Play.Frames(2);
        Assert.Empty(Play.Toasts());

        // A type with no prefab opens nothing and blocks no later popup.
        Popups.loadPrefabs.RemoveAll(p => p.popupType == PopupType.ExitPopup);
        Key(KeyCode.Escape);
        Assert.Equal(0, Popups.PopupOpenCount());
        Play.Tap("Main/Hud/OptionButton");
        Assert.Equal(1, Popups.PopupOpenCount());
        Play.NoErrors();
    }

    [Fact]
    public void TableRows()
    {
        Play.Start();
        // The item table loads nine rows. GetData returns the same row object on each call, and
        // row 0 reports ItemType -1. Lookups do not change the length.
        var items = new ItemDataFile();
        Assert.Equal(9, items.Length);
        ItemData five = items.GetData(5);
        Assert.Equal(5, five.Idx);
        Assert.Equal(4, five.ItemType);
        Assert.Equal("item_ads_stone", items.GetData(6).ImageName);
        Assert.Equal(1, items.GetData(2).ItemType);
        Assert.Same(five, items.GetData(5));
        Assert.Equal(-1, items.GetData(0).ItemType);
        Assert.Equal(9, items.Length);

        var heroes = new HeroDataFile();
        // The hero table has four rows. The last one, index 3, has no AttackEffect and the rank
        // key LB_HERO_3.
        HeroData last = heroes.GetData(3);
        Assert.Null(last.AttackEffect);
        Assert.Equal("LB_HERO_3", last.RankKey);
        Assert.Equal("Hero_Name_2", heroes.GetData(2).HeroName);
        Assert.Equal(4, heroes.Length);
    }
}
