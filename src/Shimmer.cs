/*
 * Sweeps a faint white highlight right by 12 units every 0.1 s from x -50 while alpha falls from
 * 0.2 by 0.02 per step; after 11 steps x is 82 and it snaps back.
 */
using UnityEngine;

public class Shimmer : MonoBehaviour 
{
	tk2dSprite shimmer { get { return transform.GetComponent<tk2dSprite>(); } }
	Color colour;
	float i;

	void Start()
	{
		colour = Color.white;
		colour.a = 0.2f;

		transform.localPosition = new Vector3(-50, 0, 0);

		InvokeRepeating("FCShimmer", 0,0.1f);
	}

	void Update()
	{
	}

	void FCShimmer()
	{
		if (transform.localPosition.x >= 75) 
		{
			transform.localPosition = new Vector3(-50, 0, 0);
			colour.a = 0.2f;
		}
		else
		{
			transform.Translate(12, 0, 0);
			colour.a -= 0.02f;

		}

		shimmer.color = colour;
	}

}
