using UnityEngine;

/// <summary>
/// Holds the game-over state of the level run and asks for the win interstitial.
/// </summary>
public class GameOver : MonoBehaviour
{
    public static GameOver Instance = null;

    bool isGameOver = false;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    public bool IsGameOver()
    {
        return isGameOver;
    }

    /// <summary>
    /// Entered by the player on a fall or when an enemy meets it.
    /// </summary>
    public void SetGameOver()
    {
        isGameOver = true;
    }

    public void AdvertisementWinLocation()
    {
        IPAdManager.Instance.ShowInterstitial(IPAdManager.location_win);
    }
}
