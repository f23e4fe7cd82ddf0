// The training, item, shop and deco tabs, the bonus upgrade popup, the category tabs.
using System.Linq;
using HDDefine;
using UnityEngine;
using Xunit;

public class TabTests
{
    /// <summary>
    /// Each path names the first row of its list; a "[n]" suffix is used for later rows. For
    /// example, Tr is hero 0's training row and Tr + "[1]" is hero 1's, whose HeroImage becomes
    /// hero_profile_1.
    /// </summary>
    const string Tr = "Main/Tabs/TrainingPage/TraningButton(Clone)";
    const string Pop = "Main/PopupParent/UpgradePopup(Clone)";
    const string Deco = "Main/Tabs/DecoPage/DecoButton(Clone)";
    const string Item = "Main/Tabs/ItemPage/ItemButton(Clone)";

    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden page reads as inactive. Play.Find
    /// asserts first, so a missing object fails the test instead of reading as false.
    /// </summary>
    static bool Active(string path)
    {
        return Play.Find(path).activeInHierarchy;
    }

    static string Sprite(string path)
    {
        return Play.Find(path).GetComponent<UISprite>().spriteName;
    }

    /// <summary>
    /// Play.Toasts lists the oldest first, so this is the newest toast. It is null when no toast is
    /// on screen.
    /// </summary>
    static string LastToast()
    {
        return Play.Toasts().LastOrDefault();
    }

    /// <summary>
    /// Indexes UpgradeInfo by the enum's int value. Tests keep the returned object and set its Rate
    /// or MinimumRate; later taps then see those changes and raise its HeroLevel and Price.
    /// </summary>
    static UpgradeData Upgrade(int hero, HeroUpgradeType type)
    {
        return Play.Data.GetHeroData(hero).UpgradeInfo[(int)type];
    }

    // Opens the bonus upgrade popup of the first hero.
    static void OpenBonus()
    {
        // The bonus button lives on the training page, so that tab is opened first. The
        // half-second wait lets the popup appear under PopupParent.
        Play.Tap("Main/Tabs/TrainingTab");
        Play.Tap(Tr + "/BonusUpgradeButton");
        Play.Frames(0.5f);
    }

    [Fact]
    public void TrainingHiresAndUpgrades()
    {
        Play.ToMain();
        Play.Tap("Main/Tabs/TrainingTab");
        Play.Data.PlusPrice(PriceType.Gold, 1000);
        // Hero 1 is locked until hero 0 reaches Lv.2, so its buy button shows ui_train_5 even with
        // 1000 gold.
        Assert.Equal("ui_train_5", Sprite(Tr + "[1]/BuyButton"));
        Assert.Equal("Needs Swordsman Lv.2", Play.Text(Tr + "[1]/Lock/OpenPrevLabel"));

        ulong spent = 0;
        // A tap may fail and still charge and raise the price, so the price is read before each
        // tap. The sum is what the gold check expects. The loop stops at Lv.2 or after 20 taps.
        for (int i = 0; i < 20 && Play.Text(Tr + "/Level") != "Lv.2"; i++)
        {
            spent += (ulong)Upgrade(0, HeroUpgradeType.Normal).Price;
            Play.Tap(Tr + "/NormalUpgradeButton");
        }
        Assert.Equal("Lv.2", Play.Text(Tr + "/Level"));
        Assert.Equal("12", Play.Text(Tr + "/Attack"));
        Assert.Contains("Upgrade succeeded!", Play.Toasts());
        // spent is a ulong, so this subtraction is done as a ulong and matches the type of Gold.
        Assert.Equal(1000 - spent, Play.User.Gold);
        Assert.Equal("ui_train_4", Sprite(Tr + "[1]/BuyButton"));

        // The buy button follows the gold: short of the price, then enough again.
        Play.User.Gold = 0;
        // With 50 gold the hire price of 100 is out of reach. The tap at 171 leaves the gold at 50
        // and the row locked, and 50 more turns the button back to ui_train_4.
        Play.Data.PlusPrice(PriceType.Gold, 50);
        Assert.Equal("ui_train_5", Sprite(Tr + "[1]/BuyButton"));
        Play.Tap(Tr + "[1]/BuyButton");
        Assert.Equal(50UL, Play.User.Gold);
        Assert.True(Active(Tr + "[1]/Lock"));
        Play.Data.PlusPrice(PriceType.Gold, 50);
        Assert.Equal("ui_train_4", Sprite(Tr + "[1]/BuyButton"));

        Play.Tap(Tr + "[1]/BuyButton");
        // One frame lets the HUD label catch up with the new gold value.
        Play.Frames(0.1f);
        Assert.Equal(0UL, Play.User.Gold);
        Assert.Equal("0", Play.Text("Main/Hud/Gold"));
        Assert.False(Active(Tr + "[1]/BuyButton"));
        Assert.False(Active(Tr + "[1]/Lock"));
        Assert.Equal("hero_profile_1", Sprite(Tr + "[1]/HeroImage"));
        // Hiring raises HeroMax to 2 and also unlocks the matching row on the hero page.
        Assert.Equal(2, Play.User.HeroMax);
        Assert.False(Active("Main/Tabs/HeroPage/HeroButton(Clone)[1]/Lock"));
        Play.NoErrors();
    }

