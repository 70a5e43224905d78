// Stands in for NGUI: UIDragScrollView, which hands a drag on its object to a scroll view; no pointer drags here.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
