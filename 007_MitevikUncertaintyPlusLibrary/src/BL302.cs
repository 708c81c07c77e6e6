/*
 * Computes a wet gas orifice plate measurement and its uncertainty budgets for four results:
 * uncorrected gas mass flow, wet-gas corrected gas mass flow, gas standard volume flow and energy
 * flow. The flow values come from an embedded C311 calculation. GetC311Outputs loads C311 with
 * this calculation's selected options and input values and reads its results back as a fixed
 * 13-element array. BlockCalculations1 to 4 each combine uncertainties with sensitivities through
 * CommonFunctions.Fun_Comb_Unc. Block 2 gets its sensitivities numerically by rerunning fresh C311
 * instances with perturbed inputs, and blocks 3 and 4 take the expanded uncertainty of an earlier
 * result as one of their own inputs. UpdateInputTable and UpdateOutputTable turn the same block
 * results into display tables, while the registered outputs and intermediates are lambdas that
 * call the blocks when read.
 */
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using System.Data;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
     /// <summary>
     /// The Init* overrides register the option groups, inputs, intermediates, outputs and
     /// activations that every other member looks up by string id, so renaming an id means changing
     /// each GetInput, GetOutput, GetIntermediate or GetOptionGroup call that uses it.
     /// </summary>
     public class BL302 : UncertaintyCalculation
    {
        public const string CalcTitle = "Wet Gas Orifice Plate";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/06/2017";

        /// <summary>
        /// Coverage factor input, kept as a field because all four blocks and both table builders
        /// read it; it is assigned in InitInputs, and the constructor's table builds already
        /// dereference it.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Shared C311 instance for unperturbed evaluations through the one-argument GetC311Data;
        /// the perturbed runs in Fun_sens build their own instances and leave this one alone.
        /// </summary>
        private C311 c311 = new C311();

        public BL302()
        {
            UncertaintyRef = "BL-302";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with the en-GB culture so the constant is read day-first whatever the
            // machine's culture is.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // Hands the table builders to the base class through these delegate properties, so the
            // base class can rebuild the tables with this class's logic.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Building the tables here runs every block and several C311 evaluations, so kfactor,
            // all inputs, option groups and outputs must already be registered when the
            // constructor body starts.
            UpdateInputTable();
            UpdateOutputTable();
            // Puts the shared C311's inputs into SI units after the table builds; GetC311Outputs
            // repeats this at the start of every evaluation.
            c311.AllInputsToSiUnit();
        }

        /// <summary>
        /// The ids of the tapping, liquid type, liquid density, temperature and Chisholm groups,
        /// and of their options, are copied by name onto C311 in GetC311Outputs, so they must match
        /// the ids C311 declares; CalVal and the two diameter-uncertainty groups are read only
        /// inside this class.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // CalVal decides in BlockCalculations4 whether energy flow is built from standard
            // volume and volumetric CV or from corrected mass and mass CV, and it also picks the
            // unit labels of table 4.
            var calValGroup = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            calValGroup.AddOption("Vol", true, true, "Volume based");
            calValGroup.AddOption("Mass", false, true, "Mass based");

            var tappingOptionGroup = AddOptionGroup(OptionGroupType.Radio, "o_tappOptnGp", "Tapping type");
            tappingOptionGroup.AddNamedOption("FlangeOptn", "Flange", true);
            tappingOptionGroup.AddNamedOption("D_D2Optn", "D / D2", false);
            tappingOptionGroup.AddNamedOption("CornerOptn", "Corner", false);

            var liquidTypeOptionGroup = AddOptionGroup(OptionGroupType.Radio, "o_Liq_TypeOptnGp", "Liquid");
            liquidTypeOptionGroup.AddNamedOption("HydroOptn", "Hydrocarbon", true);
            liquidTypeOptionGroup.AddNamedOption("WaterOptn", "Water", false);
            liquidTypeOptionGroup.AddNamedOption("WaterHydroOptn", "Water-hydrocarbon mixture", false);

            // Choosing Downstream (P3) also makes GetC311Outputs switch on two extra C311 options
            // that this calculation does not expose.
            var temperatureOptionGroup = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature");
            temperatureOptionGroup.AddNamedOption("UpstrmOptn", "Upstream (P1)", true);
            temperatureOptionGroup.AddNamedOption("DownstrmOptn", "Downstream (P3)", false);

            var liquidDensityOptionGroup = AddOptionGroup(OptionGroupType.Radio, "o_LiqDenOptnGp", "Liquid density", false);
            liquidDensityOptionGroup.AddNamedOption("UserEntOptn", "User entered", true);
            liquidDensityOptionGroup.AddNamedOption("CalcOptn", "Calculated", false);

            // Calculated, the default, makes GetC311Outputs read C311's qmg_corr, xLM and cCh;
            // User entered reads the Chis1 variants instead.
            var chisholmOptionGroup = AddOptionGroup(OptionGroupType.Radio, "o_ChisOptnGp", "Chisholm exponent (n)");
            chisholmOptionGroup.AddNamedOption("UserEntOptn", "User entered", false);
            chisholmOptionGroup.AddNamedOption("CalcOptn", "Calculated", true);

            // UncLimit takes the pipe diameter uncertainty from CommonFunctions.Fun_dia in
            // BlockCalculations1; UserEntered uses PipeU_Du, which InitActivations ties to that
            // option.
            var pipeDiaUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "PipeDiameterUnc", "Pipe diameter uncertainty");
            pipeDiaUncOptionGroup.AddOption("UserEntered", false, true, "User entered");
            pipeDiaUncOptionGroup.AddOption("UncLimit", true, true, "Standard default");

            // Same choice for the orifice: UncLimit uses element 0 of Fun_dia, UserEntered uses
            // OrificeUdu.
            var orificeDiaUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "OrificeDiameterUnc", "Orifice diameter uncertainty");
            orificeDiaUncOptionGroup.AddOption("UserEntered", false, true, "User entered");
            orificeDiaUncOptionGroup.AddOption("UncLimit", true, true, "Standard default");
        }

        /// <summary>
        /// Registers the inputs with their display units; the blocks read them through the
        /// InputUnit cast, and UpdateInputTable treats diameter and differential pressure values
        /// from the blocks as metres and pascals when it converts them for display.
        /// </summary>
        protected override void InitInputs()
        {
            // k is passed as the coverage factor to every Fun_Comb_Unc call and, in blocks 3 and
            // 4, divides an earlier expanded uncertainty back to a standard one.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 100, true, UnitTypeBase.UTLength, LengthUnits.mm);
            AddInput("Pipe data", "PipeTempCo", "Pipe temperature expansion coefficient", 1.1E-05, true, UnitTypeBase.UTPerTemperature, PerTemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true, UnitTypeBase.UTTemperature, TemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeU_Du", "Uncertainty in measured pipe diameter", 1, false, UnitTypeBase.UTLength, LengthUnits.mm);
            AddInput("Orifice data", "OrificeDia", "Orifice throat diameter (d)", 60, true, UnitTypeBase.UTLength, LengthUnits.mm);
            AddInput("Orifice data", "OrificeTempCo", "Orifice thermal expansion coefficient", 1.6E-05, true, UnitTypeBase.UTPerTemperature, PerTemperatureUnits.Celcius);
            AddInput("Orifice data", "OrificeCalTemp", "Orifice calibration temperature", 20, true, UnitTypeBase.UTTemperature, TemperatureUnits.Celcius);
            AddInput("Orifice data", "OrificeUdu", "Uncertainty in measured orifice diameter", 0.1, false, UnitTypeBase.UTLength, LengthUnits.mm);
            // Gas mass ratio reaches C311 as XInput, either directly or as position 6 of the
            // perturbed array in BlockCalculations2, where its uncertainty U_GMR is treated as
            // rectangular.
            AddInput("Process data", "GMRatio", "Gas mass ratio", 0.05, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "U_GMR", "Uncertainty in gas mass ratio", 0.005, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "pliq", "Liquid density", 800, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "U_pliq", "Uncertainty in liquid density", 8, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "pHliq", "Hydrocarbon liquid density", 800, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "U_pHliq", "Uncertainty in hydrocarbon liquid density", 8, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "pwat", "Water density", 1020, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "U_wat", "Uncertainty in water density", 10, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            // Water liquid mass ratio reaches C311 as WLMRInput; with a zero uncertainty Fun_sens
            // skips it and table 2 drops its row.
            AddInput("Process data", "WaterRatio", "Water liquid mass ratio", 0, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "U_WLMR", "Uncertainty in water liquid mass ratio", 0, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "pmet", "Methanol density", 805, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "U_met", "Uncertainty in methanol density", 16, false, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Process data", "MethRatio", "Methanol to gas mass ratio", 0, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "U_MGMR", "Uncertainty in methanol to gas mass ratio", 0, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "u1", "Dynamic viscosity", 0.018, true, UnitTypeBase.UTViscosity, ViscosityUnits.cP);
            AddInput("Process data", "IsentEx", "Isentropic exponent", 1.3, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Process data", "g", "Gravity", 9.80665, false, UnitTypeBase.UTAcceleration, AccelerationUnits.mPerSecPerSec);
            // Passed to C311 as nInput on every run, whichever Chisholm option is selected.
            AddInput("Process data", "nInput", "Chisholm exponent (n)", 0.25, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Uncertainty parameters", "U_WGC", "Uncertainty in wet gas correction", 2, true, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            // Drift and Computation are factors that BlockCalculations1 scales by the uncorrected
            // flow and BlockCalculations2 by the corrected flow, turning them into absolute flow
            // terms.
            AddInput("Uncertainty parameters", "Drift", 0.1, true, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Computation", 0.01, true, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            AddInput("Discharge coefficient", "Cd", "Discharge Coefficient", 0, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddInput("Discharge coefficient", "U_Cdin", "Uncertainty in discharge coefficient", 0, false, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            // These three are summed in BlockCalculations1 into Uadd, an extra allowance passed to
            // Fun_U_Cd.
            AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/Orifice alignment", 0, true, UnitTypeBase.UTFactor, FactorUnits.PerCent);
            AddInput("Prerequisites", "Pressure", 0, true, UnitTypeBase.UTPressureU, PressureUUnits.bar);
            // Differential pressure feeds C311 as deltaPInput, Fun_U_e and the block 1
            // sensitivities; in BlockCalculations2 it is position 2 of the perturbed array.
            AddInput("Prerequisites", "DiffPressure", "Differential pressure", 0, true, UnitTypeBase.UTPressureU, PressureUUnits.mbar);
            AddInput("Prerequisites", "Temperature", 50, true, UnitTypeBase.UTTemperature, TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Density", 41.6732638604414, true, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            // Standard density divides the corrected mass flow into the standard volume flow in
            // blocks 3 and 4.
            AddInput("Prerequisites", "StdDensity", "Standard density", 0.84148249, true, UnitTypeBase.UTStandardDensity, StandardDensityUnits.Kgperm3);
            // Only one of the two calorific values is used, chosen by the CalVal group in
            // BlockCalculations4.
            AddInput("Prerequisites", "CVvol", "Calorific Value (Volumetric)", 43.2699286, true, UnitTypeBase.UTEnergyPerStandardVolume, EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "CVmass", "Calorific Value (Mass)", 51.4163181385905, true, UnitTypeBase.UTEnergyPerMass, EnergyPerMassUnits.MJperKg);
            AddInput("Prerequisites", "UPress", "Uncertainty in pressure", 0.2505545, true, UnitTypeBase.UTPressureU, PressureUUnits.bar);
            // UDiffPress and UDensity are used as expanded uncertainties with divisor 2 in both
            // mass flow budgets.
            AddInput("Prerequisites", "UDiffPress", "Uncertainty in differential pressure", 0.319705715, true, UnitTypeBase.UTPressureU, PressureUUnits.mbar);
            AddInput("Prerequisites", "UTemp", "Uncertainty in temperature", 0.46306047, true, UnitTypeBase.UTTemperatureDifference, TemperatureDifferenceUnits.Kelvin);
            AddInput("Prerequisites", "UDensity", "Combined expanded uncertainty in line density", 0.24823945, true, UnitTypeBase.UTDensity, DensityUnits.Kgperm3);
            AddInput("Prerequisites", "UStdDensity", "Combined expanded uncertainty in standard density", 0.00110635, true, UnitTypeBase.UTStandardDensity, StandardDensityUnits.Kgperm3);
            // BlockCalculations4 reads these two calorific uncertainties, and the CV values
            // themselves, through MJ-based unit indexers rather than the InputUnit cast.
            AddInput("Prerequisites", "UVolCal", "Combined expanded uncertainty in volumetric calorific value", 0.05691286, true, UnitTypeBase.UTEnergyPerStandardVolume, EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "UMassCal", "Combined expanded uncertainty in mass calorific value", 0.06332791, true, UnitTypeBase.UTEnergyPerMass, EnergyPerMassUnits.MJperKg);
        }

        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Each intermediate is a lambda that runs a new evaluation when read, and the indices must
        /// follow the array layout of GetC311Outputs: 4 Cd, 5 Beta, 6 Re, 7 e1, 10 xLM, 11 cCh, 12
        /// n.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "Beta", "Beta ratio", () => { return GetC311Data()[5]; }, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cd", "Discharge coefficient", () => { return GetC311Data()[4]; }, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Re", "Reynolds number", () => { return GetC311Data()[6]; }, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "e1", "Expansibility factor", () => { return GetC311Data()[7]; }, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "xLM", "Lockhart-Martinelli parameter", () => { return GetC311Data()[10]; }, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "cCh", "Chisholm coefficient (Cch)", () => { return GetC311Data()[11]; }, true, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "n", "Chisholm exponent (n) ", () => { return GetC311Data()[12]; }, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            // The four u_ values are element 4 of BlockCalculations1's result, so each read reruns
            // that whole block.
            AddIntermediate("Intermediates", "u_Cd", "u_Cd", () => { return BlockCalculations1()[4][0]; }, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "u_E", "u_E", () => { return BlockCalculations1()[4][1]; }, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "u_du", "u_du", () => { return BlockCalculations1()[4][2]; }, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "u_Du", "u_Du", () => { return BlockCalculations1()[4][3]; }, false, UnitTypeBase.UTScalar, ScalarUnits.Scalar);
        }

        /// <summary>
        /// Each OutputValuesWithUncertainties pairs a value with three uncertainties taken from row
        /// 0 of one block: element 3 is the value, 2 the standard absolute uncertainty, 0 the
        /// expanded absolute uncertainty and 1 the expanded relative uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "UncorrMassFlow", "Uncorrected gass mass flow rate", () => { return BlockCalculations1()[0][3]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "UnCorrMassStdAbsUnc", "Mass", () => { return BlockCalculations1()[0][2]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "UnCorrMassExpAbsUnc", "Mass", () => { return BlockCalculations1()[0][0]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "UnCorrMassExpRelUnc", "Mass", () => { return BlockCalculations1()[0][1]; }, true, UnitTypeBase.UTFactor, FactorUnits.PerCent)
            });
            // CorrMassFlow and CorrMassFlowConverted both return element 0 of a C311 evaluation;
            // only the second is grouped with uncertainties.
            AddOutput("Outputs", "CorrMassFlow", "Corrected gass mass flow rate", () => { return GetC311Data()[0]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr);
            // These uncertainties come from BlockCalculations2, whose numerical sensitivities need
            // many C311 runs; blocks 3 and 4 also look up CorrMassExpAbsUnc by its id.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "CorrMassFlowConverted", "Corrected gass mass flow rate", () => { return GetC311Data()[0]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "CorrMassStdAbsUnc", "Mass", () => { return BlockCalculations2()[0][2]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "CorrMassExpAbsUnc", "Mass", () => { return BlockCalculations2()[0][0]; }, true, UnitTypeBase.UTMassPerTime, MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "CorrMassExpRelUnc", "Mass", () => { return BlockCalculations2()[0][1]; }, true, UnitTypeBase.UTFactor, FactorUnits.PerCent)
            });
            // Standard volume flow and its uncertainties come from BlockCalculations3;
            // BlockCalculations4 reads StdVolExpAbsUnc by id when the volume calorific value is
            // selected.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "StdVolFlow", "Gas standard volume flow rate", () => { return BlockCalculations3()[0][3]; }, true, UnitTypeBase.UTStandardVolumePerTime, StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdVolStdAbsUnc", "Mass", () => { return BlockCalculations3()[0][2]; }, true, UnitTypeBase.UTStandardVolumePerTime, StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdVolExpAbsUnc", "Mass", () => { return BlockCalculations3()[0][0]; }, true, UnitTypeBase.UTStandardVolumePerTime, StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdVolExpRelUnc", "Mass", () => { return BlockCalculations3()[0][1]; }, true, UnitTypeBase.UTFactor, FactorUnits.PerCent)
            });
            // Energy results are declared in kJ/s, while UpdateOutputTable shows them in MJ/s
            // through the unit indexer.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "EnergyFlow", "Energy flow rate", () => { return BlockCalculations4()[0][3]; }, true, UnitTypeBase.UTEnergyPerTime, EnergyPerTimeUnits.KJpers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Mass", () => { return BlockCalculations4()[0][2]; }, true, UnitTypeBase.UTEnergyPerTime, EnergyPerTimeUnits.KJpers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Mass", () => { return BlockCalculations4()[0][0]; }, true, UnitTypeBase.UTEnergyPerTime, EnergyPerTimeUnits.KJpers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Mass", () => { return BlockCalculations4()[0][1]; }, true, UnitTypeBase.UTFactor, FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links options to the inputs, intermediates or option groups they activate; one item can
        /// be linked from several options, such as pliq from the hydrocarbon, water and
        /// user-entered density options.
        /// </summary>
        protected override void InitActivations()
        {
            // The liquid density group is tied only to the mixture option, which matches
            // UpdateInputTable: it drops the liquid density row only when the mixture type and a
            // calculated density are both chosen.
            GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterHydroOptn").Activates(GetOptionGroup("o_LiqDenOptnGp"));
            GetOptionGroup("PipeDiameterUnc").GetOption("UserEntered").Activates(GetInput("PipeU_Du"));
            GetOptionGroup("OrificeDiameterUnc").GetOption("UserEntered").Activates(GetInput("OrificeUdu"));

            var hydro = GetOptionGroup("o_Liq_TypeOptnGp").GetOption("HydroOptn");
            hydro.Activates(GetInput("pliq"));
            hydro.Activates(GetInput("U_pliq"));

            var water = GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterOptn");
            water.Activates(GetInput("pliq"));
            water.Activates(GetInput("U_pliq"));

            // For the mixture, the water and hydrocarbon densities and the water mass ratio, each
            // with its uncertainty, become relevant instead of the single liquid density.
            var waterHydrocarbonMixture = GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterHydroOptn");
            waterHydrocarbonMixture.Activates(GetInput("pwat"));
            waterHydrocarbonMixture.Activates(GetInput("U_wat"));
            waterHydrocarbonMixture.Activates(GetInput("pHliq"));
            waterHydrocarbonMixture.Activates(GetInput("U_pHliq"));
            waterHydrocarbonMixture.Activates(GetInput("WaterRatio"));
            waterHydrocarbonMixture.Activates(GetInput("U_WLMR"));

            var userEntered = GetOptionGroup("o_LiqDenOptnGp").GetOption("UserEntOptn");
            userEntered.Activates(GetInput("pliq"));
            userEntered.Activates(GetInput("U_pliq"));

            var calculated = GetOptionGroup("o_LiqDenOptnGp").GetOption("CalcOptn");
            calculated.Activates(GetInput("pwat"));
            calculated.Activates(GetInput("U_wat"));
            calculated.Activates(GetInput("pHliq"));
            calculated.Activates(GetInput("U_pHliq"));

            // A calculated Chisholm exponent ties in gravity and the n intermediate; user entry
            // ties in nInput instead.
            var chisCalc = GetOptionGroup("o_ChisOptnGp").GetOption("CalcOptn");
            chisCalc.Activates(GetInput("g"));
            chisCalc.Activates(GetIntermediate("n"));
            GetOptionGroup("o_ChisOptnGp").GetOption("UserEntOptn").Activates(GetInput("nInput"));
        }

        /// <summary>
        /// Results: u_Cd, u_E, u_du, u_Du
        /// </summary>
        private double[][] BlockCalculations1()
        {
            // Builds the budget for the uncorrected mass flow from one C311 evaluation: it derives
            // the Cd, expansibility and diameter uncertainties and combines eight contributions,
            // each with divisor 2. It returns five arrays: [0] the three combined results plus qm,
            // [1] the eight expanded uncertainties, [2] the divisors, [3] the sensitivities and
            // [4] the derived values that BlockCalculations2 and the intermediates reuse.
            var c311Data = GetC311Data();
            // Indices follow GetC311Outputs: 2 is C311's uncorrected qm output, 8 and 9 the
            // orifice and pipe diameters, 4 to 7 Cd, beta, Re and expansibility.
            double qm = c311Data[2];
            double D = c311Data[9];
            double d = c311Data[8];
            double beta = c311Data[5];
            double Cd = c311Data[4];
            double Re = c311Data[6];
            double E = c311Data[7];

            double udu = 0; 
            double uDu = 0;

            // Prerequisites

            double kf = (double)kfactor.InputUnit;
            // These values come through the InputUnit cast and are combined with C311 results from
            // the same evaluation; pbar and dp go to Fun_U_e as read here.
            double pbar = (double)GetInput("Pressure").InputUnit;
            double dmm = (double)GetInput("OrificeDia").InputUnit;
            double Dmm = (double)GetInput("PipeDia").InputUnit;
            double rho1 = (double)GetInput("Density").InputUnit;
            double dp = (double)GetInput("DiffPressure").InputUnit;
            double kappa = (double)GetInput("IsentEx").InputUnit;
            // Drift and computation factors become absolute flows by scaling with qm; for example
            // a factor of 0.001 with qm of 5 gives 0.005 in qm's units.
            double pt = (double)GetInput("Drift").InputUnit * qm;
            double pc = (double)GetInput("Computation").InputUnit * qm;

            // Uncertainty parameters
            double u_Den = (double)GetInput("UDensity").InputUnit;
            double u_Dp = (double)GetInput("UDiffPress").InputUnit;
            double u_dmm = (double)GetInput("OrificeUdu").InputUnit;
            double u_Dmm = (double)GetInput("PipeU_Du").InputUnit;
            // The three additional Cd allowances are summed linearly before they reach Fun_U_Cd.
            var Uadd = (double)GetInput("StrLengths").InputUnit + (double)GetInput("PipeCircle").InputUnit + (double)GetInput("Alignment").InputUnit;
            // Beta is rounded to 12 decimal places before Fun_U_Cd, so differences past that place
            // cannot change the returned Cd uncertainty.
            double ucd = CommonFunctions.Fun_U_Cd(D, Math.Round(beta, 12), Cd, Uadd, Re, 0, 2);
            double ue = CommonFunctions.Fun_U_e(pbar, dp, E, kappa, 0, 0, 2d);
          
            //  Orifice diameter uncertainty limits
            if (GetOptionGroup("OrificeDiameterUnc").GetOption("UncLimit").BoolValue)
            {
                // Fun_dia returns the orifice limit at index 0 and the pipe limit at index 1; the
                // pipe branch below repeats the same call.
                udu = CommonFunctions.Fun_dia(dmm, Dmm, 0, 2)[0];
            }
            else
            { 
                // User-entered value from OrificeUdu, read only when the UncLimit option is off.
                udu = u_dmm;
            }

            //  Pipe diameter uncertainty limits
            if (GetOptionGroup("PipeDiameterUnc").GetOption("UncLimit").BoolValue)
            {
                uDu = CommonFunctions.Fun_dia(dmm, Dmm, 0, 2)[1];
            }
            else
            { 
                uDu = u_Dmm;
            }

            // The order here is fixed: pdDin, SensBL and the rows of table 1 index this array by
            // position (0 Cd, 1 expansibility, 2 d, 3 D, 4 Δp, 5 density, 6 computation, 7 drift).
            double[] uBLInp = new double[] { ucd, ue, udu, uDu, u_Dp, u_Den, pc, pt };
            //Sensitivity
            double[] SensBL = CommonFunctions.Fun_Sens_QmBL302(qm, d, D, dp, rho1, beta, Cd, E);
           

            // Uncertainty divided
            double[] pdDin = { 2, 2, 2, 2, 2, 2, 2, 2 };
            // InitOutputs maps Fun_Comb_Unc's results as expanded absolute (0), expanded relative
            // (1) and standard absolute (2), with qm as the reference flow and kf as the coverage
            // factor.
            double[] uncfun = CommonFunctions.Fun_Comb_Unc(uBLInp, pdDin, SensBL, qm, kf);
            // Element [0][3] carries qm, so UncorrMassFlow shows the value that the uncertainties
            // were computed against.
            return new double[][] {
                new double[]{ uncfun[0], uncfun[1], uncfun[2], qm },
                uBLInp, pdDin, SensBL, new double[] { ucd, ue, udu, uDu }
            };
        }

        /// <summary>
        /// Results: u_wGC, u_pi, u_pw, u_phcl, u_WLMR1, u_WLMR2, Comp.div, drift.div, Comp_WGC, Drift_WGC
        /// </summary>
        private double[][] BlockCalculations2()
        {
            // Builds the budget for the wet-gas corrected flow. Sensitivities for the first twelve
            // terms come from Fun_sens, which reruns C311 with each value nudged, and the last
            // three terms get sensitivity 1. One call runs C311 at least twice, once here and once
            // in BlockCalculations1, plus two runs for each term with a non-zero uncertainty.
            var qm = GetC311Data();
            var qm_corr = qm[0];
            // n and X take elements 9 and 8, which GetC311Outputs fills with D and d; in inpcl
            // they sit at positions 4 and 3, which GetC311Outputs passes to BL302D and BL302d.
            var n = qm[9];
            var X = qm[8];
            var Cd = qm[4];
            var E = qm[7];
            double kf = (double)kfactor.InputUnit;
            double rho1 = (double)GetInput("Density").InputUnit;
            double dp = (double)GetInput("DiffPressure").InputUnit;
            double an = (double)GetInput("GMRatio").InputUnit;
            double pi_liq = (double)GetInput("pliq").InputUnit;
            double pw = (double)GetInput("pwat").InputUnit;
            double phcl = (double)GetInput("pHliq").InputUnit;
            double WLMR1 = (double)GetInput("WaterRatio").InputUnit;
            double u_Dp = (double)GetInput("UDiffPress").InputUnit;
            double u_Den = (double)GetInput("UDensity").InputUnit;
            double u_phcl = (double)GetInput("U_pHliq").InputUnit;
            double u_GMR = (double)GetInput("U_GMR").InputUnit;
            double u_pi = (double)GetInput("U_pliq").InputUnit;
            double u_pw = (double)GetInput("U_wat").InputUnit;
            double u_WLMR = (double)GetInput("U_WLMR").InputUnit;
            double pt = (double)GetInput("Drift").InputUnit;
            double pc = (double)GetInput("Computation").InputUnit;
            // The wet-gas correction uncertainty becomes an absolute flow, for example a U_WGC
            // value of 0.02 with qm_corr of 3 gives 0.06.
            double u_WG = (double)GetInput("U_WGC").InputUnit * qm_corr;

            // Computation and drift are scaled by the corrected flow here, unlike block 1, which
            // scales them by the uncorrected flow.
            double compwg = pc * qm_corr;
            double driftwg = pt * qm_corr;
            // Reuses element 4 of BlockCalculations1 so that both budgets carry the same Cd,
            // expansibility and diameter uncertainties.
            var temp = BlockCalculations1();
            double u_Cd = temp[4][0];
            double u_E = temp[4][1];
            double u_du = temp[4][2];
            double u_Du = temp[4][3];
            // Same value as qm_corr; it is passed to Fun_Comb_Unc as the reference flow.
            double qmg_corr_uncor = qm[0];

            //prerequisite
            double[] inpcl = { Cd, E, dp, X, n, rho1, an, pi_liq, pw, phcl, WLMR1, u_WG };
            // inpcl above and flowcl here are paired by position: Fun_sens perturbs inpcl[i] by
            // flowcl[i] / pdDcl[i] for the first twelve positions, and flowcl's entries 12 and 13
            // have no value in inpcl.
            double[] flowcl = { u_Cd, u_E, u_Dp, u_du, u_Du, u_Den, u_GMR, u_pi, u_pw, u_phcl, u_WLMR, u_WG, compwg, driftwg };
            // Divisor 2 for normally distributed terms and √3 for the six rectangular ones
            // (positions 6 to 11), matching the labels in table 2; for example u_GMR of 0.005
            // gives a standard uncertainty of 0.005 / 1.732 ≈ 0.00289.
            double[] pdDcl = { 2, 2, 2, 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2, 2 };
            // Fun_sens changes inpcl entries in place during its runs and subtracts each step back
            // out afterwards.
            double[] dqmww_o = Fun_sens(inpcl, flowcl, pdDcl);
            double[] outcl = CommonFunctions.Fun_Comb_Unc(flowcl, pdDcl, dqmww_o, qmg_corr_uncor, kf);
            return new double[][]{
                new double[]{outcl[0], outcl[1], outcl[2], qm_corr },
                flowcl, pdDcl, dqmww_o
            };
        }

        /// <summary>
        /// Standard volume flow is the corrected mass flow divided by standard density, for example
        /// 8.4 / 0.84 = 10. The two-term budget takes the corrected flow's expanded uncertainty
        /// divided by kf to undo its coverage, and the standard density's expanded uncertainty
        /// divided by 2.
        /// </summary>
        private double[][] BlockCalculations3()
        {
            double qm_corr = GetC311Data()[0];
            double kf = (double)kfactor.InputUnit;
            double u_den = (double)GetInput("UStdDensity").InputUnit;
            double den = (double)GetInput("StdDensity").InputUnit;
            double qs = qm_corr / den;
            // Reads the CorrMassExpAbsUnc output by id, so this block depends on that output as
            // registered in InitOutputs and on BlockCalculations2 behind it.
            var flowcl = new double[] { (double)GetOutput("CorrMassExpAbsUnc").OutputUnit, u_den };
            var pdDcl = new double[] { kf, 2 };
            // Sens_qs_md supplies the sensitivities of qs to the mass flow and to the density, in
            // the same order as flowcl.
            var dqswz_o = CommonFunctions.Sens_qs_md(qm_corr, den);
            var outcl_o = CommonFunctions.Fun_Comb_Unc(flowcl, pdDcl, dqswz_o, qs, kf);
            return new double[][]{
                new double[]{outcl_o[0], outcl_o[1], outcl_o[2], qs },
                flowcl,
                pdDcl,
                dqswz_o
            };
        }

        /// <summary>
        /// Results: U_QE, U_mdcv, qe
        /// </summary>
        private double[][] BlockCalculations4()
        {
            // Energy flow budget. Both bases combine two terms, the flow's expanded uncertainty
            // divided by kf and the calorific value's expanded uncertainty divided by 2, and they
            // differ only in which flow and which CV are used.
            var Ar = GetC311Data();
            var qm = Ar[0];
            double kf = (double)kfactor.InputUnit;
            double den = (double)GetInput("StdDensity").InputUnit;
            double qs = qm / den;
            double qe;
            double[] flowcl;
            double[] pdDcl;
            double[] dqecd_o;
            // Volume basis: qe = qs × CVvol, with the qs uncertainty from StdVolExpAbsUnc. Mass
            // basis: qe = corrected mass flow × CVmass, with CorrMassExpAbsUnc. The CV and its
            // uncertainty are read in MJ units for the budget, while qe uses the InputUnit cast.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                qe = qs * (double)GetInput("CVvol").InputUnit;
                flowcl = new double[] { (double)GetOutput("StdVolExpAbsUnc").OutputUnit, GetInput("UVolCal").InputUnit[EnergyPerVolumeUnits.MJperm3] };
                pdDcl = new double[] { kf, 2 };
                dqecd_o = CommonFunctions.Sens_qe(qs, GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.MJperm3]);
            }
            else
            {
                qe = qm * (double)GetInput("CVmass").InputUnit;
                flowcl = new double[] { (double)GetOutput("CorrMassExpAbsUnc").OutputUnit, GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg] };
                pdDcl = new double[] { kf, 2 };
                dqecd_o = CommonFunctions.Sens_qe(qm, GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg]);
            }
            // The reference passed is qe / 1000; the expanded and standard absolute results are
            // then multiplied by 1,000,000 and the relative result by 1,000 before being returned
            // next to the unscaled qe.
            double[] outcl_o = CommonFunctions.Fun_Comb_Unc(flowcl, pdDcl, dqecd_o, qe / 1000, kf);
            return new double[][]{
                new double[]{outcl_o[0] * 1000000, outcl_o[1]*1000, outcl_o[2] * 1000000, qe },
                flowcl, pdDcl, dqecd_o
            };
        }

        /// <summary>
        /// The order of this array is the order GetC311Outputs reads pelrevo[0..13]. Reordering here
        /// without changing it there would feed values into the wrong C311 inputs.
        /// </summary>
        private double[] pelrevoInputs()
        {
            // Every value is read through the same InputUnit casts that GetC311Outputs uses when
            // inputs is null.
            var P1 = (double)GetInput("Pressure").InputUnit;
            var d = (double)GetInput("OrificeDia").InputUnit;
            var D = (double)GetInput("PipeDia").InputUnit;
            var t1 = (double)GetInput("OrificeCalTemp").InputUnit;
            var t2 = (double)GetInput("PipeCalTemp").InputUnit;
            // T3 and T1 are both taken from the single Temperature input.
            var t3 = (double)GetInput("Temperature").InputUnit;
            var t1_1 = (double)GetInput("Temperature").InputUnit;
            var alphad = (double)GetInput("OrificeTempCo").InputUnit;
            var alphaD = (double)GetInput("PipeTempCo").InputUnit;
            var u1 = (double)GetInput("u1").InputUnit;
            var rho = (double)GetInput("Density").InputUnit;
            var g = (double)GetInput("g").InputUnit;
            var k = (double)GetInput("IsentEx").InputUnit;
            // The user-entered Chisholm exponent is included whichever Chisholm option is active.
            var n = (double)GetInput("nInput").InputUnit;
            return new double[] { g, k, n, P1, d, D, t1, t2, t3, t1_1, alphad, alphaD, u1, rho };
        }

        /// <summary>
        /// Special tapping inputs: <paramref name="BL302Cd"/>, <paramref name="BL302E1"/>, <paramref name="deltaPInput"/>
        /// <paramref name="BL302d"/>, <paramref name="BL302D"/>, <paramref name="rhoInput"/>, <paramref name="XInput"/>
        /// </summary>
        private double[] GetC311Data(double[] inputs = null)
        {
            // Clears HasIntermediate on the shared c311 and evaluates it. With inputs null,
            // GetC311Outputs takes every value from this calculation's inputs and ignores the
            // array built by pelrevoInputs.
            c311.HasIntermediate = false;
            return GetC311Outputs(c311, inputs, pelrevoInputs());
        }

        /// <summary>
        /// Builds a new C311 for each call, so the perturbed runs from Fun_sens leave the shared
        /// c311 and its option settings as they were; each call pays for a full C311 setup.
        /// </summary>
        private double[] GetC311Data(double[] inputs, bool hasIntermediate)
        {
            var _c311ForIntermediate = new C311();
            _c311ForIntermediate.HasIntermediate = hasIntermediate;
            return GetC311Outputs(_c311ForIntermediate, inputs, pelrevoInputs());
        }

        /// <summary>
        /// Copies this calculation's radio selections and input values onto the given C311, then
        /// reads its results into a fixed 13-element array: 0 corrected mass flow, 1 the same in
        /// kg/h, 2 uncorrected mass flow, 3 the same in kg/h, 4 Cd, 5 beta, 6 Re, 7 expansibility,
        /// 8 d, 9 D, 10 xLM, 11 cCh, 12 n. InitIntermediates, InitOutputs and all four blocks index
        /// into this layout.
        /// </summary>
        private double[] GetC311Outputs(C311 c311, double[] inputs, double[] pelrevo)
        {
            c311.AllInputsToSiUnit();
            // The selected option in each group is found by BoolValue, and the option with the
            // same Id is switched on in C311; if a group has no selected option, FirstOrDefault
            // yields null and option.Id throws NullReferenceException.
            var option = GetOptionGroup("o_tappOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c311.GetOptionGroup("o_tappOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("o_Liq_TypeOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c311.GetOptionGroup("o_Liq_TypeOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("o_LiqDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c311.GetOptionGroup("o_LiqDenOptnGp").GetOption(option.Id).Value = true;

            option = GetOptionGroup("o_TempOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c311.GetOptionGroup("o_TempOptnGp").GetOption(option.Id).Value = true;
            // Downstream temperature also sets CalcOptn in C311's o_JTOptnGp and UpstrmOptn in its
            // o_DenOptnGp.
            if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
            {
                c311.GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").Value = true;
                c311.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
            }

            option = GetOptionGroup("o_ChisOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c311.GetOptionGroup("o_ChisOptnGp").GetOption(option.Id).Value = true;

            // When inputs is null, the values come straight from this calculation's inputs.
            // Otherwise they come from pelrevo, whose indices must stay in the order built by
            // pelrevoInputs.
            c311.GetInput("gInput").Value = inputs == null ? (double)GetInput("g").InputUnit : pelrevo[0];
            // pelrevo is built by the same GetInput calls as the null branch, index for index, so
            // both branches give C311 the same values for these fourteen inputs.
            c311.GetInput("kInput").Value = inputs == null ? (double)GetInput("IsentEx").InputUnit : pelrevo[1];
            c311.GetInput("nInput").Value = inputs == null ? (double)GetInput("nInput").InputUnit : pelrevo[2];
            c311.GetInput("P1Input").Value = inputs == null ? (double)GetInput("Pressure").InputUnit : pelrevo[3];
            c311.GetInput("duInput").Value = inputs == null ? (double)GetInput("OrificeDia").InputUnit : pelrevo[4];
            c311.GetInput("DuInput").Value = inputs == null ? (double)GetInput("PipeDia").InputUnit : pelrevo[5];
            c311.GetInput("TdcInput").Value = inputs == null ? (double)GetInput("OrificeCalTemp").InputUnit : pelrevo[6];
            c311.GetInput("TDcInput").Value = inputs == null ? (double)GetInput("PipeCalTemp").InputUnit : pelrevo[7];
            c311.GetInput("T3Input").Value = inputs == null ? (double)GetInput("Temperature").InputUnit : pelrevo[8];
            c311.GetInput("T1Input").Value = inputs == null ? (double)GetInput("Temperature").InputUnit : pelrevo[9];
            c311.GetInput("alphadInput").Value = inputs == null ? (double)GetInput("OrificeTempCo").InputUnit : pelrevo[10];
            c311.GetInput("alphaDInput").Value = inputs == null ? (double)GetInput("PipeTempCo").InputUnit : pelrevo[11];
            c311.GetInput("u1Input").Value = inputs == null ? (double)GetInput("u1").InputUnit : pelrevo[12];
            c311.GetInput("rhoDInput").Value = inputs == null ? (double)GetInput("Density").InputUnit : pelrevo[13];

            // These take the perturbable values from inputs[0..10] in the inpcl order of
            // BlockCalculations2; with inputs null, Cd, expansibility, d and D are set to 0 and
            // the rest come from this calculation's inputs. Entries from index 11 on are not read.
            c311.GetInput("BL302Cd").Value = inputs == null ? 0 : inputs[0];
            c311.GetInput("BL302E1").Value = inputs == null ? 0 : inputs[1];
            c311.GetInput("deltaPInput").Value = inputs == null ? (double)GetInput("DiffPressure").InputUnit : inputs[2];
            c311.GetInput("BL302d").Value = inputs == null ? 0 : inputs[3];
            c311.GetInput("BL302D").Value = inputs == null ? 0 : inputs[4];
            c311.GetInput("rhoInput").Value = inputs == null ? (double)GetInput("Density").InputUnit : inputs[5];
            c311.GetInput("XInput").Value = inputs == null ? (double)GetInput("GMRatio").InputUnit : inputs[6];
            c311.GetInput("piLiqInput").Value = inputs == null ? (double)GetInput("pliq").InputUnit : inputs[7];
            c311.GetInput("PwInput").Value = inputs == null ? (double)GetInput("pwat").InputUnit : inputs[8];
            c311.GetInput("PhclInput").Value = inputs == null ? (double)GetInput("pHliq").InputUnit : inputs[9];
            c311.GetInput("WLMRInput").Value = inputs == null ? (double)GetInput("WaterRatio").InputUnit : inputs[10];

            var qm_wg = 0d;
            var BL302qmg_corr = 0d;
            var BL302xLM = 0d;
            var BL302cCh = 0d;
            // The Chisholm option chooses which of C311's result sets fill elements 0, 1, 10 and
            // 11; element 12 always reads C311's n intermediate.
            if (GetOptionGroup("o_ChisOptnGp").GetOption("CalcOptn").GetBoolValue())
            {
                qm_wg = (double)c311.GetOutput("qmg_corr").OutputUnit;
                BL302qmg_corr = c311.GetOutput("qmg_corr").OutputUnit[MassPerTimeUnits.KgPerhr];
                BL302xLM = (double)c311.GetIntermediate("xLM").OutputUnit;
                BL302cCh = (double)c311.GetIntermediate("cCh").OutputUnit;
            }
            else
            {
                qm_wg = (double)c311.GetOutput("qmg_corrChis1").OutputUnit;
                BL302qmg_corr = c311.GetOutput("qmg_corrChis1").OutputUnit[MassPerTimeUnits.KgPerhr];
                BL302xLM = (double)c311.GetIntermediate("xLMChis1").OutputUnit;
                BL302cCh = (double)c311.GetIntermediate("cChChis1").OutputUnit;
            }

            // Elements 0 and 2 come through the OutputUnit cast, and 1 and 3 through the kg/h
            // indexer of the same outputs.
            return new double[] {
                qm_wg, BL302qmg_corr,
                (double)c311.GetOutput("qm").OutputUnit,
                c311.GetOutput("qm").OutputUnit[MassPerTimeUnits.KgPerhr],
                (double)c311.GetIntermediate("Cd").OutputUnit,
                (double)c311.GetIntermediate("Beta").OutputUnit,
                (double)c311.GetIntermediate("Re").OutputUnit,
                (double)c311.GetIntermediate("e1").OutputUnit,
                (double)c311.GetIntermediate("d").OutputUnit,
                (double)c311.GetIntermediate("D").OutputUnit,
                BL302xLM,
                BL302cCh,
                (double)c311.GetIntermediate("n").OutputUnit
            };
        }

        /// <summary>
        /// Builds four budget tables, one per block, with columns for symbol, description, expanded
        /// uncertainty, distribution, divisor, standard uncertainty, sensitivity and contribution,
        /// each ending in a blank row and a root-sum-square row. The sums err to err4 are built
        /// here from the rows actually added, apart from Fun_Comb_Unc, so a skipped row also drops
        /// out of the total that is shown.
        /// </summary>
        private void UpdateInputTable()
        {
            var bl302Input1Table = CommonFunctions.CreateInputTableAndColumns();
            var bl302Input2Table = CommonFunctions.CreateInputTableAndColumns();
            var bl302Input3Table = CommonFunctions.CreateInputTableAndColumns();
            var bl302Input4Table = CommonFunctions.CreateInputTableAndColumns();

            DataRow dr;
            string unitDesc;

            var err = 0.0d;

            // unitDesc labels the contribution column of tables 1 and 2 in kg/s; exponent changes
            // per row to label the uncertainty columns.
            unitDesc = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            string exponent = $" %";
            // Each block runs again here, so these tables come from separate evaluations from the
            // ones behind the registered outputs.
            double[][] blockResult = BlockCalculations1();
            double[] blockInputUncertaintyStandard = blockResult[1];
            double[] blockInputUncertaintyExponent = blockResult[2];
            double[] blockSensitivity1 = blockResult[3];

            bl302Input1Table = CommonFunctions.CreateInputTableAndColumns();
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(Cd)";
                dr[1] = "Discharge coefficient";
                dr[2] = blockInputUncertaintyStandard[0];
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[0];
                // The first four rows of table 1 divide by 2 directly, which equals the divisor
                // column because BlockCalculations1 sets every divisor to 2.
                dr[5] = blockInputUncertaintyStandard[0] / 2;
                dr[6] = blockSensitivity1[0];
                dr[7] = (blockInputUncertaintyStandard[0] / 2 * blockSensitivity1[0]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[0] / 2 * blockSensitivity1[0], 2);
            }
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(ε)";
                dr[1] = "Expansibility factor";
                dr[2] = blockInputUncertaintyStandard[1];
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[1];
                dr[5] = blockInputUncertaintyStandard[1] / 2;
                dr[6] = blockSensitivity1[1];
                dr[7] = (blockInputUncertaintyStandard[1] / 2 * blockSensitivity1[1]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[1] / 2 * blockSensitivity1[1], 2);
            }
            {
                // Converts the orifice uncertainty from metres to millimetres and its sensitivity
                // from per metre to per millimetre, so the contribution stays the same: 0.0001 m
                // with sensitivity 50 becomes 0.1 mm with 0.05, and 0.1 / 2 × 0.05 = 0.0001 / 2 ×
                // 50 = 0.0025.
                blockInputUncertaintyStandard[2] = (double)new UTLength().Convert(blockInputUncertaintyStandard[2], LengthUnits.m, LengthUnits.mm);
                blockSensitivity1[2] = (double)new UTLength().Convert(blockSensitivity1[2], LengthUnits.mm, LengthUnits.m);
            }
            exponent = $" mm";
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(d)";
                dr[1] = "Orifice diameter";
                dr[2] = blockInputUncertaintyStandard[2] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[2];
                dr[5] = (blockInputUncertaintyStandard[2] / 2) + exponent;
                dr[6] = blockSensitivity1[2];
                dr[7] = (blockInputUncertaintyStandard[2] / 2 * blockSensitivity1[2]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[2] / 2 * blockSensitivity1[2], 2);
            }
            {
                // Same metre to millimetre pairing for the pipe diameter; exponent still holds "
                // mm" from the orifice row.
                blockInputUncertaintyStandard[3] = (double)new UTLength().Convert(blockInputUncertaintyStandard[3], LengthUnits.m, LengthUnits.mm);
                blockSensitivity1[3] = (double)new UTLength().Convert(blockSensitivity1[3], LengthUnits.mm, LengthUnits.m);
            }
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(D)";
                dr[1] = "Pipe diameter";
                dr[2] = blockInputUncertaintyStandard[3] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[3];
                dr[5] = (blockInputUncertaintyStandard[3] / 2) + exponent;
                dr[6] = blockSensitivity1[3];
                dr[7] = (blockInputUncertaintyStandard[3] / 2 * blockSensitivity1[3]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[3] / 2 * blockSensitivity1[3], 2);
            }
            {
                // Pascals to millibars: an uncertainty of 50 Pa becomes 0.5 mbar and a sensitivity
                // of 0.002 per Pa becomes 0.2 per mbar, so the contribution stays at 50 / 2 ×
                // 0.002 = 0.5 / 2 × 0.2 = 0.05.
                blockInputUncertaintyStandard[4] = (double)new UTPressureU().Convert(blockInputUncertaintyStandard[4], PressureUUnits.Pa, PressureUUnits.mbar);
                blockSensitivity1[4] = (double)new UTPressureU().Convert(blockSensitivity1[4], PressureUUnits.mbar, PressureUUnits.Pa);
            }
            exponent = $" mbar";
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(Δp)";
                dr[1] = "Differential pressure";
                dr[2] = blockInputUncertaintyStandard[4] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[4];
                dr[5] = (blockInputUncertaintyStandard[4] / blockInputUncertaintyExponent[4]) + exponent;
                dr[6] = blockSensitivity1[4];
                dr[7] = (blockInputUncertaintyStandard[4] / blockInputUncertaintyExponent[4] * blockSensitivity1[4]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[4] / blockInputUncertaintyExponent[4] * blockSensitivity1[4], 2);
            }
            exponent = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(p)";
                dr[1] = "Density";
                dr[2] = blockInputUncertaintyStandard[5] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[5];
                dr[5] = (blockInputUncertaintyStandard[5] / blockInputUncertaintyExponent[5]) + exponent;
                dr[6] = blockSensitivity1[5];
                dr[7] = (blockInputUncertaintyStandard[5] / 2 * blockSensitivity1[5]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[5] / blockInputUncertaintyExponent[5] * blockSensitivity1[5], 2);
            }
            dr = bl302Input1Table.NewRow();
            {
                // Computation and drift were already scaled to absolute flow in
                // BlockCalculations1, so their uncertainty columns carry the flow unit.
                dr[0] = "U(comp)";
                dr[1] = "Computation";
                dr[2] = blockInputUncertaintyStandard[6] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[6];
                dr[5] = (blockInputUncertaintyStandard[6] / blockInputUncertaintyExponent[6]) + unitDesc;
                dr[6] = blockSensitivity1[6];
                dr[7] = (blockInputUncertaintyStandard[6] / blockInputUncertaintyExponent[6] * blockSensitivity1[6]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[6] / blockInputUncertaintyExponent[6] * blockSensitivity1[6], 2);
            }
            dr = bl302Input1Table.NewRow();
            {
                dr[0] = "U(drift)";
                dr[1] = "Drift";
                dr[2] = blockInputUncertaintyStandard[7] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent[7];
                dr[5] = (blockInputUncertaintyStandard[7] / blockInputUncertaintyExponent[7]) + unitDesc;
                dr[6] = blockSensitivity1[7];
                dr[7] = (blockInputUncertaintyStandard[7] / blockInputUncertaintyExponent[7] * blockSensitivity1[7]).ToString() + unitDesc;
                bl302Input1Table.Rows.Add(dr);
                err += Math.Pow(blockInputUncertaintyStandard[7] / blockInputUncertaintyExponent[7] * blockSensitivity1[7], 2);
            }
            // A blank separator row, then the total row, which fills only the sensitivity and
            // contribution columns.
            dr = bl302Input1Table.NewRow();
            bl302Input1Table.Rows.Add(dr);
            dr = bl302Input1Table.NewRow();
            {
                // Square root of the summed squared contributions; for example contributions of
                // 0.03 and 0.04 give 0.05.
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(err)).ToString() + unitDesc;
            }
            bl302Input1Table.Rows.Add(dr);

            // Table 2 follows the flowcl order of BlockCalculations2, which differs from block 1:
            // Δp is index 2 and the diameters are 3 and 4, so the unit conversions below use those
            // indices.
            double[][] blockResult2 = BlockCalculations2();
            double[] blockInputUncertaintyStandard2 = blockResult2[1];
            double[] blockInputUncertaintyExponent2 = blockResult2[2];
            double[] blockSensitivity2 = blockResult2[3];

            double err2 = 0.0d;
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(Cd)";
                dr[1] = "Discharge coefficient";
                dr[2] = blockInputUncertaintyStandard2[0];
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[0];
                dr[5] = blockInputUncertaintyStandard2[0] / blockInputUncertaintyExponent2[0];
                dr[6] = blockSensitivity2[0];
                dr[7] = (blockInputUncertaintyStandard2[0] / blockInputUncertaintyExponent2[0] * blockSensitivity2[0]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[0] / blockInputUncertaintyExponent2[0] * blockSensitivity2[0], 2);
            }
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(Du)";
                dr[1] = "Expansibility factor";
                dr[2] = blockInputUncertaintyStandard2[1];
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[1];
                dr[5] = blockInputUncertaintyStandard2[1] / blockInputUncertaintyExponent2[1];
                dr[6] = blockSensitivity2[1];
                dr[7] = (blockInputUncertaintyStandard2[1] / blockInputUncertaintyExponent2[1] * blockSensitivity2[1]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[1] / blockInputUncertaintyExponent2[1] * blockSensitivity2[1], 2);
            }

            {
                // Same Pa to mbar pairing as in table 1, applied to index 2 of the block 2 arrays.
                blockInputUncertaintyStandard2[2] = (double)new UTPressureU().Convert(blockInputUncertaintyStandard2[2], PressureUUnits.Pa, PressureUUnits.mbar);
                blockSensitivity2[2] = (double)new UTPressureU().Convert(blockSensitivity2[2], PressureUUnits.mbar, PressureUUnits.Pa);
            }
            exponent = $" mbar";
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(Δp)";
                dr[1] = "Differential pressure";
                dr[2] = blockInputUncertaintyStandard2[2] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[2];
                dr[5] = (blockInputUncertaintyStandard2[2] / blockInputUncertaintyExponent2[2]) + exponent;
                dr[6] = blockSensitivity2[2];
                dr[7] = (blockInputUncertaintyStandard2[2] / blockInputUncertaintyExponent2[2] * blockSensitivity2[2]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[2] / blockInputUncertaintyExponent2[2] * blockSensitivity2[2], 2);
            }
            {
                // Metre to millimetre pairing for the orifice (index 3) and then the pipe (index
                // 4) in the block 2 order.
                blockInputUncertaintyStandard2[3] = (double)new UTLength().Convert(blockInputUncertaintyStandard2[3], LengthUnits.m, LengthUnits.mm);
                blockSensitivity2[3] = (double)new UTLength().Convert(blockSensitivity2[3], LengthUnits.mm, LengthUnits.m);
            }
            exponent = $" mm";
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(d)";
                dr[1] = "Orifice diameter";
                dr[2] = blockInputUncertaintyStandard2[3] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[3];
                dr[5] = (blockInputUncertaintyStandard2[3] / blockInputUncertaintyExponent2[3]) + exponent;
                dr[6] = blockSensitivity2[3];
                dr[7] = (blockInputUncertaintyStandard2[3] / blockInputUncertaintyExponent2[3] * blockSensitivity2[3]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[3] / blockInputUncertaintyExponent2[3] * blockSensitivity2[3], 2);
            }
            {
                blockInputUncertaintyStandard2[4] = (double)new UTLength().Convert(blockInputUncertaintyStandard2[4], LengthUnits.m, LengthUnits.mm);
                blockSensitivity2[4] = (double)new UTLength().Convert(blockSensitivity2[4], LengthUnits.mm, LengthUnits.m);
            }
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(D)";
                dr[1] = "Pipe diameter";
                dr[2] = blockInputUncertaintyStandard2[4] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[4];
                dr[5] = (blockInputUncertaintyStandard2[4] / blockInputUncertaintyExponent2[4]) + exponent;
                dr[6] = blockSensitivity2[4];
                dr[7] = (blockInputUncertaintyStandard2[4] / blockInputUncertaintyExponent2[4] * blockSensitivity2[4]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[4] / blockInputUncertaintyExponent2[4] * blockSensitivity2[4], 2);
            }
            exponent = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(Den)";
                dr[1] = "Density";
                dr[2] = blockInputUncertaintyStandard2[5] + exponent;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[5];
                dr[5] = (blockInputUncertaintyStandard2[5] / blockInputUncertaintyExponent2[5]) + exponent;
                dr[6] = blockSensitivity2[5];
                dr[7] = (blockInputUncertaintyStandard2[5] / blockInputUncertaintyExponent2[5] * blockSensitivity2[5]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[5] / blockInputUncertaintyExponent2[5] * blockSensitivity2[5], 2);
            }
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(X)";
                dr[1] = "Gas mass ratio";
                dr[2] = blockInputUncertaintyStandard2[6];
                dr[3] = "Rectangular";
                dr[4] = blockInputUncertaintyExponent2[6];
                dr[5] = blockInputUncertaintyStandard2[6] / blockInputUncertaintyExponent2[6];
                dr[6] = blockSensitivity2[6];
                dr[7] = (blockInputUncertaintyStandard2[6] / blockInputUncertaintyExponent2[6] * blockSensitivity2[6]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[6] / blockInputUncertaintyExponent2[6] * blockSensitivity2[6], 2);
            }
            exponent = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";
            // The liquid density row is left out only when the mixture liquid type is combined
            // with a calculated density; its contribution is then left out of err2 too.
            if (!(GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterHydroOptn").BoolValue && GetOptionGroup("o_LiqDenOptnGp").GetOption("CalcOptn").BoolValue))
            {
                dr = bl302Input2Table.NewRow();
                {
                    dr[0] = "U(pi)";
                    dr[1] = "Liquid density";
                    dr[2] = blockInputUncertaintyStandard2[7] + exponent;
                    dr[3] = "Rectangular";
                    dr[4] = blockInputUncertaintyExponent2[7];
                    dr[5] = (blockInputUncertaintyStandard2[7] / blockInputUncertaintyExponent2[7]) + exponent;
                    dr[6] = blockSensitivity2[7];
                    dr[7] = (blockInputUncertaintyStandard2[7] / blockInputUncertaintyExponent2[7] * blockSensitivity2[7]).ToString() + unitDesc;
                    bl302Input2Table.Rows.Add(dr);
                    err2 += Math.Pow(blockInputUncertaintyStandard2[7] / blockInputUncertaintyExponent2[7] * blockSensitivity2[7], 2);
                }
            }
            // The water density, hydrocarbon density and water mass ratio rows appear only with a
            // non-zero sensitivity; Fun_sens leaves a sensitivity at 0 whenever the matching
            // uncertainty is 0.
            if (blockSensitivity2[8] != 0)
            {
                dr = bl302Input2Table.NewRow();
                {
                    dr[0] = "U(pw)";
                    dr[1] = "Water density";
                    dr[2] = blockInputUncertaintyStandard2[8] + exponent;
                    dr[3] = "Rectangular";
                    dr[4] = blockInputUncertaintyExponent2[8];
                    dr[5] = (blockInputUncertaintyStandard2[8] / blockInputUncertaintyExponent2[8]) + exponent;
                    dr[6] = blockSensitivity2[8];
                    dr[7] = (blockInputUncertaintyStandard2[8] / blockInputUncertaintyExponent2[8] * blockSensitivity2[8]).ToString() + unitDesc;
                    bl302Input2Table.Rows.Add(dr);
                    err2 += Math.Pow(blockInputUncertaintyStandard2[8] / blockInputUncertaintyExponent2[8] * blockSensitivity2[8], 2);
                }
            }
            if (blockSensitivity2[9] != 0)
            {
                dr = bl302Input2Table.NewRow();
                {
                    dr[0] = "U(phcl)";
                    dr[1] = "Hydrocarbon liquid density";
                    dr[2] = blockInputUncertaintyStandard2[9] + exponent;
                    dr[3] = "Rectangular";
                    dr[4] = blockInputUncertaintyExponent2[9];
                    dr[5] = (blockInputUncertaintyStandard2[9] / blockInputUncertaintyExponent2[9]) + exponent;
                    dr[6] = blockSensitivity2[9];
                    dr[7] = (blockInputUncertaintyStandard2[9] / blockInputUncertaintyExponent2[9] * blockSensitivity2[9]).ToString() + unitDesc;
                    bl302Input2Table.Rows.Add(dr);
                    err2 += Math.Pow(blockInputUncertaintyStandard2[9] / blockInputUncertaintyExponent2[9] * blockSensitivity2[9], 2);
                }
            }
            if (blockSensitivity2[10] != 0)
            {
                dr = bl302Input2Table.NewRow();
                {
                    dr[0] = "U(WLMR)";
                    dr[1] = "Water liquid mass ratio";
                    dr[2] = blockInputUncertaintyStandard2[10];
                    dr[3] = "Rectangular";
                    dr[4] = blockInputUncertaintyExponent2[10];
                    dr[5] = blockInputUncertaintyStandard2[10] / blockInputUncertaintyExponent2[10];
                    dr[6] = blockSensitivity2[10];
                    dr[7] = (blockInputUncertaintyStandard2[10] / blockInputUncertaintyExponent2[10] * blockSensitivity2[10]).ToString() + unitDesc;
                    bl302Input2Table.Rows.Add(dr);
                    err2 += Math.Pow(blockInputUncertaintyStandard2[10] / blockInputUncertaintyExponent2[10] * blockSensitivity2[10], 2);
                }
            }
            // Fun_sens fixes this sensitivity at 1, so the contribution equals the absolute
            // wet-gas uncertainty divided by √3.
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(wGC)";
                dr[1] = "Wet gas correction";
                dr[2] = blockInputUncertaintyStandard2[11] + unitDesc;
                dr[3] = "Rectangular";
                dr[4] = blockInputUncertaintyExponent2[11];
                dr[5] = (blockInputUncertaintyStandard2[11] / blockInputUncertaintyExponent2[11]) + unitDesc;
                dr[6] = blockSensitivity2[11];
                dr[7] = (blockInputUncertaintyStandard2[11] / blockInputUncertaintyExponent2[11] * blockSensitivity2[11]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[11] / blockInputUncertaintyExponent2[11] * blockSensitivity2[11], 2);
            }
            // Computation and drift rows use divisor 2 and sensitivity 1, both set in
            // BlockCalculations2 and Fun_sens.
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(Comp_WGC)";
                dr[1] = "Computation";
                dr[2] = blockInputUncertaintyStandard2[12] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[12];
                dr[5] = (blockInputUncertaintyStandard2[12] / blockInputUncertaintyExponent2[12]) + unitDesc;
                dr[6] = blockSensitivity2[12];
                dr[7] = (blockInputUncertaintyStandard2[12] / blockInputUncertaintyExponent2[12] * blockSensitivity2[12]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[12] / blockInputUncertaintyExponent2[12] * blockSensitivity2[12], 2);
            }
            dr = bl302Input2Table.NewRow();
            {
                dr[0] = "U(Drift_WGC)";
                dr[1] = "Drift";
                dr[2] = blockInputUncertaintyStandard2[13] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent2[13];
                dr[5] = (blockInputUncertaintyStandard2[13] / blockInputUncertaintyExponent2[13]) + unitDesc;
                dr[6] = blockSensitivity2[13];
                dr[7] = (blockInputUncertaintyStandard2[13] / blockInputUncertaintyExponent2[13] * blockSensitivity2[13]).ToString() + unitDesc;
                bl302Input2Table.Rows.Add(dr);
                err2 += Math.Pow(blockInputUncertaintyStandard2[13] / blockInputUncertaintyExponent2[13] * blockSensitivity2[13], 2);
            }
            dr = bl302Input2Table.NewRow();
            bl302Input2Table.Rows.Add(dr);
            dr = bl302Input2Table.NewRow();
            {
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(err2)).ToString() + unitDesc;
            }
            bl302Input2Table.Rows.Add(dr);


            // Table 3 lists the two terms of BlockCalculations3: the corrected mass flow's
            // expanded uncertainty with divisor kf and the standard density's with divisor 2.
            double[][] blockResult3 = BlockCalculations3();
            double[] blockInputUncertaintyStandard3 = blockResult3[1];
            double[] blockInputUncertaintyExponent3 = blockResult3[2];
            double[] blockSensitivity3 = blockResult3[3];

            double err3 = 0.0d;
            exponent = $" {EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)}";
            // Table 3 switches units: contributions are in Stdm3/s while the inputs are in kg/s
            // and kg/Stdm3.
            unitDesc = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            dr = bl302Input3Table.NewRow();
            {
                dr[0] = "U(QMcorr)";
                dr[1] = "Mass flow rate";
                dr[2] = blockInputUncertaintyStandard3[0] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent3[0];
                dr[5] = (blockInputUncertaintyStandard3[0] / blockInputUncertaintyExponent3[0]) + unitDesc;
                dr[6] = blockSensitivity3[0];
                dr[7] = (blockInputUncertaintyStandard3[0] / blockInputUncertaintyExponent3[0] * blockSensitivity3[0]).ToString() + exponent;
                bl302Input3Table.Rows.Add(dr);
                err3 += Math.Pow(blockInputUncertaintyStandard3[0] / blockInputUncertaintyExponent3[0] * blockSensitivity3[0], 2);
            }
            // The second row's inputs are in standard density units, while the contribution column
            // keeps the Stdm3/s label held in exponent.
            unitDesc = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
            dr = bl302Input3Table.NewRow();
            {
                dr[0] = "U(ps)";
                dr[1] = "Standard density";
                dr[2] = blockInputUncertaintyStandard3[1] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent3[1];
                dr[5] = (blockInputUncertaintyStandard3[1] / blockInputUncertaintyExponent3[1]) + unitDesc;
                dr[6] = blockSensitivity3[1];
                dr[7] = (blockInputUncertaintyStandard3[1] / blockInputUncertaintyExponent3[1] * blockSensitivity3[1]).ToString() + exponent;
                bl302Input3Table.Rows.Add(dr);
                err3 += Math.Pow(blockInputUncertaintyStandard3[1] / blockInputUncertaintyExponent3[1] * blockSensitivity3[1], 2);
            }
            dr = bl302Input3Table.NewRow();
            bl302Input3Table.Rows.Add(dr);
            dr = bl302Input3Table.NewRow();
            {
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(err3)).ToString() + exponent;
            }
            bl302Input3Table.Rows.Add(dr);



            // Table 4 follows BlockCalculations4, so its labels must follow the same CalVal choice
            // that picked the flow and calorific value there.
            double[][] blockResult4 = BlockCalculations4();
            double[] blockInputUncertaintyStandard4 = blockResult4[1];
            double[] blockInputUncertaintyExponent4 = blockResult4[2];
            double[] blockSensitivity4 = blockResult4[3];

            double err4 = 0.0d;

            exponent = $" {EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers)}";
            // The flow row is in Stdm3/s on a volume basis and in kg/s on a mass basis, and the CV
            // row in MJ/m3 or MJ/kg; contributions are labelled MJ/s.
            unitDesc = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers) :
                                                        EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dr = bl302Input4Table.NewRow();
            {
                dr[0] = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "U(qs)" : "U(QMcorr)";
                dr[1] = GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "Standard volume flow rate" : "Corrected mass flow rate";
                dr[2] = blockInputUncertaintyStandard4[0] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent4[0];
                dr[5] = (blockInputUncertaintyStandard4[0] / blockInputUncertaintyExponent4[0]) + unitDesc;
                dr[6] = blockSensitivity4[0];
                dr[7] = (blockInputUncertaintyStandard4[0] / blockInputUncertaintyExponent4[0] * blockSensitivity4[0]).ToString() + exponent;
                bl302Input4Table.Rows.Add(dr);
                err4 += Math.Pow(blockInputUncertaintyStandard4[0] / blockInputUncertaintyExponent4[0] * blockSensitivity4[0], 2);
            }
            unitDesc = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3) :
                                                        EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));
            dr = bl302Input4Table.NewRow();
            {
                dr[0] = "U(CV)";
                dr[1] = "Calorific value";
                dr[2] = blockInputUncertaintyStandard4[1] + unitDesc;
                dr[3] = "Normal";
                dr[4] = blockInputUncertaintyExponent4[1];
                dr[5] = (blockInputUncertaintyStandard4[1] / blockInputUncertaintyExponent4[1]) + unitDesc;
                dr[6] = blockSensitivity4[1];
                dr[7] = (blockInputUncertaintyStandard4[1] / blockInputUncertaintyExponent4[1] * blockSensitivity4[1]).ToString() + exponent;
                bl302Input4Table.Rows.Add(dr);
                err4 += Math.Pow(blockInputUncertaintyStandard4[1] / blockInputUncertaintyExponent4[1] * blockSensitivity4[1], 2);
            }
            dr = bl302Input4Table.NewRow();
            bl302Input4Table.Rows.Add(dr);
            dr = bl302Input4Table.NewRow();
            {
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(err4)).ToString() + exponent;
            }
            bl302Input4Table.Rows.Add(dr);

            // Replaces InputTables with a new list in block order, so the tables appear in the
            // same sequence as the four results.
            var inputCollections = new List<UncertaintyTable>();
            inputCollections.Add(new UncertaintyTable() { Name = "Uncorrected Gas Mass Flow Rate", Table = bl302Input1Table });
            inputCollections.Add(new UncertaintyTable() { Name = "Corrected Gas Mass Flow Rate", Table = bl302Input2Table });
            inputCollections.Add(new UncertaintyTable() { Name = "Gas Standard Volume Flow Rate", Table = bl302Input3Table });
            inputCollections.Add(new UncertaintyTable() { Name = "Energy Flow Rate", Table = bl302Input4Table });
            InputTables = inputCollections;
        }

        /// <summary>
        /// One summary row per result, read back from the outputs by id and shown in per-second
        /// units (kg/s, Stdm3/s, MJ/s), while the outputs are declared per hour or in kJ/s; the
        /// OutputUnit indexer does the conversion. Column 5 repeats the coverage factor behind the
        /// expanded values.
        /// </summary>
        private void UpdateOutputTable()
        {
            var bl302OutputTable = CommonFunctions.CreateOutputTableAndColumns();

            string unitDesc = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            DataRow dr = bl302OutputTable.NewRow();
            {
                dr[0] = "qm uncorr";
                dr[1] = "Uncorrected gas mass flow rate";
                dr[2] = $"{GetOutput("UncorrMassFlow").OutputUnit[MassPerTimeUnits.KgPers]} {unitDesc}";
                dr[3] = $"{GetOutput("UnCorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]} {unitDesc}";
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = $"{GetOutput("UnCorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]} {unitDesc}";
                dr[7] = (GetOutput("UnCorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
                bl302OutputTable.Rows.Add(dr);
            }
            dr = bl302OutputTable.NewRow();
            {
                dr[0] = "qm";
                dr[1] = "Corrected gas mass flow rate";
                dr[2] = $"{GetOutput("CorrMassFlow").OutputUnit[MassPerTimeUnits.KgPers]} {unitDesc}";
                dr[3] = $"{GetOutput("CorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]} {unitDesc}";
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = $"{GetOutput("CorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers]} {unitDesc}";
                dr[7] = (GetOutput("CorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
                bl302OutputTable.Rows.Add(dr);
            }
            unitDesc = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            dr = bl302OutputTable.NewRow();
            {
                dr[0] = "qs";
                dr[1] = "Gas standard volume flow rate";
                dr[2] = $"{GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3pers]} {unitDesc}";
                dr[3] = $"{GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers]} {unitDesc}";
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = $"{GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers]} {unitDesc}";
                dr[7] = (GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
                bl302OutputTable.Rows.Add(dr);
            }  
            unitDesc = EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);
            dr = bl302OutputTable.NewRow();
            {
                dr[0] = "qe";
                dr[1] = "Energy flow rate";
                dr[2] = $"{GetOutput("EnergyFlow").OutputUnit[EnergyPerTimeUnits.MJpers]} {unitDesc}";
                dr[3] = $"{GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers]} {unitDesc}";
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = $"{GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers]} {unitDesc}";
                dr[7] = (GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
                bl302OutputTable.Rows.Add(dr);
            }

            OutputTable = bl302OutputTable;
        }

        /// <summary>
        /// Central-difference sensitivities of the corrected flow, element 0 of a fresh C311
        /// evaluation, to each entry of Inp. For an index with non-zero uncertainty the step h is
        /// munc[i] / pdDiv[i]; the flow is computed at the value − h and + h, and the slope is (f₊
        /// − f₋) / 2h. For example Cd 0.6 with uncertainty 0.003 and divisor 2 gives h = 0.0015,
        /// runs at 0.5985 and 0.6015, and divides the flow difference by 0.003.
        /// </summary>
        private double[] Fun_sens(double[] Inp, double[] munc, double[] pdDiv)
        {
            int m = Inp.Length;
            // Input refers to the caller's array rather than a copy, so the perturbations happen
            // on BlockCalculations2's inpcl; each entry is restored before the next index, so only
            // one input is off its value in any run.
            double[] Input = Inp;
            double[] modunc = munc;
            double[] dXdown = new double[m];
            double[] inputK1 = new double[m];
            double[] inputK2 = new double[m];
            double[] Col15 = new double[m];
            double[] Col16 = new double[m];
            // Sized 14 to match flowcl, while the loop covers only Inp's entries (12 from
            // BlockCalculations2); an Inp longer than 14 would overrun it.
            double[] der = new double[14];
            for (var i = 0; i < m; i++)
            {
                der[i] = 0;
                if (modunc[i] != 0)
                {
                    dXdown[i] = modunc[i] / pdDiv[i];
                    inputK1[i] = Input[i] + dXdown[i];
                    inputK2[i] = Input[i] - dXdown[i];
                    Input[i] = inputK2[i];
                    // Each run passes the whole perturbed array, which GetC311Outputs reads from
                    // positions 0 to 10.
                    Col15[i] = GetC311Data(Input, true)[0];
                    Input[i] = inputK1[i];
                    Col16[i] = GetC311Data(Input, true)[0];
                    der[i] = (Col16[i] - Col15[i]) / (2 * dXdown[i]);
                }
                // Restores the entry: after the + h run the value is X + h, so subtracting h gives
                // X again up to rounding; with zero uncertainty dXdown[i] is still 0 and the value
                // is unchanged.
                Input[i] = Input[i] - dXdown[i];
            }
            // Wet-gas correction, computation and drift are already expressed as flow, so their
            // sensitivities are fixed at 1; this overwrites the numerical result at index 11,
            // whose input is not among the positions C311 reads.
            der[11] = 1d;
            der[12] = 1d;
            der[13] = 1d;
            return der;
        }
    }
}
