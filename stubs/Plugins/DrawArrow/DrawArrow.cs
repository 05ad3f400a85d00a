// Stand-in for the DrawArrow gizmo helper: draws an arrow (shaft and two head lines) through Gizmos, which
// shows nothing outside the editor.
using UnityEngine;

public static class DrawArrow
{
	public static void ForGizmo(Vector3 pos, Vector3 direction, Vector3 up, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20f)
	{
		Gizmos.DrawRay(pos, direction);
		if (direction == Vector3.zero)
			return;
		Quaternion look = Quaternion.LookRotation(direction, up);
		Vector3 right = look * (Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * Vector3.forward);
		Vector3 left = look * (Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * Vector3.forward);
		Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
		Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
	}
}
