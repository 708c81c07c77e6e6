/*
 * Lists pulses-per-mass units labelled like "pulses/kg". The explicit int base gives Kg 0 through
 * tonne 4.
 */
namespace Mitevik.UnitConverter
{
	public enum PulsesPerMassUnits : int
	{
		[EnumDescription("pulses/kg")]
		Kg,
		[EnumDescription("pulses/g")]
		g,
		[EnumDescription("pulses/lb")]
		lb,
		[EnumDescription("pulses/ton")]
		ton,
		[EnumDescription("pulses/tonne")]
		tonne
	}
}
