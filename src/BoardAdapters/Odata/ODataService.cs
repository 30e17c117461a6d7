/*
 * Connects to an OData service with the Simple.OData.Client library and exposes the service's
 * schema, query results and record counts through properties that callers read after a wait handle
 * is signalled. Login builds the shared client, which every query, count and metadata call then
 * uses. LoadData fetches the metadata, reads its version and parses it with either the OData v4 or
 * the older Edm library into an EntityContainer. The parser it picks also sets CountUri, which
 * decides how ExecuteCount asks for a count, so metadata should be loaded before counting.
 * ExecuteQuery flattens the returned entries, including nested values, into a DataTable.
 */
using BoardSharedStructures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

// Models
using BoardSharedStructures.Odata.Model;
using BoardSharedStructures.Odata;
using Microsoft.OData.Edm;
using Microsoft.OData.Edm.Csdl;

// Old version Models
using EdmSchemaElementKind = Microsoft.Data.Edm.EdmSchemaElementKind;
using Microsoft.Data.Edm;

// Odata driver
using Simple.OData.Client;

namespace BoardAdapters.Odata
{
    /// <summary>
    /// Keeps one client plus the latest schema, table and count, so a second call replaces whatever
    /// an earlier call stored.
    /// </summary>
    public class ODataService
    {
        #region [ Variables ]
        #region [ Private ]
        private ODataClient _client;
        /// <summary>
        /// Starts as an empty table, so reading TableResult before any query returns a table with
        /// no columns rather than null.
        /// </summary>
        private DataTable _tableResult = new DataTable();

        /// <summary>
        /// True only after a Login that reached the end of its try block; ExecuteQuery uses it to
        /// skip logging in again.
        /// </summary>
        private bool _isInitialized;
        private EntityContainer _container;
        /// <summary>
        /// Holds a count as text, filled by ExecuteCount.
        /// </summary>
        private string _countValue = "";
        /// <summary>
        /// Set to "/$count" by the v4 parser or "?$inlinecount=allpages" by the older parser; it
        /// stays empty until metadata has been loaded.
        /// </summary>
        private string _countUri = "";
        #endregion
        #endregion

        #region [ Properties ]
        public EntityContainer Container { get => _container; set => _container = value; }
        public string CountUri { get => _countUri; set => _countUri = value; }
        public bool IsInitialized { get => _isInitialized; set => _isInitialized = value; }
        public string CountValue { get => _countValue; set => _countValue = value; }
        public DataTable TableResult { get => _tableResult; set => _tableResult = value; }
        public ODataClient Client { get => _client; set => _client = value; }
        #endregion

        #region [ Methods ]
        #region [ Public ]
        /// <summary>
        /// Creates a new client from the connection and returns true on success; a null connection
        /// or any exception gives false without changing IsInitialized or the current client.
        /// </summary>
        public bool Login(ODataConnection connection)
        {
            var ret = false;
            if (null == connection)
            {
                return ret;
            }

            try
            {
                var settings = new ODataClientSettings();
                settings.UrlBase = connection.Url;

                // Credentials are attached only when both user name and password are non-empty;
                // otherwise requests go out without them.
                if (!string.IsNullOrEmpty(connection.Username) && !string.IsNullOrEmpty(connection.Password))
                {
                    settings.Credentials = new System.Net.NetworkCredential(connection.Username, connection.Password);
                }
                // The timeout is read as whole seconds, so a value of 30 gives a TimeSpan of
                // 00:00:30; a value that will not convert throws and Login returns false.
                settings.RequestTimeout = new TimeSpan(0,0,Convert.ToInt32(connection.ConnectionTimeout));
                _client = new Simple.OData.Client.ODataClient(settings);
                IsInitialized = true;

                // Set last, so any exception above leaves the result false.
                ret = true; // Success
            }
            catch (Exception) { }
            return ret;
        }


