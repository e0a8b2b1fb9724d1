// Stand-in for the web API client (LUFAPI): the sign-in requests, answered by the in-process sign-in stand-in (Session).
using System;
using System.Xml;
using LUFAPI.application;
using LUFAPI.comm;
using LUFAPI.events;
using LUFAPI.net.http;

namespace LUFAPI.net
{
	/// <summary>Answers through signedIn (with the "username" value) or notSignedIn; never through success.</summary>
	public class IsUserSignedIn : ARequest<IEventData>
	{
		protected override bool needsUser
		{
			get { return false; }
		}

		protected override IEventData serve()
		{
			XmlDocument reply = new XmlDocument();
			XmlElement user = reply.CreateElement("user");
			reply.AppendChild(user);
			if (Session.IsSignedIn)
			{
				user.AppendChild(reply.CreateElement("username")).InnerText = Session.UserName;
			}
			return new EventData(reply);
		}

		protected override void answer(IEventData reply)
		{
			EventListener listener = reply.getVal("username") != null ? signedIn : notSignedIn;
			if (listener != null)
				listener(reply);
		}
	}

	/// <summary>Asks for the page where the player signs in; needs no user.</summary>
	public class GetLoginUrl : ARequest<StateServiceEventData>
	{
		public string LoginUrl = string.Empty;

		protected override bool needsUser
		{
			get { return false; }
		}

		protected override StateServiceEventData serve()
		{
			XmlDocument reply = new XmlDocument();
			reply.AppendChild(reply.CreateElement("login"))
				.AppendChild(reply.CreateElement("url")).InnerText = Session.LoginPage + "?gameId=" + Uri.EscapeDataString(ApplicationSettings.STATESERVICE_GAME_ID);
			StateServiceEventData data = new StateServiceEventData(reply.OuterXml);
			LoginUrl = data.getVal("url");
			return data;
		}
	}
}
