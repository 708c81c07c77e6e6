/*
 * Computes a meter's volume or mass flow rate from an injected pulse frequency and a K-factor. The
 * K-factor is given as pulses per volume, pulses per mass or mass per pulse, and the result can be
 * scaled by a meter factor, an interpolation factor and spool temperature, spool pressure and
 * process pressure factors. The class extends C244 and reuses its calibration output "y":
 * FlowRateOutput writes the inherited mainInputValue, refreshes "y" and "CorrFactor", and reads
 * "y" back. The calibration therefore sits before or after the spool factors, and in "Frequency"
 * mode "y" is used as the K-factor. The PropertyChanged handlers keep CorrectTo, the active
 * K-factor inputs, the units of x and the output names in line with the chosen options.
 * InitActivations declares which inputs, intermediates and outputs each option shows.
 */
#region using

using System;
using System.Collections.Generic;
using Mitevik.UnitConverter;

#endregion using

namespace Mitevik.Pelrevo.Calculation.Impl
{
    // **********************************************************************
    /// <summary>
    /// K-Factor Calculator for Pulse Outputs.
    /// The volume/mass flow rate is calculated from the K-factor and frequency.
    /// </summary>
    // **********************************************************************
    public class C264 : C244
    {
        #region constructor

        /// <summary>
        /// Calculation Title = "Flow Rate - Pulse Output Meter".
        /// </summary>
        public const string CalcTitle = "Flow Rate - Pulse Output Meter";

        /// <summary>
        /// Calculation C-Ref = "C264".
        /// </summary>
        public const string CalcCRef = "C264";

        /// <summary>
        /// Calculation F-Ref = "null".
        /// </summary>
        public const string CalcFRef = null;

        /// <summary>
        /// Calculation K-Ref = "null".
        /// </summary>
        public const string CalcKRef = null;

        /// <summary>
        /// Calculation Revision = "1".
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Calculation Last Modifed = "08/01/2014".
        /// </summary>
        public const string CalcLastModified = "08/01/2014";
        
        /// <summary>
        /// Constructor
        /// </summary>
        public C264() 
		{ 
            // Copies the class constants into the inherited metadata properties, so the Calc*
            // constants are the single place to change them.
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture fixes the day-before-month reading of CalcLastModified whatever
            // the machine culture is, and false stops user overrides of that culture from changing
            // the parse.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // OutputType and CalUnits are given fixed values before being excluded from
            // activation, so the excluded groups still hold a defined choice; the handlers below
            // later rewrite CalUnits as the meter type and CorrectTo change.
            GetOptionGroup("OutputType").GetOption("Digital").Value = true;
            GetOptionGroup("CalUnits").GetOption("Volume").Value = true;
            ExcludeActivation(GetOptionGroup("OutputType"));
            ExcludeActivation(GetOptionGroup("CalUnits"));
            // The units of x are set directly by the handlers (m3perhr, KgPerhr or Hertz) rather
            // than through activation.
            ExcludeActivation(GetInput("x"));

            //Intermediate("CorrFactor") is already included in Output("y"), so exclude activation. 
            ExcludeActivation(GetIntermediate("CorrFactor"));

            //"(Digital) Volume" units are default for x.
            ExcludeActivation(GetOptionGroup("UnitType"));

            //Calibration limits are disabled for initial Calculation = Volume.
            GetOptionGroup("CalLimits").IsActive = false;

            //Correct to "Flow Rate" by default.
            GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = true;

            //Volume K-factor input is active by default.
            GetInput("KFactorVol").IsActive = true;
        }

        #endregion constructor

        #region InitOptionGroups

        /// <summary>
        /// Inits the OptionGroups defined in this calculation.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Factor Type
            OptionGroup factorTypeGroup = AddOptionGroup(OptionGroupType.Radio, "FactorType", "Factor Type", true);
            // Meter is the default; only this option activates the "Meter" input, and with
            // K-factor chosen FlowRateOutput keeps the meter factor at 1.0.
            factorTypeGroup.AddOption("Meter", true, true, "Meter factor");
            factorTypeGroup.AddOption("KFact", false, true, "K-factor");

            // Meter type
            OptionGroup meterTypeGroup = AddOptionGroup(OptionGroupType.Radio, "MeterType", "Meter Type", true);
            // Volume is the default meter type, which matches the constructor activating
            // KFactorVol and setting CalUnits to Volume.
            meterTypeGroup.AddOption("Volume", true);
            meterTypeGroup.AddOption("Mass", false);
            // The same handler is subscribed to MassUnit below, because switching between pulses
            // per mass and mass per pulse needs the same input and unit updates as switching meter
            // type.
            meterTypeGroup.PropertyChanged += MeterTypeGroup_PropertyChanged;

            // Mass Unit
            OptionGroup massUnitGroup = AddOptionGroup(OptionGroupType.Radio, "MassUnit", "Mass Unit", false);
            // The "C264" suffix is part of the option names that are looked up throughout this
            // class, so renaming one means updating every GetOption call that uses it.
            massUnitGroup.AddNamedOption("PulsesMassC264", "Pulses / Mass", true);
            massUnitGroup.AddNamedOption("MassPulsesC264", "Mass / Pulses", false);
            massUnitGroup.PropertyChanged += MeterTypeGroup_PropertyChanged;

            // Fluid
            OptionGroup fluidGroup = AddOptionGroup(OptionGroupType.Radio, "Fluid", true);
            fluidGroup.AddOption("Gas", true);
            fluidGroup.AddOption("Liquid", false);

