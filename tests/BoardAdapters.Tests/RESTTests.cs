/*
 * Runs the REST adapter against the local HTTP server started by StandInFixture, pointing every
 * connection at its rest/ path and checking tables, field lists and login results against the
 * files served there. Run fills in the URL and wraps a path relative to it in a RESTQuery, and
 * Rows flattens a table into pipe-joined strings so that a whole result compares as one array.
 */
using System.Data;
using System.IO;
using System.Linq;
using BoardAdapters.REST;
using BoardAdapters.Utils;
using BoardSharedStructures;
using BoardSharedStructures.REST;
using Xunit;

namespace BoardAdapters.Tests
{
    [Collection("stand-in")]
    public class RESTTests
    {
        /// <summary>
        /// Sets Url on the passed connection object itself, so callers supply only the method or
        /// the credentials.
        /// </summary>
        private static DataTable Run(string statement, RESTConnection connection)
        {
            connection.Url = StandInFixture.Url + "rest/";
            var query = new RESTQuery { Name = "Rest", Statement = statement, Connection = connection };
            return AdaptersFactoryForServer.GetAdapter(query).ExecuteQuery(query, connection);
        }

        private static string[] Rows(DataTable table)
        {
            // A DBNull or null item prints as nothing, so empty cells show as adjacent bars: a row
            // of null, null, BRD, 2 gives "||BRD|2".
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void LoginSucceeds()
        {
            var connection = new RESTConnection { Url = StandInFixture.Url + "rest/", AuthType = AUTHTYPE.Simple, Username = "board", Password = "board-pass" };
            Assert.True(AdaptersFactoryForServer.GetAdapter(new RESTQuery()).Login(connection));
        }

        [Fact]
        public void ExecuteQueryReadsAJsonArrayByGetAndPost()
        {
            var get = Run("products.json", new RESTConnection());
            Assert.Equal(new[] { "id", "name", "price" }, get.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "1|Bread|2.5", "2|Milk|1.2", "3|Cheese|7.8" }, Rows(get));
            // RestMethod = 1 repeats the request with the other method, and the rows must match
            // the GET result exactly.
            Assert.Equal(Rows(get), Rows(Run("products.json", new RESTConnection { RestMethod = 1 })));
        }

        [Fact]
        public void ExecuteQueryGivesANestedJsonObjectAsRows()
        {
            var table = Run("order.json", new RESTConnection());
            Assert.Equal(new[] { "number", "customer", "sku", "quantity" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Each nesting level fills only its own columns. Line items leave the order fields
            // empty, the order row leaves the item columns empty, and a last row is empty
            // throughout.
            Assert.Equal(new[] { "||BRD|2", "||MLK|6", "A-100|Acme||", "|||" }, Rows(table));
            // A flat object still yields a trailing row that is empty throughout.
            Assert.Equal(new[] { "MI-1||Milan", "||" }, Rows(Run("store.json", new RESTConnection())));
        }

        [Fact]
        public void ExecuteQueryMergesTheTablesOfNestedXml()
        {
            var table = Run("catalog.xml", new RESTConnection());
            Assert.Equal("Result", table.TableName);
            // Cells are read by name because the merged table's column order is not checked.
            Assert.Equal(new[] { "Dune|Herbert|US", "Emma|Austen|UK" }, table.Rows.Cast<DataRow>().Select(r => r["title"] + "|" + r["name"] + "|" + r["country"]));
        }

        [Fact]
        public void PrivateFilesNeedTheirCredentials()
        {
            var basic = Run("private/budget.json", new RESTConnection { AuthType = AUTHTYPE.Simple, Username = "board", Password = "board-pass" });
            Assert.Equal(2, basic.Rows.Count);
            var byQuery = new RESTConnection { AuthType = AUTHTYPE.QueryString, Param1 = "apiuser", Value1 = "board", Param2 = "apikey", Value2 = "k3y-board" };
            // QueryString auth carries the two name/value pairs in the request and must give the
            // same rows as the Simple login.
            Assert.Equal(Rows(basic), Rows(Run("private/budget.json", byQuery)));

            var refused = Run("private/budget.json", new RESTConnection { AuthType = AUTHTYPE.Simple, Username = "board", Password = "wrong" });
            // A refused login comes back as null instead of an exception.
            Assert.Null(refused);
            // FileShare.ReadWrite lets the read succeed while the log file is still open for
            // writing.
            using (var log = new StreamReader(new FileStream(BoardConnectorAdapterExtension.LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("Error executing query", log.ReadToEnd());
        }

        [Fact]
        public void AnErrorDocumentOrAFailedRequestGivesNoTable()
        {
            // The request for quota.xml succeeds, but the adapter treats its content as an error
            // document and returns null.
            Assert.Null(Run("quota.xml", new RESTConnection()));

            var service = new RESTService();
            var connection = new RESTConnection { Url = StandInFixture.Url + "rest/" };
            service.ExecuteQuery(connection, "products.json", null);
            service.ExecuteQuery(connection, "missing.json", null);
            // The successful call fills TableResult, and the failing call after it must clear the
            // property, so no stale table is left behind.
            Assert.Null(service.TableResult);
        }

        [Fact]
        public void QueryFieldsListsTheColumnsOfTheResult()
        {
            var connection = new RESTConnection { Url = StandInFixture.Url + "rest/" };
            var query = new RESTQuery { Name = "Rest", Statement = "products.json", Connection = connection };
            Assert.Equal(new[] { "id", "name", "price" }, AdaptersFactoryForServer.GetAdapter(query).QueryFields(query, connection).Select(f => f.FieldName));
        }

        [Fact]
        public void TablesAndFieldsComeBackAsEmptyLists()
        {
            var utils = new BoardConnectorUtils();
            var adapter = AdaptersFactoryForServer.GetAdapter(new RESTQuery());
            var connection = new RESTConnection { Url = StandInFixture.Url + "rest/" };
            // REST has no table or field catalogue, so both lookups return empty lists rather than
            // null.
            Assert.Empty(utils.GetAllTables(adapter, connection));
            Assert.Empty(utils.GetAllFields(adapter, new BoardConnectorTable { Name = "products" }, connection));
        }
    }
}
