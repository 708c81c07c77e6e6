/*
 * Compares repeated analyser runs against a reference gas. The user enters a 17-component
 * reference composition and up to ten run compositions, and picks how many runs count through the
 * Runs radio group. Each composition is summed, and every component is divided by that sum, giving
 * normalised intermediates. Calculation then groups the active runs' normalised values by
 * component, taking the spread across runs and the gap between their mean and the normalised
 * reference, and looks up tolerance bands from the mean. InitActivations looks up groups made by
 * the other Init methods, so it only works once they have run.
 */
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C321: Calculation
    {
        public const string CalcTitle = "ASTM D1945 Gas Calibration";
        public const string CalcCRef = "C321";
        public const string CalcFRef = null;
        public const string CalcKRef = "K321";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "22/07/2021";

        public C321()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
        }

        /// <summary>
        /// Option i switches on runs 1 to i. For example, selecting 3 activates every input and
        /// per-component intermediate of Run 1, Run 2 and Run 3, while runs 4 to 10 stay inactive.
        /// </summary>
        protected override void InitActivations()
        {
            for (var i = 1; i <= 10; i++)
            {
                var option = GetOptionGroup("Runs").GetOption(i.ToString());
                for (var j = 1; j <= i; j++)
                {
                    var calGaseInputGroup = GetInputGroup($"Run {j}");
                    var calGaseOutputGroup = GetIntermediateGroup($"Run {j}");

                    foreach (var input in calGaseInputGroup.Inputs)
                    {
                        var inputActive = (Input)input;

                        option.Activates(inputActive);
                    }

                    foreach (var output in calGaseOutputGroup.Outputs)
                    {
                        var intermediateActive = (Output)output;

                        option.Activates(intermediateActive);
                    }

                    // Also activates the run's composition total, registered with the id Run j,
                    // and its normalised total Run{j}TotalNorm. Both sit outside the Run j
                    // intermediate group, so the loops above do not reach them.
                    option.Activates(GetIntermediate($"Run {j}"));

                    option.Activates(GetIntermediate($"Run{j}TotalNorm"));
                }
            }
        }
        protected override void InitConstants()
        {
            
        }

        protected override void InitInputs()
        {
            AddInput("Calibration Gas", "meth", "Methane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "eth", "Ethane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "prop", "Propane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "ibut", "iso-Butane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "nbut", "n-Butane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "neopen", "neo-Pentane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "ipen", "iso-Pentane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "npen", "n-Pentane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "nhex", "n-Hexane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "nhep", "n-Heptane", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "co2", "Carbon Dioxide", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "n", "Nitrogen", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "h2s", "Hydrogen Sulfide", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "c6", "C6+", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "c7", "C7+", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "c8", "C8+", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Calibration Gas", "c9", "C9+", 0, true, new UTFactor(), FactorUnits.PerCent);

            // Clones each reference component into ten run groups with the run number appended to
            // the id. Methane becomes meth1 to meth10 and carbon dioxide co21 to co210;
            // Calculation relies on this suffix to group runs back by component.
            for (var i = 1; i <= 10; i++)
            {
                var calibrationGas = GetInputGroup("Calibration Gas");
                foreach(var input in calibrationGas.Inputs)
                {
                    AddInput($"Run {i}", $"{input.Id}{i}", input.Name, 0, false, new UTFactor(), FactorUnits.PerCent);
                }
            }
        }

        protected override void InitIntermediates()
        {
            // The reference group gets its total under the id Calibration Gas, a normalised total,
            // and one normalised value per component in an intermediate group that also bears the
            // id Calibration Gas.
            var calGaseInputGroup = GetInputGroup("Calibration Gas");
            if (calGaseInputGroup != null)
            {
                AddIntermediate("CompTotal", "Components", calGaseInputGroup.Id, $"Calibration Gas (%)", () => CompositionMolePercent(calGaseInputGroup.Id), true, new UTFactor(), FactorUnits.PerCent);
                AddIntermediate("CompTotalNorm", "Normalised components total", "CompTotalNorm", $"Normalised Calibration Gas (%)", () => NormalisedCompositionMolePercent(calGaseInputGroup.Id), true, new UTFactor(), FactorUnits.PerCent);

                foreach (var calGas in calGaseInputGroup.Inputs)
                {
                    var input = (Input)calGas;
                    // Each component is divided by the total registered just above, e.g. 45 out of
                    // a total of 50 gives 0.9. The lambda captures the loop's input, so each
                    // intermediate keeps its own component.
                    AddIntermediate(calGaseInputGroup.Id, input.Id, input.Name, () => Reassignment(input.Id, calGaseInputGroup), true, new UTFactor(), FactorUnits.PerCent);
                }
            }

            for (var i = 1; i <= 10; i++)
            {
                var runGroups = GetInputGroup($"Run {i}");
                if (runGroups != null)
                {
                    foreach (var runGroup in runGroups.Inputs)
                    {
                        var input = (Input)runGroup;
                        // Run components are normalised the same way against the run's total. That
                        // total is added after them, which is fine because the delegate only looks
                        // it up when evaluated.
                        AddIntermediate(runGroups.Id, input.Id, input.Name, () => Reassignment(input.Id, runGroups), false, new UTFactor(), FactorUnits.PerCent);
                    }
                    AddIntermediate("CompTotal", "Components", runGroups.Id, $"Run {i} Gas (%)", ()=> CompositionMolePercent(runGroups.Id), false, new UTFactor(), FactorUnits.PerCent);
                    AddIntermediate("CompTotalNorm", "Normalised components total", $"Run{i}TotalNorm", $"Normalised Run {i} Gas (%)", ()=> NormalisedCompositionMolePercent(runGroups.Id), false, new UTFactor(), FactorUnits.PerCent);
                }
            }
        }

        protected override void InitOptionGroups()
        {
            // Ten radio options named 1 to 10; only option 5 is passed true.
            var runs = AddOptionGroup(OptionGroupType.Radio, "Runs", "Number of Runs", true);
            for (var i = 1; i <= 10; i++)
            {
                runs.AddOption(i.ToString(), i == 5);
            }
        }
        protected override void InitOutputs()
        {
            var calGaseInputGroup = GetInputGroup("Calibration Gas");
            foreach (var pair in calGaseInputGroup.Inputs.Select((value, i) => new { i, value }))
            {
                // The id prefix joins the component's two-digit position with its id, e.g. 00meth
                // for the first component and 10co2 for the eleventh. pair.i also selects the
                // matching entry in each array that Calculation returns.
                var i = pair.i.ToString("D2") + pair.value.Id;

                // Each delegate calls Calculation afresh, so the whole table is rebuilt for every
                // output read.
                AddOutput("Repeatability", "Repeatability", i + "_Repeat", $"{pair.value.Name} : Repeatability", () => { return Calculation()[0][pair.i]; }, true, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Reproducibility", "Reproducibility", i + "_Reproduce", $"{pair.value.Name} : Reproducibility", () => { return Calculation()[1][pair.i]; }, true, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("RepeatabilityTolerance", "Repeatability Tolerance", i + "_RepeatTol", $"{pair.value.Name}", () => { return Calculation()[2][pair.i]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("ReproducibilityTolerance", "Reproducibility Tolerance", i + "_ReproduceTol", $"{pair.value.Name}", () => { return Calculation()[3][pair.i];}, false, new UTScalar(), ScalarUnits.Scalar);
            }
        }
        /// <summary>
        /// Builds four arrays indexed by component position: the spread across runs, the absolute
        /// gap between run mean and reference, the repeatability tolerance and the reproducibility
        /// tolerance.
        /// </summary>
        private double[][] Calculation()
        {
            List<double> repeatability = new List<double>();
            List<double> repeatabilityTolerance = new List<double>();
            List<double> reproducibilityTolerance = new List<double>();

            var run = new OutputList();
            for (var i = 1; i <= 10; i++)
            {
                var runGas = GetIntermediateGroup($"Run {i}");
                foreach (Output output in runGas?.Outputs)
                {
                    // Stops collecting from a run at its first inactive output, so runs not
                    // switched on by the Runs option add nothing.
                    if (!output.IsActive)
                        break;

                    run.Add(output);
                }
            }

            var calibrationGas = GetIntermediateGroup("Calibration Gas")?.Outputs;

            // Strips the run suffix to recover the component id: two characters come off when the
            // id ends in 0 (run 10) and one otherwise, so meth3 and meth10 both group as meth.
            // Each group keeps its min, its max, their difference and its mean.
            var list = from output in run
                       group output by output.Id.Substring(0, output.Id.Length - (output.Id.EndsWith("0") ? 2 : 1)) into g
                       select new { Id = g.Key, Min = g.Min(m => m.Value), Max = g.Max(m => m.Value), Repeatability = g.Max(m => m.Value) - g.Min(m => m.Value), Average = g.Average(m => m.Value) };

            var repeatabilityCalc = list.Select(c => c.Repeatability).ToArray();

            // Pairs component means with the normalised reference values purely by position.
            // GroupBy keeps keys in order of first appearance, so the order follows Run 1's
            // outputs, which follow the reference input order. Zip stops at the shorter sequence.
            foreach (var item in list.Select(s => s.Average).Zip(calibrationGas.Select(c => c.Value), (a, v) => new { Average = a, Value = v }))
            {
                // This gap feeds the Reproducibility outputs through index 1, e.g. a mean of 0.52
                // against a reference of 0.50 gives 0.02.
                repeatability.Add(Math.Abs(item.Average - item.Value));
                repeatabilityTolerance.Add(Repeatability_Tol(item.Average));
                reproducibilityTolerance.Add(Reproducibility_Tol(item.Average));
            }

            return new double[][] { repeatabilityCalc, repeatability.ToArray(),  repeatabilityTolerance.ToArray(), reproducibilityTolerance.ToArray()};
        }

        //Lookup table for component repeatability limits
        private double Repeatability_Tol(double input)
        {
            // Bands on the component mean: below 0.1 gives 0.01, 0.1 up to 1 gives 0.04, 1 up to 5
            // gives 0.07, 5 up to 10 gives 0.08, and 10 or more gives 0.10. A negative mean gives
            // 0, and a mean of 3.2 falls in the 0.07 band.
            if (input < 0) return 0.0;
            if (input >= 0 && input < 0.1) return 0.01;
            if (input >= 0.1 && input < 1) return 0.04;
            if (input >= 1.0 && input < 5.0) return 0.07;
            if (input >= 5.0 && input < 10.0) return 0.08;
            return 0.10;
        }

        //Lookup table for component reproducibility limits
        private double Reproducibility_Tol(double input)
        {
            // Same band edges as the repeatability table but wider limits, e.g. a mean of 3.2
            // gives 0.10.
            if (input < 0) return 0.0;
            if (input >= 0 && input < 0.1) return 0.02;
            if (input >= 0.1 && input < 1) return 0.07;
            if (input >= 1.0 && input < 5.0) return 0.10;
            if (input >= 5.0 && input < 10.0) return 0.12;
            return 0.15;
        }

        /// <summary>
        /// Normalises one component: the input's value divided by the intermediate whose id equals
        /// the group id, which is the group's composition total.
        /// </summary>
        protected double Reassignment(string id, InputGroup group) => (double)((Input)group.Inputs.FirstOrDefault(c => c.Id == id)).InputUnit / GetIntermediate(group.Id).OutputUnit;

        /// <summary>
        /// Sums every input in the input group with the given id; an unknown id gives 0.
        /// </summary>
        private double CompositionMolePercent(string inputGroup)
        {
            var total = 0.0;
            var input = (InputList)InputGroups.FirstOrDefault(c => c.Id == inputGroup)?.Inputs;

            if (input != null)
            {
                foreach (var item in input)
                {
                    var calGas = (Input)item;
                    total += calGas.InputUnit;
                }
            }

            return total;
        }

        /// <summary>
        /// Sums every output in the intermediate group with the given id, i.e. the normalised
        /// components. Since each is a component over the total, they add up to 1 whenever the
        /// total is non-zero. An unknown id gives 0.
        /// </summary>
        private double NormalisedCompositionMolePercent(string id)
        {
            var total = 0.0;

            var outputList = (OutputList)IntermediateGroups.FirstOrDefault(x => x.Id == id)?.Outputs;

            if (outputList != null)
            {
                foreach (var item in outputList)
                {
                    var calGas = (Output)item;
                    total += calGas.OutputUnit;
                }
            }
            return total;
        }
    }
}
