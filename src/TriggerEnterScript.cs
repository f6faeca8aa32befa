/*
 * Keeps the transform of the latest PathCube-tagged collider entering this trigger; nothing clears
 * it on exit.
 */
using UnityEngine;

public class TriggerEnterScript : MonoBehaviour
{
	public Transform currentCube;

	private void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("PathCube")) {
			currentCube = other.gameObject.transform;
		}
	}
}
