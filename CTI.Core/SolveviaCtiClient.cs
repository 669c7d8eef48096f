/*
 * Boots every plugin and collects all notifiers. Each dispatcher's IncomingCall event is then
 * wired to a fan-out that hands the call to every notifier, and the dispatcher is started. A
 * notifier that throws is logged and skipped, so the others still run. Dispose shuts the plugins
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CTI.Core.IncomingCalls;
using log4net;

namespace CTI.Core
{
    /// <summary>
    /// Boots the plugins and hands every call a dispatcher raises to every notifier.
    /// </summary>
    public class SolveviaCtiClient : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SolveviaCtiClient));
        private readonly List<ISolveviaCtiPlugin> _plugins;

        public SolveviaCtiClient(IEnumerable<ISolveviaCtiPlugin> plugins)
        {
            // A snapshot fixes the plugin order used for booting, lookup and shutdown.
            _plugins = plugins.ToList();
        }

        public bool Initialized { get; private set; }

        /// <summary>
        /// Boots the plugins in order; an exception from Boot reaches the caller as it is.
        /// </summary>
        public void Start()
        {
            foreach (var plugin in _plugins)
            {
                plugin.Boot();
            }

            // Materialised once and captured by every handler, so each dispatched call reaches
            // this same set of notifiers, including those of plugins without a dispatcher.
            var notifiers = _plugins.SelectMany(p => p.GetIncomingCallNotifiers()).ToList();
            foreach (var dispatcher in _plugins.SelectMany(p => p.GetIncomingCallDispatchers()).ToList())
            {
                // Subscribes before Start, so a call raised as soon as the dispatcher starts is
                // not missed.
                dispatcher.IncomingCall += (sender, e) => Notify(notifiers, e.IncomingCall);
                dispatcher.Start();
            }

            // Is reached only when every Boot and every dispatcher Start returns without an
            // exception.
            Initialized = true;
        }

        private static void Notify(IEnumerable<IncomingCalls.Notifications.IIncomingCallNotifier> notifiers, IncomingCall incomingCall)
        {
            foreach (var notifier in notifiers)
            {
                try
                {
                    notifier.NotifyOfIncomingCall(incomingCall);
                }
                catch (Exception ex)
                {
                    // Catching per notifier keeps one failure from stopping delivery to the rest.
                    Logger.Error($"Notifying {notifier.GetType().FullName} of call {incomingCall.Id} failed", ex);
                }
            }
        }

        public bool HasPlugin<T>() where T : ISolveviaCtiPlugin
        {
            return _plugins.OfType<T>().Any();
        }

        public T GetPlugin<T>() where T : ISolveviaCtiPlugin
        {
            // First throws InvalidOperationException when no plugin of type T is present, so check
            // with HasPlugin first. With several matches, the earliest in list order is returned.
            return _plugins.OfType<T>().First();
        }

        public void Dispose()
        {
            // Shuts the plugins down in the order they were booted.
            Initialized = false;
            foreach (var plugin in _plugins)
            {
                plugin.Shutdown();
            }
        }
    }
}
