// Stand-in for the Facebook SDK (Facebook.Unity): signs in as a local identity taken from the settings
// FB_USER_ID / FB_USER_NAME (FB_USER_ID set to "" cancels the login); no network.
using System;
using System.Collections.Generic;
using System.Text;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    internal sealed class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult => Json.Serialize(ResultDictionary);
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; }
        public string TokenString { get; }
        internal string UserName { get; }

        internal AccessToken(string userId, string userName)
        {
            UserId = userId;
            UserName = userName;
            TokenString = "fblocal." + Convert.ToBase64String(Encoding.UTF8.GetBytes(userId + ":" + userName));
        }
    }

    public static class FB
    {
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new Result();
            string id = Environment.GetEnvironmentVariable("FB_USER_ID") ?? "fb-local-1";
            if (id.Length == 0)
            {
                result.Cancelled = true;
                result.ResultDictionary["cancelled"] = true;
            }
            else
            {
                string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
                AccessToken.CurrentAccessToken = new AccessToken(id, string.IsNullOrEmpty(name) ? "Facebook User" : name);
                result.AccessToken = AccessToken.CurrentAccessToken;
                result.ResultDictionary["user_id"] = id;
                result.ResultDictionary["access_token"] = result.AccessToken.TokenString;
                // Every requested permission is reported as granted, whereas the SDK lists only
                // those the user accepts.
                result.ResultDictionary["granted_permissions"] = new List<object>(permissions ?? new string[0]);
            }
            // The callback runs at once, inside the login call, whereas the SDK calls it later,
            // after its login dialog closes.
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        // Only "/me" (with ?fields=...) is answered, from the signed-in identity.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            AccessToken token = AccessToken.CurrentAccessToken;
            string path = (query ?? string.Empty).Split('?')[0].TrimEnd('/');
            if (token == null)
            {
                result.Error = "Not logged in";
            }
            else if (method != HttpMethod.GET || (path != "/me" && path != "me"))
            {
                result.Error = "Unsupported graph query: " + query;
            }
            else
            {
                result.ResultDictionary = Me(token, query);
            }
            callback?.Invoke(result);
        }

        private static Dictionary<string, object> Me(AccessToken token, string query)
        {
            var me = new Dictionary<string, object> { ["id"] = token.UserId, ["name"] = token.UserName };
            int q = query.IndexOf("fields=", StringComparison.Ordinal);
            if (q < 0)
            {
                return me;
            }
            string name = token.UserName.Trim();
            int space = name.IndexOf(' ');
            // Split on commas outside parentheses: picture.width(256).height(256) is one field.
            int depth = 0;
            var field = new StringBuilder();
            foreach (char c in query.Substring(q + 7).Split('&')[0] + ",")
            {
                depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                if (c != ',' || depth > 0)
                {
                    field.Append(c);
                    continue;
                }
                switch (field.ToString().Split('.', '(')[0].Trim())
                {
                    case "first_name":
                        me["first_name"] = space < 0 ? name : name.Substring(0, space);
                        break;
                    case "last_name":
                        me["last_name"] = space < 0 ? string.Empty : name.Substring(space + 1);
                        break;
                    case "email":
                        // The address is built from the user id and is returned whatever
                        // permissions were asked for, whereas the Graph API returns a real email
                        // only with the email permission.
                        me["email"] = token.UserId + "@facebook.local";
                        break;
                    case "picture":
                        // No picture service: an empty address with the silhouette flag.
                        var data = new Dictionary<string, object> { ["url"] = string.Empty, ["is_silhouette"] = true };
                        me["picture"] = new Dictionary<string, object> { ["data"] = data };
                        break;
                }
                field.Clear();
            }
            return me;
        }
    }
}
