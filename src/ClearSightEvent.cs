using UnityEngine;

/// <summary>
/// This is the base for occluder effects. Init receives the group's renderers once, and BeTrigger
/// is called each frame the occluder blocks the view.
/// </summary>
public class ClearSightEvent : MonoBehaviourEx {
	
	// Update is called once per frame
	void Update () {
	
	}

	public virtual void BeTrigger(){
		
	}
	
	public virtual void Init(Renderer[] renderers){
		
	}
	
}
