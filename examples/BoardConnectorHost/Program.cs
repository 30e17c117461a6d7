/*
 * Runs one BoardConnector job from the command line. It checks the arguments, points
 * ServerSettings.Default.BoardPath at the given folder, loads the named saved query and passes it
 * with its connection to the library. The path must be set before anything else, because the
 * dataset folder named in the error message is derived from it. The queries job lists every saved
 * query and needs no query name; every other job first builds an adapter for the query and then
 * prints its result.
 */
using System;
using System.IO;
using System.Linq;
using BoardAdapters;
using BoardAdapters.Utils;
using BoardSharedStructures;

namespace BoardConnectorHost
{
    /// <summary>
    /// Plays the Board server's part, and no more: sets the Board folder, then runs one job of the
    /// library on a saved query.
    /// </summary>
    public static class Program
    {
        private const string Usage = "BoardConnectorHost <board-folder> <queries|read|fields|tables|columns|count|login|logout> [query] [table]";

        public static int Main(string[] args)
        {
            // Every job needs the folder and the job name, every job but queries also needs a
            // query name, and columns needs a table name as well; exit code 2 marks wrong usage
            // and 1 a missing query.
            if (args.Length < 2 || (args[1] != "queries" && args.Length < 3) || (args[1] == "columns" && args.Length < 4))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            // Trims all trailing separators and then adds exactly one, so C:\Board and C:\Board\
            // both give C:\Board\, and DatasetPath becomes C:\Board\Board\DataSet\.
            ServerSettings.Default.BoardPath = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            var utils = new BoardConnectorUtils();
            if (args[1] == "queries")
            {
                // Prints name, query type and statement, tab-separated, one query per line.
                utils.GetQueries().ForEach(q => Console.WriteLine(q.Name + "\t" + q.GetType().Name + "\t" + q.Statement));
                return 0;
            }

            var query = utils.GetQuery(args[2]);
            if (query == null)
            {
                Console.Error.WriteLine("No query named " + args[2] + " in " + ServerFolders.DatasetPath);
                return 1;
            }
            var adapter = AdaptersFactoryForServer.GetAdapter(query);
            switch (args[1])
            {
                case "read":
                    // The callback hands the request an ASCII protocol set for this query with
                    // semicolon-separated output; the response is echoed line by line until
                    // ReadLine returns null.
                    var callback = new BoardConnectorStreamReaderCallback
                    {
                        CallbackFunc = (stream, index) => new AsciiDataReadProtocol { BoardConnector = true, BoardConnectorQueryName = query.Name, CSVDelimiter = ";" }
                    };
                    using (var reader = BoardWebRequest.Create(BoardConnectorUtils.BOARDCONNECTORURL + "1", "Board", callback).GetResponseStreamReader())
                    {
                        for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
                            Console.WriteLine(line);
                    }
                    break;
                case "fields":
                    var metadata = utils.GetQueryMetadata(query.Name);
                    // Prints nothing when no metadata comes back for the query.
                    metadata?.ExtractionMetadataList.ForEach(f => Console.WriteLine(f.FieldName));
                    break;
                case "tables":
                    foreach (var table in utils.GetAllTables(adapter, query.Connection))
                        Console.WriteLine(table.Name);
                    break;
                case "columns":
                    // A table name missing from the source's list is still tried, as a bare table
                    // carrying only that name.
                    var named = utils.GetAllTables(adapter, query.Connection).FirstOrDefault(t => t.Name == args[3]) ?? new BoardConnectorTable { Name = args[3] };
                    foreach (var field in utils.GetAllFields(adapter, named, query.Connection))
                        Console.WriteLine(field.FieldName);
                    break;
                case "count":
                    Console.WriteLine(utils.ExecuteCount(adapter, query.Statement, query.Connection));
                    break;
                case "login":
                    Console.WriteLine(utils.Login(adapter, query.Connection));
                    break;
                case "logout":
                    Console.WriteLine(utils.Logout(adapter, query.Connection));
                    break;
                // An unknown job gets the usage text and code 2, but only after the query was
                // loaded and its adapter created.
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
            return 0;
        }
    }
}
