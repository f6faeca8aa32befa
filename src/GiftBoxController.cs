/*
 * Plays the opening of a gift box, shows either a heart or a diamond, then hands control back to
 * the player and removes the box. Play throws the cap to a random side, swings four walls outward,
 * and after a short Invoke chooses the reward and later hides the box pieces. Destroy or
 * DestroyWithMove must be called from outside to finish: both restore touch, player movement and
 * music through the PlayerController, TouchController and SoundManager singletons before deleting
 * the rewards and the box.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GiftBoxController : MonoBehaviour {
    public Transform boxCap, boxWall_1, boxWall_2, boxWall_3, boxWall_4, boxWall_5;
    public MeshRenderer mShadow;
    /// <summary>
    /// degree is the outward tilt of each wall, and duration, delay and easeType shape those wall
    /// tweens.
    /// </summary>
    public float degree = 90f, duration = 1f, delay = 0.1f, blast_Dist = 0.5f, blast_Power = 4f;
    public Ease easeType;
    public bool isGiftAnimationPlay;
    public GameObject gift_position;

    public Transform gift_Destination_Pos;
    public Transform tDiamond, tHeart;


    void Start()
    {
    }

    public void Play()
    {
        SoundManager.Instance.PlaySoundMusicOf(SoundName.GiftOpenFX);

        // Outside help mode, tweens with the "jump" id are killed, and completed first, before the
        // box opens.
        if (!GameKey.isHelpPlayable)
            DOTween.Kill("jump", true);

        // The integer Random.Range excludes its upper bound, so a is 0 or 1 and x ends up as -3 or
        // 3.
        int a = Random.Range(0,2);
        float x =0;
        float z =0;
        if(a == 0)
        {
            x = -3;
        }
        else
        {
            x = 3;
        }
        a = Random.Range(0,2);
        if(a == 0)
        {
            z = -3;
        }
        else
        {
            z = 3;
        }

        Vector3 cap_JumpPos = new Vector3(x,-10,z);
        // The cap makes one jump of height 6 over 3 seconds to a point 10 units down and 3 units
        // off on each horizontal axis.
        boxCap.DOLocalJump(cap_JumpPos, 6, 1, 3);
        // i is an integer from 20 to 59.
        int i = Random.Range(20, 60);
       Vector3 lRot = new Vector3(transform.rotation.x + i, transform.position.y - 1, transform.rotation.z + (i - 10));
        boxCap.DOLocalRotate(lRot, 0.4f);


        // The four walls share the same pitch but face different yaws of 180, 0, -90 and 90, so
        // each one falls away on its own side; boxWall_5 is not tweened and only disappears in
        // HideOnlyBox.
        Vector3 rotation_1 = new Vector3(degree, 180f, 0);
        boxWall_1.DOLocalRotate(rotation_1, duration, RotateMode.Fast).SetDelay(delay).SetEase(easeType);

        Vector3 rotation_2 = new Vector3(degree, 0, 0);
        boxWall_2.DOLocalRotate(rotation_2, duration, RotateMode.Fast).SetDelay(delay).SetEase(easeType);


        Vector3 rotation_3 = new Vector3(degree, -90f, 0);
        boxWall_3.DOLocalRotate(rotation_3, duration, RotateMode.Fast).SetDelay(delay).SetEase(easeType);

        Vector3 rotation_4 = new Vector3(degree, 90f, 0);
        boxWall_4.DOLocalRotate(rotation_4, duration, RotateMode.Fast).SetDelay(delay).SetEase(easeType).OnComplete(() =>
        {
        });

        // This fires after 0.05 seconds, long before the wall tweens finish, so the reward appears
        // while the box is still opening.
        Invoke("GiftBoxAnimOnComplete", .05f);
    }


    private void GiftBoxAnimOnComplete()
    {
        isGiftAnimationPlay = true;

        int random_Num = Random.Range(0, 2);
        // At the maximum life limit the reward is forced to the diamond; otherwise heart and
        // diamond are equally likely.
        if (PlayerController.Instance.IsReachedMaxLifeLimit())
            random_Num = 1;

        if (random_Num == 0)
            tHeart.gameObject.SetActive(true);
        else
            tDiamond.gameObject.SetActive(true);

        // Half a second later the walls, cap and shadow are hidden, leaving only the reward
        // visible.
        Invoke("HideOnlyBox", 0.5f);
    }

    public void Destroy()
    {
        GiftCollectedCompleted();
        // DestroyImmediate removes the rewards in the same frame; the game state is restored
        // first, so the player can resume even though this object is gone.
        DestroyImmediate(tDiamond.gameObject);
        DestroyImmediate(tHeart.gameObject);
        DestroyImmediate(gameObject);
    }

    public void DestroyWithMove()
    {
        // The box slides to local x 50 over 0.5 seconds after a 0.2 second delay, and only then is
        // it destroyed.
        transform.DOLocalMoveX(50, 0.5f, false).SetDelay(0.2f).OnComplete(() =>
        {
            Destroy();
        });

    }

    /// <summary>
    /// Hands control back to the player: touch, unpause, player movement and background music. The
    /// gift has ended, so the next one may spawn.
    /// </summary>
    public void GiftCollectedCompleted()
    {
        TouchController.Instance.enableTouch = true;
        PlayerController.Instance.pauseOnGiftCollect = false;
        PlayerController.Instance.isGiftSpwaned = false;
        PlayerController.Instance.SetResumeTheGame(true);
        PlayerController.Instance.ResumePlayerMove();
        SoundManager.Instance.StartBGMusicLoop();


    }

    private void HideOnlyBox()
    {
        boxWall_1.gameObject.SetActive(false);
        boxWall_2.gameObject.SetActive(false);
        boxWall_3.gameObject.SetActive(false);
        boxWall_4.gameObject.SetActive(false);
        boxWall_5.gameObject.SetActive(false);
        mShadow.gameObject.SetActive(false);
        boxCap.gameObject.SetActive(false);
    }
}
