/*
 * Lists flow-rate units with no normal or standard prefix. The first 22 members follow the order
 * of NormalVolumePerTimeUnits, though the kilo metre labels are written with a dot, as "k.m³/hr".
 * After them come ft3pers (22), lbsPerS (23), lpermin (24), lpers (25), ft3permin (26) and
 * kft3permin (27).
 */
namespace Mitevik.UnitConverter
{
	public enum VolumePerTimeUnits
	{
		[EnumDescription("m³/s")]
		m3pers,
		[EnumDescription("m³/hr")]
		m3perhr,
		[EnumDescription("ft³/hr")]
		ft3perhr,
		[EnumDescription("k.m³/hr")]
		km3perhr,
		[EnumDescription("k.m³/s")]
		km3pers,
		[EnumDescription("m³/d")]
		m3perd,
		[EnumDescription("k.m³/d")]
		km3perd,
		[EnumDescription("ft³/d")]
		ft3perd,
		[EnumDescription("kft³/d")]
		kft3perd,
		[EnumDescription("Mft³/d")]
		Mft3perd,
		[EnumDescription("kft³/hr")]
		kft3perhr,
		[EnumDescription("Mft³/hr")]
		Mft3perhr,
		[EnumDescription("Mm³/hr")]
		Mm3perhr,
		[EnumDescription("Mm³/d")]
		Mm3perd,
		[EnumDescription("bbl/d")]
		barrelperd,
		[EnumDescription("bbl/s")]
		barrelpers,
		[EnumDescription("bbl/min")]
		barrelperm,
		[EnumDescription("bbl/hr")]
		barrelperhr,
		[EnumDescription("Cf/hr")]
		cfperhr,
		[EnumDescription("Cf/d")]
		cfperd,
		[EnumDescription("MMft³/hr")]
		MMft3hr,
		[EnumDescription("MMft³/d")]
		MMft3day,
		/// <summary>
		/// Because ft3pers takes 22, ft3permin lands at 26 here but at 22 in
		/// StandardVolumePerTimeUnits.
		/// </summary>
		[EnumDescription("ft³/s")]
		ft3pers,
		[EnumDescription("lb/s")]
		lbsPerS,
		[EnumDescription("l/min")]
		lpermin,
		[EnumDescription("l/s")]
		lpers,
		[EnumDescription("ft³/min")]
		ft3permin,
		[EnumDescription("kft³/min")]
		kft3permin
	}
}
