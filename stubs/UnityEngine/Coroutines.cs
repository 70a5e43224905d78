// Stands in for the Unity engine: coroutines and what they may yield (null, WaitForSeconds, WaitForEndOfFrame,
// a nested IEnumerator or Coroutine, WWW, AsyncOperation). The frame loop steps them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A coroutine runs at once up to its first yield; after that, RunFrame (after Update) and
	/// RunEndOfFrame resume each one whose wait is over.
	/// </summary>
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Step has no case for this type, so in this stub it resumes on the next frame, as a yielded
	/// null does. Unity instead resumes it after the next fixed (physics) update.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		// What it waits for.
		internal int m_YieldFrame;
		internal float m_WaitUntil = -1f;
		internal bool m_EndOfFrame;
		internal object m_WaitOn;
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Stack.Push(routine);
			s_Running.Add(c);
			Step(c);
			return c;
		}


		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
			s_Running.Remove(c);
		}

		// Runs the coroutine up to its next yield and notes what it waits for.
		static void Step(Coroutine c)
		{
			c.m_WaitUntil = -1f;
			c.m_EndOfFrame = false;
			c.m_WaitOn = null;
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0)
				{
					Finish(c);
					WakeWaiters(c);
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				c.m_YieldFrame = Time.frameCount;
				if (y is IEnumerator)
				{
					c.m_Stack.Push((IEnumerator)y);
					continue;
				}
				if (y is Coroutine)
				{
					if (((Coroutine)y).m_Done) continue;
					c.m_WaitOn = y;
				}
				else if (y is WaitForSeconds) c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForEndOfFrame) c.m_EndOfFrame = true;
				else if (y is WWW || y is AsyncOperation) c.m_WaitOn = y;
				return;
			}
		}

		// A coroutine that yielded this one goes on at once when it ends, as in the engine.
		static void WakeWaiters(Coroutine done)
		{
			foreach (Coroutine w in s_Running.ToArray())
				if (!w.m_Done && w.m_WaitOn == (object)done && OwnerLive(w)) Step(w);
		}

		static bool Ready(Coroutine c)
		{
			if (c.m_YieldFrame >= Time.frameCount) return false;
			if (c.m_WaitUntil >= 0f) return Time.time >= c.m_WaitUntil;
			object w = c.m_WaitOn;
			if (w == null) return true;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static bool OwnerLive(Coroutine c)
		{
			MonoBehaviour o = c.m_Owner;
			return !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.IsLive;
		}

		// After Update: every coroutine whose wait is over goes on.
		internal static void RunFrame()
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (c.m_Done) continue;
				if (!OwnerLive(c)) { Finish(c); continue; }
				if (c.m_EndOfFrame || !Ready(c)) continue;
				Step(c);
			}
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (c.m_Done || !c.m_EndOfFrame) continue;
				if (!OwnerLive(c)) { Finish(c); continue; }
				Step(c);
			}
		}

		internal static void StopOwner(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (c.m_Owner == (object)owner) Finish(c);
		}

		internal static void Clear()
		{
			foreach (Coroutine c in s_Running.ToArray()) Finish(c);
		}
	}
}