            // Ctsm
            OptionGroup ctsmGroup = AddOptionGroup(OptionGroupType.Radio, "Ctsm", true);
            // With "Not" selected, GetCtsmValue returns 1.0, so the factor drops out of every
            // product.
            ctsmGroup.AddOption("Not", true, true, "Not applied");
            ctsmGroup.AddOption("User", false, true, "User entered");
            ctsmGroup.AddOption("Calculated", false);

            // Cpsm
            OptionGroup cpsmGroup = AddOptionGroup(OptionGroupType.Radio, "Cpsm", true);
            // As with Ctsm, "Not" leaves GetCpsmValue at 1.0.
            cpsmGroup.AddOption("Not", true, true, "Not applied");
            cpsmGroup.AddOption("User", false, true, "User entered");
            cpsmGroup.AddOption("Calculated", false);

            // Process Pressure Correction (PCF) 
            OptionGroup processPressCorGroup = AddOptionGroup(OptionGroupType.Radio, "PCF", "Process Pressure Correction", false);
            // NotApplied keeps GetPCFValue at 1.0; in FlowRateOutput the PCF factor is only
            // multiplied into mass results.
            processPressCorGroup.AddOption("NotApplied", true, true, "Not applied");
            processPressCorGroup.AddOption("UserEntered", false, true, "User entered");
            processPressCorGroup.AddOption("Calculated", false, true, "Calculated");

            // Interpolation Factor
            OptionGroup interFactGroup = AddOptionGroup(OptionGroupType.MultipleOption, "InterFact", "Interpolation Factor", true);
            // Unchecked by default, so intFactor stays 1.0 unless the user applies it and enters
            // IntFact.
            interFactGroup.AddOption("Apply", false);

            //Apply Calibration Correction.
            OptionGroup applyCorrGroup = AddOptionGroup(OptionGroupType.MultipleOption, "ApplyCalCorr", C244.CalcTitle, true);
            applyCorrGroup.AddOption("Apply", false);
            applyCorrGroup.PropertyChanged += ApplyCalibrationOption_PropertyChanged;

            //Calibration correction method.
            OptionGroup calcCorrMethod = AddOptionGroup(OptionGroupType.Radio, "SpoolCalCorr", "Correction Method", false);
            calcCorrMethod.AddNamedOption("BeforeSpool", "Before Spool Correction", false);
            // AfterSpool is the default, so by default the spool factors are applied before the
            // value is passed to the calibration in FlowRateOutput.
            calcCorrMethod.AddNamedOption("AfterSpool", "After Spool Correction", true);
            calcCorrMethod.PropertyChanged += ApplyCalibrationOption_PropertyChanged;

            // Spool Correction
            OptionGroup spoolGroup = AddOptionGroup(OptionGroupType.Radio, "Spool", "Spool Temperature Coefficient", false);
            // Chooses the formula used by GetCtsmValue; the group is only activated when Ctsm is
            // "Calculated".
            spoolGroup.AddOption("Cubic", true);
            spoolGroup.AddOption("LinearA", false, true, "Linear (Approximate)");
            spoolGroup.AddOption("LinearF", false, true, "Linear (Full)");
            // Groups used here but not added in this method, such as CorrType, CalLimits,
            // CalValues and UnitType, must exist before they are looked up, so the subscription on
            // CorrType has to come after this call.
            base.InitOptionGroups();

            //This must be added last for correct activations in output section
            //Correct To.
            OptionGroup correctToGroup = AddOptionGroup(OptionGroupType.Radio, "CorrectTo", "Correct To", false);
            // FlowRate is the default, matching the constructor's explicit selection.
            correctToGroup.AddOption("FlowRate", true, true, "Flow Rate");
            correctToGroup.AddOption("Frequency", false, true, "Frequency");
            correctToGroup.PropertyChanged += CorrectTo_PropertyChanged;

            // Reapplies the CorrectTo rule whenever the correction type changes.
            GetOptionGroup("CorrType").PropertyChanged += ResetCorrectTo_PropertyChanged;
        }

        #region Event Handlers

