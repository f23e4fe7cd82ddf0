/*
 * Drives one hero's slot in the training list. It shows the name, levels, hire price, attack
 * divided by BuildSpeed and both upgrade prices, and it handles hiring and the two kinds of
 * upgrade. Hiring needs gold for OpenPrice and needs the previous hero's normal level to reach
 * NeedPrevLevelCondition; the buy button's sprite reflects whether both hold. A normal upgrade
 * charges gold and raises the next price on every try, but raises attack and level only when the
 * rate check passes. A bonus upgrade goes through UpgradePopup, whose callback raises the hero's
 * attack rate.
 */
using LitJson;
using UnityEngine;
using HDDefine;
using HDTextLanguage;
using HDPopup;
using System;

public class TraningButton : MonoBehaviour
{
    public UILabel HeroName;            // 영웅이름

    public UILabel HeroNormalUpgrade;        // 일반 강화 수치
    public UILabel HeroBounsUpgrade;         // 보너스 강화 수치

    public UILabel HeroPrice;           // 영웅 구매가격

    public HDButton BuyButton;            // 영웅 구매버튼
    public UISprite BuyButtonSprite;      // 영웅 구매버튼

    public UILabel Attack;              // 영웅 공격력 표시

    public UISprite HeroImage;          // 영웅 이미지

    public UILabel HeroNormalUpgradePrice;        // 일반 강화 업그레이드 비용
    public UILabel HeroBounsUpgradePrice;          // 보너스 강화 업그레이드 비용

    public string LockSpriteName;             //영웅 잠금 및 잠금해제 상태 스프라이트

    public GameObject LockSpriteObject;

    public LocalizeText HeroOpenPrevLabel;      //n레벨의 m 용병을 필요로합니다. 

    public ParticleSystem PS;

    float mEffectTime = 0;
    HeroData PrevHeroData;
    HeroData heroData;
    /// <summary>
    /// Thousands separators and no decimals: 12345.6 becomes 12,346.
    /// </summary>
    string numberFormat = "{0:#,##0}";
    bool PossibleFlag = true;

    public void Initialize(HeroData heroData)
    {
        this.heroData = heroData;

        // The first hero has no predecessor, so PrevHeroData stays null and both refresh methods
        // skip the buy-condition check.
        if (heroData.Index > 0)
        {
            PrevHeroData = DataManager.GetInstance().GetHeroData(heroData.Index - 1);

            HeroOpenPrevLabel.AddValues(TextManager.GetInstance().GetText(PrevHeroData.HeroName), heroData.NeedPrevLevelCondition.ToString());
            HeroOpenPrevLabel.RefreshText();
        }

        RefreshInfo();

        // An OpenPrice of 0 or less means the hero is already hired: the buy button is hidden, and
        // the hero counts toward HeroMax.
        if (heroData.OpenPrice <= 0)
        {
            BuyButton.gameObject.SetActive(false);
            DataManager.GetInstance().GetUserInfo().HeroMax++;
        }
        else
        {
            // Runs after RefreshInfo, which always clears the lock and shows the portrait, so this
            // re-locks unhired heroes.
            LockSpriteObject.SetActive(true);
            HeroImage.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Hides the upgrade particle each time the slot is enabled; a successful normal upgrade
        // shows it again.
        PS.gameObject.SetActive(false);
    }

    public void RefreshCountInfo()
    {
        if (heroData.Index > 0 && PrevHeroData != null)
        {
            // The previous hero's level is compared as shown, HeroLevel + 1. With
            // NeedPrevLevelCondition 5, a previous HeroLevel of 4 (shown as Lv.5) passes. Met
            // shows ui_train_4, and unmet shows ui_train_5.
            if (Util.PriceCheck(PriceType.Gold, heroData.OpenPrice) && heroData.NeedPrevLevelCondition <= PrevHeroData.UpgradeInfo[(int)HeroUpgradeType.Normal].HeroLevel + 1)
            {
                BuyButtonSprite.spriteName = "ui_train_4";
                BuyButton.normalSprite = "ui_train_4";
            }
            else
            {
                BuyButtonSprite.spriteName = "ui_train_5";
                BuyButton.normalSprite = "ui_train_5";
            }
        }
    }

    /// <summary>
    /// 영웅 슬롯 정보 갱신
    /// </summary>
    private void RefreshInfo()
    {
        HeroName.text = TextManager.GetInstance().GetText(heroData.HeroName);

        //다음 영웅 구매 조건이 충족되면 Color버튼을 켜줍니다.
        if (heroData.Index > 0 && PrevHeroData != null)
        {
            if (Util.PriceCheck(PriceType.Gold, heroData.OpenPrice) && heroData.NeedPrevLevelCondition <= PrevHeroData.UpgradeInfo[(int)HeroUpgradeType.Normal].HeroLevel + 1)
            {
                BuyButtonSprite.spriteName = "ui_train_4";
                BuyButton.normalSprite = "ui_train_4";
            }
            else
            {
                BuyButtonSprite.spriteName = "ui_train_5";
                BuyButton.normalSprite = "ui_train_5";
            }
        }

        //레벨
        HeroNormalUpgrade.text = string.Format("Lv.{0}", heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].HeroLevel + 1);

        // 부스터 레벨
        if (HeroBounsUpgrade != null)
        {
            // The bonus label uses HeroLevel as it is, without the + 1 of the normal level, and is
            // hidden at 0.
            HeroBounsUpgrade.text = string.Format("+{0}", heroData.UpgradeInfo[(int)HeroUpgradeType.Bonus].HeroLevel);
            if (heroData.UpgradeInfo[(int)HeroUpgradeType.Bonus].HeroLevel > 0)
            {
                HeroBounsUpgrade.gameObject.SetActive(true);
            }
            else
            {
                HeroBounsUpgrade.gameObject.SetActive(false);
            }
        }
     
        //영웅 구매비용
        HeroPrice.text = string.Format(numberFormat, heroData.OpenPrice);

        //공격력
        if (heroData.CrazyMode == null)
        {
            // Shown attack is damage divided by BuildSpeed: HeroAttack 100, HeroAttackAdd 0.5 and
            // BuildSpeed 2 give 150 / 2 = 75.
            Attack.text = string.Format(numberFormat, heroData.GetDamage() / heroData.BuildSpeed);
        }
        else
        {
            // With CrazyMode set, the same sum is built by hand, so the AttackRate multiplier that
            // GetDamage applies is left out of the shown value.
            float tempValue = heroData.HeroAttack;
            tempValue += (heroData.HeroAttack * heroData.HeroAttackAdd);
            Attack.text = string.Format(numberFormat, tempValue / heroData.BuildSpeed);
        }

        HeroNormalUpgradePrice.text = heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].Price.ToString();
        HeroBounsUpgradePrice.text = heroData.UpgradeInfo[(int)HeroUpgradeType.Bonus].Price.ToString();

