// Stands in for the Unity engine: the legacy particle components (ParticleEmitter, ParticleAnimator, Particle),
// the skinned mesh renderer and SkeletonBone as plain state; nothing is emitted, skinned or drawn.
using System;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public bool useWorldSpace { get; set; } = true;
		public bool enabled { get; set; } = true;
		public int particleCount { get { return particles.Length; } }
		public Particle[] particles { get; set; } = new Particle[0];

		public void ClearParticles() { particles = new Particle[0]; }
		public void Emit() { }
		public void Emit(int count) { }
	}

	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor { get; set; } = true;
		public Vector3 worldRotationAxis { get; set; }
		public Vector3 localRotationAxis { get; set; }
		public float sizeGrow { get; set; }
		public Vector3 rndForce { get; set; }
		public Vector3 force { get; set; }
		public float damping { get; set; } = 1f;
		public bool autodestruct { get; set; }
		public Color[] colorAnimation { get; set; } = new Color[5];
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }

		public void BakeMesh(Mesh mesh)
		{
			if (sharedMesh == null || mesh == null) return;
			mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
			mesh.normals = (Vector3[])sharedMesh.normals.Clone();
			mesh.uv = (Vector2[])sharedMesh.uv.Clone();
			mesh.triangles = (int[])sharedMesh.triangles.Clone();
		}
	}

	public struct SkeletonBone
	{
		public string name;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
		public int transformModified;
	}
}
