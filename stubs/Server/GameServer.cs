// Plain stand-in for the game's web API and SmartFox server: start/stop, the HTTP path table and the SmartFox command table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    // One web request: path without leading '/', query, JSON body (null when none), Bearer value of Authorization.
    public class WebRequest
    {
        public string Method, Path, Bearer;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public JsonObject Body;

        // A body field as the client formats it into a signature: strings as is, numbers as their JSON text, missing = "".
        public string Text(string key)
        {
            var n = Body?[key];
            if (n == null)
            {
                return "";
            }
            return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        public string Q(string key) => Query.TryGetValue(key, out var v) ? v : "";
    }

    public class WebReply
    {
        public int Status = 200;
        public JsonNode Json;
        public string Text;     // a plain-text body instead of Json
    }

    public partial class GameServer : IDisposable
    {
        public ServerSettings Settings { get; }
        public GameState State { get; } = new GameState();
        public int HttpPort { get; private set; }
        public int SfsPort { get; private set; }
        public string ApiUrl => "http://127.0.0.1:" + HttpPort + "/";
        public Action<string> Log;

        // path (lower case, no leading '/') -> handler; runs under State.Sync. GET and POST alike.
        readonly Dictionary<string, Func<WebRequest, WebReply>> web = new Dictionary<string, Func<WebRequest, WebReply>>();
        // extension command -> handler (session, params); runs under State.Sync for logged-in sessions.
        readonly Dictionary<string, Action<SfsSession, ISFSObject>> commands = new Dictionary<string, Action<SfsSession, ISFSObject>>();
        // wire message kind (login, logout, join, pubmsg, ext ...) -> handler (session, body); runs under State.Sync.
        readonly Dictionary<string, Action<SfsSession, ISFSObject>> kinds = new Dictionary<string, Action<SfsSession, ISFSObject>>();
        readonly List<SfsSession> sessions = new List<SfsSession>();

        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        WebApplication app;
        TcpListener listener;
        int nextSessionId;

        public GameServer(ServerSettings settings = null)
        {
            Settings = settings ?? new ServerSettings();
            Log = Settings.Quiet ? (_ => { }) : (m => Console.WriteLine("[server] " + m));
            RegisterCore();
            RegisterLogin();
            RegisterLobby();
            RegisterMail();
            RegisterTaiXiu();
            RegisterCardGames();
            RegisterSlots();
            RegisterTopUp();
            RegisterAccount();
            RegisterHud();
        }

        public void Start() => Start(Settings.HttpPort, Settings.SfsPort);

        // 0 = any free port. Binds 127.0.0.1 only.
        public void Start(int httpPort, int sfsPort)
        {
            LoadKept();
            listener = new TcpListener(IPAddress.Loopback, sfsPort);
            listener.Start();
            SfsPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            _ = AcceptLoop(listener);

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            // No console lifetime: the program (or the test) decides when to stop, not Ctrl+C inside the host.
            builder.Services.AddSingleton<IHostLifetime>(new CallerLifetime());
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, httpPort));
            app = builder.Build();
            app.Run(HandleHttp);
            try
            {
                app.StartAsync().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                Stop();
                throw;
            }
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            HttpPort = new Uri(address).Port;
            Log("web API on " + ApiUrl + ", SmartFox on 127.0.0.1:" + SfsPort);
        }

        public void Stop()
        {
            listener?.Stop();
            txTimer?.Dispose();
            foreach (var s in Sessions())
            {
                lock (State.Sync)
                {
                    EndZoneLogin(s);
                }
                s.Close(null);
            }
            SaveKept();
            app?.StopAsync().GetAwaiter().GetResult();
            app?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            app = null;
        }

        public void Dispose() => Stop();

        // The web API alone goes down (SmartFox stays up): its requests then get no reply at all.
        public void StopWeb() => app?.StopAsync().GetAwaiter().GetResult();

        // ---- web API ----

        async Task HandleHttp(HttpContext ctx)
        {
            var r = new WebRequest { Method = ctx.Request.Method, Path = ctx.Request.Path.Value.Trim('/').ToLowerInvariant() };
            foreach (var q in ctx.Request.Query)
            {
                r.Query[q.Key] = q.Value.ToString();
            }
            string auth = ctx.Request.Headers.Authorization.ToString();
            r.Bearer = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : auth;
            string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
            WebReply reply;
            try
            {
                r.Body = string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body) as JsonObject;
                // "a/b/*" answers every "a/b/<id>" without a path of its own.
                if (!web.TryGetValue(r.Path, out var handler) && !web.TryGetValue(r.Path.Substring(0, r.Path.LastIndexOf('/') + 1) + "*", out handler))
                {
                    reply = Fail("Không tìm thấy dịch vụ " + r.Path, 404, "NotFound");
                }
                else
                {
                    lock (State.Sync)
                    {
                        reply = handler(r);
                    }
                }
            }
            catch (JsonException)
            {
                reply = Fail("Dữ liệu gửi lên không hợp lệ!", 400, "BadRequest");
            }
            catch (Exception e)
            {
                Log("/" + r.Path + " failed: " + e);
                reply = Fail("Máy chủ gặp lỗi, mời bạn thử lại sau!", 500, "ServerError");
            }
            Log(r.Method + " /" + r.Path + " -> " + reply.Status + " " + ((reply.Json as JsonObject)?["messages"]?.ToJsonString(JsonOut) ?? reply.Text ?? ""));
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = (reply.Text != null ? "text/plain" : "application/json") + "; charset=utf-8";
            await ctx.Response.WriteAsync(reply.Text ?? reply.Json.ToJsonString(JsonOut));
        }

        // {statusCode, messages, data}: the envelope every reply has.
        public static WebReply Ok(JsonNode data) => new WebReply { Json = new JsonObject { ["statusCode"] = "Ok", ["messages"] = new JsonArray(), ["data"] = data } };

        public static WebReply Fail(string message, int status = 200, string code = "Error") =>
            new WebReply { Status = status, Json = new JsonObject { ["statusCode"] = code, ["messages"] = new JsonArray(message), ["data"] = null } };

        public static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(s))).ToLowerInvariant();

        // The client's request signature: MD5 of the fields joined, then the secret key, sent as the Bearer value.
        public bool Signed(WebRequest r, params string[] parts) =>
            string.Equals(r.Bearer, Md5(string.Concat(parts) + Settings.SecretKey), StringComparison.OrdinalIgnoreCase);

        public static WebReply BadSignature() => Fail("Chữ ký yêu cầu không hợp lệ!", 401, "InvalidSignature");

        // ---- SmartFox ----

        public List<SfsSession> Sessions()
        {
            lock (sessions)
            {
                return sessions.ToList();
            }
        }

        public SfsSession SessionOf(Account a) => Sessions().FirstOrDefault(s => s.Account == a);

        async Task AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = await l.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                var s = new SfsSession(this, tcp, Interlocked.Increment(ref nextSessionId));
                lock (sessions)
                {
                    sessions.Add(s);
                }
                _ = ReadLoop(s);
            }
        }

        async Task ReadLoop(SfsSession s)
        {
            try
            {
                var reader = new StreamReader(s.Tcp.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    var (kind, body) = Sfs2X.Core.SfsWire.Decode(line);
                    s.LastActive = GameState.NowMs;
                    lock (State.Sync)
                    {
                        try
                        {
                            if (kinds.TryGetValue(kind, out var handler))
                            {
                                handler(s, body);
                            }
                            else
                            {
                                Log("sfs #" + s.Id + ": unknown message kind " + kind);
                            }
                        }
                        catch (Exception e) when (!(e is IOException))
                        {
                            Log("sfs #" + s.Id + ": " + kind + " failed: " + e);
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is JsonException || e is FormatException)
            {
                Log("sfs #" + s.Id + ": " + e.Message);
            }
            lock (sessions)
            {
                sessions.Remove(s);
            }
            lock (State.Sync)
            {
                EndZoneLogin(s);
            }
            s.Close(null);
            Log("sfs #" + s.Id + ": disconnected");
        }

        // Leaves the zone: played time is counted; later jobs hook room and game clean-up here.
        void EndZoneLogin(SfsSession s)
        {
            if (s.Account != null && s.Account.OnlineSince > 0)
            {
                s.Account.PlayedMs += GameState.NowMs - s.Account.OnlineSince;
                s.Account.OnlineSince = 0;
            }
            s.Account = null;
        }

        void RegisterCore()
        {
            kinds["handshake"] = (s, b) => s.Send("handshake", new SFSObject());
            kinds["logout"] = (s, b) =>
            {
                EndZoneLogin(s);
                s.Send("logout", new SFSObject());
            };
            kinds["ext"] = (s, b) =>
            {
                string cmd = b.GetUtfString("cmd");
                var p = b.ContainsKey("params") ? b.GetSFSObject("params") : new SFSObject();
                if (s.Account == null)
                {
                    Log("sfs #" + s.Id + ": " + cmd + " before login, ignored");
                }
                else if (commands.TryGetValue(cmd ?? "", out var handler))
                {
                    handler(s, p);
                }
                else
                {
                    Log("sfs #" + s.Id + ": unknown command " + cmd + " " + p.ToJson());
                }
            };
        }
    }

    class CallerLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
        public Task StopAsync(CancellationToken token) => Task.CompletedTask;
    }

    // One SmartFox client connection.
    public class SfsSession
    {
        public readonly GameServer Server;
        public readonly TcpClient Tcp;
        public readonly int Id;         // SmartFox user id
        public Account Account;         // set by the zone login
        public string DeviceType = "";
        public long LastActive = GameState.NowMs; // epoch ms of its last message
        readonly StreamWriter writer;

        public SfsSession(GameServer server, TcpClient tcp, int id)
        {
            Server = server;
            Tcp = tcp;
            Id = id;
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
        }

        public void Send(string kind, ISFSObject body)
        {
            lock (writer)
            {
                try
                {
                    writer.WriteLine(Sfs2X.Core.SfsWire.Encode(kind, body));
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // the read loop notices the closed connection
                }
            }
        }

        public void SendExt(string cmd, ISFSObject p, int room = -1)
        {
            var b = new SFSObject();
            b.PutUtfString("cmd", cmd);
            b.PutSFSObject("params", p);
            b.PutInt("room", room);
            Send("ext", b);
        }

        // Closes the connection; a reason ("kick", "idle") is sent first and reaches the client's CONNECTION_LOST.
        public void Close(string reason)
        {
            if (reason != null)
            {
                var b = new SFSObject();
                b.PutUtfString("reason", reason);
                Send("disconnect", b);
            }
            Tcp.Close();
        }
    }
}
