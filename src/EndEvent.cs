/// <summary>
/// Called by RMS.LoadEx when the load ends, with the loaded object or null when it was not found.
/// </summary>
public delegate void EndEvent(UnityEngine.Object data);
