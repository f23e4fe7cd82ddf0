using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using HDDefine;
using HDTextLanguage;

/// <summary>
/// 영웅
/// </summary>
public class Hero : MonoBehaviour
{
    /// <summary>
    /// A hero walks from its spawn point toward a target, attacks once, then destroys itself.
    /// </summary>
    private MiniAnimation HeroAnimation;
    public LocalizeText HeroName;
    public Missile missilePrefab;

    private System.Action<HeroData, EffectBase, Transform, DecoData> onAttack;
    private Vector3 TargetPos;
    private Vector3 StartPos;
    private float fTime;
    private DecoData AttackBuff;

    public float GotoTime = 1f;

    public HeroData heroData { get; private set; }

    /// <summary>
    /// 영웅 생성 후 목표 위치로 이동 시작
    /// </summary>
    public void Initialize(HeroData heroData, Vector3 TargetPos, System.Action<HeroData, EffectBase, Transform, DecoData> onAttack, DecoData AttackBuff)
    {
        HeroAnimation = GetComponent<MiniAnimation>();

        //스켈레톤 애니메이션 오브젝트 생성
        GameObject animationObject = Unity_Singleton<AssetsManager>.GetInstance().Load<Spine.Unity.SkeletonAnimation>(heroData.HeroPrefab).gameObject;
        //스켈레톤 애니메이션설정 및 스킨
        HeroAnimation.Initialize(animationObject, heroData.HeroSkin);
        //스케일 조정
        HeroAnimation.transform.localScale = HeroAnimation.transform.localScale * heroData.Scale;

        this.heroData = heroData;

        if (HeroName != null)
        {
            HeroName.AddValues((heroData.Index + 1).ToString(), TextManager.GetInstance().GetText(heroData.HeroName));
            HeroName.RefreshText();
        }

        this.onAttack = onAttack;
        this.TargetPos = TargetPos;
        // The hero stops AttackDistance units short of the target on x, which is how far away
        // ranged heroes stand.
        this.TargetPos.x -= heroData.AttackDistance;
        StartPos = transform.localPosition;
        fTime = 0f;

        HeroAnimation.PlayAnimation(AnimationType.walking, true);
        this.AttackBuff = AttackBuff;
    }

    void Update()
    {
        if (HeroAnimation == null)
        {
            return;
        }

        // Walking continues until the attack animation has begun, and a dead hero walks no more.
        if (HeroAnimation.CurrentAnimationType == AnimationType.walking)
        {
            fTime += Time.deltaTime;
            // Progress equals elapsed time over GotoTime, scaled by MoveSpeed. It is not clamped,
            // so the last frame can overshoot slightly. With GotoTime 1 and MoveSpeed 2, the hero
            // arrives after 0.5 s.
            float timeScale = fTime / GotoTime * heroData.MoveSpeed;
            transform.localPosition = StartPos + (TargetPos - StartPos) * timeScale;

            //목표 위치 도착 시 공격
            if (timeScale >= 1f)
            {
                // Either the end of the animation or an animation event can deliver the hit. Attack
                // clears both handlers on the first call, so the hit or missile comes once.
                HeroAnimation.onEnd = Attack;
                HeroAnimation.onEvent = Attack;
                if (heroData.remoteAttack == null)
                {
                    HeroAnimation.PlayAnimation(AnimationType.attack);
                }
                else
                {
                    // Ranged heroes hold the waiting pose for attackDelay before the attack
                    // animation starts.
                    HeroAnimation.PlayAnimation(AnimationType.attack, false, heroData.remoteAttack.attackDelay);
                }
            }
        }
    }

    /// <summary>
    /// 공격 애니메이션 처리 (근거리는 즉시, 원거리는 미사일 생성)
    /// </summary>
    private void Attack(AnimationType Type)
    {
        if (Type == AnimationType.attack)
        {
            if (heroData.remoteAttack == null)
            {
                HeroAnimation.onEnd = null;
                HeroAnimation.onEvent = null;
                BeAttack(null);
            }
            else
            {
                HeroAnimation.onEnd = null;
                HeroAnimation.onEvent = null;
                Missile missile = Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<Missile>(missilePrefab.gameObject);
                missile.transform.SetParent(transform.parent, false);
                missile.transform.localPosition = transform.localPosition;
                // The missile aims AttackDistance ahead on x, which is the target position the
                // hero stopped short of.
                missile.Initialize(heroData.remoteAttack, missile.transform.localPosition + new Vector3(heroData.AttackDistance, 0f, 0f), BeAttack);
            }
        }
    }

