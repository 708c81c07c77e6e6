/*
 * A named, ordered list of inputs. Each AddInput call creates an input from the given id, value
 * and units, plus the name in the four-argument form, appends it and returns it. Ids are not
 * checked for duplicates, and the list starts empty so AddInput works on a new group.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    using System.Collections.Generic;

    public class InputGroup
    {
        public InputGroup()
        {
            Inputs = new List<Input>();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public List<Input> Inputs { get; set; }

        public Input AddInput(string id, double value, string units)
        {
            Input input = new Input
            {
                Id = id,
                Value = value,
                Units = units
            };
            Inputs.Add(input);
            return input;
        }

        public Input AddInput(string id, string name, double value, string units)
        {
            Input input = new Input
            {
                Id = id,
                Name = name,
                Value = value,
                Units = units
            };
            Inputs.Add(input);
            return input;
        }
    }
}
