using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On every pickup of the level: the player takes it on contact, told apart by its tag as the
/// tutorial's pickups are. It knows its cube, hides and shows its visuals (its children) while an
/// enemy stands on that cube, and lets the tutorial's fake bomb go off.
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

    void OnTriggerEnter(Collider other)
    {
        PlayerController player = PlayerController.Instance;
        if (other.gameObject.layer != 10 || !player.IsGameStarted() || GameOver.Instance.IsGameOver() || player.IsPlayerWin())
            return;

        // Balls lie on plain cubes; every other pickup has its colour cube.
        if (rotationCubeScript != null)
            rotationCubeScript.HideCollectableColourCube(true);

        if (CompareTag("gift"))
        {
            // The run waits where it is until the gift is opened or sent away.
            SoundManager.Instance.PlaySoundMusicOf(SoundName.GiftCollectFX);
            player.pauseOnGiftCollect = true;
            player.PausePlayerMove();
            TouchController.Instance.enableTouch = false;
            ButtonController.Instance.giftUI.SetActive(true);
            return;
        }

        if (CompareTag("skullbomb"))
        {
            player.cameraControllScript.SetPlayerAtMiddleOnBombBlast(transform.position);
            player.GameOverByBomb();
        }
        else if (CompareTag("diamond"))
        {
            SoundManager.Instance.PlaySoundMusicOf(SoundName.DianondColllectFX);
            player.DiamondAdd(1);
        }
        else if (CompareTag("heart"))
        {
            SoundManager.Instance.PlaySoundMusicOf(SoundName.HeartCollectFX);
            player.AddLife(1);
        }
        else
        {
            SoundManager.Instance.PlaySoundMusicOf(SoundName.BallCottectFX);
            player.RubbyBallCollected(gameObject);
        }
        Destroy(gameObject);
    }

    public void BombBlastFake()
    {
        SoundManager.Instance.PlayFakeBombSound();
        Destroy(gameObject);
    }
}
