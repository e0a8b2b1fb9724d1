/*
 * Checks that avatar parts and whole avatars survive a copy through their save strings, and that
 * copies own their materials and colours. It also checks that colours read back under a comma
 * decimal culture, and that the help flags save each used hint once. The fixtures are XML merged
 * into the tree by Unit.Reset: a material table, a hair's fields, and an avatar built from parts
 * with bodyPart 0 to 4.
 */
using System.Globalization;
using System.Linq;
using DeepThought;
using UnityEngine;
using Xunit;

public class SaveStringTests
{
	/// <summary>
	/// Maps material keys to material names under the apparel prototypes. The items refer to these
	/// entries by number.
	/// </summary>
	const string Materials = "<prototypes><apparelItems>" +
		"<hairs><matHair2>Hair2</matHair2></hairs><tops><matTop1>Top1</matTop1></tops>" +
		"<faces><matFace_Eyes1>Face_Eyes1</matFace_Eyes1><matFace_cheek1>Face_cheek1</matFace_cheek1><matFace_mouth1>Face_mouth1</matFace_mouth1><matFace_mouth2>Face_mouth2</matFace_mouth2></faces>" +
		"</apparelItems></prototypes>";

	/// <summary>
	/// The fields of a locked hair with mesh 3, material 2, money 40 and a colour.
	/// </summary>
	const string Hair = "<bodyPart>0</bodyPart><mesh>3</mesh><material>2</material><money>40</money><isLocked>true</isLocked><color>0.5,0.25,0.75,1</color>";

	const string Nina = "<Nina><skin>1,0.8,0.7,1</skin>" +
		"<hair type=\"ApparelItem\">" + Hair + "</hair>" +
		"<top type=\"ApparelItem\"><bodyPart>1</bodyPart><mesh>1</mesh><material>1</material></top>" +
		"<bottom type=\"ApparelItem\"><bodyPart>2</bodyPart><mesh>1</mesh></bottom>" +
		"<shoes type=\"ApparelItem\"><bodyPart>3</bodyPart><mesh>2</mesh></shoes>" +
		"<face type=\"ApparelItem\"><bodyPart>4</bodyPart><mesh>1</mesh></face>" +
		"<face_eyes><material>1</material><color>0.1,0.2,0.3,1</color></face_eyes>" +
		"<face_cheek><material>1</material></face_cheek><face_mouth><material>2</material></face_mouth>" +
		"<accessory>Bow</accessory></Nina>";

	[Fact]
	public void ApparelItemCopiesThroughItsSaveString()
	{
		Unit.Reset("<data>" + Materials + "<hair3 type=\"ApparelItem\">" + Hair + "</hair3><plain type=\"ApparelItem\"><bodyPart>2</bodyPart></plain></data>");
		ApparelItem item = (ApparelItem)Unit.Item("hair3");
		item.setup();
		// Traced from Hair: money 40 becomes MV and bodyPart becomes BP. Mesh 3 gives both meshID
		// and the key hairs.meshHair3, and material 2 gives the key hairs.matHair2. The lower-case
		// true is written back as True.
		Assert.Equal("<h><v>1</v><id>hair3</id><MV>40</MV><BP>0</BP><meshID>3</meshID><IsL>True</IsL><IsNIS>False</IsNIS>" +
			"<IsV>True</IsV><IsO>False</IsO><c>0.5,0.25,0.75,1</c><l>prototypes.apparelItems.</l>" +
			"<ml>hairs.meshHair3</ml><matl>hairs.matHair2</matl></h>", item.saveString("h"));

		ApparelItem copy = item.getCopy();
		Assert.Equal(item.saveString(), copy.saveString());
		Assert.Equal("H_Tight_Curl", copy.MeshName);
		Assert.Equal("Hair2", copy.material.name);
		// The copy gets its own material, so recolouring the copy leaves the original's colour,
		// the original's material and the white prototype material unchanged.
		Assert.NotSame(item.material, copy.material);
		copy.setClothingColor(Color.red);
		Assert.Equal(new Color(0.5f, 0.25f, 0.75f, 1f), item.Color);
		Assert.Equal(new Color(0.5f, 0.25f, 0.75f, 1f), item.material.GetColor("_ClothingColor"));
		Assert.Equal(Color.white, Unit.Item("prototypes.apparelItems.hairs.matHair2").Value.Material.GetColor("_ClothingColor"));

		// An item with no mesh keeps its -1.
		ApparelItem plain = (ApparelItem)Unit.Item("plain");
		plain.setup();
		Assert.Equal(plain.saveString(), plain.getCopy().saveString());
		// An item with no mesh gives an empty mesh name.
		Assert.Equal(string.Empty, plain.getCopy().MeshName);
	}

