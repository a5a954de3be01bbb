// Plain stand-in of the waypoint editor package's per-waypoint component: the speed stored on
// each racing waypoint (src/RacingGameDataCreater.cs reads and writes it).
using UnityEngine;

public class AIWaypoint : MonoBehaviour
{
	public int speed;
}
