// Stand-in for the Fleck WebSocket server library, which no package registry serves: only the
// members that src/Helper/WebSocket.cs calls, handing the real work on to websocket-sharp.
using System;

namespace Fleck
{
    public enum LogLevel
    {
        Debug
    }

    public static class FleckLog
    {
        public static LogLevel Level { get; set; }
    }

    public interface IWebSocketConnection
    {
        Action OnOpen { get; set; }
        Action OnClose { get; set; }
        Action<string> OnMessage { get; set; }
        void Send(string message);
        void Send(byte[] message);
    }

    public class WebSocketServer
    {
        private readonly string _location;

        public WebSocketServer(string location, bool supportDualStack)
        {
            _location = location;
        }

        /// <summary>Listens where the location says; config is handed each new client connection.</summary>
        public void Start(Action<IWebSocketConnection> config)
        {
            Uri uri = new Uri(_location);
            var server = new WebSocketSharp.Server.WebSocketServer(uri.GetLeftPart(UriPartial.Authority));
            server.Log.Level = (WebSocketSharp.LogLevel)Enum.Parse(typeof(WebSocketSharp.LogLevel), FleckLog.Level.ToString());
            server.AddWebSocketService(uri.AbsolutePath, () =>
            {
                // Like the library it stands for, take no extension such as per-message compression.
                var connection = new Connection { IgnoreExtensions = true };
                config(connection);
                return connection;
            });
            server.Start();
        }

        private class Connection : WebSocketSharp.Server.WebSocketBehavior, IWebSocketConnection
        {
            private Action _onOpen = () => { };
            private Action _onClose = () => { };
            private Action<string> _onMessage = message => { };

            Action IWebSocketConnection.OnOpen { get { return _onOpen; } set { _onOpen = value; } }
            Action IWebSocketConnection.OnClose { get { return _onClose; } set { _onClose = value; } }
            Action<string> IWebSocketConnection.OnMessage { get { return _onMessage; } set { _onMessage = value; } }

            void IWebSocketConnection.Send(string message) { Send(message); }
            void IWebSocketConnection.Send(byte[] message) { Send(message); }

            protected override void OnOpen() { _onOpen(); }
            protected override void OnClose(WebSocketSharp.CloseEventArgs e) { _onClose(); }
            protected override void OnMessage(WebSocketSharp.MessageEventArgs e) { _onMessage(e.Data); }
        }
    }
}
