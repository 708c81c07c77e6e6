/*
 * Returns the input value as given for every pair of composition units, NaN included, and performs
 * no scaling at all.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.UnitConverter
{
	public class UTMoleComposition : UnitType<MoleCompositionUnits>
	{
		public UTMoleComposition()
		{
			InternalUnit = MoleCompositionUnits.MolePercent;
			InternalValue = 0;
		}

		public override double Convert(double value, MoleCompositionUnits from, MoleCompositionUnits to)
		{
			return value;
		}
	}
}
