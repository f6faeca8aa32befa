/*
 * Watches path cube triggers and, once the game has started, turns the enemy back when it leaves
 * the last cube it entered.
 */
using UnityEngine;

public class EnemyGameover : MonoBehaviour
{
	public EnemyController enemyController;
	private Transform checkCubeEnter;
	private bool isGameOver = false;

    private void OnTriggerEnter(Collider other)
    {
		if (other.CompareTag("PathCube"))
		{
			checkCubeEnter = other.transform;
			isGameOver = false;
		}
	}

	private void OnTriggerExit(Collider other)
    {

		if (!PlayerController.Instance.IsGameStarted())
		{
			return;
		}

		// Only the cube most recently entered counts, so leaving an older cube while already over
		// a newer one is ignored.
		if (other.CompareTag("PathCube") && checkCubeEnter.gameObject == other.gameObject)
		{
			isGameOver = true;
			enemyController.RotateEnemyAtNoCube();
		}
	}
}
