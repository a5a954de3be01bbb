/*
 * Static math helpers for car code: a horizontal distance, speed in km/h, a race ranking score and
 * point-to-line distances.
 */
using UnityEngine;

public static class MyMathf
{
	public static float EPS = 1e-3f;
	public static float INF = 1e10f;
	
	
	public static float HuffDis(Vector3 v) 
	{
		// Sums the x and z magnitudes and ignores y; for (3, 5, -4) it gives 7.
		return Mathf.Abs(v.x) + Mathf.Abs(v.z);
	}

	public static float HuffDis(Vector3 v, Vector3 u)
	{
		return HuffDis(v - u);
	}

    public static float getCarSpeed(Vector3 velocity)
    {
        // Metres per second times 3.6 is km/h, rounded; 10 m/s gives 36.
        return Mathf.Round(velocity.magnitude * 3.6f);
    }
	
	public static double Min(double a, double b)
    {
    	return a > b ? b : a;
    }
    
    public static double Max(double a, double b)
    {
    	return a > b ? a : b;
    }
    
    public static int pow(int a, int b)
    {
    	int retValue = 1;
    	for(int i = 0; i < b; i ++)
    	{
    	    retValue *= a;
    	}
		return retValue;
    }
    
    public static float CalcRankPoint(int RoundTotleNum, int currentWaypoint, Vector3 carPosition, Transform currentWayPoint)
    {

        // Each waypoint step is worth 10000, so the distance term only orders cars on the same
        // waypoint. Example: 20 in total at waypoint 5 gives 150000 plus the distance.
        return  (RoundTotleNum - currentWaypoint) * 10000 + CalcPointToTransform(carPosition, currentWayPoint);

    }

    public static float CalcPointToTransform(Vector3 carPosition, Transform currentWayPoint)
    {
        // |offset × forward| is the distance from the line through the waypoint along its unit
        // forward axis.
        return Mathf.Abs (Vector3.Distance (Vector3.zero, Vector3.Cross (carPosition - currentWayPoint.position, currentWayPoint.forward)));
    }
	
    public static float calcPointToSegment(Vector3 seg1, Vector3 seg2)
    {
		return Mathf.Abs (Vector3.Distance (Vector3.zero, Vector3.Cross (seg1, seg2) / seg2.magnitude));
    }
}
