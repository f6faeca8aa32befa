/*
 * Spawns a diamond or heart reward that pops in, flies to its matching UI icon and pays out on
 * arrival. Start picks the reward amount and calls Blast, which scales the object up and, after a
 * delay, StartCollectingAnimation sets the flag that LateUpdate reads each frame to move it. On
 * arrival at the icon, help mode destroys the gift without calling AfterCollected; otherwise
 * AfterCollected credits the player and destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class BlastLogics : MonoBehaviour
{
    public GiftBoxController gParentCtlr;

    public bool diamond_Anim;
    /// <summary>
    /// Stays false until StartCollectingAnimation runs, so LateUpdate does nothing during the
    /// pop-in scaling.
    /// </summary>
    bool bStartCollectAnim = false;
    Vector3 prePos;
    Vector3 randomDirection;
    bool temp = false;
    public CollectableType collectableType;
    int itemCount = 0;

    void Start()
    {
       
        if (collectableType == CollectableType.Diamond)
        {            
            // The int overload of Random.Range excludes its upper bound, so this yields only 0 or
            // 1: diamonds are worth 5 or 10, hearts 1, and any other type keeps 0.
            int temp = Random.Range(0, 2);            
            if (temp == 0)
                itemCount = 5;
            else if (temp == 1)
                itemCount = 10;
        }
        else if(collectableType == CollectableType.Heart)
        {
            itemCount = 1;
        }

        Blast();

    }

    void LateUpdate()
    {
        if (collectableType == CollectableType.Diamond)
        {
            if (bStartCollectAnim)
            {
                // Unparenting makes the flight happen in world space, independent of the gift box.
                transform.parent = null;                
                // The icon's transform position is passed as screen coordinates to the UI camera
                // to get a world-space target.
                Vector3 DiamondTarget = PathController.Instance.uiCamera.ScreenToWorldPoint(PathController.Instance.diamondIconRef.transform.position);
                // Moves at 400 units per second; at 60 fps that is about 6.7 units per frame.
                Vector3 temp = transform.position + (DiamondTarget - transform.position).normalized * Time.deltaTime * 400;
                transform.DOMove(temp, Time.deltaTime);
                // Clearing the flag on arrival ensures the payout and destroy happen once.
                if (Vector3.Distance(DiamondTarget, transform.position) <= 3f)
                {
                    bStartCollectAnim = false;

                    if (GameKey.isHelpPlayable)
                    {
                        gParentCtlr.Destroy();
                        
                    }
                    else
                    {
                        AfterCollected();
                    }
                }
            }
        }
        else if (collectableType == CollectableType.Heart)
        {
            if (bStartCollectAnim)
            {
                transform.parent = null;
                Vector3 HeartTarget = PathController.Instance.uiCamera.ScreenToWorldPoint(PathController.Instance.heartIconRef.transform.position);
                Vector3 temp = transform.position + (HeartTarget - transform.position).normalized * Time.deltaTime * 400;
                transform.DOMove(temp, Time.deltaTime);

                if (GameKey.isHelpPlayable)
                {
                    if (Vector3.Distance(HeartTarget, transform.position) <= 3f)
                    {
                        bStartCollectAnim = false;
                        HelpBoolean.instance.HeartPump();
                        HelpBoolean.instance.helpController.HelpHeartAnimPlayPlayer();

                        gParentCtlr.Destroy();
                    }
                }
                else
                {
                    if (Vector3.Distance(HeartTarget, transform.position) <= 3f)
                    {
                        bStartCollectAnim = false;
                        AfterCollected();
                    }
                }
            }
        }
    }

    void AfterCollected()
    {
        if (collectableType == CollectableType.Diamond)
            PlayerController.Instance.DiamondAdd(itemCount);
        else if (collectableType == CollectableType.Heart)
        {
            PlayerController.Instance.AddLife(itemCount);
        }
        gParentCtlr.Destroy();

    }
    public void Blast()
    {

        if (PathSwapner.Instance.IsBonusLevel())
        {
            transform.DOScale(1f, 0.2f);
            Invoke(nameof(StartCollectingAnimation), 0.3f);
        }
        else
        {
            // On normal levels the item grows for 0.8 s, then shrinks to 0.1 after 0.2 s, and
            // collection starts 0.6 s after the grow finishes.
            transform.DOScale(1f, 0.8f).OnComplete(() =>
            {
                transform.DOScale(0.1f, 0.3f).SetEase(Ease.InExpo).SetDelay(0.2f);
                Invoke(nameof(StartCollectingAnimation), 0.6f);
            });
        }
    }

    void StartCollectingAnimation()
    {
        bStartCollectAnim = true;
        SoundManager.Instance.PlaySoundMusicOf(SoundName.GiftClosedFX);
        ButtonController.Instance.HideGiftUI();
    }
}
