#pragma warning disable CS1591

namespace Mitevik.UncertaintyPlus.Library
{
    using System.Linq;
    using System.ComponentModel;
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UnitConverter;
    using Mitevik.UncertaintyPlus.Model;
#pragma warning restore CS1591

    /// <summary>
    /// UN221 : Gas Vortex
    /// </summary>
    public class UN221 : BaseModule
    {
        /// <summary>
        /// Calculation Title
        /// </summary>
        public const string CalcTitle = "Gas Vortex (Calculated density, VCF and ECF)";

        /// <summary>
        /// Calculation Uncertainty Reference
        /// </summary>
        public const string UncertaintyCalcRef = "UN-221";

        /// <summary>
        /// Set in InitInputs and read again on every CalculateModule run, so b003 and the three
        /// density/VCF blocks always get the same line temperature.
        /// </summary>
        private Input temperatureInput;
        /// <summary>
        /// One coverage factor chosen by the user. CalculateModule copies it into every block's own
        /// KFactor input, which is why each of those inputs is hidden in the constructor.
        /// </summary>
        private Input kfactor;

        // Composition
        BL004 b004 = new BL004();
        
        // Vortex
        BL001 b001 = new BL001();
        /// <summary>
        /// The first line of the field initializers is the composition block. It must run before
        /// b005, b007 and b010, because CalculateModule copies its mole fractions and their
        /// uncertainties into all three.
        /// </summary>
        BL003 b003 = new BL003();

        // Line Density
        BL005 b005 = new BL005_NoNeoPentane();

        // VCF ECF
        BL007 b007 = new BL007_NoNeoPentane();

        // Density VCF ECF Gas
        BL010 b010 = new BL010();

        // Qustom
        BL803 b803 = new BL803();

        /// <summary>
        /// Constructor
        /// </summary>
        public UN221()
        {
            // Title and reference come from the public constants, so they can be read without
            // building the module.
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Blocks are added in dependency order: composition, pressure, temperature, line
            // density, VCF, density/VCF/ECF, then the custom flow block, which reads outputs from
            // b005, b007 and b010.
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b007);
            Blocks.Add(b010);
            Blocks.Add(b803);

            // Deactivate inputs
            b001.GetInput("Pressure").IsActive = false;
            // Pressure and temperature are hidden in the vortex blocks because CalculateModule
            // writes them from this module's own inputs. Editing them there would be overwritten
            // on the next run.
            b003.GetInput("Temperature").IsActive = false;

            // Every block's KFactor is hidden so the single module-level coverage factor is the
            // only one the user can set.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b007.GetInput("KFactor").IsActive = false;
            b010.GetInput("KFactor").IsActive = false;
            b803.GetInput("KFactor").IsActive = false;

            // Line conditions and their uncertainties for b007 are taken from the module and from
            // the b001/b003 outputs. UEOS_lpc is copied from b005's U_EOS.
            b007.GetInput("LinePress").IsActive = false;
            b007.GetInput("LineTemp").IsActive = false;
            b007.GetInput("UPress").IsActive = false;
            b007.GetInput("UTemp").IsActive = false;
            b007.GetInput("UEOS_lpc").IsActive = false;

            // Deactive unused opions
            b010.GetOptionGroup("CalcLineDensity").IsActive = false;
            // The option groups in b010 mirror the selection made in b007. Hiding them here keeps
            // the user from choosing two different standards or reference temperatures for VCF and
            // ECF.
            b010.GetOptionGroup("CalcStdDensity").IsActive = false;
            b010.GetOptionGroup("Std").IsActive = false;
            b010.GetOptionGroup("addto").IsActive = false;
            b010.GetOptionGroup("TabYrOptnGp").IsActive = false;
            b010.GetOptionGroup("RefTemp83").IsActive = false;
            b010.GetOptionGroup("RefTemp89").IsActive = false;
            b010.GetOptionGroup("RefTemp95").IsActive = false;

            // Every b010 input hidden here is overwritten in CalculateModule from the module
            // inputs, b001/b003 outputs or b007. Un-hiding one would let a user edit a value that
            // is replaced on every run.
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

