/*
 * A numeric calculation input that keeps its value both in the base parameter and in a unit object
 * indexed by the current units enum. Setting Value or Units pushes the value into that unit
 * object, clears stored warnings and raises change notifications. InputWarning prefers a supplied
 * warning callback over the first entry in Warnings. CreateMultiple makes indexed copies whose
 * change events are relayed through the original.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation
{
    public class Input : IOParameter<Input>, IInput
    {
        private UnitTypeBase unit;
        private Enum units;
        private Func<string> warningMethod;
        private WarningSeverity warningSeverity;
        private bool risingFallingInput;
        public Input(string id, double value, bool active)
            : this(id, value, active, new UTNone(), NoneUnits.None) { }
        public Input(string id, double value, bool active, UnitTypeBase unitType, Enum units, Func<string> warningMethod = null) :
            base(id,active)
        {
            // Value is set before the unit is stored, so the Value setter skips its unit write
            // here; the Units assignment below then writes the value into the unit.
            this.Value = value;
            this.unit = unitType;
            this.Units = units;
            this.warningMethod = warningMethod;
            warningSeverity = WarningSeverity.Critical;
        }

        public override Input CreateMultiple(int index)
        {
            // The copy gets a fresh unit instance and an id with the index appended, so for Id "P"
            // and index 2 the id is "P2".
            Input result = new Input(Id + index, Value, true, InputUnit.NewInstance(), units);

            if(UseIndexForMultipleName)
            {
                result.Name = string.Empty + index;
            } 
            else
            {
                result.Name = Name + index;
            }
            
            // Changes on each copy raise the same property names on this input, so one subscriber
            // on the original hears all copies.
            result.PropertyChanged += RelayPropertyChanged;
            return result;
        }

        private void RelayPropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs args)
        {
            OnPropertyChanged(args.PropertyName);
        }

        public Enum GetSiUnit()
        {
            return InputUnit.SiUnit;
        }

        public void FireWarningMethod()
        {
            OnPropertyChanged("InputWarning");
        }

        public Input Clone()
        {
            // Fields are set directly, skipping the Units setter, so the clone's value stays 0 and
            // is not written into the unit object.
            return new Input(Id, 0, true) { unit = this.unit, units = this.units };
        }

        private bool isRangable = true;

        public override double Value
        {
            get { return base.Value; }
            set
            {
                // Assigning the current value does nothing: no notifications are raised and no
                // warnings are cleared.
                if (base.Value != value)
                {
                    // The unit receives the value before clamping. With a range of 0 to 10 and
                    // EnforceRange on, setting 12 stores 12 in the unit but 10 in Value.
                    if (InputUnit != null && Units != null)
                        InputUnit[Units] = value;

                    // If we are asked to enforce ranges as per KIMS code - we enforce
                    // This is not done in calculations as the WPF code saves calcualtions 
                    // and so sweeps may use values outside the range.
                    if (ValidRange != null && EnforceRange)
                    {
                        if (value < ValidRange.MinValue)
                            value = (double)ValidRange.MinValue;
                        else if (value > ValidRange.MaxValue)
                            value = (double)ValidRange.MaxValue;
                    }

                    base.Value = value;
                    // InputWarning is notified before the warnings are cleared; ClearWarnings then
                    // raises Warnings.
                    OnPropertyChanged("InputWarning");
                    ClearWarnings();
                }
            }
        }

        /// <summary>
        /// The value in the current Units.
        /// </summary>
        public double DoubleValue
        {
            get { return Value; }
            set { Value = value; }
        }

        public override UnitTypeBase Unit { get { return InputUnit; } }

        public UnitTypeBase InputUnit
        {
            get { return unit; }
            set
            {
                unit = value;
            }
        }

        public Enum Units
        {
            get { return units; }
            set
            {
                if (units != value)
                {
                    units = value;
                    InputUnit[Units] = this.Value;
                    ClearWarnings();
                    OnPropertyChanged("Units");
                    OnPropertyChanged("InputWarning");
                }
            }
        }

        public bool RisingFallingInput
        {
            get { return risingFallingInput; }
            set
            {
                risingFallingInput = value;
            }
        }

        public string InputWarning
        {
            get
            {
                String result = string.Empty;
                if (warningMethod != null)
                    result = warningMethod();

                // Warnings lists an out-of-range warning first, so that description wins over any
                // warning added with AddWarning.
                if (String.IsNullOrEmpty(result) && Warnings.Count > 0)
                    result = Warnings[0].Description;

                return result;

            }
        }

        public WarningSeverity WarningSeverity
        {
            get { return warningSeverity; }
            set
            {
                if (warningSeverity != value)
                {
                    warningSeverity = value;
                    OnPropertyChanged("WarningSeverity");
                }
            }
        }
        public string Description { get; set; }
        public Func<string> WarningMethod { set { warningMethod = value; } }

        public bool IsRangable
        {
            get { return isRangable; }
            set
            {
                isRangable = value;
                OnPropertyChanged("IsRangable");
            }
        }

        public bool EnforceRange { get; set; }
    }
}
