using UnityEngine;

/// <summary>
/// Holds the game-over state of the level run, shows its menu and asks for the win interstitial.
/// </summary>
public class GameOver : MonoBehaviour
{
    public static GameOver Instance = null;

    // Shown when the run is over, with its play-again button.
    public GameObject gameOverMenu;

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
        gameOverMenu.SetActive(true);
    }

    public void AdvertisementWinLocation()
    {
        IPAdManager.Instance.ShowInterstitial(IPAdManager.location_win);
    }
}
