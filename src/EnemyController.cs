/*
 * Drives an enemy that runs along path cubes, hops visually between their centres and turns to
 * face a nearby player. Update moves it along the current cube's right axis and re-parents it to a
 * new cube once both trigger sensors report the same one. It also pulls the enemy back onto the
 * cube's centre line and sets the hop height from its distance to the centre. RotateEnemyAtNoCube
 * and ChangeDirectionTowardPlayer pick a 0 or 180 degree local heading, and movement is blocked
 * while the model spins back. A marker is placed where the line to the player crosses layer 13.
 */
using UnityEngine;
using DG.Tweening;
using MoreMountains.NiceVibrations;

public class EnemyController : MonoBehaviour
{
    public Transform currentPathCube;
    /// <summary>
    /// Units per second along the cube; set to minSpeed by SpeedReset and also used to scale the
    /// animator.
    /// </summary>
    private float speed;
    /// <summary>
    /// Both sensors must report the same cube before the enemy switches cubes, so one sensor
    /// crossing a seam alone does not re-parent it.
    /// </summary>
    public TriggerEnterScript rayCastPos_1;
    public TriggerEnterScript rayCastPos_2;
    public float minSpeed = 1.6f;
    public float maxJumpHight = 2.0f;
    private Vector3 oldSize;
    /// <summary>
    /// Child model taken from player[0] in Start; its local Y carries the hop height and its local
    /// rotation carries the turn-around spin.
    /// </summary>
    private Transform rendered;
    public Renderer testVisibleRenderer;
    public Transform startCube;
    private float angle = 0;
    /// <summary>
    /// Cleared on the first frame the enemy actually moves, which is when the trail is shown and
    /// the intro particle is hidden.
    /// </summary>
    private bool isFirstJump = true;
    public Animator animatorC;
    /// <summary>
    /// False means a hop animation is due; JumpTween plays it once near the cube centre and then
    /// sets this back to true.
    /// </summary>
    private bool isJumped = true;
    public bool pauseEnemyMove = false;
    private float maxJumpHight_Temp = 2.0f;
    public GameObject gBloodPartical;
    public GameObject gParticalInt;
    public TrailRenderer gTrail;
    public GameObject[] player = new GameObject[10];
    private GameObject mapPreview;



    /// <summary>
    /// While true, Update returns early, so the enemy stands still during the 0.2 s spin tween.
    /// </summary>
    public bool isRotating = false;
    /// <summary>
    /// Seconds since the last RotateEnemyAtNoCube; ChangeDirectionTowardPlayer ignores calls that
    /// consider rotation until this reaches 1.
    /// </summary>
    private float rotateTimer = 0.0f;

    public bool isFirstEnemy;
    private void Start()
    {
        // The parent at spawn is the cube the enemy was placed on; it becomes both startCube and
        // the first currentPathCube.
        startCube = transform.parent;
        transform.localScale = new Vector3(0.2083333f, 0.5882352f, 0.6666667f);
        rendered = player[0].transform;
        animatorC = rendered.GetComponentInChildren<Animator>();
        oldSize = transform.localScale;
        SpeedReset();
        currentPathCube = transform.parent;

        Vector3 startPosition = new Vector3(0f, 0.871f, 0f);
        transform.localPosition = startPosition;
        rendered.localScale = new Vector3(1f, 1f, 1f);
        transform.localRotation = Quaternion.identity;
        // Animator speed follows movement speed, so with minSpeed 1.6 it becomes 1.92.
        SetPlayerSpeed();
        gParticalInt.SetActive(true);
        ChangeDirectionTowardPlayer(false,false);
        // The model appears after 0.5 s when the level is loaded directly and after 0.3 s
        // otherwise; ShowRenderer then drops it into place.
        if (PlayerController.Instance.isLoadwithDirectLevel)
        {
            Invoke("ShowRenderer", 0.5f);
        }
        else
        {
            Invoke("ShowRenderer", 0.3f);

        }

        mapPreview = Instantiate(PathController.Instance.EnemyMapPref, Vector3.zero, Quaternion.identity);
        mapPreview.SetActive(false);
    }

