// Working replacement for the SocketIO4Net client (SocketIOClient.Client): speaks socket.io 0.9
// (HTTP handshake GET /socket.io/1/, then frames "type:id:endpoint:data" on a WebSocket at
// /socket.io/1/websocket/<sid>) over System.Net.WebSockets.ClientWebSocket, and raises its events
// on its own thread as the old client did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using SocketIOClient.Messages;

namespace SocketIOClient
{
    /// <summary>
    /// Resolves the URL through HostMap once, at construction, using the first entry that matches
    /// the exact host or a "*.suffix" key. Connect then does the HTTP handshake, takes the session
    /// id before the first colon and opens the WebSocket. Only if that succeeds does it start a
    /// background thread, which reads frames, answers heartbeats with "2::", drops ACK and Noop,
    /// and raises Message for the rest. Error is raised for a failed handshake, send or frame
    /// parse. When reading stops without Close or a server Disconnect, the thread raises
    /// ConnectionRetryAttempt and reopens up to RetryConnectionAttempts times, one second apart. It
    /// raises SocketConnectionClosed only if every try fails. Send writes under a lock and skips
    /// silently when the client is closed or the socket is not open.
    /// </summary>
    public class Client : IDisposable
    {
        /// <summary>
        /// Points hosts at other base addresses, e.g. HostMap["chat.server.example"] =
        /// "http://127.0.0.1:PORT" ("*.example" stands for every host under it), so the caller keeps its URL.
        /// </summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly Uri uri;
        readonly object sendLock = new object();
        ClientWebSocket socket;
        volatile bool closed;

        public Client(string url)
        {
            uri = MapHost(new Uri(url));
        }

        public event EventHandler<MessageEventArgs> Message;
        public event EventHandler<ErrorEventArgs> Error;
        /// <summary>Raised when the connection is lost and every retry failed.</summary>
        public event EventHandler SocketConnectionClosed;
        /// <summary>Raised before each new try after the connection was lost.</summary>
        public event EventHandler ConnectionRetryAttempt;

        public int RetryConnectionAttempts { get; set; } = 3;

        public bool IsConnected
        {
            get { var s = socket; return s != null && s.State == WebSocketState.Open; }
        }

        /// <summary>Handshake and WebSocket open happen here; a failure raises Error. The server's
        /// "1::" arrives as a Connect message.</summary>
        public void Connect()
        {
            if (closed || IsConnected || !Open())
                return;
            new Thread(Run) { IsBackground = true, Name = "SocketIOClient" }.Start();
        }

        public void Emit(string eventName, object payload)
        {
            var message = new JsonEncodedEventMessage { name = eventName, args = payload == null ? new object[0] : new[] { payload } };
            Send("5:::" + JsonSerializer.Serialize(message, JsonOptions));
        }

        public void Close()
        {
            if (closed)
                return;
            Send("0::");
            closed = true;
            var s = socket;
            try
            {
                if (s != null && s.State == WebSocketState.Open)
                    s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, new CancellationTokenSource(1000).Token).Wait();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            Close();
            if (socket != null)
                socket.Dispose();
        }

        static Uri MapHost(Uri url)
        {
            foreach (var entry in HostMap)
            {
                string key = entry.Key;
                if (url.Host.Equals(key, StringComparison.OrdinalIgnoreCase)
                    || key.StartsWith("*.") && url.Host.EndsWith(key.Substring(1), StringComparison.OrdinalIgnoreCase))
                    return new Uri(entry.Value);
            }
            return url;
        }

        bool Open()
        {
            try
            {
                string handshake = Http.GetStringAsync(new Uri(uri, "/socket.io/1/?t=" + DateTime.UtcNow.Ticks)).Result;
                var address = new UriBuilder(uri) { Scheme = uri.Scheme == "https" ? "wss" : "ws", Path = "/socket.io/1/websocket/" + handshake.Split(':')[0] };
                var s = new ClientWebSocket();
                s.ConnectAsync(address.Uri, new CancellationTokenSource(5000).Token).Wait();
                var old = socket;
                socket = s;
                if (old != null)
                    old.Dispose();
                return true;
            }
            catch (Exception e)
            {
                OnError(e);
                return false;
            }
        }

        /// <summary>The client's own thread: reads frames; when the connection is lost it tries again
        /// RetryConnectionAttempts times, then gives up with SocketConnectionClosed.</summary>
        void Run()
        {
            while (true)
            {
                try
                {
                    string frame;
                    while (!closed && (frame = Receive(socket)) != null)
                        Handle(frame);
                }
                catch (Exception)
                {
                }
                if (closed)
                    return;
                bool back = false;
                for (int i = 0; i < RetryConnectionAttempts && !back && !closed; i++)
                {
                    Raise(ConnectionRetryAttempt);
                    Thread.Sleep(1000);
                    back = !closed && Open();
                }
                if (!back)
                {
                    if (!closed)
                        Raise(SocketConnectionClosed);
                    closed = true;
                    return;
                }
            }
        }

        static string Receive(ClientWebSocket s)
        {
            var buffer = new byte[8192];
            using (var text = new MemoryStream())
            {
                WebSocketReceiveResult result;
                do
                {
                    result = s.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    if (result.MessageType == WebSocketMessageType.Close)
                        return null;
                    text.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                return Encoding.UTF8.GetString(text.ToArray());
            }
        }

        void Handle(string frame)
        {
            IMessage message;
            try
            {
                message = Messages.Message.Parse(frame);
            }
            catch (Exception e)
            {
                OnError(e);
                return;
            }
            switch (message.MessageType)
            {
                case SocketIOMessageTypes.Heartbeat:
                    Send("2::");
                    break;
                case SocketIOMessageTypes.ACK:
                case SocketIOMessageTypes.Noop:
                    break;
                case SocketIOMessageTypes.Disconnect:
                    // the server ends the session: no retry
                    closed = true;
                    OnMessage(message);
                    break;
                default:
                    OnMessage(message);
                    break;
            }
        }

        void OnMessage(IMessage message)
        {
            var handler = Message;
            if (handler != null)
                handler(this, new MessageEventArgs(message));
        }

        void OnError(Exception e)
        {
            var handler = Error;
            if (handler != null)
                handler(this, new ErrorEventArgs(e.GetBaseException().Message, e));
        }

        void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        void Send(string frame)
        {
            lock (sendLock)
            {
                var s = socket;
                if (closed || s == null || s.State != WebSocketState.Open)
                    return;
                try
                {
                    s.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(frame)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                }
                catch (Exception e)
                {
                    OnError(e);
                }
            }
        }
    }
}
