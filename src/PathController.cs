using UnityEngine;

/// <summary>
/// The scene's shared assets for the path: HUD references, logo textures, pickup and enemy prefabs,
/// the cube materials and the colours the cubes and character tiles use.
/// </summary>
public class PathController : MonoBehaviour
{
    public static PathController Instance = null;

    // The UI camera turns the HUD icons' screen positions into world positions.
    public Camera uiCamera;
    public Transform diamondIconRef;
    public Transform heartIconRef;

    public LogoTexture[] logoTexture;

    public GameObject EnemyMapPref;
    public GameObject giftPref;
    public GameObject rubbyBallPref;
    public GameObject diamondPref;
    public GameObject heartPref;
    public GameObject skullBombPref;

    public Material movableMaterial;
    public Material staticMaterial;

    public Color diamondCubeColour;
    public Color heartCubeColour;
    public Color bombCubeColour;
    public Color giftCubeColour;
    public Color movableCubeColor;
    public Color staticCubeColor;
    public Color movableCubeColorPlayerName;
    public Color staticCubeColorPlayerName;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }
}
