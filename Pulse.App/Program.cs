/*
 * Runs a single-instance Windows Forms client that places outbound calls through an HTTP API and
 * stores API credentials. The first instance claims a named mutex, handles its own /dial or
 * /config argument, starts an IPC server on an automatically chosen port, saves that port to
 * settings and runs the main form. A later instance finds the mutex taken, sends its argument to
 * the saved port as "dial:" or "config:" text, and exits. Both paths end in DialPhoneNumber or
 * ConfigureAuth, which share token state through GlobalVar.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;

using log4net;
using log4net.Config;

using ZetaIpc.Runtime.Client;

using ZetaIpc.Runtime.Server;

using CTI.Core.Configuration;
using CTI.Plugins.PulseClient;
using Pulse.App.Properties;
using System.Diagnostics;

using System.Security.Principal;

namespace Pulse.App
{
    internal static class Program
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Program));
        /// <summary>
        /// Holds the running IPC server; its Port is saved to settings so that later instances can
        /// reach it.
        /// </summary>
        public static IpcServer _ipcServer;

        [STAThread]
        public static void Main(String[] args)
        {
            // Loads log4net settings from the application config before any logging, including the
            // early-exit path of a second instance.
            XmlConfigurator.Configure();

            // The mutex is named after the assembly and requested as owned. createdNew is false
            // when another process already holds that name, which marks this process as a second
            // instance.
            var singleInstanceMutex = new Mutex(true, typeof(Program).Assembly.GetName().Name, out bool createdNew);

            if (!createdNew)
            {
                // Both a flag and a value are required, so "/dial 100" is sent as "dial:100",
                // while a bare "/dial" sends nothing.
                if (args.Length >= 2 && args[0] == "/dial")
                {
                    var client = new IpcClient();
                    // The port comes from settings, where the first instance saves it after
                    // starting its server.
                    client.Initialize(Settings.Default.IPCPort, 0);
                    client.Send("dial:" + args[1]);
                }
                if (args.Length >= 2 && args[0] == "/config")
                {
                    var client = new IpcClient();
                    client.Initialize(Settings.Default.IPCPort, 0);
                    client.Send("config:" + args[1]);
                }
                Logger.Info(typeof(Program).Assembly.GetName().Name + " client was already running.");
                return;
            }

            Logger.Info("Starting " + typeof(Program).Assembly.GetName().Name + " client version.");

            // Add the event handler for handling UI thread exceptions to the event.
            Application.ThreadException += OnThreadException;

            //Add the event handler for handling non-UI thread exceptions to the event.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // The first instance handles its own argument synchronously before the server and main
            // form start, so a dial with caller-ID choice shows its dialog first.
            if (args.Length >= 2 && args[0] == "/dial")
            {
                DialPhoneNumber(args[1]);
            }
            if (args.Length >= 2 && args[0] == "/config")
            {
                ConfigureAuth(args[1]);
            }
            try
            {
                // The flag is cleared and saved after Upgrade, so previous-version settings are
                // carried over once; a failure is only logged and startup continues.
                if (Settings.Default.UpgradeRequired)
                {
                    Logger.Info("Upgrade required. Upgrading config files...");
                    Settings.Default.Upgrade();
                    Settings.Default.UpgradeRequired = false;
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Upgrading failed...", ex);
            }

            _ipcServer = new IpcServer();
            _ipcServer.Start(0); // Port 0, so the port is chosen automatically.

            Logger.Info($"Started server on port {_ipcServer.Port}.");
            _ipcServer.ReceivedRequest += (sender, arguments) =>
            {
                // It's important that we set the Response (can also be null if desired).
                arguments.Response = "I've got: " + arguments.Request;
                // The part after "dial:" or "config:" is the argument a second instance was given.
                string[] parts = (arguments.Request ?? string.Empty).Split(new[] { ':' }, 2);
                // Splitting into at most two parts keeps any later colons in the value, so
                // "config:a:b" gives "config" and "a:b". A request without a colon, or with an
                // unknown prefix, is ignored.
                if (parts.Length >= 2)
                {
                    if (parts[0] == "dial")
                        DialPhoneNumber(parts[1]);
                    else if (parts[0] == "config")
                        ConfigureAuth(parts[1]);
                }
                arguments.Handled = true;
            };

            // The port is stored only after the handler is attached, so a second instance reading
            // it reaches a server that can process its message.
            Settings.Default.IPCPort = _ipcServer.Port;
            Settings.Default.Save();

            Application.VisualStyleState = System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled;

            Application.EnableVisualStyles();
            Application.Run(new CTI.App.MainForm(new SettingsConfigurationStore(Settings.Default), Properties.Resources.icon));

            // Keeps the mutex reachable until Application.Run returns, so it is not collected and
            // its name freed while the form is open.
            GC.KeepAlive(singleInstanceMutex);
        }

        /// <summary>
        /// Stores the given value as PulseCredentials unchanged. DialPhoneNumber later uses it to
        /// request a token. Errors are logged and not rethrown, so neither startup nor the IPC
        /// handler is interrupted.
        /// </summary>
        static void ConfigureAuth(string hash)
        {
            try
            {
                Logger.Info("Saving credentials");
                Settings.Default.PulseCredentials = hash;
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Logger.Fatal("An exception occurred while configuring " + typeof(Program).Assembly.GetName().Name + " from the command line.", ex);
            }
        }

        /// <summary>
        /// This method is used to place a outbound call with a phone number from command line arguments
        /// </summary>
        /// <param name="phoneNumber"></param>
        static void DialPhoneNumber(string phoneNumber)
        {
            try
            {
                var cidName = "";
                var cidNumber = "";

                // With no client configuration loaded yet, a token is requested from the saved URL
                // and credentials, and the client configuration is then fetched with that token.
                if (GlobalVar.pulseClientConfiguration == null)
                {
                    GlobalVar.pulseClientToken = new HttpApiClientInit(Settings.Default.PulseApiUrl, Settings.Default.PulseCredentials).RequestPulseToken();
                    new HttpApiClient(Settings.Default.PulseApiUrl, GlobalVar.pulseClientToken.auth_token).GetClientConfiguration();
                }

                if (Settings.Default.ChooseCidEnabled)
                {
                    using (var choosecidform = new ChooseCidForm())
                    {
                        choosecidform.ShowDialog();
                        // Closing or cancelling the caller-ID dialog ends the method without
                        // dialing.
                        if (choosecidform.DialogResult != DialogResult.OK)
                        {
                            Logger.Debug("Aborted");
                            return;
                        }

                        cidNumber = choosecidform.GetCallerID();
                        cidName = choosecidform.GetCallerName();
                        Logger.Debug("Selected: " + cidName + " (" + cidNumber + ")");
                    }
                }


                // An existing token with a non-empty auth_token is reused; otherwise the else
                // branch requests a new one and records the API URL in GlobalVar.
                if (GlobalVar.pulseClientToken != null && !string.IsNullOrEmpty(GlobalVar.pulseClientToken.auth_token))
                {
                    Logger.Info("Dialing: " + phoneNumber);
                    var httpApiClient = new HttpApiClient(Settings.Default.PulseApiUrl, GlobalVar.pulseClientToken.auth_token);

                    if (Settings.Default.ChooseCidEnabled && !string.IsNullOrEmpty(cidNumber))
                    {
                        // Wait blocks this thread for up to 30 seconds. The chosen caller ID is
                        // sent only when a number was picked; otherwise empty strings are passed.
                        httpApiClient.DoDialNumber(phoneNumber, cidName, cidNumber, true, 30).Wait(30000);
                    }
                    else
                    {
                        httpApiClient.DoDialNumber(phoneNumber, "", "", true, 30).Wait(30000);
                    }
                }
                else
                {
                    Logger.Info("No Auth Token in Memory");
                    GlobalVar.pulseClientToken = new HttpApiClientInit(Settings.Default.PulseApiUrl, Settings.Default.PulseCredentials).RequestPulseToken();
                    GlobalVar.pulseApiUrl = Settings.Default.PulseApiUrl;
                    Logger.Info("Dialing: " + phoneNumber);
                    var httpApiClient = new HttpApiClient(Settings.Default.PulseApiUrl, GlobalVar.pulseClientToken.auth_token);

                    if (Settings.Default.ChooseCidEnabled && !string.IsNullOrEmpty(cidNumber))
                    {
                        httpApiClient.DoDialNumber(phoneNumber, cidName, cidNumber, true, 30).Wait(30000);
                    }
                    else
                    {
                        httpApiClient.DoDialNumber(phoneNumber, "", "", true, 30).Wait(30000);
                    }
                }
            }
            catch (CTI.Plugins.PulseClient.Configuration.InvalidTokenException e)
            {
                // An invalid token is logged at info level, and the call is not retried.
                Logger.Info("Token Expired", e);
            }
            catch (Exception ex)
            {
                // Every other failure is logged here, so DialPhoneNumber never throws to its
                // caller.
                Logger.Fatal("An exception occurred while dialing " + phoneNumber + " from the command line.", ex);
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is cast with "as", so a thrown object that is not an Exception is
            // logged as null. The handler only logs and does not stop termination.
            Logger.Fatal("An unhandled exception occurred", e.ExceptionObject as Exception);
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // With this handler attached, Windows Forms logs a UI-thread exception and keeps the
            // message loop running instead of showing its default error dialog.
            Logger.Fatal("An unhandled exception occurred", e.Exception);
        }
    }
}
