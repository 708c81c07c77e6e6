/*
 * Lists temperature-per-pressure units labelled like "K/bar". K and °C forms alternate for Pa,
 * mbar and bar (values 0 to 5), then K/kPa, K/MPa and °C/mmHg take 6 to 8.
 */
namespace Mitevik.UnitConverter
{
	public enum TemperaturePerPressureUnits
	{
		[EnumDescription( @"K/Pa" ) ]
		KperPa,
		[EnumDescription( @"°C/Pa" ) ]
		CperPa,
		[EnumDescription( @"K/mbar" ) ]
		KpermBar,
		[EnumDescription( @"°C/mbar" ) ]
		CpermBar,
		[EnumDescription( @"K/bar" ) ]
		KperBar,
		[EnumDescription( @"°C/bar" ) ]
		CperBar,
		[EnumDescription( @"K/kPa" ) ]
		KperkPa,
		[EnumDescription( @"K/MPa" ) ]
		KperMPa,
		[EnumDescription( @"°C/mmHg" ) ]
		CpermmHg
	}
}
