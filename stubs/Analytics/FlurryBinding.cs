// Stand-in for the Flurry analytics binding: keeps the events it is given and logs them as it sends them, at once.
using System;
using System.Collections.Generic;

public static class FlurryBinding
{
	public static string ApiKey;

	/// <summary>Every event given, in order, with its parameters.</summary>
	public static readonly List<string> Events = new List<string>();

	public static void startSession(string apiKey)
	{
		ApiKey = apiKey;
		Console.WriteLine("Flurry: session started");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		send(eventName);
	}

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		send(eventName + " {" + string.Join(", ", pairs) + "}");
	}

	private static void send(string text)
	{
		Events.Add(text);
		Console.WriteLine("Flurry: sent " + text);
	}
}
