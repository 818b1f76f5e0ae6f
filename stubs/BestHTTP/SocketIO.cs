// Stand-in for BestHTTP's Socket.IO client (BestHTTP.SocketIO...): the connection is the SocketIOClient package's; events reach the handlers on the loop's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.JsonEncoders;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json;
using UnityEngine;

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes { Polling, WebSocket }
}

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }

    public sealed class DefaultJSonEncoder : IJsonEncoder
    {
        /// <summary>
        /// This stub decodes with Newtonsoft, so nested objects and arrays arrive as JObject and
        /// JArray values. BestHTTP's default encoder gives Dictionary&lt;string, object&gt; and
        /// List&lt;object&gt; instead.
        /// </summary>
        public List<object> Decode(string json) => JsonConvert.DeserializeObject<List<object>>(json);
        public string Encode(List<object> obj) => JsonConvert.SerializeObject(obj);
    }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public class SocketOptions
    {
        public bool AutoConnect { get; set; } = true;
        public TransportTypes ConnectWith { get; set; } = TransportTypes.Polling;
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
    }

    public class Packet
    {
        public string EventName { get; }
        public string Payload { get; }   // the JSON array sent: [eventName, args...]
        internal Packet(string eventName, string payload) { EventName = eventName; Payload = payload; }
    }

    public class SocketManager
    {
        public Uri Uri { get; }
        public SocketOptions Options { get; }
        public IJsonEncoder Encoder { get; set; } = new DefaultJSonEncoder();

        readonly Dictionary<string, Socket> sockets = new Dictionary<string, Socket>();
        bool opened;

        // The environment variable GAME_SERVER_URL, when set, replaces the scheme, host and port of uri.
        public SocketManager(Uri uri, SocketOptions options)
        {
            string over = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(over))
            {
                var o = new Uri(over);
                uri = new UriBuilder(uri) { Scheme = o.Scheme, Host = o.Host, Port = o.Port }.Uri;
            }
            Uri = uri;
            Options = options ?? new SocketOptions();
            if (Options.AutoConnect) Open();
        }

        public Socket Socket => GetSocket("/");

        public Socket GetSocket() => GetSocket("/");

        public Socket GetSocket(string nsp)
        {
            if (!sockets.TryGetValue(nsp, out Socket s))
            {
                sockets[nsp] = s = new Socket(this, nsp);
                if (opened) s.Connect();
            }
            return s;
        }

        public void Open()
        {
            if (opened) return;
            opened = true;
            GetSocket("/");
            foreach (Socket s in sockets.Values) s.Connect();
        }

        public void Close()
        {
            opened = false;
            foreach (Socket s in sockets.Values) s.Disconnect();
        }
    }

    public class Socket
    {
        public SocketManager Manager { get; }
        public string Namespace { get; }
        public bool IsOpen => client != null && client.Connected;

        readonly Dictionary<string, List<(SocketIOCallback callback, bool once)>> handlers = new Dictionary<string, List<(SocketIOCallback, bool)>>();
        readonly List<object[]> offline = new List<object[]>();   // emitted before the connection, sent on connect
        SocketIOClient.SocketIO client;
        volatile bool wasConnected;

        internal Socket(SocketManager manager, string nsp)
        {
            Manager = manager;
            Namespace = nsp;
        }

        public void On(string eventName, SocketIOCallback callback) => Add(eventName, callback, false);

        public void Once(string eventName, SocketIOCallback callback) => Add(eventName, callback, true);

        void Add(string eventName, SocketIOCallback callback, bool once)
        {
            if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<(SocketIOCallback, bool)>();
            list.Add((callback, once));
        }

        // The args go through the manager's Encoder, as the library sends them: [eventName, args...].
        public Socket Emit(string eventName, params object[] args)
        {
            var all = new List<object> { eventName };
            all.AddRange(args ?? new object[0]);
            string json = (Manager.Encoder ?? new DefaultJSonEncoder()).Encode(all);
            object[] data = JsonDocument.Parse(json).RootElement.EnumerateArray().Skip(1).Select(e => (object)e.Clone()).ToArray();
            lock (offline)
            {
                if (!IsOpen)
                {
                    offline.Add(new object[] { eventName, data });
                    return this;
                }
            }
            Send(eventName, data);
            return this;
        }

        void Send(string eventName, object[] data)
        {
            client.EmitAsync(eventName, data).ContinueWith(t =>
            {
                // A failed emit only goes to the log, and no handler hears of it.
                if (t.IsFaulted) Loop.Post(() => Debug.Log("SocketIO: emit " + eventName + " failed: " + t.Exception.GetBaseException().Message));
            });
        }

        internal void Connect()
        {
            if (client != null) return;
            var uri = Manager.Uri;
            var server = new Uri(uri.GetLeftPart(UriPartial.Authority) + (Namespace == "/" ? "" : Namespace));
            var options = new SocketIOClient.SocketIOOptions
            {
                Path = uri.AbsolutePath.TrimEnd('/').Length > 0 ? uri.AbsolutePath.TrimEnd('/') : "/socket.io",
                Transport = Manager.Options.ConnectWith == TransportTypes.WebSocket
                    ? SocketIOClient.Common.TransportProtocol.WebSocket : SocketIOClient.Common.TransportProtocol.Polling,
                ConnectionTimeout = Manager.Options.Timeout,
            };
            client = new SocketIOClient.SocketIO(server, options);
            client.OnConnected += (s, e) =>
            {
                object[][] pending;
                lock (offline)
                {
                    pending = offline.ToArray();
                    offline.Clear();
                }
                foreach (object[] p in pending) Send((string)p[0], (object[])p[1]);
                bool again = wasConnected;
                wasConnected = true;
                Loop.Post(() =>
                {
                    if (again) Fire("reconnect", null);
                    Fire("connect", null);
                });
            };
            client.OnDisconnected += (s, reason) => Loop.Post(() => Fire("disconnect", null, reason));
            // The package also counts the first connection's tries; "reconnecting" is for a lost connection.
            client.OnReconnectAttempt += (s, attempt) =>
            {
                if (wasConnected) Loop.Post(() => Fire("reconnecting", null, attempt));
            };
            client.OnAny((name, ctx) =>
            {
                string raw = ctx.RawText;
                Loop.Post(() =>
                {
                    List<object> decoded = (Manager.Encoder ?? new DefaultJSonEncoder()).Decode(raw);
                    Fire(name, new Packet(name, raw), decoded.Skip(1).ToArray());
                });
                return System.Threading.Tasks.Task.CompletedTask;
            });
            client.ConnectAsync().ContinueWith(t =>
            {
                // A failed connection is only logged, so no "error" event reaches the handlers.
                // BestHTTP fires "error" on such a failure.
                if (t.IsFaulted) Loop.Post(() => Debug.Log("SocketIO: could not connect to " + server + ": " + t.Exception.GetBaseException().Message));
            });
        }

        internal void Disconnect()
        {
            var c = client;
            client = null;
            if (c == null) return;
            c.DisconnectAsync().ContinueWith(_ => c.Dispose());
        }

        void Fire(string eventName, Packet packet, params object[] args)
        {
            if (!handlers.TryGetValue(eventName, out var list)) return;
            foreach (var h in list.ToArray())
            {
                if (h.once) list.Remove(h);
                h.callback(this, packet, args ?? new object[0]);
            }
        }
    }
}
