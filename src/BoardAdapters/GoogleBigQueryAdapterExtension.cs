using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BoardAdapters.GoogleBigQuery;
using BoardSharedStructures;
using BoardSharedStructures.GoogleBigQuery;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Build all methods that are marked as "Implementation needed" to make the Adapter work
    /// </summary>
    public static class GoogleBigQueryAdapterExtension
    {
        /// <summary>
        /// Executes the BigQuery query
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A DataTable containing the results</returns>
        public static DataTable ExecuteQuery(this GoogleBigQueryAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // Every failure below is only logged. The caller then gets this empty table, which
            // looks the same as a query that returned no rows.
            var resultDataTable = new DataTable();
            try
            {
                // A null or invalid query throws here. The catch below handles it, so the result
                // is an empty table.
                if (query == null || !query.IsValid)
                    throw new MalformedQueryException(Localize.Me("Invalid Query"));

                // The rewrite uses the project and dataset of the connection argument. It changes
                // query.Statement in place, so the caller's query object keeps the rewritten
                // statement.
                query.Statement = GoogleBigQueryUtils.GetBigQueryStatement(query.Statement,
                    (connection as GoogleBigQueryConnection).ProjectID, (connection as GoogleBigQueryConnection).DatasetID);

                var gbqService = new GoogleBigQueryService();

                // Login uses query.Connection, while execution uses the connection argument. If
                // login fails, no query runs and "Job Done" is still logged.
                if (gbqService.Login(query.Connection as GoogleBigQueryConnection))
                {
                    resultDataTable = gbqService.ExecuteQuery(query, connection as GoogleBigQueryConnection);
                }

                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] GoogleBigQuery Adapter Job Done");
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
        public static List<BoardConnectorField> QueryFields(this GoogleBigQueryAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            var fields = new List<BoardConnectorField>();
            try
            {
                // Here the project and dataset come from query.Connection, not from the connection
                // argument.
                var projectID = (query.Connection as GoogleBigQueryConnection).ProjectID;
                var datasetID = (query.Connection as GoogleBigQueryConnection).DatasetID;

                // Example: "SELECT a FROM t LIMIT 50" first gains " LIMIT 1", then loses " LIMIT
                // 50", and ends as "SELECT a FROM t LIMIT 1".
                query.Statement = GoogleBigQueryUtils.GetBigQueryStatement(query.Statement, projectID, datasetID);

                // Add a LIMIT clause, but if there's already one, ignore.
                if (query.Statement.LastIndexOf(" LIMIT 1") < 0)
                    query.Statement += " LIMIT 1";

                //Remove any LIMIT 50 clause if present
                query.Statement = query.Statement.Replace(" LIMIT 50", "");

                //Execute the DataTable
                var gbqService = new GoogleBigQueryService();
                // Only the column names of this result are used.
                var resultDataTable = gbqService.ExecuteQuery(query, connection as GoogleBigQueryConnection);

                //Get all columns
                foreach (DataColumn field in resultDataTable.Columns)
                {
                    // Only FieldName is filled; the column data types are not copied.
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
        public static bool Login(this GoogleBigQueryAdapter adapter, BoardConnectorConnection connection)
        {
            var googleBigQueryService = new GoogleBigQueryService();
            // There is no catch here, so an exception from Login reaches the caller.
            return googleBigQueryService.Login(connection as GoogleBigQueryConnection);
        }

        /// <summary>
        /// Method to retrieve all tables from connection
        /// </summary>
        /// <param name="connection">Connection object to fetch all tables</param>
        /// <returns>List with tables from connection</returns>
        public static List<BoardConnectorTable> GetAllTables(this GoogleBigQueryAdapter adapter, BoardConnectorConnection connection)
        {
            var gbqService = new GoogleBigQueryService();
            return gbqService.GetTables(connection as GoogleBigQueryConnection);
        }

        /// <summary>
        /// Method to retrieve all fields from specific table from connection
        /// </summary>
        /// <param name="table">Table to fetch all fields</param>
        /// <param name="connection">Connection object to fetch all fields</param>
        /// <returns>List with fields from table</returns>
        public static List<BoardConnectorField> GetAllFields(this GoogleBigQueryAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
        {
            var gbqService = new GoogleBigQueryService();
            // Fields are looked up by table.Name, so a null table throws here.
            return gbqService.GetFields(connection as GoogleBigQueryConnection, table.Name);
        }
    }
}
