/*
 * Shows one monster on screen. Initialize builds its Spine skeleton from the monster type, scales
 * it, fills the label with a capped level and a localized name, and starts the waiting loop.
 * Attack plays the attack clip, then returns to waiting unless the monster is dead, and reports
 * the end to both the caller and the public onEnd. Hit passes damage to the MonsterData and starts
 * a grow-and-tilt pop; hitFlag stops pops from overlapping and pauses the idle wobble.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Spine;
using HDTextLanguage;
using System;
using HDDefine;

public class Monster : MonoBehaviour
{
    private MiniAnimation MonsterAnimation;
    public LocalizeText MonsterName;

    /// <summary>
    /// Upper bound on the level number shown in the name label.
    /// </summary>
    public int MonsterMaxLevel = 9999;

    public System.Action<AnimationType> onEnd;

    public MonsterData monsterData { get; private set; }

    public AnimationType CurrentAnimation
    {
        get { return MonsterAnimation.CurrentAnimationType; }
    }

    Vector3 DefaultObjectSize;
    GameObject MonsterObject;

    public void Initialize(MonsterData monsterData)
    {
        MonsterAnimation = GetComponent<MiniAnimation>();

        //스켈레톤 애니메이션 오브젝트 생성
        GameObject animationObject = Unity_Singleton<AssetsManager>.GetInstance().Load<Spine.Unity.SkeletonAnimation>(monsterData.monsterType.MonsterPrefab).gameObject;
        //스켈레톤 애니메이션설정 및 스킨
        MonsterAnimation.Initialize(animationObject, monsterData.monsterType.MonsterSkin);
        MonsterObject = animationObject;
        //스케일 조정
        MonsterObject.transform.localScale = MonsterObject.transform.localScale * monsterData.monsterType.Scale;

        // Only the y of this is read later, as the base height of the idle wobble.
        DefaultObjectSize = new Vector3(-MonsterObject.transform.localScale.x, MonsterObject.transform.localScale.y, MonsterObject.transform.localScale.z);

        this.monsterData = monsterData;

        if (MonsterName != null)
        {
            // The label's level is Property.Idx + 1, capped at MonsterMaxLevel: Idx 0 shows 1, and
            // Idx 20000 shows 9999.
            int bonusLevel = this.monsterData.Property.Idx + 1;
            if(bonusLevel > MonsterMaxLevel)
            {
                bonusLevel = MonsterMaxLevel;
            }

            MonsterName.AddValues(bonusLevel.ToString(),TextManager.GetInstance().GetText(monsterData.monsterType.MonsterName));
            MonsterName.RefreshText();
        }
        MonsterAnimation.PlayAnimation(AnimationType.waiting, true);
    }

    /// <summary>
    /// 공격
    /// </summary>
    /// <param name="onEnd"></param>
    public void Attack(System.Action<AnimationType> onEnd)
    {
        MonsterAnimation.PlayAnimation(AnimationType.attack);

        // Only this attack's handler is kept beside End, and it removes itself on the first end, so
        // each swing reports its end once. A monster that died meanwhile keeps dying.
        MonsterAnimation.onEnd = End;
        MonsterAnimation.onEnd += (animationType) =>
        {
            MonsterAnimation.onEnd = End;
            if (MonsterAnimation.CurrentAnimationType != AnimationType.dead)
                MonsterAnimation.PlayAnimation(AnimationType.waiting, true);
            if (onEnd != null)
            {
                onEnd(animationType);
            }
        };
    }

    /// <summary>
    /// 죽음
    /// </summary> 
    public void Dead()
    {
        MonsterAnimation.PlayAnimation(AnimationType.dead);
    }

    private void End(AnimationType animationType)
    {
        if (onEnd != null)
        {
            onEnd(animationType);
        }
    }

    /// <summary>
    /// Damage is applied even when a pop is already running; only the visual is skipped then.
    /// </summary>
    public void Hit(long damage)
    {
        monsterData.Hit(damage);
        StartCoroutine(ObjectShake(transform, 0.1f));
    }

    void Start()
    {
        MonsterAnimation.onEnd = End;
    }

    void Update()
    {
        // The wobble runs only in the waiting loop and pauses while a hit pop is running.
        if (MonsterAnimation.CurrentAnimationType == AnimationType.waiting && !hitFlag)
        {
            PlayWaiting();
        }
    }


    void PlayWaiting()
    {
        Vector3 tempScale = MonsterObject.transform.localScale;
        tempScale.y = DefaultObjectSize.y + (MyGetRepeatValueCurrentTimeBase(Time.time * 0.5f) * 0.05f);
        MonsterObject.transform.localScale = tempScale;
    }

    /// <summary>
    /// Triangle wave over the fractional part: 0.25 gives 0.5, 0.5 gives 1 and 0.75 gives 0.5. Fed
    /// Time.time * 0.5, one rise and fall takes two seconds, so the height swings between the base
    /// y and base + 0.05.
    /// </summary>
    float MyGetRepeatValueCurrentTimeBase(float nTimer)
    {
        nTimer -= (int)nTimer;
        nTimer *= 2f;
        if (nTimer > 1f) nTimer = 2f - nTimer;
        return nTimer;
    }

    bool hitFlag = false;
    /// <summary>
    /// Two phases of EndTime seconds each. In the first, scale grows by 0.5 on x and y while the
    /// object tilts by a random 0 to 10 degrees; in the second, scale and tilt ease back. The z
    /// scale is held at 1 until the end restores the saved scale.
    /// </summary>
    public IEnumerator ObjectShake(Transform trans, float EndTime)
    {
        if (hitFlag)
        {
            yield break;
        }

        Vector3 DefaultSize = trans.localScale;
        float ShakeTime = 0f;
        float percent = 0;
        Vector2 SizeUp = new Vector2(0.5f, 0.5f);
        float degree = UnityEngine.Random.Range(0f, 10f);
        hitFlag = true;
        while (EndTime > ShakeTime)
        {
            percent = ShakeTime / EndTime;

            trans.localRotation = Quaternion.Euler(0, trans.eulerAngles.y, degree);
            trans.localScale = new Vector3(DefaultSize.x + (percent * SizeUp.x), DefaultSize.y + (percent * SizeUp.y), 1);

            ShakeTime += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact peak, since frame steps rarely land on EndTime.
        trans.localScale = new Vector3(DefaultSize.x + (SizeUp.x), DefaultSize.y + (SizeUp.y), 1);
        trans.localRotation = Quaternion.Euler(0, trans.eulerAngles.y, degree);

        percent = 0;
        ShakeTime = 0f;
        while (EndTime > ShakeTime)
        {
            percent = ShakeTime / EndTime;

            float upDown = percent * degree;
            trans.localRotation = Quaternion.Euler(0, trans.eulerAngles.y, degree - upDown);
            trans.localScale = new Vector3(DefaultSize.x + (SizeUp.x - (percent * SizeUp.x)), DefaultSize.y + (SizeUp.y - (percent * SizeUp.y)), 1);

            ShakeTime += Time.deltaTime;
            yield return null;
        }

        // The saved scale and zero tilt are restored before hitFlag is cleared, so the wobble and
        // the next pop start from the original state.
        trans.localScale = DefaultSize;
        trans.localRotation = Quaternion.Euler(0, trans.eulerAngles.y, 0);
        hitFlag = false;
    }
}
