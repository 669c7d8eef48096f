/*
 * Reports an incoming call to the Realworks web service with one GET request, which carries all
 * call data as path segments. The URL is logged with the auth key masked. A 400 reply is logged as
 * a refusal and other web errors as errors; none are rethrown, and an error response is closed.
 * Exceptions other than WebException, including those raised while building the id, reach the
 * caller.
 */
using CTI.Core.IncomingCalls;
using CTI.Core.IncomingCalls.Notifications;
using System;
using System.IO;
using System.Net;
using log4net;

namespace CTI.Plugins.Realworks
{
    internal class IncomingCallNotifier : IIncomingCallNotifier
    {
        private IncomingCall _lastIncomingCall;
        private readonly string _realworksUrl;
        private readonly string _serverId;
        private readonly string _ownerId;
        private readonly string _authKey;
        private readonly string _internalNumber;
        private readonly int _realworksNumberFormat;

        private readonly ILog _logger = LogManager.GetLogger(typeof(IncomingCallNotifier));

        public IncomingCallNotifier(string ownerId, string serverId, string authKey, int realworksNumberFormat, string internalNumber, string realworksUrl = "https://crm.realworks.nl/webservices/rest/ippbx/signaleergesprek")
        {
            _ownerId = ownerId;
            _serverId = serverId;
            _authKey = authKey;
            _realworksNumberFormat = realworksNumberFormat;
            _internalNumber = internalNumber;
            _realworksUrl = realworksUrl;
        }


        public event EventHandler<IncomingCallActionEventArgs> RequestAction;

        public void NotifyOfIncomingCall(IncomingCall incomingCall)
        {
            _lastIncomingCall = incomingCall;
            long incomingCallId;

            // Derives a numeric call id from the Guid. Its first 8 bytes are read as an Int64, and
            // characters 1 to 9 of the decimal text are taken, skipping the first, which is a
            // minus sign for negatives. For example, -1234567890123 gives "123456789". Text
            // shorter than 10 characters makes Substring throw ArgumentOutOfRangeException.
            long.TryParse(BitConverter.ToInt64(_lastIncomingCall.Id.ToByteArray(), 0).ToString().Substring(1, 9), out incomingCallId);
            // "+31201234567" becomes "0031201234567".
            var callerNumber = _lastIncomingCall.PhoneNumber.Replace("+", "00");
            var numberFormat = 2;
            // String interpolation puts this into the URL as "False".
            var requireConfirmation = false;
            // Milliseconds since the Unix epoch. Adding .5 before the cast truncates toward zero,
            // which rounds to the nearest value, so 1.5 ms becomes 2.
            var timestamp = (long)((DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds + .5);

            _logger.Info($"Received incoming call {incomingCallId} from {callerNumber}");
            try
            {
                var uriString = $"{_realworksUrl}/{_ownerId}/{_serverId}/{_authKey}/{incomingCallId}/{callerNumber}/{_internalNumber}/{numberFormat}/{requireConfirmation}/{timestamp}/";
                var webRequest = WebRequest.Create(uriString) as HttpWebRequest;
                webRequest.Method = "GET";
                var loggedUri = webRequest.RequestUri.ToString();
                // An empty key is skipped, because Replace throws ArgumentException for an empty
                // old value.
                _logger.Info("uri: " + (string.IsNullOrEmpty(_authKey) ? loggedUri : loggedUri.Replace(_authKey, "***")));
                using (var response = webRequest.GetResponse() as HttpWebResponse)
                {
                    // A success code other than 200, such as 204, becomes a WebException with no
                    // Response, which the catch below logs as an unknown error.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new WebException($"Expected status code 200, got {response.StatusCode}");
                    }
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        _logger.Debug("Response status: " + streamReader.ReadToEnd());
                    }
                }
            }
            catch (WebException wex)
            {
                // Response is null for failures without an HTTP reply, such as a refused
                // connection.
                var httpResponse = wex.Response as HttpWebResponse;
                if ( httpResponse != null && httpResponse.StatusCode == HttpStatusCode.BadRequest)
                {
                    // 400 means the website responded correctly, but does not like our request, typically
                    // when accesskeys are invalid
                    _logger.Info("The request to the Realworks API was refused.", wex);
                }
                else
                {
                    _logger.Error("An unknown error occurred while contacting Realworks API. ", wex);

                    if (httpResponse != null)
                    {
                        _logger.Error("Response status code: " + httpResponse.StatusCode);
                    }
                }


                // Closing the error response frees its connection; a failure to close is ignored.
                if (httpResponse != null)
                {
                    try { httpResponse.Close(); } catch { }
                }
            }
        }
    }
}
