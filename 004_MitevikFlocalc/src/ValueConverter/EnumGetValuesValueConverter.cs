using System;
using System.Windows.Data;

namespace Mitevik.Flocalc.ValueConverter {
    /// <summary>
    /// Builds the item list for drop-down lists from the runtime type of the bound enum value, so
    /// any value of the enum yields every member.
    /// </summary>
    public class EnumGetValuesValueConverter : IValueConverter {

        /// <summary>
        /// A null value yields an empty list rather than null; the parameter and culture are not
        /// used.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // This converter converts a given enum (value) through its values into a list of 
            // converted enum values

            //
            // Example:
            // ComboBox ItemSource="{Binding ElementName=ComboBox_Excel_Use, Path=SelectedItem.Use,
            //                       Converter={StaticResource EnumGetValuesValueConverterID},
            //                       ConverterParameter={StaticResource EnumValueDescriptionConverterID}}"
            //
            // For the combobox this converter will create a list of converted enum values

            // This converter will produce this list
            System.Collections.Generic.List<EnumValueDescription> list = new System.Collections.Generic.List<EnumValueDescription>();

            // Check if value is null.
            if (value != null) {
                // Get every value of enum in value parameter
                foreach (Enum enumValue in Enum.GetValues(value.GetType())) {
                    // Convert current value in enum list
                    list.Add(new EnumValueDescription(enumValue));
                }
            }

            // Return converter enum list
            return list;
        }

        /// <summary>
        /// Expects an Enum value; any other non-null type throws an invalid cast here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return (Enum)value;
        }
    }

    /// <summary>
    /// Pairs an enum member with its display text for use as a combo box item.
    /// </summary>
    public class EnumValueDescription {
        public EnumValueDescription(Enum value) {
            this.Value = value;
            // The description is read once at construction and is not refreshed if Value is later
            // changed.
            this.Description = Mitevik.UnitConverter.EnumHelper.GetDescription(value);
        }

        public Enum Value { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Comparision of this and another EnumValueDescription instance
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj) {
            // Check if object is of type EnumDescription
            if (obj.GetType() == typeof(EnumValueDescription)) {
                // Check if values hold the same enum member
                return object.Equals(this.Value, ((EnumValueDescription)obj).Value);
            } else
                return base.Equals(obj);
        }
    }
}
