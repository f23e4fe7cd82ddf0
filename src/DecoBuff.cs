/*
 * Runs the decorations the player owns. Initialize hides every decoration object. For each type
 * from Deco_HeroCopy up to Deco_Max whose saved level is above zero and which has a Decolist
 * entry, it shows the object and stores that level's DecoData. Once initialized, Update adds frame
 * time to each stored row's currentTime and fires when it reaches the row's time. Turrets shoot
 * with the average opened hero damage, the thunderbolt temple deals a share of monster HP, and
 * strength rescue calls GameMain.AllCreateHero. GetDecoBuff lets other code read stored rows, as
 * CrazyMode does for the devil temple's fever bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DecoBuff : ChildMain
{
	[Serializable] public class DecoInfo
	{
		public HDDefine.DecoType type;
		public GameObject DecoObject;
		public EffectBase effect;
	}

	public List<DecoInfo> Decolist;
	
	public Dictionary<HDDefine.DecoType, DecoData> UseData = new Dictionary<HDDefine.DecoType, DecoData>();

	protected override void Initialize()
	{
		base.Initialize();
		Decolist.ForEach(i => {
			i.DecoObject.SetActive(false);
		});

		for (HDDefine.DecoType i = HDDefine.DecoType.Deco_HeroCopy; i < HDDefine.DecoType.Deco_Max; ++i)
		{
			// DecoLevel is indexed by the enum's integer value.
			int level = Unity_Singleton<DataManager>.GetInstance().GetUserInfo().DecoLevel[(int)i];
			if (level > 0)
			{
				// A type with a level but no Decolist entry gets no object and no stored row.
				var deco = Decolist.Find(data => data.type == i);
				if (deco != null)
				{
					deco.DecoObject.SetActive(true);
					AddDecoBuff(i, level);
				}
			}
		}
	}

	private void TurretUpdate()
	{
		// Visits each enum value from Turret_1 through Turret_4 inclusive.
		for (HDDefine.DecoType i = HDDefine.DecoType.Deco_Turret_1; i <= HDDefine.DecoType.Deco_Turret_4; ++i)
		{
			if (UseData.ContainsKey(i))
			{
				DecoData deco = UseData[i];
				if (deco != null)
				{
					deco.currentTime += Time.deltaTime;
					if (deco.currentTime >= deco.time)
					{
						int cnt = 0;
						int hCount = Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount();
						float heroDamage = 0.0f;
						// Averages damage over opened heroes (OpenPrice 0) and scales it by value.
						// For example, heroes dealing 100 and 300 with value 2 give (400 / 2) * 2
						// = 400.
						for (int j = 0; j < hCount; ++j)
						{
							HeroData data = Unity_Singleton<DataManager>.GetInstance().GetHeroData(j);
							if (data != null && data.OpenPrice == 0)
							{
								heroDamage += data.GetDamage();
								++cnt;
							}
						}
						
						// If no hero is opened, cnt is 0 and the shot does no damage.
						heroDamage = cnt > 0 ? (heroDamage / cnt) * deco.value : 0;
						EffectBase turretEffect = Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<EffectBase>(Decolist.Find(data => data.type == i).effect.gameObject);
						turretEffect.transform.parent = gameMain.EffectParent;
						gameMain.MonsterAttack(heroDamage, turretEffect, Vector3.zero);

						// The timer resets to zero, so any overshoot past time is dropped rather
						// than carried into the next shot.
						deco.currentTime = 0;
					}
				}
			}
		}
	}
	
	void Update()
	{
		if (!this.isInitialize)
		{
			return;
		}

		TurretUpdate();

		if (UseData.ContainsKey(HDDefine.DecoType.Deco_ThunderboltTemple))
		{
			DecoData deco = UseData[HDDefine.DecoType.Deco_ThunderboltTemple];
			deco.currentTime += Time.deltaTime;
			if (deco.currentTime >= deco.time)
			{
				// Damage is monster HP × value × 0.00001. For example, value 500 against 1,000,000
				// HP gives 5000. CeilToInt then rounds any positive fraction up to at least 1.
				float fThunderboltDamage = gameMain.GetMonsterHP() * (deco.value * 0.001f * 0.01f);
				int intFinalDamage = Mathf.CeilToInt(fThunderboltDamage);

				EffectBase DivineDecoEffect = Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<EffectBase>(Decolist.Find(data => data.type == HDDefine.DecoType.Deco_ThunderboltTemple).effect.gameObject);
				DivineDecoEffect.transform.parent = gameMain.EffectParent;
				DivineDecoEffect.Play();
				gameMain.MonsterAttack(intFinalDamage, DivineDecoEffect, Vector3.zero);

				deco.currentTime = 0;
			}
		}

		if (UseData.ContainsKey(HDDefine.DecoType.Deco_StrengthRescue))
		{
			DecoData deco = UseData[HDDefine.DecoType.Deco_StrengthRescue];
			deco.currentTime += Time.deltaTime;
			if (deco.currentTime >= deco.time)
			{
				// Fires on the same timer pattern as the thunderbolt temple.
				gameMain.AllCreateHero();
				deco.currentTime = 0;
			}
		}
	}

	public DecoData GetDecoBuff(HDDefine.DecoType decoType)
	{
		// Returns null for a decoration that is not owned. Callers check for null before use.
		if (UseData.ContainsKey(decoType))
		{
			return UseData[decoType];
		}

		return null;
	}

	//! 데코 추가
	public void AddDecoBuff(HDDefine.DecoType decoType, int level)
	{
		// On a level change the stored row is replaced by the new level's row, so timing continues
		// from that object's currentTime. The object is activated only the first time a type is
		// added.
		DecoData deco = Unity_Singleton<DataManager>.GetInstance().GetDecoData(decoType, level);
		if (UseData.ContainsKey(decoType))
		{
			UseData[decoType] = deco;
		}
		else
		{
			UseData.Add(decoType, deco);
			var data = Decolist.Find(i => i.type == decoType);
			data.DecoObject.SetActive(true);
		}
	}
}
