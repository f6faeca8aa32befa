// Stand-in for the Unity engine: UI components (UnityEngine.UI) and the EventSystems namespace.
// Not Unity's code; written from the game's calls. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		float current;

		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class Button : Behaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	// Only so that the namespace exists for `using UnityEngine.EventSystems;`.
	internal class NamespaceMarker
	{
	}
}
