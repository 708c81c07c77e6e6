/*
 * Represents a calculated output whose number comes lazily from a delegate, either one without
 * arguments or one that takes the output itself. Construction marks the output dirty, and the
 * first read of Value or OutputUnit runs SetValueAndUnit. That method evaluates the delegate,
 * stores the result under the unit type's SI unit and clears the flag, and Value then reads the
 * result back in the chosen Units. Setting IsDirty back to true clears the warnings and forces the
 * next read to recompute. Warnings come from an optional delegate or from the first stored
 * warning, and change notifications let a bound display refresh.
 */
using System;
using Mitevik.UnitConverter;
namespace Mitevik.Pelrevo.Calculation
{
    public class Output : IOParameter<Output>, IOutput
    {
        #region Fields
        /// <summary>
        /// True until the delegate has been evaluated; reads of Value and OutputUnit recompute
        /// while it is set.
        /// </summary>
        private bool isDirty;
        private Func<double> func;
        /// <summary>
        /// The constructors set at most one of func and funcWithOutput; SetValueAndUnit uses func
        /// when it is present and funcWithOutput otherwise.
        /// </summary>
        private Func<Output, double> funcWithOutput;
        private Func<string> warningMethod;
        private UnitTypeBase outputUnit;
        private Enum units;
        private WarningSeverity warningSeverity;

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves both delegates, the unit and the dirty flag unset; Clone uses this constructor
        /// and fills in the unit itself.
        /// </summary>
        public Output(string id, bool isActive)
            : base(id, isActive)
        {

        }
        /// <summary>
        /// Outputs without a unit use UTNone with NoneUnits.None as the display unit.
        /// </summary>
        public Output(string id, Func<double> func, bool isActive)
            : this(id, func, isActive, new UTNone(), NoneUnits.None, null)
        {

        }
        public Output(string id, Func<Output, double> funcWithOutput, bool isActive)
            : this(id, funcWithOutput, isActive, new UTNone(), NoneUnits.None, null)
        {

        }
        public Output(string id, Func<double> func, bool isActive, UnitTypeBase outputUnit, Enum units, Func<string> warningMethod = null)
            : base(id, isActive)
        {
            this.func = func;
            this.isDirty = true;
            this.outputUnit = outputUnit;
            // Goes through the Units setter, which ignores null and raises change events.
            this.Units = units;
            this.warningMethod = warningMethod;
            this.warningSeverity = WarningSeverity.None;
        }
        public Output(string id, Func<Output, double> funcWithOutput, bool isActive, UnitTypeBase outputUnit, Enum units, Func<string> warningMethod = null)
            : base(id, isActive)
        {
            this.funcWithOutput = funcWithOutput;
            this.isDirty = true;
            this.outputUnit = outputUnit;
            this.Units = units;
            this.warningMethod = warningMethod;
            this.warningSeverity = WarningSeverity.None;
        }
        #endregion

        #region IOParameter Members
        /// <summary>
        /// Notifies every displayed property at once, so a view re-reads the value, unit, warning
        /// and rounded value.
        /// </summary>
        public void RaisePropertyChanged()
        {
            OnPropertyChanged("Value");
            OnPropertyChanged("OutputUnit");
            OnPropertyChanged("Units");
            OnPropertyChanged("OutputWarning");
            OnPropertyChanged("WarningSeverity");
            OnPropertyChanged("SignificantFiguresValue");
        }
        #endregion
        #region IParameter Members
        public void SetValueAndUnit()
        {
            // Cleared before evaluating, so a funcWithOutput that reads this output's Value gets
            // the stored result instead of recursing back here.
            this.isDirty = false;
            var temp = 0.0;
            if (this.func != null)
            {
                temp = this.func();
            }
            else
            {
                temp = this.funcWithOutput(this);
            }
            // The delegate's result is taken as SI and stored under the SI unit; Value reads it
            // back under Units.
            this.outputUnit[this.outputUnit.SiUnit] = temp;
            base.Value = temp;

        }
        /// <summary>
        /// Each multiple shares the delegate and units but gets its own unit instance and an id
        /// with the index appended, so "Out" and 2 give "Out2"; the warning delegate is not carried
        /// over.
        /// </summary>
        public override Output CreateMultiple(int index)
        {
            Output temp = new Output(this.Id + index.ToString(), this.func, true, this.Unit.NewInstance(), this.units);
            if (this.func != null)
            {
                temp = new Output(this.Id + index.ToString(), this.func, true, this.Unit.NewInstance(), this.units);
            }
            else
            {
                temp = new Output(this.Id + index.ToString(), this.funcWithOutput, true, this.Unit.NewInstance(), this.units);
            }

            return temp;
        }
        public Enum GetSiUnit()
        {
            return this.outputUnit.SiUnit;
        }
        /// <summary>
        /// Raising OutputWarning makes a bound view read it again, which re-runs the warning
        /// delegate.
        /// </summary>
        public void FireWarningMethod() 
        {
            this.OnPropertyChanged("OutputWarning");
        }
        #endregion

