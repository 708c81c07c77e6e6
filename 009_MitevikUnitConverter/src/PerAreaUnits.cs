/*
 * Lists reciprocal area units whose labels begin with "/", as in "/m²". Values run from sqMetre at
 * 0 to sqMile at 7.
 */
namespace Mitevik.UnitConverter
{
	public enum PerAreaUnits
	{
		[EnumDescription( "/m²" ) ]
		sqMetre,
		[EnumDescription( "/mm²" ) ]
		sqmm,
		[EnumDescription( "/cm²" ) ]
		sqcm,
		[EnumDescription( "/km²" ) ]
		sqKm,
		[EnumDescription( "/in²" ) ]
		sqInch,
		[EnumDescription( "/ft²" ) ]
		sqFeet,
		[EnumDescription( "/yd²" ) ]
		sqYard,
		[EnumDescription( "/mi²" ) ]
		sqMile
	}
}
