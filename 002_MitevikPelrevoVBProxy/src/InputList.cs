/*
 * Plain list of IInput that also satisfies IInputList, with no members of its own.
 */
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    public class InputList : List<IInput>, IInputList
    {
    }
}
