/// <summary>
/// Shared enumerations cover pages, guns, AI behaviours, car levels and kinds, control schemes,
/// game modes, tasks, windows, screens and parts. Many carry explicit numeric values that other
/// code can store or compare, so renumbering a member can change what saved or compared values
/// mean.
/// </summary>
public enum PageKind{
	
	car = 0,
	weapon = 1,
	none = 2,
	
}

public enum GunKind
{

    singleMachineGun = 0,
    doubleMachineGun = 1,
    singleRocket = 2,
    doubleRocket = 3, 
    singleTrackMissile = 4,
    doubleTrackMissile = 5,
    /// <summary>
    /// None sits after the six gun kinds at value 6, so the real guns occupy 0 to 5.
    /// </summary>
    None = 6

}

public enum AIKind{
	
	ChaseAI = 0,
	RacingAI = 1,
	EscapeAI = 2,
}

/// <summary>
/// No explicit values are given, so the members take 0 to 14 in declared order; inserting one
/// shifts every later value.
/// </summary>
public enum CarLevel{
	FP , 
	FM , 
	FA , 
	FS , 
    FR,
    SP , 
	SM , 
	SA , 
	SS , 
    SR,
    TP , 
	TM , 
	TA , 
	TS , 
    TR
}

public enum CarControlKind{
	Buttons = 0,
	SteerWheelButtons = 1,
	AutoAccGravity = 2,
	AutoAccButtons= 3,
	Gravity = 4,
}

public enum CarActivity{
	
	Null = 0,
	wait = 1,
	active = 2,
}

public enum AICarKind{
	/// <summary>
	/// Declared on one line with explicit values 0, 1 and 2.
	/// </summary>
	BackGroundCar = 0, AICar = 1, Player = 2
}

public enum GameModel{
	
	chase = 0,
	escape = 1,
	racingRank = 2,
	racingRound = 3,
	racingKeepSpeed = 4,
}

public enum ChaseDirection{
	Left = 0,
	Right = 1,
	Forward = 2,
	Behind = 3,
}

public enum ChaseAIState{
	
	Searching = 0 , Stopping = 1 , Catching = 2 , Following = 3 , Attackting = 4
}

public enum CarKind{
	sportsCar,
	policeCar,
	offRoadCar
}

public enum CarType{
		
	speedCar = 0 , // 超速类
		
	meatWagon = 1, // 高续航
		
	offRoadCar = 2 // 高越野
}

public enum CarPartType{
	Engine = 0,
	CarBody = 1,
	Underpan = 2,
	Electric = 3,
	/// <summary>
	/// CarPartCnt is 4, the count of the four part types before it rather than a part itself, which
	/// suits it as an array size or loop bound.
	/// </summary>
	CarPartCnt = 4,
}

/// <summary>
/// 1-7 are the task ids of EscapeModelData.Task1-3, in the order of PriceDefine.TaskString.
/// RacingRound is only used in the HUD and lies outside 1-7.
/// </summary>
public enum TaskType{
	ArrestCar = 1,
	DestroyCar = 2,
	CollectBadges = 3,
	DestroyFlags = 4,
	RacingRank = 5,
	SpeedReach = 6,
	RemainingBlood = 7,
	RacingRound = 8,
}

public enum WindowKind{
	achieveWindow,
	buyWindow,
	carUpgradeWindow,
	chooseCarScreen,
	CreditGroup,
	dailyWindow,
	gameModelSelectScreen,
	HintGroup,
	hotSailLittleWindow,
	hotsailWindow,
	levelSelectScreen,
	moneyWindow,
	playerInfoWindow,
	storeWindow,
	upgradeScreen,
	VideoGroup,
	weaponUpgradeWindow,
}

public enum ScreenKind{
	MainScreen,
	ChooseCarScreen,
	UpgradeScreen,
}

public enum PartType{
	GameOver,
	SixMission,
}
