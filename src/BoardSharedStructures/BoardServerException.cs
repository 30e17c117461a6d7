using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The data reader can't serve the request
    /// </summary>
    public class BoardServerException : Exception
    {
        /// <summary>
        /// Creates the exception with its message
        /// </summary>
        /// <param name="message">Message of the exception</param>
        public BoardServerException(string message) : base(message)
        {
        }
    }
}
