/*
 * Lists pressure-per-mass units, all per kilogram, labelled like "kPa/kg", from PaPerKg (0) to
 * BarPerKg (4).
 */
namespace Mitevik.UnitConverter
{
	public enum PressurePerMassUnits
	{
		[EnumDescription("Pa/kg")]
		PaPerKg,
		[EnumDescription("kPa/kg")]
		KPaPerKg,
		[EnumDescription("MPa/kg")]
		MPaPerKg,
		[EnumDescription("psi/kg")]
		PsiPerKg,
		[EnumDescription("bar/kg")]
		BarPerKg
	}
}
