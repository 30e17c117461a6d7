/*
 * Runs one REST call through RestSharp and stores the reply as a DataTable in TableResult, which
 * callers read after the optional wait handle is signalled. Login builds the client and its
 * authenticator, and ExecuteQuery creates that client on first use, sends the request and branches
 * on the reply's content type. A JSON array maps straight to a table, while other JSON is
 * flattened by PopulateTableResult into one row per object level. XML is read into a DataSet whose
 * tables GetFullDataTable joins pairwise through MergeTables, which depends on GetColumnCount,
 * CreateColumns, AddRows and DoMerge applying the same column rules.
 */
using BoardSharedStructures.REST;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Threading;
using BoardSharedStructures;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using BoardUtilities;

namespace BoardAdapters.REST
{
    public class RESTService
    {
        /// <summary>
        /// Shared by Login and ExecuteQuery. It stays null until Login runs, and a later Login
        /// replaces it together with its authenticator.
        /// </summary>
        private RestClient _client;
        public RestClient Client
        {
            get { return _client; }
            set { _client = value; }
        }

        /// <summary>
        /// Holds the outcome of the last query. It is set to null whenever the query throws or the
        /// reply is not HTTP 200, so readers must check for null.
        /// </summary>
        private DataTable _tableResult = new DataTable();

        public DataTable TableResult
        {
            get { return _tableResult; }
            set { _tableResult = value; }
        }

        #region login/logout

