/*
 * Kinds of detail that CalcDetail attributes attach to a calculation class, as on C408.
 */
namespace Mitevik.Pelrevo.Calculation.Impl.Misc
{
    public enum DetailType
    {
        Title,
        CRef,
        FRef,
        KRef,
        Revision,
        LastModified
    }
}
