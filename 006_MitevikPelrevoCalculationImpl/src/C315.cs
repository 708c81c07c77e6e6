/*
 * Corrects a gross liquid measurement of oil mixed with water to net oil mass, water mass and
 * standard volumes. The inputs are the gross volume, the densitometer density, the water-in-oil
 * ratio, and the pressures and temperatures at the line, densitometer and analyser. The
 * constructor sets metadata, and the Init overrides register option groups, inputs, intermediates
 * and outputs. Each value is a lambda that reads other named values through GetInput,
 * GetIntermediate and GetOutput when it runs. The Dens_Calc radio option picks one of three result
 * chains, and InitActivations links each chain's items to its option. Two iterative solvers, fc
 * and functionRho60, return 6x3 matrices that many lambdas index, so every such read reruns a full
 * 20-pass loop.
 */
using System;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Registered values form a graph linked only by string keys. For example, a lambda that needs
    /// "CtowMS" reads it through GetIntermediate, so renaming any Add* key means updating every
    /// string lookup of it, including those in the private helpers below.
    /// </summary>
    public class C315 : Calculation
    {
        /// <summary>
        /// The constructor copies these metadata constants into the base-class properties.
        /// CalcLastModified must stay in day/month/year form because it is parsed with the en-GB
        /// culture.
        /// </summary>
        public const string CalcTitle = "NORSOK - Annex D - Water in Oil Calculations";
        public const string CalcCRef = "C315";
        public const string CalcFRef = "F315";
        public const string CalcKRef = "K315";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "17/06/2019";

        /// <summary>
        /// This offset is added to the temperature difference inside every exponential temperature
        /// factor (Cto60, CtolsSL, Ctl60msSL, ctlAt15C and the Cl/Cpl terms of both solvers). Both
        /// solvers also use it as the multiplier that forms alpha60 from the K coefficients, so
        /// changing it shifts all of these together.
        /// </summary>
        private double delta60 = 0.01374979547;
        /// <summary>
        /// Upper clamp for the trial density in fc and functionRho60. Each pass forces the trial
        /// density into Rho60min()..Rho60max before choosing coefficients, and functionRho60 also
        /// limits its step so the next estimate stays inside. The crude and refined-product
        /// branches repeat the same bound as a literal.
        /// </summary>
        private double Rho60max = 1163.5;

        /// <summary>
        /// Only metadata is set here; all options, inputs, intermediates and outputs come from the
        /// Init overrides below.
        /// </summary>
        public C315()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // Parsing with an explicit en-GB culture, with user overrides disabled by the false
            // argument, keeps the day-first string from being read month-first under other
            // regional settings.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        #region Activations
        /// <summary>
        /// Links inputs, outputs and intermediates to the option that governs them. Items not
        /// listed here, such as the water-property outputs, are not tied to any option by this
        /// method. tmi and pmi appear under both StandardToLine and MeasuredToStandardAndLine,
        /// because both chains use meter conditions.
        /// </summary>
        protected override void InitActivations()
        {
            // The UserDefined commodity links the K0, K1 and K2 inputs, together with pdi, tdi and
            // rhod. The solvers keep the K inputs as entered only when no built-in commodity
            // branch matches, which is always the case under UserDefined.
            Option crudeOption = GetOptionGroup("Commod_Gr").GetOption("UserDefined");
            crudeOption.Activates(GetInput("K0"));
            crudeOption.Activates(GetInput("K1"));
            crudeOption.Activates(GetInput("K2"));
            crudeOption.Activates(GetInput("pdi"));
            crudeOption.Activates(GetInput("tdi"));
            crudeOption.Activates(GetInput("rhod"));

            // Measured-to-standard chain: items derived from the densitometer reading rhod through
            // fc. It ends in net oil mass mo_netMS and its standard volume, with water mass and
            // volume found by difference.
            Option measuredToStandard = GetOptionGroup("Dens_Calc").GetOption("MeasuredToStandard");
			measuredToStandard.Activates(GetOutput("mo_netMS"));
			measuredToStandard.Activates(GetOutput("Vref_netMS"));
			measuredToStandard.Activates(GetOutput("mwatDMS"));
			measuredToStandard.Activates(GetOutput("Vref_watMS"));
			measuredToStandard.Activates(GetIntermediate("CtowsMS"));
			measuredToStandard.Activates(GetIntermediate("CpowMS"));
			measuredToStandard.Activates(GetIntermediate("CtowMS"));
			measuredToStandard.Activates(GetIntermediate("CtpowMS"));
			measuredToStandard.Activates(GetIntermediate("FodMS"));
			measuredToStandard.Activates(GetIntermediate("CpodMs"));
			measuredToStandard.Activates(GetIntermediate("CtodsMs"));
			measuredToStandard.Activates(GetIntermediate("Cto60"));
			measuredToStandard.Activates(GetIntermediate("CtodMS"));
			measuredToStandard.Activates(GetIntermediate("CtpdoMS"));
			measuredToStandard.Activates(GetIntermediate("WrefMS"));
			measuredToStandard.Activates(GetIntermediate("WdMS"));
			measuredToStandard.Activates(GetIntermediate("rhoref_o_pure"));
			measuredToStandard.Activates(GetIntermediate("rhoref_o_pure15"));

			// Standard-to-line chain: starts from the standard density input rhobasein and meter
			// conditions tmi/pmi. It carries fc's water fraction to meter conditions through WLSL
			// and rhomix_lineSL.
			Option standardToLine = GetOptionGroup("Dens_Calc").GetOption("StandardToLine");
			standardToLine.Activates(GetOutput("mo_netSL"));
			standardToLine.Activates(GetOutput("Vref_netSL"));
			standardToLine.Activates(GetOutput("mwatLSL"));
			standardToLine.Activates(GetOutput("Vref_watSL"));
			standardToLine.Activates(GetOutput("VwatL"));
			standardToLine.Activates(GetOutput("mo_netL"));
			standardToLine.Activates(GetInput("tmi"));
			standardToLine.Activates(GetInput("pmi"));
			standardToLine.Activates(GetInput("rhobasein"));
			standardToLine.Activates(GetIntermediate("FomSL"));
			standardToLine.Activates(GetIntermediate("CpolSL"));
			standardToLine.Activates(GetIntermediate("CtolsSL"));
			standardToLine.Activates(GetIntermediate("CtolSL"));
			standardToLine.Activates(GetIntermediate("CtpolSL"));
			standardToLine.Activates(GetIntermediate("WrefSL"));
			standardToLine.Activates(GetIntermediate("WLSL"));
			standardToLine.Activates(GetIntermediate("rhoref_o_pure15_2"));
			standardToLine.Activates(GetIntermediate("rhomix_lineSL"));

			// Combined chain, the Dens_Calc option registered with true. Its densitometer-side
			// factors are mostly copies of the MS intermediates, while meter-side factors are
			// recomputed (CpolMSL, CtolMSL, WLMSL). Its results give masses at both the
			// densitometer and the meter.
			Option measuredToStandardAndLine = GetOptionGroup("Dens_Calc").GetOption("MeasuredToStandardAndLine");
			measuredToStandardAndLine.Activates(GetOutput("mod_netMSL"));
			measuredToStandardAndLine.Activates(GetOutput("VrefnetMSL"));
			measuredToStandardAndLine.Activates(GetOutput("mwatDMSL"));
			measuredToStandardAndLine.Activates(GetOutput("VrefwatMSL"));
			measuredToStandardAndLine.Activates(GetOutput("momnetMSL"));
			measuredToStandardAndLine.Activates(GetOutput("mwatLMSL"));
			measuredToStandardAndLine.Activates(GetInput("tmi"));
			measuredToStandardAndLine.Activates(GetInput("pmi"));
			measuredToStandardAndLine.Activates(GetIntermediate("CpowMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtowMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtpowMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("FodMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtodsMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CpodMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtodMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtpodMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("WrefMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("WdMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("FomMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CpolMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtolsMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtolMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("CtpolMSL"));
			measuredToStandardAndLine.Activates(GetIntermediate("WLMSL"));
		}
        #endregion

        #region Constants
        /// <summary>
        /// No constants are registered; the fixed values live inside the formulas and in the two
        /// fields above.
        /// </summary>
        protected override void InitConstants()
        {
        }
        #endregion

        #region Inputs
        /// <summary>
        /// Registers user inputs with defaults and display units; the first AddInput call of each
        /// group also passes the group's title. Formulas read values through InputUnit, either cast
        /// to double or indexed with a unit enum.
        /// </summary>
        protected override void InitInputs()
        {
            AddInput("Inputs", "Inputs", "tbi", "Standard Temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "pei", "Equilibrium Vapour Pressure", 0, true, new UTPressure(), PressureUnits.psig);
            // This default equals the K0 that the crude-oil branch of both solvers forces, so
            // switching to UserDefined starts from the crude coefficients.
            AddInput("CoeficientsAlpha60", "Coeficients in correlation for α60", "K0", "K0", 341.0957, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("CoeficientsAlpha60", "K1", "K1", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("CoeficientsAlpha60", "K2", "K2", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "pdi", "Densitometer Pressure", 0, true, new UTPressure(), PressureUnits.psig);
            AddInput("Inputs", "tdi", "Densitometer Temperature", 30, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "rhod", "Densitometer Density", 681.0305, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "pmi", "Meter Pressure", 0, false, new UTPressure(), PressureUnits.psig);
            AddInput("Inputs", "tmi", "Meter Temperature", 25, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "rhobasein", "Standard density", 750, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "tanalyser", "Temperature at WIO Analyser", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "panalyser", "Pressure at WIO Analyser", 0, true, new UTPressure(), PressureUnits.psig);
            // Vref_watMS reads pref_water directly. Everywhere else it is read through the
            // range-checked rhoref_wat output.
            AddInput("Inputs", "pref_water", "Reference density for water", 999.016, true, new UTDensity(), DensityUnits.Kgperm3);
            // ww drives all water-fraction logic. A value of 0 or less makes fc return zero water
            // fractions, and, unless the analyser is In-line, makes WLSL and WLMSL return 0.
            AddInput("Inputs", "ww", "Water in oil volume ratio at WIO Analyser", 0.2, true, new UTScalar(), ScalarUnits.Scalar);
            // gUVol multiplies every mass and gross volume result, so those scale linearly with
            // it; correction factors and densities do not depend on it.
            AddInput("Inputs", "gUVol", "Gross Uncorrected Liquid Volume", 3600, true, new UTVolume(), VolumeUnits.m3);
        }
        #endregion

        #region Intermediates
        /// <summary>
        /// Registers intermediates. Many read one cell of the matrix fc returns (layout at its
        /// return), so each such lambda reruns fc's full 20-pass loop. The MSL entries mostly copy
        /// MS or SL values so the combined chain can list them under its own names.
        /// </summary>
        protected override void InitIntermediates()
        {
            // This and the following fc() lookups pick cells of the 6x3 result by [row, column].
            // The cell, not the display label, decides the value, so check fc's return order
            // before changing an index.
            AddIntermediate("Volume and Mass Calculations", "CtowsMS", "Correction factor on oil correcting ρ60 to WIO Analyser Temperature", () => fc()[2, 1], false, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Volume and Mass Calculations", "CpowMS", "Correction factor for the effect of pressure on oil at WIO Analyser", () => fc()[3, 2], false, new UTFactor(), FactorUnits.Decimal);
			// Ratio of CtowsMS to Cto60. When deltatb2 is 0, Cto60 evaluates to exactly exp(0) = 1
			// and this equals CtowsMS.
			AddIntermediate("Volume and Mass Calculations", "CtowMS", "Correction factor for the effect of temperature on oil at WIO Analyser", () => (double)GetIntermediate("CtowsMS").OutputUnit / (double)GetIntermediate("Cto60").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtpowMS", "Correction factor for the effect of P&T on oil at WIO Analyser", () => fc()[4, 1], false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "FodMS", "Compressibility of oil at Densitometer", () => fc()[3, 1], false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CpodMs", "Correction factor for the effect of pressure on oil at Densitometer", () => fc()[4, 0], false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtodsMs", "Correction factor on oil correcting ρ60 to Densitometer Temperature", () => fc()[2, 2], false, new UTFactor(), FactorUnits.Decimal);
			// Cto60 is also exposed through the Cto_60SL output, which copies it and is what
			// CtolSL divides by.
			AddIntermediate("Volume and Mass Calculations", "Cto60", "Correction factor for the effect of temperature on oil at 15 deg C", () => Cto60(), false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtodMS", "Correction factor for the effect of temperature on oil at Densitometer", () => (double)GetIntermediate("CtodsMs").OutputUnit / (double)GetIntermediate("Cto60").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtpdoMS", "Correction factor for the effect of P&T on oil at Densitometer", () => fc()[4, 2], false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "WrefMS", "Water fraction at reference", () => fc()[5, 0], false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "WdMS", "Water fraction at Densitometer", () => fc()[5, 1], false, new UTFactor(), FactorUnits.Decimal);
			// rhoref_o_pure is fc's final trial density newRhoD. It is set by the update after the
			// last clamp, so it can lie outside Rho60min()..Rho60max.
			AddIntermediate("Volume and Mass Calculations", "rhoref_o_pure", "Pure oil reference density at 60 deg F", () => fc()[5, 2], false, new UTFactor(), FactorUnits.Decimal);
			// Multiplying by Cto60 gives rhoref_o_pure15, the oil density reference for the MS and
			// MSL mass formulas. For example, 700 kg/m3 with Cto60 0.99 gives 693 kg/m3.
			AddIntermediate("Volume and Mass Calculations", "rhoref_o_pure15", "Pure oil reference density at 15 deg C", () => (double)GetIntermediate("rhoref_o_pure").OutputUnit * (double)GetIntermediate("Cto60").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			// FomSL and FomMSL both call CtpowSL, the exponential compressibility at meter
			// temperature tmf68 using fc's rho60 cell. CpolSL and CpolMSL feed it into their
			// pressure factors.
			AddIntermediate("Volume and Mass Calculations", "FomSL", "Compressibility of oil at Meter", () => CtpowSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CpolSL", "Correction factor for the effect of pressure on oil at Meter", () => CpolSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CtolsSL", "Correction factor on oil correcting ρ60 to Meter Temperature", () => CtolsSL(), false, new UTScalar(), ScalarUnits.Scalar);
			// Reads Cto60 through the Cto_60SL output copy. CtolMSL below instead divides by a
			// direct Cto60() call, which yields the same number.
			AddIntermediate("Volume and Mass Calculations", "CtolSL", "Correction factor for the effect of temperature on oil at meter", () => (double)GetIntermediate("CtolsSL").OutputUnit / (double)GetOutput("Cto_60SL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CtpolSL", "Correction factor for the effect of P&T on oil at Meter", () => (double)GetIntermediate("CtolSL").OutputUnit * (double)GetIntermediate("CpolSL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			// WrefSL, WrefMSL and the similar copies below return the same fc water fraction under
			// each chain's name. WLSL's and WLMSL's formulas therefore see identical reference
			// fractions.
			AddIntermediate("Volume and Mass Calculations", "WrefSL", "Water fraction at reference", () => (double)GetIntermediate("WrefMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "WLSL", "Water fraction at meter", () => WLSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "rhoref_o_pure15_2", "Pure oil reference density at 15 deg C", () => (double)GetIntermediate("rhoref_o_pure15").OutputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
			// Mixed line density from rhomix_line, which weights water and oil densities at the
			// meter by WLSL.
			AddIntermediate("Volume and Mass Calculations", "rhomix_lineSL", "Mixed density at line conditions", () => rhomix_line(), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Volume and Mass Calculations", "CpowMSL", "Correction factor for the effect of pressure on oil at WIO Analyser", () => (double)GetIntermediate("CpowMS").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtowMSL", "Correction factor for the effect of temperature on oil at WIO Analyser", () => (double)GetIntermediate("CtowMS").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtpowMSL", "Correction factor for the effect of P&T on oil at WIO Analyser", () => (double)GetIntermediate("CtpowMS").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "FodMSL", "Compressibility of oil at Densitometer", () => (double)GetIntermediate("FodMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			// CtodsMSL and CtpodMSL call fc directly rather than copying the MS intermediates.
			// They read the same cells, [2,2] and [4,2].
			AddIntermediate("Volume and Mass Calculations", "CtodsMSL", "Ctl correcting ρ60 to Densitometer Temperature", () => fc()[2, 2], false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CpodMSL", "Correction factor for the effect of pressure on oil at Densitometer", () => (double)GetIntermediate("CpodMs").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddIntermediate("Volume and Mass Calculations", "CtodMSL", "Correction factor for the effect of temperature on oil at Densitometer", () => (double)GetIntermediate("CtodMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CtpodMSL", "Correction factor for the effect of P&T on oil at Densitometer", () => fc()[4, 2], false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "WrefMSL", "Water fraction at reference", () => (double)GetIntermediate("WrefMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "WdMSL", "Water fraction at Densitometer", () => (double)GetIntermediate("WdMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "FomMSL", "Compressibility of oil at Meter", () => CtpowSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CpolMSL", "Correction factor for the effect of pressure on oil at Meter", () => CpolMSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CtolsMSL", "Ctl correcting ρ60 to Densitometer Temperature", () => CtolsSL(), false, new UTScalar(), ScalarUnits.Scalar);
			// Dividing by Cto60() called directly gives the same value as dividing by the Cto60
			// intermediate.
			AddIntermediate("Volume and Mass Calculations", "CtolMSL", "Correction factor for the effect of temperature on oil at Meter", () => (double)GetIntermediate("CtolsMSL").OutputUnit / Cto60(), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Volume and Mass Calculations", "CtpolMSL", "Correction factor for the effect of P&T on oil at Densitometer", () => (double)GetIntermediate("CtolMSL").OutputUnit * (double)GetIntermediate("CpolMSL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			// The line water fraction depends on the WIO option and ww; see WLMSL().
			AddIntermediate("Volume and Mass Calculations", "WLMSL", "Water fraction at meter", () => WLMSL(), false, new UTScalar(), ScalarUnits.Scalar);
		}
        #endregion

        #region OptionGroups
        /// <summary>
        /// Three radio groups. In each, exactly one option is registered with true as its last
        /// argument: MeasuredToStandardAndLine, CrudeOil and ByPass. The solvers test only
        /// CrudeOil, RefinedProducts and LubricatingOil, so UserDefined matches none of those tests
        /// and leaves the K inputs in force.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup og = AddOptionGroup(OptionGroupType.Radio, "Dens_Calc", "Density Calculation", true);
            og.AddNamedOption("StandardToLine", "Standard to Line (API 11.1.6.1 - 7.1)", false);
            og.AddNamedOption("MeasuredToStandard", "Measured to Standard (API 11.1.6.2 - 7.2)", false);
            og.AddNamedOption("MeasuredToStandardAndLine", "Measured to Standard and Line (API 11.1.6.3 - 7.3)", true);

            OptionGroup og2 = AddOptionGroup(OptionGroupType.Radio, "Commod_Gr", "Commodity Group", true);
            og2.AddNamedOption("CrudeOil", "Crude Oil", true);
            og2.AddNamedOption("RefinedProducts", "Refined Products", false);
            og2.AddNamedOption("LubricatingOil", "Lubricating Oil", false);
            og2.AddNamedOption("UserDefined", "User defined", false);

            // Only InLine is ever tested (in WLSL and WLMSL), so ByPass and UserDefined lead to
            // the same results.
            OptionGroup og3 = AddOptionGroup(OptionGroupType.Radio, "WIO", "Water in Oil Analyser", true);
            og3.AddNamedOption("InLine", "In-line", false);
            og3.AddNamedOption("ByPass", "By-pass", true);
            og3.AddNamedOption("UserDefined", "User defined", false);
        }
        #endregion

        #region Outputs
        /// <summary>
        /// Outputs fall into groups: unit conversions, IPTS-68 corrections for four temperatures,
        /// water properties, results of functionRho60, factors at 15 deg C, then the volumes and
        /// masses of each chain.
        /// </summary>
        protected override void InitOutputs()
        {
            // pe, pd, pm and pwio take gauge inputs in psig and convert them to bara. CpolSL,
            // CplmSL and cplAt15C read both their pressure and pe in bara.
            AddOutput("Pressure conversion to psig", "pe", "Pe", () => new UTPressure().Convert(GetInput("pei").InputUnit[PressureUnits.psig], PressureUnits.psig, PressureUnits.bara), false, new UTPressure(), PressureUnits.bara);
		    AddOutput("Pressure conversion to psig", "pd", "Pd", () =>  new UTPressure().Convert(GetInput("pdi").InputUnit[PressureUnits.psig], PressureUnits.psig, PressureUnits.bara), false, new UTPressure(), PressureUnits.bara);
            AddOutput("Pressure conversion to psig", "pm", "Pm", () => new UTPressure().Convert(GetInput("pmi").InputUnit[PressureUnits.psig], PressureUnits.psig, PressureUnits.bara), false, new UTPressure(), PressureUnits.bara);
			// pwio converts through pwioi(), which reads panalyser in psig.
			AddOutput("Pressure conversion to psig", "pwio", "Pwio", () => new UTPressure().Convert(pwioi(), PressureUnits.psig, PressureUnits.bara), false, new UTPressure(), PressureUnits.bara);

			// tb, td, tm and twio are the Celsius inputs converted to Fahrenheit. t() reads tb or
			// td from here in Kelvin for functionRho60's Dt and Dp terms.
			AddOutput("Temperature conversion to deg F", "tb", "tb", () => new UTTemperature().Convert(GetInput("tbi").InputUnit[TemperatureUnits.Celcius], TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Kelvin);
			AddOutput("Temperature conversion to deg F", "td", "td", () => new UTTemperature().Convert(GetInput("tdi").InputUnit[TemperatureUnits.Celcius], TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Kelvin);
			AddOutput("Temperature conversion to deg F", "tm", "tm", () => new UTTemperature().Convert(GetInput("tmi").InputUnit[TemperatureUnits.Celcius], TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Kelvin);
			AddOutput("Temperature conversion to deg F", "twio", "twio", () => new UTTemperature().Convert(twioi(), TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Kelvin);

			// Each temperature gets six outputs, one per element 0..5 of
			// IPTS68TemperatureCorrection's array, and each output calls the method again. Element
			// 5 (deltatd2, deltatb2, deltatm2, deltatwio2) is the offset the exponential
			// temperature factors use.
			AddOutput("IPTS-68 Temperature Correction Densitometer Temperature", "tdc90", "td_c90", () => new UTTemperature().Convert(IPTS68TemperatureCorrection(GetInput("tdi").InputUnit[TemperatureUnits.Celcius])[0], TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Celcius);
			AddOutput("IPTS-68 Temperature Correction Densitometer Temperature", "taud", "τd", () => IPTS68TemperatureCorrection(GetInput("tdi").InputUnit[TemperatureUnits.Celcius])[1], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Densitometer Temperature", "deltatd", "Δtd", () => IPTS68TemperatureCorrection(GetInput("tdi").InputUnit[TemperatureUnits.Celcius])[2], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Densitometer Temperature", "tdc68", "td_C68", () => IPTS68TemperatureCorrection(GetInput("tdi").InputUnit[TemperatureUnits.Celcius])[3], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Densitometer Temperature", "tdf68", "td_F68", () => IPTS68TemperatureCorrection(GetInput("tdi").InputUnit[TemperatureUnits.Celcius])[4], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Densitometer Temperature", "deltatd2", "Δt.d", () => IPTS68TemperatureCorrection(GetInput("tdi").InputUnit[TemperatureUnits.Celcius])[5], false, new UTTemperature(), TemperatureUnits.Fahrenheit);

			AddOutput("IPTS-68 Temperature Correction Standard Temperature", "tbc90", "tb_c90", () => new UTTemperature().Convert(IPTS68TemperatureCorrection(GetInput("tbi").InputUnit[TemperatureUnits.Celcius])[0], TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Celcius);
			AddOutput("IPTS-68 Temperature Correction Standard Temperature", "taub", "τb", () => IPTS68TemperatureCorrection(GetInput("tbi").InputUnit[TemperatureUnits.Celcius])[1], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Standard Temperature", "deltatb", "Δtb", () => IPTS68TemperatureCorrection(GetInput("tbi").InputUnit[TemperatureUnits.Celcius])[2], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Standard Temperature", "tbc68", "tb_C68", () => IPTS68TemperatureCorrection(GetInput("tbi").InputUnit[TemperatureUnits.Celcius])[3], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Standard Temperature", "tbf68", "tb_F68", () => IPTS68TemperatureCorrection(GetInput("tbi").InputUnit[TemperatureUnits.Celcius])[4], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Standard Temperature", "deltatb2", "Δt.b", () => IPTS68TemperatureCorrection(GetInput("tbi").InputUnit[TemperatureUnits.Celcius])[5], false, new UTTemperature(), TemperatureUnits.Fahrenheit);

			AddOutput("IPTS-68 Temperature Correction Meter Temperature", "tmc90", "tm_c90", () => new UTTemperature().Convert(IPTS68TemperatureCorrection(GetInput("tmi").InputUnit[TemperatureUnits.Celcius])[0], TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Celcius);
			AddOutput("IPTS-68 Temperature Correction Meter Temperature", "taum", "τm", () => IPTS68TemperatureCorrection(GetInput("tmi").InputUnit[TemperatureUnits.Celcius])[1], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Meter Temperature", "deltatm", "Δtm", () => IPTS68TemperatureCorrection(GetInput("tmi").InputUnit[TemperatureUnits.Celcius])[2], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Meter Temperature", "tmc68", "tm_C68", () => IPTS68TemperatureCorrection(GetInput("tmi").InputUnit[TemperatureUnits.Celcius])[3], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Meter Temperature", "tmf68", "tm_F68", () => IPTS68TemperatureCorrection(GetInput("tmi").InputUnit[TemperatureUnits.Celcius])[4], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Meter Temperature", "deltatm2", "Δt.m", () => IPTS68TemperatureCorrection(GetInput("tmi").InputUnit[TemperatureUnits.Celcius])[5], false, new UTTemperature(), TemperatureUnits.Fahrenheit);

			AddOutput("IPTS-68 Temperature Correction Water in Oil Analyser Temperature", "twioc90", "twio_c90", () => new UTTemperature().Convert(IPTS68TemperatureCorrection(twioi())[0], TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Celcius);
			AddOutput("IPTS-68 Temperature Correction Water in Oil Analyser Temperature", "tauwio", "τwio", () => IPTS68TemperatureCorrection(twioi())[1], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Water in Oil Analyser Temperature", "deltatwio", "Δtwio", () => IPTS68TemperatureCorrection(twioi())[2], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Water in Oil Analyser Temperature", "twioc68", "twio_C68", () => IPTS68TemperatureCorrection(twioi())[3], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Water in Oil Analyser Temperature", "twiof68", "twio_F68", () => IPTS68TemperatureCorrection(twioi())[4], false, new UTTemperature(), TemperatureUnits.Fahrenheit);
			AddOutput("IPTS-68 Temperature Correction Water in Oil Analyser Temperature", "deltatwio2", "Δt.wio", () => IPTS68TemperatureCorrection(twioi())[5], false, new UTTemperature(), TemperatureUnits.Fahrenheit);

			// Accepts pref_water only strictly between 998 and 1001 kg/m3. Anything else,
			// including exactly 998 or 1001, becomes 999.016, the input's default. For example,
			// 1005 gives 999.016 and 999.5 stays 999.5.
			AddOutput("Water in Oil Calculations", "rhoref_wat", "Reference density for water", () => (double)GetInput("pref_water").InputUnit < 1001 && (double)GetInput("pref_water").InputUnit > 998 ? (double)GetInput("pref_water").InputUnit : 999.016, false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Water in Oil Calculations", "Fwm", "Compressibility of water at Meter", () => Fw(GetOutput("tmc90").OutputUnit[TemperatureUnits.Celcius]), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Water in Oil Calculations", "Fwd", "Compressibility of water at Densitometer", () => Fw(GetOutput("tdc90").OutputUnit[TemperatureUnits.Celcius]), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Water in Oil Calculations", "Fww", "Compressibility of water at WIO Analyser", () => Fw(GetOutput("twioc90").OutputUnit[TemperatureUnits.Celcius]), false, new UTScalar(), ScalarUnits.Scalar);
			// Cpwl, Cpww and Cpwd combine the Fw value of each location with its gauge pressure
			// read in barg; at 0 barg each is exactly 1.
			AddOutput("Water in Oil Calculations", "Cpwl", "Correction factor for the effect of pressure on water at Meter", () => Cpw((double)GetOutput("Fwm").OutputUnit,GetInput("pmi").InputUnit[PressureUnits.barg]), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Water in Oil Calculations", "Cpww", "Correction factor for the effect of pressure on water at WIO Analyser", () => Cpw((double)GetOutput("Fww").OutputUnit, GetInput("panalyser").InputUnit[PressureUnits.barg]), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Water in Oil Calculations", "Cpwd", "Correction factor for the effect of pressure on water at Densitometer", () => Cpw((double)GetOutput("Fwd").OutputUnit, GetInput("pdi").InputUnit[PressureUnits.barg]), false, new UTScalar(), ScalarUnits.Scalar);
			// B derives salinity from how far rhoref_wat exceeds 999. Ctwl reads it back through
			// the Decimal unit index.
			AddOutput("Water in Oil Calculations", "B", "% Salinity by Weight", () => B(), false, new UTFactor(), FactorUnits.PerCent);
			// Ctwl, Ctww and Ctwd share one polynomial in (t - 15), so each is exactly 1 when its
			// temperature reads 15 deg C.
			AddOutput("Water in Oil Calculations", "Ctwl", "Correction factor for the effect of temperature on water at meter", () => Ctwl(GetOutput("tmc90").OutputUnit[TemperatureUnits.Celcius]), false, new UTFactor(), FactorUnits.Decimal);
			AddOutput("Water in Oil Calculations", "Ctww", "Correction factor for the effect of temperature on water at WIO Analyser", () => Ctwl(GetOutput("twioc90").OutputUnit[TemperatureUnits.Celcius]), false, new UTFactor(), FactorUnits.Decimal);
			AddOutput("Water in Oil Calculations", "Ctwd", "Correction factor for the effect of temperature on the water at densitometer", () => Ctwl(GetOutput("tdc90").OutputUnit[TemperatureUnits.Celcius]), false, new UTFactor(), FactorUnits.Decimal);
			// Water density at the meter and at the densitometer is rhoref_wat times both factors.
			// rhowatd feeds fc's density update, and rhowatl turns water mass into line volume in
			// VwatL.
			AddOutput("Water in Oil Calculations", "rhowatl", "Water density at meter", () => rhowat((double)GetOutput("Cpwl").OutputUnit,(double)GetOutput("Ctwl").OutputUnit), false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Water in Oil Calculations", "rhowatd", "Water density at densitometer", () => rhowat((double)GetOutput("Cpwd").OutputUnit, (double)GetOutput("Ctwd").OutputUnit), false, new UTDensity(), DensityUnits.Kgperm3);

			// Each output in this group indexes one cell of functionRho60's 6x3 result (layout at
			// its return), so each read reruns its 20-pass iteration. The cell index, not the
			// label, fixes the value.
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "alpha60", "Alpha 60", () => functionRho60()[2, 0], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "ctl", "Ctl", () => functionRho60()[2, 1], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "F", "F", () => new UTPerPressure().Convert(functionRho60()[2, 2], PerPressureUnits.Bar, PerPressureUnits.psia), false, new UTPerPressure(), PerPressureUnits.Bar);
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "cpl", "Cpl", () => functionRho60()[3, 0], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "ctpl", "Ctpl", () => functionRho60()[3, 1], false, new UTScalar(), ScalarUnits.Scalar);
			// rho60 takes cell [5,2], the solver's estimate after its last step. rhos takes [0,2],
			// the rho60 computed inside the last pass.
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "rho60", "Standard Density at 60°", () => functionRho60()[5, 2], false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Standard Liquid Density Calculation using API 11.1.7 2004", "rhos", "IPTS-68 Base Density°", () => functionRho60()[0, 2], false, new UTDensity(), DensityUnits.Kgperm3);

			AddOutput("Correction Factors between 60 deg F and 15 deg C", "ctl_60", "Ctl at 15 deg C°", () => new UTTemperature().Convert(ctlAt15C(), TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit), false, new UTTemperature(), TemperatureUnits.Celcius);
			// Fbase, cpl_0 and ctpl_0 form a chain. fBase gives compressibility at tbf68, cplAt15C
			// turns it into a pressure factor for zero pressure against pe, and ctplAt15C
			// multiplies in ctl_60.
			AddOutput("Correction Factors between 60 deg F and 15 deg C", "Fbase", "Compressibility at 15 deg C°", () => fBase(), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Correction Factors between 60 deg F and 15 deg C", "cpl_0", "Cpl at 15 deg C", () => cplAt15C(), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Correction Factors between 60 deg F and 15 deg C", "ctpl_0", "Ctpl at 15 deg C", () => ctplAt15C(), false, new UTScalar(), ScalarUnits.Scalar);

			AddOutput("Volume and Mass Calculations", "Ctl60dsMS", "Ctl correcting ρ60 to Densitometer Temperature", () => (double)GetOutput("ctl").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtldMS", "Ctl at Densitometer", () => (double)GetOutput("Ctl60dsMS").OutputUnit / GetOutput("ctl_60").OutputUnit[TemperatureUnits.Celcius], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "FdMS", "Compressibility at Densitometer", () => (double)GetOutput("F").OutputUnit, false, new UTPressure(), PressureUnits.psig);
			AddOutput("Volume and Mass Calculations", "CpldMS", "Cpl at Densitometer", () => (double)GetOutput("cpl").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtpldMS", "Ctpl at Densitometer", () => (double)GetOutput("CtldMS").OutputUnit * (double)GetOutput("CpldMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			// Scales the solver density rho60 by the combined 15 deg C factor ctpl_0.
			AddOutput("Volume and Mass Calculations", "ρbase_C", "Standard Density at 15 deg C", () => (double)GetOutput("rho60").OutputUnit * (double)GetOutput("ctpl_0").OutputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
			// CtpldMS is rounded to five decimals (Math.Round, ties to even) before multiplying.
			// For example, 0.987654321 becomes 0.98765, and 3600 m3 gives 3555.54 m3. GSVolSL,
			// pmSL and ρmMSL use the same rounding.
			AddOutput("Volume and Mass Calculations", "GSVolMS", "Volume at 15 deg C", () => (double)GetInput("gUVol").InputUnit * Math.Round((double)GetOutput("CtpldMS").OutputUnit, 5), false, new UTVolume(), VolumeUnits.m3);
			AddOutput("Volume and Mass Calculations", "mo_netMS", "Net Oil Mass at Densitometer", () => mo_netMS(), false, new UTMass(), MassUnits.Kg);
			// Net oil standard volume: net oil mass divided by the pure-oil density at 15 deg C.
			AddOutput("Volume and Mass Calculations", "Vref_netMS", "Net Oil Standard Volume", () => (double)GetOutput("mo_netMS").OutputUnit / (double)GetIntermediate("rhoref_o_pure15").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			// Water mass by difference: total mass gUVol * rhod minus net oil mass. With the
			// defaults 3600 m3 and 681.0305 kg/m3, the total is 2,451,709.8 kg.
			AddOutput("Volume and Mass Calculations", "mwatDMS", "Water Mass at Densitometer", () => (double)GetInput("gUVol").InputUnit * (double)GetInput("rhod").InputUnit - (double)GetOutput("mo_netMS").OutputUnit, false, new UTMass(), MassUnits.Kg);
			// Divides by the raw pref_water input; Vref_watSL and VrefwatMSL divide by the
			// range-checked rhoref_wat.
			AddOutput("Volume and Mass Calculations", "Vref_watMS", "Water Standard Volume", () => (double)GetOutput("mwatDMS").OutputUnit / (double)GetInput("pref_water").InputUnit, false, new UTVolume(), VolumeUnits.m3);
			AddOutput("Volume and Mass Calculations", "Ctl60msSL", "Ctl correcting ρ60 to Meter Temperature", () => Ctl60msSL(), false, new UTScalar(), ScalarUnits.Scalar);
			// Divides the meter Ctl by ctl_60 read in Celsius, the same pattern CtldMS uses at the
			// densitometer.
			AddOutput("Volume and Mass Calculations", "CtlmSL", "Ctl at Meter", () => (double)GetOutput("Ctl60msSL").OutputUnit / GetOutput("ctl_60").OutputUnit[TemperatureUnits.Celcius], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "FmSL", "Compressibility at Meter", () => FmSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CplmSL", "Cpl at Meter", () => CplmSL(), false, new UTScalar(), ScalarUnits.Scalar);
			// Product of the meter temperature and pressure factors; both GSVolSL and pmSL use it.
			AddOutput("Volume and Mass Calculations", "CtplmSL", "Ctpl at Meter", () => (double)GetOutput("CtlmSL").OutputUnit * (double)GetOutput("CplmSL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "ρmSL", "Line density", () => pmSL(), false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Volume and Mass Calculations", "GSVolSL", "Volume at 15 deg C", () => GSVolSL(), false, new UTVolume(), VolumeUnits.m3);
			// CpowSL through rhoref_o_pure_2 expose MS intermediates under standard-to-line names
			// and compute nothing new.
			AddOutput("Volume and Mass Calculations", "CpowSL", "Correction factor for the effect of pressure on oil at WIO Analyser", () => (double)GetIntermediate("CpowMS").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddOutput("Volume and Mass Calculations", "CtowSL", "Correction factor for the effect of temperature on oil at WIO Analyser", () => (double)GetIntermediate("CtowMS").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtpowSL", "Correction factor for the effect of P&T on oil at WIO Analyser", () => (double)GetIntermediate("CtpowMS").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
			AddOutput("Volume and Mass Calculations", "Cto_60SL", "Correction factor for the effect of temperature on oil at 15 deg C", () => (double)GetIntermediate("Cto60").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "rhoref_o_pure_2", "Pure oil reference density at 60 deg F", () => (double)GetIntermediate("rhoref_o_pure").OutputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
			// Gross volume times oil fraction (1 - WLSL) times oil line density; see mo_netSL().
			AddOutput("Volume and Mass Calculations", "mo_netSL", "Net Oil Mass at Meter", () => mo_netSL(), false, new UTMass(), MassUnits.Kg);
			AddOutput("Volume and Mass Calculations", "Vref_netSL", "Net Oil Standard Volume", () => (double)GetOutput("mo_netSL").OutputUnit / (double)GetIntermediate("rhoref_o_pure15_2").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			// Water mass at meter by difference: gUVol * rhomix_lineSL - mo_netSL.
			AddOutput("Volume and Mass Calculations", "mwatLSL", "Water Mass at Meter", () => (double)GetInput("gUVol").InputUnit * (double)GetIntermediate("rhomix_lineSL").OutputUnit - (double)GetOutput("mo_netSL").OutputUnit, false, new UTMass(), MassUnits.Kg);
			AddOutput("Volume and Mass Calculations", "Vref_watSL", "Water Standard Volume", () => (double)GetOutput("mwatLSL").OutputUnit / (double)GetOutput("rhoref_wat").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			// VwatL turns that water mass into volume at the meter using rhowatl. mo_netL
			// subtracts it from gUVol, and its result is registered in m3.
			AddOutput("Volume and Mass Calculations", "VwatL", "Water Volume at Meter", () => (double)GetOutput("mwatLSL").OutputUnit / (double)GetOutput("rhowatl").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			AddOutput("Volume and Mass Calculations", "mo_netL", "Net Oil Volume at Meter", () => (double)GetInput("gUVol").InputUnit - (double)GetOutput("VwatL").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			// The MSL densitometer outputs repeat the MS formulas under their own keys.
			AddOutput("Volume and Mass Calculations", "Ctl60dsMSL", "Ctl correcting ρ60 to Densitometer Temperature", () => (double)GetOutput("ctl").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtldMSL", "Ctl at Densitometer", () => (double)GetOutput("Ctl60dsMSL").OutputUnit / GetOutput("ctl_60").OutputUnit[TemperatureUnits.Celcius], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "FdMSL", "Compressibility at Densitometer", () => (double)GetOutput("F").OutputUnit, false, new UTPressure(), PressureUnits.psig);
			AddOutput("Volume and Mass Calculations", "CpldMSL", "Cpl at Densitometer", () => (double)GetOutput("cpl").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtpldMSL", "Ctpl at Densitometer", () => (double)GetOutput("CtldMSL").OutputUnit * (double)GetOutput("CpldMSL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			// Ctl60msMSL and CplmMSL call the same helpers as Ctl60msSL and CplmSL, whereas FmMSL
			// calls CtpowSL instead of FmSL.
			AddOutput("Volume and Mass Calculations", "Ctl60msMSL", "Ctl correcting ρ60 to Meter Temperature", () => Ctl60msSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtlmMSL", "Ctl at Meter", () => (double)GetOutput("Ctl60msMSL").OutputUnit / GetOutput("ctl_60").OutputUnit[TemperatureUnits.Celcius], false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "FmMSL", "Compressibility at Meter", () => CtpowSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CplmMSL", "Cpl at Meter", () => CplmSL(), false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "CtplmMSL", "Ctpl at Meter", () => (double)GetOutput("CtlmMSL").OutputUnit * (double)GetOutput("CplmMSL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			// Ctpl60mMSL multiplies the meter Ctl, taken before division by ctl_60, by CplmMSL.
			// ρmMSL rounds it to five decimals and applies it to rho60.
			AddOutput("Volume and Mass Calculations", "Ctpl60mMSL", "Ctpl correcting ρ60 to Meter Temperature", () => (double)GetOutput("Ctl60msMSL").OutputUnit * (double)GetOutput("CplmMSL").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Volume and Mass Calculations", "ρbase_C2", "Standard Density at 15 deg C", () => 694.37426277082, false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Volume and Mass Calculations", "ρmMSL", "Line density", () => (double)GetOutput("rho60").OutputUnit * Math.Round((double)GetOutput("Ctpl60mMSL").OutputUnit, 5), false, new UTDensity(), DensityUnits.Kgperm3);
			// GSVolMSL copies GSVolMS. GLVolMSL divides it by CtplmMSL, for example 3555.54 / 0.99
			// ≈ 3591.45 m3.
			AddOutput("Volume and Mass Calculations", "GSVolMSL", "Volume at 15 deg C", () => (double)GetOutput("GSVolMS").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			AddOutput("Volume and Mass Calculations", "GLVolMSL", "Volume at Line Conditions", () => (double)GetOutput("GSVolMSL").OutputUnit / (double)GetOutput("CtplmMSL").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			AddOutput("Volume and Mass Calculations", "ρrefopure3", "Pure oil reference density at 60 deg F", () => (double)GetIntermediate("rhoref_o_pure").OutputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Volume and Mass Calculations", "rhoref_o_pure15_3", "Pure oil reference density at 15 deg C", () => (double)GetIntermediate("rhoref_o_pure15").OutputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
			// ρmixLMSL, mod_netMSL and momnetMSL are computed by the helpers below.
			AddOutput("Volume and Mass Calculations", "ρmixLMSL", "Mixed density al line conditions", () => ρmixLMSL(), false, new UTDensity(), DensityUnits.Kgperm3);
			AddOutput("Volume and Mass Calculations", "mod_netMSL", "Net Oil Mass at Densitometer", () => mod_netMSL(), false, new UTMass(), MassUnits.Kg);
			AddOutput("Volume and Mass Calculations", "VrefnetMSL", "Net Oil Standard Volume", () => (double)GetOutput("mod_netMSL").OutputUnit / (double)GetOutput("rhoref_o_pure15_3").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			// Calls mo_netMS() directly, which yields the same number as the mo_netMS output.
			AddOutput("Volume and Mass Calculations", "mwatDMSL", "Water Mass at Densitometer", () => (double)GetInput("gUVol").InputUnit * (double)GetInput("rhod").InputUnit - mo_netMS(), false, new UTMass(), MassUnits.Kg);
			AddOutput("Volume and Mass Calculations", "VrefwatMSL", "Water Standard Volume", () => (double)GetOutput("mwatDMSL").OutputUnit / (double)GetOutput("rhoref_wat").OutputUnit, false, new UTVolume(), VolumeUnits.m3);
			AddOutput("Volume and Mass Calculations", "momnetMSL", "Net Oil Mass at Meter", () => momnetMSL(), false, new UTMass(), MassUnits.Kg);
			// Water mass at meter by difference from the mixed line density ρmixLMSL and the meter
			// oil mass momnetMSL.
			AddOutput("Volume and Mass Calculations", "mwatLMSL", "Water Mass at Meter", () => (double)GetInput("gUVol").InputUnit * (double)GetOutput("ρmixLMSL").OutputUnit - (double)GetOutput("momnetMSL").OutputUnit, false, new UTMass(), MassUnits.Kg);
		}

        /// <summary>
        /// Net oil mass at meter: gUVol * (1 - WLMSL) * oil line density, where oil line density is
        /// the 15 deg C pure-oil density times the meter temperature and pressure factors. For
        /// example, 3600 m3, WLMSL 0.2 and 700 kg/m3 give 3600 * 0.8 * 700 = 2,016,000 kg; a WLMSL
        /// of 1 gives zero.
        /// </summary>
        private double momnetMSL()
        {
            double gUVol = (double)GetInput("gUVol").InputUnit;
            double WLMSL = (double)GetIntermediate("WLMSL").OutputUnit;
            double rhoref_o_pure15_3 = (double)GetOutput("rhoref_o_pure15_3").OutputUnit;
            double CtolMSL = (double)GetIntermediate("CtolMSL").OutputUnit;
            double CpolMSL = (double)GetIntermediate("CpolMSL").OutputUnit;
            return gUVol * (1.0 - WLMSL) * (rhoref_o_pure15_3 * CtolMSL * CpolMSL);
        }

        /// <summary>
        /// Same form at the densitometer, using WdMSL and the densitometer factors. The local
        /// rhoref_o_pure15 holds the rhoref_o_pure15_3 output, a copy of the intermediate.
        /// </summary>
        private double mod_netMSL()
        {
            double gUVol = (double)GetInput("gUVol").InputUnit;
            double WdMSL = (double)GetIntermediate("WdMSL").OutputUnit;
            double rhoref_o_pure15 = (double)GetOutput("rhoref_o_pure15_3").OutputUnit;
            double CtodMSL = (double)GetIntermediate("CtodMSL").OutputUnit;
            double CpodMSL = (double)GetIntermediate("CpodMSL").OutputUnit;
            return gUVol * (1.0 - WdMSL) * (rhoref_o_pure15 * CtodMSL * CpodMSL);
        }

        /// <summary>
        /// Line mixture density: the water-fraction-weighted sum of water density (rhoref_wat *
        /// Ctwl * Cpwl) and oil density at the meter. For example, WLMSL 0.2, water 1000 and oil
        /// 700 give 0.2 * 1000 + 0.8 * 700 = 760 kg/m3. A fraction of 0 gives pure oil and 1 gives
        /// pure water.
        /// </summary>
        private double ρmixLMSL()
        {
            double rhoref_wat = (double)GetOutput("rhoref_wat").OutputUnit;
            double Ctwl = (double)GetOutput("Ctwl").OutputUnit;
            double Cpwl = (double)GetOutput("Cpwl").OutputUnit;
            double WLMSL = (double)GetIntermediate("WLMSL").OutputUnit;
            double rhoref_o_pure15_3 = (double)GetOutput("rhoref_o_pure15_3").OutputUnit;
            double CtolMSL = (double)GetIntermediate("CtolMSL").OutputUnit;
            double CpolMSL = (double)GetIntermediate("CpolMSL").OutputUnit;

            return rhoref_wat * Ctwl * Cpwl * WLMSL + rhoref_o_pure15_3 * CtolMSL * CpolMSL * (1.0 - WLMSL);
        }

        /// <summary>
        /// Water fraction at the meter. With the In-line analyser, ww is used as is. Otherwise, a
        /// positive ww carries the reference fraction to meter conditions through the ratio of
        /// water to oil factors, and ww at or below 0 gives 0. WrefMSL and WrefSL both copy WrefMS,
        /// so with all factors at 1, a Wref of 0.2 gives 1 / (1 + 0.8 / 0.2) = 0.2.
        /// </summary>
        private double WLMSL()
        {
            double ww = (double)GetInput("ww").InputUnit;
            bool inLineBool = GetOptionGroup("WIO").GetOption("InLine").BoolValue;
            double WrefMSL = (double)GetIntermediate("WrefMSL").OutputUnit;
            double WrefSL = (double)GetIntermediate("WrefSL").OutputUnit;
            double Cpwl = (double)GetOutput("Cpwl").OutputUnit;
            double Ctwl = (double)GetOutput("Ctwl").OutputUnit;
            double CpolMSL = (double)GetIntermediate("CpolMSL").OutputUnit;
            double CtolsMSL = (double)GetIntermediate("CtolsMSL").OutputUnit;
            if ((ww > 0) && inLineBool == false) {
                return 1.0 / (1.0 + (1.0 - WrefMSL) * ((Cpwl * Ctwl) / (WrefSL * CpolMSL * CtolsMSL)));
            } else if (inLineBool == true) {
                return ww;
            }
            else
            {   return 0.0;     }
        }

		/// <summary>
		/// Oil pressure factor at the meter: 1 / (1 - 1e-4 * FomMSL * (pm - pe)), both pressures in
		/// bara. Equal pm and pe give exactly 1, and the factor rises above 1 as pm exceeds pe.
		/// </summary>
		private double CpolMSL()
		{
			double FomMSL = (double)GetIntermediate("FomMSL").OutputUnit;
			double deltap = GetOutput("pm").OutputUnit[PressureUnits.bara] - GetOutput("pe").OutputUnit[PressureUnits.bara];
			return 1.0 / (1.0 - 0.0001 * FomMSL * deltap);
		}

        /// <summary>
        /// Standard-to-line counterpart of momnetMSL, using WLSL, rhoref_o_pure15_2 and the SL
        /// meter factors.
        /// </summary>
        private double mo_netSL()
        {
            double gUVol = (double)GetInput("gUVol").InputUnit;
            double WLSL = (double)GetIntermediate("WLSL").OutputUnit;
            double rhoref_o_pure15_2 = (double)GetIntermediate("rhoref_o_pure15_2").OutputUnit;
            double CtolSL = (double)GetIntermediate("CtolSL").OutputUnit;
            double CpolSL = (double)GetIntermediate("CpolSL").OutputUnit;
            return gUVol * (1.0 - WLSL) * (rhoref_o_pure15_2 * CtolSL * CpolSL);
        }

        /// <summary>
        /// Same weighted mix as ρmixLMSL, but with the SL fraction and factors. mwatLSL subtracts
        /// mo_netSL from gUVol times this density.
        /// </summary>
        private double rhomix_line()
        {
            double rhoref_wat = (double)GetOutput("rhoref_wat").OutputUnit;
            double Ctwl = (double)GetOutput("Ctwl").OutputUnit;
            double Cpwl = (double)GetOutput("Cpwl").OutputUnit;
            double WLSL = (double)GetIntermediate("WLSL").OutputUnit;
            double rhoref_o_pure15_2 = (double)GetIntermediate("rhoref_o_pure15_2").OutputUnit;
            double CtolSL = (double)GetIntermediate("CtolSL").OutputUnit;
            double CpolSL = (double)GetIntermediate("CpolSL").OutputUnit;

            return rhoref_wat * Ctwl * Cpwl * WLSL + rhoref_o_pure15_2 * CtolSL * CpolSL * (1.0 - WLSL);
        }

        /// <summary>
        /// Same selection as WLMSL, with WrefMS in both numerator and denominator. With unit
        /// factors the result equals WrefMS, and a larger Cpwl * Ctwl relative to CpolSL * CtolsSL
        /// lowers it.
        /// </summary>
        private double WLSL()
        {
            double ww = (double)GetInput("ww").InputUnit;
            bool inLineBool = GetOptionGroup("WIO").GetOption("InLine").BoolValue;       
            double WrefMS = (double)GetIntermediate("WrefMS").OutputUnit;
            double Cpwl = (double)GetOutput("Cpwl").OutputUnit;
            double Ctwl = (double)GetOutput("Ctwl").OutputUnit;
            double CpolSL = (double)GetIntermediate("CpolSL").OutputUnit;
            double CtolsSL = (double)GetIntermediate("CtolsSL").OutputUnit;
            if ((ww > 0) && inLineBool == false) {
                return 1.0 / (1.0 + (1.0 - WrefMS) * ((Cpwl * Ctwl) / (WrefMS * CpolSL * CtolsSL)));
            } else if (inLineBool == true) {
                return ww;
            }
            else
            {   return 0.0;     }
        }

		/// <summary>
		/// Exponential temperature factor from the meter offset deltatm2, with fc's [2,0] cell as
		/// the coefficient; an offset of 0 gives exp(0) = 1.
		/// </summary>
		private double CtolsSL()
		{
			double alpha60 = fc()[2, 0];
			double deltatm2 = (double)GetOutput("deltatm2").OutputUnit;

			return Math.Pow(Math.E, -alpha60 * deltatm2 * (1.0 + 0.8 * (alpha60 * (deltatm2 + delta60))));
		}

		/// <summary>
		/// Same form as CpolMSL, using FomSL.
		/// </summary>
		private double CpolSL()
		{
			double FomSL = (double)GetIntermediate("FomSL").OutputUnit;
			double deltap = GetOutput("pm").OutputUnit[PressureUnits.bara] - GetOutput("pe").OutputUnit[PressureUnits.bara] ;
			return 1.0 / (1.0 - 0.0001 * FomSL * deltap);
		}

		/// <summary>
		/// Exponential compressibility at meter temperature tmf68, with density from fc's rho60
		/// cell [0,2]. Density enters squared in the denominator, so a lower density raises the
		/// result.
		/// </summary>
		private double CtpowSL()
		{
			double tmf68 = (double)GetOutput("tmf68").OutputUnit;
			double rhos = fc()[0, 2];
			return Math.Pow(Math.E, -1.9947 + 0.00013427 * tmf68 + (793920 + 2326 * tmf68) / Math.Pow(rhos, 2));

		}

        /// <summary>
        /// Gross standard volume: gUVol times CtplmSL rounded to five decimals.
        /// </summary>
        private double GSVolSL()
        {
            double gUVol = (double)GetInput("gUVol").InputUnit;
            double CtplmSL = (double)GetOutput("CtplmSL").OutputUnit;
            return gUVol * Math.Round(CtplmSL, 5);
        }

        /// <summary>
        /// Line density from the standard density input. For example, 750 kg/m3 with CtplmSL
        /// 0.987654321 gives 750 * 0.98765 = 740.7375 kg/m3.
        /// </summary>
        private double pmSL()
        {
            double rhobasein = (double)GetInput("rhobasein").InputUnit;
            double CtplmSL = (double)GetOutput("CtplmSL").OutputUnit;
            return rhobasein * Math.Round(CtplmSL, 5);
        }

		/// <summary>
		/// Meter pressure factor from FmSL and (pm - pe) in bara, with the same 1e-4 scale as
		/// CpolSL.
		/// </summary>
		private double CplmSL()
		{
			double FmSL = (double)GetOutput("FmSL").OutputUnit;
			double p = GetOutput("pm").OutputUnit[PressureUnits.bara];
			double pe = GetOutput("pe").OutputUnit[PressureUnits.bara];
			return 1.0 / (1.0 - 0.0001 * FmSL * (p - pe));
			
		}

		/// <summary>
		/// Same exponential as CtpowSL, but the density comes from the rhos output, functionRho60's
		/// [0,2], instead of fc.
		/// </summary>
		private double FmSL()
		{
			double tmf68 = (double)GetOutput("tmf68").OutputUnit;
			double rhos = (double)GetOutput("rhos").OutputUnit;
			return Math.Pow(Math.E, -1.9947 + 0.00013427 * tmf68 + (793920 + 2326 * tmf68) / Math.Pow(rhos, 2));

		}

		/// <summary>
		/// Meter temperature factor from deltatm2, with functionRho60's [2,0] cell as coefficient;
		/// CtolsSL is the fc-based counterpart.
		/// </summary>
		private double Ctl60msSL()
		{
			double alpha60 = functionRho60()[2, 0];
			double deltatm2 = (double)GetOutput("deltatm2").OutputUnit;
			return Math.Pow(Math.E, -alpha60 * deltatm2 * (1.0 + 0.8 * (alpha60 * (deltatm2 + delta60))));
		}

		/// <summary>
		/// Net oil mass at the densitometer: gUVol * (1 - WdMS) * rhoref_o_pure15 * CtodMS *
		/// CpodMs. With ww at or below 0, WdMS is 0 and the whole gross volume counts as oil.
		/// </summary>
		private double mo_netMS()
		{
            double gUVol = (double)GetInput("gUVol").InputUnit;
            double WdMS = (double)GetIntermediate("WdMS").OutputUnit;
            double rhoref_o_pure15 = (double)GetIntermediate("rhoref_o_pure15").OutputUnit;
            double CtodMS = (double)GetIntermediate("CtodMS").OutputUnit;
            double CpodMs = (double)GetIntermediate("CpodMs").OutputUnit;

			return gUVol *(1.0 - WdMS) * (rhoref_o_pure15 * CtodMS * CpodMs);

		}

		/// <summary>
		/// Temperature factor at standard temperature from deltatb2 and fc's [2,0] cell. CtowMS and
		/// CtodMS divide by it, and rhoref_o_pure15 multiplies by it.
		/// </summary>
		private double Cto60()
		{
			double alpha60 = fc()[2, 0];
			double deltatb2 = (double)GetOutput("deltatb2").OutputUnit;
			return Math.Pow(Math.E, -alpha60 * deltatb2 * (1.0 + 0.8 * (alpha60 * (deltatb2 + delta60))));	
		}

		/// <summary>
		/// Searches for the pure-oil density that reproduces rhod once mixed with water fraction Wd
		/// at densitometer conditions. Each of 20 passes, with no early exit, clamps the trial
		/// density and picks K coefficients. It then derives alpha60, rho60 and F, evaluates
		/// factors at the analyser and densitometer, gets Wref from ww and Wd from Wref, and
		/// removes the water share from rhod to form the next trial density.
		/// </summary>
		private double[,] fc()
		{
			double alpha60 = 0.0;
			double K0 = 0.0;
			double K1 = 0.0;
			double K2 = 0.0;
			double rho60 = 0.0;
			double F = 0.0;
			double Cl = 0.0;
			double deltaC = 0.0;
			double Cpl = 0.0;
			double Ctpl = 0.0;
			double Ctpw = 0.0;
			double Cpw = 0.0;
			double Cww = 0.0;
			double rhomix15_w = 0.0;
			double rhomix15_d = 0.0;
			double Wref = 0.0;
			double Wd = 0.0;
			// The first trial density is the measured mixture density; every pass replaces it with
			// the water-free estimate computed at the end of the loop.
			double newRhoD = (double)GetInput("rhod").InputUnit;


			for (int iter = 1; iter <= 20; iter++ )
			{
				// Clamping happens at the top of each pass, so the value left by the final update
				// is returned unclamped.
				if ( newRhoD < Rho60min())
				{
					newRhoD = Rho60min();
                }
                else if (newRhoD > Rho60max)
                {
					newRhoD = Rho60max;
				}

				// The K inputs are reread each pass and kept unless a commodity branch below
				// matches; under UserDefined none matches. A density outside every band of the
				// chosen commodity also leaves the input values in force.
				K0 = (double)GetInput("K0").InputUnit;
				K1 = (double)GetInput("K1").InputUnit;
				K2 = (double)GetInput("K2").InputUnit;
				if (610.6 <= newRhoD && newRhoD < 1163.5 && GetOptionGroup("Commod_Gr").GetOption("CrudeOil").BoolValue == true)
				{
					K0 = 341.0957;
					K1 = 0.0;
					K2 = 0.0;
				}
				else if ( 837.3127 <= newRhoD && newRhoD <= 1163.5 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue == true )
				{
					K0 = 103.872;
					K1 = 0.2701;
					K2 = 0.0;
				}
				else if (787.5195 <= newRhoD && newRhoD < 838.3127 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue == true )
				{
					K0 = 330.301;
					K1 = 0.0;
					K2 = 0.0;
				}
				else if (770.352 < newRhoD && newRhoD < 787.8195 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue == true )
				{
					K0 = 1489.067;
					K1 = 0.0;
					K2 = -0.0018684;
				}
				else if (610.6 <= newRhoD && newRhoD < 770.352 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue == true )
				{
					K0 = 192.4571;
					K1 = 0.2438;
					K2 = 0.0;
				}
				else if (800.9 <= newRhoD && GetOptionGroup("Commod_Gr").GetOption("LubricatingOil").BoolValue == true )
				{
					K0 = 0.0;
					K1 = 0.34878;
					K2 = 0.0;
				}

				// alpha60 at the trial density. For crude, K1 and K2 are 0 and this reduces to
				// delta60/2 * K0/rho^2; at 700 kg/m3 that is about 0.0068749 * 0.00069611 ≈
				// 4.79e-6.
				alpha60 = delta60 / 2.0 * ((K0 / newRhoD + K1) * (1.0 / newRhoD) + K2);
				deltaC = (2.0 * K0 + K1 * newRhoD) / (K0 + (K1 + K2 * newRhoD) * newRhoD);
				// rho60 raises the trial density by a factor built from alpha60 and deltaC. F then
				// recomputes the coefficient from rho60 rather than from the trial density.
				rho60 = newRhoD * (1.0 + (Math.Pow(Math.E,alpha60 * (1.0 + 0.8 * alpha60))-1) / (1.0 + alpha60 * (1.0 + 1.6 * alpha60) * deltaC));
				F = (K0 / rho60 + K1) / rho60 + K2;

                double deltatwios = (double)GetOutput("deltatwio2").OutputUnit;

				// Cl uses the analyser offset deltatwio2 and Cpl the densitometer offset deltatd2,
				// both as exponentials in F that equal 1 at an offset of 0.
				Cl = Math.Pow(Math.E, F * -1.0 * deltatwios * (1.0 + 0.8 * F * (deltatwios + delta60)));
				double deltatds = (double)GetOutput("deltatd2").OutputUnit;
                Cpl = Math.Pow(Math.E,F * -1.0 * deltatds * (1.0 + 0.8 * F * (deltatds + delta60)));
                double tf68 = (double)GetOutput("twiof68").OutputUnit;
                // Ctpw and Ctpl are exponential compressibilities at the analyser and densitometer
                // Fahrenheit temperatures, evaluated with rho60.
                Ctpw = Math.Pow(Math.E, -1.9947 + 0.00013427 * tf68 + (793920 + 2326 * tf68) / Math.Pow(rho60, 2));
                double tf60algo = (double)GetOutput("tdf68").OutputUnit;
                Ctpl = Math.Pow(Math.E, -1.9947 + 0.00013427 * tf60algo + (793920 + 2326 * tf60algo) / Math.Pow(rho60, 2));
				// Cpw and Cww are pressure factors built from those compressibilities with a 1e-5
				// scale.
				Cpw = 1.0 / (1.0 - Math.Pow(10.0, -5.0) * Ctpw * (pwioi() - GetOutput("pe").OutputUnit[PressureUnits.bara]));
				Cww = 1.0 / (1.0 - Math.Pow(10.0, -5.0) * Ctpl * (GetInput("pdi").InputUnit[PressureUnits.psig] - GetOutput("pe").OutputUnit[PressureUnits.bara]));
				rhomix15_w = Cl * Cpw;
				rhomix15_d = Cpl * Cww;
                double ww = (double)GetInput("ww").InputUnit;
                
                double Cpww = (double)GetOutput("Cpww").OutputUnit;
                double Ctww = (double)GetOutput("Ctww").OutputUnit;
                double Cpwd = (double)GetOutput("Cpwd").OutputUnit;
                double Ctwd = (double)GetOutput("Ctwd").OutputUnit;
				// A positive ww yields water fractions. Otherwise both are set to 0, and the
				// update below only divides rhod by the densitometer oil factors.
				if ( ww > 0.0 )
				{
					// Wref carries the analyser ratio ww to reference conditions, and Wd carries
					// Wref to the densitometer. With every factor at 1 both equal ww; for example,
					// ww 0.2 gives 1 / (1 + 0.8 / 0.2) = 0.2.
					Wref = 1.0 / (1.0 + (1.0 - ww) * (Cpw * Cl / (ww * Cpww * Ctww)));
					Wd = 1.0 / (1.0 + (1.0 - Wref) * (Cpwd * Ctwd / (Wref * Cww * Cpl)));
				}
				else
				{
					Wref = 0.0;
					Wd = 0.0;

				}
				// Next trial density: subtract the water share Wd * rhowatd from rhod, scale by
				// 1/(1 - Wd) to an oil-only value, then divide by the densitometer oil factors.
				// For example, rhod 681.0305, Wd 0.2, rhowatd 999 and unit factors give (681.0305
				// - 199.8) / 0.8 ≈ 601.54, which the next pass clamps up to 610.6 for
				// non-lubricating commodities. Wd of exactly 1 makes 1/(1 - Wd) infinite.
				newRhoD = ((double)GetInput("rhod").InputUnit - Wd * (double)GetOutput("rhowatd").OutputUnit) * (1.0 / (1.0 - Wd)) / (Cpl * Cww);
			}

			// Layout by row: [0] alpha60, deltaC, rho60; [1] K0, K1, K2; [2] F, Cl, Cpl; [3] Ctpw,
			// Ctpl, Cpw; [4] Cww, rhomix15_w, rhomix15_d; [5] Wref, Wd, newRhoD. Every fc()[r, c]
			// lookup depends on these positions.
			return new double[,] {{alpha60, deltaC, rho60}, { K0, K1, K2 }, { F, Cl, Cpl }, { Ctpw, Ctpl, Cpw }, { Cww, rhomix15_w, rhomix15_d }, { Wref, Wd, newRhoD }};
        }

        /// <summary>
        /// Combined 15 deg C factor: ctl_60 read in Celsius times cpl_0.
        /// </summary>
        private double ctplAt15C()
        {
            double cl = GetOutput("ctl_60").OutputUnit[TemperatureUnits.Celcius];
            double cpl = (double)GetOutput("cpl_0").OutputUnit;
            
            return cl * cpl;

        }

        /// <summary>
        /// Pressure factor for zero pressure against pe; deltaP is -pe. A pe of 0 gives exactly 1,
        /// and a positive pe gives 1 / (1 + 1e-4 * Fbase * pe), just below 1.
        /// </summary>
        private double cplAt15C() {
            double fBase = (double)GetOutput("Fbase").OutputUnit;
            double deltaP = 0.0 - GetOutput("pe").OutputUnit[PressureUnits.bara];

            return 1.0 / (1.0 - 0.0001 * fBase * deltaP);
        }

		/// <summary>
		/// Exponential compressibility at tbf68 using the rhos output as density; same expression
		/// as FmSL, evaluated at another temperature.
		/// </summary>
		private double fBase()
		{
			double tbf68 = (double)GetOutput("tbf68").OutputUnit;
			double rhos = (double)GetOutput("rhos").OutputUnit;

			return Math.Pow(Math.E, -1.9947 + 0.00013427 * tbf68 + (793920 + 2326 * tbf68) / Math.Pow(rhos, 2));

		}

        /// <summary>
        /// Temperature factor at standard temperature from deltatb2 and functionRho60's [2,0] cell;
        /// same form as Cto60, but using the other solver.
        /// </summary>
        private double ctlAt15C()
        {
            double alpha60 = functionRho60()[2, 0];
            double deltatb2 = (double)GetOutput("deltatb2").OutputUnit;

            return Math.Pow(Math.E, -1.0 * alpha60 * deltatb2 * (1.0 + 0.8 * alpha60 * (deltatb2 + delta60)));
        }

        /// <summary>
        /// Newton-style search for the density newRhoD whose product with Cl * Cpl reproduces
        /// rho(). Each of 20 passes clamps the estimate, picks K coefficients and the Ctl
        /// multiplier used in Dt, and computes factors at the base or densitometer condition chosen
        /// by StandardToLine. It then takes a step bounded by the density limits.
        /// </summary>
        private double[,] functionRho60()
        {
            double alpha60 = 0.0;
            double deltaC = 0.0;
            double rho60 = 0.0;
            double K0 = 0.0;
            double K1 = 0.0;
            double K2 = 0.0;
            double F = 0.0;
            double Cl = 0.0;
            double Fp = 0.0;
            double Cpl = 0.0;
            double Ctpl = 0.0;
            double deltaRho = 0.0;
            double rhoDiff = 0.0;
            double Dt = 0.0;
            double Dp = 0.0;
            double Ctl = 0.0;
            double step = 0.0;
            // The starting estimate comes from rho(): rhobasein under StandardToLine, otherwise
            // rhod.
            double newRhoD = rho();

            for (int iter = 1; iter <= 20; iter++) {
                if (newRhoD < Rho60min()) {
                    newRhoD = Rho60min();
                } else if (newRhoD > Rho60max) {
                    newRhoD = Rho60max;
                }

                K0 = (double)GetInput("K0").InputUnit;
                K1 = (double)GetInput("K1").InputUnit;
                K2 = (double)GetInput("K2").InputUnit;
                // Ctl is reset each pass. If no branch matches (UserDefined, or a density outside
                // every band), it stays 0 and Dt vanishes.
                Ctl = 0.0;
                if (610.6 <= newRhoD && newRhoD < 1163.5 && GetOptionGroup("Commod_Gr").GetOption("CrudeOil").BoolValue) {
                    K0 = 341.0957;
                    K1 = 0.0;
                    K2 = 0.0;
                    Ctl = 2.0;
                } else if (837.3127 <= newRhoD && newRhoD <= 1163.5 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue) {
                    K0 = 103.872;
                    K1 = 0.2701;
                    K2 = 0.0;
                    Ctl = 1.3;
                } else if (787.5195 <= newRhoD && newRhoD < 838.3127 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue) {
                    K0 = 330.301;
                    K1 = 0.0;
                    K2 = 0.0;
                    Ctl = 2.0;
                } else if (770.352 < newRhoD && newRhoD < 787.8195 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue) {
                    K0 = 1489.067;
                    K1 = 0.0;
                    K2 = -0.0018684;
                    Ctl = 8.5;
                } else if (610.6 <= newRhoD && newRhoD < 770.352 && GetOptionGroup("Commod_Gr").GetOption("RefinedProducts").BoolValue) {
                    K0 = 192.4571;
                    K1 = 0.2438;
                    K2 = 0.0;
                    Ctl = 1.5;
                } else if (800.9 <= newRhoD && GetOptionGroup("Commod_Gr").GetOption("LubricatingOil").BoolValue) {
                    K0 = 0.0;
                    K1 = 0.34878;
                    K2 = 0.0;
                    Ctl = 1.0;
                }

                alpha60 = delta60 / 2.0 * ((K0 / newRhoD + K1) * (1.0 / newRhoD) + K2);
                deltaC = (2.0 * K0 + K1 * newRhoD) / (K0 + (K1 + K2 * newRhoD) * newRhoD);
                rho60 = newRhoD * (1.0 + (Math.Pow(Math.E, alpha60 * (1.0 + 0.8 * alpha60)) - 1) / (1.0 + alpha60 * (1.0 + 1.6 * alpha60) * deltaC));
                F = (K0 / rho60 + K1) / rho60 + K2;

                // StandardToLine switches both the temperature offset and the Fahrenheit
                // temperature to the base values; the other two options use the densitometer
                // values.
                double deltaTx = (double)(GetOptionGroup("Dens_Calc").GetOption("StandardToLine").BoolValue ? GetOutput("deltatb2").OutputUnit : GetOutput("deltatd2").OutputUnit);

                Cl = Math.Pow(Math.E, F * -1.0 * deltaTx * (1.0 + 0.8 * F * (deltaTx + delta60)));
                double tF68 = (double)(GetOptionGroup("Dens_Calc").GetOption("StandardToLine").BoolValue ? GetOutput("tbf68").OutputUnit : GetOutput("tdf68").OutputUnit);
                Fp = Math.Pow(Math.E, -1.9947 + 0.00013427 * tF68 + (793920 + 2326 * tF68) / Math.Pow(rho60, 2));
                // p() is 0 under StandardToLine, so Cpl there depends only on pe.
                Cpl = 1.0 / (1.0 - Math.Pow(10.0, -5.0) * Fp * (p() - GetOutput("pe").OutputUnit[PressureUnits.bara]));
                Ctpl = Cl * Cpl;
                // deltaRho is the residual rho() - newRhoD * Ctpl and serves as the convergence
                // test. rhoDiff is the same mismatch divided back to standard conditions, and
                // dividing it by (1 + Dt + Dp) gives the correction.
                deltaRho = rho() - newRhoD * Ctpl;
                rhoDiff = rho() / (Cl * Cpl) - newRhoD;
                Dt = Ctl * F * ((t() - 60.0) * (1.0 + 1.6 * F * (t() - 60.0)));
                Dp = 2.0 * Cpl * p() * Fp * (7.9392 + 0.02326 * t()) / Math.Pow(newRhoD, 2) * -1.0;
                double correction = rhoDiff / (1.0 + Dt + Dp);
                // The step is trimmed so the next estimate lands exactly on Rho60min() or Rho60max
                // when the full correction would overshoot. For example, at 620 kg/m3 with a
                // correction of -20, the step becomes 610.6 - 620 = -9.4 for non-lubricating
                // commodities.
                if (newRhoD + correction < Rho60min()) {
                    step = Rho60min() - newRhoD;
                } else if (newRhoD + correction > Rho60max) {
                    step = Rho60max - newRhoD;
                } else {
                    step = correction;
                }

                // Once the residual is below 1e-6 the estimate stops moving, but all 20 passes
                // still run. The returned step is the last one computed, even if it was not
                // applied.
                if (Math.Abs(deltaRho) >= 0.000001) {
                    newRhoD += step;
                }
            }

            // Layout by row: [0] alpha60, deltaC, rho60; [1] K0, K1, K2; [2] F, Cl, Fp; [3] Cpl,
            // Ctpl, deltaRho; [4] rhoDiff, Dt, Dp; [5] Ctl, step, newRhoD. The API 11.1.7 outputs,
            // ctlAt15C and Ctl60msSL index it by position.
            return new double[,] { { alpha60, deltaC, rho60 }, { K0, K1, K2 }, { F, Cl, Fp }, { Cpl, Ctpl, deltaRho }, { rhoDiff, Dt, Dp }, { Ctl, step, newRhoD } };
        }

        /// <summary>
        /// Observed density the solver must reproduce: the standard input under StandardToLine,
        /// otherwise the densitometer reading.
        /// </summary>
        private double rho()
        {
            return (double)(GetOptionGroup("Dens_Calc").GetOption("StandardToLine").BoolValue ? GetInput("rhobasein").InputUnit : GetInput("rhod").InputUnit);
        }

        /// <summary>
        /// Pressure for functionRho60: 0 under StandardToLine, otherwise the densitometer pressure
        /// pd in bara.
        /// </summary>
        private double p()
        {
            return (double)(GetOptionGroup("Dens_Calc").GetOption("StandardToLine").BoolValue? 0 : GetOutput("pd").OutputUnit[PressureUnits.bara]);
        }

        /// <summary>
        /// Temperature for the Dt and Dp terms: tb or td read in Kelvin, chosen by the same
        /// StandardToLine switch.
        /// </summary>
        private double t()
        {
            return (double)(GetOptionGroup("Dens_Calc").GetOption("StandardToLine").BoolValue ? GetOutput("tb").OutputUnit[TemperatureUnits.Kelvin] : GetOutput("td").OutputUnit[TemperatureUnits.Kelvin]);
        }

		/// <summary>
		/// Lower density bound for both solvers: 800.9 for lubricating oil, 610.6 otherwise. The
		/// lubricating branch starts at the same 800.9, so a clamped lubricating density always
		/// selects it.
		/// </summary>
		private double Rho60min()
		{
			return GetOptionGroup("Commod_Gr").GetOption("LubricatingOil").BoolValue ? 800.9 : 610.6;
		}

        /// <summary>
        /// Water density at one location: the range-checked reference density times that location's
        /// pressure and temperature factors. For example, 999.016 * 1.0005 * 0.9982 ≈ 997.72 kg/m3.
        /// </summary>
        private double rhowat(double cpw, double ctw)
        {
            return (double)GetOutput("rhoref_wat").OutputUnit * cpw * ctw;

        }

		/// <summary>
		/// Cubic in (t - 15) whose coefficients shift with salinity B. At exactly 15 every term
		/// vanishes and the factor is 1; just above 15 the negative linear term pulls it below 1.
		/// </summary>
		private double Ctwl(double tc90In)
		{
            double B = GetOutput("B").OutputUnit[FactorUnits.Decimal];
			return 1.0 - (1.8562*Math.Pow(10.0, -4.0) + 1.2882*Math.Pow(10.0, -5) * B) * (tc90In - 15) - (4.1151 * Math.Pow(10.0, -6) - 1.4464 * Math.Pow(10.0, -7) * B) * Math.Pow(tc90In - 15,2) + (7.1926 * Math.Pow(10.0, -9) - 1.3085 * Math.Pow(10.0, -10) * B) * Math.Pow(tc90In - 15, 3);

		}
			

		/// <summary>
		/// Salinity from the reference water density: (rhoref_wat - 999) / 7.2. Because rhoref_wat
		/// lies in (998, 1001), B stays between about -0.139 and 0.278; the 999.016 default gives
		/// about 0.00222.
		/// </summary>
		private double B()
		{
			double rhowater = (double)GetOutput("rhoref_wat").OutputUnit;
			return (rhowater - 999.0) / 7.2;

		}


		/// <summary>
		/// Pressure factor 1 / (1 - fw * p). A p of 0 gives 1, and fw 4.67e-5 at 10 barg gives
		/// about 1.000467; fw * p of exactly 1 divides by zero.
		/// </summary>
		private double Cpw(double fwIn, double pIn)
		{
			return 1.0 / (1.0 - fwIn * pIn);
		}

		/// <summary>
		/// Water compressibility as the reciprocal of a cubic in Celsius temperature. At 15 the
		/// denominator is 19690 + 2127 - 435.15 + 19.80 ≈ 21401.6, so Fw ≈ 4.673e-5.
		/// </summary>
		private double Fw(double c90In)
		{
			return 1.0 / (19690 + 141.8 * c90In - 1.934 * Math.Pow(c90In, 2) + 0.005866 * Math.Pow(c90In, 3));
            
		}

        /// <summary>
        /// Returns six values for one Celsius input: [0] its Fahrenheit conversion, [1] D, [2] the
        /// polynomial correction dtov68, [3] the corrected Celsius temperature, [4] its Fahrenheit
        /// form, and [5] that Fahrenheit value minus 60.0068749. For 15 deg C, [0] is 59, D is
        /// about 0.0238, the correction is a few thousandths of a degree, and [5] is close to -1.
        /// </summary>
        private double[] IPTS68TemperatureCorrection(double c90In)
        {
            double taov = new UTTemperature().Convert(c90In, TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit);
            double D = new UTTemperature().Convert(taov, TemperatureUnits.Fahrenheit, TemperatureUnits.Celcius) / 630.0;
            // Horner evaluation of an eighth-degree polynomial in D with no constant term, so a D
            // of 0 gives a correction of 0.
            double dtov68 = (-0.148759 + (-0.267408 + (1.08076 + (1.269056 + (-4.089591 + (-1.871251 + (7.438081 - 3.536296 * D) * D) * D) * D) * D) * D) * D) * D;
            double td = new UTTemperature().Convert(taov, TemperatureUnits.Fahrenheit, TemperatureUnits.Celcius) - dtov68;
            double tfahr = 1.8 * td + 32;
            double delta = tfahr - 60.0068749;
            return new double[] { taov, D, dtov68, td, tfahr, delta };
        }

        /// <summary>
        /// Analyser temperature in Celsius; feeds the twio output and the six analyser IPTS-68
        /// outputs.
        /// </summary>
        private double twioi()
        {
            return GetInput("tanalyser").InputUnit[TemperatureUnits.Celcius];

        }
		/// <summary>
		/// Analyser pressure read in psig, used by the pwio output and directly in fc's Cpw term.
		/// </summary>
		private double pwioi()
		{
            return GetInput("panalyser").InputUnit[PressureUnits.psig];
		}

        #endregion
    }
}
