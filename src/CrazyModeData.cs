using UnityEngine;

/// <summary>
/// One row per opened-hero count. AttackRate and ChangeTime are loaded as whole integers.
/// </summary>
public class CrazyModeData 
{	
	//! Idx
	public int Idx
	{
		get;
		private set;
	}

	//! Hero 오픈
	public int HeroOpen
	{
		get;
		private set;
	}

	//! 궁수 랜덤 수
	public int RandomHeroCount
	{
		get;
		private set;
	}

	//! 공격력 증가율
	public float AttackRate
	{
		get;
		private set;
	}

	//! 버프 체인지 시간
	public float ChangeTime
	{
		get;
		private set;
	}

	//! 보스 체력 감소
	public int DeleteCount
	{
		get;
		private set;
	}

	//! 피버 모드 확률
	public float FeverRate
	{
		get;
		private set;
	}

	public void SetData(int Idx, int HeroOpen, int RandomHeroCount, float AttackRate, float ChangeTime, int DeleteCount, float FeverRate)
	{
		this.Idx = Idx;
		this.RandomHeroCount = RandomHeroCount;
		this.HeroOpen = HeroOpen;
		this.AttackRate = AttackRate;
		this.ChangeTime = ChangeTime;
		this.DeleteCount = DeleteCount;
		this.FeverRate = FeverRate;
	}
}
