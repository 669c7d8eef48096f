/*
 * Splits the client contract: IApiClientInit only obtains a token, while IApiClient adds
 * configuration lookup and token refresh to the members of IDialer.
 */
using CTI.Core.OutgoingCalls;
using CTI.Plugins.PulseClient.Configuration;

namespace CTI.Plugins.PulseClient
{
    interface IApiClientInit
    {
        PulseClientToken RequestPulseToken();
    }

    interface IApiClient : IDialer
    {
        PulseClientConfiguration GetClientConfiguration();
        PulseClientToken RefreshPulseToken();
    }
}
