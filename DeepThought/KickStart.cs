using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Starts the application: loads the "config" resource into the tree, lets the game register
	/// its facades (applicationInit), inits the tree, registers the scene's items, signs in through
	/// facades.webServiceFacade and, when that answers, dispatches the start event. Every frame it
	/// drives the screens.
	/// </summary>
	public class KickStart : MonoBehaviour
	{
		public const string START_EVENT = "Global.startUp";

		protected FacadeManager facadeManager;
		private bool hasStarted;

		public virtual void Awake()
		{
			FacadeManager.kickStart = this;
			facadeManager = FacadeManager.Instance;

			TextAsset config = Resources.Load("config", typeof(TextAsset)) as TextAsset;
			if (config == null)
			{
				Debug.LogError("DeepThought: no config resource");
			}
			else
			{
				facadeManager.XMLData.addXMLFromString(config.text);
			}

			applicationInit();
			facadeManager.init();
		}

		public virtual void Start()
		{
			if (GameSceneFacade.Instance != null)
			{
				GameSceneFacade.Instance.sceneLoaded();
			}

			WebServiceFacade webService = facadeManager.getItem("facades.webServiceFacade") as WebServiceFacade;
			if (webService == null)
			{
				Debug.LogWarning("DeepThought: no facades.webServiceFacade, starting without sign-in");
				startUp();
				return;
			}
			webService.signIn(onSignin, onSigninFail, true);
		}

		/// <summary>The game registers its facades here, before the tree is initialised.</summary>
		public virtual void applicationInit()
		{
		}

		private void onSignin()
		{
			startUp();
		}

		private void onSigninFail()
		{
			Debug.LogWarning("DeepThought: sign-in failed");
			startUp();
		}

		private void startUp()
		{
			// Sign-in may answer more than once; the application starts only once.
			if (hasStarted)
			{
				return;
			}
			hasStarted = true;
			facadeManager.dispatchEvent(START_EVENT);
		}

		public virtual void Update()
		{
			facadeManager.update();
		}

		public virtual void OnGUI()
		{
			facadeManager.onGUI();
		}

		public virtual void OnApplicationQuit()
		{
		}
	}
}