	[Fact]
	public void AvatarItemCopiesThroughItsSaveString()
	{
		Unit.Reset("<data>" + Materials + Nina + "</data>");
		AvatarItem nina = new AvatarItem(Unit.Item("Nina"));
		AvatarItem copy = nina.getCopy();

		Assert.Equal(nina.saveString(), copy.saveString());
		Assert.Equal("Nina", copy.avatarName);
		Assert.Equal("Bow", copy.hairAccessoryName);
		Assert.Equal(new Color(1f, 0.8f, 0.7f, 1f), copy.skinColor);
		// Only the eyes have a colour in the data, so the cheek and mouth fall back to blue.
		Assert.Equal(new[] { new Color(0.1f, 0.2f, 0.3f, 1f), Color.blue, Color.blue }, copy.faceColors);
		// The face materials come from the face_ entries; mouth material 2 picks Face_mouth2.
		Assert.Equal(new[] { "Face_Eyes1", "Face_cheek1", "Face_mouth2" }, copy.faceMaterials.Select(m => m.name));
		// The mouth material carries the skin colour.
		Assert.Equal(new Color(1f, 0.8f, 0.7f, 1f), copy.faceMaterials[2].GetColor("_SkinColor"));
		Assert.NotSame(nina.Hair, copy.Hair);
		Assert.Equal("H_Tight_Curl", copy.Hair.MeshName);

		// Changing the copy's lips leaves the original's third face colour at blue.
		copy.setLipColor(Color.red);
		Assert.Equal(Color.blue, nina.faceColors[2]);
	}

	static GameObject FaceMesh(string name, string mouth)
	{
		GameObject face = new GameObject(name);
		// Three materials in eyes, cheek, mouth order, with the mouth chosen by the caller.
		face.AddComponent<MeshRenderer>().materials = new[] { "Face_Eyes1", "Face_cheek1", mouth }.Select(n => new Material(Shader.Find("Diffuse")) { name = n }).ToArray();
		return face;
	}

	[Fact]
	public void AFaceChangeOnAFaceMeshIsKeptInCopies()
	{
		Unit.Reset("<data>" + Materials + Nina + "</data>");
		FacadeManager.Instance.XMLData.addXMLFromString("<data><prototypes><apparelItems><faces><meshFace1>FaceMesh1</meshFace1></faces></apparelItems></prototypes></data>");
		// The face mesh registered for the data holds mouth 2.
		Resources.Register("FaceMesh1", FaceMesh("FaceMesh1", "Face_mouth2"));
		AvatarItem nina = new AvatarItem(Unit.Item("Nina"));

		// Part 4 is the face, as in the avatar's face element. The new mesh carries mouth 1, and
		// the copy keeps it rather than mouth 2 from the data.
		nina.updatePart(4, new ApparelItem { mesh = FaceMesh("FaceMesh2", "Face_mouth1") });
		Assert.Equal(new[] { "Face_Eyes1", "Face_cheek1", "Face_mouth1" }, nina.getCopy().faceMaterials.Select(m => m.name));
	}

	[Fact]
	public void SavedColoursReadBackWhereTheDecimalSeparatorIsAComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		// Under this culture a parse that used the current culture would misread the dotted floats
		// in the data. The original culture is restored in finally.
		CultureInfo.CurrentCulture = comma;
		try
		{
			// The palette item is created from its type attribute.
			Unit.Reset("<data>" + Materials + Nina + "<palette type=\"ColorPaletteFacade\"><color0/></palette></data>");
			AvatarItem copy = new AvatarItem(Unit.Item("Nina")).getCopy();
			Assert.Equal(new Color(1f, 0.8f, 0.7f, 1f), copy.skinColor);
			Assert.Equal(new Color(0.5f, 0.25f, 0.75f, 1f), copy.Hair.Color);

			ColorPaletteFacade palette = (ColorPaletteFacade)Unit.Item("palette");
			palette.init();
			// A palette colour set and read back under the comma culture comes back unchanged.
			palette.setColor(0, new Color(0.5f, 0.25f, 0f, 1f));
			Assert.Equal(new Color(0.5f, 0.25f, 0f, 1f), palette.getColor(0));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void HelpFacadeSavesEachUsedHintOnce()
	{
		HelpFacade help = new HelpFacade();
		help.init();
		Assert.Equal("<helpFacade></helpFacade>", help.xmlSaveString());
		// HINT is used twice but saved once, in order of first use.
		help.usedHelp(HelpFacade.HINT);
		help.usedHelp(HelpFacade.FIRST_GO);
		help.usedHelp(HelpFacade.HINT);
		Assert.Equal("<helpFacade>HINT,FIRST_GO</helpFacade>", help.xmlSaveString());

		HelpFacade loaded = new HelpFacade();
		loaded.init();
		// Loading the comma list marks those hints as used; the others still need help.
		loaded.loadString("HINT,FIRST_GO");
		Assert.False(loaded.needsHelp(HelpFacade.FIRST_GO));
		Assert.True(loaded.needsHelp(HelpFacade.MINI_GAME_CUT));
		Assert.Equal(help.xmlSaveString(), loaded.xmlSaveString());
	}
}
