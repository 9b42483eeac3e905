/*
 * Connects a WebSocket to the URL from the operator's input and returns, on each evaluation, the
 * text of every message received since the previous evaluation. Eval rebuilds the socket whenever
 * the URL differs from the stored one. Once the socket opens, it sends a fixed JSON start request.
 * Message callbacks append to a shared StringBuilder, and Eval reads and clears it under the same
 * lock, so each message is returned once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Garnovik.Core.OperatorPartTraits;

namespace Garnovik.Core.ID52158493_c00e_488e_b9f4_16b5bdbf32b3
{
    public class Class_WebSocket : OperatorPart.Function, ITimeAccessor, IInvalidatable
    {
        private static ManualResetEvent m_ClosedEvent = new ManualResetEvent(false);
        private const int m_TimerSpan = 5;

        private WebSocket4Net.WebSocket _webSocket = null;
        private string _url = System.String.Empty;
        
        private StringBuilder _resultBuilder = new StringBuilder();

        private void setupWebSocket(string url)
        {
            // teardown old websocket if one exists
            if (_webSocket != null)
            {
                // Handlers are detached before closing, so the old socket's later events can't
                // reach this instance or its buffer.
                _webSocket.MessageReceived -= HandleReceivedMessage;
                _webSocket.Closed -= this.websocket_Closed;
                _webSocket.Error -= this.websocket_Error;
                _webSocket.Opened -= websocket_Opened;
                _webSocket.Close();
            }

            // create new websocket and setup callbacks
            _webSocket = new WebSocket4Net.WebSocket(url);
            // Storing the URL lets Eval skip rebuilding while the input stays the same.
            _url = url;
            _webSocket.MessageReceived += HandleReceivedMessage;
            _webSocket.Closed += this.websocket_Closed;
            _webSocket.Error += this.websocket_Error;
            _webSocket.Opened += websocket_Opened;
            _webSocket.Open();     
        }

        void websocket_Opened(object sender, EventArgs e)
        {
            lock (_resultBuilder)
            {
                // The fields are fixed literals, joined by string concatenation into one JSON
                // object with no escaping.
                string timestamp = "5711";
                string game = "53";
                string action = "start";
                string message = "{\"Timestamp\":\"" + timestamp + "\",\"Game\":\"" + game + "\",\"Action\":\"" + action + "\"}";
                _webSocket.Send(message);
            }
        }

        void websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
        }

        void websocket_Closed(object sender, EventArgs e)
        {
        }

        private void HandleReceivedMessage(object sender, WebSocket4Net.MessageReceivedEventArgs args)
        {
            lock (_resultBuilder)
            {
                // Messages are appended with no separator, so "a" then "b" are returned as "ab".
                _resultBuilder.Append(args.Message);
            }
        }

        public override OperatorPartContext Eval(OperatorPartContext context, List<OperatorPart> inputs, int outputIdx)
        {
            string url = inputs[(int)InputId.URL].Eval(context).Text;

            // url has been changed, setup new websocket
            if (url != _url)
                setupWebSocket(url);

            lock (_resultBuilder)
            {
                // Reading and clearing inside one lock means a message arriving between the two
                // steps is neither lost nor returned twice.
                context.Text = _resultBuilder.ToString();
                _resultBuilder.Clear();
            }

            return context;
        }

        private enum InputId
        {
            URL
        }
    }
}
