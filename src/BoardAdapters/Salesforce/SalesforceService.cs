/*
 * Works with Salesforce through the SOAP proxy held in _binding and turns query results and
 * metadata into DataTables and field and table models. Login opens a session that the query,
 * metadata and Logout calls reuse, and the metadata calls log in by themselves when no session
 * header is set. A query runs through queryAll and gathers every page through queryMore. The
 * records are copied into an XML document with one record element each, which PopulateRows and
 * GetJoinedRows turn into rows, widening relationship and subquery data into prefixed columns.
 * AdjustResult then drops each column not named in the statement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using BoardSharedStructures;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Salesforce.Model;
using BoardAdapters.sforce;
using BoardUtilities;

namespace BoardAdapters.Salesforce
{
    public class SalesforceService
    {
        /// <summary>
        /// Shared by every instance method. It is null until Login runs, and after a successful
        /// login it points at the session's server URL and carries the session header.
        /// </summary>
        private SforceService _binding;

        // Salesforce connection 
        public bool Login(SalesforceConnection connection)
        {

            if (connection == null)
                return false;
            // A process-wide setting for connections made through ServicePointManager, enabling
            // TLS 1.0, 1.1 and 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
                                                 | SecurityProtocolType.Tls11
                                                 | SecurityProtocolType.Tls12;


            // Each call builds a new proxy, which drops any earlier session. The timeout is in
            // milliseconds, so 60000 is one minute.
            _binding = new SforceService { Timeout = 60000 };
            LoginResult lr;
            try
            {
                // The security token is appended directly to the password. Only SoapException is
                // caught here, and other failures propagate to the caller.
                lr = _binding.login(connection.Username, connection.Password + connection.SecurityToken);
            }
            catch (SoapException ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "["+DateTime.Now+"] Salesforce login ["+ex.Message+"]",false);

                return false;
            }


            // An expired password returns false and leaves the proxy without a session header, so
            // the metadata calls will try to log in again.
            if (lr.passwordExpired)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "[" + DateTime.Now + "] Salesforce password expired", false);
                return false;
            }

            // Later calls go to the server named in the login reply and carry its session id in
            // the header.
            _binding.Url = lr.serverUrl;
            _binding.SessionHeaderValue = new SessionHeader { sessionId = lr.sessionId };

            return true;
        }


        // Salesforce logout
        public bool Logout()
        {
            // Needs an earlier Login. Clearing the header afterwards makes the metadata calls log
            // in again on their next use. Only SoapException is turned into false.
            try
            {
                _binding.logout();
                _binding.SessionHeaderValue = null;
            }
            catch (SoapException ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "["+DateTime.Now + "] Salesforce logout [" + ex.Message+"]",false);
                return false;
            }

            return true;
        }
  

        /// <summary>
        /// Adds one row to dt per record, so dt must already have an Id column and a column for
        /// each field element's local name. Elements named type are skipped. Empty text stays
        /// DBNull where the column allows it. Otherwise a type default is stored: the current time
        /// for DateTime, 0 for Double and Int32, and "(missing)" for any other type.
        /// </summary>
        public static void LoadDataTable(BoardAdapters.sforce.QueryResult qr, DataTable dt)
        {
            BoardAdapters.sforce.sObject[] records = qr.records;
            for (int i = 0; i < records.Length; i++)
            {
                DataRow newRow = dt.NewRow();
                

                if (records[i].Id != null)
                    newRow["Id"] = records[i].Id;
                var any = records[i].Any;
                for (int j = 0; j < any.Length; j++)
                {
                    if (!any[j].LocalName.Equals("type"))
                    {
                        if (any[j].InnerText.Length > 0)
                        {
                            newRow[any[j].LocalName] = any[j].InnerText;
                        }
                        else
                        {
                            if (!newRow.Table.Columns[any[j].LocalName].AllowDBNull)
                            {
                                if (newRow.Table.Columns[any[j].LocalName].DataType.Equals(typeof(DateTime)))
                                    newRow[any[j].LocalName] = DateTime.Now;
                                else if (newRow.Table.Columns[any[j].LocalName].DataType.Equals(typeof(Double)))
                                    newRow[any[j].LocalName] = 0d;
                                else if (newRow.Table.Columns[any[j].LocalName].DataType.Equals(typeof(Int32)))
                                    newRow[any[j].LocalName] = 0;
                                else
                                    newRow[any[j].LocalName] = "(missing)";
                            }
                        }
                    }
                }

                dt.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Parses the XML built by PasteResultSetToDataTable and passes each record element on to
        /// be turned into rows.
        /// </summary>
        private DataTable GenerateDataTable(string xml)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(xml);
            return PopulateDataTable(xDoc.GetElementsByTagName("record"));
        }

        /// <summary>
        /// The table starts with no columns, and PopulateRows adds them as it meets new field
        /// names.
        /// </summary>
        private DataTable PopulateDataTable(XmlNodeList nodeList)
        {
            DataTable dt = new DataTable();
            foreach (XmlNode node in nodeList)
            {
                PopulateRows(node, ref dt);
            }
            return dt;
        }

        /// <summary>
        /// Turns one record element into rows and returns the plain values it collected, in order.
        /// Plain fields become columns named prefix plus local name. A typed child holding records
        /// elements, such as a subquery, produces one row per child record and suppresses the
        /// record's own row. A typed child without them, such as a parent relationship, is widened
        /// into child_field columns. Example: Name plus Owner holding Alias gives the columns Name
        /// and Owner_Alias.
        /// </summary>
        private ArrayList PopulateRows(XmlNode record, ref DataTable table, string columnNamePrefix = "")
        {
            ArrayList values = new ArrayList();
            var index = 0;

            if (record != null)
            {
                DataRow row = table.NewRow();
                foreach (XmlNode xmlNode in record)
                {
                    if (xmlNode.Name != "sf:type")
                    {
                        // A node counts as a plain field when it has no xsi:type attribute, or
                        // when it declares xmlns:xsi with a namespace other than the XML Schema
                        // instance one. Every other node is handled as nested data.
                        if ((xmlNode.Attributes != null && xmlNode.Attributes["xsi:type"] == null) ||
                            (xmlNode.Attributes != null && (xmlNode.Attributes["xmlns:xsi"]) != null && xmlNode.Attributes["xmlns:xsi"].Value !=
                             "http://www.w3.org/2001/XMLSchema-instance"))
                        {
                            if (!table.Columns.Contains(columnNamePrefix + xmlNode.LocalName))
                            {
                                table.Columns.Add(columnNamePrefix + xmlNode.LocalName);
                            }
                            // Cells are written by position, not by column name, so they line up
                            // only while records keep the same field order as the table's columns.
                            if (row != null)
                                row[index] = xmlNode.InnerText;
                            values.Add(xmlNode.InnerText);
                            index++;
                        }
                        else
                        {
                            ArrayList joinedRow = new ArrayList();
                            var endNodes = ((XmlElement)xmlNode).GetElementsByTagName("records");
                            if (endNodes.Count > 0)
                            {
                                #region multi line

                                foreach (XmlNode node in endNodes)
                                {
                                    // Each child row holds the parent values collected before this
                                    // element, followed by the child's values, and is added by
                                    // position through ToArray.
                                    joinedRow.Clear();
                                    joinedRow.AddRange(values);
                                    joinedRow.AddRange(GetJoinedRows(node, ref table, xmlNode.LocalName + "_"));
                                    table.Rows.Add(joinedRow.ToArray());
                                }

                                // Null keeps the record's own row out of the table once its data
                                // has gone into the child rows. Later plain fields are still
                                // collected into values.
                                row = null; 
                                #endregion
                            }
                            else
                            {
                                #region single line

                                joinedRow.AddRange(values);
                                var prefix = xmlNode.LocalName + "_";
                                // Each child of the relationship becomes a prefixed column, for
                                // example Owner_Alias, filled at the next position.
                                foreach (XmlNode node in xmlNode.ChildNodes)
                                {
                                    if (!table.Columns.Contains(prefix + node.LocalName))
                                    {
                                        table.Columns.Add(prefix + node.LocalName);
                                    }
                                    if (row != null)
                                        row[index] = node.InnerText;
                                    values.Add(node.InnerText);
                                    index++;
                                }


                                #endregion
                            }
                        }
                    }
                }
                if (row != null)
                    table.Rows.Add(row);
            }

            return values;
        }

        /// <summary>
        /// Walks a subquery's child record the same way PopulateRows does, but builds no row of its
        /// own. It adds any missing prefixed columns and returns the values for the caller to
        /// append. A deeper subquery adds its own rows directly, each starting with the values
        /// gathered so far at this level.
        /// </summary>
        private ArrayList GetJoinedRows(XmlNode record, ref DataTable table, string columnNamePrefix = "")
        {
            ArrayList values = new ArrayList();
            var index = 0;

            if (record != null)
            {
                foreach (XmlNode xmlNode in record)
                {
                    if (xmlNode.Name != "sf:type")
                    {
                        if ((xmlNode.Attributes != null && xmlNode.Attributes["xsi:type"] == null) ||
                            (xmlNode.Attributes != null && (xmlNode.Attributes["xmlns:xsi"]) != null && xmlNode.Attributes["xmlns:xsi"].Value !=
                             "http://www.w3.org/2001/XMLSchema-instance"))
                        {
                            if (!table.Columns.Contains(columnNamePrefix + xmlNode.LocalName))
                            {
                                table.Columns.Add(columnNamePrefix + xmlNode.LocalName);
                            }
                            values.Add(xmlNode.InnerText);
                            index++;
                        }
                        else
                        {
                            ArrayList joinedRow = new ArrayList();
                            var endNodes = ((XmlElement)xmlNode).GetElementsByTagName("records");
                            if (endNodes.Count > 0)
                            {
                                #region multi line

                                foreach (XmlNode node in endNodes)
                                {
                                    joinedRow.Clear();
                                    joinedRow.AddRange(values);
                                    joinedRow.AddRange(GetJoinedRows(node, ref table, xmlNode.LocalName + "_"));
                                    table.Rows.Add(joinedRow.ToArray());
                                }


                                #endregion
                            }
                            else
                            {
                                #region single line

                                joinedRow.AddRange(values);
                                var prefix = xmlNode.LocalName + "_";
                                foreach (XmlNode node in xmlNode.ChildNodes)
                                {
                                    if (!table.Columns.Contains(prefix + node.LocalName))
                                    {
                                        table.Columns.Add(prefix + node.LocalName);
                                    }
                                    values.Add(node.InnerText);
                                    index++;
                                }


                                #endregion
                            }
                        }
                    }
                }
                
            }

            return values;
        }

        /// <summary>
        /// Needs a prior Login, because _binding is used without checking the session. A
        /// SoapException is logged, written to the console and yields an empty table, and other
        /// exceptions propagate.
        /// </summary>
        public DataTable ExecuteQueryToSalesforce(BoardConnectorQuery query)
        {
            DataTable resultSet = new DataTable();
            try
            {
                var qr = _binding.queryAll(query.Statement);

                resultSet = PasteResultSetToDataTable(qr);
                // Runs after the full conversion, so relationship and subquery columns already
                // exist before unselected ones are removed.
                AdjustResult(query,resultSet);
            }
            catch (SoapException ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "["+DateTime.Now + "] Error executing query ["+ex.Message+"]",false);
                Console.WriteLine(ex.Message);
                if (ex.InnerException != null)
                    Console.WriteLine(ex.InnerException.Message);
                Console.WriteLine();
            }

            return resultSet;
        }

        private void AdjustResult(BoardConnectorQuery query, DataTable executionResult)
        {
            List<DataColumn> columnsToRemove = new List<DataColumn>();

            // Dotted relationship fields become underscore names, for example Account.Name to
            // Account_Name, matching the prefixed columns built in PopulateRows. When no field
            // list comes back, the array is empty and every column is removed.
            var fieldsArray = AdjustJoinedFields(SalesforceAdapterExtension.GetFieldsFromStatement(query.Statement));
            // the columns are those fields which have not been selected by the GetFieldsFromStatement function
            foreach (DataColumn column in executionResult.Columns)
            {
                if (!fieldsArray.Any(f => f.Equals(column.ColumnName, StringComparison.InvariantCultureIgnoreCase)))
                    columnsToRemove.Add(column);
            }



            //columnsToRemove contains the extra columns wihch have been added to executionResult.
            foreach (var dataColumn in columnsToRemove)
            {
                // Columns are removed after the scan because changing Columns while enumerating it
                // would throw.
                executionResult.Columns.Remove(dataColumn);
            }
        }

        private DataTable PasteResultSetToDataTable(QueryResult qres)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlElement elRoot = xDoc.CreateElement("root");
            XmlNode nodeResult = elRoot;
            xDoc.AppendChild(elRoot);
            bool done = false;
            int recordCount = 0;
            XmlNode nodeRecord;

            try
            {
                #region populate all query results

                // A page with no records may carry null, which is treated as empty. queryMore is
                // called with the locator until the server reports done, so every page is held in
                // memory at once.
                List<sObject> allRecords = (qres.records ?? new sObject[0]).ToList();
                while (!qres.done)
                {
                    qres = _binding.queryMore(qres.queryLocator);
                    allRecords.AddRange(qres.records ?? new sObject[0]);
                }


                // The combined records are stored on the last page object, which the loop below
                // reads.
                qres.records = allRecords.ToArray();
                #endregion


                // qres.done is always true after paging, so this body runs at most once. A size of
                // zero or less leaves the document empty and yields a table with no rows or
                // columns.
                while (!done)
                {
                    if (qres.size <= 0)
                    {
                        break;
                    }
                    nodeRecord = xDoc.CreateElement("record");

                    foreach (var rec in qres.records)
                    {

                        // Each record element is attached before its fields are imported, and a
                        // fresh element is created for the next record.
                        nodeResult.AppendChild(nodeRecord);
                        recordCount++;

                        foreach (XmlElement element in rec.Any)
                        {
                            nodeRecord.AppendChild(xDoc.ImportNode(element, true));
                        }

                        nodeRecord = xDoc.CreateElement("record");
                    }
                    done = qres.done;
                }

            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }
            return GenerateDataTable(xDoc.InnerXml);
        }

        /// <summary>
        /// Rewrites FieldName on the passed field objects themselves, touching only names that
        /// contain a dot, and returns the names. Null gives an empty array.
        /// </summary>
        private static string[] AdjustJoinedFields(List<BoardConnectorField> fields)
        {
            if (fields == null)
                return new string[0];
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].FieldName.Contains("."))
                {
                    fields[i].FieldName = fields[i].FieldName.Replace(".", "_").Trim();

                }
            }

            return fields.Select(f => f.FieldName).ToArray();

        }


        #region General
        /// <summary>
        /// Logs in when no session header is set and returns null if that fails. A SoapException
        /// from describeGlobal is logged, and an empty list is returned.
        /// </summary>
        public List<BoardConnectorTable> GetAllTables(SalesforceConnection connection)
        {
            var result = new List<BoardConnectorTable>();
            try
            {
                if (_binding?.SessionHeaderValue == null)
                {
                    if (!Login(connection))
                        return null;
                }

                DescribeGlobalResult dgr = _binding.describeGlobal();

                // Each sObject description is wrapped in a TableModel.
                var query = dgr.sobjects.Select(table => new TableModel(table));
                result.AddRange(query.ToList());
            }
            catch (SoapException ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "[" + DateTime.Now + "] Salesforce GetAllTables ["+ex.Message+"]",false);
            }
            return result;
        }
        #endregion

        #region Tables and fields

        public List<BoardConnectorField> GetAllFields(BoardConnectorTable table, SalesforceConnection connection)
        {

            return GetTableDetails(table as TableModel, connection);
        }

        /// <summary>
        /// Logs in first when there is no session header and returns null on failure. This check
        /// sits outside the try. Describes only the named object, takes its single result and wraps
        /// each field in a FieldModel. A SoapException is logged and leaves the list empty.
        /// </summary>
        public List<BoardConnectorField> GetTableDetails(TableModel table, SalesforceConnection connection)
        {
            var result = new List<BoardConnectorField>();

            if (_binding?.SessionHeaderValue == null)
            {
                if (!Login(connection))
                    return null;
            }
            try
            {

                DescribeSObjectResult dsr = _binding.describeSObjects(new string[] { table.Name })[0];

                var query = dsr.fields.Select(field => new FieldModel(field));
                result.AddRange(query.ToList());
            }
            catch (SoapException ex)
            {
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath,
                    "[" + DateTime.Now + "] Salesforce GetTableDetails ["+ex.Message+"]",false);
            }

            return result;

        }
        #endregion
    }
}
