/*
 * Wraps sign-in, state save and load, currency balance, deposit, withdrawal and friend-list
 * requests behind one shared instance, with a standalone mode that answers from PlayerPrefs or at
 * once instead of over the network. Each public call stores its caller's success and fail
 * delegates and any input in fields, records the request kind in lastRequest, then builds a
 * request object whose listeners point back at this class. Success handlers treat an ErrorText of
 * "Response was empty" as no error, reset the retry counter and clear lastRequest before calling
 * the stored delegate. Failures go through Fail, which resends the recorded request from the
 * stored fields until the attempt limit is reached and then calls the stored fail delegate.
 * Because one lastRequest and one set of delegate fields are shared, only the most recently
 * started request can be retried.
 */
using UnityEngine;
using System;
using System.Xml;
using DeepThought;
using LUFAPI.comm;
using LUFAPI.application;
using LUFAPI.net;
using LUFAPI.net.stateservice;
using LUFAPI.events;
using LUFAPI.utils;
using LUFAPI.net.http;
using LUFAPI.net.friends;

public class LegoAPI : TreeItem
{
  /// <summary>
  /// Total number of sends per request, the first one included; Fail holds the worked count.
  /// </summary>
  private static int MAX_ATTEMPTS = 3;

  /// <summary>
  /// Each server-side call applies the common, salon or avatar-image set before it builds its
  /// request. The sets stay null in standalone mode, where no branch uses them.
  /// </summary>
  private LUFSettings commonGameSettings;
  private LUFSettings salonGameSettings;
  private LUFSettings avatarImageSettings;

  /// <summary>
  /// Public, and also assigned by the constructor, so constructing another LegoAPI outside
  /// createInstance replaces the shared instance unless standalone mode makes the constructor
  /// return before that assignment.
  /// </summary>
  public static LegoAPI _instance;


  public static LegoAPI Instance
  {
    get
    {
      return createInstance();
    }
  }

  /// <summary>
  /// Creates the shared instance on first access; in standalone mode the constructor returns early,
  /// but this assignment still stores the new object.
  /// </summary>
  public static LegoAPI createInstance()
  {
    if (_instance == null)
    {
      _instance = new LegoAPI();
    }

    return _instance;
  }
  
  private static bool DO_DEBUG = false;
	/// <summary>
	/// Set by checkLogIn and called by UserSignedIn and UserNotSignedIn, which also run as
	/// listeners of every other request.
	/// </summary>
	private ReturnFunction onLoggedInSuccess;
  private ReturnFunction onLoggedInFail;

  /// <summary>
  /// Salon and avatar-image saves share this pair, while common saves keep their own pair below, so
  /// the two save paths call back separate delegates.
  /// </summary>
  private ReturnFunction onSaveSuccess;
	private ReturnFunction onSaveFail;
	private ReturnFunction onSaveCommonSuccess;
	private ReturnFunction onSaveCommonFail;
  /// <summary>
  /// Save payloads are kept so that Fail can resend the same document on a retry.
  /// </summary>
  private XmlDocument saveCommonXML;
  private XmlDocument saveSalonXML;
  private XmlDocument saveAvatarImageXML;


	private ReturnFunction onLoadSuccess;
	private ReturnFunction onLoadFail;

  private ReturnFunction onGetLoginURLSuccess;
  private ReturnFunction onGetLoginURLFail;

  private ReturnFunction onBalanceSuccess;
  private ReturnFunction onBalanceFail;

  private ReturnFunction onDepositSuccess;
  private ReturnFunction onDepositFail;

  private ReturnFunction onWithdrawSuccess;
  private ReturnFunction onWithdrawFail;

  private ReturnFunction onFriendshipListSuccess;
  private ReturnFunction onFriendshipListFail;

	private GetLoginUrl getLoginURLRequest;
  private IsUserSignedIn isUserSignedInRequest;

  private SaveState saveState;
  private GetState loadState;
  private GetBalance getBalance;
  private WithdrawCurrency withdrawCurrency;
  private DepositCurrency depositCurrency;
  private GetFriendshipList getFriendshipList;

  /// <summary>
  /// Hold the last loaded common and salon saves as "&lt;save&gt;...&lt;/save&gt;" strings, or
  /// empty when the server returned no save. Callers read them once their onLoadSuccess delegate
  /// runs.
  /// </summary>
  public string xmlStringLoaded = string.Empty;
  public string xmlStringGameLoaded = string.Empty;

