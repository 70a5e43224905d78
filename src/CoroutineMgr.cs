/*
 * Runs Unity coroutines through one manager component, adding nested IEnumerators stepped on an
 * explicit stack, timeouts, completion callbacks, pausing on a CoroutineEvent, and throttling on
 * slow frames. StartCoroutineEx takes a pooled CoroutineEx, lists it in _crouts and starts
 * InternalEnumerator. That wrapper calls CoroutineEx.MoveNext on each resume and yields what it
 * returns. When the work ends, times out, fails or is stopped, the wrapper sets _ended, notifies,
 * removes the entry from _crouts and stores it back in s_Pool.
 */
#define DEBUG_LEVEL_LOG

using System.Collections;
using System.Collections.Generic;

public class CoroutineMgr : MonoBehaviourEx
{
    /// <summary>
    /// Receives the finished CoroutineEx, still holding its error and custom object, and the reason
    /// it ended.
    /// </summary>
    public delegate void CoroutineResNotify(CoroutineEx crex, CrNotifyKind ntkind);

    /// <summary>
    /// Unordered list in which each CoroutineEx stores its own slot in _aryInd, so Remove and
    /// InList need no search.
    /// </summary>
    internal class CorExList
    {
        CoroutineEx[] cexs;  //optimization for remove coroutine in if-loop mode
        int capacity;
        int count;

        internal CorExList(int initCapacity)
        {
            capacity = initCapacity;
            cexs = new CoroutineEx[initCapacity];
            count = 0;
        }

        /// <summary>
        /// Grows by a fixed capacity_add rather than doubling, e.g. 128 slots become 256 and then
        /// 384; only the first count entries are copied.
        /// </summary>
        void Grow()
        {
            CoroutineEx[] temp = new CoroutineEx[capacity + capacity_add];
            System.Array.Copy(cexs, temp, count);
            cexs = temp;
            capacity += capacity_add;
        }

        internal void Add(CoroutineEx cex)
        {
            if (count == capacity)
                Grow();
            cexs[count] = cex;
            cex._aryInd = count;
            count++;
        }

        /// <summary>
        /// Fills the hole with the last entry and updates that entry's _aryInd, so order is not
        /// kept. Example: with count 3, removing slot 0 moves slot 2 into slot 0, sets its _aryInd
        /// to 0, clears slot 2 and leaves count 2. An entry whose _aryInd is -1 or points at
        /// another object is left alone, so a second Remove has no effect.
        /// </summary>
        internal void Remove(CoroutineEx cex)
        {
            int ind = cex._aryInd;
            if (ind >= 0 && cexs[ind] == cex)
            {
                cex._aryInd = -1;
                if (ind != count - 1)
                {
                    cexs[ind] = cexs[count - 1];
                    cexs[ind]._aryInd = ind;
                }
                cexs[--count] = null;
            }
        }

        internal bool InList(CoroutineEx cex)
        {
            int ind = cex._aryInd;
            return ind >= 0 && cexs[ind] == cex;
        }

        /// <summary>
        /// Only sets stop flags; entries leave the list later, when their InternalEnumerator next
        /// reads the flag, so the array does not change during this loop.
        /// </summary>
        internal int StopAll()
        {
            int stopcnt = 0;
            for (int i = 0; i < count; i++)
            {
                if (cexs[i] != null)
                {
                    cexs[i].Stop();
                    stopcnt++;
                }
            }
            return stopcnt;
        }

        internal int StopAllCustom(object custom)
        {
            int stopcnt = 0;
            for (int i = 0; i < count; i++)
            {
                if (cexs[i] != null && cexs[i]._custom == custom)
                {
                    cexs[i].Stop();
                    stopcnt++;
                }
            }
            return stopcnt;
        }

        internal int Count { get { return count; } }
    }

    const byte max_delay = 3;
    const int init_capacity = 128;
    const int capacity_add = 128;
    const int max_cached = 256;

    static CoroutineMgr s_CroutMgr = null;

    /// <summary>
    /// ResetCoroutineEx is handed to the pool as its reset callback.
    /// </summary>
    static ResourceManagement.ObjectPool<CoroutineEx> s_Pool = new ResourceManagement.ObjectPool<CoroutineEx>(init_capacity, max_cached, ResetCoroutineEx);

