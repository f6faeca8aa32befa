/*
 * Serializable group of three collider objects, shown as one nested field in the inspector.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

[System.Serializable]
public class GameOverColliders
{
    public GameObject PrimaryCollider;
    public GameObject SecondaryCollider;
    public GameObject EnemyCollider;
}
