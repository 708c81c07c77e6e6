/*
 * Converts a liquid flow rate given as mass, observed volume, standard volume or normal volume
 * into the other selected forms, and also gives energy flow and mass-in-air flow.
 * InitOptionGroups, InitInputs, InitIntermediates and InitOutputs register the choices, the fields
 * and the result delegates. InitActivations links each option to the inputs, outputs and groups it
 * switches on. Each output delegate reads the From and Calculate options, then multiplies or
 * divides the given flow by a density. That density is the user input when the input is active,
 * and otherwise an intermediate computed by the one shared C252 sub-calculator, which each
 * intermediate reconfigures from this calculator's options and inputs on every call.
 */
using System;
using System.Globalization;
using System.Linq;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Represents the API TSP C262 Liquid Mass and Standard Volume Flow Rate calculator.
    /// </summary>
    public class C262 : Calculation
    {
        #region Calculation meta data

        /// <summary>
        /// The title of the calculation.
        /// </summary>
        public const string CalcTitle = @"Liquid flow rate conversion";

        /// <summary>
        /// The cross reference of the calculation.
        /// </summary>
        public const string CalcCRef = @"C262";

        /// <summary>
        /// The cross reference of the calculation.
        /// </summary>
        public const string CalcFRef = null;
        
        /// <summary>
        /// The cross reference of the calculation.
        /// </summary>
        public const string CalcKRef = null;
        
        /// <summary>
        /// The revision number of the calculation.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modified date of the calculation.
        /// </summary>
        public const string CalcLastModified = @"20/01/2014";

        #endregion

        /// <summary>
        /// One C252 instance serves both DensityIntermediate and StandardDensityIntermediate. Each
        /// of them sets its own Solve options and copies this calculator's options and inputs into
        /// it, so its state is whatever the intermediate that ran last left there.
        /// </summary>
        private C252 c252 = new C252();

        /// <summary>
        /// Initialises a new instance of the <see cref="C262"/> class.
        /// </summary>
        public C262()
        {
            // The metadata constants are copied into the base-class properties, so the calculator
            // describes itself through the common Calculation members.
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The text is parsed with the en-GB culture, so CalcLastModified is read day first
            // whatever the culture of the machine is.
            LastModified = DateTime.Parse(CalcLastModified, CultureInfo.GetCultureInfo("en-GB"));
        }

        #region Initialise methods

        /// <summary>
        /// Initialises the option groups for this calculator.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The option ids here are the same strings used as input and output ids.
            // InitActivations and the Calculate methods look them up by those exact strings, so
            // renaming one means renaming it everywhere.
            OptionGroup mainGrpFrom = AddOptionGroup(OptionGroupType.Radio, "From", true);
            mainGrpFrom.AddOption("Mass", true, true);
            mainGrpFrom.AddOption("Observed", false, true, "Observed volume");
            mainGrpFrom.AddOption("Standard", false, true, "Standard volume");
            mainGrpFrom.AddOption("Normal", false, true, "Normal volume");

            // Calculate is a multiple-option group, so several targets can be set together. Each
            // output delegate checks its own Calculate option together with the single From
            // choice.
            OptionGroup mainGrpCalc = AddOptionGroup(OptionGroupType.MultipleOption, "Calculate", true);

            mainGrpCalc.AddOption("Mass", false, true);
            mainGrpCalc.AddOption("Observed", false, true, "Observed volume");
            mainGrpCalc.AddOption("Standard", false, true, "Standard volume");
            mainGrpCalc.AddOption("Normal", false, true, "Normal volume");
            mainGrpCalc.AddOption("Energy", false, true);
            // Mass in air is switched on only through Calculate Mass in InitActivations, and it
            // drives the Qm_air output.
            mainGrpCalc.AddOption("Mass in air", false, false);

            // LineDen and StdDen choose between a user-entered density and one computed by C252.
            // The choice reaches the Calculate methods only through whether the LineDen or
            // StandardDen input is active.
            OptionGroup mainGrpLineDen = AddOptionGroup(OptionGroupType.Radio, "LineDen", "Line Density", false);
            mainGrpLineDen.AddOption("User", true, true, "User entered");
            mainGrpLineDen.AddOption("Calculated", false, true);

            OptionGroup mainGrpStdDen = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard Density", false);
            mainGrpStdDen.AddOption("User", true, true, "User entered");
            mainGrpStdDen.AddOption("Calculated", false, true);

            // CalculateEnergy tests only the Vol option, so any state in which Vol is not set is
            // handled as mass based.
            OptionGroup mainGrpCalVal = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            mainGrpCalVal.AddNamedOption("Vol", "Volume based", false);
            mainGrpCalVal.AddNamedOption("Mass", "Mass based", true);

            // These ids must also exist in C252's DenCal group, because ConfigureSubCalc copies
            // the selected option across by its id.
            OptionGroup mainGrpDenCal = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density Calculation", false);
            mainGrpDenCal.AddOption("IP", true, true, "IP Paper II");
            mainGrpDenCal.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
            mainGrpDenCal.AddOption("APITab54", false, true, "API 1984-86/Table 54");
            mainGrpDenCal.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
            mainGrpDenCal.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
            mainGrpDenCal.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
            mainGrpDenCal.AddOption("UserVCF", false, true, "User entered VCF");
            mainGrpDenCal.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
            mainGrpDenCal.AddOption("UserRD", false, true, "User entered specific gravity");

            // VapPress2, Precision2 and the later groups are forwarded to C252 by selected id in
            // the same way, so their option ids must match the groups of the same name there.
            OptionGroup mainGrpViaPre = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure", false);
            mainGrpViaPre.AddOption("Include", true, true, "User entered");
            mainGrpViaPre.AddOption("Calculated", false, true, "Calculated using TP-15");

            OptionGroup mainGrpPre = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision", false);
            mainGrpPre.AddOption("FullPrec", true, true, "Full precision");
            mainGrpPre.AddOption("FullRound", false, true, "Full rounding");
            mainGrpPre.AddOption("InputsOnly", false, true, "Rounding of inputs");

            // This group holds one option, which ConfigureSubCalc copies to C252 by value instead
            // of searching for a selected id.
            AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour Pressure", false).AddOption("VapPress", false, true, "Include");
            
            // Precision is shown for the IP and API table methods and Precision2 for the GPA
            // method. ConfigureSubCalc forwards both on every call, whichever one is enabled.
            OptionGroup mainGrpPreV = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            mainGrpPreV.AddOption("Rounding", true, true);
            mainGrpPreV.AddOption("Full", false, true);

            OptionGroup mainGrpCom = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            mainGrpCom.AddOption("Crude", true, true, "Crude Oil");
            mainGrpCom.AddOption("Fuel", false, true, "Fuel Oils");
            mainGrpCom.AddOption("Jet", false, true, "Jet Fuels");
            mainGrpCom.AddOption("Trans", false, true, "Transition Zone");
            mainGrpCom.AddOption("Gas", false, true, "Gasolines");
            mainGrpCom.AddOption("Lube", false, true, "Lubricating Oil");
            mainGrpCom.AddOption("User", false, true, "User entered");

            OptionGroup mainGrpPro = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product Group", false);
            mainGrpPro.AddOption("Crude", true, true, "Crude Oil");
            mainGrpPro.AddOption("Gas", false, true, "Gasoline Napthenes");
            mainGrpPro.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
            mainGrpPro.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
            mainGrpPro.AddOption("Diesel", false, true, "Diesel and heating oil");
            mainGrpPro.AddOption("Lube", false, true, "Lubricating oil");
            mainGrpPro.AddOption("Other", false, true);

            // StdTemp and StdTemp2 offer different sets of reference temperatures and are enabled
            // by different DenCal methods. Both are forwarded to C252.
            OptionGroup mainGrpStd = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            mainGrpStd.AddOption("15C", true, true, "15°C");
            mainGrpStd.AddOption("60F", false, true, "60°F");

            OptionGroup mainGrpStd2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            mainGrpStd2.AddOption("15C", true, true, "15°C");
            mainGrpStd2.AddOption("20C", false, true, "20°C");
            mainGrpStd2.AddOption("60F", false, true, "60°F");
            
            // DenRange and Units are enabled by the API Table 54 and 1980-86 referral methods and
            // are forwarded to C252 like the other groups.
            OptionGroup mainGrpDenR = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density Range", false);
            mainGrpDenR.AddOption("Auto", true, true);
            mainGrpDenR.AddOption("350", false, true, "350 to 637 kg/m³");
            mainGrpDenR.AddOption("637", false, true, "637 to 1074 kg/m³");

            OptionGroup mainGrpUni = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
            mainGrpUni.AddOption("Metric", true);
            mainGrpUni.AddOption("US Customary", false);
        }

        /// <summary>
        /// Initialises the inputs for this <see cref="Calculation"/>.
        /// </summary>
        protected override void InitInputs()
        {
            // Each input is registered with a group, id, label, default value, unit type and
            // starting unit. The Calculate methods multiply and divide the InputUnit values
            // directly, so density, volume flow and mass flow must be on matching unit bases, for
            // example kg/m³ and m³/s giving kg/s.
            AddInput("Flow rate", "Mass", "Mass flow rate", 0.00, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddInput("Flow rate", "Observed", "Observed volume flow rate", 0.00, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddInput("Flow rate", "Standard", "Standard volume flow rate", 0.00, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddInput("Flow rate", "Normal", "Normal volume flow rate", 0.00, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
            AddInput("Density", "LineDen", "Line Density", 0.00, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Density", "StandardDen", "Standard Density", 0.00, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Density", "NormDen", "Normal Density", 0.00, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
            // The C262-prefixed inputs are not used in any formula here. ConfigureSubCalc forwards
            // them to the C252 input with the same name minus the prefix.
            AddInput("Inputs", "C262Temp", "Temperature", 20.00, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "C262Pressure", "Pressure", 0.00, false, new UTPressure(), PressureUnits.kPa);
            AddInput("Inputs", "C262EqPress", "Vapour pressure", 0.00, false, new UTPressure(), PressureUnits.kPa);
            AddInput("Inputs", "C262Thermal", "Thermal expansion coefficient", 0.00, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Inputs", "C262RelDen", "Relative density", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "C262K0", "K0", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "C262K1", "K1", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "C262K2", "K2", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "C262VCF", "Volume correction factor", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "C262CTL", "Temperature correction factor", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "C262CPL", "Pressure correction factor", 0.00, false, new UTScalar(), ScalarUnits.Scalar);
            // CVvolInput is energy per standard volume and CVmassInput is energy per mass.
            // CalculateEnergy picks one of them from the CalVal option.
            AddInput("Calorific value", "CVvolInput", "Real calorific value", 0.00, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            AddInput("Calorific value", "CVmassInput", "Calorific value", 0.00, false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            
            // This call acts on the C252 sub-calculator, not on the inputs registered above.
            c252.AllInputsToSiUnit();
        }

        /// <summary>
        /// Initialises the constants for this <see cref="Calculation"/>.
        /// </summary>
        protected override void InitConstants()
        {
            
        }

        /// <summary>
        /// Initialises the intermediate results for this <see cref="Calculation"/>.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Each intermediate is backed by a delegate that runs C252. The Calculate methods read
            // it through OutputUnit only when the matching user density input is inactive.
            AddIntermediate("Intermediates", "C262Density", "Line density", DensityIntermediate, false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "C262StdDensity", "Standard density", StandardDensityIntermediate, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        /// <summary>
        /// Initialises the output results for this <see cref="Calculation"/>.
        /// </summary>
        protected override void InitOutputs()
        {
            // Every output delegate returns its own input value unchanged when none of its From
            // and Calculate branches applies.
            AddOutput("Outputs", "Mass", "Mass flow rate", CalculateMass, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "Observed", "Observed volume flow rate", CalculateObservedVolume, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "Standard", "Standard volume flow rate", CalculateStandardVolume, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "Normal", "Normal volume flow rate", CalculateNormalVolume, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "Energy", "Energy flow rate", CalculateEnergy, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
            
            // The lambda wraps Qm_air. This output sits in its own Flow rates group and is enabled
            // only by the Calculate Mass in air option.
            AddOutput("Flow rates", "Qm_air", "Mass in air flow rate", () => Qm_air(), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        /// <summary>
        /// Initialises the activation clauses for this <see cref="Calculation"/>.
        /// </summary>
        protected override void InitActivations()
        {
            // These rules decide which inputs are active. IsActive is what the Calculate methods
            // test when they choose a user density over a C252 intermediate, so changing a rule
            // here changes which density a formula uses.
            Option fromMass = GetOptionGroup("From").GetOption("Mass");
            fromMass.Activates(GetInput("Mass"));
            fromMass.Activates(GetOutput("Mass"));
            Option fromObserved = GetOptionGroup("From").GetOption("Observed");
            fromObserved.Activates(GetOptionGroup("LineDen"));
            fromObserved.Activates(GetInput("Observed"));
            fromObserved.Activates(GetInput("LineDen"), GetOptionGroup("From").GetOption("Normal"));
            fromObserved.Activates(GetOutput("Observed"));
            Option fromStandard = GetOptionGroup("From").GetOption("Standard");
            fromStandard.Activates(GetOptionGroup("StdDen"));
            fromStandard.Activates(GetInput("Standard"));
            fromStandard.Activates(GetInput("StandardDen"), GetOptionGroup("From").GetOption("Normal"));
            fromStandard.Activates(GetOutput("Standard"));
            Option fromNormal = GetOptionGroup("From").GetOption("Normal");
            fromNormal.Activates(GetInput("Normal"));
            fromNormal.Activates(GetInput("NormDen"));
            fromNormal.Activates(GetOutput("Normal"));

            // Calculate Mass enables the Mass in air option, which in turn enables Qm_air and the
            // standard density choice, so that output depends on two options in sequence.
            Option calcMass = GetOptionGroup("Calculate").GetOption("Mass");
            calcMass.Activates(GetOutput("Mass"));
            calcMass.Activates(GetOptionGroup("Calculate").GetOption("Mass in air"));

            Option calcMassInAir = GetOptionGroup("Calculate").GetOption("Mass in air");
            calcMassInAir.Activates(GetOutput("Qm_air"));
            calcMassInAir.Activates(GetOptionGroup("StdDen"));
            // The standard density input is shown here when it is user entered. Otherwise rhos_air
            // uses the calculated intermediate.
            calcMassInAir.Activates(GetInput("StandardDen"), GetOptionGroup("StdDen").GetOption("User"));

            Option calcObserved = GetOptionGroup("Calculate").GetOption("Observed");
            calcObserved.Activates(GetOptionGroup("LineDen"));
            calcObserved.Activates(GetOutput("Observed"));
            Option calcStandard = GetOptionGroup("Calculate").GetOption("Standard");
            calcStandard.Activates(GetOptionGroup("StdDen"));
            calcStandard.Activates(GetOutput("Standard"));
            Option calcNormal = GetOptionGroup("Calculate").GetOption("Normal");
            calcNormal.Activates(GetInput("NormDen"));
            calcNormal.Activates(GetOutput("Normal"));
            Option calcEnergy = GetOptionGroup("Calculate").GetOption("Energy");
            calcEnergy.Activates(GetOptionGroup("CalVal"));
            calcEnergy.Activates(GetOutput("Energy"));

            // Calculated line density opens the DenCal method choice and the standard density
            // input, since C252 is asked to derive line density from standard density. The paired
            // calls tie each method-specific input to the DenCal, group or product option that
            // uses it.
            Option lineDenCalculated = GetOptionGroup("LineDen").GetOption("Calculated");
            lineDenCalculated.Activates(GetOptionGroup("DenCal"));
            lineDenCalculated.Activates(GetInput("StandardDen"));
            lineDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("IP"));
            lineDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("IP"));
            lineDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            lineDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            lineDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APITab54"));
            lineDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APITab54"));
            lineDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            lineDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            lineDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            lineDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            lineDenCalculated.Activates(GetInput("C262EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            lineDenCalculated.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            lineDenCalculated.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
            lineDenCalculated.Activates(GetInput("C262Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            lineDenCalculated.Activates(GetInput("C262K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenCalculated.Activates(GetInput("C262K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenCalculated.Activates(GetInput("C262K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
            lineDenCalculated.Activates(GetInput("C262VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            lineDenCalculated.Activates(GetInput("C262CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            lineDenCalculated.Activates(GetInput("C262CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            lineDenCalculated.Activates(GetInput("C262RelDen"), GetOptionGroup("DenCal").GetOption("UserRD"));
            lineDenCalculated.Activates(GetIntermediate("C262Density"));
            // With LineDen set to User, the LineDen input is active, so the Calculate methods read
            // it and never call the line density intermediate.
            GetOptionGroup("LineDen").GetOption("User").Activates(GetInput("LineDen"));

            // This mirrors the line density rules, but the line density becomes the input and the
            // standard density intermediate becomes the result.
            Option stdDenCalculated = GetOptionGroup("StdDen").GetOption("Calculated");
            stdDenCalculated.Activates(GetOptionGroup("DenCal"));
            stdDenCalculated.Activates(GetInput("LineDen"));
            stdDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("IP"));
            stdDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("IP"));
            stdDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            stdDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            stdDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APITab54"));
            stdDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APITab54"));
            stdDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            stdDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            stdDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalculated.Activates(GetInput("C262Temp"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            stdDenCalculated.Activates(GetInput("C262Pressure"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            stdDenCalculated.Activates(GetInput("C262EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalculated.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            stdDenCalculated.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
            stdDenCalculated.Activates(GetInput("C262Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
            stdDenCalculated.Activates(GetInput("C262K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            stdDenCalculated.Activates(GetInput("C262K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            stdDenCalculated.Activates(GetInput("C262K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
            stdDenCalculated.Activates(GetInput("C262VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            stdDenCalculated.Activates(GetInput("C262CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            stdDenCalculated.Activates(GetInput("C262CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            stdDenCalculated.Activates(GetInput("C262RelDen"), GetOptionGroup("DenCal").GetOption("UserRD"));
            stdDenCalculated.Activates(GetIntermediate("C262StdDensity"));
            GetOptionGroup("StdDen").GetOption("User").Activates(GetInput("StandardDen"));

            // A volume-based calorific value needs a standard density to convert between mass and
            // standard volume, so this option also opens the StdDen choice.
            Option calValVol = GetOptionGroup("CalVal").GetOption("Vol");
            calValVol.Activates(GetOptionGroup("StdDen"));
            calValVol.Activates(GetInput("CVvolInput"));
            GetOptionGroup("CalVal").GetOption("Mass").Activates(GetInput("CVmassInput"));
            
            // Each DenCal method enables only the groups it uses. ConfigureSubCalc still forwards
            // every group, so hidden groups pass their current selection to C252.
            Option denCalIP = GetOptionGroup("DenCal").GetOption("IP");
            denCalIP.Activates(GetOptionGroup("VapPress"));
            denCalIP.Activates(GetOptionGroup("Precision"));
            denCalIP.Activates(GetOptionGroup("ProdGroup"));
            denCalIP.Activates(GetOptionGroup("StdTemp"));
            Option denCalIPTab54 = GetOptionGroup("DenCal").GetOption("IPTab54");
            denCalIPTab54.Activates(GetOptionGroup("VapPress"));
            denCalIPTab54.Activates(GetOptionGroup("Precision"));
            Option denCalAPITab54 = GetOptionGroup("DenCal").GetOption("APITab54");
            denCalAPITab54.Activates(GetOptionGroup("VapPress"));
            denCalAPITab54.Activates(GetOptionGroup("Precision"));
            denCalAPITab54.Activates(GetOptionGroup("DenRange"));
            denCalAPITab54.Activates(GetOptionGroup("Units"));
            Option denCalAPIDenRef84 = GetOptionGroup("DenCal").GetOption("APIDenRef84");
            denCalAPIDenRef84.Activates(GetOptionGroup("VapPress"));
            denCalAPIDenRef84.Activates(GetOptionGroup("Precision"));
            denCalAPIDenRef84.Activates(GetOptionGroup("ProdGroup"));
            denCalAPIDenRef84.Activates(GetOptionGroup("StdTemp"));
            denCalAPIDenRef84.Activates(GetOptionGroup("DenRange"));
            denCalAPIDenRef84.Activates(GetOptionGroup("Units"));
            Option denCalAPIDenRef04 = GetOptionGroup("DenCal").GetOption("APIDenRef04");
            denCalAPIDenRef04.Activates(GetOptionGroup("ComGroup"));
            denCalAPIDenRef04.Activates(GetOptionGroup("StdTemp2"));
            denCalAPIDenRef04.Activates(GetOptionGroup("StdTemp2"));
            Option denCalAPIGPA = GetOptionGroup("DenCal").GetOption("APIGPA");
            denCalAPIGPA.Activates(GetOptionGroup("VapPress2"));
            denCalAPIGPA.Activates(GetOptionGroup("Precision2"));
            denCalAPIGPA.Activates(GetOptionGroup("StdTemp2"));
            GetOptionGroup("DenCal").GetOption("UserRD").Activates(GetOptionGroup("StdTemp2"));
        }

        #endregion

        #region Special helper methods

        /// <summary>
        /// Returns the mass-in-air density derived from the standard density. Both this method
        /// and Qm_air use the StandardDen input when it is active, and otherwise the calculated
        /// intermediate.
        /// </summary>
        public double rhos_air()
        {
            // Mass-in-air density is a linear function of the standard density. For example,
            // 850 kg/m³ gives 850 × 1.000149926 − 1.199407795 ≈ 848.928 kg/m³.
            return StandardDensityValue() * 1.000149926 - 1.199407795;
        }

        /// <summary>
        /// Returns the standard density input when it is active, otherwise the calculated
        /// intermediate.
        /// </summary>
        private double StandardDensityValue()
        {
            // When the intermediate is used and StdDen is not Calculated,
            // StandardDensityIntermediate returns NaN, and that NaN carries through rhos_air and
            // Qm_air.
            return GetInput("StandardDen").IsActive ? GetInput("StandardDen").InputUnit : GetIntermediate("C262StdDensity").OutputUnit;
        }

        /// <summary>
        /// Scales the mass output by the ratio of the mass-in-air density to the standard density.
        /// For 10 kg/s at 850 kg/m³: 10 × 848.928 / 850 ≈ 9.987 kg/s. The result depends on the
        /// Mass output value, so it follows whichever CalculateMass branch applies.
        /// </summary>
        private double Qm_air()
        {
            return GetOutput("Mass").OutputUnit * rhos_air() / StandardDensityValue();
        }

        #endregion

        #region Intermediate and output methods

        /// <summary>
        /// Asks C252 for line density from standard density and returns its Density output. The
        /// standard density reaches C252 through the StdDen input set in ConfigureSubCalc.
        /// </summary>
        private double DensityIntermediate()
        {
            // Both Solve options are set on every call, because StandardDensityIntermediate
            // switches the same c252 instance to the opposite direction.
            c252.GetOptionGroup("Solve").GetOption("DenFromStdDen").Value = true;
            c252.GetOptionGroup("Solve2").GetOption("Den").Value = true;

            ConfigureSubCalc(c252);

            return c252.GetOutput("Density").OutputUnit;
        }

        /// <summary>
        /// Selects the reverse direction in C252 and feeds it a line density, then returns its
        /// StdDensity output. It returns NaN when StdDen is not set to Calculated, so a caller that
        /// falls back to this intermediate gets NaN instead of a C252 result.
        /// </summary>
        private double StandardDensityIntermediate()
        {
            c252.GetOptionGroup("Solve").GetOption("StdDenFromDen").Value = true;
            c252.GetOptionGroup("Solve2").GetOption("StdDen").Value = true;

            ConfigureSubCalc(c252);
            
            // The Den input is written after ConfigureSubCalc, which does not touch Den. The NaN
            // branch returns before any C252 output is read.
            if(GetOptionGroup("StdDen").GetOption("Calculated").BoolValue)
            {
                if (GetInput("LineDen").IsActive)
                {
                    c252.GetInput("Den").Value = GetInput("LineDen").InputUnit;
                }
                else
                {
                    // With no active LineDen input, the NormDen value is passed to C252 as the
                    // density to convert.
                    c252.GetInput("Den").Value = GetInput("NormDen").InputUnit;
                }
            }
            else
            {
                return double.NaN;
            }

            return c252.GetOutput("StdDensity").OutputUnit;
        }

        /// <summary>
        /// Copies the selected option of each group to the C252 group of the same name by id, then
        /// copies the inputs with the C262 prefix dropped. Each group must have a selected option,
        /// because FirstOrDefault returns null otherwise and reading temp.Id then throws
        /// NullReferenceException. C252 must define every group, option and input name used here.
        /// </summary>
        private void ConfigureSubCalc(C252 c252Calc)
        {
            // VapPress has one option, so its value is copied directly, and a false value is
            // carried across as well.
            c252Calc.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

            // Only the first selected option in each group is sent, and it is set to true in C252.
            var temp = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("DenCal").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("Precision").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("Precision2").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("VapPress2").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("ComGroup").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("ProdGroup").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("StdTemp").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("StdTemp2").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("DenRange").GetOption(temp.Id).Value = true;

            temp = GetOptionGroup("Units").Options.Where(x => x.BoolValue).FirstOrDefault();
            c252Calc.GetOptionGroup("Units").GetOption(temp.Id).Value = true;
            
            // Inputs are forwarded whether or not they are active here, so an inactive field still
            // passes its current stored value.
            c252Calc.GetInput("Temp").Value = GetInput("C262Temp").InputUnit;
            c252Calc.GetInput("Pressure").Value = GetInput("C262Pressure").InputUnit;
            c252Calc.GetInput("EqPress").Value = GetInput("C262EqPress").InputUnit;
            c252Calc.GetInput("Thermal").Value = GetInput("C262Thermal").InputUnit;
            c252Calc.GetInput("RelDen").Value = GetInput("C262RelDen").InputUnit;
            c252Calc.GetInput("K0").Value = GetInput("C262K0").InputUnit;
            c252Calc.GetInput("K1").Value = GetInput("C262K1").InputUnit;
            c252Calc.GetInput("K2").Value = GetInput("C262K2").InputUnit;
            c252Calc.GetInput("VCF").Value = GetInput("C262VCF").InputUnit;
            c252Calc.GetInput("CTL").Value = GetInput("C262CTL").InputUnit;
            c252Calc.GetInput("CPL").Value = GetInput("C262CPL").InputUnit;
            // StandardDen feeds C252's StdDen, which is the starting value when DenFromStdDen is
            // selected.
            c252Calc.GetInput("StdDen").Value = GetInput("StandardDen").InputUnit;
        }

        /// <summary>
        /// Multiplies the given volume flow by its matching density. For example, 2 m³/s observed
        /// at 850 kg/m³ line density gives 1700 kg/s. The first branch whose From option and
        /// Calculate Mass are both set is used. Otherwise the Mass input comes back unchanged,
        /// which covers From Mass as well as the case where Mass is not requested.
        /// </summary>
        private double CalculateMass()
        {
            double mass;
            if (GetOptionGroup("From").GetOption("Observed").BoolValue && GetOptionGroup("Calculate").GetOption("Mass").BoolValue)
            {
                double observedVolume = GetInput("Observed").InputUnit;
                double lineDensity;
                // IsActive follows the activation rules, so a user line density is used when shown
                // and the C252 intermediate is read only otherwise.
                if (GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }

                mass = observedVolume * lineDensity;
            }
            else if (GetOptionGroup("From").GetOption("Standard").BoolValue && GetOptionGroup("Calculate").GetOption("Mass").BoolValue)
            {
                double standardVolume = GetInput("Standard").InputUnit;
                double standardDensity;
                if(GetInput("StandardDen").IsActive)
                {
                    standardDensity = GetInput("StandardDen").InputUnit;
                }
                else
                {
                    standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                }
                
                mass = standardVolume * standardDensity;
            }
            else if (GetOptionGroup("From").GetOption("Normal").BoolValue && GetOptionGroup("Calculate").GetOption("Mass").BoolValue)
            {
                double normalVolume = GetInput("Normal").InputUnit;
                double normalDensity;
                if(GetInput("NormDen").IsActive)
                {
                    normalDensity = GetInput("NormDen").InputUnit;
                }
                else
                {
                    // With NormDen inactive, the line density intermediate is used in place of a
                    // normal density.
                    normalDensity = GetIntermediate("C262Density").OutputUnit;
                }
                
                mass = normalVolume * normalDensity;
            }
            else
            {
                mass = GetInput("Mass").InputUnit;
            }

            return mass;
        }

        /// <summary>
        /// Divides mass by line density, or carries a standard or normal volume through a ratio of
        /// densities. For example, 1 m³/s standard at 850 kg/m³ standard density and 840 kg/m³ line
        /// density gives 1 × 850 / 840 ≈ 1.0119 m³/s. A zero density makes these double divisions
        /// give infinity or NaN instead of throwing.
        /// </summary>
        private double CalculateObservedVolume()
        {
            double observedVol;
            if (GetOptionGroup("From").GetOption("Mass").BoolValue && GetOptionGroup("Calculate").GetOption("Observed").BoolValue)
            {
                // mass / Density = vol
                double mass = GetInput("Mass").InputUnit;
                double lineDensity;
                if(GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }

                observedVol = mass / lineDensity;
            }
            else if (GetOptionGroup("From").GetOption("Standard").BoolValue && GetOptionGroup("Calculate").GetOption("Observed").BoolValue)
            {
                // standard vol * (Standard density / density) = observed vol
                double standard = GetInput("Standard").InputUnit;
                double lineDensity;
                if (GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }
                double standardDensity;
                if(GetInput("StandardDen").IsActive)
                {
                    standardDensity = GetInput("StandardDen").InputUnit;
                }
                else
                {
                    standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                }

                // Mass is conserved: standard volume × standard density equals observed volume ×
                // line density.
                observedVol = standard * standardDensity / lineDensity;
            }
            else if (GetOptionGroup("From").GetOption("Normal").BoolValue && GetOptionGroup("Calculate").GetOption("Observed").BoolValue)
            {
                // normal vol * (normal density / density) = observed vol
                double normal = GetInput("Normal").InputUnit;
                double normalDensity;
                if(GetInput("NormDen").IsActive)
                {
                    normalDensity = GetInput("NormDen").InputUnit;
                }
                else
                {
                    normalDensity = GetIntermediate("C262Density").OutputUnit;
                }
                double lineDensity;
                if (GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }

                // When neither NormDen nor LineDen is active, both densities come from the same
                // intermediate and cancel, so the result equals the normal volume.
                observedVol = normal * normalDensity / lineDensity;
            }
            else
            {
                observedVol = GetInput("Observed").InputUnit;
            }

            return observedVol;
        }

        /// <summary>
        /// Divides mass by standard density, or converts an observed or normal volume to mass first
        /// and then divides by standard density. For example, 1 m³/s observed at 840 kg/m³ line
        /// density and 850 kg/m³ standard density gives 1 × 840 / 850 ≈ 0.9882 m³/s.
        /// </summary>
        private double CalculateStandardVolume()
        {
            double standardVol;
            if (GetOptionGroup("From").GetOption("Mass").BoolValue && GetOptionGroup("Calculate").GetOption("Standard").BoolValue)
            {
                // mass / standardDensity = standardVolume
                double mass = GetInput("Mass").InputUnit;
                double standardDensity;
                if(GetInput("StandardDen").IsActive)
                {
                    standardDensity = GetInput("StandardDen").InputUnit;
                }
                else
                {
                    standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                }
                
                standardVol = mass / standardDensity;
            }
            else if (GetOptionGroup("From").GetOption("Observed").BoolValue && GetOptionGroup("Calculate").GetOption("Standard").BoolValue)
            {
                // observed volume / standardDensity * density = standardVolume
                double observed = GetInput("Observed").InputUnit;
                double lineDensity;
                if (GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }
                double standardDensity;
                if(GetInput("StandardDen").IsActive)
                {
                    standardDensity = GetInput("StandardDen").InputUnit;
                }
                else
                {
                    standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                }
                

                // Observed volume × line density is the mass flow, and dividing it by the standard
                // density gives standard volume.
                standardVol = observed * lineDensity / standardDensity;
            }
            else if (GetOptionGroup("From").GetOption("Normal").BoolValue && GetOptionGroup("Calculate").GetOption("Standard").BoolValue)
            {
                double normal = GetInput("Normal").InputUnit;
                double normalDensity;
                if(GetInput("NormDen").IsActive)
                {
                    normalDensity = GetInput("NormDen").InputUnit;
                }
                else
                {
                    normalDensity = GetIntermediate("C262Density").OutputUnit;
                }
                
                double standardDensity;
                if(GetInput("StandardDen").IsActive)
                {
                    standardDensity = GetInput("StandardDen").InputUnit;
                }
                else
                {
                    standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                }

                // Normal volume × normal density gives mass, which the standard density turns into
                // standard volume.
                standardVol = normal * normalDensity / standardDensity;
            }
            else
            {
                standardVol = GetInput("Standard").InputUnit;
            }

            return standardVol;
        }

        /// <summary>
        /// Follows the pattern of CalculateStandardVolume with the normal density as the target.
        /// When NormDen is inactive, the line density intermediate is used in its place, for the
        /// target and for a normal source alike.
        /// </summary>
        private double CalculateNormalVolume()
        {
            double normalVol;
            if (GetOptionGroup("From").GetOption("Mass").BoolValue && GetOptionGroup("Calculate").GetOption("Normal").BoolValue)
            {
                double mass = GetInput("Mass").InputUnit;
                double normalDensity;
                if(GetInput("NormDen").IsActive)
                {
                    normalDensity = GetInput("NormDen").InputUnit;
                }
                else
                {
                    normalDensity = GetIntermediate("C262Density").OutputUnit;
                }

                normalVol = mass / normalDensity;
            }
            else if (GetOptionGroup("From").GetOption("Observed").BoolValue && GetOptionGroup("Calculate").GetOption("Normal").BoolValue)
            {
                double observed = GetInput("Observed").InputUnit;
                double lineDensity;
                if (GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }
                double normalDensity;
                if(GetInput("NormDen").IsActive)
                {
                    normalDensity = GetInput("NormDen").InputUnit;
                }
                else
                {
                    normalDensity = GetIntermediate("C262Density").OutputUnit;
                }

                // With both LineDen and NormDen inactive, both densities come from the same
                // intermediate and the result equals the observed volume.
                normalVol = observed * lineDensity / normalDensity;
            }
            else if (GetOptionGroup("From").GetOption("Standard").BoolValue && GetOptionGroup("Calculate").GetOption("Normal").BoolValue)
            {
                double standard = GetInput("Standard").InputUnit;
                double standardDensity;
                if(GetInput("StandardDen").IsActive)
                {
                    standardDensity = GetInput("StandardDen").InputUnit;
                }
                else
                {
                    standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                }
                double normalDensity;
                if(GetInput("NormDen").IsActive)
                {
                    normalDensity = GetInput("NormDen").InputUnit;
                }
                else
                {
                    normalDensity = GetIntermediate("C262Density").OutputUnit;
                }

                normalVol = standard * standardDensity / normalDensity;
            }
            else
            {
                normalVol = GetInput("Normal").InputUnit;
            }

            return normalVol;
        }

        /// <summary>
        /// Turns the source flow into mass and multiplies by a mass-based calorific value, or turns
        /// it into standard volume and multiplies by a volume-based one. For example, 10 kg/s ×
        /// 46000 kJ/kg = 460000 kJ/s. Volume based, 10 kg/s / 850 kg/m³ × 39000 kJ/m³ ≈ 458.8 kJ/s.
        /// </summary>
        private double CalculateEnergy()
        {
            double energy;
            if (GetOptionGroup("From").GetOption("Mass").BoolValue && GetOptionGroup("Calculate").GetOption("Energy").BoolValue)
            {
                double mass = GetInput("Mass").InputUnit;
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    double cvVol = GetInput("CVvolInput").InputUnit;
                    double standardDensity;
                    if(GetInput("StandardDen").IsActive)
                    {
                        standardDensity = GetInput("StandardDen").InputUnit;
                    }
                    else
                    {
                        standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                    }

                    energy = mass / standardDensity * cvVol;
                }
                else
                {
                    double cvMass = GetInput("CVmassInput").InputUnit;
                    energy = mass * cvMass;
                }
            }
            else if (GetOptionGroup("From").GetOption("Observed").BoolValue && GetOptionGroup("Calculate").GetOption("Energy").BoolValue)
            {
                double observed = GetInput("Observed").InputUnit;
                double lineDensity;
                if (GetInput("LineDen").IsActive)
                {
                    lineDensity = GetInput("LineDen").InputUnit;
                }
                else
                {
                    lineDensity = GetIntermediate("C262Density").OutputUnit;
                }
                
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    double cvVol = GetInput("CVvolInput").InputUnit;
                    double standardDensity;
                    if(GetInput("StandardDen").IsActive)
                    {
                        standardDensity = GetInput("StandardDen").InputUnit;
                    }
                    else
                    {
                        standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                    }
                    // Observed volume × line density gives mass, and dividing by standard density
                    // gives the standard volume that the volume calorific value is based on.
                    energy = observed * lineDensity / standardDensity * cvVol;
                }
                else
                {
                    double cvMass = GetInput("CVmassInput").InputUnit;
                    energy = observed * lineDensity * cvMass;
                }
            }
            else if (GetOptionGroup("From").GetOption("Standard").BoolValue && GetOptionGroup("Calculate").GetOption("Energy").BoolValue)
            {
                double standard = GetInput("Standard").InputUnit;
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    double cvVol = GetInput("CVvolInput").InputUnit;
                    // Standard volume is already on the basis of the volume calorific value, so no
                    // density is needed.
                    energy = standard * cvVol;
                }
                else
                {
                    double cvMass = GetInput("CVmassInput").InputUnit;
                    double standardDensity;
                    if(GetInput("StandardDen").IsActive)
                    {
                        standardDensity = GetInput("StandardDen").InputUnit;
                    }
                    else
                    {
                        standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                    }
                    energy = standard * standardDensity * cvMass;
                }
            }
            else
            {
                // This last branch runs for From Normal and also whenever Calculate Energy is not
                // set. It reads the NormDen input directly, with no fallback to the intermediate.
                double normal = GetInput("Normal").InputUnit;
                double normalDensity = GetInput("NormDen").InputUnit;
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    double cvVol = GetInput("CVvolInput").InputUnit;
                    double standardDensity;
                    if(GetInput("StandardDen").IsActive)
                    {
                        standardDensity = GetInput("StandardDen").InputUnit;
                    }
                    else
                    {
                        standardDensity = GetIntermediate("C262StdDensity").OutputUnit;
                    }
                    // Normal volume × normal density gives mass, and dividing by standard density
                    // turns it into standard volume for the volume calorific value.
                    energy = normal * normalDensity / standardDensity * cvVol;
                }
                else
                {
                    double cvMass = GetInput("CVmassInput").InputUnit;
                    energy = normal * normalDensity * cvMass;
                }
            }

            return energy;
        }

        #endregion
    }
}
