namespace Mitevik.Flocalc.Model.Poco
{
    /// <summary>
    /// Saved output, with the same fields as an intermediate.
    /// </summary>
    public class Output : OutputParameter
    {
        public Output() : base() { }
    }
}
