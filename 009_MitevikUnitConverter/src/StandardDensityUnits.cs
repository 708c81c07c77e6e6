/*
 * Lists density units from Kgperm3 (0) to lbperUSgallon (6). The labels, not the names, give the
 * symbols, as Mgperm3 is labelled "tonnes/Sm³".
 */
namespace Mitevik.UnitConverter
{
	public enum StandardDensityUnits
	{
		[EnumDescription( @"kg/Sm³" ) ]
		Kgperm3,
		[EnumDescription( @"g/Scm³" ) ]
		gpercm3,
		[EnumDescription( @"tonnes/Sm³" ) ]
		Mgperm3,
		[EnumDescription( @"lb/Sft³" ) ]
		lbperft3,
		[EnumDescription( @"lb/Sin³" ) ]
		lbperin3,
		[EnumDescription( @"mg/Sm³" ) ]
		mgperm3,
		[EnumDescription( @"lb/USgal" ) ]
		lbperUSgallon
	}
}
