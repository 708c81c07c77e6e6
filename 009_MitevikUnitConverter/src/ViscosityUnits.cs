/*
 * Lists units from Pas (0) to rhe (8). The labels give the symbols that the names compress, as
 * pdlsperft2 is shown as "pdl.s/ft²".
 */
namespace Mitevik.UnitConverter
{
	public enum ViscosityUnits
	{
		[EnumDescription("Pa.s")]
		Pas,
		[EnumDescription("cP")]
		cP,
		[EnumDescription("kgf.s/m²")]
		kgfsperm2,
		[EnumDescription("lbf.h/ft²")]
		lbfhperft2,
		[EnumDescription("lbf.s/ft²")]
		lbfsperft2,
		[EnumDescription("pdl.s/ft²")]
		pdlsperft2,
		[EnumDescription("lb/ft.s")]
		lbperfts,
		[EnumDescription("poise")]
		poise,
		[EnumDescription("rhe")]
		rhe
	}
}
