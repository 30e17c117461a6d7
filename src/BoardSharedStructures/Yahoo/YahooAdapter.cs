using System.Windows.Threading;

namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// Adapter of Yahoo (YQL) sources; its jobs are in BoardAdapters.YahooAdapterExtension
    /// </summary>
    public class YahooAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Creates the adapter
        /// </summary>
        /// <param name="serializeService">Serialization service</param>
        /// <param name="dispatcher">Dispatcher of the calling thread, may be null</param>
        public YahooAdapter(ISerializeService serializeService, Dispatcher dispatcher) : base(serializeService, dispatcher)
        {
        }
    }
}
