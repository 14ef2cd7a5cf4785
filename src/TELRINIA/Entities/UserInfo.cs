/*
 * Serializable records for sessions, login requests, profiles and events. UserInfoPost and
 * UserInfoFB are two login payloads that both embed a ClientInfo, whose constructor gathers device
 * details at creation time. UserInfo holds the access token and game host, port, zone and room
 * fields. BaseUserInfo nests GameLevel, GameScore and BalanceInfo. EventInfo nests EventData,
 * which nests CfgData and its EventGioVang array.
 */
using TELRINIA.Utility;
using System;
using UnityEngine;

namespace TELRINIA.Entities
{
    [Serializable]
    public class UserInfo
    {
        public string userId;
        public string accessToken;
        public string gameLoginCode;
        public string gameHost;
        public string gamePort;
        public string gameZone;
        public int gameRoomId;
        public string invitagameZone;
        public int invitagameRoomId;
    }

    [Serializable]
    public class UserInfoPost
    {
        public string username;
        public string password;
        public string phoneNumber;
        public string partnerId;
        public ClientInfo clientInfo;
        public string ski;
        public long time;
    }


    /// <summary>
    /// Beside their own fields, both login payloads share phoneNumber, partnerId, clientInfo, ski
    /// and time.
    /// </summary>
    [Serializable]
    public class UserInfoFB
    {
        public string fbSocialId;
        public string fbAccessToken;
        public string fbDisplayName;
        public string fbAvatar;
        public string phoneNumber;
        public string partnerId;
        public ClientInfo clientInfo;
        public string ski;
        public long time;
    }


    [Serializable]
    public class ClientInfo
    {
        public string clientId;
        public string buildInfo;
        public string os;
        public string osVersion;
        public string memory;
        public string email;
        public string deviceModel;
        public string deviceType;
        public string oneSignalPlayerId;

        /// <summary>
        /// Runs on every new ClientInfo(), so the values reflect the device and saved data at the
        /// moment the object is constructed.
        /// </summary>
        public ClientInfo()
        {
            // Partner and device id joined by an underscore: partner "x" with device id "123"
            // gives "x_123".
            clientId = string.Format("{0}_{1}", Config.PARTNER, Util.getDeviceId());
            // Three parts joined by underscores, in the order partner, version, platform.
            buildInfo = string.Format("{0}_{1}_{2}", Config.PARTNER, Config.VERSION, Config.PLATFORM);
            os = SystemInfo.operatingSystem;
            // The constructor leaves this empty; os above holds Unity's full operating system
            // string.
            osVersion = string.Empty;
            // systemMemorySize is reported in megabytes and stored as its decimal string.
            memory = SystemInfo.systemMemorySize.ToString();
            email = Util.getEmail();
            deviceModel = SystemInfo.deviceModel;
            // Stores the name of the DeviceType enum value, such as Handheld or Desktop.
            deviceType = SystemInfo.deviceType.ToString();
			oneSignalPlayerId = UserData.GetString(UserData.ONE_SIGNAL_UID);
        }
    }

    [Serializable]
    public class BaseUserInfo
    {
        public string username;
        public string displayName;
        public int displayNameChangedTimes;
        public int sex;
        public string avatarUri;
        public int vipId;
        public GameLevel gameLevel;
        public GameScore gameScore;
        public BalanceInfo balances;
    }

    [Serializable]
    public class BalanceInfo
    {
        public double RUB;
    }

    /// <summary>
    /// GameLevel and GameScore declare the same eleven per-game int fields.
    /// </summary>
    [Serializable]
    public class GameLevel
    {
        public int KIWI_BaCay;
        public int KIWI_Chan;
        public int KIWI_CoTuong;
        public int KIWI_CoUp;
        public int KIWI_Lieng;
        public int KIWI_MauBinh;
        public int KIWI_SamLoc;
        public int KIWI_TaLa;
        public int KIWI_TLMN;
        public int KIWI_XiTo;
        public int KIWI_XocDia;
    }

    [Serializable]
    public class GameScore
    {
        public int KIWI_BaCay;
        public int KIWI_Chan;
        public int KIWI_CoTuong;
        public int KIWI_CoUp;
        public int KIWI_Lieng;
        public int KIWI_MauBinh;
        public int KIWI_SamLoc;
        public int KIWI_TaLa;
        public int KIWI_TLMN;
        public int KIWI_XiTo;
        public int KIWI_XocDia;
    }

    [Serializable]
    public class JackpotEventInfo
    {
        public string jarID;
        public double betCoin;
        public string zoneName;
        public string roomName;
        public int value;
        public long startTime;
        public long endTime;
    }

    [Serializable]
    public class EventInfo
    {
        public string id;
        public string title;
        public string content;
        public string eventType;
        public string image;
        public string url;
        public int type;
        public int priority;
        public int exp;
        public int fromTime;
        public int toTime;
        public int status;
        public int target;
        public EventData eventData;
    }

    [Serializable]
    public class NewsItem
    {
        public string title;
        public string content;
    }

    [Serializable]
    public class EventData
    {
        public string id;
        public long fromTime;
        public long toTime;
        public string note;
        public CfgData cfgData;
    }

    [Serializable]
    public class CfgData
    {
        public EventGioVang[] timeFrames;
    }

    /// <summary>
    /// One entry of cfgData.timeFrames. It holds beginTime and endTime strings, bonusAtm with its
    /// bonusCCY, and an enabled flag.
    /// </summary>
    [Serializable]
    public class EventGioVang
    {
        public string id;
        public string beginTime;
        public string endTime;
        public double bonusAtm;
        public string bonusCCY;
        public bool enabled;
    }
}
