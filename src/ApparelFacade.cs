/*
 * Groups apparel items from the tree into one array per child group and hands out copies, either
 * at random or by mesh name. init must run first: it calls setup on every item, builds the group
 * arrays, and sorts group 0 into cut, brush and blowdry hair lists by each item's SalonMiniGame
 * value. The getters return copies, so callers can recolour the results without touching the
 * stored items.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class ApparelFacade : TreeItem {
	
	public List<ApparelItem[]> apparelItems					= null;
	public List<ApparelItem> hairItems_cut					= null;
	public List<ApparelItem> hairItems_brush				= null;
	public List<ApparelItem> hairItems_blowdry				= null;
	
	public override void init ()
	{
		base.init ();
		
		apparelItems = new List<ApparelItem[]> ();
		
		foreach (TreeItem tItem in items) {
			List<ApparelItem> subApparelList = new List<ApparelItem> ();
			foreach (ApparelItem aItem in tItem.items) {
				aItem.setup();
				subApparelList.Add(aItem);
			}
			apparelItems.Add(subApparelList.ToArray());
		}
		
		hairItems_cut		 	= new List<ApparelItem>();
		hairItems_brush			= new List<ApparelItem>();
		hairItems_blowdry		= new List<ApparelItem>();
		
		// Only group 0 is sorted into hair lists; items with any other SalonMiniGame value go into
		// none of the three.
		foreach (ApparelItem item in apparelItems[0]) {
			if      (item.SalonMiniGame == "cut") {
				hairItems_cut.Add(item);
			} else if (item.SalonMiniGame == "brush") {
				hairItems_brush.Add(item);
			} else if (item.SalonMiniGame == "blowdry") {
				hairItems_blowdry.Add(item);
			}
		}
	}
	
	public ApparelItem getRandomItem(int reelID) {
		int numItems			= apparelItems[reelID].Length;
		return apparelItems[reelID][UnityEngine.Random.Range(0, numItems)].getCopy();
	}
	
	public ApparelItem getRandomHairItem(string mode) {
		// Any mode other than brush or blowdry falls back to the cut list.
		List<ApparelItem> modeArray = hairItems_cut;
		
		if 		(mode == "brush") 		modeArray = hairItems_brush;
		else if (mode == "blowdry") 	modeArray = hairItems_blowdry;
	
		int numItems			= modeArray.Count;
		return modeArray[UnityEngine.Random.Range(0, numItems)].getCopy();
	}
	
	public ApparelItem getHairItem(string meshName, Color color) {
		foreach (ApparelItem item in apparelItems[0]) {
			if(item.MeshName == meshName) {
				ApparelItem aItem = item.getCopy();
				aItem.setClothingColor(color);
				return aItem;
			}
		}
		// Null when no group 0 item has that mesh name; the first match wins.
		return null;
	}
}
