/*
 * Shows an incoming call as an interactive toast by sending a JSON request to an external proxy
 * process, then turns the proxy's reply into a RequestAction event. NotifyOfIncomingCall runs the
 * whole exchange on a background task. ComposeInteractiveToast builds the toast XML, using
 * SelectActionXml for each allowed action. The request goes to the proxy's standard input, and the
 * task then waits on its standard output. The arguments strings in SelectActionXml must match the
 * case labels in NotifyOfIncomingCall, or a clicked button raises nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using CTI.Core.IncomingCalls;
using CTI.Core.IncomingCalls.Actions;
using CTI.Core.IncomingCalls.Notifications;
using log4net;
using Newtonsoft.Json;

namespace CTI.Plugins.ToastNotification
{
    internal class Notifier : IIncomingCallNotifier
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(Notifier));

        /// <summary>
        /// Raised at most once per call, on the background task's thread, and only when the proxy
        /// returns a recognised action.
        /// </summary>
        public event EventHandler<IncomingCallActionEventArgs> RequestAction;

        public void NotifyOfIncomingCall(IncomingCall incomingCall)
        {
            // The task is not kept or awaited, so the caller returns at once and never sees
            // exceptions thrown inside it.
            Task.Factory.StartNew(() =>
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                var aumId = entryAssembly.FullName.Split(',')[0];

                var request = JsonConvert.SerializeObject(new
                {
                    toastXml = ComposeInteractiveToast(incomingCall),
                    appName = aumId + ".lnk",
                    iconPath = Path.GetDirectoryName(entryAssembly.Location) + @"\Resources\icon.ico",
                    appPath = Assembly.GetEntryAssembly().Location,
                    aumId = aumId
                });

                var proxyProcess = new Process
                {
                    StartInfo =
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        FileName = @"DesktopToast\DesktopToast.Proxy.exe",
                        RedirectStandardInput = true,
                        CreateNoWindow = true
                    }
                };

                _logger.Info($"Sending request to show notification for call {incomingCall.Id}");
                proxyProcess.Start();
                proxyProcess.StandardInput.Write(request);
                // Closing input ends the request, so a proxy that reads to end of input can finish
                // reading.
                proxyProcess.StandardInput.Close();

                // Blocks until the proxy closes its output, so the logging and any event below
                // follow the toast's outcome.
                var result = proxyProcess.StandardOutput.ReadToEnd();
                proxyProcess.Dispose();
                _logger.Info($"Notification for call {incomingCall.Id} cleared with output: {result.Trim()}");
                // Matching is exact, including the trailing CRLF. Any other output, including an
                // empty reply, raises no event but is still logged as settled.
                switch (result)
                {
                    case "action=OpenContact\r\n":
                        OnRequestAction(new IncomingCallActionEventArgs(incomingCall, IncomingCallAction.OpenContact));
                        break;
                    case "action=OpenActivity\r\n":
                        OnRequestAction(new IncomingCallActionEventArgs(incomingCall, IncomingCallAction.OpenActivity));
                        break;
                    case "action=CreateAccount\r\n":
                        OnRequestAction(new IncomingCallActionEventArgs(incomingCall, IncomingCallAction.CreateAccount));
                        break;
                    case "action=CreateContact\r\n":
                        OnRequestAction(new IncomingCallActionEventArgs(incomingCall, IncomingCallAction.CreateContact));
                        break;
                }

                _logger.Info($"Call {incomingCall.Id} successfully settled.");
            });
        }

        private string ComposeInteractiveToast(IncomingCall incomingCall)
        {
            // Each field is XML-escaped so that characters such as & or < do not break the toast
            // document; for example, "A & B" becomes "A &amp; B".
            var text = $"{SecurityElement.Escape(incomingCall.ContactName)}\r\n{SecurityElement.Escape(incomingCall.CompanyName)}\r\n{SecurityElement.Escape(incomingCall.PhoneNumber)}";
            return
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<toast duration=\"short\">" +
                "    <visual>" +
                "        <binding template=\"ToastGeneric\">" +
                "            <text>Inkomende oproep</text>" +
                $"            <text>{text}</text>" +
                $"            <image src=\"{Path.GetFullPath("Resources/icon.ico")}\" alt=\"Logo\" placement=\"appLogoOverride\" />" +
                "        </binding>" +
                "    </visual>" +
                "    <actions>" +
                string.Join("\r\n", incomingCall.AllowedActions.Select(SelectActionXml)) +
                "    </actions>"
                + "</toast>";
        }

        private string SelectActionXml(IncomingCallAction action)
        {
            switch (action)
            {
                case IncomingCallAction.OpenContact:
                    return "<action content=\"Open contact\" arguments=\"action=OpenContact\" />";
                case IncomingCallAction.OpenActivity:
                    return "<action content=\"Open activiteit\" arguments=\"action=OpenActivity\" />";
                case IncomingCallAction.CreateAccount:
                    return "<action content=\"Nieuwe relatie\" arguments=\"action=CreateAccount\" />";
                case IncomingCallAction.CreateContact:
                    return "<action content=\"Bestaande relatie\" arguments=\"action=CreateContact\" />";
                default:
                    return "";
            }
        }

        protected virtual void OnRequestAction(IncomingCallActionEventArgs e)
        {
            // With no subscriber the action is dropped without error.
            RequestAction?.Invoke(this, e);
        }
    }
}
