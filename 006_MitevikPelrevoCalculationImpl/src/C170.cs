/*
 * Computes a corrected ultrasonic meter volume flowrate by applying a spool correction factor to
 * the observed flowrate. The factor is either entered by the user or calculated from thermal
 * expansion and pressure stretch of the spool. The C244 calibration correction can also be applied
 * before or after the spool correction. An embedded C248 instance supplies option groups, inputs,
 * intermediates and outputs for mass, standard and normal volume, energy and, for liquids, mass in
 * air. The Qv output is pushed into that instance's VolFlowRate input whenever Qv changes. The
 * Init overrides register items by name, and InitActivations later looks them up by those names,
 * so they must exist first.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C170 : C244
    {
        public const string CalcTitle = "Instromet - Ultrasonic Meter Flowrate";
        public const string CalcCRef = "C170";
        public const string CalcFRef = "F039";
        public const string CalcKRef = "K176";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "18/10/2012";

        /// <summary>
        /// Built by a field initializer, which in C# runs before the base constructor body, so it
        /// already exists if the base constructor calls the virtual Init overrides.
        /// </summary>
        private C248 c248 = new C248();

        public C170()
            : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Parsed with the en-GB culture so the constant is read day first; a month-first
            // culture would misread it or throw.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Sets the default Option as Volume (because we don't want the calories to be freaking out
            OptionGroup optionGroup = GetOptionGroup("CalUnits");
            // CalUnits is forced to Volume, which also decides the branch CorrectedFlowRate takes
            // when it reads the maximum flowrate input.
            optionGroup.GetOption("Volume").Value = true;

            // We exclude the calculation of CalUnits, because on this one, we are outputting Volumes
            ExcludeActivation(optionGroup);

            // Sets the default Option as Digital as we don't want to have a conversion factor on this equation
            OptionGroup optGroup = GetOptionGroup("OutputType");
            optGroup.GetOption("Digital").Value = true;
            // OutputType is fixed to Digital and removed from activation handling, so the user
            // cannot switch it.
            ExcludeActivation(optGroup);

            // External correction is not needed in this equation
            ExcludeActivation(GetOutput("y"));
            ExcludeActivation(GetIntermediate("CorrFactor"));
            // The base's external correction output and its factor are excluded here, but
            // CorrectedFlowRate still recomputes both when a calibration correction is selected.
            GetInput("x").Name = "Observed volume flowrate";

        }

        protected override void InitOptionGroups()
        {
            #region OptionGroup "SpoolCorrFact"
            // The own option groups are registered before the base and C248 groups, so their order
            // in the group list follows this sequence.
            OptionGroup optiongroup = AddOptionGroup(OptionGroupType.Radio, "SpoolCorrFact", "Spool Correction Factor", true);
            optiongroup.AddOption("User Entered", false);
            optiongroup.AddOption("Calculated", true);
            #endregion OptionGroup "SpoolCorrFact"

            #region OptionGroup "Fluid"
            // Gas is the default fluid; choosing Liquid is what unlocks the mass-in-air option and
            // output in InitActivations.
            OptionGroup optiongroup1 = AddOptionGroup(OptionGroupType.Radio, "Fluid", true);
            optiongroup1.AddOption("Gas", true, true);
            optiongroup1.AddOption("Liquid", false, true);
            #endregion OptionGroup "Fluid"

            #region OptionGroup "Spool Piece"
            OptionGroup optiongroup2 = AddOptionGroup(OptionGroupType.Radio, "Spool Piece", true);
            optiongroup2.AddOption("Flanged", true);
            optiongroup2.AddOption("Welded", false);
            #endregion OptionGroup "Spool Piece"

            #region OptionGroup "SpoolCalCorr"
            // SpoolCalCorr chooses where the base calibration correction sits relative to the
            // spool factor: None, before it, or after it.
            OptionGroup opgSpoolCalCorr = AddOptionGroup(OptionGroupType.Radio, "SpoolCalCorr", C244.CalcTitle, true);
            opgSpoolCalCorr.AddOption("None", true);
            opgSpoolCalCorr.AddNamedOption("BeforeSpool", "Before Spool Correction", false);
            opgSpoolCalCorr.AddNamedOption("AfterSpool", "After Spool Correction", false);
            #endregion OptionGroup "SpoolCalCorr"

            //Add c248
            base.InitOptionGroups();
            // These groups belong to c248 and are added by reference from that instance, so
            // selections made here are the ones c248 reads.
            AddOptionGroup(c248.GetOptionGroup("CalculateFor"));
            AddOptionGroup(c248.GetOptionGroup("Method"));
            AddOptionGroup(c248.GetOptionGroup("CalculateMass"));
            AddOptionGroup(c248.GetOptionGroup("VolCorrFactor"));
            AddOptionGroup(c248.GetOptionGroup("CalValue"));
            AddOptionGroup(c248.GetOptionGroup("StdDensity"));

            // Adds a Mass in air choice to c248's CalculateFor group after it has been registered
            // here; InitActivations and Qm_air depend on this option.
            c248.GetOptionGroup("CalculateFor").AddOption("Mass in air", false, false);

        }

        protected override void InitInputs()
        {
            base.InitInputs();

            // The input is registered under the name SpoolCorrFact, which is the name
            // SpoolCorrectedFactor and InitActivations use to look it up.
            this.AddInput("CorrFactors", "Correction Factors", "SpoolCorrFact", "Spool Correction Factor", 0, false, new UTFactor(), FactorUnits.Decimal);

            this.AddInput("Spool", "SpoolDiam", "Spool Internal Diameter", 0, false, new UTLength(), LengthUnits.m);
            this.AddInput("Spool", "WallThick", "Wall Thickness", 0, false, new UTLength(), LengthUnits.m);
            // The Pressure and Temperature inputs are handed to c248 as its line conditions, so
            // c248 works from the same values the spool factor uses.
            c248.LinePressure = this.AddInput("Spool", "Pressure", 0, false, new UTPressure(), PressureUnits.barg);
            this.AddInput("Spool", "CalPressure", "Calibration Pressure", 0, false, new UTPressure(), PressureUnits.barg);
            c248.LineTemp = this.AddInput("Spool", "Temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            this.AddInput("Spool", "CalTemp", "Calibration Temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            this.AddInput("Spool", "TempCo", "Temperature Coefficient", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            this.AddInput("Spool", "YoungMod", "Young Modulus of Elasticity", 0, false, new UTPressure(), PressureUnits.Pa);

            // The density, calorific value and correction factor inputs come from c248 and are
            // exposed here so the activation rules can show or hide them.
            base.AddInput(c248.GetInput("Density"));
            base.AddInput(c248.GetInput("StdDensity"));
            base.AddInput(c248.GetInput("RelDen"));
            base.AddInput(c248.GetInput("DensityAir"));
            base.AddInput(c248.GetInput("NormDensity"));
            base.AddInput(c248.GetInput("VolCorrFactor"));
            base.AddInput(c248.GetInput("StdCalValue"));
            base.AddInput(c248.GetInput("MassCalValue"));

            // PTZ Data
            base.AddInput(c248.GetInput("LineCompress"), "PTZ");
            base.AddInput(c248.GetInput("BaseTemp"), "PTZ");
            base.AddInput(c248.GetInput("BasePressure"), "PTZ");
            base.AddInput(c248.GetInput("BaseCompress"), "PTZ");
            base.AddInput(c248.GetInput("NormalTemp"), "PTZ");
            base.AddInput(c248.GetInput("NormalPressure"), "PTZ");
            base.AddInput(c248.GetInput("NormalCompress"), "PTZ");
        }

        protected override void InitConstants()
        {
            //Nothing to do
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
            // Exposes the base correction factor as a plain scalar; it is activated only when a
            // before or after calibration correction is chosen.
            AddIntermediate("Intermediates", "C170CorrFactor", "Linear correction factor",
                delegate() { return (double)GetIntermediate("CorrFactor").OutputUnit; }, false, new UTScalar(), ScalarUnits.Scalar);
            // SCF is computed by SpoolCorrectedFactor and is then read by CorrectedFlowRate for
            // every SpoolCalCorr choice.
            AddIntermediate("Correction Factors", "SCF", "Spool Correction Factor", SpoolCorrectedFactor, true, new UTFactor(), FactorUnits.Decimal);
            base.AddIntermediate(c248.GetIntermediate("VCF"));
            base.AddIntermediate(c248.GetIntermediate("VCFn"));
            base.AddIntermediate(c248.GetIntermediate("StdDensity"));

        }

        protected override void InitOutputs()
        {
            base.InitOutputs();
            // Qv is the main result and the volume flowrate that c248 uses as its starting point.
            var volFlowOutput = AddOutput("Flowrates", "Qv", "Corrected Flowrate", CorrectedFlowRate, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Each change of Qv is copied into c248's VolFlowRate input by the handler.
            volFlowOutput.PropertyChanged += FlowrateOutput_PropertyChanged;
            // The handler is called once straight away so c248 starts with the current Qv value
            // rather than waiting for a first change.
            FlowrateOutput_PropertyChanged(null, null);

            // The c248 outputs are added with false, and each one is switched on only by its
            // CalculateFor option in InitActivations.
            base.AddOutput(c248.GetOutput("Mass"), false);
            base.AddOutput(c248.GetOutput("StdVolume"), false);
            base.AddOutput(c248.GetOutput("NormVolume"), false);

            base.AddOutput(c248.GetOutput("Energy"), false);

            // Mass in air is derived from c248's Mass output and StdDensity intermediate through
            // Qm_air.
            AddOutput("Flowrates", "Qm_air", "Mass in air flow rate", () => Qm_air(), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        protected override void InitActivations()
        {

            // The two SpoolCalCorr choices that run the base calibration correction are listed
            // here, before the base activation setup is called.
            this.CustomIfOptions = new List<Option>{
                GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool"),
                GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool")
            };

            base.InitActivations();

            // In Activates, the first argument is switched on by this option, and a second
            // argument names the option or options it also depends on.
            Option opt = GetOptionGroup("SpoolCorrFact").GetOption("User Entered");
            opt.Activates(GetInput("SpoolCorrFact"));

            // A calculated spool factor needs the full set of spool geometry, material and
            // condition inputs used by Calc_SCF.
            opt = GetOptionGroup("SpoolCorrFact").GetOption("Calculated");
            opt.Activates(GetInput("SpoolDiam"));
            opt.Activates(GetInput("WallThick"));
            opt.Activates(GetInput("Pressure"));
            opt.Activates(GetInput("CalPressure"));
            opt.Activates(GetInput("Temperature"));
            opt.Activates(GetInput("CalTemp"));
            opt.Activates(GetInput("TempCo"));
            opt.Activates(GetInput("YoungMod"));

            // For mass, the Method option decides whether line density or a volume correction
            // factor route is used, and each input is tied to that route.
            opt = GetOptionGroup("CalculateFor").GetOption("Mass");
            opt.Activates(GetOptionGroup("Method"));
            opt.Activates(GetOptionGroup("CalculateMass"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            opt.Activates(GetOptionGroup("VolCorrFactor"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            opt.Activates(GetOptionGroup("StdDensity"), GetOptionGroup("CalculateMass").GetOption("StdDensity"));
            opt.Activates(GetInput("Density"), GetOptionGroup("Method").GetOption("Density"));
            opt.Activates(GetInput("Density"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("CalculateMass").GetOption("LineDensity") });
            opt.Activates(GetInput("VolCorrFactor"), new List<Option> { GetOptionGroup("VolCorrFactor").GetOption("User"), GetOptionGroup("Method").GetOption("VolCorrFactor") });
            opt.Activates(GetInput("LineCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("BaseTemp"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("BasePressure"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("BaseCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetIntermediate("VCF"), GetOptionGroup("CalculateMass").GetOption("StdDensity"));
            opt.Activates(GetOutput("Mass"));

            // The Mass in air choice is offered only while Liquid is selected as the fluid.
            opt.Activates(GetOptionGroup("CalculateFor").GetOption("Mass in air"),
                        GetOptionGroup("Fluid").GetOption("Liquid"));

            // Qm_air and the user standard density input additionally require Liquid, while the
            // StdDensity group is activated for this option alone.
            Option opt2 = GetOptionGroup("CalculateFor").GetOption("Mass in air");
            opt2.Activates(GetOutput("Qm_air"),
                        GetOptionGroup("Fluid").GetOption("Liquid"));
            opt2.Activates(GetOptionGroup("StdDensity"));
            opt2.Activates(GetInput("StdDensity"),
                        new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("StdDensity").GetOption("User") });

            // Standard volume uses the base temperature, pressure and compressibility inputs,
            // while normal volume below uses the normal ones.
            opt = GetOptionGroup("CalculateFor").GetOption("StdVol");
            opt.Activates(GetOptionGroup("Method"));
            opt.Activates(GetOptionGroup("VolCorrFactor"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            opt.Activates(GetOptionGroup("StdDensity"), GetOptionGroup("Method").GetOption("Density"));
            opt.Activates(GetInput("Density"), GetOptionGroup("Method").GetOption("Density"));
            opt.Activates(GetInput("VolCorrFactor"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("User") });
            opt.Activates(GetInput("LineCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("BaseTemp"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("BasePressure"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("BaseCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetIntermediate("VCF"));
            opt.Activates(GetOutput("StdVolume"));

            opt = GetOptionGroup("CalculateFor").GetOption("NormVol");
            opt.Activates(GetOptionGroup("Method"));
            opt.Activates(GetOptionGroup("VolCorrFactor"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            opt.Activates(GetInput("Density"), GetOptionGroup("Method").GetOption("Density"));
            opt.Activates(GetInput("NormDensity"), GetOptionGroup("Method").GetOption("Density"));
            opt.Activates(GetInput("VolCorrFactor"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("User") });
            opt.Activates(GetInput("LineCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("NormalTemp"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("NormalPressure"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetInput("NormalCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            opt.Activates(GetIntermediate("VCFn"));
            opt.Activates(GetOutput("NormVolume"));

            // Energy depends first on CalValue: the mass-based route needs only density and the
            // mass calorific value, and the volume-based route adds the method and correction
            // factor inputs.
            opt = GetOptionGroup("CalculateFor").GetOption("Energy");
            opt.Activates(GetOptionGroup("CalValue"));
            opt.Activates(GetOptionGroup("Method"), GetOptionGroup("CalValue").GetOption("VolBased"));
            opt.Activates(GetOptionGroup("StdDensity"), new List<Option> { GetOptionGroup("CalValue").GetOption("VolBased"), GetOptionGroup("Method").GetOption("Density") });
            opt.Activates(GetOptionGroup("VolCorrFactor"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetInput("Density"), GetOptionGroup("CalValue").GetOption("MassBased"));
            opt.Activates(GetInput("Density"), new List<Option> { GetOptionGroup("Method").GetOption("Density"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetInput("StdCalValue"), GetOptionGroup("CalValue").GetOption("VolBased"));
            opt.Activates(GetInput("MassCalValue"), GetOptionGroup("CalValue").GetOption("MassBased"));
            opt.Activates(GetInput("VolCorrFactor"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("User"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetInput("LineCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetInput("BaseTemp"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetInput("BasePressure"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetInput("BaseCompress"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetIntermediate("VCF"), new List<Option> { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("CalValue").GetOption("VolBased") });
            opt.Activates(GetOutput("Energy"));

            // A standard density from relative density needs the relative density, the air density
            // and the computed StdDensity intermediate.
            opt = GetOptionGroup("StdDensity").GetOption("RelDen");
            opt.Activates(GetInput("RelDen"));
            opt.Activates(GetInput("DensityAir"));
            opt.Activates(GetIntermediate("StdDensity"));

            GetOptionGroup("StdDensity").GetOption("User").Activates(GetInput("StdDensity"));

            // Both calibration-correction choices show the linear correction factor, and None
            // leaves it hidden.
            GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").Activates(GetIntermediate("C170CorrFactor"));
            GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool").Activates(GetIntermediate("C170CorrFactor"));

        }

        /// <summary>
        /// Copies the current Qv value into c248's VolFlowRate input; the sender and event
        /// arguments are ignored, which is why it can be called with nulls.
        /// </summary>
        private void FlowrateOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input input = c248.GetInput("VolFlowRate");
            var output = GetOutput("Qv");
            var outputValue = (double)output.OutputUnit;
            // The handler is detached during the write so that a change which flows back to Qv
            // does not call this handler again recursively.
            output.PropertyChanged -= FlowrateOutput_PropertyChanged;
            input.Value = outputValue;
            output.PropertyChanged += FlowrateOutput_PropertyChanged;
        }

        /// <summary>
        /// This is a linear fit from the standard density, entered or calculated, to a standard air
        /// density in kg/m3.
        /// </summary>
        protected double rhos_air()
        {
            // Density of Air in kg/m3 for Standard Conditions
            double rhos_air = (double)GetIntermediate("StdDensity").OutputUnit * 1.000149926 - 1.199407795;
            return rhos_air;
        }

        /// <summary>
        /// Example: a Mass of 10 and StdDensity of 1000 give an air density of 998.950518, so the
        /// result is 10 × 998.950518 / 1000 = 9.98950518.
        /// </summary>
        double Qm_air()
        {
            // Mass in Air flow rate for Liquids - kg/s
            double Qm_a = (double)GetOutput("Mass").OutputUnit * rhos_air();
            // Divides by the standard density, so a zero value gives infinity or NaN. This
            // output is active only for liquids.
            Qm_a = Qm_a / (double)GetIntermediate("StdDensity").OutputUnit;
            return Qm_a;
        }

        /// <summary>
        /// Returns the spool factor from one of two sources, chosen by the SpoolCorrFact option.
        /// </summary>
        double SpoolCorrectedFactor()
        {
            double CorrFact = 0;
            if (GetOptionGroup("SpoolCorrFact").GetOption("Calculated").BoolValue == true)
            {
                // Flanged passes 1 and Welded passes 0, which Calc_SCF turns into a pressure
                // coefficient of 3 or 7.
                int spool = GetOptionGroup("Spool Piece").GetOption("Flanged").BoolValue ? 1 : 0;
                double tempCo = (double)GetInput("TempCo").InputUnit;
                double temp = (double)GetInput("Temperature").InputUnit;
                double calibrationTemp = (double)GetInput("CalTemp").InputUnit;
                double spoolDiameter = (double)GetInput("SpoolDiam").InputUnit;
                double thickness = (double)GetInput("WallThick").InputUnit;
                double modulas = (double)GetInput("YoungMod").InputUnit;
                double pressure = (double)GetInput("Pressure").InputUnit;
                double calPressure = (double)GetInput("CalPressure").InputUnit;
                CorrFact = C170.Calc_SCF(tempCo, temp, calibrationTemp, spoolDiameter, thickness, modulas, pressure, calPressure, spool);
            }
            else
            {
                // Taken directly from the user-entered SpoolCorrFact input without any range
                // check.
                CorrFact = (double)GetInput("SpoolCorrFact").InputUnit;
            }

            return CorrFact;
        }

        /// <summary>
        /// Returns Qv from the observed flowrate x, the spool factor SCF and the chosen
        /// SpoolCalCorr order. Example: with None selected, an x of 100 and an SCF of 1.0009 give a
        /// Qv of 100.09.
        /// </summary>
        private double CorrectedFlowRate()
        {
            double retVal = 0;
            double Input = (double)GetInput("x").InputUnit;
            double SpoolCorrFact = (double)GetIntermediate("SCF").OutputUnit;

            if (GetOptionGroup("SpoolCalCorr").GetOption("None").BoolValue == true)
            {
                retVal = Input * SpoolCorrFact;
            }
            else if (GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue == true)
            {
                // The base correction reads mainInputValue, so it is set before y and CorrFactor
                // are recomputed from the raw observed flowrate.
                mainInputValue = Input;


                GetOutput("y").SetValueAndUnit();
                GetIntermediate("CorrFactor").SetValueAndUnit();

                // Before-spool: the base-corrected y is then multiplied by the spool factor.
                retVal = (double)GetOutput("y").OutputUnit * SpoolCorrFact;
            }
            else
            {
                // After-spool is also the fallback whenever neither None nor BeforeSpool is set,
                // and it corrects the spool-corrected flowrate.
                double InputTemp = Input * SpoolCorrFact;


                mainInputValue = InputTemp;

                // y and CorrFactor are recomputed from the spool-corrected input, so
                // C170CorrFactor reports the factor at that flowrate.
                GetOutput("y").SetValueAndUnit();
                GetIntermediate("CorrFactor").SetValueAndUnit();

                int C4N = 0;
                int C7N = 0;
                List<double> C6X = null;
                List<double> C3Z = null;

                // Fills the four correction data values passed to CalculateCorrectionC244 below.
                GetCorrectionData(out C4N, out C7N, out C6X, out C3Z);

                bool includeQmax = false;
                double QmaxValue = 0;


                // If neither Volume nor Mass is set, Qmax stays excluded with a value of 0.
                if (GetOptionGroup("CalUnits").GetOption("Volume").BoolValue == true)
                {
                    includeQmax = GetOptionGroup("CalValues").GetOption("Qmax").BoolValue;
                    QmaxValue = (double)GetInput("MaxVolFlowRate").InputUnit;
                }
                else if (GetOptionGroup("CalUnits").GetOption("Mass").BoolValue == true)
                {
                    includeQmax = GetOptionGroup("CalValues").GetOption("Qmax").BoolValue;
                    QmaxValue = (double)GetInput("MaxMassFlowRate").InputUnit;
                }

                // The limits flag is passed to the correction as an integer, 1 for on and 0 for
                // off.
                int includeLimits = 0;
                if (GetOptionGroup("CalLimits").GetOption("Limits").BoolValue == true)
                    includeLimits = 1;

                // In this branch the returned value comes from this correction call, not from y.
                retVal = CalculateCorrectionC244(InputTemp, C6X, C3Z, (int)C4N, C7N, includeQmax, QmaxValue, includeLimits);
            }


            return retVal;
        }
        /// <summary>
        /// Computes 1 + 3·tempCo·(temp − calibrationTemp) +
        /// ss·spoolDiameter/(4·thickness·modulas)·(pressure − calPressure). Example: tempCo 1.1e-5
        /// and a temperature rise of 10 give 3.3e-4. A flanged spool (ss 3), diameter 0.3,
        /// thickness 0.01, modulus 2e11 and a pressure rise of 5e6 give 5.625e-4, for a total of
        /// 1.0008925. A zero thickness or modulus divides by zero.
        /// </summary>
        public static double Calc_SCF(double tempCo, double temp, double calibrationTemp, double spoolDiameter,
            double thickness, double modulas, double pressure, double calPressure, int spool)
        {
            // Only a spool value of exactly 1 selects 3; any other value selects 7.
            double ss = spool == 1 ? 3 : 7;
            return 1d + (3d * tempCo * (temp - calibrationTemp) + ss * spoolDiameter / (4d * thickness * modulas) * (pressure - calPressure));

        }
    }
}
