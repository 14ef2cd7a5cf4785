// Plain stand-in for the game's web API and SmartFox server: the lobby's and HUD's pushes (player info, balance,
// ticker, notices, lucky-wheel badge, jackpot board), the tiles' bundles, the online gift and the server-directed table join.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public partial class GameServer
    {
        // The jackpot board's games (LIST_JACKPOT keys) and their pools in Jackpot(game, stake).
        static readonly (string key, string pool)[] BoardGames =
            { ("Diamond", "Diamond"), ("HoaQua", "HoaQua"), ("AiCap", "AiCap"), ("MiniSlot", "MiniSlot"), ("MiniPoker", "poker"), ("MiniBaCay", "3Cay") };
        // Rooms of the lobby zone a player can be sent to (USER_JOIN_ROOM): id -> name, password ("" = none) and stake in Xu.
        public readonly Dictionary<int, (string name, string password, double cash)> LobbyRooms = new Dictionary<int, (string, string, double)>();
        // Online gifts each account has taken.
        readonly Dictionary<string, int> giftsTaken = new Dictionary<string, int>();

        IEnumerable<SfsSession> InZone => Sessions().Where(s => s.Account != null);

        void RegisterHud()
        {
            // The tiles' game bundles (GameIcon.downloadScene) and the Tai Xiu tile's mini game.
            foreach (string b in Settings.Games.Select(g => g.ToLowerInvariant()).Append("minitaixiu-active"))
            {
                web["bundles/" + b] = r => Ok(b);
            }

            // The zone login is followed by the jackpot board; the board is pushed again every JackpotPushSeconds.
            var login = kinds["login"];
            kinds["login"] = (s, b) =>
            {
                login(s, b);
                if (s.Account != null)
                {
                    s.SendExt("LIST_JACKPOT", JackpotList());
                }
            };
            _ = JackpotTicker();

            // Refreshing the user variables from the cache also sends the player's info.
            var refresh = commands["UPDATE_USER_VAR_FROM_CACHE"];
            commands["UPDATE_USER_VAR_FROM_CACHE"] = (s, p) =>
            {
                refresh(s, p);
                var info = new SFSObject();
                info.PutUtfString("jsonData", UserJson(s.Account).ToJsonString(JsonOut));
                s.SendExt("GET_GAME_INFO", info);
            };

            commands["ONLINE_GIFT_RECEIVE"] = (s, p) =>
            {
                var g = Settings.OnlineGifts;
                long online = State.PlayedTime(s.Account) / 1000;
                int k = giftsTaken.GetValueOrDefault(s.Account.UserId);
                double cash = 0;
                // Step k is reached at (k / n) cycles of the last step's time plus its own time.
                for (; g.Length > 0 && g[^1].seconds > 0 && (long)(k / g.Length) * g[^1].seconds + g[k % g.Length].seconds <= online; k++)
                {
                    cash += g[k % g.Length].cash;
                }
                if (cash <= 0)
                {
                    Tell(s, "Bạn chưa có quà online nào để nhận, hãy chơi thêm nhé!");
                    return;
                }
                giftsTaken[s.Account.UserId] = k;
                s.Account.Balance += cash;
                SendUserVars(s);
                CashChange(s, cash, null, 0);
            };

            // A lobby-zone room: the password must match; other zones' rooms are for the handler already there.
            commands.TryGetValue("USER_JOIN_ROOM", out var other);
            commands["USER_JOIN_ROOM"] = (s, p) =>
            {
                int id = p.ContainsKey("roomid") ? p.GetInt("roomid") : -1;
                if (p.GetUtfString("zonename") != Settings.Zone && other != null)
                {
                    other(s, p);
                }
                else if (!LobbyRooms.TryGetValue(id, out var room))
                {
                    RoomJoinError(s, "Phòng chơi không tồn tại hoặc đã đóng!");
                }
                else if (room.password != "" && room.password != (p.GetUtfString("password") ?? ""))
                {
                    RoomJoinError(s, "Mật khẩu phòng không đúng!");
                }
                else
                {
                    var r = new SFSObject();
                    r.PutInt("id", id);
                    r.PutUtfString("name", room.name);
                    r.PutUtfString("group", "lobby");
                    r.PutBool("isGame", true);
                    var vars = new SFSObject();
                    vars.PutUtfString("roomname", room.name);
                    vars.PutUtfString("password", room.password);
                    vars.PutUtfString("currencyCode", "RUB");
                    vars.PutDouble("cash", room.cash);
                    r.PutSFSObject("vars", vars);
                    var b = new SFSObject();
                    b.PutSFSObject("room", r);
                    s.Send("roomJoin", b);
                }
            };
        }

        static void RoomJoinError(SfsSession s, string message)
        {
            var b = new SFSObject();
            b.PutUtfString("errorMessage", message);
            b.PutShort("errorCode", 20);
            s.Send("roomJoinError", b);
        }

        // The online gift's steps, the seconds online so far and the gifts taken (login data "onlineGiftInfo").
        ISFSObject OnlineGiftInfo(Account a)
        {
            var steps = new SFSArray();
            foreach (var (seconds, cash) in Settings.OnlineGifts)
            {
                var o = new SFSObject();
                o.PutInt("onlineGiftTime", seconds);
                o.PutDouble("onlineGiftCash", cash);
                steps.AddSFSObject(o);
            }
            var info = new SFSObject();
            info.PutSFSArray("onlineGiftConfigList", steps);
            info.PutInt("onlineGiftTimeCount", (int)(State.PlayedTime(a) / 1000));
            info.PutInt("onlineGiftReceivedCount", giftsTaken.GetValueOrDefault(a.UserId));
            return info;
        }

        // LIST_JACKPOT: {"100": "<json of the games' pots>", "1000": ..., "10000": ...}, each stake a JSON string.
        ISFSObject JackpotList()
        {
            var all = new JsonObject();
            foreach (int stake in new[] { 100, 1000, 10000 })
            {
                var tier = new JsonObject();
                foreach (var (key, pool) in BoardGames)
                {
                    tier[key] = Jackpot(pool, stake);
                }
                all[stake.ToString()] = tier.ToJsonString();
            }
            var p = new SFSObject();
            p.PutUtfString("List_Jackpot", all.ToJsonString());
            return p;
        }

        public void PushJackpots() => ToZone("LIST_JACKPOT", JackpotList());

        async Task JackpotTicker()
        {
            while (HttpPort == 0 || app != null)
            {
                await Task.Delay(TimeSpan.FromSeconds(Math.Max(0.05, Settings.JackpotPushSeconds)));
                if (app != null)
                {
                    PushJackpots();
                }
            }
        }

        void ToZone(string cmd, ISFSObject p)
        {
            lock (State.Sync)
            {
                foreach (var s in InZone)
                {
                    s.SendExt(cmd, p);
                }
            }
        }

        // GLOBAL_MESSAGE updateCash: the HUD's cash labels count up by change after delay seconds; a message is shown too.
        static void CashChange(SfsSession s, double change, string message, float delay)
        {
            var p = new SFSObject();
            p.PutUtfString("globalMsgType", "updateCash");
            p.PutDouble("userCashAffect", change);
            if (message != null)
            {
                p.PutUtfString("message", message);
            }
            if (delay > 0)
            {
                p.PutFloat("delay", delay);
            }
            s.SendExt("GLOBAL_MESSAGE", p);
        }

        // A notice to one player (GLOBAL_MESSAGE with no other meaning: a message dialog).
        static void Tell(SfsSession s, string message)
        {
            var p = new SFSObject();
            p.PutUtfString("globalMsgType", "notice");
            p.PutUtfString("message", message);
            s.SendExt("GLOBAL_MESSAGE", p);
        }

        // ---- what the operator (or another part of the server) tells the players ----

        // A credit to a player's balance, told by PLAYER_CHANGE_CASH (the new balance and a message), or, counted,
        // by GLOBAL_MESSAGE updateCash after delay seconds.
        public void Credit(Account a, double amount, string message, bool counted = false, float delay = 0)
        {
            lock (State.Sync)
            {
                a.Balance += amount;
                var s = SessionOf(a);
                if (s == null)
                {
                    return;
                }
                SendUserVars(s);
                if (counted)
                {
                    CashChange(s, amount, message, delay);
                    return;
                }
                var p = new SFSObject();
                p.PutDouble("userCashAffect", a.Balance);
                if (message != null)
                {
                    p.PutUtfString("userMessageAffect", message);
                }
                s.SendExt("PLAYER_CHANGE_CASH", p);
            }
        }

        // A notice to everyone in the zone: a message dialog, or a drop-down notice (a jackpot one also on the ticker).
        public void Notice(string message, bool dropDown = false, bool jackpot = false)
        {
            var p = new SFSObject();
            p.PutUtfString("globalMsgType", "notice");
            p.PutUtfString("message", message);
            if (dropDown)
            {
                p.PutBool("DROP_DOWN", true);
            }
            if (jackpot)
            {
                p.PutBool("JACKPOT", true);
            }
            ToZone("GLOBAL_MESSAGE", p);
        }

        // A big win, for everyone's ticker (cmd broadCast).
        public void BroadcastWin(Account winner, double cash, string roomName)
        {
            var p = new SFSObject();
            p.PutUtfString("User_Name", winner.DisplayName);
            p.PutDouble("Win_Cash", cash);
            p.PutUtfString("Room_Name", roomName);
            ToZone("broadCast", p);
        }

        // The lucky wheel's spins left changed: the HUD's badge (GLOBAL_MESSAGE VQMM_GET_STATE).
        public void PushSpins(Account a)
        {
            lock (State.Sync)
            {
                var p = new SFSObject();
                p.PutUtfString("globalMsgType", "VQMM_GET_STATE");
                p.PutInt("soLuotQuay", a.Spins);
                SessionOf(a)?.SendExt("GLOBAL_MESSAGE", p);
            }
        }

        // Sends a player to a lobby-zone room: cmd USER_JOIN_ROOM with the room and the password to give.
        public void SendToRoom(Account a, int roomId, string password)
        {
            lock (State.Sync)
            {
                var p = new SFSObject();
                p.PutInt("roomID", roomId);
                if (password != null)
                {
                    p.PutUtfString("password", password);
                }
                SessionOf(a)?.SendExt("USER_JOIN_ROOM", p);
            }
        }
    }
}
