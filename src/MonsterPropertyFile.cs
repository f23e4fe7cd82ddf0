/*
 * Reads Monster table rows on demand into m_data, read through GetData's gotoRow when idx is not
 * yet loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterPropertyFile : HDDataFile
{	
	List<MonsterProperty> m_data;
	
	public MonsterPropertyFile()
		: base("Data/Monster", true)
	{
		m_data = new List<MonsterProperty>();
		prepare();
	}

	public MonsterProperty GetData(int idx)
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
		MonsterProperty data = new MonsterProperty();
		int Idx = reader.getInt();
		// Gold per HP is divided by 1000, so 2500 becomes 2.5.
		float HpPerGold = reader.getInt() / 1000f;
		float LimiteTime = reader.getInt();
		int minDrop = reader.getInt();
		int maxDrop = reader.getInt();
		// HP is read as a long.
		long Hp = reader.getLong();

		data.SetData(Idx, HpPerGold, Hp, LimiteTime, minDrop, maxDrop);
		
		m_data.Add(data);
	}
}
