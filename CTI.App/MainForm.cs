/*
 * Keeps a hidden, tray-only form that owns the CTI client and rebuilds that client on load, on the
 * tray's reconnect item and after the configuration dialog closes with OK. Each rebuild is chained
 * onto the previous one in _initialization: it disposes the current client, clears the pulse
 * values in GlobalVar, builds a new client through SolveviaCtiClientInitializer and starts it.
 * Known credential and token failures become message boxes, and other failures are logged and
 * shown as a generic error. ShowConfiguration reads the current client to offer divisions in the
 * dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CTI.App.Configuration;
using CTI.Core;
using CTI.Core.Configuration;
using CTI.Plugins.Exact;
using CTI.Plugins.Exact.Model;
using CTI.Plugins.PulseClient;
using MetroFramework.Forms;
using log4net;
using CTI.Plugins.Drameria;

namespace CTI.App
{
    public class MainForm : MetroForm
    {
        private readonly IConfigurationStore _configuration;
        private readonly Icon _icon;

        private readonly NotifyIcon _trayIcon;
        private readonly SolveviaCtiClientInitializer _solveviaCtiClientInitializer;
        /// <summary>
        /// Replaced on each successful initialization and read by ShowConfiguration and Dispose.
        /// </summary>
        private SolveviaCtiClient _solveviaCti;
        /// <summary>
        /// Starts completed, so the first ContinueWith queued in OnLoad runs at once instead of
        /// waiting.
        /// </summary>
        private Task _initialization = Task.CompletedTask;
        private static ILog _logger = LogManager.GetLogger(typeof(MainForm));

        public MainForm(IConfigurationStore configuration, Icon icon)
        {
            _configuration = configuration;
            _icon = icon;
            _trayIcon = _createTrayIcon();
            _solveviaCtiClientInitializer = new SolveviaCtiClientInitializer();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The form is hidden and minimized before base.OnLoad so only the tray icon is
            // visible.
            Visible = false;
            ShowInTaskbar = false;
            ShadowType = MetroFormShadowType.None;
            WindowState = FormWindowState.Minimized;
            InitializeSolveviaCti();
            base.OnLoad(e);
        }

        protected void InitializeSolveviaCti()
        {
            // Each initialization waits for the one before, so only one replaces the client at a time.
            _initialization = _initialization.ContinueWith(previous =>
            {
                // The old client is disposed before the shared pulse values are cleared and the
                // new client is built.
                _solveviaCti?.Dispose();
                // Cleared so the new client starts without values left in GlobalVar by the
                // disposed one.
                GlobalVar.pulseClientConfiguration = null;
                GlobalVar.pulseClientToken = null;
                try
                {
                    _solveviaCti = _solveviaCtiClientInitializer.Initialize(this, _configuration);
                    _solveviaCti.Start();
                    _logger.Info(_configuration.Get<string>("ApplicationName") + " client successfully initialized");
                }
                catch (Plugins.PulseClient.Configuration.InvalidCredentialsException)
                {
                    // Empty credentials mean nothing has been set up yet, so the user is asked to
                    // configure rather than told the credentials are wrong.
                    if (string.IsNullOrEmpty(_configuration.Get<string>("PulseCredentials")))
                    {
                        MetroFramework.MetroMessageBox.Show(this, "U dient " + _configuration.Get<string>("ApplicationName") + " eerst te configureren.", "Niet geconfigureerd",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MetroFramework.MetroMessageBox.Show(this, "De ingevoerde inloggegevens zijn niet correct.", "Inloggegevens incorrect",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
                catch (Plugins.PulseClient.Configuration.InvalidTokenException)
                {
                    MetroFramework.MetroMessageBox.Show(this, "De gebruikte token is ongeldig.", "Token ongeldig",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
                catch (Exception ex)
                {
                    // Only unexpected failures are logged; the credential and token cases above
                    // just show a message.
                    _logger.Fatal("Starting " + _configuration.Get<string>("ApplicationName") + " client failed.", ex);
                    MetroFramework.MetroMessageBox.Show(this, "Bij het opstarten is een onbekende foutmelding opgetreden.", "Fout bij starten",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            });
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Disposing the NotifyIcon removes it from the notification area.
                _trayIcon.Dispose();

                if (_solveviaCti != null)
                    _solveviaCti.Dispose();
            }

            base.Dispose(isDisposing);
        }

        private NotifyIcon _createTrayIcon()
        {
            return new NotifyIcon
            {
                Text = _configuration.Get<string>("ApplicationName"),
                Icon = new Icon(_icon, 40, 40),
                ContextMenu = _createTrayMenu(),
                Visible = true
            };
        }

        private ContextMenu _createTrayMenu()
        {
            return new ContextMenu(new MenuItem[]
            {
                new MenuItem("Configuratie", ShowConfiguration),
                new MenuItem("Opnieuw verbinden", delegate
                {
                    // Reconnect uses the same queued rebuild as start-up.
                    InitializeSolveviaCti();
                }),
                new MenuItem("Afsluiten", Exit)
            });
        }

        private void ShowConfiguration(object sender = null, EventArgs e = null)
        {
            // Divisions are only fetched when a client exists, has finished initializing and
            // carries the Exact plugin; otherwise an empty array lets the dialog open anyway.
            var divisions = _solveviaCti != null && _solveviaCti.Initialized && _solveviaCti.HasPlugin<ExactPlugin>()
                ? _solveviaCti.GetPlugin<ExactPlugin>().GetDivisions().ToArray()
                : new Tuple<int, string>[] { };

            // Only an OK result rebuilds the client, so the saved settings take effect.
            if (ConfigurationForm.ShowConfig(_configuration, _icon, divisions) == DialogResult.OK)
            {
                InitializeSolveviaCti();
            }
        }

        private void Exit(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
