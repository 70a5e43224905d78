// Stands in for NGUI: UIDragObject, which lets the user drag an object about; no pointer drags here.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
}
