/*
 * Lists volume-per-mass units: three per kilogram at values 0 to 2, then in3PerLb and ft3PerLb per
 * pound.
 */
namespace Mitevik.UnitConverter
{
	public enum VolumePerMassUnits
	{
		[EnumDescription("m³/kg")]
		m3PerKg,

		[EnumDescription("cm³/kg")]
		cm3PerKg,
		
		[EnumDescription("l/kg")]
		lPerKg,
		
		[EnumDescription("in³/lb")]
		in3PerLb,

		[EnumDescription("ft³/lb")]
		ft3PerLb
	}
}
