// Stand-in for the Standard Assets CharacterMotor script: each frame it moves the CharacterController on its
// object by the input direction and gravity. No jumping, sliding, moving platforms or acceleration.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterMotorMovement
{
	public float maxForwardSpeed = 3f, maxSidewaysSpeed = 2f, maxBackwardsSpeed = 2f, gravity = 10f, maxFallSpeed = 20f;
	public Vector3 velocity;

	internal CharacterMotorMovement Copy() { return (CharacterMotorMovement)MemberwiseClone(); }
}

public class CharacterMotor : MonoBehaviour, ICopiedState
{
	public bool canControl = true;

	/// <summary>Set by the scripts in world space; its length (which may exceed 1) scales the speed.</summary>
	public Vector3 inputMoveDirection;

	public CharacterMotorMovement movement = new CharacterMotorMovement();

	CharacterController controller;

	void Update()
	{
		if (!controller) controller = GetComponent<CharacterController>();
		float dt = Time.deltaTime;
		if (!controller || dt <= 0f) return;
		Vector3 local = canControl ? transform.InverseTransformDirection(inputMoveDirection) : Vector3.zero;
		local.y = 0f;
		float amount = local.magnitude;
		Vector3 horizontal = Vector3.zero;
		if (amount > 1e-6f)
		{
			Vector3 dir = local / amount;
			float forward = dir.z > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
			horizontal = transform.TransformDirection(new Vector3(dir.x * movement.maxSidewaysSpeed, 0f, dir.z * forward) * amount);
		}
		float fall = controller.isGrounded ? -1f : Mathf.Max(movement.velocity.y - movement.gravity * dt, -movement.maxFallSpeed);
		controller.Move(new Vector3(horizontal.x, fall, horizontal.z) * dt);
		movement.velocity = controller.velocity;
	}

	// Instantiate copies the movement settings rather than sharing them.
	void ICopiedState.Copied(Component source, Dictionary<Object, Object> map)
	{
		movement = ((CharacterMotor)source).movement?.Copy();
	}
}
