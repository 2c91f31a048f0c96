// Plain stand-in for the Facebook Unity SDK (Facebook.Unity): no network; signs in FB.LocalUser, answers the
// graph "me", "me/friends" and "me/invitable_friends" queries from FB.Friends and records app requests. Callbacks run at once.
// As the SDK keeps its token on the device, the sign-in is kept in PlayerPrefs until LogOut, and FB.Init takes it back.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }
	public enum OGActionType { SEND, ASKFOR, TURN }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { IList<object> ResultList { get; } Texture2D Texture { get; } }
	public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
		public DateTime ExpirationTime { get; internal set; }
	}

	// A Facebook user known to the stand-in. Friends with installed = false are only invitable.
	public class FBUser
	{
		public string id;
		public string name;
		public string pictureUrl = "";
		public bool installed = true;
		public FBUser(string id, string name) { this.id = id; this.name = name; }
	}

	// An app request the game sent through the stand-in.
	public class FBAppRequest
	{
		public string requestId, message, data, title, objectId;
		public OGActionType? actionType;
		public List<string> to;
	}

	class LocalResult : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public IList<object> ResultList { get; set; }
		/// <summary>
		/// Always null in this stub, while the SDK fills Texture when a graph request returns an
		/// image.
		/// </summary>
		public Texture2D Texture { get { return null; } }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }

		public static LocalResult Of(Dictionary<string, object> d)
		{
			object data;
			return new LocalResult { ResultDictionary = d, RawResult = Json.Serialize(d), ResultList = d.TryGetValue("data", out data) ? data as IList<object> : null };
		}
		public static LocalResult Failed(string error) { return new LocalResult { Error = error, RawResult = "" }; }
		public static LocalResult Cancel() { return new LocalResult { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } }; }
	}

	public static class FB
	{
		// Set by the player or a test: the signed-in user, the user's friends, and whether the user closes every dialog.
		public static FBUser LocalUser = new FBUser("100000000000001", "Local Player");
		public static List<FBUser> Friends = new List<FBUser>();
		public static bool DialogsCancelled;
		// The app requests sent so far, oldest first.
		public static readonly List<FBAppRequest> SentAppRequests = new List<FBAppRequest>();

		static int requestSeq;
		const string TokenKey = "FBSDK_ACCESS_TOKEN";

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// onHideUnity and authResponse are ignored here. The SDK calls onHideUnity when its
		/// dialogs cover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (AccessToken.CurrentAccessToken == null && PlayerPrefs.HasKey(TokenKey))
			{
				var kept = (Dictionary<string, object>)Json.Deserialize(PlayerPrefs.GetString(TokenKey));
				AccessToken.CurrentAccessToken = new AccessToken { TokenString = (string)kept["token"], UserId = (string)kept["user_id"],
					Permissions = ((List<object>)kept["permissions"]).Cast<string>().ToList(), ExpirationTime = DateTime.Parse((string)kept["expires"]) };
			}
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// Does nothing in this stub, while the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LocalResult r;
			if (!IsInitialized) r = LocalResult.Failed("FB.Init has not been called");
			else if (DialogsCancelled) r = LocalResult.Cancel();
			else
			{
				AccessToken old = AccessToken.CurrentAccessToken;
				List<string> granted = old != null && old.UserId == LocalUser.id ? old.Permissions.ToList() : new List<string> { "public_profile" };
				foreach (string p in permissions ?? new string[0]) if (!granted.Contains(p)) granted.Add(p);
				AccessToken t = new AccessToken { TokenString = Guid.NewGuid().ToString("N"), UserId = LocalUser.id, Permissions = granted, ExpirationTime = DateTime.Now.AddDays(60) };
				AccessToken.CurrentAccessToken = t;
				PlayerPrefs.SetString(TokenKey, Json.Serialize(new Dictionary<string, object> { { "token", t.TokenString }, { "user_id", t.UserId },
					{ "permissions", granted }, { "expires", t.ExpirationTime.ToString("o") } }));
				r = LocalResult.Of(new Dictionary<string, object> {
					{ "user_id", t.UserId }, { "access_token", t.TokenString },
					{ "granted_permissions", string.Join(",", granted) }, { "expiration_timestamp", ((DateTimeOffset)t.ExpirationTime).ToUnixTimeSeconds().ToString() } });
				r.AccessToken = t;
			}
			if (callback != null) callback(r);
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; PlayerPrefs.DeleteKey(TokenKey); }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			LocalResult r = Graph(query, method);
			if (callback != null) callback(r);
		}

		/// <summary>
		/// formData is dropped in both overloads here, while the SDK sends it with the request.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) { API(query, method, callback); }

		static Dictionary<string, object> UserJson(FBUser u)
		{
			return new Dictionary<string, object> {
				{ "id", u.id }, { "name", u.name },
				{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", u.pictureUrl ?? "" }, { "is_silhouette", string.IsNullOrEmpty(u.pictureUrl) } } } } } };
		}

		static LocalResult Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn) return LocalResult.Failed("not logged in");
			string path = (query ?? "").Trim('/');
			Dictionary<string, string> args = new Dictionary<string, string>();
			int q = path.IndexOf('?');
			if (q >= 0)
			{
				foreach (string kv in path.Substring(q + 1).Split('&'))
				{
					int e = kv.IndexOf('=');
					if (e > 0) args[kv.Substring(0, e)] = Uri.UnescapeDataString(kv.Substring(e + 1));
				}
				path = path.Substring(0, q).Trim('/');
			}
			if (path.StartsWith("v") && path.Contains("/") && char.IsDigit(path[1])) path = path.Substring(path.IndexOf('/') + 1);
			if (path == LocalUser.id) path = "me";
			else if (path.StartsWith(LocalUser.id + "/")) path = "me" + path.Substring(LocalUser.id.Length);

			if (method == HttpMethod.POST)
			{
				if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")) return LocalResult.Failed("(#200) publish_actions permission is missing");
				if (path != "me/photos" && path != "me/feed") return LocalResult.Failed("unsupported query: " + query);
				string id = LocalUser.id + "_" + (++requestSeq);
				return LocalResult.Of(new Dictionary<string, object> { { "id", id }, { "post_id", id } });
			}
			// A fields argument in the query is ignored here: users always carry id, name and
			// picture, while the Graph API returns only the fields asked for.
			if (path == "me") return LocalResult.Of(UserJson(LocalUser));
			if (path == "me/friends" || path == "me/invitable_friends")
			{
				bool installed = path == "me/friends";
				List<FBUser> all = Friends.Where(f => f != null && f.installed == installed).ToList();
				int start = 0, limit;
				string after;
				if (args.TryGetValue("after", out after)) int.TryParse(after, out start);
				if (!args.TryGetValue("limit", out after) || !int.TryParse(after, out limit) || limit <= 0) limit = 25;
				start = Mathf.Clamp(start, 0, all.Count);
				int end = Math.Min(all.Count, start + limit);
				List<object> data = new List<object>();
				for (int i = start; i < end; i++) data.Add(UserJson(all[i]));
				Dictionary<string, object> paging = new Dictionary<string, object> {
					{ "cursors", new Dictionary<string, object> { { "before", start.ToString() }, { "after", end.ToString() } } } };
				if (end < all.Count) paging["next"] = path + "?limit=" + limit + "&after=" + end;
				if (start > 0) paging["previous"] = path + "?limit=" + limit + "&before=" + start;
				Dictionary<string, object> result = new Dictionary<string, object> { { "data", data }, { "paging", paging } };
				if (installed) result["summary"] = new Dictionary<string, object> { { "total_count", all.Count } };
				return LocalResult.Of(result);
			}
			return LocalResult.Failed("unsupported query: " + query);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, null, null, to, data, title, callback);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, actionType, objectId, to, data, title, callback);
		}

		static void SendRequest(string message, OGActionType? actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			List<string> ids = to == null ? new List<string>() : to.Where(x => !string.IsNullOrEmpty(x)).ToList();
			LocalResult r;
			if (!IsLoggedIn) r = LocalResult.Failed("not logged in");
			else if (DialogsCancelled || ids.Count == 0) r = LocalResult.Cancel();
			else
			{
				string requestId = (1000000000000000L + ++requestSeq).ToString();
				SentAppRequests.Add(new FBAppRequest { requestId = requestId, message = message, data = data, title = title, objectId = objectId, actionType = actionType, to = ids });
				r = LocalResult.Of(new Dictionary<string, object> { { "request", requestId }, { "to", string.Join(",", ids) } });
				r.RequestID = requestId;
				r.To = ids;
			}
			if (callback != null) callback(r);
		}
	}
}