    private void Update()
    {
        // Pause and gift collection return before the preview-hiding branch, so the marker keeps
        // whatever state it had.
        if (PlayerController.Instance.IsGamePaused() || PlayerController.Instance.pauseOnGiftCollect) return;
        
        // In the enemy tutorial level the enemy only keeps turning toward the player and never
        // moves.
        if (PlayerController.Instance.IsLevelWithEnemyTutorial())
        {
            ChangeDirectionTowardPlayer(false, false);
            return;
        }
       
        if (!PlayerController.Instance.IsGameStarted() || GameOver.Instance.IsGameOver() || PlayerController.Instance.IsPlayerWin() || pauseEnemyMove || isRotating)
        {
            mapPreview.SetActive(false);
            return;
        }

        rotateTimer += Time.deltaTime;
        if (isFirstJump)
        {
                    gTrail.gameObject.SetActive(true);
            gParticalInt.SetActive(false);
            isFirstJump = false;
            PlayPlayerRewaindJumpAnimation();
        }
        
        if (rayCastPos_1.currentCube == rayCastPos_2.currentCube)
        {
            Vector3 currentPathCubeRight = currentPathCube.transform.right;
            Vector3 rayCastRight = rayCastPos_1.currentCube.transform.right;

            //change angle and move on correct path
            {
                // Only a different cube tagged PathCube, seen by both sensors at once, triggers
                // the switch.
                if (rayCastPos_1.currentCube.gameObject.CompareTag("PathCube") && rayCastPos_1.currentCube.transform != currentPathCube)
                {
                    // The cube being left shows its collectable again, and the new cube hides its
                    // own while the enemy is on it.
                    currentPathCube.GetComponent<RotationAngleForMovingCubes>().ShowCollectableObjectOnEnemyGoAway();
                    currentPathCube = rayCastPos_1.currentCube.gameObject.transform;
                    currentPathCube.GetComponent<RotationAngleForMovingCubes>().HideCollectableObjectOnEnemyNearBy();

                    Vector3 direction = currentPathCube.transform.right;
                    Vector3 directionEnemyToCube = currentPathCube.position - transform.position;
                    // A positive dot product means the cube centre lies along the cube's +right
                    // axis from the enemy, so heading 0 moves toward the centre; otherwise the
                    // heading is 180. For example, an enemy at local x -0.5 gives a positive value
                    // and angle 0.
                    float centreAhead = Vector3.Dot(direction, directionEnemyToCube);
                    if (centreAhead > 0)
                    {
                        angle = 0;
                    }
                    else
                    {
                        angle = 180;
                    }
                    // Re-parenting makes localPosition relative to the cube, which the centring
                    // below and JumpTween rely on.
                    transform.parent = currentPathCube;
                    transform.localRotation = Quaternion.Euler(0, angle, 0);
                    if (transform.localScale != oldSize)
                    {
                        transform.localScale = oldSize;
                    }
                    // Arms one hop animation for this cube.
                    isJumped = false;
                }
            }
        }

        // The cube's right axis is expressed through the enemy's own transform and normalised, so
        // scale drops out. A 0 degree heading then adds +x in cube space, and a 180 degree heading
        // adds -x.
        Vector3 right = transform.InverseTransformVector(currentPathCube.right).normalized;
        transform.localPosition += right * Time.deltaTime * speed;


        
        // Slides local z back toward 0 at the same speed, with a 0.01 dead zone either side,
        // clamping so it never passes the centre line.
        if (transform.localPosition.z > 0.01)
        {
            Vector3 localPosition = transform.localPosition;
            localPosition.z -= Time.deltaTime * speed;
            if(localPosition.z < 0)
            {
                localPosition.z = 0;
            }
            transform.localPosition = localPosition;
        }
        else if (transform.localPosition.z < -0.01)
        {
            Vector3 localPosition = transform.localPosition;
            localPosition.z += Time.deltaTime * speed;
            if (localPosition.z > 0)
            {
                localPosition.z = 0;
            }
            transform.localPosition = localPosition;
        }

        JumpTween();

        //map blinking
        Vector3 direction_mp = PlayerController.Instance.transform.position - transform.position;
        float distance_mp = Vector3.Magnitude(direction_mp);
        RaycastHit hit;
        // The marker shows only when something on layer 13 lies between the enemy and the player,
        // and the player is more than 6 units away.
        if (Physics.Raycast(transform.position, direction_mp.normalized, out hit, distance_mp, 1 << 13) && distance_mp > 6)
        {
            mapPreview.transform.position = hit.point;
            mapPreview.gameObject.SetActive(true);

            Vector3 d = mapPreview.transform.position - transform.position;
            // Marker scale shrinks with distance from the enemy: 10 units or less gives 2, 15
            // gives 1.5, and 20 or more gives 1.
            float scaleValue = 3 - Mathf.Clamp(d.magnitude / 10, 1, 2);
            mapPreview.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
        }
        else
        {
            mapPreview.gameObject.SetActive(false);
        }


    }

