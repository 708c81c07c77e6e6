/*
 * Builds a gas vortex meter uncertainty calculation by chaining seven blocks and exposing the flow
 * outputs of b803 as its results. The constructor registers the blocks and switches off every
 * block input or option group that this module fills itself. InitInputs adds one coverage factor,
 * one pressure and one temperature, and InitOutputs republishes twelve b803 outputs as four value,
 * absolute and relative uncertainty groups. CalculateModule, wired as CalculateModuleMethod,
 * copies values along the chain. The shared inputs and the b004 arrays go into b001, b003, b005,
 * b007 and b010, b007's chosen options are mirrored onto b010, and the results of b005, b007 and
 * b010 end up in b803.
 */
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
   /// <summary>
   /// Combines existing blocks rather than computing anything itself; each value it passes on is
   /// copied from a module input, a b004 array or another block's output.
   /// </summary>
   public class M803 : UncertaintyCalculation
   {
      #region Calculation Info

      /// <summary>
      /// Assigned to Title in the constructor.
      /// </summary>
      public const string CalcTitle = "Gas Vortex Meter";
      /// <summary>
      /// Assigned to UncertaintyRef in the constructor.
      /// </summary>
      public const string UncertaintyCalcRef = "M803";

      #endregion  // Calculation Info

      /// <summary>
      /// Created in InitInputs and read in CalculateModule, where its value and units are copied
      /// into b001, b005, b007 and b010.
      /// </summary>
      Input pressureInput;
      /// <summary>
      /// Created in InitInputs and copied into b003, b005, b007 and b010 in CalculateModule.
      /// </summary>
      Input temperatureInput;

      /// <summary>
      /// The block instances are created when the object is constructed, so they already exist when
      /// the constructor body adds them to Blocks and calls GetInput on them.
      /// </summary>
      B001 b001 = new B001();
      B003 b003 = new B003();
      B004 b004 = new B004();
      B005 b005 = new B005();
      B007 b007 = new B007();
      B010 b010 = new B010();
      B803 b803 = new B803();

      /// <summary>
      /// The single coverage factor copied into the KFactor input of b001, b003, b005, b007, b010
      /// and b803, so every block expands its uncertainty with the same k.
      /// </summary>
      Input kfactor;

      #region Constructor

      /// <summary>
      /// Registers the blocks and then marks as inactive each block input that CalculateModule
      /// overwrites, so the shared value is the only one in play.
      /// </summary>
      public M803()
       : base()
      {
         Title = CalcTitle;
         UncertaintyRef = UncertaintyCalcRef;
         Blocks.Add(b004);
         Blocks.Add(b001);
         Blocks.Add(b003);
         Blocks.Add(b005);
         Blocks.Add(b007);
         Blocks.Add(b010);
         Blocks.Add(b803);

         // These receive this module's own Pressure and Temperature in CalculateModule.
         b001.GetInput("Pressure").IsActive = false;
         b003.GetInput("Temperature").IsActive = false;

         // The KFactor of every block except b004 is driven from the kfactor input; b004 has no
         // KFactor input switched off here.
         b001.GetInput("KFactor").IsActive = false;
         b003.GetInput("KFactor").IsActive = false;
         b005.GetInput("KFactor").IsActive = false;
         b007.GetInput("KFactor").IsActive = false;
         b010.GetInput("KFactor").IsActive = false;
         b803.GetInput("KFactor").IsActive = false;

         // b007 gets its line conditions from this module's inputs and its pressure and
         // temperature uncertainties from b001 and b003. Its UEOS_lpc comes from b005's U_EOS
         // input.
         b007.GetInput("LinePress").IsActive = false;
         b007.GetInput("LineTemp").IsActive = false;
         b007.GetInput("UPress").IsActive = false;
         b007.GetInput("UTemp").IsActive = false;
         b007.GetInput("UEOS_lpc").IsActive = false;

         // b010's option groups are not chosen independently: CalculateModule copies the option
         // picked in b007's group of the same name into each of these.
         b010.GetOptionGroup("CalcLineDensity").IsActive = false;
         b010.GetOptionGroup("CalcStdDensity").IsActive = false;
         b010.GetOptionGroup("Std").IsActive = false;
         b010.GetOptionGroup("addto").IsActive = false;

         b010.GetOptionGroup("TabYrOptnGp").IsActive = false;
         b010.GetOptionGroup("RefTemp83").IsActive = false;
         b010.GetOptionGroup("RefTemp89").IsActive = false;
         b010.GetOptionGroup("RefTemp95").IsActive = false;

         // Every b010 input switched off here is written in CalculateModule, taking its value from
         // this module, from b001 or b003, or from b007.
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

         // The density comes from b005, the VCF from b007 and the ECF from b010, each with its
         // expanded absolute uncertainty. CalculateModule writes these six inputs.
         b803.GetInput("Density").IsActive = false;
         b803.GetInput("U_Density").IsActive = false;
         b803.GetInput("VCF").IsActive = false;
         b803.GetInput("U_VCF").IsActive = false;
         b803.GetInput("ECF").IsActive = false;
         b803.GetInput("U_ECF").IsActive = false;

         // Hooks the copy-and-wire routine below into the base class.
         CalculateModuleMethod = CalculateModule;
      }

      #endregion Constructor

      #region PDInitialisation

      /// <summary>
      /// Adds no option groups of its own; the options shown come from the blocks, and b010's are
      /// kept in step with b007's.
      /// </summary>
      protected override void InitOptionGroups()
      {
      }

      #endregion // PDInitialisation

      /// <summary>
      /// Declares the three inputs shared by the blocks. The defaults are k = 2.0, 60 psia and 50
      /// °F; the units chosen here travel with the values into the blocks.
      /// </summary>
      protected override void InitInputs()
      {
         // Coverage Factor
         kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);

         // Pressure
         pressureInput = AddInput("Inputs", "Pressure", 60.0, true, new UTPressureU(), PressureUUnits.psia);
         pressureInput.Description = "The pressure at which the uncertainty is estimated";

         // Temperature
         temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
         temperatureInput.Description = "The temperature at which the uncertainty is estimated";
      }

      /// <summary>
      /// Adds no constants of its own.
      /// </summary>
      protected override void InitConstants()
      {
      }

      /// <summary>
      /// Adds no intermediates of its own.
      /// </summary>
      protected override void InitIntermediates()
      {
      }

      /// <summary>
      /// Only b803 results are published. Each flow quantity contributes three outputs: its rate,
      /// its expanded absolute uncertainty and its expanded relative uncertainty.
      /// </summary>
      protected override void InitOutputs()
      {
         // B803
         Output b803_VolFlowRate = AddOutput(b803.GetOutput("VolFlowRate"), true);
         Output b803_VolExpAbsUnc = AddOutput(b803.GetOutput("VolExpAbsUnc"), true);
         Output b803_VolExpRelUnc = AddOutput(b803.GetOutput("VolExpRelUnc"), true);

         Output b803_StdFlowRate = AddOutput(b803.GetOutput("StdFlowRate"), true);
         Output b803_StdExpAbsUnc = AddOutput(b803.GetOutput("StdExpAbsUnc"), true);
         Output b803_StdExpRelUnc = AddOutput(b803.GetOutput("StdExpRelUnc"), true);

         Output b803_MassFlowRate = AddOutput(b803.GetOutput("MassFlowRate"), true);
         Output b803_MassExpAbsUnc = AddOutput(b803.GetOutput("MassExpAbsUnc"), true);
         Output b803_MassExpRelUnc = AddOutput(b803.GetOutput("MassExpRelUnc"), true);

         Output b803_EnergyFlowRate = AddOutput(b803.GetOutput("EnergyFlowRate"), true);
         Output b803_EnergyExpAbsUnc = AddOutput(b803.GetOutput("EnergyExpAbsUnc"), true);
         Output b803_EnergyExpRelUnc = AddOutput(b803.GetOutput("EnergyExpRelUnc"), true);

         // Groups each triple under a caption in the order value, absolute, relative, giving four
         // groups for volume, standard volume, mass and energy flow.
         AddUncertaintyOutput("Volume flow rate", b803_VolFlowRate, b803_VolExpAbsUnc, b803_VolExpRelUnc);
         AddUncertaintyOutput("Standard volume flow rate", b803_StdFlowRate, b803_StdExpAbsUnc, b803_StdExpRelUnc);
         AddUncertaintyOutput("Mass flow rate", b803_MassFlowRate, b803_MassExpAbsUnc, b803_MassExpRelUnc);
         AddUncertaintyOutput("Energy flow rate", b803_EnergyFlowRate, b803_EnergyExpAbsUnc, b803_EnergyExpRelUnc);
      }

      /// <summary>
      /// Adds no activation rules; the deactivations are all made once in the constructor.
      /// </summary>
      protected override void InitActivations()
      {
      }

      /// <summary>
      /// Pushes inputs down the block chain in dependency order: b001 and b003 first, then b005,
      /// b007, the b007-to-b010 option mirroring, b010 and finally b803. It reads whatever the
      /// upstream outputs hold at the moment it runs.
      /// </summary>
      void CalculateModule()
      {
         // For example, with the default k of 2.0, b001 and every later block receive KFactor =
         // 2.0.
         b001.GetInput("KFactor").Value = kfactor.Value;
         // Units are copied with the value, so a pressure of 60 in psia reaches b001 as 60 psia
         // rather than as a bare 60.
         b001.GetInput("Pressure").Units = pressureInput.Units;
         b001.GetInput("Pressure").Value = pressureInput.Value;

         b003.GetInput("KFactor").Value = kfactor.Value;
         b003.GetInput("Temperature").Units = temperatureInput.Units;
         b003.GetInput("Temperature").Value = temperatureInput.Value;

         b005.GetInput("KFactor").Value = kfactor.Value;
         b005.GetInput("Pressure").Units = pressureInput.Units;
         b005.GetInput("Pressure").Value = pressureInput.Value;
         // The pressure and temperature uncertainties b005 uses are the expanded absolute
         // uncertainties that b001 and b003 report for the same conditions.
         b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
         b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
         b005.GetInput("Temperature").Units = temperatureInput.Units;
         b005.GetInput("Temperature").Value = temperatureInput.Value;
         b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
         b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

         // b007 and b010 get only the coverage factor here; the rest of their inputs are filled
         // further down.
         b007.GetInput("KFactor").Value = kfactor.Value;

         b010.GetInput("KFactor").Value = kfactor.Value;

         // The three arrays come from b004 and are handed to b005, b007 and b010 unchanged. The
         // composition array and the molecularMass array are indexed 0 to 21 by one fixed
         // component order, so each needs at least 22 entries.
         double[] PD = b004.GetCoverageFactor();
         double[] composition = b004.GetCompositionInputs();
         double[] molecularMass = b004.GetUncertaintyOutputs();

         // Density at Line Condition
         b005.PDDivArray = PD;
         // Index order used for all three blocks: 0 methane through 12 n-decane, then 13 nitrogen,
         // 14 carbon dioxide, 15 hydrogen, 16 water, 17 hydrogen sulphide, 18 helium, 19 argon, 20
         // carbon monoxide and 21 oxygen.
         b005.GetInput("Methane").Value = composition[0];
         b005.GetInput("Ethane").Value = composition[1];
         b005.GetInput("Propane").Value = composition[2];
         b005.GetInput("n-Butane").Value = composition[3];
         b005.GetInput("i-Butane").Value = composition[4];
         b005.GetInput("n-Pentane").Value = composition[5];
         b005.GetInput("i-Pentane").Value = composition[6];
         b005.GetInput("neo-Pentane").Value = composition[7];
         b005.GetInput("n-Hexane").Value = composition[8];
         b005.GetInput("n-Heptane").Value = composition[9];
         b005.GetInput("n-Octane").Value = composition[10];
         b005.GetInput("n-Nonane").Value = composition[11];
         b005.GetInput("n-Decane").Value = composition[12];
         b005.GetInput("Nitrogen").Value = composition[13];
         b005.GetInput("CarbonDioxide").Value = composition[14];
         b005.GetInput("Hydrogen").Value = composition[15];
         b005.GetInput("Water").Value = composition[16];
         b005.GetInput("HydrogenSulphide").Value = composition[17];
         b005.GetInput("Helium").Value = composition[18];
         b005.GetInput("Argon").Value = composition[19];
         b005.GetInput("CarbonMonoxide").Value = composition[20];
         b005.GetInput("Oxygen").Value = composition[21];
         // The Mol-prefixed inputs take the values b004.GetUncertaintyOutputs returned, in the
         // same component order as the composition.
         b005.GetInput("MolMethane").Value = molecularMass[0];
         b005.GetInput("MolEthane").Value = molecularMass[1];
         b005.GetInput("MolPropane").Value = molecularMass[2];
         b005.GetInput("Moln-Butane").Value = molecularMass[3];
         b005.GetInput("Moli-Butane").Value = molecularMass[4];
         b005.GetInput("Moln-Pentane").Value = molecularMass[5];
         b005.GetInput("Moli-Pentane").Value = molecularMass[6];
         b005.GetInput("Molneo-Pentane").Value = molecularMass[7];
         b005.GetInput("Moln-Hexane").Value = molecularMass[8];
         b005.GetInput("Moln-Heptane").Value = molecularMass[9];
         b005.GetInput("Moln-Octane").Value = molecularMass[10];
         b005.GetInput("Moln-Nonane").Value = molecularMass[11];
         b005.GetInput("Moln-Decane").Value = molecularMass[12];
         b005.GetInput("MolNitrogen").Value = molecularMass[13];
         b005.GetInput("MolCarbonDioxide").Value = molecularMass[14];
         b005.GetInput("MolHydrogen").Value = molecularMass[15];
         b005.GetInput("MolWater").Value = molecularMass[16];
         b005.GetInput("MolHydrogenSulphide").Value = molecularMass[17];
         b005.GetInput("MolHelium").Value = molecularMass[18];
         b005.GetInput("MolArgon").Value = molecularMass[19];
         b005.GetInput("MolCarbonMonoxide").Value = molecularMass[20];
         b005.GetInput("MolOxygen").Value = molecularMass[21];

         // B007
         b007.PDDivArray = PD;
         // b007 receives exactly the same component values as b005 and b010, so all three work on
         // one composition.
         b007.GetInput("Methane").Value = composition[0];
         b007.GetInput("Ethane").Value = composition[1];
         b007.GetInput("Propane").Value = composition[2];
         b007.GetInput("n-Butane").Value = composition[3];
         b007.GetInput("i-Butane").Value = composition[4];
         b007.GetInput("n-Pentane").Value = composition[5];
         b007.GetInput("i-Pentane").Value = composition[6];
         b007.GetInput("neo-Pentane").Value = composition[7];
         b007.GetInput("n-Hexane").Value = composition[8];
         b007.GetInput("n-Heptane").Value = composition[9];
         b007.GetInput("n-Octane").Value = composition[10];
         b007.GetInput("n-Nonane").Value = composition[11];
         b007.GetInput("n-Decane").Value = composition[12];
         b007.GetInput("Nitrogen").Value = composition[13];
         b007.GetInput("CarbonDioxide").Value = composition[14];
         b007.GetInput("Hydrogen").Value = composition[15];
         b007.GetInput("Water").Value = composition[16];
         b007.GetInput("HydrogenSulphide").Value = composition[17];
         b007.GetInput("Helium").Value = composition[18];
         b007.GetInput("Argon").Value = composition[19];
         b007.GetInput("CarbonMonoxide").Value = composition[20];
         b007.GetInput("Oxygen").Value = composition[21];
         b007.GetInput("MolMethane").Value = molecularMass[0];
         b007.GetInput("MolEthane").Value = molecularMass[1];
         b007.GetInput("MolPropane").Value = molecularMass[2];
         b007.GetInput("Moln-Butane").Value = molecularMass[3];
         b007.GetInput("Moli-Butane").Value = molecularMass[4];
         b007.GetInput("Moln-Pentane").Value = molecularMass[5];
         b007.GetInput("Moli-Pentane").Value = molecularMass[6];
         b007.GetInput("Molneo-Pentane").Value = molecularMass[7];
         b007.GetInput("Moln-Hexane").Value = molecularMass[8];
         b007.GetInput("Moln-Heptane").Value = molecularMass[9];
         b007.GetInput("Moln-Octane").Value = molecularMass[10];
         b007.GetInput("Moln-Nonane").Value = molecularMass[11];
         b007.GetInput("Moln-Decane").Value = molecularMass[12];
         b007.GetInput("MolNitrogen").Value = molecularMass[13];
         b007.GetInput("MolCarbonDioxide").Value = molecularMass[14];
         b007.GetInput("MolHydrogen").Value = molecularMass[15];
         b007.GetInput("MolWater").Value = molecularMass[16];
         b007.GetInput("MolHydrogenSulphide").Value = molecularMass[17];
         b007.GetInput("MolHelium").Value = molecularMass[18];
         b007.GetInput("MolArgon").Value = molecularMass[19];
         b007.GetInput("MolCarbonMonoxide").Value = molecularMass[20];
         b007.GetInput("MolOxygen").Value = molecularMass[21];
         // These are the same line conditions and the same b001 and b003 uncertainties that b005
         // received.
         b007.GetInput("LinePress").Units = pressureInput.Units;
         b007.GetInput("LinePress").Value = pressureInput.Value;
         b007.GetInput("LineTemp").Units = temperatureInput.Units;
         b007.GetInput("LineTemp").Value = temperatureInput.Value;
         b007.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
         b007.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
         b007.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
         b007.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
         // Read from b005's U_EOS input, not from an output, so b007 uses whatever
         // equation-of-state uncertainty b005 currently holds.
         b007.GetInput("UEOS_lpc").Units = b005.GetInput("U_EOS").Units;
         b007.GetInput("UEOS_lpc").Value = b005.GetInput("U_EOS").Value;

         // Select Density at Line Condition
         var selectedOption = b007.GetOptionGroup("CalcLineDensity").Options.Where(x => x.BoolValue).FirstOrDefault();

         // Looks up the b010 option with the same Id and sets it, which relies on b007 and b010
         // using matching option Ids in this group.
         var b010LineDensityOption = b010.GetOptionGroup("CalcLineDensity").GetOption(selectedOption.Id);
         b010LineDensityOption.Value = true;

         // Select Standard Density
         selectedOption = b007.GetOptionGroup("CalcStdDensity").Options.Where(x => x.BoolValue).FirstOrDefault();

         // Standard-density method, mirrored the same way by Id.
         var b010StdDensityOption = b010.GetOptionGroup("CalcStdDensity").GetOption(selectedOption.Id);
         b010StdDensityOption.Value = true;

         // Select Density Reference Unit
         selectedOption = b007.GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();

         // Density reference choice, mirrored by Id.
         var b010DensityReferenceOption = b010.GetOptionGroup("Std").GetOption(selectedOption.Id);
         b010DensityReferenceOption.Value = true;

         // Select Input Option for Density Calculation
         selectedOption = b007.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();

         // Density input choice, mirrored by Id.
         var b010DensityOption = b010.GetOptionGroup("addto").GetOption(selectedOption.Id);
         b010DensityOption.Value = true;

         // Select Table Option
         selectedOption = b007.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();

         // Table choice, mirrored by Id.
         var b010TabOption = b010.GetOptionGroup("TabYrOptnGp").GetOption(selectedOption.Id);
         b010TabOption.Value = true;

         // Select Reference Temperature 
         selectedOption = b007.GetOptionGroup("RefTemp83").Options.Where(x => x.BoolValue).FirstOrDefault();

         // Each of the three reference-temperature groups is mirrored separately, so every one of
         // them needs a checked option in b007.
         var b010RefTemp83Option = b010.GetOptionGroup("RefTemp83").GetOption(selectedOption.Id);
         b010RefTemp83Option.Value = true;

          selectedOption = b007.GetOptionGroup("RefTemp89").Options.Where(x => x.BoolValue).FirstOrDefault();

         var b010RefTemp89Option = b010.GetOptionGroup("RefTemp89").GetOption(selectedOption.Id);
         b010RefTemp89Option.Value = true;

         selectedOption = b007.GetOptionGroup("RefTemp95").Options.Where(x => x.BoolValue).FirstOrDefault();

         var b010RefTemp95Option = b010.GetOptionGroup("RefTemp95").GetOption(selectedOption.Id);
         b010RefTemp95Option.Value = true;


         // B010
         b010.PDDivArray = PD;
         b010.GetInput("Methane").Value = composition[0];
         b010.GetInput("Ethane").Value = composition[1];
         b010.GetInput("Propane").Value = composition[2];
         b010.GetInput("n-Butane").Value = composition[3];
         b010.GetInput("i-Butane").Value = composition[4];
         b010.GetInput("n-Pentane").Value = composition[5];
         b010.GetInput("i-Pentane").Value = composition[6];
         b010.GetInput("neo-Pentane").Value = composition[7];
         b010.GetInput("n-Hexane").Value = composition[8];
         b010.GetInput("n-Heptane").Value = composition[9];
         b010.GetInput("n-Octane").Value = composition[10];
         b010.GetInput("n-Nonane").Value = composition[11];
         b010.GetInput("n-Decane").Value = composition[12];
         b010.GetInput("Nitrogen").Value = composition[13];
         b010.GetInput("CarbonDioxide").Value = composition[14];
         b010.GetInput("Hydrogen").Value = composition[15];
         b010.GetInput("Water").Value = composition[16];
         b010.GetInput("HydrogenSulphide").Value = composition[17];
         b010.GetInput("Helium").Value = composition[18];
         b010.GetInput("Argon").Value = composition[19];
         b010.GetInput("CarbonMonoxide").Value = composition[20];
         b010.GetInput("Oxygen").Value = composition[21];
         b010.GetInput("MolMethane").Value = molecularMass[0];
         b010.GetInput("MolEthane").Value = molecularMass[1];
         b010.GetInput("MolPropane").Value = molecularMass[2];
         b010.GetInput("Moln-Butane").Value = molecularMass[3];
         b010.GetInput("Moli-Butane").Value = molecularMass[4];
         b010.GetInput("Moln-Pentane").Value = molecularMass[5];
         b010.GetInput("Moli-Pentane").Value = molecularMass[6];
         b010.GetInput("Molneo-Pentane").Value = molecularMass[7];
         b010.GetInput("Moln-Hexane").Value = molecularMass[8];
         b010.GetInput("Moln-Heptane").Value = molecularMass[9];
         b010.GetInput("Moln-Octane").Value = molecularMass[10];
         b010.GetInput("Moln-Nonane").Value = molecularMass[11];
         b010.GetInput("Moln-Decane").Value = molecularMass[12];
         b010.GetInput("MolNitrogen").Value = molecularMass[13];
         b010.GetInput("MolCarbonDioxide").Value = molecularMass[14];
         b010.GetInput("MolHydrogen").Value = molecularMass[15];
         b010.GetInput("MolWater").Value = molecularMass[16];
         b010.GetInput("MolHydrogenSulphide").Value = molecularMass[17];
         b010.GetInput("MolHelium").Value = molecularMass[18];
         b010.GetInput("MolArgon").Value = molecularMass[19];
         b010.GetInput("MolCarbonMonoxide").Value = molecularMass[20];
         b010.GetInput("MolOxygen").Value = molecularMass[21];
         // Line conditions and their uncertainties are the same values that b005 and b007
         // received.
         b010.GetInput("LinePress").Units = pressureInput.Units;
         b010.GetInput("LinePress").Value = pressureInput.Value;
         b010.GetInput("LineTemp").Units = temperatureInput.Units;
         b010.GetInput("LineTemp").Value = temperatureInput.Value;
         b010.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
         b010.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
         b010.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
         b010.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
         // b010 takes the VCF that b007 reported, keeping the two blocks consistent on volume
         // correction.
         b010.GetInput("B010_VCF").Value = b007.GetOutput("VCF").Value;
         b010.GetInput("B010_VCF").Units = b007.GetOutput("VCF").Units;
         // Both B010_U_EOS_den and UEOS_lpc come from b007's UEOS_lpc, which was itself copied
         // from b005's U_EOS. One equation-of-state uncertainty therefore reaches b010 twice.
         b010.GetInput("B010_U_EOS_den").Value = b007.GetInput("UEOS_lpc").Value;
         b010.GetInput("B010_U_EOS_den").Units = b007.GetInput("UEOS_lpc").Units;
         // Base pressure and temperature are read from b007's inputs, which stay active. Whatever
         // base conditions are set on b007 are followed by b010.
         b010.GetInput("BasePress").Value = b007.GetInput("BasePress").Value;
         b010.GetInput("BasePress").Units = b007.GetInput("BasePress").Units;
         b010.GetInput("BaseTemp").Value = b007.GetInput("BaseTemp").Value;
         b010.GetInput("BaseTemp").Units = b007.GetInput("BaseTemp").Units;
         b010.GetInput("UEOS_lpc").Value = b007.GetInput("UEOS_lpc").Value;
         b010.GetInput("UEOS_lpc").Units = b007.GetInput("UEOS_lpc").Units;
         b010.GetInput("UEOS_bpc").Value = b007.GetInput("UEOS_bpc").Value;
         b010.GetInput("UEOS_bpc").Units = b007.GetInput("UEOS_bpc").Units;
         // B010_U_press and B010_U_temp repeat the b001 and b003 expanded uncertainties already
         // placed in UPress and UTemp.
         b010.GetInput("B010_U_press").Units = b001.GetOutput("ExpAbsUnc").Units;
         b010.GetInput("B010_U_press").Value = b001.GetOutput("ExpAbsUnc").Value;
         b010.GetInput("B010_U_temp").Units = b003.GetOutput("ExpAbsUnc").Units;
         b010.GetInput("B010_U_temp").Value = b003.GetOutput("ExpAbsUnc").Value;

         // Gas Vortex
         b803.GetInput("KFactor").Value = kfactor.Value;
         b803.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
         b803.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;
         b803.GetInput("U_Density").Value = b005.GetOutput("ExpAbsDensity").Value;
         b803.GetInput("U_Density").Units = b005.GetOutput("ExpAbsDensity").Units;
         b803.GetInput("VCF").Value = b007.GetOutput("VCF").Value;
         b803.GetInput("VCF").Units = b007.GetOutput("VCF").Units;
         b803.GetInput("U_VCF").Value = b007.GetOutput("ExpAbsVCF").Value;
         b803.GetInput("U_VCF").Units = b007.GetOutput("ExpAbsVCF").Units;
         // The energy correction input is the only b803 value that depends on b010, so the b010
         // wiring above feeds the published energy flow results.
         b803.GetInput("ECF").Value = b010.GetOutput("ECF").Value;
         b803.GetInput("ECF").Units = b010.GetOutput("ECF").Units;
         b803.GetInput("U_ECF").Value = b010.GetOutput("ExpAbsECF").Value;
         b803.GetInput("U_ECF").Units = b010.GetOutput("ExpAbsECF").Units;
      }
   }
}
