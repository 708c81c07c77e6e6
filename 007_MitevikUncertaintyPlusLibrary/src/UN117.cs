/*
 * Computes a Coriolis meter's mass, standard-volume and energy flow rates, with their expanded
 * uncertainties, by chaining calculation blocks. Pressure (b001) and temperature (b003) results
 * feed the standard-density block (bl021), and b004's composition data feeds the calorific-value
 * block (b008). The final block (b105) combines the measured mass flow, standard density,
 * mass-basis calorific value and meter calibration uncertainty from bl701. The constructor
 * registers the blocks and locks inputs that the module supplies itself. CalculateModule then
 * copies values and units between the blocks in dependency order.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;


namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Module that owns its blocks and passes data between them; the user-facing results are the
    /// outputs of b105.
    /// </summary>
    public class UN117 : BaseModule
    {
        public const string CalcTitle = "Coriolis Meter (User entered density, Calc CV)";
        public const string UncertaintyCalcRef = "UN-117";
        /// <summary>
        /// Module-level inputs created in InitInputs; kfactor is the single coverage factor pushed
        /// into every block that takes a KFactor.
        /// </summary>
        Input massFlowInput;
        Input temperatureInput;
        Input kfactor;
        /// <summary>
        /// Blocks are created with the module, so each UN117 instance has its own block set.
        /// </summary>
        BL001 b001 = new BL001();
        BL003 b003 = new BL003();
        BL021 bl021 = new BL021();
        BL004 b004 = new BL004();
        BL008 b008 = new BL008();
        BL701 bl701 = new BL701();
        BL105 b105 = new BL105();

        public UN117()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(bl021);
            Blocks.Add(b004);
            Blocks.Add(b008);
            Blocks.Add(bl701);
            Blocks.Add(b105);

            // These block inputs are deactivated because CalculateModule overwrites them from
            // module inputs or other blocks on every run, so editing them in the block would have
            // no effect.
            b001.GetInput("Pressure").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;

            // Forces the calorific value onto a mass basis and excludes that option group from
            // activation, since b105 reads the CVmass and ExpAbsCVmass outputs.
            b008.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            b008.ExcludeActivation(b008.GetOptionGroup("CalVal"));

            b105.GetInput("qm").IsActive = false;
            b105.GetInput("KFactor").IsActive = false;

            // Registers the module's calculation as the delegate, rather than relying only on the
            // virtual override.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // KFactor and qm are added before the base inputs and Temperature after; the base
            // inputs include the Pressure and GaugePressure inputs used in InitActivations.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), (Enum)ScalarUnits.Scalar);
            massFlowInput = AddInput("Inputs", "qm", "Mass flow rate", 5000.0, true, new UTMassPerTime(), (Enum)MassPerTimeUnits.KgPerhr);
            base.InitInputs();
            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), (Enum)TemperatureUnits.Kelvin);
        }

        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // Re-exposes b105's outputs as module outputs, so the module holds no calculation of
            // its own for the final results.
            Output oMassFlowRate = AddOutput(b105.GetOutput("MassFlowRate"), true);
            Output oStdFlowRate = AddOutput(b105.GetOutput("StdFlowRate"), true);
            Output oEnergyFlowRate = AddOutput(b105.GetOutput("EnergyFlowRate"), true);
            Output oMassAbsUnc = AddOutput(b105.GetOutput("MassExpAbsUnc"), true);
            Output oStdAbsUnc = AddOutput(b105.GetOutput("StdExpAbsUnc"), true);
            Output oEnergyAbsUnc = AddOutput(b105.GetOutput("EnergyExpAbsUnc"), true);
            Output oMassRelUnc = AddOutput(b105.GetOutput("MassExpRelUnc"), true);
            Output oStdRelUnc = AddOutput(b105.GetOutput("StdExpRelUnc"), true);
            Output oEnergyRelUnc = AddOutput(b105.GetOutput("EnergyExpRelUnc"), true);

            // Display units are fixed for the flow values and their absolute uncertainties;
            // relative uncertainties keep their block units.
            oMassFlowRate.Units = MassPerTimeUnits.KgPerhr;
            oStdFlowRate.Units = StandardVolumePerTimeUnits.m3perhr;
            oEnergyFlowRate.Units = EnergyPerTimeUnits.MJpers;
            oMassAbsUnc.Units = MassPerTimeUnits.KgPerhr;
            oStdAbsUnc.Units = StandardVolumePerTimeUnits.m3perhr;
            oEnergyAbsUnc.Units = EnergyPerTimeUnits.MJpers;

            // Groups each flow with its absolute and relative uncertainty into one named result
            // row.
            AddUncertaintyOutput("Mass flow", oMassFlowRate, oMassAbsUnc, oMassRelUnc);
            AddUncertaintyOutput("Standard volume flow", oStdFlowRate, oStdAbsUnc, oStdRelUnc);
            AddUncertaintyOutput("Energy flow", oEnergyFlowRate, oEnergyAbsUnc, oEnergyRelUnc);
        }

        protected override void InitActivations()
        {
            base.InitActivations();
            // Selecting Absolute enables the Pressure input and selecting Gauge enables
            // GaugePressure; the base activations are set up first.
            GetOptionGroup("PressureUnits").GetOption("Absolute").Activates(GetInput("Pressure"));
            GetOptionGroup("PressureUnits").GetOption("Gauge").Activates(GetInput("GaugePressure"));
        }

        protected void CalculateModule()
        {
            // The base calculation runs before the inherited pressure fields (aps,
            // absolutePressureValue, gaugePressureValue, pressureUnit) are read below.
            base.CalculateModule();
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.GetInput("KFactor").Value = kfactor.Value;
            // Keeps b001's pressure unit selection in step with the module's, so both read the
            // copied values the same way.
            b001.pressureUnit.Units = this.pressureUnit.Units;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            // bl021 takes pressure and temperature, with their expanded absolute uncertainties,
            // from the outputs of b001 and b003, so those blocks must be fed first.
            bl021.GetInput("P").Units = b001.GetOutput("Pressure").Units;
            bl021.GetInput("P").Value = b001.GetOutput("Pressure").Value;
            bl021.GetInput("U_Press").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl021.GetInput("U_Press").Value = b001.GetOutput("ExpAbsUnc").Value;
            bl021.GetInput("T").Units = b003.GetOutput("Temperature").Units;
            bl021.GetInput("T").Value = b003.GetOutput("Temperature").Value;
            bl021.GetInput("U_Temp").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl021.GetInput("U_Temp").Value = b003.GetOutput("ExpAbsUnc").Value;

            b008.GetInput("KFactor").Value = kfactor.Value;

            // b004 supplies coverage factors, mole fractions and mole-fraction uncertainties as
            // arrays; kArray goes to b008 unchanged as PDDivArray.
            double[] kArray = b004.GetCoverageFactor();
            double[] comp = b004.GetCompositionInputs();
            double[] moleUncert = b004.GetUncertaintyOutputs();
            b008.PDDivArray = kArray;

            // Indices 0 to 21 map to components in a fixed order from Methane to Oxygen, so comp
            // needs at least 22 entries or indexing throws.
            b008.GetInput("Methane").Value = comp[0];
            b008.GetInput("Ethane").Value = comp[1];
            b008.GetInput("Propane").Value = comp[2];
            b008.GetInput("n-Butane").Value = comp[3];
            b008.GetInput("i-Butane").Value = comp[4];
            b008.GetInput("n-Pentane").Value = comp[5];
            b008.GetInput("i-Pentane").Value = comp[6];
            b008.GetInput("neo-Pentane").Value = comp[7];
            b008.GetInput("n-Hexane").Value = comp[8];
            b008.GetInput("n-Heptane").Value = comp[9];
            b008.GetInput("n-Octane").Value = comp[10];
            b008.GetInput("n-Nonane").Value = comp[11];
            b008.GetInput("n-Decane").Value = comp[12];
            b008.GetInput("Nitrogen").Value = comp[13];
            b008.GetInput("CarbonDioxide").Value = comp[14];
            b008.GetInput("Hydrogen").Value = comp[15];
            b008.GetInput("Water").Value = comp[16];
            b008.GetInput("HydrogenSulphide").Value = comp[17];
            b008.GetInput("Helium").Value = comp[18];
            b008.GetInput("Argon").Value = comp[19];
            b008.GetInput("CarbonMonoxide").Value = comp[20];
            b008.GetInput("Oxygen").Value = comp[21];

            // Mole-fraction uncertainties use the same index order as the composition, e.g. index
            // 14 is carbon dioxide in both arrays.
            b008.GetInput("MolMethane").Value = moleUncert[0];
            b008.GetInput("MolEthane").Value = moleUncert[1];
            b008.GetInput("MolPropane").Value = moleUncert[2];
            b008.GetInput("Moln-Butane").Value = moleUncert[3];
            b008.GetInput("Moli-Butane").Value = moleUncert[4];
            b008.GetInput("Moln-Pentane").Value = moleUncert[5];
            b008.GetInput("Moli-Pentane").Value = moleUncert[6];
            b008.GetInput("Molneo-Pentane").Value = moleUncert[7];
            b008.GetInput("Moln-Hexane").Value = moleUncert[8];
            b008.GetInput("Moln-Heptane").Value = moleUncert[9];
            b008.GetInput("Moln-Octane").Value = moleUncert[10];
            b008.GetInput("Moln-Nonane").Value = moleUncert[11];
            b008.GetInput("Moln-Decane").Value = moleUncert[12];
            b008.GetInput("MolNitrogen").Value = moleUncert[13];
            b008.GetInput("MolCarbonDioxide").Value = moleUncert[14];
            b008.GetInput("MolHydrogen").Value = moleUncert[15];
            b008.GetInput("MolWater").Value = moleUncert[16];
            b008.GetInput("MolHydrogenSulphide").Value = moleUncert[17];
            b008.GetInput("MolHelium").Value = moleUncert[18];
            b008.GetInput("MolArgon").Value = moleUncert[19];
            b008.GetInput("MolCarbonMonoxide").Value = moleUncert[20];
            b008.GetInput("MolOxygen").Value = moleUncert[21];

            // The density value is read from bl021's StdDensity input, the user-entered density,
            // while its uncertainty comes from bl021's computed ExpAbsStdDensity output.
            b105.GetInput("StdDensity").Value = bl021.GetInput("StdDensity").Value;
            b105.GetInput("StdDensity").Units = bl021.GetInput("StdDensity").Units;
            b105.GetInput("U_StdDensity").Value = bl021.GetOutput("ExpAbsStdDensity").Value;
            b105.GetInput("U_StdDensity").Units = bl021.GetOutput("ExpAbsStdDensity").Units;
            // Mass flow comes straight from the module input, which is why b105's own qm input is
            // inactive.
            b105.GetInput("qm").Value = massFlowInput.Value;
            b105.GetInput("qm").Units = massFlowInput.Units;
            b105.GetInput("KFactor").Value = kfactor.Value;
            b105.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b105.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;
            b105.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b105.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;
            // Reset on each run so b105's table or row is not excluded.
            b105.ExcludeTableOrRow = false;
            // When the VolProv option is set, the prover's expanded uncertainty is used as the
            // calibration term; otherwise the master-meter uncertainty (MMExpAbsUnc) is used.
            if (bl701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue == true)
            {
                b105.GetInput("Cal").Value = bl701.GetOutput("ProvExpAbsUnc").Value;
                b105.GetInput("Cal").Units = bl701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                b105.GetInput("Cal").Value = bl701.GetOutput("MMExpAbsUnc").Value;
                b105.GetInput("Cal").Units = bl701.GetOutput("MMExpAbsUnc").Units;
            }


        }

    }




}
