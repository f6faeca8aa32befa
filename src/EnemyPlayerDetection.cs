/*
 * When the player enters this trigger, this stops the parent enemy, records it on PlayerController
 * and starts the game-over by enemy.
 */
using UnityEngine;
using DG.Tweening;
using MoreMountains.NiceVibrations;

public class EnemyPlayerDetection : MonoBehaviour
{
    public EnemyController enemyController;
    private Transform checkCubeEnter;
    private bool isGameOver = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerController.Instance.enemyDetected = transform.parent.gameObject;
            enemyController.pauseEnemyMove = true;

            EnemyKillPlayerAnimation();
            // Set after GameOverByEnemy returns, so code inside that call still sees the flag's
            // earlier value.
            PlayerController.Instance.isGameoverByEnemy = true;
        }
    }

    private void EnemyKillPlayerAnimation()
    {
        PlayerController.Instance.GameOverByEnemy();
    }

}
