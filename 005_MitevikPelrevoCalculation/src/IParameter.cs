namespace Mitevik.Pelrevo.Calculation
{
    public interface IParameter
    {
        /// <summary>
        /// Identifier distinct from Name, which is the display label.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Basic name label for this Parameter.  For example, &quot;Flow&quot;.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Value that can be used for calculation
        /// </summary>
        double Value { get; }

        /// <summary>
        /// Valid range for the Value of the Parameter
        /// </summary>
        Range ValidRange { get; }
    }
}
