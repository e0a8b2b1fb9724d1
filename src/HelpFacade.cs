/*
 * Tracks which help prompts the player has already used, keyed by strings such as the static
 * names, so each prompt is needed only until it is marked used. init must run before use because
 * it creates the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class HelpFacade : TreeItem {

    public static string MAIN_MENU_PLAY 	= "MAIN_MENU_PLAY";
    public static string MAIN_MENU_CUSTOM 	= "MAIN_MENU_CUSTOM";
    public static string CUSTOMER_CLICK 	= "CUSTOMER_CLICK";
    public static string HINT 				= "HINT";
    public static string MINI_GAME_WASH 	= "MINI_GAME_WASH";
    public static string MINI_GAME_CUT 		= "MINI_GAME_CUT";
    public static string MINI_GAME_BRUSH 	= "MINI_GAME_BRUSH";
    public static string MINI_GAME_BLOWDRY 	= "MINI_GAME_BLOWDRY";
		
	public static string MINI_GAME_SWEEP	= "MINI_GAME_SWEEP";
	public static string FIRST_GO			= "FIRST_GO";
	
	private List<string> help;

	public override void init ()
	{
		base.init ();
		
		help = new List<string>();
	}
	
	public void usedHelp (string helpUsed) {
        // Duplicates are skipped, so each key is stored and saved once.
        if (!help.Contains(helpUsed)) {
            help.Add(helpUsed);
        }
	}
	
	public bool needsHelp (string helpUsed) {
		return (!help.Contains(helpUsed));
	}
	
	#region Save/Load
	
	public string xmlSaveString () {
		string saveString = "<helpFacade>";
		
		// Entries are joined with commas inside a helpFacade element, and the last comma is
		// removed below.
		foreach (string helpString in help) {
			saveString += helpString + ",";
		}
		
		if (saveString.Length > 0 && saveString.Substring(saveString.Length-1) == ",") {
			saveString = saveString.Substring(0,saveString.Length-1);
		}
		
		saveString += "</helpFacade>";
		
		return saveString;
	}
	
	public void loadString (string loadString) {
		// Replaces the whole list with the comma-separated entries; an empty string yields one
		// empty entry.
		help = new List<string>(loadString.Split(new char[]{','}));
	}
	
	#endregion
}
