/*
 * Computes a mass-based K-factor for a duty meter proved against a master meter. The uncorrected
 * K-factor comes from the pulse-count ratio scaled by the master meter K-factor. It is then
 * divided by four correction factors: temperature and pressure, each for the master and the duty
 * meter. Each correction has a radio option group that leaves it at 1.0, takes a user value, or
 * calculates it from meter conditions, and InitActivations ties each option to the inputs it
 * needs. Intermediates and outputs are lambdas that look up options, inputs and other results by
 * string key, so those keys must match across every Init method and the private calculators.
 */
using Mitevik.UnitConverter;
using System;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C166 : Calculation
    {
        public const string CalcTitle = "Meter Factor Computation - Master Meter (Mass)";
        public const string CalcCRef = "C166";
        public const string CalcFRef = null;
        public const string CalcKRef = "K175";

        public const int CalcRevision = 1;
        public const string CalcLastModified = "27/11/2013";

        /// <summary>
        /// Copies the class constants into the base-class metadata properties so each instance
        /// carries the same identification.
        /// </summary>
        public C166() : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the constant parse as day/month/year; a culture expecting
            // month first would reject a day value above twelve.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            // In this group and in each correction group, only the first option is passed true as
            // its second argument. For the correction groups that option is "None", which makes
            // the matching calculator fall through to 1.0.
            var facType = AddOptionGroup(OptionGroupType.Radio, "FacType", "Factor Type");
            facType.AddOption("KFact", true, true, "Meter K-factor");
            facType.AddOption("Meter", false, true, "Meter factor");

            // The correction groups are created without a display label, unlike FacType.
            var ctsp = AddOptionGroup(OptionGroupType.Radio, "Ctsp");
            ctsp.AddOption("None", true);
            ctsp.AddOption("User", false, true, "User entered");
            ctsp.AddOption("CalcLin", false, true, "Calculated - linear expansion coefficient");
            ctsp.AddOption("CalcCub", false, true, "Calculated - cubic expansion coefficient");

            var cpsp = AddOptionGroup(OptionGroupType.Radio, "Cpsp");
            cpsp.AddOption("None", true);
            cpsp.AddOption("User", false, true, "User entered");
            cpsp.AddOption("Calculated", false, true);

            var ctsm = AddOptionGroup(OptionGroupType.Radio, "Ctsm");
            ctsm.AddOption("None", true);
            ctsm.AddOption("User", false, true, "User entered");
            ctsm.AddOption("CalcLin", false, true, "Calculated - linear expansion coefficient");
            ctsm.AddOption("CalcCub", false, true, "Calculated - cubic expansion coefficient");

            var cpsm = AddOptionGroup(OptionGroupType.Radio, "Cpsm");
            cpsm.AddOption("None", true);
            cpsm.AddOption("User", false, true, "User entered");
            cpsm.AddOption("Calculated", false, true);
        }

        protected override void InitInputs()
        {
            // Of the four entries in this section, only Kb is passed false; it is the one enabled
            // by the "Meter" option in InitActivations.
            AddInput("Inputs", "nm", "Duty meter pulses", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "np", "Master meter pulses", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Kp", "Master meter K-factor", 0.0, true, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddInput("Inputs", "Kb", "Duty meter base K-factor", 0.0, false, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);

            // This input uses the same key "Ctsp" as an option group and an intermediate. They are
            // reached through GetInput, GetOptionGroup and GetIntermediate respectively.
            AddInput("Master meter temperature correction", "Ctsp", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Master meter temperature correction", "Tp", "Meter temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Master meter temperature correction", "Tpr", "Meter reference temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Master meter temperature correction", "omegaP", "Linear expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Master meter temperature correction", "omegaCP", "Cubic expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            AddInput("Master meter pressure correction", "Cpsp", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Master meter pressure correction", "Pp", "Meter pressure", 0.0, false, new UTPressure(), PressureUnits.barg);
            AddInput("Master meter pressure correction", "Ppr", "Meter reference pressure", 0.0, false, new UTPressure(), PressureUnits.barg);
            // The key is spelled "lambaP"; CpspOutput and InitActivations use the same spelling,
            // so renaming one without the others breaks the lookup.
            AddInput("Master meter pressure correction", "lambaP", "Pressure coefficient", 0.0, false, new UTPerPressure(), PerPressureUnits.Bar);

            AddInput("Duty meter temperature correction", "Ctsm", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Duty meter temperature correction", "Tm", "Meter temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Duty meter temperature correction", "Tmr", "Meter reference temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Duty meter temperature correction", "omegaM", "Linear expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Duty meter temperature correction", "omegaCM", "Cubic expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            AddInput("Duty meter pressure correction", "Cpsm", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Duty meter pressure correction", "Pm", "Meter pressure", 0.0, false, new UTPressure(), PressureUnits.barg);
            AddInput("Duty meter pressure correction", "Pmr", "Meter reference pressure", 0.0, false, new UTPressure(), PressureUnits.barg);
            AddInput("Duty meter pressure correction", "lambaM", "Pressure coefficient", 0.0, false, new UTPerPressure(), PerPressureUnits.Bar);
        }

        /// <summary>
        /// The calculation uses no constants.
        /// </summary>
        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {
            // Each lambda reads the current option and input values when it is invoked. The four
            // correction results therefore follow whichever radio option is selected at that
            // moment.
            AddIntermediate("Intermediates", "Ctsp", () => CtspOutput(), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cpsp", () => CpspOutput(), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Ctsm", () => CtsmOutput(), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cpsm", () => CpsmOutput(), true, new UTScalar(), ScalarUnits.Scalar);
            // Kuf is held separately so KFactorOutput can read it by key and divide it by the
            // corrections.
            AddIntermediate("Intermediates", "Kuf", "Uncorrected K-factor", () => UncorrectedKFactorOutput(), true, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
        }

        protected override void InitOutputs()
        {
            // Kf is passed true and MF false; MF is enabled only by the "Meter" option below.
            AddOutput("Outputs", "Kf", "K-factor", () => KFactorOutput(), true, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            AddOutput("Outputs", "MF", "Meter factor", () => MeterFactorOutput(), false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations()
        {
            // Meter factor option activations. 
            var facTypeOption = GetOptionGroup("FacType");

            // Selecting "Meter" enables both the base K-factor input and the meter-factor output
            // that divides by Kf.
            facTypeOption.GetOption("Meter").Activates(GetInput("Kb"));
            facTypeOption.GetOption("Meter").Activates(GetOutput("MF"));

            // CtspOption activation
            var ctspOption = GetOptionGroup("Ctsp");

            ctspOption.GetOption("User").Activates(GetInput("Ctsp"));

            // CtspOption.CalcLin
            var ctspOptionCalcLn = ctspOption.GetOption("CalcLin");

            // Tp and Tpr are activated by both CalcLin and CalcCub, so they are available under
            // either calculated option. Only the expansion coefficient input differs.
            ctspOptionCalcLn.Activates(GetInput("Tp"));
            ctspOptionCalcLn.Activates(GetInput("Tpr"));
            ctspOptionCalcLn.Activates(GetInput("omegaP"));

            // CtspOption.CalcCub
            var ctspOptionCalcCub = ctspOption.GetOption("CalcCub");

            ctspOptionCalcCub.Activates(GetInput("Tp"));
            ctspOptionCalcCub.Activates(GetInput("Tpr"));
            ctspOptionCalcCub.Activates(GetInput("omegaCP"));

            // CpspOption activation
            var cpspOption = GetOptionGroup("Cpsp");
            cpspOption.GetOption("User").Activates(GetInput("Cpsp"));

            // CpspOption.Calculated
            var cpspOptionCalc = cpspOption.GetOption("Calculated");

            cpspOptionCalc.Activates(GetInput("Pp"));
            cpspOptionCalc.Activates(GetInput("Ppr"));
            cpspOptionCalc.Activates(GetInput("lambaP"));

            // CtsmOption activation
            var ctsmOption = GetOptionGroup("Ctsm");

            ctsmOption.GetOption("User").Activates(GetInput("Ctsm"));

            // CtsmOption.CalcLin
            var ctsmOptionCalcLin = ctsmOption.GetOption("CalcLin");

            ctsmOptionCalcLin.Activates(GetInput("Tm"));
            ctsmOptionCalcLin.Activates(GetInput("Tmr"));
            ctsmOptionCalcLin.Activates(GetInput("omegaM"));

            // CtsmOption.CalcCub
            var ctsmOptionCalcCub = ctsmOption.GetOption("CalcCub");

            ctsmOptionCalcCub.Activates(GetInput("Tm"));
            ctsmOptionCalcCub.Activates(GetInput("Tmr"));
            ctsmOptionCalcCub.Activates(GetInput("omegaCM"));

            // CpsmOption activation
            var cpsmOption = GetOptionGroup("Cpsm");
            cpsmOption.GetOption("User").Activates(GetInput("Cpsm"));

            // CpsmOption.Calculated
            var cpsmOptionCalc = cpsmOption.GetOption("Calculated");

            cpsmOptionCalc.Activates(GetInput("Pm"));
            cpsmOptionCalc.Activates(GetInput("Pmr"));
            cpsmOptionCalc.Activates(GetInput("lambaM"));
        }

        /// <summary>
        /// Options are checked in the order User, CalcLin, CalcCub, and the first selected one
        /// wins. With "None" selected the correction is 1.0, which leaves Kf unchanged.
        /// </summary>
        private double CtspOutput()
        {
            if (GetOptionGroup("Ctsp").GetOption("User").BoolValue)
                return (double)GetInput("Ctsp").InputUnit;

            if (GetOptionGroup("Ctsp").GetOption("CalcLin").BoolValue)
            {
                var omegaP = (double)GetInput("omegaP").InputUnit;
                var Tp = (double)GetInput("Tp").InputUnit;
                var Tpr = (double)GetInput("Tpr").InputUnit;

                // The linear coefficient is tripled, whereas CalcCub uses its coefficient
                // directly. Example: omegaP 0.000011 per °C, Tp 30 and Tpr 20 give 1 + 3 ×
                // 0.000011 × 10 = 1.00033.
                return 1.0 + 3 * omegaP * (Tp - Tpr);
            }

            if (GetOptionGroup("Ctsp").GetOption("CalcCub").BoolValue)
            {
                var omegaCP = (double)GetInput("omegaCP").InputUnit;
                var Tp = (double)GetInput("Tp").InputUnit;
                var Tpr = (double)GetInput("Tpr").InputUnit;

                return 1.0 + (omegaCP * (Tp - Tpr));
            }

            return 1.0;
        }

        /// <summary>
        /// Returns the user value, a calculated value, or 1.0 when "None" is selected.
        /// </summary>
        private double CpspOutput()
        {
            if (GetOptionGroup("Cpsp").GetOption("User").BoolValue)
                return (double)GetInput("Cpsp").InputUnit;

            if (GetOptionGroup("Cpsp").GetOption("Calculated").BoolValue)
            {
                var lambaP = (double)GetInput("lambaP").InputUnit;
                var Pp = (double)GetInput("Pp").InputUnit;
                var Ppr = (double)GetInput("Ppr").InputUnit;

                // Example: lambaP 0.00002 per bar, Pp 10 and Ppr 0 give 1 + 0.00002 × 10 = 1.0002.
                // A meter pressure below the reference pressure gives a factor below 1.
                return 1.0 + lambaP * (Pp - Ppr);
            }
            
            return 1.0;
        }

        /// <summary>
        /// Follows the same rules as CpspOutput, using the duty meter inputs Pm, Pmr and lambaM.
        /// </summary>
        private double CpsmOutput()
        {
            if (GetOptionGroup("Cpsm").GetOption("User").BoolValue)
                return (double)GetInput("Cpsm").InputUnit;

            if (GetOptionGroup("Cpsm").GetOption("Calculated").BoolValue)
            {
                var lambaM = (double)GetInput("lambaM").InputUnit;
                var Pm = (double)GetInput("Pm").InputUnit;
                var Pmr = (double)GetInput("Pmr").InputUnit;

                return 1.0 + lambaM * (Pm - Pmr);
            }

            return 1.0;
        }

        /// <summary>
        /// Follows the same rules as CtspOutput, using the duty meter inputs Tm, Tmr and omegaM or
        /// omegaCM.
        /// </summary>
        private double CtsmOutput()
        {
            if (GetOptionGroup("Ctsm").GetOption("User").BoolValue)
                return (double)GetInput("Ctsm").InputUnit;

            if (GetOptionGroup("Ctsm").GetOption("CalcLin").BoolValue)
            {
                var omegaM = (double)GetInput("omegaM").InputUnit;
                var Tm = (double)GetInput("Tm").InputUnit;
                var Tmr = (double)GetInput("Tmr").InputUnit;

                // As for the master meter, the linear coefficient is tripled here while omegaCM
                // below is used unscaled.
                return 1.0 + 3 * omegaM * (Tm - Tmr);
            }

            if (GetOptionGroup("Ctsm").GetOption("CalcCub").BoolValue)
            {
                var omegaCM = (double)GetInput("omegaCM").InputUnit;
                var Tm = (double)GetInput("Tm").InputUnit;
                var Tmr = (double)GetInput("Tmr").InputUnit;

                return 1.0 + (omegaCM * (Tm - Tmr));
            }

            return 1.0;
        }

        private double UncorrectedKFactorOutput()
        {
            var Kp = (double)GetInput("Kp").InputUnit;
            var nm = (double)GetInput("nm").InputUnit;
            var np = (double)GetInput("np").InputUnit;
            
            // Example: Kp 100 pulses/kg, nm 5050 and np 5000 give 100 × 1.01 = 101. Because this
            // is double division, np of zero yields infinity or NaN rather than an exception.
            return Kp * (nm / np);
        }

        /// <summary>
        /// Reads the finished intermediates by key, so the five AddIntermediate registrations must
        /// exist under these names.
        /// </summary>
        private double KFactorOutput()
        {
            var kuf = (double)GetIntermediate("Kuf").OutputUnit;
            var ctsp = (double)GetIntermediate("Ctsp").OutputUnit;
            var cpsp = (double)GetIntermediate("Cpsp").OutputUnit;
            var ctsm = (double)GetIntermediate("Ctsm").OutputUnit;
            var cpsm = (double)GetIntermediate("Cpsm").OutputUnit;

            // Example: Kuf 101 with Ctsp 1.00033, Cpsp 1.0002 and both duty corrections 1.0 gives
            // 101 / 1.00053 ≈ 100.947. A user-entered correction of 0 makes the divisor zero and
            // the result infinite.
            return kuf / (ctsp * cpsp * ctsm * cpsm);
        }

        /// <summary>
        /// Reads Kf through GetOutput rather than recomputing it, so this depends on Kf being
        /// registered in InitOutputs.
        /// </summary>
        private double MeterFactorOutput()
        {
            var Kb = (double)GetInput("Kb").InputUnit;
            var Kf = (double)GetOutput("Kf").OutputUnit;
            
            // Example: Kb 100 and Kf 101 give a meter factor of about 0.990. A Kf of zero or
            // infinity propagates as infinity or zero here.
            return Kb / Kf;
        }
    }
}
