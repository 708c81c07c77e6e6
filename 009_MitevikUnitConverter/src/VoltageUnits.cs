/*
 * Lists voltage units V, mV, uV, KV and MV, with values 0 to 4; uV is labelled "µV".
 */
namespace Mitevik.UnitConverter
{
	public enum VoltageUnits
	{
		[EnumDescription("V")]
		V,

		[EnumDescription("mV")]
		mV,

		[EnumDescription("µV")]
		uV,

		[EnumDescription("kV")]
		KV,

		[EnumDescription("MV")]
		MV
	}
}
