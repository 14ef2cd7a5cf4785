/*
 * Gathers the strings the client uses as keys and names when reading and writing SmartFoxServer
 * SFSObject parameters, so every script shares one spelling of each. The first block holds static
 * string fields, which can be reassigned at run time; the KEYS region holds const strings, whose
 * values are fixed and copied into each place that uses them. A key only matches when its value is
 * exactly the same on both sides, letter case and underscores included, so changing a value here
 * changes what is sent and read everywhere it is used. Some different names share one value and
 * therefore address the same entry.
 */
namespace Syrevia
{
    /// <summary>
    /// Has no instance state; every member is static or const and is read as Params.NAME, as
    /// OnlineGift does with the ONLINE_GIFT keys.
    /// </summary>
    public class Params
    {
        /// <summary>
        /// These fields are static but neither readonly nor const, so any script may assign them,
        /// and every later reader in the process sees the new value.
        /// </summary>
        public static string MSG = "msg";
        public static string ROOMID = "roomID";
        public static string PASSWORD = "password";
        public static string GAME_SERVER_ID = "game_server_id";
        public static string HOST = "host";
        public static string PORT = "port";
        public static string LOGIN_CODE = "gameLoginCode";
        public static string JSON_CONFIG = "jsonConfig";
        public static string JSON_DATA = "jsonData";
        public static string JSON_DATA_BROAD_CAST_MSG = "jsonDataMessage";
        public static string JSON_DATA_EVENT = "jsonDataEvent";

        /// <summary>
        /// Event names are stored the same way as the parameter keys, as plain strings.
        /// </summary>
        public static string JACKPOT_EVENT = "JackpotEvent";
        public static string POPUP_EVENT = "PopUpEvent";
        public static string GAMES = "games";

        public static string GLOBAL_MESSAGE_TYPE = "globalMsgType";
        public static string GLOBAL_MESSAGE_UPDATE_CASH = "updateCash";
        /// <summary>
        /// GLOBAL_MINI_GAME has the same value as the const MINI_GAME below, so both names refer to
        /// one key string for as long as this static field is left unchanged.
        /// </summary>
        public static string GLOBAL_MINI_GAME = "miniGame";
        public static string GLOBAL_MESSAGE_NEW_TASK = "newTask";
        public static string GLOBAL_MESSAGE_NEW_MAIL = "newMail";
        public static string GLOBAL_MESSAGE_EVENTS = "events";

        public static string NEW_ITEM_COUNT = "NewItemCnt";

        /// <summary>
        /// Broadcast names use capitalised words joined by underscores, unlike the camelCase keys
        /// elsewhere, and must be written exactly in that form to match.
        /// </summary>
        public static string BROADCAST_BET_COIN = "Bet_Coin";
        public static string BROADCAST_USER_NAME = "User_Name";
        public static string BROADCAST_WIN_CASH = "Win_Cash";
        public static string BROADCAST_ROOM_NAME = "Room_Name";
        public static string BROADCAST_CHECK_MINER = "Check_Miner";

