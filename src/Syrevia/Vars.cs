/*
 * Holds the string keys shared with the game server and the social service. These are names of
 * user variables, room variables and request fields, so that the join-room, friend and invite code
 * reads them by constant and not by literal.
 */
using Syrevia;
using Scripts.Network;


namespace Syrevia
{
    public class Vars
    {
        public const string FORCE_LEAVE = "ForceLeave";
        public const string FORCE_LEAVE_REASON = "ForceLeaveReason";
        public const string USER_AVATAR = "UserAvatar";
        public const string USER_AVATAR_TYPE = "UserAvatarType";
        public const string USER_AVATAR_TYPE_DEFAULT = "RES";
        public const string USER_CASH = "UserCash";
        public const string USER_CASH_S = "UserCash_S";
        public const string USER_COMMISION = "PromBonusCommission";
        public const string USER_DISPLAY_NAME = "DisplayName";
        /// <summary>
        /// USER_ELO and USER_EXP_IN_GAME hold the same key, so both refer to one variable.
        /// </summary>
        public const string USER_ELO = "ExpInGame";
        public const string USER_EXP_IN_GAME = "ExpInGame";
        public const string USER_ID = "UserID";
        public const string USER_OWNER = "Owner";
        public const string USER_SEX = "Sex";
        public const string USER_STAR = "Star";
        public const string USER_TOKEN = "token";

        public const string USER_VIP_ID = "UserVipID";

        public const string MESSAGE = "message";

        public const string CURRENCY_CODE = "currencyCode";

        public const string ROOM_CASH = "cash";

        public const string ROOM_MIN_CASH = "roomMinCash";

        public const string ROOM_TOTAL_USER = "totalUser";

        /// <summary>
        /// The invite code reads this host and the port below from the player's own user variables.
        /// When either is absent, it falls back to the config defaults.
        /// </summary>
        public const string USER_CURRENT_GAME_HOST = "UserGameHost";

        public const string USER_CURRENT_GAME_PORT = "UserGamePort";
        public const string ROLL_FREE_S = "RollFreeS";
        public const string ROLL_FREE_K = "RollFreeK";
        public const string JACKPOT_JOINED = "jackPotJoined";
    }
}
