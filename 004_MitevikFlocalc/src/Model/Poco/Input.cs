/*
 * A parameter with an optional OPC item and a source of any type.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    public class Input : Parameter
    {
        public OpcItem OpcInput { get; set; }
        public object Source { get; set; }

        public Input() : base() { }
    }
}
