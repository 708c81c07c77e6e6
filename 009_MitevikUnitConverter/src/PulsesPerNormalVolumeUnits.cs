/*
 * Lists pulses-per-normal-volume units labelled like "pulses/Nm³". CubicCentimetre is 1 here,
 * whereas PerNormalVolumeUnits puts it at 4.
 */
namespace Mitevik.UnitConverter
{
	public enum PulsesPerNormalVolumeUnits
	{
		[EnumDescription("pulses/Nm³")]
		CubicMetre,
		[EnumDescription("pulses/Ncm³")]
		CubicCentimetre,
		[EnumDescription("pulses/Nl")]
		litre,
		[EnumDescription("pulses/Nin³")]
		CubicInch,
		[EnumDescription("pulses/Nft³")]
		CubicFoot,
		[EnumDescription("pulses/Nbbl")]
		Barrel
	}
}
