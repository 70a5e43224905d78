// Stands in for the Unity engine: the legacy particle components (ParticleEmitter, ParticleAnimator, Particle),
// the skinned mesh renderer and SkeletonBone as plain state; nothing is emitted, skinned or drawn.
using System;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public Particle[] particles { get; set; } = new Particle[0];
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow { get; set; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public Bounds localBounds { get; set; }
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
