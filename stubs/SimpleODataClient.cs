// Stand-in for the Simple.OData.Client package, which no registry here serves: the members that
// BoardAdapters calls, written from those callers. Entries are read from the service's JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Simple.OData.Client
{
    /// <summary>
    /// Settings of an OData client
    /// </summary>
    public class ODataClientSettings
    {
        public string UrlBase { get; set; }

        public ICredentials Credentials { get; set; }

        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(100);
    }

    /// <summary>
    /// Annotations of a feed
    /// </summary>
    public class ODataFeedAnnotations
    {
        public long? Count { get; set; }
    }

    /// <summary>
    /// Client of an OData service: reads entries and metadata over HTTP
    /// </summary>
    public class ODataClient
    {
        private readonly ODataClientSettings _settings;

        public ODataClient(ODataClientSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// The entries that the command (a path relative to UrlBase) returns
        /// </summary>
        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(string command)
        {
            return FindEntriesAsync(command, null);
        }

        /// <summary>
        /// The entries that the command returns: the value array, or the one entity; the feed's count
        /// (@odata.count, odata.count) goes into the annotations
        /// </summary>
        public async Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(string command, ODataFeedAnnotations annotations)
        {
            var json = JToken.Parse(await GetStringAsync(command, "application/json"));
            var count = json["@odata.count"] ?? json["odata.count"];
            if (annotations != null && count != null)
                annotations.Count = (long)count;
            var entries = json["value"] is JArray ? json["value"].Children().ToList() : new List<JToken> { json };
            return entries.Select(e => (IDictionary<string, object>)ToObject(e)).ToList();
        }

        /// <summary>
        /// The single value that the command returns as plain text, such as a /$count
        /// </summary>
        public async Task<T> FindScalarAsync<T>(string command)
        {
            return (T)Convert.ChangeType((await GetStringAsync(command, "text/plain")).Trim(), typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The service's $metadata document
        /// </summary>
        public Task<string> GetMetadataAsStringAsync()
        {
            return GetStringAsync("$metadata", "application/xml");
        }

        private async Task<string> GetStringAsync(string command, string accept)
        {
            using (var client = new HttpClient(new HttpClientHandler { Credentials = _settings.Credentials }) { Timeout = _settings.RequestTimeout })
            {
                client.DefaultRequestHeaders.Add("Accept", accept);
                var response = await client.GetAsync(_settings.UrlBase.TrimEnd('/') + "/" + command.TrimStart('/'));
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new WebException("The service answered " + (int)response.StatusCode + ": " + content);
                return content;
            }
        }

        private static object ToObject(JToken token)
        {
            if (token is JObject)
            {
                return ((JObject)token).Properties()
                    .Where(p => !(p.Name.Contains("@") || p.Name.StartsWith("odata.") ))
                    .ToDictionary(p => p.Name, p => ToObject(p.Value));
            }
            if (token is JArray)
            {
                var items = token.Children().Select(t => ToObject(t)).ToList();
                if (items.Count > 0 && items.All(i => i is IDictionary<string, object>))
                    return items.Cast<IDictionary<string, object>>().ToList();
                return items;
            }
            return ((JValue)token).Value;
        }
    }
}
