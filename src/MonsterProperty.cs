/*
 * One monster row with current Hp and the MaxHp it started with. SetData sets both, Hit lowers Hp,
 * and ReStart puts it back to MaxHp.
 */
using UnityEngine;

public class MonsterProperty
{	
	private long MaxHp;
	
	public int Idx
	{
		get ;
		private set;
	}	

	public float HpPerGetGold
	{
		get ;
		private set;
	}

	public int DropUpgradeStoneMin
	{
		get ;
		private set;
	}	

	public int DropUpgradeStoneMax
	{
		get ;
		private set;
	}	

	public float LimiteTime
	{
		get ;
		private set;
	}	

	public long Hp
	{
		get ;
		private set;
	}	

	public void SetData(int Idx, float HpPerGetGold, long Hp, float LimiteTime, int DropUpgradeStoneMin, int DropUpgradeStoneMax)
	{
		this.Idx = Idx;
		this.HpPerGetGold = HpPerGetGold;
		this.MaxHp = this.Hp = Hp;
		this.LimiteTime = LimiteTime;
		this.DropUpgradeStoneMin = DropUpgradeStoneMin;
		this.DropUpgradeStoneMax = DropUpgradeStoneMax;
	}
	
	//! 데미지 받기
	public void Hit(long damage)
	{
		this.Hp -= damage;
		// Hp never goes below zero: 50 Hp hit for 80 becomes 0.
		if (this.Hp < 0)
		{
			this.Hp = 0;
		}
	}

	public void ReStart()
	{
		this.Hp = this.MaxHp;
	}

	public float GetMaxHp()
	{
		// Converts the long MaxHp to float.
		return this.MaxHp;
	}
}
