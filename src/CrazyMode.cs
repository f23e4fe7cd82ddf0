using UnityEngine;

public class CrazyMode : ChildMain
{
	private CrazyModeDataFile crazyModeDataFile;
	private CrazyModeData crazyModeData;
	private int HeroCount;
	private float time;
	
	/// <summary>
	/// The starting count is the number of opened heroes (OpenPrice 0), as Update below counts them.
	/// </summary>
	protected override void Initialize()
	{
		HeroCount = 0;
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

		// Runs once each time HeroMax changes: the row follows the opened heroes, then HeroCount
		// takes HeroMax so that the next frame compares equal.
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
			HeroCount = Unity_Singleton<DataManager>.GetInstance().GetUserInfo().HeroMax;
			// No row for this count leaves the heroes as they are.
			if (crazyModeData != null)
			{
				CrazyModeBuff();
			}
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
	/// This loops until enough distinct opened heroes are boosted, never more than there are
	/// opened heroes without crazy mode.
	/// </summary>
	private void StartCrazyMode(int RandomHeroCount)
	{
		int createCount = 0;
		int freeCount = 0;
		for (int i = 0; i < Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount(); i++)
		{
			var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(i);
			if (data.OpenPrice == 0 && data.CrazyMode == null)
			{
				freeCount++;
			}
		}
		if (RandomHeroCount > freeCount)
		{
			RandomHeroCount = freeCount;
		}

		if (RandomHeroCount > 0)
		{
			while (true)
			{
				// The int overload of Random.Range excludes its upper bound, so every hero index can
				// be picked.
				var data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(Random.Range(0, Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount()));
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
