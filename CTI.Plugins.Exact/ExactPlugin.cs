/*
 * Reads the Exact API address and access token from configuration at construction. It lists the
 * divisions open to the signed-in user with two bearer-token GET requests, whose JSON replies are
 * unwrapped from the d/results envelope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CTI.Core;
using CTI.Core.Configuration;
using CTI.Plugins.Exact.Model;
using log4net;
using Newtonsoft.Json;

namespace CTI.Plugins.Exact
{
    public class ExactPlugin : BaseSolveviaCtiPlugin
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(ExactPlugin));
        private readonly string _exactApiUrl;
        private readonly string _accessToken;

        public ExactPlugin(IConfigurationStore configurationStore)
        {
            _exactApiUrl = configurationStore.Get<string>("ExactApiUrl");
            _accessToken = configurationStore.Get<string>("ExactAccessToken");
        }

        /// <summary>
        /// The divisions the signed-in user may use, as code and description.
        /// </summary>
        public IEnumerable<Tuple<int, string>> GetDivisions()
        {
            // The current division is needed as a path segment of the divisions request, so this
            // request must come first. First throws when the reply has no results.
            var currentDivision = Get<Me>("/api/v1/current/Me").d.results.First().CurrentDivision;
            return Get<Division>($"/api/v1/{currentDivision}/system/Divisions").d.results
                .Select(d => Tuple.Create(d.Code, d.Description));
        }

        private ODataReply<T> Get<T>(string path)
        {
            var request = WebRequest.Create(_exactApiUrl + path) as HttpWebRequest;
            request.Method = "GET";
            request.Accept = "application/json";
            request.Headers.Add("Authorization", "Bearer " + _accessToken);

            _logger.Debug("Requesting " + path);
            // GetResponse throws WebException on an error status, so HTTP failures reach the
            // caller of GetDivisions.
            using (var response = request.GetResponse() as HttpWebResponse)
            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                return JsonConvert.DeserializeObject<ODataReply<T>>(streamReader.ReadToEnd());
            }
        }
    }
}
