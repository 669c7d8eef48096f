/*
 * Loads the embedded icon from the assembly's manifest resources. Each access builds a new Icon,
 * which the caller owns.
 */
using System.Drawing;

namespace Pulse.App.Properties
{
    /// <summary>
    /// The program's embedded resources.
    /// </summary>
    internal static class Resources
    {
        internal static Icon icon
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Pulse.App.Resources.icon.ico"))
                {
                    return new Icon(stream);
                }
            }
        }
    }
}
