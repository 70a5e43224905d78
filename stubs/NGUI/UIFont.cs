// Stands in for NGUI: UIFont, a bitmap font that labels name. The glyphs are not here.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
