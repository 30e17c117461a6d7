using System;
using System.IO;
using System.Threading;

namespace BoardUtilities
{
    /// <summary>
    /// Appends lines to log files, one write at a time
    /// </summary>
    public static class BoardAsyncLogger
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Appends the message as a line of the file, creating its folder
        /// </summary>
        /// <param name="path">Log file</param>
        /// <param name="message">Line to append</param>
        /// <param name="async">True to write on the thread pool</param>
        public static void Log(string path, string message, bool async = true)
        {
            if (async)
                ThreadPool.QueueUserWorkItem(_ => Write(path, message));
            else
                Write(path, message);
        }

        private static void Write(string path, string message)
        {
            lock (_lock)
            {
                try
                {
                    var folder = Path.GetDirectoryName(Path.GetFullPath(path));
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(path, message + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
