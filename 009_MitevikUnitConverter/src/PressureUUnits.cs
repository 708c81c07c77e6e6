/*
 * Lists pressure units with no gauge forms, from Pa (0) to kgfpercm2 (11). Shared names differ in
 * value from PressureUnits: kPa is 1 here but 2 there.
 */
namespace Mitevik.UnitConverter
{
	public enum PressureUUnits
	{
		[EnumDescription("Pa")]
		Pa,
		[EnumDescription("kPa")]
		kPa,
		[EnumDescription("MPa")]
		MPa,
		[EnumDescription("GPa")]
		GPa,
		[EnumDescription("psi")]
		psia,
		[EnumDescription("bar")]
		bar,
		[EnumDescription("mbar")]
		mbar,
		[EnumDescription("inH2O")]
		inH2O,
		[EnumDescription("inH2O @ 60°F")]
		inH2O_60,
		[EnumDescription("inH2O @ 68°F")]
		inH2O_68,
		[EnumDescription("mmH2O")]
		mmH2O,
		[EnumDescription("kgf/cm²")]
		kgfpercm2
	}
}
