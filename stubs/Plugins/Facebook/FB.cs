// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt): Login signs in a local test
// account; API answers the /me queries with its name, friends and invitable friends; feed and photo
// posts are recorded and succeed while logged in, and fail when not. Answers come on the next frame, as
// the service's would; nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Facebook;

namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
	/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long, others double.</summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
					return Convert(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }

	public string Error { get; private set; }
}

public sealed class FB
{
	static readonly object[] gamers = { Friend("1002", "Ada Tester"), Friend("1003", "Bo Tester") };
	static readonly object[] invitables = { Friend("2001", "Cy Tester"), Friend("2002", "Di Tester"), Friend("2003", "Ed Tester") };

	/// <summary>What the account has posted: the feed, me/feed and me/photos, in order.</summary>
	public static readonly List<string> posts = new List<string>();

	public static bool IsLoggedIn { get; private set; }

	public static string UserId { get; private set; }

	static object Friend(string id, string name)
	{
		return new Dictionary<string, object> { { "id", id }, { "name", name }, { "picture", new Dictionary<string, string> { { "url", "http://graph.example/" + id + "/picture" } } } };
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		IsLoggedIn = true;
		UserId = "1001";
		Answer(callback, new { user_id = UserId, is_logged_in = true }, null);
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
	}

	public static void ActivateApp()
	{
		Debug.Log("FB.ActivateApp");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
	{
		if (!IsLoggedIn)
			Answer(callback, null, "An active access token must be used to query information about the current user.");
		else if (method == HttpMethod.POST && (query == "me/feed" || query == "me/photos"))
			Post(callback, query + " " + string.Join(" ", formData.fields.Where(f => f.Value is string).Select(f => f.Key + "=" + f.Value)));
		else if (query.StartsWith("/me?fields=name,friends"))
			Answer(callback, new Dictionary<string, object> { { "id", UserId }, { "name", "Local Tester" }, { "friends", new { data = gamers } } }, null);
		else if (query.StartsWith("/me?fields=name,invitable_friends"))
			Answer(callback, new Dictionary<string, object> { { "id", UserId }, { "name", "Local Tester" }, { "invitable_friends", new { data = invitables } } }, null);
		else
			Answer(callback, null, "Unknown path components: " + query);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		if (IsLoggedIn) Post(callback, "feed to=" + toId + " name=" + linkName + " link=" + link);
		else Answer(callback, null, "not logged in");
	}

	static void Post(FacebookDelegate callback, string post)
	{
		posts.Add(post);
		Debug.Log("FB post " + post);
		Answer(callback, new { id = UserId + "_" + posts.Count }, null);
	}

	static void Answer(FacebookDelegate callback, object body, string error)
	{
		var result = new FBResult(body == null ? string.Empty : JsonSerializer.Serialize(body), error);
		if (callback != null) Host.Later(() => callback(result));
	}
}
