/*
 * Tags and registers the obstacle. DoStep moves and rotates it by move and rotate scaled by delta
 * unless paused. On each physics step that finds it within obstaclesAwayFromCamera ahead of the
 * player, it reports itself through increObstacles.
 */
using UnityEngine;

public class Obstacle : GenericObj
{
	private bool hasRotation;
	public Vector3 rotate = Vector3.zero;
	public Vector3 move = Vector3.zero;

	void Start() 
	{
		gameObject.tag = "obstacle";
		gameObject.layer = 10;

		hasRotation = (rotate != Vector3.zero);
		
		GenericStart (TriggerType.obstacle);

		overview.RegisterObstacle (this);
	}

	void FixedUpdate()
	{
		if((transform.position.x - PlayerController.GetPlayerPos().x) < obstaclesAwayFromCamera)
		{
			overview.increObstacles(this);
		}
	}

	public override void DoStep()
	{
		if(!paused)
		{
			transform.position += move*delta;

			if(hasRotation)
				transform.Rotate(rotate*delta);
		}
	}

	public override void Reset()
	{
		GenericReset ();
	}
}
