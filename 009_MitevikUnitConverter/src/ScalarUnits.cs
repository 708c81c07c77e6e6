/*
 * Holds a single member, Scalar, with int value 0. The trailing comma adds no member.
 */
namespace Mitevik.UnitConverter
{
	public enum ScalarUnits
	{
		[EnumDescription("")]
		Scalar,
	}
}
