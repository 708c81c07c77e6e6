using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The Init* overrides below register the option groups, inputs, constants, intermediates,
    /// outputs and activations with the UncertaintyCalculation base. The constructor hands the two
    /// private table builders to the base as delegates, so the base can rebuild the tables after a
    /// recalculation without knowing their layout.
    /// </summary>
    public class B404 : UncertaintyCalculation
    {
        /// <summary>
        /// Column indexes of the input table (CommonFunctions.CreateInputTableAndColumns).
        /// </summary>
        private enum InputTableColumns { Symbol, Quantity, Value, Distribution, Divisor, Uncertainty, PartialDerivative, Contribution }

        /// <summary>
        /// Column indexes of the output table (CommonFunctions.CreateOutputTableAndColumns).
        /// </summary>
        private enum OutputTableColumns { Symbol, Quantity, Output, StndAbsUncertainty, Distribution, Divisor, ExpAbsUncertainty, ExpRelUncertainty }

        /// <summary>
        /// These public constants are copied into Title, Revision and LastModified by the
        /// constructor, so this is the one place to change them.
        /// </summary>
        public const string CalcTitle = "Net Oil Flow Rates";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first, then
        /// month, then year.
        /// </summary>
        public const string CalcLastModified = "05/02/2015";

        /// <summary>
        /// Last block built by BlockCalculations, in the same layout as its return value. Rows 0 to
        /// 3 hold one flow result each as {expanded absolute, expanded relative, standard absolute,
        /// value}, using the index meanings the output registrations give them. Row 4 is the input
        /// uncertainties, rows 5 to 8 are the four sensitivity vectors and row 9 is the nominal
        /// MainFunction result. It stays null until BlockCalculations first runs.
        /// </summary>
        double[][] dataForInputTable;
        /// <summary>
        /// Kept as a field so BlockCalculations can pass k to Fun_Comb_Unc and UpdateOutputTable
        /// can show it in the Divisor column. It is assigned in InitInputs, which must have run
        /// before either of them reads it.
        /// </summary>
        Input kfactor;

        #region [Declaração de Implementações das Funções]
        /// <summary>
        /// One density-referral sub-calculation per Calc option: c251 for API2004, c023 for
        /// API1980, c303 for Table24, c012 for Table54API, c019 for Table54IP, c022 for IP, c295
        /// for TP25 and c296 for TP27. They are long-lived fields, so GetSubCalcOutputs rewrites
        /// each option and input it relies on before every read, and any setting it does not write
        /// keeps its value from the previous call.
        /// </summary>
        C012 c012 = new C012();
        C019 c019 = new C019();
        C022 c022 = new C022();
        C023 c023 = new C023();
        C251 c251 = new C251();
        C295 c295 = new C295();
        C296 c296 = new C296();
        C303 c303 = new C303();
        #endregion

        /// <summary>
        /// The two builders run once here, in the same order the base is expected to use them:
        /// input budgets first, then the output summary.
        /// </summary>
        public B404()
        {
            // GetType().Name gives the runtime type name, which for a B404 instance is "B404".
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // The en-GB culture is created with user overrides disabled, so the day-first reading
            // does not depend on the culture or settings of the machine running it.
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // The base keeps these two delegates and can rebuild the tables itself, so both
            // methods must be able to run repeatedly and must replace, not append to, what they
            // publish.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // At this point BlockCalculations may not have run yet. In that case dataForInputTable
            // is still null, and this call returns without assigning InputTables.
            UpdateInputTable();
            // Reads every registered output and kfactor.InputUnit, so InitInputs must already have
            // assigned kfactor when this runs.
            UpdateOutputTable();
        }

        /// <summary>
        /// The Calc radio group chooses the density-referral method, and most other groups carry
        /// settings that GetSubCalcOutputs copies onto the chosen sub-calculation. In each radio
        /// group the first option is added with true as its second argument and the rest with
        /// false. GetSubCalcOutputs finds the chosen option by taking the first one whose BoolValue
        /// is true.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Each Id here is tested by name in GetSubCalcOutputs, which runs the branch of the
            // first true option in this same order. Renaming an Id means renaming its test there
            // and in InitActivations.
            OptionGroup cb = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            cb.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            cb.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            cb.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            cb.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            cb.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            cb.AddOption("IP", false, true, "IP Paper 2");
            cb.AddOption("TP25", false, true, "GPA TP-25");
            cb.AddOption("TP27", false, true, "GPA TP-27");

            // Only the API2004 branch reads this group. It copies the selected Id onto c251's
            // ComGroup group, so every Id here must also exist in c251. Selecting User activates
            // the Thermal input.
            OptionGroup ca = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            ca.AddOption("Crude", true, true, "Crude Oil");
            ca.AddOption("Fuel", false, true, "Fuel Oils");
            ca.AddOption("Jet", false, true, "Jet Fuels");
            ca.AddOption("Trans", false, true, "Transition Zone");
            ca.AddOption("Gas", false, true, "Gasolines");
            ca.AddOption("Lube", false, true, "Lubricating Oil");
            ca.AddOption("User", false, true, "User entered");

            // Read by the API1980 branch (c023) and the IP branch (c022), which copy the selected
            // Id across. Selecting Other activates the K0, K1 and K2 inputs that both of those
            // branches pass on.
            OptionGroup cd = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            cd.AddOption("CrudeOil", true, true, "Crude Oil");
            cd.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            cd.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            cd.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            cd.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            cd.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            cd.AddOption("Other", false, true);

            // Two-choice standard temperature, copied by Id onto the StdTemp group of c023 or c022
            // in the API1980 and IP branches.
            OptionGroup cc = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            cc.AddOption("15", true, true, "15°C");
            cc.AddOption("60", false, true, "60°F");

            // Three-choice variant read by the API2004, TP25 and TP27 branches. Its Ids are copied
            // onto the StdTemp group of c251, c295 or c296, so those objects must accept "15",
            // "20" and "60".
            OptionGroup ce = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            ce.AddOption("15", true, true, "15°C");
            ce.AddOption("20", false, true, "20°C");
            ce.AddOption("60", false, true, "60°F");

            // The BoolValue of the single option is copied as a true/false value into the Include
            // option of the vapour-pressure group. This happens for API1980, Table24, Table54API,
            // Table54IP and IP, so clearing the box also clears Include there.
            OptionGroup cf = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
            cf.AddOption("VapPress", false, true, "Include");

            // Used only by TP25 and TP27, whose own VapPress group receives the selected Id,
            // either Include or Calculated.
            OptionGroup cg = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            cg.AddOption("Include", true, true, "User entered");
            cg.AddOption("Calculated", false, true, "Calculated using TP-15");

            // In Table24 this maps Full to Full and anything else to Rounding. In TP25 and TP27 it
            // maps Full to FullPrec and anything else to FullRound. API1980, Table54API, Table54IP
            // and IP copy the selected Id unchanged, and API2004 ignores it.
            OptionGroup ch = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            ch.AddOption("Full", true, true);
            ch.AddOption("Rounding", false, true);

            // Decides where BlockCalculations gets the uncertainties that fill u_x[8] and u_x[9].
            // Manual takes the U_Cplmo and U_Ctlmo inputs. API derives them from meter pressure
            // and meter temperature with Fun_UCpl_API and Fun_UCtl_API.
            OptionGroup ci = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
            ci.AddOption("API", true, true, "API MPMS Ch11.1");
            ci.AddOption("Manual", false, true);

            // MainFunction passes 1 to B112.Comp_wat when PM is selected and 0 otherwise, and PM
            // also activates the WC group.
            OptionGroup cm = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            cm.AddOption("WB", true, true, "Wagenbreth & Blanke");
            cm.AddOption("PM", false, true, "Patterson & Morris");

            // MainFunction reads AirSat whether or not PM is selected, and passes 1 or 0 as
            // Comp_wat's last argument.
            OptionGroup cn = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
            cn.AddOption("AirFree", true, true, "Air Free Water");
            cn.AddOption("AirSat", false, true, "Air Saturated Water");
        }

        /// <summary>
        /// Registers the entered quantities with their default values and display units.
        /// BlockCalculations and GetSubCalcOutputs read them back as doubles through InputUnit, so
        /// formulas here see whatever value InputUnit delivers, not the display value.
        /// </summary>
        protected override void InitInputs()
        {
            // Default k of 2. BlockCalculations passes it to every Fun_Comb_Unc call, and
            // UpdateOutputTable shows it as the divisor of each result.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // Pe is fed to every sub-calculation branch as its equilibrium or vapour pressure
            // input, whatever activation state the option groups give it.
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Becomes x[7] (DWst) in MainFunction, where it is passed to Comp_wat, divides water
            // mass to give water standard volume, and scales the water share of MixDen.
            AddInput("Inputs", "wStdDen", "Water standard density", 1040.00, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1.000000, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Of the sub-calculations, only c251 receives this value, and only on its
            // DenFromAltDen path.
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            // K0, K1 and K2 are passed under the same names to c023 and c022 only.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0.000000, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0.000000, false, new UTScalar(), ScalarUnits.Scalar);
            // Read only when DRUnc is Manual. Its InputUnit value then goes into u_x[8] as it is,
            // whereas the API path divides a percentage by 100.
            AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);

            // Together with wStdDen, these eight values and their uncertainties become x[0..7] and
            // u_x[0..7] in BlockCalculations. The order is Pd, Td, Pm, Tm, pd, qv, WCv, wStdDen,
            // and every budget table lists its rows in that same order.
            AddInput("Prerequisites", "Pd", "Densitometer pressure", 10.00000, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Td", "Densitometer temperature", 26.00000, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Pm", "Meter pressure", 9.00000, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Tm", "Meter temperature", 25.00000, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "pd", "Measured mixture density", 856.300000, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "qv", "Mixture volume flow rate", 276.200000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // MainFunction treats WCv as a fraction of mixture volume, for example 0.0378 for the
            // default 3.78 %. A value of 1 makes the divisor in the oil-density formula zero.
            AddInput("Prerequisites", "WCv", "Volume based water cut", 3.780000, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "U_Pd", "Uncertainty in densitometer pressure", 0.04215491249, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Td", "Uncertainty in densitometer temperature", 0.358747822293042, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.04215491249, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.358747822293042, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "U_pd", "Uncertainty in measured mixture density", 0.63440574096, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 0.32925140634, true, new UTFactor(), FactorUnits.PerCent);
            // The same Value/2 step and Contribution formula apply to every uncertainty entered
            // here, so a change of unit here changes the size of each budget row.
            AddInput("Prerequisites", "U_qv", "Uncertainty in mixture volume flow rate", 0.45210314747, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
        }

        /// <summary>
        /// BlockCalculations reads both constants through OutputUnit each time it runs.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("C1", () => 443.000, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddConstant("D1", () => 543.000, true, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Each intermediate reads one element of row 9, the nominal MainFunction result: [9][4]
        /// DensLiquid, [9][5] M_mix, [9][6] MixDen, [9][7] WCm, [9][8] OilDens and [9][9]
        /// densWater. Each lambda runs the whole of BlockCalculations, sensitivities included, to
        /// fetch that single number.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Mixture density calculations", "MixDens", "Mixture density at meter", () => BlockCalculations()[9][4], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Mixture density calculations", "Mixture standard density", () => BlockCalculations()[9][5], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Mixture density calculations", "VCF", () => BlockCalculations()[9][6], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Oil density calculations", "Oil density at meter", () => BlockCalculations()[9][7], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Oil density calculations", "Oil standard density", () => BlockCalculations()[9][8], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Oil density calculations", "Water density", () => BlockCalculations()[9][9], true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Rows 0 to 3 of the block belong to oil mass, water mass, water standard volume and net
        /// oil standard volume, in that order. Within a row, index 3 is the flow value, and indexes
        /// 2, 0 and 1 are registered as the standard absolute, expanded absolute and expanded
        /// relative uncertainty. Any change to MainFunction's result order must be checked against
        /// these indexes.
        /// </summary>
        protected override void InitOutputs()
        {
            // Each of these lambdas calls BlockCalculations afresh, and each call makes 97
            // MainFunction evaluations: one nominal plus four passes of 12 inputs times 2. If all
            // sixteen outputs are read, the full calculation therefore runs sixteen times.
            AddOutput("Outputs", "MassNetOilFlowRate", "Mass", () => BlockCalculations()[0][3], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass", () => BlockCalculations()[0][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilExpRelUnc", "Mass", () => BlockCalculations()[0][1], false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "MassWaterFlowRate", "Mass", () => BlockCalculations()[1][3], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass", () => BlockCalculations()[1][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterExpRelUnc", "Mass", () => BlockCalculations()[1][1], false, new UTFactor(), FactorUnits.PerCent);
            // Row 2 is VOLQW, taken from res1[2], the water standard volume QWvs.
            AddOutput("Outputs", "StdWaterFlowRate", "Standard volume", () => BlockCalculations()[2][3], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume", () => BlockCalculations()[2][0], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume", () => BlockCalculations()[2][1], false, new UTFactor(), FactorUnits.PerCent);
            // Row 3 is VOLQ, taken from res1[3], the net oil standard volume DeltaOms.
            AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume", () => BlockCalculations()[3][3], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[3][2], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume", () => BlockCalculations()[3][0], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume", () => BlockCalculations()[3][1], false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Each Calc option is linked to the groups and inputs that its GetSubCalcOutputs branch
        /// reads. For example, API2004 activates ComGroup, StdTemp2 and Pe, which are the only
        /// settings from this calculation that c251 receives, apart from Thermal.
        /// </summary>
        protected override void InitActivations()
        {
            OptionGroup calc_optionGroup = GetOptionGroup("Calc");
            Option api2004_option = calc_optionGroup.GetOption("API2004");
            api2004_option.Activates(GetOptionGroup("ComGroup"));
            api2004_option.Activates(GetOptionGroup("StdTemp2"));
            api2004_option.Activates(GetInput("Pe"));

            // Matches the c023 branch, which reads ProductGroup, StdTemp, VapPress and Precision,
            // plus K0 to K2 through ProductGroup's Other option.
            Option api1980_option = calc_optionGroup.GetOption("API1980");
            api1980_option.Activates(GetOptionGroup("ProductGroup"));
            api1980_option.Activates(GetOptionGroup("StdTemp"));
            api1980_option.Activates(GetOptionGroup("VapPress"));
            api1980_option.Activates(GetOptionGroup("Precision"));

            // The Table24, Table54API and Table54IP branches read only the VapPress boolean and
            // Precision from the option groups, so those two are all these options activate.
            Option tableP24_option = calc_optionGroup.GetOption("Table24");
            tableP24_option.Activates(GetOptionGroup("VapPress"));
            tableP24_option.Activates(GetOptionGroup("Precision"));

            Option table54API_option = calc_optionGroup.GetOption("Table54API");
            table54API_option.Activates(GetOptionGroup("VapPress"));
            table54API_option.Activates(GetOptionGroup("Precision"));

            Option table54IP_option = calc_optionGroup.GetOption("Table54IP");
            table54IP_option.Activates(GetOptionGroup("VapPress"));
            table54IP_option.Activates(GetOptionGroup("Precision"));

            // Same set as API1980, because the c022 branch reads the same groups and the K
            // coefficients.
            Option iP_option = calc_optionGroup.GetOption("IP");
            iP_option.Activates(GetOptionGroup("ProductGroup"));
            iP_option.Activates(GetOptionGroup("StdTemp"));
            iP_option.Activates(GetOptionGroup("VapPress"));
            iP_option.Activates(GetOptionGroup("Precision"));

            // The TP25 and TP27 branches read StdTemp2, VapPress2 and Precision, and copy them
            // onto c295 or c296.
            Option tP25_option = calc_optionGroup.GetOption("TP25");
            tP25_option.Activates(GetOptionGroup("StdTemp2"));
            tP25_option.Activates(GetOptionGroup("VapPress2"));
            tP25_option.Activates(GetOptionGroup("Precision"));


            Option tP27_option = calc_optionGroup.GetOption("TP27");
            tP27_option.Activates(GetOptionGroup("StdTemp2"));
            tP27_option.Activates(GetOptionGroup("VapPress2"));
            tP27_option.Activates(GetOptionGroup("Precision"));

            // WC is tied to the Patterson & Morris water-density choice.
            GetOptionGroup("WD").GetOption("PM").Activates(GetOptionGroup("WC"));
            // Pe is activated directly by API2004 and, for the other methods, through their
            // vapour-pressure options.
            GetOptionGroup("VapPress").GetOption("VapPress").Activates(GetInput("Pe"));
            GetOptionGroup("VapPress2").GetOption("Include").Activates(GetInput("Pe"));
            // A user-entered commodity group brings in the thermal expansion coefficient that the
            // c251 branch passes on.
            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));
            Option _other_option = GetOptionGroup("ProductGroup").GetOption("Other");
            _other_option.Activates(GetInput("K0"));
            _other_option.Activates(GetInput("K1"));
            _other_option.Activates(GetInput("K2"));
            // Matches BlockCalculations, which reads U_Cplmo and U_Ctlmo only when Manual is
            // selected.
            Option _manual_option = GetOptionGroup("DRUnc").GetOption("Manual");
            _manual_option.Activates(GetInput("U_Cplmo"));
            _manual_option.Activates(GetInput("U_Ctlmo"));
        }

        /// <summary>
        /// Builds four uncertainty budgets, one per flow result, from the last BlockCalculations
        /// block. Each budget has twelve input rows in u_x order, then a blank row, then a total
        /// row. Every input row uses the same recipe: uncertainty = u/2, and contribution = u/2
        /// times the sensitivity of that table's result. The total is the square root of the sum of
        /// the squared contributions.
        /// </summary>
        private void UpdateInputTable()
        {
            // The four tables are created before the null check but are only published once a
            // block exists.
            DataTable massFlowTable0 = CommonFunctions.CreateInputTableAndColumns();
            DataTable massFlowTable1 = CommonFunctions.CreateInputTableAndColumns();
            DataTable volFlowTable0 = CommonFunctions.CreateInputTableAndColumns();
            DataTable volFlowTable1 = CommonFunctions.CreateInputTableAndColumns();

            // Only BlockCalculations assigns dataForInputTable. Until it has run, this returns
            // early and InputTables keeps whatever it already held.
            if (dataForInputTable == null)
            {
                return;
            }

            // Row 4 is u_x. Rows 5 to 8 are the sensitivities of QOms, QWms, DeltaOms and QWvs,
            // bound below to roundCol1, wstOutputModel1, roundCol2 and wstOutputModel2.
            double[][] calBlock = dataForInputTable;
            // Only the Value and Uncertainty text carries these unit suffixes. The
            // PartialDerivative and Contribution columns hold plain doubles.
            string mixDensSymbol = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            string mixVolFlowSymbol = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            string stdMixDensSymbol = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);

            // Running sum of squared contributions, reset to 0 before each of the four tables is
            // built.
            double sumPow = 0;

            double[] inpCol1;
            double[] roundCol1;
            double[] wstOutputModel1;
            double[] roundCol2;
            double[] wstOutputModel2;

            inpCol1 = calBlock[4];
            roundCol1 = calBlock[5];
            wstOutputModel1 = calBlock[6];
            roundCol2 = calBlock[7];
            wstOutputModel2 = calBlock[8];

            // Worked example: if u_x[0] is 4000 Pa and its sensitivity is 0.002, Uncertainty shows
            // 2000 Pa, Contribution is 4 and sumPow grows by 16.
            DataRow row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pd)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[0] + " Pa";
            // The Distribution text is a label only. Divisor is 2 in every row, and the
            // Uncertainty and Contribution columns divide by a literal 2, the same value para_div
            // holds for every input. Changing para_div alone would therefore leave these tables
            // out of step with the results.
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = (inpCol1[0] / 2.0) + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[0];
            row[(int)InputTableColumns.Contribution] = inpCol1[0] / 2.0 * roundCol1[0];
            massFlowTable0.Rows.Add(row);
            // Squares the same value written to Contribution. Because inpCol1 is double, dividing
            // by 2 or by 2.0 gives the same result throughout this method.
            sumPow +=  Math.Pow(inpCol1[0] / 2 * roundCol1[0], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Td)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[1] + " K";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[1] / 2.0 + " K";
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[1];
            row[(int)InputTableColumns.Contribution] = inpCol1[1] / 2.0 * roundCol1[1];
            massFlowTable0.Rows.Add(row);
            sumPow +=  Math.Pow(inpCol1[1] / 2 * roundCol1[1], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pm)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[2] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[2] / 2.0 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[2];
            row[(int)InputTableColumns.Contribution] = inpCol1[2] / 2.0 * roundCol1[2];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[2] / 2 * roundCol1[2], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Tm)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[3] + " K";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[3] / 2.0 + " K";
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[3];
            row[(int)InputTableColumns.Contribution] = inpCol1[3] / 2.0 * roundCol1[3];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[3] / 2 * roundCol1[3], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pd)";
            row[(int)InputTableColumns.Quantity] = "Mixture density";
            row[(int)InputTableColumns.Value] = inpCol1[4] + mixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[4] / 2 + mixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[4];
            row[(int)InputTableColumns.Contribution] = inpCol1[4] / 2 * roundCol1[4];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[4] / 2 * roundCol1[4], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Qv)";
            row[(int)InputTableColumns.Quantity] = "Volume flow rate";
            row[(int)InputTableColumns.Value] = inpCol1[5] + mixVolFlowSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[5] / 2 + mixVolFlowSymbol;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[5];
            row[(int)InputTableColumns.Contribution] = inpCol1[5] / 2 * roundCol1[5];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[5] / 2 * roundCol1[5], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(WC)";
            row[(int)InputTableColumns.Quantity] = "Water cut";
            // The water-cut row carries no unit suffix, and neither do the four correction-factor
            // rows after it.
            row[(int)InputTableColumns.Value] = inpCol1[6];
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[6] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[6];
            row[(int)InputTableColumns.Contribution] = inpCol1[6] / 2 * roundCol1[6];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[6] / 2 * roundCol1[6], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pwStd)";
            row[(int)InputTableColumns.Quantity] = "Water standard density";
            row[(int)InputTableColumns.Value] = inpCol1[7] + stdMixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[7] / 2 + stdMixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[7];
            row[(int)InputTableColumns.Contribution] = inpCol1[7] / 2 * roundCol1[7];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[7] / 2 * roundCol1[7], 2);

            // Rows 8 to 11 are the two oil factors and the two water factors, whose nominal value
            // in x is 1.0. Their uncertainties come from DRUnc for the oil pair and from the fixed
            // 0.0005 for the water pair.
            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmo)";
            row[(int)InputTableColumns.Quantity] = "Cplmo";
            row[(int)InputTableColumns.Value] = inpCol1[8];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[8] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[8];
            row[(int)InputTableColumns.Contribution] = inpCol1[8] / 2 * roundCol1[8];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[8] / 2 * roundCol1[8], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmo)";
            row[(int)InputTableColumns.Quantity] = "Ctlmo";
            row[(int)InputTableColumns.Value] = inpCol1[9];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[9] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[9];
            row[(int)InputTableColumns.Contribution] = inpCol1[9] / 2 * roundCol1[9];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[9] / 2 * roundCol1[9], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmw)";
            row[(int)InputTableColumns.Quantity] = "Cplmw";
            row[(int)InputTableColumns.Value] = inpCol1[10];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[10] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[10];
            row[(int)InputTableColumns.Contribution] = inpCol1[10] / 2 * roundCol1[10];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[10] / 2 * roundCol1[10], 2);

            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmw)";
            row[(int)InputTableColumns.Quantity] = "Ctlmw";
            row[(int)InputTableColumns.Value] = inpCol1[11];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[11] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol1[11];
            row[(int)InputTableColumns.Contribution] = inpCol1[11] / 2 * roundCol1[11];
            massFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[11] / 2 * roundCol1[11], 2);

            // A blank row separates the inputs from the total. The total row puts the √Σ label in
            // the PartialDerivative column and the root-sum-square in Contribution. For example,
            // contributions of 3 and 4 give √(9 + 16) = 5.
            massFlowTable0.Rows.Add(massFlowTable0.NewRow());
            row = massFlowTable0.NewRow();
            row[(int)InputTableColumns.PartialDerivative] = "√Σ(ci·ui)²";
            row[(int)InputTableColumns.Contribution] = Math.Sqrt(sumPow);
            massFlowTable0.Rows.Add(row);

            // Water mass budget: the same twelve rows, this time with the QWms sensitivities.
            sumPow = 0;
            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pd)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[0] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[0] / 2 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[0];
            row[(int)InputTableColumns.Contribution] = inpCol1[0] / 2 * wstOutputModel1[0];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[0] / 2 * wstOutputModel1[0] , 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Td)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[1] + " K";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[1] / 2 + " K";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[1];
            row[(int)InputTableColumns.Contribution] = inpCol1[1] / 2 * wstOutputModel1[1];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[1] / 2 * wstOutputModel1[1], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pm)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[2] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[2] / 2 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[2];
            row[(int)InputTableColumns.Contribution] = inpCol1[2] / 2 * wstOutputModel1[2];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[2] / 2 * wstOutputModel1[2], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Tm)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[3] + " K";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[3] / 2 + " K";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[3];
            row[(int)InputTableColumns.Contribution] = inpCol1[3] / 2 * wstOutputModel1[3];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[3] / 2 * wstOutputModel1[3], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pd)";
            row[(int)InputTableColumns.Quantity] = "Mixture density";
            row[(int)InputTableColumns.Value] = inpCol1[4] + mixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[4] / 2 + mixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[4];
            row[(int)InputTableColumns.Contribution] = inpCol1[4] / 2 * wstOutputModel1[4];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[4] / 2 * wstOutputModel1[4], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Qv)";
            row[(int)InputTableColumns.Quantity] = "Volume flow rate";
            row[(int)InputTableColumns.Value] = inpCol1[5] + mixVolFlowSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[5] / 2 + mixVolFlowSymbol;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[5];
            row[(int)InputTableColumns.Contribution] = inpCol1[5] / 2 * wstOutputModel1[5];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[5] / 2 * wstOutputModel1[5], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(WC)";
            row[(int)InputTableColumns.Quantity] = "Water cut";
            row[(int)InputTableColumns.Value] = inpCol1[6];
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[6] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[6];
            row[(int)InputTableColumns.Contribution] = inpCol1[6] / 2 * wstOutputModel1[6];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[6] / 2 * wstOutputModel1[6], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pwStd)";
            row[(int)InputTableColumns.Quantity] = "Water standard density";
            row[(int)InputTableColumns.Value] = inpCol1[7] + stdMixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[7] / 2 + stdMixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[7];
            row[(int)InputTableColumns.Contribution] = inpCol1[7] / 2 * wstOutputModel1[7];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[7] / 2 * wstOutputModel1[7], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmo)";
            row[(int)InputTableColumns.Quantity] = "Cplmo";
            row[(int)InputTableColumns.Value] = inpCol1[8];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[8] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[8];
            row[(int)InputTableColumns.Contribution] = inpCol1[8] / 2 * wstOutputModel1[8];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[8] / 2 * wstOutputModel1[8], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmo)";
            row[(int)InputTableColumns.Quantity] = "Ctlmo";
            row[(int)InputTableColumns.Value] = inpCol1[9];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[9] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[9];
            row[(int)InputTableColumns.Contribution] = inpCol1[9] / 2 * wstOutputModel1[9];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[9] / 2 * wstOutputModel1[9], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmw)";
            row[(int)InputTableColumns.Quantity] = "Cplmw";
            row[(int)InputTableColumns.Value] = inpCol1[10];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[10] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[10];
            row[(int)InputTableColumns.Contribution] = inpCol1[10] / 2 * wstOutputModel1[10];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[10] / 2 * wstOutputModel1[10], 2);

            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmw)";
            row[(int)InputTableColumns.Quantity] = "Ctlmw";
            row[(int)InputTableColumns.Value] = inpCol1[11];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[11] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel1[11];
            row[(int)InputTableColumns.Contribution] = inpCol1[11] / 2 * wstOutputModel1[11];
            massFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[11] / 2 * wstOutputModel1[11], 2);

            massFlowTable1.Rows.Add(massFlowTable1.NewRow());
            row = massFlowTable1.NewRow();
            row[(int)InputTableColumns.PartialDerivative] = "√Σ(ci·ui)²";
            row[(int)InputTableColumns.Contribution] = Math.Sqrt(sumPow);
            massFlowTable1.Rows.Add(row);

            // Net oil standard volume budget, using the DeltaOms sensitivities from row 7.
            sumPow = 0;
            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pd)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[0] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[0] / 2 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[0];
            row[(int)InputTableColumns.Contribution] = inpCol1[0] / 2 * roundCol2[0];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[0] / 2 * roundCol2[0], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Td)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[1] + " K";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[1] / 2 + " K";
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[1];
            row[(int)InputTableColumns.Contribution] = inpCol1[1] / 2 * roundCol2[1];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[1] / 2 * roundCol2[1], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pm)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[2] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[2] / 2 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[2];
            row[(int)InputTableColumns.Contribution] = inpCol1[2] / 2 * roundCol2[2];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[2] / 2 * roundCol2[2], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Tm)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[3] + " K";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[3] / 2 + " K";
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[3];
            row[(int)InputTableColumns.Contribution] = inpCol1[3] / 2 * roundCol2[3];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[3] / 2 * roundCol2[3], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pd)";
            row[(int)InputTableColumns.Quantity] = "Mixture density";
            row[(int)InputTableColumns.Value] = inpCol1[4] + mixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[4] / 2 + mixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[4];
            row[(int)InputTableColumns.Contribution] = inpCol1[4] / 2 * roundCol2[4];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[4] / 2 * roundCol2[4], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Qv)";
            row[(int)InputTableColumns.Quantity] = "Volume flow rate";
            row[(int)InputTableColumns.Value] = inpCol1[5] + mixVolFlowSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[5] / 2 + mixVolFlowSymbol;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[5];
            row[(int)InputTableColumns.Contribution] = inpCol1[5] / 2 * roundCol2[5];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[5] / 2 * roundCol2[5], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(WC)";
            row[(int)InputTableColumns.Quantity] = "Water cut";
            row[(int)InputTableColumns.Value] = inpCol1[6];
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[6] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[6];
            row[(int)InputTableColumns.Contribution] = inpCol1[6] / 2 * roundCol2[6];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[6] / 2 * roundCol2[6], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pwStd)";
            row[(int)InputTableColumns.Quantity] = "Water standard density";
            row[(int)InputTableColumns.Value] = inpCol1[7] + stdMixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[7] / 2 + stdMixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[7];
            row[(int)InputTableColumns.Contribution] = inpCol1[7] / 2 * roundCol2[7];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[7] / 2 * roundCol2[7], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmo)";
            row[(int)InputTableColumns.Quantity] = "Cplmo";
            row[(int)InputTableColumns.Value] = inpCol1[8];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[8] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[8];
            row[(int)InputTableColumns.Contribution] = inpCol1[8] / 2 * roundCol2[8];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[8] / 2 * roundCol2[8], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmo)";
            row[(int)InputTableColumns.Quantity] = "Ctlmo";
            row[(int)InputTableColumns.Value] = inpCol1[9];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[9] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[9];
            row[(int)InputTableColumns.Contribution] = inpCol1[9] / 2 * roundCol2[9];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[9] / 2 * roundCol2[9], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmw)";
            row[(int)InputTableColumns.Quantity] = "Cplmw";
            row[(int)InputTableColumns.Value] = inpCol1[10];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[10] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[10];
            row[(int)InputTableColumns.Contribution] = inpCol1[10] / 2 * roundCol2[10];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[10] / 2 * roundCol2[10], 2);

            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmw)";
            row[(int)InputTableColumns.Quantity] = "Ctlmw";
            row[(int)InputTableColumns.Value] = inpCol1[11];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[11] / 2;
            row[(int)InputTableColumns.PartialDerivative] = roundCol2[11];
            row[(int)InputTableColumns.Contribution] = inpCol1[11] / 2 * roundCol2[11];
            volFlowTable0.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[11] / 2 * roundCol2[11], 2);

            volFlowTable0.Rows.Add(volFlowTable0.NewRow());
            row = volFlowTable0.NewRow();
            row[(int)InputTableColumns.PartialDerivative] = "√Σ(ci·ui)²";
            row[(int)InputTableColumns.Contribution] = Math.Sqrt(sumPow);
            volFlowTable0.Rows.Add(row);

            // Water standard volume budget, using the QWvs sensitivities from row 8.
            sumPow = 0;
            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pd)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[0] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[0] / 2 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[0];
            row[(int)InputTableColumns.Contribution] = inpCol1[0] / 2 * wstOutputModel2[0];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[0] / 2 * wstOutputModel2[0], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Td)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[1] + " K";
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[1] / 2 + " K";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[1];
            row[(int)InputTableColumns.Contribution] = inpCol1[1] / 2 * wstOutputModel2[1];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[1] / 2 * wstOutputModel2[1], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Pm)";
            row[(int)InputTableColumns.Quantity] = "Pressure";
            row[(int)InputTableColumns.Value] = inpCol1[2] + " Pa";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[2] / 2 + " Pa";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[2];
            row[(int)InputTableColumns.Contribution] = inpCol1[2] / 2 * wstOutputModel2[2];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[2] / 2 * wstOutputModel2[2], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Tm)";
            row[(int)InputTableColumns.Quantity] = "Temperature";
            row[(int)InputTableColumns.Value] = inpCol1[3] + " K";
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[3] / 2 + " K";
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[3];
            row[(int)InputTableColumns.Contribution] = inpCol1[3] / 2 * wstOutputModel2[3];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[3] / 2 * wstOutputModel2[3], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pd)";
            row[(int)InputTableColumns.Quantity] = "Mixture density";
            row[(int)InputTableColumns.Value] = inpCol1[4] + mixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[4] / 2 + mixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[4];
            row[(int)InputTableColumns.Contribution] = inpCol1[4] / 2 * wstOutputModel2[4];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[4] / 2 * wstOutputModel2[4], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Qv)";
            row[(int)InputTableColumns.Quantity] = "Volume flow rate";
            row[(int)InputTableColumns.Value] = inpCol1[5] + mixVolFlowSymbol;
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[5] / 2 + mixVolFlowSymbol;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[5];
            row[(int)InputTableColumns.Contribution] = inpCol1[5] / 2 * wstOutputModel2[5];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[5] / 2 * wstOutputModel2[5], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(WC)";
            row[(int)InputTableColumns.Quantity] = "Water cut";
            row[(int)InputTableColumns.Value] = inpCol1[6];
            row[(int)InputTableColumns.Distribution] = "Rectangular";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[6] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[6];
            row[(int)InputTableColumns.Contribution] = inpCol1[6] / 2 * wstOutputModel2[6];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[6] / 2 * wstOutputModel2[6], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(pwStd)";
            row[(int)InputTableColumns.Quantity] = "Water standard density";
            row[(int)InputTableColumns.Value] = inpCol1[7] + stdMixDensSymbol;
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[7] / 2 + stdMixDensSymbol;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[7];
            row[(int)InputTableColumns.Contribution] = inpCol1[7] / 2 * wstOutputModel2[7];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[7] / 2 * wstOutputModel2[7], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmo)";
            row[(int)InputTableColumns.Quantity] = "Cplmo";
            row[(int)InputTableColumns.Value] = inpCol1[8];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[8] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[8];
            row[(int)InputTableColumns.Contribution] = inpCol1[8] / 2 * wstOutputModel2[8];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[8] / 2 * wstOutputModel2[8], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmo)";
            row[(int)InputTableColumns.Quantity] = "Ctlmo";
            row[(int)InputTableColumns.Value] = inpCol1[9];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[9] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[9];
            row[(int)InputTableColumns.Contribution] = inpCol1[9] / 2 * wstOutputModel2[9];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[9] / 2 * wstOutputModel2[9], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Cplmw)";
            row[(int)InputTableColumns.Quantity] = "Cplmw";
            row[(int)InputTableColumns.Value] = inpCol1[10];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[10] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[10];
            row[(int)InputTableColumns.Contribution] = inpCol1[10] / 2 * wstOutputModel2[10];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[10] / 2 * wstOutputModel2[10], 2);

            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.Symbol] = "U(Ctlmw)";
            row[(int)InputTableColumns.Quantity] = "Ctlmw";
            row[(int)InputTableColumns.Value] = inpCol1[11];
            row[(int)InputTableColumns.Distribution] = "Normal";
            row[(int)InputTableColumns.Divisor] = 2;
            row[(int)InputTableColumns.Uncertainty] = inpCol1[11] / 2;
            row[(int)InputTableColumns.PartialDerivative] = wstOutputModel2[11];
            row[(int)InputTableColumns.Contribution] = inpCol1[11] / 2 * wstOutputModel2[11];
            volFlowTable1.Rows.Add(row);
            sumPow += Math.Pow(inpCol1[11] / 2 * wstOutputModel2[11], 2);

            volFlowTable1.Rows.Add(volFlowTable1.NewRow());
            row = volFlowTable1.NewRow();
            row[(int)InputTableColumns.PartialDerivative] = "√Σ(ci·ui)²";
            row[(int)InputTableColumns.Contribution] = Math.Sqrt(sumPow);
            volFlowTable1.Rows.Add(row);

            // Replaces the whole list. Each name pairs a budget with the result whose
            // sensitivities it used, in the order of block rows 0, 1, 3 and 2.
            InputTables = new List<UncertaintyTable>
            { 
                new UncertaintyTable { Name = "Mass flow rate (Net Oil)", Table = massFlowTable0 },
                new UncertaintyTable { Name = "Mass flow rate (Water)", Table = massFlowTable1 },
                new UncertaintyTable { Name = "Standard volume flow rate (Net Oil)", Table = volFlowTable0 },
                new UncertaintyTable { Name = "Standard volume flow rate (Water)", Table = volFlowTable1 }
            };
        }


        /// <summary>
        /// Builds one summary row per flow result from the registered outputs rather than from
        /// dataForInputTable, so it does not depend on UpdateInputTable having data. Mass rows are
        /// read through the OutputUnit indexer in kg/h and labelled with that unit. Standard-volume
        /// rows cast OutputUnit to double and are labelled m3/s. Relative uncertainties are read in
        /// percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable oTable = CommonFunctions.CreateOutputTableAndColumns();
            // The mass outputs are registered in kg/s, so the indexer below is what makes the
            // shown numbers agree with this kg/h label.
            string outputUnit = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            DataRow row = oTable.NewRow();
            row[(int)OutputTableColumns.Symbol] = "qmo";
            row[(int)OutputTableColumns.Quantity] = "Mass flow rate (Net Oil)";
            row[(int)OutputTableColumns.Output] = String.Format("{0} {1}", GetOutput("MassNetOilFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr], outputUnit);
            row[(int)OutputTableColumns.StndAbsUncertainty] = String.Format("{0} {1}", GetOutput("MassNetOilStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], outputUnit);
            row[(int)OutputTableColumns.Distribution] = "Normal";
            // The Divisor column shows the coverage factor k, the same value BlockCalculations
            // passed to Fun_Comb_Unc.
            row[(int)OutputTableColumns.Divisor] = (double)kfactor.InputUnit;
            row[(int)OutputTableColumns.ExpAbsUncertainty] = String.Format("{0} {1}", GetOutput("MassNetOilExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], outputUnit);
            row[(int)OutputTableColumns.ExpRelUncertainty] = GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            oTable.Rows.Add(row);

            row = oTable.NewRow();
            row[(int)OutputTableColumns.Symbol] = "qmw";
            row[(int)OutputTableColumns.Quantity] = "Mass flow rate (Water)";
            row[(int)OutputTableColumns.Output] = String.Format("{0} {1}", GetOutput("MassWaterFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr], outputUnit);
            row[(int)OutputTableColumns.StndAbsUncertainty] = String.Format("{0} {1}", GetOutput("MassWaterStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], outputUnit);
            row[(int)OutputTableColumns.Distribution] = "Normal";
            row[(int)OutputTableColumns.Divisor] = (double)kfactor.InputUnit;
            row[(int)OutputTableColumns.ExpAbsUncertainty] = String.Format("{0} {1}", GetOutput("MassWaterExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], outputUnit);
            row[(int)OutputTableColumns.ExpRelUncertainty] = GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            oTable.Rows.Add(row);

            // outputUnit is reassigned here, so the two standard-volume rows must stay after the
            // two mass rows.
            outputUnit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            row = oTable.NewRow();
            row[(int)OutputTableColumns.Symbol] = "qso";
            row[(int)OutputTableColumns.Quantity] = "Standard volume flow rate (Net Oil)";
            // The cast takes OutputUnit's own double value rather than indexing it by a unit,
            // unlike the mass rows above.
            row[(int)OutputTableColumns.Output] = String.Format("{0} {1}", (double)GetOutput("StdNetOilFlowRate").OutputUnit, outputUnit);
            row[(int)OutputTableColumns.StndAbsUncertainty] = String.Format("{0} {1}", (double)GetOutput("StdNetOilStdAbsUnc").OutputUnit, outputUnit);
            row[(int)OutputTableColumns.Distribution] = "Normal";
            row[(int)OutputTableColumns.Divisor] = (double)kfactor.InputUnit;
            row[(int)OutputTableColumns.ExpAbsUncertainty] = String.Format("{0} {1}", (double)GetOutput("StdNetOilExpAbsUnc").OutputUnit, outputUnit);
            row[(int)OutputTableColumns.ExpRelUncertainty] = GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            oTable.Rows.Add(row);

            row = oTable.NewRow();
            row[(int)OutputTableColumns.Symbol] = "qsw";
            row[(int)OutputTableColumns.Quantity] = "Standard volume flow rate (Water)";
            row[(int)OutputTableColumns.Output] = String.Format("{0} {1}", (double)GetOutput("StdWaterFlowRate").OutputUnit, outputUnit);
            row[(int)OutputTableColumns.StndAbsUncertainty] = String.Format("{0} {1}", (double)GetOutput("StdWaterStdAbsUnc").OutputUnit, outputUnit);
            row[(int)OutputTableColumns.Distribution] = "Normal";
            row[(int)OutputTableColumns.Divisor] = (double)kfactor.InputUnit;
            row[(int)OutputTableColumns.ExpAbsUncertainty] = String.Format("{0} {1}", (double)GetOutput("StdWaterExpAbsUnc").OutputUnit, outputUnit);
            row[(int)OutputTableColumns.ExpRelUncertainty] = GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            oTable.Rows.Add(row);

            // OutputTable is replaced as a whole, only after all four rows have been added.
            OutputTable = oTable;
        }

        /// <summary>
        /// Evaluates the model once at the nominal inputs, then runs four sensitivity passes and
        /// four combined-uncertainty calls. It returns the ten-row block and also stores a second
        /// outer array with the same rows in dataForInputTable.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Input vector in the order MainFunction unpacks it: the eight entered values, then
            // 1.00 for Cplmo, Ctlmo, Cplmw and Ctlmw. At nominal these factors leave every product
            // unchanged, but each still gets its own sensitivity.
            double[] x = new double[]
            {
                (double)GetInput("Pd").InputUnit ,
                (double)GetInput("Td").InputUnit,
                (double)GetInput("Pm").InputUnit,
                (double)GetInput("Tm").InputUnit ,
                (double)GetInput("pd").InputUnit,
                (double)GetInput("qv").InputUnit,
                (double)GetInput("WCv").InputUnit,
                (double)GetInput("wStdDen").InputUnit,
                1.00,
                1.00,
                1.00,
                1.00
            };

            // These two values fill u_x[8] and u_x[9], which pair with x[8] and x[9].
            double U_Cplmw;
            double U_Ctlmw;
            if (GetOptionGroup("DRUnc").GetOption("Manual").BoolValue)
            {
                U_Cplmw = (double)GetInput("U_Cplmo").InputUnit;
                U_Ctlmw = (double)GetInput("U_Ctlmo").InputUnit;
            }
            else
            {
                // The API helpers return a percentage, so dividing by 100 gives a fraction. Their
                // lowest band of 0.05 becomes 0.0005, the same figure as the fixed water entries.
                U_Cplmw = Fun_UCpl_API((double)GetInput("Pm").InputUnit) / 100.0;
                U_Ctlmw = Fun_UCtl_API((double)GetInput("Tm").InputUnit) / 100.0;
            }

            // Uncertainties aligned index by index with x. CalculateSensitivity and Fun_Comb_Unc
            // both rely on that alignment.
            double[] u_x = new double[]
            {
                (double)GetInput("U_Pd").InputUnit, 
                (double)GetInput("U_Td").InputUnit, 
                (double)GetInput("U_Pm").InputUnit, 
                (double)GetInput("U_Tm").InputUnit, 
                (double)GetInput("U_pd").InputUnit, 
                (double)GetInput("U_qv").InputUnit, 
                (double)GetInput("U_WC").InputUnit, 
                (double)GetInput("U_wStdDen").InputUnit,
                U_Cplmw,
                U_Ctlmw,
                0.0005,
                0.0005
            };

            double[] cb = new double[]
            {
                (double)GetInput("wStdDen").InputUnit,
                0.00,
                0.00,
                (double)GetInput("Pe").InputUnit,
                (double)GetInput("Thermal").InputUnit,
                0,
                0,
                0,
                0,
                0,
                999.016,
                (double)GetConstant("C1").OutputUnit,
                (double)GetConstant("D1").OutputUnit,
                0
            };

            // Divisor 2 for every input. CalculateSensitivity steps each input by u/2, and the
            // same array is passed to Fun_Comb_Unc.
            double[] para_div = new double[]
            {
                2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2
            };

            // res1 is the nominal result. Its indexes 0 to 3 become ROQ, ROQW, VOLQW and VOLQ, and
            // the whole array becomes row 9.
            double[] res1 = MainFunction(x, cb);

            double ROQ = res1[0];
            // CalculateSensitivity writes into x while it runs and returns each element to x+dx-dx
            // afterwards. The same x is reused by the next three passes, and res1 has already been
            // taken from the untouched x.
            double[] ROQplus = CalculateSensitivity(x, u_x, para_div, cb, 0, true);
            // Fun_Comb_Unc receives the uncertainties, divisors, sensitivities, nominal value and
            // k. The first three elements of its result become indexes 0 to 2 of block row 0.
            double[] DLNFlowone = CommonFunctions.Fun_Comb_Unc(u_x, para_div, ROQplus, ROQ, (double)kfactor.InputUnit);

            double ROQW = res1[1];
            double[] ROQWplus = CalculateSensitivity(x, u_x, para_div, cb, 1, true);
            double[] DLNFlowtwo = CommonFunctions.Fun_Comb_Unc(u_x, para_div, ROQWplus, ROQW, (double)kfactor.InputUnit);

            double VOLQW = res1[2];
            // OW 1 with massFlow false selects MainFunction index 2, the water standard volume
            // QWvs.
            double[] VOLQWplus = CalculateSensitivity(x, u_x, para_div, cb, 1, false);
            double[] DLNFlowthree = CommonFunctions.Fun_Comb_Unc(u_x, para_div, VOLQWplus, VOLQW, (double)kfactor.InputUnit);

            double VOLQ = res1[3];
            // OW 0 with massFlow false selects index 3, the net oil standard volume DeltaOms.
            double[] VOLQplus = CalculateSensitivity(x, u_x, para_div, cb, 0, false);
            double[] DLNFlow4 = CommonFunctions.Fun_Comb_Unc(u_x, para_div, VOLQplus, VOLQ, (double)kfactor.InputUnit);

            // Stored so UpdateInputTable can rebuild the budgets without recomputing. Rows 4 to 9
            // are the same array objects used above, not copies.
            dataForInputTable = new double[][] { 
                new double[] { DLNFlowone[0], DLNFlowone[1], DLNFlowone[2], ROQ },
                new double[] { DLNFlowtwo[0], DLNFlowtwo[1], DLNFlowtwo[2], ROQW },
                new double[] { DLNFlowthree[0], DLNFlowthree[1], DLNFlowthree[2], VOLQW },
                new double[] { DLNFlow4[0], DLNFlow4[1], DLNFlow4[2], VOLQ },
                u_x, ROQplus, ROQWplus, VOLQplus, VOLQWplus, res1
            };

            // A separate outer array with the same rows is returned. Callers read single cells
            // from it, and rows 4 to 9 are shared with dataForInputTable.
            return new double[][] { 
                new double[] { DLNFlowone[0], DLNFlowone[1], DLNFlowone[2], ROQ },
                new double[] { DLNFlowtwo[0], DLNFlowtwo[1], DLNFlowtwo[2], ROQW },
                new double[] { DLNFlowthree[0], DLNFlowthree[1], DLNFlowthree[2], VOLQW },
                new double[] { DLNFlow4[0], DLNFlow4[1], DLNFlow4[2], VOLQ },
                u_x, ROQplus, ROQWplus, VOLQplus, VOLQWplus, res1
            };
        }

        /// <summary>
        /// Maps the twelve-element x to ten results: oil mass flow, water mass flow, water standard
        /// volume flow, net oil standard volume flow, then DensLiquid, M_mix, MixDen, WCm, OilDens
        /// and densWater. It runs at the nominal x and at every perturbed x. Its result therefore
        /// depends on x, the current option groups and any entered inputs that GetSubCalcOutputs
        /// falls back to.
        /// </summary>
        private double[] MainFunction(double[] x, double[] add_in)
        {
            //Inputs
            double Pd = x[0];
            double Td = x[1];
            double Pm = x[2];
            double Tm = x[3];
            double DM_mix = x[4];
            double Q_mix = x[5];
            double WCv = x[6];
            double DWst = x[7];
            // Cplmo and Ctlmo scale the oil densities below, and Cplmw and Ctlmw are passed to
            // Comp_wat. All four are 1.0 at nominal, so only their perturbation changes the
            // results.
            double Cplmo = x[8];
            double Ctlmo = x[9];
            double Cplmw = x[10];
            double Ctlmw = x[11];

            //Calculations

            int whichWaterModel = 0;
            // The water-density model flag sent to Comp_wat is 1 when PM is selected and 0
            // otherwise.
            if (GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                whichWaterModel = 1;
            }
            int whichWater = 0;
            // The water-type flag is read even when WD is not PM.
            if (GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                whichWater = 1;
            }
            // densWater is element 0 of Comp_wat's result at meter pressure and meter temperature,
            // taken from x, so perturbing Pm, Tm, DWst, Ctlmw or Cplmw moves it.
            double densWater = B112.Comp_wat(Pm, Tm, DWst, Ctlmw, Cplmw, whichWaterModel, whichWater)[0];

            // Refers the measured mixture density from densitometer conditions (Pd, Td) toward
            // standard conditions. Element 0 is the standard density, and all five arguments come
            // from x.
            double StdDen = GetSubCalcOutputs(linePressure: Pm, lineTemperature: Tm, measuredDensity: DM_mix, densPressure: Pd, densTemp: Td)[0];

            // Dividing by Cplmo·Ctlmo lets their perturbation move the mixture standard density.
            // For example, with Cplmo = 1.0005, 850 becomes about 849.575.
            double M_mix = StdDen / (Cplmo * Ctlmo);

            // Second referral, from the standard density M_mix back to meter conditions. Only
            // element 1 is used, because the API2004 branch leaves element 0 at 0 when a standard
            // density is supplied.
            double DensLiquid = GetSubCalcOutputs(linePressure: Pm, lineTemperature: Tm, measuredDensity: DM_mix, densPressure: Pd, densTemp: Td, standardDensity: M_mix)[1];
            // Multiplying by the same product restores the factor, so at nominal both steps cancel
            // and only a perturbation leaves a trace.
            DensLiquid = DensLiquid * (Cplmo * Ctlmo);

            // Solves DensLiquid = (1 − WCv)·ρoil + WCv·ρwater for the oil density at the meter.
            // With 860, 0.04 and 1000 it gives (860 − 40) / 0.96 ≈ 854.17. A WCv of 1 divides by
            // zero.
            double WCm = (DensLiquid - WCv * densWater) / (1 - WCv);

            // Refers that oil density from meter conditions to standard density. Only
            // measuredDensity, densPressure and densTemp are passed, so the line pressure and
            // temperature inside the branch fall back to the entered Pm and Tm, not to the values
            // in x.
            double OilDens = GetSubCalcOutputs(measuredDensity: WCm, densPressure: Pm, densTemp: Tm)[0] / (Cplmo * Ctlmo);
            // Volume-weighted ratio of line density to standard density for oil and water. With
            // WCv 0.04, an oil ratio of 0.99 and a water ratio of 0.995, it is 0.96·0.99 +
            // 0.04·0.995 = 0.9902.
            double MixDen = ((1 - WCv) * (WCm / OilDens)) + (WCv * (densWater / DWst));

            // Splits the mixture volume flow by water cut. With Q_mix 100 and WCv 0.04 this gives
            // 96 of oil and 4 of water at line conditions.
            double QmixVs = Q_mix * (1 - WCv);
            double QWv = Q_mix * WCv;
            // Oil mass flow is the oil line volume times the oil line density WCm.
            double QOms = QmixVs * WCm;
            // Water mass flow uses the Comp_wat density at meter conditions. For 4 of water at
            // 1000 it is 4000.
            double QWms = QWv * densWater;
            // Dividing by the water standard density gives the water standard volume. For 4000 and
            // 1040 that is about 3.846.
            double QWvs = QWms / DWst;

            // Net oil standard volume is the mixture's standard volume, Q_mix·MixDen, minus the
            // water's standard volume.
            double DeltaOms = Q_mix * MixDen - QWvs;

            // This index order is relied on by CalculateSensitivity (indexes 0 to 3), by
            // BlockCalculations (res1[0] to res1[3]) and by the intermediates (row 9, indexes 4 to
            // 9).
            return new double[] { QOms, QWms, QWvs, DeltaOms, DensLiquid, M_mix, MixDen, WCm, OilDens, densWater };
        }

        /// <summary>
        /// Central-difference sensitivity of one MainFunction result to each input. Input i is set
        /// to x−dx and then x+dx, with dx = u/divisor, and result[i] = (f(x+dx) − f(x−dx)) / 2dx.
        /// For example, for f = 3·x and dx = 0.5, the difference of 3 over a width of 1 gives 3. OW
        /// and massFlow pick the result index.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, bool massFlow)
        {
            // x0 is the caller's array, not a copy, so the perturbations below change the caller's
            // x while the loop runs.
            double[] x0 = inp;
            double[] udx = m_unc;
            double[] dx = new double[inp.Length];
            double[] x1 = new double[inp.Length];
            double[] x2 = new double[inp.Length];
            double[] f1 = new double[inp.Length];
            double[] f2 = new double[inp.Length];
            double[] result = new double[inp.Length];

            for (int i = 0; i < inp.Length; i++)
            {
                // The step is the uncertainty over its divisor. For u = 0.0005 and divisor 2 it is
                // 0.00025.
                dx[i] = udx[i] / PD_Div[i];
                x1[i] = x0[i] + dx[i];
                x2[i] = x0[i] - dx[i];
                // Only element i is moved at a time and the others stay at nominal, which makes
                // each result a partial derivative.
                x0[i] = x2[i];

                // OW 0 with massFlow picks index 0, OW 0 without it picks 3, and OW 1 with
                // massFlow picks 1. Any other combination, including an OW other than 0 or 1,
                // takes index 2.
                if (OW == 0 && massFlow)
                {
                    f1[i] = MainFunction(x0, add_in)[0];
                }
                else if (OW == 0 && !massFlow)
                {
                    f1[i] = MainFunction(x0, add_in)[3];
                }
                else if (OW == 1 && massFlow)
                {
                    f1[i] = MainFunction(x0, add_in)[1];
                }
                else
                {
                    f1[i] = MainFunction(x0, add_in)[2];
                }
                // Element i now sits at x+dx for the second evaluation.
                x0[i] = x1[i];

                if (OW == 0 && massFlow)
                {
                    f2[i] = MainFunction(x0, add_in)[0];
                }
                else if (OW == 0 && !massFlow)
                {
                    f2[i] = MainFunction(x0, add_in)[3];
                }
                else if (OW == 1 && massFlow)
                {
                    f2[i] = MainFunction(x0, add_in)[1];
                }
                else
                {
                    f2[i] = MainFunction(x0, add_in)[2];
                }

                // Stays 0 for an input with zero uncertainty, see below.
                result[i] = 0;

                // An input with zero uncertainty gets a sensitivity of 0 instead of 0/0, which is
                // NaN. Both MainFunction calls above still run for it.
                if (udx[i] != 0)
                {
                    result[i] = (f2[i] - f1[i]) / (2.00 * dx[i]);
                }

                // Subtracting dx from x+dx puts element i back at its nominal value, up to
                // floating-point rounding, before the next input is moved.
                x0[i] = x0[i] - dx[i];
            }
            return result;
        }

        /// <summary>
        /// Runs the sub-calculation chosen by Calc and returns {standard density, density at line
        /// conditions}. Most branches solve twice on the same object: first for standard density
        /// from a density measured at densPressure and densTemp, then for density at linePressure
        /// and lineTemperature from standardDensity or, if that is null, from the standard density
        /// just found. Any argument left null falls back to the matching entered input. If no Calc
        /// option is true, both elements stay 0.
        /// </summary>
        private double[] GetSubCalcOutputs(double? linePressure = null, double? lineTemperature = null, double? measuredDensity = null,
            double? densPressure = null, double? densTemp = null, double? standardDensity = null)
        {
            double StdDen = 0;
            double Dens = 0;

            // Each branch copies this calculation's option choices onto its sub-calculation before
            // writing inputs, so the sub-calculation always reflects the current options.
            OptionGroup calc_optionGroup = this.GetOptionGroup("Calc");
            // Unlike the other branches, c251 solves only one way per call. With no
            // standardDensity it takes both values from the DenFromAltDen solve. Otherwise it
            // solves DenFromStd and returns 0 as the standard density.
            if (calc_optionGroup.GetOption("API2004").BoolValue)
            {
                //C.251

                //Commodity group
                IOption CG_selectedOpt = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                // FirstOrDefault gives null if no option in the group is true, and the .Id access
                // then throws. The same holds for each selected-option lookup below.
                c251.GetOptionGroup("ComGroup").GetOption(CG_selectedOpt.Id).Value = true;

                //Temperature scale
                IOption TS_selectedOpt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(TS_selectedOpt.Id).Value = true;

                // Called after the options are set and before any input value is written, the same
                // order every branch keeps.
                c251.AllInputsToSiUnit();

                if (standardDensity == null)
                {
                    //Solve for DenFromAltDen
                    c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;

                    // Densitometer conditions and measured density come first, then the line
                    // conditions at which Density is evaluated.
                    c251.GetInput("AltPressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                    c251.GetInput("AltTemp").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                    c251.GetInput("AltDensity").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                    c251.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;
                    c251.GetInput("Vapour").Value = (double)GetInput("Pe").InputUnit;
                    c251.GetInput("Thermal").Value = (double)GetInput("Thermal").InputUnit;
                    // StdDen is read from an intermediate of c251, and Dens from its output.
                    StdDen = (double)c251.GetIntermediate("StdDen").OutputUnit;
                    Dens = (double)c251.GetOutput("Density").OutputUnit;
                }
                else
                {
                    //Solve for DenFromStd
                    c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;

                    // standardDensity is never null on this path, so the fallback to StdDen (still
                    // 0) is not reached.
                    c251.GetInput("StdDensity").Value = standardDensity ?? StdDen;
                    c251.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;
                    c251.GetInput("Vapour").Value = (double)GetInput("Pe").InputUnit;
                    Dens = (double)c251.GetOutput("Density").OutputUnit;
                }


            }
            else if (calc_optionGroup.GetOption("API1980").BoolValue)
            {
                // Density Range is forced to Auto on every call. Solve For is switched from StdDen
                // to Den part-way through, so Standard Density must be read before that switch.
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                //Solve for StdDensity
                c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                IOption DR_selectedOpt = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("ProductGroup").GetOption(DR_selectedOpt.Id).Value = true;

                IOption TS_selectedOpt = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(TS_selectedOpt.Id).Value = true;

                // TS_selectedOpt is reused here for the Precision group.
                TS_selectedOpt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(TS_selectedOpt.Id).Value = true;

                // The boolean is copied as a value, so Include is set or cleared to match on each
                // call.
                c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                c023.AllInputsToSiUnit();
                c023.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c023.GetInput("T").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c023.GetInput("Density").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c023.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c023.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double)GetInput("K2").InputUnit;

                // Read while Solve For is still StdDen. This is the value returned as element 0
                // even when a standardDensity was supplied.
                StdDen = (double)c023.GetOutput("Standard Density").OutputUnit;

                //Solve for Density
                c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                // A supplied standardDensity replaces the value just computed, so the first solve
                // only affects the returned element 0.
                c023.GetInput("Standard Density").Value = standardDensity ?? StdDen;
                c023.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                c023.GetInput("T").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;

                Dens = (double)c023.GetOutput("Density").OutputUnit;
            }
            else if (calc_optionGroup.GetOption("Table24").BoolValue)
            {
                //Solve the DenIn
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                //Solve for standard density
                c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;

                // Table24 sets both DenIn and Solve before copying the vapour-pressure and
                // rounding choices.
                c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }
                c303.AllInputsToSiUnit();
                // 101325, one standard atmosphere in pascals, is written to DummyEqPress on every
                // call regardless of Pe, which goes separately to EqPress.
                c303.GetInput("DummyEqPress").Value = 101325;
                c303.GetInput("Temp").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c303.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c303.GetInput("LineDen").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c303.GetInput("EqPress").Value = (double)GetInput("Pe").InputUnit;

                // Read before Solve switches to Density, after which the same object is re-solved
                // with line conditions.
                StdDen = (double)c303.GetOutput("StdDensity").OutputUnit;

                //Solve for density
                c303.GetOptionGroup("Solve").GetOption("Density").Value = true;

                c303.GetInput("Temp").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;
                c303.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                c303.GetInput("StdDen").Value = standardDensity ?? StdDen;

                Dens = (double)c303.GetOutput("Density").OutputUnit;
            }
            else if (calc_optionGroup.GetOption("Table54API").BoolValue)
            {
                //Density Range option
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                // Solve For standard density option
                c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                //Solve Vapour Press Option
                c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                // The precision choice is copied by Id, so c012's Precision group must contain
                // both Full and Rounding.
                IOption precision_option = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c012.GetOptionGroup("Precision").GetOption(precision_option.Id).Value = true;


                c012.AllInputsToSiUnit();

                c012.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c012.GetInput("T").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c012.GetInput("Density").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c012.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;

                // Taken from the StdDen solve. The Den solve that follows reuses c012 with only
                // Standard Density, Pressure and T changed.
                StdDen = (double)c012.GetOutput("Standard Density").OutputUnit;

                //Solving for density as output
                c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                //Stablishing the inputs
                c012.GetInput("Standard Density").Value = standardDensity ?? StdDen;
                c012.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                c012.GetInput("T").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;

                Dens = (double)c012.GetOutput("Density").OutputUnit;
            }
            else if (calc_optionGroup.GetOption("Table54IP").BoolValue)
            {
                //Solve for StdDensity
                c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                //Soving for Vapor Option
                c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                //Solve for precision
                IOption precision_option = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                // Copied by Id into c019, like Table54API above.
                c019.GetOptionGroup("Precision").GetOption(precision_option.Id).Value = true;

                c019.AllInputsToSiUnit();

                c019.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c019.GetInput("T").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c019.GetInput("Density").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c019.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;

                // Standard density from the measured density at densitometer conditions, before
                // Solve For changes.
                StdDen = (double)c019.GetOutput("Standard Density").OutputUnit;

                //Solve For Density
                c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;

                c019.GetInput("Standard Density").Value = standardDensity ?? StdDen;
                c019.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                c019.GetInput("T").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;

                Dens = (double)c019.GetOutput("Density").OutputUnit;
            }
            else if (calc_optionGroup.GetOption("IP").BoolValue)
            {
                //Solve for StdDensity
                c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                //Soving for Vapor Option
                c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                //Solve for precision
                IOption precision_option = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                // The same variable is reused below for ProductGroup and StdTemp.
                c022.GetOptionGroup("Precision").GetOption(precision_option.Id).Value = true;

                // The IP branch, like API1980, also carries the product group and the K0 to K2
                // inputs.
                precision_option = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(precision_option.Id).Value = true;
                precision_option = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(precision_option.Id).Value = true;

                c022.AllInputsToSiUnit();

                c022.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c022.GetInput("T").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c022.GetInput("Density").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c022.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c022.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
                c022.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
                c022.GetInput("K2").Value = (double)GetInput("K2").InputUnit;

                StdDen = (double)c022.GetOutput("Standard Density").OutputUnit;

                //Solve For Density
                c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;

                c022.GetInput("Standard Density").Value = standardDensity ?? StdDen;
                c022.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;
                c022.GetInput("T").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;
                Dens = (double)c022.GetOutput("Density").OutputUnit;
            }
            else if (calc_optionGroup.GetOption("TP25").BoolValue)
            {
                //Option StdDen
                c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;


                // The VapPress2 Id (Include or Calculated) and the StdTemp2 Id are copied onto
                // c295's VapPress and StdTemp groups.
                IOption vp_option = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("VapPress").GetOption(vp_option.Id).Value = true;
                vp_option = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("StdTemp").GetOption(vp_option.Id).Value = true;

                // This calculation's Full maps to FullPrec, and any other choice to FullRound.
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                c295.AllInputsToSiUnit();
                c295.GetInput("Temp").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c295.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c295.GetInput("Density").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c295.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;

                // Read while SolveFor is StdDensity.
                StdDen = (double)c295.GetOutput("StdDensity").OutputUnit;

                //Option Density
                c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;

                // c295 takes the standard density for the second solve through its DensityCon
                // input.
                c295.GetInput("DensityCon").Value = standardDensity ?? StdDen;
                c295.GetInput("Temp").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;
                c295.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;

                Dens = (double)c295.GetOutput("Density").OutputUnit;
            }
            else if (calc_optionGroup.GetOption("TP27").BoolValue)
            {
                //Option StdDen
                c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

                // Same sequence as TP25, applied to c296.
                IOption vp_option = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(vp_option.Id).Value = true;
                vp_option = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(vp_option.Id).Value = true;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                c296.AllInputsToSiUnit();
                c296.GetInput("Temp").Value = densTemp ?? (double)GetInput("Td").InputUnit;
                c296.GetInput("Pressure").Value = densPressure ?? (double)GetInput("Pd").InputUnit;
                c296.GetInput("Density").Value = measuredDensity ?? (double)GetInput("pd").InputUnit;
                c296.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;

                StdDen = (double)c296.GetOutput("StdDensity").OutputUnit;

                //Option Density
                c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;

                c296.GetInput("DensityCon").Value = standardDensity ?? StdDen;
                c296.GetInput("Temp").Value = lineTemperature ?? (double)GetInput("Tm").InputUnit;
                c296.GetInput("Pressure").Value = linePressure ?? (double)GetInput("Pm").InputUnit;

                Dens = (double)c296.GetOutput("Density").OutputUnit;
            }

            // Element 0 may be 0 on the API2004 path when a standard density was supplied, and
            // both elements are 0 when no Calc option matched.
            return new double[] { StdDen, Dens };
        }

        /// <summary>
        /// Temperature-correction uncertainty in percent from meter temperature Tm, treated as
        /// kelvin. The value is converted to °F. It gives 0.05 up to 100 °F, rises by 0.002 per °F
        /// to 0.35 at 250 °F, and stays at 0.35 above that. For example, 333.15 K is 140 °F, which
        /// gives 0.05 + 0.002·40 = 0.13.
        /// </summary>
        private static double Fun_UCtl_API(double Tm)
        {
            // Kelvin to Fahrenheit conversion. For example, 298.15 K gives 77 °F, which falls in
            // the first band.
            double val = (1.8 * (Tm - 273.15)) + 32.0;
            if ((val <= 100))
            {
                return 0.05;
            }
            else if (((val > 100)
                        && (val <= 250)))
            {
                // The bands join with no jump at both ends: 100 °F gives 0.05 and 250 °F gives
                // 0.05 + 0.3 = 0.35.
                return ((0.002 * (val - 100)) + 0.05);
            }
            else
            {
                return 0.35;
            }
        }

        /// <summary>
        /// Pressure-correction uncertainty in percent from meter pressure Pm. Pm is scaled by 10⁻⁵
        /// and reduced by 1.10325. The result gives 0.05 up to 34.47, a linear ramp to 0.21 at
        /// 103.42, and 0.21 above that.
        /// </summary>
        private static double Fun_UCpl_API(double Pm)
        {
            // For example, Pm = 6 000 000 gives Pm_temp = 60 − 1.10325 = 58.89675, which is in the
            // middle band.
            double Pm_temp = ((Pm * Math.Pow(10, -5)) - 1.10325);

            if ((Pm_temp <= 34.47))
            {
                return 0.05;
            }
            else if (((Pm_temp > 34.47)
                        && (Pm_temp <= 103.42)))
            {
                // The slope equals 0.16 / 68.95, so the ramp meets 0.21 exactly at 103.42. For
                // 58.89675 it gives 0.05 + 0.0023205·24.42675 ≈ 0.1067.
                return ((0.0023205221174764316 * (Pm_temp - 34.47)) + 0.05);
            }
            else
            {
                return 0.21;
            }
        }



    }
}
