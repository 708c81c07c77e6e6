/*
 * A plain list of calculation details; the second constructor fills it from any sequence and keeps
 * that sequence's order.
 */
using Mitevik.Licensing.Abstraction;
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public class CalculationDetailList : List<ICalculationDetails>, ICalculationDetailsList
    {
        public CalculationDetailList()
        {
        }

        public CalculationDetailList(IEnumerable<ICalculationDetails> calculationDetails)
            : base(calculationDetails)
        {
        }
    }
}
