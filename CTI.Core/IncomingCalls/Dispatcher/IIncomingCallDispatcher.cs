using System;

namespace CTI.Core.IncomingCalls.Dispatcher
{
    /// <summary>
    /// Raises IncomingCall for each call that rings, once started.
    /// </summary>
    public interface IIncomingCallDispatcher : IDisposable
    {
        event EventHandler<IncomingCallEventArgs> IncomingCall;
        void Start();
    }
}
