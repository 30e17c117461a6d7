using System.IO;
using System.Text;

namespace BoardAdapters.Utils
{
    /// <summary>
    /// Reads the text of a stream, or of a file in an encoding given by name
    /// </summary>
    public class BoardEncodedStreamReader : StreamReader
    {
        /// <summary>
        /// Reads a stream
        /// </summary>
        /// <param name="stream">Stream to read</param>
        public BoardEncodedStreamReader(Stream stream) : base(stream)
        {
        }

        /// <summary>
        /// Reads a file in an encoding
        /// </summary>
        /// <param name="fileName">File to read</param>
        /// <param name="encoding">Name of the encoding (e.g. utf-8, iso-8859-1)</param>
        public BoardEncodedStreamReader(string fileName, string encoding) : base(fileName, Encoding.GetEncoding(encoding))
        {
        }
    }
}
