/*
 * Shape of an event frame; the three subclasses add no members, and the converter picks one by
 * event name while the dispatcher tests for ChannelCreateEvent.
 */
using CTI.Plugins.PulseClient.IncomingCalls.MessageTypes;
using Newtonsoft.Json;

namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public class ChannelEvent : BlackholeMessage
    {
        public ChannelEvent()
        {
            Action = BlackholeMessageAction.Event;
        }

        [JsonProperty("subscribed_key")]
        public string subscribed_key { get; set; }

        public string subscription_key { get; set; }

        public string name { get; set; }

        public string routing_key { get; set; }

        public ChannelEventData data { get; set; }
        
    }

    public class ChannelCreateEvent : ChannelEvent
    {
    }
    
    public class ChannelAnswerEvent : ChannelEvent
    {
    }
    
    public class ChannelDestroyEvent : ChannelEvent
    {
    }
}
