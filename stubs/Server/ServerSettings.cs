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
        // Gift codes the server creates: code -> amount credited once per account.
        public Dictionary<string, double> GiftCodes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase) { ["TANTHU"] = 10000 };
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
        // Slot games listed in the lobby, in tile order (the jackpot badges use the first three).
        public string[] Games = { "Diamond", "HoaQua", "AiCap" };
        public bool Quiet = false;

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
            ("gift-codes", (s, v) => s.GiftCodes = ParseCodes(v)),
            ("hot-line", (s, v) => s.HotLine = v),
            ("app-in-review", (s, v) => s.AppInReview = bool.Parse(v)),
            ("quiet", (s, v) => s.Quiet = v == "" || bool.Parse(v)),
        };

        static double Num(string v) => double.Parse(v, CultureInfo.InvariantCulture);

        // "CODE1=10000,CODE2=5000"
        static Dictionary<string, double> ParseCodes(string v)
        {
            return v.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => Num(p[1]), StringComparer.OrdinalIgnoreCase);
        }

        public static string Usage => "settings: " + string.Join(", ", Table.Select(t => "--" + t.name + " / GAME_" + t.name.ToUpperInvariant().Replace('-', '_')));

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
                entry.set(s, value);
            }
            return s;
        }
    }
}
