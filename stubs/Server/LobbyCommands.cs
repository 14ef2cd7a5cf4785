// Plain stand-in for the game's web API and SmartFox server: the zone login with the game login code and the lobby commands.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public partial class GameServer
    {
        // Zone login error codes: the client retries once through user/request-glc unless the code is 6, whose message it shows.
        public const short ErrorZone = 1, ErrorLoginCode = 2, ErrorAlreadyIn = 6;

        // Lists sent with the zone login, kept in state so later jobs (and tests) can fill them:
        // ticker lines {target, repeat, targetUsers, title, eventId, priority}, news {title, content},
        // events (EventInfo) and jackpot events (JackpotEventInfo).
        public readonly List<JsonObject> Tickers = new List<JsonObject>();
        public readonly List<JsonObject> News = new List<JsonObject>();
        public readonly List<JsonObject> Events = new List<JsonObject>();
        public readonly List<JsonObject> JackpotEvents = new List<JsonObject>();

        // user = {id, name, vars}
        public static ISFSObject UserObject(SfsSession s)
        {
            var u = new SFSObject();
            u.PutInt("id", s.Id);
            u.PutUtfString("name", s.Account.UserId);
            u.PutSFSObject("vars", UserVars(s.Account));
            return u;
        }

        public static ISFSObject UserVars(Account a)
        {
            var v = new SFSObject();
            v.PutDouble("UserCash", a.Balance);
            v.PutUtfString("UserID", a.UserId);
            v.PutUtfString("DisplayName", a.DisplayName);
            return v;
        }

        // Tells the client its UserCash (and any other user variable) changed.
        public void SendUserVars(SfsSession s)
        {
            var b = new SFSObject();
            b.PutInt("user", s.Id);
            b.PutSFSObject("vars", UserVars(s.Account));
            s.Send("uservarsUpdate", b);
        }

        static void LoginError(SfsSession s, short code, string message)
        {
            var b = new SFSObject();
            b.PutUtfString("errorMessage", message);
            b.PutShort("errorCode", code);
            s.Send("loginError", b);
        }

        static string JsonList(IEnumerable<JsonObject> items) => new JsonArray(items.Select(i => i.DeepClone()).ToArray()).ToJsonString(JsonOut);

        // BaseUserInfo: the player's name, avatar and balance (login data and GET_GAME_INFO).
        JsonObject UserJson(Account a) => new JsonObject
        {
            ["username"] = a.Username,
            ["displayName"] = a.DisplayName,
            ["displayNameChangedTimes"] = 0,
            ["sex"] = 0,
            ["avatarUri"] = a.AvatarUri,
            ["vipId"] = a.VipId,
            ["gameLevel"] = new JsonObject(),
            ["gameScore"] = new JsonObject(),
            ["balances"] = new JsonObject { ["RUB"] = a.Balance },
        };

        // The zone login's data: game list and consts, the player, ticker, news, events, jackpot events.
        ISFSObject LoginData(Account a)
        {
            var games = new JsonArray(Settings.Games.Select(g => (JsonNode)new JsonObject
            {
                ["name"] = g,
                ["icon"] = "",
                ["message"] = Settings.Maintenance.Contains(g) ? "Game đang bảo trì, mời bạn quay lại sau!" : "",
                ["url"] = g.ToLowerInvariant(),
                ["active"] = true,
                ["isActiveHu"] = true,
                ["enableJackpot"] = false,
                ["jackpotCash"] = 0,
            }).ToArray());
            var consts = new JsonArray();
            foreach (var (key, value) in new[]
            {
                ("social_url", ApiUrl + "social/"), ("ip_ping", Settings.PingHost), ("in_review", Settings.AppInReview ? "true" : "false"),
                ("mini_enable", "true"), ("hot_line", Settings.HotLine), ("email", Settings.Email),
            })
            {
                consts.Add(new JsonObject { ["key"] = key, ["value"] = value });
            }
            var user = UserJson(a);
            var d = new SFSObject();
            d.PutUtfString("jsonConfig", new JsonObject { ["games"] = games, ["consts"] = consts }.ToJsonString(JsonOut));
            d.PutUtfString("jsonData", user.ToJsonString(JsonOut));
            // target 2 lines go only to the users they list
            d.PutUtfString("jsonDataMessage", JsonList(Tickers.Where(t => t["target"]?.ToString() != "2" || (t["targetUsers"] as JsonArray).Any(u => u?.ToString() == a.UserId))));
            d.PutUtfString("PopUpEvent", JsonList(News));
            d.PutUtfString("jsonDataEvent", JsonList(Events));
            d.PutUtfString("JackpotEvent", JsonList(JackpotEvents));
            if (!a.IsGuest)
            {
                d.PutSFSObject("onlineGiftInfo", OnlineGiftInfo(a));
            }
            return d;
        }

        // SmartFox's user idle time (Settings.IdleSeconds): checked until the server stops.
        async Task IdleWatch()
        {
            while (HttpPort == 0 || app != null)
            {
                await Task.Delay(100);
                lock (State.Sync)
                {
                    foreach (var s in Sessions().Where(s => s.Account != null && GameState.NowMs - s.LastActive > Settings.IdleSeconds * 1000))
                    {
                        EndZoneLogin(s);
                        s.Close("idle");
                    }
                }
            }
        }

        void RegisterLobby()
        {
            // The settings' lists: ticker lines ("title|repeat"), news events and jackpot events ("room:betCoin:value"), for a year.
            foreach (var t in Settings.Tickers.Select(t => t.Split('|')))
            {
                Tickers.Add(new JsonObject { ["target"] = "0", ["repeat"] = t.Length > 1 ? t[1] : "1", ["targetUsers"] = new JsonArray(), ["title"] = t[0], ["eventId"] = "", ["priority"] = "0" });
            }
            foreach (var e in Settings.Events.Select(e => e.Split('|', 2)))
            {
                Events.Add(new JsonObject
                {
                    ["id"] = "e" + Events.Count, ["title"] = e[0], ["content"] = e.Length > 1 ? e[1] : "", ["eventType"] = "news", ["image"] = "", ["url"] = "",
                    ["type"] = 1, ["priority"] = 1, ["status"] = 1,
                });
            }
            foreach (var j in Settings.JackpotEvents.Select(j => j.Split(':')))
            {
                JackpotEvents.Add(new JsonObject
                {
                    ["jarID"] = JackpotEvents.Count.ToString(), ["betCoin"] = double.Parse(j[1]), ["zoneName"] = SlotZone, ["roomName"] = j[0],
                    ["value"] = int.Parse(j[2]), ["startTime"] = GameState.NowMs, ["endTime"] = GameState.NowMs + 365L * 86400000,
                });
            }
            if (Settings.IdleSeconds > 0)
            {
                _ = IdleWatch();
            }
            kinds["login"] = (s, b) =>
            {
                string zone = b.GetUtfString("zone"), name = b.GetUtfString("user");
                var p = b.ContainsKey("params") ? b.GetSFSObject("params") : new SFSObject();
                string code = p.ContainsKey("gameLoginCode") ? p.GetUtfString("gameLoginCode") : null;
                var a = State.ByLoginCode(code);
                if (zone != Settings.Zone && zone != SlotZone)
                {
                    LoginError(s, ErrorZone, "Khu vực " + zone + " không tồn tại.");
                }
                else if (a == null || (!string.IsNullOrEmpty(name) && name != a.UserId))
                {
                    LoginError(s, ErrorLoginCode, "Mã đăng nhập không hợp lệ hoặc đã hết hạn.");
                }
                else if (s.Account != null)
                {
                    LoginError(s, ErrorAlreadyIn, "Bạn đã đăng nhập rồi.");
                }
                else
                {
                    // The same account on another connection is kicked (its client shows "logged in elsewhere").
                    var old = SessionOf(a);
                    if (old != null)
                    {
                        EndZoneLogin(old);
                        old.Close("kick");
                    }
                    s.Account = a;
                    a.OnlineSince = GameState.NowMs;
                    var reply = new SFSObject();
                    reply.PutSFSObject("user", UserObject(s));
                    reply.PutUtfString("zone", zone);
                    reply.PutSFSObject("params", LoginData(a));
                    s.Send("login", reply);
                    Log("sfs #" + s.Id + ": " + a.Username + " in zone " + zone);
                }
            };

            commands["UPDATE_USER_VAR_FROM_CACHE"] = (s, p) =>
            {
                if (p.ContainsKey("deviceType"))
                {
                    s.DeviceType = p.GetUtfString("deviceType");
                }
                SendUserVars(s);
            };

            commands["GET_TIME"] = (s, p) =>
            {
                var r = new SFSObject();
                r.PutLong("date_time", GameState.NowMs);
                s.SendExt("GET_TIME", r);
            };

            commands["VQMM_GET_STATE"] = (s, p) =>
            {
                var r = new SFSObject();
                r.PutInt("soLuotQuay", s.Account.Spins);
                s.SendExt("VQMM_GET_STATE", r);
            };
        }
    }
}
