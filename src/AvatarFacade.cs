/*
 * Keeps avatar templates and colour palettes built from this item's own children. init must run
 * before use: it turns each child except palettes into an AvatarItem keyed by id, puts all but
 * Default and Nina in the random pool, then binds the eye, skin and four body palettes. Friend
 * avatars are handed out as copies, and the last one is kept as the current friend.
 */
using DeepThought;

using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using UnityEngine;
public class AvatarFacade: TreeItem
{
	
	/// <summary>
	/// Fixed order walked by getNextFriendAvatar, with the Random entry at index 5.
	/// </summary>
	private string[] avatarNames = new string[]{ "Stephanie", "Andrea", "Mia", "Emma", "Olivia", "Random" };
	/// <summary>
	/// Random picks come from this pool, in insertion order, and Default and Nina never enter it.
	/// </summary>
	private List<string> avatarKeys = new List<string>();
	public int currentFriendID;
	public ColorPaletteFacade eyePalette;
	public ColorPaletteFacade skinPalette;
	/// <summary>
	/// Indexed by reel ID: 0 hair, 1 top, 2 bottom, 3 shoes, the same order AvatarItem.updatePart
	/// uses.
	/// </summary>
	public List<ColorPaletteFacade> bodyPalettes;
	private AvatarItem currentFriend;
	private Dictionary<string, AvatarItem> avatarItems = new Dictionary<string, AvatarItem>();
	
	public AvatarFacade()
	{
	}
	
	public override  void init()
	{
		base.init();
		this.parseAvatars();
		
		this.eyePalette = (ColorPaletteFacade)base.getItem("palettes.eyePalette");
		this.skinPalette = (ColorPaletteFacade)base.getItem("palettes.skinPalette");
		
		this.bodyPalettes = new List<ColorPaletteFacade>();
		this.bodyPalettes.Add((ColorPaletteFacade)base.getItem("palettes.hairPalette"));
		this.bodyPalettes.Add((ColorPaletteFacade)base.getItem("palettes.topPalette"));
		this.bodyPalettes.Add((ColorPaletteFacade)base.getItem("palettes.bottomPalette"));
		this.bodyPalettes.Add((ColorPaletteFacade)base.getItem("palettes.shoesPalette"));
	}
	
	private void parseAvatars()
	{
		foreach (TreeItem avatarTreeItem in this.items) {
			this.addAvatarItem(avatarTreeItem);
		}
	}

	/// <summary>
	/// A repeated id replaces the stored AvatarItem.
	/// </summary>
	private void addAvatarItem(TreeItem avatarTreeItem)
	{
		string itemID = avatarTreeItem.getId();
		if (itemID == "palettes") {
			return;
		}
		Debug.Log("Adding Avatar Item: " + itemID);
		if (this.avatarItems.ContainsKey(itemID)) {
			this.avatarItems[itemID] = new AvatarItem(avatarTreeItem);
		} else {
			this.avatarItems.Add(itemID, new AvatarItem(avatarTreeItem));
		}
		if (itemID != "Default" && itemID != "Nina") {
			this.avatarKeys.Add(itemID);
		}
	}

	/// <summary>
	/// Keyed by avatarName rather than tree id; a name already in the random pool isn't added
	/// twice.
	/// </summary>
	public void addAvatar(AvatarItem newItem)
	{
		Debug.Log("Adding Avatar Item: " + newItem.avatarName);
		if (this.avatarItems.ContainsKey(newItem.avatarName)) {
			this.avatarItems[newItem.avatarName] = newItem;
		} else {
			this.avatarItems.Add(newItem.avatarName, newItem);
		}
		if (newItem.avatarName != "Default" && newItem.avatarName != "Nina" && !this.avatarKeys.Contains(newItem.avatarName)) {
			this.avatarKeys.Add(newItem.avatarName);
		}
	}
	
	public AvatarItem getFriendAvatar()
	{
		return this.currentFriend;
	}
	
	public string getRandomAvatarName()
	{
		int randomAvatarID = UnityEngine.Random.Range(0, this.avatarKeys.Count);
		return this.avatarKeys[randomAvatarID];
	}
	
	public AvatarItem getRandomAvatar()
	{
		this.currentFriend = this[getRandomAvatarName()].getCopy();
		// isRealFriend isn't in the save string, so it is set on the copy here: true when the name
		// sits at index 5 or later in avatarKeys, past the first five keys added.
		currentFriend.isRealFriend = this.avatarKeys.IndexOf(currentFriend.avatarName) >= 5;
		return this.currentFriend;
	}

	public AvatarItem getNextFriendAvatar()
	{
		// Trace: from 0, calls return copies of Stephanie, Andrea, Mia, Emma and Olivia, then the
		// counter stays at 5, so every later call returns a random avatar.
		string currentFriendName = this.avatarNames[this.currentFriendID];
		if (this.currentFriendID < 5) {
			this.currentFriendID++;
		}
		if (currentFriendName != "Random") {
			this.currentFriend = this[currentFriendName].getCopy();
			return this.currentFriend;
		}
		return this.getRandomAvatar();
	}

	public Color getRandomColourForBodyPart(int reelID)
	{
		// reelID must be 0 to 3, since the face has no body palette.
		return this.bodyPalettes[reelID].getRandomColor();		
	}
	
	public AvatarItem this[string avatarName] 
	{
		get	{
			// An unknown name gives null.
			return this.avatarItems.ContainsKey(avatarName) ? this.avatarItems[avatarName] : null;
		}
	}
}
