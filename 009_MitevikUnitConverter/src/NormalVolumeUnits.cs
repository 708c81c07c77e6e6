/*
 * Lists normal-volume units whose labels add an N prefix that the names leave out, as "Nm³" for
 * m3. The 13 members take values 0 to 12 in order.
 */
namespace Mitevik.UnitConverter
{
	public enum NormalVolumeUnits
	{
		[EnumDescription( "Nm³" ) ]
		m3,
		[EnumDescription( @"Ncm³" ) ]
		cm3,
		[EnumDescription( @"kNm³" ) ]
		Km3,
		[EnumDescription( @"MNm³" ) ]
		Mm3,
		[EnumDescription( "Nl" ) ]
		l,
		[EnumDescription( @"Nin³" ) ]
		in3,
		[EnumDescription( @"Nft³" ) ]
		ft3,
		[EnumDescription( @"kNft³" ) ]
		Kft3,
		[EnumDescription( @"MNft³" ) ]
		Mft3,
		[EnumDescription( @"MMNft³" ) ]
		MMft3,
		[EnumDescription( "Nbbl" ) ]
		bbl,
		[EnumDescription( @"NUKgal" ) ]
		gal,
		[EnumDescription( @"NUSgal" ) ]
		galUS,
	}
}
