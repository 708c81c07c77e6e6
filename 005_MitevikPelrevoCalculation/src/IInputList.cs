/*
 * A list of inputs that can also append a whole sequence.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IInputList : IList<IInput>
    {
        void AddRange(IEnumerable<IInput> collection);
    }
}
