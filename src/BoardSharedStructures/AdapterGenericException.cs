using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// An adapter failed
    /// </summary>
    public class AdapterGenericException : Exception
    {
        /// <summary>
        /// Creates the exception with its message
        /// </summary>
        /// <param name="message">Message of the exception</param>
        public AdapterGenericException(string message) : base(message)
        {
        }
    }
}
