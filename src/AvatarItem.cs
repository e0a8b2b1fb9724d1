/*
 * Avatar made of five apparel parts plus three face materials and colours, with one skin colour
 * applied across all of them. It is built either from a tree item, which fetches assets and makes
 * materials, or from XML through load, which getCopy feeds from saveString. The face materials sit
 * on the Face mesh renderer when there is one and otherwise in a private array. Every colour
 * change writes the _ClothingColor and _SkinColor shader properties. Part changes end by
 * rebuilding apparelItems in Hair, Top, Bottom, Shoes, Face order.
 */
using DeepThought;

using System;
using System.Collections.Generic;
using System.Globalization;

using System.Xml;
using System.Xml.Serialization;

using UnityEngine;
public class AvatarItem: TreeItem
{
	
	public string location = "prototypes.apparelItems.";
	/// <summary>
	/// Index 0 to 4 is Hair, Top, Bottom, Shoes, Face, as updateItemLists builds it.
	/// </summary>
	public List<ApparelItem> apparelItems;
	public ApparelItem Hair;
	public ApparelItem Face;
	public ApparelItem Top;
	public ApparelItem Bottom;
	public ApparelItem Shoes;
	/// <summary>
	/// This order fixes the indices in faceColors and faceMaterials: 0 eyes, 1 cheek, 2 mouth.
	/// </summary>
	private string[] faceParts = new string[]{ "eyes", "cheek", "mouth" };
	public bool isRealFriend;
	public string avatarName = "undefined";
	public Color skinColor;
	public string avatarImage = string.Empty;
	public List<Color> faceColors;
	public List<Material> faceMaterials;
	/// <summary>
	/// Holds the three face materials when Face has no mesh to carry them.
	/// </summary>
	private Material[] faceMeshMaterials;
	public string hairAccessoryName = string.Empty;
	
	/// <summary>
	/// Empty avatar for load to fill.
	/// </summary>
	public AvatarItem()
	{
		this.apparelItems = new List<ApparelItem>();
		this.faceColors = new List<Color>();
		this.faceMaterials = new List<Material>();
	}
	
	public AvatarItem(TreeItem avatarTreeItem)
	{
		this.faceColors = new List<Color>();
		this.faceMaterials = new List<Material>();
		
		this.avatarName = avatarTreeItem.getId();
		// The tree item needs skin, hair, top, bottom, shoes and face children, plus three face_
		// children that each have a material.
		this.skinColor = avatarTreeItem.getItem("skin").Value.Colour;
		
		this.Hair = (ApparelItem)avatarTreeItem.getItem("hair");
		this.Top = (ApparelItem)avatarTreeItem.getItem("top");
		this.Bottom = (ApparelItem)avatarTreeItem.getItem("bottom");
		this.Shoes = (ApparelItem)avatarTreeItem.getItem("shoes");
		this.Face = (ApparelItem)avatarTreeItem.getItem("face");
		
		this.updateItemLists();
		// Each part finds its own mesh and material.
		foreach (ApparelItem apparelItem in this.apparelItems) {
			apparelItem.setup();
		}
		
		if (this.Face.mesh != null) {
			this.Face.mesh.renderer.materials = new Material[3];
		} else {
			this.faceMeshMaterials = new Material[3];
		}
		
		for (int faceID = 0; faceID < this.faceParts.Length; faceID++) {
			string faceItemName = this.faceParts[faceID];
			TreeItem avatarFaceItem = avatarTreeItem.getItem("face_" + faceItemName);
			
			string partName = faceItemName;
			if (faceItemName == "eyes") {
				partName = "Eyes";
			}
			// Example: eyes with material 2 gives prototypes.apparelItems.faces.matFace_Eyes2;
			// only eyes is capitalised, so cheek gives matFace_cheek.
			string materialLocation = location + "faces.matFace_" + partName + (avatarFaceItem.getItem("material").Value.String);
			
			// Each face material is copied and switched to the Custom/FriendsShader shader, which
			// is found by name.
			Material faceMaterial = new Material(FacadeManager.Instance.getItem(materialLocation).Value.Material);
			faceMaterial.shader = Shader.Find("Custom/FriendsShader");
			this.faceMaterials.Add(faceMaterial);
			
			if (this.Face.mesh != null) {
				this.Face.mesh.renderer.materials[faceID] = faceMaterial;
			} else {
				this.faceMeshMaterials[faceID] = faceMaterial;
			}
			if (avatarFaceItem.getItem("color") != null) {
				this.faceColors.Add(avatarFaceItem.getItem("color").Value.Colour);
			} else {
				// Blue is used when a face part has no color child.
				this.faceColors.Add(Color.blue);
			}
		}
		
		// Renderer.materials returns a copy of the array, so the three materials are assigned here
		// as one new array.
		if (this.Face.mesh != null) {
			this.Face.mesh.renderer.materials = new Material[] { this.faceMaterials[0], this.faceMaterials[1], this.faceMaterials[2] };
		} else {
			this.faceMeshMaterials = new Material[] { this.faceMaterials[0], this.faceMaterials[1], this.faceMaterials[2] };
		}
		
		if (avatarTreeItem.getItem("accessory") != null) {
			this.hairAccessoryName = avatarTreeItem.getItem("accessory").Value.String;
		}
		this.setSkinColor(this.skinColor);
	}
	
