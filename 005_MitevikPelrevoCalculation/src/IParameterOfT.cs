namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// A parameter holding a value of type T, switched on or off directly.
    /// </summary>
    public interface IParameter<T>
    {
        bool IsActive { get; set; }
    }
}
