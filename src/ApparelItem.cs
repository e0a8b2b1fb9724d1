/*
 * Clothing or face part that finds its mesh and material from asset paths and can round-trip
 * through a small XML string. An item built from the tree calls setup once its child data exists.
 * setup builds paths from the body part index and the mesh and material children, fetches the
 * assets through FacadeManager and reapplies the stored colour. An item rebuilt from text goes
 * through load instead, which reads back the paths that saveString wrote. Properties bind lazily
 * to named child tree items, and getCopy clones by saving and reloading.
 */
using DeepThought;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using System.Xml;
using System.Xml.Serialization;

using UnityEngine;
public class ApparelItem : TreeItem
{
	/// <summary>
	/// bodyParts, bodyPartLocation and meshNames are all indexed by BodyPartID: 0 hair, 1 top, 2
	/// bottom, 3 shoes, 4 face.
	/// </summary>
	private string[] bodyParts = new string[]{ "Hair", "Top", "Bottom", "Shoes", "Face" };
	private string[] bodyPartLocation = new string[]{ "hairs", "tops", "bottoms", "shoes", "faces" };
	private string[] meshNamesHair = new string[]{ "H_Loose_curl", "H_Shoulder_Straight", "H_Tight_Curl", "H_Ponytail", "H_Shoulder_Wave", "H_Shoulder_Straight", "H_Moms_Hair", "H_Dad_Hair", "H_Bowl_Cut", "H_Braids", "H_Donkeytail", "H_Hermoine", "H_Wavy_Hair", "H_Washed" };
	private string[] meshNamesTop = new string[]{ "T_Body", "T_BodySparkle" };
	private string[] meshNamesBottom = new string[]{ "L_Layered_Miniskirt", "L_Pedal_pushers", "L_Pleated_skirt", "L_Riding_Leggings", "L_Moms_Skirt", "L_Jeans", "L_Shorts", "L_JeansSparkle", "L_Pleated_skirtSparkle" };
	private string[] meshNamesShoes = new string[]{ "S_Boots", "S_Shoes" };
	private string[] meshNamesHead = new string[]{ "Head" };
	/// <summary>
	/// One name array per body part, filled in BodyPartID order by both constructors and read by
	/// MeshName.
	/// </summary>
	private List<string[]> meshNames;
	public string location = "prototypes.apparelItems.";
	public string meshLocation = string.Empty;
	public string materialLocation = string.Empty;
	public GameObject mesh;
	public Material material;
	private TreeItem moneyValue;
	private TreeItem bodyPartID;
	private TreeItem isLocked;
	private TreeItem isVisible;
	private TreeItem isOwned;
	private TreeItem unlockCode;
	private TreeItem color;
	private TreeItem isNotInStandalone;
	private TreeItem salonMiniGame;
	/// <summary>
	/// -1 marks an item with no mesh and is saved and restored unchanged.
	/// </summary>
	private int meshID = -1;
	public ApparelItem()
	{
		meshNames = new List<string[]>();
		meshNames.Add(meshNamesHair);
		meshNames.Add(meshNamesTop);
		meshNames.Add(meshNamesBottom);
		meshNames.Add(meshNamesShoes);
		meshNames.Add(meshNamesHead);
	}
	public ApparelItem(string loadString)
	{
		meshNames = new List<string[]>();
		meshNames.Add(meshNamesHair);
		meshNames.Add(meshNamesTop);
		meshNames.Add(meshNamesBottom);
		meshNames.Add(meshNamesShoes);
		meshNames.Add(meshNamesHead);
		// meshNames is filled before load, so MeshName works on the loaded item.
		load(loadString);
	}
	public virtual void setup()
	{
		// Runs the TreeItem init before any child lookup below.
		base.init();
		
		// Example: BodyPartID 2 with mesh 4 gives prototypes.apparelItems.bottoms.meshBottom4; a
		// BodyPartID outside 0 to 4 throws here.
		string fullName = location + bodyPartLocation[this.BodyPartID];
		string bodyPartString = bodyParts[this.BodyPartID];
		if (base.getItem("mesh") != null) {
			meshID = base.getItem("mesh").Value.Int;
			meshLocation = fullName + ".mesh" + bodyPartString + this.meshID;
			// A missing asset leaves mesh as it was.
			TreeItem meshItem = FacadeManager.Instance.getItem(meshLocation);
			if (meshItem != null) {
				mesh = meshItem.Value.GetValue<GameObject>();
			}
		} else {
			meshID = -1;
		}
		
		
		// Cleared first, so an item with no material, or a face_ item, saves an empty matl and
		// load then skips the material.
		this.materialLocation = string.Empty;
		if (base.getItem("material") != null && base.getId().StartsWith("face_") == false) {
			this.materialLocation = fullName + ".mat" + bodyPartString + this.getItem("material").Value.String;
			if (FacadeManager.Instance.getItem(this.materialLocation) != null) {
				// Copying the material gives this item its own instance, so the colour changes
				// below don't touch the shared asset.
				this.material = new Material(FacadeManager.Instance.getItem(this.materialLocation).Value.Material);
			}
		}
		
		// This may be null; the Color getter then creates the child.
		this.color = base.getItem("color");
		
		// Pushes the stored colour onto the freshly fetched material and mesh.
		this.setClothingColor(this.Color);
	}

