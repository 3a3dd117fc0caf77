// Stand-in for the chat server: socket.io 0.9 over a WebSocket on loopback (Kestrel). It answers the
// login, room changes and messages as the game's chat code expects and relays messages to the room,
// guild or target user; no moderation rules. Rooms with their fixed other users come from
// <data>/chat/rooms.json, the PvP lobby data from <data>/chat/pvpLobbyData.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Servers
{
    /// <summary>
    /// Speaks only part of socket.io 0.9: unlike a socket.io 0.9 server, it has no namespaces,
    /// sends no acknowledgements and enforces no heartbeat or close timeout.
    /// </summary>
    public class ChatServer
    {
        /// <summary>One event as the server got it: the logged-in user id (null before login), the event name and its args[0] as JSON.</summary>
        public class Event
        {
            public string UserId;
            public string Name;
            public string Data;
        }

        class User
        {
            public string userId;
            public string userName;
            public string guildId;
        }

        class Room
        {
            public string roomName;
            public string displayName;
            public string locale;
            public List<User> users;
        }

        class RoomsFile
        {
            public string serverId;
            public List<User> users;
            public List<Room> rooms;
        }

        class Session
        {
            public WebSocket Socket;
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1);
            public User User;
            public Room Room;
            public HashSet<string> Blocked = new HashSet<string>();
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly string dataFolder;
        readonly TextWriter log;
        readonly object gate = new object();
        readonly List<Session> sessions = new List<Session>();
        readonly List<Event> events = new List<Event>();
        int port;
        RoomsFile data;
        WebApplication app;

        public ChatServer(string dataFolder, TextWriter log = null)
        {
            this.dataFolder = dataFolder;
            this.log = log ?? Console.Error;
        }

        /// <summary>Access tokens that loginSocket refuses (the client then fetches a new token); every other token is accepted.</summary>
        public readonly HashSet<string> RejectedTokens = new HashSet<string>();

        /// <summary>"http://127.0.0.1:PORT" once started; a restart after Stop keeps the port.</summary>
        public string BaseAddress { get { return "http://127.0.0.1:" + port; } }

        /// <summary>A copy of the events got so far, oldest first.</summary>
        public List<Event> Events { get { lock (gate) return new List<Event>(events); } }

        public void Start()
        {
            data = JsonSerializer.Deserialize<RoomsFile>(File.ReadAllText(Path.Combine(dataFolder, "chat", "rooms.json")), JsonOptions);
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.WebHost.UseShutdownTimeout(TimeSpan.FromSeconds(1));
            app = builder.Build();
            app.UseWebSockets();
            app.Run(Answer);
            app.StartAsync().GetAwaiter().GetResult();
            port = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
        }

        /// <summary>Drops every connection, as a server that goes down; Start() brings it back on the same port.</summary>
        public void Stop()
        {
            lock (gate)
            {
                foreach (var session in sessions)
                    session.Socket.Abort();
                sessions.Clear();
            }
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            app = null;
        }

        async Task Answer(HttpContext context)
        {
            string path = context.Request.Path.Value ?? "";
            if (path.StartsWith("/socket.io/1/websocket/") && context.WebSockets.IsWebSocketRequest)
            {
                // The session id after the websocket path is not checked against any handshake,
                // while socket.io 0.9 refuses a client that has not been handshaken.
                await Serve(await context.WebSockets.AcceptWebSocketAsync());
            }
            else if (path.TrimEnd('/') == "/socket.io/1")
            {
                // sid : heartbeat timeout : close timeout : transports
                await context.Response.WriteAsync(Guid.NewGuid().ToString("N") + ":60:60:websocket");
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        async Task Serve(WebSocket socket)
        {
            var session = new Session { Socket = socket };
            lock (gate) sessions.Add(session);
            Log("- connect");
            await Send(session, "1::");
            var heartbeat = new CancellationTokenSource();
            _ = Heartbeat(session, heartbeat.Token);
            try
            {
                string frame;
                // Client heartbeats ("2::") and every frame type other than events and disconnect
                // are read and dropped, and a silent client is never timed out, whereas socket.io
                // 0.9 disconnects it once the heartbeat timeout passes.
                while ((frame = await Receive(socket)) != null && !frame.StartsWith("0:"))
                {
                    if (frame.StartsWith("5:"))
                        await Deliver(Handle(session, frame.Split(':', 4)[3]));
                }
                if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            }
            catch (Exception)
            {
            }
            heartbeat.Cancel();
            var outbox = new List<KeyValuePair<Session, string>>();
            lock (gate)
            {
                Log((session.User != null ? session.User.userId : "-") + " disconnect");
                Leave(session, outbox);
                sessions.Remove(session);
            }
            await Deliver(outbox);
        }

        // A socket.io heartbeat ("2::") every 25 s.
        async Task Heartbeat(Session session, CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(TimeSpan.FromSeconds(25), token);
                    await Send(session, "2::");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Answers one event; what is to be sent goes to the returned outbox.</summary>
        List<KeyValuePair<Session, string>> Handle(Session session, string json)
        {
            var outbox = new List<KeyValuePair<Session, string>>();
            using var document = JsonDocument.Parse(json);
            string name = document.RootElement.GetProperty("name").GetString();
            JsonElement args, arg = default;
            if (document.RootElement.TryGetProperty("args", out args) && args.ValueKind == JsonValueKind.Array && args.GetArrayLength() > 0)
                arg = args[0];
            string argJson = arg.ValueKind == JsonValueKind.Undefined ? "null" : arg.GetRawText();
            lock (gate)
            {
                User user = session.User;
                events.Add(new Event { UserId = user != null ? user.userId : null, Name = name, Data = argJson });
                Log((user != null ? user.userId : "-") + " " + name + " " + argJson);
                string text = Text(arg, "text");
                if (user == null && name.StartsWith("send"))
                {
                    Emit(outbox, session, "loginRequired", new { textToRepeat = text });
                    return outbox;
                }
                switch (name)
                {
                    case "loginSocket":
                        string token = Text(arg, "accessToken");
                        if (token == null || RejectedTokens.Contains(token))
                        {
                            Emit(outbox, session, "loginSocketResponse", new { success = false, errorCode = "INVALID_ACCESS_TOKEN" });
                            break;
                        }
                        Leave(session, outbox);
                        string userId = Text(arg, "userId");
                        session.User = data.users.FirstOrDefault(u => u.userId == userId) ?? new User { userId = userId, userName = userId };
                        session.Blocked = new HashSet<string>();
                        JsonElement blocked;
                        if (arg.TryGetProperty("blockedUserIds", out blocked) && blocked.ValueKind == JsonValueKind.Array)
                            foreach (var id in blocked.EnumerateArray())
                                session.Blocked.Add(id.GetString());
                        Emit(outbox, session, "loginSocketResponse", new { success = true, errorCode = (string)null });
                        Emit(outbox, session, "globalRoomInfo", data.rooms.Select(RoomInfo).ToArray());
                        Join(session, data.rooms[0], outbox);
                        break;
                    case "logoutUserAndDeleteToken":
                        Leave(session, outbox);
                        session.User = null;
                        break;
                    case "changeRoom":
                        var room = data.rooms.FirstOrDefault(r => r.roomName == Text(arg, "roomName"));
                        if (user != null && room != null && room != session.Room)
                        {
                            Leave(session, outbox);
                            Join(session, room, outbox);
                        }
                        break;
                    case "sendRoomMessage":
                        Relay(outbox, user, "receiveRoomMessage", new { user, text, targetServer = data.serverId, targetRoom = session.Room.roomName, targetGuildId = (string)null },
                            s => s.Room == session.Room);
                        break;
                    case "sendGuildMessage":
                        Relay(outbox, user, "receiveGuildMessage", new { user, text, targetServer = data.serverId, targetRoom = (string)null, targetGuildId = user.guildId },
                            s => s == session || user.guildId != null && s.User.guildId == user.guildId);
                        break;
                    case "sendPrivateMessage":
                    case "sendBattleMessage":
                        // the sender shows its own whisper itself: only the target gets it
                        string target = Text(arg, "targetUserId");
                        Relay(outbox, user, name == "sendPrivateMessage" ? "receivePrivateMessage" : "receiveBattleMessage",
                            new { user, text, targetServer = data.serverId, targetRoom = (string)null, targetGuildId = (string)null },
                            s => s.User.userId == target);
                        break;
                    case "blockUser":
                        session.Blocked.Add(Text(arg, "blockedUserId"));
                        break;
                    case "joinPvpLobbyDataChannel":
                        string file = Path.Combine(dataFolder, "chat", "pvpLobbyData.json");
                        if (File.Exists(file))
                            Emit(outbox, session, "receivePvpLobbyData", new { targetServerId = Text(arg, "serverId"), pvpCompleteLobbyDataJSONString = File.ReadAllText(file) });
                        else
                            Log("no data file " + file);
                        break;
                }
            }
            return outbox;
        }

        void Join(Session session, Room room, List<KeyValuePair<Session, string>> outbox)
        {
            session.Room = room;
            Emit(outbox, session, "localRoomInfo", RoomInfo(room));
            foreach (var other in sessions.Where(s => s != session && s.User != null && s.Room == room))
                Emit(outbox, other, "localRoomUserJoined", new { user = session.User });
        }

        void Leave(Session session, List<KeyValuePair<Session, string>> outbox)
        {
            if (session.Room != null)
                foreach (var other in sessions.Where(s => s != session && s.User != null && s.Room == session.Room))
                    Emit(outbox, other, "localRoomUserLeft", new { user = session.User });
            session.Room = null;
        }

        /// <summary>The room with its fixed users and the logged-in users in it.</summary>
        object RoomInfo(Room room)
        {
            var users = room.users.Concat(sessions.Where(s => s.User != null && s.Room == room).Select(s => s.User))
                .GroupBy(u => u.userId).Select(g => g.First()).ToArray();
            return new { room.roomName, room.displayName, room.locale, users };
        }

        /// <summary>To every logged-in session that matches and has not blocked the sender.</summary>
        void Relay(List<KeyValuePair<Session, string>> outbox, User sender, string name, object payload, Func<Session, bool> to)
        {
            foreach (var s in sessions.Where(s => s.User != null && !s.Blocked.Contains(sender.userId) && to(s)))
                Emit(outbox, s, name, payload);
        }

        static void Emit(List<KeyValuePair<Session, string>> outbox, Session session, string name, object payload)
        {
            string frame = "5:::" + JsonSerializer.Serialize(new { name, args = new[] { payload } }, JsonOptions);
            outbox.Add(new KeyValuePair<Session, string>(session, frame));
        }

        static string Text(JsonElement arg, string property)
        {
            JsonElement value;
            return arg.ValueKind == JsonValueKind.Object && arg.TryGetProperty(property, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        static async Task Deliver(List<KeyValuePair<Session, string>> outbox)
        {
            foreach (var entry in outbox)
                await Send(entry.Key, entry.Value);
        }

        static async Task Send(Session session, string frame)
        {
            await session.SendLock.WaitAsync();
            try
            {
                if (session.Socket.State == WebSocketState.Open)
                    await session.Socket.SendAsync(Encoding.UTF8.GetBytes(frame), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
            }
            finally
            {
                session.SendLock.Release();
            }
        }

        static async Task<string> Receive(WebSocket socket)
        {
            var buffer = new byte[8192];
            using var text = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                    return null;
                text.Write(buffer, 0, result.Count);
            }
            while (!result.EndOfMessage);
            return Encoding.UTF8.GetString(text.ToArray());
        }

        void Log(string line)
        {
            lock (log) log.WriteLine("[chat] " + line);
        }
    }
}
