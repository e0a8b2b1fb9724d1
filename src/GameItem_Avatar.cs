/*
 * Drives an animated character built from one child prefab: init sorts that prefab's child meshes
 * into per-part lists by name prefix and records one current mesh per part in items. The update
 * methods then swap those meshes and push colours into their materials from the AvatarItem data.
 * receiveEvent maps named tree events onto walking, facing, outfit, face, camera and snapshot
 * actions, and then passes every event on to the base class. Walking is a small state machine held
 * in state, isWalking and currentNode, advanced each frame by Update and, along a path holder's
 * nodes, by nextNode. animationName is cross-faded every frame, so assigning it is how the other
 * methods change the playing clip.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DeepThought;


public class GameItem_Avatar : GameItem {


    /// <summary>
    /// Cached path, filled lazily by the PathHolder getter.
    /// </summary>
    private GameItem_PathHolder pathHolder;
    /// <summary>
    /// Copied into speed in Start; speed is what Update actually moves by.
    /// </summary>
    public float targetSpeed = 2.7f;

    public float speed;
    /// <summary>
    /// A target counts as reached once the avatar is closer than this; at 2.7 units/s and 60 fps
    /// each step is 0.045, which is small next to this 0.2-wide window.
    /// </summary>
    public float hitRadius = 0.1f;
    public float rotationSpeed = 60;
    private Vector3 targetPosition;
    /// <summary>
    /// Index into PathHolder.nodes of the node being walked to; reset to 0 when a walk starts,
    /// stops or wraps.
    /// </summary>
    private int currentNode = 0;
    public bool isWalking = false;
    public bool isWalkingToItem = false;

    /// <summary>
    /// The getter looks up the scene's "PathHolder" reference only while the cached value is null,
    /// so assigning null makes the next read search again; the setter stores the value without any
    /// lookup.
    /// </summary>
    protected GameItem_PathHolder PathHolder{
        get{
            if (pathHolder == null && gameSceneFacade.getGameItemReference("PathHolder") != null) {
                pathHolder = gameSceneFacade.getGameItemReference("PathHolder").Value.GameItem as GameItem_PathHolder;
            }
            return pathHolder;
        }
        set{pathHolder = value;}
    }

    /// <summary>
    /// Lists in a fixed order (hair, top, bottom, shoes, faces), so a list's index is the reel ID
    /// used by items and updateBodyPartMeshMaterial.
    /// </summary>
    private List<List<GameObject>> allItems;

    /// <summary>
    /// Current mesh per reel, indexed like allItems; items[4] is the face mesh whose material slots
    /// 0 and 2 carry eye and lip colour.
    /// </summary>
    private List<GameObject> items;
	private List<GameObject> meshHair;
	private List<GameObject> meshTop;
	private List<GameObject> meshBottom;
	private List<GameObject> meshShoes;
	private List<GameObject> meshFaces;

    public AvatarFacade avatarFacade;
    protected FriendsGameSceneFacade gameSceneFacade;
    protected GameItem_CameraManager cameraManager;
    /// <summary>
    /// Resolved on first use from the "CameraManager" reference; init clears the cache so it is
    /// looked up again.
    /// </summary>
    private GameItem_CameraManager CameraManager{
        get{
            if (cameraManager == null) {
                cameraManager = gameSceneFacade.getGameItemReference("CameraManager").Value.GameItem as GameItem_CameraManager;
            }
            return cameraManager;
        }
    }
    protected AudioFacade audioFacade;
    public AvatarItem avatar;

    public string avatarName = "Default";

    private string DEFAULT_IDLE = "nina@happy_idle";
    /// <summary>
    /// Update reacts only to "nodeWalk" and "walkToNode"; other values such as "stop", "nodeHit",
    /// "idle" or anything sent by setState leave the avatar standing.
    /// </summary>
    protected string state = string.Empty;
    protected string animationName = "nina@happy_idle";
    /// <summary>
    /// Dispatched when a walkToNode target is reached; an empty string means nothing is dispatched.
    /// </summary>
    protected string finishedEventName = string.Empty;
    protected string friendsShaderName = "Custom/FriendsShader";

    /// <summary>
    /// Same order as the first four lists in allItems, so a part's position here is its reel ID.
    /// </summary>
    private string[] bodyParts = {"Hair", "Top", "Bottom", "Shoes"};

    protected GameObject girlPrefab;

    public override void init(TreeItem treeItemReference){
        base.init(treeItemReference);
        gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
        avatarFacade = Facades<AvatarFacade>.Instance;
        audioFacade = Facades<AudioFacade>.Instance;
        audioFacade.doBubbleSort = false;

        cameraManager = null;
        // Uses the first match; indexing [0] fails if no child matches.
        List<GameObject> result = findAllChildrenWhosNameIncludes(gameObject, "nina_prefab");
        girlPrefab =  result[0];

        items = new List<GameObject>();

        meshHair = new List<GameObject>();
        meshTop = new List<GameObject>();
        meshBottom = new List<GameObject>();
        meshShoes = new List<GameObject>();
        meshFaces = new List<GameObject>();

        allItems = new List<List<GameObject>>();
        allItems.Add(meshHair);
        allItems.Add(meshTop);
        allItems.Add(meshBottom);
        allItems.Add(meshShoes);
        allItems.Add(meshFaces);
		
        // Each child is sorted by its first two characters, e.g. "T_Skirt" goes to meshTop and
        // starts hidden; a child name shorter than two characters makes Substring throw.
        for (int i = 0; i < girlPrefab.transform.GetChildCount(); ++i)
        {
            GameObject child = girlPrefab.transform.GetChild(i).gameObject;
            string type = child.name.Substring(0, 2);
            child.active = false;

            if (type == "H_")
                meshHair.Add(child);
            else if (type == "T_")
                meshTop.Add(child);
            else if (type == "L_")
                meshBottom.Add(child);
            else if (type == "S_")
                meshShoes.Add(child);
            else if (type == "F_" || child.name == "Head" || child.name == "HeadMesh" )
            {
                // Face meshes stay visible and get three new materials on the custom shader,
                // giving updateEyeColor and updateLipColor their slots 0 and 2.
                child.active = true;
                child.renderer.materials = new Material[] { new Material(Shader.Find(friendsShaderName)), new Material(Shader.Find(friendsShaderName)), new Material(Shader.Find(friendsShaderName)) };
                child.renderer.materials[0].shader = Shader.Find(friendsShaderName);
                child.renderer.materials[1].shader = Shader.Find(friendsShaderName);
                child.renderer.materials[2].shader = Shader.Find(friendsShaderName);
                meshFaces.Add(child);
            }
            else
                child.active = false;

            //Hack for some dodgy shaders
            if (child.active == false && child.name != "Root" && type != "A_")
                child.renderer.material.shader = Shader.Find(friendsShaderName);
        }

        // Each list must hold at least one mesh or this indexing fails; hair, top, bottom and
        // shoes stay hidden until updateBody activates their chosen meshes.
        items.Add(meshHair[0]);
        items.Add(meshTop[0]);
        items.Add(meshBottom[0]);
        items.Add(meshShoes[0]);
        items.Add(meshFaces[0]);
    }

    /// <summary>
    /// Maps a part name to its reel ID: "Face" gives 4, "Shoes" gives 3, and any unknown name falls
    /// back to 0 (hair).
    /// </summary>
    private int bodyPartID(string part){
        if (part == "Face") {return 4;}
        for (int i = 0; i < bodyParts.Length; i++) {
            if (bodyParts[i] == part) {
                return i;       
            }
        }
        return 0;
    }

    /// <summary>
    /// Puts all clips on layer 0, syncs that layer and turns off automatic playback, so only the
    /// explicit Play and the per-frame CrossFade in Update choose what runs; the walk clip plays at
    /// 1.25 times speed.
    /// </summary>
    private void Start () {
        speed = targetSpeed;

        List<GameObject> result = findAllChildrenWhosNameIncludes(gameObject, "nina_prefab");
        girlPrefab =  result[0];

        girlPrefab.animation[ "nina@happy_idle" ].layer = 0;
        girlPrefab.animation[ "nina@walking_8" ].layer = 0;
        girlPrefab.animation[ "nina@walking_8" ].speed = 1.25f;
        girlPrefab.animation[ "nina@joyful_jump" ].layer = 0;
        girlPrefab.animation[ "nina@dance" ].layer = 0;
        girlPrefab.animation[ "nina@sitting" ].layer = 0;
        girlPrefab.animation[ DEFAULT_IDLE ].layer = 0;
        girlPrefab.animation.SyncLayer(0);
        girlPrefab.animation.playAutomatically = false;
        girlPrefab.animation.Play( DEFAULT_IDLE );
    }

    public override void receiveEvent(TreeItem eventTreeItem){
        string eventName = eventTreeItem.getItem("event").Value.String;
        switch(eventName)
        {
            case "setNodePathAndStart":
                // Replaces the path before starting, so walking begins at node 0 of the new path.
                PathHolder = eventTreeItem.getItem("newPath").Value.GameItem as GameItem_PathHolder;
                startNodeWalking();
                break;
            case "startNodeWalking":
                startNodeWalking();
                break;
            case "nextWalkNode":
                nextWalkNode();
                break;
            case "walkToNode":
                GameItem locator = eventTreeItem.getItem("node").Value.GameItem;
                // The finished event is optional; without it the empty string means no event is
                // dispatched on arrival.
                walkToNode(locator.transform, eventTreeItem.getItem("finishedEvent") == null ? string.Empty : eventTreeItem.getItem("finishedEvent").Value.String);
                break;
            case "moveToNode":
                GameItem locator2 = eventTreeItem.getItem("node").Value.GameItem;
                moveToNode(locator2.transform);
                break;
            case "stopWalk":
                // Unlike stopNodeWalk, this keeps currentNode, so a later nextWalkNode continues
                // from the same point on the path.
                state = "stop";
                animationName = DEFAULT_IDLE;
                isWalking = false;
                break;
            case "setState":
                state = eventTreeItem.getItem("state").Value.String;
                animationName = eventTreeItem.getItem("animation").Value.String;
                break;
            case "setAvatar":
                string avatarName = eventTreeItem.getItem("avatarName").Value.String;
                makeGirlFromAvatar(avatarName);
                break;
            case "setSameAsAvatar":
                GameItem_Avatar newAvatar = eventTreeItem.getItem("avatar").Value.GameItem as GameItem_Avatar;
                makeGirlFromAvatar(newAvatar);
                break;
            case "makeRandomAvatar":
                makeRandomAvatar();
                break;
            case "lookAt":
                lookAt(eventTreeItem.getItem("node").Value.GameItem);
                break;
            case "lookAtAngle":
                lookAtAngle(eventTreeItem.getItem("angle").Value.Float);
                break;
			case "teleportCameraInFront":
				break;
			// Faces the given item (or angle 0), stops walking and plays the wave clip; with an
			// empty carousel mode GirlCam is placed 4.5 units along +z and 3.5 up from the avatar,
			// e.g. avatar at (2,0,-1) puts it at (2,3.5,3.5), turned to yaw 180 to look back at
			// her.
			case "startSelect":
                if (eventTreeItem.getItem("lookAt") != null){
                    lookAt(eventTreeItem.getItem("lookAt").Value.GameItem);
                }
                else{
                    lookAtAngle(0);
                }
                stopNodeWalk();
                animationName = "nina@wave";
                state = "idle";

                string camera = "GirlCam";
                string mode = Facades<GameControllerFacade>.Instance.carouselMode;
                Debug.LogError("carouselMode - " + mode);
                if (mode.Length == 0) {
                    Camera movedCam = CameraManager.GetCamera("GirlCam");
                    Vector3 camPost = transform.position;
                    camPost.z += 4.5f;
                    camPost.y += 3.5f;
                    movedCam.transform.position = camPost;
                    movedCam.transform.eulerAngles = new Vector3(11, 180, 0);
                }else {
                    camera = "GameCam1";
                    if (mode == "Hairs") {
                        camera = "GameCam2";
                    }else if (mode == "Lipstick") {
                        camera = "GameCam3";
                    }
                }

                // MoveCam is selected first and then transitions toward the chosen camera, so the
                // cut always starts from MoveCam.
                CameraManager.Select("MoveCam");
                CameraManager.TransitionTo("MoveCam", camera, 2, false, true);
                break;
            case "activateBodyPart":
                string partName = eventTreeItem.getItem("bodyPartName").Value.String;
                bool isActive = eventTreeItem.getItem("isActive").Value.Bool;
                activateBodyPart(partName, isActive);
                break;
            case "setMaterialForBodyPart":
                string bodyPartName = eventTreeItem.getItem("bodyPartName").Value.String;
                string materialName = eventTreeItem.getItem("materialName").Value.String;
                // Resources.Load gives null when nothing is found by that name, and that null is
                // then assigned to every matching renderer; sharedMaterial is the asset other
                // renderers using it also see.
                Material mat = (Material)Resources.Load(materialName, typeof(Material));
                List<GameObject> result = findAllChildrenWhosNameIncludes(gameObject, bodyPartName);
				if (result != null) {
					foreach (GameObject child in result) {
                        child.renderer.sharedMaterial = mat;
					}
				}
                break;
            case "setSadFace":
                // The mouth index changes the avatar's face materials, so they are reapplied to
                // the face mesh and the body is rebuilt to re-tint them.
                avatar.setFaceMouth(3);
                updateFaceMeshMaterial();
                updateBody();
                break;
            case "setHappyFace":
                avatar.setFaceMouth(2);
                updateFaceMeshMaterial();
                updateBody();
                break;
            case "showAndPositionEffect":
                GameItem_Effect effect = eventTreeItem.getItem("effect").Value.GameItem as GameItem_Effect;
                Vector3 effectPosition = transform.position;
                // Puts the effect 2 units above the avatar's origin.
                effectPosition.y += 2;
                effect.transform.position = effectPosition;
                effect.show();
                break;

            case "takeAvatarPicture":
                Debug.Log(" ////    takeAvatarPicture");
                // Holds the standing pose at its first frame (time 0, speed 0) so the capture
                // shows a fixed pose.
                animationName = "standingPose";
                girlPrefab.animation.Play( animationName );
                girlPrefab.animation[ animationName ].enabled = true;
                girlPrefab.animation[ animationName ].time = 0;
                girlPrefab.animation[ animationName ].normalizedTime = 0;
                girlPrefab.animation[ animationName ].speed = 0;
                // takePhoto contains no yield, so calling it runs its whole body at once and the
                // returned null is dropped.
                takePhoto();
                break;
        }

        base.receiveEvent(eventTreeItem);
    }

    /// <summary>
    /// Places PictureCam 12.5 units along -z and 2 up from the avatar, turns the avatar toward the
    /// "PictureCam" item, renders one 130x225 frame into a render texture and reads it back as
    /// RGB24. ReadPixels reads from RenderTexture.active, which is why that is set before the read
    /// and cleared after. The PNG bytes are stored Base64-encoded on the player data facade before
    /// saveAvatarImage is called.
    /// </summary>
    private IEnumerator takePhoto() {
        Camera piccam = CameraManager.GetCamera("PictureCam");
        Vector3 nextCamPos = transform.position;
        nextCamPos.z -= 12.5f;
        nextCamPos.y += 2f;
        piccam.transform.position = nextCamPos;
        piccam.transform.eulerAngles = new Vector3(0, 0, 0);
        lookAt(gameSceneFacade.getGameItemReference("PictureCam").Value.GameItem);
        int texWidth = 130;
        int texHeight = 225;
        RenderTexture renderTexture = new RenderTexture(texWidth, texHeight, 24);
        piccam.targetTexture = renderTexture;
        Texture2D texture  = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        piccam.Render();
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, texWidth, texHeight), 0, 0);
        piccam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        byte[] data = texture.EncodeToPNG();
        Destroy(texture);
        Facades<PlayerDataFacade>.Instance.avatarImage = Convert.ToBase64String(data);
        if (Application.isEditor) {
            // The timestamp keeps names distinct per second; FileMode.Create overwrites a file
            // saved within the same second.
            string dateTime = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            string savePath = "C:\\Lego\\SavedAvatar" + dateTime + ".png";
            Debug.Log(savePath);
            System.IO.FileStream fs = new System.IO.FileStream(savePath, System.IO.FileMode.Create);
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs);
            writer.Write(data);
            writer.Close();
            fs.Close();
        }
        //saveAvatarImage
        gameSceneFacade.saveAvatarImage();
        return null;
    }

	public void makeGirlFromAvatar (string avatarName){
		// Stores the getCopy() result of the named facade avatar, then rebuilds every mesh from
		// it.
		avatar = avatarFacade[avatarName].getCopy();
        updateBody();
	}

    public void makeGirlFromAvatar(GameItem_Avatar _avatarItem) {
        avatar = _avatarItem.avatar.getCopy();
        updateBody();
    }

    /// <summary>
    /// The first five friends (currentFriendID below 5) keep their preset parts. Later ones get a
    /// skin index in 5–9 with a one-in-five chance (Range(0,5) returning 0), otherwise 0–4, since
    /// integer Range excludes its upper bound, and then random eye colour and a random item and
    /// colour on reels 0–3.
    /// </summary>
    public void makeRandomAvatar() {
        ApparelFacade apparelFacade = Facades<ApparelFacade>.Instance;
        avatar = avatarFacade.getNextFriendAvatar();
        if (avatarFacade.currentFriendID < 5) {
            avatar.updatePartsWithItems();
            updateBody();
            return;
        }

        int skinColorID = 0;
        if (UnityEngine.Random.Range(0, 5) == 0) {
            skinColorID = UnityEngine.Random.Range(5, 10);
        }else{
            skinColorID = UnityEngine.Random.Range(0, 5);
        }

        avatar.skinColor = avatarFacade.skinPalette.getColor(skinColorID);
        avatar.setEyeColor(avatarFacade.eyePalette.getRandomColor());
        for (int i = 0; i < 4; i++) {
            avatar.apparelItems[i] = apparelFacade.getRandomItem(i);
            avatar.apparelItems[i].Color = avatarFacade.getRandomColourForBodyPart(i);
        }
        avatar.updatePartsWithItems();
        updateBody();
    }

    public void makeRandomSalonAvatar() {
        ApparelFacade apparelFacade = Facades<ApparelFacade>.Instance;
        avatar = avatarFacade.getNextFriendAvatar();
        if (avatarFacade.currentFriendID < 5) {
            avatar.updatePartsWithItems();
            updateBody();
            return;
        }

        // Starting at 1 leaves reel 0 (hair) and the skin and eye colours as the friend avatar has
        // them.
        for (int i = 1; i < 4; i++) {
            avatar.apparelItems[i] = apparelFacade.getRandomItem(i);
            avatar.apparelItems[i].Color = avatarFacade.getRandomColourForBodyPart(i);
        }
        avatar.updatePartsWithItems();
        updateBody();
    }

    /// <summary>
    /// Face materials are replaced before updateSkinTone so the skin colour lands on the new face
    /// materials too; the hair accessory is applied last, after the hair mesh it depends on is
    /// chosen.
    /// </summary>
    public void updateBody(){
        for (int i = 0; i < avatar.apparelItems.Count; i++) {
            updateBodyPartMeshMaterial(i, avatar.apparelItems[i]);
        }
        updateFaceMeshMaterial();
        updateSkinTone(avatar.skinColor);
		setHairAccessory(avatar.hairAccessoryName);
    }

    /// <summary>
    /// Sets _SkinColor on every material of every current mesh, hidden ones included, and also
    /// stores the colour on the avatar.
    /// </summary>
    public void updateSkinTone(Color _colour) {
        avatar.setSkinColor(_colour);
        foreach (GameObject m in items) {
            foreach (Material mat in m.renderer.materials) {
                mat.SetColor("_SkinColor", _colour);
            }
        }
    }
    public void updateEyeColor(Color _colour) {
        avatar.setEyeColor(_colour);
        items[4].renderer.materials[0].SetColor("_ClothingColor", _colour);
    }
    public void updateLipColor(Color _colour) {
        avatar.setLipColor(_colour);
        items[4].renderer.materials[2].SetColor("_ClothingColor", _colour);
    }

    /// <summary>
    /// Overwrites the face mesh's whole material array, so colours set earlier on it are kept only
    /// if the avatar's list already holds them.
    /// </summary>
    private void updateFaceMeshMaterial() {
        items[4].renderer.materials = avatar.faceMaterials.ToArray();
    }

    /// <summary>
    /// Reel 4 with a mesh only copies that mesh's materials. Otherwise, when the names differ, the
    /// current mesh is hidden and each child in the reel's list whose name matches is shown, the
    /// last match becoming current ("Head" also matches "HeadMesh"). If none matches, items keeps
    /// the now-hidden old mesh. For example, going from "T_A" to "T_B" hides T_A, shows T_B, then
    /// copies the material properties and tints it.
    /// </summary>
    private void updateBodyPartMeshMaterial(int reelID, ApparelItem apparelItem){
        if (reelID == 4 && apparelItem.mesh != null) {
            items[reelID].renderer.materials = apparelItem.mesh.renderer.materials;
            return;
        }

        if (items[reelID].name != apparelItem.MeshName) {
            items[reelID].active = false;
            foreach (GameObject child in allItems[reelID]) {
				if (child.name == apparelItem.MeshName || (child.name == "HeadMesh" && apparelItem.MeshName == "Head" )) {
                    items[reelID] = child;
                    child.active = true;
                }
            }
        }else if (items[reelID].active == false) {
            items[reelID].active = true;
        }
        
        if (apparelItem.material != null){
            items[reelID].renderer.material.CopyPropertiesFromMaterial(apparelItem.material);
        }
        //for non face part, assign avatar's colour to shader
        if (reelID < 4) {
            items[reelID].renderer.material.SetColor("_ClothingColor", apparelItem.Color);
        }
    }

    public void updatePart(ApparelItem apparelItem, int reelID){
        // Writes the part into the avatar first, because updateBody rebuilds everything from
        // avatar data.
        avatar.updatePart(reelID, apparelItem);
        updateBody();
    }

    public void updateHairByName(string _hairName, Color _hairColor){
        // Hair is reel 0.
        updatePart(Facades<ApparelFacade>.Instance.getHairItem(_hairName, _hairColor), 0);
    }

    /// <summary>
    /// Sets the active flag on every child the name search returns; a null result changes nothing.
    /// </summary>
    public void activateBodyPart(String bodyPartName, bool isActive) {
        List<GameObject> result = findAllChildrenWhosNameIncludes(gameObject, bodyPartName);
        if (result != null) {
            foreach (GameObject child in result) {
                child.active = isActive;
            }
        }
    }

	/// <summary>
	/// Hides every "A_" mesh, records the name, and for a non-empty name shows its "_1" variant, or
	/// "_2" for the five listed hair meshes; e.g. "A_Bow" with "H_Bowl_Cut" shows "A_Bow_2". An
	/// empty name only hides.
	/// </summary>
	public void setHairAccessory(String accessoryName){
		activateBodyPart("A_", false);
        avatar.hairAccessoryName = accessoryName;
		if (accessoryName.Length == 0) {return;}
		string part = "_1";
        string hairName = avatar.Hair.MeshName;
		if (hairName == "H_Dad_Hair" || hairName == "H_Bowl_Cut" || hairName == "H_Donkeytail" || hairName == "H_Wavy_Hair" || hairName == "H_Hermoine") {
			part = "_2";
		}
		activateBodyPart(accessoryName+part, true);
	}

    private void walkToNode(GameItem_PathLocator _locator, string eventName) {
        walkToNode(_locator.transform, eventName);
    }

    /// <summary>
    /// setWalkTarget switches state to "walkToNode", so on arrival Update stops and dispatches
    /// eventName.
    /// </summary>
    private void walkToNode(Transform _transform, string eventName) {
        setWalkTarget(_transform);
        finishedEventName = eventName;
    }

    /// <summary>
    /// Snaps position and rotation and clears isWalking, leaving state and animationName as they
    /// were.
    /// </summary>
    public void moveToNode(Transform _transform) {
        transform.position = _transform.position;
        transform.rotation = _transform.rotation;
        isWalking = false;
    }

    protected void Update () {
        // Runs every frame, even when standing, so any assignment to animationName takes effect on
        // the next frame.
        girlPrefab.animation.CrossFade(animationName);
        if (!isWalking) {return;}

        // On a path the avatar turns gradually and only around y; other walking states snap to
        // face the target.
        if (state == "nodeWalk") {
            Vector3 start = transform.eulerAngles;
            start.x = 0;
            start.z = 0;
            transform.LookAt(targetPosition);
            Vector3 end = transform.eulerAngles;
            end.x = 0;
            end.z = 0;

            //Mod da trig
            if (start.y <= 90 && end.y >= 270) {
                start.y += 360;
            }else if (end.y <= 90 && start.y >= 270) {
                end.y += 360;
            }
        
            // The two angle triples are treated as vectors and turned toward each other by up to
            // deltaTime radians, with their length changing by at most 5 per frame.
            transform.eulerAngles = Vector3.RotateTowards(start, end, Time.deltaTime, 5);
        }else{
            transform.LookAt(targetPosition);
        }
		
        
        // Moves along the current facing, not straight at the target; the far point 20 units ahead
        // only makes MoveTowards advance the full speed*deltaTime, so a gradual turn gives a
        // curved path.
        Vector3 forward = transform.forward * 20;
        transform.position = Vector3.MoveTowards(transform.position,transform.position + forward, speed * Time.deltaTime);
        bool inRange = (Vector3.Distance(transform.position, targetPosition) < hitRadius);
        switch(state){
            case "nodeWalk":
                if(inRange){
                    nextNode();
                }
                break;
            case "walkToNode":
                if (inRange){
                    stopNodeWalk();
                    if (finishedEventName.Length > 0) {
                        treeItemReference.dispatchEvent(finishedEventName);
                    }
                    // Stopping the clip after switching to idle means the next frame's CrossFade
                    // brings idle back in.
                    girlPrefab.animation.Stop();
                }
                break;
        }
    }

    public void startNodeWalking(GameItem_PathHolder path){
        PathHolder = path;
        startNodeWalking();
    }

    /// <summary>
    /// Dispatches the first-node event, snaps to node 0 and calls nextNode to aim at node 1; node
    /// 0's own customEvent is never checked here. With three nodes the walk goes 0 to 1 to 2 and
    /// then wraps.
    /// </summary>
    private void startNodeWalking () {
        if (PathHolder == null) { return;}
        if (PathHolder.firstNodeEvent.Length > 0) {
            treeItemReference.dispatchEvent(PathHolder.firstNodeEvent);
        }
        currentNode = 0;
        moveToNode(PathHolder.nodes[0].transform);
        state = "nodeWalk";
        animationName = "nina@walking_8";
        isWalking = true;
        nextNode();
    }

    /// <summary>
    /// Resumes after a halt by stepping one past currentNode and targeting that node directly,
    /// without checking its customEvent; past the last node it wraps or stops as nextNode does.
    /// </summary>
    private void nextWalkNode() {
        if (PathHolder == null) { return;}
        isWalking = true;
        state = "nodeWalk";
        animationName = "nina@walking_8";
        currentNode++;
        if(currentNode >= PathHolder.nodes.Length){
            currentNode = 0;
            if (!PathHolder.doLoop) { stopNodeWalk();}
            if (PathHolder.lastNodeEvent.Length > 0) {
                treeItemReference.dispatchEvent(PathHolder.lastNodeEvent);
            }
            if (!PathHolder.doLoop) {
                return;
            }
        }
        if (isWalking) {
            setWalkTarget(PathHolder.nodes[currentNode]);
            // setWalkTarget sets state to "walkToNode", so "nodeWalk" must be restored after it to
            // keep Update advancing along the path.
            state = "nodeWalk";
            animationName = "nina@walking_8";
        }
    }

    private void nextNode(){
        currentNode++;
        if(currentNode >= PathHolder.nodes.Length){
            currentNode = 0;
            // stopNodeWalk also zeroes currentNode; on a non-looping path the last-node event
            // fires after the walk has already stopped.
            if (!PathHolder.doLoop) { stopNodeWalk();}
            if (PathHolder.lastNodeEvent.Length > 0) {
                treeItemReference.dispatchEvent(PathHolder.lastNodeEvent);
            }
            if (!PathHolder.doLoop) {
                return;
            }
        }

        // A node with a custom event halts the walk there and dispatches that event. Walking
        // resumes from the next node only through a "nextWalkNode" event.
        if (PathHolder.nodes[currentNode].customEvent.Length > 0) {
            state = "nodeHit";
            animationName = DEFAULT_IDLE;
            isWalking = false;
            treeItemReference.dispatchEvent(PathHolder.nodes[currentNode].customEvent);
        }else{
            setWalkTarget(PathHolder.nodes[currentNode]);
            // Needed after setWalkTarget, which sets "walkToNode" and would otherwise end the path
            // at this node.
            state = "nodeWalk";
            animationName = "nina@walking_8";
        }
    }

    /// <summary>
    /// Resets currentNode, so a later path walk starts from node 0.
    /// </summary>
    public void stopNodeWalk(){
        animationName = DEFAULT_IDLE;
        state = "stop";
        isWalking = false;
        currentNode = 0;
    }

    private void setWalkTarget(Transform _transform){
        isWalking = true;
        targetPosition = _transform.position;
        state = "walkToNode";
        animationName = "nina@walking_8";
    }
    private void setWalkTarget(GameItem_PathLocator _locator){
        setWalkTarget(_locator.transform);
    }

    /// <summary>
    /// LookAt may tilt the avatar; re-applying only its yaw keeps it upright, e.g. a target above
    /// her ends with pitch 0.
    /// </summary>
    void lookAt(GameItem lookAtNode){
        transform.LookAt(lookAtNode.transform.position);
        lookAtAngle(transform.eulerAngles.y);
    }

    void lookAtAngle(float angle) {
        transform.eulerAngles = new Vector3(0, angle, 0);
    }
}
