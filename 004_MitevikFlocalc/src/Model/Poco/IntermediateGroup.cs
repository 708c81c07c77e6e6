/*
 * A named, ordered list of intermediates, built the same way as the input groups. AddIntermediate
 * creates an intermediate from the given id, value and units, plus the name in the four-argument
 * form, appends it and returns it, so the caller can go on to set output settings such as decimal
 * places or OPC items. Duplicate ids are kept.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    using System.Collections.Generic;

    public class IntermediateGroup
    {
        public IntermediateGroup()
        {
            Intermediates = new List<Intermediate>();
        }

        public string Id { get; set; }
        public string Name { get; set; }

        public List<Intermediate> Intermediates { get; set; }

        public Intermediate AddIntermediate(string id, double value, string units)
        {
            Intermediate intermediate = new Intermediate
            {
                Id = id,
                Value = value,
                Units = units
            };
            Intermediates.Add(intermediate);
            return intermediate;
        }

        public Intermediate AddIntermediate(string id, string name, double value, string units)
        {
            Intermediate intermediate = new Intermediate
            {
                Id = id,
                Name = name,
                Value = value,
                Units = units
            };
            Intermediates.Add(intermediate);
            return intermediate;
        }
    }
}
