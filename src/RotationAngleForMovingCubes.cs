/*
 * Drives one cube of a path: how it is set up, how it turns, and what collectable sits on it. Path
 * building calls CheckGoneDelete first, then SetupCubePath. A cube that overlaps another is
 * destroyed and the cube below takes over its list entries; every other cube gets a kinetic state,
 * a material and possibly a registration with TouchController. Movable and Static cubes turn about
 * Y in 90 degree steps or to a given angle, with or without a DOTween animation. collectabelObject
 * and collectableType hold the current pickup, which is respawned from the restart-after-win event
 * while the component is enabled.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

[System.Serializable]
public class RotationAngleForMovingCubes : MonoBehaviour
{
	/// <summary>
	/// Starting angles in degrees; SetStartingAngle indexes this table, so a random index from 0 to
	/// 3 gives one of four quarter turns.
	/// </summary>
	private int[] angles = new int[]{0,90,180,270};
	/// <summary>
	/// Y rotation in degrees, kept in step with the transform; GetNextAngle adds or subtracts 90
	/// with no wrapping, so two clockwise turns from 0 leave -180.
	/// </summary>
	public float currentAngle;
	public PathSqaureSides cubeDirection;
	public PathSelfController pathSelfController;
	public List<PathSelfController> associatedPathComtroller = new List<PathSelfController>();
	public LogoController logoController;
	public GameObject CollectableColourCube;
	private MegicMaterial collectableColourCubeMm;
	public Renderer cubeRenderer;
	private bool isReady = false;

	public GameObject collectabelObject;
	[HideInInspector]
	public CollectableType collectableType = CollectableType.RubbyBall;

	public GameObject helpArrow;
	public bool pleaseTrackRotation = false;
	[HideInInspector]
	public AnimatedTextureUV helArrowAnimatedTexture;

	public KineticState kState = KineticState.Static;

	private List<RotationAngleForMovingCubes> logoImageGroup = new List<RotationAngleForMovingCubes>();

	/// <summary>
	/// Set to true only by CheckGoneDelete and read by SetupCubePath and
	/// CheckIsGoneReplacedByStartCube, so CheckGoneDelete has to run before them.
	/// </summary>
	bool isGoneDelete = false;
	/// <summary>
	/// Collider of the cube found above this one by the last successful CheckGoneDelete.
	/// </summary>
	Collider hitCollider;
	/// <summary>
	/// Kept apart from collectabelObject so a fake bomb can be shown while the real collectable is
	/// only hidden.
	/// </summary>
	private GameObject bombHelpObject;
	private RaycastHit hit;

    /// <summary>
    /// Paired with the removal in OnDisable so a disabled or destroyed cube no longer receives the
    /// restart event.
    /// </summary>
    private void OnEnable()
    {
		PlayerController.OnGameRestartAfterWin += GameRestartAfterWin;
    }

	private void OnDisable()
    {
		PlayerController.OnGameRestartAfterWin -= GameRestartAfterWin;
    }

    void Awake(){
		// With its own collider off, this cube's linecast in CheckGoneDelete cannot hit itself;
		// SetupCubePath turns it on only for cubes that survive, so later cubes can find them.
		GetComponent<BoxCollider>().enabled = false;

		if(helpArrow != null){
			helArrowAnimatedTexture = helpArrow.GetComponent<AnimatedTextureUV>();
		}

		// CollectableColourCube must be assigned, and the MegicMaterial is cached for every colour
		// change below.
		this.collectableColourCubeMm = this.CollectableColourCube.GetComponent<MegicMaterial>();
	}

    /// <summary>
    /// Casts a line from one localScale.y above the centre down to the centre, against layer mask
    /// 256 (layer 8 only); with y scale 1 at the origin, the line runs from (0,1,0) to (0,0,0). If
    /// nothing is hit the field is left as it was.
    /// </summary>
    public bool CheckGoneDelete()
    {
        // This local shadows the field of the same name; both are set on a hit.
        var isGoneDelete = false;
        var rayPosition = transform.position;
        rayPosition.y += transform.localScale.y;
        RaycastHit rayHit;

        if (Physics.Linecast(rayPosition, transform.position, out rayHit, 256))
        {
            hitCollider = rayHit.collider;
            this.isGoneDelete = true;
            isGoneDelete = true;
        }

        return isGoneDelete;
    }

    /// <summary>
    /// True only when this cube is overlapped, still UnAsigned, on an Intersected path, and the
    /// cube it overlaps is the player's start cube; the hit collider must carry this component.
    /// </summary>
    public bool CheckIsGoneReplacedByStartCube()
    {
        var isGoneReplacedByStartCube = false;
        if (isGoneDelete && this.kState == KineticState.UnAsigned && this.pathSelfController.pathSQaureType == PathSqareType.Intersected)
        {
            RotationAngleForMovingCubes hitRmAngCube = hitCollider.GetComponent<RotationAngleForMovingCubes>();
            if (hitRmAngCube.gameObject == PlayerController.Instance.startCube.gameObject)
            {
                isGoneReplacedByStartCube = true;
            }
        }

        return isGoneReplacedByStartCube;
    }

    public void SetupCubePath(){
		// The own path controller is added first, in both branches.
		associatedPathComtroller.Add(pathSelfController);
		// Overlapped branch: this cube leaves its path lists and is destroyed, and the cube it
		// overlaps inherits its role.
		if(isGoneDelete){
			RotationAngleForMovingCubes hitRmAngCube = hitCollider.GetComponent<RotationAngleForMovingCubes>();
			FilltheCubeAndRemoveFromArray();
			pathSelfController.RemoveCubeFromAllCubesArrayList(this);
			if(kState == KineticState.Static){
				// Needs this cube to still be in PathsizeListintersect, because IndexOf returns -1
				// for a missing item; the surviving cube then takes its slot and also counts this
				// path as associated.
				UpdateIntersectArrayInPathController(hitRmAngCube);
				hitRmAngCube.AddAssociatedPathComtroller(pathSelfController);
			} else if(kState == KineticState.UnAsigned){
				// The surviving cube first clears any logo group it holds.
				hitRmAngCube.RemoveFromListOfMiddleCube();
				if(pathSelfController.pathSQaureType == PathSqareType.Intersected){
					hitRmAngCube.SetAsMovableKinaticsCube();
				}
				else if(hitRmAngCube.pathSelfController.pathSQaureType == PathSqareType.Intersected && hitRmAngCube.pathSelfController != PathSwapner.Instance.lIntersectedSqaurePathArray[0]){
					hitRmAngCube.SetAsMovableKinaticsCube();
				}
			}			
			// In every overlapped case the surviving cube is also removed from its own path's
			// list.
			hitRmAngCube.FilltheCubeAndRemoveFromArray();
			DestroyImmediate(this.gameObject);
		}else{
            GetComponent<BoxCollider>().enabled = true;
            if (kState == KineticState.Static){
				// This called for static kenatics cudb
				SetAsStaticKinaticsCube();
			} else if(kState == KineticState.Movable){
				// This called in player controller for player start cube
				SetRandomAngle();
                AddInMovableArrayFromMovableCube();
            } else if(kState == KineticState.UnAsigned){
				// Only UnAsigned cubes facing EdgedBottom or EdgedLeft become candidates for the
				// logo image.
				if(cubeDirection == PathSqaureSides.EdgedBottom || cubeDirection == PathSqaureSides.EdgedLeft){
					PathSwapner.Instance.listMiddleCubeForImage.Add(this);
				}
				SetAsStaticKinaticsCube();
			} else {
				//dynamic
				//this function is called for intersect peice and player start cube
				SetAsMovableKinaticsCube();
			}
		}
	}

	/// <summary>
	/// index must be 0 to 3; anything else throws on the array.
	/// </summary>
	public void SetStartingAngle(int index){
		currentAngle = angles[index];
		transform.localRotation = Quaternion.Euler (0, currentAngle, 0);
	}

	/// <summary>
	/// Only Movable and Static cubes turn. An animated turn adds ±90 to the current local rotation
	/// over 0.1 s and starts only when DOTween reports no tween for this gameObject; otherwise the
	/// rotation snaps to currentAngle.
	/// </summary>
	public void GetNextAngle(bool isCWD/*Is Clock Wise Direction*/, bool isWithAniation){
		if(kState == KineticState.Movable || kState == KineticState.Static){
			float rotAngle = 0;
			if(isCWD){
				currentAngle -= 90;
				rotAngle = -90;
			}else{
				currentAngle += 90;
				rotAngle = 90;
			}
			if(isWithAniation){
				if(!DOTween.IsTweening(this.gameObject)){
					transform.DOLocalRotate(new Vector3(0,rotAngle,0), 0.1f, RotateMode.LocalAxisAdd).SetId("RotateCube").SetEase(Ease.Linear).OnComplete(()=>{
					});
				}
			} else {
				transform.localRotation = Quaternion.Euler (new Vector3(0,currentAngle,0));
			}
		}
	}

	/// <summary>
	/// Turns to an absolute angle, and RotateMode.Fast takes the shorter way round. With
	/// pleaseTrackRotation, PlayerController.isRotating stays true for the 0.1 s tween.
	/// </summary>
	public void GetNextAngle4Way(float angle, bool isWithAniation){
		if(kState == KineticState.Movable || kState == KineticState.Static){
			currentAngle = angle;
			if(isWithAniation){
				if(!DOTween.IsTweening(this.gameObject)){
					if(pleaseTrackRotation){
						PlayerController.Instance.isRotating = true;
						transform.DOLocalRotate(new Vector3(0,angle,0), 0.1f, RotateMode.Fast).SetId("RotateCube").SetEase(Ease.Linear).OnComplete(()=>{
							PlayerController.Instance.isRotating = false;
						});
					} else {
						transform.DOLocalRotate(new Vector3(0,angle,0), 0.1f, RotateMode.Fast).SetId("RotateCube").SetEase(Ease.Linear);
					}
				}
			} else {
				transform.localRotation = Quaternion.Euler (new Vector3(0,currentAngle,0));
			}
		}
	}

	public void SetRandomAngle(){
		if(kState == KineticState.Movable || kState == KineticState.Static){
			SetStartingAngle(Random.Range(0, angles.Length));
		}
	}

	/// <summary>
	/// A cube that is already Movable only gets a random start angle. Any other cube goes through a
	/// coin flip: the integer Random.Range(0, 2) gives 0 or 1, and 1 makes it movable, registered
	/// and randomly turned.
	/// </summary>
	public void SetAsRandomKinaticsCube(float _preferAngle){
		if(kState == KineticState.Movable){
			SetAsAlwaysMovableKinaticsCube(_preferAngle);	
		} else {
			int randomMovable = Random.Range (0, 2);
			if(randomMovable == 1){
				SetKineticState(KineticState.Movable);
				SetMovableMaterial();
				AddInMovableArrayFromMovableCube();
				SetStartingAngle(Random.Range (0, angles.Length));
			} else {
				SetKineticState(KineticState.Static);
				SetStaticMaterial();
			}
		}
	}

	public void SetAsStaticKinaticsCube(){
		SetKineticState(KineticState.Static);
		SetStaticMaterial();
	}

	public void SetAsMovableKinaticsCube(){
		SetKineticState(KineticState.Movable);
		SetMovableMaterial();
		SetRandomAngle();
		AddInMovableArrayFromMovableCube();
	}

	/// <summary>
	/// Only sets a random starting angle; the state and material are left as they are.
	/// </summary>
	public void SetAsAlwaysMovableKinaticsCube(float _preferAngle){
		SetStartingAngle(Random.Range (0, angles.Length));
	}

	//movable cube specific functions

	public void AddInMovableArrayFromMovableCube(){
		// Hands this cube to TouchController's movable list.
		TouchController.Instance.AddMovableCubeInArray(this);
	}

	/// <summary>
	/// The ready flag is cleared first. Static cubes are not added by SetAsStaticKinaticsCube, so
	/// only non-static cubes are removed from TouchController.
	/// </summary>
	public void RemoveFromMovableArrayFromMovableCube(){
		SetReady(false);
		if(kState != KineticState.Static){
			TouchController.Instance.RemoveMovableCubeFromArray(this);		
		}
	}

	public KineticState GetKineticState(){
		return kState;
	}

	public void SetKineticState(KineticState _State){
		kState = _State;
	}

	public void SetReady(bool _ready){	
		isReady = _ready;
	}

	private void SetMovableMaterial(){
		// sharedMaterial swaps in the shared asset without creating a per-renderer material copy.
		cubeRenderer.sharedMaterial = PathController.Instance.movableMaterial;
	}

	private void SetStaticMaterial(){
		cubeRenderer.sharedMaterial = PathController.Instance.staticMaterial;
	}

	public void FilltheCubeAndRemoveFromArray(){
		// Only asks the path controller to drop this cube from its list.
		pathSelfController.RemoveCubeFromArrayList (this);
	}

	public void UpdateIntersectArrayInPathController(RotationAngleForMovingCubes rnAglMC){
		pathSelfController.PathsizeListintersect[pathSelfController.PathsizeListintersect.IndexOf(this)] = rnAglMC;
	}

	public void AddAssociatedPathComtroller(PathSelfController pthSeCtr){
		associatedPathComtroller.Add(pthSeCtr);
	}

	/// <summary>
	/// Removes this cube from the intersect list of every path it is associated with; the loop
	/// variable hides the field of the same name.
	/// </summary>
	public void FilltheCubeAndRemoveFromArrayIntersected(){
		foreach(PathSelfController pathSelfController in this.associatedPathComtroller){
			pathSelfController.RemoveElementFromPathsizeListintersect(this);
		}
	}

	/// <summary>
	/// The start cube loses its collectable and its type becomes None. Other cubes respawn without
	/// animation: on a bonus level a skull bomb is respawned in place and the rest get bonus
	/// collectables; on a normal level hearts and gifts become rubby balls.
	/// </summary>
	private void GameRestartAfterWin()
	{
		if (PlayerController.Instance.startCube.gameObject != this.gameObject)
		{
			if (PathSwapner.Instance.IsBonusLevel())
			{
				if (this.collectableType == CollectableType.SkullBomb)
				{
					this.SpwanCollectable(this.collectableType, false, false);
				}
				else
				{
					this.SpwanCollectableAtBonusLevel();
				}
			}
			else
			{
				if (this.collectableType == CollectableType.Heart || this.collectableType == CollectableType.Gift)
				{
					this.collectableType = CollectableType.RubbyBall;
				}
				this.SpwanCollectable(this.collectableType, false, false);
			}
		}
		else
		{
			this.RemoveCurrentCollectable(true);
		}
	}

	#region Spwan_Collectable
	public void SpwanCollectable(CollectableType cType, bool isFrestSpwan, bool isWithAnimation)
	{
		// The old collectable is removed first, with its type kept.
		if (this.collectabelObject != null)
		{
			this.RemoveCurrentCollectable(false);
		}

		// No case spawns anything on the start cube, and None matches no case. For a skull bomb,
		// isFrestSpwan moves it to a nearby cube; otherwise it is placed here.
		switch (cType)
		{
			case CollectableType.RubbyBall:
				if(PlayerController.Instance.startCube.gameObject != this.gameObject)
				{
					this.SpwanCollectableRubbyBall(isWithAnimation);
				}
				break;
			case CollectableType.Diamond:
				if (PlayerController.Instance.startCube.gameObject != this.gameObject)
				{
					this.SpwanCollectableDiamond(isWithAnimation);
				}
				break;
			case CollectableType.Heart:
				if (PlayerController.Instance.startCube.gameObject != this.gameObject)
				{
					this.SpwanCollectableHeart(isWithAnimation);
				}
				break;
			case CollectableType.SkullBomb:
				if (PlayerController.Instance.startCube.gameObject != this.gameObject)
				{
					if (isFrestSpwan)
					{
						this.SpwanCollectableSkullBomb(isWithAnimation);
					}
					else
					{
						this.SpwanActualCollectableSkullBomb(isWithAnimation);
					}
				}
				break;
			case CollectableType.Gift:
				if (PlayerController.Instance.startCube.gameObject != this.gameObject)
				{
					this.SpwanCollectableGift();
				}
				break;
		}
	}

	private void SpwanCollectableRubbyBall(bool isWithAnimation)
	{
		this.collectableType = CollectableType.RubbyBall;

		// A rubby ball hides the coloured cube, while the other collectables show it.
		this.HideCollectableColourCube(isWithAnimation);

		// Instantiated at the origin, then parented and placed in local space, here one unit above
		// the cube's centre.
		Transform collectable = Instantiate(PathController.Instance.rubbyBallPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.transform;
		collectable.localPosition = Vector3.up * 1f;
		this.collectabelObject = collectable.gameObject;
		// Registered with PlayerController; RemoveCurrentCollectable subtracts it again.
		PlayerController.Instance.AddRubbyBall(collectable.gameObject);
		if (isWithAnimation)
		{
			var iptween = cubeRenderer.GetComponent<IPTweener>();
			// The pop waits for the cube renderer's own IPTweener; From() scales up from 0 to the
			// prefab scale. With a delay of 0.3 and a duration of 0.5, the pop runs from 0.8 s to
			// 1.0 s.
			var totalDelay = iptween.delay + iptween.duration;
			collectable.DOScale(0, .2f).SetDelay(totalDelay).From().OnComplete(() =>
			{
				this.PlayDotIntSound();
			});
		}
	}

	private void SpwanCollectableDiamond(bool isWithAnimation)
	{
		this.collectableType = CollectableType.Diamond;

		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.diamondCubeColour, 0f, false);
		this.ShowCollectableColourCube();

		Transform collectable = Instantiate(PathController.Instance.diamondPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.transform;
		collectable.localPosition = (Vector3.up * 0.92f);
		this.collectabelObject = collectable.gameObject;
		// Back reference so the collectable's collision script can reach this cube.
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;

		if (isWithAnimation)
		{
			var iptween = cubeRenderer.GetComponent<IPTweener>();
			var totalDelay = iptween.delay + iptween.duration;
			collectable.DOScale(0, .2f).SetDelay(totalDelay).From();
			// The diamond's sound fires as its pop starts, where the ball and heart play theirs
			// when the pop ends.
			Invoke("PlayDotIntSound", totalDelay);
		}
	}

	private void PlayDotIntSound()
	{
		// The sound plays only if some camera currently renders the cube.
		if (this.cubeRenderer.isVisible)
		{
			SoundManager.Instance.PlaySoundMusicOf(SoundName.ExtraDotSoundFx);
		}
	}

	private void SpwanCollectableHeart(bool isWithAnimation)
	{
		this.collectableType = CollectableType.Heart;

		// The heart grants its bonus life as soon as it spawns, not when it is collected.
		PlayerController.Instance.AddBonusLevelLife(1);
		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.heartCubeColour, 0, false);
		this.ShowCollectableColourCube();

		Transform collectable = Instantiate(PathController.Instance.heartPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.transform;
		collectable.localPosition = (Vector3.up * 1.02f);
		this.collectabelObject = collectable.gameObject;
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;

		if (isWithAnimation)
		{
			var iptween = cubeRenderer.GetComponent<IPTweener>();
			var totalDelay = iptween.delay + iptween.duration;
			collectable.DOScale(0, .2f).SetDelay(totalDelay).From().OnComplete(() =>
			{
				this.PlayDotIntSound();
			});
		}
	}

	private void SpwanCollectableSkullBomb(bool isWithAnimation)
	{
        // The bomb lands on a cube chosen from the neighbourhood, which may not be this one; that
        // cube is also remembered in listCuebWithBomb.
        RotationAngleForMovingCubes rotationForFakeBombToBeSet = this.RemoveNearbyCubesWithBallForBomb();
		PathSwapner.Instance.listCuebWithBomb.Add(rotationForFakeBombToBeSet);
		rotationForFakeBombToBeSet.SpwanActualCollectableSkullBomb(isWithAnimation);
	}

	public void SpwanActualCollectableSkullBomb(bool isWithAnimation)
	{
		this.collectableType = CollectableType.SkullBomb;

		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.bombCubeColour, 0, false);
		this.ShowCollectableColourCube();

		Transform collectable = Instantiate(PathController.Instance.skullBombPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.gameObject.transform;
		collectable.localPosition = (Vector3.up * 1.045f);
		this.collectabelObject = collectable.gameObject;
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;

		if (isWithAnimation)
		{
			var iptween = cubeRenderer.GetComponent<IPTweener>();
			var totalDelay = iptween.delay + iptween.duration;
			collectable.DOScale(0, .2f).SetDelay(totalDelay).From();
		}
	}

	/// <summary>
	/// Hides the real collectable and shows a bomb in bombHelpObject; collectableType is left
	/// unchanged.
	/// </summary>
	public void SpwanFakeHelpBomb()
	{
		this.HideCollectableObjectOnEnemyNearBy();

		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.bombCubeColour, 0f, false);
		this.ShowCollectableColourCube();

        Transform collectable = Instantiate(PathController.Instance.skullBombPref, Vector3.zero, Quaternion.identity).transform;
        collectable.parent = this.transform;
        collectable.localPosition = (Vector3.up * 1.045f);
        this.bombHelpObject = collectable.gameObject;
        collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;
    }

	/// <summary>
	/// Needs SpwanFakeHelpBomb to have run first. It sets off the fake blast, slides the coloured
	/// cube away, and brings back the hidden collectable 1.6 s later.
	/// </summary>
	public void DestoryHelpBombAndSpwanRubbyBall()
    {
		this.bombHelpObject.GetComponent<DiamondCollision>().BombBlastFake();
		this.HideCollectableColourCube(true);
		Invoke("ShowCollectableObjectOnEnemyGoAway", 1.6f);
	}

	public void SpwanCollectableGift()
	{
		this.collectableType = CollectableType.Gift;

		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.giftCubeColour, 0f, false);
		this.ShowCollectableColourCube();

        // Reuses the one gift object supplied by PathSwapner instead of instantiating.
        GameObject collectable = PathSwapner.Instance.GiftReference();
        collectable.SetActive(true);
		collectable.transform.parent = this.gameObject.transform;
		collectable.transform.localPosition = (Vector3.up * 0.753f);
		collectabelObject = collectable.gameObject;
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;
        // Clearing the parent keeps the world position, so the gift stays 0.753 above this cube
        // but no longer moves or turns with it.
        collectable.transform.parent = null;
	}

	public void RemoveCurrentCollectable(bool isoverWriteType)
	{
		this.HideCollectableColourCube(false);
		// Rubby balls are also taken off the player's count.
		if (this.collectableType == CollectableType.RubbyBall)
		{
			PlayerController.Instance.SubstractRubbyBallOnlyValue(this.collectabelObject);
			PlayerController.Instance.SubstractRubbyBall();
		}

		// With false the type survives, so a respawn can recreate the same kind of collectable.
		if (isoverWriteType)
		{
			this.collectableType = CollectableType.None;
		}
		Destroy(this.collectabelObject);
	}

	public void RemoveNearbyCubesFromAllCubeList()
	{
		// Half extents of 10, 2, 10 make a 20 by 4 by 20 box centred on this cube, on layer 8
		// only.
		Collider[] hitCubes = Physics.OverlapBox(this.transform.position, new Vector3(10, 2, 10), Quaternion.identity, 256);

		for (int i = 0; i < hitCubes.Length; i++)
		{
			RotationAngleForMovingCubes angleCube = hitCubes[i].GetComponent<RotationAngleForMovingCubes>();
			PathSwapner.Instance.RemoveCubeFromListALlPossibleCollactabe(angleCube);
		}
	}

	public RotationAngleForMovingCubes RemoveNearbyCubesWithBallForBomb()
    {
		RotationAngleForMovingCubes finalResult = null;
        // A 10 by 4 by 10 box. Every cube inside it, this one included, loses its collectable and
        // leaves both collectable lists.
        Collider[] hitCubes = Physics.OverlapBox(this.transform.position, new Vector3(5, 2, 5), Quaternion.identity, 256);
		List<RotationAngleForMovingCubes> finalList = new List<RotationAngleForMovingCubes>();
		for (int i = 0; i < hitCubes.Length; i++)
		{
			finalResult = hitCubes[i].GetComponent<RotationAngleForMovingCubes>();
			finalResult.RemoveCurrentCollectable(true);
			PathSwapner.Instance.RemoveCubeFromListALlPossibleCollactabe(finalResult);
			PathSwapner.Instance.RemoveCubeFromListDiamondCollactabe(finalResult);

			// Cubes facing one of the four Intersected corner directions are cleared but cannot
			// receive the bomb.
			if(finalResult.cubeDirection != PathSqaureSides.IntersectedBottomLeft && finalResult.cubeDirection != PathSqaureSides.IntersectedBottomRight && finalResult.cubeDirection != PathSqaureSides.IntersectedTopLeft && finalResult.cubeDirection != PathSqaureSides.IntersectedTopRight)
            {
				finalList.Add(finalResult);
			}
		}

		int randomIndex = Random.Range(0, finalList.Count);
		finalResult = finalList[randomIndex];

		// If the random pick lies within 10 units of a cube that already has a bomb, the pick
		// moves to the next index, wrapping to 0. It moves at most once and is not checked again:
		// with 3 candidates and index 2 too close, index 0 is used.
		foreach (RotationAngleForMovingCubes obj in PathSwapner.Instance.listCuebWithBomb)
        {
			float distance = Vector3.Distance(finalResult.transform.position, obj.transform.position);
			if (distance <= 10)
			{
				randomIndex++;
				if(randomIndex >= finalList.Count)
                {
					randomIndex = 0;
                }
				break;
			}
		}

		finalResult = finalList[randomIndex];

		

		return finalResult;
	}

	public void EnableImageFromMiddleCube()
    {
		this.logoImageGroup.Clear();
		// Uses the cubes just before and after this one in pathsizeListAll, so this cube cannot be
		// first or last.
		int currentIndex = this.pathSelfController.pathsizeListAll.IndexOf(this);
		RotationAngleForMovingCubes minusIndexCube = this.pathSelfController.pathsizeListAll[currentIndex - 1];
		RotationAngleForMovingCubes plusIndexCube = this.pathSelfController.pathsizeListAll[currentIndex + 1];
		int logoIndex = PlayerController.Instance.GetCurrentPlayerIndex();
		// Texture indices 0, 1 and 2 go to the previous, this and the next cube, all with the
		// current player's logo.
		minusIndexCube.EnableSelfLogoImage(0, logoIndex);
		this.EnableSelfLogoImage(1, logoIndex);
		plusIndexCube.EnableSelfLogoImage(2, logoIndex);

		// The group is stored so RemoveFromListOfMiddleCube can turn off all three images.
		this.logoImageGroup.Add(this);
		this.logoImageGroup.Add(minusIndexCube);
		this.logoImageGroup.Add(plusIndexCube);
	}

	public void EnableSelfLogoImage(int texture_index, int logo_index)
    {
		this.logoController.EnableSelfLogoImage(texture_index, logo_index);
    }

	private void RemoveFromListOfMiddleCube()
    {
		foreach(RotationAngleForMovingCubes obj in this.logoImageGroup)
        {
			obj.RemoveSelfLogoImage();
		}

		PathSwapner.Instance.listMiddleCubeForImage.Remove(this);
    }

	public void RemoveSelfLogoImage()
    {
		this.logoController.DisableSelfLogoImage();
    }

	private void SpwanCollectableAtBonusLevel()
	{
		// A cube that belongs to the extra bonus level is skipped and keeps its collectable.
		if (ExtraBonusLevel.Instance != null && ExtraBonusLevel.Instance.IsExtraBonusCube(transform)) return;//extra bonus Level

        if (this.collectabelObject != null)
        {
			this.RemoveCurrentCollectable(false);
		}

        // None and SkullBomb spawn nothing here. The type is not changed afterwards, so the next
        // restart takes this path again.
        if (this.collectableType == CollectableType.Diamond ||
			this.collectableType == CollectableType.Gift ||
			this.collectableType == CollectableType.Heart ||
			this.collectableType == CollectableType.RubbyBall)
        {
			if (PlayerController.Instance.startCube.gameObject != this.gameObject)
			{
				switch (PlayerController.Instance.GetBonusCurrentLevelType())
				{
					case BonusLevelType.BonusLevelDiamond:
						this.SpwanBonusCollectableDiamond();
						break;
					case BonusLevelType.BonusLevelMix:
						// The integer range gives 0 to 6: five values out of seven spawn a
						// diamond, and two give a heart unless the bonus life limit is reached.
						int rand = Random.Range(0, 7);
						switch (rand)
						{
							case 0:
							case 2:
							case 4:
							case 5:
							case 6:
								this.SpwanBonusCollectableDiamond();
								break;
							case 1:
							case 3:
								if (PlayerController.Instance.IsReachedMaxBonusLifeLimit())
								{
									this.SpwanBonusCollectableDiamond();
								}
								else
								{
									this.SpwanBonusCollectableHeart();
								}
								break;
						}
						break;
				}
			}
        }
	}

	private void SpwanBonusCollectableDiamond()
    {
		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.diamondCubeColour, 0f, false);
		this.ShowCollectableColourCube();

		Transform collectable = Instantiate(PathController.Instance.diamondPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.transform;
		collectable.localPosition = (Vector3.up * 0.92f);
		this.collectabelObject = collectable.gameObject;
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;

		// Bonus collectables are registered with AddBonusCollectable, not AddRubbyBall.
		PlayerController.Instance.AddBonusCollectable(collectable.gameObject);
	}

	private void SpwanBonusCollectableGift()
    {
		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.giftCubeColour, 0f, false);
		this.ShowCollectableColourCube();

		Transform collectable = Instantiate(PathController.Instance.giftPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.transform;
		collectable.localPosition = (Vector3.up * 0.753f);
		this.collectabelObject = collectable.gameObject;
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;

		PlayerController.Instance.AddBonusCollectable(collectable.gameObject);
	}

	private void SpwanBonusCollectableHeart()
	{
		this.collectableColourCubeMm.ChangeDOColour(PathController.Instance.heartCubeColour, 0, false);
		this.ShowCollectableColourCube();

		PlayerController.Instance.AddBonusLevelLife(1);

		Transform collectable = Instantiate(PathController.Instance.heartPref, Vector3.zero, Quaternion.identity).transform;
		collectable.parent = this.transform;
		collectable.localPosition = (Vector3.up * 1.02f);
		this.collectabelObject = collectable.gameObject;
		collectable.GetComponent<DiamondCollision>().rotationCubeScript = this;
		PlayerController.Instance.AddBonusCollectable(collectable.gameObject);
	}

	#endregion

	public void HideCollectableColourCube(bool iswithaAnimation)
	{
		// The animated hide slides the coloured cube down to local y -1 over 0.5 s and deactivates
		// it at the end. The instant hide deactivates it and snaps it there with a zero-length
		// tween.
		if (iswithaAnimation)
		{
			this.CollectableColourCube.transform.DOLocalMoveY(-1f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
			{
				this.CollectableColourCube.SetActive(false);
			});
		}
		else
		{
			this.CollectableColourCube.SetActive(false);
			this.CollectableColourCube.transform.DOLocalMoveY(-1f, 0);
		}
	}

	public void ShowCollectableColourCube()
	{
        // Killing the tweens stops a pending hide from deactivating the cube after it is shown; it
        // is then raised back to y -0.007.
        this.CollectableColourCube.transform.DOKill();
        this.CollectableColourCube.SetActive(true);
		this.CollectableColourCube.transform.DOLocalMoveY(-0.007f, 0f);
	}

	public void HideCollectableObjectOnEnemyNearBy()
    {
        // Does nothing when there is no collectable; otherwise the object's DiamondCollision does
        // the hiding.
        if (collectabelObject != null)
        {
			collectabelObject.GetComponent<DiamondCollision>().HideCollectableWithMap();
        }
    }

	public void ShowCollectableObjectOnEnemyGoAway()
    {
		if (collectabelObject != null)
		{
			collectabelObject.GetComponent<DiamondCollision>().ShowCollectableWithMap();
		}
	}

	public void HideDirectionalHelpArrow()
	{
		// Awake accepts a missing helpArrow, but this and ShowDirectionalHelpArrow use it without
		// a check.
		helpArrow.SetActive(false);
	}

	public void ShowDirectionalHelpArrow()
	{
		helpArrow.SetActive(true);
	}

	public bool CheckHelpArrowDirectionIsReversed()
	{
		var reversed = false;
		// Checked only while the arrow is active, by comparing the player's right axis with the
		// arrow's up axis.
		if(helArrowAnimatedTexture != null && helArrowAnimatedTexture.gameObject.activeSelf)
		{
			float cubeAngle = Vector3.Angle(PlayerController.Instance.transform.right, helArrowAnimatedTexture.transform.up);

			// Vector3.Angle lies between 0 and 180 and turns leave a little float error, so a
			// reversed arrow is one that points within a degree of opposite.
			if(cubeAngle > 179)
			{
				reversed = true;
			}
		}
		return reversed;
	}
}