        /// <summary>
        /// Checks whether the calibration correction is enabled and whether "Frequency" is selected in CorrectTo.
        /// If "Ok to correct" is selected, but the necessary "Frequency" is not, the "Flow Rate" is automatically
        /// reverted to the allowable option. 
        /// </summary>
        private void ResetCorrectTo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Frequency is kept only if it is already selected while Apply and CorrValue are both
            // on; in every other case FlowRate is forced. For example, with Apply on, CorrValue on
            // and FlowRate selected, the else branch runs and FlowRate stays selected, so this
            // handler never switches Frequency on by itself.
            if ((GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue) 
                && (GetOptionGroup("CorrType").GetOption("CorrValue").BoolValue)
                && (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue))
            {
                //Do not allow correction to Flow Rate when performing calibration.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = true;
                // Both options are written in each branch, so the pair never holds two true or two
                // false values.
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = false; 
            }
            else
            {
                //Must be corrected to Flow Rate.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = false;
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = true; 
            }
        }

        /// <summary>
        /// Applies authority to available and relevant input fields based on option selction.
        /// </summary>
        private void ApplyCalibrationOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Correction fields will only be active if the correction to apply is "Frequency".
            if ((GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
                && (GetOptionGroup("CorrType").GetOption("CorrValue").BoolValue)
                && (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue))
            {
                //Do not allow correction to Flow Rate if calibration is applied.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = true;
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = false;
            }
            else
            {
                //Must correct to Flow Rate.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = false;
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = true;
            }

            //Check whether the correction method is applied before or after spool correction.
            if ((GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue) 
                && (GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool").BoolValue))
            {
                GetOutput("VolFlowRate").Name = "P & T corrected volume flow rate";
                GetOutput("MassFlowRate").Name = "P & T corrected mass flow rate";
            }
            else //"...BeforeSpool" applied.
            {
                // Reached when calibration is off or BeforeSpool is chosen; in both cases the
                // names revert to the plain labels.
                GetOutput("VolFlowRate").Name = "Volume flow rate";
                GetOutput("MassFlowRate").Name = "Mass flow rate";
            }

            //When the calibration is not used, calibration limits are not valid.
            if (!GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
            {
                // Without calibration the limits group is hidden and its Limits option is cleared,
                // so no stale limit selection stays set.
                GetOptionGroup("CalLimits").IsActive = false;
                GetOptionGroup("CalLimits").GetOption("Limits").Value = false;

                //When the calibration is not used, Qmax is not valid.
                GetOptionGroup("CalValues").GetOption("Qmax").Value = false;

                //When the calibration correction is not applied, base flow rate needs to be set to false and flow rate to true.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = false;
                // Repeats the FlowRate selection so that turning calibration off always leaves
                // CorrectTo on FlowRate, whatever the gate above decided.
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = true;
            }
        }

        /// <summary>
        /// Applies authority to available and relevant input fields based 
        /// on mass/volume option selction.
        /// </summary>
        private void MeterTypeGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Correction fields will only be active if the correction to apply is "Frequency".
            if ((GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
                && (GetOptionGroup("CorrType").GetOption("CorrValue").BoolValue)
                && (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)) 
            {
                //Do not allow correction to Flow Rate when performing calibration.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = true;
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = false; 
            }
            else
            {
                //Must correct to Flow Rate.
                GetOptionGroup("CorrectTo").GetOption("Frequency").Value = false;
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = true; 
            }

            //Checks whether Volume or Mass has been selected.
            if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                // In the volume case only the pulses-per-volume K-factor is shown, and the base
                // UnitType is set to match.
                GetInput("KFactorVol").IsActive = true;
                GetInput("KFactorMass").IsActive = false;
                GetInput("KFactorMassPerPulse").IsActive = false;
                GetOptionGroup("UnitType").GetOption("PulsesVol").Value = true;

                //Checks whether the flow rate will need to be corrected to frequency.
                if (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)
                {
                    // In Frequency mode no K-factor is entered, because "y" becomes the K-factor;
                    // x is then taken in Hertz and "y" is renamed accordingly.
                    GetInput("KFactorVol").IsActive = false;
                    GetOptionGroup("CalUnits").GetOption("Frequency").Value = true;
                    GetInput("x").Units = PerTimeUnits.Hertz;
                    GetOutput("y").Name = "K-factor";
                }
                else //Flow rate is being corrected.
                {
                    GetOptionGroup("CalUnits").GetOption("Volume").Value = true;
                    GetOutput("y").Name = "Corrected volume flow rate";
                    // In flow-rate mode x is a volume flow, so its unit is set to m3perhr together
                    // with CalUnits Volume.
                    GetInput("x").Units = VolumePerTimeUnits.m3perhr;
                }
            }
            else //Mass option has been selected.
            {
                // Mass meters never use the volume K-factor.
                GetInput("KFactorVol").IsActive = false;

                //Check if the mass option selected was Pulses / Mass.
                if (GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                {
                    // Pulses / Mass uses KFactorMass, and Mass / Pulses uses KFactorMassPerPulse;
                    // UnitType follows the same choice.
                    GetInput("KFactorMass").IsActive = true;
                    GetOptionGroup("UnitType").GetOption("PulsesMass").Value = true;
                }
                else //Mass / Pulses option is selected.
                {
                    GetInput("KFactorMassPerPulse").IsActive = true;
                    GetOptionGroup("UnitType").GetOption("MassPulses").Value = true;
                }

                //Checks whether flow rate will need to be corrected to frequency.
                if (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)
                {
                    // Both mass K-factor inputs are switched off again here, overriding the
                    // activation just above, because in Frequency mode the K-factor comes from
                    // "y".
                    GetInput("KFactorMass").IsActive = false;
                    GetInput("KFactorMassPerPulse").IsActive = false;

                    GetOptionGroup("CalUnits").GetOption("Frequency").Value = true;
                    GetInput("x").Units = PerTimeUnits.Hertz;
                    GetOutput("y").Name = "K-factor";
                }
                else //Mass flow rate is being corrected.
                {
                    GetOptionGroup("CalUnits").GetOption("Mass").Value = true;
                    GetOutput("y").Name = "Corrected mass flow rate";
                    // In flow-rate mode for a mass meter, x is a mass flow in KgPerhr.
                    GetInput("x").Units = MassPerTimeUnits.KgPerhr;
                }
            }
        }

        /// <summary>
        /// Applies authority to available and relevant input fields based 
        /// on option selection.
        /// </summary>
        private void CorrectTo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Checks whether input is to be corrected to flow rate.
            if (GetOptionGroup("CorrectTo").GetOption("FlowRate").BoolValue)
            {
                GetInput("BaseKFactorVol").IsActive = false;
                GetInput("BaseKFactorMass").IsActive = false;
                GetInput("BaseKFactorMassPerPulse").IsActive = false;

                //Check if Volume is Selected.
                if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
                {
                    // The volume case shows only KFactorVol and sets CalUnits, the name of "y" and
                    // the units of x for a volume flow.
                    GetInput("KFactorVol").IsActive = true;
                    GetInput("KFactorMass").IsActive = false;
                    GetInput("KFactorMassPerPulse").IsActive = false;
                    GetOptionGroup("CalUnits").GetOption("Volume").Value = true;
                    GetOutput("y").Name = "Corrected volume flow rate";
                    GetInput("x").Units = VolumePerTimeUnits.m3perhr;

                }
                else
                {
                    // The mass case always hides KFactorVol; which mass K-factor appears depends
                    // on MassUnit below.
                    GetInput("KFactorVol").IsActive = false; 
                    GetOptionGroup("CalUnits").GetOption("Mass").Value = true;
                    GetOutput("y").Name = "Corrected mass flow rate";
                    GetInput("x").Units = MassPerTimeUnits.KgPerhr;

                    //Check if the mass option selected was Pulses / Mass.
                    if (GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                    {
                        GetInput("KFactorMass").IsActive = true;
                    }
                    else
                    {
                        GetInput("KFactorMassPerPulse").IsActive = true;
                    }
                }
            }
            else 
            {
                // In Frequency mode Qmax is cleared and FlowRate is deselected, all entered
                // K-factors are hidden, and "y" is relabelled as the K-factor taken from a
                // frequency in Hertz.
                GetOptionGroup("CalValues").GetOption("Qmax").Value = false;
                GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = false;
                GetInput("KFactorVol").IsActive = false;
                GetInput("KFactorMass").IsActive = false;
                GetInput("KFactorMassPerPulse").IsActive = false;
                GetOptionGroup("CalUnits").GetOption("Frequency").Value = true;
                GetInput("x").Units = PerTimeUnits.Hertz;
                GetOutput("y").Name = "K-factor";

                if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
                {
                    // The flow outputs here carry the corrected flow computed from the calibrated
                    // K-factor, so they are renamed; the matching base K-factor input is used for
                    // the uncorrected outputs.
                    GetOutput("VolFlowRate").Name = "Corrected volume flow rate";
                    GetInput("BaseKFactorMass").IsActive = false;
                    GetInput("BaseKFactorMassPerPulse").IsActive = false;
                    GetInput("BaseKFactorVol").IsActive = true;
                    GetOptionGroup("UnitType").GetOption("PulsesVol").Value = true;
                }
                else
                {
                    GetOutput("MassFlowRate").Name = "Corrected mass flow rate";
                    GetInput("BaseKFactorVol").IsActive = false;

                    // The base K-factor that is shown follows MassUnit, and UnitType is kept in
                    // step with it.
                    if (GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                    {
                        GetInput("BaseKFactorMass").IsActive = true;
                        GetOptionGroup("UnitType").GetOption("PulsesMass").Value = true;
                    }
                    else
                    {
                        GetInput("BaseKFactorMassPerPulse").IsActive = true;
                        GetOptionGroup("UnitType").GetOption("MassPulses").Value = true;
                    }
                }
            }
        }

        #endregion Event Handlers

        #endregion InitOptionGroups

        #region InitInputs

        /// <summary>
        /// Inits the inputs defined in this calculation.
        /// </summary>
        protected override void InitInputs()
        {
            // Freq is the only input created active; the others depend on options. With the 0.0
            // defaults, freq / kFactor is 0/0, which in double arithmetic gives NaN rather than
            // throwing.
            AddInput("Inputs", "Freq", "Injected frequency", 0.0d, true, new UTPerTime(), PerTimeUnits.Hertz);
            AddInput("Inputs", "KFactorVol", "K-factor", 0.0d, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);
            AddInput("Inputs", "KFactorMass", "K-factor", 0.0d, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddInput("Inputs", "KFactorMassPerPulse", "K-factor", 0.0d, false, new UTMassPerPulse(), MassPerPulseUnits.Kg);
            AddInput("Inputs", "BaseKFactorVol", "Base K-factor", 0.0d, false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);
            AddInput("Inputs", "BaseKFactorMass", "Base K-factor", 0.0d, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddInput("Inputs", "BaseKFactorMassPerPulse", "Base K-factor", 0.0d, false, new UTMassPerPulse(), MassPerPulseUnits.Kg);
            // The Meter option is selected by default and this input defaults to 0.0, so the flow
            // rate is 0 until a meter factor is entered.
            AddInput("Inputs", "Meter", "Meter factor", 0.0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "IntFact", "Interpolation factor", 0.0d, false, new UTScalar(), ScalarUnits.Scalar);

            // Read only when Ctsm is "User"; it is then multiplied into the flow as a plain
            // scalar.
            AddInput("Temperature Correction", "Ctsm", 0.0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Temperature Correction", "SpoolTemp", "Spool temperature", 0.0d, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Temperature Correction", "SpoolTempCo", "Spool temperature coefficient", 0.0d, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Temperature Correction", "SpoolRefTemp", "Spool reference temperature", 0.0d, false, new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("Pressure Correction", "Cpsm", 0.0d, false, new UTScalar(), ScalarUnits.Scalar);
            // SpoolPress is shared by the Cpsm and PCF calculations, so one entered spool pressure
            // feeds both.
            AddInput("Pressure Correction", "SpoolPress", "Spool pressure", 0.0d, false, new UTPressure(), PressureUnits.mH2O_4);
            AddInput("Pressure Correction", "SpoolPressCo", "Spool pressure coefficient", 0.0d, false, new UTPerPressure(), PerPressureUnits.daPascal);
            AddInput("Pressure Correction", "SpoolRefPress", "Spool reference pressure", 0.0d, false, new UTPressure(), PressureUnits.mH2O_4);

            // The default of 1.0 keeps a user-entered PCF neutral until the user changes it.
            AddInput("Pressure Correction", "TPF", "Total process pressure factor", 1.0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Pressure Correction", "Ktpfl", "Process pressure effect", 0.0d, false, new UTPerPressure(), PerPressureUnits.daPascal);
            AddInput("Pressure Correction", "Pcal", "Calibration pressure", 0.0d, false, new UTPressure(), PressureUnits.mH2O_4);

            // This class's inputs are added before the base ones.
            base.InitInputs();
        }

        #endregion InitInputs

        #region InitConstants

        /// <summary>
        /// Inits the constants defined in this calculation.
        /// </summary>
        protected override void InitConstants()
        {
            // This class adds no constants of its own.
            base.InitConstants();
        }

        #endregion InitConstants

        #region InitIntermediates

        /// <summary>
        /// Inits the intermediates defined in this calculation.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Base intermediates such as CorrFactor are added first; the C244CorrFactor lambda
            // below reads CorrFactor when it is evaluated.
            base.InitIntermediates();

            // These intermediates use the same functions that FlowRateOutput multiplies in, so the
            // values shown are the factors actually applied.
            AddIntermediate("Temperature correction", "Ctsm", new Func<double>(GetCtsmValue), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Pressure correction", "Cpsm", new Func<double>(GetCpsmValue), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Pressure correction", "PCF", new Func<double>(GetPCFValue), false, new UTScalar(), ScalarUnits.Scalar);

            // Mirrors the base CorrFactor output value under a separate name; it is activated only
            // when calibration is applied and CorrectTo is FlowRate.
            AddIntermediate("Intermediates", "C244CorrFactor", "Linear correction factor", new Func<double>(() => 
                { 
                    return (double)GetIntermediate("CorrFactor").OutputUnit; 
                }), false, new UTScalar(), ScalarUnits.Scalar);

            // All three K-factor intermediates call FlowRateOutput(1). In Frequency mode this
            // returns "y", the K-factor calibrated from the frequency; they are activated only in
            // that mode, and they differ only in the unit type used to show the value.
            AddIntermediate("K-Factor", "KFactorVol", "K-factor", 
                new Func<double>(() => 
                { 
                    return FlowRateOutput(1);
                }), false, new UTPulsesPerVolume(), PulsesPerVolumeUnits.CubicMetre);

            AddIntermediate("K-Factor", "KFactorPulsesPerMass", "K-factor", 
                new Func<double>(() => 
                { 
                    return FlowRateOutput(1);
                }), false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);

            AddIntermediate("K-Factor", "KFactorMassPerPulse", "K-factor", 
                new Func<double>(() => 
                { 
                    return FlowRateOutput(1);
                }), false, new UTMassPerPulse(), MassPerPulseUnits.Kg);
        }

        #region FlowRateOutput & Intermediates Functions 

        /// <summary>
        /// Performs the calculation for the Flow Rate intermediate. 
        /// This is also used by certain intermediates as a source of information, because 
        /// said intermediates are hidden from the user.
        /// </summary>
        /// <param name="method">0 for only the direct output. 1 for only the intermediate value. 2 first calculates 
        /// the intermediate, which then determines the output.</param>
        protected double FlowRateOutput(int method)
        {
            // The method selects the flow-rate or frequency path from CorrectTo. Method 0 returns
            // the raw result without touching "y", method 1 returns "y" where a path reads it, and
            // method 2 returns the fully corrected value. In flow-rate mode with calibration off
            // or AfterSpool, method 1 falls through and returns the same value as method 2.
            double returnOutput;
            // Meter and interpolation factors start at 1.0, so an unselected factor leaves the
            // product unchanged.
            double meter = 1.0d;
            double intFactor = 1.0d;
            // All three correction factors are evaluated on every call, even on paths that do not
            // use them.
            double cTsm = GetCtsmValue();
            double cPsm = GetCpsmValue();
            double freq = (double)GetInput("Freq").InputUnit;
            double kFactor;
            double pCF = GetPCFValue();

            // Flow-rate mode: the entered K-factor converts the frequency into a flow, and "y" is
            // the calibrated flow.
            if (GetOptionGroup("CorrectTo").GetOption("FlowRate").BoolValue)
            {
                //Check whether meter factor is being used.
                if (GetOptionGroup("FactorType").GetOption("Meter").BoolValue)
                {
                    // Only read when the Meter option is selected, so choosing K-factor keeps
                    // meter at 1.0.
                    meter = (double)GetInput("Meter").InputUnit;
                }

                //Check whether inter factor is being used.
                if (GetOptionGroup("InterFact").GetOption("Apply").BoolValue)
                {
                    intFactor = (double)GetInput("IntFact").InputUnit;
                }

                //Check whether Volume has been selected within MeterType.
                if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
                {
                    kFactor = (double)GetInput("KFactorVol").InputUnit;
                    // For example, freq 100, kFactor 50 and meter 1.02 give 1.0 * 1.02 * (100 /
                    // 50) = 2.04.
                    returnOutput = intFactor * meter * (freq / kFactor);

                    if (method == 0)
                    {
                        // Returns before mainInputValue and "y" are updated, so method 0 has no
                        // side effects on the calibration outputs.
                        return returnOutput;
                    }

                    // This condition reduces to calibration being off or AfterSpool being
                    // selected. For example, 2.04 * 1.001 * 0.999 ≈ 2.04 is computed first and
                    // then handed to the calibration; the spool-corrected, uncalibrated value is
                    // what gets returned.
                    if ((!GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue) ||
                       ((GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue) &&
                        (GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool").BoolValue)))
                    {
                        returnOutput = returnOutput * cTsm * cPsm;
                        mainInputValue = returnOutput;
                        GetOutput("y").SetValueAndUnit();
                        GetIntermediate("CorrFactor").SetValueAndUnit();
                    }
                    else
                    {
                        // BeforeSpool with calibration on: the raw flow goes into the calibration
                        // first, and the spool factors are applied to the calibrated "y" value
                        // afterwards.
                        mainInputValue = returnOutput;
                        GetOutput("y").SetValueAndUnit();
                        GetIntermediate("CorrFactor").SetValueAndUnit();
                        
                        if (method == 1)
                        {
                            // Lets the hidden intermediates read the calibrated value before the
                            // spool factors are applied.
                            return (double)GetOutput("y").OutputUnit;
                        }

                        returnOutput = (double)GetOutput("y").OutputUnit * cTsm * cPsm;
                    }
                }
                else //Mass option has been selected.
                {
                    if (GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                    {
                        // Pulses per mass divides the frequency by the K-factor, as in the volume
                        // case.
                        kFactor = (double)GetInput("KFactorMass").InputUnit;
                        returnOutput = intFactor * meter * (freq / kFactor);
                    }
                    else
                    {
                        kFactor = (double)GetInput("KFactorMassPerPulse").InputUnit;
                        // Mass per pulse multiplies instead; for example, freq 100 with 0.5 per
                        // pulse gives 50.
                        returnOutput = intFactor * meter * (freq * kFactor);
                    }

                    if (method == 0)
                    {
                        return returnOutput;
                    }

                    if ((!GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue) ||
                       ((GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue) &&
                        (GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool").BoolValue)))
                    {
                        // Mass results also include the process pressure factor pCF, which volume
                        // results never use.
                        returnOutput = returnOutput * cTsm * cPsm * pCF;
                        mainInputValue = returnOutput;
                        GetOutput("y").SetValueAndUnit();
                        GetIntermediate("CorrFactor").SetValueAndUnit();
                    }
                    else
                    {
                        mainInputValue = returnOutput;
                        GetOutput("y").SetValueAndUnit();
                        GetIntermediate("CorrFactor").SetValueAndUnit();

                        if (method == 1)
                        {
                            return (double)GetOutput("y").OutputUnit;
                        }

                        // Same ordering as the volume BeforeSpool case, with pCF added.
                        returnOutput = (double)GetOutput("y").OutputUnit * cTsm * cPsm * pCF;
                    }
                }
            }
            else //"CorrectTo is set to "Pulse Frequency", so skip until intermediate output required.
            {
                if (method == 0)
                {
                    // In Frequency mode, method 0 returns the uncorrected flow based on the
                    // entered base K-factor.
                    return UncorrectedVolumeFlowRateOutput();
                }

                // The frequency itself is the value given to the calibration, and the refreshed
                // "y" is read back as the K-factor.
                mainInputValue = freq;
                GetOutput("y").SetValueAndUnit();
                GetIntermediate("CorrFactor").SetValueAndUnit();
                double kFact = (double)GetOutput("y").OutputUnit;

                if (method == 1)
                {
                    return kFact;
                }

                // meter and intFactor are still 1.0 here, because they are only read in the
                // flow-rate branch. For example, freq 100 with kFact 50 gives 2 * cTsm * cPsm for
                // a volume meter.
                if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
                {
                    returnOutput = intFactor * meter * (freq / kFact) * cTsm * cPsm;
                }
                else if (GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                {
                    returnOutput = intFactor * meter * (freq / kFact) * cTsm * cPsm * pCF;
                }
                else
                {
                    returnOutput = intFactor * meter * (freq * kFact) * cTsm * cPsm * pCF;
                }
            }

            return returnOutput;
        }

        /// <summary>
        /// Calculates and returns measured, but non corrected, volume flow rate.
        /// </summary>
        protected double UncorrectedVolumeFlowRateOutput()
        {
            // Returns 0.0 unless CorrectTo is Frequency. The result serves both the volume and the
            // mass uncorrected outputs, and the base K-factor branch follows MeterType and then
            // MassUnit.
            double kFact = 0.0d;
            double Freq = (double)GetInput("Freq").InputUnit;
            double outVal = 0.0d;

            if (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)
            {
                if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
                {
                    kFact = (double)GetInput("BaseKFactorVol").InputUnit;
                    outVal = Freq / kFact;
                }
                else if (GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                {
                    kFact = (double)GetInput("BaseKFactorMass").InputUnit;
                    outVal = Freq / kFact;
                }
                else //Mass option has been selected.
                {
                    kFact = (double)GetInput("BaseKFactorMassPerPulse").InputUnit;
                    // Mass per pulse multiplies; the other two cases divide, matching
                    // FlowRateOutput.
                    outVal = Freq * kFact;
                }
            }

            return outVal;
        }

        /// <summary>
        /// Calculates and returns Temperature Correction Factor.
        /// </summary>
        protected double GetCtsmValue()
        {
            // 1.0 is returned when "Not" is selected.
            double returnOutput = 1.0d;

            //Determine whether "User" or "Calculated" option has been selected.
            if (GetOptionGroup("Ctsm").GetOption("User").BoolValue)
            {
                //To ensure that units cannot be improperly selected, convert same input unit.
                returnOutput = (double)GetInput("Ctsm").InputUnit;
            }
            else if (GetOptionGroup("Ctsm").GetOption("Calculated").BoolValue)
            {
                //To ensure that units cannot be improperly selected, convert same input unit.
                double spoolTemp = (double)GetInput("SpoolTemp").InputUnit;
                double spoolTempCo = (double)GetInput("SpoolTempCo").InputUnit;
                double spoolRefTemp = (double)GetInput("SpoolRefTemp").InputUnit;

                //Determine spool temperature correction algorithm.
                if (GetOptionGroup("Spool").GetOption("Cubic").BoolValue)
                {
                    // With coefficient 1.6e-5, spool temperature 40 and reference 20, this gives 1
                    // + 1.6e-5 * 20 = 1.00032.
                    returnOutput = 1 + spoolTempCo *
                     (spoolTemp - spoolRefTemp);
                }
                else if (GetOptionGroup("Spool").GetOption("LinearA").BoolValue)
                {
                    // The same inputs give 1 + 3 * 0.00032 = 1.00096.
                    returnOutput = 1 + 3 * spoolTempCo *
                     (spoolTemp - spoolRefTemp);
                }
                else // == "LinearF"
                {
                    // The same inputs give 1.00032^3 ≈ 1.00096, which is close to the three-times
                    // form for small differences.
                    returnOutput = Math.Pow((1 + spoolTempCo *
                     (spoolTemp - spoolRefTemp)), 3);
                }
            }

            return returnOutput;
        }

        /// <summary>
        /// Calculates and returns Pressure Correction Factor.
        /// </summary>
        protected double GetCpsmValue()
        {
            // 1.0 is returned when "Not" is selected.
            double returnOutput = 1.0d;

            //Determine whether "User" or "Calculated" option has been selected.
            if (GetOptionGroup("Cpsm").GetOption("User").BoolValue)
            {
                //To ensure that units cannot be improperly selected, convert same input unit.
                returnOutput = (double)GetInput("Cpsm").InputUnit;
            }
            else if (GetOptionGroup("Cpsm").GetOption("Calculated").BoolValue)
            {
                //To ensure that units cannot be improperly selected, convert same input unit.
                double spoolPress = (double)GetInput("SpoolPress").InputUnit;
                double spoolPressCo = (double)GetInput("SpoolPressCo").InputUnit;
                double spoolRefPress = (double)GetInput("SpoolRefPress").InputUnit;

                // For example, coefficient 0.0001, spool pressure 50 and reference 10 give 1 +
                // 0.0001 * 40 = 1.004.
                returnOutput = 1 + spoolPressCo * (spoolPress - spoolRefPress);
            }

            return returnOutput;
        }

        /// <summary>
        /// Calculates and returns Process Pressure Correction Factor.
        /// </summary>
        protected double GetPCFValue()
        {
            // NotApplied, the default, returns 1.0.
            double returnOutput = 1.0d;

            //Determine whether "Calculated" or "User Entered" option has been selected.
            if (GetOptionGroup("PCF").GetOption("Calculated").BoolValue)
            {
                //To ensure that units cannot be improperly selected, convert same input unit.
                var ktpfl = (double)GetInput("Ktpfl").InputUnit;
                var spoolPress = (double)GetInput("SpoolPress").InputUnit;
                var pCal = (double)GetInput("Pcal").InputUnit;

                // Uses the same SpoolPress input as Cpsm, with Pcal as its reference; for example,
                // Ktpfl 0.0002 with a difference of 10 gives 1.002.
                returnOutput = 1 + ktpfl * (spoolPress - pCal);
            }
            else if (GetOptionGroup("PCF").GetOption("UserEntered").BoolValue)
            {
                // TPF is read through the ScalarUnits.Scalar indexer rather than by casting
                // InputUnit as the other inputs are; its default of 1.0 is neutral.
                returnOutput = GetInput("TPF").InputUnit[ScalarUnits.Scalar];
            }

            return returnOutput;
        }

        #endregion FlowRateOutput & Intermediates Functions

        #endregion InitIntermediates

        #region InitOutputs

        /// <summary>
        /// Inits the outputs defined in this calculation.
        /// </summary>
        protected override void InitOutputs()
        {
            // Base outputs such as "y" are created first, and this class's flow outputs are added
            // after them.
            base.InitOutputs();

            // Both corrected outputs call the same function; the MeterType activations show only
            // the one that fits the meter, and the unit type sets how the shared value is
            // labelled.
            AddOutput("Flow rates", "VolFlowRate", "Volume flow rate", () => 
                { 
                    return FlowRateOutput(2);
                }, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Flow rates", "MassFlowRate", "Mass flow rate", () => 
                { 
                    return FlowRateOutput(2);
                }, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            // Both uncorrected outputs share UncorrectedVolumeFlowRateOutput, which already picks
            // the volume or mass base K-factor, and are activated only in Frequency mode.
            AddOutput("Flow rates", "UncVolFlowRate", "Uncorrected volume flow rate", 
                new Func<double>(() => 
                { 
                    return UncorrectedVolumeFlowRateOutput();
                }), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Flow rates", "UncMassFlowRate", "Uncorrected mass flow rate", 
                new Func<double>(() => 
                { 
                    return UncorrectedVolumeFlowRateOutput();
                }), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        }

        #endregion InitOutputs

        #region InitActivations

        /// <summary>
        /// Inits the activations defined in this calculation.
        /// </summary>
        protected override void InitActivations()
        {
            // CustomIfOptions is assigned before the base call so it is already set when the base
            // activations run.
            CustomIfOptions = new List<Option> { GetOptionGroup("ApplyCalCorr").GetOption("Apply") };
            base.InitActivations();

            // Ctsm
            // Intermediates
            GetOptionGroup("Ctsm").GetOption("Calculated").Activates(GetOptionGroup("Spool"));

            // Flow rates

            Option meterVol = GetOptionGroup("MeterType").GetOption("Volume");
            // The second argument pairs each activation with a CorrectTo option, so for volume
            // meters the entered K-factor goes with FlowRate and the base K-factor goes with
            // Frequency.
            meterVol.Activates(GetInput("KFactorVol"), GetOptionGroup("CorrectTo").GetOption("FlowRate"));
            meterVol.Activates(GetInput("BaseKFactorVol"), GetOptionGroup("CorrectTo").GetOption("Frequency"));
            meterVol.Activates(GetOutput("VolFlowRate"));

            Option meterMass = GetOptionGroup("MeterType").GetOption("Mass");
            meterMass.Activates(GetOutput("MassFlowRate"));
            // The PCF group is shown only for mass meters, matching FlowRateOutput, which
            // multiplies pCF into mass results only.
            meterMass.Activates(GetOptionGroup("PCF"));
            meterMass.Activates(GetOptionGroup("MassUnit"));

            // These inputs are activated by the same options that make FlowRateOutput read them.
            GetOptionGroup("FactorType").GetOption("Meter").Activates(GetInput("Meter"));
            GetOptionGroup("InterFact").GetOption("Apply").Activates(GetInput("IntFact"));

            // Ctsm
            // Inputs
            GetOptionGroup("Ctsm").GetOption("User").Activates(GetInput("Ctsm"));

            // Spool
            Option ctsmCalc = GetOptionGroup("Ctsm").GetOption("Calculated");
            ctsmCalc.Activates(GetInput("SpoolTemp"));
            ctsmCalc.Activates(GetInput("SpoolTempCo"));
            ctsmCalc.Activates(GetInput("SpoolRefTemp"));
            // SpoolPress is activated from three options (Ctsm, Cpsm and PCF Calculated), so it
            // stays visible while any of them is selected.
            ctsmCalc.Activates(GetInput("SpoolPress"));
            ctsmCalc.Activates(GetIntermediate("Ctsm"));

            // Cpsm
            // Inputs
            GetOptionGroup("Cpsm").GetOption("User").Activates(GetInput("Cpsm"));

            // Spool
            Option cpsmCalc = GetOptionGroup("Cpsm").GetOption("Calculated");
            cpsmCalc.Activates(GetInput("SpoolPress"));
            cpsmCalc.Activates(GetInput("SpoolPressCo"));
            cpsmCalc.Activates(GetInput("SpoolRefPress"));
            cpsmCalc.Activates(GetIntermediate("Cpsm"));

            // PCF
            Option pcfCalc = GetOptionGroup("PCF").GetOption("Calculated");
            pcfCalc.Activates(GetInput("SpoolPress"));
            pcfCalc.Activates(GetInput("Ktpfl"));
            pcfCalc.Activates(GetInput("Pcal"));
            // The PCF intermediate shows GetPCFValue only when it is calculated.
            pcfCalc.Activates(GetIntermediate("PCF"));

            GetOptionGroup("PCF").GetOption("UserEntered").Activates(GetInput("TPF"));
 
            Option customIf = GetOptionGroup("ApplyCalCorr").GetOption("Apply"); 
            // Calibration options are paired with CorrectTo FlowRate, so in Frequency mode the
            // spool-order choice and the mirrored correction factor are not shown.
            customIf.Activates(GetOptionGroup("SpoolCalCorr"),
                               GetOptionGroup("CorrectTo").GetOption("FlowRate"));

            customIf.Activates(GetIntermediate("C244CorrFactor"), 
                               GetOptionGroup("CorrectTo").GetOption("FlowRate"));

            // CalLimits is shown only when calibration is applied;
            // ApplyCalibrationOption_PropertyChanged also hides and clears it when calibration is
            // switched off.
            customIf.Activates(GetOptionGroup("CalLimits"));

            // The CorrectTo choice is only offered when CorrType is CorrValue, matching the gate
            // in the handlers.
            GetOptionGroup("CorrType").GetOption("CorrValue").Activates(GetOptionGroup("CorrectTo"));

            Option corrToFreq = GetOptionGroup("CorrectTo").GetOption("Frequency");

            // Each uncorrected output is paired with the meter type whose units it carries.
            corrToFreq.Activates(GetOutput("UncVolFlowRate"),
                                 GetOptionGroup("MeterType").GetOption("Volume"));
            corrToFreq.Activates(GetOutput("UncMassFlowRate"),
                                 GetOptionGroup("MeterType").GetOption("Mass"));

            corrToFreq.Activates(GetIntermediate("KFactorVol"), 
                                 GetOptionGroup("MeterType").GetOption("Volume"));
            // The list form pairs the intermediate with both Mass and the mass unit choice, so
            // each K-factor intermediate appears for exactly one mass unit.
            corrToFreq.Activates(GetIntermediate("KFactorPulsesPerMass"), 
                                 new List<Option> { GetOptionGroup("MeterType").GetOption("Mass"), GetOptionGroup("MassUnit").GetOption("PulsesMassC264") });
            corrToFreq.Activates(GetIntermediate("KFactorMassPerPulse"), 
                                 new List<Option> { GetOptionGroup("MeterType").GetOption("Mass"), GetOptionGroup("MassUnit").GetOption("MassPulsesC264") });

            // massPulses holds the Pulses / Mass option and pulsesMass holds the Mass / Pulses
            // option. Each activates its entered K-factor with FlowRate and its base K-factor with
            // Frequency.
            Option massPulses = GetOptionGroup("MassUnit").GetOption("PulsesMassC264");
            massPulses.Activates(GetInput("KFactorMass"), 
                                 GetOptionGroup("CorrectTo").GetOption("FlowRate"));
            massPulses.Activates(GetInput("BaseKFactorMass"), 
                                 GetOptionGroup("CorrectTo").GetOption("Frequency"));

            Option pulsesMass = GetOptionGroup("MassUnit").GetOption("MassPulsesC264");
            pulsesMass.Activates(GetInput("KFactorMassPerPulse"), 
                                 GetOptionGroup("CorrectTo").GetOption("FlowRate"));
            pulsesMass.Activates(GetInput("BaseKFactorMassPerPulse"), 
                                 GetOptionGroup("CorrectTo").GetOption("Frequency"));
        }

        #endregion InitActivations
    }
}
