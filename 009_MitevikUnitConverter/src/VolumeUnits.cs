/*
 * Lists volume units with plain labels. The order matches StandardVolumeUnits through galUS (0 to
 * 13), with lb added at 14.
 */
namespace Mitevik.UnitConverter
{
	public enum VolumeUnits
	{
		[EnumDescription( "m³" ) ]
		m3,
		[EnumDescription( @"cm³" ) ]
		cm3,
		[EnumDescription( @"mm³" ) ]
		mm3,
		/// <summary>
		/// Prefixed labels here use a dot, as "k.m³", "M.ft³" and "MM.ft³".
		/// </summary>
		[EnumDescription( @"k.m³" ) ]
		Km3,
		[EnumDescription( @"M.m³" ) ]
		Mm3,
		[EnumDescription( "l" ) ]
		l,
		[EnumDescription( @"in³" ) ]
		in3,
		[EnumDescription( @"ft³" ) ]
		ft3,
		[EnumDescription( @"k.ft³" ) ]
		Kft3,
		[EnumDescription( @"M.ft³" ) ]
		Mft3,
		[EnumDescription( @"MM.ft³" ) ]
		MMft3,
		[EnumDescription( "bbl" ) ]
		bbl,
		[EnumDescription( @"gal" ) ]
		gal,
		[EnumDescription( @"USgal" ) ]
		galUS,
		[EnumDescription( "lb" ) ]
		lb
	}
}
