/*
 * Animator-based effect. Playing activates the animator's object and, with autoDestory set,
 * destroys this object once layer 0's current state finishes. Stopping deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class EffectAnimator : EffectBase
{
	public Animator animator;

	void Awake()
	{
		this.effectType = EffectType.EffectAnimator;
	}

	protected override void OnPlay()
	{
		if (this.animator != null)
		{
			this.animator.gameObject.SetActive(true);
			if (autoDestory)
			{
				StartCoroutine(OnAutoDestroy());
			}
		}
	}
	
	protected override void OnStop()
	{
		if (this.animator != null)
		{
			this.animator.gameObject.SetActive(false);
		}
	}

	IEnumerator OnAutoDestroy()
	{
		yield return new WaitUntil(delegate (){
				// normalizedTime reaches 1 at the end of one full pass of the current state.
				return animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
			});
		Destroy(gameObject);
	}
}
