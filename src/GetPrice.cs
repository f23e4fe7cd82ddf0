/*
 * Floating reward popup. Initialize picks a sprite by price type and shows "+value". Update moves
 * it up one local unit each frame, and OnFinish destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetPrice : MonoBehaviour
{
	public UISprite sprite;
	public UILabel label;
	public List<string> priceImageNames;

	private TweenAlpha tweenAlpha;
	HDDefine.PriceType Type;
	int value; 
	
	public void Initialize(HDDefine.PriceType Type, int value)
	{
		this.Type = Type;
		this.value = value;

		// priceImageNames is indexed by the PriceType enum's integer value.
		var getImageName = priceImageNames[(int)Type];
		if (getImageName != null)
		{
			this.sprite.spriteName = getImageName;
		}
		this.label.text = string.Format("+{0}", value);
		tweenAlpha = this.GetComponent<TweenAlpha>();
	}

	private void Update()
	{
		this.transform.localPosition = this.transform.localPosition + new Vector3(0f, 1f, 0f);
	}

	public void OnFinish()
	{
		Destroy(this.gameObject);
	}
}