    /// <summary>
    /// 죽음
    /// </summary>
    public void Dead()
    {
        // The object is destroyed only when the death animation ends, so it stays visible while
        // that animation plays.
        HeroAnimation.onEnd = (Type) =>
        {
            Destroy(gameObject);
        };
        HeroAnimation.PlayAnimation(AnimationType.dead);

        if (!string.IsNullOrEmpty(heroData.HitEffect))
        {
            EffectParticle effect = Unity_Singleton<AssetsManager>.GetInstance().Load<EffectParticle>("Effect/" + heroData.HitEffect);
            effect.transform.SetParent(gameObject.transform.parent, false);
            effect.transform.localPosition = transform.localPosition;
        }
    }

    /// <summary>
    /// 공격 적중
    /// </summary>
    private void BeAttack(Transform Attacktransform)
    {
        if (!string.IsNullOrEmpty(heroData.AttackEffect))
        {
            EffectParticle effect = Unity_Singleton<AssetsManager>.GetInstance().Load<EffectParticle>("Effect/" + heroData.AttackEffect);
            effect.transform.SetParent(gameObject.transform.parent, false);
            if (onAttack != null)
            {
                onAttack(heroData, effect, Attacktransform, AttackBuff);
            }
        }
        else if (onAttack != null)
        {
            onAttack(heroData, null, null, AttackBuff);
        }

        //긴급 구조 장식 효과 : 확률적으로 영웅 재생성
        DecoData rescueBuff = DataManager.GetInstance().gameMain.decoBuff.GetDecoBuff(DecoType.Deco_EmergencyRescue);
        if (rescueBuff != null)
        {
            // The rescue rate is a 0–1 fraction turned into a percent. Range(0,100) gives 0–99, so
            // a rate of 0 never succeeds and 1 always does.
            int rescueRate = (int)(rescueBuff.rate * 100f);
            if (UnityEngine.Random.Range(0, 100) < rescueRate)
            {
                DataManager.GetInstance().gameMain.CreateHero(heroData);
            }
        }

        // Every hero is destroyed after one hit. Only the rescue roll above brings it back, as a
        // new instance.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Skips unregistering when DataManager or gameMain is already gone during scene teardown.
        if (DataManager.GetInstance() != null && DataManager.GetInstance().gameMain != null && gameObject != null)
        {
            DataManager.GetInstance().gameMain.DeleteHero(this);
        }
    }
}

/// <summary>
/// 영웅 몬스터 레벨 용 업그레이트 데이터
/// </summary>
public class UpgradeData
{
    public int HeroLevel;
    public float AttackAdd;
    public int Price;
    public int PriceAdd;
    public float Rate;
    public float RateAdd;
    public float MinimumRate;

    public int AddPrice;
    public int AddPriceAdd;

    /// <summary>
    /// 옵션 갱신
    /// </summary>
    /// <param name="upgrade"></param>
    public void Copy(UpgradeData upgrade)
    {
        HeroLevel = upgrade.HeroLevel;
        AttackAdd = upgrade.AttackAdd;
        Price = upgrade.Price;
        PriceAdd = upgrade.PriceAdd;
        Rate = upgrade.Rate;
        RateAdd = upgrade.RateAdd;
        MinimumRate = upgrade.MinimumRate;

        AddPrice = upgrade.AddPrice;
        AddPriceAdd = upgrade.AddPriceAdd;
    }
}


public class RemoteAttack
{
    public int idx;
    public int remoteType;
    public float attackDelay;
    public float moveSpeed;
    public string imageName;
    public Vector3 StartPosition;
    public float Scale;
}

/// <summary>
/// 영웅 데이터
/// </summary>
public class HeroData
{
    public int OpenPrice;                   //고용 비용
    /// <summary>
    /// Compared against the previous hero's shown level, which is HeroLevel + 1.
    /// </summary>
    public int NeedPrevLevelCondition;      // 언락 및 개방 조건 체크 필요 전 영웅 레벨 체크

    public string RankKey;

    public int SelectCount;

    public HeroData()
    {
        // Slot 0 holds the normal upgrade and slot 1 the bonus upgrade, following the
        // HeroUpgradeType indices used elsewhere.
        UpgradeInfo = new UpgradeData[(int)HeroUpgradeType.Max];
        HeroPrefab = string.Empty;
        HeroName = string.Empty;
        HeroAttack = 0;
        this.CrazyMode = null;

        SelectCount = 0;
    }

    /// <summary>
    /// 영웅 인덱스
    /// </summary>
    public int Index { get; private set; }

