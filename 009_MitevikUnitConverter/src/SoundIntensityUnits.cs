/*
 * Holds one sound unit, Decibel, labelled "db", with value 0.
 */
namespace Mitevik.UnitConverter
{
	public enum SoundIntensityUnits
	{
		[EnumDescription("db")]
		Decibel
	}
}
