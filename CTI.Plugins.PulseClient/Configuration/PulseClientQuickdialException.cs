using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// Exception while dialing a number
    /// </summary>
    public class PulseClientQuickdialException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        public PulseClientQuickdialException(string message) : base(message)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public PulseClientQuickdialException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
