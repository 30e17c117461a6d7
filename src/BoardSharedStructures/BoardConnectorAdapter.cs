using System.Windows.Threading;

namespace BoardSharedStructures
{
    /// <summary>
    /// Base class of every adapter; its jobs are the extension methods of BoardAdapters.BoardConnectorAdapterExtension
    /// </summary>
    public abstract class BoardConnectorAdapter
    {
        /// <summary>
        /// Creates the adapter with its serialization service and dispatcher
        /// </summary>
        /// <param name="serializeService">Serialization service</param>
        /// <param name="dispatcher">Dispatcher of the calling thread, may be null</param>
        protected BoardConnectorAdapter(ISerializeService serializeService, Dispatcher dispatcher)
        {
            SerializeService = serializeService;
            Dispatcher = dispatcher;
        }

        /// <summary>
        /// Serialization service
        /// </summary>
        public ISerializeService SerializeService { get; }

        /// <summary>
        /// Dispatcher of the calling thread
        /// </summary>
        public Dispatcher Dispatcher { get; }
    }
}
