using System;
using UnityEngine;

namespace TELRINIA.Utility
{
    /// <summary>
    /// Build constants and server addresses. The addresses default to this machine and can be
    /// changed by environment variables (read once here) or by assigning the static fields.
    ///   GAME_API_URL   -> WEB_API_MAIN   (default http://127.0.0.1:8080/)
    ///   GAME_BLAZE_URL -> WEB_API_BLAZE  (default http://127.0.0.1:8080/)
    ///   GAME_SFS_HOST  -> SFS_DEFAULT_HOST (default 127.0.0.1)
    ///   GAME_SFS_PORT  -> SFS_DEFAULT_TCP_PORT (default 9933)
    /// </summary>
    public static class Config
    {
        public const string PARTNER = "ppl";
        public const string VERSION = "1.0.0";
        public const string PLATFORM = "android";
        public const string SKI = "ppl-client";
        // Salt of the MD5 request signatures; the server must use the same value.
        public const string SECRET_KEY = "ppl-secret-key";
        public const string SFS_INIT_ZONE = "InitZone";
        public const string ONE_SIGNAL_ID = "00000000-0000-0000-0000-000000000000";

        public static string WEB_API_MAIN = "http://127.0.0.1:8080/";
        public static string WEB_API_BLAZE = "http://127.0.0.1:8080/";
        public static string SFS_DEFAULT_HOST = "127.0.0.1";
        public static int SFS_DEFAULT_TCP_PORT = 9933;

        // Highlight for Event ticker lines and the selected tab text (gold).
        public static readonly Color HIGHLIGHT_COLOR = new Color(1f, 0.84f, 0f, 1f);

        // Overwritten from cms/get-game-app-config (GamesController).
        public static string KW_CONTACT_PHONE = "19001009";
        public static string KW_FANPAGE = "https://www.facebook.com/";
        public static string KW_CONTACT_EMAIL = string.Empty;

        static Config()
        {
            WEB_API_MAIN = Env("GAME_API_URL", WEB_API_MAIN);
            WEB_API_BLAZE = Env("GAME_BLAZE_URL", WEB_API_BLAZE);
            SFS_DEFAULT_HOST = Env("GAME_SFS_HOST", SFS_DEFAULT_HOST);
            int port;
            if (int.TryParse(Env("GAME_SFS_PORT", string.Empty), out port))
            {
                SFS_DEFAULT_TCP_PORT = port;
            }
        }

        private static string Env(string name, string defaultValue)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? defaultValue : v;
        }
    }
}
