/*
 * Tests the client core with hand-made fakes. The fake dispatcher raises its event directly from
 * Ring, the notifier records each call it gets, and the plugin can carry a dispatcher, fail on
 * boot and record shutdown. The tests check that one dispatched call reaches every plugin's
 * notifier, and that a boot exception escapes Start before the client is marked initialized or any
 * dispatcher starts. A third test checks that the initializer adds plugins by the enabled flags in
 * the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CTI.App;
using CTI.Core;
using CTI.Core.IncomingCalls;
using CTI.Core.IncomingCalls.Dispatcher;
using CTI.Core.IncomingCalls.Notifications;
using CTI.Plugins.Drameria;
using CTI.Plugins.Exact;
using CTI.Plugins.PulseClient;
using CTI.Plugins.PulseClient.Configuration;
using CTI.Plugins.Realworks;
using CTI.Plugins.ToastNotification;
using Xunit;

namespace CTI.Tests
{
    public class CoreTests
    {
        internal class FakeDispatcher : IIncomingCallDispatcher
        {
            public event EventHandler<IncomingCallEventArgs> IncomingCall;
            /// <summary>
            /// Set by Start, so a test can see whether the client started this dispatcher.
            /// </summary>
            public bool Started;

            public void Start() => Started = true;

            /// <summary>
            /// Raises the event synchronously on the test's thread, so assertions right after Ring
            /// see the recorded calls. With no subscriber, nothing happens.
            /// </summary>
            public void Ring(IncomingCall call) => IncomingCall?.Invoke(this, new IncomingCallEventArgs(call));

            public void Dispose()
            {
            }
        }

        internal class RecordingNotifier : IIncomingCallNotifier
        {
            public event EventHandler<IncomingCallActionEventArgs> RequestAction;
            public readonly List<IncomingCall> Calls = new List<IncomingCall>();

            public void NotifyOfIncomingCall(IncomingCall incomingCall)
            {
                // The lock guards the list in case calls arrive from several threads.
                lock (Calls)
                    Calls.Add(incomingCall);
            }
        }

        internal class FakePlugin : BaseSolveviaCtiPlugin
        {
            public IIncomingCallDispatcher Dispatcher;
            public readonly RecordingNotifier Notifier = new RecordingNotifier();
            public Exception BootFailure;
            public bool ShutDown;

            public override void Boot()
            {
                if (BootFailure != null)
                    throw BootFailure;
            }

            public override void Shutdown() => ShutDown = true;

            /// <summary>
            /// Without a dispatcher, this falls back to the base class's empty list.
            /// </summary>
            public override IEnumerable<IIncomingCallDispatcher> GetIncomingCallDispatchers() =>
                Dispatcher == null ? base.GetIncomingCallDispatchers() : new[] { Dispatcher };

            /// <summary>
            /// Each FakePlugin contributes its own notifier, so two plugins give the client two
            /// notifiers.
            /// </summary>
            public override IEnumerable<IIncomingCallNotifier> GetIncomingCallNotifiers() => new[] { Notifier };
        }

        [Fact]
        public void ClientHandsOneDispatchedCallToEveryNotifier()
        {
            var dispatcher = new FakeDispatcher();
            var first = new FakePlugin { Dispatcher = dispatcher };
            var second = new FakePlugin();
            // Only the first plugin has a dispatcher, so the second notifier's call shows that
            // delivery does not depend on owning a dispatcher.
            var client = new SolveviaCtiClient(new[] { first, second });

            client.Start();
            var call = new IncomingCall { Id = Guid.NewGuid(), PhoneNumber = "0201234567" };
            dispatcher.Ring(call);

            Assert.True(dispatcher.Started);
            Assert.True(client.Initialized);
            Assert.Same(call, Assert.Single(first.Notifier.Calls));
            Assert.Same(call, Assert.Single(second.Notifier.Calls));
            // GetPlugin returns the first match in list order.
            Assert.Same(first, client.GetPlugin<FakePlugin>());

            client.Dispose();
            Assert.True(first.ShutDown && second.ShutDown);
        }

        [Fact]
        public void BootFailureReachesTheCallerAsItIs()
        {
            var dispatcher = new FakeDispatcher();
            // The first plugin throws on boot, so the second never boots. Its dispatcher is never
            // started, because dispatchers are wired only after every plugin has booted.
            var client = new SolveviaCtiClient(new[] { new FakePlugin { BootFailure = new InvalidTokenException("expired") }, new FakePlugin { Dispatcher = dispatcher } });

            Assert.Throws<InvalidTokenException>(() => client.Start());
            Assert.False(client.Initialized);
            Assert.False(dispatcher.Started);
        }

        [Fact]
        public void InitializerAddsTheEnabledPlugins()
        {
            // Toast and Drameria are enabled and Exact and Realworks disabled; the Pulse addresses
            // point at a local port.
            var store = new DictionaryStore
            {
                ["PulseApiUrl"] = "http://127.0.0.1:1", ["PulseCredentials"] = "", ["PulseWebSocketUrl"] = "ws://127.0.0.1:1",
                ["ToastNotificationEnabled"] = true, ["ExactIntegrationEnabled"] = false,
                ["DrameriaIntegrationEnabled"] = true, ["DrameriaClientGuiLocation"] = "drameria", ["DrameriaAction"] = 0, ["DrameriaNumberFormat"] = 0,
                ["RealworksIntegrationEnabled"] = false
            };

            var client = new SolveviaCtiClientInitializer().Initialize(null, store);

            // The Pulse plugin is expected even though the store holds no enable flag for it.
            Assert.True(client.HasPlugin<PulseClientPlugin>());
            Assert.True(client.HasPlugin<ToastNotificationPlugin>());
            Assert.True(client.HasPlugin<DrameriaPlugin>());
            Assert.False(client.HasPlugin<ExactPlugin>());
            Assert.False(client.HasPlugin<RealworksPlugin>());
        }
    }
}