    private void ShowRenderer()
    {
        currentPathCube.GetComponent<RotationAngleForMovingCubes>().HideCollectableObjectOnEnemyNearBy();
        if (isFirstEnemy)
        {
            // <-- Bell Sound
            SoundManager.Instance.PlaySoundMusicOf(SoundName.DeathSpawnSoundFX);
        }

        rendered.gameObject.SetActive(true);
        // Drops the model to local Y 0 over one second, after a 0.5 s delay, with an overshooting
        // ease.
        rendered.transform.DOLocalMoveY(0f, 1.0f).SetEase(Ease.OutBack).SetDelay(0.5f);
    }

    public void ChangeDirectionTowardPlayer(bool isRotateAnimation, bool isCosiderRotation)
    {
        // With isCosiderRotation set, the call is ignored for one second after RotateEnemyAtNoCube
        // so the two turns do not fight.
        if(isCosiderRotation && rotateTimer < 1.0f) {
            return;
        }

        // Reacts only when the player is within 10 units, or within 50 in the enemy tutorial
        // level.
        float distMin = 10.0f;
        if (PlayerController.Instance.IsLevelWithEnemyTutorial())
            distMin = 50.0f;

        if (Vector3.Distance(transform.position, PlayerController.Instance.transform.position) <= distMin)
        {
            Vector3 direction = currentPathCube.transform.right;
            Vector3 directionEnemyToCube = currentPathCube.position - transform.position;
            float centreAhead = Vector3.Dot(direction, directionEnemyToCube);

            //change angle and move on correct path
            {
                Vector3 directionToPlayer = PlayerController.Instance.transform.position - transform.position;
                float angleToFront = Vector3.Angle(directionToPlayer, transform.right);
                float angleToBack = Vector3.Angle(directionToPlayer, -transform.right);

                // The heading is recomputed only when the player lies nearer the enemy's backward
                // axis than its forward one; the new heading still comes from centreAhead, as in
                // Update.
                if (Mathf.Abs(angleToBack) < Mathf.Abs(angleToFront))
                {
                    if (centreAhead > 0)
                    {
                        angle = 0;
                    }
                    else
                    {
                        angle = 180;
                    }
                    transform.parent = currentPathCube;
                    if (isRotateAnimation)
                    {
                        transform.localRotation = Quaternion.Euler(0, angle, 0);
                        // The model is snapped round and then tweened back to zero local rotation
                        // over 0.2 s, while isRotating holds Update.
                        rendered.localRotation = Quaternion.Euler(0f, 180f - rendered.localRotation.y, 0f);

                        isRotating = true;
                        rendered.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f).OnComplete(() =>
                        {
                            isRotating = false;
                        });
                    }
                    else
                    {
                        transform.localRotation = Quaternion.Euler(0, angle, 0);
                    }
                }

            }

        }
    }

    public void RotateEnemyAtNoCube()
    {
        // Called from EnemyGameover when the enemy leaves its cube; it picks the heading back
        // toward the current cube's centre with the same dot-product test as Update.
        Vector3 direction = currentPathCube.transform.right;
        Vector3 directionEnemyToCube = currentPathCube.position - transform.position;

        float centreAhead = Vector3.Dot(direction, directionEnemyToCube);

        float angle = 0;
        if (centreAhead > 0)
        {
            angle = 0;
        }
        else
        {
            angle = 180;
        }
        transform.localRotation = Quaternion.Euler(0, angle, 0);
        rendered.localRotation = Quaternion.Euler(0f, 180.0f - rendered.localRotation.y, 0f);

        isRotating = true;
        // Restarts the one-second window during which ChangeDirectionTowardPlayer ignores calls
        // that consider rotation.
        rotateTimer = 0.0f;
        rendered.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f).OnComplete(() =>
        {
            isRotating = false;
        });
        // Arms a new hop animation for the return trip.
        isJumped = false;
    }

    private void JumpTween()
    {
        float posX = transform.localPosition.x;
        posX = Mathf.Abs(posX);

        maxJumpHight_Temp = maxJumpHight;
        float value = posX * maxJumpHight / 2.0f;
        maxJumpHight_Temp -= value;

        // Example with maxJumpHight 2: |x| 0.2 gives value 0.2, a temp of 1.8 and a height of 1.8
        // times sin(0.314), about 0.56. |x| 0.5 gives about 1.06, which is capped to 1, and at the
        // centre the height is 0.
        float scalerValue = maxJumpHight_Temp * Mathf.Sin(value * (Mathf.PI / 2.0f));
        if (scalerValue > maxJumpHight/2.0f)
        {
            scalerValue = maxJumpHight / 2.0f;
        }
        // Mathf.Lerp clamps its factor to 1, so this yields scalerValue itself.
        scalerValue = Mathf.Lerp(rendered.transform.localPosition.y, scalerValue, 5);
        rendered.transform.localPosition = new Vector3(rendered.transform.localPosition.x, scalerValue, rendered.transform.localPosition.z);

        // With maxJumpHight 2 this fires when |x| is at most 0.04, once per armed hop.
        if (value <= 0.04f && isJumped == false)
        {
            isJumped = true;
            PlayPlayerRewaindJumpAnimation();
        }
    }



    public void PlayPlayerStandByAnimation()
    {
        SetAnimatorSpeed(1.0f);
        animatorC.SetTrigger("StandBy");
    }

    public void PlayPlayerJumpAnimation()
    {
        SetAnimatorSpeed(1.0f);
        animatorC.SetTrigger("Float");
    }

    public void PlayPlayerKillAnimation()
    {
        ChangeDirectionTowardPlayer(false,false);
        SetAnimatorSpeed(1.0f);
        animatorC.SetTrigger("Kill");
    }

    public void PlayPlayerRewaindJumpAnimation()
    {
        // Restarts Float from normalised time 0 on the default layer with a 0.1 cross-fade, so it
        // replays even if that state is already playing.
        animatorC.CrossFade("Float", 0.1f, -1, 0);
    }

    void SpeedReset()
    {
        speed = minSpeed;
    }

    private void SetAnimatorSpeed(float _Speed)
    {
        animatorC.speed = _Speed;
    }

    void SetPlayerSpeed()
    {
        float value = speed * 1.2f;
        SetAnimatorSpeed(value);
    }


    public void EnableBloodPartical()
    {
        gBloodPartical.SetActive(true);
    }
}
