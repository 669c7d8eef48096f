// Stand-in for the MetroFramework UI library, which no package registry here serves: only the
// members this program calls, on top of plain WinForms.
using System.Windows.Forms;

namespace MetroFramework.Forms
{
    public enum MetroFormShadowType
    {
        None,
        Flat,
        DropShadow,
        SystemShadow,
        AeroShadow
    }

    public class MetroForm : Form
    {
        public MetroFormShadowType ShadowType { get; set; } = MetroFormShadowType.Flat;

        private bool _created;

        /// <summary>
        /// Mono creates the form again when it is hidden during Load, and would raise Load twice;
        /// a form raises it once.
        /// </summary>
        protected override void OnCreateControl()
        {
            if (_created)
                return;
            _created = true;
            base.OnCreateControl();
        }
    }
}

namespace MetroFramework.Controls
{
    public class MetroButton : Button
    {
        public bool UseSelectable { get; set; }
    }

    public class MetroPanel : Panel
    {
        public bool HorizontalScrollbarBarColor { get; set; }
        public bool HorizontalScrollbarHighlightOnWheel { get; set; }
        public int HorizontalScrollbarSize { get; set; }
        public bool VerticalScrollbarBarColor { get; set; }
        public bool VerticalScrollbarHighlightOnWheel { get; set; }
        public int VerticalScrollbarSize { get; set; }
    }
}

namespace MetroFramework.Components
{
    public class MetroToolTip : ToolTip
    {
    }
}

namespace MetroFramework
{
    public static class MetroMessageBox
    {
        /// <summary>
        /// Shows the message on the owner's UI thread, so it may be called from any thread.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (owner is Control control && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new System.Func<DialogResult>(() => MessageBox.Show(owner, text, title, buttons, icon)));
            }
            return MessageBox.Show(owner, text, title, buttons, icon);
        }
    }
}