    static void ResetCoroutineEx(CoroutineEx cex)
    {
        cex.Reset();
    }

    #region public

    /// <summary>
    /// A coroutine that yields one of these is parked in its FIFO queue and has no running Unity
    /// coroutine until a Trigger method restarts it through ResumeCoroutine.
    /// </summary>
    public class CoroutineEvent
    {
        Queue<CoroutineEx> pendings;

        public CoroutineEvent()
        {
            pendings = new Queue<CoroutineEx>();
        }

        internal void PendCoroutine(CoroutineEx coex)
        {
            pendings.Enqueue(coex);
        }

        public void TriggerOne()
        {
            if (pendings.Count > 0)
            {
                CoroutineEx cex = pendings.Dequeue();
                Singleton.ResumeCoroutine(cex);
            }
        }

        /// <summary>
        /// cnt is clamped to the queue length, so a larger cnt resumes all waiting coroutines and
        /// zero or a negative cnt resumes none.
        /// </summary>
        public void Trigger(int cnt)
        {
            cnt = UnityEngine.Mathf.Min(pendings.Count, cnt);
            for (int i = 0; i < cnt; i++)
            {
                CoroutineEx cex = pendings.Dequeue();
                Singleton.ResumeCoroutine(cex);
            }
        }

        /// <summary>
        /// The count is read once: StartCoroutine runs a resumed coroutine at once up to its next
        /// yield, so one that pends on this same event again waits for the next trigger.
        /// </summary>
        public void TriggerAll()
        {
            int ccnt = pendings.Count;
            for (int i =0; i < ccnt; i++ )
            {
                CoroutineEx cex = pendings.Dequeue();
                Singleton.ResumeCoroutine(cex);
            }
        }

        /// <summary>
        /// Drops waiting coroutines without resuming or notifying them.
        /// </summary>
        public void Reset()
        {
            pendings.Clear();
        }
    }

    /// <summary>
    /// _enmtor is the enumerator being stepped, _stack holds its suspended parents, and _aryInd is
    /// its CorExList slot or -1.
    /// </summary>
    public class CoroutineEx
    {
        internal UnityEngine.Coroutine _crout;
        internal IEnumerator _enmtor;
        internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal CoroutineResNotify _notify;
        internal object _custom;
        internal string _error;

        internal float _starttime;
        internal float _timeout;
        internal float _lastruntime;
        internal bool _stoped;
        internal bool _ended;
        internal byte _delay;
        internal int _aryInd = -1;

        /// <summary>
        /// Steps the innermost enumerator once. A yielded CoroutineEvent gives resPend. A yielded
        /// IEnumerator that is neither a YieldInstruction nor a WWW is pushed as a child and gives
        /// resContinue with curr null, so the child starts on the next call. When a child finishes
        /// with parents on _stack, the result is still resContinue. Example: A yields B; A is
        /// pushed; B runs to its end; the next call pops and resumes A.
        /// </summary>
        internal CrExecRes MoveNext()
        {
            CrExecRes res;
            res.kind = CrExecKind.resBreak;
            res.curr = null;

            _lastruntime = UnityEngine.Time.time;

            if (_enmtor == null && _stack.Count > 0)
                _enmtor = _stack.Pop();

            if (_enmtor != null)
            {
                bool bContinue = false;
                try
                {
                    bContinue = _enmtor.MoveNext();
                }
                catch (System.Exception e)
                {
                    // An exception ends the whole chain: bContinue stays false, _enmtor is cleared
                    // below and the kind stays resError even with parents on _stack.
                    res.kind = CrExecKind.resError;
                    _error = e.Message;
                    UnityEngine.Debug.LogException(e);
                }

                if (bContinue)
                {
                    res.kind = CrExecKind.resContinue;
                    var curr = _enmtor.Current;
                    if (curr is CoroutineEvent)
                    {
                        res.kind = CrExecKind.resPend;
                        res.curr = curr;
                    }
                    else if (!(curr is UnityEngine.YieldInstruction || curr is UnityEngine.WWW) && curr is IEnumerator)
                    {
                        _stack.Push(_enmtor);
                        _enmtor = (IEnumerator)curr;
                    }
                    else
                    {
                        res.curr = curr;
                    }
                }
                else
                {
                    _enmtor = null;
                    if (res.kind != CrExecKind.resError && _stack.Count > 0)
                        res.kind = CrExecKind.resContinue;
                }
            }
            return res;
        }

