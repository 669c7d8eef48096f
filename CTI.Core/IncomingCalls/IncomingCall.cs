/*
 * Holds one incoming call's data and wraps it in event arguments. IncomingCallEventArgs carries a
 * call that a dispatcher raises. IncomingCallActionEventArgs adds the action a notifier's user
 * chose.
 */
using System;
using System.Collections.Generic;
using CTI.Core.IncomingCalls.Actions;

namespace CTI.Core.IncomingCalls
{
    public class IncomingCall
    {
        public Guid Id { get; set; }
        public string PhoneNumber { get; set; }
        public string ContactName { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Defaults to an empty array, so it can be enumerated without a null check unless someone
        /// assigns null.
        /// </summary>
        public IEnumerable<IncomingCallAction> AllowedActions { get; set; } = new IncomingCallAction[] { };
    }

    public class IncomingCallEventArgs : EventArgs
    {
        public IncomingCallEventArgs(IncomingCall incomingCall)
        {
            IncomingCall = incomingCall;
        }

        public IncomingCall IncomingCall { get; }
    }

    public class IncomingCallActionEventArgs : IncomingCallEventArgs
    {
        public IncomingCallActionEventArgs(IncomingCall incomingCall, IncomingCallAction action) : base(incomingCall)
        {
            Action = action;
        }

        public IncomingCallAction Action { get; }
    }
}