    [Fact]
    public void BonusUpgradePopup()
    {
        Play.ToMain();
        OpenBonus();
        Assert.Equal("hero_profile_0", Sprite(Pop + "/MainImage"));
        // The starting bonus costs are a 50% chance, 5 stones and 100 gold.
        Assert.Equal("50%", Play.Text(Pop + "/Rate"));
        Assert.Equal("5", Play.Text(Pop + "/Price"));
        Assert.Equal("100", Play.Text(Pop + "/AddPrice"));
        Assert.False(Active(Pop + "/MainImage/Level"));
        Assert.Equal("Not ranked", Play.Text(Pop + "/Ranking/RankLabel"));

        // Forcing Rate to 1 makes the roll succeed. Both costs are charged at the tap, before the
        // result shows: 20 - 5 = 15 stones and 1000 - 100 = 900 gold.
        Play.User.UpgradeStone = 20;
        Play.Data.PlusPrice(PriceType.Gold, 1000);
        Upgrade(0, HeroUpgradeType.Bonus).Rate = 1;
        Play.Tap(Pop + "/OkButton");
        Assert.Equal(15, Play.User.UpgradeStone);
        Assert.Equal(900UL, Play.User.Gold);
        // The result text appears after 1.2 s and is hidden by the next wait. After that the popup
        // shows the new values: rate 95%, price 5 -> 7 and added gold 100 -> 150.
        Play.Frames(1.2f);
        Assert.Equal("Upgrade succeeded!", Play.Text(Pop + "/ResultText"));
        Assert.Contains("Bonus upgrade succeeded!", Play.Toasts());

        Play.Frames(1.5f);
        Assert.False(Active(Pop + "/ResultText"));
        Assert.Equal("+1", Play.Text(Pop + "/MainImage/Level"));
        Assert.Equal("95%", Play.Text(Pop + "/Rate"));
        Assert.Equal("7", Play.Text(Pop + "/Price"));
        Assert.Equal("150", Play.Text(Pop + "/AddPrice"));
        Assert.Equal("Rank #1", Play.Text(Pop + "/Ranking/RankLabel"));
        // The training row mirrors the popup: bonus +1 raises attack from 10 to 11, and the button
        // shows the new price of 7.
        Assert.Equal("+1", Play.Text(Tr + "/BonusLevel"));
        Assert.Equal("11", Play.Text(Tr + "/Attack"));
        Assert.Equal("7", Play.Text(Tr + "/BonusUpgradeButton/Price"));
        Assert.Equal("15", Play.Text("Main/Hud/UpgradeStone"));

        Play.Tap(Pop + "/CloseButton");
        Play.Frames(1);
        // Host.Find is used here because Play.Find would fail the assert on the missing popup. One
        // second after closing, nothing is left at Pop.
        Assert.Null(Host.Find(Pop));
        Play.NoErrors();
    }

