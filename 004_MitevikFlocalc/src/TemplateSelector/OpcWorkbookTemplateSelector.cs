/*
 * Picks the enabled template for a Workbook whose Opc flag is true and the disabled template for
 * every other item, including null.
 */
using System.Windows;
using System.Windows.Controls;
using Mitevik.Flocalc.Model;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Flocalc.ViewModel;
using Mitevik.UnitConverter;

namespace Mitevik.Flocalc.TemplateSelector
{
    public class OpcWorkbookTemplateSelector : DataTemplateSelector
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
            // Exact type equality is used, so an instance of a class derived from Workbook gets
            // DisabledTemplate; the null check short-circuits before GetType is called.
            if (item != null && item.GetType().Equals(typeof(Workbook)) && ((Workbook)item).Opc)
            {
                return EnabledTemplate;
            }

            return DisabledTemplate;
        }
    }
}
