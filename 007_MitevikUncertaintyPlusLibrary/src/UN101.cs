/*
 * Chains a set of calculation blocks into a single gas flow uncertainty module. The constructor
 * registers the blocks and turns off the block inputs that this class fills itself. It also
 * mirrors the neo-Pentane value from b004 into the "2-Dimethylpropane (Neopentane)" inputs of b005
 * and b006. On each calculation, CalculateModule copies the module's pressure, temperature, k
 * factor and mass flow into the blocks. It then feeds b004's composition, uncertainty and coverage
 * arrays into b005, b006 and b008, and passes their densities and calorific values into b101.
 * b101's mass, standard volume and energy flows, with their absolute and relative expanded
 * uncertainties, are re-exposed as this module's outputs.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN101 : BaseModule
    {
        public const string CalcTitle = "Gas Coriolis (Calc Dens, Calc Std Dens, Calc CV)";
        public const string UncertaintyCalcRef = "UN-101";

        Input massFlowInput;
        Input temperatureInput;

        Input kfactor;
        /// <summary>
        /// Each block instance is created once per module and kept for its lifetime, so the
        /// constructor wiring, the output links made in InitOutputs and the values pushed in
        /// CalculateModule all act on the same objects.
        /// </summary>
        BL001 b001 = new BL001();
        BL003 b003 = new BL003();
        BL004 b004= new BL004();
        BL005 b005 = new BL005_NoNeoPentane();
        BL006 b006 = new BL006_NoNeoPentane();
        BL008 b008 = new BL008();
        BL101 b101 = new BL101();

        public UN101()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b101);

            // Turns on option "94" of b005's "Std" group by default; nothing else in this class
            // changes it.
            b005.GetOptionGroup("Std").GetOption("94").Value = true;
            // Pressure on b001 and Temperature on b003 are hidden because CalculateModule
            // overwrites them from this module's own inputs on every run.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            //Turning off KFactor, Since Calc is setting coverage factor to 2 by default
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b006.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;
            b101.GetInput("KFactor").IsActive = false;
            // Every b101 input and option group turned off here is assigned in CalculateModule
            // from the module's inputs or from b005, b006 and b008 outputs, so user edits to them
            // would be overwritten.
            b101.GetOptionGroup("CalVal").IsActive = false;
            b101.GetInput("qm").IsActive = false;
            b101.GetInput("pb").IsActive = false;
            b101.GetInput("U_ps").IsActive = false;
            b101.GetInput("CVvol").IsActive = false;
            b101.GetInput("CVmass").IsActive = false;
            b101.GetInput("UVolCal").IsActive = false;
            b101.GetInput("UMassCal").IsActive = false;
            b101.GetInput("P").IsActive = false;
            b101.GetInput("pl").IsActive = false;
            b101.ShowEnergyFlow = true;
            b101.ShowStdVolFlow = true;
            // Called after all the flag and activation changes above, so whatever it builds sees
            // the final state of b101.
            b101.UpdateInputTablesMethod();

            //Copies value of neo-Pentane from BL004 to BL005 and BL006
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
            {
                // Other property notifications from the input, such as unit or activation changes,
                // are ignored; only a change of the value itself is copied.
                if (e.PropertyName != "Value")
                    return;
                var in1 = b005.GetInput("2-Dimethylpropane (Neopentane)");
                var in2 = b006.GetInput("2-Dimethylpropane (Neopentane)");
                // The chained assignment gives both targets the sender's value. This happens on
                // every change, independently of CalculateModule, which separately writes
                // compArr[7] into the "neo-Pentane" inputs of b005 and b006.
                in1.Value = in2.Value = ((Input)sender).Value;
            };

            // The base class is handed this method through the delegate instead of an override;
            // the method itself starts by calling base.CalculateModule.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // The coverage factor defaults to 2 and is added inactive; CalculateModule still
            // forwards its value to every block's KFactor input.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // Mass flow defaults to 5000 kg/h and is passed unchanged to b101's "qm" input on each
            // calculation.
            massFlowInput = AddInput("Inputs", "qm", "Mass flow rate", 5000, active: true, unit: new UTMassPerTime(), units: MassPerTimeUnits.KgPerhr);
            // Runs between the module-specific inputs, so the inputs the base adds (including the
            // "Pressure" and "GaugePressure" ones used in InitActivations) are created after "qm"
            // and before "Temperature".
            base.InitInputs();
            // Temperature defaults to 50 °F; its value and units are copied into b003, b005 and
            // b101 together, so each block receives the unit the user chose.
            temperatureInput = AddInput("Inputs", "Temperature", 50, active: true, unit: new UTTemperature(), units: TemperatureUnits.Fahrenheit);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each output is taken from b101 and added to this module, so this module reports
            // exactly what b101 last calculated.
            var CorrMassFlowOutput = AddOutput(b101.GetOutput("CorrMassFlow"), true);
            var StdVolFlowOutput = AddOutput(b101.GetOutput("StdVolFlow"), true);
            var EnergyFlowOutput = AddOutput(b101.GetOutput("EnergyFlow"), true);
            var CorrMassExpAbsUnc = AddOutput(b101.GetOutput("CorrMassExpAbsUnc"), true);
            var StdVolExpAbsUnc = AddOutput(b101.GetOutput("StdVolExpAbsUnc"), true);
            var EnergyExpAbsUnc = AddOutput(b101.GetOutput("EnergyExpAbsUnc"), true);
            var CorrMassExpRelUnc = AddOutput(b101.GetOutput("CorrMassExpRelUnc"), true);
            var StdVolExpRelUnc = AddOutput(b101.GetOutput("StdVolExpRelUnc"), true);
            var EnergyExpRelUnc = AddOutput(b101.GetOutput("EnergyExpRelUnc"), true);

            // Groups each flow with its absolute and relative expanded uncertainty; the three
            // groups use the three value/absolute/relative triples from b101 in matching order.
            AddUncertaintyOutput("Mass flow", CorrMassFlowOutput, CorrMassExpAbsUnc, CorrMassExpRelUnc);
            AddUncertaintyOutput("Standard volume flow", StdVolFlowOutput, StdVolExpAbsUnc, StdVolExpRelUnc);
            AddUncertaintyOutput("Energy flow", EnergyFlowOutput, EnergyExpAbsUnc, EnergyExpRelUnc);
        }

        protected override void InitActivations()
        {
            // The base activations run first; the two rules below link the pressure-type options
            // to the inputs the base created.
            base.InitActivations();
            // Choosing "Absolute" activates the "Pressure" input and choosing "Gauge" activates
            // "GaugePressure".
            GetOptionGroup("PressureUnits").GetOption("Absolute").Activates(GetInput("Pressure"));
            GetOptionGroup("PressureUnits").GetOption("Gauge").Activates(GetInput("GaugePressure"));
        }

        protected void CalculateModule()
        {
            // Runs first, so anything the base does is finished before the inherited pressure
            // members below are read.
            base.CalculateModule();
            //BL001
            b001.GetInput("Pressure").Units = aps.Units;
            // Pressure is assigned even though this input was deactivated in the constructor;
            // deactivation only hides it from the user.
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            // The module's k factor reaches every block through these assignments, because the
            // blocks' own KFactor inputs are hidden.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.pressureUnit.Units = pressureUnit.Units;
            //BL003
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            //BL005 
            //Act_01
            b005.GetInput("KFactor").Value = kfactor.Value;
            b005.GetInput("Pressure").Units = aps.Units;
            b005.GetInput("Pressure").Value = absolutePressureValue;
            b005.pressureUnit.Units = pressureUnit.Units;
            //Act_02
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            // b001's expanded absolute uncertainty, with its units, becomes b005's pressure
            // uncertainty; the value read is whatever b001 holds at this moment.
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            //Act_03
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;
            //Act_04
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            // Likewise, b003's expanded absolute uncertainty is used as b005's temperature
            // uncertainty.
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            //BL006
            //Act_01
            b006.GetInput("KFactor").Value = kfactor.Value;
            //BL008
            //Act_01
            b008.GetInput("KFactor").Value = kfactor.Value;

            // All three arrays come from b004 and are shared by b005, b006 and b008. The component
            // assignments below read indices 0 to 21, so compArr and uncArr must hold at least 22
            // entries.
            var covArr = b004.GetCoverageFactor();
            var compArr = b004.GetCompositionInputs();
            var uncArr = b004.GetUncertaintyOutputs();

            //BL005 
            //Act_05
            //CoverageFactor
            b005.PDDivArray = covArr;
            //Act_06
            b005.GetInput("Methane").Value = compArr[0];
            // The index order is fixed: 0 Methane, 1 Ethane, up to 21 Oxygen. b006 and b008 below
            // use the same mapping, so reordering b004's arrays would shift values into the wrong
            // components in all three blocks.
            b005.GetInput("Ethane").Value = compArr[1];
            b005.GetInput("Propane").Value = compArr[2];
            b005.GetInput("n-Butane").Value = compArr[3];
            b005.GetInput("i-Butane").Value = compArr[4];
            b005.GetInput("n-Pentane").Value = compArr[5];
            b005.GetInput("i-Pentane").Value = compArr[6];
            b005.GetInput("neo-Pentane").Value = compArr[7];
            b005.GetInput("n-Hexane").Value = compArr[8];
            b005.GetInput("n-Heptane").Value = compArr[9];
            b005.GetInput("n-Octane").Value = compArr[10];
            b005.GetInput("n-Nonane").Value = compArr[11];
            b005.GetInput("n-Decane").Value = compArr[12];
            b005.GetInput("Nitrogen").Value = compArr[13];
            b005.GetInput("CarbonDioxide").Value = compArr[14];
            b005.GetInput("Hydrogen").Value = compArr[15];
            b005.GetInput("Water").Value = compArr[16];
            b005.GetInput("HydrogenSulphide").Value = compArr[17];
            b005.GetInput("Helium").Value = compArr[18];
            b005.GetInput("Argon").Value = compArr[19];
            b005.GetInput("CarbonMonoxide").Value = compArr[20];
            b005.GetInput("Oxygen").Value = compArr[21];
            //Act_07
            b005.GetInput("MolMethane").Value = uncArr[0];
            b005.GetInput("MolEthane").Value = uncArr[1];
            b005.GetInput("MolPropane").Value = uncArr[2];
            b005.GetInput("Moln-Butane").Value = uncArr[3];
            b005.GetInput("Moli-Butane").Value = uncArr[4];
            b005.GetInput("Moln-Pentane").Value = uncArr[5];
            b005.GetInput("Moli-Pentane").Value = uncArr[6];
            b005.GetInput("Molneo-Pentane").Value = uncArr[7];
            b005.GetInput("Moln-Hexane").Value = uncArr[8];
            b005.GetInput("Moln-Heptane").Value = uncArr[9];
            b005.GetInput("Moln-Octane").Value = uncArr[10];
            b005.GetInput("Moln-Nonane").Value = uncArr[11];
            b005.GetInput("Moln-Decane").Value = uncArr[12];
            b005.GetInput("MolNitrogen").Value = uncArr[13];
            b005.GetInput("MolCarbonDioxide").Value = uncArr[14];
            b005.GetInput("MolHydrogen").Value = uncArr[15];
            b005.GetInput("MolWater").Value = uncArr[16];
            b005.GetInput("MolHydrogenSulphide").Value = uncArr[17];
            b005.GetInput("MolHelium").Value = uncArr[18];
            b005.GetInput("MolArgon").Value = uncArr[19];
            b005.GetInput("MolCarbonMonoxide").Value = uncArr[20];
            b005.GetInput("MolOxygen").Value = uncArr[21];
            //BL006
            //Act_05
            //CoverageFactor
            b006.PDDivArray = covArr;
            //Act_06
            b006.GetInput("Methane").Value = compArr[0];
            b006.GetInput("Ethane").Value = compArr[1];
            b006.GetInput("Propane").Value = compArr[2];
            b006.GetInput("n-Butane").Value = compArr[3];
            b006.GetInput("i-Butane").Value = compArr[4];
            b006.GetInput("n-Pentane").Value = compArr[5];
            b006.GetInput("i-Pentane").Value = compArr[6];
            b006.GetInput("neo-Pentane").Value = compArr[7];
            b006.GetInput("n-Hexane").Value = compArr[8];
            b006.GetInput("n-Heptane").Value = compArr[9];
            b006.GetInput("n-Octane").Value = compArr[10];
            b006.GetInput("n-Nonane").Value = compArr[11];
            b006.GetInput("n-Decane").Value = compArr[12];
            b006.GetInput("Nitrogen").Value = compArr[13];
            b006.GetInput("CarbonDioxide").Value = compArr[14];
            b006.GetInput("Hydrogen").Value = compArr[15];
            b006.GetInput("Water").Value = compArr[16];
            b006.GetInput("HydrogenSulphide").Value = compArr[17];
            b006.GetInput("Helium").Value = compArr[18];
            b006.GetInput("Argon").Value = compArr[19];
            b006.GetInput("CarbonMonoxide").Value = compArr[20];
            b006.GetInput("Oxygen").Value = compArr[21];
            //Act_07
            b006.GetInput("MolMethane").Value = uncArr[0];
            b006.GetInput("MolEthane").Value = uncArr[1];
            b006.GetInput("MolPropane").Value = uncArr[2];
            b006.GetInput("Moln-Butane").Value = uncArr[3];
            b006.GetInput("Moli-Butane").Value = uncArr[4];
            b006.GetInput("Moln-Pentane").Value = uncArr[5];
            b006.GetInput("Moli-Pentane").Value = uncArr[6];
            b006.GetInput("Molneo-Pentane").Value = uncArr[7];
            b006.GetInput("Moln-Hexane").Value = uncArr[8];
            b006.GetInput("Moln-Heptane").Value = uncArr[9];
            b006.GetInput("Moln-Octane").Value = uncArr[10];
            b006.GetInput("Moln-Nonane").Value = uncArr[11];
            b006.GetInput("Moln-Decane").Value = uncArr[12];
            b006.GetInput("MolNitrogen").Value = uncArr[13];
            b006.GetInput("MolCarbonDioxide").Value = uncArr[14];
            b006.GetInput("MolHydrogen").Value = uncArr[15];
            b006.GetInput("MolWater").Value = uncArr[16];
            b006.GetInput("MolHydrogenSulphide").Value = uncArr[17];
            b006.GetInput("MolHelium").Value = uncArr[18];
            b006.GetInput("MolArgon").Value = uncArr[19];
            b006.GetInput("MolCarbonMonoxide").Value = uncArr[20];
            b006.GetInput("MolOxygen").Value = uncArr[21];
            //BL008
            //Act_01
            //CoverageFactor
            b008.PDDivArray = covArr;
            // b008 receives the same coverage array, composition and uncertainties as b005 and
            // b006.
            b008.GetInput("Methane").Value = compArr[0];
            b008.GetInput("Ethane").Value = compArr[1];
            b008.GetInput("Propane").Value = compArr[2];
            b008.GetInput("n-Butane").Value = compArr[3];
            b008.GetInput("i-Butane").Value = compArr[4];
            b008.GetInput("n-Pentane").Value = compArr[5];
            b008.GetInput("i-Pentane").Value = compArr[6];
            b008.GetInput("neo-Pentane").Value = compArr[7];
            b008.GetInput("n-Hexane").Value = compArr[8];
            b008.GetInput("n-Heptane").Value = compArr[9];
            b008.GetInput("n-Octane").Value = compArr[10];
            b008.GetInput("n-Nonane").Value = compArr[11];
            b008.GetInput("n-Decane").Value = compArr[12];
            b008.GetInput("Nitrogen").Value = compArr[13];
            b008.GetInput("CarbonDioxide").Value = compArr[14];
            b008.GetInput("Hydrogen").Value = compArr[15];
            b008.GetInput("Water").Value = compArr[16];
            b008.GetInput("HydrogenSulphide").Value = compArr[17];
            b008.GetInput("Helium").Value = compArr[18];
            b008.GetInput("Argon").Value = compArr[19];
            b008.GetInput("CarbonMonoxide").Value = compArr[20];
            b008.GetInput("Oxygen").Value = compArr[21];
            //Act_07
            b008.GetInput("MolMethane").Value = uncArr[0];
            b008.GetInput("MolEthane").Value = uncArr[1];
            b008.GetInput("MolPropane").Value = uncArr[2];
            b008.GetInput("Moln-Butane").Value = uncArr[3];
            b008.GetInput("Moli-Butane").Value = uncArr[4];
            b008.GetInput("Moln-Pentane").Value = uncArr[5];
            b008.GetInput("Moli-Pentane").Value = uncArr[6];
            b008.GetInput("Molneo-Pentane").Value = uncArr[7];
            b008.GetInput("Moln-Hexane").Value = uncArr[8];
            b008.GetInput("Moln-Heptane").Value = uncArr[9];
            b008.GetInput("Moln-Octane").Value = uncArr[10];
            b008.GetInput("Moln-Nonane").Value = uncArr[11];
            b008.GetInput("Moln-Decane").Value = uncArr[12];
            b008.GetInput("MolNitrogen").Value = uncArr[13];
            b008.GetInput("MolCarbonDioxide").Value = uncArr[14];
            b008.GetInput("MolHydrogen").Value = uncArr[15];
            b008.GetInput("MolWater").Value = uncArr[16];
            b008.GetInput("MolHydrogenSulphide").Value = uncArr[17];
            b008.GetInput("MolHelium").Value = uncArr[18];
            b008.GetInput("MolArgon").Value = uncArr[19];
            b008.GetInput("MolCarbonMonoxide").Value = uncArr[20];
            b008.GetInput("MolOxygen").Value = uncArr[21];

            //BL101
            //Act_01
            b101.GetInput("KFactor").Value = kfactor.Value;
            //Act_02
            b101.GetInput("P").Units = aps.Units;
            // b101 gets the same absolute pressure value and units that were sent to b001 and
            // b005.
            b101.GetInput("P").Value = absolutePressureValue;
            //Act_03
            b101.GetInput("Temp").Units = temperatureInput.Units;
            b101.GetInput("Temp").Value = temperatureInput.Value;
            //Act_05
            b101.GetInput("pl").Value = b005.GetOutput("LineDensity").Value;
            b101.GetInput("pl").Units = b005.GetOutput("LineDensity").Units;
            //Act_06
            b101.GetInput("pb").Value = b006.GetOutput("StdDensity").Value;
            b101.GetInput("pb").Units = b006.GetOutput("StdDensity").Units;
            //Act_07
            b101.GetInput("U_ps").Value = b006.GetOutput("ExpAbsStdDensity").Value;
            b101.GetInput("U_ps").Units = b006.GetOutput("ExpAbsStdDensity").Units;
            //Prioritize Volume over Mass over Energy
            b101.GetOptionGroup("CalVal").GetOption("Vol").Value = b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            b101.GetOptionGroup("CalVal").GetOption("Mass").Value = b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            // When b008's "API" option is set, "Vol" is forced on. For example, if b008 has Mass
            // true, Vol false and API true, b101 ends up with Vol true and Mass true.
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                b101.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            // The user's mass flow and its units go straight into b101 without conversion.
            b101.GetInput("qm").Value = massFlowInput.Value;
            b101.GetInput("qm").Units = massFlowInput.Units;
            // b008's volumetric and mass calorific values and their expanded absolute
            // uncertainties become b101's "CVvol", "CVmass", "UVolCal" and "UMassCal" inputs, each
            // with its units.
            b101.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            b101.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;
            b101.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b101.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;
            b101.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            b101.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;
            b101.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b101.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;
        }
    }
}
