// Plain stand-in for the game's web API and SmartFox server: the Tai Xiu rounds on a timer (bets, balancing,
// three random dice, payouts), their history, session detail, leaderboard, chat and the operator's room config.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public class TaiXiuBet
    {
        public Account Account;
        public int Side;            // 1 TÀI, 2 XỈU
        public double Amount, Refund;
        public long Time;
        public double Accepted => Amount - Refund;
    }

    public class TaiXiuRound
    {
        public long Session;
        public int[] Dice = new int[0];
        public long Time;
        public readonly List<TaiXiuBet> Bets = new List<TaiXiuBet>();
        public int Sum => Dice.Sum();
        public double Total(int side) => Bets.Where(b => b.Side == side).Sum(b => b.Accepted);
        public double Own(Account a, int side) => Bets.Where(b => b.Account == a && b.Side == side).Sum(b => b.Accepted);
    }

    public partial class GameServer
    {
        // gameState as the client numbers it; 2 (finishing) is not used: the result follows the balancing at once,
        // so the client counts the round just closed as finished (its history icons, its session detail).
        public const int TxPlaying = 1, TxPreparing = 3;
        public const double TaiXiuFee = 0.02;
        public const string TaiXiuRoomCode = "05U0BA1X";
        const int TaiXiuRoomId = 905;

        public TaiXiuRound TaiXiuCurrent;
        public readonly List<TaiXiuRound> TaiXiuHistory = new List<TaiXiuRound>();   // finished rounds, oldest first
        public int TaiXiuPhase = TxPreparing;
        public bool TaiXiuRunning = true;                                          // the operator's start / pause
        public double TaiXiuJar;                                                   // fees collected, awarded by the operator
        public string TaiXiuChips = "100,500,1000,5000,10000,50000";              // dsMucCuoc, the operator's cash list
        public readonly List<JsonObject> TaiXiuChat = new List<JsonObject>();
        public Random TaiXiuDice = new Random();
        public readonly HashSet<SfsSession> TaiXiuChatters = new HashSet<SfsSession>();   // sessions with the chat open
        readonly HashSet<SfsSession> txRoom = new HashSet<SfsSession>(), txHomeSent = new HashSet<SfsSession>();
        long txPhaseEnd, txSession = 1000;
        Timer txTimer;

        void RegisterTaiXiu()
        {
            txTimer = new Timer(_ =>
            {
                lock (State.Sync)
                {
                    try
                    {
                        if (GameState.NowMs >= txPhaseEnd)
                        {
                            TaiXiuNextPhase();
                        }
                        // The lobby tile's live state, to each session that has not had the latest (also one just logged in).
                        foreach (var s in Sessions().Where(s => s.Account != null && TaiXiuPhase == TxPlaying && txHomeSent.Add(s)))
                        {
                            var o = new SFSObject();
                            o.PutDouble("taiTotalCash", TaiXiuCurrent.Total(1));
                            o.PutDouble("xiuTotalCash", TaiXiuCurrent.Total(2));
                            o.PutFloat("timeRemain", (float)Math.Round(TxRemain));
                            o.PutFloat("timeWaiting", (float)Settings.TaiXiuBetSeconds);
                            s.SendExt("MINI_TAI_XIU_HOME_STATE", o);
                        }
                    }
                    catch (Exception e)
                    {
                        Log("Tai Xiu round failed: " + e);
                    }
                }
            }, null, 0, 50);

            web["bundles/minitaixiu-active"] = r => Ok("minitaixiu-active");
            commands["MINI_TAI_XIU_GET_STATE"] = (s, p) => s.SendExt("MINI_TAI_XIU_GET_STATE", TaiXiuState(s.Account));
            commands["MINI_TAI_XIU_DAT_CUOC"] = (s, p) =>
            {
                int side = p.GetInt("kieuCuoc");
                string refusal = TaiXiuPlace(s.Account, side, p.GetDouble("mucCuoc"));
                var o = TxReply(refusal == null, refusal ?? "");
                o.PutInt("kieuCuoc", side);
                o.PutDouble("mucCuoc", p.GetDouble("mucCuoc"));
                o.PutDouble("totalBet", TaiXiuCurrent?.Own(s.Account, side) ?? 0);
                s.SendExt("MINI_TAI_XIU_DAT_CUOC", o);
            };
            commands["TAIXIU_HISTORY_DETAIL"] = (s, p) =>
            {
                var r = TaiXiuHistory.FirstOrDefault(h => h.Session == p.GetInt("phienID"));
                var o = new SFSObject();
                o.PutBool("status", r != null);
                o.PutInt("phienID", p.GetInt("phienID"));
                if (r == null)
                {
                    o.PutUtfString("message", "Phiên không tồn tại hoặc đã hết hạn!");
                }
                for (int side = 1; r != null && side <= 2; side++)
                {
                    var list = new SFSArray();
                    foreach (var b in r.Bets.Where(b => b.Side == side))
                    {
                        var row = new SFSObject();
                        row.PutInt("kieuCuoc", side);
                        row.PutUtfString("thoiGian", DateTimeOffset.FromUnixTimeMilliseconds(b.Time).ToLocalTime().ToString("HH:mm:ss"));
                        row.PutUtfString("displayName", b.Account.DisplayName);
                        row.PutDouble("betCash", b.Amount);
                        row.PutDouble("refundCash", b.Refund);
                        list.AddSFSObject(row);
                    }
                    o.PutSFSArray(side == 1 ? "taiBetList" : "xiuBetList", list);
                }
                s.SendExt("TAIXIU_HISTORY_DETAIL", o);
            };

            web["game/get-taixiumini-session-info"] = r =>
            {
                var round = TaiXiuHistory.FirstOrDefault(h => h.Session.ToString() == r.Q("sessionId"));
                if (round == null)
                {
                    return Fail("Phiên không tồn tại hoặc chưa kết thúc!", 200, "NotFound");
                }
                JsonNode Bettors(int side) => new JsonArray(round.Bets.Where(b => b.Side == side).Select(b => (JsonNode)new JsonObject
                {
                    ["userName"] = b.Account.DisplayName, ["time"] = b.Time, ["returnedAmt"] = b.Refund, ["betAmt"] = b.Amount,
                }).ToArray()).ToJsonString();
                return Ok(new JsonObject
                {
                    ["dicePoints"] = new JsonArray(round.Dice.Select(d => (JsonNode)d).ToArray()),
                    ["time"] = round.Time,
                    ["taiBettors"] = Bettors(1),
                    ["xiuBettors"] = Bettors(2),
                });
            };

            // Top 10 by winnings (payout less stake) over the rounds kept.
            web["leader-board/get-top-winners-taixiu-mini"] = r => Ok(new JsonArray(TaiXiuHistory
                .SelectMany(h => h.Bets.Where(b => b.Side == (h.Sum > 10 ? 1 : 2)).Select(b => (h, b)))
                .GroupBy(x => x.b.Account)
                .Select(g => new { a = g.Key, won = g.Sum(x => x.b.Accepted * (1 - TaiXiuFee)), bet = g.Sum(x => x.b.Amount), time = g.Max(x => x.h.Time) })
                .OrderByDescending(x => x.won).Take(10)
                .Select(x => (JsonNode)new JsonObject
                {
                    ["username"] = x.a.DisplayName, ["wonAmt"] = x.won, ["betAmt"] = x.bet, ["time"] = x.time, ["desc"] = "Tài Xỉu",
                }).ToArray()));

            RegisterTaiXiuChat();
            RegisterTaiXiuConfig();
        }

        void TaiXiuToAll(string cmd, Func<SfsSession, ISFSObject> make)
        {
            foreach (var s in Sessions().Where(s => s.Account != null))
            {
                s.SendExt(cmd, make(s));
            }
        }

        static SFSObject TxReply(bool ok = true, string message = "")
        {
            var o = new SFSObject();
            o.PutBool("statusMini", ok);
            o.PutUtfString("message", message);
            return o;
        }

        float TxRemain => Math.Max(0, txPhaseEnd - GameState.NowMs) / 1000f;

        // A balance change: the client's UserCash variable and the HUD's cash push (GLOBAL_MESSAGE updateCash).
        void TaiXiuCash(Account a, double change)
        {
            a.Balance += change;
            var s = SessionOf(a);
            if (s == null)
            {
                return;
            }
            SendUserVars(s);
            PushCash(s, change);
        }

        // Betting -> (balancing, result) -> next-round wait -> betting ...; paused: no new round.
        void TaiXiuNextPhase()
        {
            if (TaiXiuPhase == TxPlaying)
            {
                TaiXiuFinish();
            }
            else if (TaiXiuRunning)
            {
                TaiXiuStart();
            }
            else
            {
                txPhaseEnd = long.MaxValue;
            }
        }

        void TaiXiuStart()
        {
            TaiXiuCurrent = new TaiXiuRound { Session = ++txSession };
            TaiXiuPhase = TxPlaying;
            txPhaseEnd = GameState.NowMs + (long)(Settings.TaiXiuBetSeconds * 1000);
            TaiXiuToAll("MINI_TAI_XIU_START", s =>
            {
                var o = TxReply(true, "Bắt đầu phiên #" + TaiXiuCurrent.Session);
                o.PutInt("gameState", TxPlaying);
                o.PutUtfString("session", TaiXiuCurrent.Session.ToString());
                o.PutDouble("mucCuocMax", s.Account.Balance);
                o.PutFloat("timeRemain", TxRemain);
                return o;
            });
            TaiXiuHome();
        }

        void TaiXiuHome() => txHomeSent.Clear();

        public ISFSObject TaiXiuState(Account a)
        {
            var r = TaiXiuCurrent ?? new TaiXiuRound { Session = txSession };
            var o = TxReply(TaiXiuRunning || TaiXiuPhase == TxPlaying, TaiXiuRunning || TaiXiuPhase == TxPlaying ? "" : "Tài Xỉu đang tạm dừng, mời bạn quay lại sau!");
            o.PutInt("gameState", TaiXiuPhase);
            o.PutUtfString("session", r.Session.ToString());
            o.PutDouble("PHE", TaiXiuFee);
            o.PutFloat("timeRemain", TaiXiuRunning || TaiXiuPhase == TxPlaying ? TxRemain : 0);
            o.PutUtfString("MiniTaiXiuHistory", TaiXiuDiceJson());
            o.PutIntArray("dsMucCuoc", TaiXiuChips.Split(',').Select(c => int.Parse(c.Trim())).ToArray());
            o.PutInt("taiTotalUser", r.Bets.Where(b => b.Side == 1).Select(b => b.Account).Distinct().Count());
            o.PutInt("xiuTotalUser", r.Bets.Where(b => b.Side == 2).Select(b => b.Account).Distinct().Count());
            o.PutDouble("taiTotalCash", r.Total(1));
            o.PutDouble("xiuTotalCash", r.Total(2));
            o.PutDouble("taiBetCash", r.Own(a, 1));
            o.PutDouble("xiuBetCash", r.Own(a, 2));
            return o;
        }

        string TaiXiuDiceJson() => new JsonArray(TaiXiuHistory.Skip(Math.Max(0, TaiXiuHistory.Count - 50))
            .Select(h => (JsonNode)new JsonArray(h.Dice.Select(d => (JsonNode)d).ToArray())).ToArray()).ToJsonString();

        // A bet of the round being played; null when taken, else the refusal.
        public string TaiXiuPlace(Account a, int side, double amount)
        {
            string refusal = TaiXiuPhase != TxPlaying ? "Đã hết thời gian đặt cược, mời bạn chờ phiên sau!"
                : side != 1 && side != 2 ? "Cửa đặt cược không hợp lệ!"
                : amount < 1 || double.IsNaN(amount) ? "Mức đặt cược không hợp lệ!"
                : a.Balance < amount ? "Số Sao còn lại của bạn không đủ để thực hiện giao dịch, vui lòng nạp thêm!"
                : TaiXiuCurrent.Own(a, 3 - side) > 0 ? "Bạn chỉ được đặt một cửa trong mỗi phiên!"
                : null;
            if (refusal == null)
            {
                TaiXiuCurrent.Bets.Add(new TaiXiuBet { Account = a, Side = side, Amount = amount, Time = GameState.NowMs });
                TaiXiuCash(a, -amount);
                TaiXiuHome();
            }
            return refusal;
        }

        // Balancing: the larger side is accepted, in betting order, up to the smaller side's total; the rest is refunded.
        // Then three dice: TÀI when the sum is over 10. A winner gets the accepted stake back plus it less the fee.
        void TaiXiuFinish()
        {
            var r = TaiXiuCurrent;
            TaiXiuPhase = TxPreparing;
            txPhaseEnd = GameState.NowMs + (long)(Settings.TaiXiuResultSeconds * 1000);
            int big = r.Total(1) > r.Total(2) ? 1 : 2;
            double room = r.Total(3 - big);
            foreach (var b in r.Bets.Where(b => b.Side == big))
            {
                b.Refund = b.Amount - Math.Min(b.Amount, room);
                room -= b.Accepted;
            }
            TaiXiuToAll("MINI_TAI_XIU_CAN_CUA", s =>
            {
                var o = TxReply(true, "Cân cửa phiên #" + r.Session);
                o.PutFloat("timeRemain", TxRemain);
                o.PutInt("gameState", TxPreparing);
                return o;
            });
            foreach (var g in r.Bets.Where(b => b.Refund > 0).GroupBy(b => b.Account))
            {
                TaiXiuCash(g.Key, g.Sum(b => b.Refund));
                var o = TxReply();
                o.PutDouble("totalBet", r.Own(g.Key, big));
                o.PutInt("kieuCuoc", big);
                SessionOf(g.Key)?.SendExt("MINI_TAI_XIU_TRA_TIEN_CAN_CUA", o);
            }

            r.Dice = new[] { TaiXiuDice.Next(1, 7), TaiXiuDice.Next(1, 7), TaiXiuDice.Next(1, 7) };
            r.Time = GameState.NowMs;
            int win = r.Sum > 10 ? 1 : 2;
            var paid = new Dictionary<Account, double>();
            foreach (var b in r.Bets.Where(b => b.Side == win && b.Accepted > 0))
            {
                paid[b.Account] = paid.GetValueOrDefault(b.Account) + b.Accepted * (2 - TaiXiuFee);
                TaiXiuJar += b.Accepted * TaiXiuFee;
            }
            foreach (var (a, cash) in paid)
            {
                TaiXiuCash(a, cash);
                a.Plays++;
                a.Wins++;
                a.BiggestWin = Math.Max(a.BiggestWin, cash);
            }
            foreach (var a in r.Bets.Select(b => b.Account).Distinct().Where(a => !paid.ContainsKey(a)))
            {
                a.Plays++;
            }
            foreach (var g in r.Bets.GroupBy(b => b.Account))
            {
                double stake = g.Sum(b => b.Accepted);
                RecordGame(g.Key, "MPS_TaiXiuMini", r.Session.ToString(), win == 1 ? "TÀI" : "XỈU", paid.GetValueOrDefault(g.Key) - stake, stake, new JsonObject
                {
                    ["dicePoints"] = new JsonArray(r.Dice.Select(d => (JsonNode)d).ToArray()), ["sessionId"] = r.Session.ToString(),
                    ["initBetAmt"] = g.Sum(b => b.Amount), ["returnAmt"] = g.Sum(b => b.Refund), ["txSide"] = g.First().Side,
                });
            }
            TaiXiuHistory.Add(r);
            if (TaiXiuHistory.Count > 100)
            {
                TaiXiuHistory.RemoveAt(0);
            }
            TaiXiuToAll("MINI_TAI_XIU_KQ", s =>
            {
                var o = TxReply(true, win == 1 ? "TÀI" : "XỈU");
                o.PutFloat("delay", 0);
                o.PutFloat("timeWaiting", TxRemain);
                o.PutInt("kieuCuoc", win);
                o.PutIntArray("MiniTaiXiuDices", r.Dice);
                o.PutUtfString("MiniTaiXiuHistory", TaiXiuDiceJson());
                o.PutDouble("userCashAffect", paid.GetValueOrDefault(s.Account));
                o.PutDouble("cash", paid.GetValueOrDefault(s.Account));
                o.PutDouble("userCash", s.Account.Balance);
                return o;
            });
            // The lobby tile shows the side that won.
            TaiXiuToAll("GLOBAL_MESSAGE", s =>
            {
                var o = new SFSObject();
                o.PutUtfString("TAI_XIU", win == 1 ? "TAI" : "XIU");
                o.PutInt("SCORE", r.Sum);
                return o;
            });
            TaiXiuJarChanged();
        }

        // Chat of the Tai Xiu panel: CHAT_HISTORY joins it, CHAT_DEACTIVED leaves it, a message goes to everyone in it.
        void RegisterTaiXiuChat()
        {
            commands["CHAT_HISTORY"] = (s, p) =>
            {
                TaiXiuChatters.Add(s);
                var o = new SFSObject();
                o.PutUtfString("message_list", new JsonArray(TaiXiuChat.Select(m => m.DeepClone()).ToArray()).ToJsonString());
                o.PutUtfString("color", "[{\"type\":\"0\",\"nameColor\":\"#FFD800\",\"textColor\":\"#FFFFFF\"},{\"type\":\"1\",\"nameColor\":\"#FF3030\",\"textColor\":\"#FFFF00\"}]");
                s.SendExt("CHAT_HISTORY", o);
            };
            commands["CHAT_DEACTIVED"] = (s, p) => TaiXiuChatters.Remove(s);
            commands["CHAT_SEND_MESS"] = (s, p) =>
            {
                string text = (p.GetUtfString("message") ?? "").Trim();
                if (text == "")
                {
                    return;
                }
                TaiXiuChatters.Add(s);
                string type = Settings.TaiXiuOperators.Contains(s.Account.Username) ? "1" : "0", time = DateTime.Now.ToString("HH:mm");
                TaiXiuChat.Add(new JsonObject { ["Sender"] = s.Account.DisplayName, ["Time"] = time, ["SenderType"] = type, ["Content"] = text });
                if (TaiXiuChat.Count > 30)
                {
                    TaiXiuChat.RemoveAt(0);
                }
                foreach (var c in TaiXiuChatters.Where(c => Sessions().Contains(c) && c.Account != null))
                {
                    var o = new SFSObject();
                    o.PutUtfString("userName", s.Account.DisplayName);
                    o.PutUtfString("message", text);
                    o.PutUtfString("date_time", time);
                    o.PutUtfString("userType", type);
                    c.SendExt("CHAT_SEND_MESS", o);
                }
            };
        }

        // The operator panel (King7TaiXiuController): ROOM_TAIXIU_CONFIG {action, roomCode, ...}, for the accounts
        // Settings.TaiXiuOperators names. Loading the config joins the Tai Xiu room, whose variable jarAmt follows the jar.
        void RegisterTaiXiuConfig()
        {
            commands["ROOM_TAIXIU_CONFIG"] = (s, p) =>
            {
                string action = p.GetUtfString("action");
                var o = new SFSObject();
                o.PutUtfString("action", action);
                string refusal = !Settings.TaiXiuOperators.Contains(s.Account.Username) ? "Bạn không có quyền quản trị phòng Tài Xỉu!"
                    : p.GetUtfString("roomCode") != TaiXiuRoomCode ? "Phòng " + p.GetUtfString("roomCode") + " không tồn tại!"
                    : TaiXiuConfig(s, action, p, o);
                o.PutBool("status", refusal == null);
                if (refusal != null)
                {
                    o.PutUtfString("message", refusal);
                }
                s.SendExt("ROOM_TAIXIU_CONFIG", o);
            };
        }

        string TaiXiuConfig(SfsSession s, string action, ISFSObject p, SFSObject o)
        {
            switch (action)
            {
                case "LoadRoomConfig":
                    o.PutUtfString("cash", TaiXiuChips);
                    o.PutInt("betTime", (int)Settings.TaiXiuBetSeconds);
                    o.PutInt("resultTime", (int)Settings.TaiXiuResultSeconds);
                    o.PutInt("state", TaiXiuRunning ? 1 : 0);
                    if (txRoom.Add(s))
                    {
                        var b = new SFSObject();
                        b.PutSFSObject("room", TaiXiuRoom());
                        s.Send("roomJoin", b);
                    }
                    return null;
                case "ChangeState":
                    TaiXiuRunning = p.GetInt("state") != 0;
                    if (TaiXiuRunning && TaiXiuPhase != TxPlaying && txPhaseEnd == long.MaxValue)
                    {
                        txPhaseEnd = 0;
                    }
                    o.PutInt("state", TaiXiuRunning ? 1 : 0);
                    return null;
                case "UpdateConfig":
                    var chips = (p.GetUtfString("cash") ?? "").Split(',').Select(c => int.TryParse(c.Trim(), out int v) && v > 0 ? v : 0).ToArray();
                    if (chips.Contains(0) || p.GetInt("betTime") < 1 || p.GetInt("resultTime") < 1)
                    {
                        return "Cấu hình không hợp lệ!";
                    }
                    if (chips.Length < 6)
                    {
                        return "Danh sách mức cược phải có ít nhất 6 mức!";
                    }
                    TaiXiuChips = string.Join(",", chips);
                    Settings.TaiXiuBetSeconds = p.GetInt("betTime");
                    Settings.TaiXiuResultSeconds = p.GetInt("resultTime");
                    return null;
                case "MessageIngame":
                    string text = (p.GetUtfString("message") ?? "").Trim();
                    if (text == "")
                    {
                        return "Nội dung thông báo không được trống!";
                    }
                    TaiXiuToAll("GLOBAL_MESSAGE", _ =>
                    {
                        var m = new SFSObject();
                        m.PutUtfString("globalMsgType", "message");
                        m.PutUtfString("message", text);
                        m.PutBool("DROP_DOWN", true);
                        return m;
                    });
                    return null;
                case "JarInfo":
                    o.PutDouble("jarAmt", TaiXiuJar);
                    return null;
                case "JarDelivery":
                    var to = State.ById(p.GetUtfString("toUserId")?.Trim());
                    if (to == null)
                    {
                        return "Không tìm thấy người chơi có ID " + p.GetUtfString("toUserId") + "!";
                    }
                    if (TaiXiuJar <= 0)
                    {
                        return "Hũ chưa có tiền để trao!";
                    }
                    TaiXiuCash(to, TaiXiuJar);
                    TaiXiuJar = 0;
                    TaiXiuJarChanged();
                    return null;
                default:
                    return "Thao tác " + action + " không được hỗ trợ!";
            }
        }

        ISFSObject TaiXiuRoom()
        {
            var vars = new SFSObject();
            vars.PutUtfString("roomname", TaiXiuRoomCode);
            vars.PutDouble("jarAmt", TaiXiuJar);
            var room = new SFSObject();
            room.PutInt("id", TaiXiuRoomId);
            room.PutUtfString("name", "TaiXiu");
            room.PutUtfString("group", "taixiu");
            room.PutBool("isGame", true);
            room.PutSFSObject("vars", vars);
            return room;
        }

        void TaiXiuJarChanged()
        {
            foreach (var s in txRoom.Where(s => Sessions().Contains(s)))
            {
                var b = new SFSObject();
                b.PutInt("room", TaiXiuRoomId);
                b.PutSFSObject("vars", TaiXiuRoom().GetSFSObject("vars"));
                s.Send("roomvarsUpdate", b);
            }
        }
    }
}
