/*
 * Drives the game in xUnit facts through the Play host. Each fact starts or resumes the game,
 * steps frames, taps UI paths, and reads back label text, player data and live scene objects.
 * Small helpers build hero button paths, find objects by exact name across all scene roots, unlock
 * heroes for free, jump to a chosen monster stage, and sample HP and gold around single frames.
 * The helpers that pin MonsterAttackTime set it back to 5 before returning, because later steps
 * expect the monster to swing on its own again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using HDDefine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Must stay on the same port as the Play.Server(8411) call in StartsSignsInAndEntersBattle,
    /// which passes this to Play.Start.
    /// </summary>
    const string Url = "http://127.0.0.1:8411/";
    /// <summary>
    /// The label reads "current/max", for example "100/100"; Hp parses only the part before the
    /// slash.
    /// </summary>
    const string HP = "Main/Hud/MonsterHP";
    const string Name = "Main/GamePanel/Monster(Clone)/Name";

    /// <summary>
    /// Index 0 is the bare clone name, and later buttons take a bracketed index. For example,
    /// Btn(0) gives ".../HeroButton(Clone)" and Btn(2) gives ".../HeroButton(Clone)[2]". Child
    /// paths such as "/Count" or "/CrazyModeText" are appended to the result.
    /// </summary>
    static string Btn(int i)
    {
        return "Main/Tabs/HeroPage/HeroButton(Clone)" + (i > 0 ? "[" + i + "]" : "");
    }

    /// <summary>
    /// Passes true to GetComponentsInChildren, so objects that are inactive or under inactive
    /// parents are included. The match is on the exact name, so spawned copies must be looked up
    /// with their "(Clone)" suffix. The query is lazy: each Count, Any or Single call walks the
    /// trees again and sees the current frame.
    /// </summary>
    static IEnumerable<GameObject> All(string name)
    {
        return EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).Where(g => g.name == name);
    }

    static GameMain Gm { get { return Play.Data.gameMain; } }

    static HeroData Hero(int i)
    {
        return Play.Data.GetHeroData(i);
    }

    /// <summary>
    /// Zeroing OpenPrice first makes the BuyHero purchase cost nothing. HeroMax is then raised by
    /// one so the opened-hero count keeps pace; CrazyModeCounts depends on HeroMax changes to
    /// re-pick its row.
    /// </summary>
    static void Open(int i)
    {
        Hero(i).OpenPrice = 0;
        Gm.BuyHero(Hero(i));
        Play.User.HeroMax++;
    }

    /// <summary>
    /// Waits seven seconds on the title so loading finishes. MonsterIDX is set before the touch, so
    /// the battle opens at that stage. For example, idx 17 shows a "Lv.18" monster with 100 HP.
    /// </summary>
    static void ToStage(int idx)
    {
        Play.Start();
        Play.Frames(7);
        Play.User.MonsterIDX = idx;
        Play.Tap("Title/TouchButton");
        Play.Frames(0.1f);
    }

    static int Hp()
    {
        // For "92/100" this returns 92. A label without a leading number throws a FormatException.
        return int.Parse(Play.Text(HP).Split('/')[0]);
    }

    // Frames until the monster's HP changes: the damage and the gold it gave.
    static int[] NextHit()
    {
        // Checks at most 90 frames, or three seconds at 30 frames a second. HP and gold are read
        // just before each frame, so the returned pair covers only the frame in which HP moved.
        // For example, HP 100 then 92 and gold 10 then 14 give {8, 4}.
        for (int f = 0; f < 90; f++)
        {
            int hp = Hp();
            ulong gold = Play.User.Gold;
            Play.Frames(1 / 30f);
            if (Hp() != hp)
                return new[] { hp - Hp(), (int)(Play.User.Gold - gold) };
        }
        // Throwing here fails the fact instead of leaving callers to read stale numbers when
        // nothing lands within three seconds.
        throw new Exception("no hit");
    }

    // Summons hero i and follows its missile: sprite, x travel, largest tilt, missiles seen, heroes left.
    // With kill, the monster swings once, just when the missile flies.
    static object[] Flight(int i, bool kill)
    {
        Play.Tap(Btn(i));
        // MonsterAttackTime is re-pinned to 1000 around every frame. As a result, the only swing
        // during the flight is the one the kill branch triggers by dropping it to 0 at the frame
        // the missile first appears.
        Gm.MonsterAttackTime = 1000;
        GameObject missile = null;
        var seen = new HashSet<GameObject>();
        Vector3 first = Vector3.zero, last = Vector3.zero;
        float tilt = 0;
        for (int f = 0; f < 200; f++)
        {
            Play.Frames(1 / 30f);
            Gm.MonsterAttackTime = 1000;
            // The set accumulates distinct missile objects over the whole flight, so its count is
            // the number of missiles ever spawned, not the number alive now.
            seen.UnionWith(All("Missile(Clone)"));
            // The cast to object compares references only and bypasses Unity's overloaded ==. That
            // separates "not found yet" here from "found but destroyed" in the Unity == check a
            // few lines below.
            if ((object)missile == null && seen.Count > 0)
            {
                missile = seen.First();
                // The start position is sampled in the frame the missile is first seen, so the x
                // travel runs from there to its last frame alive.
                first = missile.transform.localPosition;
                if (kill)
                    Gm.MonsterAttackTime = 0;
            }
            if ((object)missile == null)
                continue;
            if (missile == null) // Unity's ==: destroyed
                break;
            last = missile.transform.localPosition;
            // Keeps the largest z angle over the flight; a missile that never rotates reports 0.
            tilt = Math.Max(tilt, Math.Abs(missile.transform.eulerAngles.z));
        }
        Gm.MonsterAttackTime = 5;
        // Returns, in order: the sprite name, x travel, largest tilt, distinct missiles seen, and
        // the Hero(Clone) objects still in the scene after the flight.
        return new object[] { missile.GetComponent<UISprite>().spriteName, last.x - first.x, tilt, seen.Count, All("Hero(Clone)").Count() };
    }

    /// <summary>
    /// Runs up to seconds × 30 frames and taps hero button 0 every 15th frame, which is twice a
    /// second. For example, 25 seconds allows 750 frames and 50 taps. The until check runs before
    /// each frame, so the loop stops the moment it is true. It never fails by itself; callers
    /// assert afterwards.
    /// </summary>
    static void KeepTapping(float seconds, Func<bool> until = null)
    {
        for (int f = 0; f < seconds * 30 && (until == null || !until()); f++)
        {
            if (f % 15 == 0)
                Play.Tap(Btn(0));
            Play.Frames(1 / 30f);
        }
    }

    [Fact]
    public void StartsSignsInAndEntersBattle()
    {
        // The server is started before the game so that the first Play.Start(Url) can sign in. The
        // finally block stops it and restores both cultures, because the culture setting is
        // process-wide and would leak into other facts.
        GameServer server = Play.Server(8411);
        CultureInfo ui = CultureInfo.CurrentUICulture, cc = CultureInfo.CurrentCulture;
        try
        {
            // With en-US, the US touch prompt must show and the Korean one stay hidden, as checked
            // further down.
            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // The returned data directory is passed back to Play.Start later, so the second start
            // sees the PlayerPrefs written by this one.
            string dir = Play.Start(Url);
            Play.Frames(1);
            Assert.Equal(1f, Play.Find("Logo/LogoSprite").GetComponent<UISprite>().alpha);
            Play.Frames(2);
            var slider = Play.Find("Title/LoadingBar").GetComponent<UISlider>();
            Assert.False(Play.Find("Title/TouchButton").activeSelf);
            var values = new HashSet<float>();
            // Samples the loading bar for 120 frames, four seconds. More than four distinct values
            // means the bar advanced in steps rather than jumping straight to 1. By the end it is
            // full and hidden.
            for (int f = 0; f < 120; f++)
            {
                Play.Frames(1 / 30f);
                values.Add(slider.value);
            }
            Assert.True(values.Count > 4);
            Assert.Equal(1f, slider.value);
            Assert.False(slider.gameObject.activeSelf);
            // By the time loading ends, the hero and monster tables are filled: 200 monster rows,
            // and at least one carries the name key Monster_Name_2.
            Assert.Equal(2, Hero(2).remoteAttack.remoteType);
            Assert.Equal(200, Play.Data.GetMonsterDataCount());
            Assert.Contains(Enumerable.Range(0, 200), i => Play.Data.GetMonsterData(i).monsterType.MonsterName == "Monster_Name_2");
            Assert.True(Play.Find("Title/TouchButton/TouchUS").activeSelf);
            Assert.False(Play.Find("Title/TouchButton/TouchKR").activeSelf);
            // The UUID is kept in PlayerPrefs as 32 characters and must match Play.Data.UniqueID.
            // The restart below checks that the same value survives.
            string uuid = PlayerPrefs.GetString("UUID");
            Assert.Equal(32, uuid.Length);
            Assert.Equal(uuid, Play.Data.UniqueID);
            Assert.True(Play.Data.bSignFlag && Play.Data.mGoogleLoginFlag);
            Assert.Equal(2, Play.Data.mCountryCodeString.Length);
            Play.Tap("Title/TouchButton");
            Play.Frames(0.1f);
            // Touching the title enters the first stage, whose monster starts at 20/20.
            Assert.Equal("20/20", Play.Text(HP));
            Play.NoErrors();

            // Next start in Korean: the kept uuid signs in again, the Korean prompt shows.
            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            // Restarting with the same directory keeps the stored UUID, so it signs in with it
            // instead of minting a new one.
            Play.Start(Url, dir);
            Play.Frames(7);
            Assert.Equal(uuid, Play.Data.UniqueID);
            Assert.Equal(uuid, PlayerPrefs.GetString("UUID"));
            Assert.True(Play.Data.bSignFlag);
            Assert.True(Play.Find("Title/TouchButton/TouchKR").activeSelf);
            Assert.False(Play.Find("Title/TouchButton/TouchUS").activeSelf);
            Play.NoErrors();
        }
        finally
        {
            server.Stop();
            CultureInfo.CurrentUICulture = ui;
            CultureInfo.CurrentCulture = cc;
        }
    }

    [Fact]
    public void HeroesFightTheMonster()
    {
        // Index 17 is the stage whose monster is labelled Lv.18 with 100 HP.
        ToStage(17);
        Assert.StartsWith("Lv.18 ", Play.Text(Name));
        Assert.Equal("100/100", Play.Text(HP));
        // Each swing plays its attack and reports its end once.
        Monster monster = Play.Find("Main/GamePanel/Monster(Clone)").GetComponent<Monster>();
        // With the automatic swing pushed far off, the only two attacks are the explicit Attack
        // calls. The ends list therefore holds exactly their end callbacks.
        Gm.MonsterAttackTime = 1000;
        var ends = new List<AnimationType>();
        for (int s = 0; s < 2; s++)
        {
            monster.Attack(ends.Add);
            Assert.Equal(AnimationType.attack, monster.CurrentAnimation);
            // One frame per swing is enough for each swing to play and report its end before the
            // next Attack call.
            Play.Frames(1);
        }
        Assert.Equal(new[] { AnimationType.attack, AnimationType.attack }, ends);
        Gm.MonsterAttackTime = 5;
        // Heroes 1 and 2 are unlocked now so their buttons exist for the missile flights later in
        // this fact.
        Open(1);
        Open(2);

        Play.Tap(Btn(0));
        Play.Frames(0.1f);
        var hero = Play.Find("Main/GamePanel/Hero(Clone)");
        Assert.Equal("1. Swordsman", Play.Text("Main/GamePanel/Hero(Clone)/Name"));
        float x = hero.transform.localPosition.x;
        Play.Frames(0.3f);
        // Within 0.3 seconds the summoned swordsman has moved right, to a larger local x.
        Assert.True(hero.transform.localPosition.x > x);
        // Two more taps while the first hero is out queue two summons, which the Count label shows
        // as "2".
        Play.Tap(Btn(0));
        Play.Tap(Btn(0));
        Assert.Equal("2", Play.Text(Btn(0) + "/Count"));

        int[] hit = NextHit();
        // Gold per hit is the truncated half of the damage. For example, a 9-damage hit pays 4
        // gold. The next line requires hits of at least 2 damage.
        Assert.Equal((int)(0.5f * hit[0]), hit[1]);
        Assert.True(hit[1] > 0);
        // Gold buff doubles, a coin bank that always pays triples.
        Play.Data.publicBuff.AddBuff(BuffType.Buff_GetGold, 60);
        var bank = new DecoData();
        bank.SetData(DecoType.Deco_CoinBank, 1, 0, 1f, 3f);
        Gm.decoBuff.UseData[DecoType.Deco_CoinBank] = bank;
        hit = NextHit();
        // The doubled gold is truncated first, then tripled by the bank and truncated again. For
        // example, 9 damage gives (int)(4.5 × 2) = 9, then 9 × 3 = 27 gold.
        Assert.Equal((int)((int)(0.5f * hit[0] * 2) * 3f), hit[1]);

        int stones = Play.User.UpgradeStone;
        // Taps until MonsterIDX reaches 18, meaning the Lv.18 monster died. The next monster is
        // Lv.19 with a maximum of 105.
        KeepTapping(25, () => Play.User.MonsterIDX == 18);
        Assert.StartsWith("Lv.19 ", Play.Text(Name));
        Assert.EndsWith("/105", Play.Text(HP));
        int gained = Play.User.UpgradeStone - stones;
        // The kill paid one or two upgrade stones. The single floating reward label must show
        // exactly that gain with the stone icon, and the HUD counter must match the new total.
        Assert.InRange(gained, 1, 2);
        var price = All("GetPrice(Clone)").Single();
        Assert.Equal("+" + gained, price.GetComponent<GetPrice>().label.text);
        Assert.Equal("icon_stone", price.GetComponent<GetPrice>().sprite.spriteName);
        Assert.Equal(Play.User.UpgradeStone.ToString(), Play.Text("Main/Hud/UpgradeStone"));

        // The monster swings every five seconds and kills a hero.
        bool swung = false, killed = false;
        KeepTapping(12, () =>
        {
            // Both flags are OR-ed across frames because the swing and the HitEffect can show up
            // in different frames. The loop ends once both have been seen.
            swung |= Play.Find("Main/GamePanel/Monster(Clone)").GetComponent<Monster>().CurrentAnimation == AnimationType.attack;
            killed |= All("HitEffect(Clone)").Any();
            return swung && killed;
        });
        Assert.True(swung && killed);

        // Clearing the swordsman queue empties the field, so Flight's final hero count reflects
        // only the summoned archer or thrower.
        Hero(0).SelectCount = 0;
        Play.Frames(3);
        // The monster kills the archer while its arrow flies: it dies and shoots no second arrow.
        object[] arrow = Flight(1, true);
        Assert.Equal("missile_arrow", arrow[0]);
        // The arrow flies straight, about 200 units in x with no tilt. Exactly one arrow was seen,
        // and no hero is left after the monster's kill.
        Assert.InRange((float)arrow[1], 190f, 210f);
        Assert.Equal(0f, (float)arrow[2]);
        Assert.Equal(1, arrow[3]);
        Assert.Equal(0, arrow[4]);
        object[] stone = Flight(2, false);
        Assert.Equal("missile_stone", stone[0]);
        // The thrown stone arcs: it travels more than 150 units in x and tilts more than 10
        // degrees on the way.
        Assert.True((float)stone[1] > 150f, "the arc stops short: " + stone[1]);
        Assert.True((float)stone[2] > 10f);

        // An animation event and the attack's end both deliver the shot: still one arrow.
        Gm.MonsterAttackTime = 1000;
        Play.Tap(Btn(1));
        MiniAnimation archer = All("Hero(Clone)").Single().GetComponent<MiniAnimation>();
        Spine.AnimationState state = archer.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state;
        // Steps up to 200 frames until the Spine state reports "attack". The event fires next so
        // that it and the end of that attack can both try to deliver the shot.
        for (int f = 0; f < 200 && state.ToString() != "attack"; f++)
            Play.Frames(1 / 30f);
        archer.OnEvent(state, 0, null);
        var arrows = new HashSet<GameObject>();
        // Collects distinct missiles over two seconds. Assert.Single then proves that the event
        // and the attack end together produced only one arrow.
        for (int f = 0; f < 60; f++)
        {
            arrows.UnionWith(All("Missile(Clone)"));
            Play.Frames(1 / 30f);
        }
        Assert.Single(arrows);

        // A swing cut short by death leaves the monster dying.
        monster = Play.Find("Main/GamePanel/Monster(Clone)").GetComponent<Monster>();
        // Attack accepts a null end callback here. Dead, called during the swing, must leave the
        // animation at dead rather than attack.
        monster.Attack(null);
        monster.Dead();
        Assert.Equal(AnimationType.dead, monster.CurrentAnimation);
        Play.NoErrors();
    }

    [Fact]
    public void BossClearGivesSoulsAndSubmits()
    {
        // Index 9 is a boss stage. The boss time limit bar shows, a toast announces it, and after
        // two seconds the timer reads 07.xx with the bar just under 0.8.
        ToStage(9);
        Assert.True(Play.Find("Main/Hud/BossLimit").activeSelf);
        Assert.Contains("Boss stage! Defeat the boss in time!", Play.Toasts());
        Play.Frames(2);
        Assert.StartsWith("07.", Play.Text("Main/Hud/BossLimit/Timer"));
        Assert.InRange(Play.Find("Main/Hud/BossLimit/Bar").GetComponent<UIProgressBar>().value, 0.78f, 0.8f);

        // Play.Logged collects the log lines written while the action runs. Reaching MonsterIDX 10
        // means the boss died within eight seconds of tapping.
        List<string> log = Play.Logged(() => KeepTapping(8, () => Play.User.MonsterIDX == 10));
        Assert.False(Play.Find("Main/Hud/BossLimit").activeSelf);
        Assert.Equal(5, Play.User.Soul);
        Assert.Contains("Boss cleared!", Play.Toasts());
        // The submitted score of 10 equals the new MonsterIDX.
        Assert.Contains("GooglePlayManager: score 10 submitted to LEADERBOARD_ID", log);
        Assert.StartsWith("Lv.11 ", Play.Text(Name));
        // Waits 0.6 seconds so the +5 soul reward label has spawned before the scene is searched
        // for it.
        Play.Frames(0.6f);
        Assert.Contains(All("GetPrice(Clone)"), p => p.GetComponent<GetPrice>().sprite.spriteName == "icon_soul" && p.GetComponent<GetPrice>().label.text == "+5");
        Assert.Equal("5", Play.Text("Main/Hud/Soul"));
        Play.NoErrors();
    }

    [Fact]
    public void BossTimeoutFallsBackAndRetryGivesNothing()
    {
        ToStage(9);
        // A single swordsman is not enough: after two seconds the boss is below 50 HP but alive.
        // The 8.5 seconds that follow run the boss timer out.
        Play.Tap(Btn(0));
        Play.Frames(2);
        Assert.True(Hp() < 50);
        Play.Frames(8.5f);
        Assert.Contains("Time over! Try the boss again.", Play.Toasts());
        Assert.False(Play.Find("Main/Hud/BossLimit").activeSelf);
        Assert.True(Play.Find("Main/Hud/RetryButton").activeSelf);
        Play.Frames(0.6f);
        Assert.Equal(0, Play.User.Soul);
        // Timing out pays no souls and leaves MonsterIDX at 9.
        Assert.Equal(9, Play.User.MonsterIDX);

        // Earlier monsters until the retry; their kills pay stones but keep the stage.
        string name = Play.Text(Name);
        // After the fallback, the monster is an earlier one, Lv.6 to Lv.9.
        Assert.Contains(name.Split(' ')[0], new[] { "Lv.6", "Lv.7", "Lv.8", "Lv.9" });
        int stones = Play.User.UpgradeStone;
        // Killing a fallback monster pays stones, but MonsterIDX stays 9, so the stage does not
        // advance.
        KeepTapping(8, () => Play.User.UpgradeStone > stones);
        Assert.Equal(9, Play.User.MonsterIDX);
        Play.Frames(3);
        Assert.Contains(Play.Text(Name).Split(' ')[0], new[] { "Lv.6", "Lv.7", "Lv.8", "Lv.9" });
        Assert.False(Play.Find("Main/Hud/BossLimit").activeSelf);

        stones = Play.User.UpgradeStone;
        // The retry brings back the Lv.10 boss at 50/50 and restarts its timer. It pays nothing,
        // and no reward label appears.
        Play.Tap("Main/Hud/RetryButton");
        Play.Frames(0.1f);
        Assert.False(Play.Find("Main/Hud/RetryButton").activeSelf);
        Play.Frames(0.6f);
        Assert.Equal(stones, Play.User.UpgradeStone);
        Assert.Equal(0, Play.User.Soul);
        Assert.Equal(9, Play.User.MonsterIDX);
        Assert.Empty(All("GetPrice(Clone)"));
        Assert.StartsWith("Lv.10 ", Play.Text(Name));
        Assert.Equal("50/50", Play.Text(HP));
        Assert.True(Play.Find("Main/Hud/BossLimit").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void CrazyAndFeverMode()
    {
        // At stage index 10, crazy mode is already on for hero 0, whose damage reads 20.
        ToStage(10);
        Assert.True(Play.Find(Btn(0) + "/CrazyModeText").activeSelf);
        Assert.Equal("CRAZY!", Play.Text(Btn(0) + "/CrazyModeText"));
        Assert.Equal(20f, Hero(0).GetDamage());
        Play.Tap(Btn(0));
        int[] hit = NextHit();
        Assert.Contains(hit[0], new[] { 20, 40 });

        // The devil temple makes the fever certain: every opened hero goes crazy, the locked one not.
        Gm.decoBuff.AddDecoBuff(DecoType.Deco_DevilTemple, 1);
        Open(1);
        Open(2);
        Play.Frames(0.1f);
        for (int i = 0; i < 3; i++)
            Assert.True(Play.Find(Btn(i) + "/CrazyModeText").activeSelf, "hero " + i);
        Assert.False(Play.Find(Btn(3) + "/CrazyModeText").activeSelf);
        Assert.Null(Hero(3).CrazyMode);
        Assert.Equal(50f, Hero(2).GetDamage());
        Play.NoErrors();
    }

    static object Field(object target, string name)
    {
        // Reads a private instance field by name through reflection. If no field has that name,
        // GetField returns null and the GetValue call throws.
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    [Fact]
    public void CrazyModeCounts()
    {
        Play.ToMain();
        var crazy = Play.Find("Main/Game").GetComponent<CrazyMode>();
        // At the start of battle, the component's current row is the one for one opened hero.
        Assert.Equal(1, ((CrazyModeData)Field(crazy, "crazyModeData")).HeroOpen);

        // Row for three opened heroes: two random heroes, no fever.
        var row = ((CrazyModeDataFile)Field(crazy, "crazyModeDataFile")).FindData(3);
        row.SetData(3, 3, 2, 2, 10, 2, 0);
        Open(1);
        Open(2);
        Play.Frames(1 / 30f);
        // Assert.Same checks reference identity: after the two opens, the component holds that
        // very row, and exactly two of the three opened heroes got it.
        Assert.Same(row, Field(crazy, "crazyModeData"));
        Assert.Equal(2, Enumerable.Range(0, 3).Count(i => Hero(i).CrazyMode == row));
        Assert.Null(Hero(3).CrazyMode);

        // Crazy mode spends DeleteCount (2) queued taps per summon, plain mode one (hero 1 cools 2 s).
        Hero(0).SetCrazyMode(row);
        Hero(1).SetCrazyMode(null);
        // Four taps on each button summon one hero and queue 3. At 1.05 seconds, crazy hero 0 has
        // spent 2 queued taps, leaving 1, while cooling hero 1 still shows 3. At 2.1 seconds, hero
        // 0 reaches 0 and its Count label hides, and hero 1 drops to 2.
        for (int t = 0; t < 4; t++)
        {
            Play.Tap(Btn(0));
            Play.Tap(Btn(1));
        }
        Assert.Equal("3", Play.Text(Btn(0) + "/Count"));
        Assert.Equal("3", Play.Text(Btn(1) + "/Count"));
        Play.Frames(1.05f);
        Assert.Equal(1, Hero(0).SelectCount);
        Assert.Equal("1", Play.Text(Btn(0) + "/Count"));
        Assert.Equal("3", Play.Text(Btn(1) + "/Count"));
        Play.Frames(1.05f);
        Assert.Equal(0, Hero(0).SelectCount);
        Assert.False(Play.Find(Btn(0) + "/Count").activeSelf);
        Assert.Equal("2", Play.Text(Btn(1) + "/Count"));

        // HeroMax out of step with the opened heroes: the row is looked up once, and its timer runs.
        Play.User.HeroMax++;
        Play.Frames(1);
        // After one second the private timer reads about 1. It kept running instead of being reset
        // each frame by repeated row lookups.
        Assert.InRange((float)Field(crazy, "time"), 0.9f, 1.1f);
        // More random heroes than opened ones: all opened go crazy, and the last hero can be picked.
        row.SetData(3, 3, 5, 2, 10, 2, 0);
        Play.User.HeroMax++;
        Play.Frames(1 / 30f);
        Assert.Equal(3, Enumerable.Range(0, 4).Count(i => Hero(i).CrazyMode == row));
        var four = ((CrazyModeDataFile)Field(crazy, "crazyModeDataFile")).FindData(4);
        four.SetData(4, 4, 4, 2, 10, 2, 0);
        Open(3);
        Play.Frames(1 / 30f);
        Assert.Equal(4, Enumerable.Range(0, 4).Count(i => Hero(i).CrazyMode == four));
        // A count with no row leaves the heroes as they are.
        four.SetData(4, 99, 4, 2, 10, 2, 0);
        Play.User.HeroMax++;
        Play.Frames(0.1f);
        Assert.Same(four, Hero(3).CrazyMode);
        Play.NoErrors();
    }

    [Fact]
    public void BuffsCountDownExtendAndExpire()
    {
        string dir = Play.ToMain();
        var buff = Play.Data.publicBuff;
        // Gold runs 30 seconds, stones 0.5 seconds and damage 125 seconds. After one frame,
        // seconds are truncated: 29.97 shows "00:29", 0.47 shows "00:00" and 124.97 shows "02:04".
        buff.AddBuff(BuffType.Buff_GetGold, 30);
        buff.AddBuff(BuffType.Buff_GetUpgradeStone, 0.5f);
        buff.AddBuff(BuffType.Buff_AddDemage, 125);
        Play.Frames(1 / 30f);
        Assert.Equal("00:29", Play.Text("Main/Hud/GoldBuff/Time"));
        Assert.Equal("00:00", Play.Text("Main/Hud/StoneBuff/Time"));
        Assert.Equal("02:04", Play.Text("Main/Hud/DamageBuff/Time"));
        // The stone buff's value is 2 while it runs and falls back to 1 once it expires.
        Assert.Equal(2f, buff.GetValue(BuffType.Buff_GetUpgradeStone));

        // Adding to a running buff extends it: 29.97 + 6000, minus 0.6 seconds, reads as 6029.
        // That is 100 minutes and 29 seconds, yet the label shows "99:29".
        buff.AddBuff(BuffType.Buff_GetGold, 6000);
        Play.Frames(0.6f);
        Assert.Equal(6029, buff.GetTime(BuffType.Buff_GetGold));
        Assert.Equal("99:29", Play.Text("Main/Hud/GoldBuff/Time"));
        Assert.False(Play.Find("Main/Hud/StoneBuff").activeSelf);
        Assert.False(buff.IsValue(BuffType.Buff_GetUpgradeStone));
        Assert.Equal(1f, buff.GetValue(BuffType.Buff_GetUpgradeStone));
        Assert.True(Play.Find("Main/Hud/DamageBuff").activeSelf);

        // Saved with under a second left, a buff comes back at 0 and must still run out.
        buff.AddBuff(BuffType.Buff_AddUpgradeRate, 0.5f);
        Gm.SaveData();
        Play.ToMain(dataDir: dir);
        Assert.False(Play.Data.publicBuff.IsValue(BuffType.Buff_AddUpgradeRate));
        Assert.True(Play.Data.publicBuff.IsValue(BuffType.Buff_AddDemage));
        Play.NoErrors();
    }

    [Fact]
    public void EffectsPlayAndGo()
    {
        Play.ToMain();
        Play.Tap(Btn(0));
        // The first hit spawns one AttackEffect under GamePanel with its particle active, and 0.6
        // seconds later it is gone.
        NextHit();
        var attack = All("AttackEffect(Clone)").Single();
        Assert.Equal("GamePanel", attack.transform.parent.name);
        Assert.True(attack.GetComponent<EffectParticle>().particle.gameObject.activeSelf);
        Play.Frames(0.6f);
        Assert.Empty(All("AttackEffect(Clone)"));

        // The reward floats up, fades and is gone after its second.
        var price = All("GetPrice(Clone)").Single();
        float y = price.transform.localPosition.y, alpha = price.GetComponent<UIWidget>().alpha;
        Play.Frames(0.3f);
        Assert.True(price.transform.localPosition.y > y);
        Assert.True(price.GetComponent<UIWidget>().alpha < alpha);
        Play.Frames(1);
        Assert.Empty(All("GetPrice(Clone)"));

        Gm.decoBuff.AddDecoBuff(DecoType.Deco_Turret_1, 1);
        Gm.decoBuff.AddDecoBuff(DecoType.Deco_ThunderboltTemple, 1);
        int hp = Hp();
        // By 3.1 seconds, the turret and the thunderbolt temple have each fired once, together
        // taking exactly 22 HP. Their effect objects are gone 0.6 seconds later.
        Play.Frames(3.1f);
        var turret = Play.Find("Main/GamePanel/Effects/TurretEffect(Clone)");
        var thunder = Play.Find("Main/GamePanel/Effects/ThunderEffect(Clone)");
        Assert.True(thunder.GetComponent<EffectAnimator>().animator.gameObject.activeSelf);
        Assert.True(turret.GetComponent<EffectParticle>().particle.gameObject.activeSelf);
        Assert.Equal(hp - 20 - 2, Hp());
        Play.Frames(0.6f);
        Assert.Empty(All("TurretEffect(Clone)"));
        Assert.Empty(All("ThunderEffect(Clone)"));

        // Play uses the same offset-then-place path, so a LevelUP requested at (1, 2, 0) sits at
        // (1.01, 2.08, 0) under the EffectManager. It still exists at 1.4 seconds and is gone by
        // 1.6 seconds.
        EffectManager.instance.EffectInitialize();
        EffectManager.instance.PlayEffect(EffectType.LevelUP, new Vector3(1, 2, 0));
        var level = All("LevelUpEffect(Clone)").Single();
        Assert.Same(EffectManager.instance.gameObject, level.transform.parent.gameObject);
        Assert.Equal(new Vector3(1.01f, 2.08f, 0), level.transform.localPosition);
        Play.Frames(1.4f);
        Assert.Single(All("LevelUpEffect(Clone)"));
        Play.Frames(0.2f);
        Assert.Empty(All("LevelUpEffect(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void DebugKeysAndTouchCountUp()
    {
        Play.ToMain();
        // Holding UpArrow for half a second shows 15,000 gold and 150 souls and stones. Adding
        // RightControl for 0.1 second more brings gold to 45,000 and souls to 450.
        EngineHost.SetKey(KeyCode.UpArrow, true);
        Play.Frames(0.5f);
        Assert.Equal("15,000", Play.Text("Main/Hud/Gold"));
        Assert.Equal("150", Play.Text("Main/Hud/Soul"));
        Assert.Equal("150", Play.Text("Main/Hud/UpgradeStone"));
        EngineHost.SetKey(KeyCode.RightControl, true);
        Play.Frames(0.1f);
        EngineHost.SetKey(KeyCode.UpArrow, false);
        EngineHost.SetKey(KeyCode.RightControl, false);
        Play.Frames(0.1f);
        Assert.Equal("45,000", Play.Text("Main/Hud/Gold"));
        Assert.Equal(450, Play.User.Soul);

        // A plain tap adds one queued summon. With the AutoPlay buff on, AutoPlay turns true, and
        // the next tap adds five, reaching 6.
        Play.Tap(Btn(0) + "/TouchButton");
        Assert.Equal(1, Hero(0).SelectCount);
        Play.Data.publicBuff.AddBuff(BuffType.Buff_AutoPlay, 60);
        Play.Frames(0.1f);
        Assert.True(Play.User.AutoPlay);
        Play.Tap(Btn(0) + "/TouchButton");
        Assert.Equal(6, Hero(0).SelectCount);
        Play.NoErrors();
    }

    [Fact]
    public void RankToastOnceRankedAndPushToken()
    {
        ToStage(9);
        // SendMessage calls GcmTokenCallback by name. An empty token is ignored, so "tok1" stays.
        Play.Find("NativeManager").SendMessage("GcmTokenCallback", "tok1");
        Assert.Equal("tok1", Play.Data.mPushToken);
        Play.Find("NativeManager").SendMessage("GcmTokenCallback", "");
        Assert.Equal("tok1", Play.Data.mPushToken);

        const string rank = "당신은 전체 유저 중 1등 입니다.";
        KeepTapping(8, () => Play.User.MonsterIDX == 10);
        Assert.Equal(10, Play.User.MonsterIDX);
        // Waits until 68 seconds of game time. Clearing the boss alone leaves the rank at 0, and
        // no rank toast has appeared.
        Play.Frames(68 - Time.time);
        Assert.Equal(0, Play.Data.mGoogleRank);
        Assert.DoesNotContain(rank, Play.Toasts());

        // A bonus upgrade that succeeds refreshes the ranks.
        Play.User.Gold = 100000;
        Play.User.UpgradeStone = 1000;
        Play.Tap("Main/Tabs/TrainingTab");
        Play.Tap("Main/Tabs/TrainingPage/TraningButton(Clone)/BonusUpgradeButton");
        Play.Frames(0.5f);
        // The bonus upgrade may not succeed every time, so it is retried up to 20 times, 2.5
        // seconds apart, until a success sets the rank to 1.
        for (int t = 0; t < 20 && Play.Data.mGoogleRank == 0; t++)
        {
            Play.Tap("Main/PopupParent/UpgradePopup(Clone)/OkButton");
            Play.Frames(2.5f);
        }
        Assert.Equal(1, Play.Data.mGoogleRank);
        Assert.True(Time.time < 127);
        // The rank toast is still absent at 127 seconds of game time and present 1.5 seconds
        // later.
        Play.Frames(127 - Time.time);
        Assert.DoesNotContain(rank, Play.Toasts());
        Play.Frames(1.5f);
        Assert.Contains(rank, Play.Toasts());
        Play.NoErrors();
    }
}