    [Fact]
    public void UpgradeChanceClampAndCosts()
    {
        Play.ToMain();
        OpenBonus();
        UpgradeData bonus = Upgrade(0, HeroUpgradeType.Bonus);
        Play.User.UpgradeStone = 100;
        Play.Data.PlusPrice(PriceType.Gold, 1000);

        // A failed roll takes both costs and raises nothing.
        bonus.Rate = 0;
        bonus.MinimumRate = 0;
        Play.Tap(Pop + "/OkButton");
        Assert.Equal(95, Play.User.UpgradeStone);
        Assert.Equal(900UL, Play.User.Gold);
        Play.Frames(1.2f);
        Assert.Equal("Upgrade failed...", Play.Text(Pop + "/ResultText"));
        Play.Frames(1.5f);
        Assert.Equal(0, bonus.HeroLevel);
        Assert.Equal(5, bonus.Price);
        Assert.Equal(100, bonus.AddPrice);
        Assert.Equal("0%", Play.Text(Pop + "/Rate"));

        // A rate below the minimum is raised to it before the roll.
        bonus.MinimumRate = 1;
        Play.Tap(Pop + "/OkButton");
        Assert.Equal(1, bonus.HeroLevel);
        Assert.Equal(0.95f, bonus.Rate, 4);
        Assert.Equal(7, bonus.Price);
        Assert.Equal(150, bonus.AddPrice);
        Assert.Equal(90, Play.User.UpgradeStone);
        Assert.Equal(800UL, Play.User.Gold);
        Play.Frames(3);
        // The chance shown is the one the next roll uses: the minimum.
        Assert.Equal("100%", Play.Text(Pop + "/Rate"));

        // A failed normal upgrade still spends the gold and raises the price.
        UpgradeData normal = Upgrade(0, HeroUpgradeType.Normal);
        // With Rate 0 the normal upgrade fails, but its 10 gold is charged (800 -> 790) and the
        // price rises to 15. HeroLevel 0 is still shown as Lv.1, and attack stays at the base 10.
        normal.Rate = 0;
        Play.Tap(Tr + "/NormalUpgradeButton");
        Assert.Equal(790UL, Play.User.Gold);
        Assert.Equal(15, normal.Price);
        Assert.Equal(0, normal.HeroLevel);
        Assert.Equal("Lv.1", Play.Text(Tr + "/Level"));
        Assert.Equal(10f, Play.Data.GetHeroData(0).HeroAttack);
        Play.NoErrors();
    }

    [Fact]
    public void ShortageToasts()
    {
        Play.ToMain();
        OpenBonus();
        // A fresh game has neither stones nor gold, so the first toast names both. The next two
        // taps are short of one cost each, and none of the three charges anything.
        Play.Tap(Pop + "/OkButton");
        Assert.Equal("Not enough upgrade stones and gold.", LastToast());
        Play.User.UpgradeStone = 5;
        Play.Tap(Pop + "/OkButton");
        Assert.Equal("Not enough gold.", LastToast());
        Play.User.UpgradeStone = 4;
        Play.User.Gold = 100;
        Play.Tap(Pop + "/OkButton");
        Assert.Equal("Not enough upgrade stones.", LastToast());
        Assert.Equal(4, Play.User.UpgradeStone);
        Assert.Equal(100UL, Play.User.Gold);
        Assert.Equal(0, Upgrade(0, HeroUpgradeType.Bonus).HeroLevel);

        Play.User.Soul = 9;
        Play.Tap("Main/Tabs/ItemTab");
        // 9 souls cannot pay for the gold item, so no gold buff starts.
        Play.Tap(Item + "[1]/BuyButton");
        Assert.Equal("Not enough souls.", LastToast());
        Assert.False(Play.Data.publicBuff.IsValue(BuffType.Buff_GetGold));

        Play.Tap("Main/Tabs/DecoTab");
        Play.Tap(Deco + "/BuyButton");
        // No frames pass, so the item's toast is still on screen beside the deco's. That makes two
        // identical shortage toasts.
        Assert.Equal(2, Play.Toasts().Count(t => t == "Not enough souls."));
        Assert.Equal(9, Play.User.Soul);
        Assert.Equal(0, Play.User.DecoLevel[0]);
        Assert.True(Active(Deco + "/BuyButton"));
        Play.NoErrors();
    }

