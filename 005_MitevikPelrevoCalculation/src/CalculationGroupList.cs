/*
 * A plain list of calculation groups with only a parameterless constructor.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public class CalculationGroupList : List<ICalculationGroup>, ICalculationGroupList
    {
        public CalculationGroupList()
        {
        }
    }
}
