/*
 * Estimates the measurement uncertainty of a wet gas venturi meter for four results: uncorrected
 * mass flow, corrected mass flow, gas standard volume flow and energy flow. Flow values come from
 * a wrapped C026 calculation. GetC026Outputs loads it either from this calculation's own inputs
 * and options or from a perturbed array used for sensitivity work. BlockCalculations combines
 * those values with per-input uncertainties, divisors and sensitivities through
 * CommonFunctions.Fun_Comb_Unc. The uncorrected flow uses analytic sensitivities and the corrected
 * flow uses central differences from CalculateSensitivity. Rows 0 to 3 of its jagged result feed
 * the registered outputs, rows 4 to 15 feed UpdateInputTable's budget tables, and
 * UpdateOutputTable reads the outputs back into one summary table.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Wet Gas Venturi
    /// </summary>
    public class B602 : UncertaintyCalculation
    {
        /// <summary>
        /// The title of the calculation.
        /// </summary>
        public new const string CalcTitle = "Wet Gas Venturi";

        /// <summary>
        /// All object versions are found here. In the General information / revisions and version information page in 'Mitevik.UncertaintyPlus/HomeView'
        /// </summary>
        public new const int CalcRevision = 1;

        /// <summary>
        /// In the General information / revisions and version information page in 'Mitevik.UncertaintyPlus/HomeView'
        /// </summary>
        public new const string CalcLastModified = "26/02/2016";

        /// <summary>
        /// Divisor for the standard density uncertainty when the standard volume flow uncertainty
        /// is combined; it sits beside the coverage factor in betaQsdiv.
        /// </summary>
        private const double K006 = 2.0;
        /// <summary>
        /// Divisor for the calorific value uncertainty in the energy flow combination; it sits
        /// beside the coverage factor in rl.
        /// </summary>
        private const double K008 = 2.0;
        /// <summary>
        /// One C026 instance is reused for every flow evaluation. GetC026Outputs rewrites the
        /// options and inputs it feeds on each call, so a result follows the latest call's
        /// arguments. The options set in the constructor stay as set.
        /// </summary>
        private readonly C026 _c026 = new C026();
        /// <summary>
        /// Coverage factor input, stored by InitInputs so BlockCalculations and UpdateOutputTable
        /// can read k directly. Both therefore need InitInputs to have run first.
        /// </summary>
        private Input _kfactor;

        /// <summary>
        /// Initializes a new instance of the <see cref="B602"/> class.
        /// </summary>
        public B602()
        {
            // The class's own type name is used as the uncertainty reference.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // The last-modified string is day-first, so it is parsed with the en-GB culture; a
            // month-first culture would reject it.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // Hands both table builders to the base class through these delegate properties;
            // UpdateOutputTableMetod is the base property's name as it stands.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Builds both tables at construction. This runs the whole BlockCalculations chain,
            // including every C026 evaluation in the sensitivity loop.
            UpdateInputTable();
            UpdateOutputTable();
            // Sets C026 modes that GetC026Outputs never touches. Only YearStandard, DischangeCoeff
            // and Temperature are rewritten per call, so these choices hold for every evaluation.
            _c026.GetOptionGroup("ExpansionFactor").GetOption("Calculated").Value = true;
            _c026.GetOptionGroup("nCalc").GetOption("Calculated").Value = true;
            _c026.GetOptionGroup("Eggy").GetOption("Include expansibility term").Value = false;
            // Water, methanol and condensate densities are set to user entered, matching the Rhow,
            // Rhom and Rhoc values GetC026Outputs writes on each call.
            _c026.GetOptionGroup("WaterDensity").GetOption("UserEntered").Value = true;
            _c026.GetOptionGroup("MethanolDensity").GetOption("UserEntered").Value = true;
            _c026.GetOptionGroup("CondensateDensity").GetOption("UserEntered").Value = true;
            _c026.GetOptionGroup("ConeAngle").GetOption("7").Value = true;
            _c026.GetOptionGroup("JouleThom").GetOption("Calculated").Value = true;
            // Last step of setting up C026, run after all of its options above are set.
            _c026.AllInputsToSiUnit();
        }

        /// <summary>
        /// Initializes the option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Calorific Value
            var calorificValue = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", true);
            // CalVal chooses the energy flow basis. Vol multiplies Qsv_g by CVvol, and Mass
            // multiplies the corrected mass flow by CVmass. Both BlockCalculations and the energy
            // budget table read it.
            calorificValue.AddOption("Vol", true, true, "Volume based");
            calorificValue.AddOption("Mass", false, true, "Mass based");
            // Discharge coefficient
            var dischargeCoeff = AddOptionGroup(OptionGroupType.Radio, "DischargeCoeff", "Discharge Coefficient");
            // Each DischargeCoeff option maps to a cdMethod code in BlockCalculations: UserEntered
            // is 0, then 1 to 4 in this order. For nominal runs its Id is also copied into C026's
            // DischangeCoeff group, so each Id must exist there as well.
            dischargeCoeff.AddNamedOption("UserEntered", "User entered", false);
            dischargeCoeff.AddNamedOption("ClassicalAsCast", "Classical venturi with 'as cast' convergent section",
                false);
            dischargeCoeff.AddNamedOption("ClassicalRoughWelded",
                "Classical venturi with rough welded sheet iron convergent section", false);
            dischargeCoeff.AddNamedOption("ClassicalMachined", "Classical venturi with machined convergent section",
                false);
            // For this option Fun_UCd derives the relative uncertainty from beta instead of using
            // a constant percentage.
            dischargeCoeff.AddNamedOption("VenturiNozzle", "Venturi Nozzle", true);
            // Temperature
            var temperature = AddOptionGroup(OptionGroupType.Radio, "Temperature", true);
            temperature.AddOption("Upstream", true);
            temperature.AddOption("Downstream");
            // Uncertainty in Wet Gas Correction
            var uncInWetGasCorr = AddOptionGroup(OptionGroupType.Radio, "WGC", "Uncertainty in Wet Gas Correction",
                true);
            // With User, the U_WGC input is the wet gas correction uncertainty. With Calculated,
            // BlockCalculations derives it from the correction factor F as (1/F − 1)/2.
            uncInWetGasCorr.AddOption("User", true, true, "User entered");
            uncInWetGasCorr.AddOption("Calculated");
            // Methanol Injection
            var methInj = AddOptionGroup(OptionGroupType.Radio, "Meth", "Methanol Injection", true);
            // Yes enables the four methanol inputs and adds their rows to the corrected mass flow
            // budget. No sends a methanol ratio of 0 to C026.
            methInj.AddOption("Yes");
            methInj.AddOption("No", true);
            // Standard
            var standard = AddOptionGroup(OptionGroupType.Radio, "YearStandard", "Standard", true);
            // The selected standard is forwarded by Id to C026's YearStandard group on every
            // evaluation.
            standard.AddOption("1991", true);
            standard.AddOption("2003");
        }

        /// <summary>
        /// Initializes the inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // Kept in _kfactor. Every Fun_Comb_Unc call and every summary row uses this k.
            _kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // The names given here are the keys used by every GetInput string lookup, including
            // those in GetC026Outputs, so a rename must be matched everywhere.
            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe data", "PipeTempCo", "Pipe temperature expansion coefficient", 0.000011, true,
                new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true, new UTTemperature(),
                TemperatureUnits.Celcius);
            AddInput("Venturi data", "VenturiDia", "Venturi throat diameter (d)", 180, true, new UTLength(),
                LengthUnits.mm);
            AddInput("Venturi data", "VenturiTempCo", "Venturi thermal expansion coefficient", 0.000016, true,
                new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Venturi data", "VenturiCalTemp", "Venturi calibration temperature", 20, true, new UTTemperature(),
                TemperatureUnits.Celcius);
            // The three mass ratios go to C026 as Psic, Psiw and Psim. Their uncertainties enter
            // the corrected mass flow budget with a √3 divisor.
            AddInput("Process data", "ConRatio", "Condensate to gas mass ratio", 0.05, true, new UTScalar(),
                ScalarUnits.Scalar);
            AddInput("Process data", "U_CGMR", "Uncertainty in condensate to gas mass ratio", 0.005, true,
                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "pcon", "Condensate density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "U_con", "Uncertainty in condensate density", 8, true, new UTDensity(),
                DensityUnits.Kgperm3);
            AddInput("Process data", "pwat", "Water density", 1020, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "U_wat", "Uncertainty in water density", 10, true, new UTDensity(),
                DensityUnits.Kgperm3);
            AddInput("Process data", "WaterRatio", "Water to gas mass ratio", 0, true, new UTScalar(),
                ScalarUnits.Scalar);
            AddInput("Process data", "U_WGMR", "Uncertainty in water to gas mass ratio", 0, true, new UTScalar(),
                ScalarUnits.Scalar);
            // The methanol inputs start inactive; InitActivations ties them to the Meth Yes
            // option.
            AddInput("Process data", "pmet", "Methanol density", 805, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "U_met", "Uncertainty in methanol density", 16, false, new UTDensity(),
                DensityUnits.Kgperm3);
            AddInput("Process data", "MethRatio", "Methanol to gas mass ratio", 0, false, new UTScalar(),
                ScalarUnits.Scalar);
            AddInput("Process data", "U_MGMR", "Uncertainty in methanol to gas mass ratio", 0, false, new UTScalar(),
                ScalarUnits.Scalar);
            AddInput("Process data", "u1", "Dynamic viscosity", 1.8E-02, true, new UTViscosity(),
                ViscosityUnits.cP);
            AddInput("Process data", "IsentEx", "Isentropic exponent", 1.3, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "g", "Gravity", 9.80665, true, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);
            // Read only when the WGC group is on User; otherwise the calculated value replaces it.
            AddInput("Uncertainty parameters", "U_WGC", "Uncertainty in wet gas correction", 2, false, new UTFactor(),
                FactorUnits.PerCent);
            // Drift and Computation are relative factors. BlockCalculations multiplies each by the
            // uncorrected flow to get a flow-rate uncertainty.
            AddInput("Uncertainty parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Computation", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            // Cd and U_Cdin are active only for a user-entered discharge coefficient. With any
            // other option, Fun_UCd does not read U_Cdin.
            AddInput("Discharge coefficient", "Cd", "Discharge Coefficient", 0, false, new UTScalar(),
                ScalarUnits.Scalar);
            AddInput("Discharge coefficient", "U_Cdin", "Uncertainty in discharge coefficient", 0, false, new UTFactor(),
                FactorUnits.PerCent);
            // These three terms are summed and added to the relative discharge coefficient
            // uncertainty in Fun_UCd, whichever method is chosen.
            AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true,
                new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true,
                new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/venturi alignment", 0, true,
                new UTFactor(), FactorUnits.PerCent);
            // The process values feed C026 directly, and their uncertainties feed the budgets.
            // Pressure and DiffPressure also set the expansibility uncertainty through their ratio
            // in Fun_U_e.
            AddInput("Prerequisites", "Pressure", 50, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Density", 41.6732638604414, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "StdDensity", "Standard density", 0.84148249, true, new UTStandardDensity(),
                StandardDensityUnits.Kgperm3);
            // CVvol and CVmass are used only for the energy flow, selected by the CalVal group.
            AddInput("Prerequisites", "CVvol", "Calorific Value (Volumetric)", 43.2699286, true, new UTEnergyPerStandardVolume(),
                EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "CVmass", "Calorific Value (Mass)", 51.4163181385905, true, new UTEnergyPerMass(),
                EnergyPerMassUnits.MJperKg);
            AddInput("Prerequisites", "UPress", "Uncertainty in pressure", 0.2505545, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "UDiffPress", "Uncertainty in differential pressure", 0.319705715, true,
                new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "UTemp", "Uncertainty in temperature", 0.46306047, true,
                new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "UDensity", "Uncertainty in density", 0.24823945, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "UStdDensity", "Uncertainty in standard density", 0.00110635, true,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "UVolCal", "Uncertainty in volumetric calorific value", 0.05691286, true,
                new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "UMassCal", "Uncertainty in mass calorific value", 0.06332791, true,
                new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
        }

        /// <summary>
        /// Initializes the constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initializes the intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Each intermediate reads one position of the GetC026Outputs array: 3 F, 4 Beta, 5 Cd,
            // 6 Epsilon. Each read runs a fresh nominal C026 evaluation with the current inputs.
            AddIntermediate("Calculation Parameters", "F", "Correction factor", () => GetC026Outputs(null)[3], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Calculation Parameters", "Beta", "Beta ratio", () => GetC026Outputs(null)[4], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Calculation Parameters", "Cd", "Discharge coefficient", () => GetC026Outputs(null)[5], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Calculation Parameters", "Epsilon", "Expansibility factor", () => GetC026Outputs(null)[6], true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Initializes the outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // Rows 0 to 3 of BlockCalculations are uncorrected mass, corrected mass, standard
            // volume and energy. Each row holds expanded absolute, expanded relative, standard
            // absolute and value. Every lambda calls BlockCalculations afresh, so reading all
            // sixteen outputs repeats the full calculation sixteen times.
            AddOutput("Outputs", "UncorrMassFlow", "Uncorrected mass flow rate", () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "UncorrMassStdAbsUnc", "Mass", () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "UncorrMassExpAbsUnc", "Mass", () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "UncorrMassExpRelUnc", "Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CorrMassFlow", "Corrected mass flow rate", () => BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "CorrMassStdAbsUnc", "Mass", () => BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "CorrMassExpAbsUnc", "Mass", () => BlockCalculations()[1][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "CorrMassExpRelUnc", "Mass", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "StdVolFlow", "Standard volume flow rate", () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdVolStdAbsUnc", "Mass", () => BlockCalculations()[2][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdVolExpAbsUnc", "Mass", () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdVolExpRelUnc", "Mass", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "EnergyFlow", "Energy flow rate", () => BlockCalculations()[3][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers);
            AddOutput("Outputs", "EnergyStdAbsUnc", "Mass", () => BlockCalculations()[3][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers);
            AddOutput("Outputs", "EnergyExpAbsUnc", "Mass", () => BlockCalculations()[3][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers);
            AddOutput("Outputs", "EnergyExpRelUnc", "Mass", () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Initializes the activations.
        /// </summary>
        protected override void InitActivations()
        {
            // Links options to the inputs they enable: methanol inputs with Meth Yes, U_WGC with
            // WGC User, and Cd with U_Cdin with a user-entered discharge coefficient.
            var methyes = GetOptionGroup("Meth").GetOption("Yes");
            methyes.Activates(GetInput("pmet"));
            methyes.Activates(GetInput("U_met"));
            methyes.Activates(GetInput("MethRatio"));
            methyes.Activates(GetInput("U_MGMR"));
            var user = GetOptionGroup("WGC").GetOption("User");
            user.Activates(GetInput("U_WGC"));
            var useren = GetOptionGroup("DischargeCoeff").GetOption("UserEntered");
            useren.Activates(GetInput("Cd"));
            useren.Activates(GetInput("U_Cdin"));
        }

        /// <summary>
        /// Performs the uncertainty calculations. There is one method for each output tab.
        /// </summary>
        /// <returns>The result from the uncertainty output tabs.</returns>
        private double[][] BlockCalculations()
        {
            // Passing no array makes GetC026Outputs use this calculation's own inputs and
            // discharge coefficient option, giving the nominal values that all the budgets centre
            // on.
            var printArray = GetC026Outputs();
            var UCorrmassflow = printArray[0];
            var UQsv = printArray[2];
            // Despite its name, mass holds C026's correction factor F (index 3), not a mass.
            var mass = printArray[3];
            var Beta = printArray[4];
            var Cd = printArray[5];
            var Expansibility = printArray[6];
            // The uncorrected flow is the dry corrected flow divided by F. For example, 10 kg/s
            // with F = 0.9 gives about 11.11 kg/s. All the uncorrected-flow terms scale with this
            // value.
            var drho = UCorrmassflow / mass;
            // Sum of the three additional discharge coefficient terms, added to the relative Cd
            // uncertainty inside Fun_UCd.
            var sumofAdditionUnc = (double) GetInput("StrLengths").InputUnit + (double) GetInput("PipeCircle").InputUnit +
                              (double) GetInput("Alignment").InputUnit;
            // 0 stands for user entered. It stays 0 when no other DischargeCoeff option is set,
            // and Fun_UCd then falls back to U_Cdin.
            var cdMethod = 0;

            if (GetOptionGroup("DischargeCoeff").GetOption("ClassicalAsCast").BoolValue)
            {
                cdMethod = 1;
            }
            else if (GetOptionGroup("DischargeCoeff").GetOption("ClassicalRoughWelded").BoolValue)
            {
                cdMethod = 2;
            }
            else if (GetOptionGroup("DischargeCoeff").GetOption("ClassicalMachined").BoolValue)
            {
                cdMethod = 3;
            }
            else if (GetOptionGroup("DischargeCoeff").GetOption("VenturiNozzle").BoolValue)
            {
                cdMethod = 4;
            }
            // Absolute Cd uncertainty: the method's relative value plus the additional terms,
            // times the nominal Cd from C026.
            var UCd = Fun_UCd(Cd, sumofAdditionUnc, (double) GetInput("U_Cdin").InputUnit, Beta, cdMethod);

            // Expansibility uncertainty from the Δp/P ratio, C026's expansibility and beta; see
            // Fun_U_e for a worked value.
            var UExpansibility = Fun_U_e((double) GetInput("Pressure").InputUnit, (double) GetInput("DiffPressure").InputUnit,
                Expansibility, Beta);

            // Diameter uncertainties are taken as constant fractions of the diameters: 0.07% of
            // the throat and 0.4% of the pipe.
            var V_int = 0.0007 * (double) GetInput("VenturiDia").InputUnit;
            var D_int = 0.004 * (double) GetInput("PipeDia").InputUnit;
            // U_comp comes from Drift and U_inst from Computation. In input they sit at index 7
            // and 6, matching the Drift and Computation rows of the first budget table.
            var U_comp = (double) GetInput("Drift").InputUnit * drho;
            var U_inst = (double) GetInput("Computation").InputUnit * drho;
            // The order must match Function_Sens_qm's result and the first table's rows: Cd,
            // expansibility, throat, pipe, Δp, density, computation, drift. The diameters are
            // multiplied by 1000 to match that table's mm labels, and Δp is read in mbar.
            var input = new double[]
                        {
                UCd, UExpansibility, V_int * 1000, D_int * 1000, GetInput("UDiffPress").InputUnit[PressureUUnits.mbar],
                        (double) GetInput("UDensity").InputUnit,
                        U_inst,
                        U_comp
                        };

            // All eight uncorrected-flow inputs use a divisor of 2.
            var inpdiv = new double[] {2, 2, 2, 2, 2, 2, 2, 2};
            // Analytic sensitivities, all evaluated around the uncorrected flow drho.
            var Sens_qm = Function_Sens_qm(drho, (double) GetInput("DiffPressure").InputUnit, (double) GetInput("Density").InputUnit,
                (double) GetInput("PipeDia").InputUnit, (double) GetInput("VenturiDia").InputUnit, Beta, Cd, Expansibility);
            // Combined uncertainty of the uncorrected flow; its first three elements become row 0
            // of the result.
            var Res_Single_corQm = CommonFunctions.Fun_Comb_Unc(input, inpdiv, Sens_qm, drho, (double) _kfactor.InputUnit);

            // The calculated wet gas correction uncertainty is a fraction equal to half the
            // relative size of the correction. For example, F = 0.9 gives (1.111 − 1)/2 ≈ 0.056.
            var WGC = (1 / mass - 1) / 2;
            // The user value replaces the calculated one only when WGC is set to User.
            if (GetOptionGroup("WGC").GetOption("User").BoolValue)
            {
                WGC = (double) GetInput("U_WGC").InputUnit;
            }

            // Turns the fractional uncertainty into a flow-rate uncertainty on the uncorrected
            // flow.
            var U_WGC = WGC * drho;

            // The methanol terms stay zero unless Meth is Yes. Their uncertainties then add
            // nothing, and CalculateSensitivity gives them sensitivity 0.
            var meth_unc = 0.0;
            var MGMR_unc = 0.0;
            var methratio = 0.0;

            if (GetOptionGroup("Meth").GetOption("Yes").BoolValue)
            {
                meth_unc = (double) GetInput("U_met").InputUnit;
                methratio = (double) GetInput("MethRatio").InputUnit;
                MGMR_unc = (double) GetInput("U_MGMR").InputUnit;
            }

            // Corrected-flow uncertainties, matched by position to X002div's nominal values and to
            // the array slots GetC026Outputs reads. The order is: Cd, pipe, throat, Δp,
            // temperature, pressure, density, condensate, water and methanol densities, the three
            // mass ratios, and the wet gas correction.
            var X002In = new[]
                         {
                UCd, D_int, V_int,
                        (double) GetInput("UDiffPress").InputUnit,
                        (double) GetInput("UTemp").InputUnit, (double) GetInput("UPress").InputUnit,
                        (double) GetInput("UDensity").InputUnit,
                        (double) GetInput("U_con").InputUnit, (double) GetInput("U_wat").InputUnit, meth_unc,
                        (double) GetInput("U_CGMR").InputUnit,
                        (double) GetInput("U_WGMR").InputUnit,
                        MGMR_unc, U_WGC
                        };
            // The first seven uncertainties are divided by 2. The last seven, covering liquid
            // densities, mass ratios and the wet gas correction, are divided by √3.
            var Q_div = new[] {2, 2, 2, 2, 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3)};

            // Nominal values around which C026 is perturbed. Cd is C026's own Cd, so the
            // user-entered Cd forced during perturbed runs starts from the same value. Index 13
            // holds F, which GetC026Outputs never reads.
            var X002div = new[]
                          {
                Cd, (double) GetInput("PipeDia").InputUnit, (double) GetInput("VenturiDia").InputUnit,
                        (double) GetInput("DiffPressure").InputUnit,
                        (double) GetInput("Temperature").InputUnit, (double) GetInput("Pressure").InputUnit,
                        (double) GetInput("Density").InputUnit,
                        (double) GetInput("pcon").InputUnit, (double) GetInput("pwat").InputUnit, (double) GetInput("pmet").InputUnit,
                        (double) GetInput("ConRatio").InputUnit,
                        (double) GetInput("WaterRatio").InputUnit, methratio, mass
                        };
            // Numerical sensitivities of Qmg_dry. X002div is changed in place during the loop and
            // each element is restored afterwards.
            var Sens_corQm = CalculateSensitivity(X002div, X002In, Q_div);

            // Combined around the dry corrected flow; becomes row 1 of the result and feeds the
            // standard volume and mass-based energy budgets.
            var Res_comb_cor_M = CommonFunctions.Fun_Comb_Unc(X002In, Q_div, Sens_corQm, UCorrmassflow, (double) _kfactor.InputUnit);

            // Standard volume budget: the corrected flow's expanded uncertainty, later divided by
            // k, and the standard density uncertainty, divided by K006.
            var corr_density = new[] {Res_comb_cor_M[0], (double) GetInput("UStdDensity").InputUnit};
            var betaQsdiv = new[] {(double) _kfactor.InputUnit, K006};
            // qs = qm/ρs, so the flow sensitivity is 1/ρs and the density term is qm/ρs². For
            // example, qm = 10 kg/s and ρs = 0.84148249 give about 1.188 and 14.12.
            var Sens_Qs = Fun_Sens_qs(UCorrmassflow, (double) GetInput("StdDensity").InputUnit);
            // Combined around C026's Qsv_g as the reported standard volume flow.
            var Res_comb_Qs = CommonFunctions.Fun_Comb_Unc(corr_density, betaQsdiv, Sens_Qs, UQsv, (double) _kfactor.InputUnit);

            double qs;
            double[] qv;
            double[] rl;
            double[] ur;

            // Energy flow is flow times calorific value. The flow uncertainty passed in is the
            // expanded one from the chosen path, so its divisor is k.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                qs = UQsv * (double)GetInput("CVvol").InputUnit;
                qv = new[] { Res_comb_Qs[0], GetInput("UVolCal").InputUnit[EnergyPerVolumeUnits.MJperm3] };
                rl = new[] {(double) _kfactor.InputUnit, K008};
                // Fun_Sens_qe returns CV then flow, the product-rule sensitivities in the same
                // order as qv.
                ur = Fun_Sens_qe(UQsv, GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.MJperm3]);
            }
            else
            {
                qs = UCorrmassflow * (double)GetInput("CVmass").InputUnit;
                qv = new[] { Res_comb_cor_M[0], GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg] };
                rl = new[] { (double)_kfactor.InputUnit, K008 };
                ur = Fun_Sens_qe(UCorrmassflow, GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg]);
            }

            // Combined on qs/1000. The returned elements are rescaled: the absolute ones by 1e6
            // and the relative one by 1000, while the value slot keeps qs itself.
            var resCombQe = CommonFunctions.Fun_Comb_Unc(qv, rl, ur, qs/1000.0, (double) _kfactor.InputUnit);

            // InitOutputs reads rows 0 to 3, and UpdateInputTable reads rows 4 to 15 at fixed
            // indices, so adding or reordering rows means updating both.
            return new[]
                   {
                new[]{Res_Single_corQm[0], Res_Single_corQm[1], Res_Single_corQm[2], drho},
                new[] {Res_comb_cor_M[0], Res_comb_cor_M[1], Res_comb_cor_M[2], UCorrmassflow},
                new[] {Res_comb_Qs[0], Res_comb_Qs[1], Res_comb_Qs[2], UQsv}, 
                new[] {resCombQe[0]*1000000, resCombQe[1]*1000, resCombQe[2]*1000000, qs},
                input, inpdiv, Sens_qm, X002In, Q_div, Sens_corQm, corr_density, betaQsdiv, Sens_Qs,
                qv, rl, ur
                   };
        }

        /// <summary>
        /// Updates the calculated values of the input table.
        /// </summary>
        private void UpdateInputTable()
        {
            #region SingleCorrMassFlow

            // One budget table per result. Each row holds symbol, name, expanded uncertainty,
            // distribution label, divisor, standard uncertainty (uncertainty/divisor),
            // sensitivity, and contribution (standard uncertainty × sensitivity).
            var dt1 = CommonFunctions.CreateInputTableAndColumns();
            var dt2 = CommonFunctions.CreateInputTableAndColumns();
            var dt3 = CommonFunctions.CreateInputTableAndColumns();
            var dt4 = CommonFunctions.CreateInputTableAndColumns();

            // Runs the full calculation once and reads its data rows by position.
            var printArray = BlockCalculations();
            // Result rows 4, 5 and 6: the uncorrected-flow uncertainties, their divisors and their
            // analytic sensitivities.
            var inputp1 = printArray[4];
            var units = printArray[5];

            var sensitiv = printArray[6];

            // Running sum of squared contributions; the closing row shows its square root.
            var sum = 0.0;

            var dr = dt1.NewRow();
            dr[0] = "U(Cd)";
            dr[1] = "Discharge coefficient";
            dr[2] = inputp1[0];
            dr[3] = "Normal";
            dr[4] = units[0];
            // Standard uncertainty is the entry divided by its divisor. For example, a Cd
            // uncertainty of 0.01 with divisor 2 gives 0.005.
            dr[5] = inputp1[0]/units[0];
            dr[6] = sensitiv[0];
            dr[7] = inputp1[0]/units[0]*sensitiv[0];
            dt1.Rows.Add(dr);
            sum += Math.Pow(inputp1[0]/units[0]*sensitiv[0], 2);

            dr = dt1.NewRow();
            dr[0] = "U(ε)";
            dr[1] = "Expansiblity factor";
            dr[2] = inputp1[1];
            dr[3] = "Normal";
            dr[4] = units[1];
            dr[5] = inputp1[1]/units[1];
            dr[6] = sensitiv[1];
            dr[7] = inputp1[1]/units[1]*sensitiv[1];
            dt1.Rows.Add(dr);
            sum += Math.Pow(inputp1[1]/units[1]*sensitiv[1], 2);

            dr = dt1.NewRow();
            dr[0] = "U(du)";
            dr[1] = "Venturi diameter";
            // These entries were multiplied by 1000 in BlockCalculations, which is why they carry
            // the mm label.
            dr[2] = inputp1[2] + " mm";
            dr[3] = "Normal";
            dr[4] = units[2];
            dr[5] = (inputp1[2]/units[2]) + " mm";
            dr[6] = sensitiv[2];
            dr[7] = inputp1[2]/units[2]*sensitiv[2];
            dt1.Rows.Add(dr);
            sum += Math.Pow(inputp1[2]/units[2]*sensitiv[2], 2);

            dr = dt1.NewRow();
            dr[0] = "U(Du)";
            dr[1] = "Pipe diameter";
            dr[2] = inputp1[3] + " mm";
            dr[3] = "Normal";
            dr[4] = units[3];
            dr[5] = (inputp1[3]/units[3]) + " mm";
            dr[6] = sensitiv[3];
            dr[7] = (inputp1[3]/units[3])*sensitiv[3];
            dt1.Rows.Add(dr);
            sum += Math.Pow((inputp1[3]/units[3])*sensitiv[3], 2);

            dr = dt1.NewRow();
            dr[0] = "U(Δp)";
            dr[1] = "Differential pressure";
            // This entry was read in mbar in BlockCalculations, matching the label and the 0.02
            // factor in Function_Sens_qm.
            dr[2] = inputp1[4] + " mbar";
            dr[3] = "Normal";
            dr[4] = units[4];
            dr[5] = (inputp1[4]/units[4]) + " mbar";
            dr[6] = sensitiv[4];
            dr[7] = (inputp1[4]/units[4])*sensitiv[4];
            dt1.Rows.Add(dr);
            sum += Math.Pow((inputp1[4]/units[4])*sensitiv[4], 2);

            var dL = (" " + EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dr = dt1.NewRow();
            dr[0] = "U(Den)";
            dr[1] = "Density";
            dr[2] = inputp1[5] + dL;
            dr[3] = "Normal";
            dr[4] = units[5];
            dr[5] = (inputp1[5]/units[5]) + dL;
            dr[6] = sensitiv[5];
            dr[7] = (inputp1[5]/units[5])*sensitiv[5];
            dt1.Rows.Add(dr);
            sum += Math.Pow((inputp1[5]/units[5])*sensitiv[5], 2);

            dL = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            dr = dt1.NewRow();
            dr[0] = "U(Comp)";
            dr[1] = "Computation";
            dr[2] = inputp1[6] + dL;
            dr[3] = "Normal";
            dr[4] = units[6];
            dr[5] = (inputp1[6]/units[6]) + dL;
            dr[6] = sensitiv[6];
            dr[7] = (inputp1[6]/units[6])*sensitiv[6];
            dt1.Rows.Add(dr);
            sum += Math.Pow((inputp1[6]/units[6])*sensitiv[6], 2);

            dL = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            dr = dt1.NewRow();
            dr[0] = "U(d)";
            dr[1] = "Drift";
            dr[2] = inputp1[7] + dL;
            dr[3] = "Normal";
            dr[4] = units[7];
            dr[5] = (inputp1[7]/units[7]) + dL;
            dr[6] = sensitiv[7];
            dr[7] = (inputp1[7]/units[7])*sensitiv[7];
            dt1.Rows.Add(dr);
            sum += Math.Pow((inputp1[7]/units[7])*sensitiv[7], 2);

            // Blank spacer row before the total.
            dr = dt1.NewRow();
            dt1.Rows.Add(dr);

            dr = dt1.NewRow();
            // Root sum of squares of the contributions, the combined standard uncertainty from
            // this table's rows.
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum);
            dt1.Rows.Add(dr);

            #endregion

            #region CorrMassFlow
            // Result rows 7, 8 and 9 follow X002In's order. Pipe (index 1) comes before throat
            // (index 2) here, the reverse of the first table.
            var inputp2 = printArray[7];
            var units2 = printArray[8];

            var Sens_comb_cor_M = printArray[9];
            // Reset so each table totals only its own rows.
            sum = 0;

            dr = dt2.NewRow();
            dr[0] = "U(Cd)";
            dr[1] = "Discharge coefficient";
            dr[2] = inputp2[0];
            dr[3] = "Normal";
            dr[4] = units2[0];
            dr[5] = (inputp2[0]/units2[0]);
            dr[6] = Sens_comb_cor_M[0];
            dr[7] = (inputp2[0]/units2[0])*Sens_comb_cor_M[0];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[0]/units2[0])*Sens_comb_cor_M[0], 2);

            dr = dt2.NewRow();
            dr[0] = "U(Du)";
            dr[1] = "Pipe diameter";
            // D_int is used unscaled here, unlike the first table, hence the m label.
            dr[2] = inputp2[1] + " m";
            dr[3] = "Normal";
            dr[4] = units2[1];
            dr[5] = (inputp2[1]/units2[1]) + " m";
            dr[6] = Sens_comb_cor_M[1];
            dr[7] = (inputp2[1]/units2[1])*Sens_comb_cor_M[1];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[1]/units2[1])*Sens_comb_cor_M[1], 2);

            dr = dt2.NewRow();
            dr[0] = "U(du)";
            dr[1] = "Venturi diameter";
            dr[2] = inputp2[2] + " m";
            dr[3] = "Normal";
            dr[4] = units2[2];
            dr[5] = (inputp2[2]/units2[2]) + " m";
            dr[6] = Sens_comb_cor_M[2];
            dr[7] = (inputp2[2]/units2[2])*Sens_comb_cor_M[2];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[2]/units2[2])*Sens_comb_cor_M[2], 2);

            dr = dt2.NewRow();
            dr[0] = "U(Δp)";
            dr[1] = "Differential pressure";
            dr[2] = inputp2[3] + " Pa";
            // Distribution labels are text only; the divisor actually applied comes from Q_div
            // through units2.
            dr[3] = "Rectangular";
            dr[4] = units2[3];
            dr[5] = (inputp2[3]/units2[3]) + " Pa";
            dr[6] = Sens_comb_cor_M[3];
            dr[7] = (inputp2[3]/units2[3])*Sens_comb_cor_M[3];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[3]/units2[3])*Sens_comb_cor_M[3], 2);

            dr = dt2.NewRow();
            dr[0] = "U(Temp)";
            dr[1] = "Temperature";
            dr[2] = inputp2[4] + " K";
            dr[3] = "Rectangular";
            dr[4] = units2[4];
            dr[5] = (inputp2[4]/units2[4]) + " K";
            dr[6] = Sens_comb_cor_M[4];
            dr[7] = (inputp2[4]/units2[4])*Sens_comb_cor_M[4];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[4]/units2[4])*Sens_comb_cor_M[4], 2);

            dr = dt2.NewRow();
            dr[0] = "U(Press)";
            dr[1] = "Pressure";
            dr[2] = inputp2[5] + " Pa";
            dr[3] = "Normal";
            dr[4] = units2[5];
            dr[5] = (inputp2[5]/units2[5]) + " Pa";
            dr[6] = Sens_comb_cor_M[5];
            dr[7] = (inputp2[5]/units2[5])*Sens_comb_cor_M[5];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[5]/units2[5])*Sens_comb_cor_M[5], 2);

            dL = (" " + EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dr = dt2.NewRow();
            dr[0] = "U(Den)";
            dr[1] = "Density";
            dr[2] = inputp2[6] + dL;
            dr[3] = "Normal";
            dr[4] = units2[6];
            dr[5] = (inputp2[6]/units2[6]) + dL;
            dr[6] = Sens_comb_cor_M[6];
            dr[7] = (inputp2[6]/units2[6])*Sens_comb_cor_M[6];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[6]/units2[6])*Sens_comb_cor_M[6], 2);

            dL = (" " + EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dr = dt2.NewRow();
            dr[0] = "U(con)";
            dr[1] = "Condensate density";
            dr[2] = inputp2[7] + dL;
            dr[3] = "Normal";
            dr[4] = units2[7];
            dr[5] = (inputp2[7]/units2[7]) + dL;
            dr[6] = Sens_comb_cor_M[7];
            dr[7] = (inputp2[7]/units2[7])*Sens_comb_cor_M[7];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[7]/units2[7])*Sens_comb_cor_M[7], 2);

            dL = (" " + EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dr = dt2.NewRow();
            dr[0] = "U(wat)";
            dr[1] = "Water density";
            dr[2] = inputp2[8] + dL;
            dr[3] = "Rectangular";
            dr[4] = units2[8];
            dr[5] = (inputp2[8]/units2[8]) + dL;
            dr[6] = Sens_comb_cor_M[8];
            dr[7] = (inputp2[8]/units2[8])*Sens_comb_cor_M[8];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[8]/units2[8])*Sens_comb_cor_M[8], 2);

            // Methanol rows appear only with Meth Yes. With No, their uncertainties are 0, so
            // leaving them out does not change the total.
            if (GetOptionGroup("Meth").GetOption("Yes").BoolValue)
            {
                double h291 = inputp2[9];
                dL = (" " + EnumHelper.GetDescription(DensityUnits.Kgperm3));
                dr = dt2.NewRow();
                dr[0] = "U(met)";
                dr[1] = "Methanol density";
                dr[2] = h291 + dL;
                dr[3] = "Rectangular";
                dr[4] = units2[9];
                dr[5] = (inputp2[9]/units2[9]) + dL;
                dr[6] = Sens_comb_cor_M[9];
                dr[7] = (inputp2[9]/units2[9])*Sens_comb_cor_M[9];
                dt2.Rows.Add(dr);
                sum += Math.Pow((inputp2[9]/units2[9])*Sens_comb_cor_M[9], 2);
            }

            var h274 = inputp2[10];
            dr = dt2.NewRow();
            dr[0] = "U(CGMR)";
            dr[1] = "CGMR";
            dr[2] = h274;
            dr[3] = "Rectangular";
            dr[4] = units2[10];
            dr[5] = (inputp2[10]/units2[10]);
            dr[6] = Sens_comb_cor_M[10];
            dr[7] = (inputp2[10]/units2[10])* Sens_comb_cor_M[10];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[10]/units2[10])*Sens_comb_cor_M[10], 2);

            var h277 = inputp2[11];
            dr = dt2.NewRow();
            dr[0] = "U(WGMR)";
            dr[1] = "WGMR";
            dr[2] = h277;
            dr[3] = "Rectangular";
            dr[4] = units2[11];
            dr[5] = (inputp2[11]/units2[11]);
            dr[6] = Sens_comb_cor_M[11];
            dr[7] = (inputp2[11]/units2[11])*Sens_comb_cor_M[11];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[11]/units2[11])*Sens_comb_cor_M[11], 2);

            if (GetOptionGroup("Meth").GetOption("Yes").BoolValue)
            {
                double h283 = inputp2[12];
                dr = dt2.NewRow();
                dr[0] = "U(MGMR)";
                dr[1] = "MGMR";
                dr[2] = h283;
                dr[3] = "Rectangular";
                dr[4] = units2[12];
                dr[5] = (inputp2[12]/units2[12]);
                dr[6] = Sens_comb_cor_M[12];
                dr[7] = (inputp2[12]/units2[12])*Sens_comb_cor_M[12];
                dt2.Rows.Add(dr);
                sum += Math.Pow((inputp2[12]/units2[12])*Sens_comb_cor_M[12], 2);
            }

            dL = (" " + EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dr = dt2.NewRow();
            // Wet gas correction row: its sensitivity is set to 1 in CalculateSensitivity and its
            // divisor is √3.
            dr[0] = "U(ϕ)";
            dr[1] = "Correction factor";
            dr[2] = inputp2[13] + dL;
            dr[3] = "Rectangular";
            dr[4] = units2[13];
            dr[5] = (inputp2[13]/units2[13]) + dL;
            dr[6] = Sens_comb_cor_M[13];
            dr[7] = (inputp2[13]/units2[13])*Sens_comb_cor_M[13];
            dt2.Rows.Add(dr);
            sum += Math.Pow((inputp2[13]/units2[13])*Sens_comb_cor_M[13], 2);

            dr = dt2.NewRow();
            dt2.Rows.Add(dr);

            dr = dt2.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum);
            dt2.Rows.Add(dr);
            #endregion

            #region qs

            // Rows 10, 11 and 12 hold values, divisors and sensitivities. By position, units3
            // holds the divisors [k, K006] and betaQsdiv holds Sens_Qs.
            var corr_density = printArray[10];
            var units3 = printArray[11];
            var betaQsdiv = printArray[12];

            sum = 0;

            dL = (EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dr = dt3.NewRow();
            dr[0] = "U(QMcorr)";
            dr[1] = "Mass flow rate";
            // The mass flow entry is the expanded uncertainty; dividing by k in the next column
            // gives the standard value.
            dr[2] = (corr_density[0]) + " " + dL;
            dr[3] = "Normal";
            dr[4] = units3[0];
            dr[5] = (corr_density[0]/units3[0]) + " " + dL;
            dr[6] = betaQsdiv[0];
            dr[7] = (corr_density[0]/units3[0])*betaQsdiv[0];
            dt3.Rows.Add(dr);
            sum += Math.Pow((corr_density[0]/units3[0])*betaQsdiv[0], 2);

            dL = (EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));
            dr = dt3.NewRow();
            dr[0] = "U(ps)";
            dr[1] = "Standard density";
            dr[2] = (corr_density[1]) + " " + dL;
            dr[3] = "Normal";
            dr[4] = units3[1];
            dr[5] = (corr_density[1]/units3[1]) + " " + dL;
            dr[6] = betaQsdiv[1];
            dr[7] = (corr_density[1]/units3[1])*betaQsdiv[1];
            dt3.Rows.Add(dr);
            sum += Math.Pow((corr_density[1]/units3[1])*betaQsdiv[1], 2);

            dr = dt3.NewRow();
            dt3.Rows.Add(dr);

            dr = dt3.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum);
            dt3.Rows.Add(dr);
            #endregion

            #region Ce

            // Rows 13, 14 and 15 are the energy budget's qv, rl and ur arrays.
            var longinp = printArray[13];
            var units4 = printArray[14];
            var Sens_Qe = printArray[15];
            sum = 0;

            var dLVol = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            var dLMass = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            dr = dt4.NewRow();
            // Labels follow CalVal, matching which flow BlockCalculations multiplied by the
            // calorific value.
            dr[0] = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "U(qs)" : "U(QMcorr)";
            dr[1] = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "Standard volume flow rate" : "Corrected mass flow rate";
            dr[2] = (longinp[0]) + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? dLVol : dLMass);
            dr[3] = "Normal";
            dr[4] = units4[0];
            dr[5] = (longinp[0]/units4[0]) + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? dLVol : dLMass);
            dr[6] = Sens_Qe[0];
            dr[7] = (longinp[0]/units4[0])*Sens_Qe[0];
            dt4.Rows.Add(dr);
            sum += Math.Pow((longinp[0]/units4[0])*Sens_Qe[0], 2);

            var dLCVpart = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue
                ? EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3)
                : EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));
            dr = dt4.NewRow();
            dr[0] = "U(CV)";
            dr[1] = "Calorific value";
            dr[2] = (longinp[1]) + dLCVpart;
            dr[3] = "Normal";
            dr[4] = units4[1];
            dr[5] = (longinp[1]/units4[1]) + dLCVpart;
            dr[6] = Sens_Qe[1];
            dr[7] = (longinp[1]/units4[1])*Sens_Qe[1];
            dt4.Rows.Add(dr);
            sum += Math.Pow((longinp[1]/units4[1])*Sens_Qe[1], 2);

            dr = dt4.NewRow();
            dt4.Rows.Add(dr);

            dr = dt4.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum);
            dt4.Rows.Add(dr);
            #endregion

            // The table order matches the four output results.
            var resultUncUncTables = new List<UncertaintyTable>
                                     {
                                         new UncertaintyTable {Name = "Uncorrected Mass Flow Rate", Table = dt1},
                                         new UncertaintyTable {Name = "Corrected Mass Flow Rate", Table = dt2},
                                         new UncertaintyTable {Name = "Gas Standard Volume Flow Rate", Table = dt3},
                                         new UncertaintyTable {Name = "Energy Flow Rate", Table = dt4}
                                     };
            // Replaces the whole set of budget tables at once.
            InputTables = resultUncUncTables;
        }

        /// <summary>
        /// Updates the calculated values of the output table.
        /// </summary>
        private void UpdateOutputTable()
        {
            // One summary row per result: symbol, name, value, standard absolute uncertainty,
            // distribution, k, expanded absolute and expanded relative uncertainty.
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();

            #region qm uncorr

            // Mass flows are shown in kg/h through the OutputUnit indexer, standard volume in m³/s
            // and energy in MJ/s.
            var dLMass = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);

            var dr = outputTable.NewRow();
            dr[0] = "qm uncorr";
            dr[1] = "Uncorrected mass flow rate";
            // Each cell converts through the indexer, then appends the unit text.
            dr[2] = GetOutput("UncorrMassFlow").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + dLMass;
            dr[3] = GetOutput("UncorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + dLMass;                          
            dr[4] = "Normal";
            dr[5] = (double) _kfactor.InputUnit;
            dr[6] = GetOutput("UncorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + dLMass;
            dr[7] = GetOutput("UncorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " " + "%";
            outputTable.Rows.Add(dr);
            #endregion

            #region qm

            dr = outputTable.NewRow();
            dr[0] = "qm";
            dr[1] = "Corrected mass flow rate";
            dr[2] = GetOutput("CorrMassFlow").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + dLMass;
            dr[3] = GetOutput("CorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + dLMass;
            dr[4] = "Normal";
            dr[5] = (double) _kfactor.InputUnit;
            dr[6] = GetOutput("CorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + dLMass;
            dr[7] = GetOutput("CorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " " + "%";
            outputTable.Rows.Add(dr);
            #endregion

            #region qs

            var dLM3 = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

            dr = outputTable.NewRow();
            dr[0] = "qs";
            dr[1] = "Gas standard volume flow rate";
            dr[2] = GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3pers] + " " + dLM3;
            dr[3] = GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers] + " " + dLM3;          
            dr[4] = "Normal";
            dr[5] = (double) _kfactor.InputUnit;
            dr[6] = GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers] + " " + dLM3;
            dr[7] = GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent] + " " + "%";
            outputTable.Rows.Add(dr);
            #endregion

            #region qe

            var dLMw = EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);

            dr = outputTable.NewRow();
            dr[0] = "qe";
            dr[1] = "Energy flow rate";
            dr[2] = GetOutput("EnergyFlow").OutputUnit[EnergyPerTimeUnits.MJpers] + " " + dLMw;
            dr[3] = GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers] + " " + dLMw;
            dr[4] = "Normal";
            dr[5] = (double) _kfactor.InputUnit;
            dr[6] = GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers] + " " + dLMw;
            dr[7] = GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent] + " " + "%";
            outputTable.Rows.Add(dr);
            #endregion

            // Replaces the summary table in one assignment.
            OutputTable = outputTable;
        }

        /// <summary>
        /// Calcuates all the sensitivies.
        /// </summary>
        /// <param name="inp">The user inputs.</param>
        /// <param name="mUnc">The measurement uncertainty</param>
        /// <param name="pdDiv">The dividion number in the numerical partial differentiation.</param>
        /// <returns>Sensitivity list</returns>
        private double[] CalculateSensitivity(double[] inp, double[] mUnc, double[] pdDiv)
        {
            // X002 refers to the caller's array, not a copy, so the perturbations below change the
            // caller's X002div until each element is restored.
            var X002 = inp;
            var M_unc = mUnc;
            var m_dX002 = new double[inp.Length];
            var m_X002High = new double[inp.Length];
            var m_X002Low = new double[inp.Length];
            var corr_mass_flow_High = new double[inp.Length];
            var corr_mass_flow_Low = new double[inp.Length];
            var Sens_X002 = new double[inp.Length];

            // Central difference for each input. The step h is the standard uncertainty
            // mUnc/pdDiv, and the slope is (f(x+h) − f(x−h))/(2h) on C026's Qmg_dry. For example,
            // an uncertainty of 0.02 with divisor 2 gives h = 0.01.
            for (var n = 0; n < inp.Length; n++)
            {
                // Index 13 (the wet gas correction, already a flow rate) gets sensitivity 1 and
                // ends the loop. BlockCalculations passes 14-element arrays, so it is the final
                // index.
                if (n == 13) //  ***!!! Hard code in the sensitivity as the function heavily relies on matrixes. !!!***
                {
                    Sens_X002[n] = 1.0;
                    break;
                }

                // The step is the standard uncertainty of this input.
                m_dX002[n] = M_unc[n]/pdDiv[n];
                m_X002High[n] = X002[n] + m_dX002[n];
                m_X002Low[n] = X002[n] - m_dX002[n];

                // Each run sends the whole array to C026, so every other element must be at its
                // nominal value at this point.
                X002[n] = m_X002Low[n];
                corr_mass_flow_Low[n] = GetC026Outputs(X002)[0];
                X002[n] = m_X002High[n];
                corr_mass_flow_High[n] = GetC026Outputs(X002)[0];
                Sens_X002[n] = 0;
                // A zero uncertainty yields sensitivity 0 instead of dividing by a zero step; C026
                // is still evaluated twice.
                if (M_unc[n] != 0)
                {
                    Sens_X002[n] = (corr_mass_flow_High[n] - corr_mass_flow_Low[n])/(2*m_dX002[n]);
                }
                // Restores the nominal value (high minus step) before the next input is perturbed;
                // floating rounding may leave a tiny difference.
                X002[n] = X002[n] - m_dX002[n];
            }
            return Sens_X002;
        }

        /// <summary>
        /// Runs the calculation and retrieves results from the C026 component dll.
        /// </summary>
        /// <param name="inputs">The unit inputs.</param>
        /// <returns>The results from the C026 calculation.</returns>
        double[] GetC026Outputs(double[] inputs = null)
        {
            // Copies the selected standard into C026 by Id. Each radio group needs a selected
            // option, since a null firstOrDefault throws on .Id.
            var firstOrDefault = GetOptionGroup("YearStandard").Options.Where(x => x.BoolValue).FirstOrDefault();
            _c026.GetOptionGroup("YearStandard").GetOption(firstOrDefault.Id).Value = true;
            // Nominal runs mirror this calculation's discharge coefficient method. Perturbed runs
            // force C026's UserEntered option so that inputs[0] is used directly as Cd.
            if (inputs == null)
            {
                firstOrDefault = GetOptionGroup("DischargeCoeff").Options.Where(x => x.BoolValue).FirstOrDefault();
                _c026.GetOptionGroup("DischangeCoeff").GetOption(firstOrDefault.Id).Value = true;
            }
            else
            {
                _c026.GetOptionGroup("DischangeCoeff").GetOption("UserEntered").Value = true;
            }
            firstOrDefault = GetOptionGroup("Temperature").Options.Where(x => x.BoolValue).FirstOrDefault();
            _c026.GetOptionGroup("Temperature").GetOption(firstOrDefault.Id).Value = true;
            // Each value comes from the array when one is given, otherwise from this calculation's
            // inputs. Array positions follow X002div's order, and temperature feeds both T and T3.
            _c026.GetInput("Cd").Value = inputs == null ? (double)GetInput("Cd").InputUnit : inputs[0];
            _c026.GetInput("Du").Value = inputs == null ? (double) GetInput("PipeDia").InputUnit : inputs[1];
            // Thermal expansion and calibration temperature inputs are never perturbed.
            _c026.GetInput("alphaD").Value = (double) GetInput("PipeTempCo").InputUnit;
            _c026.GetInput("TDcal").Value = (double) GetInput("PipeCalTemp").InputUnit;
            _c026.GetInput("dinu").Value = inputs == null ? (double) GetInput("VenturiDia").InputUnit : inputs[2];
            _c026.GetInput("alphadin").Value = (double) GetInput("VenturiTempCo").InputUnit;
            _c026.GetInput("Tdincal").Value = (double) GetInput("VenturiCalTemp").InputUnit;
            _c026.GetInput("Psic").Value = inputs == null ? (double)GetInput("ConRatio").InputUnit : inputs[10];
            _c026.GetInput("Psiw").Value = inputs == null ? (double)GetInput("WaterRatio").InputUnit : inputs[11];
            _c026.GetInput("T").Value = inputs == null ? (double) GetInput("Temperature").InputUnit : inputs[4];
            _c026.GetInput("T3").Value = inputs == null ? (double) GetInput("Temperature").InputUnit : inputs[4];
            _c026.GetInput("P").Value = inputs == null ? (double) GetInput("Pressure").InputUnit : inputs[5];
            _c026.GetInput("dP").Value = inputs == null ? (double) GetInput("DiffPressure").InputUnit : inputs[3];
            _c026.GetInput("Rhog").Value = inputs == null ? (double) GetInput("Density").InputUnit : inputs[6];
            _c026.GetInput("mu").Value = (double) GetInput("u1").InputUnit;
            // ReDI is a constant here, not taken from any input.
            _c026.GetInput("ReDI").Value = 300000;
            _c026.GetInput("k").Value = (double) GetInput("IsentEx").InputUnit;
            _c026.GetInput("g").Value = (double) GetInput("g").InputUnit;
            _c026.GetInput("Rhow").Value = inputs == null ? (double) GetInput("pwat").InputUnit : inputs[8];
            _c026.GetInput("Rhoc").Value = inputs == null ? (double) GetInput("pcon").InputUnit : inputs[7];
            // Standard density is not perturbed; its uncertainty enters only the standard volume
            // budget.
            _c026.GetInput("Rhosg").Value = (double) GetInput("StdDensity").InputUnit;
            // With methanol off, C026 receives a methanol ratio of 0 and a density of 1.0.
            if (!GetOptionGroup("Meth").GetOption("No").BoolValue)
            {
                _c026.GetInput("Rhom").Value = inputs == null ? (double) GetInput("pmet").InputUnit : inputs[9];
                _c026.GetInput("Psim").Value = inputs == null ? (double) GetInput("MethRatio").InputUnit : inputs[12];
            }
            else
            {
                _c026.GetInput("Rhom").Value = 1.0;
                _c026.GetInput("Psim").Value = 0.0;
            }

            // Result layout shared by every caller: 0 Qmg_dry, 1 Qmg_saturated, 2 Qsv_g, 3 F, 4
            // Beta, 5 Cd, 6 Epsilon.
            return new[]
                   {
                (double) _c026.GetOutput("Qmg_dry").OutputUnit,
                       (double) _c026.GetOutput("Qmg_saturated").OutputUnit, (double) _c026.GetOutput("Qsv_g").OutputUnit,
                       (double) _c026.GetIntermediate("F").OutputUnit,
                       (double) _c026.GetIntermediate("Beta").OutputUnit, (double) _c026.GetIntermediate("Cd").OutputUnit,
                       (double) _c026.GetIntermediate("Epsilon").OutputUnit
                   };
        }

        /// <summary>
        /// Calculates the uncertainty in the discharge coefficient.
        /// </summary>
        private static double Fun_UCd(double Cd, double U_Cdadd, double U_Cdin, double beta, int Cd_opion)
        {
            // The relative Cd uncertainty by method is: 1 gives 0.7%, 2 gives 1.5%, 3 gives 1.0%,
            // 4 gives (1.2 + 1.5β⁴)%, and any other code falls back to U_Cdin. For β = 0.6, β⁴ =
            // 0.1296, giving 1.3944%.
            double rel_unc;

            if (Cd_opion == 1)
                rel_unc = 0.7 / 100;
            else if (Cd_opion == 2)
                rel_unc = 1.5 / 100;
            else if (Cd_opion == 3)
                rel_unc = 1.0 / 100;
            else if (Cd_opion == 4)
                rel_unc = (1.2 + 1.5 * Math.Pow(beta, 4)) / 100;
            else
                rel_unc = U_Cdin;

            // Additional terms are added linearly, then scaled by Cd to give an absolute
            // uncertainty. For example, Cd = 0.99 with a 1% total gives 0.0099.
            return (rel_unc + U_Cdadd) * Cd;
        }

        /// <summary>
        /// Expansibility uncertainty is (0.04 + β⁸)·(Δp/P)·ε; Δp and P must be in the same unit for
        /// the ratio. For β = 0.6, Δp = 100 mbar, P = 50 bar (ratio 0.002) and ε = 1: 0.0568 ×
        /// 0.002 ≈ 0.000114.
        /// </summary>
        private static double Fun_U_e(double P, double diffPress, double e, double B)
        {

            return (0.04 + Math.Pow(B, 8)) * ((diffPress / P) * e);
        }

        private static double[] Function_Sens_qm(double qm, double dP, double p, double D, double d, double B, double Cd,
                                                 double e)
        {
            /** 
            * Function_Sens_qm
            * Calculates the sensitivity of Mass flow for the following varaibles 
            * Cd	Discharge Coefficient
            * e	Expansibility factor
            * D  Pipe diameter
            * d  Venturi diameter
            * dp Differential pressure
            * p  Density
            *    
            */

            var sens_cd = qm / Cd;
            // qm is proportional to Cd and to ε, so each of those sensitivities is qm divided by
            // that factor.
            var sens_e = qm / e;
            // From qm ∝ d²/√(1−β⁴), the throat slope is 2/(1−β⁴)·qm/d, and the pipe slope has
            // magnitude 2β⁴/(1−β⁴)·qm/D. Dividing by 1000 matches the diameter uncertainties
            // passed scaled by 1000.
            var sens_dxv = qm/(1000*d)*(2/(1-Math.Pow(B, 4)));
            var sens_dxp = qm/(1000*D)*((2*Math.Pow(B, 4))/(1-Math.Pow(B, 4)));
            // qm ∝ √Δp gives qm/(2Δp). Here 0.02 = 2/100, which turns a per-pascal slope into a
            // per-mbar one when Δp is in pascals, matching the mbar uncertainty.
            var sens_dp = qm / (0.02 * dP);
            // qm ∝ √ρ gives qm/(2ρ).
            var sens_p = qm / (2 * p);
            // The computation and drift uncertainties are already flow rates, so both enter with
            // sensitivity 1.
            var sens_Byranode = 1;
            var sens_Qm_dry = 1;
            return new[]
                   {
                       sens_cd, sens_e, sens_dxv, sens_dxp,
                       sens_dp, sens_p, sens_Byranode, sens_Qm_dry
                   };
        }

        private static double[] Fun_Sens_qs(double qm, double ps)
        {
            /** 
        * Calculates sensitivity of the standard volume flow
        *	qm - corrected mass flow
        *	ps - standard density
        */

            var sens_ps = 1/ps;
            // Magnitude of the slope of qm/ρs with respect to ρs.
            var sens_q = qm/Math.Pow(ps, 2);
            return new[]
                   {sens_ps, sens_q};
        }

        /// <summary>
        /// Sensitivities of flow × CV: with respect to flow it is CV, and with respect to CV it is
        /// the flow, in the order qv expects.
        /// </summary>
        private static double[] Fun_Sens_qe(double qs, double CVvol)
        {
            return new[]
                   {
                       CVvol, qs
                   };
        }

    }
}