            // Custom
            b803.GetInput("Density").IsActive = false;
            b803.GetInput("U_Density").IsActive = false;
            b803.GetInput("VCF").IsActive = false;
            b803.GetInput("U_VCF").IsActive = false;
            b803.GetInput("ECF").IsActive = false;
            b803.GetInput("U_ECF").IsActive = false;

            // Keeps neopentane consistent across blocks. Any change to b004's neo-Pentane value is
            // pushed straight into the neopentane input of b005 and b007.
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
            {
                // Only Value changes are relayed. Unit or other property notifications are
                // ignored.
                if (e.PropertyName != nameof(Input.Value))
                    return;

                // The variable name says i-Pentane, but the value read here is the neo-Pentane
                // input that raised the event.
                var iPentaneInput = (sender as Input).Value;

                // b005 and b007 are the NoNeoPentane variants and expose neopentane under this
                // name. b010 is not updated here; it gets neo-Pentane from b004_input_comp[7]
                // during CalculateModule.
                this.b005.GetInput("2-Dimethylpropane (Neopentane)").Value = iPentaneInput;
                this.b007.GetInput("2-Dimethylpropane (Neopentane)").Value = iPentaneInput;
            };

            // The base class calls this delegate to run the calculation, so the private method
            // runs without overriding anything.
            CalculateModuleMethod = this.CalculateModule;
        }

        /// <summary>
        /// Initializes the module inputs
        /// </summary>
        protected override void InitInputs()
        {
            // Adding the common inputs
            this.kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar());

            // KFactor is added before the base inputs, so it appears first in the "Inputs" group
            // ahead of the shared pressure inputs.
            base.InitInputs();

            // Adding the specific inputs

            // Temperature input
            this.temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Default is 50 °C. This single value feeds b003, b005, b007 and b010 as the line
            // temperature.
            this.temperatureInput.Description = "The temperature at which the uncertainty is estimated";

            // Velocity input
            var velocityInput = AddInput("Inputs", "Velocity", "Flow velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            // Velocity is not used by this module's own calculation. It is mirrored into the
            // custom block's input with the same Id, so that block always sees what the user
            // entered.
            velocityInput.PropertyChanged += (o, e) =>
            {
                // Only Value and Units changes are relayed. For any other property notification,
                // the method returns before reading b803.
                if (e.PropertyName != nameof(Input.Value) &&
                    e.PropertyName != nameof(Input.Units))
                    return;

                // The lookup uses the sender's Id, so b803 must expose an input with the same Id
                // as this one ("Velocity").
                var changedInput = o as Input;
                var custom_velocityInput = b803.GetInput(changedInput.Id);

                // Value and Units are copied separately. A change of units alone does not convert
                // or resend the value.
                if (e.PropertyName == nameof(Input.Value))
                    custom_velocityInput.Value = changedInput.Value;
                else
                    custom_velocityInput.Units = changedInput.Units;
            };
        }

