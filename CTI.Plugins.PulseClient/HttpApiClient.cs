/*
 * Talks to the Pulse HTTP API with an auth token sent in an X-Auth-Token header. It loads the
 * user, the account's caller ID and an optional list of extra caller IDs into a
 * PulseClientConfiguration, refreshes the token and places quick calls. GetClientConfiguration
 * must run before DoDialNumber, because dialing reads the account and user ids from
 * GlobalVar.pulseClientConfiguration. GetUser must run before GetGroups, because GetGroups reads
 * the pulseUser and dynamicCidList fields that GetUser fills.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using log4net;
using CTI.Core.OutgoingCalls;
using System.Net;
using CTI.Plugins.PulseClient.Configuration;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace CTI.Plugins.PulseClient
{
    public class HttpApiClient : IApiClient, IDialer
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(HttpApiClient));
        private readonly string _pulseApiUrl;
        private readonly string _pulseAuthToken;
        /// <summary>
        /// Filled by GetUser from the user record. An empty or null value means there is no extra
        /// list to fetch.
        /// </summary>
        private string dynamicCidList;
        /// <summary>
        /// Holds the last user record GetUser read. GetGroups dereferences it, so it must be set
        /// first.
        /// </summary>
        private PulseUser.Rootobject pulseUser;

        public HttpApiClient(string pulseApiUrl, string token)
        {
            _pulseApiUrl = pulseApiUrl;
            _pulseAuthToken = token;
        }

        /// <summary>
        /// Reads the account, owner and reseller ids from GlobalVar.pulseClientToken, so a token
        /// must already be stored there. C# evaluates arguments left to right, so GetUser runs
        /// before GetGroups and has already set pulseUser. The result is stored in GlobalVar as
        /// well as returned, and each call repeats every request.
        /// </summary>
        public PulseClientConfiguration GetClientConfiguration()
        {
            logger.Debug("Requesting configuration...");
            var pulse = GlobalVar.pulseClientToken;
            var config = new PulseClientConfiguration(pulse.data.account_id, "", pulse.data.owner_id, "", GetUser(pulse.data.account_id, pulse.data.owner_id), "", GetGroups(pulse.data.account_id, pulse.data.owner_id), pulse.data.reseller_id, "", _pulseAuthToken);
            GlobalVar.pulseClientConfiguration = config;
            return config;
        }
        
        private PulseUser.Rootobject GetUser(string accountid, string userid)
        {
            // HttpWebRequest.GetResponse throws WebException for error statuses such as 401 or
            // 500. The status check below therefore sees only non-error codes other than 200, and
            // the catch handles the rest.
            var request = WebRequest.Create(_pulseApiUrl + "/v2/accounts/" + accountid + "/users/" + userid) as HttpWebRequest;

            request.Method = "GET";
            request.Accept = "application/json";
            request.Headers.Add("X-Auth-Token", _pulseAuthToken);

            try
            {
                using (var httpResponse = request.GetResponse() as HttpWebResponse)
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new PulseClientConfigurationFailedException($"Expected status code 200, got {httpResponse.StatusCode}");
                    }

                    using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        pulseUser = JsonConvert.DeserializeObject<PulseUser.Rootobject>(streamReader.ReadToEnd());
                    }
                }
            }
            catch (WebException e)
            {
                e.Response?.Close();
                // A 401 is recognised only from the text of the exception message and is reported
                // as InvalidTokenException. Any other web failure becomes
                // PulseClientConfigurationFailedException.
                if (e.Message.Contains("401"))
                {
                    logger.Debug("Requesting configuration failed because the token is not valid or has expired, request new token.");
                    throw new InvalidTokenException("The token is not valid or has expired", e);
                }
                logger.Error("Requesting configuration failed", e);
                throw new PulseClientConfigurationFailedException("An unknown error occurred while authenticating", e);
            }
            // The value stored here becomes the list id in the GetGroups URL. If it is empty,
            // GetGroups returns the fixed groups alone.
            dynamicCidList = pulseUser.data.dynamic_cid_list;
            return pulseUser;
        }

        private List<PulseGroup> GetGroups(string accountid, string userid)
        {
            var groups = new List<PulseGroup>();

            // Groups "100" (the user's external caller ID) and "101" (the account's external
            // caller ID) are added together, and only when the user has an external number. The
            // account request is made only in that case. A missing name becomes an empty string.
            if (!string.IsNullOrEmpty(pulseUser.data.caller_id.external.number))
            {
                groups.Add(new PulseGroup("100", string.IsNullOrEmpty(pulseUser.data.caller_id.external.name) ? "" : pulseUser.data.caller_id.external.name, pulseUser.data.caller_id.external.number));
                groups.Add(GetAccountCallerID(accountid));
            }

            // Without a list, the fixed groups come back in insertion order, unsorted.
            if (string.IsNullOrEmpty(dynamicCidList))
            {
                return groups;
            }

            var request = WebRequest.Create(_pulseApiUrl + "/v2/accounts/" + accountid + "/lists/" + dynamicCidList + "/entries") as HttpWebRequest;
            
            request.Method = "GET";
            request.Accept = "application/json";
            request.Headers.Add("X-Auth-Token", _pulseAuthToken);

            try
            {
                using (var httpResponse = request.GetResponse() as HttpWebResponse)
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new PulseClientConfigurationFailedException($"Expected status code 200, got {httpResponse.StatusCode}");
                    }

                    using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        var rootObj = JsonConvert.DeserializeObject<PulseClientNumbers.Rootobject>(streamReader.ReadToEnd());
                        // Each list entry becomes a group keyed by its capture_group_key, with the
                        // entry's name and number.
                        foreach(var o in rootObj.data)
                        {
                            groups.Add(new PulseGroup(o.value.capture_group_key, o.value.name, o.value.number));
                        }
                        // Sorting compares Ids as strings, not numbers. Ids "20", "101" and "100"
                        // come out as "100", "101", "20", because '1' sorts before '2'.
                        return groups.OrderBy(o => o.Id).ToList();
                    }
                }
            }
            catch (WebException e)
            {
                e.Response?.Close();
                if (e.Message.Contains("401"))
                {
                    logger.Debug("Requesting configuration failed because the token is not valid or has expired, request new token.");
                    throw new InvalidTokenException("The token is not valid or has expired", e);
                }
                logger.Error("Requesting configuration failed", e);
                throw new PulseClientConfigurationFailedException("An unknown error occurred while authenticating", e);
            }

        }

        /// <summary>
        /// Fetches the account record and builds group "101" from its external caller ID. Errors
        /// are mapped the same way as in GetUser, so a 401 here aborts the whole configuration
        /// load.
        /// </summary>
        private PulseGroup GetAccountCallerID(string accountid)
        {
            var request = WebRequest.Create(_pulseApiUrl + "/v2/accounts/" + accountid) as HttpWebRequest;

            request.Method = "GET";
            request.Accept = "application/json";
            request.Headers.Add("X-Auth-Token", _pulseAuthToken);

            PulseAccount.Rootobject account;
            try
            {
                using (var httpResponse = request.GetResponse() as HttpWebResponse)
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new PulseClientConfigurationFailedException($"Expected status code 200, got {httpResponse.StatusCode}");
                    }

                    using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        account = JsonConvert.DeserializeObject<PulseAccount.Rootobject>(streamReader.ReadToEnd());
                    }
                }
            }
            catch (WebException e)
            {
                e.Response?.Close();
                if (e.Message.Contains("401"))
                {
                    logger.Debug("Requesting configuration failed because the token is not valid or has expired, request new token.");
                    throw new InvalidTokenException("The token is not valid or has expired", e);
                }
                logger.Error("Requesting configuration failed", e);
                throw new PulseClientConfigurationFailedException("An unknown error occurred while authenticating", e);
            }
            // Only the name is defaulted to empty. The number is passed on as the account holds
            // it, which may be null or empty.
            return new PulseGroup("101", string.IsNullOrEmpty(account.data.caller_id.external.name) ? "" : account.data.caller_id.external.name, account.data.caller_id.external.number);

        }

        /// <summary>
        /// Uses the current token to get a replacement token. Unlike the configuration requests, a
        /// 401 here becomes InvalidCredentialsException, which the plugin's timer handles by
        /// restarting the application.
        /// </summary>
        public PulseClientToken RefreshPulseToken()
        {
            logger.Debug("Refreshing token auth...");

            var request = WebRequest.Create(_pulseApiUrl + "/v2/token_auth") as HttpWebRequest;

            request.Method = "GET";
            request.ContentType = "application/json";
            request.Accept = "application/json";
            request.Headers.Add("X-Auth-Token", _pulseAuthToken);

            try
            {
                using (var httpResponse = request.GetResponse() as HttpWebResponse)
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new PulseClientConfigurationFailedException($"Expected status code 200, got {httpResponse.StatusCode}");
                    }

                    using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        return JsonConvert.DeserializeObject<PulseClientToken>(streamReader.ReadToEnd());
                    }
                }
            }
            catch (WebException e)
            {
                e.Response?.Close();
                if (e.Message.Contains("401"))
                {
                    logger.Debug("Token refresh failed because of invalid credentials, this shoud not have happend");
                    throw new InvalidCredentialsException("Token refresh failed because of invalid credentials, this shoud not have happend", e);
                }
                logger.Error("Requesting token failed", e);
                throw new PulseClientConfigurationFailedException("An unknown error occurred while refreshing token", e);
            }
        }
        

        /// <summary>
        /// Starts the dial and returns without waiting for the Task. It asks for automatic answer
        /// and a 30 second timeout, with no caller name or number.
        /// </summary>
        public void DialNumber(string phoneNumber)
        {
            DoDialNumber(phoneNumber, "", "", true, 30);
        }

        /// <summary>
        /// Runs the request on a task from Task.Factory.StartNew and returns that task at once. An
        /// empty caller name or number leaves its parameter out of the query.
        /// </summary>
        public Task DoDialNumber(string phoneNumber, string cid_name = "", string cid_number = "", bool auto_answer = true, int timeout = 30)
        {
            return Task.Factory.StartNew(() =>
            {

                // Keeps only digits and plus signs before URL-encoding. For example, "+31 (20)
                // 123-45" becomes "+312012345".
                phoneNumber = Regex.Replace(phoneNumber, @"[^\+\d]", "");

                string url = _pulseApiUrl + "/v2/";
                url += "accounts/" + GlobalVar.pulseClientConfiguration.AccountId;
                url += "/users/" + GlobalVar.pulseClientConfiguration.UserId;
                url += "/quickcall/" + WebUtility.UrlEncode(phoneNumber);
                // bool.ToString gives "True" or "False", so by default the query contains
                // auto_answer=True.
                url += "?auto_answer=" + auto_answer.ToString();
                if (!string.IsNullOrEmpty(cid_name))
                    url += "&cid-name=" + WebUtility.UrlEncode(cid_name);
                if (!string.IsNullOrEmpty(cid_number))
                    url += "&cid-number=" + WebUtility.UrlEncode(cid_number);
                // The timeout parameter goes only into the query. The HTTP wait below is fixed at
                // 30000 ms, which is 30 seconds.
                url += "&timeout=" + timeout.ToString();

                logger.Debug(url);

                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                request.Accept = "application/json";
                request.ContentType = "application/json";
                request.Headers.Add("X-Auth-Token", _pulseAuthToken);
                request.Timeout = 30000;

                try
                {
                    using (var httpResponse = request.GetResponse() as HttpWebResponse)
                    {
                        if (httpResponse.StatusCode != HttpStatusCode.OK)
                        {
                            // This exception is not a WebException, so the catch below does not
                            // handle it and it faults the returned Task.
                            throw new PulseClientQuickdialException($"Expected status code 200, got {httpResponse.StatusCode}");
                        }

                        using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                        {
                            // The response body is only logged; nothing about the call is passed
                            // back to the caller.
                            var response = JsonConvert.DeserializeObject<OutgoingCalls.QDResponse.Rootobject>(streamReader.ReadToEnd());
                            logger.Debug("Response status: " + response.status);
                        }
                    }
                }
                catch (WebException e)
                {
                    var response = e.Response as HttpWebResponse;
                    // A 400 is logged at Info level as a refusal. Every other failure, including
                    // one with no response, is logged as an error, with the status code when there
                    // is a response.
                    if (response?.StatusCode == HttpStatusCode.BadRequest)
                    {
                        logger.Info("The request to dial " + phoneNumber + " was refused by the CTI server", e);
                    }
                    else
                    {
                        logger.Error("An unknown error occurred while dialing " + phoneNumber, e);
                        if(response != null)
                            logger.Error("Response status code: " + response.StatusCode.ToString());
                    }
                    if (response != null)
                    {
                        // The close is wrapped so that a failure while releasing the response
                        // cannot escape the handler.
                        try
                        {
                            response.Close();
                        }
                        catch { }
                    }

                }
                return;
            });

        }
    }
}
