/*
 * Keeps the player's progress, inventory and options in static fields and stores them in Unity
 * PlayerPrefs, under keys made of a base string plus an array index. LoadData runs once per
 * process. It sizes the achievement arrays and can wipe preferences. It then either reads every
 * key back or, when no saved unlock level exists, builds defaults through initData. Last, it
 * applies the network day, the offline seconds and the upgrade timer manager. The add/set methods
 * change memory and bump achievement counters. Only addCoinCnt writes at once; everything else
 * waits for SaveData, which rewrites every key.
 */
using UnityEngine;

/// <summary>
/// Every member is static, so the class acts as one shared store for the whole game.
/// </summary>
public class Settings {
	/// <summary>
	/// isEditModel also holds back tutorial part one in isNeedTutuorPartOne.
	/// </summary>
	public static bool isTestModel = false;
	public static bool isEditModel = false;

	public static int editModelLevel = 0;
	/// <summary>
	/// When true, LoadData deletes all PlayerPrefs before it checks for a save, so the default path
	/// runs.
	/// </summary>
	public static bool isCleanData = false;
	/// <summary>
	/// Seconds added by AddOffLineTime. The hot-sale remaining time is hoteSailLeftTime minus this
	/// value, both when read and when saved.
	/// </summary>
	public static int onLineTime = 0;
	public static bool isFirstGotoMainScreen = false;
	/// <summary>
	/// Set to true whenever addBloodToolCnt spends tools (negative count); nothing shown here
	/// clears it.
	/// </summary>
	public static bool isFullBlood = false;
	/// <summary>
	/// Set by initNetTime: false when the platform reports a negative net time, true otherwise.
	/// </summary>
	public static bool isGotNet = false;
	public static bool isLoaded = false; //是否已经加载数了
	public static bool isFirstLoad = false;

	//存储文件保存的相关内容
	public static bool isShowHotSailOnMainScreen = false;
	public static bool isShowHotSailOnMainScreenPre = false;

	/// <summary>
	/// addWeapon sets this to the index it just unlocked; it stays -1 until then.
	/// </summary>
	public static int curBoughtWeaponId = -1;

	public static bool isCollisionTutored = true;

	public static bool isFireTutored = true;
	/// <summary>
	/// Twelve levels per group and four groups give 48 level slots. These size the per-level
	/// arrays, and setMedalCnt divides by this value.
	/// </summary>
	public static int EachChangjingLevelCnt = 12;
	public static int TotleLevelCnt = EachChangjingLevelCnt * 4;
	/// <summary>
	/// Private key strings. Indexed data appends the index to the base, so weapon 3's level is
	/// stored under "WeaponLevel" + 3.
	/// </summary>
	private static string CointCnt = "CoinCnt";
	private static string MedalCnt = "MedalCnt";
	private static string FixToolCnt = "FixToolCnt";
	private static string UpGradeToolCnt = "UpGradeToolCnt";
	private static string BloodToolCnt = "BloodToolCnt";

	/// <summary>
	/// Defaults for a fresh save. Apart from the coins, LoadData replaces these only when a save
	/// exists.
	/// </summary>
	private static int cointCnt = 800;
	private static int medalCnt = 0;
	private static int fixToolCnt = 0;
	private static int upGradeToolCnt = 1;
	private static int bloodToolCnt = 1;

	private static string WeaponLevel = "WeaponLevel";

	/// <summary>
	/// Car keys join this prefix, a field key and the car index, e.g. CarGradeStr + EngineGrade +
	/// 2.
	/// </summary>
	private static string CarGradeStr = "CarGradeInfo";
	private static string IsBought = "isBought";
	private static string CarBodyGrade = "carBodyGrade";
	private static string EletricGrade = "eletricGrade";
	private static string EngineGrade = "engineGrade";
	private static string UnderpanGrade = "underpanGrade";

	/// <summary>
	/// Timer keys for car parts and weapons; they are used with the same prefix-plus-index pattern.
	/// </summary>
	private static string CarBodyGradeLeftTime = "cBGLT";
	private static string EletricGradeLeftTime = "elGLT";
	private static string EngineGradeLeftTime = "enGLT";
	private static string UnderpanGradeLeftTime = "uGLT";
	private static string WeaponUpGradeLeftTime = "wGLT";

	private static string PlayerName = "PlayerName";
	private static string VIPName = "VIPCard";
	private static string VipCardBoughtDay = "VipCardBoughtDay";
	private static string HoteSailLeftTime = "HoteSailLeftTime";

	private static string CarFixLevel = "CarFixLevel";
	private static string CarFixLeftTime = "CarFixLeftTime";
	private static string DailyBonusGetted = "isDailyBonusGetted";
	private static string CurBonusDay = "CurBonusDay";
	private static string AchieveLevelLevelName = "AchieveLevel";
	private static string AchieveLevelValueName = "AchieveValue";
	private static string MedalLevelHeadName = "MedalLevel";
	private static string TotleGameTime = "TotleGameTime";
	private static string GameTimeSecond = "GameTimeSecond";
	private static string TotleUpgradeTime = "TotleUpgradeTime";
	private static string IsSoundOpen = "IsSoundOpen";
	private static string IsMusicOpen = "IsMusicOpen";
	private static string IsNotificationOpen = "IsNotificationOpen";
	private static string IsThirdPersonCamera = "IsThirdPersonCamera";

	private static string IsBagGiftBought = "IsBagGiftBought";
	private static string IsVipCardGiftRecieved = "IsVipCardGiftRecieved";

	private static string TotlePay = "TotlePay";
	private static string TotleIncome = "TotleIncome";
	private static string CurUnlockLevel = "CurUnlockLevel";
	private static string EquipWeapon = "EquipWeapon";
	private static string ChangJingTotleMedal = "ChangJingTotleMedal";
	/// <summary>
	/// Public key, also read by initNetTime when lastLoginDay is still negative.
	/// </summary>
	public static string LastLoginDay = "LastLoginDay";
	private static string IsRated = "IsRated";
	private static string IsMoreGameed = "MoreGameed";
	private static string IsTutoredPartOne = "IsTutoredPartOne";
	private static string IsTutoredPartOneHalf = "IsTutoredPartOneHalf";
	private static string IsTutoredPartTwo = "IsTutoredPartTwo";
	private static string IsAddRate = "IsAddRate";
	private static string IsFirstUnlockLevel = "IsFirstUnlockLevel";
	private static string IsFirstEnterLevel = "IsFirstEnterLevel";
	private static string CarCtrlKindFight = "CarCtrlFight";
	private static string CarCtrlKindRace = "CarCtrlRace";
	private static string LastUsePoliceCarId = "LastUsePoliceCarId";
	private static string LastUseSportCarId = "LastUseSportCarId";
	private static string LastUseWeaponId = "LastUseWeaponId";
	private static string IsFirstFailed = "IsFirstFailed";
	private static string NotifyBloodTime = "NotifyBloodTime";
	private static string IsShowedRated = "IsShowedRated";
	private static string IsShowedSecondLoadHotSail = "LoadHotSail";
	/// <summary>
	/// On the no-save path firstDownloadSaveData replaces this value; otherwise LoadData reads the
	/// saved string.
	/// </summary>
	public static string playerName = "Enter You Name";
	public static int hoteSailLeftTime = 48 * 60 * 60;  // 默认是2天的时间，以秒为单位

