/*
 * Names three precision modes, Full, Round and Truncate, with values 0 to 2 and no description
 * labels.
 */
namespace Mitevik.UnitConverter
{
	public enum PrecisionType
	{
		Full,
		Round,
		Truncate
	}
}
