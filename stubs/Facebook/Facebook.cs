// Facebook SDK stand-in (plain stand-in: a sign-in service is not rebuilt). One local account:
// Init and login succeed, the Graph paths the game asks for are answered from what the account
// holds (its first name and id, the friends and app requests a test or the host's file adds, the
// requests and posts the game sends), with no network, and only after Init. As the SDK does,
// results come back later, on the next frame. The host keeps the account's friends, waiting
// requests and login in a file between starts.
// Facebook.MiniJSON.Json is a working JSON reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppLinkResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary => MiniJSON.Json.Deserialize(RawResult ?? "{}") as Dictionary<string, object> ?? new Dictionary<string, object>();
        public string Url { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId;
        public IEnumerable<string> Permissions => _permissions;
        internal readonly List<string> _permissions = new List<string>();
    }

    /// <summary>The one local account and what it holds.</summary>
    public static class FacebookAccount
    {
        public static string FirstName = "Player";
        public static string Id = "10000001";

        /// <summary>Friends (id, name); a test or the host's file may add some.</summary>
        public static readonly List<KeyValuePair<string, string>> Friends = new List<KeyValuePair<string, string>>();

        /// <summary>App requests waiting for the player: id, from id, from name, action type ("askfor" or "send").</summary>
        public static readonly List<(string id, string fromId, string fromName, string actionType)> Requests = new List<(string, string, string, string)>();

        /// <summary>What the game sent: app requests (message, action, recipients), posts, events.</summary>
        public static readonly List<(string message, string action, List<string> to)> SentRequests = new List<(string, string, List<string>)>();
        public static readonly List<IDictionary<string, string>> Posts = new List<IDictionary<string, string>>();
        public static readonly List<string> AppEvents = new List<string>();
        public static readonly List<string> Deleted = new List<string>();
        private static int _nextId = 500;

        internal static string NewId() => (++_nextId).ToString(CultureInfo.InvariantCulture);

        public static void Reset()
        {
            Friends.Clear();
            Requests.Clear();
            SentRequests.Clear();
            Posts.Clear();
            AppEvents.Clear();
            Deleted.Clear();
            FB.IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Reads what the host keeps of the account, one line each: "friend id name", "request
        /// send|askfor from-id from-name" (a gift of a life, or an ask for one, waiting for the
        /// player) and "login permissions…" while the player is logged in.
        /// </summary>
        public static void LoadFile(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                if (p.Length > 2 && p[0] == "friend") Friends.Add(new KeyValuePair<string, string>(p[1], string.Join(" ", p.Skip(2))));
                else if (p.Length > 3 && p[0] == "request") Requests.Add((NewId(), p[2], string.Join(" ", p.Skip(3)), p[1]));
                else if (p.Length > 0 && p[0] == "login") FB.LogIn(p.Skip(1), null);
            }
        }

        public static void SaveFile(string path)
        {
            var lines = Friends.Select(f => "friend " + f.Key + " " + f.Value)
                .Concat(Requests.Select(r => "request " + r.actionType + " " + r.fromId + " " + r.fromName)).ToList();
            if (FB.IsLoggedIn) lines.Add(string.Join(" ", AccessToken.CurrentAccessToken.Permissions.Prepend("login")));
            File.WriteAllLines(path, lines);
        }
    }

    /// <summary>Hands the SDK's results to the game on the next frame.</summary>
    public class FacebookCallbacks : UnityEngine.MonoBehaviour
    {
        private static FacebookCallbacks _instance;
        private static readonly List<Action> Pending = new List<Action>();

        internal static void Later(Action callback)
        {
            if (!_instance) _instance = new UnityEngine.GameObject("~Facebook").AddComponent<FacebookCallbacks>();
            Pending.Add(callback);
        }

        internal static void Clear() => Pending.Clear();

        private void Update()
        {
            Action[] due = Pending.ToArray();
            Pending.Clear();
            foreach (Action callback in due) callback();
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static FB()
        {
            UnityEngine.EngineLoop.OnReset += FacebookAccount.Reset;
            UnityEngine.EngineLoop.OnReset += FacebookCallbacks.Clear;
        }

        /// <summary>
        /// onHideUnity is never called here, whereas the SDK calls it when it hides or shows the
        /// Unity player. Init cannot fail in this stub.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) FacebookCallbacks.Later(() => onInitComplete());
        }

        /// <summary>
        /// No login dialog is shown, and the login never fails or is cancelled. Every asked
        /// permission is granted at once and added to any already held, whereas the SDK lets the
        /// player decline permissions or cancel.
        /// </summary>
        internal static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (AccessToken.CurrentAccessToken == null) AccessToken.CurrentAccessToken = new AccessToken { UserId = FacebookAccount.Id };
            foreach (string p in permissions ?? Enumerable.Empty<string>())
                if (!AccessToken.CurrentAccessToken._permissions.Contains(p)) AccessToken.CurrentAccessToken._permissions.Add(p);
            var result = new Result { RawResult = Json(new Dictionary<string, object> { { "user_id", FacebookAccount.Id }, { "granted_permissions", string.Join(",", AccessToken.CurrentAccessToken.Permissions) } }) };
            if (callback != null) FacebookCallbacks.Later(() => callback(result));
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The URL is always empty, whereas the SDK gives the link the app was opened from, if
        /// there is one.
        /// </summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            if (callback != null) FacebookCallbacks.Later(() => callback(new Result { RawResult = "{}", Url = "" }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            API(query, method, callback, null);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            var result = new Result();
            if (!IsInitialized || !IsLoggedIn)
            {
                result.Error = IsInitialized ? "An active access token must be used to query information about the current user." : "FB.Init has not been called.";
                if (callback != null) FacebookCallbacks.Later(() => callback(result));
                return;
            }
            // Everything after '?' is dropped, so fields and other parameters are ignored. For
            // example, /me?fields=name still answers first_name and id, where the Graph API
            // returns the fields asked for. No granted permission is checked for any path, unlike
            // the Graph API.
            string path = query.Split('?')[0];
            if (method == HttpMethod.GET && path == "/me")
                result.RawResult = Json(new Dictionary<string, object> { { "first_name", FacebookAccount.FirstName }, { "id", FacebookAccount.Id } });
            else if (method == HttpMethod.GET && path == "/me/friends")
                result.RawResult = Json(new Dictionary<string, object> { { "data", FacebookAccount.Friends.Select(f => (object)new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value } }).ToList() } });
            else if (method == HttpMethod.GET && path == "/me/apprequests")
                result.RawResult = Json(new Dictionary<string, object>
                {
                    { "data", FacebookAccount.Requests.Select(r => (object)new Dictionary<string, object>
                        {
                            { "id", r.id }, { "action_type", r.actionType },
                            { "from", new Dictionary<string, object> { { "id", r.fromId }, { "name", r.fromName } } }
                        }).ToList() }
                });
            else if (method == HttpMethod.POST && path == "/me/feed")
            {
                FacebookAccount.Posts.Add(new Dictionary<string, string>(formData ?? new Dictionary<string, string>()));
                result.RawResult = Json(new Dictionary<string, object> { { "id", FacebookAccount.Id + "_" + FacebookAccount.NewId() } });
            }
            else if (method == HttpMethod.DELETE)
            {
                string id = path.TrimStart('/');
                FacebookAccount.Requests.RemoveAll(r => r.id == id);
                FacebookAccount.Deleted.Add(id);
                result.RawResult = Json(new Dictionary<string, object> { { "success", true } });
            }
            else result.Error = "Unsupported path " + query;
            if (callback != null) FacebookCallbacks.Later(() => callback(result));
        }

        /// <summary>
        /// No dialog opens: the request goes straight to the given ids, or to every friend when to
        /// is null, where the SDK lets the player choose. filters, excludeIds, maxRecipients, data
        /// and title are ignored.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Send(message, null, to, callback);
        }

        /// <summary>
        /// objectId, data and title are ignored, and the action type is recorded only as its
        /// lower-case name, such as "askfor".
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Send(message, actionType.ToString().ToLowerInvariant(), to, callback);
        }

        private static void Send(string message, string action, IEnumerable<string> to, FacebookDelegate<IAppRequestResult> callback)
        {
            List<string> recipients = (to ?? FacebookAccount.Friends.Select(f => f.Key)).ToList();
            FacebookAccount.SentRequests.Add((message, action, recipients));
            string id = FacebookAccount.NewId();
            var result = new Result
            {
                RawResult = Json(new Dictionary<string, object> { { "request", id }, { "to", string.Join(",", recipients) } })
            };
            if (callback != null) FacebookCallbacks.Later(() => callback(result));
        }

        /// <summary>
        /// The event is only added to AppEvents; nothing is sent to Facebook, as the SDK would do.
        /// </summary>
        public static void LogAppEvent(string logEvent)
        {
            FacebookAccount.AppEvents.Add(logEvent);
        }

        internal static string Json(object value) => JsonSerializer.Serialize(value);
    }
}

namespace Facebook.MiniJSON
{
    /// <summary>Reads JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool and null.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

    }
}
