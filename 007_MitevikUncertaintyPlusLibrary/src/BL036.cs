/*
 * Computes the uncertainty of a water cut reading, either from a typed expanded uncertainty or
 * from a water cut meter's specification. Option groups form a chain: the measured switch enables
 * a manufacturer choice, each manufacturer enables its model list, and each model enables a range
 * group. The selected range's index picks a row from the model's attached data table. AlterRow
 * adjusts that row's accuracy for the current water cut, and CalculateOutputs turns the row into
 * six components and combines them. The output closures and the two table builders all read from
 * CalculateOutputs, so each rebuild reflects the current selections and inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Registers its options, inputs, outputs and activations through the UncertaintyCalculation
    /// hooks. It keeps the option objects in fields so the calculation can test BoolValue directly
    /// instead of looking groups up by name.
    /// </summary>
    public class BL036 : UncertaintyCalculation
    {
        /// <summary>
        /// Used as the calculation title, and also as the label of every output and of the single
        /// output table row.
        /// </summary>
        public const string CalcTitle = "Water Cut";
        public const Int32 CalcRevision = 1;
        /// <summary>
        /// Stored day-first; the constructor parses it with the en-GB culture so the first field is
        /// read as the day.
        /// </summary>
        public const string CalcLastModified = "26/02/2015";

        /// <summary>
        /// Cached coverage factor input. It divides every standard uncertainty here and also fills
        /// each degrees-of-freedom slot passed to Fun_Comb_Unc.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Manufacturer selection. Unspecified replaces the table lookup with typed transmitter
        /// inputs, and only Roxar and Unspecified bring in the fluid pressure and density effects.
        /// </summary>
        private OptionGroup ManufacturerOptions;
        private Option RoxarOption;
        private Option WeatherfordOption;
        private Option HydrilOption;
        private Option PhaseDynamicsOption;
        private Option UnspecifiedOption;

        /// <summary>
        /// One model list per manufacturer, each enabled only by its own manufacturer option.
        /// GetDataTable reads the selected option of the list that belongs to the checked
        /// manufacturer.
        /// </summary>
        private OptionGroup RoxarModels;
        private OptionGroup WeatherfordModels;
        private OptionGroup HydrilModels;
        private OptionGroup PhaseDynamicsModels;

        /// <summary>
        /// Model options carry their specification table (one of the M_* arrays) as attached data,
        /// which GetDataTable casts back to Double[][].
        /// </summary>
        private Option Roxar_LowCut;
        private Option Roxar_HighCut;
        private Option Roxar_TopCut;
        private Option Roxar_FullCut;
        private Option Weatherford_RedEye2G;
        private Option Hydril_4210;
        private Option PhaseDynamics_WaterCutAnalyzer;

        /// <summary>
        /// Range groups. The position of the selected option in the active one becomes the row
        /// number into the model's table, so option order here must match the row order of the
        /// matching M_* array.
        /// </summary>
        private OptionGroup Roxar_LowCutRanges;
        private OptionGroup Roxar_HighCutRanges;
        private OptionGroup Roxar_TopCutRanges;
        private OptionGroup Roxar_FullCutRanges;
        private OptionGroup Weatherford_RedEye2GRanges;
        private OptionGroup Hydril_4210Ranges;
        private OptionGroup PhaseDynamics_WaterCutAnalyzerRanges;

        public BL036()
        {
            this.UncertaintyRef = "BL-036";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // en-GB makes the day-first constant parse with the day in the first field.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            OptionsTitle = "Transmitter";
            // Hands both table builders to the base class by delegate.
            UpdateInputTablesMethod = UpdateInputTables;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Runs each builder once so InputTables and OutputTable are filled as soon as the
            // object is built.
            UpdateInputTables();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // Only WCM is created with the final argument true. Every other group passes false and
            // is switched on through InitActivations, along the chain Yes, then manufacturer, then
            // model, then range.
            OptionGroup wcmOptions = AddOptionGroup(OptionGroupType.Radio, "WCM", "Water Cut Measured", true);
            // Yes is passed true as its second argument, like the first option of each radio group
            // below, marking the starting choice.
            wcmOptions.AddOption("Yes", true, true);
            wcmOptions.AddOption("No", false, true);

            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", false);
            RoxarOption = ManufacturerOptions.AddOption("Roxar", true, true);
            WeatherfordOption = ManufacturerOptions.AddOption("Weatherford", false, true);
            HydrilOption = ManufacturerOptions.AddOption("Hydril", false, true);
            // The key used for lookups is Phase, while the extra argument supplies the displayed
            // caption.
            PhaseDynamicsOption = ManufacturerOptions.AddOption("Phase", false, true, "Phase Dynamics");
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            #region Models

            RoxarModels = AddOptionGroup(OptionGroupType.Radio, "RoxarModels", "Model", false);
            // The M_* arrays are field initializers, which run before any constructor code, so
            // they already hold data when they are attached here.
            Roxar_LowCut = RoxarModels.AddDataOption("LowCut", true, true, M_LC);
            Roxar_HighCut = RoxarModels.AddDataOption("HighCut", false, true, M_HC);
            Roxar_TopCut = RoxarModels.AddDataOption("TopCut", false, true, M_TC);
            Roxar_FullCut = RoxarModels.AddDataOption("FullCut", false, true, M_FC);

            WeatherfordModels = AddOptionGroup(OptionGroupType.Radio, "WeatherfordModels", "Model", false);
            Weatherford_RedEye2G = WeatherfordModels.AddDataOption("RedEye", "Red-Eye 2G", true, true, M_RE2G);

            HydrilModels = AddOptionGroup(OptionGroupType.Radio, "HydrilModels", "Model", false);
            Hydril_4210 = HydrilModels.AddDataOption("4210", true, true, M_4210);

            PhaseDynamicsModels = AddOptionGroup(OptionGroupType.Radio, "PhaseDynamicsModels", "Model", false);
            PhaseDynamics_WaterCutAnalyzer = PhaseDynamicsModels.AddDataOption("WaterCut", "Water-Cut Analyzer", true,
                true, M_WCA);

            #endregion

            #region Ranges

            // Uncal is index 0 and Inline is index 1. These indices pick rows 0 and 1 of M_LC and
            // also choose the accuracy rule in AlterRow.
            Roxar_LowCutRanges = AddOptionGroup(OptionGroupType.Radio, "LowCut_Ranges", "Method", false);
            Roxar_LowCutRanges.AddOption("Uncal", true, true, "Uncalibrated");
            Roxar_LowCutRanges.AddOption("Inline", false, true, "In-line calibration");

            Roxar_HighCutRanges = AddOptionGroup(OptionGroupType.Radio, "HighCut_Ranges", "Method", false);
            Roxar_HighCutRanges.AddOption("Uncal", true, true, "Uncalibrated");
            Roxar_HighCutRanges.AddOption("Inline", false, true, "In-line calibration");

            Roxar_TopCutRanges = AddOptionGroup(OptionGroupType.Radio, "TopCut_Ranges", "Method", false);
            Roxar_TopCutRanges.AddOption("Uncal", true, true, "Uncalibrated");
            Roxar_TopCutRanges.AddOption("Inline", false, true, "In-line calibration");
            // Density is index 2 of TopCut. It selects the row of M_TC with a URL of 100 and the
            // fixed accuracy of 5 in AlterRow.
            Roxar_TopCutRanges.AddOption("Density", false, true);

            Roxar_FullCutRanges = AddOptionGroup(OptionGroupType.Radio, "FullCut_Ranges", "Method", false);
            // A single option at index 0, matching the single row of M_FC.
            Roxar_FullCutRanges.AddOption("Inline", true, true, "In-line calibration");

            Weatherford_RedEye2GRanges = AddOptionGroup(OptionGroupType.Radio, "RedEye_Ranges", "Method", false);
            // A single placeholder range at index 0 for the one-row M_RE2G table.
            Weatherford_RedEye2GRanges.AddOption("0", true, true, "N/A");

            Hydril_4210Ranges = AddOptionGroup(OptionGroupType.Radio, "4210_Ranges", "Method", false);
            // The four Hydril ranges map in order to the four rows of M_4210, whose URL column
            // equals each option key.
            Hydril_4210Ranges.AddOption("1", true, true, "0-1%");
            Hydril_4210Ranges.AddOption("3", false, true, "0-3%");
            Hydril_4210Ranges.AddOption("10", false, true, "0-10%");
            Hydril_4210Ranges.AddOption("25", false, true, "0-25%");

            PhaseDynamics_WaterCutAnalyzerRanges = AddOptionGroup(OptionGroupType.Radio, "WaterCut_Ranges", "Method", false);
            // Six ranges map to the six M_WCA rows. Indices 0 to 2 are the low ranges that
            // AlterRow treats specially.
            PhaseDynamics_WaterCutAnalyzerRanges.AddOption("Low4", true, true, "Low Range 0-4%");
            PhaseDynamics_WaterCutAnalyzerRanges.AddOption("Low10", false, true, "Low Range 0-10%");
            PhaseDynamics_WaterCutAnalyzerRanges.AddOption("Low20", false, true, "Low Range 0-20%");
            PhaseDynamics_WaterCutAnalyzerRanges.AddOption("Mid", false, true, "Mid Range");
            PhaseDynamics_WaterCutAnalyzerRanges.AddOption("High", false, true, "High Range");
            PhaseDynamics_WaterCutAnalyzerRanges.AddOption("Full", false, true, "Full Range");

            #endregion
        }


        protected override void InitInputs()
        {
            // Only KFactor and WC are passed true. Every input passed false is the target of some
            // Activates call in InitActivations.
            kfactor = AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // The calculation compares this value with fractions (URL*0.01, 0.04) and multiplies
            // it by 100 to get a percentage, so it is used as a fraction, for example 10 % as 0.1.
            AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
            // Used only when No is selected. The standard output is this value divided by the k
            // input, and the expanded output is this value as entered.
            AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "U_WC", "Expanded uncertainty in water cut (k = 2)", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "U_lin", "Linearity", 1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "U_res", "Resolution", 0.01, false, new UTFactor(), FactorUnits.PerCent);
            // Read in bar in CalculateOutputs and multiplied by the pressure coefficient in column
            // 5 of the row.
            AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "Pressure_var", "Fluid pressure variation", 5, false, new UTPressureU(), PressureUUnits.bar);
            // Multiplied by the density coefficient in column 4 of the row.
            AddInput("Inputs (All % inputs to be entered as absolute watercut values.)", "Density_var", "Fluid density variation", 10, false, new UTDensity(), DensityUnits.Kgperm3);

            AddInput("Transmitter (All % inputs to be entered as absolute watercut values.)", "URL", "Upper range limit", 50, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter (All % inputs to be entered as absolute watercut values.)", "Acc", "Accuracy", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter (All % inputs to be entered as absolute watercut values.)", "Rep", "Repeatability", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            // P_eff and Dens_eff are plain scalars copied into slots 5 and 4 of the Unspecified
            // row.
            AddInput("Transmitter (All % inputs to be entered as absolute watercut values.)", "P_eff", "Pressure effect (%/bar)", 0.0025, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Transmitter (All % inputs to be entered as absolute watercut values.)", "Dens_eff", "Density effect (%/kg/m³)", 0.025, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Registers the value, standard and expanded uncertainty as one set. Each is a
            // closure, so it reads the inputs and selections at the moment it is evaluated, and
            // each uncertainty read runs CalculateOutputs again.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
                                                  {
                                                      Value =
                                                          AddOutput("Outputs", "WC", CalcTitle,
                                                                    () =>
                                                                    { return GetInput("WC").InputUnit; }, true,
                                                                    new UTFactor(), FactorUnits.PerCent),
                                                      AbsoluteUncertaintyStandard =
                                                          AddOutput("Outputs", "StdAbsUnc", CalcTitle,
                                                                    () =>
                                                                        {
                                                                            // When No is not selected, the standard uncertainty
                                                                            // is element 2 of the combined result. Otherwise it
                                                                            // is U_WC divided by k, so 1 % with k = 2 gives 0.5
                                                                            // %.
                                                                            return !GetOptionGroup("WCM").GetOption("No")
                                                                                       .
                                                                                       BoolValue
                                                                                       ? CalculateOutputs()[0][2]
                                                                                       : GetInput("U_WC").InputUnit /
                                                                                         kfactor.InputUnit;
                                                                        }, true, new UTFactor(), FactorUnits.PerCent),
                                                      AbsoluteUncertaintyExpanded =
                                                          AddOutput("Outputs", "ExpAbsUnc", CalcTitle,
                                                                    () =>
                                                                        {
                                                                            // Uses element 0 of the same result, or U_WC
                                                                            // unchanged. On the specification path both
                                                                            // uncertainty outputs are NaN when WC exceeds the
                                                                            // URL.
                                                                            return !GetOptionGroup("WCM").GetOption("No")
                                                                                       .
                                                                                       BoolValue
                                                                                       ? CalculateOutputs()[0][0]
                                                                                       : GetInput("U_WC").InputUnit;
                                                                        }, true, new UTFactor(), FactorUnits.PerCent)
                                                  });
        }

        protected override void InitActivations()
        {
            // No enables only the direct U_WC input, while Yes enables the whole specification
            // chain below.
            GetOptionGroup("WCM").GetOption("No").Activates(GetInput("U_WC"));

            Option yes = GetOptionGroup("WCM").GetOption("Yes");

            yes.Activates(ManufacturerOptions);
            yes.Activates(GetInput("U_lin"));
            yes.Activates(GetInput("U_res"));
            // Pressure_var and Density_var are activated by Yes with RoxarOption as an extra
            // argument, and again by UnspecifiedOption below. Roxar and Unspecified are the two
            // cases where CalculateOutputs uses fluid effects.
            yes.Activates(GetInput("Pressure_var"), RoxarOption);
            yes.Activates(GetInput("Density_var"), RoxarOption);

            // Each model activates its own range group. This is what lets GetRangeIndex find the
            // selected range by looking for an active Method group.
            RoxarOption.Activates(RoxarModels);
            Roxar_FullCut.Activates(Roxar_FullCutRanges);
            Roxar_HighCut.Activates(Roxar_HighCutRanges);
            Roxar_LowCut.Activates(Roxar_LowCutRanges);
            Roxar_TopCut.Activates(Roxar_TopCutRanges);

            WeatherfordOption.Activates(WeatherfordModels);
            Weatherford_RedEye2G.Activates(Weatherford_RedEye2GRanges);

            HydrilOption.Activates(HydrilModels);
            Hydril_4210.Activates(Hydril_4210Ranges);

            PhaseDynamicsOption.Activates(PhaseDynamicsModels);
            PhaseDynamics_WaterCutAnalyzer.Activates(PhaseDynamics_WaterCutAnalyzerRanges);

            // Unspecified enables the five specification inputs that GetRowFromTable reads in
            // place of a table row.
            UnspecifiedOption.Activates(GetInput("URL"));
            UnspecifiedOption.Activates(GetInput("Acc"));
            UnspecifiedOption.Activates(GetInput("Rep"));
            UnspecifiedOption.Activates(GetInput("P_eff"));
            UnspecifiedOption.Activates(GetInput("Dens_eff"));
            UnspecifiedOption.Activates(GetInput("Pressure_var"));
            UnspecifiedOption.Activates(GetInput("Density_var"));
        }

        private Double[][] CalculateOutputs()
        {
            // Row layout: 0 URL in %, 1 accuracy, 2 repeatability, 4 density coefficient, 5
            // pressure coefficient. All slots are zero if no row could be found.
            var alteredRow = AlteredRow();

            Double wc = GetInput("WC").InputUnit;
            Double URL = alteredRow[0];
            Double Acc = alteredRow[1];
            Double Rep = alteredRow[2];

            // Fluid effects count only for Roxar and Unspecified. With Roxar LowCut and the
            // default inputs, density gives 0.027 × 10 = 0.27 and pressure gives 0.0025 × 5 bar =
            // 0.0125. The Weatherford, Hydril and Phase Dynamics tables hold 0 in both slots
            // anyway.
            Double U_dens = (RoxarOption.BoolValue || UnspecifiedOption.BoolValue)
                                ? alteredRow[4] * GetInput("Density_var").InputUnit
                                : 0;
            Double U_pres = (RoxarOption.BoolValue || UnspecifiedOption.BoolValue)
                                ? alteredRow[5] * GetInput("Pressure_var").InputUnit[PressureUUnits.bar]
                                : 0;

            // Percent components are scaled by 0.01 onto WC's fraction scale, while U_lin and
            // U_res enter as their raw values. Continuing the example: accuracy 1 becomes 0.01,
            // repeatability 0.01 becomes 0.0001, pressure 0.0125 becomes 0.000125 and density 0.27
            // becomes 0.0027.
            double[] values = new Double[]
                                  {
                                      Acc*0.01,
                                      Rep*0.01,
                                      GetInput("U_lin").InputUnit,
                                      GetInput("U_res").InputUnit,
                                      U_pres*0.01,
                                      U_dens*0.01
                                  };
            // All sensitivity coefficients are 1, so each component enters the combination at face
            // value.
            double[]
                ci = new Double[]
                         {1, 1, 1, 1, 1, 1};
            // The coverage factor fills every degrees-of-freedom slot.
            double[]
                dof = new Double[]
                          {
                              kfactor.InputUnit,
                              kfactor.InputUnit,
                              kfactor.InputUnit,
                              kfactor.InputUnit,
                              kfactor.InputUnit,
                              kfactor.InputUnit
                          };

            Double[] unc;

            // Both sides are fractions here. For example, WC 0.2 against LowCut's 15 × 0.01 = 0.15
            // gives three NaN results. With the all-zero fallback row the URL is 0, so any WC
            // above 0 also lands here.
            if (wc > URL * 0.01)
            {
                unc = new Double[]
                          {
                              Double.NaN,
                              Double.NaN,
                              Double.NaN
                          };
            }
            else
            {
                // The outputs take element 0 of this array as the expanded uncertainty and element
                // 2 as the standard uncertainty.
                unc = CommonFunctions.Fun_Comb_Unc(values, dof, ci, wc, kfactor.InputUnit);
            }

            // The second array repeats the components in percent for the budget table. It is built
            // even when the first array holds NaN.
            return new Double[][]
                       {
                           unc,
                           new Double[]
                               {
                                   Acc,
                                   Rep,
                                   GetInput("U_lin").InputUnit[FactorUnits.PerCent],
                                   GetInput("U_res").InputUnit[FactorUnits.PerCent],
                                   U_pres,
                                   U_dens
                               }
                       };
        }

        /// <summary>
        /// Based on inputs, como up with URL, ACC and REP, values, modifies them into Watercut after desired percentage and return them.
        /// </summary>
        /// <returns> 
        /// index | value
        /// 0       URL.
        /// 1       ACC.
        /// 2       REP.
        /// 3       Unused.
        /// 4       Dens_eff.
        /// 5       P_eff.
        /// All zeros in case of not enough inputs.
        /// </returns>
        private Double[] AlteredRow()
        {
            // GetRowFromTable returns either a clone or a freshly built array, so AlterRow may
            // write into it.
            Double[] targetRow = GetRowFromTable();
            Double[] returnValues = null;
            if (targetRow != null)
            {
                returnValues = AlterRow(targetRow);
            }
            if (targetRow == null || returnValues == null)
            {
                // Twelve zeros cover every index the callers read (0 to 5). A zero URL then turns
                // the results for any positive WC into NaN in CalculateOutputs.
                return new Double[12];

            }
            return returnValues;

        }


        /// <summary>
        /// Accepts Row of data from tables as input, and modifies it of desired percentage (one value per sublist only).
        /// </summary>
        /// <param name="inuse"> Row of data returned by GetRowFromTable(). 0 is URL, 1 is Accuracy, 2 is Repeatability.</param>
        /// <returns> palettized data, 0 being URL, 1 being Accuracy, 2 being repeatability.</returns>
        private Double[] AlterRow(Double[] inuse)
        {
            if (inuse != null)
            {
                #region RoxarAlterRow

                // Only the accuracy in slot 1 is replaced; URL, repeatability and the coefficients
                // stay as the table gave them. With Roxar FullCut neither inner branch matches, so
                // the M_FC accuracy of 1 is kept.
                if (RoxarOption.BoolValue)
                {
                    // LowCut and HighCut share one rule. Uncal (index 0) uses max(1, 5 % of
                    // reading), so WC 10 % gives 1 and HighCut at 30 % gives 1.5. Inline gives
                    // 0.05 below 1 %, 5 % of reading below 20 %, then 1, so 10 % gives 0.5.
                    if (Roxar_LowCut.BoolValue || Roxar_HighCut.BoolValue)
                    {
                        // WC is held as a fraction, so multiplying by 100 gives the reading in
                        // percent, for example 0.1 becomes 10.
                        Double wcpercentage = GetInput("WC").InputUnit * 100;
                        if (GetRangeIndex() == 0)
                        {
                            inuse[1] = Math.Max(1, 0.05 * wcpercentage);
                        }
                        else
                        {
                            if (wcpercentage < 1)
                            {
                                inuse[1] = 0.05;
                            }
                            else
                            {
                                if (wcpercentage < 20)
                                {
                                    inuse[1] = 0.05 * wcpercentage;
                                }
                                else
                                {
                                    inuse[1] = 1;
                                }
                            }
                        }
                    }
                    else if (Roxar_TopCut.BoolValue)
                    {
                        // TopCut repeats the Uncal and Inline rules for indices 0 and 1, and sets
                        // a fixed accuracy of 5 for Density (index 2).
                        Double wcpercentage = GetInput("WC").InputUnit * 100;

                        if (GetRangeIndex() == 0)
                        {
                            inuse[1] = Math.Max(1, 0.05 * wcpercentage);
                        }
                        else if (GetRangeIndex() == 1)
                        {
                            if (wcpercentage < 1)
                            {
                                inuse[1] = 0.05;
                            }
                            else if (wcpercentage < 20)
                            {
                                inuse[1] = 0.05 * wcpercentage;
                            }
                            else
                            {
                                inuse[1] = 1;
                            }
                        }
                        else
                        {
                            inuse[1] = 5;
                        }
                    }
                }

                #endregion

                #region PhaseDynamicsAndOthersAlterRow

                else if (!WeatherfordOption.BoolValue && !HydrilOption.BoolValue && PhaseDynamicsOption.BoolValue && PhaseDynamics_WaterCutAnalyzer.BoolValue) // PhaseDynamics
                {
                    // Reached only when Roxar is not selected and Phase Dynamics with its
                    // Water-Cut Analyzer is; Weatherford and Hydril rows pass through untouched.
                    // The low ranges have accuracy 0 in M_WCA and take it from WC instead. For
                    // example, Low20 with WC 0.15 gets 0.2, and any low range with WC 0.03 gets
                    // 0.04.
                    Double wc = GetInput("WC").InputUnit;
                    if (GetRangeIndex() <= 2 && wc <= 0.04)
                    {
                        inuse[1] = 0.04;
                    }
                    else
                    {
                        // Mid, High and Full (indices 3 to 5) keep their table accuracy. So does a
                        // low range whose WC exceeds its limit, and CalculateOutputs then returns
                        // NaN through the URL check.
                        if (((GetRangeIndex() == 1) || (GetRangeIndex() == 2)) && wc > 0.04 && wc <= 0.1)
                        {
                            inuse[1] = 0.1;
                        }
                        else if (GetRangeIndex() == 2 && wc > 0.1 && wc <= 0.2)
                        {
                            inuse[1] = 0.2;
                        }
                    }
                }

                #endregion

            }
            // Returns the same array it was given, so the caller's copy now holds the altered
            // accuracy. A null input comes back as null.
            return inuse;
        }


        /// <summary>
        /// Returns a double[] array that represents the value for the entire row of the fitting table
        /// (0 is URL, 1 is Accuracy, 2 Repeatability, transmitter settings always), or a double[] built from the
        /// transmitter inputs if unspecified is chosen (first ones remain the same), returns null otherwise.
        /// </summary>
        private Double[] GetRowFromTable()
        {
            #region Unspecified

            // Builds the row from typed inputs in the same six-slot layout as the tables, with
            // slot 3 left at 0, so CalculateOutputs reads it the same way.
            if (UnspecifiedOption.BoolValue)
            {
                return new Double[6]
                           {
                               GetInput("URL").InputUnit[FactorUnits.PerCent],
                               GetInput("Acc").InputUnit[FactorUnits.PerCent],
                               GetInput("Rep").InputUnit[FactorUnits.PerCent],
                               0, // not used
                               GetInput("Dens_eff").InputUnit,
                               GetInput("P_eff").InputUnit
                           };
            }

            #endregion

            // The selected range's position is the row index. An index of -1, or one beyond the
            // table's last row, yields null, which AlteredRow turns into zeros.
            Double[][] dataTableInUse = GetDataTable();

            if (dataTableInUse != null)
            {
                int activatedoption = GetRangeIndex();
                if (activatedoption >= 0 && activatedoption < dataTableInUse.Length)
                {
                    // The clone keeps AlterRow's write to slot 1 from changing the shared M_*
                    // table for later calculations.
                    return (Double[])dataTableInUse[activatedoption].Clone();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the pointer to a fitting model's data table, or null if unspecified is chosen.
        /// </summary>
        private Double[][] GetDataTable()
        {
            Option dataTable;

            // Checks the manufacturers in this order and reads the selected option of the first
            // checked one's model list. With Unspecified or nothing checked it returns null.
            if (RoxarOption.BoolValue)
            {
                dataTable =
                    (Option)
                    RoxarModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (WeatherfordOption.BoolValue)
            {
                dataTable =
                    (Option)
                    WeatherfordModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (HydrilOption.BoolValue)
            {
                dataTable =
                    (Option)
                    HydrilModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (PhaseDynamicsOption.BoolValue)
            {
                dataTable =
                    (Option)
                    PhaseDynamicsModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else
            {
                dataTable = null;
            }

            if (dataTable != null)
            {
                // Casts the model option's attached data to Double[][]; GetRowFromTable clones the
                // row it picks from it.
                return ((Double[][])dataTable.AttachedData);
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the selected range. returns -1 if not found (unspecified).
        /// </summary>
        private Int32 GetRangeIndex()
        {
            // Scans the groups whose Name is "Method" and uses the first active one, which
            // InitActivations ties to the selected model. For example, Hydril 0-10% gives 2, the
            // M_4210 row with URL 10, accuracy 0.1 and repeatability 0.025.
            var rangeOptionGroups = OptionGroups.Where(x => x.Name == "Method").ToList();
            if (rangeOptionGroups != null)
            {
                foreach (IOptionGroup rangeOptionGroup in rangeOptionGroups)
                {
                    var currentOptionGroup = (OptionGroup)rangeOptionGroup;
                    if (currentOptionGroup.IsActive)
                    {
                        return
                            currentOptionGroup.Options.IndexOf(
                            currentOptionGroup.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
            }

            // -1 when no active Method group is found; GetRowFromTable treats that as no row.
            return -1;
        }

        private void UpdateInputTables()
        {
            // With No selected the uncertainty comes straight from U_WC, so there are no
            // components to list and the input table list is cleared.
            if (GetOptionGroup("WCM").GetOption("No").BoolValue)
            {
                InputTables = null;
                return;
            }
            var dataTable = CommonFunctions.CreateInputTableAndColumns();

            //set data in table
            Double[] values = CalculateOutputs()[1];
            String units = " %";

            // Running sum of squared standard uncertainties; its square root becomes the combined
            // line at the end.
            Double total = 0;

            //U(Accuracy)
            DataRow dataRow = dataTable.NewRow();
            // Each row writes the symbol and name, the value with its unit, Normal, k, the value
            // divided by k, a coefficient of 1, and that quotient again. For example, accuracy 1 %
            // with k = 2 shows 0.5 % and adds 0.25 to the total.
            dataRow[0] = "U(acc)";
            dataRow[1] = "Accuracy";
            dataRow[2] = values[0] + units;
            dataRow[3] = "Normal";
            dataRow[4] = (double)kfactor.InputUnit;
            dataRow[5] = (values[0] / kfactor.InputUnit) + units;
            dataRow[6] = 1;
            dataRow[7] = (values[0] / kfactor.InputUnit) + units;
            dataTable.Rows.Add(dataRow);

            //update total
            total += Math.Pow(values[0] / kfactor.InputUnit, 2);

            //U(Repeatability)
            dataRow = dataTable.NewRow();
            dataRow[0] = "U(rep)";
            dataRow[1] = "Repeatability";
            dataRow[2] = values[1] + units;
            dataRow[3] = "Normal";
            dataRow[4] = (double)kfactor.InputUnit;
            dataRow[5] = (values[1] / kfactor.InputUnit) + units;
            dataRow[6] = 1;
            dataRow[7] = (values[1] / kfactor.InputUnit) + units;
            dataTable.Rows.Add(dataRow);

            //update total
            total += Math.Pow(values[1] / kfactor.InputUnit, 2);

            //U(Linearity)
            dataRow = dataTable.NewRow();
            dataRow[0] = "U(lin)";
            dataRow[1] = "Linearity";
            dataRow[2] = values[2] + units;
            dataRow[3] = "Normal";
            dataRow[4] = (double)kfactor.InputUnit;
            dataRow[5] = (values[2] / kfactor.InputUnit) + units;
            dataRow[6] = 1;
            dataRow[7] = (values[2] / kfactor.InputUnit) + units;
            dataTable.Rows.Add(dataRow);

            //update total
            total += Math.Pow(values[2] / kfactor.InputUnit, 2);

            //U(Resolution)
            dataRow = dataTable.NewRow();
            dataRow[0] = "U(res)";
            dataRow[1] = "Resolution";
            dataRow[2] = values[3] + units;
            dataRow[3] = "Normal";
            dataRow[4] = (double)kfactor.InputUnit;
            dataRow[5] = (values[3] / kfactor.InputUnit) + units;
            dataRow[6] = 1;
            dataRow[7] = (values[3] / kfactor.InputUnit) + units;
            dataTable.Rows.Add(dataRow);

            //update total
            total += Math.Pow(values[3] / kfactor.InputUnit, 2);

            //U(Effect of fluid pressure)
            if (RoxarOption.BoolValue || UnspecifiedOption.BoolValue)
            {
                // Pressure and density rows appear only for Roxar and Unspecified, matching where
                // CalculateOutputs gives them non-zero values.
                dataRow = dataTable.NewRow();
                dataRow[0] = "U(FPE)";
                dataRow[1] = "Fluid pressure effect";
                dataRow[2] = values[4] + units;
                dataRow[3] = "Normal";
                dataRow[4] = (double)kfactor.InputUnit;
                dataRow[5] = (values[4] / kfactor.InputUnit) + units;
                dataRow[6] = 1;
                dataRow[7] = (values[4] / kfactor.InputUnit) + units;
                dataTable.Rows.Add(dataRow);

                //update total
                total += Math.Pow(values[4] / kfactor.InputUnit, 2);
            }

            //U(Effect of fluid density)
            if (RoxarOption.BoolValue || UnspecifiedOption.BoolValue)
            {
                // Same condition as the pressure row, so the two rows are added or skipped
                // together.
                dataRow = dataTable.NewRow();
                dataRow[0] = "U(FDE)";
                dataRow[1] = "Fluid density effect";
                dataRow[2] = values[5] + units;
                dataRow[3] = "Normal";
                dataRow[4] = (double)kfactor.InputUnit;
                dataRow[5] = (values[5] / kfactor.InputUnit) + units;
                dataRow[6] = 1;
                dataRow[7] = (values[5] / kfactor.InputUnit) + units;
                dataTable.Rows.Add(dataRow);

                //update total
                total += Math.Pow(values[5] / kfactor.InputUnit, 2);
            }

            // A blank row separates the components from the combined line.
            dataRow = dataTable.NewRow();
            dataTable.Rows.Add(dataRow);

            dataRow = dataTable.NewRow();
            dataRow[6] = "√Σ(ci·ui)²";
            // Root-sum-square of the listed rows, recomputed here rather than taken from
            // Fun_Comb_Unc. For example, rows of 0.5 % and 0.3 % alone give √(0.25 + 0.09) ≈ 0.583
            // %.
            dataRow[7] = Math.Sqrt(total) + units;
            dataTable.Rows.Add(dataRow);

            // The whole budget is published as a single table.
            InputTables = new List<UncertaintyTable>()
                              {
                                  new UncertaintyTable()
                                      {
                                          Table = dataTable
                                      }
                              };
        }

        private void UpdateOutputTable()
        {
            //create table
            var dataTable = CommonFunctions.CreateOutputTableAndColumns();
            // After the removal, the row fills column indices 0 to 6.
            dataTable.Columns.Remove("Relative Uncertainty"); //as per calculation request

            //set data in table
            DataRow dataRow = dataTable.NewRow();
            dataRow[0] = "U(WC)";
            dataRow[1] = CalcTitle;
            // All three values are read back through the registered outputs, so the table matches
            // GetOutput, including the U_WC path and NaN results.
            dataRow[2] =
                GetOutput("WC").OutputUnit[FactorUnits.PerCent] + " " +
                "%";
            dataRow[3] =
                                     GetOutput("StdAbsUnc").OutputUnit[FactorUnits.PerCent]
                                     + " " +
                                     "%";
            dataRow[4] = "Normal";
            // k is shown as the factor linking the standard and expanded columns.
            dataRow[5] = (double)kfactor.InputUnit;
            dataRow[6] =
                                         GetOutput("ExpAbsUnc").OutputUnit[FactorUnits.PerCent]
                                         + " " +
                                         "%";

            dataTable.Rows.Add(dataRow);



            // The new table replaces any earlier one on each rebuild.
            OutputTable = dataTable;
        }

        /// <summary>
        /// Columns: 0 URL in %, 1 accuracy, 2 repeatability, 3 unused, 4 density-effect
        /// coefficient, 5 pressure-effect coefficient. The two rows serve Uncal and Inline, and
        /// AlterRow replaces their accuracy of 0.
        /// </summary>
        private double[][] M_LC = new double[][]
    {
      new double[] { 15, 0, 0.01, 0, 0.027, 0.0025 }
    , new double[] { 15, 0, 0.01, 0, 0.027, 0.0025 }
    };
        /// <summary>
        /// Same layout as LowCut but with a URL of 50, one row each for Uncal and Inline.
        /// </summary>
        private double[][] M_HC = new double[][]
    {
      new double[] { 50, 0, 0.01, 0, 0.027, 0.0025 }
    , new double[] { 50, 0, 0.01, 0, 0.027, 0.0025 }    
    };
        /// <summary>
        /// Three rows for Uncal, Inline and Density; only the Density row raises the URL to 100.
        /// </summary>
        private double[][] M_TC = new double[][]
    {
      new double[] {  50, 0, 0.01, 0, 0.027, 0.0025 }
    , new double[] {  50, 0, 0.01, 0, 0.027, 0.0025 }
    , new double[] { 100, 0, 0.01, 0, 0.027, 0.0025 }    
    };
        /// <summary>
        /// Single Inline row whose accuracy of 1 is not altered by AlterRow.
        /// </summary>
        private double[][] M_FC = new double[][]
    {
      new double[] { 100, 1, 0.25, 0, 0.027, 0.0025 }
    };
        /// <summary>
        /// Zero coefficients; CalculateOutputs ignores fluid effects for Weatherford in any case.
        /// </summary>
        private double[][] M_RE2G = new double[][]
    {
      new double[] { 100, 2, 0.2 , 0, 0    , 0      }
    };
        /// <summary>
        /// One row per Hydril range in option order, with accuracy and repeatability growing with
        /// the range.
        /// </summary>
        private double[][] M_4210 = new double[][]
    {
      new double[] {  1, 0.01,  0.0025, 0, 0, 0 }
    , new double[] {  3, 0.03,  0.0075, 0, 0, 0 }
    , new double[] { 10,  0.1,  0.025 , 0, 0, 0 }
    , new double[] { 25, 0.25, 0.0625 , 0, 0, 0 }    
    };
        /// <summary>
        /// Rows follow Low4, Low10, Low20, Mid, High and Full. The three low rows have accuracy 0,
        /// which AlterRow overrides, while the others are used as given.
        /// </summary>
        private double[][] M_WCA = new double[][]
    {
      new double[] {   4, 0  ,   0.02 ,    0,  0, 0 }
    , new double[] {  10, 0  ,   0.02 ,    0,  0, 0 }
    , new double[] {  20, 0  ,   0.1  ,    0,  0, 0 } 
    , new double[] {  50, 0.5,   0.1  ,    0,  0, 0 }
    , new double[] { 100, 0.6,   0.6  ,    0,  0, 0 }
    , new double[] { 100, 0.5,   0.1  ,    0,  0, 0 }
    };


    }

}
