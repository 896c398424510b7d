// Stand-in for the Facebook SDK, a sign-in service: init answers at once, login gives a local player,
// and the graph API answers "/me" with that player's id and name. Answers come inside the call.
// MiniJSON's Deserialize is handed to System.Text.Json.
using System;
using System.Linq;
using System.Text.Json;

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; }
	public string Error { get; }
}

namespace Facebook
{
	public enum HttpMethod { GET, POST }

	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }
		public static string UserId { get; private set; }

		public static void Init(FacebookDelegate onInitComplete) { onInitComplete(new FBResult("{}")); }

		public static void Login(string scope, FacebookDelegate callback)
		{
			IsLoggedIn = true;
			UserId = "local-" + Environment.UserName;
			callback(new FBResult(JsonSerializer.Serialize(new { user_id = UserId })));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			callback(IsLoggedIn && query.StartsWith("/me") ? new FBResult(JsonSerializer.Serialize(new { id = UserId, name = Environment.UserName })) : new FBResult("", "Unsupported request: " + query));
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, integers as long; null for bad JSON.</summary>
		public static object Deserialize(string json)
		{
			try
			{
				return Read(JsonDocument.Parse(json).RootElement);
			}
			catch (Exception)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
