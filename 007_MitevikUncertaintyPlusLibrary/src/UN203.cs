using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN203:MultipleMeter
    {
        public const string CalcTitle = "LNG USM (Calculated density, VCF and ECF) ";
        public const string UncertaintyCalcRef = "UN-203";


        #region Inputs
        Input temperatureInput;
        Input kfactor;
        Input velocityInput;
        #endregion

        #region Intermediates
        //These are here to be initialized out of order so we can do our calculations later
        BL001 b001 = new BL001();
        BL003 b003 = new BL003();
        BL004 b004 = new BL004();
        BL034 b034 = new BL034();
        BL035 b035 = new BL035();
        BL009 b009 = new BL009();
        #endregion

        public UN203()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // Block order in Blocks is b004 first, then the derived blocks and bl201 last,
            // matching the order in which CalculateModule feeds values from one block to the next.
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b034);
            Blocks.Add(b035);
            Blocks.Add(b009);
            Blocks.Add(bl201);
            //remove metrology from inputs here in constructor so it is out of the way.
            aps.Value = 5;
            gaugePressureInput.Value = 5;
            // Inputs switched off here are filled by CalculateModule from the shared inputs or
            // from other blocks, so the user sets each value only once.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b034.GetInput("KFactor").IsActive = false;
            b035.GetInput("KFactor").IsActive = false;
            b009.GetInput("KFactor").IsActive = false;
            bl201.GetInput("KFactor").IsActive = false;
            
            //remove metrology from b035
            b035.GetInput("LinePress").IsActive = false;
            b035.GetInput("LineTemp").IsActive = false;
            b035.GetInput("UPress").IsActive = false;
            b035.GetInput("UTemp").IsActive = false;
            b035.GetInput("UEOS_lpc").IsActive = false;

            //remove metrology from b009
            b009.GetOptionGroup("CalcStdDensity").IsActive = false;
            b009.GetOptionGroup("Std").IsActive = false;
            b009.GetOptionGroup("addto").IsActive = false;
            b009.GetOptionGroup("TabYrOptnGp").IsActive = false;
            b009.GetOptionGroup("RefTemp83").IsActive = false;
            b009.GetOptionGroup("RefTemp89").IsActive = false;
            b009.GetOptionGroup("RefTemp95").IsActive = false;
            b009.GetInput("LinePress").IsActive = false;
            b009.GetInput("LineTemp").IsActive = false;
            b009.GetInput("UPress").IsActive = false;
            b009.GetInput("UTemp").IsActive = false;
            b009.GetInput("B010_VCF").IsActive = false;
            b009.GetInput("B010_U_EOS_den").IsActive = false;
            b009.GetInput("BasePress").IsActive = false;
            b009.GetInput("BaseTemp").IsActive = false;
            b009.GetInput("UEOS_lpc").IsActive = false;
            b009.GetInput("UEOS_bpc").IsActive = false;
            b009.GetInput("B010_U_press").IsActive = false;
            b009.GetInput("B010_U_temp").IsActive = false;

            //now move on to calc 203. first initialize all of the calc 203 inputs that need updating
            bl201.GetInput("P").IsActive = false;
            bl201.GetInput("U_P").IsActive = false;
            bl201.GetInput("T").IsActive = false;
            bl201.GetInput("U_T").IsActive = false;
            bl201.GetInput("pl").IsActive = false;
            bl201.GetInput("U_pl").IsActive = false;
            bl201.GetInput("VCF").IsActive = false;
            bl201.GetInput("U_VCF").IsActive = false;
            bl201.GetInput("ECF").IsActive = false;
            bl201.GetInput("U_ECF").IsActive = false;

            //hide the energy composition fields that are not used for LNG
            var unusedComponents = new[] { "neo-Pentane", "n-Heptane", "n-Octane", "n-Nonane", "n-Decane", "CarbonDioxide", "Hydrogen", "Water", "HydrogenSulphide", "Helium", "Argon", "CarbonMonoxide" };
            foreach (var suffix in new[] { "", "Mol", "Ucg", "Ur", "Ui" })
            {
                foreach (var component in unusedComponents)
                {
                    b004.GetInput(component + suffix).IsActive = false;
                }
            }

            //remove unnecessary energy composition fields
            b004.CompositionInputs.RemoveAll(x => x.PrimaryInput.Id == "neo-Pentane" || x.PrimaryInput.Id == "n-Heptane" || x.PrimaryInput.Id == "n-Octane" || x.PrimaryInput.Id == "n-Nonane" || x.PrimaryInput.Id == "n-Decane" || x.PrimaryInput.Id == "CarbonDioxide" || x.PrimaryInput.Id == "Hydrogen" || x.PrimaryInput.Id == "Water" || x.PrimaryInput.Id == "HydrogenSulphide" || x.PrimaryInput.Id == "Helium" || x.PrimaryInput.Id == "Argon" || x.PrimaryInput.Id == "CarbonMonoxide");
            // CalculateModule is assigned as the module's calculation step so the block chain runs
            // on every calculation.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // The coverage factor is added before base.InitInputs so it sits first among the
            // inputs; its value is copied into every block, so one k applies to all expanded
            // uncertainties.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            base.InitInputs();
            //a temperature input so we have something to pass
            temperatureInput = AddInput("Inputs", "Temperature", -160, true, new UTTemperature(),
                TemperatureUnits.Celcius);
            temperatureInput.Description= "The temperature at which the uncertainty is estimated";
            // Default velocity is 30 m/s, passed to bl201 only.
            velocityInput = AddInput("Inputs", "v", "Velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();
            //grab the outputs from cal 203
            //dont use staticOutput here since we will want to calculate these
            var output0 = AddOutput(bl201.GetOutput("VolumeFlow"),true);
            var output1 = AddOutput(bl201.GetOutput("ObVolExpAbs"), true);
            var output2 = AddOutput(bl201.GetOutput("ObVolExpRel"), true);
            var output3 = AddOutput(bl201.GetOutput("StdFlowRate"), true);
            var output4 = AddOutput(bl201.GetOutput("StdExpAbs"), true);
            var output5 = AddOutput(bl201.GetOutput("StdExpRel"), true);
            var output6 = AddOutput(bl201.GetOutput("MassFlow"), true);
            var output7 = AddOutput(bl201.GetOutput("MassExpAbs"), true);
            var output8 = AddOutput(bl201.GetOutput("MassExpRel"), true);
            var output9 = AddOutput(bl201.GetOutput("EnergyFlowRate"), true);
            var output10 = AddOutput(bl201.GetOutput("EnergyExpAbs"), true);
            var output11 = AddOutput(bl201.GetOutput("EnergyExpRel"), true);
            AddUncertaintyOutput("Observed volume flow rate",output0, output1, output2);
            AddUncertaintyOutput("Standard volume flow rate", output3, output4, output5);
            AddUncertaintyOutput("Mass flow rate", output6, output7, output8);
            AddUncertaintyOutput("Energy flow rate", output9, output10, output11);
        }


        void CalculateModule()
        {
            // The base calculation runs first because absolutePressureValue, gaugePressureValue
            // and pressureUnit used below are read after it.
            base.CalculateModule();
            //pass states of inputs through which need to be updated before calculation
            //do kfactor first
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            // Uncertainty blocks get absolute pressure; gauge pressure is passed separately to
            // b001.
            b001.GetInput("Pressure").Value = absolutePressureValue; //the "true" dpp equivalent value we use just for calculating uncertainties
            b001.GetInput("GaugePressure").Units =
                gaugePressureInput.Units; //actual gauge pressure 
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            b034.GetInput("KFactor").Value = kfactor.Value;
            b034.GetInput("Pressure").Units = aps.Units;
            b034.GetInput("Pressure").Value = absolutePressureValue; //same deal
            // Pressure and temperature uncertainties come from b001 and b003 outputs read here, so
            // b001 and b003 must have produced current outputs before this point; changing the
            // order of these steps would feed stale uncertainties downstream.
            b034.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b034.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b034.GetInput("Temperature").Units = temperatureInput.Units;
            b034.GetInput("Temperature").Value = temperatureInput.Value;
            b034.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b034.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            b035.GetInput("KFactor").Value = kfactor.Value;
            b009.GetInput("KFactor").Value = kfactor.Value;
            // Composition, its uncertainties and the coverage factors are read from b004 once and
            // reused for b034, b035 and b009, so all three blocks see the same composition.
            var pddiv = b004.GetCoverageFactor();
            var comp = b004.GetCompositionInputs();
            var uncOut = b004.GetUncertaintyOutputs();
            //now calc 034
            b034.GetInput("Methane").Value = comp[(int)ValidationProperty.Methane];
            b034.GetInput("Ethane").Value = comp[(int)ValidationProperty.Ethane];
            b034.GetInput("Propane").Value = comp[(int)ValidationProperty.Propane];
            b034.GetInput("n-Butane").Value = comp[(int)ValidationProperty.nButane];
            b034.GetInput("i-Butane").Value = comp[(int)ValidationProperty.iButane];
            b034.GetInput("n-Pentane").Value = comp[(int)ValidationProperty.nPentane];
            b034.GetInput("i-Pentane").Value = comp[(int)ValidationProperty.iPentane];
            b034.GetInput("n-Hexane").Value = comp[(int)ValidationProperty.nHexane];
            b034.GetInput("Nitrogen").Value = comp[(int)ValidationProperty.Nitrogen];
            b034.GetInput("Oxygen").Value = comp[(int)ValidationProperty.Oxygen];
            b034.GetInput("MolMethane").Value = uncOut[(int)ValidationProperty.Methane];
            b034.GetInput("MolEthane").Value = uncOut[(int)ValidationProperty.Ethane];
            b034.GetInput("MolPropane").Value =  uncOut[(int)ValidationProperty.Propane];
            b034.GetInput("Moln-Butane").Value =  uncOut[(int)ValidationProperty.nButane];
            b034.GetInput("Moli-Butane").Value =  uncOut[(int)ValidationProperty.iButane];
            b034.GetInput("Moln-Pentane").Value =  uncOut[(int)ValidationProperty.nPentane];
            b034.GetInput("Moli-Pentane").Value =  uncOut[(int)ValidationProperty.iPentane];
            b034.GetInput("Moln-Hexane").Value =  uncOut[(int)ValidationProperty.nHexane];
            b034.GetInput("MolNitrogen").Value =  uncOut[(int)ValidationProperty.Nitrogen];
            b034.GetInput("MolOxygen").Value = uncOut[(int)ValidationProperty.Oxygen];
            // Each option group choice made on b034 is copied to b035 by Id; FirstOrDefault
            // returns null if no option in the group is selected, and z.Id would then throw, so
            // every group must always have one option set.
            var z = b034.GetOptionGroup("Method").Options.Where(x => x.BoolValue).FirstOrDefault();
            b035.GetOptionGroup("Method").GetOption(z.Id).Value = true;
            z = b034.GetOptionGroup("COSTALDMethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            b035.GetOptionGroup("COSTALDMethod").GetOption(z.Id).Value = true;
            z = b034.GetOptionGroup("PressureOption").Options.Where(x => x.BoolValue).FirstOrDefault();
            b035.GetOptionGroup("PressureOption").GetOption(z.Id).Value = true;
            //calculate 035
            b035.GetInput("Methane").Value = comp[(int)ValidationProperty.Methane];
            b035.GetInput("Ethane").Value = comp[(int)ValidationProperty.Ethane];
            b035.GetInput("Propane").Value = comp[(int)ValidationProperty.Propane];
            b035.GetInput("n-Butane").Value = comp[(int)ValidationProperty.nButane];
            b035.GetInput("i-Butane").Value = comp[(int)ValidationProperty.iButane];
            b035.GetInput("n-Pentane").Value = comp[(int)ValidationProperty.nPentane];
            b035.GetInput("i-Pentane").Value = comp[(int)ValidationProperty.iPentane];
            b035.GetInput("n-Hexane").Value = comp[(int)ValidationProperty.nHexane];
            b035.GetInput("Nitrogen").Value = comp[(int)ValidationProperty.Nitrogen];
            b035.GetInput("Oxygen").Value = comp[(int)ValidationProperty.Oxygen];
            b035.GetInput("MolMethane").Value = uncOut[(int)ValidationProperty.Methane];
            b035.GetInput("MolEthane").Value = uncOut[(int)ValidationProperty.Ethane];
            b035.GetInput("MolPropane").Value = uncOut[(int)ValidationProperty.Propane];
            b035.GetInput("Moln-Butane").Value = uncOut[(int)ValidationProperty.nButane];
            b035.GetInput("Moli-Butane").Value = uncOut[(int)ValidationProperty.iButane];
            b035.GetInput("Moln-Pentane").Value = uncOut[(int)ValidationProperty.nPentane];
            b035.GetInput("Moli-Pentane").Value = uncOut[(int)ValidationProperty.iPentane];
            b035.GetInput("Moln-Hexane").Value = uncOut[(int)ValidationProperty.nHexane];
            b035.GetInput("MolNitrogen").Value = uncOut[(int)ValidationProperty.Nitrogen];
            b035.GetInput("MolOxygen").Value = uncOut[(int)ValidationProperty.Oxygen];
            b035.GetInput("LinePress").Units = aps.Units;
            b035.GetInput("LinePress").Value = absolutePressureValue;
            b035.pressureUnit.Units = pressureUnit.Units;
            b035.GetInput("LineTemp").Units = temperatureInput.Units;
            b035.GetInput("LineTemp").Value = temperatureInput.Value;
            b035.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b035.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b035.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b035.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // The equation-of-state uncertainty for b035 is taken from an input of b034, not an
            // output, so b035 uses the value set on b034.
            b035.GetInput("UEOS_lpc").Units = b034.GetInput("U_EOSpc").Units;
            b035.GetInput("UEOS_lpc").Value = b034.GetInput("U_EOSpc").Value;

            // Option choices flow onward from b035 to b009 the same way, so b009 follows whatever
            // standard, reference temperature and method b035 holds; the groups were hidden on
            // b009 in the constructor so they can only be driven from here.
            z = b035.GetOptionGroup("CalcStdDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("CalcStdDensity").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("Std").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("addto").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("TabYrOptnGp").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("RefTemp83").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("RefTemp83").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("RefTemp89").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("RefTemp89").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("RefTemp95").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("RefTemp95").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("Method").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("Method").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("COSTALDMethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("COSTALDMethod").GetOption(z.Id).Value = true;
            z = b035.GetOptionGroup("PressureOption").Options.Where(x => x.BoolValue).FirstOrDefault();
            b009.GetOptionGroup("PressureOption").GetOption(z.Id).Value = true;
            //Calculate 009 (this is the ecf calculation)
            b009.PDDivArray = pddiv;
            b009.GetInput("Methane").Value = comp[(int)ValidationProperty.Methane];
            b009.GetInput("Ethane").Value = comp[(int)ValidationProperty.Ethane];
            b009.GetInput("Propane").Value = comp[(int)ValidationProperty.Propane];
            b009.GetInput("n-Butane").Value = comp[(int)ValidationProperty.nButane];
            b009.GetInput("i-Butane").Value = comp[(int)ValidationProperty.iButane];
            b009.GetInput("n-Pentane").Value = comp[(int)ValidationProperty.nPentane];
            b009.GetInput("i-Pentane").Value = comp[(int)ValidationProperty.iPentane];
            b009.GetInput("n-Hexane").Value = comp[(int)ValidationProperty.nHexane];
            b009.GetInput("Nitrogen").Value = comp[(int)ValidationProperty.Nitrogen];
            b009.GetInput("Oxygen").Value = comp[(int)ValidationProperty.Oxygen];
            b009.GetInput("MolMethane").Value = uncOut[(int)ValidationProperty.Methane];
            b009.GetInput("MolEthane").Value = uncOut[(int)ValidationProperty.Ethane];
            b009.GetInput("MolPropane").Value = uncOut[(int)ValidationProperty.Propane];
            b009.GetInput("Moln-Butane").Value = uncOut[(int)ValidationProperty.nButane];
            b009.GetInput("Moli-Butane").Value = uncOut[(int)ValidationProperty.iButane];
            b009.GetInput("Moln-Pentane").Value = uncOut[(int)ValidationProperty.nPentane];
            b009.GetInput("Moli-Pentane").Value = uncOut[(int)ValidationProperty.iPentane];
            b009.GetInput("Moln-Hexane").Value = uncOut[(int)ValidationProperty.nHexane];
            b009.GetInput("MolNitrogen").Value = uncOut[(int)ValidationProperty.Nitrogen];
            b009.GetInput("MolOxygen").Value = uncOut[(int)ValidationProperty.Oxygen];
            b009.GetInput("LinePress").Units = aps.Units;
            b009.GetInput("LinePress").Value = absolutePressureValue;
            b009.pressureUnit.Units = pressureUnit.Units;
            b009.GetInput("LineTemp").Units = temperatureInput.Units;
            b009.GetInput("LineTemp").Value = temperatureInput.Value;
            b009.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b009.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b009.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b009.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // The VCF and uncertainty terms for b009 come from b035, so b035 must be filled before
            // b009 and its VCF output must be current.
            b009.GetInput("B010_VCF").Value = b035.GetOutput("VCF").Value;
            b009.GetInput("B010_VCF").Units = b035.GetOutput("VCF").Units;
            b009.GetInput("B010_U_EOS_den").Value = b035.GetInput("UEOS_lpc").Value;
            b009.GetInput("B010_U_EOS_den").Units = b035.GetInput("UEOS_lpc").Units;
            // Base pressure and temperature for b009 are copied from b035's inputs so both blocks
            // work at the same base conditions.
            b009.GetInput("BasePress").Value = b035.GetInput("BasePress").Value;
            b009.GetInput("BasePress").Units = b035.GetInput("BasePress").Units;
            b009.GetInput("BaseTemp").Value = b035.GetInput("BaseTemp").Value;
            b009.GetInput("BaseTemp").Units = b035.GetInput("BaseTemp").Units;
            b009.GetInput("UEOS_lpc").Value = b035.GetInput("UEOS_lpc").Value;
            b009.GetInput("UEOS_lpc").Units = b035.GetInput("UEOS_lpc").Units;
            b009.GetInput("UEOS_bpc").Value = b035.GetInput("UEOS_bpc").Value;
            b009.GetInput("UEOS_bpc").Units = b035.GetInput("UEOS_bpc").Units;
            b009.GetInput("B010_U_press").Units = b001.GetOutput("ExpAbsUnc").Units;
            b009.GetInput("B010_U_press").Value = b001.GetOutput("ExpAbsUnc").Value;
            b009.GetInput("B010_U_temp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b009.GetInput("B010_U_temp").Value = b003.GetOutput("ExpAbsUnc").Value;

            //on the first calculation the property changes of 201 are suppressed while its inputs are filled
            if (firstTime)
            {
                bl201.IgnorePropertyChanges = true; //go read whats in the getter/setter
            }
            bl201.GetInput("KFactor").Value = kfactor.Value;
            bl201.GetInput("v").Units = velocityInput.Units;
            bl201.GetInput("v").Value = velocityInput.Value;
            bl201.GetInput("P").Units = aps.Units;
            bl201.GetInput("P").Value = absolutePressureValue;
            bl201.GetInput("U_P").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl201.GetInput("U_P").Value = b001.GetOutput("ExpAbsUnc").Value;
            bl201.GetInput("T").Units = temperatureInput.Units;
            bl201.GetInput("T").Value = temperatureInput.Value;
            bl201.GetInput("U_T").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl201.GetInput("U_T").Value = b003.GetOutput("ExpAbsUnc").Value;
            // bl201 takes density from b034, VCF from b035 and ECF from b009; these are the inputs
            // hidden from the user in the constructor, so they can only be set here.
            bl201.GetInput("pl").Units = b034.GetOutput("LNGDensity").Units;
            bl201.GetInput("pl").Value = b034.GetOutput("LNGDensity").Value;
            bl201.GetInput("U_pl").Units = b034.GetOutput("ExpAbsDensity").Units;
            bl201.GetInput("U_pl").Value = b034.GetOutput("ExpAbsDensity").Value;
            bl201.GetInput("U_pl_Relative").Units = b034.GetOutput("ExpRelDensity").Units;
            bl201.GetInput("U_pl_Relative").Value = b034.GetOutput("ExpRelDensity").Value;
            bl201.GetInput("VCF").Units = b035.GetOutput("VCF").Units;
            bl201.GetInput("VCF").Value = b035.GetOutput("VCF").Value;
            bl201.GetInput("U_VCF").Units = b035.GetOutput("ExpAbsVCF").Units;
            bl201.GetInput("U_VCF").Value = b035.GetOutput("ExpAbsVCF").Value;
            bl201.GetInput("U_VCF_Relative").Units = b035.GetOutput("RelAbsVCF").Units;
            bl201.GetInput("U_VCF_Relative").Value = b035.GetOutput("RelAbsVCF").Value;
            bl201.GetInput("ECF").Units = b009.GetOutput("ECF").Units;
            bl201.GetInput("ECF").Value = b009.GetOutput("ECF").Value;
            bl201.GetInput("U_ECF").Units = b009.GetOutput("ExpAbsECF").Units;
            // Suppression must be switched back off before the remaining U_ECF assignments,
            // otherwise bl201 would stay deaf to all later input changes.
            if (firstTime)
            {
                bl201.IgnorePropertyChanges = false;  //go read whats in the getter/setter
                firstTime = false;
            }
            // The U_ECF value is set only after property-change suppression is lifted on the first
            // run, so this assignment raises a change on bl201 even on the first calculation while
            // the inputs before it do not.
            bl201.GetInput("U_ECF").Value = b009.GetOutput("ExpAbsECF").Value;
            bl201.GetInput("U_ECF_Relative").Units = b009.GetOutput("RelAbsECF").Units;
            bl201.GetInput("U_ECF_Relative").Value = b009.GetOutput("RelAbsECF").Value;

            // The tables are refreshed after all inputs are set so they show the values from this
            // pass.
            bl201.UpdateInputTable();
            bl201.UpdateOutputTable();
        }
    }
}
