/*
 * Lists temperature-rate units: three °C forms at values 0 to 2, then the matching °F forms at 3
 * to 5.
 */
namespace Mitevik.UnitConverter
{
	public enum TemperaturePerTimeUnits
	{
		[EnumDescription( "°C/s" ) ]
		DegCpers,
		[EnumDescription( "°C/m" ) ]
		DegCperm,
		[EnumDescription( "°C/hr" ) ]
		DegCperhr,
		[EnumDescription( @"°F/s" ) ]
		DegFpers,
		[EnumDescription( @"°F/m" ) ]
		DegFperm,
		[EnumDescription( @"°F/hr" ) ]
		DegFperhr
	}
}
