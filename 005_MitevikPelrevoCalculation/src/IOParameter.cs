/*
 * Base for double-valued parameters that adds a valid range and warnings on top of Parameter.
 * Warnings merges a range check computed on each read with warnings added through AddWarning.
 * Those added warnings stay until a derived class calls ClearWarnings.
 */
using System;
using System.Collections.Generic;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation
{
    public abstract class IOParameter<T> : Parameter<double, T>, IParameter 
        where T : Parameter<double,T>
    {
        private List<IWarning> warnings;
        private Range validRange;

        public IOParameter(string id, bool active) : base(id, active)
        {
            warnings = new List<IWarning>();
        }
        
        public Range ValidRange
        {
            get { return this.validRange; }
            set { this.validRange = value; }
        }

        public void AddWarning(Enum warningType)
        {
            warnings.Add(new Warning(warningType, this));
        }

        public IWarningList Warnings
        {
            get
            {
                WarningList result = new WarningList();
                // The out-of-range warning is recomputed on every read against the unit supplied
                // by the derived class, and it always comes first in the result.
                if (ValidRange != null && !ValidRange.IsValid(Unit))
                    result.Add(new Warning(WarningType.OutofRange, this));

                try
                {
                    result.AddRange(warnings);
                }
                catch (Exception)
                {
                }
                return result;
            }
        }                       

        protected void ClearWarnings()
        {
            this.warnings.Clear();
            OnPropertyChanged("Warnings");
        }

        public abstract UnitTypeBase Unit { get; }
    }
}
