// Stand-in for the Playtomic analytics service: keeps the events it is given and logs them when they are sent.
using System;
using System.Collections.Generic;

public static class Playtomic
{
	public static int GameId;
	public static string GameGuid;
	public static string ApiKey;

	public static void Initialize(int gameId, string gameGuid, string apiKey)
	{
		GameId = gameId;
		GameGuid = gameGuid;
		ApiKey = apiKey;
		Console.WriteLine("Playtomic: initialized for game " + gameId);
	}

	/// <summary>Events wait in Events until ForceSend sends them.</summary>
	public static class Log
	{
		/// <summary>Every event given, in order.</summary>
		public static readonly List<string> Events = new List<string>();

		private static int sent;

		public static void CustomMetric(string name, string group)
		{
			Events.Add("CustomMetric " + group + "/" + name);
		}

		public static void View()
		{
			Events.Add("View");
		}

		public static void Play()
		{
			Events.Add("Play");
		}

		public static void ForceSend()
		{
			for (; sent < Events.Count; sent++)
			{
				Console.WriteLine("Playtomic: sent " + Events[sent]);
			}
		}
	}
}
