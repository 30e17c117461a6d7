using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The query can't be run
    /// </summary>
    public class MalformedQueryException : Exception
    {
        /// <summary>
        /// Creates the exception with its message
        /// </summary>
        /// <param name="message">Message of the exception</param>
        public MalformedQueryException(string message) : base(message)
        {
        }
    }
}
