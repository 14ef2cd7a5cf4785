// Test helper: one fresh game per test, as the program joins it: the server stand-in on free loopback
// ports, the host's scenes, the first scene loaded, and the player's input through HostCommands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Host;
using StandInServer;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class GameSession : IDisposable
    {
        public GameServer Server;
        public readonly HostCommands Input = new HostCommands();
        readonly string dataDir;
        readonly ServerSettings settings;

        public GameSession(Action<ServerSettings> settings = null, bool start = true)
        {
            Statics.Restore();
            EngineHost.Reset();
            EngineHost.LogEnabled = false;
            dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            EngineHost.DataPath = dataDir;
            var s = this.settings = new ServerSettings { Quiet = true, HttpPort = 0, SfsPort = 0 };
            settings?.Invoke(s);
            Input.Server = Server = Host.Program.StartServer(s);
            Scenes.Register();
            if (start)
            {
                EngineHost.LoadFirstScene(Scenes.First);
            }
        }

        // Quits and starts the program again (the server stand-in too) on the same data directory.
        public void Restart()
        {
            Server.Stop();
            EngineHost.Reset();
            Statics.Restore();
            Input.Server = Server = Host.Program.StartServer(settings);
            EngineHost.LoadFirstScene(Scenes.First);
        }

        public string Screen => Input.Screen();

        public void Until(Func<bool> cond, float maxSimSeconds = 30)
        {
            if (!Input.Until(cond, maxSimSeconds))
            {
                throw new Xunit.Sdk.XunitException("condition not met in " + maxSimSeconds + " s; screen:\n" + Screen +
                    "\nerrors:\n" + string.Join("\n", EngineHost.Errors));
            }
        }

        public void UntilShown(string text, float maxSimSeconds = 30) => Until(() => Screen.Contains(text), maxSimSeconds);

        // A member who signed in on this device before (name and password remembered, auto login on), in the lobby
        // with the zone login done (the HUD shows the name); setup runs on the server first.
        public static GameSession Member(string name, string pass, Action<GameServer, Account> setup = null, Action<ServerSettings> settings = null)
        {
            var game = new GameSession(settings, start: false);
            lock (game.Server.State.Sync)
            {
                var a = game.Server.State.Create(game.Server.Settings, name, name);
                a.PasswordMd5 = GameServer.Md5(pass);
                setup?.Invoke(game.Server, a);
            }
            TELRINIA.Utility.UserData.SetString("uname", name);
            TELRINIA.Utility.UserData.SetString("password", GameServer.Md5(pass));
            TELRINIA.Utility.UserData.SetString("auto_login", "1");
            EngineHost.LoadFirstScene(Scenes.First);
            game.UntilShown("txtDisplayName: " + name);
            return game;
        }

        // The amounts of the history rows the server recorded for a game type or a kind ("withdraw", "ex"), oldest first.
        public double[] Recorded(string typeOrKind)
        {
            lock (Server.State.Sync)
            {
                return Server.History.Where(t => (t.Kind == "game" && t.GameType == typeOrKind) || t.Kind == typeOrKind)
                    .Select(t => (double)(t.Row["amt"] ?? t.Row["paidAmt"])).ToArray();
            }
        }

        public T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        public void Dispose()
        {
            Server.Stop();
            EngineHost.Reset();
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }

    // The game keeps its state in static fields (singletons, StaticData); each test starts from
    // the values they had when the types were first initialised.
    static class Statics
    {
        static List<(FieldInfo, object)> initial;

        public static void Restore()
        {
            if (initial == null)
            {
                initial = new List<(FieldInfo, object)>();
                foreach (Type t in typeof(Syrevia.HUDCanvas).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly)
                        {
                            initial.Add((f, Copy(f.GetValue(null))));
                        }
                    }
                }
                return;
            }
            foreach (var (f, v) in initial)
            {
                f.SetValue(null, Copy(v));
            }
        }

        static object Copy(object v)
        {
            switch (v)
            {
                case Array a: return a.Clone();
                case IList l when v.GetType().IsGenericType: return Activator.CreateInstance(v.GetType(), l);
                case IDictionary d when v.GetType().IsGenericType: return Activator.CreateInstance(v.GetType(), d);
                default: return v;
            }
        }
    }
}
