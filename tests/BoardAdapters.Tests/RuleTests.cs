/*
 * Checks helper routines of several adapters on literal input: OData table names, flattening of
 * OData entries, BigQuery table qualification, the YQL statement builder, Salesforce select-list
 * parsing, and ODataQuery validation and clean-up. Outputs are compared exactly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BoardAdapters.GoogleBigQuery;
using BoardAdapters.Odata;
using BoardSharedStructures;
using BoardSharedStructures.Odata;
using BoardSharedStructures.Yahoo;
using Xunit;

namespace BoardAdapters.Tests
{
    [Collection("stand-in")]
    public class RuleTests
    {
        [Fact]
        public void ODataTableNameIsTheEntitySetOfThePath()
        {
            Assert.Equal("Products", ODataUtils.GetTableName("Products?$top=1"));
            // The entity set is the last path segment, with any query options cut off.
            Assert.Equal("Products", ODataUtils.GetTableName("Categories(1)/Products"));
        }

        [Fact]
        public void ODataColumnsNameInnerPropertiesAndChannelsGiveOneRowPerItem()
        {
            var entry = new Dictionary<string, object>
            {
                { "ID", 1 },
                { "Category", new Dictionary<string, object> { { "Name", "Dairy" }, { "Parent", new Dictionary<string, object> { { "Name", "Food" } } } } },
                { "Products", new List<IDictionary<string, object>> { new Dictionary<string, object> { { "Name", "Milk" } }, new Dictionary<string, object> { { "Name", "Butter" } } } }
            };
            var dt = new DataTable();
            var names = new ArrayList();
            // Each nested dictionary adds a column per inner property, named by the '/'-joined
            // path. A list of entries adds a column per property of its items.
            ODataUtils.CreateColumns(new[] { entry }, ref dt, ref names);

            Assert.Equal(new[] { "ID", "Category/Name", "Category/Parent/Name", "Products/Name" }, names.Cast<string>());
            var deep = dt.Columns["Category/Parent/Name"];
            // OriginalName keeps only the parent levels, joined with '-', and leaves out the leaf
            // property.
            Assert.Equal("Category-Parent", deep.ExtendedProperties["OriginalName"]);
            Assert.Equal("Food", ODataUtils.GetRowValues(new[] { "Category", "Parent" }, "Name", entry, 0));
            // GetRowValues follows the keys down the entry and reads the leaf. A missing step
            // gives an empty string, not null.
            Assert.Equal("", ODataUtils.GetRowValues(new[] { "Category", "Missing" }, "Name", entry, 0));

            // The list in the last slot becomes one row per item, with the scalar values repeated
            // on each row.
            ODataUtils.AddRows(true, 2, new ArrayList { 1, "Dairy", "Food", new ArrayList { "Milk", "Butter" } }, ref dt);
            Assert.Equal(new[] { "1|Dairy|Food|Milk", "1|Dairy|Food|Butter" }, dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void BigQueryStatementQualifiesBareTablesOnly()
        {
            var statement = GoogleBigQueryUtils.GetBigQueryStatement("SELECT p.name FROM people p JOIN orders o ON o.name = p.name JOIN [x:y.z] q ON 1=1 JOIN other.t ON 1=1", "demo", "sales");
            // Only bare names after FROM and JOIN become [project:dataset.table]. Bracketed names
            // and names that already hold a dataset, such as other.t, stay as written.
            Assert.Equal("SELECT p.name FROM [demo:sales.people] p JOIN [demo:sales.orders] o ON o.name = p.name JOIN [x:y.z] q ON 1=1 JOIN other.t ON 1=1", statement);
            Assert.Equal(statement, GoogleBigQueryUtils.GetBigQueryStatement(statement, "demo", "sales"));
        }

        [Fact]
        public void YahooStatementAsksTheTableOfTheTypeForEachKey()
        {
            // Keys are split on commas, trimmed and quoted into an IN list, and the query type
            // picks the YQL table and its key column.
            Assert.Equal("select * from yahoo.finance.xchange where pair in (\"USDEUR\",\"EURGBP\")", YahooQuery.GetCompleteStatement(YahooQueryType.Currency, "USDEUR, EURGBP"));
            Assert.Equal("select * from geo.places where text in (\"Milan\")", YahooQuery.GetCompleteStatement(YahooQueryType.Places, "Milan"));
        }

        [Fact]
        public void SalesforceFieldsAreTheSelectList()
        {
            Assert.Equal(new[] { "FirstName", "Account.Name" }, SalesforceAdapterExtension.GetFieldsFromStatement("select FirstName , Account.Name from Contact").Select(f => f.FieldName));
            // Dotted relationship names stay whole, and text with no select list gives null, not
            // an empty list.
            Assert.Null(SalesforceAdapterExtension.GetFieldsFromStatement("FirstName"));
        }

        [Fact]
        public void QueryIsValidWithStatementAndConnectionAndReadsOnOneLine()
        {
            Assert.False(new ODataQuery { Statement = "Products" }.IsValid);
            // A statement of only whitespace counts as missing, even when a connection is set.
            Assert.False(new ODataQuery { Statement = " ", Connection = new ODataConnection() }.IsValid);
            var query = new ODataQuery { Statement = "  Products?$top=2\r\n   &$expand=Category \n", Connection = new ODataConnection() };
            Assert.True(query.IsValid);
            // Rewrites Statement in place: the ends are trimmed, and each line break, together
            // with the spaces around it, becomes one space.
            query.StatementForDataReader();
            Assert.Equal("Products?$top=2 &$expand=Category", query.Statement);
        }
    }
}
