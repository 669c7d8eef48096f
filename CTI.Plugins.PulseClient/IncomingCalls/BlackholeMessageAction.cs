/*
 * Unknown is listed first, so it has value 0 and is what an unset field holds.
 */
namespace CTI.Plugins.PulseClient.IncomingCalls
{
    public enum BlackholeMessageAction
    {
        Unknown,
        Event,
        Reply
    }
}
