/*
 * Advances the ParticleSystem each frame by real elapsed time, so it keeps playing whatever
 * Time.timeScale is.
 */
using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviourEx
{
	float lastTime;
	ParticleSystem particle;
	
	void Awake()
	{
		particle = GetComponent<ParticleSystem>();
	}
	
	void OnEnable()
	{
		lastTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		float t = Time.realtimeSinceStartup - lastTime;
		if (particle)
		{
			particle.Simulate(t, true, false);
		}
		lastTime = Time.realtimeSinceStartup;
	}
}
