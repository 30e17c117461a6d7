using System.Windows.Threading;

namespace BoardSharedStructures.GoogleBigQuery
{
    /// <summary>
    /// Adapter of Google BigQuery sources; its jobs are in BoardAdapters.GoogleBigQueryAdapterExtension
    /// </summary>
    public class GoogleBigQueryAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Creates the adapter
        /// </summary>
        /// <param name="serializeService">Serialization service</param>
        /// <param name="dispatcher">Dispatcher of the calling thread, may be null</param>
        public GoogleBigQueryAdapter(ISerializeService serializeService, Dispatcher dispatcher) : base(serializeService, dispatcher)
        {
        }
    }
}
