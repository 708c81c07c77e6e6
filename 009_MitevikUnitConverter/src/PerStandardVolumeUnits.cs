/*
 * Lists reciprocal standard-volume units. The S in labels such as "/Sm³" separates them from
 * PerNormalVolumeUnits, which uses the same names in the same order, so shared names have equal
 * values.
 */
namespace Mitevik.UnitConverter
{
	public enum PerStandardVolumeUnits
	{
		[EnumDescription( "/Sm³" ) ]
		CubicMetre,
		[EnumDescription( "/Sl" ) ]
		litre,
		[EnumDescription( "/Sin³" ) ]
		CubicInch,
		[EnumDescription( "/Sft³" ) ]
		CubicFoot,
		[EnumDescription( "/Scm³" ) ]
		CubicCentimetre,
		[EnumDescription( "/Sdm³" ) ]
		CubicDecimetre,
		[EnumDescription( "/Sbbl" ) ]
		Barrel,
		[EnumDescription( "/SUSgal" ) ]
		USgal
	}
}
