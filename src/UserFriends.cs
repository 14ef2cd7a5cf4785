/*
 * Keeps the friend list in a static dictionary keyed by user id and syncs it with the social web
 * service. Each entry holds a relation type and an online state. The lookup methods filter the
 * dictionary. The action methods post JSON to the service, update the dictionary, and notify
 * listeners through updateFriendRequest on the singleton. The singleton is a GameObject created on
 * first use so that coroutines such as LoadFriends have a MonoBehaviour to run on. Request bodies
 * are built by string concatenation with each string field passed through EscapeJson.
 * Authenticated calls send the access token as a Bearer header.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrevia;
using TELRINIA.Utility;
using SimpleJSON;
using System;
using Sfs2X;

public class UserFriends : MonoBehaviour
{

    // định nghĩa các hằng số liên quan đến chấp nhận/xóa yêu cầu kết bạn
    public static int USERFRIEND_ACTION_DELETE = -1;
    /// <summary>
    /// These action codes are sent to the service as "action" and decide how ChangeUserRelation
    /// edits the local list.
    /// </summary>
    public static int USERFRIEND_ACTION_REJECT = 0;
    public static int USERFRIEND_ACTION_ACCEPT = 1;

    // định nghĩa các hằng số liên quan đến quan hệ (relation) giữa người chơi
    public static int RELATION_TYPE_NOT_FRIEND = -1;
    /// <summary>
    /// These relation codes are stored in UserEntity.type. IsFriend returns -1 for ids absent from
    /// the dictionary.
    /// </summary>
    public static int RELATION_TYPE_FRIEND = 0; 
    public static int RELATION_TYPE_REQUEST_AWAIT = 1;
    public static int RELATION_TYPE_ACCEPT_AWAIT = 2;

    // định nghĩa các hằng số trạng thái của người chơi
    public static int USER_STATE_OFFLINE = 0;
    /// <summary>
    /// These state codes are stored in UserEntity.state and sent to the service by ChangeState.
    /// </summary>
    public static int USER_STATE_ONLINE = 1;
    public static int USER_STATE_PLAYING = 2;

    // định nghĩa biến và hàm getter/setter
    private static Dictionary<string, UserEntity> user_friends;
    /// <summary>
    /// The dictionary is created on first access, so callers never see null. Adding an id that is
    /// already present replaces its entry.
    /// </summary>
    public static Dictionary<string, UserEntity> USER_FRIENDS
    {
        get
        {
            if (user_friends == null)
            {
                user_friends = new Dictionary<string, UserEntity>();
            }
            return user_friends;
        }
    }

    // định nghĩa biến và hàm getter/setter cho pattern Singleton
    private static UserFriends m_Instance;
    /// <summary>
    /// The first access creates a new GameObject named "UserFriends" with this component attached.
    /// Later accesses reuse it.
    /// </summary>
    public static UserFriends Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject gameObject = new GameObject();
                gameObject.name = "UserFriends";
                m_Instance = gameObject.AddComponent<UserFriends>();
            }
            return m_Instance;
        }
    }

    /**
     * Trả về danh sách bạn bè theo quan hệ
     */
    public static List<UserEntity> GetFriendsByRelationType(int type)
    {
        List<UserEntity> result_list = new List<UserEntity>();
        foreach (KeyValuePair<string, UserEntity> item in USER_FRIENDS)
        {
            // Entries come back in dictionary order. If no entry matches, the list is empty.
            if (item.Value.type == type)
            {
                result_list.Add(item.Value);
            }
        }
        return result_list;
    }

    /**
     * Trả về danh sách bạn bè theo quan hệ và trạng thái
     */
    public static List<UserEntity> GetFriendsByRelationTypeAndState(int type, int state)
    {
        List<UserEntity> result_list = new List<UserEntity>();
        foreach (KeyValuePair<string, UserEntity> item in USER_FRIENDS)
        {
            if (item.Value.type == type && item.Value.state == state)
            {
                result_list.Add(item.Value);
            }
        }
        return result_list;
    }

    /**
     * Xóa/ Chấp nhận bạn bè
     */
    public static IEnumerator FriendsAction(string userId, string friendId, int action, Action<bool> callBack)
    {
        Debug.Log("FriendsAction");
        // The action code is written as a bare JSON number, for example "action":1 for accept.
        string strData = "{ \"userId\":\"" + EscapeJson(userId) + "\", \"partnerUserId\":\"" + EscapeJson(friendId) + "\", \"action\":" + action + " }";
        var postData = new System.Text.UTF8Encoding().GetBytes(strData);
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        postHeader.Add("Authorization", "Bearer " + StaticData.user.accessToken);
        WWW request = new WWW(StaticData.SOCIAL_URL + "change-rel-state", postData, postHeader);
        yield return request;

        // cập nhật quan hệ bạn bè
        bool ok = string.IsNullOrEmpty(request.error);
        // The local list changes only when the request has no error. The callback receives the
        // same success flag either way.
        if (ok)
        {
            ChangeUserRelation(friendId, action);
        }

        if (callBack != null)
        {
            callBack(ok);
        }
    }
	
    /**
     * Thay đổi thông tin quan hệ
     */
    public static void ChangeUserRelation(string friendId, int action)
    {
        // Ids not in the list are ignored, and no notification is sent for them.
        if (USER_FRIENDS.ContainsKey(friendId))
        {
            // Delete and reject both remove the entry. Accept keeps it and marks it as a friend.
            // Any other code leaves the entry unchanged but still notifies listeners.
            if (action == USERFRIEND_ACTION_DELETE || action == USERFRIEND_ACTION_REJECT)
            {
                USER_FRIENDS.Remove(friendId);
            }
            else if (action == USERFRIEND_ACTION_ACCEPT)
            {
                // Cập nhật lại list bạn bè
                USER_FRIENDS[friendId].type = RELATION_TYPE_FRIEND;
            }
            Instance.CallBackUpdateFriendRequest();
        }
    }

    /**
     * Kiểm tra có phải bạn bè không ?
     */
    public static int IsFriend(string friendId)
    {
        if (USER_FRIENDS.ContainsKey(friendId))
        {
            // Returns the relation type, which is 0 for a friend, 1 for a request sent and 2 for a
            // request received.
            return USER_FRIENDS[friendId].type;
        }
        return RELATION_TYPE_NOT_FRIEND;
    }

    /**
     * Thêm bạn bè
     */
    public static void AddFriends(string userId, string username, string friendId, string friendUserName, string friendDisplayName, float star, string avatar)
    {
        Debug.Log("AddFriends");
        var postData = new System.Text.UTF8Encoding().GetBytes("{\"from\": {\"userId\":\"" + EscapeJson(userId) + "\", \"username\": \"" + EscapeJson(username) + "\"}, \"to\": [{\"userId\":\"" + EscapeJson(friendId) + "\", \"username\": \"" + EscapeJson(friendUserName) + "\"}]}");
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        postHeader.Add("Authorization", "Bearer " + StaticData.user.accessToken);
        // Unity's WWW starts the request when it is constructed. This method does not wait for the
        // response, and nothing here reads it.
        WWW request = new WWW(StaticData.SOCIAL_URL + "add-friend", postData, postHeader);
        Debug.Log("StaticData.SOCIAL_URL: " + StaticData.SOCIAL_URL);
        UserEntity friend = new UserEntity();
        friend.userId = friendId;
        friend.username = friendUserName;
        friend.displayName = friendDisplayName;
        friend.star = star;
        friend.avatar = avatar;
        friend.state = USER_STATE_ONLINE;
        // The entry is added locally at once, whatever the service replies, and replaces any
        // existing entry for that id.
        friend.type = RELATION_TYPE_REQUEST_AWAIT; // Ở trạng thái chờ chấp nhận, quan hệ này chưa tồn tại
        USER_FRIENDS[friendId] = friend;
    }

    public static void AddFriendRequest(string friendId, string username, string displayName, float star, string avatar, int state)
    {
        UserEntity e = new UserEntity();
        e.userId = friendId;
        e.username = username;
        e.displayName = displayName;
        e.star = star;
        e.avatar = avatar;
        e.state = USER_STATE_ONLINE;
        // The entry is marked as a request awaiting this user's acceptance, with its state set to
        // online.
        e.type = RELATION_TYPE_ACCEPT_AWAIT;
        USER_FRIENDS[friendId] = e;
    }

    /**
     * Thay đổi trạng thái bạn bè
     */
    public static void UpdateFriendState(string friendId, int state)
    {
        if (USER_FRIENDS.ContainsKey(friendId))
        {
            // Ids not in the list are ignored.
            USER_FRIENDS[friendId].state = state;
        }
    }

    public static IEnumerator ChangeState(int state, string serverId)
    {
        string jsonString = "{\"userId\":\"" + EscapeJson(StaticData.user.userId) + "\", \"state\": " + state + ", \"serverId\":\"" + EscapeJson(serverId) + "\"}";
        var postData = new System.Text.UTF8Encoding().GetBytes(jsonString);
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        postHeader.Add("Authorization", "Bearer " + StaticData.user.accessToken);
        WWW request = new WWW(StaticData.SOCIAL_URL + "update-user-state", postData, postHeader);
        // The coroutine only waits for the request to finish and does not inspect the result.
        yield return request;
    }

    public static void GetFriends()
    {
        Instance.getFriends();

        // Clean friend list after get friends
        CleanFriendList(); 
    }

    private void IdsAvailable(string userID, string pushToken)
    {
        Debug.Log("UserID:" + userID);
        Debug.Log("pushToken:" + pushToken);
    }

    public void getFriends()
    {
        StartCoroutine(LoadFriends());
    }

    /// <summary>
    /// Load danh sách bạn bè cấp 1
    /// </summary>
    public IEnumerator LoadFriends()
    {
        WWW www = new WWW(StaticData.SOCIAL_URL + "list-friend?userId=" + StaticData.user.userId);
        yield return www;

        // The response body is bound as-is. An empty body leaves the list untouched.
        BindFriends(www.text);
    }

    public void BindFriends(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        try
        {
            JSONNode node = new JSONNode();
            node = JSON.Parse(json);

            // B1: lấy thông tin bạn bè
            AddUserFriends(RELATION_TYPE_FRIEND, node["buddies"].AsArray);

            // B2: lấy thông tin yêu cầu kết bạn mình gửi
            AddUserFriends(RELATION_TYPE_REQUEST_AWAIT, node["await1"].AsArray);

            // B3: lấy thông tin yêu cầu kết bạn người khác gửi cho mình
            AddUserFriends(RELATION_TYPE_ACCEPT_AWAIT, node["await2"].AsArray);
        }
        catch (Exception e)
        {
            // Parse or lookup failures are logged, and any entries added before the failure stay
            // in the list.
            Debug.Log(e.Message);
        }
    }

    /**
     * Tạo danh sách bạn bè từ json
     */
    public void AddUserFriends(int type, JSONArray jArr)
    {
        try
        {
            for (int i = 0; i < jArr.Count; i++)
            {
                UserEntity u = new UserEntity();

                string userId = jArr[i]["userId"].Value;
                u.userId = jArr[i]["userId"].Value;
                u.username = jArr[i]["username"].Value;
                u.displayName = jArr[i]["displayName"].Value;
                u.star = jArr[i]["star"].AsFloat;
                u.level = jArr[i]["level"].AsInt;
                u.sex = jArr[i]["sex"].AsInt;
                u.vipName = jArr[i]["vipName"].Value;
                u.vipId = jArr[i]["vipId"].AsInt;
                u.avatar = jArr[i]["avatar"].Value;
                u.avatarType = jArr[i]["avatarType"].Value;
                u.tel = jArr[i]["tel"].Value;
                u.exp = jArr[i]["exp"].AsDouble;
                u.email = jArr[i]["email"].Value;
                u.state = jArr[i]["state"].AsInt;
                u.type = type;
                // The balance under "RUB" goes to balanceKMK and the balance under "KMS" goes to
                // balanceKMS.
                u.balanceKMK = jArr[i]["balances"]["RUB"].AsDouble;
                u.balanceKMS = jArr[i]["balances"]["KMS"].AsDouble;

                // Entries are keyed by the userId in the JSON, so a repeated id keeps only its
                // last record.
                USER_FRIENDS[userId] = u;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /**
     * Kiểm tra khả năng mời
     */
    public static IEnumerator CheckInviteFriend(string friendId, Action<string> callBack)
    {
        // The friend's profile is fetched and checked by ValidDataInviteFriends, which reports
        // through the callback.
        WWW www = new WWW(StaticData.SOCIAL_URL + "user-info/" + friendId);
        yield return www;

        ValidDataInviteFriends(www.text, callBack);
    }

    /**
     * Kiểm tra khả năng mời theo trả về của service
     */
    public static void ValidDataInviteFriends(string jsonVal, Action<string> callBack)
    {
        SmartFox sFox = Scripts.Network.ConnectionManager.Connection;

        try
        {
            bool isPassCondition = false;

            JSONNode node = new JSONNode();
            node = JSON.Parse(jsonVal);

            UserEntity u = new UserEntity();
            u.userId = node["userId"].Value;
            u.username = node["username"].Value;
            u.star = node["star"].AsFloat;
            u.level = node["level"].AsInt;
            u.sex = node["sex"].AsInt;
            u.vipName = node["vipName"].Value;
            u.vipId = node["vipId"].AsInt;
            u.avatar = node["avatar"].Value;
            u.avatarType = node["avatarType"].Value;
            u.tel = node["tel"].Value;
            u.exp = node["exp"].AsDouble;
            u.email = node["email"].Value;
            u.state = node["state"].AsInt;
            u.balanceKMK = node["balances"]["RUB"].AsDouble;
            u.balanceKMS = node["balances"]["KMS"].AsDouble;
            // Nếu đang ngồi chơi game
            if (u.state == USER_STATE_ONLINE && sFox != null && sFox.LastJoinedRoom.ContainsVariable(Vars.CURRENCY_CODE) && sFox.LastJoinedRoom.ContainsVariable(Vars.ROOM_CASH))
            {
                double cash = sFox.LastJoinedRoom.GetVariable(Vars.ROOM_CASH).GetDoubleValue();
                string currencyCode = sFox.LastJoinedRoom.GetVariable(Vars.CURRENCY_CODE).GetStringValue();
                double balance = currencyCode == "RUB" ? u.balanceKMK : u.balanceKMS;

                isPassCondition = cash < balance;
            }

            if (callBack != null)
            {
                if (isPassCondition)
                {
                    // The callback receives the userId from the response JSON, not the id the
                    // caller passed in.
                    callBack(u.userId);
                }
                else
                {
                    callBack(string.Empty);
                }
            }
        }
        catch (Exception)
        {
            // A parse failure or missing room data is reported as an empty string, just like a
            // failed check.
            if (callBack != null)
            {
                callBack(string.Empty);
            }
        }
    }

    /**
     * Gửi lời mời đến bạn bè
     */
    public static IEnumerator SendInviteRequest(string friendUserId)
    {
        SmartFox sfs = Scripts.Network.ConnectionManager.Connection;
        string gameName = Util.GetGameName(sfs.CurrentZone);
        string currencyCode = sfs.LastJoinedRoom.GetVariable(Vars.CURRENCY_CODE).GetStringValue();
        // RUB rooms are described as "Xu" in the message and all other currencies as "Siling".
        string currencyName = currencyCode == "RUB" ? "Xu" : "Siling";

        string currentHost = sfs.MySelf.ContainsVariable(Vars.USER_CURRENT_GAME_HOST) ? sfs.MySelf.GetVariable(Vars.USER_CURRENT_GAME_HOST).GetStringValue() : Config.SFS_DEFAULT_HOST;
        int currentPort = sfs.MySelf.ContainsVariable(Vars.USER_CURRENT_GAME_PORT) ? sfs.MySelf.GetVariable(Vars.USER_CURRENT_GAME_PORT).GetIntValue() : Config.SFS_DEFAULT_TCP_PORT;

        // Placeholders: {0} is the sender's display name, {1} the room name, {2} the room id, {3}
        // the game title, {4} the room cash and {5} the currency name. The current room must have
        // roomname, password, cash and currency variables.
        string msg = string.Format("{0} mời bạn chơi {3} tại phòng {2}: [{1}], cược {4} {5}", sfs.MySelf.GetVariable(Vars.USER_DISPLAY_NAME).GetStringValue(), sfs.LastJoinedRoom.GetVariable("roomname").Value, sfs.LastJoinedRoom.Id, gameName, sfs.LastJoinedRoom.GetVariable(Vars.ROOM_CASH).Value, currencyName);
        int roomId = sfs.LastJoinedRoom.Id;
        string password = sfs.LastJoinedRoom.GetVariable("password").Value.ToString();

        // The invite carries the host, port, zone, room id and password a recipient needs to join
        // this room.
        string jsonString = "{\"kind\": \"GameJoinInvite\", \"fromUser\":\"" + EscapeJson(StaticData.user.userId) + "\", \"toUsers\":[\"" + EscapeJson(friendUserId) + "\"], \"content\":{\"msg\":\"" + EscapeJson(msg) + "\", \"game_server_id\":\"" + EscapeJson(StaticData.user.gameHost) + "\", \"host\":\""+EscapeJson(currentHost)+"\" , \"port\":"+currentPort+", \"zone_name\":\"" + EscapeJson(sfs.CurrentZone) + "\", \"game_name\":\"" + EscapeJson(gameName) + "\", \"room_id\":" + roomId + ", \"password\":\"" + EscapeJson(password) + "\"}}";

        var postData = new System.Text.UTF8Encoding().GetBytes(jsonString);

        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        postHeader.Add("Authorization", "Bearer " + StaticData.user.accessToken);
        WWW request = new WWW(StaticData.SOCIAL_URL + "post-user-message", postData, postHeader);
        yield return request;
    }

    public static void CleanFriendList()
    {
        USER_FRIENDS.Clear();
    }

    // chuyển chuỗi thành nội dung hợp lệ của một chuỗi JSON
    private static string EscapeJson(string value)
    {
        // A null value becomes an empty JSON string.
        if (value == null)
        {
            return string.Empty;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        // Everything else, including non-ASCII text, is copied unchanged and
                        // encoded later as UTF-8.
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }

    // hàm thông báo update friend request list
    public void CallBackUpdateFriendRequest()
    {
        // Runs the listener only when one is set. ChangeUserRelation calls this after each change.
        if(updateFriendRequest != null)
        {
            updateFriendRequest();
        }
    }

    // định nghĩa biến action
    public Action updateFriendRequest;
}
