using System;
using System.Windows;
using System.Windows.Controls;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Flocalc.TemplateSelector {
    /// <summary>
    /// Maps an option group type to its template; any type not listed here, including ones added
    /// later, falls back to the text template.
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
            if (((IOptionGroup)item).Type == OptionGroupType.ExclusiveOption)
                return ExlusiveOptionGroupTemplate;
            else if (((IOptionGroup)item).Type == OptionGroupType.MultipleOption)
                return MultipleOptionGroupTemplate;
            else if (((IOptionGroup)item).Type == OptionGroupType.MultipleInteger)
                return MultipleIntegerOptionGroupTemplate;
            else
                return TextOptionGroupTemplate;
        }
    }
}
