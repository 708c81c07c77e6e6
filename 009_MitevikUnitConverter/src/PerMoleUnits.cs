/*
 * Lists reciprocal mole units labelled "/mol", "/kmol" and "/Mmol", with values 0 to 2.
 */
namespace Mitevik.UnitConverter
{
	public enum PerMoleUnits
	{
		[EnumDescription( "/mol" ) ]
		mole,
		[EnumDescription( "/kmol" ) ]
		Kmole,
		[EnumDescription( "/Mmol" ) ]
		Mmole
	}
}
