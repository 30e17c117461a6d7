/*
 * Picks an adapter from the query's runtime type and returns a new one on every call, each built
 * with its own DefaultSerializeService and null as its second constructor argument. The type
 * checks run in a fixed order, and the first one that matches decides the adapter.
 */
using BoardSharedStructures;
using BoardSharedStructures.Odata;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.REST;
using BoardSharedStructures.Yahoo;
using BoardSharedStructures.GoogleBigQuery;
using BoardUtilities.Globalization;

namespace BoardAdapters
{
    /// <summary>
    /// Class for creating the main board adapter objects in function of the BoardConnectorQuery received
    /// </summary>
    public static class AdaptersFactoryForServer
    {
        /// <summary>
        /// Build and returns the correct Adapter object based on query
        /// </summary>
        /// <param name="query">Query to read from</param>
        /// <returns>Correct adapter depending on query given</returns>
        public static BoardConnectorAdapter GetAdapter(BoardConnectorQuery query)
        {
            // The `is` test also matches subclasses, so a query type derived from ODataQuery also
            // gets the OData adapter.
            if (query is ODataQuery)
                return GenerateODataAdapter();

            if (query is SalesforceQuery)
                return GenerateSalesforceAdapter();

            if (query is RESTQuery)
                return GenerateRESTAdapter();

            if (query is YahooQuery)
                return GenerateYahooAdapter();

            if (query is GoogleBigQueryQuery)
                return GenerateGoogleBigQueryAdapter();


            // A null query fails every `is` test and ends up here, just like any query type not
            // listed above.
            throw new AdapterNotFoundException(Localize.Me("Adapter not implemented"));
        }

        private static ODataAdapter GenerateODataAdapter()
        {
            // Nothing is cached or shared, so two calls with the same query return two separate
            // adapters.
            return new ODataAdapter(new DefaultSerializeService(), null);
        }

        private static SalesforceAdapter GenerateSalesforceAdapter()
        {
            return new SalesforceAdapter(new DefaultSerializeService(), null);
        }

        private static RESTAdapter GenerateRESTAdapter()
        {
            return new RESTAdapter(new DefaultSerializeService(), null);
        }

        private static YahooAdapter GenerateYahooAdapter()
        {
            return new YahooAdapter(new DefaultSerializeService(), null);
        }

        private static GoogleBigQueryAdapter GenerateGoogleBigQueryAdapter()
        {
            return new GoogleBigQueryAdapter(new DefaultSerializeService(), null);
        }
    }
}
