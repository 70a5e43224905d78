// Stands in for the Unity engine: Animation, AnimationState, AnimationClip, Animator and AnimationCurve as plain
// state. Nothing moves: an Animation plays only its blank default clip; an Animator keeps its parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
	}

	// An Animation holds no clips by name here (none is ever added): asked for a state or a clip by name it has
	// none, and playing one by name plays nothing. Its default clip is the missing art, a blank clip with no end of
	// its own: Play starts it and it plays (isPlaying) until Stop, as a looping clip does.
	public class Animation : Behaviour
	{
		bool m_Playing;

		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return null; } }

		public AnimationClip GetClip(string name) { return null; }

		public bool isPlaying { get { return m_Playing; } }

		public bool IsPlaying(string name) { return false; }

		public bool Play() { m_Playing = true; return true; }
		public bool Play(string animation) { return false; }
		public void CrossFade(string animation) { }
		public void Stop() { m_Playing = false; }
		public void Sample() { }
	}

	public struct Keyframe
	{
		internal float time;
		internal float value;
		internal float inTangent;
		internal float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
	}

	// A curve of keys evaluated with Hermite splines between keys.
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys ?? new Keyframe[0];
			Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
		}

		public int AddKey(float time, float value)
		{
			List<Keyframe> l = new List<Keyframe>(m_Keys);
			Keyframe key = new Keyframe(time, value);
			l.Add(key);
			l.Sort((a, b) => a.time.CompareTo(b.time));
			m_Keys = l.ToArray();
			return l.IndexOf(key);
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 0; i < m_Keys.Length - 1; i++)
			{
				Keyframe a = m_Keys[i], b = m_Keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
			}
			return last.value;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	// Parameters are kept by their id (Animator.StringToHash of the name); no state machine runs: the current
	// state is the one last played, and there is never a transition.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		int m_State;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		// The CRC-32 of the name, as an int.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}

		T Get<T>(int id)
		{
			object v;
			return m_Params.TryGetValue(id, out v) && v is T ? (T)v : default(T);
		}

		public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Params[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Params[id] = value; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Params[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Params[id] = true; }
		public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { m_Params.Remove(id); }

		public void CrossFade(string stateName, float transitionDuration) { m_State = StringToHash(stateName); }
		public void CrossFade(int stateNameHash, float transitionDuration) { m_State = stateNameHash; }

		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Hash = m_State }; }

		public void Rebind() { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash;

		public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash; }
	}
}
