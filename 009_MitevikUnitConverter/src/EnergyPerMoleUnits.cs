/*
 * Lists a grid of J, kJ and MJ over mol, kmol and Mmol, grouped by amount unit: values 0 to 2 are
 * per mol, 3 to 5 per kmol and 6 to 8 per Mmol, so KJperKmol is 4.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerMoleUnits
    {
        [EnumDescription("J/mol")]
        Jpermol,
        [EnumDescription("kJ/mol")]
        KJpermol,
        [EnumDescription("MJ/mol")]
        MJpermol,
        [EnumDescription("J/kmol")]
        JperKmol,
        [EnumDescription("kJ/kmol")]
        KJperKmol,
        [EnumDescription("MJ/kmol")]
        MJperKmol,
        [EnumDescription("J/Mmol")]
        JperMmol,
        [EnumDescription("kJ/Mmol")]
        KJperMmol,
        [EnumDescription("MJ/Mmol")]
        MJperMmol
    }
}
