/*
 * Provides an offline account and storage API that keeps its data in Unity PlayerPrefs and answers
 * every call at once through optional callbacks. A single shared instance handles sign-in checks,
 * saving and loading of two XML game states, and a currency balance. Saves write XML text under
 * "SaveCommonGame" and "SalonGame", loads read the same keys, and the balance lives under
 * "GameBalance". Apart from checkLogIn, no method here calls its failure callback. LUFSettings is
 * separate: when apply runs, it copies chosen values from a config TreeItem into
 * ApplicationSettings.Instance.
 */
using System;
using System.Xml;
using DeepThought;
using BLUE.LEGO.API;
using BLUE.LEGO.Standards.Authentication.LUF;
using LUFAPI.application;
using LUFAPI;
using UnityEngine;


public class OfflineLegoAPI : TreeItem
{
	public static OfflineLegoAPI _instance;
	public delegate void ReturnFunction();

	private LUFSettings commonGameSettings;
	private LUFSettings salonGameSettings;
	private LUFSettings avatarImageSettings;
	
	public ESignedIn isSignedIn = ESignedIn.PENDING;
	
	public string loginURL = string.Empty; // Empty
	
	public string[] friendsList = new string[0]; //Empty

	public OfflineLegoAPI () {
		// Any new OfflineLegoAPI replaces the shared instance, so later calls to Instance return
		// the newest object.
		_instance = this;
	}

	public static OfflineLegoAPI Instance
	{
		get
		{
			// The instance is created on first access and the same one is returned afterwards.
			return createInstance();
		}
	}
	
	
	// should be the only way to call createInstance
	public static OfflineLegoAPI createInstance()
	{
		if( _instance == null)
			_instance = new OfflineLegoAPI();

		return _instance;
	}
	


	private string setValueIfAttributeExists(TreeItem parent, string returnString, string attributeName)
	{
		// Returns the named child's string value if that child exists, and otherwise the passed-in
		// value unchanged.
		TreeItem tempItem = parent.getItem(attributeName);
		
		if(tempItem != null)
		{
			returnString = tempItem.Value.String;
		}
		
		return returnString;
	}

	private ReturnFunction onLoggedInSuccess;
	private ReturnFunction onLoggedInFail;
	

	public void checkLogIn(ReturnFunction onLoggedInSuccess, ReturnFunction onLoggedInFail)
	{
		// This overload always passes 0, so it always ends as NOT_SIGNED_IN and calls the fail
		// callback.
		checkLogIn(onLoggedInSuccess, onLoggedInFail, 0);
	}

	public void checkLogIn(ReturnFunction onLoggedInSuccess, ReturnFunction onLoggedInFail, int logInResponse)
	{
		Debug.Log (" *********** NO LUF - CHECK SIGN IN ************* ");

		// Only 0 means not signed in. Any other value, such as 1, marks SIGNED_IN and calls the
		// success callback.
		if(logInResponse == 0)
		{
			isSignedIn = ESignedIn.NOT_SIGNED_IN;
			
			if(onLoggedInFail != null)
				onLoggedInFail();
			
		}
		else
		{
			Debug.Log("Faking sign-in");
			isSignedIn = ESignedIn.SIGNED_IN;
			
			if(onLoggedInSuccess != null)
				 onLoggedInSuccess();
		}
	}
	

	
	private ReturnFunction onSaveSuccess;
	private ReturnFunction onSaveFail;
	
	
	private ReturnFunction onSaveCommonSuccess;
	private ReturnFunction onSaveCommonFail;
	
	private XmlDocument saveCommonXML = null;
	private XmlDocument saveSalonXML = null;
	private XmlDocument saveAvatarImageXML = null;
	
	
	public void SaveCommonGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
	{
		Debug.Log("Save CommonGame...");
		Debug.Log(xmlSaveData.OuterXml);
		
		// OuterXml stores the whole document as text. A null document throws before anything is
		// stored. PlayerPrefs.Save writes the change to disk at once.
		PlayerPrefs.SetString("SaveCommonGame", xmlSaveData.OuterXml);
        PlayerPrefs.Save();
		
		if(onSaveSuccess != null)
			onSaveSuccess();
	}
	
	public void SaveSalonGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
	{
		Debug.Log("Save SalonGame...");
		Debug.Log(xmlSaveData.OuterXml);

		// The key "SalonGame" must match the key LoadGame reads when isCommonLoad is false.
		PlayerPrefs.SetString("SalonGame", xmlSaveData.OuterXml);
        PlayerPrefs.Save();
		
		if(onSaveSuccess != null)
			onSaveSuccess();
	}
	
