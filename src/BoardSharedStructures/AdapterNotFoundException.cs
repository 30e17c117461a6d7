using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// No adapter serves the query
    /// </summary>
    public class AdapterNotFoundException : Exception
    {
        /// <summary>
        /// Creates the exception with its message
        /// </summary>
        /// <param name="message">Message of the exception</param>
        public AdapterNotFoundException(string message) : base(message)
        {
        }
    }
}
