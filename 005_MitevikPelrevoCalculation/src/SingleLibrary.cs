/*
 * Holds a library's calculation groups and details and creates calculation instances from a
 * reference. A reference is matched against each detail's CRef, FRef and KRef, and the first match
 * creates the instance. The filtered properties return sorted copies of the details that have a
 * given kind of reference.
 */
using System;

namespace Mitevik.Pelrevo.Calculation
{
    public class SingleLibrary : ICalculationLibrary
    {
        #region Fields
        private CalculationGroupList calculationGroups;
        private CalculationDetailList calculationDetails;
        #endregion

        #region Constructors
        public SingleLibrary()
        {
            this.calculationGroups = new CalculationGroupList();
            this.calculationDetails = new CalculationDetailList();
        }
        #endregion

        #region Public Methods
        public ICalculation CreateInstance(string calculationReference)
        {
            // The first detail whose CRef, FRef or KRef equals the reference wins; this match is
            // case-sensitive, unlike the k prefix test below.
            ICalculationDetails calculationDetails = this.calculationDetails.Find(c => calculationReference.Equals(c.CRef) || calculationReference.Equals(c.FRef) || calculationReference.Equals(c.KRef));
            if(calculationDetails != null)
            {
                if(calculationReference.StartsWith("k", StringComparison.InvariantCultureIgnoreCase))
                {
                    // This class sets the flag but does not clear it, so it stays set on that
                    // details object.
                    calculationDetails.LoadingFromKims = true;
                }
                return calculationDetails.CreateInstance();
            }

            // Unknown references give null rather than an error.
            return null;
        }
        #endregion

        #region Properties
        public ICalculationGroupList CalculationGroups
        {
            get
            {
                return this.calculationGroups;
            }
        }
        /// <summary>
        /// Returns the stored list itself, so its contents and order are those of the library.
        /// </summary>
        public ICalculationDetailsList AllCalculations
        {
            get { return this.calculationDetails; }
        }
        public ICalculationDetailsList AllKCalculations
        {
            get
            {
                // Each read builds a new list of the details that have a KRef and sorts it by KRef
                // with culture-sensitive string comparison; the stored list is not reordered here.
                var temp = new CalculationDetailList(this.calculationDetails.FindAll(c => { return !String.IsNullOrEmpty(c.KRef); }));
                temp.Sort((x, y) => { return x.KRef.CompareTo(y.KRef); });
                return temp;
            }
        }
        public ICalculationDetailsList AllFCalculations
        {
            get
            {
                // Same as above, keyed on FRef.
                var temp = new CalculationDetailList(this.calculationDetails.FindAll(c => { return !String.IsNullOrEmpty(c.FRef); }));
                temp.Sort((x, y) => { return x.FRef.CompareTo(y.FRef); });
                return temp;
            }
        }

        public ICalculationDetailsList AllUncertaintyCalculations
        {
            get
            {
                var temp = new CalculationDetailList(this.calculationDetails.FindAll(calc => { return !string.IsNullOrEmpty(calc.UncertaintyRef); }));
                temp.Sort((x, y) => { return x.UncertaintyRef.CompareTo(y.UncertaintyRef); });
                return temp;
            }
        }
        #endregion
    }
}
