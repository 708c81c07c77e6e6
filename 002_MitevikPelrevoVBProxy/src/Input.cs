/*
 * Wraps one late-bound calculation parameter as an IInput, reading names, group names and the SI
 * value from the object on every access and caching only the displayed value. Writes to Value,
 * SiValue or Units go to the object and then call the reset callback supplied by the owner, which
 * in Calculation flags a recalculation. Activation state and the rising/falling flag live only on
 * the wrapper.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.VBProxy
{

    public class Input : IInput, INotifyPropertyChanged, IVbParam, IVbDomainObject
    {
         private readonly ResetCalulation resetCalculation;
        /// <summary>
        /// Cache of the parameter's Value; null means the next read fetches it from the object.
        /// </summary>
        private double? value;
        /// <summary>
        /// Set at construction when the parameter's ParamName is "RFFlag", otherwise false until
        /// assigned through the property.
        /// </summary>
        bool risingFallingInput;
        /// <summary>
        /// Inputs start active.
        /// </summary>
        bool activeInput = true;
        object input;
        public Input(object input, SetGroupActivation setGroupActivation,
                     SetInputActivation setInputActivation, ResetCalulation resetCalculation)
        {
            this.input = input;
            this.resetCalculation = resetCalculation;
            // Reading Id queries the object, so the wrapped parameter must already expose
            // ParamName when the wrapper is built.
            if (Id == "RFFlag")
                risingFallingInput = true;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public string Id
        {
            get
            {
                object[] param1 = { };
                string vbId = (string)input.GetType().InvokeMember("ParamName",
                                         BindingFlags.GetProperty, null, input, param1);
                return vbId;
            }
        }

        public string Name
        {
            get
            {

                object[] param1 = { };
                string vbDisplayName = (string)input.GetType().InvokeMember("DisplayName",
                                         BindingFlags.GetProperty, null, input, param1);
                return vbDisplayName;
            }
        }

        public double Value
        {
            get
            {
                // While the cache is empty, the value is read from COM. After that, the cached
                // value is returned until the Units or SiValue setter clears it.
                if (!value.HasValue)
                {
                    object[] param1 = { };
                    double tempvalue = (double)input.GetType().InvokeMember("Value",
                                      BindingFlags.GetProperty, null, input, param1);
                    tempvalue = (double)input.GetType().InvokeMember("Value",
                                      BindingFlags.GetProperty, null, input, param1);
                    this.value = tempvalue;
                }
                return value.Value;
            }
            set
            {
                // Compared with the cache, not the object, so with an empty cache every assignment
                // is written. On a change the value is cached, written, announced and then the
                // reset callback runs.
                if (value != this.value)
                {
                    this.value = value;
                    object[] paramMembers = { value };
                    input.GetType().InvokeMember("Value", BindingFlags.SetProperty, null,
                                                input, paramMembers);
                    input.GetType().InvokeMember("Value", BindingFlags.SetProperty, null,
                                                input, paramMembers);
                    OnPropertyChanged("Value");

                    resetCalculation();
                }
            }
        }

        public double SiValue
        {
            get
            {
                object[] param1 = { };
                double sivalue = (double)input.GetType().InvokeMember("SIValue", BindingFlags.GetProperty, null, input, param1);
                return sivalue;
            }
            // Unlike Value, this setter raises no property-changed event, and equal values cause
            // neither a write nor a reset.
            set
            {
                //set the si value
                object[] param1 = { };
                double isSame = (double)input.GetType().InvokeMember("SIValue", BindingFlags.GetProperty, null, input, param1);
                //only change it if its different..
                if (value == isSame)
                    return;

                object[] paramMembers = { value };
                input.GetType().InvokeMember("SIValue", BindingFlags.SetProperty, null,
                                            input, paramMembers);
                this.value = null;//reset local var to get new vb value
                resetCalculation();
            }
        }

        /// <summary>
        /// Gets or sets the untis for an input
        /// </summary>
        public Enum Units
        {
            get
            {
                return UnitConverterHelper.FromVB(input);
            }
            // Reading Value returns the cached number if one is held, otherwise the object's;
            // clearing the cache makes the assignment count as a change, so that same number is
            // written back after the unit change, Value is announced, and the reset callback runs
            // twice, once from the Value setter and once here.
            set
            {
                UnitConverterHelper.ToVB(value, input);
                OnPropertyChanged("Units");//make sure we fire this before we change the value
                //make sure the correct type of value will we calc
                double v = this.Value; 
                this.value = null;//reset local var to get new vb value
                this.Value = v;//set this back
                resetCalculation();
            }
        }

        /// <summary>
        /// Gets or sets whether the input is a rising/falling input
        /// </summary>
        public bool RisingFallingInput
        {
            get
            {
                return risingFallingInput;
            }
            set
            {
                risingFallingInput = value;
            }
        }

        /// <summary>
        /// A plain flag with no event or check; Calculation.SetInputActivation decides when it
        /// changes, while Activate and Deactivate set it directly and ignore their argument.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return activeInput;
            }
            set { activeInput = value; }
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
                string vbGroupName = (string)input.GetType().InvokeMember("GroupName", BindingFlags.GetProperty, null, input, param1);
                return vbGroupName;
            }
        }

        /// <summary>
        /// Calculation.InputGroups uses this as its grouping key, so inputs sharing this text fall
        /// into one group.
        /// </summary>
        public string GroupDisplayName
        {
            get
            {
                object[] param1 = { };
                string vbGroupName = (string)input.GetType().InvokeMember("GroupDisplayName", BindingFlags.GetProperty, null, input, param1);
                return vbGroupName;
            }
        }

        public string ParentName
        {
            get
            {
                return GroupDisplayName;
            }
        }

        /// <summary>
        /// ParentName and Name joined by two underscores: group "Inlet" and name "Pressure" give
        /// "Inlet__Pressure".
        /// </summary>
        public string FullName
        {
            get
            {
                return ParentName + "__" + Name;
            }
        }

        protected void OnPropertyChanged(string name)
        {
            //fire property changed event
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public Enum GetSiUnit()
        {
            return UnitConverterHelper.GetSiUnit(input);
        }
        #region Invalid Input Manager

        public void FireWarningMethod()
        {
            //not available in PELREVO 1.0, do nothing..
        }
        #endregion
        #region WarningManager
        /// <summary>
        /// These inputs carry no warnings. Severity is always None, the setter ignores its value,
        /// and InputWarning is always empty.
        /// </summary>
        public WarningSeverity WarningSeverity
        {
            get
            {
                return WarningSeverity.None;
            }
            set
            {
            }
        }
        public string InputWarning
        {
            get {return String.Empty;}
        }
        #endregion
    }
}
