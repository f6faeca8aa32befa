/*
 * Applies the layer value to the renderer's sorting order every frame, so changes take effect at
 * once.
 */
using UnityEngine;

public class MeshLayer : MonoBehaviour
{
	public int layer;

	private void Update()
	{
		GetComponent<MeshRenderer>().sortingOrder = layer;
	}
}
