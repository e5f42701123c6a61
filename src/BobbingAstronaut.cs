/*
 * Bobs the object between its start and a point 15.05 units above it, at a random 0.05–0.065 units
 * per physics step, rerolled on each return to the start.
 */
using UnityEngine;

public class BobbingAstronaut : MonoBehaviour 
{
	Vector3 pos1;
	Vector3 pos2;
	Vector3 offset;

	float moveSpeed;
	Vector3 moveTo;

	void Start()
	{
		moveSpeed = Random.Range(0.05f,0.065f);

		offset = Vector3.down;
		offset.y = 15.05f; 

		pos1 = transform.localPosition;
		pos2 = transform.localPosition + offset;
	}

	void FixedUpdate()
	{
		if (transform.localPosition == pos1)
		{
			moveTo = pos2;
			moveSpeed = Random.Range(0.05f,0.065f);
		}

		if (transform.localPosition == pos2)
		{
			moveTo = pos1;
		}

		transform.localPosition = Vector3.MoveTowards(transform.localPosition, moveTo, moveSpeed);
	}
}
