/*
 * Runs a YQL statement as a GET request and turns the XML reply into a DataTable kept in
 * TableResult, which the caller reads once the wait handle is signalled. The client is built from
 * the connection's address on first use and reused afterwards. Table and field lists come from the
 * entries of YahooQuery.Tables rather than from the service.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using System.Xml;
using BoardSharedStructures;
using BoardSharedStructures.Yahoo;
using BoardUtilities;
using RestSharp;

namespace BoardAdapters.Yahoo
{
    /// <summary>
    /// Runs YQL statements on the Yahoo query language service
    /// </summary>
    public class YahooService
    {
        public RestClient Client { get; set; }

        /// <summary>
        /// Starts as an empty table, but a failed query sets it to null, so readers must check for
        /// null.
        /// </summary>
        public DataTable TableResult { get; set; } = new DataTable();

        public bool Login(YahooConnection connection)
        {
            try
            {
                // Any exception while building the client is turned into a false return.
                Client = new RestClient(connection.Url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void ExecuteQuery(YahooConnection connection, string yql, EventWaitHandle waitH, Dispatcher dispatcher = null)
        {
            try
            {
                if (Client == null)
                {
                    // If the client still can't be built, Client.Execute below throws and the
                    // catch sets TableResult to null.
                    Login(connection);
                }

                var request = new RestRequest(Method.GET);
                request.AddQueryParameter("q", yql);
                request.AddQueryParameter("format", "xml");
                request.AddQueryParameter("env", "store://datatables.org/alltableswithkeys");

                var response = Client.Execute(request);
                if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
                {
                    var xml = new XmlDocument();
                    xml.LoadXml(response.Content);
                    // Only the first results element is read. ReadXml infers tables from its
                    // children, and the first becomes the result, so a reply without results gives
                    // an empty table.
                    var results = xml.GetElementsByTagName("results");

                    var ds = new DataSet();
                    if (results.Count > 0)
                        ds.ReadXml(new StringReader(results[0].OuterXml));
                    TableResult = ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
                }
                else
                {
                    TableResult = null;
                    BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                        "[" + DateTime.Now + "] Error executing query [" + response.StatusCode + " " + response.ErrorMessage + "]", false);
                }
            }
            catch (Exception ex)
            {
                TableResult = null;
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "[" + DateTime.Now + "] Error executing query [" + ex.Message + "]", false);
            }
            finally
            {
                // Signalled on success and failure alike, so a waiting thread always wakes.
                if (waitH != null)
                    waitH.Set();
            }
        }

        public ObservableCollection<BoardConnectorTable> GetAllTables()
        {
            var tables = new ObservableCollection<BoardConnectorTable>();
            foreach (var table in YahooQuery.Tables.Values)
                tables.Add(new BoardConnectorTable { Name = table.Key });
            return tables;
        }

        public ObservableCollection<BoardConnectorField> GetAllFields(BoardConnectorTable table)
        {
            var fields = new ObservableCollection<BoardConnectorField>();
            foreach (var t in YahooQuery.Tables.Values)
            {
                // Each entry whose Key matches adds one field named by its Value.
                if (t.Key == table.Name)
                    fields.Add(new BoardConnectorField { FieldName = t.Value });
            }
            return fields;
        }
    }
}
