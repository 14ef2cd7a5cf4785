// The host program: starts the server stand-in in-process, loads the first scene and runs the frame
// loop in real time, executing typed commands (stdin, one a line) between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using StandInServer;
using TELRINIA.Utility;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const double FrameSeconds = 1 / 30.0;

        // Starts the server stand-in (ports 0 = any free port) and points the client's Config at it.
        public static GameServer StartServer(ServerSettings settings)
        {
            // The client signs its requests with its build constant.
            settings.SecretKey = Config.SECRET_KEY;
            // The accounts are kept in the engine stand-in's data directory unless a setting names another.
            if (settings.DataDir == "")
            {
                settings.DataDir = EngineHost.DataPath;
            }
            var server = new GameServer(settings);
            server.Start(settings.HttpPort, settings.SfsPort);
            Config.WEB_API_MAIN = Config.WEB_API_BLAZE = server.ApiUrl;
            Config.SFS_DEFAULT_HOST = "127.0.0.1";
            Config.SFS_DEFAULT_TCP_PORT = server.SfsPort;
            return server;
        }

        // Arguments and GAME_* variables are the server's settings (--http-port, --sfs-port, --quiet, ...).
        public static int Main(string[] args)
        {
            ServerSettings settings = ServerSettings.FromArgsOrUsage(args);
            if (settings == null)
            {
                return 2;
            }
            var server = StartServer(settings);
            EngineHost.LogEnabled = !settings.Quiet;

            Scenes.Register();
            EngineHost.LoadFirstScene(Scenes.First);

            var input = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    input.Add(line);
                }
                input.Add("quit");
            }) { IsBackground = true };
            reader.Start();
            // Ctrl+C quits as "quit" does, so the server stand-in keeps its accounts.
            Console.CancelKeyPress += (o, e) =>
            {
                e.Cancel = true;
                input.Add("quit");
            };

            var host = new HostCommands { Server = server };
            var clock = Stopwatch.StartNew();
            double last = 0, holdUntil = 0;
            bool quit = false;
            while (!quit && !EngineHost.QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                EngineHost.Step((float)(now - last));
                last = now;
                while (!quit && now >= holdUntil && input.TryTake(out string line))
                {
                    Console.Out.WriteLine("> " + line);
                    string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        if (w[0] == "quit")
                        {
                            quit = true;
                        }
                        else if (w[0] == "wait")
                        {
                            // In real time: later commands wait while the loop runs on.
                            holdUntil = now + double.Parse(w.Length > 1 ? w[1] : "1", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            Console.Out.Write(host.Run(line));
                        }
                    }
                    catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException)
                    {
                        Console.Out.WriteLine("? " + e.Message);
                    }
                }
                double rest;
                while (!quit && (rest = last + FrameSeconds - clock.Elapsed.TotalSeconds) > 0)
                {
                    EngineHost.WaitIo((int)Math.Ceiling(rest * 1000));
                }
            }
            server.Stop();
            return 0;
        }
    }
}
