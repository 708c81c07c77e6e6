/*
 * Three enums share one numbering. The internal Gas enum holds each gas's formula (Description),
 * optional display name (Name) and molecular weight in g/mol as attributes. FlareGas and
 * PollutantGas copy Gas's integer values member by member, so same-named members across all three
 * share a number. GasHelper, however, finds attributes by member name, so names in the public
 * enums must match Gas names exactly.
 */
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    /// <summary>
    /// Twelve members come from FlareGas and fifteen straight from Gas. Hydrogen, Butene, Butadiene
    /// and Propadiene are left out, so no member has value 0.
    /// </summary>
    public enum PollutantGas
    {
        /// <summary>
        /// The value passes through FlareGas to Gas, so Methane here equals (int)Gas.Methane, which
        /// is 1.
        /// </summary>
        Methane = (int)FlareGas.Methane,
        Ethane = (int)FlareGas.Ethane,
        Ethylene = (int)FlareGas.Ethylene,
        Propane = (int)FlareGas.Propane,
        Propylene = (int)FlareGas.Propylene,
        nButane = (int)FlareGas.nButane,
        isoButane = (int)FlareGas.isoButane,
        nPentane = (int)FlareGas.nPentane,
        isoPentane = (int)FlareGas.isoPentane,
        Acetylene = (int)FlareGas.Acetylene,
        CarbonMonoxide = (int)FlareGas.CarbonMonoxide,
        HydrogenSulphide = (int)FlareGas.HydrogenSulphide,
        /// <summary>
        /// Gases outside FlareGas take their values directly from Gas.
        /// </summary>
        SulfurDioxide = (int)Gas.SulfurDioxide,
        NitrogenDioxide = (int)Gas.NitrogenDioxide,
        Formaldehyde = (int)Gas.Formaldehyde,
        HydrogenChloride = (int)Gas.HydrogenChloride,
        NitricOxide = (int)Gas.NitricOxide,
        Benzene = (int)Gas.Benzene,
        Toluene = (int)Gas.Toluene,
        Hexane = (int)Gas.Hexane,
        nHexane = (int)Gas.nHexane,
        NeoPentane = (int)Gas.NeoPentane,
        But1ene = (int)Gas.But1ene,
        Ammonia = (int)Gas.Ammonia,
        Xylene = (int)Gas.Xylene,
        Acrolein = (int)Gas.Acrolein,
        HydrogenCyanide = (int)Gas.HydrogenCyanide
    }

    /// <summary>
    /// Sixteen members, each equal in value to the same-named Gas member. Hydrogen is 0, so it is
    /// the default for an unset field.
    /// </summary>
    public enum FlareGas
    {
        Hydrogen = (int)Gas.Hydrogen,
        Methane = (int)Gas.Methane,
        Ethane = (int)Gas.Ethane,
        Ethylene = (int)Gas.Ethylene,
        Propane = (int)Gas.Propane,
        Propylene = (int)Gas.Propylene,
        nButane = (int)Gas.nButane,
        isoButane = (int)Gas.isoButane,
        Butene = (int)Gas.Butene,
        Butadiene = (int)Gas.Butadiene,
        nPentane = (int)Gas.nPentane,
        isoPentane = (int)Gas.isoPentane,
        Acetylene = (int)Gas.Acetylene,
        CarbonMonoxide = (int)Gas.CarbonMonoxide,
        Propadiene = (int)Gas.Propadiene,
        HydrogenSulphide = (int)Gas.HydrogenSulphide,
    }

    /// <summary>
    /// Values run from 0 (Hydrogen) to 30 (HydrogenCyanide) in declaration order. Reordering or
    /// inserting members shifts the values both public enums copy.
    /// </summary>
    internal enum Gas
    {
        /// <summary>
        /// The Description text is what GetFormula returns. The molecular weight is in g/mol, which
        /// GasHelper converts from gPerMole.
        /// </summary>
        [Description("H₂")]
        [MolecularWeight(2.02)]
        Hydrogen,

        [Description("CH₄")]
        [MolecularWeight(16.04)]
        Methane,

        [Description("C₂H₆")]
        [MolecularWeight(30.07)]
        Ethane,

        [Description("C₂H₄")]
        [MolecularWeight(28.05)]
        Ethylene,

        [Description("C₃H₈")]
        [MolecularWeight(44.09)]
        Propane,

        [Description("C₃H₆")]
        [MolecularWeight(42.08)]
        Propylene,

        /// <summary>
        /// Where a Name is set, GetName returns it; otherwise GetName returns the member name, such
        /// as "Methane".
        /// </summary>
        [Name("n-Butane")]
        [Description("C₄H₁₀")]
        [MolecularWeight(58.12)]
        nButane,

        /// <summary>
        /// nButane and isoButane share a formula and weight but remain distinct members, with
        /// values 6 and 7.
        /// </summary>
        [Name("iso-Butane")]
        [Description("C₄H₁₀")]
        [MolecularWeight(58.12)]
        isoButane,

        [Name("Butene (general)")]
        [Description("C₄H₈")]
        [MolecularWeight(56.11)]
        Butene,

        [Name("1,3-Butadiene")]
        [Description("C₄H₆")]
        [MolecularWeight(54.09)]
        Butadiene,

        [Name("n-Pentane")]
        [Description("C₅H₁₂")]
        [MolecularWeight(72.15)]
        nPentane,

        [Name("iso-Pentane")]
        [Description("C₅H₁₂")]
        [MolecularWeight(72.15)]
        isoPentane,

        [Description("C₂H₂")]
        [MolecularWeight(26.04)]
        Acetylene,

        [Name("Carbon monoxide")]
        [Description("CO")]
        [MolecularWeight(28.01)]
        CarbonMonoxide,

        [Description("C₃H₄")]
        [MolecularWeight(40.08)]
        Propadiene,

        [Name("Hydrogen sulphide")]
        [Description("H₂S")]
        [MolecularWeight(34.08)]
        HydrogenSulphide,

        [Name("Sulfur dioxide")]
        [Description("SO₂")]
        [MolecularWeight(64.064)]
        SulfurDioxide,

        [Name("Nitrogen dioxide")]
        [Description("NO₂")]
        [MolecularWeight(46.0055)]
        NitrogenDioxide,

        [Description("CH₂O")]
        [MolecularWeight(30.02598)]
        Formaldehyde,

        [Name("Hydrogen chloride")]
        [Description("HCl")]
        [MolecularWeight(36.46)]
        HydrogenChloride,

        [Name("Nitric oxide")]
        [Description("NO")]
        [MolecularWeight(30.01)]
        NitricOxide,

        [Description("C₆H₆")]
        [MolecularWeight(78.11)]
        Benzene,

        [Description("C₇H₈")]
        [MolecularWeight(92.14)]
        Toluene,

        /// <summary>
        /// Hexane and nHexane carry identical formula and weight yet stay separate members, with
        /// values 23 and 24.
        /// </summary>
        [Description("C₆H₁₄")]
        [MolecularWeight(86.18)]
        Hexane,

        [Description("C₆H₁₄")]
        [MolecularWeight(86.18)]
        nHexane,

        [Name("neo-Pentane")]
        [Description("C₅H₁₂")]
        [MolecularWeight(72.15)]
        NeoPentane,

        [Name("1-Butene")]
        [Description("C₄H₈")]
        [MolecularWeight(56.11)]
        But1ene,

        [Description("NH₃")]
        [MolecularWeight(17.03)]
        Ammonia,

        [Description("C₈H₁₀")]
        [MolecularWeight(106.17)]
        Xylene,

        [Description("C₃H₄O")]
        [MolecularWeight(56.06)]
        Acrolein,

        [Description("HCN")]
        [MolecularWeight(27.03)]
        HydrogenCyanide,
    }
}
