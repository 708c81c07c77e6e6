/*
 * Lists standard-volume flow units labelled with an S prefix, such as "Sm³/hr". The first 22
 * members match NormalVolumePerTimeUnits name for name and in order, so a shared name has the same
 * int value in both enums. The four members from ft3permin (22) to kft3permin (25) exist only
 * here.
 */
namespace Mitevik.UnitConverter
{
	public enum StandardVolumePerTimeUnits
	{
		[EnumDescription( "Sm³/s" ) ]
		m3pers,
		[EnumDescription( @"Sm³/hr" ) ]
		m3perhr,
		[EnumDescription( @"Sft³/hr" ) ]
		ft3perhr,
		[EnumDescription( @"kSm³/hr" ) ]
		km3perhr,
		[EnumDescription( @"kSm³/s" ) ]
		km3pers,
		[EnumDescription( @"Sm³/d" ) ]
		m3perd,
		[EnumDescription( @"kSm³/d" ) ]
		km3perd,
		[EnumDescription( @"Sft³/d" ) ]
		ft3perd,
		[EnumDescription( @"kSft³/d" ) ]
		kft3perd,
		[EnumDescription( @"MSft³/d" ) ]
		Mft3perd,
		[EnumDescription( @"kSft³/hr" ) ]
		kft3perhr,
		[EnumDescription( @"MSft³/hr" ) ]
		Mft3perhr,
		[EnumDescription( @"MSm³/hr" ) ]
		Mm3perhr,
		[EnumDescription( @"MSm³/d" ) ]
		Mm3perd,
		[EnumDescription( @"Sbbl/d" ) ]
		barrelperd,
		[EnumDescription( @"Sbbl/s" ) ]
		barrelpers,
		[EnumDescription( @"Sbbl/min" ) ]
		barrelperm,
		[EnumDescription( @"Sbbl/hr" ) ]
		barrelperhr,
		[EnumDescription( @"SCf/hr" ) ]
		cfperhr,
		[EnumDescription( @"SCf/d" ) ]
		cfperd,
		[EnumDescription( @"MMSft³/hr" ) ]
		MMft3hr,
		[EnumDescription( @"MMSft³/d" ) ]
		MMft3day,
		/// <summary>
		/// These members follow the shared block, so adding them left the values 0 to 21 unchanged;
		/// new members added at the end keep every existing value.
		/// </summary>
		[EnumDescription("Sft³/min")]
		ft3permin,
		[EnumDescription("Sl/min")]
		lpermin,
		[EnumDescription("Sl/s")]
		lpers,
		[EnumDescription("kSft³/min")]
		kft3permin
	}
}
