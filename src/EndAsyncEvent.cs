/// <summary>
/// Called by RMS.LoadAsyncResource for each loaded name, with the object loaded under it.
/// </summary>
public delegate void EndAsyncEvent(string name, UnityEngine.Object data);
