/*
 * A plain list of inputs with only a parameterless constructor.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public class InputList : List<IInput>, IInputList
    {
        public InputList()
        {
        }
    }
}
