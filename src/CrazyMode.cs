using UnityEngine;

public class CrazyMode : ChildMain
{
	private CrazyModeDataFile crazyModeDataFile;
	private CrazyModeData crazyModeData;
	private int HeroCount;
	private float time;
	
	/// <summary>
	/// The starting count is HeroMax plus the number of opened heroes (OpenPrice 0). Update below
	/// counts only the opened heroes.
	/// </summary>
	protected override void Initialize()
	{
		HeroCount = Unity_Singleton<DataManager>.GetInstance().GetUserInfo().HeroMax;
		crazyModeDataFile = new CrazyModeDataFile();

		for (int i = 0; i < Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount(); i++)
		{
			var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(i);
			if (data.OpenPrice == 0)
			{
				HeroCount++;
			}
		}

		crazyModeData = crazyModeDataFile.FindData(HeroCount);
		if (crazyModeData != null && crazyModeData.RandomHeroCount > 0)
		{
			CrazyModeBuff();
		}
	}

	private void Update()
	{
		if (!isInitialize)
		{
			return;
		}

		// HeroCount is compared with HeroMax but then rebuilt from opened heroes, so whenever the
		// two differ, this branch runs again every frame.
		if (HeroCount != Unity_Singleton<DataManager>.GetInstance().GetUserInfo().HeroMax)
		{
			HeroCount = 0;
			for (int i = 0; i < Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount(); i++)
			{
				var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(i);
				if (data.OpenPrice == 0)
				{
					HeroCount++;
				}
			}

			crazyModeData = crazyModeDataFile.FindData(HeroCount);
			// CrazyModeBuff is called even if FindData returned null, and it reads crazyModeData
			// without checking.
			CrazyModeBuff();
			time = 0;
		}
		
		if (crazyModeData != null && crazyModeData.RandomHeroCount > 0)
		{
			time += Time.deltaTime;
			if (time >= crazyModeData.ChangeTime)
			{
				CrazyModeBuff();
				time = 0;
			}
		}
		else
		{
			time = 0;
		}
	}
	
	/// <summary>
	/// First clears crazy mode from every opened hero. Then a roll at FeverRate, plus the Devil
	/// Temple value when that deco is owned, either boosts all opened heroes or boosts
	/// RandomHeroCount random ones.
	/// </summary>
	private void CrazyModeBuff()
	{
		for (int i = 0; i < Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount(); i++)
		{
			var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(i);
			if (data.OpenPrice == 0)
			{
				data.SetCrazyMode(null);
			}
		}

		int RandomHeroCount = crazyModeData.RandomHeroCount;
		float FeverRate = crazyModeData.FeverRate;

		var devils = this.gameMain.decoBuff.GetDecoBuff(HDDefine.DecoType.Deco_DevilTemple);
		if (devils != null)
		{
			FeverRate += devils.value;
		}

		if (Util.RateCheck(FeverRate))
		{
			FeverMode();
		}
		else
		{
			StartCrazyMode(RandomHeroCount);
		}
	}

	private void FeverMode()
	{
		for (int i = 0; i < Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount(); i++)
		{
			var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(i);
			if (data.OpenPrice == 0)
			{
				data.SetCrazyMode(crazyModeData);
			}
		}
	}
	
	/// <summary>
	/// This loops until enough distinct opened heroes are boosted. It never ends if fewer eligible
	/// heroes exist than RandomHeroCount.
	/// </summary>
	private void StartCrazyMode(int RandomHeroCount)
	{
		int createCount = 0;
		if (RandomHeroCount > 0)
		{
			while (true)
			{
				// The int overload of Random.Range excludes its upper bound, so with the -1 the
				// last hero index is never picked.
				var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(Random.Range(0, Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount() - 1));
				if (data.CrazyMode == null)
				{
					if (data.OpenPrice == 0)
					{
						data.SetCrazyMode(crazyModeData);
						createCount++;
					}
				}
				
				if (createCount >= RandomHeroCount)
				{
					break;
				}
				
				continue;
			}
		}
	}
}
