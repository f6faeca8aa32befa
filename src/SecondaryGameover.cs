/*
 * Remembers the last PathCube trigger that was entered. When that same cube is exited during
 * active, unpaused, unfinished play, it turns off touch input while falling.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecondaryGameover : MonoBehaviour {

    public Transform checkCubeEnter;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PathCube"))
        {
            checkCubeEnter = other.transform;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (GameOver.Instance.IsGameOver() ||
            PlayerController.Instance.IsPlayerWin() ||
            PlayerController.Instance.IsGamePaused() ||
            !PlayerController.Instance.IsGameStarted())
            return;

        // Exiting any cube other than the last one entered is ignored.
        if (other.CompareTag("PathCube") && checkCubeEnter == other.transform && checkCubeEnter != null)
        {
			checkCubeEnter = null;
			TouchController.Instance.enableTouchAtFalling = false;
        }
    }
}
