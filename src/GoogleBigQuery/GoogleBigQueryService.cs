/*
 * Connects to Google BigQuery with a service-account certificate, lists a dataset's tables with
 * their column schemas, and runs SQL queries whose results come back as a DataTable of strings.
 * Login builds the shared client and stores the project and dataset ids. GetTables and GetFields
 * log in on first use when no client exists. GetTables calls GetFields once per table.
 * ExecuteQuery collects every result page before GenerateDataTable converts them to rows.
 */
using BoardSharedStructures;
using BoardSharedStructures.GoogleBigQuery.Model;
using BoardAdapters;
using BoardSharedStructures.GoogleBigQuery;
using BoardUtilities;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Bigquery.v2;
using Google.Apis.Bigquery.v2.Data;
using Google.Apis.Http;
using Google.Apis.Requests;
using Google.Apis.Services;
using RestSharp;
using Simple.OData.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace BoardAdapters.GoogleBigQuery
{
    public class GoogleBigQueryService
    {
        /// <summary>
        /// Null until Login succeeds; once set it is reused, so credentials in later connection
        /// arguments are not applied.
        /// </summary>
        private BigqueryService _service;
        /// <summary>
        /// ExecuteQuery runs jobs in this stored project, whereas GetTables and GetFields read the
        /// project from the connection passed to them.
        /// </summary>
        private string _projectId;
        private string _datasetId;
        /// <summary>
        /// Returns true only when the certificate loads and the client is built; a null connection
        /// or any exception returns false and leaves earlier state untouched past the point of
        /// failure.
        /// </summary>
        public bool Login(GoogleBigQueryConnection connection)
        {
            bool result = false;
            if (connection != null)
            {
                try
                {
                    String serviceAccountEmail = connection.ServiceAccountEmail;
                    // Exportable lets the credential read the certificate's private key to sign
                    // its token requests.
                    var certificate = new X509Certificate2(connection.CertificateFilePath, connection.Password, X509KeyStorageFlags.Exportable);
                    _projectId = connection.ProjectID;
                    _datasetId = connection.DatasetID;

                    ServiceAccountCredential credential = new ServiceAccountCredential(
                        new ServiceAccountCredential.Initializer(serviceAccountEmail)
                        {
                            Scopes = new[] { BigqueryService.Scope.Bigquery }
                        }.FromCertificate(certificate));

                    // Create the BigQuery service.
                    _service = new BigqueryService(new BaseClientService.Initializer()
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = "BigQuery API Sample"
                    });
                    result = true;
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        public List<BoardConnectorTable> GetTables(GoogleBigQueryConnection connection)
        {
            if (_service == null)
            {
                if (!Login(connection))
                    return null;
            }
            // A dataset with no tables yields null Tables, which becomes an empty result list
            // here.
            List<TableList.TablesData> tables = (_service.Tables.List(connection.ProjectID, connection.DatasetID).Execute().Tables ?? new List<TableList.TablesData>()).ToList();
            List<BoardConnectorTable> bigQueryTables = new List<BoardConnectorTable>();
            foreach (var table in tables)
            {
                BigQueryTable bigQueryTable = new BigQueryTable
                {
                    Name = table.TableReference.TableId
                };
                // Issues one Tables.Get request per table, so listing N tables costs N extra
                // calls.
                bigQueryTable.Fields = GetFields(connection, table.TableReference.TableId);
                bigQueryTables.Add(bigQueryTable);
            }

            return bigQueryTables;
        }

        public List<BoardConnectorField> GetFields(GoogleBigQueryConnection connection,string tableID)
        {
            if (_service == null)
            {
                if (!Login(connection))
                    return null;
            }
            List<BoardConnectorField> bigQueryFields = new List<BoardConnectorField>();
            // Only top-level schema fields are read, taking each one's name and type string.
            var fields = _service.Tables.Get(connection.ProjectID, connection.DatasetID, tableID).Execute().Schema.Fields;
            foreach (var field in fields)
            {
                BigQueryField bigQueryField = new BigQueryField
                {
                    Name = field.Name,
                    Type=field.Type
                };
                bigQueryFields.Add(bigQueryField);
            }
            return bigQueryFields;
        }

        public DataTable ExecuteQuery(BoardConnectorQuery query, GoogleBigQueryConnection connection)
        {
            try
            {
                if (_service == null)
                {
                    Login(connection);
                }
                JobsResource jobs = _service.Jobs;
                var request = new QueryRequest() { Query = query.Statement };
                var response = jobs.Query(request, _projectId).Execute();
                // Wait for the job, then read every page of its rows
                while (response.JobComplete == false || response.PageToken != null)
                {
                    // Each pass fetches the page named by the current token; for example, a
                    // complete first response with token T1 fetches T1, whose page carries T2,
                    // whose page has no token, ending the loop with all three pages' rows.
                    var results = jobs.GetQueryResults(_projectId, response.JobReference.JobId);
                    results.PageToken = response.PageToken;
                    var page = results.Execute();
                    // Schema is overwritten each pass so the table uses the schema from the latest
                    // page, which is set once the job completes.
                    response.Schema = page.Schema;
                    response.Rows = (response.Rows ?? new List<TableRow>()).Concat(page.Rows ?? new List<TableRow>()).ToList();
                    response.PageToken = page.PageToken;
                    response.JobComplete = page.JobComplete;
                }
                return GenerateDataTable(response);
            }
            catch (Exception e)
            {
                // Failures are logged and return null, so callers must check for null instead of
                // catching.
                BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, String.Format("[{0}] Error executing query [{1}]", DateTime.Now, e.Message), false);
                return null;
            }
            
        }

        private DataTable GenerateDataTable(QueryResponse response)
        {
            DataTable result = new DataTable();
            result.TableName = "RESULT";
            foreach (var field in response.Schema.Fields)
            {
                // Columns added by name alone are string-typed, matching the string values stored
                // below.
                result.Columns.Add(field.Name);
            }
            foreach (var tableRow in response.Rows ?? new List<TableRow>())
            {
                List<string> row = new List<string>();
                foreach (var cell in tableRow.F)
                {
                    if (cell.V != null)
                    {
                        row.Add(cell.V.ToString());
                    }
                    else
                    {
                        // A null cell becomes an empty string, so NULL and empty text look the
                        // same in the result.
                        row.Add("");
                    }
                }
                // Values are placed by position, relying on cell order matching the schema field
                // order.
                result.Rows.Add(row.ToArray());
            }
            return result;
        }
    }
}
