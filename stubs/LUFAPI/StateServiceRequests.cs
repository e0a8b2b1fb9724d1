// Stand-in for the web API client (LUFAPI): the state service requests, answered by the in-process StateServer.
using System.Xml;
using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.net.http;

namespace LUFAPI.net.stateservice
{
	public abstract class AStateServiceRequest : ARequest<StateServiceEventData>
	{
		/// <summary>Drops the saves read so far, so the next request reads the state file again.</summary>
		public static void clearCache()
		{
			StateServer.Forget();
		}
	}

	/// <summary>Saves a document under ApplicationSettings.STATESERVICE_GAME_ID; version 0 lets the server pick the next version.</summary>
	public class SaveState : AStateServiceRequest
	{
		private XmlDocument xml;
		private int version;
		private int stage;

		public SaveState(XmlDocument xml, int version, int stage)
		{
			this.xml = xml;
			this.version = version;
			this.stage = stage;
		}

		protected override StateServiceEventData serve()
		{
			return new StateServiceEventData(StateServer.Save(ApplicationSettings.STATESERVICE_GAME_ID, xml.OuterXml, version, stage));
		}
	}

	/// <summary>
	/// Loads the save of ApplicationSettings.STATESERVICE_GAME_ID (version 0: the latest). The
	/// "save" value is the saved document's content (inside its root); with no save the reply is
	/// empty: ErrorText "Response was empty" and no "save" value.
	/// </summary>
	public class GetState : AStateServiceRequest
	{
		private int version;
		private int stage;

		public GetState(int version, int stage)
		{
			this.version = version;
			this.stage = stage;
		}

		protected override StateServiceEventData serve()
		{
			return new StateServiceEventData(StateServer.Load(ApplicationSettings.STATESERVICE_GAME_ID, version));
		}
	}
}