	/// <summary>
	/// Stores the colour in the tree, then sets the _ClothingColor shader property on whichever of
	/// the item material and the mesh renderer material exist.
	/// </summary>
	public void setClothingColor(Color _color)
	{
		this.Color = _color;
		if (this.material != null) {
				this.material.SetColor("_ClothingColor", this.Color);
		}
		if (this.mesh != null && this.mesh.renderer.material != null) {
				this.mesh.renderer.material.SetColor("_ClothingColor", this.Color);
		}
		
	}

	/// <summary>
	/// Skin colour isn't stored on the item and only sets _SkinColor, so it has to be applied again
	/// after a reload, as AvatarItem.load does through setSkinColor.
	/// </summary>
	public void setSkinColor(Color _color)
	{
		if (this.material != null) {
				this.material.SetColor("_SkinColor", _color);
		}
		if (this.mesh != null && this.mesh.renderer.material != null) {
				this.mesh.renderer.material.SetColor("_SkinColor", _color);
		}
		
	}
	
	/// <summary>
	/// Compares the colours' printed forms, so two colours count as the same whenever
	/// Color.ToString prints them alike, even if their floats differ slightly.
	/// </summary>
	public bool hasSameColor(ApparelItem apparelItem)
	{
		return this.Color.ToString() == apparelItem.Color.ToString();
	}

	public bool IsEqual(ApparelItem apparelItem)
	{
		return this.mesh.name == apparelItem.mesh.name &&
				this.material.name == apparelItem.material.name &&
				this.hasSameColor(apparelItem);
	}

	/// <summary>
	/// Clones through saveString and load, so the copy gets its own material instance; UnlockCode
	/// and SalonMiniGame aren't written, so they aren't carried over.
	/// </summary>
	public ApparelItem getCopy()
	{
		ApparelItem copy = new ApparelItem();
		copy.load(this.saveString());
		return copy;
	}
	

	public string saveString()
	{
		return saveString(string.Empty);
	}
	
	/// <summary>
	/// An empty name gives the root tag apparelItem; AvatarItem passes h, t, b, s or f to nest its
	/// parts.
	/// </summary>
	public string saveString(string _name)
	{
		string name = _name.Length == 0 ? "apparelItem" : _name;
		string saveString = "<" + name + ">";
		saveString += "<v>1</v>";
		saveString += "<id>" + base.getId() + "</id>";
		saveString += "<MV>" + this.MoneyValue + "</MV>";		
		saveString += "<BP>" + this.BodyPartID + "</BP>";		
		saveString += "<meshID>" + this.meshID + "</meshID>";		
		saveString += "<IsL>" + this.IsLocked + "</IsL>";
		saveString += "<IsNIS>" + this.IsNotInStandalone + "</IsNIS>";
		saveString += "<IsV>" + this.IsVisible + "</IsV>";
		saveString += "<IsO>" + this.IsOwned + "</IsO>";
		saveString += "<c>" + FormattableString.Invariant($"{this.Color.r},{this.Color.g},{this.Color.b},{this.Color.a}") + "</c>";
		saveString += "<l>" + this.location + "</l>";
		// Paths are stored relative to location, e.g. prototypes.apparelItems.hairs.meshHair3
		// saves as hairs.meshHair3, and load puts the saved l value back in front.
		saveString += "<ml>" + this.meshLocation.Replace(this.location, string.Empty) + "</ml>";
		saveString += "<matl>" + this.materialLocation.Replace(this.location, string.Empty) + "</matl>";
		saveString += "</" + name + ">";
		return saveString;
	}
	
