/*
 * The reply to a request; its constructor presets Action to Reply, and the dispatcher logs
 * data.subscribed on receipt.
 */
using CTI.Plugins.PulseClient.IncomingCalls.MessageTypes;

namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public class Reply : BlackholeMessage
    {
        public Reply()
        {
            Action = BlackholeMessageAction.Reply;
        }

        public string request_id { get; set; }

        public string status { get; set; }

        public SubscriptionReplyData data { get; set; }
    }
}
