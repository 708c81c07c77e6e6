/*
 * Lists every AllUnitTypes enum name as a Unit, with the raw name as Id and the spaced-out form
 * from ToNonPascalString as Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mitevik.UnitConverter
{
    public static class AllUnitTypesHelper
    {
        public static List<Unit> Units()
        {
            var units = Enum.GetNames(typeof(AllUnitTypes)).Select((a) => new Unit { Id = a, Name = a.ToNonPascalString() })
                .ToList();
            return units;
        }
    }
}
