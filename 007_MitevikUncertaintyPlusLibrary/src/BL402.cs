/*
 * Computes net-oil and water mass flow rates and standard volume flow rates for a metered
 * oil–water mixture, each with standard, expanded and relative uncertainties, from inputs and
 * option groups registered through the Init overrides. BlockCalculations drives the work: it packs
 * inputs into vectors, calls MassFlowRateFunction and StandardVolumeFlowRateFunction for nominal
 * values, gets central-difference sensitivities from CalculateSensitivity and combines them with
 * CommonFunctions.Fun_Comb_Unc. Both flow functions take standard and line densities from
 * GetSubCalcOutputs, which configures whichever sub-calculation field matches the selected Calc
 * option. Those sub-calculation objects are shared state, reconfigured on every call. Each output
 * getter and both table builders run BlockCalculations again, so each read reflects the inputs and
 * options at that moment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Registers options, inputs, constants and four output blocks through its Init overrides, and
    /// rebuilds an input table and an output table through the delegates set in the constructor.
    /// </summary>
    public class BL402 : UncertaintyCalculation
    {
        public const string CalcTitle = "Turbine Meter with Prover Net Oil";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "04/02/2015";

        /// <summary>
        /// Assigned in InitInputs; BlockCalculations reads it as the coverage factor and
        /// AddOutputRow writes it to the k column of each table row.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// One instance of each sub-calculation per BL402, reused by GetSubCalcOutputs on every
        /// call, so options and inputs written to it stay on the object until a later call
        /// overwrites them. Being field initializers, these run before the base constructor, so
        /// they exist even if the base constructor calls the overridden Init methods.
        /// </summary>
        private C012 c012 = new C012();
        private C019 c019 = new C019();
        private C022 c022 = new C022();
        private C023 c023 = new C023();
        private C251 c251 = new C251();
        private C295 c295 = new C295();
        private C296 c296 = new C296();
        private C303 c303 = new C303();

        /// <summary>
        /// Sets the identity properties, hands the two table builders over as delegates, then
        /// builds both tables once. Building them runs BlockCalculations, which looks up inputs,
        /// options, constants and outputs by id, so all of those must be registered by the time the
        /// last two lines run.
        /// </summary>
        public BL402()
        {
            this.UncertaintyRef = "BL-402";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // The fixed en-GB culture makes the parse read the constant day-first whatever the
            // machine's current culture is.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// In each radio group only the first AddOption call passes true as its first flag.
        /// GetSelectedOptionId and the Calc checks in GetSubCalcOutputs look for the option whose
        /// BoolValue is true, so a radio group with none set breaks those lookups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The Calc choice picks the branch of GetSubCalcOutputs; the options are tested there
            // in this same order and the first with BoolValue true wins.
            OptionGroup calc = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            calc.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            calc.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            calc.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calc.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calc.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calc.AddOption("IP", false, true, "IP Paper 2");
            calc.AddOption("TP25", false, true, "GPA TP-25");
            calc.AddOption("TP27", false, true, "GPA TP-27");

            // The selected id is passed unchanged as the ComGroup option of c251 in the API2004
            // branch, so these ids must match that sub-calculation's own ids.
            OptionGroup commodityGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            commodityGroup.AddOption("Crude", true, true, "Crude Oil");
            commodityGroup.AddOption("Fuel", false, true, "Fuel Oils");
            commodityGroup.AddOption("Jet", false, true, "Jet Fuels");
            commodityGroup.AddOption("Trans", false, true, "Transition Zone");
            commodityGroup.AddOption("Gas", false, true, "Gasolines");
            commodityGroup.AddOption("Lube", false, true, "Lubricating Oil");
            commodityGroup.AddOption("User", false, true, "User entered");

            // Passed by id to c023 under API1980 and to c022 under IP; its Other option links the
            // K0, K1 and K2 inputs.
            OptionGroup productGroup = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            productGroup.AddOption("CrudeOil", true, true, "Crude Oil");
            productGroup.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            productGroup.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            productGroup.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            productGroup.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            productGroup.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            productGroup.AddOption("Other", false, true);

            // StdTemp feeds the API1980 and IP branches; the API2004, TP25 and TP27 branches read
            // StdTemp2 instead.
            OptionGroup standardTemperature = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            standardTemperature.AddOption("15", true, true, "15°C");
            standardTemperature.AddOption("60", false, true, "60°F");

            OptionGroup standardTemperature2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            standardTemperature2.AddOption("15", true, true, "15°C");
            standardTemperature2.AddOption("20", false, true, "20°C");
            standardTemperature2.AddOption("60", false, true, "60°F");

            // Read through IsVapourPressureIncluded and written as the Include or VapPress option
            // of c023, c303, c012, c019 and c022.
            AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false).AddOption("VapPress", false, true, "Include");

            // The selected id, Include or Calculated, is passed straight through as the VapPress
            // option id of c295 or c296.
            OptionGroup vapourPressure2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            vapourPressure2.AddOption("Include", true, true, "User entered");
            vapourPressure2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Full and Rounding are passed as ids to c023, c012, c019 and c022; the Table24, TP25
            // and TP27 branches instead test Full and map it to their own option ids.
            OptionGroup precision = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            precision.AddOption("Full", true, true);
            precision.AddOption("Rounding", false, true);

            // Choosing PM sets waterDensityMethod to 1 in StandardVolumeFlowRateFunction; WB
            // leaves it at 0.
            OptionGroup waterDensity = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            waterDensity.AddOption("WB", true, true, "Wagenbreth & Blanke");
            waterDensity.AddOption("PM", false, true, "Patterson & Morris");

            // AirSat sets waterChoice to 1 in StandardVolumeFlowRateFunction, which reads this
            // group whatever WD is set to.
            OptionGroup waterChoice = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
            waterChoice.AddOption("AirFree", true, true, "Air Free Water");
            waterChoice.AddOption("AirSat", false, true, "Air Saturated Water");
        }

        /// <summary>
        /// Registers inputs with their default values under two headings. Every later lookup goes
        /// by the id string, and some ids differ only by case (pd and Pd, pm and Pm), so each
        /// InputValue call must use the exact id registered here.
        /// </summary>
        protected override void InitInputs()
        {
            // Kept in a field because both BlockCalculations and AddOutputRow need the coverage
            // factor.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2d, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "wStdDen", "Water standard density", 999.102, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            // K0, K1 and K2 are passed on only in the API1980 and IP branches of
            // GetSubCalcOutputs.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            // Pd and Td are the densitometer conditions that GetSubCalcOutputs uses to solve
            // standard density; Pm and Tm are the line conditions used to solve density at the
            // meter.
            AddInput("Prerequisites", "Pd", "Densitometer pressure", 10d, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Td", "Densitometer temperature", 26d, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Pm", "Meter pressure", 9d, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Tm", "Meter temperature", 25d, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "pd", "Measured mixture density", 856.3, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "pb", "Mixture standard density", 863.564, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "pm", "Mixture density at meter", 856.9864, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "qv", "Mixture volume flow rate", 276.2, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Prerequisites", "WCm", "Mass based water cut", 3.78, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "Fp", "Compressibility", 2.45e-05, true, new UTPerPressure(), PerPressureUnits.Bar);
            // Each U_ value lines up with an entry of an input vector in BlockCalculations and is
            // halved there, both to size the finite-difference step and inside Fun_Comb_Unc.
            AddInput("Prerequisites", "U_Pd", "Uncertainty in densitometer pressure", 0.04215491249, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Td", "Uncertainty in densitometer temperature", 0.358747822293042, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.04215491249, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.358747822293042, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "U_pd", "Uncertainty in measured mixture density", 0.63440574096, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 0.32925140634, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "U_qv", "Uncertainty in mixture volume flow rate", 0.45210314747, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // These two are the uncertainties of the multiplier slots whose nominal value is 1 in
            // both input vectors.
            AddInput("Prerequisites", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// C1 and D1 are read into slots 13 and 14 of additionalInputs in BlockCalculations.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("C1", () => 443d, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            AddConstant("D1", () => 543d, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
        }

        /// <summary>
        /// No intermediates are registered; the derived quantities of the volume calculation go
        /// into the input table built by UpdateInputTable.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// The block numbers index the rows returned by BlockCalculations: 0 net-oil mass, 1 water
        /// mass, 2 standard water volume, 3 standard net-oil volume. The volume pair is in
        /// water-then-oil order, unlike the mass pair.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutputsWithUncertainties(0, "MassNetOil", "Mass", () => new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutputsWithUncertainties(1, "MassWater", "Mass", () => new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutputsWithUncertainties(2, "StdWater", "Standard volume", () => new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutputsWithUncertainties(3, "StdNetOil", "Standard volume", () => new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
        }

        /// <summary>
        /// Registers four outputs whose ids are the prefix plus FlowRate, StdAbsUnc, ExpAbsUnc or
        /// ExpRelUnc, and groups them in _outputValuesWithUncertainties. createUnitType is a
        /// factory so each of the three outputs in the flow unit gets its own unit-type object.
        /// </summary>
        private void AddOutputsWithUncertainties(int block, string prefix, string name, Func<UnitTypeBase> createUnitType, Enum unit)
        {
            // Each getter calls BlockCalculations afresh and picks one entry of its block's row: 3
            // is the value, 2 the standard absolute uncertainty, 0 the expanded absolute and 1 the
            // expanded relative uncertainty, which is given as a percent factor instead of the
            // flow unit. Reading all sixteen outputs runs the full calculation sixteen times.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", prefix + "FlowRate", name, () => BlockCalculations()[block][3], true, createUnitType(), unit),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", prefix + "StdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[block][2], true, createUnitType(), unit),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", prefix + "ExpAbsUnc", name, () => BlockCalculations()[block][0], true, createUnitType(), unit),
                RelativeUncertaintyExpanded = AddOutput("Outputs", prefix + "ExpRelUnc", name, () => BlockCalculations()[block][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links each Calc option to the groups and inputs its branch of GetSubCalcOutputs uses:
        /// API1980 and IP use ProductGroup, StdTemp, VapPress and Precision; the three table
        /// options use VapPress and Precision; TP25 and TP27 use StdTemp2, VapPress2 and Precision.
        /// </summary>
        protected override void InitActivations()
        {
            Option api2004 = GetOptionGroup("Calc").GetOption("API2004");
            api2004.Activates(GetOptionGroup("ComGroup"));
            api2004.Activates(GetOptionGroup("StdTemp2"));
            // Pe is linked three ways, here, by the VapPress checkbox and by VapPress2's Include
            // option, yet every branch of GetSubCalcOutputs reads it.
            api2004.Activates(GetInput("Pe"));

            Option api1980 = GetOptionGroup("Calc").GetOption("API1980");
            api1980.Activates(GetOptionGroup("ProductGroup"));
            api1980.Activates(GetOptionGroup("StdTemp"));
            api1980.Activates(GetOptionGroup("VapPress"));
            api1980.Activates(GetOptionGroup("Precision"));

            Option table24 = GetOptionGroup("Calc").GetOption("Table24");
            table24.Activates(GetOptionGroup("VapPress"));
            table24.Activates(GetOptionGroup("Precision"));

            Option table54Api = GetOptionGroup("Calc").GetOption("Table54API");
            table54Api.Activates(GetOptionGroup("VapPress"));
            table54Api.Activates(GetOptionGroup("Precision"));

            Option table54Ip = GetOptionGroup("Calc").GetOption("Table54IP");
            table54Ip.Activates(GetOptionGroup("VapPress"));
            table54Ip.Activates(GetOptionGroup("Precision"));

            Option ip = GetOptionGroup("Calc").GetOption("IP");
            ip.Activates(GetOptionGroup("ProductGroup"));
            ip.Activates(GetOptionGroup("StdTemp"));
            ip.Activates(GetOptionGroup("VapPress"));
            ip.Activates(GetOptionGroup("Precision"));

            Option tp25 = GetOptionGroup("Calc").GetOption("TP25");
            tp25.Activates(GetOptionGroup("StdTemp2"));
            tp25.Activates(GetOptionGroup("VapPress2"));
            tp25.Activates(GetOptionGroup("Precision"));

            Option tp27 = GetOptionGroup("Calc").GetOption("TP27");
            tp27.Activates(GetOptionGroup("StdTemp2"));
            tp27.Activates(GetOptionGroup("VapPress2"));
            tp27.Activates(GetOptionGroup("Precision"));

            // WC is linked only to PM, while StandardVolumeFlowRateFunction reads its AirSat
            // option regardless.
            GetOptionGroup("WD").GetOption("PM").Activates(GetOptionGroup("WC"));
            GetOptionGroup("VapPress").GetOption("VapPress").Activates(GetInput("Pe"));
            GetOptionGroup("VapPress2").GetOption("Include").Activates(GetInput("Pe"));
            // Thermal is passed to c251 only in the API2004 standard-density solve.
            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));

            // K0 to K2 are the inputs the API1980 and IP branches forward to their
            // sub-calculations.
            Option otherProduct = GetOptionGroup("ProductGroup").GetOption("Other");
            otherProduct.Activates(GetInput("K0"));
            otherProduct.Activates(GetInput("K1"));
            otherProduct.Activates(GetInput("K2"));
        }

        /// <summary>
        /// Fills the input table with five derived values of the standard-volume calculation at
        /// nominal inputs. Row 4 of BlockCalculations is the raw array from
        /// StandardVolumeFlowRateFunction, whose entries 2 to 6 are water volume fraction, oil
        /// volume fraction, oil density at meter, oil standard density and volume correction
        /// factor, so names[index] pairs with results[index + 2].
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            double[] results = BlockCalculations()[4];
            // The order must follow that return array; a sixth name here would read index 7 of a
            // seven-entry array and throw.
            string[] names = { "Xvwm", "Xvom", "po_m", "po_std", "VCF" };
            for (int index = 0; index < names.Length; index++)
            {
                DataRow row = table.NewRow();
                row[0] = names[index];
                row[1] = results[index + 2];
                table.Rows.Add(row);
            }
            // Replaces the whole list with a single table on each call.
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Name = "For Alex", Table = table } };
        }

        /// <summary>
        /// Builds four rows, mass first and then standard volume, from the registered outputs; row
        /// order here differs from the block order in InitOutputs.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();
            // Mass rows are labelled and read in kg/h although the outputs are declared in kg/s;
            // GetMassOutputValue asks for that unit explicitly so the label and the numbers agree.
            string unitText = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            AddOutputRow(table, "qmo", "Mass flow rate (Net Oil)", GetMassOutputValue("MassNetOilFlowRate"), GetMassOutputValue("MassNetOilStdAbsUnc"), GetMassOutputValue("MassNetOilExpAbsUnc"), "MassNetOilExpRelUnc", unitText);
            AddOutputRow(table, "qmw", "Mass flow rate (Water)", GetMassOutputValue("MassWaterFlowRate"), GetMassOutputValue("MassWaterStdAbsUnc"), GetMassOutputValue("MassWaterExpAbsUnc"), "MassWaterExpRelUnc", unitText);
            // Volume rows carry the declared m3/s label and are read through GetOutputValue, which
            // names no unit.
            unitText = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            AddOutputRow(table, "qso", "Standard volume flow rate (Net Oil)", GetOutputValue("StdNetOilFlowRate"), GetOutputValue("StdNetOilStdAbsUnc"), GetOutputValue("StdNetOilExpAbsUnc"), "StdNetOilExpRelUnc", unitText);
            AddOutputRow(table, "qsw", "Standard volume flow rate (Water)", GetOutputValue("StdWaterFlowRate"), GetOutputValue("StdWaterStdAbsUnc"), GetOutputValue("StdWaterExpAbsUnc"), "StdWaterExpRelUnc", unitText);
            OutputTable = table;
        }

        /// <summary>
        /// Column layout: 0 symbol, 1 description, 2 value, 3 standard uncertainty, 4 the fixed
        /// distribution text Normal, 5 coverage factor, 6 expanded uncertainty, 7 relative
        /// uncertainty. The relative value is fetched here by id because it is always shown in
        /// percent, whatever the row's flow unit.
        /// </summary>
        private void AddOutputRow(DataTable table, string symbol, string description, double value, double standardUncertainty, double expandedUncertainty, string relativeUncertaintyId, string unitText)
        {
            DataRow row = table.NewRow();
            row[0] = symbol;
            row[1] = description;
            // string.Format with no provider formats the double with the current culture, so
            // decimal separators follow the machine's settings.
            row[2] = string.Format("{0} {1}", value, unitText);
            row[3] = string.Format("{0} {1}", standardUncertainty, unitText);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", expandedUncertainty, unitText);
            row[7] = GetOutput(relativeUncertaintyId).OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(row);
        }

        /// <summary>
        /// Uses the unit indexer of OutputUnit, so the value comes back in kg/h.
        /// </summary>
        private double GetMassOutputValue(string outputId)
        {
            return GetOutput(outputId).OutputUnit[MassPerTimeUnits.KgPerhr];
        }

        /// <summary>
        /// Relies on the explicit double conversion of OutputUnit with no unit named.
        /// </summary>
        private double GetOutputValue(string outputId)
        {
            return (double)GetOutput(outputId).OutputUnit;
        }

        /// <summary>
        /// Every numeric input used by BlockCalculations and GetSubCalcOutputs is read through this
        /// conversion.
        /// </summary>
        private double InputValue(string inputId)
        {
            return (double)GetInput(inputId).InputUnit;
        }

        /// <summary>
        /// Runs the whole model once: four flow values, each with numeric sensitivities and a
        /// combined uncertainty, plus the raw standard-volume array. The mass and volume blocks use
        /// different vectors; in each, the uncertainty and divisor arrays line up index for index
        /// with the input array.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Slots: 0 Pm, 1 Tm, 2 pd, 3 qv, 4 WCm, 5 wStdDen, then four multipliers at 1 read by
            // StandardVolumeFlowRateFunction as pressure factor, temperature factor and two water
            // factors.
            double[] volumeInputs = { InputValue("Pm"), InputValue("Tm"), InputValue("pd"), InputValue("qv"), InputValue("WCm"), InputValue("wStdDen"), 1d, 1d, 1d, 1d };
            // The two water-factor slots carry a fixed uncertainty of 0.0005 instead of a user
            // input.
            double[] volumeUncertainties = { InputValue("U_Pm"), InputValue("U_Tm"), InputValue("U_pd"), InputValue("U_qv"), InputValue("U_WC"), InputValue("U_wStdDen"), InputValue("U_Cplmo"), InputValue("U_Ctlmo"), 0.0005, 0.0005 };
            // Densitometer pressure and temperature sit in slots 0 and 1, where both flow
            // functions read them; this array is passed unchanged to every sensitivity run.
            double[] additionalInputs = { InputValue("Pd"), InputValue("Td"), InputValue("wStdDen"), 0d, 0d, InputValue("Pe"), InputValue("Thermal"), InputValue("Fp"), 0d, 0d, 0d, 0d, 999.016, (double)GetConstant("C1").OutputUnit, (double)GetConstant("D1").OutputUnit, 0d };
            // Same first five slots as volumeInputs; slots 5 and 6 are the two multipliers
            // MassFlowRateFunction applies to line density.
            double[] massInputs = { InputValue("Pm"), InputValue("Tm"), InputValue("pd"), InputValue("qv"), InputValue("WCm"), 1d, 1d };
            double[] massUncertainties = { InputValue("U_Pm"), InputValue("U_Tm"), InputValue("U_pd"), InputValue("U_qv"), InputValue("U_WC"), InputValue("U_Cplmo"), InputValue("U_Ctlmo") };
            // Every divisor is 2: each uncertainty is halved to give the finite-difference step,
            // and the same divisors go to Fun_Comb_Unc.
            double[] massDivisors = { 2d, 2d, 2d, 2d, 2d, 2d, 2d };
            double coverageFactor = (double)kfactor.InputUnit;

            // The value comes from a separate nominal call; CalculateSensitivity then moves
            // massInputs in place and puts each entry back, so the water block below reuses the
            // same array at nominal values.
            double massNetOil = MassFlowRateFunction(massInputs, additionalInputs)[0];
            double[] massNetOilSensitivities = CalculateSensitivity(massInputs, massUncertainties, massDivisors, additionalInputs, 0, true);
            // Of the result, index 0 feeds the expanded absolute output, 1 the expanded relative
            // and 2 the standard absolute, as the block rows below lay them out.
            double[] massNetOilUncertainty = CommonFunctions.Fun_Comb_Unc(massUncertainties, massDivisors, massNetOilSensitivities, massNetOil, coverageFactor);

            // Index 1 of the same function is the water share; the function is called again
            // instead of keeping the earlier pair.
            double massWater = MassFlowRateFunction(massInputs, additionalInputs)[1];
            double[] massWaterSensitivities = CalculateSensitivity(massInputs, massUncertainties, massDivisors, additionalInputs, 1, true);
            double[] massWaterUncertainty = CommonFunctions.Fun_Comb_Unc(massUncertainties, massDivisors, massWaterSensitivities, massWater, coverageFactor);

            double[] volumeDivisors = { 2d, 2d, 2d, 2d, 2d, 2d, 2d, 2d, 2d, 2d };
            // Water is computed before net oil here, matching block 2 as standard water.
            double standardWater = StandardVolumeFlowRateFunction(volumeInputs, additionalInputs)[1];
            double[] standardWaterSensitivities = CalculateSensitivity(volumeInputs, volumeUncertainties, volumeDivisors, additionalInputs, 1, false);
            double[] standardWaterUncertainty = CommonFunctions.Fun_Comb_Unc(volumeUncertainties, volumeDivisors, standardWaterSensitivities, standardWater, coverageFactor);

            double standardNetOil = StandardVolumeFlowRateFunction(volumeInputs, additionalInputs)[0];
            double[] standardNetOilSensitivities = CalculateSensitivity(volumeInputs, volumeUncertainties, volumeDivisors, additionalInputs, 0, false);
            double[] standardNetOilUncertainty = CommonFunctions.Fun_Comb_Unc(volumeUncertainties, volumeDivisors, standardNetOilSensitivities, standardNetOil, coverageFactor);

            // One more nominal call supplies the seven-entry array behind the input table.
            double[] volumeResults = StandardVolumeFlowRateFunction(volumeInputs, additionalInputs);

            // Each of the first four rows is expanded absolute, expanded relative, standard
            // absolute, then value; the fifth row is the array from
            // StandardVolumeFlowRateFunction.
            return new double[][]
            {
                new double[] { massNetOilUncertainty[0], massNetOilUncertainty[1], massNetOilUncertainty[2], massNetOil },
                new double[] { massWaterUncertainty[0], massWaterUncertainty[1], massWaterUncertainty[2], massWater },
                new double[] { standardWaterUncertainty[0], standardWaterUncertainty[1], standardWaterUncertainty[2], standardWater },
                new double[] { standardNetOilUncertainty[0], standardNetOilUncertainty[1], standardNetOilUncertainty[2], standardNetOil },
                volumeResults
            };
        }

        /// <summary>
        /// Returns net-oil and water mass flow: line density times volume flow, split by the mass
        /// water cut w. With w as a fraction, netOil = qv·ρ·(1−w) and water = qv·ρ·w, so the two
        /// add up to qv·ρ; for qv = 1, ρ = 857 and w = 0.0378 that gives about 824.6 and 32.4.
        /// </summary>
        private double[] MassFlowRateFunction(double[] x, double[] add_in)
        {
            double pressure = x[0];
            double temperature = x[1];
            double measuredDensity = x[2];
            double volumeFlowRate = x[3];
            double waterCut = x[4];
            double densitometerPressure = add_in[0];
            double densitometerTemperature = add_in[1];

            // With no standard density passed, GetSubCalcOutputs derives it from the measured
            // density at densitometer conditions; only index 0 is used.
            double standardDensity = GetSubCalcOutputs(pressure, temperature, measuredDensity, densitometerPressure, densitometerTemperature, null)[0];
            // The second call takes that standard density to meter conditions; index 1 is the line
            // density, then scaled by slots 5 and 6 so their uncertainties reach the result.
            double lineDensity = GetSubCalcOutputs(pressure, temperature, measuredDensity, densitometerPressure, densitometerTemperature, standardDensity)[1] * x[5] * x[6];
            double netOil = volumeFlowRate * lineDensity * (1d - waterCut);
            double water = volumeFlowRate * lineDensity * waterCut;
            return new double[] { netOil, water };
        }

        /// <summary>
        /// Splits the metered volume into standard water and standard net oil. It turns the mass
        /// water cut into a volume fraction at meter conditions, infers oil density by removing the
        /// water share from the mixture density, corrects each component to standard conditions and
        /// subtracts the standard water volume from the corrected total.
        /// </summary>
        private double[] StandardVolumeFlowRateFunction(double[] x, double[] add_in)
        {
            double pressure = x[0];
            double temperature = x[1];
            double measuredDensity = x[2];
            double volumeFlowRate = x[3];
            double waterCut = x[4];
            double waterStandardDensity = x[5];
            double pressureFactor = x[6];
            double temperatureFactor = x[7];
            double waterFactor1 = x[8];
            double waterFactor2 = x[9];
            double densitometerPressure = add_in[0];
            double densitometerTemperature = add_in[1];

            // 0 stands for the WB option and 1 for PM, as passed to Comp_wat.
            int waterDensityMethod = 0;
            if (GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                waterDensityMethod = 1;
            }
            // 0 stands for AirFree and 1 for AirSat.
            int waterChoice = 0;
            if (GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                waterChoice = 1;
            }

            // Only element 0 of Comp_wat's result is used, as waterDensity at the meter pressure
            // and temperature.
            double waterDensity = B112.Comp_wat(pressure, temperature, waterStandardDensity, waterFactor2, waterFactor1, waterDensityMethod, waterChoice)[0];
            // Standard density of the whole mixture from densitometer conditions, obtained the
            // same way as in MassFlowRateFunction.
            double mixtureStandardDensity = GetSubCalcOutputs(pressure, temperature, measuredDensity, densitometerPressure, densitometerTemperature, null)[0];
            // Multiplying the line density by the correction multipliers below lets a change in
            // either factor move the mixture density at the meter.
            double mixtureDensity = GetSubCalcOutputs(pressure, temperature, measuredDensity, densitometerPressure, densitometerTemperature, mixtureStandardDensity)[1];
            mixtureDensity *= pressureFactor * temperatureFactor;

            // Mass fraction to volume fraction: Xvw = w·ρmix/ρw. For w = 0.0378, ρmix = 857 and ρw
            // = 998, Xvw ≈ 0.0378 × 0.8587 ≈ 0.03246.
            double waterVolumeFraction = waterCut * (mixtureDensity / waterDensity);
            double oilVolumeFraction = 1d - waterVolumeFraction;
            // The mixture density is the volume-weighted mean ρmix = (1−Xvw)·ρo + Xvw·ρw, solved
            // here for ρo; with the numbers above ρo ≈ (857 − 32.40) / 0.96754 ≈ 852.3. An
            // all-water stream, Xvw = 1, makes the divisor zero.
            double oilDensity = (mixtureDensity - waterVolumeFraction * waterDensity) / (1d - waterVolumeFraction);
            // The oil density is passed as the measured density with the meter pressure and
            // temperature as its measuring conditions, so index 0 is the oil's standard density;
            // the null line values are filled from the Pm and Tm inputs by ValueOrInput.
            double oilStandardDensity = GetSubCalcOutputs(null, null, oilDensity, pressure, temperature, null)[0];
            // Each term is a component's volume fraction times its line-to-standard density ratio,
            // so qv·VCF is the summed standard volume of oil and water.
            double volumeCorrectionFactor = (1d - waterVolumeFraction) * (oilDensity / oilStandardDensity) + waterVolumeFraction * (waterDensity / waterStandardDensity);
            // Water mass flow qv·ρmix·w divided by water standard density gives the standard water
            // volume.
            double standardWater = volumeFlowRate * mixtureDensity * waterCut / waterStandardDensity;
            // Net oil is what remains of the total standard volume once the standard water is
            // removed.
            double standardNetOil = volumeFlowRate * volumeCorrectionFactor - standardWater;
            return new double[] { standardNetOil, standardWater, waterVolumeFraction, oilVolumeFraction, oilDensity, oilStandardDensity, volumeCorrectionFactor };
        }

        /// <summary>
        /// Central-difference sensitivity of one flow result to each input. For each index, step =
        /// uncertainty / divisor; the result is evaluated at value − step and value + step and the
        /// difference divided by 2·step. For example, an uncertainty of 0.04 with divisor 2 gives a
        /// step of 0.02 and a sensitivity of (f(x + 0.02) − f(x − 0.02)) / 0.04. values is the
        /// caller's inp array, changed in place, so only one entry is moved at a time.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, bool massFlow)
        {
            double[] values = inp;
            double[] uncertainties = m_unc;
            double[] steps = new double[inp.Length];
            double[] upperValues = new double[inp.Length];
            double[] lowerValues = new double[inp.Length];
            double[] lowerResults = new double[inp.Length];
            double[] upperResults = new double[inp.Length];
            double[] sensitivities = new double[inp.Length];
            for (int index = 0; index < inp.Length; index++)
            {
                steps[index] = uncertainties[index] / PD_Div[index];
                upperValues[index] = values[index] + steps[index];
                lowerValues[index] = values[index] - steps[index];

                values[index] = lowerValues[index];
                lowerResults[index] = EvaluateFlowRate(values, add_in, OW, massFlow);

                values[index] = upperValues[index];
                upperResults[index] = EvaluateFlowRate(values, add_in, OW, massFlow);

                sensitivities[index] = 0d;
                // A zero uncertainty gives a zero step; this guard avoids 0/0 and reports a
                // sensitivity of 0, though both evaluations have still run.
                if (uncertainties[index] != 0d)
                {
                    sensitivities[index] = (upperResults[index] - lowerResults[index]) / (2d * steps[index]);
                }
                // values[index] holds the upper value here, so subtracting the step returns it to
                // its starting value before the next input moves; BlockCalculations reuses the
                // array afterwards.
                values[index] = values[index] - steps[index];
            }
            return sensitivities;
        }

        /// <summary>
        /// OW picks the component, 0 net oil and 1 water, and massFlow picks the function. Any OW
        /// other than 0, except 1 with massFlow true, falls through to standard water volume.
        /// </summary>
        private double EvaluateFlowRate(double[] values, double[] add_in, int OW, bool massFlow)
        {
            if (OW == 0 && massFlow)
            {
                return MassFlowRateFunction(values, add_in)[0];
            }
            if (OW == 0 && !massFlow)
            {
                return StandardVolumeFlowRateFunction(values, add_in)[0];
            }
            if (OW == 1 && massFlow)
            {
                return MassFlowRateFunction(values, add_in)[1];
            }
            return StandardVolumeFlowRateFunction(values, add_in)[1];
        }

        /// <summary>
        /// Returns {standard density, line density} from the sub-calculation picked by the Calc
        /// group. All branches except API2004 work in two stages on one object: solve standard
        /// density from the measured density at densitometer conditions, then switch the solve
        /// option and compute density at line conditions from the passed standardDensity, or from
        /// the stage-one result when none is passed. Non-null arguments are unboxed as double; null
        /// ones fall back to the Pm, Tm, pd, Pd and Td inputs. With no Calc option set, both
        /// results stay 0.
        /// </summary>
        private double[] GetSubCalcOutputs(object linePressure = null, object lineTemperature = null, object measuredDensity = null, object densPressure = null, object densTemp = null, object standardDensity = null)
        {
            double calculatedStandardDensity = 0d;
            double lineDensity = 0d;
            // The options are tested in the order they were added, and only the first true one
            // runs.
            OptionGroup calc = GetOptionGroup("Calc");
            if (calc.GetOption("API2004").BoolValue)
            {
                // In this and every branch, AllInputsToSiUnit runs before any input of the
                // sub-calculation is written.
                SetOption(c251, "ComGroup", GetSelectedOptionId("ComGroup"));
                SetOption(c251, "StdTemp", GetSelectedOptionId("StdTemp2"));
                c251.AllInputsToSiUnit();
                // In this branch the line conditions come from the passed values, or from the Pm
                // and Tm inputs when none are passed. Index 0 of the result stays 0 when a standard
                // density is supplied.
                if (standardDensity != null)
                {
                    // With a standard density given, c251 is set to the DenFromStd solve and only
                    // its Density output is read.
                    SetOption(c251, "Solve", "DenFromStd");
                    SetInput(c251, "StdDensity", (double)standardDensity);
                    SetInput(c251, "Pressure", ValueOrInput(linePressure, "Pm"));
                    SetInput(c251, "Temp", ValueOrInput(lineTemperature, "Tm"));
                    SetInput(c251, "Vapour", InputValue("Pe"));
                    lineDensity = GetSubCalcOutput(c251, "Density");
                }
                else
                {
                    SetOption(c251, "Solve", "DenFromAltDen");
                    SetInput(c251, "AltPressure", ValueOrInput(densPressure, "Pd"));
                    SetInput(c251, "AltTemp", ValueOrInput(densTemp, "Td"));
                    SetInput(c251, "AltDensity", ValueOrInput(measuredDensity, "pd"));
                    SetInput(c251, "Pressure", ValueOrInput(linePressure, "Pm"));
                    SetInput(c251, "Temp", ValueOrInput(lineTemperature, "Tm"));
                    SetInput(c251, "Vapour", InputValue("Pe"));
                    SetInput(c251, "Thermal", InputValue("Thermal"));
                    // StdDen is read as an intermediate of c251 rather than an output, and before
                    // Density.
                    calculatedStandardDensity = (double)c251.GetIntermediate("StdDen").OutputUnit;
                    lineDensity = GetSubCalcOutput(c251, "Density");
                }
            }
            else if (calc.GetOption("API1980").BoolValue)
            {
                // Stage one solves StdDen from densitometer inputs; its Standard Density output is
                // read before stage two switches Solve For and overwrites Pressure and T on the
                // same object.
                SetOption(c023, "Density Range", "Auto");
                SetOption(c023, "Solve For", "StdDen");
                SetOption(c023, "ProductGroup", GetSelectedOptionId("ProductGroup"));
                SetOption(c023, "StdTemp", GetSelectedOptionId("StdTemp"));
                SetOption(c023, "Precision", GetSelectedOptionId("Precision"));
                SetOption(c023, "Vapour Pressure", "Include", IsVapourPressureIncluded());
                c023.AllInputsToSiUnit();
                SetInput(c023, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c023, "T", ValueOrInput(densTemp, "Td"));
                SetInput(c023, "Density", ValueOrInput(measuredDensity, "pd"));
                SetInput(c023, "Equilibrium Pressure", InputValue("Pe"));
                SetInput(c023, "K0", InputValue("K0"));
                SetInput(c023, "K1", InputValue("K1"));
                SetInput(c023, "K2", InputValue("K2"));
                calculatedStandardDensity = GetSubCalcOutput(c023, "Standard Density");
                SetOption(c023, "Solve For", "Den");
                // A passed standard density replaces the stage-one value only for the line-density
                // stage; stage one runs either way, so index 0 is filled in both cases.
                SetInput(c023, "Standard Density", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                SetInput(c023, "Pressure", ValueOrInput(linePressure, "Pm"));
                SetInput(c023, "T", ValueOrInput(lineTemperature, "Tm"));
                lineDensity = GetSubCalcOutput(c023, "Density");
            }
            else if (calc.GetOption("Table24").BoolValue)
            {
                // c303 takes Temp, Pressure, LineDen and EqPress for stage one and StdDen for
                // stage two; its Rnd option follows the Precision group's Full option.
                SetOption(c303, "DenIn", "Density");
                SetOption(c303, "Solve", "StdDensity");
                SetOption(c303, "VapPress", "Include", IsVapourPressureIncluded());
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    SetOption(c303, "Rnd", "Full");
                }
                else
                {
                    SetOption(c303, "Rnd", "Rounding");
                }
                c303.AllInputsToSiUnit();
                // DummyEqPress gets a fixed value here, while EqPress below takes the Pe input.
                SetInput(c303, "DummyEqPress", 101325d);
                SetInput(c303, "Temp", ValueOrInput(densTemp, "Td"));
                SetInput(c303, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c303, "LineDen", ValueOrInput(measuredDensity, "pd"));
                SetInput(c303, "EqPress", InputValue("Pe"));
                calculatedStandardDensity = GetSubCalcOutput(c303, "StdDensity");
                SetOption(c303, "Solve", "Density");
                SetInput(c303, "Temp", ValueOrInput(lineTemperature, "Tm"));
                SetInput(c303, "Pressure", ValueOrInput(linePressure, "Pm"));
                SetInput(c303, "StdDen", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                lineDensity = GetSubCalcOutput(c303, "Density");
            }
            else if (calc.GetOption("Table54API").BoolValue)
            {
                // Same two-stage sequence as the API1980 branch on c012, without a product group,
                // standard temperature or K inputs.
                SetOption(c012, "Density Range", "Auto");
                SetOption(c012, "Solve For", "StdDen");
                SetOption(c012, "Vapour Pressure", "Include", IsVapourPressureIncluded());
                SetOption(c012, "Precision", GetSelectedOptionId("Precision"));
                c012.AllInputsToSiUnit();
                SetInput(c012, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c012, "T", ValueOrInput(densTemp, "Td"));
                SetInput(c012, "Density", ValueOrInput(measuredDensity, "pd"));
                SetInput(c012, "Equilibrium Pressure", InputValue("Pe"));
                calculatedStandardDensity = GetSubCalcOutput(c012, "Standard Density");
                SetOption(c012, "Solve For", "Den");
                SetInput(c012, "Standard Density", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                SetInput(c012, "Pressure", ValueOrInput(linePressure, "Pm"));
                SetInput(c012, "T", ValueOrInput(lineTemperature, "Tm"));
                lineDensity = GetSubCalcOutput(c012, "Density");
            }
            else if (calc.GetOption("Table54IP").BoolValue)
            {
                // Same two stages on c019; this branch sets no density-range option.
                SetOption(c019, "Solve For", "StdDen");
                SetOption(c019, "Vapour Pressure", "Include", IsVapourPressureIncluded());
                SetOption(c019, "Precision", GetSelectedOptionId("Precision"));
                c019.AllInputsToSiUnit();
                SetInput(c019, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c019, "T", ValueOrInput(densTemp, "Td"));
                SetInput(c019, "Density", ValueOrInput(measuredDensity, "pd"));
                SetInput(c019, "Equilibrium Pressure", InputValue("Pe"));
                calculatedStandardDensity = GetSubCalcOutput(c019, "Standard Density");
                SetOption(c019, "Solve For", "Den");
                SetInput(c019, "Standard Density", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                SetInput(c019, "Pressure", ValueOrInput(linePressure, "Pm"));
                SetInput(c019, "T", ValueOrInput(lineTemperature, "Tm"));
                lineDensity = GetSubCalcOutput(c019, "Density");
            }
            else if (calc.GetOption("IP").BoolValue)
            {
                // Same two stages on c022, with product group, standard temperature and K0 to K2
                // as in the API1980 branch.
                SetOption(c022, "Solve For", "StdDen");
                SetOption(c022, "Vapour Pressure", "Include", IsVapourPressureIncluded());
                SetOption(c022, "Precision", GetSelectedOptionId("Precision"));
                SetOption(c022, "ProductGroup", GetSelectedOptionId("ProductGroup"));
                SetOption(c022, "StdTemp", GetSelectedOptionId("StdTemp"));
                c022.AllInputsToSiUnit();
                SetInput(c022, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c022, "T", ValueOrInput(densTemp, "Td"));
                SetInput(c022, "Density", ValueOrInput(measuredDensity, "pd"));
                SetInput(c022, "Equilibrium Pressure", InputValue("Pe"));
                SetInput(c022, "K0", InputValue("K0"));
                SetInput(c022, "K1", InputValue("K1"));
                SetInput(c022, "K2", InputValue("K2"));
                calculatedStandardDensity = GetSubCalcOutput(c022, "Standard Density");
                SetOption(c022, "Solve For", "Den");
                SetInput(c022, "Standard Density", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                SetInput(c022, "Pressure", ValueOrInput(linePressure, "Pm"));
                SetInput(c022, "T", ValueOrInput(lineTemperature, "Tm"));
                lineDensity = GetSubCalcOutput(c022, "Density");
            }
            else if (calc.GetOption("TP25").BoolValue)
            {
                // VapPress2's selected id is passed as c295's VapPress option, its VapPress input
                // takes Pe, and Full precision maps to FullPrec, anything else to FullRound.
                SetOption(c295, "SolveFor", "StdDensity");
                SetOption(c295, "VapPress", GetSelectedOptionId("VapPress2"));
                SetOption(c295, "StdTemp", GetSelectedOptionId("StdTemp2"));
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    SetOption(c295, "Precision", "FullPrec");
                }
                else
                {
                    SetOption(c295, "Precision", "FullRound");
                }
                c295.AllInputsToSiUnit();
                SetInput(c295, "Temp", ValueOrInput(densTemp, "Td"));
                SetInput(c295, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c295, "Density", ValueOrInput(measuredDensity, "pd"));
                SetInput(c295, "VapPress", InputValue("Pe"));
                calculatedStandardDensity = GetSubCalcOutput(c295, "StdDensity");
                SetOption(c295, "SolveFor", "Density");
                // Stage two takes the standard density through the DensityCon input.
                SetInput(c295, "DensityCon", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                SetInput(c295, "Temp", ValueOrInput(lineTemperature, "Tm"));
                SetInput(c295, "Pressure", ValueOrInput(linePressure, "Pm"));
                lineDensity = GetSubCalcOutput(c295, "Density");
            }
            else if (calc.GetOption("TP27").BoolValue)
            {
                // Same sequence as the TP25 branch, on c296.
                SetOption(c296, "SolveFor", "StdDensity");
                SetOption(c296, "VapPress", GetSelectedOptionId("VapPress2"));
                SetOption(c296, "StdTemp", GetSelectedOptionId("StdTemp2"));
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    SetOption(c296, "Precision", "FullPrec");
                }
                else
                {
                    SetOption(c296, "Precision", "FullRound");
                }
                c296.AllInputsToSiUnit();
                SetInput(c296, "Temp", ValueOrInput(densTemp, "Td"));
                SetInput(c296, "Pressure", ValueOrInput(densPressure, "Pd"));
                SetInput(c296, "Density", ValueOrInput(measuredDensity, "pd"));
                SetInput(c296, "VapPress", InputValue("Pe"));
                calculatedStandardDensity = GetSubCalcOutput(c296, "StdDensity");
                SetOption(c296, "SolveFor", "Density");
                SetInput(c296, "DensityCon", standardDensity != null ? (double)standardDensity : calculatedStandardDensity);
                SetInput(c296, "Temp", ValueOrInput(lineTemperature, "Tm"));
                SetInput(c296, "Pressure", ValueOrInput(linePressure, "Pm"));
                lineDensity = GetSubCalcOutput(c296, "Density");
            }
            // Index 0 is 0 only when no standard density was computed (API2004 with a supplied
            // value, or no Calc option set); index 1 is 0 only when no Calc option is set.
            return new double[] { calculatedStandardDensity, lineDensity };
        }

        private string GetSelectedOptionId(string groupId)
        {
            // With no option set, FirstOrDefault yields null and reading Id throws
            // NullReferenceException; with several set, the first in group order is returned.
            IOption selected = GetOptionGroup(groupId).Options.Where(x => x.BoolValue).FirstOrDefault();
            return selected.Id;
        }

        private bool IsVapourPressureIncluded()
        {
            // The branches that call this belong to exactly the five Calc options that link the
            // VapPress group in InitActivations.
            return GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
        }

        private double ValueOrInput(object value, string inputId)
        {
            // A non-null value must be a boxed double; unboxing a boxed int or float here throws
            // InvalidCastException.
            return value != null ? (double)value : InputValue(inputId);
        }

        /// <summary>
        /// Writes value to the option's Value.
        /// </summary>
        private static void SetOption(Calculation calculation, string groupId, string optionId, bool value = true)
        {
            // value defaults to true; the Include and VapPress calls pass
            // IsVapourPressureIncluded, so those options can also be switched off. The ids must
            // match the sub-calculation's own groups and options.
            calculation.GetOptionGroup(groupId).GetOption(optionId).Value = value;
        }

        private static void SetInput(Calculation calculation, string inputId, double value)
        {
            // Writes the raw double with no unit conversion in this method; each branch calls
            // AllInputsToSiUnit on the sub-calculation before its first SetInput.
            calculation.GetInput(inputId).Value = value;
        }

        private static double GetSubCalcOutput(Calculation calculation, string outputId)
        {
            // Callers read this right after setting a stage's options and inputs, and before
            // switching the same object to its next stage.
            return (double)calculation.GetOutput(outputId).OutputUnit;
        }
    }
}
