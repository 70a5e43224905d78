/*
 * Stretches an arc between a source and a target object and keeps it attached as they move. Play
 * stores both objects, builds the arc's shape points (endpoint transforms parented to each object,
 * plus interior helpers for linespeed inertia), and only then sets init, which LateUpdate waits
 * for. Each frame LateUpdate pins the first point to the source. It then either snaps the last
 * point to the target or eases every later point toward its evenly spaced place on the straight
 * line.
 */
using UnityEngine;

public class ArcReactor_Controller : MonoBehaviour
{
	public enum LaunchMethod {forward_raycast, double_raycast}
	public enum RayTransformBehaivour {immobile, stick, follow_raycast}
	public enum InertiaMethod {none, linespeed}
	
	public class RayInfo
	{
		public ArcReactor_Arc arc;
		public Transform[] shape;
		public GameObject startObject;
		public GameObject endObject;
	}
	
	[System.Serializable]
	public class InertialSettings
	{
		public InertiaMethod type;
		public float speed;
		public AnimationCurve snapbackForceCurve;
		/// <summary>
		/// With localDetalization this is the number of interior points; otherwise it is the
		/// spacing in world units between points along the ray.
		/// </summary>
		public float detalization = 10;
		public bool localDetalization = true;
		/// <summary>
		/// A point's distance from its target place is divided by this before the snapback curve is
		/// sampled, so the curve input is 0 at the place and 1 at this distance.
		/// </summary>
		public float maxSnapBackDistance = 100;
	}
	
	public GameObject helperPrefab;
	public float Distance = 100f;
	public LayerMask layers;
	
	public GameObject targetObj;
	public GameObject fromObj;
	public InertialSettings rayInertiaSettings = new InertialSettings();
	
	RayInfo myRinfo;
	
	bool init;
	
	Transform effectStart;
	Transform effectEnd;
	
	/// <summary>
	/// The endpoint transforms are parented to the source and target objects, not to this object,
	/// so they are destroyed here explicitly.
	/// </summary>
	void OnDestroy()
	{
		if(effectStart){Destroy(effectStart.gameObject);}
		if(effectEnd){Destroy(effectEnd.gameObject);}
	}

	public void Play(GameObject from, GameObject to)
	{
		if(from && to)
		{
			fromObj = from;
			targetObj = to;
			LaunchRay();
			init = true;
		}
	}

	void LaunchRay()
	{
		gameObject.SetActive(true);
		
		if(effectEnd == null)
		{
			effectEnd = new GameObject("rayEndPoint").transform;
		}
		effectEnd.position = targetObj.transform.position;
		effectEnd.parent = targetObj.transform;
		
		if(effectStart == null)
		{
			effectStart = new GameObject("rayStartPoint").transform;
		}
		effectStart.position = fromObj.transform.position;
		effectStart.parent = fromObj.transform;
		effectStart.rotation = fromObj.transform.rotation;
		
		RayInfo rInfo = new RayInfo();
		rInfo.arc = gameObject.GetComponent<ArcReactor_Arc>();
		rInfo.arc.enabled = true;
		
		bool[] destructFlag = new bool[0];
		
		switch(rayInertiaSettings.type)
		{
			case InertiaMethod.none:
				rInfo.shape = new Transform[2];
				rInfo.shape[0] = effectStart;
				rInfo.shape[1] = effectEnd;
				rInfo.arc.shapeTransforms = rInfo.shape;
				destructFlag = new bool[2];
			break;
			
			case InertiaMethod.linespeed:
				int detalization = 0;
				
				if(rayInertiaSettings.localDetalization)
				{
					// Example: detalization 10 with localDetalization gives ceil(10) + 2 = 12
					// points; without it, a 35-unit ray gives ceil(35 / 10) + 2 = 6 points. The +
					// 2 counts the two endpoints.
					detalization = Mathf.CeilToInt(rayInertiaSettings.detalization) + 2;
				}
				else
				{
					detalization = Mathf.CeilToInt(Vector3.Distance(effectStart.position, effectEnd.position) / rayInertiaSettings.detalization) + 2;
				}
				
				rInfo.shape = new Transform[detalization];
				destructFlag = new bool[detalization];
				rInfo.shape[0] = effectStart;
				rInfo.shape[detalization-1] = effectEnd;
				
				for(int i=1; i < detalization-1; i++)
				{
					GameObject helper = new GameObject("rayInertiaPoint");
					// Interior points start evenly spaced: with 6 points, point 1 sits at 1/5 =
					// 0.2 of the way. They are children of this object, so they go when it is
					// destroyed.
					helper.transform.position = Vector3.Lerp(effectStart.position, effectEnd.position, (float)i / (detalization - 1));
					helper.transform.parent = gameObject.transform;
					rInfo.shape[i] = helper.transform;
				}
			break;
		}
		
		for(int i = 0; i <= destructFlag.Length - 1; i++)
		{
			destructFlag[i] = true;
		}
		rInfo.arc.shapeTransforms = rInfo.shape;
		rInfo.arc.transformsDestructionFlags = destructFlag;
		
		myRinfo = rInfo;
	}

	void Update()
	{
		if(fromObj == null || targetObj == null)
		{
			Destroy(gameObject);
		}
	}
	void LateUpdate()
	{
		if(!init) return;
		if(myRinfo.arc == null) return;
		
		Vector3 endPos = Vector3.zero;
		
		myRinfo.startObject = fromObj;
		myRinfo.shape[0].position = fromObj.transform.position;
		
		myRinfo.endObject = targetObj;
		endPos = targetObj.transform.position;
		
		switch(rayInertiaSettings.type)
		{
			case InertiaMethod.none:
				myRinfo.shape[myRinfo.shape.Length - 1].position = endPos;
			break;
			case InertiaMethod.linespeed:
				int shapeLength = myRinfo.shape.Length;
				Vector3 interPos;
				
				// The loop starts at 1 and includes the last point, so with this inertia even the
				// endpoint lags behind the target; only point 0 is pinned.
				for(int i = 1; i < shapeLength; i++)
				{
					interPos = Vector3.Lerp(myRinfo.shape[0].position, endPos, (float)i / (shapeLength - 1));
					// Step length is speed × curve(distance / maxSnapBackDistance) × deltaTime.
					// With speed 50 and a point 25 units off, maxSnapBackDistance 100 samples the
					// curve at 0.25, and a curve value of 0.5 moves it 25 × deltaTime.
					myRinfo.shape[i].position = Vector3.MoveTowards(myRinfo.shape[i].position, interPos, rayInertiaSettings.speed * rayInertiaSettings.snapbackForceCurve.Evaluate(Vector3.Distance(myRinfo.shape[i].position, interPos) / rayInertiaSettings.maxSnapBackDistance) * Time.deltaTime);
				}
			break;
		}
	}

	/// <summary>
	/// Only deactivates the object; a later Play reactivates it through LaunchRay.
	/// </summary>
	public void CloseRays()
	{
		gameObject.SetActive(false);
	}
}