        #region KEYS
        /// <summary>
        /// From here on every member is const, so these names can be used where C# requires a
        /// constant, such as switch case labels and attribute arguments; the static fields above
        /// cannot.
        /// </summary>
        public const string ACTION_TYPE = "actionType";
        public const string ALL_PLAYER_BET_LIST = "allPlayerBetList";
        public const string BAN_CO = "banCo";
        public const string BAO_1 = "bao1";
        public const string BET_CASH = "betCash";
        public const string BET_CASH_LIST = "betCashList";
        public const string BET_INFO = "betInfo";
        public const string BET_RATE = "betRate";
        public const string BET_RATE_INDEX = "betRateIndex";
        public const string BIEN_AFFECT = "bienAffect";
        public const string BIEN_CASH = "bienCash";
        public const string BO_LUOT = "boLuot";
        public const string CARD_EAT = "cardEat";
        public const string CARD_FLIP = "cardFlip";
        public const string CARD_FLIP_PHOM = "cardFlipPhom";
        public const string CARD_IN_ACTION = "cardInAction";
        public const string CARD_IN_HAND = "cardInHand";
        public const string CARD_INDEX = "cardIndex";
        public const string CARD_NUMBER = "cardNumber";
        public const string CARD_SEND = "cardSend";
        public const string CARD_THROW = "cardThrow";
        public const string CARD_THROW_LIST = "cardThrowList";
        public const string CARD_TO_SEND = "cardToSend";
        public const string CARDS_REMAIN = "cardsRemain";
        public const string CHAN_TOTAL = "chanTotal";
        public const string CHIEU_TUONG = "chieuTuong";
        public const string CHUONG_AFFECT = "chuongAffect";
        public const string COT = "cot";
        public const string CURRENT_NO_PLAYER = "curNoPlayer";
        public const string CURRENT_PHE = "curPhe";
        public const string CURRENCY_CODE = "currencyCode";
        public const string DISPLAY_NAME = "displayName";
        public const string EMAIL = "email";
        public const string EXP_EARN = "expEarn";
        public const string FOLLOW_CASH = "followCash";
        public const string FROM_CASH = "fromCash";
        public const string GA_AFFECT = "gaAffect";
        public const string GAME_BET_RATE_LIST = "gameBetRateList";
        public const string GAME_CASH = "gameCash";
        public const string GAME_NAME = "gameName";
        public const string GAME_STATE = "gameState";
        public const string GAME_STOP = "gameStop";
        public const string GOLD_BAG = "goldBag";
        public const string HANG = "hang";
        public const string HISTORY_LIST = "historyList";
        public const string ID = "id";
        public const string INDEX_OF_PHOM = "indexOfPhom";
        public const string INVITE_LIST = "inviteList";
        public const string INVITE_PARAM = "inviteParam";
        public const string INVITED_LIST = "invitedList";
        public const string IS_BINH_LUNG = "isBinhLung";
        public const string IS_CHUONG = "isChuong";
        public const string IS_CONFIRM = "isConfirm";
        public const string NUMBER_CONFIRM = "numberConfirm";
        public const string IS_CUOC_BIEN = "isCuocBien";
        public const string IS_LEVEL_UP = "isLevelUp";
        public const string IS_READY = "isReady";
        public const string IS_UP = "isUp";
        public const string IS_UPDATED_DISPLAY_NAME = "isUpdatedDisplayName";
        public const string IS_VAO_GA = "isVaoGa";
        public const string IS_JOINED = "isJoined";
        public const string KE_CASH = "keCash";
        public const string KIEU_CUOC = "kieuCuoc";
        public const string LE_TOTAL = "leTotal";
        public const string LEVEL = "level";
        public const string MESSAGE = "message";
        /// <summary>
        /// The constant's name and its value differ here; the key actually used is only "session".
        /// </summary>
        public const string TAIXIU_SESSION = "session";
        /// <summary>
        /// DATE_TIME and the ROOM_ keys below use snake_case values, so a value's spelling cannot
        /// be derived from its constant's name.
        /// </summary>
        public const string DATE_TIME = "date_time";
        public const string MOBILE = "mobile";
        public const string MUC_CUOC = "mucCuoc";
        public const string LINES = "lines";
        public const string NEW_PASS = "newPass";
        public const string NEW_PASS_CONFIRM = "newPassConfirm";
        public const string NO_FROM_PLAYER = "noFromPlayer";
        public const string NO_PLAYER = "noPlayer";
        public const string NO_PLAYER_BOC_CAI = "noPlayerBocCai";
        public const string NO_PLAYER_CHUONG = "noPlayerChuong";
        public const string NO_PLAYER_LIST = "noPlayerList";
        public const string NO_TO_PLAYER = "noToPlayer";
        public const string OLD_BET_CASH = "oldBetCash";
        public const string OLD_PASS = "oldPass";
        public const string OWNER_NAME = "ownerName";
        public const string PHE = "phe";
        public const string PLAYER_BET_LIST = "playerBetList";
        public const string PLAYER_FINISH_CASH = "playerFinishCash";
        public const string PLAYER_ID = "playerID";
        public const string PLAYER_IN_GAME = "playerInGame";
        public const string PLAYER_LAM_CAI_ID = "playerLamCaiID";
        public const string PLAYER_LEAVE = "playerLeave";
        public const string PLAYER_LIST = "playerList";
        public const string PLAYER_SELECTED = "playerSelected";
        public const string PLAYER_STATE = "playerState";
        public const string PHIEN_ID = "phienID";
        #region TLMN
        public const string QUAN_BI_AN_LIST = "quanBiAnList";
        public const string QUAN_CO = "quanCo";
        public const string QUAN_CO_BI_AN = "quanCoBiAn";
        #endregion
        public const string QUICK_CHAT_LIST = "quickChatList";
        public const string RESULT = "result";
        /// <summary>
        /// SENDER and MESSAGE_CONTENT start with capital letters; string keys compare exactly, so
        /// "Sender" and "sender" would be different keys.
        /// </summary>
        public const string SENDER = "Sender";
        public const string MESSAGE_CONTENT = "Message_Content";
        public const string ROOM_LIST = "room_list";
        public const string ROOM_ID = "room_id";
        public const string ROOM_ICON = "room_icon";
        public const string ROOM_ICON_ACTIVE = "room_icon_active";
        public const string ROOM_ENABLE = "room_enable";
        public const string ROOM_ACTIVE = "room_active";
        public const string ROOM_NAME = "room_name";
        public const string SEND_TO_NO_PLAYER = "sendToNoPlayer";
        public const string SMS_CONTENT = "smsContent";
        public const string SMS_NUMBER = "smsNumber";
        public const string STATUS = "status";
        public const string STATUS_GAME_MINI = "statusMini";