	/// <summary>
	/// Index 0 is eyes, per faceParts.
	/// </summary>
	public void setEyeColor(Color _color)
	{
		this.faceColors[0] = _color;
		
		this.updateFaceColors();

		if (this.Face.mesh != null) {
		this.Face.mesh.renderer.materials[0].SetColor("_ClothingColor", _color);
		} else {
			this.faceMeshMaterials[0].SetColor("_ClothingColor", _color);
		}
	}
	
	/// <summary>
	/// Index 2 is the mouth, and updateFaceColors carries the colour to the material.
	/// </summary>
	public void setLipColor(Color _color)
	{
				this.faceColors[2] = _color;
		this.updateFaceColors();
	}
	
	/// <summary>
	/// Expects three face materials in whichever store is in use, one for each face colour.
	/// </summary>
	public void updateFaceColors()
	{
				for (int i = 0; i < this.faceColors.Count; i++) {
					if (this.Face.mesh == null) {
						this.faceMeshMaterials[i].SetColor("_ClothingColor", faceColors[i]);
						this.faceMeshMaterials[i].SetColor("_SkinColor", this.skinColor);
					} else {
						this.Face.mesh.renderer.materials[i].SetColor("_ClothingColor", faceColors[i]);
						this.Face.mesh.renderer.materials[i].SetColor("_SkinColor", this.skinColor);
					}
				}
	}
	
	/// <summary>
	/// Rebuilds the list from the part fields; call it after replacing any part.
	/// </summary>
	public void updateItemLists()
	{
		this.apparelItems = new List<ApparelItem>();
		
		this.apparelItems.Add(this.Hair);
		this.apparelItems.Add(this.Top);
		this.apparelItems.Add(this.Bottom);
		this.apparelItems.Add(this.Shoes);
		this.apparelItems.Add(this.Face);
	}
	
	/// <summary>
	/// Reverse of updateItemLists, for callers that edit the list directly.
	/// </summary>
	public void updatePartsWithItems()
	{
		this.Hair = this.apparelItems[0];
		this.Top = this.apparelItems[1];
		this.Bottom = this.apparelItems[2];
		this.Shoes = this.apparelItems[3];
		this.Face = this.apparelItems[4];
	}

