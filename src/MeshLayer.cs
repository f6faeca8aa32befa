using UnityEngine;

public class MeshLayer : MonoBehaviour
{
	public int layer;

	private void Update()
	{
		// Applied every frame, so a changed layer value takes effect while running.
		base.gameObject.GetComponent<MeshRenderer>().sortingOrder = layer;
	}
}
