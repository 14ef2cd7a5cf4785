// Plain stand-in for the game's web API and SmartFox server: the accounts (with their balances), the mail, the
// history and the shop's trades kept across a restart, in one JSON file of Settings.DataDir, read at start and written at stop.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace StandInServer
{
    public class KeptState
    {
        public List<Account> Accounts = new List<Account>();
        public List<Mail> Mails = new List<Mail>();
        public List<Trans> History = new List<Trans>();
        public List<Exchange> Exchanges = new List<Exchange>();
    }

    public partial class GameServer
    {
        static readonly JsonSerializerOptions KeptJson = new JsonSerializerOptions { IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };

        string KeptFile => Path.Combine(Settings.DataDir, "server-accounts.json");

        void LoadKept()
        {
            if (Settings.DataDir == "" || !File.Exists(KeptFile))
            {
                return;
            }
            var k = JsonSerializer.Deserialize<KeptState>(File.ReadAllText(KeptFile), KeptJson);
            lock (State.Sync)
            {
                State.Restore(k.Accounts, k.Mails);
                History.AddRange(k.History);
                Exchanges.AddRange(k.Exchanges);
                nextTransId = History.Count + 1;
            }
        }

        void SaveKept()
        {
            if (Settings.DataDir == "")
            {
                return;
            }
            Directory.CreateDirectory(Settings.DataDir);
            lock (State.Sync)
            {
                File.WriteAllText(KeptFile, JsonSerializer.Serialize(new KeptState { Accounts = State.Accounts.Values.ToList(), Mails = State.Mails, History = History, Exchanges = Exchanges }, KeptJson));
            }
        }
    }
}
