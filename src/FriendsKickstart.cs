/*
 * Starts the application. applicationInit picks the skin suffix from the platform or the config,
 * starts analytics, and registers each facade under its type so other code can reach it through
 * Facades<T>.Instance. The class also takes the sign-in result as an int code and passes nonzero
 * codes to the API for checking. It reports the outcome to the game scene facade and clears the
 * web service's waiting flag. Update drives the game controller and cut-scene facades every frame.
 */
using UnityEngine;

using DeepThought;
using System;
using System.Security.Cryptography.X509Certificates;

public class FriendsKickstart:KickStart
{
	public LegoAPI legoApi;
	private XMLReturnFunction onXMLComplete;
	private Coroutine xmlLoader;
	public WWW xmlwww;

	public static bool DO_DEBUG = false;
	public override void applicationInit()
	{ 						
		var lang = "";
		// Example: on iPhone the suffix is always ios. Elsewhere a config value "EN" appends "_en"
		// to the static SKIN_PATH, and an empty or missing value leaves it unchanged.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			lang = "ios";
		}
		else
		{
			if(FacadeManager.Instance.getItem("config.lang") != null)
			{
				lang = FacadeManager.Instance.getItem("config.lang").Value.String;
			}
		}
			
		if(lang.Length > 0)
		{
			FriendsScreen.SKIN_PATH += "_"+lang.ToLower();
		}
		
		
		FriendsScreenFacade screenFacade = (FriendsScreenFacade)facadeManager.getItem("facades.screenFacade");
		
		
		
		// A missing screen facade is only logged; SetScreenFacade below still receives null.
		if(screenFacade==null)
		{
			Debug.LogError("Could not find screen facade");
		}
		
		Debug.Log("Analytics - Initialize");
		AnalyticsWrapper.InitializePlaytomic(FacadeManager.Instance.getItem ("config.analytics_salon.gameid").Value.Int, 
		                                     FacadeManager.Instance.getItem ("config.analytics_salon.guid").Value.String, 
		                                     FacadeManager.Instance.getItem ("config.analytics_salon.apikey").Value.String);
		Debug.Log("Analytics - View");
		AnalyticsWrapper.View();
		AnalyticsWrapper.ForceSend();
		facadeManager.SetScreenFacade(screenFacade);
		// Update reads GameControllerFacade and CutSceneFacade through these registrations.
		Facades<AudioFacade>.Register((AudioFacade)facadeManager.getItem("facades.audioFacade"));
		Facades<FriendsGameSceneFacade>.Register((FriendsGameSceneFacade)facadeManager.getItem("facades.gameSceneFacade"));
		Facades<GameControllerFacade>.Register((GameControllerFacade)facadeManager.getItem("facades.gameControllerFacade"));
		Facades<PlayerDataFacade>.Register((PlayerDataFacade)facadeManager.getItem("facades.gameData.playerDataFacade"));
		Facades<AvatarFacade>.Register((AvatarFacade)facadeManager.getItem("facades.gameData.avatarDataFacade"));
		Facades<ApparelFacade>.Register((ApparelFacade)facadeManager.getItem("facades.gameData.apparelFacade"));
		Facades<CutSceneFacade>.Register((CutSceneFacade)facadeManager.getItem("facades.cutSceneFacade"));
		Facades<HelpFacade>.Register((HelpFacade)facadeManager.getItem("facades.helpFacade"));
		Facades<SalonControllerFacade>.Register((SalonControllerFacade)facadeManager.getItem("facades.salonControllerFacade"));
		Facades<FriendsWebServiceFacade>.Register((FriendsWebServiceFacade)facadeManager.getItem("facades.webServiceFacade"));
		
		UnityEngine.GameObject g=  UnityEngine.GameObject.Find("Main Camera");
		// Keeps the camera across scene loads; Find returns null if no object has that exact name.
		UnityEngine.Object.DontDestroyOnLoad(g);
		
		Debug.Log("Application Initialised");
		
	}

	public void OnLEGOSignInComplete(int success)
	{
		// Code 0 means failure. Any other value goes to checkLogIn, which then calls either the
		// complete handler or the fail handler.
		if (success == 0)
		{
			if(Debug.isDebugBuild) Debug.Log("QALOG:User Sign-in Failure: code " + success);
			Facades<FriendsWebServiceFacade>.Instance.WaitingForCallback = false;
			onLEGOSignInAttemptFail();
		}
		else
		{
			if(Debug.isDebugBuild) Debug.Log("QALOG:User Sign-in Success: code " + success);
			LegoAPI.Instance.checkLogIn(new LegoAPI.ReturnFunction(onLEGOSignInAttemptComplete) , new LegoAPI.ReturnFunction(onLEGOSignInAttemptFail),success);
			
		}
	}
	
	
	public void onLEGOSignInAttemptFail()
	{
		Facades<FriendsGameSceneFacade>.Instance.signedInFail();
		
		Facades<FriendsWebServiceFacade>.Instance.WaitingForCallback = false;
		
	}
	
	
	public void onLEGOSignInAttemptComplete()
	{
		Facades<FriendsGameSceneFacade>.Instance.signedInSuccess();
		
		Facades<FriendsWebServiceFacade>.Instance.WaitingForCallback = false;
		
	}
	
	
	public void onTest(int value)
	{
		Debug.Log(" +_+_+_+_+_+_+_+_+_+_+_ "+value);
	}
	
	
	
	
	public LegoAPI LegoAPI
	{
		get { return global::LegoAPI.Instance; }
	}
	
	public override void Update()
	{
		base.Update();
		Facades<GameControllerFacade>.Instance.update();
		Facades<CutSceneFacade>.Instance.update();
	}

	public override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		
		
		// The save XML is only written to the log; no save request is made on quit.
		string saveXml = "<save>"+Facades<GameControllerFacade>.Instance.saveXmlStringForSalon()+Facades<HelpFacade>.Instance.xmlSaveString()+"</save>";
		Debug.Log(saveXml);
		
	}

	public delegate void XMLReturnFunction(WWW wwwObject);
}
