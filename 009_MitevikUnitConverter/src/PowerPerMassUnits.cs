/*
 * Holds one specific-power unit, WperKg, labelled "W/kg", with value 0.
 */
namespace Mitevik.UnitConverter
{
	public enum PowerPerMassUnits
	{
		[EnumDescription( "W/kg" ) ]
		WperKg
	}
}
