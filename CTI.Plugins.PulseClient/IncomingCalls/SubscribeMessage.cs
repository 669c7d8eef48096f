/*
 * Request body the factory serializes and sends on each socket open, one per event binding.
 */
namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public class SubscribeMessage
    {
        public string action { get; set; }

        public string auth_token { get; set; }

        public string request_id { get; set; }

        public Data data { get; set; }

        public class Data
        {
            public string account_id { get; set; }

            public string binding { get; set; }
        }
    }
}
