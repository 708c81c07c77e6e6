/*
 * Lists temperature-difference units with the same names, labels and values as TemperatureUnits.
 */
namespace Mitevik.UnitConverter
{
	public enum TemperatureDifferenceUnits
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
