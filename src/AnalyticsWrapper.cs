/*
 * Forwards analytics events to Playtomic and Flurry. Each back end receives events only after its
 * Initialize method has set its flag, and calls made before that are skipped for that back end.
 * The flags are static, so one initialization serves every caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsWrapper : object
{
	static bool flurryInitialized = false;
	static bool playtomicInitialized = false;
	
	public static void InitializePlaytomic(int gameId, string gameGuid, string apiKey)
	{
		Playtomic.Initialize(gameId, gameGuid, apiKey);
		playtomicInitialized = true;
	}
	
	public static void InitializeFlurry(string apiKey)
	{
		FlurryBinding.startSession(apiKey);
		flurryInitialized = true;
	}
	
	public static void Custom(string group, string metric)
	{
		Dictionary<string, string> map = new Dictionary<string, string>();
		// Flurry gets the group as the event name and the metric under key "1", while Playtomic
		// takes the metric and group directly.
		map.Add("1", metric);
		
		if(playtomicInitialized)
		{
			Playtomic.Log.CustomMetric(metric, group);
		}

		if(flurryInitialized)
		{
			FlurryBinding.logEventWithParameters(group, map, false);
		}
	}
	
	public static void View()
	{
		if(playtomicInitialized)
		{
			Playtomic.Log.View();
		}
			
		if(flurryInitialized)
		{
			FlurryBinding.logEvent("View", false);
		}
	}

	public static void Play()
	{
		if(playtomicInitialized)
		{
			Playtomic.Log.Play();
		}

		if(flurryInitialized)
		{
			FlurryBinding.logEvent("Play", false);
		}
	}
	
	/// <summary>
	/// Only Playtomic is flushed, since Flurry has no matching call here.
	/// </summary>
	public static void ForceSend()
	{
		if(playtomicInitialized)
		{
			Playtomic.Log.ForceSend();
		}
	}
}
