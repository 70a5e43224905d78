using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellFired;

/// <summary>
/// Plays the story sequences (uSequencer prefabs "SEQ_&lt;id, five digits&gt;"), one at a time; a
/// request made while one plays waits its turn. While a sequence plays, SquencerData binds its
/// timelines to the stage, the other roles but the player and the ones the sequence uses are
/// hidden, and the open screens are made transparent but for the dialog. A played sequence object
/// is kept, inactive, for the next time it is asked for, until ClearSeqData.
/// </summary>
public static class SquencerMgr
{
    public delegate void CallBack();

    public delegate void ObjectCallBack(object parameter);

    class PlayRequest
    {
        public ushort seqId;
        public uint roleId;
        public USSequencer testSeq;
        public CallBack startCallback;
        public CallBack endCallback;
        public ObjectCallBack objectCallback;
        public object parameter;
    }

    /// <summary>
    /// Screens that stay as they are while a sequence plays.
    /// </summary>
    static readonly string[] keepVisibleUI = new string[]
    {
        typeof(UIDialog).ToString(),
        typeof(UIMessage).ToString(),
        typeof(UICameraEffect).ToString(),
        typeof(UIWaiting).ToString(),
        typeof(UITeach).ToString(),
    };

    static GameObject squenceMgrObj;
    static Camera subCamera1;
    static Camera subCamera2;

    static Queue<PlayRequest> waitQueue = new Queue<PlayRequest>();
    static PlayRequest current;
    static USSequencer currentSeq;
    static bool finished;
    static bool skipRequested;
    static HashSet<uint> invisibleRoleIds = new HashSet<uint>();
    static string[] transparentUI;

    /// <summary>
    /// Loaded sequence prefabs by id.
    /// </summary>
    static Dictionary<ushort, GameObject> preLoadData = new Dictionary<ushort, GameObject>();

    /// <summary>
    /// Sequence objects already made from the prefabs, kept for replay.
    /// </summary>
    static Dictionary<ushort, GameObject> seqData = new Dictionary<ushort, GameObject>();

    /// <summary>
    /// The dialog event that holds the sequence until the dialog moves on.
    /// </summary>
    public static Event_DialogBase nowDialog;

    /// <summary>
    /// The role that speaks the sequence's dialogs: the one the sequence was played for.
    /// </summary>
    public static uint nowDialogRoleID;

    /// <summary>
    /// Seconds a dialog line stays before auto battle moves it on (SquencerTimeCounter).
    /// </summary>
    public static float autoSkipTime = 3f;

    /// <summary>
    /// True from a Play until the sequence, and any waiting behind it, has ended.
    /// </summary>
    public static bool isPlayingSeq { get; private set; }

    public static bool IsPlaying
    {
        get { return isPlayingSeq; }
    }

    /// <summary>
    /// Holder of the sequences and of the two spare cameras; it survives scene loads.
    /// </summary>
    public static GameObject SquenceMgrObj
    {
        get
        {
            if (squenceMgrObj == null)
            {
                squenceMgrObj = new GameObject("SquencerMgr");
                Object.DontDestroyOnLoad(squenceMgrObj);
            }
            return squenceMgrObj;
        }
    }

    public static Camera SubCamera1
    {
        get
        {
            if (subCamera1 == null)
            {
                subCamera1 = MakeSubCamera("Sub_Camera1");
            }
            return subCamera1;
        }
    }

    public static Camera SubCamera2
    {
        get
        {
            if (subCamera2 == null)
            {
                subCamera2 = MakeSubCamera("Sub_Camera2");
            }
            return subCamera2;
        }
    }

    static Camera MakeSubCamera(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = SquenceMgrObj.transform;
        Camera camera = go.AddComponent<Camera>();
        // The observer timelines switch to it when a shot needs it.
        camera.enabled = false;
        return camera;
    }

    public static void Play(ushort seqId, uint roleId = 0, CallBack startCallback = null, CallBack endCallback = null, ObjectCallBack objectCallback = null, object parameter = null)
    {
        PlayRequest request = new PlayRequest();
        request.seqId = seqId;
        request.roleId = roleId;
        request.startCallback = startCallback;
        request.endCallback = endCallback;
        request.objectCallback = objectCallback;
        request.parameter = parameter;
        Request(request);
    }