	/// <summary>
	/// Takes the first node as the item element, as saveString writes it; every child read below
	/// must be present, or its InnerText read throws.
	/// </summary>
	public void load(string loadString)
	{
		XmlDocument xml = new XmlDocument();
		// With no resolver, external entities named in the text are not fetched.
		xml.XmlResolver = null;
		xml.LoadXml(loadString);					
		XmlNode node = xml.FirstChild;						
		
		
		this.id = node["id"].InnerText;
		
		// Set mesh and material from paths
		this.location = node["l"].InnerText;
		// ml is always joined to location, even when empty, while matl stays empty when none was
		// saved.
		this.meshLocation = location + node["ml"].InnerText;
		this.materialLocation = node["matl"].InnerText;
		if (this.materialLocation.Length > 0) {
			this.materialLocation = location + this.materialLocation;
		}
		
		TreeItem meshItem = FacadeManager.Instance.getItem(this.meshLocation);
		if (meshItem != null) {
			this.mesh = meshItem.Value.GetValue<GameObject>();
		}
		
		// The saved ID, -1 for an item with no mesh.
		this.meshID = int.Parse(node["meshID"].InnerText);
		// Only a non-empty path is looked up, and that material asset must then exist at the saved
		// path.
		if (this.materialLocation.Length > 0) {
			this.material = new Material(FacadeManager.Instance.getItem(this.materialLocation).Value.Material);
		}
		// Set the other properties
		this.MoneyValue = int.Parse(node["MV"].InnerText);
		this.BodyPartID = int.Parse(node["BP"].InnerText);
		string[] colorFromValue = node["c"].InnerText.Split(','); 
		// Written and read with the invariant culture, so a comma decimal separator cannot split a part.
		this.Color = new Color(float.Parse(colorFromValue[0], CultureInfo.InvariantCulture), float.Parse(colorFromValue[1], CultureInfo.InvariantCulture), float.Parse(colorFromValue[2], CultureInfo.InvariantCulture), float.Parse(colorFromValue[3], CultureInfo.InvariantCulture));
		
		this.IsNotInStandalone = bool.Parse(node["IsNIS"].InnerText);
		this.IsLocked = bool.Parse(node["IsL"].InnerText);
		this.IsVisible = bool.Parse(node["IsV"].InnerText);
		this.IsOwned = bool.Parse(node["IsO"].InnerText);
	}	
	
	#region Private Methods
	
	/// <summary>
	/// Drops every non-digit by splitting on them and joining the pieces: a12b3 becomes 123.
	/// </summary>
	private string ExtractNumbers(string expr)
	{
		return string.Join(null, System.Text.RegularExpressions.Regex.Split(expr, "[^\\d]"));
	}
	#endregion
	
	#region Properties
	
	/// <summary>
	/// Mesh IDs are 1-based: meshID 1 with BodyPartID 0 gives H_Loose_curl, the first hair name,
	/// and -1 gives an empty name.
	/// </summary>
	public string MeshName {
		get {
			if (this.meshID < 0) {
				return string.Empty;
			}
			if (this.meshNames == null) {
				return string.Empty;
			}
			return this.meshNames[this.BodyPartID][this.meshID - 1];
		}
	}
	
