/*
 * Computes four venturi flow results, with an uncertainty budget for each: uncorrected mass flow,
 * corrected mass flow, standard volume flow and energy flow. GetC026Outputs copies the user's
 * options and inputs into the embedded c026 object and reads back its flows, correction factor,
 * beta ratio, discharge coefficient and expansibility. BlockCalculations turns each uncertainty
 * source into a standard uncertainty (uncertainty divided by its divisor), scales it by a
 * sensitivity and combines these into one block per result. The corrected-flow sensitivities are
 * found numerically by re-running c026 with one input stepped down and up at a time. The output
 * lambdas, the intermediates and both table builders recompute from scratch on every call, and the
 * class keeps no results between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dtos = Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Hooks into UncertaintyCalculation through the Init overrides and the two table delegates set
    /// in the constructor. Options and inputs are always looked up by string Id, so an Id declared
    /// in InitOptionGroups or InitInputs must match, letter for letter, the Ids used in
    /// BlockCalculations, GetC026Outputs, InitActivations and the table builders.
    /// </summary>
    public class BL602 : UncertaintyCalculation
    {
        public const string CalcTitle = "Wet Gas Venturi";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "26/02/2016";

        /// <summary>
        /// Coverage factor input, held as a field because BlockCalculations and UpdateOutputTable
        /// read it many times. It is assigned in InitInputs, so it stays null until that has run.
        /// </summary>
        private Dtos.Input kfactor;
        /// <summary>
        /// Divisor that turns the UStdDensity entry into a standard uncertainty in the
        /// standard-volume block. It stays fixed at 2 whatever k the user enters; the user's k
        /// divides only the mass-flow entry beside it.
        /// </summary>
        private double kfactorStdDensity = 2.0;
        /// <summary>
        /// Divisor that turns the UVolCal or UMassCal entry into a standard uncertainty in the
        /// energy block. Like kfactorStdDensity, it is independent of the user's k.
        /// </summary>
        private double kfactorCalVal = 2.0;
        /// <summary>
        /// One instance is reused for every evaluation. GetC026Outputs overwrites its selected
        /// options and inputs before each read, so each read reflects the values written in that
        /// call together with the options fixed in the constructor.
        /// </summary>
        private C026 c026 = new C026();


        /// <summary>
        /// Sets the catalogue metadata and registers the two table builders. It then builds both
        /// tables once and fixes the c026 options that this class never exposes to the user.
        /// </summary>
        public BL602()
        {
            UncertaintyRef = "BL-602";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes the slash-separated string parse day first. A different
            // string format would need a matching culture here.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Registers the builders with the inherited members. UpdateOutputTableMetod is that
            // member's own spelling, so it has to be written this way to compile.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Building the tables here already runs BlockCalculations. Every option group and
            // input Id it reads must therefore exist by this point.
            UpdateInputTable();
            UpdateOutputTable();

            // GetC026Outputs later mirrors only the YearStandard, DischangeCoeff and Temperature
            // groups into c026. The groups set in this block are not changed again by this class.
            c026.GetOptionGroup("ExpansionFactor").GetOption("Calculated").Value = true;
            c026.GetOptionGroup("nCalc").GetOption("Calculated").Value = true;
            c026.GetOptionGroup("Eggy").GetOption("Include expansibility term").Value = false;
            c026.GetOptionGroup("WaterDensity").GetOption("UserEntered").Value = true;
            c026.GetOptionGroup("MethanolDensity").GetOption("UserEntered").Value = true;
            c026.GetOptionGroup("CondensateDensity").GetOption("UserEntered").Value = true;
            c026.GetOptionGroup("ConeAngle").GetOption("7").Value = true;
            c026.GetOptionGroup("JouleThom").GetOption("Calculated").Value = true;
            // Runs after the options are set. GetC026Outputs afterwards writes plain doubles into
            // c026 inputs through Value, with no unit attached.
            c026.AllInputsToSiUnit();
        }

        /// <summary>
        /// Declares the radio groups the user picks from. The true flag in each group (the first
        /// boolean to AddOption, the last to AddNamedOption) marks its initially selected option.
        /// The defaults are: volume CV, venturi nozzle, upstream temperature, standard-default
        /// diameter uncertainties, user-entered wet gas correction uncertainty, no methanol and the
        /// 1991 standard.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var CalVal = AddOptionGroup(Dtos.OptionGroupType.Radio, "CalVal", "Calorific value", true);
            CalVal.AddOption("Vol", true, true, "Volume based");
            CalVal.AddOption("Mass", false, true, "Mass based");

            // BlockCalculations maps these Ids to Cdoption: UserEntered 0, ClassicalAsCast 1,
            // ClassicalRoughWelded 2, ClassicalMachined 3, VenturiNozzle 4. Fun_UCd uses that
            // number to pick the base Cd uncertainty. The selected Id is also copied into c026 on
            // unperturbed runs.
            var DischargeCoeff = AddOptionGroup(Dtos.OptionGroupType.Radio, "DischargeCoeff", "Discharge Coefficient", true);
            DischargeCoeff.AddNamedOption("UserEntered", "User entered", false);
            DischargeCoeff.AddNamedOption("ClassicalAsCast", "Classical venturi with 'as cast' convergent section", false);
            DischargeCoeff.AddNamedOption("ClassicalRoughWelded", "Classical venturi with rough welded sheet iron convergent section", false);
            DischargeCoeff.AddNamedOption("ClassicalMachined", "Classical venturi with machined convergent section", false);
            DischargeCoeff.AddNamedOption("VenturiNozzle", "Venturi Nozzle", true);

            // The selected Id is passed unchanged to the Temperature group of c026 in
            // GetC026Outputs.
            var Temperature = AddOptionGroup(Dtos.OptionGroupType.Radio, "Temperature", true);
            Temperature.AddOption("Upstream", true);
            Temperature.AddOption("Downstream", false);

            // This Id and the next differ only in the case of the last letter: PipeDiaUncO_UD is
            // the pipe diameter and PipeDiaUncO_Ud the venturi throat. StandDefault makes
            // BlockCalculations take the value from CommonFunctions.Fun_dia_UDU instead of the
            // user's input.
            var PipeDiaUncO_UD = AddOptionGroup(Dtos.OptionGroupType.Radio, "PipeDiaUncO_UD", "Pipe diameter uncertainty", true);
            PipeDiaUncO_UD.AddOption("StandDefault", true, true, "Standard default");
            PipeDiaUncO_UD.AddOption("UserEntered", false, true, "User entered");

            var PipeDiaUncO_Ud = AddOptionGroup(Dtos.OptionGroupType.Radio, "PipeDiaUncO_Ud", "Venturi diameter uncertainty", true);
            PipeDiaUncO_Ud.AddOption("StandDefault", true, true, "Standard default");
            PipeDiaUncO_Ud.AddOption("UserEntered", false, true, "User entered");

            // With User, U_WGC is used as entered. With Calculated, BlockCalculations uses half
            // the wetness term, 0.5·(1/F − 1).
            var WGC = AddOptionGroup(Dtos.OptionGroupType.Radio, "WGC", "Uncertainty in Wet Gas Correction", true);
            WGC.AddOption("User", true, true, "User entered");
            WGC.AddOption("Calculated", false);

            // Yes enables the methanol inputs and table rows and gives them nonzero uncertainties.
            // No sends c026 a methanol ratio of 0 and a density of 1.0.
            var Meth = AddOptionGroup(Dtos.OptionGroupType.Radio, "Meth", "Methanol Injection", true);
            Meth.AddOption("Yes", false);
            Meth.AddOption("No", true);

            // 1991 becomes standardOption 0 and 2003 becomes 1 for Fun_dia_UDU. The selected Id is
            // also mirrored into c026 on every evaluation.
            var YearStandard = AddOptionGroup(Dtos.OptionGroupType.Radio, "YearStandard", "Standard", true);
            YearStandard.AddOption("1991", true);
            YearStandard.AddOption("2003", false);
        }

        /// <summary>
        /// Registers each input with group, Id, label, default and unit. The nine passed false are
        /// exactly the nine that InitActivations ties to an option: PipeU_Du, PipeUdu, pmet, U_met,
        /// MethRatio, U_MGMR, U_WGC, Cd and U_Cdin. Most reads elsewhere use the (double)InputUnit
        /// cast; a few index InputUnit with an explicit unit.
        /// </summary>
        protected override void InitInputs()
        {
            // Divides every expanded flow uncertainty that is fed forward into the standard-volume
            // and energy blocks, and is passed to each Fun_Comb_Unc call.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe data", "PipeTempCo", "Pipe temperature expansion coefficient", 11e-6, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Used only when PipeDiaUncO_UD is UserEntered. Otherwise BlockCalculations replaces
            // it with the standard default.
            AddInput("Pipe data", "PipeU_Du", "Uncertainty in measured pipe diameter", 1, false, new UTLength(), LengthUnits.mm);

            // With the defaults, d/D = 180/300 = 0.6, which is the nominal beta used in the worked
            // numbers below. The beta actually used comes from c026.
            AddInput("Venturi data", "VenturiDia", "Venturi throat diameter (d)", 180, true, new UTLength(), LengthUnits.mm);
            AddInput("Venturi data", "VenturiTempCo", "Venturi thermal expansion coefficient", 16e-6, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Venturi data", "VenturiCalTemp", "Venturi calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Throat-diameter uncertainty. Used only when PipeDiaUncO_Ud is UserEntered.
            AddInput("Venturi data", "PipeUdu", "Uncertainty in measured throat diameter", 0.1, false, new UTLength(), LengthUnits.mm);

            // The ratios and liquid densities here go straight to c026 and are stepped one by one
            // in CalculateSensitivity. Their uncertainties get divisor √3 (rectangular) in the
            // corrected-flow block.
            AddInput("Process data", "ConRatio", "Condensate to gas mass ratio", 0.05, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "U_CGMR", "Uncertainty in condensate to gas mass ratio", 0.005, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "pcon", "Condensate density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "U_con", "Uncertainty in condensate density", 8.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "pwat", "Water density", 1020, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "U_wat", "Uncertainty in water density", 10, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "WaterRatio", "Water to gas mass ratio", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "U_WGMR", "Uncertainty in water to gas mass ratio", 0, true, new UTScalar(), ScalarUnits.Scalar);
            // Reaches c026 and the corrected-flow budget only when Meth is Yes. Otherwise c026
            // gets ratio 0 and density 1.0 whatever is entered here.
            AddInput("Process data", "pmet", "Methanol density", 805.0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "U_met", "Uncertainty in methanol density", 16, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "MethRatio", "Methanol to gas mass ratio", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "U_MGMR", "Uncertainty in methanol to gas mass ratio", 0, false, new UTScalar(), ScalarUnits.Scalar);
            // Viscosity, isentropic exponent and gravity go to c026 as mu, k and g but are never
            // stepped, so they add no term to any budget.
            AddInput("Process data", "u1", "Dynamic viscosity", 0.018, true, new UTViscosity(), ViscosityUnits.cP);
            AddInput("Process data", "IsentEx", "Isentropic exponent", 1.3, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "g", "Gravity", 9.80665, true, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);

            // Replaces the calculated wet gas correction uncertainty when WGC is User. It is
            // multiplied by qve to give an absolute flow term.
            AddInput("Uncertainty parameters", "U_WGC", "Uncertainty in wet gas correction", 2.0, false, new UTFactor(), FactorUnits.PerCent);
            // Drift and Computation are multiplied by qve into absolute flow terms, which then
            // carry sensitivity 1 in the uncorrected block.
            AddInput("Uncertainty parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Computation", 0.01, true, new UTFactor(), FactorUnits.PerCent);

            // Cd is sent to c026 on every unperturbed run. U_Cdin matters to Fun_UCd only when no
            // built-in venturi type is selected (Cdoption 0).
            AddInput("Discharge coefficient", "Cd", "Discharge Coefficient", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Discharge coefficient", "U_Cdin", "Uncertainty in discharge coefficient", 0, false, new UTFactor(), FactorUnits.PerCent);
            // These three are summed into U_Cdadd, which is added to the base relative Cd
            // uncertainty whatever the Cd option.
            AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/venturi alignment", 0, true, new UTFactor(), FactorUnits.PerCent);


            // Operating values and their uncertainties. In the mass blocks each uncertainty here
            // is treated as expanded and divided by 2 (normal). UStdDensity, UVolCal and UMassCal
            // are divided instead by kfactorStdDensity or kfactorCalVal.
            AddInput("Prerequisites", "Pressure", 50.0, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "DiffPressure", "Differential pressure", 100.0, true, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Density", 41.6732638604414, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "StdDensity", "Standard density", 0.84148249, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Only one of the two calorific values is used, chosen by the CalVal group in
            // BlockCalculations.
            AddInput("Prerequisites", "CVvol", "Calorific Value (Volumetric)", 43.2699286, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "CVmass", "Calorific Value (Mass)", 51.4163181385905, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            AddInput("Prerequisites", "UPress", "Uncertainty in pressure", 0.2505545, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "UDiffPress", "Uncertainty in differential pressure", 0.319705715, true, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "UTemp", "Uncertainty in temperature", 0.46306047, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "UDensity", "Uncertainty in density", 0.24823945, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "UStdDensity", "Uncertainty in standard density", 0.00110635, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "UVolCal", "Uncertainty in volumetric calorific value", 0.05691286, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "UMassCal", "Uncertainty in mass calorific value", 0.06332791, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
        }

        /// <summary>
        /// Fixed values such as ReDI and the Fun_UCd percentages are written inline instead of
        /// registered here.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Exposes four c026 results from indexes 3 to 6 of GetC026Outputs. Each lambda runs a
        /// fresh unperturbed evaluation whenever it is read.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Calculation Parameters", "F", "Correction factor", () => GetC026Outputs()[3], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Calculation Parameters", "Beta", "Beta ratio", () => GetC026Outputs()[4], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Calculation Parameters", "Cd", "Discharge coefficient", () => GetC026Outputs()[5], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Calculation Parameters", "Epsilon", "Expansibility factor", () => GetC026Outputs()[6], true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Each result is registered as four outputs from one row of BlockCalculations: index 3 is
        /// the value, 2 the standard absolute uncertainty, 0 the expanded absolute and 1 the
        /// expanded relative. Every lambda calls BlockCalculations afresh, so reading all sixteen
        /// outputs repeats the whole calculation, perturbed c026 runs included, sixteen times.
        /// </summary>
        protected override void InitOutputs()
        {
            // Row 0 is built around qve, the flow before dividing out nothing but after dividing
            // the dry flow by F.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
                {
                    Value = AddOutput("Outputs", "UncorrMassFlow", "Uncorrected mass flow rate", () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                    AbsoluteUncertaintyStandard = AddOutput("Outputs", "UncorrMassStdAbsUnc", "Mass", () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                    AbsoluteUncertaintyExpanded = AddOutput("Outputs", "UncorrMassExpAbsUnc", "Mass", () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                    RelativeUncertaintyExpanded = AddOutput("Outputs", "UncorrMassExpRelUnc", "Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
                });

            // Row 1 is built around qm, the Qmg_dry output of c026.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
                {
                    Value = AddOutput("Outputs", "CorrMassFlow", "Corrected mass flow rate", () => BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                    AbsoluteUncertaintyStandard = AddOutput("Outputs", "CorrMassStdAbsUnc", "Mass", () => BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                    AbsoluteUncertaintyExpanded = AddOutput("Outputs", "CorrMassExpAbsUnc", "Mass", () => BlockCalculations()[1][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                    RelativeUncertaintyExpanded = AddOutput("Outputs", "CorrMassExpRelUnc", "Mass", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
                });


            // Row 2 is built around qs, the Qsv_g output of c026.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
                {
                    Value = AddOutput("Outputs", "StdVolFlow", "Standard volume flow rate", () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                    AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdVolStdAbsUnc", "Mass", () => BlockCalculations()[2][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                    AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdVolExpAbsUnc", "Mass", () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                    RelativeUncertaintyExpanded = AddOutput("Outputs", "StdVolExpRelUnc", "Mass", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
                });


            // Row 3 is built around qe, the flow times the calorific value chosen by CalVal.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
                {
                    Value = AddOutput("Outputs", "EnergyFlow", "Energy flow rate", () => BlockCalculations()[3][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                    AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Mass", () => BlockCalculations()[3][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                    AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Mass", () => BlockCalculations()[3][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                    RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Mass", () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
                });
        }

        /// <summary>
        /// Links each option to the inputs it enables. BlockCalculations still reads some of these
        /// without checking activation: U_Cdin is passed to Fun_UCd on every call but only used
        /// when Cdoption is 0, and PipeU_Du and PipeUdu are read and then overwritten under
        /// StandDefault.
        /// </summary>
        protected override void InitActivations()
        {
            var meth = GetOptionGroup("Meth").GetOption("Yes");
            meth.Activates(GetInput("pmet"));
            meth.Activates(GetInput("U_met"));
            meth.Activates(GetInput("MethRatio"));
            meth.Activates(GetInput("U_MGMR"));

            GetOptionGroup("WGC").GetOption("User").Activates(GetInput("U_WGC"));

            var DischargeCoeffUserEntered = GetOptionGroup("DischargeCoeff").GetOption("UserEntered");
            DischargeCoeffUserEntered.Activates(GetInput("Cd"));
            DischargeCoeffUserEntered.Activates(GetInput("U_Cdin"));

            GetOptionGroup("PipeDiaUncO_UD").GetOption("UserEntered").Activates(GetInput("PipeU_Du"));
            GetOptionGroup("PipeDiaUncO_Ud").GetOption("UserEntered").Activates(GetInput("PipeUdu"));
        }



        /// <summary>
        /// Builds every budget from one unperturbed c026 run plus two stepped runs for each of
        /// thirteen corrected-flow inputs. It returns 16 arrays. Rows 0 to 3 hold [expanded
        /// absolute, expanded relative, standard absolute, value] for uncorrected mass, corrected
        /// mass, standard volume and energy flow. Rows 4 to 15 hold, for the same four budgets in
        /// that order, the uncertainty, divisor and sensitivity arrays.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Unperturbed run: c026 gets the user's values and the user's Cd option.
            var inp = GetC026Outputs();

            double qm = inp[0];
            double qs = inp[2];
            double F = inp[3];
            double B = inp[4];
            double Cd = inp[5];
            double e = inp[6];

            double dinom = (double)GetInput("VenturiDia").InputUnit;
            double Dnom = (double)GetInput("PipeDia").InputUnit;
            // Uncorrected flow is the dry flow divided by the correction factor. For example, qm
            // 10 with F 0.8 gives qve 12.5. F must be nonzero.
            double qve = qm / F;

            
            // The three extra Cd percentages are added linearly, not in quadrature, before Fun_UCd
            // adds them to the base fraction.
            double U_Cdadd = (double)GetInput("StrLengths").InputUnit + (double)GetInput("PipeCircle").InputUnit + (double)GetInput("Alignment").InputUnit;
            // Cdoption stays 0 when UserEntered is the selected option, which makes Fun_UCd use
            // U_Cdin.
            int Cdoption = 0;
            if (GetOptionGroup("DischargeCoeff").GetOption("ClassicalAsCast").BoolValue)
                Cdoption = 1;
            else if (GetOptionGroup("DischargeCoeff").GetOption("ClassicalRoughWelded").BoolValue)
                Cdoption = 2;
            else if (GetOptionGroup("DischargeCoeff").GetOption("ClassicalMachined").BoolValue)
                Cdoption = 3;
            else if (GetOptionGroup("DischargeCoeff").GetOption("VenturiNozzle").BoolValue)
                Cdoption = 4;

            // Used only for Fun_dia_UDU; c026 receives the YearStandard choice separately in
            // GetC026Outputs.
            int standardOption = 0; // 1991
            if (GetOptionGroup("YearStandard").GetOption("2003").BoolValue)
                standardOption = 1;

            // Absolute Cd uncertainty. For a venturi nozzle with beta 0.6: (1.2 + 1.5·0.1296)/100
            // = 0.013944. With no additions and Cd 0.99, that gives about 0.0138.
            double U_Cd = Fun_UCd(Cd, U_Cdadd, (double)GetInput("U_Cdin").InputUnit, B, Cdoption);
            // Absolute uncertainty of the expansibility factor from the Δp/P ratio; see Fun_U_e.
            double U_e = Fun_U_e((double)GetInput("Pressure").InputUnit, (double)GetInput("DiffPressure").InputUnit, e, B);

            double PipeUdu = (double)GetInput("PipeUdu").InputUnit;
            double PipeU_Du = (double)GetInput("PipeU_Du").InputUnit;
            // StandDefault replaces the user's entry with Fun_dia_UDU's value: index 0 for the
            // throat, index 1 for the pipe. Both calls pass the same arguments.
            if (GetOptionGroup("PipeDiaUncO_Ud").GetOption("StandDefault").BoolValue)
                PipeUdu = CommonFunctions.Fun_dia_UDU(dinom, Dnom, standardOption, Cdoption)[0];
            if (GetOptionGroup("PipeDiaUncO_UD").GetOption("StandDefault").BoolValue)
                PipeU_Du = CommonFunctions.Fun_dia_UDU(dinom, Dnom, standardOption, Cdoption)[1];

            // Percent-of-flow terms made absolute with qve. Being flow values already, they take
            // sensitivity 1 in Sens_qm.
            double U_drift = (double)GetInput("Drift").InputUnit * qve;
            double U_comp = (double)GetInput("Computation").InputUnit * qve;

            //--Calculate uncertainties in gas mass flow rate---------------------------------

            double[] U = new double[] {
                U_Cd,
                U_e,
                PipeUdu * 1000,
                PipeU_Du * 1000,
                GetInput("UDiffPress").InputUnit[PressureUUnits.mbar],
                (double)GetInput("UDensity").InputUnit,
                U_comp,
                U_drift
            };

            // Every source in this block is taken as expanded at k = 2, so u/2 is its standard
            // uncertainty; the table labels them Normal. U follows the order of Sens_qm's result:
            // Cd, ε, throat, pipe, Δp (read explicitly in mbar), density, computation, drift. Its
            // two diameter entries were scaled by 1000 to match the 1000·d and 1000·D divisors in
            // Sens_qm.
            double[] Divide = new double[] { 2, 2, 2, 2, 2, 2, 2, 2 };

            // qve is passed as the flow, so every analytic sensitivity here scales with the
            // uncorrected flow.
            double[] qm_Sens = Sens_qm(qve, (double)GetInput("DiffPressure").InputUnit, (double)GetInput("Density").InputUnit,
                (double)GetInput("PipeDia").InputUnit, (double)GetInput("VenturiDia").InputUnit, B, Cd, e);

            // Combines U/Divide × sensitivity into the uncorrected block. Given how InitOutputs
            // reads it, index 0 is the expanded absolute, 1 the expanded relative and 2 the
            // standard absolute uncertainty.
            double[] qm_Block = CommonFunctions.Fun_Comb_Unc(U, Divide, qm_Sens, qve, (double)kfactor.InputUnit);

            //-- Degrees of wetness --
            double HM = 1.0 / F - 1.0;
            // HM is 1/F − 1, and by default its uncertainty is half of it. For example, F 0.8
            // gives HM 0.25 and U_HM 0.125. When WGC is User, U_WGC replaces this.
            double U_HM = 0.5 * HM;
            if (GetOptionGroup("WGC").GetOption("User").BoolValue)
                U_HM = (double)GetInput("U_WGC").InputUnit;
            // Made absolute against qve. The term sits last in the corrected block with divisor √3
            // and sensitivity 1.
            double UqmHM = U_HM * qve;

            //-- Calculate uncertainties in dry gas flow rate --
            double U_met = 0;
            // These stay zero unless Meth is Yes. With methanol off they contribute nothing, and
            // CalculateSensitivity leaves their sensitivities at 0.
            double m_met = 0;
            double U_mgmr = 0;
            if (GetOptionGroup("Meth").GetOption("Yes").BoolValue)
            {
                U_met = (double)GetInput("U_met").InputUnit;
                m_met = (double)GetInput("MethRatio").InputUnit;
                U_mgmr = (double)GetInput("U_MGMR").InputUnit;
            }

            // Fourteen sources for the corrected flow, in the same order as qm_corr_Inputs and
            // qm_corr_Divide. Unlike U, nothing here is rescaled. Each step u/div is added
            // straight to the matching input value, so each uncertainty must be in that input's
            // own unit.
            double[] qm_corr_U = new double[] {
                U_Cd,
                PipeU_Du,
                PipeUdu,
                (double)GetInput("UDiffPress").InputUnit,
                (double)GetInput("UTemp").InputUnit,
                (double)GetInput("UPress").InputUnit,
                (double)GetInput("UDensity").InputUnit,
                (double)GetInput("U_con").InputUnit,
                (double)GetInput("U_wat").InputUnit,
                U_met,
                (double)GetInput("U_CGMR").InputUnit,
                (double)GetInput("U_WGMR").InputUnit,
                U_mgmr,
                UqmHM
            };

            // The first seven sources (Cd, two diameters, Δp, temperature, pressure, gas density)
            // are normal with divisor 2. The last seven (three liquid densities, three
            // liquid-to-gas ratios and the wet gas correction term) are rectangular, divided by √3
            // ≈ 1.732.
            double[] qm_corr_Divide = new double[] { 
                2, 2, 2, 2, 2, 2, 2, 
                Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 
                Math.Sqrt(3) };

            // This order must match the indexes GetC026Outputs reads: 0 Cd, 1 pipe, 2 throat, 3
            // Δp, 4 temperature, 5 pressure, 6 gas density, 7 condensate, 8 water, 9 methanol
            // density, 10 to 12 the ratios. Index 13, F, is never sent to c026.
            double[] qm_corr_Inputs = new double[] {
                Cd,
                (double)GetInput("PipeDia").InputUnit,
                (double)GetInput("VenturiDia").InputUnit,
                (double)GetInput("DiffPressure").InputUnit,
                (double)GetInput("Temperature").InputUnit,
                (double)GetInput("Pressure").InputUnit,
                (double)GetInput("Density").InputUnit,
                (double)GetInput("pcon").InputUnit,
                (double)GetInput("pwat").InputUnit,
                (double)GetInput("pmet").InputUnit,
                (double)GetInput("ConRatio").InputUnit,
                (double)GetInput("WaterRatio").InputUnit,
                m_met,
                F
            };

            // Numerical sensitivities. This call temporarily rewrites qm_corr_Inputs element by
            // element and puts each value back.
            double[] qm_corr_Sens = CalculateSensitivity(qm_corr_Inputs, qm_corr_U, qm_corr_Divide);
            // Combined against qm, the dry flow, with the user's k.
            double[] qm_corr_Block = CommonFunctions.Fun_Comb_Unc(qm_corr_U, qm_corr_Divide, qm_corr_Sens, qm, (double)kfactor.InputUnit);

            //-- Calculate uncertainties in dry standard volume flow rate --
            double[] qs_Inputs = new double[] { qm_corr_Block[0], (double)GetInput("UStdDensity").InputUnit };
            // The first standard-volume source is the corrected flow's expanded uncertainty, so
            // dividing it by the same k gives back its standard value. The standard density
            // uncertainty is divided by kfactorStdDensity.
            double[] qs_Devide = new double[] { (double)kfactor.InputUnit, kfactorStdDensity };
            // Sensitivities of qm/ps with respect to qm and ps.
            double[] qs_Sens = Sens_qs(qm, (double)GetInput("StdDensity").InputUnit);
            // Combined against qs as reported by c026.
            double[] qs_Block = CommonFunctions.Fun_Comb_Unc(qs_Inputs, qs_Devide, qs_Sens, qs, (double)kfactor.InputUnit);

            //--Calculate uncertainties in energy flows -------------

            double[] qe_Inputs = null;
            double[] qe_Devide = null;
            double[] qe_Sens = null;
            double qe;
            // A volume CV pairs qs with CVvol; a mass CV pairs qm with CVmass. In both branches
            // the flow's expanded uncertainty is divided by k and the CV uncertainty by
            // kfactorCalVal.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                qe = qs * (double)GetInput("CVvol").InputUnit;
                qe_Inputs = new double[] { qs_Block[0], GetInput("UVolCal").InputUnit[EnergyPerVolumeUnits.MJperm3] };
                qe_Devide = new double[] { (double)kfactor.InputUnit, kfactorCalVal };
                qe_Sens = Sens_qe(qs, GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.MJperm3]);
            }
            else
            {
                qe = qm * (double)GetInput("CVmass").InputUnit;
                qe_Inputs = new double[] { qm_corr_Block[0], GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg] };
                qe_Devide = new double[] { (double)kfactor.InputUnit, kfactorCalVal };
                qe_Sens = Sens_qe(qm, GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg]);
            }

            // The energy block is combined against qe/1000. The returned row multiplies both
            // absolute entries by 1e6 and the relative entry by 1000, and keeps qe unscaled.
            double[] qe_Block = CommonFunctions.Fun_Comb_Unc(qe_Inputs, qe_Devide, qe_Sens, qe / 1000.0, (double)kfactor.InputUnit);

            // InitOutputs relies on the order of rows 0 to 3 and UpdateInputTable on rows 4 to 15.
            // Inserting an array anywhere shifts both.
            return new double[][] {
                new double[] { qm_Block[0], qm_Block[1], qm_Block[2], qve }, //Uncorrected mass flow rate
                new double[] { qm_corr_Block[0], qm_corr_Block[1], qm_corr_Block[2], qm }, //Corrected mass flow rate
                new double[] { qs_Block[0], qs_Block[1], qs_Block[2], qs }, // Standard volume flow rate
                new double[] { qe_Block[0]*1000000, qe_Block[1] * 1000.0, qe_Block[2]*1000000, qe }, //Energy flow rate
                U,
                Divide,
                qm_Sens,
                qm_corr_U,
                qm_corr_Divide,
                qm_corr_Sens,
                qs_Inputs,
                qs_Devide,
                qs_Sens,
                qe_Inputs,
                qe_Devide,
                qe_Sens
            };

        }
 
        #region Tables
        /// <summary>
        /// Lays out each budget as a DataTable. Each source gets one row: symbol, name,
        /// uncertainty, distribution, divisor, standard uncertainty u/div, sensitivity and
        /// contribution u/div·c. A blank row follows, then a row with the root of the summed
        /// squared contributions. That sum is recomputed here from the arrays, not taken from
        /// Fun_Comb_Unc.
        /// </summary>
        private void UpdateInputTable()
        {
            // The four tables are filled in the order uncorrected mass, corrected mass, standard
            // volume and energy.
            var VarUCorrG = CommonFunctions.CreateInputTableAndColumns();
            var VarUCorr = CommonFunctions.CreateInputTableAndColumns();
            var VarUStdQg = CommonFunctions.CreateInputTableAndColumns();
            var VarUStdQe = CommonFunctions.CreateInputTableAndColumns();


            // One BlockCalculations run supplies all four budgets. Arrays 4–6, 7–9, 10–12 and
            // 13–15 are read in turn.
            var calc = BlockCalculations();
            var uncertainty = calc[4];
            var coefficients = calc[5];
            var sensitivity = calc[6];
            double qmUncorr = 0;

            // Unit text appended to contribution cells, which are stored as strings while the
            // running sums keep the numbers.
            var MassUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            
            //Uncertainty in measured discharge coefficient
            DataRow R = VarUCorrG.NewRow();
            // Columns follow CreateInputTableAndColumns: 0 symbol, 1 name, 2 uncertainty, 3
            // distribution, 4 divisor, 5 standard uncertainty, 6 sensitivity, 7 contribution.
            R[0] = "U(Cd)";
            R[1] = "Discharge coefficient";
            R[2] = uncertainty[0];
            R[3] = "Normal";
            R[4] = coefficients[0];
            // Standard uncertainty. For example, U_Cd 0.0138 with divisor 2 gives 0.0069.
            R[5] = uncertainty[0] / coefficients[0];
            R[6] = sensitivity[0];
            R[7] = (uncertainty[0] / coefficients[0] * sensitivity[0]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            // The squared contribution is added here and rooted in the final row. Every source row
            // below repeats this pattern.
            qmUncorr = qmUncorr + Math.Pow((uncertainty[0] / coefficients[0] * sensitivity[0]), 2);

            //Uncertainty in measured expansibility factor
            R = VarUCorrG.NewRow();
            R[0] = "U(ε)";
            R[1] = "Expansiblity factor";
            R[2] = uncertainty[1];
            R[3] = "Normal";
            R[4] = coefficients[1];
            R[5] = uncertainty[1] / coefficients[1];
            R[6] = sensitivity[1];
            R[7] = (uncertainty[1] / coefficients[1] * sensitivity[1]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[1] / coefficients[1] * sensitivity[1]), 2);

            //Uncertainty in measured throat diameter
            R = VarUCorrG.NewRow();
            R[0] = "U(du)";
            R[1] = "Venturi diameter";
            // The throat entry in U was multiplied by 1000, hence the mm label.
            R[2] = uncertainty[2] + " mm";
            R[3] = "Normal";
            R[4] = coefficients[2];
            R[5] = uncertainty[2] / coefficients[2] + " mm";
            R[6] = sensitivity[2];
            R[7] = (uncertainty[2] / coefficients[2] * sensitivity[2]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[2] / coefficients[2] * sensitivity[2]), 2);

            //Uncertainty in measured pipe diameter
            R = VarUCorrG.NewRow();
            R[0] = "U(Du)";
            R[1] = "Pipe diameter";
            R[2] = uncertainty[3] + " mm";
            R[3] = "Normal";
            R[4] = coefficients[3];
            R[5] = uncertainty[3] / coefficients[3] + " mm";
            R[6] = sensitivity[3];
            R[7] = (uncertainty[3] / coefficients[3] * sensitivity[3]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[3] / coefficients[3] * sensitivity[3]), 2);

            //Uncertainty in measured differential pressure
            R = VarUCorrG.NewRow();
            R[0] = "U(Δp)";
            R[1] = "Differential pressure";
            // This entry was read in mbar in BlockCalculations, matching Sens_qm's per-mbar term.
            R[2] = uncertainty[4] + " mbar";
            R[3] = "Normal";
            R[4] = coefficients[4];
            R[5] = uncertainty[4] / coefficients[4] + " mbar";
            R[6] = sensitivity[4];
            R[7] = (uncertainty[4] / coefficients[4] * sensitivity[4]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[4] / coefficients[4] * sensitivity[4]), 2);

            //Uncertainty in the measured density
            var DensityUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            R = VarUCorrG.NewRow();
            R[0] = "U(Den)";
            R[1] = "Density";
            R[2] = uncertainty[5] + DensityUnit;
            R[3] = "Normal";
            R[4] = coefficients[5];
            R[5] = uncertainty[5] / coefficients[5] + DensityUnit;
            R[6] = sensitivity[5];
            R[7] = (uncertainty[5] / coefficients[5] * sensitivity[5]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[5] / coefficients[5] * sensitivity[5]), 2);

            MassUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            //Uncertainty in computation
            R = VarUCorrG.NewRow();
            // Computation and drift were already multiplied by qve, so they are shown in flow
            // units with sensitivity 1.
            R[0] = "U(Comp)";
            R[1] = "Computation";
            R[2] = uncertainty[6] + MassUnit;
            R[3] = "Normal";
            R[4] = coefficients[6];
            R[5] = uncertainty[6] / coefficients[6] + MassUnit;
            R[6] = sensitivity[6];
            R[7] = (uncertainty[6] / coefficients[6] * sensitivity[6]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[6] / coefficients[6] * sensitivity[6]), 2);

            //Uncertainty in measured drift
            R = VarUCorrG.NewRow();
            R[0] = "U(d)";
            R[1] = "Drift";
            R[2] = uncertainty[7] + MassUnit;
            R[3] = "Normal";
            R[4] = coefficients[7];
            R[5] = uncertainty[7] / coefficients[7] + MassUnit;
            R[6] = sensitivity[7];
            R[7] = (uncertainty[7] / coefficients[7] * sensitivity[7]) + MassUnit;
            VarUCorrG.Rows.Add(R);
            qmUncorr = qmUncorr + Math.Pow((uncertainty[7] / coefficients[7] * sensitivity[7]), 2);

            //Space
            R = VarUCorrG.NewRow();
            // Blank spacer row between the sources and the total.
            VarUCorrG.Rows.Add(R);

            //Final Row
            R = VarUCorrG.NewRow();
            // Holds the combined standard uncertainty of this budget, the square root of the
            // summed squares.
            R[6] = "√Σ(ci·ui)²"; ;
            R[7] = Math.Sqrt(qmUncorr);
            VarUCorrG.Rows.Add(R);

            //--Corrected gas mass flow ---------------------------------------------------

            uncertainty = calc[7];
            coefficients = calc[8];
            sensitivity = calc[9];
            double qmCorr = 0;

            //Uncertainty in measured discharge coefficient
            R = VarUCorr.NewRow();
            R[0] = "U(Cd)";
            R[1] = "Discharge coefficient";
            R[2] = uncertainty[0];
            R[3] = "Normal";
            R[4] = coefficients[0];
            R[5] = uncertainty[0] / coefficients[0];
            R[6] = sensitivity[0];
            R[7] = (uncertainty[0] / coefficients[0] * sensitivity[0]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[0] / coefficients[0] * sensitivity[0]), 2);

            //Uncertainty in measured pipe diameter
            R = VarUCorr.NewRow();
            R[0] = "U(Du)";
            R[1] = "Pipe diameter";
            // Diameters in this budget are not rescaled, so they carry an m label instead of mm.
            R[2] = uncertainty[1] + " m";
            R[3] = "Normal";
            R[4] = coefficients[1];
            R[5] = uncertainty[1] / coefficients[1] + " m";
            R[6] = sensitivity[1];
            R[7] = (uncertainty[1] / coefficients[1] * sensitivity[1]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[1] / coefficients[1] * sensitivity[1]), 2);

            //Uncertainty in measured throat diameter
            R = VarUCorr.NewRow();
            R[0] = "U(du)";
            R[1] = "Venturi diameter";
            R[2] = uncertainty[2] + " m";
            R[3] = "Normal";
            R[4] = coefficients[2];
            R[5] = uncertainty[2] / coefficients[2] + " m";
            R[6] = sensitivity[2];
            R[7] = (uncertainty[2] / coefficients[2] * sensitivity[2]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[2] / coefficients[2] * sensitivity[2]), 2);

            //Uncertainty in measured differential pressure
            R = VarUCorr.NewRow();
            R[0] = "U(Δp)";
            R[1] = "Differential pressure";
            R[2] = uncertainty[3] + " Pa";
            R[3] = "Normal";
            R[4] = coefficients[3];
            R[5] = uncertainty[3] / coefficients[3] + " Pa";
            R[6] = sensitivity[3];
            R[7] = (uncertainty[3] / coefficients[3] * sensitivity[3]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[3] / coefficients[3] * sensitivity[3]), 2);

            //Uncertainty in measured temperature
            R = VarUCorr.NewRow();
            R[0] = "U(Temp)";
            R[1] = "Temperature";
            R[2] = uncertainty[4] + " K";
            R[3] = "Normal";
            R[4] = coefficients[4];
            R[5] = uncertainty[4] / coefficients[4] + " K";
            R[6] = sensitivity[4];
            R[7] = (uncertainty[4] / coefficients[4] * sensitivity[4]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[4] / coefficients[4] * sensitivity[4]), 2);

            //Uncertainty in measured pressure
            R = VarUCorr.NewRow();
            R[0] = "U(Press)";
            R[1] = "Pressure";
            R[2] = uncertainty[5] + " Pa";
            R[3] = "Normal";
            R[4] = coefficients[5];
            R[5] = uncertainty[5] / coefficients[5] + " Pa";
            R[6] = sensitivity[5];
            R[7] = (uncertainty[5] / coefficients[5] * sensitivity[5]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[5] / coefficients[5] * sensitivity[5]), 2);

            //Uncertainty in the measured density
            DensityUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            R = VarUCorr.NewRow();
            R[0] = "U(Den)";
            R[1] = "Density";
            R[2] = uncertainty[6] + DensityUnit;
            R[3] = "Normal";
            R[4] = coefficients[6];
            R[5] = uncertainty[6] / coefficients[6] + DensityUnit;
            R[6] = sensitivity[6];
            R[7] = (uncertainty[6] / coefficients[6] * sensitivity[6]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[6] / coefficients[6] * sensitivity[6]), 2);

            //Uncertainty in the measured condensate density
            R = VarUCorr.NewRow();
            R[0] = "U(con)";
            R[1] = "Condensate density";
            R[2] = uncertainty[7] + DensityUnit;
            // Liquid densities and ratios in this budget use divisor √3, hence Rectangular.
            R[3] = "Rectangular";
            R[4] = coefficients[7];
            R[5] = uncertainty[7] / coefficients[7] + DensityUnit;
            R[6] = sensitivity[7];
            R[7] = (uncertainty[7] / coefficients[7] * sensitivity[7]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[7] / coefficients[7] * sensitivity[7]), 2);

            //Uncertainty in the measured water density
            R = VarUCorr.NewRow();
            R[0] = "U(wat)";
            R[1] = "Water density";
            R[2] = uncertainty[8] + DensityUnit;
            R[3] = "Rectangular";
            R[4] = coefficients[8];
            R[5] = uncertainty[8] / coefficients[8] + DensityUnit;
            R[6] = sensitivity[8];
            R[7] = (uncertainty[8] / coefficients[8] * sensitivity[8]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[8] / coefficients[8] * sensitivity[8]), 2);


            // Methanol rows appear only when Meth is Yes. With it off, their uncertainty and
            // sensitivity are 0, so leaving the rows out does not change qmCorr.
            if (GetOptionGroup("Meth").GetOption("Yes").BoolValue)
            {
                //Uncertainty in the measured methanol density
                R = VarUCorr.NewRow();
                R[0] = "U(met)";
                R[1] = "Methanol density";
                R[2] = uncertainty[9] + DensityUnit;
                R[3] = "Rectangular";
                R[4] = coefficients[9];
                R[5] = uncertainty[9] / coefficients[9] + DensityUnit;
                R[6] = sensitivity[9];
                R[7] = (uncertainty[9] / coefficients[9] * sensitivity[9]) + MassUnit;
                VarUCorr.Rows.Add(R);
                qmCorr = qmCorr + Math.Pow((uncertainty[9] / coefficients[9] * sensitivity[9]), 2);
            }

            //Uncertainty in the measured condensate to gas mass ratio
            R = VarUCorr.NewRow();
            R[0] = "U(CGMR)";
            R[1] = "CGMR";
            R[2] = uncertainty[10];
            R[3] = "Rectangular";
            R[4] = coefficients[10];
            R[5] = uncertainty[10] / coefficients[10];
            R[6] = sensitivity[10];
            R[7] = (uncertainty[10] / coefficients[10] * sensitivity[10]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[10] / coefficients[10] * sensitivity[10]), 2);

            //Uncertainty in the measured water to gas mass ratio
            R = VarUCorr.NewRow();
            R[0] = "U(WGMR)";
            R[1] = "WGMR";
            R[2] = uncertainty[11];
            R[3] = "Rectangular";
            R[4] = coefficients[11];
            R[5] = uncertainty[11] / coefficients[11];
            R[6] = sensitivity[11];
            R[7] = (uncertainty[11] / coefficients[11] * sensitivity[11]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[11] / coefficients[11] * sensitivity[11]), 2);

            if (GetOptionGroup("Meth").GetOption("Yes").BoolValue)
            {
                //Uncertainty in the measured methanol to gas mass ratio
                R = VarUCorr.NewRow();
                R[0] = "U(MGMR)";
                R[1] = "MGMR";
                R[2] = uncertainty[12];
                R[3] = "Rectangular";
                R[4] = coefficients[12];
                R[5] = uncertainty[12] / coefficients[12];
                R[6] = sensitivity[12];
                R[7] = (uncertainty[12] / coefficients[12] * sensitivity[12]) + MassUnit;
                VarUCorr.Rows.Add(R);
                qmCorr = qmCorr + Math.Pow((uncertainty[12] / coefficients[12] * sensitivity[12]), 2);
            }

            //Wet gas correction factor
            MassUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            R = VarUCorr.NewRow();
            // The wet gas correction term, already a flow value, with sensitivity 1 and divisor
            // √3.
            R[0] = "U(ϕ)";
            R[1] = "Correction factor";
            R[2] = uncertainty[13] + MassUnit;
            R[3] = "Rectangular";
            R[4] = coefficients[13];
            R[5] = uncertainty[13] / coefficients[13] + MassUnit;
            R[6] = sensitivity[13];
            R[7] = (uncertainty[13] / coefficients[13] * sensitivity[13]) + MassUnit;
            VarUCorr.Rows.Add(R);
            qmCorr = qmCorr + Math.Pow((uncertainty[13] / coefficients[13] * sensitivity[13]), 2);

            //Space
            R = VarUCorr.NewRow();
            VarUCorr.Rows.Add(R);

            //Final Row
            R = VarUCorr.NewRow();
            R[6] = "√Σ(ci·ui)²"; ;
            R[7] = Math.Sqrt(qmCorr);
            VarUCorr.Rows.Add(R);

            //---------------------Standard volume flow rate ---------------------

            uncertainty = calc[10];
            coefficients = calc[11];
            sensitivity = calc[12];
            double qs_sum = 0;

            //Uncertainty in measured mass flow rate
            var SVolFUnit = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            MassUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            R = VarUStdQg.NewRow();
            // This row's uncertainty is the corrected flow's expanded value and its divisor is k,
            // so column 5 gives back that flow's standard uncertainty.
            R[0] = "U(QMcorr)";
            R[1] = "Mass flow rate";
            R[2] = uncertainty[0] + MassUnit;
            R[3] = "Normal";
            R[4] = coefficients[0];
            R[5] = uncertainty[0] / coefficients[0] + MassUnit;
            R[6] = sensitivity[0];
            R[7] = (uncertainty[0] / coefficients[0] * sensitivity[0]) + SVolFUnit;
            VarUStdQg.Rows.Add(R);
            qs_sum = qs_sum + Math.Pow((uncertainty[0] / coefficients[0] * sensitivity[0]), 2);

            //Uncertainty in measured standard density
            var SDensityUnit = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
            R = VarUStdQg.NewRow();
            R[0] = "U(ps)";
            R[1] = "Standard density";
            R[2] = uncertainty[1] + SDensityUnit;
            R[3] = "Normal";
            R[4] = coefficients[1];
            R[5] = uncertainty[1] / coefficients[1] + SDensityUnit;
            R[6] = sensitivity[1];
            R[7] = (uncertainty[1] / coefficients[1] * sensitivity[1]) + SVolFUnit;
            VarUStdQg.Rows.Add(R);
            qs_sum = qs_sum + Math.Pow((uncertainty[1] / coefficients[1] * sensitivity[1]), 2);

            //Space
            R = VarUStdQg.NewRow();
            VarUStdQg.Rows.Add(R);

            //Final Row
            R = VarUStdQg.NewRow();
            R[6] = "√Σ(ci·ui)²"; ;
            R[7] = Math.Sqrt(qs_sum);
            VarUStdQg.Rows.Add(R);

            //---------------------Energy flow rate -------------------------

            uncertainty = calc[13];
            coefficients = calc[14];
            sensitivity = calc[15];
            double qe_sum = 0;

            //Uncertainty in measured standard volume flow rate
            var kW = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? EnergyPerTimeUnits.MJpers : EnergyPerTimeUnits.MJpers;
            var CVUnit = " " + EnumHelper.GetDescription(kW);
            // Labels follow the CalVal choice, matching which flow BlockCalculations multiplied by
            // the CV.
            SVolFUnit = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue
                ? EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)
                : EnumHelper.GetDescription(MassPerTimeUnits.KgPers));

            R = VarUStdQe.NewRow();
            R[0] = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "U(qs)" : "U(QMcorr)";
            R[1] = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "Standard volume flow rate" : "Corrected mass flow rate";
            R[2] = uncertainty[0] + SVolFUnit;
            R[3] = "Normal";
            R[4] = coefficients[0];
            R[5] = uncertainty[0] / coefficients[0] + SVolFUnit;
            R[6] = sensitivity[0];
            R[7] = (uncertainty[0] / coefficients[0] * sensitivity[0]) + CVUnit;
            VarUStdQe.Rows.Add(R);
            qe_sum = qe_sum + Math.Pow((uncertainty[0] / coefficients[0] * sensitivity[0]), 2);

            //Uncertainty in measured calorific value
            var CVtype = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue
                ? EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3)
                : EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));
            R = VarUStdQe.NewRow();
            R[0] = "U(CV)";
            R[1] = "Calorific value";
            R[2] = uncertainty[1] + CVtype;
            R[3] = "Normal";
            R[4] = coefficients[1];
            R[5] = uncertainty[1] / coefficients[1] + CVtype;
            R[6] = sensitivity[1];
            R[7] = (uncertainty[1] / coefficients[1] * sensitivity[1]) + CVUnit;
            VarUStdQe.Rows.Add(R);
            qe_sum = qe_sum + Math.Pow((uncertainty[1] / coefficients[1] * sensitivity[1]), 2);

            //Space
            R = VarUStdQe.NewRow();
            VarUStdQe.Rows.Add(R);

            //Final Row
            R = VarUStdQe.NewRow();
            R[6] = "√Σ(ci·ui)²"; ;
            R[7] = Math.Sqrt(qe_sum);
            VarUStdQe.Rows.Add(R);

            //----------------------------------------------------------------

            List<Dtos.UncertaintyTable> tables = new List<Dtos.UncertaintyTable>();
            // InputTables exposes the four budgets in this order, under these names.
            tables.Add(new Dtos.UncertaintyTable
            {
                Name = "Uncorrected Gas Mass Flow Rate",
                Table = VarUCorrG
            });

            tables.Add(new Dtos.UncertaintyTable
            {
                Name = "Corrected Gas Mass Flow Rate",
                Table = VarUCorr
            });

            tables.Add(new Dtos.UncertaintyTable
            {
                Name = "Gas Standard Volume Flow Rate",
                Table = VarUStdQg
            });

            tables.Add(new Dtos.UncertaintyTable
            {
                Name = "Energy Flow Rate",
                Table = VarUStdQe
            });
            InputTables=tables;
        }

        /// <summary>
        /// Builds the summary table by reading each registered output through GetOutput. Each of
        /// the sixteen reads runs BlockCalculations again. Values are requested per second through
        /// the unit indexer, while InitOutputs registered them in other units.
        /// </summary>
        private void UpdateOutputTable()
        {
            var table = CommonFunctions.CreateOutputTableAndColumns();

            var OutputsUnit = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);

            DataRow R = table.NewRow();
            R[0] = "qm uncorr";
            R[1] = "Uncorrected gas mass flow rate";
            R[2] = GetOutput("UncorrMassFlow").OutputUnit[MassPerTimeUnits.KgPers] + " " + OutputsUnit;
            R[3] = GetOutput("UncorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers] + " " + OutputsUnit;
            R[4] = "Normal";
            // Column 5 shows the coverage factor k, which is the same for every row.
            R[5] = (double)kfactor.InputUnit;
            R[6] = GetOutput("UncorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers] + " " + OutputsUnit;
            R[7] = GetOutput("UncorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(R);

            R = table.NewRow();
            R[0] = "qm";
            R[1] = "Corrected gas mass flow rate";
            R[2] = GetOutput("CorrMassFlow").OutputUnit[MassPerTimeUnits.KgPers] + " " + OutputsUnit;
            R[3] = GetOutput("CorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers] + " " + OutputsUnit;
            R[4] = "Normal";
            R[5] = (double)kfactor.InputUnit;
            R[6] = GetOutput("CorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers] + " " + OutputsUnit;
            R[7] = GetOutput("CorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(R);

            OutputsUnit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            R = table.NewRow();
            R[0] = "qs";
            R[1] = "Gas standard volume flow rate";
            R[2] = GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3pers] + " " + OutputsUnit;
            R[3] = GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers] + " " + OutputsUnit;
            R[4] = "Normal";
            R[5] = (double)kfactor.InputUnit;
            R[6] = GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers] + " " + OutputsUnit;
            R[7] = GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(R);

            OutputsUnit = EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);
            R = table.NewRow();
            R[0] = "qe";
            R[1] = "Energy flow rate";
            R[2] = GetOutput("EnergyFlow").OutputUnit[EnergyPerTimeUnits.MJpers] + " " + OutputsUnit;
            R[3] = GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers] + " " + OutputsUnit;
            R[4] = "Normal";
            R[5] = (double)kfactor.InputUnit;
            R[6] = GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers] + " " + OutputsUnit;
            R[7] = GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

            table.Rows.Add(R);
            OutputTable = table;
           
        }
        #endregion

        /// <summary>
        /// Finds each sensitivity by a central difference. Input i is stepped down and up by its
        /// standard uncertainty u = U/div, c026 is re-run through GetC026Outputs(inputs), and the
        /// result is (q₊ − q₋)/(2u) using the dry flow. For example, Cd 0.99 with U 0.0138 and
        /// divisor 2 is stepped to 0.9831 and 0.9969, and the flow difference is divided by 0.0138.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div)
        {
            
            // inp1 is the same array as inp, not a copy. The caller's array changes during each
            // pass and is restored by the last line of the pass.
            var inp1 = inp;
            var m_unc1 = m_unc;
            var sensitivityCoeff = new double[inp.Length];
            var actualPlusM1 = new double[inp.Length];
            var actualMinusM1 = new double[inp.Length];
            var PGas_fwGM1 = new double[inp.Length];
            var PGas_swGM1 = new double[inp.Length];
            var sensitivity = new double[inp.Length];
            for (int i = 0; i < inp.Length; i++)
            {
                // Index 13 is the correction factor's term, which is already a flow value. The
                // loop stops here, so any entry after 13 would keep sensitivity 0.
                if (i == 13)
                {
                    // sensitivity to the wet gas correction factor is unity
                    sensitivity[i] = 1;
                    break;
                }
                // The step is the standard uncertainty, the same u that the table shows in column
                // 5.
                sensitivityCoeff[i] = m_unc1[i] / PD_Div[i];
                actualPlusM1[i] = inp1[i] + sensitivityCoeff[i];
                actualMinusM1[i] = inp1[i] - sensitivityCoeff[i];
                // Lower point first. Only input i differs from the unperturbed set, because every
                // earlier index has been restored.
                inp1[i] = actualMinusM1[i];
                PGas_fwGM1[i] = GetC026Outputs(inp1)[0];
                inp1[i] = actualPlusM1[i];
                PGas_swGM1[i] = GetC026Outputs(inp1)[0];
                sensitivity[i] = 0;
                // A zero uncertainty gives a zero step, and (q − q)/0 would be NaN. The guard
                // leaves the sensitivity at 0 instead, which is how the methanol entries stay 0
                // when Meth is No.
                if (m_unc1[i] != 0)
                {
                    sensitivity[i] = (PGas_swGM1[i] - PGas_fwGM1[i]) / (2 * sensitivityCoeff[i]);
                }
                // Moves back from x + u to x, up to floating-point rounding.
                inp1[i] = inp1[i] - sensitivityCoeff[i];
            }

            return sensitivity;
        }

        /// <summary>
        /// Copies the current options and inputs into c026 and reads seven results back: [0]
        /// Qmg_dry, [1] Qmg_saturated, [2] Qsv_g, [3] F, [4] Beta, [5] Cd, [6] Epsilon. With inputs
        /// null, every value comes from this class's inputs. With an array, the stepped quantities
        /// come from it by the index map of qm_corr_Inputs, and the rest still come from the
        /// inputs.
        /// </summary>
        private double[] GetC026Outputs(double[] inputs = null)
        {
            // FirstOrDefault yields null when no option in the group is selected, and option.Id
            // would then throw. Each radio group is expected to hold one selection.
            var option = GetOptionGroup("YearStandard").Options.Where(x => x.BoolValue).FirstOrDefault();
            c026.GetOptionGroup("YearStandard").GetOption(option.Id).Value = true;

            // The unperturbed run mirrors the user's Cd choice. Stepped runs select UserEntered in
            // c026 alongside writing inputs[0] to its Cd input.
            if (inputs == null)
            {
                option = GetOptionGroup("DischargeCoeff").Options.Where(x => x.BoolValue).FirstOrDefault();
                c026.GetOptionGroup("DischangeCoeff").GetOption(option.Id).Value = true;
            }
            else
            {
                c026.GetOptionGroup("DischangeCoeff").GetOption("UserEntered").Value = true;
            }
            
            option = GetOptionGroup("Temperature").Options.Where(x => x.BoolValue).FirstOrDefault();
            c026.GetOptionGroup("Temperature").GetOption(option.Id).Value = true;
            // Each value is read from this class with the (double) cast and written to c026 as a
            // bare double.
            c026.GetInput("Cd").Value = inputs == null ? (double)GetInput("Cd").InputUnit : inputs[0];
            c026.GetInput("Du").Value = inputs == null ? (double)GetInput("PipeDia").InputUnit : inputs[1];
            c026.GetInput("alphaD").Value = (double)GetInput("PipeTempCo").InputUnit;
            c026.GetInput("TDcal").Value = (double)GetInput("PipeCalTemp").InputUnit;
            c026.GetInput("dinu").Value = inputs == null ? (double)GetInput("VenturiDia").InputUnit : inputs[2];
            c026.GetInput("alphadin").Value = (double)GetInput("VenturiTempCo").InputUnit;
            c026.GetInput("Tdincal").Value = (double)GetInput("VenturiCalTemp").InputUnit;
            c026.GetInput("Psic").Value = inputs == null ? (double)GetInput("ConRatio").InputUnit : inputs[10];
            c026.GetInput("Psiw").Value = inputs == null ? (double)GetInput("WaterRatio").InputUnit : inputs[11];
            // T and T3 both receive the same temperature, so stepping index 4 moves both together.
            c026.GetInput("T").Value = inputs == null ? (double)GetInput("Temperature").InputUnit : inputs[4];
            c026.GetInput("T3").Value = inputs == null ? (double)GetInput("Temperature").InputUnit : inputs[4];
            c026.GetInput("P").Value = inputs == null ? (double)GetInput("Pressure").InputUnit : inputs[5];
            c026.GetInput("dP").Value = inputs == null ? (double)GetInput("DiffPressure").InputUnit : inputs[3];
            c026.GetInput("Rhog").Value = inputs == null ? (double)GetInput("Density").InputUnit : inputs[6];
            c026.GetInput("mu").Value = (double)GetInput("u1").InputUnit;
            // ReDI is fixed and not taken from any input.
            c026.GetInput("ReDI").Value = 300000;
            c026.GetInput("k").Value = (double)GetInput("IsentEx").InputUnit;
            c026.GetInput("g").Value = (double)GetInput("g").InputUnit;
            c026.GetInput("Rhow").Value = inputs == null ? (double)GetInput("pwat").InputUnit : inputs[8];
            c026.GetInput("Rhoc").Value = inputs == null ? (double)GetInput("pcon").InputUnit : inputs[7];
            // Standard density goes to c026 but is never stepped. Its uncertainty enters only the
            // standard-volume block.
            c026.GetInput("Rhosg").Value = (double)GetInput("StdDensity").InputUnit;
            // With methanol off, the ratio is 0 and the density a fixed 1.0, whatever is in pmet,
            // MethRatio or inputs[9] and [12].
            if (GetOptionGroup("Meth").GetOption("No").BoolValue)
            {
                c026.GetInput("Rhom").Value = 1.0;
                c026.GetInput("Psim").Value = 0.0;
            }
            else
            {
                c026.GetInput("Rhom").Value = inputs == null ? (double)GetInput("pmet").InputUnit : inputs[9];
                c026.GetInput("Psim").Value = inputs == null ? (double)GetInput("MethRatio").InputUnit : inputs[12];
            }

            // Index positions in this array are used by BlockCalculations and InitIntermediates:
            // 0, 2 and 3 to 6. Reordering it breaks both.
            return new double[] { 
                (double)c026.GetOutput("Qmg_dry").OutputUnit, 
                (double)c026.GetOutput("Qmg_saturated").OutputUnit, 
                (double)c026.GetOutput("Qsv_g").OutputUnit,
                (double)c026.GetIntermediate("F").OutputUnit,
                (double)c026.GetIntermediate("Beta").OutputUnit,
                (double)c026.GetIntermediate("Cd").OutputUnit,
                (double)c026.GetIntermediate("Epsilon").OutputUnit,
            };
        }

        /// <summary>
        /// Returns the absolute Cd uncertainty: a base fraction chosen by Cd_opion, plus U_Cdadd,
        /// times Cd. Options 1 to 3 use fixed fractions, option 4 depends on beta, and any other
        /// value uses U_Cdin. U_Cdadd is added to the fraction directly, so it must be on the same
        /// fractional scale.
        /// </summary>
        private static double Fun_UCd(double Cd, double U_Cdadd, double U_Cdin, double beta, int Cd_opion)
        {
            double cdIn;
            if (Cd_opion == 1)
                cdIn = 0.007;   //U(Cd) of a classical venturi with 'As cast' Convergent Section, including manufacturing tolerances
            else if (Cd_opion == 2)
                cdIn = 0.015;   //U(Cd) of a classical venturi with rough welded sheet iron, including manufacturing tolerances
            else if (Cd_opion == 3)
                cdIn = 0.01;   //U(Cd) ) of a classical venturi with machined convergent section, including manufacturing tolerances
            else if (Cd_opion == 4)
                cdIn = (1.2 + 1.5 * Math.Pow(beta, 4.0)) / 100; //U(Cd) of a Venturi Nozzle, including manufacturing tolerances
            else
                cdIn = U_Cdin;

            // For example, option 3 with U_Cdadd 0.002 and Cd 0.995 gives (0.01 + 0.002)·0.995 =
            // 0.01194.
            return (cdIn + U_Cdadd) * Cd;
        }

        /// <summary>
        /// Computes (0.04 + B⁸)·(Δp/P)·ε, so Δp and P must share a unit. With beta 0.6, B⁸ ≈
        /// 0.0168; 100 mbar against 50 bar gives Δp/P = 0.002, so the result is about 1.14e-4·ε.
        /// </summary>
        private static double Fun_U_e(double P, double diffPress, double e, double B)
        {
            return (0.04 + Math.Pow(B, 8.0)) * (diffPress / P * e);
        }

        /// <summary>
        /// Sensitivities of the flow to each entry of U in BlockCalculations. They are linear in Cd
        /// and ε (q/Cd, q/ε), square-root in density (q/2ρ), and beta-dependent for the two
        /// diameters. The diameter terms divide by 1000·d and 1000·D to pair with the ×1000
        /// uncertainties. The last two are 1 because computation and drift are already flow values.
        /// </summary>
        private static double[] Sens_qm(double qm, double dP, double p, double D, double d, double B, double Cd, double e)
        {
            var S1 = qm / Cd;
            var S2 = qm / e;
            var S3 = qm / (1000 * d) * (2 / (1 - Math.Pow(B, 4.0)));
            var S4 = qm / (1000 * D) * (2 * Math.Pow(B, 4.0) / (1 - Math.Pow(B, 4.0)));
            // 0.02 is 2/100, which multiplies the square-root sensitivity q/(2Δp) by 100. That is
            // the number of pascals in one mbar, so the term is per mbar when Δp is held in
            // pascals, matching the mbar entry in U.
            var S5 = qm / (0.02 * dP);
            var S6 = qm / (2 * p);
            return new double[] { S1, S2, S3, S4, S5, S6, 1, 1 };
        }

        /// <summary>
        /// Partial derivatives of qm/ps: 1/ps for qm and qm/ps² (as a magnitude) for ps. For
        /// example, qm 10 and ps 0.8415 give about 1.188 and 14.12.
        /// </summary>
        private static double[] Sens_qs(double qm, double ps)
        {
            var S7 = 1 / ps;
            var S8 = qm / Math.Pow(ps, 2.0);
            return new double[] { S7, S8 };
        }

        /// <summary>
        /// Partial derivatives of flow × CV: the CV for the flow term and the flow for the CV term.
        /// It is called for both the volume and mass bases, with qm in the qs slot and CVmass in
        /// the CVvol slot for the latter.
        /// </summary>
        private static double[] Sens_qe(double qs, double CVvol)
        {
            var S9 = CVvol;
            var S10 = qs;
            return new double[] { S9, S10 };
        }
    }
}
