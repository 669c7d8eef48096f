/*
 * Builds a credentials body that serializes with Newtonsoft.Json as an outer object with "data"
 * holding "credentials" and "account_name", plus a "method" field.
 */
using Newtonsoft.Json;

namespace CTI.Plugins.PulseClient.Configuration
{
    public class PulseClientCredentials
    {
        [JsonProperty(PropertyName = "data")]
        public CredentialData Data { get; set; }
        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        /// <summary>
        /// Method is always set to "md5" here, and only the two strings passed in vary between
        /// instances.
        /// </summary>
        public PulseClientCredentials(string credentials, string accountName)
        {
            Data = new CredentialData(credentials, accountName);
            Method = "md5";
        }
    }

    public class CredentialData
    {
        /// <summary>
        /// CredentialData has no parameterless constructor, so code always supplies both values
        /// when creating it.
        /// </summary>
        public CredentialData(string _credentials, string _accountName)
        {
            Credentials = _credentials;
            AccountName = _accountName;
        }

        [JsonProperty(PropertyName = "credentials")]
        public string Credentials { get; set; }
        [JsonProperty(PropertyName = "account_name")]
        public string AccountName { get; set; }
    }
}
