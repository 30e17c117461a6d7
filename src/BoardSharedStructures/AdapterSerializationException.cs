using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// Queries or connections can't be saved
    /// </summary>
    public class AdapterSerializationException : Exception
    {
        /// <summary>
        /// Creates the exception with its message
        /// </summary>
        /// <param name="message">Message of the exception</param>
        public AdapterSerializationException(string message) : base(message)
        {
        }
    }
}
