// Stand-in for the state service (the server behind SaveState / GetState): keeps each user's latest save of each game id in a file.
using System;
using System.IO;
using System.Xml;
using LUFAPI.comm;
using LUFAPI.utils;

namespace LUFAPI.net.stateservice
{
	/// <summary>
	/// The file holds one element per user and game id, with the saved document's text as it was given, and the
	/// currency server's balance of each user:
	/// &lt;stateService&gt;&lt;state user="..." gameId="..." version="2" stage="0"&gt;(document text)&lt;/state&gt;
	/// &lt;balance user="..."&gt;3&lt;/balance&gt;&lt;/stateService&gt;
	/// </summary>
	public static class StateServer
	{
		private static string filePath = DefaultFilePath();
		private static XmlDocument saves;

		private static string DefaultFilePath()
		{
			string path = Environment.GetEnvironmentVariable("SALON_STATESERVICE");
			return string.IsNullOrEmpty(path) ? "StateService.xml" : path;
		}

		public static string FilePath
		{
			get { return filePath; }
			set
			{
				filePath = value;
				Forget();
			}
		}

		public static void Forget()
		{
			saves = null;
		}

		/// <summary>Stores the document text as the game id's latest save and answers with its version.</summary>
		public static string Save(string gameId, string document, int version, int stage)
		{
			checkedId(gameId);
			XmlElement state = Find("state", gameId);
			if (state == null)
			{
				state = Add("state", gameId);
				state.SetAttribute("version", "0");
			}
			if (version == 0)
			{
				version = int.Parse(state.GetAttribute("version")) + 1;
			}
			state.SetAttribute("version", version.ToString());
			state.SetAttribute("stage", stage.ToString());
			state.InnerText = document;
			Write();
			Log.Write("state service saved " + gameId + " version " + version + " for " + Session.UserName + " to " + filePath);

			return reply(state, false);
		}

		/// <summary>Answers with the game id's save (version 0: the latest), or with nothing when there is none.</summary>
		public static string Load(string gameId, int version)
		{
			checkedId(gameId);
			XmlElement state = Find("state", gameId);
			if (state == null || (version != 0 && state.GetAttribute("version") != version.ToString()))
			{
				return string.Empty;
			}
			return reply(state, true);
		}

		private static string reply(XmlElement state, bool withSave)
		{
			XmlDocument reply = new XmlDocument();
			XmlElement root = reply.CreateElement("state");
			reply.AppendChild(root);
			root.AppendChild(reply.CreateElement("gameId")).InnerText = state.GetAttribute("gameId");
			root.AppendChild(reply.CreateElement("version")).InnerText = state.GetAttribute("version");
			root.AppendChild(reply.CreateElement("stage")).InnerText = state.GetAttribute("stage");
			if (withSave)
			{
				XmlDocument saved = new XmlDocument();
				saved.LoadXml(state.InnerText);
				root.AppendChild(reply.CreateElement("save")).InnerXml = saved.DocumentElement.InnerXml;
			}
			return reply.OuterXml;
		}

		/// <summary>The signed-in user's element of that name (and game id), or null.</summary>
		internal static XmlElement Find(string name, string gameId = null)
		{
			foreach (XmlElement element in Saves.DocumentElement.GetElementsByTagName(name))
			{
				if (element.GetAttribute("user") == Session.UserName && (gameId == null || element.GetAttribute("gameId") == gameId))
				{
					return element;
				}
			}
			return null;
		}

		internal static XmlElement Add(string name, string gameId = null)
		{
			XmlElement element = Saves.CreateElement(name);
			element.SetAttribute("user", Session.UserName);
			if (gameId != null)
			{
				element.SetAttribute("gameId", gameId);
			}
			return (XmlElement)Saves.DocumentElement.AppendChild(element);
		}

		internal static void Write()
		{
			Saves.Save(filePath);
		}

		private static void checkedId(string gameId)
		{
			if (string.IsNullOrEmpty(gameId))
			{
				throw new InvalidOperationException("No game id (ApplicationSettings.STATESERVICE_GAME_ID) set");
			}
		}

		/// <summary>The saves, read from the file on first use.</summary>
		private static XmlDocument Saves
		{
			get
			{
				if (saves == null)
				{
					saves = new XmlDocument();
					if (File.Exists(filePath))
					{
						saves.Load(filePath);
					}
					else
					{
						saves.AppendChild(saves.CreateElement("stateService"));
					}
				}
				return saves;
			}
		}
	}
}
