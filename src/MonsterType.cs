/*
 * Plain holder for one MonsterType row: id, name, prefab path, skin and scale, all set by SetData.
 */
using UnityEngine;

public class MonsterType
{
	public int Idx;
	public string MonsterName;
	public string MonsterPrefab;
	public string MonsterSkin;
	public float Scale;

	public void SetData(int Idx, string MonsterName, string MonsterPrefab, string MonsterSkin, float Scale)
	{
		this.Idx = Idx;
		this.MonsterName = MonsterName;
		this.MonsterPrefab = MonsterPrefab;
		this.MonsterSkin = MonsterSkin;
		this.Scale = Scale;
	}
}
