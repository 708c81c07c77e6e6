/*
 * Computes a meter's K-factor, and optionally its meter factor, from the meter's pulse count
 * against a pipe prover, compact prover or master meter, corrected for temperature and pressure
 * effects on the prover and on the liquid. The Init overrides declare option groups, inputs,
 * intermediates and outputs by string id, and InitActivations ties each item to the options that
 * bring it into use. Values are pulled on demand: KFactor reads the uncorrected K-factor
 * intermediate, which for a master meter reaches GetMasterMeterKFactor and the iterative KvRe or
 * KvQ solvers. Nothing is cached, so each read recomputes its chain from the current inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Every id declared in the Init overrides is looked up again by its exact string in the
    /// calculation methods. Renaming an option, input, intermediate or output means changing each
    /// GetOptionGroup, GetOption, GetInput, GetIntermediate or GetOutput call that names it,
    /// including the ids handed across to the nested C219, C220, C222, C223, C251 and C254
    /// calculations.
    /// </summary>
    public class C108 : Mitevik.Pelrevo.Calculation.Calculation
    {
        /// <summary>
        /// The identity constants are public so they can be read without an instance; the
        /// constructor copies each into the base property of matching meaning.
        /// </summary>
        public const string CalcTitle = "Meter K-Factor Computation";
        public const string CalcCRef = "C108";
        public const string CalcFRef = "F066";
        public const string CalcKRef = "K119";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with a day-first culture, so the string must keep day, month,
        /// year order; a month-first string would be read with day and month swapped or fail to
        /// parse.
        /// </summary>
        public const string CalcLastModified = "18/11/2020";

        public C108() : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The false argument turns off user overrides of the en-GB culture, so local machine
            // settings cannot change how the day-first string is parsed.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Declares every option group. The last argument of AddOptionGroup is true only for
        /// Calculate, ProverType, MeterType, Ctsp, Cpsp and IntFact; every group passed false is
        /// named as a target of some option in InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The methods test options one at a time through BoolValue in if/else chains rather
            // than reading a group value, so an option added to any group here must also be
            // handled in the chains that test its siblings, or it falls into their final else
            // branch.
            Mitevik.Pelrevo.Calculation.OptionGroup calc = AddOptionGroup(OptionGroupType.Radio, "Calculate", true);
            calc.AddOption("Kfactor", true, true, "Meter K-factor");
            calc.AddOption("Meter", false, true, "Meter factor");

            // ProverType sets the reference: Pipe and Compact divide meter pulses by BaseVol in
            // UncorrectedKFactor, while Master scales the master K-factor by the ratio of meter to
            // master pulses. The same choice decides, in CtspOutput, CpspOutput,
            // PressureCoEfficient and GetCValue, whether master-meter or prover inputs are read.
            Mitevik.Pelrevo.Calculation.OptionGroup proverType = AddOptionGroup(OptionGroupType.Radio, "ProverType", "Prover Type", true);
            proverType.AddOption("Pipe", true, true, "Pipe prover");
            proverType.AddOption("Master", false, true, "Master meter");
            proverType.AddOption("Compact", false, true, "Compact prover");

            Mitevik.Pelrevo.Calculation.OptionGroup meterType = AddOptionGroup(OptionGroupType.Radio, "MeterType", "Meter Type", true);
            meterType.AddOption("Mass", true, true);
            meterType.AddOption("Volume", false, true);

            // Read by GetMasterMeterKFactor and GetFlowRate: Fixed uses the entered master
            // K-factor, Rey iterates on the certificate curve against Reynolds number through
            // KvRe, and Flow iterates against flow rate through KvQ.
            Mitevik.Pelrevo.Calculation.OptionGroup masterKFact = AddOptionGroup(OptionGroupType.Radio, "MasterKFact", "Master Meter K-factor", false);
            masterKFact.AddOption("Fixed", true, true);
            masterKFact.AddOption("Rey", false, true, "Varies with Reynolds number");
            masterKFact.AddOption("Flow", false, true, "Varies with flow rate");

            // CtspOutput tests these in the order User, None, CalculatedLin, and otherwise the
            // cubic form; CalculatedLin multiplies the linear coefficient by 3, CalculatedCub uses
            // the cubic coefficient once. For a compact prover the o_Ctsp_barrel and o_Ctsp_rod
            // groups below decide the final value instead.
            Mitevik.Pelrevo.Calculation.OptionGroup ctsp = AddOptionGroup(OptionGroupType.Radio, "Ctsp", true);
            ctsp.AddOption("None", true, true);
            ctsp.AddOption("User", false, true, "User entered");
            ctsp.AddOption("CalculatedLin", false, true, "Calculated - linear expansion coefficient");
            ctsp.AddOption("CalculatedCub", false, true, "Calculated - cubic expansion coefficient");

            // CpspOutput returns 1 for None, the Cpsp input for User, and for Calculated one plus
            // the PressureCoEfficient result times the pressure rise above reference, with the
            // coefficient method taken from CpspMeth.
            Mitevik.Pelrevo.Calculation.OptionGroup cpsp = AddOptionGroup(OptionGroupType.Radio, "Cpsp", true);
            cpsp.AddOption("None", true, true);
            cpsp.AddOption("User", false, true, "User entered");
            cpsp.AddOption("Calculated", false, true);

            // Ctlp, Ctlm, Cplp and Cplm share the None, User, Calculated layout and are all
            // evaluated by GetCValue through CType. The p groups use prover conditions, or
            // master-meter conditions when ProverType is Master; the m groups use MeterTemp and
            // MeterPress.
            Mitevik.Pelrevo.Calculation.OptionGroup ctlp = AddOptionGroup(OptionGroupType.Radio, "Ctlp", false);
            ctlp.AddOption("None", true, true);
            ctlp.AddOption("User", false, true, "User entered");
            ctlp.AddOption("Calculated", false, true);

            Mitevik.Pelrevo.Calculation.OptionGroup ctlm = AddOptionGroup(OptionGroupType.Radio, "Ctlm", false);
            ctlm.AddOption("None", true, true);
            ctlm.AddOption("User", false, true, "User entered");
            ctlm.AddOption("Calculated", false, true);

            Mitevik.Pelrevo.Calculation.OptionGroup cplp = AddOptionGroup(OptionGroupType.Radio, "Cplp", false);
            cplp.AddOption("None", true, true);
            cplp.AddOption("User", false, true, "User entered");
            cplp.AddOption("Calculated", false, true);

            Mitevik.Pelrevo.Calculation.OptionGroup cplm = AddOptionGroup(OptionGroupType.Radio, "Cplm", false);
            cplm.AddOption("None", true, true);
            cplm.AddOption("User", false, true, "User entered");
            cplm.AddOption("Calculated", false, true);

            // Used by CtspOutput only for a compact prover. CalculatedLin uses twice ProveLinCo
            // and CalculatedArea uses ProveAreaCo once, each times prover temperature minus prover
            // reference temperature; None gives 1.
            Mitevik.Pelrevo.Calculation.OptionGroup o_Ctsp_barrel = AddOptionGroup(OptionGroupType.Radio, "o_Ctsp_barrel", "Ctsp Prover Barrel", false);
            o_Ctsp_barrel.AddOption("None", true, true);
            o_Ctsp_barrel.AddOption("User", false, true, "User entered");
            o_Ctsp_barrel.AddOption("CalculatedLin", false, true, "Calculated - linear expansion coefficient");
            o_Ctsp_barrel.AddOption("CalculatedArea", false, true, "Calculated - area expansion coefficient");

            // The rod factor for a compact prover: CalculatedLin uses DectCo times detector
            // temperature minus the prover reference temperature, None gives 1, and the result is
            // multiplied with the barrel factor.
            Mitevik.Pelrevo.Calculation.OptionGroup o_Ctsp_rod = AddOptionGroup(OptionGroupType.Radio, "o_Ctsp_rod", "Ctsp Detector Rod", false);
            o_Ctsp_rod.AddOption("None", true, true);
            o_Ctsp_rod.AddOption("User", false, true, "User entered");
            o_Ctsp_rod.AddOption("CalculatedLin", false, true, "Calculated - linear expansion coefficient");

            // PressureCoEfficient computes IP as D/(E*t) from the diameter and Alt as 2r/(E*t)
            // from the radius, which agree when the entered radius is half the diameter; User
            // reads ProvePressCo or MasterPressCo.
            Mitevik.Pelrevo.Calculation.OptionGroup cpspMeth = AddOptionGroup(OptionGroupType.Radio, "CpspMeth", "Cpsp Calculated Method", false);
            cpspMeth.AddOption("IP", true, true, "IP manual part X (D/Et)");
            cpspMeth.AddOption("User", false, true, "User entered coefficient");
            cpspMeth.AddOption("Alt", false, true, "Alternative calculation (2r/Et)");

            // Chooses the nested calculation GetCValue builds for a calculated Ctl: Astm uses
            // C219, Api1980 C222, Api2004 C251, and Gpa, reached as the final else branch, C254.
            Mitevik.Pelrevo.Calculation.OptionGroup ctlMeth = AddOptionGroup(OptionGroupType.Radio, "CtlMeth", "Ctl Calculation Method", false);
            ctlMeth.AddOption("Astm", true, true, "ASTM-IP Table 54");
            ctlMeth.AddOption("Api1980", false, true, "API Ch11.1 (1980)");
            ctlMeth.AddOption("Api2004", false, true, "API Ch11.1 (2004)");
            ctlMeth.AddOption("Gpa", false, true, "GPA TP-27 (2007)");

            // Chooses the nested calculation for a calculated Cpl: IP uses C223, Api1984 and
            // Api1986 both use C220 and differ only in the Density Range option set on it, and
            // Api2004, reached as the final else branch, uses C251.
            Mitevik.Pelrevo.Calculation.OptionGroup cplMeth = AddOptionGroup(OptionGroupType.Radio, "CplMeth", "Cpl Calculation Method", false);
            cplMeth.AddOption("IP", true, true, "IP Paper 2");
            cplMeth.AddOption("Api1984", false, true, "API Ch11.2.1 (1984)");
            cplMeth.AddOption("Api1986", false, true, "API Ch11.2.2 (1986)");
            cplMeth.AddOption("Api2004", false, true, "API Ch11.1 (2004)");

            // The ids given to AddNamedOption are passed unchanged to C222's ProductGroup group in
            // GetCValue and GetKValue, so each must match an option id there. Other instead brings
            // in the entered K0, K1 and K2 inputs.
            Mitevik.Pelrevo.Calculation.OptionGroup productGroup = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            productGroup.AddNamedOption("CrudeOil", "Crude oil", true);
            productGroup.AddNamedOption("GasolinesAndNapthenes", "Gasolines and napthenes", false);
            productGroup.AddNamedOption("JetsAndNapthenes", "Jets and napthenes", false);
            productGroup.AddNamedOption("JetFuelsKerosenesAndSolvents", "Jet fuels, kerosenes and solvents", false);
            productGroup.AddNamedOption("DieselAndHeatingOil", "Diesel and heating oil", false);
            productGroup.AddNamedOption("LubricatingOil", "Lubricating oil", false);
            productGroup.AddOption("Other", false);

            // The selected id is passed to C251's ComGroup group for the Api2004 methods, so ids
            // must match there; choosing User brings in the Thermal input that GetCValue also
            // passes to C251.
            Mitevik.Pelrevo.Calculation.OptionGroup comGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity group", false);
            comGroup.AddNamedOption("Crude", "Crude oil", true);
            comGroup.AddNamedOption("Fuel", "Fuel oils", false);
            comGroup.AddNamedOption("Jet", "Jet fuels", false);
            comGroup.AddNamedOption("Trans", "Transition zone", false);
            comGroup.AddNamedOption("Gas", "Gasolines", false);
            comGroup.AddNamedOption("Lube", "Lubricating oil", false);
            comGroup.AddNamedOption("User", "User entered", false);

            // An integer group whose Points option defaults to 5. It comes into use under the Rey
            // or Flow master K-factor choices, and its Points option is what brings in the
            // certificate inputs Re, KfMass, KfVol, QMass and QVol.
            Mitevik.Pelrevo.Calculation.OptionGroup calCorr = AddOptionGroup(OptionGroupType.Integer, "CalCorr", "Calibration correction", false);
            calCorr.AddOption("Points", 5, true);

            // A single on/off option, passed false. When Apply is set KFactor divides by the
            // IntFact input; otherwise its divisor Wint stays 1.
            Mitevik.Pelrevo.Calculation.OptionGroup intFact = AddOptionGroup(OptionGroupType.Radio, "IntFact", "Interpolation Factor", true);
            intFact.AddOption("Apply", false, true);

            // Its Include value is copied onto the Vapour Pressure option of each nested C223 and
            // C220 Cpl calculation; the VapourPress input itself is passed to them whether or not
            // Include is set.
            Mitevik.Pelrevo.Calculation.OptionGroup vapPress = AddOptionGroup(OptionGroupType.Radio, "VapPress", "Vapour pressure", false);
            vapPress.AddOption("Include", false, true);

            // The selected id, Metric or US Customary, is passed to C220's Units group for the
            // Api1984 and Api1986 Cpl methods, so the ids must match there.
            Mitevik.Pelrevo.Calculation.OptionGroup units = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
            units.AddOption("Metric", true);
            units.AddOption("US Customary", false);
        }

        /// <summary>
        /// Registers inputs by section, id, label, default, a flag, unit type and unit. Only Meter
        /// pulses is passed true for the flag; every other input is passed false and is named as a
        /// target in InitActivations. The methods read each input back through InputUnit cast to
        /// Double.
        /// </summary>
        protected override void InitInputs()
        {
            const string inputs = "Inputs";
            const string prover = "Prover";
            const string meter = "Meter";
            const string masterMeter = "Master Meter";
            const string detector = "Detector";
            const string corrFactor = "Correction Factors";
            const string prodCons = "Product Constants";
            const string certK = "Certificate K-factor";
            const string certRey = "Certificate Reynolds number";
            const string certVFlowR = "Certificate volume flow rates";
            const string certMFlowR = "Certificate mass flow rates";

            // Read only when the IntFact group's Apply option is set, and then used as a divisor
            // in KFactor, so it must be non-zero in that case.
            AddInput(inputs, "IntFact", "Interpolation factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // BaseVol divides the meter pulses in UncorrectedKFactor for pipe and compact provers
            // and is multiplied by Cpsp and Ctsp in ProverVolumeOutput; it must be non-zero for a
            // finite K-factor.
            AddInput(inputs, "BaseVol", "Base volume", 0.0, false, new UTVolume(), VolumeUnits.l);
            // The entered Density is used by UncorrectedKFactor for a mass meter on a pipe or
            // compact prover, and by ReynoldsNumberOutputs only when the Density intermediate is
            // inactive.
            AddInput(inputs, "Density", "Density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
            // StdDensity feeds every calculated Ctl and Cpl nested calculation and, multiplied by
            // Ctlp and Cplp, the Density intermediate.
            AddInput(inputs, "StdDensity", "Standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput(inputs, "Thermal", "Thermal expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Fahrenheit);
            AddInput(inputs, "Viscosity", "Dynamic viscosity", 0.0, false, new UTViscosity(), ViscosityUnits.cP);
            // The default of 1.01325 bar, one standard atmosphere, matches the two
            // reference-pressure defaults below; it is passed as the equilibrium or vapour
            // pressure to the nested Cpl calculations.
            AddInput(inputs, "VapourPress", "Vapour pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);

            // Meter pulses is the numerator of every uncorrected K-factor; for a master meter it
            // is divided by MasterMet, for a prover by BaseVol, or BaseVol times Density for a
            // mass meter.
            AddInput(meter, "Meter", "Meter pulses", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            // BaseKMass and BaseKVol share a label; MeterFactor reads the one matching MeterType
            // and divides it by the computed K-factor.
            AddInput(meter, "BaseKMass", "Base K-factor", 0.0, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddInput(meter, "BaseKVol", "Base K-factor", 0.0, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);
            AddInput(meter, "MeterTemp", "Meter temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(meter, "MeterPress", "Meter pressure", 0.0, false, new UTPressure(), PressureUnits.bara);

            AddInput(prover, "ProveTemp", "Prover temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(prover, "ProveRefTemp", "Prover reference temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            // ProveLinCo is used by Ctsp CalculatedLin with a factor of 3 and by the barrel
            // CalculatedLin with a factor of 2; ProveCubCo and ProveAreaCo are each used once.
            AddInput(prover, "ProveLinCo", "Prover linear expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput(prover, "ProveCubCo", "Prover cubic expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput(prover, "ProveAreaCo", "Prover area expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            AddInput(prover, "ProvePress", "Prover pressure", 0.0, false, new UTPressure(), PressureUnits.bara);
            AddInput(prover, "ProveRefPress", "Prover reference pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput(prover, "ProvePressCo", "Pressure coefficient", 0.0, false, new UTPerPressure(), PerPressureUnits.Bar);
            // Wall thickness, Young modulus, diameter and radius feed PressureCoEfficient; IP
            // reads the diameter and Alt the radius. Wall thickness and modulus form the divisor,
            // so both must be non-zero for a calculated coefficient.
            AddInput(prover, "ProveWall", "Prover wall thickness", 0.0, false, new UTLength(), LengthUnits.mm);
            AddInput(prover, "ProveYoungMod", "Prover young modulus of elasticity", 0.0, false, new UTPressure(), PressureUnits.psia);
            AddInput(prover, "ProveDia", "Prover internal diameter", 0.0, false, new UTLength(), LengthUnits.mm);
            AddInput(prover, "ProveRad", "Prover internal radius", 0.0, false, new UTLength(), LengthUnits.mm);

            // MasterMet divides the meter pulses in UncorrectedKFactor when ProverType is Master,
            // so it must be non-zero there.
            AddInput(masterMeter, "MasterMet", "Master meter pulses", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(masterMeter, "MasterKMass", "Master meter K-factor", 0.0, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddInput(masterMeter, "MasterKVol", "Master meter K-factor", 0.0, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);
            // MasterFreq is the master meter pulse frequency that KvRe and KvQ divide by each
            // K-factor estimate to get a flow rate.
            AddInput(masterMeter, "MasterFreq", "Master master frequency", 0.0, false, new UTPerTime(), PerTimeUnits.Sec);
            AddInput(masterMeter, "MasterTemp", "Master meter temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(masterMeter, "MasterRefTemp", "Master meter reference temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(masterMeter, "MasterLinCo", "Master meter linear expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput(masterMeter, "MasterCubCo", "Master meter cubic expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput(masterMeter, "MasterPress", "Master meter pressure", 0.0, false, new UTPressure(), PressureUnits.bara);
            AddInput(masterMeter, "MasterRefPress", "Master meter reference pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput(masterMeter, "MasterPressCo", "Master meter pressure coefficient", 0.0, false, new UTPerPressure(), PerPressureUnits.Bar);
            AddInput(masterMeter, "MasterWall", "Master meter wall thickness", 0.0, false, new UTLength(), LengthUnits.mm);
            AddInput(masterMeter, "MasterYoungMod", "Master meter young modulus of elasticity", 0.0, false, new UTPressure(), PressureUnits.psia);
            // MasterDia has two uses: the diameter in the IP pressure coefficient for a master
            // meter, and D in KvRe, where it is scaled by the Ctsp and Cpsp corrections before the
            // area is found.
            AddInput(masterMeter, "MasterDia", "Master meter internal diameter", 0.0, false, new UTLength(), LengthUnits.mm);
            AddInput(masterMeter, "MasterRad", "Master meter internal radius", 0.0, false, new UTLength(), LengthUnits.mm);

            // The detector inputs are read by CtspOutput for a compact prover, where DectTemp is
            // compared with ProveRefTemp rather than with a detector reference.
            AddInput(detector, "DectTemp", "Detector temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(detector, "DectCo", "Detector expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            // User-entered correction factors, each read only when the matching group's User
            // option is set; as several of them are divisors in KFactor, a value left at the
            // default 0 gives an infinite or NaN K-factor.
            AddInput(corrFactor, "Ctsp", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Cpsp", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Ctlp", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Ctlm", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Cplp", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Cplm", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Ctsp_barrel", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(corrFactor, "Ctsp_rod", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            // K0, K1 and K2 are entered only for ProductGroup Other; for the named groups the same
            // ids are intermediates from GetKValue. GetCValue passes these inputs to C222 for
            // Api1980.
            AddInput(prodCons, "K0", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(prodCons, "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(prodCons, "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            // Certificate points are multi-valued inputs read through Multiples. The K-factors
            // matching MeterType are averaged for the starting guess and passed with Re, or with
            // QMass or QVol, to the interpolation in KvRe or KvQ, the Reynolds or flow list first
            // and the K-factor list second.
            AddInput(certK, "KfVol", 0.0, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre).UseIndexForMultipleName = true;
            AddInput(certK, "KfMass", 0.0, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg).UseIndexForMultipleName = true;
            AddInput(certRey, "Re", 0.0, false, new UTScalar(), ScalarUnits.Scalar).UseIndexForMultipleName = true;
            AddInput(certVFlowR, "QVol", 0.0, false, new UTVolumePerTime(), VolumePerTimeUnits.barrelperd).UseIndexForMultipleName = true;
            AddInput(certMFlowR, "QMass", 0.0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers).UseIndexForMultipleName = true;
        }

        /// <summary>
        /// Registers nothing; every fixed number the methods use is a literal in their bodies.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Intermediates are values computed by delegate when read. Several ids share one method,
        /// such as GetFlowRate, PressureCoEfficient, GetMasterMeterKFactor and UncorrectedKFactor,
        /// and differ only in unit type; the activations keep just the mass or volume variant in
        /// use.
        /// </summary>
        protected override void InitIntermediates()
        {
            const string corrFactor = "Correction factors";
            const string flowProperties = "Flow Properties";
            const string prover = "Prover";
            const string meter = "Meter";
            const string mMeter = "Master Meter";
            const string productGroup = "Product Group";

            // The anonymous delegates fix the CType for the shared GetCValue; with a Calculated
            // option, each read builds and runs a fresh nested calculation.
            AddIntermediate(corrFactor, "Cplm", delegate() { return GetCValue(CType.Cplm); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(corrFactor, "Cplp", delegate() { return GetCValue(CType.Cplp); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(corrFactor, "Ctlm", delegate() { return GetCValue(CType.Ctlm); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(corrFactor, "Ctlp", delegate() { return GetCValue(CType.Ctlp); }, false, new UTScalar(), ScalarUnits.Scalar);
            // Ctsp and Cpsp here call CtspOutput and CpspOutput directly, the same methods KFactor
            // and ProverVolumeOutput use.
            AddIntermediate(corrFactor, "Ctsp", CtspOutput, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(corrFactor, "Cpsp", CpspOutput, false, new UTScalar(), ScalarUnits.Scalar);

            // DensityOutput gives StdDensity times Ctlp times Cplp, and ReynoldsNumberOutputs
            // prefers this over the Density input whenever this intermediate is active.
            AddIntermediate(flowProperties, "Density", DensityOutput, false, new UTDensity(), DensityUnits.Kgperm3);
            // Both flow-rate entries call GetFlowRate and differ only in unit type; the MeterType
            // activations keep one of them in use.
            AddIntermediate(flowProperties, "VolFlowRate", "Volume flow rate", GetFlowRate, false, new UTVolumePerTime(), VolumePerTimeUnits.barrelperd);
            AddIntermediate(flowProperties, "MassFlowRate", "Mass flow rate", GetFlowRate, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            // ReyNum, Velocity, CorrMasterDia and MasterMeterArea each call ReynoldsNumberOutputs
            // and pick one cell of KvRe's result, so every read reruns the whole iteration; the
            // cells are [1,0] Reynolds number, [1,1] flow per area, [1,2] corrected diameter and
            // [0,2] area.
            AddIntermediate(flowProperties, "ReyNum", "Reynolds number", delegate() { return ReynoldsNumberOutputs()[1, 0]; }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(flowProperties, "Velocity", delegate() { return ReynoldsNumberOutputs()[1, 1]; }, false, new UTVelocity(), VelocityUnits.MetresPerSec);

            // ProvePressCo and MasterPressCo both call PressureCoEfficient, which picks master or
            // prover inputs itself from ProverType, so both return the same number; the
            // activations keep the one matching the prover type in use.
            AddIntermediate(prover, "ProvePressCo", "Pressure coefficient", PressureCoEfficient, false, new UTPerPressure(), PerPressureUnits.Bar);
            // ProveVol is BaseVol times Cpsp times Ctsp, activated for pipe and compact provers
            // when Ctsp or Cpsp is user entered or calculated.
            AddIntermediate(prover, "ProveVol", "Corrected prover volume", ProverVolumeOutput, false, new UTVolume(), VolumeUnits.l);

            AddIntermediate(mMeter, "MasterPressCo", "Pressure coefficient", PressureCoEfficient, false, new UTPerPressure(), PerPressureUnits.Bar);
            AddIntermediate(mMeter, "CorrMasterDia", "Corrected master meter diameter", delegate() { return ReynoldsNumberOutputs()[1, 2]; }, false, new UTLength(), LengthUnits.mm);
            AddIntermediate(mMeter, "MasterMeterArea", "Master meter area", delegate() { return ReynoldsNumberOutputs()[0, 2]; }, false, new UTArea(), AreaUnits.sqmm);
            // Both entries call GetMasterMeterKFactor and differ only in unit type.
            AddIntermediate(mMeter, "MasterKfactMass", "Master meter K-factor", GetMasterMeterKFactor, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddIntermediate(mMeter, "MasterKfactVol", "Master meter K-factor", GetMasterMeterKFactor, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);

            // PulseVol reads the K-factor output, so this intermediate depends on an output; it is
            // activated only for a volume meter.
            AddIntermediate(meter, "PulseVol", "One-pulse volume", OnePulseVolume, false, new UTVolume(), VolumeUnits.l);
            // Both uncorrected K-factor entries call UncorrectedKFactor; KFactor reads them back
            // by id rather than calling the method.
            AddIntermediate(meter, "UncorrKfactMass", "Uncorrected K-factor", UncorrectedKFactor, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddIntermediate(meter, "UncorrKfactVol", "Uncorrected K-factor", UncorrectedKFactor, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);

            // K0 to K2 come from GetKValue for the named product groups, read from C222
            // intermediates of the same id.
            AddIntermediate(productGroup, "K0", delegate() { return GetKValue("K0"); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(productGroup, "K1", delegate() { return GetKValue("K1"); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(productGroup, "K2", delegate() { return GetKValue("K2"); }, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// KfactMass and KfactVol share KFactor and differ only in unit type, each activated by its
        /// MeterType option together with Calculate Kfactor; MeterFact is brought in by Calculate
        /// Meter.
        /// </summary>
        protected override void InitOutputs()
        {
            const string outputs = "Outputs";

            AddOutput(outputs, "KfactMass", "K-factor", KFactor, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddOutput(outputs, "KfactVol", "K-factor", KFactor, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);
            AddOutput(outputs, "MeterFact", "Meter factor", MeterFactor, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Each Activates call names a target that the option brings into use; a second argument, a
        /// single option or a list, qualifies the case by prover type, meter type or method.
        /// Targets needed under several options, such as ProveTemp, StdDensity and ProveVol, are
        /// listed under each, so removing one line leaves the others in force.
        /// </summary>
        protected override void InitActivations()
        {
            // A master-meter prover brings in the master K-factor choice, all four liquid
            // corrections, Ctsp and the master pulse count MasterMet that UncorrectedKFactor
            // divides by.
            Option pt_m = GetOptionGroup("ProverType").GetOption("Master");
            pt_m.Activates(GetOptionGroup("MasterKFact"));
            pt_m.Activates(GetOptionGroup("Ctlp"));
            pt_m.Activates(GetOptionGroup("Cplp"));
            pt_m.Activates(GetOptionGroup("Ctlm"));
            pt_m.Activates(GetOptionGroup("Cplm"));
            pt_m.Activates(GetOptionGroup("Ctsp"));
            pt_m.Activates(GetInput("MasterMet"));

            // Pipe and compact provers both bring in BaseVol; compact uses the barrel and rod
            // groups, which CtspOutput applies in place of the Ctsp result.
            Option pt_p = GetOptionGroup("ProverType").GetOption("Pipe");
            pt_p.Activates(GetOptionGroup("Ctsp"));
            pt_p.Activates(GetInput("BaseVol"));

            Option pt_c = GetOptionGroup("ProverType").GetOption("Compact");
            pt_c.Activates(GetOptionGroup("o_Ctsp_barrel"));
            pt_c.Activates(GetOptionGroup("o_Ctsp_rod"));
            pt_c.Activates(GetInput("BaseVol"));

            // A volume meter brings in the four liquid corrections, the one-pulse volume and the
            // uncorrected volume K-factor; its K-factor output comes in only when Calculate is
            // Kfactor.
            Option mf_v = GetOptionGroup("MeterType").GetOption("Volume");
            mf_v.Activates(GetOptionGroup("Ctlp"));
            mf_v.Activates(GetOptionGroup("Cplp"));
            mf_v.Activates(GetOptionGroup("Ctlm"));
            mf_v.Activates(GetOptionGroup("Cplm"));
            mf_v.Activates(GetIntermediate("PulseVol"));
            mf_v.Activates(GetIntermediate("UncorrKfactVol"));
            mf_v.Activates(GetOutput("KfactVol"), GetOptionGroup("Calculate").GetOption("Kfactor"));

            // For a mass meter the entered Density is needed with pipe and compact provers, and
            // with a master meter only alongside all four liquid corrections set to None; with
            // User corrections StdDensity and the Density intermediate come in.
            Option mf_m = GetOptionGroup("MeterType").GetOption("Mass");
            mf_m.Activates(GetInput("Density"), GetOptionGroup("ProverType").GetOption("Compact"));
            mf_m.Activates(GetInput("Density"), GetOptionGroup("ProverType").GetOption("Pipe"));
            mf_m.Activates(GetInput("Density"), new List<Option>() { GetOptionGroup("ProverType").GetOption("Master"), GetOptionGroup("Ctlm").GetOption("None"), GetOptionGroup("Ctlp").GetOption("None"), GetOptionGroup("Cplm").GetOption("None"), GetOptionGroup("Cplp").GetOption("None") });
            mf_m.Activates(GetInput("StdDensity"), new List<Option>() { GetOptionGroup("Ctlm").GetOption("User"), GetOptionGroup("Ctlp").GetOption("User"), GetOptionGroup("Cplm").GetOption("User"), GetOptionGroup("Cplp").GetOption("User") });
            mf_m.Activates(GetIntermediate("Density"), new List<Option>() { GetOptionGroup("Ctlm").GetOption("User"), GetOptionGroup("Ctlp").GetOption("User"), GetOptionGroup("Cplm").GetOption("User"), GetOptionGroup("Cplp").GetOption("User") });
            mf_m.Activates(GetIntermediate("UncorrKfactMass"));
            mf_m.Activates(GetOutput("KfactMass"), GetOptionGroup("Calculate").GetOption("Kfactor"));

            // A calculated Cpsp needs the working and reference pressures of whichever side is the
            // prover and the method group, and brings in ProveVol for pipe and compact provers.
            Option cpsp_calc = GetOptionGroup("Cpsp").GetOption("Calculated");
            cpsp_calc.Activates(GetOptionGroup("CpspMeth"));
            cpsp_calc.Activates(GetInput("ProvePress"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc.Activates(GetInput("ProvePress"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc.Activates(GetInput("ProveRefPress"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc.Activates(GetInput("ProveRefPress"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc.Activates(GetInput("MasterPress"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc.Activates(GetInput("MasterRefPress"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc.Activates(GetIntermediate("Cpsp"));
            cpsp_calc.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Compact"));

            // Rey needs everything ReynoldsNumberOutputs reads: MasterDia, MasterFreq, Viscosity
            // and a density, which StdDensity and the Density intermediate supply; all
            // KvRe-derived intermediates come in with it.
            Option mkf_rey = GetOptionGroup("MasterKFact").GetOption("Rey");
            mkf_rey.Activates(GetOptionGroup("CalCorr"));
            mkf_rey.Activates(GetInput("MasterDia"));
            mkf_rey.Activates(GetInput("MasterFreq"), GetOptionGroup("ProverType").GetOption("Master"));
            mkf_rey.Activates(GetInput("Viscosity"), GetOptionGroup("ProverType").GetOption("Master"));
            mkf_rey.Activates(GetInput("StdDensity"));
            mkf_rey.Activates(GetIntermediate("Density"));
            mkf_rey.Activates(GetIntermediate("MasterKfactVol"), GetOptionGroup("MeterType").GetOption("Volume"));
            mkf_rey.Activates(GetIntermediate("MasterKfactMass"), GetOptionGroup("MeterType").GetOption("Mass"));
            mkf_rey.Activates(GetIntermediate("VolFlowRate"), GetOptionGroup("MeterType").GetOption("Volume"));
            mkf_rey.Activates(GetIntermediate("MassFlowRate"), GetOptionGroup("MeterType").GetOption("Mass"));
            mkf_rey.Activates(GetIntermediate("ReyNum"));
            mkf_rey.Activates(GetIntermediate("CorrMasterDia"));
            mkf_rey.Activates(GetIntermediate("MasterMeterArea"));
            mkf_rey.Activates(GetIntermediate("Velocity"));
            // Flow needs only MasterFreq and the certificate points through CalCorr, since KvQ
            // takes no diameter, density or viscosity.
            Option mkf_flow = GetOptionGroup("MasterKFact").GetOption("Flow");
            mkf_flow.Activates(GetOptionGroup("CalCorr"));
            mkf_flow.Activates(GetInput("MasterFreq"), GetOptionGroup("ProverType").GetOption("Master"));
            mkf_flow.Activates(GetIntermediate("MasterKfactVol"), GetOptionGroup("MeterType").GetOption("Volume"));
            mkf_flow.Activates(GetIntermediate("MasterKfactMass"), GetOptionGroup("MeterType").GetOption("Mass"));
            mkf_flow.Activates(GetIntermediate("VolFlowRate"), GetOptionGroup("MeterType").GetOption("Volume"));
            mkf_flow.Activates(GetIntermediate("MassFlowRate"), GetOptionGroup("MeterType").GetOption("Mass"));

            // A calculated Ctl or Cpl brings in its method group, StdDensity and the temperature,
            // plus pressure for Cpl, of the side it corrects; the p corrections use prover or
            // master conditions and the m corrections meter conditions.
            Option ctlp_clc = GetOptionGroup("Ctlp").GetOption("Calculated");
            ctlp_clc.Activates(GetOptionGroup("CtlMeth"));
            ctlp_clc.Activates(GetInput("StdDensity"));
            ctlp_clc.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctlp_clc.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctlp_clc.Activates(GetInput("MasterTemp"), GetOptionGroup("ProverType").GetOption("Master"));
            ctlp_clc.Activates(GetIntermediate("Ctlp"));
            Option ctlm_clc = GetOptionGroup("Ctlm").GetOption("Calculated");
            ctlm_clc.Activates(GetOptionGroup("CtlMeth"));
            ctlm_clc.Activates(GetInput("StdDensity"));
            ctlm_clc.Activates(GetInput("MeterTemp"));
            ctlm_clc.Activates(GetIntermediate("Ctlm"));
            Option cplp_clc = GetOptionGroup("Cplp").GetOption("Calculated");
            cplp_clc.Activates(GetOptionGroup("CplMeth"));
            cplp_clc.Activates(GetOptionGroup("VapPress"));
            cplp_clc.Activates(GetInput("StdDensity"));
            cplp_clc.Activates(GetInput("MasterTemp"), GetOptionGroup("ProverType").GetOption("Master"));
            cplp_clc.Activates(GetInput("MasterPress"), GetOptionGroup("ProverType").GetOption("Master"));
            cplp_clc.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cplp_clc.Activates(GetInput("ProvePress"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cplp_clc.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            cplp_clc.Activates(GetInput("ProvePress"), GetOptionGroup("ProverType").GetOption("Compact"));
            cplp_clc.Activates(GetIntermediate("Cplp"));
            Option cplm_clc = GetOptionGroup("Cplm").GetOption("Calculated");
            cplm_clc.Activates(GetOptionGroup("CplMeth"));
            cplm_clc.Activates(GetOptionGroup("VapPress"));
            cplm_clc.Activates(GetInput("StdDensity"));
            cplm_clc.Activates(GetInput("MeterTemp"));
            cplm_clc.Activates(GetInput("MeterPress"));
            cplm_clc.Activates(GetIntermediate("Cplm"));

            // Method-specific extra groups: the Api1980 Ctl needs ProductGroup, the Api1984 and
            // Api1986 Cpl methods need Units, and either Api2004 method needs ComGroup.
            GetOptionGroup("CtlMeth").GetOption("Api1980").Activates(GetOptionGroup("ProductGroup"));
            GetOptionGroup("CplMeth").GetOption("Api1984").Activates(GetOptionGroup("Units"));
            GetOptionGroup("CplMeth").GetOption("Api1986").Activates(GetOptionGroup("Units"));
            GetOptionGroup("CtlMeth").GetOption("Api2004").Activates(GetOptionGroup("ComGroup"));
            GetOptionGroup("CplMeth").GetOption("Api2004").Activates(GetOptionGroup("ComGroup"));
            GetOptionGroup("IntFact").GetOption("Apply").Activates(GetInput("IntFact"));

            // A user-entered Ctsp or Cpsp brings in its input and the corrected prover volume for
            // pipe and compact provers.
            Option ctsp_user = GetOptionGroup("Ctsp").GetOption("User");
            ctsp_user.Activates(GetInput("Ctsp"));
            ctsp_user.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_user.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Compact"));

            Option cpsp_user = GetOptionGroup("Cpsp").GetOption("User");
            cpsp_user.Activates(GetInput("Cpsp"));
            cpsp_user.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_user.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Compact"));

            // The User option of each liquid correction brings in its input, and Calculated brings
            // in the Density intermediate built from the p corrections.
            GetOptionGroup("Ctlp").GetOption("User").Activates(GetInput("Ctlp"));
            GetOptionGroup("Cplp").GetOption("User").Activates(GetInput("Cplp"));
            GetOptionGroup("Ctlm").GetOption("User").Activates(GetInput("Ctlm"));
            GetOptionGroup("Cplm").GetOption("User").Activates(GetInput("Cplm"));
            GetOptionGroup("Ctlp").GetOption("Calculated").Activates(GetIntermediate("Density"));
            GetOptionGroup("Cplp").GetOption("Calculated").Activates(GetIntermediate("Density"));
            GetOptionGroup("Ctlm").GetOption("Calculated").Activates(GetIntermediate("Density"));
            GetOptionGroup("Cplm").GetOption("Calculated").Activates(GetIntermediate("Density"));

            // CalculatedLin and CalculatedCub need temperature, reference temperature and the
            // matching coefficient of prover or master meter, plus the detector inputs for a
            // compact prover.
            Option ctsp_lin = GetOptionGroup("Ctsp").GetOption("CalculatedLin");
            ctsp_lin.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_lin.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_lin.Activates(GetInput("ProveRefTemp"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_lin.Activates(GetInput("ProveRefTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_lin.Activates(GetInput("ProveLinCo"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_lin.Activates(GetInput("ProveLinCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_lin.Activates(GetInput("MasterTemp"), GetOptionGroup("ProverType").GetOption("Master"));
            ctsp_lin.Activates(GetInput("MasterRefTemp"), GetOptionGroup("ProverType").GetOption("Master"));
            ctsp_lin.Activates(GetInput("MasterLinCo"), GetOptionGroup("ProverType").GetOption("Master"));
            ctsp_lin.Activates(GetInput("DectTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_lin.Activates(GetInput("DectCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_lin.Activates(GetIntermediate("Ctsp"));
            ctsp_lin.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_lin.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Compact"));
            Option ctsp_cub = GetOptionGroup("Ctsp").GetOption("CalculatedCub");
            ctsp_cub.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_cub.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_cub.Activates(GetInput("ProveRefTemp"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_cub.Activates(GetInput("ProveRefTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_cub.Activates(GetInput("ProveCubCo"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_cub.Activates(GetInput("ProveCubCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_cub.Activates(GetInput("MasterTemp"), GetOptionGroup("ProverType").GetOption("Master"));
            ctsp_cub.Activates(GetInput("MasterRefTemp"), GetOptionGroup("ProverType").GetOption("Master"));
            ctsp_cub.Activates(GetInput("MasterCubCo"), GetOptionGroup("ProverType").GetOption("Master"));
            ctsp_cub.Activates(GetInput("DectTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_cub.Activates(GetInput("DectCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            ctsp_cub.Activates(GetIntermediate("Ctsp"));
            ctsp_cub.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Pipe"));
            ctsp_cub.Activates(GetIntermediate("ProveVol"), GetOptionGroup("ProverType").GetOption("Compact"));

            // The barrel options need prover temperature, reference temperature and the
            // coefficient each formula in CtspOutput uses: ProveLinCo for CalculatedLin and
            // ProveAreaCo for CalculatedArea.
            Option ptp_ctsp_lin = GetOptionGroup("o_Ctsp_barrel").GetOption("CalculatedLin");
            ptp_ctsp_lin.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ptp_ctsp_lin.Activates(GetInput("ProveRefTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ptp_ctsp_lin.Activates(GetInput("ProveLinCo"), GetOptionGroup("ProverType").GetOption("Compact"));

            Option ptp_ctsp_area = GetOptionGroup("o_Ctsp_barrel").GetOption("CalculatedArea");
            ptp_ctsp_area.Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ptp_ctsp_area.Activates(GetInput("ProveRefTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            ptp_ctsp_area.Activates(GetInput("ProveAreaCo"), GetOptionGroup("ProverType").GetOption("Compact"));

            //Calulated correction factors to be flagged with temperature
            GetOptionGroup("Ctlp").GetOption("Calculated").Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            GetOptionGroup("Cplp").GetOption("Calculated").Activates(GetInput("ProveTemp"), GetOptionGroup("ProverType").GetOption("Compact"));

            // The rod CalculatedLin needs DectTemp and DectCo; CtspOutput also reads ProveRefTemp
            // as the rod's reference temperature.
            Option pt_c_ctsp_lin = GetOptionGroup("o_Ctsp_rod").GetOption("CalculatedLin");
            pt_c_ctsp_lin.Activates(GetInput("DectTemp"), GetOptionGroup("ProverType").GetOption("Compact"));
            pt_c_ctsp_lin.Activates(GetInput("DectCo"), GetOptionGroup("ProverType").GetOption("Compact"));

            GetOptionGroup("o_Ctsp_barrel").GetOption("User").Activates(GetInput("Ctsp_barrel"));
            GetOptionGroup("o_Ctsp_rod").GetOption("User").Activates(GetInput("Ctsp_rod"));

            // CpspMeth User brings in the entered coefficient, IP the diameter and Alt the radius,
            // with wall thickness and Young modulus for both, each on the prover or master side.
            Option cpsp_calc_user = GetOptionGroup("CpspMeth").GetOption("User");
            cpsp_calc_user.Activates(GetInput("ProvePressCo"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_user.Activates(GetInput("ProvePressCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_user.Activates(GetInput("MasterPressCo"), GetOptionGroup("ProverType").GetOption("Master"));

            Option cpsp_calc_ip = GetOptionGroup("CpspMeth").GetOption("IP");
            cpsp_calc_ip.Activates(GetInput("ProveWall"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_ip.Activates(GetInput("ProveWall"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_ip.Activates(GetInput("ProveYoungMod"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_ip.Activates(GetInput("ProveYoungMod"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_ip.Activates(GetInput("ProveDia"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_ip.Activates(GetInput("ProveDia"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_ip.Activates(GetInput("MasterWall"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc_ip.Activates(GetInput("MasterYoungMod"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc_ip.Activates(GetInput("MasterDia"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc_ip.Activates(GetIntermediate("ProvePressCo"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_ip.Activates(GetIntermediate("ProvePressCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_ip.Activates(GetIntermediate("MasterPressCo"), GetOptionGroup("ProverType").GetOption("Master"));

            Option cpsp_calc_alt = GetOptionGroup("CpspMeth").GetOption("Alt");
            cpsp_calc_alt.Activates(GetInput("ProveWall"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_alt.Activates(GetInput("ProveWall"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_alt.Activates(GetInput("ProveYoungMod"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_alt.Activates(GetInput("ProveYoungMod"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_alt.Activates(GetInput("ProveRad"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_alt.Activates(GetInput("ProveRad"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_alt.Activates(GetInput("MasterWall"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc_alt.Activates(GetInput("MasterYoungMod"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc_alt.Activates(GetInput("MasterRad"), GetOptionGroup("ProverType").GetOption("Master"));
            cpsp_calc_alt.Activates(GetIntermediate("ProvePressCo"), GetOptionGroup("ProverType").GetOption("Pipe"));
            cpsp_calc_alt.Activates(GetIntermediate("ProvePressCo"), GetOptionGroup("ProverType").GetOption("Compact"));
            cpsp_calc_alt.Activates(GetIntermediate("MasterPressCo"), GetOptionGroup("ProverType").GetOption("Master"));

            // A fixed master K-factor needs the entered value for the current meter type, and only
            // with a master-meter prover.
            Option mkf_fixed = GetOptionGroup("MasterKFact").GetOption("Fixed");
            mkf_fixed.Activates(GetInput("MasterKMass"), new List<Option>() { GetOptionGroup("ProverType").GetOption("Master"), GetOptionGroup("MeterType").GetOption("Mass") });
            mkf_fixed.Activates(GetInput("MasterKVol"), new List<Option>() { GetOptionGroup("ProverType").GetOption("Master"), GetOptionGroup("MeterType").GetOption("Volume") });

            // Points brings in the certificate columns: Re only for Rey, the K-factors for Rey and
            // Flow, and the flow rates only for Flow, each matched to MeterType.
            Option cc_points = GetOptionGroup("CalCorr").GetOption("Points");
            cc_points.Activates(GetInput("Re"), GetOptionGroup("MasterKFact").GetOption("Rey"));
            cc_points.Activates(GetInput("KfMass"), new List<Option>() { GetOptionGroup("MeterType").GetOption("Mass"), GetOptionGroup("MasterKFact").GetOption("Rey") });
            cc_points.Activates(GetInput("KfVol"), new List<Option>() { GetOptionGroup("MeterType").GetOption("Volume"), GetOptionGroup("MasterKFact").GetOption("Rey") });
            cc_points.Activates(GetInput("KfMass"), new List<Option>() { GetOptionGroup("MeterType").GetOption("Mass"), GetOptionGroup("MasterKFact").GetOption("Flow") });
            cc_points.Activates(GetInput("KfVol"), new List<Option>() { GetOptionGroup("MeterType").GetOption("Volume"), GetOptionGroup("MasterKFact").GetOption("Flow") });
            cc_points.Activates(GetInput("QMass"), new List<Option>() { GetOptionGroup("MeterType").GetOption("Mass"), GetOptionGroup("MasterKFact").GetOption("Flow") });
            cc_points.Activates(GetInput("QVol"), new List<Option>() { GetOptionGroup("MeterType").GetOption("Volume"), GetOptionGroup("MasterKFact").GetOption("Flow") });

            // Calculate Meter brings in the base K-factor for the meter type and the MeterFact
            // output.
            Option calc_meter = GetOptionGroup("Calculate").GetOption("Meter");
            calc_meter.Activates(GetInput("BaseKMass"), GetOptionGroup("MeterType").GetOption("Mass"));
            calc_meter.Activates(GetInput("BaseKVol"), GetOptionGroup("MeterType").GetOption("Volume"));
            calc_meter.Activates(GetOutput("MeterFact"));

            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));

            // Other brings in entered K0 to K2 inputs; every named product group instead brings in
            // the K0 to K2 intermediates from GetKValue.
            Option prougroup_other = GetOptionGroup("ProductGroup").GetOption("Other");
            prougroup_other.Activates(GetInput("K0"));
            prougroup_other.Activates(GetInput("K1"));
            prougroup_other.Activates(GetInput("K2"));

            Option prodgroup_crude = GetOptionGroup("ProductGroup").GetOption("CrudeOil");
            prodgroup_crude.Activates(GetIntermediate("K0"));
            prodgroup_crude.Activates(GetIntermediate("K1"));
            prodgroup_crude.Activates(GetIntermediate("K2"));

            Option proudgroup_gas = GetOptionGroup("ProductGroup").GetOption("GasolinesAndNapthenes");
            proudgroup_gas.Activates(GetIntermediate("K0"));
            proudgroup_gas.Activates(GetIntermediate("K1"));
            proudgroup_gas.Activates(GetIntermediate("K2"));

            Option prodgroup_jet = GetOptionGroup("ProductGroup").GetOption("JetsAndNapthenes");
            prodgroup_jet.Activates(GetIntermediate("K0"));
            prodgroup_jet.Activates(GetIntermediate("K1"));
            prodgroup_jet.Activates(GetIntermediate("K2"));

            Option prodgroup_jetf = GetOptionGroup("ProductGroup").GetOption("JetFuelsKerosenesAndSolvents");
            prodgroup_jetf.Activates(GetIntermediate("K0"));
            prodgroup_jetf.Activates(GetIntermediate("K1"));
            prodgroup_jetf.Activates(GetIntermediate("K2"));

            Option prodgroup_diesel = GetOptionGroup("ProductGroup").GetOption("DieselAndHeatingOil");
            prodgroup_diesel.Activates(GetIntermediate("K0"));
            prodgroup_diesel.Activates(GetIntermediate("K1"));
            prodgroup_diesel.Activates(GetIntermediate("K2"));

            Option prodgroup_lube = GetOptionGroup("ProductGroup").GetOption("LubricatingOil");
            prodgroup_lube.Activates(GetIntermediate("K0"));
            prodgroup_lube.Activates(GetIntermediate("K1"));
            prodgroup_lube.Activates(GetIntermediate("K2"));

            // VapourPress is brought in only by Include, and only while Cplp or Cplm is
            // calculated.
            Option vp_inc = GetOptionGroup("VapPress").GetOption("Include");
            vp_inc.Activates(GetInput("VapourPress"), GetOptionGroup("Cplp").GetOption("Calculated"));
            vp_inc.Activates(GetInput("VapourPress"), GetOptionGroup("Cplm").GetOption("Calculated"));
        }

        /// <summary>
        /// Returns the master meter's K-factor: the entered value for Fixed, picked by MeterType,
        /// otherwise the converged cell [0,0] of KvRe for Rey or of KvQ for the remaining choice,
        /// Flow. UncorrectedKFactor multiplies it by the meter-to-master pulse ratio.
        /// </summary>
        private double GetMasterMeterKFactor()
        {
            if (GetOptionGroup("MasterKFact").GetOption("Fixed").BoolValue)
            {
                if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
                {
                    return (Double)GetInput("MasterKMass").InputUnit;
                }
                return (Double)GetInput("MasterKVol").InputUnit;
            }
            if (GetOptionGroup("MasterKFact").GetOption("Rey").BoolValue)
            {
                return ReynoldsNumberOutputs()[0, 0];
            }
            return FlowRateOutputs()[0, 0];
        }

        /// <summary>
        /// Under Rey this is KvRe's cell [2,2], fmm over the last K-factor estimate used in the
        /// loop times Cpsp and Ctsp, before division by area; otherwise it is KvQ's cell [1,0], the
        /// same quantity from the flow-rate iteration.
        /// </summary>
        private double GetFlowRate()
        {
            if (GetOptionGroup("MasterKFact").GetOption("Rey").BoolValue)
            {
                return ReynoldsNumberOutputs()[2, 2];
            }
            return FlowRateOutputs()[1, 0];
        }

        /// <summary>
        /// Example: BaseVol 100, Cpsp 1.00001 and Ctsp 1.000336 give 100 times 1.00034601 =
        /// 100.034601. For a compact prover Ctsp here is the barrel-and-rod product.
        /// </summary>
        private double ProverVolumeOutput()
        {
            double baseVolume = (Double)GetInput("BaseVol").InputUnit;
            double cpsp = CpspOutput();
            double ctsp = CtspOutput();
            return baseVolume * cpsp * ctsp;
        }

        /// <summary>
        /// E, t, D and r come from the master meter inputs when ProverType is Master, otherwise
        /// from the prover inputs. Example for IP: D 300, E 3e7 and t 10 give 300 / 3e8 = 1e-6; Alt
        /// with r 150 gives 2 times 150 / 3e8, the same 1e-6.
        /// </summary>
        private double PressureCoEfficient()
        {
            double cpls, E, t, D, r;
            if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
            {
                E = (Double)GetInput("MasterYoungMod").InputUnit;
                t = (Double)GetInput("MasterWall").InputUnit;
                D = (Double)GetInput("MasterDia").InputUnit;
                r = (Double)GetInput("MasterRad").InputUnit;
            }
            else
            {
                E = (Double)GetInput("ProveYoungMod").InputUnit;
                t = (Double)GetInput("ProveWall").InputUnit;
                D = (Double)GetInput("ProveDia").InputUnit;
                r = (Double)GetInput("ProveRad").InputUnit;
            }

            if (GetOptionGroup("CpspMeth").GetOption("IP").BoolValue)
            {
                cpls = D / (E * t);
            }
            else if (GetOptionGroup("CpspMeth").GetOption("Alt").BoolValue)
            {
                cpls = 2.0 * r / (E * t);
            }
            else
            {
                // Any other method choice returns the entered coefficient, from MasterPressCo for a
                // master meter prover and from ProvePressCo otherwise.
                cpls = GetOptionGroup("ProverType").GetOption("Master").BoolValue ? (Double)GetInput("MasterPressCo").InputUnit : (Double)GetInput("ProvePressCo").InputUnit;
            }
            return cpls;
        }

        /// <summary>
        /// Returns the prover pressure correction. The pressure pair, like the coefficient, comes
        /// from the master meter when ProverType is Master and from the prover otherwise; None
        /// reaches the final branch and gives 1.
        /// </summary>
        protected double CpspOutput()
        {
            double sp;
            if (GetOptionGroup("Cpsp").GetOption("Calculated").BoolValue)
            {
                double pressureCoefficient = PressureCoEfficient();

                double pressure, referencepressure;
                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                {
                    pressure = (Double)GetInput("MasterPress").InputUnit;
                    referencepressure = (Double)GetInput("MasterRefPress").InputUnit;
                }
                else
                {
                    pressure = (Double)GetInput("ProvePress").InputUnit;
                    referencepressure = (Double)GetInput("ProveRefPress").InputUnit;
                }

                // Example: a coefficient of 1e-6, pressure 10 and reference 1.01325 give 1 + 1e-6
                // times 8.98675 = 1.00000898675; a pressure equal to the reference gives exactly
                // 1.
                sp = 1.0 + pressureCoefficient * (pressure - referencepressure);
            }
            else if (GetOptionGroup("Cpsp").GetOption("User").BoolValue)
            {
                sp = (Double)GetInput("Cpsp").InputUnit;
            }
            else
            {
                sp = 1.0;
            }
            return sp;
        }

        /// <summary>
        /// Returns the prover temperature correction used by ProverVolumeOutput, KFactor and the
        /// KvRe and KvQ solvers. User reads the Ctsp input, None gives 1, and the calculated forms
        /// use master or prover temperatures according to ProverType.
        /// </summary>
        protected double CtspOutput()
        {
            double csp = 0.0;
            OptionGroup ctsp = GetOptionGroup("Ctsp");
            if (!ctsp.GetOption("User").BoolValue)
            {
                if (ctsp.GetOption("None").BoolValue)
                {
                    csp = 1.0;
                }
                else
                    if (ctsp.GetOption("CalculatedLin").BoolValue)
                    {
                        double sp, temperature, referenceTemperature;
                        if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                        {
                            temperature = (Double)GetInput("MasterTemp").InputUnit;
                            referenceTemperature = (Double)GetInput("MasterRefTemp").InputUnit;
                            sp = (Double)GetInput("MasterLinCo").InputUnit;
                        }
                        else
                        {
                            temperature = (Double)GetInput("ProveTemp").InputUnit;
                            referenceTemperature = (Double)GetInput("ProveRefTemp").InputUnit;
                            sp = (Double)GetInput("ProveLinCo").InputUnit;
                        }
                        // Linear form uses three times the linear coefficient. Example: ProveLinCo
                        // 0.0000112, temperature 25 and reference 15 give 1 + 3 times 0.0000112
                        // times 10 = 1.000336.
                        csp = 1.0 + 3.0 * sp * (temperature - referenceTemperature);
                    }
                    else
                    {
                        // Reached for CalculatedCub, the only option left. The cubic coefficient
                        // is used once, so 0.0000336 over the same 10 degree rise also gives
                        // 1.000336.
                        double sp, temperature, referenceTemperature;
                        if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                        {
                            temperature = (Double)GetInput("MasterTemp").InputUnit;
                            referenceTemperature = (Double)GetInput("MasterRefTemp").InputUnit;
                            sp = (Double)GetInput("MasterCubCo").InputUnit;
                        }
                        else
                        {
                            temperature = (Double)GetInput("ProveTemp").InputUnit;
                            referenceTemperature = (Double)GetInput("ProveRefTemp").InputUnit;
                            sp = (Double)GetInput("ProveCubCo").InputUnit;
                        }
                        csp = 1.0 + sp * (temperature - referenceTemperature);
                    }

                if (GetOptionGroup("ProverType").GetOption("Compact").BoolValue)
                {
                    double detectorCoefficient = (Double)GetInput("DectCo").InputUnit;
                    double detectorTemp = (Double)GetInput("DectTemp").InputUnit;
                    double proveRefTemp = (Double)GetInput("ProveRefTemp").InputUnit;
                    csp *= 1.0 + detectorCoefficient * (detectorTemp - proveRefTemp);
                }
            }
            else
            {
                csp = (Double)GetInput("Ctsp").InputUnit;
            }

            // Runs after the Ctsp group result, so for a compact prover barrel times rod decides
            // the returned value whichever Ctsp option is chosen, a user-entered one included.
            if (GetOptionGroup("ProverType").GetOption("Compact").BoolValue)
            {
                // Both start as NaN, but every branch of the two chains below assigns them, so NaN
                // cannot reach the product.
                double barrel = Double.NaN;
                double rod = Double.NaN;
                double proveLinCo = (Double)GetInput("ProveLinCo").InputUnit;
                double proveAreaCo = (Double)GetInput("ProveAreaCo").InputUnit;
                double detectorCo = (Double)GetInput("DectCo").InputUnit;
                double proveTemp = (Double)GetInput("ProveTemp").InputUnit;
                double proveRefTemp = (Double)GetInput("ProveRefTemp").InputUnit;
                double detectTemp = (Double)GetInput("DectTemp").InputUnit;
                if (GetOptionGroup("o_Ctsp_barrel").GetOption("User").BoolValue)
                {
                    barrel = (Double)GetInput("Ctsp_barrel").InputUnit;
                }
                else
                    if (GetOptionGroup("o_Ctsp_barrel").GetOption("CalculatedLin").BoolValue)
                    {
                        // Example: ProveLinCo 0.0000112 over a 10 degree rise gives 1 + 2 times
                        // 0.0000112 times 10 = 1.000224.
                        barrel = 1.0 + 2.0 * proveLinCo * (proveTemp - proveRefTemp);
                    }
                    else if (GetOptionGroup("o_Ctsp_barrel").GetOption("CalculatedArea").BoolValue)
                    {
                        barrel = 1.0 + proveAreaCo * (proveTemp - proveRefTemp);
                    }
                    else
                    {
                        barrel = 1.0;
                    }
                if (GetOptionGroup("o_Ctsp_rod").GetOption("User").BoolValue)
                {
                    rod = (Double)GetInput("Ctsp_rod").InputUnit;
                }
                else
                    if (GetOptionGroup("o_Ctsp_rod").GetOption("CalculatedLin").BoolValue)
                    {
                        // The rod is referenced to ProveRefTemp; DectCo 0.000001 with DectTemp 5
                        // degrees above it gives 1.000005, and with the barrel example 1.000224
                        // the product is about 1.000229.
                        rod = 1.0 + detectorCo * (detectTemp - proveRefTemp);
                    }
                    else
                    {
                        rod = 1.0;
                    }
                csp = barrel * rod;
            }
            return csp;
        }

        /// <summary>
        /// Example: StdDensity 850 with Ctlp 0.99 and Cplp 1.001 gives 850 times 0.99 = 841.5, then
        /// times 1.001 = 842.3415. Each GetCValue call here may build its own nested calculation.
        /// </summary>
        private double DensityOutput()
        {
            double stdDensity = (Double)GetInput("StdDensity").InputUnit;
            double crho = GetCValue(CType.Ctlp);
            double cphi = GetCValue(CType.Cplp);
            return stdDensity * crho * cphi;
        }

        /// <summary>
        /// Returns one liquid correction. c starts at 0, but each case assigns it in every branch,
        /// and the switch covers all four CType values. Each case checks None, then User, then the
        /// method options, with the last method reached as the else branch.
        /// </summary>
        private double GetCValue(CType type)
        {
            double c = 0.0;
            switch (type)
            {
                case CType.Ctlm:
                    {
                        if (GetOptionGroup("Ctlm").GetOption("None").BoolValue)
                        {
                            c = 1.0;
                        }
                        else
                            if (GetOptionGroup("Ctlm").GetOption("User").BoolValue)
                            {
                                c = (Double)GetInput("Ctlm").InputUnit;
                            }
                            else if (GetOptionGroup("CtlMeth").GetOption("Astm").BoolValue)
                            {
                                // A new C219 is built on every call. Its AllInputsToSiUnit runs
                                // before any value is assigned, and every nested block in this
                                // method keeps that order.
                                C219 calc = new C219(false);
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                calc.GetInput("Rho15").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("T").Value = (Double)GetInput("MeterTemp").InputUnit;
                                c = (Double)calc.GetOutput("Ctl").OutputUnit;
                            }
                            else if (GetOptionGroup("CtlMeth").GetOption("Api1980").BoolValue)
                            {
                                C222 calc = new C222();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                // Takes the first selected option of the radio group and sets the
                                // option with the same id on C222. The group needs a selected
                                // option; with none, FirstOrDefault returns null and reading Id
                                // throws NullReferenceException.
                                IOption productGroup = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("ProductGroup").GetOption(productGroup.Id).Value = true;
                                calc.GetInput("Rho15").Value = (Double)GetInput("StdDensity").InputUnit;
                                // BaseT is 15 degrees Celsius converted by the unit library to
                                // 288.15 kelvin.
                                calc.GetInput("BaseT").Value = new UTTemperature().Convert(15.0, TemperatureUnits.Celcius, TemperatureUnits.Kelvin);
                                calc.GetInput("K0").Value = (Double)GetInput("K0").InputUnit;
                                calc.GetInput("K1").Value = (Double)GetInput("K1").InputUnit;
                                calc.GetInput("K2").Value = (Double)GetInput("K2").InputUnit;
                                calc.GetInput("T").Value = (Double)GetInput("MeterTemp").InputUnit;
                                c = (Double)calc.GetOutput("Ctl").OutputUnit;
                            }
                            else if (GetOptionGroup("CtlMeth").GetOption("Api2004").BoolValue)
                            {
                                C251 calc = new C251();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                                calc.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                                IOption group = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("ComGroup").GetOption(group.Id).Value = true;
                                calc.GetInput("StdDensity").Value = (Double)GetInput("StdDensity").InputUnit;
                                // For the Api2004 Ctl, pressure and vapour pressure are both 0
                                // psig converted to pascals, and the result is read from C251's
                                // Ctl intermediate rather than an output.
                                calc.GetInput("Pressure").Value = new UTPressure().Convert(0.0, PressureUnits.psig, PressureUnits.Pa);
                                calc.GetInput("Vapour").Value = new UTPressure().Convert(0.0, PressureUnits.psig, PressureUnits.Pa);
                                calc.GetInput("Thermal").Value = (Double)GetInput("Thermal").InputUnit;
                                calc.GetInput("Temp").Value = (Double)GetInput("MeterTemp").InputUnit;
                                c = (Double)calc.GetIntermediate("Ctl").OutputUnit;
                            }
                            else
                            {
                                // Reached for Gpa or any CtlMeth option not tested above; C254 is
                                // given only the standard density and the temperature.
                                C254 calc = new C254();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                                calc.GetInput("StdDen").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Temp").Value = (Double)GetInput("MeterTemp").InputUnit;
                                c = (Double)calc.GetOutput("Ctl").OutputUnit;
                            }
                        break;
                    }
                // Ctlp repeats Ctlm's method chain but reads MasterTemp for a master-meter prover
                // and ProveTemp otherwise.
                case CType.Ctlp:
                    {
                        if (GetOptionGroup("Ctlp").GetOption("None").BoolValue)
                        {
                            c = 1.0;
                        }
                        else
                            if (GetOptionGroup("Ctlp").GetOption("User").BoolValue)
                            {
                                c = (Double)GetInput("Ctlp").InputUnit;
                            }
                            else if (GetOptionGroup("CtlMeth").GetOption("Astm").BoolValue)
                            {
                                C219 calc = new C219(false);
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                calc.GetInput("Rho15").Value = (Double)GetInput("StdDensity").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("T").Value = (Double)GetInput("MasterTemp").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("T").Value = (Double)GetInput("ProveTemp").InputUnit;
                                }
                                c = (Double)calc.GetOutput("Ctl").OutputUnit;
                            }
                            else if (GetOptionGroup("CtlMeth").GetOption("Api1980").BoolValue)
                            {
                                C222 calc = new C222();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                IOption productGroup = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("ProductGroup").GetOption(productGroup.Id).Value = true;
                                calc.GetInput("Rho15").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("BaseT").Value = new UTTemperature().Convert(15.0, TemperatureUnits.Celcius, TemperatureUnits.Kelvin);
                                calc.GetInput("K0").Value = (Double)GetInput("K0").InputUnit;
                                calc.GetInput("K1").Value = (Double)GetInput("K1").InputUnit;
                                calc.GetInput("K2").Value = (Double)GetInput("K2").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("T").Value = (Double)GetInput("MasterTemp").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("T").Value = (Double)GetInput("ProveTemp").InputUnit;
                                }
                                c = (Double)calc.GetOutput("Ctl").OutputUnit;
                            }
                            else if (GetOptionGroup("CtlMeth").GetOption("Api2004").BoolValue)
                            {
                                C251 calc = new C251();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                                calc.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                                IOption group = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("ComGroup").GetOption(group.Id).Value = true;
                                calc.GetInput("StdDensity").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Pressure").Value = new UTPressure().Convert(0.0, PressureUnits.psig, PressureUnits.Pa);
                                calc.GetInput("Vapour").Value = new UTPressure().Convert(0.0, PressureUnits.psig, PressureUnits.Pa);
                                calc.GetInput("Thermal").Value = (Double)GetInput("Thermal").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("Temp").Value = (Double)GetInput("MasterTemp").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("Temp").Value = (Double)GetInput("ProveTemp").InputUnit;
                                }
                                c = (Double)calc.GetIntermediate("Ctl").OutputUnit;
                            }
                            else
                            {
                                C254 calc = new C254();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                                calc.GetInput("StdDen").Value = (Double)GetInput("StdDensity").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("Temp").Value = (Double)GetInput("MasterTemp").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("Temp").Value = (Double)GetInput("ProveTemp").InputUnit;
                                }
                                c = (Double)calc.GetOutput("Ctl").OutputUnit;
                            }
                        break;
                    }
                case CType.Cplm:
                    {
                        if (GetOptionGroup("Cplm").GetOption("None").BoolValue)
                        {
                            c = 1.0;
                        }
                        else
                            if (GetOptionGroup("Cplm").GetOption("User").BoolValue)
                            {
                                c = (Double)GetInput("Cplm").InputUnit;
                            }
                            else if (GetOptionGroup("CplMeth").GetOption("IP").BoolValue)
                            {
                                // IP Cpl at meter conditions: the VapPress Include flag,
                                // StdDensity, MeterTemp, MeterPress and VapourPress as equilibrium
                                // pressure go to C223.
                                C223 calc = new C223();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                calc.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("Include").BoolValue;
                                calc.GetInput("Standard Density").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Temperature").Value = (Double)GetInput("MeterTemp").InputUnit;
                                calc.GetInput("Pressure").Value = (Double)GetInput("MeterPress").InputUnit;
                                calc.GetInput("Equilibrium Pressure").Value = (Double)GetInput("VapourPress").InputUnit;
                                c = (Double)calc.GetOutput("Cpl").OutputUnit;
                            }
                            else if (GetOptionGroup("CplMeth").GetOption("Api1984").BoolValue)
                            {
                                // Api1984 and Api1986 both use C220; only the Density Range option
                                // differs, 638 to 1074 kg/m³ here and 350 to 637 kg/m³ for
                                // Api1986, and those option ids must match C220's exactly.
                                C220 calc = new C220();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                IOption units = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("Units").GetOption(units.Id).Value = true;
                                calc.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("Include").BoolValue;
                                calc.GetOptionGroup("Density Range").GetOption("638 to 1074 kg/m³").Value = true;
                                calc.GetInput("Standard Density").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Temperature").Value = (Double)GetInput("MeterTemp").InputUnit;
                                calc.GetInput("Pressure").Value = (Double)GetInput("MeterPress").InputUnit;
                                calc.GetInput("Equilibrium Pressure").Value = (Double)GetInput("VapourPress").InputUnit;
                                c = (Double)calc.GetOutput("Cpl").OutputUnit;
                            }
                            else if (GetOptionGroup("CplMeth").GetOption("Api1986").BoolValue)
                            {
                                C220 calc = new C220();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                IOption units = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("Units").GetOption(units.Id).Value = true;
                                calc.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("Include").BoolValue;
                                calc.GetOptionGroup("Density Range").GetOption("350 to 637 kg/m³").Value = true;
                                calc.GetInput("Standard Density").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Temperature").Value = (Double)GetInput("MeterTemp").InputUnit;
                                calc.GetInput("Pressure").Value = (Double)GetInput("MeterPress").InputUnit;
                                calc.GetInput("Equilibrium Pressure").Value = (Double)GetInput("VapourPress").InputUnit;
                                c = (Double)calc.GetOutput("Cpl").OutputUnit;
                            }
                            else
                            {
                                // Reached for Api2004 or any CplMeth option not tested above.
                                // Unlike the Ctl use of C251, the real meter pressure and vapour
                                // pressure are passed, and Cpl is read from an intermediate.
                                C251 calc = new C251();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                                calc.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                                IOption group = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("ComGroup").GetOption(group.Id).Value = true;
                                calc.GetInput("StdDensity").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Thermal").Value = (Double)GetInput("Thermal").InputUnit;
                                calc.GetInput("Temp").Value = (Double)GetInput("MeterTemp").InputUnit;
                                calc.GetInput("Pressure").Value = (Double)GetInput("MeterPress").InputUnit;
                                calc.GetInput("Vapour").Value = (Double)GetInput("VapourPress").InputUnit;
                                c = (Double)calc.GetIntermediate("Cpl").OutputUnit;
                            }
                        break;
                    }
                // Cplp repeats Cplm's chain with master temperature and pressure for a
                // master-meter prover and prover temperature and pressure otherwise.
                case CType.Cplp:
                    {
                        if (GetOptionGroup("Cplp").GetOption("None").BoolValue)
                        {
                            c = 1.0;
                        }
                        else
                            if (GetOptionGroup("Cplp").GetOption("User").BoolValue)
                            {
                                c = (Double)GetInput("Cplp").InputUnit;
                            }
                            else if (GetOptionGroup("CplMeth").GetOption("IP").BoolValue)
                            {
                                C223 calc = new C223();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                calc.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("Include").BoolValue;
                                calc.GetInput("Standard Density").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Equilibrium Pressure").Value = (Double)GetInput("VapourPress").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("Temperature").Value = (Double)GetInput("MasterTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("MasterPress").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("Temperature").Value = (Double)GetInput("ProveTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("ProvePress").InputUnit;
                                }
                                c = (Double)calc.GetOutput("Cpl").OutputUnit;
                            }
                            else if (GetOptionGroup("CplMeth").GetOption("Api1984").BoolValue)
                            {
                                C220 calc = new C220();
                                calc.AllInputsToSiUnit();
                                IOption units = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("Units").GetOption(units.Id).Value = true;
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                calc.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("Include").BoolValue;
                                calc.GetOptionGroup("Density Range").GetOption("638 to 1074 kg/m³").Value = true;
                                calc.GetInput("Standard Density").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Equilibrium Pressure").Value = (Double)GetInput("VapourPress").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("Temperature").Value = (Double)GetInput("MasterTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("MasterPress").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("Temperature").Value = (Double)GetInput("ProveTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("ProvePress").InputUnit;
                                }
                                c = (Double)calc.GetOutput("Cpl").OutputUnit;
                            }
                            else if (GetOptionGroup("CplMeth").GetOption("Api1986").BoolValue)
                            {
                                C220 calc = new C220();
                                calc.AllInputsToSiUnit();
                                IOption units = GetOptionGroup("Units").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("Units").GetOption(units.Id).Value = true;
                                calc.GetOptionGroup("Precision").GetOption("Full").Value = true;
                                calc.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("Include").BoolValue;
                                calc.GetOptionGroup("Density Range").GetOption("350 to 637 kg/m³").Value = true;
                                calc.GetInput("Standard Density").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Equilibrium Pressure").Value = (Double)GetInput("VapourPress").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("Temperature").Value = (Double)GetInput("MasterTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("MasterPress").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("Temperature").Value = (Double)GetInput("ProveTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("ProvePress").InputUnit;
                                }
                                c = (Double)calc.GetOutput("Cpl").OutputUnit;
                            }
                            else
                            {
                                C251 calc = new C251();
                                calc.AllInputsToSiUnit();
                                calc.GetOptionGroup("StdTemp").GetOption("15").Value = true;
                                calc.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                                IOption group = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                                calc.GetOptionGroup("ComGroup").GetOption(group.Id).Value = true;
                                calc.GetInput("StdDensity").Value = (Double)GetInput("StdDensity").InputUnit;
                                calc.GetInput("Thermal").Value = (Double)GetInput("Thermal").InputUnit;
                                calc.GetInput("Vapour").Value = (Double)GetInput("VapourPress").InputUnit;
                                if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
                                {
                                    calc.GetInput("Temp").Value = (Double)GetInput("MasterTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("MasterPress").InputUnit;
                                }
                                else
                                {
                                    calc.GetInput("Temp").Value = (Double)GetInput("ProveTemp").InputUnit;
                                    calc.GetInput("Pressure").Value = (Double)GetInput("ProvePress").InputUnit;
                                }
                                c = (Double)calc.GetIntermediate("Cpl").OutputUnit;
                            }
                        break;
                    }
            }
            return c;
        }

        /// <summary>
        /// Gathers KvRe's inputs and returns its 3x3 result. Temperature and pressure corrections
        /// come from CtspOutput and CpspOutput, density from the Density intermediate or input, and
        /// the certificate K-factors are averaged for the starting guess.
        /// </summary>
        private double[,] ReynoldsNumberOutputs()
        {
            double ID = (Double)GetInput("MasterDia").InputUnit;
            double fmm = (Double)GetInput("MasterFreq").InputUnit;
            double u = (Double)GetInput("Viscosity").InputUnit;
            double ctsp = CtspOutput();
            double cpsp = CpspOutput();
            double rho;
            // IsActive follows the activations: the Density intermediate is on under Rey and for
            // calculated liquid corrections, so the entered Density is used only when neither
            // brings it in.
            if (GetIntermediate("Density").IsActive)
            {
                rho = (Double)GetIntermediate("Density").OutputUnit;
            }
            else
            {
                rho = (Double)GetInput("Density").InputUnit;
            }
            double kf_temp = 0;
            int kf_counter = 0;
            List<double> kfList = new List<double>();
            List<Input> listKFM = new List<Input>();
            // KfMass or KfVol is chosen by MeterType, matching the K-factor units KvRe returns.
            listKFM.AddRange(GetOptionGroup("MeterType").GetOption("Mass").BoolValue ? GetInput("KfMass").Multiples : GetInput("KfVol").Multiples);
            foreach (var input in listKFM)
            {
                kfList.Add((Double)input.InputUnit);
                kf_temp += (Double)input.InputUnit;
                kf_counter++;
            }
            // Example: certificate K-factors 1000, 1002 and 1004 give 3006 / 3 = 1002. With no
            // points, 0 / 0 is NaN, KvRe's loop test on NaN is false, and NaN is returned.
            double kf_avg = kf_temp / kf_counter;
            List<double> reList = new List<double>();
            foreach (var input in GetInput("Re").Multiples)
            {
                reList.Add((Double)input.InputUnit);
            }

            // Argument order matters: the Reynolds list is passed as re and the K-factor list as
            // kf.
            return KvRe(ID, rho, fmm, u, kf_avg, ctsp, cpsp, kfList, reList);
        }

        /// <summary>
        /// Same as ReynoldsNumberOutputs without diameter, density or viscosity; the flow-rate list
        /// takes the place of the Reynolds list.
        /// </summary>
        private double[,] FlowRateOutputs()
        {
            double fmm = (Double)GetInput("MasterFreq").InputUnit;
            double ctsp = CtspOutput();
            double cpsp = CpspOutput();

            double kf_temp = 0;
            int kf_counter = 0;
            List<double> kfList = new List<double>();
            List<Input> listKFM = new List<Input>();
            listKFM.AddRange(GetOptionGroup("MeterType").GetOption("Mass").BoolValue ? GetInput("KfMass").Multiples : GetInput("KfVol").Multiples);
            foreach (var input in listKFM)
            {
                kfList.Add((Double)input.InputUnit);
                kf_temp += (Double)input.InputUnit;
                kf_counter++;
            }
            double kf_avg = kf_temp / kf_counter;

            List<double> qList = new List<double>();
            List<Input> listQM = new List<Input>();
            // QMass or QVol is chosen by MeterType in the same way as the K-factors, so both lists
            // are in matching units.
            listQM.AddRange(GetOptionGroup("MeterType").GetOption("Mass").BoolValue ? GetInput("QMass").Multiples : GetInput("QVol").Multiples);
            foreach (var input in listQM)
            {
                qList.Add((Double)input.InputUnit);
            }
            return KvQ(fmm, kf_avg, ctsp, cpsp, kfList, qList);
        }

        /// <summary>
        /// Examples: master K-factor 200 with 10100 meter pulses against 10000 master pulses gives
        /// 202; a pipe prover with 5000 pulses and BaseVol 50 gives 100, or for a mass meter with
        /// Density 0.8, 5000 / 40 = 125.
        /// </summary>
        private double UncorrectedKFactor()
        {
            double meter = (Double)GetInput("Meter").InputUnit;
            if (GetOptionGroup("ProverType").GetOption("Master").BoolValue)
            {
                // For Rey or Flow this call runs the full KvRe or KvQ iteration.
                double kfactor = GetMasterMeterKFactor();
                double mMeter = (Double)GetInput("MasterMet").InputUnit;
                return kfactor * (meter / mMeter);
            }
            else
            {
                double baseVol = (Double)GetInput("BaseVol").InputUnit;
                if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
                {
                    // A mass meter on a pipe or compact prover uses the entered Density here, not
                    // the Density intermediate.
                    double density = (Double)GetInput("Density").InputUnit;
                    return meter / (baseVol * density);
                }
                else
                {
                    return meter / baseVol;
                }
            }
        }

        /// <summary>
        /// Divides the correction product out of the uncorrected K-factor. Example: uncorrected
        /// 1000, Ctlm 0.998, Ctlp 0.999 and every other factor 1 give 1000 times 0.998 / 0.999,
        /// about 999.0. A zero in any divisor factor gives infinity or NaN.
        /// </summary>
        private double KFactor()
        {
            double uncorrK;
            if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
            {
                uncorrK = (Double)GetIntermediate("UncorrKfactMass").OutputUnit;
            }
            else
            {
                uncorrK = (Double)GetIntermediate("UncorrKfactVol").OutputUnit;
            }
            double crm = GetCValue(CType.Ctlm);
            double cpm = GetCValue(CType.Cplm);
            double crp = GetCValue(CType.Ctlp);
            double cpp = GetCValue(CType.Cplp);
            double ctsp = CtspOutput();
            double cpsp = CpspOutput();
            double Wint = 1.0;
            if (GetOptionGroup("IntFact").GetOption("Apply").BoolValue)
            {
                Wint = (Double)GetInput("IntFact").InputUnit;
            }
            return uncorrK * ((crm * cpm) / (ctsp * cpsp * crp * cpp * Wint));
        }

        /// <summary>
        /// Returns 1 over the K-factor output, so K 100 gives 0.01 and a K-factor of 0 gives
        /// infinity.
        /// </summary>
        private double OnePulseVolume()
        {
            double K;
            if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
            {
                K = (Double)GetOutput("KfactMass").OutputUnit;
            }
            else
            {
                K = (Double)GetOutput("KfactVol").OutputUnit;
            }
            return 1.0 / K;
        }

        /// <summary>
        /// Example: a base K-factor of 100 against a computed 101 gives about 0.990.
        /// </summary>
        private double MeterFactor()
        {
            double baseK;
            double K;
            if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
            {
                baseK = (Double)GetInput("BaseKMass").InputUnit;
                K = (Double)GetOutput("KfactMass").OutputUnit;
            }
            else
            {
                baseK = (Double)GetInput("BaseKVol").InputUnit;
                K = (Double)GetOutput("KfactVol").OutputUnit;
            }
            return baseK / K;
        }

        /// <summary>
        /// Builds a C222 with only the product group set and reads the intermediate whose id is K0,
        /// K1 or K2. Needs a selected ProductGroup option, as in GetCValue.
        /// </summary>
        private double GetKValue(string id)
        {
            C222 calc = new C222();
            IOption productGroup = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            calc.GetOptionGroup("ProductGroup").GetOption(productGroup.Id).Value = true;
            return (Double)calc.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// Names the four liquid corrections GetCValue can return; the m variants use meter
        /// conditions and the p variants prover or master conditions.
        /// </summary>
        enum CType
        {
            Ctlp, Cplp, Ctlm, Cplm
        }

        //KvRe CALCULATION
        public static double[,] KvRe(double D, double rho, double fmm, double u, double ks, double ctsp, double cpsp, List<double> kf, List<double> re)
        {

            // g spreads a factor over y dimensions: g(x, 3) = 1 + (x - 1) / 3. Example: ctsp 1.003
            // gives 1.001.
            Func<double, double, double> g = (double x, double y) => ((x - 1.0) / y) + 1.0;

            // Example: D 100 with ctsp 1.003 and cpsp 1 gives Dr = 100 times 1.001 times 1 =
            // 100.1.
            double Dr = D * g(ctsp, 3.0) * g(cpsp, 3.0);

            // Circle area from the corrected diameter: Dr 100.1 gives pi times 10020.01 / 4, about
            // 7869.7.
            double A = (Math.PI * Math.Pow(Dr, 2.0)) / 4.0;

            // The previous estimate starts 1% above the guess, so the first test sees a relative
            // change of 0.01 and the loop runs at least once when ks is non-zero and finite. With
            // ks 0, infinite or NaN the test is false and ks comes straight back.
            double kfe = ks;
            double kfej = kfe * 1.01;
            double qi = 0.0;
            double qj = 0.0;
            double rej = 0.0;
            int counter = 0;
            // Stops when an estimate changes by at most 1e-9 of itself or after 100 passes; on the
            // cap the last estimate is returned and the pass count appears in cell [2,1].
            while (Math.Abs((kfej - kfe) / kfe) > Math.Pow(10, -9) && counter < 100)
            {
                counter += 1;
                kfej = kfe;
                // Each pass turns the previous K-factor into a flow, then flow per unit area, then
                // a Reynolds number, and interpolates a new K-factor from the certificate curve at
                // that Reynolds number.
                qi = (fmm / kfej) * cpsp * ctsp;
                qj = qi / A;
                // Example: rho 850, qj 2, Dr 0.1 and u 0.01 give 850 times 2 times 0.1 / 0.01 =
                // 17000.
                rej = (rho * qj * Dr) / u;
                kfe = TransducerInterpolation.LinearInterpolation(re, kf, rej);
            }
            // Row 0 holds the final K-factor, 0 and the area; row 1 the Reynolds number, flow per
            // area and corrected diameter; row 2 the previous K-factor, pass count and flow.
            // Callers index these cells by position, so the layout must stay fixed.
            return new double[,] { { kfe, 0.0, A }, { rej, qj, Dr }, { kfej, counter, qi } };

        }

        //KvQ CALCULATION
        public static double[,] KvQ(double fmm, double ks, double ctsp, double cpsp, List<double> kf, List<double> q)
        {

            // Same convergence scheme as KvRe, interpolating the certificate K-factor against flow
            // rate directly; ks 0, infinite or NaN skips the loop and returns ks.
            double kfe = ks;
            double kfej = kfe * 1.01;
            double qj = 0.0;
            int counter = 0;
            while (Math.Abs((kfej - kfe) / kfe) > Math.Pow(10, -9) && counter < 100)
            {
                counter += 1;
                kfej = kfe;
                // Example: fmm 500, kfej 100, cpsp 1.0002 and ctsp 0.9995 give 5 times 0.9996999,
                // about 4.9985. If the interpolated K-factor equals kfej, the relative change is 0
                // and the loop stops after one pass.
                qj = (fmm / kfej) * cpsp * ctsp;
                kfe = TransducerInterpolation.LinearInterpolation(q, kf, qj);
            }
            // Layout: [0,0] final K-factor, [0,1] previous estimate, [1,0] flow from the last pass
            // and [1,1] pass count; GetMasterMeterKFactor and GetFlowRate index these cells by
            // position.
            return new double[,] { { kfe, kfej }, { qj, counter } };
        }
    }
}
