/*
 * Lists reciprocal normal-volume units. The N in each label, such as "/Nm³", tells them apart from
 * the same-named members of PerStandardVolumeUnits and PerVolumeUnits.
 */
namespace Mitevik.UnitConverter
{
	public enum PerNormalVolumeUnits
	{
		[EnumDescription( "/Nm³" ) ]
		CubicMetre,
		[EnumDescription( "/Nl" ) ]
		litre,
		[EnumDescription( "/Nin³" ) ]
		CubicInch,
		[EnumDescription( "/Nft³" ) ]
		CubicFoot,
		[EnumDescription( "/Ncm³" ) ]
		CubicCentimetre,
		[EnumDescription( "/Ndm³" ) ]
		CubicDecimetre,
		[EnumDescription( "/Nbbl" ) ]
		Barrel,
		[EnumDescription( "/NUSgal" ) ]
		USgal
	}
}
