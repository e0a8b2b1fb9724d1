/*
 * Plays a sequence of timed clips read from the tree. Play rewinds the "sequence" enumerator and
 * loads the first clip; update then advances a timer each call and fires every clip whose time has
 * come. At the end, the sequence restarts when looping, or runs the "onExit" clips when exit is
 * allowed. SkipSequence fires only the remaining mandatory clips, then the "onSkip" clips. For
 * play-once scenes, a "hasPlayed" item, created if missing, records that the scene was played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeepThought;

/// <summary>A CutScene.</summary>
public class CutScene : TreeItem
{
	private IEnumerator<TreeItem> sceneEnumerator		= null;
	private IEnumerator<TreeItem> exitSceneEnumerator	= null;
	private IEnumerator<TreeItem> skipSceneEnumerator	= null;

	private Clip currentClip;

	private float sceneTimer = -1f;
	private TreeItem skipItem;
	private TreeItem exitItem;
	private TreeItem loopItem;
	
	private TreeItem onlyPlayOnceItem;
	private TreeItem hasPlayedItem;

	/// <summary>
	/// Copied from DoLoop when Play starts and cleared by exit or skip, so stopping ends looping
	/// without changing the tree value.
	/// </summary>
	private bool canLoop;
	private bool sequenceFinished;

	public bool isPlaying;
	
	public bool OnlyPlayOnce { get { return onlyPlayOnceItem==null?false:onlyPlayOnceItem.Value.Bool; } }
	
	public bool HasPlayed
	{
		// init creates hasPlayedItem under the same play-once test, so this guard keeps it from
		// being read when absent.
		get { return OnlyPlayOnce?hasPlayedItem.Value.Bool:false; }
		set { if(OnlyPlayOnce) { hasPlayedItem.Value.Bool = value; } }
	}
	
	public bool CanSkip { get { return skipItem==null?false:skipItem.Value.Bool; } }
	public bool CanExit { get { return exitItem==null?false:exitItem.Value.Bool; } }
	public bool DoLoop { get { return loopItem==null?false:loopItem.Value.Bool; } }
	
	/// <summary>TreeParsable implementation.</summary>
	public override void init()
	{
		base.init();
		
		// Without a "sequence" item, init stops here and leaves every enumerator unset, so Play
		// then returns without starting.
		if (getItem("sequence") == null)
		{
			return;
		}
		sceneEnumerator = getItem("sequence").items.GetEnumerator();
		TreeItem item = getItem("onExit");

		if (item == null)
		{
			exitSceneEnumerator = null;
		}
		else
		{
			exitSceneEnumerator = item.items.GetEnumerator();
		}
		
		item = getItem("onSkip");
		
		if (item == null)
		{
			skipSceneEnumerator = null;
		}
		else
		{
			skipSceneEnumerator = item.items.GetEnumerator();
		}
		
		skipItem = getItem("canSkip");
		exitItem = getItem("canExit");
		loopItem = getItem("doLoop");
		
		onlyPlayOnceItem = getItem("playOnce");
		
		if(onlyPlayOnceItem != null && onlyPlayOnceItem.Value.Bool)
		{
			hasPlayedItem = getItem("hasPlayed")??
							addItem(DeepThought.TreeItem.createTreeItem( "hasPlayed"));
		}
	}
	
	/// <summary>Play this instance.</summary>
	public void Play()
	{
		// A play-once scene already played, or one with no sequence, is refused unless a loop is
		// running; the loop restart from NextEvent passes through here with canLoop still true.
		if(OnlyPlayOnce && HasPlayed || sceneEnumerator == null)
		{
			if(!canLoop)
			{
				return;
			}
		}
		
		if(OnlyPlayOnce)
		{
			HasPlayed = true;
		}
			
		isPlaying = true;
		
		canLoop = DoLoop;
		
		sceneEnumerator.Reset();
		sceneTimer = 0f;
		sequenceFinished = false;
		NextEvent();
	}
	
	/// <summary>Update this CutScene.</summary>
	public void update()
	{
		if(!isPlaying)
		{
			return;
		}
		
		if(sequenceFinished)
		{
			if(CanExit)
			{
				ExitSequence();
			}
			return;
		}
		
		sceneTimer += Time.deltaTime;

		// Several clips due in one long frame all fire in order, e.g. clips at 1.0 and 1.2 both
		// fire when the timer jumps from 0.9 to 1.3. The -1 timer set at the end stops the loop
		// while clip times are not negative.
		while (sceneTimer >= currentClip.ClipTime)
		{
			currentClip.activateClip();
			
			NextEvent();
		}
	}
	
	/// <summary>
	/// If the sequence has ended and neither looping nor exit applies, update keeps returning early
	/// until ExitSequence is called.
	/// </summary>
	private void NextEvent()
	{
		if (sceneEnumerator.MoveNext())
		{
			currentClip = sceneEnumerator.Current as Clip;
		}
		else
		{
			sequenceFinished = true;
			sceneTimer = -1f;//avoid unexpected behavior
			if(canLoop)
			{
				Play();
				return;
			}
			
			if(CanExit)
			{
				ExitSequence();
			}
		}
	}
	
	/// <summary>
	/// Rewinds the main sequence and stops playback, then fires every onExit clip at once
	/// regardless of their times. The exit list is rewound so it can run again.
	/// </summary>
	public void ExitSequence()
	{
		canLoop = false;
		sceneEnumerator.Reset();
		sceneTimer = -1f;//avoid unexpected behavior
		sequenceFinished = false;
		
		isPlaying = false;
		if (exitSceneEnumerator != null)
		{
			while (exitSceneEnumerator.MoveNext())
			{
				currentClip = exitSceneEnumerator.Current as Clip;
						
				currentClip.activateClip();
			}
			
			exitSceneEnumerator.Reset();
		}
	}
	
	public void SkipSequence()
	{
		
		canLoop = false;
		
		// call just the mandatory clips until
		// the end of the sequence is reached
		while (!sequenceFinished && isPlaying)
		{
			// Starts from the clip already loaded but not yet fired. With canLoop cleared,
			// NextEvent ends the loop by setting sequenceFinished, or by clearing isPlaying
			// through ExitSequence when exit is allowed.
			currentClip = sceneEnumerator.Current as Clip;

			if (currentClip.ClipIsMandatory)
			{
				currentClip.activateClip();
			}
			
			NextEvent();
		}
		
		if(skipSceneEnumerator!=null)
		{
			
			while(skipSceneEnumerator.MoveNext())
			{
				currentClip = skipSceneEnumerator.Current as Clip;
		
				currentClip.activateClip();
			}
			
			skipSceneEnumerator.Reset();
		}
		isPlaying = false;
	}
}
