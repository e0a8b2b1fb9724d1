/*
 * Extends the walking avatar with seat handling for a serving game: a seat ID, a random sitting
 * timer that pauses while being served, and in-use and being-served flags that reset clears for
 * reuse. Its Update runs the base walking and animation step before its own timer.
 */
using UnityEngine;
using DeepThought;

public class GameItem_Customer : GameItem_Avatar {
    public int seatID = -1;
    private float sittingTime = 0;
    private float sittingTimeTotal = 0;
    public bool isBeingServed = false;
    public bool isInUse = false;

    private CafeControllerFacade cafeControllerFacade;

    public Transform headPosition;

    public override void init(DeepThought.TreeItem treeItemReference) {
        base.init(treeItemReference);
        cafeControllerFacade = Facades<CafeControllerFacade>.Instance;
        isInUse = false;
        headPosition = transform;
        // The first assignment is replaced at once by the first child matched by "Head_end";
        // indexing [0] fails if none matches.
        headPosition = findAllChildrenWhosNameIncludes(gameObject, "Head_end")[0].transform;
    }

    private Transform getChildByString(Transform parent, string childName) {
        for (int i = 0; i < parent.childCount; i++) {
            if (parent.GetChild(i).gameObject.name == childName) {
                return parent.GetChild(i);
            }
        }
        return null;
    }

    private void Update() {
        base.Update();
        if (isBeingServed) { return;}
        // The timer counts up only while a total is set and the customer is not being served; once
        // it passes the total both reset to 0, which stops it.
        if (sittingTimeTotal > 0) {
            sittingTime += Time.deltaTime;
            if (sittingTime > sittingTimeTotal) {
                sittingTimeTotal = 0;
                sittingTime = 0;
            }
        }
    }

    public Vector2 getHeadScreenPosition() {
        Vector3 headScreenPos = GameItem_CameraManager.GetSelectedCamera().WorldToScreenPoint(headPosition.position);
        // Screen y counts from the bottom, so it is flipped for top-left coordinates, e.g. height
        // 768 and y 100 give 668.
        return new Vector2(headScreenPos.x, Screen.height - headScreenPos.y);
    }

    public void startBeingServed() {
        isBeingServed = true;
    }
    public void finishedBeingServed() {
        isBeingServed = false;
        sittingTimeTotal = 0;
        sittingTime = 0;
        animationName = "nina@sitting";
    }

    /// <summary>
    /// seatID must name an existing "PathLocator_SeatNode" reference, e.g. seat 2 looks up
    /// "PathLocator_SeatNode2"; the integer Range gives a 3–9 second total, seats 1 and 3 face yaw
    /// 270 and the others yaw 90.
    /// </summary>
    public void sittingDown() {
        sittingTime = 0;
        sittingTimeTotal = Random.Range(3, 10);
        GameItem_PathLocator locator = (GameItem_PathLocator)gameSceneFacade.getGameItemReference("PathLocator_SeatNode" + seatID).Value.GameItem;
        transform.position = locator.transform.position;
        state = "sitting";
        bool isLeft = seatID == 1 || seatID == 3;
        animationName = isLeft ? "nina@sitting" : "nina@sitting";
        girlPrefab.animation.Play(animationName);
        transform.eulerAngles = new Vector3(0, isLeft ? 270 : 90, 0);

        GameObject salonEffect = (GameObject)Resources.Load("SeatEffect");
        GameObject thisEffect = (GameObject)GameObject.Instantiate(salonEffect);
        thisEffect.transform.position = transform.position;
    }

    public void exitCafe() {
        transform.eulerAngles = new Vector3(0, 90, 0);
        seatID = -1;
    }

    public void finished() {
        isInUse = false;
    }

    public void reset() {
        isBeingServed = false;
        sittingTimeTotal = 0;
        sittingTime = 0;
        seatID = -1;
        isInUse = false;
        // Clearing PathHolder lets the base getter look up the scene's path holder again on the
        // next walk.
        PathHolder = null;
        stopNodeWalk();
        finishedEventName = string.Empty;
    }
}
