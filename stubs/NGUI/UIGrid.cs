// Stands in for NGUI: UIGrid, which lays its active children out in rows (Horizontal) or columns (Vertical) of
// cellWidth x cellHeight, maxPerLine to a line (0 for one line), in the order of the children. It lays them out
// once it is enabled or its object is shown, then turns itself off: enabling it again lays them out again.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	bool mReposition = false;

	void OnEnable()
	{
		mReposition = true;
	}

	void Update()
	{
		if (!mReposition) return;
		Reposition();
		enabled = false;
	}

	/// <summary>Places the children in their cells now.</summary>
	public void Reposition()
	{
		mReposition = false;
		Transform t = transform;
		int x = 0, y = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
