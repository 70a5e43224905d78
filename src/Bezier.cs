/*
 * Evaluates a quadratic Bezier curve from startNode through the control point middleNode to
 * endNode. It can also compute a control point offset from the start-to-end chord.
 */
using UnityEngine;

public class Bezier
{
    public Vector3 startNode;
    public Vector3 endNode;

	//控制点。
	public Vector3 middleNode;
	
    // Return a point on a Bezier multiNode, determined by weight.
    public Vector3 PointOnBezier( float bezierWeight )
    {
        bezierWeight = Mathf.Clamp01( bezierWeight );
        
		// Uses per-axis weights (1-t)², 2t(1-t) and t². For example, t = 0.5 gives 0.25·start +
		// 0.5·middle + 0.25·end, and t = 0 returns startNode.
		Vector3 l_vec = Vector3.zero;
		l_vec.x = startNode.x * (1 - bezierWeight) * (1 - bezierWeight) + endNode.x * bezierWeight * bezierWeight + middleNode.x * 2 * bezierWeight * (1 - bezierWeight); 
		l_vec.y = startNode.y * (1 - bezierWeight) * (1 - bezierWeight) + endNode.y * bezierWeight * bezierWeight + middleNode.y * 2 * bezierWeight * (1 - bezierWeight); 
		l_vec.z = startNode.z * (1 - bezierWeight) * (1 - bezierWeight) + endNode.z * bezierWeight * bezierWeight + middleNode.z * 2 * bezierWeight * (1 - bezierWeight);

        return l_vec;
    }

    public Vector3 CouculateMiddle( Vector3 height, float percent )
    {
        percent = Mathf.Clamp01( percent );
        float value = 1.0f - percent;

        // This is the point along the chord: percent 0 gives startNode and 1 gives endNode.
        Vector3 vectorPercent = new Vector3( startNode.x * value + endNode.x * percent, startNode.y * value + endNode.y * percent, startNode.z * value + endNode.z * percent );
        Vector3 temp = new Vector3( vectorPercent.x, vectorPercent.y, vectorPercent.z ) - height;
        // The scale is height's squared length divided by the distance from (chord point minus
        // height) to endNode. The chord point is then moved by height times that scale.
        float denominatot = height.magnitude * height.magnitude / Vector3.Distance( temp, endNode );
        return new Vector3( vectorPercent.x + denominatot * height.x, vectorPercent.y + height.y * denominatot, vectorPercent.z + height.z * denominatot );
    }
}