        /// <summary>
        /// Exceptions from the callback are caught, so InternalEnumerator still removes the entry
        /// and pools it.
        /// </summary>
        internal void DoNotify(CrNotifyKind kd)
        {
            try
            {
                _notify(this, kd);
            }
            catch (System.Exception e)
            {
                D.Log(e);
            }
        }

        /// <summary>
        /// Setting _aryInd back to -1 makes a pooled object read as not listed and not running.
        /// </summary>
        internal void Reset()
        {
            _stack.Clear();
            _crout = null;
            _enmtor = null;
            _notify = null;
            _custom = null;
            _error = null;

            _starttime = 0;
            _timeout = 0;
            _lastruntime = 0;
            _stoped = false;
            _ended = false;
            _delay = 0;
            _aryInd = -1;
        }

        public UnityEngine.Coroutine coroutine { get { return _crout; } }
        public string error { get { return _error; } }
        public object CustomObj { get { return _custom; } }
        public float ElapsedTime { get { return _ended ? 0 : UnityEngine.Time.time - _starttime; } }
        public float PendingTime { get { return _ended ? 0 : UnityEngine.Time.time - _lastruntime; } }
        /// <summary>
        /// A coroutine parked on a CoroutineEvent still counts as running.
        /// </summary>
        public bool IsRunning { get { return !_ended && _aryInd >= 0; } }

        /// <summary>
        /// The flag is read by the InternalEnumerator loop before each step, and the coroutine then
        /// ends with nkBreak; one parked on a CoroutineEvent sees the flag only after it is
        /// triggered.
        /// </summary>
        public void Stop()
        {
            if (!_ended)
                _stoped = true;
        }
    }

    public enum CrNotifyKind : int
    {
        nkNone,
        nkOk,
        nkTimeOut,
        nkBreak,
        nkError
    }
    #endregion

    internal enum CrExecKind : int
    {
        resBreak,      //跳出携程
        resContinue,   //继续执行携程
        resError,      //遇到错误
        resPend,       //中断操作(事件)
    }

    internal struct CrExecRes
    {
        internal CrExecKind kind;
        internal object curr;
    }

    public CoroutineMgr()
    {
    }

    public static CoroutineMgr Singleton
    {
        get
        {
            if (s_CroutMgr == null) s_CroutMgr = ResourceManagement.ManagerObject.AddManager<CoroutineMgr>();
            return s_CroutMgr;
        }
    }

    private void DoDefaultNotify(CoroutineEx cex, CrNotifyKind kd)
    {
        try
        {
            this.default_notify(cex, kd);
        }
        catch (System.Exception e)
        {
            D.Log(e);
        }
    }

