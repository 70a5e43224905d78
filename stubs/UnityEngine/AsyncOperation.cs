// Stands in for the Unity engine: AsyncOperation, the handle of work that finishes in a later frame (level loads,
// Resources.LoadAsync). A coroutine that yields it resumes once it is done.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_Done;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : allowSceneActivation ? 0f : 0.9f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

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
		internal Object[] m_AllAssets;

		public Object asset { get { return m_Asset; } }
		public Object[] allAssets { get { return m_AllAssets; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;

		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
}
