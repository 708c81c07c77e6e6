/*
 * Lists volume-per-pulse units labelled like "l/pulse", from m3 (0) to ft3 (4).
 */
namespace Mitevik.UnitConverter
{
	public enum VolumePerPulseUnits
	{
		[EnumDescription("m³/pulse")]
		m3,
		[EnumDescription("cm³/pulse")]
		cm3,
		[EnumDescription("l/pulse")]
		l,
		[EnumDescription("in³/pulse")]
		in3,
		[EnumDescription("ft³/pulse")]
		ft3
	}
}
