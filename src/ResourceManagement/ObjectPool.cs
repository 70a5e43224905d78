/*
 * Pools that reuse objects instead of allocating new ones. ObjectPool caps how many objects it
 * keeps and resets each object as it is stored. ObjectPoolWithReset instead resets on reuse,
 * through IResetable.Reset and an optional action, and has no cap. GameObjectPool and
 * MonoBehaviourPool keep instantiated prefab copies that survive scene loads and are deactivated
 * while pooled. ManagerObject lazily creates one persistent GameObject to host manager components.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ResourceManagement
{
    /// <summary>
    /// Keeps at most maxCached stored objects for reuse. The reset action runs on each object as it
    /// is stored, the one-time init action on each object that New has to create.
    /// </summary>
    public class ObjectPool<T> where T : class, new()
    {
        private Stack<T> m_objectStack;
        private int m_maxCached;
        private Action<T> m_resetAction;
        private Action<T> m_onetimeInitAction;

        public ObjectPool(int initialBufferSize, int maxCached, Action<T> ResetAction = null, Action<T> OnetimeInitAction = null)
        {
            m_objectStack = new Stack<T>(initialBufferSize);
            m_maxCached = maxCached;
            m_resetAction = ResetAction;
            m_onetimeInitAction = OnetimeInitAction;
        }

        /// <summary>
        /// Stored objects come back in last-in, first-out order, in whatever state the reset action
        /// left them.
        /// </summary>
        public T New()
        {
            if (m_objectStack.Count > 0)
            {
                return m_objectStack.Pop();
            }

            T obj = new T();
            if (m_onetimeInitAction != null)
            {
                m_onetimeInitAction(obj);
            }
            return obj;
        }

        /// <summary>
        /// Past maxCached stored objects, the object is dropped for the collector.
        /// </summary>
        public void Store(T obj)
        {
            if (m_resetAction != null)
            {
                m_resetAction(obj);
            }
            // The reset action has already run even when the object is then dropped.
            if (m_objectStack.Count < m_maxCached)
            {
                m_objectStack.Push(obj);
            }
        }
    }


    /// <summary>
    /// Resets on New rather than on Store and has no cap, so the stack grows with every Store.
    /// </summary>
    public class ObjectPoolWithReset<T> where T : class, IResetable, new()
    {
        private Stack<T> m_objectStack;
        private Action<T> m_resetAction;
        private Action<T> m_onetimeInitAction;

        public ObjectPoolWithReset(int initialBufferSize, Action<T> ResetAction, Action<T> OnetimeInitAction)
        {
            m_objectStack = new Stack<T>(initialBufferSize);
            m_resetAction = ResetAction;
            m_onetimeInitAction = OnetimeInitAction;
        }

        public T New()
        {
            if (m_objectStack.Count > 0)
            {
                T component = m_objectStack.Pop();
                // IResetable.Reset runs before the optional action; freshly created objects get
                // neither, only the one-time init action.
                component.Reset();
                if (m_resetAction != null)
                {
                    m_resetAction(component);
                }

                return component;
            }
            else
            {
                T component = new T();
                if (m_onetimeInitAction != null)
                {
                    m_onetimeInitAction(component);
                }

                return component;
            }
        }

        public void Store(T obj)
        {
            // There is no duplicate check, so an object stored twice is later handed out twice.
            m_objectStack.Push(obj);
        }

    }
    /// <summary>
    /// Creates copies at a fixed position and rotation and keeps them across scene loads.
    /// </summary>
    public class GameObjectPool
    {
        private GameObject _prefab;
        private Vector3 _pos;
        private Quaternion _rotate;
        private Stack<GameObject> _stack;

        public GameObjectPool(GameObject prefab, Vector3 pt, Quaternion rot)
        {
            _prefab = prefab;
            _pos = pt;
            _rotate = rot;
            _stack = new Stack<GameObject>();
        }

        public GameObject New()
        {
            GameObject go;
            if (_stack.Count > 0)
            {
                // A reused object comes back still inactive, as Store left it; New does not
                // reactivate it.
                go = _stack.Pop();
            }
            else
            {
                go = UnityEngine.Object.Instantiate(_prefab, _pos, _rotate) as GameObject;
                UnityEngine.Object.DontDestroyOnLoad(go);
            }

            return go;
        }

        public void Store(GameObject obj)
        {
            obj.SetActive(false);
            _stack.Push(obj);
        }

        /// <summary>
        /// Destroys only pooled objects, not the ones currently handed out.
        /// </summary>
        public void Clear()
        {
            while (_stack.Count > 0)
            {
                GameObject.Destroy(_stack.Pop());
            }
        }
    }


    /// <summary>
    /// Keeps T components parented under poolTransform. GetObject activates the component and calls
    /// DoReset; PoolObject calls DoClear and deactivates it.
    /// </summary>
    public class MonoBehaviourPool<T> where T : MonoBehaviour, IRecycled
    {
        GameObject defaultObject;
        Vector3 defaultPosition;
        Quaternion defaultRotation;
        Transform poolTransform;

        Stack<T> poolStack = new Stack<T>();

        // 初始化各种数子
        public MonoBehaviourPool(Transform poolTransform, int poolSize, GameObject defaultObject, Vector3 defaultPosition, Quaternion defaultRotation)
        {
            this.poolTransform = poolTransform;
            this.defaultObject = defaultObject;
            this.defaultPosition = defaultPosition;
            this.defaultRotation = defaultRotation;

            // Prefills the pool up to poolSize objects.
            AllocCapacity(poolSize);
        }

        // 获取一个对象
        public T GetObject()
        {
            T retVal;
            if (poolStack.Count > 0)
            {
                retVal = poolStack.Pop();
            }
            else
            {
                GameObject obj = UnityEngine.Object.Instantiate(defaultObject, defaultPosition, defaultRotation) as GameObject;
                UnityEngine.Object.DontDestroyOnLoad(obj);
                obj.transform.parent = poolTransform;
                // The prefab must carry a T component; otherwise GetComponent returns null and the
                // next line throws.
                retVal = obj.GetComponent<T>();
            }
            retVal.gameObject.SetActive(true);
            retVal.DoReset();
            return retVal;
        }

        // 不再使用一个对象时进行清理, 将其放回到池中
        public void PoolObject(T component)
        {
            component.DoClear();
            component.transform.parent = poolTransform;
            // The suffix is the stack size after the push; for example, with two objects already
            // pooled, this one becomes name_3.
            component.gameObject.name = defaultObject.name + "_" + (poolStack.Count + 1);
            component.gameObject.SetActive(false);
            poolStack.Push(component);
        }

        public void Clear()
        {
            while (poolStack.Count > 0)
            {
                UnityEngine.Object.Destroy(poolStack.Pop().gameObject);
            }
        }

        /// <summary>
        /// Counts only pooled objects, not those handed out; for example, a size of 10 with 4
        /// pooled creates 6. New copies go through PoolObject, so they are cleared, parented, named
        /// and deactivated like returned ones.
        /// </summary>
        public void AllocCapacity(int size)
        {
            while (poolStack.Count < size)
            {
                GameObject obj = UnityEngine.Object.Instantiate(defaultObject, defaultPosition,defaultRotation) as GameObject;
                UnityEngine.Object.DontDestroyOnLoad(obj);
                T component = obj.GetComponent<T>();
                PoolObject(component);
            }
        }
    }

    public static class ManagerObject
    {
        private static GameObject _instance;
        public static GameObject Singleton
        {
            get
            {
                // Unity's overloaded equality also treats a destroyed GameObject as null, so a
                // destroyed host is recreated.
                if (null == _instance)
                {
                    _instance = new GameObject(typeof(ManagerObject).Name);
                    UnityEngine.Object.DontDestroyOnLoad(_instance);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each call adds a new component, so calling it twice for the same T adds two.
        /// </summary>
        public static T AddManager<T>() where T : MonoBehaviour
        {
            return Singleton.AddComponent<T>();
        }
    }
}
