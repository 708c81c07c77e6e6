/*
 * Lists standard-volume units with an S prefix in each label. It matches NormalVolumeUnits except
 * for mm3 at value 2, which moves every later member up by one, so Km3 is 3 here but 2 there.
 */
namespace Mitevik.UnitConverter
{
	public enum StandardVolumeUnits
	{
		[EnumDescription( "Sm³" ) ]
		m3,
		[EnumDescription( @"Scm³" ) ]
		cm3,
		[EnumDescription( @"Smm³" ) ]
		mm3,
		[EnumDescription( @"kSm³" ) ]
		Km3,
		[EnumDescription( @"MSm³" ) ]
		Mm3,
		[EnumDescription( "Sl" ) ]
		l,
		[EnumDescription( @"Sin³" ) ]
		in3,
		[EnumDescription( @"Sft³" ) ]
		ft3,
		[EnumDescription( @"kSft³" ) ]
		Kft3,
		[EnumDescription( @"MSft³" ) ]
		Mft3,
		[EnumDescription( @"MMSft³" ) ]
		MMft3,
		[EnumDescription( "Sbbl" ) ]
		bbl,
		[EnumDescription( @"Sgal" ) ]
		gal,
		[EnumDescription( @"SUSgal" ) ]
		galUS,
	}
}
