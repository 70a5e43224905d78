/*
 * Draws each particle of the legacy ParticleEmitter, up to a cap, as a copy of particleMesh inside
 * one combined mesh held by the MeshFilter. Each copy sits at the particle's position in this
 * object's local space, is scaled by the particle's size and is spun about one axis. SetupSystem
 * runs from OnEnable, and again from Update whenever the source mesh or the emitter's energy or
 * emission settings change; it picks the cap, sizes every array for it and writes UVs, colors and
 * triangles once. Each Update then rewrites only positions, and optionally normals and tangents,
 * and sets hand-computed bounds. OnDisable destroys the combined mesh.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleAnimator))]
[RequireComponent(typeof(ParticleEmitter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

[ExecuteInEditMode]
[AddComponentMenu("Particles/Mesh Particle Renderer")]
public class MeshParticleRenderer : MonoBehaviourEx
{
	private MeshFilter filt;
	private ParticleEmitter emit;
	private ParticleAnimator particleAnim;
	private Transform xForm;
	public Mesh particleMesh;
	public bool calcNormalsAndTans;
	//Cached between frames:	
	Vector3[] verts;
	Color[] cols;
	Vector3[] norms;
	Vector4[] tans;
	/// <summary>
	/// Copies of particleMesh's arrays; every loop over the combined arrays strides by these
	/// lengths.
	/// </summary>
	Vector3[] meshVerts;
	Vector3[] meshNorms;
	Vector4[] meshTans;
	/// <summary>
	/// World-to-local matrix, refreshed only when position, rotation or lossy scale changes;
	/// previousScale starts at zero, so the first Update with a nonzero scale fills it.
	/// </summary>
	Matrix4x4 transformMatrix;
	Mesh previousParticleMesh;
	/// <summary>
	/// Emitter settings as of the last SetupSystem; Update compares them with the live values to
	/// decide on a rebuild.
	/// </summary>
	float emitMinEnergy;
	float emitMaxEnergy;
	float emitMinEmission;
	float emitMaxEmission;
	//Threaded debouncing
	Mesh threadMesh;
	Particle[] threadParts;
	int threadNumParts;
	/// <summary>
	/// Particle count drawn last frame, used to collapse the vertices of particles that have since
	/// gone.
	/// </summary>
	int prevNumParticles;
	int maxParticles;
	/// <summary>
	/// Half the diagonal of particleMesh's axis-aligned box, used to pad the per-frame bounds.
	/// </summary>
	float meshRadius;
	/// <summary>
	/// Degrees added to every particle's rotation when drawn; threadParts is never written back to
	/// the emitter, so the spin comes from this value growing each frame.
	/// </summary>
	float PRotate;
	/// <summary>
	/// Only the first positive component, checked in x, y, z order, is used: it gives both the
	/// degrees added per frame and the axis. For (0, 2, 5), y wins, so rotation grows by 2 per
	/// frame about Vector3.up.
	/// </summary>
	public Vector3 rotateAroundAxis = Vector3.one.normalized;
	Bounds roughBounds = new Bounds(Vector3.zero, Vector3.one);
	Vector3 previousPosition = Vector3.zero;
	Quaternion previousRotation = Quaternion.identity;
	Vector3 previousScale = Vector3.zero;
	Vector3 rotationAxis = Vector3.forward;
	void OnEnable()
	{
		xForm = transform;
		emit = GetComponent<ParticleEmitter>();
		particleAnim = GetComponent<ParticleAnimator>();
		filt = GetComponent<MeshFilter>();
		filt.sharedMesh = new Mesh();
		previousParticleMesh = null;
		
		SetupSystem();
	}
	
	void OnDisable()
	{
		CleanUpMesh();
	}
	
	void Awake() { }
	
	void Start() { }
	
	void Update()
	{
		// SetupSystem refreshes these snapshots, so one change causes exactly one rebuild.
		if (previousParticleMesh != particleMesh || emitMinEnergy != emit.minEnergy || emitMaxEnergy != emit.maxEnergy || emitMinEmission != emit.minEmission || emitMaxEmission != emit.maxEmission)
		{
			SetupSystem();
		}
		
		// threadMesh is only assigned once a SetupSystem run gets past the null-mesh check.
		if (!emit || !threadMesh || !filt || !particleMesh) return;
		if (previousPosition != xForm.position || previousRotation != xForm.rotation || previousScale != xForm.lossyScale)
		{
			previousPosition = xForm.position;
			previousRotation = xForm.rotation;
			previousScale = xForm.lossyScale;
			transformMatrix = xForm.worldToLocalMatrix;
		}
		// Must follow the matrix refresh, because UpdateMeshParticles maps positions through
		// transformMatrix.
		UpdateMeshParticles();
		
		// UVs, colors and triangles from SetupSystem stay valid because the array lengths are
		// unchanged between rebuilds.
		threadMesh.vertices = verts;
		
		if (calcNormalsAndTans)
		{
			threadMesh.normals = norms;
			threadMesh.tangents = tans;
		}
		
		prevNumParticles = threadNumParts;
		// Bounds are set by hand rather than recomputed from every vertex.
		threadMesh.bounds = roughBounds;
	}
	
	void UpdateMeshParticles()
	{
		float minx = Mathf.Infinity;
		float miny = Mathf.Infinity;
		float minz = Mathf.Infinity;
		float maxx = Mathf.NegativeInfinity;
		float maxy = Mathf.NegativeInfinity;
		float maxz = Mathf.NegativeInfinity;
		Vector3 nullPos = Vector3.zero;
		Vector3 offsetPos = Vector3.one;
		Vector3 vecPos = nullPos;
		Vector4 vec4 = Vector4.zero;
		threadParts = emit.particles;
		// With 300 particles and a cap of 250, only the first 250 are drawn.
		threadNumParts = Mathf.Min(threadParts.Length, maxParticles);
		int i = 0;
		for (i = 0; i < threadNumParts; i++)
		{
			//Verts
			Particle curPart = threadParts[i];
			
			Vector3 tempPartPos = curPart.position;
			float size = curPart.size;
			tempPartPos = transformMatrix.MultiplyPoint3x4(tempPartPos);
			
			//Max Mins
			if (tempPartPos.x > maxx)
				maxx = tempPartPos.x;
			if (tempPartPos.x < minx)
				minx = tempPartPos.x;
			if (tempPartPos.y > maxy)
				maxy = tempPartPos.y;
			if (tempPartPos.y < miny)
				miny = tempPartPos.y;
			if (tempPartPos.z > maxz)
				maxz = tempPartPos.z;
			if (tempPartPos.z < minz)
				minz = tempPartPos.z;
			
			curPart.rotation += PRotate;
			Quaternion partRot = Quaternion.AngleAxis(curPart.rotation, rotationAxis);
			// Each copy's vertices are scaled uniformly by size, rotated, then moved to the
			// particle's position.
			Matrix4x4 dstlMatrix4x4 = Matrix4x4.TRS(tempPartPos, partRot, new Vector3(size, size, size));
			
			//Normals and tangents
			Matrix4x4 rotMatrix4x4 = new Matrix4x4();
			if (calcNormalsAndTans)
			{
				// Rotation only, with unit scale and no translation, so normals and tangents keep
				// their length.
				rotMatrix4x4 = Matrix4x4.TRS(nullPos, partRot, offsetPos);
			}
			
			//Vertices
			for (int j = 0; j < meshVerts.Length; j++)
			{
				Vector3 actualPos = dstlMatrix4x4.MultiplyPoint3x4(meshVerts[j]);
				// Copy i fills slots i*meshVerts.Length onward; with a 24-vertex mesh, particle 3
				// writes slots 72 to 95.
				verts[j + (i * meshVerts.Length)] = actualPos;
			}
			
			//Update normals and tangents
			if (calcNormalsAndTans && curPart.rotation != 0)
			{
				for (int j = 0; j < meshNorms.Length; j++)
				{
					Vector3 normVec = rotMatrix4x4.MultiplyPoint3x4(meshNorms[j]);
					norms[j + (i * meshNorms.Length)] = normVec;
				}
				for (int j = 0; j < meshTans.Length; j++)
				{
					vecPos.x = meshTans[j].x;
					vecPos.y = meshTans[j].y;
					vecPos.z = meshTans[j].z;
					Vector3 actualTanPos = rotMatrix4x4.MultiplyPoint3x4(vecPos);
					vec4.x = actualTanPos.x;
					vec4.y = actualTanPos.y;
					vec4.z = actualTanPos.z;
					// The source w is kept, since it holds the bitangent sign rather than a
					// direction.
					vec4.w = meshTans[j].w;
					tans[j + (i * meshTans.Length)] = vec4;
				}
			}
		}
		// Slots left free since last frame are moved to the origin so their triangles collapse to
		// nothing. Going from 10 to 7 particles with a 4-vertex mesh zeroes slots 28 to 39.
		if (i < prevNumParticles)
		{
			for (int j = i * meshVerts.Length; j < prevNumParticles * meshVerts.Length; j++)
			{
				verts[j] = nullPos;
			}
			PRotate = 0f;
		}
		// With no particles, the previous frame's bounds are kept.
		if (i > 0)
		{
			//Calc rough bounds
			float maxMaxSize = emit.maxSize;
			if (particleAnim)
			{
				// sizeGrow times the longest lifetime stands for the most a particle can grow.
				maxMaxSize += particleAnim.sizeGrow * emitMaxEnergy;
			}
			// With meshRadius 0.87 and a largest size of 2, the box is padded by 1.74 on each
			// side.
			float bounder = meshRadius * maxMaxSize;
			Vector3 minBounds = new Vector3(minx - bounder, miny - bounder, minz - bounder);
			Vector3 maxBounds = new Vector3(maxx + bounder, maxy + bounder, maxz + bounder);
			Vector3 center = (maxBounds + minBounds) * 0.5f;
			roughBounds = new Bounds(center, (maxBounds - minBounds));
			
			if (rotateAroundAxis.x > 0f)
			{
				PRotate += rotateAroundAxis.x;
				rotationAxis = Vector3.left;
			}
			else if (rotateAroundAxis.y > 0f)
			{
				PRotate += rotateAroundAxis.y;
				rotationAxis = Vector3.up;
			}
			else if (rotateAroundAxis.z > 0f)
			{
				PRotate += rotateAroundAxis.z;
				rotationAxis = Vector3.forward;
			}
		}
	}
	
	void SetupSystem()
	{
		// Recorded before the null check, so a missing mesh does not trigger a rebuild every
		// frame.
		previousParticleMesh = particleMesh;
		if (particleMesh == null)
		{
			if (filt.sharedMesh != null)
			{
				CleanUpMesh();
			}
			return;
		}
		if (filt.sharedMesh == null)
		{
			filt.sharedMesh = new Mesh();
		}
		prevNumParticles = 0;
		threadNumParts = 0;
		
		//Cache mesh attributes
		meshVerts = particleMesh.vertices;
		meshNorms = particleMesh.normals;
		meshTans = particleMesh.tangents;
		Color[] meshCols = particleMesh.colors;
		Vector2[] meshUVs = particleMesh.uv;
		//Cache mesh triangles
		int[] meshTris = particleMesh.triangles;
		//Check if mesh has normals or tangents
		bool hasNorms = meshNorms.Length > 0 ? true : false;
		bool hasTans = meshTans.Length > 0 ? true : false;
		
		// Keeps the combined vertex count below the 65535 limit of 16-bit mesh indices.
		float maxVertCount = 65000f;
		int deivsor = Mathf.FloorToInt(maxVertCount / meshVerts.Length);
		// The cap is the most particles the emitter can keep alive, limited by the vertex budget.
		// With maxEnergy 3 and maxEmission 50, the cap is 150; a 24-vertex mesh allows 2708.
		maxParticles = Mathf.Min(Mathf.CeilToInt(emit.maxEnergy * emit.maxEmission), deivsor);
		if (maxParticles == deivsor)
		{
			// When the budget wins, the emitter's maxEmission is lowered to match it. With a
			// divisor of 2708 and maxEnergy 3, it becomes floor(2707/3) = 902.
			emit.maxEmission = Mathf.Floor((deivsor - 1) / emit.maxEnergy);
			if (emit.minEmission > emit.maxEmission)
			{
				emit.minEmission = emit.maxEmission;
			}
			if (emit.minEmission > emit.maxEmission)
			{
				emit.minEmission = emit.maxEmission;
			}
		}
		
		// Taken after that adjustment, so the lowered maxEmission does not trigger another
		// rebuild.
		emitMinEnergy = emit.minEnergy;
		emitMaxEnergy = emit.maxEnergy;
		emitMinEmission = emit.minEmission;
		emitMaxEmission = emit.maxEmission;
		
		//Arrays
		verts = new Vector3[meshVerts.Length * maxParticles];
		Vector2[] uvs = new Vector2[particleMesh.uv.Length * maxParticles];
		cols = new Color[particleMesh.colors.Length * maxParticles];
		norms = new Vector3[meshNorms.Length * maxParticles];
		tans = new Vector4[meshTans.Length * maxParticles];
		int[] tris = new int[meshTris.Length * maxParticles];
		
		//Calculate rough bounds
		float minx = Mathf.Infinity;
		float miny = Mathf.Infinity;
		float minz = Mathf.Infinity;
		float maxx = Mathf.NegativeInfinity;
		float maxy = Mathf.NegativeInfinity;
		float maxz = Mathf.NegativeInfinity;
		for (int i = 0; i < meshVerts.Length; i++)
		{
			//Max
			if (meshVerts[i].x > maxx)
				maxx = meshVerts[i].x;
			if (meshVerts[i].x < minx)
				minx = meshVerts[i].x;
			if (meshVerts[i].y > maxy)
				maxy = meshVerts[i].y;
			if (meshVerts[i].y < miny)
				miny = meshVerts[i].y;
			if (meshVerts[i].z > maxz)
				maxz = meshVerts[i].z;
			if (meshVerts[i].z < minz)
				minz = meshVerts[i].z;
		}
		Vector3 minBounds = new Vector3(minx, miny, minz);
		Vector3 maxBounds = new Vector3(maxx, maxy, maxz);
		// For a unit cube from -0.5 to 0.5, the diagonal is about 1.73, so meshRadius is about
		// 0.87.
		Vector3 orgin = minBounds - maxBounds;
		meshRadius = orgin.magnitude * 0.5f;
		
		//Copy values from mesh to arrays
		for (int i = 0; i < maxParticles; i++)
		{
			int index = i * meshVerts.Length;
			System.Array.Copy(meshUVs, 0, uvs, index, meshUVs.Length);
			
			if (hasNorms)
			{
				System.Array.Copy(meshNorms, 0, norms, index, meshNorms.Length);
			}
			
			if (hasTans)
			{
				System.Array.Copy(meshTans, 0, tans, index, meshTans.Length);
			}
			
			// Colors use their own stride, while UVs, normals and tangents share the vertex
			// stride.
			int colindex = i * meshCols.Length;
			System.Array.Copy(meshCols, 0, cols, colindex, meshCols.Length);
			
			int trisIndex = i * meshTris.Length;
			
			for (int j = 0; j < meshTris.Length; j++)
			{
				// Indices are shifted so each copy points at its own vertices; copy 2 of a
				// 24-vertex mesh adds 48.
				tris[j + trisIndex] = meshTris[j] + index;
			}
		}
		
		//Set mesh params
		threadMesh = filt.sharedMesh;
		// Clearing first keeps the old triangle list from pointing past the new vertex array while
		// it is assigned.
		threadMesh.Clear();
		threadMesh.vertices = verts;
		threadMesh.uv = uvs;
		threadMesh.colors = cols;
		threadMesh.normals = norms;
		threadMesh.tangents = tans;
		threadMesh.triangles = tris;
	}
	
	/// <summary>
	/// Destroys the combined mesh; OnEnable gives the filter a new empty one.
	/// </summary>
	void CleanUpMesh()
	{
		Destroy(filt.sharedMesh);
		filt.sharedMesh = null;
	}
}