    [Fact]
    public void ItemsGiveBuffsAndGold()
    {
        Play.ToMain();
        Play.Tap("Main/Tabs/ItemTab");
        Play.User.Soul = 35;
        // The first item turns souls into 1000 gold. The HUD prints it with a thousands separator.
        Play.Tap(Item + "/BuyButton");
        Assert.Equal(1000UL, Play.User.Gold);
        Assert.Equal("1,000", Play.Text("Main/Hud/Gold"));
        Play.Tap(Item + "[1]/BuyButton");
        Play.Tap(Item + "[5]/BuyButton");
        Assert.Equal(0, Play.User.Soul);
        Play.Frames(1.1f);
        // One second and a little after buying, the gold buff timer reads 00:58 in minutes and
        // seconds.
        Assert.Equal("00:58", Play.Text("Main/Hud/GoldBuff/Time"));
        Assert.True(Play.User.AutoPlay);
        Assert.False(Active("Main/Hud/StoneBuff"));

        // Ad items play the ad stand-in to its end.
        Assert.False(Active(Item + "[8]/BuyButton/PriceIcon"));
        Assert.Equal("Watch Ad", Play.Text(Item + "[8]/BuyButton/AdsLabel"));
        // The ad finishes inside the tap, so its toast is already there. One frame later the
        // damage buff is on the HUD, and the damage value is 2 instead of the neutral 1.
        Play.Tap(Item + "[8]/BuyButton");
        Assert.Equal("Thanks for watching! You got a buff.", LastToast());
        Play.Frames(0.1f);
        Assert.True(Active("Main/Hud/DamageBuff"));
        Assert.Equal(2f, Play.Data.publicBuff.GetValue(BuffType.Buff_AddDemage));

        // The damage buff started a little over a second after the gold buff. After 59 more
        // seconds the gold buff and AutoPlay have ended, while the damage buff has about a second
        // left.
        Play.Frames(59);
        Assert.False(Active("Main/Hud/GoldBuff"));
        Assert.False(Play.Data.publicBuff.IsValue(BuffType.Buff_GetGold));
        Assert.False(Play.User.AutoPlay);
        Assert.True(Active("Main/Hud/DamageBuff"));
        Play.Frames(1.5f);
        Assert.False(Active("Main/Hud/DamageBuff"));
        Assert.Equal(1f, Play.Data.publicBuff.GetValue(BuffType.Buff_AddDemage));
        Play.NoErrors();
    }

    [Fact]
    public void ShopPurchase()
    {
        Play.ToMain();
        Play.Tap("Main/Tabs/ShopTab");
        Assert.Equal("Bag of Souls", Play.Text("Main/Tabs/ShopPage/ShopButton(Clone)[1]/Title"));
        // TestAnswerPaid is false after Start, so the purchase is refused and no souls are added.
        Play.Tap("Main/Tabs/ShopPage/ShopButton(Clone)[1]/BuyButton");
        Assert.Equal("Purchasing is not available.", LastToast());
        Assert.Equal(0, Play.User.Soul);
        try
        {
            // The try/finally puts the singleton's flag back even if the tap's assert fails, so
            // later code in this test does not run with purchases answered as paid.
            IAP.Purchaser.Instance.TestAnswerPaid = true;
            Play.Tap("Main/Tabs/ShopPage/ShopButton(Clone)[1]/BuyButton");
        }
        finally
        {
            IAP.Purchaser.Instance.TestAnswerPaid = false;
        }
        Assert.Equal(500, Play.User.Soul);
        Assert.Equal("500", Play.Text("Main/Hud/Soul"));
        Assert.Equal("You got 500 souls!", LastToast());
        Play.NoErrors();
    }