	/// <summary>
	/// This and the properties below cache their child item on first access and create it if
	/// absent, so a read never meets a null child.
	/// </summary>
	public int BodyPartID {
		get {
			if (this.bodyPartID == null) {
				this.bodyPartID = base.getItem("bodyPart", CreationMode.Create);
			}
			return this.bodyPartID.Value.Int;
		}
		set {
			if (this.bodyPartID == null) {
				this.bodyPartID = base.getItem("bodyPart", CreationMode.Create);
			}
			this.bodyPartID.Value.Int = value;
		}
	}
	
	public int MoneyValue {
		get {
			if (this.moneyValue == null) {
				this.moneyValue = base.getItem("money", CreationMode.Create);
			}
			return this.moneyValue.Value.Int;
		}
		set {
			if (this.moneyValue == null) {
				this.moneyValue = base.getItem("money", CreationMode.Create);
			}
			this.moneyValue.Value.Int = value;
		}
	}
	
	public bool IsLocked {
		get {
			if (this.isLocked == null) {
				this.isLocked = base.getItem("isLocked", CreationMode.Create);
			}
			return this.isLocked.Value.Bool;
		}
		set {
			if (this.isLocked == null) {
				this.isLocked = base.getItem("isLocked", CreationMode.Create);
			}
			this.isLocked.Value.Bool = value;
		}
	}
	
	public bool IsNotInStandalone {
		get {
			if (this.isNotInStandalone == null) {
				this.isNotInStandalone = base.getItem("isNotInStandalone", CreationMode.Create);
			}
			return this.isNotInStandalone.Value.Bool;
		}
		set {
			if (this.isNotInStandalone == null) {
				this.isNotInStandalone = base.getItem("isNotInStandalone", CreationMode.Create);
			}
			this.isNotInStandalone.Value.Bool = value;
		}
	}
	
	/// <summary>
	/// Unlike the others, a missing isVisible child is created set to true, so items read as
	/// visible by default; the setter creates it without that default.
	/// </summary>
	public bool IsVisible {
		get {
			if (this.isVisible == null) {
				if (base.getItem("isVisible") == null) {
					this.isVisible = base.getItem("isVisible", CreationMode.Create);
					this.IsVisible = true;
				} else {
					this.isVisible = base.getItem("isVisible");
				}
			}
			return this.isVisible.Value.Bool;
		}
		set {
			if (this.isVisible == null) {
				this.isVisible = base.getItem("isVisible", CreationMode.Create);
			}
			this.isVisible.Value.Bool = value;
		}
	}
	
	public bool IsOwned {
		get {
			if (this.isOwned == null) {
				this.isOwned = base.getItem("isOwned", CreationMode.Create);
			}
			return this.isOwned.Value.Bool;
		}
		set {
			if (this.isOwned == null) {
				this.isOwned = base.getItem("isOwned", CreationMode.Create);
			}
			this.isOwned.Value.Bool = value;
		}
	}
	
	public string UnlockCode {
		get {
			if (this.unlockCode == null) {
				this.unlockCode = base.getItem("unlockCode", CreationMode.Create);
			}
			return this.unlockCode.Value.String;
		}
		set {
			if (this.unlockCode == null) {
				this.unlockCode = base.getItem("unlockCode", CreationMode.Create);
			}
			this.unlockCode.Value.String = value;
		}
	}
	
	/// <summary>
	/// setup rebinds the color field to whatever child it finds, and this getter creates one if
	/// there is none.
	/// </summary>
	public Color Color {
		get {
			if (this.color == null) {
				this.color = base.getItem("color", CreationMode.Create);
			}
			return this.color.Value.Colour;
		}
		set {
			if (this.color == null) {
				this.color = base.getItem("color", CreationMode.Create);
			}
			this.color.Value.Colour = value;
		}
	}
	
	public string SalonMiniGame {
		get {
			if (this.salonMiniGame == null) {
				this.salonMiniGame = base.getItem("salonMiniGame", CreationMode.Create);
			}
			return this.salonMiniGame.Value.String;
		}
		set {
			if (this.salonMiniGame == null) {
				this.salonMiniGame = base.getItem("salonMiniGame", CreationMode.Create);
			}
			this.salonMiniGame.Value.String = value;
		}
	}
	#endregion
}
