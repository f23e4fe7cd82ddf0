/*
 * Reads the Deco table into lists grouped by DecoType, one row per level. The constructor only
 * prepares the file. LoadData reads every row, and it must run before GetData(type, level) can
 * find anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecoDataFile : HDDataFile
{	
	Dictionary<HDDefine.DecoType, List<DecoData>> m_data;
	
	//! 생성자
	public DecoDataFile() : base("Data/Deco", true)
	{
		m_data = new Dictionary<HDDefine.DecoType, List<DecoData>>();
		prepare();
	}

	public void LoadData()
	{
		for(int i = 0; i < Length; ++i)
		{
			gotoRow(i);
		}
	}

	public DecoData GetData(int idx)
	{
		gotoRow(idx);

		return null;
	}

	public DecoData GetData(HDDefine.DecoType decoType, int level)
	{
		if (m_data.ContainsKey(decoType))
		{
			var list = m_data[decoType];
			// Returns the first row with that level, or null when the type has no such level.
			return list.Find(i => i.level == level);
		}

		return null;
	}

	protected override void readRow(RowReader reader, bool isTrueRead)
	{
		DecoData Data = new DecoData();
		int idx = reader.getInt();
		HDDefine.DecoType decoType = (HDDefine.DecoType)reader.getInt();
		int level = reader.getInt();
		string name = reader.getString();
		string description = reader.getString();
		string imageName = reader.getString();
		// DecoBuff compares time with seconds accumulated from Time.deltaTime.
		float time = reader.getInt();
		// The rate is divided by 100000, so 50000 becomes 0.5.
		float rate = reader.getInt() / 1000f / 100f;
		float value = reader.getInt();
		int decoPrice = reader.getInt();
		Data.SetBaseData(idx, name, description, imageName, decoPrice);
		Data.SetData(decoType, level, time, rate, value);
		if (!m_data.ContainsKey(decoType))
		{
			m_data.Add(decoType, new List<DecoData>());
		}

		m_data[decoType].Add(Data);
	}
}