        /// <summary>
        /// Initializes the module constants
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initializes the module intermediates
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initializes the module outputs
        /// </summary>
        protected override void InitOutputs()
        {
            // Linked outputs
            Output volume_flow_rate_output = this.AddOutput(this.b803.GetOutput(nameof(this.b803.VolFlowRate)), true);
            // These outputs are b803's own objects, added as linked outputs, so the module shows
            // exactly what the custom block computed rather than copies.
            Output volume_flow_rate_output_abs = this.AddOutput(this.b803.GetOutput(nameof(this.b803.VolExpAbsUnc)), true);
            Output volume_flow_rate_output_rel = this.AddOutput(this.b803.GetOutput(nameof(this.b803.VolExpRelUnc)), true);

            // Each quantity gets a rate, an expanded absolute uncertainty and an expanded relative
            // uncertainty, all at the module's coverage factor.
            Output standard_volume_flow_rate_output = this.AddOutput(this.b803.GetOutput(nameof(this.b803.StdFlowRate)), true);
            Output standard_volume_flow_rate_output_abs = this.AddOutput(this.b803.GetOutput(nameof(this.b803.StdExpAbsUnc)), true);
            Output standard_volume_flow_rate_output_rel = this.AddOutput(this.b803.GetOutput(nameof(this.b803.StdExpRelUnc)), true);

            Output mass_flow_rate_output = this.AddOutput(this.b803.GetOutput(nameof(this.b803.MassFlowRate)), true);
            Output mass_flow_rate_output_abs = this.AddOutput(this.b803.GetOutput(nameof(this.b803.MassExpAbsUnc)), true);
            Output mass_flow_rate_output_rel = this.AddOutput(this.b803.GetOutput(nameof(this.b803.MassExpRelUnc)), true);

            Output energy_flow_rate_output = this.AddOutput(this.b803.GetOutput(nameof(this.b803.EnergyFlowRate)), true);
            Output energy_flow_rate_output_abs = this.AddOutput(this.b803.GetOutput(nameof(this.b803.EnergyExpAbsUnc)), true);
            Output energy_flow_rate_output_rel = this.AddOutput(this.b803.GetOutput(nameof(this.b803.EnergyExpRelUnc)), true);


            // Uncertainty outputs
            this.AddUncertaintyOutput($"Volume flow rate", volume_flow_rate_output, volume_flow_rate_output_abs, volume_flow_rate_output_rel);
            // Each AddUncertaintyOutput groups one rate with its absolute and relative
            // uncertainty, in the same order as the outputs above.
            this.AddUncertaintyOutput($"Standard volume flow rate", standard_volume_flow_rate_output, standard_volume_flow_rate_output_abs, standard_volume_flow_rate_output_rel);
            this.AddUncertaintyOutput($"Mass flow rate", mass_flow_rate_output, mass_flow_rate_output_abs, mass_flow_rate_output_rel);
            this.AddUncertaintyOutput($"Energy flow rate", energy_flow_rate_output, energy_flow_rate_output_abs, energy_flow_rate_output_rel);
        }

