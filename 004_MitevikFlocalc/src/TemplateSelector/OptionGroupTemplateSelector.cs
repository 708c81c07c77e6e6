using System;
using System.Windows;
using System.Windows.Controls;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Flocalc.TemplateSelector {
    /// <summary>
    /// Maps an option group type to its template: the legacy (002) types and the calculation
    /// framework's radio, boolean and integer groups; any other type falls back to the text template.
    /// </summary>
    public class OptionGroupTemplateSelector : DataTemplateSelector {
        public DataTemplate ExlusiveOptionGroupTemplate { get; set; }
        public DataTemplate MultipleOptionGroupTemplate { get; set; }
        public DataTemplate MultipleIntegerOptionGroupTemplate { get; set; }
        public DataTemplate TextOptionGroupTemplate { get; set; }
        

        /// <summary>
        /// Selects a input template depending on the item type
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // Specifies a data template for a input
            OptionGroupType type = ((IOptionGroup)item).Type;
            if (type == OptionGroupType.ExclusiveOption || type == OptionGroupType.Radio || type == OptionGroupType.RadioButtons)
                return ExlusiveOptionGroupTemplate;
            else if (type == OptionGroupType.MultipleOption || type == OptionGroupType.Boolean || type == OptionGroupType.CheckBoxes)
                return MultipleOptionGroupTemplate;
            else if (type == OptionGroupType.MultipleInteger || type == OptionGroupType.Integer)
                return MultipleIntegerOptionGroupTemplate;
            else
                return TextOptionGroupTemplate;
        }
    }
}
