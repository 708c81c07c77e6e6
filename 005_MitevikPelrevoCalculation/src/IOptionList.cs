/*
 * A list of options, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IOptionList : IList<IOption>
    {
    }
}
