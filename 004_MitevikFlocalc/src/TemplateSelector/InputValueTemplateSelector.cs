using System;
using System.Windows;
using System.Windows.Controls;

namespace Mitevik.Flocalc.TemplateSelector
{
    public class InputValueTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DateTimeEditTemplate { get; set; }
        public DataTemplate EditTemplate { get; set; }

        /// <summary>
        /// Selects a input template depending on the item type
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Specifies a data template for a input
            ViewModel.FlocalcInput input = item as ViewModel.FlocalcInput;
            // Items that are not a FlocalcInput, including null, get no template at all.
            if (input != null)
            {
                // Compares the text form of Units to "DateTime", so this only matches a value
                // whose ToString gives exactly that name, with case mattering.
                if(input.Units.ToString().Equals("DateTime"))
                {
                    return DateTimeEditTemplate;
                }
                else
                return EditTemplate;
            }
            else
                return null;
        }
    }
}
