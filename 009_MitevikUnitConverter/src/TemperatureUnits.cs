/*
 * Lists the temperature scales Kelvin, Celcius, Fahrenheit and Rankine, with values 0 to 3.
 */
namespace Mitevik.UnitConverter
{
	public enum TemperatureUnits
	{
		[EnumDescription( "K" ) ]
		Kelvin,
		[EnumDescription( "°C" ) ]
		Celcius,
		[EnumDescription( "°F" ) ]
		Fahrenheit,
		[EnumDescription( "R" ) ]
		Rankine
	}
}
