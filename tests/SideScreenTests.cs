using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shops and side screens of the main menu, each driven from its start as a player would.</summary>
public class SideScreenTests
{
	/// <summary>Quits (progress saved) and starts again on a later net day.</summary>
	static MenuScene NextDay(Action progress = null)
	{
		Host.Quit();
		PlayerPrefs.SetInt(Settings.LastLoginDay, PlayerPrefs.GetInt(Settings.LastLoginDay) - 1);
		PlayerPrefs.Save();
		return MenuScene.Launch(PlayerPrefs.folder, progress: progress);
	}

	static List<string> Events { get { return AndroidActivity.current.events; } }

	[Fact]
	public void StoreSellsToolsForCoinsAndGrantsBilledCardsAndBagsOnce()
	{
		MenuScene m = MenuScene.Launch();
		World.Click(m.main.ShopButton);
		Host.RunFrame();
		Assert.True(m.shop.gameObject.activeSelf);
		Assert.Equal(WindowKind.storeWindow, m.screens.winStackPeek());
		Assert.Equal("5000", m.shop.toolButtonValue[0].text);

		// 800 coins do not pay 5000 for five repair tools: the coin shop opens instead.
		World.Click(m.shop.toolButtons[0]);
		Assert.True(m.money.gameObject.activeSelf);
		Assert.Equal(0, Settings.getFixToolCnt());
		Assert.Equal(800, Settings.getCointCnt());
		MenuScene.Escape();
		Assert.False(m.money.gameObject.activeSelf);

		// A bag goes through billing, which answers unpaid: nothing is granted until the store pays.
		World.Click(m.shop.bagButtons[0]);
		Assert.Equal(new[] { 9 }, AndroidActivity.current.billingRequests);
		Assert.Equal(800, Settings.getCointCnt());
		Assert.False(Settings.isGotCar(PriceDefine.bag1CarId));
		Platform.Instance.OnPurchaseSuccess("bag_one_199");
		Platform.Instance.OnPurchaseSuccess("bag_one_199");
		Host.RunFrames(40);
		Assert.Equal(20800, Settings.getCointCnt());
		Assert.Equal(20, Settings.getFixToolCnt());
		Assert.Equal(11, Settings.getUpgradeToolCnt());
		Assert.Equal(21, Settings.getBloodToolCnt());
		Assert.True(Settings.isGotCar(PriceDefine.bag1CarId));
		Assert.True(m.show.gameObject.activeSelf);
		Assert.Equal("F3", m.show.showSprite.spriteName);
		Assert.Equal("20800", m.shop.moneyLabel.text);

		World.Click(m.shop.toolButtons[0]);
		World.Click(m.shop.toolButtons[1]);
		Host.RunFrame();
		Assert.Equal(20800 - 5000 - 2000, Settings.getCointCnt());
		Assert.Equal(25, Settings.getFixToolCnt());
		Assert.Equal(16, Settings.getUpgradeToolCnt());
		Assert.Equal("25", m.shop.fixToolLabel.text);

		// A VIP card: billed, then its gift waits in the store and is given once.
		World.Click(m.shop.vipButtons[0]);
		Assert.Equal(new[] { 9, 6 }, AndroidActivity.current.billingRequests);
		Host.RunFrame();
		Assert.False(Settings.vipCards[0]);
		Assert.False(m.shop.vipGiftButtons[0].activeSelf);
		Platform.Instance.OnPurchaseSuccess("vip_card_999");
		Host.RunFrame();
		Assert.True(Settings.vipCards[0]);
		Assert.True(m.shop.vipGiftButtons[0].activeSelf);
		int coins = Settings.getCointCnt();
		World.Click(m.shop.vipGiftButtons[0]);
		Assert.Equal(coins + PriceDefine.vip1Nums[0], Settings.getCointCnt());
		Assert.Equal(28, Settings.getFixToolCnt());
		Assert.False(m.shop.vipGiftButtons[0].activeSelf);

		// Each answer of the store is logged, the repeated one too.
		Assert.Equal(new[] { "garage:car_unchain=SportCar3", "store:bag_buy=0", "store:bag_buy=0", "store:tools_buy=0", "store:tools_buy=1", "store:vip_buy=0" }, Events);
		MenuScene.Escape();
		Assert.False(m.shop.gameObject.activeSelf);
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());
	}

	[Fact]
	public void CoinShopSellsCoinPacksThroughBilling()
	{
		MenuScene m = MenuScene.Launch();
		World.Click(m.main.MoneyButton);
		Host.RunFrame();
		Assert.Equal(WindowKind.moneyWindow, m.screens.winStackPeek());
		Assert.Equal("30000", m.money.moneyButtonValue[2].text);

		// Billing answers unpaid: the request is made and nothing is granted.
		World.Click(m.money.moneyButtons[2]);
		Host.RunFrames(30);
		Assert.Equal(new[] { 2 }, AndroidActivity.current.billingRequests);
		Assert.Equal(800, Settings.getCointCnt());

		// The store pays: the coins fly in and the label counts up to the new total.
		Platform.Instance.OnPurchaseSuccess("coin_999");
		Assert.Equal(30800, Settings.getCointCnt());
		Host.RunFrames(60);
		Assert.Equal("30800", m.money.moneyLabel.text);
		Assert.Equal(new[] { "store:money_buy=2" }, Events);

		World.Click(m.money.BackButton);
		Assert.False(m.money.gameObject.activeSelf);
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());
	}

	[Fact]
	public void HotSaleCountsDownAndItsPurchaseGivesCoinsAndCarNine()
	{
		MenuScene m = MenuScene.Launch();
		World.Click(m.main.HotSailButton);
		Host.RunFrame();
		Assert.True(m.hotSale.gameObject.activeSelf);
		Assert.False(m.main.gameObject.activeSelf);
		Assert.Equal("$19.99", m.hotSale.prePriceLabel.text);
		Assert.Equal("$ 4.99", m.hotSale.curPriceLabel.text);
		Assert.Equal("Time   :   48:00:00", m.hotSale.timeLabel.text);
		Host.RunFrames(65, 1f);
		Assert.Equal("Time   :   47:58:55", m.hotSale.timeLabel.text);

		World.Click(m.hotSale.buyButton);
		Host.RunFrame();
		Assert.Equal(new[] { 12 }, AndroidActivity.current.billingRequests);
		Assert.False(Settings.isGotCar(PriceDefine.hotSaleCarID));
		Platform.Instance.OnPurchaseSuccess("hot_sail_499");
		Host.RunFrame();
		Assert.Equal(800 + PriceDefine.hotSaleMoneyNum, Settings.getCointCnt());
		Assert.True(Settings.isGotCar(PriceDefine.hotSaleCarID));
		Assert.Equal(new[] { "garage:car_unchain=PrivateCar1", "store:limittime_buy=Value" }, Events);
		// The sale ends: its screen closes on the new car and the main screen no longer offers it.
		Assert.False(m.hotSale.gameObject.activeSelf);
		Assert.True(m.main.gameObject.activeSelf);
		Assert.True(m.show.gameObject.activeSelf);
		Assert.Equal("T1", m.show.showSprite.spriteName);
		Assert.False(m.main.HotSailButton.activeSelf);
		Assert.False(Settings.getIsHotSailExist());
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());
	}

	[Fact]
	public void HotSaleTimeGoesOnAcrossRestartsAndTheOfferClosesWhenItRunsOut()
	{
		MenuScene.Launch();
		Host.RunFrames(100, 1f);
		MenuScene m = NextDay();
		// Quitting saved what was left; the time off line counts on from there.
		Assert.Equal(172800 - 100, Settings.hoteSailLeftTime);
		World.Click(m.main.HotSailButton);
		Host.RunFrame();
		Assert.StartsWith("Time   :   47:58:", m.hotSale.timeLabel.text);

		// Once the time has run out while it is open, the offer closes itself and the main screen drops its button.
		Host.RunFrame(Settings.getCurHotSailLeftTime() + 1);
		Host.RunFrame();
		Assert.False(m.hotSale.gameObject.activeSelf);
		Assert.False(m.main.HotSailButton.activeSelf);
		Assert.False(Settings.getIsHotSailExist());
	}

	[Fact]
	public void DailyBonusGivesTheDaysRewardOncePerNetDay()
	{
		MenuScene m = MenuScene.Launch();
		// On the first run it waits behind its lit button.
		Assert.False(m.daily.gameObject.activeSelf);
		Assert.True(m.main.DailyBonusShiningSign.activeSelf);

		// A later start with net and the bonus due opens it by itself.
		m = NextDay();
		Assert.True(m.daily.gameObject.activeSelf);
		Assert.Equal(WindowKind.dailyWindow, m.screens.winStackPeek());
		Assert.Equal("Day 1", m.daily.dayLabel.text);
		Assert.Equal("500", m.daily.rewardLabel.text);
		Assert.False(m.daily.carSign.enabled);
		World.Click(m.daily.getButton);
		Host.RunFrame();
		Assert.Equal(1300, Settings.getCointCnt());
		Assert.False(m.daily.gameObject.activeSelf);
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());
		Assert.False(m.main.DailyBonusShiningSign.activeSelf);

		// Claiming again the same day gives nothing.
		World.Click(m.main.DailyBonusButton);
		Assert.Equal("Day 1", m.daily.dayLabel.text);
		World.Click(m.daily.getButton);
		Assert.Equal(1300, Settings.getCointCnt());
		Assert.Equal(new[] { "extra:dailyrewards=dailyrewards_1" }, Events);

		m = NextDay();
		Assert.Equal("Day 2", m.daily.dayLabel.text);
		Assert.Equal("3000", m.daily.rewardLabel.text);

		// Without net the button says so and the bonus stays due.
		Host.Quit();
		m = MenuScene.Launch(PlayerPrefs.folder, net: false);
		Assert.False(m.daily.gameObject.activeSelf);
		World.Click(m.main.DailyBonusButton);
		Assert.False(m.daily.gameObject.activeSelf);
		Assert.True(m.hint.gameObject.activeSelf);
		Assert.Equal("Cannot Connect To NetWork!", m.hint.label.text);
		Assert.Equal(1300, Settings.getCointCnt());
	}

	/// <summary>Claims the bonus on n net days in a row (the first opened by its button if it did not open) and returns each day's coins.</summary>
	static List<int> ClaimDays(int n, string folder = null)
	{
		var coins = new List<int>();
		MenuScene m = MenuScene.Launch(folder);
		if (!m.daily.gameObject.activeSelf) World.Click(m.main.DailyBonusButton);
		for (int day = 1; day <= n; day++)
		{
			if (day > 1) m = NextDay();
			int before = Settings.getCointCnt();
			string shown = m.daily.rewardLabel.text;
			World.Click(m.daily.getButton);
			coins.Add(Settings.getCointCnt() - before);
			// The window shows what the day gives: its coins, or the bonus car.
			Assert.Equal(coins[^1] > 0 ? coins[^1] + "" : AttributionInfo.carAttributions[PriceDefine.dailyBonusCarIndex].name, shown);
		}
		return coins;
	}

	[Fact]
	public void DailyBonusFirstWeekEndsWithTheBonusCarAndLaterDaysFollowTheSecondTable()
	{
		Assert.Equal(new[] { 500, 3000, 1000, 1500, 1500, 2000, 0, 500, 700 }, ClaimDays(9));
		Assert.True(Settings.isGotCar(PriceDefine.dailyBonusCarIndex));
		Assert.Equal(new[] { "extra:dailyrewards=Others" }, Events);

		// Who owns the car already gets its coins on the seventh day.
		MenuScene.Launch();
		Platform.Instance.OnPurchaseSuccess("hot_sail_499");
		Host.Quit();
		Assert.Equal(PriceDefine.dailyHasCarGaveMoneyCnt, ClaimDays(7, PlayerPrefs.folder)[6]);
	}

	[Fact]
	public void AchievementsCountTheGamesEventsAndPayEachFinishedTierOnce()
	{
		MenuScene m = MenuScene.Launch();
		// The store pays for a bag that brings a car, and a first level is won with three medals.
		Platform.Instance.OnPurchaseSuccess("bag_one_199");
		Settings.setMedalCnt(0, 3);
		Events.Clear();
		World.Click(m.main.AchieveButton);
		Host.RunFrame();
		Assert.Equal(WindowKind.achieveWindow, m.screens.winStackPeek());

		// "Buy 1 cars" is done: its row comes first with its claim button and reward showing.
		AchieveItemManager cars = m.achieve.Grid.Find("Item6").GetComponent<AchieveItemManager>();
		Assert.Equal(Vector3.zero, cars.transform.localPosition);
		Assert.Equal("Buy 1 cars", cars.instruction.text);
		Assert.Equal("300", cars.AchieveValueLabel.text);
		Assert.True(cars.FlashShine.enabled);
		Vector3 claimAt = cars.Button.transform.localPosition;

		// Medals count up toward "Earn 20 medals".
		AchieveItemManager medals = m.achieve.Grid.Find("Item11").GetComponent<AchieveItemManager>();
		Assert.Equal("Earn 20 medals", medals.instruction.text);
		Assert.Equal(3, Settings.getAchieveValue(11));
		Assert.True(medals.processBar.enabled);
		Assert.Equal((int)(0.15f * medals.processDown.width), medals.processBar.width);
		Assert.NotEqual(claimAt, medals.Button.transform.localPosition);

		int coins = Settings.getCointCnt();
		World.Click(cars.gameObject);
		World.Click(cars.gameObject);
		Assert.Equal(coins + 300, Settings.getCointCnt());
		Assert.Equal(1, Settings.achieveLevel[6]);
		Assert.Equal("Buy 5 cars", cars.instruction.text);
		Assert.True(cars.lightStar[0].enabled);
		Assert.False(cars.FlashShine.enabled);
		Assert.Equal(new[] { "achievement:ach_7/3=Star0" }, Events);

		World.Click(m.achieve.backButton);
		Assert.False(m.achieve.gameObject.activeSelf);
		Assert.False(m.main.achieveShiningSign.enabled);
	}

	[Fact]
	public void PlayerInfoKeepsTheNameAndSwitchesAndShowsCredits()
	{
		MenuScene m = MenuScene.Launch();
		World.Click(m.main.PlayerInfoButton);
		Host.RunFrame();
		Assert.Equal(WindowKind.playerInfoWindow, m.screens.winStackPeek());
		Assert.Equal("Enter you name", m.info.mInput.value);
		Assert.True(m.info.mInputAction.enabled);
		Assert.Equal("2", m.info.gameDataLabels[4].text);

		// A name longer than 24 characters is cut when submitted.
		m.info.mInput.value = "Officer Maximilian Longname III";
		m.info.gameObject.SendMessage("OnSubmit");
		Assert.Equal("Officer Maximilian Longn", m.info.mInput.value);
		Assert.False(m.info.mInputAction.enabled);

		World.Click(m.info.musicButton);
		World.Click(m.info.soundButton);
		World.Click(m.info.notificationButton);
		Assert.False(m.info.musicBar.enabled);
		Assert.False(m.info.soundBar.enabled);
		Assert.False(m.info.notificationBar.enabled);

		World.Click(m.info.creditButton);
		Assert.True(m.info.creditGroup.activeSelf);
		Assert.Equal(WindowKind.CreditGroup, m.screens.winStackPeek());
		MenuScene.Escape();
		Assert.False(m.info.creditGroup.activeSelf);
		MenuScene.Escape();
		Assert.False(m.info.gameObject.activeSelf);
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());

		// Kept across a restart.
		m = NextDay();
		Assert.Equal("Officer Maximilian Longn", Settings.playerName);
		Assert.False(Settings.isMusicOpen || Settings.isSoundOpen || Settings.isNotificationOpen);
		World.Click(m.main.PlayerInfoButton);
		Assert.False(m.info.mInputAction.enabled);
		World.Click(m.info.musicButton);
		Assert.True(Settings.isMusicOpen);
		Assert.True(m.info.musicBar.enabled);
	}

	[Fact]
	public void RewardVideoGivesTwoHundredCoinsWhenTheAdSideRewards()
	{
		MenuScene m = MenuScene.Launch();
		GameObject platform = GameObject.Find("Platform");
		Host.RunFrame();
		Assert.True(m.video.VideoOff.enabled);
		Assert.False(m.video.VideoOn.enabled);

		// The ad side reports a video ready, the player watches it, and it reports the reward.
		platform.SendMessage("SetVideoAdsReady");
		Host.RunFrame();
		Assert.True(m.video.VideoOn.enabled);
		Assert.False(m.video.VideoOff.enabled);
		platform.SendMessage("ShowVideoADRewardGroup");
		Host.RunFrame();
		Assert.True(m.videoGroup.gameObject.activeSelf);
		Assert.Equal(WindowKind.VideoGroup, m.screens.winStackPeek());
		World.Click(m.videoGroup.YesButton);
		Host.RunFrames(60);
		Assert.Equal(1000, Settings.getCointCnt());
		Assert.Equal("1000", m.video.moneyLabel.text);
		Assert.False(m.videoGroup.gameObject.activeSelf);
		Assert.Equal((WindowKind)(-1), m.screens.winStackPeek());

		// The stand-in has no video to show: asked for one, it reports none and the button goes dark.
		World.Click(m.video.gameObject);
		Host.RunFrame();
		Assert.False(m.video.VideoOn.enabled || m.video.VideoOff.enabled);
		Assert.Equal(1000, Settings.getCointCnt());
	}

	[Fact]
	public void MoreGamesOpensTheOtherGamesAndItsSignStaysOff()
	{
		MenuScene m = MenuScene.Launch();
		Assert.False(m.main.moreGameShiningSign.enabled);
		m = NextDay();
		Assert.True(m.main.moreGameShiningSign.enabled);
		World.Click(m.main.MoreGameButton);
		Assert.Equal(1, AndroidActivity.current.moreGamesShown);
		Assert.False(m.main.moreGameShiningSign.enabled);
		Assert.Equal(new[] { "extra:moregameclick=Value" }, Events);
		m = NextDay();
		Assert.False(m.main.moreGameShiningSign.enabled);
	}

	[Fact]
	public void TutorialPartOneLeadsTheFirstRunToStartALevel()
	{
		MenuScene m = MenuScene.Launch(progress: () => { });
		// Only Start is shown and answers; the other buttons wait, and no daily bonus opens.
		Assert.True(m.main.tutorSign.enabled);
		Assert.True(m.main.TutorPanel.enabled);
		World.Click(m.main.ShopButton);
		World.Click(m.main.DailyBonusButton);
		Assert.False(m.shop.gameObject.activeSelf);
		Assert.False(m.daily.gameObject.activeSelf);
		World.Click(m.main.StartButton);
		Assert.True(m.main.levelSelectScreen.activeSelf);
		Assert.False(m.main.gameObject.activeSelf);

		// On the choose-car screen only Start answers, and it ends part one.
		var choose = m.OpenChooseCar();
		Assert.True(choose.TutorSign4.enabled);
		World.Click(choose.backButton);
		MenuScene.Escape();
		Assert.True(choose.gameObject.activeSelf);
		World.Click(choose.startGame);
		Host.RunFrame();
		Assert.Equal(UILoadingScreenManager.LoadingName, Application.loadedLevelName);
		Assert.False(Settings.isNeedTutuorPartOne());
		Assert.True(Settings.isNeedTutorPartOneHalf());

		// Saved: the next start shows the whole menu.
		m = NextDay(() => { });
		Assert.False(m.main.tutorSign.enabled);
		World.Click(m.main.ShopButton);
		Assert.True(m.shop.gameObject.activeSelf);
	}

	[Fact]
	public void TutorialPartTwoWalksThroughTheGarageAndEndsWithItsReward()
	{
		MenuScene m = MenuScene.Launch(progress: () => { Settings.setNoNeetTutorPartOne(); Settings.setNoNeetTutorPartOneHalf(); });
		var garage = m.garage;
		Assert.True(m.main.tutorSignGarage.enabled);
		Assert.True(m.main.TutorBg2.enabled);
		World.Click(m.main.garageButton);
		Assert.True(garage.gameObject.activeSelf);
		Assert.False(m.main.tutorSignGarage.enabled);

		// Upgrade the car's engine with coins, then finish it with the upgrade tool.
		Assert.True(garage.tutorFinger.enabled);
		World.Click(garage.upgradeButton);
		var cw = garage.carUpgradeWindow.GetComponent<CarUpgradeWindowManager>();
		Assert.True(cw.gameObject.activeSelf);
		Assert.True(cw.tutorFinger.enabled);
		World.Click(cw.buyButton);
		Assert.Equal(800 - 160, Settings.getCointCnt());
		Assert.True(cw.tutorFingerToolBuy.enabled);
		// Back is held during the tutorial.
		MenuScene.Escape();
		Assert.Equal(WindowKind.carUpgradeWindow, m.screens.winStackPeek());
		World.Click(cw.toolBuyButton);
		Assert.Equal(1, Settings.getCarGradeInfo(0).getCarUpgradeLevel(0));
		Assert.Equal(0, Settings.getUpgradeToolCnt());
		Assert.True(cw.tutorFingerExit.enabled);
		World.Click(cw.backButton);
		Assert.False(cw.gameObject.activeSelf);

		// Then the weapon: its page, its upgrade window, and an upgrade bought with coins.
		Assert.True(garage.tutorFingerWeapon.enabled);
		World.Click(garage.weaponButton);
		Assert.True(garage.tutorFinger.enabled);
		World.Click(garage.upgradeButton);
		var ww = garage.weaponUpgradeWindow.GetComponent<WeaponUpgradeWindowmanager>();
		Assert.True(ww.gameObject.activeSelf);
		Assert.True(ww.tutorFinger.enabled);
		World.Click(ww.buyButton);
		Assert.Equal(800 - 160 - 150, Settings.getCointCnt());
		Assert.False(Settings.isNeedTutuorPartTwo());

		// The reward closes the tutorial: coins and tools.
		Assert.True(ww.tutorRewardGroup.activeSelf);
		var reward = ww.tutorRewardGroup.GetComponent<ToturRewardManager>();
		World.Click(reward.tutorRewardButton);
		Assert.False(ww.tutorRewardGroup.activeSelf);
		Assert.Equal(800 - 160 - 150 + 1000, Settings.getCointCnt());
		Assert.Equal(new[] { 1, 3, 4 }, new[] { Settings.getFixToolCnt(), Settings.getUpgradeToolCnt(), Settings.getBloodToolCnt() });

		m = NextDay(() => { });
		Assert.False(m.main.tutorSignGarage.enabled);
		Assert.False(Settings.isNeedTutuorPartTwo());
	}
}
