/*
 * Builds a fixed scene from hard-coded names and coordinates. Build first registers materials and
 * detached objects with Resources under their names, then creates the scene objects at fixed world
 * positions. Object, Rendered, Camera, Clickable, Avatar, Locator and Path are small factories
 * used only by Build. Each one creates a GameObject through Object and adds the components its
 * role needs.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene as blank placeholders: the objects that the game's code and data look up by name, with the
/// components they carry. Resources first, then Main Camera, then KickStart (its Start must run before the
/// other items' Start), then the rest.
/// </summary>
public static class Scene
{
	private static readonly string[] HAIRS = { "H_Loose_curl", "H_Shoulder_Straight", "H_Tight_Curl", "H_Ponytail", "H_Shoulder_Wave", "H_Moms_Hair", "H_Dad_Hair", "H_Bowl_Cut", "H_Braids", "H_Donkeytail", "H_Hermoine", "H_Wavy_Hair", "H_Washed" };
	private static readonly string[] CLOTHES = { "T_Body", "T_BodySparkle", "L_Layered_Miniskirt", "L_Pedal_pushers", "L_Pleated_skirt", "L_Riding_Leggings", "L_Moms_Skirt", "L_Jeans", "L_Shorts", "L_JeansSparkle", "L_Pleated_skirtSparkle", "S_Boots", "S_Shoes" };
	private static readonly string[] ACCESSORIES = { "A_Aliceband", "A_Bow", "A_Butterflypin", "A_Crownpin", "A_Flowerpin1", "A_Flowerpin2", "A_Glasses", "A_Heartpin", "A_Musicnotepin", "A_Pawprintpin", "A_Starpin" };

	public static void Build()
	{
		// Registers ten materials, matLipStick1 to matLipStick10, each named after its key.
		for (int i = 1; i <= 10; i++)
		{
			Resources.Register("matLipStick" + i, Mat("matLipStick" + i));
		}
		// The prefab root stays at the origin, so its children's world positions are also their
		// offsets within it.
		GameObject carousel = new GameObject("CarouselPrefab");
		Object("Carousel", Vector3.zero, carousel).AddComponent<Carousel>();
		Object("CarouselCamera", new Vector3(0, 0, -6), carousel).AddComponent<Camera>();
		Object("Plane", Vector3.zero, carousel);
		Resources.Register("CarouselPrefab", carousel);
		// Registers 33 detached rendered objects: 11 accessories, Lipstick1 to Lipstick10, and the
		// first 12 of the 13 hairs, so H_Washed has no resource.
		foreach (string name in ACCESSORIES.Concat(HAIRS.Take(12)).Concat(Enumerable.Range(1, 10).Select(i => "Lipstick" + i)))
		{
			Resources.Register(name, Rendered(name, null));
		}

		Camera("Main Camera", new Vector3(0, 2.5f, -8), Vector3.zero);
		// KickStart is created right after Main Camera and before every other scene item.
		Object("KickStart", Vector3.zero, null).AddComponent<FriendsKickstart>();
		Object("CameraManager", Vector3.zero, null).AddComponent<GameItem_CameraManager>();
		Camera("MoveCam", new Vector3(0, 2.5f, -8), Vector3.zero);
		Camera("GirlCam", new Vector3(0, 3.5f, 4.5f), new Vector3(11, 180, 0));
		Camera("GameCam1", new Vector3(-1.5f, 1.8f, 2), new Vector3(10, 0, 0));
		Camera("GameCam2", new Vector3(0, 1.8f, -2), new Vector3(10, 0, 0));
		Camera("GameCam3", new Vector3(-1.5f, 1.5f, 2.5f), new Vector3(10, 0, 0));
		// PictureCam gets a GameItem_Locator as well as its Camera.
		Camera("PictureCam", new Vector3(0, 2, -12.5f), Vector3.zero).AddComponent<GameItem_Locator>();

		// The worker stands on Locator_Worker's point, (1.5,0,6). The sitting and customer avatars
		// start on Locator_Offstage's point, z = -20.
		Avatar("Avatar_Worker", new Vector3(1.5f, 0, 6), true);
		Avatar("Avatar_Sitting", new Vector3(0, 0, -20), false);
		Avatar("Avatar_Customer", new Vector3(0, 0, -20), false);
		Locator<GameItem_Locator>("Locator_Offstage", new Vector3(0, 0, -20));
		Locator<GameItem_Locator>("Locator_WashChair", new Vector3(-1.5f, 0, 4));
		Locator<GameItem_Locator>("Locator_Worker", new Vector3(1.5f, 0, 6));
		Locator<GameItem_Locator>("Locator_FreeStyle", Vector3.zero);
		// Nodes go in walking order: the enter path ends at (0,0,4). The exit path starts at
		// Locator_WashChair's point, (-1.5,0,4), and ends where the enter path starts, (6,0,8).
		Path("PathHolder_Enter", "Salon.customerArrived", Locator<GameItem_PathLocator>("PathLocator_Enter1", new Vector3(6, 0, 8)),
			Locator<GameItem_PathLocator>("PathLocator_Enter2", new Vector3(3, 0, 6)), Locator<GameItem_PathLocator>("PathLocator_Enter3", new Vector3(0, 0, 4)));
		Path("PathHolder_Exit", "Salon.customerLeft", Locator<GameItem_PathLocator>("PathLocator_Exit1", new Vector3(-1.5f, 0, 4)),
			Locator<GameItem_PathLocator>("PathLocator_Exit2", new Vector3(6, 0, 8)));
		Clickable("AccessoryStand", new Vector3(-3, 1, 2)).AddComponent<GameItem_ClickableItem>();
		Clickable("LipstickStand", new Vector3(3, 1, 2)).AddComponent<GameItem_ClickableItem>();
		foreach (string name in new[] { "Effect_Bubbles", "Effect_Stars" })
		{
			GameObject effect = Object(name, new Vector3(-1.5f, 1.2f, 4), null);
			// The effects start with an emission rate of zero.
			effect.AddComponent<ParticleSystem>().emissionRate = 0;
			effect.AddComponent<GameItem_Effect>();
		}
	}

	private static GameObject Object(string name, Vector3 position, GameObject parent)
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null)
		{
			// Parenting comes before the position is set, so position is a world position, not an
			// offset from the parent.
			gameObject.transform.parent = parent.transform;
		}
		gameObject.transform.position = position;
		return gameObject;
	}

	private static Material Mat(string name)
	{
		// Every material uses the Diffuse shader and differs from the others only by name.
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		return material;
	}

	private static GameObject Rendered(string name, GameObject parent)
	{
		GameObject gameObject = Object(name, parent == null ? Vector3.zero : parent.transform.position, parent);
		// Each rendered object gets its own single material, named after the object.
		gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat(name) };
		return gameObject;
	}

	private static GameObject Camera(string name, Vector3 position, Vector3 rotation)
	{
		GameObject gameObject = Object(name, position, null);
		// rotation holds Euler angles in degrees, e.g. (10,0,0) tilts the camera 10 degrees about
		// x.
		gameObject.transform.eulerAngles = rotation;
		gameObject.AddComponent<Camera>();
		return gameObject;
	}

	/// <summary>An item the player clicks: a collider tagged Parsable.</summary>
	private static GameObject Clickable(string name, Vector3 position)
	{
		GameObject gameObject = Object(name, position, null);
		gameObject.tag = "Parsable";
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		// The box is 1 wide, 2 tall and 1 deep, centred on the object unless moved.
		collider.size = new Vector3(1, 2, 1);
		return gameObject;
	}

	/// <summary>An avatar: its nina_prefab mesh child holds the animation and a child per hair, clothing, face and accessory.</summary>
	private static void Avatar(string name, Vector3 position, bool clickable)
	{
		GameObject avatar = clickable ? Clickable(name, position) : Object(name, position, null);
		if (clickable)
		{
			// Raising the centre to y = 1 makes the 2-high box span y = 0 to 2 above the avatar's
			// position.
			avatar.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		}
		GameObject mesh = Object("nina_prefab", position, avatar);
		mesh.AddComponent<Animation>();
		// 27 rendered children: 13 hairs, 13 clothes and Head.
		foreach (string part in HAIRS.Concat(CLOTHES).Concat(new[] { "Head" }))
		{
			Rendered(part, mesh);
		}
		foreach (string accessory in ACCESSORIES)
		{
			// Each accessory gets two children, _1 and _2, with no renderer.
			Object(accessory + "_1", position, mesh);
			Object(accessory + "_2", position, mesh);
		}
		avatar.AddComponent<GameItem_Avatar>();
	}

	private static T Locator<T>(string name, Vector3 position) where T : Component
	{
		GameObject gameObject = Object(name, position, null);
		// Every locator is turned 180 degrees about y.
		gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
		return gameObject.AddComponent<T>();
	}

	private static void Path(string name, string lastNodeEvent, params GameItem_PathLocator[] nodes)
	{
		// The holder itself sits at the origin; the nodes keep their own positions.
		GameItem_PathHolder path = Object(name, Vector3.zero, null).AddComponent<GameItem_PathHolder>();
		path.nodes = nodes;
		path.lastNodeEvent = lastNodeEvent;
	}
}
