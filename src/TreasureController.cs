/*
 * Flies dropped item models from a dropping role to a receiving role along a random arc and
 * recycles them through three static pools, one per model type. CreateTreasures starts a coroutine
 * for each reward whose item is found; it takes a model from that type's pool, loading one under a
 * shared persistent parent if the pool is empty, and calls Move. Update advances the curve and
 * pools and hides the object when the flight time ends, as Move does when either role is missing.
 * ClearCache destroys every pooled model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class TreasureController : MonoBehaviourEx {

	private static Queue<GameObject> modelPool1 = new Queue<GameObject>();
	private static Queue<GameObject> modelPool2 = new Queue<GameObject>();
	private static Queue<GameObject> modelPool3 = new Queue<GameObject>();
	private static GameObject parentObj = null;

	private byte type = 0;
	/// <summary>
	/// Loading appends the one-based type number, so pool type 0 loads Item_00001.
	/// </summary>
	private static string rname = "Item_0000";
	private static int typeCount = 3;


	public static Transform TreasureParent {
		get { 
						// Created on first use and kept across scene loads so pooled models
						// survive level changes.
						if (!parentObj) {
							parentObj = new GameObject ("TreasureParent");
							DontDestroyOnLoad (parentObj);
						}

						return parentObj.transform; }

	}

	public static void CreateTreasures( uint playerid, uint droperid,RewardData[] datas ){
		ItemData data = new ItemData ();
		for (int i = 0; i < datas.Length; i++) {
			if (Singleton<Data>.Inst.itemData.TryGetValue(datas[i].itemId, out data)) 
							{
								CoroutineMgr.StartCoroutineEx (CreateTreasure (playerid,droperid,data.modelType));
							}
		}
	}

	/// <summary>
	/// Types 0 and 1 map to the first two pools; any other value falls to the third.
	/// </summary>
	private static Queue<GameObject> GetPool(byte type){
		if (type == 0) {
			return modelPool1;		
		}
		else if (type == 1) {
			return modelPool2;		
		}

		return modelPool3;
	}

	private static IEnumerator CreateTreasure( uint playerid, uint droperid, byte type ){
		
		GameObject obj = null;

		if (type <= 0 || type > typeCount) {
						Debug.LogError ("Worng Type");
				}

		// Item model types are one-based and become pool indices here, so modelType 1 uses the
		// first pool.
		type--;
		Queue<GameObject> pool = GetPool (type);
		if (pool.Count == 0) {

						// Waits for the load, which adds at most one model; if loading fails the
						// pool stays empty and nothing is shown.
						yield return CoroutineMgr.StartCoroutineEx (LoadObj (type)).coroutine;
				}

		
		if (pool.Count > 0) {

						obj = pool.Dequeue ();
						obj.SetActive (true);

						TreasureController treasure = obj.GetComponent<TreasureController> ();
						// Models from the prefab may lack this component, so it is added when
						// missing.
						if(!treasure) 					treasure = obj.AddComponent<TreasureController> ();

						// Stored so Update and Move return the object to the same pool.
						treasure.type = type;
						// Argument order matters: playerid is the target and droperid the start.
						treasure.Move( playerid,droperid);

			yield break;
				}


	}

	static IEnumerator LoadObj( byte type){
		RMSUnityObject obj = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx (RMS.LoadEx<GameObject> (rname+(type+1), obj)).coroutine;
		
		if (obj.data) {
			GameObject gObj = Instantiate (obj.data) as GameObject;
			gObj.transform.parent = TreasureParent;

			// New models wait hidden in the pool and become active only when dequeued.
			gObj.SetActive (false);

			Queue<GameObject> pool = GetPool (type);
			pool.Enqueue (gObj);
				}
	}

	public static void RestoreTreasure( GameObject obj, byte type ){
				if (obj == null) {
						return;		
				}
				Queue<GameObject> pool = GetPool (type);
				pool.Enqueue (obj);
		}

	public static void ClearCache(){

		GameObject obj = null;
		for (byte i = 0; i < typeCount; i++) {
			Queue<GameObject> pool = GetPool(i);
			if(pool == null)continue;
			while( pool.Count > 0 ){

				obj = pool.Dequeue();
				if( obj ){
					Destroy( obj );
				}
			}
			
			pool.Clear();
		}
	}




    


    private float timeCount;
    private float requireTime;
    private RoleController targetRole;

	private float max_cruveY = 8f;
	private float min_cruveY = 10f;
	
	private float max_requireTime = 1.5f;
	private float min_requireTime = 1f;

	private float max_cruveX = 2f;
	private float min_cruveX = -2f;

    private bool bezierInit = false;
    private Bezier bezier = new Bezier();

    void Update() {

        if (!bezierInit) {
            return;
        }

        // The spent object is pooled and hidden instead of destroyed, ready for the next drop.
        if( timeCount >= requireTime ) {
               // 回收
                RestoreTreasure( gameObject, type );
                gameObject.SetActive(false);
            return;
        }

        if( targetRole != null ) {
            //保证目标的位置在胸口
            bezier.endNode = targetRole.position + Vector3.up * targetRole.height * 0.5f;
        }

        transform.position = bezier.PointOnBezier(timeCount / requireTime);
        timeCount += Time.deltaTime;

    }

    public void Move( uint targetRoleId, uint fromId ) {
        // Flight state is cleared first so a reused object never continues an old curve.
        timeCount = 0;
        requireTime = 0;
        targetRole = null;
        bezierInit = false;

        if( Singleton<Stage>.Inst.roles.ContainsKey(targetRoleId) ) {
            targetRole = Singleton<Stage>.Inst.roles[ targetRoleId ];
        }
        else {
            targetRole = null;
        }

        RoleController fromRole = null;
        if (Singleton<Stage>.Inst.roles.ContainsKey(fromId)) {
            fromRole = Singleton<Stage>.Inst.roles[ fromId ];
        }
        else {
            fromRole = null;
        }

        // If either role is gone, the item goes back to its pool and is hidden.
        if( fromRole == null || targetRole == null ) {
            RestoreTreasure( gameObject, type );
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive( true );
        // Starts at the dropper's chest; the end begins at the target's position and Update raises
        // it to the chest each frame.
        transform.position = fromRole.position + Vector3.up * fromRole.height * 0.5f;
        SetBezier( targetRole.position );

    }

	/// <summary>
	/// Flies from target to player with no role to follow, so the end point stays fixed.
	/// </summary>
	public void Move( Transform player, Transform target ) {
		timeCount = 0;
		requireTime = 0;
		targetRole = null;
		bezierInit = false;

		gameObject.SetActive( true );
		transform.position = target.position;
		SetBezier( player.position );
		
	}

    private void SetBezier(Vector3 targetPosition) {

		// Each flight takes a random time between 1 and 1.5 seconds.
		requireTime = Random.Range(min_requireTime,max_requireTime);

        bezier.startNode = transform.position;
        bezier.endNode = targetPosition;


		Vector3 curveVerticle = new Vector3 (0,  Random.Range(min_cruveY,max_cruveY+1),0);
		float xRange = Random.Range (min_cruveX, max_cruveX + 1);
		Vector3 curveHorizontal = transform.localToWorldMatrix.MultiplyPoint3x4 (new Vector3 (xRange, 0, 0))-transform.position;
		// The middle node is raised by a random height and shifted along the object's local x axis
		// by a random amount between -2 and 3, so each drop arcs differently.
		bezier.middleNode = transform.position + curveVerticle + curveHorizontal;
        bezierInit = true;
    }

   
   
}