        /// <summary>
        /// Calculates the UncertaintyPlus module
        /// </summary>
        private void CalculateModule()
        {
            // Runs first so that aps, absolutePressureValue, gaugePressureValue and pressureUnit
            // are current before they are copied into the blocks.
            base.CalculateModule();

            // Vortex

            this.b001.GetInput(nameof(this.b001.KFactor)).Value = this.kfactor.Value;

            // Units are set before Value in each pair, so the value is read in the units it was
            // given in.
            this.b001.GetInput(nameof(this.b001.Pressure)).Units = this.aps.Units;
            this.b001.GetInput(nameof(this.b001.Pressure)).Value = this.absolutePressureValue;

            this.b001.GetInput(nameof(this.b001.GaugePressure)).Units = this.gaugePressureInput.Units;
            this.b001.GetInput(nameof(this.b001.GaugePressure)).Value = this.gaugePressureValue;

            // b001 reports results in the module's chosen pressure unit. b005, b007 and b010 get
            // the same unit further down.
            this.b001.pressureUnit.Units = this.pressureUnit.Units;

            // b003 is the temperature uncertainty block. Its ExpAbsUnc output becomes UTemp for
            // b005, b007 and b010.
            this.b003.GetInput(nameof(this.b003.KFactor)).Value = this.kfactor.Value;

            this.b003.GetInput(nameof(this.b003.Temperature)).Units = this.temperatureInput.Units;
            this.b003.GetInput(nameof(this.b003.Temperature)).Value = this.temperatureInput.Value;

            // Line Density

            this.b005.GetInput(nameof(this.b005.KFactor)).Value = this.kfactor.Value;

            // b005 gets absolute pressure, not gauge, since density depends on absolute pressure.
            this.b005.GetInput(nameof(this.b005.Pressure)).Units = this.aps.Units;
            this.b005.GetInput(nameof(this.b005.Pressure)).Value = this.absolutePressureValue;

            this.b005.pressureUnit.Units = this.pressureUnit.Units;

            // The expanded pressure uncertainty from b001 is taken from its output as computed
            // before this run; b001 is not recalculated here. Units are copied with the value so
            // b005 interprets it correctly.
            this.b005.GetInput(nameof(this.b005.UPress)).Units = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Units;
            this.b005.GetInput(nameof(this.b005.UPress)).Value = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Value;

            this.b005.GetInput(nameof(this.b005.Temperature)).Units = this.temperatureInput.Units;
            this.b005.GetInput(nameof(this.b005.Temperature)).Value = this.temperatureInput.Value;

            // The same applies to temperature: b003's expanded uncertainty becomes b005's UTemp in
            // b003's units.
            this.b005.GetInput(nameof(this.b005.UTemp)).Units = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Units;
            this.b005.GetInput(nameof(this.b005.UTemp)).Value = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Value;

            // VCF ECF

            this.b007.GetInput(nameof(this.b007.KFactor)).Value = this.kfactor.Value;

            // Gas Density VCF ECF

            this.b010.GetInput(nameof(this.b010.KFactor)).Value = this.kfactor.Value;

            /////////////////////////////////////////
            // DECOMPOSITED CELLS INFLUENCE
            /////////////////////////////////////////
            double[] coverage_factor = this.b004.GetCoverageFactor();
            // Both arrays are indexed 0–21 in the fixed component order used below (methane first,
            // oxygen last). Every block must use this same order.
            double[] b004_input_comp = this.b004.GetCompositionInputs();
            // Index k of this array is the uncertainty for the component at index k of the input
            // array. The two are copied as matching pairs.
            double[] b004_output_comp = this.b004.GetUncertaintyOutputs();

            // Composition

            // Line Density
            this.b005.PDDivArray = coverage_factor;

            // The composition is written in full to each block on every run rather than relying on
            // property-change links. This keeps b005, b007 and b010 consistent with b004 even when
            // neopentane handling differs between them.
            this.b005.GetInput("Methane").Value = b004_input_comp[0];
            this.b005.GetInput("Ethane").Value = b004_input_comp[1];
            this.b005.GetInput("Propane").Value = b004_input_comp[2];
            this.b005.GetInput("n-Butane").Value = b004_input_comp[3];
            this.b005.GetInput("i-Butane").Value = b004_input_comp[4];
            this.b005.GetInput("n-Pentane").Value = b004_input_comp[5];
            this.b005.GetInput("i-Pentane").Value = b004_input_comp[6];
            this.b005.GetInput("neo-Pentane").Value = b004_input_comp[7];
            this.b005.GetInput("n-Hexane").Value = b004_input_comp[8];
            this.b005.GetInput("n-Heptane").Value = b004_input_comp[9];
            this.b005.GetInput("n-Octane").Value = b004_input_comp[10];
            this.b005.GetInput("n-Nonane").Value = b004_input_comp[11];
            this.b005.GetInput("n-Decane").Value = b004_input_comp[12];
            this.b005.GetInput("Nitrogen").Value = b004_input_comp[13];
            this.b005.GetInput("CarbonDioxide").Value = b004_input_comp[14];
            this.b005.GetInput("Hydrogen").Value = b004_input_comp[15];
            this.b005.GetInput("Water").Value = b004_input_comp[16];
            this.b005.GetInput("HydrogenSulphide").Value = b004_input_comp[17];
            this.b005.GetInput("Helium").Value = b004_input_comp[18];
            this.b005.GetInput("Argon").Value = b004_input_comp[19];
            this.b005.GetInput("CarbonMonoxide").Value = b004_input_comp[20];
            this.b005.GetInput("Oxygen").Value = b004_input_comp[21];

            this.b005.GetInput("MolMethane").Value = b004_output_comp[0];
            this.b005.GetInput("MolEthane").Value = b004_output_comp[1];
            this.b005.GetInput("MolPropane").Value = b004_output_comp[2];
            this.b005.GetInput("Moln-Butane").Value = b004_output_comp[3];
            this.b005.GetInput("Moli-Butane").Value = b004_output_comp[4];
            this.b005.GetInput("Moln-Pentane").Value = b004_output_comp[5];
            this.b005.GetInput("Moli-Pentane").Value = b004_output_comp[6];
            this.b005.GetInput("Molneo-Pentane").Value = b004_output_comp[7];
            this.b005.GetInput("Moln-Hexane").Value = b004_output_comp[8];
            this.b005.GetInput("Moln-Heptane").Value = b004_output_comp[9];
            this.b005.GetInput("Moln-Octane").Value = b004_output_comp[10];
            this.b005.GetInput("Moln-Nonane").Value = b004_output_comp[11];
            this.b005.GetInput("Moln-Decane").Value = b004_output_comp[12];
            this.b005.GetInput("MolNitrogen").Value = b004_output_comp[13];
            this.b005.GetInput("MolCarbonDioxide").Value = b004_output_comp[14];
            this.b005.GetInput("MolHydrogen").Value = b004_output_comp[15];
            this.b005.GetInput("MolWater").Value = b004_output_comp[16];
            this.b005.GetInput("MolHydrogenSulphide").Value = b004_output_comp[17];
            this.b005.GetInput("MolHelium").Value = b004_output_comp[18];
            this.b005.GetInput("MolArgon").Value = b004_output_comp[19];
            this.b005.GetInput("MolCarbonMonoxide").Value = b004_output_comp[20];
            this.b005.GetInput("MolOxygen").Value = b004_output_comp[21];

            // VCF ECF
            this.b007.PDDivArray = coverage_factor;

            this.b007.GetInput("Methane").Value = b004_input_comp[0];
            this.b007.GetInput("Ethane").Value = b004_input_comp[1];
            this.b007.GetInput("Propane").Value = b004_input_comp[2];
            this.b007.GetInput("n-Butane").Value = b004_input_comp[3];
            this.b007.GetInput("i-Butane").Value = b004_input_comp[4];
            this.b007.GetInput("n-Pentane").Value = b004_input_comp[5];
            this.b007.GetInput("i-Pentane").Value = b004_input_comp[6];
            this.b007.GetInput("neo-Pentane").Value = b004_input_comp[7];
            this.b007.GetInput("n-Hexane").Value = b004_input_comp[8];
            this.b007.GetInput("n-Heptane").Value = b004_input_comp[9];
            this.b007.GetInput("n-Octane").Value = b004_input_comp[10];
            this.b007.GetInput("n-Nonane").Value = b004_input_comp[11];
            this.b007.GetInput("n-Decane").Value = b004_input_comp[12];
            this.b007.GetInput("Nitrogen").Value = b004_input_comp[13];
            this.b007.GetInput("CarbonDioxide").Value = b004_input_comp[14];
            this.b007.GetInput("Hydrogen").Value = b004_input_comp[15];
            this.b007.GetInput("Water").Value = b004_input_comp[16];
            this.b007.GetInput("HydrogenSulphide").Value = b004_input_comp[17];
            this.b007.GetInput("Helium").Value = b004_input_comp[18];
            this.b007.GetInput("Argon").Value = b004_input_comp[19];
            this.b007.GetInput("CarbonMonoxide").Value = b004_input_comp[20];
            this.b007.GetInput("Oxygen").Value = b004_input_comp[21];

            this.b007.GetInput("MolMethane").Value = b004_output_comp[0];
            this.b007.GetInput("MolEthane").Value = b004_output_comp[1];
            this.b007.GetInput("MolPropane").Value = b004_output_comp[2];
            this.b007.GetInput("Moln-Butane").Value = b004_output_comp[3];
            this.b007.GetInput("Moli-Butane").Value = b004_output_comp[4];
            this.b007.GetInput("Moln-Pentane").Value = b004_output_comp[5];
            this.b007.GetInput("Moli-Pentane").Value = b004_output_comp[6];
            this.b007.GetInput("Molneo-Pentane").Value = b004_output_comp[7];
            this.b007.GetInput("Moln-Hexane").Value = b004_output_comp[8];
            this.b007.GetInput("Moln-Heptane").Value = b004_output_comp[9];
            this.b007.GetInput("Moln-Octane").Value = b004_output_comp[10];
            this.b007.GetInput("Moln-Nonane").Value = b004_output_comp[11];
            this.b007.GetInput("Moln-Decane").Value = b004_output_comp[12];
            this.b007.GetInput("MolNitrogen").Value = b004_output_comp[13];
            this.b007.GetInput("MolCarbonDioxide").Value = b004_output_comp[14];
            this.b007.GetInput("MolHydrogen").Value = b004_output_comp[15];
            this.b007.GetInput("MolWater").Value = b004_output_comp[16];
            this.b007.GetInput("MolHydrogenSulphide").Value = b004_output_comp[17];
            this.b007.GetInput("MolHelium").Value = b004_output_comp[18];
            this.b007.GetInput("MolArgon").Value = b004_output_comp[19];
            this.b007.GetInput("MolCarbonMonoxide").Value = b004_output_comp[20];
            this.b007.GetInput("MolOxygen").Value = b004_output_comp[21];

            // b007 receives the same line conditions and uncertainties as b005, so VCF and density
            // come from one operating point.
            this.b007.GetInput(nameof(this.b007.LinePress)).Units = this.aps.Units;
            this.b007.GetInput(nameof(this.b007.LinePress)).Value = this.absolutePressureValue;
            this.b007.pressureUnit.Units = this.pressureUnit.Units;

            this.b007.GetInput(nameof(this.b007.LineTemp)).Units = this.temperatureInput.Units;
            this.b007.GetInput(nameof(this.b007.LineTemp)).Value = this.temperatureInput.Value;

            this.b007.GetInput(nameof(this.b007.UPress)).Units = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Units;
            this.b007.GetInput(nameof(this.b007.UPress)).Value = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Value;

            this.b007.GetInput(nameof(this.b007.UTemp)).Units = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Units;
            this.b007.GetInput(nameof(this.b007.UTemp)).Value = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Value;

            // This reads b005's U_EOS input, not an output. The equation-of-state uncertainty
            // entered for line density is reused as b007's line-condition EOS uncertainty.
            this.b007.GetInput(nameof(this.b007.UEOS_lpc)).Units = this.b005.GetInput(nameof(this.b005.U_EOS)).Units;
            this.b007.GetInput(nameof(this.b007.UEOS_lpc)).Value = this.b005.GetInput(nameof(this.b005.U_EOS)).Value;

            // Density VCF ECF

            IOption option;
            // For each option group, the option selected in b007 is set in b010. FirstOrDefault
            // returns null if nothing in b007 is selected, so option.Id would then throw. Each
            // b007 group is therefore expected to always have one selected option.
            option = this.b007.GetOptionGroup(nameof(this.b007.CalcLineDensity)).Options.Where(x => x.BoolValue).FirstOrDefault();
            // Only the matching option is set to true. Clearing the others in the group is left to
            // b010's option group.
            this.b010.GetOptionGroup(nameof(this.b010.CalcLineDensity)).GetOption(option.Id).Value = true;
            option = this.b007.GetOptionGroup(nameof(this.b007.CalcStdDensity)).Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup(nameof(this.b010.CalcStdDensity)).GetOption(option.Id).Value = true;
            option = this.b007.GetOptionGroup(nameof(this.b007.Std)).Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup(nameof(this.b010.Std)).GetOption(option.Id).Value = true;
            option = this.b007.GetOptionGroup(nameof(this.b007.addto)).Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup(nameof(this.b010.addto)).GetOption(option.Id).Value = true;
            // These group names have no matching members in b007 and b010, so they are looked up
            // by string and must match the Ids in both blocks exactly.
            option = this.b007.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup("TabYrOptnGp").GetOption(option.Id).Value = true;
            option = this.b007.GetOptionGroup("RefTemp83").Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup("RefTemp83").GetOption(option.Id).Value = true;
            option = this.b007.GetOptionGroup("RefTemp89").Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup("RefTemp89").GetOption(option.Id).Value = true;
            option = this.b007.GetOptionGroup("RefTemp95").Options.Where(x => x.BoolValue).FirstOrDefault();
            this.b010.GetOptionGroup("RefTemp95").GetOption(option.Id).Value = true;

            // Gas Density VCF ECF
            this.b010.PDDivArray = coverage_factor;

            this.b010.GetInput("Methane").Value = b004_input_comp[0];
            this.b010.GetInput("Ethane").Value = b004_input_comp[1];
            this.b010.GetInput("Propane").Value = b004_input_comp[2];
            this.b010.GetInput("n-Butane").Value = b004_input_comp[3];
            this.b010.GetInput("i-Butane").Value = b004_input_comp[4];
            this.b010.GetInput("n-Pentane").Value = b004_input_comp[5];
            this.b010.GetInput("i-Pentane").Value = b004_input_comp[6];
            this.b010.GetInput("neo-Pentane").Value = b004_input_comp[7];
            this.b010.GetInput("n-Hexane").Value = b004_input_comp[8];
            this.b010.GetInput("n-Heptane").Value = b004_input_comp[9];
            this.b010.GetInput("n-Octane").Value = b004_input_comp[10];
            this.b010.GetInput("n-Nonane").Value = b004_input_comp[11];
            this.b010.GetInput("n-Decane").Value = b004_input_comp[12];
            this.b010.GetInput("Nitrogen").Value = b004_input_comp[13];
            this.b010.GetInput("CarbonDioxide").Value = b004_input_comp[14];
            this.b010.GetInput("Hydrogen").Value = b004_input_comp[15];
            this.b010.GetInput("Water").Value = b004_input_comp[16];
            this.b010.GetInput("HydrogenSulphide").Value = b004_input_comp[17];
            this.b010.GetInput("Helium").Value = b004_input_comp[18];
            this.b010.GetInput("Argon").Value = b004_input_comp[19];
            this.b010.GetInput("CarbonMonoxide").Value = b004_input_comp[20];
            this.b010.GetInput("Oxygen").Value = b004_input_comp[21];

            this.b010.GetInput("MolMethane").Value = b004_output_comp[0];
            this.b010.GetInput("MolEthane").Value = b004_output_comp[1];
            this.b010.GetInput("MolPropane").Value = b004_output_comp[2];
            this.b010.GetInput("Moln-Butane").Value = b004_output_comp[3];
            this.b010.GetInput("Moli-Butane").Value = b004_output_comp[4];
            this.b010.GetInput("Moln-Pentane").Value = b004_output_comp[5];
            this.b010.GetInput("Moli-Pentane").Value = b004_output_comp[6];
            this.b010.GetInput("Molneo-Pentane").Value = b004_output_comp[7];
            this.b010.GetInput("Moln-Hexane").Value = b004_output_comp[8];
            this.b010.GetInput("Moln-Heptane").Value = b004_output_comp[9];
            this.b010.GetInput("Moln-Octane").Value = b004_output_comp[10];
            this.b010.GetInput("Moln-Nonane").Value = b004_output_comp[11];
            this.b010.GetInput("Moln-Decane").Value = b004_output_comp[12];
            this.b010.GetInput("MolNitrogen").Value = b004_output_comp[13];
            this.b010.GetInput("MolCarbonDioxide").Value = b004_output_comp[14];
            this.b010.GetInput("MolHydrogen").Value = b004_output_comp[15];
            this.b010.GetInput("MolWater").Value = b004_output_comp[16];
            this.b010.GetInput("MolHydrogenSulphide").Value = b004_output_comp[17];
            this.b010.GetInput("MolHelium").Value = b004_output_comp[18];
            this.b010.GetInput("MolArgon").Value = b004_output_comp[19];
            this.b010.GetInput("MolCarbonMonoxide").Value = b004_output_comp[20];
            this.b010.GetInput("MolOxygen").Value = b004_output_comp[21];

            this.b010.GetInput(nameof(this.b010.LinePress)).Units = this.aps.Units;
            this.b010.GetInput(nameof(this.b010.LinePress)).Value = this.absolutePressureValue;
            this.b010.pressureUnit.Units = this.pressureUnit.Units;

            this.b010.GetInput(nameof(this.b010.LineTemp)).Units = this.temperatureInput.Units;
            this.b010.GetInput(nameof(this.b010.LineTemp)).Value = this.temperatureInput.Value;

            this.b010.GetInput(nameof(this.b010.UPress)).Units = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Units;
            this.b010.GetInput(nameof(this.b010.UPress)).Value = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Value;

            this.b010.GetInput(nameof(this.b010.UTemp)).Units = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Units;
            this.b010.GetInput(nameof(this.b010.UTemp)).Value = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Value;

            // From VCF ECF

            this.b010.GetInput(nameof(this.b010.B010_VCF)).Value = this.b007.GetOutput(nameof(this.b007.VCF)).Value;
            this.b010.GetInput(nameof(this.b010.B010_VCF)).Units = this.b007.GetOutput(nameof(this.b007.VCF)).Units;

            // b010's EOS density uncertainty is copied from b007's UEOS_lpc input, which came from
            // b005's U_EOS above. This step must come after the b007 assignment.
            this.b010.GetInput(nameof(this.b010.B010_U_EOS_den)).Value = this.b007.GetInput(nameof(this.b007.UEOS_lpc)).Value;
            this.b010.GetInput(nameof(this.b010.B010_U_EOS_den)).Units = this.b007.GetInput(nameof(this.b007.UEOS_lpc)).Units;

            // Base conditions are read from b007's inputs, so the user sets base pressure and
            // temperature once, in b007.
            this.b010.GetInput(nameof(this.b010.BasePress)).Value = this.b007.GetInput(nameof(this.b007.BasePress)).Value;
            this.b010.GetInput(nameof(this.b010.BasePress)).Units = this.b007.GetInput(nameof(this.b007.BasePress)).Units;
            this.b010.GetInput(nameof(this.b010.BaseTemp)).Value = this.b007.GetInput(nameof(this.b007.BaseTemp)).Value;
            this.b010.GetInput(nameof(this.b010.BaseTemp)).Units = this.b007.GetInput(nameof(this.b007.BaseTemp)).Units;

            this.b010.GetInput(nameof(this.b010.UEOS_lpc)).Value = this.b007.GetInput(nameof(this.b007.UEOS_lpc)).Value;
            this.b010.GetInput(nameof(this.b010.UEOS_lpc)).Units = this.b007.GetInput(nameof(this.b007.UEOS_lpc)).Units;
            this.b010.GetInput(nameof(this.b010.UEOS_bpc)).Value = this.b007.GetInput(nameof(this.b007.UEOS_bpc)).Value;
            this.b010.GetInput(nameof(this.b010.UEOS_bpc)).Units = this.b007.GetInput(nameof(this.b007.UEOS_bpc)).Units;

            // B010_U_press and B010_U_temp receive the same b001/b003 uncertainties as UPress and
            // UTemp.
            this.b010.GetInput(nameof(this.b010.B010_U_press)).Units = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Units;
            this.b010.GetInput(nameof(this.b010.B010_U_press)).Value = this.b001.GetOutput(nameof(this.b001.ExpAbsUnc)).Value;

            this.b010.GetInput(nameof(this.b010.B010_U_temp)).Units = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Units;
            this.b010.GetInput(nameof(this.b010.B010_U_temp)).Value = this.b003.GetOutput(nameof(this.b003.ExpAbsUnc)).Value;


            // Custom

            this.b803.GetInput(nameof(this.b803.KFactor)).Value = this.kfactor.Value;

            // b803 combines density from b005, VCF from b007 and ECF from b010, each with its
            // expanded absolute uncertainty. The standard-volume, mass and energy results depend
            // on these assignments running after the blocks they read from.
            this.b803.GetInput(nameof(this.b803.Density)).Value = this.b005.GetOutput(nameof(this.b005.LineDensity)).Value;
            this.b803.GetInput(nameof(this.b803.Density)).Units = this.b005.GetOutput(nameof(this.b005.LineDensity)).Units;
            this.b803.GetInput(nameof(this.b803.U_Density)).Value = this.b005.GetOutput(nameof(this.b005.ExpAbsDensity)).Value;
            this.b803.GetInput(nameof(this.b803.U_Density)).Units = this.b005.GetOutput(nameof(this.b005.ExpAbsDensity)).Units;
            this.b803.GetInput(nameof(this.b803.VCF)).Value = this.b007.GetOutput(nameof(this.b007.VCF)).Value;
            this.b803.GetInput(nameof(this.b803.VCF)).Units = this.b007.GetOutput(nameof(this.b007.VCF)).Units;
            this.b803.GetInput(nameof(this.b803.U_VCF)).Value = this.b007.GetOutput(nameof(this.b007.ExpAbsVCF)).Value;
            this.b803.GetInput(nameof(this.b803.U_VCF)).Units = this.b007.GetOutput(nameof(this.b007.ExpAbsVCF)).Units;
            this.b803.GetInput(nameof(this.b803.ECF)).Value = this.b010.GetOutput(nameof(this.b010.ECF)).Value;
            this.b803.GetInput(nameof(this.b803.ECF)).Units = this.b010.GetOutput(nameof(this.b010.ECF)).Units;
            this.b803.GetInput(nameof(this.b803.U_ECF)).Value = this.b010.GetOutput(nameof(this.b010.ExpAbsECF)).Value;
            this.b803.GetInput(nameof(this.b803.U_ECF)).Units = this.b010.GetOutput(nameof(this.b010.ExpAbsECF)).Units;
        }
    }
}
