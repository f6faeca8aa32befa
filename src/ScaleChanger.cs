/*
 * Scales this object uniformly each frame from the main camera's orthographic size.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleChanger : MonoBehaviour
{
	void Update ()
	{
		float scale = Camera.main.orthographicSize / 12.66f ;
		transform.localScale = new Vector3(scale ,scale ,scale);
	}
}
