/*
 * Holds process-wide static state shared by the client: the signed-in user, event and jackpot
 * data, feature switches, the selected game and bet presets, sound settings and the broadcast
 * queue the ticker reads. StaticConfig declares nothing. Because every StaticData field is static,
 * values live until the process ends or code reassigns them, surviving scene loads. Any script can
 * read or write them directly with no locking or change notification, so the last write wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRINIA.Entities;
using UnityEngine.UI;
using TELRINIA.Utility;

/// <summary>
/// Declares no members, so attaching it to a GameObject adds no behaviour.
/// </summary>
public class StaticConfig : MonoBehaviour
{

}

namespace TELRINIA.Utility
{
    /// <summary>
    /// Every field is static, so an instance of this class carries no state of its own.
    /// </summary>
    public class StaticData
    {
        /// <summary>
        /// Created up front so that reads made before any assignment get an empty object rather
        /// than null.
        /// </summary>
        public static UserInfo user = new UserInfo();
        public static BaseUserInfo baseUser = new BaseUserInfo();
        /// <summary>
        /// Starts null, as do the other array fields here, so readers must check before indexing.
        /// </summary>
        public static EventInfo[] eventInfo;
        /// <summary>
        /// Only the outer array exists, with three slots (indices 0 to 2); each inner int[] is null
        /// until assigned.
        /// </summary>
        public static int[][] checkJackpotEvent = new int[3][];
        public static string nameLobby;
        public static JackpotEventInfo[] jackpotEvent;

        /// <summary>
        /// A static field rather than a const, so code can change this value at runtime.
        /// </summary>
        public static int MAX_TABLE = 48;


        public static NewsItem[] NewsArray;

        public static string CURRENCY_CODE = "RUB";
        public static string LAST_SCENE = string.Empty;
        public static string IP_PING = string.Empty;
        public static string SOCIAL_URL = string.Empty;
        public static bool APP_IN_REVIEW = false;
        /// <summary>
        /// These switches are ints while the ones below are bools, so readers compare against a
        /// number rather than test a flag.
        /// </summary>
        public static int CARD_BUY_ENABLED = 1;
        public static int ITEM_BUY_ENABLE = 1;
        public static int CARD_CHARGE_ENABLE = 1;
        public static int SMS_ENABLE = 1;

        public static bool MINI_ENABLE = false;
        public static bool BROKER_ENABLE = true;
        public static bool IAP_ENABLE = true;
        public static bool LOGIN_TO_GAME = true;

        public static string HOT_LINE = string.Empty;
        public static string EMAIL = string.Empty;


        public static string SELECTED_GAME = string.Empty;
        public static string SELECTED_GROUP = "g1";
        public static double MINER_CASH = 0;

        //Miner game
        public static double MUC_CUOC = 0;
        /// <summary>
        /// The three presets grow tenfold each step: 100, 1000, 10000.
        /// </summary>
        public static double MUC_CUOC_1 = 100;
        public static double MUC_CUOC_2 = 1000;
        public static double MUC_CUOC_3 = 10000;
        public static int SO_LUOT_DAO_VANG = 0;
        /// <summary>
        /// Starts at -1, outside any zero-based index, so it matches no valid slot until a real
        /// index is stored.
        /// </summary>
        public static int JAR_INDEX = -1;
        public static double JAR_VALUE_ONLOAD = 0;
        //--------------

        public static double USER_CASH = 10000000;

        //Free lines:
        public static bool FREE_CHON_DONG = false;
        public static int FREE_1 = 0;
        public static int FREE_2 = 0;
        public static int FREE_3 = 0;

        public static string LAST_TAIXIU_SESSION = string.Empty;

        public static BroadCastItem[] BroadCastArray;
        /// <summary>
        /// TextRunnerLoop.Awake replaces this with a new list when it is null or empty, and that
        /// class uses it as a queue whose head is element 0.
        /// </summary>
        public static List<BroadCastItem> BroadCastListItem;

        /// <summary>
        /// Non-generic IList, so items come out as object and need a cast.
        /// </summary>
        public static System.Collections.IList listHistoryData;

        public static string URL_AVATAR = string.Empty;
        public static string SOCIAL_ID = string.Empty;
        public static string SOCIAL_DISP_NAME = string.Empty;
        public static string SOCIAL_TOKEN = string.Empty;

        public static bool IN_GAME_PLAY = false;
        public static bool CheckChangeScene = false;

        public static bool IN_SCENE_GAMES = false;
        public static string SCENE_GAME_PLAYING = "scene_game_playing";

        //Setting:
        public static bool SOUND_BACKGROUND_ON = true;
        public static string SOUND_IS_PLAYING = "HoaQua";
        public static bool SOUND_EFFECT_ON = true;
        public static bool APPEAR_MINI_GAME = true;


        public static int VIP_LEVEL = 1;
        public static bool CheckModalDialog = false;
        public static bool isNewLogin = false;

        //GAME TAI XIU:
        public static double Tien_Dat_Tai, Tien_Dat_Xiu;

        //EVENT:
        public static bool isRelid = false;

        //CARD:
        public static string CARD_SERI = string.Empty;
        public static string CARD_CODE = string.Empty;
        public static bool isClickNapSao = false;
        public static bool isClickDoiThuong = false;
        public static bool isChonTheDoi;
        /// <summary>
        /// Bool fields without an initializer, like this one, start false.
        /// </summary>
        public static bool isSpining;
        public static bool isLoadJackpotHistory = false;

        public static bool CHECK_ENABLE_VQMM = true;
    }


}