	/// <summary>
	/// Skin colour goes to every part's materials, then to every face material, then
	/// updateFaceColors writes it again together with each face colour.
	/// </summary>
	public void setSkinColor(Color _color)
	{
		this.skinColor = _color;
		foreach (ApparelItem apparelItem in this.apparelItems) {
			apparelItem.setSkinColor(this.skinColor);
		}
		foreach (Material faceMaterial in this.faceMaterials) {
				faceMaterial.SetColor("_SkinColor", this.skinColor);
		}
		this.updateFaceColors();
	}
	
	/// <summary>
	/// Reel IDs follow apparelItems order. Reels 0 to 3 store copies, and any other ID changes
	/// nothing before the list rebuild.
	/// </summary>
	public void updatePart(int reelID, ApparelItem apparelItem)
	{
		switch (reelID) {
		case 0:
				this.Hair = apparelItem.getCopy();
			break;
		case 1:
				this.Top = apparelItem.getCopy();
			break;
		case 2:
				this.Bottom = apparelItem.getCopy();
			break;
		case 3:
				this.Shoes = apparelItem.getCopy();
			break;
		case 4:
			// Without a face mesh the item itself is taken, not a copy; with one, its first three
			// renderer materials replace the current face materials and the Face part stays.
			if (this.Face.mesh == null) {
				this.Face = apparelItem;
			} else {
				Material[] newFaceMaterials = apparelItem.mesh.renderer.materials;
				this.Face.mesh.renderer.materials = new Material[] { newFaceMaterials[0], newFaceMaterials[1], newFaceMaterials[2] };
				this.faceMaterials = new List<Material> { newFaceMaterials[0], newFaceMaterials[1], newFaceMaterials[2] };
			}
			break;
		}
		this.updateItemLists();
	}

	/// <summary>
	/// Round-trips through saveString and load; isRealFriend and avatarImage aren't saved, so the
	/// copy keeps their defaults.
	/// </summary>
	public AvatarItem getCopy()
	{
		AvatarItem copy = new AvatarItem();
		copy.load(this.saveString());
		return copy;
	}
	

	public string saveString()
	{
		string saveString = "<avatar>";
		
		saveString += xmlNode("v", "1");
		saveString += xmlNode("id", base.getId());
		saveString += xmlNode("name", this.avatarName);
		saveString += xmlNode("sc", col(this.skinColor));
		
		saveString += xmlNode("fc0", col(this.faceColors[0]));
		saveString += xmlNode("fc1", col(this.faceColors[1]));
		saveString += xmlNode("fc2", col(this.faceColors[2]));
		
		// Material names are saved, and load finds each asset under faces.mat plus that name.
		saveString += xmlNode("fm0", this.faceMaterials[0].name);
		saveString += xmlNode("fm1", this.faceMaterials[1].name);
		saveString += xmlNode("fm2", this.faceMaterials[2].name);
		
		// Each part nests as its own element, which load passes back to the ApparelItem
		// constructor through OuterXml.
		saveString += this.Hair.saveString("h");
		saveString += this.Top.saveString("t");
		saveString += this.Bottom.saveString("b");
		saveString += this.Shoes.saveString("s");
		saveString += this.Face.saveString("f");
		saveString += xmlNode("ha", this.hairAccessoryName);
		
		saveString += "</avatar>";
		
		return saveString;
	}
	