        HeroImage.spriteName = heroData.HeroProfile;
        //잠금 및 잠금해제 상태 스프라이트 제어
        LockSpriteObject.SetActive(false);
        HeroImage.gameObject.SetActive(true);

        GameMain gm = DataManager.GetInstance().gameMain;
        // Every slot refresh also calls RefreshUserInfo on GameMain.
        gm.RefreshUserInfo();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 영웅 구매
    /// </summary>
    public void BuyHero()
    {
        HeroData prevHero = DataManager.GetInstance().GetHeroData(heroData.Index - 1);
        // The condition is checked again here, so the button sprite alone does not decide whether
        // hiring goes through.
        if (Util.PriceCheck(PriceType.Gold, heroData.OpenPrice) && heroData.NeedPrevLevelCondition <= prevHero.UpgradeInfo[(int)HeroUpgradeType.Normal].HeroLevel + 1)
        {
            DataManager.GetInstance().MinusPrice(PriceType.Gold, heroData.OpenPrice);

            var gm = DataManager.GetInstance().gameMain;

            HeroImage.spriteName = heroData.HeroProfile;
            //잠금 및 잠금해제 상태 스프라이트 제어
            LockSpriteObject.SetActive(false);
            HeroImage.gameObject.SetActive(true);

            gm.BuyHero(heroData);

            gm.RefreshUserInfo();
            BuyButton.gameObject.SetActive(false);

            DataManager.GetInstance().GetUserInfo().HeroMax++;

            // Zero marks the hero as hired, so a later Initialize hides the buy button instead of
            // locking the slot.
            heroData.OpenPrice = 0;
        }
    }

    /// <summary>
    /// 일반 강화
    /// </summary>
    public void NormalUpgrade()
    {
        // Gold is taken and the price raised before the rate roll, so a failed attempt still
        // costs. With Price 100 and PriceAdd 20, the player pays 100 and the next try costs 120,
        // whether or not this one succeeds.
        if (Util.PriceCheck(PriceType.Gold, heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].Price))
        {
            DataManager.GetInstance().MinusPrice(PriceType.Gold, heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].Price);

            //강화비 상승
            heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].Price += heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].PriceAdd;

            // The chance passed to RateCheck is the normal Rate scaled by the public
            // Buff_AddUpgradeRate value.
            if (Util.RateCheck(heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].Rate * DataManager.GetInstance().publicBuff.GetValue(BuffType.Buff_AddUpgradeRate)))
            {
                //공격력 상승
                heroData.AddAttack(heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].AttackAdd);
                heroData.UpgradeInfo[(int)HeroUpgradeType.Normal].HeroLevel++;

                PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("UpgradeText"));
                RefreshInfo();
                PS.gameObject.SetActive(true);
                // Stop then Play restarts the burst from its beginning if the previous one is
                // still playing.
                PS.Stop();
                PS.Play();
            }
            // Runs after every paid attempt, while RefreshInfo runs only on success.
            DataManager.GetInstance().RefreshTapList(TabType.Traning);
        }
    }

    /// <summary>
    /// 보너스 강화
    /// </summary>
    public void BounsUpgrade()
    {
        UpgradePopup upgradePopup = PopupManager.GetInstance().CreatePopup<UpgradePopup>(PopupType.UpgradePopup, PopupAddType.Overlap);
        // No popup while another one is being set up.
        if (upgradePopup == null)
            return;
        // The popup gets the hero's own bonus UpgradeData object rather than a copy. Its callback
        // adds that data's AttackAdd to the attack rate and refreshes the slot.
        upgradePopup.Initialize(heroData.HeroProfile, heroData.UpgradeInfo[(int)HeroUpgradeType.Bonus], heroData.RankKey, () =>
        {
            heroData.AddAttackRate(heroData.UpgradeInfo[(int)HeroUpgradeType.Bonus].AttackAdd);
            RefreshInfo();
        }
        );
    }
}
