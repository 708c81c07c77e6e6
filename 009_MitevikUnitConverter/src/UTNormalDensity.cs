/*
 * Converts densities given in normal-condition units by mapping each NormalDensityUnits value to
 * the DensityUnits member of the same name and handing the conversion to UTDensity. No factor is
 * applied here, so results follow UTDensity exactly. NaN and identical units return before any
 * mapping.
 */
using System;
using Mitevik.UnitConverter;
namespace Mitevik.UnitConverter
{
	public class UTNormalDensity : UnitType<NormalDensityUnits>
	{
		public UTNormalDensity()
		{
			InternalUnit = NormalDensityUnits.Kgperm3;
			InternalValue = 0;
		}

		public override double Convert(double value ,NormalDensityUnits from ,NormalDensityUnits to)
		{
			if(double.IsNaN(value))
				return value;
			if(from == to)
			{
				return value;
			}

			// Declared without a value; the default branch makes it definitely assigned, and any
			// unit not listed is read as Kgperm3.
			DensityUnits du_from ;
			switch (from)
			{
				case NormalDensityUnits.Kgperm3:
					du_from = DensityUnits.Kgperm3;
					break;
				case NormalDensityUnits.gpercm3:
					du_from = DensityUnits.gpercm3;
					break;
				case NormalDensityUnits.Mgperm3:
					du_from = DensityUnits.Mgperm3 ;
					break;
				case NormalDensityUnits.lbperft3:
					du_from = DensityUnits.lbperft3 ;
					break;
				case NormalDensityUnits.lbperMMft3:
					du_from = DensityUnits.lbperMMft3 ;
					break;
				case NormalDensityUnits.lbperin3:
					du_from = DensityUnits.lbperin3 ;
					break;
				case NormalDensityUnits.mgperm3:
					du_from = DensityUnits.mgperm3 ;
					break;
				case NormalDensityUnits.lbperUSgallon:
					du_from = DensityUnits.lbperUSgallon ;
					break;
				default:
					du_from = DensityUnits.Kgperm3 ;
					break;
			}
			
			// Must list the same units as the from mapping; a unit missing from either switch
			// falls into the default and is treated as Kgperm3 on that side only.
			DensityUnits du_to ;
			switch (to)
			{
				case NormalDensityUnits.Kgperm3:
					du_to = DensityUnits.Kgperm3;
					break;
				case NormalDensityUnits.gpercm3:
					du_to = DensityUnits.gpercm3;
					break;
				case NormalDensityUnits.Mgperm3:
					du_to = DensityUnits.Mgperm3 ;
					break;
				case NormalDensityUnits.lbperft3:
					du_to = DensityUnits.lbperft3 ;
					break;
				case NormalDensityUnits.lbperMMft3:
					du_to = DensityUnits.lbperMMft3 ;
					break;
				case NormalDensityUnits.lbperin3:
					du_to = DensityUnits.lbperin3 ;
					break;
				case NormalDensityUnits.mgperm3:
					du_to = DensityUnits.mgperm3 ;
					break;
				case NormalDensityUnits.lbperUSgallon:
					du_to = DensityUnits.lbperUSgallon ;
					break;
				default:
					du_to = DensityUnits.Kgperm3 ;
					break;
			}


			// A new UTDensity performs the actual conversion on the mapped pair.
			return new UTDensity().Convert(value,du_from,du_to);
		}
	}
}
