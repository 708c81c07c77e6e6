/*
 * Computes net oil and water mass flow rates and standard volume flow rates from a measured
 * mixture volume flow rate and mixture density, and the expanded uncertainty of each. Inp_q,
 * M_unc_q and Add_in read the inputs and option selections into index-aligned arrays.
 * Fun_q_MainFunction uses those arrays to find oil density at meter and densitometer conditions
 * through the sub-calculator picked by the "Calc" option, and water density through Comp_wat, then
 * splits the mixture into oil and water. CalculateSensitivityFun_Sens_q perturbs each input to get
 * sensitivity coefficients, and BlockCalculations combines them into the uncertainties shown as
 * outputs. UpdateInputTable and UpdateOutputTable build the budget and summary tables from the
 * same chain, which is recomputed on every read.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Library;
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
    /// Each public value this class exposes (outputs, intermediates, tables) is a lambda or
    /// callback that recomputes the whole chain from the current inputs and options. Nothing is
    /// cached between reads, so results always reflect the latest selections. The cost is that
    /// every read repeats all the sub-calculator runs.
    /// </summary>
    public class BL406 : UncertaintyCalculation
    {
        // *******************************
        // Common Title & Revision
        // Change values below as required
        // *******************************

        public const string CalcTitle = "Net Oil Flow Rates";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this string with the en-GB culture, so it must stay in
        /// day/month/year order; a month-first layout would be misread or rejected when the day is
        /// above 12.
        /// </summary>
        public const string CalcLastModified = "17/10/2016";
        /// <summary>
        /// Coverage factor input, captured from AddInput in InitInputs so that BlockCalculations
        /// and UpdateOutputTable can read it without a name lookup. It stays null until InitInputs
        /// has run, so neither of those methods may be invoked earlier.
        /// </summary>
        Input kfactor;

        // *******************************
        // Main Calculation Object
        // Update uncertainty reference below
        // *******************************
        public BL406()
        {
            // Unique calculation reference - e.g. ES-001
            UncertaintyRef = "BL-406";

            // *******************************
            // Title & Revision should match the
            // calculation as published by the
            // client. This compromises clarity
            // of the software and matching the
            // original source, but acknowledges
            // that the source will usually be 
            // changed as it is taken through to
            // production.
            // *******************************
            Title = CalcTitle; // Publically published title for calculation
            Revision = CalcRevision; // Publically published revision for calculation
            // Parsing with an explicit en-GB culture makes the result independent of the machine's
            // regional settings; without it a month-first culture would swap day and month or
            // throw.
            LastModified = DateTime.Parse(CalcLastModified, CultureInfo.CreateSpecificCulture("en-GB")); // Last modified date - use format dd/mm/yyyy


            //add to the action lists (to update tables)
            UpdateInputTablesMethod = UpdateInputTable;
            // The two table builders are handed to the base class as delegates rather than called
            // here, so the tables are only built when the base class asks for them, after inputs,
            // options and outputs have been set up.
            UpdateOutputTableMetod = UpdateOutputTable;

        }

        /// <summary>
        /// Sub-calculation objects kept for the lifetime of this calculation. GetSubCalcOutputs
        /// drives c251, c023, c303, c012, c019, c022, c295 and c296, setting their options and
        /// inputs in place on every call. Their state therefore carries over from one call to the
        /// next and is shared by every evaluation this object makes.
        /// </summary>
        C036 c036 = new C036();
        C299 c299 = new C299();
        C251 c251 = new C251();
        C023 c023 = new C023();
        C303 c303 = new C303();
        C012 c012 = new C012();
        C019 c019 = new C019();
        C022 c022 = new C022();
        C295 c295 = new C295();
        C296 c296 = new C296();
        C220 c220 = new C220();
        C222 c222 = new C222();

        



        /// <summary>
        /// Registers every option group the calculation reads. Option ids are later looked up by
        /// string in Add_in, M_unc_q, InitActivations and GetSubCalcOutputs, and several are copied
        /// by Id into sub-calculators. Renaming an id here therefore has to be mirrored in all of
        /// those places.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // *******************************
            // Options (mutually exclusive, e.g. radio buttons)
            //
            // Use this call to AddOption for each
            // group of options - add others below
            // 
            // Renders as radio buttons
            // Only one option can be set at any one time, 
            // setting one clears the others in the group
            // Up to two default options can be set, second
            // active if first not available
            //
            // Three parameters required - 
            //   GroupName
            //   Add None option (to end of list) so user can make no selection
            //      Normally "true" if the main option group for the calculation, false otherwise.
            //   Default option
            //      First default selection, if available. "true" for only one option in each group.
            //   Second default option
            //      Second default selection, if available. "true" for only one option in each group (may be none).
            //      Optional - omit if only one default
            //      Can be just "first default" (in case no parameter parsing implemented)
            //
            // *******************************
        
            OptionGroup Calc = AddOptionGroup(OptionGroupType.Radio, "Calc", "Calculation", true);
      
            // API2004 is the first default. Each of the eight Calc ids selects one branch in
            // GetSubCalcOutputs and one stdtemp code in Add_in (API2004 gives 0 up to TP27 gives
            // 7), so the order and the ids must stay in step with those methods.
            Calc.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            Calc.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            Calc.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            Calc.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            Calc.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            Calc.AddOption("IP", false, true, "IP Paper 2");
            Calc.AddOption("TP25", false, true, "GPA TP-25");
            Calc.AddOption("TP27", false, true, "GPA TP-27");

            // The order of these ids gives the apiOption code in Add_in (Crude 0 up to User 6).
            // The selected id is also copied by name into the "ComGroup" group of c251, so each id
            // here must exist there as well.
            OptionGroup ComGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            ComGroup.AddOption("Crude", true, true, "Crude Oil");
            ComGroup.AddOption("Fuel", false, true, "Fuel Oils");
            ComGroup.AddOption("Jet", false, true, "Jet Fuels");
            ComGroup.AddOption("Trans", false, true, "Transition Zone");
            ComGroup.AddOption("Gas", false, true, "Gasolines");
            ComGroup.AddOption("Lube", false, true, "Lubricating Oil");
            ComGroup.AddOption("User", false, true, "User entered");

            // The selected id is copied by name into the "ProductGroup" group of c023 and c022, so
            // these ids have to match those sub-calculators. "Other" reveals the K0 to K2 inputs.
            OptionGroup ProductGroup = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            ProductGroup.AddOption("CrudeOil", true, true, "Crude Oil");
            ProductGroup.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            ProductGroup.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            ProductGroup.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            ProductGroup.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            ProductGroup.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            ProductGroup.AddOption("Other", false, true);

            // Used by API1980 and IP. Add_in codes "60" as 1 and anything else as 0. The chosen id
            // is copied into the "StdTemp" group of c023 or c022.
            OptionGroup StdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            StdTemp.AddOption("15", true, true, "15°C");
            StdTemp.AddOption("60", false, true, "60°F");

            // Used by API2004 and TP27. Add_in codes "15" as 0, "20" as 1 and anything else as 2.
            // The selected id is copied into the "StdTemp" group of c251 or c296.
            OptionGroup StdTemp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            StdTemp2.AddOption("15", true, true, "15°C");
            StdTemp2.AddOption("20", false, true, "20°C");
            StdTemp2.AddOption("60", false, true, "60°F");

            // A Boolean group with a single option whose BoolValue becomes the "Include" flag of
            // the vapour pressure group in c023, c303, c012, c019 and c022.
            OptionGroup VapPress = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
            VapPress.AddOption("VapPress", false, true, "Include");

            // Only TP25 and TP27 read this group. The selected id, "Include" or "Calculated", is
            // copied by name into the "VapPress" group of c295 or c296.
            OptionGroup VapPress2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            VapPress2.AddOption("Include", true, true, "User entered");
            VapPress2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // The selected id is copied straight into the Precision groups of c023, c012, c019 and
            // c022. For c303, c295 and c296 only "Full" is tested, and it is translated to their
            // own option names.
            OptionGroup Precision = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            Precision.AddOption("Full", true, true);
            Precision.AddOption("Rounding", false, true);

            // M_unc_q checks "Manual" to decide whether the oil correction uncertainties come from
            // the user inputs or from the API functions evaluated at meter conditions.
            OptionGroup DRUnc = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
            DRUnc.AddOption("API", true, true, "API MPMS Ch11.1");
            DRUnc.AddOption("Manual", false, true);

            // Add_in turns this into waterDen, 0 for Wagenbreth & Blanke and 1 for Patterson &
            // Morris, which Comp_wat receives for both water density evaluations.
            OptionGroup WD = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            WD.AddOption("WB", true, true, "Wagenbreth & Blanke");
            WD.AddOption("PM", false, true, "Patterson & Morris");

            // Add_in turns this into waterAiruse, 1 for air saturated and 0 otherwise. The group
            // is only shown when Patterson & Morris is chosen, but the value is passed on either
            // way.
            OptionGroup WC = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
            WC.AddOption("AirFree", true, true, "Air Free Water");
            WC.AddOption("AirSat", false, true, "Air Saturated Water");


        }

        /// <summary>
        /// Registers the user inputs. The "Inputs" group holds standard densities, their
        /// uncertainties and sub-calculator parameters; the "Prerequisites" group holds meter and
        /// densitometer conditions, mixture measurements and their expanded uncertainties. Inputs
        /// are read back by name with GetInput, so names here must match those calls exactly.
        /// </summary>
        protected override void InitInputs()
        {
            // *******************************
            // Inputs (normally green)
            //
            // Use AddInput for each input
            // required by the calculation
            //
            // Requires a group name, input name, description, default value,
            // display units
            //
            // *******************************

            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);

            // Equilibrium pressure is passed to every sub-calculator as its equilibrium or vapour
            // pressure input. It is shown for API2004 and whenever a vapour pressure option is
            // switched on.
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Slot 4 of Inp_q. It is the only density that changes through the sensitivity loop,
            // and it also divides massFlowOil to give the standard oil volume.
            AddInput("Inputs", "Po_std", "Oil standard density", 822.4, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "U_Po_std", "Uncertainty in oil standard density", 0.7, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Slot 5 of Inp_q. Comp_wat uses it for both water densities, and it divides
            // massFlowWater to give the standard water volume.
            AddInput("Inputs", "Pw_std", "Water standard density", 1001, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "U_Pw_std", "Uncertainty in water standard density", 1, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Only the API2004 branch of GetSubCalcOutputs reads this, passing it to c251. It is
            // shown only when the commodity group is "User".
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            // K0, K1 and K2 are passed only in the API1980 branch, to c023.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0.0, false,new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Read only when DRUnc is "Manual". These become slots 6 and 7 of M_unc_q, paired with
            // the oil correction factors in slots 6 and 7 of Inp_q.
            AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);

            // Densitometer pressure and temperature reach the model through Add_in, not Inp_q.
            // They are therefore never perturbed in the sensitivity loop and add no row to the
            // uncertainty budgets.
            AddInput("Prerequisites", "Pd", "Densitometer pressure", 10.0, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Td", "Densitometer temperature", 26.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Meter pressure and temperature go into slots 0 and 1 of Inp_q. They are perturbed in
            // the sensitivity loop, and they are also the fallback pressure and temperature for
            // sub-calculator calls that pass no value.
            AddInput("Prerequisites", "Pm", "Meter pressure", 9.0, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "Tm", "Meter temperature", 25.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // The densitometer reading of the oil and water mixture. Fun_q_MainFunction splits it
            // into water and oil volume fractions at densitometer conditions.
            AddInput("Prerequisites", "pd", "Measured mixture density", 856.3, true, new UTDensity(), DensityUnits.Kgperm3);
            // Gross mixture flow rate at the meter, slot 3 of Inp_q. Every flow output is this
            // value times a density and a fraction, so each output is linear in it.
            AddInput("Prerequisites", "qv", "Mixture volume flow rate", 276.2, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Prerequisites", "U_PdensMeter", "Combined expanded uncertainty in densitometer pressure (absolute)", 0.0552884520, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Td", "Combined expanded uncertainty in densitometer temperature (absolute)", 0.363513943, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            // U_Pm, U_Tm, U_pd and U_qv become slots 0 to 3 of M_unc_q, matching Pm, Tm, pd and qv
            // in Inp_q.
            AddInput("Prerequisites", "U_Pm", "Combined expanded uncertainty in meter pressure (absolute)", 0.0552884520, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Combined expanded uncertainty in meter temperature (absolute)", 0.363513943, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "U_pd", "Combined expanded uncertainty in measured density (absolute)", 0.401921613, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_qv", "Uncertainty in mixture volume flow rate", 3.3676761105, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

        }

        /// <summary>
        /// These constants are registered for display only. The model takes its water correction
        /// factors from Inp_q (fixed at 1) and their uncertainties from literals in M_unc_q, not
        /// from these entries.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("U_Cplmw", () => 0.05, true, new UTFactor(), FactorUnits.PerCent);
            AddConstant("U_Ctlmw", () => 0.05, true, new UTFactor(), FactorUnits.PerCent);
            AddConstant("Ctlmw", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Cplmw", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Ctlmo", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Cplmo", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Each intermediate reruns IntermediateOutputs, and so Fun_q_MainFunction with its
        /// sub-calculator calls, every time it is read.
        /// </summary>
        protected override void InitIntermediates()
        {
            // *******************************
            // Intermediates - used to temporarily store and name values that are not outputs. 
            // Can be input to the summary table and results like outputs.
            // Can be input to the divergence table in place of outputs

            // No Units, always gives SI unit

            //Oil and water density
            AddIntermediate("Oil and Water densities", "Oil density at meter conditions", () => IntermediateOutputs()[4], true, new UTDensity(), DensityUnits.Kgperm3);
            // Slots 4 to 7 of Fun_q_MainFunction's result are the oil and water densities at the
            // meter and at the densitometer, in that order. The indices here must follow any
            // reordering of that return array.
            AddIntermediate("Oil and Water densities", "Oil density at densitometer conditions", () => IntermediateOutputs()[5], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Oil and Water densities", "Water density at meter conditions", () => IntermediateOutputs()[6], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Oil and Water densities", "Water density at densitometer conditions", () => IntermediateOutputs()[7], true, new UTDensity(), DensityUnits.Kgperm3);
            
            //Volume fractions
            AddIntermediate("Volume fractions", "Oil volume fraction at meter", () => IntermediateOutputs()[9], true, new UTFactor(), FactorUnits.Decimal);
            // Slots 9 to 12 are the oil and water volume fractions at the meter and densitometer.
            // Fractions are dimensionless, so the Decimal factor unit is used.
            AddIntermediate("Volume fractions", "Oil volume fraction at densitometer", () => IntermediateOutputs()[10], true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Volume fractions", "Water volume fraction at meter", () => IntermediateOutputs()[11], true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Volume fractions", "Water volume fraction at densitometer", () => IntermediateOutputs()[12], true, new UTFactor(), FactorUnits.Decimal);

        }

        /// <summary>
        /// Each output group reads one row of BlockCalculations. Element 3 of the row is the flow
        /// value, 2 the standard absolute uncertainty, 0 the expanded absolute uncertainty and 1
        /// the expanded relative uncertainty. Every lambda recomputes the whole block, including
        /// all sensitivity runs, on each read.
        /// </summary>
        protected override void InitOutputs()
        {
            // *******************************
            // Outputs (normally blue)
            //
            // Use AddOutput for each output that is
            // displayed on the spreadsheet
            //
            // Requires a group name, output name, description, value to read,
            // display unit
            //
            // *******************************

            // One entry for each output
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassNetOilFlowRate", "Mass", () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2],true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass", () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassNetOilExpRelUnc","Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 1 of BlockCalculations is water mass flow, from result index 1 of
            // Fun_q_MainFunction.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassWaterFlowRate", "Mass", () => BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass", () => BlockCalculations()[1][0],true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassWaterExpRelUnc", "Mass", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // The groups are added in the order water volume then oil volume, but they read rows 3
            // and 2. Rows are matched by index, not by position in this list.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdWaterFlowRate", "Standard volume", () => BlockCalculations()[3][3],true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdWaterStdAbsUnc","Standard absolute uncertainty", () => BlockCalculations()[3][2],true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume", () => BlockCalculations()[3][0],true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume", () => BlockCalculations()[3][1],true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 2 is the standard oil volume flow: massFlowOil divided by the oil standard
            // density.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume", () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true,new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume", () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links options to the groups and inputs they reveal, so the user only sees what the
        /// current Calc choice and sub-options need. Ids are fetched by string and must match those
        /// registered in InitOptionGroups.
        /// </summary>
        protected override void InitActivations()
        {

            // *******************************
            // Activations (private to calculation)
            //
            // Simplify the user interface by 
            // hiding inputs that are not
            // required by the current option selection
            //
            // After an OptionGroup change, 
            // all activations are switched on
            // SetActivation is called to maintain
            //  visible status of confirmed inputs/otions
            //
            // *******************************

            Option Calc_API_2004 = GetOptionGroup("Calc").GetOption("API2004");
            // API2004 runs through c251, which takes its commodity group, standard temperature and
            // equilibrium pressure from this calculation, so all three are revealed.
            Calc_API_2004.Activates(GetOptionGroup("ComGroup"));
            Calc_API_2004.Activates(GetOptionGroup("StdTemp2"));
            Calc_API_2004.Activates(GetInput("Pe"));

            // API1980 runs through c023, which reads product group, standard temperature (15 °C or
            // 60 °F only), the vapour pressure flag and precision.
            Option Calc_API_1980 = GetOptionGroup("Calc").GetOption("API1980");
            Calc_API_1980.Activates(GetOptionGroup("ProductGroup"));
            Calc_API_1980.Activates(GetOptionGroup("StdTemp"));
            Calc_API_1980.Activates(GetOptionGroup("VapPress"));
            Calc_API_1980.Activates(GetOptionGroup("Precision"));

            // Tables 24, 54 API and 54 IP take no product group or standard temperature from here;
            // only the vapour pressure flag and precision are passed to their sub-calculators.
            Option Calc_T24 = GetOptionGroup("Calc").GetOption("Table24");
            Calc_T24.Activates(GetOptionGroup("VapPress"));
            Calc_T24.Activates(GetOptionGroup("Precision"));

            Option Calc_T54API = GetOptionGroup("Calc").GetOption("Table54API");
            Calc_T54API.Activates(GetOptionGroup("VapPress"));
            Calc_T54API.Activates(GetOptionGroup("Precision"));

            Option Calc_T54IP = GetOptionGroup("Calc").GetOption("Table54IP");
            Calc_T54IP.Activates(GetOptionGroup("VapPress"));
            Calc_T54IP.Activates(GetOptionGroup("Precision"));


            // IP Paper 2 runs through c022, which reads the same four settings as API1980.
            Option Calc_IP1952 = GetOptionGroup("Calc").GetOption("IP");
            Calc_IP1952.Activates(GetOptionGroup("ProductGroup"));
            Calc_IP1952.Activates(GetOptionGroup("StdTemp"));
            Calc_IP1952.Activates(GetOptionGroup("VapPress"));
            Calc_IP1952.Activates(GetOptionGroup("Precision"));

            // TP25 uses the radio vapour pressure group, not the Boolean one, and has no standard
            // temperature choice.
            Option Calc_TP25 = GetOptionGroup("Calc").GetOption("TP25");
            Calc_TP25.Activates(GetOptionGroup("VapPress2"));
            Calc_TP25.Activates(GetOptionGroup("Precision"));

            // TP27 uses the three-way standard temperature group and the radio vapour pressure
            // group.
            Option Calc_TP27 = GetOptionGroup("Calc").GetOption("TP27");
            Calc_TP27.Activates(GetOptionGroup("StdTemp2"));
            Calc_TP27.Activates(GetOptionGroup("VapPress2"));
            Calc_TP27.Activates(GetOptionGroup("Precision"));

            // The air-free versus air-saturated choice is only offered with Patterson & Morris,
            // although Add_in reads it for either water method.
            Option WD_PM_Option = GetOptionGroup("WD").GetOption("PM");
            WD_PM_Option.Activates(GetOptionGroup("WC"));

            // Pe can be revealed by three routes: API2004, the Boolean VapPress option, or
            // "Include" in VapPress2. It is needed whenever a vapour pressure is supplied by the
            // user.
            Option VapPress_On = GetOptionGroup("VapPress").GetOption("VapPress");
            VapPress_On.Activates(GetInput("Pe"));

            Option VapPress2_On = GetOptionGroup("VapPress2").GetOption("Include");
            VapPress2_On.Activates(GetInput("Pe"));

            Option ComGroup_User = GetOptionGroup("ComGroup").GetOption("User");
            ComGroup_User.Activates(GetInput("Thermal"));

            // Custom density coefficients are only needed when the product group is "Other".
            Option ProductGroup_Other = GetOptionGroup("ProductGroup").GetOption("Other");
            ProductGroup_Other.Activates(GetInput("K0"));
            ProductGroup_Other.Activates(GetInput("K1"));
            ProductGroup_Other.Activates(GetInput("K2"));

            // The variable is named Rounding but holds DRUnc "Manual". It reveals the two
            // user-entered oil correction uncertainties that M_unc_q reads in manual mode.
            Option Rounding = GetOptionGroup("DRUnc").GetOption("Manual");
            Rounding.Activates(GetInput("U_Cplmo"));
            Rounding.Activates(GetInput("U_Ctlmo"));

            // *******************************
        }

        /// <summary>
        /// Builds the ten expanded uncertainties in the same slot order as Inp_q: Pm, Tm, pd, qv,
        /// oil and water standard density, then the oil pressure and temperature corrections and
        /// the water pressure and temperature corrections. The sensitivity loop, Fun_PD_Div,
        /// Fun_Comb_Unc and the budget tables all rely on this alignment by index.
        /// </summary>
        double[] M_unc_q()
        {
            // The water correction uncertainties are fixed literals here; the user cannot change
            // them.
            double m_u_cplm_weigh = 0.0005;
            double m_u_ctlmw = 0.0005;

            double m_u_cplm;
            double m_u_ctlm;

            // In manual mode the user's oil correction uncertainties are used as entered.
            // Otherwise they are derived from meter pressure and temperature.
            if(GetOptionGroup("DRUnc").GetOption("Manual").BoolValue)
            {
                m_u_cplm = (double)GetInput("U_Cplmo").InputUnit;
                m_u_ctlm = (double)GetInput("U_Ctlmo").InputUnit;
            }
            else
            {
                // API-based oil pressure and temperature correction uncertainties are evaluated
                // only at meter conditions, not at densitometer conditions.
                m_u_cplm = CommonFunctions.Fun_UCpl_API((double)GetInput("Pm").InputUnit);
                m_u_ctlm = CommonFunctions.Fun_UCtl_API((double)GetInput("Tm").InputUnit);
            }

            // The order is the contract with Inp_q: slot i here is the uncertainty of slot i
            // there. Inserting an entry means inserting it at the same position in Inp_q, in the
            // unit conversion of the tables, and in the row blocks of UpdateInputTable.
            double[] result = new double[]{
                (double)GetInput("U_Pm").InputUnit,
                (double)GetInput("U_Tm").InputUnit,
                (double)GetInput("U_pd").InputUnit,
                (double)GetInput("U_qv").InputUnit,
                (double)GetInput("U_Po_std").InputUnit,
                (double)GetInput("U_Pw_std").InputUnit,
                m_u_cplm,
                m_u_ctlm,
                m_u_cplm_weigh,
                m_u_ctlmw};

            return result;
        }
        /// <summary>
        /// Gathers settings that are not perturbed: densitometer conditions, equilibrium pressure,
        /// base temperature, and integer codes for the water method, air choice, commodity group
        /// and standard temperature. They are returned as doubles so the settings travel as one
        /// array.
        /// </summary>
        double[] Add_in()
        {
            double Default_rhow_std = 999.016;
            double Default_thermal_coeff = 0.001669;

            // Two codes feed Calc_Tb: stdcmtemp for the chosen standard temperature and stdtemp
            // for the chosen calculation method.
            int stdcmtemp = 0;
            int stdtemp = 0;

            OptionGroup calc = GetOptionGroup("Calc");
            OptionGroup stdgrp = GetOptionGroup("StdTemp");
            OptionGroup stdgrp2 = GetOptionGroup("StdTemp2");


            // API1980 and IP use the two-way StdTemp group: 60 °F gives 1 and 15 °C leaves 0.
            if(calc.GetOption("API1980").BoolValue || calc.GetOption("IP").BoolValue)
            {
                if(stdgrp.GetOption("60").BoolValue)
                {
                    stdcmtemp = 1;
                }
            }

            // API2004 and TP27 use the three-way StdTemp2 group. For example TP27 with 60 °F gives
            // stdcmtemp 2; with 20 °C it gives 1. Methods in neither branch keep 0.
            if (calc.GetOption("API2004").BoolValue || calc.GetOption("TP27").BoolValue)
            {
                if (stdgrp2.GetOption("15").BoolValue)
                {
                    stdcmtemp = 0;
                }
                else if (stdgrp2.GetOption("20").BoolValue)
                {
                    stdcmtemp = 1;
                }
                else
                {
                    stdcmtemp = 2;
                }
            }

            // The stdtemp code follows the Calc option order. The final else gives 7 to TP27 and
            // also to any case where no Calc option is set.
            if (calc.GetOption("API2004").BoolValue)
            {
                stdtemp = 0;
            }
            else if(calc.GetOption("API1980").BoolValue)
            {
                stdtemp = 1;
            }
            else if(calc.GetOption("Table24").BoolValue)
            {
                stdtemp = 2;
            }
            else if(calc.GetOption("Table54API").BoolValue)
            {
                stdtemp = 3;
            }
            else if (calc.GetOption("Table54IP").BoolValue)
            {
                stdtemp = 4;
            }
            else if (calc.GetOption("IP").BoolValue)
            {
                stdtemp = 5;
            }
            else if (calc.GetOption("TP25").BoolValue)
            {
                stdtemp = 6;
            }
            else
            {
                stdtemp = 7;
            }

            // The base temperature is worked out once here from the two codes. Fun_q_MainFunction
            // passes it to Comp_wat for both water density evaluations.
            double tb = CommonFunctions.Calc_Tb(stdcmtemp, stdtemp);

            // Wagenbreth Blanke (0) - Patterson Morris (1) waterDen
            int waterDen = 0;
            // 0 is Wagenbreth & Blanke and 1 is Patterson & Morris, matching the waterDen argument
            // of Comp_wat.
            if(GetOptionGroup("WD").GetOption("PM").BoolValue)
            {
                waterDen = 1;
            }

            // water choice (air saturated (1) / air free (0))
            int waterAiruse = 0;
            // Air saturated gives 1; air free, or nothing selected, gives 0.
            if(GetOptionGroup("WC").GetOption("AirSat").BoolValue)
            {
                waterAiruse = 1;
            }

            // Select API option
            int apiOption = 0;
            // The apiOption code follows the ComGroup option order; "User" and no selection both
            // fall to 6.
            OptionGroup CommodityGroup = GetOptionGroup("ComGroup");
            if (CommodityGroup.GetOption("Crude").BoolValue)
            {
                apiOption = 0;
            }
            else if (CommodityGroup.GetOption("Fuel").BoolValue)
            {
                apiOption = 1;
            }
            else if (CommodityGroup.GetOption("Jet").BoolValue)
            {
                apiOption = 2;
            }
            else if (CommodityGroup.GetOption("Trans").BoolValue)
            {
                apiOption = 3;
            }
            else if (CommodityGroup.GetOption("Gas").BoolValue)
            {
                apiOption = 4;
            }
            else if (CommodityGroup.GetOption("Lube").BoolValue)
            {
                apiOption = 5;
            }
            else
            {
                apiOption = 6;
            }

            // Precision

            int usePrecision = 0;
            if(GetOptionGroup("Precision").GetOption("Full").BoolValue)
            {
                stdcmtemp = 0;
            }
            else
            {
                stdcmtemp = 1;
            }

            // Slot layout: 0 Pd, 1 Td, 2 Pe, 3 base temperature, 4 thermal coefficient default, 5
            // water standard density default, 6 waterDen, 7 waterAiruse, 8 usePrecision, 9
            // apiOption, 10 stdcmtemp, 11 stdtemp. Fun_q_MainFunction depends on slots 0, 1, 3, 6
            // and 7 by position.
            return new double[] {
                (double)GetInput("Pd").InputUnit,
                (double)GetInput("Td").InputUnit,
                (double)GetInput("Pe").InputUnit,
                tb,
                Default_thermal_coeff,
                Default_rhow_std,
                waterDen,
                waterAiruse,
                usePrecision,
                apiOption,
                stdcmtemp,
                stdtemp};
        }
        /// <summary>
        /// Returns the ten nominal input values perturbed by the sensitivity loop. Slots 6 to 9
        /// hold 1 because they are multiplicative correction factors (oil pressure, oil
        /// temperature, water pressure, water temperature). A value of 1 leaves densities
        /// unchanged, yet the loop can still step each factor by its uncertainty.
        /// </summary>
        double[] Inp_q()
        {
            // Pm value
            int dummypos = 1;
            // Tm value
            int dummypos1 = 1;
            // pd value
            int dummypos2 = 1;
            // qv value
            int dummypos3 = 1;

            return new double[] 
            {
               (double)GetInput("Pm").InputUnit, //1
               (double)GetInput("Tm").InputUnit, //2
               (double)GetInput("pd").InputUnit, //3
               (double)GetInput("qv").InputUnit, //4            
               (double)GetInput("Po_std").InputUnit, //6
               (double)GetInput("Pw_std").InputUnit, //7
               dummypos3, //8
               dummypos2, //9
               dummypos1, //10
               dummypos
            };
        }

        /// <summary>
        /// Builds four uncertainty budget tables, one per output quantity, each with ten input
        /// rows, a blank row and a total row. In every row the expanded uncertainty is divided by 2
        /// for the standard uncertainty and multiplied by the sensitivity for the contribution. The
        /// squared contributions are summed, and the square root goes in the last row.
        /// </summary>
        void UpdateInputTable()
        {
            DataTable UncertaintyTable1 = CommonFunctions.CreateInputTableAndColumns();
            DataTable UncertaintyTable2 = CommonFunctions.CreateInputTableAndColumns();
            DataTable UncertaintyTable3 = CommonFunctions.CreateInputTableAndColumns(); //Volumetric Table
            DataTable UncertaintyTable4 = CommonFunctions.CreateInputTableAndColumns(); //Volumetric Table 2

            BlockCalculations();

            // Row 0 holds the sensitivities for oil mass, row 1 water mass, row 2 oil standard
            // volume and row 3 water standard volume. The same rows also feed BlockCalculations
            // for the matching outputs.
            double[][] SensitivityReturns = SensitivityOutputs();

            // Unit labels are appended to displayed values as plain text, with a leading space; no
            // conversion is applied to the numbers.
            string m_units_density = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            string m_units_volumetric = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            string m_units_density_sta = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);

            // Sum of squared contributions for the current table. It is reset to 0 before each of
            // the later three tables.
            double MyAddition = 0;

            // Expanded uncertainties in the same slot order as the sensitivities, so slot i of
            // each is combined in row i.
            double[] m_inp_q = M_unc_q();
            double[] Current_sensitivity = SensitivityReturns[0];

            //Uncertainty Table 1 // Q MASS OIL
            DataRow m_newRow = UncertaintyTable1.NewRow();

            // Columns: 0 symbol, 1 description, 2 expanded uncertainty, 3 distribution, 4 divisor,
            // 5 standard uncertainty, 6 sensitivity coefficient, 7 contribution.
            m_newRow[0] = "Pm";
            m_newRow[1] = "Meter pressure";
            m_newRow[2] = m_inp_q[0].ToString() + " Pa";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            // The divisor written in column 4 is a fixed 2, so the standard uncertainty is half
            // the expanded value. For example 0.0552884520 becomes 0.027644226.
            m_newRow[5] = (m_inp_q[0] / 2.0).ToString() + " Pa";
            m_newRow[6] = Current_sensitivity[0];
            m_newRow[7] = m_inp_q[0] / 2.0 * Current_sensitivity[0];

            UncertaintyTable1.Rows.Add(m_newRow);

            // Squaring each contribution before summing combines the inputs as independent terms,
            // so the signs of the sensitivities do not matter in the total.
            MyAddition = MyAddition + Math.Pow((m_inp_q[0] / 2.0 * Current_sensitivity[0]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "Tm";
            m_newRow[1] = "Meter temperature";
            m_newRow[2] = m_inp_q[1].ToString() + " K";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[1] / 2.0).ToString() + " K";
            m_newRow[6] = Current_sensitivity[1];
            m_newRow[7] = m_inp_q[1] / 2.0 * Current_sensitivity[1];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[1] / 2.0 * Current_sensitivity[1]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "pd";
            m_newRow[1] = "Mixture density";
            m_newRow[2] = m_inp_q[2] + m_units_density;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[2] / 2.0).ToString() + m_units_density;
            m_newRow[6] = Current_sensitivity[2];
            m_newRow[7] = m_inp_q[2] / 2.0 * Current_sensitivity[2];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[2] / 2.0 * Current_sensitivity[2]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "Qv";
            m_newRow[1] = "Gross volume flow rate";
            m_newRow[2] = m_inp_q[3] + m_units_volumetric;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[3] / 2.0).ToString() + m_units_volumetric;
            m_newRow[6] = Current_sensitivity[3];
            m_newRow[7] = m_inp_q[3] / 2.0 * Current_sensitivity[3];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[3] / 2.0 * Current_sensitivity[3]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "poStd";
            m_newRow[1] = "Oil standard density";
            m_newRow[2] = m_inp_q[4] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[4] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = Current_sensitivity[4];
            m_newRow[7] = m_inp_q[4] / 2.0 * Current_sensitivity[4];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[4] / 2.0 * Current_sensitivity[4]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "pwStd";
            m_newRow[1] = "Water standard density";
            m_newRow[2] = m_inp_q[5] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[5] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = Current_sensitivity[5];
            m_newRow[7] = m_inp_q[5] / 2.0 * Current_sensitivity[5];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[5] / 2.0 * Current_sensitivity[5]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            // The correction factor rows are dimensionless, so their numbers are written without a
            // unit string.
            m_newRow[0] = "Cplmo";
            m_newRow[1] = "Cplmo";
            m_newRow[2] = m_inp_q[6];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[6] / 2.0;
            m_newRow[6] = Current_sensitivity[6];
            m_newRow[7] = m_inp_q[6] / 2.0 * Current_sensitivity[6];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[6] / 2.0 * Current_sensitivity[6]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "Ctlmo";
            m_newRow[1] = "Ctlmo";
            m_newRow[2] = m_inp_q[7];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[7] / 2.0;
            m_newRow[6] = Current_sensitivity[7];
            m_newRow[7] = m_inp_q[7] / 2.0 * Current_sensitivity[7];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[7] / 2.0 * Current_sensitivity[7]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            // Slots 8 and 9 come from the literal water correction uncertainties in M_unc_q, so
            // these two rows show the same figures whatever the user enters.
            m_newRow[0] = "Cplmw";
            m_newRow[1] = "Cplmw";
            m_newRow[2] = m_inp_q[8];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[8] / 2.0;
            m_newRow[6] = Current_sensitivity[8];
            m_newRow[7] = m_inp_q[8] / 2.0 * Current_sensitivity[8];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[8] / 2.0 * Current_sensitivity[8]), 2);

            m_newRow = UncertaintyTable1.NewRow();

            m_newRow[0] = "Ctlmw";
            m_newRow[1] = "Ctlmw";
            m_newRow[2] = m_inp_q[9];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[9] / 2.0;
            m_newRow[6] = Current_sensitivity[9];
            m_newRow[7] = m_inp_q[9] / 2.0 * Current_sensitivity[9];

            UncertaintyTable1.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[9] / 2.0 * Current_sensitivity[9]), 2);

            // An empty row separates the input rows from the total.
            m_newRow = UncertaintyTable1.NewRow();
            UncertaintyTable1.Rows.Add(m_newRow);

            m_newRow = UncertaintyTable1.NewRow();
            // Only columns 6 and 7 are filled in the total row: a label and the root-sum-square of
            // the ten contributions.
            m_newRow[6] = "√Σ(ci·ui)²";
            m_newRow[7] = Math.Sqrt(MyAddition);
            UncertaintyTable1.Rows.Add(m_newRow);


            //Table 2

            MyAddition = 0;

            // Table 2 // Q MASS WATER

            m_newRow = UncertaintyTable2.NewRow();

            // Water mass budget. It repeats the oil mass layout but uses sensitivity row 1; the
            // input values and divisors are identical.
            m_newRow[0] = "Pm";
            m_newRow[1] = "Meter pressure";
            m_newRow[2] = m_inp_q[0].ToString() + " Pa";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[0] / 2.0).ToString() + " Pa";
            m_newRow[6] = SensitivityReturns[1][0];
            m_newRow[7] = m_inp_q[0] / 2.0 * SensitivityReturns[1][0];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[0] / 2.0 * SensitivityReturns[1][0]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "Tm";
            m_newRow[1] = "Meter temperature";
            m_newRow[2] = m_inp_q[1].ToString() + " K";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[1] / 2.0).ToString() + " K";
            m_newRow[6] = SensitivityReturns[1][1];
            m_newRow[7] = m_inp_q[1] / 2.0 * SensitivityReturns[1][1];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[1] / 2.0 * SensitivityReturns[1][1]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "pd";
            m_newRow[1] = "Mixture density";
            m_newRow[2] = m_inp_q[2] + m_units_density;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[2] / 2.0).ToString() + m_units_density;
            m_newRow[6] = SensitivityReturns[1][2];
            m_newRow[7] = m_inp_q[2] / 2.0 * SensitivityReturns[1][2];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[2] / 2.0 * SensitivityReturns[1][2]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "Qv";
            m_newRow[1] = "Gross volume flow rate";
            m_newRow[2] = m_inp_q[3] + m_units_volumetric;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[3] / 2.0).ToString() + m_units_volumetric;
            m_newRow[6] = SensitivityReturns[1][3];
            m_newRow[7] = m_inp_q[3] / 2.0 * SensitivityReturns[1][3];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[3] / 2.0 * SensitivityReturns[1][3]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "poStd";
            m_newRow[1] = "Oil standard density";
            m_newRow[2] = m_inp_q[4] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[4] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = SensitivityReturns[1][4];
            m_newRow[7] = m_inp_q[4] / 2.0 * SensitivityReturns[1][4];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[4] / 2.0 * SensitivityReturns[1][4]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "pwStd";
            m_newRow[1] = "Water standard density";
            m_newRow[2] = m_inp_q[5] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[5] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = SensitivityReturns[1][5];
            m_newRow[7] = m_inp_q[5] / 2.0 * SensitivityReturns[1][5];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[5] / 2.0 * SensitivityReturns[1][5]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "Cplmo";
            m_newRow[1] = "Cplmo";
            m_newRow[2] = m_inp_q[6];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[6] / 2.0;
            m_newRow[6] = SensitivityReturns[1][6];
            m_newRow[7] = m_inp_q[6] / 2.0 * SensitivityReturns[1][6];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[6] / 2.0 * SensitivityReturns[1][6]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "Ctlmo";
            m_newRow[1] = "Ctlmo";
            m_newRow[2] = m_inp_q[7];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[7] / 2.0;
            m_newRow[6] = SensitivityReturns[1][7];
            m_newRow[7] = m_inp_q[7] / 2.0 * SensitivityReturns[1][7];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[7] / 2.0 * SensitivityReturns[1][7]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "Cplmw";
            m_newRow[1] = "Cplmw";
            m_newRow[2] = m_inp_q[8];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[8] / 2.0;
            m_newRow[6] = SensitivityReturns[1][8];
            m_newRow[7] = m_inp_q[8] / 2.0 * SensitivityReturns[1][8];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[8] / 2.0 * SensitivityReturns[1][8]), 2);

            m_newRow = UncertaintyTable2.NewRow();

            m_newRow[0] = "Ctlmw";
            m_newRow[1] = "Ctlmw";
            m_newRow[2] = m_inp_q[9];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[9] / 2.0;
            m_newRow[6] = SensitivityReturns[1][9];
            m_newRow[7] = m_inp_q[9] / 2.0 * SensitivityReturns[1][9];

            UncertaintyTable2.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[9] / 2.0 * SensitivityReturns[1][9]), 2);

            m_newRow = UncertaintyTable2.NewRow();
            UncertaintyTable2.Rows.Add(m_newRow);

            m_newRow = UncertaintyTable2.NewRow();
            m_newRow[6] = "√Σ(ci·ui)²";
            m_newRow[7] = Math.Sqrt(MyAddition);
            UncertaintyTable2.Rows.Add(m_newRow);

            //Table 3 // STANDARD VOLUME OIL

            MyAddition = 0;

            // Standard oil volume budget, using sensitivity row 2 against the same ten input
            // uncertainties.
            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Pm";
            m_newRow[1] = "Meter pressure";
            m_newRow[2] = m_inp_q[0].ToString() + " Pa";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[0] / 2.0).ToString() + " Pa";
            m_newRow[6] = SensitivityReturns[2][0];
            m_newRow[7] = m_inp_q[0] / 2.0 * SensitivityReturns[2][0];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[0] / 2.0 * SensitivityReturns[2][0]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Tm";
            m_newRow[1] = "Meter temperature";
            m_newRow[2] = m_inp_q[1].ToString() + " K";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[1] / 2.0).ToString() + " K";
            m_newRow[6] = SensitivityReturns[2][1];
            m_newRow[7] = m_inp_q[1] / 2.0 * SensitivityReturns[2][1];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[1] / 2.0 * SensitivityReturns[2][1]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "pd";
            m_newRow[1] = "Mixture density";
            m_newRow[2] = m_inp_q[2] + m_units_density;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[2] / 2.0).ToString() + m_units_density;
            m_newRow[6] = SensitivityReturns[2][2];
            m_newRow[7] = m_inp_q[2] / 2.0 * SensitivityReturns[2][2];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[2] / 2.0 * SensitivityReturns[2][2]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Qv";
            m_newRow[1] = "Gross volume flow rate";
            m_newRow[2] = m_inp_q[3] + m_units_volumetric;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[3] / 2.0).ToString() + m_units_volumetric;
            m_newRow[6] = SensitivityReturns[2][3];
            m_newRow[7] = m_inp_q[3] / 2.0 * SensitivityReturns[2][3];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[3] / 2.0 * SensitivityReturns[2][3]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "poStd";
            m_newRow[1] = "Oil standard density";
            m_newRow[2] = m_inp_q[4] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[4] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = SensitivityReturns[2][4];
            m_newRow[7] = m_inp_q[4] / 2.0 * SensitivityReturns[2][4];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[4] / 2.0 * SensitivityReturns[2][4]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "pwStd";
            m_newRow[1] = "Water standard density";
            m_newRow[2] = m_inp_q[5] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[5] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = SensitivityReturns[2][5];
            m_newRow[7] = m_inp_q[5] / 2.0 * SensitivityReturns[2][5];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[5] / 2.0 * SensitivityReturns[2][5]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Cplmo";
            m_newRow[1] = "Cplmo";
            m_newRow[2] = m_inp_q[6];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[6] / 2.0;
            m_newRow[6] = SensitivityReturns[2][6];
            m_newRow[7] = m_inp_q[6] / 2.0 * SensitivityReturns[2][6];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[6] / 2.0 * SensitivityReturns[2][6]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Ctlmo";
            m_newRow[1] = "Ctlmo";
            m_newRow[2] = m_inp_q[7];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[7] / 2.0;
            m_newRow[6] = SensitivityReturns[2][7];
            m_newRow[7] = m_inp_q[7] / 2.0 * SensitivityReturns[2][7];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[7] / 2.0 * SensitivityReturns[2][7]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Cplmw";
            m_newRow[1] = "Cplmw";
            m_newRow[2] = m_inp_q[8];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[8] / 2.0;
            m_newRow[6] = SensitivityReturns[2][8];
            m_newRow[7] = m_inp_q[8] / 2.0 * SensitivityReturns[2][8];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[8] / 2.0 * SensitivityReturns[2][8]), 2);

            m_newRow = UncertaintyTable3.NewRow();

            m_newRow[0] = "Ctlmw";
            m_newRow[1] = "Ctlmw";
            m_newRow[2] = m_inp_q[9];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[9] / 2.0;
            m_newRow[6] = SensitivityReturns[2][9];
            m_newRow[7] = m_inp_q[9] / 2.0 * SensitivityReturns[2][9];

            UncertaintyTable3.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[9] / 2.0 * SensitivityReturns[2][9]), 2);

            m_newRow = UncertaintyTable3.NewRow();
            UncertaintyTable3.Rows.Add(m_newRow);

            m_newRow = UncertaintyTable3.NewRow();
            m_newRow[6] = "√Σ(ci·ui)²";
            m_newRow[7] = Math.Sqrt(MyAddition);
            UncertaintyTable3.Rows.Add(m_newRow);

            //Table 4 // STANDARD VOLUME WATER

            MyAddition = 0;

            // Standard water volume budget, using sensitivity row 3.
            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Pm";
            m_newRow[1] = "Meter pressure";
            m_newRow[2] = m_inp_q[0].ToString() + " Pa";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[0] / 2.0).ToString() + " Pa";
            m_newRow[6] = SensitivityReturns[3][0];
            m_newRow[7] = m_inp_q[0] / 2.0 * SensitivityReturns[3][0];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[0] / 2.0 * SensitivityReturns[3][0]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Tm";
            m_newRow[1] = "Meter temperature";
            m_newRow[2] = m_inp_q[1].ToString() + " K";
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[1] / 2.0).ToString() + " K";
            m_newRow[6] = SensitivityReturns[3][1];
            m_newRow[7] = m_inp_q[1] / 2.0 * SensitivityReturns[3][1];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[1] / 2.0 * SensitivityReturns[3][1]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "pd";
            m_newRow[1] = "Mixture density";
            m_newRow[2] = m_inp_q[2] + m_units_density;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[2] / 2.0).ToString() + m_units_density;
            m_newRow[6] = SensitivityReturns[3][2];
            m_newRow[7] = m_inp_q[2] / 2.0 * SensitivityReturns[3][2];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[2] / 2.0 * SensitivityReturns[3][2]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Qv";
            m_newRow[1] = "Gross volume flow rate";
            m_newRow[2] = m_inp_q[3] + m_units_volumetric;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[3] / 2.0).ToString() + m_units_volumetric;
            m_newRow[6] = SensitivityReturns[3][3];
            m_newRow[7] = m_inp_q[3] / 2.0 * SensitivityReturns[3][3];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[3] / 2.0 * SensitivityReturns[3][3]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "poStd";
            m_newRow[1] = "Oil standard density";
            m_newRow[2] = m_inp_q[4] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[4] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = SensitivityReturns[3][4];
            m_newRow[7] = m_inp_q[4] / 2.0 * SensitivityReturns[3][4];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[4] / 2.0 * SensitivityReturns[3][4]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "pwStd";
            m_newRow[1] = "Water standard density";
            m_newRow[2] = m_inp_q[5] + m_units_density_sta;
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = (m_inp_q[5] / 2.0).ToString() + m_units_density_sta;
            m_newRow[6] = SensitivityReturns[3][5];
            m_newRow[7] = m_inp_q[5] / 2.0 * SensitivityReturns[3][5];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[5] / 2.0 * SensitivityReturns[3][5]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Cplmo";
            m_newRow[1] = "Cplmo";
            m_newRow[2] = m_inp_q[6];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[6] / 2.0;
            m_newRow[6] = SensitivityReturns[3][6];
            m_newRow[7] = m_inp_q[6] / 2.0 * SensitivityReturns[3][6];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[6] / 2.0 * SensitivityReturns[3][6]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Ctlmo";
            m_newRow[1] = "Ctlmo";
            m_newRow[2] = m_inp_q[7];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[7] / 2.0;
            m_newRow[6] = SensitivityReturns[3][7];
            m_newRow[7] = m_inp_q[7] / 2.0 * SensitivityReturns[3][7];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[7] / 2.0 * SensitivityReturns[3][7]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Cplmw";
            m_newRow[1] = "Cplmw";
            m_newRow[2] = m_inp_q[8];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[8] / 2.0;
            m_newRow[6] = SensitivityReturns[3][8];
            m_newRow[7] = m_inp_q[8] / 2.0 * SensitivityReturns[3][8];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[8] / 2.0 * SensitivityReturns[3][8]), 2);

            m_newRow = UncertaintyTable4.NewRow();

            m_newRow[0] = "Ctlmw";
            m_newRow[1] = "Ctlmw";
            m_newRow[2] = m_inp_q[9];
            m_newRow[3] = "Normal";
            m_newRow[4] = 2;
            m_newRow[5] = m_inp_q[9] / 2.0;
            m_newRow[6] = SensitivityReturns[3][9];
            m_newRow[7] = m_inp_q[9] / 2.0 * SensitivityReturns[3][9];

            UncertaintyTable4.Rows.Add(m_newRow);

            MyAddition = MyAddition + Math.Pow((m_inp_q[9] / 2.0 * SensitivityReturns[3][9]), 2);

            m_newRow = UncertaintyTable4.NewRow();
            UncertaintyTable4.Rows.Add(m_newRow);

            m_newRow = UncertaintyTable4.NewRow();
            m_newRow[6] = "√Σ(ci·ui)²";
            m_newRow[7] = Math.Sqrt(MyAddition);
            UncertaintyTable4.Rows.Add(m_newRow);

            // Note: must be defined in order that the Calculation wants
            InputTables = new List<UncertaintyTable>()
            {
                new UncertaintyTable {
                    // The names describe the sensitivity rows 0 to 3 used above; the list order
                    // follows the table order.
                    Name = "Mass flow rate (Net Oil)",
                    Table = UncertaintyTable1
                },
                new UncertaintyTable {
                    Name = "Mass flow rate (Water)",
                    Table = UncertaintyTable2
                },
                new UncertaintyTable {
                    Name = "Standard volume flow rate (Net Oil)",
                    Table = UncertaintyTable3
                },
                new UncertaintyTable {
                    Name = "Standard volume flow rate (Water)",
                    Table = UncertaintyTable4
                }
            };
        }
        /// <summary>
        /// Builds the summary table with one row per output. Each value is read back through
        /// GetOutput and converted by the output's unit indexer to per-hour units for display,
        /// although the outputs are registered in per-second units.
        /// </summary>
        void UpdateOutputTable()
        {
            DataTable OutputTable1 = CommonFunctions.CreateOutputTableAndColumns();

            // Mass outputs are registered in kg/s but shown in kg/h. The indexer on OutputUnit
            // does the conversion, so the figures here are 3600 times the registered value.
            string m_massflowrateunits = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            string m_volflowrateunits = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);

            // Net oil mass flow
            DataRow m_newRow = OutputTable1.NewRow();
            m_newRow[0] = "qmo";
            m_newRow[1] = "Mass flow rate (Net Oil)";
            m_newRow[2] = GetOutput("MassNetOilFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr].ToString() + " " + m_massflowrateunits;
            m_newRow[3] = GetOutput("MassNetOilStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr].ToString() + " " + m_massflowrateunits;
            m_newRow[4] = "Normal";
            // Column 5 shows the coverage factor input. The budget tables, by contrast, always
            // divide by 2.
            m_newRow[5] = (double)kfactor.InputUnit;
            m_newRow[6] = GetOutput("MassNetOilExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr].ToString() + " " + m_massflowrateunits;
            m_newRow[7] = GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            OutputTable1.Rows.Add(m_newRow);

            // Water mass flow
            m_newRow = OutputTable1.NewRow();
            m_newRow[0] = "qmw";
            m_newRow[1] = "Mass flow rate (Water)";
            m_newRow[2] = GetOutput("MassWaterFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr].ToString() + " " + m_massflowrateunits;
            m_newRow[3] = GetOutput("MassWaterStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr].ToString() + " " + m_massflowrateunits;
            m_newRow[4] = "Normal";
            m_newRow[5] = (double)kfactor.InputUnit;
            m_newRow[6] = GetOutput("MassWaterExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr].ToString() + " " + m_massflowrateunits;
            m_newRow[7] = GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            OutputTable1.Rows.Add(m_newRow);

            // Net oil vol flow
            m_newRow = OutputTable1.NewRow();
            m_newRow[0] = "qso";
            m_newRow[1] = "Standard volume flow rate (Net Oil)";
            m_newRow[2] = GetOutput("StdNetOilFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr].ToString() + " " + m_volflowrateunits;
            m_newRow[3] = GetOutput("StdNetOilStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr].ToString() + " " + m_volflowrateunits;
            m_newRow[4] = "Normal";
            m_newRow[5] = (double)kfactor.InputUnit;
            m_newRow[6] = GetOutput("StdNetOilExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr].ToString() + " " + m_volflowrateunits;
            m_newRow[7] = GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            OutputTable1.Rows.Add(m_newRow);

            // Water vol flow
            m_newRow = OutputTable1.NewRow();
            m_newRow[0] = "qsw";
            m_newRow[1] = "Standard volume flow rate (Water)";
            m_newRow[2] = GetOutput("StdWaterFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr].ToString() + " " + m_volflowrateunits;
            m_newRow[3] = GetOutput("StdWaterStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr].ToString() + " " + m_volflowrateunits;
            m_newRow[4] = "Normal";
            m_newRow[5] = (double)kfactor.InputUnit;
            m_newRow[6] = GetOutput("StdWaterExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr].ToString() + " " + m_volflowrateunits;
            m_newRow[7] = GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            OutputTable1.Rows.Add(m_newRow);

            // Assigned once the table is complete, so the base class never sees a partly filled
            // table.
            OutputTable = OutputTable1;
        }

        /// <summary>
        /// Returns four rows, one per output quantity, each as expanded absolute, expanded relative
        /// and standard absolute uncertainty followed by the value. Each call reruns M_unc_q,
        /// Add_in, Inp_q, the main model and the full sensitivity loop.
        /// </summary>
        double[][] BlockCalculations()
        {
            // The coverage factor input goes to Fun_Comb_Unc to scale the combined standard
            // uncertainty to expanded form.
            double kfactor_out = (double)kfactor.InputUnit;
            double[] m_unc_q_result_exp = M_unc_q();

            double[] m_add_q = Add_in();
            double[] m_inp_q_result = Inp_q();

            // One divisor per uncertainty slot. The same array is given to Fun_Comb_Unc here and,
            // through SensitivityOutputs, sets the perturbation step of the sensitivity loop.
            double[] m_div_q = CommonFunctions.Fun_PD_Div(m_unc_q_result_exp);

            // Slots 0 to 3 of the model result are the four flow values, and the rows of the
            // sensitivity result are in the same order.
            double[] results = IntermediateOutputs();
            double[][] results_sens = SensitivityOutputs();

            double Sub_calc_m_q_1 = results[0];
            double[] Sub_calc_m_q_1_SR = results_sens[0];

            // Combines the ten uncertainties with the oil mass sensitivities. The output lambdas
            // read elements 0, 1 and 2 of the result as expanded absolute, expanded relative and
            // standard absolute uncertainty.
            double[] result_1_unc = CommonFunctions.Fun_Comb_Unc(m_unc_q_result_exp, m_div_q, Sub_calc_m_q_1_SR, Sub_calc_m_q_1, kfactor_out);

            double Sub_calc_m_q_2 = results[1];
            double[] Sub_calc_m_q_2_SR = results_sens[1];

            double[] result_2_unc = CommonFunctions.Fun_Comb_Unc(m_unc_q_result_exp, m_div_q, Sub_calc_m_q_2_SR, Sub_calc_m_q_2, kfactor_out);

            double Sub_calc_m_q_6 = results[2];
            double[] Sub_calc_m_q_6_SR = results_sens[2];

            double[] result_6_unc = CommonFunctions.Fun_Comb_Unc(m_unc_q_result_exp, m_div_q, Sub_calc_m_q_6_SR, Sub_calc_m_q_6, kfactor_out);

            double Sub_calc_m_q_10 = results[3];
            double[] Sub_calc_m_q_10_SR = results_sens[3];

            double[] result_10_unc = CommonFunctions.Fun_Comb_Unc(m_unc_q_result_exp, m_div_q, Sub_calc_m_q_10_SR, Sub_calc_m_q_10, kfactor_out);

            // Row order must match the indices in InitOutputs: 0 oil mass, 1 water mass, 2 oil
            // standard volume, 3 water standard volume.
            return new double[][] {
                new double[] {
                    result_1_unc[0],
                    result_1_unc[1],
                    result_1_unc[2],
                    Sub_calc_m_q_1
                },
                new double[] {
                    result_2_unc[0],
                    result_2_unc[1],
                    result_2_unc[2],
                    Sub_calc_m_q_2
                },
                new double[] {
                    result_6_unc[0],
                    result_6_unc[1],
                    result_6_unc[2],
                    Sub_calc_m_q_6
                },
                new double[] {
                    result_10_unc[0],
                    result_10_unc[1],
                    result_10_unc[2],
                    Sub_calc_m_q_10
                }
            };
        }

        /// <summary>
        /// Evaluates the model once at the nominal inputs. The intermediates and BlockCalculations
        /// both read from this array.
        /// </summary>
        double[] IntermediateOutputs()
        {
            double[] m_inp_q = Inp_q();
            double[] add_in = Add_in();

            return Fun_q_MainFunction(m_inp_q, add_in);
        }

        /// <summary>
        /// Rebuilds the input, uncertainty and settings arrays and returns four arrays of ten
        /// sensitivity coefficients each. Inp_q creates a fresh array, so the loop's changes to it
        /// stay inside this call.
        /// </summary>
        double[][] SensitivityOutputs()
        {

            double[] m_unc_q_result_exp = M_unc_q();
            double[] m_inp_q = Inp_q();
            double[] m_add_q = Add_in();

            double[] m_div_q = CommonFunctions.Fun_PD_Div(m_unc_q_result_exp);

            return CalculateSensitivityFun_Sens_q(m_inp_q, m_unc_q_result_exp, m_div_q, m_add_q);
        }

        /// <summary>
        /// The measurement model. x holds the ten perturbable values in Inp_q order and add_in the
        /// fixed settings. It gets oil density at meter and densitometer conditions from the chosen
        /// sub-calculator and water density from Comp_wat, finds the water fraction from the
        /// mixture density, and converts fractions to meter conditions. It then multiplies by qv
        /// for the mass flows and divides by standard density for standard volumes.
        /// </summary>
        double[] Fun_q_MainFunction(double[] x, double[] add_in)
        {
            // Densitometer conditions and base temperature
            double densitometerPressure = add_in[0];
            double densitometerTemperature = add_in[1];
            double baseTemperature = add_in[3];

            // Water density method and air choice
            int waterDen = (int)add_in[6];
            int waterAiruse = (int)add_in[7];

            double meterPressure = x[0];
            double meterTemperature = x[1];
            double mixtureDensity = x[2];
            double qv = x[3];
            double po_std = x[4];
            double pw_std = x[5];
            double cplmo = x[6];
            double ctlmo = x[7];
            double cplmw = x[8];
            double ctlmw = x[9];

            // The oil correction factors scale the sub-calculator density. At their nominal value
            // of 1 they change nothing, but stepping them in the sensitivity loop gives the
            // output's response to these corrections.
            double oilDensityMeter = GetSubCalcOutputs(oilStandardDensity: po_std, temperature: meterTemperature, pressure: meterPressure) * (cplmo * ctlmo);
            double oilDensityDensitometer = GetSubCalcOutputs(oilStandardDensity: po_std, temperature: densitometerTemperature, pressure: densitometerPressure) * (cplmo * ctlmo);

            // Comp_wat is called once at meter and once at densitometer conditions, with the same
            // base temperature, water standard density, water correction factors and method codes.
            // Element 0 is the density used; other elements are only passed into the result array.
            double[] waterMeter = CommonFunctions.Comp_wat(meterPressure, meterTemperature, baseTemperature, pw_std, ctlmw, cplmw, waterDen, waterAiruse);
            double waterDensityMeter = waterMeter[0];

            double[] waterDensitometer = CommonFunctions.Comp_wat(densitometerPressure, densitometerTemperature, baseTemperature, pw_std, ctlmw, cplmw, waterDen, waterAiruse);
            double waterDensityDensitometer = waterDensitometer[0];

            // Linear mixing of densities: for example with mixture 856.3, oil 820 and water 1000
            // kg/m3 the water fraction is 36.3 / 180 = 0.2017 and the oil fraction 0.7983. If oil
            // and water densities are equal the denominator is zero and the fraction becomes
            // infinite or NaN.
            double waterFractionDensitometer = (mixtureDensity - oilDensityDensitometer) / (waterDensityDensitometer - oilDensityDensitometer);
            double oilFractionDensitometer = 1 - waterFractionDensitometer;
            // Mass per unit mixture volume for each phase at the densitometer. Mass is the same at
            // both locations, so it carries the split over to the meter.
            double waterMassPerVolume = waterDensityDensitometer * waterFractionDensitometer;
            double oilMassPerVolume = oilDensityDensitometer * oilFractionDensitometer;
            // Dividing by meter density gives each phase's volume at meter conditions per unit
            // densitometer volume. Continuing the example with meter densities 822 and 1001, oil
            // gives 654.6 / 822 = 0.7964 and water 201.7 / 1001 = 0.2015.
            double oilVolumeMeter = oilMassPerVolume / oilDensityMeter;
            double waterVolumeMeter = waterMassPerVolume / waterDensityMeter;
            // Normalising by the total volume gives meter fractions that add to 1. In the example
            // 0.7964 / 0.9979 is about 0.798.
            double oilFractionMeter = oilVolumeMeter / (oilVolumeMeter + waterVolumeMeter);
            double waterFractionMeter = waterVolumeMeter / (oilVolumeMeter + waterVolumeMeter);
            // Phase mass flow equals mixture flow times phase density times phase fraction, all at
            // meter conditions. With qv 276.2 this gives 276.2 × 822 × 0.798 for oil.
            double massFlowOil = qv * oilDensityMeter * oilFractionMeter;
            double massFlowWater = qv * waterDensityMeter * waterFractionMeter;
            // Standard volume flow is mass flow divided by standard density, so Po_std and Pw_std
            // affect these outputs both here and through the densities.
            double stdVolumeFlowOil = massFlowOil / po_std;
            double stdVolumeFlowWater = massFlowWater / pw_std;

            // Slots 0 to 3 are read by BlockCalculations and the sensitivity loop, and slots 4 to
            // 7 and 9 to 12 by the intermediates. The remaining slots carry Comp_wat by-products
            // and intermediate volumes, and the last slot is always 0.
            return new double[]{
                massFlowOil,
                massFlowWater,
                stdVolumeFlowOil,
                stdVolumeFlowWater,
                oilDensityMeter,
                oilDensityDensitometer,
                waterDensityMeter,
                waterDensityDensitometer,
                waterDensitometer[1],
                oilFractionMeter,
                oilFractionDensitometer,
                waterFractionMeter,
                waterFractionDensitometer,
                waterDensitometer[3],
                oilVolumeMeter,
                waterVolumeMeter,
                waterMeter[2],
                waterMeter[3],
                waterMeter[1],
                oilMassPerVolume,
                waterMassPerVolume,
                waterDensitometer[2],
                0
            };
        }

        /// <summary>
        /// Finds a sensitivity coefficient for each input slot by central differences. Each slot is
        /// moved down and then up by its expanded uncertainty divided by PD_Div, while all other
        /// slots stay at nominal. The model runs twice per slot, so ten slots give twenty model
        /// runs and forty sub-calculator calls. inp is changed in place and set back after each
        /// slot.
        /// </summary>
        double[][] CalculateSensitivityFun_Sens_q(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in)
        {
            // Sens subtract and add results save
            double[] inp_q_result = inp;

            // The slot count comes from inp, so m_unc and PD_Div must have at least as many
            // entries; both are built from the ten-slot M_unc_q.
            int sensiEntries = inp.Length;
            double[] i_unc_q_result_exp = m_unc;

            double[] sens_div = new double[sensiEntries];

            double[] inp_q_result_1 = new double[sensiEntries];
            double[] inp_q_result_2 = new double[sensiEntries];

            // individual components
            double[] inp_q_result_1_mass_o = new double[sensiEntries];
            double[] inp_q_result_1_mass_w = new double[sensiEntries];
            double[] inp_q_result_1_vol_o = new double[sensiEntries];
            double[] inp_q_result_1_vol_w = new double[sensiEntries];

            // individual components
            double[] inp_q_result_2_mass_o = new double[sensiEntries];
            double[] inp_q_result_2_mass_w = new double[sensiEntries];
            double[] inp_q_result_2_vol_o = new double[sensiEntries];
            double[] inp_q_result_2_vol_w = new double[sensiEntries];            
            double[] sens_result_mass_o = new double[sensiEntries];
            double[] sens_result_mass_w = new double[sensiEntries];
            double[] sens_result_vol_o = new double[sensiEntries];
            double[] sens_result_vol_w = new double[sensiEntries];

            for (int ii_ii = 0; ii_ii < sensiEntries; ii_ii++)
            {
               
                // The step size is the expanded uncertainty divided by its divisor. For example,
                // if the divisor for Pm were 2, the step would be 0.0552884520 / 2 = 0.0276442260.
                sens_div[ii_ii] = i_unc_q_result_exp[ii_ii] / PD_Div[ii_ii];
                    inp_q_result_1[ii_ii] = inp_q_result[ii_ii] + sens_div[ii_ii];
                    inp_q_result_2[ii_ii] = inp_q_result[ii_ii] - sens_div[ii_ii];

                    // Calculate substraction
                    inp_q_result[ii_ii] = inp_q_result_2[ii_ii];
                    // The "_1" arrays hold the results with the slot stepped down, despite being
                    // filled from inp_q_result_2.
                    double[] retval_1 = Fun_q_MainFunction(inp_q_result, add_in);
                    inp_q_result_1_mass_o[ii_ii] = retval_1[0];
                    inp_q_result_1_mass_w[ii_ii] = retval_1[1];
                    inp_q_result_1_vol_o[ii_ii] = retval_1[2];
                    inp_q_result_1_vol_w[ii_ii] = retval_1[3];

                    // Calculate addition
                    inp_q_result[ii_ii] = inp_q_result_1[ii_ii];
                    // The "_2" arrays hold the results with the slot stepped up.
                    double[] retval_2 = Fun_q_MainFunction(inp_q_result, add_in);
                    inp_q_result_2_mass_o[ii_ii] = retval_2[0];
                    inp_q_result_2_mass_w[ii_ii] = retval_2[1];
                    inp_q_result_2_vol_o[ii_ii] = retval_2[2];
                    inp_q_result_2_vol_w[ii_ii] = retval_2[3];

                sens_result_mass_o[ii_ii] = 0;
                sens_result_mass_w[ii_ii] = 0;
                sens_result_vol_o[ii_ii] = 0;
                sens_result_vol_w[ii_ii] = 0;
                // A zero uncertainty gives a zero step, and dividing by twice that step would
                // produce NaN or infinity, so the coefficient is left at 0. That slot then adds
                // nothing to the combined uncertainty.
                if (i_unc_q_result_exp[ii_ii] != 0) {
                    // Central difference: (f(x + d) − f(x − d)) / 2d. For an output linear in the
                    // slot, such as mass flow in qv, this gives the exact slope whatever the step
                    // size.
                    sens_result_mass_o[ii_ii] = (inp_q_result_2_mass_o[ii_ii] - inp_q_result_1_mass_o[ii_ii]) / (2 * sens_div[ii_ii]);
                    sens_result_mass_w[ii_ii] = (inp_q_result_2_mass_w[ii_ii] - inp_q_result_1_mass_w[ii_ii]) / (2 * sens_div[ii_ii]);
                    sens_result_vol_o[ii_ii] = (inp_q_result_2_vol_o[ii_ii] - inp_q_result_1_vol_o[ii_ii]) / (2 * sens_div[ii_ii]);
                    sens_result_vol_w[ii_ii] = (inp_q_result_2_vol_w[ii_ii] - inp_q_result_1_vol_w[ii_ii]) / (2 * sens_div[ii_ii]);
                 }

                    // The slot holds x + d at this point, so subtracting d puts back the nominal
                    // value before the next slot is stepped. Skipping this would leave earlier
                    // slots perturbed in later runs.
                    inp_q_result[ii_ii] = inp_q_result[ii_ii] - sens_div[ii_ii];
                }

              // Rows are oil mass, water mass, oil standard volume and water standard volume, the
              // same order as slots 0 to 3 of the model result.
              return new double[][] {
                  sens_result_mass_o,
                  sens_result_mass_w,
                  sens_result_vol_o,
                  sens_result_vol_w
              };
        }
        /// <summary>
        /// Returns oil density at the given pressure and temperature from the sub-calculator picked
        /// by the "Calc" option. It copies the relevant option selections across, sets inputs and
        /// reads the sub-calculator's "Density" output. Arguments are boxed doubles: passing an int
        /// or another value type makes the (double) unbox throw InvalidCastException. Null
        /// arguments fall back to meter conditions and Po_std, except in the API2004 branch.
        /// </summary>
        double GetSubCalcOutputs(object oilStandardDensity = null, object temperature = null, object pressure = null)
        {
            double result = 0;
            OptionGroup calc = GetOptionGroup("Calc");

            // API2004 goes through c251, copying the selected commodity group and standard
            // temperature ids by name. The StdTemp2 id is written into c251's group named
            // "StdTemp".
            if (calc.GetOption("API2004").BoolValue)
            {
                // FirstOrDefault returns null when no option in the group is selected, and reading
                // Id then throws NullReferenceException, so one option must be selected in every
                // group copied this way.
                IOption comO = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("ComGroup").GetOption(comO.Id).Value = true;

                IOption stdO = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(stdO.Id).Value = true;

                // Every branch calls AllInputsToSiUnit on its sub-calculator before assigning
                // input values; keep that order when adding or changing a branch.
                c251.AllInputsToSiUnit();

                // Unlike the other branches, nothing is set and 0 is returned when no standard
                // density is passed. Fun_q_MainFunction always passes one.
                if (oilStandardDensity != null)
                {
                    c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;                   
                    c251.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;
                    c251.GetInput("StdDensity").Value = (double)oilStandardDensity;
                    c251.GetInput("Vapour").Value = (double)GetInput("Pe").InputUnit;
                    c251.GetInput("Thermal").Value = (double)GetInput("Thermal").InputUnit;
                    result = (double)c251.GetOutput("Density").OutputUnit;
                }
            }
            else if (calc.GetOption("API1980").BoolValue)
            {
                // API1980 goes through c023, solving for density with automatic density range.
                // Product group, standard temperature and precision ids are copied across by name.
                c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;

                IOption prodO = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();

                c023.GetOptionGroup("ProductGroup").GetOption(prodO.Id).Value = true;

                IOption stdO = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(stdO.Id).Value = true;

                IOption prec = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();

                c023.GetOptionGroup("Precision").GetOption(prec.Id).Value = true;

                // The Boolean VapPress option becomes the sub-calculator's "Include" flag; Pe is
                // passed as equilibrium pressure either way.
                c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                c023.AllInputsToSiUnit();

                c023.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;
                c023.GetInput("T").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;
                c023.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double)GetInput("K2").InputUnit;
                c023.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                c023.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                result = (double)c023.GetOutput("Density").OutputUnit;
            }
            else if (calc.GetOption("Table24").BoolValue)
            {
                // Table 24 goes through c303, which is set to take density input and solve for
                // density. Its rounding group uses "Full" and "Rounding", chosen here from this
                // calculation's Precision group.
                c303.GetOptionGroup("Solve").GetOption("Density").Value = true;
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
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

                c303.GetInput("EqPress").Value = (double)GetInput("Pe").InputUnit;
                c303.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;
                c303.GetInput("Temp").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;
                c303.GetInput("StdDen").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                result = (double)c303.GetOutput("Density").OutputUnit;
            }
            else if (calc.GetOption("Table54API").BoolValue) //C012
            {
                // Table 54 with API goes through c012, with automatic density range, copied
                // precision and the vapour pressure flag.
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                
                IOption prec = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();

                c012.GetOptionGroup("Precision").GetOption(prec.Id).Value = true;
                c012.AllInputsToSiUnit();
                c012.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c012.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                c012.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;
                c012.GetInput("T").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;

                result = (double)c012.GetOutput("Density").OutputUnit;
            }
            else if (calc.GetOption("Table54IP").BoolValue) //C019
            {
                // Table 54 with IP goes through c019, configured like the c012 branch but with no
                // density range setting.
                c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                IOption prec = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();

                c019.GetOptionGroup("Precision").GetOption(prec.Id).Value = true;
                c019.AllInputsToSiUnit();
                c019.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c019.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                c019.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;
                c019.GetInput("T").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;

                result = (double)c019.GetOutput("Density").OutputUnit;
            }
            else if (calc.GetOption("IP").BoolValue) //c022
            {
                // IP Paper 2 goes through c022, copying product group, standard temperature and
                // precision like the API1980 branch. Unlike that branch, it passes no K0 to K2
                // inputs.
                c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                IOption prodO = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(prodO.Id).Value = true;

                IOption stdO = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();

                c022.GetOptionGroup("StdTemp").GetOption(stdO.Id).Value = true;

                IOption prec = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();

               
                c022.GetOptionGroup("Precision").GetOption(prec.Id).Value = true;
                c022.AllInputsToSiUnit();
                c022.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c022.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                c022.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;
                c022.GetInput("T").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;

                result = (double)c022.GetOutput("Density").OutputUnit;
            }
            else if (calc.GetOption("TP25").BoolValue) //c295
            {
                // TP25 goes through c295. The VapPress2 id is copied by name, and "Full" precision
                // maps to "FullPrec" while anything else maps to "FullRound".
                c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;

                IOption vpO = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("VapPress").GetOption(vpO.Id).Value = true;

                if(GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                c295.AllInputsToSiUnit();

                // Pe is written as the sub-calculator's vapour pressure in both "Include" and
                // "Calculated" modes; the copied option decides how c295 uses it.
                c295.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;
                c295.GetInput("DensityCon").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                c295.GetInput("Temp").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;
                c295.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;

                result = (double)c295.GetOutput("Density").OutputUnit;
            }
            else if (calc.GetOption("TP27").BoolValue) //c296
            {
                // TP27 goes through c296, configured like TP25 plus the three-way standard
                // temperature copied from StdTemp2.
                c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
             
                IOption vpO = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(vpO.Id).Value = true;

                IOption stdO = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(stdO.Id).Value = true;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }


                c296.AllInputsToSiUnit();

                c296.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;
                c296.GetInput("DensityCon").Value = oilStandardDensity != null ? (double)oilStandardDensity : (double)GetInput("Po_std").InputUnit;
                c296.GetInput("Temp").Value = temperature != null ? (double)temperature : (double)GetInput("Tm").InputUnit;
                c296.GetInput("Pressure").Value = pressure != null ? (double)pressure : (double)GetInput("Pm").InputUnit;

                result = (double)c296.GetOutput("Density").OutputUnit;
            }

            // If no Calc option is selected, no branch runs and 0 is returned. The model then
            // divides by a zero oil density at the meter.
            return result;  
        }
    }
}
