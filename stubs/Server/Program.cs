// Plain stand-in for the game's web API and SmartFox server: the program; runs until killed (Ctrl+C, SIGTERM).
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerSettings settings = ServerSettings.FromArgsOrUsage(args);
            if (settings == null)
            {
                return 2;
            }
            var server = new GameServer(settings);
            try
            {
                server.Start();
            }
            catch (Exception e) when (e is IOException || e is SocketException)
            {
                Console.Error.WriteLine("cannot listen: " + e.Message);
                return 1;
            }
            var stop = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = ctx =>
            {
                ctx.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            {
                stop.Wait();
            }
            server.Stop();
            return 0;
        }
    }
}
