/*
 * An output parameter used as an intermediate result; it adds no members.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    public class Intermediate : OutputParameter
    {
        public Intermediate() : base() { }
    }
}
