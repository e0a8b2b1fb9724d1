/*
 * Character queries: walk and current speed, direction and strafe side, plus flags for movement,
 * jumping, grounding, targeting, facing and death.
 */
using UnityEngine;


	public interface ICharacterMetrics {
		float GetWalkSpeed();
		float GetSpeed();
		Vector3 GetDirection();
		int GetStrafeDirection();
		bool IsMovingBackwards();
		bool IsJumping();
		bool IsGrounded();
		bool HasJumpReachedApex();
		bool IsGroundedWithTimeout();
		bool IsControlledDescent();
		bool IsTargeting();
		bool IsSelfAnimating();
		bool IsFacingOpposite();
		bool IsDead();
	}
