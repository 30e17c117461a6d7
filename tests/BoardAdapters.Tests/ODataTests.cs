/*
 * Tests the OData adapter against two endpoints of the fixture: V4 (EDMX 4.0 metadata, read
 * through EdmxReader) and V3. The tests cover executing statements into DataTables, flattening
 * expanded entities and collections, listing fields, reading entity sets from both metadata
 * versions, counting entries, and the full Board read path. Run builds a throwaway query on V4,
 * and Column reads one column as strings for comparison.
 */
using System.Data;
using System.Linq;
using System.Threading;
using BoardAdapters.Odata;
using BoardAdapters.Utils;
using BoardSharedStructures;
using BoardSharedStructures.Odata;
using BoardSharedStructures.Odata.Model;
using Xunit;

namespace BoardAdapters.Tests
{
    [Collection("stand-in")]
    public class ODataTests
    {
        /// <summary>
        /// Both connections are static and shared by every test, and none of the tests changes
        /// them.
        /// </summary>
        private static readonly ODataConnection V4 = new ODataConnection { ConnectionName = "Shop", Url = StandInFixture.Url + "odata/" };
        private static readonly ODataConnection V3 = new ODataConnection { ConnectionName = "Shop3", Url = StandInFixture.Url + "odata3/" };

        private static DataTable Run(string statement)
        {
            var query = new ODataQuery { Name = "Shop", Statement = statement, Connection = V4 };
            return AdaptersFactoryForServer.GetAdapter(query).ExecuteQuery(query, V4);
        }

        private static string[] Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();
        }

        [Fact]
        public void LoginSucceeds()
        {
            Assert.True(AdaptersFactoryForServer.GetAdapter(new ODataQuery()).Login(V4));
        }

        [Fact]
        public void ExecuteQueryReadsTheEntitySet()
        {
            // $skip=1 drops Bread and $top=2 keeps the next two products, Milk and Butter. The
            // table is named after the entity set, which is the part before "?".
            var table = Run("Products?$skip=1&$top=2");
            Assert.Equal("Products", table.TableName);
            Assert.Equal(new[] { "ID", "Name", "Price", "CategoryID" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "Milk", "Butter" }, Column(table, "Name"));
        }

        [Fact]
        public void ExecuteQueryGivesExpandedEntitiesAsColumnsAndCollectionsAsRows()
        {
            var products = Run("Products?$expand=Category");
            // An expanded single entity becomes extra columns named "Category/Name", and there is
            // still one row for each of the five products.
            Assert.Equal(new[] { "Bakery", "Dairy", "Dairy", "Dairy", "Fruit" }, Column(products, "Category/Name"));

            var categories = Run("Categories?$expand=Products");
            // An expanded collection gives one row per child, repeating the parent's columns.
            // Dairy appears three times, once each for Milk, Butter and Cheese.
            Assert.Equal(new[] { "Bakery", "Dairy", "Dairy", "Dairy", "Fruit" }, Column(categories, "Name"));
            Assert.Equal(new[] { "Bread", "Milk", "Butter", "Cheese", "Apples" }, Column(categories, "Products/Name"));
        }

        [Fact]
        public void ExecuteQueryOfAnEmptyStatementGivesAnEmptyTable()
        {
            // An empty statement yields an empty table rather than an exception.
            var table = Run("");
            Assert.Empty(table.Columns);
            Assert.Empty(table.Rows);
        }

        [Fact]
        public void QueryFieldsListsTheColumnsOfOneRow()
        {
            var query = new ODataQuery { Name = "Shop", Statement = "Products?$expand=Category", Connection = V4 };
            var fields = AdaptersFactoryForServer.GetAdapter(query).QueryFields(query, V4).Select(f => f.FieldName);
            // The fields come from one row. Expanded columns keep their "Category/" prefix after
            // the four own properties.
            Assert.Equal(new[] { "ID", "Name", "Price", "CategoryID", "Category/ID", "Category/Name" }, fields);
        }

        [Fact]
        public void GetAllTablesReadsV4AndV3Metadata()
        {
            var utils = new BoardConnectorUtils();
            var adapter = AdaptersFactoryForServer.GetAdapter(new ODataQuery());
            // Both metadata versions must give the same entity sets, properties and navigation
            // properties.
            foreach (var connection in new[] { V4, V3 })
            {
                var tables = utils.GetAllTables(adapter, connection).Cast<EntitySet>().ToList();
                Assert.Equal(new[] { "Products", "Categories" }, tables.Select(t => t.Name));
                Assert.Equal(new[] { "ID", "Name", "Price", "CategoryID" }, tables[0].EntityType.StructuralProperties.Select(p => p.Name));
                Assert.Equal("Category", tables[0].EntityType.NavigationProperties.Single().Name);
                Assert.Equal("Products", tables[1].EntityType.NavigationProperties.Single().Name);
            }
        }

        [Fact]
        public void GetAllFieldsListsTheStructuralPropertiesOfTheNamedEntitySet()
        {
            var utils = new BoardConnectorUtils();
            var adapter = AdaptersFactoryForServer.GetAdapter(new ODataQuery());
            Assert.Equal(new[] { "ID", "Name" }, utils.GetAllFields(adapter, new BoardConnectorTable { Name = "Categories" }, V4).Select(f => f.FieldName));
            Assert.Equal(new[] { "ID", "Name", "Price", "CategoryID" }, utils.GetAllFields(adapter, new BoardConnectorTable { Name = "Products" }, V3).Select(f => f.FieldName));
            // Entity sets are matched by the table's Name only, and a name absent from the
            // metadata gives an empty field list.
            Assert.Empty(utils.GetAllFields(adapter, new BoardConnectorTable { Name = "Orders" }, V4));
        }

        [Fact]
        public void ExecuteCountCountsTheEntriesOfTheQuery()
        {
            var adapter = AdaptersFactoryForServer.GetAdapter(new ODataQuery());
            // Categories(2) is Dairy, which has Milk, Butter and Cheese, so the count is "3",
            // returned as a string.
            Assert.Equal("3", new BoardConnectorUtils().ExecuteCount(adapter, "Categories(2)/Products", V4));

            // Once the metadata is loaded, the count is the source's own: /$count (v4), $inlinecount (v3)
            foreach (var connection in new[] { V4, V3 })
            {
                var service = new ODataService();
                using (var wait = new EventWaitHandle(false, EventResetMode.ManualReset))
                {
                    service.GetAllTables(connection, wait);
                    wait.WaitOne();
                    // The wait handle is manual-reset, so it stays signalled after GetAllTables.
                    // Without Reset, the next WaitOne would return before ExecuteCount had
                    // finished.
                    wait.Reset();
                    service.ExecuteCount(connection, "Products", wait);
                    wait.WaitOne();
                }
                // All five products are counted for both versions.
                Assert.Equal("5", service.CountValue);
            }
        }

        [Fact]
        public void BoardReaderReadsTheSavedQueryAsDelimitedLines()
        {
            var lines = BoardReader.ReadLines(new ODataQuery { Name = "Shop", Statement = "Products?$top=2\n&$expand=Category", Connection = V4 }, ";");
            // The newline inside the statement is allowed. Each row lists ID;Name;Price;CategoryID
            // and then the expanded Category/ID;Category/Name, giving "1;Bread;2.5;1;1;Bakery".
            Assert.Equal(new[] { "1;Bread;2.5;1;1;Bakery", "2;Milk;1.2;2;2;Dairy" }, lines);
        }
    }
}
