/*
 * Persistent singleton around the Facebook SDK. The Instance getter creates a host GameObject on
 * first use, and its Awake initialises or activates the SDK. Login, link sharing and app invites
 * pass SDK callbacks that log failures. Share and invite store the caller's delegate in a static
 * event and invoke it on success.
 */
using Facebook.Unity;
using UnityEngine;
using System.Collections.Generic;

public class FBManager : MonoBehaviour
{

    #region STATIC_INSTANCE
    private static FBManager _instance;

    public static FBManager Instance
    {
        get
        {
            // AddComponent runs Awake at once, and Awake assigns _instance, so the getter returns
            // the new component.
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("FBManager");
                gameObject.AddComponent<FBManager>();
            }

            return _instance;
        }
    }
    #endregion

    private void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;

            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }
        }
        else
        {
            // A second copy destroys its whole GameObject and keeps the persisted one.
            Destroy(this.gameObject);
        }
    }


    private void InitCallback()
    {
        if (FB.IsInitialized)
            FB.ActivateApp();
        else
            Debug.Log("Failed to Initialize the Facebook SDK");
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Freezes game time while the SDK covers the game and restores normal time scale when the
        // game is shown again.
        if (!isGameShown)
            Time.timeScale = 0;
        else
            Time.timeScale = 1;
    }

    public delegate void FBManagerDelegateVoid();
    public static event FBManagerDelegateVoid OnFBShareCompleted;

    public void FBLogin()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, AuthCallback);
    }
    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log(accessToken.UserId);

            // Print current access token's granted permissions
            foreach (string perm in accessToken.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
            Debug.Log("User cancelled login");
    }

    public void FBShareLink(FBManagerDelegateVoid callback)
    {

        // Assignment replaces any earlier subscriber, so only the latest callback fires.
        OnFBShareCompleted = callback;
        FB.ShareLink(new System.Uri(IPController.Instance.StoreURL()),
                            "Dot Trail Adventure", "Collect the Dots without falling into oblivion. How far can you go escaping from Death?", 
                            new System.Uri("https://i.imgur.com/Y5rdESg.jpg"), ShareCallback);
    }
    void ShareCallback(IShareResult result)
    {
        // A cancelled or failed share skips the callback; any other result fires it, whether or
        // not a post id came back.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            if (OnFBShareCompleted != null)
            {
                OnFBShareCompleted();
            }
        }
        else
        {
            if (OnFBShareCompleted != null)
            {
                OnFBShareCompleted();
            }
        }
    }



    #region FRIEND_INVITE
    public void FBInviteFriends(FBManagerDelegateVoid callback)
    {
        OnFBShareCompleted = callback;
        FB.Mobile.AppInvite(new System.Uri("https://fb.me/APP_LINK_ID"), new System.Uri("https://i.imgur.com/Y5rdESg.jpg"), AppInviteCallback);
    }

    void AppInviteCallback(IAppInviteResult result)
    {
        // Follows the same rule as sharing: cancel or error only logs, and anything else fires the
        // stored callback.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("AppInvite Error: " + result.Error);
        }
        else if (OnFBShareCompleted != null)
        {
            OnFBShareCompleted();
        }

    }


    #endregion

}
