/*
 * Rotates the object about z at rotationSpeed degrees per second while play is set. Each frame it
 * gives p1 and p2 the inverse of its local rotation, so they orbit without turning; playCW,
 * playCCW and pause switch it.
 */
using UnityEngine;

public class TutorialCharRotate : MonoBehaviour 
{
	public Transform p1;
	public Transform p2;

	public bool play;

	public bool clockwise = true;
	public float rotationSpeed = 100;
	Vector3 clockwiseAxis = new Vector3(0, 0, -1);
	Vector3 counterclockwiseAxis = new Vector3(0, 0, 1);

	void Update()
	{
		if(play)
		{
			if(clockwise)
			{
				transform.Rotate(clockwiseAxis * Time.deltaTime * rotationSpeed);

				// keep players rotation still
				p1.transform.localRotation = Quaternion.Inverse(transform.transform.localRotation);
				// A parent at 90° gives each child -90° local, so their net rotation stays 0.
				p2.transform.localRotation = Quaternion.Inverse(transform.transform.localRotation);
			}
			else
			{
				transform.Rotate(counterclockwiseAxis * Time.deltaTime * rotationSpeed);

				// keep players rotation still
				p1.transform.localRotation = Quaternion.Inverse(transform.transform.localRotation);
				p2.transform.localRotation = Quaternion.Inverse(transform.transform.localRotation);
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
