/*
 * Reads Hero table rows on demand. GetData calls gotoRow when idx is not yet in m_data and then
 * returns m_data[idx]. readRow parses the columns in a fixed order that must match the table.
 * Percent-style columns are stored as integers scaled by 100000.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroDataFile : HDDataFile
{	
	List<HeroData> m_data;

	public HeroDataFile()
		: base("Data/Hero", true)
	{
		m_data = new List<HeroData>();
		prepare();
	}

	public HeroData GetData(int idx)
	{
		if (idx < m_data.Count)
		{
		}
		else
		{
			gotoRow(idx);
		}
		
		return m_data[idx];
	}

	protected override void readRow(RowReader reader, bool isTrueRead)
	{
		HeroData data = new HeroData();
		int Idx = reader.getInt();
		string Name = reader.getString();
		// The prefab column holds only a name, which is prefixed with the hero prefab folder.
		string heroPrefab = string.Format("Prefab/Unit/Hero/{0}", reader.getString());
		string heroSkin = reader.getString();
		string attackEffect = reader.getString();
		string hitEffect = reader.getString();
		int attack = reader.getInt();
		UpgradeData upgradeData = null;
		// Each upgrade type from NormalUpgrade up to before Max reads its own block of seven
		// integers.
		for (HeroUpgradeType i = HeroUpgradeType.NormalUpgrade; i < HeroUpgradeType.Max; ++i)
		{
			int count = reader.getInt();
			upgradeData = new UpgradeData();
			upgradeData.AttackAdd = reader.getInt();
			if (i == HeroUpgradeType.BonusUpgrade)
			{
				// Only BonusUpgrade's AttackAdd is scaled: 150000 becomes 1.5.
				upgradeData.AttackAdd = upgradeData.AttackAdd / 1000f / 100f;
			}
			upgradeData.Price = reader.getInt();
			upgradeData.PriceAdd = reader.getInt();
			// Rate, RateAdd and MinimumRate are divided by 100000, so 50000 becomes 0.5.
			upgradeData.Rate = reader.getInt() / 1000f / 100f;
			upgradeData.RateAdd = reader.getInt() / 1000f / 100f;
			upgradeData.MinimumRate = reader.getInt() / 1000f / 100f;
			data.SetUpgradeData(i, upgradeData);
			
		}
		// After the loop, upgradeData is the last type's block, so the AddPrice and AddPriceAdd
		// columns are stored on it.
		if (upgradeData != null)
		{
			upgradeData.AddPrice = reader.getInt();
			upgradeData.AddPriceAdd = reader.getInt();
		}
		float criticalRate = reader.getInt() / 1000f / 100f;
		float criticalPercent = reader.getInt() / 1000f / 100f;
		// moveSpeed is divided by 1000, so 1500 becomes 1.5.
		float moveSpeed = reader.getInt() / 1000f;
		float buildSpeed = reader.getInt();
		data.NeedPrevLevelCondition = reader.getInt();
		int openPrice = reader.getInt();
		// scale is divided by 100000, so 100000 becomes 1.0.
		float scale = reader.getInt() / 1000f / 100f;
		string heroProfile = reader.getString();
		int remoteAttackIdx = reader.getInt();
		int attackDistance = reader.getInt();
		data.RankKey = reader.getString();
		data.SetAttackData(remoteAttackIdx, attack, criticalRate, criticalPercent, attackDistance);
		data.SetBaseData(Idx, Name, heroPrefab, heroSkin, heroProfile);
		data.SetEtcData(openPrice, moveSpeed, buildSpeed, scale, attackEffect, hitEffect);
		m_data.Add(data);
	}
}