    /// <summary>
    /// 영웅 업그레이드 (강화) 정보
    /// </summary>
    public UpgradeData[] UpgradeInfo { get; private set; }

    /// <summary>
    /// 원거리 공격 타입
    /// </summary>
    public int RemoteAttackIdx { get; private set; }

    public RemoteAttack remoteAttack { get; private set; }

    /// <summary>
    /// 영웅 프리팹 이름
    /// </summary>
    public string HeroPrefab { get; private set; }

    public string HeroSkin { get; private set; }

    /// <summary>
    /// 공격 이펙트 프리팹 이름
    /// </summary>
    public string AttackEffect { get; private set; }
    /// <summary>
    /// 피격 이펙트 프리팹 이름
    /// </summary>
    public string HitEffect { get; private set; }

    /// <summary>
    /// 영웅 공격력
    /// </summary>
    public float HeroAttack { get; private set; }
    /// <summary>
    /// 공격력 증가치
    /// </summary>
    public float HeroAttackAdd { get; private set; }

    /// <summary>
    /// 크리티컬 확률
    /// </summary>
    public float CriticalRate { get; private set; }
    /// <summary>
    /// 크리티컬 데미지
    /// </summary>
    public float CriticalPercent { get; private set; }

    /// <summary>
    /// 적 위치까지 걸어가는 시간
    /// </summary>
    public float MoveSpeed { get; private set; }

    /// <summary>
    /// 공격 속도
    /// </summary>
    public float BuildSpeed { get; private set; }

    /// <summary>
    /// 영웅 이름
    /// </summary>
    public string HeroName { get; private set; }

    /// <summary>
    /// 영웅 크기
    /// </summary>
    public float Scale { get; private set; }

    /// <summary>
    /// 영웅 얼굴 이미지
    /// </summary>
    public string HeroProfile { get; private set; }

    /// <summary>
    /// 공격 거리
    /// </summary>
    public int AttackDistance { get; private set; }

    /// <summary>
    /// 광폭화 데이터
    /// </summary>
    public CrazyModeData CrazyMode { get; private set; }

    /// <summary>
    /// 실제 데미지 반영
    /// </summary>
    public float GetDamage()
    {
        float tempDamage = HeroAttack;
        tempDamage += HeroAttack * HeroAttackAdd;
        if (CrazyMode != null)
        {
            tempDamage *= CrazyMode.AttackRate;
        }

        return tempDamage;
    }

    /// <summary>
    /// 보너스 강화 %
    /// </summary>
    /// <param name="AddValue"></param>
    public void AddAttackRate(float AddValue)
    {
        this.HeroAttackAdd += AddValue;
    }

    /// <summary>
    /// 일반 강화 증가치
    /// </summary>
    /// <param name="AddValue"></param>
    public void AddAttack(float AddValue)
    {
        HeroAttack = HeroAttack + AddValue;
    }

    /// <summary>
    /// 베이스 초기 세팅 0
    /// </summary>    
    public void SetBaseData(int Index, string HeroName, string HeroPrefab, string HeroSkin, string HeroProfile)
    {
        this.Index = Index;

        this.HeroName = HeroName;
        this.HeroPrefab = HeroPrefab;
        this.HeroSkin = HeroSkin;
        this.HeroProfile = HeroProfile;
    }

    public void SetRemoteAttack(RemoteAttack remoteAttack)
    {
        this.remoteAttack = remoteAttack;
    }

    /// <summary>
    /// 베이스 업그레이드 설정 1
    /// </summary>
    public void SetAttackData(int RemoteAttackIdx, float Attack, float CriticalRate, float CriticalPercent, UpgradeData NormalUpgrade, UpgradeData BonusUpgrade)
    {
        this.RemoteAttackIdx = RemoteAttackIdx;
        this.HeroAttack = Attack;
        this.CriticalRate = CriticalRate;
        this.CriticalPercent = CriticalPercent;
        this.UpgradeInfo[(int)HeroUpgradeType.Normal] = NormalUpgrade;
        this.UpgradeInfo[(int)HeroUpgradeType.Bonus] = BonusUpgrade;
    }

    public void SetAttackData(int RemoteAttackIdx, float Attack, float CriticalRate, float CriticalPercent, int AttackDistance)
    {
        this.RemoteAttackIdx = RemoteAttackIdx;
        this.HeroAttack = Attack;
        this.CriticalRate = CriticalRate;
        this.CriticalPercent = CriticalPercent;
        this.AttackDistance = AttackDistance;
    }

