/*
 * A named, ordered list of options whose values may be of any type, since Value is object.
 * AddOption builds an option, appends it and returns it; the two-argument form leaves Name null,
 * and repeated ids are not rejected.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    using System.Collections.Generic;

    public class OptionGroup
    {
        public OptionGroup()
        {
            Options = new List<Option>();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public List<Option> Options { get; set; }

        public Option AddOption(string id, object value)
        {
            Option option = new Option
            {
                Id = id,
                Value = value
            };
            Options.Add(option);
            return option;
        }

        public Option AddOption(string id, string name, object value)
        {
            Option option = new Option
            {
                Id = id,
                Name = name,
                Value = value
            };
            Options.Add(option);
            return option;
        }
    }
}
