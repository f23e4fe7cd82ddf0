/*
 * Tracks timed buffs by type, each with its remaining seconds, and shows three of them as
 * countdown labels and icons on the main game screen. AddBuff creates an entry or adds time to an
 * existing one. Update lowers every entry by Time.deltaTime, so each call moves the timers forward
 * by one frame's time. It refreshes the matching label, then hides and removes entries whose time
 * has fallen below zero. GetValue and GetTime read the same dictionary, so a buff counts as active
 * until the Update call that removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Buff
{
	private DataManager DM;

	public float buffValue = 2;
	public float defaultValue = 1;
	/// <summary>
	/// Two-digit minutes and seconds: for example, 5 minutes 7 seconds shows as "05:07".
	/// </summary>
	private string TimeFormat = "{0:d2}:{1:d2}";
	/// <summary>
	/// Holds one entry per buff type. Adding a type that is already present extends its time
	/// instead of adding a second entry.
	/// </summary>
	private Dictionary<HDDefine.BuffType, BuffData> BuffList = new Dictionary<HDDefine.BuffType, BuffData>();
	/// <summary>
	/// Scratch list for keys that expire during Update. Keys are removed only after the loop,
	/// because a Dictionary cannot be changed while it is being enumerated.
	/// </summary>
	private List<HDDefine.BuffType> RemoveList = new List<HDDefine.BuffType>();

	public Buff()
	{
		// Kept for Update, which writes to DM.gameMain's BuffTimeLabels and BuffObjects.
		this.DM = Unity_Singleton<DataManager>.GetInstance();
	}

	public class BuffData
	{
		//! 버프 타입
		public HDDefine.BuffType buffType;

		//! 버프 남은 시간
		public float fTime;

		//! 버프 수치
		public float value;
	}

	/// <summary>
	/// A buff is active when its entry exists, whatever time it has left.
	/// </summary>
	public bool IsValue(HDDefine.BuffType buffType)
	{
		return this.BuffList.ContainsKey(buffType);
	}

	/// <summary>
	/// Every active buff uses the same multiplier, buffValue (2), whatever its type, and an
	/// inactive one gives defaultValue (1). The BuffData.value field is never read here.
	/// </summary>
	public float GetValue(HDDefine.BuffType buffType)
	{
	    if (this.IsValue(buffType))
		{
			return this.buffValue;
		}

		return this.defaultValue;
	}

	public int GetBuffCount()
	{
		return this.BuffList.Count;
	}

	/// <summary>
	/// Casting truncates toward zero, so 3.9 seconds left reports 3.
	/// </summary>
	public int GetTime(HDDefine.BuffType buffType)
	{
		if (this.IsValue(buffType))
		{
            return (int)this.BuffList[buffType].fTime;
		}

		return 0;
	}

	/// <summary>
	/// Times stack. With 30 seconds left, adding 60 leaves 90. A new entry's value field keeps its
	/// default of 0.
	/// </summary>
	public void AddBuff(HDDefine.BuffType buffType, float fTime)
	{
		if (this.BuffList.ContainsKey(buffType))
		{
			BuffData buff = this.BuffList[buffType];
			buff.fTime = buff.fTime + fTime;
		}
		else
		{
			BuffData data = new BuffData();
			data.buffType = buffType;
			data.fTime = fTime;
			
			this.BuffList.Add(buffType, data);
		}
	}

	public void Update()
	{
		foreach(KeyValuePair<HDDefine.BuffType, BuffData> i in this.BuffList)
		{
			// Only entries at zero or above count down.
			if (i.Value.fTime >= 0)
			{
				i.Value.fTime = i.Value.fTime - Time.deltaTime;

                switch (i.Value.buffType)
                {
                    case HDDefine.BuffType.Buff_GetGold:
                    {
                        TimeSpan TimeSpan = TimeSpan.FromSeconds(i.Value.fTime);
                        // Minutes are capped at 99 to keep the label at two digits. For example,
                        // 6030 seconds is 100.5 minutes and shows as "99:30", because
                        // TimeSpan.Seconds is only the 0–59 seconds part.
                        int Minute = (TimeSpan.TotalMinutes >= 100) ? 99 : (int)TimeSpan.TotalMinutes;

                        // Slots 0, 1 and 2 of BuffTimeLabels and BuffObjects belong to gold,
                        // upgrade stone and damage, in that order in both switches.
                        this.DM.gameMain.BuffTimeLabels[0].text = string.Format(this.TimeFormat, Minute, TimeSpan.Seconds);
                        this.DM.gameMain.BuffObjects[0].SetActive(true);
                        }
                        break;

                    case HDDefine.BuffType.Buff_GetUpgradeStone:
                    {
                        TimeSpan TimeSpan = TimeSpan.FromSeconds(i.Value.fTime);
                        int Minute = (TimeSpan.TotalMinutes >= 100) ? 99 : (int)TimeSpan.TotalMinutes;

                        this.DM.gameMain.BuffTimeLabels[1].text = string.Format(this.TimeFormat, Minute, TimeSpan.Seconds);
                        this.DM.gameMain.BuffObjects[1].SetActive(true);
                    }
                    break;

                    case HDDefine.BuffType.Buff_AddDemage:
                    {
                        TimeSpan TimeSpan = TimeSpan.FromSeconds(i.Value.fTime);
                        int Minute = (TimeSpan.TotalMinutes >= 100) ? 99 : (int)TimeSpan.TotalMinutes;

                        this.DM.gameMain.BuffTimeLabels[2].text = string.Format(this.TimeFormat, Minute, TimeSpan.Seconds);
                        this.DM.gameMain.BuffObjects[2].SetActive(true);
                    }
                    break;

                    default:
                        break;

                }


                // This check runs after the decrement in the same frame, so a buff that goes below
                // zero is hidden and removed that frame.
                if (i.Value.fTime < 0)
				{
					switch(i.Value.buffType)
					{
						case HDDefine.BuffType.Buff_GetGold:
							this.DM.gameMain.BuffObjects[0].SetActive(false);
						break;
						
						case HDDefine.BuffType.Buff_GetUpgradeStone:
							this.DM.gameMain.BuffObjects[1].SetActive(false);
						break;

						case HDDefine.BuffType.Buff_AddDemage:
							this.DM.gameMain.BuffObjects[2].SetActive(false);
						break;
						
						default:
						break;
					}
					
					this.RemoveList.Add(i.Key);
				}
			}
		}

		// Removal is applied here, after enumeration has finished.
		for(int i = 0; i < this.RemoveList.Count; ++i)
		{
			this.BuffList.Remove(this.RemoveList[i]);
		}
		this.RemoveList.Clear();
	}
}
