/*
 * Builds cafe dishes from three prefab templates fetched in init. Each getter instantiates a
 * template, deactivates the whole copy, reactivates its root, and then reactivates the one
 * container, filling and topping child chosen by name. getCafeItem picks the template by index.
 */
using UnityEngine;
using DeepThought;

public class RecipeModelFacade : TreeItem {
	
	private TreeItem cakeItem;
	private TreeItem iceCreamItem;
	private TreeItem smoothieItem;
	private GameObject cake;
	private GameObject iceCream;
	private GameObject smoothie;
	
	public override void init ()
	{
		iceCreamItem		= FacadeManager.Instance.getItem("prototypes.MixAndMatchPrefabs.iceCream");
		iceCream			= iceCreamItem.Value.GameObject;
		
		cakeItem			= FacadeManager.Instance.getItem("prototypes.MixAndMatchPrefabs.cakes");
		cake				= cakeItem.Value.GameObject;
		
		smoothieItem		= FacadeManager.Instance.getItem("prototypes.MixAndMatchPrefabs.smoothies");
		smoothie			= smoothieItem.Value.GameObject;
	}
	
	public GameObject getCafeItem (int typeIdx, string container, string filling, string topping) {
		
		// Index 0 builds a cake, 1 an ice cream, and any other value a smoothie.
		if(typeIdx == 0) {
			return getCake(container, filling, topping);
		} else if (typeIdx == 1) {
			return getIceCream(container, filling, topping);
		} 
			return getSmoothie(container, filling, topping);
	}
	
	
	public GameObject getCake (string container, string filling, string topping) {
		GameObject newCake = (GameObject)GameObject.Instantiate(cake);
		// Everything is switched off first so that only the children turned on below are shown.
		newCake.SetActiveRecursively(false);
		newCake.active = true;
		
		// Only the last character of each argument is used: container box3 selects child
		// container3, and 12 would select container2; an empty string throws.
		setChildActive(newCake.transform, "container"+container[container.Length-1]);
		setChildActive(newCake.transform, "filling"+filling[filling.Length-1]);
		setChildActive(newCake.transform, "topping"+topping[topping.Length-1]);
		
		return newCake;
	}
	
	public GameObject getIceCream (string container, string filling, string topping) {
		GameObject newIceCream = (GameObject)GameObject.Instantiate(iceCream);
		newIceCream.SetActiveRecursively(false);
		newIceCream.active = true;
		
		setChildActive(newIceCream.transform, "container"+container[container.Length-1]);
		setChildActive(newIceCream.transform, "filling"+filling[filling.Length-1]);
		setChildActive(newIceCream.transform, "topping"+topping[topping.Length-1]);
		
		return newIceCream;
	}
	
	public GameObject getSmoothie (string container, string filling, string topping) {
		GameObject newSmoothie = (GameObject)GameObject.Instantiate(smoothie);
		newSmoothie.SetActiveRecursively(false);
		newSmoothie.active = true;
		
		setChildActive(newSmoothie.transform, "container"+container[container.Length-1]);
		setChildActive(newSmoothie.transform, "filling"+filling[filling.Length-1]);
		setChildActive(newSmoothie.transform, "topping"+topping[topping.Length-1]);
		
		return newSmoothie;
	}
	
	private void setChildActive (Transform parent, string childName) {
		// Checks direct children only and activates every one with that exact name; with no match,
		// nothing is active for that slot.
		for(int i = 0; i < parent.childCount; i++){
			if(parent.GetChild(i).gameObject.name == childName) {
				parent.GetChild(i).gameObject.active = true;
			}
		}
	}
	
}
