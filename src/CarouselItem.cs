/*
 * Wraps a carousel tree node. Its string value becomes the item name, and the lock flag and money
 * are read and written directly on the isLocked and money child nodes.
 */
using UnityEngine;
using System;
using DeepThought;

public class CarouselItem {

    private TreeItem _treeItem;
    public GameObject gameObject;
    public string name = string.Empty;

    private TreeItem _isLockedItem;

    private TreeItem _moneyItem;

    public CarouselItem (TreeItem treeItem) {
        _treeItem = treeItem;
        name = _treeItem.Value.String;
        _isLockedItem = treeItem.getItem("isLocked");
        _moneyItem = treeItem.getItem("money");
    }

    public GameObject createGameObject () {
        // The name also serves as the Resources path of the prefab that gets instantiated.
        var g = (GameObject)Resources.Load(name);
        gameObject = (GameObject)GameObject.Instantiate(g);
        return gameObject;
    }

    public bool isLocked {
        get {
            return _isLockedItem.Value.Bool;
        }
        set {
            _isLockedItem.Value.Bool = value;
        }
    }

    public int money {
        get {
            return _moneyItem.Value.Int;
        }
        set {
            _moneyItem.Value.Int = value;
        }
    }
}
