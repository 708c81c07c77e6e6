/*
 * Combines several calculation blocks into one uncertainty calculation titled "Thermal Mass
 * Meter", which reports mass, standard volume and energy flow rates, each with an expanded
 * absolute and a relative uncertainty taken from b801. The constructor registers the blocks and
 * deactivates every block input that the module fills itself. CalculateModule first runs the base
 * calculation. It then copies module-level values into the blocks: pressure, temperature, the
 * coverage factor and the mass flow rate. It also passes block outputs downstream: pressure
 * uncertainty from bl001, temperature from bl003, composition from bl004, standard density from
 * bl006 and calorific values from bl008, ending at b801. The blocks are linked only by these
 * copies, so each value read is whatever the source block holds at that moment.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
  /// <summary>
  /// Module whose results are the b801 outputs; the other blocks only produce intermediate values
  /// that CalculateModule passes into b801.
  /// </summary>
  public class UN801 : BaseModule
  {
    /// <summary>
    /// Assigned to Title in the constructor.
    /// </summary>
    public const string CalcTitle = "Thermal Mass Meter";
    /// <summary>
    /// Assigned to UncertaintyRef in the constructor.
    /// </summary>
    public const string UncertaintyCalcRef = "UN-801";
    /// <summary>
    /// Created in InitInputs with a default of 10 °C; its value and units feed the Temperature
    /// inputs of bl003 and bl005.
    /// </summary>
    private Input temperatureInput;

    /// <summary>
    /// The coverage factor, default 2.0; CalculateModule copies it into the KFactor input of every
    /// block except bl004.
    /// </summary>
    Input kfactor;

    /// <summary>
    /// Field initializers run before any base constructor, so these blocks already exist if a base
    /// class calls the overridden Init methods during construction; InitInputs writes to bl001 and
    /// relies on that.
    /// </summary>
    private BL001 bl001 = new BL001();
    private BL003 bl003 = new BL003();
    private BL004 bl004 = new BL004();
    /// <summary>
    /// bl005 and bl006 are declared as BL005 and BL006 but hold the NoNeoPentane subclasses.
    /// </summary>
    private BL005 bl005 = new BL005_NoNeoPentane();
    private BL006 bl006 = new BL006_NoNeoPentane();
    private BL008 bl008 = new BL008();
    private BL801 b801 = new BL801();

    public UN801()
    {
        Title = UN801.CalcTitle;
        UncertaintyRef = UN801.UncertaintyCalcRef;
        // Blocks are added with bl004 first and b801 last; this list is the module's block
        // collection.
        Blocks.Add(bl004);
        Blocks.Add(bl001);
        Blocks.Add(bl003);
        Blocks.Add(bl005);
        Blocks.Add(bl006);
        Blocks.Add(bl008);
        Blocks.Add(b801);

        // Pressure and Temperature are hidden because CalculateModule overwrites them on every
        // run, so user edits there would be lost.
        bl001.GetInput("Pressure").IsActive = false;
        bl003.GetInput("Temperature").IsActive = false;

        bl001.GetInput("KFactor").IsActive = false;
        bl003.GetInput("KFactor").IsActive = false;


        // Sets the "94" option of bl005's "Std" option group; this is the composition the
        // neopentane handler below relies on.
        bl005.GetOptionGroup("Std").GetOption("94").Value = true;

        // KFactor is hidden on each block that receives the shared coverage factor, so that
        // kfactor is the only place to set k.
        bl001.GetInput("KFactor").IsActive = false;
        bl003.GetInput("KFactor").IsActive = false;
        bl005.GetInput("KFactor").IsActive = false;
        bl006.GetInput("KFactor").IsActive = false;
        bl008.GetInput("KFactor").IsActive = false;

        // Every b801 input hidden here is written in CalculateModule from a module input or a
        // block output. U_press and U_temp are also written there but stay active.
        b801.GetInput("Pressure").IsActive = false;
        b801.GetInput("Temperature").IsActive = false;
        b801.GetInput("KFactor").IsActive = false;
        b801.GetOptionGroup("CalVal").IsActive = false;

        b801.GetInput("CVvol").IsActive = false;
        b801.GetInput("CVmass").IsActive = false;

        b801.GetInput("UVolCal").IsActive = false;
        b801.GetInput("UMassCal").IsActive = false;

        b801.GetInput("ps").IsActive = false;
        b801.GetInput("U_ps").IsActive = false;
        b801.GetInput("qm").IsActive = false;

        // 03/26/2025 - Only for 94 composition so if neoPentane changes all neopentane values must change.
        bl004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
        {
          // Other property changes on the bl004 input, such as units, are ignored.
          if (e.PropertyName == "Value")
          {
            var neoPentanebl005 = bl005.GetInput("2-Dimethylpropane (Neopentane)");
            Input x = bl006.GetInput("2-Dimethylpropane (Neopentane)");
            // Mirrors the new bl004 neo-Pentane value into bl006's neopentane input as soon as it
            // changes, without waiting for CalculateModule.
            x.Value = x.Value= ((Input)sender).Value;
          }
        };

        // Registers CalculateModule as the module's calculation delegate.
        CalculateModuleMethod = CalculateModule;
    }

    /// <summary>
    /// Creates the module-level inputs and seeds bl001 with their initial values, so bl001 is
    /// consistent before the first calculation.
    /// </summary>
    protected override void InitInputs()
    {
        // 03/06/2025 - as per BL001 change to only coverage
        kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
        // kfactor is added before the base inputs; aps is only available after base.InitInputs,
        // which is why the next line comes after this call.
        base.InitInputs();
        // Overrides the base default of aps with 2.0, then bl001's Pressure is seeded from it
        // below.
        this.aps.Value = 2.0;
        pressureUnit = AddInput("Inputs", "PressureUnit", "pressure unit", 1.0, false, new UTPressureU(), PressureUUnits.kPa);
        AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95.0, false, new UTFactor(), FactorUnits.PerCent);
        // The DP_Threshold input (default 95 %) is excluded from ranging.
        GetInput("DP_Threshold").IsRangable = false;
        temperatureInput = AddInput("Inputs", "Temperature", 10.0, true, new UTTemperature(), TemperatureUnits.Celcius);
        // Default mass flow rate of 5 kg/h; CalculateModule passes it to b801's qm input.
        AddInput("Inputs", "qm","Mass flow rate", 5.0, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        bl001.GetInput("Pressure").Units = this.aps.Units;
        // Seeds bl001 with aps.Value, whereas CalculateModule later uses absolutePressureValue.
        bl001.GetInput("Pressure").Value = this.aps.Value;
        bl001.GetInput("GaugePressure").Units = this.gaugePressureInput.Units;
        bl001.GetInput("GaugePressure").Value = gaugePressureValue;
        bl001.pressureUnit.Units = this.pressureUnit.Units;
        bl001.pressureUnit.Value = this.pressureUnit.Value;
        // Only bl001 gets KFactor here; the other blocks receive it in CalculateModule.
        bl001.GetInput("KFactor").Value = kfactor.Value;
    }

    protected override void InitConstants()
    {
    }

    protected override void InitIntermediates()
    {
    }

    /// <summary>
    /// Re-exposes nine b801 outputs as module outputs, sets display units for the rates and
    /// absolute uncertainties, and groups them into three rate/absolute/relative triples. The
    /// relative uncertainty outputs keep their own units.
    /// </summary>
    protected override void InitOutputs()
    {
      Output generatedMassFlowRate = AddOutput(b801.GetOutput("MassFlowRate"),true);
      Output generatedMassExpAbsUnc = AddOutput(b801.GetOutput("MassExpAbsUnc"), true);
      Output generatedMassExpRelUnc = AddOutput(b801.GetOutput("MassExpRelUnc"), true);
      // Mass results are shown in kg/s, although the qm input defaults to kg/h.
      generatedMassFlowRate.Units = MassPerTimeUnits.KgPers;
      generatedMassExpAbsUnc.Units = MassPerTimeUnits.KgPers;

      Output generatedStdFlowRate = AddOutput(b801.GetOutput("StdFlowRate"), true);
      Output generatedSdtlExpAbsUnc = AddOutput(b801.GetOutput("StdExpAbsUnc"), true);
      Output generatedStdExpRelUnc = AddOutput(b801.GetOutput("StdExpRelUnc"), true);
      generatedSdtlExpAbsUnc.Units = StandardVolumePerTimeUnits.m3pers;
      generatedStdFlowRate.Units = StandardVolumePerTimeUnits.m3pers;

      Output generatedEnergyFlowRate = AddOutput(b801.GetOutput("EnergyFlowRate"), true);
      Output generatedEnergyExpAbsUnc = AddOutput(b801.GetOutput("EnergyExpAbsUnc"), true);
      Output generatedEnergyExpRelUnc = AddOutput(b801.GetOutput("EnergyExpRelUnc"), true);
      generatedEnergyFlowRate.Units = EnergyPerTimeUnits.KJpers;
      generatedEnergyExpAbsUnc.Units = EnergyPerTimeUnits.KJpers;

      // Each call pairs a rate with its absolute and relative expanded uncertainty under one
      // label.
      AddUncertaintyOutput("Mass flow", generatedMassFlowRate, generatedMassExpAbsUnc, generatedMassExpRelUnc);
      AddUncertaintyOutput("Standard volume flow", generatedStdFlowRate, generatedSdtlExpAbsUnc, generatedStdExpRelUnc);
      AddUncertaintyOutput("Energy flow", generatedEnergyFlowRate, generatedEnergyExpAbsUnc, generatedEnergyExpRelUnc);


    }

    protected override void InitActivations()
    {
      base.InitActivations();
    }


    /// <summary>
    /// Pushes current inputs and upstream block results into downstream block inputs. Order
    /// matters: bl001 and bl003 outputs feed bl005 and b801, and bl006 and bl008 outputs feed b801
    /// last.
    /// </summary>
    protected void CalculateModule()
    {
        // Runs the base calculation first, before any values are propagated to the blocks.
        base.CalculateModule();

        bl001.GetInput("Pressure").Units = this.aps.Units;
        // Uses absolutePressureValue with aps.Units; the same pair goes to bl005 and b801 below.
        bl001.GetInput("Pressure").Value = this.absolutePressureValue;
        bl001.GetInput("GaugePressure").Units = this.gaugePressureInput.Units;
        bl001.GetInput("GaugePressure").Value = gaugePressureValue;

        bl001.pressureUnit.Units = this.pressureUnit.Units;
        bl001.pressureUnit.Value = this.pressureUnit.Value;

        bl001.GetInput("KFactor").Value = kfactor.Value;
        // bl001's expanded absolute uncertainty becomes b801's pressure uncertainty and, below,
        // bl005's UPress.
        b801.GetInput("U_press").Units  = bl001.GetOutput("ExpAbsUnc").Units;
        b801.GetInput("U_press").Value = bl001.GetOutput("ExpAbsUnc").Value;

        // bl003 propagations
        bl003.GetInput("KFactor").Value = kfactor.Value;
        bl003.GetInput("Temperature").Units = temperatureInput.Units;
        bl003.GetInput("Temperature").Value = temperatureInput.Value;

        // bl005 propagations
        bl005.GetInput("KFactor").Value = kfactor.Value;
        bl005.GetInput("Pressure").Units = aps.Units;
        bl005.GetInput("Pressure").Value = absolutePressureValue;
        bl005.pressureUnit.Units = pressureUnit.Units;
        bl005.GetInput("UPress").Units = bl001.GetOutput("ExpAbsUnc").Units;
        bl005.GetInput("UPress").Value = bl001.GetOutput("ExpAbsUnc").Value;
        bl005.GetInput("Temperature").Units = temperatureInput.Units;
        bl005.GetInput("Temperature").Value= temperatureInput.Value;
        bl005.GetInput("UTemp").Units = bl003.GetOutput("ExpAbsUnc").Units;
        bl005.GetInput("UTemp").Value = bl003.GetOutput("ExpAbsUnc").Value;

        // bl006 propagations
        bl006.GetInput("KFactor").Value = kfactor.Value;
        bl008.GetInput("KFactor").Value = kfactor.Value;

        // bl005 and bl006 arrays and composition
        double[] PDDivArray = bl004.GetCoverageFactor();
        double[] compInputs = bl004.GetCompositionInputs();
        double[] uncOutputs = bl004.GetUncertaintyOutputs();

        // bl005 arrays and composition
        bl005.PDDivArray = PDDivArray;
        bl005.GetInput("Methane").Value = compInputs[0];
        bl005.GetInput("Ethane").Value = compInputs[1];
        bl005.GetInput("Propane").Value = compInputs[2];
        bl005.GetInput("n-Butane").Value = compInputs[3];
        bl005.GetInput("i-Butane").Value = compInputs[4];
        bl005.GetInput("n-Pentane").Value = compInputs[5];
        bl005.GetInput("i-Pentane").Value = compInputs[6];
        bl005.GetInput("neo-Pentane").Value = compInputs[7];
        bl005.GetInput("n-Hexane").Value = compInputs[8];
        bl005.GetInput("n-Heptane").Value = compInputs[9];
        bl005.GetInput("n-Octane").Value = compInputs[10];
        bl005.GetInput("n-Nonane").Value = compInputs[11];
        bl005.GetInput("n-Decane").Value = compInputs[12];
        bl005.GetInput("Nitrogen").Value = compInputs[13];
        bl005.GetInput("CarbonDioxide").Value = compInputs[14];
        bl005.GetInput("Hydrogen").Value = compInputs[15];
        bl005.GetInput("Water").Value = compInputs[16];
        bl005.GetInput("HydrogenSulphide").Value = compInputs[17];
        bl005.GetInput("Helium").Value = compInputs[18];
        bl005.GetInput("Argon").Value = compInputs[19];
        bl005.GetInput("CarbonMonoxide").Value = compInputs[20];
        bl005.GetInput("Oxygen").Value = compInputs[21];

        bl005.GetInput("MolMethane").Value = uncOutputs[0];
        bl005.GetInput("MolEthane").Value = uncOutputs[1];
        bl005.GetInput("MolPropane").Value = uncOutputs[2];
        bl005.GetInput("Moln-Butane").Value = uncOutputs[3];
        bl005.GetInput("Moli-Butane").Value = uncOutputs[4];
        bl005.GetInput("Moln-Pentane").Value = uncOutputs[5];
        bl005.GetInput("Moli-Pentane").Value = uncOutputs[6];
        bl005.GetInput("Molneo-Pentane").Value = uncOutputs[7];
        bl005.GetInput("Moln-Hexane").Value = uncOutputs[8];
        bl005.GetInput("Moln-Heptane").Value = uncOutputs[9];
        bl005.GetInput("Moln-Octane").Value = uncOutputs[10];
        bl005.GetInput("Moln-Nonane").Value = uncOutputs[11];
        bl005.GetInput("Moln-Decane").Value = uncOutputs[12];
        bl005.GetInput("MolNitrogen").Value = uncOutputs[13];
        bl005.GetInput("MolCarbonDioxide").Value = uncOutputs[14];
        bl005.GetInput("MolHydrogen").Value = uncOutputs[15];
        bl005.GetInput("MolWater").Value = uncOutputs[16];
        bl005.GetInput("MolHydrogenSulphide").Value = uncOutputs[17];
        bl005.GetInput("MolHelium").Value = uncOutputs[18];
        bl005.GetInput("MolArgon").Value = uncOutputs[19];
        bl005.GetInput("MolCarbonMonoxide").Value = uncOutputs[20];
        bl005.GetInput("MolOxygen").Value = uncOutputs[21];

        // bl006 arrays and composition
        bl006.PDDivArray = PDDivArray;
        bl006.GetInput("Methane").Value = compInputs[0];
        bl006.GetInput("Ethane").Value = compInputs[1];
        bl006.GetInput("Propane").Value = compInputs[2];
        bl006.GetInput("n-Butane").Value = compInputs[3];
        bl006.GetInput("i-Butane").Value = compInputs[4];
        bl006.GetInput("n-Pentane").Value = compInputs[5];
        bl006.GetInput("i-Pentane").Value = compInputs[6];
        bl006.GetInput("neo-Pentane").Value = compInputs[7];
        bl006.GetInput("n-Hexane").Value = compInputs[8];
        bl006.GetInput("n-Heptane").Value = compInputs[9];
        bl006.GetInput("n-Octane").Value = compInputs[10];
        bl006.GetInput("n-Nonane").Value = compInputs[11];
        bl006.GetInput("n-Decane").Value = compInputs[12];
        bl006.GetInput("Nitrogen").Value = compInputs[13];
        bl006.GetInput("CarbonDioxide").Value = compInputs[14];
        bl006.GetInput("Hydrogen").Value = compInputs[15];
        bl006.GetInput("Water").Value = compInputs[16];
        bl006.GetInput("HydrogenSulphide").Value = compInputs[17];
        bl006.GetInput("Helium").Value = compInputs[18];
        bl006.GetInput("Argon").Value = compInputs[19];
        bl006.GetInput("CarbonMonoxide").Value = compInputs[20];
        bl006.GetInput("Oxygen").Value = compInputs[21];

        bl006.GetInput("MolMethane").Value = uncOutputs[0];
        bl006.GetInput("MolEthane").Value = uncOutputs[1];
        bl006.GetInput("MolPropane").Value = uncOutputs[2];
        bl006.GetInput("Moln-Butane").Value = uncOutputs[3];
        bl006.GetInput("Moli-Butane").Value = uncOutputs[4];
        bl006.GetInput("Moln-Pentane").Value = uncOutputs[5];
        bl006.GetInput("Moli-Pentane").Value = uncOutputs[6];
        bl006.GetInput("Molneo-Pentane").Value = uncOutputs[7];
        bl006.GetInput("Moln-Hexane").Value = uncOutputs[8];
        bl006.GetInput("Moln-Heptane").Value = uncOutputs[9];
        bl006.GetInput("Moln-Octane").Value = uncOutputs[10];
        bl006.GetInput("Moln-Nonane").Value = uncOutputs[11];
        bl006.GetInput("Moln-Decane").Value = uncOutputs[12];
        bl006.GetInput("MolNitrogen").Value = uncOutputs[13];
        bl006.GetInput("MolCarbonDioxide").Value = uncOutputs[14];
        bl006.GetInput("MolHydrogen").Value = uncOutputs[15];
        bl006.GetInput("MolWater").Value = uncOutputs[16];
        bl006.GetInput("MolHydrogenSulphide").Value = uncOutputs[17];
        bl006.GetInput("MolHelium").Value = uncOutputs[18];
        bl006.GetInput("MolArgon").Value = uncOutputs[19];
        bl006.GetInput("MolCarbonMonoxide").Value = uncOutputs[20];
        bl006.GetInput("MolOxygen").Value = uncOutputs[21];

        // bl008 composition and arrays
        bl008.PDDivArray = PDDivArray;
        bl008.GetInput("Methane").Value = compInputs[0];
        bl008.GetInput("Ethane").Value = compInputs[1];
        bl008.GetInput("Propane").Value = compInputs[2];
        bl008.GetInput("n-Butane").Value = compInputs[3];
        bl008.GetInput("i-Butane").Value = compInputs[4];
        bl008.GetInput("n-Pentane").Value = compInputs[5];
        bl008.GetInput("i-Pentane").Value = compInputs[6];
        bl008.GetInput("neo-Pentane").Value = compInputs[7];
        bl008.GetInput("n-Hexane").Value = compInputs[8];
        bl008.GetInput("n-Heptane").Value = compInputs[9];
        bl008.GetInput("n-Octane").Value = compInputs[10];
        bl008.GetInput("n-Nonane").Value = compInputs[11];
        bl008.GetInput("n-Decane").Value = compInputs[12];
        bl008.GetInput("Nitrogen").Value = compInputs[13];
        bl008.GetInput("CarbonDioxide").Value = compInputs[14];
        bl008.GetInput("Hydrogen").Value = compInputs[15];
        bl008.GetInput("Water").Value = compInputs[16];
        bl008.GetInput("HydrogenSulphide").Value = compInputs[17];
        bl008.GetInput("Helium").Value = compInputs[18];
        bl008.GetInput("Argon").Value = compInputs[19];
        bl008.GetInput("CarbonMonoxide").Value = compInputs[20];
        bl008.GetInput("Oxygen").Value = compInputs[21];

        bl008.GetInput("MolMethane").Value = uncOutputs[0];
        bl008.GetInput("MolEthane").Value = uncOutputs[1];
        bl008.GetInput("MolPropane").Value = uncOutputs[2];
        bl008.GetInput("Moln-Butane").Value = uncOutputs[3];
        bl008.GetInput("Moli-Butane").Value = uncOutputs[4];
        bl008.GetInput("Moln-Pentane").Value = uncOutputs[5];
        bl008.GetInput("Moli-Pentane").Value = uncOutputs[6];
        bl008.GetInput("Molneo-Pentane").Value = uncOutputs[7];
        bl008.GetInput("Moln-Hexane").Value = uncOutputs[8];
        bl008.GetInput("Moln-Heptane").Value = uncOutputs[9];
        bl008.GetInput("Moln-Octane").Value = uncOutputs[10];
        bl008.GetInput("Moln-Nonane").Value = uncOutputs[11];
        bl008.GetInput("Moln-Decane").Value = uncOutputs[12];
        bl008.GetInput("MolNitrogen").Value = uncOutputs[13];
        bl008.GetInput("MolCarbonDioxide").Value = uncOutputs[14];
        bl008.GetInput("MolHydrogen").Value = uncOutputs[15];
        bl008.GetInput("MolWater").Value = uncOutputs[16];
        bl008.GetInput("MolHydrogenSulphide").Value = uncOutputs[17];
        bl008.GetInput("MolHelium").Value = uncOutputs[18];
        bl008.GetInput("MolArgon").Value = uncOutputs[19];
        bl008.GetInput("MolCarbonMonoxide").Value = uncOutputs[20];
        bl008.GetInput("MolOxygen").Value = uncOutputs[21];

        b801.GetInput("KFactor").Value = kfactor.Value;
        // b801 takes temperature from bl003's Temperature output, not directly from
        // temperatureInput.
        b801.GetInput("Temperature").Units = bl003.GetOutput("Temperature").Units;
        b801.GetInput("Temperature").Value = bl003.GetOutput("Temperature").Value;

        b801.GetInput("U_temp").Units = bl003.GetOutput("ExpAbsUnc").Units;
        b801.GetInput("U_temp").Value = bl003.GetOutput("ExpAbsUnc").Value;

        // Copies bl008's Vol and Mass calorific-value choices into b801's hidden CalVal group. If
        // bl008's API option is set, Vol is forced on: with Vol false, Mass true and API true,
        // b801 gets Vol true and Mass true.
        b801.GetOptionGroup("CalVal").GetOption("Vol").Value = bl008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
        b801.GetOptionGroup("CalVal").GetOption("Mass").Value = bl008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
        if(bl008.GetOptionGroup("Calc").GetOption("API").BoolValue)
        {
            b801.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
        }

        // Each calorific value and its uncertainty is copied with its units, so b801 needs no unit
        // conversion from bl008's choice.
        b801.GetInput("CVvol").Value = bl008.GetOutput("CVvol").Value;
        b801.GetInput("CVvol").Units = bl008.GetOutput("CVvol").Units;

        b801.GetInput("CVmass").Value = bl008.GetOutput("CVmass").Value;
        b801.GetInput("CVmass").Units = bl008.GetOutput("CVmass").Units;

        b801.GetInput("UVolCal").Value = bl008.GetOutput("ExpAbsCVvol").Value;
        b801.GetInput("UVolCal").Units = bl008.GetOutput("ExpAbsCVvol").Units;

        b801.GetInput("UMassCal").Value = bl008.GetOutput("ExpAbsCVmass").Value;
        b801.GetInput("UMassCal").Units = bl008.GetOutput("ExpAbsCVmass").Units;

        // b801 receives the same absolute pressure and units as bl001 and bl005.
        b801.GetInput("Pressure").Units = this.aps.Units;
        b801.GetInput("Pressure").Value = this.absolutePressureValue;

        // Standard density and its expanded uncertainty come from bl006; the helper also re-hides
        // each destination input on every run.
        propogateValueAndUnitThenHide(b801.GetInput("ps"), bl006.GetOutput("StdDensity"));
        propogateValueAndUnitThenHide(b801.GetInput("U_ps"), bl006.GetOutput("ExpAbsStdDensity"));
        // The module's own qm input is the source of b801's mass flow rate.
        propogateValueAndUnitThenHide(b801.GetInput("qm"), this.GetInput("qm"));

        // U_CVv and U_CVm receive the same bl008 outputs as UVolCal and UMassCal above.
        propogateValueAndUnitThenHide(b801.GetInput("U_CVv"), bl008.GetOutput("ExpAbsCVvol"));
        propogateValueAndUnitThenHide(b801.GetInput("U_CVm"), bl008.GetOutput("ExpAbsCVmass"));
    }

    /// <summary>
    /// Copies units before value from another input into dest, then deactivates dest so it is no
    /// longer user-editable.
    /// </summary>
    public void propogateValueAndUnitThenHide(Input dest, Input origin){
      dest.Units = origin.Units;
      dest.Value = origin.Value;
      dest.IsActive = false;
    }
    /// <summary>
    /// Same as the Input overload, but the source is a block output.
    /// </summary>
    public void propogateValueAndUnitThenHide(Input dest, Output origin){
      dest.Units = origin.Units;
      dest.Value = origin.Value;
      dest.IsActive = false;
    }
  }
}
