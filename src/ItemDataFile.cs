/*
 * Reads Item table rows on demand. GetData reads via gotoRow when idx is not yet in m_data.
 * readRow parses the columns in table order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDataFile : HDDataFile
{	
	List<ItemData> m_data;

	public ItemDataFile()
		: base("Data/Item", true)
	{
		m_data = new List<ItemData>();
		prepare();
	}

	public ItemData GetData(int idx)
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
		ItemData data = new ItemData();
		int Idx = reader.getInt();
		string Name = reader.getString();
		int ItemType = reader.getInt();
		int Price = reader.getInt();
		int Value = reader.getInt();
		// ImageName is the last column but the fourth SetData argument.
		string ImageName = reader.getString();

		data.SetData(Idx, ItemType, Name, ImageName, Price, Value);
		m_data.Add(data);
	}
}
