/*
 * A list of output groups, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IOutputGroupList : IList<IOutputGroup>
    {
    }
}
