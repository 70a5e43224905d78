// Stands in for the Unity engine: colliders, rigid bodies, the character controller and Physics as plain state.
// No physics runs: a CharacterController moves by what it is told. Trigger messages are sent (Triggers, once a frame
// after FixedUpdate) from plain overlap tests of the colliders' shapes, and Physics.Raycast tests the same shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		// The engine's built-in layers; the project's own layers are not known here (-1, as for any unknown name).
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public enum CollisionFlags
	{
		None = 0
	}

	// Moves by what it is told, with nothing in the way, always on the ground.
	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public bool isGrounded { get { return true; } }

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			return CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// Raycast: the nearest collider that the ray enters within maxDistance, of the enabled colliders on active objects
	// whose layer is in the mask (triggers too, as the engine's queries hit them by default), in the shapes that the
	// trigger messages use (Triggers); a ray that starts inside a collider does not hit it. RaycastAll hits nothing.
	public class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float nearest = maxDistance;
			foreach (Object o in Scene.FindObjects(typeof(Collider), true))
			{
				Collider c = (Collider)o;
				float distance;
				if (c.enabled && (layerMask & (1 << c.m_GameObject.layer)) != 0 && Triggers.Enter(c, origin, direction, out distance) && distance <= nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { point = origin + direction * distance, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return new RaycastHit[0]; }
	}

	// The engine's trigger messages, once a frame after FixedUpdate (where the engine steps its physics). A pair of
	// enabled colliders on active objects, at least one a trigger and at least one of the two objects with a
	// Rigidbody or a CharacterController, that overlap (or touch): OnTriggerEnter on the first frame, OnTriggerStay
	// on later ones, OnTriggerExit when they part or one goes (disabled, inactive, destroyed). Each object's
	// behaviours that define the message hear it with the other collider. Shapes: a CapsuleCollider or
	// CharacterController is a vertical capsule at the transform's position + center, a BoxCollider a box turned
	// with its transform, both scaled by the lossy scale. Two boxes are not tested: no box in the game has a body.
	internal static class Triggers
	{
		static List<KeyValuePair<Collider, Collider>> s_Contacts = new List<KeyValuePair<Collider, Collider>>();

		internal static void Step()
		{
			List<Collider> all = new List<Collider>();
			foreach (Object o in Scene.FindObjects(typeof(Collider), true))
				if (((Collider)o).enabled) all.Add((Collider)o);
			bool[] body = all.ConvertAll(HasBody).ToArray();
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.m_GameObject == b.m_GameObject || (!a.isTrigger && !b.isTrigger) || (!body[i] && !body[j])) continue;
					if (Overlap(a, b)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			List<KeyValuePair<Collider, Collider>> before = s_Contacts;
			s_Contacts = now;
			foreach (KeyValuePair<Collider, Collider> k in before)
				if (IndexOf(now, k) < 0) Send(k, "OnTriggerExit");
			foreach (KeyValuePair<Collider, Collider> k in now)
				Send(k, IndexOf(before, k) < 0 ? "OnTriggerEnter" : "OnTriggerStay");
		}

		internal static void Reset() { s_Contacts.Clear(); }

		static bool HasBody(Collider c)
		{
			return c is CharacterController || c.m_GameObject.GetComponent<Rigidbody>() != null;
		}

		static int IndexOf(List<KeyValuePair<Collider, Collider>> list, KeyValuePair<Collider, Collider> pair)
		{
			return list.FindIndex(k => ((object)k.Key == pair.Key && (object)k.Value == pair.Value) || ((object)k.Key == pair.Value && (object)k.Value == pair.Key));
		}

		// To each side's object while it is active.
		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			if (pair.Key.m_GameObject != null && pair.Key.m_GameObject.IsLive) Messages.Send(pair.Key.m_GameObject, message, pair.Value);
			if (pair.Value.m_GameObject != null && pair.Value.m_GameObject.IsLive) Messages.Send(pair.Value.m_GameObject, message, pair.Key);
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is BoxCollider) { Collider t = a; a = b; b = t; }
			if (a is BoxCollider) return false;
			Vector3 a0, a1;
			float ra = Capsule(a, out a0, out a1);
			BoxCollider box = b as BoxCollider;
			if (box == null)
			{
				// Two vertical capsules: the distance of their axes against the sum of their radii.
				Vector3 b0, b1;
				float rb = Capsule(b, out b0, out b1);
				float dx = a0.x - b0.x, dz = a0.z - b0.z, dy = Mathf.Max(0f, Mathf.Max(a0.y, b0.y) - Mathf.Min(a1.y, b1.y));
				return dx * dx + dy * dy + dz * dz <= (ra + rb) * (ra + rb);
			}
			// A capsule and a box: the point of the capsule's axis nearest the box (the distance is convex along it).
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (SqrBoxDistance(box, Vector3.Lerp(a0, a1, m1)) < SqrBoxDistance(box, Vector3.Lerp(a0, a1, m2))) hi = m2;
				else lo = m1;
			}
			return SqrBoxDistance(box, Vector3.Lerp(a0, a1, lo)) <= ra * ra;
		}

		// Where a ray (direction of length 1) enters the collider's shape: its distance from the origin, false when it
		// misses or starts inside. A box: the slabs of its three axes; a capsule: the first of its two end spheres and
		// its side.
		internal static bool Enter(Collider c, Vector3 origin, Vector3 direction, out float distance)
		{
			distance = float.PositiveInfinity;
			BoxCollider box = c as BoxCollider;
			if (box != null)
			{
				Transform t = box.transform;
				Vector3 d = t.TransformPoint(box.center) - origin;
				Vector3 size = Vector3.Scale(box.size, t.lossyScale);
				float[] halves = { Mathf.Abs(size.x) * 0.5f, Mathf.Abs(size.y) * 0.5f, Mathf.Abs(size.z) * 0.5f };
				Vector3[] axes = { t.rotation * Vector3.right, t.rotation * Vector3.up, t.rotation * Vector3.forward };
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float e = Vector3.Dot(d, axes[i]), f = Vector3.Dot(direction, axes[i]);
					if (Mathf.Abs(f) < 1e-6f)
					{
						if (Mathf.Abs(e) > halves[i]) return false;
						continue;
					}
					float t1 = (e - halves[i]) / f, t2 = (e + halves[i]) / f;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				distance = near;
				return near <= far && near >= 0f;
			}
			Vector3 bottom, top;
			float r = Capsule(c, out bottom, out top);
			if ((origin - new Vector3(bottom.x, Mathf.Clamp(origin.y, bottom.y, top.y), bottom.z)).sqrMagnitude <= r * r) return false;
			SphereEnter(bottom, r, origin, direction, ref distance);
			SphereEnter(top, r, origin, direction, ref distance);
			// The side: the vertical cylinder between the two ends.
			float ox = origin.x - bottom.x, oz = origin.z - bottom.z;
			float a = direction.x * direction.x + direction.z * direction.z, b = ox * direction.x + oz * direction.z, k = ox * ox + oz * oz - r * r;
			if (a > 1e-12f && b * b - a * k >= 0f)
			{
				float s = (-b - Mathf.Sqrt(b * b - a * k)) / a, y = origin.y + direction.y * s;
				if (s >= 0f && y >= bottom.y && y <= top.y && s < distance) distance = s;
			}
			return !float.IsPositiveInfinity(distance);
		}

		static void SphereEnter(Vector3 center, float radius, Vector3 origin, Vector3 direction, ref float distance)
		{
			Vector3 oc = origin - center;
			float b = Vector3.Dot(oc, direction), k = oc.sqrMagnitude - radius * radius;
			if (b * b - k < 0f) return;
			float s = -b - Mathf.Sqrt(b * b - k);
			if (s >= 0f && s < distance) distance = s;
		}

		// The capsule's radius and the ends of its axis, the lower first.
		static float Capsule(Collider c, out Vector3 bottom, out Vector3 top)
		{
			CharacterController cc = c as CharacterController;
			CapsuleCollider cap = c as CapsuleCollider;
			Vector3 center = cc != null ? cc.center : cap != null ? cap.center : Vector3.zero;
			float radius = cc != null ? cc.radius : cap != null ? cap.radius : 0f;
			float height = cc != null ? cc.height : cap != null ? cap.height : 0f;
			Transform t = c.transform;
			Vector3 s = t.lossyScale;
			radius *= Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float half = Mathf.Max(0f, height * Mathf.Abs(s.y) * 0.5f - radius);
			Vector3 middle = t.position + Vector3.Scale(center, s);
			bottom = middle - Vector3.up * half;
			top = middle + Vector3.up * half;
			return radius;
		}

		// The squared distance of a point from the box (0 inside).
		static float SqrBoxDistance(BoxCollider box, Vector3 p)
		{
			Transform t = box.transform;
			Vector3 d = p - t.TransformPoint(box.center);
			Vector3 size = Vector3.Scale(box.size, t.lossyScale);
			float[] halves = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
			Vector3[] axes = { t.rotation * Vector3.right, t.rotation * Vector3.up, t.rotation * Vector3.forward };
			float sum = 0f;
			for (int i = 0; i < 3; i++)
			{
				float outside = Mathf.Abs(Vector3.Dot(d, axes[i])) - Mathf.Abs(halves[i]);
				if (outside > 0f) sum += outside * outside;
			}
			return sum;
		}
	}
}
