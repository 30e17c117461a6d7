using System.Windows.Threading;

namespace BoardSharedStructures.REST
{
    /// <summary>
    /// Adapter of REST sources; its jobs are in BoardAdapters.RESTAdapterExtension
    /// </summary>
    public class RESTAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Creates the adapter
        /// </summary>
        /// <param name="serializeService">Serialization service</param>
        /// <param name="dispatcher">Dispatcher of the calling thread, may be null</param>
        public RESTAdapter(ISerializeService serializeService, Dispatcher dispatcher) : base(serializeService, dispatcher)
        {
        }
    }
}
