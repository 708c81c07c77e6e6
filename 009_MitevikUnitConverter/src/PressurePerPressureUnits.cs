/*
 * Lists pressure-ratio units as a five-by-four grid. Each numerator (Pa, atm, bar, bar g, mbar) is
 * paired with the denominators Pa, atm, bar and mbar in that order. So value = 4 × numerator index
 * + denominator index; for example bargpermbar is 4 × 3 + 3 = 15.
 */
namespace Mitevik.UnitConverter
{
	public enum PressurePerPressureUnits
	{
		[EnumDescription("Pa/Pa")]
		PaperPa,
		[EnumDescription("Pa/atm")]
		Paperatm,
		[EnumDescription("Pa/bar")]
		Paperbar,
		[EnumDescription("Pa/mbar")]
		Papermbar,
		[EnumDescription("atm/Pa")]
		atmperPa,
		[EnumDescription("atm/atm")]
		atmperatm,
		[EnumDescription("atm/bar")]
		atmperbar,
		[EnumDescription("atm/mbar")]
		atmpermbar,
		[EnumDescription("bar/Pa")]
		baraperPa,
		[EnumDescription("bar/atm")]
		baraperatm,
		[EnumDescription("bar/bar")]
		baraperbar,
		[EnumDescription("bar/mbar")]
		barapermbar,
		/// <summary>
		/// The bar g group is the only gauge numerator, and its labels keep a space before the g.
		/// </summary>
		[EnumDescription("bar g/Pa")]
		bargperPa,
		[EnumDescription("bar g/atm")]
		bargperatm,
		[EnumDescription("bar g/bar")]
		bargperbar,
		[EnumDescription("bar g/mbar")]
		bargpermbar,
		[EnumDescription("mbar/Pa")]
		mbarperPa,
		[EnumDescription("mbar/atm")]
		mbarperatm,
		[EnumDescription("mbar/bar")]
		mbarperbar,
		[EnumDescription("mbar/mbar")]
		mbarpermbar
	}
}
