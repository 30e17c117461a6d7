using System.Windows.Threading;

namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// Adapter of Salesforce sources; its jobs are in BoardAdapters.SalesforceAdapterExtension
    /// </summary>
    public class SalesforceAdapter : BoardConnectorAdapter
    {
        /// <summary>
        /// Creates the adapter
        /// </summary>
        /// <param name="serializeService">Serialization service</param>
        /// <param name="dispatcher">Dispatcher of the calling thread, may be null</param>
        public SalesforceAdapter(ISerializeService serializeService, Dispatcher dispatcher) : base(serializeService, dispatcher)
        {
        }
    }
}
