using UnityEngine;
using DG.Tweening;

/// <summary>
/// Changes its renderer's colour, tweened or at once, then runs toDo.
/// </summary>
public class MegicMaterial : MonoBehaviour
{
    public void ChangeDOColour(Color colour, float seconds, bool isAnimaion, System.Action toDo = null)
    {
        // Renderer.material is this renderer's own copy, so each cube keeps its own colour.
        Material material = GetComponent<Renderer>().material;

        if (isAnimaion)
        {
            material.DOColor(colour, seconds).OnComplete(() =>
            {
                if (toDo != null)
                    toDo();
            });
        }
        else
        {
            material.color = colour;
            if (toDo != null)
                toDo();
        }
    }
}
