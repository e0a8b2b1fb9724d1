/*
 * Declares a game item type that adds nothing to its base class.
 */
using UnityEngine;
using DeepThought;

public class GameItem_ClickableItem : GameItem {

}
