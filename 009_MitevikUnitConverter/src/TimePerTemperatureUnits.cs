/*
 * Lists time-per-temperature units grouped by temperature (K, °C, °F, then R), each group with s,
 * ms and µs in that order. So value = 3 × temperature index + time index; msperdegfarenheit is 3 ×
 * 2 + 1 = 7.
 */
namespace Mitevik.UnitConverter
{
	public enum TimePerTemperatureUnits
	{
		[EnumDescription("s/K")]
		sperkelvin,
		[EnumDescription("ms/K")]
		msperkelvin,
		[EnumDescription("µs/K")]
		usperkelvin,
		[EnumDescription("s/°C")]
		sperdegcelcius,
		[EnumDescription("ms/°C")]
		msperdegcelcius,
		[EnumDescription("µs/°C")]
		usperdegcelcius,
		[EnumDescription("s/°F")]
		sperdegfarenheit,
		[EnumDescription("ms/°F")]
		msperdegfarenheit,
		[EnumDescription("µs/°F")]
		usperdegfarenheit,
		[EnumDescription("s/R")]
		sperrankine,
		[EnumDescription("ms/R")]
		msperrankine,
		[EnumDescription("µs/R")]
		usperrankine
	}
}
