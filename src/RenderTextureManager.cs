/*
 * Renders character models off-screen into 512×512 render textures for up to four UI slots. The
 * Singleton property creates the manager on first use and fills four RdTexInfo slots, each lazily
 * owning a camera, its render texture and a model under that camera. ShowModel reuses a slot's
 * model when the appearance is unchanged and otherwise rebuilds it through UpdateBody, hiding the
 * UITexture meanwhile. Requests arriving during a rebuild are parked in ChangeInfoAy and replayed
 * when it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenderTextureManager : MonoBehaviourEx
{
	/// <summary>
	/// Per-slot state: IsShow is set by Complete and cleared by Clear, IsCombine is true from
	/// StartCombine until Complete, and isReady records that Init has produced a camera.
	/// </summary>
	class RdTexInfo
	{
		bool isShow = false;
		bool isCombine = false;
		bool isReady = false;
		Camera _camera = null;
		RenderTexture _renderTexture = null;
		ModelController _model = null;
		Appearance _appearance = null;
		/// <summary>
		/// Init places each slot's camera at this base plus 500 units per index, so slot 2 sits at
		/// (1000, -1000, 0) relative to the manager.
		/// </summary>
		Vector3 basePosition = new Vector3(0, -1000, 0);

		public bool IsShow { get { return isShow; } }
		public bool IsCombine { get { return isCombine; } }
		/// <summary>
		/// Init runs until a camera exists; every call also reactivates the camera, undoing Clear,
		/// and returns false only when no camera exists after Init.
		/// </summary>
		public bool IsReady(int idx)
		{
			if(!isReady) Init(idx);
			if(_camera) _camera.gameObject.SetActive(true);
			else return false;
			isReady = true;
			return isReady;
		}
		public Camera Camera { get { return _camera; } }

		private void Init(int idx)
		{
			if( !_camera )
			{
				GameObject go = new GameObject("Camera_" + idx);
				go.layer = (int)EObjLayer.Everything;
				go.transform.parent = Singleton.transform;
				go.transform.localPosition = basePosition + new Vector3(idx * 500, 0, 0);
				_camera = go.AddMissingComponent<Camera>();
				_camera.clearFlags = CameraClearFlags.SolidColor;
				// A fully transparent black clear colour leaves zero alpha wherever the model does
				// not cover the texture.
				_camera.backgroundColor = new Color32((byte)0, (byte)0, (byte)0, (byte)0);
				_camera.fieldOfView = 10;
				_camera.nearClipPlane = .01f;
				_camera.farClipPlane = 100;
			}

			if(!_renderTexture)
			{
				_renderTexture = new RenderTexture(512, 512, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
				_renderTexture.antiAliasing = 1;
				_renderTexture.depth = 24;
				_renderTexture.wrapMode = TextureWrapMode.Clamp;
				_renderTexture.filterMode = FilterMode.Bilinear;
			}
			else
			{
				_renderTexture.Release();
			}
			_camera.targetTexture = _renderTexture;
		}

		public RenderTexture RenderTexture { get { return _renderTexture; } }
		/// <summary>
		/// Created on first access and parented to the camera when one exists, at its local origin;
		/// SetEffect later overrides the local position, rotation and scale.
		/// </summary>
		public ModelController Model { 
			get
			{
				if(_model) return _model;
				GameObject go = new GameObject("ShowModel");
				if(_camera)
				{
					go.transform.parent = _camera.transform;
				}
				_model = go.AddMissingComponent<ModelController>();
				_model.transform.localPosition = Vector3.zero;
				_model.transform.localRotation = Quaternion.identity;
				return _model;
			} 
		}

		/// <summary>
		/// True when nothing has been shown yet or when any of the ten mesh and material fields
		/// differs from the appearance saved by Complete. Weapon and enhance level are not
		/// compared, so a change in only those reuses the model.
		/// </summary>
		public bool CheckChangeModel(Appearance appearance)
		{
			if(_appearance == null) return true;
			return !(_appearance.bodyMesh == appearance.bodyMesh &&
				_appearance.bodyMaterial == appearance.bodyMaterial &&
				_appearance.faceMesh == appearance.faceMesh &&
				_appearance.faceMaterial == appearance.faceMaterial &&
				_appearance.hairMesh == appearance.hairMesh &&
				_appearance.hairMaterial == appearance.hairMaterial &&
				_appearance.mainHandMesh == appearance.mainHandMesh &&
				_appearance.mainHandMaterial == appearance.mainHandMaterial &&
				_appearance.offHandMesh == appearance.offHandMesh &&
				_appearance.offHandMaterial == appearance.offHandMaterial);
		}

		public void StartCombine()
		{
			isCombine = true;
		}

		public void Complete(Appearance appearance)
		{
			isShow = true;
			isCombine = false;
			_appearance = appearance.Clone() as Appearance;
		}

		public void Clear()
		{
			isShow = false;
			// Hides the slot by deactivating its camera; the model and texture are kept for reuse.
			_camera.gameObject.SetActive(false);
		}
	}

	private static RenderTextureManager s_RdTexMgr = null;
	public static RenderTextureManager Singleton
	{
		// First access adds the manager and fills all four slots, so every static method that goes
		// through this property finds them created.
		get	
		{
			if(s_RdTexMgr == null) 
			{
				s_RdTexMgr = ResourceManagement.ManagerObject.AddManager<RenderTextureManager>();
				for(int i = 0; i < s_RdTexMgr.ShowInfoAy.Length; i++)
				{
					s_RdTexMgr.ShowInfoAy[i] = new RdTexInfo();
				}
			}
			return s_RdTexMgr;
		}
	}
	
	private RdTexInfo[] ShowInfoAy = new RdTexInfo[4];
	
	/// <summary>
	/// A request that arrives while its slot is rebuilding is stored here; a newer one replaces it,
	/// so only the latest is replayed.
	/// </summary>
	class RdChangeInfo
	{
		public bool isChange = false;
		private Transform tempTransform = null;
		private Appearance tempAppearance = null;
		private UITexture tempTexture = null;

		public RdChangeInfo()
		{
			isChange = false;
			tempTransform = null;
			tempAppearance = null;
			tempTexture = null;
		}

		public RdChangeInfo(Transform showTransform, Appearance showAppearance, UITexture showTexture)
		{
			isChange = true;
			tempTransform = showTransform;
			tempAppearance = showAppearance;
			tempTexture = showTexture;
		}

		public void Clear()
		{
			isChange = false;
			tempTransform = null;
			tempAppearance = null;
			tempTexture = null;
		}

		public void Change(int idx)
		{
			CoroutineMgr.StartCoroutineEx(ShowModel(idx, tempTransform, tempAppearance, tempTexture));
			Clear();
		}
	}

	private RdChangeInfo[] ChangeInfoAy = new RdChangeInfo[4];

	/// <summary>
	/// Switches the UITexture to the premultiplied shader when it uses another one, then makes it
	/// display the slot's render texture.
	/// </summary>
	private static void SetTexture(RdTexInfo info, Appearance showAppearance, UITexture showTexture)
	{
		if(showTexture)
		{
			if(showTexture.shader.name != "Unlit/Premultiplied Colored")
			{
				Shader sh = Shader.Find("Unlit/Premultiplied Colored");
				showTexture.shader = sh;
			}
			showTexture.mainTexture = info.RenderTexture;
		}
	}
	
	private static void SetEffect(RdTexInfo info, Transform showTransform, Appearance showAppearance)
	{
		if(info.Model)
		{
			if(info.Model.bone_MainHandWeapon)
			{
				// Children whose names contain PARTICLE are removed from the three weapon and hand
				// bones before the new enhance effect is played.
				for(int i = info.Model.bone_MainHandWeapon.childCount - 1; i >= 0; i--)
				{
					if(info.Model.bone_MainHandWeapon.GetChild(i).name.Contains("PARTICLE"))
					{
						GameObject.Destroy(info.Model.bone_MainHandWeapon.GetChild(i).gameObject);
					}
				}
			}
			
			if(info.Model.bone_RightHand)
			{
				for(int i = info.Model.bone_RightHand.childCount - 1; i >= 0; i--)
				{
					if(info.Model.bone_RightHand.GetChild(i).name.Contains("PARTICLE"))
					{
						GameObject.Destroy(info.Model.bone_RightHand.GetChild(i).gameObject);
					}
				}
			}
			
			if(info.Model.bone_LeftHand)
			{
				for(int i = info.Model.bone_LeftHand.childCount - 1; i >= 0; i--)
				{
					if(info.Model.bone_LeftHand.GetChild(i).name.Contains("PARTICLE"))
					{
						GameObject.Destroy(info.Model.bone_LeftHand.GetChild(i).gameObject);
					}
				}
			}
			
			// An effect plays only when the data has an entry for the enhance level. Fists get one
			// on each hand, the other listed weapons get one on the main-hand weapon bone, and any
			// other weapon gets none.
			if(Data.Inst.enhanceEffectData != null && Data.Inst.enhanceEffectData.ContainsKey(showAppearance.enhanceLevel))
			{
				switch(showAppearance.weapon)
				{
				case EWeapon.Knife: 
					Effect.Play(Data.Inst.enhanceEffectData[showAppearance.enhanceLevel].knifeParticleId, true, 0, info.Model.bone_MainHandWeapon, Vector3.zero);
					break;
				case EWeapon.Sword: 
					Effect.Play(Data.Inst.enhanceEffectData[showAppearance.enhanceLevel].swordParticleId, true, 0, info.Model.bone_MainHandWeapon, Vector3.zero); 
					break;
				case EWeapon.Fist: 
					Effect.Play(Data.Inst.enhanceEffectData[showAppearance.enhanceLevel].fistParticleId, true, 0, info.Model.bone_RightHand, Vector3.zero);
					Effect.Play(Data.Inst.enhanceEffectData[showAppearance.enhanceLevel].fistParticleId, true, 0, info.Model.bone_LeftHand, Vector3.zero);
					break;
				case EWeapon.Stick:
					Effect.Play(Data.Inst.enhanceEffectData[showAppearance.enhanceLevel].stickParticleId, true, 0, info.Model.bone_MainHandWeapon, Vector3.zero);
					break;
				}
			}

			info.Model.transform.localPosition = showTransform.localPosition;
			info.Model.transform.localRotation = showTransform.localRotation;
			info.Model.transform.localScale = showTransform.localScale;
		}
	}

	public static IEnumerator ShowModel(int idx, Transform showTransform, Appearance showAppearance, UITexture showTexture)
	{
		// Any null argument or an index outside ShowInfoAy ends the coroutine without doing
		// anything.
		if(showTransform == null || showAppearance == null || showTexture == null || !Function.CheckAyIdx(Singleton.ShowInfoAy, idx)) yield break;
		RdTexInfo info = Singleton.ShowInfoAy[idx];
		if(info.IsReady(idx))
		{
			// When the look is unchanged and no rebuild is running, the model is reused and only
			// the texture, effects and placement are refreshed.
			if(!info.IsCombine && !info.CheckChangeModel(showAppearance))
			{
				SetTexture(info, showAppearance, showTexture);
				SetEffect(info, showTransform, showAppearance);
				info.Complete(showAppearance);
				yield break;
			}
			else
			{
				if(info.IsCombine)
				{
					// Example: request A starts a rebuild, and B and then C arrive while it runs;
					// C overwrites B here and is replayed once A completes.
					Singleton.ChangeInfoAy[idx] = new RdChangeInfo(showTransform, showAppearance, showTexture);
				}
				else
				{
					info.StartCombine();
					// The UITexture stays hidden while UpdateBody rebuilds the model and is shown
					// again only if the model exists afterwards.
					showTexture.gameObject.SetActive(false);
					yield return CoroutineMgr.StartCoroutineEx(info.Model.UpdateBody(info.Model.transform, showAppearance, true, true, true)).coroutine;
					SetTexture(info, showAppearance, showTexture);
					SetEffect(info, showTransform, showAppearance);
					if(info.Model)
					{
						showTexture.gameObject.SetActive(true);
					}
					info.Complete(showAppearance);
					
					// Complete has already cleared IsCombine, so the replayed request is handled
					// as a fresh one rather than queued again.
					if(Singleton.ChangeInfoAy[idx] != null && Singleton.ChangeInfoAy[idx].isChange)
					{
						Singleton.ChangeInfoAy[idx].Change(idx);
					}
				}
			}
		}
	}
	
	public static void ShowEffect(int idx, ushort effectID)
	{
		// These calls act only on a slot that has completed a ShowModel and has not been hidden
		// since.
		if( !Function.CheckAyIdx(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow )
			return;

		Effect.Play(effectID, false, 0, Singleton.ShowInfoAy[idx].Model.transform);
	}
	
	public static void PlayAttack(int idx, byte attackID)
	{
		if( !Function.CheckAyIdx(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow )
			return;
			
		Singleton.ShowInfoAy[idx].Model.Attack(attackID);
	}
	
	public static void PlayRun(int idx)
	{
		if( !Function.CheckAyIdx(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow )
			return;
			
		Singleton.ShowInfoAy[idx].Model.Speed = 10f;
	}
	
	public static void HideModel(int idx)
	{
		if( !Function.CheckAyIdx(Singleton.ShowInfoAy, idx) )
			return;

		if( Singleton.ShowInfoAy[idx].IsShow )
		{
			Singleton.ShowInfoAy[idx].Clear();
		}
	}
	
	public static void ClearAll()
	{
		for(int i = 0; i < Singleton.ShowInfoAy.Length; i++)
		{
			HideModel(i);
		}
	}
}
