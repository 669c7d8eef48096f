/*
 * Lets the user pick a caller identity for an outgoing call. The constructor turns each group in
 * GlobalVar.pulseClientConfiguration into a button, so that configuration must be set before the
 * form is built. A click stores that button's text and tagged number, which GetCallerName and
 * GetCallerID then return. Every group button carries DialogResult.OK, and the Cancel button sets
 * no value, so both getters return null when no group was clicked.
 */
using log4net;
using MetroFramework.Forms;
using System;
using System.Linq;
using System.Windows.Forms;
using MetroFramework.Controls;
using MetroFramework.Components;
using CTI.Plugins.PulseClient.Configuration;
using System.Diagnostics;

namespace CTI.Plugins.PulseClient
{
    public partial class ChooseCidForm : MetroForm
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ChooseCidForm));
        /// <summary>
        /// Set only by Button_click, so it stays null until a group button is clicked.
        /// </summary>
        private string cid_name;
        private string cid_number;

        public ChooseCidForm()
        {
            TopMost = true;
            InitializeComponent();
            
            // userButton and accountButton are created before the loop so that groups "100" and
            // "101" can fill them in wherever they appear in the order. They are added to the
            // panel even when no such group exists, and then they have no Text or Tag.
            var toolTip1 = new MetroToolTip();
            var userButton = new MetroButton();
            var accountButton = new MetroButton();
            
            // add buttons for each group
            foreach (PulseGroup g in GlobalVar.pulseClientConfiguration.Groups.OrderBy(o => o.Id).ToList())
            {
                // Ids are compared as exact strings. In HttpApiClient.GetGroups, "100" is the
                // user's external caller ID and "101" is the account's.
                if(g.Id == "100")
                {
                    userButton.Size = new System.Drawing.Size(125, 25);
                    userButton.Name = "btn" + g.Id;
                    userButton.Tag = g.Number;
                    // A group without a name shows its number as the button text. The tooltip
                    // always shows the number.
                    if (string.IsNullOrEmpty(g.Name))
                    {
                        userButton.Text = g.Number;
                    }
                    else
                    {
                        userButton.Text = g.Name;
                    }
                    userButton.Click += new EventHandler(this.Button_click);
                    userButton.DialogResult = DialogResult.OK;
                    toolTip1.SetToolTip(userButton, g.Number);
                }
                else if(g.Id == "101")
                {
                    accountButton.Size = new System.Drawing.Size(125, 25);
                    accountButton.Name = "btn" + g.Id;
                    accountButton.Tag = g.Number;
                    if (string.IsNullOrEmpty(g.Name))
                    {
                        accountButton.Text = g.Number;
                    }
                    else
                    {
                        accountButton.Text = g.Name;
                    }
                    accountButton.Click += new EventHandler(this.Button_click);
                    accountButton.DialogResult = DialogResult.OK;
                    toolTip1.SetToolTip(accountButton, g.Number);
                }
                else
                {
                    // Every other group gets its own button, added to the top-down panel at once,
                    // so these buttons follow the Id order of the sorted list.
                    var button = new MetroButton();
                    button.Size = new System.Drawing.Size(125, 25);
                    button.Name = "btn" + g.Id;
                    button.Tag = g.Number;
                    if (string.IsNullOrEmpty(g.Name))
                    {
                        button.Text = g.Number;
                    }
                    else
                    {
                        button.Text = g.Name;
                    }
                    button.Click += new EventHandler(this.Button_click);
                    button.DialogResult = DialogResult.OK;
                    toolTip1.SetToolTip(button, g.Number);
                    flowLayoutPanelNumbers.Controls.Add(button);
                }

            }

            // The two fixed buttons are added only after the loop, so they always come last in the
            // panel, below all list entries, whatever their Ids.
            flowLayoutPanelNumbers.Controls.Add(userButton);
            flowLayoutPanelNumbers.Controls.Add(accountButton);

            flowLayoutPanelNumbers.Refresh();
        }
        
        private void Button_click(object sender, EventArgs args)
        {
            // button.Tag holds the number. It is null on a placeholder button whose group was never
            // configured, and then ToString throws.
            Control button = sender as MetroButton;
            string name = button.Text;
            string number = button.Tag.ToString();

            Logger.Debug("Clicked " + name + " " + number);

            // Both values are overwritten on each click, so only the last click counts.
            cid_name = name;
            cid_number = number;
        }

        /// <summary>
        /// Returns the number taken from the clicked button's Tag, or null if no group button was
        /// clicked.
        /// </summary>
        public string GetCallerID()
        {
            return cid_number;
        }

        public string GetCallerName()
        {
            return cid_name;
        }

    }
}
