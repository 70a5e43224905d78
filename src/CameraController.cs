/*
 * Drives the main camera as a persistent singleton. It follows a look target from a pitch, yaw and
 * zoom distance, adds random and curve-driven shake offsets, can fly an orbit around a chosen
 * target, and can briefly limit rendering to chosen objects. Update measures real frame time and
 * applies mouse-wheel zoom. CameraPositionUpdate then runs TargetUpdate, the two shakes and the
 * orbit in that order, so shakes add to the followed position and an active orbit overrides both.
 * LateUpdate calls it only while Stage has no player. All timing uses Time.realtimeSinceStartup,
 * so the time scale does not affect it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviourEx {
	public static readonly Vector3 LookOffset_ZoomOut = new Vector3(0.0f,2.0f,0.0f);

	public static readonly Vector3 LookOffset_ZoomIn = new Vector3(0.25f,3.2f,0.0f);

	/// <summary>
	/// This is the lower clamp for both wheel and touch zoom and the starting zoom distance.
	/// </summary>
	public static readonly float minCameraDistance = 6f;
    public float cameraMaxDistance = 20f;
    public float cameraCurrentDistance = CameraController.minCameraDistance;
    public float cameraView = 40.0f;

    public Vector3 cameraLookOffset = Vector3.zero;
    public float cameraAngle;
    public float cameraRotation;

    public Transform lookTarget;

    /// <summary>
    /// Any inspector values are replaced in Start by two built curves, indexed by
    /// DirectionalCurveType.
    /// </summary>
    public AnimationCurve[] dirPowerCurves;

    public float touchZoomSpeed = 0.01f;

    public float wheelZoomSpeed = 30f;

    public bool lerpMove = false;
    public float lerpSpeed = 3f;

    public LayerMask onlyShowMask = 0;

    private static CameraController instance;
    private Camera cachedCamera;

    //circle target
    public float circleRadius = 7.0f;
    /// <summary>
    /// This is the number of laps flown during the rotate phase; 1.1 means 396 degrees.
    /// </summary>
    public float circleRoundCount = 1.1f;
    public float circleOffsetY = 5.0f;
    public float circleLerpTime = 0.5f;
    public float circleRotateTime = 2.0f;
    public float circleHoldTime = 1f;
    public float circleEndWaitTime = 2.0f;

    private bool isCircleMoving = false;
    private Vector3 circleDefaultPos = Vector3.zero;
    private float circlePeriod;
    private float circleCurrentAngle;
    private float circlePlayedTime;
    private float circleTargetHeight = 0;
    private Transform circleTarget;

    /// <summary>
    /// Real seconds since the previous Update, shared by lerp following, both shakes and the orbit.
    /// </summary>
    private float deltaTime;
    private float lastTime;

    private ShakeData ramdonData = new ShakeData();
    private ShakeData directionalData = new ShakeData();
    private DirectionalCurveType dirCurveType = DirectionalCurveType.Linear;

    /// <summary>
    /// Pairs of object and original layer saved by SetOnlySee so the layers can be restored
    /// afterwards.
    /// </summary>
    private Queue<KeyValuePair<GameObject, int>> preObjLayerAy = new Queue<KeyValuePair<GameObject, int>>();

    public static CameraController Inst
    {
        get
        {
            if (instance == null)
            {
                // AddMissingComponent returns the existing controller on Camera.main's object or
                // adds one, so the first access creates the singleton.
                instance = NGUITools.AddMissingComponent<CameraController>(Camera.main.gameObject);
            }
            return instance;
        }
    }

    public Camera camera
    {
        get
        {
            if (this.cachedCamera == null)
            {
                // The camera is fetched again if the cached one has been destroyed, since a
                // destroyed Unity object compares equal to null.
                cachedCamera = Camera.main;
            }
            return this.cachedCamera;
        }
    }

    void Awake()
    {
        // Kept across scene loads, so the singleton and its settings persist.
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        // Curve 0 rises to 1 at the halfway point and falls back to 0. Curve 1 peaks at 0.3 with a
        // small bump near 0.9. Both start and end at 0.
        this.dirPowerCurves = new AnimationCurve[2];

        AnimationCurve ac1 = new AnimationCurve(new Keyframe[]
		{
			new Keyframe(0.0f,0.0f),
			new Keyframe(0.5f,1.0f),
			new Keyframe(1.0f,0.0f),
		});
        this.dirPowerCurves[0] = ac1;

        AnimationCurve ac2 = new AnimationCurve();
        ac2.AddKey(0.0f, 0.0f);
        ac2.AddKey(0.3f, 1.0f);
        ac2.AddKey(0.8f, 0.1f);
        ac2.AddKey(0.9f, 0.2f);
        ac2.AddKey(1.0f, 0.0f);
        this.dirPowerCurves[1] = ac2;
    }

    void OnEnable()
    {
        // Resetting here keeps the first delta after re-enabling from including the time spent
        // disabled.
        this.lastTime = Time.realtimeSinceStartup;
        this.deltaTime = 0;
    }

    private bool CheckTarget()
    {
        // With no explicit target, the player's transform is used. If neither exists, the whole
        // position update is skipped.
        if (this.lookTarget == null && Stage.Inst.player != null)
        {
            this.lookTarget = Stage.Inst.player.transform;
        }

        return this.lookTarget != null;
    }

    public void LookAt(Transform targetTransform)
    {
        this.lookTarget = targetTransform;
    }

    public void SetCamera(float angle, float rotation, float distance, float view, Vector3 lookOffset)
    {
        this.cameraAngle = angle;
        this.cameraRotation = rotation;
        this.cameraMaxDistance = distance;
        // The current distance is also set to the new maximum, so zoom starts fully out.
        this.cameraCurrentDistance = distance;
        this.cameraView = view;
        this.cameraLookOffset = lookOffset;
    }

    void Update()
    {
        #region 时间相关
        this.deltaTime = Time.realtimeSinceStartup - this.lastTime;
        this.lastTime = Time.realtimeSinceStartup;
        #endregion

        #region 控制相关
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Example: a wheel axis of 0.1 times speed 30 brings the camera 3 units closer,
            // clamped to between 6 and cameraMaxDistance. A negative axis zooms out.
            cameraCurrentDistance = Mathf.Clamp(cameraCurrentDistance - Input.GetAxis("Mouse ScrollWheel") * wheelZoomSpeed, minCameraDistance, cameraMaxDistance);
        }

#endregion
    }

    void LateUpdate()
    {
        #region 刷新相机位置
        if (Stage.Inst.player == null)
        {
            this.CameraPositionUpdate();
        }
        #endregion
    }

    public void CameraPositionUpdate()
    {
        if (!this.CheckTarget())
        {
            return;
        }

        // While SquencerMgr.IsPlaying is true, the camera is neither followed, shaken nor orbited.
        if (SquencerMgr.IsPlaying)
        {
            return;
        }

        // The order matters: shakes offset the position TargetUpdate just set, and the orbit runs
        // last so it overrides both.
        this.TargetUpdate();
        this.RamdonShakeUpdate();
        this.DirectionalShakeUpdate();
        this.UpdateCircleMoving();
    }

    public void TargetUpdate()
    {
        Vector3 targetPos = this.lookTarget.position;

        // Example: angle 30, rotation 0, distance 10 and zero offset put the camera at the target
        // plus (0, 5, -8.66).
        Vector3 wantedCameraPos = targetPos + this.cameraLookOffset + Quaternion.Euler(this.cameraAngle, this.cameraRotation, 0) * Vector3.back * this.cameraCurrentDistance;

        if (this.lerpMove)
        {
            // Each frame closes lerpSpeed times deltaTime of the gap, about 3 × 0.016 ≈ 4.8% at 60
            // fps, so the camera trails the target.
            this.transform.position = Vector3.Lerp(this.transform.position, wantedCameraPos, this.lerpSpeed * this.deltaTime);
            this.camera.fieldOfView = Mathf.Lerp(this.camera.fieldOfView, this.cameraView, this.lerpSpeed * this.deltaTime);
        }
        else
        {
            this.transform.position = wantedCameraPos;
            this.camera.fieldOfView = this.cameraView;
        }
        this.transform.LookAt(targetPos + this.cameraLookOffset);
    }

    private void RamdonShakeUpdate()
    {
        if (this.ramdonData.isShaking)
        {
            // A shake started with duration 0 loops until StopRandomShake clears it.
            if (this.ramdonData.durationCounter < this.ramdonData.duration || this.ramdonData.isLooping)
            {
                this.RamdonShake(this.ramdonData.durationCounter, this.ramdonData.subPower);
                this.ramdonData.durationCounter += this.deltaTime;
            }
            else
            {
                this.ramdonData.durationCounter = 0;
                this.ramdonData.isShaking = false;
            }
        }
    }
    
    public void StopRandomShake()
    {
        this.ramdonData.duration = 0;
        this.ramdonData.isShaking = false;
        this.ramdonData.isLooping = false;
        this.ramdonData.durationCounter = 0;
    }

    public void RandomShakeCamera(float time, Vector3 subpower)
    {
        this.ramdonData.duration = time;
        this.ramdonData.subPower = subpower;
        this.ramdonData.isShaking = true;
        this.ramdonData.isLooping = time == 0f;
    }

    private void RamdonShake(float deltaTime, Vector3 subPower)
    {
        // Integer Range excludes its maximum, giving -100..99. Each axis therefore moves between
        // -1.0 and 0.99 times subPower, and z is ignored.
        float randomNumX = (float)UnityEngine.Random.Range(-100, 100) / 100.0f * subPower.x;
        float randomNumY = (float)UnityEngine.Random.Range(-100, 100) / 100.0f * subPower.y;

        // MultiplyVector turns camera-local x and y into world space, so the shake moves across
        // the screen whichever way the camera faces.
        Vector3 delta = this.transform.localToWorldMatrix.MultiplyVector(new Vector3(randomNumX, randomNumY, 0));
        this.transform.position = this.transform.position + delta;
    }

    private void DirectionalShakeUpdate()
    {
        if (this.directionalData.isShaking)
        {
            // Directional shakes have no looping mode and always stop after their duration.
            if (this.directionalData.durationCounter < this.directionalData.duration)
            {
                this.DirectionalShake();
                this.directionalData.durationCounter += this.deltaTime;
            }
            else
            {
                this.directionalData.durationCounter = 0;
                this.directionalData.isShaking = false;
            }
        }
    }

    public void DirectionalShakeCamera(float time, Vector3 powerDir, DirectionalCurveType curveType)
    {
        this.directionalData.isShaking = true;
        this.directionalData.subPower = powerDir;
        this.directionalData.duration = time;
        this.dirCurveType = curveType;
    }

    private void DirectionalShake()
    {
        // The normalized time now and one frame earlier give the change in curve value over this
        // step. Moving by that change, scaled by powerDir in camera space, makes the offsets
        // follow the curve shape.
        float cTime = this.directionalData.durationCounter / this.directionalData.duration;
        float lTime = (this.directionalData.durationCounter - this.deltaTime) / this.directionalData.duration;
        // The enum value is used as the array index, so DirectionalCurveType's order must match
        // the curves built in Start.
        AnimationCurve curve = this.dirPowerCurves[(int)this.dirCurveType];
        Vector3 delta = this.transform.localToWorldMatrix.MultiplyVector((curve.Evaluate(cTime) - curve.Evaluate(lTime)) * this.directionalData.subPower);
        this.transform.position = this.transform.position + delta;
    }

    public void TouchScale(float value)
    {
        // A positive value zooms out; with speed 0.01, a value of 100 adds 1 unit.
        this.cameraCurrentDistance = Mathf.Clamp(this.cameraCurrentDistance + value * this.touchZoomSpeed, minCameraDistance, cameraMaxDistance);
    }
    #region CircleMoving

    private void UpdateCircleMoving()
    {
        if (!this.isCircleMoving)
        {
            return;
        }

        // With the defaults, the camera flies from its starting position to the first orbit point
        // from 0 to 0.5 seconds.
        if (this.circlePlayedTime < this.circleLerpTime)
        {
            //腾空并飞向半径
            Vector3 circlePos = this.GetCirclePos();
            this.transform.position = Vector3.Lerp(this.circleDefaultPos, circlePos, this.circlePlayedTime / this.circleLerpTime);

            circlePos = new Vector3(this.circleTarget.position.x, this.circleTarget.position.y + this.circleTargetHeight, this.circleTarget.position.z);
            this.transform.LookAt(circlePos);

            this.circlePlayedTime += this.deltaTime;
        }
        else if (this.circlePlayedTime < this.circleLerpTime + this.circleRotateTime)
        {
            // From 0.5 to 2.5 seconds the angle advances at circlePeriod radians per second while
            // the camera keeps facing the target.
            this.circleCurrentAngle += this.circlePeriod * this.deltaTime;
            this.transform.position = this.GetCirclePos();

            Vector3 circlePos = new Vector3(this.circleTarget.position.x, this.circleTarget.position.y + this.circleTargetHeight, this.circleTarget.position.z);
            this.transform.LookAt(circlePos);

            this.circlePlayedTime += this.deltaTime;
        }
        else if (this.circlePlayedTime < this.circleLerpTime + this.circleRotateTime + this.circleHoldTime)
        {
            // From 2.5 to 3.5 seconds the angle is held. The position is still recomputed, so the
            // camera follows a moving target.
            this.transform.position = this.GetCirclePos();

            Vector3 circlePos = new Vector3(this.circleTarget.position.x, this.circleTarget.position.y + this.circleTargetHeight, this.circleTarget.position.z);
            this.transform.LookAt(circlePos);

            this.circlePlayedTime += this.deltaTime;
        }
        else
        {
            // Once cleared, the normal follow position from TargetUpdate applies again on the next
            // frame.
            this.isCircleMoving = false;
        }
    }

    private Vector3 GetCirclePos()
    {
        // Sin for x and cos for z: angle 0 puts the camera on the target's +z side, and increasing
        // the angle turns toward +x.
        float x = Mathf.Sin(this.circleCurrentAngle) * this.circleRadius + this.circleTarget.position.x;
        float z = Mathf.Cos(this.circleCurrentAngle) * this.circleRadius + this.circleTarget.position.z;
        return new Vector3(x, this.circleTarget.position.y + this.circleOffsetY, z);
    }

    //从外部点击的位置出发
    public void StartCircleMoving(Transform target, float height)
    {
        this.circleTarget = target;
        // Adding 180 degrees to the yaw starts the orbit on the camera's current side of the
        // target.
        this.circleCurrentAngle = (this.cameraRotation + 180) * Mathf.Deg2Rad;
        this.circleTargetHeight = height;
        // The starting-angle terms cancel, leaving laps × 2π / rotateTime; the defaults give 1.1 ×
        // 2π / 2 ≈ 3.46 radians per second.
        this.circlePeriod = (this.circleCurrentAngle + this.circleRoundCount * 360 * Mathf.Deg2Rad - this.circleCurrentAngle) / this.circleRotateTime;
        this.circlePlayedTime = 0;

        // The current position is the start point of the first phase's interpolation.
        this.circleDefaultPos = this.transform.position;
        this.isCircleMoving = true;
    }

    public void StopCircleMoving()
    {
        this.isCircleMoving = false;
    }

    #endregion

    //set only show the given objects
    public IEnumerator SetOnlySee(GameObject[] objAy, float time)
    {
        // The end time uses real time, so the view restriction lasts the same however time is
        // scaled.
        float endTime = Time.realtimeSinceStartup + time;
        LayerMask preLayerMask = this.camera.cullingMask;

        if (objAy != null)
        {
            for (int i = 0; i < objAy.Length; ++i)
            {
                if (objAy[i] != null)
                {
                    var preLayer = objAy[i].layer;
                    this.preObjLayerAy.Enqueue(new KeyValuePair<GameObject, int>(objAy[i], preLayer));
                    // Each object's original layer is queued before the object is moved to layer
                    // 12.
                    objAy[i].layer = 12;
                }
            }
        }

        // Only layers in onlyShowMask render until the wait ends.
        this.camera.cullingMask = (int)this.onlyShowMask;

        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }

        while (this.preObjLayerAy.Count > 0)
        {
            var pairvalue = this.preObjLayerAy.Dequeue();
            // Objects destroyed during the wait are skipped when layers are restored.
            if (pairvalue.Key != null)
            {
                pairvalue.Key.layer = pairvalue.Value;
            }
        }

        // The culling mask saved at the start is restored after all object layers.
        this.camera.cullingMask = preLayerMask;
    }

    /// <summary>
    /// Per-shake state. durationCounter accumulates real seconds until it reaches duration.
    /// </summary>
    private class ShakeData
    {
        public bool isLooping = false;
        public bool isShaking;
        public float duration;
        public float durationCounter;

        public Vector3 subPower = Vector3.zero;
    }

    /// <summary>
    /// Values double as indexes into dirPowerCurves: Linear is 0 and Shaked is 1.
    /// </summary>
    public enum DirectionalCurveType
    {
        Linear,
        Shaked
    }
}
