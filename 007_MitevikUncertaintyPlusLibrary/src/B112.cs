/*
 * Works out the net oil and water split of a Coriolis meter's mixture flow from its mass flow,
 * mixture density and water-cut reading, together with the uncertainty of each split flow.
 * MainFunction turns one input vector into oil and water mass flows, standard volume flows, mass
 * fractions and densities. It gets water density from Comp_wat and oil standard density from one
 * of eight embedded sub-calculations, chosen by the "Calc" option. BlockCalculations runs it at
 * the nominal point, takes central-difference sensitivities in CalculateSensitivity and combines
 * them through CommonFunctions.Fun_Comb_Unc. Every output and intermediate getter reruns that
 * whole block, and UpdateInputTable and UpdateOutputTable lay the same figures out as uncertainty
 * budget tables.
 */
using System;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.UncertaintyPlus.Model;
using Input = Mitevik.Pelrevo.Calculation.Input;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// PELREVO calculation object - B112 
    /// </summary>
    public class B112 : UncertaintyCalculation
    {
        /// <summary>
        /// Calculation Title - Coriolis Meter Net Oil (Water Cut Meter)
        /// </summary>
        public const string CalcTitle = "Coriolis Meter Net Oil (Water Cut Meter)";

        /// <summary>
        /// Calculation Revision - 1
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Date of last modification - 28/01/2015
        /// </summary>
        public const string CalcLastModified = "28/01/2015";

        #region Calculation declaration

        /// <summary>
        /// Each of the eight sub-calculation objects is created once per instance and reconfigured
        /// in place by StdDensityFromSubCalc whenever its branch runs. This one serves the
        /// Table54API branch.
        /// </summary>
        private readonly C012 c012 = new C012();
        /// <summary>
        /// Serves the Table54IP branch.
        /// </summary>
        private readonly C019 c019 = new C019();
        /// <summary>
        /// Serves the IP branch, which also passes it the K0, K1 and K2 inputs.
        /// </summary>
        private readonly C022 c022 = new C022();
        /// <summary>
        /// Serves the API1980 branch, which also passes it the K0, K1 and K2 inputs.
        /// </summary>
        private readonly C023 c023 = new C023();
        /// <summary>
        /// Serves the API2004 branch, the Calc option selected by default, which also passes it the
        /// Thermal input.
        /// </summary>
        private readonly C251 c251 = new C251();
        /// <summary>
        /// Serves the TP25 branch.
        /// </summary>
        private readonly C295 c295 = new C295();
        /// <summary>
        /// Serves the TP27 branch.
        /// </summary>
        private readonly C296 c296 = new C296();
        /// <summary>
        /// Serves the Table24 branch.
        /// </summary>
        private readonly C303 c303 = new C303();

        #endregion Calculation declaration

        #region Input declaration

        /// <summary>
        /// Set by InitInputs and kept as a field so that BlockCalculations and UpdateOutputTable
        /// can read the coverage factor without a lookup by id. It stays null until InitInputs has
        /// run.
        /// </summary>
        private Input kfactor;

        #endregion Input declaration

        #region Constructor

        /// <summary>
        /// Creates a calculation object B112
        /// </summary>
        public B112()
        {
            // GetType().Name returns the runtime class name, so a derived class would report its
            // own name here rather than B112.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read CalcLastModified as day/month/year.
            // Under a month-first culture the same string would be rejected, because its first
            // field is above 12.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Hands the two table builders to the base class's delegate properties, so they can be
            // run through those properties as well as directly below.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both builders call BlockCalculations and read inputs, option groups, outputs and the
            // kfactor field. All of these must already be registered when this constructor body
            // runs; with kfactor still null, reading kfactor.InputUnit would throw.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #endregion Constructor

        #region Option

        /// <summary>
        /// In every Radio group registered here, only the first option gets true as its second
        /// argument, so that option is the starting selection. The groups given false as the fourth
        /// argument are exactly the groups that some option activates in InitActivations; Calc,
        /// DRUnc and WD are given true and are activated by nothing.
        /// </summary>
        protected override void InitOptionGroups()
        {
            //Mandatory Group - if any of the options has the activate flag set to True, 
            //it means there is an activation chain between this mandatory group 
            //and other option groups
            var calcOptions =
                AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "Calc", "Reference", true);
            //Mandatory Options
            calcOptions.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            // StdDensityFromSubCalc tests each of the eight Calc ids by name to pick its branch,
            // and InitActivations looks them up the same way. A renamed id has to be changed in
            // all three places.
            calcOptions.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");            
            calcOptions.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calcOptions.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calcOptions.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calcOptions.AddOption("IP", false, true, "IP Paper 2");
            calcOptions.AddOption("TP25", false, true, "GPA TP-25");
            calcOptions.AddOption("TP27", false, true, "GPA TP-27");

            // When API2004 runs, the selected option's Id is copied into C251's "ComGroup" group,
            // so these ids have to match that sub-calculation's ids. "User" also activates the
            // Thermal input.
            var comGroupOptions = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            comGroupOptions.AddOption("Crude", true, true, "Crude Oil");
            comGroupOptions.AddOption("Fuel", false, true, "Fuel Oils");
            comGroupOptions.AddOption("Jet", false, true, "Jet Fuels");
            comGroupOptions.AddOption("Trans", false, true, "Transition Zone");
            comGroupOptions.AddOption("Gas", false, true, "Gasolines");
            comGroupOptions.AddOption("Lube", false, true, "Lubricating Oil");
            comGroupOptions.AddOption("User", false, true, "User entered");

            // The API1980 and IP branches copy the selected Id into the "ProductGroup" group of
            // c023 or c022, so these ids must exist there. "Other" activates K0, K1 and K2.
            var productOptions = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            productOptions.AddOption("CrudeOil", true, true, "Crude Oil");
            productOptions.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            productOptions.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            productOptions.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            productOptions.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            productOptions.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            productOptions.AddOption("Other", false, true);

            // The ids "15" and "60" are keys copied into the "StdTemp" group of c023 or c022. No
            // code here parses them as numbers.
            var stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            stdTemp.AddOption("15", true, true, "15°C");
            stdTemp.AddOption("60", false, true, "60°F");

            // The API2004, TP25 and TP27 branches copy the selected id into the "StdTemp" group of
            // c251, c295 or c296.
            var stdTemp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            stdTemp2.AddOption("15", true, true, "15°C");
            stdTemp2.AddOption("20", false, true, "20°C");
            stdTemp2.AddOption("60", false, true, "60°F");

            // A Boolean group with a single option. The API1980, Table24, Table54API, Table54IP
            // and IP branches read its BoolValue as the include flag for vapour pressure, and
            // setting it activates the Pe input.
            var vp = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
            vp.AddOption("VapPress", false, true, "Include");

            // TP25 and TP27 copy the selected id, "Include" or "Calculated", into the "VapPress"
            // group of c295 or c296. "Include" also activates Pe.
            var vp2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            vp2.AddOption("Include", true, true, "User entered");
            vp2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // c023, c012, c019 and c022 receive the selected Id directly. c303 gets Full or
            // Rounding set explicitly, and c295 and c296 map Full to FullPrec and anything else to
            // FullRound.
            var precs = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            precs.AddOption("Full", true, true);
            precs.AddOption("Rounding", false, true);

            // BlockCalculations reads this group. "Manual" takes U_Cplmo and U_Ctlmo from the
            // inputs; otherwise they come from Fun_UCpl_API and Fun_UCtl_API at the meter pressure
            // and temperature.
            var densityRef = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
            densityRef.AddOption("API", true, true, "API MPMS Ch11.1");
            densityRef.AddOption("Manual", false, true);

            // MainFunction maps WB to waterMethod 0, which makes Comp_wat scale by PELREVO_C036.
            // PM maps to 1, which makes it use PELREVO_C299 instead.
            var water = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            water.AddOption("WB", true, true, "Wagenbreth & Blanke");
            water.AddOption("PM", false, true, "Patterson & Morris");

            // Only PELREVO_C299 reads this choice, so it matters only when WD is PM, which is also
            // the only option that activates the group.
            var waterChoice = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
            waterChoice.AddOption("AirFree", true, true, "Air Free Water");
            waterChoice.AddOption("AirSat", false, true, "Air Saturated Water");

        }

        #endregion Option

        #region Input

        /// <summary>
        /// The default values form a complete worked case. The fifth argument is false for exactly
        /// the inputs InitActivations ties to an option: Pe, Thermal, K0, K1, K2, U_Cplmo and
        /// U_Ctlmo.
        /// </summary>
        protected override void InitInputs()
        {
            // The coverage factor is passed to every Fun_Comb_Unc call and shown in column 5 of
            // every output row.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);

            //Inputs
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Becomes x[5] in BlockCalculations, which is pw_std in MainFunction. Water standard
            // volume flow is water mass flow divided by this value, and Comp_wat scales it to line
            // conditions.
            AddInput("Inputs", "wStdDen", "Water standard density", 999.102, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Becomes PD_Unc[5] and is halved like every other uncertainty before it is
            // propagated.
            AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Only the API2004 branch reads this, passing it to c251's "Thermal" input.
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            // Passed, together with K1 and K2, to c023 and c022 only, that is, to the API1980 and
            // IP branches.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Used only when DRUnc is "Manual"; otherwise BlockCalculations replaces it with an
            // API estimate. The same holds for U_Ctlmo below.
            AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);

            // Prerequisites
            AddInput("Prerequisites", "Pm", "Meter pressure", 20, true, new UTPressureU(), PressureUUnits.bar);
            // Pm, Tm, Pd, qm and WC fill x[0] to x[4] in BlockCalculations in that order. Comp_wat
            // and the API step functions treat the pressure and temperature values as pascals and
            // kelvins.
            AddInput("Prerequisites", "Tm", "Meter temperature", 25, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Pd", "Measured mixture density", 916, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "qm", "Mixture mass flow rate", 100000, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            // MainFunction uses this value as WCm in (1 − WCm). A water cut value of 1 zeroes that
            // denominator and gives an infinite or NaN oil density under double arithmetic.
            AddInput("Prerequisites", "WC", "Measured water cut", 31.3188, true, new UTFactor(), FactorUnits.PerCent);
            // U_Pm, U_Tm, U_Pd, U_qm, U_WC and U_wStdDen become PD_Unc[0] to PD_Unc[5], aligned
            // with x, and each is divided by PD_Div = 2 to get a standard uncertainty.
            AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.246271308206, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.400655712551, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "U_Pd", "Uncertainty in measured density", 0.492368696541, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_qm", "Uncertainty in mixture volume flow rate", 185.6824358329, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 2.009975124224, true, new UTFactor(), FactorUnits.PerCent);
        }

        #endregion Input

        #region Constant

        /// <summary>
        /// BlockCalculations copies both constants into additional_input at indices 9 and 10
        /// through GetConstant(...).OutputUnit.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("C1", () => { return 443; }, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddConstant("D1", () => { return 543; }, true, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        #endregion Constant


        #region Intermediate

        /// <summary>
        /// Each intermediate reads row 10 of BlockCalculations, which holds the nominal
        /// MainFunction results in the order pw, pom, postd, xmw, xmo. Every read recomputes the
        /// whole block.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "pwm", "Water density", () => { return BlockCalculations()[10][0]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "pom", "Oil density", () => { return BlockCalculations()[10][1]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "postd", "Oil standard density", () => { return BlockCalculations()[10][2]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "xmw", "Water mass fraction", () => { return BlockCalculations()[10][3]; }, true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "xmo", "Oil mass fraction", () => { return BlockCalculations()[10][4]; }, true, new UTScalar(), ScalarUnits.Scalar);
        }

        #endregion Intermediate

        #region Output

        /// <summary>
        /// Rows 0 to 3 of BlockCalculations hold net oil mass, water mass, water standard volume
        /// and net oil standard volume. Element 3 is the nominal value; elements 0, 1 and 2 are
        /// read as expanded absolute, expanded relative and standard absolute uncertainty. Each
        /// getter reruns the whole block, sensitivities included.
        /// </summary>
        protected override void InitOutputs()
        {
            //Output - Mass
            AddOutput("Outputs", "MassNetOilFlowRate", "Mass", () => { return BlockCalculations()[0][3]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[0][2]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass", () => { return BlockCalculations()[0][0]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassNetOilExpRelUnc", "Mass", () => { return BlockCalculations()[0][1]; }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "MassWaterFlowRate", "Mass", () => { return BlockCalculations()[1][3]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[1][2]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass", () => { return BlockCalculations()[1][0]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassWaterExpRelUnc", "Mass", () => { return BlockCalculations()[1][1]; }, false, new UTFactor(), FactorUnits.PerCent);

            //Output - Volume
            AddOutput("Outputs", "StdWaterFlowRate", "Standard volume", () => { return BlockCalculations()[2][3]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdWaterStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[2][2]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume", () => { return BlockCalculations()[2][0]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume", () => { return BlockCalculations()[2][1]; }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume", () => { return BlockCalculations()[3][3]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[3][2]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume", () => { return BlockCalculations()[3][0]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume", () => { return BlockCalculations()[3][1]; }, false, new UTFactor(), FactorUnits.PerCent);
        }

        #endregion Output

        #region Activation

        /// <summary>
        /// The groups each Calc option activates here are the groups its branch in
        /// StdDensityFromSubCalc reads. API1980 and IP, for example, read ProductGroup, StdTemp,
        /// VapPress and Precision, and activate exactly those. A change to a branch needs the
        /// matching change here.
        /// </summary>
        protected override void InitActivations()
        {
            //Mandatory Options
            var meterMandOpt = GetOptionGroup("Calc");
            var optCalc1 = meterMandOpt.GetOption("API2004");//Base option
            optCalc1.Activates(GetOptionGroup("ComGroup"));
            optCalc1.Activates(GetOptionGroup("StdTemp2"));
            // API2004 activates Pe directly. The other methods reach Pe only through the VapPress
            // option or VapPress2 "Include" further down.
            optCalc1.Activates(GetInput("Pe"));
            var optCalc2 = meterMandOpt.GetOption("API1980");
            optCalc2.Activates(GetOptionGroup("ProductGroup"));
            optCalc2.Activates(GetOptionGroup("StdTemp"));
            optCalc2.Activates(GetOptionGroup("VapPress"));
            optCalc2.Activates(GetOptionGroup("Precision"));
            var optCalc3 = meterMandOpt.GetOption("Table24");
            optCalc3.Activates(GetOptionGroup("VapPress"));
            optCalc3.Activates(GetOptionGroup("Precision"));
            var optCalc4 = meterMandOpt.GetOption("Table54API");
            optCalc4.Activates(GetOptionGroup("VapPress"));
            optCalc4.Activates(GetOptionGroup("Precision"));
            var optCalc5 = meterMandOpt.GetOption("Table54IP");
            optCalc5.Activates(GetOptionGroup("VapPress"));
            optCalc5.Activates(GetOptionGroup("Precision"));
            var optCalc6 = meterMandOpt.GetOption("IP");
            optCalc6.Activates(GetOptionGroup("ProductGroup"));
            optCalc6.Activates(GetOptionGroup("StdTemp"));
            optCalc6.Activates(GetOptionGroup("VapPress"));
            optCalc6.Activates(GetOptionGroup("Precision"));
            var optCalc7 = meterMandOpt.GetOption("TP25");
            optCalc7.Activates(GetOptionGroup("StdTemp2"));
            optCalc7.Activates(GetOptionGroup("VapPress2"));
            optCalc7.Activates(GetOptionGroup("Precision"));
            var optCalc8 = meterMandOpt.GetOption("TP27");
            optCalc8.Activates(GetOptionGroup("StdTemp2"));
            optCalc8.Activates(GetOptionGroup("VapPress2"));
            optCalc8.Activates(GetOptionGroup("Precision"));

            //Manual Selection of Water Density
            var optWD1 = GetOptionGroup("WD").GetOption("PM");
            // WC is the water choice that PELREVO_C299 uses, so it is tied to the PM water density
            // method.
            optWD1.Activates(GetOptionGroup("WC"));

            //VapourPressure
            var vapourPressure = GetOptionGroup("VapPress").GetOption("VapPress");
            vapourPressure.Activates(GetInput("Pe"));

            var vapourPressureModel = GetOptionGroup("VapPress2").GetOption("Include");
            vapourPressureModel.Activates(GetInput("Pe"));


            //Manual input of thermal expansion coefficient
            var commGroup = GetOptionGroup("ComGroup").GetOption("User");
            commGroup.Activates(GetInput("Thermal"));

            //Manual input of K0, K1 and K2 for BSW method
            var productGroup = GetOptionGroup("ProductGroup").GetOption("Other");
            productGroup.Activates(GetInput("K0"));
            productGroup.Activates(GetInput("K1"));
            productGroup.Activates(GetInput("K2"));

            //Manual uncertaintity inputs
            var densityRef = GetOptionGroup("DRUnc").GetOption("Manual");
            // Both manual uncertainties are read only when DRUnc "Manual" is set, which is the
            // same option that activates them.
            densityRef.Activates(GetInput("U_Cplmo"));
            densityRef.Activates(GetInput("U_Ctlmo"));
        }

        #endregion Activation

        /// <summary>
        /// Nested table for input, output calc. but intermediates
        /// </summary>
        /// <returns></returns>
        private double[][] BlockCalculations()
        {
            #region Calculations
            // The oil model uncertainties come from the inputs or from the API step functions.
            // Those functions return percentages, for example 0.05 at low pressure, so the result
            // is divided by 100: 0.05 becomes 0.0005.
            double U_Cplmo, U_Ctlmo;
            if (GetOptionGroup("DRUnc").GetOption("Manual").BoolValue)
            {
                U_Cplmo = GetInput("U_Cplmo").InputUnit;
                U_Ctlmo = GetInput("U_Ctlmo").InputUnit;
            }
            else
            {
                U_Cplmo = Fun_UCpl_API(GetInput("Pm").InputUnit) / 100;
                U_Ctlmo = Fun_UCtl_API(GetInput("Tm").InputUnit) / 100;
            }

            // x[6] to x[9] are multipliers held at 1, so the nominal result is not affected by
            // them. Perturbing them by their uncertainty in CalculateSensitivity turns the model
            // uncertainties into sensitivities. In MainFunction, x[6] and x[7] divide the oil
            // standard density, x[8] scales the water pressure factor, and x[9] scales the water
            // temperature factor.
            double[] x = {GetInput("Pm").InputUnit,
                            GetInput("Tm").InputUnit,
                            GetInput("Pd").InputUnit,
                            GetInput("qm").InputUnit,
                            GetInput("WC").InputUnit,
                            GetInput("wStdDen").InputUnit,
                            1,
                            1,
                            1,
                            1 };

            // MainFunction reads only index 2 of this array, which is the equilibrium pressure
            // handed to the sub-calculation. The other slots are carried along unchanged through
            // every MainFunction call.
            double[] additional_input = { 0,
                                            0,
                                            GetInput("Pe").InputUnit,
                                            GetInput("Thermal").InputUnit,
                                            0,
                                            0,
                                            0,
                                            0,
                                            999.016,
                                            GetConstant("C1").OutputUnit,
                                            GetConstant("D1").OutputUnit,
                                            0 };

            // Aligned entry by entry with x. The last two entries, 0.001 each, go with the water
            // multipliers x[8] and x[9].
            double[] PD_Unc = {GetInput("U_Pm").InputUnit,
                                GetInput("U_Tm").InputUnit,
                                GetInput("U_Pd").InputUnit,
                                GetInput("U_qm").InputUnit,
                                GetInput("U_WC").InputUnit,
                                GetInput("U_wStdDen").InputUnit,
                                U_Cplmo,
                                U_Ctlmo,
                                0.001,
                                0.001 };

            // Every divisor is 2, so each uncertainty in PD_Unc is halved to give the standard
            // uncertainty that both the sensitivity step and the budget tables use.
            double[] PD_Div = { 2,
                                2,
                                2,
                                2,
                                2,
                                2,
                                2,
                                2,
                                2,
                                2 };


            // The nominal evaluation. Row 0 holds the oil results, row 1 the water results and row
            // 2 the densities, as laid out at the end of MainFunction.
            var MainFunResults = MainFunction(x, additional_input);

            // These five values become row 10 of the result, which InitIntermediates reads as
            // water density, oil density, oil standard density, water mass fraction and oil mass
            // fraction.
            var mf11 = MainFunResults[2, 2];
            var mf21 = MainFunResults[2, 0];
            var mf31 = MainFunResults[2, 1];

            var mf12 = MainFunResults[1, 2];

            var mf2 = MainFunResults[0, 2];

            //Net oil mass flow rate
            var m0000 = MainFunResults[0, 0];
            // CalculateSensitivity changes x in place while it works and puts each entry back, so
            // the same x can be reused by the later calls.
            var pd00 = CalculateSensitivity(x, PD_Unc, PD_Div, additional_input, 0, 0);
            // The result is read by index only: 0 is the expanded absolute uncertainty, 1 the
            // expanded relative uncertainty and 2 the standard absolute uncertainty, as
            // InitOutputs and row 0 to 3 of the block use them.
            var a000 = CommonFunctions.Fun_Comb_Unc(PD_Unc, PD_Div, pd00, m0000, kfactor.InputUnit);
            //Water mass flow rate
            var m0010 = MainFunction(x, additional_input)[1, 0];
            var pd10 = CalculateSensitivity(x, PD_Unc, PD_Div, additional_input, 1, 0);
            var a100 = CommonFunctions.Fun_Comb_Unc(PD_Unc, PD_Div, pd10, m0010, kfactor.InputUnit);
            //Water standard volume flow rate
            var m1011 = MainFunction(x, additional_input)[1, 1];
            var pd11 = CalculateSensitivity(x, PD_Unc, PD_Div, additional_input, 1, 1);
            var a111 = CommonFunctions.Fun_Comb_Unc(PD_Unc, PD_Div, pd11, m1011, kfactor.InputUnit);
            //Net oil standard volume flow rate
            var m0001 = MainFunction(x, additional_input)[0, 1];
            var pd01 = CalculateSensitivity(x, PD_Unc, PD_Div, additional_input, 0, 1);
            var a001 = CommonFunctions.Fun_Comb_Unc(PD_Unc, PD_Div, pd01, m0001, kfactor.InputUnit);

            // Layout relied on by InitIntermediates, InitOutputs and UpdateInputTable. Rows 0 to 3
            // are results, 4 is PD_Unc, 5 is PD_Div, 6 to 9 are the sensitivities pd00, pd10, pd11
            // and pd01, and 10 holds the densities and fractions.
            var mass = new double[][]{
                new double[] { a000[0], a000[1], a000[2], m0000 },
                new double[] { a100[0], a100[1], a100[2], m0010 },
                new double[] { a111[0], a111[1], a111[2], m1011 },
                new double[] { a001[0], a001[1], a001[2], m0001 },
                PD_Unc,
                PD_Div,
                pd00,
                pd10,
                pd11,
                pd01,
                new double[] { mf11, mf21, mf31, mf12, mf2 }};

            #endregion Calculations

            return mass;
        }

        /// <summary>
        /// Maps one input vector to a 3×3 matrix. It is called once for the nominal point, three
        /// more times in BlockCalculations, and twice for each of the ten inputs in every one of
        /// the four sensitivity runs. Each call re-enters StdDensityFromSubCalc and rereads the
        /// options.
        /// </summary>
        private double[,] MainFunction(double[] x, double[] add_in)
        {
            #region Main function of the calculation (3x3 outputs)

            // x order is pressure, temperature, mixture density, mass flow, water cut, water
            // standard density, then the four multipliers. x[9] goes to Comp_wat's Ctlmw and x[8]
            // to its Cplmw, matching the Ctlm,w and Cplm,w rows of the input tables.
            double P = x[0];
            double T = x[1];
            double pm = x[2];
            double Qm = x[3];
            double WCm = x[4];
            double pw_std = x[5];
            double PpM = x[6];
            double PpI_U_Cplmo = x[7];
            double PpI_U_Ctlmo = x[8];
            double Unc1000 = x[9];

            double pe = add_in[2];

            // Any WD selection other than PM, including none at all, leaves waterMethod at 0, the
            // PELREVO_C036 path.
            int waterMethod = 0;
            if (GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                waterMethod = 1;
            }

            // waterChoice is 1 only when AirSat is set; otherwise it is air-free water.
            int waterChoice = 0;
            if (GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                waterChoice = 1;
            }

            //Water density, oil volume correction factors
            double pw = Comp_wat(P, T, pw_std, Unc1000, PpI_U_Ctlmo, waterMethod, waterChoice)[0];            

            //Oil density (P & T)
            var pom = (pm - pw * WCm) / (1 - WCm);

            //Oil std density
            var subCalc = StdDensityFromSubCalc(P, T, pe, pom);
            // pom, from the line above, treats the mixture density as a blend by volume: with pm
            // 916, pw 997.9 and WCm 0.313188, pom ≈ (916 − 312.53)/0.686812 ≈ 878.7. The
            // sub-calculation's standard density is then divided by x[6]·x[7], which is 1 at the
            // nominal point.
            var postd = subCalc / (PpM * PpI_U_Cplmo);

            //Mass fractions
            double xmw = (pm - pom) / (pw - pom) * (pw / pm);
            // The water fraction computed above reduces to WCm·pw/pm, because pm − pom = WCm·(pw −
            // pom). For the figures above that gives 0.313188·997.9/916 ≈ 0.3412, so xmo ≈ 0.6588.
            double xmo = 1 - xmw;
            //Net oil mass flow rate
            double qmo = Qm * xmo;
            //Water mass flow rate
            double qmw = Qm * xmw;
            //Net oil standard volume flow rate
            double qso = qmo / postd;
            //Water standard volume flow rate
            double qsw = qmw / pw_std;

            // Row 0 holds qmo, qso and xmo; row 1 holds qmw, qsw and xmw; row 2 holds pom, postd
            // and pw. BlockCalculations and CalculateSensitivity index into it by these positions.
            double[,] mainFun = { { qmo, qso, xmo }, { qmw, qsw, xmw }, { pom, postd, pw } };

            #endregion Main function of the calculation (3x3 outputs)

            return mainFun;
        }

        /// <summary>
        /// Central-difference sensitivity of one MainFunction element to each input in turn. OW
        /// picks the oil (0) or water (1) row and MS picks mass (0) or standard volume (1). The
        /// half-width of each step is that input's standard uncertainty.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, int MS)
        {
            #region SensitivityFunction
            // Arrays are reference types, so input is the caller's own x and not a copy. Each
            // change below alters x until the step that puts the entry back.
            var input = inp;
            var marea_unc = m_unc;
            var pd = new double[inp.Length];
            var x1 = new double[inp.Length];
            var x2 = new double[inp.Length];
            var y1 = new double[inp.Length];
            var y2 = new double[inp.Length];
            var pd0 = new double[inp.Length];

            for (int n = 0; n < inp.Length; n++)
            {
                // The half-width is the standard uncertainty. For U_Pd = 0.4924 kg/m³, pd is
                // 0.2462, so density is evaluated at 915.7538 and at 916.2462.
                pd[n] = (marea_unc[n] / PD_Div[n]);
                x1[n] = input[n] + pd[n];
                x2[n] = input[n] - pd[n];
                // The lowered value is evaluated first, while every other entry stays at its
                // nominal value.
                input[n] = x2[n];

                // The pairs (0,0), (0,1) and (1,1) select qmo, qso and qsw. Every other pair,
                // including (1,0), falls through to qmw.
                if (OW == 0 && MS == 0)
                {
                    y1[n] = MainFunction(input, add_in)[0, 0];
                }
                else if (OW == 0 && MS == 1)
                {
                    y1[n] = MainFunction(input, add_in)[0, 1];
                }
                else if (OW == 1 && MS == 1)
                {
                    y1[n] = MainFunction(input, add_in)[1, 1];
                }
                else
                {
                    y1[n] = MainFunction(input, add_in)[1, 0];
                }

                // Then the raised value is evaluated.
                input[n] = x1[n];
                if (OW == 0 && MS == 0)
                {
                    y2[n] = MainFunction(input, add_in)[0, 0];
                }
                else if (OW == 0 && MS == 1)
                {
                    y2[n] = MainFunction(input, add_in)[0, 1];
                }
                else if (OW == 1 && MS == 1)
                {
                    y2[n] = MainFunction(input, add_in)[1, 1];
                }
                else
                {
                    y2[n] = MainFunction(input, add_in)[1, 0];
                }
                pd0[n] = 0;
                // An input with zero uncertainty keeps sensitivity 0. This also avoids dividing by
                // a zero half-width.
                if (marea_unc[n] != 0)
                {
                    // The slope over a span of 2·pd. In the density example, that is (y at
                    // 916.2462 − y at 915.7538)/0.4924.
                    pd0[n] = ((y2[n] - y1[n]) / (2 * pd[n]));
                }
                // Input[n] currently holds x1, so subtracting pd returns it to the nominal value
                // before the next input is perturbed.
                input[n] = input[n] - pd[n];
            }
            #endregion SensitivityFunction
            return pd0;
        }

        /// <summary>
        /// Sub-calcualtion to calculate Standard density 
        /// for the main function across the PG Module
        /// </summary>
        /// <param name="pressure"></param>
        /// <param name="temperature"></param>
        /// <param name="vapourPressure"></param>
        /// <param name="density"></param>
        /// <returns></returns>
        private double StdDensityFromSubCalc(double pressure, double temperature, double vapourPressure, double density)
        {
            // Stays 0 when no Calc option is set. That makes postd 0, and MainFunction then
            // divides qmo by it.
            double retValue = 0;

            var metOption = GetOptionGroup("Calc");

            // The branches are tested in a fixed order and only the first Calc option found set is
            // used.
            if (metOption.GetOption("API2004").BoolValue)
            {
                //C251

                var comGroupOption = this.GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                // Each radio group read this way needs a selected option. With none selected,
                // FirstOrDefault returns null and reading Id throws.
                this.c251.GetOptionGroup("ComGroup").GetOption(comGroupOption.Id).Value = true;

                var stdTempOption = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c251.GetOptionGroup("StdTemp").GetOption(stdTempOption.Id).Value = true;
                // StdFromDen selects the mode that solves for standard density from the line
                // density passed in below.
                this.c251.GetOptionGroup("Solve").GetOption("StdFromDen").Value = true;

                // Options are set first and AllInputsToSiUnit is called before any input Value is
                // written. The values written are this calculation's InputUnit figures and the
                // equilibrium pressure from additional_input.
                this.c251.AllInputsToSiUnit();
                this.c251.GetInput("Pressure").Value = pressure;
                this.c251.GetInput("Temp").Value = temperature;
                this.c251.GetInput("Vapour").Value = vapourPressure;
                this.c251.GetInput("Density").Value = density;
                // Thermal is passed on every API2004 run, though InitActivations activates it only
                // for the "User" commodity group.
                this.c251.GetInput("Thermal").Value = GetInput("Thermal").InputUnit;
                retValue = c251.GetOutput("StdDensity").OutputUnit;
            }

            else if (metOption.GetOption("API1980").BoolValue)
            {
                //C023
                //Choosing auto as default choice
                this.c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                // The same Density Range "Auto" and StdDen settings are used for c012 under
                // Table54API.
                this.c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                //Getting Product
                var productGroupOption = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c023.GetOptionGroup("ProductGroup").GetOption(productGroupOption.Id).Value = true;
                //Getting Std Temp
                var stdTempOption = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c023.GetOptionGroup("StdTemp").GetOption(stdTempOption.Id).Value = true;
                //Getting Precision
                var precisionOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c023.GetOptionGroup("Precision").GetOption(precisionOption.Id).Value = true;

                // Setting vapour pressure flag
                var includeVapourPressure = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                // The include flag is written as true or false, so clearing VapPress here also
                // clears it in c023.
                this.c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = includeVapourPressure;

                // The same order applies in every branch: options, then AllInputsToSiUnit, then
                // input values, then the output read.
                this.c023.AllInputsToSiUnit();
                this.c023.GetInput("Pressure").Value = pressure;
                this.c023.GetInput("T").Value = temperature;
                this.c023.GetInput("Equilibrium Pressure").Value = vapourPressure;
                this.c023.GetInput("Density").Value = density;
                this.c023.GetInput("K0").Value = GetInput("K0").InputUnit;
                this.c023.GetInput("K1").Value = GetInput("K1").InputUnit;
                this.c023.GetInput("K2").Value = GetInput("K2").InputUnit;

                retValue = c023.GetOutput("Standard Density").OutputUnit;
            }
            else if (metOption.GetOption("Table24").BoolValue)
            {
                //C303

                //Density switch
                this.c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                this.c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;

                // Table24 writes the include flag directly from this class's VapPress option, as
                // the API1980 branch does.
                this.c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                //Precision
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    // c303's rounding group is named "Rnd", so the Precision selection is mapped
                    // by hand rather than copied by Id.
                    this.c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    this.c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }

                this.c303.AllInputsToSiUnit();
                // c303 gets a fixed 101325 in DummyEqPress on every run, while EqPress gets the pe
                // value passed in.
                this.c303.GetInput("DummyEqPress").Value = 101325;
                this.c303.GetInput("Pressure").Value = pressure;
                this.c303.GetInput("Temp").Value = temperature;
                this.c303.GetInput("EqPress").Value = vapourPressure;
                this.c303.GetInput("LineDen").Value = density;

                retValue = c303.GetOutput("StdDensity").OutputUnit;
            }
            else if (metOption.GetOption("Table54API").BoolValue)
            {
                //C012

                //Choosing auto as default choice
                this.c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                // Solve For is StdDen so that c012 returns standard density from the density
                // input.
                this.c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                //Vapourpressure
                var includeVapourPressure = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                this.c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = includeVapourPressure;
                //Precision
                var precisionOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c012.GetOptionGroup("Precision").GetOption(precisionOption.Id).Value = true;

                this.c012.AllInputsToSiUnit();
                this.c012.GetInput("Pressure").Value = pressure;
                this.c012.GetInput("T").Value = temperature;
                this.c012.GetInput("Equilibrium Pressure").Value = vapourPressure;
                this.c012.GetInput("Density").Value = density;

                retValue = c012.GetOutput("Standard Density").OutputUnit;
            }
            else if (metOption.GetOption("Table54IP").BoolValue)
            {
                //c019
                var includeVapourPressure = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                // Unlike the c012 and c023 branches, no Density Range option is set for c019.
                this.c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = includeVapourPressure;
                //Precision
                var precisionOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c019.GetOptionGroup("Precision").GetOption(precisionOption.Id).Value = true;

                this.c019.AllInputsToSiUnit();
                this.c019.GetInput("Pressure").Value = pressure;
                this.c019.GetInput("T").Value = temperature;
                this.c019.GetInput("Equilibrium Pressure").Value = vapourPressure;
                this.c019.GetInput("Density").Value = density;

                retValue = c019.GetOutput("Standard Density").OutputUnit;
            }
            else if (metOption.GetOption("IP").BoolValue)
            {
                //c022
                this.c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                //Vapourpressure
                var includeVapourPressure = this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                // As with c023, the IP branch also copies ProductGroup and StdTemp and passes K0
                // to K2.
                this.c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = includeVapourPressure;
                //Precision
                var precisionOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c022.GetOptionGroup("Precision").GetOption(precisionOption.Id).Value = true;
                //Product
                var productOption = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c022.GetOptionGroup("ProductGroup").GetOption(productOption.Id).Value = true;
                //StdTemp
                var stdTempOption = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c022.GetOptionGroup("StdTemp").GetOption(stdTempOption.Id).Value = true;

                this.c022.AllInputsToSiUnit();
                this.c022.GetInput("Pressure").Value = pressure;
                this.c022.GetInput("T").Value = temperature;
                this.c022.GetInput("Equilibrium Pressure").Value = vapourPressure;
                this.c022.GetInput("Density").Value = density;
                this.c022.GetInput("K0").Value = GetInput("K0").InputUnit;
                this.c022.GetInput("K1").Value = GetInput("K1").InputUnit;
                this.c022.GetInput("K2").Value = GetInput("K2").InputUnit;

                retValue = c022.GetOutput("Standard Density").OutputUnit;
            }
            else if (metOption.GetOption("TP25").BoolValue)
            {
                //c295
                this.c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

                // The VapPress2 selection ("Include" or "Calculated") is copied by Id into c295's
                // "VapPress" group.
                var vapPressModelOption = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c295.GetOptionGroup("VapPress").GetOption(vapPressModelOption.Id).Value = true;

                var std2Option = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c295.GetOptionGroup("StdTemp").GetOption(std2Option.Id).Value = true;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    // c295 and c296 name their precision options FullPrec and FullRound, so the
                    // mapping is written out rather than copied by Id.
                    this.c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    this.c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;

                }

                this.c295.AllInputsToSiUnit();
                this.c295.GetInput("Pressure").Value = pressure;
                this.c295.GetInput("Temp").Value = temperature;
                this.c295.GetInput("VapPress").Value = vapourPressure;
                this.c295.GetInput("Density").Value = density;

                retValue = c295.GetOutput("StdDensity").OutputUnit;
            }
            else if (metOption.GetOption("TP27").BoolValue)
            {
                //c296
                this.c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                //Vapourpressure
                var vapPressModelOption = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                // The same as the TP25 branch but on c296.
                this.c296.GetOptionGroup("VapPress").GetOption(vapPressModelOption.Id).Value = true;
                //StdTemp
                var std2Option = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c296.GetOptionGroup("StdTemp").GetOption(std2Option.Id).Value = true;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    this.c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                this.c296.AllInputsToSiUnit();
                this.c296.GetInput("Pressure").Value = pressure;
                this.c296.GetInput("Temp").Value = temperature;
                this.c296.GetInput("VapPress").Value = vapourPressure;
                this.c296.GetInput("Density").Value = density;

                retValue = c296.GetOutput("StdDensity").OutputUnit;
            }

            // Whatever one branch produced, or 0 when none ran.
            return retValue;
        }

        /// <summary>
        /// Builds four budget tables, one for each output flow, from the same uncertainties and
        /// divisors with a different sensitivity vector each. The tables go into InputTables in
        /// this order: net oil mass, water mass, net oil standard volume, water standard volume.
        /// </summary>
        private void UpdateInputTable()
        {
            // dtablecls uses pd00 (net oil mass), dtablemas uses pd10 (water mass), dtablestdvol
            // uses pd01 (net oil standard volume) and dtablemasno uses pd11 (water standard
            // volume).
            var dtablecls = CommonFunctions.CreateInputTableAndColumns();
            var dtablemas = CommonFunctions.CreateInputTableAndColumns();
            var dtablestdvol = CommonFunctions.CreateInputTableAndColumns();
            var dtablemasno = CommonFunctions.CreateInputTableAndColumns();

            // One full block run supplies all four tables.
            var values = BlockCalculations();
            #region input uncertainty settings for mass flow rate (net oil)

            double uncSum2 = 0;
            // Here x is the uncertainty vector PD_Unc from row 4 of the block, not the measured
            // inputs. Column 2 of every row therefore shows an input's uncertainty.
            var x = values[4];
            var PD_Div = values[5];
            var pd00 = values[6];
            var pd10 = values[7];
            var pd11 = values[8];
            var pd01 = values[9];

            // Only the two mass tables append unit text. The standard volume tables write the same
            // numbers bare.
            var uom = " " + EnumHelper.GetDescription(PressureUUnits.Pa);
            var nr = dtablecls.NewRow();
            nr[0] = "Pm";
            nr[1] = "Coriolis meter pressure";
            nr[2] = x[0] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[0];
            // Standard uncertainty, e.g. 24627 Pa / 2 ≈ 12314 Pa.
            nr[5] = (x[0] / PD_Div[0]) + uom;
            // Column 6 holds the sensitivity and column 7 the contribution c·u, which is standard
            // uncertainty times sensitivity.
            nr[6] = pd00[0];
            nr[7] = (x[0] / PD_Div[0]) * pd00[0];
            dtablecls.Rows.Add(nr);

            // Contributions are squared and summed. The last row prints the square root, so
            // contributions of 3 and 4 give 5.
            uncSum2 += Math.Pow((x[0] / PD_Div[0]) * pd00[0], 2);

            uom = " " + EnumHelper.GetDescription(TemperatureUnits.Celcius);
            nr = dtablecls.NewRow();
            nr[0] = "Tm";
            nr[1] = "Coriolis meter temperature";
            nr[2] = x[1] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[1];
            nr[5] = (x[1] / PD_Div[1]) + uom;
            nr[6] = pd00[1];
            nr[7] = (x[1] / PD_Div[1]) * pd00[1];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[1] / PD_Div[1]) * pd00[1], 2);

            uom = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            nr = dtablecls.NewRow();
            nr[0] = "P,mix,m";
            nr[1] = "Coriolis meter mixture density";
            nr[2] = x[2] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[2];
            nr[5] = (x[2] / PD_Div[2]) + uom;
            nr[6] = pd00[2];
            nr[7] = (x[2] / PD_Div[2]) * pd00[2];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[2] / PD_Div[2]) * pd00[2], 2);

            uom = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            nr = dtablecls.NewRow();
            nr[0] = "Qm,mix,m";
            nr[1] = "Coriolis meter mass flowrate";
            nr[2] = x[3] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[3];
            nr[5] = (x[3] / PD_Div[3]) + uom;
            nr[6] = pd00[3];
            nr[7] = (x[3] / PD_Div[3]) * pd00[3];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[3] / PD_Div[3]) * pd00[3], 2);

            nr = dtablecls.NewRow();
            nr[0] = "WCmeas";
            nr[1] = "Measured water cut";
            // Water cut and the four multiplier rows carry no unit.
            nr[2] = x[4];
            nr[3] = "Normal";
            nr[4] = PD_Div[4];
            nr[5] = (x[4] / PD_Div[4]);
            nr[6] = pd00[4];
            nr[7] = (x[4] / PD_Div[4]) * pd00[4];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[4] / PD_Div[4]) * pd00[4], 2);

            uom = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
            nr = dtablecls.NewRow();
            nr[0] = "Pw,std";
            nr[1] = "Water standard density at at 15°C";
            nr[2] = x[5] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[5];
            nr[5] = (x[5] / PD_Div[5]) + uom;
            nr[6] = pd00[5];
            nr[7] = (x[5] / PD_Div[5]) * pd00[5];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[5] / PD_Div[5]) * pd00[5], 2);

            nr = dtablecls.NewRow();
            nr[0] = "Cplm,o";
            nr[1] = "Cplm,o model uncertainty";
            nr[2] = x[6];
            nr[3] = "Normal";
            nr[4] = PD_Div[6];
            nr[5] = (x[6] / PD_Div[6]);
            nr[6] = pd00[6];
            nr[7] = (x[6] / PD_Div[6]) * pd00[6];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[6] / PD_Div[6]) * pd00[6], 2);

            nr = dtablecls.NewRow();
            nr[0] = "Ctlm,o";
            nr[1] = "Ctlm,o model uncertainty";
            nr[2] = x[7];
            nr[3] = "Normal";
            nr[4] = PD_Div[7];
            nr[5] = (x[7] / PD_Div[7]);
            nr[6] = pd00[7];
            nr[7] = (x[7] / PD_Div[7]) * pd00[7];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[7] / PD_Div[7]) * pd00[7], 2);

            nr = dtablecls.NewRow();
            nr[0] = "Cplm,w";
            nr[1] = "Cplm,w model uncertainty";
            nr[2] = x[8];
            nr[3] = "Normal";
            nr[4] = PD_Div[8];
            nr[5] = (x[8] / PD_Div[8]);
            nr[6] = pd00[8];
            nr[7] = (x[8] / PD_Div[8]) * pd00[8];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[8] / PD_Div[8]) * pd00[8], 2);

            nr = dtablecls.NewRow();
            nr[0] = "Ctlm,w";
            nr[1] = "Ctlm,w model uncertainty";
            nr[2] = x[9];
            nr[3] = "Normal";
            nr[4] = PD_Div[9];
            nr[5] = (x[9] / PD_Div[9]);
            nr[6] = pd00[9];
            nr[7] = (x[9] / PD_Div[9]) * pd00[9];
            dtablecls.Rows.Add(nr);

            uncSum2 += Math.Pow((x[9] / PD_Div[9]) * pd00[9], 2);

            // An empty row separates the ten input rows from the total row.
            nr = dtablecls.NewRow();
            dtablecls.Rows.Add(nr);

            nr = dtablecls.NewRow();
            // The total sits in columns 6 and 7 only.
            nr[6] = "√Σ(ci·ui)²";
            nr[7] = Math.Sqrt(uncSum2);
            dtablecls.Rows.Add(nr);
            #endregion input uncertainty settings for mass flow rate (net oil)

            #region input uncertainty settings for mass flow rate (water)
            // The running sum is reset before each table, which otherwise repeats the same ten
            // rows with its own sensitivity vector.
            uncSum2 = 0;

            uom = " " + EnumHelper.GetDescription(PressureUUnits.Pa);
            nr = dtablemas.NewRow();
            nr[0] = "Pm";
            nr[1] = "Coriolis meter pressure";
            nr[2] = x[0] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[0];
            nr[5] = (x[0] / PD_Div[0]) + uom;
            nr[6] = pd10[0];
            nr[7] = (x[0] / PD_Div[0]) * pd10[0];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[0] / PD_Div[0]) * pd10[0], 2);

            uom = " " + EnumHelper.GetDescription(TemperatureUnits.Celcius);
            nr = dtablemas.NewRow();
            nr[0] = "Tm";
            nr[1] = "Coriolis meter temperature";
            nr[2] = x[1] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[1];
            nr[5] = (x[1] / PD_Div[1]) + uom;
            nr[6] = pd10[1];
            nr[7] = (x[1] / PD_Div[1]) * pd10[1];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[1] / PD_Div[1]) * pd10[1], 2);

            uom = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            nr = dtablemas.NewRow();
            nr[0] = "P,mix,m";
            nr[1] = "Coriolis meter mixture density";
            nr[2] = x[2] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[2];
            nr[5] = (x[2] / PD_Div[2]) + uom;
            nr[6] = pd10[2];
            nr[7] = (x[2] / PD_Div[2]) * pd10[2];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[2] / PD_Div[2]) * pd10[2], 2);

            uom = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            nr = dtablemas.NewRow();
            nr[0] = "Qm,mix,m";
            nr[1] = "Coriolis meter mass flowrate";
            nr[2] = x[3] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[3];
            nr[5] = (x[3] / PD_Div[3]) + uom;
            nr[6] = pd10[3];
            nr[7] = (x[3] / PD_Div[3]) * pd10[3];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[3] / PD_Div[3]) * pd10[3], 2);

            nr = dtablemas.NewRow();
            nr[0] = "WCmeas";
            nr[1] = "Measured water cut";
            nr[2] = x[4];
            nr[3] = "Normal";
            nr[4] = PD_Div[4];
            nr[5] = (x[4] / PD_Div[4]);
            nr[6] = pd10[4];
            nr[7] = (x[4] / PD_Div[4]) * pd10[4];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[4] / PD_Div[4]) * pd10[4], 2);

            uom = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
            nr = dtablemas.NewRow();
            nr[0] = "Pw,std";
            nr[1] = "Water standard density at at 15°C";
            nr[2] = x[5] + uom;
            nr[3] = "Normal";
            nr[4] = PD_Div[5];
            nr[5] = (x[5] / PD_Div[5]) + uom;
            nr[6] = pd10[5];
            nr[7] = (x[5] / PD_Div[5]) * pd10[5];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[5] / PD_Div[5]) * pd10[5], 2);

            nr = dtablemas.NewRow();
            nr[0] = "Cplm,o";
            nr[1] = "Cplm,o model uncertainty";
            nr[2] = x[6];
            nr[3] = "Normal";
            nr[4] = PD_Div[6];
            nr[5] = (x[6] / PD_Div[6]);
            nr[6] = pd10[6];
            nr[7] = (x[6] / PD_Div[6]) * pd10[6];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[6] / PD_Div[6]) * pd10[6], 2);

            nr = dtablemas.NewRow();
            nr[0] = "Ctlm,o";
            nr[1] = "Ctlm,o model uncertainty";
            nr[2] = x[7];
            nr[3] = "Normal";
            nr[4] = PD_Div[7];
            nr[5] = (x[7] / PD_Div[7]);
            nr[6] = pd10[7];
            nr[7] = (x[7] / PD_Div[7]) * pd10[7];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[7] / PD_Div[7]) * pd10[7], 2);

            nr = dtablemas.NewRow();
            nr[0] = "Cplm,w";
            nr[1] = "Cplm,w model uncertainty";
            nr[2] = x[8];
            nr[3] = "Normal";
            nr[4] = PD_Div[8];
            nr[5] = (x[8] / PD_Div[8]);
            nr[6] = pd10[8];
            nr[7] = (x[8] / PD_Div[8]) * pd10[8];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[8] / PD_Div[8]) * pd10[8], 2);

            nr = dtablemas.NewRow();
            nr[0] = "Ctlm,w";
            nr[1] = "Ctlm,w model uncertainty";
            nr[2] = x[9];
            nr[3] = "Normal";
            nr[4] = PD_Div[9];
            nr[5] = (x[9] / PD_Div[9]);
            nr[6] = pd10[9];
            nr[7] = (x[9] / PD_Div[9]) * pd10[9];
            dtablemas.Rows.Add(nr);

            uncSum2 += Math.Pow((x[9] / PD_Div[9]) * pd10[9], 2);

            nr = dtablemas.NewRow();
            dtablemas.Rows.Add(nr);

            nr = dtablemas.NewRow();
            nr[6] = "√Σ(ci·ui)²";
            nr[7] = Math.Sqrt(uncSum2);
            dtablemas.Rows.Add(nr);
            #endregion input uncertainty settings for mass flow rate (water)

            #region input uncertainty settings for standard volume flow rate (net oil)
            // The net oil standard volume table uses pd01 and writes values without unit text.
            uncSum2 = 0;

            nr = dtablestdvol.NewRow();
            nr[0] = "Pm";
            nr[1] = "Coriolis meter pressure";
            nr[2] = x[0];
            nr[3] = "Normal";
            nr[4] = PD_Div[0];
            nr[5] = (x[0] / PD_Div[0]);
            nr[6] = pd01[0];
            nr[7] = (x[0] / PD_Div[0]) * pd01[0];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[0] / PD_Div[0]) * pd01[0], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Tm";
            nr[1] = "Coriolis meter temperature";
            nr[2] = x[1];
            nr[3] = "Normal";
            nr[4] = PD_Div[1];
            nr[5] = (x[1] / PD_Div[1]);
            nr[6] = pd01[1];
            nr[7] = (x[1] / PD_Div[1]) * pd01[1];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[1] / PD_Div[1]) * pd01[1], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "P,mix,m";
            nr[1] = "Coriolis meter mixture density";
            nr[2] = x[2];
            nr[3] = "Normal";
            nr[4] = PD_Div[2];
            nr[5] = (x[2] / PD_Div[2]);
            nr[6] = pd01[2];
            nr[7] = (x[2] / PD_Div[2]) * pd01[2];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[2] / PD_Div[2]) * pd01[2], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Qm,mix,m";
            nr[1] = "Coriolis meter mass flowrate";
            nr[2] = x[3];
            nr[3] = "Normal";
            nr[4] = PD_Div[3];
            nr[5] = (x[3] / PD_Div[3]);
            nr[6] = pd01[3];
            nr[7] = (x[3] / PD_Div[3]) * pd01[3];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[3] / PD_Div[3]) * pd01[3], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "WCmeas";
            nr[1] = "Measured water cut";
            nr[2] = x[4];
            nr[3] = "Normal";
            nr[4] = PD_Div[4];
            nr[5] = (x[4] / PD_Div[4]);
            nr[6] = pd01[4];
            nr[7] = (x[4] / PD_Div[4]) * pd01[4];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[4] / PD_Div[4]) * pd01[4], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Pw,std";
            nr[1] = "Water standard density at at 15°C";
            nr[2] = x[5];
            nr[3] = "Normal";
            nr[4] = PD_Div[5];
            nr[5] = (x[5] / PD_Div[5]);
            nr[6] = pd01[5];
            nr[7] = (x[5] / PD_Div[5]) * pd01[5];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[5] / PD_Div[5]) * pd01[5], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Cplm,o";
            nr[1] = "Cplm,o model uncertainty";
            nr[2] = x[6];
            nr[3] = "Normal";
            nr[4] = PD_Div[6];
            nr[5] = (x[6] / PD_Div[6]);
            nr[6] = pd01[6];
            nr[7] = (x[6] / PD_Div[6]) * pd01[6];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[6] / PD_Div[6]) * pd01[6], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Ctlm,o";
            nr[1] = "Ctlm,o model uncertainty";
            nr[2] = x[7];
            nr[3] = "Normal";
            nr[4] = PD_Div[7];
            nr[5] = (x[7] / PD_Div[7]);
            nr[6] = pd01[7];
            nr[7] = (x[7] / PD_Div[7]) * pd01[7];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[7] / PD_Div[7]) * pd01[7], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Cplm,w";
            nr[1] = "Cplm,w model uncertainty";
            nr[2] = x[8];
            nr[3] = "Normal";
            nr[4] = PD_Div[8];
            nr[5] = (x[8] / PD_Div[8]);
            nr[6] = pd01[8];
            nr[7] = (x[8] / PD_Div[8]) * pd01[8];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[8] / PD_Div[8]) * pd01[8], 2);

            nr = dtablestdvol.NewRow();
            nr[0] = "Ctlm,w";
            nr[1] = "Ctlm,w model uncertainty";
            nr[2] = x[9];
            nr[3] = "Normal";
            nr[4] = PD_Div[9];
            nr[5] = (x[9] / PD_Div[9]);
            nr[6] = pd01[9];
            nr[7] = (x[9] / PD_Div[9]) * pd01[9];
            dtablestdvol.Rows.Add(nr);

            uncSum2 += Math.Pow((x[9] / PD_Div[9]) * pd01[9], 2);

            nr = dtablestdvol.NewRow();
            dtablestdvol.Rows.Add(nr);

            nr = dtablestdvol.NewRow();
            nr[6] = "√Σ(ci·ui)²";
            nr[7] = Math.Sqrt(uncSum2);
            dtablestdvol.Rows.Add(nr);
            #endregion input uncertainty settings for standard volume flow rate (net oil)

            #region input uncertainty settings for standard volume flow rate (water)
            // dtablemasno receives pd11, the water standard volume sensitivities.
            uncSum2 = 0;

            nr = dtablemasno.NewRow();
            nr[0] = "Pm";
            nr[1] = "Coriolis meter pressure";
            nr[2] = x[0];
            nr[3] = "Normal";
            nr[4] = PD_Div[0];
            nr[5] = (x[0] / PD_Div[0]);
            nr[6] = pd11[0];
            nr[7] = (x[0] / PD_Div[0]) * pd11[0];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[0] / PD_Div[0]) * pd11[0], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Tm";
            nr[1] = "Coriolis meter temperature";
            nr[2] = x[1];
            nr[3] = "Normal";
            nr[4] = PD_Div[1];
            nr[5] = (x[1] / PD_Div[1]);
            nr[6] = pd11[1];
            nr[7] = (x[1] / PD_Div[1]) * pd11[1];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[1] / PD_Div[1]) * pd11[1], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "P,mix,m";
            nr[1] = "Coriolis meter mixture density";
            nr[2] = x[2];
            nr[3] = "Normal";
            nr[4] = PD_Div[2];
            nr[5] = (x[2] / PD_Div[2]);
            nr[6] = pd11[2];
            nr[7] = (x[2] / PD_Div[2]) * pd11[2];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[2] / PD_Div[2]) * pd11[2], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Qm,mix,m";
            nr[1] = "Coriolis meter mass flowrate";
            nr[2] = x[3];
            nr[3] = "Normal";
            nr[4] = PD_Div[3];
            nr[5] = (x[3] / PD_Div[3]);
            nr[6] = pd11[3];
            nr[7] = (x[3] / PD_Div[3]) * pd11[3];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[3] / PD_Div[3]) * pd11[3], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "WCmeas";
            nr[1] = "Measured water cut";
            nr[2] = x[4];
            nr[3] = "Normal";
            nr[4] = PD_Div[4];
            nr[5] = (x[4] / PD_Div[4]);
            nr[6] = pd11[4];
            nr[7] = (x[4] / PD_Div[4]) * pd11[4];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[4] / PD_Div[4]) * pd11[4], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Pw,std";
            nr[1] = "Water standard density at at 15°C";
            nr[2] = x[5];
            nr[3] = "Normal";
            nr[4] = PD_Div[5];
            nr[5] = (x[5] / PD_Div[5]);
            nr[6] = pd11[5];
            nr[7] = (x[5] / PD_Div[5]) * pd11[5];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[5] / PD_Div[5]) * pd11[5], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Cplm,o";
            nr[1] = "Cplm,o model uncertainty";
            nr[2] = x[6];
            nr[3] = "Normal";
            nr[4] = PD_Div[6];
            nr[5] = (x[6] / PD_Div[6]);
            nr[6] = pd11[6];
            nr[7] = (x[6] / PD_Div[6]) * pd11[6];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[6] / PD_Div[6]) * pd11[6], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Ctlm,o";
            nr[1] = "Ctlm,o model uncertainty";
            nr[2] = x[7];
            nr[3] = "Normal";
            nr[4] = PD_Div[7];
            nr[5] = (x[7] / PD_Div[7]);
            nr[6] = pd11[7];
            nr[7] = (x[7] / PD_Div[7]) * pd11[7];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[7] / PD_Div[7]) * pd11[7], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Cplm,w";
            nr[1] = "Cplm,w model uncertainty";
            nr[2] = x[8];
            nr[3] = "Normal";
            nr[4] = PD_Div[8];
            nr[5] = (x[8] / PD_Div[8]);
            nr[6] = pd11[8];
            nr[7] = (x[8] / PD_Div[8]) * pd11[8];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[8] / PD_Div[8]) * pd11[8], 2);

            nr = dtablemasno.NewRow();
            nr[0] = "Ctlm,w";
            nr[1] = "Ctlm,w model uncertainty";
            nr[2] = x[9];
            nr[3] = "Normal";
            nr[4] = PD_Div[9];
            nr[5] = (x[9] / PD_Div[9]);
            nr[6] = pd11[9];
            nr[7] = (x[9] / PD_Div[9]) * pd11[9];
            dtablemasno.Rows.Add(nr);

            uncSum2 += Math.Pow((x[9] / PD_Div[9]) * pd11[9], 2);

            nr = dtablemasno.NewRow();
            dtablemasno.Rows.Add(nr);

            // This total row closes the fourth table; all four are then published together through
            // InputTables.
            nr = dtablemasno.NewRow();
            nr[6] = "√Σ(ci·ui)²";
            nr[7] = Math.Sqrt(uncSum2);
            dtablemasno.Rows.Add(nr);

            #endregion input uncertainty settings for standard volume flow rate (water)

            //Table Definition
            InputTables = new List<UncertaintyTable>()
            {
                new UncertaintyTable{Name = "Mass Flow Rate (Net Oil)", Table = dtablecls},
                new UncertaintyTable{Name = "Mass Flow Rate (Water)", Table = dtablemas},
                new UncertaintyTable{Name = "Standard volume flow rate (Net Oil)", Table = dtablestdvol},
                new UncertaintyTable{Name = "Standard volume flow rate (Water)", Table = dtablemasno}
            };
        }

        /// <summary>
        /// Builds one summary row for each output flow from the registered outputs. Each GetOutput
        /// read reruns BlockCalculations.
        /// </summary>
        private void UpdateOutputTable()
        {
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            // The mass rows are shown in whatever unit the qm input currently uses, so a change to
            // that input's unit changes the display.
            var massInput = GetInput("qm");
            var uom = EnumHelper.GetDescription(massInput.Units);

            #region output uncertainty settings
            var dr = outputTable.NewRow();

            dr[0] = "qmo";
            dr[1] = "Mass flow rate (Net Oil)";
            // Indexing OutputUnit with the qm unit converts the mass result into that unit before
            // it is formatted.
            dr[2] = string.Format("{0} {1}",
                                  GetOutput("MassNetOilFlowRate").OutputUnit[massInput.Units],
                                  uom);
            dr[3] = string.Format("{0} {1}",
                                  GetOutput("MassNetOilStdAbsUnc").OutputUnit[massInput.Units],
                                  uom);
            dr[4] = "Normal";
            // The cast takes the coverage factor's value for display; the same factor was passed
            // to Fun_Comb_Unc.
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}",
                                  GetOutput("MassNetOilExpAbsUnc").OutputUnit[massInput.Units],
                                  uom);
            // Relative uncertainties are read in percent and shown with a "%" suffix.
            dr[7] = GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

            outputTable.Rows.Add(dr);

            dr = outputTable.NewRow();

            dr[0] = "qmw";
            dr[1] = "Mass flow rate (Water)";
            dr[2] = string.Format("{0} {1}",
                                  GetOutput("MassWaterFlowRate").OutputUnit[massInput.Units],
                                  uom);
            dr[3] = string.Format("{0} {1}",
                                  GetOutput("MassWaterStdAbsUnc").OutputUnit[massInput.Units],
                                  uom);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}",
                                  GetOutput("MassWaterExpAbsUnc").OutputUnit[massInput.Units],
                                  uom);
            dr[7] = GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

            outputTable.Rows.Add(dr);

            // Volume rows print OutputUnit directly, in its SI unit, labelled Sm³/s.
            uom = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            dr = outputTable.NewRow();

            dr[0] = "qso";
            dr[1] = "Standard volume flow rate (Net Oil)";
            dr[2] = string.Format("{0} {1}",
                                  (double)GetOutput("StdNetOilFlowRate").OutputUnit,
                                  uom);
            dr[3] = string.Format("{0} {1}",
                                  (double)GetOutput("StdNetOilStdAbsUnc").OutputUnit,
                                  uom);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}",
                                  (double)GetOutput("StdNetOilExpAbsUnc").OutputUnit,
                                  uom);
            // The volume rows still read their relative uncertainty in percent, like the mass
            // rows.
            dr[7] = GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

            outputTable.Rows.Add(dr);

            dr = outputTable.NewRow();

            dr[0] = "qsw";
            dr[1] = "Standard volume flow rate (Water)";
            dr[2] = string.Format("{0} {1}",
                                  (double)GetOutput("StdWaterFlowRate").OutputUnit,
                                  uom);
            dr[3] = string.Format("{0} {1}",
                                  (double)GetOutput("StdWaterStdAbsUnc").OutputUnit,
                                  uom);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}",
                                  (double)GetOutput("StdWaterExpAbsUnc").OutputUnit,
                                  uom);
            dr[7] = GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

            outputTable.Rows.Add(dr);
            #endregion Output uncertainty settings

            // The table is replaced as a whole rather than updated row by row.
            OutputTable = outputTable;
        }

        #region ExternalFunctions

        /// <summary>
        /// Takes kelvins, converts them to °F and returns a percentage. At 298.15 K (77 °F) the
        /// result is 0.05. At 150 °F it is 0.05 + 0.002·50 = 0.15. Above 250 °F it is 0.35, which
        /// is also the value the middle band reaches at 250.
        /// </summary>
        public static double Fun_UCtl_API(double T)
        {
            T = 1.8 * (T - 273.15) + 32;
            if (T <= 100)
            {
                return 0.05;
            }
            else if ((T > 100 && T <= 250))
            {
                return ((0.002 * (T - 100) + 0.05));
            }

            return 0.35;
        }

        /// <summary>
        /// Takes pascals, converts to bar and subtracts 1.01325, then returns a percentage.
        /// 2,000,000 Pa gives 18.99 → 0.05. 7,000,000 Pa gives 68.99 → 0.05 + 0.00232·34.52 ≈
        /// 0.130. The middle band reaches 0.21 at 103.42, matching the value above it.
        /// </summary>
        public static double Fun_UCpl_API(double P)
        {
            P = P * Math.Pow(10, -5) - 1.01325;
            if (P <= 34.47)
            {
                return 0.05;
            }
            else if ((P > 34.47 && P <= 103.42))
            {
                double ucpl = 0.05 + (0.0023205221174764316) * (P - 34.47);
                return ucpl;
            }
            return 0.21;
        }

        /// <summary>
        /// The first test wins: StdTemp 0, or Calc 2 or 3, gives 288.15 K. StdTemp 1 with Calc 0 or
        /// 6 gives 293.15 K. Anything else gives the final value, so Calc_Tb(1, 6) = 293.15 and
        /// Calc_Tb(1, 1) = 288.7056.
        /// </summary>
        public static double Calc_Tb(int StdTemp, int Calc)
        {
            if (StdTemp == 0 || Calc == 2 || Calc == 3)
            {
                return 288.15;
            }

            if (StdTemp == 1)
            {
                if (Calc == 0 || Calc == 6)
                {
                    return 293.15;
                }
            }

            //60°F in Kelvin
            return 288.7055555555555;
        }

        /// <summary>
        /// Takes kelvins and evaluates a fifth-degree polynomial in Celsius. At 288.15 K it gives
        /// about 999.098, and at 298.15 K about 997.043.
        /// </summary>
        public static double PELREVO_C036(double T)
        {
            // T Celsius
            T = T - 273.15;
            return 9.998395639 * (Math.Pow(10, 2)) + 6.798299989 * (Math.Pow(10, -2)) * T - 9.106025564 * (Math.Pow(10, -3)) * (Math.Pow(T, 2)) + 1.005272999 * (Math.Pow(10, -4)) * (Math.Pow(T, 3)) - 1.126713526 * (Math.Pow(10, -6)) * (Math.Pow(T, 4)) + 6.591795606 * (Math.Pow(10, -9)) * (Math.Pow(T, 5));
        }

        /// <summary>
        /// t enters only as its difference from 3.9818, so at t = 3.9818 the air-free result is
        /// exactly dens20.
        /// </summary>
        public static double PELREVO_C299(double t, int waterChoice)
        {
            var dens20 = 999.97358;
            var t2 = 3.9818;
            var delT = t - t2;
            var b = 7.0134 * Math.Pow(10, -8);
            var c = 7.926504 * Math.Pow(10, -6);
            var d = -7.575677 * Math.Pow(10, -8);
            var e = 7.314894 * Math.Pow(10, -10);
            var f = -3.596458 * Math.Pow(10, -12);

            double retVal;
            // waterChoice 0 returns the polynomial alone. Any other value also subtracts (4.612 −
            // 0.106·(t − 273.15))·10⁻³.
            if (waterChoice == 0)
            {
                retVal = dens20 * (1 - (b * delT + c * Math.Pow(delT, 2) + d * Math.Pow(delT, 3) +
                                     e * Math.Pow(delT, 4) + f * Math.Pow(delT, 5)));
            }
            else
            {
                retVal = dens20 * (1 - (b * delT + c * Math.Pow(delT, 2) + d * Math.Pow(delT, 3) +
                                      e * Math.Pow(delT, 4) + f * Math.Pow(delT, 5))) - ((4.612 - (0.106 * (t - 273.15))) * Math.Pow(10, -3));
            }

            return retVal;
        }

        /// <summary>
        /// Returns {pw, Ctlm, Aq, Cplm}. MainFunction reads only element 0. With 2,000,000 Pa,
        /// 298.15 K, pw_std 999.102, both multipliers 1 and WD 0: Aq ≈ 4.521e-5, Cplm ≈ 1/(1 −
        /// 0.000858) ≈ 1.000859, Ctlm ≈ 997.043/999.098 ≈ 0.997943, and pw ≈ 997.90.
        /// </summary>
        public static double[] Comp_wat(double P, double T, double pw_std, double Ctlmw, double Cplmw, int WD, int waterChoice)
        {
            // The subtraction makes P relative to 1.01325 bar, so 2,000,000 Pa gives 18.98675.
            P = P * Math.Pow(10, -5) - 1.01325; //converting to bar
            T = T - 273.15; //converting to celcius

            //Density----->Aq here
            var Aq = 1 / (19690 + 141.8 * T - 1.934 * Math.Pow(T, 2) + 0.005866 * Math.Pow(T, 3));


            //Cplm,w
            var Cplm = Cplmw * (1 / (1 - (Aq * P)));

            //Ctlm,w
            double Ctlm = 0;
            // WD 0 scales by the ratio of PELREVO_C036 at T to its value at 288.15 K. T is turned
            // back into kelvins because that function expects them.
            if (WD == 0)
            {
                Ctlm = Ctlmw * (PELREVO_C036(T + 273.15) / PELREVO_C036(288.15));
            }
            else
            {
                // PELREVO_C299 is passed the Celsius temperature and the constant 15, so the ratio
                // compares line temperature against 15.
                Ctlm = Ctlmw * (PELREVO_C299(T, waterChoice) / PELREVO_C299(15, waterChoice));
            }


            //Water density
            var pw = pw_std * Ctlm * Cplm;

            // Ctlm, Aq and Cplm are returned alongside pw, and no code here reads them.
            var retValue = new double[] { pw, Ctlm, Aq, Cplm };

            return retValue;
        }

        #endregion ExternalFunctions
    }
}
