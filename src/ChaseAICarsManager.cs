/*
 * Runs only in escape mode. Start builds a pool for the level's AI car data and resets the shared
 * Util.flushChaseAICar counter. Update ticks the pool every frame, then counts play time while
 * Util.isFlushChaseAICars is set. Once flushDeltaTime has passed and the map gives a flush point,
 * addChaseCar takes a pooled car, resets it, faces it at the player and makes it a chase AI.
 */
using UnityEngine;

/// <summary>
/// Escape mode: every CarFlushTime seconds a pursuer starts at the flush point the map's rule gives for the player's road.
/// </summary>
public class ChaseAICarsManager : MonoBehaviour {
	private AICarPoolManager chaseAICarPool;
	private PlayerCarObjectManager carObjManager;
	private MapInfo mapInfo;
	private EscapeCarInfo playerCarInfo;
	private float flushDeltaTime;
	private float passTime;

	void Start()
	{
		// Outside escape mode chaseAICarPool stays null, and Update's null check then does
		// nothing.
		if (GameState.Instance.gameModel != GameModel.escape)
		{
			return;
		}
		carObjManager = GetComponent<PlayerCarObjectManager>();
		mapInfo = GetComponent<MapInfo>();
		EscapeModelData escapeModelData = AttributionInfo.escapeModelDatas[GameState.Instance.missionLevel];
		flushDeltaTime = escapeModelData.CarFlushTime;
		chaseAICarPool = new AICarPoolManager(escapeModelData.AICarDataIndex, GlobalDefine.MaxShowEscapeAIcarNum);
		playerCarInfo = carObjManager.Player.GetComponent<EscapeCarInfo>();
		Util.flushChaseAICar = 0;
		passTime = 0;
	}

	void Update()
	{
		if (chaseAICarPool == null)
		{
			return;
		}
		chaseAICarPool.update();
		if (!GameState.Instance.isGameStart || GameState.Instance.isGameOver || !Util.isFlushChaseAICars)
		{
			return;
		}
		passTime += Time.deltaTime;
		if (passTime < flushDeltaTime)
		{
			return;
		}
		// FlushRule[from][to] is the flush point for a player on the road from→to; -1 none.
		int flushPoint = mapInfo.getFlushRuleWayPoint(playerCarInfo.curPoint, playerCarInfo.nextPoint);
		// Waypoints are 1-based, so this skips the -1 of no rule; passTime is kept, so a car
		// starts on the first frame the player reaches a road with a rule.
		if (flushPoint > 0)
		{
			passTime = 0;
			addChaseCar(mapInfo.getChaseAIFlushPoint(flushPoint));
		}
	}

	private void addChaseCar(Vector3 position)
	{
		PoolItem item = chaseAICarPool.getItem();
		// With the pool used up no car starts, and passTime was already reset, so the next try
		// waits a full flushDeltaTime.
		if (item == null)
		{
			return;
		}
		GameObject newObj = item.getObject();
		AICarData aiCarData = AttributionInfo.AICarDatas[item.Index];
		CarControl carCtl = newObj.GetComponent<CarControl>();
		// initData clears input and speed; setAICarInfo then sets this car's stats and refills its
		// blood to the new HP.
		carCtl.initData();
		carCtl.setAICarInfo(aiCarData);
		Transform carTransform = newObj.transform;
		carTransform.position = new Vector3(position.x, carCtl.carY + GameState.Instance.groundY, position.z);
		// Facing the player: the cars drive along -forward.
		Vector3 playerPosition = carObjManager.Player.transform.position;
		carTransform.LookAt(new Vector3(playerPosition.x, carTransform.position.y, playerPosition.z));
		carTransform.Rotate(carTransform.up, 180);
		newObj.rigidbody.velocity = Vector3.zero;

		AIController aiCtrl = newObj.GetComponent<AIController>();
		aiCtrl.aiKind = AIKind.ChaseAI;
		// Each car takes the next shared index, starting at 0, which AIController turns into the
		// side of the player it chases from.
		aiCtrl.setEscapeCarIndex(Util.flushChaseAICar++);
		aiCtrl.setTargetCar(carObjManager.Player);
		// Called last because it creates the driver from aiKind and the target set above.
		aiCtrl.initGameData(aiCarData.IQLevel);
	}
}
