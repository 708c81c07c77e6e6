/*
 * A named group of calculation details that hands out sorted views filtered to entries with a K, F
 * or uncertainty reference. Each view is a new list, but it holds the same detail objects as the
 * group.
 */
using Mitevik.Licensing.Abstraction;
using System;
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation
{
    public class CalculationGroup : ICalculationGroup
    {
        private CalculationDetailList calculationDetails;
        private ILicenseCheck licenseCheck;
        public CalculationGroup()
        {
            calculationDetails = new CalculationDetailList();
            this.licenseCheck = Mitevik.Licensing.Abstraction.Licensing.CreateLicenseCheck();
        }

        public CalculationGroup(string name, IEnumerable<ICalculationDetails> calculationDetails)
            : this()
        {
            this.Name = name;
            this.calculationDetails.AddRange(calculationDetails);
        }

        public string Name { get; set; }

        public ICalculationDetailsList CalculationDetails
        {
            get { return calculationDetails; }
        }

        public ICalculationDetailsList KCalculations
        {
            get 
            {
                CalculationDetailList calculations = new CalculationDetailList(calculationDetails.FindAll(c => !String.IsNullOrEmpty(c.KRef)));
                // The sort uses culture-aware string CompareTo, which compares character by
                // character, so "K10" sorts before "K9".
                calculations.Sort((x,y) => x.KRef.CompareTo(y.KRef));
                foreach(var calc in calculations)
                {
                    // Reading KCalculations changes state. Every K entry in the group is unlocked,
                    // then a K900 entry is locked again if its K reference fails validation. This
                    // overrides any earlier lock result on those shared objects.
                    calc.Locked = false;
                    if(calc.KRef == "K900" && !this.licenseCheck.ValidPlugin(calc.KRef))
                    {
                        calc.Locked= true;
                    }
                }
                return calculations;
            }
        }

        public ICalculationDetailsList FCalculations
        {
            get 
            {
                // Null or empty references are filtered out first, so the sort never compares a
                // null FRef.
                CalculationDetailList calculations = new CalculationDetailList(calculationDetails.FindAll(c => !String.IsNullOrEmpty(c.FRef)));
                calculations.Sort((x,y) => x.FRef.CompareTo(y.FRef));
                return calculations;
            }
        }
        public ICalculationDetailsList UncertaintyCalculations
        {
            get
            {
                CalculationDetailList calculations = new CalculationDetailList(calculationDetails.FindAll(c => !String.IsNullOrEmpty(c.UncertaintyRef)));
                calculations.Sort((x, y) => x.UncertaintyRef.CompareTo(y.UncertaintyRef));
                return calculations;
            }
        }
    }
}
