/*
 * Runs a saved query down the same read path the Board server uses, for the tests. SetQueries
 * saves the query. BoardWebRequest then opens the BoardConnector address for protocol 1. The
 * callback answers index 1 with an AsciiDataReadProtocol that names the query and the delimiter.
 * The method returns every line the reader yields.
 */
using System.Collections.Generic;
using BoardAdapters.Utils;
using BoardSharedStructures;

namespace BoardAdapters.Tests
{
    /// <summary>
    /// Reads a saved query as the Board server does: protocol 1 of its callback names the query
    /// </summary>
    public static class BoardReader
    {
        public static List<string> ReadLines(BoardConnectorQuery query, string delimiter)
        {
            // The protocol carries only the query's name, so the query has to be saved before the
            // request is opened.
            new BoardConnectorUtils().SetQueries(new List<BoardConnectorQuery> { query });
            var callback = new BoardConnectorStreamReaderCallback
            {
                CallbackFunc = (stream, index) => index == 1
                    ? new AsciiDataReadProtocol { BoardConnector = true, BoardConnectorQueryName = query.Name, CSVDelimiter = delimiter }
                    : null
            };
            var lines = new List<string>();
            using (var reader = BoardWebRequest.Create(BoardConnectorUtils.BOARDCONNECTORURL + "1", "Sales", callback).GetResponseStreamReader())
            {
                for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    lines.Add(line);
            }
            return lines;
        }
    }
}