	public void load(string loadString)
	{
		// An empty string leaves the object unchanged apart from the log line.
		if (loadString.Length == 0) {
			Debug.Log("****  COULDN'T LOAD AVATARITEM - loadString was empty");
			return;
		}
		
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		xml.LoadXml(loadString);					
		XmlNode node = xml.FirstChild;						
	
		this.id = node["id"].InnerText;
		this.avatarName = node["name"].InnerText;
		this.skinColor = this.col(node["sc"].InnerText);
		
		this.Hair = new ApparelItem(node["h"].OuterXml);
		this.Top = new ApparelItem(node["t"].OuterXml);
		this.Bottom = new ApparelItem(node["b"].OuterXml);
		this.Shoes = new ApparelItem(node["s"].OuterXml);
		this.Face = new ApparelItem(node["f"].OuterXml);

		this.updateItemLists();
		
		// ha is optional, and without it there is no hair accessory.
		if (node["ha"] == null) {
			this.hairAccessoryName = string.Empty;
		} else {
			this.hairAccessoryName = node["ha"].InnerText;
		}
		
		this.faceColors = new List<Color>();
		this.faceColors.Add(this.col(node["fc0"].InnerText));
		this.faceColors.Add(this.col(node["fc1"].InnerText));
		this.faceColors.Add(this.col(node["fc2"].InnerText));
		
		this.faceMaterials = new List<Material>();
		if (this.Face.mesh != null) {
			this.Face.mesh.renderer.materials = new Material[3];
		} else {
			this.faceMeshMaterials = new Material[3];
		}
		for (int i = 0; i < 3; i++) {

			string matName = node["fm" + i].InnerText;
			TreeItem matItem = FacadeManager.Instance.getItem(this.location + "faces.mat" + matName);
			
			Material faceMaterial = new Material(matItem.Value.Material);
			faceMaterial.shader = Shader.Find("Custom/FriendsShader");
			this.faceMaterials.Add(faceMaterial);
			if (this.Face.mesh != null) {
				this.Face.mesh.renderer.materials[i] = faceMaterial;
			} else {
				this.faceMeshMaterials[i] = faceMaterial;
			}

		}
		if (this.Face.mesh != null) {
			this.Face.mesh.renderer.materials = new Material[] { this.faceMaterials[0], this.faceMaterials[1], this.faceMaterials[2] };
		} else {
			this.faceMeshMaterials = new Material[] { this.faceMaterials[0], this.faceMaterials[1], this.faceMaterials[2] };
		}
		
		// Reapplies skin and face colours to the rebuilt parts and materials.
		this.setSkinColor(this.skinColor);
	}
	
	/// <summary>
	/// Example: mouthID 3 loads faces.matFace_mouth3. The eyes and cheek materials stay, and the
	/// mouth material is replaced in faceMaterials, in faceMeshMaterials and, when there is a face
	/// mesh, on its renderer.
	/// </summary>
	public void setFaceMouth(int mouthID)
	{
		TreeItem matItem = FacadeManager.Instance.getItem(this.location + "faces.matFace_mouth" + mouthID);
		
		Material faceMaterial = new Material(matItem.Value.Material);
		faceMaterial.shader = Shader.Find("Custom/FriendsShader");
		
		this.faceMeshMaterials = new Material[3] { this.faceMaterials[0], this.faceMaterials[1], faceMaterial };
		
		this.faceMaterials = new List<Material>(this.faceMeshMaterials);
		if (this.Face.mesh != null) {
			this.Face.mesh.renderer.materials = new Material[] { this.faceMaterials[0], this.faceMaterials[1], faceMaterial };
		}
		this.setSkinColor(this.skinColor);
	}
	
	private	string xmlNode(string node, string val)
	{
		return "<" + node + ">" + val + "</" + node + ">";
	}
	
	/// <summary>
	/// Invariant text such as 1,0.5,0,1, which col(string) parses back.
	/// </summary>
	private	string col(Color _col)
	{
		return FormattableString.Invariant($"{_col.r},{_col.g},{_col.b},{_col.a}");
	}
	
	/// <summary>
	/// Needs four comma-separated parts, and fewer throw.
	/// </summary>
	private	Color col(string _col)
	{
		string[] colorFromString = _col.Split(',');
		return new Color(float.Parse(colorFromString[0], CultureInfo.InvariantCulture), float.Parse(colorFromString[1], CultureInfo.InvariantCulture), float.Parse(colorFromString[2], CultureInfo.InvariantCulture), float.Parse(colorFromString[3], CultureInfo.InvariantCulture));
	}
}
