using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Threading;
using BoardAdapters.Yahoo;
using BoardSharedStructures;
using BoardSharedStructures.Yahoo;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Build all methods that are marked as "Implementation needed" to make the Adapter work
    /// </summary>
    public static class YahooAdapterExtension
    {
        /// <summary>
        /// Executes the Yahoo query
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A DataTable containing the results</returns>
        public static DataTable ExecuteQuery(this YahooAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // Every failure below is only logged, and the caller then gets this empty table.
            var resultDataTable = new DataTable();
            try
            {
                var yahooConnection = query.Connection as YahooConnection;

                if (query == null || !query.IsValid)
                    throw new MalformedQueryException(Localize.Me("Invalid Query"));

                // A query that is valid but not a YahooQuery returns the empty table without
                // logging anything.
                if (!(query is YahooQuery))
                    return resultDataTable;

                var yahooService = new YahooService();
                // The full statement is built from QueryType and Statement, and query.Statement
                // itself is not changed. Dispatcher.CurrentDispatcher belongs to the calling
                // thread. TableResult is read as soon as this call returns, with no wait.
                yahooService.ExecuteQuery(yahooConnection, YahooQuery.GetCompleteStatement(((YahooQuery) query).QueryType, query.Statement), null, Dispatcher.CurrentDispatcher);

                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Yahoo Adapter Job Done");
                resultDataTable = yahooService.TableResult;
            }
            catch (Exception ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] " + ex.Message);
            }
            return resultDataTable;
        }

        /// <summary>
        /// Executes the query just to retrieve detailed field information
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A List of BoardConnectorFields with the Fields found to be a part of the results, with detailed column information</returns>
        public static List<BoardConnectorField> QueryFields(this YahooAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            var fields = new List<BoardConnectorField>();
            try
            {
                // This runs the full query and keeps only the column names. ExecuteQuery already
                // catches its own errors, so a failure gives an empty list.
                var resultDataTable = ExecuteQuery(adapter, query, connection);

                //Get all columns
                foreach (DataColumn field in resultDataTable.Columns)
                {
                    fields.Add(new BoardConnectorField
                        {
                            FieldName = field.ColumnName
                        });
                }
            }
            catch (Exception ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] " + ex.Message);
            }
            return fields;
        }

        /// <summary>
        /// Executes the login
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>True if the login was successful</returns>
        public static bool Login(this YahooAdapter adapter, BoardConnectorConnection connection)
        {
            var yahooService = new YahooService();
            // There is no catch here, so an exception from Login reaches the caller.
            return yahooService.Login(connection as YahooConnection);
        }

        /// <summary>
        /// Method to retrieve all tables from connection
        /// </summary>
        /// <param name="connection">Connection object to fetch all tables</param>
        /// <returns>List with tables from connection</returns>
        public static ObservableCollection<BoardConnectorTable> GetAllTables(this YahooAdapter adapter, BoardConnectorConnection connection)
        {
            var yahooService = new YahooService();
            return yahooService.GetAllTables();
        }

        /// <summary>
        /// Method to retrieve all fields from specific table from connection
        /// </summary>
        /// <param name="table">Table to fetch all fields</param>
        /// <param name="connection">Connection object to fetch all fields</param>
        /// <returns>List with fields from table</returns>
        public static ObservableCollection<BoardConnectorField> GetAllFields(this YahooAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
        {
            var yahooService = new YahooService();
            // The table is passed to the service, but the connection is not.
            return yahooService.GetAllFields(table);
        }
    }
}
