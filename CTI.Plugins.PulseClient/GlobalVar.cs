/*
 * Holds state shared across the process in static fields. Boot sets the token and the API URL, the
 * refresh timer replaces the token, and HttpApiClient and ChooseCidForm read the configuration.
 */
using CTI.Plugins.PulseClient.Configuration;

namespace CTI.Plugins.PulseClient
{
    public static class GlobalVar
    {
        private static PulseClientToken _token;
        private static PulseClientConfiguration _config;

        public static string pulseApiUrl;

        public static PulseClientToken pulseClientToken
        {
            get { return _token; }
            set { _token = value; }
        }

        public static PulseClientConfiguration pulseClientConfiguration
        {
            get { return _config; }
            set { _config = value; }
        }
    }

}
