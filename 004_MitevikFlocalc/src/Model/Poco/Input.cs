namespace Mitevik.Flocalc.Model.Poco
{
    using System.Xml.Serialization;

    /// <summary>
    /// Adds the OPC item to read and an untyped Source.
    /// </summary>
    [XmlInclude(typeof(OpcItem))]
    public class Input : Parameter
    {
        public OpcItem OpcInput { get; set; }
        public object Source { get; set; }

        public Input() : base() { }
    }
}
