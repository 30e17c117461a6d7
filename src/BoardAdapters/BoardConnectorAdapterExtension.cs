using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using BoardSharedStructures;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.Salesforce;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Central managing class to set methods intances of needed for the server operations (instance of all needed main functionality methods)
    /// </summary>
    public static class BoardConnectorAdapterExtension
    {
        /// <summary>
        /// Path for log output
        /// </summary>
        public static string LogPath = ServerSettings.Default.BoardPath + "Board\\DataSet\\Log\\" + "BoardConnector" + ".log";


        /// <summary>
        /// Executes the query send
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A DataTable containing the results</returns>
        public static DataTable ExecuteQuery(this BoardConnectorAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            // The method name passed on is this method's own name. Each wrapper here must have the
            // same name as the method it reaches in the per-adapter Extension class, or the lookup
            // fails at run time.
            return InvokeExtensionMethod<DataTable>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, query, connection });
        }

        /// <summary>
        /// Executes the query just to retrieve detailed field information
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to execute</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>A List of BoardConnectorFields with the Fields found to be a part of the results, with detailed column information</returns>
        public static List<BoardConnectorField> QueryFields(this BoardConnectorAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            return InvokeExtensionMethod<List<BoardConnectorField>>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, query, connection });
        }

        /// <summary>
        /// Login the connection
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>True or false depends the login</returns>
        public static bool Login(this BoardConnectorAdapter adapter, BoardConnectorConnection connection)
        {
            return InvokeExtensionMethod<bool>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, connection });
        }

        /// <summary>
        /// Logout the connection
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>True or false depends the logout</returns>
        public static bool Logout(this BoardConnectorAdapter adapter, BoardConnectorConnection connection)
        {
            // Among these Extension classes, only SalesforceAdapterExtension defines Logout. For
            // the other adapters, this call throws the "not found" exception.
            return InvokeExtensionMethod<bool>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, connection });
        }

        /// <summary>
        /// Retrieve all available Tables from the source.
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>Table of all available Tables</returns>
        public static IList<BoardConnectorTable> GetAllTables(this BoardConnectorAdapter adapter, BoardConnectorConnection connection)
        {
            // The per-adapter methods return a List or an ObservableCollection. The cast to IList
            // works because both implement IList<T>.
            return InvokeExtensionMethod<IList<BoardConnectorTable>>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, connection });
        }

        /// <summary>
        /// Retrieve all possible fields of the source
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="table">Table to read the fields from</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>Table of all available fields in the source</returns>
        public static IList<BoardConnectorField> GetAllFields(this BoardConnectorAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
        {
            return InvokeExtensionMethod<IList<BoardConnectorField>>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, table, connection });
        }

        /// <summary>
        /// Execute a query and gets the Count value
        /// </summary>
        /// <param name="adapter">Instance of the surrounding Adapter class in use</param>
        /// <param name="query">Query to count</param>
        /// <param name="connection">Connection object to manage</param>
        /// <returns>The Count value</returns>
        public static string ExecuteCount(this BoardConnectorAdapter adapter, string query, BoardConnectorConnection connection)
        {
            // Among these Extension classes, only ODataAdapterExtension defines ExecuteCount.
            return InvokeExtensionMethod<string>(MethodBase.GetCurrentMethod().Name, adapter, new object[] { adapter, query, connection });
        }

        /// <summary>
        /// Calls are dispatched by naming convention, not by type. For example, an ODataAdapter
        /// resolves to BoardAdapters.ODataAdapterExtension, and its static ExecuteQuery receives
        /// the adapter as its first argument.
        /// </summary>
        private static T InvokeExtensionMethod<T>(string methodName, BoardConnectorAdapter adapter, object[] parameters)
        {
            // No assembly name is given, so Type.GetType searches only the calling assembly and
            // mscorlib. The Extension class must live there, in the BoardAdapters namespace.
            Type type = Type.GetType("BoardAdapters." + adapter.GetType().Name + "Extension");
            if (type == null)
                throw new Exception(Localize.Me("Extension adapter [") + adapter.GetType().Name + "] side not found");

            // The lookup is by name alone. If one Extension class has two public methods with the
            // same name, GetMethod throws AmbiguousMatchException.
            MethodInfo extMethod = type.GetMethod(methodName);
            if (extMethod == null)
                throw new Exception(Localize.Me("Extension method [") + methodName + "] of adapter [" + adapter.GetType().Name + "] not found");
            // The target is ignored when the method is static, so the adapter travels as the first
            // element of parameters. Any exception from the invoked method arrives wrapped in
            // TargetInvocationException.
            return (T)extMethod.Invoke(adapter, parameters);
        }
    }
}
