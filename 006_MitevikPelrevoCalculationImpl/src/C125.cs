using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Daniel ultrasonic meter flow rate: Qv = π·Din²/4 · v · Ctsm · Cpsm · MF, with the body
    /// corrections Ctsm = 1 + 3·α·(T - Tcal) and Cpsm = 1 + 3·β·(P - Pcal), β = (Dex²·(1 + ν) +
    /// Din²·(1 - 2ν)) / (E·(Dex² - Din²)); optionally corrected by the calibration curve of C244,
    /// and converted to mass, standard and normal volume and energy by C248.
    /// </summary>
    public class C125 : C244
    {
        public new const string CalcTitle = "Flowrate - Daniel USM";
        public new const string CalcCRef = "C125";
        public new const string CalcFRef = null;
        public new const string CalcKRef = null;
        public new const int CalcRevision = 1;
        public new const string CalcLastModified = "13/12/2026";

        /// <summary>
        /// Field initializers run before the base constructor. That is why c248 exists when
        /// InitOptionGroups and InitInputs, which use it, run.
        /// </summary>
        private readonly C248 c248 = new C248();

        public C125()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // The calibration curve is entered against volume flow rate or velocity, read from the
            // digital meter output.
            GetOptionGroup("CalUnits").GetOption("Volume").Value = true;
            // The pinned groups, y and CorrFactor are excluded from activation. CorrFactor is
            // shown instead as C125CorrFactor under the CFact option.
            ExcludeActivation(GetOptionGroup("CalUnits"));
            GetOptionGroup("OutputType").GetOption("Digital").Value = true;
            ExcludeActivation(GetOptionGroup("OutputType"));
            ExcludeActivation(GetOutput("y"));
            ExcludeActivation(GetIntermediate("CorrFactor"));
        }

        protected override void InitOptionGroups()
        {
            // These groups are added before base.InitOptionGroups so they come ahead of C244's
            // groups.
            OptionGroup velocity = AddOptionGroup(OptionGroupType.Radio, "FlowVelocity", "Flow velocity", true);
            velocity.AddNamedOption("User", "User entered", true);
            velocity.AddNamedOption("Calculated", "From uncorrected volume flow rate", false);

            OptionGroup correction = AddOptionGroup(OptionGroupType.Boolean, "Correction", "Calibration correction", true);
            correction.AddNamedOption("CFact", "Apply calibration correction factor", false);

            // C244.CalcTitle is C244's own title, not the one hidden by C125.CalcTitle.
            OptionGroup spoolCalCorr = AddOptionGroup(OptionGroupType.Radio, "SpoolCalCorr", C244.CalcTitle, true);
            spoolCalCorr.AddOption("None", true);
            spoolCalCorr.AddNamedOption("BeforeSpool", "Before Spool Correction", false);
            spoolCalCorr.AddNamedOption("AfterSpool", "After Spool Correction", false);

            base.InitOptionGroups();

            // C248's group objects are shared, so its calculations follow these choices without
            // copying.
            AddOptionGroup(c248.GetOptionGroup("CalculateFor"));
            AddOptionGroup(c248.GetOptionGroup("Method"));
            AddOptionGroup(c248.GetOptionGroup("CalculateMass"));
            AddOptionGroup(c248.GetOptionGroup("VolCorrFactor"));
            AddOptionGroup(c248.GetOptionGroup("CalValue"));
            AddOptionGroup(c248.GetOptionGroup("StdDensity"));
        }

        protected override void InitInputs()
        {
            base.InitInputs();

            AddInput("Meter", "Meter", "InitDiam", "Internal diameter", 0, true, new UTLength(), LengthUnits.m);
            AddInput("Meter", "Meter", "ExtDiam", "External diameter", 0, true, new UTLength(), LengthUnits.m);
            AddInput("Meter", "Meter", "MeterFactor", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Meter", "Meter", "FlowVelocity", "Flow velocity", 0, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Meter", "Meter", "UncorrectedVolumeFlowrate", "Uncorrected volume flow rate", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Meter", "Meter", "VelOrVol", "Calibration against velocity (1) or volume flow rate (0)", 0, false, new UTScalar(), ScalarUnits.Scalar);

            // The same Input objects become c248's line pressure and temperature, so c248 always
            // reads this calculation's values.
            c248.LinePressure = AddInput("Spool", "Spool", "Pressure", "Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Spool", "Spool", "CalPressure", "Calibration pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            c248.LineTemp = AddInput("Spool", "Spool", "Temp", "Temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Spool", "Spool", "CalTemp", "Calibration temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Spool", "Spool", "TempCo", "Temperature coefficient", 0, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Spool", "Spool", "YoungMod", "Young modulus of elasticity", 0, true, new UTPressure(), PressureUnits.Pa);
            AddInput("Spool", "Spool", "Poisson", "Poisson ratio", 0, true, new UTScalar(), ScalarUnits.Scalar);

            // These are c248's own inputs, added as they are. A value entered here is the value
            // c248 uses.
            base.AddInput(c248.GetInput("Density"));
            base.AddInput(c248.GetInput("StdDensity"));
            base.AddInput(c248.GetInput("RelDen"));
            base.AddInput(c248.GetInput("DensityAir"));
            base.AddInput(c248.GetInput("NormDensity"));
            base.AddInput(c248.GetInput("VolCorrFactor"));
            base.AddInput(c248.GetInput("StdCalValue"));
            base.AddInput(c248.GetInput("MassCalValue"));
            base.AddInput(c248.GetInput("LineCompress"), "PTZ");
            base.AddInput(c248.GetInput("BaseTemp"), "PTZ");
            base.AddInput(c248.GetInput("BasePressure"), "PTZ");
            base.AddInput(c248.GetInput("BaseCompress"), "PTZ");
            base.AddInput(c248.GetInput("NormalTemp"), "PTZ");
            base.AddInput(c248.GetInput("NormalPressure"), "PTZ");
            base.AddInput(c248.GetInput("NormalCompress"), "PTZ");

            Input volFlowRate = c248.GetInput("VolFlowRate");
            // C248Output writes the SI value of Flowrate into this input, so its unit must be SI.
            volFlowRate.Units = volFlowRate.GetSiUnit();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
            AddIntermediate("Intermediates", "C125CorrFactor", "Linear correction factor", () => (double)GetIntermediate("CorrFactor").OutputUnit, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Correction Factors", "TempCorr", "Temperature correction (Ctsm)", () => Calc_Ctsm((double)GetInput("CalTemp").InputUnit, (double)GetInput("TempCo").InputUnit, (double)GetInput("Temp").InputUnit), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Correction Factors", "PressureCorr", "Pressure correction (Cpsm)", () => Calc_Cpsm((double)GetInput("YoungMod").InputUnit, (double)GetInput("ExtDiam").InputUnit, (double)GetInput("InitDiam").InputUnit, (double)GetInput("Pressure").InputUnit, (double)GetInput("CalPressure").InputUnit, (double)GetInput("Poisson").InputUnit), true, new UTScalar(), ScalarUnits.Scalar);
            // SCF = Ctsm·Cpsm. For example, 1.00033 · 1.000387 ≈ 1.000717.
            AddIntermediate("Correction Factors", "SCF", "Spool Correction Factor", () => (double)GetIntermediate("TempCorr").OutputUnit * (double)GetIntermediate("PressureCorr").OutputUnit, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Intermediates", "FlowVelocity", "Flow velocity", FlowVelocity, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddIntermediate("Intermediates", "PandTCVFR", "P and T corrected volume flow rate", PandTCorrectedFlowRate, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddIntermediate("Intermediates", "CFact", "Calibration correction factor", CalibrationFactor, false, new UTScalar(), ScalarUnits.Scalar);
            // Flowrate always reads this. With CFact off, CalibrationFactor returns 1 and it
            // equals PandTCVFR.
            AddIntermediate("Intermediates", "CalibrationCVFR", "Calibration corrected volume flow rate", () => (double)GetIntermediate("PandTCVFR").OutputUnit * (double)GetIntermediate("CFact").OutputUnit, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            base.AddIntermediate(c248.GetIntermediate("VCF"));
            base.AddIntermediate(c248.GetIntermediate("VCFn"));
            base.AddIntermediate(c248.GetIntermediate("StdDensity"));
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();
            AddOutput("Flowrates", "Flowrate", "Volume flow rate", () => (double)GetIntermediate("CalibrationCVFR").OutputUnit, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Flowrates", "Mass", "Mass flow rate", () => C248Output("Mass"), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Flowrates", "StdVolume", "Standard volume flow rate", () => C248Output("StdVolume"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Flowrates", "NormVolume", "Normal volume flow rate", () => C248Output("NormVolume"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
            AddOutput("Flowrates", "Energy", "Energy flow rate", () => C248Output("Energy"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);
        }

        protected override void InitActivations()
        {
            // Set first so it is already in place when base.InitActivations runs.
            CustomIfOptions = new List<Option> { GetOptionGroup("Correction").GetOption("CFact") };

            base.InitActivations();

            GetOptionGroup("FlowVelocity").GetOption("User").Activates(GetInput("FlowVelocity"));
            GetOptionGroup("FlowVelocity").GetOption("Calculated").Activates(GetInput("UncorrectedVolumeFlowrate"));

            Option cfact = GetOptionGroup("Correction").GetOption("CFact");
            cfact.Activates(GetInput("VelOrVol"));
            cfact.Activates(GetIntermediate("CFact"));
            cfact.Activates(GetIntermediate("C125CorrFactor"));
            cfact.Activates(GetIntermediate("CalibrationCVFR"));

            OptionGroup calculateFor = GetOptionGroup("CalculateFor");
            calculateFor.GetOption("Mass").Activates(GetOutput("Mass"));
            calculateFor.GetOption("StdVol").Activates(GetOutput("StdVolume"));
            calculateFor.GetOption("NormVol").Activates(GetOutput("NormVolume"));
            calculateFor.GetOption("Energy").Activates(GetOutput("Energy"));
        }

        /// <summary>
        /// Meter body temperature correction: 1 + 3·TC·(T - Tcal).
        /// </summary>
        public static double Calc_Ctsm(double Tcal, double TC, double T)
        {
            // Only T − Tcal is used, so °C and K give the same result. For example, TC = 1.1e-5
            // per degree and T − Tcal = 10 give 1.00033. The 3 applies the linear coefficient to
            // volume.
            return 1 + 3 * TC * (T - Tcal);
        }

        /// <summary>
        /// Meter body pressure correction of a thick-walled spool with closed ends: 1 + 3·β·(P -
        /// Pcal), β = (Dex²·(1 + ν) + Din²·(1 - 2ν)) / (E·(Dex² - Din²)), ν = Rep (Poisson ratio).
        /// </summary>
        public static double Calc_Cpsm(double E, double Dex, double Din, double P, double Pcal, double Rep)
        {
            // Dex must exceed Din, and E must be nonzero, else this divides by zero. E, P and Pcal
            // must share one pressure unit. For example, Dex 0.3 m, Din 0.25 m, ν 0.3 and E 2e11
            // Pa give β ≈ 2.582e-11 per Pa. At P − Pcal = 5e6 Pa, Cpsm ≈ 1.000387.
            double beta = (Dex * Dex * (1 + Rep) + Din * Din * (1 - 2 * Rep)) / (E * (Dex * Dex - Din * Din));
            return 1 + 3 * beta * (P - Pcal);
        }

        private double Area()
        {
            double din = (double)GetInput("InitDiam").InputUnit;
            return Math.PI * din * din / 4;
        }

        private double FlowVelocity()
        {
            if (GetOptionGroup("FlowVelocity").GetOption("User").BoolValue)
            {
                return (double)GetInput("FlowVelocity").InputUnit;
            }
            // Both values are SI, so m³/s over m² gives m/s.
            return (double)GetInput("UncorrectedVolumeFlowrate").InputUnit / Area();
        }

        private double PandTCorrectedFlowRate()
        {
            return Area() * (double)GetIntermediate("FlowVelocity").OutputUnit * (double)GetIntermediate("SCF").OutputUnit * (double)GetInput("MeterFactor").InputUnit;
        }

        /// <summary>
        /// The calibration curve's correction at the flow velocity or the P and T corrected volume
        /// flow rate (VelOrVol), as corrected value over value; 1 when not applied.
        /// </summary>
        private double CalibrationFactor()
        {
            if (!GetOptionGroup("Correction").GetOption("CFact").BoolValue)
            {
                return 1.0;
            }
            // Only a value of exactly 1.0 selects velocity. Any other value uses the P and T
            // corrected volume flow.
            double x = (double)GetInput("VelOrVol").InputUnit == 1.0
                ? (double)GetIntermediate("FlowVelocity").OutputUnit
                : (double)GetIntermediate("PandTCVFR").OutputUnit;

            // x is stored before y and CorrFactor are refreshed, so both are evaluated at the same
            // point as the correction below.
            mainInputValue = x;
            GetOutput("y").SetValueAndUnit();
            GetIntermediate("CorrFactor").SetValueAndUnit();

            GetCorrectionData(out int corrType, out int interpOn, out List<double> calValues, out List<double> corrValues);
            bool includeQmax = GetOptionGroup("CalValues").GetOption("Qmax").BoolValue;
            double qmax = (double)GetInput("MaxVolFlowRate").InputUnit;
            int limits = GetOptionGroup("CalLimits").GetOption("Limits").BoolValue ? 1 : 0;
            // The curve gives the corrected value, and dividing by x turns it into a factor. A
            // zero x gives infinity or NaN.
            return CalculateCorrectionC244(x, calValues, corrValues, corrType, interpOn, includeQmax, qmax, limits) / x;
        }

        private double C248Output(string id)
        {
            // Flowrate already includes the calibration factor. It is written into c248 on every
            // read, so each C248 output uses the current flow.
            c248.GetInput("VolFlowRate").Value = (double)GetOutput("Flowrate").OutputUnit;
            return (double)c248.GetOutput(id).OutputUnit;
        }
    }
}
