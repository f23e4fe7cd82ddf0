/*
 * Holds one Item table row. SetData sets every property together, and the setters are private.
 * SetData takes ItemType second, before Name, as ItemDataFile passes it.
 */
using UnityEngine;

public class ItemData
{	
	public int Idx
	{
		get ;
		private set;
	}	
	
	public string Name
	{
		get ;
		private set;
	}	
	
	public string ImageName
	{
		get ;
		private set;
	}	

	public int ItemType
	{
		get ;
		private set;
	}	

	public int ItemPrice
	{
		get ;
		private set;
	}	

	public int Value
	{
		get ;
		private set;
	}	

	public void SetData(int Idx, int ItemType, string Name, string ImageName, int ItemPrice, int Value)
	{
		this.Idx = Idx;
		this.ItemType = ItemType;
		this.Name = Name;
		this.ItemPrice = ItemPrice;
		this.Value = Value;
		this.ImageName = ImageName;
	}
}
