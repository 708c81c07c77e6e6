/*
 * Lists reciprocal temperature units. The last two members, with values 4 and 5, are per-cent
 * forms labelled "%/K" and "%/°C".
 */
namespace Mitevik.UnitConverter
{
	public enum PerTemperatureUnits
	{
		[EnumDescription( "/K" ) ]
		Kelvin,
		[EnumDescription( "/°C" ) ]
		Celcius,
		[EnumDescription( "/°F" ) ]
		Fahrenheit,
		[EnumDescription( "/R" ) ]
		Rankine,
		[EnumDescription( "%/K" ) ]
		PerCentKelvin,
		[EnumDescription( "%/°C" ) ]
		PerCentCelcius
	}
}
