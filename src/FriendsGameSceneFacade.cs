/*
 * Runs the game scene's remote save, load and friend-list calls, and holds the scene's UI state
 * flags. Loading is one callback chain: loadGame asks for the common save, then the salon save,
 * then the balance. A successful balance reply goes on to load the friends list. Once the balance
 * request reports back, either way, isLoadFinished becomes true. Saving has two routes:
 * saveCommonGame always goes on to saveAvatarImage, while saveSalonGame stands alone. Each save
 * builds an XML string by concatenation from other facades and parses it before handing it to the
 * API.
 */
using System;
using DeepThought;
using UnityEngine;

using System.Xml;

public class FriendsGameSceneFacade : GameSceneFacade
{
	/// <summary>
	/// Static, so every instance shares it; init recomputes it, so anything read before init sees
	/// the default true.
	/// </summary>
	public static bool IS_STANDALONE = true;
    
	//is load finished
	public bool isLoadFinished = false;
	public bool isFirstLoad = true;
	
	//if player has used the description modules
	public bool hasHintBeenUsed = false;
	
	//when in cut scene mode, some mouse interaction gets turned off
	public bool isCutSceneMode = false;
	
	//handle sign in
	public bool hasAskedToSignIn = false;
	
	
	//grid Raycasting Flags
	public bool isItemInRay = false;
	public bool isOverAnItem = false;
	public bool isOverHUD = false;
	
	
	private GameItem_CameraManager cameraManager;
	
	//store this to get the friend avatars.
	 private int commonFriendID = 0;
	
    public override void init()
    {
        base.init();

        isFirstLoad = true;
		
		isLoadFinished = false;
		
		// Mobile players, and configs flagged as standalone, skip the remote load, so
		// isLoadFinished is set at once. Otherwise it stays false until loadGame's chain reaches a
		// balance callback.
		IS_STANDALONE = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || DeepThought.FacadeManager.Instance.getItem("internalConfig.isStandAlone").Value.Bool);
		
