/*
 * Keeps the camera at a fixed offset from its target, taken at Awake. It eases toward the target
 * during play and snaps to it before play. In help mode the target is the help controller's
 * CameraRef child, and help flags replace the game-state checks. Other calls recentre the camera
 * for win, fall and bomb animations, reset it for a new start and tween the orthographic size for
 * zooms.
 */
using UnityEngine;
using DG.Tweening;

public class FollowPlayer : MonoBehaviour
{
    public Transform target;
    Vector3 offset;
    public float smoothing;
    float smoothCurrent;

    bool isStartFollowCamera = true;

    void Awake()
    {
        if (GameKey.isHelpPlayable)
        {
            target = HelpBoolean.instance.helpController.transform.Find("CameraRef").transform;
        }

        if (target != null)
        {
            // The offset is the scene-placed distance to the target, so the camera's position in
            // the scene sets the framing.
            offset = transform.position - target.position;
            transform.position = target.position + offset;
        }

        smoothCurrent = smoothing;
    }

    void Update()
    {
        if (target != null)
        {
            if (GameKey.isHelpPlayable)
            {
                if (!HelpBoolean.instance.winHelp)
                {
                    if (HelpBoolean.instance.IsHelpStarted)
                    {
                        // Each frame closes deltaTime times smoothCurrent of the gap, so a higher
                        // player speed makes the camera catch up faster.
                        transform.position = Vector3.Lerp(transform.position, target.position + offset, Time.deltaTime * smoothCurrent);
                    }
                    else
                    {
                        if (transform.parent == null)
                        {
                            transform.position = target.position + offset;
                        }
                    }
                }
            }
            else
            {
                if (GameOver.Instance == null || PlayerController.Instance == null)
                {
                    return;
                }

                if (!GameOver.Instance.IsGameOver() && !PlayerController.Instance.IsPlayerWin())
                {
                    if (PlayerController.Instance.IsGameStarted())
                    {
                        transform.position = Vector3.Lerp(transform.position, target.position + offset, Time.deltaTime * smoothCurrent);
                    }
                    else
                    {
                        // Before start, the camera snaps to the target once after
                        // ResetCamreaForStart, and only while it has no parent.
                        if (!isStartFollowCamera)
                        {
                            if (transform.parent == null)
                            {
                                transform.position = target.position + offset;
                                isStartFollowCamera = true;
                            }
                        }
                    }
                }
            }
        }
    }

    public void SetPlayerAtMiddleOnWinFall(bool isOnFall)
    {
        if (transform.parent == null)
        {
            // With no parent, local and world position coincide. This moves the camera to the
            // target plus offset in 0.1 s, then starts the win or fall camera rotation.
            transform.DOLocalMove(target.position + offset, 0.1f).OnComplete(() =>
            {
                if (isOnFall)
                {
                    PlayerController.Instance.StartRotateCameraAnimationOnFall();
                }
                else
                {
                    if (GameKey.isHelpPlayable)
                    {
                        HelpBoolean.instance.StartRotateCameraAnimationOnWin();
                    }
                    else
                    {
                        PlayerController.Instance.StartRotateCameraAnimationOnWin();
                    }
                }
            });
        }
    }

    public void SetPlayerAtMiddleOnBombBlast(Vector3 tempTargetPosition)
    {
        if (transform.parent == null)
        {
            // Aims at the midpoint between the target and the blast, flattened to the target's
            // height. For example, a target at (0,0,0) and a blast at (4,2,0) give (2,0,0) plus
            // the offset.
            tempTargetPosition.y = target.position.y;
            transform.DOMove((tempTargetPosition + target.position) / 2 + offset, 0.1f);
        }
    }

    public void ResetCamreaForStart()
    {
        if (GameKey.isHelpPlayable)
        {
            HelpBoolean.instance.helpController.camera_Parent.transform.rotation = new Quaternion(0, 0, 0, 0);
            // Detaches from the rotation parent and snaps to the target with the starting zoom of
            // 2.
            transform.parent = null;
            transform.position = target.position + offset;
            Camera.main.orthographicSize = 2f;
        }
        else
        {
            // Arms the single pre-start snap in Update.
            isStartFollowCamera = false;
            PlayerController.Instance.camera_Parent.transform.rotation = new Quaternion(0, 0, 0, 0);
            transform.parent = null;
            transform.position = target.position + offset;
            Camera.main.orthographicSize = 2f;
        }
        
    }

    public void ZoomOutOnStart()
    {
        Camera.main.orthographicSize = 2f;
        // The id lets this zoom be found or killed as "cameraX"; ZoomOutOnHomeStart runs the same
        // zoom from the current size without an id.
        Camera.main.DOOrthoSize(18.8f, 3f).SetEase(Ease.Linear).SetDelay(0).SetId("cameraX");
    }
    public void ZoomOutOnHomeStart()
    {
        Camera.main.DOOrthoSize(18.8f, 3f).SetEase(Ease.Linear).SetDelay(0);
    }

    public void ZoomInOnWin(float aninationTime)
    {
        // The win zoom size is looked up by the current player index in the help or game
        // correction array.
        if (GameKey.isHelpPlayable)
            Camera.main.DOOrthoSize(HelpBoolean.instance.winAnimationPositionCorrectionValueArray[PlayerController.Instance.GetCurrentPlayerIndex()], aninationTime).SetEase(Ease.OutExpo);
        else
        Camera.main.DOOrthoSize(PlayerController.Instance.winAnimationPositionCorrectionValueArray[PlayerController.Instance.GetCurrentPlayerIndex()], aninationTime).SetEase(Ease.OutExpo);
    }

    public void ZoomInOnStartClick(float aninationTime)
    {
        Camera.main.DOOrthoSize(3f, aninationTime).SetEase(Ease.OutExpo);
    }

    public void ZoomInOnFall(float aninationTime)
    {
        Camera.main.DOOrthoSize(4f, aninationTime).SetEase(Ease.OutExpo);
    }

    public void UpdateCameraFollowSpeed(float playerSpeed)
    {
        // smoothing is the base rate; for example, smoothing 2 with player speed 1.5 gives 3.
        smoothCurrent = smoothing * playerSpeed;
    }


}
