/*
 * Turns salon events into changes on the worker, sitting and customer avatars in the scene, using
 * the targets and defaults that GameControllerFacade picks for each customer. init must run first
 * to cache both facades; the avatars are looked up by scene name on first use and then cached.
 * Hair changes first turn off the sitting avatar's H_ part.
 */
using System;
using System.Globalization;
using UnityEngine;
using DeepThought;

public class SalonControllerFacade : TreeItem {
	
	public  string workerName		= "Nina";
	
	private GameItem_Avatar workerAvatar;
	private GameItem_Avatar sittingAvatar;
	private GameItem_Avatar customerAvatar;
	private FriendsGameSceneFacade gameSceneFacade;
	private GameControllerFacade gameControllerFacade;
	
	public override void init ()
	{
		base.init ();
		
		gameSceneFacade			= Facades<FriendsGameSceneFacade>.Instance;
		gameControllerFacade	= Facades<GameControllerFacade>.Instance;
	}
	
	public override void receiveEvent (TreeItem eventTreeItem)
	{
		base.receiveEvent (eventTreeItem);
		
		string eventName = eventTreeItem.getItem("event").Value.String;
		
		switch (eventName) {
			case "setWorkerAvatar" : {
				setWorkerAvatar();
				break;
			} case "spawnNextCustomer" : {
				spawnCustomer();
				break;
			} case "updateCustomerHair" : {
				break;
			} case "updateCustomerAccessory" : {
				CustomerAvatar.setHairAccessory(gameControllerFacade.targetGameItemA);
				break;
			} case "updateCustomerLipstick" : {
				string[] colorArr = gameControllerFacade.targetGameItemL_Colour.Split (new char[]{','});
				// Parses the r,g,b,a text written by newCustomer in invariant culture, so decimal
				// points read the same in every locale.
				Color tLip = new Color(float.Parse(colorArr[0], CultureInfo.InvariantCulture), float.Parse(colorArr[1], CultureInfo.InvariantCulture), float.Parse(colorArr[2], CultureInfo.InvariantCulture), float.Parse(colorArr[3], CultureInfo.InvariantCulture));
				
				CustomerAvatar.updateLipColor (tLip);
				break;
			} case "setDefaultHairMesh" : {
				setHairStyle(string.Empty);
				break;
			} case "setTargetHairMesh" : {
				setHairStyle(gameControllerFacade.targetGameItemH);
				break;
			} case "setWashingHairMesh" : {
				setWashingHairMesh();
				break;
			} case "updateCustomerDefaults" : {
				setHairStyle(string.Empty);
				// Restores the lip colour captured in newCustomer and removes accessories from
				// both avatars.
				CustomerAvatar.avatar.setLipColor(gameControllerFacade.defaultLipColour);
				CustomerAvatar.setHairAccessory(string.Empty);
				SittingAvatar.setHairAccessory(string.Empty);
				break;
			} case "turnOnLight" : {
				// The as cast gives null when the referenced item is not a GameItem_General.
				GameItem_General gi = eventTreeItem.getItem ("item").Value.GameItem as GameItem_General;

				gi.light.enabled = true;
				break;
			} case "turnOffLight" : {
				GameItem_General gi = eventTreeItem.getItem ("item").Value.GameItem as GameItem_General;

				gi.light.enabled = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Stores the name so that later setWorkerAvatar events rebuild the same worker.
	/// </summary>
	public void setWorkerAvatar (string _workerName) {
		Debug.Log ("Setting Worker: " + _workerName);
		workerName = _workerName;
		setWorkerAvatar();
	}
	
	public void setWorkerAvatar () {
		WorkerAvatar.makeGirlFromAvatar (workerName);
	}
	
	public void spawnCustomer () {
		CustomerAvatar.makeRandomSalonAvatar ();
		CustomerAvatar.setHairAccessory (string.Empty);
		SittingAvatar.setHairAccessory (string.Empty);
		
		// Runs after the new avatar is built and its accessories are cleared; it picks the targets
		// and refills the gameHairItems that setHairStyle uses.
		gameControllerFacade.newCustomer();
	}
	
	public void setWashingHairMesh () {
		SittingAvatar.activateBodyPart("H_", false);
		// Copies a fixed entry of apparel group 0 and tints it with the customer's current hair
		// colour before putting it on the sitting avatar.
		ApparelItem wetHair = Facades<ApparelFacade>.Instance.apparelItems[0][12].getCopy();
		wetHair.setClothingColor(CustomerAvatar.avatar.Hair.Color);
		
		SittingAvatar.updatePart(wetHair, 0);
	}
	
	public void setHairStyle (string mode) {
		
		SittingAvatar.activateBodyPart("H_", false);
		
		// An empty mode restores the default hair; any other mode must be cut, brush or blowdry,
		// the only keys newCustomer adds to gameHairItems.
		if (mode.Length == 0) {
			CustomerAvatar.updatePart(gameControllerFacade.defaultHair, 0);
			SittingAvatar.updatePart(gameControllerFacade.defaultHair, 0);
		} else {
			CustomerAvatar.updatePart(gameControllerFacade.gameHairItems[mode], 0);
			SittingAvatar.updatePart(gameControllerFacade.gameHairItems[mode], 0);
		}
		
	}
	
	// GETTERS / SETTERS	
	public string FriendName {
		get {
			return Facades<AvatarFacade>.Instance.getFriendAvatar().avatarName;
		}
	}
	
	public GameItem_Avatar WorkerAvatar {
		get {
			// Cached after the first lookup, so the scene must already contain Avatar_Worker when
			// this is first read.
			if (workerAvatar == null) {
				workerAvatar = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Worker").Value.GameItem;
			}
			return workerAvatar;
		}
	}
	
	public GameItem_Avatar SittingAvatar {
		get {
			if (sittingAvatar == null) {
				sittingAvatar = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Sitting").Value.GameItem;
			}
			return sittingAvatar;
		}
	}
	
	public GameItem_Avatar CustomerAvatar {
		get {
			if (customerAvatar == null) {
				customerAvatar = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Customer").Value.GameItem;
			}
			return customerAvatar;
		}
	}
	
}