    /// <summary>
    /// 강화 설정 3
    /// </summary>
    public void SetUpgradeData(HeroUpgradeType Type, UpgradeData Data)
    {
        this.UpgradeInfo[(int)Type] = Data;
    }

    /// <summary>
    /// 광폭화 2
    /// </summary>
    /// <param name="CrazyMode"></param>
    public void SetCrazyMode(CrazyModeData CrazyMode)
    {
        this.CrazyMode = CrazyMode;
    }

    /// <summary>
    /// 기타 정보 설정 3
    /// </summary>
    public void SetEtcData(int OpenPrice, float MoveSpeed, float BuildSpeed, float Scale, string AttackEffect, string HitEffect)
    {
        this.Scale = Scale;
        this.OpenPrice = OpenPrice;
        this.MoveSpeed = MoveSpeed;
        this.BuildSpeed = BuildSpeed;
        this.AttackEffect = AttackEffect;
        this.HitEffect = HitEffect;
    }
}

/// <summary>
/// A thin wrapper over a Spine SkeletonAnimation on track 0. It turns Spine start, end and event
/// callbacks into AnimationType callbacks.
/// </summary>
public class MiniAnimation : MonoBehaviour
{
    private Spine.Unity.SkeletonAnimation animation;

    public System.Action<AnimationType> onStart;
    public System.Action<AnimationType> onEnd;
    public System.Action<AnimationType> onEvent;

    public AnimationType CurrentAnimationType { get; private set; }

    private Spine.TrackEntry CurrentTrack;

    public float Speed = 1f;

    void Start()
    {

    }

    /// <summary>
    /// 애니메이션 스켈레톤 및 스킨명 설정
    /// </summary>
    /// <param name="AnimationObject"></param>
    /// <param name="SkinName"></param>
    public void Initialize(GameObject AnimationObject, string SkinName)
    {
        animation = AnimationObject.GetComponent<Spine.Unity.SkeletonAnimation>();
        animation.Skeleton.SetSkin(SkinName);
        // The false argument keeps the spawned skeleton's local transform under this object rather
        // than its world position.
        AnimationObject.transform.SetParent(this.gameObject.transform, false);

        //초기화
        CurrentAnimationType = AnimationType.None;

        animation.state.Start += OnStart;
        animation.state.End += OnEnd;
    }

    /// <summary>
    /// 애니메이션 시작
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    public void OnStart(Spine.AnimationState state, int trackIndex)
    {
        if (onStart != null)
        {
            onStart(ParseAnimationType(state.ToString()));
        }
    }

    /// <summary>
    /// 애니메이션 종료
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    public void OnEnd(Spine.AnimationState state, int trackIndex)
    {
        if (onEnd != null)
        {
            onEnd(ParseAnimationType(state.ToString()));
        }
    }

    /// <summary>
    /// 이벤트
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    /// <param name="e"></param>
    public void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (onEvent != null)
        {
            onEvent(ParseAnimationType(state.ToString()));
        }
    }


    /// <summary>
    /// delay = 딜레이 시간후 애니메이션,  loop 반복
    /// </summary>
    /// <param name="animationType"></param>
    /// <param name="loop"></param>
    /// <param name="delay"></param>
    public void PlayAnimation(AnimationType animationType, bool loop = false, float delay = 0f)
    {
        // Requesting the type that is already current does nothing, even if that animation has
        // finished. The type is recorded at once, before any delay has passed.
        if (this.CurrentAnimationType != animationType)
        {
            this.CurrentAnimationType = animationType;
            StartCoroutine(fnPlayAnimation(animationType, loop, delay));
        }
    }

    private IEnumerator fnPlayAnimation(AnimationType animationType, bool loop, float delay)
    {
        if (delay != 0f)
        {
            // During the delay, the looping waiting animation plays on the same track.
            CurrentTrack = animation.state.SetAnimation(0, AnimationType.waiting.ToString(), true);
            yield return new WaitForSeconds(delay);
        }

        //재생할 애니메이션이 있다면 재생
        if (animation.state.Data.skeletonData.FindAnimation(animationType.ToString()) != null)
        {
            CurrentTrack = animation.state.SetAnimation(0, animationType.ToString(), loop);
            CurrentTrack.TimeScale = Speed;
            CurrentTrack.Event += OnEvent;
        }
        yield return null;
    }


    private AnimationType ParseAnimationType(string state)
    {
        // Enum.Parse throws if the string does not match an AnimationType name exactly.
        return (AnimationType)System.Enum.Parse(CurrentAnimationType.GetType(), state);
    }
}
