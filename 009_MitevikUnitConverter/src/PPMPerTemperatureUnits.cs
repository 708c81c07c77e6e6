namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Each label is prefixed with ppm/, so the member name alone shows only the temperature part.
	/// </summary>
	public enum PPMPerTemperatureUnits
	{
		[EnumDescription( "ppm/K" ) ]
		Kelvin,
		[EnumDescription( "ppm/°C" ) ]
		Celcius,
		[EnumDescription( "ppm/°F" ) ]
		Fahrenheit,
		[EnumDescription( "ppm/R" ) ]
		Rankine
	}
}
