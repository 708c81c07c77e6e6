/*
 * Shared by inputs and output parameters: id, name, numeric value and units.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    public class Parameter
    {
        public Parameter()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public double Value { get; set; }
        public string Units { get; set; }
    }
}
