/*
 * One option: an id, an optional name and an untyped value.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    public class Option
    {
        public Option()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
