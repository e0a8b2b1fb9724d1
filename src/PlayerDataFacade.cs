/*
 * Keeps the player's score and mirrors every change to the LegoAPI currency calls; events can add
 * either a given amount or the last salon day's earnings.
 */
using System;
using UnityEngine;
using DeepThought;

public class PlayerDataFacade : TreeItem {
	
	public int Score = 0;
	public string avatarImage	= string.Empty;
		
	public override void receiveEvent (TreeItem eventTreeItem)
	{
		base.receiveEvent (eventTreeItem);
		
		string eventName = eventTreeItem.getItem("event").Value.String;
		
		switch (eventName) {
			case "addToScore" : {
				addToScore ( eventTreeItem.getItem("score").Value.Int );
				break;
			} case "addLatestScore" : {
				// Reads the GameControllerFacade earnings, which endGame raises to at least 1.
				addToScore (Facades<GameControllerFacade>.Instance.playerCurrencyEarned);
				break;
			}
		}
	}
	
	public void addToScore (int val) {
		Score += val;
        LegoAPI.Instance.DepositCurrency(val, null, null);
	}
	
	public void subtractFromScore (int val) {
		Score -= val;
		LegoAPI.Instance.WithdrawCurrency(val, null, null);
	}
	
}
