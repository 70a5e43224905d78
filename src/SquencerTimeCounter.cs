using UnityEngine;

/// <summary>
/// Moves the sequence's dialog on by itself under auto battle: the dialog events enable it while a
/// line shows, and once the line has stayed SquencerMgr.autoSkipTime seconds the waiting dialog
/// event is told to continue, as a tap on the dialog would.
/// </summary>
public class SquencerTimeCounter : MonoBehaviour
{
    private float elapsed;

    private void OnEnable()
    {
        elapsed = 0f;
    }

    /// <summary>
    /// A new line starts its time from zero.
    /// </summary>
    public void Restart()
    {
        elapsed = 0f;
    }

    private void Update()
    {
        if (SquencerMgr.nowDialog == null)
        {
            return;
        }

        elapsed += Time.deltaTime;
        if (elapsed >= SquencerMgr.autoSkipTime)
        {
            elapsed = 0f;
            SquencerMgr.ContinueDialogSeq();
        }
    }
}
