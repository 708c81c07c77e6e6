/*
 * Unitless quantities: Convert hands back the input value unchanged, whatever units are passed.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.UnitConverter
{
	public class UTNone : UnitType<NoneUnits>
	{
		public UTNone()
		{
			InternalUnit = NoneUnits.None;
			InternalValue = 0;
		}

		public override double Convert(double value, NoneUnits from, NoneUnits to)
		{
			return value;
		}
	}
}
