// Stand-in for Unity Ads (Engine, ShowOptions): initializes, records show requests, never shows an ad.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public class ShowOptions { }

	public class Engine
	{
		public static Engine Instance { get; } = new Engine();

		public string appId;
		public bool isInitialized { get; private set; }
		public bool allowPrecache { get; set; }
		public readonly List<string> showRequests = new List<string>();

		public void Initialize(string appId) { this.appId = appId; isInitialized = true; }
		public void Show(string zoneId, ShowOptions options) { showRequests.Add(zoneId); }
		public bool isReady(string zoneId) { return false; }
		public bool isShowing() { return false; }
	}
}
