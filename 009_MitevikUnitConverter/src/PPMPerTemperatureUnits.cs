namespace Mitevik.UnitConverter
{
	/// <summary>
	/// These labels have no ppm/ prefix and so match the temperature labels exactly; display alone
	/// cannot tell the two enums apart.
	/// </summary>
	public enum PPMPerTemperatureUnits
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