        public const string DS_MUC_CUOC = "dsMucCuoc";
        public const string MUC_CUOC_MAX = "mucCuocMax";
        /// <summary>
        /// Totals and bet lists come in TAI_ and XIU_ pairs with separate values, so each side is
        /// read under its own key.
        /// </summary>
        public const string TAI_TOTAL_CASH = "taiTotalCash";
        public const string XIU_TOTAL_CASH = "xiuTotalCash";
        public const string TAI_TOTAL_USER = "taiTotalUser";
        public const string XIU_TOTAL_USER = "xiuTotalUser";

        public const string TAI_BET_CASH = "taiBetCash";
        public const string XIU_BET_CASH = "xiuBetCash";
        public const string XIU_BET_LIST = "xiuBetList";
        public const string TAI_BET_LIST = "taiBetList";

        public const string REFUND_CASH = "refundCash";

        public const string SO_CHI = "soChi";
        public const string CARD_CHI_1 = "cardChi1";
        public const string CARD_CHI_2 = "cardChi2";
        public const string CARD_CHI_3 = "cardChi3";
        public const string SO_CHI_THANG = "soChiThang";
        public const string SO_CHI_THANG_1 = "soChiThang1";
        public const string SO_CHI_THANG_2 = "soChiThang2";
        public const string SO_CHI_THANG_3 = "soChiThang3";
        public const string SO_CHI_THANG_AT = "soChiThangAt";
        public const string SO_CHI_THANG_SH = "soChiThangSH";
        public const string TEN_CHI = "tenChi";
        public const string TEN_MAU_BINH = "tenMauBinh";
        public const string THANG_TRANG_TYPE = "thangTrangType";
        public const string THOI_GIAN = "thoiGian";
        public const string THU_TU = "thuTu";
        public const string TIME_REMAIN = "timeRemain";
        public const string TIME_REMAIN_DEN = "timeRemainDen";
        public const string TIME_REMAIN_DO = "timeRemainDo";
        /// <summary>
        /// The value's letter case is kept as written, and any code reading this key relies on that
        /// exact spelling.
        /// </summary>
        public const string TIME_SELECT = "timeSeLect";
        public const string TIME_WAITING = "timeWaiting";
        public const string TO_CASH = "toCash";
        public const string TO_COT = "toCot";
        public const string TO_HANG = "toHang";
        public const string TOKEN = "token";
        public const string TOTAL_BET = "totalBet";
        public const string TOTAL_CASH = "totalCash";
        public const string TOTAL_GA = "totalGa";
        public const string TOTAL_PLAY = "totalPlay";
        public const string TOTAL_PLAYER = "totalPlayer";
        public const string TOTAL_WAITER = "totalWaiter";
        public const string TOTAL_WIN = "totalWin";
        public const string TRADE_CASH = "tradeCash";
        public const string TRADE_PASS = "tradePass";
        public const string TRADE_REASON = "tradeReason";
        public const string USER_AFFECT = "userAffect";
        public const string USER_AVATAR = "userAvatar";
        public const string USER_CASH = "userCash";
        /// <summary>
        /// USER_CASH_S differs from USER_CASH only by the "_S" suffix in its value, so the two are
        /// separate entries in one object.
        /// </summary>
        public const string USER_CASH_S = "userCash_S";
        public const string USER_CASH_AFFECT = "userCashAffect";
        public const string USER_EXP_IN_GAME = "userEXPInGame";
        public const string USER_HAS_TRADE_PASS = "hasTradePass";
        public const string USER_ID = "userID";
        public const string USER_MESSAGE_AFFECT = "userMessageAffect";
        public const string USER_NAME = "userName";
        public const string USER_SEX = "sex";
        public const string USER_STAR = "star";
        public const string USER_STAR_IN_GAME = "starInGame";
        public const string USER_SUBSCRIBE_GROUP_ID = "UserSubscribeGroupId";
        /// <summary>
        /// USER_DISPLAY_NAME has the same value as DISPLAY_NAME, so writing with one name and
        /// reading with the other reaches the same entry.
        /// </summary>
        public const string USER_DISPLAY_NAME = "displayName";
        public const string VIP_ID = "vipID";
        public const string VIP_NAME = "vipName";
        public const string ZONE_NAME = "zone_name";
        public const string PLAYER_TO = "playerTo";
        /// <summary>
        /// OnlineGift.Init reads ONLINE_GIFT_CONFIG_LIST as an SFSArray, ONLINE_GIFT_TIME and the
        /// two count keys as ints, and ONLINE_GIFT_CASH as a double, so it expects the server to
        /// send them with those types.
        /// </summary>
        public const string ONLINE_GIFT_INFO = "onlineGiftInfo";
        public const string ONLINE_GIFT_CONFIG_LIST = "onlineGiftConfigList";
        public const string ONLINE_GIFT_TIME = "onlineGiftTime";
        public const string ONLINE_GIFT_CASH = "onlineGiftCash";
        public const string ONLINE_GIFT_TIME_COUNT = "onlineGiftTimeCount";
        public const string ONLINE_GIFT_RECEIVED_COUNT = "onlineGiftReceivedCount";
        public const string MESSAGE_LIST = "message_list";
        public const string CONFIG_GROUP_KEY = "configGroupKey";
        public const string CONFIG_KEY = "configKey";
        public const string TITLE = "title";

