/*
 * Gives the host one toast notifier. The same Notifier instance comes back on every call, so
 * RequestAction subscriptions stay attached to it.
 */
using System.Collections.Generic;
using CTI.Core;
using CTI.Core.IncomingCalls.Notifications;

namespace CTI.Plugins.ToastNotification
{
    public class ToastNotificationPlugin : BaseSolveviaCtiPlugin
    {
        private readonly Notifier _notifier = new Notifier();

        public override IEnumerable<IIncomingCallNotifier> GetIncomingCallNotifiers()
        {
            return new[] { _notifier };
        }
    }
}