	/// <summary>
	/// carCnt is a const, so these initializers can use it even though it is declared further down.
	/// </summary>
	public static int[] carFixLevel = new int[carCnt];
	public static int[] carFixLeftTime = new int[carCnt];
	/// <summary>
	/// Six weapon slots. -1 marks a locked weapon and 0 the base level of an owned one (see
	/// initData and addWeapon).
	/// </summary>
	public static int[] weaponLevel = new int[6];
	public static int[] weaponUpgradeLeftTime = new int[6];
	public static bool[] isBagGiftBought = new bool[3];
	public static bool[] vipCards = new bool[3];
	/// <summary>
	/// -1 means not bought. addVIPCard stores the curBonusDay value at purchase, and the expiry
	/// checks count days from it.
	/// </summary>
	public static int[] vipCardBoughtDay = {-1, -1, -1};
	/// <summary>
	/// Entries stay null until initData or LoadData create them.
	/// </summary>
	public static CarGradeInfo[] carGradeInfo = new CarGradeInfo[carCnt];
	/// <summary>
	/// Null until initStartGameData or setVIPCardState allocates three flags.
	/// </summary>
	public static bool[] isVipCardGiftRecieved;
	/// <summary>
	/// Counts claimed daily bonuses. getDailyBonusGot raises it, and the VIP expiry checks treat it
	/// as the current day.
	/// </summary>
	public static int curBonusDay = 0;
	/// <summary>
	/// Day number from the net time divided by 86400. A negative value makes initNetTime reread the
	/// saved key.
	/// </summary>
	public static int lastLoginDay = -1;
	/// <summary>
	/// Whole minutes played. SaveData moves full minutes here out of gameTimeSecond and keeps the
	/// remainder.
	/// </summary>
	public static int totleGameTime = 0;
	public static int totleUpgradeTime = 0;
	/// <summary>
	/// addCoinCnt adds spent coins to totlePay and earned coins to totleIncome.
	/// </summary>
	public static int totlePay = 0;
	public static int totleIncome = 0;
	public static float gameTimeSecond = 0;
	public static bool isSoundOpen = true;
	public static bool isMusicOpen = true;
	public static bool isNotificationOpen = true;
	public static bool isThirdPersonCamera = true;
	public static bool isShowedSecondLoadHotSail = false;
	public static bool[] isFirstUnlockLevel = new bool[TotleLevelCnt];
	public static bool[] isFirstEnterLevel = new bool[TotleLevelCnt];
	/// <summary>
	/// Starts true, so no bonus can be claimed until initNetTime sees a later day than
	/// lastLoginDay.
	/// </summary>
	public static bool isDailyBonusGetted = true;
	public static int lastUsePoliceCarId = 0;
	public static int lastUseSportCarId = 5;
	public static int lastUseWeaponId = 0;
	/// <summary>
	/// Loaded and saved under NotifyBloodTime; no other use appears here.
	/// </summary>
	public static int NotifyAddBloodTime = 2;

	/// <summary>
	/// Change it through setEquipWeapon so GameState.weaponKind stays in step.
	/// </summary>
	static int equipWeapon = 0;
	//战斗模式 0传统 1反向 2单手
	public static int carCtrlKindFight = 0;
	//赛车模式 0传统电脑 1传统R&X 2设备重力 3反向 4长屏
	public static int carCtrlKindRace = 0;
	/// <summary>
	/// LoadData allocates both with the achievement count it is given. The indices raised here are
	/// 6 (car bought), 7 (weapon bought), 8 (all car parts at max), 9 (weapon at max), 10 (group
	/// fully unlocked) and 11 (medals).
	/// </summary>
	public static int[] achieveLevel;
	public static int[] achieveValue;
	/// <summary>
	/// Medals earned per level, 0 to 3; setMedalCnt only raises them.
	/// </summary>
	public static int[] medalLevel = new int[TotleLevelCnt];
	/// <summary>
	/// Per-group medal sum, kept in step with medalLevel by setMedalCnt.
	/// </summary>
	public static int[] ChangjingTotleMedal = new int[4];
	/// <summary>
	/// Highest unlocked level per group. It starts at 1, and SaveData refuses to write if any entry
	/// is below 1.
	/// </summary>
	public static int[] curUnlockLevel = new int[4];
	public static bool isShowedRated = false;
	public static bool isRated = false;
	public static bool isMoreGameed = false;
	public static int isAddRate = 0; //0为未处理 1为赞 -1为差评
	public static bool isFirstFailed = true;
	/// <summary>
	/// True means the tutorial part is still pending. initData sets all three to true and the
	/// setNoNeet methods clear them.
	/// </summary>
	static bool isTutoredPartOne;
	static bool isTutoredPartTwo;
	static bool isTutoredPartOneHalf;

