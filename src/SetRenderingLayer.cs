/*
 * Applies the chosen sorting layer and order to the renderer on start, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRenderingLayer : MonoBehaviour 
{
	public string sortingLayer = "Background";
	public int sortingOrder = -1;

	void Start () 
	{
		GetComponent<Renderer>().sortingLayerName = sortingLayer;
		GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
}
