using System.Collections.Generic;

namespace Mitevik.Opc
{
    /// <summary>
    /// A connected OPC server: browsing by data type, and reading and writing data items.
    /// </summary>
    public interface IOpcServer
    {
        string ConnectionName { get; }
        string Host { get; }
        string Server { get; }

        /// <summary>
        /// A null or empty list of data types, or one holding None, filters nothing.
        /// </summary>
        IEnumerable<OpcItem> GetTypeFilteredRootItems(IList<DataTypeFilter> dataTypes);
        IEnumerable<OpcItem> GetChildItems(OpcItem parent, IList<DataTypeFilter> dataTypes);

        /// <summary>
        /// Returns the item's current value, or null when it cannot be read.
        /// </summary>
        object ReadValue(OpcItem item);

        /// <summary>
        /// Returns whether the value was written.
        /// </summary>
        bool WriteValue(OpcItem item, object value);
    }
}
