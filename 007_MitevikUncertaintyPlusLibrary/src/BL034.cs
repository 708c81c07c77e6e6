/*
 * Estimates LNG density and its uncertainty by handing the density itself to one of two
 * sub-calculations: c183 when Klosek-McKinley is selected, or c180 when COSTALD is selected, with
 * both switched to SI inputs. Each density request first copies this calculation's composition,
 * temperature and, with the Tait correction, pressure into the chosen sub-calculation, then reads
 * its output. BlockCalculations moves each input down and up by its standard uncertainty to get
 * central-difference sensitivities, appends an equation-of-state term, and combines everything
 * through CommonFunctions.Fun_Comb_Unc. The output delegates and both table builders call
 * BlockCalculations afresh, so each read reruns the full perturbation pass.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Reports density with standard, expanded and relative uncertainty, and builds an input budget
    /// table and a one-row output summary for display.
    /// </summary>
    public class BL034 : CompositionCalculation
    {
        /// <summary>
        /// Also used as the output name read from c183 in GetDensityFromSubCalc, so it has to stay
        /// equal to the literal "LNG Density" used in MainFunction and to c183's output name.
        /// </summary>
        public new const string CalcTitle = "LNG Density";
        public new const int CalcRevision = 1;
        public new const string CalcLastModified = "26/06/2018";
        /// <summary>
        /// Shared sub-calculations: every density evaluation overwrites their options and inputs
        /// before reading an output, so a result depends only on the most recent Configure call.
        /// </summary>
        C180 c180 = new C180();
        C183 c183 = new C183();

        /// <summary>
        /// Kept as a field because both the output table and Fun_Comb_Unc read the coverage factor
        /// directly.
        /// </summary>
        Input kfactor;

        public BL034()
        {
            UncertaintyRef = "BL-034";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The fixed en-GB culture makes the string parse as day/month/year whatever the
            // machine culture is.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // With the sub-calculations in SI, this class can write its own SI InputUnit values
            // straight into their Value properties without conversion.
            c180.AllInputsToSiUnit();
            c183.AllInputsToSiUnit();

            // Stores the two table builders as delegates for later refreshes, then runs them once
            // so the tables exist straight after construction.
            UpdateInputTablesMethod = new Action(UpdateInputTable);
            UpdateOutputTableMetod = new Action(UpdateOutputTable);
            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // Method options
            OptionGroup methodOption = AddOptionGroup(OptionGroupType.Radio, "Method", "Calculation Method", true);
            // Klosek-McKinley is the default and routes density through c183; COSTALD routes it
            // through c180.
            methodOption.AddOption("KM", true, true, "Klosek-McKinley");
            methodOption.AddOption("COSTALD", false);

            // COTSALD method options
            OptionGroup COSTALDOption = AddOptionGroup(OptionGroupType.Radio, "COSTALDMethod",
                "COSTALD method", false);
            // Ids in this group and in PressureOption are copied by Id into c180's option groups
            // in ConfigureC180, so they must match c180's own option ids.
            COSTALDOption.AddOption("COSTALD", true);
            COSTALDOption.AddOption("Enhanced COSTALD", false);

            // Pressure correction options
            OptionGroup PressureOption = AddOptionGroup(OptionGroupType.Radio, "PressureOption",
                "Pressure Correction", false);
            PressureOption.AddOption("None", true);
            // Only COSTALD-Tait makes ConfigureC180 pass pressure through to c180.
            PressureOption.AddOption("COSTALD-Tait", false);
        }

        protected override void InitInputs()
        {
            //// Default required inputs
            // Input controls
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Relative uncertainty of the density model itself; BlockCalculations multiplies its
            // SI value by the reference density to get an absolute term in density units.
            AddInput("Inputs", "U_EOSpc", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            // Differs from the default in that the original required these before normalisation
            AddInput("Prerequisites", "Pressure", 50.0, false, new UTPressureU(), PressureUUnits.psia);
            AddInput("Prerequisites", "Temperature", 50.0, false, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // UPress and UTemp are divided by 2 in BlockCalculations and CalculateSensitivity to
            // give the perturbation step for pressure and temperature.
            AddInput("Prerequisites", "UPress", "Uncertainty in pressure", 0.2505545, false, new UTPressureU(), PressureUUnits.psia);
            AddInput("Prerequisites", "UTemp", "Uncertainty in temperature", 0.46306047, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Fahrenheit);

            //// Required inputs
            base.InitInputs();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each output is a delegate evaluated on read, so reading the three uncertainty
            // outputs runs BlockCalculations three times, each with a full set of sub-calculation
            // evaluations. Indices 0, 1 and 2 of the combined result are read as expanded
            // absolute, expanded relative and standard absolute.
            _outputValuesWithUncertainties.Add(
            new OutputValuesWithUncertainties
            {
                Value =
                AddOutput("Outputs", "LNGDensity", "Density", GetDensityFromSubCalc, true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard =
                AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density (Standard)", () => BlockCalculations()[0][2], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded =
                AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in density (Expanded)", () => BlockCalculations()[0][0], true, new UTDensity(), DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded =
                AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
            // When COSTALD active then the two option radio buttons listed will be enabled.
            Option COSTALDOption = GetOptionGroup("Method").GetOption("COSTALD");
            // Both COSTALD-only groups become available only while COSTALD is the selected method.
            COSTALDOption.Activates(GetOptionGroup("COSTALDMethod"));
            COSTALDOption.Activates(GetOptionGroup("PressureOption"));
        }
        /// <summary>
        /// Builds the uncertainty budget: one row per composition input, then temperature, pressure
        /// (COSTALD only), equation of state, a blank separator and the combined standard
        /// uncertainty. Column 4 shows the divisor, column 5 the standard uncertainty, column 6 the
        /// sensitivity and column 7 its contribution in kg/m³.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            double[][] grid = BlockCalculations();

            // inp holds the divisors from grid[2], each 2, not the input values; sensitivity is
            // grid[3] with the EOS sensitivity of 1 last.
            double[] inp = grid[2];
            double[] sensitivity = grid[3];
            // normalisedUnc is grid[4], a one-element array holding the absolute equation-of-state
            // uncertainty.
            double[] normalisedUnc = grid[4];

            string uncUnit = " %";
            string outernuncertainty = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            if (GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                // Rows show composition uncertainty in percent, so the sensitivities at indices 0
                // to 15 are divided by 100 to be per percent; the last three (temperature,
                // pressure, EOS) get their own rescaling or none. The array is fresh from this
                // call's BlockCalculations, so the outputs are unaffected.
                for (int i = 0; i < sensitivity.Length - 3; i++)
                {
                    sensitivity[i] = sensitivity[i] / 100;
                }
                // Row indices follow the 18-entry COSTALD layout of BlockCalculations.
                DataRow row = table.NewRow();
                row[0] = "CH₄";
                row[1] = methaneInput.Name;
                row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[0];
                row[5] = methaneMolInput.InputUnit[FactorUnits.PerCent] / inp[0] + uncUnit;
                row[6] = sensitivity[0];
                row[7] = methaneMolInput.InputUnit[FactorUnits.PerCent] / inp[0] * sensitivity[0] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "C₂H₆";
                row[1] = ethaneInput.Name;
                row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[1];
                row[5] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / inp[1] + uncUnit;
                row[6] = sensitivity[1];
                row[7] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / inp[1] * sensitivity[1] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "C₃H₈";
                row[1] = propaneInput.Name;
                row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[2];
                row[5] = propaneMolInput.InputUnit[FactorUnits.PerCent] / inp[2] + uncUnit;
                row[6] = sensitivity[2];
                row[7] = propaneMolInput.InputUnit[FactorUnits.PerCent] / inp[2] * sensitivity[2] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "nC₄H₁₀";
                row[1] = nButaneInput.Name;
                row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[3];
                row[5] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[3] + uncUnit;
                row[6] = sensitivity[3];
                row[7] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[3] * sensitivity[3] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "iC₄H₁₀";
                row[1] = iButaneInput.Name;
                row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[4];
                row[5] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[4] + uncUnit;
                row[6] = sensitivity[4];
                row[7] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[4] * sensitivity[4] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "nC₅H₁₂";
                row[1] = nPentaneInput.Name;
                row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[5];
                row[5] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[5] + uncUnit;
                row[6] = sensitivity[5];
                row[7] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[5] * sensitivity[5] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "iC₅H₁₂";
                row[1] = iPentaneInput.Name;
                row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[6];
                row[5] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[6] + uncUnit;
                row[6] = sensitivity[6];
                row[7] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[6] * sensitivity[6] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "nC₆H₁₄";
                row[1] = nHexaneInput.Name;
                row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[7];
                row[5] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / inp[7] + uncUnit;
                row[6] = sensitivity[7];
                row[7] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / inp[7] * sensitivity[7] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                // N₂ and O₂ sit at 12 and 13 because indices 8 to 11 are the zero-filled slots
                // c180 takes for components this calculation does not offer.
                row[0] = "N₂";
                row[1] = nitrogenInput.Name;
                row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[12];
                row[5] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / inp[12] + uncUnit;
                row[6] = sensitivity[12];
                row[7] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / inp[12] * sensitivity[12] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "O₂";
                row[1] = oxygenInput.Name;
                row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[13];
                row[5] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / inp[13] + uncUnit;
                row[6] = sensitivity[13];
                row[7] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / inp[13] * sensitivity[13] + outernuncertainty;
                table.Rows.Add(row);

                // Temperature uncertainty is shown in the difference unit matching the chosen
                // temperature unit, since a temperature scale carries an offset that an
                // uncertainty must not.
                Enum diffUnits = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("Temperature").Units);
                uncUnit = string.Format(" {0}", EnumHelper.GetDescription(diffUnits));
                double UserUnc = GetInput("UTemp").InputUnit[diffUnits];
                // The sensitivity is per SI temperature unit, so it is rescaled to the displayed
                // difference unit using the same uncertainty expressed in both units.
                double siTempUnc = (double)GetInput("UTemp").InputUnit;
                // Worked example: UTemp 0.46306047 °F is about 0.25726 K in SI, so a per-kelvin
                // sensitivity is multiplied by about 0.5556 to become per °F; a zero user
                // uncertainty leaves it unscaled rather than dividing by zero.
                double datadivision = UserUnc != 0 ? sensitivity[16] * siTempUnc / UserUnc : sensitivity[16];
                row = table.NewRow();
                row[0] = "T";
                row[1] = "Temperature";
                row[2] = UserUnc + uncUnit;
                row[3] = "Normal";
                row[4] = inp[16];
                row[5] = UserUnc / inp[16] + uncUnit;
                row[6] = datadivision;
                row[7] = UserUnc / inp[16] * datadivision + outernuncertainty;
                table.Rows.Add(row);

                Enum PressureUnits = GetInput("Pressure").Units;
                uncUnit = string.Format(" {0}", EnumHelper.GetDescription(PressureUnits));
                UserUnc = GetInput("UPress").InputUnit[PressureUnits];
                // Converting the sensitivity as though it were a pressure in the displayed unit
                // multiplies it by pascals per displayed unit, turning a per-pascal sensitivity
                // into a per-displayed-unit one; for psia that factor is about 6895.
                datadivision = new UTPressureU().Convert(sensitivity[17], (PressureUUnits)PressureUnits, PressureUUnits.Pa);
                row = table.NewRow();
                row[0] = "P";
                row[1] = "Pressure";
                row[2] = UserUnc + uncUnit;
                row[3] = "Normal";
                row[4] = inp[17];
                row[5] = UserUnc / inp[17] + uncUnit;
                row[6] = datadivision;
                row[7] = UserUnc / inp[17] * datadivision + outernuncertainty;
                table.Rows.Add(row);

                // The EOS row shows the absolute term from U_EOSpc with divisor 2 and sensitivity
                // 1, matching the extra element BlockCalculations appends.
                row = table.NewRow();
                row[0] = "EOS";
                row[1] = "Equation of state";
                row[2] = normalisedUnc[0];
                row[3] = "Normal";
                row[4] = 2;
                row[5] = normalisedUnc[0] / 2;
                row[6] = 1;
                row[7] = normalisedUnc[0] / 2 + outernuncertainty;
                table.Rows.Add(row);

                // An empty row separates the budget rows from the total.
                row = table.NewRow();
                table.Rows.Add(row);
                row = table.NewRow();
                row[6] = "√Σ(ci·ui)²";
                // The total is taken from the StdAbsDensity output rather than summed from the
                // rows above, which reruns BlockCalculations; squaring and then taking the root
                // leaves its magnitude.
                row[7] = Math.Sqrt(Math.Pow(GetOutput("StdAbsDensity").OutputUnit[DensityUnits.Kgperm3], 2)) + outernuncertainty;
                table.Rows.Add(row);
                InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = table } };
            }
            else
            {
                // The Klosek-McKinley layout has 11 inputs plus EOS, so indices 0 to 9
                // (composition) are rescaled to per percent and temperature and EOS are left
                // alone.
                for (int i = 0; i < sensitivity.Length - 2; i++)
                {
                    sensitivity[i] = sensitivity[i] / 100;
                }
                DataRow row = table.NewRow();
                row[0] = "CH₄";
                row[1] = methaneInput.Name;
                row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[0];
                row[5] = methaneMolInput.InputUnit[FactorUnits.PerCent] / inp[0] + uncUnit;
                row[6] = sensitivity[0];
                row[7] = methaneMolInput.InputUnit[FactorUnits.PerCent] / inp[0] * sensitivity[0] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "C₂H₆";
                row[1] = ethaneInput.Name;
                row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[1];
                row[5] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / inp[1] + uncUnit;
                row[6] = sensitivity[1];
                row[7] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / inp[1] * sensitivity[1] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "C₃H₈";
                row[1] = propaneInput.Name;
                row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[2];
                row[5] = propaneMolInput.InputUnit[FactorUnits.PerCent] / inp[2] + uncUnit;
                row[6] = sensitivity[2];
                row[7] = propaneMolInput.InputUnit[FactorUnits.PerCent] / inp[2] * sensitivity[2] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "nC₄H₁₀";
                row[1] = nButaneInput.Name;
                row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[3];
                row[5] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[3] + uncUnit;
                row[6] = sensitivity[3];
                row[7] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[3] * sensitivity[3] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "iC₄H₁₀";
                row[1] = iButaneInput.Name;
                row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[4];
                row[5] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[4] + uncUnit;
                row[6] = sensitivity[4];
                row[7] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / inp[4] * sensitivity[4] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "nC₅H₁₂";
                row[1] = nPentaneInput.Name;
                row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[5];
                row[5] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[5] + uncUnit;
                row[6] = sensitivity[5];
                row[7] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[5] * sensitivity[5] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "iC₅H₁₂";
                row[1] = iPentaneInput.Name;
                row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[6];
                row[5] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[6] + uncUnit;
                row[6] = sensitivity[6];
                row[7] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / inp[6] * sensitivity[6] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "nC₆H₁₄";
                row[1] = nHexaneInput.Name;
                row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[7];
                row[5] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / inp[7] + uncUnit;
                row[6] = sensitivity[7];
                row[7] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / inp[7] * sensitivity[7] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "N₂";
                row[1] = nitrogenInput.Name;
                row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                // In this 11-entry layout N₂ and O₂ follow hexane directly, at 8 and 9.
                row[4] = inp[8];
                row[5] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / inp[8] + uncUnit;
                row[6] = sensitivity[8];
                row[7] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / inp[8] * sensitivity[8] + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "O₂";
                row[1] = oxygenInput.Name;
                row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + uncUnit;
                row[3] = "Normal";
                row[4] = inp[9];
                row[5] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / inp[9] + uncUnit;
                row[6] = sensitivity[9];
                row[7] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / inp[9] * sensitivity[9] + outernuncertainty;
                table.Rows.Add(row);

                Enum diffUnits = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("Temperature").Units);
                uncUnit = string.Format(" {0}", EnumHelper.GetDescription(diffUnits));
                double UserUnc = GetInput("UTemp").InputUnit[diffUnits];
                // Here the temperature sensitivity is shown exactly as it comes from
                // BlockCalculations.
                double datadivision = sensitivity[10];
                row = table.NewRow();
                row[0] = "T";
                row[1] = "Temperature";
                row[2] = UserUnc + uncUnit;
                row[3] = "Normal";
                row[4] = inp[10];
                row[5] = UserUnc / inp[10] + uncUnit;
                row[6] = datadivision;
                row[7] = UserUnc / inp[10] * datadivision + outernuncertainty;
                table.Rows.Add(row);

                // The EOS and total rows are built the same way as in the COSTALD branch.
                row = table.NewRow();
                row[0] = "EOS";
                row[1] = "Equation of state";
                row[2] = normalisedUnc[0];
                row[3] = "Normal";
                row[4] = 2;
                row[5] = normalisedUnc[0] / 2;
                row[6] = 1;
                row[7] = normalisedUnc[0] / 2 + outernuncertainty;
                table.Rows.Add(row);

                row = table.NewRow();
                table.Rows.Add(row);
                row = table.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(Math.Pow(GetOutput("StdAbsDensity").OutputUnit[DensityUnits.Kgperm3], 2)) + outernuncertainty;
                table.Rows.Add(row);
                InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = table } };
            }
        }

        /// <summary>
        /// Builds the one-row summary in the unit chosen for LNGDensity; each GetOutput of an
        /// uncertainty output reruns BlockCalculations.
        /// </summary>
        private void UpdateOutputTable()
        {
            Enum densityUnits = GetOutput("LNGDensity").Units;
            string unitDescription = EnumHelper.GetDescription(densityUnits);

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            DataRow row = table.NewRow();
            row[0] = "ρ";
            row[1] = "Density";
            row[2] = String.Format("{0} {1}", GetOutput("LNGDensity").OutputUnit[densityUnits], unitDescription);
            row[3] = String.Format("{0} {1}", GetOutput("StdAbsDensity").OutputUnit[densityUnits], unitDescription);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = String.Format("{0} {1}", GetOutput("ExpAbsDensity").OutputUnit[densityUnits], unitDescription);
            // Relative uncertainty is always shown in percent, whatever density unit is chosen.
            row[7] = GetOutput("ExpRelDensity").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(row);

            OutputTable = table;
        }

        /// <summary>
        /// Copies the current option choices into c180, together with either the live SI inputs
        /// (inputValues null) or a perturbed 18-entry array. The index order must match the COSTALD
        /// arrays in BlockCalculations.
        /// </summary>
        private void ConfigureC180(double[] inputValues)
        {
            // Relies on one option being selected in each radio group; with none selected,
            // FirstOrDefault returns null and the Id access throws.
            IOption activeCOSTALD = GetOptionGroup("COSTALDMethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            c180.GetOptionGroup("Calculation Method").GetOption(activeCOSTALD.Id).Value = true;
            IOption activePressureOption = GetOptionGroup("PressureOption").Options.Where(x => x.BoolValue).FirstOrDefault();
            c180.GetOptionGroup("Pressure Correction").GetOption(activePressureOption.Id).Value = true;
            c180.GetInput("CH4").Value = inputValues == null ? (double)GetInput("Methane").InputUnit : inputValues[0];
            c180.GetInput("C2H6").Value = inputValues == null ? (double)GetInput("Ethane").InputUnit : inputValues[1];
            c180.GetInput("C3H8").Value = inputValues == null ? (double)GetInput("Propane").InputUnit : inputValues[2];
            c180.GetInput("nC4H10").Value = inputValues == null ? (double)GetInput("n-Butane").InputUnit : inputValues[3];
            c180.GetInput("iC4H10").Value = inputValues == null ? (double)GetInput("i-Butane").InputUnit : inputValues[4];
            c180.GetInput("nC5H12").Value = inputValues == null ? (double)GetInput("n-Pentane").InputUnit : inputValues[5];
            c180.GetInput("iC5H12").Value = inputValues == null ? (double)GetInput("i-Pentane").InputUnit : inputValues[6];
            c180.GetInput("nC6H14").Value = inputValues == null ? (double)GetInput("n-Hexane").InputUnit : inputValues[7];
            // Components with no input in this calculation are written as zero, so c180 never
            // keeps a value from an earlier run.
            c180.GetInput("nC7H16").Value = inputValues == null ? 0 : inputValues[8];
            c180.GetInput("C2H4").Value = inputValues == null ? 0 : inputValues[9];
            c180.GetInput("C3H6").Value = inputValues == null ? 0 : inputValues[10];
            c180.GetInput("nC4H8").Value = inputValues == null ? 0 : inputValues[11];
            c180.GetInput("N2").Value = inputValues == null ? (double)GetInput("Nitrogen").InputUnit : inputValues[12];
            c180.GetInput("O2").Value = inputValues == null ? (double)GetInput("Oxygen").InputUnit : inputValues[13];
            c180.GetInput("CO2").Value = inputValues == null ? 0 : inputValues[14];
            c180.GetInput("H2S").Value = inputValues == null ? 0 : inputValues[15];
            c180.GetInput("Temperature of Fluid").Value = inputValues == null ? (double)GetInput("Temperature").InputUnit : inputValues[16];
            // Without the Tait correction c180's pressure is left as it was, so the perturbed
            // pressure at index 17 reaches c180 only when COSTALD-Tait is selected.
            if (GetOptionGroup("PressureOption").GetOption("COSTALD-Tait").BoolValue)
            {
                c180.GetInput("Pressure of Fluid").Value = inputValues == null ? (double)GetInput("Pressure").InputUnit : inputValues[17];
            }
        }

        /// <summary>
        /// Same pattern for c183, using the 11-entry Klosek-McKinley layout; no pressure is
        /// written, so this path yields no pressure sensitivity.
        /// </summary>
        private void ConfigureC183(double[] inputValues)
        {
            c183.GetInput("Methane").Value = inputValues == null ? (double)GetInput("Methane").InputUnit : inputValues[0];
            c183.GetInput("Ethane").Value = inputValues == null ? (double)GetInput("Ethane").InputUnit : inputValues[1];
            c183.GetInput("Propane").Value = inputValues == null ? (double)GetInput("Propane").InputUnit : inputValues[2];
            c183.GetInput("n-Butane").Value = inputValues == null ? (double)GetInput("n-Butane").InputUnit : inputValues[3];
            c183.GetInput("iso-Butane").Value = inputValues == null ? (double)GetInput("i-Butane").InputUnit : inputValues[4];
            c183.GetInput("n-Pentane").Value = inputValues == null ? (double)GetInput("n-Pentane").InputUnit : inputValues[5];
            c183.GetInput("iso-Pentane").Value = inputValues == null ? (double)GetInput("i-Pentane").InputUnit : inputValues[6];
            c183.GetInput("Hexane").Value = inputValues == null ? (double)GetInput("n-Hexane").InputUnit : inputValues[7];
            c183.GetInput("Nitrogen").Value = inputValues == null ? (double)GetInput("Nitrogen").InputUnit : inputValues[8];
            c183.GetInput("Oxygen").Value = inputValues == null ? (double)GetInput("Oxygen").InputUnit : inputValues[9];
            c183.GetInput("Temperature").Value = inputValues == null ? (double)GetInput("Temperature").InputUnit : inputValues[10];
        }

        /// <summary>
        /// Returns the density at the unperturbed inputs by passing null, which makes each
        /// Configure method read the live SI inputs; this also overwrites any perturbed values left
        /// behind by CalculateSensitivity.
        /// </summary>
        private double GetDensityFromSubCalc()
        {
            if (GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                ConfigureC180(null);
                return (double)c180.GetOutput("Density").OutputUnit;
            }
            else
            {
                ConfigureC183(null);
                return (double)c183.GetOutput(CalcTitle).OutputUnit;
            }
        }

        /// <summary>
        /// Runs the whole uncertainty evaluation over the input order of the selected method: 18
        /// entries ending with temperature and pressure for COSTALD, 11 ending with temperature for
        /// Klosek-McKinley. Returns the combined result, the uncertainties plus EOS, the divisors
        /// plus 2, the sensitivities plus 1, and the EOS absolute term alone.
        /// </summary>
        private double[][] BlockCalculations()
        {
            double[] INP, UserUnc, NormalisedUnc;
            // The reference density is read before CalculateSensitivity perturbs the
            // sub-calculation inputs.
            double RefDensity = GetDensityFromSubCalc();

            if (GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                INP = new[] {(double)GetInput("Methane").InputUnit, (double)GetInput("Ethane").InputUnit,
                        (double)GetInput("Propane").InputUnit, (double)GetInput("n-Butane").InputUnit,
                        (double)GetInput("i-Butane").InputUnit, (double)GetInput("n-Pentane").InputUnit,
                        (double)GetInput("i-Pentane").InputUnit, (double)GetInput("n-Hexane").InputUnit,
                        0, 0, 0, 0,(double)GetInput("Nitrogen").InputUnit, (double)GetInput("Oxygen").InputUnit, 0, 0,
                        (double)GetInput("Temperature").InputUnit, (double)GetInput("Pressure").InputUnit};
                UserUnc = new[] { (double)GetInput("MolMethane").InputUnit, (double)GetInput("MolEthane").InputUnit,
                        (double)GetInput("MolPropane").InputUnit, (double)GetInput("Moln-Butane").InputUnit,
                        (double)GetInput("Moli-Butane").InputUnit, (double)GetInput("Moln-Pentane").InputUnit,
                        (double)GetInput("Moli-Pentane").InputUnit, (double)GetInput("Moln-Hexane").InputUnit,
                        0, 0, 0, 0, (double)GetInput("MolNitrogen").InputUnit, (double)GetInput("MolOxygen").InputUnit, 0, 0,
                        (double)GetInput("UTemp").InputUnit, (double)GetInput("UPress").InputUnit};
                // Every uncertainty is divided by 2, both for the perturbation step and in the
                // combination.
                NormalisedUnc = new double[] {2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 ,2, 2 };
            }
            else
            {
                INP = new[] {(double)GetInput("Methane").InputUnit, (double)GetInput("Ethane").InputUnit,
                        (double)GetInput("Propane").InputUnit, (double)GetInput("n-Butane").InputUnit,
                        (double)GetInput("i-Butane").InputUnit, (double)GetInput("n-Pentane").InputUnit,
                        (double)GetInput("i-Pentane").InputUnit, (double)GetInput("n-Hexane").InputUnit,
                        (double)GetInput("Nitrogen").InputUnit, (double)GetInput("Oxygen").InputUnit,
                        (double)GetInput("Temperature").InputUnit
                    };
                UserUnc = new[] { (double)GetInput("MolMethane").InputUnit, (double)GetInput("MolEthane").InputUnit,
                        (double)GetInput("MolPropane").InputUnit, (double)GetInput("Moln-Butane").InputUnit,
                        (double)GetInput("Moli-Butane").InputUnit, (double)GetInput("Moln-Pentane").InputUnit,
                        (double)GetInput("Moli-Pentane").InputUnit, (double)GetInput("Moln-Hexane").InputUnit,
                        (double)GetInput("MolNitrogen").InputUnit, (double)GetInput("MolOxygen").InputUnit,
                        (double)GetInput("UTemp").InputUnit
                    };
                NormalisedUnc = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
            }

            double[] PD_Div = CalculateSensitivity(INP, UserUnc, NormalisedUnc);
            // Worked example: a reference density of 450 kg/m³ and an SI U_EOSpc of 0.001 give an
            // EOS term of 0.45 kg/m³.
            double EOSunc = (double)GetInput("U_EOSpc").InputUnit * RefDensity;
            // The EOS term is appended last with divisor 2 and sensitivity 1, so it enters the
            // combination divided only by 2.
            double[] FINP = new List<double>(UserUnc) { EOSunc }.ToArray();
            double[] FNormalisedUnc = new List<double>(NormalisedUnc) { 2 }.ToArray();
            double[] FPD_Div = new List<double>(PD_Div) { 1 }.ToArray();

            double[] UncEvaluation = CommonFunctions.Fun_Comb_Unc(FINP, FNormalisedUnc, FPD_Div, RefDensity,
                (double)kfactor.InputUnit);

            return new double[][] { UncEvaluation, FINP, FNormalisedUnc, FPD_Div, new[] { EOSunc } };
        }

        /// <summary>
        /// Central-difference sensitivity of density to each input: each input in turn moves down
        /// and up by its uncertainty divided by its divisor while the others stay at nominal, and
        /// the density difference is divided by twice the step. The third parameter receives the
        /// divisors. Costs two sub-calculation runs per input: 36 for COSTALD, 22 for
        /// Klosek-McKinley.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div)
        {

            // INP aliases the caller's array, which is changed in place during the loop and
            // returned to nominal after each input.
            double[] INP = inp;
            double[] M_unc = m_unc;
            double[] M_change = new double[inp.Length];
            double[] m_upperchange = new double[inp.Length];
            double[] m_lowerchange = new double[inp.Length];
            double[] M1_PD = new double[inp.Length];
            double[] M2_PD = new double[inp.Length];
            double[] PD_Val = new double[inp.Length];

            for (int i = 0; i < inp.Length; i++)
            {
                M_change[i] = M_unc[i] / PD_Div[i];
                m_upperchange[i] = INP[i] + M_change[i];
                m_lowerchange[i] = INP[i] - M_change[i];
                // Worked example: temperature 50 °F is 283.15 K and UTemp is about 0.25726 K, so
                // the step is about 0.12863 K and densities are read at about 283.0214 K and
                // 283.2786 K.
                INP[i] = m_lowerchange[i];
                M1_PD[i] = MainFunction(INP);
                INP[i] = m_upperchange[i];
                M2_PD[i] = MainFunction(INP);
                PD_Val[i] = 0;
                // A zero uncertainty gives a zero step, so both reads are at nominal and the
                // sensitivity stays 0 instead of 0/0; this is how the zero-filled component slots
                // end up with no contribution.
                if (M_unc[i] != 0)
                {
                    PD_Val[i] = (M2_PD[i] - M1_PD[i]) / (2 * M_change[i]);
                }
                // Subtracting the step from the upper value returns the input to nominal before
                // the next input is perturbed; leaving it shifted would bias every later
                // sensitivity.
                INP[i] = INP[i] - M_change[i];
            }
            return PD_Val;
        }

        /// <summary>
        /// Density for a given input array, computed by the sub-calculation of the selected method;
        /// the method option is reread on every call.
        /// </summary>
        private double MainFunction(double[] x)
        {
            if (GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                ConfigureC180(x);
                return (double)c180.GetOutput("Density").OutputUnit;
            }
            else
            {
                ConfigureC183(x);
                // This literal must match CalcTitle, which GetDensityFromSubCalc uses to read the
                // same output.
                return (double)c183.GetOutput("LNG Density").OutputUnit;
            }
        }
    }
}
