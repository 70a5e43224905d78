/*
 * Builds character models from an Appearance by loading asset pieces through RMS coroutines,
 * merging them into one skinned mesh and texture atlas, and caching the result by name as an
 * inactive template under this component's GameObject. Each piece type has a Get coroutine that
 * fills an RMSUnityObject, either from a static dictionary or by loading the asset and caching it;
 * most of these pair with a Release that counts uses back down. LoadCombineModel drives the flow.
 * It waits on names already being built, uses CheckCombineKind to choose the Combine or Complete
 * path, adds an animator controller and hands back a clone of the template. Awake must run before
 * any combine, since it sets the parent object for templates.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombineManager : MonoBehaviourEx
{
	/// <summary>
	/// Cache entry that pairs a loaded asset with the number of Get calls that have taken it and
	/// not yet released it.
	/// </summary>
	class ResourceInfo
	{
		public int useCount;
		public UnityEngine.Object resource;

		public ResourceInfo(UnityEngine.Object resource)
		{
			this.resource = resource;
			this.useCount = 0;
		}
	}

	/// <summary>
	/// Texture scale factors that GetTexScaleSize picks from the device memory level: 1, 0.5 or
	/// 0.25.
	/// </summary>
	static float TEX_L = 1f;
	static float TEX_M = 0.5f;
	static float TEX_S = 0.25f;
	/// <summary>
	/// Set once in Awake and stays 1 until then.
	/// </summary>
	public static float texScale = 1f;
	
	/// <summary>
	/// Filled by StartLoad; stays null, with an error logged, if its load fails.
	/// </summary>
	public static UnityEngine.Object Shadow = null;
	public static UnityEngine.Object BattleDir = null;
	
	/// <summary>
	/// Reference-counted caches keyed by asset name, one per piece type. An entry is dropped when
	/// its count falls to zero or when UnloadResource clears the caches.
	/// </summary>
	static Dictionary<string, ResourceInfo> baseBodyResources = new Dictionary<string, ResourceInfo>();
	static Dictionary<string, ResourceInfo> mainAvatarResources = new Dictionary<string, ResourceInfo>();
	static Dictionary<string, ResourceInfo> roleResources = new Dictionary<string, ResourceInfo>();
	static Dictionary<string, ResourceInfo> weaponResources = new Dictionary<string, ResourceInfo>();
	static Dictionary<string, ResourceInfo> overlayResources = new Dictionary<string, ResourceInfo>();
	/// <summary>
	/// Caches with no use counts: no Release method removes these entries, and UnloadResource
	/// leaves them.
	/// </summary>
	static Dictionary<string, UnityEngine.Object> shadowResources = new Dictionary<string, UnityEngine.Object>();
	static Dictionary<string, UnityEngine.Object> animatorResources = new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// Names whose combine is running. LoadCombineModel waits while its name is here, so the same
	/// model is not built twice at once.
	/// </summary>
	static HashSet<string> combiningResources = new HashSet<string>();
	/// <summary>
	/// Finished inactive templates by name. Callers get Instantiate copies, and only
	/// UnloadCombineModel destroys a template.
	/// </summary>
	public static Dictionary<string, GameObject> combinedResources = new Dictionary<string, GameObject>();

	/// <summary>
	/// Parent for all templates, set in Awake. LoadCombineModel dereferences it, so a combine
	/// started before Awake fails on a null reference.
	/// </summary>
	static GameObject combineCache;
	
	void Awake()
	{
		combineCache = this.gameObject;
		// Keeps the cached templates alive across scene loads, because they are children of this
		// object.
		DontDestroyOnLoad(this.gameObject);

		texScale = GetTexScaleSize();
	}

	/// <summary>
	/// Maps memory level to scale; any level outside the three listed falls back to the smallest,
	/// 0.25.
	/// </summary>
	float GetTexScaleSize()
	{
		DeviceInfo.Level level = Singleton<DeviceInfo>.Inst.GetSystemMemoryLv();

		switch(level)
		{
		case DeviceInfo.Level.HIGH:		return TEX_L;
		case DeviceInfo.Level.MIDDLE:	return TEX_M;
		case DeviceInfo.Level.LOW:		return TEX_S;
		}
		
		return TEX_S;
	}
	
	//---------------------------------------------------------------------
	public static IEnumerator StartLoad()
	{
		// Loads the two shared prefabs one after the other through the shadow cache. A fresh
		// RMSUnityObject for each load keeps a failed second load from seeing the first result.
		RMSUnityObject tempObject = null;

		tempObject = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(GetShadow(tempObject, "SHADOW_00001")).coroutine;
		if(tempObject.data == null)		Debug.LogError("Load Shadow Error");
		else							Shadow = tempObject.data;

		tempObject = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(GetShadow(tempObject, "SHADOW_00002")).coroutine;
		if(tempObject.data == null)		Debug.LogError("Load BattleDir Error");
		else							BattleDir = tempObject.data;
	}

	//---------------------------------------------------------------------
	static IEnumerator GetBaseBody(RMSUnityObject tempObject, string assetName)
	{
		// A cache hit hands back the stored asset and a miss loads it. Either way the count rises
		// by one, so each successful call needs one ReleaseBaseBody.
		if(baseBodyResources.ContainsKey(assetName))
		{
			tempObject.data = baseBodyResources[assetName].resource;	
		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(assetName, tempObject)).coroutine;
			// On a failed load nothing is cached or counted, and tempObject.data stays empty for
			// the caller to check.
			if(!tempObject.data)	yield break;

			// Checked again because another coroutine may have cached the same name during the
			// yield, and Add would throw on the duplicate. Both callers then share one entry, and
			// both counts land on it.
			if(!baseBodyResources.ContainsKey(assetName))
				baseBodyResources.Add(assetName, new ResourceInfo(tempObject.data));
		}

		if(baseBodyResources.ContainsKey(assetName))
		{
			baseBodyResources[assetName].useCount ++;
		}
	}
	
	/// <summary>
	/// Unknown names are ignored. Example: two gets give count 2, the first release leaves 1, and
	/// the second drops the entry. Removal only forgets the reference, so a later Get loads through
	/// RMS again.
	/// </summary>
	static void ReleaseBaseBody(string assetName)
	{
		if(baseBodyResources.ContainsKey(assetName))
		{
			baseBodyResources[assetName].useCount --;

			if(baseBodyResources[assetName].useCount <= 0)
			{
				baseBodyResources.Remove(assetName);
			}
		}
	}

	//---------------------------------------------------------------------
	static IEnumerator GetMainAvatar(RMSUnityObject tempObject, string assetName)
	{
		// Same cache-and-count pattern as GetBaseBody, loading a MainAvatar asset.
		if(mainAvatarResources.ContainsKey(assetName))
		{
			tempObject.data = mainAvatarResources[assetName].resource;	
		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<MainAvatar>(assetName, tempObject)).coroutine;
			if(!tempObject.data)	yield break;

			if(!mainAvatarResources.ContainsKey(assetName))
				mainAvatarResources.Add(assetName, new ResourceInfo(tempObject.data));
		}

		if(mainAvatarResources.ContainsKey(assetName))
		{
			mainAvatarResources[assetName].useCount ++;
		}
	}
	
	static void ReleaseMainAvatar(string assetName)
	{
		if(mainAvatarResources.ContainsKey(assetName))
		{
			mainAvatarResources[assetName].useCount --;

			if(mainAvatarResources[assetName].useCount <= 0)
			{
				mainAvatarResources.Remove(assetName);
			}
		}
	}

	//---------------------------------------------------------------------
	static IEnumerator GetBodySlot(RMSUnityObject tempObject, string assetName)
	{
		// Shared by the body, face and hair slots, which all go into roleResources under their own
		// names.
		if(roleResources.ContainsKey(assetName))
		{
			tempObject.data = roleResources[assetName].resource;	
		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<ModelSlot>(assetName, tempObject)).coroutine;
			if(!tempObject.data)	yield break;

			if(!roleResources.ContainsKey(assetName))
				roleResources.Add(assetName, new ResourceInfo(tempObject.data));
		}

		if(roleResources.ContainsKey(assetName))
		{
			roleResources[assetName].useCount ++;
		}
	}
	
	/// <summary>
	/// Counts down the shared role cache, whichever of body, face or hair took the name.
	/// </summary>
	static void ReleaseBodySlot(string assetName)
	{
		if(roleResources.ContainsKey(assetName))
		{
			roleResources[assetName].useCount --;

			if(roleResources[assetName].useCount <= 0)
			{
				roleResources.Remove(assetName);
			}
		}
	}

	//---------------------------------------------------------------------
	static IEnumerator GetWeaponSlot(RMSUnityObject tempObject, string assetName)
	{
		// Same pattern for weapon slots, used for both the main hand and the off hand.
		if(weaponResources.ContainsKey(assetName))
		{
			tempObject.data = weaponResources[assetName].resource;	
		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<WeaponSlot>(assetName, tempObject)).coroutine;
			if(!tempObject.data)	yield break;

			if(!weaponResources.ContainsKey(assetName))
				weaponResources.Add(assetName, new ResourceInfo(tempObject.data));
		}

		if(weaponResources.ContainsKey(assetName))
		{
			weaponResources[assetName].useCount ++;
		}
	}
	
	static void ReleaseWeaponSlot(string assetName)
	{
		if(weaponResources.ContainsKey(assetName))
		{
			weaponResources[assetName].useCount --;

			if(weaponResources[assetName].useCount <= 0)
			{
				weaponResources.Remove(assetName);
			}
		}
	}

	//---------------------------------------------------------------------
	static IEnumerator GetOverlay(RMSUnityObject tempObject, string assetName, bool cacheOverlay, EModelCombine ekind = EModelCombine.Combine)
	{
		// Unlike the other getters, caching here is optional. With cacheOverlay false, a freshly
		// loaded overlay is returned but neither stored nor counted, so ReleaseOverlay finds no
		// entry for it.
		if(overlayResources.ContainsKey(assetName))
		{
			tempObject.data = overlayResources[assetName].resource;	
		}
		else
		{
			// ekind only picks the asset type for a fresh load; a cache hit returns whatever was
			// stored under the name.
			if (ekind == EModelCombine.Complete)
			{
				yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<CompleteOverlay>(assetName, tempObject)).coroutine;
			}
			else
			{
				yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<ModelOverlay>(assetName, tempObject)).coroutine;
			}
			if(!tempObject.data)	yield break;

			if(cacheOverlay && !overlayResources.ContainsKey(assetName))
				overlayResources.Add(assetName, new ResourceInfo(tempObject.data));
		}

		if(overlayResources.ContainsKey(assetName))
		{
			overlayResources[assetName].useCount ++;
		}
	}

	static void ReleaseOverlay(string assetName)
	{
		if(overlayResources.ContainsKey(assetName))
		{
			overlayResources[assetName].useCount --;

			if(overlayResources[assetName].useCount <= 0)
			{
				overlayResources.Remove(assetName);
			}
		}
	}

	//---------------------------------------------------------------------
	static IEnumerator GetShadow(RMSUnityObject tempObject, string assetName)
	{
		// Uncounted cache: a hit returns the stored object directly, and a miss loads a GameObject
		// and stores it.
		if(shadowResources.ContainsKey(assetName))
		{
			tempObject.data = shadowResources[assetName];	
		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(assetName, tempObject)).coroutine;
			if(!tempObject.data)	yield break;

			if(!shadowResources.ContainsKey(assetName))
				shadowResources.Add(assetName, tempObject.data);
		}
	}

	//---------------------------------------------------------------------
	static IEnumerator GetAnimator(RMSUnityObject tempObject, string assetName)
	{
		// Same uncounted pattern for animator controllers.
		if(animatorResources.ContainsKey(assetName))
		{
			tempObject.data = animatorResources[assetName];	
		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<RuntimeAnimatorController>(assetName, tempObject)).coroutine;
			if(!tempObject.data)	yield break;
			
			if(!animatorResources.ContainsKey(assetName))
				animatorResources.Add(assetName, tempObject.data);
		}
	}

	//--------------------------------------------------------------------------------------------
	public static EModelCombine CheckCombineKind(Appearance model)
	{
		// A zero bodyMesh gives None. Ids strictly inside 1000–2000, 2000–3000 or 21000–22000 take
		// the Combine path; any other nonzero id, including the bounds themselves, is Complete.
		// Example: 1500 gives Combine, 2000 gives Complete, 22500 gives Complete.
		if(model.bodyMesh != 0)
		{
			if((model.bodyMesh > 1000  && model.bodyMesh < 2000 ) ||
			   (model.bodyMesh > 2000  && model.bodyMesh < 3000 ) ||
			   (model.bodyMesh > 21000 && model.bodyMesh < 22000) 
			   )
			{
				return EModelCombine.Combine;
			}
			else
			{
				return EModelCombine.Complete;
			}
		}

		return EModelCombine.None;
	}

	//---------------------------------------------------------------------
	static IEnumerator CombineComplete(SkinnedMeshRenderer renderer, CompleteOverlay completeOverlay)
	{
		// With no renderer or no textures, the renderer keeps its current materials.
		if(renderer == null || completeOverlay.usetexture.Length == 0)
			yield break;

		// One new material per texture, in the same order, so texture i lands in material slot i;
		// three textures give three materials. The method never yields except to exit, so it
		// finishes in its first step.
		Material[] materials = new Material[completeOverlay.usetexture.Length];
		for (int i = 0; i < completeOverlay.usetexture.Length; ++i)
		{
			Material mat = new Material(Shader.Find("Custom/ModelTransparent"));
			materials[i] = mat;
			materials[i].mainTexture = completeOverlay.usetexture[i];
		}
		renderer.materials = materials;
	}

	//---------------------------------------------------------------------
	static IEnumerator CombineAtlas(SkinnedMeshRenderer renderer, 
		Appearance appearance, HepCombine.CombineParams combineParams, bool cacheOverlay)
	{
		// Target atlas sized from combineParams. Release frees any GPU surface now, and Unity
		// creates the surface again when the texture is next drawn into.
		RenderTexture renderTexture = new RenderTexture(combineParams.texW, combineParams.texH, 0, RenderTextureFormat.ARGB32 );
		renderTexture.Release();

		HepAtlas.CombineParams texpams = new HepAtlas.CombineParams();
		texpams.SetInfo(combineParams);
		
		// Overlay names are computed up front because the release calls at the end need the same
		// names.
		string bodyOverlayName = Function.GetBodyOverlayName(appearance.bodyMesh, appearance.bodyMaterial);
		RMSUnityObject tempObject = null;

		// Each part's overlay loads only when that slot was set in combineParams; a failed load
		// leaves that part null in texpams.
		if(combineParams.body)
		{
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetOverlay(tempObject, bodyOverlayName, cacheOverlay)).coroutine;
			texpams.body = tempObject.data as ModelOverlay;
		}
		
		if(combineParams.face)
		{
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetOverlay(tempObject, Function.GetFaceOverlayName(appearance.faceMesh, appearance.faceMaterial), cacheOverlay)).coroutine;
			texpams.face = tempObject.data as ModelOverlay;
		}

		if(combineParams.hair)
		{
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetOverlay(tempObject, Function.GetHairOverlayName(appearance.hairMesh, appearance.hairMaterial), cacheOverlay)).coroutine;
			texpams.hair = tempObject.data as ModelOverlay;

			// 色烙切副 积己
			byte haircolor = (Function.CheckAyIdx(Consts.Hair_Color, appearance.hairMaterial)==true)? appearance.hairMaterial : (byte)0;
			texpams.haircolor = Consts.Hair_Color[haircolor];
		}

		string mainHandOverlayName = Function.GetWeaponOverlayName(appearance.mainHandMesh, appearance.mainHandMaterial);
		if(combineParams.weaponR)
		{
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetOverlay(tempObject, mainHandOverlayName, cacheOverlay)).coroutine;
			texpams.weaponR = tempObject.data as ModelOverlay;
		}

		string offHandOverlayName = Function.GetWeaponOverlayName(appearance.offHandMesh, appearance.offHandMaterial);
		if(combineParams.weaponL)
		{
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetOverlay(tempObject, offHandOverlayName, cacheOverlay)).coroutine;
			texpams.weaponL = tempObject.data as ModelOverlay;
		}

		// The atlas is drawn only after every overlay is in, and its texture then becomes the main
		// texture of the renderer's material.
		yield return CoroutineMgr.StartCoroutineEx(HepAtlas.current.CombineAtlas(renderTexture, texpams)).coroutine;
		renderer.material.mainTexture = renderTexture;

		// Releases the body and weapon overlays that were counted when loaded.
		if(combineParams.body)
		{
			ReleaseOverlay(bodyOverlayName);
		}

		if(combineParams.weaponR)
		{
			ReleaseOverlay(mainHandOverlayName);
		}

		if(combineParams.weaponL)
		{
			ReleaseOverlay(offHandOverlayName);
		}
	}
	
	//-------------------------------------------------------------------------------------------
	public static IEnumerator LoadCombineModel(string name, Appearance appearance, RMSUnityObject combinedModel = null, bool onUI = false, bool cacheOverlay = true)
	{
		// Cleared first so that a caller sees null whenever the combine fails.
		if(combinedModel != null)
			combinedModel.data = null;

		// Waits a frame at a time while another coroutine builds the same name, then uses that
		// run's template if it made one. If that run failed, this call builds the model again.
		while(combiningResources.Contains(name))
			yield return null;

		//---------------------------------------------------
		if(combinedResources.ContainsKey(name))
		{
			// Hands out a copy; the cached template itself stays inactive under combineCache.
			if(combinedModel != null)
				combinedModel.data = Instantiate(combinedResources[name]) as GameObject;
			yield break;
		}
		else
		{
			// Marks the name busy. Each break below still reaches the removal at the end, which
			// lets waiting callers go on.
			combiningResources.Add(name);
		}

		//---------------------------------------------------
		GameObject tempModel = null;
		Animator animator = null;
		SkinnedMeshRenderer renderer = null;
		RMSUnityObject tempObject = null;
		string bodySlotName = string.Empty;

		switch(CheckCombineKind(appearance))
		{
		case EModelCombine.Combine:
			tempObject = new RMSUnityObject();
			// Combine path: the base body is chosen by gender, then instanced under combineCache
			// and disabled while it is assembled.
			yield return CoroutineMgr.StartCoroutineEx(GetBaseBody(tempObject, Function.GetBaseBodyName(appearance.gender))).coroutine;
			if(tempObject.data == null)	break;
			
			tempModel = Instantiate(tempObject.data) as GameObject;
			tempModel.name = name;
			tempModel.transform.parent 			= combineCache.transform;
			tempModel.transform.localPosition	= Vector3.zero;
			tempModel.transform.localRotation	= Quaternion.identity;
			tempModel.transform.localScale		= Vector3.one;
			
			renderer = tempModel.GetComponentInChildren<SkinnedMeshRenderer>();
			animator = tempModel.GetComponent<Animator>();
			tempModel.gameObject.SetActive(false);
			
			if(renderer != null)
			{
				MainAvatar mainAvatar = null;
				tempObject = new RMSUnityObject();
				yield return CoroutineMgr.StartCoroutineEx(GetMainAvatar(tempObject, Function.GetMainAvatarName(appearance.gender))).coroutine;
				if(tempObject.data != null)	mainAvatar = tempObject.data as MainAvatar;
				// Without a main avatar, the half-built instance is destroyed and nothing is
				// cached for this name.
				if(mainAvatar == null)
				{
					Destroy(tempModel);
					tempModel = null;
					break;
				}
				
				HepCombine.CombineParams combineParams = new HepCombine.CombineParams();

				// Combine Body
				bodySlotName = Function.GetBodySlotName(appearance.bodyMesh);
				// Each part loads only when its mesh id is nonzero; a failed load leaves that slot
				// null in combineParams.
				if(appearance.bodyMesh != 0)
				{
					tempObject = new RMSUnityObject();
					yield return CoroutineMgr.StartCoroutineEx(GetBodySlot(tempObject, bodySlotName)).coroutine;
					if(tempObject.data != null)
						combineParams.body = tempObject.data as ModelSlot;
				}

				// Combine Face
				if(appearance.faceMesh != 0)
				{
					tempObject = new RMSUnityObject();
					yield return CoroutineMgr.StartCoroutineEx(GetBodySlot(tempObject, Function.GetFaceSlotName(appearance.faceMesh))).coroutine;
					if(tempObject.data != null)
						combineParams.face = tempObject.data as ModelSlot;
				}

				// Combine Hair
				if(appearance.hairMesh != 0)
				{
					tempObject = new RMSUnityObject();
					yield return CoroutineMgr.StartCoroutineEx(GetBodySlot(tempObject, Function.GetHairSlotName(appearance.hairMesh))).coroutine;
					if(tempObject.data != null)
						combineParams.hair = tempObject.data as ModelSlot;
				}

				// Combine Weapon R
				string mainHandSlotName = Function.GetWeaponSlotName(appearance.gender, appearance.mainHandMesh);
				if(appearance.mainHandMesh != 0)
				{
					tempObject = new RMSUnityObject();
					yield return CoroutineMgr.StartCoroutineEx(GetWeaponSlot(tempObject, mainHandSlotName)).coroutine;
					if(tempObject.data != null)
						combineParams.weaponR = tempObject.data as WeaponSlot;
				}
				
				// Combine Weapon L
				string offHandSlotName = Function.GetWeaponSlotName(appearance.gender, appearance.offHandMesh);
				if(appearance.offHandMesh != 0)
				{
					tempObject = new RMSUnityObject();
					yield return CoroutineMgr.StartCoroutineEx(GetWeaponSlot(tempObject, offHandSlotName)).coroutine;
					if(tempObject.data != null)
						combineParams.weaponL = tempObject.data as WeaponSlot;
				}
					
				// Runs after every slot is filled, since it takes the finished combineParams
				// together with the appearance.
				combineParams.CalculateRect(appearance, onUI);
				Mesh hMesh = new Mesh();
				// Falls back to false when the stage has no player object.
				bool isPlayer = Singleton<Stage>.Inst.player ? Singleton<Stage>.Inst.player.isPlayer : false;
				HepCombine.CombinedMesh combinedMesh = HepCombine.CombineMeshes(combineParams, ref hMesh, isPlayer);
				// mainAvatar is known to be loaded here, because a failed load ends the combine
				// above.
				renderer.bones 				= mainAvatar.GetBoneArray(tempModel, combinedMesh.usedBones);
				renderer.sharedMesh 		= combinedMesh.mesh;
				renderer.localBounds		= combinedMesh.localBound;

				// rootBone becomes the model root's direct child named Bip01, or null if there is
				// none.
				renderer.rootBone 			= tempModel.transform.FindChild("Bip01");
				// Replaces the material only when the renderer's instance is not already the
				// ModelTransparent one, so CombineAtlas writes its atlas into a material using
				// that shader.
				if(renderer.material.name != "Custom/ModelTransparent (Instance)")
				{
					Material mat = new Material(Shader.Find("Custom/ModelTransparent"));
					renderer.material = mat;
				}
				
				yield return CoroutineMgr.StartCoroutineEx(CombineAtlas(renderer, appearance, combineParams, cacheOverlay)).coroutine;
								
				// Release
				if(appearance.bodyMesh != 0)
					ReleaseBodySlot(bodySlotName);

				// Weapon slots are released under the same names they were loaded with.
				if(appearance.mainHandMesh != 0)
					ReleaseWeaponSlot(mainHandSlotName);

				if(appearance.offHandMesh != 0)
					ReleaseWeaponSlot(offHandSlotName);
			}
			break;

		case EModelCombine.Complete:
			// Complete path: the base body is loaded under the body slot name rather than under
			// the gender's base body name.
			bodySlotName = Function.GetBodySlotName(appearance.bodyMesh);
			
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetBaseBody(tempObject, bodySlotName)).coroutine;
			
			if(tempObject.data != null)
			{
				tempModel = Instantiate(tempObject.data) as GameObject;
				tempModel.name = name;
				tempModel.transform.parent 			= combineCache.transform;
				tempModel.transform.localPosition	= Vector3.zero;
				tempModel.transform.localRotation	= Quaternion.identity;
				tempModel.transform.localScale		= Vector3.one;
				
				renderer = tempModel.GetComponentInChildren<SkinnedMeshRenderer>();
				animator = tempModel.GetComponent<Animator>();
				tempModel.gameObject.SetActive(false);
				
				// Only ids strictly between 22000 and 24000 get textures from a CompleteOverlay;
				// other Complete models keep the prefab's own materials.
				if ((appearance.bodyMesh > 22000) && (appearance.bodyMesh < 24000))
				{
					string bodyOverlayName = Function.GetBodyOverlayName(appearance.bodyMesh, appearance.bodyMaterial);
					tempObject = new RMSUnityObject();
					yield return CoroutineMgr.StartCoroutineEx(GetOverlay(tempObject, bodyOverlayName, cacheOverlay, EModelCombine.Complete)).coroutine;
					CompleteOverlay completeOverlay = tempObject.data != null ? tempObject.data as CompleteOverlay : null;

					if(completeOverlay)
					{
						yield return CoroutineMgr.StartCoroutineEx(CombineComplete(renderer, completeOverlay)).coroutine;
					}

					// Released whether or not the overlay loaded, since an unknown name is
					// ignored.
					ReleaseOverlay(bodyOverlayName);
				}
			}
			
			// Runs even when the load failed, in which case it finds no entry. The instance made
			// above is its own copy and is unaffected.
			ReleaseBaseBody(bodySlotName);

			break;
		}

		// 啊搁包磨 积己
		if(animator != null && appearance.animator != 0)
		{
			// Applies only when the prefab root carries an Animator and the appearance names a
			// controller; a failed load leaves the prefab's own controller in place.
			tempObject = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(GetAnimator(tempObject, Function.GetAnimatorAssetName(appearance.animator))).coroutine;
			if(tempObject.data != null)
			{
				animator.runtimeAnimatorController = tempObject.data as RuntimeAnimatorController;
			}
		}

		//---------------------------------------------------
		if(tempModel != null && combinedModel != null)
			combinedModel.data = Instantiate(tempModel) as GameObject;
			
		// A model that failed to build is not cached, so a later call with this name tries again.
		// The caller's copy above is taken after the animator is set, so it carries the
		// controller.
		if(tempModel != null)
			combinedResources.Add(name, tempModel);
		combiningResources.Remove(name);


		yield return null;
	}

	public static void UnloadResource()
	{
		// Clears only the counted caches and leaves the shadow, animator and template caches.
		// Entries still in use are dropped too, so later Release calls on them do nothing.
		baseBodyResources.Clear();
		mainAvatarResources.Clear();
		roleResources.Clear();
		weaponResources.Clear();
		overlayResources.Clear();
	}

	public static void UnloadCombineModel(string name)
	{
		// Destroys the cached template for the name, if there is one. Copies already handed out
		// are separate objects and stay.
		GameObject tempObject;
		if(!combinedResources.TryGetValue(name, out tempObject))
			return;

		Destroy(tempObject);
		combinedResources.Remove(name);
	}


	/// <summary>
	/// Example: bodyMesh 1500 with bodyMaterial 2 yields a key beginning B[1500][2]_F, and each
	/// other field follows in the same bracketed form.
	/// </summary>
	public static string GetCombineName(Appearance appearance)
	{
		// The key covers what the combine builds into the cached model: body, face, hair, both hands,
		// the animator and the gender (its base body and weapon slots).
		return string.Format("B[{0}][{1}]_F[{2}][{3}]_H[{4}][{5}]_W[{6}][{7}]_L[{8}][{9}]_A[{10}]_G[{11}]",
			appearance.bodyMesh, appearance.bodyMaterial, appearance.faceMesh, appearance.faceMaterial, 
			appearance.hairMesh, appearance.hairMaterial, appearance.mainHandMesh, appearance.mainHandMaterial,
			appearance.offHandMesh, appearance.offHandMaterial, appearance.animator, (byte)appearance.gender);
	}
}