  private bool isSaveCommon;
  /// <summary>
  /// isLoadCommon tells Fail which load to repeat and tells onSuccessfulLoad which string field to
  /// fill.
  /// </summary>
  private bool isLoadCommon;

  public int currentBalance;
  /// <summary>
  /// Amounts are kept so that Fail can resend the same withdrawal or deposit.
  /// </summary>
  private int currentWithdraw;
  private int currentDeposit;

  public string loginURL = string.Empty;

  public XmlDocument xmlFriendshipList;
  public string[] friendsList = new string[0];

  /// <summary>
  /// Starts at 1 and counts sends of the current request. Every success handler, and the final
  /// failure in Fail, resets it to 1.
  /// </summary>
  private int attempts = 1;
  /// <summary>
  /// The single pending request kind. Success handlers and UserNotSignedIn set it to NOTHING, and
  /// Fail ignores calls while it holds NOTHING.
  /// </summary>
  private ELastRequest lastRequest;

  /// <summary>
  /// Starts as PENDING, which IsSignedIn treats like NOT_SIGNED_IN, so saves, loads, balance,
  /// currency and friend-list calls fail at once until a sign-in check succeeds.
  /// </summary>
  public ESignedIn isSignedIn = ESignedIn.PENDING;
  
  
  public LegoAPI()
  {
    // In standalone mode nothing is read from config and the settings fields stay null.
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      Debug.LogError("STANDALONE VERSION - NO LUF");
      return;
    }

    Debug.LogError("LUF INITIALISING...");
    commonGameSettings = new LUFSettings(FacadeManager.Instance.getItem("config.stateServiceCommonConfiguration"), "924F9223-5F98-421B-ACAF-9EE2646B58F6");
    salonGameSettings = new LUFSettings(FacadeManager.Instance.getItem("config.stateServiceSalonConfiguration"), "4815aae3-068f-4b69-968b-186560d8cb4f");
    avatarImageSettings = new LUFSettings(FacadeManager.Instance.getItem("config.stateServiceAvatarImageConfiguration"), "3FB206DE-BA6E-4CCE-85A6-95FB3C56BDD2");
    
    
    // The friends-service block and each of its children are optional; a missing child leaves the
    // ApplicationSettings value it would replace unchanged.
    TreeItem friendsServices = FacadeManager.Instance.getItem("config.friendsServices");
    if (friendsServices != null)
    {
      TreeItem friendsEncrypted = friendsServices.getItem("isAes");
      if (friendsEncrypted != null)
      {
        // Only set when the isAes child exists; otherwise the existing flag is kept.
        ApplicationSettings.FRIENDS_IS_ENCRYPTED = friendsEncrypted.Value.Bool;
      }
      ApplicationSettings.Instance.tokenUrl = setValueIfAttributeExists(friendsServices, ApplicationSettings.Instance.tokenUrl, "tokenUrl");
      ApplicationSettings.Instance.balanceUrl = setValueIfAttributeExists(friendsServices, ApplicationSettings.Instance.balanceUrl, "balanceUrl");
      ApplicationSettings.Instance.depositUrl = setValueIfAttributeExists(friendsServices, ApplicationSettings.Instance.depositUrl, "depositUrl");
      ApplicationSettings.Instance.withdrawUrl = setValueIfAttributeExists(friendsServices, ApplicationSettings.Instance.withdrawUrl, "withdrawUrl");
    }

    attempts = 1;

