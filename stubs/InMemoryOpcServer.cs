// Stand-in for an OPC server (a device or data collector on the plant network), which cannot be
// had here. It keeps data items and their values in memory, keyed by their item id
// ("Path.Name"), and browses the branches the item paths give.
using System.Collections.Generic;
using System.Linq;
using Mitevik.Opc;

namespace Mitevik.Stubs
{
    public class InMemoryOpcServer : IOpcServer
    {
        private readonly Dictionary<string, OpcItem> items = new Dictionary<string, OpcItem>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public InMemoryOpcServer(string host, string server)
        {
            Host = host;
            Server = server;
        }

        public string ConnectionName
        {
            get { return Host + "/" + Server; }
        }

        public string Host { get; private set; }

        public string Server { get; private set; }

        public void AddItem(string path, string name, DataTypeFilter dataType, object value)
        {
            OpcItem item = new OpcItem { Host = Host, Server = Server, Path = path, Name = name, IsDataItem = true, DataType = dataType };
            items[item.ItemId] = item;
            values[item.ItemId] = value;
        }

        public IEnumerable<OpcItem> GetTypeFilteredRootItems(IList<DataTypeFilter> dataTypes)
        {
            return ItemsBelow(string.Empty, dataTypes);
        }

        public IEnumerable<OpcItem> GetChildItems(OpcItem parent, IList<DataTypeFilter> dataTypes)
        {
            return ItemsBelow(parent.ItemId, dataTypes);
        }

        public object ReadValue(OpcItem item)
        {
            object value;
            return values.TryGetValue(item.ItemId, out value) ? value : null;
        }

        public bool WriteValue(OpcItem item, object value)
        {
            if (!items.ContainsKey(item.ItemId))
                return false;
            values[item.ItemId] = value;
            return true;
        }

        /// <summary>
        /// The data items directly in the branch, after the branches directly below it.
        /// </summary>
        private IEnumerable<OpcItem> ItemsBelow(string path, IList<DataTypeFilter> dataTypes)
        {
            string prefix = path.Length == 0 ? string.Empty : path + ".";
            List<OpcItem> result = items.Values
                .Where(i => (i.Path ?? string.Empty).Length > path.Length && (i.Path + ".").StartsWith(prefix))
                .Select(i => i.Path.Substring(prefix.Length).Split('.')[0])
                .Distinct()
                .Select(name => new OpcItem { Host = Host, Server = Server, Path = path, Name = name, IsDataItem = false })
                .ToList();
            result.AddRange(items.Values.Where(i => (i.Path ?? string.Empty) == path));
            return result.Where(i => i.MatchesDataTypes(dataTypes)).Select(Copy).ToList();
        }

        private static OpcItem Copy(OpcItem item)
        {
            return new OpcItem { Host = item.Host, Server = item.Server, Path = item.Path, Name = item.Name, IsDataItem = item.IsDataItem, DataType = item.DataType };
        }
    }
}
