/*
 * A list of calculation details, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface ICalculationDetailsList : IList<ICalculationDetails>
    {
    }
}
