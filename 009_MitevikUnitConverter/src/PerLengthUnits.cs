/*
 * Lists reciprocal length units labelled with a leading "/", as "/µm" for micron. Values run from
 * m at 0 to yd at 8.
 */
namespace Mitevik.UnitConverter
{
	public enum PerLengthUnits
	{
		[EnumDescription( "/m") ]
		m,
		[EnumDescription( "/cm") ]
		cm,
		[EnumDescription( "/mm") ]
		mm,
		[EnumDescription( "/µm") ]
		micron,
		[EnumDescription( "/km") ]
		Km,
		[EnumDescription( "/ft") ]
		ft,
		[EnumDescription( "/in") ]
		inch,
		[EnumDescription( "/Point") ]
		Point,
		[EnumDescription( "/yd") ]
		yd
	}
}
