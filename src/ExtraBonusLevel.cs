/*
 * Holds a bonus run of path cubes. On creation it moves the player's start to the bonus start
 * cube, links the last bonus cube to the regular cube after it and enables the bonus cubes'
 * colliders. FallDownBonusExtraCubes then drops cubes the player has passed. After the last one
 * falls, it restores touch input and deactivates the bonus object.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ExtraBonusLevel : MonoBehaviour
{
    [HideInInspector] public static ExtraBonusLevel Instance = null;
    public GameObject bonusStartLevel;
    public List<GameObject> bonusLevleCubes;
    public GameObject nextCubeToBonusCube;

    private void Awake()
    {
        // Only the first instance redirects the start cube; later instances remove just this
        // component and leave their GameObject.
        if (Instance == null)
        {
            Instance = this;
            PlayerController.Instance.ChangeStartCube(bonusStartLevel.transform);
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        Vector3 p1 = bonusLevleCubes[bonusLevleCubes.Count - 1].transform.position;
        Vector3 direction = bonusLevleCubes[bonusLevleCubes.Count - 1].transform.right;
        RaycastHit hit;
        // Searches up to 5 units along the last bonus cube's right axis on layer 8 for the next
        // cube, then sets that cube's starting angle.
        if (Physics.Raycast(p1, direction, out hit, 5.0f, 1 << 8))
        {
            nextCubeToBonusCube = hit.collider.gameObject;
            nextCubeToBonusCube.GetComponent<RotationAngleForMovingCubes>().SetStartingAngle(1);
        }

        foreach (GameObject child in bonusLevleCubes)
        {
            child.GetComponent<BoxCollider>().enabled = true;
        }

    }
    public bool IsExtraBonusCube(Transform checkT)
    {
        if (bonusLevleCubes.Count == 0)
        {
            // An empty list destroys the bonus object at the end of the frame; the check below
            // still runs and returns false.
            Destroy(this.gameObject);
        }
        if (bonusLevleCubes.Contains(checkT.gameObject))
        {
            return true;
        }
        return false;
    }

    public void FallDownBonusExtraCubes(Transform currentPathCube)
    {
        Transform currentRenderCube = currentPathCube.GetComponent<RotationAngleForMovingCubes>().cubeRenderer.transform;
        currentPathCube.GetComponent<Collider>().enabled = false;

        // The tween id is the render object, so a cube that is already falling is not queued
        // twice.
        if (!DOTween.IsTweening(currentRenderCube.gameObject))
            currentRenderCube.DOLocalMoveY(-20f, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).SetId(currentRenderCube.gameObject).OnComplete(() =>
            {
                currentRenderCube.gameObject.SetActive(false);
                int pathIndex = bonusLevleCubes.IndexOf(currentPathCube.gameObject);
                // IndexOf gives -1 for a cube not in the list, so only the last listed cube
                // restores touch and hides the bonus object.
                if (pathIndex >= bonusLevleCubes.Count - 1)
                {
                    TouchController.Instance.enableTouch = true;
                    gameObject.SetActive(false);
                }
            });

        if (!PathSwapner.Instance.IsBonusLevel())
        {

            // Outside the bonus level the previous cube falls too. Index 0 is never dropped here:
            // passing index 1 leaves the first cube standing, while passing index 3 drops index 2.
            int decrModIndex = (bonusLevleCubes.IndexOf(currentPathCube.gameObject) - 1);
            if (decrModIndex > 0)
            {
                GameObject pathCube = bonusLevleCubes[decrModIndex].gameObject;
                Transform currentRenderCube0 = pathCube.GetComponent<RotationAngleForMovingCubes>().cubeRenderer.transform;
                if (!DOTween.IsTweening(currentRenderCube0))
                    currentRenderCube0.DOLocalMoveY(-20f, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).SetId(currentRenderCube0).OnComplete(() =>
                    {
                        currentRenderCube0.gameObject.SetActive(false);
                    });
            }
        }
    }

}
