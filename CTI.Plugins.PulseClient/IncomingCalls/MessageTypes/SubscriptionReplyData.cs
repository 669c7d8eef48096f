/*
 * Reply payload; the dispatcher logs the subscribed array joined with commas.
 */
namespace CTI.Plugins.PulseClient.IncomingCalls.MessageTypes
{
    public class SubscriptionReplyData
    {
        public string[] subscribed { get; set; }
    }
}
