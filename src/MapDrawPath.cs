/*
 * Draws a minimap route line from a player marker through the next few waypoints. initWayPoint
 * must run before drawing. It reads this scene's map center and scale, creates markers under
 * mapPosition from world X/Z, and appends the end line as the last waypoint. Each Update then
 * moves the player marker and rebuilds the LineRenderer across up to five points ahead of
 * curWayPoint, wrapping by modulo for multi-lap races.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapDrawPath: MonoBehaviour {

#region Class Private Field
	//line property
	private LineRenderer lineRenderer;
	
	//gameobject property
	private Transform Player;
	public List<Transform> WayPos ;
	
	//map axis
	private float centerX, centerY, scaleX, scaleY;
	
	/// <summary>
	/// maxWayPointCnt is waypoints per lap times laps; curWayPoint, set through setPlayerState,
	/// counts across laps toward it.
	/// </summary>
	private int curWayPoint = 0 , WayPointCnt = 1 , roundCnt = 1 , maxWayPointCnt = 1;
	
	//draw switch
	private bool isDraw = true;
	
	//render objects
	private Transform _Player,_EndLine;
#endregion
#region Class Base function
	// Use this for initialization
	void Start () {
		
	}
	
	// initial fields while using
	private void init(){
		
		// changjingKind is treated as 1-based, so scene 1 reads index 0 of the Util map tables.
		int changjingkind = GameState.Instance.changjingKind - 1;
		
		centerX = Util.RacingMapCenterX[changjingkind];
		centerY = Util.RacingMapCenterY[changjingkind];
		scaleX = Util.RacingMapScaleX[changjingkind];
		scaleY = Util.RacingMapScaleY[changjingkind];
		
		lineRenderer = gameObject.GetComponentInChildren<LineRenderer>();		
	}
	
	// regulize regular v3
	private Vector3 getRegularPos(Vector3 v3){
		// World X maps to local X and world Z to local Y, each offset by the center and divided by
		// the scale; e.g. x=110, centerX=100, scaleX=20 gives 0.5.
		return new Vector3((v3.x - centerX) / scaleX, (v3.z - centerY) / scaleY, 5.0f);
	}
	
	// set player state
	public void setPlayerState(int curPoint){
		curWayPoint = curPoint;
	}
	
	// initial waypoint
	public void initWayPoint(Transform player, Transform endLine, List<Transform> pos, Transform mapPosition, int _roundCnt){
		
		init();
		
		WayPos = new List<Transform>();
		Player = player;
		roundCnt = _roundCnt;
		
		_Player = new GameObject("Player").transform;
		_Player.parent = mapPosition;
		_Player.localPosition = getRegularPos(player.position);

		_EndLine = new GameObject("EndLine").transform;
		_EndLine.parent = mapPosition;
		_EndLine.localPosition = getRegularPos(endLine.position);

		for ( int i = 0 , len = pos.Count ; i < len ; i ++ ){

			Transform _item = new GameObject(string.Empty + i).transform;
			_item.parent = mapPosition;
			_item.localPosition = getRegularPos(pos[i].position);
			WayPos.Add(_item);
		}
	
		WayPos.Add(_EndLine);
		
		WayPointCnt =  WayPos.Count;
		maxWayPointCnt = WayPointCnt * roundCnt;
	}
	
	// draw a little line from player
	public void addDrawLine(int index,Vector3 pos){
		lineRenderer.SetPosition(index,pos);	
	}

	Vector3 tmpV3;
	Vector3 preV3;
	Vector3 nextV3;
#region line
	// draw vector curve
	private void Update(){
		
		if (isDraw && Player != null && !GameState.Instance.isGameOver){
			
			//move player position
			_Player.localPosition = getRegularPos(Player.position);
			
			int maxIndex = Mathf.Min(maxWayPointCnt, curWayPoint+5); 
			
			// Vertex 0 is the player, and each waypoint adds a lead-in point, the point and a
			// lead-out point; the last lead-out is skipped, so n waypoints need 3n vertices.
			lineRenderer.SetVertexCount((maxIndex - curWayPoint) * 3);
			
			// set player position
			tmpV3 = _Player.position;
			tmpV3.z = 395.0f;
			addDrawLine(0,tmpV3);
			preV3 = tmpV3;
						
			for ( int i = curWayPoint ; i < maxIndex ; i ++ ){
				
				// draw way points
				if (curWayPoint >= WayPointCnt){
					tmpV3 = WayPos[(i + 1) % WayPointCnt].position;
				}else{
					tmpV3 = WayPos[i % WayPointCnt].position;
				}
				
				tmpV3.z = 395.0f;
				// The lead-in and lead-out points lie one unit from the waypoint toward the
				// previous and next points, using the same lap shift for the next point.
				addDrawLine((i-curWayPoint) * 3 + 1,tmpV3 + (preV3 - tmpV3).normalized);
				addDrawLine((i-curWayPoint) * 3 + 2,tmpV3);
				
				if (i + 1 != maxIndex){
					nextV3 = WayPos[(i + (curWayPoint >= WayPointCnt ? 2 : 1)) % WayPointCnt].position;	
					addDrawLine((i-curWayPoint) * 3 + 3, tmpV3 + (nextV3 - tmpV3).normalized);
				}

				preV3 = tmpV3;
							
			}
				
		}
		
	}
#endregion
	
#region bezier curve
	/// <summary>
	/// Replaces the line with a curve that BezierPath builds from list, lifting each point 0.5 on
	/// Y; an empty list leaves the line untouched.
	/// </summary>
	private void drawBezierCurve(List<Vector3> list){
		
		if(list.Count > 0){
		
			List<Vector3> scApoints;
		
			BezierPath bPath = new BezierPath();
			scApoints = bPath.CreateCurve(list);
			lineRenderer.SetVertexCount(scApoints.Count);
		
			for (int i = 0 ; i < scApoints.Count ; i ++){
				
				Vector3 tmpV3 = scApoints[i];
				tmpV3 += new Vector3(0 , 0.5f , 0);
				lineRenderer.SetPosition(i , tmpV3);
			}
		}
	}
	
#endregion
#endregion
}
