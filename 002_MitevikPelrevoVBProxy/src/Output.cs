using System;
using System.ComponentModel;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    /// <summary>
    /// Wraps one COM output, intermediate or constant item. The value is cached after the first
    /// read until Reset clears it; all other properties are read from COM on every call.
    /// </summary>
    public class Output : IOutput, INotifyPropertyChanged, IVbDomainObject
    {
        private readonly Calculation owner;
        private readonly bool isConstant;
        private double? value;
        bool activeOutput = true;
        object output;

        public Output(Calculation owner, object output, bool isConstant)
        {
            this.owner = owner;
            this.output = output;
            this.isConstant = isConstant;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id
        {
            get
            {
                object[] param1 = { };
                return (string)output.GetType().InvokeMember("ParamName", BindingFlags.GetProperty, null, output, param1);
            }
        }

        public string Name
        {
            get
            {
                object[] param1 = { };
                return (string)output.GetType().InvokeMember("DisplayName", BindingFlags.GetProperty, null, output, param1);
            }
        }

        /// <summary>
        /// An output or intermediate first lets its calculation run when an input has changed, so
        /// the value read from COM is the current result. Constants are read as they are.
        /// </summary>
        public double Value
        {
            get
            {
                if (!value.HasValue)
                {
                    if (!isConstant)
                        owner.Calculate();
                    object[] param1 = { };
                    this.value = (double)output.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, output, param1);
                }
                return value.Value;
            }
        }

        /// <summary>
        /// Gets or sets the units for an output; COM then gives the value in the new units.
        /// </summary>
        public Enum Units
        {
            get
            {
                return UnitConverterHelper.FromVB(output);
            }
            set
            {
                UnitConverterHelper.ToVB(value, output);
                OnPropertyChanged("Units");
                Reset();
            }
        }

        public bool IsActive
        {
            get { return activeOutput; }
            set { activeOutput = value; }
        }

        public void Activate(object activator)
        {
            IsActive = true;
        }

        public void Deactivate(object activator)
        {
            IsActive = false;
        }

        public string GroupName
        {
            get
            {
                object[] param1 = { };
                return (string)output.GetType().InvokeMember("GroupName", BindingFlags.GetProperty, null, output, param1);
            }
        }

        public string GroupDisplayName
        {
            get
            {
                object[] param1 = { };
                return (string)output.GetType().InvokeMember("GroupDisplayName", BindingFlags.GetProperty, null, output, param1);
            }
        }

        public string ParentName
        {
            get { return GroupDisplayName; }
        }

        public string FullName
        {
            get { return ParentName + "__" + Name; }
        }

        /// <summary>
        /// Drops the cached value so the next read takes it from COM again.
        /// </summary>
        public void Reset()
        {
            value = null;
            OnPropertyChanged("Value");
        }

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public void FireWarningMethod()
        {
            //not available in PELREVO 1.0, do nothing..
        }
    }
}
