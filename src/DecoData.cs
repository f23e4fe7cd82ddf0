using UnityEngine;

/// <summary>
/// One row per deco type and level. currentTime is a runtime timer that the deco loops advance.
/// </summary>
public class DecoData
{
	public float currentTime;	
	//! Idx
	public int idx
	{
		get ;
		private set; 
	}

	//! Level
	public int level
	{
		get ;
		private set; 
	}

	//! 데코 이름
	public string name
	{
		get ;
		private set;
	}

	//! 데코 설명
	public string description
	{
		get ;
		private set;
	}

	//! 이미지
	public string imageName
	{
		get ;
		private set;
	}

	//! 업그레이드 비용
	public int decoPrice
	{
		get ;
		private set;
	}

	//! 데코 타입
	public HDDefine.DecoType decoType
	{
		get ;
		private set;
	}

	//! 보너스 시간
	public float time
	{
		get ;
		private set;
	}

	//! 발동 확률
	public float rate
	{
		get ;
		private set;
	}

	//! 보너스 액수
	public float value
	{
		get ;
		private set;
	}

	//! 데코 Base 데이터 설정
	public void SetBaseData(int idx, string name, string description, string imageName, int decoPrice)
	{
		this.idx = idx;
		this.name = name;
		this.description = description;
		this.imageName = imageName;
		this.decoPrice = decoPrice;
	}

	//! 데코 데이터 설정
	public void SetData(HDDefine.DecoType decoType, int level, float time, float rate, float value)
	{
		this.decoType = decoType;
		this.level = level;
		this.time = time;
		this.rate = rate;
		this.value = value;
	}
}
