/*
 * Plays visual effects through a singleton that is found in the scene or created on first use.
 * EffectInitialize loads the level-up prefabs and makes this object the parent of spawned effects.
 * PlayEffect then instantiates the level-up effect, and a coroutine destroys it after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{
    static EffectManager _instance;
    /// <summary>
    /// Unlike NativeManager, a created instance is not marked DontDestroyOnLoad, so it lasts only
    /// for the current scene.
    /// </summary>
    public static EffectManager instance
    {
        get
        {
            if( _instance == null)
            {
                _instance = FindObjectOfType<EffectManager>();

                if(_instance == null)
                {
                    GameObject go = new GameObject("EffectManager");
                    _instance = go.AddComponent<EffectManager>();
                }
            }

            return _instance;
        }
    }

    #region ObjectPool
    GameObject GameDamageTextObject;
    GameObject BonusMissileDamageTextObject;
    GameObject HeroDamageTextObject;
    GameObject HeroCriticalTextObject;
    GameObject HeroDoubleAttackEffect;
    GameObject HeroDashTextObject;
    GameObject HeroCrashTextObject;
    GameObject HeroMissEffect;
    GameObject MonsterMissEffect;
    GameObject FairyCriticalHudEffect;
    GameObject GameCriticalParticle;
    GameObject GameHeroDust;
    GameObject DamageEffectPanel;
    GameObject CriticalEffectParent;

    GameObject TreeMissileEffect;
    GameObject CactusMissileEffect;
    GameObject SuccubusMissileEffect;

    UICamera cameras;
    #endregion

    #region Skill Effect Object
    GameObject SkillAttackUp;
    GameObject SkillSuperAttack;
    //추가
    GameObject SkillAttackSpeed;
    //추가
    GameObject SkillDefenceUp;
    //추가
    GameObject SkillCriticalUp;

    GameObject SkillCriticalPercentUp;
    GameObject SkillAreaOfEffectAttack;
    GameObject SkillAreaOfEffectFreeze;
    GameObject SkillAngryFairy;
    GameObject SkillGoldGetUp;
    GameObject HeroRevival;
    GameObject HealEffect;
    GameObject MonsterSkillHealEffect;
    GameObject PoisonEffect;

    GameObject MonsterShield;
    GameObject MonsterRevival;
    GameObject MonsterSuperAttack;
    GameObject MonsterSuicideBombing;

    GameObject CharacterUpgradeEffect;
    GameObject SkillUseButtonEffect;
    GameObject EquipmentUpgrade;
    GameObject PotionHeroEffect;
    GameObject PotionButtonEffect;
    GameObject SkillUseComment;

    GameObject MonsterInvincibleEffect;
    GameObject MonsterCriticalEffect;

    GameObject BonusMissileEffect;
    GameObject CriticalParticle;
    GameObject SkillUseStartEffect;
    GameObject FreezeEffect;
    GameObject ItemGetEffect;
    GameObject KeyPressEffect;

    GameObject LevelUpEffect;
    GameObject LevelUpEffect2;
    GameObject GameClearEffect;

    #endregion

    #region Pool
    List<GameObject> vHeroDamageEffectList;
    int nHeroDamageEffectIndex;

    List<GameObject> vHeroMissEffectList;
    int nHeroMissEffectIndex;

    GameObject[] vHudEffect;
    int nHeroHudEffectIndex;

    GameObject[] vBonusMissileHudEffect;
    int nBonusMissileHudEffectIndex;

    GameObject[] vBonusPlusMHEffect;
    int nBonusPlusMHEffectIndex;

    GameObject[] vBonusMissileEffect;
    int nBonusMissileEffectIndex;
    #endregion
    /// <summary>
    /// Must run before PlayEffect. Until it does, LevelUpEffect is null and CriticalEffectParent is
    /// unset, so a level-up effect cannot be spawned.
    /// </summary>
    public void EffectInitialize()
    {
        LevelUpEffect = Resources.Load("Prefab/Effect/LevelUpEffect") as GameObject;
        LevelUpEffect2 = Resources.Load("Prefab/Effect/HeroLevelUp") as GameObject;
        // Spawned effects become children of this GameObject, so their positions are local to it.
        CriticalEffectParent = gameObject;
    }

    public void PlayEffect(HDDefine.EffectType type, Vector3 Original)
    {
        GameObject gameobject;

        // Only LevelUP has a case; other effect types spawn nothing.
        switch (type)
        {
            case HDDefine.EffectType.LevelUP:
                // Spawned at (0, 0, 10), then reparented and given a local position of Original
                // shifted by 0.01 in x and 0.08 in y. For example, Original (1, 2, 0) gives local
                // (1.01, 2.08, 0).
                gameobject = Instantiate(LevelUpEffect, new Vector3(0, 0, 10), Quaternion.identity) as GameObject;
                gameobject.transform.parent = CriticalEffectParent.transform;
                gameobject.transform.localPosition = new Vector3(Original.x + 0.01f, Original.y + 0.08f, Original.z);
                // The spawned instance is destroyed 1.5 seconds later.
                StartCoroutine(CriticalText(gameobject, 1.5f));
                break;
            
        }
    }

    public void HudEffect(HDDefine.EffectType type, Transform parent, int Damage, bool Critical = false)
    {
        // The HeroHud case only breaks, so no effect type produces anything here.
        switch (type)
        {
            case HDDefine.EffectType.HeroHud:
                break;
        }
    }


    /// <summary>
    /// Waits the given number of seconds, then destroys the object; CriticalText does the same.
    /// </summary>
    IEnumerator DamageText(GameObject effectObject, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(effectObject);
    }

    /// <summary>
    /// Deactivates the object instead of destroying it, so it remains available for reuse from a
    /// pool.
    /// </summary>
    IEnumerator ReuseDamageText(GameObject effectObject, float time)
    {
        yield return new WaitForSeconds(time);
        effectObject.SetActive(false);
    }

    IEnumerator CriticalText(GameObject effectObject, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(effectObject);
    }
}
