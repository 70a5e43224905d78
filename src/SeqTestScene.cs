/*
 * Boots a test scene for sequences. It strips the editor placeholder bodies and loads the local
 * UI. Next it awaits, one after another, the resource path, resource, data, UI and combine
 * loaders. Then it builds each SeqPlantModelSetter's role and body and, in play mode, autoplays
 * the assigned sequencer. OnGUI shows a Play button only after setup finishes and while nothing is
 * playing.
 */
using UnityEngine;
using System.Collections;
using WellFired;
using System.Collections.Generic;

public class SeqTestScene : MonoBehaviourEx
{
    public USSequencer autoPlaySeq;
    bool init;

    IEnumerator Start()
    {
        // The setters are collected once, so the same array serves both the placeholder cleanup
        // and the later Init loop.
        SeqPlantModelSetter[] plantsetters = FindObjectsOfType<SeqPlantModelSetter>();
        foreach (var set in plantsetters)
        {
            set.DestoryTempModle();
        }

        UIs.LoadLocalUI();

        yield return CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(RMS.StartLoad()).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(Data.Inst.StartLoad()).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(UIs.StartLoad()).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(CombineManager.StartLoad()).coroutine;

        foreach (var set in plantsetters)
        {
            set.Init();
            // Setters are initialised one at a time; the next one starts only after the previous
            // body has loaded.
            yield return CoroutineMgr.StartCoroutineEx(set.UpdateBody()).coroutine;
        }

        if (autoPlaySeq && Application.isPlaying)
        {
            D.Log("Start Play Seq!");
            SquencerMgr.TestPlay(autoPlaySeq);
        }
        else
        {
            D.Log("No Seq is Set to play 0.0");
        }
        // Set last, so the Play button can't appear while loading is still under way.
        init = true;
    }

    void OnGUI()
    {
        if (!init)
            return;

        if (SquencerMgr.IsPlaying)
            return;

        if (GUI.Button(new Rect(10, 10, 50, 50), "Play"))
        {
            SquencerMgr.TestPlay(autoPlaySeq);
        }
    }
}
