/*
 * Loads particle effect prefabs on demand through the asset manager base class, and loads a table
 * of statistics for each effect from a binary asset. ParticleSysData is the binary layout of one
 * table entry. VisibleChecker tests a bounding sphere against a camera's view volume. The
 * manager's Awake picks a cost budget from the device's memory level and starts loading the table.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ParticleSysData : BinaryDataAsset<ushort>
{
	public int cost;
	public int frameCount;
	public int[] pixels;
	public int avgPixel;
	public int maxPixel;
	public int maxParticle;
	public Vector3 center;
	public float radius;
	
	public override void Serialize(BinaryWriter bn)
	{
		// DeSerialize reads fields in this same order, with id as UInt16, so both methods must
		// change together.
		bn.Write(id);
		bn.Write(cost);
		bn.Write(frameCount);
		for (int i = 0; i < frameCount; i++)
		{
			bn.Write(pixels[i]);
		}
		bn.Write(avgPixel);
		bn.Write(maxPixel);
		bn.Write(maxParticle);
		bn.Write(center.x);
		bn.Write(center.y);
		bn.Write(center.z);
		bn.Write(radius);
	}

	public override void DeSerialize(BinaryReader bn)
	{
		id = bn.ReadUInt16();
		cost = bn.ReadInt32();
		frameCount = bn.ReadInt32();
		// The array is sized from the stored frameCount, and only that many entries are written.
		pixels = new int[frameCount];
		for (int i = 0; i < frameCount; i++)
		{
			pixels[i] = bn.ReadInt32();
		}
		avgPixel = bn.ReadInt32();
		maxPixel = bn.ReadInt32();
		maxParticle = bn.ReadInt32();
		center.x = bn.ReadSingle();
		center.y = bn.ReadSingle();
		center.z = bn.ReadSingle();
		radius = bn.ReadSingle();
	}
}

public class VisibleChecker
{
	// cam
	Transform tmCam;
	Plane upPrism;
	Plane rightPrism;
	float Znear;
	float Zfar;

	/// <summary>
	/// Only the top and right side planes are kept, in camera space, because IsVisible folds points
	/// into the positive x and y quadrant. Perspective planes pass through the camera origin and
	/// the top-right near corner.
	/// </summary>
	public void Reset(UnityEngine.Camera cam)
	{
		tmCam = cam.transform;
		Znear = cam.nearClipPlane;
		Zfar = cam.farClipPlane;
		float w, h;
		if (cam.orthographic)
		{
			h = cam.orthographicSize;
			w = h * cam.aspect;
			Vector3 tl = new Vector3(w, h, cam.nearClipPlane);
			upPrism = new Plane(new Vector3(0, 1, 0), tl);
			rightPrism = new Plane(new Vector3(1, 0, 0), tl);
		}
		else
		{
			float tan = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			h = tan * cam.nearClipPlane;
			Vector3 tl = new Vector3(h * cam.aspect, h, cam.nearClipPlane);
			upPrism = new Plane(Vector3.Cross(tl, new Vector3(1, 0, 0)).normalized, tl);
			rightPrism = new Plane(Vector3.Cross(new Vector3(0, 1, 0), tl).normalized, tl);
		}
	}

	public bool IsVisible(Vector3 center, float radius)
	{
		// check z
		Vector3 local = tmCam.InverseTransformPoint(center);
		// Near and far limits are widened by the radius, so a sphere that only partly overlaps
		// still passes.
		if (local.z + radius < Znear || local.z > Zfar + radius)
			return false;

		local.x = Mathf.Abs(local.x);
		local.y = Mathf.Abs(local.y);
		// up
		float d = upPrism.GetDistanceToPoint(local);
		// Distances are signed, positive on the outer side, so a sphere is dropped only when it
		// lies wholly beyond a side.
		if (d > radius)
			return false;
		
		// right
		d = rightPrism.GetDistanceToPoint(local);
		if (d > radius)
			return false;

		return true;
	}
}

public class ParticleSystemManager : ResourceManagement.AssetManager<ushort,GameObject>
{
	private const int MAX_PS_COST_L = 1000000;
	private const int MAX_PS_COST_M = 800000;
	private const int MAX_PS_COST_S = 600000;
	private IEnumerator LoadParticleSystem(ushort particleId, AssetLoadResult assetLoadResult)
	{
		RMSUnityObject rmsObject = new RMSUnityObject();
		// The asset name is the id zero-padded to five digits, so 42 loads PARTICLE_00042.
		yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>("PARTICLE_" + particleId.ToString("00000"), rmsObject)).coroutine;
		assetLoadResult.allocType = ResourceManagement.ResAllocType.Prefab;
		if (rmsObject.data)
		{
			assetLoadResult.asset = rmsObject.data as GameObject;
			assetLoadResult.isOK = true;
		}
		else
		{
			assetLoadResult.asset = null;
			assetLoadResult.isOK = false;
		}
	}

	public IEnumerator LoadPSData()
	{
		RMSUnityObject obj = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<TextAsset>("PSData", obj)).coroutine;
		if (obj.data)
		{
			// If the asset fails to load, psDict stays the empty dictionary it was created with.
			psDict = BinaryDataAssetDict<ushort, ParticleSysData>.CreateFromTextAsset(obj.data as TextAsset);
		}
	}

	public BinaryDataAssetDict<ushort, ParticleSysData> psDict = new BinaryDataAssetDict<ushort,ParticleSysData>();

	protected override IEnumerator GetAssetLoader(ushort particleId, AssetLoadResult assetLoadResult, object parameter)
	{
		return LoadParticleSystem(particleId, assetLoadResult);
	}

	protected override int EstimateAssetCost(ushort psId, GameObject asset)
	{
		// Every effect is charged a cost of 1, whatever its size.
		return 1;
	}

	void Awake()
	{
		switch 	(Singleton<DeviceInfo>.Inst.GetSystemMemoryLv())
		{
		case DeviceInfo.Level.HIGH :
			maxAssetCost = MAX_PS_COST_L;
			break;
		case DeviceInfo.Level.MIDDLE :
			maxAssetCost = MAX_PS_COST_M;
			break;
		case DeviceInfo.Level.LOW :
			maxAssetCost = MAX_PS_COST_S;
			break;
		// Unknown memory levels get the smallest budget.
		default :
			maxAssetCost = MAX_PS_COST_S;
			break;
		}

		CoroutineMgr.StartCoroutineEx(LoadPSData());
	}

	public GameObject GetEffectPrefab(ushort particleId)
	{
		AssetResource assResult;
		// Returns only a prefab that is already loaded, and null otherwise, without starting a
		// load.
		if (allocAssets.TryGetValue(particleId, out assResult))
		{
			return assResult.asset;
		}
		return null;
	}

	public void UnloadAll()
	{
		UnloadAllAssets(0);
	}
}
