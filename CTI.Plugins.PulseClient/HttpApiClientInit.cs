/*
 * Gets the first auth token. The constructor splits the credential string into two parts, and
 * RequestPulseToken sends them as JSON in a PUT to /v2/user_auth and reads back the token. Boot
 * stores that token in GlobalVar before any HttpApiClient is built.
 */
using System;
using System.Net;
using CTI.Plugins.PulseClient.Configuration;
using log4net;
using Newtonsoft.Json;

namespace CTI.Plugins.PulseClient
{
    public class HttpApiClientInit : IApiClientInit
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(HttpApiClient));
        private readonly string _pulseApiUrl;
        private readonly PulseClientCredentials _pulseCredentials;

        public HttpApiClientInit(string pulseApiUrl, string pulseCredentialHash)
        {
            _pulseApiUrl = pulseApiUrl;
            try
            {
                // Only the first two '@'-separated parts are used; for example, "a@b@c" gives "a"
                // and "b". A string with no '@', or a null string, throws, and that error is
                // wrapped as InvalidCredentialsException.
                string[] hashArray = pulseCredentialHash.Split('@');
                _pulseCredentials = new PulseClientCredentials(hashArray[0], hashArray[1]);
            }
            catch (Exception e)
            {
                throw new InvalidCredentialsException("Pulse Credentials niet geldig", e);
            }
        }

        public PulseClientToken RequestPulseToken()
        {
            Logger.Debug("Requesting token auth...");

            var request = WebRequest.Create(_pulseApiUrl + "/v2/user_auth") as HttpWebRequest;

            request.Method = "PUT";
            request.ContentType = "application/json";
            request.Accept = "application/json";

            try
            {
                using (var streamWriter = new System.IO.StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(JsonConvert.SerializeObject(_pulseCredentials));
                }

                using (var httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    // Only 201 Created counts as success, so a 200 response still throws.
                    if (httpResponse.StatusCode != HttpStatusCode.Created)
                    {
                        throw new PulseClientConfigurationFailedException($"Expected status code 201 (Created), got {httpResponse.StatusCode}");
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
                // A 401 means the credentials were rejected and becomes
                // InvalidCredentialsException. Any other web failure becomes
                // PulseClientConfigurationFailedException.
                if (e.Message.Contains("401"))
                {
                    Logger.Debug("Requesting token failed because credentials were invalid");
                    throw new InvalidCredentialsException("The given credentials are invalid", e);
                }
                Logger.Error("Requesting token failed", e);
                throw new PulseClientConfigurationFailedException("An unknown error occurred while authenticating", e);
            }
        }
    }
}
