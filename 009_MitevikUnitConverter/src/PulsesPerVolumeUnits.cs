/*
 * Lists pulses-per-volume units with plain labels such as "pulses/m³". It follows the normal and
 * standard order and adds galUS at value 6.
 */
namespace Mitevik.UnitConverter
{
	public enum PulsesPerVolumeUnits
	{
		[EnumDescription("pulses/m³")]
		CubicMetre,
		[EnumDescription("pulses/cm³")]
		CubicCentimetre,
		[EnumDescription("pulses/l")]
		litre,
		[EnumDescription("pulses/in³")]
		CubicInch,
		[EnumDescription("pulses/ft³")]
		CubicFoot,
		[EnumDescription("pulses/bbl")]
		Barrel,
		[EnumDescription("pulses/USgal")]
		galUS
	}
}