    /// <summary>
    /// Plays a sequence already in the scene (the sequence test scene).
    /// </summary>
    public static void TestPlay(USSequencer seq)
    {
        if (!seq)
        {
            return;
        }
        PlayRequest request = new PlayRequest();
        request.testSeq = seq;
        Request(request);
    }

    static void Request(PlayRequest request)
    {
        waitQueue.Enqueue(request);
        if (!isPlayingSeq)
        {
            isPlayingSeq = true;
            CoroutineMgr.StartCoroutineEx(PlayQueue());
        }
    }

    static IEnumerator PlayQueue()
    {
        while (waitQueue.Count > 0)
        {
            current = waitQueue.Dequeue();
            yield return CoroutineMgr.StartCoroutineEx(PlayOne(current)).coroutine;
        }
        current = null;
        isPlayingSeq = false;
    }

    static IEnumerator PlayOne(PlayRequest request)
    {
        PlayRequest playing = request;
        nowDialogRoleID = request.roleId;
        nowDialog = null;
        finished = false;
        skipRequested = false;

        USSequencer seq = request.testSeq;
        if (!seq)
        {
            GameObject seqObj = null;
            yield return CoroutineMgr.StartCoroutineEx(GetSeqObject(request.seqId, result => seqObj = result)).coroutine;
            if (current != playing)
            {
                // Cleared while loading.
                yield break;
            }
            seq = seqObj ? seqObj.GetComponent<USSequencer>() : null;
        }
        if (!seq)
        {
            Debug.LogWarning("SquencerMgr: no sequence " + GetSeqName(request.seqId));
            End(request);
            yield break;
        }

        currentSeq = seq;
        seq.gameObject.SetActive(true);

        List<uint> exceptions = new List<uint>();
        SquencerData data = seq.GetComponent<SquencerData>();
        if (data)
        {
            yield return CoroutineMgr.StartCoroutineEx(data.SetTarget()).coroutine;
            if (current != playing)
            {
                yield break;
            }
            exceptions.AddRange(data.usedStageNpcID);
        }
        if (request.roleId != 0)
        {
            exceptions.Add(request.roleId);
        }

        invisibleRoleIds.Clear();
        if (Singleton<Stage>.Inst.player)
        {
            invisibleRoleIds.UnionWith(Singleton<Stage>.Inst.SetAllRolesInvisibleExceptPlayer(exceptions));
        }
        transparentUI = UIs.SetAllVisibleUITransparent(0, keepVisibleUI);

        seq.PlaybackFinished += OnPlaybackFinished;
        if (request.startCallback != null)
        {
            request.startCallback();
        }
        seq.Play();

        while (!finished && current == playing)
        {
            if (skipRequested)
            {
                // Played on to its end, so that its end runs as after a whole playback.
                skipRequested = false;
                nowDialog = null;
                seq.SkipTimelineTo(seq.Duration);
                seq.Play();
            }
            yield return null;
        }
        seq.PlaybackFinished -= OnPlaybackFinished;
        if (current != playing)
        {
            yield break;
        }

        RestoreStage();
        seq.gameObject.SetActive(false);
        End(request);
    }

    static void OnPlaybackFinished(USSequencer seq)
    {
        finished = true;
    }

    static void End(PlayRequest request)
    {
        currentSeq = null;
        nowDialog = null;
        nowDialogRoleID = 0;
        if (UIs.Visible<UIDialog>())
        {
            UIs.CloseUI<UIDialog>();
        }
        if (request.endCallback != null)
        {
            request.endCallback();
        }
        if (request.objectCallback != null)
        {
            request.objectCallback(request.parameter);
        }
    }

    /// <summary>
    /// Shows again the roles and the screens hidden for the sequence.
    /// </summary>
    static void RestoreStage()
    {
        if (invisibleRoleIds.Count > 0)
        {
            Singleton<Stage>.Inst.SetRolesVisible(invisibleRoleIds);
            invisibleRoleIds.Clear();
        }
        if (transparentUI != null)
        {
            UIs.SetAllAlphaOpaque(transparentUI);
            transparentUI = null;
        }
    }

