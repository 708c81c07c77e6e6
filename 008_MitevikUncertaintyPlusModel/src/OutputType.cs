namespace Mitevik.UncertaintyPlus.Model
{
    /// <summary>
    /// Kind of a reported value with its uncertainties: a plain block or module result, or one of
    /// the multiple-meter results.
    /// </summary>
    public enum OutputType
    {
        BuiltIn,
        MultipleMeter,
        MultipleMeterOutput,
        MultipleMeterUncertainty
    }
}
