/*
 * Tree node type with no behaviour beyond what TreeItem provides.
 */
using UnityEngine;
using DeepThought;

public class CafeControllerFacade : TreeItem {

    public CafeControllerFacade () : base () {
    }

}
