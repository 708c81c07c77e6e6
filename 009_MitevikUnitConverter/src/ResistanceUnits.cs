/*
 * Lists resistance units Ohm, KOhm and MOhm, labelled with the Ω symbol, with values 0 to 2.
 */
namespace Mitevik.UnitConverter
{
	public enum ResistanceUnits
	{
		[EnumDescription("Ω")]
		Ohm,
		[EnumDescription("kΩ")]
		KOhm,
		[EnumDescription("MΩ")]
		MOhm
	}
}
