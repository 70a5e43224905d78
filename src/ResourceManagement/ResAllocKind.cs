namespace ResourceManagement
{
    /// <summary>
    /// How long an asset taken from an AssetManager stays loaded: Fixed for good, OnDemand while
    /// it is in use, Disposable until its user lets it go (a later OnDemand or Fixed use keeps
    /// it longer).
    /// </summary>
    public enum ResAllocKind
    {
        None = 0,
        Fixed,
        OnDemand,
        Disposable,
    }
}
