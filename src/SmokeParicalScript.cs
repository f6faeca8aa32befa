using UnityEngine;

/// <summary>
/// Spawns the landing smoke in the world and the smoke for the menu characters.
/// </summary>
public class SmokeParicalScript : MonoBehaviour
{
    public static SmokeParicalScript instance = null;

    public GameObject smokePrefab;
    public GameObject smokePrefabForUI;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }

    public void SmokeParicalInstantiate(Vector3 position)
    {
        Instantiate(smokePrefab, position, Quaternion.identity);
    }

    public void SmokeParicalInstantiateForUI(Vector3 position)
    {
        Instantiate(smokePrefabForUI, position, Quaternion.identity);
    }
}
