/*
 * Turns an object's y rotation toward a target angle and keeps blending a named animation, both
 * set by events. Update eases the turn with a step proportional to the remaining difference, so it
 * slows as it approaches.
 */
using UnityEngine;
using DeepThought;

public class GameItem_General : GameItem {
    private float targetYAngle;
    public float spinSpeed = 5f;
    private bool doSpinShortestAngle = true;

    private string animName = string.Empty;

	private void Start () {
        targetYAngle = transform.eulerAngles.y;
	}
	
	private void Update () {
        if (animName.Length > 0 && animation != null) {
            animation.Blend(animName);
        }
        // MoveTowards and MoveTowardsAngle land exactly on the target, so this exact comparison
        // eventually stops the updates.
        if (targetYAngle == transform.eulerAngles.y){ return;}

        Vector3 curRot = transform.eulerAngles;
        // The step scales with the remaining gap, e.g. 90 degrees left, spinSpeed 5 and a 0.02 s
        // frame give a 9 degree step. The gap is the plain numeric difference in both modes.
        float step = Time.deltaTime * Mathf.Abs(targetYAngle - transform.eulerAngles.y) * spinSpeed;
        if (doSpinShortestAngle) {
            // MoveTowardsAngle takes the short way across 0/360, while MoveTowards goes
            // numerically, e.g. 350 to 10 passes through 180.
            curRot.y = Mathf.MoveTowardsAngle(transform.eulerAngles.y, targetYAngle, step);
        }else{
            curRot.y = Mathf.MoveTowards(transform.eulerAngles.y, targetYAngle, step);
        }

        transform.eulerAngles = curRot;
	}

    public override void receiveEvent(TreeItem eventTreeItem) {


        string eventName = eventTreeItem.getItem("event").Value.String;
        switch(eventName) {
        case "targetAngle":
            targetYAngle = eventTreeItem.getItem("angle").Value.Float;
            // speed keeps its previous value when absent, but doSpinShortestAngle returns to true
            // on every event that omits it.
            spinSpeed = eventTreeItem.getItem("speed") == null ? spinSpeed : eventTreeItem.getItem("speed").Value.Float;
            doSpinShortestAngle = eventTreeItem.getItem("doSpinShortestAngle") == null ? true : eventTreeItem.getItem("doSpinShortestAngle").Value.Bool;
            break;
        case "playAnim":
            animName = eventTreeItem.getItem("anim").Value.String;
            animation.Play(animName);
            break;
        }
        base.receiveEvent(eventTreeItem);
    }

    public void hide(){
        setVisible(false);
    }
    public void show(){
        setVisible(true);
    }

    private void setVisible(bool isVisible) {
        // Without a renderer on the object itself, every renderer in its children is toggled
        // instead.
        if (renderer == null) {
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers) {
                r.enabled = isVisible;
            }
        }else{
            renderer.enabled = isVisible;
        }
    }
}
