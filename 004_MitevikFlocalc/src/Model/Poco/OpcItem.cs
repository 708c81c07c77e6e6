/*
 * Locates one OPC item by host, server, path and item name; all four may be null.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    public class OpcItem
    {
        public string Host { get; set; }
        public string Server { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }

        public OpcItem()
        {
        }
    }
}
