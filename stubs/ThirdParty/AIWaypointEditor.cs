// Plain stand-in of the waypoint editor package's editor component for AI flush points: the
// name prefix and folder of the points it made (src/MapInfo.cs reads them).
using UnityEngine;

public class AIWaypointEditor : MonoBehaviour
{
	public string preName;
	public string folderName;
}
