/*
 * Lists time units from s (0) down to ns (3), then the larger min, hour, day and year (4 to 7),
 * each labelled with its symbol.
 */
namespace Mitevik.UnitConverter
{
	public enum TimeUnits
	{
		[EnumDescription( "s" ) ]
		s,
		[EnumDescription( "ms" ) ]
		ms,
		[EnumDescription( "µs" ) ]
		us,
		[EnumDescription( "ns" ) ]
		ns,
		[EnumDescription( "min" ) ]
		min,
		[EnumDescription( "hr" ) ]
		hour,
		[EnumDescription( "d" ) ]
		day,
		[EnumDescription( "yr" ) ]
		year
	}
}
