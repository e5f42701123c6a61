using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera it sits on for a moment, then puts it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
	private const float duration = 0.5f;
	private const float amount = 10f;

	private Vector3 restPosition;
	private bool shaking;

	public void Shake()
	{
		if (!shaking) {
			restPosition = transform.localPosition;
		}
		StopAllCoroutines();
		StartCoroutine(DoShake());
	}

	IEnumerator DoShake()
	{
		shaking = true;
		float t = 0;
		while (t < duration) {
			transform.localPosition = restPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
			yield return null;
			t += Time.deltaTime;
		}
		transform.localPosition = restPosition;
		shaking = false;
	}
}
