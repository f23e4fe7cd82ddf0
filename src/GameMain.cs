/*
 * Runs the main battle scene, where the heroes in heroList fight one monster at a time, with
 * rewards, a boss time limit, periodic saves and label refreshes. Awake registers this object with
 * DataManager, and Start spawns the first monster, initializes the ChildMain children and starts
 * the save and banner coroutines. Heroes call Attack, which works out the damage and hands it to
 * MonsterAttack. MonsterAttack hits the monster, pays gold and starts its death. MonsterDead,
 * hooked to the monster's onEnd, pays drops, moves MonsterIDX on and calls CreateMonster. The
 * shared monster, the fTime boss timer and the DataManager flags mBossStageFailed and NoRewardFlag
 * decide which monster comes next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using SA.Common.Pattern;
using UnityEngine.UI;
using HDPopup;
using HDTextLanguage;

public class GameMain : MonoBehaviour {
    /// <summary>
    /// The design size is 720x1280. getResolutionX and getResolutionY divide by half its height,
    /// 640, to map design pixels into local units.
    /// </summary>
    public const float resolutionWidth = 720;
    public const float resolutionHeight = 1280;

    public UIPanel GamePanel;
    public UIWidget SpwanArea;
    public UIWidget MonsterAttackArea;
    public UIWidget MonsterRemoteAttackArea;
	public Transform MonsterSpwanPoint;
	public Monster MonsterPrefab;
	
	public UILabel GoldText;
	public UILabel SoulText;
    public UILabel UpgradeStoneText;

    // 보스스테이지 시간제한
    public UILabel Timer;
    string TimeFormat = "{0:d2}.{1:d2}";

    public UIProgressBar MonsterHPBar;
    public UILabel MonsterHP;
    /// <summary>
    /// Formats numbers with group separators and no decimals, so 1234567 shows as 1,234,567 under a
    /// culture that groups with commas.
    /// </summary>
    string numberFormat = "{0:#,##0}";

    /// <summary>
    /// saveDelayTime is the number of seconds between saves in fnSaveData. MonsterAttackTime is the
    /// number of seconds between monster counterattacks in Update.
    /// </summary>
    public float saveDelayTime;
    public float MonsterAttackTime;

    public GetPrice getPriceObject;

    /// <summary>
    /// Invoked once per frame from Update so that each subscribed hero can run its own per-frame
    /// logic. buyHero is raised by BuyHero when it gets a non-null HeroData.
    /// </summary>
    public System.Action HeroUpdate;
    public System.Action<HeroData> buyHero;
	
	private Monster monster;

    // 보스스테이지 타이머
    private float fTime = 0;
    /// <summary>
    /// Counts seconds since the last monster counterattack. fTime, above, counts seconds into the
    /// current boss stage; StartTimer zeroes it and so does a timeout.
    /// </summary>
    private float MonsterTime = 0;
    public DecoBuff decoBuff { get; private set; }

    float m_fRatioX = Screen.width / resolutionWidth;
    float m_fRatioY = Screen.height / resolutionHeight;
    /// <summary>
    /// The target aspect is 9:16, or 0.5625. FixedRatio is the screen aspect divided by it:
    /// 1080x1920 gives 1 and 1080x2160 gives 0.5 / 0.5625 ≈ 0.889. Start recomputes FixedRatio from
    /// the live screen.
    /// </summary>
    float m_fResolutionRatio = 9f / 16f;

    // 좌 우 여벽이 다를 경우에 한해서 비율수정
    float FixedRatio = (float)Screen.width / Screen.height / (9f / 16f);

    
    /// <summary>
    /// Holds the heroes now on the field. The monster's counterattack picks its victim from this
    /// list, and AddHero and DeleteHero keep it in step with spawns.
    /// </summary>
    public List<Hero> heroList { get; private set; }

    // 버프 표시 날아가는 연출
    public GameObject[] BuffObjects;
    public UILabel[] BuffTimeLabels;

    public Transform EffectParent;
    public Transform PriceEffect;

    public GameObject BossLimitObject;
    public UIProgressBar BossLimitProgressBar;

    /// <summary>
    /// Centres design X on the screen with X / 640 - 0.5625, then scales by FixedRatio. X = 360,
    /// the middle of 720, gives 0, and X = 0 gives -0.5625 * FixedRatio.
    /// </summary>
    public float getResolutionX(float X)
    {
        return ((X / (resolutionHeight / 2)) - m_fResolutionRatio) * FixedRatio;
    }

    /// <summary>
    /// Maps design Y to the range -1 to 1: Y = 0 gives -1, Y = 640 gives 0 and Y = 1280 gives 1.
    /// </summary>
    public float getResolutionY(float Y)
    {
        return (Y / (resolutionHeight / 2)) - 1;
    }

    public void setPosition(GameObject m_pObject, Vector3 vt)
    {
        m_pObject.transform.localPosition = new Vector3(getResolutionX(vt.x), getResolutionY(vt.y), vt.z);
    }

    /// <summary>
    /// Multiplying by FixedRatio shrinks objects on screens narrower than 9:16 and enlarges them on
    /// wider ones.
    /// </summary>
    public void setScale(GameObject m_pObject, Vector3 vt)
    {
        m_pObject.transform.localScale = vt * FixedRatio;
    }

    /// <summary>
    /// Runs before Start, so DataManager already holds this GameMain and heroList exists before any
    /// ChildMain or hero uses them.
    /// </summary>
    private void Awake()
    {
        audioLIstener.enabled = Unity_Singleton<DataManager>.GetInstance().m_bSoundFlag;

        Unity_Singleton<DataManager>.GetInstance().OnePunchLoading();
        Unity_Singleton<DataManager>.GetInstance().SetGameMain(this);
        heroList = new List<Hero>();
    }

	void Start()
	{
	    FixedRatio = (float)Screen.width / Screen.height / m_fResolutionRatio;
        
        // Back 해상도 비율
        setScale(BackgroundObject, new Vector3(0.202f, 0.202f, 0));
        
        decoBuff = GetComponent<DecoBuff>();
        BossLimitObject.SetActive(false);

        Unity_Singleton<PopupManager>.GetInstance().PopupSetting();

        // The monster is created and the currency labels refreshed before the ChildMain children
        // initialize, so the children start with both in place.
        CreateMonster();
		RefreshUserInfo();
		
		ChildMain[] childMaines = GetComponentsInChildren<ChildMain>();
		foreach(ChildMain child in childMaines)
		{
			child.OnInitialize(this);
		}

        // Loops for the life of this component; Unity stops the coroutine when the GameMain is
        // destroyed.
        StartCoroutine(fnSaveData());

        // "Rewarded Video", 즉 보상형 비디오 광고.
        Advertisement.Initialize("UNITY_ADS_GAME_ID", false);

        // GA
        GAv4.StartSession();

        StartCoroutine(CreateBannerPopupCo());
	}
	
	private void CreateMonster()
	{
        MonsterHPBar.value = 0;
        int nIndex;

        // After a failed boss one of the four earlier monsters is picked instead. Int Random.Range
        // excludes its maximum, so MonsterIDX 20 yields 16 to 19.
        if (!Unity_Singleton<DataManager>.GetInstance().mBossStageFailed)
        {
            nIndex = Unity_Singleton<DataManager>.GetInstance().GetUserInfo().MonsterIDX;
        }
        else
        {
            // 보스에게 실패했을 경우 이전 몬스터를 잡도록
            nIndex = Random.Range(Unity_Singleton<DataManager>.GetInstance().GetUserInfo().MonsterIDX - 4, Unity_Singleton<DataManager>.GetInstance().GetUserInfo().MonsterIDX);
        }

        MonsterData monsterData = Unity_Singleton<DataManager>.GetInstance().GetMonsterData( nIndex );

        // Boss data, and any monster chosen after a failure, are reset with ReStart before the
        // monster is built from them.
        if (Unity_Singleton<DataManager>.GetInstance().mBossStageFailed || monsterData.Property.LimiteTime != 0)
        {
            monsterData.Property.ReStart();
        }

		monster = Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<Monster>(MonsterPrefab.gameObject);
		monster.Initialize( monsterData );
		monster.transform.SetParent(GamePanel.transform, false);
		monster.transform.localPosition = MonsterSpwanPoint.localPosition;
        // MonsterDead runs from onEnd and spawns the next monster, which keeps the monster chain
        // going.
        monster.onEnd += MonsterDead;


        // A non-zero LimiteTime marks a boss. The countdown bar starts full and fTime is zeroed so
        // that Update counts from the start of this boss.
        if (monsterData.Property.LimiteTime != 0)
        {
            // 보스부분 시작!!
            BossLimitObject.SetActive(true);

            BossLimitProgressBar.value = 1;

            StartTimer();

            Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("BossStageStartText"));
        }

        MonsterHPBar.value = monster.monsterData.GetHpPercent();
        MonsterHP.text = string.Format("{0}/{1}", monster.monsterData.Property.Hp, monster.monsterData.Property.GetMaxHp());
	}

    IEnumerator fnSaveData()
    {
        while (true)
        {
            yield return new WaitForSeconds(saveDelayTime);
            SaveData();

            // GA
            // The counter rises once per save so each heartbeat event carries a distinct value.
            GAv4.LogEvent("signal", "heartbeat", "c", heartbeatcount++);
        }
    }

    /// <summary>
    /// Adds up frame time until more than one second has passed, then opens the banner popup once.
    /// </summary>
    IEnumerator CreateBannerPopupCo()
    {
        float waitTime = 0f;

        while (true)
        {
            waitTime += Time.deltaTime;

            if (waitTime > 1f)
                break;

            yield return null;
        }

        Unity_Singleton<PopupManager>.GetInstance().CreatePopup(HDDefine.PopupType.BannerPopup, HDDefine.PopupAddType.Overlap);
    }
	
	public void AddHero(Hero hero)
	{
		heroList.Add(hero);
	}

	public void DeleteHero(Hero hero)
	{
		heroList.Remove(hero);
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Android Back-Key 안드로이드 백키 처리
	    if (Application.platform == RuntimePlatform.Android)
	    {
            if (Input.GetKeyUp(KeyCode.Escape))
	    	{
                bool bOverlapCheck = Unity_Singleton<PopupManager>.GetInstance().AndroidBackKeyPopupCheck();
	    		if (bOverlapCheck == false)
	    		{
                    Unity_Singleton<PopupManager>.GetInstance().CreatePopup(HDDefine.PopupType.ExitPopup, HDDefine.PopupAddType.Overlap);
	    		}
	    	}
	    }
        // Android Back-Key 안드로이드 백키 처리 끝

		MonsterTime += Time.deltaTime;
        rankTime += Time.deltaTime;
        
        // DataManager's total play time grows by each frame's delta while this scene runs.
        Unity_Singleton<DataManager>.GetInstance ().mTotalPlayTime +=  Time.deltaTime ;
        
		// Every MonsterAttackTime seconds the monster swings. The timer resets even when there is
		// no hero or monster, so the next swing waits a full interval.
		if( MonsterAttackTime <= MonsterTime )
		{
			if( heroList.Count > 0 && monster != null )
			{
				// When the callback runs, heroList.Count is checked again before indexing. Int
				// Random.Range excludes Count, so the index always falls inside the list.
				monster.Attack( (HDDefine.AnimationType animType) =>
                   {
					   if( animType == HDDefine.AnimationType.attack && heroList.Count != 0 )
					   {
						   Hero hero = heroList[ Random.Range( 0, heroList.Count ) ];
						   if( hero != null )
						   {
							   hero.Dead();
						   }
					   }
				   } );
			}
			
			MonsterTime = 0;
		}

        // 영웅들 업데이트 처리
        if (HeroUpdate != null)
		    HeroUpdate();

        // 보스스테이지 일 경우
        if (monster != null && monster.monsterData != null && monster.monsterData.Property.LimiteTime != 0 && !Unity_Singleton<DataManager>.GetInstance().mBossStageFailed)
        {
            // fTime advances only while a boss is present and the stage has not failed, so the
            // countdown stops once the boss stage fails.
            fTime += Time.deltaTime;
            float remaintime = monster.monsterData.Property.LimiteTime - fTime;

            System.TimeSpan remaintmd = System.TimeSpan.FromSeconds(remaintime);
            // Shows the seconds part and the hundredths of the time left: 12.345 s gives Seconds
            // 12 and 345 / 10 = 34, which displays as "12.34".
            Timer.text = string.Format(TimeFormat, remaintmd.Seconds, remaintmd.Milliseconds / 10);
            // The bar drains linearly: LimiteTime 30 and fTime 7.5 give 1 - 0.25 = 0.75.
            BossLimitProgressBar.value = 1 - (fTime / monster.monsterData.Property.LimiteTime);

            // On timeout the failure flag is set. When MonsterDead handles the death, this flag
            // makes it withhold the Soul reward and keep MonsterIDX, and CreateMonster then picks
            // an earlier monster. The retry button lets the player clear the flag through
            // BossRestart.
            if (monster.monsterData.Property.LimiteTime <= fTime)
            {
                Unity_Singleton<DataManager>.GetInstance().mBossStageFailed = true;
                BossLimitObject.SetActive(false);
                monster.Dead();
                BossReTryButton.SetActive(true);

				Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("BossFailedText"));
                fTime = 0;
            }
        }

        {
            // A buff value of exactly 1 (no buff) means off; any other value turns auto play on.
            if (Unity_Singleton<DataManager>.GetInstance().publicBuff.GetValue(HDDefine.BuffType.Buff_AutoPlay) != 1)
            {
                Unity_Singleton<DataManager>.GetInstance().GetUserInfo().AutoPlay = true;
            }
            else
            {
                Unity_Singleton<DataManager>.GetInstance().GetUserInfo().AutoPlay = false;
            }
        }


        // publicBuff is updated only after this frame's AutoPlay value has been taken from it.
        Unity_Singleton<DataManager>.GetInstance().publicBuff.Update();

        // 현재 등수 확인.
        if ( rankTime >= 60  )
        {
            rankTime = 0;
            if (Unity_Singleton<DataManager>.GetInstance().mGoogleRank > 0)
            {
                Unity_Singleton<PopupManager>.GetInstance().CreateToast("당신은 전체 유저 중 " + Unity_Singleton<DataManager>.GetInstance().mGoogleRank + "등 입니다.");
            }
        }

    }

    private void StartTimer()
    {
        fTime = 0;
    }

    public void AutoPlay()
    {   
    }

    public void ClickOptionButton()
    {
        // 환경설정 팝업
        Unity_Singleton<PopupManager>.GetInstance().CreatePopup(HDDefine.PopupType.PreferencePopup, HDDefine.PopupAddType.Overlap);
    }
	
	/// <summary>
	/// Heroes get this method as their attack callback in CreateHero. Damage is the hero's base
	/// damage, times CriticalPercent when the critical roll succeeds, times the decoration value:
	/// base 100, CriticalPercent 2 and buff 1.5 give 300.
	/// </summary>
	public void Attack( HeroData heroData, EffectBase effect, Transform remoteAttack, DecoData AttackBuff )
	{
		Vector3 effectPosition = Vector3.zero;
		if( remoteAttack != null && effect != null )
		{
			effect.transform.localPosition = remoteAttack.localPosition;
		}
		
		float fDamage = heroData.GetDamage();
        if (Util.RateCheck(heroData.CriticalRate))
        {
            fDamage *= heroData.CriticalPercent;
        }

        // 버프 적용
        if (AttackBuff != null)
        {
            fDamage *= AttackBuff.value;
        }
		
		MonsterAttack( fDamage, effect, effectPosition );

    }

    /// <summary>
    /// Returns the current monster's maximum HP, not its remaining HP, and 0 while no monster
    /// exists.
    /// </summary>
    public float GetMonsterHP()
    {
        if (monster == null)
            return 0;

        return monster.monsterData.Property.GetMaxHp();
    }

    /// <summary>
    /// Any effect is destroyed when there is no monster or the monster is already playing its dead
    /// animation, so no damage or gold is applied to a dying monster.
    /// </summary>
    public void MonsterAttack(float fDamage, EffectBase effect, Vector3 effectPosition)
	{
		if( monster == null )
		{
			if( effect != null )
			{
				Destroy( effect.gameObject );
			}
			return;
		}
		
		if( monster.CurrentAnimation == HDDefine.AnimationType.dead )
		{
			if( effect != null )
			{
				Destroy( effect.gameObject );
			}
			return;
		}

		// A zero effectPosition means no position was given. The effect then lands at a random
		// offset from the monster, -100 to 99 across and 0 to 199 up.
		if( effect != null )
		{
			if( effectPosition == Vector3.zero )
			{
				effect.transform.localPosition = monster.transform.localPosition + new Vector3( Random.Range( - 100, 100 ), Random.Range( 0, 200 ) );
			}
			else
			{
				effect.transform.localPosition =  effectPosition;
			}
		}

		// timelimit monster fixed
		float fRunTime = fTime / monster.monsterData.Property.LimiteTime;
		if( monster.monsterData.Property.LimiteTime != 0 && fRunTime >= 1 )
		{
			return;
		}

		// The hit uses the damage truncated to a whole number. Gold is HpPerGetGold × damage ×
		// gold buff, truncated: 0.5 × 300 × 1 gives 150, and a successful coin bank roll with
		// value 2 raises it to 300.
		monster.Hit((long)fDamage);

        // 골드 획득 기본 * 버프
        var receiveGold = (int)(monster.monsterData.Property.HpPerGetGold * fDamage * Unity_Singleton<DataManager>.GetInstance().publicBuff.GetValue(HDDefine.BuffType.Buff_GetGold));
        // 추가 획득 확률 검출
        var decoResult =  decoBuff.GetDecoBuff(HDDefine.DecoType.Deco_CoinBank);
        if (decoResult != null)
        {
            if(Util.RateCheck(decoResult.rate))
            {
                receiveGold = (int)(receiveGold * decoResult.value);  
            }
        }
        
		Unity_Singleton<DataManager>.GetInstance().PlusPrice( HDDefine.PriceType.Gold,  receiveGold);
		
		// The HP bar value doubles as the death test: at zero or below the monster is told to die,
		// and MonsterDead then spawns the next one.
		MonsterHPBar.value = monster.monsterData.GetHpPercent();
		MonsterHP.text = string.Format("{0}/{1}", monster.monsterData.Property.Hp, monster.monsterData.Property.GetMaxHp());
		
		if (MonsterHPBar.value <= 0)
		{
			// Dead
			monster.Dead();
		}
		
		RefreshUserInfo();
	}

    /// <summary>
    /// Called through onEnd when an animation finishes, and acts only on the dead one. The steps
    /// run in a fixed order: rewards read the monster data, the monster is destroyed, MonsterIDX
    /// moves on, and CreateMonster uses the updated index and flags.
    /// </summary>
    private void MonsterDead(HDDefine.AnimationType animationType)
    {
        if (animationType == HDDefine.AnimationType.dead)
        {
            BossLimitObject.SetActive(false);
            // 돌파석   플레이어 버프 적용
            int nStone = (int)(Random.Range(monster.monsterData.Property.DropUpgradeStoneMin, monster.monsterData.Property.DropUpgradeStoneMax) *
                                Unity_Singleton<DataManager>.GetInstance().publicBuff.GetValue(HDDefine.BuffType.Buff_GetUpgradeStone));


            // Upgrade stones are a random amount in the monster's drop range times the stone buff,
            // truncated to an int. They are paid even after a boss timeout, but not while
            // NoRewardFlag is set.
            if (!Unity_Singleton<DataManager>.GetInstance().NoRewardFlag)
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.UpgradeStone, nStone);
                GetPrice(HDDefine.PriceType.UpgradeStone, nStone, monster.gameObject.transform);
            }

            // 보스면 토큰 주도록
            if (monster.monsterData.Property.LimiteTime != 0 && !Unity_Singleton<DataManager>.GetInstance().mBossStageFailed && !Unity_Singleton<DataManager>.GetInstance().NoRewardFlag)
            {
                // A boss cleared in time, outside a retry, pays 5 Soul. Its popup is delayed half
                // a second so it appears after the stone popup.
                Unity_Singleton<PopupManager>.GetInstance().CreateToast(Unity_Singleton<TextManager>.GetInstance().GetText("BossClearText"));

                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Soul, 5);
               
                // Before MonsterIDX moves on below, each tenth boss submits MonsterIDX + 1 to the
                // leaderboard; index 9 submits 10.
                StartCoroutine(WaitPlayPrice(HDDefine.PriceType.Soul, 5, monster.gameObject.transform));
                
                // 보스는 랭킹 판정 (10단위)
                if ((Unity_Singleton<DataManager>.GetInstance().GetUserInfo().MonsterIDX + 1) % 10 == 0)
                {
                    // 보스 클리어
                    GooglePlayManager.Instance.SubmitScoreById("LEADERBOARD_ID", Unity_Singleton<DataManager>.GetInstance().GetUserInfo().MonsterIDX + 1);
                }
            }

            // Clearing monster before CreateMonster means Update and MonsterAttack see no monster
            // until the next one exists.
            Destroy(monster.gameObject);
            monster = null;
            
            // After a failure MonsterIDX stays put. A retry run, with NoRewardFlag set, also keeps
            // MonsterIDX, so the same boss spawns again, and the flag is then cleared for the next
            // kill.
            if (!Unity_Singleton<DataManager>.GetInstance().mBossStageFailed)
            {
                if (!Unity_Singleton<DataManager>.GetInstance().NoRewardFlag)
                {
                    Unity_Singleton<DataManager>.GetInstance().GetUserInfo().MonsterIDX++;
                }
                Unity_Singleton<DataManager>.GetInstance().NoRewardFlag = false;
            }
            
            CreateMonster();
            RefreshUserInfo();
        }
    }

    IEnumerator WaitPlayPrice(HDDefine.PriceType priceType, int Value , Transform currentTransform)
    {
        yield return new WaitForSeconds(0.5f);
        GetPrice(priceType, Value, currentTransform);
    }

    /// <summary>
    /// Creates a floating reward label under PriceEffect's parent, so that PriceEffect's local
    /// position applies to it, offset -50 to 49 across and 50 up.
    /// </summary>
    private void GetPrice(HDDefine.PriceType priceType, int Value, Transform currentTransform)
    {
        GetPrice effectObject = Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<GetPrice>(getPriceObject.gameObject);
        effectObject.Initialize(priceType, Value);
        effectObject.transform.SetParent(PriceEffect.parent, false);
        effectObject.transform.localPosition = PriceEffect.localPosition + new Vector3(Random.Range(-50, 50), 50, 0);
    }
	
	/// <summary>
	/// Destroys the DataManager singleton and loads Title, whose TitleScript loads the data again.
	/// </summary>
	public void LoadData()
	{
		Unity_Singleton<DataManager>.SingletonDestroy();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
	}
	
	public void SaveData()
	{
		Unity_Singleton<DataManager>.GetInstance().SaveDataFile();
	}
   
    /// <summary>
    /// A null HeroData is ignored; otherwise the HeroData is passed to the buyHero subscribers.
    /// </summary>
    public void BuyHero(HeroData heroData)
    {
        if (heroData == null)
            return;

        if (buyHero != null)
            buyHero(heroData);
    }
	
	/// <summary>
	/// Spawns a hero at a random point inside SpwanArea, with z set to the random y. Its attack
	/// position keeps that y and z but takes X from the melee area, or from the remote area for a
	/// hero with a remote attack. A successful coating roll hands the decoration to the hero, and
	/// Attack later uses it as a damage multiplier.
	/// </summary>
	public void CreateHero( HeroData heroData )
	{
		float x = Random.Range( 0, SpwanArea.localSize.x );
		float y = Random.Range( 0, SpwanArea.localSize.y );
		
		Vector3 position = SpwanArea.transform.localPosition + new Vector3( x, y, y );
		Vector3 MonsterAttackPosition = new Vector3( MonsterAttackArea.transform.localPosition.x, position.y, position.z );
		
		if( heroData.remoteAttack != null )
		{
			MonsterAttackPosition = new Vector3( MonsterRemoteAttackArea.transform.localPosition.x, position.y, position.z );
		}
		
		Hero hero = Unity_Singleton<AssetsManager>.GetInstance().Load<Hero>("Prefab/Unit/Hero");
		hero.transform.SetParent(GamePanel.transform, false);
		hero.transform.localPosition = position;
		

        DecoData rareCoatingDecoData = decoBuff.GetDecoBuff(HDDefine.DecoType.Deco_HeroCoating);

        if (rareCoatingDecoData != null)
        {
            // 영웅 데코가 희귀코팅일 경우 확률 적용
            if (Util.RateCheck(rareCoatingDecoData.rate))
            {
                hero.Initialize(heroData, MonsterAttackPosition, Attack, rareCoatingDecoData);
            }
            else
            {
                hero.Initialize(heroData, MonsterAttackPosition, Attack, null);
            }
        }
        else
        {
            hero.Initialize(heroData, MonsterAttackPosition, Attack, null);    
        }
        
		AddHero(hero);
	}
	
	/// <summary>
	/// Creates a hero for each data entry whose OpenPrice is zero or less, in data order.
	/// </summary>
	public void AllCreateHero()
	{
		for ( int i = 0; i < Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount(); ++i )
		{
			HeroData heroData = Unity_Singleton<DataManager>.GetInstance().GetHeroData( i );
			if( heroData.OpenPrice <= 0 )
			{
				CreateHero( heroData );
			}
		}
	}
	
	/// <summary>
	/// Labels are optional; any label that is not assigned is skipped.
	/// </summary>
	public void RefreshUserInfo()
	{
		var userInfo = Unity_Singleton<DataManager>.GetInstance().GetUserInfo();
		
		if( GoldText != null )
		{
            GoldText.text = string.Format(numberFormat, userInfo.Gold);
		}
		
		if( SoulText != null )
		{
            SoulText.text = string.Format(numberFormat, userInfo.Soul);
		}

        if (UpgradeStoneText != null)
        {
            UpgradeStoneText.text = string.Format(numberFormat, userInfo.UpgradeStone);
        }
	}

    public GameObject BackgroundObject;
    public GameObject BossReTryButton;

    float rankTime = 0;

    /// <summary>
    /// Forces the current monster to die and sets the flags MonsterDead reads. With the failure
    /// cleared and NoRewardFlag set, MonsterDead pays nothing, keeps MonsterIDX and clears the
    /// flag, so CreateMonster spawns the monster at MonsterIDX again.
    /// </summary>
    public void BossRestart()
    {
        monster.Dead();
        Unity_Singleton<DataManager>.GetInstance().mBossStageFailed = false;
        Unity_Singleton<DataManager>.GetInstance().NoRewardFlag = true;
        BossReTryButton.SetActive(false);
    }

    // GA
    public GoogleAnalyticsV4 GAv4;
    int heartbeatcount;

    // 소리 제어
    public AudioListener audioLIstener;

}
