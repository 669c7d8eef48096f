using System;

namespace CTI.Plugins.PulseClient.Configuration
{
    /// <summary>
    /// Pulse token not valid or expired
    /// </summary>
    public class InvalidTokenException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        public InvalidTokenException(string message) : base(message)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public InvalidTokenException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
