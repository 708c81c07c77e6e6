/*
 * Sets up and runs the UN-431 uncertainty module for a positive displacement meter with an oil
 * prover by chaining six calculation blocks. InitInputs, InitOptionGroups, InitOutputs and
 * InitActivations declare the module's own inputs, station options and reported outputs. The
 * constructor registers the blocks and hides block inputs that are filled from elsewhere. On each
 * calculation, CalculateModule copies user values into bl001, bl003 and bl012 and passes their
 * outputs and uncertainties into bl016. It then feeds bl016's line density and VCF results, the
 * chosen bl701 uncertainty and the meter count into bl431, whose outputs are what the module
 * reports.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN431 : BaseModule
    {
        /// <summary>
        /// The constructor copies both constants into the base Title and UncertaintyRef.
        /// </summary>
        public const string CalcTitle = "Positive Displacement Meter with Oil Prover";
        public const string UncertaintyCalcRef = "UN-431";

        /** CONSTANTS **/
        private const double KFactor = 2.0;

        /// <summary>
        /// Module-level inputs created in InitInputs: temperatureInput feeds bl003,
        /// densitometerTempInput feeds both bl012 and bl016, densityInput feeds bl012, and
        /// volumeFlowRate becomes bl431's qv.
        /// </summary>
        private Input temperatureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input volumeFlowRate;

        /// <summary>
        /// Each block is created once with the module; the same instances are added to Blocks in
        /// the constructor and written to in CalculateModule, so values set through these fields
        /// act on the objects the base module holds.
        /// </summary>
        private BL001 bl001 = new BL001();
        private BL003 bl003 = new BL003();
        private BL012 bl012 = new BL012();
        private BL016 bl016 = new BL016();
        private BL701 bl701 = new BL701();
        private BL431 bl431 = new BL431();

        /// <summary>
        /// Radio groups built in InitOptionGroups; at calculation time their selections are
        /// mirrored onto bl431's own StationUnc and CorrelationCoeff groups, and NMOptionGroup's
        /// selected Id is parsed into bl431's NM input.
        /// </summary>
        private OptionGroup stationUncOptionGroup;
        private OptionGroup correlationCoeffOptionGroup;
        private OptionGroup NMOptionGroup;


        public UN431() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Blocks are registered in the order bl001, bl003, bl012, bl016, bl701, bl431, which
            // is also the order CalculateModule fills their inputs, from upstream sources to the
            // block that reads them.
            Blocks.Add(bl001);
            Blocks.Add(bl003);
            Blocks.Add(bl012);
            Blocks.Add(bl016);
            Blocks.Add(bl701);
            Blocks.Add(bl431);

            // densitometerPressureInput belongs to the base module; its units, together with
            // densitometerPressureValue, are later passed to both bl012 and bl016.
            densitometerPressureInput.IsActive = true;

            #region Parameters not to show in Report

            // Apart from the KFactor inputs of bl016 and bl701, every input deactivated below is
            // written in CalculateModule from a module input or another block's output rather than
            // entered directly.
            bl001.GetInput("Pressure").IsActive = false;
            bl003.GetInput("Temperature").IsActive = false;

            bl012.GetInput("Dens").IsActive = false;
            bl012.GetInput("Temperature").IsActive = false;
            bl012.GetInput("Pressure").IsActive = false;

            //BL016 - Report Temp Density values
            bl016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
            // Together with the Volume option above, this fixes bl016's FRT group to Volume and
            // its DR_Unc group to API from the start.
            bl016.GetOptionGroup("DR_Unc").GetOption("API").Value = true;

            bl016.GetInput("Pd").IsActive = false;
            bl016.GetInput("Td").IsActive = false;

            bl016.GetInput("KFactor").IsActive = false;

            bl431.GetInput("qv").IsActive = false;

            bl701.GetInput("KFactor").IsActive = false;
            bl431.GetInput("KFactor").IsActive = false;

            bl431.GetInput("Density").IsActive = false;
            bl431.GetInput("U_Density").IsActive = false;
            bl431.GetInput("VCF").IsActive = false;
            bl431.GetInput("U_VCF").IsActive = false;
            bl431.GetInput("Cal").IsActive = false;
            
            #endregion

            // The private CalculateModule below calls base.CalculateModule first and then wires
            // the blocks, so the base calculation still runs.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // Defaults to 1000 barrels per hour; the value and units are copied to bl431's qv,
            // which the constructor hides from the report.
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.barrelperhr);

            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";

            // Inputs are added in sequence: qv and Temperature first, then whatever the base
            // module adds, then Td and Density.
            base.InitInputs();

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50.00, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // Defaults to 800 kg/m3 and goes only to bl012's Dens; bl431's density comes from
            // bl016's line density instead.
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "The density at which the uncertainty is estimated";

        }

        protected override void InitOptionGroups()
        {
            // StationUnc starts on SingleStream, so the multiple-meter content stays hidden until
            // ParallelStreams is chosen.
            stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);
            stationUncOptionGroup.PropertyChanged += StationUncOptionChange;
        
            correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true, true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false, true);
            correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

            NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
            NMOptionGroup.AddNamedOption("2", "2", true, true);
            // Adds options "3" through "99", so NMx offers 98 meter counts from 2 to 99 with "2"
            // preselected. Each Id is the bare number, which lets CalculateModule parse it
            // directly.
            for (var i = 3; i < 100; i++)
            {
                NMOptionGroup.AddNamedOption(i.ToString(), i.ToString(), false, true);
            }
            NMOptionGroup.PropertyChanged += NMOptionChange;

            base.InitOptionGroups();
        }

        /// <summary>
        /// Empty handler: a new meter count takes effect only when CalculateModule next reads
        /// NMOptionGroup.SelectedOption.
        /// </summary>
        private void NMOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void CorrelationCoeffOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This handler does not check StationUnc; the CorrelationCoeff group is tied to the
            // ParallelStreams option in InitActivations.
            if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
            {
                IsActiveTrue();
            }
            else
            {
                IsActiveFalse();
            }
        }

        private void StationUncOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Parallel streams show the multiple-meter content and set ShowMultipleMeterInReport
            // to 1, but enable the MM inputs only if UserEntered is already selected; with Default
            // they keep their current state. Single stream hides the content and deactivates the
            // MM inputs whatever the correlation choice.
            if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                ShowMultipleMeterContent = true;
                bl431.ShowMultipleMeterInReport = 1;
                if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
                {
                    IsActiveTrue();
                }
            }
            else
            {
                ShowMultipleMeterContent = false;
                bl431.ShowMultipleMeterInReport = 0;
                IsActiveFalse();

            }
        }


        /// <summary>
        /// Deactivates bl431's nine MM* inputs. IsActiveTrue is its exact mirror over the same
        /// names, so an input added to one list must also be added to the other.
        /// </summary>
        private void IsActiveFalse()
        {
            bl431.GetInput("MMCal").IsActive = false;
            bl431.GetInput("MMRep").IsActive = false;
            bl431.GetInput("MMLin").IsActive = false;
            bl431.GetInput("MMViscEff").IsActive = false;
            bl431.GetInput("MMTP_corr").IsActive = false;
            bl431.GetInput("MMDrift").IsActive = false;
            bl431.GetInput("MMInst").IsActive = false;
            bl431.GetInput("MMPul").IsActive = false;
            bl431.GetInput("MMComp").IsActive = false;
        }

        private void IsActiveTrue()
        {
            bl431.GetInput("MMCal").IsActive = true;
            bl431.GetInput("MMRep").IsActive = true;
            bl431.GetInput("MMLin").IsActive = true;
            bl431.GetInput("MMViscEff").IsActive = true;
            bl431.GetInput("MMTP_corr").IsActive = true;
            bl431.GetInput("MMDrift").IsActive = true;
            bl431.GetInput("MMInst").IsActive = true;
            bl431.GetInput("MMPul").IsActive = true;
            bl431.GetInput("MMComp").IsActive = true;
        }

        /// <summary>
        /// Re-exposes nine bl431 outputs as module outputs and groups them by quantity into
        /// triplets of rate, expanded absolute uncertainty and expanded relative uncertainty,
        /// passed to AddUncertaintyOutput in that order.
        /// </summary>
        protected override void InitOutputs()
        {


            Output volflowDay = AddOutput(bl431.GetOutput("VolFlowRate"), true);
            Output volflowDayAbs = AddOutput(bl431.GetOutput("VolExpAbsUnc"), true);
            Output volflowDayRel = AddOutput(bl431.GetOutput("VolExpRelUnc"), true);

            Output stdflowDay = AddOutput(bl431.GetOutput("StdFlowRate"), true);
            Output stdflowDayAbs = AddOutput(bl431.GetOutput("StdExpAbsUnc"), true);
            Output stdflowDayRel = AddOutput(bl431.GetOutput("StdExpRelUnc"), true);

            Output massflowDay = AddOutput(bl431.GetOutput("MassFlowRate"), true);
            Output massflowDayAbs = AddOutput(bl431.GetOutput("MassExpAbsUnc"), true);
            Output massflowDayRel = AddOutput(bl431.GetOutput("MassExpRelUnc"), true);

            AddUncertaintyOutput("Volume Flow Rate", volflowDay, volflowDayAbs, volflowDayRel);
            AddUncertaintyOutput("Standard Volume Flow Rate", stdflowDay, stdflowDayAbs, stdflowDayRel);
            AddUncertaintyOutput("Mass Flow Rate", massflowDay, massflowDayAbs, massflowDayRel);

            /* Multiple Meter */
            Output volflowDayMM = AddOutput(bl431.GetOutput("VolFlowMM"), true, "MultipleMeterOutputGroup");
            Output volflowDayAbsMM = AddOutput(bl431.GetOutput("VolExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output volflowDayRelMM = AddOutput(bl431.GetOutput("VolExpRelUncMM"), true, "MultipleMeterOutputGroup");

            Output stdflowDayMM = AddOutput(bl431.GetOutput("StdVolFlowMM"), true, "MultipleMeterOutputGroup");
            Output stdflowDayAbsMM = AddOutput(bl431.GetOutput("StdVolExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output stdflowDayRelMM = AddOutput(bl431.GetOutput("StdVolExpRelUncMM"), true, "MultipleMeterOutputGroup");

            Output massflowDayMM = AddOutput(bl431.GetOutput("MassFlowMM"), true, "MultipleMeterOutputGroup");
            Output massflowDayAbsMM = AddOutput(bl431.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output massflowDayRelMM = AddOutput(bl431.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");

            // The multiple-meter triplets mirror the single-stream ones but come from bl431's MM
            // outputs, sit in MultipleMeterOutputGroup and are registered through
            // AddUncertaintyMMOutput.
            AddUncertaintyMMOutput("Volume Flow Rate", volflowDayMM, volflowDayAbsMM, volflowDayRelMM);
            AddUncertaintyMMOutput("Standard Volume Flow Rate", stdflowDayMM, stdflowDayAbsMM, stdflowDayRelMM);
            AddUncertaintyMMOutput("Mass Flow Rate", massflowDayMM, massflowDayAbsMM, massflowDayRelMM);

        }

        protected override void InitActivations()
        {
            base.InitActivations();
            // Base activations are set up first; ParallelStreams is then made to activate both the
            // meter-count and correlation groups.
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));

        }


        private void CalculateModule()
        {
            // The base calculation runs before any block input is set. Blocks are then filled in
            // dependency order: bl001, bl003 and bl012 before bl016 reads their outputs, and bl016
            // and bl701 before bl431 reads theirs. The factor 2.0 goes to bl001, bl003 and bl431,
            // both as bl431's input and as its VCFKfactor.
            base.CalculateModule();


            // Static pressure 
            bl001.GetInput("KFactor").Value = KFactor;
            // Absolute pressure takes its units from aps and its value from absolutePressureValue,
            // while gauge pressure takes its units from gaugePressureInput. bl001 also receives
            // the module's pressureUnit units.
            bl001.GetInput("Pressure").Units = aps.Units;
            bl001.GetInput("Pressure").Value = absolutePressureValue;
            bl001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            bl001.GetInput("GaugePressure").Value = gaugePressureValue;
            bl001.pressureUnit.Units = pressureUnit.Units;

            // Temperature
            bl003.GetInput("KFactor").Value = KFactor;
            bl003.GetInput("Temperature").Units = temperatureInput.Units;
            bl003.GetInput("Temperature").Value = temperatureInput.Value;

            //Density Input
            bl012.GetInput("Dens").Units = densityInput.Units;
            bl012.GetInput("Dens").Value = densityInput.Value;
            bl012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            bl012.GetInput("Pressure").Value = densitometerPressureValue;
            // The densitometer reading uses the separate Td input rather than the metering
            // temperature, along with the base module's densitometer pressure.
            bl012.GetInput("Temperature").Units = densitometerTempInput.Units;
            bl012.GetInput("Temperature").Value = densitometerTempInput.Value;

            //BL016
            bl016.GetInput("Pm").Units = bl001.GetOutput("Pressure").Units;
            // Pm and Tm are the outputs of bl001 and bl003 rather than the raw module inputs,
            // while Pd and Td come straight from the module; pd is bl012's density output.
            bl016.GetInput("Pm").Value = bl001.GetOutput("Pressure").Value;
            bl016.GetInput("Tm").Units = bl003.GetOutput("Temperature").Units;
            bl016.GetInput("Tm").Value = bl003.GetOutput("Temperature").Value;
            bl016.GetInput("Pd").Units = densitometerPressureInput.Units;
            bl016.GetInput("Pd").Value = densitometerPressureValue;
            bl016.GetInput("Td").Units = densitometerTempInput.Units;
            bl016.GetInput("Td").Value = densitometerTempInput.Value;
            bl016.GetInput("pd").Units = bl012.GetOutput("Dens").Units;
            bl016.GetInput("pd").Value = bl012.GetOutput("Dens").Value;

            // Metering and densitometer uncertainties for pressure and temperature both come from
            // the same bl001 and bl003 ExpAbsUnc outputs, so U_pressd equals U_pressm and U_tempd
            // equals U_tempm.
            bl016.GetInput("U_pressm").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl016.GetInput("U_pressm").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl016.GetInput("U_tempm").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl016.GetInput("U_tempm").Value = bl003.GetOutput("ExpAbsUnc").Value;
            bl016.GetInput("U_Mden").Units = bl012.GetOutput("ExpAbsUnc").Units;
            bl016.GetInput("U_Mden").Value = bl012.GetOutput("ExpAbsUnc").Value;
            bl016.GetInput("U_pressd").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl016.GetInput("U_pressd").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl016.GetInput("U_tempd").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl016.GetInput("U_tempd").Value = bl003.GetOutput("ExpAbsUnc").Value;

            bl431.VCFKfactor = KFactor;
            bl431.GetInput("KFactor").Value = KFactor;

            bl431.GetInput("qv").Value = volumeFlowRate.Value;
            bl431.GetInput("qv").Units = volumeFlowRate.Units;

            // Cal depends on bl701's Prov group: with VolProv selected it takes ProvExpAbsUnc,
            // otherwise MMExpAbsUnc. Value and units always come from the same output.
            if (bl701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
            {
                bl431.GetInput("Cal").Value = bl701.GetOutput("ProvExpAbsUnc").Value;
                bl431.GetInput("Cal").Units = bl701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                bl431.GetInput("Cal").Value = bl701.GetOutput("MMExpAbsUnc").Value;
                bl431.GetInput("Cal").Units = bl701.GetOutput("MMExpAbsUnc").Units;
            }


            // bl431 receives bl016's line density and VCF, each with absolute and relative
            // uncertainties. The two relative inputs stay active, while Density, U_Density, VCF
            // and U_VCF are hidden in the constructor.
            bl431.GetInput("Density").Units = bl016.GetOutput("LineDen").Units;
            bl431.GetInput("Density").Value = bl016.GetOutput("LineDen").Value;
            bl431.GetInput("U_Density").Value = bl016.GetOutput("LineDenExpAbsUnc").Value;
            bl431.GetInput("U_Density").Units = bl016.GetOutput("LineDenExpAbsUnc").Units;
            bl431.GetInput("U_Density_Relative").Units = bl016.GetOutput("LineDenExpRelUnc").Units;
            bl431.GetInput("U_Density_Relative").Value = bl016.GetOutput("LineDenExpRelUnc").Value;
            bl431.GetInput("VCF").Value = bl016.GetOutput("VCF").Value;
            bl431.GetInput("VCF").Units = bl016.GetOutput("VCF").Units;
            bl431.GetInput("U_VCF").Value = bl016.GetOutput("VCFExpAbsUnc").Value;
            bl431.GetInput("U_VCF").Units = bl016.GetOutput("VCFExpAbsUnc").Units;
            bl431.GetInput("U_VCF_Relative").Units = bl016.GetOutput("VCFExpRelUnc").Units;
            bl431.GetInput("U_VCF_Relative").Value = bl016.GetOutput("VCFExpRelUnc").Value;

            double onBoundary = 2;
            // Option Ids run from "2" to "99", so the parsed Id is the meter count; for example,
            // choosing "5" sets NM to 5.0.
            double.TryParse(NMOptionGroup.SelectedOption.Id, out onBoundary);
            bl431.GetInput("NM").Value = onBoundary;

            // bl431 has its own StationUnc and CorrelationCoeff radio groups. Each option's Value
            // is copied across on every calculation, so bl431 sees the same selection as the
            // module.
            bl431.GetOptionGroup("StationUnc").GetOption("SingleStream").Value =
                GetOptionGroup("StationUnc").GetOption("SingleStream").BoolValue;
            bl431.GetOptionGroup("StationUnc").GetOption("ParallelStreams").Value =
                GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;

            bl431.GetOptionGroup("CorrelationCoeff").GetOption("Default").Value =
                correlationCoeffOptionGroup.GetOption("Default").BoolValue;
            bl431.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").Value =
                correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;

        }
    }
}
