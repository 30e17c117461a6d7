using System.IO;

namespace BoardSharedStructures
{
    /// <summary>
    /// Folders of the Board server
    /// </summary>
    public static class ServerFolders
    {
        /// <summary>
        /// Dataset folder (BoardPath/Board/DataSet/), ending with a separator
        /// </summary>
        public static string DatasetPath
        {
            get { return Path.Combine(ServerSettings.Default.BoardPath, "Board", "DataSet") + Path.DirectorySeparatorChar; }
        }
    }
}
