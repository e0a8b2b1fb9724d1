/*
 * Holds one timed entry of a cut-scene sequence, read from tree items in init. When activated, it
 * dispatches its named event through the facade manager.
 */
using UnityEngine;
using DeepThought;

/// <summary>Clips are events within a sequence</summary>
public class Clip : TreeItem
{
	private TreeItem clipTimeItem	  	= null;
	private TreeItem clipIsMandatoryItem = null;
	
	private TreeItem clipActionItem 	= null;
	private TreeItem eventNameItem  	= null;

	/// <summary>
	/// A "time" item is required here, since it is read without a null check; a missing "mandatory"
	/// item counts as false.
	/// </summary>
	public float ClipTime { get { return clipTimeItem.Value.Float; } }
	public bool ClipIsMandatory { get { return clipIsMandatoryItem==null?false:clipIsMandatoryItem.Value.Bool; } }
	
	private string EventName {	get { return eventNameItem==null?"NoEvent":eventNameItem.Value.String; } }
	
	
	/// <summary>TreeParsable implementation.</summary>
	public override void init()
	{
		clipTimeItem = getItem("time");			//! required
		clipIsMandatoryItem = getItem("mandatory");
		clipActionItem = getItem("actionType");	//! required
		eventNameItem = getItem("event");
	}
	
	/// <summary>Context polymorphism.</summary>
	public virtual void activateClip()
	{
		// default
		if(clipActionItem == null)
		{
			dispatchEvent();
			return;
		}
		
		
		// Both the "event" action and any unrecognized action type dispatch the event.
		switch(clipActionItem.Value.String)
		{
		case "event":
			dispatchEvent();
			break;
		
		default:
			dispatchEvent();
			break;
		}
	}
	
    /// <summary>Dispatches the event.</summary>
    private void dispatchEvent()
    {
		// A missing or empty event name dispatches nothing.
		if(eventNameItem == null || string.IsNullOrEmpty(eventNameItem.Value.String))
		{
			return;
		}
		
        FacadeManager.Instance.dispatchEvent(EventName);
    }
}
