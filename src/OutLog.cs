/*
 * Draws an on-screen debug overlay with IMGUI. Init seeds Dic with a Menu button, OnGUI draws one
 * button per Dic entry and calls its handler, and DoMenu rebuilds Dic to add or drop Info and Log.
 * DoInfo and DoLog add or remove TDebugPanel entries, which OnGUI stacks downward while the menu
 * is open. Conditional("LOG") strips only calls to these methods from callers lacking that symbol;
 * Unity still invokes OnGUI and Update itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class OutLog : MonoSingleton<OutLog>
{
    const float Button_H = 40f;
    const float Button_W = 80f;
    const float Panel_H = 300f;
    const float Panel_W = 300f;

    bool Flag_Menu;
    bool Flag_Info;
    bool Flag_Log;
    
    GUIStyle LogStyle;//消息panel
    string mMemory;//内存
    /// <summary>
    /// Each message list has a Position_ field that keeps its scroll offset between frames.
    /// </summary>
    List<string> LogList = new List<string>();
    Vector2 Position_Log = Vector2.zero;
    List<string> ErrorList = new List<string>();
    Vector2 Position_Error = Vector2.zero;
    List<string> WarmList = new List<string>();
    Vector2 Position_Warm = Vector2.zero;

    List<string> InfoList = new List<string>();
    Vector2 Position_Info = Vector2.zero;
    
    Rect Panel_In = new Rect(0, 0, 100, 100);
    string longString = string.Empty;
    FPS mFps = new FPS();
    float mTimeCount = 1;
    Dictionary<string, TDebugEvent> Dic = new Dictionary<string, TDebugEvent>();//按钮MENU

    List<TDebugPanel> PanelList = new List<TDebugPanel>();

    DebugShowKind showkind { get; set; }

    /// <summary>
    /// 调用开始
    /// </summary>
    [System.Diagnostics.Conditional("LOG")]
    public void Open()
    {
        D.Log("Debug Start"); 
        
    }
    /// <summary>
    /// Until DoMenu opens the full menu, only the Menu button is shown.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        Application.RegisterLogCallback(HandleLog);

        
        Dic.Add("Menu", DoMenu);
    }
    [System.Diagnostics.Conditional("LOG")]
    void ShowLog()
    {
        GUI.color = Color.white;
        Position_Log = GUILayout.BeginScrollView(Position_Log, LogStyle, GUILayout.Width(Panel_In.width), GUILayout.Height(Panel_In.height));

        longString = string.Empty;
        // Walks backward so the newest entry is on top; the separator is added only once text
        // exists, so leading empty entries add no blank line.
        for (int i = LogList.Count - 1; i >= 0; --i)
        {
            if (!string.IsNullOrEmpty(longString))
                longString += "\n";
            longString += LogList[i];
        }
        GUI.color = Color.white;
        GUILayout.Label(longString);
        GUILayout.EndScrollView();
    }
    [System.Diagnostics.Conditional("LOG")]
    void ShowError()
    {
        GUI.color = Color.white;
        Position_Error = GUILayout.BeginScrollView(Position_Error, LogStyle, GUILayout.Width(Panel_In.width), GUILayout.Height(Panel_In.height));

        longString = string.Empty;
        for (int i = ErrorList.Count - 1; i >= 0; --i)
        {
            if (!string.IsNullOrEmpty(longString))
                longString += "\n";
            longString += ErrorList[i];
        }
        GUI.color = Color.red;
        GUILayout.Label(longString);
        GUILayout.EndScrollView();
    }
    [System.Diagnostics.Conditional("LOG")]
    void ShowWarm()
    {
        GUI.color = Color.white;
        Position_Warm = GUILayout.BeginScrollView(Position_Warm, LogStyle, GUILayout.Width(Panel_In.width), GUILayout.Height(Panel_In.height));
        longString = string.Empty;
        for (int i = WarmList.Count - 1; i >= 0; --i)
        {
            if (!string.IsNullOrEmpty(longString))
                longString += "\n";
            longString += WarmList[i];
        }
        GUI.color = Color.yellow;
        GUILayout.Label(longString);
        GUILayout.EndScrollView();
    }

    void ShowDebugMsg(object value)
    {
        Rect rect = (Rect)value;
        GUILayout.BeginArea(rect);
        if (GUI.Button(new Rect(0, 0, Button_W, Button_H), "Clear"))
        {
        }
        if (GUI.Button(new Rect(0, Button_H, Button_W, Button_H), "Log"))
        {
            showkind = DebugShowKind.Log;
        }

        if (GUI.Button(new Rect(Button_W, Button_H, Button_W, Button_H), "Error"))
        {
            showkind = DebugShowKind.Error;
        }
        if (GUI.Button(new Rect(Button_W * 2, Button_H, Button_W, Button_H), "Warm"))
        {
            showkind = DebugShowKind.Warm;
        }

        // The content area starts Button_W (80) from the top, the height of the two 40-high button
        // rows; a 240 by 600 panel leaves 240 by 520. ShowLog, ShowError and ShowWarm size their
        // scroll views from Panel_In.
        MonoSingleton<OutLog>.Inst.Panel_In = new Rect(0, Button_W, rect.width, rect.height - Button_W);


        GUILayout.BeginArea(MonoSingleton<OutLog>.Inst.Panel_In);
        switch (showkind)
        {
            case DebugShowKind.Log:
                break;
            case DebugShowKind.Error:
                break;
            case DebugShowKind.Warm:
                break;
        }
        GUILayout.EndArea();
        GUILayout.EndArea();
    }
    string getDef()
    {
        string content = string.Empty;
        content += "TW, ";
        content += "Release, ";
        return content;
    }

    /// <summary>
    /// Rebuilds the lines on every draw, so FPS and memory are current each frame.
    /// </summary>
    void ShowInfo(object value)
    {
        Rect rect = (Rect)value;
        InfoList.Clear();
        InfoList.Add (string.Format("Define: {0}",  getDef()));
        InfoList.Add(string.Format("FPS: {0}", mFps.Show()));
        InfoList.Add(string.Format("Screen Size : {0} X {1}", Screen.width, Screen.height));
        InfoList.Add(string.Format("Memory : {0}", mMemory));
        GUILayout.BeginArea(rect);
        GUI.color = Color.white;
        Position_Info = GUILayout.BeginScrollView(Position_Info, LogStyle, GUILayout.Width(rect.width), GUILayout.Height(rect.height));
        longString = string.Empty;
        for (int i = 0; i < InfoList.Count; ++i)
        {
            if (!string.IsNullOrEmpty(longString))
                longString += "\n";
            longString += InfoList[i];
        }
        GUI.color = Color.white;
        GUILayout.Label(longString);
        GUILayout.EndScrollView();
        GUILayout.EndArea();

    }
    [System.Diagnostics.Conditional("LOG")]
    void ClearDebug()
    {
        // Empties only the list selected in showkind.
        switch (showkind)
        {
            case DebugShowKind.Log:
                MonoSingleton<OutLog>.Inst.LogList.Clear();
                break;
            case DebugShowKind.Error:
                MonoSingleton<OutLog>.Inst.ErrorList.Clear();
                break;
            case DebugShowKind.Warm:
                MonoSingleton<OutLog>.Inst.WarmList.Clear();
                break;
        }
    }

    [System.Diagnostics.Conditional("LOG")]
    void log(object format, params object[] paramList)
    {
        // An entry reads index, message, then the first eight characters of the time of day
        // (hours, minutes, seconds); a format that is not a string adds nothing.
        if (format is string)
            LogList.Add(string.Format("{0}:{1} {2}", LogList.Count, format as string, System.DateTime.Now.TimeOfDay.ToString().Substring(0, 8)));
    }
    [System.Diagnostics.Conditional("LOG")]
    void warn(object format, params object[] paramList)
    {
        if (format is string)
            WarmList.Add(string.Format("{0}:{1} {2}", WarmList.Count, format as string, System.DateTime.Now.TimeOfDay.ToString().Substring(0, 8)));
    }

    [System.Diagnostics.Conditional("LOG")]
    void error(object format, params object[] paramList)
    {
        if (format is string)
            ErrorList.Add(string.Format("{0}:{1} {2}", ErrorList.Count, format as string, System.DateTime.Now.TimeOfDay.ToString().Substring(0, 8)));
    }

    [System.Diagnostics.Conditional("LOG")]
    void CaculateMem()
    {
        // Refreshes mMemory about once per second of frame time.
        mTimeCount -= Time.deltaTime;
        if (mTimeCount <= 0)
        {
            mMemory = ConvertSize(ReadTotalMem() * 1024);
            mTimeCount = 1;
        }
    }

    /// <summary>
    /// Divides by 1024 while the quotient exceeds 1, e.g. 3145728 gives 3072 Kb, then "3.00 Mb";
    /// exactly 1024 stays "1024.00 Byte".
    /// </summary>
    string ConvertSize(long size)
    {
        double number = size;
        string unit = "Byte";
        if ((number / 1024) > 1)
        {
            number = number / 1024;
            unit = "Kb";
        }
        if ((number / 1024) > 1)
        {
            number = number / 1024;
            unit = "Mb";
        }
        if ((number / 1024) > 1)
        {
            number = number / 1024;
            unit = "Gb";
        }
        return string.Format("{0} {1}", number.ToString("0.00"), unit);
    }

    int ReadTotalMem()
    {
        int mem = 0;
        return mem;
    }

    [System.Diagnostics.Conditional("LOG")]
    void OnGUI()
    {
        GUI.skin.GetStyle("label").fontSize = 12;
        GUI.skin.GetStyle("Button").fontSize = 12;

        int i = 0;
        foreach (KeyValuePair<string, TDebugEvent> mKeyValuePair in Dic)
        {
            if (GUI.Button(new Rect(Button_W * i, 0, Button_W, Button_H), mKeyValuePair.Key))
            {
                mKeyValuePair.Value(null);
                // Stops after a click because DoMenu clears and refills Dic, and enumerating a
                // changed Dictionary further would throw.
                break;
            }
            ++i;
        }
        if (!Flag_Menu) return;

        float p = 0;
        for (int j = 0; j < PanelList.Count; j++)
        {
            // Panels start at x 10 and y 50, below the button row, each placed lower by the
            // heights before it; only the stored Panel size is used.
            PanelList[j].DebugEvent(new Rect(10, 50 + p, PanelList[j].Panel.width, PanelList[j].Panel.height));
            p += PanelList[j].Panel.height;
        }

    }

    /// <summary>
    /// Turning on appends a 240 by 600 panel drawn by ShowDebugMsg; turning off removes every
    /// ShowLog panel, walking backward so RemoveAt skips nothing.
    /// </summary>
    void DoLog(object value)
    {
        Flag_Log = !Flag_Log;
        if (Flag_Log)
            PanelList.Add(new TDebugPanel("ShowLog", new TDebugEvent(ShowDebugMsg), new Rect(0, 0, 240, 600)));
        else
            for (int i = PanelList.Count - 1; i >= 0; --i)
            {
                if (PanelList[i].Name == "ShowLog")
                    PanelList.RemoveAt(i);
            }
    }

    void DoInfo(object value)
    {
        Flag_Info = !Flag_Info;
        if (Flag_Info)
            PanelList.Add(new TDebugPanel("ShowInfo", new TDebugEvent(ShowInfo), new Rect(0, 0, 200, 100)));
        else
            for (int i = PanelList.Count - 1; i >= 0; --i)
            {
                if (PanelList[i].Name == "ShowInfo")
                    PanelList.RemoveAt(i);
            }
    }

    /// <summary>
    /// Both branches add Menu first, so the toggle button survives the rebuild and each key appears
    /// once.
    /// </summary>
    void DoMenu(object value)
    {
        Flag_Menu = !Flag_Menu;
        Dic.Clear();
        if (Flag_Menu)
        {
            Dic.Add("Menu", DoMenu);
            Dic.Add("Info", DoInfo);
            Dic.Add("Log", DoLog);
        }
        else
        {
            Dic.Add("Menu", DoMenu);
        }
    }

    [System.Diagnostics.Conditional("LOG")]
    void Update()
    {
        mFps.Update();
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Log)
        {

        }
        if (type == LogType.Warning)
        {

        }
        if (type == LogType.Error)
        {

        }
        else if (type == LogType.Exception)
        {

        }
        if (type == LogType.Assert)
        {

        }
    }
}



/// <summary>
/// DoLog and DoInfo match Name to remove the panel, DebugEvent draws it, and OnGUI reads only
/// Panel's width and height.
/// </summary>
public class TDebugPanel
{
    public string Name { get; set; }
    public TDebugEvent DebugEvent { get; set; }
    public Rect Panel { get; set; }
    public TDebugPanel(string _Name, TDebugEvent _DebugEvent, Rect _Panel)
    {
        this.Name = _Name;
        this.DebugEvent = _DebugEvent;
        this.Panel = _Panel;
    }
}
