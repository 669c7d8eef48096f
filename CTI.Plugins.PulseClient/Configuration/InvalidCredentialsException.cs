using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// Pulse credentials rejected or not usable
    /// </summary>
    public class InvalidCredentialsException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        public InvalidCredentialsException(string message) : base(message)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public InvalidCredentialsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
