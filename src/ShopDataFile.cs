using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads Shop table rows on demand. GetData reads via gotoRow when idx is not yet in m_data.
/// </summary>
public class ShopDataFile : HDDataFile
{	
	List<ShopData> m_data;

	public ShopDataFile()
		: base("Data/Shop", true)
	{
		m_data = new List<ShopData>();
		prepare();
	}

	public ShopData GetData(int idx)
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
		ShopData data = new ShopData();
		int Idx = reader.getInt();
		string Name = reader.getString();
		// The iOS column stores whole units, and 0.99 is added, so 4 becomes 4.99.
		float iOS_Price = reader.getInt() + 0.99f;
		int Android_Price = reader.getInt();
		int Value = reader.getInt();
		string ImageName = reader.getString();

		data.SetData(Idx, Name, ImageName, iOS_Price, Android_Price, Value);
		m_data.Add(data);
	}
}
