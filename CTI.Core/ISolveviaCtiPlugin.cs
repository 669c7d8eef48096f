using System.Collections.Generic;
using CTI.Core.IncomingCalls.Dispatcher;
using CTI.Core.IncomingCalls.Notifications;
using CTI.Core.OutgoingCalls;

namespace CTI.Core
{
    /// <summary>
    /// A part of the CTI client: it may sign in somewhere, dispatch incoming calls, notify of them
    /// or dial.
    /// </summary>
    public interface ISolveviaCtiPlugin
    {
        void Boot();
        void Shutdown();
        IEnumerable<IIncomingCallDispatcher> GetIncomingCallDispatchers();
        IEnumerable<IIncomingCallNotifier> GetIncomingCallNotifiers();
        IEnumerable<IDialer> GetDialers();
    }

    /// <summary>
    /// Does nothing and offers nothing; plugins override what they take part in.
    /// </summary>
    public abstract class BaseSolveviaCtiPlugin : ISolveviaCtiPlugin
    {
        public virtual void Boot()
        {
        }

        public virtual void Shutdown()
        {
        }

        public virtual IEnumerable<IIncomingCallDispatcher> GetIncomingCallDispatchers()
        {
            return new IIncomingCallDispatcher[] { };
        }

        public virtual IEnumerable<IIncomingCallNotifier> GetIncomingCallNotifiers()
        {
            return new IIncomingCallNotifier[] { };
        }

        public virtual IEnumerable<IDialer> GetDialers()
        {
            return new IDialer[] { };
        }
    }
}
