/*
 * Spins the object about z at a random speed from the inspector range, with the direction set by
 * its parity: even gives +z, odd gives -z.
 */
using UnityEngine;

public class SlowRotation : MonoBehaviour
{
	public int minSpeed;
	public int maxSpeed;
	private int randomSpeed;
	Vector3 zAxis = new Vector3(0, 0, 1);

	void Start()
	{
		randomSpeed = Random.Range(minSpeed, maxSpeed);
		
		if(randomSpeed % 2 == 0)
		{
			zAxis = new Vector3(0, 0, 1);
		}
		else
		{
			zAxis = new Vector3(0, 0, -1);
		}
	}

	void Update()
	{
		transform.Rotate(zAxis * Time.deltaTime * randomSpeed);
	}
}
