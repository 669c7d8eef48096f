/*
 * Request body holding only an action and an auth token.
 */
namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public class UnsubscribeMessage
    {
        public string action { get; set; }

        public string auth_token { get; set; }
    }
}
