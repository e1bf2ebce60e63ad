// Stand-ins for the ad SDK (GBNHZinit, GBNHZshow) and the analytics service (LANRIDORFlurry): not
// rebuilt, they show no ad, reach no network and only log what the game asks of them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The interstitial ad: shows nothing and logs the placement.</summary>
public static class GBNHZshow
{
	public static void Show(string placement) { Debug.Log("Ad: " + placement); }
}

/// <summary>The ad SDK's start: with no network, its load reports false to each listener.</summary>
public static class GBNHZinit
{
	public static void AddOnLoadListener(Action<bool> listener) { listener(false); }
	public static void RemoveOnLoadListener(Action<bool> listener) { }
}

/// <summary>The analytics service: logs each event and keeps the list of events sent.</summary>
public class LANRIDORFlurry
{
	public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry();
	public readonly List<string> Sent = new List<string>();
	public void pSetEventStr(string eventName)
	{
		Sent.Add(eventName);
		Debug.Log("Analytics: " + eventName);
	}
}
