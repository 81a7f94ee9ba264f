// Plain stand-in for the Facebook SDK, a sign-in service that is not rebuilt here: nobody is ever
// logged in. Init calls its callback, a login attempt answers with an error, and API, ShareLink and
// AppRequest answer nothing. The delegates are the game's own (src/Facebook/Delegates.cs).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public class FBResult
    {
        public FBResult(string text, string error)
        {
            Text = text;
            Error = error;
        }

        public string Text { get; private set; }
        public string Error { get; private set; }
    }

    public static class FB
    {
        public const string LOGINERROR = "Facebook sign-in is not available";

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete, string appId, bool cookie, bool logging, bool status,
            bool xfbml, bool frictionlessRequests, HideUnityDelegate onHideUnity)
        {
            onInitComplete();
        }

        public static void LogInWithReadPermissions(string scope, FacebookDelegate callback)
        {
            callback(new FBResult(string.Empty, LOGINERROR));
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate callback) { }

        public static void ShareLink(string contentURL, string contentTitle, string contentDescription, string photoURL, FacebookDelegate callback) { }

        public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
            string data, string title, FacebookDelegate callback) { }
    }

    /// <summary>Reads the Graph API's JSON replies.</summary>
    public static class Util
    {
        public static string GetPictureURL(string facebookID, int width, int height)
        {
            return "/" + facebookID + "/picture?redirect=false&width=" + width + "&height=" + height;
        }

        public static string DeserializePictureURLString(string response)
        {
            return JsonDocument.Parse(response).RootElement.GetProperty("data").GetProperty("url").GetString();
        }

        /// <summary>The "data" rows of a friends reply, each a dictionary with "name" and "id".</summary>
        public static List<object> DeserializeJSONFriends(string response)
        {
            JsonElement root = JsonDocument.Parse(response).RootElement;
            JsonElement friends;
            if (root.TryGetProperty("friends", out friends)) root = friends;
            return root.GetProperty("data").EnumerateArray().Select(f => (object)ToDictionary(f)).ToList();
        }

        public static Dictionary<string, object> Deserialize(string json)
        {
            return ToDictionary(JsonDocument.Parse(json).RootElement);
        }

        private static Dictionary<string, object> ToDictionary(JsonElement e)
        {
            return e.EnumerateObject().ToDictionary(p => p.Name,
                p => (object)(p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText()));
        }
    }
}
