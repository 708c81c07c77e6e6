/*
 * A plain list of options with only a parameterless constructor.
 */
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public class OptionList : List<IOption>, IOptionList
    {
        public OptionList()
        {
        }
    }
}
