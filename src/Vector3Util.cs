using UnityEngine;

/// <summary>
/// Conversions between engine vectors and the positions the packets carry.
/// </summary>
public static class Vector3Util
{
    public static HEVector3 ToHEVector3(this Vector3 vector)
    {
        return new HEVector3(vector);
    }
}
