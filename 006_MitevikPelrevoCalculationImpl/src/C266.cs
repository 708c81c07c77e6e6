/*
 * Computes orifice-meter flow for gas or liquid in one of three modes: flow from a known orifice
 * and differential pressure, orifice size from a known flow, or differential pressure from a known
 * flow. Each registered intermediate and output is a lambda that calls CalculateOutputs and picks
 * one index of its result array. Nothing is cached, so every read re-reads all inputs and options
 * and reruns the chosen solver. Volume, normal-volume and energy conversions are handed to two
 * sub-calculations, c261 for gas and c262 for liquid. ConfigureC261 and ConfigureC262 copy this
 * object's option selections and values into them before each read. The static routines at the end
 * hold the discharge-coefficient correlation and the iterative solvers that CalculateOutputs
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// PipelineFlowCalcs Calculator - AGA 3:1992 - Orifice Flow Calculation
    /// </summary>
    public class C266 : Calculation
    {

        // Define the details of this calculation
        public const string CalcTitle = "AGA 3:1992 - Orifice Flow Calculation";
        /// <summary>
        /// Reference codes that the constructor copies into the base-class properties, so the
        /// calculation is identified the same way wherever it is listed.
        /// </summary>
        public const string CalcCRef = "C266";
        public const string CalcFRef = "F074";
        public const string CalcKRef = "K126";
        public const Int32 CalcRevision = 1;
        public const string CalcLastModified = "21/11/2013";
        
        /// <summary>
        /// When true, the C285 2012 routines replace Calc_Y1 and Calc_detlaP in every mode. Nothing
        /// in this class assigns it, so it stays at the default false unless something else sets
        /// it.
        /// </summary>
        protected bool using2012Functions;

        /// <summary>
        /// Gas conversion helper. It is kept for the object's lifetime and reconfigured by
        /// ConfigureC261 on every read, so any values left in it from an earlier read are
        /// overwritten before they are used.
        /// </summary>
        private C261 c261 = new C261();
        /// <summary>
        /// Liquid conversion and density helper. It is reconfigured by ConfigureC262 on every read.
        /// GetMassFlowRate does not use this field: it builds its own local instance.
        /// </summary>
        private C262 c262 = new C262();

        /// <summary>
        /// Create this calculation object
        /// </summary>
        public C266()
            : base()
        {
            // Set details of calculation
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the day come before the month when the constant string is
            // parsed.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        /* OPTION GROUPS ===============================================================================================================================================*/
        /// <summary>
        /// Set up the option groups for this completion
        /// </summary>
        protected override void InitOptionGroups()
        {
            //Initial setup options
            OptionGroup Fluid = AddOptionGroup(OptionGroupType.Radio, "Fluid", true);
            // Gas selects fluid code 0 in CalculateOutputs, and only that code makes Calc_Y1
            // return something other than 1.0.
            Fluid.AddOption("Gas", true, true);
            Fluid.AddOption("Liquid", false, true);

            // The selected option decides which of the three solving branches in CalculateOutputs
            // runs: flow, orifice size or differential pressure.
            OptionGroup SolveFor = AddOptionGroup(OptionGroupType.Radio, "SolveFor", "Solve for", true);
            SolveFor.AddOption("Flow", true, true);
            SolveFor.AddOption("Orifice", false, true, "Orifice size");
            SolveFor.AddOption("Differ", false, true, "Differential pressure");

            // With P2 selected, the upstream pressure used by all formulas is the downstream tap
            // pressure plus the differential pressure.
            OptionGroup Pressure = AddOptionGroup(OptionGroupType.Radio, "Pressure", false);
            Pressure.AddOption("P1", true, true, "Measure at upstream tap (P1)");
            Pressure.AddOption("P2", false, true, "Measure at downstream tap (P2)");

            // FromGas derives densities from the relative density and the compressibilities.
            // FromDen uses the entered line density directly.
            OptionGroup Method = AddOptionGroup(OptionGroupType.Radio, "Method", false);
            Method.AddOption("FromDen", true, true, "Developed from density of the fluid");
            Method.AddOption("FromGas", false, true, "Developed from real gas relative density");

            // Direct uses the fixed-point loops pVolumeFlowrate or Calc_qm. Newton uses
            // Calc_Qm_NRM.
            OptionGroup SolMeth = AddOptionGroup(OptionGroupType.Radio, "SolMeth", "Solution method", false);
            SolMeth.AddOption("Direct", true, true, "Direct substitution");
            SolMeth.AddOption("Newton", false, true, "Newton-Raphson");

            // A multiple-choice group. Its flags are copied one by one into C261's CalcOptnGp and
            // C262's Calculate group, so several converted flow rates can be requested together.
            OptionGroup CalcFor = AddOptionGroup(OptionGroupType.MultipleOption, "CalcFor", "Calculate for", false);
            CalcFor.AddOption("Mass", true, true);
            CalcFor.AddOption("Observed", false, true, "Observed volume");
            CalcFor.AddOption("Standard", false, true, "Standard volume");
            CalcFor.AddOption("Normal", false, true, "Normal volume");
            CalcFor.AddOption("Energy", false, true);
            CalcFor.AddOption("Mass in air", false, false);

            // Used only when solving for orifice size or differential pressure. GetMassFlowRate
            // uses it to turn the chosen known flow into mass, and ConfigureC262 copies the
            // selected Id into C262.
            OptionGroup From = AddOptionGroup(OptionGroupType.Radio, "From", "Calculate from", false);
            From.AddOption("Observed", true, true, "Observed volume");
            From.AddOption("Mass", false, true);
            From.AddOption("Standard", false, true, "Standard volume");
            From.AddOption("Normal", false, true, "Normal volume");

            // These are named options whose Ids, VolBOptn and MassBOptn, are copied by Id into
            // C261's CalValOptnGp, so C261 must have options with the same Ids. ConfigureC262 maps
            // them to Vol and Mass by hand instead.
            OptionGroup CalVal = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            CalVal.AddNamedOption("VolBOptn", "Volume based", false);
            CalVal.AddNamedOption("MassBOptn", "Mass based", true);

            // This standard-density choice feeds the liquid path (C262). StdDenOptnGp below plays
            // the same role for gas (C261).
            OptionGroup StdDen = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard density", false);
            StdDen.AddOption("User", true, true, "User entered");
            StdDen.AddOption("Calculated", false, true);

            // The selected Id, User or RelDen, is copied by Id into C261's StdDenOptnGp. With
            // RelDen, the gas standard density comes from C261's psOutput intermediate.
            OptionGroup StdDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
            StdDenOptnGp.AddOption("User", true, true, "User entered");
            StdDenOptnGp.AddOption("RelDen", false, true, "Input as relative density");

            // For gas solved from relative density, User reads Ptlp. RD makes CalculateOutputs
            // compute the line density with Calc_den at flowing pressure and temperature.
            OptionGroup Den = AddOptionGroup(OptionGroupType.Radio, "Den", "Line density", false);
            Den.AddOption("User", true, true, "User entered");
            Den.AddOption("RD", false, true, "Calculated from RD and line conditions");

            // Has the same effect as Den, but for the standard density at base pressure and
            // temperature.
            OptionGroup StDen = AddOptionGroup(OptionGroupType.Radio, "StDen", "Standard density", false);
            StDen.AddOption("User", true, true, "User entered");
            StDen.AddOption("RD", false, true, "Calculated from RD and base conditions");

            // This group and the density-calculation groups after it are copied into C262 by the
            // selected option's Id. Adding or renaming an option here therefore needs a matching
            // option in C262.
            OptionGroup DenCal = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density Calculation", false);
            DenCal.AddOption("IP", true, true, "IP Paper II");
            DenCal.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
            DenCal.AddOption("APITab54", false, true, "API 1984-86/Table 54");
            DenCal.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
            DenCal.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
            DenCal.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
            DenCal.AddOption("UserVCF", false, true, "User entered VCF");
            DenCal.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
            DenCal.AddOption("UserRD", false, true, "User entered specific gravity");

            OptionGroup VapPress2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure", false);
            VapPress2.AddOption("Include", true, true, "User entered");
            VapPress2.AddOption("Calculated", false, true, "Calculated using TP-15");

            OptionGroup Precision2 = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision", false);
            Precision2.AddOption("FullPrec", true, true, "Full precision");
            Precision2.AddOption("FullRound", false, true, "Full rounding");
            Precision2.AddOption("InputsOnly", false, true, "Rounding of inputs");

            // Unlike the radio groups, this single option is copied to C262 by its Value, not by
            // Id.
            OptionGroup VapPress = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour Pressure", false);
            VapPress.AddOption("VapPress", false, true, "Include");

            OptionGroup Precision = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            Precision.AddOption("Rounding", true, true);
            Precision.AddOption("Full", false, true);

            OptionGroup ComGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            ComGroup.AddOption("Crude", true, true, "Crude Oil");
            ComGroup.AddOption("Fuel", false, true, "Fuel Oils");
            ComGroup.AddOption("Jet", false, true, "Jet Fuels");
            ComGroup.AddOption("Trans", false, true, "Transition Zone");
            ComGroup.AddOption("Gas", false, true, "Gasolines");
            ComGroup.AddOption("Lube", false, true, "Lubricating Oil");
            ComGroup.AddOption("User", false, true, "User entered");

            OptionGroup ProdGroup = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product Group", false);
            ProdGroup.AddOption("Crude", true, true, "Crude Oil");
            ProdGroup.AddOption("Gas", false, true, "Gasoline Napthenes");
            ProdGroup.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
            ProdGroup.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
            ProdGroup.AddOption("Diesel", false, true, "Diesel and heating oil");
            ProdGroup.AddOption("Lube", false, true, "Lubricating oil");
            ProdGroup.AddOption("Other", false, true);

            OptionGroup StdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            StdTemp.AddOption("15C", true, true, "15°C");
            StdTemp.AddOption("60F", false, true, "60°F");

            OptionGroup StdTemp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            StdTemp2.AddOption("15C", true, true, "15°C");
            StdTemp2.AddOption("20C", false, true, "20°C");
            StdTemp2.AddOption("60F", false, true, "60°F");

            OptionGroup DenRange = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density Range", false);
            DenRange.AddOption("Auto", true, true);
            DenRange.AddOption("350", false, true, "350 to 637 kg/m³");
            DenRange.AddOption("637", false, true, "637 to 1074 kg/m³");

            // Like the other density groups, this is copied into C262 by the selected Id.
            OptionGroup Units = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
            Units.AddOption("Metric", true);
            Units.AddOption("US Customary", false);
        }

        /* CALCULATION INPUTS ==========================================================================================================================================*/
        /// <summary>
        /// Set up the calculation inputs
        /// </summary>
        protected override void InitInputs()
        {
            // The pipe bore is entered at its calibration temperature Td. CalculateOutputs expands
            // it to the flowing temperature Tf using Omega2.
            AddInput("Pipe", "Dr", "Pipe bore", 0.0, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe", "Td", "Pipe calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Pipe", "Omega2", "Pipe expansion coefficient", 0.00001116, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            // The orifice bore is at its calibration temperature td. It is an input when solving
            // for flow or differential pressure, and the result of the orifice-size mode.
            AddInput("Orifice", "dr", "Meter orifice bore", 0.0,false, new UTLength(), LengthUnits.mm);
            AddInput("Orifice", "td", "Meter orifice calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Orifice", "Omega1", "Meter orifice expansion coefficient", 0.00001665, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            // Only one of Pfl and Pf2 is read, depending on the Pressure group. Pf2 is turned into
            // an upstream value by adding deltaP.
            AddInput("Line", "Pfl", "Upstream static pressure", 0.0, false, new UTPressure(), PressureUnits.kPaGauge);
            AddInput("Line", "Pf2", "Downstream static pressure", 0.0, false, new UTPressure(), PressureUnits.kPaGauge);
            AddInput("Line", "Ptlp", "Density at line conditions", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Line", "Tf", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("General", "u", "Dynamic viscosity", 0.0, true, new UTViscosity(), ViscosityUnits.Pas);
            // The isentropic exponent only enters the gas expansion factor and the gas
            // differential-pressure solver. It divides there, so a zero gives an infinite term.
            AddInput("General", "k", "Isentropic exponent", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("General", "deltaP", "Differential pressure", 0.0, false, new UTPressure(), PressureUnits.kPa);
            AddInput("General", "Gr", "Real gas relative density", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Flowing compressibility is used only on the gas-from-relative-density path, both in
            // CalcQb and in the line density from Calc_den.
            AddInput("General", "Zfl", "Compressibility at flowing conditions", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            // Input Pb here is base pressure. The intermediate registered under the same id Pb is
            // standard density, and GetInput and GetIntermediate look the two up separately.
            AddInput("Base", "Tb", "Base temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Base", "Pb", "Base pressure", 0.0, false, new UTPressure(), PressureUnits.kPaGauge);
            AddInput("Base", "Zb", "Base compressibilty", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Base", "Zbair", "Compressibility of air at base conditions", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            // Rhob serves as the user-entered standard density for both gas and liquid paths. It
            // also becomes C261's psInput whenever the input is active.
            AddInput("Density", "Rhob", "Standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Density", "Pn", "Normal density", 0.0, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);

            // When solving for orifice size or differential pressure, the From option picks one of
            // these known rates, and GetMassFlowRate converts it to mass.
            AddInput("Flow rates", "Qv", "Observed volumetric flow rate", 0.0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Flow rates", "Qm", "Mass flow rate", 0.0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddInput("Flow rates", "Qb", "Standard volumetric flow rate", 0.0, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddInput("Flow rates", "Qn", "Normal volumetric flow rate", 0.0, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);

            // The air density default is the only nonzero default in this block. It goes to C261
            // with the relative density when standard density is input as relative density.
            AddInput("Density", "pAirInput", "Density of air", 1.22541, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Density", "RD", "Relative density", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Inputs", "VCF", "Volume correction factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "CTL", "Temperature correction factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "CPL", "Pressure correction factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K0", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "SG", "Specific gravity", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "EqPress", "Vapour pressure", 0.0, false, new UTPressure(), PressureUnits.atm);
            AddInput("Calorific value", "CVvolInput", "Real calorific value", 0.0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Calorific value", "CVmassInput", "Calorific value", 0.0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

            // Both sub-calculations are switched to SI input units so that the SI values copied
            // into them by the Configure methods are read correctly.
            c261.AllInputsToSiUnit();
            c262.AllInputsToSiUnit();
        }

        /* CALCULATION CONSTANTS =======================================================================================================================================*/
        /// <summary>
        /// Set up the calculation constants
        /// </summary>
        protected override void InitConstants()
        {
            // Constants are lambdas returning fixed values. CalculateOutputs passes them to
            // Calc_den, CalcQb and pVolumeFlowrate.
            AddConstant("Constants", "Constants", "Mair", "Molar mass of air", new Func<double>(() => 0.0289625), true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            AddConstant("Constants", "Constants", "R", "Gas constant", new Func<double>(() => 8.31451), true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
        }

        /* INTERMEDIATE INPUTS =========================================================================================================================================*/
        /// <summary>
        /// Setup the calculation intermediate inputs
        /// </summary>
        protected override void InitIntermediates()
        {
            // These two intermediates are read from the sub-calculations, not from
            // CalculateOutputs. Each read first reconfigures the sub-calculation.
            AddIntermediate("Intermediates", "C261psOutput", "Standard density", new Func<double>(() => GetC261Output("psOutput", true)), false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "C262StdDensity", "Standard density", new Func<double>(() => GetC262Output("C262StdDensity", true)), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            // Each lambda calls CalculateOutputs afresh and keeps a single element, so showing all
            // intermediates repeats the whole calculation once per value. The index must match the
            // order of the array returned at the end of CalculateOutputs.
            AddIntermediate("Intermediates", "D", "Pipe bore at flowing conditions", new Func<double>(() => CalculateOutputs()[0]), true, new UTLength(), LengthUnits.mm);
            AddIntermediate("Intermediates", "d", "Orifice bore at flowing conditions", new Func<double>(() => CalculateOutputs()[1]), true, new UTLength(), LengthUnits.mm);
            AddIntermediate("Intermediates", "B", "Beta ratio at flowing conditions", new Func<double>(() => CalculateOutputs()[2]), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Ev", "Velocity of approach factor", new Func<double>(() => CalculateOutputs()[3]), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Y1", "Fluid expansion factor", new Func<double>(() => CalculateOutputs()[4]), true, new UTScalar(), ScalarUnits.Scalar);
            // Index 14 is the upstream pressure actually used. In P2 mode it is Pf2 plus deltaP,
            // which is why it is shown as an intermediate.
            AddIntermediate("Intermediates", "Pfl", "Upstream pressure", new Func<double>(() => CalculateOutputs()[14]), false, new UTPressure(), PressureUnits.kPaGauge);

            AddIntermediate("Intermediates", "Cd", "Coefficient of discharge", new Func<double>(() => CalculateOutputs()[5]), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "ReD", "Reynold's number", new Func<double>(() => CalculateOutputs()[6]), false, new UTScalar(), ScalarUnits.Scalar);

            // Index 9 is Gr times Zb over Zbair, computed only on the gas-from-relative-density
            // flow path. Elsewhere it reads zero.
            AddIntermediate("Intermediates", "Gi", "Ideal gas relative density", new Func<double>(() => CalculateOutputs()[9]), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Pb", "Standard density", new Func<double>(() => CalculateOutputs()[10]), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "Ptpl", "Line density", new Func<double>(() => CalculateOutputs()[11]), false, new UTDensity(), DensityUnits.Kgperm3);
        }

        /* CALCULATION OUTPUTS =========================================================================================================================================*/
        /// <summary>
        /// Set up the calculation outputs
        /// </summary>
        protected override void InitOutputs()
        {
            // The orifice size at index 12 and the differential pressure at index 13 are nonzero
            // only in their own solve modes.
            AddOutput("Outputs", "dr", "Orifice size", new Func<double>(() => CalculateOutputs()[12]), false, new UTLength(), LengthUnits.mm); 
            AddOutput("Outputs", "deltaP", "Differential pressure", new Func<double>(() => CalculateOutputs()[13]), false, new UTPressure(), PressureUnits.atm);
            // Besides being displayed, the Qm and Qb outputs are read back by ConfigureC261 and
            // ConfigureC262 as the mass and standard volume to hand on. That read runs
            // CalculateOutputs again.
            AddOutput("Flow rate", "Qm", "Mass", new Func<double>(() => CalculateOutputs()[7]), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Flow rate", "Qb", "Standard volume", new Func<double>(() => CalculateOutputs()[8]), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            // The gas conversions come from C261. GetC261Output replaces QeOutput with its own
            // product for gas from relative density with volume-based calorific value.
            AddOutput("Flow rate", "C261QvOutput", "Observed volume", new Func<double>(() => GetC261Output("QvOutput", false)), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C261QsOutput", "Standard volume", new Func<double>(() => GetC261Output("QsOutput", false)), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C261QnOutput", "Normal volume", new Func<double>(() => GetC261Output("QnOutput", false)), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C261QeOutput", "Energy", new Func<double>(() => GetC261Output("QeOutput", false)), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperd);

            // The liquid conversions come from C262, after ConfigureC262 has copied this object's
            // options and flows into it.
            AddOutput("Flow rate", "C262Mass", "Mass", new Func<double>(() => GetC262Output("Mass", false)), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Flow rate", "C262Observed", "Observed volume", new Func<double>(() => GetC262Output("Observed", false)), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C262Standard", "Standard volume", new Func<double>(() => GetC262Output("Standard", false)), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C262Normal", "Normal volume", new Func<double>(() => GetC262Output("Normal", false)), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rate", "C262Energy", "Energy", new Func<double>(() => GetC262Output("Energy", false)), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperd);
            // Mass in air is derived here from C262's mass output, using the ratio computed in
            // Qm_air, not taken from C262 directly.
            AddOutput("Flow rate", "Qm_air", "Mass in air flow rate", new Func<double>(() => Qm_air()), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        /* LOGIC FOR VISIBILITY ========================================================================================================================================*/
        /// <summary> 
        /// Setup the report option switching
        /// The report option group drives which inputs are
        /// available and which outputs are visible.
        /// When the option has activations defined, the
        /// option drives itself whenever it is selected.
        /// Otherwise switching must be defined here
        /// </summary>
        protected override void InitActivations()
        {
            // Create Options
            Option SolveFor_Flow = GetOptionGroup("SolveFor").GetOption("Flow");
            // Define what is active for selected units
            SolveFor_Flow.Activates(GetOptionGroup("Pressure"));
            // The Method group is offered only for gas, because the relative-density path exists
            // only for gas.
            SolveFor_Flow.Activates(GetOptionGroup("Method"), GetOptionGroup("Fluid").GetOption("Gas"));
            // The solution-method choice is registered for each fluid and method combination, so
            // it is offered for gas in either method and for liquid.
            SolveFor_Flow.Activates(GetOptionGroup("SolMeth"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Method").GetOption("FromDen") });
            SolveFor_Flow.Activates(GetOptionGroup("SolMeth"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Method").GetOption("FromGas") });
            SolveFor_Flow.Activates(GetOptionGroup("SolMeth"), GetOptionGroup("Fluid").GetOption("Liquid"));
            // The Calculate-for group belongs to flow mode. In the other modes, ConfigureC262
            // forces C262 to calculate mass only.
            SolveFor_Flow.Activates(GetOptionGroup("CalcFor"));
            // In flow mode the orifice bore and the differential pressure are inputs. In the other
            // two modes, one of them becomes the output.
            SolveFor_Flow.Activates(GetInput("dr"));
            SolveFor_Flow.Activates(GetInput("deltaP"));
            // The upstream pressure intermediate is useful in flow mode, where P2 selection makes
            // it a derived value.
            SolveFor_Flow.Activates(GetIntermediate("Pfl"));
            // The Reynolds number and discharge coefficient are shown for both methods, registered
            // once per method option.
            SolveFor_Flow.Activates(GetIntermediate("ReD"), GetOptionGroup("Method").GetOption("FromDen"));
            SolveFor_Flow.Activates(GetIntermediate("Cd"), GetOptionGroup("Method").GetOption("FromDen"));
            SolveFor_Flow.Activates(GetIntermediate("ReD"), GetOptionGroup("Method").GetOption("FromGas"));
            SolveFor_Flow.Activates(GetIntermediate("Cd"), GetOptionGroup("Method").GetOption("FromGas"));
            SolveFor_Flow.Activates(GetIntermediate("Gi"), GetOptionGroup("Method").GetOption("FromGas"));
            // The line and standard density intermediates appear only when the
            // gas-from-relative-density path calculates them from RD. Otherwise they would only
            // echo user inputs.
            SolveFor_Flow.Activates(GetIntermediate("Ptpl"), new List<Option>() { GetOptionGroup("Method").GetOption("FromGas"), GetOptionGroup("Den").GetOption("RD") });
            SolveFor_Flow.Activates(GetIntermediate("Pb"), new List<Option>() { GetOptionGroup("Method").GetOption("FromGas"), GetOptionGroup("StDen").GetOption("RD") });
            // Mass flow is shown for both methods. The standard volume output is tied to gas from
            // relative density, where the Direct solver produces it first.
            SolveFor_Flow.Activates(GetOutput("Qm"), GetOptionGroup("Method").GetOption("FromDen"));
            SolveFor_Flow.Activates(GetOutput("Qb"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Method").GetOption("FromGas") });
            SolveFor_Flow.Activates(GetOutput("Qm"), new List<Option>() { GetOptionGroup("Method").GetOption("FromGas") });
            // Converted gas flows come from C261 and converted liquid flows from C262. Each output
            // is keyed on the fluid and the matching Calculate-for flag.
            SolveFor_Flow.Activates(GetOutput("C261QvOutput"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalcFor").GetOption("Observed") });
            SolveFor_Flow.Activates(GetOutput("C261QsOutput"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("Method").GetOption("FromDen") });
            SolveFor_Flow.Activates(GetOutput("C261QnOutput"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalcFor").GetOption("Normal") });
            SolveFor_Flow.Activates(GetOutput("C261QeOutput"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalcFor").GetOption("Energy") });
            // These are the liquid equivalents of the C261 outputs above, read through
            // GetC262Output.
            SolveFor_Flow.Activates(GetOutput("C262Observed"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("CalcFor").GetOption("Observed") });
            SolveFor_Flow.Activates(GetOutput("C262Standard"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("CalcFor").GetOption("Standard") });
            SolveFor_Flow.Activates(GetOutput("C262Normal"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("CalcFor").GetOption("Normal") });
            SolveFor_Flow.Activates(GetOutput("C262Energy"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("CalcFor").GetOption("Energy") });

            // Solving for orifice size needs the known flow (through From), upstream pressure,
            // line density and differential pressure. It produces dr.
            Option SolveFor_Orifice = GetOptionGroup("SolveFor").GetOption("Orifice");
            SolveFor_Orifice.Activates(GetOptionGroup("From"));
            SolveFor_Orifice.Activates(GetInput("Pfl"));
            SolveFor_Orifice.Activates(GetInput("Ptlp"));
            SolveFor_Orifice.Activates(GetInput("deltaP"));
            SolveFor_Orifice.Activates(GetOutput("dr"));

            // Solving for differential pressure needs the known flow, upstream pressure, line
            // density and orifice bore. It produces deltaP.
            Option SolveFor_Differ = GetOptionGroup("SolveFor").GetOption("Differ");
            SolveFor_Differ.Activates(GetOptionGroup("From"));
            SolveFor_Differ.Activates(GetInput("Pfl"));
            SolveFor_Differ.Activates(GetInput("Ptlp"));
            SolveFor_Differ.Activates(GetInput("dr"));
            SolveFor_Differ.Activates(GetOutput("deltaP"));

            // Mass in air is offered only for liquid, because Qm_air is built from C262's mass
            // output.
            Option CalcFor_Mass = GetOptionGroup("CalcFor").GetOption("Mass");
            CalcFor_Mass.Activates(GetOptionGroup("StDen"), GetOptionGroup("Method").GetOption("FromGas"));
            CalcFor_Mass.Activates(GetOptionGroup("CalcFor").GetOption("Mass in air"), GetOptionGroup("Fluid").GetOption("Liquid"));
            
            // Mass in air needs a standard density. StdDensityForAir takes it from Rhob or from
            // the calculated C262 intermediate, depending on StdDen.
            Option CalcFor_Mass_In_Air = GetOptionGroup("CalcFor").GetOption("Mass in air");
            CalcFor_Mass_In_Air.Activates(GetOutput("Qm_air"), GetOptionGroup("Fluid").GetOption("Liquid"));
            CalcFor_Mass_In_Air.Activates(GetOptionGroup("StdDen"));
            CalcFor_Mass_In_Air.Activates(GetInput("Rhob"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("StdDen").GetOption("User") });

            // For gas from relative density with the Direct method, the line density choice only
            // matters when observed volume is requested. The Newton solver always needs it, as
            // registered below.
            Option CalcFor_Observed = GetOptionGroup("CalcFor").GetOption("Observed");
            CalcFor_Observed.Activates(GetOptionGroup("Den"), new List<Option>() { GetOptionGroup("Method").GetOption("FromGas"), GetOptionGroup("SolMeth").GetOption("Direct") });

            Option SolMeth_Newton = GetOptionGroup("SolMeth").GetOption("Newton");
            SolMeth_Newton.Activates(GetOptionGroup("Den"), GetOptionGroup("Method").GetOption("FromGas"));
            
            // A standard-volume request brings in the standard-density option group that fits each
            // path: StDen for gas from relative density, StdDen for liquid, and StdDenOptnGp for
            // gas from density.
            Option CalcFor_Standard = GetOptionGroup("CalcFor").GetOption("Standard");
            CalcFor_Standard.Activates(GetOptionGroup("StDen"), GetOptionGroup("Method").GetOption("FromGas"));
            CalcFor_Standard.Activates(GetOptionGroup("StdDen"), new List<Option>() { GetOptionGroup("Fluid").GetOption("Liquid") });
            CalcFor_Standard.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option>() { GetOptionGroup("Method").GetOption("FromDen"), GetOptionGroup("Fluid").GetOption("Gas") });

            Option CalcFor_Normal = GetOptionGroup("CalcFor").GetOption("Normal");
            CalcFor_Normal.Activates(GetOptionGroup("StDen"), GetOptionGroup("Method").GetOption("FromGas"));
            CalcFor_Normal.Activates(GetInput("Pn"));

            Option CalcFor_Energy = GetOptionGroup("CalcFor").GetOption("Energy");
            CalcFor_Energy.Activates(GetOptionGroup("StDen"), GetOptionGroup("Method").GetOption("FromGas"));
            CalcFor_Energy.Activates(GetOptionGroup("CalVal"));
            CalcFor_Energy.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option>() { GetOptionGroup("Method").GetOption("FromDen"), GetOptionGroup("Fluid").GetOption("Gas") });

            // Only gas uses the isentropic exponent, through the expansion factor.
            Option Fluid_Gas = GetOptionGroup("Fluid").GetOption("Gas");
            Fluid_Gas.Activates(GetInput("k"));

            Option Fluid_Liquid = GetOptionGroup("Fluid").GetOption("Liquid");
            Fluid_Liquid.Activates(GetInput("Ptlp"));

            // These inputs are read by the gas-from-relative-density branch of CalculateOutputs,
            // which needs Gr, Zfl and the base conditions.
            Option Method_From_Gas = GetOptionGroup("Method").GetOption("FromGas");
            Method_From_Gas.Activates(GetInput("Gr"));
            Method_From_Gas.Activates(GetInput("Zfl"));
            Method_From_Gas.Activates(GetInput("Tb"));
            Method_From_Gas.Activates(GetInput("Pb"));
            Method_From_Gas.Activates(GetInput("Zb"));
            Method_From_Gas.Activates(GetInput("Zbair"));

            Option Method_From_Den = GetOptionGroup("Method").GetOption("FromDen");
            Method_From_Den.Activates(GetInput("Ptlp"));

            // Each From option exposes the flow input that GetMassFlowRate reads for it. Normal
            // volume also needs the normal density.
            Option From_Observed = GetOptionGroup("From").GetOption("Observed");
            From_Observed.Activates(GetInput("Qv"));
            
            Option From_Mass = GetOptionGroup("From").GetOption("Mass");
            From_Mass.Activates(GetInput("Qm"));
            
            Option From_Standard = GetOptionGroup("From").GetOption("Standard");
            From_Standard.Activates(GetOptionGroup("StdDen"), GetOptionGroup("Fluid").GetOption("Liquid"));
            From_Standard.Activates(GetOptionGroup("StdDenOptnGp"), GetOptionGroup("Fluid").GetOption("Gas"));
            From_Standard.Activates(GetInput("Qb"));

            Option From_Normal = GetOptionGroup("From").GetOption("Normal");
            From_Normal.Activates(GetInput("Qn"));
            From_Normal.Activates(GetInput("Pn"));

            // Choosing Calculated replaces Rhob with C262's standard-density intermediate. The
            // inputs below are then offered according to the density method chosen.
            Option StdDen_User = GetOptionGroup("StdDen").GetOption("User");
            StdDen_User.Activates(GetInput("Rhob"));

            // These activations expose only the inputs that the selected density method in C262
            // can use, for example CTL and CPL for the user-entered factors option.
            Option StdDen_Calculated = GetOptionGroup("StdDen").GetOption("Calculated");
            StdDen_Calculated.Activates(GetOptionGroup("DenCal"));
            StdDen_Calculated.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            StdDen_Calculated.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            StdDen_Calculated.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
            StdDen_Calculated.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            StdDen_Calculated.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            StdDen_Calculated.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            StdDen_Calculated.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
            StdDen_Calculated.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            StdDen_Calculated.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            StdDen_Calculated.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
            StdDen_Calculated.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            StdDen_Calculated.Activates(GetIntermediate("C262StdDensity"));

            // Volume-based calorific value needs a standard density to convert volume to mass, so
            // for liquid it also brings in the StdDen group.
            Option CalVal_BasedOnVol = GetOptionGroup("CalVal").GetOption("VolBOptn");
            CalVal_BasedOnVol.Activates(GetOptionGroup("StdDen"), GetOptionGroup("Fluid").GetOption("Liquid"));
            CalVal_BasedOnVol.Activates(GetInput("CVvolInput"));

            Option CalVal_BasedOnMass = GetOptionGroup("CalVal").GetOption("MassBOptn");
            CalVal_BasedOnMass.Activates(GetInput("CVmassInput"));

            Option StdDenOptnGp_User = GetOptionGroup("StdDenOptnGp").GetOption("User");
            StdDenOptnGp_User.Activates(GetInput("Rhob"));

            // Relative-density input passes both the air density and RD to C261, whose psOutput is
            // then shown as the standard density.
            Option StdDenOptnGp_RelDen = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
            StdDenOptnGp_RelDen.Activates(GetInput("pAirInput"));
            StdDenOptnGp_RelDen.Activates(GetInput("RD"));
            StdDenOptnGp_RelDen.Activates(GetIntermediate("C261psOutput"));

            Option Den_User = GetOptionGroup("Den").GetOption("User");
            Den_User.Activates(GetInput("Ptlp"));

            Option StDen_User = GetOptionGroup("StDen").GetOption("User");
            StDen_User.Activates(GetInput("Rhob"));

            // Each density method brings in the option groups that ConfigureC262 copies across for
            // it, such as precision, product group and standard temperature.
            Option DenCal_IP = GetOptionGroup("DenCal").GetOption("IP");
            DenCal_IP.Activates(GetOptionGroup("VapPress"));
            DenCal_IP.Activates(GetOptionGroup("Precision"));
            DenCal_IP.Activates(GetOptionGroup("ProdGroup"));
            DenCal_IP.Activates(GetOptionGroup("StdTemp"));

            Option DenCal_IPTab54 = GetOptionGroup("DenCal").GetOption("IPTab54");
            DenCal_IPTab54.Activates(GetOptionGroup("VapPress"));
            DenCal_IPTab54.Activates(GetOptionGroup("Precision"));

            Option DenCal_APITab54 = GetOptionGroup("DenCal").GetOption("APITab54");
            DenCal_APITab54.Activates(GetOptionGroup("VapPress"));
            DenCal_APITab54.Activates(GetOptionGroup("Precision"));
            DenCal_APITab54.Activates(GetOptionGroup("DenRange"));
            DenCal_APITab54.Activates(GetOptionGroup("Units"));

            Option DenCal_APIDenRef84 = GetOptionGroup("DenCal").GetOption("APIDenRef84");
            DenCal_APIDenRef84.Activates(GetOptionGroup("VapPress"));
            DenCal_APIDenRef84.Activates(GetOptionGroup("Precision"));
            DenCal_APIDenRef84.Activates(GetOptionGroup("ProdGroup"));
            DenCal_APIDenRef84.Activates(GetOptionGroup("StdTemp"));
            DenCal_APIDenRef84.Activates(GetOptionGroup("DenRange"));
            DenCal_APIDenRef84.Activates(GetOptionGroup("Units"));

            // The 2004 density referral uses the commodity group and the three-choice standard
            // temperature instead of the product group.
            Option DenCal_APIDenRef04 = GetOptionGroup("DenCal").GetOption("APIDenRef04");
            DenCal_APIDenRef04.Activates(GetOptionGroup("ComGroup"));
            DenCal_APIDenRef04.Activates(GetOptionGroup("StdTemp2"));
            DenCal_APIDenRef04.Activates(GetOptionGroup("StdTemp2"));

            // The NGL/LPG referral uses the second precision and vapour-pressure groups, which
            // offer different choices from the first pair.
            Option DenCal_APIGPA = GetOptionGroup("DenCal").GetOption("APIGPA");
            DenCal_APIGPA.Activates(GetOptionGroup("VapPress2"));
            DenCal_APIGPA.Activates(GetOptionGroup("Precision2"));
            DenCal_APIGPA.Activates(GetOptionGroup("StdTemp2"));

            Option DenCal_UserRD = GetOptionGroup("DenCal").GetOption("UserRD");
            DenCal_UserRD.Activates(GetOptionGroup("StdTemp2"));

            // Only one of the two pressure inputs is active. CalculateOutputs still reads Pfl in
            // every mode and swaps in Pf2 plus deltaP only for flow with P2.
            Option Pressure_P1 = GetOptionGroup("Pressure").GetOption("P1");
            Pressure_P1.Activates(GetInput("Pfl"));

            Option Pressure_P2 = GetOptionGroup("Pressure").GetOption("P2");
            Pressure_P2.Activates(GetInput("Pf2"));
        }

        /// <summary>
        /// Standard density in air is a fixed linear function of the standard density, and only
        /// Qm_air uses the result. For 850 it gives 850 × 1.000149926 − 1.199407795 ≈ 848.928.
        /// </summary>
        protected double rhos_air()
        {
            // Standard density in air is taken as a fixed linear function of the standard density,
            // and the result is used only by Qm_air.
            return StdDensityForAir() * 1.000149926 - 1.199407795;
        }
        /// <summary>
        /// Returns the standard density from the same source the StdDen option selects for C262:
        /// the calculated intermediate, or the user's Rhob input.
        /// </summary>
        protected double StdDensityForAir()
        {
            if (GetOptionGroup("StdDen").GetOption("Calculated").BoolValue)
                return GetIntermediate("C262StdDensity").OutputUnit;
            return GetInput("Rhob").InputUnit;
        }
        /// <summary>
        /// Scales C262's mass by the ratio of the density in air to the true density. With a mass
        /// of 10 and a standard density of 850, the result is 10 × 848.928 / 850 ≈ 9.987. A zero
        /// standard density divides by zero.
        /// </summary>
        private double Qm_air()
        {
            // This scales the C262 mass by the ratio of density in air to true density. A zero
            // standard density divides by zero.
            return GetOutput("C262Mass").OutputUnit * rhos_air() / StdDensityForAir();
        }

        /// <summary>
        /// Reads one value from C261 after reconfiguring it, so the result follows the current
        /// options and inputs of this calculation.
        /// </summary>
        private double GetC261Output(string id, bool intermediate)
        {
            ConfigureC261();
            // Intermediates come straight from C261. For gas from relative density with
            // volume-based calorific value, energy is mass × volumetric calorific value ÷ standard
            // density (intermediate Pb, index 10). For example, 2 × 38 ÷ 0.8 = 95. All other
            // outputs come straight from C261.
            if (intermediate)
                return c261.GetIntermediate(id).OutputUnit;
            else if (id == "QeOutput" && GetOptionGroup("Method").GetOption("FromGas").BoolValue && GetOptionGroup("CalVal").GetOption("VolBOptn").BoolValue)
                return c261.GetInput("QmInput").InputUnit * c261.GetInput("CVvolInput").InputUnit / GetIntermediate("Pb").OutputUnit;
            else
                return c261.GetOutput(id).OutputUnit;
        }
        /// <summary>
        /// Works like GetC261Output, for C262. There is no special case here.
        /// </summary>
        private double GetC262Output(string id, bool intermediate)
        {
            ConfigureC262();
            if (intermediate)
                return c262.GetIntermediate(id).OutputUnit;
            else
                return c262.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Calculates Outputs:
        ///- Pipe bore at flowing conditions
        ///- Orifice bore at flowing conditions
        ///- Beta ratio at flowing conditions
        ///- Velocity of approach factor
        ///- Fluid expansion factor
        ///- Coefficient of discharge
        ///- Reynold's number
        ///- Mass
        ///- Standard volume
        ///- Ideal gas relative density
        ///- Standard denisty
        ///- Line density
        ///- Orifice size
        ///- Differential pressure
        ///- Upstream pressure
        /// </summary>
        /// <returns>
        /// An array of the calculated outputs 
        /// Index//Output:
        /// 0//Pipe bore at flowing conditions
        /// 1//Orifice bore at flowing conditions
        /// 2//Beta ratio at flowing conditions
        /// 3//Velocity of approach factor
        /// 4//Fluid expansion factor
        /// 5//Coefficient of discharge
        /// 6//Reynold's number
        /// 7//Mass
        /// 8//Standard volume
        /// 9//Ideal gas relative density
        /// 10//Standard denisty
        /// 11//Line density
        /// 12//Orifice size
        /// 13//Differential pressure
        /// 14//Upstream pressure
        /// </returns>
        private double[] CalculateOutputs()
        {
            // Every result starts at zero. Entries that the selected mode does not compute are
            // returned as 0.0, which the intermediates then show.
            double beta = 0.00, orificeBore = 0.00, fluidExpansionFactor = 0.00, Cd = 0.00,
                Red = 0.00, massFlowRate = 0.00, knownMassFlowRate = 0.00, standardVolume = 0.00, orificeSize = 0.00, calculatedDeltaP = 0.00;
            double dTemp = GetInput("Dr").InputUnit;
            double expCoefD = GetInput("Omega2").InputUnit;
            double Tf = GetInput("Tf").InputUnit;
            double Td = GetInput("Td").InputUnit;

            // The pipe bore is expanded linearly to the flowing temperature. For example, 100 mm
            // with Omega2 1.116e-5, Tf 50 and Td 20 gives 100 × (1 + 0.0003348) ≈ 100.0335 mm.
            double D = dTemp * (1 + expCoefD * (Tf - Td));
            double dr = GetInput("dr").InputUnit;
            double expCoefd = GetInput("Omega1").InputUnit;
            double td, deltaP;
            int fluid;
            double k, Pfl;
            double stdDen = 0.00, lineDen = 0.00, normDen = 0.00;

            double Pb, Zb, Tb, Zbair, Gr, Zfl, U, Ev = 0.00;

            // Flow and differential-pressure modes know the orifice bore, so beta and the
            // velocity-of-approach factor can be found up front. Orifice mode derives them after
            // solving for beta.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue || GetOptionGroup("SolveFor").GetOption("Differ").BoolValue)
            {
                td = GetInput("td").InputUnit;
                orificeBore = dr * (1.0 + expCoefd * (Tf - td));
                beta = orificeBore / D;
                // For example, beta 0.5 gives beta⁴ = 0.0625 and Ev = 1 / √0.9375 ≈ 1.0328. Beta
                // must stay below 1, or the root becomes zero or negative.
                Ev = 1.0 / Math.Sqrt(1.0 - Math.Pow(beta, 4));
            }

            deltaP = GetInput("deltaP").InputUnit;
            k = GetInput("k").InputUnit;
            // Fluid code 0 means gas and 1 means liquid. Calc_Y1, Calc_dmass and the C285 routines
            // use it to decide whether the expansion factor is simply 1.
            fluid = GetOptionGroup("Fluid").GetOption("Gas").BoolValue ? 0 : 1;
            Pfl = GetInput("Pfl").InputUnit;
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {
                // With P2, the upstream pressure is the downstream tap pressure plus the
                // differential. For example, Pf2 2000 with deltaP 25 gives Pfl 2025, and that
                // value is returned at index 14.
                Pfl = GetOptionGroup("Pressure").GetOption("P2").BoolValue ? GetInput("Pf2").InputUnit + deltaP : Pfl;

                // In flow mode the expansion factor is found once from the known differential
                // pressure, before either flow solver uses it.
                if (using2012Functions)
                    fluidExpansionFactor = C285.Calc_Y1_2012(deltaP, Pfl, beta, k, fluid);
                else
                    fluidExpansionFactor = Calc_Y1(deltaP, Pfl, beta, k, fluid);
            }

            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {
                // This branch handles gas described by relative density. Standard and line
                // densities are entered directly or calculated with Calc_den from the base and
                // flowing conditions.
                if (GetOptionGroup("Fluid").GetOption("Gas").BoolValue && GetOptionGroup("Method").GetOption("FromGas").BoolValue)
                {
                    Gr = GetInput("Gr").InputUnit;
                    Zb = GetInput("Zb").InputUnit;
                    Zbair = GetInput("Zbair").InputUnit;
                    // The ideal-gas relative density is Gr × Zb / Zbair. For example, Gr 0.6 with
                    // Zb 0.998 and Zbair 0.9996 gives ≈ 0.5990. It is also returned at index 9.
                    normDen = Gr * (Zb / Zbair);

                    Pb = GetInput("Pb").InputUnit;
                    Tb = GetInput("Tb").InputUnit;

                    stdDen = GetInput("Rhob").InputUnit;
                    // Rhob is read first and replaced only when StDen is not User. The two
                    // base-condition densities therefore never mix.
                    if (!GetOptionGroup("StDen").GetOption("User").BoolValue)
                        stdDen = Calc_den(Pb, Tb, GetConstant("R").OutputUnit, GetConstant("Mair").OutputUnit, Zb, normDen);

                    Zfl = GetInput("Zfl").InputUnit;
                    lineDen = GetInput("Ptlp").InputUnit;
                    // The line density is calculated at the upstream pressure from the P2 step
                    // above and at Tf, using the flowing compressibility Zfl.
                    if (!GetOptionGroup("Den").GetOption("User").BoolValue)
                        lineDen = Calc_den(Pfl, Tf, GetConstant("R").OutputUnit, GetConstant("Mair").OutputUnit, Zfl, normDen);

                    U = GetInput("u").InputUnit;

                    // Direct first solves for standard volume, iterating Cd against the Reynolds
                    // number, and then converts to mass with the standard density.
                    if (GetOptionGroup("SolMeth").GetOption("Direct").BoolValue)
                    {
                        double[] result = pVolumeFlowrate(D, orificeBore, deltaP, Pfl, Pb, Tf, Tb, GetConstant("R").OutputUnit, GetConstant("Mair").OutputUnit, U, Gr, Zfl, Zb, Zbair, Ev, fluidExpansionFactor, beta);
                        Cd = result[1];
                        Red = result[2];
                        standardVolume = result[0];
                        // Mass is standard volume times standard density, so a zero standard
                        // density gives zero mass here.
                        massFlowRate = standardVolume * stdDen;
                    }
                    else
                    {
                        // Newton solves for mass from the line density. Row 1 and row 2 of column
                        // 0 of the result hold the converged Cd and the Reynolds number.
                        double[,] vfrResult = Calc_Qm_NRM(D, orificeBore, deltaP, lineDen, U, Ev, fluidExpansionFactor, beta);
                        Cd = vfrResult[1, 0];
                        Red = vfrResult[2, 0];
                        massFlowRate = vfrResult[0, 0];
                        // Standard volume is derived from mass here, so the two methods reach the
                        // same pair of values in opposite orders. A zero standard density divides
                        // by zero.
                        standardVolume = massFlowRate / stdDen;
                    }
                }



                // This covers liquid and gas with user line density. If one option is chosen per
                // radio group, this block and the gas-from-relative-density block above never both
                // run.
                if (GetOptionGroup("Fluid").GetOption("Liquid").BoolValue || GetOptionGroup("Method").GetOption("FromDen").BoolValue)
                {
                    lineDen = GetInput("Ptlp").InputUnit;
                    U = GetInput("u").InputUnit;

                    if (GetOptionGroup("SolMeth").GetOption("Direct").BoolValue)
                    {
                        // Calc_qm packs its results as {{mass, Cd}, {Re, loops}}, hence the
                        // differing indices in the next three lines.
                        double[,] resultQm = Calc_qm(D, deltaP, lineDen, U, beta, fluidExpansionFactor);
                        massFlowRate = resultQm[0, 0];
                        Cd = resultQm[0, 1];
                        Red = resultQm[1, 0];
                    }
                    else
                    {
                        // This uses the same Newton solver and the same result layout as the
                        // gas-from-relative-density branch.
                        double[,] resultVFR = Calc_Qm_NRM(D, orificeBore, deltaP, lineDen, U, Ev, fluidExpansionFactor, beta);
                        Cd = resultVFR[1, 0];
                        Red = resultVFR[2, 0];
                        massFlowRate = resultVFR[0, 0];
                    }


                }
            }

            // Orifice mode finds beta for the known mass flow. It then recovers the bore at
            // flowing temperature and converts it back to the calibration temperature as the
            // reported size.
            if (GetOptionGroup("SolveFor").GetOption("Orifice").BoolValue)
            {
                lineDen = GetInput("Ptlp").InputUnit;
                U = GetInput("u").InputUnit;
                knownMassFlowRate = GetMassFlowRate();
                // Calc_dmass returns {beta, Cd, Re, Y1, iterations}. The assignments below unpack
                // it by those positions.
                double[] result = Calc_dmass(knownMassFlowRate, D, deltaP, Pfl, lineDen, U, k, fluid, using2012Functions);
                fluidExpansionFactor = result[3];
                Cd = result[1];
                Red = result[2];
                beta = result[0];
                // Ev is recomputed from the solved beta, because the block before the flow branch
                // did not run in this mode.
                Ev = 1.0 / Math.Sqrt(1.0 - Math.Pow(beta, 4));
                orificeBore = D * beta;

                td = GetInput("td").InputUnit;
                // This reverses the thermal expansion applied to dr in the other modes. For
                // example, a 50.0 mm flowing bore with Omega1 1.665e-5, Tf 50 and td 20 gives 50 /
                // 1.0004995 ≈ 49.975 mm.
                orificeSize = orificeBore / (1.0 + expCoefd * (Tf - td));
            }

            // Differential-pressure mode uses the beta and Ev computed before the flow branch,
            // plus the known mass, to find the Reynolds number and Cd directly, without iteration.
            if (GetOptionGroup("SolveFor").GetOption("Differ").BoolValue)
            {
                lineDen = GetInput("Ptlp").InputUnit;
                U = GetInput("u").InputUnit;
                knownMassFlowRate = GetMassFlowRate();
                // The pipe Reynolds number depends only on mass flow, viscosity and pipe bore, so
                // it is known before the differential pressure is.
                Red = ISO5167Functions.Calc_ReD(knownMassFlowRate, U, D);
                Cd = Calc_Cdft(D, beta, Red);
                if (GetOptionGroup("Fluid").GetOption("Liquid").BoolValue)
                {
                    // Liquid has Y1 = 1, so the flow equation inverts in closed form. For example,
                    // mass 10, Cd 0.6, Ev 1.0328, bore 0.05 and density 1000 give (40 / 0.004867)²
                    // / 2000 ≈ 33,775.
                    calculatedDeltaP = Math.Pow((4.0 * knownMassFlowRate) / (Math.PI * Cd * Ev * Math.Pow(orificeBore, 2.0)), 2.0) / (2.0 * lineDen);
                }
                else if (using2012Functions)
                    calculatedDeltaP = C285.Calc_detlaP_2012(knownMassFlowRate, orificeBore, Pfl, lineDen, Ev, k, beta, Cd);
                else
                    calculatedDeltaP = Calc_detlaP(knownMassFlowRate, orificeBore, Pfl, lineDen, Ev, k, beta, Cd);

                // The expansion factor is recomputed from the solved differential pressure so that
                // index 4 reports the value consistent with it. For liquid it is 1.
                if (using2012Functions)
                    fluidExpansionFactor = C285.Calc_Y1_2012(calculatedDeltaP, Pfl, beta, k, fluid);
                else
                    fluidExpansionFactor = Calc_Y1(calculatedDeltaP, Pfl, beta, k, fluid);

            }

            // The element order is fixed. The index numbers used in InitIntermediates, InitOutputs
            // and ConfigureC262 depend on it.
            return new double[15] {
                D
                , orificeBore
                , beta
                , Ev
                , fluidExpansionFactor
                , Cd
                , Red
                , massFlowRate
                , standardVolume
                , normDen
                , stdDen
                , lineDen
                , orificeSize
                , calculatedDeltaP
                , Pfl  };
        }

        /// <summary>
        /// This method gets the mass flow rate from C262
        /// </summary>
        private double GetMassFlowRate()
        {
            // Turns the flow chosen in the From group into mass flow. Orifice and
            // differential-pressure modes use the result as their known flow, and ConfigureC262
            // also uses it outside flow mode.
            double qmAns = 0.0;
            // A new local C262 is built and switched to SI each time, so this conversion never
            // sees or changes the options held in the c262 field.
            C262 c262 = new C262();
            c262.AllInputsToSiUnit();

            // Observed volume becomes mass through the line density Ptlp. Only the inputs that
            // this From choice needs are set.
            if (GetOptionGroup("From").GetOption("Observed").BoolValue)
            {
                //C262 Config
                c262.GetOptionGroup("From").GetOption("Observed").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262.GetInput("Observed").Value = GetInput("Qv").InputUnit;
                c262.GetInput("LineDen").Value = GetInput("Ptlp").InputUnit;

                qmAns = c262.GetOutput("Mass").OutputUnit;
            }
            else if (GetOptionGroup("From").GetOption("Standard").BoolValue)
            {
                //C262 Config
                c262.GetOptionGroup("From").GetOption("Standard").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262.GetInput("Standard").Value = GetInput("Qb").InputUnit;
                // The gas standard density comes from C261's psOutput when entered as relative
                // density, and from Rhob otherwise.
                if (GetOptionGroup("Fluid").GetOption("Gas").BoolValue)
                {
                    if (GetOptionGroup("StdDenOptnGp").GetOption("RelDen").BoolValue)
                        c262.GetInput("StandardDen").Value = GetIntermediate("C261psOutput").OutputUnit;

                    else
                        c262.GetInput("StandardDen").Value = GetInput("Rhob").InputUnit;
                }
                else
                {
                    // The liquid standard density is either C262's calculated standard-density
                    // intermediate or the user's Rhob, following StdDen.
                    if (GetOptionGroup("StdDen").GetOption("Calculated").BoolValue)
                        c262.GetInput("StandardDen").Value = GetIntermediate("C262StdDensity").OutputUnit;

                    else
                        c262.GetInput("StandardDen").Value = GetInput("Rhob").InputUnit;
                }


                qmAns = c262.GetOutput("Mass").OutputUnit;
            }
            else if (GetOptionGroup("From").GetOption("Normal").BoolValue)
            {
                //C262 Config
                c262.GetOptionGroup("From").GetOption("Normal").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                // Normal volume is converted with the entered normal density Pn.
                c262.GetInput("Normal").Value = GetInput("Qn").InputUnit;
                c262.GetInput("NormDen").Value = GetInput("Pn").InputUnit;

                qmAns = c262.GetOutput("Mass").OutputUnit;
            }
            else
            {
                // The remaining From choice is Mass, where the Qm input is already a mass flow and
                // needs no conversion.
                qmAns = GetInput("Qm").InputUnit;
            }

            return qmAns;
        }

        /// <summary>
        /// Pushes this calculation's state into the c261 field before any C261 read. Values that
        /// C261 does not need for the current options are still copied, and C261 decides which ones
        /// it uses.
        /// </summary>
        private void ConfigureC261()
        {
            // The four conversion flags mirror Calculate-for exactly. In non-flow modes, standard
            // volume is forced on a few lines below.
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;

            // C261 always works from line density, whichever Method is chosen here.
            c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
            c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;



            // Expects one option in the group to be selected. If none is, FirstOrDefault gives
            // null and reading opt.Id throws.
            IOption opt = GetOptionGroup("CalVal").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("CalValOptnGp").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("StdDenOptnGp").GetOption(opt.Id).Value = true;

            // In flow mode C261 receives this calculation's mass output, which reruns
            // CalculateOutputs. Otherwise standard volume is switched on so that C261 can supply
            // its standard density.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {

                c261.GetInput("QmInput").Value = GetOutput("Qm").OutputUnit;
            }
            else
            {
                c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = true;
            }
            // The line density comes from the calculated Ptpl intermediate on the
            // gas-from-relative-density flow path, and from the Ptlp input everywhere else.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue && GetOptionGroup("Fluid").GetOption("Gas").BoolValue && GetOptionGroup("Method").GetOption("FromGas").BoolValue)
            {
                c261.GetInput("pInput").Value = GetIntermediate("Ptpl").OutputUnit;
            }
            else
            {
                c261.GetInput("pInput").Value = GetInput("Ptlp").InputUnit;
            }
            // A user standard density is passed only while its input is active. Otherwise the
            // standard density from CalculateOutputs (intermediate Pb, index 10) is sent.
            if (GetInput("Rhob").IsActive)
                c261.GetInput("psInput").Value = GetInput("Rhob").InputUnit;
            else
                c261.GetInput("psInput").Value = GetIntermediate("Pb").OutputUnit;

            // The remaining values are copied whether or not they are active, so C261 always holds
            // the latest entries.
            c261.GetInput("pnInput").Value = GetInput("Pn").InputUnit;
            c261.GetInput("CVvolInput").Value = GetInput("CVvolInput").InputUnit;
            c261.GetInput("CVmassInput").Value = GetInput("CVmassInput").InputUnit;
            c261.GetInput("pAirInput").Value = GetInput("pAirInput").InputUnit;
            c261.GetInput("RD").Value = GetInput("RD").InputUnit;
        }
        /// <summary>
        /// Pushes this calculation's options and values into the c262 field before any C262 read.
        /// This includes the density-method groups that C262 uses for its own standard density.
        /// </summary>
        private void ConfigureC262()
        {
            // The selected From Id is copied first. In liquid flow mode it is then overridden to
            // Mass, because the flow result is already a mass.
            IOption opt = GetOptionGroup("From").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("From").GetOption(opt.Id).Value = true;
            // In flow mode the requested conversions follow Calculate-for. Otherwise C262 only
            // needs to give mass, and the other four flags are cleared.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
                c262.GetOptionGroup("Calculate").GetOption("Mass in air").Value = GetOptionGroup("CalcFor").GetOption("Mass in air").Value;


                // Liquid flow mode hands C262 the mass computed here, so C262 must convert from
                // mass whatever From holds.
                if (GetOptionGroup("Fluid").GetOption("Liquid").BoolValue)
                {
                    c262.GetOptionGroup("From").GetOption("Mass").Value = true;
                }
            }
            else
            {
                c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
                c262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
                c262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
            }

            // This maps this calculation's calorific-value option Ids onto C262's own option
            // names, Vol and Mass.
            if (GetOptionGroup("CalVal").GetOption("VolBOptn").BoolValue)
            {
                c262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            else
            {
                c262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            }

            // The multiple-choice vapour-pressure flag is copied by value, so clearing it here
            // also clears it in C262.
            c262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

            //Density Calculator Configuration
            opt = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            // Each of these copies needs exactly one selected option in the group here, and an
            // option with the same Id in C262's group of the same name. A missing selection makes
            // opt null and the next line throws.
            c262.GetOptionGroup("DenCal").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Precision2").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("VapPress2").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("ComGroup").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("ProdGroup").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdTemp2").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("DenRange").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("StdDen").GetOption(opt.Id).Value = true;

            opt = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c262.GetOptionGroup("Units").GetOption(opt.Id).Value = true;

            // C262 is always told the line density is user entered, because this method supplies
            // it in the LineDen input below.
            c262.GetOptionGroup("LineDen").GetOption("User").Value = true;

            // In flow mode the mass and standard volume come from this calculation's outputs.
            // Otherwise the mass comes from GetMassFlowRate and the standard volume from the Qb
            // input.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
            {
                c262.GetInput("Mass").Value = GetOutput("Qm").OutputUnit;
                c262.GetInput("Standard").Value = GetOutput("Qb").OutputUnit;
            }
            else
            {
                c262.GetInput("Mass").Value = GetMassFlowRate();
                c262.GetInput("Standard").Value = GetInput("Qb").InputUnit;
            }

            // The line density source matches ConfigureC261: the calculated Ptpl on the
            // gas-from-relative-density flow path, the Ptlp input elsewhere.
            if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue && GetOptionGroup("Fluid").GetOption("Gas").BoolValue && GetOptionGroup("Method").GetOption("FromGas").BoolValue)
            {
                c262.GetInput("LineDen").Value = GetIntermediate("Ptpl").OutputUnit;
            }
            else
            {
                c262.GetInput("LineDen").Value = GetInput("Ptlp").InputUnit;
            }

            
            c262.GetInput("Observed").Value = GetInput("Qv").InputUnit;
            c262.GetInput("Normal").Value = GetInput("Qn").InputUnit;
            c262.GetInput("StandardDen").Value = GetInput("Rhob").InputUnit;
            c262.GetInput("NormDen").Value = GetInput("Pn").InputUnit;
            c262.GetInput("C262Temp").Value = GetInput("Tf").InputUnit;
            // In flow mode the pressure passed on is index 14, the upstream pressure after any P2
            // adjustment, which reruns CalculateOutputs. Otherwise it is the raw Pfl input.
            c262.GetInput("C262Pressure").Value = GetOptionGroup("SolveFor").GetOption("Flow").BoolValue ? CalculateOutputs()[14] : GetInput("Pfl").InputUnit;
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


        #region Calculation functions

        /// <summary>
        /// Sig( number to be roundet, number off digits to round to)
        /// </summary>
        public static double Sig(double n, double N)
        {
            // Rounds n to N significant figures using the decimal exponent of |n|. For n = 1234.5
            // and N = 2: log10 ≈ 3.09, ceiling 4, p = −2; 12.345 + 0.5 truncates to 12, and 12 ×
            // 100 = 1200.
            double n2 = Math.Log10(Math.Abs(n));
            double t;
            if (n > 0)
            {
                t = Math.Ceiling(n2);
            }
            else
            {
                t = Math.Floor(n2);
            }
            double p = -(t - N);

            return Math.Truncate(n * (Math.Pow(10, p)) + 0.5) * (Math.Pow(10, -p));
        }

        /// <summary>
        /// calcualtes the density
        /// </summary>
        public static double Calc_den(double P, double T, double R, double Mair, double Z, double Gi)
        {
            // Real-gas density from pressure, temperature, molar mass of air, compressibility and
            // relative density, in consistent units. For example, 101325 Pa, 288.15 K, Gi 0.6 and
            // Z 1 give 0.0289625 × 101325 × 0.6 / (8.31451 × 288.15) ≈ 0.735.
            return (Mair * P * Gi) / (R * Z * T);
        }

        /// <summary>
        /// Calculated the exp factor (y1)
        /// </summary>
        public static double Calc_Y1(double deltaP, double Pfl, double B, double k, int fluid)
        {
            // Gas uses a linear expansion factor in ΔP / (Pfl·k). For example, beta 0.5, ΔP 25,
            // Pfl 2500 and k 1.3 give 1 − 0.431875 × 0.0076923 ≈ 0.99668. Any non-zero fluid code
            // returns exactly 1.
            if (fluid == 0)
                return (1 - ((0.41 + (0.35 * Math.Pow(B, 4))) * (deltaP / (Pfl * k))));
            else
                return 1.0;
        }
        public static double Calc_VFR_To_Red(double D, double Qb, double Pb, double Tb, double R, double Mair, double u, double Gr, double Zbair)
        {
            // Converts standard volumetric flow to a pipe Reynolds number. The base density is
            // formed inline as Pb·Gr·Mair / (R·Tb·Zbair), and the result is 4·Qb·density /
            // (π·u·D). pVolumeFlowrate calls this on every pass.
            return (4 * Qb * Pb * Gr * Mair) / (Math.PI * u * D * Tb * Zbair * R);

        }
        /// <summary>
        /// Calculates Cd after reading in ISO 5 167-2003 at page 20
        /// </summary>
        public static double Calc_Cdft(double D, double beta, double Red)
        {
            // This term grows as the Reynolds number falls. It scales both tap-correction terms
            // and the β⁴·L2p term in the final sum.
            double r = Math.Pow(((19000 * beta) / Red), 0.8);
            // M2 is β⁴ / (1 − β⁴). For beta 0.5 that is 0.0625 / 0.9375 ≈ 0.0667. It multiplies
            // the upstream-tap term.
            double M2 = Math.Pow(beta, 4) / (1 - Math.Pow(beta, 4));

            //Calculation of L2p
            double L2p;
            // Two Reynolds-number forms are joined at 3500, and they nearly agree there: (10⁶ /
            // 3500)^0.35 ≈ 7.24, while 30 − 6500 × 0.0035 = 7.25.
            if (Red >= 3500)
            {
                L2p = Math.Pow(Math.Pow(10, 6) / Red, 0.35);
            }
            else
            {
                L2p = 30 - 6500 * (Red / (Math.Pow(10, 6)));
            }


            //Calculating L1
            double L1 = 0.0254 / D;
            // Both tap distances are 0.0254 / D. L_ is positive only when D / 0.0254 < 2.8, that
            // is D below about 0.0711. For D = 0.1, L1 ≈ 0.254 and L_ = max(2.8 − 3.937, 0) = 0.
            double L2 = L1;

            //Calculation of L'
            double L_ = Math.Max((2.8 - 1 / L1), 0);

            //Calculating M
            double M = (2 * L2 / (1 - beta));


            //Calculation of Partial derivates of Cdf (Cdfs)

            //Calculation of Cdfs with respecsting to L1 (Cdfs_L1), both M1 and M2. 
            double M1_L1 = (0.0433 + (0.0712 * Math.Pow(Math.E, (-8.5 * L1))) - 0.1145 * Math.Pow(Math.E, -6.0 * L1)) * (1 - 0.23 * r) * M2;


            //Calculation Cdfs with respecting to M
            double M1_M = -0.0116 * (M - (0.52 * Math.Pow(M, 1.3))) * Math.Pow(beta, 1.1) * (1 - 0.14 * r);

            //C219
            double temp = M1_L1 + M1_M;

            // C217 = C221
            double Cdfs = 0.5961 + 0.0291 * Math.Pow(beta, 2.0) - 0.229 * Math.Pow(beta, 8.0) + temp +
                0.000511 * Math.Pow((Math.Pow(10.0, 6.0) * beta / Red), 0.7) +
                (0.021 + 0.0049 * r) * Math.Pow(beta, 4.0) * L2p + 0.003 * (1 - beta) * L_;
            // The coefficient is the sum of the beta polynomial, the two tap corrections and the
            // three Reynolds-number-dependent terms. Calc_qm, pVolumeFlowrate, Calc_dmass and the
            // differential-pressure mode all use it as the discharge coefficient.
            return Cdfs;
        }

        /// <summary>
        /// Version 4 of the calcuation of mass.
        /// returns both mass, Cd, Red, and iterations.
        /// </summary>
        public static double[,] Calc_qm(double D, double deltaP, double ptpl, double u, double B, double Y1)
        {
            // Fixed-point iteration. The mass estimate sets the Reynolds number, the Reynolds
            // number sets Cd, and Cd sets a new mass. It stops when the relative change is at most
            // 1e-9, or after 100 passes.
            int loops = 0;
            double qm = 1.0;
            double Cd = 0.6;
            double Red = 0.0;
            // qmTemp starts as the mass at Cd 0.6, while qm starts at 1.0. The loop condition
            // compares them, so the loop is entered unless they happen to agree.
            double qmTemp = ISO5167Functions.Calc_Qm(Cd, B, Y1, D, deltaP, ptpl);
            while ((Math.Abs((qmTemp - qm) / qm) > (Math.Pow(10, -9))) && (loops < 100))
            {
                // The previous estimate is kept before qm is replaced, so the loop condition
                // measures the change made in this pass. The first pass takes its Reynolds number
                // from the starting value 1.0.
                qmTemp = qm;
                Red = ISO5167Functions.Calc_ReD(qm, u, D);
                Cd = Calc_Cdft(D, B, Red);
                qm = ISO5167Functions.Calc_Qm(Cd, B, Y1, D, deltaP, ptpl);

                loops++;
            }
            // The packing {{mass, Cd}, {Re, loops}} is unpacked by the Direct branch for liquid
            // and gas-from-density in CalculateOutputs.
            return new double[2, 2] { { qm, Cd }, { Red, loops } };
        }

        /// <summary>
        /// Calculates mass according to AGA 3:1992 using Newton-Raphsons method
        /// Returns mass, Cd, Red, and iterations.
        /// </summary>
        public static double[,] Calc_Qm_NRM(double D, double d, double deltaP, double ptpl, double u, double Ev, double Y1,
            double B)
        {
            // Newton-Raphson on the discharge coefficient. Terms that do not depend on the
            // Reynolds number are precomputed once. Each step evaluates the coefficient equation
            // f4 and its Reynolds term f5 at the current estimate, for at most 15 steps.
            int iterations = 0;
            double D2 = Math.Pow(d, 2);
            double B2 = Math.Pow(B, 2);
            double B4 = Math.Pow(B, 4);
            double B8 = Math.Pow(B, 8);
            double B11 = Math.Pow(B, 1.1);
            double E = Math.E;

            double f6_1 = 30 * Math.Pow(0.004, 0.35);
            double f6_2 = 6500 * Math.Pow(0.004, 1.35);

            // D2 is the orifice bore squared and D is the pipe bore. This constant is divided by
            // the current coefficient estimate on each step to form red.
            double Red_const = 4000 * u * D / (Ev * Y1 * D2 * Math.Sqrt(2 * ptpl * deltaP));

            double L1 = 0.0254 / D;
            double L2 = L1;

            double L_ = Math.Max((2.8 - 1 / L1), 0);
            double M2 = (2 * L2 / (1 - B));

            // The tap-correction terms are fixed once beta and D are known. f4_c4 later reweights
            // them with the Reynolds-dependent factor.
            double f3_1 = (B4 / (1 - B4)) * (0.0433 + 0.0712 * Math.Pow(E, -8.5 * L1) - 0.1145 * Math.Pow(E, -6 * L1));
            double f3_2 = -0.0116 * (M2 - 0.52 * Math.Pow(M2, 1.3)) * B11;
            double f3_3 = 0.003 * (1 - B) * L_;

            // f3 is the part of the coefficient that does not depend on the Reynolds number. It is
            // also the starting estimate for qm, which in this method holds the coefficient, not a
            // mass.
            double f3 = 0.5961 + 0.0291 * B2 - 0.229 * B8 + f3_1 + f3_2 + f3_3;

            //consts for f4
            double f4_c1 = 0.000511 * Math.Pow(B, 0.7) * Math.Pow(250, 0.7);
            // These fold beta and fixed numeric factors into the coefficients of the red powers
            // that f4 and f5 use.
            double f4_c2 = 0.021 * Math.Pow(B, 4) * Math.Pow(250, 0.35);
            double f4_c3 = 0.0049 * Math.Pow(4.75 * B, 0.8) * Math.Pow(B, 4) * Math.Pow(250, 0.35);
            double f4_c4 = Math.Pow(4.75 * B, 0.8) * (-0.23 * f3_1 - 0.14 * f3_2);

            //Initial Values
            double deltaX = 1;
            double qm = f3;
            double red = 0, f4 = 0, f5 = 0;

            //Execute If Loop and calculate Qm
            while (System.Math.Abs(deltaX) > Math.Pow(10, -9) && iterations < 15)
            {
                // The constant is capped at 1000 before dividing, so red depends on the capped
                // value whenever Red_const is larger.
                red = System.Math.Min(1000, Red_const) / qm;
                // Two forms of f4 and f5 are chosen by comparing red with a fixed threshold, in
                // the same way as the two L2p cases in Calc_Cdft.
                if (red <= 1.142139337256165)
                {
                    f4 = f3 + (f4_c1 * (Math.Pow(red, 0.35)) + f4_c2 + f4_c3 * Math.Pow(red, 0.8)) * Math.Pow(red, 0.35) +
                        f4_c4 * Math.Pow(red, 0.8);
                    f5 = 0.7 * f4_c1 * (Math.Pow(red, 0.7)) + 0.35 * f4_c2 * (Math.Pow(red, 0.35)) + 1.15 * f4_c3 * (Math.Pow(red, 1.15)) + 0.8 * f4_c4 * (Math.Pow(red, 0.8));
                }
                else
                {
                    f4 = f3 + f4_c1 * Math.Pow(red, 0.7) + (f4_c2 + f4_c3 * Math.Pow(red, 0.8)) * (f6_1 - (3.764387 / red)) +
                        f4_c4 * (Math.Pow(red, 0.8));
                    f5 = 0.7 * f4_c1 * (Math.Pow(red, 0.7)) + f4_c2 * f6_2 / red + f4_c3 * (Math.Pow(red, 0.8)) *
                        (0.8 * f6_1 - 0.2 * f6_2 / red) + 0.8 * f4_c4 * (Math.Pow(red, 0.8));
                }
                // The Newton step for the equation qm − f4(qm) = 0, with f5/qm standing for the
                // slope contribution of the Reynolds terms. The loop ends once |deltaX| ≤ 1e-9.
                deltaX = (qm - f4) / (1 + f5 / qm);
                qm = qm - deltaX;
                iterations += 1;
            }

            // The converged coefficient is turned into a mass flow, and the Reynolds number is
            // recomputed from that mass, so row 2 matches the returned flow.
            double Qm = ISO5167Functions.Calc_Qm(qm, B, Y1, D, deltaP, ptpl);
            double Red2 = ISO5167Functions.Calc_ReD(Qm, u, D);
            // Callers read only column 0: [0,0] mass, [1,0] coefficient, [2,0] Reynolds number.
            // The other columns and row 3 expose intermediate terms and the step count for
            // inspection.
            return new double[4, 6] { { Qm, deltaX, f3_1, f3, f4_c4, L1 }, { qm, f4, f3_2, f4_c1, ptpl, L2 }
        , { Red2, f5, f3_3, f4_c2, 0, L_ }, { iterations, red, Red_const, f4_c3, 0, M2}};
        }

        /// <summary>
        /// Calculates the standard volume. Used to compare with AGA-3 example calculation.
        /// </summary>
        /// <returns>Volume flow rate at standard conditions.</returns>
        public static double CalcQb(double d, double deltaP, double Pfl, double Pb, double Tf, double Tb, double R, double Mair, double Gr, double Zfl, double Zb, double Zbair, double Ev, double Y1, double Cd)
        {
            // Standard volumetric flow for a gas, built from the AGA 3 terms: the geometric
            // constant, the Cd·Ev·Y1·d² term, and the base-to-flowing correction inside the root.
            double C9 = (3.141592653589793 / 4) * Math.Sqrt(2);
            // √(Mair/R)·(R/Mair) reduces to √(R/Mair). With the constants here that is √(8.31451 /
            // 0.0289625) ≈ 16.943.
            double C10 = Math.Sqrt(Mair / R) * (R / Mair);
            double C11 = Cd * Ev * Y1 * Math.Pow(d, 2);
            double C12 = Zfl * Gr * Tf;
            double C13 = Zb * Zbair * Pfl;
            double C14 = Tb / Pb;
            // The flow grows with the square root of the differential pressure. Doubling deltaP
            // raises Qb by a factor of about 1.414 if nothing else changes.
            return C9 * C10 * C11 * C14 * Math.Sqrt((C13 * deltaP) / C12);
        }

        /// <summary>
        /// Fixed-point solver for gas standard volume that alternates the Reynolds number, Cd and
        /// CalcQb. It stops at a relative change of 1e-9 or after 100 passes, and returns {volume,
        /// Cd, Re}.
        /// </summary>
        public static double[] pVolumeFlowrate(double D, double d, double deltaP,
        double Pfl, double Pb, double Tf, double Tb, double R, double Mair, double u, double Gr, double Zfl, double Zb,
        double Zbair, double Ev, double Y1, double B)
        {


            int loops = 0;
            double qm = 1.0;
            double Cd = 0.6;
            double Red = 0.0;
            // qmTemp starts as the volume at Cd 0.6 and qm at 1.0. Both are volumes in this
            // method, despite the names.
            double qmTemp = CalcQb(d, deltaP, Pfl, Pb, Tf, Tb, R, Mair, Gr, Zfl, Zb, Zbair, Ev, Y1, Cd);
            while ((Math.Abs((qmTemp - qm) / qm) > (Math.Pow(10, -9))) && (loops < 100))
            {
                // On the first pass qmTemp keeps the Cd-0.6 volume, so the first comparison is
                // between that starting volume and the first corrected volume. Later passes
                // compare consecutive results.
                if (1 <= loops)
                    qmTemp = qm;
                Red = Calc_VFR_To_Red(D, qm, Pb, Tb, R, Mair, u, Gr, Zbair);
                Cd = Calc_Cdft(D, B, Red);
                qm = CalcQb(d, deltaP, Pfl, Pb, Tf, Tb, R, Mair, Gr, Zfl, Zb, Zbair, Ev, Y1, Cd);

                loops++;
            }

            // The Cd and Reynolds number returned are those that produced the final volume,
            // because qm is updated last in each pass.
            return new double[] { qm, Cd, Red };
        }

        /// <summary>
        /// Solves for beta from a known mass flow. Beta is found from the flow equation with the
        /// current Cd and Y1, and then Cd and Y1 are refreshed from that beta. It stops when Cd
        /// changes by at most 1e-9 relative, or after 100 passes.
        /// </summary>
        public static double[] Calc_dmass(double Qm, double D, double deltaP, double Pfl, double ptpl, double u, double k, int fluid, bool usingC285)

        {

            int j = 0;
            // The Reynolds number is based on the pipe bore and the known mass, so it does not
            // change between passes.
            double Red = ISO5167Functions.Calc_ReD(Qm, u, D);
            double Cd = 0.6;
            // Different starting Cd values guarantee that the loop condition holds on entry, and
            // Y1 starts from a fixed guess until the first beta exists.
            double previousCd = 0.65;
            double Y1 = 0.97;
            double beta = 0.0;

            while ((Math.Abs((previousCd - Cd) / Cd) > (Math.Pow(10, -9))) && (j < 100))
            {
                // Beta is computed from previousCd, so the returned previousCd is the coefficient
                // that matches the returned beta.
                previousCd = Cd;

                // ISO 5167-2:2003 (E) side 17, (A.1)
                beta = Math.Pow(1.0 / (1.0 + (Math.Pow((Math.PI / 4.0) * Math.Sqrt(2), 2) * Math.Pow(previousCd, 2) * Math.Pow(Y1, 2) * Math.Pow(D, 4) * ptpl * deltaP / Math.Pow(Qm, 2))), 0.25);

                // The closed form comes from β⁴/(1−β⁴) = Qm² / ((π²/8)·Cd²·Y1²·D⁴·ρ·ΔP). For
                // example, if that ratio is 1/15, then β⁴ = 1/16 and beta = 0.5.
                Cd = Calc_Cdft(D, beta, Red);

                // Y1 follows the new beta on each pass. For liquid, both expansion routines give
                // 1.
                if (usingC285)
                    Y1 = C285.Calc_Y1_2012(deltaP, Pfl, beta, k, fluid);
                else
                    Y1 = Calc_Y1(deltaP, Pfl, beta, k, fluid);

                j++;
            }

            // The pass count is returned as a double because it shares the array with the results.
            return new double[5] { beta, previousCd, Red, Y1, j };
        }

        /// <summary>
        /// Solves the gas flow equation for the differential pressure by the secant method. The
        /// residual is the mass predicted at a trial differential pressure minus the known mass,
        /// with Y1 written inline.
        /// </summary>
        public static double Calc_detlaP(double qm, double d, double Pfl, double ptpl, double Ev, double k, double B, double Cd)
        {
            int iterations = 2;
            int maxIterations = 100;
            double ratio = 0;
            double[] x = new double[maxIterations + 1];
            // The secant method needs two starting points. 10 and 100 are used, in the same
            // pressure units as Pfl.
            x[iterations - 2] = 10;
            x[iterations - 1] = 100;

            // The residual is (π/4)·Cd·Ev·Y1(x)·d²·√(2ρx) − qm, with Y1(x) computed exactly as in
            // Calc_Y1 for gas. It is zero at the differential pressure that produces the known
            // mass.
            Func<double, double> equation = parameterX =>
            {
                return ((Math.PI / 4) * Cd * Ev * (1 - (0.41 + 0.35 * Math.Pow(B, 4)) *
                    (parameterX / (Pfl * k))) * Math.Pow(d, 2) * Math.Sqrt(2 * ptpl * parameterX)) - qm;
            };

            for (iterations = 2; iterations < maxIterations; iterations++)
            {
                // Secant update: the next estimate is where the line through the last two
                // residuals crosses zero.
                x[iterations] = x[iterations - 1] - equation(x[iterations - 1]) *
                    ((x[iterations - 1] - x[iterations - 2]) / (equation(x[iterations - 1]) -
                    equation(x[iterations - 2])));

                // Convergence is judged on the relative step. It breaks once consecutive estimates
                // differ by less than 1e-6 relative to the previous one.
                ratio = Math.Abs((x[iterations] - x[iterations - 1]) / (x[iterations - 1]));
                if (ratio < (Math.Pow(10, -6)) || ratio == double.NaN)
                    break;
            }
            // After a break, iterations still indexes the newest estimate, which is the returned
            // differential pressure.
            return x[iterations];
        }
        #endregion
    }
    

}
