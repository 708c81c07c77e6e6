/*
 * Reads, writes, Host and Server go straight to the wrapped server, but browsing is reshaped. Both
 * browse calls fetch unfiltered items and pass them through Filter, which applies the item list
 * first and the caller's data-type filter second. With a null or empty item list, every item
 * reaches the data-type filter.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mitevik.Opc
{
    /// <summary>
    /// A server as the host offers it: under the name it was added with, and, when an item list is
    /// given, only the listed data items (typed as the list says) and the branches that lead to
    /// them.
    /// </summary>
    public class OpcServerWrapper : IOpcServer
    {
        private readonly IOpcServer server;

        public OpcServerWrapper(string name, IOpcServer server, IList<OpcItemDescription> itemList)
        {
            ConnectionName = name;
            this.server = server;
            ItemList = itemList ?? new List<OpcItemDescription>();
        }

        public string ConnectionName { get; private set; }

        public string Host
        {
            get { return server.Host; }
        }

        public string Server
        {
            get { return server.Server; }
        }

        public IList<OpcItemDescription> ItemList { get; private set; }

        public IEnumerable<OpcItem> GetTypeFilteredRootItems(IList<DataTypeFilter> dataTypes)
        {
            // The inner server is asked with no filter because data items only get their listed
            // type inside Filter, so the caller's types can only be checked after that.
            return Filter(server.GetTypeFilteredRootItems(null), dataTypes);
        }

        public IEnumerable<OpcItem> GetChildItems(OpcItem parent, IList<DataTypeFilter> dataTypes)
        {
            return Filter(server.GetChildItems(parent, null), dataTypes);
        }

        public object ReadValue(OpcItem item)
        {
            return server.ReadValue(item);
        }

        public bool WriteValue(OpcItem item, object value)
        {
            return server.WriteValue(item, value);
        }

        private List<OpcItem> Filter(IEnumerable<OpcItem> items, IList<DataTypeFilter> dataTypes)
        {
            List<OpcItem> result = new List<OpcItem>();
            foreach (OpcItem item in items ?? Enumerable.Empty<OpcItem>())
            {
                if (ItemList.Count > 0)
                {
                    if (item.IsDataItem)
                    {
                        // Matches by full item id. For example, a description with Path
                        // Plant.Line1 and Name Temp matches only the data item whose id is
                        // Plant.Line1.Temp. That item's DataType is then overwritten in place with
                        // the listed type.
                        OpcItemDescription description = ItemList.FirstOrDefault(d => d.ItemId == item.ItemId);
                        if (description == null)
                            continue;
                        item.DataType = description.DataType;
                    }
                    else if (!ItemList.Any(d => d.Path == item.ItemId || (d.Path != null && d.Path.StartsWith(item.ItemId + "."))))
                    {
                        // A branch is kept when some listed path equals its id or lies below it.
                        // Branch Plant passes for path Plant.Line1, while branch Plan does not,
                        // because of the added dot.
                        continue;
                    }
                }

                if (item.MatchesDataTypes(dataTypes))
                    result.Add(item);
            }
            return result;
        }
    }
}
