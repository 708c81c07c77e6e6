/*
 * Lists absolute and gauge pressure units. A gauge label is the absolute label plus " g", as "bar"
 * and "bar g". Up to kgfpercm2Gauge the pairs sit side by side, so absolute members take even
 * values and gauge members odd ones, for example MPa 4 and MPaGauge 5.
 */
namespace Mitevik.UnitConverter
{
	public enum PressureUnits
	{
		[EnumDescription("Pa")]
		Pa,
		[EnumDescription("Pa g")]
		PaGauge,
		[EnumDescription("kPa")]
		kPa,
		[EnumDescription("kPa g")]
		kPaGauge,
		[EnumDescription("MPa")]
		MPa,
		[EnumDescription("MPa g")]
		MPaGauge,
		[EnumDescription("GPa")]
		GPa,
		[EnumDescription("GPa g")]
		GPaGauge,
		[EnumDescription("kgf/m²")]
		kgfperm2,
		[EnumDescription("kgf/m² g")]
		kgfperm2Gauge,
		[EnumDescription("kgf/cm²")]
		kgfpercm2,
		[EnumDescription("kgf/cm² g")]
		kgfpercm2Gauge,
		[EnumDescription("lbf/ft²")]
		lbfperft2,
		/// <summary>
		/// lbfperin2 (13) sits between lbfperft2 and lbfperft2Gauge and has no gauge partner, so
		/// the even/odd pattern ends here.
		/// </summary>
		[EnumDescription("lbf/in²")]
		lbfperin2,
		[EnumDescription("lbf/ft² g")]
		lbfperft2Gauge,
		//PSI
		[EnumDescription("psi")]
		psia,
		[EnumDescription("psi g")]
		psig,
		//BAR
		[EnumDescription("bar")]
		bara,
		[EnumDescription("bar g")]
		barg,
		//MILLIBAR
		[EnumDescription("mbar")]
		mbar,
		[EnumDescription("mbar g")]
		mbarg,
		//MILLIMETRES OF MERCURY AND WATER
		[EnumDescription("mmHg")]
		mmHg,
		[EnumDescription("mmHg g")]
		mmHgGauge,
		/// <summary>
		/// Water and mercury heads come as a "(con)" form plus forms tied to a reference
		/// temperature, such as "@ 60°F".
		/// </summary>
		[EnumDescription("mmH2O (con)")]
		mmH2O,
		[EnumDescription("mmH2O @ 60°F")]
		mmH2O_60,
		//INCHES OF MERCURY
		[EnumDescription("inHg (con)")]
		inHg,
		[EnumDescription("inHg @ 32°F")]
		inHg_32,
		[EnumDescription("inHg @ 60°F")]
		inHg_60,
		//INCHES OF WATER
		[EnumDescription("inH2O (con)")]
		inH2O,
		[EnumDescription("inH2O @ 39.2°F")]
		inH20_39,
		[EnumDescription("inH2O @ 60°F")]
		inH2O_60,
		//FEET OF WATER
		[EnumDescription("ftH2O (con)")]
		ftH2O,
		[EnumDescription("ftH2O @ 39.2°F")]
		ftH2O_39,
		//OTHER
		[EnumDescription("Torr")]
		torr,
		[EnumDescription("atm")]
		atm,
		[EnumDescription("cmH2O (con)")]
		cmH2O,
		/// <summary>
		/// inH2O_68, value 36, sits in this last group, apart from the other inches-of-water
		/// members at 28 to 30.
		/// </summary>
		[EnumDescription("inH2O @ 68°F")]
		inH2O_68,
		[EnumDescription("mH2O @ 4°C")]
		mH2O_4
	}
}
