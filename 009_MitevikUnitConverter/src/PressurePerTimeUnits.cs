/*
 * Lists pressure-rate units bar/s, mbar/s and Pa/s, with values 0 to 2.
 */
namespace Mitevik.UnitConverter
{
	public enum PressurePerTimeUnits
	{
		[EnumDescription("bar/s")]
		Barpers,
		[EnumDescription("mbar/s")]
		mBarpers,
		[EnumDescription("Pa/s")]
		Papers
	}
}
