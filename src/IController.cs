/*
 * Turns a controller on or off; one off overload takes a string.
 */
using UnityEngine;


	public interface IController {
		void EnableController();
		void DisableController();
		void DisableController(string param);
	}
