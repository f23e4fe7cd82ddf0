using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads MonsterType rows into a dictionary keyed by each row's Idx column, not by list position.
/// GetData calls gotoRow(idx) only when that key is missing.
/// </summary>
public class MonsterTypeFile : HDDataFile
{	
	Dictionary<int, MonsterType> m_data;

	public MonsterTypeFile()
		: base("Data/MonsterType", true)
	{
		m_data = new Dictionary<int, MonsterType>();
		prepare();
	}

	public MonsterType GetData(int idx)
	{
		if (m_data.ContainsKey(idx))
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
		MonsterType data = new MonsterType();
		int Idx = reader.getInt();
		string MonsterName = reader.getString();
		string MonsterPrefab = string.Format("Prefab/Unit/Monster/{0}", reader.getString());
		string MonsterSkin = reader.getString();
		// Scale is divided by 100000, so 100000 becomes 1.0.
		float Scale = reader.getInt() / 1000f / 100f;

		data.SetData(Idx, MonsterName, MonsterPrefab, MonsterSkin, Scale);

		// Dictionary.Add throws if two rows share an Idx.
		m_data.Add(Idx, data);
	}
}
