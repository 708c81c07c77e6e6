/*
 * Computes a liquid orifice-plate mass flow rate and standard volume flow rate, each with a
 * combined and expanded uncertainty, and builds the uncertainty budget tables shown for them.
 * BlockCalculations chooses an ISO 5167 path (c280) or an AGA 3 path (c266 for 1992, c285 for
 * 2012) from the Standard option. It then copies this block's inputs into that sub-calculation,
 * reads back geometry, discharge coefficient, beta, Reynolds number and flow, and combines the
 * component uncertainties with sensitivity coefficients. Every output is a lambda over a fresh
 * BlockCalculations call. UpdateInputTable and UpdateOutputTable turn those results into
 * DataTables through delegates registered in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation.Impl;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uncertainty block whose option groups, inputs, outputs and activations come from the Init
    /// overrides below. Its tables are rebuilt through the two delegates the constructor assigns.
    /// </summary>
    public class B303 : UncertaintyCalculation
    {
        /// <summary>
        /// Copied into Title, Revision and LastModified by the constructor.
        /// </summary>
        public const string CalcTitle = "Liquid Orifice Plate Flow Rate";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "21/01/2016";

        /// <summary>
        /// Kept as fields so InitActivations and BlockCalculations can test them without lookups by
        /// key. They are assigned in InitOptionGroups, which must run before either of those uses
        /// them.
        /// </summary>
        private Option iso5167Option;
        private Option agaOption;
        private Option aga31992Option;
        private Option aga32012Option;

        /// <summary>
        /// Values that the input descriptions say come from other blocks. They are kept as fields
        /// because BlockCalculations and the Configure methods read them directly.
        /// </summary>
        private Input kfactor;
        private Input diffPressureInput;
        private Input temperatureInput;
        private Input densityInput;
        private Input standardDensityInput;
        private Input uncertaintyDiffPressureInput;
        private Input uncertaintyTemperatureInput;
        private Input uncertaintyDensityInput;
        private Input uncertaintyStandardDensityInput;

        /// <summary>
        /// Reused sub-calculations: c280 serves the ISO 5167 path, c266 the AGA 3 1992 path and
        /// c285 the AGA 3 2012 path. Their options and inputs are overwritten on every
        /// BlockCalculations call, so no earlier state carries over.
        /// </summary>
        private C266 c266 = new C266();
        private C280 c280 = new C280();
        private C285 c285 = new C285();

        /// <summary>
        /// Divisor applied to the standard density uncertainty when the standard volume uncertainty
        /// is combined. It starts at 2 and can be changed only through the write-only
        /// StdDensityKfactor property.
        /// </summary>
        private double stdDensityKfactor = 2;

        #region Constructor
        
        /// <summary>
        /// Registers the table-update delegates and builds both tables once. This runs
        /// BlockCalculations against the default inputs before any upstream block has supplied
        /// values.
        /// </summary>
        public B303() : base()
        {
            // The reference is the runtime type name, so a subclass would report its own name
            // here.
            UncertaintyRef = this.GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // The constant is parsed with a fixed en-GB culture, so it is read day-first whatever
            // the machine's culture is.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // The base class calls these delegates to refresh the tables.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();

            // Switches each sub-calculation's inputs to SI units, so the raw doubles assigned by
            // ConfigureC280 and ConfigureC266AndC285 are read in one consistent unit system.
            c266.AllInputsToSiUnit();
            c280.AllInputsToSiUnit();
            c285.AllInputsToSiUnit();
        }              
        
        #endregion

        #region Overrides

        /// <summary>
        /// The trailing flag is true only for the Standard group. The version, tapping and drain
        /// groups are tied to Standard's options in InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup optionGroup = AddOptionGroup(OptionGroupType.Radio, "Standard", "Reference", true);
            // The second argument marks the default choice: ISO 5167 here, 1992 for AGA 3, 2003
            // for ISO, Flange tappings and no drain hole.
            iso5167Option = optionGroup.AddOption("5167", true, true, "ISO 5167");
            agaOption = optionGroup.AddOption("AGA", false, true, "AGA 3");

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "AGA3Version", "Version", false);
            aga31992Option = optionGroup.AddOption("92", true, true, "1992");
            aga32012Option = optionGroup.AddOption("12", false, true, "2012");

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "5167Standard", "Version", false);
            // The ISO version options are not kept as fields. ConfigureC280 finds them by the keys
            // "91" and "98", and anything else falls through to 2003.
            optionGroup.AddOption("91", false, true, "1991");
            optionGroup.AddOption("98", false, true, "1998");
            optionGroup.AddOption("03", true, true, "2003");

            // ConfigureC280 maps Flange and DD2 explicitly, and any other selection maps to
            // Corner.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Tapp", "Tapping type", false);
            optionGroup.AddOption("Flange", true, true, "Flange");
            optionGroup.AddOption("DD2", false, true, "D/D2");
            optionGroup.AddOption("Corner", false, true, "Corner");

            // Choosing BS1042 activates the DrainHole input and adds a drain term to the discharge
            // coefficient uncertainty in BlockCalculations.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Drain", "Drain hole", false);
            optionGroup.AddOption("None", true, true, "None");
            optionGroup.AddOption("BS1042", false, true, "BS 1042");
        }

        protected override void InitInputs()
        {
            // These keys are looked up later by string in BlockCalculations, the Configure methods
            // and InitActivations, so renaming a key here breaks those lookups.
            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300.0, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe data", "PipeTempCo", "Pipe temperature coefficient", 0.000011, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Orifice data", "OrificeDia", "Orifice diameter (d)", 180.0, true, new UTLength(), LengthUnits.mm);
            AddInput("Orifice data", "OrificeTempCo", "Orifice temperature coefficient", 0.000016, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Orifice data", "OrificeCalTemp", "Orifice calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Inactive by default. The value is still copied into c280 even when BS1042 is not
            // selected.
            AddInput("Orifice data", "DrainHole", "Drain hole diameter", 2.0, false, new UTLength(), LengthUnits.mm);
            AddInput("Process data", "Viscosity", "Dynamic viscosity", 0.012, true, new UTViscosity(), ViscosityUnits.cP);
            // BlockCalculations multiplies Drift and Computation by qm, so they enter the budget
            // as absolute flow-rate terms rather than relative ones.
            AddInput("Uncertainty parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Computation", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            // These three terms are added linearly to the drain term to form DiaRat, which is
            // passed to B301.Fun_U_Cd.
            AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/orifice alignment", 0.0, true, new UTFactor(), FactorUnits.PerCent);

            // One coverage factor serves both the mass and the standard volume combinations, and
            // it is also shown in the k column of the output table.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), default(ScalarUnits));
            kfactor.Description = "** Will come from Input/Output block **";
            // Process inputs default to zero until an upstream block supplies them. A zero
            // differential pressure or density makes the matching sensitivity in
            // Fun_Sens_Qm_5167_liq divide by zero.
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 0, false, new UTPressureU(), PressureUUnits.mbar);
            diffPressureInput.Description = "** Will come from DP block **";
            temperatureInput = AddInput("Inputs", "Temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Will come from Temperature block **";
            densityInput = AddInput("Inputs", "Density", 0.0, false, new UTDensity(), default(DensityUnits));
            densityInput.Description = "** Will come from Density block **";
            standardDensityInput = AddInput("Inputs", "StdDensity", "Standard density", 0.0, false, new UTStandardDensity(), default(StandardDensityUnits));
            standardDensityInput.Description = "** Will come from Standard Density block **";
            
            // Expanded uncertainties of the upstream quantities. They enter the uncertainties
            // array in BlockCalculations as they are.
            uncertaintyDiffPressureInput = AddInput("Inputs", "UDiffPress", "Uncertainty in differential pressure", 0.0, false, new UTPressureU(), PressureUUnits.mbar);
            uncertaintyDiffPressureInput.Description = "** Will come from DP block **";
            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0.0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            uncertaintyTemperatureInput.Description = "** Will come from Temperature block **";
            uncertaintyDensityInput = AddInput("Inputs", "UDensity", "Uncertainty in density", 0.0, false, new UTDensity(), default(DensityUnits));
            uncertaintyDensityInput.Description = "** Will come from Density block **";
            // Combined with stdDensityKfactor as its divisor, not with kfactor.
            uncertaintyStandardDensityInput = AddInput("Inputs", "UStdDensity", "Uncertainty in standard density", 0.0, false, new UTStandardDensity(), default(StandardDensityUnits));
            uncertaintyStandardDensityInput.Description = "** Will come from Standard Density block **";
        }

        /// <summary>
        /// The block has no constants or intermediates of its own. Diameters, Cd, beta and Reynolds
        /// number are read from the active sub-calculation in BlockCalculations.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each lambda runs BlockCalculations again and picks one cell. Reading all fifteen outputs
        /// therefore repeats the full calculation and sub-calculation setup fifteen times. Row 0
        /// holds mass results: indices 0, 1 and 2 feed the expanded absolute, expanded relative and
        /// standard absolute outputs, and index 3 holds qm.
        /// </summary>
        protected override void InitOutputs()
        {
             AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
             AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
             AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
             AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
             // Row 1 has the same layout as row 0, filled from the standard volume combination and
             // qs.
             AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), default(StandardVolumePerTimeUnits));
             AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), default(StandardVolumePerTimeUnits));
             AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), default(StandardVolumePerTimeUnits));
             AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent);
             // Row 2 holds the component terms in the order Drain, DiaRat, UCd, UOrifi, UPipe_,
             // UDrift_, UComp_. These outputs start inactive and feed the budget table.
             AddOutput("Outputs", "UDrain", "Uncertainty in drain hole", () => BlockCalculations()[2][0], false, new UTFactor(), FactorUnits.PerCent);
             AddOutput("Outputs", "UAddCd", "Additional discharge coefficient uncertainty", () => BlockCalculations()[2][1], false, new UTFactor(), FactorUnits.PerCent);
             AddOutput("Outputs", "UCd", "Uncertainty in discharge coefficient", () => BlockCalculations()[2][2], false, new UTScalar(), default(ScalarUnits));
             AddOutput("Outputs", "UOrifice", "Uncertainty in expansibility factor", () => BlockCalculations()[2][3], false, new UTLength(), default(LengthUnits));
             AddOutput("Outputs", "UPipe", "Uncertainty in expansibility factor", () => BlockCalculations()[2][4], false, new UTLength(), default(LengthUnits));
             AddOutput("Outputs", "UDrift", "Drift", () => BlockCalculations()[2][5], false, new UTDensity(), default(DensityUnits));
             AddOutput("Outputs", "UComp", "Computation uncertainty", () => BlockCalculations()[2][6], false, new UTDensity(), default(DensityUnits));
        }

        /// <summary>
        /// Uses the option fields set in InitOptionGroups and the DrainHole key from InitInputs, so
        /// it must run after both.
        /// </summary>
        protected override void InitActivations()
        {
            iso5167Option.Activates(GetOptionGroup("Tapp"));
            iso5167Option.Activates(GetOptionGroup("Drain"));
            iso5167Option.Activates(GetOptionGroup("5167Standard"));
            agaOption.Activates(GetOptionGroup("AGA3Version"));            
            // DrainHole is shown only while the BS1042 drain option is selected.
            GetOptionGroup("Drain").GetOption("BS1042").Activates(GetInput("DrainHole"));
        }

        #endregion
              

        #region Methods

        /// <summary>
        /// Builds the mass budget and, if the standard volume output is active, a second budget.
        /// Each row holds symbol, description, expanded value, distribution, divisor, standard
        /// uncertainty, sensitivity and contribution. The squared contributions are summed and the
        /// root of that sum goes in a final row.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            List<UncertaintyTable> InputTables = new List<UncertaintyTable>();
            // One direct call supplies the sensitivities. calcArray[3] is Sens_W in the order d,
            // D, Δp, density, Cd, 1, 1, and calcArray[4] is Sens_Qs. The GetOutput calls below run
            // the calculation again on their own.
            double[][] calcArray = BlockCalculations();

            DataRow row;
            double sumCalc = 0;
            double value;
            string unit;
            string monoMassPerTime = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));

            // The drain row appears only for BS1042. Its sensitivity is 1 because the term is
            // already relative.
            if (GetOptionGroup("Drain").GetOption("BS1042").BoolValue)
            {
                unit = string.Format(" {0}", "%");
                value = GetOutput("UDrain").OutputUnit[FactorUnits.PerCent];                
                row = table.NewRow();
                row[0] = "U(drain)";                
                row[1] = "Drain hole";
                row[2] = value.ToString() + unit;
                row[3] = "Normal";
                row[4] = 2;
                // The divisor is fixed at 2 in this table, independent of kfactor.
                row[5] = (value / 2).ToString() + unit;
                row[6] = 1;
                row[7] = (value / 2).ToString() + monoMassPerTime;
                table.Rows.Add(row);
                sumCalc += Math.Pow(calcArray[2][0] / 2, 2);
            }

            unit = string.Format(" {0}", "%");
            // UCd is cast from the output's base unit with no conversion, so no unit suffix is
            // appended.
            value = (double)GetOutput("UCd").OutputUnit;
            row = table.NewRow();
            row[0] = "U(Cd)";            
            row[1] = "Discharge coefficient";
            row[2] = value;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = value / 2;
            row[6] = calcArray[3][4];
            row[7] = ((value / 2 * calcArray[3][4]).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            // Contribution is half the expanded value times the sensitivity. For example, 0.5 with
            // sensitivity 100 gives 25, which adds 625 to sumCalc.
            sumCalc += Math.Pow(value / 2 * calcArray[3][4], 2);

            unit = string.Format(" {0}", "mm");
            value = GetOutput("UOrifice").OutputUnit[LengthUnits.mm];
            // Rescales the coefficient by the factor that takes a length from mm to the default
            // length unit, so it pairs with an uncertainty read in mm. The result is written back
            // into calcArray, and column 6 shows the rescaled value.
            calcArray[3][0] = new UTLength().Convert(calcArray[3][0], LengthUnits.mm, default(LengthUnits)); // mm
            row = table.NewRow();
            row[0] = "U(d)";
            row[1] = "Orifice throat diameter";
            row[2] = value.ToString() + unit;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = (value / 2).ToString() + unit;
            row[6] = calcArray[3][0];
            row[7] = ((value / 2 * calcArray[3][0]).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            sumCalc += Math.Pow(value / 2 * calcArray[3][0], 2);

            // The unit string is still " mm" from the previous row.
            value = GetOutput("UPipe").OutputUnit[LengthUnits.mm];
            calcArray[3][1] = new UTLength().Convert(calcArray[3][1], LengthUnits.mm, default(LengthUnits)); // mm
            row = table.NewRow();
            row[0] = "U(D)";
            row[1] = "Pipe diameter";
            row[2] = value.ToString() + unit;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = (value / 2).ToString() + unit;
            row[6] = calcArray[3][1];
            row[7] = ((value / 2 * calcArray[3][1]).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            sumCalc += Math.Pow(value / 2 * calcArray[3][1], 2);

            unit = string.Format(" {0}", "mbar");
            value = uncertaintyDiffPressureInput.InputUnit[PressureUUnits.mbar];
            // Same rescaling as the lengths, for a pressure uncertainty read in mbar.
            calcArray[3][2] = new UTPressureU().Convert(calcArray[3][2], PressureUUnits.mbar, default(PressureUUnits)); // mbar
            row = table.NewRow();
            row[0] = "U(Δp)";
            row[1] = "Differential pressure";
            row[2] = value.ToString() + unit;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = (value / 2).ToString() + unit;
            row[6] = calcArray[3][2];
            row[7] = ((value / 2 * calcArray[3][2]).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            sumCalc += Math.Pow(value / 2 * calcArray[3][2], 2);

            unit = string.Format(" {0}", EnumHelper.GetDescription(default(DensityUnits)));
            // Both the density uncertainty and its sensitivity stay in base units, so no
            // conversion is needed.
            value = (double)uncertaintyDensityInput.InputUnit;            
            row = table.NewRow();
            row[0] = "U(p)";
            row[1] = "Density";
            row[2] = value.ToString() + unit;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = (value / 2).ToString() + unit;
            row[6] = calcArray[3][3];
            row[7] = ((value / 2 * calcArray[3][3]).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            sumCalc += Math.Pow(value / 2 * calcArray[3][3], 2);

            // Drift is already in flow units because qm was multiplied in, so its sensitivity is
            // 1.
            value = (double)GetOutput("UDrift").OutputUnit;
            row = table.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = value.ToString() + monoMassPerTime;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = (value / 2).ToString() + monoMassPerTime;
            row[6] = 1;
            row[7] = ((value / 2).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            sumCalc += Math.Pow(value / 2, 2);

            value = (double)GetOutput("UComp").OutputUnit;
            row = table.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = value.ToString() + monoMassPerTime;
            row[3] = "Normal";
            row[4] = 2;
            row[5] = (value / 2).ToString() + monoMassPerTime;
            row[6] = 1;
            row[7] = ((value / 2).ToString() + monoMassPerTime);
            table.Rows.Add(row);
            sumCalc += Math.Pow(value / 2, 2);
            
            // An empty row separates the components from the total.
            row = table.NewRow();            
            table.Rows.Add(row);

            row = table.NewRow();
            // Total combined standard uncertainty: contributions of 3 and 4 give √(9+16) = 5 kg/s.
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sumCalc).ToString() + monoMassPerTime;
            table.Rows.Add(row);      
            
            InputTables.Add(new UncertaintyTable { Name = "Mass flow rate", Table = table });
           

            // Created unconditionally but added to the list only inside the branch below.
            DataTable volumeTable = CommonFunctions.CreateInputTableAndColumns();

            // The standard volume budget follows the visibility of the StdFlowRate output.
            if (GetOutput("StdFlowRate").IsActive)
            {
                double sumCalcStd = 0;
                unit = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
                // The mass expanded uncertainty is halved and multiplied by the qm sensitivity
                // from B301.Sens_qs, which makes the mass budget's result one input of this one.
                value = (double)GetOutput("MassExpAbsUnc").OutputUnit;
                // Halved by a fixed 2 for display, while BlockCalculations divides it by
                // stdDensityKfactor.
                double stdDensity = (double)uncertaintyStandardDensityInput.InputUnit;
                string monoStdDensity = string.Format(" {0}", EnumHelper.GetDescription(default(StandardDensityUnits)));
                string monoStdVolunePerTime = string.Format(" {0}", EnumHelper.GetDescription(default(StandardVolumePerTimeUnits)));

                row = volumeTable.NewRow();
                row[0] = "U(Qm)";                
                row[1] = "Mass flow rate";
                row[2] = value.ToString() + unit;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (value / 2).ToString() + unit;
                row[6] = calcArray[4][0];
                row[7] = ((calcArray[4][0] * (value / 2)).ToString() + monoStdVolunePerTime);
                volumeTable.Rows.Add(row);
                sumCalcStd += Math.Pow(calcArray[4][0] * (value / 2), 2);

                row = volumeTable.NewRow();
                row[0] = "U(pstd)";
                row[1] = "Standard density";
                row[2] = stdDensity + monoStdDensity;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (stdDensity / 2) + monoStdDensity;
                row[6] = calcArray[4][1];
                row[7] = ((calcArray[4][1] * (stdDensity / 2)).ToString() + monoStdVolunePerTime);
                volumeTable.Rows.Add(row);
                sumCalcStd += Math.Pow(calcArray[4][1] * (stdDensity / 2), 2);

                row = volumeTable.NewRow();
                volumeTable.Rows.Add(row);

                row = volumeTable.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(sumCalcStd).ToString() + monoStdVolunePerTime;
                volumeTable.Rows.Add(row);

                InputTables.Add(new UncertaintyTable { Name = "Standard volume flow rate", Table = volumeTable });
            }
           

            // Replaces the base list outright, so the previous tables are dropped on every
            // refresh.
            base.InputTables = InputTables;
        }

        /// <summary>
        /// One summary row for mass flow and, when StdFlowRate is active, one for standard volume
        /// flow. The unit label comes from each standard-uncertainty output's Units.
        /// </summary>
        private void UpdateOutputTable()
        {
            string unit = EnumHelper.GetDescription(GetOutput("MassStdAbsUnc").Units);
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            DataRow row = table.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, unit);
            row[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, unit);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, unit);
            // The relative uncertainty is shown in percent, converted through the output's
            // indexer.
            row[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(row);

            if (GetOutput("StdFlowRate").IsActive)
            {
                unit = EnumHelper.GetDescription(GetOutput("StdStdAbsUnc").Units);
                row = table.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                row[2] = string.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, unit);
                row[3] = string.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, unit);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, unit);
                row[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                table.Rows.Add(row);
            }

            // The table is assigned only after it is complete.
            OutputTable = table;
        }

        #endregion

        #region Calculations


        /// <summary>
        /// Returns five arrays: mass results, standard volume results, component terms, Sens_W and
        /// Sens_Qs. The outputs and UpdateInputTable index into these by position, so the order
        /// must not change.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // 0 selects the ISO 5167 path and 1 the AGA 3 path. The value is passed to
            // B301.Fun_U_Cd.
            int versionSelection = 0;
            double beta;
            double Cd;
            double d;
            double D;
            double Re;
            double qm;
            double qs;
            // Stays zero unless the BS1042 drain option is selected.
            double Drain = 0;

            double[] PD_div1;
            double[] Sens_W;
            double[] W_BI;
            double[] Sens_Qs;
            double[] Qs_BI;

            if (iso5167Option.BoolValue)
            {
                // Must run before the reads below so the intermediates reflect the current inputs.
                ConfigureC280();

                D = (double)c280.GetIntermediate("C270D").OutputUnit;
                d = (double)c280.GetIntermediate("C270d").OutputUnit;
                Cd = (double)c280.GetIntermediate("C270Cd").OutputUnit;
                beta = (double)c280.GetIntermediate("C270Beta").OutputUnit;
                Re = (double)c280.GetIntermediate("C270Re").OutputUnit;
                qm = (double)c280.GetOutput("C270qm").OutputUnit;
                qs = (double)c280.GetOutput("C261QsOutput").OutputUnit;
            }
            else
            {
                versionSelection = 1;
                // Both AGA sub-calculations are configured even though only one of them is read.
                ConfigureC266AndC285();
                // A selected 1992 option picks c266, and any other state picks c285.
                var calc = aga31992Option.BoolValue ? (Calculation)c266 : (Calculation)c285;

                D = (double)calc.GetIntermediate("D").OutputUnit;
                d = (double)calc.GetIntermediate("d").OutputUnit;
                Cd = (double)calc.GetIntermediate("Cd").OutputUnit;
                beta = (double)calc.GetIntermediate("B").OutputUnit;
                Re = (double)calc.GetIntermediate("ReD").OutputUnit;
                qm = (double)calc.GetOutput("Qm").OutputUnit;
                qs = (double)calc.GetOutput("C261QsOutput").OutputUnit;
            }

            if (GetOptionGroup("Drain").GetOption("BS1042").BoolValue)
            {
                // A 2 mm hole in a 180 mm orifice gives (2/180)² ≈ 1.235e-4, times 0.55 ≈ 6.79e-5.
                // Units cancel in the ratio.
                Drain = (0.55 * Math.Pow(((double)GetInput("DrainHole").InputUnit / (double)GetInput("OrificeDia").InputUnit), 2));
            }

            // Drain and the three additional terms are summed linearly, not in quadrature.
            double DiaRat = (Drain + (double)GetInput("StrLengths").InputUnit + (double)GetInput("PipeCircle").InputUnit + (double)GetInput("Alignment").InputUnit);
            // Beta is rounded to 12 decimal places before it reaches Fun_U_Cd.
            double UCd = B301.Fun_U_Cd(D, Math.Round(beta, 12), Cd, DiaRat, Re, versionSelection);
            // Proportional to the orifice diameter: 180 mm gives 0.126 mm.
            double UOrifi = (0.0007* (double)GetInput("OrificeDia").InputUnit);//U(d)
            // Proportional to the pipe diameter: 300 mm gives 1.2 mm.
            double UPipe_ = (0.004 * (double)GetInput("PipeDia").InputUnit);//U(D)
            double UDrift_ = ((double)GetInput("Drift").InputUnit * qm);
            double UComp_ = ((double)GetInput("Computation").InputUnit * qm);

            // The element order must match Sens_W position by position: d, D, Δp, density, Cd,
            // drift, computation.
            double[] uncertainties = new double[] { UOrifi, UPipe_, (double)uncertaintyDiffPressureInput.InputUnit, (double)uncertaintyDensityInput.InputUnit, UCd, UDrift_, UComp_ };
            // Per-component divisors from B301, passed alongside the values to the combination.
            PD_div1 = B301.Fun_PD_Div(uncertainties);


            Sens_W = Fun_Sens_Qm_5167_liq(qm, d, D, (double)diffPressureInput.InputUnit, (double)densityInput.InputUnit, Cd);
            // Combines the mass uncertainties into the three values that fill row 0 of the result.
            W_BI = CommonFunctions.Fun_Comb_Unc(uncertainties, PD_div1, Sens_W, qm, (double)kfactor.InputUnit);

            Sens_Qs = B301.Sens_qs(qm, (double)standardDensityInput.InputUnit);
            // The second stage treats the mass expanded uncertainty as one input with divisor
            // kfactor, and the standard density uncertainty as another with divisor
            // stdDensityKfactor.
            Qs_BI = CommonFunctions.Fun_Comb_Unc(new double[] { W_BI[0], (double)uncertaintyStandardDensityInput.InputUnit }, 
                                                 new double[] { (double)kfactor.InputUnit, stdDensityKfactor }, 
                                                 Sens_Qs, 
                                                 qs, 
                                                 (double)kfactor.InputUnit);

            return new double[][] { 
                new double[]{W_BI[0], W_BI[1], W_BI[2], qm}, 
                new double[]{Qs_BI[0], Qs_BI[1], Qs_BI[2], qs}, 
                new double[]{Drain, DiaRat, UCd, UOrifi, UPipe_, UDrift_, UComp_},
                Sens_W,
                Sens_Qs
            };
        }

        /// <summary>
        /// Sets identical options and inputs on both AGA sub-calculations: liquid fluid, solve for
        /// flow, mass and standard outputs, and a user-supplied standard density.
        /// </summary>
        private void ConfigureC266AndC285()
        {
            c266.GetOptionGroup("Fluid").GetOption("Liquid").Value = true;
            c266.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            c266.GetOptionGroup("Pressure").GetOption("P1").Value = true;
            c266.GetOptionGroup("SolMeth").GetOption("Newton").Value = true;
            c266.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            c266.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            c266.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            c266.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            c266.GetOptionGroup("CalcFor").GetOption("Energy").Value = false;
            c266.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;


            c285.GetOptionGroup("Fluid").GetOption("Liquid").Value = true;
            c285.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            c285.GetOptionGroup("Pressure").GetOption("P1").Value = true;
            c285.GetOptionGroup("SolMeth").GetOption("Newton").Value = true;
            c285.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            c285.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            c285.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            c285.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            c285.GetOptionGroup("CalcFor").GetOption("Energy").Value = false;
            c285.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;

            
            // Values are copied as raw doubles, which relies on the SI setting made in the
            // constructor.
            c266.GetInput("Dr").Value = (double)GetInput("PipeDia").InputUnit;
            c266.GetInput("Td").Value = (double)GetInput("PipeCalTemp").InputUnit;
            c266.GetInput("Omega2").Value = (double)GetInput("PipeTempCo").InputUnit;
            c266.GetInput("dr").Value = (double)GetInput("OrificeDia").InputUnit;
            c266.GetInput("td").Value = (double)GetInput("OrificeCalTemp").InputUnit;
            c266.GetInput("Omega1").Value = (double)GetInput("OrificeTempCo").InputUnit;
            c266.GetInput("u").Value = (double)GetInput("Viscosity").InputUnit;
            c266.GetInput("deltaP").Value = (double)diffPressureInput.InputUnit;
            c266.GetInput("Tf").Value = (double)temperatureInput.InputUnit;
            c266.GetInput("Ptlp").Value = (double)densityInput.InputUnit;
            c266.GetInput("Rhob").Value = (double)standardDensityInput.InputUnit;

            c285.GetInput("Dr").Value = (double)GetInput("PipeDia").InputUnit;
            c285.GetInput("Td").Value = (double)GetInput("PipeCalTemp").InputUnit;
            c285.GetInput("Omega2").Value = (double)GetInput("PipeTempCo").InputUnit;
            c285.GetInput("dr").Value = (double)GetInput("OrificeDia").InputUnit;
            c285.GetInput("td").Value = (double)GetInput("OrificeCalTemp").InputUnit;
            c285.GetInput("Omega1").Value = (double)GetInput("OrificeTempCo").InputUnit;
            c285.GetInput("u").Value = (double)GetInput("Viscosity").InputUnit;
            c285.GetInput("deltaP").Value = (double)diffPressureInput.InputUnit;
            c285.GetInput("Tf").Value = (double)temperatureInput.InputUnit;
            c285.GetInput("Ptlp").Value = (double)densityInput.InputUnit;
            c285.GetInput("Rhob").Value = (double)standardDensityInput.InputUnit;
        }

        /// <summary>
        /// Sets fixed liquid options on c280, maps this block's tapping, drain and version choices
        /// onto c280's groups, and copies the inputs across.
        /// </summary>
        private void ConfigureC280()
        {
            c280.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            c280.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Value = true;
            c280.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            c280.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            c280.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            c280.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            c280.GetOptionGroup("CalcFor").GetOption("Energy").Value = false;
            c280.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;
            c280.GetOptionGroup("LineDen").GetOption("User").Value = true;

            if (GetOptionGroup("Tapp").GetOption("Flange").BoolValue)
            {
                c280.GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").Value = true;
            }
            else if (GetOptionGroup("Tapp").GetOption("DD2").BoolValue)
            {
                c280.GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").Value = true;
            }
            else
            {
                c280.GetOptionGroup("o_tappOptnGp").GetOption("CornerOptn").Value = true;
            }

            // Any drain choice other than None maps to BS1042.
            if (GetOptionGroup("Drain").GetOption("None").BoolValue)
            {
                c280.GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn").Value = true;
            }
            else
            {
                c280.GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").Value = true;
            }

            // A version other than 91 or 98 maps to 2003.
            if (GetOptionGroup("5167Standard").GetOption("91").BoolValue)
            {
                c280.GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").Value = true;
            }
            else if (GetOptionGroup("5167Standard").GetOption("98").BoolValue)
            {
                c280.GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").Value = true;
            }
            else
            {
                c280.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").Value = true;
            }
                      
            
            c280.GetInput("DuInput").Value = (double)GetInput("PipeDia").InputUnit;
            c280.GetInput("alphaDInput").Value = (double)GetInput("PipeTempCo").InputUnit;
            c280.GetInput("TDcInput").Value = (double)GetInput("PipeCalTemp").InputUnit;
            c280.GetInput("duInput").Value = (double)GetInput("OrificeDia").InputUnit;
            c280.GetInput("alphadInput").Value = (double)GetInput("OrificeTempCo").InputUnit;
            c280.GetInput("TdcInput").Value = (double)GetInput("OrificeCalTemp").InputUnit;
            c280.GetInput("drInput").Value = (double)GetInput("DrainHole").InputUnit;
            c280.GetInput("u1Input").Value = (double)GetInput("Viscosity").InputUnit;
            c280.GetInput("deltaPInput").Value = (double)diffPressureInput.InputUnit;
            // T1 and T3 both receive the same process temperature.
            c280.GetInput("T1Input").Value = (double)temperatureInput.InputUnit;
            c280.GetInput("T3Input").Value = (double)temperatureInput.InputUnit;
            c280.GetInput("rhoInput").Value = (double)densityInput.InputUnit;
            c280.GetInput("StandardDen").Value = (double)standardDensityInput.InputUnit;
        }

        /// <summary>
        /// Partial derivatives of qm under the ISO 5167 liquid form qm ∝ Cd·d²·√(2Δp·ρ)/√(1−β⁴),
        /// each written as qm times a factor. With β = 0.6, E1 = 2.298·qm/d and E2 = 0.298·qm/D,
        /// and E2 is the magnitude of the D derivative. Zero deltaP or p gives infinity or NaN
        /// rather than an exception. The two trailing 1s stand for drift and computation.
        /// </summary>
        public static double[] Fun_Sens_Qm_5167_liq(double qm, double d, double D, double deltaP, double p, double Cd)
        {
            double beta = (d / D);
            double E = (qm / Cd);
            double E1 = (qm / d) * (2 / (1 - Math.Pow(beta, 4)));
            double E2 = (qm / D) * ((2 * Math.Pow(beta, 4)) / (1 - Math.Pow(beta, 4)));
            double E3 = (qm / (2 * deltaP));
            double E4 = (qm / (2 * p));

            return new double[] { E1, E2, E3, E4, E, 1, 1 };
        }

        /// <summary>
        /// Write-only, so callers can set the standard density divisor but cannot read it back.
        /// </summary>
        public double StdDensityKfactor { set { stdDensityKfactor = value; } }

        #endregion
    }
}