        /// <summary>
        /// Creates a fresh client for the connection URL and attaches at most one authenticator
        /// matching AuthType. Any other AuthType leaves the client with none. No request is sent
        /// here, so true only means the client was built, not that the server accepted the
        /// credentials.
        /// </summary>
        public bool Login(RESTConnection connection)
        {
            try
            {
                Client = new RestClient(connection.Url);

                if (connection.AuthType == AUTHTYPE.QueryString)
                {
                    // Query-string authentication sends two name/value pairs taken from
                    // Param1/Value1 and Param2/Value2.
                    Client.Authenticator = new SimpleAuthenticator(connection.Param1, connection.Value1, connection.Param2, connection.Value2);
                }

                if (connection.AuthType == AUTHTYPE.Simple)
                    Client.Authenticator = new HttpBasicAuthenticator(connection.Username, connection.Password);

                if (connection.AuthType == AUTHTYPE.NTLM)
                    Client.Authenticator = new NtlmAuthenticator(connection.Username, connection.Password);

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion


        /// <summary>
        /// Blocks until the reply arrives and leaves the outcome in TableResult instead of
        /// returning it. The wait handle lets another thread block until that result is ready.
        /// </summary>
        public void ExecuteQuery(RESTConnection connection, string query, EventWaitHandle waitH, Dispatcher dispatcher = null)
        {



            try
            {
                // An existing client is reused, so connection changes made after the first call
                // only take effect once Login is called again.
                if (Client == null)
                {
                    Login(connection);
                }

                // The query is the resource path relative to the client URL. RestMethod is cast
                // straight to RestSharp's Method, so its numeric values must line up with that
                // enum.
                var request = new RestRequest(query, (Method)connection.RestMethod);

                var response = Client.Execute(request);
                if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
                {
                    // Matched by substring, so a type such as application/json; charset=utf-8
                    // counts as JSON. Every other content type is parsed as XML.
                    if (response.ContentType.Contains("json"))
                    {
                        #region json result

                        string json = response.Content;
                        try
                        {
                            // The cast throws unless the top-level JSON is an array, which sends
                            // objects to the fallback below. For [{"a":1},{"a":2}] both lines
                            // succeed and give two rows under column a.
                            JArray jsonArray = (JArray)JsonConvert.DeserializeObject(json);
                            TableResult = (DataTable)JsonConvert.DeserializeObject(json, (typeof(DataTable)));
                        }
                        catch
                        {
                            // Fallback for a top-level object: it is deserialized into nested
                            // dictionaries and array lists, then flattened into a fresh table.
                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            var jsonObject = serializer.Deserialize<Dictionary<string, object>>(json);

                            TableResult = new DataTable();
                            PopulateTableResult(jsonObject, TableResult);
                        }
                        #endregion
                    }
                    else
                    {
                        #region xml result

                        string xmlData = response.Content;
                        TextReader textReader = new StringReader(xmlData);
                        DataSet ds = new DataSet();
                        // ReadXml infers a schema from the data, giving one table per repeated or
                        // nested element, with generated key columns linking them.
                        ds.ReadXml(textReader);

                        TableResult = GetFullDataTable(ds, connection.ConnectionName);
                        #endregion
                    }
                }
                else
                {
                    // A transport failure and any status other than 200, including other 2xx
                    // codes, are treated as errors.
                    TableResult = null;
                    BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                        "[" + DateTime.Now + "] Error executing query [" + response.ErrorMessage + "]",false);
                }
            }
            catch (Exception ex)
            {
                TableResult = null;
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "[" + DateTime.Now + "] Error executing query [" + ex.Message + "]",false);
            }
            finally
            {
                // Runs in every outcome, including exceptions, so a thread waiting on the handle
                // is released even when the query fails.
                if (waitH != null)
                    waitH.Set();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<BoardSharedStructures.BoardConnectorTable> GetAllTables()
        {
            return new System.Collections.ObjectModel.ObservableCollection<BoardConnectorTable>();
        }

        public System.Collections.ObjectModel.ObservableCollection<BoardConnectorField> GetAllFields()
        {
            return new System.Collections.ObjectModel.ObservableCollection<BoardConnectorField>();
        }


        /// <summary>
        /// Flattens one dictionary level into one row appended to table, adding string columns as
        /// new keys appear. Nested dictionaries, and dictionaries inside arrays, are recursed into
        /// first, so their rows come before the parent's row. Scalars inside arrays are dropped.
        /// Example: {"count":2,"items":[{"id":1},{"id":2}]} gives columns count and id and the rows
        /// (null,1), (null,2), (2,null).
        /// </summary>
        private void PopulateTableResult(Dictionary<string, object> dict, DataTable table)
        {
            ArrayList values = new ArrayList();

            foreach (string key in dict.Keys)
            {
                var value = dict[key];
                if (value is Dictionary<string, object>)
                {
                    PopulateTableResult((Dictionary<string, object>)value, table);
                    continue;
                }
                if (value is ArrayList)
                {
                    foreach (var v in (ArrayList)value)
                    {
                        if (v is Dictionary<string, object>)
                        {
                            PopulateTableResult((Dictionary<string, object>)v, table);
                        }
                    }
                    continue;
                }


                if (!table.Columns.Contains(key))
                {
                    table.Columns.Add(key);
                }


                KeyValuePair<string, string> item = new KeyValuePair<string, string>(key, Convert.ToString(value));
                values.Add(item);
            }

            // A row is added even when this level held only nested values, which leaves every cell
            // in it null.
            DataRow row = table.NewRow();

            // Columns added by other levels find no pair here and stay null in this row.
            foreach (var column in table.Columns)
            {
                foreach (var item in values)
                {
                    KeyValuePair<string, string> val = (KeyValuePair<string, string>)item;
                    if (val.Key == column.ToString())
                    {
                        row[column.ToString()] = val.Value;
                    }
                }
            }

            table.Rows.Add(row);
        }

        /// <summary>
        /// Starts from a copy of the first table and merges each later table into the running
        /// result on a shared key column. When the server answered with a lone error table, its
        /// first cell is logged and null is returned. Any exception, such as the first table
        /// lacking a primary key, is logged, and the result built so far is returned.
        /// </summary>
        private DataTable GetFullDataTable(DataSet ds, string connectionName)
        {
            DataTable dtRes = new DataTable();
            string CommonColumn = "";

            if (ds.Tables.Count == 1 && ds.Tables[0].TableName == "error")
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "["+DateTime.Now +"] "+ ds.Tables[0].Rows[0][0],false);
                return null;
            }
                

            dtRes = ds.Tables[0].Copy();

            foreach (DataColumn column in dtRes.Columns)
            {
                // Columns holding an element's text content are remapped to ordinary element
                // columns, here and in each table merged below.
                if (column.ColumnMapping == MappingType.SimpleContent)
                {
                    column.ColumnMapping = MappingType.Element;
                }
            }




            try
            {
                // Throws when the first table has no primary key, which ends merging. The key
                // found here carries over to later tables and may be replaced for each one below.
                CommonColumn = dtRes.PrimaryKey[0].ColumnName;

                for (int i = 1; i < ds.Tables.Count; i++)
                {
                    foreach (DataColumn column in ds.Tables[i].Columns)
                    {
                        if (column.ColumnMapping == MappingType.SimpleContent)
                        {
                            column.ColumnMapping = MappingType.Element;
                        }

                        // A name clash with the running result, other than the key itself, is
                        // resolved by appending an underscore, so a second name column becomes
                        // name_. This renames the DataSet's table in place.
                        if (column.ColumnName != CommonColumn && dtRes.Columns.Contains(column.ColumnName))
                        {
                            column.ColumnName = column.ColumnName + "_";
                        }
                    }

                    // When the next table lacks the current key, the key becomes the first result
                    // column that has an underscored twin in that table. If there is none, the key
                    // is empty.
                    if (!ds.Tables[i].Columns.Contains(CommonColumn))
                    {
                        CommonColumn = GetCommonColumn(dtRes, ds.Tables[i]);
                    }

                    dtRes = MergeTables(dtRes, ds.Tables[i], CommonColumn);
                }

            }
            catch (Exception ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "["+DateTime.Now + "] " + ex.Message,false);
            }

