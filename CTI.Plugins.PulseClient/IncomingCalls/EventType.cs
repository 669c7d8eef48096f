/*
 * Unknown comes first as 0, so an unset EventType reads Unknown, and the three channel events
 * follow as 1, 2 and 3.
 */
namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public enum EventType
    {
        Unknown,
        CHANNEL_CREATE,
        CHANNEL_ANSWER,
        CHANNEL_DESTROY
    }
}