        #region IOOutput Members
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                // Only a change to true clears the warnings; the value itself is recomputed lazily
                // on the next read.
                if (this.isDirty != value)
                {
                    this.isDirty = value;
                    if (value == true)
                    {
                        this.ClearWarnings();
                    }
                }
            }
        }
        public override UnitTypeBase Unit
        {
            get
            {
                return this.OutputUnit;
            }
        }
        public override double Value
        {
            get
            {
                if (this.isDirty)
                {
                    this.SetValueAndUnit();
                }
                // Read in the currently selected Units, so the same stored result shows a
                // different number after Units changes.
                return this.OutputUnit[this.Units];
            }
            // Assignments are ignored; the value only comes from the delegate.
            set { }
        }
        /// <summary>
        /// The value in the current Units.
        /// </summary>
        public double DoubleValue
        {
            get { return this.Value; }
        }
        public double SignificantFiguresValue
        {
            get
            {
                if (this.Value != 0)
                {
                    // Rounds to six significant figures: for 1234.56789, log10 gives 3.09, so
                    // factor is 10^4, 0.123456789 rounds to 0.123457, and the result is 1234.57.
                    // Zero is handled separately because its log10 is negative infinity.
                    double factor = Math.Pow(10d, Math.Floor(Math.Log10(Math.Abs(this.Value))) + 1d);
                    return factor * Math.Round(this.Value / factor, 6);
                }
                else
                {
                    return 0;
                }
            }
        }
        public UnitTypeBase OutputUnit
        {
            get
            {
                if (this.isDirty)
                {
                    this.SetValueAndUnit();
                }
                return this.outputUnit;
            }
            set
            {
                this.outputUnit = value;
            }
        }
        public Enum Units
        {
            get { return this.units; }
            set
            {
                // A null unit is ignored; a real change re-raises Value and
                // SignificantFiguresValue because the displayed number changes with the unit.
                if (this.units != value)
                {
                    if (value != null)
                    {
                        this.units = value;
                        this.OnPropertyChanged("Units");
                        this.OnPropertyChanged("Value");
                        OnPropertyChanged("SignificantFiguresValue");
                    }
                }
            }
        }

        /// <summary>
        /// The delegate's message takes precedence; an empty or missing message falls back to the
        /// first stored warning's Description. Each read also raises WarningSeverity.
        /// </summary>
        public string OutputWarning {
            get {
                string temp = string.Empty;
                if (this.warningMethod != null)
                {
                    temp = this.warningMethod();
                }
                if(string.IsNullOrEmpty(temp) &&this.Warnings.Count > 0)
                {
                    temp = this.Warnings[0].Description;
                }
                OnPropertyChanged("WarningSeverity");
                return temp;
            }
        }
        public WarningSeverity WarningSeverity {
            get { return this.warningSeverity; }
            set
            {
                if (this.warningSeverity != value)
                {
                    this.warningSeverity = value;
                    this.OnPropertyChanged("WarningSeverity");
                }
            }
        }


        public Func<string> WarningMethod {
            set { this.warningMethod = value; }
        }
        #endregion

        /// <summary>
        /// The copy has no delegate and is not dirty, so its Value reads the SI value copied here,
        /// given back in the same Units.
        /// </summary>
        public Output Clone()
        {
            Output cloneOutput = new Output(this.Id, true);
            cloneOutput.outputUnit = this.outputUnit.NewInstance();
            cloneOutput.units = this.units;
            cloneOutput.Value = this.Value;
            cloneOutput.outputUnit[cloneOutput.outputUnit.SiUnit] = this.OutputUnit[this.OutputUnit.SiUnit];
            return cloneOutput;
        }
    }
}
