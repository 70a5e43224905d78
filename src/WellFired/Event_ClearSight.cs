/*
 * In play mode, this sequencer event keeps the line from a camera to the affected object clear.
 * SetFocus finds the camera and adds the object's transform to a static list shared by all
 * instances. Each ProcessEvent raycasts from the camera to the object and triggers AutoTransparent
 * on every renderer under each blocking collider. UndoEvent, StopEvent and EndEvent remove the
 * transform from the list. Duration follows time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace WellFired
{
	[USequencerEventAttribute("Custom/Event_ClearSight")]
	[USequencerFriendlyName("Event_ClearSight")]
	[USequencerEventHideDuration]
	public class Event_ClearSight : USEventBase {
		public float time = 1;

		public static List<Transform> targetContainer = new List<Transform>();

		private bool editorInit = false;
		private Camera focusCamera;
		private Camera FindCamera()
		{
			// This expects the event to sit three levels below the root that holds the timeline
			// containers. It returns the camera of the first container whose affected object has
			// one, or null.
			Transform root = transform.parent.parent.parent;
			var fs = root.GetComponentsInChildren<USTimelineContainer>();
			for(int i= 0,count =fs.Length; i<count;++i)
			{
				if(fs[i].AffectedObject == null)
					continue;
				if(fs[i].AffectedObject.camera == null)
					continue;
				return fs[i].AffectedObject.camera;
			}
			return null;
		}

		void Start() 
		{
			Duration = time;
		}

		void Update()
		{
			if(Application.isPlaying) return;
			Duration = time;
			if(!editorInit)
			{
				focusCamera = FindCamera();
				// Stays false until a camera is found, so the search repeats every editor frame
				// until it succeeds.
				editorInit = focusCamera != null;
			}
		}

		public override void FireEvent () {
			if(!Application.isPlaying) return;
			SetFocus();
		}
				
		public override void ProcessEvent (float deltaTime) {
			if(!Application.isPlaying) return;
			if(focusCamera == null) return;
			RaycastHit[] hits;
			Vector3 from = focusCamera.transform.position;
			Vector3 to = AffectedObject.transform.position;
			// The ray stops 0.1 units short of the object's position.
			float maxDis = Vector3.Distance (from, to) - 0.1f;
			hits = Physics.RaycastAll(from, (to - from).normalized, maxDis);
			
			foreach (RaycastHit hit in hits) {
				// Transforms in the shared list are never faded, so any focused object stays
				// visible even when it blocks another ray.
				if(targetContainer.Contains(hit.transform)) continue;
				// Renderers are gathered from the hit collider downward, and each one gets its own
				// AutoTransparent component.
				Renderer[] ra = hit.collider.GetComponentsInChildren<Renderer>();
				if(ra == null || ra.Length == 0) continue;
				for(int i = 0 ; i < ra.Length ; i++)
				{
					ClearSightEvent baseEvent = ra[i].GetComponent<AutoTransparent>();
					if (baseEvent == null) {
						baseEvent = ra[i].gameObject.AddComponent<AutoTransparent>();
					}
					baseEvent.BeTrigger ();
				}
			}
		}
		public override void UndoEvent (){
			StopFocus();
		}
		public override void ResumeEvent ()
		{
			SetFocus();
		}
		public override void StopEvent ()
		{
			StopFocus();
		}
		
		public override void EndEvent () {
			StopFocus();
		}
		
		void StopFocus(){
			// Only this event's own transform is removed. Other events' focus targets stay in the
			// static list.
			if(targetContainer.Contains(AffectedObject.transform)) targetContainer.Remove(AffectedObject.transform);
		}
		
		void SetFocus(){
			if(focusCamera == null){
				focusCamera = FindCamera();
			}
			// Without a camera the object is not added, so ProcessEvent does nothing.
			if(focusCamera == null) return;
			if(!targetContainer.Contains(AffectedObject.transform)) targetContainer.Add(AffectedObject.transform);
		}
		
		
	}
	
}
