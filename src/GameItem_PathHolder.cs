/*
 * Holds an ordered list of path nodes, a loop flag and the events an avatar walking the path
 * dispatches at its first and last node.
 */
using UnityEngine;
using DeepThought;

public class GameItem_PathHolder : GameItem {

    public GameItem_PathLocator[] nodes;
    public bool doLoop = false;
    public string firstNodeEvent = string.Empty;
    public string lastNodeEvent = string.Empty;
    public float time = 3;

}
