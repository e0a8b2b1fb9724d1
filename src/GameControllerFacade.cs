/*
 * Runs the salon day. It loads timing and palette settings, tracks game, menu and click state in
 * shared flags, advances the day clock each frame, and turns gameplay moments into Salon.* events
 * for other listeners. init must run before newCustomer or the save methods, because it fills the
 * carousel groups and palettes. A day goes startNewGame, then newCustomer for each customer,
 * miniGameFinished after each stage, and finally endGame or endGameEarly. update is expected once
 * per frame and also drives the mouse raycasting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using DeepThought;

public class GameControllerFacade : TreeItem {

	public float gameTime 					= 25.0f;
	public float selectionTime 				= 2.0f;
	public float hintTime					= 2.0f;
	public float mouseMovementRequired		= 20000f;
	public int playerCurrencyEarned			= 0;
	public float playerEarningsModifier		= 0.1f;
	public int numberOfMiniGamesPlayed		= 0;
	public int gameStage 					= 1;
	public int CurrentFriendID;
	
	private int crySoundID 					= 1;
	private int happySoundID 				= 1;
	private float currentGameTime			= 0f;
	private float gameEndWaitTime			= 0f;
	private float currentHintTime			= 0f;
	private float gameTimeMultiplier		= 1f;
	
	private bool isPlayingTickTock			= false;
	public bool isTimeRunning				= false;
	public bool isGameRunning				= false;
	public bool isGameEnding				= false;
	public bool isMenuRunning				= false;
	public bool isDisplayingGameHUD			= true;
	public bool hasPlayedGame				= false;
	public bool isSafeToClick				= false;
	public bool isFreeStyleSafeToClick		= false;
	public bool isFreeStyle					= false;
	public bool hasShownIntro				= false;
	public bool didSelectCorrectHair		= false;
	public bool isShowingHint				= false;
	public bool isMenuSafe					= false;
	
	private	string lastItemName				= string.Empty;
	public string carouselMode				= string.Empty;
	public string miniGameMode				= string.Empty;
	public string targetGameItemA			= string.Empty;
	public string targetGameItemL			= string.Empty;
	public string targetGameItemL_Colour	= string.Empty;
	public string targetGameItemH			= string.Empty;
	public string defaultAccessory			= string.Empty;
	public string currentSelectedItemA		= string.Empty;
	public string currentSelectedItemL		= string.Empty;
	
	public Dictionary<string, ApparelItem> gameHairItems	= null;
	public Dictionary<string, CarouselItem[]> carouselItems	= null;
	
	public ApparelItem defaultHair;
	public Color defaultLipColour;
	public ColorPaletteFacade lipPalette;
	public ColorPaletteFacade hairPalette;
		
	/// <summary>
	/// Fraction of the day that has elapsed; for example, 10 of 25 seconds gives 0.4.
	/// </summary>
	public float gameTimeProgressAsDecimal {
		get {
			return currentGameTime / gameTime;
		}
	}
	
	public override void init ()
	{	
		gameTime				= getItem("gameTime").Value.Float;
		selectionTime			= getItem ("selectionTime").Value.Float;
		mouseMovementRequired	= getItem("mouseMovementRequired").Value.Float;
		playerEarningsModifier	= getItem("playerEarningsModifier").Value.Float;
		lipPalette				= (ColorPaletteFacade)getItem("lipPalette");
		lipPalette.init();
		
		// The ten materials matLipStick1 to matLipStick10 get palette colours 0 to 9, the same
		// one-off offset newCustomer uses when naming the target lipstick.
		for (int i = 1; i <= 10; i++) {
			Material lipMat 	= (Material)Resources.Load("matLipStick"+i);
			lipMat.SetColor("_SkinColor", lipPalette.getColor(i-1));
		}
		
		gameHairItems 	= new Dictionary<string, ApparelItem>();
		carouselItems	= new Dictionary<string, CarouselItem[]>();
		
		// Each child of prototypes.Carousel becomes a group keyed by its id; Dictionary.Add throws
		// if two groups share an id.
		TreeItem carouselItemsTreeItem = FacadeManager.Instance.getItem("prototypes.Carousel");
		foreach (TreeItem tItem in carouselItemsTreeItem.items) {
			List<CarouselItem> subCarouseList = new List<CarouselItem>();
			foreach (TreeItem carItem in tItem.items) {
				subCarouseList.Add(new CarouselItem(carItem));
			}
			carouselItems.Add(tItem.getId(), subCarouseList.ToArray());
		}
		
		hairPalette			= (ColorPaletteFacade)getItem("hairPalette");
		hairPalette.init();
	}
	
	public void startNewGame ()
	{
		Debug.Log("STARTING NEW GAME!");
		
		DeepThought.Facades<AvatarFacade>.Instance.currentFriendID = CurrentFriendID;
		
		currentSelectedItemA	= string.Empty;
		currentSelectedItemL	= string.Empty;
		
		isDisplayingGameHUD		= true;
		currentGameTime			= 0;
		gameTimeMultiplier		= 1f;
		numberOfMiniGamesPlayed	= 0;
		isTimeRunning			= false;
		isSafeToClick			= false;
		isGameRunning			= true;
		isMenuRunning		 	= false;
		hasPlayedGame			= true;
		isFreeStyle				= false;
		hasShownIntro			= false;
		isShowingHint			= false;
		isPlayingTickTock		= false;
		
		dispatchEvent("Salon.gameStart");
		playerCurrencyEarned	= 0;
	}
	
	/// <summary>
	/// Unlike startNewGame, this leaves earnings, the minigame count and the timer flags alone;
	/// with isFreeStyle set, gameUpdate stops advancing the clock.
	/// </summary>
	public void startFreeStyle () {
		Debug.Log("STARTING FREESTYLE!");
		
		currentGameTime			= 0;
		isSafeToClick			= false;
		isGameRunning			= true;
		isMenuRunning		 	= false;
		isFreeStyle				= true;
		isShowingHint			= false;
		
		dispatchEvent("Salon.freeStyle");
	}
	
	public void newCustomer () {
		currentSelectedItemA	= string.Empty;
		currentSelectedItemL	= string.Empty;
		
		AvatarFacade avatarFacade = DeepThought.Facades<AvatarFacade>.Instance;
		CurrentFriendID = avatarFacade.currentFriendID;		

		defaultHair				= avatarFacade.getFriendAvatar().Hair;
		// Defaults are captured from the current friend avatar so that updateCustomerDefaults and
		// setHairStyle can restore them later.
		defaultLipColour		= avatarFacade.getFriendAvatar().faceColors[2];
		
		int rndLipColor			= UnityEngine.Random.Range(0, lipPalette.numItems);
		Color tColor            = lipPalette.getColor(rndLipColor);
		// The target colour is stored as r,g,b,a text in invariant culture, so
		// SalonControllerFacade can parse it back in any locale.
		targetGameItemL_Colour	= tColor.r.ToString(CultureInfo.InvariantCulture)+","+tColor.g.ToString(CultureInfo.InvariantCulture)+","+tColor.b.ToString(CultureInfo.InvariantCulture)+","+tColor.a.ToString(CultureInfo.InvariantCulture);
		// Names are 1-based: palette index 3 becomes Lipstick4, which matches the material
		// numbering set up in init.
		targetGameItemL			= "Lipstick"+(rndLipColor+1);
		
		TreeItem accessoryItem		= FacadeManager.Instance.getItem("prototypes.Carousel.Accessories");
		List<TreeItem> accessoryArr	= new List<TreeItem>(accessoryItem.items);
		targetGameItemA				= accessoryArr[UnityEngine.Random.Range (0, accessoryArr.Count)].Value.String;
		
		string[] hairArr 	 = new string[]{"cut","brush","blowdry"};
		// Random.Range with ints excludes the upper bound, so this picks index 0, 1 or 2.
		targetGameItemH      = hairArr[UnityEngine.Random.Range(0,3)];
		
		// The dictionary is cleared before refilling because Dictionary.Add throws on a key that
		// is already present.
		gameHairItems.Clear();
		
		foreach (string mode in hairArr) {
			ApparelItem apparelItem	= Facades<ApparelFacade>.Instance.getRandomHairItem(mode);
			// Each mode's random hair is tinted with the customer's default hair colour, so only
			// the style changes.
			apparelItem.setClothingColor(defaultHair.Color);
			gameHairItems.Add(mode, apparelItem);
		}
	}
	
	public void miniGameFinished () {
		if (!isGameRunning) return;
		
		isSafeToClick	= true;
		numberOfMiniGamesPlayed++;
		
		// Finished washing, move on to the hair game
		if (miniGameMode == "wash") {
			dispatchEvent("Salon.hairGame");
		}
		// Finished sweeping, score the customer
		else if (miniGameMode == "sweep") {
			// Success needs both selections to match exactly; an empty selection never matches a
			// non-empty target.
			if (targetGameItemA == currentSelectedItemA && targetGameItemL == currentSelectedItemL) {
                playerCurrencyEarned++;
                dispatchEvent("Salon.customerSuccess");
			} else {
				dispatchEvent("Salon.customerFail");
			}
			
			dispatchEvent("Salon.spawnNextCustomer");
		}
		// Handle complete of other minigames (cut, brush, blowdry)
		else {
			// Finished game and we won!
			if (didSelectCorrectHair) {
				dispatchEvent("Salon.hairGameCorrect");
			}
			// Finished game and we lost
			else {
				dispatchEvent("Salon.hairGameWrong");
			}
		}
	}
	
	public void endGame () {
		if (!isGameRunning) return;
		
		DeepThought.Facades<DeepThought.ScreenFacade>.Instance.hideAll ();

		// endUpdate shows the summary screen once this two-second wait has run out.
		gameEndWaitTime			= 2f;
		
		// A finished day always pays at least one unit of currency.
		if (playerCurrencyEarned == 0) playerCurrencyEarned = 1;
		
		isTimeRunning		= false;
		isGameRunning		= false;
		isGameEnding		= true;
		isShowingHint		= false;
		
		dispatchEvent("Salon.dayEnd");
	}
	
	/// <summary>
	/// Unlike endGame, this neither sets isGameEnding nor starts the wait, so endUpdate never
	/// dispatches the summary screen event, and earnings keep their current value.
	/// </summary>
	public void endGameEarly () {
		if (!isGameRunning) return;
		
		DeepThought.Facades<DeepThought.ScreenFacade>.Instance.hideAll ();
		
		isTimeRunning		= false;
		isGameRunning		= false;
		isShowingHint		= false;
		
		dispatchEvent("Salon.dayEnd");
	}
	
	public void summaryScreenFinished () {
		dispatchEvent("Salon.daySummaryFinished");
	}
	
	public override void receiveEvent (TreeItem eventTreeItem)
	{
		base.receiveEvent (eventTreeItem);
	
		// Every event handled here carries its name in an event child; extra fields such as isOn,
		// mode or stage are read only by the cases that need them.
		string eventName = eventTreeItem.getItem("event").Value.String;
		
		switch (eventName) {
			case "isMenuRunning" : {
				isMenuRunning = eventTreeItem.getItem ("isOn").Value.Bool;
				break;
			} case "isShowingHint" : {
				isShowingHint = eventTreeItem.getItem ("isOn").Value.Bool;
				break;
			} case "isMenuSafe" : {
				isMenuSafe	= eventTreeItem.getItem ("isOn").Value.Bool;
				break;
			} case "hideGameHUD" : {
				isDisplayingGameHUD = false;
				break;
			} case "showGameHUD" : {
				isDisplayingGameHUD = true;
				break;
			} case "generalItemClicked" : {
                // Range(0, 20) yields 0 to 19, so matching 7 gives a one-in-twenty chance per
                // click.
                int val = UnityEngine.Random.Range(0, 20);
                if (val==7)
                {
                    AnalyticsWrapper.Custom("Home Screen", "Spot animation bonus brick won");
                    AnalyticsWrapper.ForceSend();

                    dispatchEvent("Salon.secretBonus");
                }
				break;
			} case "inGameModeStart" : {
				isSafeToClick			= true;
				isFreeStyleSafeToClick	= true;
				break;
			} case "inGameModeEnd" : {
				isSafeToClick			= false;
				isFreeStyleSafeToClick	= false;
				break;
			} case "setCarouselMode" : {
				carouselMode = eventTreeItem.getItem("mode").Value.String;
				break;
			} case "setMiniGameMode" : {
				miniGameMode = eventTreeItem.getItem("mode").Value.String;
				break;
			} case "pauseTimer" : {
				isTimeRunning = false;
				break;
			} case "resumeTimer" : {
				isTimeRunning = true;
				break;
			} case "checkGirlItems" : {
				// The girl is happy unless a selection already made differs from its target; empty
				// selections count as not yet wrong.
				bool isHappy = true;
				if ((currentSelectedItemA.Length > 0 && currentSelectedItemA != targetGameItemA) || (currentSelectedItemL.Length > 0 && currentSelectedItemL != targetGameItemL)) {
					isHappy = false;
				}
				Debug.Log("Checking girl items - " + isHappy );
				Debug.Log(currentSelectedItemA);
				Debug.Log(targetGameItemA);
				Debug.Log(currentSelectedItemL);
				Debug.Log(targetGameItemL);
				
				girlIsHappy(isHappy);
				break;
			} case "girlIsHappy" : {
				girlIsHappy(true);
				break;
			} case "girlIsSad" : {
				girlIsHappy(false);
				break;
			} case "gameStage" : {
				gameStage = eventTreeItem.getItem("stage").Value.Int;
				break;
			} case "stopSFX" : {
				string audioClipString		= eventTreeItem.getItem("SFXName").Value.String;
				Facades<AudioFacade>.Instance.getClip(audioClipString);
				break;
			}
		}
	}
	
	public void girlIsHappy (bool isHappy) {
		if (isHappy) {
			dispatchEvent("Salon.girlHappy");
			// Happy sound ids cycle 1, 2, 3 and back to 1, and sad ids cycle 1 to 4, so
			// consecutive reactions vary.
			dispatchEvent("Salon.girlHappy"+happySoundID);
			happySoundID	+= 1;
			if (happySoundID > 3) happySoundID = 1;
		} else {
			dispatchEvent("Salon.girlSad");
			dispatchEvent("Salon.girlSad"+crySoundID);
			crySoundID		+= 1;
			if (crySoundID > 4) crySoundID = 1;
		}
	}
	
	public bool IsCustomerComplete {
		get {
			// True once both an accessory and a lipstick have been chosen, whether or not they
			// match.
			return (currentSelectedItemA.Length>0) && currentSelectedItemL.Length>0;
		}
	}
	
	public void update() {
		if (isMenuRunning) {
			menuUpdate();
		} else {
			gameUpdate();
			endUpdate();
		}
	}
	
	private void endUpdate () {
		if (!isGameEnding) return;
		
		if (gameEndWaitTime <= 0f) {
			dispatchEvent("Salon.showDaySummaryScreen");
			isGameEnding = false;
		} else {
			gameEndWaitTime -= Time.deltaTime;
			
			// While a hint is showing, the wait drains twice per frame, so the two seconds pass
			// twice as fast.
			if (isShowingHint) {
				gameEndWaitTime	-= Time.deltaTime;
			}
		}
	}
	
	private void menuUpdate () {
		if (isMenuSafe) updateRay ();
	}
	
	private void gameUpdate () {
		// In a timed day the clock runs only while isTimeRunning; freestyle skips that check and
		// always reaches the raycast.
		if (!isGameRunning || (!isFreeStyle && !isTimeRunning)) return;
		
		// In freestyle, currentGameTime stays at the 0 set by startFreeStyle, so with a positive
		// gameTime this branch ends the day only in timed play.
		if (currentGameTime >= gameTime) {
			endGame();
		} else if (!isFreeStyle) {
			currentGameTime += Time.deltaTime;
			// Tick-tock starts once, 15 seconds before the end: with a 25-second day that is at 10
			// seconds, and a day shorter than 15 seconds triggers it on the first counted frame.
			if (!isPlayingTickTock && currentGameTime >= (gameTime-15.0f)) {
				
				isPlayingTickTock = true;
				
	            dispatchEvent("Salon.playTickTock");
				
			}
		}
		
		updateRay ();
	}
	
	private void updateRay () {
		// Timed play needs isSafeToClick; freestyle needs both isSafeToClick and
		// isFreeStyleSafeToClick.
		if ((!isFreeStyle && !isSafeToClick) || (isFreeStyle && (!isSafeToClick || !isFreeStyleSafeToClick))) return;
	
		bool isHit 				= false;
		string itemHitName		= string.Empty;
		GameObject itemHit		= null;
		string prefix = string.Empty;
		
		if(isFreeStyle)	prefix = "freeStyle_";
		if(isMenuRunning)	prefix = "menu_";
		
		Ray ray 				= GameItem_CameraManager.GetSelectedCamera().ScreenPointToRay (Input.mousePosition);
        RaycastHit hit;
		isHit 					= Physics.Raycast (ray, out hit);
		
		if (isHit) {
            itemHit				= hit.collider.gameObject;
            itemHitName			= itemHit.name;
			
			// Only objects tagged Parsable react; outside freestyle the chair, till and worker are
			// ignored too, and clearing the hit lets a leave event follow.
			if (itemHit.tag != "Parsable" || (!isFreeStyle && (itemHitName == "ChairGirl" || itemHitName == "Till" || itemHitName == "Avatar_Worker"))) {
				itemHit       	= null;
            	itemHitName   	= string.Empty;
			} else {
				dispatchEvent ("Salon." + prefix + "highlight_" + itemHitName);
				// GetMouseButtonDown is true on the frame the button goes down only, so holding it
				// clicks once.
				if (Input.GetMouseButtonDown (0)) {
					dispatchEvent ("Salon." + prefix + "click_general");
                	dispatchEvent ("Salon." + prefix + "click_" + itemHitName);
            	}
			}
		}
		
		// If they go over a new item, notify the previously highlighted item.
		if (itemHitName != lastItemName && lastItemName.Length > 0) {
			// The leave event uses the current prefix, not the one in force when the item was
			// highlighted.
			dispatchEvent ("Salon." + prefix + "leave_" + lastItemName);
		}
		
		lastItemName = itemHitName;
	}
	
	#region SAVE/LOAD
	
	/// <summary>
	/// Writes one element per carousel group listing its unlocked item names separated by commas,
	/// such as &lt;Accessories&gt;A,B&lt;/Accessories&gt;. The trailing comma is trimmed; a group
	/// with nothing unlocked ends in &gt; so nothing is cut.
	/// </summary>
	public string saveXmlStringForSalon () {
		string saveString = "<salon>";
		
		foreach (string carItemId in carouselItems.Keys) {
			saveString += "<" + carItemId + ">";
			foreach(CarouselItem carItem in carouselItems[carItemId]) {
				if (!carItem.isLocked) {
					saveString += carItem.name + ",";
				}
			}
			
			if (saveString.Substring(saveString.Length-1) == ",") {
				saveString	= saveString.Substring(0, saveString.Length-1);
			}
			
			saveString	+= "</" + carItemId + ">";
		}
		
		saveString += "</salon>";
		
		return saveString;
	}
	
	public void loadXmlStringForSalon (string xmlString) {
		
		XmlDocument xmlDoc  = new XmlDocument ();
		xmlDoc.XmlResolver  = null;
	    xmlDoc.LoadXml (xmlString);
	        
	    // The root element must be the first node, as in the string saveXmlStringForSalon writes,
	    // which has no declaration.
	    XmlNode salonNode   = xmlDoc.FirstChild ;   
	        
	    foreach (XmlNode itemTypeNode in salonNode.ChildNodes) {
	    	string[] itemsArr = itemTypeNode.InnerText.Split (new char[]{','});
			foreach (string itemName in itemsArr) {
				// Element names index carouselItems directly, so each must be an existing group
				// id; listed items are unlocked, and nothing is relocked here.
				foreach(CarouselItem carItem in carouselItems[itemTypeNode.Name]) {
					if (carItem.name == itemName) {
						carItem.isLocked = false;
					}
					
				}
			}
	    }
	}
	#endregion
}
