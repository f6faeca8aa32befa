using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On every pickup: knows its cube, hides and shows its visuals (its children) while an enemy stands
/// on that cube, and lets the tutorial's fake bomb go off.
/// </summary>
public class DiamondCollision : MonoBehaviour
{
    public RotationAngleForMovingCubes rotationCubeScript;

    // Only the children that were showing are hidden, so showing again leaves the rest as it was.
    List<GameObject> hiddenChildren = new List<GameObject>();

    public void HideCollectableWithMap()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                child.SetActive(false);
                hiddenChildren.Add(child);
            }
        }
    }

    public void ShowCollectableWithMap()
    {
        foreach (GameObject child in hiddenChildren)
        {
            child.SetActive(true);
        }
        hiddenChildren.Clear();
    }

    public void BombBlastFake()
    {
        SoundManager.Instance.PlayFakeBombSound();
        Destroy(gameObject);
    }
}
