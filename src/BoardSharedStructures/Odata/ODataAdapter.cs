using System.Windows.Threading;

namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// Adapter of OData sources; its jobs are in BoardAdapters.ODataAdapterExtension
    /// </summary>
    public class ODataAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Creates the adapter
        /// </summary>
        /// <param name="serializeService">Serialization service</param>
        /// <param name="dispatcher">Dispatcher of the calling thread, may be null</param>
        public ODataAdapter(ISerializeService serializeService, Dispatcher dispatcher) : base(serializeService, dispatcher)
        {
        }
    }
}
