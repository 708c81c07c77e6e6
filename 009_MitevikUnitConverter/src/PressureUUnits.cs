namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Unlike PressureUnits this enum has no gauge members, and the member values differ between
	/// the two, so a number cannot be cast across them.
	/// </summary>
	public enum PressureUUnits
	{
		[EnumDescription("Pa")]
		Pa,
		[EnumDescription("kPa")]
		kPa,
		[EnumDescription("MPa")]
		MPa,
		[EnumDescription("GPa")]
		GPa,
		[EnumDescription("psi")]
		psia,
		[EnumDescription("bar")]
		bar,
		[EnumDescription("mbar")]
		mbar
	}
}
