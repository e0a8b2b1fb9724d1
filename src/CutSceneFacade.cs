/*
 * Holds the cut scenes configured as child tree items and routes play, skip and exit requests to
 * them by id. init must run first to build the scene list from the children. update then ticks
 * each scene every frame and lets the Escape key skip playing scenes that allow skipping.
 * receiveEvent reads an event name and a scene id from the incoming tree item.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class CutSceneFacade : TreeItem
{
	//=========================================================
	// Private Variables
	//=========================================================

	//scenes to be played
	private List<CutScene> scenes;

	//=========================================================
	// Constructor
	//=========================================================

	public CutSceneFacade ()
	{
	}

	//=========================================================
	// Initialization
	//=========================================================

	public override void init() 
	{
		// Children that are null or not CutScene are logged and left out, so they never get
		// updates or commands.
		base.init();
		Debug.Log("Init run on cut scene facade");
		scenes = new List<CutScene>();
		foreach(TreeItem item in items)
		{
			if(item == null)
			{
				Debug.LogError("NULL cutscene!");
				continue;
			}
			if(!(item is CutScene)) 
			{
				Debug.LogError(item.getId() + " cannot be cast to CutScene!");
				continue;
			}
			scenes.Add(item as CutScene);
		}
	}

	//=========================================================
	// Update
	//=========================================================
	
	public void update()
	{
		// There is nothing to tick until init has built the list.
		if(scenes == null)
			return;
		foreach(CutScene cutscene in scenes)
		{
			// Process player quit input if pressed
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				// The key release is read for every scene in the same frame, so one press skips
				// every playing scene that allows it.
				if(cutscene.isPlaying && cutscene.CanSkip)
				{
					cutscene.SkipSequence();
				}
			}
			
			cutscene.update();
		}
	}
	
	//=========================================================
	// Event Handling
	//=========================================================

	public override void receiveEvent (TreeItem treeItem) 
	{
		// Every handled event except "stop all" also reads a "scene" item that names the target
		// id.
		string eventType = treeItem.getItem("event").Value.String;
		
		// Discover what the event was supposed to do, and pass it on
		switch (eventType) 
		{
			case "play":
				Play(treeItem.getItem("scene").Value.String);
				break;
			case "stop":
				// "stop" skips through the sequence, while "force stop" exits it.
				SkipSequence(treeItem.getItem("scene").Value.String);
				break;
			case "force stop":
				ExitSequence(treeItem.getItem("scene").Value.String);
				break;
			case "stop all":
				ExitAllSequences();
				break;
			default:
				break;
		}
	}
	
	public void Play(string sceneName)
	{
		foreach(CutScene cutscene in scenes)
		{
			// Every scene sharing the id is started, not just the first.
			if(cutscene.getId() == sceneName)
				cutscene.Play();
		}
	}
	
	public void SkipSequence(string sceneName)
	{
		foreach(CutScene cutscene in scenes)
		{
			if(cutscene.isPlaying && cutscene.getId() == sceneName)
				cutscene.SkipSequence();
		}
	}
	
	public void ExitSequence(string sceneName)
	{
		foreach(CutScene cutscene in scenes)
		{
			if(cutscene.isPlaying && cutscene.getId() == sceneName)
				cutscene.ExitSequence();
		}
	}
	
	public void ExitAllSequences()
	{
		foreach(CutScene cutscene in scenes)
		{
			if(cutscene.isPlaying)
				cutscene.ExitSequence();
		}
	}
}
