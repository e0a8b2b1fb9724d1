/*
 * Camera contract: toggling control, moving to a camera, a position or a target over a time,
 * moving back, checking whether a move is running and naming a camera for afterwards.
 */
using UnityEngine;



	public interface ICameraScript {
		void SetEnableControl(bool enable);
		void TransitionToMovingCamera(Camera toCamera, bool positionOnly, float time);
		void TransitionTo(Camera toCamera, bool positionOnly, float time);
		void TransitionTo(Vector3 position, Vector3 target, float time);
		void TransitionTo(Vector3 position, float time);
		void TransitionBack(float time);
		bool IsTransitioning();
		void SetPostTransitionCamera(string name);
	}
