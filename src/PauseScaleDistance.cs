/*
 * Each frame, sets the local z-offset inversely proportional to the main camera's orthographic
 * size.
 */
using UnityEngine;
public class PauseScaleDistance : MonoBehaviour {
    void Update() {
        var zoom = Camera.main.orthographicSize / 18.88f;
        // Example: size 18.88 gives zoom 1, so local z becomes about -2.8.
        var z = 2.799999f / zoom;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -z);
    }
}
