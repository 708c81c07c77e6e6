/*
 * Wraps any object as a bindable node that raises PropertyChanged for Name, IsSelected, IsExpanded
 * and a replaced Children list. A node built by the one-argument constructor has no loader, so it
 * never gets children unless Children is assigned. Here the dispatcher is only handed down to
 * child nodes.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Threading;

namespace Mitevik.Base.Control
{
    /// <summary>
    /// A node of a picker tree. Its children are loaded from its model by the child loader when
    /// first read, and inherit the loader and the CanSelectFunc of their parent. A node that
    /// CanSelectFunc refuses stays unselected.
    /// </summary>
    public class TreeVM : INotifyPropertyChanged
    {
        private readonly Func<object, IEnumerable> childLoader;
        private ObservableCollection<TreeVM> children;
        private string name;
        private bool isSelected;
        private bool isExpanded;

        public TreeVM(object model)
            : this(model, null, null)
        {
        }

        public TreeVM(object model, Dispatcher dispatcher, Func<object, IEnumerable> childLoader)
        {
            Model = model;
            Dispatcher = dispatcher;
            this.childLoader = childLoader;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Model { get; private set; }

        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Children copy the rule when they are built, so changing it later leaves already loaded
        /// children with the old rule.
        /// </summary>
        public Func<TreeVM, bool> CanSelectFunc { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool CanSelect
        {
            get { return CanSelectFunc == null || CanSelectFunc(this); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Asking to select a node that its rule refuses stores false but still raises the
                // change, so a bound view drops the selection.
                isSelected = value && CanSelect;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public ObservableCollection<TreeVM> Children
        {
            get
            {
                // The empty collection is stored before the loader runs, so loading happens at
                // most once. A loader that throws leaves this node with an empty or partly filled
                // list on every later read.
                if (children == null)
                {
                    children = new ObservableCollection<TreeVM>();
                    IEnumerable models = childLoader != null ? childLoader(Model) : null;
                    if (models != null)
                    {
                        foreach (object model in models)
                        {
                            children.Add(new TreeVM(model, Dispatcher, childLoader) { Name = NameOf(model), CanSelectFunc = CanSelectFunc });
                        }
                    }
                }
                return children;
            }
            set
            {
                // Assigning replaces the loaded list. Assigning null makes the next read load from
                // the loader again.
                children = value;
                OnPropertyChanged("Children");
            }
        }

        /// <summary>
        /// The model's Name property where it has one, else its text.
        /// </summary>
        private static string NameOf(object model)
        {
            if (model == null)
                return string.Empty;

            // Finds a public property called Name whose type is string, so an OpcItem shows its
            // Name. A model whose Name has another type falls back to ToString, and a null Name
            // gives a null display name.
            PropertyInfo nameProperty = model.GetType().GetProperty("Name", typeof(string));
            if (nameProperty != null)
                return (string)nameProperty.GetValue(model, null);

            return model.ToString();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
