// Stand-in for the Google.Apis.Bigquery.v2 package, which no registry here serves (Google.Apis is):
// the members that BoardAdapters calls, over the BigQuery v2 REST API at the address of the
// environment variable BIGQUERY_URL, else Google's. Google's sign-in service is not rebuilt: the
// credential is kept but not sent, as its token server can't be reached from here.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Google.Apis.Bigquery.v2.Data;
using Google.Apis.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Google.Apis.Bigquery.v2
{
    /// <summary>
    /// Client of the BigQuery v2 API
    /// </summary>
    public class BigqueryService
    {
        public static class Scope
        {
            public const string Bigquery = "https://www.googleapis.com/auth/bigquery";
        }

        public BigqueryService(BaseClientService.Initializer initializer)
        {
            var baseUri = Environment.GetEnvironmentVariable("BIGQUERY_URL") ?? "https://bigquery.googleapis.com/bigquery/v2/";
            Initializer = initializer;
            Tables = new TablesResource(baseUri);
            Jobs = new JobsResource(baseUri);
        }

        public BaseClientService.Initializer Initializer { get; }

        public TablesResource Tables { get; }

        public JobsResource Jobs { get; }
    }

    /// <summary>
    /// A request of the API, sent by Execute
    /// </summary>
    public class BigqueryRequest<TResponse>
    {
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver(), NullValueHandling = NullValueHandling.Ignore };
        private readonly string _uri;
        private readonly object _body;

        internal BigqueryRequest(string uri, object body = null)
        {
            _uri = uri;
            _body = body;
        }

        /// <summary>
        /// The page of results to read, as the previous page named it
        /// </summary>
        public string PageToken { get; set; }

        public TResponse Execute()
        {
            // No Authorization header is sent, and the credential in Initializer is never read.
            // The real library authorizes every request with that credential.
            using (var client = new HttpClient())
            {
                var response = _body == null
                    ? client.GetAsync(PageToken == null ? _uri : _uri + "?pageToken=" + Uri.EscapeDataString(PageToken)).Result
                    : client.PostAsync(_uri, new StringContent(JsonConvert.SerializeObject(_body, Json), Encoding.UTF8, "application/json")).Result;
                var content = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                    throw new GoogleApiException("bigquery", "The service answered " + (int)response.StatusCode + ": " + content);
                return JsonConvert.DeserializeObject<TResponse>(content, Json);
            }
        }
    }

    public class TablesResource
    {
        private readonly string _baseUri;

        internal TablesResource(string baseUri)
        {
            _baseUri = baseUri.TrimEnd('/') + "/";
        }

        public BigqueryRequest<TableList> List(string projectId, string datasetId)
        {
            return new BigqueryRequest<TableList>(_baseUri + "projects/" + projectId + "/datasets/" + datasetId + "/tables");
        }

        public BigqueryRequest<Table> Get(string projectId, string datasetId, string tableId)
        {
            return new BigqueryRequest<Table>(_baseUri + "projects/" + projectId + "/datasets/" + datasetId + "/tables/" + tableId);
        }
    }

    public class JobsResource
    {
        private readonly string _baseUri;

        internal JobsResource(string baseUri)
        {
            _baseUri = baseUri.TrimEnd('/') + "/";
        }

        public BigqueryRequest<QueryResponse> Query(QueryRequest body, string projectId)
        {
            return new BigqueryRequest<QueryResponse>(_baseUri + "projects/" + projectId + "/queries", body);
        }

        /// <summary>
        /// A page of the results of a query job, with the same members as the query's answer
        /// </summary>
        public BigqueryRequest<QueryResponse> GetQueryResults(string projectId, string jobId)
        {
            return new BigqueryRequest<QueryResponse>(_baseUri + "projects/" + projectId + "/queries/" + jobId);
        }
    }
}

namespace Google.Apis.Bigquery.v2.Data
{
    public class TableList
    {
        public IList<TablesData> Tables { get; set; }

        public class TablesData
        {
            public TableReference TableReference { get; set; }
        }
    }

    public class TableReference
    {
        public string TableId { get; set; }
    }

    public class Table
    {
        public TableSchema Schema { get; set; }
    }

    public class TableSchema
    {
        public IList<TableFieldSchema> Fields { get; set; }
    }

    public class TableFieldSchema
    {
        public string Name { get; set; }

        public string Type { get; set; }
    }

    public class QueryRequest
    {
        public string Query { get; set; }
    }

    public class QueryResponse
    {
        public TableSchema Schema { get; set; }

        public IList<TableRow> Rows { get; set; }

        public string PageToken { get; set; }

        public bool? JobComplete { get; set; }

        public JobReference JobReference { get; set; }
    }

    public class JobReference
    {
        public string JobId { get; set; }
    }

    public class TableRow
    {
        public IList<TableCell> F { get; set; }
    }

    public class TableCell
    {
        public object V { get; set; }
    }
}
