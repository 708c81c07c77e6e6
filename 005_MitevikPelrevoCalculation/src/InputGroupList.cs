/*
 * A plain list of input groups with a parameterless constructor.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public class InputGroupList : List<IInputGroup>, IInputGroupList
    {
        public InputGroupList()
        {
        }
    }
}
