/*
 * Rotates the object at 30 degrees per second while play is set, clockwise about -z or
 * counterclockwise about +z; playCW, playCCW and pause switch between these.
 */
using UnityEngine;

public class SwingRotation : MonoBehaviour 
{
	public bool play;

    int rotationSpeed = 30;
	public bool clockwise = true;
	Vector3 clockwiseAxis = new Vector3(0, 0, -1);
	Vector3 counterclockwiseAxis = new Vector3(0, 0, 1);

	void Update()
	{
		if(play)
		{
			if(clockwise)
			{
				transform.Rotate(clockwiseAxis * Time.deltaTime * rotationSpeed);
			}
			else
			{
				transform.Rotate(counterclockwiseAxis * Time.deltaTime * rotationSpeed);
			}
		}
	}

	public void playCW()
	{
		play = true;
		clockwise = true;
	}
	public void playCCW()
	{
		play = true;
		clockwise = false;
	}
	public void pause()
	{
		play = false;
	}

}
