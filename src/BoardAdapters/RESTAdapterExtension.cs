using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Threading;
using BoardAdapters.REST;
using BoardSharedStructures;
using BoardSharedStructures.REST;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Build all methods that are marked as "Implementation needed" to make the Adapter work
    /// </summary>
    public static class RESTAdapterExtension
    {
        /// <summary>
        /// Executes the REST query
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A DataTable containing the results</returns>
        public static DataTable ExecuteQuery(this RESTAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // Every failure below is only logged, and the caller then gets this empty table.
            var resultDataTable = new DataTable();
            try
            {
                var restConnection = query.Connection as RESTConnection;

                if (query == null || !query.IsValid)
                    throw new MalformedQueryException(Localize.Me("Invalid Query"));

                var restService = new RESTService();
                // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher, creating
                // one if the thread has none. No wait handle is used, and TableResult is read as
                // soon as ExecuteQuery returns.
                restService.ExecuteQuery(restConnection, query.Statement, null, Dispatcher.CurrentDispatcher);

                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] REST Adapter Job Done");
                resultDataTable = restService.TableResult;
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
        public static List<BoardConnectorField> QueryFields(this RESTAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            var fields = new List<BoardConnectorField>();
            try
            {
                // This runs the full query, with no row limit, and keeps only the column names.
                // ExecuteQuery already catches its own errors, so a failure gives an empty list.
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
        public static bool Login(this RESTAdapter adapter, BoardConnectorConnection connection)
        {
            var restService = new RESTService();
            // There is no catch here, so an exception from Login reaches the caller.
            return restService.Login(connection as RESTConnection);
        }

        /// <summary>
        /// Method to retrieve all tables from connection
        /// </summary>
        /// <param name="connection">Connection object to fetch all tables</param>
        /// <returns>List with tables from connection</returns>
        public static ObservableCollection<BoardConnectorTable> GetAllTables(this RESTAdapter adapter, BoardConnectorConnection connection)
        {
            var restService = new RESTService();
            return restService.GetAllTables();
        }

        /// <summary>
        /// Method to retrieve all fields from specific table from connection
        /// </summary>
        /// <param name="table">Table to fetch all fields</param>
        /// <param name="connection">Connection object to fetch all fields</param>
        /// <returns>List with fields from table</returns>
        public static ObservableCollection<BoardConnectorField> GetAllFields(this RESTAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
        {
            var restService = new RESTService();
            return restService.GetAllFields();
        }
    }
}
