// Stand-in for the publisher's SDK (ads and store address). Not its code; written from the game's calls.
// No ads are shown: each request is logged and recorded in Requests.
using System.Collections.Generic;
using UnityEngine;

public class IPAdManager
{
	public const string location_open_gift = "open_gift";
	public const string location_win = "win";

	static IPAdManager instance;
	public static IPAdManager Instance { get { return instance ?? (instance = new IPAdManager()); } }

	// Set by the host or tests.
	public bool moreGameButtonAvailable;
	public bool hasMoreGameNotification;
	public bool rewardVideoAvailable;

	// What was asked, in order, e.g. "ShowMoreGames", "ShowInterstitial win".
	public readonly List<string> Requests = new List<string>();

	public bool HasRewardVideoAdForLocation(string location) { return rewardVideoAvailable; }

	public void ShowMoreGames() { Ask("ShowMoreGames"); }

	public void ShowInterstitial(string location) { Ask("ShowInterstitial " + location); }

	public void ShowRewardVideo(string location) { Ask("ShowRewardVideo " + location); }

	void Ask(string request)
	{
		Requests.Add(request);
		Debug.Log("Ad request (no ad shown): " + request);
	}
}

public class IPController
{
	// The game's store address, a setting.
	public static string StoreUrl = "https://store.example/app";

	static IPController instance;
	public static IPController Instance { get { return instance ?? (instance = new IPController()); } }

	public string StoreURL() { return StoreUrl; }
}
