/*
 * Handles what happens when the player touches a collectable in the help sequence, which runs only
 * for colliders on layer 10 and branches on the object's tag. A skull bomb zooms the camera,
 * blasts and then removes itself. A gift opens and cues the heart step. A diamond flies to its UI
 * icon before it is counted. Any other tag just plays a sound and is removed. The fly-to-icon
 * motion runs in LateUpdate, switched on by two flags that the trigger handler sets.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Help_CollectableItems : MonoBehaviour
{
	private bool dStartCollectDiamondAnim;

	private bool bStartCollectHeartAnim;

	public Transform tHeart;

	public GameObject gBlastPartical;

	/// <summary>
	/// Each frame this queues a one-frame tween that moves about 800 world units per second toward
	/// the icon; at 60 fps that is roughly 13.3 units a step. Detaching the parent keeps the cube's
	/// rotation from dragging the item along.
	/// </summary>
	private void LateUpdate()
	{
		if (dStartCollectDiamondAnim)
		{
			transform.parent = null;
			// The icon's screen position is mapped into world space through the UI camera, so the
			// target follows the icon as it is drawn.
			Vector3 iconPosition = PathController.Instance.uiCamera.ScreenToWorldPoint(PathController.Instance.diamondIconRef.transform.position);
			Vector3 nextPosition = transform.position + (iconPosition - transform.position).normalized * Time.deltaTime * 800f;
			transform.DOMove(nextPosition, Time.deltaTime);
		}
		else if (bStartCollectHeartAnim)
		{
			transform.parent = null;
			Vector3 heartIconPosition = PathController.Instance.uiCamera.ScreenToWorldPoint(PathController.Instance.heartIconRef.transform.position);
			// The heart branch moves tHeart, not this object, so tHeart must be assigned.
			Vector3 nextHeartPosition = tHeart.position + (heartIconPosition - tHeart.position).normalized * Time.deltaTime * 800f;
			tHeart.DOMove(nextHeartPosition, Time.deltaTime);
		}
	}

	private void HeartAnim()
	{
		HelpBoolean.instance.helpController.HelpHeartAnimPuasePlayer();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 10)
		{
			if (transform.tag == "skullbomb_help")
			{
				transform.GetComponentInParent<Help_RotationAngleForMovingCubes>().HideCollectableColourCube(true);
				HelpBoolean.instance.DeadAnimation();
				// The blast waits until the camera zoom to orthographic size 4 has finished.
				Camera.main.DOOrthoSize(4f, 0.3f).SetEase(Ease.OutExpo).OnComplete(delegate
				{
					BombBlastAmination();
				});
			}
			else if (transform.tag == "gift_help")
			{
				// The spawned gift is detached from its cube, so there may be no cube to hide.
				transform.GetComponentInParent<Help_RotationAngleForMovingCubes>()?.HideCollectableColourCube(true);
				SoundManager.Instance.PlaySoundMusicOf(SoundName.GiftCollectFX);
				GetComponent<GiftBoxController>().Play();
				HelpBoolean.instance.AfterGiftAnim();
				Invoke("HeartAnim", 0.4f);
			}
			else if (transform.tag == "diamond_help")
			{
				transform.GetComponentInParent<Help_RotationAngleForMovingCubes>().HideCollectableColourCube(true);
				SoundManager.Instance.PlaySoundMusicOf(SoundName.DianondColllectFX);
				dStartCollectDiamondAnim = true;
				Invoke("DestroyDiamond", 0.5f);
			}
			else
			{
				SoundManager.Instance.PlaySoundMusicOf(SoundName.BallCottectFX);
				Invoke("Destroy", 0.1f);
			}
		}
	}

	/// <summary>
	/// The particle is detached so that it keeps playing while this object shrinks to zero. Removal
	/// happens about 1.5 seconds later, 0.5 from here plus 1 in CollectCalculation.
	/// </summary>
	private void BombBlastAmination()
	{
		SoundManager.Instance.PlaySoundMusicOf(SoundName.BombFX);
		gBlastPartical.gameObject.SetActive(true);
		gBlastPartical.transform.parent = null;
		HelpBoolean.instance.PlayPlayerExplodeAnimation();
		transform.DOScale(0f, 0.2f);
		Invoke("CollectCalculation", 0.5f);
	}

	private void CollectCalculation()
	{
		Invoke("Destroy", 1f);
	}

	private void DestroyDiamond()
	{
		HelpBoolean.instance.DiamondPump();
		HelpBoolean.instance.textDiamond.text = "1";
		Destroy();
	}

	/// <summary>
	/// Runs through Invoke by name, and it also removes the particle when it still exists.
	/// </summary>
	private void Destroy()
	{
		if (gBlastPartical != null)
		{
			UnityEngine.Object.Destroy(gBlastPartical.gameObject);
		}
		UnityEngine.Object.Destroy(gameObject);
	}
}