        /// <summary>
        /// Fills TableResult with the rows returned for the query, reusing the existing client when
        /// one is already initialized. The handle is set in the finally block, so a waiting caller
        /// is released on success, failure or an empty query, and an empty query leaves TableResult
        /// unchanged.
        /// </summary>
        public async void ExecuteQuery(ODataConnection connection,string query, EventWaitHandle waitH)
        {
            try
            {
                if (!string.IsNullOrEmpty(query))
                {
                    if (IsInitialized || Login(connection))
                    {
                        // The query text is passed straight to the client, so it is a resource
                        // path such as "Products" or "Products?$top=10" relative to the connection
                        // URL.
                        var entries = await Client.FindEntriesAsync(query);
                        // TableResult is replaced only after the entries have arrived and been
                        // converted, so a failed query keeps the previous table.
                        TableResult = GetDataTableOutput(entries, query);
                    }
                    else
                    {
                        if (null != waitH)
                        {
                            waitH.Set();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are written to the adapter log instead of being rethrown; the caller
                // learns of failure only through an unchanged TableResult.
                BoardUtilities.BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Error executing query [" + ex.Message + "]", false);
            }
            finally
            {
                if (null != waitH)
                {
                    waitH.Set();
                }
            }

        }


        /// <summary>
        /// Stores the number of records for the query in CountValue and then releases the wait
        /// handle. It always logs in again, and the request depends on CountUri left by the last
        /// metadata load.
        /// </summary>
        public async void ExecuteCount(ODataConnection connection, string query, EventWaitHandle waitH, Dispatcher dispatcher = null)
        {
            try
            { 
                if (Login(connection))
                {
                    if (CountUri == "/$count")
                    {
                        // OData v4 path: "Products" becomes "Products/$count", which the service
                        // answers with a single number.
                        CountValue = (await Client.FindScalarAsync<long>(query + CountUri)).ToString();
                    }
                    else
                    {
                        // Older path: "Products" becomes "Products?$inlinecount=allpages", and the
                        // service's total is read from the feed annotations.
                        var annotations = new ODataFeedAnnotations();
                        var entries = await Client.FindEntriesAsync(query + CountUri, annotations);
                        // When the feed carries no count annotation, the entries actually returned
                        // are counted instead, which can be only the first page of results.
                        CountValue = (annotations.Count ?? entries.Count()).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                BoardUtilities.BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Error executing count [" + ex.Message + "]", false);
            }
            finally
            {
                if (null != waitH)
                {
                    waitH.Set();
                }
            }
        }

        /// <summary>
        /// Logs in with the connection, downloads the service metadata and returns it as an
        /// EntityContainer, or null when the login fails, the version is not recognized or any step
        /// throws. The parser it picks also sets CountUri.
        /// </summary>
        public async Task<EntityContainer> LoadData(BoardConnectorConnection conn)
        {
            try
            {
                // The "as" cast turns a connection of any other type into null, which Login
                // rejects, so the method returns null.
                if (Login(conn as ODataConnection))
                {
                    var xmlString = await Client.GetMetadataAsStringAsync();
                    var xml = new XmlDocument();
                    // With no resolver, the XML loader cannot fetch external resources named in
                    // the metadata document.
                    xml.XmlResolver = null;
                    xml.Load(new StringReader(xmlString));
                    // Reads the Version attribute of the edmx:Edmx root; if that element or
                    // attribute is missing, the exception is caught below and null is returned.
                    string oDataVersion = xml.GetElementsByTagName("edmx:Edmx")[0].Attributes["Version"].Value;

                    switch (oDataVersion)
                    {
                        // Versions 1.0, 2.0 and 3.0 share the older Microsoft.Data.Edm parser.
                        case "1.0":
                        case "2.0":
                        case "3.0":
                            // Load Data as Odata V3
                            return ODataPrevVersionStart(xmlString);
                        case "4.0":
                            // Load Data as Odata V4
                            return ODataV4Start(xmlString);
                        // Any other version falls through to the null return.
                        default:
                            break;
                    }
                }
            } catch(Exception ex)
            {
                BoardUtilities.BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Error loading data [" + ex.Message + "]", false);
            }
            return null;
        }
        #endregion

        #region [ Private ] 
        /// <summary>
        /// Builds one table row per entry, with columns chosen by ODataUtils.CreateColumns and a
        /// table name taken from the query. Columns that match an entry key copy that value. Others
        /// use their OriginalName and NewColumn extended properties to reach into nested values.
        /// </summary>
        private DataTable GetDataTableOutput(IEnumerable<IDictionary<string, object>> entries, string query)
        {
            ArrayList cells = new ArrayList();
            DataTable dt = new DataTable();
            ArrayList listColumns = new ArrayList();
            bool hasChannels = false;
            int iChannel = 0;
            object cellObject = "";
            dt.TableName = ODataUtils.GetTableName(query);

            // The cells are filled in the same order as dt.Columns, so AddRows can pair each cell
            // with its column by position.
            ODataUtils.CreateColumns(entries, ref dt, ref listColumns);

            // Add rows  
            //for each result
            foreach (var entry in entries)
            {
                // Reset for each entry; iChannel is not reset, but AddRows receives it together
                // with this flag.
                hasChannels = false;
                cells.Clear();

                // Add cells
                foreach (DataColumn column in dt.Columns)//for each column         
                {
                    try
                    {
                        // Every assignment below comes after the lookups that can throw, so a cell
                        // whose lookup fails stays as this empty string.
                        cellObject = "";

                        string columnText = column.ToString();

                        if (entry.Keys.Contains(columnText))
                        {
                            cellObject = entry[columnText];
                        }
                        else if (column.ExtendedProperties.Count > 0)
                        {
                            // A hyphen in OriginalName marks a value drawn from two source fields,
                            // which GetRowValues resolves.
                            var arrayOriginal = (column.ExtendedProperties["OriginalName"] as string).Split('-');
                            if (arrayOriginal.Length > 1)
                            {
                                // 2 columns avaiable
                                cellObject = ODataUtils.GetRowValues(arrayOriginal, column.ExtendedProperties["NewColumn"].ToString(), entry, 0);
                            }
                            else
                            {
                                string originalName = column.ExtendedProperties["OriginalName"].ToString().Trim();
                                // A missing or null nested value leaves the cell empty.
                                if (entry.Keys.Contains(originalName) && null != entry[originalName])
                                {
                                    var value = entry[originalName];

                                    // Can be a list of values
                                    if (value is List<IDictionary<string, object>>)
                                    {
                                        List<IDictionary<string, object>> valueItems = value as List<IDictionary<string, object>>;

                                        // Example: if the entry's "Orders" value holds 3 records
                                        // and NewColumn is "Amount", the cell becomes a list of
                                        // three amounts, hasChannels becomes true and iChannel 3.
                                        // If several columns hold such lists, AddRows gets the
                                        // count from the last one.
                                        if (valueItems.Count > 1)
                                        {
                                            hasChannels = true;
                                            iChannel = valueItems.Count;
                                            ArrayList stringValues = new ArrayList();

                                            foreach (var item in valueItems)
                                            {
                                                try
                                                {
                                                    string columnName = column.ExtendedProperties["NewColumn"].ToString().Trim();
                                                    // An item without the key throws and is skipped
                                                    // here, so the list can be shorter than iChannel.
                                                    stringValues.Add(item[columnName]);
                                                }
                                                catch (Exception) { }
                                            }
                                            cellObject = stringValues;
                                        }
                                        else
                                        {
                                            // A list with exactly one record is stored as a plain
                                            // value, not as a list.
                                            var newValues = valueItems.First();
                                            string columnName = column.ExtendedProperties["NewColumn"].ToString().Trim();
                                            cellObject = newValues[columnName];
                                        }

                                    }
                                    else
                                    {
                                        // A nested value that is a single record is read by key
                                        // and converted to text; if the key is absent the cell is
                                        // empty.
                                        var item = value as IDictionary<string, object>;
                                        var columnName = column.ExtendedProperties["NewColumn"].ToString();
                                        cellObject = item.Keys.Contains(columnName) ? item[columnName].ToString() : "";
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception) {}
                    cells.Add(cellObject);
                }

                ODataUtils.AddRows(hasChannels, iChannel, cells, ref dt);
            }
            return dt;
        }


        /// <summary>
        /// Parses v4 metadata into an EntityContainer with one EntitySet per set in the model's
        /// container, copying each entity type's navigation and structural properties.
        /// </summary>
        private EntityContainer ODataV4Start(string xmlMetadata)
        {
            try
            {
                Microsoft.OData.Edm.IEdmModel ODataModel;
                // Create the xml loader
                using (var sr = new StringReader(xmlMetadata))
                {
                    using (var xmlReader = XmlReader.Create(sr))
                    {
                        // Load all the metadata as an NavigationModel
                        ODataModel = EdmxReader.Parse(xmlReader);
                        
                        EntityContainer container = new EntityContainer();
                        container.Name = ODataModel.EntityContainer.Name;

                        foreach (var entitySet in ODataModel.EntityContainer.Elements.OfType<Microsoft.OData.Edm.IEdmEntitySet>())
                        {
                            EntitySet container_entitySet = EntitySet.Create(entitySet);
                            // DeclaredProperties holds only the properties declared on the type
                            // itself, so properties inherited from a base type are not copied.
                            foreach (var entityTypeProperty in entitySet.EntityType().DeclaredProperties)
                            {
                                switch (entityTypeProperty.PropertyKind)
                                {
                                    case Microsoft.OData.Edm.EdmPropertyKind.Navigation:
                                        container_entitySet.EntityType.NavigationProperties.Add(EntityTypeNavigationProperty.Create(entityTypeProperty));
                                        break;
                                    case Microsoft.OData.Edm.EdmPropertyKind.Structural:
                                        container_entitySet.EntityType.StructuralProperties.Add(EntityTypeStructuralProperty.Create(entityTypeProperty));
                                        break;
                                    // Property kinds other than navigation and structural are left
                                    // out.
                                    default:
                                        break;
                                }
                            }
                            container.EntitySets.Add(container_entitySet);
                        }
                        // Tells ExecuteCount to use the v4 "/$count" path segment.
                        CountUri = "/$count";
                        return container;
                    }
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Parses version 1.0 to 3.0 metadata with the older Edm library into the same
        /// EntityContainer shape used for v4.
        /// </summary>
        private EntityContainer ODataPrevVersionStart(string xmlMetadata)
        {
            try
            {
                // Create the xml loader
                using (var sr = new StringReader(xmlMetadata))
                {
                    using (var xmlReader = XmlReader.Create(sr))
                    {
                        var ODataOldVersionModel = Microsoft.Data.Edm.Csdl.EdmxReader.Parse(xmlReader);
                        EntityContainer container = new EntityContainer();

                        // Older models can hold several containers, so the default one is chosen;
                        // Single throws when none or more than one qualifies, and LoadData logs
                        // that and returns null.
                        var entityContainer = ODataOldVersionModel.EntityContainers().ToList().Where(x => Microsoft.Data.OData.ODataUtils.IsDefaultEntityContainer(ODataOldVersionModel, x)).Single();
                        if (null != entityContainer)
                        {
                            container.Name = entityContainer.Name;

                            foreach (var entitySet in entityContainer.EntitySets())
                            {
                                EntitySet container_entitySet = EntitySet.Create(entitySet);
                                foreach (var entityTypeProperty in entitySet.ElementType.DeclaredProperties)
                                {
                                    switch (entityTypeProperty.PropertyKind)
                                    {
                                        case Microsoft.Data.Edm.EdmPropertyKind.Navigation:
                                            container_entitySet.EntityType.NavigationProperties.Add(EntityTypeNavigationProperty.Create(entityTypeProperty));
                                            break;
                                        case Microsoft.Data.Edm.EdmPropertyKind.Structural:
                                            container_entitySet.EntityType.StructuralProperties.Add(EntityTypeStructuralProperty.Create(entityTypeProperty));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                container.EntitySets.Add(container_entitySet);
                            }
                        }
                        // Tells ExecuteCount to request an inline count and read it from the feed
                        // annotations.
                        CountUri = "?$inlinecount=allpages";

                        return container;
                    }
                }
            }
            catch (Exception) { throw; }
        }
        #endregion

        #region [ Async ]
        // Async methods
        public async void GetAllTables(BoardSharedStructures.BoardConnectorConnection conn, EventWaitHandle waitH, Dispatcher dispatcher = null)
        {
            // Set the container
            Container = await LoadData(conn);

            // Finish the thread
            if (null != waitH)
            {
                // Set only after Container has been assigned, so a waiting caller reads the new
                // schema, or null if loading failed.
                waitH.Set();
            }
        }

        /// <summary>
        /// Returns the structural property names of the entity set whose name matches the table
        /// name; navigation properties are not listed.
        /// </summary>
        public ObservableCollection<BoardConnectorField> GetAllFields(BoardConnectorTable table)
        {
            // The null-conditional call yields null when no metadata has been loaded, so an
            // unloaded container and an unknown table both give an empty collection.
            var entitySet = Container?.EntitySets.FirstOrDefault(s => s.Name == table.Name);
            if (entitySet != null)
                return new ObservableCollection<BoardConnectorField>(entitySet.EntityType.StructuralProperties.Select(p => new BoardConnectorField { FieldName = p.Name }));
            return new ObservableCollection<BoardConnectorField>();
        }
        #endregion
        #endregion
    }
}
