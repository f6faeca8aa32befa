/*
 * Listens for down-left and down-right swipes while enabled and turns every listed cube a quarter
 * turn, but only when both touch flags are on, the help is not playable, and the game has started
 * and is neither over nor won. Cubes enter and leave the list through the add and remove methods.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns every registered movable cube on a down-left or down-right swipe while the level runs.
/// </summary>
public class TouchController : MonoBehaviour
{
    /// <summary>
    /// The first Awake claims this; a later copy destroys only its own component, not its
    /// GameObject.
    /// </summary>
    public static TouchController Instance = null;

    public bool enableTouch = true;
    public bool enableTouchAtFalling = true;

    List<RotationAngleForMovingCubes> listMovableCubes = new List<RotationAngleForMovingCubes>();

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable stops a disabled controller from
        // reacting to swipes.
        MySwipe.MySwipeDownLeft += OnMySwipeDownLeft;
        MySwipe.MySwipeDownRight += OnMySwipeDownRight;
    }

    void OnDisable()
    {
        MySwipe.MySwipeDownLeft -= OnMySwipeDownLeft;
        MySwipe.MySwipeDownRight -= OnMySwipeDownRight;
    }

    public void AddMovableCubeInArray(RotationAngleForMovingCubes cube)
    {
        // Skipping duplicates means a cube added twice still turns once per swipe.
        if (!listMovableCubes.Contains(cube))
            listMovableCubes.Add(cube);
    }

    public void RemoveMovableCubeFromArray(RotationAngleForMovingCubes cube)
    {
        listMovableCubes.Remove(cube);
    }

    // Down-left is the tutorial's right swipe: +90 degrees, counter clockwise.
    void OnMySwipeDownLeft()
    {
        RotateMovableCubes(false);
    }

    // Down-right is the tutorial's left swipe: -90 degrees, clockwise.
    void OnMySwipeDownRight()
    {
        RotateMovableCubes(true);
    }

    void RotateMovableCubes(bool isCWD)
    {
        // Either flag being false is enough to ignore the swipe.
        if (!enableTouch || !enableTouchAtFalling || GameKey.isHelpPlayable)
            return;

        if (!PlayerController.Instance.IsGameStarted() || GameOver.Instance.IsGameOver() || PlayerController.Instance.IsPlayerWin())
            return;

        foreach (RotationAngleForMovingCubes cube in listMovableCubes)
        {
            cube.GetNextAngle(isCWD, true);
        }
    }
}
