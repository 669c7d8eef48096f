using CTI.Core;
using CTI.Core.IncomingCalls.Dispatcher;
using CTI.Core.OutgoingCalls;
using log4net;
using System.Timers;
using System.Collections.Generic;
using System;
using System.Threading;
using CTI.Plugins.PulseClient;
using CTI.Plugins.PulseClient.IncomingCalls;
using CTI.Plugins.PulseClient.Configuration;
using log4net.Appender;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CTI.Plugins.PulseClient
{
    public class PulseClientPlugin : BaseSolveviaCtiPlugin
    {
        static ILog _logger = LogManager.GetLogger(typeof(PulseClientPlugin));
        private IApiClient _apiClient;
        private IApiClientInit _apiClientInit;
        private readonly string _pulseApiUrl;
        private readonly string _pulseCredentialHash;
        private readonly string _pulseWebSocketUrl;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private BlackholeIncomingCallDispatcher _dispatcher;
        private System.Timers.Timer _timer;
        
        /// <summary>
        /// Initialize a new plugin instance
        /// </summary>
        /// <param name="pulseApiUrl">The base URI to the PulseAPI</param>
        /// <param name="pulseCredentialHash"></param>
        /// <param name="pulseWebSocketUrl">The address of the event socket</param>
        public PulseClientPlugin(string pulseApiUrl, string pulseCredentialHash, string pulseWebSocketUrl)
        {
            _pulseApiUrl = pulseApiUrl;
            _pulseCredentialHash = pulseCredentialHash;
            _pulseWebSocketUrl = pulseWebSocketUrl;
        }

        /// <summary>
        /// Start the background task polling for incoming calls
        /// </summary>
        public override void Boot()
        {
            // The order matters. The token must be stored before HttpApiClient is built and before
            // the timer can fire, because both read GlobalVar.pulseClientToken.
            _apiClientInit = new HttpApiClientInit(_pulseApiUrl, _pulseCredentialHash);
            GlobalVar.pulseClientToken = _apiClientInit.RequestPulseToken();
            GlobalVar.pulseApiUrl = _pulseApiUrl;

            // refreshtoken every 10 min
            _timer = new System.Timers.Timer();
            _timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // 600000 ms is 10 minutes. AutoReset keeps it repeating until Shutdown disposes it.
            _timer.Interval = 600000;
            _timer.Enabled = true;

            // Forceer reinitialize als netwerk terugkomt
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler((sender, args) =>
            {
                // Any return of connectivity restarts the whole application. Exit code 1 follows
                // Restart so the current process ends at once.
                if (args.IsAvailable)
                {
                    _logger.Info("Network Changed. Forcing Reinitialization");
                    System.Windows.Forms.Application.Restart();
                    System.Environment.Exit(1);
                }
            });


            _apiClient = new HttpApiClient(_pulseApiUrl, GlobalVar.pulseClientToken.auth_token);
            // GetClientConfiguration also writes GlobalVar itself. It is called again below, which
            // repeats all the HTTP requests.
            GlobalVar.pulseClientConfiguration = _apiClient.GetClientConfiguration();

            var factory = new BlackholeIncomingCallDispatcherFactory(_pulseWebSocketUrl);
            _dispatcher = factory.CreateDispatcher(_apiClient.GetClientConfiguration());

            return;
        }

        static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Builds a new client from GlobalVar each time and keeps the refreshed token there, so
            // the next tick and the event socket use it.
            var apiClient = new HttpApiClient(GlobalVar.pulseApiUrl, GlobalVar.pulseClientToken.auth_token);
            try
            {
                GlobalVar.pulseClientToken = apiClient.RefreshPulseToken();
            }
            catch (InvalidCredentialsException e2)
            {
                // Only InvalidCredentialsException triggers a restart. Other refresh failures are
                // thrown on the timer thread and are not logged here.
                _logger.Warn("Cought a cold InvalidCredentialsException. Forcing Reinitialization", e2);
                System.Windows.Forms.Application.Restart();
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Stop the background task
        /// </summary>
        public override void Shutdown()
        {
            _timer?.Dispose();
            if (_dispatcher != null)
            {
                _dispatcher.Dispose();
            }
        }
        
        /// <summary>
        /// Get the Incoming Call Dispatcher
        /// </summary>
        /// <returns>Incoming Call Dispatcher</returns>
        public override IEnumerable<IIncomingCallDispatcher> GetIncomingCallDispatchers()
        {
            // Until Boot has finished, this returns an array holding null.
            return new[] { _dispatcher };
        }

        /// <summary>
        /// Enable the default dialing.
        /// </summary>
        /// <returns>Yes, it will invoke the <see cref="IApiClient.DialNumber"/> method.</returns>
        public override IEnumerable<IDialer> GetDialers()
        {
            return new[] { _apiClient };
        }
        
    }
}
