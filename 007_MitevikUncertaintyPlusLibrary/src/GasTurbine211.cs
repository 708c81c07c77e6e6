/*
 * Sets up a gas turbine flow-rate uncertainty module from three calculation blocks. The module's
 * own inputs and option choices are copied into those blocks when the module calculates. The
 * constructor adds bl001 and bl003 to Blocks and switches off their pressure, temperature and k
 * inputs, because CalculateModule fills those inputs from the module's values. The "StationUnc"
 * option group switches between single-stream and parallel-stream reporting. Choosing parallel
 * streams also controls whether bl211's per-meter uncertainty inputs are active and, through
 * InitActivations, whether the correlation and meter-count groups are active. The change handlers
 * and CalculateModule read shared option-group fields, so InitOptionGroups must run before either
 * of them.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Mitevik.UncertaintyPlus.Library
{
    public class GasTurbine211 : BaseModule
    {
        public const string CalcTitle = "Gas Turbine ";
        public const string UncertaintyCalcRef = " ";

        protected Input temperatureInput;
        protected Input kfactor;
        protected Input volumeFlowRate;

        private OptionGroup stationUncOptionGroup;
        private OptionGroup correlationCoeffOptionGroup;
        private OptionGroup NMOptionGroup;

        protected BL001 bl001 = new BL001();
        protected BL003 bl003 = new BL003();
        /// <summary>
        /// Block that supplies every output this module exposes and whose per-meter inputs the
        /// option handlers switch on and off.
        /// </summary>
        protected BL211 bl211 = new BL211();

        public GasTurbine211()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(bl001);
            Blocks.Add(bl003);

            // These block inputs are deactivated because CalculateModule writes their values from
            // the module's own pressure and k inputs.
            bl001.GetInput("Pressure")
                 .IsActive = false;
            bl001.GetInput("KFactor")
                 .IsActive = false;

            bl003.GetInput("Temperature")
                 .IsActive = false;
            bl003.GetInput("KFactor")
                 .IsActive = false;

            // Points the base module's calculation hook at this class's CalculateModule, so block
            // inputs are filled from module inputs when the base runs its calculation.
            CalculateModuleMethod = CalculateModule;
        }


        protected override void InitOptionGroups()
        {
            stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc",
                                                   "Station Uncertainty", true);
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false);
            stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

            correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff",
                                                         "Meter run correlation coefficients", false);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered",
                                                       false);
            correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

            // Offers meter counts as option ids "2" through "99", 98 options in all, with "2"
            // preselected. CalculateModule parses the selected id as a number.
            NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
            NMOptionGroup.AddNamedOption("2", "2", true);
            for (int NMOpt = 3; NMOpt < 100; NMOpt++)
            {
                NMOptionGroup.AddNamedOption(NMOpt.ToString(), NMOpt.ToString(), false);
            }
            NMOptionGroup.PropertyChanged += NMOptionChange;

            base.InitOptionGroups();
        }

        private void NMOptionChange(object sender, PropertyChangedEventArgs e)
        {
            
        }

        private void CorrelationCoeffOptionChange(object sender, PropertyChangedEventArgs e)
        {
            // The per-meter inputs follow the correlation choice: "UserEntered" activates all six
            // of them, and "Default" deactivates them.
            if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
            {
                IsActiveTrue();
            }
            else
            {
                IsActiveFalse();
            }
        }

        private void StationUncOptionChange(object sender, PropertyChangedEventArgs e)
        {
            // Parallel streams turn on the multiple-meter content and report flag. The per-meter
            // inputs are re-activated only if "UserEntered" is already selected. Single stream
            // always deactivates them, whatever the correlation choice.
            if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                ShowMultipleMeterContent = true;
                bl211.ShowMultipleMeterInReport = 1;
                if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
                {
                    IsActiveTrue();
                }
            }
            else
            {
                ShowMultipleMeterContent = false;
                bl211.ShowMultipleMeterInReport = 0;
                IsActiveFalse();
            }
        }

        /// <summary>
        /// Sets the same six bl211 inputs as IsActiveTrue. Any input added to one of these two
        /// methods needs adding to the other, or it stays stuck in one state.
        /// </summary>
        private void IsActiveFalse()
        {
            bl211.GetInput("Calibration")
                 .IsActive = false;
            bl211.GetInput("Linearity")
                 .IsActive = false;
            bl211.GetInput("DriftMM")
                 .IsActive = false;
            bl211.GetInput("Computation")
                 .IsActive = false;
            bl211.GetInput("Repeatability")
                 .IsActive = false;
            bl211.GetInput("InstallEff")
                 .IsActive = false;
        }

        private void IsActiveTrue()
        {
            bl211.GetInput("Calibration")
                 .IsActive = true;
            bl211.GetInput("Linearity")
                 .IsActive = true;
            bl211.GetInput("DriftMM")
                 .IsActive = true;
            bl211.GetInput("Computation")
                 .IsActive = true;
            bl211.GetInput("Repeatability")
                 .IsActive = true;
            bl211.GetInput("InstallEff")
                 .IsActive = true;
        }

        protected override void InitInputs()
        {
            // Flow rate defaults to 1000 m3/h and the coverage factor to 2. Both rows are added
            // before the base inputs.
            volumeFlowRate = AddInput("Inputs", "qv",
                                                    "Volume flow rate",
                                                    1000d,
                                                    true,
                                                    new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            kfactor = AddInput("Inputs", "KFactor",
                                                    "Coverage factor (k)",
                                                    2d,
                                                    false,
                                                    new UTScalar(), ScalarUnits.Scalar);

            //Line up rows
            base.InitInputs();

            // Temperature defaults to 50 °C and is added after the base class's inputs.
            temperatureInput = AddInput("Inputs", "Temperature",
                                                    50d,
                                                    true,
                                                    new UTTemperature(), TemperatureUnits.Celcius);

        }

        protected override void InitOutputs()
        {
            // Surfaces six bl211 outputs for the single-stream result. They are then grouped into
            // two sets of value, expanded absolute uncertainty and expanded relative uncertainty,
            // one for actual volume flow and one for standard volume flow.
            Output volFlow = AddOutput(bl211.GetOutput("VolFlow"), true);
            Output volExpAbsUnc = AddOutput(bl211.GetOutput("VolExpAbsUnc"), true);
            Output volExpRelUnc = AddOutput(bl211.GetOutput("VolExpRelUnc"), true);
            Output stdVolFlow = AddOutput(bl211.GetOutput("StdVolFlow"), true);
            Output stdVolExpAbsUnc = AddOutput(bl211.GetOutput("StdVolExpAbsUnc"), true);
            Output stdVolExpRelUnc = AddOutput(bl211.GetOutput("StdVolExpRelUnc"), true);

            AddUncertaintyOutput("Volume flow rate", volFlow, volExpAbsUnc, volExpRelUnc);
            AddUncertaintyOutput("Standard volume flow rate", stdVolFlow, stdVolExpAbsUnc, stdVolExpRelUnc);

            // The per-meter counterparts go into "MultipleMeterOutputGroup" and are registered
            // through AddUncertaintyMMOutput rather than AddUncertaintyOutput.
            Output volFlowMM = AddOutput(bl211.GetOutput("VolFlowMM"), true, "MultipleMeterOutputGroup");
            Output volExpAbsUncMM = AddOutput(bl211.GetOutput("VolExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output volExpRelUncMM = AddOutput(bl211.GetOutput("VolExpRelUncMM"), true, "MultipleMeterOutputGroup");
            Output stdVolFlowMM = AddOutput(bl211.GetOutput("StdVolFlowMM"), true, "MultipleMeterOutputGroup");
            Output stdVolExpAbsUncMM = AddOutput(bl211.GetOutput("StdVolExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output stdVolExpRelUncMM = AddOutput(bl211.GetOutput("StdVolExpRelUncMM"), true, "MultipleMeterOutputGroup");

            AddUncertaintyMMOutput("Volume flow rate", volFlowMM, volExpAbsUncMM, volExpRelUncMM);
            AddUncertaintyMMOutput("Standard volume flow rate", stdVolFlowMM, stdVolExpAbsUncMM, stdVolExpRelUncMM);
        }

        protected override void InitActivations()
        {
            // Base activations are set up first. The "ParallelStreams" option then activates both
            // the correlation and meter-count groups, so neither group applies while single stream
            // is selected.
            base.InitActivations();

            stationUncOptionGroup.GetOption("ParallelStreams")
                .Activates(GetOptionGroup("CorrelationCoeff"));

            stationUncOptionGroup.GetOption("ParallelStreams")
              .Activates(GetOptionGroup("NMx"));
        }

        protected void CalculateModule()
        {
            // The base calculation runs before any values are copied into the blocks below.
            base.CalculateModule();

            // The same coverage factor is passed to bl001 and bl003, so both blocks expand their
            // uncertainties with one k. Pressure units and values come from inherited fields.
            bl001.GetInput("KFactor").Value = kfactor.Value;
            bl001.GetInput("Pressure").Units = aps.Units;
            bl001.GetInput("Pressure").Value = absolutePressureValue;
            bl001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            bl001.GetInput("GaugePressure").Value = gaugePressureValue;

            bl001.pressureUnit.Units = pressureUnit.Units;
            
            bl003.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied along with each value, so each block receives the value in the unit
            // the user chose.
            bl003.GetInput("Temperature").Units = temperatureInput.Units;
            bl003.GetInput("Temperature").Value = temperatureInput.Value;

            // The user's volume flow rate, with its unit, becomes bl211's "qv" input.
            bl211.GetInput("qv").Units = volumeFlowRate.Units;
            bl211.GetInput("qv").Value = volumeFlowRate.Value;

            double nm = 2d; //2 default
            // The selected option's id, for example "7", gives nm = 7, which is written to bl211's
            // "NM" input.
            double.TryParse(NMOptionGroup.SelectedOption.Id, out nm);
            bl211.GetInput("NM").Value = nm;

            // Each station option's boolean is copied separately, so bl211's pair mirrors the
            // module's radio selection exactly.
            bl211.GetOptionGroup("StationUnc")
                .GetOption("SingleStream").Value = GetOptionGroup("StationUnc")
                    .GetOption("SingleStream").BoolValue;
            bl211.GetOptionGroup("StationUnc")
                .GetOption("ParallelStreams").Value = GetOptionGroup("StationUnc")
                    .GetOption("ParallelStreams").BoolValue;

            // The correlation coefficient selection is mirrored into bl211 the same way, one
            // boolean per option.
            bl211.GetOptionGroup("CorrelationCoeff")
                .GetOption("Default").Value = correlationCoeffOptionGroup
                    .GetOption("Default").BoolValue;
            bl211.GetOptionGroup("CorrelationCoeff")
                .GetOption("UserEntered").Value = correlationCoeffOptionGroup
                    .GetOption("UserEntered").BoolValue;

        }

    }
}
