// Plain stand-in of the waypoint editor package's editor component for map waypoints: the name
// prefix and folder of the points it made (src/MapInfo.cs, src/RacingGameDataCreater.cs read them).
using UnityEngine;

public class MapPointEditor : MonoBehaviour
{
	public string preName;
	public string folderName;
}
