/*
 * Covers the shared parts of BoardAdapters. These are the factory that maps query types to
 * adapters, the saved repository of queries and connections in ServerFolders.DatasetPath, and the
 * text readers behind BoardWebRequest. Both repository tests write into the same dataset folder.
 * They expect that a save replaces the stored set, that unreadable files are skipped, that a
 * failed save leaves the earlier files in place, and that no .bak file is left behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using BoardAdapters.GoogleBigQuery;
using BoardAdapters.Odata;
using BoardAdapters.Utils;
using BoardSharedStructures;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.Odata;
using BoardSharedStructures.REST;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Yahoo;
using Xunit;

namespace BoardAdapters.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the StandInFixture and run one at a time, which matters
    /// because they write to the same dataset folder.
    /// </summary>
    [Collection("stand-in")]
    public class CoreTests
    {
        private readonly StandInFixture _fixture;

        public CoreTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void FactoryGivesTheAdapterOfEachQueryType()
        {
            Assert.IsType<ODataAdapter>(AdaptersFactoryForServer.GetAdapter(new ODataQuery()));
            Assert.IsType<SalesforceAdapter>(AdaptersFactoryForServer.GetAdapter(new SalesforceQuery()));
            Assert.IsType<RESTAdapter>(AdaptersFactoryForServer.GetAdapter(new RESTQuery()));
            Assert.IsType<YahooAdapter>(AdaptersFactoryForServer.GetAdapter(new YahooQuery()));
            Assert.IsType<GoogleBigQueryAdapter>(AdaptersFactoryForServer.GetAdapter(new GoogleBigQueryQuery()));
            // The base BoardConnectorQuery has no adapter of its own, so the factory is expected
            // to throw rather than fall back to one.
            Assert.Throws<AdapterNotFoundException>(() => AdaptersFactoryForServer.GetAdapter(new BoardConnectorQuery()));
        }

        [Fact]
        public void RepositoryGivesBackQueriesAndConnectionsWithTheirTypes()
        {
            var utils = new BoardConnectorUtils();
            var odata = new ODataConnection { ConnectionName = "Shop", Url = StandInFixture.Url + "odata/" };
            var yahoo = new YahooConnection { ConnectionName = "Yql", Url = StandInFixture.Url + "yql" };
            utils.SetQueries(new List<BoardConnectorQuery>
            {
                new ODataQuery { Name = "Old", Statement = "Products", Connection = odata }
            });
            // This second save replaces the first, so "Old" is expected to be gone at the
            // GetQuery("Old") check, and only two queries remain.
            utils.SetQueries(new List<BoardConnectorQuery>
            {
                new ODataQuery { Name = "Products", Statement = "Products", Connection = odata },
                new YahooQuery { Name = "Rates", Statement = "USDEUR", QueryType = YahooQueryType.Currency, Connection = yahoo }
            });
            // Connections behave the same way: after the second call only "Yql" is left, as the
            // Assert.Single check on GetConnections shows.
            utils.SetConnections(new List<BoardConnectorConnection> { odata });
            utils.SetConnections(new List<BoardConnectorConnection> { yahoo });

            Assert.Equal(new[] { "Products", "Rates" }, utils.GetQueries().Select(q => q.Name).OrderBy(n => n));
            // The query comes back as its own subtype, with QueryType and the connection's Url
            // intact. The repository therefore keeps the concrete types of both the query and its
            // connection.
            var rates = Assert.IsType<YahooQuery>(utils.GetQuery("Rates"));
            Assert.Equal(YahooQueryType.Currency, rates.QueryType);
            Assert.Equal(StandInFixture.Url + "yql", Assert.IsType<YahooConnection>(rates.Connection).Url);
            Assert.IsType<ODataConnection>(utils.GetQuery("Products").Connection);
            Assert.Null(utils.GetQuery("Old"));
            // The metadata list is expected to hold one entry for each saved query, so two here.
            Assert.Equal(2, utils.GetRepositoryMetadataList().RepositoryMetadataList.Count);
            var connection = Assert.IsType<YahooConnection>(Assert.Single(utils.GetConnections()));
            Assert.Equal("Yql", connection.ConnectionName);
            Assert.Empty(Directory.GetFiles(ServerFolders.DatasetPath, "*.bak"));
        }

        [Fact]
        public void RepositorySkipsAnUnreadableFileAndKeepsItsFilesWhenASaveFails()
        {
            var utils = new BoardConnectorUtils();
            var odata = new ODataConnection { ConnectionName = "Shop", Url = StandInFixture.Url + "odata/" };
            utils.SetQueries(new List<BoardConnectorQuery> { new ODataQuery { Name = "Products", Statement = "Products", Connection = odata } });
            utils.SetConnections(new List<BoardConnectorConnection> { odata });
            // These two files hold text that is not a serialized query or connection. Reading is
            // expected to skip them and keep returning only the valid entries.
            File.WriteAllText(ServerFolders.DatasetPath + "Broken.qry", "not a query");
            File.WriteAllText(ServerFolders.DatasetPath + "Broken.conn", "not a connection");
            Assert.Equal("Products", Assert.Single(utils.GetQueries()).Name);
            Assert.Equal("Shop", Assert.Single(utils.GetConnections()).ConnectionName);

            // A name that can't be a file name
            Assert.Throws<AdapterSerializationException>(() => utils.SetQueries(new List<BoardConnectorQuery> { new ODataQuery { Name = "Sales/Margin", Statement = "Sales", Connection = odata } }));
            // A connection name with "/" fails the same way as the query name above.
            Assert.Throws<AdapterSerializationException>(() => utils.SetConnections(new List<BoardConnectorConnection> { new ODataConnection { ConnectionName = "Shop/Old" } }));
            // After both failed saves, the earlier query and connection must still be readable,
            // with no backup files left over.
            Assert.Equal("Products", Assert.Single(utils.GetQueries()).Name);
            Assert.Equal("Shop", Assert.Single(utils.GetConnections()).ConnectionName);
            Assert.Empty(Directory.GetFiles(ServerFolders.DatasetPath, "*.bak"));
            // The broken files are deleted so that later tests sharing the folder do not read
            // them.
            File.Delete(ServerFolders.DatasetPath + "Broken.qry");
            File.Delete(ServerFolders.DatasetPath + "Broken.conn");
        }

        [Fact]
        public void TextReaderReadsAddressesAndEncodedFiles()
        {
            var web = Path.Combine(_fixture.BoardPath, "web.txt");
            File.WriteAllText(web, "Città;Milano\nRoma;Lazio\n");
            var lines = new List<string>();
            using (var reader = BoardWebRequest.Create(new Uri(web).AbsoluteUri, "Sales", null).GetResponseStreamReader())
            {
                while (!reader.EndOfStream)
                    lines.Add(reader.ReadLine());
            }
            // WriteAllText wrote UTF-8, and "Città" comes back intact. The trailing "\n" does not
            // add an empty third line.
            Assert.Equal(new[] { "Città;Milano", "Roma;Lazio" }, lines);

            var latin = Path.Combine(_fixture.BoardPath, "latin.txt");
            File.WriteAllText(latin, "Niño;Bogotá\n", Encoding.GetEncoding("iso-8859-1"));
            // The encoding name passed in decides how the bytes are decoded: ISO-8859-1 here, to
            // match how the file was written.
            using (var reader = new BoardConnectorStreamReader(latin, "iso-8859-1"))
                Assert.Equal("Niño;Bogotá", reader.ReadLine());
        }
    }
}
