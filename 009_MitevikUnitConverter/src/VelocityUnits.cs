/*
 * Lists speed units whose values follow declaration order, not unit system, so metric and imperial
 * members interleave. For example FeetPerSec is 3, MetersPerHour is 4, and InchesPerSecond ends
 * the list at 10.
 */
namespace Mitevik.UnitConverter
{
	public enum VelocityUnits
	{
		[EnumDescription("m/s")]
		MetresPerSec,

		[EnumDescription("km/s")]
		KmPerSec,

		[EnumDescription("km/hr")]
		KmPerHour,

		[EnumDescription("ft/s")]
		FeetPerSec,

		[EnumDescription("m/hr")]
		MetersPerHour,

		[EnumDescription("m/min")]
		MetresPerMin,

		[EnumDescription("m/D")]
		MetresPerDay,
		
		[EnumDescription("ft/min")]
		FeetPerMin,

		[EnumDescription("ft/hr")]
		FeetPerHour,

		[EnumDescription("ft/D")]
		FeetPerDay,

		[EnumDescription("in/s")]
		InchesPerSecond
	}

}