            dtRes.TableName = "Result";

            return dtRes;
        }

        /// <summary>
        /// Finds the first column of table1 whose name plus an underscore exists in table2, meaning
        /// a column renamed by the clash rule. Returns an empty string when there is none.
        /// </summary>
        private string GetCommonColumn(DataTable table1, DataTable table2)
        {
            foreach (DataColumn column in table1.Columns)
            {
                if (table2.Columns.Contains(column.ColumnName + "_"))
                {
                    return column.ColumnName;
                }
            }

            return "";
        }

        /// <summary>
        /// Uses the table with more rows (the first one on a tie) as the base whose rows all
        /// survive. Its schema is cloned, the other table's extra columns are appended, the base
        /// rows are copied, and DoMerge fills the new columns in matching rows. Base rows with no
        /// match keep nulls there, and rows of the other table that match nothing are dropped. The
        /// cloned constraints are removed at the end.
        /// </summary>
        public DataTable MergeTables(DataTable dtFirst, DataTable dtSecond, string CommonColumn)
        {
            var dtResults = new DataTable();

            int intCountColumns = 0;

            dtResults.BeginLoadData();

            if (dtFirst.Rows.Count >= dtSecond.Rows.Count)
            {
                dtResults = dtFirst.Clone();
                // GetColumnCount adds the extra columns and returns how many it added. That count
                // sizes the array that CreateColumns fills with the same names in the same order.
                intCountColumns = GetColumnCount(dtFirst, dtSecond, dtResults, CommonColumn);
                var columns = new DataColumn[intCountColumns];
                CreateColumns(dtFirst, dtSecond, columns, CommonColumn);
                AddRows(dtFirst, dtResults);
                DoMerge(dtSecond, CommonColumn, dtResults, columns);
            }
            else
            {
                dtResults = dtSecond.Clone();
                intCountColumns = GetColumnCount(dtSecond, dtFirst, dtResults, CommonColumn);
                var columns = new DataColumn[intCountColumns];
                CreateColumns(dtSecond, dtFirst, columns, CommonColumn);
                AddRows(dtSecond, dtResults);
                DoMerge(dtFirst, CommonColumn, dtResults, columns);
            }

            dtResults.Constraints.Clear();
            dtResults.EndLoadData();

            return dtResults;
        }

