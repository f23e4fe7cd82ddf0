/*
 * Drives one hero summon button: it works through a queued count of summons, shows a cooldown fill
 * and creates heroes through GameMain. Initialize binds the hero data, unlocks the button when the
 * hero costs nothing, and hooks HeroUpdate and BuyHero to GameMain events. BuyHero unlocks the
 * button when that hero is bought. UseButton summons at once when no cooldown is running and
 * otherwise adds to SelectCount. HeroUpdate moves the cooldown forward, and when it ends it takes
 * from SelectCount, or carries on under AutoPlay, and calls CreateUpdate to summon again. The
 * HeroCopy decoration buff can turn one summon into several.
 */
using UnityEngine;

public class ButtonData
{
}

public class HeroButton : MonoBehaviour
{
    public UISprite Background;
    public UISprite Foreground;
    public UISprite CoolTime;
    public UILabel Count;
    public GameObject lockObject;
    public UILabel CrazyModeText;

    public HeroData heroData { get; private set; }

    /// <summary>
    /// True while a cooldown is running after a summon.
    /// </summary>
    bool bUse;
    /// <summary>
    /// Seconds spent so far in the current cooldown.
    /// </summary>
    float fTime;
    /// <summary>
    /// True once the hero is unlocked; until then no summon happens.
    /// </summary>
    bool bPrice;

    GameMain gameMain;

    public void Initialize(HeroData heroData)
    {
        gameMain = DataManager.GetInstance().gameMain;

        if (heroData.OpenPrice <= 0)
        {
            bPrice = true;
            lockObject.gameObject.SetActive(false);
        }

        this.heroData = heroData;

        // Subscribes to GameMain events once, however often Initialize runs; OnDestroy
        // unsubscribes.
        gameMain.HeroUpdate -= HeroUpdate;
        gameMain.HeroUpdate += HeroUpdate;
        gameMain.buyHero -= BuyHero;
        gameMain.buyHero += BuyHero;

        Foreground.spriteName = heroData.HeroProfile;
    }

    void OnDestroy()
    {
        if (gameMain != null)
        {
            gameMain.HeroUpdate -= HeroUpdate;
            gameMain.buyHero -= BuyHero;
        }
    }

    void Start()
    {
        CoolTime.fillAmount = 0;

        bUse = false;
        fTime = 0;
    }

    void HeroUpdate()
    {
        if (CrazyModeText != null)
        {
            if (heroData.CrazyMode != null && !CrazyModeText.gameObject.activeSelf)
            {
                CrazyModeText.gameObject.SetActive(true);
            }
            if (heroData.CrazyMode == null && CrazyModeText.gameObject.activeSelf)
            {
                CrazyModeText.gameObject.SetActive(false);
            }
        }

        if (bUse)
        {
            fTime += Time.deltaTime;
            // The fill drops from 1 to 0 over BuildSpeed seconds. With BuildSpeed 4 and 1 second
            // gone, it is 0.75.
            CoolTime.fillAmount = 1 - (fTime / heroData.BuildSpeed);

            if (CoolTime.fillAmount <= 0)
            {
                fTime = 0;
                bUse = false;

                if (DataManager.GetInstance().GetUserInfo().AutoPlay || (heroData.SelectCount > 0))
                {
                    // In crazy mode one cooldown uses DeleteCount queued summons at once, and the
                    // count stops at zero. Otherwise it uses one.
                    if (heroData.CrazyMode != null)
                    {
                        if (heroData.SelectCount >= heroData.CrazyMode.DeleteCount)
                        {
                            heroData.SelectCount -= heroData.CrazyMode.DeleteCount;
                        }
                        else
                        {
                            heroData.SelectCount = 0;
                        }
                    }
                    else
                    {
                        heroData.SelectCount--;
                    }

                    if (heroData.SelectCount == 0)
                    {
                        Count.gameObject.SetActive(false);
                    }
                    else
                    {
                        Count.text = heroData.SelectCount.ToString();
                    }

                    CreateUpdate();

                    // Under AutoPlay one count is added back after summoning, so a normal-mode
                    // decrement nets to zero and summoning keeps going.
                    if (DataManager.GetInstance().GetUserInfo().AutoPlay)
                        heroData.SelectCount++;
                }
            }
        }
    }

    /// <summary>
    /// Compares by reference, so only the button holding that same HeroData instance unlocks.
    /// </summary>
    public void BuyHero(HeroData heroData)
    {
        if (this.heroData == heroData)
        {
            bPrice = true;
            lockObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while the hero is locked. HeroUpdate clears bUse before calling this, so on
    /// that path the count-label branch is skipped.
    /// </summary>
    void CreateUpdate()
    {
        if (!bPrice)
            return;

        if (bUse)
        {
            if (heroData.SelectCount != 0)
            {
                Count.gameObject.SetActive(true);
            }
            Count.text = heroData.SelectCount.ToString();
        }

        DecoData decoData = gameMain.decoBuff.GetDecoBuff(HDDefine.DecoType.Deco_HeroCopy);

        // If the HeroCopy buff exists and its rate roll passes, value heroes are created instead
        // of one. A value of 3 gives three CreateHero calls.
        if(decoData!=null && Util.RateCheck(decoData.rate))
        {
            for (int i = 0; i < decoData.value; i++)
                gameMain.CreateHero(heroData);
        }
        else
            gameMain.CreateHero(heroData);
        
        fTime = 0;
        bUse = true;
    }

    /// <summary>
    /// During a cooldown a tap only queues summons, two of them under the AddDemage buff. With no
    /// cooldown it summons at once, and under that buff it also queues one extra.
    /// </summary>
    public void UseButton()
    {
        if (!bPrice)
            return;

        if (bUse)
        {
            if (DataManager.GetInstance().publicBuff.IsValue(HDDefine.BuffType.Buff_AddDemage))
                heroData.SelectCount += 2;
            else
                heroData.SelectCount += 1;

            if (heroData.SelectCount != 0)
            {
                Count.gameObject.SetActive(true);
            }
            Count.text = heroData.SelectCount.ToString();
        }
        else
        {
            if (DataManager.GetInstance().publicBuff.IsValue(HDDefine.BuffType.Buff_AddDemage))
            {
                heroData.SelectCount += 1;
                Count.gameObject.SetActive(true);
                Count.text = heroData.SelectCount.ToString();
            }

            DecoData decoData = gameMain.decoBuff.GetDecoBuff(HDDefine.DecoType.Deco_HeroCopy);

            if (decoData != null && Util.RateCheck(decoData.rate))
            {
                for (int i = 0; i < decoData.value; i++)
                    gameMain.CreateHero(heroData);
            }
            else
                gameMain.CreateHero(heroData);

            fTime = 0;
            bUse = true;
        }
    }

    public void TouchCountUp()
    {
        int addClick = 1;

        // The click amount from GameMainTest applies only when that component exists and AutoPlay
        // is on; otherwise each touch adds 1.
        GameMainTest test = gameMain.GetComponent<GameMainTest>();
        if (test != null && DataManager.GetInstance().GetUserInfo().AutoPlay)
        {
            addClick = gameMain.GetComponent<GameMainTest>().addClick;
        }

        heroData.SelectCount+= addClick;
    }
}
