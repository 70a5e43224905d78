/*
 * Provides a lazily created global instance for each type. The first read of Inst constructs T and
 * calls Init once, and DestroyInst runs OnDestoryInst and clears the slot so the next read builds
 * a fresh instance.
 */
using UnityEngine;


public class Singleton<T> where T : Singleton<T>, new()
{
    /// <summary>
    /// Because this field is static in a generic class, each closed type T has its own slot, so
    /// every subclass keeps its own instance.
    /// </summary>
    private static T mInst = null;

    public Singleton()
    {
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestoryInst()
    {
    }

    public static T Inst
    {
        get
        {
            if (mInst == null)
            {
                mInst = new T();
                mInst.Init();
            }
            return mInst;
        }
    }

    public static bool IsExist
    {
        get
        {
            return mInst != null;
        }
    }

    public static void DestroyInst()
    {
        if (mInst == null)
            return;
        mInst.OnDestoryInst();
        mInst = null;
    }

}
