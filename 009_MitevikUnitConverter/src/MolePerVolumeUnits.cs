/*
 * Lists ten molar concentrations grouped by amount, mol, then kmol, then Mmol, over various
 * volumes; mol/dm³, mol/l and kmol/m³ are all the same size.
 */
namespace Mitevik.UnitConverter
{
    public enum MolePerVolumeUnits
    {
        [EnumDescription("mol/m³")]
        molperm3,
        [EnumDescription("mol/cm³")]
        molpercm3,
        [EnumDescription("mol/dm³")]
        molperdm3,
        [EnumDescription("mol/l")]
        molperl,
        [EnumDescription("kmol/m³")]
        kmolperm3,
        [EnumDescription("Kmol/cm³")]
        kmolpercm3,
        [EnumDescription("kmol/l")]
        kmolperl,
        [EnumDescription("Mmol/m³")]
        Mmolperm3,
        [EnumDescription("Mmol/cm³")]
        Mmolpercm3,
        [EnumDescription("Mmol/l")]
        Mmolperl,
    }
}