	public void SaveAvatarImage(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
	{
	}
	
	
	public string xmlStringLoaded;
	public string xmlStringGameLoaded;
	
	private ReturnFunction onLoadSuccess;
	private ReturnFunction onLoadFail;
	
	public void LoadCommonGame(ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
	{
		LoadGame(true, onLoadSuccess, onLoadFail);
	}
	
	public void LoadSalonGame(ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
	{
		LoadGame(false, onLoadSuccess, onLoadFail);
	}
	
	
	private void LoadGame(bool isCommonLoad, ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
	{
		// The empty default means a missing key gives an empty string, never null, so Length is
		// safe to read.
		string tempXmlDocString = PlayerPrefs.GetString(isCommonLoad ? "SaveCommonGame" : "SalonGame", string.Empty);

                // If nothing is stored, the earlier loaded string is kept (null before any load)
                // and success is still reported.
                if(tempXmlDocString.Length > 0)
                {

			if (isCommonLoad) {
				xmlStringLoaded = tempXmlDocString;
			} else {
				xmlStringGameLoaded = tempXmlDocString;
			}

		}
		
		Debug.Log(" LOADING GAME DATA = " + isCommonLoad);
		Debug.Log(xmlStringLoaded);
		Debug.Log(xmlStringGameLoaded);
		
		if(onLoadSuccess != null)
			onLoadSuccess();
		
	}
	
	private ReturnFunction onGetLoginURLSuccess;
	private ReturnFunction onGetLoginURLFail;
	
	public void GetLoginURL(ReturnFunction onGetLoginURLSuccess, ReturnFunction onGetLoginURLFail)
	{
	}
	
	private ReturnFunction onBalanceSuccess;
	private ReturnFunction onBalanceFail;
	
	public int currentBalance;
	
	private bool isSaveCommon;
	private bool isLoadCommon;
	
	public void GetBalance(ReturnFunction onBalanceSuccess, ReturnFunction onBalanceFail)
	{
		// Reports 0 if no balance was ever stored.
		currentBalance = PlayerPrefs.GetInt("GameBalance", 0);
		
		if(onBalanceSuccess != null)
			onBalanceSuccess();
	}
	
	
	private int currentWithdraw;
	
	private ReturnFunction onWithdrawSuccess;
	private ReturnFunction onWithdrawFail;
	
	public void WithdrawCurrency(int withdrawAmount, ReturnFunction onWithdrawSuccess, ReturnFunction onWithdrawFail)
	{
		// This local hides the currentBalance field, so the field only changes when GetBalance is
		// called. No check stops the balance going negative: a balance of 5 minus 8 stores -3.
		int currentBalance = PlayerPrefs.GetInt("GameBalance", 0);
		
		currentBalance -= withdrawAmount;
		
		PlayerPrefs.SetInt("GameBalance", currentBalance);
        PlayerPrefs.Save();
		
		if(onWithdrawSuccess != null)
			onWithdrawSuccess();
	}
	
	private int currentDeposit;
	private ReturnFunction onDepositSuccess;
	private ReturnFunction onDepositFail;
	
	public void DepositCurrency(int depositAmount, ReturnFunction onDepositSuccess, ReturnFunction onDepositFail)
	{
		// Reads and writes PlayerPrefs directly, as WithdrawCurrency does. A deposit of 10 on a
		// stored 5 saves 15.
		int currentBalance = PlayerPrefs.GetInt("GameBalance", 0);
		
		currentBalance += depositAmount;
		
		PlayerPrefs.SetInt("GameBalance", currentBalance);
		PlayerPrefs.Save();
		
		if(onDepositSuccess != null)
			onDepositSuccess();
	}
	
	private ReturnFunction onFriendshipListSuccess;
	private ReturnFunction onFriendshipListFail;
	
	public XmlDocument xmlFriendshipList;
	
	public void GetFriendshipList(ReturnFunction onFriendshipListSuccess, ReturnFunction onFriendshipListFail)
	{
	}
	
	public bool IsSignedIn
	{
		get
		{
			// PENDING and NOT_SIGNED_IN both give false.
			return isSignedIn == ESignedIn.SIGNED_IN;
		}
	}
}

/// <summary>
/// Holds a config TreeItem and a key until apply pushes them into the global ApplicationSettings.
/// </summary>
public class LUFSettings
{
	private TreeItem configParams;
	public string key = string.Empty;
	
	public LUFSettings(TreeItem _configParams, string _key)
	{
		configParams = _configParams;
		key = _key;
	}
	
	

	public void apply()
	{
		// With no config, apply returns before any setting changes, so the key is not applied
		// either.
		if(configParams == null)
		{
			Debug.Log(" LUF SETTINGS - configParams == null");
			return;
		}
		
		Debug.Log("LUF APPLY");
		
		// Each setting keeps its current value when the config has no child of that name. For
		// example, a config without "gameId" leaves gameId unchanged.
		ApplicationSettings.Instance.gameId = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.gameId, "gameId");
        
		ApplicationSettings.Instance.ssURL = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.ssURL, 
																"stateServicesURL");
		
		ApplicationSettings.Instance.codeValidationURL = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.codeValidationURL, 
																					  "codeValidationURL");
		
		
		ApplicationSettings.Instance.soapHost = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.soapHost, "soapHost");
		
		ApplicationSettings.Instance.soapMethod = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.soapMethod, "soapMethod");
    
		ApplicationSettings.Instance.soapMethodXMLns = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.soapMethodXMLns, 
																					"soapMethodXMLNS");
    
		ApplicationSettings.Instance.soapAction = setValueIfAttributeExists(configParams, ApplicationSettings.Instance.soapAction, "soapAction");
		
	
		// The key is set unconditionally once a config is present, even if no child setting
		// matched.
		ApplicationSettings.STATESERVICE_XOR_KEY = key;
		
		Debug.Log("LUF gameId [" + ApplicationSettings.STATESERVICE_GAME_ID + "]");
		Debug.Log("LUF ssURL [" + ApplicationSettings.STATESERVICE_URL + "]");
	}
	
	private string setValueIfAttributeExists(TreeItem parent, string returnString, string attributeName)
	{
		TreeItem tempItem = parent.getItem(attributeName);
		
		if(tempItem != null)
		{
			returnString = tempItem.Value.String;
		}
		
		return returnString;
	}
}
