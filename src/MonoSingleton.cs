using UnityEngine;

/// <summary>
/// A component with one instance. Inst uses the one already in the scene, or else makes a new
/// object named after the type to hold it; Init runs once, after the component's Awake.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T mInst = null;

    protected virtual void Init()
    {
    }

    public static T Inst
    {
        get
        {
            // A destroyed instance compares equal to null, so a new one is found or made then.
            if (mInst == null)
            {
                mInst = FindObjectOfType<T>();
                if (mInst == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    mInst = go.AddComponent<T>();
                }
                mInst.Init();
            }
            return mInst;
        }
    }
}
