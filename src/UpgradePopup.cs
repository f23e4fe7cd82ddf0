/*
 * Runs the hero upgrade popup: Initialize shows the stone and gold cost, level, success rate, hero
 * image and Google Play rank from an UpgradeData it keeps and changes in place. OkButtonClick
 * checks and spends both costs, rolls against the rate and on success raises level and prices and
 * lowers the rate, then UpgradeSuccess plays an effect, locks the buttons and starts TextShow.
 * TextShow fades in the result and calls Initialize again to redraw and unlock the popup. A
 * refresh flag lets UpdatePopup fill in the rank once DataManager reports the leaderboard refresh
 * finished.
 */
using HDDefine;
using HDPopup;
using HDTextLanguage;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SA.Common.Pattern;

public class UpgradePopup : PopupBase
{
    public UILabel Price = null;
    public UILabel AddPrice = null;

    public UILabel Rate = null;
    public UILabel level = null;

    public UISprite MainImage = null;

    public UILabel ResultText = null;

    public EffectBase Particle = null;

    public string SuccessText;
    public string FailedText;

    public ParticleSystem[] PS;

    /// <summary>
    /// OkButtonClick edits this object's fields directly, so later Initialize calls and anyone
    /// holding the same object see the new rate, prices and level.
    /// </summary>
    private UpgradeData upgradeData = null;

    /// <summary>
    /// Invoked after each successful roll, before the success effect starts.
    /// </summary>
    System.Action OnEnd = null;

    public UILabel RankLabel = null;
    public GameObject RankingObject = null;

    int mGoogleRank;
    /// <summary>
    /// Set while the shown rank may be stale; UpdatePopup clears it after its next leaderboard read
    /// once refreshing has finished.
    /// </summary>
    bool refresh;

    string mHeroRankKey = string.Empty;


