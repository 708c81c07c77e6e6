/*
 * Lists time-per-pressure units as a grid of three time prefixes (s, ms, µs), each paired with Pa,
 * atm, bar and mbar in that order. So value = 4 × time index + pressure index; msperbar is 4 + 2 =
 * 6.
 */
namespace Mitevik.UnitConverter
{
	public enum TimePerPressureUnits
	{
		[EnumDescription("s/Pa")]
		sperPa,
		[EnumDescription("s/atm")]
		speratm,
		[EnumDescription("s/bar")]
		sperbar,
		[EnumDescription("s/mbar")]
		spermbar,
		[EnumDescription("ms/Pa")]
		msperPa,
		[EnumDescription("ms/atm")]
		msperatm,
		[EnumDescription("ms/bar")]
		msperbar,
		[EnumDescription("ms/mbar")]
		mspermbar,
		[EnumDescription("µs/Pa")]
		usperPa,
		[EnumDescription("µs/atm")]
		usperatm,
		[EnumDescription("µs/bar")]
		usperbar,
		[EnumDescription("µs/mbar")]
		uspermbar
	}
}
