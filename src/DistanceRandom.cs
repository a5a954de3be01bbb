/*
 * Picks random map waypoints that are at least distance from the player, no farther than
 * GlobalDefine.MaxFarFlushDistance, and not reserved. flushUsedState reserves the waypoints near a
 * position under a state slot, a bit from 1 to 29 set in each matching AimUsedWP entry and in
 * curAllUsedState; removeUsedState frees it. Bit 0 is a skip flag that findAim rebuilds on each
 * call.
 */
using UnityEngine;

public class DistanceRandom  {
	
	private MapInfo mapInfo;
	private int[] AimUsedWP;
	private int curUsedState;
	
	public int curAllUsedState;
	
	private Transform Player;
	private float distance=300;
	
	public DistanceRandom(MapInfo mapInfo , float distance,Transform player){
		this.mapInfo=mapInfo;
		this.distance=distance;
		this.Player = player;
	}
	
	public void init(){
		
		if(AimUsedWP==null)
			AimUsedWP = new int[mapInfo.getWayPointCnt()];
		
		for (int i=0, max =AimUsedWP.Length; i<max; i++) {
			
			AimUsedWP[i]=0;
		}
		
		// Slot 0 is never handed out, which keeps bit 0 free for the skip flag.
		curUsedState=1;
	}
	
	public Vector3 getFoundWayPosition(){
		return mapInfo.getWayPoint (findAim ()+1);
	}
	public int getFoundWayIndex(){
		return findAim ()+1;
	}
	
	public int flushUsedState(Vector3 position){
		
		int state = curUsedState;
		
		for (int j=0, max =AimUsedWP.Length; j<max; j++) {
			// Map waypoints are numbered from 1. Waypoints that are not near get this slot's bit
			// cleared, which drops stale marks from an earlier use of the slot.
			if(MyMathf.HuffDis(position , mapInfo.getWayPoint (j+1))<distance)
				AimUsedWP[j]|=(1<<(curUsedState&31));
			else
				AimUsedWP[j]&=~(1<<(curUsedState&31));
			
		}
		
		curAllUsedState |= (1<<(curUsedState&31));
		
		addCurUsedState ();
		return state;
	}
	
	public void removeUsedState(int state){
		
		// Only the global mask is cleared here. Waypoint bits stay until the wrap in
		// addCurUsedState or the state's next reservation, but findAim masks them out.
		curAllUsedState &= ~(1<<(state&31));
		
	}
	
	private int findAim() {
		
		int count;
		int index=0;
		
		count = AimUsedWP.Length;
		Vector3 playerPos = Player.position;
		
		for (int j=0, max =AimUsedWP.Length; j<max; j++) {
			
			AimUsedWP[j]/=2;
			AimUsedWP[j]*=2;
			
			
			float dis=MyMathf.HuffDis(playerPos,mapInfo.getWayPoint (j+1));
			
			if((AimUsedWP[j]&curAllUsedState)!=0 || dis<distance || dis >GlobalDefine.MaxFarFlushDistance ){
				//Jump the WayPoint
				AimUsedWP[j]|=1;
				count--;
				
			}
			
		}
		
		// With no candidate, the far limit is raised to 10000 for every user of GlobalDefine and
		// the search runs once more; if there is still none, index 0 (waypoint 1) is returned.
		if(count<=0 && GlobalDefine.MaxFarFlushDistance !=10000){
	
			GlobalDefine.MaxFarFlushDistance = 10000;
			
			return findAim ();

		}
		
		int randomIndex = Random.Range(0,count);
		
		int validC=0;
		for (int j=0, max =AimUsedWP.Length; j<max; j++) {
			
			//Find a WayPoint
			if((AimUsedWP[j]&1)==0){
				
				
				// Takes the randomIndex-th unskipped waypoint; for example, count 3 and
				// randomIndex 1 picks the second eligible one.
				if(validC==randomIndex){
					index=j;

					break;
				}
				else{
					validC++;
				}
			}
			
			
		}
		return index;
	}
	
	
	private void addCurUsedState(){
		
		int nextState = curUsedState+1;

		while (nextState<30 && isCurStateInUsed(nextState)) {
			
			nextState++;
			
		}
		
		if(nextState<30)
		{
			curUsedState = nextState;
		}
		else
		{
			
			// Wrapping strips freed slots' bits from every waypoint, then searches again from slot
			// 1.
			curUsedState  = 0;
			
			flushAllUsedState();
			
			addCurUsedState();
		}
		
		
		
	}
	
	
	private bool isCurStateInUsed( int state){
		
		
		return  ! ( ( (1<<state) & curAllUsedState )==0);
		
	}
	
	private void flushAllUsedState(){
		
		
		for (int j=0, max =AimUsedWP.Length; j<max; j++) {
			
			
			AimUsedWP[j]&=curAllUsedState;

		}
		
		
	}
	
}
