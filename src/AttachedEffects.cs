/*
 * Tracks effect data owned by this GameObject. When the object is enabled, looping effects replay
 * their particles. When it is destroyed, every entry is marked dead and detached.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachedEffects : MonoBehaviour
{
	//串一连串属于这个GameObject的特效,用于GameObject的管理
	public List<Effect.EffectData> attaches = new List<Effect.EffectData>();
	private void OnDestroy()
	{
		DeattachAll();
	}
	
	private void OnEnable()
	{
		foreach (var item in attaches)
			if (item.IsLoop)
			{
				for (int i = 0; i < item.particles.Length; ++i)
					item.particles[i].Play();
			}
	}
	
	public void DeattachAll()
	{
		int count = attaches.Count;
		// Walks backwards because Deattach removes each entry from attaches while the loop runs.
		for (int i = count - 1; i >= 0; --i)
		{
			attaches[i].IsDead = true;
			Deattach(attaches[i]);
		}
	}

	public void Attach(Effect.EffectData effect)
	{
		if (!effect.IsAttached)
		{
			attaches .Add(effect);
			effect.owner = this;
			effect.IsAttached = true;
		}
	}
	
	public void Deattach(Effect.EffectData effect)
	{
		// Calls for effects owned by another object are ignored.
		if (effect.owner == this )
		{
			attaches .Remove(effect);
			effect.IsAttached = false;
			effect.owner = null;
		}
	}
}