	/// <summary>
	/// True while part one is pending, unless edit mode is on.
	/// </summary>
	public static bool isNeedTutuorPartOne() {
		if (isTutoredPartOne && !isEditModel) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Part one-half is reported only once part one is cleared, so the parts run in order.
	/// </summary>
	public static bool isNeedTutorPartOneHalf() {
		if (!isTutoredPartOne && isTutoredPartOneHalf) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Part two waits for part one-half to be cleared, in the same way.
	/// </summary>
	public static bool isNeedTutuorPartTwo() {
		if (!isTutoredPartOneHalf && isTutoredPartTwo) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the pending flag in memory only; SaveData stores it.
	/// </summary>
	public static void setNoNeetTutorPartOne() {
		isTutoredPartOne = false;
	}

	public static void setNoNeetTutorPartTwo() {
		isTutoredPartTwo = false;
	}

	public static void setNoNeetTutorPartOneHalf() {
		isTutoredPartOneHalf = false;
	}

	public static CarGradeInfo getCarGradeInfo(int carId) {
		return carGradeInfo [carId];
	}

	public static int getCointCnt() {
		return cointCnt;
	}

	public static int getMedalCnt() {
		return medalCnt;
	}

	public static int getFixToolCnt() {
		return fixToolCnt;
	}

	public static int getUpgradeToolCnt() {
		return upGradeToolCnt;
	}

	public static int getBloodToolCnt() {
		return bloodToolCnt;
	}

	public static int geteEquipWeapon() {
		return equipWeapon;
	}

	/// <summary>
	/// Upgrade costs sit in one flat table, with each car taking MaxCarPartUpgradeLevel rows. For
	/// example, if that maximum were 5, car 2 at level 3 would read row 13. The part kind then
	/// picks the cost inside that row.
	/// </summary>
	public static int getCarPartUpgradePrice(int carId, int curPartKind, int level) {
		return AttributionInfo.carUpgradeAttrs [carId * GlobalDefine.MaxCarPartUpgradeLevel + level].getCarPart(curPartKind).cost;
	}

	const int carCnt = 12;

	/// <summary>
	/// Builds defaults for a fresh save. Without multi-touch (outside the Windows editor), or on a
	/// small phone, both control schemes become 2; other devices get 0.
	/// </summary>
	private static void initData() {
		if ((!Platform.Instance.GetIsMultiTouchSuport() && Application.platform != RuntimePlatform.WindowsEditor) || MobileLayer.isInitSamllPhone()) {
			carCtrlKindFight = 2;
			carCtrlKindRace = 2;
		}
		else {
			carCtrlKindFight = 0;
			carCtrlKindRace = 0;
		}
		isTutoredPartTwo = true;
		isTutoredPartOne = true;
		isTutoredPartOneHalf = true;
		isFirstLoad = true;
		// Small phones also start with sound and music off.
		if (MobileLayer.isInitSamllPhone()) {
			isMusicOpen = false;
			isSoundOpen = false;
		}
		// Only weapon 0 starts owned at level 0; the others are -1 (locked).
		for(int i=0;i<weaponLevel.Length;i++) {
			if(i==0) {
				weaponLevel[i] = 0;
			}
			else {
				weaponLevel[i] = -1;
			}
		}
		// Every group starts with level 1 unlocked, which also lets SaveData pass its guard.
		for(int i=0;i<curUnlockLevel.Length;i++) {
			curUnlockLevel[i] = 1;
		}
		// -1 in a left-time array means no timer is running.
		for(int i=0;i<carFixLeftTime.Length;i++) {
			carFixLeftTime[i] = -1;
		}
		// Each car starts fully repaired, at its own fixLimited value.
		for(int i=0;i<carFixLevel.Length;i++) {
			carFixLevel[i] = AttributionInfo.carAttributions[i].fixLimited;
		}
		// This needs achieveLevel and achieveValue to exist already; LoadData allocates them
		// before calling initData.
		for(int i=0, count = achieveLevel.Length; i < count; i++) {
			achieveLevel[i] = 0;
		}
		for(int i=0, count = achieveValue.Length; i< count; i++) {
			achieveValue[i] = 0;
		}
		for(int i=0, count = ChangjingTotleMedal.Length; i < count; i++) {
			ChangjingTotleMedal[i] = 0;
		}
		for(int i = 0, count = medalLevel.Length; i < count; i++) {
			medalLevel[i] = 0;
		}
		for(int i = 0;i < vipCards.Length;i++) {
			vipCards[i] = false;
		}
		for(int i = 0;i < isBagGiftBought.Length;i++) {
			isBagGiftBought[i] = false;
		}
		// initStartGameData runs first in LoadData, so this array is not null here.
		for(int i = 0;i < isVipCardGiftRecieved.Length;i++) {
			isVipCardGiftRecieved[i] = false;
		}
		for(int i = 0, count = isFirstUnlockLevel.Length; i < count; i++) {
			isFirstUnlockLevel[i] = false;
			isFirstEnterLevel[i] = true;
		}
		// Cars 0 and POLICECARNUM start owned; the other cars are created as not bought.
		for(int i = 0;i < carGradeInfo.Length;i++) {
			if (i==0 || i == GlobalDefine.POLICECARNUM) {
				carGradeInfo[i] = new CarGradeInfo(true);
			}
			else {
				carGradeInfo[i] = new CarGradeInfo(false);
			}
		}
		for(int i=0;i<weaponUpgradeLeftTime.Length;i++) {
			weaponUpgradeLeftTime[i] = -1;
		}
	}

	/// <summary>
	/// Indices out of range are ignored. The first call for a level sets GameState's flag to true
	/// and clears the stored flag; later calls set GameState's flag to false.
	/// </summary>
	public static void setFirstEnterLevel(int level) {
		if (level < 0 || level >= isFirstEnterLevel.Length) {
			return;
		}
		if (isFirstEnterLevel[level]) {
			GameState.Instance.isFirstEnterLevel = true;
			isFirstEnterLevel[level] = false;
		}
		else {
			GameState.Instance.isFirstEnterLevel = false;
		}
	}

	/// <summary>
	/// Rejects any change that would make the balance negative. With 100 coins, -150 returns false
	/// and nothing changes, while -30 leaves 70 and adds 30 to totlePay. The coin key is written
	/// immediately; other counters wait for SaveData.
	/// </summary>
	public static bool addCoinCnt(int cnt) {
		if (cointCnt + cnt < 0)	{
			return false;
		}
		cointCnt += cnt;
		if (cnt > 0) {
			totleIncome += cnt;
		}
		else {
			totlePay += (-cnt);
		}
		PlayerPrefs.SetInt(CointCnt, cointCnt);
		return true;
	}

	/// <summary>
	/// Accepts only 1 to 3 medals, strictly above what the level already has, and adds the
	/// difference. Example: level 14 (group 1, position 2) going from 1 to 3 medals adds 2 to
	/// medalCnt, to group 1's total and to achievement 11.
	/// </summary>
	public static bool setMedalCnt(int level, int cnt) {
		if (medalLevel[level] >= cnt || cnt > 3 || cnt <= 0) {
			return false;
		}

		int newMedalCnt = cnt - medalLevel[level];
		int whichChangjing = level / EachChangjingLevelCnt;
		medalCnt += newMedalCnt;
		ChangjingTotleMedal[whichChangjing] += newMedalCnt;
		medalLevel[level] = cnt;
		addAchieveValue(11, newMedalCnt);
		// Every pair of positions unlocks one more level: positions 0–1 give 2, positions 2–3 give
		// 3, and so on. Positions 10–11 give 7, which equals 12/2+1, so the group-complete
		// achievement is counted then.
		int levelInchangjing = level % EachChangjingLevelCnt;
		if (levelInchangjing / 2 + 2 > curUnlockLevel[whichChangjing]) {
			curUnlockLevel[whichChangjing]= levelInchangjing /2 + 2;
			if (curUnlockLevel[whichChangjing] == EachChangjingLevelCnt / 2 + 1) {
				addAchieveValue(10);
			}
			// Returns true only when the unlock level advanced.
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rejects zero as well as anything that would go below zero; the count is not written until
	/// SaveData.
	/// </summary>
	public static bool addUpGradeToolCnt(int cnt) {
		if (upGradeToolCnt + cnt < 0 || cnt == 0)
			return false;
		upGradeToolCnt += cnt;
		return true;
	}

	/// <summary>
	/// Unlike the upgrade tools, a zero change succeeds here.
	/// </summary>
	public static bool addFixToolCnt(int cnt) {
		if (fixToolCnt + cnt < 0)
			return false;
		fixToolCnt += cnt;
		return true;
	}

	/// <summary>
	/// Spending a blood tool also sets isFullBlood.
	/// </summary>
	public static bool addBloodToolCnt(int cnt) {
		if (bloodToolCnt + cnt < 0)
			return false;
		bloodToolCnt += cnt;
		if(cnt<0) {
			isFullBlood = true;
		}
		return true;
	}

	/// <summary>
	/// Each card can be bought once; its purchase day becomes the current curBonusDay.
	/// </summary>
	public static bool addVIPCard(int index) {
		if (vipCards[index])
			return false;
		vipCards[index]= true;
		vipCardBoughtDay[index] = Settings.curBonusDay;
		return true;
	}

	/// <summary>
	/// Each gift pack can be bought once. Slots 0 to 3 of the pack's number array go to coins, fix
	/// tools, upgrade tools and blood tools, in that order. The return values of those adds are
	/// ignored, so an amount they reject is skipped without notice.
	/// </summary>
	public static bool addBagGift(int index) {
		if (isBagGiftBought[index])
			return false;
		isBagGiftBought[index] = true;
		if(index==0) {
			addCoinCnt(PriceDefine.bag1Nums[0]);
			addFixToolCnt(PriceDefine.bag1Nums[1]);
			addUpGradeToolCnt(PriceDefine.bag1Nums[2]);
			addBloodToolCnt(PriceDefine.bag1Nums[3]);
			// The shop's new-car flag is true only when the pack's car was not owned and has just
			// been added.
			if(!getCarGradeInfo(PriceDefine.bag1CarId).isBought) {
				addCar(PriceDefine.bag1CarId);
			ShopPanelManager.isShowNewCar = true;
			}
			else {
				ShopPanelManager.isShowNewCar = false;
			}
		}
		else if(index==1) {
			addCoinCnt(PriceDefine.bag2Nums[0]);
			addFixToolCnt(PriceDefine.bag2Nums[1]);
			addUpGradeToolCnt(PriceDefine.bag2Nums[2]);
			addBloodToolCnt(PriceDefine.bag2Nums[3]);
			if(!getCarGradeInfo(PriceDefine.bag2CarId).isBought) {
				addCar(PriceDefine.bag2CarId);
			ShopPanelManager.isShowNewCar = true;
			}
			else {
				ShopPanelManager.isShowNewCar = false;
			}
		}
		else if(index==2) {
			addCoinCnt(PriceDefine.bag3Nums[0]);
			addFixToolCnt(PriceDefine.bag3Nums[1]);
			addUpGradeToolCnt(PriceDefine.bag3Nums[2]);
			addBloodToolCnt(PriceDefine.bag3Nums[3]);
			if(!getCarGradeInfo(PriceDefine.bag3CarId).isBought) {
				addCar(PriceDefine.bag3CarId);
				ShopPanelManager.isShowNewCar = true;
			}
			else {
				ShopPanelManager.isShowNewCar = false;
			}
		}
		return true;
	}

	public static bool addAchieveValue(int index) {
		return addAchieveValue(index, 1);
	}

	/// <summary>
	/// Adds without bounds or a cap and always returns true.
	/// </summary>
	public static bool addAchieveValue(int index, int cnt) {
		achieveValue[index] += cnt;
		return true;
	}

	public static int getAchieveValue(int index) {
		return achieveValue[index];
	}

	/// <summary>
	/// Returns true once per day that initNetTime has reset, and raises curBonusDay. Later calls
	/// return false until the next reset.
	/// </summary>
	public static bool getDailyBonusGot() {
		if (isDailyBonusGetted) {
			return false;
		}
		else {
			curBonusDay ++;
			isDailyBonusGetted = true;
			return true;
		}
	}

	/// <summary>
	/// Rejects a zero change and any result below zero.
	/// </summary>
	public static bool addFixPower(int index,int num) {
		int newFixPower = carFixLevel[index] + num;
		if (newFixPower < 0 || num == 0) {
			return false;
		}
		carFixLevel [index] = newFixPower;
		return true;
	}

	/// <summary>
	/// Logs the unlock, marks the car bought and adds one to achievement 6; a car already owned
	/// returns false.
	/// </summary>
	public static bool addCar(int index) {
		if (carGradeInfo[index].isBought)
			return false;
		FlurryManager.GarageCar_unchainLogEvent(index);
		carGradeInfo[index].isBought = true;
		addAchieveValue(6);
		return true;
	}

	/// <summary>
	/// An index at or past the array length returns false instead of reading past the end.
	/// </summary>
	public static bool isGotCar(int index) {
		if (index < carGradeInfo.Length) {
			return carGradeInfo[index].isBought;
		}
		return false;
	}

	/// <summary>
	/// Only a locked weapon (-1) can be added. It becomes level 0 and is recorded in
	/// curBoughtWeaponId.
	/// </summary>
	public static bool addWeapon(int index) {
		if (weaponLevel[index] >= 0)
			return false;
		FlurryManager.GarageWeapon_unchainLogEvent(index);
		addAchieveValue(7);
		weaponLevel [index] = 0;
		curBoughtWeaponId = index;
		return true;
	}

	/// <summary>
	/// Returns false when the car is already at fixLimited. Otherwise it restores the car to full,
	/// stops its repair timer, logs the event and plays the fix sound.
	/// </summary>
	public static bool fullFixPower(int index) {
		if (carFixLevel[index] - AttributionInfo.carAttributions[index].fixLimited == 0) {
			return false;
		}
		carFixLevel [index] = AttributionInfo.carAttributions [index].fixLimited;
		carFixLeftTime [index] = -1;
		FlurryManager.GarageCar_repairLogEvent(index);
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_fix);
		return true;
	}

	/// <summary>
	/// The id is cast straight to GunKind, so the two numberings must match.
	/// </summary>
	public static void setEquipWeapon(int id) {
		equipWeapon = id;
		GameState.Instance.weaponKind = (GunKind)id;
	}

	/// <summary>
	/// Stores the remaining time with the elapsed online time already taken off. The next LoadData
	/// reads this as the new base while onLineTime starts again, so elapsed time is not subtracted
	/// twice.
	/// </summary>
	public static void saveHoteSailLeftTime() {
		if (hoteSailLeftTime > 0) {
			PlayerPrefs.SetInt(HoteSailLeftTime, hoteSailLeftTime - onLineTime);
		}
	}

	/// <summary>
	/// The offer stays open while its car is unowned and the remaining time is zero or more.
	/// </summary>
	public static bool getIsHotSailExist() {
		if (carGradeInfo [PriceDefine.hotSaleCarID].isBought || getCurHotSailLeftTime() < 0) {
			return false;
		}
		return true;
	}

	public static int getCurHotSailLeftTime() {
		return hoteSailLeftTime - onLineTime;
	}

	/// <summary>
	/// Clamps to WEAPONMAXUPGRADETIME; the value stays in memory until SaveData.
	/// </summary>
	public static void saveWeaponLevelData(int index, int level) {
		weaponLevel[index] = Mathf.Min (level, GlobalDefine.WEAPONMAXUPGRADETIME);
	}

	/// <summary>
	/// Copies the car's part levels and raises the chosen part by one, clearing that part's timer.
	/// If the part is already at max it returns false before anything changes. Achievement 8 is
	/// counted on the call that brings the last part to max, because every later call for that car
	/// fails first.
	/// </summary>
	public static bool CarLevelDataLevelUp(int carId, int carPartKind) {
		CarGradeInfo newData = getCarGradeInfo(carId);
		int[] carPartLevel = new int[(int)CarPartType.CarPartCnt];
		for (int i = 0; i < (int)CarPartType.CarPartCnt; i++) {
			if (carPartKind == i) {
				if (newData.getCarUpgradeLevel(i) < GlobalDefine.MaxCarPartUpgradeLevel) {
					carPartLevel[i] = newData.getCarUpgradeLevel(i) + 1;
					newData.setCarPartLeftTime(i, -1);
				}
				else {
					return false;
				}
			}
			else {
				carPartLevel[i] = newData.getCarUpgradeLevel(i);
			}
		}
		// The level arguments follow the CarPartType order: body, electric, engine, underpan.
		saveCarLevelData(carId, newData.isBought, carPartLevel[(int)CarPartType.CarBody], carPartLevel[(int)CarPartType.Electric], carPartLevel[(int)CarPartType.Engine], carPartLevel[(int)CarPartType.Underpan]);
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_up);
		int totleMaxCarCnt = 0;
		for (int i = 0; i < (int)CarPartType.CarPartCnt; i++) {
			if (carPartLevel[i] >= GlobalDefine.MaxCarPartUpgradeLevel) {
				totleMaxCarCnt++;
			}
		}
		if (totleMaxCarCnt == (int)CarPartType.CarPartCnt) {
			addAchieveValue(8);
		}
		FlurryManager.GarageCar_upgradeLogEvent(carId);
		return true;
	}

	/// <summary>
	/// Raises the level by one while it is below the max. Achievement 9 is counted on the step that
	/// reaches the max, and the weapon's upgrade timer is cleared.
	/// </summary>
	public static bool WeaponLevelDataLevelUp(int id) {
		if(weaponLevel[id] < GlobalDefine.WEAPONMAXUPGRADETIME) {
			weaponLevel[id]++;
			if (weaponLevel[id] == GlobalDefine.WEAPONMAXUPGRADETIME) {
				addAchieveValue(9);
			}
			setWeaponUpgradeLeftTime(id, -1);
			AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_up);
			FlurryManager.GarageWeapon_upgradeLogEvent(id);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Updates memory only, clamping each part to MaxCarPartUpgradeLevel. The private overload with
	/// one argument writes to PlayerPrefs.
	/// </summary>
	public static void saveCarLevelData(int index, bool isBought, int carBodyGradeLevel, int eletricGradeLevel, int engineGradeLevel, int underpanGradeLevel) {
		carGradeInfo[index].isBought = isBought;
		carGradeInfo[index].carBodyGrade = Mathf.Min (carBodyGradeLevel, GlobalDefine.MaxCarPartUpgradeLevel);
		carGradeInfo[index].eletricGrade = Mathf.Min (eletricGradeLevel, GlobalDefine.MaxCarPartUpgradeLevel);
		carGradeInfo[index].engineGrade = Mathf.Min (engineGradeLevel, GlobalDefine.MaxCarPartUpgradeLevel);
		carGradeInfo[index].underpanGrade = Mathf.Min (underpanGradeLevel, GlobalDefine.MaxCarPartUpgradeLevel);
	}

	public static void setCarFixLeftTime(int index, int time) {
		carFixLeftTime [index] = time;
	}

	/// <summary>
	/// setWeaponUpgradeLeftTime below writes the same array in the same way.
	/// </summary>
	public static void setWeaponUpGradeLeftTime(int id, int time) {
		weaponUpgradeLeftTime[id] = time;
	}

	public static void setWeaponUpgradeLeftTime(int index, int time) {
		weaponUpgradeLeftTime [index] = time;
	}

	public static void setCarUpgradeLeftTime(int index, int carPartKind, int time) {
		carGradeInfo [index].setCarPartLeftTime(carPartKind, time);
	}

	static void saveWeaponLevel(int index) {
		PlayerPrefs.SetInt(WeaponLevel + index, weaponLevel[index]);
	}

	/// <summary>
	/// isBought is stored as the car's own index or -1. LoadData treats any value of 0 or more as
	/// bought, so car 0, stored as 0, still loads as bought.
	/// </summary>
	private static void saveCarLevelData(int index) {
		PlayerPrefs.SetInt(CarGradeStr + IsBought + index, carGradeInfo[index].isBought ? index : -1);
		PlayerPrefs.SetInt(CarGradeStr + CarBodyGrade + index, carGradeInfo[index].carBodyGrade);
		PlayerPrefs.SetInt(CarGradeStr + EletricGrade + index, carGradeInfo[index].eletricGrade);
		PlayerPrefs.SetInt(CarGradeStr + EngineGrade + index, carGradeInfo[index].engineGrade);
		PlayerPrefs.SetInt(CarGradeStr + UnderpanGrade + index, carGradeInfo[index].underpanGrade);

		PlayerPrefs.SetInt(CarGradeStr + CarBodyGradeLeftTime + index, carGradeInfo[index].carBodyLeftTime);
		PlayerPrefs.SetInt(CarGradeStr + EletricGradeLeftTime + index, carGradeInfo[index].eletricLeftTime);
		PlayerPrefs.SetInt(CarGradeStr + EngineGradeLeftTime + index, carGradeInfo[index].engineLeftTime);
		PlayerPrefs.SetInt(CarGradeStr + UnderpanGradeLeftTime + index, carGradeInfo[index].underpanLeftTime);
	}

	private static void firstDownloadSaveData() {
		playerName = "Enter you name";
	}

	/// <summary>
	/// Allocates the three flags only when they are missing, so flags set earlier survive repeat
	/// calls.
	/// </summary>
	private static void initStartGameData() {
		if (isVipCardGiftRecieved == null) {
			isVipCardGiftRecieved = new bool[3];
			for (int i = 0; i < 3; i++) {
				isVipCardGiftRecieved[i] = false;
			}
		}
	}

	/// <summary>
	/// Sets all three flags to true, allocating them if needed. initNetTime calls it when a new day
	/// is seen.
	/// </summary>
	public static void setVIPCardState() {
		if (isVipCardGiftRecieved == null) {
			isVipCardGiftRecieved = new bool[3];
		}
		for (int i = 0; i < 3; i++) {
			isVipCardGiftRecieved[i] = true;
		}
	}

	/// <summary>
	/// A card counts while boughtDay + vipDayLast &gt;= curBonusDay. Example: bought on day 3 and
	/// lasting 7 days, it counts through day 10 and stops at 11, the same day LoadData expires it.
	/// </summary>
	public static bool isHasVipCanRecieve() {
		for (int i = 0; i < vipCards.Length; i ++) {
			if (vipCards[i] && vipCardBoughtDay[i] + PriceDefine.vipDayLast[i] > curBonusDay - 1) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The isLoaded guard makes later calls do nothing.
	/// </summary>
	public static void LoadData(int AchievementCnt) {
		if (isLoaded) {
			return;
		}
		isLoaded = true;
		achieveLevel = new int[AchievementCnt];
		achieveValue = new int[AchievementCnt];

		// Wiping preferences happens before the saved-data check, so a clean run always takes the
		// initData branch.
		if (isCleanData) {
			PlayerPrefs.DeleteAll();
		}
		// Runs before both branches, so the VIP gift flags exist for either path.
		initStartGameData();
		// Only a full SaveData writes the unlock levels, so their first key decides whether a save
		// exists. Without it defaults are built, keeping the coins, which are written at once.
		if (PlayerPrefs.HasKey (CurUnlockLevel + 0)) {
			// Unity's GetInt returns 0 for a missing key, so a partial save reads zeros for
			// whatever is absent.
			cointCnt = PlayerPrefs.GetInt (CointCnt);
			medalCnt = PlayerPrefs.GetInt (MedalCnt);
			upGradeToolCnt = PlayerPrefs.GetInt (UpGradeToolCnt);
			fixToolCnt = PlayerPrefs.GetInt (FixToolCnt);
			bloodToolCnt = PlayerPrefs.GetInt (BloodToolCnt);
			hoteSailLeftTime = PlayerPrefs.GetInt (HoteSailLeftTime);
			lastUseSportCarId = PlayerPrefs.GetInt (LastUseSportCarId);
			lastUseWeaponId = PlayerPrefs.GetInt (LastUseWeaponId);
			lastUsePoliceCarId = PlayerPrefs.GetInt (LastUsePoliceCarId);
			// Flags are saved as 1 or -1 and read with > 0, so -1 and a missing key both give
			// false.
			isDailyBonusGetted = PlayerPrefs.GetInt (DailyBonusGetted) > 0;
			curBonusDay = PlayerPrefs.GetInt (CurBonusDay);
			// Goes through setEquipWeapon so GameState's weapon kind is updated as well.
			setEquipWeapon(PlayerPrefs.GetInt (EquipWeapon));
			totleGameTime = PlayerPrefs.GetInt (TotleGameTime);
			gameTimeSecond = PlayerPrefs.GetFloat (GameTimeSecond);
			totleUpgradeTime = PlayerPrefs.GetInt (TotleUpgradeTime);
			totlePay = PlayerPrefs.GetInt (TotlePay);
			totleIncome = PlayerPrefs.GetInt (TotleIncome);
			isSoundOpen = PlayerPrefs.GetInt (IsSoundOpen) > 0;
			isMusicOpen = PlayerPrefs.GetInt (IsMusicOpen) > 0;
			isRated = PlayerPrefs.GetInt (IsRated) > 0;
			isMoreGameed = PlayerPrefs.GetInt (IsMoreGameed) > 0;
			isShowedRated = PlayerPrefs.GetInt (IsShowedRated) > 0;
			isAddRate = PlayerPrefs.GetInt (IsAddRate);
			isTutoredPartOne = PlayerPrefs.GetInt (IsTutoredPartOne) > 0;
			isFirstFailed = PlayerPrefs.GetInt (IsFirstFailed) > 0;
			isTutoredPartOneHalf = PlayerPrefs.GetInt (IsTutoredPartOneHalf) > 0;
			isTutoredPartTwo = PlayerPrefs.GetInt (IsTutoredPartTwo) > 0;
			isShowedSecondLoadHotSail = PlayerPrefs.GetInt(IsShowedSecondLoadHotSail) > 0;

			isNotificationOpen = PlayerPrefs.GetInt (IsNotificationOpen) > 0;
			isThirdPersonCamera = PlayerPrefs.GetInt (IsThirdPersonCamera) > 0;


			lastLoginDay = PlayerPrefs.GetInt (LastLoginDay);
			NotifyAddBloodTime = PlayerPrefs.GetInt (NotifyBloodTime);
			carCtrlKindFight = PlayerPrefs.GetInt (CarCtrlKindFight);
			carCtrlKindRace = PlayerPrefs.GetInt (CarCtrlKindRace);
			playerName = PlayerPrefs.GetString (PlayerName);
			for(int i=0;i<curUnlockLevel.Length;i++) {
				curUnlockLevel[i] = PlayerPrefs.GetInt (CurUnlockLevel + i);
			}
			for(int i=0;i<weaponLevel.Length;i++) {
				weaponLevel[i] = PlayerPrefs.GetInt (WeaponLevel + i);
			}
			for (int i = 0, count = carFixLevel.Length; i < count; i++) {
				carFixLevel [i] = PlayerPrefs.GetInt (CarFixLevel + i);
			}

			for (int i = 0, count = carFixLeftTime.Length; i < count; i++) {
				carFixLeftTime [i] = PlayerPrefs.GetInt (CarFixLeftTime + i);
			}

			for(int i=0; i < ChangjingTotleMedal.Length; i++) {
				ChangjingTotleMedal[i] = PlayerPrefs.GetInt (ChangJingTotleMedal + i);
			}

			for(int i=0;i<carGradeInfo.Length;i++) {
				// Creates a car record that initData never built before filling it from the save.
				if (carGradeInfo[i] == null) {
					carGradeInfo[i] = new CarGradeInfo(false);
				}
				carGradeInfo[i].isBought = PlayerPrefs.GetInt (CarGradeStr + IsBought + i) >= 0;
				carGradeInfo[i].carBodyGrade = PlayerPrefs.GetInt (CarGradeStr + CarBodyGrade + i);
				carGradeInfo[i].eletricGrade = PlayerPrefs.GetInt (CarGradeStr + EletricGrade + i);
				carGradeInfo[i].engineGrade = PlayerPrefs.GetInt (CarGradeStr + EngineGrade + i);
				carGradeInfo[i].underpanGrade = PlayerPrefs.GetInt (CarGradeStr + UnderpanGrade + i);

				carGradeInfo[i].carBodyLeftTime = PlayerPrefs.GetInt (CarGradeStr + CarBodyGradeLeftTime + i);
				carGradeInfo[i].eletricLeftTime = PlayerPrefs.GetInt (CarGradeStr + EletricGradeLeftTime + i);
				carGradeInfo[i].engineLeftTime = PlayerPrefs.GetInt (CarGradeStr + EngineGradeLeftTime + i);
				carGradeInfo[i].underpanLeftTime = PlayerPrefs.GetInt (CarGradeStr + UnderpanGradeLeftTime + i);
			}

			for(int i=0;i<weaponUpgradeLeftTime.Length;i++) {
				weaponUpgradeLeftTime[i] = PlayerPrefs.GetInt (WeaponUpGradeLeftTime + i);
			}

			for (int i = 0; i < vipCards.Length; i++) {
				vipCards[i] = PlayerPrefs.GetInt (VIPName + i) > 0;
			}
			for (int i = 0; i < vipCardBoughtDay.Length; i++) {
				vipCardBoughtDay[i] = PlayerPrefs.GetInt (VipCardBoughtDay + i);
				// A saved purchase day of 0 or less on an owned card is replaced by the current
				// day; cards past their length are switched off.
				if (vipCards[i] && vipCardBoughtDay[i] <= 0) {
					vipCardBoughtDay[i] = curBonusDay;
				}
				if (vipCards[i] && vipCardBoughtDay[i] + PriceDefine.vipDayLast[i] < curBonusDay) {
					vipCards[i] = false;
				}
			}

			for (int i = 0; i < isBagGiftBought.Length; i++) {
				isBagGiftBought[i] = PlayerPrefs.GetInt (IsBagGiftBought + i) > 0;
			}

			for (int i = 0; i < isVipCardGiftRecieved.Length; i++) {
				// Only unset flags are read, so a flag already set to true in memory stays true.
				if (! isVipCardGiftRecieved[i]) {
					isVipCardGiftRecieved[i] = PlayerPrefs.GetInt (IsVipCardGiftRecieved + i) > 0;
				}
			}

			for (int i = 0, count = achieveLevel.Length; i < count; i++) {
				achieveLevel[i] = PlayerPrefs.GetInt (AchieveLevelLevelName + i);
			}

			for (int i = 0, count = achieveValue.Length; i < count; i++) {
				achieveValue[i] = PlayerPrefs.GetInt (AchieveLevelValueName + i);
			}

			for (int i = 0, count = medalLevel.Length; i < count; i++) {
				medalLevel[i] = PlayerPrefs.GetInt (MedalLevelHeadName + i);
			}

			for (int i = 0, count = isFirstUnlockLevel.Length; i < count; i++) {
				isFirstUnlockLevel[i] = PlayerPrefs.GetInt (IsFirstUnlockLevel + i) > 0;
			}

			for (int i = 0, count = isFirstEnterLevel.Length; i < count; i++) {
				isFirstEnterLevel[i] = PlayerPrefs.GetInt (IsFirstEnterLevel + i) > 0;
			}
		}
		else {
			initData();
			firstDownloadSaveData();
			// Coins are read back with the current value as the default, so an amount written
			// earlier by addCoinCnt is kept.
			cointCnt = PlayerPrefs.GetInt (CointCnt, cointCnt);
		}
		// These run after either branch. The offline time is divided by 1000, so the platform
		// value is taken as milliseconds and onLineTime gets seconds.
		initNetTime();
		AddOffLineTime (Platform.Instance.getOffLineTime () / 1000);
		UpGradeAndFixTimeManager.getInstance().Init();
	}

	/// <summary>
	/// Treats the net time as seconds and divides by 86400 to get a day number; 172800 gives day 2.
	/// A later day than lastLoginDay reopens the daily bonus and marks the VIP gifts. A negative
	/// time changes nothing but isGotNet.
	/// </summary>
	static void initNetTime() {
		long timeDay = Platform.Instance.GetNetTime();
		if (timeDay < 0) {
			isGotNet = false;
			return;
		}
		// On a fresh install the key is absent and GetInt gives 0, so any positive day counts as
		// new.
		if (lastLoginDay < 0) {
			lastLoginDay = PlayerPrefs.GetInt (LastLoginDay);
		}
		int beginNumber = (int)(timeDay / 86400);
		if (beginNumber > lastLoginDay) {
			isDailyBonusGetted = false;
			setVIPCardState();
			lastLoginDay = beginNumber;
		}
		isGotNet = true;
	}

	/// <summary>
	/// Every unlock entry is 0 until initData or LoadData sets it, so this guard stops a save from
	/// overwriting preferences before loading.
	/// </summary>
	public static void SaveData() {
		for(int i=0;i<curUnlockLevel.Length;i++) {
			if(curUnlockLevel[i] < 1) {
				return;
			}
		}
		// Moves whole minutes into totleGameTime: 150.5 seconds adds 2 minutes and keeps 30.5
		// seconds.
		int tmpMin = (int)(gameTimeSecond / 60);
		totleGameTime += tmpMin;
		gameTimeSecond -= tmpMin * 60;
		saveHoteSailLeftTime ();
		PlayerPrefs.SetString (PlayerName, playerName);
		PlayerPrefs.SetInt (CointCnt, cointCnt);
		PlayerPrefs.SetInt (MedalCnt, medalCnt);
		PlayerPrefs.SetInt (UpGradeToolCnt, upGradeToolCnt);
		PlayerPrefs.SetInt (FixToolCnt, fixToolCnt);
		PlayerPrefs.SetInt (BloodToolCnt, bloodToolCnt);
		// Booleans are written as 1 or -1 to match the > 0 reads in LoadData.
		PlayerPrefs.SetInt (DailyBonusGetted, isDailyBonusGetted ? 1 : -1);
		PlayerPrefs.SetInt (CurBonusDay, curBonusDay);
		PlayerPrefs.SetInt (TotleGameTime, totleGameTime);
		PlayerPrefs.SetFloat (GameTimeSecond, gameTimeSecond);
		PlayerPrefs.SetInt (TotleUpgradeTime, totleUpgradeTime);
		PlayerPrefs.SetInt (TotlePay, totlePay);
		PlayerPrefs.SetInt (TotleIncome, totleIncome);
		PlayerPrefs.SetInt (IsSoundOpen, isSoundOpen ? 1 : -1);
		PlayerPrefs.SetInt (IsMusicOpen, isMusicOpen ? 1 : -1);
		PlayerPrefs.SetInt (IsRated, isRated ? 1 : - 1);
		PlayerPrefs.SetInt (IsMoreGameed, isMoreGameed ? 1 : -1);
		PlayerPrefs.SetInt (IsShowedRated, isShowedRated ? 1 : - 1);
		PlayerPrefs.SetInt (IsAddRate, isAddRate);
		PlayerPrefs.SetInt (IsFirstFailed, isFirstFailed ? 1 : -1);
		PlayerPrefs.SetInt (IsTutoredPartOne, isTutoredPartOne ? 1 : - 1);
		PlayerPrefs.SetInt (IsTutoredPartTwo, isTutoredPartTwo ? 1 : -1);
		PlayerPrefs.SetInt (IsTutoredPartOneHalf, isTutoredPartOneHalf ? 1 : -1);
		PlayerPrefs.SetInt (IsShowedSecondLoadHotSail, isShowedSecondLoadHotSail ? 1 : -1);
		PlayerPrefs.SetInt (IsNotificationOpen, isNotificationOpen ? 1 : -1);
		PlayerPrefs.SetInt (IsThirdPersonCamera, isThirdPersonCamera ? 1 : -1);
		PlayerPrefs.SetInt (EquipWeapon, equipWeapon);
		PlayerPrefs.SetInt (NotifyBloodTime, NotifyAddBloodTime);
		PlayerPrefs.SetInt (LastLoginDay, lastLoginDay);
		PlayerPrefs.SetInt (CarCtrlKindFight, carCtrlKindFight);
		PlayerPrefs.SetInt (CarCtrlKindRace, carCtrlKindRace);
		PlayerPrefs.SetInt (LastUsePoliceCarId, lastUsePoliceCarId);
		PlayerPrefs.SetInt (LastUseSportCarId, lastUseSportCarId);
		PlayerPrefs.SetInt (LastUseWeaponId, lastUseWeaponId);

		// LoadData uses the key for group 0 here to decide whether a save exists.
		for(int i=0;i<curUnlockLevel.Length;i++) {
			PlayerPrefs.SetInt (CurUnlockLevel + i, curUnlockLevel[i]);
		}

		for(int i=0;i<weaponLevel.Length;i++) {
			saveWeaponLevel(i);
		}

		for(int i=0; i < ChangjingTotleMedal.Length; i++) {
			PlayerPrefs.SetInt (ChangJingTotleMedal + i, ChangjingTotleMedal[i]);
		}

		for (int i = 0; i < carGradeInfo.Length; i++) {
			saveCarLevelData (i);
		}

		for (int i = 0; i < vipCards.Length; i++) {
			PlayerPrefs.SetInt (VIPName + i, vipCards[i] ? 1 : -1);
		}
		for (int i = 0; i < vipCardBoughtDay.Length; i++) {
			PlayerPrefs.SetInt (VipCardBoughtDay + i, vipCardBoughtDay[i]);
		}

		for (int i = 0; i < isVipCardGiftRecieved.Length; i++) {
			PlayerPrefs.SetInt (IsVipCardGiftRecieved + i, isVipCardGiftRecieved[i] ? 1 : -1);
		}

		for (int i = 0; i < isBagGiftBought.Length; i++) {
			PlayerPrefs.SetInt (IsBagGiftBought + i, isBagGiftBought[i] ? 1 : -1);
		}

		for (int i = 0, count = carFixLevel.Length; i < count; i++) {
			PlayerPrefs.SetInt (CarFixLevel + i, carFixLevel [i]);
		}

		for (int i = 0, count = carFixLeftTime.Length; i < count; i++) {
			PlayerPrefs.SetInt (CarFixLeftTime + i, carFixLeftTime [i]);
		}

		for (int i = 0, count = medalLevel.Length; i < count; i++) {
			PlayerPrefs.SetInt (MedalLevelHeadName + i, medalLevel[i]);
		}

		for (int i = 0, count = achieveLevel.Length; i < count; i++) {
			PlayerPrefs.SetInt (AchieveLevelLevelName + i, achieveLevel[i]);
		}

		for (int i = 0, count = achieveValue.Length; i < count; i++) {
			PlayerPrefs.SetInt (AchieveLevelValueName + i, achieveValue[i]);
		}

		for (int i = 0, count = weaponUpgradeLeftTime.Length; i < count;i++) {
			PlayerPrefs.SetInt (WeaponUpGradeLeftTime + i, weaponUpgradeLeftTime [i]);
		}

		for (int i = 0, count = isFirstUnlockLevel.Length; i < count; i++) {
			PlayerPrefs.SetInt (IsFirstUnlockLevel + i, isFirstUnlockLevel[i] ? 1 : - 1);
		}

		for (int i = 0, count = isFirstEnterLevel.Length; i < count; i++) {
			PlayerPrefs.SetInt (IsFirstEnterLevel + i, isFirstEnterLevel[i] ? 1 : - 1);
		}
	}

	/// <summary>
	/// The value is cast to int and added, so repeated calls build up the total.
	/// </summary>
	public static void AddOffLineTime(long offline_time) {
		Debug.Log ("AddOffLineTime :" + offline_time);
		//实际离线时间
		onLineTime += (int)offline_time;
	}
}
