// Stand-in for the Facebook SDK for Unity (FB, FBResult, FbDebug): signs in the account a host gives, answers /me from it, keeps posts, app requests and feed posts.
using System;
using System.Collections.Generic;
using Facebook;
using LitJson;
using UnityEngine;

public class FbAccount
{
	public string Id, FirstName, LastName;
	public FbAccount(string id, string firstName, string lastName) { Id = id; FirstName = firstName; LastName = lastName; }
}

public record FbPost(string Id, string Query, Dictionary<string, string> FormData);
public record FbAppRequest(string Id, string Message, string[] To, string Filters, string[] ExcludeIds, int? MaxRecipients, string Data, string Title);
public record FbFeed(string Id, string ToId, string Link, string LinkName, string LinkCaption, string LinkDescription);

public class FBResult
{
	public string Text { get; }
	public string Error { get; }
	internal FBResult(string text, string error) { Text = text; Error = error; }
}

public static class FbDebug
{
	public static void Log(string msg) { Debug.Log(msg); }
}

public static class FB
{
	static FbAccount account;
	static FbAccount[] friends;
	static int lastId;
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }
	public static readonly List<FbPost> Posts = new List<FbPost>();
	public static readonly List<FbAppRequest> AppRequests = new List<FbAppRequest>();
	public static readonly List<FbFeed> Feeds = new List<FbFeed>();

	// Host calls: the account Login signs in (signed out, nothing kept), or none at all.
	public static void SetAccount(string id, string firstName, string lastName, params FbAccount[] friends)
	{
		ClearAccount();
		account = new FbAccount(id, firstName, lastName);
		FB.friends = friends;
	}

	public static void ClearAccount()
	{
		account = null; friends = null; lastId = 0;
		IsLoggedIn = false; UserId = null; AccessToken = null;
		Posts.Clear(); AppRequests.Clear(); Feeds.Clear();
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { onInitComplete(); }

	/// <summary>
	/// Unlike the SDK, which opens a sign-in dialog asking for the scope's permissions, this
	/// ignores scope, signs the host's account in at once, and runs the callback before Login
	/// returns.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		if (account != null) { IsLoggedIn = true; UserId = account.Id; AccessToken = Guid.NewGuid().ToString("N"); }
		Answer(callback, account == null ? null : JsonMapper.ToJson(new { user_id = UserId, access_token = AccessToken }), "No account to sign in");
	}

	/// <summary>
	/// Unlike the SDK, which sends any request to the Graph API, this answers only when signed in:
	/// any POST is kept in Posts, and a GET of /me ignores its query string; every other call gets
	/// an error.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		string text = null;
		if (IsLoggedIn && method == HttpMethod.POST)
		{
			Posts.Add(new FbPost(NextId(), query, formData));
			text = JsonMapper.ToJson(new { id = Posts[Posts.Count - 1].Id });
		}
		else if (IsLoggedIn && method == HttpMethod.GET && query.Split('?')[0] == "/me")
		{
			List<object> list = new List<object>();
			foreach (FbAccount f in friends) list.Add(new { first_name = f.FirstName, last_name = f.LastName, id = f.Id });
			text = JsonMapper.ToJson(new { id = account.Id, first_name = account.FirstName, last_name = account.LastName, friends = new { data = list } });
		}
		Answer(callback, text, IsLoggedIn ? "Unsupported request: " + method + " " + query : "Not logged in");
	}

	// Dialogs: kept and answered on the next frame, as the player closes them.
	public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		string text = null;
		if (IsLoggedIn)
		{
			AppRequests.Add(new FbAppRequest(NextId(), message, to, filters, excludeIds, maxRecipients, data, title));
			text = JsonMapper.ToJson(new { request = AppRequests[AppRequests.Count - 1].Id });
		}
		Dialog.Later(() => Answer(callback, text, "Not logged in"));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", FacebookDelegate callback = null)
	{
		string text = null;
		if (IsLoggedIn)
		{
			Feeds.Add(new FbFeed(UserId + "_" + NextId(), toId, link, linkName, linkCaption, linkDescription));
			text = JsonMapper.ToJson(new { id = Feeds[Feeds.Count - 1].Id });
		}
		Dialog.Later(() => Answer(callback, text, "Not logged in"));
	}

	static string NextId() { return (++lastId).ToString(); }

	static void Answer(FacebookDelegate callback, string text, string error)
	{
		if (callback != null) callback(new FBResult(text, text == null ? error : null));
	}

	// The SDK's own object, kept across levels, that answers open dialogs in its next Update.
	class Dialog : MonoBehaviour
	{
		static Dialog runner;
		readonly List<Action> pending = new List<Action>();

		public static void Later(Action answer)
		{
			if (!runner)
			{
				GameObject go = new GameObject("FacebookDialog");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<Dialog>();
			}
			runner.pending.Add(answer);
		}

		void Update()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		}
	}
}
