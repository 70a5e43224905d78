/*
 * Merges up to five skinned slot meshes (body, face, hair, right weapon, left weapon) into one
 * mesh with a single submesh. CombineParams.CalculateRect chooses one of four layouts from the
 * appearance, setting the layout size and each present slot's atlasRect from the atlas_region
 * table. CombineMeshes then maps each slot's UVs into that rectangle and concatenates vertices,
 * normals and triangles. It also renumbers bone indices through bonedict into a compact list,
 * collecting bind poses in first-use order. CalculateRect has to run before CombineMeshes, which
 * reads the rectangles and the layout size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HepCombine
{
	public class CombineParams
	{
		/// <summary>
		/// Row of atlas_region used for the slot rectangles, from 0 to 3.
		/// </summary>
		private byte meshKind;

		public int texW;

		public int texH;

		public ModelSlot body;

		public ModelSlot face;

		public ModelSlot hair;

		public WeaponSlot weaponR;

		public WeaponSlot weaponL;

		/// <summary>
		/// True only for bodyMaterial 2 combined with one of the six listed bodyMesh values.
		/// </summary>
		private bool IsCreatRole(Appearance appearance)
		{
			return appearance.bodyMaterial == 2 && (appearance.bodyMesh == 1002 || appearance.bodyMesh == 1003 || appearance.bodyMesh == 1004 || appearance.bodyMesh == 2002 || appearance.bodyMesh == 2003 || appearance.bodyMesh == 2004);
		}

		private void SetInfo(byte kind, int w, int h)
		{
			this.meshKind = kind;
			this.texW = w;
			this.texH = h;
		}

		/// <summary>
		/// Layout choice: on UI, a bodyMesh of 1001..2999 gives kind 0 and anything else gives kind
		/// 1, both 512×512. Otherwise, an Id below 100000000 gives kind 3 (768×512) when
		/// IsCreatRole holds, else kind 0. Failing that, a nonzero ownerId with bodyMesh outside
		/// 1001..2999 gives kind 1. Every other case gives kind 2 (256×512). With a null appearance
		/// off UI, the initial kind 0 at 512×512 stays.
		/// </summary>
		public void CalculateRect(Appearance appearance, bool onui)
		{
			this.SetInfo(0, 512, 512);
			if (onui)
			{
				if (appearance.bodyMesh > 1000 && appearance.bodyMesh < 3000)
				{
					this.SetInfo(0, 512, 512);
				}
				else
				{
					this.SetInfo(1, 512, 512);
				}
			}
			else if (appearance != null)
			{
				if (appearance.Id < 100000000u)
				{
					if (this.IsCreatRole(appearance))
					{
						this.SetInfo(3, 768, 512);
					}
					else
					{
						this.SetInfo(0, 512, 512);
					}
				}
				else if (appearance.ownerId > 0u && (appearance.bodyMesh <= 1000 || appearance.bodyMesh >= 3000))
				{
					this.SetInfo(1, 512, 512);
				}
				else
				{
					this.SetInfo(2, 256, 512);
				}
			}
			// Each present slot takes its rectangle from column slot-number of the chosen row. In
			// kind 1 the face and hair rectangles have zero size.
			if (this.body)
			{
				this.body.atlasRect = HepCombine.atlas_region[(int)this.meshKind, 0];
			}
			if (this.face)
			{
				this.face.atlasRect = HepCombine.atlas_region[(int)this.meshKind, 1];
			}
			if (this.hair)
			{
				this.hair.atlasRect = HepCombine.atlas_region[(int)this.meshKind, 2];
			}
			if (this.weaponR)
			{
				this.weaponR.atlasRect = HepCombine.atlas_region[(int)this.meshKind, 3];
			}
			if (this.weaponL)
			{
				this.weaponL.atlasRect = HepCombine.atlas_region[(int)this.meshKind, 4];
			}
		}
	}

	/// <summary>
	/// usedBones[k] is the skeleton bone that combined bone index k refers to, and the mesh's bind
	/// pose k belongs to it.
	/// </summary>
	public class CombinedMesh
	{
		public Mesh mesh;

		public int[] usedBones;

		public Bounds localBound;
	}

	/// <summary>
	/// boneInd maps a skeleton bone (which must be below 64) to its combined index plus one, with 0
	/// meaning not yet added; usedBone lists the skeleton bones in the order they were added.
	/// Example: AddBone(7) first sets boneInd[7] = 1 and returns 0, so GetBone(7) gives 0 while
	/// GetBone(3) gives −1.
	/// </summary>
	internal class bonedict
	{
		private byte[] boneInd = new byte[64];

		private List<int> usedBone = new List<int>();

		internal int GetBone(int bind)
		{
			int num = (int)this.boneInd[bind];
			int result;
			if (num > 0)
			{
				result = num - 1;
			}
			else
			{
				result = -1;
			}
			return result;
		}

		internal int AddBone(int bind)
		{
			this.usedBone.Add(bind);
			int num = this.usedBone.Count;
			// Storing count (index + 1) in a byte lets 0 mean absent; more than 255 bones could
			// not be represented, but the 64-entry array caps this first.
			this.boneInd[bind] = (byte)num;
			return num - 1;
		}

		internal int[] GetUsedBoneArray()
		{
			return this.usedBone.ToArray();
		}
	}

	/// <summary>
	/// boneIndex maps a slot mesh's local bone index to a skeleton bone index; uvmap places the
	/// slot's UVs inside its atlas rectangle.
	/// </summary>
	internal struct _SlotData
	{
		internal Mesh mesh;

		internal Bounds localBounds;

		internal UMAUtility.UVMap uvmap;

		internal int[] boneIndex;
	}

	private const int mesh_kind = 4;

	private const int mesh_num = 5;

	private const int max_bindpos = 64;

	/// <summary>
	/// Rows are layout kinds and columns are slot numbers; rectangles are in layout pixels, and row
	/// 3 is the only one extending to x = 768.
	/// </summary>
	private static Rect[,] atlas_region = new Rect[,]
	{
		{
			new Rect(0f, 0f, 256f, 256f),
			new Rect(0f, 256f, 128f, 256f),
			new Rect(128f, 256f, 128f, 256f),
			new Rect(256f, 0f, 128f, 128f),
			new Rect(256f, 256f, 128f, 128f)
		},
		{
			new Rect(0f, 0f, 256f, 512f),
			new Rect(0f, 0f, 0f, 0f),
			new Rect(0f, 0f, 0f, 0f),
			new Rect(256f, 0f, 128f, 128f),
			new Rect(256f, 256f, 128f, 128f)
		},
		{
			new Rect(0f, 0f, 128f, 256f),
			new Rect(0f, 256f, 128f, 128f),
			new Rect(0f, 384f, 128f, 128f),
			new Rect(128f, 0f, 128f, 128f),
			new Rect(128f, 256f, 128f, 128f)
		},
		{
			new Rect(0f, 0f, 512f, 512f),
			new Rect(512f, 0f, 128f, 256f),
			new Rect(512f, 256f, 128f, 256f),
			new Rect(640f, 0f, 128f, 128f),
			new Rect(640f, 256f, 128f, 128f)
		}
	};

	private static void CopyUV(UMAUtility.UVMap map, Vector2[] source, int offset, int vcnt, Vector2[] dest)
	{
		for (int i = 0; i < vcnt; i++)
		{
			dest[i + offset] = map * source[i];
		}
	}

	/// <summary>
	/// Adds add to every copied index, so a slot's triangles point at its vertices in the combined
	/// array. Example: with 100 vertices already copied, triangle (0, 1, 2) becomes (100, 101,
	/// 102).
	/// </summary>
	private static void CopyIntArrayAdd(int[] source, int sourceIndex, int[] dest, int destIndex, int count, int add)
	{
		while (count-- > 0)
		{
			dest[destIndex++] = source[sourceIndex++] + add;
		}
	}

	private static void BuildBoneWeights(BoneWeight[] source, int sourceIndex, BoneWeight[] dest, int destIndex, int count, int[] bones, Matrix4x4[] bindPoses, HepCombine.bonedict dict, List<Matrix4x4> bindPosesList)
	{
		while (count-- > 0)
		{
			HepCombine.processBoneWeight(ref source[sourceIndex++], ref dest[destIndex++], bones, bindPoses, dict, bindPosesList);
		}
	}

	private static void processBoneWeight(ref BoneWeight source, ref BoneWeight dest, int[] bones, Matrix4x4[] bindPoses, HepCombine.bonedict dict, List<Matrix4x4> bindPosesList)
	{
		dest.boneIndex0 = HepCombine.TranslateBoneIndex(source.boneIndex0, bones, bindPoses, dict, bindPosesList);
		dest.boneIndex1 = HepCombine.TranslateBoneIndex(source.boneIndex1, bones, bindPoses, dict, bindPosesList);
		dest.boneIndex2 = HepCombine.TranslateBoneIndex(source.boneIndex2, bones, bindPoses, dict, bindPosesList);
		dest.boneIndex3 = HepCombine.TranslateBoneIndex(source.boneIndex3, bones, bindPoses, dict, bindPosesList);
		dest.weight0 = source.weight0;
		dest.weight1 = source.weight1;
		dest.weight2 = source.weight2;
		dest.weight3 = source.weight3;
	}

	/// <summary>
	/// Translates a slot-local bone index to a skeleton bone through bones, then to a combined
	/// index. The first time a skeleton bone appears, its local bind pose is appended, which keeps
	/// bindPosesList aligned with usedBone. A bone shared by several slots uses the bind pose from
	/// the first slot that references it.
	/// </summary>
	private static int TranslateBoneIndex(int index, int[] bones, Matrix4x4[] bindPoses, HepCombine.bonedict dict, List<Matrix4x4> bindPosesList)
	{
		int num = bones[index];
		int num2 = dict.GetBone(num);
		int result;
		if (num2 >= 0)
		{
			result = num2;
		}
		else
		{
			num2 = dict.AddBone(num);
			bindPosesList.Add(bindPoses[index]);
			result = num2;
		}
		return result;
	}

	public static HepCombine.CombinedMesh CombineMeshes(HepCombine.CombineParams param, ref Mesh dest, bool isPlayer = false)
	{
		HepCombine.CombinedMesh combinedMesh = new HepCombine.CombinedMesh();
		HepCombine._SlotData[] array = new HepCombine._SlotData[5];
		// Reciprocals convert pixel rectangles to 0..1 UV units. Example: in a 512×512 layout, the
		// face rectangle (0, 256, 128, 256) yields UVMap arguments (0.25, 0, 0.5, 0.5).
		float num = 1f / (float)param.texW;
		float num2 = 1f / (float)param.texH;
		ModelSlot modelSlot = param.body;
		if (modelSlot != null)
		{
			array[0].mesh = modelSlot.mesh;
			array[0].localBounds = modelSlot.rendererLocalBounds;
			array[0].boneIndex = modelSlot.boneIndex;
			array[0].uvmap = new UMAUtility.UVMap(modelSlot.atlasRect.width * num, modelSlot.atlasRect.x * num, modelSlot.atlasRect.height * num2, modelSlot.atlasRect.y * num2);
		}
		modelSlot = param.face;
		if (modelSlot != null)
		{
			array[1].mesh = modelSlot.mesh;
			array[1].localBounds = modelSlot.rendererLocalBounds;
			array[1].boneIndex = modelSlot.boneIndex;
			array[1].uvmap = new UMAUtility.UVMap(modelSlot.atlasRect.width * num, modelSlot.atlasRect.x * num, modelSlot.atlasRect.height * num2, modelSlot.atlasRect.y * num2);
		}
		modelSlot = param.hair;
		if (modelSlot != null)
		{
			array[2].mesh = modelSlot.mesh;
			array[2].localBounds = modelSlot.rendererLocalBounds;
			array[2].boneIndex = modelSlot.boneIndex;
			array[2].uvmap = new UMAUtility.UVMap(modelSlot.atlasRect.width * num, modelSlot.atlasRect.x * num, modelSlot.atlasRect.height * num2, modelSlot.atlasRect.y * num2);
		}
		WeaponSlot weaponSlot = param.weaponR;
		if (weaponSlot != null)
		{
			array[3].mesh = weaponSlot.mesh;
			array[3].localBounds = weaponSlot.rendererLocalBounds;
			// A weapon has a one-entry bone map, so its weights can only reference local bone 0,
			// which resolves to the weapon's parent bone.
			array[3].boneIndex = new int[]
			{
				weaponSlot.parentBoneIndex
			};
			array[3].uvmap = new UMAUtility.UVMap(weaponSlot.atlasRect.width * num, weaponSlot.atlasRect.x * num, weaponSlot.atlasRect.height * num2, weaponSlot.atlasRect.y * num2);
		}
		weaponSlot = param.weaponL;
		if (weaponSlot != null)
		{
			array[4].mesh = weaponSlot.mesh;
			array[4].localBounds = weaponSlot.rendererLocalBounds;
			array[4].boneIndex = new int[]
			{
				weaponSlot.parentBoneIndex
			};
			array[4].uvmap = new UMAUtility.UVMap(weaponSlot.atlasRect.width * num, weaponSlot.atlasRect.x * num, weaponSlot.atlasRect.height * num2, weaponSlot.atlasRect.y * num2);
		}
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		// Both bounds start as a zero-size box at the origin, so the encapsulated results always
		// include the origin.
		Bounds bounds = default(Bounds);
		Bounds bounds2 = default(Bounds);
		// The first pass only sizes the combined arrays by summing vertex counts and triangle
		// index counts over the present slots.
		for (int i = 0; i < array.Length; i++)
		{
			if (!(array[i].mesh == null))
			{
				Mesh mesh = array[i].mesh;
				num3 += mesh.vertexCount;
				num4 += mesh.bindposes.Length;
				num5 += mesh.triangles.Length;
				bounds.Encapsulate(mesh.bounds);
				bounds2.Encapsulate(array[i].localBounds);
			}
		}
		Vector3[] vertices = new Vector3[num3];
		BoneWeight[] boneWeights = new BoneWeight[num3];
		Vector3[] normals = new Vector3[num3];
		Vector2[] uv = new Vector2[num3];
		int[] triangles = new int[num5];
		int num6 = 0;
		int num7 = 0;
		HepCombine.bonedict bonedict = new HepCombine.bonedict();
		List<Matrix4x4> bindPosesList = new List<Matrix4x4>(64);
		// The second pass fills the arrays slot by slot; num6 is the running vertex offset and
		// num7 the running triangle index offset.
		for (int j = 0; j < array.Length; j++)
		{
			if (!(array[j].mesh == null))
			{
				Mesh mesh2 = array[j].mesh;
				num3 = mesh2.vertexCount;
				HepCombine.BuildBoneWeights(mesh2.boneWeights, 0, boneWeights, num6, num3, array[j].boneIndex, mesh2.bindposes, bonedict, bindPosesList);
				Array.Copy(mesh2.vertices, 0, vertices, num6, num3);
				Array.Copy(mesh2.normals, 0, normals, num6, num3);
				HepCombine.CopyUV(array[j].uvmap, mesh2.uv, num6, num3, uv);
				num5 = mesh2.triangles.Length;
				HepCombine.CopyIntArrayAdd(mesh2.triangles, 0, triangles, num7, num5, num6);
				num7 += num5;
				num6 += num3;
			}
		}
		dest.vertices = vertices;
		dest.boneWeights = boneWeights;
		dest.bindposes = bindPosesList.ToArray();
		dest.normals = normals;
		dest.uv = uv;
		dest.subMeshCount = 1;
		dest.triangles = triangles;
		dest.bounds = bounds;
		combinedMesh.mesh = dest;
		combinedMesh.usedBones = bonedict.GetUsedBoneArray();
		// For players, the local bound is replaced by a fixed cube at the origin with extents of 5
		// on each axis.
		if (isPlayer)
		{
			bounds2.center = Vector3.zero;
			bounds2.extents = new Vector3(5f, 5f, 5f);
		}
		combinedMesh.localBound = bounds2;
		return combinedMesh;
	}
}
