// Plain stand-in of the Unity engine's Android side (the phone is not rebuilt): AndroidJavaClass
// hands out the game activity, whose methods are the ones Platform.cs calls. Net and off-line
// time come from this machine's clock; billing answers unpaid (it never calls OnPurchaseSuccess);
// ads report none ready; notifications and analytics events are recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal object target;
		public AndroidJavaObject() { }
		internal AndroidJavaObject(object target) { this.target = target; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		object Invoke(string methodName, object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(methodName);
			if (m == null) throw new MissingMethodException("AndroidJavaObject", methodName);
			return m.Invoke(target, args);
		}
		public T GetStatic<T>(string fieldName) where T : class
		{
			return fieldName == "currentActivity" ? new AndroidJavaObject(AndroidActivity.current) as T : null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	/// <summary>The game's Android activity, as the stand-in answers for it.</summary>
	public class AndroidActivity
	{
		public static readonly AndroidActivity current = new AndroidActivity();
		public readonly List<int> billingRequests = new List<int>();
		public readonly Dictionary<int, string> notifications = new Dictionary<int, string>();
		public readonly List<string> events = new List<string>();
		public bool netAvailable = true;
		public int moreGamesShown, fullScreenShown, ratingShown;

		static string StopFile { get { return Path.Combine(PlayerPrefs.folder, "laststop.txt"); } }
		// The phone counts time away from the game's last quit or move to the background.
		internal static void Stopped() { Directory.CreateDirectory(PlayerPrefs.folder); File.WriteAllText(StopFile, DateTime.UtcNow.Ticks.ToString()); }
		public void Reset() { billingRequests.Clear(); notifications.Clear(); events.Clear(); netAvailable = true; moreGamesShown = fullScreenShown = ratingShown = 0; }

		public void internalCreateBilling() { }
		public void internalBilling(int id) { billingRequests.Add(id); }
		public long internalGetNetTime() { return netAvailable ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() : -1; }
		public long internalGetOffLineTime()
		{
			if (!File.Exists(StopFile)) return 0;
			return Math.Max(0, (DateTime.UtcNow.Ticks - long.Parse(File.ReadAllText(StopFile))) / TimeSpan.TicksPerMillisecond);
		}
		public bool internalGetIsMultiTouch() { return true; }
		public void internalShowFeatureView() { }
		public void internalHideFeatureView() { }
		public void internalShowFullScreenSmall() { fullScreenShown++; }
		public void internalMoreGames() { moreGamesShown++; }
		public void internalRating() { ratingShown++; }
		public void internalShowUnityAds() { GameObject.Find("Platform")?.SendMessage("setVideoAdsNone"); }
		public void flurryLogEventMap(string title, string name, string value) { events.Add(title + ":" + name + "=" + value); }
		public void internalSetNotification(int id, long delayMs, string title, string text) { notifications[id] = delayMs + " " + title + ": " + text; }
		public void internalCancelNotification(int id) { notifications.Remove(id); }
	}
}
