/*
 * A list of warning groups, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IWarningGroupList : IList<IWarningGroup>
    {
    }
}
