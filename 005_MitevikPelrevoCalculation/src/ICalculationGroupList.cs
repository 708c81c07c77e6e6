/*
 * A list of calculation groups, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface ICalculationGroupList : IList<ICalculationGroup>
    {
    }
}
