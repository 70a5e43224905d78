namespace ResourceManagement
{
    /// <summary>
    /// A pooled component: MonoBehaviourPool calls DoReset when it hands the object out and DoClear
    /// when the object comes back to the pool.
    /// </summary>
    public interface IRecycled
    {
        void DoReset();

        void DoClear();
    }
}
