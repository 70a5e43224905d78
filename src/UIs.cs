/*
 * Loads UI prefabs into a registry of controllers keyed by name, then shows, hides and sequences
 * them for the rest of the game. StartLoad and LoadLocalUI create the controllers through the
 * LoadUI coroutines. Open loads a missing controller on demand before showing it. Controllers
 * flagged havePrevious form a back stack: opening one hides the previous top, and closing it shows
 * the one underneath again with its saved parameters. Requests made through OpenWaitUI, OpenTownUI
 * and OpenPushUI are not shown at once. Each frame Update opens at most one of them, records it in
 * currentWaitUI, and normally picks no other while that one stays visible.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// current must be set before SetAtlas runs, because SetAtlas uses it without a check; GetAtlas
/// returns null when it is absent.
/// </summary>
public class UIs : MonoBehaviourEx {
    /// <summary>
    /// Selects which of the six atlas fields SetAtlas writes and GetAtlas reads; any other byte
    /// value makes SetAtlas do nothing and GetAtlas return null.
    /// </summary>
    public enum EAtlas : byte {
        Common,
        Item,
        Npc,
        Skill,
        Achievement,
        Emoji,
    };
    /// <summary>
    /// A pending or stacked UI request: name is the controller's type name, which is also its
    /// uiDictionary key and GameObject name, and paramList is handed to SetVisible when the UI is
    /// shown.
    /// </summary>
    public struct UIInfo {
        public string name;
        public object[] paramList;

        public UIInfo(string name, object[] paramList) {
            this.name = name;
            this.paramList = paramList;
        }
    }
    private class ItemMessage {
        public string title;
        public RewardData[] rewards;

        public ItemMessage(string title, RewardData[] rewards) {
            this.title = title;
            this.rewards = rewards;
        }
    }

    // Load threshold
    public const float totalCount = 100;
    // Singleton
    public static UIs current;

    /// <summary>
    /// Written only through SetAtlas on the current instance; each stays null until then, and
    /// GetAtlas passes that null on.
    /// </summary>
    private UIAtlas commonAtlas;
    private UIAtlas itemAtlas;
    private UIAtlas npcAtlas;
    private UIAtlas skillAtlas;
    private UIAtlas achieveAtlas;
    private UIAtlas emojiAtlas;

    public static UIFont battleNumber;

    // message
    public static string currentWaitUI = string.Empty;
    /// <summary>
    /// Requests from OpenWaitUI, opened by Update in order, one at a time, in any stage and ahead
    /// of the town and push requests.
    /// </summary>
    private static Queue<UIInfo> waitUIQueue = new Queue<UIInfo>();
    /// <summary>
    /// Requests from OpenTownUI, opened by Update only in town or while UIName.uiTeach is visible,
    /// and only when the wait queue is empty and UIWaiting is hidden.
    /// </summary>
    private static Queue<UIInfo> townUIQueue = new Queue<UIInfo>();
    /// <summary>
    /// Entries from OpenPushUI used like a stack: Update reopens the last entry whenever nothing
    /// else is waiting, and it stays there until ClosePushUI removes it.
    /// </summary>
    private static List<UIInfo> pushUIList = new List<UIInfo>();

    // UI view manager
    private static Stack<UIInfo> prevUIStack = new Stack<UIInfo>();
    /// <summary>
    /// Registry keyed by controller type name. LoadUI adds entries and UnloadDownloadUI removes
    /// them; Visible and GetUI treat a missing key as hidden or null.
    /// </summary>
    private static Dictionary<string, UIController> uiDictionary = new Dictionary<string, UIController>();
    private bool inTown;
    private bool inTeach;
    /// <summary>
    /// Scratch slot for the request Update is examining; its value means nothing between frames.
    /// </summary>
    private UIInfo uiInfo;

    /// <summary>
    /// A negative value marks the scale as not yet computed; the getter caches the first result and
    /// never computes it again, even if the screen size changes.
    /// </summary>
    private static float uiScale = -1;

    /// <summary>
    /// Screen width relative to a 1024-pixel reference, for example 2048 pixels wide gives 2.
    /// </summary>
    float screenScale { get { return Screen.width / 1024f; } }
    /// <summary>
    /// Reference width divided by actual screen width, for example a UIRoot manualWidth of 1024 on
    /// a 2048-pixel screen gives 0.5. Without a UIRoot both widths are Screen.width, so the cached
    /// value is 1.
    /// </summary>
    public static float scale {
        get {
            if(uiScale < 0) {
                float screenWidth = UIRoot.list.Count > 0 ? UIRoot.list[0].manualWidth : Screen.width;
                float currentWidth = Screen.width;
                uiScale = screenWidth / currentWidth;
            }

            return uiScale;
        }
    }

    private void Awake() {
        current = this;

        // Keeping this object across scene loads keeps current and its atlas fields valid; the
        // static queues and registry persist either way.
        DontDestroyOnLoad(gameObject);
    }

    private void Update() {
        if(Input.touchCount > 0) {
            for(int i = 0; i < Input.touchCount; ++i) {
                Touch touch = Input.GetTouch(i);
                if(touch.phase == TouchPhase.Began) {
                    // Turns the pixel position, whose origin is bottom-left, into an offset from
                    // the screen centre in 1024-wide units: x 1536 on a 2048-wide screen gives
                    // (1536 - 1024) / 2 = 256.
                    Effect.Play(5020, false, 5, transform, new Vector3(touch.position.x - Screen.width / 2, touch.position.y - Screen.height / 2, 0) / screenScale);
                }
            }
        } else {
            if(Input.GetMouseButtonDown(0)) {
                Effect.Play(5020, false, 5, transform, new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height/2, 0) / screenScale);
            }
        }

        // queue UI
        inTown = Singleton<Stage>.Inst.kind == EStage.Town;
        // Both flags are recomputed every frame before any queue is examined.
        inTeach = Visible(UIName.uiTeach);

        // A new request is picked only once the last queued UI is hidden, and an empty
        // currentWaitUI counts as hidden. UIName.uiTeach never blocks, because it is cleared here
        // even while visible.
        if(!Visible(currentWaitUI) || currentWaitUI.Equals(UIName.uiTeach)) {
            currentWaitUI = string.Empty;
            // The wait queue takes priority over everything else in the same frame.
            if(waitUIQueue.Count > 0) {
                uiInfo = waitUIQueue.Dequeue();
                currentWaitUI = uiInfo.name;
                Open(uiInfo.name, uiInfo.paramList);
            } else if(!Visible<UIWaiting>()) {
                if(townUIQueue.Count > 0 && (inTown || inTeach)) {
                    // Peek rather than Dequeue: each hold below returns and leaves the head in
                    // place for a later frame. These returns also skip the alpha block at the end
                    // of Update.
                    uiInfo = townUIQueue.Peek();
                    // While UIName.uiTeach is visible, an announcement at the head waits, and so
                    // do item box, level-up and check box outside town; the tutorial is dimmed to
                    // 0.05 only while a sequence plays.
                    if(inTeach) {
                        if(uiInfo.name.Equals(typeof(UIAnnouncement).ToString())) {
                            GetUI<UITeach>().SetTeachAlpha(SquencerMgr.IsPlaying ? 0.05f : 1);
                            return;
                        }
                        
                        if(!inTown) {
                            if(uiInfo.name.Equals(typeof(UIGetItemBox).ToString()) || uiInfo.name.Equals(typeof(UILevelUp).ToString()) || uiInfo.name.Equals(typeof(UICheckBox).ToString())) {
                                GetUI<UITeach>().SetTeachAlpha(SquencerMgr.IsPlaying ? 0.05f : 1);
                                return;
                            }
                        }
                        
                        // A queued UITeach waits while inTeach holds, and the tutorial alpha is
                        // forced to 1.
                        if(uiInfo.name.Equals(typeof(UITeach).ToString())) {
                            GetUI<UITeach>().SetTeachAlpha(1);
                            return;
                        }
                    } else {
                        // Outside the tutorial, Teach.CheckWaitOpenUI decides whether a queued
                        // UITeach keeps waiting; any other UI waits while a UI of the same name is
                        // already visible.
                        if(uiInfo.name.Equals(typeof(UITeach).ToString())) {
                            if(Singleton<Teach>.Inst.CheckWaitOpenUI(uiInfo)) {
                                return;
                            }
                        } else if(Visible(uiInfo.name)) {
                            return;
                        }
                    }
                    
                    uiInfo = townUIQueue.Dequeue();
                    // A UIImprove with entries after it is not opened this frame. It moves to the
                    // back, or is dropped when the next entry is also UIImprove: [Improve,
                    // LevelUp] becomes [LevelUp, Improve], and [Improve, Improve, X] becomes
                    // [Improve, X]. A lone UIImprove opens normally.
                    if(uiInfo.name.Equals(typeof(UIImprove).ToString()) && townUIQueue.Count > 0) {
                        if(!townUIQueue.Peek().name.Equals(typeof(UIImprove).ToString())) {
                            townUIQueue.Enqueue(uiInfo);
                        }
                        
                        return;
                    }

                    currentWaitUI = uiInfo.name;
                    Open(uiInfo.name, uiInfo.paramList);
                } else {
                    // With no town requests, the first pending quick-equip entry is shown in town
                    // outside the tutorial unless UIName.uiLittleMary is visible, and it is
                    // removed from the list once opened.
                    if(inTown && !inTeach) {
                        if(Singleton<Item>.Inst.quickEquipList.Count > 0 && !Visible(UIName.uiLittleMary)) {
                            Open(typeof(UIQuickEquip).ToString(), new object[] { Singleton<Item>.Inst.quickEquipList[0] });
                            currentWaitUI = typeof(UIQuickEquip).ToString();
                            Singleton<Item>.Inst.quickEquipList.RemoveAt(0);
                        }
                    }
                }
                // Runs after the branches above, so the push list is used only if none of them set
                // currentWaitUI. The last entry is opened but not removed; if it is hidden without
                // ClosePushUI, it is reopened when these conditions next hold.
                if(string.IsNullOrEmpty(currentWaitUI) && pushUIList.Count > 0 && (inTown || Visible(UIName.uiActivity_SingleTransport))) {
                    uiInfo = pushUIList[pushUIList.Count - 1];
                    currentWaitUI = uiInfo.name;
                    Open(uiInfo.name, uiInfo.paramList);
                }
            }
        }

        // While UIName.uiTeach is visible, it is dimmed to 0.05 under any other visible queued UI
        // except the item hint, the tutorial itself and UIName.uiImprove; otherwise its alpha is 0
        // during a sequence and 1 when no sequence plays.
        if(inTeach) {
            if(Visible(currentWaitUI) && !currentWaitUI.Equals(UIName.uiItemHint) && !currentWaitUI.Equals(UIName.uiTeach) && !currentWaitUI.Equals(UIName.uiImprove)) {
                GetUI<UITeach>().SetTeachAlpha(0.05f);
            } else {
                GetUI<UITeach>().SetTeachAlpha(SquencerMgr.IsPlaying ? 0 : 1);
            }
        }
    }

    public static void SetAtlas(EAtlas kind, UIAtlas atlas) {
        switch (kind) {
            case EAtlas.Common:
                current.commonAtlas = atlas;
                break;
            case EAtlas.Item:
                current.itemAtlas = atlas;
                break;
            case EAtlas.Npc:
                current.npcAtlas = atlas;
                break;
            case EAtlas.Skill:
                current.skillAtlas = atlas;
                break;
            case EAtlas.Achievement:
                current.achieveAtlas = atlas;
                break;
            case EAtlas.Emoji:
                current.emojiAtlas = atlas;
                break;
        }
    }

    /// <summary>
    /// Returns null when no instance exists, when that atlas was never set, or for an unknown kind.
    /// </summary>
    public static UIAtlas GetAtlas(EAtlas kind) {
        if(!current) {
            return null;
        }

        switch(kind) {
            case EAtlas.Common:
                return current.commonAtlas;
            case EAtlas.Item:
                return current.itemAtlas;
            case EAtlas.Npc:
                return current.npcAtlas;
            case EAtlas.Skill:
                return current.skillAtlas;
            case EAtlas.Achievement:
                return current.achieveAtlas;
            case EAtlas.Emoji:
                return current.emojiAtlas;
            default:
                return null;
        }
    }

    /// <summary>
    /// Looks the controller up by T's type name, so it finds only UIs registered under that name;
    /// when T is not loaded it returns default, which is null for class types.
    /// </summary>
    public static T GetUI<T>() {
        UIController uiController = GetUI(typeof(T).ToString());
        if(uiController != null)  {
            return (T)Convert.ChangeType(uiController, typeof(T));
        }
        return default(T);
    }

    private static UIController GetUI(string uiName) {
        return uiDictionary.ContainsKey(uiName) ? uiDictionary[uiName] : null;
    }

    public static bool Visible<T>() {
        return Visible(typeof(T).ToString());
    }
    /// <summary>
    /// Reads the GameObject's activeSelf rather than the controller's isVisible, which Close and
    /// CloseAll use; an unloaded name counts as hidden.
    /// </summary>
    private static bool Visible(string uiName) {
        return uiDictionary.ContainsKey(uiName) ? uiDictionary[uiName].gameObject.activeSelf : false;
    }

    public static void OpenUI<T>(params object[] paramList) {
        Open(typeof(T).ToString(), paramList);
    }
    /// <summary>
    /// For a name not yet loaded, shows UIWaiting, starts LoadUI and returns, so the UI is not
    /// visible on return; LoadThenOpen finishes the open later. A havePrevious UI hides the current
    /// stack top and pushes itself: opening B over A leaves [A, B] with A hidden.
    /// </summary>
    private static void Open(string uiName, object[] paramList) {
        D.Log("Open " + uiName);
        if(!uiDictionary.ContainsKey(uiName)) {
            OpenUI<UIWaiting>(UIWaiting.EWaiting.LoadUI);
            CoroutineMgr.StartCoroutineEx(LoadUI(uiName, paramList, LoadThenOpen));
            return;
        }

        UIController ui = uiDictionary[uiName];
        if(ui.havePrevious) {
            if(prevUIStack.Count > 0) {
                UIController prevUI = GetUI(prevUIStack.Peek().name);
                if(prevUI)
                    prevUI.SetVisible(false);
            }
            prevUIStack.Push(new UIInfo(uiName, paramList));
        }
        ui.SetVisible(true, parameters: paramList);

        // Reports the open to the tutorial system only for controllers that opt in through
        // CheckUITeach.
        if(ui.CheckUITeach()) {
            Singleton<Teach>.Inst.CheckTeach(ETeachKind.NewHand, ETeachCondition.WaitUI, uiName);
        }
    }
    /// <summary>
    /// Callback after an on-demand load: closes the waiting indicator, then repeats Open's stack
    /// and show steps. It indexes uiDictionary directly, so the load must have registered the name.
    /// </summary>
    private static void LoadThenOpen(string uiName, object[] paramList) {
        CloseUI<UIWaiting>(UIWaiting.EWaiting.LoadUI);

        UIController ui = uiDictionary[uiName];
        if(ui.havePrevious) {
            if(prevUIStack.Count > 0) {
                UIController prevUI = GetUI(prevUIStack.Peek().name);
                if(prevUI)
                    prevUI.SetVisible(false);
            }
            prevUIStack.Push(new UIInfo(uiName, paramList));
        }
        ui.SetVisible(true, parameters: paramList);

        if(ui.CheckUITeach()) {
            Singleton<Teach>.Inst.CheckTeach(ETeachKind.NewHand, ETeachCondition.WaitUI, uiName);
        }
    }

    /// <summary>
    /// An empty name clears the whole back stack. Otherwise it pops down to and including the
    /// newest entry with that name and discards those entries: [A, B, C] with B gives [A]. If the
    /// name is absent, the stack is rebuilt unchanged. No UI is shown or hidden here.
    /// </summary>
    public static void ClearUIStack(string uiName = "") {
        if(string.IsNullOrEmpty(uiName)) {
            prevUIStack.Clear();
        } else {
            Stack<UIInfo> tempStack = new Stack<UIInfo>();
            bool isInStack = false;
            while(prevUIStack.Count > 0) {
                UIInfo info = prevUIStack.Pop();
                tempStack.Push(info);
                if(string.Equals(info.name, uiName)) {
                    isInStack = true;
                    break;
                }
            }
            // Popping into tempStack and back restores the original order.
            if(!isInStack) {
                while(tempStack.Count > 0) {
                    prevUIStack.Push(tempStack.Pop());
                }
            }
        }
    }

    /// <summary>
    /// Same scan as ClearUIStack, but it always restores the stack, so it only reports whether the
    /// name is present; a null or empty name gives false.
    /// </summary>
    public static bool InUIStack(string uiName) {
        bool result = false;
        if(!string.IsNullOrEmpty(uiName)) {
            Stack<UIInfo> tempStack = new Stack<UIInfo>();
            while(prevUIStack.Count > 0) {
                UIInfo info = prevUIStack.Pop();
                tempStack.Push(info);
                if(string.Equals(info.name, uiName)) {
                    result = true;
                    break;
                }
            }
            while(tempStack.Count > 0) {
                prevUIStack.Push(tempStack.Pop());
            }
        }
        return result;
    }

    /// <summary>
    /// Hides each visible controller directly through SetVisible, skipping UIMessage and the
    /// excluded names. No tutorial checks run, and the town queue and push list are kept, so Update
    /// can reopen the last push entry.
    /// </summary>
    public static void CloseAll(string[] excludeUI = null) {
        ClearUIStack();
        ClearWaitUI();
        var except = false;
        foreach (var name in uiDictionary.Keys) {
            if (!uiDictionary[name].isVisible) {
                continue;
            }
            if(name.Equals(typeof(UIMessage).ToString())) {
                continue;
            }

            except = false;
            if(excludeUI != null) {
                for(int i = 0; i < excludeUI.Length; ++i) {
                    if(name.Equals(excludeUI[i])) {
                        except = true;
                        break;
                    }
                }
            }
            if(except) {
                continue;
            }
            uiDictionary[name].SetVisible(false, parameters: null);
        }
    }
    /// <summary>
    /// Besides hiding T, removes T from the push list when it is the last entry there, so Update
    /// won't reopen it.
    /// </summary>
    public static void CloseUI<T>(params object[] paramList) {
        Close(typeof(T).ToString(), paramList);
        ClosePushUI<T>();
    }
    /// <summary>
    /// Does nothing for an unloaded or already hidden UI. The back stack is popped only when this
    /// UI is its top; the new top is then shown again with the parameters it was opened with.
    /// Closing B from [A, B] pops B and shows A again.
    /// </summary>
    private static void Close(string uiName, object[] paramList) {
        D.Log("Close " + uiName);
        if(!uiDictionary.ContainsKey(uiName)) {
            return;
        }

        UIController ui = uiDictionary[uiName];
        if (!ui.isVisible) {
            return;
        }

        if(ui.havePrevious && prevUIStack.Count > 0) {
            if(string.Equals(prevUIStack.Peek().name, uiName)) {
                prevUIStack.Pop();
            }
        }
        uiDictionary[uiName].SetVisible(false, parameters: paramList);
        if(ui.CheckUITeach()) {
            Singleton<Teach>.Inst.CheckTeach(ETeachKind.NewHand, ETeachCondition.CloseUI, uiName);
        }
        // Called on every close of a visible UI, whether or not the UI opts into tutorial checks.
        Singleton<Teach>.Inst.CheckTempQueue();
        if(ui.havePrevious && prevUIStack.Count > 0) {
            UIController prevUI = GetUI(prevUIStack.Peek().name);
            if(prevUI)
                prevUI.SetVisible(true, true, prevUIStack.Peek().paramList);
        }
    }

    /// <summary>
    /// Sets the alpha of each visible UI that has a UIPanel, except names in exception, and returns
    /// the changed names so SetAllAlphaOpaque can restore exactly those.
    /// </summary>
    public static string[] SetAllVisibleUITransparent(float alpha, string[] exception = null) {
        List<string> list = new List<string>();
        foreach(string uiName in uiDictionary.Keys) {
            if(uiDictionary[uiName].isVisible) {
                if(exception != null) {
                    bool isExcept = false;
                    foreach (string except in exception) {
                        if (string.Equals(uiName, except)) {
                            isExcept = true;
                            break;
                        }
                    }
                    if (isExcept) {
                        continue;
                    }
                }

                UIPanel uiPanel = uiDictionary[uiName].gameObject.GetComponent<UIPanel>();
                if(uiPanel) {
                    list.Add(uiName);
                    uiPanel.alpha = alpha;
                }
            }
        }
        return list.ToArray();
    }
    /// <summary>
    /// Given names, sets alpha 1 on each one that is loaded and has a UIPanel, visible or not; with
    /// null or empty input, on every visible UI.
    /// </summary>
    public static void SetAllAlphaOpaque(string[] nameAy = null) {
        if(nameAy != null && nameAy.Length > 0) {
            foreach(string name in nameAy) {
                if(uiDictionary.ContainsKey(name)) {
                    UIPanel uiPanel = uiDictionary[name].gameObject.GetComponent<UIPanel>();
                    if(uiPanel) {
                        uiPanel.alpha = 1;
                    }
                }
            }
        } else {
            foreach(string uiName in uiDictionary.Keys) {
                if(uiDictionary[uiName].isVisible) {
                    UIPanel uiPanel = uiDictionary[uiName].gameObject.GetComponent<UIPanel>();
                    if(uiPanel) {
                        uiPanel.alpha = 1;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// True when some visible UI is not listed in exception; with a null exception, any visible UI
    /// counts.
    /// </summary>
    public static bool CheckHaveOpenUI(string[] exception = null) {
        bool isExcept;
        foreach(string uiName in uiDictionary.Keys) {
            if(uiDictionary[uiName].isVisible) {
                if(exception == null) {
                    return true;
                } else {
                    isExcept = false;
                    foreach(string except in exception) {
                        if(string.Equals(uiName, except)) {
                            isExcept = true;
                        }
                    }
                    if(!isExcept) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether the back stack has entries; the wait queue is not checked.
    /// </summary>
    public static bool CheckHaveWaitUI() {
        return prevUIStack.Count > 0;
    }

    private static IEnumerator LoadUI<T>(bool fromLocal = false) { return LoadUI(typeof(T).ToString(), fromLocal); }
    /// <summary>
    /// Runs the load to completion, then calls endLoad with the same name and parameters; Open
    /// passes LoadThenOpen here.
    /// </summary>
    private static IEnumerator LoadUI(string uiName, object[] paramList, Action<string, object[]> endLoad) {
        yield return LoadUI(uiName);
        if(endLoad != null) {
            endLoad(uiName, paramList);
        }
    }
    /// <summary>
    /// The prefab name drops the first two characters of the UI name and prefixes "UI_", so UIMain
    /// gives UI_Main and names need at least two characters. Local UIs come from the LocalUI folder
    /// in Resources; others come through RMS.LoadEx into tempObject.
    /// </summary>
    private static IEnumerator LoadUI(string uiName, bool fromLocal = false) {
        // Ends before counting when no UIRoot exists, so StartLoad's wait on loadedCount needs a
        // UIRoot.
        if(UIRoot.list.Count <= 0) {
            yield break;
        }
        RMSUnityObject tempObject = new RMSUnityObject();
        string prefabName = "UI_" + uiName.Remove(0, 2);
        if(fromLocal) {
            tempObject.data = Resources.Load("LocalUI/" + prefabName);
        } else {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(prefabName, tempObject)).coroutine;
        }
        // Counted after each load attempt, whether or not it found anything, which lets
        // StartLoad's wait finish.
        loadedCount++;
        if(tempObject.data != null) {
            GameObject uiObject = Instantiate(tempObject.data) as GameObject;
            if(uiObject != null) {
                uiObject.name = uiName;
                uiObject.transform.parent = UIRoot.list[0].transform;
                // The prefab must carry a component whose type name equals uiName; otherwise the
                // instance stays in the scene but is never registered.
                UIController uiController = (UIController)uiObject.GetComponent(uiName);
                if(uiController != null) {
                    uiController.CompleteLoad(!fromLocal);
                    // Dictionary.Add throws if the name is already registered, so a UI has to be
                    // removed before it is loaded again; StartLoad calls UnloadDownloadUI first.
                    uiDictionary.Add(uiName, uiController);
                }
            } else {
                Debug.LogWarning(uiName + " Instantiate Fail !!");
            }
        } else {
            Debug.LogWarning(uiName + " Resource Not Found !!");
        }
    }

    /// <summary>
    /// Center and marquee messages are dropped while UIName.uiActivity_Feast or
    /// UIName.uiActivity_OOXX is visible, and when UIMessage is not loaded.
    /// </summary>
    public static void AddCenterMessage(string message) {
        if(IsInActivity()) return;
        UIMessage uiMessage = GetUI<UIMessage>();
        if(uiMessage != null) {
            uiMessage.ShowCenterMessage(message);
        }
    }
    public static void AddMarqueeMessage(string message) {
        if(IsInActivity()) return;
        UIMessage uiMessage = GetUI<UIMessage>();
        if(uiMessage != null) {
            uiMessage.ShowMarqueeMessage(message);
        }
    }

    private static bool IsInActivity() {
        if(Visible(UIName.uiActivity_Feast) ||
            Visible(UIName.uiActivity_OOXX)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Skips unknown achievement ids; unlike the center and marquee messages, it is not suppressed
    /// during those activities.
    /// </summary>
    public static void AddAchievementMessage(ushort achievementId) {
        if(!Singleton<Data>.Inst.achievementData.ContainsKey(achievementId)) {
            return;
        }

        UIMessage uiMessage = GetUI<UIMessage>();
        if(uiMessage != null) {
            uiMessage.ShowAchievementMessage(Text.Get(Singleton<Data>.Inst.achievementData[achievementId].name), Function.GetAchievementPicture(achievementId));
        }
    }

    /// <summary>
    /// Both screen-effect helpers do nothing until UICameraEffect is loaded.
    /// </summary>
    public static void ShowFullScreenEmit(Color color, float duration, Ease frontEase = Ease.Linear, Ease backEase = Ease.Linear) {
        UICameraEffect uiCameraEffect = GetUI<UICameraEffect>();
        if(uiCameraEffect != null) {
            uiCameraEffect.StartEmitColor(color, duration, frontEase, backEase);
        }
    }
    public static void ShowFullScreenColor(Color color, float duration, Ease frontEase = Ease.Linear, Ease backEase = Ease.Linear) {
        UICameraEffect uiCameraEffect = GetUI<UICameraEffect>();
        if(uiCameraEffect != null) {
            uiCameraEffect.StartColor(color, duration, frontEase, backEase);
        }
    }

    /// <summary>
    /// Queued for Update, which shows the newest entry when nothing else is waiting.
    /// </summary>
    public static void OpenPushUI<T>(params object[] paramList) {
        pushUIList.Add(new UIInfo(typeof(T).ToString(), paramList));
    }
    /// <summary>
    /// Removes only the last entry, and only when it is T; an earlier entry for T stays. paramList
    /// is not used.
    /// </summary>
    public static void ClosePushUI<T>(params object[] paramList) {
        if(pushUIList.Count > 0) {
            if(pushUIList[pushUIList.Count - 1].name == typeof(T).ToString()) {
                pushUIList.RemoveAt(pushUIList.Count - 1);
            }
        }
    }

    /// <summary>
    /// Update opens it on a later frame, in order, once the game is in town or during the tutorial.
    /// </summary>
    public static void OpenTownUI<T>(params object[] paramList) {
        townUIQueue.Enqueue(new UIInfo(typeof(T).ToString(), paramList));
    }

    /// <summary>
    /// Opened by Update on a later frame, ahead of any town or push request.
    /// </summary>
    public static void OpenWaitUI<T>(params object[] paramList) {
        waitUIQueue.Enqueue(new UIInfo(typeof(T).ToString(), paramList));
    }

    /// <summary>
    /// When UIImprove is the only town request, opens it immediately instead of through Update, so
    /// the stage and currentWaitUI checks don't apply; with any other queue contents it does
    /// nothing.
    /// </summary>
    public static void ReOpenUIImprove() {
        if(townUIQueue.Count == 1) {
            if(townUIQueue.Peek().name.Equals(typeof(UIImprove).ToString())) {
                townUIQueue.Clear();
                OpenUI<UIImprove>();
            }
        }
    }

    /// <summary>
    /// Clearing currentWaitUI lets Update pick the next request even if the current one is still
    /// visible.
    /// </summary>
    public static void ClearWaitUI() {
        waitUIQueue.Clear();
        currentWaitUI = string.Empty;
    }

    /// <summary>
    /// As with ClearWaitUI, clearing currentWaitUI frees Update to open the next request at once.
    /// </summary>
    public static void ClearTownUI() {
        townUIQueue.Clear();
        currentWaitUI = string.Empty;
    }

    // load processing
    public static float loadedCount = 0;
    public static float loadProgress {
        // The fraction runs from 0 to 1 over the 100 startup loads, for example 33 loaded gives
        // 0.33.
        get { return loadedCount / totalCount; }
    }

    /// <summary>
    /// Resets the counter, unloads downloaded UIs so their names can be registered again, and holds
    /// the RMS lock "UI" until every load has counted. The atlas UI loads first; the other 99 loads
    /// then start ten per frame, nine in the last batch, without waiting for each other.
    /// </summary>
    public static IEnumerator StartLoad() {
        loadedCount = 0;

        UnloadDownloadUI();

        RMS.AddRMSLock("UI");

        // Awaited on its own before any other UI starts loading.
        yield return CoroutineMgr.StartCoroutineEx(LoadUI<UIAtlasHEP>()).coroutine;

        CoroutineMgr.StartCoroutineEx(LoadUI<UITeach>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIBattle>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIChat>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UICreateRole>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDeploy>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDialog>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIGetItemBox>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIItemHint>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIJoystick>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UILoginAward>());

        // Each yield lets one frame pass before the next batch starts.
        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMain>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIPuzzle>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIStageStart>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWarrior>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISkill>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIStageEnd>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISuit>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISuitView>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDungeon>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDungeonTeam>());

        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIContract>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMarket>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIStore>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISocial>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIPlayerHint>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMission>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIAchievement>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISetting>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UITutorial>());
        
        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UILevelUp>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIPortal>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIExchange>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIInn>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIGuild>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UICameraEffect>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIChooseFriend>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_Ambush>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_Warrior>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIAssistant>());
        
        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UILeaderboard>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIVIP>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIHUD>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_BlackBoard>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIQuickEquip>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_OOXX>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_DropCup>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMovieCut>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIScratch>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivityEnd>());
        
        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIAnnouncement>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_Feast>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_PublicEnemy>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISearchWarrior>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIAppraiser>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIHotkeySetting>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIGetFunction>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UICheckOtherPlayer>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIImprove>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIRelation>());
        
        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIEnhanceResult>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWarriorInfo>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UINewWarrior>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWarriorStarUp>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UILimitReward>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_ThroughStage>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIResultItem>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMoneyCome>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_DrawLots>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_SingleTransport>());

        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIUseItemBox>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIGemEffect>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDropEquipInfo>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UICountTonic>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_EndlessTower>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIComposite>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWardrobe>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIPassPowerMed>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UICompositeFightEnd>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIGuildActivity_RobTransport>());
        
        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWarriorFly>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_ArathiBasin>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_ArathiBasin_Defense>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIChange>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivityItemGuide>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_PVP>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMissMa>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_TreasureYang>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UILittleMary>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISelectReincarnationCareer>());

        yield return null;
        CoroutineMgr.StartCoroutineEx(LoadUI<UIBattleShip>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIFilterItem>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWarriorStory>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_HonorGift>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_PVPRoom>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIActivity_3V3>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UISDKShow>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIFurnace>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMosaic>());

        // StartLoad counts 100 LoadUI calls, and each one adds 1 to loadedCount even when its
        // prefab is missing. So this wait ends only when all 100 are done. If a LoadUI call is
        // added without raising totalCount, the wait ends early. If one is removed without
        // lowering it, the wait never ends and the RMS lock stays held.
        while(loadedCount < totalCount) {
            yield return null;
        }

        // Released only after the counter reaches totalCount.
        RMS.DelRMSLock("UI");
    }

    /// <summary>
    /// Loads the bundled UIs from Resources without waiting for them. Each still adds to
    /// loadedCount, which StartLoad resets when it starts. These complete with false, whereas RMS
    /// loads pass true.
    /// </summary>
    public static void LoadLocalUI() {
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWaiting>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UICheckBox>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UIInputBox>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UIMessage>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UICountBox>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UIImageBox>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UILogin>(true));
    }

    /// <summary>
    /// Copies the keys first because removing from uiDictionary while enumerating its Keys would
    /// throw. Destroys and unregisters each controller whose isDownload is set and keeps the rest.
    /// </summary>
    public static void UnloadDownloadUI() {
        string[] keys = new string[uiDictionary.Count];
        uiDictionary.Keys.CopyTo(keys, 0);
        UIController UI;
        for(int i = 0; i < keys.Length; ++i) {
            if(!uiDictionary.TryGetValue(keys[i], out UI)) {
                continue;
            }
            if(!UI.isDownload) {
                continue;
            }
            Destroy(UI.gameObject);
            uiDictionary.Remove(keys[i]);
        }
    }
}
