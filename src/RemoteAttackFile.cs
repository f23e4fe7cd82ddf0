using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads HeroLongAtt rows into a dictionary keyed by each row's idx column. GetData calls
/// gotoRow(idx) when the key is missing.
/// </summary>
public class RemoteAttackFile : HDDataFile
{	
	Dictionary<int, RemoteAttack> m_data;

	public RemoteAttackFile()
		: base("Data/HeroLongAtt", true)
	{
		m_data = new Dictionary<int, RemoteAttack>();
		prepare();
	}

	public RemoteAttack GetData(int idx)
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
		RemoteAttack data = new RemoteAttack();
		data.idx = reader.getInt();
		data.remoteType = reader.getInt();
		// Divided by 1000, so 1500 becomes 1.5.
		data.attackDelay = reader.getInt() / 1000f;
		data.moveSpeed = reader.getInt() / 1000f;
		data.imageName = reader.getString();
		// Scale uses 100 here, not 100000, so 150 becomes 1.5.
		data.Scale = reader.getInt() / 100f;
		data.StartPosition.x = reader.getInt();
		data.StartPosition.y = reader.getInt();

		m_data.Add(data.idx, data);
	}
}
