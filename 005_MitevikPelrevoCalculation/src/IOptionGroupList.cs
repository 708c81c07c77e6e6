/*
 * A list of option groups, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IOptionGroupList : IList<IOptionGroup>
    {
    }
}
