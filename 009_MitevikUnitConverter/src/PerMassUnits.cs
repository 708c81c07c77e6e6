/*
 * Lists reciprocal mass units labelled like "/kg". The explicit int base equals the default,
 * giving Kg 0 through Tonne 4.
 */
namespace Mitevik.UnitConverter
{
	public enum PerMassUnits : int
	{
		[EnumDescription( "/kg" ) ]
		Kg,
		[EnumDescription( "/g" ) ]
		g,
		[EnumDescription( "/lb" ) ]
		lb,
		[EnumDescription( "/ton" ) ]
		Ton,
		[EnumDescription( "/tonne" ) ]
		Tonne
	}
}
