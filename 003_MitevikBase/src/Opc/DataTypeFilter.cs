namespace Mitevik.Opc
{
    /// <summary>
    /// The kinds of OPC data item a picker can be limited to; None limits nothing.
    /// </summary>
    public enum DataTypeFilter
    {
        None,
        Numeric,
        Boolean,
        String,
        DateTime
    }
}
