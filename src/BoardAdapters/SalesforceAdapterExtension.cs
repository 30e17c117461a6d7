using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BoardAdapters.Salesforce;
using BoardSharedStructures;
using BoardSharedStructures.Salesforce;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Build all methods that are marked as "Implementation needed" to make the Adapter work
    /// </summary>
    public static class SalesforceAdapterExtension
    {
        /// <summary>
        /// Executes the Salesforce query
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A DataTable containing the results</returns>
        public static DataTable ExecuteQuery(this SalesforceAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // Every failure below is only logged, and the caller then gets this empty table.
            var resultDataTable = new DataTable();
            try
            {
                var sfService = new SalesforceService();
                // Login uses query.Connection. Logout runs only after a successful login and
                // query. If login fails, the table stays empty and "Job Done" is still logged.
                if (sfService.Login(query.Connection as SalesforceConnection))
                {
                    resultDataTable = sfService.ExecuteQueryToSalesforce(query);

                    sfService.Logout();
                }

                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Salesforce Adapter Job Done");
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
        public static List<BoardConnectorField> QueryFields(this SalesforceAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // The fields come from parsing the statement text; Salesforce is not called. If
            // parsing fails, this returns null rather than an empty list.
            return GetFieldsFromStatement(query.Statement);
        }

        /// <summary>
        /// Dummy method that grabs BoardConnectorFields from a Query Statement
        /// </summary>
        /// <param name="statement">Query Statement to review</param>
        /// <returns>List of BoardConnectorFields</returns>
        public static List<BoardConnectorField> GetFieldsFromStatement(string statement)
        {
            // Prepare the query to find important formatting data, bypassing case-sensitivity
            var upperStatement = statement.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            // Parse query looking for Fields needed for the formula, aliases included
            var startingPoint = upperStatement.IndexOf("SELECT ", StringComparison.Ordinal) + 7;
            // Positions are found in the upper-cased copy but applied to the original statement,
            // so field names keep their case.
            var endPoint = upperStatement.IndexOf("FROM ", StringComparison.Ordinal);

            try
            {
                // The -1 drops the space just before FROM. Example: "SELECT Id, Name FROM Account"
                // gives start 7 and FROM at 16, so a length of 8 yields "Id, Name", which splits
                // into "Id" and " Name".
                var queryFields = statement.Substring(startingPoint, endPoint - startingPoint - 1).Split(',');
                for (int i = 0; i < queryFields.Length; i++)
                {
                    // Trimming removes the space left after each comma, so " Name" becomes "Name".
                    queryFields[i] = queryFields[i].Trim();
                }

                // Each comma-separated item becomes one field, in the order it appears in the
                // statement, and any alias is kept as written.
                return queryFields
                    .Select(x => new BoardConnectorField {FieldName = x})
                    .ToList();
            }
            catch (Exception ex)
            {
                // If FROM is missing, endPoint is -1 and the length is negative. Substring then
                // throws, and the failure is logged here.
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Executes the login
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>True if the login was successful</returns>
        public static bool Login(this SalesforceAdapter adapter, BoardConnectorConnection connection)
        {
            var sfService = new SalesforceService();
            return sfService.Login(connection as SalesforceConnection);
        }

        /// <summary>
        /// Logout functionality
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A boolean value</returns>
        public static bool Logout(this SalesforceAdapter adapter, BoardConnectorConnection connection)
        {
            var sfService = new SalesforceService();
            // Logout runs on a new instance, so it logs in with the connection first. Only
            // Logout's result is returned.
            sfService.Login(connection as SalesforceConnection);
            return sfService.Logout();
        }

        /// <summary>
        /// Method to retrieve all tables from connection
        /// </summary>
        /// <param name="connection">Connection object to fetch all tables</param>
        /// <returns>List with tables from connection</returns>
        public static List<BoardConnectorTable> GetAllTables(this SalesforceAdapter adapter, BoardConnectorConnection connection)
        {
			var sfService = new SalesforceService();
			return sfService.GetAllTables(connection as SalesforceConnection);
        }

        /// <summary>
        /// Method to retrieve all fields from specific table from connection
        /// </summary>
        /// <param name="table">Table to fetch all fields</param>
        /// <param name="connection">Connection object to fetch all fields</param>
        /// <returns>List with fields from table</returns>
        public static List<BoardConnectorField> GetAllFields(this SalesforceAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
        {
			var sfService = new SalesforceService();
			// The whole table object is passed, together with the connection.
			return sfService.GetAllFields(table, (connection as SalesforceConnection));
        }
    }
}
