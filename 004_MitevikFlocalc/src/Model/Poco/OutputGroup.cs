/*
 * Holds a saved output group: an id, a name and its outputs. AddOutput builds an Output from the
 * four values, appends it and returns it so callers can set further fields; duplicate ids are not
 * checked.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    using System.Collections.Generic;

    /// <summary>
    /// Saved output group. The constructor creates an empty Outputs list.
    /// </summary>
    public class OutputGroup
    {
        public OutputGroup()
        {
            Outputs = new List<Output>();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public List<Output> Outputs { get; set; }

        public Output AddOutput(string id, string name, double value, string units)
        {
            Output output = new Output
            {
                Id = id,
                Name = name,
                Value = value,
                Units = units
            };
            Outputs.Add(output);
            return output;
        }
    }
}
