/*
 * Runs the Salesforce adapter against the local test server with one static connection and one
 * static query shared by every test. It covers login and logout, query rows and column names, the
 * field and object listings, and BoardReader's line output. Tests that need a failed login build
 * their own connection with a wrong password, so the shared one stays usable.
 */
using System.Data;
using System.Linq;
using BoardAdapters.Salesforce;
using BoardAdapters.Utils;
using BoardSharedStructures.Salesforce;
using Xunit;

namespace BoardAdapters.Tests
{
    [Collection("stand-in")]
    public class SalesforceTests
    {
        private const string Statement = "SELECT FirstName, LastName, Account.Name FROM Contact";
        private static readonly SalesforceConnection Connection = new SalesforceConnection { ConnectionName = "Crm", Username = "board@example.com", Password = "sf-pass", SecurityToken = "TOKEN42" };
        private static readonly SalesforceQuery Query = new SalesforceQuery { Name = "Contacts", Statement = Statement, Connection = Connection };

        [Fact]
        public void LoginNeedsPasswordAndToken()
        {
            var adapter = AdaptersFactoryForServer.GetAdapter(Query);
            Assert.True(adapter.Login(Connection));
            // A wrong password returns false rather than throwing.
            Assert.False(adapter.Login(new SalesforceConnection { Username = Connection.Username, Password = "wrong", SecurityToken = Connection.SecurityToken }));
        }

        [Fact]
        public void ExecuteQueryReadsEveryBatchWithTheSelectedColumns()
        {
            var table = AdaptersFactoryForServer.GetAdapter(Query).ExecuteQuery(Query, Connection);
            // Dotted fields become column names with underscores here, while QueryFields in the
            // next test keeps the dots.
            Assert.Equal(new[] { "FirstName", "LastName", "Account_Name" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // All five rows come back in order, from every batch the server splits them into.
            Assert.Equal(new[] { "Ada|Byron|Acme", "Alan|Turing|Acme", "Grace|Hopper|Globex", "Edsger|Dijkstra|Globex", "Barbara|Liskov|Acme" },
                table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));

            var accounts = new SalesforceQuery { Name = "Accounts", Statement = "SELECT Name, (SELECT LastName FROM Contacts), Industry FROM Account", Connection = Connection };
            // With a child subquery, each row joins to the account name alone, and each account
            // repeats once per related contact: three times and two times here.
            Assert.Equal(new[] { "Acme", "Acme", "Acme", "Globex", "Globex" },
                AdaptersFactoryForServer.GetAdapter(accounts).ExecuteQuery(accounts, Connection).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void QueryFieldsAreTheStatementsFields()
        {
            Assert.Equal(new[] { "FirstName", "LastName", "Account.Name" }, AdaptersFactoryForServer.GetAdapter(Query).QueryFields(Query, Connection).Select(f => f.FieldName));
        }

        [Fact]
        public void TablesAreTheObjectsAndFieldsTheirFields()
        {
            var utils = new BoardConnectorUtils();
            var adapter = AdaptersFactoryForServer.GetAdapter(Query);
            var tables = utils.GetAllTables(adapter, Connection);
            Assert.Equal(new[] { "Account", "Contact" }, tables.Select(t => t.Name));
            // tables[0] is Account, so these are its fields.
            Assert.Equal(new[] { "Id", "Name", "Industry" }, utils.GetAllFields(adapter, tables[0], Connection).Select(f => f.FieldName));

            var service = new SalesforceService();
            Assert.False(service.Login(new SalesforceConnection { Username = Connection.Username, Password = "wrong", SecurityToken = Connection.SecurityToken }));
            // A failed Login on this service instance does not stop GetAllTables from working with
            // the shared connection.
            Assert.Equal(new[] { "Account", "Contact" }, service.GetAllTables(Connection).Select(t => t.Name));
        }

        [Fact]
        public void LogoutSucceeds()
        {
            Assert.True(AdaptersFactoryForServer.GetAdapter(Query).Logout(Connection));
        }

        [Fact]
        public void BoardReaderReadsTheSavedQueryAsDelimitedLines()
        {
            var query = new SalesforceQuery { Name = "Acme", Statement = "SELECT Email\nFROM Contact\nWHERE AccountId = '001A'", Connection = Connection };
            // ReadLines gives one string per row, with fields joined by the separator. With a
            // single Email column no separator appears, and the multi-line statement is accepted.
            Assert.Equal(new[] { "ada@acme.test", "alan@acme.test", "barbara@acme.test" }, BoardReader.ReadLines(query, "\t"));
        }
    }
}