    Debug.LogError("LUF INITIALISATION COMPLETE!");
    _instance = this;
  }

  /// <summary>
  /// Returns the named child's string value when the child exists, else returns returnString
  /// unchanged. For example, with no "balanceUrl" child, the current
  /// ApplicationSettings.Instance.balanceUrl is written back as it was.
  /// </summary>
  private string setValueIfAttributeExists(TreeItem parent, string returnString, string attributeName)
  {
    TreeItem item = parent.getItem(attributeName);
    if(item != null)
    {
      returnString = item.Value.String;
    }
    return returnString;
  }
  
  /// <summary>
  /// Fail listener for every request, and the error path of every success handler except the
  /// login-URL one.
  /// </summary>
  private void Fail(IEventData eData)
  {
    // With lastRequest at NOTHING there is nothing to retry or report, so the failure is dropped
    // and attempts is left as it is.
    if (FriendsGameSceneFacade.IS_STANDALONE || lastRequest == ELastRequest.NOTHING)
    {
      return;
    }
    
    
    Debug.LogWarning("LUF RETURNED FAIL RESPONSE.");
    if(eData == null)
    {
      Debug.LogWarning("LUF ERROR: eData NULL");
    }
    else
    {
      Debug.LogWarning("LUF ERROR: " + eData.ErrorText);
    }

    // Worked count with MAX_ATTEMPTS at 3: the first failure finds attempts at 1, raises it to 2
    // and resends. The second failure raises it to 3 and resends. The third finds 3, which is not
    // below 3, so it logs 3 and calls the fail delegate, for three sends in all.
    if (attempts < MAX_ATTEMPTS)
    {
      attempts++;
      Debug.LogWarning("LUF making attempt " + attempts +"...");

      // Each retry calls the public method again with the stored inputs and delegates, so it
      // passes the same sign-in check and applies the same settings set again. A retried sign-in
      // check goes through the two-argument overload.
      switch (lastRequest)
      {
        case ELastRequest.CHECK_SIGN_IN:
          checkLogIn(onLoggedInSuccess, onLoggedInFail);
          break;
        case ELastRequest.LOAD_GAME:
          LoadGame(isLoadCommon, onLoadSuccess, onLoadFail);
          break;
        case ELastRequest.SAVE_COMMON_GAME:
          SaveCommonGame(saveCommonXML, onSaveCommonSuccess, onSaveCommonFail);
          break;
        case ELastRequest.SAVE_SALON_GAME:
          SaveSalonGame(saveSalonXML, onSaveSuccess, onSaveFail);
          break;
        case ELastRequest.SAVE_AVATAR_IMAGE:
          SaveAvatarImage(saveAvatarImageXML, onSaveSuccess, onSaveFail);
          break;

        case ELastRequest.GET_LOG_IN_URL:
          GetLoginURL(onGetLoginURLSuccess, onGetLoginURLFail);
          break;

        case ELastRequest.BALANCE:
          GetBalance(onBalanceSuccess, onBalanceFail);
          break;
        case ELastRequest.WITHDRAW:
          WithdrawCurrency(currentWithdraw, onWithdrawSuccess, onWithdrawFail);
          break;
        case ELastRequest.DEPOSIT:
          DepositCurrency(currentDeposit, onDepositSuccess, onDepositFail);
          break;
        case ELastRequest.FRIENDSHIPLIST:
          GetFriendshipList(onFriendshipListSuccess, onFriendshipListFail);
          break;

      }
    }
    else
    {
      Debug.LogError("LUF RETURNED FAIL RESPONSE " + attempts + " TIMES FOR COMMAND [" + lastRequest + "]. EXECUTING ON FAIL FUNCTION.");

      // Reset before the fail delegate runs, so a request started from inside that delegate begins
      // with a fresh count.
      attempts = 1;
      switch (lastRequest)
      {
        // A sign-in check that runs out of attempts is reported through UserNotSignedIn, which
        // also marks the user as not signed in and clears lastRequest. The other kinds leave
        // lastRequest unchanged here.
        case ELastRequest.CHECK_SIGN_IN:
          UserNotSignedIn(eData);
          break;
        case ELastRequest.LOAD_GAME:
          onLoadFail();
          break;
        case ELastRequest.SAVE_COMMON_GAME:
          onSaveCommonFail();
          break;
        case ELastRequest.SAVE_SALON_GAME:
          onSaveFail();
          break;
        case ELastRequest.SAVE_AVATAR_IMAGE:
          onSaveFail();
          break;
        case ELastRequest.GET_LOG_IN_URL:
          onGetLoginURLFail();
          break;
        case ELastRequest.BALANCE:
          onBalanceFail();
          break;
        case ELastRequest.WITHDRAW:
          onWithdrawFail();
          break;
        case ELastRequest.DEPOSIT:
          onDepositFail();
          break;
        case ELastRequest.FRIENDSHIPLIST:
          onFriendshipListFail();
          break;

      }
    }

  }





  /// <summary>
  /// Passes 0 for logInResponse, which in standalone mode reports not signed in.
  /// </summary>
  public void checkLogIn(ReturnFunction onLoggedInSuccess, ReturnFunction onLoggedInFail)
  {
    checkLogIn(onLoggedInSuccess, onLoggedInFail, 0);
  }

	/**
	 * Check if the user is signed in and call the matching delegate.
	 */
	public void checkLogIn(ReturnFunction onLoggedInSuccess, ReturnFunction onLoggedInFail, int logInResponse )
	{
    // Standalone mode fakes the answer from logInResponse: 0 gives NOT_SIGNED_IN and the fail
    // delegate, and any other value, for example 1, gives SIGNED_IN and the success delegate.
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      Debug.Log(" *********** NO LUF - CHECK SIGN IN ************* ");

      if (logInResponse == 0)
      {
        isSignedIn = ESignedIn.NOT_SIGNED_IN;
        if (onLoggedInFail != null)
          onLoggedInFail();
      }
      else
      {
        Debug.Log("Faking sign-in");
        isSignedIn = ESignedIn.SIGNED_IN;
        if (onLoggedInSuccess != null)
          onLoggedInSuccess();
      }
      
    }
    else
    {
      Debug.Log(" *********** CHECK SIGN IN ************* ");
      commonGameSettings.apply();

      this.onLoggedInSuccess = onLoggedInSuccess;
      this.onLoggedInFail = onLoggedInFail;

      // lastRequest and the delegates are set before execute() so that Fail and the sign-in
      // listeners find them when the request answers.
      lastRequest = ELastRequest.CHECK_SIGN_IN;
      isUserSignedInRequest = new IsUserSignedIn();
      // The success slot is null here; the third and fourth listeners carry the signed-in and
      // not-signed-in outcomes.
      isUserSignedInRequest.setListeners(null, Fail, UserSignedIn, UserNotSignedIn);
      isUserSignedInRequest.execute();
    }
	}

  /**
	 * Set the appropriate flags and calls an appropriate delegate functions for when the user 
	 * is logged in and when not.
	 */
  private void UserSignedIn(IEventData eData)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      return;
    }

    // An ErrorText of "Response was empty" counts as success. Any other non-empty text goes to
    // Fail and uses up one attempt of whatever lastRequest holds.
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      Debug.LogError("LUF ERROR LOGGING IN");
      Fail(eData);
      return;
    }

	  if (DO_DEBUG)
	  {
	    Debug.LogError("LUF PLPLPL = UserSignedIn. UserName [" + eData.getVal("username") + "]");
	  }
	  Debug.Log(" *********** UserSignedIn ************* ");
	  // This also runs as the signed-in listener of save, load, balance, currency and friend-list
	  // requests. It then calls the sign-in delegate stored by the last checkLogIn, not that
	  // request's own success delegate, and clears lastRequest.
	  isSignedIn = ESignedIn.SIGNED_IN;
    attempts = 1;
    lastRequest = ELastRequest.NOTHING;
    onLoggedInSuccess();
  }


  /**
	 * Set the appropriate flags and calls an appropriate delegate functions for when the user 
	 * is logged in and when not.
	 */
  private void UserNotSignedIn(IEventData eData)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE) 
    {
      return;
    }
    
    if(DO_DEBUG)
    {
      Debug.LogError("LUF PLPLPL = UserNotSignedIn");
    }
    // Clears the sign-in state, so IsSignedIn turns false and later saves and loads fail at once
    // until checkLogIn succeeds again.
    isSignedIn = ESignedIn.NOT_SIGNED_IN;
    lastRequest = ELastRequest.NOTHING;
    onLoggedInFail();
  }





	/**
	 * Save the data and check the outcome via delegateOnSave and delegateOnSaveFail
   * Attempt to save the provided game data to the server. This method takes as input an XML document 
   * which will contain the game data that needs to be saved. Presentation-Tier. 
	 */
	public void SaveCommonGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
	{
    if(FriendsGameSceneFacade.IS_STANDALONE)
    {
      Debug.Log("Save CommonGame...");
      Debug.Log(xmlSaveData.OuterXml);
      // Standalone saves overwrite the "SaveCommonGame" PlayerPrefs key, which LoadGame reads back
      // for common loads.
      PlayerPrefs.SetString("SaveCommonGame", xmlSaveData.OuterXml);
      PlayerPrefs.Save();
      if (onSaveSuccess != null)
        onSaveSuccess();
    }
    else
    {    
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot save state. User not logged in.");
        if (onSaveFail != null) 
          onSaveFail();
        return;
      }
      // Applies the common settings set before the request is built; the logged game ID is read
      // after this call.
      commonGameSettings.apply();
      Debug.Log(" - SAVE GAME ID: " + ApplicationSettings.STATESERVICE_GAME_ID);
      // Common saves use their own delegate pair, so onSuccessfulCommonSave calls these rather
      // than the pair shared by salon and avatar-image saves.
      onSaveCommonSuccess = onSaveSuccess;
      onSaveCommonFail = onSaveFail;

      saveCommonXML = xmlSaveData;
      lastRequest = ELastRequest.SAVE_COMMON_GAME;
	    // Version number and development stage are set to 0 here, the server will determine the next version number for us.
      saveState = new SaveState(xmlSaveData, 0, 0);
      saveState.setListeners(onSuccessfulCommonSave, Fail, UserSignedIn, UserNotSignedIn);
	    saveState.execute();
    }
	}


  /**
 * Save the data and check the outcome via delegateOnSave and delegateOnSaveFail
 * Attempt to save the provided game data to the server. This method takes as input an XML document 
 * which will contain the game data that needs to be saved. Presentation-Tier. 
 */
  public void SaveSalonGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
  {    
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      Debug.Log("Save SalonGame...");
      Debug.Log(xmlSaveData.OuterXml);
      // Stored under "SalonGame", the key that LoadGame reads for non-common loads.
      PlayerPrefs.SetString("SalonGame", xmlSaveData.OuterXml);
      PlayerPrefs.Save();
      if (onSaveSuccess != null)
        onSaveSuccess();
    }
    else
    {
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot save state. User not logged in.");
        if (onSaveFail != null)
          onSaveFail();
        return;
      }
      salonGameSettings.apply();
      Debug.Log(" - SAVE GAME ID: " + ApplicationSettings.STATESERVICE_GAME_ID);
      this.onSaveSuccess = onSaveSuccess;
      this.onSaveFail = onSaveFail;

      saveSalonXML = xmlSaveData;
      lastRequest = ELastRequest.SAVE_SALON_GAME;
      // Version number and development stage are set to 0 here, the server will determine the next version number for us.
      saveState = new SaveState(xmlSaveData, 0, 0);
      saveState.setListeners(onSuccessfulSave, Fail, UserSignedIn, UserNotSignedIn);
      saveState.execute();
    }
  }

  /**
   * Save the Avatar image to the server
   */
  public void SaveAvatarImage(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
  {
    // In standalone mode nothing is saved and neither delegate is called.
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      return;
    }

    if (!(IsSignedIn))
    {
      Debug.LogWarning("Cannot save state. User not logged in.");
      if (onSaveFail != null)
        onSaveFail();
      return;
    }

    avatarImageSettings.apply();

    if (DO_DEBUG)
    {
      Debug.Log(" - SAVE GAME ID: " + ApplicationSettings.STATESERVICE_GAME_ID);
    }
    // Shares the salon save's delegate fields, so starting an avatar save before a salon save
    // answers replaces the salon caller's delegates.
    this.onSaveSuccess = onSaveSuccess;
    this.onSaveFail = onSaveFail;

    saveAvatarImageXML = xmlSaveData;
    lastRequest = ELastRequest.SAVE_AVATAR_IMAGE;
    // Version number and development stage are set to 0 here, the server will determine the next version number for us.
    saveState = new SaveState(saveAvatarImageXML, 0, 0);
    saveState.setListeners(onSuccessfulSave, Fail, UserSignedIn, UserNotSignedIn);
    saveState.execute();
  }



  /**
   * Called by states service request when the user has saved successfully and calls supplied onSaveSuccess delegate
   */
  private void onSuccessfulSave(StateServiceEventData eData)
  {
    // Serves both salon and avatar-image saves. "Response was empty" counts as success, and other
    // error text goes to Fail for a retry.
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      Debug.LogError("LUF ERROR SAVING DATA");
      Fail(eData);
      return;
    }
    
    // Resetting attempts and clearing lastRequest before the delegate runs means a later stray
    // failure is ignored by Fail, and a new request starts counting from 1.
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;
	  if (DO_DEBUG)
	  {
	    Debug.LogError("LUF SAVED SUCCESSFULLY!");
	    Debug.LogError("LUF Response length: " + eData.ResponseText.Length);
	    Debug.LogError("LUF Response: " + eData.ResponseText);
	  }

    if (onSaveSuccess != null)
      onSaveSuccess();
  }


  /**
   * Called by states service request when the common save has been successful and calls supplied onSaveCommonSuccess delegate
   */
  private void onSuccessfulCommonSave(StateServiceEventData eData)
  {
    // Same checks as onSuccessfulSave, but it finishes with the common-save delegates.
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      Debug.LogError("LUF ERROR SAVING DATA");
      Fail(eData);
      return;
    }
    
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;
	  if (DO_DEBUG)
	  {
	    Debug.LogError("LUF SAVED SUCCESSFULLY!");
	    Debug.LogError("LUF Response length: " + eData.ResponseText.Length);
	    Debug.LogError("LUF Response: " + eData.ResponseText);
	  }

    if (onSaveCommonSuccess != null)
      onSaveCommonSuccess();
  }

  /// <summary>
  /// Passes true so that LoadGame reads the common save; LoadSalonGame passes false for the salon
  /// save.
  /// </summary>
  public void LoadCommonGame(ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
  {
    LoadGame(true, onLoadSuccess, onLoadFail);
  }

  public void LoadSalonGame(ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
  {
    LoadGame(false, onLoadSuccess, onLoadFail);
  }


	/**
	 * Attempt to load the previously saved game data of the SignedIn and authenticated user. 
	 */
	private void LoadGame(bool isCommonLoad, ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
	{
    // Standalone loads read the key that the matching save wrote. When that key is missing or
    // empty, the previously held string stays as it was and the success delegate is still called.
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      
      var tempXMLString = PlayerPrefs.GetString(isCommonLoad ? "SaveCommonGame" : "SalonGame", string.Empty);

      if (tempXMLString.Length > 0)
      {
        if (isCommonLoad)
        {
          xmlStringLoaded = tempXMLString;
        }
        else
        {
          xmlStringGameLoaded = tempXMLString;
        }
      }

      Debug.Log(" LOADING GAME DATA = " + isCommonLoad);
      // Both strings are logged, whichever kind was loaded.
      Debug.Log(xmlStringLoaded);
      Debug.Log(xmlStringGameLoaded);

      if (onLoadSuccess != null)
        onLoadSuccess();
    }
    else 
    {
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot load state. User not logged in.");
        if (onLoadFail != null)
          onLoadFail();
        return;
      }
      this.onLoadSuccess = onLoadSuccess;
      this.onLoadFail = onLoadFail;

      lastRequest = ELastRequest.LOAD_GAME;
      // Recorded for Fail's retry and for onSuccessfulLoad, which uses it to pick the field to
      // fill.
      isLoadCommon = isCommonLoad;
      if(isCommonLoad)
      {
        commonGameSettings.apply();
      }
      else
      {
        salonGameSettings.apply();
      }
      Debug.Log(" - IS COMMON: " + isCommonLoad);
      Debug.Log(" - LOAD GAME ID: " + ApplicationSettings.STATESERVICE_GAME_ID);
      // Called on every server load, after the settings set is applied and before the GetState
      // request is built.
      AStateServiceRequest.clearCache();

      loadState = new GetState(0, 0);
      loadState.setListeners(onSuccessfulLoad, Fail, UserSignedIn, UserNotSignedIn);
      loadState.execute();
    }
	}


  /**
   * Called by states service request when the user has loaded successfully and calls supplied onLoadSuccess delegate
   */

  private void onSuccessfulLoad(StateServiceEventData eData)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE) 
    {
      return;
    }
    
    // Failed loads leave xmlStringLoaded and xmlStringGameLoaded untouched until a later success.
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      if(DO_DEBUG)
      {
        Debug.LogError("LUF ERROR LOADING DATA");
      }
      Fail(eData);
      return;
    }
    
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;

    // A missing "save" value empties the matching field, so callers see an empty string rather
    // than the previous load.
    if (eData == null || eData.getVal("save") == null)
    {
      if (isLoadCommon)
      {
        xmlStringLoaded = string.Empty;
      }
      else
      {
        xmlStringGameLoaded = string.Empty;
      }
    }
    else
    {
      if (isLoadCommon)
      {
        // The value is wrapped in a save root element; for example, a value of "<a/>" becomes
        // "<save><a/></save>".
        xmlStringLoaded = "<save>" + eData.getVal("save") + "</save>";
      }
      else
      {
        xmlStringGameLoaded = "<save>" + eData.getVal("save") + "</save>";
      }
    }

    if (onLoadSuccess != null)
      onLoadSuccess();
  }


	/**
	 * Attempt to get the login url used to authenticate the user. 
	 */
	public void GetLoginURL(ReturnFunction onGetLoginURLSuccess, ReturnFunction onGetLoginURLFail)
	{
    // Standalone mode returns without calling either delegate and leaves loginURL as it was. No
    // IsSignedIn check is made here, so this runs while isSignedIn is still PENDING.
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      return;
    }
    
		commonGameSettings.apply();
		this.onGetLoginURLSuccess = onGetLoginURLSuccess;
		this.onGetLoginURLFail = onGetLoginURLFail;

    lastRequest = ELastRequest.GET_LOG_IN_URL;
		getLoginURLRequest = new GetLoginUrl();
		getLoginURLRequest.setListeners(onSuccessfulLoginURLRequest, Fail, UserSignedIn, UserNotSignedIn);
		getLoginURLRequest.execute();
	}

  /**
   * Called by states service request when the login URL request succeeds; stores the URL
   * and calls the supplied onGetLoginURLSuccess delegate.
   */
	private void onSuccessfulLoginURLRequest(StateServiceEventData eData)
	{
    // Takes the URL from the stored request object rather than from eData, and calls the success
    // delegate without inspecting ErrorText.
    if (FriendsGameSceneFacade.IS_STANDALONE) 
    {
      return;
    }
    
    lastRequest = ELastRequest.NOTHING;
    attempts = 1;
	  loginURL = getLoginURLRequest.LoginUrl;

    if (onGetLoginURLSuccess != null)
      onGetLoginURLSuccess();
	}


  /// <summary>
  /// True only for SIGNED_IN; PENDING and NOT_SIGNED_IN both give false.
  /// </summary>
  public bool IsSignedIn
  {
    get
    {
      return isSignedIn == ESignedIn.SIGNED_IN;
    }
  }

  public void GetBalance(ReturnFunction onBalanceSuccess, ReturnFunction onBalanceFail)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      // The stored standalone balance can be negative after withdrawals, so the value read is
      // clamped. For example, a stored -3 reports 0 while the key still holds -3.
      currentBalance = PlayerPrefs.GetInt("GameBalance", 0);
      if (currentBalance < 0)
      {
        currentBalance = 0;
      }
      if (onBalanceSuccess != null)
        onBalanceSuccess();
    }
    else 
    {
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot load state. User not logged in.");
        if (onBalanceFail != null)
          onBalanceFail();
        return;
      }
      Debug.Log("************ PRE BALANCE *********************");
      this.onBalanceSuccess = onBalanceSuccess;
      this.onBalanceFail = onBalanceFail;

      lastRequest = ELastRequest.BALANCE;

      getBalance = new GetBalance();
      getBalance.setListeners(onSuccessfulBalance, Fail, UserSignedIn, UserNotSignedIn);
      getBalance.execute();
    }
  }


  private void onSuccessfulBalance(FriendsEventData eData)
  {
    Debug.Log("************ BALANCE SUCCESS  !!!!  *********************");
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      Debug.Log("************ BALANCE SUCCESS - BUT EMPTY !!!!  *********************");
      if (DO_DEBUG)
      {
        Debug.LogError("LUF ERROR LOADING DATA");
      }
      Fail(eData);
      return;
    }
    
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;
    
    // currentBalance comes from the request object's value, not from eData.
    currentBalance = getBalance.value;

    if (onBalanceSuccess != null)
      onBalanceSuccess();
  }


  public void WithdrawCurrency(int withdrawAmount, ReturnFunction onWithdrawSuccess, ReturnFunction onWithdrawFail)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      // Standalone withdrawals subtract with no floor. For example, stored 5 minus 8 stores -3,
      // and a later deposit of 4 gives 1.
      var balanceToWithdrawFrom = PlayerPrefs.GetInt("GameBalance" , 0);
      balanceToWithdrawFrom -= withdrawAmount;
      PlayerPrefs.SetInt("GameBalance", balanceToWithdrawFrom);
      PlayerPrefs.Save();
      if (onWithdrawSuccess != null)
        onWithdrawSuccess();
    }
    else 
    {
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot load state. User not logged in.");
        if (onWithdrawFail != null)
          onWithdrawFail();
        return;
      }
      this.onWithdrawSuccess = onWithdrawSuccess;
      this.onWithdrawFail = onWithdrawFail;

      // Kept in currentWithdraw so that Fail can resend the same amount; currentBalance is not
      // changed by a withdrawal.
      currentWithdraw = withdrawAmount;
      lastRequest = ELastRequest.WITHDRAW;
      withdrawCurrency = new WithdrawCurrency(currentWithdraw);
      withdrawCurrency.setListeners(onSuccessfulWithdraw, Fail, UserSignedIn, UserNotSignedIn);
      withdrawCurrency.execute();
    }
  }


  private void onSuccessfulWithdraw(FriendsEventData eData)
  {
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      if (DO_DEBUG)
      {
        Debug.LogError("LUF ERROR LOADING DATA");
      }
      Fail(eData);
      return;
    }
    
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;

    if (onWithdrawSuccess != null)
      onWithdrawSuccess();
  }

  public void DepositCurrency(int depositAmount, ReturnFunction onDepositSuccess, ReturnFunction onDepositFail)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
      // Adds to the same "GameBalance" key that standalone withdrawals subtract from and that
      // GetBalance reads.
      var balanceToDepositTo = PlayerPrefs.GetInt("GameBalance" , 0);
      balanceToDepositTo += depositAmount;
      PlayerPrefs.SetInt("GameBalance", balanceToDepositTo);
      PlayerPrefs.Save();
      if (onDepositSuccess != null)
        onDepositSuccess();
    }
    else 
    {
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot load state. User not logged in.");
        if (onDepositFail != null)
          onDepositFail();
        return;
      }
      this.onDepositSuccess = onDepositSuccess;
      this.onDepositFail = onDepositFail;

      // Kept in currentDeposit so that Fail can resend the same amount; currentBalance is not
      // changed by a deposit.
      currentDeposit = depositAmount;
      lastRequest = ELastRequest.DEPOSIT;
      depositCurrency = new DepositCurrency(currentDeposit);
      depositCurrency.setListeners(onSuccessfulDeposit, Fail, UserSignedIn, UserNotSignedIn);
      depositCurrency.execute();
    }
  }

  private void onSuccessfulDeposit(FriendsEventData eData)
  {
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      if (DO_DEBUG)
      {
        Debug.LogError("LUF ERROR LOADING DATA");
      }
      Fail(eData);
      return;
    }
    
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;

    if (onDepositSuccess != null)
      onDepositSuccess();
  }

  public void GetFriendshipList(ReturnFunction onFriendshipListSuccess, ReturnFunction onFriendshipListFail)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE)
    {
    }
    else 
    {
      if (!(IsSignedIn))
      {
        Debug.LogWarning("Cannot load GetFriendshipList. User not logged in.");
        if (onFriendshipListFail != null)
          onFriendshipListFail();
        return;
      }
      this.onFriendshipListSuccess = onFriendshipListSuccess;
      this.onFriendshipListFail = onFriendshipListFail;

      lastRequest = ELastRequest.FRIENDSHIPLIST;

      getFriendshipList = new GetFriendshipList();
      getFriendshipList.setListeners(onSuccessfulFriendshipList, Fail, UserSignedIn, UserNotSignedIn);
      getFriendshipList.execute();
    }
  }


  private void onSuccessfulFriendshipList(FriendsEventData eData)
  {
    if (FriendsGameSceneFacade.IS_STANDALONE) 
    {
      return;
    }
    
    if (eData.ErrorText.Length > 0 && eData.ErrorText != "Response was empty")
    {
      if (DO_DEBUG)
      {
        Debug.LogError("LUF ERROR LOADING DATA");
      }
      Fail(eData);
      return;
    }
    
    attempts = 1;
    
    lastRequest = ELastRequest.NOTHING;
    // Both fields are replaced: the array comes from the request object and the XML from the event
    // data.
    friendsList = getFriendshipList.friends;
    xmlFriendshipList = eData.XmlData;
    if (onFriendshipListSuccess != null)
      onFriendshipListSuccess();
  }

  /// <summary>
  /// Parameterless callback type used for every success and fail delegate that callers supply.
  /// </summary>
  public delegate void ReturnFunction();

}
