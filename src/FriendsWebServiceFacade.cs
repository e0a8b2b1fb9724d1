/*
 * Handles sign-in and external function calls for the game. signIn stores the caller's callbacks
 * and asks LegoAPI.Instance to check the login. Either answer then runs loadingComplete, which
 * calls the stored success callback, and starts the game through FriendsGameSceneFacade.
 * receiveEvent handles "call" events: it records whether a callback is awaited, then either runs a
 * local editor handler or evaluates a script string looked up under the function name.
 */
using System;
using DeepThought;
using BLUE.LEGO.API;

public class FriendsWebServiceFacade : WebServiceFacade
{
	private ReturnFunction onSuccessLoad;
	private ReturnFunction onFailLoad;

	public LegoAPI LegoAPI
	{
		get { return global::LegoAPI.Instance; }
	}
	
	public FriendsWebServiceFacade ()
	{
	}

	public override void signIn (ReturnFunction onSignin, ReturnFunction onSignInFail, bool doFakeSucessInEditor)
	{
		base.signIn (onSignin, onSignInFail, doFakeSucessInEditor);
		
		// The callbacks are stored before checkLogIn runs, so loadingComplete already has
		// onSuccessLoad even if the check answers at once.
		onSuccessLoad = onSignin;
		onFailLoad = onSignInFail;

		LegoAPI.checkLogIn (new LegoAPI.ReturnFunction (signedIn), new LegoAPI.ReturnFunction (notSignedIn));
	}
	
	public void signedIn()
	{
		UnityEngine.Debug.LogWarning (" +++++++ +++++++++ ++++++++++++ +++++++++ +++++++++ - signedIn");
		loadingComplete();
		Facades<FriendsGameSceneFacade>.Instance.loadGame();
	}
	
	/// <summary>
	/// Unlike signedIn, this also marks the scene facade's load as finished, but it still reports
	/// success through loadingComplete.
	/// </summary>
	public void notSignedIn()
	{
		UnityEngine.Debug.LogWarning (" +++++++ +++++++++ ++++++++++++ +++++++++ +++++++++ - notSignedIn");
		Facades<FriendsGameSceneFacade>.Instance.isLoadFinished = true;
		loadingComplete();
		Facades<FriendsGameSceneFacade>.Instance.loadGame();
	}

	public void loadingFromLUFComplete()
	{
		parseLoadedState(LegoAPI.xmlStringLoaded, "LUF");
	}
	
	private void parseLoadedState(string xmlSaveState, string source)
	{
		// A null or empty state merges nothing into FacadeManager's XML data, but loading is still
		// reported complete.
		if (!string.IsNullOrEmpty(xmlSaveState))
		{
			UnityEngine.Debug.LogError(xmlSaveState);
			FacadeManager.Instance.XMLData.addXMLFromString(xmlSaveState);
		}
		
		loadingComplete();
	}
	
	public void loadingComplete()
	{
		UnityEngine.Debug.Log("XML loading complete.");
		// This calls the callback stored by signIn, so signIn must run before any path reaches
		// here.
		onSuccessLoad();
	}
	
	public bool WaitingForCallback
	{
		// Stored in this facade's "waitingForCallback" tree item rather than a field.
		get { return getItem("waitingForCallback").Value.Bool; }
		set { getItem("waitingForCallback").Value.Bool = value; }
	}
	
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		switch (eventTreeItem.getItem("event").Value.String)
		{
		case "call":
			string functionName = eventTreeItem.getItem("function").Value.String;
			TreeItem waitItem = eventTreeItem.getItem("waitForCallback");
			// A missing "waitForCallback" item counts as false.
			WaitingForCallback = waitItem != null && waitItem.Value.Bool;
			
			if (UnityEngine.Application.isEditor)
			{
				callDevelopmentFunction(functionName);
			}
			else
			{
				// The function name is a key into FacadeManager's items, whose string value is the
				// script handed to ExternalEval.
				string externalCall = FacadeManager.Instance.getItem(functionName).Value.String;
				if(UnityEngine.Debug.isDebugBuild)
				{
					UnityEngine.Debug.Log("QALOG:Calling external code: '" + externalCall + "'");
				}
				UnityEngine.Application.ExternalEval(externalCall);
			}
			
			break;
		}
	}
	
	private void callDevelopmentFunction(string functionName)
	{
		switch (functionName)
		{
		// In the editor, the sign-in call reports completion straight to the kickstart with the
		// argument 1.
		case "config.LEGOFunctions.signin":
			((FriendsKickstart)FacadeManager.kickStart).OnLEGOSignInComplete(1);
			break;
			
		default:
			if(UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("Unknown function '" + functionName + "', doing nothing");
			}
			
			break;
		}
	}
}
