// Plain stand-in for the game's web API and SmartFox server: the in-memory state (accounts, sessions, mail). Guarded by GameState.Sync.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
    public class Mail
    {
        public string Id;
        public string UserId;       // recipient; "[all]" = to everyone
        public string Subject;
        public string Body;
        public long Time;           // epoch ms
        public HashSet<string> ReadBy = new HashSet<string>();  // users who read it

        public int StateFor(string userId) => ReadBy.Contains(userId) ? 1 : 0;  // 0 = unread, 1 = read

        public void SetRead(string userId, bool read)
        {
            if (read)
            {
                ReadBy.Add(userId);
            }
            else
            {
                ReadBy.Remove(userId);
            }
        }
    }

    public class Account
    {
        public string UserId;
        public string Username;
        public string PasswordMd5;  // null for guest and Facebook accounts
        public string DisplayName;
        public string AvatarUri = "";
        public string Phone = "";
        public string DeviceId;     // guest accounts
        public string FacebookId;   // Facebook accounts
        public double Balance;
        public int VipId;
        public double VipPoints;
        public int Spins;           // lucky-wheel spins left
        public long PlayedMs;       // finished SmartFox sessions
        public long OnlineSince;    // epoch ms of the current zone login, 0 when offline
        public int Plays, Wins;
        public double BiggestWin;
        public string AccessToken;
        public string GameLoginCode;
        public HashSet<string> UsedGiftCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public bool IsGuest => DeviceId != null;
    }

    public class GameState
    {
        public readonly object Sync = new object();
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly List<Mail> Mails = new List<Mail>();
        // Points needed for each VIP level, from level 1 up.
        public readonly double[] VipLevels = { 100, 1000, 10000, 100000, 1000000 };
        int nextUserId = 100001, nextMailId = 1;

        public static long NowMs => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        static string NewKey() => Guid.NewGuid().ToString("N");

        public Account Create(ServerSettings s, string username, string displayName)
        {
            var a = new Account { UserId = (nextUserId++).ToString(), Balance = s.StartBalance, Spins = s.StartSpins };
            a.Username = username ?? "guest" + a.UserId;
            a.DisplayName = string.IsNullOrEmpty(displayName) ? a.Username : displayName;
            Accounts[a.UserId] = a;
            return a;
        }

        public Account ByUsername(string name) => Accounts.Values.FirstOrDefault(a => a.PasswordMd5 != null && string.Equals(a.Username, name, StringComparison.OrdinalIgnoreCase));
        public Account ByDevice(string id) => Accounts.Values.FirstOrDefault(a => a.DeviceId == id);
        public Account ByFacebook(string id) => Accounts.Values.FirstOrDefault(a => a.FacebookId == id);
        public Account ByToken(string token) => string.IsNullOrEmpty(token) ? null : Accounts.Values.FirstOrDefault(a => a.AccessToken == token);
        public Account ByLoginCode(string code) => string.IsNullOrEmpty(code) ? null : Accounts.Values.FirstOrDefault(a => a.GameLoginCode == code);
        public Account ById(string id) => id != null && Accounts.TryGetValue(id, out var a) ? a : null;
        public Account ByNameOrId(string name) => Accounts.Values.FirstOrDefault(a => string.Equals(a.Username, name, StringComparison.OrdinalIgnoreCase)) ?? ById(name);

        // A sign-in: a new access token and game login code (the old ones stop working).
        public void NewSession(Account a)
        {
            a.AccessToken = NewKey();
            a.GameLoginCode = NewKey();
        }

        public void NewLoginCode(Account a) => a.GameLoginCode = NewKey();

        public Mail AddMail(string userId, string subject, string body)
        {
            var m = new Mail { Id = (nextMailId++).ToString(), UserId = userId, Subject = subject, Body = body, Time = NowMs };
            Mails.Add(m);
            return m;
        }

        // The user's own mail and mail to everyone, newest first.
        public List<Mail> Inbox(string userId) => Mails.Where(m => m.UserId == userId || m.UserId == "[all]").OrderByDescending(m => m.Time).ToList();

        // Accounts and mail kept across a restart (GameServer.LoadKept); new ids follow the highest kept.
        public void Restore(List<Account> accounts, List<Mail> mails)
        {
            foreach (var a in accounts)
            {
                a.OnlineSince = 0;
                Accounts[a.UserId] = a;
            }
            Mails.AddRange(mails);
            nextUserId = accounts.Select(a => int.Parse(a.UserId) + 1).Append(nextUserId).Max();
            nextMailId = mails.Select(m => int.Parse(m.Id) + 1).Append(nextMailId).Max();
        }

        public long PlayedTime(Account a) => a.PlayedMs + (a.OnlineSince > 0 ? NowMs - a.OnlineSince : 0);
    }
}
