using System;
using System.Linq;
using UnityEngine;

// The engine's part at start-up: the first scene ("loading") holds the objects that start the
// game; frames run until the main screen is requested; quitting saves progress.
static class Program
{
	static void Main()
	{
		Host.throwErrors = false;
		Debug.output = Console.Error;
		GameState state = GameState.Instance;
		new GameObject("ReadDataManager").AddComponent<ReadDataManager>();
		new GameObject("Loading").AddComponent<UILoadingScreenManager>();
		Platform platform = Platform.Instance;

		Host.RunUntil(() => Application.loadedLevelName.StartsWith(UILoadingScreenManager.MainMenuName), 100);
		// Scenes are not written: the main scene's AudioManager, which quitting disposes, stands here.
		new GameObject("AudioManager").AddComponent<AudioManager>();

		Console.WriteLine("cars: " + AttributionInfo.carAttributions.Count + ", levels: " + AttributionInfo.escapeModelDatas.Count
			+ ", weapons: " + AttributionInfo.weaponAttributions.Count + ", achievements: " + AttributionInfo.achivementData.Count);
		Console.WriteLine(Settings.isFirstLoad ? "first run" : "saved progress restored");
		Console.WriteLine("coins: " + Settings.getCointCnt() + ", medals: " + Settings.getMedalCnt());
		Console.WriteLine("owned cars: " + string.Join(" ", Enumerable.Range(0, AttributionInfo.carAttributions.Count).Where(i => Settings.getCarGradeInfo(i).isBought)));
		Console.WriteLine("online seconds so far: " + Settings.onLineTime);
		Console.WriteLine("scene requested: " + Application.loadedLevelName);
		Application.Quit();
		Console.WriteLine("progress saved in " + PlayerPrefs.folder);
	}
}
