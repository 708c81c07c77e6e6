/*
 * A WPF value converter that turns an enum value into the list of all members of its enum type,
 * each paired with its description, for use as an item source. A null value gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Mitevik.Base.ValueConverter
{
    public class EnumGetValuesValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<EnumValueDescription> values = new List<EnumValueDescription>();

            if (value != null)
            {
                // Enum.GetValues returns members in order of their underlying values, and the list
                // keeps that order.
                foreach (var item in Enum.GetValues(value.GetType()))
                {
                    values.Add(new EnumValueDescription((Enum)item));
                }
            }

            return values;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((Enum)value);
        }
    }
}
