/*
 * Combines several sub-calculations into one cone-meter calculation. The user chooses what to
 * solve for and which fluid is measured. Each intermediate and output getter first copies this
 * calculation's current option selections and input values onto the matching sub-calculation, then
 * reads the value back. Flow rate is solved by c276, cone diameter by c274 and differential
 * pressure by c273. c261 and c262 turn a mass flow into volume, energy or density figures, or turn
 * a given volume flow back into mass. The Init methods build option groups, inputs, intermediates,
 * outputs and activation rules that all other methods look up by string id, so the ids are the
 * contract between them.
 */
namespace Mitevik.Pelrevo.Calculation.Impl {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mitevik.UnitConverter;
    using System.Data;
    using System.ComponentModel;
    /// <summary>
    /// Overrides the base class's Init hooks and adds Configure methods that push state into the
    /// sub-calculation fields below; the warning methods are passed to the base as delegates.
    /// </summary>
    public class C288 : Calculation {
        /// <summary>
        /// Identifying metadata that the constructor copies onto the base class properties; nothing
        /// else in this class reads these constants.
        /// </summary>
        public const string CalcTitle = "ISO 5167-5:2016 - Cone Calculations";
        public const string CalcCRef = "C288";
        public const string CalcFRef = "F079";
        public const string CalcKRef = "K242";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first;
        /// changing its layout changes the parsed value or makes DateTime.Parse throw.
        /// </summary>
        public const string CalcLastModified = "11/04/2017";

        /// <summary>
        /// Shared instance that ConfigureC261 reloads before every read; it supplies the gas
        /// volume, energy and density figures shown as the C261 intermediates and outputs.
        /// </summary>
        private C261 c261 = new C261();
        /// <summary>
        /// Shared instance that ConfigureC262 reloads before every read; it supplies the liquid
        /// volume and energy outputs, the line and standard density intermediates and the C262Mass
        /// output.
        /// </summary>
        private C262 c262 = new C262();
        /// <summary>
        /// Flow-rate solver, loaded by ConfigureMainSubCalc only while SolveFor is Flow; its qm
        /// output is the mass flow that ConfigureC261 and ConfigureC262 push into c261 and c262 in
        /// that mode.
        /// </summary>
        private C276 c276 = new C276();
        /// <summary>
        /// Differential-pressure solver, loaded by ConfigureMainSubCalc when SolveFor is neither
        /// Flow nor Cone.
        /// </summary>
        private C273 c273 = new C273();
        /// <summary>
        /// Cone-diameter solver, loaded by ConfigureMainSubCalc when SolveFor is Cone.
        /// </summary>
        private C274 c274 = new C274();

        /// <summary>
        /// Sets only identifying metadata; option groups, inputs, intermediates, outputs and
        /// activations come from the Init overrides.
        /// </summary>
        public C288() {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Passing false turns off user overrides, so the day-first parse does not depend on
            // the machine's regional settings.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Every group and option id created here is looked up by string in InitActivations, in the
        /// warning methods and in the Configure methods. Renaming one here needs the same change in
        /// every lookup. Several groups are also copied by id into sub-calculations, so those
        /// option ids are passed on to the sub-calculations unchanged.
        /// </summary>
        protected override void InitOptionGroups() {
            // Radio group that picks the solver: ConfigureMainSubCalc sends Flow to c276 and Cone
            // to c274, and anything else to c273.
            OptionGroup solveForOption = AddOptionGroup(OptionGroupType.Radio, "SolveFor", "Solve for");
            solveForOption.AddOption("Flow", true, true, "Flow rate");
            solveForOption.AddOption("Cone", false, true, "Cone diameter");
            solveForOption.AddOption("Differ", false, true, "Differential pressure");

            // The chosen fluid option's id, GasOptn or LiquidOptn, is set true on the main
            // sub-calculation's o_flOptnGp. GasOptn or LiquidOptn also appears as a condition in
            // many activation rules.
            OptionGroup fluidOption = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid");
            // Both fluid options subscribe to the same handler, which relabels the density input
            // and intermediate whenever either option changes.
            fluidOption.AddOption("GasOptn", true, true, "Gas").PropertyChanged += FluidOption_PropertyChanged;
            fluidOption.AddOption("LiquidOptn", false, true, "Liquid").PropertyChanged += FluidOption_PropertyChanged;

            // The selected option id is copied into the sub-calculation's o_c_CdOptnGp group: the
            // group id differs there, but the option ids pass through unchanged.
            OptionGroup vcdOption = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient");
            vcdOption.AddNamedOption("UserEntOptn", "User entered", true);
            vcdOption.AddNamedOption("ReynoldOptn", "Variable with Reynold's number", false);
            vcdOption.AddNamedOption("UncalibrateOptn", "Uncalibrated", false);

            // Integer group with a single option whose value (default 5) ConfigureMainSubCalc
            // forwards as nOptn. The Reynolds-number discharge coefficient choice activates it.
            OptionGroup dcvOption = AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false);
            dcvOption.AddNamedOption("nOptn", "No. of data points", 5);

            // Multiple-choice group, so several flow kinds can be on at once. In Flow solves its
            // flags are copied to c261's CalcOptnGp and to c262's Calculate group.
            OptionGroup calcForOption = AddOptionGroup(OptionGroupType.MultipleOption, "CalcFor", "Calculate for", false);
            calcForOption.AddOption("Mass", true, true);
            calcForOption.AddOption("Observed", false, true, "Observed volume");
            calcForOption.AddOption("Standard", false, true, "Standard volume");
            calcForOption.AddOption("Normal", false, true, "Normal volume");
            calcForOption.AddOption("Energy", false, true);
            // InitActivations enables this option only for liquids, through the Mass option;
            // ConfigureC262 forwards it to c262 only in Flow solves.
            calcForOption.AddOption("Mass in air", false, false);

            // Shown for gas in Flow and Differ solves; its selection is copied by id to c276 or
            // c273. CalcOptn also activates kInput, and UserEntOptn lets gas enable E1Input.
            OptionGroup expansibilityOption = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor", false);
            expansibilityOption.AddNamedOption("UserEntOptn", "User entered", false);
            expansibilityOption.AddNamedOption("CalcOptn", "Calculated", true);

            // Upstrm activates T1Input and Downstrm activates T3Input. For gas with Downstrm, c261
            // takes its temperature from the C276T1 intermediate instead of from T1Input.
            OptionGroup temperatureOption = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature", false);
            temperatureOption.AddNamedOption("UpstrmOptn", "Upstream (T1)", true);
            temperatureOption.AddNamedOption("DownstrmOptn", "Downstream (T3)", false);

            // Not copied by id: ConfigureMainSubCalc maps IsenOptn to IsentropicOptn in the
            // sub-calculation's o_T_RefOptnGp, and anything else to IsenthaOptn there.
            OptionGroup temperatureRefOption = AddOptionGroup(OptionGroupType.Radio, "o_T_ROptnGp", "Temperature referral", false);
            temperatureRefOption.AddNamedOption("IsenOptn", "Isentropic", true);
            temperatureRefOption.AddNamedOption("IsenthaOptn", "Isenthalpic", false);

            // UserEntOptn activates uJTInput. CalcOptn turns on the T3 and P1 range checks in
            // TemperatureWarning and PressureWarning.
            OptionGroup jouleTomsonOption = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule-Thomson coefficient", false);
            jouleTomsonOption.AddNamedOption("UserEntOptn", "User entered", true);
            jouleTomsonOption.AddNamedOption("CalcOptn", "Calculated", false);

            // Decides c261's density source: Upstrm feeds it rhoInput, Downstrm feeds it the
            // C276rho intermediate. Downstrm also activates rhoDInput.
            OptionGroup densityOption = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density", false);
            densityOption.AddNamedOption("UpstrmOptn", "Upstream (P1)", true);
            densityOption.AddNamedOption("DownstrmOptn", "Downstream (P2)", false);

            // The selection lands in the main sub-calculation's MethOptnGp group, not in this
            // calculation's MethOptnGp.
            OptionGroup correctionOption = AddOptionGroup(OptionGroupType.Radio, "DenCorrMethOptnGp", "Density referral", false);
            correctionOption.AddNamedOption("IsenOptn", "Isentropic", true);
            correctionOption.AddNamedOption("IsenthaOptn", "Isenthalpic", false);

            // Copied by id to c261. For c262 it is mapped instead: VolBOptn selects Vol in the
            // CalVal group, and anything else selects Mass.
            OptionGroup calValOption = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value", false);
            calValOption.AddNamedOption("VolBOptn", "Volume based", false);
            calValOption.AddNamedOption("MassBOptn", "Mass based", true);

            // Forwarded to c261 unless Observed is the only volume output, in which case
            // ConfigureC261 forces DensityOptn.
            OptionGroup methodOption = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Method", false);
            methodOption.AddNamedOption("DensityOptn", "Density", true);
            methodOption.AddNamedOption("VolCorrFacOptn", "Volume correction factor", false);

            // Copied by id to c261; CalcOptn brings in the PTZ base and normal inputs that
            // InitActivations ties to each CalcFor choice.
            OptionGroup vcfOption = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor", false);
            vcfOption.AddNamedOption("UserEntOptn", "User entered", true);
            vcfOption.AddNamedOption("CalcOptn", "Calculated", false);

            // Copied by id to c261's StdDenOptnGp. RelDen activates pAirInput, RD and the
            // C261psOutput intermediate.
            OptionGroup stdDenOption = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
            stdDenOption.AddOption("User", true, true, "User entered");
            stdDenOption.AddOption("RelDen", false, true, "Input as relative density");

            // Used by Cone and Differ solves in place of CalcFor. It names the quantity the mass
            // flow is derived from: Mass is used as entered, and the volume choices go through a
            // fresh C262.
            OptionGroup calFromOption = AddOptionGroup(OptionGroupType.Radio, "From", "Calculate from", false);
            calFromOption.AddOption("Mass", true, true);
            calFromOption.AddOption("Observed", false, true, "Observed volume");
            calFromOption.AddOption("Standard", false, true, "Standard volume");
            calFromOption.AddOption("Normal", false, true, "Normal volume");

            // Liquid line density source for c262. ConfigureMainSubCalc also reads it to decide
            // whether the main solver's density comes from C262Density.
            OptionGroup lineDenOption = AddOptionGroup(OptionGroupType.Radio, "LineDen", "Line density", false);
            lineDenOption.AddOption("User", true, true, "User entered");
            lineDenOption.AddOption("Calculated", false, true);

            // Liquid standard density source. ConfigureC262 forwards the selection by id; for gas
            // outside Flow solves it forces User instead.
            OptionGroup stdDenCalOption = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard density", false);
            stdDenCalOption.AddOption("User", true, true, "User entered");
            stdDenCalOption.AddOption("Calculated", false, true);

            // Method c262 uses to reach a liquid density. Each option activates a different set of
            // follow-on groups and inputs in InitActivations.
            OptionGroup denCalOption = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density calculation", false);
            denCalOption.AddOption("IP", true, true, "IP Paper II");
            denCalOption.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
            denCalOption.AddOption("APITab54", false, true, "API 1984-86/Table 54");
            denCalOption.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
            denCalOption.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
            denCalOption.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
            denCalOption.AddOption("UserVCF", false, true, "User entered VCF");
            denCalOption.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
            denCalOption.AddOption("UserRD", false, true, "User entered specific gravity");

            // Used by APIGPA, while the VapPress group further down serves the IP and API table
            // methods. ConfigureC262 forwards both groups whichever method is chosen.
            OptionGroup vapOption = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure", false);
            vapOption.AddOption("Include", true, true, "User entered");
            vapOption.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Precision choice used with APIGPA; the Precision group below serves the IP and API
            // table methods. Both are forwarded to c262.
            OptionGroup precisionOption = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision", false);
            precisionOption.AddOption("FullPrec", true, true, "Full precision");
            precisionOption.AddOption("FullRound", false, true, "Full rounding");
            precisionOption.AddOption("InputsOnly", false, true, "Rounding of inputs");

            // Single Include checkbox. Its value is copied straight to c262, and it enables
            // EqPress when a density is calculated.
            OptionGroup corOption = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour pressure", false);
            corOption.AddOption("VapPress", false, true, "Include");

            // Uses the overload without a display label; forwarded to c262 by id like the other
            // density-method groups.
            OptionGroup precOption = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            precOption.AddOption("Rounding", true, true);
            precOption.AddOption("Full", false, true);

            // Activated only by APIDenRef04; its User option enables the Thermal input when a
            // density is calculated.
            OptionGroup comOption = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity group", false);
            comOption.AddOption("Crude", true, true, "Crude Oil");
            comOption.AddOption("Fuel", false, true, "Fuel Oils");
            comOption.AddOption("Jet", false, true, "Jet Fuels");
            comOption.AddOption("Trans", false, true, "Transition Zone");
            comOption.AddOption("Gas", false, true, "Gasolines");
            comOption.AddOption("Lube", false, true, "Lubricating Oil");
            comOption.AddOption("User", false, true, "User entered");

            // Activated by IP and APIDenRef84; the Other option enables K0, K1 and K2 when a
            // density is calculated.
            OptionGroup prodOption = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product group", false);
            prodOption.AddOption("Crude", true, true, "Crude Oil");
            prodOption.AddOption("Gas", false, true, "Gasoline Napthenes");
            prodOption.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
            prodOption.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
            prodOption.AddOption("Diesel", false, true, "Diesel and heating oil");
            prodOption.AddOption("Lube", false, true, "Lubricating oil");
            prodOption.AddOption("Other", false, true);

            // Standard-temperature choice for IP and APIDenRef84. StdTemp2 below adds a third
            // choice and serves APIDenRef04, APIGPA and UserRD.
            OptionGroup tempOption = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature", false);
            tempOption.AddOption("15C", true, true, "15°C");
            tempOption.AddOption("60F", false, true, "60°F");

            OptionGroup tempOption2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard temperature", false);
            tempOption2.AddOption("15C", true, true, "15°C");
            tempOption2.AddOption("20C", false, true, "20°C");
            tempOption2.AddOption("60F", false, true, "60°F");

            // Activated by APITab54 and APIDenRef84; forwarded to c262 by id like the other method
            // groups.
            OptionGroup rangeOption = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density range", false);
            rangeOption.AddOption("Auto", true, true);
            rangeOption.AddOption("350", false, true, "350 to 637 kg/m³");
            rangeOption.AddOption("637", false, true, "637 to 1074 kg/m³");

            // The id is Units although the label reads API Compressibility. APITab54 and
            // APIDenRef84 activate it, and c262 receives it by id.
            OptionGroup measOption = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
            measOption.AddOption("Metric", true);
            measOption.AddOption("US Customary", false);
            
        }

