/*
 * Computes net oil and water flow rates, by mass and by standard volume, with their uncertainties,
 * from a mixture mass flow, a densitometer reading and a measured water cut. Density referral
 * between densitometer, meter and standard conditions goes through one of eight sub-calculation
 * objects picked by the "Calc" option, whose settings are copied into that object on every call.
 * MainFunction maps one input vector to the flows, CalculateSensitivity re-runs it with each input
 * nudged both ways, and BlockCalculations combines the resulting coefficients with the input
 * uncertainties. Each intermediate, output and table row reads a fresh BlockCalculations result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System.Linq;

// ReSharper disable InconsistentNaming

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Registers its option groups, inputs, constants, intermediates, outputs and activations
    /// through the UncertaintyCalculation overrides below. The sub-calculation fields keep their
    /// settings between calls, so every code path that uses one sets each option it relies on
    /// before reading a result.
    /// </summary>
    public class B305 : UncertaintyCalculation
    {
        public const string CalcTitle = "Net Oil Flow Rates";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "28/01/2015";

        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable both read the coverage
        /// factor. It stays null until InitInputs has assigned it.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Each sub-calculation instance is created once and reused, and its option groups and
        /// inputs are overwritten on every call. The branch each serves: c012 Table54API, c019
        /// Table54IP, c022 IP, c023 API1980, c251 API2004, c295 TP25, c296 TP27, c303 Table24.
        /// </summary>
        private readonly C012 c012 = new C012();
        private readonly C019 c019 = new C019();
        private readonly C022 c022 = new C022(); //Physical Properties: Density Calcs IP Paper 2 Hydrocarbon Oils
        private readonly C023 c023 = new C023(); //Physical Properties: Density Calcs API MPMS Ch.11.1 1980
        private readonly C251 c251 = new C251(); //Terminal Documents: API MPMS Ch.11.1 (Volume 11/Volume 13) 2004
        private readonly C295 c295 = new C295(); //Terminal Documents: Petroleum Calcs TP-25
        private readonly C296 c296 = new C296(); //Terminal Documents: Petroleum Calcs TP-27	
        private readonly C303 c303 = new C303(); //Physical Properties: Density Calcs API MPMS Ch.11.2.1 1952

        /// <summary>
        /// The two delegate assignments let the base class rebuild the budget and results tables
        /// itself, and the direct calls that follow build both tables once now. Both builders look
        /// up inputs, options and outputs by name, so those must already be registered when this
        /// body runs.
        /// </summary>
        public B305()
        {
            // Uses the runtime type name, so a derived class would report its own name here.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with the en-GB culture, so the constant is read day first; a month-first
            // culture would reject it because the first field is larger than 12.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        // Define each group of options as one appears
        protected override void InitOptionGroups()
        {
            // Calc equation group
            var calcGroup = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            // GetSubCalcOutputs and StdDensityFromSubCalc test these ids in this order and run
            // only the first one that is selected. The first option of each radio group is passed
            // true and the rest false.
            calcGroup.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            calcGroup.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            calcGroup.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calcGroup.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calcGroup.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calcGroup.AddOption("IP", false, true, "IP Paper 2");
            calcGroup.AddOption("TP25", false, true, "GPA TP-25");
            calcGroup.AddOption("TP27", false, true, "GPA TP-27");

            // Commodity group group
            var comGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            // These ids are forwarded unchanged to c251's ComGroup when API2004 is selected, so
            // each one must also exist there. Choosing User additionally makes the Thermal input
            // applicable.
            comGroup.AddOption("Crude", true, true, "Crude Oil");
            comGroup.AddOption("Fuel", false, true, "Fuel Oils");
            comGroup.AddOption("Jet", false, true, "Jet Fuels");
            comGroup.AddOption("Trans", false, true, "Transition Zone");
            comGroup.AddOption("Gas", false, true, "Gasolines");
            comGroup.AddOption("Lube", false, true, "Lubricating Oil");
            comGroup.AddOption("User", false, true, "User entered");

            // Product group group
            var productGroup = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            // Forwarded by id to c023 (API1980) and c022 (IP), so the ids must match those
            // sub-calculations' ProductGroup options. Other additionally makes K0, K1 and K2
            // applicable.
            productGroup.AddOption("CrudeOil", true, true, "Crude Oil");
            productGroup.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            productGroup.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            productGroup.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            productGroup.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            productGroup.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            productGroup.AddOption("Other", false, true);

            // Standard temperature group
            var stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            // StdTemp ids are copied to c023 and c022; StdTemp2 ids below are copied to c251, c295
            // and c296. Renaming an id here breaks the GetOption lookup in the matching
            // sub-calculation.
            stdTemp.AddOption("15", true, true, "15°C");
            stdTemp.AddOption("60", false, true, "60°F");

            var stdTemp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            // Offers the extra 20°C choice and is the group shown for API2004, TP25 and TP27.
            stdTemp2.AddOption("15", true, true, "15°C");
            stdTemp2.AddOption("20", false, true, "20°C");
            stdTemp2.AddOption("60", false, true, "60°F");

            // A Boolean group with one option; its BoolValue is copied into the Include option of
            // c023, c303, c012, c019 or c022, and when set it makes Pe applicable.
            var vapPress = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
            vapPress.AddOption("VapPress", false, true, "Include");

            var vapPress2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            // The selected id, Include or Calculated, is copied by name into the VapPress group of
            // c295 or c296; only Include makes Pe applicable.
            vapPress2.AddOption("Include", true, true, "User entered");
            vapPress2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Precision group
            var precision = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            // Full maps to Full or FullPrec in c303, c295 and c296, and anything else to Rounding
            // or FullRound; c023, c012, c019 and c022 receive the id unchanged.
            precision.AddOption("Full", true, true);
            precision.AddOption("Rounding", false, true);

            // Density Referral Uncertainty group
            var drUnc = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
            // Decides where the oil model uncertainties m_unc[8] and m_unc[9] come from: Manual
            // reads U_Cplmo and U_Ctlmo, API calls the B112 functions of meter pressure and
            // temperature.
            drUnc.AddOption("API", true, true, "API MPMS Ch11.1");
            drUnc.AddOption("Manual", false, true);

            // Water density group
            var wD = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            // Becomes the 0/1 flag x2 passed to B112.Comp_wat in MainFunction: WB gives 0, PM
            // gives 1.
            wD.AddOption("WB", true, true, "Wagenbreth & Blanke");
            wD.AddOption("PM", false, true, "Patterson & Morris");

            // Water Choice group
            var wC = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
            // Becomes the flag c0 for B112.Comp_wat (AirSat gives 1); it is only made applicable
            // when WD is PM.
            wC.AddOption("AirFree", true, true, "Air Free Water");
            wC.AddOption("AirSat", false, true, "Air Saturated Water");
        }

        /// <summary>
        /// Input ids are the strings BlockCalculations, GetSubCalcOutputs and the table builders
        /// pass to GetInput, so renaming one means changing every lookup of it. The prerequisite
        /// values reach MainFunction in the order fixed by the inp array in BlockCalculations.
        /// </summary>
        protected override void InitInputs()
        {
            // K factor Input
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);

            // Standard Inputs
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Becomes inp[7]: MainFunction divides the water mass flow by it, and B112.Comp_wat
            // scales it to meter conditions.
            AddInput("Inputs", "wStdDen", "Water standard density", 999.102, true, new UTStandardDensity(),
                StandardDensityUnits.Kgperm3);
            // Becomes m_unc[7], the uncertainty paired with wStdDen in the sensitivity pass.
            AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1.0, true, new UTStandardDensity(),
                StandardDensityUnits.Kgperm3);
            // Passed only to c251 on its DenFromAltDen path and placed in add_in; made applicable
            // only for the User commodity group.
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(),
                PerTemperatureUnits.Kelvin);
            // K0, K1 and K2 are passed only to c023 and c022, and are made applicable only when
            // ProductGroup is Other.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Read only when DRUnc is Manual, becoming m_unc[8]; U_Ctlmo below becomes m_unc[9].
            AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, false, new UTFactor(),
                FactorUnits.PerCent);

            // Mechanical Prerequisites
            AddInput("Prerequisites", "Pd", "Densitometer pressure", 10.0, true, new UTPressureU(),
                PressureUUnits.bar);
            // Pd, Td, Pm, Tm, pd, qm and WC fill inp[0] to inp[6] in that order, which
            // MainFunction unpacks as P, T, P1, T1, p, Q and wc.
            AddInput("Prerequisites", "Td", "Densitometer temperature", 26.0, true, new UTTemperature(),
                TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Pm", "Meter pressure", 20.0, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Tm", "Meter temperature", 25.0, true, new UTTemperature(),
                TemperatureUnits.Celcius);

            // Soft Linking Prerequisites
            AddInput("Prerequisites", "pd", "Measured mixture density", 916.0, true, new UTDensity(),
                DensityUnits.Kgperm3);
            // Besides feeding inp[5], its chosen unit sets the unit used for the mass rows of
            // UpdateOutputTable.
            AddInput("Prerequisites", "qm", "Mixture mass flow rate", 100000.0, true, new UTMassPerTime(),
                MassPerTimeUnits.KgPerhr);
            // MainFunction uses this value in (rhower − pw_corr·wc)/(1 − wc), so a water cut that
            // reaches MainFunction as 1 divides by zero.
            AddInput("Prerequisites", "WC", "Measured water cut", 31.3188, true, new UTFactor(), FactorUnits.PerCent);

            // Uncertainty Prerequisites
            AddInput("Prerequisites", "U_Pd", "Uncertainty in densitometer pressure", 0.04215491249, true,
                new UTPressureU(), PressureUUnits.bar);
            // Each U_ input sits in m_unc at the same index as its value in inp, which is how
            // CalculateSensitivity pairs a step size with the entry it perturbs.
            AddInput("Prerequisites", "U_Td", "Uncertainty in densitometer temperature", 0.358747822293042, true,
                new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.246271308206, true, new UTPressureU(),
                PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.400655712551, true,
                new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "U_pd", "Uncertainty in measured density", 0.492368696541, true, new UTDensity(),
                DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_qm", "Uncertainty in mixture volume flow rate", 185.6824358329, true,
                new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 2.009975124224, true, new UTFactor(),
                FactorUnits.PerCent);
        }

        /// <summary>
        /// C1 and D1 are read only to fill add_in in BlockCalculations; each is a lambda returning
        /// a fixed kelvin value.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("C1", () => 443.00, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddConstant("D1", () => 543.00, true, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Each intermediate calls BlockCalculations afresh and reads its last row, ordered {pwm,
        /// pmixm, pmixstd, pom, postd, pwstd, woilstd}; these come from MainFunction's third row
        /// and the fraction slots of its first two rows. Index 0 is pw_corr, the water density at
        /// meter conditions.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Intermediate Calculation Results
            AddIntermediate("Intermediates", "pwm", "Water density", () => BlockCalculations()[10][0], true, new UTDensity(),
                DensityUnits.Kgperm3);
            // Index 1 is rhower, the mixture density recomputed at meter pressure and temperature
            // from the referred standard density.
            AddIntermediate("Intermediates", "pmixm", "Mixture density", () => BlockCalculations()[10][1], true, new UTDensity(),
                DensityUnits.Kgperm3);
            // Index 2 is rhom, the standard density referred from the densitometer reading and
            // divided by the oil model factors.
            AddIntermediate("Intermediates", "pmixstd", "Mixture standard density", () => BlockCalculations()[10][2],
                true, new UTDensity(), DensityUnits.Kgperm3);
            // Index 3 is wom, the oil density at meter conditions solved from the water-cut mixing
            // balance.
            AddIntermediate("Intermediates", "pom", "Oil density", () => BlockCalculations()[10][3], true, new UTDensity(),
                DensityUnits.Kgperm3);
            // Index 4 is dens_o, the oil standard density that divides the oil mass flow.
            AddIntermediate("Intermediates", "postd", "Oil standard density", () => BlockCalculations()[10][4], true,
                new UTDensity(), DensityUnits.Kgperm3);
            // Index 5 is MainFunction's wfrac, read from c[1][2].
            AddIntermediate("Intermediates", "xmw", "Water mass fraction", () => BlockCalculations()[10][5], true,
                new UTScalar(), ScalarUnits.Scalar);
            // Index 6 is frac, which is 1 − wfrac.
            AddIntermediate("Intermediates", "xmo", "Oil mass fraction", () => BlockCalculations()[10][6], true,
                new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Outputs read rows 0 to 3 of BlockCalculations: net oil mass, water mass, water standard
        /// volume, net oil standard volume. Within a row index 3 is the flow itself and indices 0,
        /// 1 and 2 are the first three values returned by CommonFunctions.Fun_Comb_Unc, which these
        /// outputs label expanded absolute, expanded relative and standard absolute. Every lambda
        /// runs a full BlockCalculations on each read.
        /// </summary>
        protected override void InitOutputs()
        {
            // ------- Calculation Results
            AddOutput("Outputs", "MassNetOilFlowRate", "Mass", () => BlockCalculations()[0][3], false,
                new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false,
                new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass", () => BlockCalculations()[0][0], false, new UTMassPerTime(),
                MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilExpRelUnc", "Mass", () => BlockCalculations()[0][1], false, new UTFactor(),
                FactorUnits.PerCent);
            // Row 1 is the water mass flow ws, with uncertainties from the wsig coefficients.
            AddOutput("Outputs", "MassWaterFlowRate", "Mass", () => BlockCalculations()[1][3], false, new UTMassPerTime(),
                MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false,
                new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass", () => BlockCalculations()[1][0], false, new UTMassPerTime(),
                MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterExpRelUnc", "Mass", () => BlockCalculations()[1][1], false, new UTFactor(),
                FactorUnits.PerCent);
            // Row 2 is the water standard volume wsstd, with coefficients wisig.
            AddOutput("Outputs", "StdWaterFlowRate", "Standard volume", () => BlockCalculations()[2][3], false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume", () => BlockCalculations()[2][0], false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume", () => BlockCalculations()[2][1], false,
                new UTFactor(), FactorUnits.PerCent);
            // Row 3 is wosstd, the net oil mass over the oil standard density, with coefficients
            // osig.
            AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume", () => BlockCalculations()[3][3], false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[3][2], false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume", () => BlockCalculations()[3][0], false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume", () => BlockCalculations()[3][1], false,
                new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Each Activates link makes a group or input applicable only under the given option. For
        /// each Calc option the links match the groups that its branch in StdDensityFromSubCalc and
        /// GetSubCalcOutputs copies into the sub-calculation.
        /// </summary>
        protected override void InitActivations()
        {
            // Activate Parameters
            var in1 = GetOptionGroup("Calc").GetOption("API2004");
            // API2004 makes Pe applicable directly because neither vapour pressure group is
            // activated for it, while its branch always writes Pe to c251's Vapour input.
            in1.Activates(GetOptionGroup("ComGroup"));
            in1.Activates(GetOptionGroup("StdTemp2"));
            in1.Activates(GetInput("Pe"));

            var in2 = GetOptionGroup("Calc").GetOption("API1980");
            in2.Activates(GetOptionGroup("ProductGroup"));
            in2.Activates(GetOptionGroup("StdTemp"));
            in2.Activates(GetOptionGroup("VapPress"));
            in2.Activates(GetOptionGroup("Precision"));

            // Table24 and both Table 54 options need only the vapour and precision groups; their
            // branches copy no product group or standard temperature.
            var in3 = GetOptionGroup("Calc").GetOption("Table24");
            in3.Activates(GetOptionGroup("VapPress"));
            in3.Activates(GetOptionGroup("Precision"));

            var in4 = GetOptionGroup("Calc").GetOption("Table54API");
            in4.Activates(GetOptionGroup("VapPress"));
            in4.Activates(GetOptionGroup("Precision"));

            var in5 = GetOptionGroup("Calc").GetOption("Table54IP");
            in5.Activates(GetOptionGroup("VapPress"));
            in5.Activates(GetOptionGroup("Precision"));

            // IP uses the same groups as API1980, matching the copies made in its branch, which
            // also passes K0 to K2.
            var in6 = GetOptionGroup("Calc").GetOption("IP");
            in6.Activates(GetOptionGroup("ProductGroup"));
            in6.Activates(GetOptionGroup("StdTemp"));
            in6.Activates(GetOptionGroup("VapPress"));
            in6.Activates(GetOptionGroup("Precision"));

            // TP25 and TP27 use StdTemp2 and VapPress2 rather than StdTemp and VapPress, matching
            // what their branches copy.
            var in7 = GetOptionGroup("Calc").GetOption("TP25");
            in7.Activates(GetOptionGroup("StdTemp2"));
            in7.Activates(GetOptionGroup("VapPress2"));
            in7.Activates(GetOptionGroup("Precision"));

            var in8 = GetOptionGroup("Calc").GetOption("TP27");
            in8.Activates(GetOptionGroup("StdTemp2"));
            in8.Activates(GetOptionGroup("VapPress2"));
            in8.Activates(GetOptionGroup("Precision"));

            // The water choice only changes the PELREVO_C299-style model selected by PM, so only
            // PM shows it.
            var in9 = GetOptionGroup("WD").GetOption("PM");
            in9.Activates(GetOptionGroup("WC"));

            // Pe Activators
            GetOptionGroup("VapPress").GetOption("VapPress").Activates(GetInput("Pe"));
            GetOptionGroup("VapPress2").GetOption("Include").Activates(GetInput("Pe"));

            // Thermal Activators
            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));

            // ATD Activators
            var in10 = GetOptionGroup("ProductGroup").GetOption("Other");
            // K0 to K2 are sent to c023 and c022 on every call, but are only shown for the Other
            // product group.
            in10.Activates(GetInput("K0"));
            in10.Activates(GetInput("K1"));
            in10.Activates(GetInput("K2"));

            // Manual Activator
            var in11 = GetOptionGroup("DRUnc").GetOption("Manual");
            // Mirrors BlockCalculations, which reads U_Cplmo and U_Ctlmo only when DRUnc is
            // Manual.
            in11.Activates(GetInput("U_Cplmo"));
            in11.Activates(GetInput("U_Ctlmo"));
        }

        /// <summary>
        /// Builds the nominal input vector, its matching uncertainty vector and a divisor vector,
        /// runs MainFunction once for nominal results and CalculateSensitivity four times, then
        /// combines each coefficient set with CommonFunctions.Fun_Comb_Unc. Each sensitivity pass
        /// makes 24 MainFunction calls, so one call here makes 97. The 11 returned rows are: 0 to 3
        /// the four flows with uncertainties, 4 m_unc, 5 PD_Div, 6 to 9 sig, wsig, wisig, osig, and
        /// 10 the intermediate densities and fractions.
        /// </summary>
        private double[][] BlockCalculations()
        {
            double Cplmo;
            double Ctlmo;

            // Manual takes the user's oil model uncertainties as entered; otherwise they come from
            // the B112 functions at the nominal meter pressure and temperature, divided by 100.
            if (GetOptionGroup("DRUnc").GetOption("Manual").BoolValue)
            {
                Cplmo = (double) GetInput("U_Cplmo").InputUnit;
                Ctlmo = (double) GetInput("U_Ctlmo").InputUnit;
            }
            else
            {
                Cplmo = B112.Fun_UCpl_API((double) GetInput("Pm").InputUnit)/100;
                Ctlmo = B112.Fun_UCtl_API((double) GetInput("Tm").InputUnit)/100;
            }

            // This order is the contract with MainFunction's x[0] to x[11] and with the row order
            // in UpdateInputTable. The last four entries are unit multipliers for the oil and
            // water model factors: they leave the nominal result unchanged and let
            // CalculateSensitivity step each factor by its m_unc entry.
            double[] inp =
            {
                (double) GetInput("Pd").InputUnit, (double) GetInput("Td").InputUnit, (double) GetInput("Pm").InputUnit,
                (double) GetInput("Tm").InputUnit, (double) GetInput("pd").InputUnit, (double) GetInput("qm").InputUnit,
                (double) GetInput("WC").InputUnit, (double) GetInput("wStdDen").InputUnit, 1.0, 1.0, 1.0, 1.0
            };
            // Passed unchanged to every MainFunction call, including the perturbed ones;
            // CalculateSensitivity never writes to it.
            double[] add_in =
            {
                0.0, 0.0, (double) GetInput("Pe").InputUnit, (double) GetInput("Thermal").InputUnit, 0.0, 0.0, 0.0, 0.0,
                999.016, (double) GetConstant("C1").OutputUnit, (double) GetConstant("D1").OutputUnit, 0.0, 0.0
            };
            // m_unc[i] is the uncertainty of inp[i]. Indices 10 and 11 fix the water model factor
            // uncertainties at 0.001, so with the divisor of 2 those factors of 1.0 are stepped to
            // 0.9995 and 1.0005.
            double[] m_unc =
            {
                (double) GetInput("U_Pd").InputUnit, (double) GetInput("U_Td").InputUnit, (double) GetInput("U_Pm").InputUnit,
                (double) GetInput("U_Tm").InputUnit, (double) GetInput("U_pd").InputUnit, (double) GetInput("U_qm").InputUnit,
                (double) GetInput("U_WC").InputUnit, (double) GetInput("U_wStdDen").InputUnit, Cplmo, Ctlmo, 0.001, 0.001
            };

            // Each divisor is used twice: it turns an uncertainty into a standard uncertainty for
            // the budget, and it sets the finite-difference step u/2 in CalculateSensitivity. For
            // an uncertainty of 0.04215491249 the step is 0.021077456245 on each side.
            double[] PD_Div = {2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2}; // Sensitivity divisor

            // Nominal run. Its rows are {wos, wosstd, frac}, {ws, wsstd, wfrac} and {wom, dens_o,
            // pw_corr, rhower, rhom}.
            double[][] c = MainFunction(inp, add_in);
            double[] c1 = new double[4];
            double[] c2 = new double[4];
            double[] c3 = new double[4];
            double[] c4 = new double[4];

            // Local names follow the intermediates they feed; pwstd and woilstd here carry the
            // water and oil mass fractions c[1][2] and c[0][2].
            double pwm = c[2][2];
            double pmixm = c[2][3];
            double pmixstd = c[2][4];
            double pwstd = c[1][2];
            double woilstd = c[0][2];
            double pom = c[2][0];
            double postd = c[2][1];
            // Nominal net oil mass flow, the value against which Fun_Comb_Unc scales the oil mass
            // uncertainty.
            double pos = c[0][0];

            // Selector pairs: (0,0) oil mass wos, (1,0) water mass ws, (1,1) water standard volume
            // wsstd, (0,1) oil standard volume wosstd. Each nominal value is passed with its own
            // coefficients and the coverage factor to Fun_Comb_Unc.
            double[] sig = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 0, 0);
            double[] WoUnc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, sig, pos, (double) kfactor.InputUnit);
            double ws = c[1][0];
            double[] wsig = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 1, 0);
            double[] Ws_Unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, wsig, ws, (double) kfactor.InputUnit);
            double Wi = c[1][1];
            double[] wisig = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 1, 1);
            double[] Wi_Unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, wisig, Wi, (double) kfactor.InputUnit);
            double Os = c[0][1];
            double[] osig = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 0, 1);
            double[] Os_Unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, osig, Os, (double) kfactor.InputUnit);

            // Mass Flow Rate (Net Oil)
            c1[0] = WoUnc[0];
            c1[1] = WoUnc[1];
            c1[2] = WoUnc[2];
            // The flow goes last, at index 3, which is where InitOutputs and UpdateOutputTable
            // read it.
            c1[3] = pos;

            // Mass Flow Rate (Water)
            c2[0] = Ws_Unc[0];
            c2[1] = Ws_Unc[1];
            c2[2] = Ws_Unc[2];
            c2[3] = ws;

            // Standard Volume Flow Rate (Water)
            c3[0] = Wi_Unc[0];
            c3[1] = Wi_Unc[1];
            c3[2] = Wi_Unc[2];
            // c3 holds the water standard volume and c4 the oil standard volume, matching output
            // rows 2 and 3.
            c3[3] = Wi;

            // Standard Volume Flow Rate (Net Oil)
            c4[0] = Os_Unc[0];
            c4[1] = Os_Unc[1];
            c4[2] = Os_Unc[2];
            c4[3] = Os;

            // Rows 4 to 9 are returned so UpdateInputTable can lay out the budget without
            // repeating the sensitivity runs; row 10 feeds the intermediates.
            return new[]
                   {c1, c2, c3, c4, m_unc, PD_Div, sig, wsig, wisig, osig, new[] {pwm, pmixm, pmixstd, pom, postd, pwstd, woilstd}};
        }

        /// <summary>
        /// Evaluates the flows for one input vector: the densitometer reading is referred to a
        /// mixture standard density and back to meter conditions, water density at meter conditions
        /// comes from B112.Comp_wat, oil density from the water-cut mixing balance, then the mass
        /// split and standard volumes follow. It also reads the current option selections and input
        /// values, so its result depends on those as well as on x.
        /// </summary>
        private double[][] MainFunction(double[] x, double[] add_in)
        {
            // x[8] and x[9] appear only as their product, and x[10] and x[11] only as the Ctl and
            // Cpl arguments of Comp_wat; all four are 1.0 unless CalculateSensitivity is stepping
            // one of them.
            double P = x[0], T = x[1], P1 = x[2], T1 = x[3], p = x[4], Q = x[5], wc = x[6], pwstd = x[7], Ctlm = x[8], Cplm = x[9];
            double Cpl = x[10], Ctl = x[11];

            // Both flags default to 0 and switch to 1 for the Patterson & Morris model and for
            // air-saturated water.
            int x2 = 0;
            if (GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                x2 = 1;
            }

            int c0 = 0;
            if (GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                c0 = 1;
            }

            // Only element 0 of the Comp_wat result is used.
            double pw_corr = B112.Comp_wat(P1, T1, pwstd, Ctl, Cpl, x2, c0)[0];

            // Element 0 is the standard density referred from reading p at densitometer pressure P
            // and temperature T; dividing by the oil factor product lets their uncertainty reach
            // every later result.
            double rhom = GetSubCalcOutputs(P1, T1, p, P, T)[0]/(Ctlm*Cplm);
            // Passing rhom as standardDensity makes the sub-calculation start from it, and element
            // 1 is then the mixture density at meter pressure P1 and temperature T1, multiplied
            // back by the same factor product.
            double rhower = GetSubCalcOutputs(P1, T1, p, P, T, rhom)[1]*(Ctlm*Cplm);
            // Volume-weighted mixing solved for the oil density: water fraction wc at pw_corr plus
            // oil at wom gives rhower. With rhower 916, pw_corr 999.1 and wc 0.313188: (916 −
            // 312.906)/0.686812 ≈ 878.1.
            double wom = (rhower - pw_corr*wc)/(1 - wc);
            // wom is a density at meter conditions, so P1 and T1 are passed as the densitometer
            // conditions and element 0 gives the oil standard density, again divided by the oil
            // factors.
            double dens_o = GetSubCalcOutputs(measuredDensity: wom, densPressure: P1, densTemp: T1)[0]/(Ctlm*Cplm);
            // Algebraically equal to wc·pw_corr/rhower, the water mass fraction; in the example
            // above 0.313188·999.1/916 ≈ 0.342. If pw_corr equals rhower then wom equals both and
            // this is 0/0, giving NaN.
            double wfrac = (rhower - wom)/(pw_corr - wom)*(pw_corr/rhower);
            double frac = 1 - wfrac;

            // The two parts always add back to Q; with Q 100000 and wfrac 0.342 they are about
            // 65800 oil and 34200 water.
            var wos = Q*frac;
            var ws = Q*wfrac;

            var wosstd = wos/dens_o;

            // The water standard volume divides by the standard water density x[7], not by the
            // meter-condition pw_corr.
            var wsstd = ws/pwstd;

            // Row 0 oil, row 1 water, row 2 densities; CalculateSensitivity and BlockCalculations
            // index into this layout.
            return new[] {new[] {wos, wosstd, frac}, new[] {ws, wsstd, wfrac}, new[] {wom, dens_o, pw_corr, rhower, rhom}};
        }

        /// <summary>
        /// Central-difference sensitivity of one MainFunction result to each input: step δ =
        /// m_unc[i]/PD_Div[i], then ci = (f(x+δ) − f(x−δ))/(2δ). OW picks oil (0) or water (1), MS
        /// mass (0) or standard volume (1). Both evaluations still run for an input with zero
        /// uncertainty, but its ci is set to 0.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, int MS)
        {
            // x1 is the caller's inp array itself, not a copy, so the caller's array holds the
            // stepped value until each entry is put back at the end of its iteration.
            double[] x1 = inp;
            double[] x = m_unc;
            double[] delta_A = new double[inp.Length];
            double[] xp = new double[inp.Length];
            double[] xm = new double[inp.Length];
            double[] ypij = new double[inp.Length];
            double[] yij = new double[inp.Length];
            double[] ci = new double[inp.Length];

            // Only one entry is off nominal at a time, so each ci is a partial derivative with
            // every other input at its nominal value.
            for (int aa = 0; aa < inp.Length; aa++)
            {
                // With uncertainty 0.04215491249 and divisor 2, δ ≈ 0.0210775, so xm and xp sit
                // that far below and above the nominal value.
                delta_A[aa] = x[aa]/PD_Div[aa];
                xp[aa] = x1[aa] + delta_A[aa];
                xm[aa] = x1[aa] - delta_A[aa];
                x1[aa] = xm[aa];

                // (0,0) reads wos, (0,1) wosstd, (1,1) wsstd, and any other pair, including (1,0),
                // reads ws.
                if (OW == 0 && MS == 0)
                {
                    ypij[aa] = MainFunction(x1, add_in)[0][0];
                }
                else if (OW == 0 && MS == 1)
                {
                    ypij[aa] = MainFunction(x1, add_in)[0][1];
                }
                else if (OW == 1 && MS == 1)
                {
                    ypij[aa] = MainFunction(x1, add_in)[1][1];
                }
                else
                {
                    ypij[aa] = MainFunction(x1, add_in)[1][0];
                }

                // ypij holds the lower-side value and yij the upper-side one; swapping them would
                // flip the sign of every coefficient.
                x1[aa] = xp[aa];

                if (OW == 0 && MS == 0)
                {
                    yij[aa] = MainFunction(x1, add_in)[0][0];
                }
                else if (OW == 0 && MS == 1)
                {
                    yij[aa] = MainFunction(x1, add_in)[0][1];
                }
                else if (OW == 1 && MS == 1)
                {
                    yij[aa] = MainFunction(x1, add_in)[1][1];
                }
                else
                {
                    yij[aa] = MainFunction(x1, add_in)[1][0];
                }

                ci[aa] = 0;
                // Exact zero test: a zero uncertainty gives δ = 0 and the quotient below would
                // divide by zero.
                if (x[aa] != 0)
                {
                    // If the oil mass moves from 65790 to 65810 across 2δ = 0.0421549, ci ≈
                    // 20/0.0421549 ≈ 474.4.
                    ci[aa] = (yij[aa] - ypij[aa])/(2*delta_A[aa]);
                }

                // x1[aa] holds xp here, so subtracting δ brings the entry back to its nominal
                // value before the next index is stepped.
                x1[aa] = x1[aa] - delta_A[aa];
            }

            // Indexed like inp, in output units per input unit.
            return ci;
        }

        /// <summary>
        /// Returns the standard density for a density measured at the given pressure and
        /// temperature, through the sub-calculation picked by Calc, or 0 if no Calc option is
        /// selected. Each branch copies this calculation's relevant selections into the
        /// sub-calculation, sets it to solve for standard density, writes the four values and reads
        /// the result.
        /// </summary>
        private double StdDensityFromSubCalc(double pressure, double temperature, double vapourPressure, double density)
        {
            double value = 0;
            var option = GetOptionGroup("Calc");
            if (option.GetOption("API2004").BoolValue)
            {
                // FirstOrDefault returns null when nothing in the group is selected, and reading
                // Id would then throw, so every radio group read this way needs a selection.
                var activeOption = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("ComGroup").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                // Set on every call because GetSubCalcOutputs may have left c251 in DenFromStd or
                // DenFromAltDen mode.
                c251.GetOptionGroup("Solve").GetOption("StdFromDen").Value = true;
                // Runs before any Value is written; the values written after it are the numbers
                // passed in, with no conversion here.
                c251.AllInputsToSiUnit();
                c251.GetInput("Pressure").Value = pressure;
                c251.GetInput("Temp").Value = temperature;
                c251.GetInput("Vapour").Value = vapourPressure;
                c251.GetInput("Density").Value = density;

                // Read only after all four inputs are written, so the result reflects the values
                // of this call.
                value = (double) c251.GetOutput("StdDensity").OutputUnit;
            }
            else if (option.GetOption("API1980").BoolValue)
            {
                // The Auto range and StdDen mode are set again because the Den mode chosen in
                // GetSubCalcOutputs stays on c023.
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                var activeOption = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("ProductGroup").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                // Mirrors the VapPress checkbox; the equilibrium pressure is written below whether
                // or not it is included.
                c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                c023.AllInputsToSiUnit();
                c023.GetInput("Pressure").Value = pressure;
                c023.GetInput("T").Value = temperature;
                c023.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c023.GetInput("Density").Value = density;
                // Taken straight from this calculation's inputs, whichever product group is
                // selected.
                c023.GetInput("K0").Value = (double) GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double) GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double) GetInput("K2").InputUnit;

                value = (double) c023.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("Table24").BoolValue)
            {
                // Density marks the input as a line density; Rnd gets Full or Rounding depending
                // on the Precision group.
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;
                c303.GetOptionGroup("VapPress").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }
                c303.AllInputsToSiUnit();
                // Always 101325, the 1.01325 bar default of Pe written in pascals; the caller's
                // vapour pressure goes to EqPress.
                c303.GetInput("DummyEqPress").Value = 101325;
                c303.GetInput("Pressure").Value = pressure;
                c303.GetInput("Temp").Value = temperature;
                c303.GetInput("EqPress").Value = vapourPressure;
                c303.GetInput("LineDen").Value = density;

                value = (double) c303.GetOutput("StdDensity").OutputUnit;
            }
            else if (option.GetOption("Table54API").BoolValue)
            {
                // Same pattern as the API1980 branch without product group, standard temperature
                // or K inputs.
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c012.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                c012.AllInputsToSiUnit();
                c012.GetInput("Pressure").Value = pressure;
                c012.GetInput("T").Value = temperature;
                c012.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c012.GetInput("Density").Value = density;

                value = (double) c012.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("Table54IP").BoolValue)
            {
                // Same as the Table54API branch except that c019 is given no Density Range
                // setting.
                c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c019.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                c019.AllInputsToSiUnit();
                c019.GetInput("Pressure").Value = pressure;
                c019.GetInput("T").Value = temperature;
                c019.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c019.GetInput("Density").Value = density;

                value = (double) c019.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("IP").BoolValue)
            {
                // Copies the precision, product group and standard temperature selections and
                // passes K0 to K2, like the API1980 branch.
                c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                c022.AllInputsToSiUnit();
                c022.GetInput("Pressure").Value = pressure;
                c022.GetInput("T").Value = temperature;
                c022.GetInput("Equilibrium Pressure").Value = vapourPressure;
                c022.GetInput("Density").Value = density;
                c022.GetInput("K0").Value = (double) GetInput("K0").InputUnit;
                c022.GetInput("K1").Value = (double) GetInput("K1").InputUnit;
                c022.GetInput("K2").Value = (double) GetInput("K2").InputUnit;

                value = (double) c022.GetOutput("Standard Density").OutputUnit;
            }
            else if (option.GetOption("TP25").BoolValue)
            {
                // The VapPress2 id is copied by name, while Precision is translated: Full to
                // FullPrec, anything else to FullRound.
                c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                var activeOption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("VapPress").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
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

                value = (double) c295.GetOutput("StdDensity").OutputUnit;
            }
            else if (option.GetOption("TP27").BoolValue)
            {
                // Identical to the TP25 branch with c296 in place of c295.
                c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                var activeOption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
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

                value = (double) c296.GetOutput("StdDensity").OutputUnit;
            }
            // Still 0 if none of the eight Calc options was selected.
            return value;
        }

        /// <summary>
        /// Returns {standard density, density at line conditions} from the sub-calculation picked
        /// by Calc. Null arguments fall back to inputs: line values to Pm and Tm, densitometer
        /// values to Pd and Td, measured density to pd. Apart from API2004, each branch first
        /// solves standard density at densitometer conditions, then switches the same object to
        /// solve density at line conditions from the supplied standardDensity or, when none is
        /// given, the one just found.
        /// </summary>
        private double[] GetSubCalcOutputs(double? linePressure = null, double? lineTemperature = null, double? measuredDensity = null,
            double? densPressure = null, double? densTemp = null, double? standardDensity = null)
        {
            double stdDensityValue = 0;
            double densityValue = 0;
            var option = GetOptionGroup("Calc");
            if (option.GetOption("API2004").BoolValue)
            {
                var activeOption = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("ComGroup").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                c251.AllInputsToSiUnit();
                // With a known standard density c251 goes straight to density, so element 0 stays
                // 0 on this path; MainFunction reads only element 1 when it passes
                // standardDensity.
                if (standardDensity != null)
                {
                    c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                    c251.GetInput("StdDensity").Value = (double) standardDensity;
                    c251.GetInput("Pressure").Value = (linePressure != null) ? (double) linePressure : (double) GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = (lineTemperature != null) ? (double) lineTemperature : (double) GetInput("Tm").InputUnit;
                    c251.GetInput("Vapour").Value = (double) GetInput("Pe").InputUnit;

                    densityValue = (double) c251.GetOutput("Density").OutputUnit;
                }
                else
                {
                    // Without a standard density c251 refers the alternate-condition density to
                    // line conditions in one solve, and its StdDen intermediate supplies element
                    // 0.
                    c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
                    c251.GetInput("AltPressure").Value = (densPressure != null) ? (double) densPressure : (double) GetInput("Pd").InputUnit;
                    c251.GetInput("AltTemp").Value = (densTemp != null) ? (double) densTemp : (double) GetInput("Td").InputUnit;
                    c251.GetInput("AltDensity").Value = (measuredDensity != null) ? (double) measuredDensity : (double) GetInput("pd").InputUnit;
                    c251.GetInput("Pressure").Value = (linePressure != null) ? (double) linePressure : (double) GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = (lineTemperature != null) ? (double) lineTemperature : (double) GetInput("Tm").InputUnit;
                    c251.GetInput("Vapour").Value = (double) GetInput("Pe").InputUnit;
                    // Thermal reaches c251 only on this path.
                    c251.GetInput("Thermal").Value = (double) GetInput("Thermal").InputUnit;

                    stdDensityValue = (double) c251.GetIntermediate("StdDen").OutputUnit;
                    densityValue = (double) c251.GetOutput("Density").OutputUnit;
                }
            }
            else if (option.GetOption("API1980").BoolValue)
            {
                // Same set-up as in StdDensityFromSubCalc; here the pressure, temperature and
                // density come from the optional arguments or their input fallbacks.
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                var activeOption = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("ProductGroup").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                c023.AllInputsToSiUnit();
                c023.GetInput("Pressure").Value = (densPressure != null) ? (double) densPressure : (double) GetInput("Pd").InputUnit;
                c023.GetInput("T").Value = (densTemp != null) ? (double) densTemp : (double) GetInput("Td").InputUnit;
                c023.GetInput("Density").Value = (measuredDensity != null) ? (double) measuredDensity : (double) GetInput("pd").InputUnit;
                c023.GetInput("Equilibrium Pressure").Value = (double) GetInput("Pe").InputUnit;
                c023.GetInput("K0").Value = (double) GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double) GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double) GetInput("K2").InputUnit;

                // Read before the Solve For switch below, since that switch changes what c023
                // computes.
                stdDensityValue = (double) c023.GetOutput("Standard Density").OutputUnit;

                // Only Standard Density, Pressure and T are rewritten for the second solve;
                // Density, Equilibrium Pressure and K0 to K2 keep the values written above.
                c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c023.GetInput("Standard Density").Value = (standardDensity != null) ? (double) standardDensity : stdDensityValue;
                c023.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c023.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;

                densityValue = (double) c023.GetOutput("Density").OutputUnit;
            }
            else if (option.GetOption("Table24").BoolValue)
            {
                // Table24 uses c303's own group names (DenIn, Solve, Rnd) and, as in
                // StdDensityFromSubCalc, a fixed DummyEqPress.
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;
                c303.GetOptionGroup("VapPress").GetOption("Include").Value =
                        GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }
                c303.AllInputsToSiUnit();
                c303.GetInput("DummyEqPress").Value = 101325.0;
                c303.GetInput("Temp").Value = (densTemp != null) ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c303.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c303.GetInput("LineDen").Value = (measuredDensity != null) ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c303.GetInput("EqPress").Value = (double) GetInput("Pe").InputUnit;

                stdDensityValue = (double) c303.GetOutput("StdDensity").OutputUnit;

                // Only Temp, Pressure and StdDen change for the second solve; LineDen and EqPress
                // carry over.
                c303.GetOptionGroup("Solve").GetOption("Density").Value = true;
                c303.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                c303.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c303.GetInput("StdDen").Value = (standardDensity != null) ? (double)standardDensity : stdDensityValue;

                densityValue = (double) c303.GetOutput("Density").OutputUnit;
            }
            else if (option.GetOption("Table54API").BoolValue)
            {
                // Two-step solve on c012, following the API1980 pattern without product group,
                // standard temperature or K inputs.
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c012.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                c012.AllInputsToSiUnit();
                c012.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c012.GetInput("T").Value = (densTemp != null) ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c012.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c012.GetInput("Equilibrium Pressure").Value = (double) GetInput("Pe").InputUnit;

                stdDensityValue = (double) c012.GetOutput("Standard Density").OutputUnit;

                // Switching to Den after the read above turns the same object into a line density
                // solve.
                c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c012.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensityValue;
                c012.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c012.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;

                densityValue = (double) c012.GetOutput("Density").OutputUnit;
            }
            else if (option.GetOption("Table54IP").BoolValue)
            {
                // Two-step solve on c019; like Table54API but with no Density Range setting.
                c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c019.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                c019.AllInputsToSiUnit();
                c019.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c019.GetInput("T").Value = (densTemp != null) ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c019.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c019.GetInput("Equilibrium Pressure").Value = (double) GetInput("Pe").InputUnit;

                stdDensityValue = (double) c019.GetOutput("Standard Density").OutputUnit;

                // Second solve at line conditions, from the supplied or just-computed standard
                // density.
                c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c019.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensityValue;
                c019.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c019.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;

                densityValue = (double) c019.GetOutput("Density").OutputUnit;
            }
            else if (option.GetOption("IP").BoolValue)
            {
                // Two-step solve on c022 with the same option and K copies as the API1980 branch.
                c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var activeOption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("Precision").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                c022.AllInputsToSiUnit();
                c022.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c022.GetInput("T").Value = (densTemp != null) ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c022.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c022.GetInput("Equilibrium Pressure").Value = (double) GetInput("Pe").InputUnit;
                c022.GetInput("K0").Value = (double) GetInput("K0").InputUnit;
                c022.GetInput("K1").Value = (double) GetInput("K1").InputUnit;
                c022.GetInput("K2").Value = (double) GetInput("K2").InputUnit;

                stdDensityValue = (double) c022.GetOutput("Standard Density").OutputUnit;

                // Density, Equilibrium Pressure and K0 to K2 carry over from the first solve.
                c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c022.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensityValue;
                c022.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c022.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;

                densityValue = (double) c022.GetOutput("Density").OutputUnit;
            }
            else if (option.GetOption("TP25").BoolValue)
            {
                // TP25 names its groups SolveFor, VapPress, StdTemp and Precision, and translates
                // Full to FullPrec, anything else to FullRound.
                c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                var activeOption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("VapPress").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                c295.AllInputsToSiUnit();
                c295.GetInput("Temp").Value = (densTemp != null) ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c295.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c295.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c295.GetInput("VapPress").Value = (double) GetInput("Pe").InputUnit;

                stdDensityValue = (double) c295.GetOutput("StdDensity").OutputUnit;

                // The second solve takes the standard density through DensityCon rather than an
                // input named StdDensity.
                c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                c295.GetInput("DensityCon").Value = (standardDensity != null) ? (double)standardDensity : stdDensityValue;
                c295.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                c295.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;

                densityValue = (double) c295.GetOutput("Density").OutputUnit;
            }
            else if (option.GetOption("TP27").BoolValue)
            {
                // Same two-step sequence as TP25, on c296.
                c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                var activeOption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(activeOption.Id).Value = true;
                activeOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(activeOption.Id).Value = true;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;

                }
                else
                {
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                c296.AllInputsToSiUnit();
                c296.GetInput("Temp").Value = (densTemp != null) ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c296.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c296.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c296.GetInput("VapPress").Value = (double) GetInput("Pe").InputUnit;

                stdDensityValue = (double) c296.GetOutput("StdDensity").OutputUnit;

                // Only DensityCon, Temp and Pressure change; Density and VapPress keep their
                // first-solve values.
                c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                c296.GetInput("DensityCon").Value = (standardDensity != null) ? (double)standardDensity : stdDensityValue;
                c296.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                c296.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : (double)GetInput("Pm").InputUnit;

                densityValue = (double) c296.GetOutput("Density").OutputUnit;
            }
            // Both entries are 0 if no Calc option was selected.
            return new[] {stdDensityValue, densityValue};
        }

        /// <summary>
        /// Builds four uncertainty budgets, one per reported flow, from a single BlockCalculations
        /// result; they share m_unc and PD_Div and differ only in the coefficient array. Each table
        /// lists the twelve inputs in inp order, then a blank row and a row holding the
        /// root-sum-square of the contributions. The finished list replaces InputTables.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable mass_net_oil_flow_rate = CommonFunctions.CreateInputTableAndColumns();
            DataTable mass_water_flow_rate = CommonFunctions.CreateInputTableAndColumns();
            DataTable standard_volume_net_oil_flow_rate = CommonFunctions.CreateInputTableAndColumns();
            DataTable standard_volume_water_flow_rate = CommonFunctions.CreateInputTableAndColumns();

            // One call supplies all four coefficient sets, so the 96 perturbed evaluations are not
            // repeated per table.
            double[][] blockCal = BlockCalculations();

            // Running sum of squared contributions, set back to zero before each table.
            double TotalInputUncertainties = 0;

            double[] m_unc = blockCal[4];
            double[] PD_Div = blockCal[5];
            double[] sig = blockCal[6];
            double[] wsig = blockCal[7];
            double[] wisig = blockCal[8];
            double[] osig = blockCal[9];

            // Columns: 0 symbol, 1 description, 2 uncertainty as entered, 3 distribution, 4
            // divisor, 5 standard uncertainty u/divisor, 6 coefficient ci, 7 contribution
            // ci·u/divisor. Row i must use index i of every array so it lines up with inp.
            DataRow row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Pd";
            row[1] = "Densitometer pressure";
            row[2] = m_unc[0];
            row[3] = "Normal";
            row[4] = PD_Div[0];
            row[5] = m_unc[0]/PD_Div[0];
            row[6] = sig[0];
            row[7] = (m_unc[0]/PD_Div[0])*sig[0];
            mass_net_oil_flow_rate.Rows.Add(row);
            // With u 0.04215491249, divisor 2 and ci 474.4 the contribution is about 10.0 and its
            // square about 100.
            TotalInputUncertainties += Math.Pow((m_unc[0]/PD_Div[0])*sig[0], 2);

            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Td";
            row[1] = "Densitometer temperature";
            row[2] = m_unc[1];
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = m_unc[1]/PD_Div[1];
            row[6] = sig[1];
            row[7] = (m_unc[1]/PD_Div[1])*sig[1];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[1]/PD_Div[1])*sig[1], 2);

            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Pm";
            row[1] = "Meter pressure";
            row[2] = m_unc[2];
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = m_unc[2]/PD_Div[2];
            row[6] = sig[2];
            row[7] = (m_unc[2]/PD_Div[2])*sig[2];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[2]/PD_Div[2])*sig[2], 2);

            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Tm";
            row[1] = "Meter temperature";
            row[2] = m_unc[3];
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = m_unc[3]/PD_Div[3];
            row[6] = sig[3];
            row[7] = (m_unc[3]/PD_Div[3])*sig[3];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[3]/PD_Div[3])*sig[3], 2);

            // Row for inp[4], the measured density pd.
            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "P,mix,m";
            row[1] = "Coriolis meter mixture density";
            row[2] = m_unc[4];
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = m_unc[4]/PD_Div[4];
            row[6] = sig[4];
            row[7] = (m_unc[4]/PD_Div[4])*sig[4];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[4]/PD_Div[4])*sig[4], 2);

            // Row for inp[5], the mixture mass flow qm.
            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Qm,mix,m";
            row[1] = "Coriolis meter mass flowrate";
            row[2] = m_unc[5];
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = m_unc[5]/PD_Div[5];
            row[6] = sig[5];
            row[7] = (m_unc[5]/PD_Div[5])*sig[5];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[5]/PD_Div[5])*sig[5], 2);

            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "WCmeas";
            row[1] = "Measured water cut";
            row[2] = m_unc[6];
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = m_unc[6]/PD_Div[6];
            row[6] = sig[6];
            row[7] = (m_unc[6]/PD_Div[6])*sig[6];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[6]/PD_Div[6])*sig[6], 2);

            // Row for inp[7], the standard water density.
            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Pw,std";
            row[1] = "Water standard density at at 15°C";
            row[2] = m_unc[7];
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = m_unc[7]/PD_Div[7];
            row[6] = sig[7];
            row[7] = (m_unc[7]/PD_Div[7])*sig[7];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[7]/PD_Div[7])*sig[7], 2);

            // Rows 8 and 9 carry Cplmo and Ctlmo as chosen by DRUnc, either entered values or the
            // API-derived ones.
            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Cplm,o";
            row[1] = "Cplm,o model uncertainty";
            row[2] = m_unc[8];
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = m_unc[8]/PD_Div[8];
            row[6] = sig[8];
            row[7] = (m_unc[8]/PD_Div[8])*sig[8];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[8]/PD_Div[8])*sig[8], 2);

            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Ctlm,o";
            row[1] = "Ctlm,o model uncertainty";
            row[2] = m_unc[9];
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = m_unc[9]/PD_Div[9];
            row[6] = sig[9];
            row[7] = (m_unc[9]/PD_Div[9])*sig[9];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[9]/PD_Div[9])*sig[9], 2);

            // Rows 10 and 11 are the water model factors, whose uncertainty is fixed at 0.001 in
            // BlockCalculations.
            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Cplm,w";
            row[1] = "Cplm,w model uncertainty";
            row[2] = m_unc[10];
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = m_unc[10]/PD_Div[10];
            row[6] = sig[10];
            row[7] = (m_unc[10]/PD_Div[10])*sig[10];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[10]/PD_Div[10])*sig[10], 2);

            row = mass_net_oil_flow_rate.NewRow();
            row[0] = "Ctlm,w";
            row[1] = "Ctlm,w model uncertainty";
            row[2] = m_unc[11];
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = m_unc[11]/PD_Div[11];
            row[6] = sig[11];
            row[7] = (m_unc[11]/PD_Div[11])*sig[11];
            mass_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[11]/PD_Div[11])*sig[11], 2);

            // Blank spacer row, then a total row that fills only columns 6 and 7.
            row = mass_net_oil_flow_rate.NewRow();
            mass_net_oil_flow_rate.Rows.Add(row);
            row = mass_net_oil_flow_rate.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // With contributions 3 and 4 this gives √(9 + 16) = 5.
            row[7] = Math.Sqrt(TotalInputUncertainties);
            mass_net_oil_flow_rate.Rows.Add(row);

            // Cleared here so the water mass total does not include the oil terms.
            TotalInputUncertainties = 0;
            row = mass_water_flow_rate.NewRow();
            row[0] = "Pd";
            row[1] = "Densitometer pressure";
            row[2] = m_unc[0];
            row[3] = "Normal";
            row[4] = PD_Div[0];
            row[5] = m_unc[0]/PD_Div[0];
            // The water mass budget uses wsig, from the (1,0) sensitivity pass.
            row[6] = wsig[0];
            row[7] = (m_unc[0]/PD_Div[0])*wsig[0];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[0]/PD_Div[0])*wsig[0], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Td";
            row[1] = "Densitometer temperature";
            row[2] = m_unc[1];
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = m_unc[1]/PD_Div[1];
            row[6] = wsig[1];
            row[7] = (m_unc[1]/PD_Div[1])*wsig[1];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[1]/PD_Div[1])*wsig[1], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Pm";
            row[1] = "Meter pressure";
            row[2] = m_unc[2];
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = m_unc[2]/PD_Div[2];
            row[6] = wsig[2];
            row[7] = (m_unc[2]/PD_Div[2])*wsig[2];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[2]/PD_Div[2])*wsig[2], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Tm";
            row[1] = "Meter temperature";
            row[2] = m_unc[3];
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = m_unc[3]/PD_Div[3];
            row[6] = wsig[3];
            row[7] = (m_unc[3]/PD_Div[3])*wsig[3];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[3]/PD_Div[3])*wsig[3], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "P,mix,m";
            row[1] = "Coriolis meter mixture density";
            row[2] = m_unc[4];
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = m_unc[4]/PD_Div[4];
            row[6] = wsig[4];
            row[7] = (m_unc[4]/PD_Div[4])*wsig[4];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[4]/PD_Div[4])*wsig[4], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Qm,mix,m";
            row[1] = "Coriolis meter mass flowrate";
            row[2] = m_unc[5];
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = m_unc[5]/PD_Div[5];
            row[6] = wsig[5];
            row[7] = (m_unc[5]/PD_Div[5])*wsig[5];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[5]/PD_Div[5])*wsig[5], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "WCmeas";
            row[1] = "Measured water cut";
            row[2] = m_unc[6];
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = m_unc[6]/PD_Div[6];
            row[6] = wsig[6];
            row[7] = (m_unc[6]/PD_Div[6])*wsig[6];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[6]/PD_Div[6])*wsig[6], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Pw,std";
            row[1] = "Water standard density at at 15°C";
            row[2] = m_unc[7];
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = m_unc[7]/PD_Div[7];
            row[6] = wsig[7];
            row[7] = (m_unc[7]/PD_Div[7])*wsig[7];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[7]/PD_Div[7])*wsig[7], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Cplm,o";
            row[1] = "Cplm,o model uncertainty";
            row[2] = m_unc[8];
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = m_unc[8]/PD_Div[8];
            row[6] = wsig[8];
            row[7] = (m_unc[8]/PD_Div[8])*wsig[8];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[8]/PD_Div[8])*wsig[8], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Ctlm,o";
            row[1] = "Ctlm,o model uncertainty";
            row[2] = m_unc[9];
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = m_unc[9]/PD_Div[9];
            row[6] = wsig[9];
            row[7] = (m_unc[9]/PD_Div[9])*wsig[9];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[9]/PD_Div[9])*wsig[9], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Cplm,w";
            row[1] = "Cplm,w model uncertainty";
            row[2] = m_unc[10];
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = m_unc[10]/PD_Div[10];
            row[6] = wsig[10];
            row[7] = (m_unc[10]/PD_Div[10])*wsig[10];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[10]/PD_Div[10])*wsig[10], 2);

            row = mass_water_flow_rate.NewRow();
            row[0] = "Ctlm,w";
            row[1] = "Ctlm,w model uncertainty";
            row[2] = m_unc[11];
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = m_unc[11]/PD_Div[11];
            row[6] = wsig[11];
            row[7] = (m_unc[11]/PD_Div[11])*wsig[11];
            mass_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[11]/PD_Div[11])*wsig[11], 2);

            // Spacer and total row for the water mass budget.
            row = mass_water_flow_rate.NewRow();
            mass_water_flow_rate.Rows.Add(row);
            row = mass_water_flow_rate.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(TotalInputUncertainties);
            mass_water_flow_rate.Rows.Add(row);

            // Cleared so the oil standard volume total starts from zero.
            TotalInputUncertainties = 0;
            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Pd";
            row[1] = "Densitometer pressure";
            row[2] = m_unc[0];
            row[3] = "Normal";
            row[4] = PD_Div[0];
            row[5] = m_unc[0]/PD_Div[0];
            // The oil standard volume budget uses osig, from the (0,1) pass.
            row[6] = osig[0];
            row[7] = (m_unc[0]/PD_Div[0])*osig[0];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[0]/PD_Div[0])*osig[0], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Td";
            row[1] = "Densitometer temperature";
            row[2] = m_unc[1];
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = m_unc[1]/PD_Div[1];
            row[6] = osig[1];
            row[7] = (m_unc[1]/PD_Div[1])*osig[1];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[1]/PD_Div[1])*osig[1], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Pm";
            row[1] = "Meter pressure";
            row[2] = m_unc[2];
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = m_unc[2]/PD_Div[2];
            row[6] = osig[2];
            row[7] = (m_unc[2]/PD_Div[2])*osig[2];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[2]/PD_Div[2])*osig[2], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Tm";
            row[1] = "Meter temperature";
            row[2] = m_unc[3];
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = m_unc[3]/PD_Div[3];
            row[6] = osig[3];
            row[7] = (m_unc[3]/PD_Div[3])*osig[3];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[3]/PD_Div[3])*osig[3], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "P,mix,m";
            row[1] = "Coriolis meter mixture density";
            row[2] = m_unc[4];
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = m_unc[4]/PD_Div[4];
            row[6] = osig[4];
            row[7] = (m_unc[4]/PD_Div[4])*osig[4];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[4]/PD_Div[4])*osig[4], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Qm,mix,m";
            row[1] = "Coriolis meter mass flowrate";
            row[2] = m_unc[5];
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = m_unc[5]/PD_Div[5];
            row[6] = osig[5];
            row[7] = (m_unc[5]/PD_Div[5])*osig[5];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[5]/PD_Div[5])*osig[5], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "WCmeas";
            row[1] = "Measured water cut";
            row[2] = m_unc[6];
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = m_unc[6]/PD_Div[6];
            row[6] = osig[6];
            row[7] = (m_unc[6]/PD_Div[6])*osig[6];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[6]/PD_Div[6])*osig[6], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Pw,std";
            row[1] = "Water standard density at at 15°C";
            row[2] = m_unc[7];
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = m_unc[7]/PD_Div[7];
            row[6] = osig[7];
            row[7] = (m_unc[7]/PD_Div[7])*osig[7];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[7]/PD_Div[7])*osig[7], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Cplm,o";
            row[1] = "Cplm,o model uncertainty";
            row[2] = m_unc[8];
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = m_unc[8]/PD_Div[8];
            row[6] = osig[8];
            row[7] = (m_unc[8]/PD_Div[8])*osig[8];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[8]/PD_Div[8])*osig[8], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Ctlm,o";
            row[1] = "Ctlm,o model uncertainty";
            row[2] = m_unc[9];
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = m_unc[9]/PD_Div[9];
            row[6] = osig[9];
            row[7] = (m_unc[9]/PD_Div[9])*osig[9];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[9]/PD_Div[9])*osig[9], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Cplm,w";
            row[1] = "Cplm,w model uncertainty";
            row[2] = m_unc[10];
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = m_unc[10]/PD_Div[10];
            row[6] = osig[10];
            row[7] = (m_unc[10]/PD_Div[10])*osig[10];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[10]/PD_Div[10])*osig[10], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            row[0] = "Ctlm,w";
            row[1] = "Ctlm,w model uncertainty";
            row[2] = m_unc[11];
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = m_unc[11]/PD_Div[11];
            row[6] = osig[11];
            row[7] = (m_unc[11]/PD_Div[11])*osig[11];
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[11]/PD_Div[11])*osig[11], 2);

            row = standard_volume_net_oil_flow_rate.NewRow();
            standard_volume_net_oil_flow_rate.Rows.Add(row);
            row = standard_volume_net_oil_flow_rate.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(TotalInputUncertainties);
            standard_volume_net_oil_flow_rate.Rows.Add(row);

            // Cleared so the water standard volume total starts from zero.
            TotalInputUncertainties = 0;
            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Pd";
            row[1] = "Densitometer pressure";
            row[2] = m_unc[0];
            row[3] = "Normal";
            row[4] = PD_Div[0];
            row[5] = m_unc[0]/PD_Div[0];
            // The water standard volume budget uses wisig, from the (1,1) pass.
            row[6] = wisig[0];
            row[7] = (m_unc[0]/PD_Div[0])*wisig[0];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[0]/PD_Div[0])*wisig[0], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Td";
            row[1] = "Densitometer temperature";
            row[2] = m_unc[1];
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = m_unc[1]/PD_Div[1];
            row[6] = wisig[1];
            row[7] = (m_unc[1]/PD_Div[1])*wisig[1];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[1]/PD_Div[1])*wisig[1], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Pm";
            row[1] = "Meter pressure";
            row[2] = m_unc[2];
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = m_unc[2]/PD_Div[2];
            row[6] = wisig[2];
            row[7] = (m_unc[2]/PD_Div[2])*wisig[2];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[2]/PD_Div[2])*wisig[2], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Tm";
            row[1] = "Meter temperature";
            row[2] = m_unc[3];
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = m_unc[3]/PD_Div[3];
            row[6] = wisig[3];
            row[7] = (m_unc[3]/PD_Div[3])*wisig[3];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[3]/PD_Div[3])*wisig[3], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "P,mix,m";
            row[1] = "Coriolis meter mixture density";
            row[2] = m_unc[4];
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = m_unc[4]/PD_Div[4];
            row[6] = wisig[4];
            row[7] = (m_unc[4]/PD_Div[4])*wisig[4];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[4]/PD_Div[4])*wisig[4], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Qm,mix,m";
            row[1] = "Coriolis meter mass flowrate";
            row[2] = m_unc[5];
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = m_unc[5]/PD_Div[5];
            row[6] = wisig[5];
            row[7] = (m_unc[5]/PD_Div[5])*wisig[5];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[5]/PD_Div[5])*wisig[5], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "WCmeas";
            row[1] = "Measured water cut";
            row[2] = m_unc[6];
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = m_unc[6]/PD_Div[6];
            row[6] = wisig[6];
            row[7] = (m_unc[6]/PD_Div[6])*wisig[6];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[6]/PD_Div[6])*wisig[6], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Pw,std";
            row[1] = "Water standard density at at 15°C";
            row[2] = m_unc[7];
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = m_unc[7]/PD_Div[7];
            row[6] = wisig[7];
            row[7] = (m_unc[7]/PD_Div[7])*wisig[7];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[7]/PD_Div[7])*wisig[7], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Cplm,o";
            row[1] = "Cplm,o model uncertainty";
            row[2] = m_unc[8];
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = m_unc[8]/PD_Div[8];
            row[6] = wisig[8];
            row[7] = (m_unc[8]/PD_Div[8])*wisig[8];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[8]/PD_Div[8])*wisig[8], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Ctlm,o";
            row[1] = "Ctlm,o model uncertainty";
            row[2] = m_unc[9];
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = m_unc[9]/PD_Div[9];
            row[6] = wisig[9];
            row[7] = (m_unc[9]/PD_Div[9])*wisig[9];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[9]/PD_Div[9])*wisig[9], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Cplm,w";
            row[1] = "Cplm,w model uncertainty";
            row[2] = m_unc[10];
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = m_unc[10]/PD_Div[10];
            row[6] = wisig[10];
            row[7] = (m_unc[10]/PD_Div[10])*wisig[10];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[10]/PD_Div[10])*wisig[10], 2);

            row = standard_volume_water_flow_rate.NewRow();
            row[0] = "Ctlm,w";
            row[1] = "Ctlm,w model uncertainty";
            row[2] = m_unc[11];
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = m_unc[11]/PD_Div[11];
            row[6] = wisig[11];
            row[7] = (m_unc[11]/PD_Div[11])*wisig[11];
            standard_volume_water_flow_rate.Rows.Add(row);
            TotalInputUncertainties += Math.Pow((m_unc[11]/PD_Div[11])*wisig[11], 2);

            // Spacer and total row for the last budget.
            row = standard_volume_water_flow_rate.NewRow();
            standard_volume_water_flow_rate.Rows.Add(row);
            row = standard_volume_water_flow_rate.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(TotalInputUncertainties);
            standard_volume_water_flow_rate.Rows.Add(row);

            // The whole list is replaced on each call, so the base class always sees four tables
            // built from the same BlockCalculations result.
            InputTables = new List<UncertaintyTable>
                          {
                              new UncertaintyTable {Name = "Mass Flow Rate (Net Oil)", Table = mass_net_oil_flow_rate},
                              new UncertaintyTable {Name = "Mass Flow Rate (Water)", Table = mass_water_flow_rate},
                              new UncertaintyTable
                              {Name = "Standard volume flow rate (Net Oil)", Table = standard_volume_net_oil_flow_rate},
                              new UncertaintyTable
                              {Name = "Standard volume flow rate (Water)", Table = standard_volume_water_flow_rate}
                          };
        }

        /// <summary>
        /// Builds the four-row results summary from the registered outputs, so each GetOutput read
        /// runs that output's own BlockCalculations call.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable resultsTable = CommonFunctions.CreateOutputTableAndColumns();
            Input qm = GetInput("qm");
            // Mass rows are shown in the unit chosen for qm: the OutputUnit indexer converts to
            // it, and massUnit is that unit's description text.
            string massUnit = EnumHelper.GetDescription(qm.Units);

            DataRow row = resultsTable.NewRow();
            row[0] = "qmo";
            row[1] = "Mass flow rate (Net Oil)";
            row[2] = $"{GetOutput("MassNetOilFlowRate").OutputUnit[qm.Units]} {massUnit}";
            row[3] = $"{GetOutput("MassNetOilStdAbsUnc").OutputUnit[qm.Units]} {massUnit}";
            row[4] = "Normal";
            // The coverage factor is repeated on every row.
            row[5] = (double) kfactor.InputUnit;
            row[6] = $"{GetOutput("MassNetOilExpAbsUnc").OutputUnit[qm.Units]} {massUnit}";
            // Relative uncertainties are always shown in percent, whatever unit the inputs use.
            row[7] = GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            resultsTable.Rows.Add(row);

            row = resultsTable.NewRow();
            row[0] = "qmw";
            row[1] = "Mass flow rate (Water)";
            row[2] = $"{GetOutput("MassWaterFlowRate").OutputUnit[qm.Units]} {massUnit}";
            row[3] = $"{GetOutput("MassWaterStdAbsUnc").OutputUnit[qm.Units]} {massUnit}";
            row[4] = "Normal";
            row[5] = (double) kfactor.InputUnit;
            row[6] = $"{GetOutput("MassWaterExpAbsUnc").OutputUnit[qm.Units]} {massUnit}";
            row[7] = GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            resultsTable.Rows.Add(row);

            // Standard volume rows print the double cast of OutputUnit and label it with the
            // m3pers description; no input's unit choice affects them.
            string stdVolumeUnit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

            row = resultsTable.NewRow();
            row[0] = "qso";
            row[1] = "Standard volume flow rate (Net Oil)";
            row[2] = $"{(double) GetOutput("StdNetOilFlowRate").OutputUnit} {stdVolumeUnit}";
            row[3] = $"{(double) GetOutput("StdNetOilStdAbsUnc").OutputUnit} {stdVolumeUnit}";
            row[4] = "Normal";
            row[5] = (double) kfactor.InputUnit;
            row[6] = $"{(double) GetOutput("StdNetOilExpAbsUnc").OutputUnit} {stdVolumeUnit}";
            row[7] = GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            resultsTable.Rows.Add(row);

            row = resultsTable.NewRow();
            row[0] = "qsw";
            row[1] = "Standard volume flow rate (Water)";
            row[2] = $"{(double)GetOutput("StdWaterFlowRate").OutputUnit} {stdVolumeUnit}";
            row[3] = $"{(double)GetOutput("StdWaterStdAbsUnc").OutputUnit} {stdVolumeUnit}";
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = $"{(double)GetOutput("StdWaterExpAbsUnc").OutputUnit} {stdVolumeUnit}";
            row[7] = GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            resultsTable.Rows.Add(row);

            // Assigned last, after all four rows are added.
            OutputTable = resultsTable;
        }

        // Below are the supplementary functions
        public static double Fun_UCtl_API(double T)
        {
            // Treats T as kelvin and converts to °F. Up to 100 °F the result is 0.05, then it
            // rises 0.002 per °F and meets 0.35 at 250 °F, staying there above. For 333.15 K: 140
            // °F gives 0.002·40 + 0.05 = 0.13; 298.15 K is 77 °F and gives 0.05.
            T = 1.8*(T - 273.15) + 32;

            if (T <= 100)
            {
                return 0.05;
            }
            else if ((T > 100) && (T <= 250))
            {
                return 0.002*(T - 100) + 0.05;
            }
            else
            {
                return 0.35;
            }
        }

        /// <summary>
        /// Treats P as pascals absolute: ×10⁻⁵ gives bar, minus 1.01325 gives gauge bar. Flat 0.05
        /// up to 34.47, then a ramp whose slope reaches exactly 0.21 at 103.42 (0.0023205…·68.95 ≈
        /// 0.16), and 0.21 above. For 5000000 Pa: 48.98675 bar gives ≈ 0.0837.
        /// </summary>
        public static double Fun_UCpl_API(double P)
        {
            P = P*Math.Pow(10, -5) - 1.01325;
            if (P <= 34.47)
            {
                return 0.05;
            }
            else if ((P > 34.47) && (P <= 103.42))
            {
                return 0.0023205221174764316*(P - 34.47) + 0.05;
            }
            else
            {
                return 0.21;
            }
        }

        /// <summary>
        /// Returns a base temperature in kelvin: 288.15 (15 °C) when StdTemp is 0 or Calc is 2 or
        /// 3, 293.15 (20 °C) when StdTemp is 1 and Calc is 0 or 6, otherwise 273.15 + (60 − 32)/1.8
        /// ≈ 288.7056.
        /// </summary>
        public static double Calc_Tb(int StdTemp, int Calc)
        {
            double Tb;
            // Checked first, so Calc 2 or 3 gives 288.15 whatever StdTemp is; StdTemp 1 with Calc
            // 2 gives 288.15, not 293.15.
            if ((StdTemp == 0) || (Calc == 2) || (Calc == 3))
            {
                Tb = 288.15;
            }
            else
            {
                if ((StdTemp == 1) && ((Calc == 0) || (Calc == 6)))
                {
                    Tb = 293.15;
                }
                else
                {
                    Tb = 288.7055555555555;
                }
            }
            return Tb;
        }

        /// <summary>
        /// Fifth-order polynomial in °C after subtracting 273.15 from the kelvin argument; at
        /// 288.15 K it gives about 999.098.
        /// </summary>
        public static double PELREVO_C036(double T)
        {
            double TC = T - 273.15;
            return 999.8395639 + 0.06798299989*TC - 0.009106025564*Math.Pow(TC, 2) + 0.00010052729990*Math.Pow(TC, 3) -
                   0.0000011267135260*Math.Pow(TC, 4) + 0.0000000065917956060*Math.Pow(TC, 5);
        }

        /// <summary>
        /// Uses t directly in t − 3.98180 and multiplies 999.97358 by one minus a fifth-order
        /// polynomial in that difference; at t = 3.98180 every term vanishes and the air-free
        /// result is exactly 999.97358.
        /// </summary>
        public static double PELREVO_C299(double t, int waterChoice)
        {
            double rhobw = 999.97358;
            double tdeg = 3.98180;
            double tdifff = t - tdeg;
            double bb1 = 7.01340*Math.Pow(10, -8);
            double bb2 = 7.926504*Math.Pow(10, -6);
            double bb3 = -7.575677*Math.Pow(10, -8);
            double bb4 = 7.314894*Math.Pow(10, -10);
            double bb5 = -3.596458*Math.Pow(10, -12);
            double pwim;
            // waterChoice 0 gives the air-free value; any other value takes the branch below.
            if (waterChoice == 0)
            {
                pwim = rhobw*
                       (1 -
                        (bb1*tdifff + bb2*Math.Pow(tdifff, 2) + bb3*Math.Pow(tdifff, 3) + bb4*Math.Pow(tdifff, 4) + bb5*Math.Pow(tdifff, 5)));
            }
            else
            {
                // Same air-free expression less (4.612 − 0.106·(t − 273.15))·10⁻³.
                pwim = rhobw*
                       (1 -
                        (bb1*tdifff + bb2*Math.Pow(tdifff, 2) + bb3*Math.Pow(tdifff, 3) + bb4*Math.Pow(tdifff, 4) + bb5*Math.Pow(tdifff, 5))) -
                       (4.612 - 0.106*(t - 273.15))*Math.Pow(10, -3);
            }
            return pwim;
        }

        /// <summary>
        /// Scales a standard water density to the given conditions: P goes from pascals absolute to
        /// gauge bar, T from kelvin to °C, S is the reciprocal of a cubic in °C, Cplm = Cplmw/(1 −
        /// S·P), and Ctlm is Ctlmw times the chosen model's density at T over its density at 15 °C.
        /// Returns {pw_corr, Ctlm, S, Cplm}.
        /// </summary>
        public static double[] Comp_wat(double P, double T, double pw_std, double Ctlmw, double Cplmw, int WD, int waterChoice)
        {
            P = P*Math.Pow(10, -5) - 1.01325;
            T = T - 273.15;
            // At 15 °C the denominator is about 21401.6, so S ≈ 4.673·10⁻⁵ per bar; at 18.98675
            // bar gauge, Cplm ≈ 1.000888·Cplmw.
            double S = 1/(19690 + 141.8*T - 1.934*Math.Pow(T, 2) + 5.866*Math.Pow(10, -3)*Math.Pow(T, 3));
            double Cplm = Cplmw*(1/(1 - S*P));
            double Ctlm;
            // WD 0 uses PELREVO_C036 with the temperature turned back into kelvin and 288.15 K as
            // reference; any other WD uses PELREVO_C299 with °C and 15 as reference.
            if (WD == 0)
            {
                Ctlm = Ctlmw*(B112.PELREVO_C036(T + 273.15)/B112.PELREVO_C036(288.15));
            }
            else
            {
                Ctlm = Ctlmw*(B112.PELREVO_C299(T, waterChoice)/B112.PELREVO_C299(15, waterChoice));
            }
            // The standard density times both factors; with Ctlmw and Cplmw at 1.0 only the
            // temperature and pressure terms change it.
            double pw_corr = pw_std*Ctlm*Cplm;
            double[] returnValues = {pw_corr, Ctlm, S, Cplm};
            return returnValues;
        }
    }
}
