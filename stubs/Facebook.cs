// Stand-in for the Facebook SDK (sign-in, share, invite). Not the SDK's code; written from the game's calls.
// No network: Init completes at once, login grants what was asked to a local user, share and invite answer
// through their callbacks. Activation and the shared address are logged.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppInviteResult : IResult { }

	class Result : ILoginResult, IShareResult, IAppInviteResult
	{
		public bool Cancelled { get; set; }
		public string Error { get; set; }
		public string PostId { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal static void LogIn(IEnumerable<string> permissions)
		{
			CurrentAccessToken = new AccessToken { UserId = "local-user", Permissions = new List<string>(permissions) };
		}
	}

	public static class FB
	{
		static HideUnityDelegate onHide;
		static int posts;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		// Stand-in only: makes the next login, share or invite answer cancelled (with an Error text).
		public static bool NextAnswerCancelled;

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			onHide = onHideUnity;
			if (onInitComplete != null) onInitComplete();
		}

		// Stand-in only: the SDK's overlay hides (false) or shows (true) the game; calls the delegate given to Init.
		public static void ShowOverlay(bool isGameShown)
		{
			if (onHide != null) onHide(isGameShown);
		}

		public static void ActivateApp() { UnityEngine.Debug.Log("[facebook] app activated"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result r = Answer();
			if (!r.Cancelled)
			{
				AccessToken.LogIn(permissions ?? new string[0]);
				IsLoggedIn = true;
			}
			if (callback != null) callback(r);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			UnityEngine.Debug.Log("[facebook] share " + contentURL);
			Result r = Answer();
			if (!r.Cancelled) r.PostId = "post-" + (++posts);
			if (callback != null) callback(r);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Result r = Answer();
				if (callback != null) callback(r);
			}
		}

		static Result Answer()
		{
			Result r = new Result();
			if (NextAnswerCancelled)
			{
				NextAnswerCancelled = false;
				r.Cancelled = true;
				r.Error = "Cancelled by the user";
			}
			return r;
		}
	}
}
