/*
 * Lists normal-volume flow-rate units. Each member's EnumDescription label, such as "Nm³/hr",
 * carries the display symbol that the member name only abbreviates. Members take implicit int
 * values from 0 in declaration order, so m3pers is 0 and m3perhr is 1.
 */
namespace Mitevik.UnitConverter
{
	public enum NormalVolumePerTimeUnits
	{
		[EnumDescription( "Nm³/s" ) ]
		m3pers,
		[EnumDescription( @"Nm³/hr" ) ]
		m3perhr,
		[EnumDescription( @"Nft³/hr" ) ]
		ft3perhr,
		[EnumDescription( @"kNm³/hr" ) ]
		km3perhr,
		[EnumDescription( @"kNm³/s" ) ]
		km3pers,
		[EnumDescription( @"Nm³/d" ) ]
		m3perd,
		[EnumDescription( @"kNm³/d" ) ]
		km3perd,
		[EnumDescription( @"Nft³/d" ) ]
		ft3perd,
		[EnumDescription( @"kNft³/d" ) ]
		kft3perd,
		[EnumDescription( @"MNft³/d" ) ]
		Mft3perd,
		[EnumDescription( @"kNft³/hr" ) ]
		kft3perhr,
		[EnumDescription( @"MNft³/hr" ) ]
		Mft3perhr,
		[EnumDescription( @"MNm³/hr" ) ]
		Mm3perhr,
		[EnumDescription( @"MNm³/d" ) ]
		Mm3perd,
		[EnumDescription( @"Nbbl/d" ) ]
		barrelperd,
		[EnumDescription( @"Nbbl/s" ) ]
		barrelpers,
		[EnumDescription( @"Nbbl/min" ) ]
		barrelperm,
		[EnumDescription( @"Nbbl/hr" ) ]
		barrelperhr,
		[EnumDescription( @"Ncf/hr" ) ]
		cfperhr,
		[EnumDescription( @"Ncf/d" ) ]
		cfperd,
		[EnumDescription( @"MMNft³/hr" ) ]
		MMft3hr,
		/// <summary>
		/// MMft3day is the last member, with value 21. Inserting a member anywhere earlier shifts
		/// the value of every member after it.
		/// </summary>
		[EnumDescription( @"MMNft³/d" ) ]
		MMft3day
	}
}
