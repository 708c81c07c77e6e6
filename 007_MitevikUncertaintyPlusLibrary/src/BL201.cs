/*
 * Computes a flow meter's volume, mass, standard volume and energy flow rates with their
 * uncertainties, for one stream or for several identical meters in parallel. BlockCalculations
 * drives the single-stream path: ConfigureC125 copies options and calibration entries into a
 * private C125 instance, GetC125Outputs runs it for qv and qm, CalculateSensitivity perturbs nine
 * of its inputs through MainC125Function, and CommonFunctions.Fun_Comb_Unc combines each stage,
 * whose result then seeds the next. The budget arrays of that run stay in fields, so
 * MultipleMeterCalculation, via Multi_Met and MRC, relies on an earlier BlockCalculations run,
 * while UpdateInputTable starts its own. Each evaluation of an output lambda reruns
 * BlockCalculations in full; UpdateInputTable and UpdateOutputTable lay the budgets and results
 * out as DataTables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Ids passed to GetInput, GetOutput and GetOptionGroup throughout the class are the strings
    /// registered by the Init overrides below, so renaming an input, output or option group means
    /// renaming it at every lookup as well.
    /// </summary>
    public class BL201 : UncertaintyCalculation
    {
        #region Constants

        /// <summary>
        /// Created once and shared by every evaluation. Each GetC125Outputs call writes the same
        /// fourteen inputs before reading any result, so a result depends only on the values passed
        /// or read in that call, plus the options and calibration entries that ConfigureC125 last
        /// copied in.
        /// </summary>
        private readonly C125 c125 = new C125();

        /// <summary>
        /// When false, the energy table is left out of InputTables and the energy row out of the
        /// output table; the energy outputs are still registered in InitOutputs and still computed
        /// by BlockCalculations.
        /// </summary>
        public bool DisplayEnergy { get; set; }

        public const string CalcTitle = "Flow Rate";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "09/02/2015";

        /// <summary>
        /// Group names for the calibration input pairs; the same constants are passed to AddInput
        /// in InitInputs and DataPointsInput and to RemoveInput, which keeps the adds and removals
        /// in the same groups.
        /// </summary>
        private const string UncCalibrationValuesId = "Calibration Uncertainty";
        private const string CalibrationValuesId = "Calibration Values";
        private const string CorrectionFactorsId = "Correction Factors";
        private const string CorrectedValuesId = "Corrected Values";
        private const string ErrorValuesId = "Error Values";
        /// <summary>
        /// Also used as the display labels of the ErrorActual and ErrorReading options in the
        /// CorrType group.
        /// </summary>
        private const string ErrorActualId = "Error (% Actual)";
        private const string ErrorReadingId = "Error (% Reading)";

        /// <summary>
        /// Number of calibration pairs created by InitInputs and linked by InitActivations; the
        /// data points handler accepts counts from this value up to MaxDataPoints, the same 5 to 10
        /// range that it checks with literals.
        /// </summary>
        private const int DataPoints = 5;
        private const int MaxDataPoints = 10;

        #endregion

        #region Members

        /// <summary>
        /// Kept as a field because each Fun_Comb_Unc call, the stage divisors PD_Div2 to PD_Div4
        /// and the output table's coverage factor column all read it.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Budget arrays of the most recent BlockCalculations run, one triple per stage: m_unc
        /// holds each term's uncertainty, PD_Div the divisor that turns it into a standard
        /// uncertainty, and c the sensitivity coefficient. Stage 1 is volume flow, 2 mass flow, 3
        /// standard volume and 4 energy. MultipleMeterCalculation reads the stage 1 triple, so it
        /// needs BlockCalculations to have assigned these fields first.
        /// </summary>
        private double[] m_unc1;
        private double[] PD_Div1;
        private double[] c1;
        private double[] m_unc2;
        private double[] PD_Div2;
        private double[] c2;
        private double[] m_unc3;
        private double[] PD_Div3;
        private double[] c3;
        private double[] m_unc4;
        private double[] PD_Div4;
        private double[] c4;

        /// <summary>
        /// Last data point count accepted by NoOfDataPointsOption_PropertyChanged, between 5 and
        /// 10. It starts at 0, and ConfigureC125 copies calibration entries only when it equals the
        /// number of CalValue inputs both here and in c125.
        /// </summary>
        private int OptionValue;

        /// <summary>
        /// Kept so InitOptionGroups can subscribe the data points handler to this group's
        /// PropertyChanged event.
        /// </summary>
        private OptionGroup CalCorrOptionGroup;

        /// <summary>
        /// Fixed divisors of 2 for the second term of stages 2, 3 and 4: the density uncertainty,
        /// the VCF or standard density uncertainty, and the ECF or calorific value uncertainty.
        /// They stay 2 whatever the KFactor input holds.
        /// </summary>
        private readonly double k005Factor = 2;
        private readonly double k007Factor = 2;
        private readonly double k010Factor = 2;

        #endregion

        #region Public Methods

        #region Constructors

        /// <summary>
        /// Sets the calculation's identity, then fixes c125's options once: volume calibration
        /// units, user-supplied velocity, no CFact correction, and results only for observed volume
        /// and mass. Standard volume and energy are derived in BlockCalculations from c125's qv and
        /// qm instead.
        /// </summary>
        public BL201(bool displayEnergy)
        {
            /// Initial settings
            UncertaintyRef = "BL-201";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes the parse day-first whatever the current culture is, and the
            // false argument ignores user overrides of that culture's settings.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // These c125 groups are set only here; ConfigureC125 later writes only CalCorr,
            // CorrType, InterpOn and InterpOn2 into c125, on every run.
            c125.GetOptionGroup("CalUnits").GetOption("Volume").Value = true;
            c125.GetOptionGroup("FlowVelocity").GetOption("User").Value = true;
            c125.GetOptionGroup("Correction").GetOption("CFact").Value = false;
            c125.GetOptionGroup("CalculateFor").GetOption("ObVol").Value = true;
            c125.GetOptionGroup("CalculateFor").GetOption("Mass").Value = true;
            c125.GetOptionGroup("CalculateFor").GetOption("StdVol").Value = false;
            c125.GetOptionGroup("CalculateFor").GetOption("NormVol").Value = false;
            c125.GetOptionGroup("CalculateFor").GetOption("Energy").Value = false;
            c125.GetOptionGroup("Method").GetOption("Density").Value = true;
            c125.GetOptionGroup("CalLimits").GetOption("Limits").Value = true;

            // Runs after the option settings above. Later writes into c125 assign plain doubles
            // without units, except the calibration entries, which ConfigureC125 gives an SI unit
            // explicitly.
            c125.AllInputsToSiUnit();

            DisplayEnergy = displayEnergy;
        }

        /// <summary>
        /// Defaults DisplayEnergy to true, so the energy table and the energy output row are
        /// included.
        /// </summary>
        public BL201()
            : this(true)
        {

        }
        #endregion

        #endregion

        #region Private Methods


        #region InitOptionGroups

        /// <summary>
        /// Registers the option groups the user picks from. Groups are looked up by these ids
        /// elsewhere, and for CorrType, InterpOn and InterpOn2 the selected option's id is also
        /// looked up in c125's group of the same name.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Fixed takes the calibration uncertainty from the single U_cal input; VariableWithFR
            // takes it from the CalValue and UncCalValue table through Fun_Ucal and enables the
            // data points group.
            var optionGroup = AddOptionGroup(OptionGroupType.Radio, "UncCalCorrection", "Uncertainty calibration correction", true);
            optionGroup.AddOption("Fixed", true, true, "Fixed");
            optionGroup.AddOption("VariableWithFR", false, true, "Variable with flow rate");

            // An integer group rather than a radio group; its DataPoints value is the number of
            // calibration pairs, and NoOfDataPointsOption_PropertyChanged resizes the CalValue and
            // UncCalValue inputs when it changes.
            CalCorrOptionGroup = AddOptionGroup(OptionGroupType.Integer, "CalCorr", "Calibration correction", false);
            CalCorrOptionGroup.AddNamedOption("DataPoints", "No. of data points", 5);
            // The handler is subscribed after the initial value of 5 has been set, so that value
            // does not pass through it and OptionValue stays 0 until a later change raises
            // PropertyChanged.
            CalCorrOptionGroup.PropertyChanged += NoOfDataPointsOption_PropertyChanged;

            // CorrType, InterpOn and InterpOn2 are read only by ConfigureC125, which mirrors the
            // selected option of each into c125; no other method of this class consults them.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrType", "Correction type", false);
            optionGroup.AddNamedOption("CorrFactor", "Correction Factor", true);
            optionGroup.AddNamedOption("CorrValue", "Correction Value", false);
            optionGroup.AddNamedOption("ErrorDiff", "Error (Difference)", false);
            optionGroup.AddNamedOption("ErrorActual", ErrorActualId, false);
            optionGroup.AddNamedOption("ErrorReading", ErrorReadingId, false);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "InterpOn", "Interpolate On", false);
            optionGroup.AddNamedOption("Absolute", "Absolute Value", true);
            optionGroup.AddNamedOption("Correction", "Correction Factor", false);

            // Differs from InterpOn by adding a % Error choice; the two groups are mirrored into
            // c125 separately.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "InterpOn2", "Interpolate On", false);
            optionGroup.AddNamedOption("Absolute", "Absolute Value", true);
            optionGroup.AddNamedOption("Correction", "Correction Factor", false);
            optionGroup.AddNamedOption("Error", "% Error", false);

            // Selects how standard volume and energy are derived in both BlockCalculations and
            // MultipleMeterCalculation: CalculatedDensity multiplies the volume flow by VCF and by
            // ECF, MeasuredDensity divides mass flow by standard density and applies a calorific
            // value.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Module", "Module", false);
            optionGroup.AddOption("CalculatedDensity", true, true, "Calculated density");
            optionGroup.AddOption("MeasuredDensity", false, true, "Measured density");

            // Consulted only on the MeasuredDensity path: Vol multiplies the standard volume flow
            // by CVvol, Mass multiplies the mass flow by CVmass.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            optionGroup.AddOption("Vol", true, true, "Volume based");
            optionGroup.AddOption("Mass", false, true, "Mass based");

            // ParallelStreams switches UpdateInputTable to the multiple-meter layout, which adds a
            // correlation coefficient column to the volume budget.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", false);
            optionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
            optionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);

            // UserEntered makes MRC use the sixteen correlation coefficient inputs in place of its
            // built-in values, and through InitActivations enables those inputs.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation Coefficient", false);
            optionGroup.AddNamedOption("Default", "Default", true, true);
            optionGroup.AddNamedOption("UserEntered", "User entered", false, true);
        }

        #endregion


        #region InitInputs

        /// <summary>
        /// Registers every input with its group, id, label, default and unit type. Order matters
        /// where ids are read by prefix: Fun_Ucal gathers the CalValue and UncCalValue series
        /// separately, in the order Inputs enumerates them, and pairs the n-th flow point with the
        /// n-th uncertainty by position.
        /// </summary>
        protected override void InitInputs()
        {
            // The returned Input is kept in kfactor; every other input is fetched by id when
            // needed.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);

            //Input(s)
            AddInput("Inputs", "qt", "Transition flow rate", 10, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // qt and qMin bound the accuracy bands in BlockCalculations: at or above qt uses
            // U_acc_pc, from qMin up to qt uses U_acc_loPc, and below both uses U_acc_minPc scaled
            // by qMin instead of the flow.
            AddInput("Inputs", "qMin", "Minimum flow rate", 15, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Din serves three ways: as the first perturbed c125 term, and through the bore area
            // πDin²/4 that turns zero stability into a flow offset and a volume flow into a
            // velocity.
            AddInput("Inputs", "Din", "Internal meter diameter", 247.57, true, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "U_Din", "Uncertainty in internal meter diameter", 0.1, true, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "Dex", "External meter diameter", 301.2, true, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "U_Dex", "Uncertainty in external meter diameter", 6.2, true, new UTLength(), LengthUnits.mm);

            AddInput("Inputs", "MF", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
            // v and volflow are alternatives; the VelOrVol input chooses which one
            // BlockCalculations uses as the ninth flow term, with 0 selecting v.
            AddInput("Inputs", "v", "Velocity", 30, false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "volflow", "Uncorrected Volume Flowrate", 30, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Inputs", "Pcal", "Calibration pressure", 40, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "U_Pcal", "Uncertainty in calibration pressure", 0.4, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "Tcal", "Calibration temperature", 32, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "U_Tcal", "Uncertainty in calibration temperature", 1, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Inputs", "TC", "Temperature coefficient", 0.00001093, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Inputs", "U_TC", "Uncertainty in temperature coefficient", 0.000001093, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Inputs", "E", "Young's modulus", 210, true, new UTPressureU(), PressureUUnits.GPa);
            AddInput("Inputs", "U_E", "Uncertainty in young's modulus", 6.3, true, new UTPressureU(), PressureUUnits.GPa);
            AddInput("Inputs", "vega", "Poisson's ratio", 0.3, true, new UTScalar(), ScalarUnits.Scalar);

            // Read as a number: 0 selects the velocity v, and any other value selects volflow
            // divided by the bore area. It is also written into c125 by both ConfigureC125 and
            // GetC125Outputs.
            AddInput("VelOrVol", 0, false, new UTScalar(), ScalarUnits.Scalar);

            //Unc(ertainties)
            AddInput("Uncertainty parameters", "U_acc_loPc", "Accuracy (below transition flow rate)", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            // The accuracy percentages are multiplied by qv, or by qMin in the lowest band, and
            // the area-scaled zero stability is added in whichever band applies.
            AddInput("Uncertainty parameters", "U_acc_pc", "Accuracy (above transition flow rate)", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "U_acc_minPc", "Accuracy (below minimum flow rate, enter as % of Qmin) ", 1, true, new UTFactor(), FactorUnits.PerCent);
            // Used only on the Fixed calibration path; Fun_Ucal otherwise takes the calibration
            // uncertainty from the calibration table.
            AddInput("Uncertainty parameters", "U_cal", "Calibration uncertainty", 0.3, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "U_lin", "Linearity", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "U_d", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "U_comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "U_rep", "Repeatability", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "U_inst", "Installation effects", 0.3, true, new UTFactor(), FactorUnits.PerCent);
            // Zs and v_res are velocities rather than percentages: Zs becomes a volume flow offset
            // through the bore area, while v_res is the uncertainty of the ninth perturbed c125
            // term.
            AddInput("Uncertainty parameters", "Zs", "Zero stability", 0.001, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Uncertainty parameters", "v_res", "Velocity resolution", 0.001, true, new UTVelocity(), VelocityUnits.MetresPerSec);

            // Creates the first DataPoints pairs, numbered from 1, so CalValue1 to CalValue5;
            // DataPointsInput continues the numbering from the existing count, which keeps the ids
            // contiguous.
            for (int i = 0; i < DataPoints; i++)
            {
                var iplus = i + 1;
                AddInput(UncCalibrationValuesId, "UncCalValue" + iplus, iplus.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
                AddInput(CalibrationValuesId, "CalValue" + iplus, iplus.ToString(), 1, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            }

            //Number of parallel meters
            AddInput("Inputs", "NM", "Number of parallel meter", 2, false, new UTScalar(), ScalarUnits.Scalar);

            // Multi_Station_Uncertainty
            AddInput("Multiple run correlation coefficients", "IntMeterDia", "Internal meter diameter", 1, false, new UTScalar(), ScalarUnits.Scalar);
            // Read by MRC in budget term order, and only when UserEntered is selected. In
            // Multi_Met a coefficient of 0 treats that term as independent between meters and 1
            // treats it as fully shared.
            AddInput("Multiple run correlation coefficients", "ExtMeterDia", "External meter diameter", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "YoungMod", "Young's modulus", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "TempCoeff", "Temperature coefficient", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "CalibPress", "Calibration pressure", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "CaliTemp", "Calibration temperature", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Pressure", "Pressure", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Temperature", "Temperature", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "VelocityResolution", "Velocity resolution", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Calibration", "Calibration", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Linearity", "Linearity", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Accuracy", "Accuracy", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Drift", "Drift", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Computation", "Computation", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Repeatability", "Repeatability", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "InstallEff", "Installation effects", 0, false, new UTScalar(), ScalarUnits.Scalar);

            //Condition test
            AddInput("Prerequisites", "P", "Meter pressure", 20, false, new UTPressureU(), PressureUUnits.bar);
            // U_P and U_T are the seventh and eighth terms of the volume budget; each is divided
            // by 2 and weighted by a numerically found sensitivity of qv.
            AddInput("Prerequisites", "U_P", "Uncertainty in meter pressure", 0.246271308206, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "T", "Meter temperature", 25, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "U_T", "Uncertainty in meter temperature", 0.400655712551, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "pl", "Density", 916, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_pl", "Uncertainty in line density", 0.492368696541, false, new UTDensity(), DensityUnits.Kgperm3);
            // The _Relative inputs are read only by MultipleMeterCalculation, which chains
            // relative uncertainties; BlockCalculations uses the absolute inputs U_pl, U_VCF,
            // U_ECF, UStdDensity, UVolCal and UMassCal instead.
            AddInput("Prerequisites", "U_pl_Relative", "Relative uncertainty in density (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            // VCF and ECF multiply the volume flow on the CalculatedDensity path, and their
            // uncertainties U_VCF and U_ECF become the second term of stages 3 and 4.
            AddInput("Prerequisites", "VCF", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Prerequisites", "U_VCF", "Uncertainty in VCF ", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Prerequisites", "U_VCF_Relative", "Relative uncertainty in VCF (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "ECF", 0, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddInput("Prerequisites", "U_ECF", "Uncertainty in ECF ", 0, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddInput("Prerequisites", "U_ECF_Relative", "Relative uncertainty in ECF (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            // CVvol, CVmass and StdDensity matter only on the MeasuredDensity path; a StdDensity
            // of 0 divides the mass flow by zero there, giving an infinite or NaN standard volume.
            AddInput("Prerequisites", "CVvol", "Calorific Value (Volumetric)", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "CVmass", "Calorific Value (Mass)", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            AddInput("Prerequisites", "UVolCal", "Uncertainty in volumetric calorific value", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "UMassCal", "Uncertainty in mass calorific value", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            AddInput("Prerequisites", "UVolCal_Relative", "Relative uncertainty in volumetric calorfic value", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "UMassCal_Relative", "Relative uncertainty in mass calorfic value", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "StdDensity", "Standard density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "UStdDensity", "Uncertainty in standard density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "URelativeStdDensity", "Relative Uncertainty in standard density", 0, false, new UTFactor(), FactorUnits.PerCent);
        }

        #endregion

        /// <summary>
        /// Values outside 5 to 10 inclusive are ignored without touching OptionValue or the inputs,
        /// so the input set always holds between 5 and 10 pairs. int.Parse throws a FormatException
        /// if the option value's text is not an integer.
        /// </summary>
        public void NoOfDataPointsOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _optionValue = int.Parse(GetOptionGroup("CalCorr").GetOption("DataPoints").Value.ToString());
            if (_optionValue < 5 || _optionValue > 10) return;
            OptionValue = _optionValue;
            DataPointsInput();
        }
        /// <summary>
        /// Resizes the calibration pairs from the current count of CalValue inputs; the StartsWith
        /// filter does not match UncCalValue ids, so each pair counts once. Going from 5 to 7 adds
        /// pairs 6 and 7; going from 8 to 6 removes pair 8, then pair 7. An equal count changes
        /// nothing, because the removal loop's condition is false from the start.
        /// </summary>
        private void DataPointsInput()
        {
            int i = Inputs.Where(x => x.Id.StartsWith("CalValue")).Count();
            var variableInputOption = GetOptionGroup("UncCalCorrection").GetOption("VariableWithFR");
            if (OptionValue > i)
            {
                for (int pos = i; pos < OptionValue; pos++)
                {
                    var iplus = pos + 1;
                    var newInput = AddInput(CalibrationValuesId, "CalValue" + iplus, iplus.ToString(), 1, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
                    // New pairs are linked to VariableWithFR here, because InitActivations links
                    // only the pairs that exist at start-up.
                    variableInputOption.Activates(newInput);
                    newInput = AddInput(UncCalibrationValuesId, "UncCalValue" + iplus, iplus.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
                    variableInputOption.Activates(newInput);
                }
            }
            else
            {
                for (int pos = i; pos > OptionValue; pos--)
                {
                    // Both series are removed under the same group names they were added with, so
                    // they shrink together and stay paired by position.
                    RemoveInput(UncCalibrationValuesId, "UncCalValue" + pos);
                    RemoveInput(CalibrationValuesId, "CalValue" + pos);
                }
            }
        }
        #region InitConstants

        /// <summary>
        /// Registers two constant temperatures, 443 K and 543 K, under the ids C1 and D1.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("C1", () => 443, false, new UTTemperature(), TemperatureUnits.Kelvin);
            AddConstant("D1", () => 543, false, new UTTemperature(), TemperatureUnits.Kelvin);

        }

        #endregion
        #region InitIntermediates

        protected override void InitIntermediates()
        {
            //None
        }

        #endregion

        #region InitOutputs

        /// <summary>
        /// Binds outputs to lambdas over BlockCalculations and MultipleMeterCalculation. Each
        /// lambda indexes a fresh result, so each evaluation reruns the whole chain, including
        /// nineteen GetC125Outputs calls: one for the nominal flow and two for each of the nine
        /// perturbed terms. For single-stream groups, index 3 is the value, 2 the standard absolute
        /// uncertainty, 0 the expanded absolute and 1 the expanded relative uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "VolumeFlow", "Volume flow rate", () => BlockCalculations()[0][3], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "ObVolStdAbs", "Volume absolute uncertainty", () => BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ObVolExpAbs", "Mass", () => BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ObVolExpRel", "Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            }
            );
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlow", "Mass", () => BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbs", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbs", "Mass", () => BlockCalculations()[1][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRel", "Mass", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            }
            );

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbs", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbs", "Standard volume", () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRel", "Standard volume", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            }
            );

            // The energy outputs are registered even when DisplayEnergy is false; that flag
            // affects only the tables.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "EnergyFlowRate", "Energy", () => BlockCalculations()[3][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbs", "Energy absolute uncertainty", () => BlockCalculations()[3][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbs", "Energy volume", () => BlockCalculations()[3][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRel", "Energy volume", () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
            }
            );
           
            
            //Multiple meter calc only
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolumeFlowMM", "Volume flow rate", () => MultipleMeterCalculation()[0][0], false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "ObVolExpAbsMM", "Mass", () => MultipleMeterCalculation()[0][1], false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "ObVolExpRelMM", "Mass", () => MultipleMeterCalculation()[0][2], false, new UTFactor(), FactorUnits.PerCent)
            });
            // The multiple-meter groups index MultipleMeterCalculation differently from the
            // single-stream ones: 0 is the value, 1 the expanded absolute and 2 the expanded
            // relative uncertainty, and they have no standard absolute output.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassFlowMM", "Mass", () => MultipleMeterCalculation()[1][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsMM", "Mass", () => MultipleMeterCalculation()[1][1], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelMM", "Mass", () => MultipleMeterCalculation()[1][2], false, new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdFlowRateMM", "Standard volume", () => MultipleMeterCalculation()[2][0], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdExpAbsMM", "Standard volume", () => MultipleMeterCalculation()[2][1], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdExpRelMM", "Standard volume", () => MultipleMeterCalculation()[2][2], false, new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyFlowRateMM", "Energy", () => MultipleMeterCalculation()[3][0], false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpAbsMM", "Energy volume", () => MultipleMeterCalculation()[3][1], false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpRelMM", "Energy volume", () => MultipleMeterCalculation()[3][2], false, new UTFactor(), FactorUnits.PerCent)
            });
        }

        #endregion

        #region InitActivations

        /// <summary>
        /// Links options to the inputs they enable: UserEntered enables all sixteen correlation
        /// inputs, Fixed enables U_cal, and VariableWithFR enables the data points group and the
        /// calibration pairs that exist at start-up. Pairs added later are linked in
        /// DataPointsInput instead.
        /// </summary>
        protected override void InitActivations()
        {
            var userenteredoption = GetOptionGroup("CorrelationCoeff").GetOption("UserEntered");
            userenteredoption.Activates(GetInput("IntMeterDia"));
            userenteredoption.Activates(GetInput("ExtMeterDia"));
            userenteredoption.Activates(GetInput("YoungMod"));
            userenteredoption.Activates(GetInput("TempCoeff"));
            userenteredoption.Activates(GetInput("CalibPress"));
            userenteredoption.Activates(GetInput("CaliTemp"));
            userenteredoption.Activates(GetInput("Pressure"));
            userenteredoption.Activates(GetInput("Temperature"));
            userenteredoption.Activates(GetInput("VelocityResolution"));
            userenteredoption.Activates(GetInput("Calibration"));
            userenteredoption.Activates(GetInput("Linearity"));
            userenteredoption.Activates(GetInput("Accuracy"));
            userenteredoption.Activates(GetInput("Drift"));
            userenteredoption.Activates(GetInput("Computation"));
            userenteredoption.Activates(GetInput("Repeatability"));
            userenteredoption.Activates(GetInput("InstallEff"));

            var fixedoption = GetOptionGroup("UncCalCorrection").GetOption("Fixed");
            fixedoption.Activates(GetInput("U_cal"));

            var variableoption = GetOptionGroup("UncCalCorrection").GetOption("VariableWithFR");
            variableoption.Activates(GetOptionGroup("CalCorr"));

            // Only pairs 1 to DataPoints exist when this runs, so the bound is the constant rather
            // than the current option value.
            for (int i = 0; i < DataPoints; i++)
            {
                var iplus = i + 1;
                variableoption.Activates(GetInput("UncCalValue" + iplus));
                variableoption.Activates(GetInput("CalValue" + iplus));
            }
            for (int i = 0; i < DataPoints; i++)
            {
                var iplus = i + 1;
                variableoption.Activates(GetInput("UncCalValue" + iplus));
                variableoption.Activates(GetInput("CalValue" + iplus));
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the absolute calibration uncertainty at flow qv. With VariableWithFR selected,
        /// the CalValue flow points, their UncCalValue values and qv go to
        /// CommonFunctions.m_linterp, and the result is multiplied by qv. Otherwise the single
        /// U_cal value is multiplied by qv, so U_cal 0.003 at qv 0.1 gives 0.0003. Both series are
        /// gathered in Inputs order and paired by position.
        /// </summary>
        private double Fun_Ucal(double qv)
        {
            var calvalues = new List<double>();
            foreach (var input in Inputs.Where(x => x.Id.StartsWith("CalValue")).ToList())
            {
                calvalues.Add((double)GetInput(input.Id).InputUnit);
            }
            var uncal_values = new List<double>();
            foreach (var input in Inputs.Where(x => x.Id.StartsWith("UncCalValue")).ToList())
            {
                uncal_values.Add((double)GetInput(input.Id).InputUnit);
            }
            if (GetOptionGroup("UncCalCorrection").GetOption("VariableWithFR").BoolValue)
            {
                return CommonFunctions.m_linterp(calvalues.ToArray(), uncal_values.ToArray(), qv) * qv;
            }
            else
            {
                return (double)GetInput("U_cal").InputUnit * qv;
            }
        }
        /// <summary>
        /// Computation Blocks
        /// </summary>
        private double[][] BlockCalculations()
        {
            // C125 run
            ConfigureC125();
            // Core of the single-stream calculation. ConfigureC125 has just copied the current
            // options and calibration entries into c125; this read then supplies qv and qm, and
            // the rest of the method builds the sixteen-term volume budget, combines it, and feeds
            // each stage's combined result into the next.
            double[] c125outputs = GetC125Outputs();
            // Element 0 is the volume flow and element 1 the mass flow; the remaining entries are
            // intermediates this method does not use.
            double qv = c125outputs[0];
            double qm = c125outputs[1];

            // U(Q)_cal;
            double unc_C_cal = Fun_Ucal(qv);
            // U(Q)_lin
            double unc_C_lin = (double)GetInput("U_lin").InputUnit * qv;

            // Band choice with qt 10 and qMin 5: qv 12 uses U_acc_pc·12, qv 7 uses U_acc_loPc·7
            // and qv 3 uses U_acc_minPc·5, so the lowest band is fixed at its value for qMin.
            // zerobias is added in every band. When qMin exceeds qt, as with the defaults 15 and
            // 10, the middle band is empty and every flow below qt takes the last branch.
            double unc_C_acc = 0;
            double qt = (double)GetInput("qt").InputUnit;
            double qmin = (double)GetInput("qMin").InputUnit;
            // Zero stability is a velocity; multiplying it by the bore area πDin²/4 gives a volume
            // flow offset. For Din 0.25 the area is about 0.0491, so Zs 0.001 adds about 4.91e-5.
            double zerobias = (double)GetInput("Zs").InputUnit* (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2) / 4);
            if (qv >= qt)
            {
                // U(Q)_acc_pc
                unc_C_acc = (double)GetInput("U_acc_pc").InputUnit * qv + zerobias;
            }
            else if (qt > qv && qv >= qmin)
            {
                // U(Q)_acc_loPc
                unc_C_acc = (double)GetInput("U_acc_loPc").InputUnit * qv + zerobias;
            }
            else
            {
                // U(Q)_acc_minPc
                unc_C_acc = (double)GetInput("U_acc_minPc").InputUnit * qmin + zerobias;
            }


            //U(Q)_d
            double unc_C_d = (double)GetInput("U_d").InputUnit * qv;
            //U(Q)_comp
            double unc_C_comp = (double)GetInput("U_comp").InputUnit * qv;
            //U(Q)_rep
            double unc_C_rep = (double)GetInput("U_rep").InputUnit * qv;
            //U(Q)_inst
            double unc_C_inst = (double)GetInput("U_inst").InputUnit * qv;

            // velolrvol mirrors the VelOrVol choice as 0 or 1 and reaches c125 through add_in.
            // velOrFlowrate is a velocity on both branches: with volflow selected the flow is
            // divided by the bore area, so volflow 0.5 with Din 0.25 gives about 10.19.
            double velolrvol = 0;
            double velOrFlowrate;
            if (GetInput("VelOrVol").Value == 0)
            {
                velolrvol = 0;
                velOrFlowrate = (double)GetInput("v").InputUnit;
            }
            else
            {
                velolrvol = 1;
                velOrFlowrate = (double)GetInput("volflow").InputUnit / (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2) / 4);
            }

            // Unc(ertainty) inputs for correlation
            double[] inp = {
                (double)GetInput("Din").InputUnit,
                (double)GetInput("Dex").InputUnit,
                (double)GetInput("E").InputUnit,
                (double)GetInput("TC").InputUnit,
                (double)GetInput("Pcal").InputUnit,
                (double)GetInput("Tcal").InputUnit,
                (double)GetInput("P").InputUnit,
                (double)GetInput("T").InputUnit,
                velOrFlowrate
            };

            // Non-Unc(ertainty) inputs for correlation
            double[] add_in = {
                (double)GetInput("v").InputUnit,
                (double)GetInput("vega").InputUnit,
                (double)GetInput("MF").InputUnit,
                velolrvol,
                (double)GetInput("volflow").InputUnit
            };

            // For any nonzero finite velOrFlowrate the ratio is 1 and zres equals v_res; when
            // velOrFlowrate is 0 the ratio, and so zres, is NaN.
            double zres = (double)GetInput("v_res").InputUnit * (velOrFlowrate / velOrFlowrate);

            
            // Unc(ertainty) inputs
            double[] unc_inp =
            {
                (double)GetInput("U_Din").InputUnit,
                (double)GetInput("U_Dex").InputUnit,
                (double)GetInput("U_E").InputUnit,
                (double)GetInput("U_TC").InputUnit,
                (double)GetInput("U_Pcal").InputUnit,
                (double)GetInput("U_Tcal").InputUnit,
                (double)GetInput("U_P").InputUnit,
                (double)GetInput("U_T").InputUnit,
                zres
            };


            // Volume budget order: entries 0 to 8 match inp and unc_inp (Din, Dex, E, TC, Pcal,
            // Tcal, P, T, flow term), and 9 to 15 are calibration, linearity, accuracy, drift,
            // computation, repeatability and installation, already in volume flow units. PD_Div1,
            // c1, MRC and the rows of UpdateInputTable follow this order, so a new term must go in
            // at the same position in each.
            m_unc1 = new double[]
            {
                unc_inp[0], 
                unc_inp[1], 
                unc_inp[2], 
                unc_inp[3], 
                unc_inp[4],
                unc_inp[5], 
                unc_inp[6], 
                unc_inp[7], 
                unc_inp[8], 
                unc_C_cal, 
                unc_C_lin, 
                unc_C_acc,
                unc_C_d, 
                unc_C_comp, 
                unc_C_rep, 
                unc_C_inst
            };

            //PD_Div(Sensitivity divider) for C125
            var PD_Div = new[]
            {
                Math.Sqrt(3.0), 
                Math.Sqrt(3.0), 
                2.0, 
                2.0, 
                2.0, 
                2.0, 
                2.0, 
                2.0, 
                Math.Sqrt(3.0)
            };

            //Dividers for calibration, linearity, accuracy, drift, computation, repeatability and installation
            var PD_Div_Meter = new[]
            {
                2.0,
                2.0,
                2.0,
                Math.Sqrt(3.0),
                2.0,
                2.0,
                Math.Sqrt(3.0)
            };

            // Divisors are √3 for terms treated as rectangular and 2 for normal ones, matching the
            // distribution labels UpdateInputTable prints; each term's standard uncertainty is
            // m_unc1[i] / PD_Div1[i].
            PD_Div1 = new[]
            {
                PD_Div[0], 
                PD_Div[1], 
                PD_Div[2], 
                PD_Div[3], 
                PD_Div[4], 
                PD_Div[5], 
                PD_Div[6], 
                PD_Div[7],
                PD_Div[8], 
                PD_Div_Meter[0], 
                PD_Div_Meter[1], 
                PD_Div_Meter[2], 
                PD_Div_Meter[3], 
                PD_Div_Meter[4], 
                PD_Div_Meter[5],
                PD_Div_Meter[6]
            };
            // Sensitivities of qv to the nine c125 terms, found numerically. unc_inp and PD_Div
            // set each step to that term's standard uncertainty; add_in carries values that are
            // passed to c125 unperturbed.
            var sensitivity = CalculateSensitivity(inp, unc_inp, PD_Div, add_in);
            // The seven meter terms were computed directly as volume flows, so each has a
            // sensitivity of 1.
            c1 = new[]
            {
                sensitivity[0], 
                sensitivity[1], 
                sensitivity[2],
                sensitivity[3], 
                sensitivity[4],
                sensitivity[5], 
                sensitivity[6], 
                sensitivity[7],
                sensitivity[8], 1, 
                1, 
                1, 
                1, 
                1,
                1, 
                1
            };


            //Combined uncertainty and Expanded uncertainty for volume flow
            double[] compabs_Unc = CommonFunctions.Fun_Comb_Unc(m_unc1, PD_Div1, c1, qv, (double)kfactor.InputUnit);
            // Element 0 of the volume result, which the outputs expose as the expanded absolute
            // uncertainty, seeds the mass stage; PD_Div2 then divides it by the KFactor value, so
            // that stage uses the standard uncertainty of qv.
            double unc_comb_Unc = compabs_Unc[0];

            //DISPLAY FOR INPUTS FOR MASS FLOW RATE 
            m_unc2 = new[] { unc_comb_Unc, (double)GetInput("U_pl").InputUnit };

            PD_Div2 = new[] { (double)kfactor.InputUnit, k005Factor };

            // qm = qv·pl, so the sensitivities are pl for the qv term and qv for the density term:
            // with qv 0.1 and pl 916 they are 916 and 0.1.
            c2 = Sens_qm(qv, (double)GetInput("pl").InputUnit);

            // The mass flow qm from c125 is passed as this stage's value, while c2 is built from
            // qv and the pl input.
            var compabs_Unc5 = CommonFunctions.Fun_Comb_Unc(m_unc2, PD_Div2, c2, qm, (double)kfactor.InputUnit);
            //combined uncertainty and expanded uncertainty for mass flow
            double unc_comb_Unc5 = compabs_Unc5[0];

            //DISPLAY FOR INPUTS FOR STANDARD VOLUME
            double qs = 0;
            // unc_std_q3 holds the energy flow value, not an uncertainty. fun_comb_Unc4 and
            // fun_comb_Unc6 are assigned on every branch below, so neither is null when the result
            // is built.
            double unc_std_q3 = 0;
            double[] fun_comb_Unc4 = null;
            double[] fun_comb_Unc6 = null;
            // CalculatedDensity path: standard volume is qv·VCF and energy is qv·ECF, both seeded
            // with qv's uncertainty. The other path builds standard volume from qm and energy from
            // either qs or qm.
            if (GetOptionGroup("Module").GetOption("CalculatedDensity").BoolValue)
            {
                // With VCF 0.98 and qv 0.1, qs is 0.098 and c3 is {0.98, 0.1}.
                qs = qv * (double)GetInput("VCF").InputUnit;

                m_unc3 = new[] { unc_comb_Unc, (double)GetInput("U_VCF").InputUnit };

                PD_Div3 = new[] { (double)kfactor.InputUnit, k007Factor };
               
                c3 = new[] { (double)GetInput("VCF").InputUnit, qv };

                fun_comb_Unc4 = CommonFunctions.Fun_Comb_Unc(m_unc3, PD_Div3, c3, qs, (double)kfactor.InputUnit);

                // Energy here is computed from qv and ECF directly rather than from qs, so VCF and
                // its uncertainty do not enter the energy stage.
                unc_std_q3 = qv * (double)GetInput("ECF").InputUnit;

                m_unc4 = new[] { unc_comb_Unc, (double)GetInput("U_ECF").InputUnit };

                PD_Div4 = new[] { (double)kfactor.InputUnit, k010Factor };

                c4 = Sens_qe(qv, (double)GetInput("ECF").InputUnit);

                fun_comb_Unc6 = CommonFunctions.Fun_Comb_Unc(m_unc4, PD_Div4, c4, unc_std_q3, (double)kfactor.InputUnit);                
            }
            else
            {
                // Standard volume from mass: qs = qm/ps, so qm 91.6 over ps 0.8 gives 114.5. The
                // mass stage's element 0 seeds m_unc3 here, so the density uncertainty carries
                // into this stage.
                double ps = (double)GetInput("StdDensity").InputUnit;
                qs = qm / ps;
                m_unc3 = new[] { unc_comb_Unc5, (double)GetInput("UStdDensity").InputUnit };

                PD_Div3 = new[] { (double)kfactor.InputUnit, k007Factor };

                // Sens_qs_md gives 1/ps and qm/ps²; for qm 91.6 and ps 0.8 these are 1.25 and
                // 143.125.
                c3 = Sens_qs_md(qm, ps);

                fun_comb_Unc4 = CommonFunctions.Fun_Comb_Unc(m_unc3, PD_Div3, c3, qs, (double)kfactor.InputUnit);
                // Element 0 of the standard volume result seeds the volumetric energy stage below.
                double unc_comb_Unc4 = fun_comb_Unc4[0];

                // Vol: energy = qs·CVvol, seeded with qs's uncertainty. Mass: energy = qm·CVmass,
                // seeded with qm's uncertainty. On both branches Sens_qe returns the calorific
                // value as the flow's sensitivity and the flow as the calorific value's
                // sensitivity.
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    double valvol = (double)GetInput("CVvol").InputUnit;
                    unc_std_q3 = qs * valvol;

                    m_unc4 = new[] { unc_comb_Unc4, (double)GetInput("UVolCal").InputUnit };
                    PD_Div4 = new[] { (double)kfactor.InputUnit, k010Factor };                    
                    c4 = Sens_qe(qs, valvol);
                    fun_comb_Unc6 = CommonFunctions.Fun_Comb_Unc(m_unc4, PD_Div4, c4, unc_std_q3, (double)kfactor.InputUnit);
                }
                else
                {
                    double valMass = (double)GetInput("CVmass").InputUnit;
                    unc_std_q3 = qm * valMass;
                    m_unc4 = new[] { unc_comb_Unc5, (double)GetInput("UMassCal").InputUnit };
                    PD_Div4 = new[] { (double)kfactor.InputUnit, k010Factor };                    
                    c4 = Sens_qe(qm, valMass);
                    fun_comb_Unc6 = CommonFunctions.Fun_Comb_Unc(m_unc4, PD_Div4, c4, unc_std_q3, (double)kfactor.InputUnit);
                }
            }
            // Arrays 0 to 3 are the volume, mass, standard volume and energy results, each as the
            // three Fun_Comb_Unc elements followed by the value. Arrays 4 to 15 are the m_unc,
            // PD_Div and c triples of stages 1 to 4, which UpdateInputTable reads as block[4] to
            // block[15]. They are the same array objects as the fields, not copies.
            return new[]{
                //Volume flow rate
                new[] 
                {
                    compabs_Unc[0],
                    compabs_Unc[1],
                    compabs_Unc[2],
                    qv
                },
                //Mass flow temp
                new[] 
                {
                    compabs_Unc5[0],
                    compabs_Unc5[1],
                    compabs_Unc5[2],
                    qm
                },
                new[] 
                {
                    fun_comb_Unc4[0],
                    fun_comb_Unc4[1],
                    fun_comb_Unc4[2],
                    qs
                },
                //Energy flow temp
                new[] 
                {
                    fun_comb_Unc6[0],
                    fun_comb_Unc6[1],
                    fun_comb_Unc6[2],
                    unc_std_q3
                },
                m_unc1,
                PD_Div1,
                c1,
                m_unc2,
                PD_Div2,
                c2,
                m_unc3,
                PD_Div3,
                c3,
                m_unc4,
                PD_Div4,
                c4
            };
        }

        /// <summary>
        /// Returns one correlation coefficient per volume budget term, in m_unc1 order. The
        /// built-in values apply unless UserEntered is selected, in which case all sixteen are
        /// replaced by the user inputs.
        /// </summary>
        private double[] MRC()
        {
            // define multiple meter correlation coefficients
            var retValue = new[] {
                    //Typical pairwise correlation coefficients
                    1.0,	// "IntMeterDia"
                    1.0,	// "ExtMeterDia"
                    1.0,	// "YoungMod"
                    1.0,	// "TempCoeff"
                    1.0,	// "CalibPress"
                    1.0,	// "CaliTemp"
                    0.0,	// "Pressure"
                    0.0,	// "Temperature"
                    1.0,	// "VelocityResolution"
                    0.5,	// "Calibration"
                    0.0,	// "Linearity"
                    0.0,	// "Accuracy"
                    0.5,	// "Drift"
                    0.0,	// "Computation"
                    0.0,	// "Repeatability"
                    0.0     // "InstallEff"
            };

            if (GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue)
            {
                retValue[0] = (double)GetInput("IntMeterDia").InputUnit;//Internal meter diameter
                retValue[1] = (double)GetInput("ExtMeterDia").InputUnit;//external meter diameter
                retValue[2] = (double)GetInput("YoungMod").InputUnit; // youngs modulus
                retValue[3] = (double)GetInput("TempCoeff").InputUnit;//Temp coefficient
                retValue[4] = (double)GetInput("CalibPress").InputUnit;//calibration pressure
                retValue[5] = (double)GetInput("CaliTemp").InputUnit;//calibration temp
                retValue[6] = (double)GetInput("Pressure").InputUnit; //pressure
                retValue[7] = (double)GetInput("Temperature").InputUnit; //temp
                retValue[8] = (double)GetInput("VelocityResolution").InputUnit;//velocity resolution
                retValue[9] = (double)GetInput("Calibration").InputUnit; //calibration
                retValue[10] = (double)GetInput("Linearity").InputUnit; //linearity
                retValue[11] = (double)GetInput("Accuracy").InputUnit; //accuracy
                retValue[12] = (double)GetInput("Drift").InputUnit;//drift
                retValue[13] = (double)GetInput("Computation").InputUnit; //computation
                retValue[14] = (double)GetInput("Repeatability").InputUnit;//repeatability
                retValue[15] = (double)GetInput("InstallEff").InputUnit; //installeffects
            }
            return retValue;
        }

        /// <summary>
        /// Combines NM identical parallel meters. The total volume flow is the single-meter
        /// VolumeFlow output times NM, and its uncertainty comes from Multi_Met over the stage 1
        /// fields with MRC's coefficients. Later stages chain relative uncertainties by
        /// root-sum-square rather than through sensitivities, which is why they read the _Relative
        /// inputs.
        /// </summary>
        private double[][] MultipleMeterCalculation()
        {
            // The coverage factor is fixed at 2 for this calculation, independent of the KFactor
            // input.
            double k = 2;
            double NM = (double)GetInput("NM").InputUnit;
            // With NM 2 and a single-meter flow of 0.1, the total is 0.2.
            double measurerand = (double)GetOutput("VolumeFlow").OutputUnit * NM;

            // m_unc1, PD_Div1 and c1 are assigned only in BlockCalculations; until it has run they
            // are null and Multi_Met throws on munc.Length.
            var temp = Multi_Met(k, NM, m_unc1, PD_Div1, c1, MRC(), measurerand);
            var unc_q1 = temp[0];
            var unc_rel1 = temp[1];

            var pl_rel_unc = (double)GetInput("U_pl_Relative").InputUnit;
            double pl = (double)GetInput("pl").InputUnit;
            double qm = measurerand * pl;
            // Relative uncertainties of a product add in quadrature: unc_rel1 0.004 with
            // pl_rel_unc 0.003 gives 0.005, which is then multiplied by qm for the absolute value.
            double unc_qm = Math.Sqrt(Math.Pow(unc_rel1, 2) + Math.Pow(pl_rel_unc, 2));
            double unc_qm_temp = qm * unc_qm;

            // STD
            var vcf = (double)GetInput("VCF").InputUnit;
            var vcf_rel_unc = (double)GetInput("U_VCF_Relative").InputUnit;
            double qs = 0;
            double rel_unc_qs = 0;
            double unc_qs_temp = 0;
            // mass
            var sden = (double)GetInput("StdDensity").InputUnit;
            var sden_rel_unc = (double)GetInput("URelativeStdDensity").InputUnit;
            // EC
            var ec = (double)GetInput("ECF").InputUnit;
            var ec_rel_unc = (double)GetInput("U_ECF_Relative").InputUnit;
            double qe = 0;
            double unc_qe = 0;
            double unc_qe_temp = 0;

            // Same branch choice as BlockCalculations, but each stage inherits the relative
            // uncertainty of its source: qs takes unc_rel1 here, or unc_qm when derived from mass,
            // and energy takes that of the flow it multiplies.
            if (GetOptionGroup("Module").GetOption("CalculatedDensity").BoolValue)
            {
                qs = measurerand * vcf;
                rel_unc_qs = Math.Sqrt(Math.Pow(unc_rel1, 2) + Math.Pow(vcf_rel_unc, 2));
                unc_qs_temp = qs * rel_unc_qs;
                qe = measurerand * ec;

                unc_qe = Math.Sqrt(Math.Pow(unc_rel1, 2) + Math.Pow(ec_rel_unc, 2));
                unc_qe_temp = qe * unc_qe;
            }

            else
            {
                // A quotient's relative uncertainties add in quadrature just as a product's do, so
                // unc_qm and sden_rel_unc combine the same way.
                qs = qm / sden;
                rel_unc_qs = Math.Sqrt(Math.Pow(unc_qm, 2) + Math.Pow(sden_rel_unc, 2));
                unc_qs_temp = qs * rel_unc_qs;

                var volCV = (double)GetInput("CVvol").InputUnit;
                var volCV_rel_unc = (double)GetInput("UVolCal_Relative").InputUnit;
                var massCV = (double)GetInput("CVmass").InputUnit;
                var massCV_rel_unc = (double)GetInput("UMassCal_Relative").InputUnit;

                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    qe = qs * volCV;
                    unc_qe = Math.Sqrt(Math.Pow(rel_unc_qs, 2) + Math.Pow(volCV_rel_unc, 2));
                    unc_qe_temp = qe * unc_qe;
                }
                else
                {
                    qe = qm * massCV;
                    unc_qe = Math.Sqrt(Math.Pow(unc_qm, 2) + Math.Pow(massCV_rel_unc, 2));
                    unc_qe_temp = qe * unc_qe;
                }
            }
            // Each row is value, expanded absolute and relative uncertainty, in the order volume,
            // mass, standard volume and energy, matching the output bindings.
            return new[]
            {
                new[]{measurerand,unc_q1,unc_rel1},
                new[]{qm,unc_qm_temp,unc_qm},
                new[]{qs,unc_qs_temp,rel_unc_qs},
                new[]{qe,unc_qe_temp,unc_qe}
            };
        }
        /// <summary>
        /// Combines per-meter budget terms for NM meters. For each term with standard contribution
        /// a = c·munc/pdDiv it adds NM·a² + r·((NM·a)² − NM·a²), so r 0 gives NM·a² (independent)
        /// and r 1 gives (NM·a)² (fully correlated). With NM 2 and a 1, r 0 adds 2 and r 1 adds 4.
        /// Returns k·√sum, that divided by measurerand, and √sum.
        /// </summary>
        private double[] Multi_Met(double k, double NM, double[] munc, double[] pdDiv, double[] c, double[] MRC, double measurerand)
        {
            // munc sets the term count; pdDiv, c and MRC are indexed at the same positions, so
            // each needs at least n entries.
            int n = munc.Length;
            double[] _unc_temp = new double[n];
            for (int i = 0; i < n; i++)
            {
                _unc_temp[i] = munc[i] / pdDiv[i];
            }

            double powTemp = 0;
            for (int i = 0; i < _unc_temp.Length; i++)
            {
                powTemp += NM * Math.Pow(c[i] * _unc_temp[i], 2) + MRC[i] * (Math.Pow(NM * c[i] * _unc_temp[i], 2) - NM * Math.Pow(c[i] * _unc_temp[i], 2));
            }

            double sqrtPowTemp = Math.Sqrt(powTemp);

            double unc_q1 = k * sqrtPowTemp;
            // A measurerand of 0 makes the relative uncertainty infinite or NaN.
            double unc_rel1 = unc_q1 / measurerand;
            return new[] { unc_q1, unc_rel1, sqrtPowTemp };
        }
        /// <summary>
        /// Evaluates c125's volume flow for one perturbed term vector, unpacking x in the inp order
        /// of BlockCalculations. x[8] is written as c125's flow velocity, and density is passed as
        /// null so GetC125Outputs reads pl from this calculation's inputs. Only element 0 is
        /// returned, so every sensitivity found with this is a sensitivity of qv.
        /// </summary>
        private double MainC125Function(double[] x, double[] add_in)
        {
            var Din = x[0];
            var Dex = x[1];
            var E = x[2];
            var TC = x[3];
            var Pcal = x[4];
            var Tcal = x[5];
            var P = x[6];
            var T = x[7];
            var flowrate = x[8];


            var vega = add_in[1];
            var MF = add_in[2];
            var velorvol = add_in[3];
            var vol = add_in[4];

            return GetC125Outputs(Din, Dex, MF, Pcal, Tcal, TC, E, vega, flowrate, P, T, null, vol, velorvol)[0];
        }

        /// <summary>
        /// Writes each argument into the matching c125 input, or this calculation's own input when
        /// the argument is null, then reads back c125's intermediates and outputs. Arguments are
        /// object and unboxed with (double), so a boxed int or other non-double type throws
        /// InvalidCastException. The result order is qv, qm, CorrFactor, TempCorr, PressureCorr,
        /// SCF, CalCVFR, PandTCVFR, FlowVelocity, CFact, y, and callers index into that order.
        /// </summary>
        private double[] GetC125Outputs(object Din = null, object Dex = null, object MF = null, object Pcal = null, object Tcal = null, object TC = null, object E = null, object vega = null, object v = null, object P = null, object T = null, object pl = null, object volflow = null, object velorvol = null)
        {
            //Inits
            c125.GetInput("InitDiam").Value = Din != null?(double)Din:(double)GetInput("Din").InputUnit;
            c125.GetInput("ExtDiam").Value = Dex != null ? (double)Dex : (double)GetInput("Dex").InputUnit;
            c125.GetInput("MeterFactor").Value = MF != null ? (double)MF : (double)GetInput("MF").InputUnit;
            c125.GetInput("CalPressure").Value = Pcal != null ? (double)Pcal : (double)GetInput("Pcal").InputUnit;
            c125.GetInput("CalTemp").Value = Tcal != null ? (double)Tcal : (double)GetInput("Tcal").InputUnit;
            c125.GetInput("TempCo").Value = TC != null ? (double)TC : (double)GetInput("TC").InputUnit;
            c125.GetInput("YoungMod").Value = E != null ? (double)E : (double)GetInput("E").InputUnit;
            c125.GetInput("Poisson").Value = vega != null ? (double)vega : (double)GetInput("vega").InputUnit;
            c125.GetInput("FlowVelocity").Value = v != null ? (double)v : (double)GetInput("v").InputUnit;
            c125.GetInput("UncorrectedVolumeFlowrate").Value = volflow != null ? (double)volflow : (double)GetInput("volflow").InputUnit;
            // A non-null velorvol replaces the VelOrVol value that ConfigureC125 wrote just
            // before.
            c125.GetInput("VelOrVol").Value = velorvol != null ? (double)velorvol : (double)GetInput("VelOrVol").InputUnit;
            c125.GetInput("Pressure").Value = P != null ? (double)P : (double)GetInput("P").InputUnit;
            c125.GetInput("Temp").Value = T != null ? (double)T : (double)GetInput("T").InputUnit;
            c125.GetInput("Density").Value = pl != null ? (double)pl : (double)GetInput("pl").InputUnit;

            // All fourteen writes come before the first read, so each value read here follows the
            // inputs set in this call.
            double CorrFactor = (double)c125.GetIntermediate("C125CorrFactor").OutputUnit;
            double TempCorr = (double)c125.GetIntermediate("TempCorr").OutputUnit;
            double PressureCorr = (double)c125.GetIntermediate("PressureCorr").OutputUnit;
            double SCF = (double)c125.GetIntermediate("SCF").OutputUnit;
            double CalCVFR = (double)c125.GetIntermediate("CalibrationCVFR").OutputUnit;
            double PandTCVFR = (double)c125.GetIntermediate("PandTCVFR").OutputUnit;
            double FlowVelocity = (double)c125.GetIntermediate("FlowVelocity").OutputUnit;
            double CFact = (double)c125.GetIntermediate("CFact").OutputUnit;

            double y = (double) c125.GetOutput("y").OutputUnit;
            double qv = (double) c125.GetOutput("Flowrate").OutputUnit;
            double qm = (double) c125.GetOutput("Mass").OutputUnit;

            return new[]{qv, qm, CorrFactor, TempCorr, PressureCorr, SCF, CalCVFR, PandTCVFR, FlowVelocity, CFact, y
                };
        }

        /// <summary>
        /// Copies the user's option choices and calibration table into c125 ahead of a c125 run.
        /// For CorrType, InterpOn and InterpOn2 only the selected option is written, set to true,
        /// under the same id in c125's group.
        /// </summary>
        private void ConfigureC125()
        {
            //Options
            c125.GetOptionGroup("CalCorr").GetOption("DataPoints").Value = GetOptionGroup("CalCorr").GetOption("DataPoints").Value;

            // FirstOrDefault yields null when no option in the group is true, and option.Id then
            // throws NullReferenceException.
            var option = GetOptionGroup("CorrType").Options.Where(x => x.BoolValue).FirstOrDefault();
            c125.GetOptionGroup("CorrType").GetOption(option.Id).Value = true;

            option = GetOptionGroup("InterpOn").Options.Where(x => x.BoolValue).FirstOrDefault();
            c125.GetOptionGroup("InterpOn").GetOption(option.Id).Value = true;

            option = GetOptionGroup("InterpOn2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c125.GetOptionGroup("InterpOn2").GetOption(option.Id).Value = true;

            //Inputs
            c125.GetInput("VelOrVol").Value = GetInput("VelOrVol").Value;
            // optionvalue counts this calculation's calibration pairs and c125optionvalue c125's;
            // the table is copied only when both equal OptionValue, so while OptionValue is still
            // 0 nothing is copied.
            var optionvalue = Inputs.Count(x => x.Id.StartsWith("CalValue"));

            var c125optionvalue = c125.Inputs.Count(x => x.Id.StartsWith("CalValue"));

            if (OptionValue == optionvalue && OptionValue == c125optionvalue)
            {
                // Copies six series per point, CalValue, CorrFactor, CorrValue, ErrorValue,
                // ActualError and ReadingError, for points 1 to OptionValue. Units is set before
                // Value for each entry, so each value is paired with the source input's SI unit.
                for (int pos = 0; pos < OptionValue; pos++)
                {
                    var temp = pos + 1;
                    c125.GetInput("CalValue" + temp).Units = GetInput("CalValue" + temp).GetSiUnit();
                    c125.GetInput("CalValue" + temp).Value = (double)GetInput("CalValue" + temp).InputUnit;

                    c125.GetInput("CorrFactor" + temp).Units = GetInput("CorrFactor" + temp).GetSiUnit();
                    c125.GetInput("CorrFactor" + temp).Value = (double)GetInput("CorrFactor" + temp).InputUnit;

                    c125.GetInput("CorrValue" + temp).Units = GetInput("CorrValue" + temp).GetSiUnit();
                    c125.GetInput("CorrValue" + temp).Value = (double)GetInput("CorrValue" + temp).InputUnit;

                    c125.GetInput("ErrorValue" + temp).Units = GetInput("ErrorValue" + temp).GetSiUnit();
                    c125.GetInput("ErrorValue" + temp).Value = (double)GetInput("ErrorValue" + temp).InputUnit;

                    c125.GetInput("ActualError" + temp).Units = GetInput("ActualError" + temp).GetSiUnit();
                    c125.GetInput("ActualError" + temp).Value = (double)GetInput("ActualError" + temp).InputUnit;

                    c125.GetInput("ReadingError" + temp).Units = GetInput("ReadingError" + temp).GetSiUnit();
                    c125.GetInput("ReadingError" + temp).Value = (double)GetInput("ReadingError" + temp).InputUnit;
                }
            }
        }

        /// <summary>
        /// Runs ConfigureC125 and c125 and returns the nine entries after qv and qm, CorrFactor
        /// through y, in GetC125Outputs order.
        /// </summary>
        private double[] GetC125Intermediates()
        {
            ConfigureC125();
            double[] temp = GetC125Outputs();
            return new[] { temp[2], temp[3], temp[4], temp[5], temp[6], temp[7], temp[8], temp[9], temp[10] };
        }

        /// <summary>
        /// Central-difference sensitivities of qv to each term. The step for term i is its standard
        /// uncertainty ucp = m_unc[i]/PD_Div[i]; c125 is evaluated with the term lowered and then
        /// raised by ucp, and the slope is (high − low)/(2·ucp). With value 10, uncertainty 0.2 and
        /// divisor 2, the step is 0.1 and the slope is (f(10.1) − f(9.9))/0.2.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in)
        {
            // inp_temp is the same array as inp, so the caller's inp changes during the loop; each
            // pass ends by setting term i to (x + ucp) − ucp, the nominal value up to rounding, so
            // only one term is off-nominal at a time.
            var inp_temp = inp;
            var m_unc_temp = m_unc;
            var ucp = new double[inp.Length];
            var ucm = new double[inp.Length];
            var imp_m = new double[inp.Length];
            var imp_p = new double[inp.Length];
            var js = new double[inp.Length];
            var dQ_p = new double[inp.Length];

            for (int i = 0; i < inp.Length; i++)
            {
                // ucp is the step, ucm the raised value and imp_m the lowered value of term i.
                ucp[i] = m_unc_temp[i] / PD_Div[i];
                ucm[i] = inp_temp[i] + ucp[i];
                imp_m[i] = inp_temp[i] - ucp[i];
                inp_temp[i] = imp_m[i];
                // imp_p receives the result at x − ucp and js the result at x + ucp.
                imp_p[i] = MainC125Function(inp_temp, add_in);
                inp_temp[i] = ucm[i];
                js[i] = MainC125Function(inp_temp, add_in);
                dQ_p[i] = 0;
                // A zero uncertainty gives a zero step, so the slope stays 0 rather than dividing
                // by zero; both c125 evaluations above still run.
                if (m_unc_temp[i] != 0)
                {
                    dQ_p[i] = (js[i] - imp_p[i]) / (2 * ucp[i]);
                }
                inp_temp[i] = inp_temp[i] - ucp[i];
            }
            return dQ_p;
        }


        /// <summary>
        /// Builds the uncertainty budget tables from a fresh BlockCalculations run and stores them
        /// in InputTables. The volume table has one row per m_unc1 term, a blank row and a
        /// √Σ(ci·ui)² total; the mass, standard volume and energy tables have two terms each. Term
        /// rows show symbol, description, uncertainty, distribution, divisor, standard uncertainty
        /// u, sensitivity c and contribution c·u.
        /// </summary>
        internal void UpdateInputTable()
        {
            DataRow dr;
            var block = BlockCalculations();
            // Unit labels are appended after a newline to the printed numbers; they only label the
            // values as they come from BlockCalculations and do no conversion.
            string lenUnit = Environment.NewLine + EnumHelper.GetDescription(LengthUnits.m);
            string presUnit = Environment.NewLine + EnumHelper.GetDescription(PressureUUnits.Pa);
            string perTempUnit = Environment.NewLine + EnumHelper.GetDescription(PerTemperatureUnits.Celcius);
            string tempUnit = Environment.NewLine + EnumHelper.GetDescription(TemperatureUnits.Celcius);
            string qvUnit = Environment.NewLine + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            string qsUnit = Environment.NewLine + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            string qmUnit = Environment.NewLine + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            string qeUnit = Environment.NewLine + EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);
            string velUnit = Environment.NewLine + EnumHelper.GetDescription(VelocityUnits.MetresPerSec);

            // temp accumulates the squared contributions (c·u)² of the table being built and is
            // reset before each table, so contributions of 3 and 4 give a total of √25 = 5.
            double temp = 0;
            var m_unc = block[4];
            var PD_Div = block[5];
            var sensitivity = block[6];
            DataTable dt;
            // Single-stream layout; ParallelStreams uses the multiple-meter layout, which puts the
            // MRC coefficient in column 2 and shifts the remaining columns right by one.
            if (!GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue)
            {
                dt = CommonFunctions.CreateInputTableAndColumns();
                //Din
                dr = dt.NewRow();
                dr[0] = "U(Din)";
                dr[1] = "Internal meter diameter";
                dr[2] = m_unc[0].ToString() + lenUnit;
                dr[3] = "Rectangular";
                dr[4] = PD_Div[0];
                dr[5] = (m_unc[0] / PD_Div[0]).ToString() + lenUnit;
                dr[6] = sensitivity[0];
                dr[7] = (m_unc[0] / PD_Div[0] * sensitivity[0]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[0] / PD_Div[0] * sensitivity[0]), 2);
                //Dex
                dr = dt.NewRow();
                dr[0] = "U(Dex)";
                dr[1] = "External meter diameter";
                dr[2] = m_unc[1].ToString() + lenUnit;
                dr[3] = "Rectangular";
                dr[4] = PD_Div[1];
                dr[5] = (m_unc[1] / PD_Div[1]).ToString() + lenUnit;
                dr[6] = sensitivity[1];
                dr[7] = (m_unc[1] / PD_Div[1] * sensitivity[1]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[1] / PD_Div[1] * sensitivity[1]), 2);
                //E
                dr = dt.NewRow();
                dr[0] = "U(E)";
                dr[1] = "Young's modulus";
                dr[2] = m_unc[2].ToString() + presUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[2];
                dr[5] = (m_unc[2] / PD_Div[2]).ToString() + presUnit;
                dr[6] = sensitivity[2];
                dr[7] = (m_unc[2] / PD_Div[2] * sensitivity[2]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[2] / PD_Div[2] * sensitivity[2]), 2);
                //TC
                dr = dt.NewRow();
                dr[0] = "U(TC)";
                dr[1] = "Temperature coefficient";
                dr[2] = m_unc[3].ToString() + perTempUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[3];
                dr[5] = (m_unc[3] / PD_Div[3]).ToString() + perTempUnit;
                dr[6] = sensitivity[3];
                dr[7] = (m_unc[3] / PD_Div[3] * sensitivity[3]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[3] / PD_Div[3] * sensitivity[3]), 2);
                //Pcal
                dr = dt.NewRow();
                dr[0] = "U(Pcal)";
                dr[1] = "Calibration pressure";
                dr[2] = m_unc[4].ToString() + presUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[4];
                dr[5] = (m_unc[4] / PD_Div[4]).ToString() + presUnit;
                dr[6] = sensitivity[4];
                dr[7] = (m_unc[4] / PD_Div[4] * sensitivity[4]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[4] / PD_Div[4] * sensitivity[4]), 2);
                //Tcal
                dr = dt.NewRow();
                dr[0] = "U(Tcal)";
                dr[1] = "Calibration temperature";
                dr[2] = m_unc[5].ToString() + tempUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[5];
                dr[5] = (m_unc[5] / PD_Div[5]).ToString() + tempUnit;
                dr[6] = sensitivity[5];
                dr[7] = (m_unc[5] / PD_Div[5] * sensitivity[5]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[5] / PD_Div[5] * sensitivity[5]), 2);
                //P
                dr = dt.NewRow();
                dr[0] = "U(press)";
                dr[1] = "Pressure";
                dr[2] = m_unc[6].ToString() + presUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[6];
                dr[5] = (m_unc[6] / PD_Div[6]).ToString() + presUnit;
                dr[6] = sensitivity[6];
                dr[7] = (m_unc[6] / PD_Div[6] * sensitivity[6]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[6] / PD_Div[6] * sensitivity[6]), 2);
                //T
                dr = dt.NewRow();
                dr[0] = "U(temp)";
                dr[1] = "Temperature";
                dr[2] = m_unc[7].ToString() + tempUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[7];
                dr[5] = (m_unc[7] / PD_Div[7]).ToString() + tempUnit;
                dr[6] = sensitivity[7];
                dr[7] = (m_unc[7] / PD_Div[7] * sensitivity[7]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[7] / PD_Div[7] * sensitivity[7]), 2);
                //v
                dr = dt.NewRow();
                dr[0] = "U(res)";
                dr[1] = "Velocity resolution";
                dr[2] = m_unc[8].ToString() + velUnit;
                dr[3] = "Rectangular";
                dr[4] = PD_Div[8];
                dr[5] = (m_unc[8] / PD_Div[8]).ToString() + velUnit;
                dr[6] = sensitivity[8];
                dr[7] = (m_unc[8] / PD_Div[8] * sensitivity[8]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[8] / PD_Div[8] * sensitivity[8]), 2);
                //Ucal
                dr = dt.NewRow();
                dr[0] = "U(cal)";
                dr[1] = "Calibration";
                dr[2] = m_unc[9].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[9];
                dr[5] = (m_unc[9] / PD_Div[9]).ToString() + qvUnit;
                dr[6] = sensitivity[9];
                dr[7] = (m_unc[9] / PD_Div[9] * sensitivity[9]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[9] / PD_Div[9] * sensitivity[9]), 2);
                //Ulin
                dr = dt.NewRow();
                dr[0] = "U(lin)";
                dr[1] = "Linearity";
                dr[2] = m_unc[10].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[10];
                dr[5] = (m_unc[10] / PD_Div[10]).ToString() + qvUnit;
                dr[6] = sensitivity[10];
                dr[7] = (m_unc[10] / PD_Div[10] * sensitivity[10]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[10] / PD_Div[10] * sensitivity[10]), 2);
                //Uacc
                dr = dt.NewRow();
                dr[0] = "U(acc)";
                dr[1] = "Accuracy";
                dr[2] = m_unc[11].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[11];
                dr[5] = (m_unc[11] / PD_Div[11]).ToString() + qvUnit;
                dr[6] = sensitivity[11];
                dr[7] = (m_unc[11] / PD_Div[11] * sensitivity[11]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[11] / PD_Div[11] * sensitivity[11]), 2);
                //Ud
                dr = dt.NewRow();
                dr[0] = "U(d)";
                dr[1] = "Drift";
                dr[2] = m_unc[12].ToString() + qvUnit;
                dr[3] = "Rectangular";
                dr[4] = PD_Div[12];
                dr[5] = (m_unc[12] / PD_Div[12]).ToString() + qvUnit;
                dr[6] = sensitivity[12];
                dr[7] = (m_unc[12] / PD_Div[12] * sensitivity[12]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[12] / PD_Div[12] * sensitivity[12]), 2);
                //Ucomp
                dr = dt.NewRow();
                dr[0] = "U(comp)";
                dr[1] = "Computation uncertainty";
                dr[2] = m_unc[13].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[13];
                dr[5] = (m_unc[13] / PD_Div[13]).ToString() + qvUnit;
                dr[6] = sensitivity[13];
                dr[7] = (m_unc[13] / PD_Div[13] * sensitivity[13]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[13] / PD_Div[13] * sensitivity[13]), 2);
                //Urep
                dr = dt.NewRow();
                dr[0] = "U(rep)";
                dr[1] = "Repeatability";
                dr[2] = m_unc[14].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div[14];
                dr[5] = (m_unc[14] / PD_Div[14]).ToString() + qvUnit;
                dr[6] = sensitivity[14];
                dr[7] = (m_unc[14] / PD_Div[14] * sensitivity[14]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[14] / PD_Div[14] * sensitivity[14]), 2);
                //Uinst
                dr = dt.NewRow();
                dr[0] = "U(inst)";
                dr[1] = "Installation effects";
                dr[2] = m_unc[15].ToString() + qvUnit;
                dr[3] = "Rectangular";
                dr[4] = PD_Div[15];
                dr[5] = (m_unc[15] / PD_Div[15]).ToString() + qvUnit;
                dr[6] = sensitivity[14];
                dr[7] = (m_unc[15] / PD_Div[15] * sensitivity[15]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[15] / PD_Div[15] * sensitivity[15]), 2);
                //Unc bkanker
                dr = dt.NewRow();
                // A blank row separates the term rows from the total row.
                dt.Rows.Add(dr);
                //Sum temp
                dr = dt.NewRow();
                // The total sits in the sensitivity and contribution columns so it lines up under
                // the contributions.
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(temp)).ToString() + qvUnit;
                dt.Rows.Add(dr);
            }
            //                'Unc multiple meter param
            else
            {
                // Coefficients come from MRC under the current option, in the same order as the
                // budget rows.
                double[] multiple_meter_unc = MRC();
                dt = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();
                //Din
                dr = dt.NewRow();
                dr[0] = "U(Din)";
                dr[1] = "Internal meter diameter";
                dr[2] = multiple_meter_unc[0];
                dr[3] = m_unc[0].ToString() + lenUnit;
                dr[4] = "Rectangular";
                dr[5] = PD_Div[0];
                dr[6] = (m_unc[0] / PD_Div[0]).ToString() + lenUnit;
                dr[7] = sensitivity[0];
                dr[8] = (m_unc[0] / PD_Div[0] * sensitivity[0]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[0] / PD_Div[0] * sensitivity[0]), 2);
                //Dex
                dr = dt.NewRow();
                dr[0] = "U(Dex)";
                dr[1] = "External meter diameter";
                dr[2] = multiple_meter_unc[1];
                dr[3] = m_unc[1].ToString() + lenUnit;
                dr[4] = "Rectangular";
                dr[5] = PD_Div[1];
                dr[6] = (m_unc[1] / PD_Div[1]).ToString() + lenUnit;
                dr[7] = sensitivity[1];
                dr[8] = (m_unc[1] / PD_Div[1] * sensitivity[1]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[1] / PD_Div[1] * sensitivity[1]), 2);
                //E
                dr = dt.NewRow();
                dr[0] = "U(E)";
                dr[1] = "Young's modulus";
                dr[2] = multiple_meter_unc[2];
                dr[3] = m_unc[2].ToString() + presUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[2];
                dr[6] = (m_unc[2] / PD_Div[2]).ToString() + presUnit;
                dr[7] = sensitivity[2];
                dr[8] = (m_unc[2] / PD_Div[2] * sensitivity[2]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[2] / PD_Div[2] * sensitivity[2]), 2);
                //TC
                dr = dt.NewRow();
                dr[0] = "U(TC)";
                dr[1] = "Temperature coefficient";
                dr[2] = multiple_meter_unc[3];
                dr[3] = m_unc[3].ToString() + perTempUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[3];
                dr[6] = (m_unc[3] / PD_Div[3]).ToString() + perTempUnit;
                dr[7] = sensitivity[3];
                dr[8] = (m_unc[3] / PD_Div[3] * sensitivity[3]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[3] / PD_Div[3] * sensitivity[3]), 2);
                //Pcal
                dr = dt.NewRow();
                dr[0] = "U(Pcal)";
                dr[1] = "Calibration pressure";
                dr[2] = multiple_meter_unc[4];
                dr[3] = m_unc[4].ToString() + presUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[4];
                dr[6] = (m_unc[4] / PD_Div[4]).ToString() + presUnit;
                dr[7] = sensitivity[4];
                dr[8] = (m_unc[4] / PD_Div[4] * sensitivity[4]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[4] / PD_Div[4] * sensitivity[4]), 2);
                //Tcal
                dr = dt.NewRow();
                dr[0] = "U(Tcal)";
                dr[1] = "Calibration temperature";
                dr[2] = multiple_meter_unc[5];
                dr[3] = m_unc[5].ToString() + tempUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[5];
                dr[6] = (m_unc[5] / PD_Div[5]).ToString() + tempUnit;
                dr[7] = sensitivity[5];
                dr[8] = (m_unc[5] / PD_Div[5] * sensitivity[5]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[5] / PD_Div[5] * sensitivity[5]), 2);
                //press
                dr = dt.NewRow();
                dr[0] = "U(press)";
                dr[1] = "Pressure";
                dr[2] = multiple_meter_unc[6];
                dr[3] = m_unc[6].ToString() + presUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[6];
                dr[6] = (m_unc[6] / PD_Div[6]).ToString() + presUnit;
                dr[7] = sensitivity[6];
                dr[8] = (m_unc[6] / PD_Div[6] * sensitivity[6]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[6] / PD_Div[6] * sensitivity[6]), 2);
                //temp
                dr = dt.NewRow();
                dr[0] = "U(temp)";
                dr[1] = "Temperature";
                dr[2] = multiple_meter_unc[7];
                dr[3] = m_unc[7].ToString() + tempUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[7];
                dr[6] = (m_unc[7] / PD_Div[7]).ToString() + tempUnit;
                dr[7] = sensitivity[7];
                dr[8] = (m_unc[7] / PD_Div[7] * sensitivity[7]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[7] / PD_Div[7] * sensitivity[7]), 2);
                //v
                dr = dt.NewRow();
                dr[0] = "U(res)";
                dr[1] = "Velocity resolution";
                dr[2] = multiple_meter_unc[8];
                dr[3] = m_unc[8].ToString() + velUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[8];
                dr[6] = (m_unc[8] / PD_Div[8]).ToString() + velUnit;
                dr[7] = sensitivity[8];
                dr[8] = (m_unc[8] / PD_Div[8] * sensitivity[8]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[8] / PD_Div[8] * sensitivity[8]), 2);
                //Ucal
                dr = dt.NewRow();
                dr[0] = "U(cal)";
                dr[1] = "Calibration";
                dr[2] = multiple_meter_unc[9];
                dr[3] = m_unc[9].ToString() + qvUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[9];
                dr[6] = (m_unc[9] / PD_Div[9]).ToString() + qvUnit;
                dr[7] = sensitivity[9];
                dr[8] = (m_unc[9] / PD_Div[9] * sensitivity[9]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[9] / PD_Div[9] * sensitivity[9]), 2);
                //Ulin
                dr = dt.NewRow();
                dr[0] = "U(lin)";
                dr[1] = "Linearity";
                dr[2] = multiple_meter_unc[10];
                dr[3] = m_unc[10].ToString() + qvUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[10];
                dr[6] = (m_unc[10] / PD_Div[10]).ToString() + qvUnit;
                dr[7] = sensitivity[10];
                dr[8] = (m_unc[10] / PD_Div[10] * sensitivity[10]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[10] / PD_Div[10] * sensitivity[10]), 2);
                //Uacc
                dr = dt.NewRow();
                dr[0] = "U(acc)";
                dr[1] = "Accuracy";
                dr[2] = multiple_meter_unc[11];
                dr[3] = m_unc[11].ToString() + qvUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[11];
                dr[6] = (m_unc[11] / PD_Div[11]).ToString() + qvUnit;
                dr[7] = sensitivity[11];
                dr[8] = (m_unc[11] / PD_Div[11] * sensitivity[11]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[11] / PD_Div[11] * sensitivity[11]), 2);
                //Ud
                dr = dt.NewRow();
                dr[0] = "U(d)";
                dr[1] = "Drift";
                dr[2] = multiple_meter_unc[12];
                dr[3] = m_unc[12].ToString() + qvUnit;
                dr[4] = "Rectangular";
                dr[5] = PD_Div[12];
                dr[6] = (m_unc[12] / PD_Div[12]).ToString() + qvUnit;
                dr[7] = sensitivity[12];
                dr[8] = (m_unc[12] / PD_Div[12] * sensitivity[12]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[12] / PD_Div[12] * sensitivity[12]), 2);
                //Ucomp
                dr = dt.NewRow();
                dr[0] = "U(comp)";
                dr[1] = "Computation uncertainty";
                dr[2] = multiple_meter_unc[13];
                dr[3] = m_unc[13].ToString() + qvUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[13];
                dr[6] = (m_unc[13] / PD_Div[13]).ToString() + qvUnit;
                dr[7] = sensitivity[13];
                dr[8] = (m_unc[13] / PD_Div[13] * sensitivity[13]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[13] / PD_Div[13] * sensitivity[13]), 2);
                //Urep
                dr = dt.NewRow();
                dr[0] = "U(rep)";
                dr[1] = "Repeatability";
                dr[2] = multiple_meter_unc[14];
                dr[3] = m_unc[14].ToString() + qvUnit;
                dr[4] = "Normal";
                dr[5] = PD_Div[14];
                dr[6] = (m_unc[14] / PD_Div[14]).ToString() + qvUnit;
                dr[7] = sensitivity[14];
                dr[8] = (m_unc[14] / PD_Div[14] * sensitivity[14]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[14] / PD_Div[14] * sensitivity[14]), 2);
                //Uinst
                dr = dt.NewRow();
                dr[0] = "U(inst)";
                dr[1] = "Installation effects";
                dr[2] = multiple_meter_unc[15];
                dr[3] = m_unc[15].ToString() + qvUnit;
                dr[4] = "Rectangular";
                dr[5] = PD_Div[15];
                dr[6] = (m_unc[15] / PD_Div[15]).ToString() + qvUnit;
                dr[7] = sensitivity[15];
                dr[8] = (m_unc[15] / PD_Div[15] * sensitivity[15]).ToString() + qvUnit;
                dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc[15] / PD_Div[15] * sensitivity[15]), 2);
                //Unc bkanker
                dr = dt.NewRow();
                dt.Rows.Add(dr);
                //Sum temp
                dr = dt.NewRow();
                // Columns 7 and 8 here, because the coefficient column shifts this layout by one.
                dr[7] = "√Σ(ci·ui)²";
                dr[8] = (Math.Sqrt(temp)).ToString() + qvUnit;
                dt.Rows.Add(dr);
            }
            //unc bkanker
            DataTable qv_dt = CommonFunctions.CreateInputTableAndColumns();
            //Correction units for this table (m3/s)
            temp = 0;
            // block[7] to block[9] are the mass stage triple, so qv_dt holds the mass flow budget:
            // the volume flow uncertainty and the line density, with contributions in mass flow
            // units. It is listed under the name Mass flow rate.
            var m_unc_Qv = block[7];
            var PD_Div_Qv = block[8];
            var sensitivity_Qv = block[9];
            //Volume Flow Rate
            dr = qv_dt.NewRow();
            dr[0] = "U(Qv)";
            dr[1] = "Volume flow rate";
            dr[2] = m_unc_Qv[0].ToString() + qvUnit;
            dr[3] = "Normal";
            dr[4] = PD_Div_Qv[0];
            dr[5] = (m_unc_Qv[0] / PD_Div_Qv[0]).ToString() + qvUnit;
            dr[6] = sensitivity_Qv[0];
            dr[7] = (m_unc_Qv[0] / PD_Div_Qv[0] * sensitivity_Qv[0]).ToString() + qmUnit;
            qv_dt.Rows.Add(dr);
            temp = temp + Math.Pow((m_unc_Qv[0] / PD_Div_Qv[0] * sensitivity_Qv[0]), 2);
            //Line Density
            dr = qv_dt.NewRow();
            dr[0] = "U(pl)";
            dr[1] = "Line density";
            dr[2] = m_unc_Qv[1].ToString() + Environment.NewLine + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            dr[3] = "Normal";
            dr[4] = PD_Div_Qv[1];
            dr[5] = (m_unc_Qv[1] / PD_Div_Qv[1]).ToString() + Environment.NewLine + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            dr[6] = sensitivity_Qv[1];
            dr[7] = (m_unc_Qv[1] / PD_Div_Qv[1] * sensitivity_Qv[1]).ToString() + qmUnit;
            qv_dt.Rows.Add(dr);
            temp = temp + Math.Pow((m_unc_Qv[1] / PD_Div_Qv[1] * sensitivity_Qv[1]), 2);
            //unc bkanker
            dr = qv_dt.NewRow();
            qv_dt.Rows.Add(dr);
            //Sum temps
            dr = qv_dt.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = (Math.Sqrt(temp)).ToString() + qmUnit;
            qv_dt.Rows.Add(dr);

            // qm_dt is filled only on the MeasuredDensity branch, where it holds the standard
            // volume budget derived from mass flow.
            DataTable qm_dt = CommonFunctions.CreateInputTableAndColumns();
            temp = 0;
            // if started
            if (GetOptionGroup("Module").GetOption("CalculatedDensity").BoolValue)
            {
                //'Correction units for this table (m3/s)
                DataTable qs_dt = CommonFunctions.CreateInputTableAndColumns();
                temp = 0;
                // CalculatedDensity: block[10] to block[12] are the qv·VCF stage, so the terms are
                // the volume flow and VCF; VCF is dimensionless, so its uncertainty cells get no
                // unit label.
                var m_unc_Qs = block[10];
                var PD_Div_Qs = block[11];
                var sensitivity_Qs = block[12];
                //Volume flow temp
                dr = qs_dt.NewRow();
                dr[0] = "U(Qv)";
                dr[1] = "Volume flow rate";
                dr[2] = m_unc_Qs[0].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div_Qs[0];
                dr[5] = (m_unc_Qs[0] / PD_Div_Qs[0]).ToString() + qvUnit;
                dr[6] = sensitivity_Qs[0];
                dr[7] = (m_unc_Qs[0] / PD_Div_Qs[0] * sensitivity_Qs[0]).ToString() + qsUnit;
                qs_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qs[0] / PD_Div_Qs[0] * sensitivity_Qs[0]), 2);
                //VCF
                dr = qs_dt.NewRow();
                dr[0] = "U(VCF)";
                dr[1] = "Volume correction factor";
                dr[2] = m_unc_Qs[1];
                dr[3] = "Normal";
                dr[4] = PD_Div_Qs[1];
                dr[5] = m_unc_Qs[1] / PD_Div_Qs[1];
                dr[6] = sensitivity_Qs[1];
                dr[7] = (m_unc_Qs[1] / PD_Div_Qs[1] * sensitivity_Qs[1]).ToString() + qsUnit;
                qs_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qs[1] / PD_Div_Qs[1] * sensitivity_Qs[1]), 2);
                //unc bkanker
                dr = qs_dt.NewRow();
                qs_dt.Rows.Add(dr);
                //Sum
                dr = qs_dt.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(temp)).ToString() + qsUnit;
                qs_dt.Rows.Add(dr);

                //'Correction units for this table (m3/s)
                DataTable qe_dt = CommonFunctions.CreateInputTableAndColumns();
                temp = 0;
                // block[13] to block[15] are the same arrays as m_unc4, PD_Div4 and c4, so the
                // scaling below also changes those fields until the next BlockCalculations run
                // reassigns them.
                var m_unc_Qe = block[13];
                var PD_Div_Qe = block[14];
                var sensitivity_Qe = block[15];

                // Both values are divided by 1,000,000. Each call starts from a fresh
                // BlockCalculations result, so the division is applied once per set of arrays and
                // does not compound across calls.
                m_unc_Qe[1] = m_unc_Qe[1] / 1000000;
                sensitivity_Qe[0] = sensitivity_Qe[0] / 1000000;

                //Volume flow temp
                dr = qe_dt.NewRow();
                dr[0] = "U(Qv)";
                dr[1] = "Volume flow rate";
                dr[2] = m_unc_Qe[0].ToString() + qvUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div_Qe[0];
                dr[5] = (m_unc_Qe[0] / PD_Div_Qe[0]).ToString() + qvUnit;
                dr[6] = sensitivity_Qe[0];
                dr[7] = (m_unc_Qe[0] / PD_Div_Qe[0] * sensitivity_Qe[0]).ToString() + qeUnit;
                qe_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qe[0] / PD_Div_Qe[0] * sensitivity_Qe[0]), 2);
                //ECF
                dr = qe_dt.NewRow();
                dr[0] = "U(ECF)";
                dr[1] = "Energy correction factor";
                dr[2] = m_unc_Qe[1] + Environment.NewLine + EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);
                dr[3] = "Normal";
                dr[4] = PD_Div_Qe[1];
                dr[5] = m_unc_Qe[1] / PD_Div_Qe[1] + Environment.NewLine + EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);
                dr[6] = sensitivity_Qe[1];
                dr[7] = (m_unc_Qe[1] / PD_Div_Qe[1] * sensitivity_Qe[1]).ToString() + qeUnit;
                qe_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qe[1] / PD_Div_Qe[1] * sensitivity_Qe[1]), 2);
                //unc bkanker
                dr = qe_dt.NewRow();
                qe_dt.Rows.Add(dr);
                //Sum
                dr = qe_dt.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(temp)).ToString() + qeUnit;
                qe_dt.Rows.Add(dr);

                // Table order is volume, standard volume, mass, and then energy when DisplayEnergy
                // is true.
                if (DisplayEnergy)
                {
                    InputTables = new List<UncertaintyTable>
                    {
                        new UncertaintyTable{ Name = "Volume flow rate", Table =dt}, 
                        new UncertaintyTable{ Name = "Standard volume flow rate", Table =qs_dt}, 
                        new UncertaintyTable{ Name = "Mass flow rate", Table =qv_dt}, 
                        new UncertaintyTable{ Name = "Energy flow rate", Table =qe_dt}

                    };
                }
                else
                {
                    InputTables = new List<UncertaintyTable>
                    {
                        new UncertaintyTable{ Name = "Volume flow rate", Table =dt}, 
                        new UncertaintyTable{ Name = "Standard volume flow rate", Table =qs_dt}, 
                        new UncertaintyTable{ Name = "Mass flow rate", Table =qv_dt}
                    };
                }
            }
            else
            {
                // MeasuredDensity: block[10] to block[12] are the qm/ps stage, so this table lists
                // the mass flow uncertainty and standard density, with contributions in standard
                // volume units, and is shown as the standard volume table.
                var m_unc_Qm = block[10];
                var PD_Div_Qm = block[11];
                var sensitivity_Qm = block[12];
                dr = qm_dt.NewRow();
                dr[0] = "U(Qm)";
                dr[1] = "Mass flow rate";
                dr[2] = m_unc_Qm[0].ToString() + qmUnit;
                dr[3] = "Normal";
                dr[4] = PD_Div_Qm[0];
                dr[5] = (m_unc_Qm[0] / PD_Div_Qm[0]).ToString() + qmUnit;
                dr[6] = sensitivity_Qm[0];
                dr[7] = (m_unc_Qm[0] / PD_Div_Qm[0] * sensitivity_Qm[0]).ToString() + qsUnit;
                qm_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qm[0] / PD_Div_Qm[0] * sensitivity_Qm[0]), 2);
                //Pstd
                dr = qm_dt.NewRow();
                dr[0] = "U(pstd)";
                dr[1] = "Standard density";
                dr[2] = m_unc_Qm[1].ToString() + Environment.NewLine + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
                dr[3] = "Normal";
                dr[4] = PD_Div_Qm[1];
                dr[5] = (m_unc_Qm[1] / PD_Div_Qm[1]).ToString() + Environment.NewLine + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
                dr[6] = sensitivity_Qm[1];
                dr[7] = (m_unc_Qm[1] / PD_Div_Qm[1] * sensitivity_Qm[1]).ToString() + qsUnit;
                qm_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qm[1] / PD_Div_Qm[1] * sensitivity_Qm[1]), 2);
                //unc bkanker
                dr = qm_dt.NewRow();
                qm_dt.Rows.Add(dr);
                //Sum temp 
                dr = qm_dt.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(temp)).ToString() + qsUnit;
                qm_dt.Rows.Add(dr);

                string qeq3_lbl;
                string vq_lbl;
                string q3_lbl;
                string q3_unit;

                // Labels follow the CalVal choice, so the first energy term is named after the
                // flow the energy was computed from: standard volume with CVvol, mass with CVmass.
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    qeq3_lbl = Environment.NewLine + EnumHelper.GetDescription(EnergyPerStandardVolumeUnits.MJperm3);
                    vq_lbl = "Standard volume flow rate";
                    q3_lbl = "U(Qsv)";
                    q3_unit = Environment.NewLine + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                }
                else
                {
                    qeq3_lbl = Environment.NewLine + EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg);
                    vq_lbl = "Mass flow rate";
                    q3_lbl = "U(Qm)";
                    q3_unit = Environment.NewLine + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                }

                DataTable qe_dt = CommonFunctions.CreateInputTableAndColumns();
                temp = 0;
                var m_unc_Qe = block[13];
                var PD_Div_Qe = block[14];
                var sens_Qe = block[15];

                // The same division by 1,000,000 as on the CalculatedDensity branch, applied to
                // the calorific value uncertainty and the first sensitivity.
                m_unc_Qe[1] = m_unc_Qe[1] / 1000000;
                sens_Qe[0] = sens_Qe[0] / 1000000;

                dr = qe_dt.NewRow();
                dr[0] = q3_lbl;
                dr[1] = vq_lbl;
                dr[2] = m_unc_Qe[0].ToString() + q3_unit;
                dr[3] = "Normal";
                dr[4] = PD_Div_Qe[0];
                dr[5] = (m_unc_Qe[0] / PD_Div_Qe[0]).ToString() + q3_unit;
                dr[6] = sens_Qe[0];
                dr[7] = (m_unc_Qe[0] / PD_Div_Qe[0] * sens_Qe[0]).ToString() + qeUnit;
                qe_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qe[0] / PD_Div_Qe[0] * sens_Qe[0]), 2);
                //CV
                dr = qe_dt.NewRow();
                dr[0] = "U(Cv)";
                dr[1] = "Calorific value";
                dr[2] = m_unc_Qe[1].ToString() + qeq3_lbl;
                dr[3] = "Normal";
                dr[4] = PD_Div_Qe[1];
                dr[5] = (m_unc_Qe[1] / PD_Div_Qe[1]).ToString() + qeq3_lbl;
                dr[6] = sens_Qe[1];
                dr[7] = (m_unc_Qe[1] / PD_Div_Qe[1] * sens_Qe[1]).ToString() + qeUnit;
                qe_dt.Rows.Add(dr);
                temp = temp + Math.Pow((m_unc_Qe[1] / PD_Div_Qe[1] * sens_Qe[1]), 2);
                //unc banker
                dr = qe_dt.NewRow();
                qe_dt.Rows.Add(dr);
                //Sum temp
                dr = qe_dt.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = (Math.Sqrt(temp)).ToString() + qeUnit;
                qe_dt.Rows.Add(dr);
                if (DisplayEnergy)
                {
                    InputTables = new List<UncertaintyTable>
                    {
                        new UncertaintyTable{ Name = "Volume flow rate", Table =dt}, 
                        new UncertaintyTable{ Name = "Standard volume flow rate", Table =qm_dt}, 
                        new UncertaintyTable{ Name = "Mass flow rate", Table =qv_dt}, 
                        new UncertaintyTable{ Name = "Energy flow rate", Table =qe_dt}
                    };
                }
                else
                {
                    InputTables = new List<UncertaintyTable>
                    {
                        new UncertaintyTable{ Name = "Volume flow rate", Table =dt}, 
                        new UncertaintyTable{ Name = "Standard volume flow rate", Table =qm_dt}, 
                        new UncertaintyTable{ Name = "Mass flow rate", Table =qv_dt}
                    };
                }
            }

        }

        /// <summary>
        /// Builds the result table from the registered outputs. Rows are qv, qs, qm and, when
        /// DisplayEnergy is true, qe, each with value, standard absolute uncertainty, distribution,
        /// coverage factor, expanded absolute and expanded relative uncertainty in %. In each cell
        /// the unit passed to the OutputUnit indexer is the one whose label is appended.
        /// </summary>
        internal void UpdateOutputTable()
        {
            DataTable dt = CommonFunctions.CreateOutputTableAndColumns(); ;
            var u_qv = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            //Volumetric Flow
            DataRow dr = dt.NewRow();
            dr[0] = "qv";
            dr[1] = "Observed volume flow rate";
            dr[2] = string.Format("{0} {1}", GetOutput("VolumeFlow").OutputUnit[VolumePerTimeUnits.m3pers], u_qv);
            dr[3] = string.Format("{0} {1}", GetOutput("ObVolStdAbs").OutputUnit[VolumePerTimeUnits.m3pers], u_qv);
            dr[4] = "Normal";
            // The KFactor input is shown as the coverage factor on every row; the multiple-meter
            // results, computed with a fixed 2, are not part of this table.
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", GetOutput("ObVolExpAbs").OutputUnit[VolumePerTimeUnits.m3pers], u_qv);
            dr[7] = GetOutput("ObVolExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            var u_qs = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            //StandardVolumeFlow
            dr = dt.NewRow();
            dr[0] = "qs";
            dr[1] = "Standard volume flow rate";
            dr[2] = string.Format("{0} {1}", GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr], u_qs);
            dr[3] = string.Format("{0} {1}", GetOutput("StdStdAbs").OutputUnit[StandardVolumePerTimeUnits.m3perhr], u_qs);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", GetOutput("StdExpAbs").OutputUnit[StandardVolumePerTimeUnits.m3perhr], u_qs);
            dr[7] = GetOutput("StdExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            var u_qm = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            //qm
            dr = dt.NewRow();
            dr[0] = "qm";
            dr[1] = "Mass flow rate";
            dr[2] = string.Format("{0} {1}", GetOutput("MassFlow").OutputUnit[MassPerTimeUnits.KgPerhr], u_qm);
            dr[3] = string.Format("{0} {1}", GetOutput("MassStdAbs").OutputUnit[MassPerTimeUnits.KgPerhr], u_qm);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", GetOutput("MassExpAbs").OutputUnit[MassPerTimeUnits.KgPerhr], u_qm);
            dr[7] = GetOutput("MassExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            if (DisplayEnergy)
            {
                var u_qe = EnumHelper.GetDescription(EnergyPerTimeUnits.MJperhr);
                //qe
                dr = dt.NewRow();
                dr[0] = "qe";
                dr[1] = "Energy flow rate";
                dr[2] = string.Format("{0} {1}", GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJperhr], u_qe);
                dr[3] = string.Format("{0} {1}", GetOutput("EnergyStdAbs").OutputUnit[EnergyPerTimeUnits.MJperhr], u_qe);
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", GetOutput("EnergyExpAbs").OutputUnit[EnergyPerTimeUnits.MJperhr], u_qe);
                dr[7] = GetOutput("EnergyExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                dt.Rows.Add(dr);
            }

            OutputTable = dt;
        }


        #endregion


        #endregion

        #region Sensitivity functions

        // Component Calculation For the Volumetric flow, Std volumetric and Mass flow
        public static double[] Sens_qe(double q, double CV)
        {
            // Sensitivity for mass basis and std volume
            return new[]{
                    CV,
                    q
            };
        }

        /// <summary>
        /// Returns pl/ps, qv/ps and qv·pl in that order; for qv 2, pl 900 and ps 0.9 that is 1000,
        /// about 2.22, and 1800.
        /// </summary>
        public static double[] Sens_qs(double qv, double pl, double ps)
        {
            var C1 = pl / ps;
            var C2 = qv / ps;
            var C3 = qv * pl;
            return new[]{
                C1,
                C2,
                C3
            };
        }


        /// <summary>
        /// Partial derivatives of qm = qv·pl: pl with respect to qv and qv with respect to pl.
        /// BlockCalculations uses the pair as c2, matching the order of m_unc2, which is the qv
        /// uncertainty first and the density uncertainty second.
        /// </summary>
        public static double[] Sens_qm(double qv, double pl)
        {
            // Sensitivity for mass basis and std volume
            return new[]{
                pl,
                qv
            };
        }

        /// <summary>
        /// Sensitivities of qs = qm/ps: 1/ps for qm and qm/ps² for ps, the second returned without
        /// its minus sign; the sign drops out wherever a contribution is squared, as in the table
        /// totals. A ps of 0 gives infinities.
        /// </summary>
        public static double[] Sens_qs_md(double qm, double ps)
        {
            // Sensitivity for mass basis
            var q1 = 1 / ps;
            var q2 = qm / Math.Pow(ps, 2);
            return new[] { q1, q2 };
        }

        #endregion


    }
}
