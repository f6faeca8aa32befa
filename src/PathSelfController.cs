/*
 * Owns one path square and decides at load time which collectables its cubes carry. The square
 * groups its cubes three ways: all cubes, cubes whose edge side is still open, and corner cubes
 * still available. LoadPathData runs from Start unless the first-time menu is showing. It names
 * the object by square type, then animates or hides the cubes. It then either unregisters the
 * square from PathSwapner and asks for a replacement, or puts a diamond on one random cube and
 * ruby balls on the rest. PathSwapner calls CheckAndGetPossibleSpwanDirection to choose where the
 * next square goes, and the Remove methods let cubes and the swapper prune the shared lists as
 * sides are filled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable min and max pair, so Unity can edit it inline in the Inspector.
/// </summary>
[System.Serializable]
public class RangeX
{
    public int min;
    public int max;
}

//Maintain path cubees or pathSelf
public class PathSelfController : MonoBehaviour
{
    /// <summary>
    /// Edged or Intersected. It sets the object name, decides whether bomb candidates are gathered,
    /// and is the type a replacement square is requested with.
    /// </summary>
    public PathSqareType pathSQaureType;

    /// <summary>
    /// Every cube that still counts in this square. LoadPathData gives each one a collectable, and
    /// an empty list makes the square be torn down and replaced.
    /// </summary>
    public List<RotationAngleForMovingCubes> pathsizeListAll;
    /// <summary>
    /// Cubes whose edge side is still open, pruned by RemoveCubeFromArrayList. When it is empty,
    /// CheckIsThisSideFilled reports every corner as filled.
    /// </summary>
    public List<RotationAngleForMovingCubes> pathsizeList;
	/// <summary>
	/// Corner cubes still free to anchor an intersected square; a corner handed out by
	/// CheckAndGetPossibleSpwanDirection is filled and taken out.
	/// </summary>
	public List<RotationAngleForMovingCubes> PathsizeListintersect;

    /// <summary>
    /// Set by DestorySafely; the next LoadPathData then removes the square as if it were empty.
    /// </summary>
    bool isDestorySafely = false;

    // Start is called before the first frame update
    void Start()
    {
        // While the menu is showing on first launch, no path data is loaded here.
        if (GameKey.isFirstTimeShowMenuScreen)
        {
            return;
        }


        // Normal spawn: the cubes play their rise animation.
        LoadPathData(true);
    }

    //Load randomly squared path
    public void LoadPathData(bool doMoveUpAnimation)
    {
        // The name marks the square's kind in the scene hierarchy.
        if (pathSQaureType == PathSqareType.Edged)
        {
            gameObject.name = "Path_Edged";
        }
        else
        {
            gameObject.name = "Path_Intersected";
        }

        // With animation the child tweens play. Without it, the cube renderers are dropped to
        // local y -10.
        if (doMoveUpAnimation)
        {
            StartAnimationOfALlCube();
        }
        else
        {
            ResetPositionOfAllCubes();
        }

        // A snapshot is iterated so that the count compared below is fixed at the moment of the
        // copy.
        List<RotationAngleForMovingCubes> listPathCubeCopy = new List<RotationAngleForMovingCubes>(pathsizeListAll);

        int listCollaide = 0;
        bool isInitialisegon = false;

        // Counts the cubes reporting gone and stops at the first cube replaced by the start cube.
        // In that case listCollaide is partial, but the flag alone already forces removal.
        foreach (RotationAngleForMovingCubes cube in listPathCubeCopy)
        {

            if (cube.CheckGoneDelete())
            {
                listCollaide++;
            }

            if (cube.CheckIsGoneReplacedByStartCube())
            {
                isInitialisegon = true;
                break;
            }
        }


        // Example: with 4 cubes, 4 gone gives 4 == 4 and the square is discarded. With 3 gone it
        // is kept unless a start-cube replacement was seen.
        if (listCollaide == listPathCubeCopy.Count || isInitialisegon)
        {

            // Unregister from both PathSwapner lists first, so later random anchor picks there
            // never land on this square.
            PathSwapner.Instance.RemovePathSelfControllerFromList(this);
            PathSwapner.Instance.RemoveIntersectedPathSelfControllerFromList(this);

            // Unity defers Destroy to the end of the frame, so the spawn call below still runs
            // with this component alive.
            Destroy(this.gameObject);

            // true makes the swapper spawn this same square type instead of alternating from the
            // previous square; false means a fresh random side, not a replay.
            PathSwapner.Instance.SpawnPathSquareAtEdgeOrIntersect(pathSQaureType, true, false);

            return;
        }


        // Only cubes of a surviving square get their path set up.
        foreach (RotationAngleForMovingCubes cube in listPathCubeCopy)
        {
            cube.SetupCubePath();
        }


        // A square with no cubes left, or one flagged by DestorySafely, leaves every collectable
        // list, the touch array and both path lists, then is replaced. With an empty list the
        // cleanup loop does nothing.
        if (CheckIsEmptyIntersectedSquare() || isDestorySafely)
        {
            foreach (RotationAngleForMovingCubes item in pathsizeListAll)
            {
                PathSwapner.Instance.RemoveCubeFromListALlPossibleCollactabe(item);
                PathSwapner.Instance.RemoveCubeFromListDiamondCollactabe(item);
                PathSwapner.Instance.RemoveCubeFromListBombPossibleCollactabe(item);


                PathSwapner.Instance.RemoveCubeFromListBombPossibleCollactabe(item);

                TouchController.Instance.RemoveMovableCubeFromArray(item);
            }

            PathSwapner.Instance.RemovePathSelfControllerFromList(this);
            PathSwapner.Instance.RemoveIntersectedPathSelfControllerFromList(this);

            Destroy(this.gameObject);

            PathSwapner.Instance.SpawnPathSquareAtEdgeOrIntersect(pathSQaureType, true, false);
        }
        else
        {
            // Pick the diamond cube. The int overload of Random.Range excludes the upper bound, so
            // the index runs from 0 to Count-1.
            int spwanIndex = Random.Range(0, pathsizeListAll.Count);

            // The player's start cube must not hold the diamond. It is removed from
            // pathsizeListAll and the index is drawn again from the shorter list, so it gets no
            // ruby ball either.
            if (pathsizeListAll[spwanIndex].gameObject == PlayerController.Instance.startCube.gameObject)
            {
                RemoveCubeFromAllCubesArrayList(pathsizeListAll[spwanIndex]);


                spwanIndex = Random.Range(0, pathsizeListAll.Count);
            }



            // Exactly one cube gets a diamond and joins listCubeWithDiamonds. All the others get a
            // ruby ball and become the pool hearts are later drawn from.
            for (int i = 0; i < pathsizeListAll.Count; i++)
            {
                if (spwanIndex == i)
                {
                    pathsizeListAll[i].SpwanCollectable(CollectableType.Diamond, true, doMoveUpAnimation);

                    PathSwapner.Instance.listCubeWithDiamonds.Add(pathsizeListAll[i]);
                }
                else
                {
                    pathsizeListAll[i].SpwanCollectable(CollectableType.RubbyBall, true, doMoveUpAnimation);

                    PathSwapner.Instance.listPossibleCubesForColleclable.Add(pathsizeListAll[i]);
                }
            }

            // Runs after both lists are filled, so each diamond cube and the start cube can call
            // RemoveNearbyCubesFromAllCubeList on them.
            PathSwapner.Instance.UpdateAndRemoveListPossibleCollectabale();

            // Bomb candidates are gathered only in intersected squares other than the one holding
            // the start cube.
            if (pathSQaureType == PathSqareType.Intersected &&
                this != PlayerController.Instance.startCube.GetComponent<RotationAngleForMovingCubes>().pathSelfController)
            {
                foreach (RotationAngleForMovingCubes item in pathsizeListAll)
                {
                    // A corner cube qualifies when the square that owns it reports that corner
                    // filled. The Contains check keeps the bomb list free of duplicates.
                    if (item.cubeDirection == PathSqaureSides.IntersectedBottomLeft ||
                        item.cubeDirection == PathSqaureSides.IntersectedBottomRight ||
                        item.cubeDirection == PathSqaureSides.IntersectedTopLeft ||
                        item.cubeDirection == PathSqaureSides.IntersectedTopRight)
                    {
                        if (item.pathSelfController.CheckIsThisSideFilled(item.cubeDirection) &&
                            !PathSwapner.Instance.listPossibleCubeWithBombs.Contains(item))
                        {
                            PathSwapner.Instance.listPossibleCubeWithBombs.Add(item);
                        }
                    }
                }
            }


            // From minBombLevel on, every loaded intersected square bombs all current candidates
            // at once.
            if (pathSQaureType == PathSqareType.Intersected && PlayerController.Instance.GetReachedLevele() >= PlayerController.Instance.minBombLevel)
            {
                PathSwapner.Instance.SpwanCollecatble(CollectableType.SkullBomb);
            }


            // A heart appears on levels that are multiples of 7 while bonus lives are below the
            // cap. For example level 14 gets one and level 15 does not; level 0 also passes the
            // modulo.
            if (PlayerController.Instance.GetReachedLevele() % 7 == 0 && 
                !PlayerController.Instance.IsReachedMaxBonusLifeLimit())
            {
                PathSwapner.Instance.SpwanCollecatble(CollectableType.Heart);
            }


            // Gift logic runs only in normal play. While PathSwapner is batch-loading skipped
            // levels, the enemy check runs instead, except on bonus levels.
            if (!PathSwapner.Instance.isLoadExtralevels)
            {
                // Countdown of loaded squares until the next gift, decremented once per square.
                PlayerController.Instance.nextLeveWithGift -= 1;


                // A gift needs an available reward video, level 2 or higher, a countdown at or
                // below zero, and no gift already out.
                if (IPAdManager.Instance.HasRewardVideoAdForLocation(IPAdManager.location_open_gift)
                    && PlayerController.Instance.GetReachedLevele() >= 2
                    && PlayerController.Instance.nextLeveWithGift <= 0
                    && !PlayerController.Instance.isGiftSpwaned)
                {
                    PlayerController.Instance.isGiftSpwaned = true;
                    // The countdown restarts at 2, 3 or 4, since the int upper bound is excluded.
                    PlayerController.Instance.nextLeveWithGift = Random.Range(2, 5);

                    // The candidate list starts empty for this gift.
                    PathSwapner.Instance.listPossibleCubesForGift.Clear();

                    PathSwapner.Instance.SpwanGiftOnLoad();

                    // The gift is placed after 7 to 11 seconds. The string must match
                    // SpwanCollectableGiftFromPAthSwapner exactly for Invoke to find it.
                    Invoke("SpwanCollectableGiftFromPAthSwapner", Random.Range(7, 12));
                }
            }

            else
            {
                if (!PathSwapner.Instance.IsBonusLevel())
                {
                    PlayerController.Instance.CheckEnemyInstantiateForDirectLoadedLevel();
                }
            }
        }
    }

    /// <summary>
    /// Only sets the flag; the square is removed on the next LoadPathData.
    /// </summary>
    public void DestorySafely()
    {
        isDestorySafely = true;
    }


    /// <summary>
    /// GetComponentsInChildren also returns this object's own tweener and nested ones, so every
    /// tween under the square plays.
    /// </summary>
    public void StartAnimationOfALlCube()
    {
		IPTweener[] childCubes = this.GetComponentsInChildren<IPTweener>();
        foreach (var item in childCubes)
        {
            item.PlayTween();
        }
    }

    /// <summary>
    /// Used instead of the tween when no rise animation is wanted.
    /// </summary>
    public void ResetPositionOfAllCubes()
    {
        foreach (RotationAngleForMovingCubes item in pathsizeListAll)
        {
            item.cubeRenderer.transform.localPosition = new Vector3(0, -10, 0);
        }
    }

    /// <summary>
    /// Target of the delayed Invoke in LoadPathData.
    /// </summary>
    void SpwanCollectableGiftFromPAthSwapner()
    {
        PathSwapner.Instance.SpwanCollecatble(CollectableType.Gift);
    }

    /// <summary>
    /// Edge request: returns a random open edge side of this square, or None when none remain so
    /// the caller tries another square. Corner request: a random corner cube is filled and dropped,
    /// so each corner is handed out once. The controller returned is that cube's own square, which
    /// may not be this one.
    /// </summary>
    public KeyValuePair<PathSqaureSides, PathSelfController> CheckAndGetPossibleSpwanDirection(bool isEdged)
    {
        if (isEdged)
        {
            if (pathsizeList.Count == 0)
            {
                return new KeyValuePair<PathSqaureSides, PathSelfController>(PathSqaureSides.None, this);
            }

            int randomIndex = Random.Range(0, pathsizeList.Count);
            return new KeyValuePair<PathSqaureSides, PathSelfController>
              (pathsizeList[randomIndex].cubeDirection, this);
        }
        else
        {
            if (PathsizeListintersect.Count == 0)
            {
                return new KeyValuePair<PathSqaureSides, PathSelfController>(PathSqaureSides.None, this);
            }

            int randomIndex = Random.Range(0, PathsizeListintersect.Count);


            RotationAngleForMovingCubes randomCube = PathsizeListintersect[randomIndex];


            RemoveIntersectedFromArrayList(randomCube);


            return new KeyValuePair<PathSqaureSides, PathSelfController>
              (randomCube.cubeDirection, randomCube.pathSelfController);
        }
    }

    //Part of PathSelf Duty
    //Remove this cube from pathSelf when this Cube in collide with playerCube
    public void RemoveCubeFromArrayList(RotationAngleForMovingCubes cubeToRemove)
    {
        pathsizeList.Remove(cubeToRemove);
    }


    public void RemoveIntersectedFromArrayList(RotationAngleForMovingCubes cubeToRemove)
    {
        // Delegates to the cube, which fills itself and leaves the intersected list; nothing is
        // removed here directly.
        cubeToRemove.FilltheCubeAndRemoveFromArrayIntersected();
    }



    public void RemoveCubeFromAllCubesArrayList(RotationAngleForMovingCubes cubeToRemove)
    {
        pathsizeListAll.Remove(cubeToRemove);
    }


    public void EmptyPathSizeListAllArray()
    {
        pathsizeListAll.Clear();
    }


    /// <summary>
    /// A cube not in the list is ignored.
    /// </summary>
    public void RemoveElementFromPathsizeListintersect(RotationAngleForMovingCubes cubeToRemove)
    {
        if (PathsizeListintersect.Contains(cubeToRemove))
        {
            PathsizeListintersect.Remove(cubeToRemove);
        }
    }

    /// <summary>
    /// True when no cubes remain, which LoadPathData treats as a used-up square.
    /// </summary>
    public bool CheckIsEmptyIntersectedSquare()
    {
        if (pathsizeListAll.Count <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when no edge cube is open, or when neither edge side next to the requested corner is
    /// still in pathsizeList. Example: for IntersectedTopLeft with only an EdgedRight cube left,
    /// neither top nor left is open, so the corner is filled. Directions that are not corners give
    /// false.
    /// </summary>
    public bool CheckIsThisSideFilled(PathSqaureSides direction)
    {
        bool isFilledTheSide = false;

        // No open edges means every corner counts as filled.
        if(pathsizeList.Count == 0)
        {
            isFilledTheSide = true;
        }


        else if (direction == PathSqaureSides.IntersectedBottomLeft)
        {
            bool isEdgeSideBottomSensor = false;
            bool isEdgesideLeftSensor = false;
            foreach (RotationAngleForMovingCubes cube in pathsizeList)
            {
                if (cube.cubeDirection == PathSqaureSides.EdgedBottom)
                {
                    isEdgeSideBottomSensor = true;
                }
                else if (cube.cubeDirection == PathSqaureSides.EdgedLeft)
                {
                    isEdgeSideBottomSensor = true;
                }
            }
            if (!isEdgeSideBottomSensor && !isEdgesideLeftSensor)
            {
                isFilledTheSide = true;
            }
        }


        else if (direction == PathSqaureSides.IntersectedBottomRight)
        {
            bool isEdgeSideBottomSensor = false;
            bool isEdgeSidRighttSensor = false;
            foreach (RotationAngleForMovingCubes cube in pathsizeList)
            {
                if (cube.cubeDirection == PathSqaureSides.EdgedBottom)
                {
                    isEdgeSideBottomSensor = true;
                }
                else if (cube.cubeDirection == PathSqaureSides.EdgedRight)
                {
                    isEdgeSideBottomSensor = true;
                }
            }
            if (!isEdgeSideBottomSensor && !isEdgeSidRighttSensor)
            {
                isFilledTheSide = true;
            }
        }

        else if (direction == PathSqaureSides.IntersectedTopLeft)
        {
            bool isEdgeSideTopSensor = false;
            bool isEdgesideLeftSensor = false;
            foreach (RotationAngleForMovingCubes cube in pathsizeList)
            {
                if (cube.cubeDirection == PathSqaureSides.EdgedTop)
                {
                    isEdgeSideTopSensor = true;
                }
                else if (cube.cubeDirection == PathSqaureSides.EdgedLeft)
                {
                    isEdgesideLeftSensor = true;
                }
            }
            if (!isEdgeSideTopSensor && !isEdgesideLeftSensor)
            {
                isFilledTheSide = true;
            }
        }

        else if (direction == PathSqaureSides.IntersectedTopRight)
        {
            bool isEdgeSideTopSensor = false;
            bool isEdgesideRightSensor = false;
            foreach (RotationAngleForMovingCubes cube in pathsizeList)
            {
                if (cube.cubeDirection == PathSqaureSides.EdgedTop)
                {
                    isEdgeSideTopSensor = true;
                }
                else if (cube.cubeDirection == PathSqaureSides.EdgedRight)
                {
                    isEdgesideRightSensor = true;
                }
            }
            if (!isEdgeSideTopSensor && !isEdgesideRightSensor)
            {
                isFilledTheSide = true;
            }
        }


        return isFilledTheSide;
    }
}


/// <summary>
/// Serializable wrapper holding a Texture array so it can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class LogoTexture
{
    public Texture[] texure;
}
