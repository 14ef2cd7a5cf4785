/*
 * Static helpers used across the client: hashing to MD5 hex, sending join-room requests over the
 * shared connection, mapping zone names to display titles, loading avatar sprites from a URL or
 * from resources, drawing random numbers and keys, and reading device details. The device readers
 * call an Android plugin class only on Android and otherwise return fixed defaults. The device id
 * instead falls back through several sources. Join requests read the current zone, the logged-in
 * user and the currency code from shared static state, so a connection and a user must already
 * exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia;

namespace TELRINIA.Utility
{
    public class Util : MonoBehaviour
    {

        public static string CalculateMD5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns any non-ASCII character into '?', so inputs that differ only in
            // such characters hash alike.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two lowercase hex digits. The 16-byte MD5 digest therefore
                // gives a 32-character string.
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /**
         * JOIN ROOM
         */
        public static void JoinRoom(int roomId, string password)
        {
            // Joins with a room cash of 0.
            JoinRoom(roomId, password, 0);
        }

        public static void JoinRoom(int roomId, string password, double roomCash)
        {
            Debug.Log(string.Format("Join room {0}", roomId));
            ISFSObject param = new SFSObject();
            // The server receives the zone, room id, user id, currency and room cash as fields of
            // one SFSObject.
            param.PutUtfString("zonename", Scripts.Network.ConnectionManager.Connection.CurrentZone);
            param.PutInt("roomid", roomId);
            param.PutUtfString("userID", StaticData.user.userId);
            param.PutUtfString(Vars.CURRENCY_CODE, StaticData.CURRENCY_CODE);
            param.PutDouble("roomCash", roomCash);
            // The password field is added only when a password is given, so open rooms are joined
            // without it.
            if (!string.IsNullOrEmpty(password))
            {
                param.PutUtfString("password", password);
            }
            Scripts.Network.ConnectionManager.SendRequest("USER_JOIN_ROOM", param);
        }

        /**
        * Dành cho trường hợp chơi ngay theo kiểu random vào bàn, không cho người chơi chọn bàn
        */
        public static void PlayNow(string groupId, double roomCash)
        {
            Debug.Log("Play ramdomize in group " + groupId);

            ISFSObject param = new SFSObject();
            param.PutUtfString("zonename", Scripts.Network.ConnectionManager.Connection.CurrentZone);
            // Unlike JoinRoom, this sends no room id or user id. The isplayrandom flag and the
            // group name tell the server to pick a table within that group.
            param.PutBool("isplayrandom", true);
            param.PutUtfString("randomGroupName", groupId);
            param.PutUtfString(Vars.CURRENCY_CODE, StaticData.CURRENCY_CODE);
            param.PutDouble("roomCash", roomCash);

            Scripts.Network.ConnectionManager.SendRequest("USER_JOIN_ROOM", param);
        }

        /**
         * Get scene name from zone name
         */
        public static string GetSceneName(string zone_name)
        {
            // Returns the zone name unchanged, so each zone name is also the scene name.
            return zone_name;
        }

        public static string GetGameName(string zone_name)
        {
            string result = string.Empty;
            // Zone names not listed here give an empty string.
            switch (zone_name)
            {
                case "XocDia": result = "XÓC ĐĨA";break;
                case "Lieng": result = "LIÊNG";break;
                case "TaLa": result = "PHỎM";break;
                case "SamLoc": result = "SÂM LỐC";break;
                case "TLMN": result = "TIẾN LÊN MIỀN NAM";break;
                case "BaCay": result = "BA CÂY";break;
                case "XiTo": result = "XÌ TỐ";break;
                case "Chan" : result = "CHẮN";break;
                case "MauBinh": result = "MẬU BINH";break;
                case "CoTuong": result = "CỜ TƯỚNG";break;
                case "CoUp": result = "CỜ ÚP";break;
            }
            return result;
        }

        /// <summary>
        /// Load avatar từ link hoặc từ resource
        /// </summary>
        /// <param name="imgAvatar">Tham chiếu hình ảnh sẽ hiển thị</param>
        /// <param name="url">Đường dẫn/ Tên Resources</param>
        public static IEnumerator LoadAvatar(Image imgAvatar, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                imgAvatar.sprite = null;
                yield break;
            }
            // For http URLs the sprite is set once the download succeeds.
            if (url.ToLower().StartsWith("http"))
            {
                WWW www = new WWW(url);
                yield return www; //...load image from url
                if (string.IsNullOrEmpty(www.error))
                {
                    // The sprite covers the whole downloaded texture, with its pivot at the
                    // bottom-left corner.
                    imgAvatar.sprite = Sprite.Create(
                        www.texture,
                        new Rect(0.0f, 0.0f, www.texture.width, www.texture.height),
                        new Vector2(0.0f, 0.0f));
                    //...and reference it in Image component.
                }
            }
            else
            {
                if (url.ToLower().StartsWith("res://"))
                {
                    url = url.Replace("res://", string.Empty);
                }
                if (string.IsNullOrEmpty(url)) // Mặc định avatar
                {
                    url = "01";
                }
                if (url.Length == 1) //đầu vào = "1"
                {
                    url = "0" + url; //đầu vào = "01"
                }
                if (!url.ToLower().Contains("avatar_"))
                {
                    url = "avatar_" + url;
                }

                // Searches every sprite under Sprites/avatar for an exact name match. If none
                // matches, the image gets a null sprite.
                imgAvatar.sprite = Resources.LoadAll<Sprite>("Sprites/avatar").FirstOrDefault(p => p.name.Equals(url));
            }
        }

        /// <summary>
        /// A single generator is shared by all calls and created lazily on first use.
        /// </summary>
        private static System.Random rand;

        public static int randomInt(int min, int max)
        {
            if (rand == null)
            {
                rand = new System.Random();
            }

            // Expects max ≥ min. With min 1 and max 10 the span is 10, so Next draws from 0 to
            // 999. For example, 992 % 10 = 2, plus 1 gives 3, which keeps the result within 1 to
            // 10.
            int value = rand.Next((max - min + 1) * 100); // 992
            value = (value % (max - min + 1)) + min; // set lại trong range của phòng

            return value;
        }

        /// <summary>
        /// trả về giá trị nhà mạng là Viettel, Vinaphone, Mobifone dựa vào sim
        /// </summary>
        /// <returns></returns>
		public static string getCarrierName()
        {
            String cName;
            // Off Android this returns an empty string without calling the plugin.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("os.android.plugin.Utils"))
                {
                    cName = jc.CallStatic<string>("getCarrierName");
                }
            }
            else
            {
                return string.Empty;
            }
            return cName;
        }

        public static string getDeviceId()
        {
            string deviceId = string.Empty;
            // Sources are tried in order: the Android plugin, then Unity's device identifier, then
            // a "uid" stored in UserData. As a last step a new GUID is created and saved under
            // "uid", so later calls return that same value.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("os.android.plugin.Utils"))
                {
                    deviceId = jc.CallStatic<string>("getDeviceId");
                }
            }
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = SystemInfo.deviceUniqueIdentifier;
            }
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = UserData.GetString("uid");
                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString();
                    UserData.SetString("uid", deviceId);
                }
            }
            return deviceId;
        }

        public static string getAndroidUserName()
        {
            String userName;
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("os.android.plugin.Utils"))
                {
                    userName = jc.CallStatic<string>("getUserName");
                }
            }
            else
            {
                return string.Empty;
            }
            return userName;
        }

        public static string getEmail()
        {
            String email;
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("os.android.plugin.Utils"))
                {
                    email = jc.CallStatic<string>("getEmail");
                }
            }
            else
            {
                return string.Empty;
            }
            return email;
        }

        /// <summary>
        /// Off Android this returns 1 as the count.
        /// </summary>
        public static int getSimCount()
        {
            int simCount;
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("os.android.plugin.Utils"))
                {
                    simCount = jc.CallStatic<int>("getPhoneCount");
                }
            }
            else
            {
                return 1;
            }
            return simCount;
        }

        public static string getPhoneNumber()
        {
            String cNumber;
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("os.android.plugin.Utils"))
                {
                    cNumber = jc.CallStatic<string>("getPhoneNumber");
                }
            }
            else
            {
                return string.Empty;
            }
            return cNumber;
        }

        public static string GetUniqueKey(int maxSize)
        {

            char[] chars = new char[62];

            // The alphabet holds 32 characters and leaves out I, O, 0 and 1. It replaces the
            // 62-slot array created on the line above.
            chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789".ToCharArray();



            byte[] data = new byte[1];

            System.Security.Cryptography.RNGCryptoServiceProvider crypto = new System.Security.Cryptography.RNGCryptoServiceProvider();

            crypto.GetNonZeroBytes(data);

            data = new byte[maxSize];

            // One random non-zero byte is drawn per output character.
            crypto.GetNonZeroBytes(data);

            StringBuilder result = new StringBuilder(maxSize);

            foreach (byte b in data)
            {

                // Each byte picks a character by its remainder mod 32. For example, byte 65 gives
                // 65 % 32 = 1, which is 'B'.
                result.Append(chars[b % (chars.Length)]);

            }



            return result.ToString();

        }
    }
}