		// Example: on Android IS_STANDALONE is true, so isLoadFinished is already true when init
		// returns.
		if(IS_STANDALONE || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isLoadFinished = true;
		}
		
    }

    public override void sceneLoaded()
    {
        base.sceneLoaded();
		
    }
	
	
	public void signedInSuccess()
	{
		// Listeners registered under these event names react to the outcome; this method changes
		// no field.
		dispatchEvent("LoginConfirmScreen.signInSuccess");
	}
	
	
	public void signedInFail()
	{
		
		Debug.LogError("SIGN IN FAILED -+");
		
		
		dispatchEvent("LoginConfirmScreen.signInFail");
		
	}
	
	public void saveCommonGame()
	{
		
		// The common save holds the worker avatar's own save XML followed by the friend ID from
		// the last common load. If no load has set that ID, the tag reads
		// <CurrentFriendID>0</CurrentFriendID>.
		string xmlString = "<save>";
		
		xmlString += DeepThought.Facades<SalonControllerFacade>.Instance.WorkerAvatar.avatar.saveString();
		xmlString += "<CurrentFriendID>"+commonFriendID+"</CurrentFriendID>";
		xmlString += "</save>";
	
		XmlDocument xml=new XmlDocument();
		
		// LoadXml throws if the avatar's save string is not well-formed XML, and then no save
		// request is sent.
		xml.LoadXml(xmlString);
		
		
		// Both outcomes lead on to saveAvatarImage, so the avatar image is sent after the common
		// save whether or not that save succeeded.
		LegoAPI.Instance.SaveCommonGame(xml, onSuccessfulCommonSave ,onFailedCommonSave);
		
	}
	
	public void saveSalonGame()
	{
		
		string xmlString = "<save>";
		
		// Unlike the common save, this takes the friend ID from AvatarFacade's current value, not
		// from commonFriendID.
		xmlString += "<CurrentFriendID>"+DeepThought.Facades<AvatarFacade>.Instance.currentFriendID+"</CurrentFriendID>";
		
		xmlString += DeepThought.Facades<GameControllerFacade>.Instance.saveXmlStringForSalon();
		xmlString += DeepThought.Facades<HelpFacade>.Instance.xmlSaveString();
		
		xmlString += "</save>";
		
		
		XmlDocument xml=new XmlDocument();
		
		xml.LoadXml(xmlString);
		
		//save the salon game...
		LegoAPI.Instance.SaveSalonGame(xml, onSuccessfulGameSave ,onFailedSave);
		
	}
	
	
	private void onSuccessfulCommonSave () 
	{
		Debug.Log("++  SUCCESS COMMON SAVE");
		saveAvatarImage();
	}
	
	private void onSuccessfulGameSave () 
	{
		Debug.Log("++  SUCCESS SAVE");
	}
	
	private void onFailedCommonSave () 
	{
		Debug.LogWarning("++  FAILED COMMON SAVE");
		saveAvatarImage();
	}
	
	private void onFailedSave () 
	{
		Debug.LogWarning("++  FAILED SALON SAVE");
	}
	
	public void saveAvatarImage()
	{
		if(FriendsKickstart.DO_DEBUG==true) Debug.Log("++  saveAvatarImage  ++ ");

		
		string xmlString = "<save>";
		
		// The image value is inserted without escaping, so any character that breaks XML makes
		// LoadXml below throw and nothing is sent.
		xmlString += "<avatarImage>"+DeepThought.Facades<PlayerDataFacade>.Instance.avatarImage+"</avatarImage>";
		
		xmlString += "</save>";
		
		
		XmlDocument xml=new XmlDocument();
		
		xml.LoadXml(xmlString);
		
		
		LegoAPI.Instance.SaveAvatarImage(xml, onSuccessfulAvatarImageSave ,onFailedAvatarImageSave);
		
	}
	
	private void onSuccessfulAvatarImageSave () 
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  SUCCESS AVATAR IMAGE SAVE");
	}
	
	private void onFailedAvatarImageSave () 
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  FAILED AVATAR IMAGE SAVE");
	}
	
	
	
	
	public void loadGame()
	{
		// Reset so the scene can wait on this flag until a balance callback sets it again.
		isLoadFinished = false;
		
		LegoAPI.Instance.LoadCommonGame( onLoadSuccess, onLoadFail);
	}
	
	private void onLoadSuccess () 
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  SUCCESS LOAD");
		
		// An empty string means nothing was saved; parsing is skipped, but the salon load below
		// still runs.
		if(LegoAPI.Instance.xmlStringLoaded.Length > 0)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external entities and DTDs are not fetched while parsing.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(LegoAPI.Instance.xmlStringLoaded);
			//get each save point and handle 
			XmlNode save = xmlDoc.FirstChild;
			
			// The first node of the document is treated as the save root. Its avatar child is
			// loaded into the object returned by getCopy on the template entry, and that object is
			// then registered.
			if(save != null)
			{
				if(save["avatar"] != null)
				{
					string avatarSaveXml = save["avatar"].OuterXml;
					AvatarItem myAvatar = DeepThought.Facades<AvatarFacade>.Instance["Nina"].getCopy();
					myAvatar.load(avatarSaveXml);
					
					DeepThought.Facades<AvatarFacade>.Instance.addAvatar(myAvatar);
					
					// Only in online mode does the loaded avatar become the salon worker.
					if(IS_STANDALONE == false)
					{
						DeepThought.Facades<SalonControllerFacade>.Instance.setWorkerAvatar(myAvatar.avatarName);
					}
					
				}
				
				if(save["CurrentFriendID"] != null)
				{
					// int.Parse throws on non-numeric text, which leaves this method before the
					// salon load is requested.
					commonFriendID = int.Parse(save["CurrentFriendID"].InnerText);
				}

				
			}
			
			
			
		}
		// If this salon load fails, onLoadFail handles it and requests the salon game once more,
		// with onLoadGameFail as its failure handler, so the chain still reaches getBalance.
		LegoAPI.Instance.LoadSalonGame( onLoadGameSuccess, onLoadFail);
		
	}
	
	
	private void onLoadFail () 
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  FAILED LOAD");
		
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++++++ Trying to LOAD Game Data...");

		// The common load failed, or a salon load after a successful common load did. The salon
		// game is still requested so the chain can go on to the balance.
		LegoAPI.Instance.LoadSalonGame(onLoadGameSuccess,onLoadGameFail);

	}
	
	
	private void onLoadGameSuccess () 
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  SUCCESS GAME LOAD");
		
		if(LegoAPI.Instance.xmlStringGameLoaded.Length > 0)
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(LegoAPI.Instance.xmlStringGameLoaded);
			
			
			
			
			XmlNode save = xmlDoc.FirstChild;
			
			// Each section is optional; a missing one leaves that facade's state as it was.
			if(save["salon"] != null)
			{
				DeepThought.Facades<GameControllerFacade>.Instance.loadXmlStringForSalon(save["salon"].OuterXml);
			}
			
			if(save["helpFacade"] != null)
			{
				//help
				DeepThought.Facades<HelpFacade>.Instance.loadString(save["helpFacade"].InnerXml);
				// Having saved help data counts as having played the game before.
				DeepThought.Facades<GameControllerFacade>.Instance.hasPlayedGame = true;
			}
			
			
			if(save["CurrentFriendID"] != null)
			{
				DeepThought.Facades<AvatarFacade>.Instance.currentFriendID = int.Parse(save["CurrentFriendID"].InnerXml);
				// Copied so the avatar and game controller facades hold the same friend ID.
				DeepThought.Facades<GameControllerFacade>.Instance.CurrentFriendID = DeepThought.Facades<AvatarFacade>.Instance.currentFriendID;
			}
			
			
		}
		
		// Reached whether or not any salon data existed, so the chain always moves on to the
		// balance.
		getBalance();
	
	}
	private void onLoadGameFail () 
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  FAILED GAME LOAD");
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++++++ Trying to LOAD Balance...");
		getBalance();
	}
	
	
	
	
	public void getBalance()
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  getBalance");
		LegoAPI.Instance.GetBalance(onBalanceSuccess, onBalanceFail);
	}
	
	
	private void onBalanceSuccess()
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  getBalance - SUCCESS");
		
		// The remote balance becomes the player's score.
		DeepThought.Facades<PlayerDataFacade>.Instance.Score = LegoAPI.Instance.currentBalance;
		
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("GOT BALANCE!! - "+DeepThought.Facades<PlayerDataFacade>.Instance.Score);
		
		// The flag is set before the friends list is requested, so it does not cover the friend
		// avatars.
		isLoadFinished = true;
		
		loadFriendshipList();
	}
	
	private void onBalanceFail()
	{
		if(FriendsKickstart.DO_DEBUG==true)Debug.Log("++  getBalance - FAIL");
		
		// On failure the friends list is not requested at all.
		isLoadFinished = true;
	}
	
	
	
	
	private void onDepositSuccess()
	{
		
	}
	
	private void onDepositFail()
	{
		
	}
	
	
	
	
	private void onWithdrawSuccess()
	{
		
	}
	
	private void onWithdrawFail()
	{
		
	}

	public void loadFriendshipList()
	{
		LegoAPI.Instance.GetFriendshipList(onGetFriendshipListSuccess, onGetFriendshipListFail);
	}
	
	
	private void onGetFriendshipListSuccess()
	{
		// A null or empty list adds no avatars.
		if(LegoAPI.Instance.friendsList == null || LegoAPI.Instance.friendsList.Length == 0)
		{
			//no friends
			Debug.LogWarning("No Friend Avatar data");
			return;
		}
		
		var avatarFacade = Facades<AvatarFacade>.Instance;
				
		
		foreach(var friend in LegoAPI.Instance.friendsList)
		{
			var xml = new XmlDocument();
			xml.XmlResolver = null;
			
			// Friend entries arrive entity-escaped and are unescaped here before parsing; "&amp;"
			// is replaced last, so "&amp;lt;" becomes "&lt;".
			var newFriendString = friend.Replace("&lt;","<").Replace("&gt;",">").Replace("&quot;","\"").Replace("&amp;","&");
			
			// Defaults for a parse that fails part-way. For example, an entry without an id
			// attribute throws at the Attributes lookup, so its avatar is added under "no name".
			var avatarName = "no name";
			var newAvatar = avatarFacade["Nina"].getCopy();
			
			var friendLoaded = true;

			try{

				xml.LoadXml(newFriendString);

				var friendData = xml.FirstChild;

				avatarName = friendData.Attributes["id"].Value;				

				var newFriendNode = "";
				// Only a first child named save is read. An entry whose root has id="42" and a
				// save child holding an avatar yields an avatar named 42 built from that node. Any
				// other first child leaves the template's look under that id.
				if(friendData.HasChildNodes)
				{
					newFriendNode = friendData.FirstChild.OuterXml;
					if(friendData.FirstChild.Name == "save")
					{
						newFriendNode = friendData.FirstChild["avatar"].OuterXml;

						newAvatar.load(newFriendNode);
					}
				}
			}catch(System.Exception e){
				friendLoaded = false;
				Debug.LogError(e.Message);
				Debug.LogError("Prob NAME: "+avatarName);
			}

			if(friendLoaded == false)
			{
				// A fresh copy replaces one that load may have partly changed before throwing.
				newAvatar = avatarFacade["Nina"].getCopy();
			}
			
			newAvatar.avatarName = avatarName;
			
			avatarFacade.addAvatar(newAvatar);
			
			Debug.LogWarning("Friend Avatar added - "+avatarName+" - "+friendLoaded);
			
			
		}
	}
	
	private void onGetFriendshipListFail()
	{
		if(FriendsKickstart.DO_DEBUG==true) Debug.LogError("Friend Avatar data failed");
	}

	public GameItem_CameraManager CameraManager
	{
		get
		{
			
			// Looked up once by name and then cached. The setter ignores its value and only clears
			// the cache, so the next get looks the item up again.
			if(cameraManager == null)
			{
				cameraManager = getGameItemReference("CameraManager").Value.GameItem as GameItem_CameraManager;
			}
			
			return cameraManager;
		}
		
		set
		{
			cameraManager = null;
		}
	}


}
