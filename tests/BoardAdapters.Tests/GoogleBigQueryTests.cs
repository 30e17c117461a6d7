/*
 * Tests the BigQuery adapter against the fixture's service, using a connection to project
 * "board-demo" and dataset "sales". They cover login with the key file's password, running
 * statements whose bare table names GoogleBigQueryUtils qualifies as [board-demo:sales.people],
 * reading results across pages and with no rows, QueryFields, the table and field lists, and the
 * full Board read path through BoardReader.
 */
using System.Data;
using System.IO;
using System.Linq;
using BoardAdapters.Utils;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.GoogleBigQuery.Model;
using Xunit;

namespace BoardAdapters.Tests
{
    [Collection("stand-in")]
    public class GoogleBigQueryTests
    {
        private readonly GoogleBigQueryConnection _connection;

        /// <summary>
        /// xUnit builds a new instance for each test, so the tests that change Password or
        /// DatasetID never affect one another.
        /// </summary>
        public GoogleBigQueryTests(StandInFixture fixture)
        {
            _connection = new GoogleBigQueryConnection
            {
                ConnectionName = "Warehouse",
                ServiceAccountEmail = "board@board-demo.iam.gserviceaccount.com",
                CertificateFilePath = Path.Combine(fixture.StubsPath, "data", "bigquery-key.p12"),
                Password = "notasecret",
                ProjectID = "board-demo",
                DatasetID = "sales"
            };
        }

        private GoogleBigQueryQuery Query(string statement)
        {
            return new GoogleBigQueryQuery { Name = "People", Statement = statement, Connection = _connection };
        }

        [Fact]
        public void LoginNeedsTheKeysPassword()
        {
            // The empty statement only serves to pick the adapter from the factory.
            var adapter = AdaptersFactoryForServer.GetAdapter(Query(""));
            Assert.True(adapter.Login(_connection));
            _connection.Password = "wrong";
            Assert.False(adapter.Login(_connection));
            // After a failed login, GetAllTables is expected to return null, whereas an empty
            // dataset returns an empty list.
            Assert.Null(new BoardConnectorUtils().GetAllTables(adapter, _connection));
        }

        [Fact]
        public void ExecuteQueryRunsOnTheDatasetsTables()
        {
            // "people" is a bare table name. GetBigQueryStatement turns it into
            // [board-demo:sales.people] before the request is sent.
            var query = Query("SELECT name, city FROM people WHERE city = 'Milan'");
            var table = AdaptersFactoryForServer.GetAdapter(query).ExecuteQuery(query, _connection);
            Assert.Equal(new[] { "Ann|Milan", "Carla|Milan" }, table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));

            // Every page of rows, and no rows at all
            query = Query("SELECT name FROM people");
            table = AdaptersFactoryForServer.GetAdapter(query).ExecuteQuery(query, _connection);
            // All four names are expected in order, so every page of the result must be read until
            // the response has no PageToken.
            Assert.Equal(new[] { "Ann", "Bob", "Carla", "Dan" }, table.Rows.Cast<DataRow>().Select(r => r[0]));
            query = Query("SELECT name, city FROM people WHERE city = 'Paris'");
            table = AdaptersFactoryForServer.GetAdapter(query).ExecuteQuery(query, _connection);
            // With no matching rows, the columns still come from the response's schema, so the
            // table keeps "name" and "city".
            Assert.Equal(new[] { "name", "city" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Empty(table.Rows);
        }

        [Fact]
        public void QueryFieldsAreTheColumnsOfTheStatement()
        {
            var query = Query("SELECT city, age FROM people");
            Assert.Equal(new[] { "city", "age" }, AdaptersFactoryForServer.GetAdapter(query).QueryFields(query, _connection).Select(f => f.FieldName));
            // QueryFields changes the caller's query: it appends " LIMIT 1" to its Statement.
            Assert.EndsWith(" LIMIT 1", query.Statement);
        }

        [Fact]
        public void TablesComeWithTheirFieldsAndFieldsOfATable()
        {
            var utils = new BoardConnectorUtils();
            var adapter = AdaptersFactoryForServer.GetAdapter(Query(""));
            var tables = utils.GetAllTables(adapter, _connection).Cast<BigQueryTable>().ToList();
            // Tables keep the order the service lists them in. GetAllTables already fills each
            // table's Fields, as tables[0] shows.
            Assert.Equal(new[] { "people", "orders" }, tables.Select(t => t.Name));
            Assert.Equal(new[] { "name", "city", "age" }, tables[0].Fields.Select(f => f.FieldName));
            var fields = utils.GetAllFields(adapter, tables[1], _connection).Cast<BigQueryField>();
            // Each field keeps the BigQuery schema type name, so "total" reads as "total FLOAT".
            Assert.Equal(new[] { "id INTEGER", "name STRING", "total FLOAT" }, fields.Select(f => f.Name + " " + f.Type));
            _connection.DatasetID = "archive";
            // A dataset with no tables gives an empty list rather than null.
            Assert.Empty(utils.GetAllTables(adapter, _connection));
        }

        [Fact]
        public void BoardReaderReadsTheSavedQueryAsDelimitedLines()
        {
            // The statement spans three lines. Each result row becomes one line joined by ",",
            // with 120.5 written using a "." decimal point.
            var lines = BoardReader.ReadLines(Query("SELECT name, total\nFROM orders\nWHERE name = 'Ann'"), ",");
            Assert.Equal(new[] { "Ann,120.5", "Ann,42.25" }, lines);
        }
    }
}
