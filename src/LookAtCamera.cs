/*
 * Turns the object to match the main camera's rotation each frame, then clears the pitch so it
 * stays upright.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private void Update()
	{
		transform.rotation = Camera.main.transform.rotation;
		Vector3 eulerAngles = transform.localRotation.eulerAngles;
		eulerAngles.x = 0f;
		transform.localRotation = Quaternion.Euler(eulerAngles);
	}
}
