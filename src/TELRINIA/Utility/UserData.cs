/*
 * Thin static wrappers over PlayerPrefs, along with key-name constants and two getters that return
 * fixed values. Each setter calls PlayerPrefs.Save straight after writing, so every change is
 * flushed at once. Each getter returns its fallback when the key is absent.
 */
using UnityEngine;

using TELRINIA.Entities;
using UnityEngine.UI;


using TELRINIA.Utility;

namespace TELRINIA.Utility
{
    public class UserData
    {

        public const string DEVICE_UNIQUE_ID = "uid";
        public const string ONE_SIGNAL_UID = "";
        public const string USER_NAME = "uname";
        public const string PASSWORD = "password";
        public const string SETTING_VIBRATE = "setting_vibrate";
        public const string SETTING_INVITE = "setting_invite";
        public const string FIRST_RUN = "first_run";
        public const string AUTO_LOGIN = "auto_login";
        public const string LOGIN_FB = "is_login_fb";
        public const string LOGIN_PLAYNOW = "is_login_play_now";
        public const string LOGIN_TO_GAMES = "login_to_games";

        /// <summary>
        /// Always returns true; it reads no stored setting or StaticData switch.
        /// </summary>
        public static bool IsGameMiniEnable()
        {
            return true;
        }


        /// <summary>
        /// Returns a fixed string and ignores StaticData.CURRENCY_CODE.
        /// </summary>
        public static string getSelectedCurrency()
        {
            return "RUB";
        }



        public static string GetString(string key)
        {
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetString(key);
            }
            // A missing key and a stored empty string both come back as empty, so callers cannot
            // tell them apart.
            return string.Empty;
        }
        public static void SetString(string key, string val)
        {
            PlayerPrefs.SetString(key, val);
            PlayerPrefs.Save();
        }

        public static int GetInt(string key, int defaultVal)
        {
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetInt(key);
            }
            // The default applies only when the key is absent. HasKey is true for a key stored
            // with any value type.
            return defaultVal;
        }
        public static void SetInt(string key, int val)
        {
            PlayerPrefs.SetInt(key, val);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Expects the flag stored as a string. Only exactly "1" reads as true and any other stored
        /// text reads false. There is no matching setter here, so a flag is written with
        /// SetString(key, "1").
        /// </summary>
        public static bool GetBool(string key, bool defaultVal = false)
        {
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetString(key).Equals("1");
            }
            return defaultVal;
        }

    }
}
