namespace ResourceManagement
{
    /// <summary>
    /// Where a loaded asset came from, which decides how it is unloaded: Resource through
    /// Resources.UnloadAsset, Bundle by destroying it, Prefab not at all.
    /// </summary>
    public enum ResAllocType
    {
        None = 0,
        Resource,
        Prefab,
        Bundle,
    }
}
