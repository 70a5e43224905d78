/*
 * Holds one record row's labels for result, career, name, level, enhance, score and description,
 * plus an assigned index.
 */
using UnityEngine;

public class CompositeRecordController : MonoBehaviourEx {

    public uint index
    {
        get;
        set;
    }

	public UILabel label_Result;
	public UILabel label_Career;
	public UILabel label_Name;
	public UILabel label_Lv;
	public UILabel label_Enhance;
	public UILabel label_Score;
	public UILabel label_Des;
}
