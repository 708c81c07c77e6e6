namespace Mitevik.Base
{
    /// <summary>
    /// The topics of the local help, each opened at its own anchor of the help index.
    /// </summary>
    public enum HelpFileContents
    {
        FM2PAdministration,
        Flocalc,
        FlocalcCalculations,
        KLink,
        KLog,
        KTrac,
        Kims,
        KimsCalculations,
        UnitConverter,
        UnitTypes,
        Floxl,
        ULive,
        KDoc,
        UPlus
    }
}
