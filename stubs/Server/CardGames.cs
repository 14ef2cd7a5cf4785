// Plain stand-in for the game's web API and SmartFox server: the card mini games (Mini Poker, Mini 3 Cây, Cao Thấp),
// their jackpots per stake, top winners, and the mini-game bundles the HUD downloads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    // One Cao Thấp round: the stake, the winnings so far, the cards opened (the last is the current one), the end time.
    public class CaoThapRound
    {
        public double Stake, Earn;
        public List<int> Opened = new List<int>();
        public long Deadline;
        public int Current => Opened[Opened.Count - 1];
        public int Rank => Current / 4;   // 2..14, 14 = ace
    }

    public partial class GameServer
    {
        public static readonly string[] MiniBundles = { "minipoker", "mini3cay", "minicaothap" };
        public static readonly int[] MiniStakes = { 100, 1000, 10000 };
        public static readonly double[] CaoThapStakes = { 1000, 10000, 50000, 100000, 500000 };
        // Jackpot per game and stake ("poker_100"): seeded at 1000 stakes, each bet adds 2% of its stake.
        public readonly Dictionary<string, double> Jackpots = new Dictionary<string, double>();
        // Winning hands per game ("poker", "3Cay"): {username, betAmt, wonAmt, desc, time}.
        public readonly Dictionary<string, List<JsonObject>> Winners = new Dictionary<string, List<JsonObject>>();
        public readonly Dictionary<string, CaoThapRound> CaoThapRounds = new Dictionary<string, CaoThapRound>();
        // Card ids dealt before random ones (a stacked deck, for tests).
        public readonly Queue<int> StackedCards = new Queue<int>();
        readonly Random cards = new Random();

        static readonly string[] PokerNames = { "Trượt", "Đôi J trở lên", "Hai đôi", "Sám cô", "Sảnh", "Thùng", "Cù lũ", "Tứ quý", "Thùng phá sảnh", "Nổ hũ" };
        static readonly double[] PokerPays = { 0, 2.5, 5, 8, 13, 20, 50, 150, 1000, 0 };

        void RegisterCardGames()
        {
            foreach (string b in MiniBundles)
            {
                web["bundles/" + b] = r => Ok(b);
            }
            web["leader-board/get-top-winners-poker-mini"] = r => Ok(TopWinners("poker"));
            web["leader-board/get-top-winners-bacay-mini"] = r => Ok(TopWinners("3Cay"));

            commands["MINI_POKER_GET_STATE"] = (s, p) => MiniState(s, p, "poker", "MINI_POKER_GET_STATE");
            commands["MINI_BA_CAY_GET_STATE"] = (s, p) => MiniState(s, p, "3Cay", "MINI_BA_CAY_GET_STATE");
            commands["MINI_POKER_QUAY"] = (s, p) => MiniSpin(s, p, "poker", "MINI_POKER_KQ", "MiniPokerCards", 5, "txtHuMiniPoker_");
            commands["MINI_BA_CAY_QUAY"] = (s, p) => MiniSpin(s, p, "3Cay", "MINI_BA_CAY_KQ", "Mini3CayCards", 3, "txtHuMini3Cay_");
            commands["MINI_CAOTHAP_GET_STATE"] = (s, p) => CaoThap(s, p, null);
            commands["MINI_CAOTHAP_START"] = (s, p) => CaoThap(s, p, CaoThapStart);
            commands["MINI_CAOTHAP_OPEN"] = (s, p) => CaoThap(s, p, CaoThapOpen);
            commands["MINI_CAOTHAP_STOP"] = (s, p) => CaoThap(s, p, CaoThapStop);
        }

        JsonArray TopWinners(string game) =>
            new JsonArray((Winners.TryGetValue(game, out var l) ? l : new List<JsonObject>())
                .OrderByDescending(w => (double)w["wonAmt"]).Take(20).Select(w => (JsonNode)w.DeepClone()).ToArray());

        public double Jackpot(string game, double stake)
        {
            string key = game + "_" + stake;
            return Jackpots.TryGetValue(key, out var v) ? v : Jackpots[key] = stake * 1000;
        }

        void AddJackpot(string game, double stake, double amount) => Jackpots[game + "_" + stake] = Jackpot(game, stake) + amount;

        // n different cards from the deck: stacked ones first, then at random.
        List<int> Deal(int n, IEnumerable<int> deck)
        {
            var left = deck.ToList();
            var hand = new List<int>();
            while (hand.Count < n && left.Count > 0)
            {
                int c = StackedCards.Count > 0 ? StackedCards.Dequeue() : left[cards.Next(left.Count)];
                left.Remove(c);
                hand.Add(c);
            }
            return hand;
        }

        // The balance push the client's ConnectionManager applies (GLOBAL_MESSAGE updateCash).
        static void PushCash(SfsSession s, double affect)
        {
            var p = new SFSObject();
            p.PutUtfString("globalMsgType", "updateCash");
            p.PutDouble("userCashAffect", affect);
            s.SendExt("GLOBAL_MESSAGE", p);
        }

        // The jackpot push: every open label tagged TAG counts up to jackpotBanker (miniGame: no balance change).
        public void PushJackpot(string game, string tagPrefix, double stake)
        {
            var p = new SFSObject();
            p.PutUtfString("globalMsgType", "updateCash");
            p.PutDouble("userCashAffect", 0);
            p.PutUtfString("miniGame", game);
            p.PutUtfString("TAG", tagPrefix + stake);
            p.PutDouble("jackpotBanker", Jackpot(game, stake));
            foreach (var s in Sessions().Where(x => x.Account != null))
            {
                s.SendExt("GLOBAL_MESSAGE", p);
            }
        }

        static double Stake(ISFSObject p) => p.ContainsKey("mucCuoc") ? p.GetDouble("mucCuoc") : 0;

        static SFSObject MiniReply(bool ok, string message)
        {
            var r = new SFSObject();
            r.PutBool("statusMini", ok);
            r.PutBool("status", ok);
            r.PutUtfString("message", message);
            return r;
        }

        // ---- Mini Poker and Mini 3 Cây ----

        void MiniState(SfsSession s, ISFSObject p, string game, string cmd)
        {
            double stake = Stake(p);
            var r = MiniReply(stake > 0, stake > 0 ? "" : "Mức cược không hợp lệ!");
            r.PutIntArray("dsMucCuoc", MiniStakes);
            r.PutDouble("mucCuoc", stake);
            r.PutDouble("jackpotBanker", stake > 0 ? Jackpot(game, stake) : 0);
            s.SendExt(cmd, r);
        }

        void MiniSpin(SfsSession s, ISFSObject p, string game, string cmd, string cardsKey, int n, string tagPrefix)
        {
            double stake = Stake(p);
            var a = s.Account;
            string refusal = stake <= 0 ? "Mức cược không hợp lệ!" : a.Balance < stake ? "Số dư của bạn không đủ để đặt cược!" : null;
            if (refusal != null)
            {
                var no = MiniReply(false, refusal);
                no.PutDouble("jackpotBanker", stake > 0 ? Jackpot(game, stake) : 0);
                s.SendExt(cmd, no);
                return;
            }
            a.Balance -= stake;
            AddJackpot(game, stake, stake * 0.02);
            var hand = Deal(n, Enumerable.Range(0, 52));
            var (score, pays, name) = n == 5 ? PokerHand(hand) : BaCayHand(hand);
            double win = pays < 0 ? Jackpot(game, stake) : stake * pays;
            if (pays < 0)
            {
                Jackpots[game + "_" + stake] = stake * 1000;
            }
            a.Balance += win;
            a.Plays++;
            if (win > 0)
            {
                a.Wins++;
                a.BiggestWin = Math.Max(a.BiggestWin, win);
                if (!Winners.TryGetValue(game, out var list))
                {
                    Winners[game] = list = new List<JsonObject>();
                }
                list.Add(new JsonObject { ["username"] = a.DisplayName, ["betAmt"] = stake, ["wonAmt"] = win, ["desc"] = name, ["time"] = GameState.NowMs });
            }
            RecordGame(a, n == 5 ? "MPS_PokerMini" : "MPS_BaCayMini", stake.ToString(), name, win - stake, stake,
                new JsonObject { ["bet"] = stake, ["cards"] = new JsonArray(hand.Select(c => (JsonNode)c).ToArray()) }, pays < 0);
            var r = MiniReply(true, name);
            r.PutIntArray(cardsKey, hand.ToArray());
            r.PutInt("Mini3CayScore", score);
            r.PutDouble("mucCuoc", stake);
            r.PutDouble("cash", win);
            r.PutDouble("userCash", a.Balance);
            r.PutDouble("jackpotBanker", Jackpot(game, stake));
            s.SendExt(cmd, r);
            PushCash(s, win - stake);
            PushJackpot(game, tagPrefix, stake);
        }

        // Ids: suit = id % 4, rank = id / 4 (0 ace .. 12 king). Score = index in PokerNames; pays x stake, -1 = the jackpot.
        public static (int score, double pays, string name) PokerHand(IList<int> hand)
        {
            var v = hand.Select(c => c / 4 == 0 ? 14 : c / 4 + 1).OrderBy(x => x).ToArray();
            bool flush = hand.All(c => c % 4 == hand[0] % 4);
            bool distinct = v.Distinct().Count() == 5;
            bool straight = distinct && (v[4] - v[0] == 4 || v.SequenceEqual(new[] { 2, 3, 4, 5, 14 }));
            var groups = v.GroupBy(x => x).OrderByDescending(g => g.Count()).ToArray();
            int top = groups[0].Count();
            int score = straight && flush ? (v[0] == 10 ? 9 : 8)
                : top == 4 ? 7
                : top == 3 && groups[1].Count() == 2 ? 6
                : flush ? 5
                : straight ? 4
                : top == 3 ? 3
                : top == 2 && groups[1].Count() == 2 ? 2
                : top == 2 && groups[0].Key >= 11 ? 1
                : 0;
            return (score, score == 9 ? -1 : PokerPays[score], PokerNames[score]);
        }

        // Ba Cây: points A = 1, 2..9 face value, 10/J/Q/K = 0, summed mod 10. Three of a rank (sáp) wins the jackpot,
        // three J/Q/K (ba tây) pays 20, 9 points 3, 8 points 2. Score: the points, 10 for ba tây.
        public static (int score, double pays, string name) BaCayHand(IList<int> hand)
        {
            var r = hand.Select(c => c / 4).ToArray();
            int points = r.Sum(x => x < 9 ? x + 1 : 0) % 10;
            if (r.Distinct().Count() == 1)
            {
                return (points, -1, "Sáp - Nổ hũ");
            }
            if (r.All(x => x >= 10))
            {
                return (10, 20, "Ba tây");
            }
            return (points, points == 9 ? 3 : points == 8 ? 2 : 0, points + " nút");
        }

        // ---- Cao Thấp: ids rank * 4 + suit, rank 2..14 (14 = ace), so 8..59 ----

        // Handles one command; each is answered with the state under the name the client handles (MINI_CAOTHAP_GET_STATE).
        void CaoThap(SfsSession s, ISFSObject p, Func<SfsSession, ISFSObject, CaoThapRound, string> action)
        {
            var a = s.Account;
            CaoThapRounds.TryGetValue(a.UserId, out var round);
            if (round != null && GameState.NowMs >= round.Deadline)
            {
                // Time is up: the winnings so far are taken, and the request is answered with the ended round.
                lastCaoThapMessage = "Hết giờ, bạn nhận được " + round.Earn.ToString("N0") + " Xu";
                EndCaoThap(s, round, round.Earn);
                action = null;
            }
            string refusal = action?.Invoke(s, p, round);
            if (refusal != null)
            {
                s.SendExt("MINI_CAOTHAP_GET_STATE", MiniReply(false, refusal));
                return;
            }
            CaoThapRounds.TryGetValue(a.UserId, out var now);
            double stake = now?.Stake ?? Stake(p);
            var r = MiniReply(true, lastCaoThapMessage ?? "");
            r.PutDoubleArray("dsMucCuoc", CaoThapStakes);
            r.PutBool("playing", now != null);
            r.PutDouble("jackpotBanker", stake > 0 ? Jackpot("caothap", stake) : 0);
            // A round that just ended shows its last card once.
            r.PutInt("currentCard", now?.Current ?? round?.Current ?? 0);
            r.PutDouble("jackpotAmount", lastCaoThapJackpot);
            if (now != null)
            {
                r.PutIntArray("openedCards", now.Opened.ToArray());
                r.PutDouble("mucCuoc", now.Stake);
                r.PutInt("timeCountDown", (int)Math.Ceiling((now.Deadline - GameState.NowMs) / 1000.0));
                r.PutDouble("earnValue", now.Earn);
                var (high, low) = CaoThapPrizes(now);
                r.PutDouble("highValue", high);
                r.PutDouble("lowValue", low);
            }
            lastCaoThapMessage = null;
            lastCaoThapJackpot = 0;
            s.SendExt("MINI_CAOTHAP_GET_STATE", r);
        }

        string lastCaoThapMessage;
        double lastCaoThapJackpot;

        // Prize of a right guess: the winnings times 13 over the ranks that win (an equal rank loses).
        public static (double high, double low) CaoThapPrizes(CaoThapRound round)
        {
            int higher = 14 - round.Rank, lower = round.Rank - 2;
            return (higher > 0 ? Math.Round(round.Earn * 13 / higher) : 0, lower > 0 ? Math.Round(round.Earn * 13 / lower) : 0);
        }

        string CaoThapStart(SfsSession s, ISFSObject p, CaoThapRound round)
        {
            double stake = Stake(p);
            if (round != null)
            {
                return "Bạn đang trong một lượt chơi!";
            }
            if (!CaoThapStakes.Contains(stake))
            {
                return "Mức cược không hợp lệ!";
            }
            if (s.Account.Balance < stake)
            {
                return "Số dư của bạn không đủ để đặt cược!";
            }
            s.Account.Balance -= stake;
            s.Account.Plays++;
            AddJackpot("caothap", stake, stake * 0.02);
            round = new CaoThapRound { Stake = stake, Earn = stake, Deadline = GameState.NowMs + (long)(Settings.CaoThapSeconds * 1000) };
            round.Opened.AddRange(Deal(1, Enumerable.Range(8, 52)));
            CaoThapRounds[s.Account.UserId] = round;
            PushCash(s, -stake);
            PushJackpot("caothap", "txtHuMiniCaoThap_", stake);
            return null;
        }

        // actionType 1 = higher, -1 = lower. A wrong guess ends the round, so does the third ace (it wins the jackpot).
        string CaoThapOpen(SfsSession s, ISFSObject p, CaoThapRound round)
        {
            int action = p.ContainsKey("actionType") ? p.GetInt("actionType") : 0;
            if (round == null)
            {
                return "Bạn chưa bắt đầu lượt chơi!";
            }
            if (action != 1 && action != -1)
            {
                return "Lựa chọn không hợp lệ!";
            }
            if ((action == 1 && round.Rank == 14) || (action == -1 && round.Rank == 2))
            {
                return action == 1 ? "Lá Át chỉ được chọn thấp hơn!" : "Lá 2 chỉ được chọn cao hơn!";
            }
            var (high, low) = CaoThapPrizes(round);
            int old = round.Rank;
            round.Opened.AddRange(Deal(1, Enumerable.Range(8, 52).Except(round.Opened)));
            if (action == 1 ? round.Rank <= old : round.Rank >= old)
            {
                lastCaoThapMessage = "Bạn đoán sai, mất lượt!";
                EndCaoThap(s, round, 0);
                return null;
            }
            round.Earn = action == 1 ? high : low;
            if (round.Rank == 14 && round.Opened.Count(c => c / 4 == 14) == 3)
            {
                // The jackpot ends the round, paying it with the winnings.
                lastCaoThapJackpot = Jackpot("caothap", round.Stake);
                lastCaoThapMessage = "Nổ hũ!";
                Jackpots["caothap_" + round.Stake] = round.Stake * 1000;
                EndCaoThap(s, round, round.Earn + lastCaoThapJackpot);
                PushJackpot("caothap", "txtHuMiniCaoThap_", round.Stake);
            }
            return null;
        }

        string CaoThapStop(SfsSession s, ISFSObject p, CaoThapRound round)
        {
            if (round == null)
            {
                return "Bạn chưa bắt đầu lượt chơi!";
            }
            lastCaoThapMessage = "Bạn nhận được " + round.Earn.ToString("N0") + " Xu";
            EndCaoThap(s, round, round.Earn);
            return null;
        }

        void EndCaoThap(SfsSession s, CaoThapRound round, double pay)
        {
            CaoThapRounds.Remove(s.Account.UserId);
            RecordGame(s.Account, "MPS_CaoThapMini", round.Stake.ToString(), lastCaoThapMessage, pay - round.Stake, round.Stake,
                new JsonObject { ["bet"] = round.Stake }, lastCaoThapJackpot > 0);
            if (pay > 0)
            {
                s.Account.Balance += pay;
                s.Account.Wins++;
                s.Account.BiggestWin = Math.Max(s.Account.BiggestWin, pay);
                PushCash(s, pay);
            }
        }
    }
}
