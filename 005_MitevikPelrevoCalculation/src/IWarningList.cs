/*
 * A list of warnings, adding nothing to IList.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IWarningList : IList<IWarning>
    {
    }
}
