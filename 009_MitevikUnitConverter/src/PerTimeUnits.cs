/*
 * Lists reciprocal time units with values 0 to 6. Hertz, value 4, is the only label without a
 * leading "/".
 */
namespace Mitevik.UnitConverter
{
	public enum PerTimeUnits
	{
		[EnumDescription( "/s" ) ]
		Sec,
		[EnumDescription( "/ms" ) ]
		MilliSec,
		[EnumDescription( "/µs" ) ]
		MicroSec,
		[EnumDescription( "/hr" ) ]
		Hour,
		[EnumDescription( "Hz" ) ]
		Hertz,
		[EnumDescription( @"/d" ) ]
		Day,
		[EnumDescription( "/min" ) ]
		Minute
	}
}
