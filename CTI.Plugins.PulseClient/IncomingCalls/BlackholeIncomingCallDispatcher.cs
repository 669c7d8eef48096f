/*
 * Turns websocket call events into IncomingCall events for the configured Pulse user. Start
 * attaches the socket's message, error, close and open handlers and starts a background ping every
 * 30 seconds that runs until Dispose cancels _cts. HandleMessage deserializes each frame and logs
 * subscription replies. For a CHANNEL_CREATE event whose direction is "outbound" and whose
 * presence_id user part equals the configured one, it builds an IncomingCall and raises it only if
 * the cache did not already hold its Id. HandleClose reconnects after abnormal closes, sharing the
 * retry count with the open handler that resets it. Nothing is handled until Start is called.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CTI.Core.IncomingCalls;
using CTI.Core.IncomingCalls.Dispatcher;
using log4net;
using Newtonsoft.Json;
using WebSocketSharp;

namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public class BlackholeIncomingCallDispatcher : IIncomingCallDispatcher
    {
        private WebSocket _ws;
        /// <summary>
        /// Counts reconnect attempts made by HandleClose since the socket last opened, so five
        /// failed attempts in a row end the dispatcher.
        /// </summary>
        private int retry;
        /// <summary>
        /// Cancelled only by Dispose; the ping loop checks it after its current 30-second sleep, so
        /// the loop can outlive Dispose by up to that long.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly ILog _logger = LogManager.GetLogger(typeof(BlackholeIncomingCallDispatcher));
        /// <summary>
        /// Suppresses repeats: HandleMessage raises a call only when GetOrCreate returns false for
        /// its Id, and logs it as a duplicate otherwise.
        /// </summary>
        private IncomingCallCache<IncomingCall> _incomingCallCache = new IncomingCallCache<IncomingCall>();

        public event EventHandler<IncomingCallEventArgs> IncomingCall;

        public BlackholeIncomingCallDispatcher(WebSocket ws)
        {
            _ws = ws;
            retry = 0;
        }

        public void Dispose()
        {
            try
            {
                _cts.Cancel();
                // A normal close, so HandleClose does not reconnect a disposed dispatcher.
                _ws.Close(CloseStatusCode.Normal);
            }
            catch
            {
            }
        }

        public void Start()
        {
            _ws.OnMessage += HandleMessage;
            _ws.OnError += HandleError;
            _ws.OnClose += HandleClose;
            // Any successful open, including one made by HandleClose, puts the count back to zero,
            // so a later drop again gets five attempts.
            _ws.OnOpen += (sender, e) => retry = 0;

            // Ping Pong
            var token = _cts.Token;
            const int Delay = 30000;
            Task.Factory.StartNew(() =>
            {
                // The loop runs until Dispose, so pinging goes on over a drop and reconnect.
                while (!token.IsCancellationRequested)
                {
                    Thread.Sleep(Delay);
                    try
                    {
                        // Errors from pinging a closed or reconnecting socket are swallowed so the
                        // loop keeps going.
                        _ws.Ping();
                    }
                    catch
                    {
                    }
                }
            });
        }

        public void HandleMessage(object sender, MessageEventArgs e)
        {
            // The concrete type comes from BlackholeMessageConverter; a frame with an action or
            // event name it does not map makes this call throw inside the socket's message
            // callback, before the debug line below is written.
            var message = JsonConvert.DeserializeObject<BlackholeMessage>(e.Data);

            _logger.Debug($"Received incoming message {message.GetType().FullName}: {e.Data}");

            if (message is Reply reply)
            {
                _logger.Info($"Subscription Successful: {String.Join(", ", reply.data.subscribed)}");
            } 
            else if (message is ChannelEvent channelEvent)
            {
                if (channelEvent.name == "CHANNEL_CREATE" && message is ChannelCreateEvent eventData)
                {
                    // Example: a presence_id of "1001@realm" gives "1001", which must equal the
                    // configured user's presence_id; a value with no '@' is compared whole.
                    if (eventData.data.call_direction == "outbound" && eventData.data.presence_id.Split('@').First() == GlobalVar.pulseClientConfiguration.PulseUser.data.presence_id)
                    {           
                        var args = new IncomingCallEventArgs(new IncomingCall());
                        try
                        {
                            args.IncomingCall.Id = Guid.Parse(eventData.data.call_id);
                        } catch (Exception ex)
                        {
                            _logger.InfoFormat("Parsing call_id failed: " + ex.Message);
                            // A call_id that is not a GUID gets a fresh random Id, so each repeat
                            // of that event gets a new Id and passes the cache check.
                            args.IncomingCall.Id = Guid.NewGuid();
                        }
                        args.IncomingCall.PhoneNumber = eventData.data.caller_id_number;

                        if(!_incomingCallCache.GetOrCreate(args.IncomingCall.Id, args.IncomingCall))
                        {
                            _logger.Info($"Received incoming call {args.IncomingCall.Id} from {args.IncomingCall.PhoneNumber}");
                            // With no subscribers nothing is raised, yet the Id stays cached, so a
                            // later repeat is still logged as a duplicate.
                            IncomingCall?.Invoke(this, args);
                        } else
                        {
                            _logger.Info($"Received incoming call {args.IncomingCall.Id} from {args.IncomingCall.PhoneNumber} - DUPLICATE");
                        }
                    }
                }
            }
        }

        public void HandleError(object sender, ErrorEventArgs e)
        {
            _logger.ErrorFormat("Received websocket error: {0} - {1}", e.Message, e.Exception.Message);
        }

        public void HandleClose(object sender, CloseEventArgs e)
        {
            _logger.ErrorFormat("WebSocket unexpectedly Closed ({0}): {1}", e.Code, e.Reason);

            //if we should close, just return
            if (e.Code == (ushort)CloseStatusCode.Away) return;
            if (e.Code == (ushort)CloseStatusCode.Normal) return;

            // Example: abnormal closes one to five each add one and reconnect; the sixth abnormal
            // close in a row without an open finds retry at 5 and disposes.
            if (retry < 5)
            {
                retry++;
                // Blocks the close callback for 5 s before reconnecting; a failed Connect raises
                // another close and counts again, a successful one resets the count.
                System.Threading.Thread.Sleep(5000);
                _ws.Connect();
            } 
            else
            {
                _ws.Log.Error("Websocket reconnecting has failed.");
                Dispose();
            }
        }
    }
}
