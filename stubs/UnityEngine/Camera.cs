// Stand-in for the Unity engine: the camera. Not Unity's code; written from the game's calls.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera cam in FindObjectsOfType<Camera>())
					if (cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera"))
						return cam;
				return null;
			}
		}

		// For an orthographic camera: the screen centre is the camera's position, half the screen
		// height is orthographicSize world units along up (same scale along right), and z goes
		// along forward.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize / (Screen.height * 0.5f);
			return transform.position
				+ transform.right * ((position.x - Screen.width * 0.5f) * unit)
				+ transform.up * ((position.y - Screen.height * 0.5f) * unit)
				+ transform.forward * position.z;
		}
	}
}
