// Plain stand-in for the game's web API and SmartFox server: the profile (password, phone, avatar), VIP levels and
// points, the player's history (game rounds, top-ups, card exchanges, other changes), jackpot winners, and the
// friend service that the consts' social_url names (ApiUrl + "social/").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandInServer
{
    // One history record: Kind "game", "depo", "withdraw", "ex" or "jackpot"; Row holds the keys the client reads.
    public class Trans
    {
        public string UserId, Kind, GameType;
        public JsonObject Row;
    }

    // A friend request from From to To; a friendship once To accepts.
    public class Friendship
    {
        public string From, To;
        public bool Accepted;
    }

    public partial class GameServer
    {
        // A VIP point per this much staked; what one VIP point is worth when exchanged.
        public const double VipPointStake = 1000, VipPointValue = 100;
        public readonly List<Trans> History = new List<Trans>();
        public readonly List<Friendship> Friendships = new List<Friendship>();
        // Friend-service states set by update-user-state (userId -> state), and the messages posted (invites).
        public readonly Dictionary<string, int> SocialStates = new Dictionary<string, int>();
        public readonly List<JsonObject> SocialMessages = new List<JsonObject>();
        int nextTransId = 1;

        Trans AddTrans(Account a, string kind, JsonObject row, string gameType = "")
        {
            row["time"] = GameState.NowMs;
            var t = new Trans { UserId = a.UserId, Kind = kind, GameType = gameType, Row = row };
            History.Add(t);
            return t;
        }

        // Game names of the big-win line and the jackpot notice, by history game type.
        static readonly Dictionary<string, string> GameNames = new Dictionary<string, string>
        {
            ["MPS_TaiXiuMini"] = "Tài Xỉu", ["MPS_PokerMini"] = "Mini Poker", ["MPS_BaCayMini"] = "Mini 3 Cây", ["MPS_CaoThapMini"] = "Cao Thấp",
            ["MPS_Slot"] = "Slot", ["MPS_SlotMini3x3"] = "Trứng Phát Lộc", ["MPS_VQMM"] = "Vòng quay may mắn", ["MPS_QuaySo"] = "Quay số", ["MPS_HuVang"] = "Hũ vàng",
        };

        // A game round: amt = won minus stake; exInfo is the game's detail (LoadHistory reads it for one game type).
        // The stake earns VIP points; a jackpot, or a win of ten stakes or more, goes on the jackpot winners list and
        // everyone's ticker (broadCast); a jackpot is also told to everyone as a jackpot notice.
        public void RecordGame(Account a, string gameType, string roomId, string reason, double amt, double stake, JsonObject exInfo = null, bool jackpot = false)
        {
            var row = new JsonObject { ["gameType"] = gameType, ["roomId"] = roomId, ["reason"] = reason, ["amt"] = amt };
            if (exInfo != null)
            {
                row["exInfo"] = exInfo;
            }
            AddTrans(a, "game", row, gameType);
            a.VipPoints += stake / VipPointStake;
            if (jackpot || (stake > 0 && amt >= 10 * stake))
            {
                AddTrans(a, "jackpot", new JsonObject
                {
                    ["username"] = a.DisplayName, ["betAmt"] = stake, ["roomName"] = roomId, ["wonAmt"] = amt + stake, ["isJackpot"] = jackpot,
                }, gameType);
                string game = GameNames.GetValueOrDefault(gameType, gameType);
                BroadcastWin(a, amt + stake, game);
                if (jackpot)
                {
                    Notice(a.DisplayName + " nổ hũ " + Money(amt + stake) + " Sao tại " + game + "!", true, true);
                }
            }
        }

        // A top-up: desc "Nạp thẻ VT" / "VN" / "MB" or another text.
        public void RecordDepo(Account a, double amt, string desc) => AddTrans(a, "depo", new JsonObject { ["amt"] = amt, ["desc"] = desc });

        // Another balance change (gift code, VIP points, transfer ...).
        public void RecordEx(Account a, double amt, string desc) => AddTrans(a, "ex", new JsonObject { ["amt"] = amt, ["desc"] = desc });

        // A prize-card exchange: status 0 done (card given), 1 waiting, 2 cancelled, 3 refused; cardType "VT" / "VN" / "MB".
        public Trans RecordWithdraw(Account a, double paidAmt, string cardType, int status = 1, string serial = "", string code = "", string expiry = "") =>
            AddTrans(a, "withdraw", new JsonObject
            {
                ["transId"] = (nextTransId++).ToString(), ["status"] = status, ["paidAmt"] = paidAmt, ["cardType"] = cardType,
                ["cardSerial"] = serial, ["cardCode"] = code, ["cardExpiryTime"] = expiry,
            });

        // The account a POST names by userId, with its access token as the Bearer value.
        Account SignedAccount(WebRequest r)
        {
            var a = State.ById(r.Text("userId"));
            return a != null && a.AccessToken != null && a.AccessToken == r.Bearer ? a : null;
        }

        static WebReply NoSession() => Fail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!");

        // Newest first, at most `size` (default 50).
        static JsonArray Latest(IEnumerable<Trans> list, WebRequest r) =>
            new JsonArray(list.Reverse().Take(int.TryParse(r.Q("size"), out int n) ? n : 50).Select(t => t.Row.DeepClone()).ToArray());

        int VipLevel(Account a) => State.VipLevels.TakeWhile(p => a.VipPoints >= p).Count();

        void RegisterAccount()
        {
            foreach (string kind in new[] { "game", "depo", "withdraw", "ex" })
            {
                web["user/get-last-" + kind + "-trans"] = r => Asker(r) == null ? NoAccount()
                    : Ok(Latest(History.Where(t => t.UserId == r.Q("userId") && t.Kind == kind && (r.Q("gameType") == "" || t.GameType == r.Q("gameType"))), r));
            }
            web["leader-board/get-jackpot-winners"] = r =>
                Ok(Latest(History.Where(t => t.Kind == "jackpot" && (r.Q("gameType") == "" || t.GameType == r.Q("gameType"))), r));

            web["cms/get-vip-levels"] = r => Ok(new JsonArray(State.VipLevels.Select((p, i) => (JsonNode)new JsonObject
            {
                ["level"] = i + 1,
                ["description"] = new JsonArray("Đổi 1 điểm VIP được " + VipPointValue + " Sao", "Cần " + p.ToString("N0") + " điểm VIP", "Biểu tượng VIP " + (i + 1)),
            }).ToArray()));

            web["user/change-password"] = r =>
            {
                var a = SignedAccount(r);
                if (a == null)
                {
                    return NoSession();
                }
                if (a.PasswordMd5 == null)
                {
                    return Fail("Tài khoản của bạn chưa có mật khẩu!");
                }
                if (!string.Equals(a.PasswordMd5, r.Text("oldPwd"), StringComparison.OrdinalIgnoreCase))
                {
                    return Fail("Mật khẩu cũ không chính xác!");
                }
                if (!Md5Rule.IsMatch(r.Text("newPwd")))
                {
                    return Fail("Mật khẩu mới không hợp lệ!");
                }
                a.PasswordMd5 = r.Text("newPwd").ToLowerInvariant();
                return Ok(null);
            };

            web["user/update-info"] = r =>
            {
                var a = SignedAccount(r);
                if (a == null)
                {
                    return NoSession();
                }
                if (!Regex.IsMatch(r.Text("phone"), @"^\+?[0-9]{10,15}$"))
                {
                    return Fail("Số điện thoại không hợp lệ!");
                }
                a.Phone = r.Text("phone");
                return Ok(null);
            };

            // The client reads data "Ok"; a refusal carries another data text.
            web["user/change-avatar"] = r =>
            {
                var a = SignedAccount(r);
                var f = a == null ? NoSession() : r.Text("avatar") == "" ? Fail("Ảnh đại diện không hợp lệ!") : null;
                if (f != null)
                {
                    f.Json["data"] = "Fail";
                    return f;
                }
                a.AvatarUri = r.Text("avatar");
                return Ok("Ok");
            };

            web["user/exchange-vip-points"] = r =>
            {
                var a = SignedAccount(r);
                if (a == null)
                {
                    return NoSession();
                }
                int points = int.TryParse(r.Text("points"), out int p) ? p : 0;
                if (points <= 0)
                {
                    return Fail("Số điểm VIP không hợp lệ!");
                }
                if (points > a.VipPoints)
                {
                    return Fail("Điểm VIP của bạn không đủ để đổi!");
                }
                a.VipPoints -= points;
                Credit(a, points * VipPointValue, null);
                RecordEx(a, points * VipPointValue, "Đổi " + points + " điểm VIP");
                return Ok(new JsonObject { ["balance"] = a.Balance });
            };

            web["user/cancel-card-buy-trans"] = r =>
            {
                var a = SignedAccount(r);
                if (a == null)
                {
                    return NoSession();
                }
                var t = History.FirstOrDefault(x => x.Kind == "withdraw" && x.UserId == a.UserId && (string)x.Row["transId"] == r.Text("transId"));
                if (t == null)
                {
                    return Fail("Giao dịch không tồn tại!");
                }
                if ((int)t.Row["status"] != 1)
                {
                    return Fail("Giao dịch đã được xử lý, không thể hủy!");
                }
                t.Row["status"] = 2;
                Credit(a, (double)t.Row["paidAmt"], null);
                // The client reads messages[0] on success too.
                var ok = Ok(null);
                ok.Json["messages"] = new JsonArray("Hủy giao dịch thành công!");
                return ok;
            };

            // Loading a card into the game is a payment: no card is ever paid here.
            web["depo/deposit-card"] = r => SignedAccount(r) == null ? NoSession()
                : Fail(r.Text("serial") == "" || r.Text("code") == "" ? "Bạn chưa nhập mã thẻ hoặc số serial!"
                    : "Thẻ chưa được thanh toán hoặc không hợp lệ. Nạp thẻ không thành công!");

            // Blaze's friend list: the player's friends (the client reads only that it answered).
            web["user/get-friend-list"] = r => Asker(r) == null ? NoAccount()
                : Ok(new JsonArray(Friendships.Where(f => f.Accepted && (f.From == r.Q("userId") || f.To == r.Q("userId")))
                    .Select(f => (JsonNode)SocialUser(State.ById(f.From == r.Q("userId") ? f.To : f.From))).ToArray()));

            RegisterSocial();
        }

        // ---- the friend service (plain JSON, no envelope) ----

        Friendship Relation(string a, string b) => Friendships.FirstOrDefault(f => (f.From == a && f.To == b) || (f.From == b && f.To == a));

        // 0 offline, 1 online (or the state it published), from its SmartFox session.
        int SocialState(Account a) => SessionOf(a) == null ? 0 : SocialStates.TryGetValue(a.UserId, out int s) ? s : 1;

        JsonObject SocialUser(Account a)
        {
            int vip = VipLevel(a);
            return new JsonObject
            {
                ["userId"] = a.UserId, ["username"] = a.Username, ["displayName"] = a.DisplayName, ["star"] = (float)vip, ["level"] = vip,
                ["sex"] = 0, ["vipName"] = "VIP " + vip, ["vipId"] = a.VipId, ["avatar"] = a.AvatarUri,
                ["avatarType"] = a.AvatarUri.StartsWith("http") ? "url" : "res", ["tel"] = a.Phone, ["exp"] = a.VipPoints, ["email"] = "",
                ["state"] = SocialState(a), ["balances"] = new JsonObject { ["RUB"] = a.Balance, ["KMS"] = 0 },
            };
        }

        static WebReply Plain(JsonNode json, int status = 200) => new WebReply { Status = status, Json = json };

        static WebReply SocialFail(string message, int status) => Plain(new JsonObject { ["statusCode"] = "Error", ["message"] = message }, status);

        static WebReply SocialOk() => Plain(new JsonObject { ["statusCode"] = "Ok" });

        void RegisterSocial()
        {
            web["social/list-friend"] = r =>
            {
                string me = r.Q("userId");
                if (State.ById(me) == null)
                {
                    return SocialFail("Tài khoản không tồn tại!", 404);
                }
                JsonArray List(Func<Friendship, bool> pick, Func<Friendship, string> other) =>
                    new JsonArray(Friendships.Where(pick).Select(f => (JsonNode)SocialUser(State.ById(other(f)))).ToArray());
                return Plain(new JsonObject
                {
                    ["buddies"] = List(f => f.Accepted && (f.From == me || f.To == me), f => f.From == me ? f.To : f.From),
                    ["await1"] = List(f => !f.Accepted && f.From == me, f => f.To),
                    ["await2"] = List(f => !f.Accepted && f.To == me, f => f.From),
                });
            };

            web["social/user-info/*"] = r =>
            {
                var a = State.ById(r.Path.Substring(r.Path.LastIndexOf('/') + 1));
                return a == null ? SocialFail("Tài khoản không tồn tại!", 404) : Plain(SocialUser(a));
            };

            web["social/add-friend"] = r =>
            {
                var me = State.ByToken(r.Bearer);
                if (me == null || (string)r.Body?["from"]?["userId"] != me.UserId)
                {
                    return SocialFail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!", 401);
                }
                foreach (var to in (r.Body["to"] as JsonArray ?? new JsonArray()).Select(t => State.ById((string)t?["userId"])))
                {
                    if (to == null || to == me)
                    {
                        return SocialFail("Người chơi không tồn tại!", 404);
                    }
                    if (Relation(me.UserId, to.UserId) == null)
                    {
                        Friendships.Add(new Friendship { From = me.UserId, To = to.UserId });
                    }
                }
                return SocialOk();
            };

            // action 1 accepts a request to me, 0 rejects (or withdraws) a request, -1 ends a friendship.
            web["social/change-rel-state"] = r =>
            {
                var me = State.ByToken(r.Bearer);
                if (me == null || r.Text("userId") != me.UserId)
                {
                    return SocialFail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!", 401);
                }
                var f = Relation(me.UserId, r.Text("partnerUserId"));
                int action = int.TryParse(r.Text("action"), out int x) ? x : -2;
                bool fits = f != null && (action == 1 ? !f.Accepted && f.To == me.UserId : action == 0 ? !f.Accepted : action == -1 && f.Accepted);
                if (!fits)
                {
                    return SocialFail("Không tìm thấy lời mời kết bạn hoặc bạn bè này!", 400);
                }
                if (action == 1)
                {
                    f.Accepted = true;
                }
                else
                {
                    Friendships.Remove(f);
                }
                return SocialOk();
            };

            web["social/update-user-state"] = r =>
            {
                var me = State.ByToken(r.Bearer);
                if (me == null || r.Text("userId") != me.UserId)
                {
                    return SocialFail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!", 401);
                }
                SocialStates[me.UserId] = int.TryParse(r.Text("state"), out int st) ? st : 1;
                return SocialOk();
            };

            web["social/post-user-message"] = r =>
            {
                var me = State.ByToken(r.Bearer);
                if (me == null || r.Text("fromUser") != me.UserId)
                {
                    return SocialFail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!", 401);
                }
                SocialMessages.Add((JsonObject)r.Body.DeepClone());
                // A table invitation reaches each online friend as a SmartFox invitation.
                var c = r.Body["content"];
                if (r.Text("kind") == "GameJoinInvite" && c != null && r.Body["toUsers"] is JsonArray to)
                {
                    foreach (var a in to.Select(u => State.ById((string)u)).Where(a => a != null))
                    {
                        SendInvitation(a, (string)c["msg"], (int)c["room_id"], (string)c["password"], (string)c["zone_name"]);
                    }
                }
                return SocialOk();
            };
        }
    }
}
