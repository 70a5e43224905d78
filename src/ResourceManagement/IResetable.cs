namespace ResourceManagement
{
    /// <summary>
    /// An object that ObjectPoolWithReset puts back into its starting state when it hands it out
    /// again.
    /// </summary>
    public interface IResetable
    {
        void Reset();
    }
}
