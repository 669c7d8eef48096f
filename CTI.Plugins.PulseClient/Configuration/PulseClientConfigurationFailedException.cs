using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// Pulse Client configuration error class
    /// </summary>
    public class PulseClientConfigurationFailedException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        public PulseClientConfigurationFailedException(string message) : base(message)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public PulseClientConfigurationFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
