/*
 * Pairs a monster's live property with its type, passes damage to the property, and reports its
 * current HP divided by its maximum HP.
 */
using UnityEngine;

public class MonsterData
{
    public MonsterProperty Property { get; private set; }
    public MonsterType monsterType { get; private set; }

    public void SetData(MonsterProperty Property, MonsterType monsterType)
    {
        this.Property = Property;
        this.monsterType = monsterType;
    }

    public void Hit(long damage)
    {
        Property.Hit(damage);
    }

    /// <summary>
    /// 최대 체력 기준으로 퍼센테이지
    /// </summary>
    public float GetHpPercent()
    {
        return Property.Hp / Property.GetMaxHp();
    }
}
