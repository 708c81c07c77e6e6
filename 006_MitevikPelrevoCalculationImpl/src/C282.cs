/*
 * Combines five sub-calculations into one cone-meter calculation. The SolveFor choice decides
 * which main sub-calculation runs: c272 when solving for flow, c274 for cone diameter, and c273
 * for differential pressure. c261 and c262 supply the volume, energy and density values that this
 * class shows for gas and for liquid. Every intermediate and output is a delegate that, on each
 * read, copies the current options and inputs into the matching sub-calculation and returns its
 * named value. In Flow mode c261 and c262 take their mass input from the C272qm output, so reading
 * them first runs c272.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Holds no numeric logic of its own. The Init overrides declare everything by string id, the
    /// Configure methods push that state into the sub-calculation fields, and the private getters
    /// read results back.
    /// </summary>
    public class C282 : Calculation
    {
        public const string CalcTitle = "ISO 5167/McCrometer Cone Calculations";

        public const string CalcCRef = "C282";

        public const string CalcFRef = "F080";

        public const string CalcKRef = "K217";

        public const int CalcRevision = 1;

        /// <summary>
        /// The constructor parses this with an en-GB culture, so the text is read day first, then
        /// month, then year, whatever culture the host is running under.
        /// </summary>
        public const string CalcLastModified = "06/11/2013";

        /// <summary>
        /// These sub-calculation instances are long-lived and shared by every delegate in the
        /// class. ConfigureC261 and ConfigureC262 overwrite their option and input state in place
        /// on each read. Their state therefore matches whatever the most recent configuring read
        /// wrote.
        /// </summary>
        C261 c261 = new C261();
        C262 c262 = new C262();

        /// <summary>
        /// Each read configures only one of these three, chosen by SolveFor in
        /// ConfigureMainSubCalc. Flow drives c272, Cone drives c274, and anything else falls
        /// through to c273.
        /// </summary>
        C272 c272 = new C272();
        C273 c273 = new C273();
        C274 c274 = new C274();

        /// <summary>
        /// Copies the identification constants into the base-class properties, so every instance
        /// reports the same title, references, revision and modification date.
        /// </summary>
        public C282()
        {
            Title = CalcTitle;

            CRef = CalcCRef;

            FRef = CalcFRef;

            KRef = CalcKRef;

            Revision = CalcRevision;

            // Passing false as the second CultureInfo argument ignores any user overrides of the
            // en-GB settings. The day/month order of the parse therefore does not change from
            // machine to machine.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Registers every option group under a string id. InitActivations, the Configure methods
        /// and the two Get*Particular helpers later look groups and options up by these ids, so
        /// renaming an id here needs matching edits in all of those places.
        /// </summary>
        protected override void InitOptionGroups()
        {
            //solve for
            var solveForOptnGp = AddOptionGroup(OptionGroupType.Radio, "SolveFor", "Solve for", true);
            // ConfigureMainSubCalc, ConfigureC262 and GetParticularC262Output test these three
            // options to choose which sub-calculation to drive and where the mass input comes
            // from. InitActivations hangs most other groups, inputs and results off one of them.
            solveForOptnGp.AddOption("Flow", true, true, "Flow rate");
            solveForOptnGp.AddOption("Cone", false, true, "Cone diameter");
            solveForOptnGp.AddOption("Differ", false, true, "Differential pressure");

            //fluid
            var oFlowOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
            // Both fluid options share the same handler, which relabels rhoInput and the
            // C262Density intermediate. The handler looks both of them up by id, so it must not
            // fire before InitInputs and InitIntermediates have created them.
            oFlowOptnGp.AddOption("GasOptn", true, true, "Gas").PropertyChanged += FluidOption_PropertyChanged;
            oFlowOptnGp.AddOption("LiquidOptn", false, true, "Liquid").PropertyChanged += FluidOption_PropertyChanged;

            //discharge coefficient
            var oDisChargeOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient", true);
            // The selected option's id is copied unchanged into the sub-calculations' o_c_CdOptnGp
            // group. The ids UserEntOptn and ReynoldOptn must therefore also exist there.
            oDisChargeOptnGp.AddNamedOption("UserEntOptn", "User entered", true);
            oDisChargeOptnGp.AddNamedOption("ReynoldOptn", "Variable with Reynold's number", false);

            // Integer group with a single option whose value starts at 5. ConfigureMainSubCalc
            // reads it as Options[0] and copies its value into each main sub-calculation. In
            // InitActivations the option also activates the RInput and CInput multiple-value
            // inputs.
            var oDisChargeCoeffValOptnGp = AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false);
            oDisChargeCoeffValOptnGp.AddNamedOption("nOptn", "No. of data points", 5);

            //cone type
            var oCOptnGp = AddOptionGroup(OptionGroupType.Radio, "ConeTypeOptnGp", "Cone Type", true);
            // The V-cone option activates the standard version group. The two values are also
            // copied one by one into the cone type or meter type group of whichever main
            // sub-calculation is running.
            oCOptnGp.AddNamedOption("VconeOptn", "V-cone", true);
            oCOptnGp.AddNamedOption("WaferConeOptn", "Wafer cone");

            //standard version
            var oStd1OptnGp = AddOptionGroup(OptionGroupType.Radio, "o_Std1OptnGp", "Standard version", false);
            // The selected id is copied by id into the main sub-calculations. BetaRatioWarning
            // also reads it to choose between the 0.8 and 0.84 limits.
            oStd1OptnGp.AddNamedOption("2000Optn", "2000", true);
            oStd1OptnGp.AddNamedOption("2005Optn", "2005");

            //calculate for
            var calcForOptnGp= AddOptionGroup(OptionGroupType.MultipleOption, "CalcFor", "Calculate for", false);
            // This is a multiple-option group, so several flags can be set at once. The Configure
            // methods read each flag on its own rather than taking the first true option. Mass in
            // air stays inactive until the Mass option activates it for liquids.
            calcForOptnGp.AddOption("Mass", true, true);
            calcForOptnGp.AddOption("Observed", false, true, "Observed volume");
            calcForOptnGp.AddOption("Standard", false, true, "Standard volume");
            calcForOptnGp.AddOption("Normal", false, true, "Normal volume");
            calcForOptnGp.AddOption("Energy", false, true);
            calcForOptnGp.AddOption("Mass in air", false, false);

            //expansibility factor
            var oEOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor", false);
            // The selection is copied by id into c272 and c273. In InitActivations, CalcOptn
            // activates the isentropic exponent input and the gas option activates the E1 input
            // under UserEntOptn.
            oEOptnGp.AddNamedOption("UserEntOptn", "User entered");
            oEOptnGp.AddNamedOption("CalcOptn", "Calculated", true);

            // For gas with DownstrmOptn, T3Input is used and c261 gets the C272T1 intermediate as
            // its temperature instead of the raw T1Input.
            var oTempOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature", false);
            oTempOptnGp.AddNamedOption("UpstrmOptn", "Upstream (T1)", true);
            oTempOptnGp.AddNamedOption("DownstrmOptn", "Downstream (T3)");

            //temperature referral method
            var oTRoptnGp = AddOptionGroup(OptionGroupType.Radio, "o_T_ROptnGp", "Temperature referral", false);
            // c272 names its matching group o_T_RefOptnGp with an option IsentropicOptn.
            // ConfigureMainSubCalc therefore maps this group explicitly instead of copying by id.
            oTRoptnGp.AddNamedOption("IsenOptn", "Isentropic", true);
            oTRoptnGp.AddNamedOption("IsenthaOptn", "Isenthalpic");

            //joule-thomson coefficient
            var oJToptnGp = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule-Thomson coefficient", false);
            // When CalcOptn is selected for a gas, DownstreamTempWarning and LinePressureWarning
            // start checking T3Input and P1Input against their limits.
            oJToptnGp.AddNamedOption("UserEntOptn", "User entered", true);
            oJToptnGp.AddNamedOption("CalcOptn", "Calculated");

            var oDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density", false);
            // Under DownstrmOptn, c261 and the density helper take the C272rho intermediate in
            // place of rhoInput. The option also activates rhoDInput.
            oDenOptnGp.AddNamedOption("UpstrmOptn", "Upstream (P1)", true);
            oDenOptnGp.AddNamedOption("DownstrmOptn", "Downstream (P2)");

            //denCorrMethOptnGp
            var oDenCorrMethOptnGp = AddOptionGroup(OptionGroupType.Radio, "DenCorrMethOptnGp", "Density referral", false);
            // ConfigureMainSubCalc copies the selected id into c272's MethOptnGp group, not into a
            // group of the same name.
            oDenCorrMethOptnGp.AddNamedOption("IsenOptn", "Isentropic", true);
            oDenCorrMethOptnGp.AddNamedOption("IsenthaOptn", "Isenthalpic");

            var oCalValOptnGp = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value", false);
            // ConfigureC261 copies this by id. ConfigureC262 maps it to c262's CalVal group, with
            // VolBOptn becoming Vol and anything else becoming Mass.
            oCalValOptnGp.AddNamedOption("VolBOptn", "Volume based");
            oCalValOptnGp.AddNamedOption("MassBOptn", "Mass based", true);

            //method
            var oMethOptnGp = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Method", false);
            // ConfigureC261 copies this into c261's MethOptnGp, except in the Observed-only case
            // where it forces DensityOptn.
            oMethOptnGp.AddNamedOption("DensityOptn", "Density", true);
            oMethOptnGp.AddNamedOption("VolCorrFacOptn", "Volume correction factor");

            //volume correction factor
            var oVCFOptnGp = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor", false);
            // Copied by id into c261. CalcOptn activates the base and normal PTZ inputs, and
            // UserEntOptn activates the user VCF inputs.
            oVCFOptnGp.AddNamedOption("UserEntOptn", "User entered", true);
            oVCFOptnGp.AddNamedOption("CalcOptn", "Calculated");

            //standard density
            var oStandardDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
            // RelDen activates the air density and relative density inputs and the C261psOutput
            // intermediate. User activates StandardDen.
            oStandardDenOptnGp.AddOption("User", true, true, "User entered");
            oStandardDenOptnGp.AddOption("RelDen", false, true, "Input as relative density");

            //calculate from
            var oCalculateFrom = AddOptionGroup(OptionGroupType.Radio, "From", "Calculate from", false);
            // This group is only activated when solving for cone diameter or differential
            // pressure. It says which flow quantity the user supplies, and the selected id is
            // copied into c262's From group.
            oCalculateFrom.AddOption("Mass", true, true);
            oCalculateFrom.AddOption("Observed", false, true, "Observed volume");
            oCalculateFrom.AddOption("Standard", false, true, "Standard volume");
            oCalculateFrom.AddOption("Normal", false, true, "Normal volume");

            //line density
            var oLineDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "LineDen", "Line density", false);
            // c262 gets the LineDen selection by id only for liquids; gas always gets User. A
            // Calculated selection makes ConfigureMainSubCalc fetch the line density from a new
            // C262 instance.
            oLineDenOptnGp.AddOption("User", true, true, "User entered");
            oLineDenOptnGp.AddOption("Calculated", false, true);

            // Copied by id into c262. When solving Cone or Differ for a gas, the Configure code
            // overrides it to User.
            var oStdDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard density", false);
            oStdDenOptnGp.AddOption("User", true, true, "User entered");
            oStdDenOptnGp.AddOption("Calculated", false, true);

            //density calculation method
            var oDenCal = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density calculation", false);
            // The selected id is copied into c262's DenCal group. Each method activates its own
            // set of sub-groups in InitActivations. The three user-entered methods do not activate
            // P1Input.
            oDenCal.AddOption("IP", true, true, "IP Paper II");
            oDenCal.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
            oDenCal.AddOption("APITab54", false, true, "API 1984-86/Table 54");
            oDenCal.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
            oDenCal.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
            oDenCal.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
            oDenCal.AddOption("UserVCF", false, true, "User entered VCF");
            oDenCal.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
            oDenCal.AddOption("UserRD", false, true, "User entered specific gravity");

            // Only the APIGPA method activates this group and Precision2. The IP and API table
            // methods use the VapPress and Precision groups instead. ConfigureC262 copies both
            // pairs whatever is active.
            var oVapPressOptnGp = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure", false);
            oVapPressOptnGp.AddOption("Include", true, true, "User entered");
            oVapPressOptnGp.AddOption("Calculated", false, true, "Calculated using TP-15");

            var oPrecisionOptnGp = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision", false);
            oPrecisionOptnGp.AddOption("FullPrec", true, true, "Full precision");
            oPrecisionOptnGp.AddOption("FullRound", false, true, "Full rounding");
            oPrecisionOptnGp.AddOption("InputsOnly", false, true, "Rounding of inputs");

            //include vap or not
            var oVapPressOptnGp2 = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour pressure", false);
            // Single checkbox. Its bool is copied straight into c262's VapPress option, and it
            // activates EqPress when a density is calculated.
            oVapPressOptnGp2.AddOption("VapPress", false, true, "Include");


            // Uses the overload without a display label. The Rounding/Full selection is copied to
            // c262 by id like the other radio groups.
            var oPrecisionOptnGp2 = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            oPrecisionOptnGp2.AddOption("Rounding", true, true);
            oPrecisionOptnGp2.AddOption("Full", false, true);

            // Only APIDenRef04 activates this group. Its User option activates the Thermal input.
            var oComGrpOptnGp = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity group", false);
            oComGrpOptnGp.AddOption("Crude", true, true, "Crude Oil");
            oComGrpOptnGp.AddOption("Fuel", false, true, "Fuel Oils");
            oComGrpOptnGp.AddOption("Jet", false, true, "Jet Fuels");
            oComGrpOptnGp.AddOption("Trans", false, true, "Transition Zone");
            oComGrpOptnGp.AddOption("Gas", false, true, "Gasolines");
            oComGrpOptnGp.AddOption("Lube", false, true, "Lubricating Oil");
            oComGrpOptnGp.AddOption("User", false, true, "User entered");

            // Activated by IP and APIDenRef84. Its Other option activates the K0, K1 and K2
            // inputs.
            var oProdOptnGp = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product group", false);
            oProdOptnGp.AddOption("Crude", true, true, "Crude Oil");
            oProdOptnGp.AddOption("Gas", false, true, "Gasoline Napthenes");
            oProdOptnGp.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
            oProdOptnGp.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
            oProdOptnGp.AddOption("Diesel", false, true, "Diesel and heating oil");
            oProdOptnGp.AddOption("Lube", false, true, "Lubricating oil");
            oProdOptnGp.AddOption("Other", false, true);

            // StdTemp offers two standard temperatures and is used by IP and APIDenRef84. StdTemp2
            // adds 20C and is used by APIDenRef04, APIGPA and UserRD. Both groups are copied to
            // c262 by id.
            var oStandardTempOptnGp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature", false);
            oStandardTempOptnGp.AddOption("15C", true, true, "15°C");
            oStandardTempOptnGp.AddOption("60F", false, true, "60°F");

            var oStandardTempOptnGp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard temperature", false);
            oStandardTempOptnGp2.AddOption("15C", true, true, "15°C");
            oStandardTempOptnGp2.AddOption("20C", false, true, "20°C");
            oStandardTempOptnGp2.AddOption("60F", false, true, "60°F");

            // Copied to c262 by id. APITab54 and APIDenRef84 activate it.
            var oDenRangeOptnGp = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density range", false);
            oDenRangeOptnGp.AddOption("Auto", true, true);
            oDenRangeOptnGp.AddOption("350", false, true, "350 to 637 kg/m³");
            oDenRangeOptnGp.AddOption("637", false, true, "637 to 1074 kg/m³");

            // Copied to c262 by id. APITab54 and APIDenRef84 activate it along with DenRange.
            var oUnitOptnGp = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
            oUnitOptnGp.AddOption("Metric", true);
            oUnitOptnGp.AddOption("US Customary");
        }

        /// <summary>
        /// Runs on any property change of either fluid option. It does not check e.PropertyName and
        /// does not care which option sent the event. The labels depend only on GasOptn's current
        /// BoolValue, so repeated calls give the same result.
        /// </summary>
        private void FluidOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input rhoInput = GetInput("rhoInput");
            Output density = GetIntermediate("C262Density");

            // Gas gives both items the label Upstream density. Liquid gives both Liquid density,
            // replacing the Line density label set when they were added.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                rhoInput.Name = "Upstream density";
                density.Name = "Upstream density";
            }
            else
            {
                rhoInput.Name = "Liquid density";
                density.Name = "Liquid density";
            }
        }

        /// <summary>
        /// Registers every input with a group, id, label, default, unit type and default unit. A
        /// few overloads also take a warning delegate that returns an empty string when there is
        /// nothing to report.
        /// </summary>
        protected override void InitInputs()
        {
            //pipe data
            AddInput("Pipe data", "DuInput", "Pipe diameter", 0.0, true, new UTLength() as Mitevik.UnitConverter.UnitTypeBase, LengthUnits.m, null);
            // The pipe inputs are copied under the same ids into whichever of c272, c273 or c274
            // runs.
            AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient", 0.0, true, new UTPerTemperature() as Mitevik.UnitConverter.UnitTypeBase, PerTemperatureUnits.Celcius, null);
            AddInput("Pipe data", "TDcInput", "Pipe calibration temperature", 20, true, new UTTemperature() as Mitevik.UnitConverter.UnitTypeBase, TemperatureUnits.Celcius, null);

            //flow element data
            AddInput("Flow element data", "duInput", "Cone diameter", 0.0, false, new UTLength() as Mitevik.UnitConverter.UnitTypeBase, LengthUnits.m, null);
            // duInput goes to c272 as duInput and to c273 as duInputC. c274 gets only the cone
            // temperature coefficient and calibration temperature, because cone diameter is its
            // C274duC output.
            AddInput("Flow element data", "alphadInput", "Cone temperature coefficient", 0.0, true, new UTPerTemperature() as Mitevik.UnitConverter.UnitTypeBase, PerTemperatureUnits.Celcius, null);
            AddInput("Flow element data", "TdcInput", "Cone calibration temperature", 20, true, new UTTemperature() as Mitevik.UnitConverter.UnitTypeBase, TemperatureUnits.Celcius, null);

            //process data
            AddInput("Process data", "u1Input", "Dynamic viscosity", 0.0, false, new UTViscosity() as Mitevik.UnitConverter.UnitTypeBase, ViscosityUnits.Pas, null);
            // deltaPInput is passed to c272 and c274. c273 does not get it, because its result is
            // the C273deltap output.
            AddInput("Process data", "deltaPInput", "Differential pressure", 0.0, false, new UTPressure() as Mitevik.UnitConverter.UnitTypeBase, PressureUnits.kPa, null);
            AddInput("Process data", "T1Input", "Upstream temperature", 20, false, new UTTemperature() as Mitevik.UnitConverter.UnitTypeBase, TemperatureUnits.Celcius, null);
            // This overload repeats the group name and attaches DownstreamTempWarning. The warning
            // stays empty unless the fluid is gas and the Joule-Thomson coefficient is calculated.
            AddInput("Process data", "Process data", "T3Input", "Downstream temperature", 20, false, new UTTemperature() as Mitevik.UnitConverter.UnitTypeBase, TemperatureUnits.Celcius, DownstreamTempWarning);

            AddInput("Process data", "uJTInput", "Joule thomson coefficient", 0.0, false, new UTTemperaturePerPressure() as Mitevik.UnitConverter.UnitTypeBase, TemperaturePerPressureUnits.KperPa, null);
            AddInput("Process data", "EqPress", "Vapour pressure", 0, false, new UTPressure() as Mitevik.UnitConverter.UnitTypeBase, PressureUnits.Pa, null);
            // Attaches LinePressureWarning. The value is also passed to all three main
            // sub-calculations, to c261 as PInput, and to c262 as C262Pressure.
            AddInput("Process data", "Process data", "P1Input", "Upstream pressure", 0.0, false, new UTPressure() as Mitevik.UnitConverter.UnitTypeBase, PressureUnits.psig, LinePressureWarning);
            // The label set here is replaced by FluidOption_PropertyChanged. ConfigureMainSubCalc
            // uses the value as the fallback density whenever neither c262 nor c261 supplies one.
            AddInput("Process data", "rhoInput", "Line density", 0.0, false, new UTDensity() as Mitevik.UnitConverter.UnitTypeBase, DensityUnits.Kgperm3, null);
            AddInput("Process data", "StandardDen", "Standard density", 0.0, false, new UTStandardDensity() as Mitevik.UnitConverter.UnitTypeBase, StandardDensityUnits.Kgperm3, null);
            AddInput("Process data", "NormDen", "Normal density", 0.0, false, new UTNormalDensity() as Mitevik.UnitConverter.UnitTypeBase, NormalDensityUnits.Kgperm3, null);
            AddInput("Process data", "rhoDInput", "Downstream density", 0.0, false, new UTDensity() as Mitevik.UnitConverter.UnitTypeBase, DensityUnits.Kgperm3, null);
            // Unlike most process inputs it has a nonzero default. ConfigureC261 and
            // GetC261DensityIntermediate pass it to c261 as pAirInput.
            AddInput("Process data", "pAirInput", "Density of air", 1.22541, false, new UTDensity() as Mitevik.UnitConverter.UnitTypeBase, DensityUnits.Kgperm3, null);
            AddInput("Process data", "RD", "Relative density", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Process data", "E1Input", "Expansibility factor", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar);
            AddInput("Process data", "kInput", "Isentropic exponent", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Process data", "Z1Input", "Upstream compressibility", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Process data", "Z3Input", "Downstream compressibility", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Process data", "Thermal", "Thermal expansion coefficient", 0.0, false, new UTPerTemperature() as Mitevik.UnitConverter.UnitTypeBase, PerTemperatureUnits.Kelvin, null);
            // When solving Cone or Differ with From set to Mass, this value goes straight to the
            // main sub-calculation's qmInput. It also goes to c261 and c262 whenever SolveFor is
            // not Flow.
            AddInput("Process data", "Mass", "Mass flow rate", 0, false, new UTMassPerTime() as Mitevik.UnitConverter.UnitTypeBase, MassPerTimeUnits.KgPers, null);
            AddInput("Process data", "Observed", "Observed volume flow rate", 0.0, false, new UTVolumePerTime() as Mitevik.UnitConverter.UnitTypeBase, VolumePerTimeUnits.m3perhr, null);
            AddInput("Process data", "Standard", "Standard volume flow rate", 0.0, false, new UTStandardVolumePerTime() as Mitevik.UnitConverter.UnitTypeBase, StandardVolumePerTimeUnits.m3perhr, null);
            AddInput("Process data", "Normal", "Normal volume flow rate", 0.0, false, new UTNormalVolumePerTime() as Mitevik.UnitConverter.UnitTypeBase, NormalVolumePerTimeUnits.m3perhr, null);

            //corrections
            AddInput("Corrections", "VCF", "Volume correction factor", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            // Each correction input is copied to c261 or c262 under a matching or C262-prefixed
            // id. Which ones are active depends on the VCF and DenCal choices.
            AddInput("Corrections", "VCFslInput", "Volume correction factor from standard to line density", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Corrections", "VCFnlInput", "Volume correction factor from normal to line density", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Corrections", "VCFsnInput", "Volume correction factor from standard to normal density", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Corrections", "CTL", "Temperature correction factor", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("Corrections", "CPL", "Pressure correction factor", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);

            //ptz
            AddInput("PTZ", "TbInput", "Base temperature", 0.0, false, new UTTemperature() as Mitevik.UnitConverter.UnitTypeBase, TemperatureUnits.Celcius, null);
            // The base and normal temperature, pressure and compressibility values are copied one
            // to one into c261. The VCF CalcOptn activates them for the chosen CalcFor quantities.
            AddInput("PTZ", "PbInput", "Base pressure", 0.0, false, new UTPressure() as Mitevik.UnitConverter.UnitTypeBase, PressureUnits.psig, null);
            AddInput("PTZ", "ZbInput", "Base compressibilty", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);
            AddInput("PTZ", "TnInput", "Normal temperature", 0.0, false, new UTTemperature() as Mitevik.UnitConverter.UnitTypeBase, TemperatureUnits.Celcius, null);
            AddInput("PTZ", "PnInput", "Normal pressure", 0.0, false, new UTPressure() as Mitevik.UnitConverter.UnitTypeBase, PressureUnits.psig, null);
            AddInput("PTZ", "ZnInput", "Normal compressibilty", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);

            //calorific value
            AddInput("Calorific value", "CVvolInput", "Real calorific value", 0.0, false, new UTEnergyPerStandardVolume() as Mitevik.UnitConverter.UnitTypeBase, EnergyPerStandardVolumeUnits.MJperm3, null);
            // The volume-based and mass-based calorific values go to both c261 and c262.
            // CalValOptnGp activates one of them.
            AddInput("Calorific value", "CVmassInput", "Calorific value", 0.0, false, new UTEnergyPerMass() as Mitevik.UnitConverter.UnitTypeBase, EnergyPerMassUnits.MJperKg, null);

            //K0-K2 and SG for std density calc
            AddInput("Inputs", "K0", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar);
            // K0 to K2 use the label-less overload. c262 receives them as C262K0 to C262K2.
            // ProdGroup's Other option activates them.
            AddInput("Inputs", "K1", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar);
            AddInput("Inputs", "SG", "Specific gravity", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);

            //discharge coefficient
            AddInput("Discharge coefficient", "CdInput", "Discharge coefficient", 0.0, false, new UTScalar() as Mitevik.UnitConverter.UnitTypeBase, ScalarUnits.Scalar, null);

            // RInput and CInput hold several values. Their Multiples collections are assigned
            // across to the running main sub-calculation rather than copied value by value.
            AddInput("Certified Reynold's number", "RInput", "Certified Reynold's number", 0, false, new UTFactor() as Mitevik.UnitConverter.UnitTypeBase, FactorUnits.Decimal, null);
            GetInput("RInput").UseIndexForMultipleName = true;

            AddInput("Certified discharge coefficient", "CInput", "Certified discharge coefficient", 0, false, new UTFactor() as Mitevik.UnitConverter.UnitTypeBase, FactorUnits.Decimal, null);
            GetInput("CInput").UseIndexForMultipleName = true;

            // Each sub-calculation instance has its inputs switched to SI units once, before any
            // Configure method writes into them. The new instances built in
            // GetC261DensityIntermediate and GetParticularC262Output repeat this call.
            c261.AllInputsToSiUnit();
            c262.AllInputsToSiUnit();

            c272.AllInputsToSiUnit();
            c273.AllInputsToSiUnit();
            c274.AllInputsToSiUnit();
        }

        /// <summary>
        /// No constants are used here. Every fixed value lives in the sub-calculations or in the
        /// warning limits.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Each intermediate wraps a lambda around one of the Get*Intermediate helpers, so nothing
        /// is stored here. Every read reconfigures the owning sub-calculation and takes its current
        /// value. InitActivations keeps each sub-calculation's intermediates active only under the
        /// SolveFor choice that configures it.
        /// </summary>
        protected override void InitIntermediates()
        {
            //Sub Calcs

            var c272T1 = AddIntermediate("Intermediates", "C272T1", "Upstream temperature", new Func<double>(() => { return GetC272Intermediate("T1"); }), false, new UTTemperature(), TemperatureUnits.Kelvin, null);

            // This is the only C272 intermediate registered with true in the flag position; all
            // the others pass false.
            var C272d = AddIntermediate("Intermediates", "C272d", "Corrected cone diameter", new Func<double>(() => { return GetC272Intermediate("d"); }), true, new UTLength(), LengthUnits.m);
            var C272D = AddIntermediate("Intermediates", "C272D", "Corrected pipe diameter", new Func<double>(() => { return GetC272Intermediate("D"); }), false, new UTLength(), LengthUnits.m);


            // This overload repeats the group name and attaches BetaRatioWarning. The same is done
            // for C274beta.
            var C272beta = AddIntermediate("Intermediates", "Intermediates", "C272beta", "Beta ratio", new Func<double>(() => { return GetC272Intermediate("beta"); }), false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWarning);

            var C272deltaW = AddIntermediate("Intermediates", "C272deltaW", "Pressure loss", new Func<double>(() => { return GetC272Intermediate("deltaW"); }), false, new UTPressure(), PressureUnits.Pa, null);
            var C272uJT = AddIntermediate("Intermediates", "C272uJT", "Joule-Thomson coefficient", new Func<double>(() => { return GetC272Intermediate("uJT"); }), false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperPa, null);



            var C272rho = AddIntermediate("Intermediates", "C272rho", "Density", new Func<double>(() => { return GetC272Intermediate("rho"); }), false, new UTDensity(), DensityUnits.Kgperm3, null);

            var C272E1 = AddIntermediate("Intermediates", "C272E1", "Expansibility factor", new Func<double>(() => { return GetC272Intermediate("E1"); }), false, new UTScalar(), ScalarUnits.Scalar, null);

            var C272Cd = AddIntermediate("Intermediates", "C272Cd", "Discharge coefficient", new Func<double>(() => { return GetC272Intermediate("Cd"); }), false, new UTScalar(), ScalarUnits.Scalar, null);

            var C272ReD = AddIntermediate("Intermediates", "C272ReD", "Reynold's number", new Func<double>(() => { return GetC272Intermediate("ReD"); }), false, new UTScalar(), ScalarUnits.Scalar, null);

            // The ids contain a hyphen, and InitActivations must look them up with exactly the
            // same string.
            var C273d_throat = AddIntermediate("Intermediates", "C273d-throat", "Corrected cone diameter", new Func<double>(() => { return GetC273Intermediate("d-throat"); }), false, new UTLength(), LengthUnits.m);
            var C273D = AddIntermediate("Intermediates", "C273D", "Corrected pipe diameter", new Func<double>(() => { return GetC273Intermediate("D"); }), false, new UTLength(), LengthUnits.m);

            var C273Cd = AddIntermediate("Intermediates", "C273Cd", "Discharge coefficient", new Func<double>(() => { return GetC273Intermediate("Cd"); }), false, new UTScalar(), ScalarUnits.Scalar, null);

            var C273Re = AddIntermediate("Intermediates", "C273Re", "Reynold's number", new Func<double>(() => { return GetC273Intermediate("Re"); }), false, new UTScalar(), ScalarUnits.Scalar, null);

            var C273B = AddIntermediate("Intermediates", "C273B", "Beta ratio", new Func<double>(() => { return GetC273Intermediate("B"); }), false, new UTScalar(), ScalarUnits.Scalar, null);



            var C274d_cone = AddIntermediate("Intermediates", "C274d-cone", "Corrected cone diameter", new Func<double>(() => { return GetC274Intermediate("d-cone"); }), false, new UTLength(), LengthUnits.m);
            var C274D = AddIntermediate("Intermediates", "C274D", "Corrected pipe diameter", new Func<double>(() => { return GetC274Intermediate("D"); }), false, new UTLength(), LengthUnits.m);




            var C274beta = AddIntermediate("Intermediates", "Intermediates", "C274beta", "Beta ratio", new Func<double>(() => { return GetC274Intermediate("beta"); }), false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWarning);
            var C274Cd = AddIntermediate("Intermediates", "C274Cd", "Discharge coefficient", new Func<double>(() => { return GetC274Intermediate("Cd"); }), false, new UTScalar(), ScalarUnits.Scalar, null);
            var C274E1 = AddIntermediate("Intermediates", "Intermediates", "C274E1", "Expansibility factor", new Func<double>(() => { return GetC274Intermediate("E1"); }), false, new UTScalar(), ScalarUnits.Scalar, null);


            var C274Re = AddIntermediate("Intermediates", "C274Re", "Reynold's number", new Func<double>(() => { return GetC274Intermediate("Re"); }), false, new UTScalar(), ScalarUnits.Scalar, null);
            var C274deltaW = AddIntermediate("Intermediates", "C274deltaW", "Permanent pressure loss", new Func<double>(() => { return GetC274Intermediate("deltaW"); }), false, new UTPressure(), PressureUnits.Pa, null);



            // The three C261 VCF intermediates are activated only for gas when the VCF method is
            // calculated and a matching standard, normal or energy quantity is chosen.
            var C261slVCF = AddIntermediate("Intermediates", "C261slVCFOutput", "Volume correction factor from standard to line density", new Func<double>(() => { return GetC261Intermediate("slVCFOutput"); }), false, new UTScalar(), ScalarUnits.Scalar, null);
            var C261nlVCF = AddIntermediate("Intermediates", "C261nlVCFOutput", "Volume correction factor from normal to line density", new Func<double>(() => { return GetC261Intermediate("nlVCFOutput"); }), false, new UTScalar(), ScalarUnits.Scalar, null);
            var C261snVCF = AddIntermediate("Intermediates", "C261snVCFOutput", "Volume correction factor from standard to normal density", new Func<double>(() => { return GetC261Intermediate("snVCFOutput"); }), false, new UTScalar(), ScalarUnits.Scalar, null);

            // ConfigureMainSubCalc tests this intermediate's IsActive flag to decide whether
            // c272's density should come from a new C261 instance.
            var C261p = AddIntermediate("Intermediates", "C261pOutput", "Density", new Func<double>(() => { return GetC261Intermediate("pOutput"); }), false, new UTDensity(), DensityUnits.Kgperm3, null);
            var C261ps = AddIntermediate("Intermediates", "C261psOutput", "Standard density", new Func<double>(() => { return GetC261Intermediate("psOutput"); }), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3, null);
            var C261pn = AddIntermediate("Intermediates", "C261pnOutput", "Normal density", new Func<double>(() => { return GetC261Intermediate("pnOutput"); }), false, new UTNormalDensity(), NormalDensityUnits.Kgperm3, null);


            // FluidOption_PropertyChanged relabels this intermediate. It reads c262 through
            // ConfigureC262, while the same value for c272 is taken from a separate new C262
            // instance.
            var C262Density = AddIntermediate("Intermediates", "C262Density", "Line density", new Func<double>(() => { return GetC262Intermediate("C262Density"); }), false, new UTDensity(), DensityUnits.Kgperm3, null);
            var C262StdDensity = AddIntermediate("Intermediates", "C262StdDensity", "Standard density", new Func<double>(() => { return GetC262Intermediate("C262StdDensity"); }), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3, null);
        }

        /// <summary>
        /// Registers the results of all five sub-calculations. InitActivations decides which are
        /// shown, so only the outputs matching the SolveFor, fluid and CalcFor choices appear
        /// together.
        /// </summary>
        protected override void InitOutputs()
        {
            // In Flow mode this output is the mass source for c261's QmInput and c262's Mass
            // input. Reading any C261 or C262 value in that mode therefore runs c272 first.
            var qm = AddOutput("Flow rate", "C272qm", "Mass", new Func<double>(() => { return GetC272Output("qm"); }), false, new UTMassPerTime(), MassPerTimeUnits.KgPers, null);
            var deltapC = AddOutput("Output", "C273deltap", "Differential pressure", new Func<double>(() => { return GetC273Output("deltap"); }), false, new UTPressure(), PressureUnits.Pa, null);
            var duC = AddOutput("Output", "C274duC", "Cone diameter", new Func<double>(() => { return GetC274Output("duC"); }), false, new UTLength(), LengthUnits.m, null);

            var flowRateOutputGroup = "Flow rate";
            // These four C261 outputs are activated only for gas with the matching CalcFor flag.
            var QvOutput = AddOutput(flowRateOutputGroup, "C261QvOutput", "Observed volume", new Func<double>(() => { return GetC261Output("QvOutput"); }), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr, null);
            var QsOutput = AddOutput(flowRateOutputGroup, "C261QsOutput", "Standard volume", new Func<double>(() => { return GetC261Output("QsOutput"); }), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr, null);
            var QnOutput = AddOutput(flowRateOutputGroup, "C261QnOutput", "Normal volume", new Func<double>(() => { return GetC261Output("QnOutput"); }), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr, null);
            var QeOutput = AddOutput(flowRateOutputGroup, "C261QeOutput", "Energy", new Func<double>(() => { return GetC261Output("QeOutput"); }), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr, null);

            // C262Mass is the mass result when solving Cone or Differ from a volume. The other
            // C262 flow outputs are activated for liquids under Flow.
            var Mass = AddOutput(flowRateOutputGroup, "C262Mass", "Mass", new Func<double>(() => { return GetC262Output("Mass"); }), false, new UTMassPerTime(), MassPerTimeUnits.KgPers, null);
            var Observed = AddOutput(flowRateOutputGroup, "C262Observed", "Observed volume", new Func<double>(() => { return GetC262Output("Observed"); }), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr, null);
            var Standard = AddOutput(flowRateOutputGroup, "C262Standard", "Standard volume", new Func<double>(() => { return GetC262Output("Standard"); }), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr, null);
            var Normal = AddOutput(flowRateOutputGroup, "C262Normal", "Normal volume", new Func<double>(() => { return GetC262Output("Normal"); }), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr, null);
            var Energy = AddOutput(flowRateOutputGroup, "C262Energy", "Energy", new Func<double>(() => { return GetC262Output("Energy"); }), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr, null);
            // Only the Mass in air option activates this output, and only for liquids.
            var Qm_air = AddOutput(flowRateOutputGroup, "Qm_air", "Mass in air flow rate", new Func<double>(() => { return GetC262Output("Qm_air"); }), false, new UTMassPerTime(), MassPerTimeUnits.KgPers, null);


        }

        /// <summary>
        /// Each Activates call links a controlling option to a group, input, intermediate or
        /// output, optionally with one extra option or a list of options. Several calls on the same
        /// target give separate combinations for activating it, for example the three LineDen calls
        /// under Flow.
        /// </summary>
        protected override void InitActivations()
        {
            // The calibration data count and viscosity only matter when the discharge coefficient
            // varies with Reynolds number. The ReD and Re intermediates are gated on this same
            // option further down.
            Option reynoldOption = GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn");
            reynoldOption.Activates(GetOptionGroup("DisCoeffValOptnGp"));
            reynoldOption.Activates(GetInput("u1Input"));

            Option flowOption = GetOptionGroup("SolveFor").GetOption("Flow");
            // CalcFor is offered only when solving for flow. Under Cone and Differ the From group
            // plays the matching role.
            flowOption.Activates(GetOptionGroup("CalcFor"));

            // The expansibility and temperature location groups apply only to gas. Temperature
            // referral and Joule-Thomson also need a downstream temperature, and Joule-Thomson
            // needs the isenthalpic referral as well.
            flowOption.Activates(GetOptionGroup("o_EOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            flowOption.Activates(GetOptionGroup("o_TempOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));

            flowOption.Activates(GetOptionGroup("o_T_ROptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn")
                });

            flowOption.Activates(GetOptionGroup("o_JTOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"),
                    GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn")
                });

            flowOption.Activates(GetOptionGroup("o_DenOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));

            flowOption.Activates(GetOptionGroup("DenCorrMethOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")
                });

            // The calorific value basis only matters when Energy is among the CalcFor flags.
            flowOption.Activates(GetOptionGroup("CalValOptnGp"), GetOptionGroup("CalcFor").GetOption("Energy"));

            // MethOptnGp is offered for gas in three cases: Energy with a volume-based calorific
            // value, Standard, or Normal.
            flowOption.Activates(GetOptionGroup("MethOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Energy"),
                    GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")
                });

            flowOption.Activates(GetOptionGroup("MethOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard")
                });

            flowOption.Activates(GetOptionGroup("MethOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Normal")
                });

            // The VCF group appears only where the volume correction factor method is chosen, for
            // the same three gas cases as MethOptnGp.
            flowOption.Activates(GetOptionGroup("VCFOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Energy"),
                    GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")
                });

            flowOption.Activates(GetOptionGroup("VCFOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")
                });

            flowOption.Activates(GetOptionGroup("VCFOptnGp"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Normal"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")
                });

            // For liquids, the line density choice is offered when Mass, Observed or Standard is
            // requested. The standard density choice is offered only for Standard.
            flowOption.Activates(GetOptionGroup("LineDen"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Mass")
                });

            flowOption.Activates(GetOptionGroup("LineDen"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Observed")
                });

            flowOption.Activates(GetOptionGroup("LineDen"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard")
                });

            flowOption.Activates(GetOptionGroup("StdDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard")
                });

            flowOption.Activates(GetInput("duInput"));
            // Under Flow, the cone diameter and differential pressure are both inputs. Each of the
            // other two solve modes turns one of them into its output instead.
            flowOption.Activates(GetInput("deltaPInput"));

            flowOption.Activates(GetIntermediate("C272D"));
            flowOption.Activates(GetIntermediate("C272beta"));
            flowOption.Activates(GetIntermediate("C272deltaW"));
            // The C272rho intermediate appears only for gas with downstream density. It is the
            // value c261 receives as pInput in that case.
            flowOption.Activates(GetIntermediate("C272rho"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")
                });

            flowOption.Activates(GetIntermediate("C272E1"));
            flowOption.Activates(GetIntermediate("C272Cd"));
            // The Reynolds number result is shown only with the Reynolds-dependent discharge
            // coefficient.
            flowOption.Activates(GetIntermediate("C272ReD"), reynoldOption);
            flowOption.Activates(GetIntermediate("C272T1"),
                new List<Option> {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn")
                });

            flowOption.Activates(GetIntermediate("C272d"));
            // The Joule-Thomson result appears when the downstream temperature is referred
            // isenthalpically. Unlike the option group above, this activation does not test the
            // fluid.
            flowOption.Activates(GetIntermediate("C272uJT"),
                new List<Option>
                {
                    GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"),
                    GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn")
                });

            // The C261 density and VCF intermediates are activated only for gas with the volume
            // correction factor method. Most also need a matching CalcFor flag, and the VCF ones
            // need the calculated VCF option.
            flowOption.Activates(GetIntermediate("C261slVCFOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"),
                    GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")
                });

            flowOption.Activates(GetIntermediate("C261slVCFOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Energy"),
                    GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"),
                    GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")
                });

            flowOption.Activates(GetIntermediate("C261nlVCFOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Normal"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"),
                    GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")
                });

            flowOption.Activates(GetIntermediate("C261pOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Observed"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"),
                });

            flowOption.Activates(GetIntermediate("C261psOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")
                });

            flowOption.Activates(GetIntermediate("C261psOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Energy"),
                    GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")
                });

            flowOption.Activates(GetIntermediate("C261pnOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Normal"),
                    GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")
                });

            // The mass result is always offered under Flow. The C261 outputs are added for gas and
            // the C262 outputs for liquid, each keyed to its own CalcFor flag.
            flowOption.Activates(GetOutput("C272qm"));

            flowOption.Activates(GetOutput("C261QvOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Observed")
                });

            flowOption.Activates(GetOutput("C261QsOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard")
                });

            flowOption.Activates(GetOutput("C261QnOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Normal")
                });

            flowOption.Activates(GetOutput("C261QeOutput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                    GetOptionGroup("CalcFor").GetOption("Energy")
                });

            flowOption.Activates(GetOutput("C262Observed"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Observed")
                });

            flowOption.Activates(GetOutput("C262Standard"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Standard")
                });

            flowOption.Activates(GetOutput("C262Normal"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Normal")
                });

            flowOption.Activates(GetOutput("C262Energy"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("CalcFor").GetOption("Energy")
                });

            // Cone-diameter mode works from a known flow given through From, so it activates From
            // and the matching LineDen and StdDen combinations for liquids.
            Option coneOption = GetOptionGroup("SolveFor").GetOption("Cone");

            coneOption.Activates(GetOptionGroup("From"));

            coneOption.Activates(GetOptionGroup("LineDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Observed")
                });

            coneOption.Activates(GetOptionGroup("LineDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Standard")
                });

            coneOption.Activates(GetOptionGroup("StdDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Standard")
                });

            // deltaPInput is an input here and duInput is not, because C274duC is the result.
            coneOption.Activates(GetInput("T1Input"));
            coneOption.Activates(GetInput("deltaPInput"));
            // The isentropic exponent is activated for gas.
            coneOption.Activates(GetInput("kInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            coneOption.Activates(GetInput("StandardDen"),
                new List<Option>
                {
                    GetOptionGroup("From").GetOption("Standard"),
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn")
                });

            // rhoInput is activated for gas, or for liquid when From is Normal or Mass. For liquid
            // with Observed or Standard, the LineDen group decides through its own activations.
            coneOption.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            coneOption.Activates(GetInput("rhoInput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Normal")
                });

            coneOption.Activates(GetInput("rhoInput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Mass")
                });

            // Viscosity and every C274 intermediate are activated whenever Cone is selected.
            coneOption.Activates(GetInput("u1Input"));
            coneOption.Activates(GetIntermediate("C274D"));
            coneOption.Activates(GetIntermediate("C274d-cone"));
            coneOption.Activates(GetIntermediate("C274beta"));
            coneOption.Activates(GetIntermediate("C274Cd"));
            coneOption.Activates(GetIntermediate("C274E1"));
            coneOption.Activates(GetIntermediate("C274Re"));
            coneOption.Activates(GetIntermediate("C274deltaW"));

            // C262Mass is shown when the flow is given as a volume. With From set to Mass,
            // ConfigureMainSubCalc uses the Mass input directly and no conversion output is
            // needed.
            coneOption.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Observed"));
            coneOption.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Standard"));
            coneOption.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Normal"));

            coneOption.Activates(GetOutput("C274duC"));

            Option diffPressureOption = GetOptionGroup("SolveFor").GetOption("Differ");
            // Differential-pressure mode mirrors cone mode: it needs duInput instead of
            // deltaPInput and shows C273 results. It also offers the expansibility group for gas.
            diffPressureOption.Activates(GetOptionGroup("From"));
            diffPressureOption.Activates(GetOptionGroup("o_EOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));

            diffPressureOption.Activates(GetOptionGroup("LineDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Observed")
                });

            diffPressureOption.Activates(GetOptionGroup("LineDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Standard")
                });

            diffPressureOption.Activates(GetOptionGroup("StdDen"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Standard")
                });

            diffPressureOption.Activates(GetInput("T1Input"));
            diffPressureOption.Activates(GetInput("duInput"));
            diffPressureOption.Activates(GetInput("kInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            diffPressureOption.Activates(GetInput("StandardDen"),
                new List<Option>
                {
                    GetOptionGroup("From").GetOption("Standard"),
                    GetOptionGroup("o_flOptnGp").GetOption("GasOptn")
                });

            diffPressureOption.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            diffPressureOption.Activates(GetInput("rhoInput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Normal")
                });

            diffPressureOption.Activates(GetInput("rhoInput"),
                new List<Option>
                {
                    GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"),
                    GetOptionGroup("From").GetOption("Mass")
                });

            // C273Re is tied to the Reynolds option like C272ReD. The other C273 intermediates are
            // activated whenever Differ is selected.
            diffPressureOption.Activates(GetIntermediate("C273D"));
            diffPressureOption.Activates(GetIntermediate("C273B"));
            diffPressureOption.Activates(GetIntermediate("C273Cd"));
            diffPressureOption.Activates(GetIntermediate("C273Re"), reynoldOption);
            diffPressureOption.Activates(GetIntermediate("C273d-throat"));

            diffPressureOption.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Observed"));
            diffPressureOption.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Standard"));
            diffPressureOption.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Normal"));

            // C273deltap is the result output of this mode.
            diffPressureOption.Activates(GetOutput("C273deltap"));

            Option ipOption = GetOptionGroup("DenCal").GetOption("IP");
            // IP and APIDenRef84 share the product group and 60F/15C standard temperature groups.
            // The two API methods also add the density range and compressibility unit groups.
            ipOption.Activates(GetOptionGroup("VapPress"));
            ipOption.Activates(GetOptionGroup("Precision"));
            ipOption.Activates(GetOptionGroup("ProdGroup"));
            ipOption.Activates(GetOptionGroup("StdTemp"));

            Option iptab54Option = GetOptionGroup("DenCal").GetOption("IPTab54");
            iptab54Option.Activates(GetOptionGroup("VapPress"));
            iptab54Option.Activates(GetOptionGroup("Precision"));

            Option apitab54Option = GetOptionGroup("DenCal").GetOption("APITab54");
            apitab54Option.Activates(GetOptionGroup("VapPress"));
            apitab54Option.Activates(GetOptionGroup("Precision"));
            apitab54Option.Activates(GetOptionGroup("DenRange"));
            apitab54Option.Activates(GetOptionGroup("Units"));

            Option apiDenRef84Option = GetOptionGroup("DenCal").GetOption("APIDenRef84");
            apiDenRef84Option.Activates(GetOptionGroup("VapPress"));
            apiDenRef84Option.Activates(GetOptionGroup("Precision"));
            apiDenRef84Option.Activates(GetOptionGroup("ProdGroup"));
            apiDenRef84Option.Activates(GetOptionGroup("StdTemp"));
            apiDenRef84Option.Activates(GetOptionGroup("DenRange"));
            apiDenRef84Option.Activates(GetOptionGroup("Units"));

            Option apiDenRef04Option = GetOptionGroup("DenCal").GetOption("APIDenRef04");
            // APIDenRef04 uses the commodity group and the three-value standard temperature group.
            apiDenRef04Option.Activates(GetOptionGroup("ComGroup"));
            apiDenRef04Option.Activates(GetOptionGroup("StdTemp2"));
            apiDenRef04Option.Activates(GetOptionGroup("StdTemp2"));

            Option apiGpaOption = GetOptionGroup("DenCal").GetOption("APIGPA");
            // APIGPA uses the second vapour pressure and precision groups. UserRD only needs the
            // standard temperature.
            apiGpaOption.Activates(GetOptionGroup("VapPress2"));
            apiGpaOption.Activates(GetOptionGroup("Precision2"));
            apiGpaOption.Activates(GetOptionGroup("StdTemp2"));

            Option userRdOption = GetOptionGroup("DenCal").GetOption("UserRD");
            userRdOption.Activates(GetOptionGroup("StdTemp2"));


            // A user-entered discharge coefficient activates CdInput. The calibration data count
            // activates the certified Reynolds number and coefficient inputs.
            GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));

            Option rnc1OptIn = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
            rnc1OptIn.Activates(GetInput("RInput"));
            rnc1OptIn.Activates(GetInput("CInput"));

            // The temperature location choice decides which of T1Input and T3Input the user fills
            // in.
            GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Activates(GetInput("T1Input"));
            GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(GetInput("T3Input"));

            Option denSelect = GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn");
            // With downstream density, T3Input is also activated under isenthalpic referral, and
            // rhoDInput is activated directly.
            denSelect.Activates(GetInput("T3Input"), GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenthaOptn"));
            denSelect.Activates(GetInput("rhoDInput"));

            Option jtSelect = GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn");
            jtSelect.Activates(GetInput("uJTInput"));

            Option userStd = GetOptionGroup("StdDen").GetOption("Calculated");
            // A calculated standard density activates the DenCal method group. The remaining calls
            // add the inputs that each DenCal method or sub-group option needs.
            userStd.Activates(GetOptionGroup("DenCal"));
            userStd.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            userStd.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            userStd.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            userStd.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));

            // Every DenCal method except the three user-entered ones activates P1Input.
            userStd.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IP"));
            userStd.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            userStd.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APITab54"));
            userStd.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            userStd.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            userStd.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIGPA"));

            // The user commodity group needs a thermal expansion coefficient. The Other product
            // group needs the K0 to K2 constants.
            userStd.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            userStd.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            userStd.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            userStd.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));

            // Each user-entered method activates only its own factor inputs: CTL and CPL, SG, or
            // VCF.
            userStd.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            userStd.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            userStd.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
            userStd.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            userStd.Activates(GetIntermediate("C262StdDensity"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            Option stdOption = GetOptionGroup("StdDen").GetOption("User");
            // For liquid, a user-entered standard density activates StandardDen.
            stdOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
            stdOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });

            Option lineDenOption = GetOptionGroup("LineDen").GetOption("Calculated");
            // The calculated line density mirrors the calculated standard density block. It
            // activates the DenCal group, the inputs each method needs, StandardDen for liquid,
            // and the C262Density intermediate.
            lineDenOption.Activates(GetOptionGroup("DenCal"));

            lineDenOption.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenOption.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            lineDenOption.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));

            lineDenOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IP"));
            lineDenOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            lineDenOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APITab54"));
            lineDenOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            lineDenOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIGPA"));

            lineDenOption.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            lineDenOption.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenOption.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenOption.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));

            lineDenOption.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            lineDenOption.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            lineDenOption.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
            lineDenOption.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            lineDenOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
            lineDenOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });

            lineDenOption.Activates(GetIntermediate("C262Density"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            Option userDen = GetOptionGroup("LineDen").GetOption("User");
            // A user line density activates rhoInput for liquid.
            userDen.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            Option gasOption = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
            // A gas activates P1Input, and E1Input too when the expansibility is user entered.
            gasOption.Activates(GetInput("P1Input"));
            gasOption.Activates(GetInput("E1Input"), GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn"));

            GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Activates(GetInput("T1Input"));
            // The isentropic exponent is activated by isentropic density referral, by calculated
            // expansibility, or by downstream temperature with isentropic referral.
            GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenOptn").Activates(GetInput("kInput"));
            GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Activates(GetInput("kInput"));
            GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(GetInput("kInput"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn"));

            Option isenthaIpt = GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenthaOptn");
            // Isenthalpic density referral activates both compressibilities. The calculated VCF
            // method activates only the upstream one.
            isenthaIpt.Activates(GetInput("Z1Input"));
            isenthaIpt.Activates(GetInput("Z3Input"));
            GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").Activates(GetInput("Z1Input"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"));

            Option calcMass = GetOptionGroup("From").GetOption("Mass");
            // With From set to Mass, the Mass input is activated. rhoInput is also activated for
            // gas with upstream density.
            calcMass.Activates(GetInput("Mass"));
            calcMass.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });

            GetOptionGroup("From").GetOption("Observed").Activates(GetInput("Observed"));

            GetOptionGroup("From").GetOption("Standard").Activates(GetInput("Standard"));

            Option normalOption = GetOptionGroup("From").GetOption("Normal");
            // With From set to Normal, NormDen is activated for liquid, or for gas with upstream
            // density.
            normalOption.Activates(GetInput("Normal"));
            normalOption.Activates(GetInput("NormDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            normalOption.Activates(GetInput("NormDen"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") });

            Option vcfcalc = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");
            // A calculated VCF activates the upstream or downstream density input. It also
            // activates the base PTZ inputs for Observed, Standard or volume-based Energy, and the
            // normal PTZ inputs for Normal.
            vcfcalc.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
            vcfcalc.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            vcfcalc.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            vcfcalc.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            vcfcalc.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));

            vcfcalc.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            vcfcalc.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            vcfcalc.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));

            vcfcalc.Activates(GetInput("TbInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
            vcfcalc.Activates(GetInput("PbInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
            vcfcalc.Activates(GetInput("ZbInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });

            vcfcalc.Activates(GetInput("TnInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal") });
            vcfcalc.Activates(GetInput("PnInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal") });
            vcfcalc.Activates(GetInput("ZnInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal") });

            //= Calculate for : Energy==============
            Option mtOptVol = GetOptionGroup("CalValOptnGp").GetOption("VolBOptn");
            // A volume-based calorific value activates the volume CV input and, for liquid, the
            // standard density choice. A mass-based value activates the mass CV input.
            mtOptVol.Activates(GetOptionGroup("StdDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            mtOptVol.Activates(GetInput("CVvolInput"));
            GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(GetInput("CVmassInput"));

            //======== for v-cone
            GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").Activates(GetOptionGroup("o_Std1OptnGp"));

            //Calculate for ------------------------
            Option calcOptn = GetOptionGroup("CalcFor").GetOption("Mass");
            // For Mass under Flow, rhoInput is activated for liquid with user line density or for
            // gas with upstream density. For liquid, the Mass in air flag is also activated.
            calcOptn.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("LineDen").GetOption("User") });
            calcOptn.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });


            calcOptn.Activates(GetOptionGroup("CalcFor").GetOption("Mass in air"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            // Mass in air activates its output for liquid, the standard density group, and
            // StandardDen when that density is user entered.
            Option qneA = GetOptionGroup("CalcFor").GetOption("Mass in air");

            qneA.Activates(GetOutput("Qm_air"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            qneA.Activates(GetOptionGroup("StdDen"));
            qneA.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("StdDen").GetOption("User") });

            // Observed, Standard and Normal activate rhoInput for gas with upstream density under
            // the Density method. Standard and Normal also offer the standard density group or
            // NormDen.
            Option one2 = GetOptionGroup("CalcFor").GetOption("Observed");
            one2.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") });

            Option standard = GetOptionGroup("CalcFor").GetOption("Standard");
            standard.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });
            standard.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });


            Option normal = GetOptionGroup("CalcFor").GetOption("Normal");
            normal.Activates(GetInput("NormDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            normal.Activates(GetInput("NormDen"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });
            normal.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });

            // Volume-based energy for gas under the Density method activates the standard density
            // choice as well.
            GetOptionGroup("CalcFor").GetOption("Energy").Activates(GetOptionGroup("StdDenOptnGp"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });

            Option calcOptionUserOption = GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");
            // A user-entered VCF activates VCFslInput for Standard or volume-based Energy and
            // VCFnlInput for Normal, at either density location.
            calcOptionUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            calcOptionUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
            calcOptionUserOption.Activates(GetInput("VCFnlInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            calcOptionUserOption.Activates(GetInput("VCFnlInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
            calcOptionUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            calcOptionUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });




            // A user standard density activates StandardDen. A relative density activates air
            // density, RD and the calculated C261 standard density.
            GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(GetInput("StandardDen"));

            Option stdOpnRd = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
            stdOpnRd.Activates(GetInput("pAirInput"));
            stdOpnRd.Activates(GetInput("RD"));
            stdOpnRd.Activates(GetIntermediate("C261psOutput"));
        }

        /// <summary>
        /// Builds the text of the beta ratio warning. An empty string means no warning.
        /// </summary>
        private string BetaRatioWarning()
        {
            double beta;

            // The value is read from the c272 intermediate under Flow and from the c274
            // intermediate otherwise.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {
                beta = GetIntermediate("C272E1").OutputUnit;
            }
            else
            {
                beta = GetIntermediate("C274E1").OutputUnit;
            }

            // Only gas is checked. For example, 0.82 gives a warning under 2005 (below 0.84) but
            // none under 2000 (not below 0.8), and a liquid never gives this warning.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                if ((GetOptionGroup("o_Std1OptnGp").GetOption("2000Optn").BoolValue && beta < 0.8) || (GetOptionGroup("o_Std1OptnGp").GetOption("2005Optn").BoolValue && beta < 0.84))
                {
                    return "Diameter ratio outside limits";
                }
            }

            return string.Empty;
        }

        private string DownstreamTempWarning()
        {
            // The check runs only for gas with a calculated Joule-Thomson coefficient; otherwise
            // the result is empty.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue)
            {
                // Both comparisons are strict, so 273.15 and 373.15 themselves pass. A value of
                // 400 gives the warning.
                if (GetInput("T3Input").InputUnit < 273.15 || GetInput("T3Input").InputUnit > 373.15)
                {
                    return "Temperature is outside limits for Joule-Thomson temperature referral";
                }
            }

            return string.Empty;
        }

        private string LinePressureWarning()
        {
            // Uses the same gas and calculated Joule-Thomson gate as the temperature warning, with
            // strict bounds: 0.05E06 warns and exactly 0.1E06 passes.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue)
            {
                if (GetInput("P1Input").InputUnit < 0.1E06 || GetInput("P1Input").InputUnit > 20.0E06)
                {
                    return "Line pressure is outside limits for Joule-Thomson temperature referral";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies this class's options and inputs into the one main sub-calculation that SolveFor
        /// picks. Every C272, C273 or C274 getter calls it before reading, so the sub-calculation
        /// always sees the current state at the moment of reading.
        /// </summary>
        private void ConfigureMainSubCalc()
        {
            Calculation calc;
            OptionGroup selOption = GetOptionGroup("SolveFor");

            if (selOption.GetOption("Flow").BoolValue)
            {
                calc = c272;

                // The raw Value of each cone type option is copied, so both c272 options mirror
                // this group as they stand rather than only the selected one.
                c272.GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").Value = GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").Value;
                c272.GetOptionGroup("ConeTypeOptnGp").GetOption("WaferConeOptn").Value = GetOptionGroup("ConeTypeOptnGp").GetOption("WaferConeOptn").Value;

                // This pattern recurs for every radio group: take the first true option and set
                // the same id true in the sub-calculation. If no option is true, FirstOrDefault
                // gives null and the Id access throws.
                var opt = (GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("o_flOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                // The discharge coefficient choice is written into a group with a different id,
                // o_c_CdOptnGp, but the option ids carry over unchanged.
                c272.GetOptionGroup("o_c_CdOptnGp").GetOption(opt.Id).Value = true;

                // The group holds a single option, so index 0 is nOptn, and its integer value is
                // copied across.
                opt = GetOptionGroup("DisCoeffValOptnGp").Options[0];
                c272.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = opt.Value;

                opt = (GetOptionGroup("ConeTypeOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("ConeTypeOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_Std1OptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("o_Std1OptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("o_EOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_TempOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("o_TempOptnGp").GetOption(opt.Id).Value = true;

                // The ids differ between the two classes, so IsenOptn is mapped to IsentropicOptn
                // and anything else to IsenthaOptn.
                if (GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn").BoolValue)
                {
                    c272.GetOptionGroup("o_T_RefOptnGp").GetOption("IsentropicOptn").Value = true;
                }
                else
                {
                    c272.GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn").Value = true;
                }

                opt = (GetOptionGroup("o_JTOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("o_JTOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_DenOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c272.GetOptionGroup("o_DenOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("DenCorrMethOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                // The density referral choice is copied by id into c272's MethOptnGp group.
                c272.GetOptionGroup("MethOptnGp").GetOption(opt.Id).Value = true;

                // Picks c272's density source. Liquid with Mass, Observed or Standard and a
                // calculated line density takes C262Density from a new C262 instance. Otherwise an
                // active C261pOutput takes the density from a new C261, and failing that the raw
                // rhoInput is used. For example, liquid with only Energy and an inactive
                // C261pOutput gives rhoInput.
                if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                {
                    if (GetOptionGroup("CalcFor").GetOption("Mass").BoolValue || GetOptionGroup("CalcFor").GetOption("Observed").BoolValue || GetOptionGroup("CalcFor").GetOption("Standard").BoolValue)
                    {
                        if (GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
                        {
                            c272.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);
                        }
                        else
                        {
                            if (GetIntermediate("C261pOutput").IsActive)
                            {
                                c272.GetInput("rhoInput").Value = GetC261DensityIntermediate();
                            }
                            else
                            {
                                c272.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                            }
                        }
                    }
                    else
                    {
                        if (GetIntermediate("C261pOutput").IsActive)
                        {
                            c272.GetInput("rhoInput").Value = GetC261DensityIntermediate();
                        }
                        else
                        {
                            c272.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                        }

                    }
                }
                else
                {
                    if (GetIntermediate("C261pOutput").IsActive)
                    {
                        c272.GetInput("rhoInput").Value = GetC261DensityIntermediate();
                    }
                    else
                    {
                        c272.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                    }
                }

                // The geometry, process and coefficient inputs are copied one by one under the
                // same ids. Each input's InputUnit is written into the sub-calculation's Value.
                c272.GetInput("DuInput").Value = GetInput("DuInput").InputUnit;
                c272.GetInput("alphaDInput").Value = GetInput("alphaDInput").InputUnit;
                c272.GetInput("TDcInput").Value = GetInput("TDcInput").InputUnit;

                c272.GetInput("duInput").Value = GetInput("duInput").InputUnit;
                c272.GetInput("alphadInput").Value = GetInput("alphadInput").InputUnit;
                c272.GetInput("TdcInput").Value = GetInput("TdcInput").InputUnit;

                c272.GetInput("deltaPInput").Value = GetInput("deltaPInput").InputUnit;
                c272.GetInput("u1Input").Value = GetInput("u1Input").InputUnit;
                c272.GetInput("T1Input").Value = GetInput("T1Input").InputUnit;
                c272.GetInput("T3Input").Value = GetInput("T3Input").InputUnit;
                c272.GetInput("uJTInput").Value = GetInput("uJTInput").InputUnit;
                c272.GetInput("P1Input").Value = GetInput("P1Input").InputUnit;
                c272.GetInput("kInput").Value = GetInput("kInput").InputUnit;
                c272.GetInput("rhoDInput").Value = GetInput("rhoDInput").InputUnit;
                c272.GetInput("E1Input").Value = GetInput("E1Input").InputUnit;
                c272.GetInput("Z1Input").Value = GetInput("Z1Input").InputUnit;
                c272.GetInput("Z3Input").Value = GetInput("Z3Input").InputUnit;
                c272.GetInput("CdInput").Value = GetInput("CdInput").InputUnit;

                // The multiple-value collections are assigned rather than rebuilt, so c272 gets
                // the current set of calibration points.
                c272.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
                c272.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
            }
            else if (selOption.GetOption("Cone").BoolValue)
            {
                // c274's meter type group uses the option id V-ConeOptn, unlike c273's VConeOptn,
                // so each branch spells its own id.
                calc = c274;
                c274.GetOptionGroup("o_MeterTypeOptnGp").GetOption("V-ConeOptn").Value = GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").Value;
                c274.GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn").Value = GetOptionGroup("ConeTypeOptnGp").GetOption("WaferConeOptn").Value;

                var opt = (GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c274.GetOptionGroup("o_flOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c274.GetOptionGroup("o_c_CdOptnGp").GetOption(opt.Id).Value = true;

                opt = GetOptionGroup("DisCoeffValOptnGp").Options[0];
                c274.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = opt.Value;

                opt = (GetOptionGroup("o_Std1OptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c274.GetOptionGroup("o_Std1OptnGp").GetOption(opt.Id).Value = true;

                // With From set to Mass the entered mass is used directly. Any volume basis is
                // converted to mass first by a new C262 instance through its Mass output.
                if (GetOptionGroup("From").GetOption("Mass").BoolValue)
                {
                    c274.GetInput("qmInput").Value = GetInput("Mass").InputUnit;
                }
                else
                {
                    c274.GetInput("qmInput").Value = GetParticularC262Output("Mass", false);
                }

                // Liquid with Observed or Standard and a calculated line density takes C262Density
                // from a new C262. Every other case, gas included, uses rhoInput.
                if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                {
                    if (GetOptionGroup("From").GetOption("Observed").BoolValue || GetOptionGroup("From").GetOption("Standard").BoolValue)
                    {
                        if (GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
                        {
                            c274.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);
                        }
                        else
                        {
                            c274.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                        }
                    }
                    else
                    {
                        c274.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                    }
                }
                else
                {
                    c274.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                }

                c274.GetInput("DuInput").Value = GetInput("DuInput").InputUnit;
                c274.GetInput("alphaDInput").Value = GetInput("alphaDInput").InputUnit;
                c274.GetInput("TDcInput").Value = GetInput("TDcInput").InputUnit;

                // c274 takes the cone temperature data under ids with a C suffix and receives no
                // cone diameter, since that is its result.
                c274.GetInput("alphadInputC").Value = GetInput("alphadInput").InputUnit;
                c274.GetInput("TdcInputC").Value = GetInput("TdcInput").InputUnit;

                c274.GetInput("deltaPInput").Value = GetInput("deltaPInput").InputUnit;
                c274.GetInput("P1Input").Value = GetInput("P1Input").InputUnit;
                c274.GetInput("T1Input").Value = GetInput("T1Input").InputUnit;
                c274.GetInput("u1Input").Value = GetInput("u1Input").InputUnit;
                c274.GetInput("kInput").Value = GetInput("kInput").InputUnit;
                c274.GetInput("CdInput").Value = GetInput("CdInput").InputUnit;

                c274.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
                c274.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
            }
            else
            {
                // This is the c273 branch, reached whenever SolveFor is neither Flow nor Cone.
                calc = c273;
                c273.GetOptionGroup("o_MeterTypeOptnGp").GetOption("VConeOptn").Value = GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").Value;
                c273.GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn").Value = GetOptionGroup("ConeTypeOptnGp").GetOption("WaferConeOptn").Value;

                var opt = (GetOptionGroup("o_Std1OptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c273.GetOptionGroup("o_Std1OptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c273.GetOptionGroup("o_flOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c273.GetOptionGroup("o_EOptnGp").GetOption(opt.Id).Value = true;

                opt = (GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c273.GetOptionGroup("o_c_CdOptnGp").GetOption(opt.Id).Value = true;

                opt = GetOptionGroup("DisCoeffValOptnGp").Options[0];
                c273.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = opt.Value;

                // The mass source and density selection follow the same rules as the c274 branch.
                if (GetOptionGroup("From").GetOption("Mass").BoolValue)
                {
                    c273.GetInput("qmInput").Value = GetInput("Mass").InputUnit;
                }
                else
                {
                    c273.GetInput("qmInput").Value = GetParticularC262Output("Mass", false);
                }

                if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                {
                    if (GetOptionGroup("From").GetOption("Observed").BoolValue || GetOptionGroup("From").GetOption("Standard").BoolValue)
                    {
                        if (GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
                        {
                            c273.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);
                        }
                        else
                        {
                            c273.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                        }
                    }
                    else
                    {
                        c273.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                    }
                }
                else
                {
                    c273.GetInput("rhoInput").Value = GetInput("rhoInput").InputUnit;
                }

                c273.GetInput("DuInput").Value = GetInput("DuInput").InputUnit;
                c273.GetInput("alphaDInput").Value = GetInput("alphaDInput").InputUnit;
                c273.GetInput("TDcInput").Value = GetInput("TDcInput").InputUnit;

                // c273 takes the cone diameter and its temperature data under C-suffixed ids. The
                // expansibility is passed as EInput.
                c273.GetInput("duInputC").Value = GetInput("duInput").InputUnit;
                c273.GetInput("alphadInputC").Value = GetInput("alphadInput").InputUnit;
                c273.GetInput("TdcInputC").Value = GetInput("TdcInput").InputUnit;

                c273.GetInput("T1Input").Value = GetInput("T1Input").InputUnit;
                c273.GetInput("u1Input").Value = GetInput("u1Input").InputUnit;
                c273.GetInput("P1Input").Value = GetInput("P1Input").InputUnit;
                c273.GetInput("kInput").Value = GetInput("kInput").InputUnit;
                c273.GetInput("EInput").Value = GetInput("E1Input").InputUnit;
                c273.GetInput("CdInput").Value = GetInput("CdInput").InputUnit;

                c273.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
                c273.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
            }
        }

        /// <summary>
        /// Pushes the current state into the shared c261. GetC261Intermediate and GetC261Output
        /// call it before every read.
        /// </summary>
        private void ConfigureC261()
        {
            // The four CalcFor flags are copied as raw values. c261's density input mode is set to
            // line density on every call.
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
            c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;

            var opt = (GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c261.GetOptionGroup("CalValOptnGp").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c261.GetOptionGroup("VCFOptnGp").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c261.GetOptionGroup("StdDenOptnGp").GetOption(opt.Id).Value = true;

            // If Observed is requested without Standard or Normal, and Energy is off or volume
            // based, c261 is forced to DensityOptn. For example, Observed plus mass-based Energy
            // keeps the user's MethOptnGp choice instead.
            if (GetOptionGroup("CalcFor").GetOption("Observed").BoolValue && !GetOptionGroup("CalcFor").GetOption("Standard").BoolValue && !GetOptionGroup("CalcFor").GetOption("Normal").BoolValue)
            {
                if (!GetOptionGroup("CalcFor").GetOption("Energy").BoolValue || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue))
                {
                    c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
                }
                else
                {
                    opt = (GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                    c261.GetOptionGroup("MethOptnGp").GetOption(opt.Id).Value = true;
                }
            }
            else
            {
                opt = (GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c261.GetOptionGroup("MethOptnGp").GetOption(opt.Id).Value = true;
            }

            // Under Flow the mass comes from the C272qm output, which runs c272. Otherwise it
            // comes from the Mass input.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {
                c261.GetInput("QmInput").Value = GetOutput("C272qm").OutputUnit;
            }
            else
            {
                c261.GetInput("QmInput").Value = GetInput("Mass").InputUnit;
            }

            // Upstream density uses rhoInput. Downstream density reads C272rho, which reconfigures
            // c272.
            if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
            {
                c261.GetInput("pInput").Value = GetInput("rhoInput").InputUnit;
            }
            else
            {
                c261.GetInput("pInput").Value = GetIntermediate("C272rho").OutputUnit;
            }

            // Gas with a downstream temperature reads C272T1. Every other case uses T1Input.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
            {
                c261.GetInput("TInput").Value = GetIntermediate("C272T1").OutputUnit;
            }
            else
            {
                c261.GetInput("TInput").Value = GetInput("T1Input").InputUnit;
            }

            c261.GetInput("psInput").Value = GetInput("StandardDen").InputUnit;
            c261.GetInput("pnInput").Value = GetInput("NormDen").InputUnit;

            c261.GetInput("VCFslInput").Value = GetInput("VCFslInput").InputUnit;
            c261.GetInput("VCFnlInput").Value = GetInput("VCFnlInput").InputUnit;
            c261.GetInput("VCFsnInput").Value = GetInput("VCFsnInput").InputUnit;

            c261.GetInput("PInput").Value = GetInput("P1Input").InputUnit;
            c261.GetInput("ZInput").Value = GetInput("Z1Input").InputUnit;

            c261.GetInput("TbInput").Value = GetInput("TbInput").InputUnit;
            c261.GetInput("PbInput").Value = GetInput("PbInput").InputUnit;
            c261.GetInput("ZbInput").Value = GetInput("ZbInput").InputUnit;

            c261.GetInput("TnInput").Value = GetInput("TnInput").InputUnit;
            c261.GetInput("PnInput").Value = GetInput("PnInput").InputUnit;
            c261.GetInput("ZnInput").Value = GetInput("ZnInput").InputUnit;

            c261.GetInput("CVvolInput").Value = GetInput("CVvolInput").InputUnit;
            c261.GetInput("CVmassInput").Value = GetInput("CVmassInput").InputUnit;

            c261.GetInput("pAirInput").Value = GetInput("pAirInput").InputUnit;
            c261.GetInput("RD").Value = GetInput("RD").InputUnit;
        }

        /// <summary>
        /// Pushes the current state into the shared c262. GetC262Intermediate and GetC262Output
        /// call it before every read.
        /// </summary>
        private void ConfigureC262()
        {
            OptionGroup selOption = GetOptionGroup("SolveFor");
            IOption opt;

            // Under Flow the CalcFor flags select what c262 calculates, and its From is fixed to
            // Mass. Otherwise the user's From choice is copied, and only Mass is requested,
            // because the main sub-calculation needs mass.
            if (selOption.GetOption("Flow").BoolValue)
            {
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
                c262.GetOptionGroup("Calculate").GetOption("Mass in air").Value = GetOptionGroup("CalcFor").GetOption("Mass in air").Value;

                c262.GetOptionGroup("From").GetOption("Mass").Value = true;
            }
            else
            {
                opt = (GetOptionGroup("From").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c262.GetOptionGroup("From").GetOption(opt.Id).Value = true;

                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
            }

            // The vapour pressure checkbox is copied as a raw value, like the CalcFor flags above.
            c262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

            opt = (GetOptionGroup("StdDen").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("StdDen").GetOption(opt.Id).Value = true;

            // For gas the line density is forced to User. When SolveFor is not Flow, the standard
            // density is forced to User too, overriding the StdDen copy above.
            if (selOption.GetOption("Flow").BoolValue)
            {
                if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
                {
                    c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
                }
                else
                {
                    opt = (GetOptionGroup("LineDen").Options.Where(x => x.BoolValue)).FirstOrDefault();
                    c262.GetOptionGroup("LineDen").GetOption(opt.Id).Value = true;
                }
            }
            else
            {
                if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
                {
                    c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
                    c262.GetOptionGroup("StdDen").GetOption("User").Value = true;
                }
                else
                {
                    opt = (GetOptionGroup("LineDen").Options.Where(x => x.BoolValue)).FirstOrDefault();
                    c262.GetOptionGroup("LineDen").GetOption(opt.Id).Value = true;
                }
            }

            if (GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
            {
                c262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            else
            {
                c262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            }

            // The remaining radio groups are copied by id whether or not they are active, so each
            // needs a selected option.
            opt = (GetOptionGroup("DenCal").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("DenCal").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("Precision2").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("Precision2").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("VapPress2").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("Precision").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("ComGroup").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("ProdGroup").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("StdTemp2").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("DenRange").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("DenRange").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("Units").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262.GetOptionGroup("Units").GetOption(opt.Id).Value = true;

            // The Mass input follows the same Flow rule as c261's QmInput.
            if (selOption.GetOption("Flow").BoolValue)
            {
                c262.GetInput("Mass").Value = GetOutput("C272qm").OutputUnit;
            }
            else
            {
                c262.GetInput("Mass").Value = GetInput("Mass").InputUnit;
            }

            c262.GetInput("Observed").Value = GetInput("Observed").InputUnit;
            c262.GetInput("Standard").Value = GetInput("Standard").InputUnit;
            c262.GetInput("Normal").Value = GetInput("Normal").InputUnit;

            // rhoInput becomes c262's LineDen input, and T1Input and P1Input become its
            // temperature and pressure.
            c262.GetInput("LineDen").Value = GetInput("rhoInput").InputUnit;
            c262.GetInput("StandardDen").Value = GetInput("StandardDen").InputUnit;
            c262.GetInput("NormDen").Value = GetInput("NormDen").InputUnit;

            c262.GetInput("C262Temp").Value = GetInput("T1Input").InputUnit;
            c262.GetInput("C262Pressure").Value = GetInput("P1Input").InputUnit;
            c262.GetInput("C262EqPress").Value = GetInput("EqPress").InputUnit;
            c262.GetInput("C262Thermal").Value = GetInput("Thermal").InputUnit;
            c262.GetInput("C262RelDen").Value = GetInput("SG").InputUnit;
            c262.GetInput("C262K0").Value = GetInput("K0").InputUnit;
            c262.GetInput("C262K1").Value = GetInput("K1").InputUnit;
            c262.GetInput("C262K2").Value = GetInput("K2").InputUnit;
            c262.GetInput("C262VCF").Value = GetInput("VCF").InputUnit;
            c262.GetInput("C262CTL").Value = GetInput("CTL").InputUnit;
            c262.GetInput("C262CPL").Value = GetInput("CPL").InputUnit;

            c262.GetInput("CVvolInput").Value = GetInput("CVvolInput").InputUnit;
            c262.GetInput("CVmassInput").Value = GetInput("CVmassInput").InputUnit;
        }

        /// <summary>
        /// Each getter reconfigures before reading, so two reads in a row repeat all the copying,
        /// with no caching between them.
        /// </summary>
        private double GetC261Intermediate(string id)
        {
            ConfigureC261();
            return c261.GetIntermediate(id).OutputUnit;
        }

        private double GetC262Intermediate(string id)
        {
            ConfigureC262();
            return c262.GetIntermediate(id).OutputUnit;
        }

        private double GetC272Intermediate(string id)
        {
            ConfigureMainSubCalc();
            return c272.GetIntermediate(id).OutputUnit;
        }

        private double GetC273Intermediate(string id)
        {
            ConfigureMainSubCalc();
            return c273.GetIntermediate(id).OutputUnit;
        }

        private double GetC274Intermediate(string id)
        {
            ConfigureMainSubCalc();
            return c274.GetIntermediate(id).OutputUnit;
        }

        private double GetC261Output(string id)
        {
            ConfigureC261();
            return c261.GetOutput(id).OutputUnit;
        }

        private double GetC262Output(string id)
        {
            ConfigureC262();
            return c262.GetOutput(id).OutputUnit;
        }

        private double GetC272Output(string id)
        {
            ConfigureMainSubCalc();
            return c272.GetOutput(id).OutputUnit;
        }

        private double GetC273Output(string id)
        {
            ConfigureMainSubCalc();
            return c273.GetOutput(id).OutputUnit;
        }

        private double GetC274Output(string id)
        {
            ConfigureMainSubCalc();
            return c274.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Builds a new C261, so the shared c261 field is left untouched. It copies the same
        /// options and inputs as ConfigureC261 except QmInput, and returns only the pOutput
        /// intermediate.
        /// </summary>
        private double GetC261DensityIntermediate()
        {
            C261 c261NC = new C261();
            c261NC.AllInputsToSiUnit();
            c261NC.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261NC.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261NC.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261NC.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
            c261NC.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;

            var opt = (GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c261NC.GetOptionGroup("CalValOptnGp").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c261NC.GetOptionGroup("VCFOptnGp").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c261NC.GetOptionGroup("StdDenOptnGp").GetOption(opt.Id).Value = true;

            if (GetOptionGroup("CalcFor").GetOption("Observed").BoolValue && !GetOptionGroup("CalcFor").GetOption("Standard").BoolValue && !GetOptionGroup("CalcFor").GetOption("Normal").BoolValue)
            {
                if (!GetOptionGroup("CalcFor").GetOption("Energy").BoolValue || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue))
                {
                    c261NC.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
                }
                else
                {
                    opt = (GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                    c261NC.GetOptionGroup("MethOptnGp").GetOption(opt.Id).Value = true;
                }
            }
            else
            {
                opt = (GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c261NC.GetOptionGroup("MethOptnGp").GetOption(opt.Id).Value = true;
            }

            // The same upstream and downstream density rule as ConfigureC261 applies, so a
            // downstream choice reads C272rho and reconfigures c272.
            if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
            {
                c261NC.GetInput("pInput").Value = GetInput("rhoInput").InputUnit;
            }
            else
            {
                c261NC.GetInput("pInput").Value = GetIntermediate("C272rho").OutputUnit;
            }

            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
            {
                c261NC.GetInput("TInput").Value = GetIntermediate("C272T1").OutputUnit;
            }
            else
            {
                c261NC.GetInput("TInput").Value = GetInput("T1Input").InputUnit;
            }

            c261NC.GetInput("psInput").Value = GetInput("StandardDen").InputUnit;
            c261NC.GetInput("pnInput").Value = GetInput("NormDen").InputUnit;

            c261NC.GetInput("VCFslInput").Value = GetInput("VCFslInput").InputUnit;
            c261NC.GetInput("VCFnlInput").Value = GetInput("VCFnlInput").InputUnit;
            c261NC.GetInput("VCFsnInput").Value = GetInput("VCFsnInput").InputUnit;

            c261NC.GetInput("PInput").Value = GetInput("P1Input").InputUnit;
            c261NC.GetInput("ZInput").Value = GetInput("Z1Input").InputUnit;

            c261NC.GetInput("TbInput").Value = GetInput("TbInput").InputUnit;
            c261NC.GetInput("PbInput").Value = GetInput("PbInput").InputUnit;
            c261NC.GetInput("ZbInput").Value = GetInput("ZbInput").InputUnit;

            c261NC.GetInput("TnInput").Value = GetInput("TnInput").InputUnit;
            c261NC.GetInput("PnInput").Value = GetInput("PnInput").InputUnit;
            c261NC.GetInput("ZnInput").Value = GetInput("ZnInput").InputUnit;

            c261NC.GetInput("CVvolInput").Value = GetInput("CVvolInput").InputUnit;
            c261NC.GetInput("CVmassInput").Value = GetInput("CVmassInput").InputUnit;

            c261NC.GetInput("pAirInput").Value = GetInput("pAirInput").InputUnit;
            c261NC.GetInput("RD").Value = GetInput("RD").InputUnit;

            return c261NC.GetIntermediate("pOutput").OutputUnit;
        }

        /// <summary>
        /// Builds a new C262 from the same settings as ConfigureC262 and returns one value. The
        /// intermediate flag says whether id names an intermediate or an output. The shared c262
        /// field is not changed.
        /// </summary>
        private double GetParticularC262Output(string id, bool intermediate)
        {
            OptionGroup selOption = GetOptionGroup("SolveFor");
            IOption opt;

            C262 c262NC = new C262();
            c262NC.AllInputsToSiUnit();

            if (selOption.GetOption("Flow").BoolValue)
            {
                // Unlike ConfigureC262, this copy does not set the Mass in air flag on the new
                // instance.
                c262NC.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
                c262NC.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
                c262NC.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
                c262NC.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
                c262NC.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;

                c262NC.GetOptionGroup("From").GetOption("Mass").Value = true;
            }
            else
            {
                opt = (GetOptionGroup("From").Options.Where(x => x.BoolValue)).FirstOrDefault();
                c262NC.GetOptionGroup("From").GetOption(opt.Id).Value = true;

                c262NC.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262NC.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
                c262NC.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
                c262NC.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
                c262NC.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
            }

            c262NC.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

            opt = (GetOptionGroup("StdDen").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("StdDen").GetOption(opt.Id).Value = true;

            if (selOption.GetOption("Flow").BoolValue)
            {
                if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
                {
                    c262NC.GetOptionGroup("LineDen").GetOption("User").Value = true;
                }
                else
                {
                    opt = (GetOptionGroup("LineDen").Options.Where(x => x.BoolValue)).FirstOrDefault();
                    c262NC.GetOptionGroup("LineDen").GetOption(opt.Id).Value = true;
                }
            }
            else
            {
                if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
                {
                    c262NC.GetOptionGroup("LineDen").GetOption("User").Value = true;
                    c262NC.GetOptionGroup("StdDen").GetOption("User").Value = true;
                }
                else
                {
                    opt = (GetOptionGroup("LineDen").Options.Where(x => x.BoolValue)).FirstOrDefault();
                    c262NC.GetOptionGroup("LineDen").GetOption(opt.Id).Value = true;
                }
            }

            if (GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
            {
                c262NC.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            else
            {
                c262NC.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            }

            opt = (GetOptionGroup("DenCal").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("DenCal").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("Precision2").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("Precision2").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("VapPress2").GetOption(opt.Id).Value = true;


            opt = (GetOptionGroup("Precision").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;


            opt = (GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("ComGroup").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("ProdGroup").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("StdTemp2").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("DenRange").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("DenRange").GetOption(opt.Id).Value = true;

            opt = (GetOptionGroup("Units").Options.Where(x => x.BoolValue)).FirstOrDefault();
            c262NC.GetOptionGroup("Units").GetOption(opt.Id).Value = true;

            if (selOption.GetOption("Flow").BoolValue)
            {
                c262NC.GetInput("Mass").Value = GetOutput("C272qm").OutputUnit;
            }
            else
            {
                c262NC.GetInput("Mass").Value = GetInput("Mass").InputUnit;
            }

            c262NC.GetInput("Observed").Value = GetInput("Observed").InputUnit;
            c262NC.GetInput("Standard").Value = GetInput("Standard").InputUnit;
            c262NC.GetInput("Normal").Value = GetInput("Normal").InputUnit;

            c262NC.GetInput("LineDen").Value = GetInput("rhoInput").InputUnit;
            c262NC.GetInput("StandardDen").Value = GetInput("StandardDen").InputUnit;
            c262NC.GetInput("NormDen").Value = GetInput("NormDen").InputUnit;

            c262NC.GetInput("C262Temp").Value = GetInput("T1Input").InputUnit;
            c262NC.GetInput("C262Pressure").Value = GetInput("P1Input").InputUnit;
            c262NC.GetInput("C262EqPress").Value = GetInput("EqPress").InputUnit;
            c262NC.GetInput("C262Thermal").Value = GetInput("Thermal").InputUnit;
            c262NC.GetInput("C262RelDen").Value = GetInput("SG").InputUnit;
            c262NC.GetInput("C262K0").Value = GetInput("K0").InputUnit;
            c262NC.GetInput("C262K1").Value = GetInput("K1").InputUnit;
            c262NC.GetInput("C262K2").Value = GetInput("K2").InputUnit;
            c262NC.GetInput("C262VCF").Value = GetInput("VCF").InputUnit;
            c262NC.GetInput("C262CTL").Value = GetInput("CTL").InputUnit;
            c262NC.GetInput("C262CPL").Value = GetInput("CPL").InputUnit;

            c262NC.GetInput("CVvolInput").Value = GetInput("CVvolInput").InputUnit;
            c262NC.GetInput("CVmassInput").Value = GetInput("CVmassInput").InputUnit;

            double rv;

            // True reads an intermediate, for example C262Density. False reads an output, for
            // example Mass.
            if (intermediate)
            {
                rv = c262NC.GetIntermediate(id).OutputUnit;
            }
            else
            {
                rv = c262NC.GetOutput(id).OutputUnit;
            }

            return rv;
        }

        /// <summary>
        /// Calls straight into the shared c262 without ConfigureC262, so the result depends on
        /// whatever state the last configuring read left in c262.
        /// </summary>
        protected double rhos_air_262()
        {
            return c262.rhos_air();
        }
    }
}
