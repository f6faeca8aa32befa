/*
 * Turns a help-sequence cube by 90 degrees on a swipe and spawns or hides the items that sit on
 * it. After each turn finishes there is a 0.4 second wait, then touch input is enabled again and
 * the next help step runs. The spawn methods parent a prefab from HelpBoolean to this cube at a
 * fixed height, so the item turns with the cube. HideCollectableColourCube lowers the coloured
 * cube by one unit and then deactivates it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Help_RotationAngleForMovingCubes : MonoBehaviour
{
	public bool isCornerCube;

	public GameObject CollectableColourCube;

	public void OnMySwipeRight()
	{
		float y = transform.rotation.y;
		y = Mathf.Round(y);
		// The target is rounded to a multiple of ten and applied relative to the current rotation;
		// a y of 0 gives 90, so the cube turns another 90 degrees.
		Vector3 endValue = new Vector3(0f, y + 90f, 0f);
		endValue.y /= 10f;
		endValue.y = Mathf.Round(endValue.y);
		endValue.y *= 10f;
		transform.DORotate(endValue, 0.1f).SetRelative().OnComplete(delegate
		{
			Invoke("PlayAtHelp_1", 0.4f);
		});
	}

	private void PlayAtHelp_1()
	{
		HelpBoolean.instance.isTouch_Enable = true;
		HelpBoolean.instance.PlayAtHelp_1();
	}

	public void OnMySwipeLeft()
	{
		float y = transform.rotation.y;
		Vector3 endValue = new Vector3(0f, y - 90f, 0f);
		endValue.y /= 10f;
		endValue.y = Mathf.Round(endValue.y);
		endValue.y *= 10f;
		transform.DORotate(endValue, 0.1f).SetRelative().OnComplete(delegate
		{
			Invoke("PlayAtHelp_1", 0.4f);
		});
	}

	public void SpwanCollectableRubbyBall()
	{
		GameObject obj = Instantiate(HelpBoolean.instance.rubbyBallPref, Vector3.zero, Quaternion.identity);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.up * 1f;
	}

	public void SpwanCollectableDiamond()
	{
		GameObject obj = Instantiate(HelpBoolean.instance.diamondPref, Vector3.zero, Quaternion.identity);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.up * 0.92f;
	}

	private void SpwanCollectableSkullBomb()
	{
	}

	public void SpwanActualCollectableSkullBomb()
	{
		GameObject obj = Instantiate(HelpBoolean.instance.skullBombPref, Vector3.zero, Quaternion.identity);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.up * 1.045f;
	}

	public void SpwanCollectableGift()
	{
		GameObject obj = Instantiate(HelpBoolean.instance.giftPref, Vector3.zero, Quaternion.identity);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.up * 0.753f;
		// The gift is placed relative to the cube and then detached, so it stays where it is when
		// the cube turns.
		obj.transform.parent = null;
	}

	public void HideCollectableColourCube(bool iswithaAnimation)
	{
		if (CollectableColourCube != null)
		{
			if (iswithaAnimation)
			{
				// With animation, the cube is deactivated only after the half-second slide down.
				// Without it, the cube is hidden first and then snapped down at once.
				CollectableColourCube.transform.DOLocalMoveY(-1f, 0.5f).SetEase(Ease.Linear).OnComplete(delegate
				{
					CollectableColourCube.SetActive(false);
				});
			}
			else
			{
				CollectableColourCube.SetActive(false);
				CollectableColourCube.transform.DOLocalMoveY(-1f, 0f);
			}
		}
	}
}
