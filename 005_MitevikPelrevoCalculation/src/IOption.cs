namespace Mitevik.Pelrevo.Calculation
{
    public interface IOption
    {
        string Id { get; }
        string Name { get; }
        object Value { get; set; }

        /// <summary>
        /// True when the option is selected.
        /// </summary>
        bool BoolValue { get; }
    }
}
