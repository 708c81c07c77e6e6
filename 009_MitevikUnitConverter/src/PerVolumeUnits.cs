/*
 * Lists reciprocal volume units labelled like "/m³". MMft3 at value 4 puts each later member one
 * value past its PerNormalVolumeUnits counterpart.
 */
namespace Mitevik.UnitConverter
{
	public enum PerVolumeUnits
	{
		[EnumDescription( @"/m³" ) ]
		CubicMetre,
		[EnumDescription( @"/l" ) ]
		litre,
		[EnumDescription( @"/in³" ) ]
		CubicInch,
		[EnumDescription( @"/ft³" ) ]
		CubicFoot,
		[EnumDescription( @"MM.ft³" ) ]
		MMft3,
		[EnumDescription( @"/cm³" ) ]
		CubicCentimetre,
		[EnumDescription( @"/dm³" ) ]
		CubicDecimetre,
		[EnumDescription( @"/bbl" ) ]
		Barrel,
		[EnumDescription( @"/USgal" ) ]
		USgal
	}
}
