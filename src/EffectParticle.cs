/*
 * Particle-based effect that also plays whenever its object is enabled. Non-looping systems with
 * autoDestory destroy themselves after particle.duration seconds. Stopping deactivates the
 * particle object.
 */
using UnityEngine;
using System.Collections;

public class EffectParticle : EffectBase
{
	public ParticleSystem particle;

	void Awake()
	{
		this.effectType = EffectType.EffectParticle;
		// duration is copied from the particle system on Awake.
		this.duration = this.particle.duration;
	}

	void OnEnable()
	{
		OnPlay();
	}

	protected override void OnPlay()
	{
		if (this.particle != null)
		{
			this.particle.gameObject.SetActive(true);
			if (autoDestory && !this.particle.loop)
			{
				StartCoroutine(OnAutoDestroy());
			}
		}
	}
	
	protected override void OnStop()
	{
		if (this.particle != null)
		{
			this.particle.gameObject.SetActive(false);
		}
	}

	IEnumerator OnAutoDestroy()
	{
		yield return new WaitForSeconds(particle.duration);
		Destroy(this.gameObject);
	}
}
