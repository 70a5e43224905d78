namespace ResourceManagement
{
    /// <summary>
    /// Called by ResManager once the resource with this id has loaded.
    /// </summary>
    public delegate void OnResLoaded<T>(int resId, T res);
}
