/*
 * Deserializes each incoming frame into a concrete message type. The attribute on BlackholeMessage
 * routes its deserialization to BlackholeMessageConverter. The converter reads the frame into a
 * token and picks Reply or one of three ChannelEvent subclasses from the action and, for events,
 * the name. It then fills that object from the same token.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using CTI.Plugins.PulseClient.IncomingCalls.MessageTypes;

namespace CTI.Plugins.PulseClient.IncomingCalls
{
    [JsonConverter(typeof(BlackholeMessageConverter))]
    public abstract class BlackholeMessage
    {        
        [JsonProperty("action")]
        public BlackholeMessageAction Action { get; set; }
    }

    class BlackholeMessageConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken jo = JToken.ReadFrom(reader);
            BlackholeMessageAction action = jo["action"].ToObject<BlackholeMessageAction>();
            // The name is read only for events; replies leave it at the enum default and never
            // consult it.
            EventType eventType = action == BlackholeMessageAction.Event ? jo["name"].ToObject<EventType>() : default(EventType);

            BlackholeMessage message;
            switch (action)
            {
                case BlackholeMessageAction.Event:
                    switch (eventType)
                    {
                        case EventType.CHANNEL_CREATE:
                            message = new ChannelCreateEvent();
                            break;
                        case EventType.CHANNEL_ANSWER:
                            message = new ChannelAnswerEvent();
                            break;
                        case EventType.CHANNEL_DESTROY:
                            message = new ChannelDestroyEvent();
                            break;
                        default:
                            // Any other event name, or any action other than event or reply,
                            // throws and fails the whole deserialization.
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
                case BlackholeMessageAction.Reply:
                    message = new Reply();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Populate fills the already created object rather than choosing a type, so this
            // converter is not entered again for it.
            serializer.Populate(jo.CreateReader(), message);
            return message;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(BlackholeMessage).IsAssignableFrom(objectType);
        }
    }
}
