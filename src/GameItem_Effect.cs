/*
 * Turns a particle effect on and off through "show" and "hide" events or direct calls, preferring
 * the legacy particleEmitter and otherwise setting the particleSystem's emission rate. show can
 * start an optional countdown after which Update hides the effect.
 */
using UnityEngine;
using DeepThought;

public class GameItem_Effect : GameItem {
    public int normalEmmisionRate = 10;
    /// <summary>
    /// A negative value (the default -1) means show starts no countdown and the effect runs until
    /// hide; e.g. 2 hides it 2 seconds after show.
    /// </summary>
    public float lifeTimeTotal = -1;
    private float lifeTime = -1;
    public override void receiveEvent(TreeItem eventTreeItem) {

        string eventName = eventTreeItem.getItem("event").Value.String;
        switch(eventName) {
        case "show":
            show();
            break;
        case "hide":
            hide();
            break;
        }

        base.receiveEvent(eventTreeItem);
    }

    private void Update() {
        if (lifeTime < 0) {
            return;
        }
        lifeTime -= Time.deltaTime;
        // lifeTime goes negative when it expires, so hide is called once and later frames return
        // early.
        if (lifeTime < 0) {
            hide();
        }
    }

    public void show() {
        lifeTime = lifeTimeTotal;
        if (particleEmitter != null) {
            particleEmitter.emit = true;
        }else{
            particleSystem.emissionRate = normalEmmisionRate;
        }
    }

    public void hide() {
        if (particleEmitter != null) {
            particleEmitter.emit = false;
        }else{
            particleSystem.emissionRate = 0f;
        }
    }

    public void setEmitionRate(float val) {
        if (particleSystem != null) {
            particleSystem.emissionRate = val;
        }
    }
}
