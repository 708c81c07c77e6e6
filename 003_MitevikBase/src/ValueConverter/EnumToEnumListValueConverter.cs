/*
 * A WPF value converter that lists every member of the bound value's enum type as an EnumObject
 * labelled with its member name. A null value gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Mitevik.Base.ValueConverter
{
    public class EnumToEnumListValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<EnumObject> enumObjects = new List<EnumObject>();

            if (value != null)
            {
                foreach (var item in Enum.GetValues(value.GetType()))
                {
                    enumObjects.Add(new EnumObject((Enum)item));
                }
            }

	        // Sorted by member name using the current culture's string comparison, not by
	        // underlying value.
	        return enumObjects.OrderBy(x => x.Description).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((Enum)value);
        }
    }
}