    void Start()
    {
        _elapse = UnityEngine.Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Starts the frame's time budget: _elapse marks real time at Update, and throttling is on only
    /// when the last frame took longer than _fpsgap; with _fpsgap 0 it stays off.
    /// </summary>
    void Update()
    {
        _elapse = UnityEngine.Time.realtimeSinceStartup;
        _overtime = false;
        if (_fpsgap > 0 && UnityEngine.Time.deltaTime > _fpsgap)
            _execadj = true;
        else
            _execadj = false;
    }

    /// <summary>
    /// Leaving through yield break on resPend skips the cleanup after the loop, so a parked
    /// coroutine stays in _crouts and out of the pool until ResumeCoroutine starts a new wrapper
    /// for it.
    /// </summary>
    IEnumerator InternalEnumerator(CoroutineEx cex)
    {
        CrNotifyKind kd = CrNotifyKind.nkBreak;
        while (!cex._stoped)
        {
            // _timeout is an absolute Time.time deadline; zero means no limit.
            if (cex._timeout > 0 && UnityEngine.Time.time > cex._timeout)
            {
                kd = CrNotifyKind.nkTimeOut;
                break;
            }

            bool needdelay = false;
            if (_execadj && !_overtime && UnityEngine.Time.realtimeSinceStartup - _elapse > _maxcost)
                _overtime = true;

            // A throttled coroutine skips its first overtime frame. Random.Range(0, 4) yields 0 to
            // 3, so with _delay 1 it skips again on 2 or 3 (one in two), and with _delay 2 only on
            // 3 (one in four). At _delay 3 it resets and runs, so it never skips more than three
            // frames in a row.
            if (_overtime)
            {
                if (cex._delay >= max_delay)
                    cex._delay = 0;
                else if (cex._delay == 0)
                    needdelay = true;
                else
                    needdelay = cex._delay < UnityEngine.Random.Range(0, max_delay + 1);
            }

            if (needdelay)
            {
                cex._delay++;
                yield return null;
            }
            else
            {
                CrExecRes res = cex.MoveNext();
                if (res.kind == CrExecKind.resPend)
                {
                    CoroutineEvent coevt = res.curr as CoroutineEvent;
                    coevt.PendCoroutine(cex);
                    cex._crout = null;
                    yield break;
                }
                else if (res.kind == CrExecKind.resContinue)
                {
                    yield return res.curr;
                }
                else
                {
                    kd = CrExecKind.resBreak == res.kind ? CrNotifyKind.nkOk : CrNotifyKind.nkError;
                    break;
                }
            }
        }

        cex._ended = true;

        // The coroutine's own callback takes precedence over default_notify. Notifying before the
        // pool store lets the callback still read error and CustomObj.
        if (cex._notify != null)
            cex.DoNotify(kd);
        else if (default_notify != null)
            DoDefaultNotify(cex, kd);

        _crouts.Remove(cex);
        s_Pool.Store(cex);
    }

    /// <summary>
    /// _stack and _enmtor are untouched while parked, so stepping continues where the coroutine
    /// paused.
    /// </summary>
    internal void ResumeCoroutine(CoroutineEx coex)
    {
        coex._crout = Singleton.StartCoroutine(Singleton.InternalEnumerator(coex));
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor)
    {
        return StartCoroutineEx(enumtor, null, null, 0);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, float timeout)
    {
        return StartCoroutineEx(enumtor, null, null, timeout);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify)
    {
        return StartCoroutineEx(enumtor, notify, null, 0);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, float timeout)
    {
        return StartCoroutineEx(enumtor, notify, null, timeout);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, object custom)
    {
        return StartCoroutineEx(enumtor, notify, custom, 0);
    }

    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, object custom, float timeout)
    {
        CoroutineEx cex = s_Pool.New();
        cex._enmtor = enumtor;
        cex._custom = custom;
        cex._notify = notify;
        cex._starttime = UnityEngine.Time.time;

        // Example: Time.time 10 and timeout 5 give a deadline of 15.
        if (timeout > 0)
            cex._timeout = UnityEngine.Time.time + timeout;

        // The entry is listed before StartCoroutine because Unity runs the new coroutine at once
        // up to its first yield, and one that ends immediately removes itself during that call.
        Singleton._crouts.Add(cex);
        cex._crout = Singleton.StartCoroutine(Singleton.InternalEnumerator(cex));
        return cex;
    }

    public static int CoroutineCount { get { return Singleton._crouts.Count; } }

    public static bool IsExists(CoroutineEx cex)
    {
        return Singleton._crouts.InList(cex);
    }

    /// <summary>
    /// Example: fps 30 and maxcost 0.005 set _fpsgap to about 0.0333 s, so on a slower frame
    /// coroutines are delayed once 5 ms of real time has passed since Update. A non-positive
    /// argument turns throttling off.
    /// </summary>
    public static void SetCostTimeLimit(int fps, float maxcost)
    {
        if (fps <= 0 || maxcost <= 0)
        {
            Singleton._fpsgap = 0;
            Singleton._maxcost = 0;
        }
        else
        {
            Singleton._fpsgap = 1f / (float)fps;
            Singleton._maxcost = maxcost;
        }
    }

    public static int StopAllCoroutineEx()
    {
        return Singleton._crouts.StopAll();
    }

    public static int StopAllCustomCoroutineEx(object custom)
    {
        return Singleton._crouts.StopAllCustom(custom);
    }

    private float _elapse;
    private float _fpsgap;
    private float _maxcost;
    private bool _execadj;
    private bool _overtime;
    private CorExList _crouts = new CorExList(init_capacity);

    public CoroutineResNotify default_notify;
}
