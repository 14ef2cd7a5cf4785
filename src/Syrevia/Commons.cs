using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TELRINIA.Entities;
using TELRINIA.Utility;
using TELRINIA.UI.Prefaps;

namespace Syrevia
{
    /// <summary>
    /// Shared helpers: web API calls, number formatting, small UI animations and dialogs.
    /// </summary>
    public static class Commons
    {
        public enum URLEndpoint
        {
            Main,
            Blaze
        }

        #region Web API

        /// <summary>
        /// GET base(ep)/path?query (a token, if given, as "Authorization: Bearer token"). The
        /// callback always runs once the request ends, also on error.
        /// </summary>
        public static IEnumerator GetDataAPI(URLEndpoint ep, string path, Dictionary<string, string> query, Action<UnityWebRequest> done, string token = null)
        {
            UnityWebRequest www = UnityWebRequest.Get(JoinUrl(BaseUrl(ep), path) + QueryString(query));
            if (!string.IsNullOrEmpty(token))
            {
                www.SetRequestHeader("Authorization", "Bearer " + token);
            }
            yield return www.SendWebRequest();
            if (done != null)
            {
                done(www);
            }
        }

        /// <summary>
        /// POST a JSON body to the Main API; token (access token or request signature) goes into
        /// "Authorization: Bearer token".
        /// </summary>
        public static IEnumerator PostData(string path, string jsonBody, string token, Action<UnityWebRequest> done)
        {
            return Post(Config.WEB_API_MAIN, path, jsonBody, token, done);
        }

        public static IEnumerator PostDataBlaze(string path, string jsonBody, string token, Action<UnityWebRequest> done)
        {
            return Post(Config.WEB_API_BLAZE, path, jsonBody, token, done);
        }

