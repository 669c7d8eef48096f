/*
 * Models a token response and its body: PulseClientToken is the envelope with auth_token, and
 * TokenData holds the owner, account and reseller identifiers, language, method, expiry and a list
 * of App entries, each with an id, name, label and api_url.
 */
using Newtonsoft.Json;
using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    public class PulseClientToken
    {
        public int page_size { get; set; }

        /// <summary>
        /// The attribute binds this property to the "data" key.
        /// </summary>
        [JsonProperty("data")]
        public TokenData data { get; set; }
        public string revision { get; set; }
        public DateTime timestamp { get; set; }
        public string version { get; set; }
        public string node { get; set; }
        public string request_id { get; set; }
        public string status { get; set; }
        public string auth_token { get; set; }
    }

    public class TokenData
    {
        public string owner_id { get; set; }
        public string account_id { get; set; }
        public string reseller_id { get; set; }
        /// <summary>
        /// is_reseller is a plain bool, so a missing value reads as false.
        /// </summary>
        public bool is_reseller { get; set; }
        public string account_name { get; set; }
        public string language { get; set; }
        /// <summary>
        /// Each App carries its own api_url, so code that needs a per-app address reads it from
        /// here.
        /// </summary>
        public App[] apps { get; set; }
        public string method { get; set; }
        /// <summary>
        /// exp is nullable, so a missing or null value stays null and can be told apart from an
        /// explicit 0.
        /// </summary>
        public int? exp { get; set; }
        public string identity_sig { get; set; }
        public string iss { get; set; }
    }

    public class App
    {
        public string id { get; set; }
        public string name { get; set; }
        public string api_url { get; set; }
        public string label { get; set; }
    }
}