        /// <summary>
        /// Keeps the density labels in step with the fluid choice. It reads the group's current
        /// state rather than the sender, so whichever option raised the event the labels end up the
        /// same. e.PropertyName is not checked, so any property change on either option reruns it.
        /// </summary>
        void FluidOption_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Both lookups need the rhoInput input and the C262Density intermediate to exist
            // before a fluid option changes after setup.
            var rho = GetInput("rhoInput");
            var density = GetIntermediate("C262Density");
            // Gas labels the value as an upstream density, and anything else as a liquid density.
            // Both the input and the intermediate get the same label so they match in the display.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true) {
                rho.Name = "Upstream density";
                density.Name = "Upstream density";
            } else {
                rho.Name = "Liquid density";
                density.Name = "Liquid density";
            }
        }

        /// <summary>
        /// Declares every input with its group, default value, starting activity and unit. Most
        /// start inactive, and InitActivations switches them on for the choices that need them. The
        /// Configure methods read these values back through InputUnit and push them into the
        /// sub-calculations.
        /// </summary>
        protected override void InitInputs() {
            // PipeDiameterWarning checks this value against 0.05 to 0.5 in InputUnit terms.
            AddInput("Pipe data", "Pipe data", "DuInput", "Pipe diameter", value: 0, active: true, unit: new UTLength(), units: LengthUnits.m, warningMethod: PipeDiameterWarning);
            AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient", value: 0, active: true, unit: new UTPerTemperature(), units: PerTemperatureUnits.Celcius);
            // The pipe and cone calibration temperatures both default to 20 in the unit declared
            // here.
            AddInput("Pipe data", "TDcInput", "Pipe calibration temperature", value: 20, true, new UTTemperature(), TemperatureUnits.Celcius);


            // Starts inactive: Flow and Differ solves activate it, while in a Cone solve the cone
            // diameter is the result.
            AddInput("Flow element data", "duInput", "Cone diameter", value: 0, active: false, unit: new UTLength(), units: LengthUnits.m);
            AddInput("Flow element data", "alphadInput", "Cone temperature coefficient", value: 0, active: true, unit: new UTPerTemperature(), units: PerTemperatureUnits.Celcius);
            AddInput("Flow element data", "TdcInput", "Cone calibration temperature", value: 20, active: true, unit: new UTTemperature(), units: TemperatureUnits.Celcius);


            AddInput("Process data", "u1Input", "Dynamic viscosity", value: 0, active: true, unit: new UTViscosity(), units: ViscosityUnits.cP);
            // Flow and Cone solves need it as an input, while Differ solves produce it.
            // IntermediateWarning checks the gas pressure ratio it forms with P1Input.
            AddInput("Process data", "Process data", "deltaPInput", "Differential pressure", value: 0, active: false, unit: new UTPressure(), units: PressureUnits.kPa, warningMethod: IntermediateWarning);
            AddInput("Process data", "T1Input", "Upstream temperature", value: 20, active: false, unit: new UTTemperature(), units: TemperatureUnits.Celcius);
            // TemperatureWarning is attached here, so T3Input is range-checked only while the
            // Joule-Thomson coefficient is calculated.
            AddInput("Process data", "Process data", "T3Input", "Downstream temperature", value: 20, active: false, unit: new UTTemperature(), units: TemperatureUnits.Celcius, warningMethod: TemperatureWarning);
            // Used only when the Joule-Thomson coefficient is user-entered; the UserEntOptn
            // activation enables it.
            AddInput("Process data", "uJTInput", "Joule thomson coefficient", value: 0, active: false, unit: new UTTemperaturePerPressure(), units: TemperaturePerPressureUnits.KperBar);
            AddInput("Process data", "EqPress", "Vapour pressure", value: 0, active: false, unit: new UTPressure(), units: PressureUnits.bara);
            // PressureWarning is attached here. Gas always activates this input, and a calculated
            // liquid density activates it for the table-based methods.
            AddInput("Process data", "Process data", "P1Input", "Upstream pressure", value: 0, active: false, unit: new UTPressure(), units: PressureUnits.bara, warningMethod: PressureWarning);
            // FluidOption_PropertyChanged renames this input. It feeds the main solver, c261's
            // pInput and c262's LineDen, depending on the mode.
            AddInput("Process data", "rhoInput", "Line density", value: 0, active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
            AddInput("Process data", "StandardDen", "Standard density", value: 0, active: false, unit: new UTStandardDensity(), units: StandardDensityUnits.Kgperm3);
            AddInput("Process data", "NormDen", "Normal density", value: 0, active: false, unit: new UTNormalDensity(), units: NormalDensityUnits.Kgperm3);
            AddInput("Process data", "rhoDInput", "Downstream density", value: 0, active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
            // Defaults to a preset value rather than zero, so it is ready when standard density is
            // entered as a relative density; it goes to c261's pAirInput.
            AddInput("Process data", "pAirInput", "Density of air", value: 1.22541, active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
            // RD goes to c261. SG, declared further down, goes to c262's C262RelDen, so the two
            // relative densities feed different sub-calculations.
            AddInput("Process data", "RD", "Relative density", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Process data", "E1Input", "Expansibility factor", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Process data", "kInput", "Isentropic exponent", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Process data", "Z1Input", "Upstream compressibility", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Process data", "Z3Input", "Downstream compressibility", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Process data", "Thermal", "Thermal expansion coefficient", value: 0, active: false, unit: new UTPerTemperature(), units: PerTemperatureUnits.Celcius);
            AddInput("Process data", "Mass", "Mass flow rate", value: 0, active: false, unit: new UTMassPerTime(), units: MassPerTimeUnits.KgPerhr);
            AddInput("Process data", "Observed", "Observed volume flow rate", value: 0, active: false, unit: new UTVolumePerTime(), units: VolumePerTimeUnits.m3perhr);
            AddInput("Process data", "Standard", "Standard volume flow rate", value: 0, active: false, unit: new UTStandardVolumePerTime(), units: StandardVolumePerTimeUnits.m3perhr);
            AddInput("Process data", "Normal", "Normal volume flow rate", value: 0, active: false, unit: new UTNormalVolumePerTime(), units: NormalVolumePerTimeUnits.m3perhr);

            // Correction factors: VCF, CTL and CPL feed c262's user-entered density methods, while
            // the three VCF…Input values feed c261.
            AddInput("Corrections", "VCF", "Volume correction factor", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Corrections", "VCFslInput", "Volume correction factor from standard to line density", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Corrections", "VCFnlInput", "Volume correction factor from normal to line density", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Corrections", "VCFsnInput", "Volume correction factor from standard to normal density", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Corrections", "CTL", "Temperature correction factor", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Corrections", "CPL", "Pressure correction factor", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);

            // Base and normal pressure, temperature and compressibility for c261's calculated VCF;
            // the CalcFor choice picks which set is shown.
            AddInput("PTZ", "TbInput", "Base temperature", value: 0, active: false, unit: new UTTemperature(), units: TemperatureUnits.Celcius);
            AddInput("PTZ", "PbInput", "Base pressure", value: 0, active: false, unit: new UTPressure(), units: PressureUnits.bara);
            AddInput("PTZ", "ZbInput", "Base compressibilty", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("PTZ", "TnInput", "Normal temperature", value: 0, active: false, unit: new UTTemperature(), units: TemperatureUnits.Celcius);
            AddInput("PTZ", "PnInput", "Normal pressure", value: 0, active: false, unit: new UTPressure(), units: PressureUnits.bara);
            AddInput("PTZ", "ZnInput", "Normal compressibilty", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);

            // Only one calorific value is active at a time: VolBOptn enables the volume-based one
            // and MassBOptn the mass-based one. Both are still forwarded to c261 and c262.
            AddInput("Calorific value", "CVvolInput", "Real calorific value", value: 0, active: false, unit: new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Calorific value", "CVmassInput", "Calorific value", value: 0, active: false, unit: new UTEnergyPerMass(), units: EnergyPerMassUnits.KJperKg);

            // Coefficients passed to c262 as C262K0 to C262K2; they are shown when ProdGroup is
            // Other and a density is calculated.
            AddInput("Inputs", "K0", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Inputs", "K1", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Inputs", "K2", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Inputs", "SG", "Specific gravity", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);


            // The user's discharge coefficient is forwarded to every main solver whatever the Cd
            // choice; only its visibility follows UserEntOptn.
            AddInput("Discharge coefficient", "CdInput", "Discharge coefficient", value: 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            // Both certified lists are multi-valued inputs. ConfigureMainSubCalc hands their
            // Multiples to the active solver together with the nOptn count.
            AddInput("Certified Reynold's number", "RInput", "Certified Reynold's number", value: 0, active: false, unit: new UTFactor(), units: FactorUnits.Decimal);
            GetInput("RInput").UseIndexForMultipleName = true;
            AddInput("Certified discharge coefficient", "CInput", "Certified discharge coefficient", value: 0, active: false, unit: new UTFactor(), units: FactorUnits.Decimal);
            GetInput("CInput").UseIndexForMultipleName = true;

            // Sets each shared sub-calculation's inputs to SI units once, during setup. The
            // Configure methods later assign bare doubles to those inputs' Value properties, so
            // those numbers are taken in the unit set here. The fresh instances built further down
            // repeat this call for the same reason.
            c261.AllInputsToSiUnit();
            c262.AllInputsToSiUnit();
            c276.AllInputsToSiUnit();
            c273.AllInputsToSiUnit();
            c274.AllInputsToSiUnit();

        }

        /// <summary>
        /// Returns an empty string when there is nothing to report and a message otherwise. Both
        /// limits are allowed: 0.05 and 0.5 pass, 0.6 returns the message, and so does the default
        /// of 0.
        /// </summary>
        public string PipeDiameterWarning() {
            // The cast to double works because InputUnit is boxed as a number here; the limits are
            // compared in whatever unit InputUnit reports.
            if((double) GetInput("DuInput").InputUnit < 0.05 || (double) GetInput("DuInput").InputUnit > 0.5) {
                return "Pipe diameter outside limits";
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks T3Input only while the Joule-Thomson coefficient is calculated. With the
        /// user-entered choice it returns empty whatever the temperature.
        /// </summary>
        public string TemperatureWarning() {
            // The limits are inclusive: 273.15 and 373.15 pass, while 373.16 returns the message.
            if(GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue == true) {
                if((double) GetInput("T3Input").InputUnit < 273.15 || (double) GetInput("T3Input").InputUnit > 373.15) {
                    return "Temperature is outside limits for Joule-Thomson temperature referral";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same gate as TemperatureWarning, applied to the upstream pressure. With CalcOptn on,
        /// 25000000 exceeds 20000000 and warns, and the default of 0 is below 100000 and warns too.
        /// </summary>
        public string PressureWarning() {
            if(GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue == true) {
                if((double) GetInput("P1Input").InputUnit < 100000 || (double) GetInput("P1Input").InputUnit > 20000000) {
                    return "Line pressure is outside limits for Joule-Thomson temperature referral";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This calculation defines no constants, so the override stays empty.
        /// </summary>
        protected override void InitConstants() {
        }

        /// <summary>
        /// Each intermediate's value is a lambda that reconfigures a sub-calculation and reads from
        /// it, so nothing is stored here. The ids carry a prefix naming the source (C276, C273,
        /// C274, C261, C262), and InitActivations and ConfigureC261 look them up by those ids.
        /// </summary>
        protected override void InitIntermediates() {
            // ConfigureC261 reads this back as c261's temperature when gas uses the downstream
            // temperature.
            AddIntermediate("Intermediates", "C276T1", "Upstream temperature", () => GetC276Intermediate("T1"), false, new UTTemperature(), TemperatureUnits.Kelvin);
            // Registered with true where the other C276 entries pass false; the Flow activation
            // rule switches it on as well.
            AddIntermediate("Intermediates", "C276d", "Corrected cone diameter", () => GetC276Intermediate("d"), true, new UTLength(), LengthUnits.m);
            AddIntermediate("Intermediates", "C276D", "Corrected pipe diameter", () => GetC276Intermediate("D"), false, new UTLength(), LengthUnits.m);
            // BetaWarning runs for each of the three beta intermediates and checks all three
            // sub-calculations' values, not just this one.
            AddIntermediate("Intermediates", "Intermediates", "C276beta", "Beta ratio", () => GetC276Intermediate("beta"), false, new UTScalar(), ScalarUnits.Scalar, BetaWarning);
            AddIntermediate("Intermediates", "C276deltaW", "Pressure loss", () => GetC276Intermediate("deltaW"), false, new UTPressure(), PressureUnits.bara);
            AddIntermediate("Intermediates", "C276uJT", "Joule-Thomson coefficient", () => GetC276Intermediate("uJT"), false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperBar);
            // ConfigureC261 and GetC261DensityIntermediate read this back as the density when
            // o_DenOptnGp is Downstrm.
            AddIntermediate("Intermediates", "C276rho", "Density", () => GetC276Intermediate("rho"), false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "C276E1", "Expansibility factor", () => GetC276Intermediate("E1"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C276Cd", "Discharge coefficient", () => GetC276Intermediate("Cd"), false, new UTScalar(), ScalarUnits.Scalar);
            // ReDWarning, like BetaWarning, checks the Reynolds numbers of all three
            // sub-calculations whichever intermediate it is attached to.
            AddIntermediate("Intermediates", "Intermediates", "C276ReD", "Reynold's number", () => GetC276Intermediate("ReD"), false, new UTScalar(), ScalarUnits.Scalar, ReDWarning);
            // The c273 and c274 sub-calculations name the corrected cone diameter d-throat and
            // d-cone, where c276 uses d.
            AddIntermediate("Intermediates", "C273d-throat", "Corrected cone diameter", () => GetC273Intermediate("d-throat"), false, new UTLength(), LengthUnits.m);
            AddIntermediate("Intermediates", "C273D", "Corrected pipe diameter", () => GetC273Intermediate("D"), false, new UTLength(), LengthUnits.m);
            AddIntermediate("Intermediates", "C273Cd", "Discharge coefficient", () => GetC273Intermediate("Cd"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Intermediates", "C273Re", "Reynold's number", () => GetC273Intermediate("Re"), false, new UTScalar(), ScalarUnits.Scalar, ReDWarning);
            AddIntermediate("Intermediates", "Intermediates", "C273B", "Beta ratio", () => GetC273Intermediate("B"), false, new UTScalar(), ScalarUnits.Scalar, BetaWarning);
            AddIntermediate("Intermediates", "C274d-cone", "Corrected cone diameter", () => GetC274Intermediate("d-cone"), false, new UTLength(), LengthUnits.m);
            AddIntermediate("Intermediates", "C274D", "Corrected pipe diameter", () => GetC274Intermediate("D"), false, new UTLength(), LengthUnits.m);
            AddIntermediate("Intermediates", "Intermediates", "C274beta", "Beta ratio", () => GetC274Intermediate("beta"), false, new UTScalar(), ScalarUnits.Scalar, BetaWarning);
            AddIntermediate("Intermediates", "C274Cd", "Discharge coefficient", () => GetC274Intermediate("Cd"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Intermediates", "C274E1", "Expansibility factor", () => GetC274Intermediate("E1"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Intermediates", "C274Re", "Reynold's number", () => GetC274Intermediate("Re"), false, new UTScalar(), ScalarUnits.Scalar, ReDWarning);
            AddIntermediate("Intermediates", "C274deltaW", "Permanent pressure loss", () => GetC274Intermediate("deltaW"), false, new UTPressure(), PressureUnits.bara);
            // The C261 intermediates are shown only for gas with the volume correction factor
            // method, or for the relative-density standard density.
            AddIntermediate("Intermediates", "C261slVCFOutput", "Volume correction factor from standard to line density", () => GetC261Intermediate("slVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C261nlVCFOutput", "Volume correction factor from normal to line density", () => GetC261Intermediate("nlVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C261snVCFOutput", "Volume correction factor from standard to normal density", () => GetC261Intermediate("snVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C261pOutput", "Density", () => GetC261Intermediate("pOutput"), false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "C261psOutput", "Standard density", () => GetC261Intermediate("psOutput"), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "C261pnOutput", "Normal density", () => GetC261Intermediate("pnOutput"), false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
            // FluidOption_PropertyChanged also relabels this intermediate. It reads the shared
            // c262, while ConfigureMainSubCalc gets the same id from a fresh C262 through
            // GetParticularC262Output.
            AddIntermediate("Intermediates", "C262Density", "Line density", () => GetC262Intermediate("C262Density"), false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "C262StdDensity", "Standard density", () => GetC262Intermediate("C262StdDensity"), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        /// <summary>
        /// Checks C276beta, then C273B, then C274beta, and returns the message at the first value
        /// outside 0.45 to 0.75 (both ends allowed). Example: C276beta 0.5 passes, and C273B 0.8
        /// then returns the message. Each read goes through ConfigureMainSubCalc, which loads only
        /// the sub-calculation that SolveFor picks.
        /// </summary>
        public string BetaWarning() {
            if((double) GetIntermediate("C276beta").OutputUnit < 0.45 || (double) GetIntermediate("C276beta").OutputUnit > 0.75) {
                return "Diameter ratio, β, outside limits";
            }
            if((double) GetIntermediate("C273B").OutputUnit < 0.45 || (double) GetIntermediate("C273B").OutputUnit > 0.75) {
                return "Diameter ratio, β, outside limits";
            }
            if((double) GetIntermediate("C274beta").OutputUnit < 0.45 || (double) GetIntermediate("C274beta").OutputUnit > 0.75) {
                return "Diameter ratio, β, outside limits";
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as BetaWarning with the inclusive Reynolds-number range 80000 to 12000000.
        /// Example: a C276ReD of 50000 returns the message before the other two are read.
        /// </summary>
        public string ReDWarning() {
            if((double) GetIntermediate("C276ReD").OutputUnit < 80000 || (double) GetIntermediate("C276ReD").OutputUnit > 12000000) {
                return "Reynolds number outside limits";
            }
            if((double) GetIntermediate("C273Re").OutputUnit < 80000 || (double) GetIntermediate("C273Re").OutputUnit > 12000000) {
                return "Reynolds number outside limits";
            }
            if((double) GetIntermediate("C274Re").OutputUnit < 80000 || (double) GetIntermediate("C274Re").OutputUnit > 12000000) {
                return "Reynolds number outside limits";
            }
            return string.Empty;
        }

        /// <summary>
        /// Applies to gas only. The warning fires when (P1 − ΔP) / P1 is below 0.75.
        /// </summary>
        public string IntermediateWarning() {
            if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true) {
                // Example: P1 = 100 with ΔP = 30 gives 0.7 and warns, while ΔP = 25 gives exactly
                // 0.75 and passes. With both at their default of 0, double division gives NaN, and
                // NaN < 0.75 is false, so no message is returned.
                if(((double) GetInput("P1Input").InputUnit - (double) GetInput("deltaPInput").InputUnit) / (double) GetInput("P1Input").InputUnit < 0.75) {
                    return "Pressure ratio does not meet requirements for expansibility factor equation";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Outputs, like intermediates, are lambdas that reconfigure a sub-calculation on every
        /// read. In Flow solves c261 and c262 take C276qm as their mass flow, so reading any C261
        /// or C262 output then also recomputes c276.
        /// </summary>
        protected override void InitOutputs() {
            // The only Flow output shown unconditionally; it is also the mass flow source for
            // ConfigureC261 and ConfigureC262 in Flow solves.
            AddOutput("Flow rate", "C276qm", "Mass", () => GetC276Output("qm"), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            // Read from c273, which ConfigureMainSubCalc loads when SolveFor is neither Flow nor
            // Cone.
            AddOutput("Output", "C273deltap", "Differential pressure", () => GetC273Output("deltap"), false, new UTPressure(), PressureUnits.bara);
            // Read from c274, loaded by ConfigureMainSubCalc when SolveFor is Cone.
            AddOutput("Output", "C274duC", "Cone diameter", () => GetC274Output("duC"), false, new UTLength(), LengthUnits.m);
            // The four C261 outputs are the gas volume and energy flows; InitActivations shows
            // each one only with GasOptn and the matching CalcFor flag.
            AddOutput("Flow rate", "C261QvOutput", "Observed volume", () => GetC261Output("QvOutput"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C261QsOutput", "Standard volume", () => GetC261Output("QsOutput"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C261QnOutput", "Normal volume", () => GetC261Output("QnOutput"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C261QeOutput", "Energy", () => GetC261Output("QeOutput"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
            // In Cone and Differ solves this shows the mass derived from a given volume flow. The
            // value c273 and c274 actually use comes from a separate C262 built in
            // GetParticularC262Output.
            AddOutput("Flow rate", "C262Mass", "Mass", () => GetC262Output("Mass"), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Flow rate", "C262Observed", "Observed volume", () => GetC262Output("Observed"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C262Standard", "Standard volume", () => GetC262Output("Standard"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C262Normal", "Normal volume", () => GetC262Output("Normal"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C262Energy", "Energy", () => GetC262Output("Energy"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
            // Shown only for liquids with the Mass in air option on.
            AddOutput("Flow rate", "Qm_air", "Mass in air flow rate", () => GetC262Output("Qm_air"), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        }

        /// <summary>
        /// Each Activates call links a target group, input, intermediate or output to a trigger
        /// option. It can add one extra condition option or a list of them. The same target often
        /// appears in several calls with different conditions, one per combination of choices that
        /// needs it. All ids used here must already exist, so this runs against what the other Init
        /// methods built.
        /// </summary>
        protected override void InitActivations() {
            // nOptn and, through it, the certified Reynolds number and discharge coefficient lists
            // appear only with the Reynolds-number Cd choice.
            GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").Activates(GetOptionGroup("DisCoeffValOptnGp"));
            // Flow solves show CalcFor, the cone diameter and differential pressure inputs, and
            // the C276 intermediates. Groups that matter only for gas carry GasOptn as a
            // condition.
            Option flow = GetOptionGroup("SolveFor").GetOption("Flow");
            flow.Activates(GetOptionGroup("CalcFor"));
            // Expansibility, temperature and density position groups are shown only for gas.
            flow.Activates(GetOptionGroup("o_EOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            flow.Activates(GetOptionGroup("o_TempOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            // Temperature referral needs gas plus a downstream temperature. The Joule-Thomson
            // group also needs isenthalpic referral.
            flow.Activates(GetOptionGroup("o_T_ROptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn") });
            // The three conditions stack: fluid gas, temperature downstream and referral
            // isenthalpic.
            flow.Activates(GetOptionGroup("o_JTOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn") });
            flow.Activates(GetOptionGroup("o_DenOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            flow.Activates(GetOptionGroup("DenCorrMethOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
            // The calorific value group appears only when energy is requested.
            flow.Activates(GetOptionGroup("CalValOptnGp"), GetOptionGroup("CalcFor").GetOption("Energy"));
            // Gas shows MethOptnGp for standard or normal volume, or for energy with a
            // volume-based calorific value; each combination needs its own rule.
            flow.Activates(GetOptionGroup("MethOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
            flow.Activates(GetOptionGroup("MethOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard") });
            flow.Activates(GetOptionGroup("MethOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal") });
            flow.Activates(GetOptionGroup("VCFOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            flow.Activates(GetOptionGroup("VCFOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            flow.Activates(GetOptionGroup("VCFOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            // For liquids, LineDen is shown for mass, observed or standard volume, and StdDen only
            // for standard volume.
            flow.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Mass") });
            flow.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Observed") });
            flow.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Standard") });
            flow.Activates(GetOptionGroup("StdDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Standard") });
            // These need only the Flow option: the cone diameter and differential pressure are
            // inputs in a Flow solve.
            flow.Activates(GetInput("duInput"));
            flow.Activates(GetInput("deltaPInput"));
            flow.Activates(GetIntermediate("C276D"));
            flow.Activates(GetIntermediate("C276beta"));
            flow.Activates(GetIntermediate("C276deltaW"));
            // C276rho shows for gas with downstream density, which is when ConfigureC261 reads it
            // as c261's density.
            flow.Activates(GetIntermediate("C276rho"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
            flow.Activates(GetIntermediate("C276E1"));
            flow.Activates(GetIntermediate("C276Cd"));
            flow.Activates(GetIntermediate("C276ReD"));
            flow.Activates(GetIntermediate("C276T1"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn") });
            flow.Activates(GetIntermediate("C276d"));
            // Calculated VCF intermediates need gas, the matching CalcFor flag, the volume
            // correction factor method and VCFOptnGp set to CalcOptn.
            flow.Activates(GetIntermediate("C261slVCFOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn") });
            flow.Activates(GetIntermediate("C261slVCFOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn") });
            flow.Activates(GetIntermediate("C261nlVCFOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn") });
            flow.Activates(GetIntermediate("C261pOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Observed"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            flow.Activates(GetIntermediate("C261psOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            flow.Activates(GetIntermediate("C261psOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            flow.Activates(GetIntermediate("C261pnOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });

            // Every Flow solve shows the mass flow. The gas volume and energy outputs come from
            // c261 and the liquid ones from c262, split by the fluid condition.
            flow.Activates(GetOutput("C276qm"));
            // Gas volume and energy outputs come from c261, each shown only with GasOptn and the
            // matching CalcFor flag.
            flow.Activates(GetOutput("C261QvOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Observed") });
            flow.Activates(GetOutput("C261QsOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard") });
            flow.Activates(GetOutput("C261QnOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal") });
            flow.Activates(GetOutput("C261QeOutput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy") });
            // The liquid equivalents come from c262 under LiquidOptn. C262Mass is not shown here,
            // because C276qm already gives the mass.
            flow.Activates(GetOutput("C262Observed"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Observed") });
            flow.Activates(GetOutput("C262Standard"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Standard") });
            flow.Activates(GetOutput("C262Normal"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Normal") });
            flow.Activates(GetOutput("C262Energy"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Energy") });

            // Cone solves show From instead of CalcFor and take T1Input and deltaPInput. rhoInput
            // is needed for gas, or for a liquid flow given as normal volume or mass.
            Option cone = GetOptionGroup("SolveFor").GetOption("Cone");
            // From replaces CalcFor as the flow selector whenever SolveFor is not Flow.
            cone.Activates(GetOptionGroup("From"));
            cone.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Observed") });
            cone.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") });
            cone.Activates(GetOptionGroup("StdDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") });
            cone.Activates(GetInput("T1Input"));
            cone.Activates(GetInput("deltaPInput"));
            // kInput is needed for gas in Cone and Differ solves; other rules activate it for the
            // Flow choices that use it.
            cone.Activates(GetInput("kInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            cone.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("From").GetOption("Standard"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") });
            // For liquids with observed or standard volume, rhoInput comes from the LineDen choice
            // instead of these rules.
            cone.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            cone.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Normal") });
            cone.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Mass") });
            cone.Activates(GetIntermediate("C274D"));
            cone.Activates(GetIntermediate("C274d-cone"));
            cone.Activates(GetIntermediate("C274beta"));
            cone.Activates(GetIntermediate("C274Cd"));
            cone.Activates(GetIntermediate("C274E1"));
            cone.Activates(GetIntermediate("C274Re"));
            cone.Activates(GetIntermediate("C274deltaW"));
            // C262Mass appears whenever the flow is given as a volume, because that volume is
            // converted to mass before it reaches c274.
            cone.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Observed"));
            cone.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Standard"));
            cone.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Normal"));
            // The cone diameter result.
            cone.Activates(GetOutput("C274duC"));

            // Differ solves mirror Cone solves, with two differences: the cone diameter is an
            // input instead of the differential pressure, and gas also gets the expansibility
            // group.
            Option differential = GetOptionGroup("SolveFor").GetOption("Differ");
            differential.Activates(GetOptionGroup("From"));
            // Expansibility matters here because c273 receives the E1Input value as EInput.
            differential.Activates(GetOptionGroup("o_EOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            differential.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Observed") });
            differential.Activates(GetOptionGroup("LineDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") });
            differential.Activates(GetOptionGroup("StdDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") });
            differential.Activates(GetInput("T1Input"));
            // The cone diameter must be entered, since c273 takes it as duInputC.
            differential.Activates(GetInput("duInput"));
            differential.Activates(GetInput("kInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            differential.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("From").GetOption("Standard"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") });
            differential.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
            differential.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Normal") });
            differential.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Mass") });
            // Only the C273 intermediates are shown; c273 has no expansibility or pressure-loss
            // intermediate in this calculation.
            differential.Activates(GetIntermediate("C273D"));
            differential.Activates(GetIntermediate("C273B"));
            differential.Activates(GetIntermediate("C273Cd"));
            differential.Activates(GetIntermediate("C273Re"));
            differential.Activates(GetIntermediate("C273d-throat"));
            differential.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Observed"));
            differential.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Standard"));
            differential.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Normal"));
            // The differential pressure result.
            differential.Activates(GetOutput("C273deltap"));

            // Each DenCal method activates the follow-on groups it uses in c262. The IP and API
            // table methods use VapPress and Precision, and APIGPA uses VapPress2 and Precision2.
            Option ipOption = GetOptionGroup("DenCal").GetOption("IP");
            ipOption.Activates(GetOptionGroup("VapPress"));
            ipOption.Activates(GetOptionGroup("Precision"));
            ipOption.Activates(GetOptionGroup("ProdGroup"));
            ipOption.Activates(GetOptionGroup("StdTemp"));

            Option ipTab54Option = GetOptionGroup("DenCal").GetOption("IPTab54");
            ipTab54Option.Activates(GetOptionGroup("VapPress"));
            ipTab54Option.Activates(GetOptionGroup("Precision"));

            Option apiTab54Option = GetOptionGroup("DenCal").GetOption("APITab54");
            apiTab54Option.Activates(GetOptionGroup("VapPress"));
            apiTab54Option.Activates(GetOptionGroup("Precision"));
            apiTab54Option.Activates(GetOptionGroup("DenRange"));
            apiTab54Option.Activates(GetOptionGroup("Units"));

            Option apiDenRef84Option = GetOptionGroup("DenCal").GetOption("APIDenRef84");
            apiDenRef84Option.Activates(GetOptionGroup("VapPress"));
            apiDenRef84Option.Activates(GetOptionGroup("Precision"));
            apiDenRef84Option.Activates(GetOptionGroup("ProdGroup"));
            apiDenRef84Option.Activates(GetOptionGroup("StdTemp"));
            apiDenRef84Option.Activates(GetOptionGroup("DenRange"));
            apiDenRef84Option.Activates(GetOptionGroup("Units"));

            Option apiDenRef04Option = GetOptionGroup("DenCal").GetOption("APIDenRef04");
            // APIDenRef04 needs the commodity group and the three-way standard temperature, and
            // none of the precision or vapour pressure groups.
            apiDenRef04Option.Activates(GetOptionGroup("ComGroup"));
            apiDenRef04Option.Activates(GetOptionGroup("StdTemp2"));
            apiDenRef04Option.Activates(GetOptionGroup("StdTemp2"));

            // APIGPA uses the second set of vapour pressure and precision groups.
            Option apiGpaOption = GetOptionGroup("DenCal").GetOption("APIGPA");
            apiGpaOption.Activates(GetOptionGroup("VapPress2"));
            apiGpaOption.Activates(GetOptionGroup("Precision2"));
            apiGpaOption.Activates(GetOptionGroup("StdTemp2"));

            // A user-entered specific gravity still needs the standard temperature choice.
            GetOptionGroup("DenCal").GetOption("UserRD").Activates(GetOptionGroup("StdTemp2"));

            // Only UserEntOptn shows CdInput, but ConfigureMainSubCalc forwards its value under
            // every Cd choice.
            GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));

            // The nOptn option, not the Cd choice directly, activates the two certified-value
            // lists.
            Option dataPointsOption = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
            dataPointsOption.Activates(GetInput("RInput"));
            dataPointsOption.Activates(GetInput("CInput"));

            // T1Input and T3Input are each tied to their position choice. Later rules add more
            // routes to both, such as the liquid and isenthalpic cases.
            GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Activates(GetInput("T1Input"));
            GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(GetInput("T3Input"));


            // Downstream density always needs rhoDInput, and it needs T3Input too when density
            // referral is isenthalpic.
            Option downstreamDensityOption = GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn");
            downstreamDensityOption.Activates(GetInput("T3Input"), GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenthaOptn"));
            downstreamDensityOption.Activates(GetInput("rhoDInput"));

            // The user Joule-Thomson coefficient shows only with UserEntOptn; CalcOptn instead
            // turns on the range checks.
            GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").Activates(GetInput("uJTInput"));

            // When standard density is calculated, DenCal is shown along with the inputs the
            // chosen method needs. Each input's condition names the method or sub-group that reads
            // it. The same pattern repeats further down for a calculated line density.
            Option stdDenCalculatedOption = GetOptionGroup("StdDen").GetOption("Calculated");
            stdDenCalculatedOption.Activates(GetOptionGroup("DenCal"));
            // For liquids, a calculated standard density still needs the line density as its
            // starting point.
            stdDenCalculatedOption.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            stdDenCalculatedOption.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalculatedOption.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            stdDenCalculatedOption.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
            stdDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IP"));
            stdDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            stdDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APITab54"));
            stdDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            stdDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            stdDenCalculatedOption.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            stdDenCalculatedOption.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            stdDenCalculatedOption.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            stdDenCalculatedOption.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
            stdDenCalculatedOption.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            stdDenCalculatedOption.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            stdDenCalculatedOption.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
            stdDenCalculatedOption.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            // The computed standard density is shown only for liquids.
            stdDenCalculatedOption.Activates(GetIntermediate("C262StdDensity"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            Option stdDenUserOption = GetOptionGroup("StdDen").GetOption("User");
            stdDenUserOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
            stdDenUserOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });

            // A calculated line density follows the same rules as a calculated standard density.
            // It also needs the user's standard density as its starting point, and it shows
            // C262Density.
            Option lineDenCalculatedOption = GetOptionGroup("LineDen").GetOption("Calculated");
            lineDenCalculatedOption.Activates(GetOptionGroup("DenCal"));
            lineDenCalculatedOption.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenCalculatedOption.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            lineDenCalculatedOption.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
            lineDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IP"));
            lineDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            lineDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APITab54"));
            lineDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            lineDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenCalculatedOption.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            lineDenCalculatedOption.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            lineDenCalculatedOption.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenCalculatedOption.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenCalculatedOption.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenCalculatedOption.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            lineDenCalculatedOption.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            lineDenCalculatedOption.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
            lineDenCalculatedOption.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            lineDenCalculatedOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
            lineDenCalculatedOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
            // FluidOption_PropertyChanged also relabels this intermediate. It is shown only for
            // liquids with a calculated line density.
            lineDenCalculatedOption.Activates(GetIntermediate("C262Density"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            // A user-entered line density is needed only for liquids; gas rhoInput comes from
            // other rules.
            GetOptionGroup("LineDen").GetOption("User").Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            // Gas always needs the upstream pressure, and it needs the expansibility factor only
            // when that is user-entered.
            Option gasOption = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
            gasOption.Activates(GetInput("P1Input"));
            gasOption.Activates(GetInput("E1Input"), GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn"));

            // For liquids, T1Input is always shown because gas-only temperature choices do not
            // apply.
            GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Activates(GetInput("T1Input"));
            // The isentropic exponent is needed by isentropic density referral and by a calculated
            // expansibility factor.
            GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenOptn").Activates(GetInput("kInput"));
            GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Activates(GetInput("kInput"));

            // A downstream temperature brings kInput for isentropic referral and the Joule-Thomson
            // intermediate for isenthalpic referral.
            Option downstreamTempOption = GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn");
            downstreamTempOption.Activates(GetInput("kInput"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn"));
            downstreamTempOption.Activates(GetIntermediate("C276uJT"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn"));

            // Isenthalpic density referral needs both compressibilities.
            Option isenthalpicDensityOption = GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenthaOptn");
            isenthalpicDensityOption.Activates(GetInput("Z1Input"));
            isenthalpicDensityOption.Activates(GetInput("Z3Input"));

            // A calculated VCF under the volume correction factor method also needs the upstream
            // compressibility.
            GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").Activates(GetInput("Z1Input"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"));

            // For a mass-based flow, gas needs the upstream density as well as the mass flow.
            Option fromMassOption = GetOptionGroup("From").GetOption("Mass");
            fromMassOption.Activates(GetInput("Mass"));
            fromMassOption.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            GetOptionGroup("From").GetOption("Observed").Activates(GetInput("Observed"));
            GetOptionGroup("From").GetOption("Standard").Activates(GetInput("Standard"));

            // A normal-volume flow needs the normal density for liquids, or for gas with upstream
            // density.
            Option fromNormalOption = GetOptionGroup("From").GetOption("Normal");
            fromNormalOption.Activates(GetInput("Normal"));
            fromNormalOption.Activates(GetInput("NormDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            fromNormalOption.Activates(GetInput("NormDen"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") });

            // A calculated VCF needs rhoInput or rhoDInput to match the density position, plus the
            // base or normal PTZ set that the requested flow uses.
            Option vcfCalculatedOption = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");
            vcfCalculatedOption.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
            vcfCalculatedOption.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            // Base conditions serve observed, standard and volume-based energy flows; normal
            // conditions serve only the normal flow.
            vcfCalculatedOption.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            vcfCalculatedOption.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            vcfCalculatedOption.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            vcfCalculatedOption.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            vcfCalculatedOption.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            vcfCalculatedOption.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            vcfCalculatedOption.Activates(GetInput("TbInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
            vcfCalculatedOption.Activates(GetInput("PbInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
            vcfCalculatedOption.Activates(GetInput("ZbInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
            vcfCalculatedOption.Activates(GetInput("TnInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal") });
            vcfCalculatedOption.Activates(GetInput("PnInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal") });
            vcfCalculatedOption.Activates(GetInput("ZnInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal") });

            // A volume-based calorific value shows the liquid standard density group and
            // CVvolInput. The mass-based choice shows CVmassInput.
            Option volumeBasedOption = GetOptionGroup("CalValOptnGp").GetOption("VolBOptn");
            volumeBasedOption.Activates(GetOptionGroup("StdDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            volumeBasedOption.Activates(GetInput("CVvolInput"));
            GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(GetInput("CVmassInput"));
            // Mass in the CalcFor group needs rhoInput for a liquid with user line density, or for
            // gas with upstream density.
            Option calcMassOption = GetOptionGroup("CalcFor").GetOption("Mass");
            calcMassOption.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("LineDen").GetOption("User") });
            calcMassOption.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            // The mass-in-air option becomes available only for liquids that also request mass.
            calcMassOption.Activates(GetOptionGroup("CalcFor").GetOption("Mass in air"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

            // Mass in air adds its output for liquids and brings the StdDen group with it.
            Option massInAirOption = GetOptionGroup("CalcFor").GetOption("Mass in air");
            massInAirOption.Activates(GetOutput("Qm_air"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            massInAirOption.Activates(GetOptionGroup("StdDen"));
            massInAirOption.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("StdDen").GetOption("User") });

            // Gas observed volume under the density method needs the upstream density.
            GetOptionGroup("CalcFor").GetOption("Observed").Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") });

            // Gas standard volume under the density method needs a standard density source and the
            // upstream density.
            Option calcStandardOption = GetOptionGroup("CalcFor").GetOption("Standard");
            calcStandardOption.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });
            calcStandardOption.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });

            Option calcNormalOption = GetOptionGroup("CalcFor").GetOption("Normal");
            calcNormalOption.Activates(GetInput("NormDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            calcNormalOption.Activates(GetInput("NormDen"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });
            calcNormalOption.Activates(GetInput("rhoInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });

            // Volume-based energy for gas under the density method also needs the standard density
            // source.
            GetOptionGroup("CalcFor").GetOption("Energy").Activates(GetOptionGroup("StdDenOptnGp"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });

            // User-entered VCFs are tied to the requested flow; both density positions lead to the
            // same input.
            Option vcfUserOption = GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");
            vcfUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            vcfUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
            vcfUserOption.Activates(GetInput("VCFnlInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            vcfUserOption.Activates(GetInput("VCFnlInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
            vcfUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") });
            vcfUserOption.Activates(GetInput("VCFslInput"), new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });

            // StandardDen is the user's standard density for the gas StdDenOptnGp choice; StdDen
            // rules cover the liquid side.
            GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(GetInput("StandardDen"));

            // A relative-density input needs the air density and RD, and it shows the standard
            // density that c261 derives from them.
            Option relDenOption = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
            relDenOption.Activates(GetInput("pAirInput"));
            relDenOption.Activates(GetInput("RD"));
            relDenOption.Activates(GetIntermediate("C261psOutput"));
        }

        private string DownstreamTempWarning() {
            if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true && GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue == true) {
                if((double) GetInput("T3Input").InputUnit < 273.15 || (double) GetInput("T3Input").InputUnit > 373.15) {
                    return "Temperature is outside limits for Joule-Thomson temperature referral";
                }
            }
            return string.Empty;
        }

        private string LinePressureWarning() {
            if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true && GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue == true) {
                if((double) GetInput("P1Input").InputUnit < 100000 || (double) GetInput("P1Input").InputUnit > 20000000) {
                    return "Line pressure is outside limits for Joule-Thomson temperature referral";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads the one sub-calculation chosen by SolveFor with this calculation's selections and
        /// values. It runs before every read of a C276, C273 or C274 value. Each radio group is
        /// copied by finding its first selected option here and setting the same id true on the
        /// sub-calculation; other options there are not set false by this code. Inputs go from
        /// InputUnit to the sub-calculation's Value. Some ids change on the way, such as
        /// alphadInput to alphadInputC and E1Input to EInput.
        /// </summary>
        private void ConfigureMainSubCalc() {
            Calculation main;
            OptionGroup solve = GetOptionGroup("SolveFor");
            IOption op;
            //Configure Flow rate edition
            if(solve.GetOption("Flow").BoolValue == true) {
                // Flow branch: c276 gets every selection and value it can use, whichever of them
                // the current choices make active.
                main = c276;
                // The id of the selected option, GasOptn or LiquidOptn, is set true on c276's
                // fluid group.
                op = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_flOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                // Only the group id differs: o_v_CdOptnGp here, o_c_CdOptnGp on the
                // sub-calculation.
                main.GetOptionGroup("o_c_CdOptnGp").GetOption(op.Id).Value = true;
                // Options[0] is the group's only option, nOptn; its integer value is forwarded
                // rather than a selection.
                op = GetOptionGroup("DisCoeffValOptnGp").Options[0];
                main.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = op.Value;
                op = GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_EOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("o_TempOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_TempOptnGp").GetOption(op.Id).Value = true;
                // The referral ids differ between the two sides, so the selection is mapped by
                // hand instead of copied by id.
                if(GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn").BoolValue == true) {
                    main.GetOptionGroup("o_T_RefOptnGp").GetOption("IsentropicOptn").Value = true;
                } else {
                    main.GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn").Value = true;
                }
                // Copied even when the Joule-Thomson group is inactive; c276 then receives its
                // default or last selection.
                op = GetOptionGroup("o_JTOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_JTOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("o_DenOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_DenOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("DenCorrMethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                // The density referral choice lands in c276's MethOptnGp, a group whose id differs
                // from DenCorrMethOptnGp.
                main.GetOptionGroup("MethOptnGp").GetOption(op.Id).Value = true;
                // c276's density comes from one of three sources, checked in this order. First, a
                // liquid with a calculated line density and a mass, observed or standard flow uses
                // C262Density. Second, an active C261pOutput (gas, observed volume, VCF method)
                // supplies the density. Otherwise the user's rhoInput is used.
                if(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true &&
                    (GetOptionGroup("CalcFor").GetOption("Mass").BoolValue == true ||
                    GetOptionGroup("CalcFor").GetOption("Observed").BoolValue == true ||
                    GetOptionGroup("CalcFor").GetOption("Standard").BoolValue == true) &&
                    GetOptionGroup("LineDen").GetOption("Calculated").BoolValue == true) {
                    // GetParticularC262Output builds its own C262, so this read leaves the shared
                    // c262 field's configuration as it was.
                    main.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", intermediate: true);
                } else if(GetIntermediate("C261pOutput").IsActive) {
                    // The density here comes from a separate C261 instance built by
                    // GetC261DensityIntermediate, not from the c261 field.
                    main.GetInput("rhoInput").Value = GetC261DensityIntermediate();
                } else {
                    main.GetInput("rhoInput").Value = (double) GetInput("rhoInput").InputUnit;
                }
                // The remaining inputs are copied one to one. Inactive inputs still pass their
                // current values, which c276 ignores or uses according to the options set above.
                main.GetInput("DuInput").Value = (double) GetInput("DuInput").InputUnit;
                main.GetInput("alphaDInput").Value = (double) GetInput("alphaDInput").InputUnit;
                main.GetInput("TDcInput").Value = (double) GetInput("TDcInput").InputUnit;
                main.GetInput("duInput").Value = (double) GetInput("duInput").InputUnit;
                main.GetInput("alphadInput").Value = (double) GetInput("alphadInput").InputUnit;
                main.GetInput("TdcInput").Value = (double) GetInput("TdcInput").InputUnit;
                main.GetInput("deltaPInput").Value = (double) GetInput("deltaPInput").InputUnit;
                main.GetInput("u1Input").Value = (double) GetInput("u1Input").InputUnit;
                main.GetInput("T1Input").Value = (double) GetInput("T1Input").InputUnit;
                main.GetInput("T3Input").Value = (double) GetInput("T3Input").InputUnit;
                main.GetInput("uJTInput").Value = (double) GetInput("uJTInput").InputUnit;
                main.GetInput("P1Input").Value = (double) GetInput("P1Input").InputUnit;
                main.GetInput("kInput").Value = (double) GetInput("kInput").InputUnit;
                main.GetInput("rhoDInput").Value = (double) GetInput("rhoDInput").InputUnit;
                main.GetInput("E1Input").Value = (double) GetInput("E1Input").InputUnit;
                main.GetInput("Z1Input").Value = (double) GetInput("Z1Input").InputUnit;
                main.GetInput("Z3Input").Value = (double) GetInput("Z3Input").InputUnit;
                main.GetInput("CdInput").Value = (double) GetInput("CdInput").InputUnit;
                // The certified Reynolds number and discharge coefficient lists are handed over
                // through their Multiples property, together with the nOptn count set above.
                main.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
                main.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
                return;
            } else if(solve.GetOption("Cone").BoolValue == true) {
                //Configure Cone diameter edition
                main = c274;
                // Cone branch: the meter type and the 2005Optn standard option are set to fixed
                // choices, not taken from this calculation's options.
                main.GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn").Value = true;
                op = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_flOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_c_CdOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("DisCoeffValOptnGp").Options[0];
                main.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = op.Value;
                // Set only on c274; the differential branch does not touch this group.
                main.GetOptionGroup("o_Std1OptnGp").GetOption("2005Optn").Value = true;
                // The cone solve's mass flow is the Mass input when the flow is given as mass.
                // Otherwise it is the Mass output of a fresh C262 that converts the given volume
                // flow.
                if(GetOptionGroup("From").GetOption("Mass").BoolValue == true) {
                    main.GetInput("qmInput").Value = (double) GetInput("Mass").InputUnit;
                } else {
                    main.GetInput("qmInput").Value = GetParticularC262Output("Mass", intermediate: false);
                }
                // A liquid with a calculated line density and an observed or standard flow takes
                // its density from a fresh C262. Every other case uses rhoInput as entered. Unlike
                // the Flow branch, the C261 density is not consulted here.
                if(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true &&
                    (GetOptionGroup("From").GetOption("Observed").BoolValue == true ||
                    GetOptionGroup("From").GetOption("Standard").BoolValue == true) &&
                    GetOptionGroup("LineDen").GetOption("Calculated").BoolValue == true) {
                    main.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", intermediate: true);
                } else {
                    main.GetInput("rhoInput").Value = (double) GetInput("rhoInput").InputUnit;
                }
                // duInput is not passed, because the cone diameter is what c274 solves for; the
                // cone-element values use the ids alphadInputC and TdcInputC there.
                main.GetInput("DuInput").Value = (double) GetInput("DuInput").InputUnit;
                main.GetInput("alphaDInput").Value = (double) GetInput("alphaDInput").InputUnit;
                main.GetInput("TDcInput").Value = (double) GetInput("TDcInput").InputUnit;
                // alphadInput and TdcInput are renamed to alphadInputC and TdcInputC on c274.
                main.GetInput("alphadInputC").Value = (double) GetInput("alphadInput").InputUnit;
                main.GetInput("TdcInputC").Value = (double) GetInput("TdcInput").InputUnit;
                main.GetInput("deltaPInput").Value = (double) GetInput("deltaPInput").InputUnit;
                main.GetInput("P1Input").Value = (double) GetInput("P1Input").InputUnit;
                main.GetInput("T1Input").Value = (double) GetInput("T1Input").InputUnit;
                main.GetInput("u1Input").Value = (double) GetInput("u1Input").InputUnit;
                main.GetInput("kInput").Value = (double) GetInput("kInput").InputUnit;
                main.GetInput("CdInput").Value = (double) GetInput("CdInput").InputUnit;
                main.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
                main.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
                return;
            } else {
                //Configure Differential pressure edition
                main = c273;
                // Differential branch: c273 gets the same fixed meter type as c274 but no standard
                // option. Unlike the cone branch, it also takes the expansibility selection.
                main.GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn").Value = true;
                op = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_flOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_EOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                main.GetOptionGroup("o_c_CdOptnGp").GetOption(op.Id).Value = true;
                op = GetOptionGroup("DisCoeffValOptnGp").Options[0];
                main.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = op.Value;
                // The mass flow is chosen the same way as in the cone branch: the Mass input as
                // entered, or a fresh C262's Mass output for a volume flow.
                if(GetOptionGroup("From").GetOption("Mass").BoolValue == true) {
                    main.GetInput("qmInput").Value = (double) GetInput("Mass").InputUnit;
                } else {
                    main.GetInput("qmInput").Value = GetParticularC262Output("Mass", intermediate: false);
                }
                // The density source follows the same rule as the cone branch.
                if(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true &&
                    (GetOptionGroup("From").GetOption("Observed").BoolValue == true ||
                    GetOptionGroup("From").GetOption("Standard").BoolValue == true) &&
                    GetOptionGroup("LineDen").GetOption("Calculated").BoolValue == true) {
                    main.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", intermediate: true);
                } else {
                    main.GetInput("rhoInput").Value = (double) GetInput("rhoInput").InputUnit;
                }
                main.GetInput("DuInput").Value = (double) GetInput("DuInput").InputUnit;
                main.GetInput("alphaDInput").Value = (double) GetInput("alphaDInput").InputUnit;
                main.GetInput("TDcInput").Value = (double) GetInput("TDcInput").InputUnit;
                // Here the cone diameter is passed, as duInputC, and deltaPInput is not, because
                // c273 produces the differential pressure.
                main.GetInput("duInputC").Value = (double) GetInput("duInput").InputUnit;
                main.GetInput("alphadInputC").Value = (double) GetInput("alphadInput").InputUnit;
                main.GetInput("TdcInputC").Value = (double) GetInput("TdcInput").InputUnit;
                main.GetInput("T1Input").Value = (double) GetInput("T1Input").InputUnit;
                main.GetInput("u1Input").Value = (double) GetInput("u1Input").InputUnit;
                main.GetInput("P1Input").Value = (double) GetInput("P1Input").InputUnit;
                main.GetInput("kInput").Value = (double) GetInput("kInput").InputUnit;
                // E1Input reaches c273 under the id EInput.
                main.GetInput("EInput").Value = (double) GetInput("E1Input").InputUnit;
                main.GetInput("CdInput").Value = (double) GetInput("CdInput").InputUnit;
                main.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
                main.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
            }
        }

        /// <summary>
        /// Loads the shared c261 before any C261 intermediate or output is read. In a Flow solve
        /// its mass flow is the C276qm output, so configuring c261 also reconfigures and runs c276;
        /// otherwise it is the Mass input. GetC261DensityIntermediate repeats most of these steps
        /// on a separate instance.
        /// </summary>
        private void ConfigureC261() {
            // The CalcFor flags become c261's volume and energy switches; mass has no counterpart
            // here because c261 receives the mass as an input.
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
            // c261 is always told its density is a line density.
            c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
            
            // The calorific value, VCF and standard density selections are copied by id. This
            // relies on both sides using the same option ids, for example VolBOptn and MassBOptn.
            IOption option = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("CalValOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("VCFOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("StdDenOptnGp").GetOption(option.Id).Value = true;

            // When Observed is the only volume output (Standard and Normal off) and energy is off
            // or volume based, c261 is forced to the density method whatever MethOptnGp says.
            // Example: Observed on and Energy on with MassBOptn makes the last clause false, so
            // MethOptnGp's own selection is forwarded.
            if(GetOptionGroup("CalcFor").GetOption("Observed").BoolValue == true && GetOptionGroup("CalcFor").GetOption("Standard").BoolValue == false &&
                GetOptionGroup("CalcFor").GetOption("Normal").BoolValue == false &&
                (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue == false || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue == true && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue == true))) {
                c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
            } else {
                option = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c261.GetOptionGroup("MethOptnGp").GetOption(option.Id).Value = true;
            }

            // In a Flow solve, reading C276qm runs ConfigureMainSubCalc, so c276 is recomputed
            // before c261 receives its mass flow.
            if(GetOptionGroup("SolveFor").GetOption("Flow").BoolValue == true) {
                c261.GetInput("QmInput").Value = (double) GetOutput("C276qm").OutputUnit;
            } else {
                c261.GetInput("QmInput").Value = (double) GetInput("Mass").InputUnit;
            }

            // Density position decides the source: upstream uses rhoInput, downstream uses the
            // C276rho intermediate, which reconfigures c276 again.
            if(GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue == true) {
                c261.GetInput("pInput").Value = (double) GetInput("rhoInput").InputUnit;
            } else {
                c261.GetInput("pInput").Value = (double) GetIntermediate("C276rho").OutputUnit;
            }

            // With gas and a downstream temperature, c261 takes the C276T1 intermediate. Otherwise
            // it takes T1Input.
            if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true && 
               GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue == true) {
                c261.GetInput("TInput").Value = (double) GetIntermediate("C276T1").OutputUnit;
            } else {
                c261.GetInput("TInput").Value = (double) GetInput("T1Input").InputUnit;
            }

            // The remaining values are copied one to one whether or not their inputs are active.
            c261.GetInput("psInput").Value = (double) GetInput("StandardDen").InputUnit;
            c261.GetInput("pnInput").Value = (double) GetInput("NormDen").InputUnit;
            c261.GetInput("VCFslInput").Value = (double) GetInput("VCFslInput").InputUnit;
            c261.GetInput("VCFnlInput").Value = (double) GetInput("VCFnlInput").InputUnit;
            c261.GetInput("VCFsnInput").Value = (double) GetInput("VCFsnInput").InputUnit;
            c261.GetInput("PInput").Value = (double) GetInput("P1Input").InputUnit;
            c261.GetInput("ZInput").Value = (double) GetInput("Z1Input").InputUnit;
            c261.GetInput("TbInput").Value = (double) GetInput("TbInput").InputUnit;
            c261.GetInput("PbInput").Value = (double) GetInput("PbInput").InputUnit;
            c261.GetInput("ZbInput").Value = (double) GetInput("ZbInput").InputUnit;
            c261.GetInput("TnInput").Value = (double) GetInput("TnInput").InputUnit;
            c261.GetInput("PnInput").Value = (double) GetInput("PnInput").InputUnit;
            c261.GetInput("ZnInput").Value = (double) GetInput("ZnInput").InputUnit;
            c261.GetInput("CVvolInput").Value = (double) GetInput("CVvolInput").InputUnit;
            c261.GetInput("CVmassInput").Value = (double) GetInput("CVmassInput").InputUnit;
            c261.GetInput("pAirInput").Value = (double) GetInput("pAirInput").InputUnit;
            c261.GetInput("RD").Value = (double) GetInput("RD").InputUnit;
            return;
        }

        /// <summary>
        /// Passes through to the shared c262's rhos_air without calling ConfigureC262 first, so it
        /// reflects c262's last configuration.
        /// </summary>
        protected double rhos_air_262() {
            return c262.rhos_air();
        }

        /// <summary>
        /// Reads c262's StandardDen as last pushed by ConfigureC262, without reconfiguring.
        /// </summary>
        protected double standardDen_262() {
            return (double) c262.GetInput("StandardDen").InputUnit;
        }

        /// <summary>
        /// Loads the shared c262 before each C262 read. It sets the Calculate and From groups by
        /// solve mode, forwards the density method groups by id, and fills the inputs. The mass
        /// comes from C276qm in Flow solves and from the Mass input otherwise.
        /// GetParticularC262Output repeats the same steps on a new instance.
        /// </summary>
        private void ConfigureC262() {
            OptionGroup solve = GetOptionGroup("SolveFor");
            IOption op;

            //Calculate for options
            if(solve.GetOption("Flow").BoolValue == true) {
                // In a Flow solve, c262 always starts from mass, the c276 result, and calculates
                // whatever CalcFor requests.
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
                c262.GetOptionGroup("Calculate").GetOption("Mass in air").Value = GetOptionGroup("CalcFor").GetOption("Mass in air").Value;
                c262.GetOptionGroup("From").GetOption("Mass").Value = true;
            } else {
                // In Cone and Differ solves, From follows this calculation's choice and only mass
                // is calculated. That mass is what c273 and c274 take as qmInput.
                op = GetOptionGroup("From").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c262.GetOptionGroup("From").GetOption(op.Id).Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
            }

            //Configure other options
            c262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

            // The StdDen selection is forwarded first, so the gas branch below can override it
            // with User in Cone and Differ solves.
            op = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdDen").GetOption(op.Id).Value = true;

            // Gas always uses a user line density in c262. Outside Flow solves it also uses a user
            // standard density. Liquids forward their own LineDen choice.
            if(solve.GetOption("Flow").BoolValue == true) {
                if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true) {
                    c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
                } else {
                    op = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                    c262.GetOptionGroup("LineDen").GetOption(op.Id).Value = true;
                }
            } else {
                if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true) {
                    c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
                    c262.GetOptionGroup("StdDen").GetOption("User").Value = true;
                } else {
                    op = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                    c262.GetOptionGroup("LineDen").GetOption(op.Id).Value = true;
                }
            }

            // The volume-based choice maps to c262's Vol option; anything else maps to Mass.
            if(GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue == true) {
                c262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            } else {
                c262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            }

            // Each density method group is forwarded even when inactive, so c262 receives these
            // groups' default selections for methods that are not chosen.
            op = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("DenCal").GetOption(op.Id).Value = true;

            op = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Precision2").GetOption(op.Id).Value = true;

            op = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("VapPress2").GetOption(op.Id).Value = true;

            op = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Precision").GetOption(op.Id).Value = true;

            op = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("ComGroup").GetOption(op.Id).Value = true;

            op = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("ProdGroup").GetOption(op.Id).Value = true;

            op = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdTemp").GetOption(op.Id).Value = true;

            op = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdTemp2").GetOption(op.Id).Value = true;

            op = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("DenRange").GetOption(op.Id).Value = true;

            op = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Units").GetOption(op.Id).Value = true;

            // In a Flow solve, reading C276qm reconfigures and runs c276 before c262 receives the
            // mass.
            if(solve.GetOption("Flow").BoolValue == true) {
                c262.GetInput("Mass").Value = (double) GetOutput("C276qm").OutputUnit;
            } else {
                c262.GetInput("Mass").Value = (double) GetInput("Mass").InputUnit;
            }

            // The volume flows are copied even when From is Mass; c262's From selection decides
            // which one it uses.
            c262.GetInput("Observed").Value = (double) GetInput("Observed").InputUnit;
            c262.GetInput("Standard").Value = (double) GetInput("Standard").InputUnit;
            c262.GetInput("Normal").Value = (double) GetInput("Normal").InputUnit;
            // rhoInput feeds c262's LineDen input whatever the LineDen option.
            c262.GetInput("LineDen").Value = (double) GetInput("rhoInput").InputUnit;
            c262.GetInput("StandardDen").Value = (double) GetInput("StandardDen").InputUnit;
            c262.GetInput("NormDen").Value = (double) GetInput("NormDen").InputUnit;
            // T1Input and P1Input become C262Temp and C262Pressure, and SG becomes C262RelDen.
            c262.GetInput("C262Temp").Value = (double) GetInput("T1Input").InputUnit;
            c262.GetInput("C262Pressure").Value = (double) GetInput("P1Input").InputUnit;
            c262.GetInput("C262EqPress").Value = (double) GetInput("EqPress").InputUnit;
            c262.GetInput("C262Thermal").Value = (double) GetInput("Thermal").InputUnit;
            c262.GetInput("C262RelDen").Value = (double) GetInput("SG").InputUnit;
            c262.GetInput("C262K0").Value = (double) GetInput("K0").InputUnit;
            c262.GetInput("C262K1").Value = (double) GetInput("K1").InputUnit;
            c262.GetInput("C262K2").Value = (double) GetInput("K2").InputUnit;
            c262.GetInput("C262VCF").Value = (double) GetInput("VCF").InputUnit;
            c262.GetInput("C262CTL").Value = (double) GetInput("CTL").InputUnit;
            c262.GetInput("C262CPL").Value = (double) GetInput("CPL").InputUnit;
            c262.GetInput("CVvolInput").Value = (double) GetInput("CVvolInput").InputUnit;
            c262.GetInput("CVmassInput").Value = (double) GetInput("CVmassInput").InputUnit;

            return;
        }

        #region GetOutputsIntermediates


        /// <summary>
        /// Every C261 read runs ConfigureC261 first, so the number reflects the current options and
        /// inputs. Reading several C261 values repeats the whole configuration each time.
        /// </summary>
        private double GetC261Intermediate(string id) {
            ConfigureC261();
            return (double) c261.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// Every C262 read runs ConfigureC262 first, on the shared c262 instance.
        /// </summary>
        private double GetC262Intermediate(string id) {
            ConfigureC262();
            return (double) c262.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// ConfigureMainSubCalc loads only the sub-calculation SolveFor picks, so c276 is refreshed
        /// here only while Flow is selected.
        /// </summary>
        private double GetC276Intermediate(string id) {
            ConfigureMainSubCalc();
            return (double) c276.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// c273 is refreshed here only when SolveFor is neither Flow nor Cone.
        /// </summary>
        private double GetC273Intermediate(string id) {
            ConfigureMainSubCalc();
            return (double) c273.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// c274 is refreshed here only while Cone is selected.
        /// </summary>
        private double GetC274Intermediate(string id) {
            ConfigureMainSubCalc();
            return (double) c274.GetIntermediate(id).OutputUnit;
        }


        /// <summary>
        /// The output getters repeat the intermediate getters' pattern: configure, then read
        /// OutputUnit as a double.
        /// </summary>
        private double GetC261Output(string id) {
            ConfigureC261();
            return (double) c261.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Reads from the shared c262 after ConfigureC262.
        /// </summary>
        private double GetC262Output(string id) {
            ConfigureC262();
            return (double) c262.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// C276qm resolves here; ConfigureC261 and ConfigureC262 also call it in Flow solves.
        /// </summary>
        private double GetC276Output(string id) {
            ConfigureMainSubCalc();
            return (double) c276.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Supplies the C273deltap output.
        /// </summary>
        private double GetC273Output(string id) {
            ConfigureMainSubCalc();
            return (double) c273.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Supplies the C274duC output.
        /// </summary>
        private double GetC274Output(string id) {
            ConfigureMainSubCalc();
            return (double) c274.GetOutput(id).OutputUnit;
        }

        #endregion

        #region GetIntermediates

        /// <summary>
        /// Builds and configures a separate C261 with the same settings as ConfigureC261, except
        /// that QmInput is never set, and returns its pOutput density. ConfigureMainSubCalc calls
        /// it for the Flow solve's density when C261pOutput is active.
        /// </summary>
        private double GetC261DensityIntermediate() {
            // The local variable hides the c261 field, so the shared instance keeps its
            // configuration.
            C261 c261 = new C261();
            // The fresh instance needs its inputs put into SI units before values are pushed, as
            // InitInputs does for the shared instances.
            c261.AllInputsToSiUnit();
            // Same CalcFor-to-CalcOptnGp mapping as ConfigureC261.
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
            c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
            
            IOption option = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("CalValOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("VCFOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("StdDenOptnGp").GetOption(option.Id).Value = true;

            // Same forcing rule as ConfigureC261: observed volume alone, with energy off or volume
            // based, selects DensityOptn.
            if(GetOptionGroup("CalcFor").GetOption("Observed").BoolValue == true && GetOptionGroup("CalcFor").GetOption("Standard").BoolValue == false &&
                GetOptionGroup("CalcFor").GetOption("Normal").BoolValue == false &&
                (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue == false || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue == true && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue == true))) {
                c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
            } else {
                option = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c261.GetOptionGroup("MethOptnGp").GetOption(option.Id).Value = true;
            }

            // Downstream density reads the C276rho intermediate, which goes through
            // ConfigureMainSubCalc.
            if(GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue == true) {
                c261.GetInput("pInput").Value = (double) GetInput("rhoInput").InputUnit;
            } else {
                c261.GetInput("pInput").Value = (double) GetIntermediate("C276rho").OutputUnit;
            }

            // Gas with a downstream temperature uses C276T1; otherwise T1Input is used.
            if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true &&
               GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue == true) {
                c261.GetInput("TInput").Value = (double) GetIntermediate("C276T1").OutputUnit;
            } else {
                c261.GetInput("TInput").Value = (double) GetInput("T1Input").InputUnit;
            }

            c261.GetInput("psInput").Value = (double) GetInput("StandardDen").InputUnit;
            c261.GetInput("pnInput").Value = (double) GetInput("NormDen").InputUnit;
            c261.GetInput("VCFslInput").Value = (double) GetInput("VCFslInput").InputUnit;
            c261.GetInput("VCFnlInput").Value = (double) GetInput("VCFnlInput").InputUnit;
            c261.GetInput("VCFsnInput").Value = (double) GetInput("VCFsnInput").InputUnit;
            c261.GetInput("PInput").Value = (double) GetInput("P1Input").InputUnit;
            c261.GetInput("ZInput").Value = (double) GetInput("Z1Input").InputUnit;
            c261.GetInput("TbInput").Value = (double) GetInput("TbInput").InputUnit;
            c261.GetInput("PbInput").Value = (double) GetInput("PbInput").InputUnit;
            c261.GetInput("ZbInput").Value = (double) GetInput("ZbInput").InputUnit;
            c261.GetInput("TnInput").Value = (double) GetInput("TnInput").InputUnit;
            c261.GetInput("PnInput").Value = (double) GetInput("PnInput").InputUnit;
            c261.GetInput("ZnInput").Value = (double) GetInput("ZnInput").InputUnit;
            c261.GetInput("CVvolInput").Value = (double) GetInput("CVvolInput").InputUnit;
            c261.GetInput("CVmassInput").Value = (double) GetInput("CVmassInput").InputUnit;
            c261.GetInput("pAirInput").Value = (double) GetInput("pAirInput").InputUnit;
            c261.GetInput("RD").Value = (double) GetInput("RD").InputUnit;

            // Only the density is returned, because that is all ConfigureMainSubCalc needs from
            // this instance.
            return (double) c261.GetIntermediate("pOutput").OutputUnit;
        }

        /// <summary>
        /// Runs the same configuration as ConfigureC262 on a new C262 and returns one intermediate
        /// or output by id, as the intermediate flag selects. ConfigureMainSubCalc uses it for the
        /// liquid line density (C262Density as an intermediate) and for the mass from a volume flow
        /// (Mass as an output).
        /// </summary>
        private double GetParticularC262Output(string id, bool intermediate) {
            OptionGroup solve = GetOptionGroup("SolveFor");
            IOption op;
            // The local c262 hides the field, so the shared instance behind the C262 outputs is
            // left as it was.
            C262 c262 = new C262();
            c262.AllInputsToSiUnit();
            //Calculate for options
            if(solve.GetOption("Flow").BoolValue == true) {
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
                c262.GetOptionGroup("Calculate").GetOption("Mass in air").Value = GetOptionGroup("CalcFor").GetOption("Mass in air").Value;
                c262.GetOptionGroup("From").GetOption("Mass").Value = true;
            } else {
                op = GetOptionGroup("From").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c262.GetOptionGroup("From").GetOption(op.Id).Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
            }

            //Configure other options
            c262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

            // The standard density selection is forwarded before the gas override below, as in
            // ConfigureC262.
            op = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdDen").GetOption(op.Id).Value = true;

            if(solve.GetOption("Flow").BoolValue == true) {
                if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true) {
                    c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
                } else {
                    op = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                    c262.GetOptionGroup("LineDen").GetOption(op.Id).Value = true;
                }
            } else {
                if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue == true) {
                    c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
                    c262.GetOptionGroup("StdDen").GetOption("User").Value = true;
                } else {
                    op = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                    c262.GetOptionGroup("LineDen").GetOption(op.Id).Value = true;
                }
            }

            // The calorific value basis is mapped the same way as in ConfigureC262.
            if(GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue == true) {
                c262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            } else {
                c262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            }

            // The density method groups are forwarded by id, including inactive ones.
            op = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("DenCal").GetOption(op.Id).Value = true;

            op = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Precision2").GetOption(op.Id).Value = true;

            op = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("VapPress2").GetOption(op.Id).Value = true;

            op = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Precision").GetOption(op.Id).Value = true;

            op = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("ComGroup").GetOption(op.Id).Value = true;

            op = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("ProdGroup").GetOption(op.Id).Value = true;

            op = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdTemp").GetOption(op.Id).Value = true;

            op = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdTemp2").GetOption(op.Id).Value = true;

            op = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("DenRange").GetOption(op.Id).Value = true;

            op = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Units").GetOption(op.Id).Value = true;

            if(solve.GetOption("Flow").BoolValue == true) {
                c262.GetInput("Mass").Value = (double) GetOutput("C276qm").OutputUnit;
            } else {
                c262.GetInput("Mass").Value = (double) GetInput("Mass").InputUnit;
            }

            // The input values are copied exactly as in ConfigureC262.
            c262.GetInput("Observed").Value = (double) GetInput("Observed").InputUnit;
            c262.GetInput("Standard").Value = (double) GetInput("Standard").InputUnit;
            c262.GetInput("Normal").Value = (double) GetInput("Normal").InputUnit;
            c262.GetInput("LineDen").Value = (double) GetInput("rhoInput").InputUnit;
            c262.GetInput("StandardDen").Value = (double) GetInput("StandardDen").InputUnit;
            c262.GetInput("NormDen").Value = (double) GetInput("NormDen").InputUnit;
            c262.GetInput("C262Temp").Value = (double) GetInput("T1Input").InputUnit;
            c262.GetInput("C262Pressure").Value = (double) GetInput("P1Input").InputUnit;
            c262.GetInput("C262EqPress").Value = (double) GetInput("EqPress").InputUnit;
            c262.GetInput("C262Thermal").Value = (double) GetInput("Thermal").InputUnit;
            c262.GetInput("C262RelDen").Value = (double) GetInput("SG").InputUnit;
            c262.GetInput("C262K0").Value = (double) GetInput("K0").InputUnit;
            c262.GetInput("C262K1").Value = (double) GetInput("K1").InputUnit;
            c262.GetInput("C262K2").Value = (double) GetInput("K2").InputUnit;
            c262.GetInput("C262VCF").Value = (double) GetInput("VCF").InputUnit;
            c262.GetInput("C262CTL").Value = (double) GetInput("CTL").InputUnit;
            c262.GetInput("C262CPL").Value = (double) GetInput("CPL").InputUnit;
            c262.GetInput("CVvolInput").Value = (double) GetInput("CVvolInput").InputUnit;
            c262.GetInput("CVmassInput").Value = (double) GetInput("CVmassInput").InputUnit;

            double result;
            // A true flag reads from c262's intermediates and false from its outputs. Example:
            // ("Mass", false) returns the mass flow output, and ("C262Density", true) returns the
            // line density intermediate.
            if(intermediate) {
                result = (double) c262.GetIntermediate(id).OutputUnit;
            } else {
                result = (double) c262.GetOutput(id).OutputUnit;
            }
            return result;
        }

        #endregion
    }
}
