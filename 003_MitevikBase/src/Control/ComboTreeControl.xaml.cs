/*
 * Hosts a TreeView inside a ComboBox drop-down so that a tree node can be picked as the combo's
 * value. Selecting a node whose view model reports IsSelected publishes that node's Model through
 * SelectedNodeValue. Any other tree selection sets a flag that reopens the drop-down when it next
 * closes. Setting SelectedNodeValue to null deselects the tree's current item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;

namespace Mitevik.Base.Control
{
    /// <summary>
    /// Interaction logic for ComboTreeControl.xaml
    /// </summary>
    public partial class ComboTreeControl : System.Windows.Controls.UserControl
    {
        private TreeVM selectedTreeVM = null;
        /// <summary>
        /// Set by TreeSelectionChanged when a tree selection should not end the pick; the next
        /// DropDownClosed uses it once.
        /// </summary>
        private bool keepOpen = false;

        public ComboTreeControl()
        {
            InitializeComponent();
            comboBox.DropDownClosed += comboBox_DropDownClosed;
        }

        /// <summary>
        /// Reopens the drop-down once and resets the flag, so the close after that goes through
        /// normally.
        /// </summary>
        void comboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (keepOpen)
            {
                comboBox.IsDropDownOpen = true;
                keepOpen = false;
            }
        }

        public object SelectedNodeValue
        {
            get { return GetValue(SelectedNodeValueProperty); }
            set { SetValue(SelectedNodeValueProperty, value); }
        }

        public DataTemplate SelectedNodeTemplate
        {
            get { return (DataTemplate)GetValue(SelectedNodeTemplateProperty); }
            set { SetValue(SelectedNodeTemplateProperty, value); }
        }


        public IEnumerable<TreeVM> TreeVMItemsSource
        {
            get { return (IEnumerable<TreeVM>)GetValue(TreeVMItemsSourceProperty); }
            set { SetValue(TreeVMItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty SelectedNodeValueProperty =
           DependencyProperty.Register("SelectedNodeValue", typeof(object), typeof(ComboTreeControl), new UIPropertyMetadata(null, DependencyPropertyChanged));

        public static readonly DependencyProperty SelectedNodeTemplateProperty =
           DependencyProperty.Register("SelectedNodeTemplate", typeof(DataTemplate), typeof(ComboTreeControl), new UIPropertyMetadata(null, DependencyPropertyChanged));

        public static readonly DependencyProperty TreeVMItemsSourceProperty =
           DependencyProperty.Register("TreeVMItemsSource", typeof(IEnumerable<TreeVM>), typeof(ComboTreeControl), new UIPropertyMetadata(null, DependencyPropertyChanged));

        /// <summary>
        /// Shared change callback for all three properties, but only a change of SelectedNodeValue
        /// to null does anything: it clears IsSelected on the tree's selected TreeVM.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            ComboTreeControl theControl = (ComboTreeControl)sender;

            if (theControl != null && args.Property.Name == "SelectedNodeValue" && args.NewValue == null)
            {
                TreeVM selectedTreeItem = theControl.ComboTree_Tree.SelectedItem as TreeVM;
                if (selectedTreeItem != null)
                    selectedTreeItem.IsSelected = false;
            }
        }

        //ComboTree
        private void TreeSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // When the selected TreeVM has IsSelected set, its Model becomes SelectedNodeValue;
            // otherwise keepOpen is set so the drop-down reopens after it closes. A selection that
            // is not a TreeVM changes nothing.
            TreeView currentTree = sender as TreeView;
            TreeVM treeVM = currentTree.SelectedItem as TreeVM;
            if (treeVM != null)
            {
                if (treeVM.IsSelected)
                {
                    SelectedNodeValue = treeVM.Model;
                }
                else
                {
                    keepOpen = true;
                }
            }
        }
    }
}
