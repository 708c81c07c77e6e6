/*
 * A WPF user control that turns OPC server lists into TreeVM trees for choosing a single OPC item.
 * A change to the normal servers, the data collector servers, DataTypeFilter, DataTypes or
 * OpcServersAll runs the shared callback. The callback rebuilds OpcServerTrees from both server
 * lists, with a "(None)" entry first. Each server tree gets a delegate that asks the server for
 * its root items or an item's children, filtered by DataTypes, and a rule that only data items can
 * be selected. OpcItem holds the selection and does not trigger a rebuild.
 */
using Mitevik.Opc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;

namespace Mitevik.Base.Control
{
    /// <summary>
    /// Interaction logic for OpcComboTreeControl.xaml
    /// </summary>
    public partial class OpcComboTreeControl : UserControl
    {
        /// <summary>
        /// Changes to OpcItem and OpcServerTrees still run the callback, but neither name passes
        /// its filter, so they never cause a rebuild.
        /// </summary>
        public static readonly DependencyProperty OpcItemProperty = DependencyProperty.Register("OpcItem", typeof(OpcItem), typeof(OpcComboTreeControl), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));
        public static readonly DependencyProperty OpcServersProperty = DependencyProperty.Register("OpcServers", typeof(IEnumerable<IOpcServer>), typeof(OpcComboTreeControl), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));
        public static readonly DependencyProperty DataCollectorServersProperty = DependencyProperty.Register("DataCollectorServers", typeof(IEnumerable<IOpcServer>), typeof(OpcComboTreeControl), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));
        /// <summary>
        /// The CLR OpcServersAll property below computes its value and never reads this property,
        /// so a value set here only triggers a rebuild.
        /// </summary>
        public static readonly DependencyProperty OpcServersAllProperty = DependencyProperty.Register("OpcServersAll", typeof(IEnumerable<IOpcServer>), typeof(OpcComboTreeControl), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));
        public static readonly DependencyProperty OpcServerTreesProperty = DependencyProperty.Register("OpcServerTrees", typeof(IEnumerable<TreeVM>), typeof(OpcComboTreeControl), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));
        /// <summary>
        /// A change here rebuilds the trees, but the rebuild passes DataTypes, not this value, to
        /// the filtering calls.
        /// </summary>
        public static readonly DependencyProperty DataTypeFilterProperty = DependencyProperty.Register("DataTypeFilter", typeof(DataTypeFilter), typeof(OpcComboTreeControl), new UIPropertyMetadata(DataTypeFilter.None, new PropertyChangedCallback(DependencyPropertyChanged)));
        /// <summary>
        /// The default is a one-element array holding DataTypeFilter.None. The metadata default is
        /// a single array object used by every instance that has not set DataTypes.
        /// </summary>
        public static readonly DependencyProperty DataTypesProperty = DependencyProperty.Register("DataTypes", typeof(IList<DataTypeFilter>), typeof(OpcComboTreeControl), new UIPropertyMetadata(new DataTypeFilter[] { DataTypeFilter.None }, new PropertyChangedCallback(DependencyPropertyChanged)));

        #region Constructor

        public OpcComboTreeControl()
        {
            this.InitializeComponent();
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// The result is never empty: a null server list yields just the "(None)" entry. For
        /// example, two servers give three entries, with "(None)" first and the servers after it in
        /// enumeration order.
        /// </summary>
        public static IEnumerable<TreeVM> ConvertToTreeVM(Dispatcher dispatcher, IEnumerable<IOpcServer> opcServers, IList<DataTypeFilter> dataTypes)
        {
            List<TreeVM> trees = new List<TreeVM>();
            // The "(None)" entry has a null model and no CanSelectFunc assigned here.
            TreeVM noneItem = new TreeVM(null)
            {
                Name = "(None)"
            };
            trees.Add(noneItem);

            if (opcServers != null)
            {
                foreach (IOpcServer opcServer in opcServers)
                {
                    TreeVM tree = ConvertToTreeVM(dispatcher, opcServer, dataTypes);
                    trees.Add(tree);
                }
            }

            return trees;
        }

        /// <summary>
        /// The loader delegate captures opcServer and dataTypes at build time. A later change to
        /// DataTypes therefore only takes effect through the full rebuild that the callback
        /// performs.
        /// </summary>
        public static TreeVM ConvertToTreeVM(Dispatcher dispatcher, IOpcServer opcServer, IList<DataTypeFilter> dataTypes)
        {
            TreeVM tree = new TreeVM(opcServer, dispatcher, (model) =>
            {
                // IsAssignableFrom also accepts subtypes of IOpcServer and OpcItem. A null model
                // or any other type makes the delegate return null.
                if (model != null && typeof(IOpcServer).IsAssignableFrom(model.GetType()))
                {
                    return opcServer.GetTypeFilteredRootItems(dataTypes);
                }
                else if (model != null && typeof(OpcItem).IsAssignableFrom(model.GetType()))
                {
                    return opcServer.GetChildItems(model as OpcItem, dataTypes);
                }
                else
                {
                    return null;
                }
            })
            {
                Name = opcServer.ConnectionName
            };
            // Selection uses an exact type match, so subclasses of OpcItem are not selectable even
            // though the loader expands them. Server nodes and non-data items are also rejected.
            tree.CanSelectFunc = (TreeVM treeVM) =>
            {
                return treeVM.Model != null && treeVM.Model.GetType().Equals(typeof(OpcItem)) && ((OpcItem)treeVM.Model).IsDataItem;
            };
            return tree;
        }
        #endregion //Methods

        #region Properties

        /// <summary>
        /// Gets or sets the Selected OpcItem.
        /// A dependency property that sets the selected OPC item to use.
        /// </summary>
        public OpcItem OpcItem
        {
            get { return (OpcItem)base.GetValue(OpcItemProperty); }
            set { base.SetValue(OpcItemProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Normal Opc Servers.
        /// A dependency property that sets the normal OPC servers to use.
        /// </summary>
        public IEnumerable<IOpcServer> OpcServers
        {
            get { return (IEnumerable<IOpcServer>)base.GetValue(OpcServersProperty); }
            set { base.SetValue(OpcServersProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Data Collector Opc Servers.
        /// A dependency property that sets the data collector OPC servers to use.
        /// </summary>
        public IEnumerable<IOpcServer> DataCollectorServers
        {
            get { return (IEnumerable<IOpcServer>)base.GetValue(DataCollectorServersProperty); }
            set { base.SetValue(DataCollectorServersProperty, value); }
        }
        /// <summary>
        /// Gets all of the Opc Servers.
        /// Combines the normal and the data collector OPC servers.
        /// </summary>
        public IEnumerable<IOpcServer> OpcServersAll
        {
            get 
            {
                // A new list is built on every read, with normal servers first and data collector
                // servers after them. A null source is skipped, and a server present in both
                // sources appears twice.
                List<IOpcServer> all = new List<IOpcServer>();
                if (this.OpcServers != null)
                {
                    all.AddRange(this.OpcServers);
                }
                if (this.DataCollectorServers != null)
                {
                    all.AddRange(this.DataCollectorServers);
                }
                return all;
            }
        }
        /// <summary>
        /// Gets or sets the Opc Server Trees.
        /// A dependency property that sets the OpcServer trees to use.
        /// </summary>
        public IEnumerable<TreeVM> OpcServerTrees
        {
            get { return (IEnumerable<TreeVM>)base.GetValue(OpcServerTreesProperty); }
            set { base.SetValue(OpcServerTreesProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Data Type Filter.
        /// A dependency property that sets the data type filter option.
        /// </summary>
        public DataTypeFilter DataTypeFilter
        {
            get { return (DataTypeFilter)base.GetValue(DataTypeFilterProperty); }
            set { base.SetValue(DataTypeFilterProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Data Type Filters.
        /// A dependency property that sets the data type filter options.
        /// </summary>
        public IList<DataTypeFilter> DataTypes
        {
            get { return (IList<DataTypeFilter>)base.GetValue(DataTypesProperty); }
            set { base.SetValue(DataTypesProperty, value); }
        }
        #endregion //Properties

        #region Callbacks
        #region DependencyPropertyCallbacks

        private static void DependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            OpcComboTreeControl self = (OpcComboTreeControl)sender;
            // OpcServerTrees is left out of these names, so the assignment below re-enters this
            // callback without starting another rebuild.
            if (args.Property.Name.Equals("OpcServers") 
                || args.Property.Name.Equals("DataTypeFilter")
                || args.Property.Name.Equals("DataTypes")
                || args.Property.Name.Equals("OpcServersAll")
                || args.Property.Name.Equals("DataCollectorServers"))
            {
                // The trees are rebuilt wholesale, so the new collection replaces the old TreeVM
                // objects and any state they held. The control's own Dispatcher is handed to each
                // TreeVM.
                self.OpcServerTrees = new ObservableCollection<TreeVM>(OpcComboTreeControl.ConvertToTreeVM(self.Dispatcher, self.OpcServersAll, self.DataTypes));
            }
        }
        #endregion //DependencyPropertyCallbacks

        #endregion //Callbacks
    }
}
