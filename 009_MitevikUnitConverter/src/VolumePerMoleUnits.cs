/*
 * Lists volume-per-mole units, all per mole, labelled like "l/mol", from m3PerMole (0) to
 * ft3PerMole (4).
 */
namespace Mitevik.UnitConverter
{
	public enum VolumePerMoleUnits
	{
		[EnumDescription("m³/mol")]
		m3PerMole,
		[EnumDescription("cm³/mol")]
		cm3PerMole,
		[EnumDescription("l/mol")]
		lPerMole,
		[EnumDescription("in³/mol")]
		in3PerMole,
		[EnumDescription("ft³/mol")]
		ft3PerMole
	}
}