        /// <summary>
        /// For each row of dtSecond, scans every result row and copies the listed columns when the
        /// keys match as strings. Both sides use CommonColumn unless one side carries the renamed
        /// CommonColumn_, which is then compared against the other side's CommonColumn. A result
        /// row matched by several rows ends with the last one's values. Nothing is copied when
        /// dtSecond has both the key and its underscored form.
        /// </summary>
        public static void DoMerge(DataTable dtSecond, string CommonColumn, DataTable dtResults, DataColumn[] columns)
        {
            //run through every record in the second table.
            foreach (DataRow row in dtSecond.Rows)
            {
                foreach (DataRow rowRes in dtResults.Rows)
                {
                    if (!dtSecond.Columns.Contains(CommonColumn) || !dtSecond.Columns.Contains(CommonColumn + "_"))
                    {
                        if (row.Table.Columns.Contains(CommonColumn + "_"))
                        {
                            if (rowRes[CommonColumn].ToString().Equals(row[CommonColumn + "_"].ToString()))
                            {
                                foreach (DataColumn column in columns)
                                {
                                    rowRes[column.ColumnName] = row[column.ColumnName];
                                }
                            }
                        }
                        else if (rowRes.Table.Columns.Contains(CommonColumn + "_"))
                        {
                            if (rowRes[CommonColumn + "_"].ToString().Equals(row[CommonColumn].ToString()))
                            {
                                foreach (DataColumn column in columns)
                                {
                                    rowRes[column.ColumnName] = row[column.ColumnName];
                                }
                            }
                        }
                        else
                        {
                            if (rowRes[CommonColumn].ToString().Equals(row[CommonColumn].ToString()))
                            {
                                foreach (DataColumn column in columns)
                                {
                                    rowRes[column.ColumnName] = row[column.ColumnName];
                                }
                            }
                        }
 
                    }
                }
            }
        }

        /// <summary>
        /// Copies values by position, so dtResults must begin with dtFirst's columns in the same
        /// order. The columns appended after those stay empty.
        /// </summary>
        public static void AddRows(DataTable dtFirst, DataTable dtResults)
        {
            foreach (DataRow row in dtFirst.Rows)
            {
                dtResults.Rows.Add(row.ItemArray);
            }
        }

        /// <summary>
        /// Must mirror the filter in GetColumnCount exactly so the array is filled with no gaps. It
        /// skips the underscored key, columns dtFirst already has, and the key itself when dtFirst
        /// has it in either form.
        /// </summary>
        public static void CreateColumns(DataTable dtFirst, DataTable dtSecond, DataColumn[] columns, string commonColumn)
        {
            int colCount = 0;

            for (int i = 0; i < dtSecond.Columns.Count; i++)
            {
                if (dtSecond.Columns[i].ColumnName != commonColumn + "_")
                {
                    if (!dtFirst.Columns.Contains(dtSecond.Columns[i].ColumnName))
                    {
                        if (dtSecond.Columns[i].ColumnName == commonColumn)
                        {
                            if (!dtFirst.Columns.Contains(dtSecond.Columns[i].ColumnName + "_"))
                            {
                                columns[colCount++] = new DataColumn(dtSecond.Columns[i].ColumnName, dtSecond.Columns[i].DataType);
                            }
                        }
                        else
                        {
                            columns[colCount++] = new DataColumn(dtSecond.Columns[i].ColumnName, dtSecond.Columns[i].DataType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds each column of dtSecond that the merge brings in to dtResults with the same data
        /// type, then returns how many it added.
        /// </summary>
        public static int GetColumnCount(DataTable dtFirst, DataTable dtSecond, DataTable dtResults, string commonColumn)
        {
            int count = 0;

            for (int i = 0; i < dtSecond.Columns.Count; i++)
            {
                if (dtSecond.Columns[i].ColumnName != commonColumn + "_")
                {
                    if (!dtFirst.Columns.Contains(dtSecond.Columns[i].ColumnName))
                    {
                        if (dtSecond.Columns[i].ColumnName == commonColumn)
                        {
                            if (!dtFirst.Columns.Contains(dtSecond.Columns[i].ColumnName + "_"))
                            {
                                dtResults.Columns.Add(dtSecond.Columns[i].ColumnName, dtSecond.Columns[i].DataType);
                                count++;
                            }
                        }
                        else
                        {
                            dtResults.Columns.Add(dtSecond.Columns[i].ColumnName, dtSecond.Columns[i].DataType);
                            count++;
                        }
                    }
                }
            }

            return count;
        }
    }
}