    static string GetSeqName(ushort seqId)
    {
        return "SEQ_" + seqId.ToString("00000");
    }

    static IEnumerator GetSeqObject(ushort seqId, System.Action<GameObject> result)
    {
        GameObject seqObj;
        if (seqData.TryGetValue(seqId, out seqObj) && seqObj)
        {
            result(seqObj);
            yield break;
        }

        GameObject prefab;
        if (!preLoadData.TryGetValue(seqId, out prefab) || !prefab)
        {
            RMSUnityObject resource = new RMSUnityObject();
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(GetSeqName(seqId), resource)).coroutine;
            prefab = resource.data as GameObject;
            if (!prefab)
            {
                result(null);
                yield break;
            }
            preLoadData[seqId] = prefab;
        }

        seqObj = Object.Instantiate(prefab) as GameObject;
        seqObj.name = prefab.name;
        seqObj.transform.parent = SquenceMgrObj.transform;
        seqData[seqId] = seqObj;
        result(seqObj);
    }

    /// <summary>
    /// Ends the sequence with this id (once it plays) by jumping to its end.
    /// </summary>
    public static void Skip(ushort seqId)
    {
        if (current != null && current.seqId == seqId)
        {
            skipRequested = true;
        }
    }

    /// <summary>
    /// A role that appears while a sequence plays and is hidden for it; it shows again at the end.
    /// </summary>
    public static void AddInvisibleRoleID(uint roleId)
    {
        invisibleRoleIds.Add(roleId);
    }

    public static void SetAutoSkipTime(float time)
    {
        autoSkipTime = time;
        if (currentSeq)
        {
            SquencerTimeCounter counter = currentSeq.GetComponent<SquencerTimeCounter>();
            if (counter)
            {
                counter.Restart();
            }
        }
    }

    /// <summary>
    /// A tap on the dialog: the waiting dialog event moves on.
    /// </summary>
    public static void ContinueDialogSeq()
    {
        if (nowDialog != null)
        {
            nowDialog.PlayDialog();
        }
    }

    /// <summary>
    /// Skip on the dialog: the sequence jumps to its next dialog event, or to its end when no
    /// dialog is left, after which callback runs.
    /// </summary>
    public static void SkipToNextDiaglogPoint(CallBack callback)
    {
        if (!currentSeq)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        float runningTime = currentSeq.RunningTime;
        float nextTime = currentSeq.Duration;
        foreach (Event_DialogBase dialog in currentSeq.GetComponentsInChildren<Event_DialogBase>(true))
        {
            if (dialog != nowDialog && dialog.FireTime > runningTime && dialog.FireTime < nextTime)
            {
                nextTime = dialog.FireTime;
            }
        }

        nowDialog = null;
        currentSeq.SkipTimelineTo(nextTime);
        currentSeq.Play();
        if (nextTime >= currentSeq.Duration)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Stops the sequence playing and drops the waiting ones, with no callbacks: the stage is
    /// going away.
    /// </summary>
    public static void Clear()
    {
        waitQueue.Clear();
        if (currentSeq)
        {
            currentSeq.Stop();
            currentSeq.gameObject.SetActive(false);
        }
        RestoreStage();
        current = null;
        currentSeq = null;
        nowDialog = null;
        nowDialogRoleID = 0;
    }

    /// <summary>
    /// Destroys the kept sequence objects, which are bound to the stage's roles.
    /// </summary>
    public static void ClearSeqData()
    {
        foreach (GameObject seqObj in seqData.Values)
        {
            if (seqObj)
            {
                Object.Destroy(seqObj);
            }
        }
        seqData.Clear();
    }

    public static void ClearPreLoadData()
    {
        preLoadData.Clear();
    }

    /// <summary>
    /// Back to the start state, for a new login.
    /// </summary>
    public static void Reset()
    {
        Clear();
        ClearSeqData();
        ClearPreLoadData();
        autoSkipTime = 3f;
    }
}
