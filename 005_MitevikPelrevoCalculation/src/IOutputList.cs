/*
 * A list of outputs that can also append a whole sequence.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IOutputList : IList<IOutput>
    {
        void AddRange(IEnumerable<IOutput> collection);
    }
}
