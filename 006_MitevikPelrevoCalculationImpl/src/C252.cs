/*
 * Converts a liquid density between measured and standard conditions, either by delegating to one
 * of six held sub-calculations or, for three user-entered methods, by computing it directly.
 * GetSelectedStandard maps the DenCal choice to a SelectedStandard value. ConfigureSubCalculation
 * copies this calculation's options and input values into the matching sub-calculation, and
 * CalculationResults reads that sub-calculation's intermediates and outputs back into an
 * eight-element array. Every intermediate and output registered here is a lambda that calls
 * CalculationResults and picks one index, so each read re-runs the whole configure-and-read chain.
 * In the alternative-density solve, two passes run on the same sub-calculation: first standard
 * density at the alternative conditions, then density at the main conditions.
 */
using System;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Derives from Calculation and fills in its InitOptionGroups, InitInputs, InitConstants,
    /// InitIntermediates, InitOutputs and InitActivations overrides. InitActivations looks up
    /// groups, inputs, constants, intermediates and outputs by the names the other overrides
    /// register, so those names must stay in step.
    /// </summary>
    public class C252 : Calculation
    {
        /// <summary>
        /// Identity values for this calculation. The constructor copies all six into the base
        /// properties, and CalcLastModified is parsed there as a day-first date string.
        /// </summary>
        public const string CalcTitle      = "Liquid Density Referral";
        public const string CalcCRef       = "C252";
        public const string CalcFRef       = null;
        public const string CalcKRef       = "K208";
        public const int CalcRevision      = 1;
        public const string CalcLastModified = "29/10/2013";

        /// <summary>
        /// One instance of each sub-calculation lives as long as this object and is reused on every
        /// run. ConfigureSubCalculation rewrites its options and inputs before results are read.
        /// Anything this class does not write on a given run, such as the equilibrium pressure
        /// input when vapour pressure is excluded, is not touched.
        /// </summary>
        private C012 c012 = new C012();
        private C019 c019 = new C019();
        private C022 c022 = new C022();
        private C023 c023 = new C023();
        private C251 c251 = new C251();
        private C296 c296 = new C296();

        public C252()
        {
            Title        = CalcTitle;
            CRef         = CalcCRef;
            FRef         = CalcFRef;
            KRef         = CalcKRef;
            Revision     = CalcRevision;
            // The en-GB culture makes the CalcLastModified string parse with the day before the
            // month, and passing false keeps user overrides of that culture's settings out of the
            // result. A string that does not parse makes DateTime.Parse throw FormatException
            // during construction.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Registers every option group the nine density methods may need; InitActivations later
        /// decides which ones apply to each method. Most groups come in two variants with different
        /// option sets. Solve has three modes and serves the six sub-calculation methods, while
        /// Solve2 has two modes and serves the user-entered ones. VapPress and Precision serve the
        /// older methods, while VapPress2 and Precision2 serve only APIGPA. StdTemp offers 15°C or
        /// 60°F for IP and APIDenRef84, and StdTemp2 adds 20°C for APIDenRef04, APIGPA and UserRD.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // GetSelectedStandard tests these option keys in this order and maps them as follows:
            // IP to C022, IPTab54 to C019, APITab54 to C012, APIDenRef84 to C023, APIDenRef04 to
            // C251, APIGPA to C296, and the last three to arithmetic inside CalculationResults. A
            // key renamed here must also be renamed there and in InitActivations.
            var densityCalculationGroup = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density Calculation", true);
            densityCalculationGroup.AddOption("IP", true, true, "IP Paper II");
            densityCalculationGroup.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
            densityCalculationGroup.AddOption("APITab54", false, true, "API 1984-86/Table 54");
            densityCalculationGroup.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
            densityCalculationGroup.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
            densityCalculationGroup.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
            densityCalculationGroup.AddOption("UserVCF", false, true, "User entered VCF");
            densityCalculationGroup.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
            densityCalculationGroup.AddOption("UserRD", false, true, "User entered specific gravity");

            // DenFromAltDen is the two-stage mode. The sub-calculation first derives a standard
            // density from ADen at ATemp and APressure, then a density at Temp and Pressure from
            // that standard density (see GetCommonCalculationOutputs and the C296 branch of
            // CalculationResults). C251 is instead handed all five values together with its own
            // DenFromAltDen option.
            var solve1 = AddOptionGroup(OptionGroupType.Radio, "Solve", "Solve For", false);
            solve1.AddOption("StdDenFromDen", true, true, "Standard density from density");
            solve1.AddOption("DenFromStdDen", false, true, "Density from standard density");
            solve1.AddOption("DenFromAltDen", false, true, "Density from alternative density");

            // Used only by the three user-entered methods, which have no alternative-conditions
            // path. StdDen puts the result in the standard-density slot and Den puts it in the
            // density slot. For the VCF and Ctl/Cpl methods, this choice also decides between
            // dividing Den and multiplying StdDen.
            var solve2 = AddOptionGroup(OptionGroupType.Radio, "Solve2", "Solve For", false);
            solve2.AddOption("StdDen", true, true, "Standard density");
            solve2.AddOption("Den", false, true, "Density");

            // Read only for APIGPA. Include selects C296's Include option and copies EqPress into
            // its VapPress input. Calculated selects C296's Calculated option and passes no
            // pressure.
            var vapourGroup2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure", false);
            vapourGroup2.AddOption("Include", true, true, "User entered");
            vapourGroup2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Read only for APIGPA; each option is mapped one-to-one onto the same-named option of
            // C296's Precision group.
            var precisionGroup2 = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision", false);
            precisionGroup2.AddOption("FullPrec", true, true, "Full precision");
            precisionGroup2.AddOption("FullRound", false, true, "Full rounding");
            precisionGroup2.AddOption("InputsOnly", false, true, "Rounding of inputs");

            // A MultipleOption group with a single option, used by IP, IPTab54, APITab54 and
            // APIDenRef84. When ticked, EqPress is shown and copied into the sub-calculation's
            // Equilibrium Pressure input. When clear, only the sub-calculation's Include option is
            // set false and no pressure is copied.
            var vapourGroup = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour Pressure", false);
            vapourGroup.AddOption("VapPress", false, true, "Include");

            // Unlabelled two-way switch for C012, C019, C022 and C023. ConfigureSubCalculation
            // tests only Full, so any state in which Full is not true sends Rounding.
            var precisionGroup = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            precisionGroup.AddOption("Rounding", true, true);
            precisionGroup.AddOption("Full", false, true);

            // Used only by APIDenRef04 and passed to C251 by ConfigureProductGroup under the same
            // option keys. User is the fallback when no earlier option is true, and it is the only
            // choice that also sends the Thermal input.
            var commonGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            commonGroup.AddOption("Crude", true, true, "Crude Oil");
            commonGroup.AddOption("Fuel", false, true, "Fuel Oils");
            commonGroup.AddOption("Jet", false, true, "Jet Fuels");
            commonGroup.AddOption("Trans", false, true, "Transition Zone");
            commonGroup.AddOption("Gas", false, true, "Gasolines");
            commonGroup.AddOption("Lube", false, true, "Lubricating Oil");
            commonGroup.AddOption("User", false, true, "User entered");

            // Used by IP and APIDenRef84, which means C022 and C023. ConfigureProductGroup maps
            // these keys to differently named options on the sub-calculation, for example Gas to
            // GasolinesAndNapthenes. Other is the fallback and passes the user's K0, K1 and K2
            // inputs; every other choice shows the K intermediates read back from the
            // sub-calculation instead.
            var productGroup = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product Group", false);
            productGroup.AddOption("Crude", true, true, "Crude Oil");
            productGroup.AddOption("Gas", false, true, "Gasoline Napthenes");
            productGroup.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
            productGroup.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
            productGroup.AddOption("Diesel", false, true, "Diesel and heating oil");
            productGroup.AddOption("Lube", false, true, "Lubricating oil");
            productGroup.AddOption("Other", false, true);

            // For C022 and C023: 15C maps to their StdTemp option 15, and anything else maps to
            // 60.
            var stdTempGroup = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            stdTempGroup.AddOption("15C", true, true, "15°C");
            stdTempGroup.AddOption("60F", false, true, "60°F");

            // For C251, C296 and the UserRD method. It is tested as 15C, then 20C, with 60F as the
            // fallback, both when configuring sub-calculations and when choosing a water density
            // constant.
            var stdTempGroup2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            stdTempGroup2.AddOption("15C", true, true, "15°C");
            stdTempGroup2.AddOption("20C", false, true, "20°C");
            stdTempGroup2.AddOption("60F", false, true, "60°F");

            var densityRangeGroup = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density Range", false);
            densityRangeGroup.AddOption("Auto", true, true);
            densityRangeGroup.AddOption("350", false, true, "350 to 637 kg/m³");
            densityRangeGroup.AddOption("637", false, true, "637 to 1074 kg/m³");

            // Read only for C012 (APITab54) and C023 (APIDenRef84). Metric and US Customary are
            // passed by key to the sub-calculation's Units group, and these two options carry no
            // display text.
            var unitsGroup = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
            unitsGroup.AddOption("Metric", true);
            unitsGroup.AddOption("US Customary", false);
        }

        /// <summary>
        /// Inputs fall into three blocks: the main conditions and densities, the user-entered
        /// correction factors, and the alternative conditions used only by DenFromAltDen. All
        /// default to 0 and start in the listed unit; InitActivations decides which ones are shown.
        /// </summary>
        protected override void InitInputs()
        {
            // Temp and Pressure are the main conditions. In the alternative mode they are the
            // conditions of the second pass, the one that produces the reported density.
            AddInput("Inputs", "Temp", "Temperature", 0d, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "Pressure", 0d, false, new UTPressure(), PressureUnits.kPa);
            // Feeds the sub-calculations' vapour-pressure inputs. For APIDenRef04 it is copied
            // into C251's Vapour input on every run; for the other methods it is copied only when
            // their vapour-pressure option asks for it.
            AddInput("Inputs", "EqPress", "Equilibrium pressure", 0d, false, new UTPressure(), PressureUnits.kPa);
            AddInput("Inputs", "Den", "Density", 0d, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "StdDen", "Standard density", 0d, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Sent only when APIDenRef04 uses the User commodity group; ConfigureProductGroup
            // handles its unit when passing it to C251.
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0d, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            // Specific gravity for UserRD, multiplied by the water density that StdTemp2 selects.
            AddInput("Inputs", "RelDen", "Specific gravity", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            // User coefficients for the Other product group. These share the names K0, K1 and K2
            // with intermediates registered later; the two sets are reached through GetInput and
            // GetIntermediate respectively. InitActivations shows the inputs for Other and the
            // intermediates for every other product group.
            AddInput("Inputs", "K0", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            // Correction factors for the user-entered methods. UserVCF uses VCF alone, while
            // UserCtlCpl uses CTL and CPL, whose product becomes the VCF intermediate.
            AddInput("Corrections", "VCF", "Volume correction factor", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "CTL", "Temperature correction factor", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "CPL", "Pressure correction factor", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            // Alternative conditions for the DenFromAltDen solve. The sub-calculation's first pass
            // runs on these before a second pass uses Temp and Pressure; C251 is the exception and
            // receives them as its own Alt inputs.
            AddInput("Alternative", "ATemp", "Temperature", 0d, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Alternative", "APressure", "Pressure", 0d, false, new UTPressure(), PressureUnits.kPa);
            AddInput("Alternative", "ADen", "Density", 0d, false, new UTDensity(), DensityUnits.Kgperm3);

            // Each held sub-calculation is put into SI input units here, once, during setup and
            // before any value is copied across. The values copied into them later are all read
            // from this calculation's InputUnit.
            c012.AllInputsToSiUnit();
            c019.AllInputsToSiUnit();
            c022.AllInputsToSiUnit();
            c023.AllInputsToSiUnit();
            c251.AllInputsToSiUnit();
            c296.AllInputsToSiUnit();
        }

        /// <summary>
        /// Water densities in kg/m³, used only by UserRD: the constant matching the StdTemp2 choice
        /// multiplies the specific gravity.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("Constants", "Constants", "DenWater60F", "Density of water at 60°F", () => 999.016, false, new UTDensity(), DensityUnits.Kgperm3);
            AddConstant("Constants", "Constants", "DenWater15C", "Density of water at 15°C", () => 999.102, false, new UTDensity(), DensityUnits.Kgperm3);
            AddConstant("Constants", "Constants", "DenWater20C", "Density of water at 20°C", () => 998.206, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Each intermediate is a lambda that runs CalculationResults in full and returns one
        /// element, so displaying several values re-runs the configure-and-read chain once per
        /// value. Index 5 (density) is not used here. StdDensity appears both here and as an output
        /// at index 6: the intermediate is shown in DenFromAltDen mode, and the output is shown
        /// when solving for standard density.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "K0", () => CalculationResults()[0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "K1", () => CalculationResults()[1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "K2", () => CalculationResults()[2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cpl", () => CalculationResults()[3], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Ctl", () => CalculationResults()[4], false, new UTScalar(), ScalarUnits.Scalar);  
            AddIntermediate("Intermediates", "StdDensity", "Standard density", () => CalculationResults()[6], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Index 7 is set only by the UserCtlCpl method, as CPL × CTL, and this intermediate is
            // shown only for that method; elsewhere the slot stays 0.
            AddIntermediate("Intermediates", "VCF", () => CalculationResults()[7], false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Density (index 5) and standard density (index 6) are the results. InitActivations shows
        /// StdDensity when solving for standard density and Density in the other modes.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Outputs", "Density", () => CalculationResults()[5], false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "StdDensity", "Standard density", () => CalculationResults()[6], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        /// <summary>
        /// Ties each element to the DenCal option that uses it. The single-argument Activates form
        /// attaches an element to a method outright. The two-argument form pairs it with a further
        /// option, usually a Solve or Solve2 mode, so inputs, intermediates and outputs follow both
        /// the method and the solve direction. There is one block per method, followed by one block
        /// per product-group option.
        /// </summary>
        protected override void InitActivations()
        {
            // IP (C022) and APIDenRef84 are the only blocks that show ProdGroup and StdTemp,
            // because only C022 and C023 receive a product group and a two-way standard
            // temperature. The remaining pattern repeats for every sub-calculation method: Den,
            // StdDen or the three alternative inputs depending on the solve mode; Ctl and Cpl
            // intermediates for the two direct solves; and StdDensity as an intermediate for the
            // alternative solve, where it is the first-pass result.
            var ipDensityCalculation = this.GetOptionGroup("DenCal").GetOption("IP");
            ipDensityCalculation.Activates(this.GetOptionGroup("Solve"));
            ipDensityCalculation.Activates(this.GetOptionGroup("VapPress"));
            ipDensityCalculation.Activates(this.GetOptionGroup("Precision"));
            ipDensityCalculation.Activates(this.GetOptionGroup("ProdGroup"));
            ipDensityCalculation.Activates(this.GetOptionGroup("StdTemp"));
            ipDensityCalculation.Activates(this.GetInput("Temp"));
            ipDensityCalculation.Activates(this.GetInput("Pressure"));
            // EqPress appears only when the VapPress checkbox is ticked, which matches
            // ConfigureSubCalculation copying it only then.
            ipDensityCalculation.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress").GetOption("VapPress"));
            ipDensityCalculation.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipDensityCalculation.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipDensityCalculation.Activates(this.GetInput("ADen"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipDensityCalculation.Activates(this.GetInput("ATemp"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipDensityCalculation.Activates(this.GetInput("APressure"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipDensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipDensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipDensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipDensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipDensityCalculation.Activates(this.GetIntermediate("StdDensity"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipDensityCalculation.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipDensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipDensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));

            // IPTab54 (C019) differs from IP by omitting ProdGroup and StdTemp, neither of which
            // ConfigureSubCalculation sends to C019.
            var ipTab54DensityCalculation = this.GetOptionGroup("DenCal").GetOption("IPTab54");
            ipTab54DensityCalculation.Activates(this.GetOptionGroup("Solve"));
            ipTab54DensityCalculation.Activates(this.GetOptionGroup("VapPress"));
            ipTab54DensityCalculation.Activates(this.GetOptionGroup("Precision"));
            ipTab54DensityCalculation.Activates(this.GetInput("Pressure"));
            ipTab54DensityCalculation.Activates(this.GetInput("Temp"));
            ipTab54DensityCalculation.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress").GetOption("VapPress"));
            ipTab54DensityCalculation.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipTab54DensityCalculation.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipTab54DensityCalculation.Activates(this.GetInput("ADen"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipTab54DensityCalculation.Activates(this.GetInput("ATemp"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipTab54DensityCalculation.Activates(this.GetInput("APressure"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipTab54DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipTab54DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipTab54DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipTab54DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipTab54DensityCalculation.Activates(this.GetIntermediate("StdDensity"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            ipTab54DensityCalculation.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            ipTab54DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            ipTab54DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));

            // APITab54 (C012) adds the Units group, which is passed to C012, but has no product
            // group or standard temperature.
            var apiTab54DensityCalculation = this.GetOptionGroup("DenCal").GetOption("APITab54");
            apiTab54DensityCalculation.Activates(this.GetOptionGroup("Solve"));
            apiTab54DensityCalculation.Activates(this.GetOptionGroup("VapPress"));
            apiTab54DensityCalculation.Activates(this.GetOptionGroup("Precision"));
            apiTab54DensityCalculation.Activates(this.GetOptionGroup("DenRange"));
            apiTab54DensityCalculation.Activates(this.GetOptionGroup("Units"));
            apiTab54DensityCalculation.Activates(this.GetInput("Pressure"));
            apiTab54DensityCalculation.Activates(this.GetInput("Temp"));
            apiTab54DensityCalculation.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress").GetOption("VapPress"));
            apiTab54DensityCalculation.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiTab54DensityCalculation.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiTab54DensityCalculation.Activates(this.GetInput("ADen"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiTab54DensityCalculation.Activates(this.GetInput("ATemp"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiTab54DensityCalculation.Activates(this.GetInput("APressure"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiTab54DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiTab54DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiTab54DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiTab54DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiTab54DensityCalculation.Activates(this.GetIntermediate("StdDensity"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiTab54DensityCalculation.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiTab54DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiTab54DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));

            // APIDenRef84 (C023) shows the union of the IP and APITab54 groups, since C023
            // receives product group, standard temperature and units.
            var apiDenRef84DensityCalculation = this.GetOptionGroup("DenCal").GetOption("APIDenRef84");
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("Solve"));
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("VapPress"));
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("Precision"));
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("ProdGroup"));
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("StdTemp"));
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("DenRange"));
            apiDenRef84DensityCalculation.Activates(this.GetOptionGroup("Units"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("Pressure"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("Temp"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress").GetOption("VapPress"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("ADen"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("ATemp"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiDenRef84DensityCalculation.Activates(this.GetInput("APressure"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiDenRef84DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef84DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef84DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef84DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef84DensityCalculation.Activates(this.GetIntermediate("StdDensity"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiDenRef84DensityCalculation.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef84DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef84DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));

            // APIDenRef04 (C251) uses ComGroup instead of ProdGroup and has no vapour-pressure or
            // precision groups. StdTemp2 is paired only with the two direct solves. No StdDensity
            // intermediate is attached for the alternative solve, because C251 is given that whole
            // solve through its own options.
            var apiDenRef04DensityCalculation = this.GetOptionGroup("DenCal").GetOption("APIDenRef04");
            apiDenRef04DensityCalculation.Activates(this.GetOptionGroup("Solve"));
            apiDenRef04DensityCalculation.Activates(this.GetOptionGroup("ComGroup"));
            apiDenRef04DensityCalculation.Activates(this.GetOptionGroup("StdTemp2"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef04DensityCalculation.Activates(this.GetOptionGroup("StdTemp2"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("Pressure"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("Temp"));
            // EqPress has no condition here because ConfigureSubCalculation copies it into C251's
            // Vapour input on every run.
            apiDenRef04DensityCalculation.Activates(this.GetInput("EqPress"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("ADen"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("ATemp"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiDenRef04DensityCalculation.Activates(this.GetInput("APressure"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            // Thermal is shown only for the User commodity group, the one case in which
            // ConfigureProductGroup sends it.
            apiDenRef04DensityCalculation.Activates(this.GetInput("Thermal"), this.GetOptionGroup("ComGroup").GetOption("User"));
            apiDenRef04DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef04DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef04DensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef04DensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef04DensityCalculation.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiDenRef04DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiDenRef04DensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));

            // APIGPA (C296) uses the second family of vapour-pressure, precision and
            // standard-temperature groups, which map onto C296's three-way options. Here EqPress
            // depends on the VapPress2 Include choice rather than on the VapPress checkbox.
            var apiGPADensityCalculation = this.GetOptionGroup("DenCal").GetOption("APIGPA");
            apiGPADensityCalculation.Activates(this.GetOptionGroup("Solve"));
            apiGPADensityCalculation.Activates(this.GetOptionGroup("VapPress2"));
            apiGPADensityCalculation.Activates(this.GetOptionGroup("Precision2"));
            apiGPADensityCalculation.Activates(this.GetOptionGroup("StdTemp2"));
            apiGPADensityCalculation.Activates(this.GetInput("Pressure"));
            apiGPADensityCalculation.Activates(this.GetInput("Temp"));
            apiGPADensityCalculation.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress2").GetOption("Include"));
            apiGPADensityCalculation.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiGPADensityCalculation.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiGPADensityCalculation.Activates(this.GetInput("ADen"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiGPADensityCalculation.Activates(this.GetInput("ATemp"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiGPADensityCalculation.Activates(this.GetInput("APressure"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiGPADensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiGPADensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiGPADensityCalculation.Activates(this.GetIntermediate("Cpl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiGPADensityCalculation.Activates(this.GetIntermediate("Ctl"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiGPADensityCalculation.Activates(this.GetIntermediate("StdDensity"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));
            apiGPADensityCalculation.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve").GetOption("StdDenFromDen"));
            apiGPADensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromStdDen"));
            apiGPADensityCalculation.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve").GetOption("DenFromAltDen"));

            // The three user-entered methods use Solve2 and are computed in CalculationResults
            // without any sub-calculation. For UserVCF, Den is the input when solving for standard
            // density and StdDen is the input when solving for density; the result output is
            // chosen the same way.
            var userVcf = this.GetOptionGroup("DenCal").GetOption("UserVCF");
            userVcf.Activates(this.GetOptionGroup("Solve2"));
            userVcf.Activates(this.GetInput("VCF"));
            userVcf.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve2").GetOption("StdDen"));
            userVcf.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve2").GetOption("Den"));
            userVcf.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve2").GetOption("StdDen"));
            userVcf.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve2").GetOption("Den"));

            // UserCtlCpl shows the VCF intermediate unconditionally, because CalculationResults
            // forms cpl × ctl in both solve directions.
            var userCtlCpl = this.GetOptionGroup("DenCal").GetOption("UserCtlCpl");
            userCtlCpl.Activates(this.GetOptionGroup("Solve2"));
            userCtlCpl.Activates(this.GetInput("CPL"));
            userCtlCpl.Activates(this.GetInput("CTL"));
            userCtlCpl.Activates(this.GetInput("Den"), this.GetOptionGroup("Solve2").GetOption("StdDen"));
            userCtlCpl.Activates(this.GetInput("StdDen"), this.GetOptionGroup("Solve2").GetOption("Den"));
            userCtlCpl.Activates(this.GetIntermediate("VCF"));
            userCtlCpl.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve2").GetOption("StdDen"));
            userCtlCpl.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve2").GetOption("Den"));

            // UserRD takes no density input, because both results come from specific gravity times
            // one water density. Each water constant is shown only under the StdTemp2 option that
            // selects it.
            var userRelativeDensity = this.GetOptionGroup("DenCal").GetOption("UserRD");
            userRelativeDensity.Activates(this.GetOptionGroup("Solve2"));
            userRelativeDensity.Activates(this.GetOptionGroup("StdTemp2"));
            userRelativeDensity.Activates(this.GetInput("RelDen"));      
            userRelativeDensity.Activates(this.GetConstant("DenWater60F"), this.GetOptionGroup("StdTemp2").GetOption("60F"));
            userRelativeDensity.Activates(this.GetConstant("DenWater15C"), this.GetOptionGroup("StdTemp2").GetOption("15C"));
            userRelativeDensity.Activates(this.GetConstant("DenWater20C"), this.GetOptionGroup("StdTemp2").GetOption("20C"));
            userRelativeDensity.Activates(this.GetOutput("StdDensity"), this.GetOptionGroup("Solve2").GetOption("StdDen"));
            userRelativeDensity.Activates(this.GetOutput("Density"), this.GetOptionGroup("Solve2").GetOption("Den"));

            // Product-group blocks. Every named group shows K0, K1 and K2 as intermediates, which
            // CalculationResults reads back from C022 or C023. Only Other shows them as inputs
            // instead, matching ConfigureProductGroup, which sends user coefficients only for
            // Other.
            var modelCrude = this.GetOptionGroup("ProdGroup").GetOption("Crude");
            modelCrude.Activates(this.GetIntermediate("K0"));
            modelCrude.Activates(this.GetIntermediate("K1"));
            modelCrude.Activates(this.GetIntermediate("K2"));

            var modelGas = this.GetOptionGroup("ProdGroup").GetOption("Gas");
            modelGas.Activates(this.GetIntermediate("K0"));
            modelGas.Activates(this.GetIntermediate("K1"));
            modelGas.Activates(this.GetIntermediate("K2"));

            var modelJetNap = this.GetOptionGroup("ProdGroup").GetOption("JetNap");
            modelJetNap.Activates(this.GetIntermediate("K0"));
            modelJetNap.Activates(this.GetIntermediate("K1"));
            modelJetNap.Activates(this.GetIntermediate("K2"));

            var modelJetKer = this.GetOptionGroup("ProdGroup").GetOption("JetKer");
            modelJetKer.Activates(this.GetIntermediate("K0"));
            modelJetKer.Activates(this.GetIntermediate("K1"));
            modelJetKer.Activates(this.GetIntermediate("K2"));

            var modelDiesel = this.GetOptionGroup("ProdGroup").GetOption("Diesel");
            modelDiesel.Activates(this.GetIntermediate("K0"));
            modelDiesel.Activates(this.GetIntermediate("K1"));
            modelDiesel.Activates(this.GetIntermediate("K2"));

            var modelLube = this.GetOptionGroup("ProdGroup").GetOption("Lube");
            modelLube.Activates(this.GetIntermediate("K0"));
            modelLube.Activates(this.GetIntermediate("K1"));
            modelLube.Activates(this.GetIntermediate("K2"));

            var modelOther = this.GetOptionGroup("ProdGroup").GetOption("Other");
            modelOther.Activates(this.GetInput("K0"));
            modelOther.Activates(this.GetInput("K1"));
            modelOther.Activates(this.GetInput("K2"));
        }

        /// <summary>
        /// Runs the selected method once and returns { k0, k1, k2, cpl, ctl, density,
        /// standardDensity, vcf }. The intermediate and output lambdas index this array by
        /// position, so the element order must stay fixed. Each branch fills only the slots its
        /// method produces.
        /// </summary>
        private double[] CalculationResults()
        {
            // Zero is the value of any slot the chosen path does not produce: for example k0 to k2
            // under C012 and C019, density when solving for standard density, and vcf for every
            // method except UserCtlCpl.
            double k0 = 0.0d, k1 = 0.0d, k2 = 0.0d, cpl = 0.0d, ctl = 0.0d, density = 0.0d, standardDensity = 0.0d, vcf = 0.0d;

            // Configuration must come first, because the sub-calculation values read below are
            // taken after this call has written this run's options and inputs into the instance.
            ConfigureSubCalculation();

            // GetSelectedStandard is called again inside ConfigureSubCalculation. Both calls read
            // the same DenCal options and nothing between them changes those options, so they
            // agree.
            var sgblock = this.GetSelectedStandard();

            switch (sgblock)
            {
                case SelectedStandard.C012:
                case SelectedStandard.C019:
                case SelectedStandard.C022:
                case SelectedStandard.C023:

                    // The four table-based sub-calculations share option and input names ("Solve
                    // For", "T", "Standard Density"), so one helper can read all of them once the
                    // instance is chosen.
                    Calculation c;
                    if (sgblock == SelectedStandard.C012)
                    {
                        c = c012;
                    }
                    else if (sgblock == SelectedStandard.C019)
                    {
                        c = c019;
                    }
                    else if (sgblock == SelectedStandard.C022)
                    {
                        c = c022;
                        // Only C022 and C023 are read for K coefficients, because they are the two
                        // methods given a product group; C012 and C019 leave k0 to k2 at 0.
                        k0 = (double) c.GetIntermediate("K0").OutputUnit;
                        k1 = (double) c.GetIntermediate("K1").OutputUnit;
                        k2 = (double) c.GetIntermediate("K2").OutputUnit;
                    }
                    else
                    {
                        c = c023;
                        k0 = (double) c.GetIntermediate("K0").OutputUnit;
                        k1 = (double) c.GetIntermediate("K1").OutputUnit;
                        k2 = (double) c.GetIntermediate("K2").OutputUnit;
                    }
                    GetCommonCalculationOutputs(c, ref cpl, ref ctl, ref density, ref standardDensity);
                    break;
                // C251 already received the alternative conditions through its own DenFromAltDen
                // option in ConfigureSubCalculation, so its four values are read directly with no
                // second pass here.
                case SelectedStandard.C251:
                    cpl = (double) c251.GetIntermediate("Cpl").OutputUnit;
                    ctl = (double) c251.GetIntermediate("Ctl").OutputUnit;
                    density = (double) c251.GetOutput("Density").OutputUnit;
                    standardDensity = (double) c251.GetOutput("StdDensity").OutputUnit;
                    break;
                // C296 uses different names (SolveFor, DensityCon, Temp) from the four
                // sub-calculations above, so its two-pass alternative solve is written out here
                // instead of going through GetCommonCalculationOutputs.
                case SelectedStandard.C296:

                    // In the direct solves only the requested result is read, and the other slot
                    // stays 0; this matches the output that InitActivations shows for that mode.
                    if (this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        standardDensity = (double) c296.GetOutput("StdDensity").OutputUnit;
                    }
                    else if (this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        density = (double) c296.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        // Order matters. StdDensity is read while C296 is still configured with
                        // ATemp, APressure and ADen. Only then is C296 switched to solve for
                        // Density at the main Temp and Pressure, with the first-pass standard
                        // density as its DensityCon input.
                        standardDensity = (double) c296.GetOutput("StdDensity").OutputUnit;

                        this.c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                        this.c296.GetInput("DensityCon").Value = standardDensity;
                        this.c296.GetInput("Temp").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c296.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                    
                        density = (double) c296.GetOutput("Density").OutputUnit;
                    }
                    
                    // Read after any switch, so in the alternative mode Cpl and Ctl belong to the
                    // main Temp and Pressure, not to the alternative conditions.
                    cpl = (double) c296.GetIntermediate("Cpl").OutputUnit;
                    ctl = (double) c296.GetIntermediate("Ctl").OutputUnit;     
                    break;
                // UserVCF relates density and standard density through the entered VCF alone.
                // Example: Den 840 with VCF 0.99 gives standard density 840 / 0.99 = 848.48, and
                // StdDen 850 gives density 850 × 0.99 = 841.5. Because this is double division, a
                // VCF of 0 gives an infinite standard density, or NaN if Den is also 0.
                case SelectedStandard.VCF:

                    //Density from standard density OR standard density from density
                    double userVcf = (double) GetInput("VCF").InputUnit;
                    if(GetOptionGroup("Solve2").GetOption("StdDen").BoolValue == true)
                    {
                        standardDensity = (double) GetInput("Den").InputUnit / userVcf;
                    }
                    else
                    {
                        density = (double) GetInput("StdDen").InputUnit * userVcf;
                    }
                    break;
                // UserCtlCpl uses the product of the two factors as the VCF and also returns it in
                // the vcf slot. Example: CPL 1.002 and CTL 0.98 give vcf 0.98196, so Den 850
                // becomes standard density 850 / 0.98196 ≈ 865.62, and StdDen 850 becomes density
                // ≈ 834.67.
                case SelectedStandard.CtlCpl:
                    cpl = (double) GetInput("CPL").InputUnit;
                    ctl = (double) GetInput("CTL").InputUnit;
                    vcf = cpl * ctl;
                    if (GetOptionGroup("Solve2").GetOption("StdDen").BoolValue == true)
                    {
                        standardDensity = (double) GetInput("Den").InputUnit / vcf;
                    }
                    else
                    {
                        density = (double) GetInput("StdDen").InputUnit * vcf;
                    }
                    break;
                // UserRD returns specific gravity times the water density for the chosen standard
                // temperature, in whichever slot Solve2 selects. Example: specific gravity 0.85 at
                // 15°C gives 0.85 × 999.102 = 849.24 kg/m³. At 60°F, the fallback when neither 15C
                // nor 20C is selected, it gives 0.85 × 999.016 = 849.16.
                case SelectedStandard.Relative:

                    double relDen = (double) GetInput("RelDen").InputUnit;
                    double water;

                    if (GetOptionGroup("StdTemp2").GetOption("15C").BoolValue == true)
                    {
                        water = (double) GetConstant("DenWater15C").OutputUnit;
                    }
                    else if (GetOptionGroup("StdTemp2").GetOption("20C").BoolValue == true)
                    {
                        water = (double) GetConstant("DenWater20C").OutputUnit;
                    }
                    else
                    {
                        water = (double) GetConstant("DenWater60F").OutputUnit;
                    }

                    if (GetOptionGroup("Solve2").GetOption("StdDen").BoolValue == true)
                    {
                        standardDensity = relDen * water;
                    }
                    else
                    {
                        density = relDen * water;
                    }
                    break;
            }
            // Index order read by InitIntermediates and InitOutputs: 0 to 2 are the K
            // coefficients, 3 is Cpl, 4 is Ctl, 5 is density, 6 is standard density and 7 is vcf.
            return new [] { k0, k1, k2, cpl, ctl, density, standardDensity, vcf };
        }

        /// <summary>
        /// Tests the DenCal options in a fixed order and returns on the first true one. The enum
        /// names do not follow DenCal order: IP selects C022 and APITab54 selects C012. UserRD has
        /// no test of its own because it is the fallback, so any state in which none of the first
        /// eight options is true is treated as specific gravity.
        /// </summary>
        private SelectedStandard GetSelectedStandard()
        {
            if (this.GetOptionGroup("DenCal").GetOption("IP").BoolValue == true)
            {
                return SelectedStandard.C022;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("IPTab54").BoolValue == true)
            {
                return SelectedStandard.C019;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("APITab54").BoolValue == true)
            {
                return SelectedStandard.C012;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("APIDenRef84").BoolValue == true)
            {
                return SelectedStandard.C023;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("APIDenRef04").BoolValue == true)
            {
                return SelectedStandard.C251;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("APIGPA").BoolValue == true)
            {
                return SelectedStandard.C296;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("UserVCF").BoolValue == true)
            {
                return SelectedStandard.VCF;
            }
            else if (this.GetOptionGroup("DenCal").GetOption("UserCtlCpl").BoolValue == true)
            {
                return SelectedStandard.CtlCpl;
            }
            else
            {
                return SelectedStandard.Relative;
            }
        }

        /// <summary>
        /// Copies this calculation's option choices and input values into the sub-calculation for
        /// the selected method, translating option keys and input names into the ones that
        /// sub-calculation uses. The three user-entered methods have no case here and write
        /// nothing. Each case sets options before inputs, and the solve branch decides which
        /// temperature, pressure and density inputs are sent.
        /// </summary>
        private void ConfigureSubCalculation()
        {
            switch(this.GetSelectedStandard())
            {
                case SelectedStandard.C012:
                  
                    // Units is passed to C012 here and to C023 below; C019 and C022 receive no
                    // units option.
                    if (this.GetOptionGroup("Units").GetOption("Metric").BoolValue == true)
                    {
                        this.c012.GetOptionGroup("Units").GetOption("Metric").Value = true;
                    }
                    else
                    {
                        this.c012.GetOptionGroup("Units").GetOption("US Customary").Value = true;
                    }

                    // The equilibrium pressure is copied only when the checkbox is ticked. When it
                    // is clear, only Include is set false and the sub-calculation's pressure input
                    // is not written.
                    if(this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue == true)
                    {
                        this.c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                        this.c012.GetInput("Equilibrium Pressure").Value = (double) this.GetInput("EqPress").InputUnit;
                    }
                    else
                    {
                        this.c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                    }

                    if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue == true)
                    {
                        this.c012.GetOptionGroup("Precision").GetOption("Full").Value = true;
                    }
                    else
                    {
                        this.c012.GetOptionGroup("Precision").GetOption("Rounding").Value = true;
                    }

                    // Three solve branches, shared alike by C012, C019, C022 and C023.
                    // StdDenFromDen sends Den, and DenFromStdDen sends StdDen. The alternative
                    // mode sends ADen at ATemp and APressure with Solve For set to StdDen; that is
                    // only the first pass, and GetCommonCalculationOutputs later switches the same
                    // instance to Den at the main conditions.
                    if (this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        this.c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c012.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c012.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c012.GetInput("Density").Value = (double) this.GetInput("Den").InputUnit;
                    }
                    else if(this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        this.c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                        this.c012.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c012.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c012.GetInput("Standard Density").Value = (double) this.GetInput("StdDen").InputUnit;
                    }
                    else
                    {
                        this.c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c012.GetInput("T").Value = (double) this.GetInput("ATemp").InputUnit;
                        this.c012.GetInput("Pressure").Value = (double) this.GetInput("APressure").InputUnit;
                        this.c012.GetInput("Density").Value = (double) this.GetInput("ADen").InputUnit;
                    }
                    break;
                // C019 takes the same settings as C012 except Units.
                case SelectedStandard.C019:

                    if(this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue == true)
                    {
                        this.c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                        this.c019.GetInput("Equilibrium Pressure").Value = (double) this.GetInput("EqPress").InputUnit;
                    }
                    else
                    {
                        this.c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                    }

                    if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue == true)
                    {
                        this.c019.GetOptionGroup("Precision").GetOption("Full").Value = true;
                    }
                    else
                    {
                        this.c019.GetOptionGroup("Precision").GetOption("Rounding").Value = true;
                    }

                    if (this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        this.c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c019.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c019.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c019.GetInput("Density").Value = (double) this.GetInput("Den").InputUnit;
                    }
                    else if(this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        this.c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                        this.c019.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c019.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c019.GetInput("Standard Density").Value = (double) this.GetInput("StdDen").InputUnit;
                    }
                    else
                    {
                        this.c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c019.GetInput("T").Value = (double) this.GetInput("ATemp").InputUnit;
                        this.c019.GetInput("Pressure").Value = (double) this.GetInput("APressure").InputUnit;
                        this.c019.GetInput("Density").Value = (double) this.GetInput("ADen").InputUnit;
                    }
                    break;
                // C022 receives its product group first, through ConfigureProductGroup, then a
                // two-way standard temperature: 15 when 15C is selected, otherwise 60.
                case SelectedStandard.C022:
                    ConfigureProductGroup(this.c022);
                    
                    if(this.GetOptionGroup("StdTemp").GetOption("15C").BoolValue == true)
                    {
                        this.c022.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                    }
                    else
                    {
                        this.c022.GetOptionGroup("StdTemp").GetOption("60").Value = true;
                    }

                    if(this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue == true)
                    {
                        this.c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                        this.c022.GetInput("Equilibrium Pressure").Value = (double) this.GetInput("EqPress").InputUnit;
                    }
                    else
                    {
                        this.c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                    }

                    if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue == true)
                    {
                        this.c022.GetOptionGroup("Precision").GetOption("Full").Value = true;
                    }
                    else
                    {
                        this.c022.GetOptionGroup("Precision").GetOption("Rounding").Value = true;
                    }

                    if (this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        this.c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c022.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c022.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c022.GetInput("Density").Value = (double) this.GetInput("Den").InputUnit;
                    }
                    else if(this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        this.c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                        this.c022.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c022.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c022.GetInput("Standard Density").Value = (double) this.GetInput("StdDen").InputUnit;
                    }
                    else
                    {
                        this.c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c022.GetInput("T").Value = (double) this.GetInput("ATemp").InputUnit;
                        this.c022.GetInput("Pressure").Value = (double) this.GetInput("APressure").InputUnit;
                        this.c022.GetInput("Density").Value = (double) this.GetInput("ADen").InputUnit;
                    }
                    break;
                // C023 takes the fullest set: product group, units, standard temperature, vapour
                // pressure and precision, followed by the same three solve branches.
                case SelectedStandard.C023:
                    ConfigureProductGroup(this.c023);

                    if(this.GetOptionGroup("Units").GetOption("Metric").BoolValue == true)
                    {
                        this.c023.GetOptionGroup("Units").GetOption("Metric").Value = true;
                    }
                    else
                    {
                        this.c023.GetOptionGroup("Units").GetOption("US Customary").Value = true;
                    }

                    if(this.GetOptionGroup("StdTemp").GetOption("15C").BoolValue == true)
                    {
                        this.c023.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                    }
                    else
                    {
                        this.c023.GetOptionGroup("StdTemp").GetOption("60").Value = true;
                    }

                    if(this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue == true)
                    {
                        this.c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                        this.c023.GetInput("Equilibrium Pressure").Value = (double) this.GetInput("EqPress").InputUnit;
                    }
                    else
                    {
                        this.c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                    }

                    if(this.GetOptionGroup("Precision").GetOption("Full").BoolValue == true)
                    {
                        this.c023.GetOptionGroup("Precision").GetOption("Full").Value = true;
                    }
                    else
                    {
                        this.c023.GetOptionGroup("Precision").GetOption("Rounding").Value = true;
                    }

                    if(this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        this.c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c023.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c023.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c023.GetInput("Density").Value = (double) this.GetInput("Den").InputUnit;
                    }
                    else if(this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        this.c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                        this.c023.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c023.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c023.GetInput("Standard Density").Value = (double) this.GetInput("StdDen").InputUnit;
                    }
                    else
                    {
                        this.c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                        this.c023.GetInput("T").Value = (double) this.GetInput("ATemp").InputUnit;
                        this.c023.GetInput("Pressure").Value = (double) this.GetInput("APressure").InputUnit;
                        this.c023.GetInput("Density").Value = (double) this.GetInput("ADen").InputUnit;
                    }
                    break;
                // C251 is configured from ComGroup rather than ProdGroup and has no
                // vapour-pressure switch. EqPress is sent to its Vapour input on every run,
                // matching the unconditional activation of EqPress for APIDenRef04.
                case SelectedStandard.C251:
                    ConfigureProductGroup(this.c251);

                    this.c251.GetInput("Vapour").Value = (double) this.GetInput("EqPress").InputUnit;

                    // Three-way standard temperature from StdTemp2: 15C, then 20C, otherwise 60.
                    if (this.GetOptionGroup("StdTemp2").GetOption("15C").BoolValue == true)
                    {
                        this.c251.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                    }
                    else if (this.GetOptionGroup("StdTemp2").GetOption("20C").BoolValue == true)
                    {
                        this.c251.GetOptionGroup("StdTemp").GetOption("20").Value = true;
                    }
                    else
                    {
                        this.c251.GetOptionGroup("StdTemp").GetOption("60").Value = true;
                    }

                    if (this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        this.c251.GetOptionGroup("Solve").GetOption("StdFromDen").Value = true;
                        this.c251.GetInput("Temp").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c251.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c251.GetInput("Density").Value = (double) this.GetInput("Den").InputUnit;
                    }
                    else if (this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        this.c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                        this.c251.GetInput("Temp").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c251.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c251.GetInput("StdDensity").Value = (double) this.GetInput("StdDen").InputUnit;
                    }
                    else
                    {
                        // In the alternative mode C251 gets its own DenFromAltDen option and both
                        // sets of conditions at once, the main Temp and Pressure plus the Alt
                        // inputs. For that reason CalculationResults runs no second pass for it.
                        this.c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
                        this.c251.GetInput("Temp").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c251.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c251.GetInput("AltTemp").Value = (double) this.GetInput("ATemp").InputUnit;
                        this.c251.GetInput("AltPressure").Value = (double) this.GetInput("APressure").InputUnit;
                        this.c251.GetInput("AltDensity").Value = (double) this.GetInput("ADen").InputUnit;
                    }
                    break;
                // C296 is mapped from the second family of groups (StdTemp2, VapPress2,
                // Precision2) and uses the input names Temp and DensityCon and the option group
                // SolveFor.
                case SelectedStandard.C296:
                    
                    if(this.GetOptionGroup("StdTemp2").GetOption("15C").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                    }
                    else if(this.GetOptionGroup("StdTemp2").GetOption("20C").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("StdTemp").GetOption("20").Value = true;
                    }
                    else
                    {
                        this.c296.GetOptionGroup("StdTemp").GetOption("60").Value = true;
                    }

                    // When vapour pressure is Calculated, EqPress is not copied into C296.
                    if(this.GetOptionGroup("VapPress2").GetOption("Include").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("VapPress").GetOption("Include").Value = true;
                        this.c296.GetInput("VapPress").Value = (double) this.GetInput("EqPress").InputUnit;
                    }
                    else
                    {
                        this.c296.GetOptionGroup("VapPress").GetOption("Calculated").Value = true;
                    }

                    if(this.GetOptionGroup("Precision2").GetOption("FullPrec").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                    }
                    else if (this.GetOptionGroup("Precision2").GetOption("FullRound").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                    }
                    else
                    {
                        this.c296.GetOptionGroup("Precision").GetOption("InputsOnly").Value = true;
                    }

                    if(this.GetOptionGroup("Solve").GetOption("StdDenFromDen").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                        this.c296.GetInput("Temp").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c296.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c296.GetInput("Density").Value = (double) this.GetInput("Den").InputUnit;
                    }
                    else if(this.GetOptionGroup("Solve").GetOption("DenFromStdDen").BoolValue == true)
                    {
                        this.c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                        this.c296.GetInput("Temp").Value = (double) this.GetInput("Temp").InputUnit;
                        this.c296.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                        this.c296.GetInput("DensityCon").Value = (double) this.GetInput("StdDen").InputUnit;
                    }
                    else
                    {
                        // First pass of the alternative mode: standard density from ADen at ATemp
                        // and APressure. The C296 branch of CalculationResults then re-targets the
                        // same instance to density at the main conditions.
                        this.c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                        this.c296.GetInput("Temp").Value = (double) this.GetInput("ATemp").InputUnit;
                        this.c296.GetInput("Pressure").Value = (double) this.GetInput("APressure").InputUnit;
                        this.c296.GetInput("Density").Value = (double) this.GetInput("ADen").InputUnit;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the product classification to a sub-calculation, choosing the mapping by runtime
        /// type. C251 gets the ComGroup choice under identical option keys; any other calculation
        /// gets the ProdGroup choice under that sub-calculation's longer option names. It is called
        /// for C022, C023 and C251 only. In both chains the last choice is the fallback and the
        /// only one that also sends user values: Thermal for C251, and K0 to K2 otherwise.
        /// </summary>
        private void ConfigureProductGroup(Calculation calc)
        {
            if (calc is C251)
            {
                var cg = this.GetOptionGroup("ComGroup");

                if(cg.GetOption("Crude").BoolValue == true)
                {
                    calc.GetOptionGroup("ComGroup").GetOption("Crude").Value = true;
                }
                else if (cg.GetOption("Fuel").BoolValue == true)
                {
                    calc.GetOptionGroup("ComGroup").GetOption("Fuel").Value = true;                    
                }
                else if (cg.GetOption("Jet").BoolValue == true)
                {
                    calc.GetOptionGroup("ComGroup").GetOption("Jet").Value = true;
                }
                else if (cg.GetOption("Trans").BoolValue == true)
                {
                    calc.GetOptionGroup("ComGroup").GetOption("Trans").Value = true;                    
                }
                else if (cg.GetOption("Gas").BoolValue == true)
                {
                    calc.GetOptionGroup("ComGroup").GetOption("Gas").Value = true;                    
                }
                else if (cg.GetOption("Lube").BoolValue == true)
                {
                    calc.GetOptionGroup("ComGroup").GetOption("Lube").Value = true;                    
                }
                else
                {
                    calc.GetOptionGroup("ComGroup").GetOption("User").Value = true;
                    // The unit is assigned on the C251 input before the value is written to it:
                    // InputUnit gives the coefficient per kelvin, so the input takes it per kelvin.
                    calc.GetInput("Thermal").Units = PerTemperatureUnits.Kelvin;
                    calc.GetInput("Thermal").Value = (double) GetInput("Thermal").InputUnit;
                }
            }
            else
            {
                // Key translation for C022 and C023, for example JetKer to
                // JetFuelsKerosenesAndSolvents. The option names on the right must match the ones
                // the sub-calculation registers.
                if (this.GetOptionGroup("ProdGroup").GetOption("Crude").BoolValue == true)
                {
                    calc.GetOptionGroup("ProductGroup").GetOption("CrudeOil").Value = true;
                }
                else if (this.GetOptionGroup("ProdGroup").GetOption("Gas").BoolValue == true)
                {
                    calc.GetOptionGroup("ProductGroup").GetOption("GasolinesAndNapthenes").Value = true;
                }
                else if (this.GetOptionGroup("ProdGroup").GetOption("JetNap").BoolValue == true)
                {
                    calc.GetOptionGroup("ProductGroup").GetOption("JetsAndNapthenes").Value = true;
                }
                else if (this.GetOptionGroup("ProdGroup").GetOption("JetKer").BoolValue == true)
                {
                    calc.GetOptionGroup("ProductGroup").GetOption("JetFuelsKerosenesAndSolvents").Value = true;
                }
                else if (this.GetOptionGroup("ProdGroup").GetOption("Diesel").BoolValue == true)
                {
                    calc.GetOptionGroup("ProductGroup").GetOption("DieselAndHeatingOil").Value = true;
                }
                else if (this.GetOptionGroup("ProdGroup").GetOption("Lube").BoolValue == true)
                {
                    calc.GetOptionGroup("ProductGroup").GetOption("LubricatingOil").Value = true;
                }
                else
                {
                    // Reached whenever none of the six named groups is true. It sends the user's
                    // K0, K1 and K2 inputs into the sub-calculation's own K inputs.
                    calc.GetOptionGroup("ProductGroup").GetOption("Other").Value = true;
                    calc.GetInput("K0").Value = (double) this.GetInput("K0").InputUnit;
                    calc.GetInput("K1").Value = (double) this.GetInput("K1").InputUnit;
                    calc.GetInput("K2").Value = (double) this.GetInput("K2").InputUnit;
                }
            }
        }

        /// <summary>
        /// Reads cpl, ctl, density and standard density from C012, C019, C022 or C023 through ref
        /// parameters, after ConfigureSubCalculation has set the instance up. In the alternative
        /// mode it also runs the second pass on the same instance; in the direct modes it only
        /// reads.
        /// </summary>
        private void GetCommonCalculationOutputs(Calculation calc, ref double cpl, ref double ctl, ref double density, ref double standardDensity)
        {
            // Order matters in the alternative mode. Standard density must be read while the
            // instance still holds the first-pass settings (ADen at ATemp and APressure). The
            // instance is then switched to solve for Den at Temp and Pressure with that value as
            // its Standard Density input, so every later read reflects the main conditions.
            if(GetOptionGroup("Solve").GetOption("DenFromAltDen").BoolValue == true)
            {
                standardDensity = (double) calc.GetOutput("Standard Density").OutputUnit;
                
                calc.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                calc.GetInput("T").Value = (double) this.GetInput("Temp").InputUnit;
                calc.GetInput("Pressure").Value = (double) this.GetInput("Pressure").InputUnit;
                calc.GetInput("Standard Density").Value = standardDensity;
            }
            else
            {
                standardDensity = (double) calc.GetOutput("Standard Density").OutputUnit;
            }
            
            // Read after the possible switch, so in the alternative mode Cpl and Ctl are those of
            // the main conditions.
            cpl = (double) calc.GetIntermediate("Cpl").OutputUnit;
            ctl = (double) calc.GetIntermediate("Ctl").OutputUnit;

            // Density is read last in every mode; in the alternative mode it is the second-pass
            // result.
            density = (double) calc.GetOutput("Density").OutputUnit;
        }

        /// <summary>
        /// One member per sub-calculation plus three for the methods computed inside
        /// CalculationResults. GetSelectedStandard produces it, and both CalculationResults and
        /// ConfigureSubCalculation switch on it.
        /// </summary>
        private enum SelectedStandard
        {
            C012,
            C019,
            C022,
            C023,
            C251,
            C296,
            VCF,
            CtlCpl,
            Relative
        };
    }
}
