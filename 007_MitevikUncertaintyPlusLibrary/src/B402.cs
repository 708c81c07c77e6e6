/*
 * Turns a mixture volume flow rate, a measured mixture density and a mass-based water cut into net
 * oil and water flow rates, by mass and by standard volume, each with standard and expanded
 * uncertainties. GetSubCalcOutputs drives whichever density sub-calculation the Calc option
 * selects: first it gets a standard density from the densitometer reading, then a density at meter
 * conditions. BlockCalculations evaluates the two flow functions, takes central-difference
 * sensitivities through CalculateSensitivity and passes them to CommonFunctions.Fun_Comb_Unc.
 * Every output lambda and both table builders index into the jagged array it returns, and the
 * sub-calculation objects are fields whose state carries over between calls.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Inputs, options, constants and outputs are registered through the Init overrides below. No
    /// flow result is kept in a field of this class: every output value comes from a lambda that
    /// reruns BlockCalculations.
    /// </summary>
    public class B402 : UncertaintyCalculation
    {
        public const string CalcTitle = "Turbine Meter with Prover Net Oil";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "04/02/2015";

        /// <summary>
        /// The coverage factor is kept as a field because BlockCalculations and UpdateOutputTable
        /// read it directly. It is assigned in InitInputs, so any code that touches it must run
        /// after the inputs are registered.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Each sub-calculation object is built once and reused by one branch of GetSubCalcOutputs:
        /// c251 for API2004, c023 for API1980, c303 for Table24, c012 for Table54API, c019 for
        /// Table54IP, c022 for IP, c295 for TP25 and c296 for TP27. Their options and inputs
        /// persist from one call to the next.
        /// </summary>
        private C012 c012 = new C012();  // Common CTL & CPL , Table 54:1952
        private C019 c019 = new C019();  // IP 200 0500
        private C022 c022 = new C022(); // IP 200 2500
        private C023 c023 = new C023();
        private C251 c251 = new C251();
        private C295 c295 = new C295(); // GPA TP-25
        private C296 c296 = new C296(); // GPA TP-27
        private C303 c303 = new C303(); // Table 24

        /// <summary>
        /// Sets the identity properties, hooks up the table refresh delegates, then builds both
        /// tables at once, which runs the full calculation with the default input values.
        /// </summary>
        public B402()
            : base()
        {
            // Uses the runtime type name, so a subclass would report its own name here rather than
            // B402.
            UncertaintyRef = this.GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // The string is parsed through the en-GB culture, so it is read day first and the
            // stored value does not depend on the machine's culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // These delegates let the base class rebuild the tables later. The property name is
            // spelled UpdateOutputTableMetod and must be used as written.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both calls read inputs, options and kfactor, so they depend on the Init overrides
            // having registered everything before this body runs. Neither call reads the table the
            // other one builds.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #region Inits

        /// <summary>
        /// Option ids matter beyond this class. GetSubCalcOutputs copies the Id of the selected
        /// option straight into a same-named option of a sub-calculation, so renaming an id here
        /// breaks that lookup.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The selected option in this radio group picks the branch in GetSubCalcOutputs.
            // API2004 is the default, and the branches are tested in the order the options are
            // listed here.
            OptionGroup calc_group = this.AddOptionGroup(OptionGroupType.Radio, "Calc",
                                                         "Reference", true);
            calc_group.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            calc_group.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            calc_group.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calc_group.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calc_group.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calc_group.AddOption("IP", false, true, "IP Paper 2");
            calc_group.AddOption("TP25", false, true, "GPA TP-25");
            calc_group.AddOption("TP27", false, true, "GPA TP-27");

            // These ids are copied into c251's ComGroup in the API2004 branch. Selecting User also
            // activates the Thermal input.
            OptionGroup comgroup_group = this.AddOptionGroup(OptionGroupType.Radio, "ComGroup",
                                                             "Commodity Group", false);
            comgroup_group.AddOption("Crude", true, true, "Crude Oil");
            comgroup_group.AddOption("Fuel", false, true, "Fuel Oils");
            comgroup_group.AddOption("Jet", false, true, "Jet Fuels");
            comgroup_group.AddOption("Trans", false, true, "Transition Zone");
            comgroup_group.AddOption("Gas", false, true, "Gasolines");
            comgroup_group.AddOption("Lube", false, true, "Lubricating Oil");
            comgroup_group.AddOption("User", false, true, "User entered");

            // These ids are copied into the ProductGroup of c023 (API1980) and c022 (IP). The
            // Other option has no label; it activates K0, K1 and K2.
            OptionGroup pg = this.AddOptionGroup(OptionGroupType.Radio, "ProductGroup",
                                                 "Product Group", false);
            pg.AddOption("CrudeOil", true, true, "Crude Oil");
            pg.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            pg.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            pg.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            pg.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            pg.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            pg.AddOption("Other", false, true);

            // There are two standard temperature groups because the references accept different
            // sets. StdTemp (15 °C and 60 °F) goes to c023 and c022; StdTemp2, which adds 20 °C,
            // goes to c251, c295 and c296.
            OptionGroup stdtemp = this.AddOptionGroup(OptionGroupType.Radio, "StdTemp",
                                                      "Standard Temperature", false);
            stdtemp.AddOption("15", true, true, "15°C");
            stdtemp.AddOption("60", false, true, "60°F");

            OptionGroup stdtemp2 = this.AddOptionGroup(OptionGroupType.Radio, "StdTemp2",
                                                       "Standard Temperature", false);
            stdtemp2.AddOption("15", true, true, "15°C");
            stdtemp2.AddOption("20", false, true, "20°C");
            stdtemp2.AddOption("60", false, true, "60°F");

            // This boolean switch is copied as the Include value of the vapour pressure group in
            // the API1980, Table24, Table54API, Table54IP and IP branches.
            OptionGroup vp = this.AddOptionGroup(OptionGroupType.Boolean, "VapPress",
                                                 "Vapour Pressure", false);
            vp.AddOption("VapPress", false, true, "Include");

            // A radio version used by TP25 and TP27. Its ids, Include and Calculated, are copied
            // into the VapPress group of c295 or c296.
            OptionGroup vp2 = this.AddOptionGroup(OptionGroupType.Radio, "VapPress2",
                                                  "Vapour Pressure", false);
            vp2.AddOption("Include", true, true, "User entered");
            vp2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // The Full and Rounding ids are copied as they are into c023, c012, c019 and c022. The
            // Table24, TP25 and TP27 branches instead translate them to the option names their
            // sub-calculations use.
            OptionGroup prec_group = this.AddOptionGroup(OptionGroupType.Radio, "Precision",
                                                         false);
            prec_group.AddOption("Full", true, true);
            prec_group.AddOption("Rounding", false, true);

            // Read in StandardVolumeFlowRateFunction: selecting PM sets the PMmethod flag passed
            // to B112.Comp_wat to 1; otherwise the flag stays 0.
            OptionGroup wd_group = this.AddOptionGroup(OptionGroupType.Radio, "WD",
                                                       "Water Density", true);
            wd_group.AddOption("WB", true, true, "Wagenbreth & Blanke");
            wd_group.AddOption("PM", false, true, "Patterson & Morris");

            // Selecting AirSat sets the gas flag passed to B112.Comp_wat to 1. The flag is read
            // whether or not WD is PM, even though only PM activates this group.
            OptionGroup wc_group = this.AddOptionGroup(OptionGroupType.Radio, "WC",
                                                       "Water Choice", false);
            wc_group.AddOption("AirFree", true, true, "Air Free Water");
            wc_group.AddOption("AirSat", false, true, "Air Saturated Water");
        }

        /// <summary>
        /// The first argument places each input under Inputs or Prerequisites. Ids are
        /// case-sensitive and several differ only by case: Pd (densitometer pressure) and pd
        /// (measured mixture density), and likewise Pm and pm.
        /// </summary>
        protected override void InitInputs()
        {
            // The default k of 2 is passed to every Fun_Comb_Unc call in BlockCalculations and is
            // shown in column 5 of the output table.
            kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true,
                                    new UTScalar(), ScalarUnits.Scalar);
            // Pe is handed to every sub-calculation branch as its vapour or equilibrium pressure,
            // whatever the activation state of this input.
            Input pe = this.AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false,
                                     new UTPressureU(), PressureUUnits.kPa);
            // The water standard density is used in two places: as position 5 of the
            // standard-volume input vector, where it is perturbed for sensitivities, and as
            // in_PG[2].
            Input wStdDen = this.AddInput("Inputs", "wStdDen", "Water standard density", 999.102, true,
                                          new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            Input U_wStdDen = this.AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1,
                                            true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            Input thermal = this.AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669,
                                          false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            // K0, K1 and K2 are read only by the API1980 and IP branches.
            Input k0 = this.AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            Input k1 = this.AddInput("Inputs", "K1", 0, false, new UTScalar(), ScalarUnits.Scalar);
            Input k2 = this.AddInput("Inputs", "K2", 0, false, new UTScalar(), ScalarUnits.Scalar);

            // Pd and Td describe the densitometer. Its reading pd is converted to a standard
            // density before being brought to meter conditions Pm and Tm.
            Input pd = this.AddInput("Prerequisites", "Pd", "Densitometer pressure", 10.0, true,
                                     new UTPressureU(), PressureUUnits.kPa);
            Input td = this.AddInput("Prerequisites", "Td", "Densitometer temperature", 26.0, true,
                                     new UTTemperature(), TemperatureUnits.Celcius);
            Input pm = this.AddInput("Prerequisites", "Pm", "Meter pressure", 9.0, true,
                                     new UTPressureU(), PressureUUnits.kPa);
            Input tm = this.AddInput("Prerequisites", "Tm", "Meter temperature", 25.0, true,
                                     new UTTemperature(), TemperatureUnits.Celcius);
            Input pdm = this.AddInput("Prerequisites", "pd", "Measured mixture density", 856.3, true,
                                      new UTDensity(), DensityUnits.Kgperm3);
            Input pbstd = this.AddInput("Prerequisites", "pb", "Mixture standard density", 863.564, true,
                                        new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            Input pmDen = this.AddInput("Prerequisites", "pm", "Mixture density at meter", 856.9864, true,
                                        new UTDensity(), DensityUnits.Kgperm3);
            // qv is the only volume input. Both mass flows and both standard volume terms scale
            // linearly with it.
            Input qv = this.AddInput("Prerequisites", "qv", "Mixture volume flow rate", 276.2, true,
                                     new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Declared in percent, but the flow formulas use it as 1 − WCm, so the value read
            // through InputUnit must be a fraction between 0 and 1.
            Input wcm = this.AddInput("Prerequisites", "WCm", "Mass based water cut", 3.78, true,
                                      new UTFactor(), FactorUnits.PerCent);
            Input fp = this.AddInput("Prerequisites", "Fp", "Compressibility", 2.45E-05, true,
                                     new UTPerPressure(), PerPressureUnits.KPascal);
            // Each uncertainty is paired with its input by position in the arrays built by
            // BlockCalculations. The order there, not the order here, decides which value perturbs
            // which input.
            Input U_Pd = this.AddInput("Prerequisites", "U_Pd", "Uncertainty in densitometer pressure", 0.0421549124900000, true,
                                       new UTPressureU(), PressureUUnits.kPa);
            Input U_Td = this.AddInput("Prerequisites", "U_Td", "Uncertainty in densitometer temperature", 0.3587478222930420, true,
                                       new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            Input U_Pm = this.AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.0421549124900000, true,
                                       new UTPressureU(), PressureUUnits.kPa);
            Input U_Tm = this.AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.3587478222930420, true,
                                       new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            Input U_pd = this.AddInput("Prerequisites", "U_pd", "Uncertainty in measured mixture density", 0.6344057409600000, true,
                                       new UTDensity(), DensityUnits.Kgperm3);
            Input U_wc = this.AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 0.32925140634000000, true,
                                       new UTFactor(), FactorUnits.PerCent);
            Input U_qv = this.AddInput("Prerequisites", "U_qv", "Uncertainty in mixture volume flow rate", 0.4521031474700000, true,
                                       new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // These are the uncertainties for the CPL and CTL multipliers, whose base values are
            // fixed at 1 in BlockCalculations. They set how far around 1 those multipliers are
            // moved.
            Input U_Cplmo = this.AddInput("Prerequisites", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, true,
                                          new UTFactor(), FactorUnits.PerCent);
            Input U_Ctlmo = this.AddInput("Prerequisites", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, true,
                                          new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Constants are lambdas evaluated when read. BlockCalculations places C1 and D1 at
        /// positions 13 and 14 of in_PG.
        /// </summary>
        protected override void InitConstants()
        {
            this.AddConstant("C1", () => 443, true, new UTTemperature(), TemperatureUnits.Kelvin);
            this.AddConstant("D1", () => 543, true, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Nothing is registered here; the intermediate values of the standard-volume calculation
        /// are published through UpdateInputTable instead.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each lambda calls BlockCalculations in full and takes one cell, so each of the sixteen
        /// outputs reruns the whole calculation when evaluated. Row 0 is net oil mass, row 1 water
        /// mass, row 2 water standard volume and row 3 net oil standard volume. Within a row, cell
        /// 3 is the flow, 2 the standard absolute, 0 the expanded absolute and 1 the expanded
        /// relative uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            // The flow comes from cell 3, which holds the exp_result stored last in each
            // BlockCalculations row.
            this.AddOutput("Outputs", "MassNetOilFlowRate", "Mass", () => BlockCalculations()[0][3], false,
                           new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false,
                           new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass", () => BlockCalculations()[0][0], false,
                           new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassNetOilExpRelUnc", "Mass", () => BlockCalculations()[0][1], false,
                           new UTFactor(), FactorUnits.PerCent);

            this.AddOutput("Outputs", "MassWaterFlowRate", "Mass", () => BlockCalculations()[1][3], false,
                           new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false,
                           new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass", () => BlockCalculations()[1][0], false,
                           new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassWaterExpRelUnc", "Mass", () => BlockCalculations()[1][1], false,
                           new UTFactor(), FactorUnits.PerCent);

            // Row 2 holds the water standard volume (index 1 of StandardVolumeFlowRateFunction)
            // and row 3 the net oil one (index 0). This is the reverse of the mass rows' order.
            this.AddOutput("Outputs", "StdWaterFlowRate", "Standard volume", () => BlockCalculations()[2][3], false,
                           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], false,
                           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume", () => BlockCalculations()[2][0], false,
                           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume", () => BlockCalculations()[2][1], false,
                           new UTFactor(), FactorUnits.PerCent);

            this.AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume", () => BlockCalculations()[3][3], false,
                           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[3][2], false,
                           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume", () => BlockCalculations()[3][0], false,
                           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume", () => BlockCalculations()[3][1], false,
                           new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Each Activates call ties an option to a group or input it activates. Several options can
        /// activate the same target: Pe is reached from API2004, from VapPress and from VapPress2
        /// Include.
        /// </summary>
        protected override void InitActivations()
        {
            Option api_2004 = this.GetOptionGroup("Calc").GetOption("API2004");
            api_2004.Activates(this.GetOptionGroup("ComGroup"));
            api_2004.Activates(this.GetOptionGroup("StdTemp2"));
            // API2004 activates Pe directly because it has no vapour pressure switch of its own;
            // the c251 branch always passes Pe as Vapour.
            api_2004.Activates(this.GetInput("Pe"));

            Option api_1980 = this.GetOptionGroup("Calc").GetOption("API1980");
            api_1980.Activates(this.GetOptionGroup("ProductGroup"));
            api_1980.Activates(this.GetOptionGroup("StdTemp"));
            api_1980.Activates(this.GetOptionGroup("VapPress"));
            api_1980.Activates(this.GetOptionGroup("Precision"));

            // Table24, Table54API and Table54IP activate the same two groups, VapPress and
            // Precision, which are the only options their branches read.
            Option table24 = this.GetOptionGroup("Calc").GetOption("Table24");
            table24.Activates(this.GetOptionGroup("VapPress"));
            table24.Activates(this.GetOptionGroup("Precision"));

            Option table54api = this.GetOptionGroup("Calc").GetOption("Table54API");
            table54api.Activates(this.GetOptionGroup("VapPress"));
            table54api.Activates(this.GetOptionGroup("Precision"));

            Option table54ip = this.GetOptionGroup("Calc").GetOption("Table54IP");
            table54ip.Activates(this.GetOptionGroup("VapPress"));
            table54ip.Activates(this.GetOptionGroup("Precision"));

            Option ip = this.GetOptionGroup("Calc").GetOption("IP");
            ip.Activates(this.GetOptionGroup("ProductGroup"));
            ip.Activates(this.GetOptionGroup("StdTemp"));
            ip.Activates(this.GetOptionGroup("VapPress"));
            ip.Activates(this.GetOptionGroup("Precision"));

            // TP25 and TP27 share StdTemp2, VapPress2 and Precision, matching the options their
            // branches copy into c295 and c296.
            Option tp25 = this.GetOptionGroup("Calc").GetOption("TP25");
            tp25.Activates(this.GetOptionGroup("StdTemp2"));
            tp25.Activates(this.GetOptionGroup("VapPress2"));
            tp25.Activates(this.GetOptionGroup("Precision"));

            Option tp27 = this.GetOptionGroup("Calc").GetOption("TP27");
            tp27.Activates(this.GetOptionGroup("StdTemp2"));
            tp27.Activates(this.GetOptionGroup("VapPress2"));
            tp27.Activates(this.GetOptionGroup("Precision"));

            this.GetOptionGroup("WD").GetOption("PM").Activates(this.GetOptionGroup("WC"));
            this.GetOptionGroup("VapPress").GetOption("VapPress").Activates(this.GetInput("Pe"));
            this.GetOptionGroup("VapPress2").GetOption("Include").Activates(this.GetInput("Pe"));
            // Thermal is activated only for user-entered commodities, yet the API2004 branch
            // passes it to c251 whenever it solves from the densitometer reading.
            this.GetOptionGroup("ComGroup").GetOption("User").Activates(this.GetInput("Thermal"));

            Option pg_other = this.GetOptionGroup("ProductGroup").GetOption("Other");
            pg_other.Activates(this.GetInput("K0"));
            pg_other.Activates(this.GetInput("K1"));
            pg_other.Activates(this.GetInput("K2"));
        }

        #endregion // Inits

        #region UpdateTables

        /// <summary>
        /// Builds the intermediate table from row 4 of BlockCalculations, which holds the seven
        /// values StandardVolumeFlowRateFunction returns at the unperturbed inputs. The row labels
        /// map to indices 2 to 6: Xvwm to Xvwc, Xvom to Xvoc, po_m to density_1, po_std to reDen
        /// and VCF to po_m1.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            // Runs the whole block, including every sensitivity loop, just to read this one row.
            double[] d = this.BlockCalculations()[4];
            DataRow row;

            row = table.NewRow();
            row[0] = "Xvwm";
            row[1] = d[2];
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "Xvom";
            row[1] = d[3];
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "po_m";
            row[1] = d[4];
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "po_std";
            row[1] = d[5];
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "VCF";
            row[1] = d[6];
            table.Rows.Add(row);

            // A new list holding a single table is assigned on every call.
            InputTables = new List<UncertaintyTable>(){new UncertaintyTable(){Name = "For Morgan", Table= table}};
        }

        /// <summary>
        /// Builds one row per flow with eight columns: symbol, description, value, standard
        /// uncertainty, the fixed text Normal, k, expanded absolute uncertainty and expanded
        /// relative uncertainty. The column set itself comes from
        /// CommonFunctions.CreateOutputTableAndColumns.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();
            // The mass rows ask each output for kg/s through the unit indexer, although the
            // outputs are declared in kg/h, and label the number with that unit's description.
            string mass_u_str = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            DataRow row;

            row = table.NewRow();
            row[0] = "qmo";
            row[1] = "Mass flow rate (Net Oil)";
            row[2] = (GetOutput("MassNetOilFlowRate").OutputUnit[MassPerTimeUnits.KgPers]).ToString() + " " + mass_u_str;
            row[3] = (GetOutput("MassNetOilStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]).ToString() + " " + mass_u_str;
            row[4] = "Normal";
            // Column 5 repeats the same coverage factor on all four rows.
            row[5] = (double)kfactor.InputUnit;
            row[6] = (GetOutput("MassNetOilExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]).ToString() + " " + mass_u_str;
            row[7] = (GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "qmw";
            row[1] = "Mass flow rate (Water)";
            row[2] = (GetOutput("MassWaterFlowRate").OutputUnit[MassPerTimeUnits.KgPers]).ToString() + " " + mass_u_str;
            row[3] = (GetOutput("MassWaterStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]).ToString() + " " + mass_u_str;
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = (GetOutput("MassWaterExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]).ToString() + " " + mass_u_str;
            row[7] = (GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
            table.Rows.Add(row);

            // The standard volume rows use the plain double conversion of OutputUnit and label it
            // with the m3/s description. The relative uncertainties on every row are requested in
            // percent.
            string vol_u_str = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

            row = table.NewRow();
            row[0] = "qso";
            row[1] = "Standard volume flow rate (Net Oil)";
            row[2] = (((double)GetOutput("StdNetOilFlowRate").OutputUnit)).ToString() + " " + vol_u_str;
            row[3] = (((double)GetOutput("StdNetOilStdAbsUnc").OutputUnit)).ToString() + " " + vol_u_str;
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = (((double)GetOutput("StdNetOilExpAbsUnc").OutputUnit)).ToString() + " " + vol_u_str;
            row[7] = (GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "qsw";
            row[1] = "Standard volume flow rate (Water)";
            row[2] = (((double)GetOutput("StdWaterFlowRate").OutputUnit)).ToString() + " " + vol_u_str;
            row[3] = (((double)GetOutput("StdWaterStdAbsUnc").OutputUnit)).ToString() + " " + vol_u_str;
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = (((double)GetOutput("StdWaterExpAbsUnc").OutputUnit)).ToString() + " " + vol_u_str;
            row[7] = (GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
            table.Rows.Add(row);

            OutputTable = table;
        }

        #endregion // UpdateTables

        #region Calculations

        /// <summary>
        /// Runs the whole calculation at the current inputs and returns five rows. Each of the
        /// first four holds [expanded absolute, expanded relative, standard absolute, flow], as the
        /// outputs read them, for net oil mass, water mass, water standard volume and net oil
        /// standard volume. The fifth holds the seven raw values of StandardVolumeFlowRateFunction.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // The input vector for StandardVolumeFlowRateFunction. Its last four entries are unit
            // multipliers, so the base point leaves the result unchanged, while their
            // uncertainties in null_in_usq give the sensitivities to those factors.
            double[] null_in = new double[]
            {
                (double)GetInput("Pm").InputUnit, // in0
                (double)GetInput("Tm").InputUnit, // in1
                (double)GetInput("pd").InputUnit, // in2
                (double)GetInput("qv").InputUnit, // in3
                (double)GetInput("WCm").InputUnit, // in4
                (double)GetInput("wStdDen").InputUnit, // in5
                1, // in6 , CPLmoil
                1, // in7 , CTLmoil
                1, // in8 , egz
                1, // in9 , egp
            };

            // Uncertainties in the same positions as null_in. Entries 8 and 9 are fixed here
            // rather than read from inputs.
            double[] null_in_usq = new double[]
            {
                (double)GetInput("U_Pm").InputUnit, // in0
                (double)GetInput("U_Tm").InputUnit, // in1
                (double)GetInput("U_pd").InputUnit, // in2
                (double)GetInput("U_qv").InputUnit, // in3
                (double)GetInput("U_WC").InputUnit, // in4
                (double)GetInput("U_wStdDen").InputUnit, // in5
                (double)GetInput("U_Cplmo").InputUnit, // in6
                (double)GetInput("U_Ctlmo").InputUnit, // in7
                0.0005, // in8
                0.0005, // in9
            };

            // Values passed through untouched. CalculateSensitivity never perturbs this array, so
            // only quantities in the first vector contribute to the combined uncertainty.
            double[] in_PG = new double[]
            {
                (double)GetInput("Pd").InputUnit, // 0 Line pressure at densitometer
                (double)GetInput("Td").InputUnit, // 1 Line temperature at densitometer
                (double)GetInput("wStdDen").InputUnit, // 2 water standard density
                0, // 3 BSandW
                0, // 4 API(GRAV)
                (double)GetInput("Pe").InputUnit, // 5 equivalent vapour pressure
                (double)GetInput("Thermal").InputUnit, // 6 thermal expansion coefficient
                (double)GetInput("Fp").InputUnit, // 7 compressibility
                0, // 8 original laboratory density
                0, // 9 sediment and water
                0, // 10 chloride content
                0, // 11 table temperature
                999.016, // 12 K0 used to calculate wStdDen
                (double)this.GetConstant("C1").OutputUnit, // 13 C1
                (double)this.GetConstant("D1").OutputUnit, // 14 D1
                0, // 15 PMmethod
            };

            // The seven-entry vector for MassFlowRateFunction. Here CTL sits before CPL, the
            // reverse of their order in null_in.
            double[] in_Q = new double[]
            {
                (double)GetInput("Pm").InputUnit, // 0 Line pressure at meter
                (double)GetInput("Tm").InputUnit, // 1 Line temperature at meter
                (double)GetInput("pd").InputUnit, // 2 Measured mixture density(pd)
                (double)GetInput("qv").InputUnit, // 3 Mixture volume flow rate(qv)
                (double)GetInput("WCm").InputUnit, // 4 Mass based water cut(WCm)
                1, // 5 CTLmoil calc factor
                1, // 6 CPLmoil calc factor
            };

            // Must have the same length as in_Q, since CalculateSensitivity indexes both in the
            // same loop.
            double[] s_men = new double[]
            {
                (double)GetInput("U_Pm").InputUnit, // 0 Line pressure at meter
                (double)GetInput("U_Tm").InputUnit, // 1 Line temperature at meter
                (double)GetInput("U_pd").InputUnit, // 2 Measured mixture density(pd)
                (double)GetInput("U_qv").InputUnit, // 3 Mixture volume flow rate(qv)
                (double)GetInput("U_WC").InputUnit, // 4 Mass based water cut(WCm)
                (double)GetInput("U_Cplmo").InputUnit, // 5 CTLmoil calc factor
                (double)GetInput("U_Ctlmo").InputUnit, // 6 CPLmoil calc factor
            };


            // A divisor of 2 makes each perturbation half the uncertainty on either side, so the
            // two evaluations are one full uncertainty apart. The array must be at least as long
            // as in_Q.
            double[] PD_Div = new double[]
            {
                2,      // 0
                2,      // 1
                2,      // 2
                2,      // 3
                2,      // 4
                2,      // 5
                2,      // 6
            };

            // (4) qmo Kx calc 
            double exp_result1 = MassFlowRateFunction(in_Q, in_PG)[0];
            // CalculateSensitivity perturbs in_Q in place and puts each entry back before moving
            // on. The base-point calls that follow therefore still see the original values, up to
            // rounding.
            double[] aw1 = CalculateSensitivity(in_Q, s_men, PD_Div, in_PG, 0, true);
            // Row 0 of the result takes cells 0 to 2 of this vector, which the outputs read as the
            // expanded absolute, expanded relative and standard absolute uncertainties.
            double[] defs1 = CommonFunctions.Fun_Comb_Unc(s_men, PD_Div, aw1, exp_result1, (double)kfactor.InputUnit);

            // (5) qmw Kx calc 
            double exp_result2 = MassFlowRateFunction(in_Q, in_PG)[1];
            // The same input vector with selector 1, so the slope is taken of the water mass;
            // MassFlowRateFunction is evaluated twice per input.
            double[] aw2 = CalculateSensitivity(in_Q, s_men, PD_Div, in_PG, 1, true);
            double[] defs2 = CommonFunctions.Fun_Comb_Unc(s_men, PD_Div, aw2, exp_result2, (double)kfactor.InputUnit);

            // Ten divisors, one per standard-volume input. A shorter array would throw when
            // CalculateSensitivity reaches the missing index.
            double[] PD_Div2 = new double[]
            {
                2,      // in0
                2,      // in1
                2,      // in2
                2,      // in3
                2,      // in4
                2,      // in5
                2,      // in6
                2,      // in7
                2,      // in8
                2,      // in9
            };

            // (6) qsw Kx calc 
            double exp_result3 = StandardVolumeFlowRateFunction(null_in, in_PG)[1];
            // massFlow false with OW 1 picks index 1 of StandardVolumeFlowRateFunction, the water
            // term pom.
            double[] aw3 = CalculateSensitivity(null_in, null_in_usq, PD_Div2, in_PG, 1, false);
            double[] defs3 = CommonFunctions.Fun_Comb_Unc(null_in_usq, PD_Div2, aw3, exp_result3, (double)kfactor.InputUnit);

            // (7) qso Kx calc
            double exp_result4 = StandardVolumeFlowRateFunction(null_in, in_PG)[0];
            // OW 0 picks index 0, po_m, the net oil term.
            double[] aw4 = CalculateSensitivity(null_in, null_in_usq, PD_Div2, in_PG, 0, false);
            double[] defs4 = CommonFunctions.Fun_Comb_Unc(null_in_usq, PD_Div2, aw4, exp_result4, (double)kfactor.InputUnit);

            // (2) + (3) 
            double[] result = StandardVolumeFlowRateFunction(null_in, in_PG);

            // result is a fifth evaluation at the same base point; UpdateInputTable reads it as
            // row 4.
            return new double[][]
            {
                new double[] { defs1[0], defs1[1], defs1[2], exp_result1 },
                new double[] { defs2[0], defs2[1], defs2[2], exp_result2 },
                new double[] { defs3[0], defs3[1], defs3[2], exp_result3 },
                new double[] { defs4[0], defs4[1], defs4[2], exp_result4 },
                result
            };
        }
        /// <summary>
        /// Melhod 1,2
        /// </summary>
        private double[] MassFlowRateFunction(double[] x, double[] add_in)
        {
            // x is in_Q, possibly with one entry shifted by CalculateSensitivity. Positions 5 and
            // 6 are the CTL and CPL multipliers.
            double Pm = x[0];
            double Tm = x[1];
            double pdm = x[2];
            double qv = x[3];
            double WCm = x[4];
            double CTLmoil_x = x[5];
            double CPLmoil_x = x[6];

            double Pd = add_in[0];
            double Td = add_in[1];
            double pmo = add_in[5];
            double pmw = add_in[6];
            double qsw_withdef_m = add_in[12];
            double qso_withdef_m = add_in[13];
            double qswm = add_in[14];

            // The density is found in two stages. The first call converts the densitometer reading
            // pdm at Pd and Td to a standard density, taken from element 0. The second brings that
            // standard density to meter conditions Pm and Tm, taken from element 1. Under API2004
            // the second call skips the densitometer stage; the other references run it again and
            // then use DenRes for the line stage.
            double DenRes = this.GetSubCalcOutputs(Pm, Tm, pdm, Pd, Td, null)[0];
            double vcfm = GetSubCalcOutputs(Pm, Tm, pdm, Pd, Td, DenRes)[1];
            // The result is the mixture density at meter conditions scaled by the two multipliers,
            // both of which are 1 at their base values.
            vcfm *= (CPLmoil_x * CTLmoil_x);

            // Mass flow is volume flow times density, split by the mass cut, so qmo + qmw equals
            // qv·vcfm. For example, qv 100, vcfm 850 and WCm 0.04 give qmo 81600 and qmw 3400.
            double qmo = qv * vcfm * (1 - WCm); // kg/sec
            double qmw = qv * vcfm * WCm; // kg/sec

            // Element 0 is net oil and element 1 is water. CalculateSensitivity and
            // BlockCalculations rely on that order through the OW selector.
            double[] return_values = new double[2];

            return_values[0] = qmo;
            return_values[1] = qmw;

            return return_values; // qmo & qmw
        }

        /// <summary>
        /// Melhod 5,6
        /// </summary>
        private double[] StandardVolumeFlowRateFunction(double[] x, double[] add_in)
        {
            // A ten-entry vector. Positions 5 to 9 hold the water standard density and the CPL,
            // CTL, egz and egp factors, each perturbed in turn by CalculateSensitivity.
            double Pm = x[0];
            double Tm = x[1];
            double pdm = x[2];
            double qv = x[3];
            double WCm = x[4];
            double wStdDen_x = x[5];
            double CPLmoil_x = x[6];
            double CTLmoil_x = x[7];
            double egz_x = x[8];
            double egp_x = x[9];

            double Pd = add_in[0];
            double Td = add_in[1];
            double pmo = add_in[5];
            double pmw = add_in[6];
            double qsw_withdef_m = add_in[12];
            double qso_withdef_m = add_in[13];
            double qswm = add_in[14];

            // Both flags are read from the options on every call, including every perturbed
            // evaluation.
            int PMmethod = 0;

            if (this.GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                PMmethod = 1;
            }

            int gg_gas = 0;

            if (this.GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                gg_gas = 1;
            }

            // Takes element 0 of B112.Comp_wat for the meter pressure and temperature, the
            // possibly perturbed water standard density, the egp and egz factors (egp passed
            // first) and the two flags. Below it serves as the water density term.
            double CTLmw_1 = B112.Comp_wat(Pm, Tm, wStdDen_x, egp_x, egz_x, PMmethod, gg_gas)[0];

            /// Iteration!!!!
            double DenRes = this.GetSubCalcOutputs(Pm, Tm, pdm, Pd, Td, null)[0];
            // Multiplying the line density by CPL*CTL below makes the oil correction factors act
            // on the result. At the base point, both are 1 and change nothing.
            double vcfm = GetSubCalcOutputs(Pm, Tm, pdm, Pd, Td, DenRes)[1];
            vcfm *= (CPLmoil_x * CTLmoil_x);
            /// Iteration!!!!

            double Xvwc = WCm * (vcfm / CTLmw_1);
            // Xvwc scales the mass cut by vcfm over CTLmw_1, and Xvoc is its complement. For
            // example, WCm 0.04, vcfm 850 and CTLmw_1 1000 give Xvwc 0.034 and Xvoc 0.966.
            double Xvoc = (1 - Xvwc);
            // Subtracts the water share from the mixture density and divides by the remaining
            // fraction. Continuing the example, (850 − 0.034·1000) / 0.966 ≈ 844.72. An Xvwc of 1
            // makes the divisor zero and the density infinite or NaN.
            double density_1 = (vcfm - Xvwc * CTLmw_1) / (1 - Xvwc);

            ///--------------------------------
            double reDen = GetSubCalcOutputs(null, null, density_1, Pm, Tm)[0];
            ///--------------------------------

            double po_m1 = ((1 - Xvwc) * (density_1 / reDen)) + (Xvwc * (CTLmw_1 / wStdDen_x));

            // reDen, computed above, converts density_1 back to a standard density by treating it
            // as a reading at Pm and Tm. po_m1 mixes density_1/reDen and CTLmw_1/wStdDen_x by the
            // volume fractions. pom divides the water mass flow qv·vcfm·WCm by the water standard
            // density; with the numbers above and wStdDen_x 999.102, it is 3400/999.102 ≈ 3.4031.
            double pom = qv * vcfm * WCm / wStdDen_x;

            // The net oil term at index 0 is the mixture volume scaled by po_m1, less pom.
            double po_m = (qv * po_m1) - pom;

            // Seven values: the first two feed the flow outputs, and the other five appear in the
            // table built by UpdateInputTable.
            double[] return_values = new double[7];

            return_values[0] = po_m;
            return_values[1] = pom;
            return_values[2] = Xvwc;
            return_values[3] = Xvoc;
            return_values[4] = density_1;
            return_values[5] = reDen;
            return_values[6] = po_m1;

            return return_values; // po_m , pom, Xvwc , Xvoc
        }

        /// <summary>
        /// Computes the central-difference sensitivity of one flow function to each entry of inp.
        /// Each entry is moved down and up by h = m_unc[i]/PD_Div[i], the chosen function is
        /// evaluated at both points, and the slope (f(x+h) − f(x−h))/(2h) is stored. For example,
        /// an entry of 10 with uncertainty 0.4 and divisor 2 gives h 0.2, evaluations at 9.8 and
        /// 10.2, and a slope of (f(10.2) − f(9.8))/0.4. m_unc and PD_Div must be at least as long
        /// as inp.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, bool massFlow)
        {
            // Scratch arrays sized by inp; only results leaves the method.
            double[] div = new double[inp.Length];
            double[] add_inp = new double[inp.Length];
            double[] substract_inp = new double[inp.Length];
            double[] fun1 = new double[inp.Length];
            double[] fun2 = new double[inp.Length];
            double[] results = new double[inp.Length];

            // qmo
            for (int i = 0; i < inp.Length; i++)
            {
                div[i] = m_unc[i] / PD_Div[i];
                add_inp[i] = inp[i] + div[i];
                substract_inp[i] = inp[i] - div[i];
                // inp is changed in place, not copied, so the flow function sees the shifted entry
                // while all other entries stay at their base values.
                inp[i] = substract_inp[i];
                // OW 0 picks element 0 and OW 1 picks element 1; massFlow picks the function. Any
                // other OW value falls through to index 1 of StandardVolumeFlowRateFunction, even
                // when massFlow is true.
                if (OW == 0 & massFlow == true)
                {
                    fun1[i] = MassFlowRateFunction(inp, add_in)[0];
                }
                else if (OW == 0 & massFlow == false)
                {
                    fun1[i] = StandardVolumeFlowRateFunction(inp, add_in)[0];
                }
                else if (OW == 1 & massFlow == true)
                {
                    fun1[i] = MassFlowRateFunction(inp, add_in)[1];
                }
                else
                {
                    fun1[i] = StandardVolumeFlowRateFunction(inp, add_in)[1];
                }

                // The second evaluation uses x + h taken from the saved sum, rather than adding 2h
                // to the lowered value.
                inp[i] = add_inp[i];

                if (OW == 0 & massFlow == true)
                {
                    fun2[i] = MassFlowRateFunction(inp, add_in)[0];
                }
                else if (OW == 0 & massFlow == false)
                {
                    fun2[i] = StandardVolumeFlowRateFunction(inp, add_in)[0];
                }
                else if (OW == 1 & massFlow == true)
                {
                    fun2[i] = MassFlowRateFunction(inp, add_in)[1];
                }
                else
                {
                    fun2[i] = StandardVolumeFlowRateFunction(inp, add_in)[1];
                }

                results[i] = 0;
                // A zero uncertainty gives h = 0 and a 0/0 slope, so the slope is left at 0
                // instead; both evaluations still run.
                if (m_unc[i] != 0)
                {
                    results[i] = (fun2[i] - fun1[i]) / (2 * div[i]);
                }
                // Takes h off x + h, restoring the entry to its base value, up to floating-point
                // rounding, before the next index is shifted.
                inp[i] = inp[i] - div[i];
            }
            return results;
        }

        /// <summary>
        /// Returns [standard density, density at line conditions] from the sub-calculation chosen
        /// by Calc. The arguments are objects so that null can mean "use the input": line pressure
        /// and temperature default to Pm and Tm, densitometer pressure and temperature to Pd and
        /// Td, and measured density to pd. Non-null arguments are unboxed with (double), so they
        /// must be boxed doubles; a boxed int throws InvalidCastException. A supplied
        /// standardDensity replaces the computed one in the line stage.
        /// </summary>
        private double[] GetSubCalcOutputs(
            object linePressure = null, 
            object lineTemperature = null, 
            object measuredDensity = null, 
            object densPressure = null, 
            object densTemp = null, 
            object standardDensity = null)
        {
            // Both stay 0 when no Calc option is selected, in which case the method returns [0,
            // 0].
            double si_standardDensity = 0;
            double si_density = 0; 
            // The branches are tested in the order of the Calc options, and only the first
            // selected one runs.
            OptionGroup cg = this.GetOptionGroup("Calc");

            if (cg.GetOption("API2004").BoolValue)
            {
                // Copies the selected radio option by Id. FirstOrDefault yields null when nothing
                // is selected, and option.Id would then throw NullReferenceException.
                IOption option = this.GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c251.GetOptionGroup("ComGroup").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c251.GetOptionGroup("StdTemp").GetOption(option.Id).Value = true;

                // Called, in every branch, before any input value of the sub-calculation is
                // written.
                this.c251.AllInputsToSiUnit();
                // In this branch, a given standard density skips the densitometer stage. Pressure
                // and temperature then come from the arguments, or from the Pm and Tm inputs when
                // those are null, and the returned standard density is 0.
                if (standardDensity != null)
                {
                    this.c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                    this.c251.GetInput("StdDensity").Value = (double)standardDensity;
                    this.c251.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                    this.c251.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                    this.c251.GetInput("Vapour").Value = (double)this.GetInput("Pe").InputUnit;

                    si_density = (double)this.c251.GetOutput("Density").OutputUnit;
                    si_standardDensity = 0;
                }
                else
                {
                    // The densitometer route: c251 takes the reading at AltPressure and AltTemp,
                    // and both the standard density (from its StdDen intermediate) and the density
                    // at Pressure and Temp are read from this same setup.
                    this.c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
                    this.c251.GetInput("AltPressure").Value = densPressure != null? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                    this.c251.GetInput("AltTemp").Value = densTemp != null? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                    this.c251.GetInput("AltDensity").Value = measuredDensity != null? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                    this.c251.GetInput("Pressure").Value = linePressure != null? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                    this.c251.GetInput("Temp").Value = lineTemperature != null? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit; ;
                    this.c251.GetInput("Vapour").Value = (double)this.GetInput("Pe").InputUnit;
                    // Thermal is set only here. The other branch above leaves c251's previous
                    // Thermal value in place.
                    this.c251.GetInput("Thermal").Value = (double)this.GetInput("Thermal").InputUnit;

                    si_standardDensity = (double)c251.GetIntermediate("StdDen").OutputUnit;
                    si_density = (double)this.c251.GetOutput("Density").OutputUnit;
                }
            }
            else if (cg.GetOption("API1980").BoolValue)
            {
                // The same two-pass pattern as the remaining branches: solve for standard density
                // from the densitometer reading, then switch the solve option to density and reuse
                // the same object at line conditions.
                this.c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                // Reset to StdDen on every call because a previous call left the solve option on
                // Den.
                this.c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                IOption option = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c023.GetOptionGroup("ProductGroup").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c023.GetOptionGroup("StdTemp").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c023.GetOptionGroup("Precision").GetOption(option.Id).Value = true;
                this.c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                this.c023.AllInputsToSiUnit();
                this.c023.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c023.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c023.GetInput("Density").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c023.GetInput("Equilibrium Pressure").Value = (double)this.GetInput("Pe").InputUnit;
                this.c023.GetInput("K0").Value = (double)this.GetInput("K0").InputUnit;
                this.c023.GetInput("K1").Value = (double)this.GetInput("K1").InputUnit;
                this.c023.GetInput("K2").Value = (double)this.GetInput("K2").InputUnit;
                // Read before the solve option is switched, since the same object is then
                // reconfigured for the line stage.
                si_standardDensity = (double)this.c023.GetOutput("Standard Density").OutputUnit;

                this.c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                // A supplied standardDensity overrides the one just computed, while element 0 of
                // the result still carries the computed value.
                this.c023.GetInput("Standard Density").Value = standardDensity != null? (double)standardDensity : si_standardDensity;
                this.c023.GetInput("Pressure").Value = linePressure != null? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                this.c023.GetInput("T").Value = lineTemperature != null? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                si_density = (double)this.c023.GetOutput("Density").OutputUnit;
            }
            else if (cg.GetOption("Table24").BoolValue)
            {
                // Table24 uses c303, whose rounding options are named Full and Rounding in a group
                // called Rnd, so the choice is mapped rather than copied by Id.
                this.c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                this.c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;
                this.c303.GetOptionGroup("VapPress").GetOption("Include").Value = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    this.c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }
                this.c303.AllInputsToSiUnit();
                this.c303.GetInput("DummyEqPress").Value = 101325.0;
                this.c303.GetInput("Temp").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c303.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c303.GetInput("LineDen").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c303.GetInput("EqPress").Value = (double)this.GetInput("Pe").InputUnit;
                si_standardDensity = (double)this.c303.GetOutput("StdDensity").OutputUnit;

                this.c303.GetOptionGroup("Solve").GetOption("Density").Value = true;
                this.c303.GetInput("Temp").Value = lineTemperature != null? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                this.c303.GetInput("Pressure").Value = linePressure != null? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                this.c303.GetInput("StdDen").Value = standardDensity != null ? (double)standardDensity : si_standardDensity;
                si_density = (double)this.c303.GetOutput("Density").OutputUnit;
            }
            else if (cg.GetOption("Table54API").BoolValue)
            {
                // Table54API uses c012 with the automatic density range, and copies Precision by
                // Id.
                this.c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                this.c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                IOption option = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c012.GetOptionGroup("Precision").GetOption(option.Id).Value = true;

                this.c012.AllInputsToSiUnit();
                this.c012.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c012.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c012.GetInput("Density").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c012.GetInput("Equilibrium Pressure").Value = (double)this.GetInput("Pe").InputUnit;
                si_standardDensity = (double)this.c012.GetOutput("Standard Density").OutputUnit;

                this.c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                this.c012.GetInput("Standard Density").Value = standardDensity != null ? (double)standardDensity : si_standardDensity;
                this.c012.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                this.c012.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                si_density = (double)this.c012.GetOutput("Density").OutputUnit;
            }
            else if (cg.GetOption("Table54IP").BoolValue)
            {
                // Table54IP uses c019; no density range option is set here.
                this.c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                IOption option = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c019.GetOptionGroup("Precision").GetOption(option.Id).Value = true;

                this.c019.AllInputsToSiUnit();
                this.c019.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c019.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c019.GetInput("Density").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c019.GetInput("Equilibrium Pressure").Value = (double)this.GetInput("Pe").InputUnit;
                si_standardDensity = (double)this.c019.GetOutput("Standard Density").OutputUnit;

                this.c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                this.c019.GetInput("Standard Density").Value = standardDensity != null ? (double)standardDensity : si_standardDensity;
                this.c019.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                this.c019.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                si_density = (double)this.c019.GetOutput("Density").OutputUnit;
            }
            else if (cg.GetOption("IP").BoolValue)
            {
                // IP uses c022 and, like API1980, also passes the K0 to K2 inputs.
                this.c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                IOption option = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c022.GetOptionGroup("Precision").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c022.GetOptionGroup("ProductGroup").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c022.GetOptionGroup("StdTemp").GetOption(option.Id).Value = true;

                this.c022.AllInputsToSiUnit();
                this.c022.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c022.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c022.GetInput("Density").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c022.GetInput("Equilibrium Pressure").Value = (double)this.GetInput("Pe").InputUnit;
                this.c022.GetInput("K0").Value = (double)this.GetInput("K0").InputUnit;
                this.c022.GetInput("K1").Value = (double)this.GetInput("K1").InputUnit;
                this.c022.GetInput("K2").Value = (double)this.GetInput("K2").InputUnit;
                si_standardDensity = (double)this.c022.GetOutput("Standard Density").OutputUnit;

                this.c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                this.c022.GetInput("Standard Density").Value = standardDensity != null ? (double)standardDensity : si_standardDensity;
                this.c022.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                this.c022.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;

                si_density = (double)this.c022.GetOutput("Density").OutputUnit;
            }
            else if (cg.GetOption("TP25").BoolValue)
            {
                // TP25 uses c295, whose precision options are FullPrec and FullRound, hence the
                // explicit mapping. Vapour pressure and standard temperature are copied by Id from
                // VapPress2 and StdTemp2.
                this.c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                IOption option = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c295.GetOptionGroup("VapPress").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c295.GetOptionGroup("StdTemp").GetOption(option.Id).Value = true;
                if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    this.c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                this.c295.AllInputsToSiUnit();
                this.c295.GetInput("Temp").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c295.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c295.GetInput("Density").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c295.GetInput("VapPress").Value = (double)this.GetInput("Pe").InputUnit;
                si_standardDensity = (double)this.c295.GetOutput("StdDensity").OutputUnit;

                this.c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                // The line stage takes the standard density through the DensityCon input.
                this.c295.GetInput("DensityCon").Value = standardDensity != null ? (double)standardDensity : si_standardDensity;
                this.c295.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                this.c295.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                si_density = (double)this.c295.GetOutput("Density").OutputUnit;
            }
            else if (cg.GetOption("TP27").BoolValue)
            {
                // TP27 repeats the TP25 sequence on c296, using the same option and input names.
                this.c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                IOption option = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c296.GetOptionGroup("VapPress").GetOption(option.Id).Value = true;
                option = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                this.c296.GetOptionGroup("StdTemp").GetOption(option.Id).Value = true;
                if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    this.c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                this.c296.AllInputsToSiUnit();
                this.c296.GetInput("Temp").Value = densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                this.c296.GetInput("Pressure").Value = densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                this.c296.GetInput("Density").Value = measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                this.c296.GetInput("VapPress").Value = (double)this.GetInput("Pe").InputUnit;
                si_standardDensity = (double)this.c296.GetOutput("StdDensity").OutputUnit;

                this.c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                this.c296.GetInput("DensityCon").Value = standardDensity != null ? (double)standardDensity : si_standardDensity;
                this.c296.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                this.c296.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                si_density = (double)this.c296.GetOutput("Density").OutputUnit;
            }

            // Element 0 is the standard density and element 1 the line density. Callers that pass
            // standardDensity and take element 1 get the converted value; under API2004, element 0
            // is then 0.
            return new double[] { si_standardDensity, si_density };
        }
        #endregion // Calculations
    }
}
