/*
 * Computes the expanded relative uncertainty of a water cut found by sampling and laboratory
 * analysis, as an UncertaintyCalculation subclass. Two radio option groups pick the sampling
 * method (ISO 3171 automatic or manual) and the analysis method (IP, ASTM or user entered), and
 * InitActivations ties each choice to the inputs it needs. The "ExpRelUnc" output calls
 * CalculateOutputs, which combines a sampling term with repeatability and reproducibility terms by
 * root-sum-square and rescales the result by the coverage factor. UpdateOutputTable then builds a
 * one-row summary from both outputs and the coverage factor.
 */
using System;
using System.Linq;
using System.Data;
using System.IO.Compression;
using System.Globalization;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    public class B040 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Cut from Sampling";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first.
        /// </summary>
        public const string CalcLastModified = "01/02/2015";

        /// <summary>
        /// Held as a field so CalculateOutputs and UpdateOutputTable read the coverage factor
        /// directly; it is assigned only in InitInputs, so both methods need InitInputs to have run
        /// first.
        /// </summary>
        private Input kfactor;

        public B040()
        {
            // The reference is the runtime type name, so it is "B040" here.
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // The two update methods are stored in the base class delegate fields and also run
            // once here, so an output table exists as soon as construction ends.
            UpdateInputTablesMethod = UpdateInputTables;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTables();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            OptionGroup optionGroup;

            // Sampling Method
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "SM", "Sampling Method", true);
            // The second argument is true only for ISO3171 here and for IP in the next group.
            optionGroup.AddOption("ISO3171", true, true, "ISO 3171 automatic");
            optionGroup.AddOption("Manual", false, true);

            // Analysis Method
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "AM", "Analysis Method", true);
            optionGroup.AddOption("IP", true, true, "IP 386 (Karl Fischer)");
            optionGroup.AddOption("ASTM", false, true, "ASTM 4007 (centrifuge)");
            optionGroup.AddOption("User", false, true, "User entered");
        }

        protected override void InitInputs()
        {
            // The fifth argument is true only for KFactor and WC, the two inputs that no option
            // activates.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                       2, true,
                       new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "WC", "Water cut",
                       10, true,
                       new UTFactor(), FactorUnits.PerCent);

            // ISO 3171
            AddInput("ISO 3171 Sample Uncertainty", "grabs", "Number of grabs",
                       10000, false,
                       new UTScalar(), ScalarUnits.Scalar);
            // Used only as the divisor of the gr term in U7a; a value of zero makes that term
            // infinite in double arithmetic.
            AddInput("ISO 3171 Sample Uncertainty", "analyses", "Number of analyses",
                       2, false,
                       new UTScalar(), ScalarUnits.Scalar);

            AddInput("Relative Systematic Uncertainty", "as", "Non-homogeneity of water content",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Systematic Uncertainty", "bs", "Effects of sampling method (Clause 8)",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Systematic Uncertainty", "hs", "Effects of sampling method (Clause 11)",
                       2, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Systematic Uncertainty", "fs", "Sampling handling effects",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Systematic Uncertainty", "gs", "Laboratory analysis effects",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);

            AddInput("Relative Random Uncertainty", "ar", "Non-homogeneity of water content",
                       5, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Random Uncertainty", "br", "Effects of sampling method (Clause 8)",
                       2, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Random Uncertainty", "dr", "Uncertainty of volume in each grab",
                       10, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Random Uncertainty", "cr", "Non-proportional flow effects",
                       2, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Random Uncertainty", "hr", "Effects of sampling method (Clause 11)",
                       2, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Random Uncertainty", "fr", "Sampling handling effects",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Relative Random Uncertainty", "gr", "Laboratory analysis effects",
                       8, false,
                       new UTFactor(), FactorUnits.PerCent);

            // Read only when the manual sampling method is chosen, and then added in quadrature to
            // the other terms.
            AddInput("Manual Sample Uncertainty", "U_smp", "Sampling",
                       0.1, false,
                       new UTFactor(), FactorUnits.PerCent);

            // These two are used as they stand, with no division by 100, when the analysis method
            // is User.
            AddInput("Analysis Uncertainty", "U_rpt", "Repeatability",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);
            AddInput("Analysis Uncertainty", "U_rpd", "Reproducibility",
                       1, false,
                       new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Echoes the WC input so the summary table can show the water cut next to its
            // uncertainty.
            AddOutput("Outputs", "Water Cut", "Water Cut",
                       () => { return (double)GetInput("WC").InputUnit; },
                       false, new UTFactor(), FactorUnits.PerCent);
            // Reruns the whole calculation each time the value is read and takes its single
            // result.
            AddOutput("Outputs", "ExpRelUnc", "Water Cut",
                       () => { return CalculateOutputs()[0]; },
                       false, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitActivations()
        {
            //Activations
            Option option;

            // ISO3171
            option = GetOptionGroup("SM").GetOption("ISO3171");
            // These fourteen inputs are the ones CalculateOutputs reads in its ISO 3171 branch.
            option.Activates(GetInput("grabs"));
            option.Activates(GetInput("analyses"));
            option.Activates(GetInput("as"));
            option.Activates(GetInput("ar"));
            option.Activates(GetInput("bs"));
            option.Activates(GetInput("br"));
            option.Activates(GetInput("dr"));
            option.Activates(GetInput("cr"));
            option.Activates(GetInput("hs"));
            option.Activates(GetInput("hr"));
            option.Activates(GetInput("fs"));
            option.Activates(GetInput("fr"));
            option.Activates(GetInput("gs"));
            option.Activates(GetInput("gr"));

            GetOptionGroup("SM").GetOption("Manual").Activates(GetInput("U_smp"));

            // IP and ASTM activate nothing, because their terms come from the Fun_rpt and Fun_rpd
            // fits rather than from inputs.
            option = GetOptionGroup("AM").GetOption("User");
            option.Activates(GetInput("U_rpt"));
            option.Activates(GetInput("U_rpd"));
        }

        private double[] CalculateOutputs()
        {
            double WC;
            double U1;
            double U_smp;

            // The same WC value feeds the sampling term and both fits.
            WC = (double)GetInput("WC").InputUnit;

            U1 = 0;
            U_smp = 0;

            if (GetOptionGroup("SM").GetOption("ISO3171").BoolValue)
            {
                double U6;
                double Us;
                double tau;
                double U7a;
                double N;
                double N1;

                // Us sums the systematic sampling parts and tau sums the systematic handling and
                // analysis parts; both enter U1 linearly, scaled by WC.
                Us = (double)GetInput("as").InputUnit + (double)GetInput("bs").InputUnit + (double)GetInput("hs").InputUnit;
                // U6 is a quarter of the sum of squares of the four random sampling parts, and it
                // enters U1 only through sqrt(WC * U6).
                U6 = 0.25 * (Math.Pow((double)GetInput("ar").InputUnit, 2) + Math.Pow((double)GetInput("br").InputUnit, 2) +
                             Math.Pow((double)GetInput("cr").InputUnit, 2) + Math.Pow((double)GetInput("dr").InputUnit, 2));

                tau = (double)GetInput("fs").InputUnit + (double)GetInput("gs").InputUnit;
                // Only gr is divided by the number of analyses, so more analyses shrink the
                // laboratory random part but leave fr unchanged.
                U7a = 0.25 * (Math.Pow((double)GetInput("fr").InputUnit, 2) + Math.Pow((double)GetInput("gr").InputUnit, 2) / (double)GetInput("analyses").InputUnit);

                N = (double)GetInput("grabs").InputUnit;
                // The hr input enters U1 as hr squared over 4, multiplied by WC squared.
                N1 = (double)GetInput("hr").InputUnit;

                // U1 is 1/N plus WC times (Us + tau), plus twice the square root of the random
                // part; N = 0 makes 1/N infinite, and a negative WC * U6 gives NaN.
                U1 = (1 / N + WC * (Us + tau) +
                    2 * Math.Sqrt((1 / N * Math.Pow((0.012 + Math.Sqrt(WC * U6)), 2) + Math.Pow(WC, 2) * ((Math.Pow(N1, 2) / 4) + U7a))));
            }
            else
            {
                // Manual sampling takes U1 as five percent of WC; for WC = 0.1 that is 0.005.
                U1 = 0.05 * WC;
            }

            double Upr;
            double Upd;

            if (GetOptionGroup("AM").GetOption("User").BoolValue)
            {
                Upr = (double)GetInput("U_rpt").InputUnit;
                Upd = (double)GetInput("U_rpd").InputUnit;
            }
            else
            {
                int a_method;
                a_method = 0;

                // a_method stays 0 unless ASTM is set, so any selection other than User or ASTM
                // uses the IP fit.
                if (GetOptionGroup("AM").GetOption("ASTM").BoolValue)
                {
                    a_method = 1;
                }

                // The fits return values on a scale 100 times larger, so dividing by 100 brings
                // them back to the scale of U1; with WC = 0.1 and IP, Fun_rpt gives about 0.1857,
                // so Upr is about 0.001857.
                Upr = Fun_rpt(WC, a_method) / 100;
                Upd = Fun_rpd(WC, a_method) / 100;
            }

            double Ur;

            if (GetOptionGroup("SM").GetOption("ISO3171").BoolValue)
            {
                // U_smp is left at zero on this branch, so ISO sampling combines only U1 with the
                // two analysis terms.
                Ur = Math.Sqrt(Math.Pow(U1, 2) + Math.Pow(Upr, 2) + Math.Pow(Upd, 2));
            }
            else
            {
                U_smp = (double)GetInput("U_smp").InputUnit;
                Ur = Math.Sqrt(Math.Pow(U1, 2) + Math.Pow(U_smp, 2) + Math.Pow(Upr, 2) + Math.Pow(Upd, 2));
            }

            // The components are at k = 2, so the result is rescaled to the entered coverage factor.
            Ur = Ur * (double)kfactor.InputUnit / 2;

            return new double[] { Ur };
        }

        private void UpdateInputTables()
        {
        }

        private void UpdateOutputTable()
        {
            // Columns 3 and 6 of the row are never set.
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();
            DataRow row;

            row = table.NewRow();
            row[0] = "U(WC)";
            row[1] = "Water Cut";
            // Both values are read through their outputs in percent, and a "%" sign is added to
            // the text.
            row[2] = String.Format("{0} {1}", GetOutput("Water Cut").OutputUnit[FactorUnits.PerCent], "%");
            row[4] = "Normal";
            // The coverage factor is shown as entered, and CalculateOutputs scales the expanded
            // uncertainty by it.
            row[5] = (double)kfactor.InputUnit;
            // Reading ExpRelUnc runs CalculateOutputs again, so the table reflects the inputs as
            // they stand when it is rebuilt.
            row[7] = String.Format("{0} {1}", GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent], "%");

            table.Rows.Add(row);
            OutputTable = table;
        }

        /// <summary>
        /// AM 0 selects the IP curve; any other AM value uses the ASTM piecewise fit.
        /// </summary>
        public static double Fun_rpt(double WC, int AM)
        {
            // WC is multiplied by 100 before either curve is applied, and the parameter is reused
            // to hold the result.
            WC = WC * 100;
            if (AM == 0)
            {
                // This is 0.04 times WC to the power two thirds, and squaring first keeps it real
                // for negative WC; for WC = 10 the result is 0.04 * 4.6416, about 0.1857.
                WC = 0.04 * Math.Pow((Math.Pow(WC, 2)), 0.3333333333333333);
            }
            else if (WC < 0.3)
            {
                // This quartic applies only below 0.3; at 0.2 it gives about 0.2645.
                WC = (-36.93) * Math.Pow(WC, 4) + 35.412 * Math.Pow(WC, 3) + (-14.572) * Math.Pow(WC, 2) + 3.1157 * WC;
            }
            else
            {
                // Every scaled WC of 0.3 and above returns this fixed value.
                WC = 0.12;
            }
            return WC;
        }

        public static double Fun_rpd(double WC, int AM)
        {
            // The same scaling and branch structure as Fun_rpt, with different coefficients.
            WC = WC * 100;
            if (AM == 0)
            {
                // For WC = 10 this gives 0.105 * 4.6416, about 0.4874.
                WC = 0.105 * Math.Pow((Math.Pow(WC, 2)), 0.3333333333333333);
            }
            else if (WC < 0.3)
            {
                // The cubic for scaled WC below 0.3 gives about 0.1070 at 0.2.
                WC = 6.3875 * Math.Pow(WC, 3) + (-4.8063) * Math.Pow(WC, 2) + 1.2406 * WC;
            }
            else
            {
                WC = 0.28;
            }
            return WC;
        }
    }
}
