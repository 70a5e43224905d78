// Stands in for the Unity engine: AsyncOperation, the handle of work that finishes in a later frame (level loads,
// Resources.LoadAsync). A coroutine that yields it resumes once it is done.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_Done;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }

		internal void Complete() { m_Done = true; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}
}
