/*
 * Builds a dispatcher over a websocket to one fixed URL. The open handler sends three subscribe
 * requests, for CHANNEL_CREATE, CHANNEL_ANSWER and CHANNEL_DESTROY on the configured account. It
 * reads the auth token and account id from GlobalVar each time the socket opens, so reconnects
 * made by the dispatcher subscribe again with the values current at that moment. The socket is
 * connected before the dispatcher exists, and the dispatcher's message handler is attached only in
 * its Start, so replies that arrive in between do not reach it.
 */
using System;
using WebSocketSharp;
using CTI.Plugins.PulseClient.Configuration;
using Newtonsoft.Json;

namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public class BlackholeIncomingCallDispatcherFactory
    {
        private readonly string _webSocketUrl;

        public BlackholeIncomingCallDispatcherFactory(string webSocketUrl)
        {
            _webSocketUrl = webSocketUrl;
        }

        public BlackholeIncomingCallDispatcher CreateDispatcher(PulseClientConfiguration clientConfiguration)
        {
            
            var ws = new WebSocket(_webSocketUrl);

            // Attached before Connect so the first open already sends the subscriptions.
            ws.OnOpen += ((sender, e) =>
            {
                ws.Send(JsonConvert.SerializeObject(new SubscribeMessage
                {
                    action = "subscribe",
                    auth_token = GlobalVar.pulseClientToken.auth_token,
                    request_id = Guid.NewGuid().ToString(),
                    data = new SubscribeMessage.Data
                    {
                        account_id = GlobalVar.pulseClientConfiguration.AccountId,
                        binding = "call.CHANNEL_CREATE.*"
                    }
                }));
                ws.Send(JsonConvert.SerializeObject(new SubscribeMessage
                {
                    action = "subscribe",
                    auth_token = GlobalVar.pulseClientToken.auth_token,
                    request_id = Guid.NewGuid().ToString(),
                    data = new SubscribeMessage.Data
                    {
                        account_id = GlobalVar.pulseClientConfiguration.AccountId,
                        binding = "call.CHANNEL_ANSWER.*"
                    }
                }));
                ws.Send(JsonConvert.SerializeObject(new SubscribeMessage
                {
                    action = "subscribe",
                    auth_token = GlobalVar.pulseClientToken.auth_token,
                    request_id = Guid.NewGuid().ToString(),
                    data = new SubscribeMessage.Data
                    {
                        account_id = GlobalVar.pulseClientConfiguration.AccountId,
                        binding = "call.CHANNEL_DESTROY.*"
                    }
                }));
            });
            ws.Connect();

            // The caller must still call Start on the returned dispatcher.
            return new BlackholeIncomingCallDispatcher(ws);
        }
    }
}
