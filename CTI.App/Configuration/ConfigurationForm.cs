/*
 * Builds a modal dialog with one labelled input per entry in Fields. A setting whose stored value
 * is a bool gets a checkbox; every other value gets a text box. When divisions are passed in, an
 * Exact division drop-down is added. The constructor reads each value through the store, and Save,
 * run by the OK button, writes every input back and then persists the store. Save converts text
 * back to the runtime type of the value the store holds at that moment, so the store's existing
 * values fix each setting's type. ShowConfig is the only way in: it creates, shows and disposes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CTI.Core.Configuration;
using log4net;
using MetroFramework.Controls;
using MetroFramework.Forms;

namespace CTI.App.Configuration
{
    /// <summary>
    /// Shows one field per setting that the program and its plugins read; OK writes them back.
    /// </summary>
    public class ConfigurationForm : MetroForm
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationForm));

        /// <summary>
        /// Pairs of setting key and user-facing label, in the order the rows appear. Each key is
        /// read both in the constructor and in Save.
        /// </summary>
        private static readonly Tuple<string, string>[] Fields =
        {
            Tuple.Create("ApplicationName", "Naam applicatie"),
            Tuple.Create("PulseApiUrl", "Pulse API adres"),
            Tuple.Create("PulseWebSocketUrl", "Pulse event socket adres"),
            Tuple.Create("PulseCredentials", "Pulse inloggegevens"),
            Tuple.Create("ChooseCidEnabled", "Nummerweergave kiezen bij bellen"),
            Tuple.Create("ToastNotificationEnabled", "Melding bij inkomende oproep"),
            Tuple.Create("ExactIntegrationEnabled", "Exact koppeling"),
            Tuple.Create("ExactApiUrl", "Exact API adres"),
            Tuple.Create("ExactAccessToken", "Exact toegangstoken"),
            Tuple.Create("DrameriaIntegrationEnabled", "Drameria koppeling"),
            Tuple.Create("DrameriaClientGuiLocation", "Drameria programma"),
            Tuple.Create("DrameriaAction", "Drameria actie (0 = nottel, 1 = pertel)"),
            Tuple.Create("DrameriaNumberFormat", "Drameria nummer (0 = ontvangen, 1 = nationaal)"),
            Tuple.Create("RealworksIntegrationEnabled", "Realworks koppeling"),
            Tuple.Create("RealworksUrl", "Realworks adres"),
            Tuple.Create("RealworksOwnerId", "Realworks eigenaar"),
            Tuple.Create("RealworksServerId", "Realworks server"),
            Tuple.Create("RealworksAuthkey", "Realworks sleutel"),
            Tuple.Create("RealworksNumberFormat", "Realworks nummerformaat"),
            Tuple.Create("RealworksInternalNumber", "Realworks intern nummer")
        };

        private readonly IConfigurationStore _configuration;
        /// <summary>
        /// Keyed by setting name. It is filled once in the constructor and walked by Save, so only
        /// the keys in Fields are ever written back.
        /// </summary>
        private readonly Dictionary<string, Control> _inputs = new Dictionary<string, Control>();
        /// <summary>
        /// DropDownList allows only picks from the list. When no divisions are given, the box is
        /// never added and keeps no selection, so Save leaves ExactDivision alone.
        /// </summary>
        private readonly ComboBox _divisions = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };

        private ConfigurationForm(IConfigurationStore configuration, Icon icon, Tuple<int, string>[] divisions)
        {
            _configuration = configuration;
            Text = "Configuratie";
            Icon = icon;
            TopMost = true;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterScreen;

            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(20) };
            foreach (var field in Fields)
            {
                // The stored value's type picks the control. For example, ToastNotificationEnabled
                // true gives a ticked checkbox, and DrameriaAction 0 gives a text box holding "0".
                var value = configuration.Get<object>(field.Item1);
                Control input = value is bool enabled
                    ? new CheckBox { Checked = enabled }
                    : (Control)new TextBox { Text = Convert.ToString(value), Width = 300 };
                _inputs[field.Item1] = input;
                table.Controls.Add(new Label { Text = field.Item2, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(input);
            }

            // An empty array leaves out the division row. The array itself must not be null, since
            // Length is read here.
            if (divisions.Length > 0)
            {
                // The items are (code, description) tuples, so the list shows Item2, the
                // description.
                _divisions.DisplayMember = "Item2";
                _divisions.Items.AddRange(divisions);
                // Preselects the division whose code equals the stored ExactDivision. When none
                // matches, FirstOrDefault yields null and nothing is selected.
                _divisions.SelectedItem = divisions.FirstOrDefault(d => d.Item1 == configuration.Get<int>("ExactDivision"));
                table.Controls.Add(new Label { Text = "Exact administratie", AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(_divisions);
            }

            var ok = new MetroButton { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(125, 25) };
            // Save runs from the click, before ShowDialog returns OK, so the caller sees the
            // values already stored and saved.
            ok.Click += (sender, e) => Save();
            var cancel = new MetroButton { Text = "Annuleren", DialogResult = DialogResult.Cancel, Size = new Size(125, 25) };
            var buttons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            table.Controls.Add(buttons);
            table.SetColumnSpan(buttons, 2);

            Controls.Add(table);
            // Enter acts as OK and therefore saves. Escape acts as Annuleren, which closes with
            // Cancel and writes nothing.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Save()
        {
            foreach (var input in _inputs)
            {
                var current = _configuration.Get<object>(input.Key);
                // Text is converted to the current value's runtime type. For example, "1" for an
                // Int32 setting becomes 1. Text that does not parse as a number throws
                // FormatException from Convert.ChangeType.
                _configuration.Set(input.Key, input.Value is CheckBox checkBox
                    ? checkBox.Checked
                    : Convert.ChangeType(input.Value.Text, current.GetType()));
            }

            // Is true only when a division was picked; a null SelectedItem skips the write.
            if (_divisions.SelectedItem is Tuple<int, string> division)
            {
                _configuration.Set("ExactDivision", division.Item1);
            }

            // Persists only after every value is set, so a conversion failure above leaves the
            // stored file unchanged.
            _configuration.Save();
            Logger.Info("Configuration saved");
        }

        /// <summary>
        /// The using block disposes the form once the dialog closes. The return value is OK or
        /// Cancel from the buttons, or Cancel when the window is closed.
        /// </summary>
        public static DialogResult ShowConfig(IConfigurationStore configuration, Icon icon, Tuple<int, string>[] divisions)
        {
            using (var form = new ConfigurationForm(configuration, icon, divisions))
            {
                return form.ShowDialog();
            }
        }
    }
}
