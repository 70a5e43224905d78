/*
 * Hides the given renderers when triggered and turns them back on once about a second passes with
 * no new trigger, then removes this component. Init must run first, and each BeTrigger restarts
 * the countdown.
 */
using UnityEngine;

public class AutoCloseGameObject : ClearSightEvent
{
	const float m_DisapearTime = 1.0f;
	private float m_DisapearCount;
	
	private Renderer[] mRenders;
	
	bool isInit;
	
	public override void Init (Renderer[] renderers)
	{
		mRenders = renderers;
		isInit = true;
	}

	public override void BeTrigger ()
	{
		for (int i = 0; i < mRenders.Length; i++) {
			mRenders [i].enabled = false;
		}
		m_DisapearCount = 0.0f;
	}
	
	void Update()
	{
		if (!isInit)
			return;
		
		if (m_DisapearTime > m_DisapearCount) {
			m_DisapearCount += Time.deltaTime;
		} else {
			for (int i = 0; i < mRenders.Length; i++) {
				mRenders [i].enabled = true;
			}
			// Only the component is removed. The GameObject and its now re-enabled renderers stay.
			Destroy(this);
		}
	}
}
