using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using BoardAdapters.Odata;
using BoardSharedStructures;
using BoardSharedStructures.Odata;
using BoardSharedStructures.Odata.Model;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Build all methods that are marked as "Implementation needed" to make the Adapter work
    /// </summary>
    public static class ODataAdapterExtension
    {
        /// <summary>
        /// Executes the ODATA query
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A DataTable containing the results</returns>
        public static DataTable ExecuteQuery(this ODataAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // Every failure below is only logged, and the caller then gets this empty table.
            var resultDataTable = new DataTable();
            try
            {
                var odataConnection = query.Connection as ODataConnection;

                if (query == null || !query.IsValid)
                    throw new MalformedQueryException(Localize.Me("Invalid Query"));

                // The service receives this manual-reset handle. WaitOne has no timeout, so this
                // thread blocks until the handle is set.
                var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
                var oDataService = new ODataService();
                oDataService.ExecuteQuery(odataConnection, query.Statement, waitHandle);
                waitHandle.WaitOne();

                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] ODATA Adapter Job Done");
                // TableResult is read only after the handle has been set.
                resultDataTable = oDataService.TableResult;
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
        public static List<BoardConnectorField> QueryFields(this ODataAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // query.Statement is changed in place below. For example, "Products" becomes
            // "Products?$top=1", and "Products?$filter=x" becomes "Products?$filter=x&$top=1".
            var fields = new List<BoardConnectorField>();
            try
            {
                // Add a $top=1 option to retrieve a single row
                if (query.Statement.LastIndexOf("?") > 0)
                    query.Statement = query.Statement + "&$top=1";
                else
                    query.Statement = query.Statement + "?$top=1";


                //Execute the DataTable
                var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
                var oDataService = new ODataService();
                // This uses the connection argument, while ExecuteQuery uses query.Connection.
                oDataService.ExecuteQuery(connection as ODataConnection, query.Statement, waitHandle);
                waitHandle.WaitOne();

                //Get all columns
                foreach (DataColumn field in oDataService.TableResult.Columns)
                {
                    // Only FieldName is filled, taken from the column names of the single-row
                    // result.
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
        public static bool Login(this ODataAdapter adapter, BoardConnectorConnection connection)
        {
            var oDataService = new ODataService();
            return oDataService.Login(connection as ODataConnection);
        }

        /// <summary>
        /// Method to retrieve all tables from connection
        /// </summary>
        /// <param name="connection">Connection object to fetch all tables</param>
        /// <returns>List with tables from connection</returns>
        public static List<BoardConnectorTable> GetAllTables(this ODataAdapter adapter, BoardConnectorConnection connection)
        {
            var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            var oDataService = new ODataService();

            var allTables = new List<BoardConnectorTable>();
            // The connection is passed without a cast. There is no catch, so failures reach the
            // caller.
            oDataService.GetAllTables(connection, waitHandle);
            waitHandle.WaitOne();

            EntityContainer model = oDataService.Container;
            // A null container produces an empty list rather than an error.
            if (model != null)
            {
                model.EntitySets.ToList()
                     .ForEach(t => allTables.Add(t));
            }
            return allTables;
        }

        /// <summary>
        /// Method to retrieve all fields from specific table from connection
        /// </summary>
        /// <param name="table">Table to fetch all fields</param>
        /// <param name="connection">Connection object to fetch all fields</param>
        /// <returns>List with fields from table</returns>
        public static ObservableCollection<BoardConnectorField> GetAllFields(this ODataAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
        {
            var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            var oDataService = new ODataService();
            // GetAllTables runs on this new instance, and the code waits for it before
            // GetAllFields is called on the same instance.
            oDataService.GetAllTables(connection, waitHandle);
            waitHandle.WaitOne();
            return oDataService.GetAllFields(table);
        }

        /// <summary>
        /// Executes a query and gets the Count value
        /// </summary>
        /// <param name="query">Query to count</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>The Count value</returns>
        public static string ExecuteCount(this ODataAdapter adapter, string query, BoardConnectorConnection connection)
        {
            var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            var oDataService = new ODataService();
            oDataService.ExecuteCount(connection as ODataConnection, query, waitHandle);
            waitHandle.WaitOne();
            // The count is returned as the string the service holds; it is not parsed.
            return oDataService.CountValue;
        }
    }
}
