/*
 * Draws one button per child of this transform while showGUI is set and no sequence is playing.
 * Clicking a button plays the sequence whose id comes from that child's name.
 */
using UnityEngine;

public class SeqGUIPlayer : MonoBehaviourEx
{
    public bool showGUI;
    void OnGUI()
    {
        if (!showGUI)
            return;

        if (SquencerMgr.isPlayingSeq)
            return;

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            if (GUI.Button(new Rect(10, 10 + i * 50, 50, 50), child.name))
            {
                // Takes five characters starting at index 4. For example, a child named
                // "Seq_10001" gives "10001". A name shorter than nine characters makes Substring
                // throw.
                string nameID = child.name.Substring(4, 5);
                SquencerMgr.Play((ushort)StringUtil.ToInt(nameID));
            }
        }
    }
}
