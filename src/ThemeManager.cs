/*
 * Keeps the first instance in a static field and, when asked, copies the five colours of one theme
 * onto the two background materials, the help-arrow material and PathController's static and
 * movable materials.
 */
using UnityEngine;

/// <summary>
/// Applies a theme's five colours to the background, cube and help arrow materials.
/// </summary>
public class ThemeManager : MonoBehaviour
{
    public static ThemeManager instance = null;

    public ThemeSelect[] themes;

    public Material bkgTopMaterial;
    public Material bkgBottomMaterial;
    public Material helpArrowMaterial;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }

    public void SetThemeAtIndex(int index)
    {
        ThemeSelect theme = themes[index];

        bkgTopMaterial.color = theme._BKG_Top;
        bkgBottomMaterial.color = theme._BKG_Bottom;
        PathController.Instance.staticMaterial.color = theme._Static_Main;
        PathController.Instance.movableMaterial.color = theme._Movable_Main;
        helpArrowMaterial.color = theme._HelpArrow;
    }
}
