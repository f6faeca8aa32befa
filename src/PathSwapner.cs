/*
 * Spawns path squares next to existing ones and keeps the shared registries that squares, cubes
 * and the player read. SpawnPathSquareAtEdgeOrIntersect picks an anchor square and asks it for a
 * free side through CheckAndGetPossibleSpwanDirection. It offsets from the anchor by 20 on one
 * axis for edges or 10 on both axes for corners, instantiates gPathSqaure under PathParent and
 * registers it. Each choice is appended to the static ListSquareSequenceDirection, and replays
 * read currentSequenceDirection instead. PathSelfController.LoadPathData fills the diamond, heart,
 * bomb and gift lists, and SpwanCollecatble consumes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Purpose :
//Spwan Path(collider) is the duty of Swapner
public class PathSwapner : MonoBehaviour
{
    //Main static propert IMP
    public static PathSwapner Instance = null;

    //reference
    public Transform PathParent;
    /// <summary>
    /// Prefab instantiated for every new square; it must carry a PathSelfController.
    /// </summary>
    public GameObject gPathSqaure;
    /// <summary>
    /// Square the next spawn is measured from. It is seeded in the Inspector and registered in
    /// Awake. Each spawn points it first at the chosen anchor, then at the new instance.
    /// </summary>
    public GameObject previosPath;

    /// <summary>
    /// Gift object made by SpwanGiftOnLoad; null until then.
    /// </summary>
    private GameObject giftReference = null;


    //list
    [HideInInspector] public List<PathSelfController> lSqaurePathArray = new List<PathSelfController>();
    /// <summary>
    /// Squares that can anchor corner spawns. Replayed intersected spawns index into this list.
    /// </summary>
    public List<PathSelfController> lIntersectedSqaurePathArray = new List<PathSelfController>();


    //IMP static properties for sequence direction
    public static List<KeyValuePair<PathSqaureSides, int>> ListSquareSequenceDirection 
        = new List<KeyValuePair<PathSqaureSides, int>>();

    int spwanIndex = 0;

    /// <summary>
    /// Copy of the static sequence taken in Awake, so later additions to the static list do not
    /// appear in it.
    /// </summary>
    List<KeyValuePair<PathSqaureSides, int>> currentLSDirection;

    bool isAllLevelLoaded = false;
	/// <summary>
	/// NonSerialized keeps Unity from saving this flag with the scene, so it starts false and
	/// changes only from code.
	/// </summary>
	[System.NonSerialized]
    public bool isBonusLevel = false;

    /// <summary>
    /// Static, so its value is shared by all instances rather than stored per spawner.
    /// </summary>
    public static bool isFirstLevelStart = true;


    /// <summary>
    /// Ruby-ball cubes; hearts are drawn from here.
    /// </summary>
    public List<RotationAngleForMovingCubes> listPossibleCubesForColleclable = 
      new List<RotationAngleForMovingCubes>();


    /// <summary>
    /// Cubes holding a diamond; their neighbours are pruned in
    /// UpdateAndRemoveListPossibleCollectabale.
    /// </summary>
    public List<RotationAngleForMovingCubes> listCubeWithDiamonds =
        new List<RotationAngleForMovingCubes>();


    /// <summary>
    /// Corner cubes waiting for a skull bomb; the list is emptied each time bombs are spawned.
    /// </summary>
    public List<RotationAngleForMovingCubes> listPossibleCubeWithBombs =
      new List<RotationAngleForMovingCubes>();


    /// <summary>
    /// Cubes allowed to take a gift. The list is cleared when a gift is scheduled and filtered
    /// again before placement.
    /// </summary>
    public List<RotationAngleForMovingCubes> listPossibleCubesForGift = 
      new List<RotationAngleForMovingCubes>();



    /// <summary>
    /// Cubes whose image AddMiddleCubeInArray enables.
    /// </summary>
    public List<RotationAngleForMovingCubes> listMiddleCubeForImage =
        new List<RotationAngleForMovingCubes>();



    public List<RotationAngleForMovingCubes> listCuebWithBomb =
      new List<RotationAngleForMovingCubes>();

    public List<EnemyController> lEnemyController = new List<EnemyController>();


    ///DIrct point

    public bool isLoadExtralevels = false;

    /// <summary>
    /// Number of squares still to spawn in a direct load, set by LoadDirectLevel.
    /// </summary>
    private int loadDirectLevelOnStart = 2;

    /// <summary>
    /// The recorded entry that replay spawns read, used when isAlreadyGeneraed is true.
    /// </summary>
    private static KeyValuePair<PathSqaureSides, int> currentSequenceDirection =
        new KeyValuePair<PathSqaureSides, int>();

    //////// Singelton Method Follow
    private void OnEnable()
    {
        // Subscribed while enabled so that a restart after a win spawns an edge square. OnDisable
        // removes the handler again.
        PlayerController.OnGameRestartAfterWin += GameRestartAfterWin;
    }

    private void OnDisable()
    {
        PlayerController.OnGameRestartAfterWin -= GameRestartAfterWin;
    }

    private void Awake()
    {
        // Singleton: the first instance wins. Destroy(this) removes only this component, and the
        // rest of Awake still runs.
        if (Instance == null)
        {
            Instance = this;
        }
        else Destroy(this);

        // The seeded starting square joins both lists so it can anchor either kind of spawn.
        lSqaurePathArray.Add(previosPath.GetComponent<PathSelfController>());
        lIntersectedSqaurePathArray.Add(previosPath.GetComponent<PathSelfController>());





        currentLSDirection = new List<KeyValuePair<PathSqaureSides, int>>(ListSquareSequenceDirection);
    }

    public void LoadDirectLevel(int skipLevel)
    {
        // The flag makes LoadPathData skip gift logic and keeps the coroutine loop running.
        isLoadExtralevels = true;
        loadDirectLevelOnStart = skipLevel;

        StartCoroutine(SpwanMoreLevel());
    }

    IEnumerator SpwanMoreLevel()
    {
        // The level shown is one past skipLevel, e.g. skipLevel 4 shows level 5.
        PlayerController.Instance.UpdateOnlyLevleReachedUI(loadDirectLevelOnStart + 1);

        PlayerController.Instance.UpdateChangeForDirectLevelLoad(loadDirectLevelOnStart + 1);


        // Reaching the enemy level by skipping marks the enemy help as already seen.
        if (loadDirectLevelOnStart + 1 >= PlayerController.Instance.minEnemyLevel)
        {
            PlayerPrefsX.SetBool(GameKey.kprefEnemyFirstTimeHelpDone, true);
        }



        // Each pass spawns one edge square, then waits 0.01 s. With skipLevel 3 there are three
        // spawns, then a fourth pass clears the flag and the loop ends after one more wait.
        while (isLoadExtralevels)
        {
            if (loadDirectLevelOnStart > 0)
            {
                loadDirectLevelOnStart--;
                PlayerController.Instance.UpdateOnlyLevelReachedData();

                // false for isConsiderTypeBool makes the type alternate from the previous square
                // rather than follow the Edged argument.
                SpawnPathSquareAtEdgeOrIntersect(PathSqareType.Edged, false, false);
            }

            else
            {
                isLoadExtralevels = false;
            }

            yield return new WaitForSeconds(0.01f);
        }

        yield return null;
    }
        
    void Update()
    {
    }

    /// Repeated path if u r getting
    /// reshuffle Sequence dirrection vector which the cube is spwaning
    public void SpawnPathSquareAtEdgeOrIntersect(PathSqareType isSquareTypeEdged,
        bool isConsiderTypeBool, bool isAlreadyGeneraed)
    {
        // Bonus levels grow no new squares.
        if(IsBonusLevel())
        {
            return;
        }

        Vector3 nextSpwanVector = Vector3.zero;

        // Default for edge spawns: a full square width along one axis.
        int delta = 20;

        bool isSpwanEdgeOrIntersect = true;
               

        // Nothing is spawned without a previous square to start from.
        if (previosPath != null)
        {
            // With isConsiderTypeBool, a request for Intersected spawns a corner square and any
            // other request spawns an edge square. Otherwise the type opposite the previous square
            // is used, so edged and intersected squares alternate. Example: an intersected spawn
            // from an anchor at (0,0,0) toward TopRight lands at (10,0,10).
            if (isConsiderTypeBool)
            {
                if (isSquareTypeEdged == PathSqareType.Intersected)
                {
                    isSpwanEdgeOrIntersect = false;
                    delta = 10;
                }

                
            }
            else
            {
                if (previosPath.GetComponent<PathSelfController>().pathSQaureType == PathSqareType.Edged)
                {
                    isSpwanEdgeOrIntersect = false;
                    delta = 10;
                }
            }







            PathSqaureSides checkPossibleSides = PathSqaureSides.None;

            PathSelfController pathSelf = null;


            int index = 0;


            if(isSpwanEdgeOrIntersect)
            {
                // Edge anchors come from lSqaurePathArray. Random picks repeat until a square
                // reports an open side.
                List<PathSelfController> listPathSelf = lSqaurePathArray;

                while (checkPossibleSides == PathSqaureSides.None)
                {
                    // A replay uses the recorded side and index directly, with no new random pick.
                    if (isAlreadyGeneraed)
                    {
                        checkPossibleSides = currentSequenceDirection.Key;
                        index = currentSequenceDirection.Value;

                        pathSelf = listPathSelf[index];

                        previosPath = pathSelf.gameObject;
                    }
                    else
                    {
                        index = Random.Range(0, listPathSelf.Count);

                        pathSelf = listPathSelf[index];
                  
                        previosPath = pathSelf.gameObject;

                        checkPossibleSides = pathSelf.CheckAndGetPossibleSpwanDirection(isSpwanEdgeOrIntersect).Key;
                    }
                }
            }

            else
            {
                //Select Intersected Spwan point
                List<PathSelfController> listPathSelf = lSqaurePathArray;


                // Random corner anchors start from lSqaurePathArray, while replays index
                // lIntersectedSqaurePathArray, the list the recorded index refers to.
                while (checkPossibleSides == PathSqaureSides.None)
                {
                    if (isAlreadyGeneraed)
                    {
                        listPathSelf = lIntersectedSqaurePathArray;

                        checkPossibleSides = currentSequenceDirection.Key;
                        index = currentSequenceDirection.Value;

                        pathSelf = listPathSelf[index];

                        previosPath = pathSelf.gameObject;
                    }
                    else
                    {
                        pathSelf = listPathSelf[Random.Range(0, listPathSelf.Count)];

                        KeyValuePair<PathSqaureSides, PathSelfController> keyValueSpwanDirectionWithRef
                           = pathSelf.CheckAndGetPossibleSpwanDirection(isSpwanEdgeOrIntersect);

                        checkPossibleSides = keyValueSpwanDirectionWithRef.Key;

                        // The corner's owning square becomes the anchor, and its position in
                        // lIntersectedSqaurePathArray is what gets recorded.
                        pathSelf = keyValueSpwanDirectionWithRef.Value;

                        index = lIntersectedSqaurePathArray.IndexOf(pathSelf);

                        previosPath = pathSelf.gameObject;
                    }
                }
            }

            // Only fresh choices are appended, so a replay never grows the sequence.
            if (!isAlreadyGeneraed)
            {
                ListSquareSequenceDirection.Add(new KeyValuePair<PathSqaureSides, int>(checkPossibleSides, index));
            }



            // The offset is applied to the anchor's world position; y is kept unchanged.
            nextSpwanVector = previosPath.transform.position;

            // Edge sides move one axis by delta; corners move both axes. None leaves the position
            // at the anchor.
            switch (checkPossibleSides)
            {
                case PathSqaureSides.EdgedTop:
                    {
                        nextSpwanVector.z += delta;
                        break;
                    }

                case PathSqaureSides.EdgedRight:
                    {
                        nextSpwanVector.x += delta;
                        break;
                    }

                case PathSqaureSides.EdgedBottom:
                    {
                        nextSpwanVector.z -= delta;
                        break;
                    }

                case PathSqaureSides.EdgedLeft:
                    {
                        nextSpwanVector.x -= delta;
                        break;
                    }

                case PathSqaureSides.IntersectedTopRight:
                    {
                        nextSpwanVector.z += delta;
                        nextSpwanVector.x += delta;
                        break;
                    }

                case PathSqaureSides.IntersectedBottomRight:
                    {
                        nextSpwanVector.z -= delta;
                        nextSpwanVector.x += delta;
                        break;
                    }

                case PathSqaureSides.IntersectedBottomLeft:
                    {
                        nextSpwanVector.z -= delta;
                        nextSpwanVector.x -= delta;
                        break;
                    }

                case PathSqaureSides.IntersectedTopLeft:
                    {
                        nextSpwanVector.z += delta;
                        nextSpwanVector.x -= delta;
                        break;
                    }
            }
   
            // The new square becomes previosPath, so the next non-replay spawn starts from it.
            previosPath = Instantiate(gPathSqaure, nextSpwanVector, Quaternion.identity);

            previosPath.transform.parent = PathParent;

			pathSelf = previosPath.GetComponent<PathSelfController> ();
            
			// Edge squares are set to Edged in code; intersected ones keep the prefab's type.
			if(isSpwanEdgeOrIntersect)
            {
                lSqaurePathArray.Add(pathSelf);

                pathSelf.pathSQaureType = PathSqareType.Edged;
            }
            else
                lIntersectedSqaurePathArray.Add(pathSelf);
        }
    }


    //Duty Remove collided Path from path array 
    public void RemovePathSelfControllerFromList(PathSelfController pathCtlr)
    {
        lSqaurePathArray.Remove(pathCtlr);
    }

    public void RemoveIntersectedPathSelfControllerFromList(PathSelfController pathCtlr)
    {
        lIntersectedSqaurePathArray.Remove(pathCtlr);
    }

    /// <summary>
    /// Each diamond cube and the start cube call RemoveNearbyCubesFromAllCubeList; the start cube
    /// must carry RotationAngleForMovingCubes.
    /// </summary>
    public void UpdateAndRemoveListPossibleCollectabale()
    {
        foreach (RotationAngleForMovingCubes item in listCubeWithDiamonds)
        {
            item.RemoveNearbyCubesFromAllCubeList();
        }


        PlayerController.Instance.startCube.GetComponent<RotationAngleForMovingCubes>()
            .RemoveNearbyCubesFromAllCubeList();
    }

    public void RemoveCubeFromListALlPossibleCollactabe(RotationAngleForMovingCubes cube)
    {
        listPossibleCubesForColleclable.Remove(cube);
    }

    public void RemoveCubeFromListDiamondCollactabe(RotationAngleForMovingCubes cube)
    {
        listCubeWithDiamonds.Remove(cube);
    }

    /// <summary>
    /// Also drops the cube from the general collectable list, so one call clears both.
    /// </summary>
    public void RemoveCubeFromListBombPossibleCollactabe(RotationAngleForMovingCubes cube)
    {
        listPossibleCubeWithBombs.Remove(cube);

        RemoveCubeFromListALlPossibleCollactabe(cube);
    }


    /// <summary>
    /// Gift candidates within 10 units of the player's current cube are dropped. A copy is iterated
    /// because matches are removed from the original.
    /// </summary>
    public void RemoveNearMostCubeFromListGiftPossibleCollactabe()
    {
        List<RotationAngleForMovingCubes> listCopy = new List<RotationAngleForMovingCubes>(listPossibleCubesForGift);

        foreach (var item in listCopy)
        {
            if(Vector3.Distance(PlayerController.Instance.currentPathCube.position, item.transform.position) <= 10)
            {
                listPossibleCubesForGift.Remove(item);
            }
        }
    }

    public void SpwanCollecatble(CollectableType collectType)
    {
        if (collectType == CollectableType.Heart)
        {
            // The heart goes on one random ruby-ball cube, index 0 to Count-1.
            int randomIndex = Random.Range(0, listPossibleCubesForColleclable.Count);

            listPossibleCubesForColleclable[randomIndex].SpwanCollectable(CollectableType.Heart, true, true);

           
        }

        else if(collectType == CollectableType.SkullBomb)
        {
            // Every candidate gets a bomb. A copy is walked because
            // RemoveCubeFromListBombPossibleCollactabe edits the original list.
            List<RotationAngleForMovingCubes> listCopy = new List<RotationAngleForMovingCubes>(listPossibleCubeWithBombs);

            foreach (RotationAngleForMovingCubes item in listCopy)
            {
                item.SpwanCollectable(CollectableType.SkullBomb, true, true);

                RemoveCubeFromListBombPossibleCollactabe(item);
            }
        }
        else if (collectType == CollectableType.Gift)
        {
            //remove near most cube for gift
            RemoveNearMostCubeFromListGiftPossibleCollactabe();
            // A walked cube that turned movable since can't hold the gift.
            listPossibleCubesForGift.RemoveAll(c => c.kState != KineticState.Static);


            // With no candidate left, the attempt is retried after 2 seconds through
            // RecallSpwanCollectableGift, and again after each further failure.
            if (listPossibleCubesForGift.Count <= 0)
            {
                Invoke("RecallSpwanCollectableGift", 2);

                return;
            }

            int randomIndex = Random.Range(0, listPossibleCubesForGift.Count);
            while (listPossibleCubesForGift[randomIndex].kState != KineticState.Static)
            {
                randomIndex = Random.Range(0, listPossibleCubesForGift.Count);
            }

            // false is passed as the animation argument for the gift.
            listPossibleCubesForGift[randomIndex].SpwanCollectable(CollectableType.Gift, true, false);
        }
    }



    void RecallSpwanCollectableGift()
    {
        SpwanCollecatble(CollectableType.Gift);
    }

    /// <summary>
    /// Handler for PlayerController.OnGameRestartAfterWin; it spawns one more square using
    /// alternating type selection.
    /// </summary>
    void GameRestartAfterWin()
    {
        SpawnPathSquareAtEdgeOrIntersect(PathSqareType.Edged, false, false);
    }

    public void SpwanGiftOnLoad()
    {
        // The gift prefab is created at z 1000000, far from the board, and kept for GiftReference.
        giftReference = Instantiate(PathController.Instance.giftPref, new Vector3(0, 0, 1000000), Quaternion.identity);
    }

    public GameObject GiftReference()
    {
        return giftReference;
    }


    /// <summary>
    /// Enables the image on every cube in listMiddleCubeForImage, in list order.
    /// </summary>
    public void AddMiddleCubeInArray()
    {
        for (int i = 0; i < listMiddleCubeForImage.Count; i++)
        {
            RotationAngleForMovingCubes middleCube = listMiddleCubeForImage[i];
            middleCube.EnableImageFromMiddleCube();
        }
    }

    public bool IsBonusLevel()
    {
        return isBonusLevel;
    }
}
