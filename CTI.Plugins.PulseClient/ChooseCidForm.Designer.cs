namespace CTI.Plugins.PulseClient
{
    partial class ChooseCidForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanelNumbers = new System.Windows.Forms.FlowLayoutPanel();
            this.metroButton1 = new MetroFramework.Controls.MetroButton();
            this.metroPanel1 = new MetroFramework.Controls.MetroPanel();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanelNumbers
            // 
            this.flowLayoutPanelNumbers.AutoSize = true;
            this.flowLayoutPanelNumbers.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelNumbers.Location = new System.Drawing.Point(23, 53);
            this.flowLayoutPanelNumbers.Margin = new System.Windows.Forms.Padding(3, 3, 3, 30);
            this.flowLayoutPanelNumbers.MaximumSize = new System.Drawing.Size(260, 300);
            this.flowLayoutPanelNumbers.Name = "flowLayoutPanelNumbers";
            this.flowLayoutPanelNumbers.Size = new System.Drawing.Size(256, 127);
            this.flowLayoutPanelNumbers.TabIndex = 2;
            // 
            // metroButton1
            // 
            this.metroButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.metroButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.metroButton1.Location = new System.Drawing.Point(111, 0);
            this.metroButton1.MaximumSize = new System.Drawing.Size(125, 25);
            this.metroButton1.Name = "metroButton1";
            this.metroButton1.Size = new System.Drawing.Size(125, 25);
            this.metroButton1.TabIndex = 8;
            this.metroButton1.Text = "Annuleren";
            this.metroButton1.UseSelectable = true;
            // 
            // metroPanel1
            // 
            this.metroPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel1.Controls.Add(this.metroButton1);
            this.metroPanel1.HorizontalScrollbarBarColor = true;
            this.metroPanel1.HorizontalScrollbarHighlightOnWheel = false;
            this.metroPanel1.HorizontalScrollbarSize = 10;
            this.metroPanel1.Location = new System.Drawing.Point(23, 184);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.metroPanel1.Size = new System.Drawing.Size(256, 25);
            this.metroPanel1.TabIndex = 9;
            this.metroPanel1.VerticalScrollbarBarColor = true;
            this.metroPanel1.VerticalScrollbarHighlightOnWheel = false;
            this.metroPanel1.VerticalScrollbarSize = 10;
            // 
            // ChooseCidForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(285, 230);
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.flowLayoutPanelNumbers);
            this.MaximumSize = new System.Drawing.Size(400, 400);
            this.Name = "ChooseCidForm";
            this.ShowIcon = false;
            this.Text = "Kies Identiteit";
            this.TopMost = true;
            this.metroPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelNumbers;
        private MetroFramework.Controls.MetroButton metroButton1;
        private MetroFramework.Controls.MetroPanel metroPanel1;
    }
}
