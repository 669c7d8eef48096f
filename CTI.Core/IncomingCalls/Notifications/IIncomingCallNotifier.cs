using System;

namespace CTI.Core.IncomingCalls.Notifications
{
    /// <summary>
    /// Tells someone or something of an incoming call; RequestAction carries what the user picked.
    /// </summary>
    public interface IIncomingCallNotifier
    {
        event EventHandler<IncomingCallActionEventArgs> RequestAction;
        void NotifyOfIncomingCall(IncomingCall incomingCall);
    }
}
