/*
 * Every frame it casts a ray from position toward each registered target. For each hit tagged
 * OcclusionHide that is not itself a target, it climbs to the highest ancestor in an unbroken
 * chain of OcclusionHide-tagged parents. It then fades (AutoTransparent) or hides
 * (AutoCloseGameObject) every renderer under that ancestor. The effect component is added and
 * initialised on the first hit and re-triggered on each later one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ClearSight : MonoBehaviourEx {

	List<Transform> targets = new List<Transform>();
	
	RaycastHit[] hits;
	RaycastHit hit;
	Transform topTransform;
	Renderer[] ra;
	
	ClearSightEvent baseEvent;
	Transform targetTransform;
	
	public bool autoTransparent = true;
	
	
	public void Clear(){
		targets.Clear();
	}
	
	public void AddTarget(Transform targetTransform){
		if(!targets.Contains(targetTransform)) targets.Add(targetTransform);
	}
	
	public void RemoveTarget(Transform targetTransform){
		if(targets.Contains(targetTransform)) targets.Remove(targetTransform);
	}
	
	void Update () {
		for (int mIndex = 0; mIndex < targets.Count; mIndex++) {
			targetTransform = targets[mIndex];
			if(targetTransform == null) continue;
			// The ray stops 0.1 units short of the target's position.
			hits = Physics.RaycastAll (
		                          position,
		                          (targetTransform.position - position).normalized,
		                          Vector3.Distance (position, targetTransform.position) - 0.1f);
			
			for (int i = 0; i < hits.Length; i++) {
				hit = hits[i];
				if (targets.Contains(hit.transform)) continue;
				if (!hit.transform.tag.Equals("OcclusionHide")) continue;
				
				topTransform = hit.transform;
				while (topTransform.parent != null && topTransform.parent.tag.Equals("OcclusionHide")) {
					topTransform = topTransform.parent;
				}
				
				// Includes renderers on every descendant, so a whole tagged group fades or hides
				// together.
				ra = topTransform.GetComponentsInChildren<Renderer>();
				if (ra == null || ra.Length == 0) continue;
				
				if(autoTransparent){
					baseEvent = topTransform.GetComponent<AutoTransparent>();
					if (baseEvent == null) {
						baseEvent = topTransform.gameObject.AddComponent<AutoTransparent>();
						baseEvent.Init(ra);
					}
				}else{
					baseEvent = topTransform.GetComponent<AutoCloseGameObject>();
					if (baseEvent == null) {
						baseEvent = topTransform.gameObject.AddComponent<AutoCloseGameObject>();
						baseEvent.Init(ra);
					}
				}
				
				// This runs every frame the obstruction stays in the ray, which keeps restarting
				// the effect's timer. The object therefore stays faded or hidden until the ray
				// clears, plus the effect's own delay.
				baseEvent.BeTrigger ();
			}
			// The per-target working fields are cleared so no reference carries into the next
			// target or frame.
			hits = null;
			topTransform = null;
			ra = null;
			baseEvent = null;
			targetTransform = null;
		}
	}
}
