/*
 * Schedules callbacks to fire after a delay, but only while the game is in a given stage.
 * StartTimer launches a single polling coroutine that samples Time.time into time every 0.3
 * seconds and then runs UpdateDelegate. UpdateDelegate fires and removes every entry whose stage
 * kind, optional stage id and deadline all match. SetDelegate computes deadlines from the sampled
 * time, so StartTimer should run before anything is scheduled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class StageTimer
{
    public class StageTimerData
    {
        public Action trigger;
        public double triggerTime;
        public EStage stageKind;
        public ushort stageid;

        public StageTimerData(Action d, double time, EStage kind, ushort id)
        {
            trigger = d;
            triggerTime = time;
            stageKind = kind;
            stageid = id;
        }
    }

    public static double time = 0;

    public static Coroutine coroutine;

    /// <summary>
    /// Because time only advances on these ticks, a callback can fire up to about this long after
    /// its deadline.
    /// </summary>
    private static float updateInterval = 0.3f;
    private static ushort preframeStageId = 0;
     private static List<StageTimerData> dataStacks = new List<StageTimerData>();


    public static void StartTimer()
    {
        if (coroutine == null)
        {
            coroutine = CoroutineMgr.StartCoroutineEx(UpdateTime()).coroutine;
        }
        time = Time.time;
    }

    static IEnumerator UpdateTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(updateInterval);
            time = Time.time;
            if (preframeStageId != Singleton<Stage>.Inst.stageId)
            {
                preframeStageId = Singleton<Stage>.Inst.stageId;
            }
            UpdateDelegate();
        }
    }

    /// <summary>
    /// Drops all pending entries, but the polling coroutine keeps running.
    /// </summary>
    public static void Clear()
    {
        dataStacks.Clear();
    }

    static void UpdateDelegate()
    {
        if (dataStacks.Count == 0)
            return;
        List<StageTimerData> removeList = new List<StageTimerData>();

        for (int i = 0; i < dataStacks.Count; i++)
        {
            if (dataStacks[i].stageKind != Singleton<Stage>.Inst.kind)
                continue;
            // A stageid of 0 matches any stage of the right kind.
            if (dataStacks[i].stageid != 0 && dataStacks[i].stageid != Singleton<Stage>.Inst.stageId)
                continue;
            // The comparison is strictly earlier. Scheduled at time 10.0 with a 2-second delay,
            // the deadline 12.0 fires on the first tick whose sampled time exceeds 12.0, such as
            // 12.3.
            if (dataStacks[i].triggerTime < time)
            {
                dataStacks[i].trigger();
                removeList.Add(dataStacks[i]);
            }
        }
        // Removal happens after the scan, so the loop's indices stay valid while entries fire.
        for (int i = 0; i < removeList.Count; i++)
        {
            dataStacks.Remove(removeList[i]);
        }
    }

    /// <summary>
    /// Removes only the first entry whose delegate compares equal; any other schedules of the same
    /// callback stay.
    /// </summary>
    public static void DeleteDelegate(Action dele)
    {
        for (int i = 0; i < dataStacks.Count; i++)
        {
            if (dataStacks[i].trigger == dele)
            {
                dataStacks.RemoveAt(i);
                break;
            }
        }
    }

    public static void SetDelegate(Action dele, double triggerTime, EStage kind, ushort stageid = 0)
    {
        StageTimerData info = new StageTimerData(dele, time + triggerTime, kind, stageid);
        dataStacks.Add(info);
    }
}
