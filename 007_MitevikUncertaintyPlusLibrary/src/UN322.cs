using System;
using System.ComponentModel;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uncertainty calculation UN-322.
    /// </summary>
    public class UN322 : BaseModule
    {
        public const string CalcTitle = "Wet Gas Venturi (Calc Dens, Calc Std Dens, Calc CV)";
        public const string UncertaintyCalcRef = "UN-322";

        BL001 b001 = new BL001();
        BL002 b002Lo = new BL002();
        BL002 b002Mid = new BL002();
        BL002 b002Hi = new BL002();
        BL003 b003 = new BL003();
        BL004 b004 = new BL004();
        BL005 b005 = new BL005_NoNeoPentane();
        BL006 b006 = new BL006_NoNeoPentane();
        BL008 b008 = new BL008();
        protected BL602 b602 = new BL602();

        Input diffPressureInput;
        Input temperatureInput;
        Input kfactor;

        // Option Groups
        OptionGroup dpTransmitterOptionGroup;

        public UN322()
        {
            Title = CalcTitle;

            UncertaintyRef = UncertaintyCalcRef;

            // The list order sets where DPTransmitterOptionChange inserts its blocks: the
            // differential pressure blocks go in at index 2, right after b004 and b001.
            Blocks.Add(b004);
            Blocks.Add(b001);
            // Only the Lo differential pressure block is listed at start, which matches option "1"
            // being the default. b002Mid and b002Hi are added by DPTransmitterOptionChange when
            // more transmitters are chosen, but they are still fed in CalculateModule either way.
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b602);

            // Selects option "94" of b005's "Std" group when the module is built.
            b005.GetOptionGroup("Std").GetOption("94").Value = true;

            // Inputs supplied by the module are not edited in the blocks
            b001.GetInput("Pressure").IsActive = false;
            // Pressure in the differential pressure blocks is supplied by CalculateModule from the
            // absolute pressure. ExcludeActivation is used here in place of IsActive = false, so
            // the input also stays out of reach of the block's own activation rules.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            b002Lo.GetInput("DiffPressure").IsActive = false;

            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;

            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;

            b003.GetInput("Temperature").IsActive = false;

            // Every block takes its coverage factor from the module's KFactor input in
            // CalculateModule, so the per-block fields are hidden to stop them being edited to
            // different values.
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b006.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;
            b602.GetInput("KFactor").IsActive = false;

            // b602 gets all its process values, uncertainties and CalVal options from the other
            // blocks in CalculateModule. They are hidden here so nothing set by hand is
            // overwritten without notice on the next calculation.
            b602.GetOptionGroup("CalVal").IsActive = false;
            b602.GetInput("Pressure").IsActive = false;
            b602.GetInput("DiffPressure").IsActive = false;
            b602.GetInput("Temperature").IsActive = false;
            b602.GetInput("Density").IsActive = false;
            b602.GetInput("StdDensity").IsActive = false;
            b602.GetInput("CVvol").IsActive = false;
            b602.GetInput("CVmass").IsActive = false;

            b602.GetInput("UPress").IsActive = false;
            b602.GetInput("UDiffPress").IsActive = false;
            b602.GetInput("UTemp").IsActive = false;
            b602.GetInput("UDensity").IsActive = false;
            b602.GetInput("UStdDensity").IsActive = false;
            b602.GetInput("UVolCal").IsActive = false;
            b602.GetInput("UMassCal").IsActive = false;

            b002Hi.Title = "Differential Pressure (Hi)";

            b002Mid.Title = "Differential Pressure (Mid)";

            // Copy the neo-Pentane value of the composition block to the density blocks
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
                    {
                        // Only a change of Value is copied; changes to other properties such as
                        // units or activation are ignored.
                        if (e.PropertyName != "Value")
                            return;
                        var a5 = b005.GetInput("2-Dimethylpropane (Neopentane)");
                        var a6 = b006.GetInput("2-Dimethylpropane (Neopentane)");
                        // Both targets get the same value in one statement, so the density and
                        // standard density blocks always see the same neo-pentane amount.
                        a5.Value = a6.Value = ((Input)sender).Value;
                    };

            // The base class runs the calculation through this delegate.
            CalculateModuleMethod = CalculateModule;
        }

        #region Option Change functions

        protected override void InitOptionGroups()
        {
            // The order "1", "2", "3" matters: the selection tests in DPTransmitterOptionChange
            // and CalculateModule check "1" first, then "2", and treat anything else as three
            // transmitters. Option "1" is the default, which matches the block list built in the
            // constructor.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            // The handler is attached after the options are added, so the default "1" does not
            // trigger a rebuild while the group is being set up.
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;

            base.InitOptionGroups();
        }

        /// <summary>
        /// Rebuilds the differential pressure blocks whenever the transmitter count changes. All
        /// three are removed first so that no block is listed twice, then the needed ones are put
        /// back from index 2, which is directly after b004 and b001 in the order built by the
        /// constructor. Changing that order in the constructor moves the blocks this handler
        /// inserts.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
        {
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);

            // The checks run from "1" down, so if more than one option were set, the lowest count
            // wins. Any state where neither "1" nor "2" is set falls through to three
            // transmitters.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                // With a single transmitter the Lo block carries the plain title, and with two or
                // three it is marked "(Lo)" so its title tells it apart from the others.
                b002Lo.Title = "Differential Pressure";
                Blocks.Insert(2, b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Hi);
            }
            else
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }

            // Raises a change on Blocks so the view reloads the list after the removals and
            // inserts.
            OnPropertyChanged("Blocks");
        }
        #endregion

        #region Inputs

        /// <summary>
        /// Adds the input fields to the view.
        /// </summary>
        protected override void InitInputs()
        {
            // KFactor is added before base.InitInputs so it comes ahead of the inputs the base
            // class adds. It is then passed to every block in CalculateModule.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), default(ScalarUnits));

            base.InitInputs();

            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.inH2O);
            // DP_Threshold is a percentage of a transmitter span. It only takes effect in the two-
            // and three-transmitter cases, where it is activated from InitActivations.
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
            // The switch point is not offered as a range input.
            GetInput("DP_Threshold").IsRangable = false;

            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitConstants()
        { }
        #endregion

        #region Intermediates

        /// <summary>
        /// Adds the intermediate fields to the view.
        /// </summary>
        protected override void InitIntermediates()
        { }

        #endregion

        #region Outputs

        /// <summary>
        /// Adds the output fields to the view.
        /// </summary>
        protected override void InitOutputs()
        {
            var UncorrMassFlow = AddOutput(b602.GetOutput("UncorrMassFlow"), true);

            var CorrMassFlow = AddOutput(b602.GetOutput("CorrMassFlow"), true);

            var StdVolFlow = AddOutput(b602.GetOutput("StdVolFlow"), true);

            var EnergyFlow = AddOutput(b602.GetOutput("EnergyFlow"), true);

            var UncorrMassExpAbsUnc = AddOutput(b602.GetOutput("UncorrMassExpAbsUnc"), true);

            var CorrMassExpAbsUnc = AddOutput(b602.GetOutput("CorrMassExpAbsUnc"), true);

            var StdVolExpAbsUnc = AddOutput(b602.GetOutput("StdVolExpAbsUnc"), true);

            var EnergyExpAbsUnc = AddOutput(b602.GetOutput("EnergyExpAbsUnc"), true);

            var UncorrMassExpRelUnc = AddOutput(b602.GetOutput("UncorrMassExpRelUnc"), true);

            var CorrMassExpRelUnc = AddOutput(b602.GetOutput("CorrMassExpRelUnc"), true);

            var StdVolExpRelUnc = AddOutput(b602.GetOutput("StdVolExpRelUnc"), true);

            var EnergyExpRelUnc = AddOutput(b602.GetOutput("EnergyExpRelUnc"), true);

            AddUncertaintyOutput("Uncorrected gas mass flow rate", UncorrMassFlow, UncorrMassExpAbsUnc, UncorrMassExpRelUnc);

            AddUncertaintyOutput("Corrected gas mass flow rate", CorrMassFlow, CorrMassExpAbsUnc, CorrMassExpRelUnc);

            AddUncertaintyOutput("Gas standard volume flow rate", StdVolFlow, StdVolExpAbsUnc, StdVolExpRelUnc);

            AddUncertaintyOutput("Energy flow rate", EnergyFlow, EnergyExpAbsUnc, EnergyExpRelUnc);
        }
        #endregion

        protected override void InitActivations()
        {
            base.InitActivations();

            // DP_Threshold is only active when two or three transmitters are chosen, because a
            // single transmitter has no switch point.
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
        }

        #region Calculate

        private void CalculateModule()
        {
            // The base calculation runs first, and the values used below, such as aps,
            // absolutePressureValue, gaugePressureValue and pressureUnit, are read after it.
            base.CalculateModule();

            #region Block 1
            // Set the k factor for b001 from the module's k factor input.
            b001.GetInput("KFactor").Value = kfactor.Value;

            // Set the static pressure input units and value for b001 based on the static pressure inputs.
            b001.GetInput("Pressure").Units = aps.Units;
            // The pressure blocks get the absolute pressure, while b001 also gets the gauge
            // pressure below.
            b001.GetInput("Pressure").Value = absolutePressureValue;

            // Set the gauge pressure input units and value for b001 based on the gauge pressure inputs.
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;

            b001.pressureUnit.Units = pressureUnit.Units;
            #endregion

            #region Block 2

            // Set the k factor for b002 from the module's k factor input.
            b002Lo.GetInput("KFactor").Value = kfactor.Value;

            // Set the differential pressure input units and value for b002 based on the differential pressure inputs.
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Set the pressure input units and value for b002 based on the static pressure inputs.
            b002Lo.GetInput("Pressure").Units = aps.Units;
            b002Lo.GetInput("Pressure").Value = absolutePressureValue;
            #endregion

            #region Block 2 - Mid
            // Set the k factor for b002Mid from the module's k factor input.
            b002Mid.GetInput("KFactor").Value = kfactor.Value;

            // Set the differential pressure input units and value for b002Mid based on the differential pressure inputs.
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Set the pressure input units and value for b002Mid based on the static pressure inputs.
            b002Mid.GetInput("Pressure").Units = aps.Units;
            b002Mid.GetInput("Pressure").Value = absolutePressureValue;
            #endregion

            #region Block 2 - Hi
            // Set the k factor for b002Hi from the module's k factor input.
            b002Hi.GetInput("KFactor").Value = kfactor.Value;

            // Set the differential pressure input units and value for b002Hi based on the differential pressure inputs.
            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            // All three differential pressure blocks get the same process value and static
            // pressure, even when they are not listed. Their spans are the only setting that sets
            // them apart in the transmitter selection.
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Set the pressure input units and value for b002Hi based on the static pressure inputs.
            b002Hi.GetInput("Pressure").Units = aps.Units;
            b002Hi.GetInput("Pressure").Value = absolutePressureValue;
            #endregion

            #region Block 3

            // Set the k factor for b003 from the module's k factor input.
            b003.GetInput("KFactor").Value = kfactor.Value;

            // Set the temperature input units and value for b003 based on the temperature inputs.
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            #endregion

            #region Block 5

            //Calculate density
            // Set the k factor for b005 from the module's k factor input.
            b005.GetInput("KFactor").Value = kfactor.Value;

            // Set the pressure input units and value for b005 based on the absolute pressure inputs.
            b005.GetInput("Pressure").Units = aps.Units;
            b005.GetInput("Pressure").Value = absolutePressureValue;

            b005.pressureUnit.Units = pressureUnit.Units;

            // Set the uncertainty of pressure input units and value for b005 based on the uncertainty of gauge pressure inputs.
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            // The pressure uncertainty for the density calculation comes from the b001 result.
            // b001 is listed before b005, so its output should already be worked out when this
            // value is read.
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            // Set the temperature input units and value for b005 based on the temperature inputs.
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;

            // Set the uncertainty of temperature input units and value for b005 based on the uncertainty of temperature inputs.
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            #endregion

            #region Block 6

            //Calculate standard density
            // Set the k factor for b006 from the module's k factor input.
            b006.GetInput("KFactor").Value = kfactor.Value;
            #endregion

            #region Block 8

            //Calculate heating volume
            // Set the k factor for b008 from the module's k factor input.
            b008.GetInput("KFactor").Value = kfactor.Value;
            #endregion

            #region Assigning Block 4 library to Block 5, Block 6, and Block 8

            // These three arrays are read by index, 0 to 21, in one fixed component order: Methane
            // first and Oxygen last. b004 has to return them in that order with at least 22
            // entries, or the assignments below either throw or put values on the wrong
            // components.
            double[] coverageFactor = b004.GetCoverageFactor();
            double[] compositionInputs = b004.GetCompositionInputs();
            double[] actualMolPercInputs = b004.GetUncertaintyOutputs();

            // Assigning b005 Input
            b005.PDDivArray = coverageFactor;

            b005.GetInput("Methane").Value = compositionInputs[0];
            b005.GetInput("Ethane").Value = compositionInputs[1];
            b005.GetInput("Propane").Value = compositionInputs[2];
            b005.GetInput("n-Butane").Value = compositionInputs[3];
            b005.GetInput("i-Butane").Value = compositionInputs[4];
            b005.GetInput("n-Pentane").Value = compositionInputs[5];
            b005.GetInput("i-Pentane").Value = compositionInputs[6];
            b005.GetInput("neo-Pentane").Value = compositionInputs[7];
            b005.GetInput("n-Hexane").Value = compositionInputs[8];
            b005.GetInput("n-Heptane").Value = compositionInputs[9];
            b005.GetInput("n-Octane").Value = compositionInputs[10];
            b005.GetInput("n-Nonane").Value = compositionInputs[11];
            b005.GetInput("n-Decane").Value = compositionInputs[12];
            b005.GetInput("Nitrogen").Value = compositionInputs[13];
            b005.GetInput("CarbonDioxide").Value = compositionInputs[14];
            b005.GetInput("Hydrogen").Value = compositionInputs[15];
            b005.GetInput("Water").Value = compositionInputs[16];
            b005.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            b005.GetInput("Helium").Value = compositionInputs[18];
            b005.GetInput("Argon").Value = compositionInputs[19];
            b005.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            b005.GetInput("Oxygen").Value = compositionInputs[21];

            // The Mol inputs take b004's uncertainty outputs, which are a separate array from the
            // composition values, but they use the same index order.
            b005.GetInput("MolMethane").Value = actualMolPercInputs[0];
            b005.GetInput("MolEthane").Value = actualMolPercInputs[1];
            b005.GetInput("MolPropane").Value = actualMolPercInputs[2];
            b005.GetInput("Moln-Butane").Value = actualMolPercInputs[3];
            b005.GetInput("Moli-Butane").Value = actualMolPercInputs[4];
            b005.GetInput("Moln-Pentane").Value = actualMolPercInputs[5];
            b005.GetInput("Moli-Pentane").Value = actualMolPercInputs[6];
            b005.GetInput("Molneo-Pentane").Value = actualMolPercInputs[7];
            b005.GetInput("Moln-Hexane").Value = actualMolPercInputs[8];
            b005.GetInput("Moln-Heptane").Value = actualMolPercInputs[9];
            b005.GetInput("Moln-Octane").Value = actualMolPercInputs[10];
            b005.GetInput("Moln-Nonane").Value = actualMolPercInputs[11];
            b005.GetInput("Moln-Decane").Value = actualMolPercInputs[12];
            b005.GetInput("MolNitrogen").Value = actualMolPercInputs[13];
            b005.GetInput("MolCarbonDioxide").Value = actualMolPercInputs[14];
            b005.GetInput("MolHydrogen").Value = actualMolPercInputs[15];
            b005.GetInput("MolWater").Value = actualMolPercInputs[16];
            b005.GetInput("MolHydrogenSulphide").Value = actualMolPercInputs[17];
            b005.GetInput("MolHelium").Value = actualMolPercInputs[18];
            b005.GetInput("MolArgon").Value = actualMolPercInputs[19];
            b005.GetInput("MolCarbonMonoxide").Value = actualMolPercInputs[20];
            b005.GetInput("MolOxygen").Value = actualMolPercInputs[21];

            // Assigning b006 Input
            b006.PDDivArray = coverageFactor;

            b006.GetInput("Methane").Value = compositionInputs[0];
            b006.GetInput("Ethane").Value = compositionInputs[1];
            b006.GetInput("Propane").Value = compositionInputs[2];
            b006.GetInput("n-Butane").Value = compositionInputs[3];
            b006.GetInput("i-Butane").Value = compositionInputs[4];
            b006.GetInput("n-Pentane").Value = compositionInputs[5];
            b006.GetInput("i-Pentane").Value = compositionInputs[6];
            b006.GetInput("neo-Pentane").Value = compositionInputs[7];
            b006.GetInput("n-Hexane").Value = compositionInputs[8];
            b006.GetInput("n-Heptane").Value = compositionInputs[9];
            b006.GetInput("n-Octane").Value = compositionInputs[10];
            b006.GetInput("n-Nonane").Value = compositionInputs[11];
            b006.GetInput("n-Decane").Value = compositionInputs[12];
            b006.GetInput("Nitrogen").Value = compositionInputs[13];
            b006.GetInput("CarbonDioxide").Value = compositionInputs[14];
            b006.GetInput("Hydrogen").Value = compositionInputs[15];
            b006.GetInput("Water").Value = compositionInputs[16];
            b006.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            b006.GetInput("Helium").Value = compositionInputs[18];
            b006.GetInput("Argon").Value = compositionInputs[19];
            b006.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            b006.GetInput("Oxygen").Value = compositionInputs[21];

            b006.GetInput("MolMethane").Value = actualMolPercInputs[0];
            b006.GetInput("MolEthane").Value = actualMolPercInputs[1];
            b006.GetInput("MolPropane").Value = actualMolPercInputs[2];
            b006.GetInput("Moln-Butane").Value = actualMolPercInputs[3];
            b006.GetInput("Moli-Butane").Value = actualMolPercInputs[4];
            b006.GetInput("Moln-Pentane").Value = actualMolPercInputs[5];
            b006.GetInput("Moli-Pentane").Value = actualMolPercInputs[6];
            b006.GetInput("Molneo-Pentane").Value = actualMolPercInputs[7];
            b006.GetInput("Moln-Hexane").Value = actualMolPercInputs[8];
            b006.GetInput("Moln-Heptane").Value = actualMolPercInputs[9];
            b006.GetInput("Moln-Octane").Value = actualMolPercInputs[10];
            b006.GetInput("Moln-Nonane").Value = actualMolPercInputs[11];
            b006.GetInput("Moln-Decane").Value = actualMolPercInputs[12];
            b006.GetInput("MolNitrogen").Value = actualMolPercInputs[13];
            b006.GetInput("MolCarbonDioxide").Value = actualMolPercInputs[14];
            b006.GetInput("MolHydrogen").Value = actualMolPercInputs[15];
            b006.GetInput("MolWater").Value = actualMolPercInputs[16];
            b006.GetInput("MolHydrogenSulphide").Value = actualMolPercInputs[17];
            b006.GetInput("MolHelium").Value = actualMolPercInputs[18];
            b006.GetInput("MolArgon").Value = actualMolPercInputs[19];
            b006.GetInput("MolCarbonMonoxide").Value = actualMolPercInputs[20];
            b006.GetInput("MolOxygen").Value = actualMolPercInputs[21];

            // Assigning b008 Input
            b008.PDDivArray = coverageFactor;

            b008.GetInput("Methane").Value = compositionInputs[0];
            b008.GetInput("Ethane").Value = compositionInputs[1];
            b008.GetInput("Propane").Value = compositionInputs[2];
            b008.GetInput("n-Butane").Value = compositionInputs[3];
            b008.GetInput("i-Butane").Value = compositionInputs[4];
            b008.GetInput("n-Pentane").Value = compositionInputs[5];
            b008.GetInput("i-Pentane").Value = compositionInputs[6];
            b008.GetInput("neo-Pentane").Value = compositionInputs[7];
            b008.GetInput("n-Hexane").Value = compositionInputs[8];
            b008.GetInput("n-Heptane").Value = compositionInputs[9];
            b008.GetInput("n-Octane").Value = compositionInputs[10];
            b008.GetInput("n-Nonane").Value = compositionInputs[11];
            b008.GetInput("n-Decane").Value = compositionInputs[12];
            b008.GetInput("Nitrogen").Value = compositionInputs[13];
            b008.GetInput("CarbonDioxide").Value = compositionInputs[14];
            b008.GetInput("Hydrogen").Value = compositionInputs[15];
            b008.GetInput("Water").Value = compositionInputs[16];
            b008.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            b008.GetInput("Helium").Value = compositionInputs[18];
            b008.GetInput("Argon").Value = compositionInputs[19];
            b008.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            b008.GetInput("Oxygen").Value = compositionInputs[21];

            b008.GetInput("MolMethane").Value = actualMolPercInputs[0];
            b008.GetInput("MolEthane").Value = actualMolPercInputs[1];
            b008.GetInput("MolPropane").Value = actualMolPercInputs[2];
            b008.GetInput("Moln-Butane").Value = actualMolPercInputs[3];
            b008.GetInput("Moli-Butane").Value = actualMolPercInputs[4];
            b008.GetInput("Moln-Pentane").Value = actualMolPercInputs[5];
            b008.GetInput("Moli-Pentane").Value = actualMolPercInputs[6];
            b008.GetInput("Molneo-Pentane").Value = actualMolPercInputs[7];
            b008.GetInput("Moln-Hexane").Value = actualMolPercInputs[8];
            b008.GetInput("Moln-Heptane").Value = actualMolPercInputs[9];
            b008.GetInput("Moln-Octane").Value = actualMolPercInputs[10];
            b008.GetInput("Moln-Nonane").Value = actualMolPercInputs[11];
            b008.GetInput("Moln-Decane").Value = actualMolPercInputs[12];
            b008.GetInput("MolNitrogen").Value = actualMolPercInputs[13];
            b008.GetInput("MolCarbonDioxide").Value = actualMolPercInputs[14];
            b008.GetInput("MolHydrogen").Value = actualMolPercInputs[15];
            b008.GetInput("MolWater").Value = actualMolPercInputs[16];
            b008.GetInput("MolHydrogenSulphide").Value = actualMolPercInputs[17];
            b008.GetInput("MolHelium").Value = actualMolPercInputs[18];
            b008.GetInput("MolArgon").Value = actualMolPercInputs[19];
            b008.GetInput("MolCarbonMonoxide").Value = actualMolPercInputs[20];
            b008.GetInput("MolOxygen").Value = actualMolPercInputs[21];
            #endregion

            #region Block 602
            // Set the k factor for b602 from the module's k factor input.
            b602.GetInput("KFactor").Value = kfactor.Value;

            // Set the pressure input units and value for b602 based on the static pressure inputs.
            b602.GetInput("Pressure").Units = aps.Units;
            b602.GetInput("Pressure").Value = absolutePressureValue;

            // Set the uncertainty of pressure input units and value for b602 based on the uncertainty of gauge pressure inputs.
            b602.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b602.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            /* DIFFERENTIAL TRANSMITTER SELECTION
            * One transmitter in use -
            * The differential pressure uncertainty comes from the Lo transmitter.
            *
            * Lo and Hi transmitters in use -
            * The Hi transmitter is used once the process value reaches the
            * 'DP_Threshold' value relative to the Lo transmitter span.
            *
            * Lo, Mid, and Hi transmitters in use -
            * The Mid transmitter is used while the process value lies between the Lo and Mid
            * transmitter spans scaled by the 'DP_Threshold' value, the Hi transmitter above that.
            */
            // Set the differential pressure input units and value for b602 based on the differential pressure inputs.
            b602.GetInput("DiffPressure").Units = diffPressureInput.Units;
            // The flow block gets the process differential pressure. Only the uncertainty below
            // depends on which transmitter is chosen.
            b602.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Set the uncertainty of differential pressure input units and value for b602 based on
            // the differential pressure inputs and the DP_Threshold value.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b602.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b602.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // Two transmitters: the Lo result is used while the differential pressure is below
                // the Lo span times DP_Threshold, and the Hi result from that point on. The
                // comparison is strict, so a value exactly at the switch point already uses Hi.
                // Example: Lo span 100 inH2O and DP_Threshold 95 % give a switch point of 95
                // inH2O, so 94.9 uses Lo and 95 uses Hi. Both sides are compared as InputUnit
                // values, so the spans and the process value must be in consistent units for the
                // switch to land where intended.
                if (diffPressureInput.InputUnit < b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                    b602.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b602.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else
            {
                // Three transmitters: the value is below the Lo switch point uses Lo, from the Lo
                // switch point up to and including the Mid switch point uses Mid, and above it
                // uses Hi. The Mid switch point is Mid span times DP_Threshold, so the Mid band
                // only exists when the Mid span is larger than the Lo span. Example: Lo span 100,
                // Mid span 200 and 95 % give Lo below 95, Mid from 95 to 190, Hi above 190.
                if (diffPressureInput.InputUnit < b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                    b602.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if (diffPressureInput.InputUnit >= b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit && diffPressureInput.InputUnit <= b002Mid.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                    b602.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b602.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }

            // Set the temperature input units and value for b602 based on the temperature inputs.
            b602.GetInput("Temperature").Units = temperatureInput.Units;
            b602.GetInput("Temperature").Value = temperatureInput.Value;

            // Set the uncertainty of temperature input units and value for b602 based on the uncertainty of temperature inputs.
            b602.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b602.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // Set density for b602 from b005's line density.
            b602.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
            b602.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;

            // Set uncertainty of density for b602 from b005's line density uncertainty.
            b602.GetInput("UDensity").Value = b005.GetOutput("ExpAbsDensity").Value;
            b602.GetInput("UDensity").Units = b005.GetOutput("ExpAbsDensity").Units;

            // Set standard density for b602 from b006's standard density.
            b602.GetInput("StdDensity").Value = b006.GetOutput("StdDensity").Value;
            b602.GetInput("StdDensity").Units = b006.GetOutput("StdDensity").Units;

            // Set uncertainty of standard density for b602 from b006's standard density uncertainty.
            b602.GetInput("UStdDensity").Value = b006.GetOutput("ExpAbsStdDensity").Value;
            b602.GetInput("UStdDensity").Units = b006.GetOutput("ExpAbsStdDensity").Units;

            // Set the calorific value options for b602 from b008's options.
            b602.GetOptionGroup("CalVal").GetOption("Vol").Value = b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            b602.GetOptionGroup("CalVal").GetOption("Mass").Value = b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;

            // Activate the volume calculation option for b602 if the calculation option for b008 is set to "API".
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                b602.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }

            // Both the volumetric and the mass calorific values and their uncertainties are always
            // passed on, whatever CalVal option is set.
            b602.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            b602.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;

            b602.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b602.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;

            b602.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            b602.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;

            b602.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b602.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;
            #endregion
        }
        #endregion
    }
}
