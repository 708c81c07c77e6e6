using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Module that chains blocks b004, b001, b003, b005, b007, b010 and b201. One pressure, one
    /// temperature and one coverage factor feed all of them, and b201's outputs are reported as the
    /// module results.
    /// </summary>
    public class M201 : UncertaintyCalculation
    {
        #region Constants

        public const string CalcTitle = "Gas Ultrasonic Meter";

        public const string UncertaintyCalcRef = "M201";
        #endregion
        #region Constructors
        public M201()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Blocks are listed with b004 first and b201 last, in the order their results are
            // consumed. b201 reads outputs from b001, b003, b005, b007 and b010.
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b007);
            Blocks.Add(b010);
            Blocks.Add(b201);

            // These inputs are filled by CalculateModule from this module's own inputs or from
            // other blocks' outputs. They are deactivated so they are not entered separately and
            // cannot disagree with the module values.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b007.GetInput("KFactor").IsActive = false;
            b010.GetInput("KFactor").IsActive = false;
            b201.GetInput("KFactor").IsActive = false;
            b007.GetInput("LinePress").IsActive = false;
            b007.GetInput("LineTemp").IsActive = false;

            //B007 inputs
            b007.GetInput("UPress").IsActive = false;
            b007.GetInput("UTemp").IsActive = false;
            b007.GetInput("UEOS_lpc").IsActive = false;

            // b010's option groups mirror b007's selections, copied on each run, so they are not
            // set on b010 directly.
            b010.GetOptionGroup("CalcLineDensity").IsActive = false;
            b010.GetOptionGroup("CalcStdDensity").IsActive = false;
            b010.GetOptionGroup("Std").IsActive = false;
            b010.GetOptionGroup("addto").IsActive = false;
            b010.GetOptionGroup("TabYrOptnGp").IsActive = false;
            b010.GetOptionGroup("RefTemp83").IsActive = false;
            b010.GetOptionGroup("RefTemp89").IsActive = false;
            b010.GetOptionGroup("RefTemp95").IsActive = false;
            b010.GetInput("LinePress").IsActive = false;
            b010.GetInput("LineTemp").IsActive = false;
            b010.GetInput("UPress").IsActive = false;
            b010.GetInput("UTemp").IsActive = false;
            b010.GetInput("B010_VCF").IsActive = false;
            b010.GetInput("B010_U_EOS_den").IsActive = false;
            b010.GetInput("BasePress").IsActive = false;
            b010.GetInput("BaseTemp").IsActive = false;
            b010.GetInput("UEOS_lpc").IsActive = false;
            b010.GetInput("UEOS_bpc").IsActive = false;
            b010.GetInput("B010_U_press").IsActive = false;
            b010.GetInput("B010_U_temp").IsActive = false;
            // Every b201 input except k is supplied from upstream blocks or the module's pressure
            // and temperature.
            b201.GetInput("P").IsActive = false;
            b201.GetInput("U_P").IsActive = false;
            b201.GetInput("T").IsActive = false;
            b201.GetInput("U_T").IsActive = false;
            b201.GetInput("pl").IsActive = false;
            b201.GetInput("U_pl").IsActive = false;
            b201.GetInput("VCF").IsActive = false;
            b201.GetInput("U_VCF").IsActive = false;
            b201.GetInput("ECF").IsActive = false;
            b201.GetInput("U_ECF").IsActive = false;

            
            // The base class runs CalculateModule for this module; the method wires values between
            // blocks on each run.
            CalculateModuleMethod = CalculateModule;
        }
        #endregion

        #region Initialization Methods
        protected override void InitOptionGroups(){}

        protected override void InitInputs()
        {
            // Default coverage factor k = 2. The same value reaches every block.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UnitConverter.UTScalar(), UnitConverter.ScalarUnits.Scalar);
            // Default 60 psia. Its unit travels with the value to each block that reads it.
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UnitConverter.UTPressureU(), UnitConverter.PressureUUnits.psia);
            pressureInput.Description = "The pressure at which the uncertainty is estimated";
            // Default 50 °F. Like pressure, its unit is copied along with the value.
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UnitConverter.UTTemperature(), UnitConverter.TemperatureUnits.Fahrenheit);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";
        }

        protected override void InitConstants(){}

        protected override void InitIntermediates(){}

        protected override void InitOutputs()
        {
            // Outputs are b201's own output objects, so the module shows b201's values directly.
            var Q = AddOutput(b201.GetOutput("VolumeFlow"), DisplayedByDefault: true);
            var QAbs = AddOutput(b201.GetOutput("ObVolExpAbs"), DisplayedByDefault: true);
            var QRel = AddOutput(b201.GetOutput("ObVolExpRel"), DisplayedByDefault: true);

            var Vs = AddOutput(b201.GetOutput("StdFlowRate"), DisplayedByDefault: true);
            var VsAbs = AddOutput(b201.GetOutput("StdExpAbs"), DisplayedByDefault: true);
            var VsRel = AddOutput(b201.GetOutput("StdExpRel"), DisplayedByDefault: true);

            var Qm = AddOutput(b201.GetOutput("MassFlow"), DisplayedByDefault: true);
            var QmAbs = AddOutput(b201.GetOutput("MassExpAbs"), DisplayedByDefault: true);
            var QmRel = AddOutput(b201.GetOutput("MassExpRel"), DisplayedByDefault: true);

            var Qe = AddOutput(b201.GetOutput("EnergyFlowRate"), DisplayedByDefault: true);
            var QeAbs = AddOutput(b201.GetOutput("EnergyExpAbs"), DisplayedByDefault: true);
            var QeRel = AddOutput(b201.GetOutput("EnergyExpRel"), DisplayedByDefault: true);

            // Each result groups a rate with its absolute and relative expanded uncertainties, all
            // taken from b201.
            AddUncertaintyOutput("Observed volume flow rate", Q, QAbs, QRel);
            AddUncertaintyOutput("Standard volume flow rate", Vs, VsAbs, VsRel);
            AddUncertaintyOutput("Mass flow rate", Qm, QmAbs, QmRel);
            AddUncertaintyOutput("Energy flow rate", Qe, QeAbs, QeRel);

        }

        protected override void InitActivations() { }
        #endregion

        #region Calculation Methods

        /// <summary>
        /// Copies current inputs and upstream results into each downstream block in dependency
        /// order: b001/b003, then b005, b007, b010, and b201 last. Each block's values are read
        /// after it has been fed on this run.
        /// </summary>
        private void CalculateModule()
        {
            // The module's single coverage factor is pushed into every block on each run, so all
            // expanded uncertainties use the same k.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b005.GetInput("KFactor").Value = kfactor.Value;
            b005.GetInput("Pressure").Units = pressureInput.Units;
            b005.GetInput("Pressure").Value = pressureInput.Value;
            // The pressure uncertainty comes from b001's output, so b001 must already hold this
            // run's pressure and k. Units are copied with each value so the receiving block reads
            // the number in the sender's unit.
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            b007.GetInput("KFactor").Value = kfactor.Value;
            b010.GetInput("KFactor").Value = kfactor.Value;

            // The three arrays from b004 share one component order, and index 0 to 21 map to the
            // named components below. Each array must hold at least 22 entries, or the reads below
            // throw IndexOutOfRangeException. Reordering components in b004 silently misassigns
            // every fraction and uncertainty in b005, b007 and b010.
            double[] b004PD = b004.GetCoverageFactor(); 
            double[] b004MF = b004.GetCompositionInputs();
            double[] b004MU = b004.GetUncertaintyOutputs();

            //B005 INPUTS
            b005.PDDivArray = b004PD;
            b005.GetInput("Methane").Value = b004MF[0] ;
            b005.GetInput("Ethane").Value = b004MF[1] ;
            b005.GetInput("Propane").Value = b004MF[2] ;
            b005.GetInput("n-Butane").Value = b004MF[3] ;
            b005.GetInput("i-Butane").Value = b004MF[4] ;
            b005.GetInput("n-Pentane").Value = b004MF[5] ;
            b005.GetInput("i-Pentane").Value = b004MF[6] ;
            b005.GetInput("neo-Pentane").Value = b004MF[7] ;
            b005.GetInput("n-Hexane").Value = b004MF[8] ;
            b005.GetInput("n-Heptane").Value = b004MF[9] ;
            b005.GetInput("n-Octane").Value = b004MF[10] ;
            b005.GetInput("n-Nonane").Value = b004MF[11] ;
            b005.GetInput("n-Decane").Value = b004MF[12] ;
            b005.GetInput("Nitrogen").Value = b004MF[13] ;
            b005.GetInput("CarbonDioxide").Value = b004MF[14] ;
            b005.GetInput("Hydrogen").Value = b004MF[15] ;
            b005.GetInput("Water").Value = b004MF[16] ;
            b005.GetInput("HydrogenSulphide").Value = b004MF[17] ;
            b005.GetInput("Helium").Value = b004MF[18] ;
            b005.GetInput("Argon").Value = b004MF[19] ;
            b005.GetInput("CarbonMonoxide").Value = b004MF[20] ;
            b005.GetInput("Oxygen").Value = b004MF[21];

            // The "Mol" inputs take the uncertainty array, not the fractions. Index i must name
            // the same component as b004MF[i] above.
            b005.GetInput("MolMethane").Value = b004MU[0] ;
            b005.GetInput("MolEthane").Value = b004MU[1] ;
            b005.GetInput("MolPropane").Value = b004MU[2] ;
            b005.GetInput("Moln-Butane").Value = b004MU[3] ;
            b005.GetInput("Moli-Butane").Value = b004MU[4] ;
            b005.GetInput("Moln-Pentane").Value = b004MU[5] ;
            b005.GetInput("Moli-Pentane").Value = b004MU[6] ;
            b005.GetInput("Molneo-Pentane").Value = b004MU[7] ;
            b005.GetInput("Moln-Hexane").Value = b004MU[8] ;
            b005.GetInput("Moln-Heptane").Value = b004MU[9] ;
            b005.GetInput("Moln-Octane").Value = b004MU[10] ;
            b005.GetInput("Moln-Nonane").Value = b004MU[11] ;
            b005.GetInput("Moln-Decane").Value = b004MU[12] ;
            b005.GetInput("MolNitrogen").Value = b004MU[13] ;
            b005.GetInput("MolCarbonDioxide").Value = b004MU[14] ;
            b005.GetInput("MolHydrogen").Value = b004MU[15] ;
            b005.GetInput("MolWater").Value = b004MU[16] ;
            b005.GetInput("MolHydrogenSulphide").Value = b004MU[17] ;
            b005.GetInput("MolHelium").Value = b004MU[18] ;
            b005.GetInput("MolArgon").Value = b004MU[19] ;
            b005.GetInput("MolCarbonMonoxide").Value = b004MU[20] ;
            b005.GetInput("MolOxygen").Value = b004MU[21];

            //B007 INPUTS
            b007.PDDivArray = b004PD;
            b007.GetInput("Methane").Value = b004MF[0];
            b007.GetInput("Ethane").Value = b004MF[1];
            b007.GetInput("Propane").Value = b004MF[2];
            b007.GetInput("n-Butane").Value = b004MF[3];
            b007.GetInput("i-Butane").Value = b004MF[4];
            b007.GetInput("n-Pentane").Value = b004MF[5];
            b007.GetInput("i-Pentane").Value = b004MF[6];
            b007.GetInput("neo-Pentane").Value = b004MF[7];
            b007.GetInput("n-Hexane").Value = b004MF[8];
            b007.GetInput("n-Heptane").Value = b004MF[9];
            b007.GetInput("n-Octane").Value = b004MF[10];
            b007.GetInput("n-Nonane").Value = b004MF[11];
            b007.GetInput("n-Decane").Value = b004MF[12];
            b007.GetInput("Nitrogen").Value = b004MF[13];
            b007.GetInput("CarbonDioxide").Value = b004MF[14];
            b007.GetInput("Hydrogen").Value = b004MF[15];
            b007.GetInput("Water").Value = b004MF[16];
            b007.GetInput("HydrogenSulphide").Value = b004MF[17];
            b007.GetInput("Helium").Value = b004MF[18];
            b007.GetInput("Argon").Value = b004MF[19];
            b007.GetInput("CarbonMonoxide").Value = b004MF[20];
            b007.GetInput("Oxygen").Value = b004MF[21]; 
            b007.GetInput("MolMethane").Value = b004MU[0];
            b007.GetInput("MolEthane").Value = b004MU[1];
            b007.GetInput("MolPropane").Value = b004MU[2];
            b007.GetInput("Moln-Butane").Value = b004MU[3];
            b007.GetInput("Moli-Butane").Value = b004MU[4];
            b007.GetInput("Moln-Pentane").Value = b004MU[5];
            b007.GetInput("Moli-Pentane").Value = b004MU[6];
            b007.GetInput("Molneo-Pentane").Value = b004MU[7];
            b007.GetInput("Moln-Hexane").Value = b004MU[8];
            b007.GetInput("Moln-Heptane").Value = b004MU[9];
            b007.GetInput("Moln-Octane").Value = b004MU[10];
            b007.GetInput("Moln-Nonane").Value = b004MU[11];
            b007.GetInput("Moln-Decane").Value = b004MU[12];
            b007.GetInput("MolNitrogen").Value = b004MU[13];
            b007.GetInput("MolCarbonDioxide").Value = b004MU[14];
            b007.GetInput("MolHydrogen").Value = b004MU[15];
            b007.GetInput("MolWater").Value = b004MU[16];
            b007.GetInput("MolHydrogenSulphide").Value = b004MU[17];
            b007.GetInput("MolHelium").Value = b004MU[18];
            b007.GetInput("MolArgon").Value = b004MU[19];
            b007.GetInput("MolCarbonMonoxide").Value = b004MU[20];
            b007.GetInput("MolOxygen").Value = b004MU[21];

            b007.GetInput("LinePress").Units = pressureInput.Units;
            b007.GetInput("LinePress").Value = pressureInput.Value;
            b007.GetInput("LineTemp").Units = temperatureInput.Units;
            b007.GetInput("LineTemp").Value = temperatureInput.Value;
            b007.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b007.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b007.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b007.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // b007 takes its line EOS uncertainty from b005's U_EOS input, not from an output, so
            // both blocks use one EOS uncertainty value.
            b007.GetInput("UEOS_lpc").Units = b005.GetInput("U_EOS").Units;
            b007.GetInput("UEOS_lpc").Value = b005.GetInput("U_EOS").Value;

            // Each group below copies the option selected in b007 to the same group in b010,
            // matched by Id, so both blocks use the same density, standard and
            // reference-temperature choices. If a b007 group has no option with BoolValue set,
            // FirstOrDefault returns null and reading .Id throws a NullReferenceException. The
            // variable name is reused for every group, not only CalcLineDensity.
            var calcLineDensityOption = b007.GetOptionGroup("CalcLineDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            // Only the matching b010 option is set to true; any other option already true in that
            // b010 group is not cleared here.
            b010.GetOptionGroup("CalcLineDensity").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("CalcStdDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("CalcStdDensity").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("Std").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("addto").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("TabYrOptnGp").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("RefTemp83").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("RefTemp83").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("RefTemp89").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("RefTemp89").GetOption(calcLineDensityOption.Id).Value = true;
            calcLineDensityOption = b007.GetOptionGroup("RefTemp95").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("RefTemp95").GetOption(calcLineDensityOption.Id).Value = true;

            b010.PDDivArray = b004PD;
            b010.GetInput("Methane").Value = b004MF[0];
            b010.GetInput("Ethane").Value = b004MF[1];
            b010.GetInput("Propane").Value = b004MF[2];
            b010.GetInput("n-Butane").Value = b004MF[3];
            b010.GetInput("i-Butane").Value = b004MF[4];
            b010.GetInput("n-Pentane").Value = b004MF[5];
            b010.GetInput("i-Pentane").Value = b004MF[6];
            b010.GetInput("neo-Pentane").Value = b004MF[7];
            b010.GetInput("n-Hexane").Value = b004MF[8];
            b010.GetInput("n-Heptane").Value = b004MF[9];
            b010.GetInput("n-Octane").Value = b004MF[10];
            b010.GetInput("n-Nonane").Value = b004MF[11];
            b010.GetInput("n-Decane").Value = b004MF[12];
            b010.GetInput("Nitrogen").Value = b004MF[13];
            b010.GetInput("CarbonDioxide").Value = b004MF[14];
            b010.GetInput("Hydrogen").Value = b004MF[15];
            b010.GetInput("Water").Value = b004MF[16];
            b010.GetInput("HydrogenSulphide").Value = b004MF[17];
            b010.GetInput("Helium").Value = b004MF[18];
            b010.GetInput("Argon").Value = b004MF[19];
            b010.GetInput("CarbonMonoxide").Value = b004MF[20];
            b010.GetInput("Oxygen").Value = b004MF[21];

            b010.GetInput("MolMethane").Value = b004MU[0];
            b010.GetInput("MolEthane").Value = b004MU[1];
            b010.GetInput("MolPropane").Value = b004MU[2];
            b010.GetInput("Moln-Butane").Value = b004MU[3];
            b010.GetInput("Moli-Butane").Value = b004MU[4];
            b010.GetInput("Moln-Pentane").Value = b004MU[5];
            b010.GetInput("Moli-Pentane").Value = b004MU[6];
            b010.GetInput("Molneo-Pentane").Value = b004MU[7];
            b010.GetInput("Moln-Hexane").Value = b004MU[8];
            b010.GetInput("Moln-Heptane").Value = b004MU[9];
            b010.GetInput("Moln-Octane").Value = b004MU[10];
            b010.GetInput("Moln-Nonane").Value = b004MU[11];
            b010.GetInput("Moln-Decane").Value = b004MU[12];
            b010.GetInput("MolNitrogen").Value = b004MU[13];
            b010.GetInput("MolCarbonDioxide").Value = b004MU[14];
            b010.GetInput("MolHydrogen").Value = b004MU[15];
            b010.GetInput("MolWater").Value = b004MU[16];
            b010.GetInput("MolHydrogenSulphide").Value = b004MU[17];
            b010.GetInput("MolHelium").Value = b004MU[18];
            b010.GetInput("MolArgon").Value = b004MU[19];
            b010.GetInput("MolCarbonMonoxide").Value = b004MU[20];
            b010.GetInput("MolOxygen").Value = b004MU[21];


            b010.GetInput("LinePress").Units = pressureInput.Units;
            b010.GetInput("LinePress").Value = pressureInput.Value;
            b010.GetInput("LineTemp").Units = temperatureInput.Units;
            b010.GetInput("LineTemp").Value = temperatureInput.Value;
            b010.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b010.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // Here Value is written before Units, unlike the other inputs, so the value briefly
            // carries the old unit.
            b010.GetInput("B010_VCF").Value = b007.GetOutput("VCF").Value;
            b010.GetInput("B010_VCF").Units = b007.GetOutput("VCF").Units;
            // b007's UEOS_lpc was set from b005 just above. This line must stay after that
            // assignment, or b010 gets the previous run's value.
            b010.GetInput("B010_U_EOS_den").Value = b007.GetInput("UEOS_lpc").Value;
            b010.GetInput("B010_U_EOS_den").Units = b007.GetInput("UEOS_lpc").Units;
            // Base conditions and base EOS uncertainty come from b007's own inputs, so b010 and
            // b007 always share one base state.
            b010.GetInput("BasePress").Value = b007.GetInput("BasePress").Value; b010.GetInput("BasePress").Units = b007.GetInput("BasePress").Units;
            b010.GetInput("BaseTemp").Value = b007.GetInput("BaseTemp").Value; b010.GetInput("BaseTemp").Units = b007.GetInput("BaseTemp").Units;
            b010.GetInput("UEOS_lpc").Value = b007.GetInput("UEOS_lpc").Value; b010.GetInput("UEOS_lpc").Units = b007.GetInput("UEOS_lpc").Units;
            b010.GetInput("UEOS_bpc").Value = b007.GetInput("UEOS_bpc").Value; b010.GetInput("UEOS_bpc").Units = b007.GetInput("UEOS_bpc").Units;
            b010.GetInput("B010_U_press").Units = b001.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("B010_U_press").Value = b001.GetOutput("ExpAbsUnc").Value;
            b010.GetInput("B010_U_temp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("B010_U_temp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // On the first run b201 ignores property changes while all its inputs are written, so
            // it does not react to each one while the rest still hold defaults. Change handling is
            // switched back on before the last assignment, so that assignment alone triggers b201.
            // After this, firstTime stays false and later runs react to every assignment.
            if (firstTime) b201.IgnorePropertyChanges = true;
            b201.GetInput("KFactor").Value = kfactor.Value;
            b201.GetInput("P").Units = pressureInput.Units;  b201.GetInput("P").Value = pressureInput.Value;
            b201.GetInput("U_P").Units = b001.GetOutput("ExpAbsUnc").Units;  b201.GetInput("U_P").Value = b001.GetOutput("ExpAbsUnc").Value;
            b201.GetInput("T").Units = temperatureInput.Units;  b201.GetInput("T").Value = temperatureInput.Value;
            b201.GetInput("U_T").Units = b003.GetOutput("ExpAbsUnc").Units;  b201.GetInput("U_T").Value = b003.GetOutput("ExpAbsUnc").Value;
            // Line density and its expanded uncertainty come from b005. VCF and ECF, with their
            // uncertainties, come from b007 and b010. b201 combines these into the four flow-rate
            // results.
            b201.GetInput("pl").Units = b005.GetOutput("LineDensity").Units;  b201.GetInput("pl").Value = b005.GetOutput("LineDensity").Value;
            b201.GetInput("U_pl").Units = b005.GetOutput("ExpAbsDensity").Units;  b201.GetInput("U_pl").Value = b005.GetOutput("ExpAbsDensity").Value;
            b201.GetInput("VCF").Units = b007.GetOutput("VCF").Units;  b201.GetInput("VCF").Value = b007.GetOutput("VCF").Value;
            b201.GetInput("U_VCF").Units = b007.GetOutput("ExpAbsVCF").Units;  b201.GetInput("U_VCF").Value = b007.GetOutput("ExpAbsVCF").Value;
            b201.GetInput("ECF").Units = b010.GetOutput("ECF").Units;  b201.GetInput("ECF").Value = b010.GetOutput("ECF").Value;
            b201.GetInput("U_ECF").Units = b010.GetOutput("ExpAbsECF").Units;

            // Re-enabling happens before U_ECF.Value is set, never after. Moving the U_ECF
            // assignment above this block would leave b201 without any change notification on the
            // first run.
            if(firstTime)
            {
                b201.IgnorePropertyChanges = false;
                firstTime = false;
            }

            // U_ECF is written last on purpose, so it is the change b201 sees once its
            // notifications are back on. Its Units are set earlier, while changes are still
            // ignored.
            b201.GetInput("U_ECF").Value = b010.GetOutput("ExpAbsECF").Value;

            
        }
        #endregion

        #region Fields and Properties

        Input pressureInput;
        Input temperatureInput;
        Input kfactor;

        B001 b001 = new B001();
        B003 b003 = new B003();
        B004 b004 = new B004();
        B005 b005 = new B005();
        B007 b007 = new B007();
        B010 b010 = new B010();
        B201 b201 = new B201();

        #endregion
    }
}
