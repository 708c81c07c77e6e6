/*
 * Chooses between two WPF data templates for input and output groups: EnabledTemplate when the
 * item's Calculation has its Opc flag set, and DisabledTemplate for anything else, including null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Mitevik.Flocalc.ViewModel;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Flocalc.TemplateSelector
{
    public class CalculationOpcTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EnabledTemplate { get; set; }
        public DataTemplate DisabledTemplate { get; set; }



        /// <summary>
        /// Selects a input template depending on the item type
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Exact type equality is used, so an instance of a class derived from
            // FlocalcInputGroup or FlocalcOutputGroup gets DisabledTemplate, as does a group whose
            // Calculation is null.
            if (item != null && ((item.GetType().Equals(typeof(FlocalcInputGroup)) && ((FlocalcInputGroup)item).Calculation != null && ((FlocalcInputGroup)item).Calculation.Opc) ||
                                (item.GetType().Equals(typeof(FlocalcOutputGroup)) && ((FlocalcOutputGroup)item).Calculation != null && ((FlocalcOutputGroup)item).Calculation.Opc)))
            {
                return EnabledTemplate;
            }

            return DisabledTemplate;
        }
    }
}
