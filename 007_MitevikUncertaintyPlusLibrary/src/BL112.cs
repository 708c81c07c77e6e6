/*
 * Computes net oil and water flow rates, mass and standard volume, from a meter's mixture mass
 * flow, mixture density, water cut, pressure and temperature, along with the uncertainty of each.
 * The Init overrides register options, inputs, constants, intermediates and outputs, and every
 * intermediate and output is a lambda over BlockCalculations. BlockCalculations evaluates
 * MainFunction at nominal inputs, then runs CalculateSensitivity for four results and combines the
 * slopes with CommonFunctions.Fun_Comb_Unc. MainFunction gets water density from Comp_wat, backs
 * the oil density out of the water cut, and sends it to whichever helper calculation
 * CalcStdDenFromSubCalcs picks from the Calc option. UpdateInputTable and UpdateOutputTable,
 * registered as callbacks in the constructor, lay the same numbers out as DataTables.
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
    /// Exposes the calculation under reference BL-112 through the UncertaintyCalculation overrides.
    /// The private helper fields below are shared state: every standard-density evaluation
    /// reconfigures one of them and reads its output, so their settings persist between calls.
    /// </summary>
    public class BL112 : UncertaintyCalculation
    {
        /// <summary>
        /// Copied into Title in the constructor.
        /// </summary>
        public const string CalcTitle = "Net Oil Flow Rates";
        public const int CalcRevision = 1;
        /// <summary>
        /// Kept as text and parsed in the constructor with the en-GB culture, so day and month
        /// order are fixed whatever the machine culture is.
        /// </summary>
        public const string CalcLastModified = "28/01/2015";

        /// <summary>
        /// Each BL112 creates one of each helper calculation and reuses it. CalcStdDenFromSubCalcs
        /// drives only the one matching the selected Calc option, and sets that helper's options
        /// again on every call.
        /// </summary>
        private C012 c012 = new C012();
        private C019 c019 = new C019();
        private C022 c022 = new C022();
        private C023 c023 = new C023();
        private C251 c251 = new C251();
        private C295 c295 = new C295();
        private C296 c296 = new C296();
        private C303 c303 = new C303();

        #region Constructor

        /// <summary>
        /// Identity properties are set first, then the table builders are registered, then both
        /// tables are built once.
        /// </summary>
        public BL112()
        {
            UncertaintyRef = "BL-112";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with an explicit culture keeps the result independent of the thread's
            // current culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            
            // The base class keeps these delegates so it can call the table builders again later,
            // not just during construction.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Building the tables here runs the full BlockCalculations pass. The option groups,
            // inputs, constants and outputs those methods look up by name must already be
            // registered when the constructor body runs.
            UpdateInputTable();
            UpdateOutputTable();
        }
        #endregion
        #region InitOption
        /// <summary>
        /// In each radio group, the first option is the only one passed true as the second
        /// argument. Ids matter beyond this method: for ComGroup, StdTemp, StdTemp2, ProductGroup,
        /// VapPress2 and four of the Precision uses, CalcStdDenFromSubCalcs hands the selected
        /// option's Id straight to a helper's group, so any renamed Id must also exist there.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The Ids of this group are tested by name in CalcStdDenFromSubCalcs to pick the
            // helper, and in InitActivations to enable the settings each choice reads.
            var option = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            option.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            option.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            option.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            option.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            option.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            option.AddOption("IP", false, true, "IP Paper 2");
            option.AddOption("TP25", false, true, "GPA TP-25");
            option.AddOption("TP27", false, true, "GPA TP-27");
			
			// Read only by the API2004 branch, where the selected Id is copied into the helper's
			// ComGroup; the User option also enables the Thermal input.
			option = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            option.AddOption("Crude", true, true, "Crude Oil");
            option.AddOption("Fuel", false, true, "Fuel Oils");
            option.AddOption("Jet", false, true, "Jet Fuels");
            option.AddOption("Trans", false, true, "Transition Zone");
            option.AddOption("Gas", false, true, "Gasolines");
            option.AddOption("Lube", false, true, "Lubricating Oil");
            option.AddOption("User", false, true, "User entered");
			
			// Read by the API1980 and IP branches only. Choosing Other enables K0, K1 and K2,
			// which those two branches pass on.
			option = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            option.AddOption("CrudeOil", true, true, "Crude Oil");
            option.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            option.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            option.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            option.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            option.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            option.AddOption("Other", false, true);
			
			// Two-choice standard temperature, used by the API1980 and IP branches.
			option = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            option.AddOption("15", true, true, "15°C");
            option.AddOption("60", false, true, "60°F");
			
			// Three-choice standard temperature, used by the API2004, TP25 and TP27 branches, each
			// of which copies the selected Id into its helper.
			option = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            option.AddOption("15", true, true, "15°C");
            option.AddOption("20", false, true, "20°C");
            option.AddOption("60", false, true, "60°F");
			
			// A single Boolean option. The API1980, Table24, Table54API, Table54IP and IP branches
			// copy it into their helper's include flag, and it also enables Pe.
			option = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
            option.AddOption("VapPress", false, true, "Include");
			
			// Used by TP25 and TP27, whose helpers receive the selected Id in their VapPress
			// group. Include enables Pe.
			option = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            option.AddOption("Include", true, true, "User entered");
            option.AddOption("Calculated", false, true, "Calculated using TP-15");
			
			// Full or Rounding. Table24 maps these onto its Rnd group, TP25 and TP27 map them to
			// FullPrec or FullRound, and the other branches pass the Id unchanged.
			option = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            option.AddOption("Full", true, true);
            option.AddOption("Rounding", false, true);
			
			// Decides where the oil pressure and temperature correction uncertainties come from:
			// API computes them from Fun_UCpl_API and Fun_UCtl_API, and Manual uses the U_Cplmo
			// and U_Ctlmo inputs.
			option = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
            option.AddOption("API", true, true, "API MPMS Ch11.1");
            option.AddOption("Manual", false, true);
			
			// PM makes MainFunction pass WatDensChoice 1 to Comp_wat, which selects PELREVO_C299;
			// WB leaves it at 0, which selects PELREVO_C036.
			option = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            option.AddOption("WB", true, true, "Wagenbreth & Blanke");
            option.AddOption("PM", false, true, "Patterson & Morris");
			
			// Read only by MainFunction as waterChoice. That value only affects the PELREVO_C299
			// path, so WD's PM option enables this group.
			option = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
            option.AddOption("AirFree", true, true, "Air Free Water");
            option.AddOption("AirSat", false, true, "Air Saturated Water");
        }
        #endregion
        #region InitInput
        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable read it directly. It
        /// stays null until InitInputs assigns it.
        /// </summary>
        Mitevik.Pelrevo.Calculation.Input kfactor;
        protected override void InitInputs()
        {
            // The coverage factor goes to Fun_Comb_Unc for all four results and is printed on
            // every row of the output table.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // Placed at add_in[2] and handed to the standard-density helper as its vapour or
            // equilibrium pressure. It is enabled by API2004, by VapPress and by VapPress2's
            // Include option.
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Becomes x[5], pw_std in MainFunction. It scales the water density in Comp_wat and
            // divides the water mass rate to give the water standard volume rate.
            AddInput("Inputs", "wStdDen", "Water standard density", 999.102, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Becomes m_unc[5], the uncertainty paired with x[5] in the sensitivity and budget
            // calculations.
            AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Passed only to the API2004 helper, but on every call whatever ComGroup option is
            // chosen; the User option merely enables editing it.
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            // K0 to K2 go only to the API1980 and IP helpers and are enabled by ProductGroup's
            // Other option.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0, false, new UTScalar(), ScalarUnits.Scalar);
            // Used only when DRUnc is Manual; the two values then fill m_unc[6] and m_unc[7] in
            // place of the computed figures.
            AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);

            #region Prerequisites

            // These five values fill x[0] to x[4] in this order, and their uncertainties fill
            // m_unc[0] to m_unc[4]. Fun_UCpl_API and Fun_UCtl_API read Pm and Tm as pascals and
            // kelvin, because they subtract atmospheric pressure after scaling by 1e-5 and
            // subtract 273.15.
            AddInput("Prerequisites", "Pm", "Meter pressure", 20, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Tm", "Meter temperature", 25, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Pd", "Measured mixture density", 916, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "qm", "Mixture mass flow rate", 100000, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            // MainFunction uses the water cut in 1 - wcm, so the value it reads here has to be a
            // fraction, for example 0.313188, rather than a per-cent figure.
            AddInput("Prerequisites", "WC", "Measured water cut", 31.3188, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.246271308206, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.400655712551, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "U_Pd", "Uncertainty in measured density", 0.492368696541, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_qm", "Uncertainty in mixture volume flow rate", 185.6824358329, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 2.009975124224, true, new UTFactor(), FactorUnits.PerCent);
            #endregion
        }

        /// <summary>
        /// BlockCalculations reads both constants through OutputUnit and places them at add_in[9]
        /// and add_in[10].
        /// </summary>
        protected override void InitConstants()
        {
            #region Constants
            
            AddConstant("C1", () => 443, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddConstant("D1", () => 543, true, new UTTemperature(), TemperatureUnits.Kelvin);
            #endregion
        }
        #endregion
        #region InitIntermediates
        /// <summary>
        /// Each intermediate calls BlockCalculations again and reads row 10, which holds the
        /// nominal MainFunction values pw, xmw, pom, kxmw and kxmo in that order. So the
        /// oil-density entry reads xmw, the oil density backed out of the water cut, and the oil
        /// standard density entry reads pom.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "pwm", "Water density", () => BlockCalculations()[10][0], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "pom", "Oil density", () => BlockCalculations()[10][1], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "postd", "Oil standard density", () => BlockCalculations()[10][2], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "xmw", "Water mass fraction", () => BlockCalculations()[10][3], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "xmo", "Oil mass fraction", () => BlockCalculations()[10][4], true, new UTScalar(), ScalarUnits.Scalar);
        }
        #endregion
        #region InitOutput
        /// <summary>
        /// Registers four result groups, each reading one row from 0 to 3 of BlockCalculations.
        /// Slot 3 is the nominal rate, and slots 0, 1 and 2 are taken as the expanded absolute,
        /// expanded relative and standard absolute uncertainty from Fun_Comb_Unc. Each lambda runs
        /// BlockCalculations in full every time it is evaluated.
        /// </summary>
        protected override void InitOutputs()
        {
            // Oil mass rate: row 0, built from the oil-mass sensitivities with OW 0 and MS 0.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassNetOilFlowRate", "Mass", () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass", () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassNetOilExpRelUnc", "Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Water mass rate: row 1, from the OW 1, MS 0 sensitivities.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassWaterFlowRate", "Mass", () => BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass", () => BlockCalculations()[1][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassWaterExpRelUnc", "Mass", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Water standard volume rate: row 2, which BlockCalculations fills from comb3 and qsw.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdWaterFlowRate", "Standard volume", () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume", () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Oil standard volume rate: row 3, filled from comb2 and qso.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume", () => BlockCalculations()[3][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[3][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume", () => BlockCalculations()[3][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume", () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }
        #endregion
        #region InitActivations
        /// <summary>
        /// Each Activates call ties a dependent group or input to the option that governs it. The
        /// pairings mirror what each branch of CalcStdDenFromSubCalcs reads: for example, API2004
        /// uses ComGroup, StdTemp2 and Pe, while Table24, Table54API and Table54IP use only
        /// VapPress and Precision.
        /// </summary>
        protected override void InitActivations()
        { 
            var calc = GetOptionGroup("Calc").GetOption("API2004");
            calc.Activates(GetOptionGroup("ComGroup"));
            calc.Activates(GetOptionGroup("StdTemp2"));
            calc.Activates(GetInput("Pe"));
            calc = GetOptionGroup("Calc").GetOption("API1980");
            calc.Activates(GetOptionGroup("ProductGroup"));
            calc.Activates(GetOptionGroup("StdTemp"));
            calc.Activates(GetOptionGroup("VapPress"));
            calc.Activates(GetOptionGroup("Precision"));
            calc = GetOptionGroup("Calc").GetOption("Table24");
            calc.Activates(GetOptionGroup("VapPress"));
            calc.Activates(GetOptionGroup("Precision"));
            calc = GetOptionGroup("Calc").GetOption("Table54API");
            calc.Activates(GetOptionGroup("VapPress"));
            calc.Activates(GetOptionGroup("Precision"));
            calc = GetOptionGroup("Calc").GetOption("Table54IP");
            calc.Activates(GetOptionGroup("VapPress"));
            calc.Activates(GetOptionGroup("Precision"));
            calc = GetOptionGroup("Calc").GetOption("IP");
            calc.Activates(GetOptionGroup("ProductGroup"));
            calc.Activates(GetOptionGroup("StdTemp"));
            calc.Activates(GetOptionGroup("VapPress"));
            calc.Activates(GetOptionGroup("Precision"));
            calc = GetOptionGroup("Calc").GetOption("TP25");
            calc.Activates(GetOptionGroup("StdTemp2"));
            calc.Activates(GetOptionGroup("VapPress2"));
            calc.Activates(GetOptionGroup("Precision"));
            calc = GetOptionGroup("Calc").GetOption("TP27");
            calc.Activates(GetOptionGroup("StdTemp2"));
            calc.Activates(GetOptionGroup("VapPress2"));
            calc.Activates(GetOptionGroup("Precision"));
            // WC only matters on the PELREVO_C299 path, which WD's PM option selects.
            var DRU = GetOptionGroup("WD").GetOption("PM");
            DRU.Activates(GetOptionGroup("WC"));
			
			// Pe can be enabled three ways: by API2004 directly, by the VapPress flag, or by
			// VapPress2's Include.
			GetOptionGroup("VapPress").GetOption("VapPress").Activates(GetInput("Pe"));
			GetOptionGroup("VapPress2").GetOption("Include").Activates(GetInput("Pe"));
            // Thermal is editable only for user-entered commodities, though the API2004 branch
            // passes its current value in every case.
            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));

            // The three coefficients reach the API1980 and IP helpers only; other branches ignore
            // them.
            var cg = GetOptionGroup("ProductGroup").GetOption("Other");
            cg.Activates(GetInput("K0"));
            cg.Activates(GetInput("K1"));
            cg.Activates(GetInput("K2"));

            // These are the same two inputs BlockCalculations reads when Manual is selected.
            var DRU1 = GetOptionGroup("DRUnc").GetOption("Manual");
            DRU1.Activates(GetInput("U_Cplmo"));
            DRU1.Activates(GetInput("U_Ctlmo"));
        }
        #endregion
        #region CalculateBlock
        /// <summary>
        /// Runs the whole model once and returns a jagged array. Rows 0 to 3 each hold {expanded
        /// absolute, expanded relative, standard absolute, nominal}, for oil mass, water mass,
        /// water standard volume and oil standard volume. Row 4 is m_unc, row 5 the divisors, rows
        /// 6 to 9 the sensitivities in that same result order, and row 10 the nominal
        /// intermediates. Outputs, intermediates and UpdateInputTable all index this layout by
        /// number.
        /// </summary>
        private double[][] BlockCalculations()
        {
            double x_Cplm_o, x_Ctlm_o;
            // Manual uses the user's figures as given; otherwise both are derived from the current
            // meter pressure and temperature.
            if (GetOptionGroup("DRUnc").GetOption("Manual").BoolValue)
            {
                x_Cplm_o = (double) GetInput("U_Cplmo").InputUnit;
                x_Ctlm_o = (double) GetInput("U_Ctlmo").InputUnit;
            }
            else
            {
                // Both functions return per-cent figures, and dividing by 100 makes them
                // fractional uncertainties of the multipliers x[6] and x[7]. For example, Pm at
                // 2,000,000 Pa gives a gauge value of 18.98675, which is at most 34.47, so
                // x_Cplm_o becomes 0.0005.
                x_Cplm_o = (Fun_UCpl_API((double) GetInput("Pm").InputUnit)/100);
                x_Ctlm_o = (Fun_UCtl_API((double) GetInput("Tm").InputUnit)/100);
            }
            // x holds ten quantities, six measured inputs followed by the four multipliers
            // MainFunction reads as x_Cplm_o, x_Ctlm_o, x_Cplm_w and x_Ctlm_w, all fixed at 1.
            // m_unc and PD_Div must have the same length and order, because CalculateSensitivity
            // and UpdateInputTable pair them with x by index.
            double[] x = {(double) GetInput("Pm").InputUnit, (double) GetInput("Tm").InputUnit, (double) GetInput("Pd").InputUnit, (double) GetInput("qm").InputUnit, (double) GetInput("WC").InputUnit, (double) GetInput("wStdDen").InputUnit,
								1, 1,1,1};
            // MainFunction takes Pe from add_in[2]. CalculateSensitivity passes add_in through
            // unchanged and never perturbs it.
            double[] add_in = {0, 0, (double) GetInput("Pe").InputUnit, (double) GetInput("Thermal").InputUnit, 0, 0, 0, 0, 999.016, (double) GetConstant("C1").OutputUnit, (double) GetConstant("D1").OutputUnit, 0};
            // The last two entries fix the uncertainty of the water multipliers at 0.001. Any
            // entry that is zero yields a sensitivity of 0 for that input.
            double[] m_unc = {(double) GetInput("U_Pm").InputUnit, (double) GetInput("U_Tm").InputUnit, (double) GetInput("U_Pd").InputUnit,
                              (double) GetInput("U_qm").InputUnit, (double) GetInput("U_WC").InputUnit, (double) GetInput("U_wStdDen").InputUnit, x_Cplm_o,
                              x_Ctlm_o, 0.001, 0.001};
            // Each uncertainty is divided by 2 to form the half-step in CalculateSensitivity. The
            // same array goes to Fun_Comb_Unc and fills the divisor column of the budget tables.
            double[] PD_Div = {2, 2,2, 2, 2, 2, 2, 2, 2, 2};

            // Nominal evaluation; its row 2 and the ratio and rate slots feed the intermediates.
            double[,] wm = MainFunction(x, add_in);
            //BLOCK 1 UNCERTAINTY

            double qmw = wm[2,2];
            // With qmw above, these locals take MainFunction slots as follows: qmw = wm[2,2] = pw,
            // Cmv_w = wm[2,0] = xmw, Cmc_w = wm[2,1] = pom, pw = wm[1,2] = kxmw, Cmv_o = wm[0,2] =
            // kxmo, and Cmc_o = wm[0,0] = qmo. Row 10 of the result packs them in that order.
            double Cmv_w = wm[2,0];
            double Cmc_w = wm[2,1];
            double pw = wm[1,2];
            double Cmv_o = wm[0,2];
            double Cmc_o = wm[0,0];

            // CalculateSensitivity perturbs x in place and writes each entry back after use. This
            // pass and the three after it rely on x being at its nominal values when each starts.
            double[] sen0 = CalculateSensitivity(x, m_unc, PD_Div, add_in, 0, 0); //OilUnc
            // Fun_Comb_Unc receives the uncertainties, divisors and slopes, with the oil mass rate
            // as the nominal value for the relative figure and k for expansion.
            double[] comb0 = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, sen0, Cmc_o, (double) kfactor.InputUnit);

            //BLOCK 2 UNCERTAINTY
            double Cmc_w2 = MainFunction(x, add_in)[1, 0];
            double[] sen1 = CalculateSensitivity(x, m_unc, PD_Div, add_in, 1, 0);
            double[] comb1 = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, sen1, Cmc_w2, (double) kfactor.InputUnit);

            //BLOCK 3 and 4 UNCERTAINTY
            double Cmc_wv = MainFunction(x, add_in)[1, 1];
            double[] sen3 = CalculateSensitivity(x, m_unc, PD_Div, add_in, 1, 1);
            double[] comb3 = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, sen3, Cmc_wv, (double) kfactor.InputUnit);

            // The oil standard volume rate comes from slot [0,1], paired with OW 0 and MS 1.
            double Cmc_ov = MainFunction(x, add_in)[0, 1];
            double[] sen2 = CalculateSensitivity(x, m_unc, PD_Div, add_in, 0, 1);
            double[] comb2 = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, sen2, Cmc_ov, (double) kfactor.InputUnit);

            // Rows 2 and 3 hold water then oil standard volume, while sen3 and sen2 land at rows 8
            // and 9 in the same result order.
            return new[] {new[] {comb0[0], comb0[1], comb0[2], Cmc_o}, new[] {comb1[0], comb1[1], comb1[2], Cmc_w2}, new[] {comb3[0], comb3[1], comb3[2],Cmc_wv}, 
                new[] {comb2[0],comb2[1],comb2[2],Cmc_ov},m_unc,PD_Div,sen0,sen1,sen3,sen2,new[] {qmw, Cmv_w, Cmc_w, pw, Cmv_o}};

        }

        /// <summary>
        /// Evaluates the flow model for one input vector and returns a 3×3 array: row 0 {qmo, qso,
        /// kxmo}, row 1 {qmw, qsw, kxmw}, row 2 {xmw, pom, pw}. It reads the WD and WC options on
        /// every call and runs Comp_wat and CalcStdDenFromSubCalcs once each. CalculateSensitivity
        /// calls it twenty times per pass, so BlockCalculations runs it 84 times in total.
        /// </summary>
        private double[,] MainFunction(double[] x, double[] add_in) //OUTPUTS ST VOL FLOW RATE WAT, ST VOL FLOW RATE OIL
        {
            //Inputs
            double Pm = x[0], Tm = x[1], pm = x[2], qm = x[3], wcm = x[4], pw_std = x[5], x_Cplm_o = x[6],
                x_Ctlm_o = x[7], x_Cplm_w = x[8], x_Ctlm_w = x[9], Pe = add_in[2];

            // 0 makes Comp_wat use PELREVO_C036 and 1 makes it use PELREVO_C299.
            int WatDensChoice = 0;
            if (GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                WatDensChoice = 1;
            }
            int WaterChoice = 0;
            if (GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                WaterChoice = 1;
            }
            // Pressure and temperature go in as read from x, since Comp_wat does its own
            // conversion from pascals and kelvin; the water multipliers x[9] and x[8] arrive as
            // Ctlmw and Cplmw.
            double[] Comp_wat_output = Comp_wat(Pm, Tm, pw_std, x_Ctlm_w, x_Cplm_w, //COMP_WAT CALCULATION
                WatDensChoice, WaterChoice);

            // Only the water density at meter conditions is used; the other three returned values
            // are ignored here.
            double pw = Comp_wat_output[0];

            // This removes the water share, at density pw, from the mixture density to leave the
            // oil density. With pm 916, pw 1000 and a water cut of 0.3, the result is (916 −
            // 300)/0.7 = 880. A water cut of 1 makes the denominator zero.
            double xmw = (pm - pw*wcm)/(1 - wcm);
            // Converts the oil density at meter pressure and temperature to standard density, then
            // divides by the two oil multipliers. Both are 1 at nominal, so this only shifts when
            // CalculateSensitivity perturbs x[6] or x[7]. If no Calc option is set, the helper
            // result is 0.
            double pom = CalcStdDenFromSubCalcs(Pm, Tm, Pe, xmw)/(x_Cplm_o*x_Ctlm_o);

            // Water mass fraction, from the oil and water densities. Continuing the example, (916
            // − 880)/(1000 − 880) × 1000/916 = 0.3 × 1.0917 ≈ 0.3275, so 100 kg/s of mixture
            // splits into about 32.75 kg/s water and 67.25 kg/s oil.
            double kxmw = (pm - xmw)/(pw - xmw)*(pw/pm);
            // Taking the complement keeps the two fractions summing to 1, so qmo + qmw equals qm
            // exactly.
            double kxmo = 1 - kxmw;
            double qmo = qm*kxmo;
            double qmw = qm*kxmw;
            // Oil volume uses the derived standard density pom, while water volume uses the input
            // water standard density rather than pw.
            double qso = qmo/pom;
            double qsw = qmw/pw_std;
            return new[,] {{qmo, qso, kxmo}, {qmw, qsw, kxmw}, {xmw, pom, pw}};
        }
        #endregion
        #region CalculateSensitivity
        /// <summary>
        /// Central-difference sensitivity of one MainFunction output to each entry of inp. OW picks
        /// oil (0) or water (1) and MS picks mass rate (0) or standard volume rate (1); any pair
        /// other than (0,0), (0,1) or (1,1) falls through to the water mass rate. For example, Tm
        /// 298.15 with uncertainty 0.4 and divisor 2 gives a half-step of 0.2, so MainFunction runs
        /// at 297.95 and 298.35.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, int MS)
        {
            // sen refers to the caller's array, not a copy. Every perturbation writes into
            // BlockCalculations' x, and the loop puts each entry back before moving to the next
            // index, so only one entry differs from nominal at any time.
            double[] sen = inp;
            double[] MoC = m_unc;

            double[] F = new double[inp.Length];
            double[] Fin = new double[inp.Length];
            double[] yaxy = new double[inp.Length];
            double[] RFZ = new double[inp.Length];
            double[] fxyl = new double[inp.Length];
            double[] unc = new double[inp.Length];



            for (int i = 0; i < inp.Length; i++)
            {
                // The half-step is the uncertainty divided by its divisor.
                F[i] = MoC[i]/PD_Div[i];
                // The upper and lower perturbed values are computed before anything is written,
                // and the upper value is kept for the second evaluation.
                Fin[i] = sen[i] + F[i];
                yaxy[i] = sen[i] - F[i];
                sen[i] = yaxy[i];
                // Lower-side evaluation, with only entry i moved down by F.
                if (OW == 0 && MS == 0)
                {
                    RFZ[i] = MainFunction(sen, add_in)[0, 0]; //GET MASS FLOW RATE OIL
                }
                else if (OW == 0 && MS == 1)
                {
                    RFZ[i] = MainFunction(sen, add_in)[0, 1]; //GET ST VOLUME FLOW RATE OIL
                }
                else if (OW == 1 && MS == 1)
                {
                    RFZ[i] = MainFunction(sen, add_in)[1, 1]; //GET ST VOLUME FLOW RATE WATER
                }
                else
                {
                    RFZ[i] = MainFunction(sen, add_in)[1, 0]; //GET MASS FLOW RATE WATER
                }


                // Upper-side evaluation: entry i jumps from the lower value straight to the upper
                // one.
                sen[i] = Fin[i];
                if (OW == 0 && MS == 0)
                {
                    fxyl[i] = MainFunction(sen, add_in)[0, 0]; //GET MASS FLOW RATE OIL
                }
                else if (OW == 0 && MS == 1)
                {
                    fxyl[i] = MainFunction(sen, add_in)[0, 1]; //GET ST VOLUME FLOW RATE OIL
                }
                else if (OW == 1 && MS == 1)
                {
                    fxyl[i] = MainFunction(sen, add_in)[1, 1]; //GET ST VOLUME FLOW RATE WATER
                }
                else
                {
                    fxyl[i] = MainFunction(sen, add_in)[1, 0]; //GET MASS FLOW RATE WATER
                }
                unc[i] = 0;
                // A zero uncertainty makes F zero, so the slope is left at 0 instead of dividing
                // by 2F = 0.
                if (MoC[i] != 0)
                {
                    // The slope over the full 2F span; with outputs 67.30 and 67.20 over a span of
                    // 0.4, it is 0.25 per unit of the input.
                    unc[i] = ((fxyl[i] - RFZ[i])/(2*F[i]));
                }
                // Subtracting F from the upper value brings the entry back to its original value,
                // up to floating-point rounding, before the next index is processed.
                sen[i] = sen[i] - F[i]; //RETURN ORIGINAL INPUT VALUE 
            }

            // One slope per entry of inp, in the same order as x.
            return unc;
        }
        #endregion



        #region Sub Calc
        /// <summary>
        /// Converts an oil density at the given pressure, temperature and vapour pressure to a
        /// standard density, using the helper matching the selected Calc option. Each branch sets
        /// the helper's options, calls AllInputsToSiUnit, writes the input values and then reads
        /// the output, in that order. It returns 0 when no Calc option is true.
        /// </summary>
        private double CalcStdDenFromSubCalcs(double pressure, double temperature, double vapourPressure, double density)
        {
            double result = 0;
            var option = GetOptionGroup("Calc");
            if (option.GetOption("API2004").BoolValue)
            {
                // FirstOrDefault returns null when no option in the group is true, and reading
                // selection.Id then throws a NullReferenceException; the same holds for every
                // selection lookup below.
                var selection = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                // The selected Id is used as an option Id in the helper's own group, so the two
                // sets of Ids must match.
                c251.GetOptionGroup("ComGroup").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(selection.Id).Value = true;
                // Sets the helper to solve for standard density from the given density.
                c251.GetOptionGroup("Solve").GetOption("StdFromDen").Value = true;
                c251.AllInputsToSiUnit();
                c251.GetInput("Pressure").Value = pressure;
                c251.GetInput("Temp").Value = temperature;
                c251.GetInput("Vapour").Value = vapourPressure;
                c251.GetInput("Density").Value = density;
                // Thermal is sent whatever commodity group is chosen.
                c251.GetInput("Thermal").Value = (double) GetInput("Thermal").InputUnit;
                result = (double) c251.GetOutput("StdDensity").OutputUnit;
            }
            else if (option.GetOption("API1980").BoolValue)
            {
                // The helper is set to pick its density range automatically and to solve for
                // standard density.
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                var selection = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("ProductGroup").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(selection.Id).Value = true;
                // The single VapPress flag is copied as the helper's include setting.
                c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                c023.AllInputsToSiUnit();
                c023.GetInput("Pressure").Value = pressure;
                c023.GetInput("T").Value = temperature;
                c023.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c023.GetInput("Density").Value = density;
                // The user coefficients are always passed, whatever product group is selected.
                c023.GetInput("K0").Value = (double) GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double) GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double) GetInput("K2").InputUnit;
                result = (double) c023.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("Table24").BoolValue)
            {
                // This helper is told its density input is a line density and that it should solve
                // for standard density.
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;
                c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                // Precision is mapped explicitly onto the helper's Rnd group rather than by Id.
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }
                c303.AllInputsToSiUnit();
                // DummyEqPress gets a fixed value, while EqPress receives the vapour pressure
                // passed in.
                c303.GetInput("DummyEqPress").Value = 101325;
                c303.GetInput("Pressure").Value = pressure;
                c303.GetInput("Temp").Value = temperature;
                c303.GetInput("EqPress").Value = vapourPressure;
                c303.GetInput("LineDen").Value = density;
                result = (double) c303.GetOutput("StdDensity").OutputUnit;
            }
            else if (option.GetOption("Table54API").BoolValue)
            {
                // Same sequence as the API1980 branch but without product group, standard
                // temperature or coefficients.
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var selection = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c012.GetOptionGroup("Precision").GetOption(selection.Id).Value = true;
                c012.AllInputsToSiUnit();
                c012.GetInput("Pressure").Value = pressure;
                c012.GetInput("T").Value = temperature;
                c012.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c012.GetInput("Density").Value = density;
                result = (double) c012.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("Table54IP").BoolValue)
            {
                // This helper gets no density-range option; only solve mode, vapour-pressure flag
                // and precision are set.
                c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var selection = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c019.GetOptionGroup("Precision").GetOption(selection.Id).Value = true;
                c019.AllInputsToSiUnit();
                c019.GetInput("Pressure").Value = pressure;
                c019.GetInput("T").Value = temperature;
                c019.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c019.GetInput("Density").Value = density;
                result = (double) c019.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("IP").BoolValue)
            {
                // Sets product group and standard temperature by Id, like the API1980 branch, and
                // also passes K0 to K2.
                c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var selection = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("Precision").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(selection.Id).Value = true;
                c022.AllInputsToSiUnit();
                c022.GetInput("Pressure").Value = pressure;
                c022.GetInput("T").Value = temperature;
                c022.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c022.GetInput("Density").Value = density;
                c022.GetInput("K0").Value = (double) GetInput("K0").InputUnit;
                c022.GetInput("K1").Value = (double) GetInput("K1").InputUnit;
                c022.GetInput("K2").Value = (double) GetInput("K2").InputUnit;
                result = (double) c022.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("TP25").BoolValue)
            {
                // The VapPress2 and StdTemp2 Ids are copied into the helper, and precision is
                // mapped to FullPrec or FullRound.
                c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                var selection = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("VapPress").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("StdTemp").GetOption(selection.Id).Value = true;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                c295.AllInputsToSiUnit();
                c295.GetInput("Pressure").Value = pressure;
                c295.GetInput("Temp").Value = temperature;
                c295.GetInput("VapPress").Value = vapourPressure;
                c295.GetInput("Density").Value = density;
                result = (double) c295.GetOutput("StdDensity").OutputUnit;
            }
            else if (option.GetOption("TP27").BoolValue)
            {
                // Same configuration as TP25, applied to c296.
                c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                var selection = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(selection.Id).Value = true;
                selection = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(selection.Id).Value = true;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                c296.AllInputsToSiUnit();
                c296.GetInput("Pressure").Value = pressure;
                c296.GetInput("Temp").Value = temperature;
                c296.GetInput("VapPress").Value = vapourPressure;
                c296.GetInput("Density").Value = density;
                result = (double) c296.GetOutput("StdDensity").OutputUnit;
            }
            // Stays 0 if none of the eight Calc options is true.
            return result;
        }
        #endregion
        #region Table Update
        /// <summary>
        /// Builds four uncertainty budget tables from one BlockCalculations run, one per result.
        /// Each has ten rows in the order of x, then a blank row and a total row. Column 2 shows
        /// the uncertainty from m_unc, column 4 the divisor, column 5 uncertainty ÷ divisor, column
        /// 6 the sensitivity and column 7 the product of those two; the total row holds the square
        /// root of the sum of squared products.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table0 = CommonFunctions.CreateInputTableAndColumns();
            DataTable table1 = CommonFunctions.CreateInputTableAndColumns();
            DataTable table2 = CommonFunctions.CreateInputTableAndColumns();
            DataTable table3 = CommonFunctions.CreateInputTableAndColumns();

            // A single run supplies all four tables, so their figures come from the same
            // evaluation.
            var blockCals = BlockCalculations();

            double MSUM_M = 0;
            // x_mi is m_unc and Uxi is the divisor array. Ci0 and Ci1 are the oil and water mass
            // sensitivities, Ci holds water standard volume (row 8) and vi holds oil standard
            // volume (row 9).
            double[] x_mi = blockCals[4];
            double[] Uxi = blockCals[5];
            double[] Ci0 = blockCals[6];
            double[] Ci1 = blockCals[7];
            double[] Ci = blockCals[8];
            double[] vi = blockCals[9];

            // unitType labels the input columns and changes from row to row; units labels the
            // contribution column and stays kg/s until block 2.
            var unitType = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            string units = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));

            //BLOCK 0
            DataRow row0 = table0.NewRow();

            row0[0] = "Pm";
            row0[1] = "Coriolis meter pressure";
            row0[2] = x_mi[0] + unitType;
            row0[3] = "Normal";
            row0[4] = Uxi[0];
            // For example, an uncertainty of 0.4 with divisor 2 shows 0.2 here, and with a
            // sensitivity of 0.25 the contribution column shows 0.05.
            row0[5] = (x_mi[0]/Uxi[0]) + unitType;
            row0[6] = Ci0[0];
            row0[7] = ((x_mi[0]/Uxi[0])*Ci0[0]) + units;
            table0.Rows.Add(row0);

            // MSUM_M accumulates squared contributions for the block total; it must use the same
            // product as column 7.
            MSUM_M += Math.Pow((((x_mi[0]/Uxi[0]))*Ci0[0]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Celcius));
            row0 = table0.NewRow();

            row0[0] = "Tm";
            row0[1] = "Coriolis meter temperature";
            row0[2] = x_mi[1] + unitType;
            row0[3] = "Normal";
            row0[4] = Uxi[1];
            row0[5] = (x_mi[1]/Uxi[1]) + unitType;
            row0[6] = Ci0[1];
            row0[7] = ((x_mi[1]/Uxi[1])*Ci0[1]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[1]/Uxi[1]))*Ci0[1]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            row0 = table0.NewRow();

            row0[0] = "P,mix,m";
            row0[1] = "Coriolis meter mixture density";
            row0[2] = x_mi[2] + unitType;
            row0[3] = "Normal";
            row0[4] = Uxi[2];
            row0[5] = (x_mi[2]/Uxi[2]) + unitType;
            row0[6] = Ci0[2];
            row0[7] = ((x_mi[2]/Uxi[2])*Ci0[2]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[2]/Uxi[2]))*Ci0[2]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            row0 = table0.NewRow();

            row0[0] = "Qm,mix,m";
            row0[1] = "Coriolis meter mass flowrate";
            row0[2] = x_mi[3] + unitType;
            row0[3] = "Normal";
            row0[4] = Uxi[3];
            row0[5] = (x_mi[3]/Uxi[3]) + unitType;
            row0[6] = Ci0[3];
            row0[7] = ((x_mi[3]/Uxi[3])*Ci0[3]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[3]/Uxi[3]))*Ci0[3]), 2);

            row0 = table0.NewRow();

            row0[0] = "WCmeas";
            row0[1] = "Measured water cut";
            // The water cut and the four multiplier rows are written without a unit suffix.
            row0[2] = x_mi[4];
            row0[3] = "Normal";
            row0[4] = Uxi[4];
            row0[5] = (x_mi[4]/Uxi[4]);
            row0[6] = Ci0[4];
            row0[7] = ((x_mi[4]/Uxi[4])*Ci0[4]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[4]/Uxi[4]))*Ci0[4]), 2);


            unitType = string.Format(" {0}", EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));
            row0 = table0.NewRow();

            row0[0] = "Pw,std";
            row0[1] = "Water standard density";
            row0[2] = x_mi[5] + unitType;
            row0[3] = "Normal";
            row0[4] = Uxi[5];
            row0[5] = (x_mi[5]/Uxi[5]) + unitType;
            row0[6] = Ci0[5];
            row0[7] = ((x_mi[5]/Uxi[5])*Ci0[5]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[5]/Uxi[5]))*Ci0[5]), 2);

            row0 = table0.NewRow();

            row0[0] = "Cplm,o";
            row0[1] = "Cplm,o model uncertainty";
            row0[2] = x_mi[6];
            row0[3] = "Normal";
            row0[4] = Uxi[6];
            row0[5] = (x_mi[6]/Uxi[6]);
            row0[6] = Ci0[6];
            row0[7] = ((x_mi[6]/Uxi[6])*Ci0[6]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[6]/Uxi[6]))*Ci0[6]), 2);

            row0 = table0.NewRow();

            row0[0] = "Ctlm,o";
            row0[1] = "Ctlm,o model uncertainty";
            row0[2] = x_mi[7];
            row0[3] = "Normal";
            row0[4] = Uxi[7];
            row0[5] = (x_mi[7]/Uxi[7]);
            row0[6] = Ci0[7];
            row0[7] = ((x_mi[7]/Uxi[7])*Ci0[7]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[7]/Uxi[7]))*Ci0[7]), 2);

            row0 = table0.NewRow();

            row0[0] = "Cplm,w";
            row0[1] = "Cplm,w model uncertainty";
            row0[2] = x_mi[8];
            row0[3] = "Normal";
            row0[4] = Uxi[8];
            row0[5] = (x_mi[8]/Uxi[8]);
            row0[6] = Ci0[8];
            row0[7] = ((x_mi[8]/Uxi[8])*Ci0[8]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[8]/Uxi[8]))*Ci0[8]), 2);

            row0 = table0.NewRow();

            row0[0] = "Ctlm,w";
            row0[1] = "Ctlm,w model uncertainty";
            row0[2] = x_mi[9];
            row0[3] = "Normal";
            row0[4] = Uxi[9];
            row0[5] = (x_mi[9]/Uxi[9]);
            row0[6] = Ci0[9];
            row0[7] = ((x_mi[9]/Uxi[9])*Ci0[9]) + units;
            table0.Rows.Add(row0);

            MSUM_M += Math.Pow((((x_mi[9]/Uxi[9]))*Ci0[9]), 2);

            // An empty row separates the ten inputs from the total row.
            row0 = table0.NewRow();
            table0.Rows.Add(row0);

            row0 = table0.NewRow();
            row0[6] = "√Σ(ci·ui)²";
            // The block total is the root-sum-square of the ten contributions.
            row0[7] = Math.Sqrt(MSUM_M);
            table0.Rows.Add(row0);
            
            // Reset so block 1 starts its sum from zero.
            MSUM_M = 0;

            //BLOCK 1
            unitType = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            // Block 1 repeats the layout with the water mass sensitivities Ci1.
            DataRow row1 = table1.NewRow();

            row1[0] = "Pm";
            row1[1] = "Coriolis meter pressure";
            row1[2] = x_mi[0] + unitType;
            row1[3] = "Normal";
            row1[4] = Uxi[0];
            row1[5] = (x_mi[0]/Uxi[0]) + unitType;
            row1[6] = Ci1[0];
            row1[7] = ((x_mi[0]/Uxi[0])*Ci1[0]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[0]/Uxi[0]))*Ci1[0]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Celcius));
            row1 = table1.NewRow();

            row1[0] = "Tm";
            row1[1] = "Coriolis meter temperature";
            row1[2] = x_mi[1] + unitType;
            row1[3] = "Normal";
            row1[4] = Uxi[1];
            row1[5] = (x_mi[1]/Uxi[1]) + unitType;
            row1[6] = Ci1[1];
            row1[7] = ((x_mi[1]/Uxi[1])*Ci1[1]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[1]/Uxi[1]))*Ci1[1]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            row1 = table1.NewRow();

            row1[0] = "P,mix,m";
            row1[1] = "Coriolis meter mixture density";
            row1[2] = x_mi[2] + unitType;
            row1[3] = "Normal";
            row1[4] = Uxi[2];
            row1[5] = (x_mi[2]/Uxi[2]) + unitType;
            row1[6] = Ci1[2];
            row1[7] = ((x_mi[2]/Uxi[2])*Ci1[2]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[2]/Uxi[2]))*Ci1[2]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            row1 = table1.NewRow();

            row1[0] = "Qm,mix,m";
            row1[1] = "Coriolis meter mass flowrate";
            row1[2] = x_mi[3] + unitType;
            row1[3] = "Normal";
            row1[4] = Uxi[3];
            row1[5] = (x_mi[3]/Uxi[3]) + unitType;
            row1[6] = Ci1[3];
            row1[7] = ((x_mi[3]/Uxi[3])*Ci1[3]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[3]/Uxi[3]))*Ci1[3]), 2);

            row1 = table1.NewRow();

            row1[0] = "WCmeas";
            row1[1] = "Measured water cut";
            row1[2] = x_mi[4];
            row1[3] = "Normal";
            row1[4] = Uxi[4];
            row1[5] = (x_mi[4]/Uxi[4]);
            row1[6] = Ci1[4];
            row1[7] = ((x_mi[4]/Uxi[4])*Ci1[4]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[4]/Uxi[4]))*Ci1[4]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));
            row1 = table1.NewRow();

            row1[0] = "Pw,std";
            row1[1] = "Water standard density";
            row1[2] = x_mi[5] + unitType;
            row1[3] = "Normal";
            row1[4] = Uxi[5];
            row1[5] = (x_mi[5]/Uxi[5]) + unitType;
            row1[6] = Ci1[5];
            row1[7] = ((x_mi[5]/Uxi[5])*Ci1[5]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[5]/Uxi[5]))*Ci1[5]), 2);

            row1 = table1.NewRow();

            row1[0] = "Cplm,o";
            row1[1] = "Cplm,o model uncertainty";
            row1[2] = x_mi[6];
            row1[3] = "Normal";
            row1[4] = Uxi[6];
            row1[5] = (x_mi[6]/Uxi[6]);
            row1[6] = Ci1[6];
            row1[7] = ((x_mi[6]/Uxi[6])*Ci1[6]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[6]/Uxi[6]))*Ci1[6]), 2);

            row1 = table1.NewRow();

            row1[0] = "Ctlm,o";
            row1[1] = "Ctlm,o model uncertainty";
            row1[2] = x_mi[7];
            row1[3] = "Normal";
            row1[4] = Uxi[7];
            row1[5] = (x_mi[7]/Uxi[7]);
            row1[6] = Ci1[7];
            row1[7] = ((x_mi[7]/Uxi[7])*Ci1[7]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[7]/Uxi[7]))*Ci1[7]), 2);

            row1 = table1.NewRow();

            row1[0] = "Cplm,w";
            row1[1] = "Cplm,w model uncertainty";
            row1[2] = x_mi[8];
            row1[3] = "Normal";
            row1[4] = Uxi[8];
            row1[5] = (x_mi[8]/Uxi[8]);
            row1[6] = Ci1[8];
            row1[7] = ((x_mi[8]/Uxi[8])*Ci1[8]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[8]/Uxi[8]))*Ci1[8]), 2);

            row1 = table1.NewRow();

            row1[0] = "Ctlm,w";
            row1[1] = "Ctlm,w model uncertainty";
            row1[2] = x_mi[9];
            row1[3] = "Normal";
            row1[4] = Uxi[9];
            row1[5] = (x_mi[9]/Uxi[9]);
            row1[6] = Ci1[9];
            row1[7] = ((x_mi[9]/Uxi[9])*Ci1[9]) + units;
            table1.Rows.Add(row1);

            MSUM_M += Math.Pow((((x_mi[9]/Uxi[9]))*Ci1[9]), 2);

            row1 = table1.NewRow();
            table1.Rows.Add(row1);

            row1 = table1.NewRow();
            row1[6] = "√Σ(ci·ui)²";
            row1[7] = Math.Sqrt(MSUM_M);
            table1.Rows.Add(row1);
            
            // Reset before the standard-volume blocks.
            MSUM_M = 0;

            //BLOCK 2
            unitType = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            // From here on, contributions are labelled in m³/s; block 3 keeps this label.
            units = string.Format(" {0}", EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers));
            DataRow row2 = table2.NewRow();

            row2[0] = "Pm";
            row2[1] = "Coriolis meter pressure";
            row2[2] = x_mi[0] + unitType;
            row2[3] = "Normal";
            row2[4] = Uxi[0];
            row2[5] = (x_mi[0]/Uxi[0]) + unitType;
            // Block 2 uses vi, the oil standard volume sensitivities, matching its table's name.
            row2[6] = vi[0];
            row2[7] = ((x_mi[0]/Uxi[0])*vi[0]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[0]/Uxi[0]))*vi[0]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Celcius));
            row2 = table2.NewRow();

            row2[0] = "Tm";
            row2[1] = "Coriolis meter temperature";
            row2[2] = x_mi[1] + unitType;
            row2[3] = "Normal";
            row2[4] = Uxi[1];
            row2[5] = (x_mi[1]/Uxi[1]) + unitType;
            row2[6] = vi[1];
            row2[7] = ((x_mi[1]/Uxi[1])*vi[1]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[1]/Uxi[1]))*vi[1]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            row2 = table2.NewRow();

            row2[0] = "P,mix,m";
            row2[1] = "Coriolis meter mixture density";
            row2[2] = x_mi[2] + unitType;
            row2[3] = "Normal";
            row2[4] = Uxi[2];
            row2[5] = (x_mi[2]/Uxi[2]) + unitType;
            row2[6] = vi[2];
            row2[7] = ((x_mi[2]/Uxi[2])*vi[2]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[2]/Uxi[2]))*vi[2]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            row2 = table2.NewRow();

            row2[0] = "Qm,mix,m";
            row2[1] = "Coriolis meter mass flowrate";
            row2[2] = x_mi[3] + unitType;
            row2[3] = "Normal";
            row2[4] = Uxi[3];
            row2[5] = (x_mi[3]/Uxi[3]) + unitType;
            row2[6] = vi[3];
            row2[7] = ((x_mi[3]/Uxi[3])*vi[3]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[3]/Uxi[3]))*vi[3]), 2);

            row2 = table2.NewRow();

            row2[0] = "WCmeas";
            row2[1] = "Measured water cut";
            row2[2] = x_mi[4];
            row2[3] = "Normal";
            row2[4] = Uxi[4];
            row2[5] = (x_mi[4]/Uxi[4]);
            row2[6] = vi[4];
            row2[7] = ((x_mi[4]/Uxi[4])*vi[4]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[4]/Uxi[4]))*vi[4]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));
            row2 = table2.NewRow();

            row2[0] = "Pw,std";
            row2[1] = "Water standard density";
            row2[2] = x_mi[5] + unitType;
            row2[3] = "Normal";
            row2[4] = Uxi[5];
            row2[5] = (x_mi[5]/Uxi[5]) + unitType;
            row2[6] = vi[5];
            row2[7] = ((x_mi[5]/Uxi[5])*vi[5]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[5]/Uxi[5]))*vi[5]), 2);

            row2 = table2.NewRow();

            row2[0] = "Cplm,o";
            row2[1] = "Cplm,o model uncertainty";
            row2[2] = x_mi[6];
            row2[3] = "Normal";
            row2[4] = Uxi[6];
            row2[5] = (x_mi[6]/Uxi[6]);
            row2[6] = vi[6];
            row2[7] = ((x_mi[6]/Uxi[6])*vi[6]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[6]/Uxi[6]))*vi[6]), 2);

            row2 = table2.NewRow();

            row2[0] = "Ctlm,o";
            row2[1] = "Ctlm,o model uncertainty";
            row2[2] = x_mi[7];
            row2[3] = "Normal";
            row2[4] = Uxi[7];
            row2[5] = (x_mi[7]/Uxi[7]);
            row2[6] = vi[7];
            row2[7] = ((x_mi[7]/Uxi[7])*vi[7]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[7]/Uxi[7]))*vi[7]), 2);

            row2 = table2.NewRow();

            row2[0] = "Cplm,w";
            row2[1] = "Cplm,w model uncertainty";
            row2[2] = x_mi[8];
            row2[3] = "Normal";
            row2[4] = Uxi[8];
            row2[5] = (x_mi[8]/Uxi[8]);
            row2[6] = vi[8];
            row2[7] = ((x_mi[8]/Uxi[8])*vi[8]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[8]/Uxi[8]))*vi[8]), 2);

            row2 = table2.NewRow();

            row2[0] = "Ctlm,w";
            row2[1] = "Ctlm,w model uncertainty";
            row2[2] = x_mi[9];
            row2[3] = "Normal";
            row2[4] = Uxi[9];
            row2[5] = (x_mi[9]/Uxi[9]);
            row2[6] = vi[9];
            row2[7] = ((x_mi[9]/Uxi[9])*vi[9]) + units;
            table2.Rows.Add(row2);

            MSUM_M += Math.Pow((((x_mi[9]/Uxi[9]))*vi[9]), 2);

            row2 = table2.NewRow();
            table2.Rows.Add(row2);

            row2 = table2.NewRow();
            row2[6] = "√Σ(ci·ui)²";
            row2[7] = Math.Sqrt(MSUM_M);
            table2.Rows.Add(row2);

            MSUM_M = 0;

            //BLOCK 3
            unitType = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            DataRow row3 = table3.NewRow();

            row3[0] = "Pm";
            row3[1] = "Coriolis meter pressure";
            row3[2] = x_mi[0] + unitType;
            row3[3] = "Normal";
            row3[4] = Uxi[0];
            row3[5] = (x_mi[0]/Uxi[0]) + unitType;
            // Block 3 uses Ci, the water standard volume sensitivities.
            row3[6] = Ci[0];
            row3[7] = ((x_mi[0]/Uxi[0])*Ci[0]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[0]/Uxi[0]))*Ci[0]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Celcius));
            row3 = table3.NewRow();

            row3[0] = "Tm";
            row3[1] = "Coriolis meter temperature";
            row3[2] = x_mi[1] + unitType;
            row3[3] = "Normal";
            row3[4] = Uxi[1];
            row3[5] = (x_mi[1]/Uxi[1]) + unitType;
            row3[6] = Ci[1];
            row3[7] = ((x_mi[1]/Uxi[1])*Ci[1]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[1]/Uxi[1]))*Ci[1]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            row3 = table3.NewRow();

            row3[0] = "P,mix,m";
            row3[1] = "Coriolis meter mixture density";
            row3[2] = x_mi[2] + unitType;
            row3[3] = "Normal";
            row3[4] = Uxi[2];
            row3[5] = (x_mi[2]/Uxi[2]) + unitType;
            row3[6] = Ci[2];
            row3[7] = ((x_mi[2]/Uxi[2])*Ci[2]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[2]/Uxi[2]))*Ci[2]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            row3 = table3.NewRow();

            row3[0] = "Qm,mix,m";
            row3[1] = "Coriolis meter mass flowrate";
            row3[2] = x_mi[3] + unitType;
            row3[3] = "Normal";
            row3[4] = Uxi[3];
            row3[5] = (x_mi[3]/Uxi[3]) + unitType;
            row3[6] = Ci[3];
            row3[7] = ((x_mi[3]/Uxi[3])*Ci[3]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[3]/Uxi[3]))*Ci[3]), 2);

            row3 = table3.NewRow();

            row3[0] = "WCmeas";
            row3[1] = "Measured water cut";
            row3[2] = x_mi[4];
            row3[3] = "Normal";
            row3[4] = Uxi[4];
            row3[5] = (x_mi[4]/Uxi[4]);
            row3[6] = Ci[4];
            row3[7] = ((x_mi[4]/Uxi[4])*Ci[4]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[4]/Uxi[4]))*Ci[4]), 2);

            unitType = string.Format(" {0}", EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));
            row3 = table3.NewRow();

            row3[0] = "Pw,std";
            row3[1] = "Water standard density";
            row3[2] = x_mi[5] + unitType;
            row3[3] = "Normal";
            row3[4] = Uxi[5];
            row3[5] = (x_mi[5]/Uxi[5]) + unitType;
            row3[6] = Ci[5];
            row3[7] = ((x_mi[5]/Uxi[5])*Ci[5]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[5]/Uxi[5]))*Ci[5]), 2);

            row3 = table3.NewRow();

            row3[0] = "Cplm,o";
            row3[1] = "Cplm,o model uncertainty";
            row3[2] = x_mi[6];
            row3[3] = "Normal";
            row3[4] = Uxi[6];
            row3[5] = (x_mi[6]/Uxi[6]);
            row3[6] = Ci[6];
            row3[7] = ((x_mi[6]/Uxi[6])*Ci[6]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[6]/Uxi[6]))*Ci[6]), 2);

            row3 = table3.NewRow();

            row3[0] = "Ctlm,o";
            row3[1] = "Ctlm,o model uncertainty";
            row3[2] = x_mi[7];
            row3[3] = "Normal";
            row3[4] = Uxi[7];
            row3[5] = (x_mi[7]/Uxi[7]);
            row3[6] = Ci[7];
            row3[7] = ((x_mi[7]/Uxi[7])*Ci[7]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[7]/Uxi[7]))*Ci[7]), 2);

            row3 = table3.NewRow();

            row3[0] = "Cplm,w";
            row3[1] = "Cplm,w model uncertainty";
            row3[2] = x_mi[8];
            row3[3] = "Normal";
            row3[4] = Uxi[8];
            row3[5] = (x_mi[8]/Uxi[8]);
            row3[6] = Ci[8];
            row3[7] = ((x_mi[8]/Uxi[8])*Ci[8]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[8]/Uxi[8]))*Ci[8]), 2);

            row3 = table3.NewRow();

            row3[0] = "Ctlm,w";
            row3[1] = "Ctlm,w model uncertainty";
            row3[2] = x_mi[9];
            row3[3] = "Normal";
            row3[4] = Uxi[9];
            row3[5] = (x_mi[9]/Uxi[9]);
            row3[6] = Ci[9];
            row3[7] = ((x_mi[9]/Uxi[9])*Ci[9]) + units;
            table3.Rows.Add(row3);

            MSUM_M += Math.Pow((((x_mi[9]/Uxi[9]))*Ci[9]), 2);

            row3 = table3.NewRow();
            table3.Rows.Add(row3);

            row3 = table3.NewRow();
            row3[6] = "√Σ(ci·ui)²";
            row3[7] = Math.Sqrt(MSUM_M);
            table3.Rows.Add(row3);
            
            // Replaces the whole list each time; the order and names here pair each table with its
            // result.
            InputTables = new List<UncertaintyTable>
                {
                new UncertaintyTable{Name = "Mass Flow Rate (Net Oil)", Table = table0},
                new UncertaintyTable{Name = "Mass Flow Rate (Water)", Table = table1},
                new UncertaintyTable{Name = "Standard volume flow rate (Net Oil)", Table = table2},
                new UncertaintyTable{Name = "Standard volume flow rate (Water)", Table = table3},
            };
        }

        /// <summary>
        /// Builds one summary row per result: symbol, description, value, standard uncertainty,
        /// distribution label, coverage factor, expanded uncertainty, and relative expanded
        /// uncertainty with a per-cent sign. Values are read back through the registered outputs,
        /// which rerun BlockCalculations for each one.
        /// </summary>
        private void UpdateOutputTable()
        {
            var table = CommonFunctions.CreateOutputTableAndColumns();
            // The mass rows are expressed in whatever unit the qm input currently uses, so they
            // follow the user's choice for the mixture flow.
            var unit = GetInput("qm");
            
            string unitType = EnumHelper.GetDescription(unit.Units);
            var row = table.NewRow();
            row[0] = "qmo";
            row[1] = "Mass flow rate (Net Oil)";
            row[2] = string.Format("{0} {1}", GetOutput("MassNetOilFlowRate").OutputUnit[unit.Units], unitType);
            row[3] = string.Format("{0} {1}", GetOutput("MassNetOilStdAbsUnc").OutputUnit[unit.Units], unitType);
            row[4] = "Normal";
            row[5] = (double) kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("MassNetOilExpAbsUnc").OutputUnit[unit.Units], unitType);
            // Relative figures are read in per cent so the appended % sign matches.
            row[7] = (GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString()) + " %";
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "qmw";
            row[1] = "Mass flow rate (Water)";
            row[2] = string.Format("{0} {1}", GetOutput("MassWaterFlowRate").OutputUnit[unit.Units], unitType);
            row[3] = string.Format("{0} {1}", GetOutput("MassWaterStdAbsUnc").OutputUnit[unit.Units], unitType);
            row[4] = "Normal";
            row[5] =(double) kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("MassWaterExpAbsUnc").OutputUnit[unit.Units], unitType);
            row[7] = (GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString()) + " %";
            table.Rows.Add(row);

            // The volume rows always use m³/h, independent of any input's unit.
            unitType = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            row = table.NewRow();
            row[0] = "qso";
            row[1] = "Standard volume flow rate (Net Oil)";
            row[2] = string.Format("{0} {1}", GetOutput("StdNetOilFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitType);
            row[3] = string.Format("{0} {1}", GetOutput("StdNetOilStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitType);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("StdNetOilExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitType);
            row[7] = (GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString()) + " %";
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "qsw";
            row[1] = "Standard volume flow rate (Water)";
            row[2] = string.Format("{0} {1}", GetOutput("StdWaterFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitType);
            row[3] = string.Format("{0} {1}", GetOutput("StdWaterStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitType);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("StdWaterExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitType);
            row[7] = (GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString()) + " %";
            table.Rows.Add(row);

            // Replaces the previous output table with the new one.
            OutputTable = table;
        }

        #endregion
        #region Static Functions

        /// <summary>
        /// Oil temperature-correction uncertainty in per cent, piecewise in °F. It is 0.05 up to
        /// 100, rises linearly to 0.35 at 250 and stays 0.35 above. For example, 298.15 K is 77 °F
        /// and gives 0.05, while 373.15 K is 212 °F and gives 0.002 × 112 + 0.05 = 0.274.
        /// </summary>
        public static double Fun_UCtl_API(double T)
        {
            // Converts kelvin to degrees Fahrenheit before the thresholds are applied.
            T = 1.8*(T - 273.15) + 32;
            if (T <= 100)
            {
                return 0.05;
            }
            if ((T > 100) && (T <= 250))
            {
                // At 250 this gives 0.002 × 150 + 0.05 = 0.35, so it meets the constant branch
                // without a jump.
                return 0.002*(T - 100) + 0.05;
            }
            else
            {
                return 0.35;
            }
        }

        /// <summary>
        /// Oil pressure-correction uncertainty in per cent, piecewise in gauge bar. It is 0.05 up
        /// to 34.47, rises linearly to 0.21 at 103.42 and stays 0.21 above. For example, 6,000,000
        /// Pa is 58.98675 bar gauge and gives about 0.1069.
        /// </summary>
        public static double Fun_UCpl_API(double P)
        {
            // Converts pascals to bar and subtracts 1.01325 to get a gauge value.
            P = P*Math.Pow(10, -5) - 1.01325;
            if (P <= 34.47)
            {
                return 0.05;
            }
            if ((P > 34.47) && (P <= 103.42))
            {
                // The slope is 0.16/68.95, so the value reaches exactly 0.21 at 103.42 and joins
                // the constant branch.
                return 0.0023205221174764316*(P - 34.47) + 0.05;
            }
            else
            {
                return 0.21;
            }
        }


        /// <summary>
        /// Returns a temperature in kelvin chosen from two integer codes. StdTemp 0, or Calc 2 or
        /// 3, gives 288.15; otherwise StdTemp 1 with Calc 0 or 6 gives 293.15; anything else gives
        /// 288.7055…, which is 60 °F. For example, StdTemp 1 with Calc 2 returns 288.15 because the
        /// Calc test comes first.
        /// </summary>
        public static double Calc_Tb(int StdTemp, int Calc)
        {
            if ((StdTemp == 0) || (Calc == 2) || (Calc == 3))
            {
                return 288.15;
            }
            if (StdTemp == 1)
            {
                if ((Calc == 0) || (Calc == 6))
                {
                    return 293.15;
                }
            }
            return 288.7055555555555;
        }

        /// <summary>
        /// A fifth-order polynomial in Celsius temperature; the argument is in kelvin and converted
        /// first. At 273.15 K every term but the constant vanishes, giving 999.8395639. Comp_wat
        /// only uses its ratio at two temperatures.
        /// </summary>
        public static double PELREVO_C036(double T)
        {
            double Tc = T - 273.15;
            double x = 999.8395639 + 6.798299989*Math.Pow(10, -2)*Tc - 9.106025564*Math.Pow(10, -3)*Math.Pow(Tc, 2) +
                1.005272999*Math.Pow(10, -4)*Math.Pow(Tc, 3) - 1.126713526*Math.Pow(10, -6)*Math.Pow(Tc, 4) +
                6.591795606*Math.Pow(10, -9)*Math.Pow(Tc, 5);
            return x;
        }

        /// <summary>
        /// A fifth-order polynomial in the offset t − 3.9818, scaled by 999.97358; at t = 3.9818 it
        /// returns exactly 999.97358 for waterChoice 0. Any non-zero waterChoice subtracts a
        /// further term, linear in t − 273.15 and scaled by 1e-3.
        /// </summary>
        public static double PELREVO_C299(double t, int waterChoice)
        {
            double Ti = 999.97358;
            double Tii = 3.9818;
            double Tiii = t - Tii;
            double Tiv = 7.0134*Math.Pow(10, -8);
            double Tv = 7.926504*Math.Pow(10, -6);
            double Tvi = -7.575677*Math.Pow(10, -8);
            double Tvii = 7.314894*Math.Pow(10, -10);
            double Tviii = -3.596458*Math.Pow(10, -12);
            double Tix;
            if (waterChoice == 0)
            {
                Tix = Ti*(1 - (Tiv*Tiii + Tv*Math.Pow(Tiii, 2) + Tvi*Math.Pow(Tiii, 3) + Tvii*Math.Pow(Tiii, 4) + Tviii*Math.Pow(Tiii, 5)));
            }
            else
            {
                Tix = Ti*(1 - (Tiv*Tiii + Tv*Math.Pow(Tiii, 2) + Tvi*Math.Pow(Tiii, 3) + Tvii*Math.Pow(Tiii, 4) + Tviii*Math.Pow(Tiii, 5))) -
                    (4.612 - 0.106*(t - 273.15))*Math.Pow(10, -3);
            }
            return Tix;
        }

        /// <summary>
        /// Water density at meter conditions: pw = pw_std × Ctl × Cpl, each correction multiplied
        /// by its uncertainty multiplier. It returns {pw, Ctl, Sx, Cpl}; MainFunction uses only the
        /// first. At 2,000,000 Pa and 298.15 K, P becomes 18.98675 and T 25, Sx ≈ 1/22117.9 ≈
        /// 4.52e-5, and Cpl ≈ 1.000859 with Cplmw 1.
        /// </summary>
        public static double[] Comp_wat(double P, double T, double pw_std, double Ctlmw, double Cplmw, int WD, int waterChoice)
        {
            // Pressure in pascals becomes gauge bar and temperature in kelvin becomes °C; every
            // later formula uses these converted values.
            P = P*Math.Pow(10, -5) - 1.01325;
            T = T - 273.15;
            // Sx is the reciprocal of a cubic in °C and grows Cpl as gauge pressure rises; Cpl
            // becomes infinite where Sx × P reaches 1.
            double Sx = 1/(19690 + 141.8*T - 1.934*Math.Pow(T, 2) + 0.005866*Math.Pow(T, 3));
            double Cpl = Cplmw*(1/(1 - Sx*P));
            double Ctl;

            if (WD == 0)
            {
                // The ratio is taken against 288.15 K, so at 15 °C Ctl equals Ctlmw exactly. T is
                // converted back to kelvin because PELREVO_C036 expects kelvin.
                Ctl = Ctlmw*(PELREVO_C036(T + 273.15)/PELREVO_C036(288.15));
            }
            else
            {
                // This branch passes the temperature in °C and 15 to PELREVO_C299, so the ratio is
                // taken in °C.
                Ctl = Ctlmw*(PELREVO_C299(T, waterChoice)/PELREVO_C299(15, waterChoice));
            }

            // pw_std is scaled by both corrections; with both multipliers at 1, this is the
            // density MainFunction uses to split water from oil.
            double pw = pw_std*Ctl*Cpl;
            return new[] {pw, Ctl, Sx, Cpl};
        }
        #endregion
    }
}
