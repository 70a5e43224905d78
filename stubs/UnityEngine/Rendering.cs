// Stands in for the Unity engine: renderers, meshes, cameras and render textures as plain state that the code sets
// and reads back. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		internal Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		// As the engine does, reading material makes the renderer's own copy of its first material.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) return null;
				Material m = m_Materials[0];
				if (m != null && !m.m_RendererInstance)
				{
					m = new Material(m);
					m.m_Name = m_Materials[0].name + " (Instance)";
					m.m_RendererInstance = true;
					m_Materials[0] = m;
				}
				return m;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Material m = m_Materials[i];
					if (m != null && !m.m_RendererInstance)
					{
						m = new Material(m);
						m.m_Name = m_Materials[i].name + " (Instance)";
						m.m_RendererInstance = true;
						m_Materials[i] = m;
					}
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Mesh() { }

		/// <summary>
		/// Arrays are kept and returned as the same references here, so editing a returned array
		/// edits the mesh; Unity's mesh properties copy them.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		/// <summary>
		/// Only changes when set here; in Unity, assigning triangles recalculates it.
		/// </summary>
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; } = 1;

		/// <summary>
		/// Tangents, uv2 and boneWeights survive this stub's Clear; Unity's Clear removes all
		/// vertex data.
		/// </summary>
		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public struct BoneWeight
	{
		public float weight0, weight1, weight2, weight3;
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	// A camera: the frustum's state; ScreenPointToRay and WorldToScreenPoint work it out on a full-screen view
	// (orthographic or perspective). The main camera is the live, enabled camera tagged MainCamera.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in Scene.FindObjects(typeof(Camera), true))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>
		/// The setter ignores its value here, so aspect always follows Screen; Unity keeps a set
		/// aspect until ResetAspect is called.
		/// </summary>
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } set { } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float vx = Screen.width == 0 ? 0f : position.x / Screen.width, vy = Screen.height == 0 ? 0f : position.y / Screen.height;
			Matrix4x4 inv = ViewProjection().inverse;
			Vector3 nearP = inv.MultiplyPoint(new Vector3(vx * 2f - 1f, vy * 2f - 1f, -1f));
			Vector3 farP = inv.MultiplyPoint(new Vector3(vx * 2f - 1f, vy * 2f - 1f, 1f));
			return new Ray(nearP, farP - nearP);
		}

		// The screen point in pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = ViewProjection().MultiplyPoint(position);
			return new Vector3((v.x + 1f) * 0.5f * Screen.width, (v.y + 1f) * 0.5f * Screen.height, transform.InverseTransformPoint(position).z);
		}

		Matrix4x4 ViewProjection()
		{
			Matrix4x4 view = Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix;
			Matrix4x4 projection = orthographic
				? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
				: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			return projection * view;
		}

		public void Render() { }
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7
	}

	public enum RenderTextureReadWrite
	{
		Default = 0
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// The format is dropped here; Unity's texture keeps it as its format property.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

		public int depth { get; set; }
		public int antiAliasing { get; set; } = 1;

		public void Release() { }
	}
}
