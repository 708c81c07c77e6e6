/*
 * Lists standard-volume-per-pulse units labelled like "Sm³/plse", from m3 (0) to ft3 (4).
 */
namespace Mitevik.UnitConverter
{
	public enum StandardVolumePerPulseUnits
	{
		[EnumDescription( "Sm³/plse" ) ]
		m3,
		[EnumDescription( @"Scm³/plse" ) ]
		cm3,
		[EnumDescription( @"Sl/plse" ) ]
		l,
		[EnumDescription( @"Sin³/plse" ) ]
		in3,
		[EnumDescription( @"Sft³/plse" ) ]
		ft3
	}
}
