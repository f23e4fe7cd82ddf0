/*
 * Reads the whole CrazyMode table when constructed and looks up a row by its HeroOpen value. The
 * constructor calls GetData for every index, which fills m_data through readRow.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrazyModeDataFile : HDDataFile
{	
	private List<CrazyModeData> m_data;
	
	public CrazyModeDataFile() : base("Data/CrazyMode", true)
	{
		m_data = new List<CrazyModeData>();
		prepare();

		for (int i = 0; i < Length; i++)
		{
			GetData(i);
		}
	}

	public CrazyModeData FindData(int HeroCount)
	{
		// The two bounds together mean HeroOpen equals HeroCount. Find returns the first such row,
		// or null.
		return m_data.Find(i => i.HeroOpen >= HeroCount && i.HeroOpen <= HeroCount);
	}

	public CrazyModeData GetData(int idx)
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
		CrazyModeData crazyModeData = new CrazyModeData();
		int Idx = reader.getInt();
		int HeroOpen = reader.getInt();
		int RandomHeroCount = reader.getInt();
		float AttackRate = reader.getInt();
		float ChangeTime = reader.getInt();
		int DeleteCount = reader.getInt();
		// FeverRate is stored as a fraction: 25 becomes 0.25.
		float FeverRate = reader.getInt() / 100f;

		crazyModeData.SetData(Idx, HeroOpen, RandomHeroCount, AttackRate, ChangeTime, DeleteCount, FeverRate);

		m_data.Add(crazyModeData);
	}
}
