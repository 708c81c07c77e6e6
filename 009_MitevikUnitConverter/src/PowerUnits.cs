/*
 * Lists power units from W (0) to GW (3), each labelled with its symbol.
 */
namespace Mitevik.UnitConverter
{
	public enum PowerUnits
	{
		[EnumDescription( @"W" ) ]
		W,

		[EnumDescription( @"kW" ) ]
		KW,

		[EnumDescription( @"MW" ) ]
		MW,

		[EnumDescription( @"GW" ) ]
		GW
	}
}
