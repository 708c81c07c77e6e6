/*
 * Lists pulses-per-standard-volume units labelled like "pulses/Sm³". The order matches
 * PulsesPerNormalVolumeUnits, so shared names take the same values, 0 to 5.
 */
namespace Mitevik.UnitConverter
{
	public enum PulsesPerStandardVolumeUnits
	{
		[EnumDescription("pulses/Sm³")]
		CubicMetre,
		[EnumDescription("pulses/Scm³")]
		CubicCentimetre,
		[EnumDescription("pulses/Sl")]
		litre,
		[EnumDescription("pulses/Sin³")]
		CubicInch,
		[EnumDescription("pulses/Sft³")]
		CubicFoot,
		[EnumDescription("pulses/Sbbl")]
		Barrel
	}
}
