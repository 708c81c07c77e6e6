/*
 * Lists ppm-per-pressure units labelled like "ppm/bar", with values from 0 (Pascal) to 3
 * (MilliBar).
 */
namespace Mitevik.UnitConverter
{
	public enum PPMPerPressureUnits
	{
		[EnumDescription( "ppm/Pa" ) ]
		Pascal,
		[EnumDescription( "ppm/atm" ) ]
		Atmos,
		[EnumDescription( "ppm/bar" ) ]
		Bar,
		[EnumDescription( "ppm/mbar" ) ]
		MilliBar
	}
}
