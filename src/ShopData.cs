/*
 * Holds one Shop table row. The iOS price is a float and the Android price an integer, and SetData
 * sets everything together.
 */
using UnityEngine;

public class ShopData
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

	public float iOS_Price
	{
		get ;
		private set;
	}	
	
	public int Android_Price
	{
		get ;
		private set;
	}	

	public int Value
	{
		get ;
		private set;
	}

	public void SetData(int Idx, string Name, string ImageName, float iOS_Price, int Android_Price, int Value)
	{
		this.Idx = Idx;
		this.Name = Name;
		this.iOS_Price = iOS_Price;
		this.Android_Price = Android_Price;
		this.Value = Value;
		this.ImageName = ImageName;
	}
}
