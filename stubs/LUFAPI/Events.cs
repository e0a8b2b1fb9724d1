// Stand-in for the web API client (LUFAPI): the event data that requests hand to their listeners, and the listener shapes.
using System.Collections.Generic;
using System.Xml;

namespace LUFAPI.events
{
	/// <summary>Takes the fail, signed-in and not-signed-in answers of every request.</summary>
	public delegate void EventListener(IEventData eData);

	/// <summary>Takes the success answer: StateServiceEventData for the state service and the login URL,
	/// FriendsEventData for the currency and friends services.</summary>
	public delegate void SuccessListener<T>(T eData) where T : IEventData;

	public interface IEventData
	{
		/// <summary>Empty when the server answered; "Response was empty" when it answered with nothing.</summary>
		string ErrorText { get; }

		/// <summary>A value of the reply (the inner XML of the reply's element of that name), or null.</summary>
		string getVal(string key);
	}

	public class EventData : IEventData
	{
		private Dictionary<string, string> values = new Dictionary<string, string>();
		private string errorText;

		public EventData(string errorText)
		{
			this.errorText = errorText;
		}

		public EventData(XmlDocument reply)
			: this(string.Empty)
		{
			readValues(reply);
		}

		public string ErrorText
		{
			get { return errorText; }
		}

		public string getVal(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>Each child element of the reply's root is a value.</summary>
		protected void readValues(XmlDocument reply)
		{
			foreach (XmlNode node in reply.DocumentElement.ChildNodes)
			{
				if (node is XmlElement)
				{
					values[node.Name] = node.InnerXml;
				}
			}
		}
	}

	/// <summary>A state service reply, as the text the server answered.</summary>
	public class StateServiceEventData : EventData
	{
		public string ResponseText;

		public StateServiceEventData(string responseText)
			: base(responseText.Length == 0 ? "Response was empty" : string.Empty)
		{
			ResponseText = responseText;
			if (responseText.Length > 0)
			{
				XmlDocument reply = new XmlDocument();
				reply.LoadXml(responseText);
				readValues(reply);
			}
		}
	}

	/// <summary>A currency or friends service reply, as the XML the server answered.</summary>
	public class FriendsEventData : EventData
	{
		public XmlDocument XmlData;

		public FriendsEventData(XmlDocument xmlData)
			: base(string.Empty)
		{
			XmlData = xmlData;
			readValues(xmlData);
		}
	}
}
