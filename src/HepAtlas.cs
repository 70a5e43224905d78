/*
 * Renders a character texture atlas from up to five overlays: body, face, hair, right weapon and
 * left weapon. CombineAtlas fills a pooled set of overlay elements and scales each slot's
 * rectangle from the layout size (texW × texH) to the size of the target RenderTexture. It takes
 * one quad per present overlay from a GameObject pool, waits one frame, has the camera render them
 * into the atlas, then returns the quads and elements to their pools. Awake publishes the instance
 * through the static current and keeps it across scene loads. Start calls Init to create both
 * pools, which CombineAtlas relies on.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using UnityEngine;

public class HepAtlas : MonoBehaviourEx
{
	/// <summary>
	/// Holds the layout size plus, for each slot, its overlay, its rectangle in layout pixels and
	/// its tint colour; both colours default to opaque white.
	/// </summary>
	public class CombineParams
	{
		public int texW;
		public int texH;

		public ModelOverlay body;
		public ModelOverlay face;
		public ModelOverlay hair;
		public ModelOverlay weaponR;
		public ModelOverlay weaponL;

		public Rect rcBODY;
		public Rect rcFACE;
		public Rect rcHAIR;
		public Rect rcWP_R;
		public Rect rcWP_L;

		public Color haircolor = new Color(1f, 1f, 1f, 1f);
		public Color bodycolor = new Color(1f, 1f, 1f, 1f);

		/// <summary>
		/// Copies the layout size, and the atlasRect of each slot that is present, from the
		/// mesh-side parameters. Rectangles of absent slots keep their previous values, and the
		/// overlays and colours are not set here.
		/// </summary>
		public void SetInfo(HepCombine.CombineParams pams)
		{
			this.texW = pams.texW;
			this.texH = pams.texH;
			if (pams.body)
			{
				this.rcBODY = pams.body.atlasRect;
			}
			if (pams.face)
			{
				this.rcFACE = pams.face.atlasRect;
			}
			if (pams.hair)
			{
				this.rcHAIR = pams.hair.atlasRect;
			}
			if (pams.weaponR)
			{
				this.rcWP_R = pams.weaponR.atlasRect;
			}
			if (pams.weaponL)
			{
				this.rcWP_L = pams.weaponL.atlasRect;
			}
		}
	}

	/// <summary>
	/// Always holds five elements whose index and tagID equal the slot number CombineAtlas uses: 0
	/// body, 1 face, 2 hair, 3 right weapon, 4 left weapon.
	/// </summary>
	public class OverlayElms
	{
		public UMAUtility.OverlayElement[] Elms;

		public OverlayElms()
		{
			this.Elms = new UMAUtility.OverlayElement[5];
			for (int i = 0; i < 5; i++)
			{
				this.Elms[i] = new UMAUtility.OverlayElement();
				this.Elms[i].tagID = i;
			}
		}

		/// <summary>
		/// Resets every element so the pooled instance can be handed out again.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < 5; i++)
			{
				this.Elms[i].Clear();
			}
		}
	}

	private const int texture_num = 5;

	private const int elm_pool_size = 32;

	public static HepAtlas current;

	private static Material s_mat;

	public Camera myCamera;

	public Transform textureModule;

	private ResourceManagement.GameObjectPool modPool;

	private ResourceManagement.ObjectPool<HepAtlas.OverlayElms> ovElmPool;

	/// <summary>
	/// Creates the shared material from the shader only once, then returns a fresh instance of it
	/// on every read, so no two callers share one material.
	/// </summary>
	public static Material packMaterial
	{
		get
		{
			if (s_mat == null)
			{
				Shader shader = Shader.Find("UMAUtility/AtlasShaderNew");
				s_mat = new Material(shader);
			}
			UnityEngine.Object original = UnityEngine.Object.Instantiate(s_mat);
			return original as Material;
		}
	}

	public void Init()
	{
		// Pooled modules are copies of textureModule placed at z = 3, in front of myCamera's
		// render.
		this.modPool = new ResourceManagement.GameObjectPool(this.textureModule.gameObject, new Vector3(0f, 0f, 3f), Quaternion.identity);
		this.ovElmPool = new ResourceManagement.ObjectPool<OverlayElms>(32, 32, null, null);
	}

	private void Awake()
	{
		HepAtlas.current = this;
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
	}

	private void Start()
	{
		this.Init();
	}

	/// <summary>
	/// Entry i of atDef.ovDefs drives textureModuleList[i], so the list needs at least ovDefs.Count
	/// transforms.
	/// </summary>
	public static void PackTexture(UMAUtility.AtlasDefinition atDef, int textureType, Camera renderCamera, Transform[] textureModuleList, RenderTexture destinationTexture)
	{
		for (int i = 0; i < atDef.ovDefs.Count; i++)
		{
			UMAUtility.OverlayDefinition overlayDefinition = atDef.ovDefs[i];
			Transform transform = textureModuleList[i];
			UMAUtility.OverlayElement source = overlayDefinition.source;
			if (textureType == 0)
			{
				// Quad geometry is set only for texture type 0. Example: a region (0, 256, 128,
				// 256) with crop resolution 512×512 gives scale 128×256 and position (0 + (128 −
				// 512)·0.5, 256 + (256 − 512)·0.5) = (−192, 128), which centres the quad on its
				// region with the crop area centred on the camera.
				transform.localScale = new Vector3(overlayDefinition.atlasRegion.width, overlayDefinition.atlasRegion.height, 1f);
				transform.localPosition = new Vector3(overlayDefinition.atlasRegion.xMin + (overlayDefinition.atlasRegion.width - atDef.cropResolution.x) * 0.5f, overlayDefinition.atlasRegion.yMin + (overlayDefinition.atlasRegion.height - atDef.cropResolution.y) * 0.5f, 3f);
			}
			// Point filtering on the selected texture and on texture 0 (also bound as _ExtraTex)
			// keeps the render from blurring across texels.
			if (source.textureList[textureType])
			{
				source.textureList[textureType].filterMode = FilterMode.Point;
				source.textureList[0].filterMode = FilterMode.Point;
			}
			Material sharedMaterial = transform.renderer.sharedMaterial;
			sharedMaterial.SetColor("_TexUV_ST", source.TexUV_ST);
			sharedMaterial.SetTexture("_MainTex", source.textureList[textureType]);
			sharedMaterial.SetTexture("_ExtraTex", source.textureList[0]);
			sharedMaterial.SetColor("_Color", source.GetMultiplier(textureType));
			sharedMaterial.SetColor("_AdditiveColor", source.GetAdditive(textureType));
			transform.gameObject.SetActive(true);
		}
		destinationTexture.filterMode = FilterMode.Point;
		// The camera's own target is saved and put back, so only this single Render call draws
		// into the atlas.
		RenderTexture targetTexture = renderCamera.targetTexture;
		renderCamera.targetTexture = destinationTexture;
		renderCamera.Render();
		renderCamera.targetTexture = targetTexture;
		for (int j = 0; j < atDef.ovDefs.Count; j++)
		{
			textureModuleList[j].gameObject.SetActive(false);
		}
		// After rendering, the atlas switches to bilinear clamp filtering for normal sampling.
		destinationTexture.filterMode = FilterMode.Bilinear;
		destinationTexture.wrapMode = TextureWrapMode.Clamp;
	}

	public IEnumerator CombineAtlas(RenderTexture atlas, HepAtlas.CombineParams pams)
	{
		HepAtlas.OverlayElms ovElm = this.ovElmPool.New();
		UMAUtility.OverlayElement[] ovElms = ovElm.Elms;
		Rect[] atlasRegion = new Rect[5];
		ModelOverlay mov = pams.body;
		// Only the body and hair receive tint colours; the hair colour is applied only when the
		// hair has at least one overlay texture.
		if (mov != null)
		{
			ovElms[0].textureList = new Texture2D[1];
			ovElms[0].textureList[0] = (mov.basetexture as Texture2D);
			ovElms[0].color = pams.bodycolor;
			atlasRegion[0] = pams.rcBODY;
		}
		mov = pams.face;
		if (mov != null)
		{
			ovElms[1].textureList = new Texture2D[1];
			ovElms[1].textureList[0] = (mov.basetexture as Texture2D);
			atlasRegion[1] = pams.rcFACE;
		}
		mov = pams.hair;
		if (mov != null)
		{
			ovElms[2].textureList = new Texture2D[1 + mov.ovtexture.Length];
			ovElms[2].textureList[0] = (mov.basetexture as Texture2D);
			if (mov.ovtexture.Length > 0)
			{
				ovElms[2].textureList[1] = (mov.ovtexture[0] as Texture2D);
				ovElms[2].color = pams.haircolor;
			}
			atlasRegion[2] = pams.rcHAIR;
		}
		mov = pams.weaponR;
		if (mov != null)
		{
			ovElms[3].textureList = new Texture2D[1];
			ovElms[3].textureList[0] = (mov.basetexture as Texture2D);
			atlasRegion[3] = pams.rcWP_R;
		}
		mov = pams.weaponL;
		if (mov != null)
		{
			ovElms[4].textureList = new Texture2D[1];
			ovElms[4].textureList[0] = (mov.basetexture as Texture2D);
			atlasRegion[4] = pams.rcWP_L;
		}
		UMAUtility.AtlasDefinition atDef = new UMAUtility.AtlasDefinition(atlas.width, atlas.height);
		atDef.texCount = ovElms[0].TextureCount;
		// Layout rectangles are scaled to atlas pixels. Example: a 768×512 layout rendered into a
		// 384×256 atlas gives scale 0.5, so a region (512, 0, 128, 256) becomes x 256..320 and y
		// 0..128.
		float resXScale = (float)atlas.width / (float)pams.texW;
		float resYScale = (float)atlas.height / (float)pams.texH;
		atDef.resolutionXScale = resXScale;
		atDef.resolutionYScale = resYScale;
		for (int i = 0; i < ovElms.Length; i++)
		{
			// Slots without a texture list are skipped, so ovDefs keeps slot order with the gaps
			// removed.
			if (ovElms[i].textureList != null)
			{
				UMAUtility.OverlayDefinition overlayDefinition = new UMAUtility.OverlayDefinition();
				overlayDefinition.source = ovElms[i];
				overlayDefinition.atlasRegion.xMin = resXScale * atlasRegion[i].xMin;
				overlayDefinition.atlasRegion.xMax = resXScale * atlasRegion[i].xMax;
				overlayDefinition.atlasRegion.yMin = resYScale * atlasRegion[i].yMin;
				overlayDefinition.atlasRegion.yMax = resYScale * atlasRegion[i].yMax;
				atDef.ovDefs.Add(overlayDefinition);
			}
		}
		int moduleCount = atDef.ovDefs.Count;
		Transform[] textureModuleList = new Transform[moduleCount];
		for (int i = 0; i < moduleCount; i++)
		{
			GameObject tmpobj = this.modPool.New();
			// A material is assigned only when the pooled object has none, so reused objects keep
			// the material from earlier runs.
			if (tmpobj.renderer.sharedMaterial == null)
			{
				tmpobj.renderer.sharedMaterial = UMAUtility.AtlasGenerator.packMaterial;
			}
			tmpobj.transform.parent = base.transform;
			tmpobj.SetActive(false);
			textureModuleList[i] = tmpobj.transform;
		}
		// Rendering is deferred to the next frame after the modules are taken from the pool.
		yield return null;
		// An orthographic size of half the crop height makes the camera's vertical view span
		// exactly the crop area.
		this.myCamera.orthographicSize = atDef.cropResolution.y * 0.5f;
		UMAUtility.AtlasGenerator.PackTexture(atDef, 0, this.myCamera, textureModuleList, atlas);
		for (int i = 0; i < moduleCount; i++)
		{
			GameObject tmpobj = textureModuleList[i].gameObject;
			Material mat = tmpobj.renderer.sharedMaterial;
			// Texture references are cleared before the module goes back to the pool, so pooled
			// materials don't keep the overlay textures.
			mat.SetTexture("_MainTex", null);
			mat.SetTexture("_ExtraTex", null);
			this.modPool.Store(tmpobj);
		}
		ovElm.Clear();
		this.ovElmPool.Store(ovElm);
		yield break;
	}
}
