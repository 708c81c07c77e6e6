using System.Collections.Generic;

namespace Mitevik.Opc
{
    /// <summary>
    /// A branch or data item of an OPC server, addressed by host, server, the path of its branch
    /// and its name.
    /// </summary>
    public class OpcItem
    {
        public string Host { get; set; }
        public string Server { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public bool IsDataItem { get; set; }
        public DataTypeFilter DataType { get; set; }

        /// <summary>
        /// The item id on the server: the branch path and the name joined by a dot.
        /// </summary>
        public string ItemId
        {
            get { return string.IsNullOrEmpty(Path) ? Name : Path + "." + Name; }
        }

        /// <summary>
        /// Branches always pass, so the items below them can still be reached; a data item passes
        /// when no filter is given, the filter holds None, or it holds the item's type.
        /// </summary>
        public bool MatchesDataTypes(IList<DataTypeFilter> dataTypes)
        {
            return !IsDataItem || dataTypes == null || dataTypes.Count == 0 || dataTypes.Contains(DataTypeFilter.None) || dataTypes.Contains(DataType);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
