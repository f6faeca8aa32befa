using UnityEngine;

/// <summary>
/// Script of Asigning Theme to every Game Screen.
/// </summary>
[System.Serializable]
public class ThemeSelect
{
	/// <summary>
	/// Serializable, so each theme's five colours are editable in the inspector.
	/// </summary>
	public Color _BKG_Top;
	public Color _BKG_Bottom;
	public Color _Static_Main;
	public Color _Movable_Main;
	public Color _HelpArrow;
}