        public const string GIFT_CODE = "giftCode";
        /// <summary>
        /// CASH is the bare word, separate from USER_CASH, TOTAL_CASH and the other cash keys,
        /// which each have their own values.
        /// </summary>
        public const string CASH = "cash";

        public const string GIFT_LIST = "giftList";
        public const string EXPIRED_DATE = "expiredDate";

        public const string QUAY_SO_TYPE = "quaySoType";
        public const string QUAY_SO_1_LAN_CASH = "quaySo1LanCash";
        public const string QUAY_SO_10_LAN_CASH = "quaySo10LanCash";

        public const string QUAY_SO_AWARD_LIST = "quaySoAwardList";
        public const string QUAY_SO_CONFIG_LIST = "quaySoConfigList";
        public const string QUAY_SO_ITEM_ICON = "quaySoItemIcon";
        public const string QUAY_SO_ITEM_TITLE = "quaySoItemTitle";
        public const string QUAY_SO_ITEM_ID = "quaySoItemID";
        /// <summary>
        /// The value is shortened to "quaySoItemILevel", so it cannot be rebuilt from the
        /// constant's name.
        /// </summary>
        public const string QUAY_SO_ITEM_IMPORTANT_LEVEL = "quaySoItemILevel";
        public const string QUAY_SO_RECENT_AWARD_LIST = "quaySoRecentAwardList";
        public const string QUAY_SO_RECENT_NAME = "quaySoRecentName";
        public const string QUAY_SO_RECENT_TEXT = "quaySoRecentText";
        public const string QUAY_SO_RESULT_LIST = "quaySoResultList";

        public const string JACKPOT_CONFIG = "jackPotConfig";

        public const string PLAYER_LAM_CAI_NAME = "playerLamCaiName";
        public const string CO_THE_CAN_CUA = "coTheCanCua";
        public const string LE_COULD_SOLD_CASH = "leCouldSoldCash";
        public const string CHAN_COULD_SOLD_CASH = "chanCouldSoldCash";
        public const string CUA_CAN_BAN = "cuaCanBan";
        public const string CUA_CAN_THUA = "cuaCanThua";
        public const string CASH_CO_THE_THUA = "cashCoTheThua";
        public const string CASH_CO_THE_MUA = "cashCoTheMua";
        public const string MIN_CASH_TO_HOST = "minCashToHost";
        public const string CUA_TRA_LAI = "cuaTraLai";
        public const string CASH_TRA_LAI = "cashTraLai";
        public const string LY_DO_TRA_LAI = "lyDoTraLai";

        /// <summary>
        /// COMMAND is a parameter key inside an object and is separate from the command string an
        /// extension request takes as its first argument, such as "ONLINE_GIFT_RECEIVE" in
        /// OnlineGift.
        /// </summary>
        public const string COMMAND = "cmd";

        public const string SO_LUOT_QUAY = "soLuotQuay";

        public const string KQ_VQMM = "kqVQMM";
        /// <summary>
        /// This shares its value with the static GLOBAL_MINI_GAME; the two stay equal only while
        /// that field is not reassigned.
        /// </summary>
        public const string MINI_GAME = "miniGame";
        public const string MINI_3CAY_KQ = "kqMini3Cay";
        public const string MINI_3CAY_LIST_CARD = "Mini3CayCards";
        public const string MINI_3CAY_SCORE = "Mini3CayScore";
        public const string MINI_POKER_LIST_CARD = "MiniPokerCards";
        public const string MINI_TAI_XIU_LIST_DICE = "MiniTaiXiuDices";
        public const string MINI_TAI_XIU_HISTORY = "MiniTaiXiuHistory";
        public const string JACKPOT_BANKER = "jackpotBanker";

        public const string DEVICE_TYPE = "deviceType";

        /// <summary>
        /// Unlike the static GLOBAL_MESSAGE_ fields at the top, this one is const and can appear in
        /// switch labels.
        /// </summary>
        public const string GLOBAL_MESSAGE_BROAD_CAST = "broadCast";

        #endregion
    }
}
