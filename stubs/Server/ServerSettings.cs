// Plain stand-in for the game's web API and SmartFox server: the settings, read from args (--name value) or env (GAME_NAME).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace StandInServer
{
    public class ServerSettings
    {
        public int HttpPort = 8080;
        public int SfsPort = 9933;
        // Salt of the MD5 request signatures; must equal TELRINIA.Utility.Config.SECRET_KEY.
        public string SecretKey = "ppl-secret-key";
        // Zone the SmartFox login must name (Config.SFS_INIT_ZONE).
        public string Zone = "InitZone";
        public double StartBalance = 50000;
        // Lucky-wheel spins a new account starts with.
        public int StartSpins = 1;
        // Tai Xiu round: betting phase and result phase, in seconds.
        public double TaiXiuBetSeconds = 50;
        public double TaiXiuResultSeconds = 15;
        // Usernames allowed to use the Tai Xiu operator panel (ROOM_TAIXIU_CONFIG); their chat lines are marked.
        public string[] TaiXiuOperators = { "admin" };
        // SmartFox user idle time: a zone user who sends nothing for this long is disconnected with reason "idle" (0 = never).
        public double IdleSeconds = 0;
        // Cao Thấp: seconds a round lasts before its winnings are taken.
        public double CaoThapSeconds = 120;
        // Gift codes the server creates: code -> amount credited once per account.
        public Dictionary<string, double> GiftCodes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase) { ["TANTHU"] = 10000 };
        // Gold-time frames ("HHmmss-HHmmss,..."; empty = no gold-time event) and the bonus of each frame.
        public string GoldTime = "";
        public double GoldTimeBonus = 5000;
        // News of the mailbox and the login popup: "title|content" each.
        public string[] News = { };
        // Mail put in every new registered account's inbox; an empty subject sends none.
        public string WelcomeSubject = "Chào mừng bạn đến với Phát Phát Lộc";
        public string WelcomeBody = "Chúc bạn chơi game vui vẻ và may mắn!";
        // Web config (cms/get-game-app-config) and SmartFox consts.
        public string HotLine = "19000000";
        public string Email = "hotro@phatphatloc.local";
        public string Fanpage = "https://www.facebook.com/";
        public bool AppInReview = false;
        public bool CardEnabled = true;
        public bool IapEnabled = true;
        public bool BrokersEnabled = true;
        // Top-up and exchange: the SMS top-up number, the stars that must stay after a shop exchange, star transfer rules.
        public string SmsNumber = "8771";
        public double TradeMinCash = 0;
        public bool TransferEnabled = true;
        public double TransferMin = 10000, TransferMax = 10000000, TransferFee = 0.02;
        // Lobby and HUD: the partner whose builds get the app config (Config.PARTNER), the seconds between two
        // LIST_JACKPOT pushes, the online gift's steps (seconds online -> cash, repeated after the last), the host the
        // client pings (const ip_ping), the games under maintenance (their tiles carry a message).
        public string Partner = "ppl";
        public string PingHost = "127.0.0.1";
        public string[] Maintenance = { };
        public double JackpotPushSeconds = 5;
        public (int seconds, double cash)[] OnlineGifts = { (600, 1000), (1800, 2000), (3600, 5000) };
        // Slot games listed in the lobby, in tile order (the jackpot badges use the first three).
        public string[] Games = { "Diamond", "HoaQua", "AiCap" };
        // Gold jackpot (JackPot dialog): the fee of one join, and the joined players that trigger the award.
        public double JackpotFee = 1000;
        public int JackpotPlayers = 5;
        public bool Quiet = false;
        // Lists sent with the zone login: ticker lines ("title|repeat;..."), events ("title|content;...") and jackpot events
        // ("room:betCoin:value;...", e.g. "HoaQua:1000:3": the tile's badge x3 for a year).
        public string[] Tickers = { }, Events = { }, JackpotEvents = { };
        // Where the accounts (balances, mail, history) are kept across a restart, one JSON file; empty = in memory only.
        // The host uses the engine stand-in's data directory (GAME_DATA_DIR) when none is given.
        public string DataDir = "";

        // One entry per setting: name (arg --name, env GAME_NAME with '-' as '_'), and how to apply a value.
        static readonly (string name, Action<ServerSettings, string> set)[] Table =
        {
            ("http-port", (s, v) => s.HttpPort = int.Parse(v)),
            ("sfs-port", (s, v) => s.SfsPort = int.Parse(v)),
            ("secret-key", (s, v) => s.SecretKey = v),
            ("zone", (s, v) => s.Zone = v),
            ("start-balance", (s, v) => s.StartBalance = Num(v)),
            ("start-spins", (s, v) => s.StartSpins = int.Parse(v)),
            ("tx-bet-seconds", (s, v) => s.TaiXiuBetSeconds = Num(v)),
            ("tx-result-seconds", (s, v) => s.TaiXiuResultSeconds = Num(v)),
            ("tx-operators", (s, v) => s.TaiXiuOperators = List(v, ',')),
            ("idle-seconds", (s, v) => s.IdleSeconds = Num(v)),
            ("caothap-seconds", (s, v) => s.CaoThapSeconds = Num(v)),
            ("gift-codes", (s, v) => s.GiftCodes = ParseCodes(v)),
            ("gold-time", (s, v) => s.GoldTime = v),
            ("gold-time-bonus", (s, v) => s.GoldTimeBonus = Num(v)),
            ("news", (s, v) => s.News = List(v, ';')),
            ("welcome-subject", (s, v) => s.WelcomeSubject = v),
            ("welcome-body", (s, v) => s.WelcomeBody = v),
            ("hot-line", (s, v) => s.HotLine = v),
            ("email", (s, v) => s.Email = v),
            ("fanpage", (s, v) => s.Fanpage = v),
            ("card-enabled", (s, v) => s.CardEnabled = bool.Parse(v)),
            ("iap-enabled", (s, v) => s.IapEnabled = bool.Parse(v)),
            ("brokers-enabled", (s, v) => s.BrokersEnabled = bool.Parse(v)),
            ("sms-number", (s, v) => s.SmsNumber = v),
            ("trade-min-cash", (s, v) => s.TradeMinCash = Num(v)),
            ("transfer-enabled", (s, v) => s.TransferEnabled = bool.Parse(v)),
            ("transfer-min", (s, v) => s.TransferMin = Num(v)),
            ("transfer-max", (s, v) => s.TransferMax = Num(v)),
            ("transfer-fee", (s, v) => s.TransferFee = Num(v)),
            ("partner", (s, v) => s.Partner = v),
            ("ping-host", (s, v) => s.PingHost = v),
            ("maintenance", (s, v) => s.Maintenance = List(v, ',')),
            ("online-gifts", (s, v) => s.OnlineGifts = ParseCodes(v).Select(g => (int.Parse(g.Key), g.Value)).ToArray()),
            ("games", (s, v) => s.Games = List(v, ',')),
            ("jackpot-fee", (s, v) => s.JackpotFee = Num(v)),
            ("jackpot-players", (s, v) => s.JackpotPlayers = int.Parse(v)),
            ("tickers", (s, v) => s.Tickers = List(v, ';')),
            ("events", (s, v) => s.Events = List(v, ';')),
            ("jackpot-events", (s, v) => s.JackpotEvents = List(v, ';')),
            ("data-dir", (s, v) => s.DataDir = v),
            ("jackpot-push-seconds", (s, v) => s.JackpotPushSeconds = Num(v)),
            ("app-in-review", (s, v) => s.AppInReview = bool.Parse(v)),
            ("quiet", (s, v) => s.Quiet = v == "" || bool.Parse(v)),
        };

        static double Num(string v) => double.Parse(v, CultureInfo.InvariantCulture);

        static string[] List(string v, char sep) => v.Split(sep, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        // "CODE1=10000,CODE2=5000" (online gifts: "600=1000,1800=2000")
        static Dictionary<string, double> ParseCodes(string v)
        {
            return v.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => Num(p[1]), StringComparer.OrdinalIgnoreCase);
        }

        public static string Usage => "settings: " + string.Join(", ", Table.Select(t => "--" + t.name + " / GAME_" + t.name.ToUpperInvariant().Replace('-', '_')));

        // For the programs: the settings, or null after printing what was wrong and the usage.
        public static ServerSettings FromArgsOrUsage(string[] args)
        {
            try
            {
                return FromArgs(args);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return null;
            }
        }

        // Env first, then args (args win).
        public static ServerSettings FromArgs(string[] args, Func<string, string> env = null)
        {
            env ??= Environment.GetEnvironmentVariable;
            var s = new ServerSettings();
            foreach (var (name, set) in Table)
            {
                string v = env("GAME_" + name.ToUpperInvariant().Replace('-', '_'));
                if (v != null)
                {
                    set(s, v);
                }
            }
            return s.Set(args);
        }

        // Applies "--name value" / "--name=value" arguments.
        public ServerSettings Set(params string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i].TrimStart('-');
                int eq = a.IndexOf('=');
                string name = eq >= 0 ? a.Substring(0, eq) : a;
                var entry = Table.FirstOrDefault(t => t.name == name);
                if (entry.set == null)
                {
                    throw new ArgumentException("unknown setting " + args[i] + "; " + Usage);
                }
                string value = eq >= 0 ? a.Substring(eq + 1) : (i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "");
                entry.set(this, value);
            }
            return this;
        }
    }
}