    [Fact]
    public void DecosBuyAndActInBattle()
    {
        Play.ToMain();
        Play.Tap("Main/Tabs/DecoTab");
        Play.User.Soul = 100;
        string thunder = Deco + "[5]";
        Assert.Equal("Thunderbolt Temple", Play.Text(thunder + "/Title"));
        Assert.Equal("5% of monster HP", Play.Text(thunder + "/SubDescription"));
        Assert.Equal("10", Play.Text(thunder + "/Price"));
        Assert.False(Active(thunder + "/Level"));
        Assert.False(Active("Main/GamePanel/Decos/Deco_ThunderboltTemple"));
        // Buying the first level costs 10 souls (100 -> 90). It swaps the buy button for an
        // upgrade button, shows the next level's value and price, and places the deco in the
        // battle scene.
        Play.Tap(thunder + "/BuyButton");
        Assert.Equal("+1", Play.Text(thunder + "/Level"));
        Assert.Equal("5% -> 10% of monster HP", Play.Text(thunder + "/SubDescription"));
        Assert.Equal("20", Play.Text(thunder + "/Price"));
        Assert.True(Active(thunder + "/UpgradeButton"));
        Assert.False(Active(thunder + "/BuyButton"));
        Assert.True(Active("Main/GamePanel/Decos/Deco_ThunderboltTemple"));
        Assert.Equal("90", Play.Text("Main/Hud/Soul"));

        Play.Tap(Deco + "[4]/BuyButton");
        Assert.Equal("Every 30s -> 20s", Play.Text(Deco + "[4]/SubDescription"));
        Play.Tap(Deco + "/BuyButton");
        Assert.Equal("Chance 10% -> 20%", Play.Text(Deco + "/SubDescription"));
        // Together with the temple, these three buys bring the souls from 100 down to 60.
        Play.Tap(Deco + "[6]/BuyButton");
        Assert.Equal(60, Play.User.Soul);

        // Thunderbolt every 3 s: 5% of the HP.
        Play.Frames(2.9f);
        Assert.Equal("20/20", Play.Text("Main/Hud/MonsterHP"));
        // 5% of 20 HP is 1, so the bolt that lands just after 3 s leaves 19/20.
        Play.Frames(0.2f);
        Assert.Equal("19/20", Play.Text("Main/Hud/MonsterHP"));

        // Turret every 3 s: the average opened hero's damage (10, x2 in crazy mode), with the next bolt it kills.
        Play.Tap(Deco + "[7]/BuyButton");
        Assert.Equal("Damage x1 -> x2", Play.Text(Deco + "[7]/SubDescription"));
        Play.Frames(2.8f);
        Assert.Equal("19/20", Play.Text("Main/Hud/MonsterHP"));
        // The turret and the next bolt have both fired by about 6.2 s, and the display ends at
        // 0/20.
        Play.Frames(0.4f);
        Assert.Equal("0/20", Play.Text("Main/Hud/MonsterHP"));

        // Hero copy at a sure chance: one tap, two heroes.
        Play.Data.GetDecoData(DecoType.Deco_HeroCopy, 1).SetData(DecoType.Deco_HeroCopy, 1, 0, 1, 2);
        Play.Tap("Main/Tabs/HeroTab");
        Play.Tap("Main/Tabs/HeroPage/HeroButton(Clone)");
        // The hero copy deco's data is replaced with a sure chance, so one tap on the hero row
        // puts two heroes in the battle list.
        Assert.Equal(2, Play.Data.gameMain.heroList.Count);

        // Devil temple: fever for every opened hero once a second hero is hired.
        Upgrade(0, HeroUpgradeType.Normal).HeroLevel = 1;
        Play.Data.PlusPrice(PriceType.Gold, 100);
        Play.Tap("Main/Tabs/TrainingTab");
        Play.Tap(Tr + "[1]/BuyButton");
        Play.Frames(0.2f);
        Assert.NotNull(Play.Data.GetHeroData(0).CrazyMode);
        Assert.NotNull(Play.Data.GetHeroData(1).CrazyMode);
        // activeSelf is checked instead of Active because the hero page is hidden while the
        // training tab is selected, so activeInHierarchy would be false.
        Assert.True(Play.Find("Main/Tabs/HeroPage/HeroButton(Clone)[1]/CrazyModeText").activeSelf);

        // Strength rescue sends every opened hero after 30 s (no monster swing kills one meanwhile).
        Play.Data.gameMain.MonsterAttackTime = 1000;
        Play.Frames(23);
        Assert.Empty(Play.Data.gameMain.heroList);
        Play.Frames(1);
        Assert.Equal(new[] { 0, 1 }, Play.Data.gameMain.heroList.Select(h => h.heroData.Index));
        Play.NoErrors();
    }

