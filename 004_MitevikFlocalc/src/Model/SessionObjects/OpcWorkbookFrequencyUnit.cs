/*
 * Enumerates four time units, Seconds through Days, from shortest to longest.
 */
namespace Mitevik.Flocalc.Model.SessionObjects
{
    public enum OpcWorkbookFrequencyUnit
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }
}