        private static IEnumerator Post(string baseUrl, string path, string jsonBody, string token, Action<UnityWebRequest> done)
        {
            UnityWebRequest www = new UnityWebRequest(JoinUrl(baseUrl, path), "POST");
            www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonBody ?? string.Empty));
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            if (!string.IsNullOrEmpty(token))
            {
                www.SetRequestHeader("Authorization", "Bearer " + token);
            }
            yield return www.SendWebRequest();
            if (done != null)
            {
                done(www);
            }
        }

        /// <summary>
        /// Automatic re-login with a stored user name and MD5 password, signed like login.SignIn.
        /// Calls back with the reply, or null when the request failed.
        /// </summary>
        public static IEnumerator SignIn(string username, string md5Password, Action<SvcUserResult> done)
        {
            UserInfoPost userInfo = new UserInfoPost
            {
                username = username,
                password = md5Password,
                partnerId = Config.PARTNER,
                clientInfo = new ClientInfo(),
                ski = Config.SKI,
                time = DateTime.Now.Ticks
            };
            string sig = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", userInfo.username, userInfo.password, userInfo.time, Config.SECRET_KEY));
            SvcUserResult result = null;
            yield return PostData("user/login", JsonUtility.ToJson(userInfo), sig, (www) =>
            {
                if (string.IsNullOrEmpty(www.error) && www.responseCode == 200)
                {
                    try
                    {
                        result = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("SignIn: " + e.Message);
                    }
                    if (result != null && result.messages == null)
                    {
                        result.messages = new List<string>();
                    }
                }
            });
            if (done != null)
            {
                done(result);
            }
        }

        /// <summary>
        /// Status code of a status line such as "HTTP/1.1 500 Internal Server Error"; 0 if none.
        /// </summary>
        public static int parseResponseCode(string statusLine)
        {
            int code;
            if (!string.IsNullOrEmpty(statusLine))
            {
                string[] parts = statusLine.Trim().Split(' ');
                if (parts.Length >= 2 && int.TryParse(parts[1], out code))
                {
                    return code;
                }
            }
            return 0;
        }

        internal static string JoinUrl(string baseUrl, string path)
        {
            return (baseUrl ?? string.Empty).TrimEnd('/') + "/" + (path ?? string.Empty).TrimStart('/');
        }

        private static string BaseUrl(URLEndpoint ep)
        {
            return ep == URLEndpoint.Blaze ? Config.WEB_API_BLAZE : Config.WEB_API_MAIN;
        }

        private static string QueryString(Dictionary<string, string> query)
        {
            StringBuilder sb = new StringBuilder();
            if (query != null)
            {
                foreach (KeyValuePair<string, string> kv in query)
                {
                    sb.Append(sb.Length == 0 ? '?' : '&');
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? string.Empty));
                }
            }
            return sb.ToString();
        }

        #endregion

        #region Numbers and names

        /// <summary>
        /// Whole amount with the current culture's group separators ("N0"), so double.Parse reads
        /// it back.
        /// </summary>
        public static string GetFriendlyNumber(double value)
        {
            double rounded = Math.Round(value, MidpointRounding.AwayFromZero);
            if (rounded == 0)
            {
                rounded = 0; // no "-0"
            }
            return rounded.ToString("N0");
        }

        /// <summary>
        /// Short label for bet buttons: 1000 -> "1K", 10000 -> "10K", 1500000 -> "1.5M".
        /// </summary>
        public static string GetFriendlyShortNumber(int value)
        {
            double abs = Math.Abs((double)value);
            if (abs >= 1000000000)
            {
                return (value / 1000000000d).ToString("0.##") + "B";
            }
            if (abs >= 1000000)
            {
                return (value / 1000000d).ToString("0.##") + "M";
            }
            if (abs >= 1000)
            {
                return (value / 1000d).ToString("0.##") + "K";
            }
            return value.ToString();
        }

        /// <summary>
        /// Counts the text from `from` to `to` over `seconds`, ending exactly on `to`. A final 0
        /// shows "" unless displayZero.
        /// </summary>
        public static IEnumerator CurrencyChange(Text text, double from, double to, float seconds, bool displayZero = true)
        {
            float elapsed = 0f;
            while (text != null)
            {
                elapsed += Time.deltaTime;
                if (seconds <= 0f || elapsed >= seconds)
                {
                    text.text = (to == 0 && !displayZero) ? string.Empty : GetFriendlyNumber(to);
                    yield break;
                }
                text.text = GetFriendlyNumber(from + (to - from) * (elapsed / seconds));
                yield return null;
            }
        }

        /// <summary>
        /// Display name of a game/room code; unknown codes are shown as they are.
        /// </summary>
        public static string GetRoomName(string roomName)
        {
            string name = Util.GetGameName(roomName);
            return string.IsNullOrEmpty(name) ? roomName : name;
        }

        #endregion

        #region Animations

        /// <summary>
        /// Moves go's localPosition to toLocalPos and its localScale to toScale over seconds.
        /// withScale = false leaves the scale; smooth eases in and out; delay waits first.
        /// </summary>
        public static IEnumerator MoveObjectToLocalPos(GameObject go, Vector3 toLocalPos, Vector3 toScale, float seconds, bool withScale = true, bool smooth = false, float delay = 0f)
        {
            return Move(go, true, false, Vector3.zero, toLocalPos, toScale, seconds, withScale, smooth, delay);
        }

        public static IEnumerator MoveObjectToLocalPos(GameObject go, Vector3 fromLocalPos, Vector3 toLocalPos, Vector3 toScale, float seconds, bool withScale = true, bool smooth = false, float delay = 0f)
        {
            return Move(go, true, true, fromLocalPos, toLocalPos, toScale, seconds, withScale, smooth, delay);
        }

        /// <summary>
        /// The same in world space (transform.position).
        /// </summary>
        public static IEnumerator MoveObjectToPos(GameObject go, Vector3 toPos, Vector3 toScale, float seconds, bool withScale = true, bool smooth = false, float delay = 0f)
        {
            return Move(go, false, false, Vector3.zero, toPos, toScale, seconds, withScale, smooth, delay);
        }

        private static IEnumerator Move(GameObject go, bool local, bool hasFrom, Vector3 from, Vector3 to, Vector3 toScale, float seconds, bool withScale, bool smooth, float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            if (go == null)
            {
                yield break;
            }
            Transform t = go.transform;
            Vector3 startPos = hasFrom ? from : (local ? t.localPosition : t.position);
            Vector3 startScale = t.localScale;
            float elapsed = 0f;
            while (true)
            {
                elapsed += Time.deltaTime;
                float k = seconds > 0f ? Math.Min(elapsed / seconds, 1f) : 1f;
                if (smooth)
                {
                    k = k * k * (3f - 2f * k);
                }
                Vector3 pos = k >= 1f ? to : Lerp(startPos, to, k);
                if (local)
                {
                    t.localPosition = pos;
                }
                else
                {
                    t.position = pos;
                }
                if (withScale)
                {
                    t.localScale = k >= 1f ? toScale : Lerp(startScale, toScale, k);
                }
                if (k >= 1f)
                {
                    yield break;
                }
                yield return null;
                if (go == null)
                {
                    yield break;
                }
            }
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
        }

        /// <summary>
        /// Fills the countdown ring with the share of time left.
        /// </summary>
        public static void TimerCountDown(Image ring, float totalSeconds, float remainingSeconds)
        {
            if (ring == null)
            {
                return;
            }
            ring.fillAmount = totalSeconds > 0f ? Math.Max(0f, Math.Min(1f, remainingSeconds / totalSeconds)) : 0f;
        }

        #endregion

        #region Images and messages

        /// <summary>
        /// http(s) URL: downloads the picture into a Sprite; anything else: Resources.Load path.
        /// The image keeps its sprite when nothing is found.
        /// </summary>
        public static IEnumerator LoadImage(Image img, string url)
        {
            if (img == null || string.IsNullOrEmpty(url))
            {
                yield break;
            }
            string lower = url.ToLower();
            if (lower.StartsWith("http://") || lower.StartsWith("https://"))
            {
                UnityWebRequest www = UnityWebRequest.Get(url);
                yield return www.SendWebRequest();
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("LoadImage " + url + ": " + www.error);
                    yield break;
                }
                Texture2D tex = new Texture2D(1, 1);
                if (img != null && tex.LoadImage(www.downloadHandler.data))
                {
                    img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }
            else
            {
                Sprite sprite = Resources.Load<Sprite>(url);
                if (sprite != null)
                {
                    img.sprite = sprite;
                }
            }
        }

        /// <summary>
        /// Shows a validation message in the report text for 3 seconds.
        /// </summary>
        public static IEnumerator showReportText(Text target, string message)
        {
            if (target == null)
            {
                yield break;
            }
            target.text = message;
            yield return new WaitForSeconds(3f);
            if (target != null && target.text == message)
            {
                target.text = string.Empty;
            }
        }

        /// <summary>
        /// A message dialog at the given scale that closes itself after `seconds`.
        /// </summary>
        public static IEnumerator ShowMessage(string message, Vector3 scale, float seconds)
        {
            ModalDialog dialog = ModalDialogInstance.Init();
            dialog.Show(message);
            if (dialog.container != null)
            {
                dialog.container.localScale = scale;
            }
            yield return new WaitForSeconds(seconds);
            if (dialog != null && dialog.gameObject.activeInHierarchy)
            {
                dialog.Hide();
            }
        }

        /// <summary>
        /// A guest tried a feature for registered accounts: offer the HUD's login form.
        /// </summary>
        public static void needLogin()
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn cần đăng nhập tài khoản để sử dụng chức năng này!", "HỦY BỎ", null, "ĐĂNG NHẬP", () =>
            {
                if (HUDCanvas.Instance != null)
                {
                    HUDCanvas.Instance.load_scene_login();
                }
            });
        }

        public static void OpenCall()
        {
            Application.OpenURL("tel:" + Config.KW_CONTACT_PHONE);
        }

        #endregion
    }
}
