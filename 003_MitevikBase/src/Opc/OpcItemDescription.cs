namespace Mitevik.Opc
{
    /// <summary>
    /// An item that the host offers from a server, with the data type it is offered as.
    /// </summary>
    public class OpcItemDescription
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DataTypeFilter DataType { get; set; }

        public string ItemId
        {
            get { return string.IsNullOrEmpty(Path) ? Name : Path + "." + Name; }
        }
    }
}
