/*
 * Scales an effect object and its particles by newScale, measured from the sizes it had at Awake.
 * Awake snapshots the transform's local scale, each child ParticleSystem's start size and speed,
 * and each legacy ParticleEmitter's max size. Update reapplies whenever newScale differs from the
 * last applied value, so setting newScale is enough. Scaling never compounds, because every value
 * is recomputed from those snapshots.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectScale : MonoBehaviour
{
	/// <summary>
	/// Holds a system with the start size and speed it had at Awake, the base each later scale
	/// multiplies.
	/// </summary>
	private class ParticleSystemInfo
	{
		public ParticleSystem system;
		public float startSize;
		public float startSpeed;
	}

	private class ParticleEmitterInfo
	{
		public ParticleEmitter emitter;
		public float startSize;
	}
	private ParticleSystem[] particleSystem;
	private ParticleEmitter[] particleEmitter;
	private LinkedList<EffectScale.ParticleSystemInfo> particleSystemList;
	private LinkedList<EffectScale.ParticleEmitterInfo> particleEmitterList;
	public float newScale = 1;
	private float currentScale = 1;
	private Vector3 defaultScale;
	private Vector3 newVectorScale;
	private int i;
	private void Awake()
	{
		this.particleSystemList = new LinkedList<EffectScale.ParticleSystemInfo>();
		this.particleEmitterList = new LinkedList<EffectScale.ParticleEmitterInfo>();
		this.GatheringComponents();
		// defaultScale is read once, so scale changes made elsewhere are overwritten on the next
		// rescale.
		this.defaultScale = this.transform.localScale;
	}
	private void Update()
	{
		// currentScale starts at 1, so a newScale of 1 applies nothing; for newScale 2 the first
		// Update doubles everything and stores 2.
		if (this.currentScale != this.newScale)
		{
			this.PlayWithScale(this.newScale);
			this.currentScale = this.newScale;
		}
	}
	public void PlayWithScale(float scale)
	{
		this.newVectorScale.x = this.defaultScale.x * scale;
		this.newVectorScale.y = this.defaultScale.y * scale;
		this.newVectorScale.z = this.defaultScale.z * scale;
		this.transform.localScale = this.newVectorScale;
		if (this.particleSystemList != null)
		{
			foreach (EffectScale.ParticleSystemInfo systemInfo in this.particleSystemList)
			{
				systemInfo.system.startSize = systemInfo.startSize * scale;
				systemInfo.system.startSpeed = systemInfo.startSpeed * scale;
			}
		}
		if (this.particleEmitterList != null)
		{
			foreach (EffectScale.ParticleEmitterInfo emitterInfo in this.particleEmitterList)
			{
				// Each rescale makes every legacy emitter emit once, so changing newScale spawns
				// particles.
				emitterInfo.emitter.maxSize = emitterInfo.startSize * scale;
				emitterInfo.emitter.Emit();
			}
		}
	}
	private void GatheringComponents()
	{
		this.particleSystem = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		this.particleEmitter = this.gameObject.GetComponentsInChildren<ParticleEmitter>();
		this.i = 0;
		while (this.i < this.particleSystem.Length)
		{
			if (this.particleSystem[this.i] != null)
			{
				EffectScale.ParticleSystemInfo particleSystemInfo = new EffectScale.ParticleSystemInfo();
				if (particleSystemInfo != null)
				{
					particleSystemInfo.system = this.particleSystem[this.i];
                    particleSystemInfo.startSize = this.particleSystem[this.i].startSize;
                    particleSystemInfo.startSpeed = this.particleSystem[this.i].startSpeed;
					this.particleSystemList.AddLast(particleSystemInfo);
				}
			}
			this.i++;
		}
		this.i = 0;
		while (this.i < this.particleEmitter.Length)
		{
			if (this.particleEmitter[this.i] != null)
			{
				EffectScale.ParticleEmitterInfo particleEmitterInfo = new EffectScale.ParticleEmitterInfo();
				if (particleEmitterInfo != null)
				{
					particleEmitterInfo.emitter = this.particleEmitter[this.i];
					particleEmitterInfo.startSize = this.particleEmitter[this.i].maxSize;
					this.particleEmitterList.AddLast(particleEmitterInfo);
				}
			}
			this.i++;
		}
	}
}
