/*
 * Drifts the object left and spins it about z at speeds picked once in Start from the inspector
 * ranges, upper bound excluded; an even rotation speed spins about +z, odd about -z.
 */
using UnityEngine;

public class MovementX : MonoBehaviour
{
	public int minSpeed;
	public int maxSpeed;
	private int randomSpeed;

	public int minRotationSpeed;
	public int maxRotationSpeed;
	private int randomRotationSpeed;

	Vector3 xAxis = new Vector3(-1, 0, 0);
	Vector3 zAxis = new Vector3(0, 0, 1);

	void Start()
	{
		randomSpeed = Random.Range(minSpeed, maxSpeed);
		randomRotationSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);
		zAxis = new Vector3(0, 0, ((randomRotationSpeed % 2 == 0) ? 1 : -1)); 
	}

	void Update()
	{		
		transform.Translate(xAxis * Time.deltaTime * randomSpeed);
		transform.Rotate(zAxis * Time.deltaTime * randomRotationSpeed);
	}
}
