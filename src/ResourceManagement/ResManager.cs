/*
 * ResAtlas groups element ids, atlas textures and UV maps as arrays; ResManager exposes load and
 * release calls taking an int resource id.
 */
using UnityEngine;
using UMAUtility;

namespace ResourceManagement
{
    public class ResAtlas
    {
        public int[] elmIds;
        public Texture[] atlas;
        public UVMap[] UVMaps;
    }

    public class ResManager<T>
    {
        public void LoadResoure(int resId, OnResLoaded<T> callback, ResAllocKind allockd)
        {
        }

        public void Release(int resId)
        {
        }
    }
}
