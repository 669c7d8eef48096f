/*
 * Drives four plugins end to end against local fakes: a shell script from the stubs folder records
 * how the Drameria client is launched, the shared StandIn server answers the HTTP calls, and a
 * copied proxy executable answers the toast. Each test instance gets its own temporary folder. The
 * constructor creates it, and Dispose deletes it with everything in it and restores the working
 * directory, which the toast test changes. Settings reach the plugins through a DictionaryStore,
 * and each test calls NotifyOfIncomingCall on the single notifier a plugin returns. Results are
 * then polled from a log file or the server's request record rather than read once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CTI.Core.IncomingCalls;
using CTI.Core.IncomingCalls.Actions;
using CTI.Plugins.Drameria;
using CTI.Plugins.Exact;
using CTI.Plugins.Realworks;
using CTI.Plugins.ToastNotification;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace CTI.Tests
{
    /// <summary>
    /// Joining the StandIn collection gives this class the same StandInFixture as PulseClientTests,
    /// so ports and the Received record are shared; the assembly attribute in StandInFixture.cs
    /// runs the tests one at a time.
    /// </summary>
    [Collection("StandIn")]
    public class IntegrationTests : IDisposable
    {
        private readonly StandInFixture _standIn;
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder from a
        /// fresh GUID.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cti-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before any test changes it, so Dispose can restore it after the toast test
        /// points CurrentDirectory at the temporary folder.
        /// </summary>
        private readonly string _workingFolder = Environment.CurrentDirectory;
        private readonly IncomingCall _call = new IncomingCall { Id = Guid.NewGuid(), PhoneNumber = "+31201234567" };

        public IntegrationTests(StandInFixture standIn)
        {
            _standIn = standIn;
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _workingFolder;
            // Recursive, because the copied executables and the log files all live under _folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Copies a file and marks it executable with chmod, so the helper needs a Unix-like system
        /// with chmod on the PATH; File.Copy throws if the target exists, so each target name can
        /// be used once per test.
        /// </summary>
        private static string Executable(string source, string target)
        {
            File.Copy(source, target);
            Process.Start("chmod", $"+x \"{target}\"").WaitForExit();
            return target;
        }

        [Fact]
        public void DrameriaClientGetsTheNumberInEachFormat()
        {
            // The stubs folder is expected five directory levels above the test assembly's folder.
            var stubs = Path.GetFullPath(Path.Combine(StandInFixture.Folder, "..", "..", "..", "..", "..", "stubs"));
            var client = Executable(Path.Combine(stubs, "drameria-client.sh"), Path.Combine(_folder, "drameria-client.sh"));
            var log = Path.Combine(_folder, "drameria.log");
            // The variable is process-wide and stays set after the test; the copied script is
            // expected to append one line per launch to this file.
            Environment.SetEnvironmentVariable("DRAMERIA_STANDIN_LOG", log);

            // A withheld number needs no parsing when it is passed on as received.
            var calls = new[] { (0, 0, _call), (1, 1, _call), (0, 0, new IncomingCall { Id = Guid.NewGuid(), PhoneNumber = "anonymous" }) };
            // Each tuple holds the DrameriaAction setting, the DrameriaNumberFormat setting and
            // the call.
            for (var i = 0; i < calls.Length; i++)
            {
                var (action, format, call) = calls[i];
                var store = new DictionaryStore { ["DrameriaClientGuiLocation"] = client, ["DrameriaAction"] = action, ["DrameriaNumberFormat"] = format };
                new DrameriaPlugin(store).GetIncomingCallNotifiers().Single().NotifyOfIncomingCall(call);
                // Waits for line i + 1 before the next launch, so the lines arrive in call order
                // and the final comparison can rely on it.
                Assert.True(StandInFixture.WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == i + 1));
            }

            // Action 0 with format 0 gives nottel: and the number as received, while action 1 with
            // format 1 gives pertel: and the national form, with +31 turned into 0.
            Assert.Equal(new[] { "nottel:+31201234567", "pertel:0201234567", "nottel:anonymous" }, File.ReadAllLines(log));
        }

        [Fact]
        public void RealworksGetsTheSignalAndARefusalIsLogged()
        {
            var memory = new MemoryAppender();
            BasicConfigurator.Configure(memory);
            // The URL leads to the server's webservices/rest route, which logs owner, server,
            // caller and internal number taken from the path segments.
            var store = new DictionaryStore
            {
                ["RealworksUrl"] = _standIn.ApiUrl + "/webservices/rest/ippbx/signaleergesprek", ["RealworksOwnerId"] = "1234", ["RealworksServerId"] = "5678",
                ["RealworksAuthkey"] = "rw-secret", ["RealworksNumberFormat"] = 0, ["RealworksInternalNumber"] = "201"
            };

            new RealworksPlugin(store).GetIncomingCallNotifiers().Single().NotifyOfIncomingCall(_call);
            Assert.True(_standIn.Received("owner 1234 server 5678: call"));
            // The +31 number is expected in the 00 form, 0031201234567, and the internal number is
            // the configured 201.
            Assert.True(_standIn.Received("from 0031201234567 to 201"));
            new RealworksPlugin(store).GetIncomingCallNotifiers().Single().NotifyOfIncomingCall(new IncomingCall { Id = Guid.NewGuid(), PhoneNumber = "anonymous" });
            Assert.True(_standIn.Received("from anonymous to 201"));

            // The server compares the key segment with the one in data.json and answers 400 on a
            // mismatch, which the plugin is expected to log.
            store["RealworksAuthkey"] = "wrong";
            new RealworksPlugin(store).GetIncomingCallNotifiers().Single().NotifyOfIncomingCall(_call);
            // An exact match on RenderedMessage, so this test fixes the wording of the plugin's
            // log message.
            Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == "The request to the Realworks API was refused.");
            log4net.LogManager.ResetConfiguration();
        }

        [Fact]
        public void ToastAnswerBecomesTheRequestedAction()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "DesktopToast"));
            // Mono starts DesktopToast\DesktopToast.Proxy.exe only when both of these are there.
            Executable(Path.Combine(StandInFixture.Folder, "DesktopToast.Proxy.exe"), Path.Combine(_folder, "DesktopToast", "DesktopToast.Proxy.exe"));
            // On Unix this file name holds a literal backslash, so it is one file directly in
            // _folder, not a path into DesktopToast.
            Executable(Path.Combine(StandInFixture.Folder, "DesktopToast.Proxy.exe"), Path.Combine(_folder, @"DesktopToast\DesktopToast.Proxy.exe"));
            // The proxy writes toast-standin.log to the working directory, because
            // TOAST_STANDIN_LOG is not set here; the last assertion reads that file.
            Environment.CurrentDirectory = _folder;
            // The proxy answers only when the toast holds an action whose arguments are
            // action=CreateContact, so this action must be among the call's AllowedActions.
            Environment.SetEnvironmentVariable("TOAST_STANDIN_PICK", "CreateContact");
            var notifier = new ToastNotificationPlugin().GetIncomingCallNotifiers().Single();
            // Lets the test block until the handler has run, up to the timeout below.
            var requested = new System.Collections.Concurrent.BlockingCollection<IncomingCallActionEventArgs>();
            notifier.RequestAction += (sender, e) => requested.Add(e);

            _call.AllowedActions = new[] { IncomingCallAction.OpenContact, IncomingCallAction.CreateContact };
            notifier.NotifyOfIncomingCall(_call);

            // Twenty seconds leaves time for the proxy process to start, read the request and
            // answer.
            Assert.True(requested.TryTake(out var args, TimeSpan.FromSeconds(20)));
            Assert.Equal(IncomingCallAction.CreateContact, args.Action);
            // The event must carry the very call object that was passed in.
            Assert.Same(_call, args.IncomingCall);
            Assert.Contains("+31201234567", File.ReadAllText(Path.Combine(_folder, "toast-standin.log")));
        }

        [Fact]
        public void DivisionsComeFromExact()
        {
            var store = new DictionaryStore { ["ExactApiUrl"] = _standIn.ApiUrl, ["ExactAccessToken"] = "exact-token" };

            // Reads the server's api/v1 route with the bearer token; the expected pairs are each
            // division's code and name from data.json.
            var divisions = new ExactPlugin(store).GetDivisions().ToArray();

            Assert.Equal(new[] { Tuple.Create(100, "Demo BV"), Tuple.Create(200, "Demo Holding") }, divisions);
        }
    }
}
