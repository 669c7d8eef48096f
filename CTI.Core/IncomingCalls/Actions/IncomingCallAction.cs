/*
 * Actions a user may request for an incoming call.
 */
namespace CTI.Core.IncomingCalls.Actions
{
    public enum IncomingCallAction
    {
        OpenContact,
        OpenActivity,
        CreateAccount,
        CreateContact
    }
}