    public void Initialize(string ImageName, UpgradeData upgradeData, string heroRankKey, System.Action OnEnd)
    {
        // 강화 비용 설정 
        this.upgradeData = upgradeData;

        Price.text = upgradeData.Price.ToString();
      
        // The gold cost label is hidden when AddPrice is zero or less.
        if(upgradeData.AddPrice > 0)
        {
            AddPrice.gameObject.SetActive(true);
            AddPrice.text = upgradeData.AddPrice.ToString();
        }
        else
        {
            AddPrice.gameObject.SetActive(false);
        }
       

        if (level != null)
        {
            // Level shows as "+N", e.g. HeroLevel 3 gives "+3", and the label is hidden at level
            // 0.
            level.text = string.Format("+{0}", upgradeData.HeroLevel);
            if(upgradeData.HeroLevel > 0)
            {
                level.gameObject.SetActive(true);
            }
            else
            {
                level.gameObject.SetActive(false);
            }
        }

        // 성공 확률 설정
        // Shows the rate the next roll uses: OkButtonClick clamps it up to MinimumRate.
        float fValue = Mathf.Max(upgradeData.Rate, upgradeData.MinimumRate) * 100.0f;
        // For example, Rate 0.05 with MinimumRate 0.1 shows "10%", and Rate 0.257 shows "26%".
        Rate.text = string.Format("{0}%", Mathf.Round(fValue));

        // 영웅 이미지 설정
        MainImage.spriteName = ImageName;

        // The result text stays hidden until TextShow turns it on; because TextShow ends by
        // calling Initialize, this also hides the previous result.
        ResultText.gameObject.SetActive(false);

        this.OnEnd = OnEnd;

        // Re-enables every child HDButton that UpgradeSuccess disabled, so another attempt can be
        // made.
        HDButton[] bList = GetComponentsInChildren<HDButton>();

        foreach (HDButton b in bList)
        {
            b.enabled = true;
        }

        mHeroRankKey = heroRankKey;
        RankingObject.SetActive(true);

        // The rank is shown only when the refresh is finished and the player's all-time global
        // score is loaded with a rank above 0; while a refresh is still running a placeholder
        // shows and refresh is set so UpdatePopup fills it in later.
        if (Unity_Singleton<DataManager>.GetInstance().mRankRefreshState == RankRefreshState.Finish)
        {
            GPLeaderBoard leaderboard = GooglePlayManager.Instance.GetLeaderBoard(mHeroRankKey);
            if (leaderboard.CurrentPlayerScoreLoaded && leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank > 0)
            {
                mGoogleRank = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank;
                RankLabel.text = string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("RankingFormatText"), mGoogleRank);
            }
            else
            {
                RankLabel.text = string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("NonRankingText"));
            }
        }
        else
        {
            RankLabel.text = Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("RankRefreshText");
            refresh = true;
        }
    }


    public void OkButtonClick()
    {
        // Both costs must pass before anything is spent, so a failed check takes nothing.
        if (Util.PriceCheck(PriceType.UpgradeStone, upgradeData.Price) && Util.PriceCheck(PriceType.Gold, upgradeData.AddPrice))
        {
            // The rate is clamped up to the minimum before the roll, so repeated successes never
            // drop the chance below MinimumRate.
            if (upgradeData.Rate < upgradeData.MinimumRate)
            {
                upgradeData.Rate = upgradeData.MinimumRate;
            }
            Unity_Singleton<DataManager>.GetInstance().MinusPrice(PriceType.UpgradeStone, upgradeData.Price);
            Unity_Singleton<DataManager>.GetInstance().MinusPrice(PriceType.Gold, upgradeData.AddPrice);

            if (Util.RateCheck(upgradeData.Rate))
            {
                // Util.RateCheck decides success from Rate; for example, Rate 0.3 with RateAdd
                // 0.05 leaves 0.25 for the next try, while both prices grow by their Add amounts.
                upgradeData.Rate -= upgradeData.RateAdd;
                upgradeData.Price += upgradeData.PriceAdd;
                upgradeData.AddPrice += upgradeData.AddPriceAdd;
                upgradeData.HeroLevel++;
                if (OnEnd != null)
                {
                    OnEnd();
                }
                UpgradeSuccess(true);
            }
            else
            {
                UpgradeSuccess(false);
            }
        }
        else
        {
            // Only reached when at least one check failed, so the final else means the stones were
            // enough and the gold was short.
            bool enoughStone = Util.PriceCheck(PriceType.UpgradeStone, upgradeData.Price);
            bool enoughGold = Util.PriceCheck(PriceType.Gold, upgradeData.AddPrice);

            if (!enoughStone && !enoughGold)
            {
                Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("LessText1"));
            }
            else if(!enoughStone)
            {
                Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("LessText2"));
            }
            else
            {
                Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("LessText3"));
            }
        }
    }

    public void UpgradeSuccess(bool bSuccess)
    {
        if (bSuccess)
        {
            Util.UpdateText(ResultText, SuccessText);
        }
        else
        {
            Util.UpdateText(ResultText, FailedText);
        }

        // Spawns the effect from the Particle prefab under this popup; its duration paces the
        // result text.
        EffectBase eb = Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<EffectBase>(Particle.gameObject);
        eb.transform.SetParent(transform, false);
        // With an effect duration of 3 seconds, the text waits 2 seconds and then fades in over
        // 1.5.
        StartCoroutine(TextShow(ResultText, eb.duration / 3.0f * 2.0f, eb.duration / 2.0f, bSuccess));

        // Disables every child HDButton so no second roll can start while the result plays; the
        // Initialize call at the end of TextShow re-enables them.
        HDButton[] bList = GetComponentsInChildren<HDButton>();

        foreach (HDButton b in bList)
        {
            b.enabled = false;
        }

        if (bSuccess)
        {
            // Submits the new level as the score on this hero's leaderboard and starts a rank
            // refresh; refresh makes UpdatePopup show the new rank when that refresh ends.
            GooglePlayManager.Instance.SubmitScoreById(mHeroRankKey, upgradeData.HeroLevel);
            Unity_Singleton<DataManager>.GetInstance().GoogleRankRefresh();
            refresh = true;
        }
    }

    IEnumerator TextShow(UILabel Text, float delayTime, float duration, bool bSuccess)
    {
        yield return new WaitForSeconds(delayTime);

        Text.gameObject.SetActive(true);
        Text.alpha = 0.0f;
        float time = 0.0f;

        if (bSuccess)
        {
            // Restarts each particle system from its beginning by stopping it before Play.
            for (int i = 0; i < PS.Length; i++)
            {
                PS[i].gameObject.SetActive(true);
                PS[i].Stop();
                PS[i].Play();
            }
            RankLabel.text = Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("RankRefreshText");
            Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("UpgradePopupSuccessText"));
        }

        // Alpha rises linearly as time/duration and reaches about 1 when the loop ends.
        while (time < duration)
        {
            time += Time.deltaTime;
            Text.alpha = time / duration;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        Unity_Singleton<DataManager>.GetInstance().gameMain.RefreshUserInfo();
        // Redraws with the updated data and the same image, key and callback, which also unlocks
        // the buttons and hides the result text.
        Initialize(MainImage.spriteName, upgradeData, mHeroRankKey, OnEnd);
        GPLeaderBoard leaderboard = GooglePlayManager.Instance.GetLeaderBoard(mHeroRankKey);
        if (leaderboard.CurrentPlayerScoreLoaded)
        {
            GPScore score = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
            // Replaces the rank only when the refresh has finished and a rank exists, then clears
            // refresh so UpdatePopup does not set it again.
            if (score.Rank > 0 && Unity_Singleton<DataManager>.GetInstance().mRankRefreshState == RankRefreshState.Finish)
            {
                mGoogleRank = score.Rank;
                RankLabel.text = string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("RankingFormatText"), mGoogleRank);
                refresh = false;
            }
        }
    }
    protected override void UpdatePopup()
    {
        // Polls on each update until the rank refresh finishes, then reads the leaderboard once
        // and clears refresh whether or not a rank was found.
        if (refresh == true && Unity_Singleton<DataManager>.GetInstance().mRankRefreshState == RankRefreshState.Finish)
        {
            GPLeaderBoard leaderboard = GooglePlayManager.Instance.GetLeaderBoard(mHeroRankKey);
            if (leaderboard.CurrentPlayerScoreLoaded)
            {
                GPScore score = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
                if (score.Rank > 0)
                {
                    mGoogleRank = score.Rank;
                    RankLabel.text = string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("RankingFormatText"), mGoogleRank);
                }
            }
            refresh = false;
        }
    }
}
