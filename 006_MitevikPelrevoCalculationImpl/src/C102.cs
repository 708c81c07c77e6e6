/*
 * Sets up a calculation whose own setup adds only a tolerance input; its options, intermediates
 * and outputs come from callers through the Add methods. The constructor copies the constant
 * metadata onto the base properties. Options go into a single multiple-option group. Intermediates
 * and outputs are handed to the base class one by one. RemoveAllOutputs walks every output group
 * and removes each output by group and id.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C102 : Calculation
    {
        #region Declerations

        public const string CalcTitle = "Uncertainty validation";
        public const string CalcCRef = "C102";
        public const string CalcFRef = null;
        public const string CalcKRef = "K900";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "09/08/2021";



        #endregion

        #region Constructors
        public C102()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the parse read the first number as the day and the second as
            // the month, whatever the machine's culture is.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

        }

        #endregion


        protected override void InitActivations()
        {
        }

        protected override void InitConstants()
        {
        }

        protected override void InitInputs()
        {
            // The tolerance is the only input; it defaults to zero and is entered in %.
            base.AddInput("Inputs", "UncTol", "Uncertainty Tolerance", 0d, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitOutputs()
        {
        }
        public override void AddOptionsToCalc(List<Tuple<string, string, bool>> OptionsList)
        {
            // With an empty list, no "Calculations" group is created at all.
            if (OptionsList.Count > 0)
            {
                OptionGroup ogCalcs = AddOptionGroup(OptionGroupType.MultipleOption, "Calculations", "Calculations", true);


                foreach (Tuple<string, string, bool> t in OptionsList)
                {
                    ogCalcs.AddNamedOption(t.Item1, t.Item2, t.Item3);
                }
            }
        }

        public override void AddIntermediatesToCalc(List<IOutput> intermediates)
        {


            foreach (IOutput item in intermediates)
            {

                // Each item must be a concrete Output; any other IOutput implementation makes this
                // cast throw InvalidCastException.
                base.AddIntermediate((Output)item);
            }

        }



        public override void AddOutputsToCalc(List<IOutput> outputs)
        {

            foreach (IOutput output in outputs)
            {

                // The same cast rule applies here: an IOutput that is not an Output throws before
                // anything is added.
                base.AddOutput((Output)output, true);

            }

        }




        public override void RemoveAllOutputs()
        {

            foreach (IOutputGroup item in OutputGroups)
            {

                foreach (IOutput output in item.Outputs)
                {
                    // A group whose id is a single space is addressed as "Default" when removing;
                    // any other id is passed on unchanged.
                    string groupname = (item.Id == " ") ? "Default" : item.Id;
                    RemoveOutput(groupname, output.Id);

                }


            }

        }

    }



}
