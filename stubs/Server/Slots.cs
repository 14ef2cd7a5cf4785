// Plain stand-in for the game's SmartFox server: the slot table (zone "Slot"), the Trứng Phát Lộc mini slot,
// the lucky wheel (VQMM), the prize wheel (QuaySo), the gold jackpot and the room invitation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public partial class GameServer
    {
        // The slot table's zone (StaticData.SELECTED_GAME); the zone login accepts it beside Settings.Zone.
        public const string SlotZone = "Slot";
        // Slot symbols 0-7: 1 = gold miner, 6 = scatter (the client's rules); 15 cells, 3 rows of 5.
        public const int SlotSymbols = 8, Miner = 1, Scatter = 6, MiniSymbols = 6;
        public static readonly double[] SlotBets = { 100, 1000, 10000 };
        // Pay per line, times the line's bet, by symbol and run length 3, 4, 5 (three and four gold miners give bonus turns instead).
        static readonly double[,] SlotPays = { { 2, 5, 20 }, { 0, 0, 50 }, { 3, 8, 30 }, { 4, 10, 40 }, { 5, 15, 60 }, { 8, 25, 100 }, { 0, 0, 0 }, { 10, 50, 200 } };
        // Mini slot: three of a kind on the middle row, times the bet.
        static readonly double[] MiniPays = { 2, 3, 5, 10, 20, 50 };
        // Lucky wheel slots 1-12 (RoulleteGamecontrol.SetCard): stars won; slot 12 gives a spin back.
        static readonly double[] WheelPrizes = { 0, 100000, 1000, 20000, 0, 150, 100, 300, 0, 10000, 2000, 200, 0 };

        // Results dealt before random ones (tests): a slot grid (15), a mini slot grid (9), wheel slots, prize ids.
        public readonly Queue<int[]> StackedReels = new Queue<int[]>();
        public readonly Queue<int> StackedWheel = new Queue<int>();
        public readonly Queue<string> StackedAwards = new Queue<string>();
        // Prize icons the web API has no file for (tests): answered 404.
        public readonly HashSet<string> MissingIcons = new HashSet<string>();
        readonly Random luck = new Random();

        public class SlotPlayer
        {
            public int FreeSpins, MinerTurns, RollFreeK = 1, RollFreeS;
            public double LastWin, Siling;
            public bool InJackpot;
        }
        public readonly Dictionary<string, SlotPlayer> SlotPlayers = new Dictionary<string, SlotPlayer>();
        public SlotPlayer PlayerOf(Account a) => SlotPlayers.TryGetValue(a.UserId, out var p) ? p : SlotPlayers[a.UserId] = new SlotPlayer();

        public double JackpotTotal;
        public readonly List<ISFSObject> JackpotHistory = new List<ISFSObject>();
        public readonly List<(string name, string text)> RecentAwards = new List<(string, string)>();
        // Rooms an invitation named: id -> password.
        public readonly Dictionary<int, string> InviteRooms = new Dictionary<int, string>();
        public readonly List<(string user, int room)> RoomJoins = new List<(string, int)>();

        int[] Deal(int cells, int symbols) => StackedReels.Count > 0 ? StackedReels.Dequeue() : Enumerable.Range(0, cells).Select(_ => luck.Next(symbols)).ToArray();

        static ISFSObject Refuse(string message, string statusKey = "status")
        {
            var r = new SFSObject();
            r.PutBool(statusKey, false);
            r.PutUtfString("message", message);
            return r;
        }

        // A balance change: the UserCash variable and the HUD's cash push.
        void Cash(SfsSession s, double change)
        {
            s.Account.Balance += change;
            SendUserVars(s);
            PushCash(s, change);
        }

        void Broadcast(string cmd, ISFSObject p)
        {
            foreach (var s in Sessions().Where(x => x.Account != null))
            {
                s.SendExt(cmd, p);
            }
        }

        void RegisterSlots()
        {
            kinds["join"] = (s, b) =>
            {
                var room = new SFSObject();
                room.PutInt("id", b.ContainsKey("room") && b.GetData("room").Data is int id ? id : 1);
                room.PutUtfString("name", b.GetData("room")?.Data?.ToString() ?? "Lobby");
                var r = new SFSObject();
                r.PutSFSObject("room", room);
                s.Send("roomJoin", r);
            };

            commands["PLAYER_SPIN"] = (s, p) =>
            {
                double before = s.Account.Balance;
                s.SendExt("PLAYER_SPIN", Spin(s.Account, p));
                SendUserVars(s);
                PushCash(s, s.Account.Balance - before);
            };

            commands["PLAY_GOLD_MINER"] = (s, p) =>
            {
                var pl = PlayerOf(s.Account);
                int turns = Math.Min(p.GetInt("Count_Miner"), pl.MinerTurns);
                double bet = p.GetDouble("Bet_Price"), cash = 0;
                for (int i = 0; i < turns; i++)
                {
                    cash += bet * (1 + luck.Next(10));
                }
                pl.MinerTurns = 0;
                Cash(s, cash);
                RecordGame(s.Account, "MPS_Slot", bet.ToString(), "Đào vàng", cash, 0, new JsonObject { ["bet"] = 0, ["betLines"] = 0, ["gameType"] = "MPS_SLOT_DIAMOND" });
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutDouble("Miner_Cash", cash);
                // The client adds this spin's win and the miner's cash to it itself.
                r.PutDouble("User_Cash", s.Account.Balance - pl.LastWin - cash);
                s.SendExt("PLAY_GOLD_MINER", r);
            };

            // Only the slot table asks (Util.JoinRoom); the lobby would take this reply as an order to join.
            commands["USER_JOIN_ROOM"] = (s, p) =>
            {
                if (p.GetUtfString("zonename") != SlotZone)
                {
                    return;
                }
                int room = p.GetInt("roomid");
                string pass = p.ContainsKey("password") ? p.GetUtfString("password") : "";
                if (!InviteRooms.TryGetValue(room, out var want) || (want ?? "") != pass)
                {
                    s.SendExt("USER_JOIN_ROOM", Refuse("Phòng không tồn tại hoặc sai mật khẩu."));
                    return;
                }
                RoomJoins.Add((s.Account.UserId, room));
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutInt("roomID", room);
                s.SendExt("USER_JOIN_ROOM", r);
            };

            commands["MINI_SLOT_QUAY"] = (s, p) =>
            {
                double bet = p.GetDouble("mucCuoc");
                if (!SlotBets.Contains(bet))
                {
                    s.SendExt("MINI_SLOT_KQ", Refuse("Mức cược không hợp lệ.", "statusMini"));
                    return;
                }
                if (s.Account.Balance < bet)
                {
                    s.SendExt("MINI_SLOT_KQ", Refuse("Bạn không đủ xu để quay.", "statusMini"));
                    return;
                }
                int[] grid = Deal(9, MiniSymbols);
                double win = grid[3] == grid[4] && grid[4] == grid[5] ? bet * MiniPays[grid[4]] : 0;
                var r = new SFSObject();
                r.PutBool("statusMini", true);
                r.PutIntArray("Result", grid);
                r.PutDouble("cash", win);
                s.SendExt("MINI_SLOT_KQ", r);
                Cash(s, win - bet);
                RecordGame(s.Account, "MPS_SlotMini3x3", bet.ToString(), win > 0 ? "Thắng" : "Thua", win - bet, bet, new JsonObject { ["bet"] = bet, ["betLines"] = 1 });
            };

            commands["VQMM_QUAY"] = (s, p) =>
            {
                var a = s.Account;
                if (a.Spins <= 0)
                {
                    s.SendExt("VQMM_KQ", Refuse("Bạn đã hết lượt quay."));
                    return;
                }
                int slot = StackedWheel.Count > 0 ? StackedWheel.Dequeue() : 1 + luck.Next(12);
                a.Spins += slot == 12 ? 0 : -1;
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutInt("kqVQMM", slot);
                r.PutInt("soLuotQuay", a.Spins);
                s.SendExt("VQMM_KQ", r);
                Cash(s, WheelPrizes[slot]);
                RecordGame(a, "MPS_VQMM", "VQMM", "Ô " + slot, WheelPrizes[slot], 0);
            };

            commands["QUAY_SO_CONFIG"] = (s, p) =>
            {
                SendQuaySoVars(s);
                var r = new SFSObject();
                r.PutBool("status", true);
                var configs = new SFSArray();
                foreach (var (code, fee) in new[] { ("RUB", 1000.0), ("KMS", 100.0) })
                {
                    var c = new SFSObject();
                    c.PutUtfString("currencyCode", code);
                    c.PutDouble("quaySo1LanCash", fee);
                    c.PutDouble("quaySo10LanCash", fee * 9);
                    var awards = new SFSArray();
                    for (int i = 0; i < 16; i++)
                    {
                        var (title, _, level) = QuaySoAward(code, i);
                        var o = new SFSObject();
                        o.PutUtfString("quaySoItemID", code + i);
                        o.PutUtfString("quaySoItemTitle", title);
                        o.PutInt("quaySoItemILevel", level);
                        o.PutUtfString("quaySoItemIcon", ApiUrl + "quayso/icon?id=" + code + i + ".png");
                        awards.AddSFSObject(o);
                    }
                    c.PutSFSArray("quaySoAwardList", awards);
                    configs.AddSFSObject(c);
                }
                r.PutSFSArray("quaySoConfigList", configs);
                var recent = new SFSArray();
                foreach (var (name, text) in RecentAwards)
                {
                    recent.AddSFSObject(Recent(name, text));
                }
                r.PutSFSArray("quaySoRecentAwardList", recent);
                s.SendExt("QUAY_SO_CONFIG", r);
            };

            commands["QUAY_SO_ROLL"] = (s, p) =>
            {
                var a = s.Account;
                var pl = PlayerOf(a);
                string code = p.GetUtfString("currencyCode") == "RUB" ? "RUB" : "KMS";
                int n = p.GetInt("quaySoType") == 1 ? 10 : 1;
                double fee = code == "RUB" ? 1000 : 100;
                int free = code == "RUB" ? pl.RollFreeK : pl.RollFreeS;
                double cost = n == 1 ? (free > 0 ? 0 : fee) : (free > 0 ? fee * (10 - free) : fee * 9);
                double balance = code == "RUB" ? a.Balance : pl.Siling;
                if (balance < cost)
                {
                    s.SendExt("QUAY_SO_ROLL", Refuse("Không đủ coin để quay!!!"));
                    return;
                }
                int used = Math.Min(free, n);
                var ids = new string[n];
                double won = 0;
                for (int i = 0; i < n; i++)
                {
                    int k = StackedAwards.Count > 0 ? int.Parse(StackedAwards.Dequeue().Substring(3)) : luck.Next(16);
                    var (title, value, level) = QuaySoAward(code, k);
                    ids[i] = code + k;
                    won += value;
                    if (level == 0)
                    {
                        RecentAwards.Insert(0, (a.DisplayName, title));
                        Broadcast("QUAY_SO_RECENT_AWARD", Recent(a.DisplayName, title));
                    }
                }
                if (code == "RUB")
                {
                    pl.RollFreeK -= used;
                    a.Balance += won - cost;
                    PushCash(s, won - cost);
                    RecordGame(a, "MPS_QuaySo", code, n + " lượt", won - cost, cost);
                }
                else
                {
                    pl.RollFreeS -= used;
                    pl.Siling += won - cost;
                }
                SendQuaySoVars(s);
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutUtfString("message", "");
                r.PutUtfStringArray("quaySoResultList", ids);
                s.SendExt("QUAY_SO_ROLL", r);
            };
            web["quayso/icon"] = r => MissingIcons.Contains(r.Q("id")) ? Fail("Không tìm thấy " + r.Q("id"), 404, "NotFound") : Ok(r.Q("id"));
            web["bundles/minislot"] = r => Ok("minislot");

            commands["JACK_POT_INFO"] = (s, p) =>
            {
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutUtfString("currencyCode", "RUB");
                r.PutUtfString("title", "Mỗi lượt tham gia góp " + Settings.JackpotFee.ToString("N0") + " xu vào Hũ vàng. Khi đủ "
                    + Settings.JackpotPlayers + " người, hệ thống chọn ngẫu nhiên một người nhận toàn bộ Hũ.");
                r.PutDouble("totalCash", JackpotTotal);
                r.PutBool("isJoined", PlayerOf(s.Account).InJackpot);
                var list = new SFSArray();
                JackpotHistory.ForEach(list.AddSFSObject);
                r.PutSFSArray("historyList", list);
                s.SendExt("JACK_POT_INFO", r);
            };

            commands["JACK_POT_JOIN"] = (s, p) =>
            {
                var a = s.Account;
                var pl = PlayerOf(a);
                if (pl.InJackpot || a.Balance < Settings.JackpotFee)
                {
                    s.SendExt("JACK_POT_JOIN", Refuse(pl.InJackpot ? "Bạn đã tham gia Hũ vàng rồi." : "Bạn không đủ xu để tham gia."));
                    return;
                }
                Cash(s, -Settings.JackpotFee);
                JackpotTotal += Settings.JackpotFee;
                pl.InJackpot = true;
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutUtfString("userName", a.UserId);
                r.PutUtfString("message", "Bạn đã tham gia Hũ vàng thành công!");
                r.PutDouble("totalCash", JackpotTotal);
                Broadcast("JACK_POT_JOIN", r);
                var joined = State.Accounts.Values.Where(x => PlayerOf(x).InJackpot).ToList();
                if (joined.Count >= Settings.JackpotPlayers)
                {
                    AwardJackpot(joined[luck.Next(joined.Count)]);
                }
            };
        }

        // The pot goes to the winner; every player is told, and may join again.
        public void AwardJackpot(Account w)
        {
            double pot = JackpotTotal;
            var r = new SFSObject();
            r.PutBool("status", true);
            r.PutUtfString("userAvatar", w.AvatarUri);
            r.PutUtfString("displayName", w.DisplayName);
            r.PutUtfString("date_time", DateTime.Now.ToString("dd/MM/yyyy HH:mm"));
            r.PutDouble("cash", JackpotTotal);
            r.PutUtfString("userName", w.UserId);
            r.PutUtfString("message", w.DisplayName + " đã trúng Hũ vàng " + JackpotTotal.ToString("N0") + " xu!");
            JackpotHistory.Insert(0, r);
            JackpotTotal = 0;
            foreach (var (id, pl) in SlotPlayers.Where(x => x.Value.InJackpot))
            {
                pl.InJackpot = false;
                var a = State.ById(id);
                RecordGame(a, "MPS_HuVang", "HuVang", a == w ? "Trúng Hũ vàng" : "Không trúng", (a == w ? pot : 0) - Settings.JackpotFee, Settings.JackpotFee, null, a == w);
            }
            Broadcast("JACK_POT_AWARD", r);
            var ws = SessionOf(w);
            if (ws != null)
            {
                Cash(ws, pot);
            }
            else
            {
                w.Balance += pot;
            }
        }

        // One slot spin: the stake of every chosen line (none on a free spin), the grid, and each line paid left to right.
        ISFSObject Spin(Account a, ISFSObject p)
        {
            var pl = PlayerOf(a);
            double bet = p.GetDouble("Bet_Price");
            int[] lines = (p.GetIntArray("Lines") ?? new int[0]).Where(l => l >= 0 && l < 20).Distinct().ToArray();
            bool free = p.GetBool("Free_Spin") && pl.FreeSpins > 0;
            string refuse = !SlotBets.Contains(bet) ? "Mức cược không hợp lệ." : lines.Length == 0 ? "Bạn chưa chọn dòng cược."
                : !free && a.Balance < bet * lines.Length ? "Bạn không đủ xu để quay." : null;
            if (refuse != null)
            {
                var no = Refuse(refuse);
                no.PutDouble("Win_Cash", 0);
                no.PutUtfString("Lines_Result", "[]");
                return no;
            }
            if (free)
            {
                pl.FreeSpins--;
            }
            else
            {
                a.Balance -= bet * lines.Length;
            }
            int[] grid = Deal(15, SlotSymbols);
            var won = new JsonArray();
            double win = 0;
            int jackpots = 0;
            pl.MinerTurns = 0;
            foreach (int l in lines)
            {
                int[] cells = LineCells[l];
                int sym = grid[cells[0]], n = 1;
                while (n < 5 && grid[cells[n]] == sym)
                {
                    n++;
                }
                if (n < 3)
                {
                    continue;
                }
                double rate = SlotPays[sym, n - 3];
                win += bet * rate;
                won.Add(new JsonObject { ["lineId"] = l, ["winType"] = sym, ["winRate"] = (int)rate, ["countWinType"] = n });
                if (sym == Scatter)
                {
                    pl.FreeSpins += n == 5 ? 15 : n == 4 ? 5 : 1;
                }
                else if (sym == Miner)
                {
                    pl.MinerTurns += n == 4 ? 5 : n == 3 ? 1 : 0;
                    jackpots += n == 5 ? 1 : 0;
                }
            }
            // Five gold miners multiply the whole win by 8000: the balance takes the product, Win_Cash is sent
            // before it, as the client multiplies it itself.
            pl.LastWin = win * Math.Pow(8000, jackpots);
            a.Balance += pl.LastWin;
            var r = new SFSObject();
            r.PutBool("status", true);
            r.PutDouble("Win_Cash", win);
            r.PutUtfString("Lines_Result", won.ToJsonString());
            r.PutIntArray("Result", grid);
            double stake = free ? 0 : bet * lines.Length;
            RecordGame(a, "MPS_Slot", bet.ToString(), won.Count + " dòng thắng", pl.LastWin - stake, stake,
                new JsonObject { ["bet"] = stake, ["betLines"] = lines.Length, ["gameType"] = "MPS_SLOT_DIAMOND" }, jackpots > 0);
            return r;
        }

        // Constant.LineMaker: the five cells of each payline.
        public static readonly int[][] LineCells =
        {
            new[] { 5, 6, 7, 8, 9 }, new[] { 0, 1, 2, 3, 4 }, new[] { 10, 11, 12, 13, 14 }, new[] { 5, 6, 2, 8, 9 },
            new[] { 5, 6, 12, 8, 9 }, new[] { 0, 1, 7, 3, 4 }, new[] { 10, 11, 7, 13, 14 }, new[] { 0, 11, 2, 13, 4 },
            new[] { 10, 1, 12, 3, 14 }, new[] { 5, 1, 12, 3, 9 }, new[] { 10, 6, 2, 8, 14 }, new[] { 0, 6, 12, 8, 4 },
            new[] { 5, 11, 7, 3, 9 }, new[] { 5, 1, 7, 13, 9 }, new[] { 10, 6, 7, 8, 14 }, new[] { 0, 6, 7, 8, 4 },
            new[] { 5, 11, 12, 13, 9 }, new[] { 5, 1, 2, 3, 9 }, new[] { 10, 11, 7, 3, 4 }, new[] { 0, 1, 7, 13, 14 },
        };

        // Prize k of the 16-cell wheel: every 4th cell wins nothing, cell 15 is the major prize (level 0).
        static (string title, double value, int level) QuaySoAward(string code, int k)
        {
            double fee = code == "RUB" ? 1000 : 100;
            double value = k == 15 ? fee * 100 : k % 4 == 3 ? 0 : fee * (k % 4 + 1) * (k / 4 + 1) / 2;
            string coin = code == "RUB" ? " Krao" : " Siling";
            return (value == 0 ? "Chúc may mắn" : value.ToString("N0") + coin, value, k == 15 ? 0 : 1);
        }

        static ISFSObject Recent(string name, string text)
        {
            var o = new SFSObject();
            o.PutUtfString("quaySoRecentName", name);
            o.PutUtfString("quaySoRecentText", text);
            return o;
        }

        // The prize wheel reads both coins' balances and free rolls from the user's variables.
        void SendQuaySoVars(SfsSession s)
        {
            var pl = PlayerOf(s.Account);
            var v = UserVars(s.Account);
            v.PutDouble("UserCash_S", pl.Siling);
            v.PutInt("RollFreeK", pl.RollFreeK);
            v.PutInt("RollFreeS", pl.RollFreeS);
            var b = new SFSObject();
            b.PutInt("user", s.Id);
            b.PutSFSObject("vars", v);
            s.Send("uservarsUpdate", b);
        }

        // Another player's invitation to a room of the same zone (UserFriends posts these as "GameJoinInvite").
        public void SendInvitation(Account to, string msg, int roomId, string password, string zone = SlotZone)
        {
            InviteRooms[roomId] = password;
            var prm = new SFSObject();
            prm.PutUtfString("msg", msg);
            prm.PutUtfString("zone_name", zone);
            prm.PutInt("roomID", roomId);
            prm.PutUtfString("password", password);
            var inviter = new SFSObject();
            inviter.PutInt("id", 0);
            inviter.PutUtfString("name", "system");
            var b = new SFSObject();
            b.PutInt("id", roomId);
            b.PutSFSObject("inviter", inviter);
            b.PutInt("time", 30);
            b.PutSFSObject("params", prm);
            SessionOf(to)?.Send("invitation", b);
        }
    }
}