    [Fact]
    public void DecoMaxLevel()
    {
        Play.ToMain();
        Play.Tap("Main/Tabs/DecoTab");
        Play.User.Soul = 100;
        string row = Deco + "[5]";
        Play.Tap(row + "/BuyButton");
        // 10 souls to buy and 20 to upgrade leave 70. Level 2 is this deco's last, so only the
        // current value is shown and the MaxButton replaces the buy, upgrade and price.
        Play.Tap(row + "/UpgradeButton");
        Assert.Equal(70, Play.User.Soul);
        Assert.Equal(2, Play.User.DecoLevel[5]);
        Assert.Equal("+2", Play.Text(row + "/Level"));
        Assert.Equal("10% of monster HP", Play.Text(row + "/SubDescription"));
        Assert.True(Active(row + "/MaxButton"));
        Assert.False(Active(row + "/UpgradeButton"));
        Assert.False(Active(row + "/BuyButton"));
        Assert.False(Active(row + "/Price"));
        // The battle side's deco buff holds the same level as the user data.
        Assert.Equal(2, Play.Data.gameMain.decoBuff.GetDecoBuff(DecoType.Deco_ThunderboltTemple).level);

        // Neither tap spends souls nor raises the level past 2.
        Play.Tap(row + "/MaxButton");
        Play.Tap(row + "/UpgradeButton");
        Assert.Equal(70, Play.User.Soul);
        Assert.Equal(2, Play.User.DecoLevel[5]);
        Assert.Equal("70", Play.Text("Main/Hud/Soul"));
        Play.NoErrors();
    }

    [Fact]
    public void CategoryTabsSwitchPages()
    {
        Play.ToMain();
        string[] types = { "Hero", "Training", "Item", "Shop", "Deco" };
        // The sequence visits every tab and starts and ends on Hero, so each switch away from a
        // tab and back to it is checked.
        foreach (string next in new[] { "Hero", "Deco", "Item", "Training", "Shop", "Hero" })
        {
            Play.Tap("Main/Tabs/" + next + "Tab");
            foreach (string t in types)
            {
                Assert.Equal(t == next, Active("Main/Tabs/" + t + "Page"));
                // The selected tab's button is disabled and only its Selected sprite is enabled;
                // every other tab stays tappable.
                Assert.Equal(t != next, Play.Find("Main/Tabs/" + t + "Tab").GetComponent<HDButton>().enabled);
                Assert.Equal(t == next, Play.Find("Main/Tabs/" + t + "Tab/Selected").GetComponent<UISprite>().enabled);
            }
        }
        Play.NoErrors();
    }
}
