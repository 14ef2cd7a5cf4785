/*
 * Holds the fixed command and field-name strings exchanged with the server, kept in one place so
 * that every sender and every handler uses the same text. All members are public const strings.
 * The compiler therefore copies each value into every place that uses it, and there is no state or
 * call order. Default C# string equality is exact and case-sensitive, so a value must match the
 * server's text character for character.
 */
namespace TELRINIA.Utility
{
    /// <summary>
    /// Has no instance members and is only read through its constants.
    /// </summary>
    public class Cmds
    {
        /// <summary>
        /// Names from here on are sent or matched exactly as written. If several are used as case
        /// labels in one switch, their values must all differ, because C# rejects duplicate
        /// constant labels.
        /// </summary>
        public const string GLOBAL_MESSAGE = "GLOBAL_MESSAGE";
        public const string UPDATE_USER_VAR_FROM_CACHE = "UPDATE_USER_VAR_FROM_CACHE";
        public const string GET_GAME_INFO = "GET_GAME_INFO";
        public const string GET_ROOM_INFO = "GET_ROOM_INFO";
        public const string GET_JAR_UPDATE = "GET_JAR_UPDATE";
        public const string GAME_ADD_CARD = "GAME_ADD_CARD";
        public const string GAME_CAI_LUA_CHON = "GAME_CAI_LUA_CHON";
        public const string GAME_COMPARE = "GAME_COMPARE";
        public const string GAME_FINISH = "GAME_FINISH";
        public const string GAME_GOLD_BAG = "GAME_GOLD_BAG";
        public const string GAME_PICK_FIRST = "GAME_PICK_FIRST";
        public const string GAME_PLAYING = "GAME_PLAYING";
        public const string GAME_START = "GAME_START";
        public const string GAME_STATE = "GAME_STATE";
        public const string GAME_STOP = "GAME_STOP";
        public const string GAME_WAIT_PLAYER = "GAME_WAIT_PLAYER";
        public const string GAME_WAITING = "GAME_WAITING";
        public const string GET_INVITE_LIST = "GET_INVITE_LIST";
        public const string GET_PLAYER_BET_LIST = "GET_PLAYER_BET_LIST";
        public const string GET_PLAYER_INFO = "GET_PLAYER_INFO";
        public const string GET_USER_CAN_BET = "GET_USER_CAN_BET";
        public const string GET_USER_INFO = "GET_USER_INFO";
        public const string GET_HISTORY_DETAIL = "GET_HISTORY_DETAIL";
        public const string GET_TOP_WINNER = "GET_TOP_WINNER";
        /// <summary>
        /// KEEP_CONNECTION's value is in mixed case and does not equal the constant's name, unlike
        /// the entries around it. Searching traffic or logs for the upper-case name will not find
        /// it.
        /// </summary>
        public const string KEEP_CONNECTION = "KeepConnection";
        public const string KICK_USER = "KICK_USER";
        /// <summary>
        /// The PLAYER_ entries below mostly carry a value identical to the constant name.
        /// </summary>
        public const string PLAYER_ADD_CARD = "PLAYER_ADD_CARD";
        public const string PLAYER_BAO_1 = "PLAYER_BAO_1";
        public const string PLAYER_BAO_SAM = "PLAYER_BAO_SAM";
        public const string PLAYER_BINH_LUNG = "PLAYER_BINH_LUNG";
        public const string PLAYER_BO_LUOT = "PLAYER_BO_LUOT";
        public const string PLAYER_BOC_CAI = "PLAYER_BOC_CAI";
        public const string PLAYER_CHANGE_CASH = "PLAYER_CHANGE_CASH";
        /// <summary>
        /// PLAYER_CHOI_TOI_BEN is the exception: its value has no PLAYER_ prefix, so code that
        /// filters values by that prefix would pass over it.
        /// </summary>
        public const string PLAYER_CHOI_TOI_BEN = "CHOI_TOI_BEN";
        public const string PLAYER_COMPARE = "PLAYER_COMPARE";
        public const string PLAYER_CONFIRM = "PLAYER_CONFIRM";
        public const string PLAYER_CUOC_BIEN_CONFIRM = "PLAYER_CUOC_BIEN_CONFIRM";
        public const string PLAYER_CUOC_BIEN_REQUEST = "PLAYER_CUOC_BIEN_REQUEST";
        public const string PLAYER_DANH_BAI = "PLAYER_DANH_BAI";
        public const string PLAYER_DAT_CUOC = "PLAYER_DAT_CUOC";
        public const string PLAYER_DAT_GAP_DOI = "PLAYER_DAT_GAP_DOI";
        public const string PLAYER_DAT_LAI_CUOC = "PLAYER_DAT_LAI_CUOC";
        public const string PLAYER_DONG_Y_HOA = "PLAYER_DONG_Y_HOA";
        public const string PLAYER_EARN_EXP = "PLAYER_EARN_EXP";
        public const string PLAYER_EAT_CARD = "PLAYER_EAT_CARD";
        public const string PLAYER_ENTER_ROOM = "PLAYER_ENTER_ROOM";
        public const string PLAYER_FLIP_CARD = "PLAYER_FLIP_CARD";
        public const string PLAYER_FULL_WIN = "PLAYER_FULL_WIN";
        public const string PLAYER_HUY_CUOC = "PLAYER_HUY_CUOC";
        public const string PLAYER_HUY_LAM_CAI = "PLAYER_HUY_LAM_CAI";
        public const string PLAYER_KE_CUA = "PLAYER_KE_CUA";
        public const string PLAYER_KHONG_SAM = "PLAYER_KHONG_SAM";
        public const string PLAYER_LAM_CAI = "PLAYER_LAM_CAI";
        public const string PLAYER_MAU_BINH = "PLAYER_MAU_BINH";
        public const string PLAYER_MOVE = "PLAYER_MOVE";
        public const string PLAYER_NGUA_BAI = "PLAYER_NGUA_BAI";
        public const string PLAYER_NHUONG_TO = "PLAYER_NHUONG_TO";
        public const string PLAYER_READY = "PLAYER_READY";
        public const string PLAYER_SELECT_CARD = "PLAYER_SELECT_CARD";
        public const string PLAYER_SEND_CARD = "PLAYER_SEND_CARD";
        public const string PLAYER_THANG_TRANG = "PLAYER_THANG_TRANG";
        public const string PLAYER_THEO = "PLAYER_THEO";
        public const string PLAYER_THROW_CARD = "PLAYER_THROW_CARD";
        public const string PLAYER_TO = "PLAYER_TO";
        public const string PLAYER_TU_CHOI_HOA = "PLAYER_TU_CHOI_HOA";
        public const string PLAYER_UNCONFIRM = "PLAYER_UNCONFIRM";
        public const string PLAYER_UP_BO = "PLAYER_UP_BO";
        public const string PLAYER_VAO_GA = "PLAYER_VAO_GA";
        public const string PLAYER_XIN_HOA = "PLAYER_XIN_HOA";
        public const string PLAYER_XIN_THUA = "PLAYER_XIN_THUA";
        public const string SEND_INVITE_REQUEST = "SEND_INVITE_REQUEST";
        /// <summary>
        /// The TAIXIU_ group repeats several GAME_ names (WAITING, STOP, START, FINISH, STATE,
        /// GOLD_BAG) behind a prefix. Its values therefore stay distinct from the GAME_ ones, and
        /// both sets can share one switch without clashing.
        /// </summary>
        public const string TAIXIU_GAME_WAITING = "TAIXIU_GAME_WAITING";
        public const string TAIXIU_GAME_STOP = "TAIXIU_GAME_STOP";
        public const string TAIXIU_GAME_START = "TAIXIU_GAME_START";
        public const string TAIXIU_GAME_FINISH = "TAIXIU_GAME_FINISH";
        public const string TAIXIU_ACTIVED = "TAIXIU_ACTIVED";
        /// <summary>
        /// TAIXIU_DISACTIVED pairs with TAIXIU_ACTIVED above and must be sent with this exact
        /// spelling.
        /// </summary>
        public const string TAIXIU_DISACTIVED = "TAIXIU_DISACTIVED";
        public const string TAIXIU_GAME_STATE = "TAIXIU_GAME_STATE";
        public const string TAIXIU_GAME_GOLD_BAG = "TAIXIU_GAME_GOLD_BAG";
        public const string TAIXIU_DAT_CUOC = "TAIXIU_DAT_CUOC";
        public const string TAIXIU_HISTORY_DETAIL = "TAIXIU_HISTORY_DETAIL";
        public const string TAIXIU_TOP_WINNER = "TAIXIU_TOP_WINNER";
        /// <summary>
        /// The ONLINE_GIFT_, CHAT_, RECEIVE_GIFT_ and QUAY_SO_ names below likewise use values
        /// equal to their names.
        /// </summary>
        public const string ONLINE_GIFT_START = "ONLINE_GIFT_START";
        public const string ONLINE_GIFT_RECEIVE = "ONLINE_GIFT_RECEIVE";
        public const string CHAT_HISTORY = "CHAT_HISTORY";
        public const string CHAT_SEND_MESS = "CHAT_SEND_MESS";
        public const string CHAT_ACTIVED = "CHAT_ACTIVED";
        /// <summary>
        /// CHAT_DEACTIVED is spelled differently from TAIXIU_DISACTIVED. These are two separate
        /// strings, and neither matches the other.
        /// </summary>
        public const string CHAT_DEACTIVED = "CHAT_DEACTIVED";
        public const string PUBLIC_MESSAGE = "PUBLIC_MESSAGE";
        public const string RECEIVE_GIFT_CODE = "RECEIVE_GIFT_CODE";
        public const string RECEIVE_GIFT_LIST = "RECEIVE_GIFT_LIST";
        public const string QUAY_SO_CONFIG = "QUAY_SO_CONFIG";
        public const string QUAY_SO_ROLL = "QUAY_SO_ROLL";
        public const string QUAY_SO_RECENT_AWARD = "QUAY_SO_RECENT_AWARD";
        public const string CO_TUONG_AUTO = "CO_TUONG_AUTO";
        /// <summary>
        /// JACK_POT_ names put an underscore between JACK and POT, while JACKPOT_MESSAGE and
        /// JACKPOT_CASH further down do not. The two spellings are different strings.
        /// </summary>
        public const string JACK_POT_JOIN = "JACK_POT_JOIN";
        public const string JACK_POT_AWARD = "JACK_POT_AWARD";
        public const string JACK_POT_INFO = "JACK_POT_INFO";
        /// <summary>
        /// The CAI_ entries and the PLAYER_MUA_CUA and PLAYER_THEM_CUA entries after them keep the
        /// name-equals-value rule.
        /// </summary>
        public const string CAI_MO_BAT = "CAI_MO_BAT";
        public const string CAI_BAN_CUA = "CAI_BAN_CUA";
        public const string CAI_THUA_CUA = "CAI_THUA_CUA";
        public const string CAI_CAN_CUA = "CAI_CAN_CUA";
        public const string PLAYER_MUA_CUA = "PLAYER_MUA_CUA";
        public const string PLAYER_THEM_CUA = "PLAYER_THEM_CUA";
        /// <summary>
        /// Each MINI_ game below has a GET_STATE name. Most then have an action (QUAY or DAT_CUOC)
        /// and a result named KQ. MINI_TAI_XIU adds START and two CAN_CUA names, and MINI_CAOTHAP
        /// has START, OPEN and STOP but no KQ.
        /// </summary>
        public const string VQMM_GET_STATE = "VQMM_GET_STATE";
        public const string VQMM_KQ = "VQMM_KQ";
        public const string VQMM_QUAY = "VQMM_QUAY";
        public const string MINI_BA_CAY_GET_STATE = "MINI_BA_CAY_GET_STATE";
        public const string MINI_BA_CAY_QUAY = "MINI_BA_CAY_QUAY";
        public const string MINI_BA_CAY_KQ = "MINI_BA_CAY_KQ";
        public const string MINI_POKER_GET_STATE = "MINI_POKER_GET_STATE";
        public const string MINI_POKER_QUAY = "MINI_POKER_QUAY";
        public const string MINI_POKER_KQ = "MINI_POKER_KQ";
        public const string MINI_SLOT_GET_STATE = "MINI_SLOT_GET_STATE";
        public const string MINI_SLOT_QUAY = "MINI_SLOT_QUAY";
        public const string MINI_SLOT_KQ = "MINI_SLOT_KQ";
        public const string MINI_TAI_XIU_GET_STATE = "MINI_TAI_XIU_GET_STATE";
        public const string MINI_TAI_XIU_DAT_CUOC = "MINI_TAI_XIU_DAT_CUOC";
        public const string MINI_TAI_XIU_START = "MINI_TAI_XIU_START";
        public const string MINI_TAI_XIU_CAN_CUA = "MINI_TAI_XIU_CAN_CUA";
        public const string MINI_TAI_XIU_TRA_TIEN_CAN_CUA = "MINI_TAI_XIU_TRA_TIEN_CAN_CUA";
        public const string MINI_TAI_XIU_KQ = "MINI_TAI_XIU_KQ";
        public const string MINI_CAOTHAP_GET_STATE = "MINI_CAOTHAP_GET_STATE";
        public const string MINI_CAOTHAP_START = "MINI_CAOTHAP_START";
        public const string MINI_CAOTHAP_OPEN = "MINI_CAOTHAP_OPEN";
        public const string MINI_CAOTHAP_STOP = "MINI_CAOTHAP_STOP";
        /// <summary>
        /// PLAY_GOLD_MINER begins with PLAY_, not PLAYER_, and PLAYER_SPIN sits outside every game
        /// prefix. Prefix-based grouping would miss both.
        /// </summary>
        public const string PLAYER_SPIN = "PLAYER_SPIN";
        public const string PLAY_GOLD_MINER = "PLAY_GOLD_MINER";
        /// <summary>
        /// From here on, values are capitalised words joined by underscores (Status, Login_Code,
        /// Bet_Price). This is a different style from the upper-case command names, so a value must
        /// not be upper-cased before it is compared.
        /// </summary>
        public const string STATUS = "Status";
        public const string LOGIN_CODE = "Login_Code";
        public const string ERROR = "Error";
        public const string LINES = "Lines";
        public const string BET_PRICE = "Bet_Price";
        public const string FREE_SPIN = "Free_Spin";
        public const string USER_CASH = "User_Cash";
        public const string WIN_CASH = "Win_Cash";
        public const string RESULT = "Result";
        public const string LINES_RESULT = "Lines_Result";
        public const string MINER_CASH = "Miner_Cash";
        public const string COUNT_MINER = "Count_Miner";
        /// <summary>
        /// Bank_Jar, Jar_Login, Jar and Jar_Update are four separate values, despite their shared
        /// Jar wording.
        /// </summary>
        public const string BANK_JAR = "Bank_Jar";
        public const string JAR_LOGIN = "Jar_Login";
        public const string JAR = "Jar";
        /// <summary>
        /// JACKPOT_MESSAGE sits among the mixed-case names, but its value is fully upper case like
        /// the command names.
        /// </summary>
        public const string JACKPOT_MESSAGE = "JACKPOT_MESSAGE";
        /// <summary>
        /// Jar_, Bet_ and Free_ each come as a numbered triple running 1 to 3. No fourth number is
        /// defined here.
        /// </summary>
        public const string JAR_1 = "Jar_1";
        public const string JAR_2 = "Jar_2";
        public const string JAR_3 = "Jar_3";
        public const string JAR_UPDATE = "Jar_Update";
        /// <summary>
        /// Bet_Free is a separate value from Free_1 to Free_3 and from Free_Spin.
        /// </summary>
        public const string BET_FREE = "Bet_Free";
        public const string BET_1 = "Bet_1";
        public const string BET_2 = "Bet_2";
        public const string BET_3 = "Bet_3";
        public const string JACKPOT_CASH = "Jackpot_Cash";
        public const string FREE_1 = "Free_1";
        public const string FREE_2 = "Free_2";
        public const string FREE_3 = "Free_3";
    }
}
