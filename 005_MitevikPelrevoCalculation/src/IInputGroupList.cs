/*
 * A list of input groups, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IInputGroupList : IList<IInputGroup>
    {
    }
}
