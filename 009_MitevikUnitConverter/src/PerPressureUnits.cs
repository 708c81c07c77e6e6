/*
 * Lists reciprocal pressure units labelled with a leading "/", with values from 0 (Pascal) to 8
 * (daPascal).
 */
namespace Mitevik.UnitConverter
{
	public enum PerPressureUnits
	{
		[EnumDescription( @"/Pa" ) ]
		Pascal,
		[EnumDescription( @"/kPa" ) ]
		KPascal,
		[EnumDescription( @"/MPa" ) ]
		MPascal,
		[EnumDescription( @"/atm" ) ]
		Atmos,
		[EnumDescription( @"/bar" ) ]
		Bar,
		[EnumDescription( @"/mbar" ) ]
		millibar,
		/// <summary>
		/// percentBar is a per-cent form, labelled "%/bar".
		/// </summary>
		[EnumDescription( @"%/bar" ) ]
		percentBar,
		/// <summary>
		/// The label is "/psi", without the trailing a of the name.
		/// </summary>
		[EnumDescription( @"/psi" ) ]
		psia,
		[EnumDescription( @"/daPa" ) ]
		daPascal
	}
}
