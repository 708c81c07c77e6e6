/*
 * Wires six calculation blocks into one uncertainty module titled Gas Chromatograph. One block
 * supplies a gas composition, a second per-component array and coverage factors. Five other blocks
 * get copies of those figures and yield standard density, molecular weight, Wobbe index, relative
 * density and calorific value, each with expanded uncertainties. The constructor registers the
 * blocks, gives two private methods to the base class as calculate and output-table delegates, and
 * wires change handlers. Each calculation copies the 22-entry arrays into every downstream block
 * by fixed index, then rebuilds the output table, which is rebuilt again whenever the calorific
 * value option group changes.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using System;
    using System.ComponentModel;

    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;

    /// <summary>
    /// The base class holds Blocks and UncertaintyOutputs and provides AddInput and AddOutput; this
    /// class owns its blocks, one coverage factor input and the data flow between them.
    /// </summary>
    public class UN004 : UncertaintyCalculation
    {
        /// <summary>
        /// Copied into Title by the constructor; as a const it can be read without creating a
        /// module.
        /// </summary>
        public const string CalcTitle = "Gas Chromatograph";
        /// <summary>
        /// Copied into UncertaintyRef by the constructor.
        /// </summary>
        public const string UncertaintyCalcRef = "UN-004";
        /// <summary>
        /// The module's own coverage factor, created in InitInputs with a default of 2.00.
        /// CalculateModule copies its value into the KFactor input of the four BL006-type blocks,
        /// overwriting whatever those inputs held.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Source block: CalculateModule reads its coverage factor array, its composition array and
        /// its uncertainty array, and the constructor mirrors its neo-Pentane input into two other
        /// blocks.
        /// </summary>
        private BL004 b004 = new BL004();
        /// <summary>
        /// Declared as BL006 but holding a BL006_NoNeoPentane instance; the molecular weight block
        /// below does the same with its own derived type, while the Wobbe index and relative
        /// density blocks use their declared types.
        /// </summary>
        private BL006 b006 = new BL006_NoNeoPentane();
        private BL006MolWeight b006MolWeight = new BL006MolWeight_NoNeoPentane();
        /// <summary>
        /// Fed the same composition as the other blocks; its WobbeIndex outputs form the third
        /// table row.
        /// </summary>
        private BL006WobbeIndex b006WobbeIndex = new BL006WobbeIndex();
        /// <summary>
        /// Fed the same composition as the other blocks; its RelDensity outputs form the fourth
        /// table row.
        /// </summary>
        private BL006RelativeDensity b006RelDensity = new BL006RelativeDensity();
        /// <summary>
        /// Its CalVal option group decides whether the last table row shows the mass or the
        /// volumetric calorific value. Unlike the four blocks above, it is given no KFactor value
        /// by this module.
        /// </summary>
        private BL008 b008 = new BL008();

        /// <summary>
        /// Field initializers run before base() in C#, so all six blocks already exist when this
        /// body registers and configures them. The table is built only after the blocks are
        /// registered and their KFactor inputs switched off, and the CalVal handler is attached
        /// after that first build.
        /// </summary>
        public UN004() : base()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            // ******************************************************
            // Add calculation blocks                               *
            // ******************************************************
            this.Blocks.Add(this.b004);
            // Each BL006-type block is its own instance, so each needs its own full copy of the
            // inputs in CalculateModule; registering one does not feed the others.
            this.Blocks.Add(this.b006);
            this.Blocks.Add(this.b006MolWeight);
            this.Blocks.Add(this.b006WobbeIndex);
            this.Blocks.Add(this.b006RelDensity);
            this.Blocks.Add(this.b008);
            
            // Switch off the KFactor input on each BL006-type block, because CalculateModule sets
            // them from this module's single KFactor input; b008 is not touched here.
            this.b006.GetInput("KFactor").IsActive = false;
            this.b006MolWeight.GetInput("KFactor").IsActive = false;
            this.b006WobbeIndex.GetInput("KFactor").IsActive = false;
            this.b006RelDensity.GetInput("KFactor").IsActive = false;

            // The two methods are private, so these delegates are the only way the base class can
            // reach them.
            base.UpdateOutputTableMetod = new Action(this.UpdateOutputTable);
            base.CalculateModuleMethod = new Action(this.CalculateModule);

            // Builds the rows once at construction so the table is filled before any calculation;
            // the CalVal option state at this moment picks the calorific row.
            this.UpdateOutputTable();

            // Any property change on the CalVal option group, whatever its name, rebuilds the
            // whole table, which switches the calorific row between mass and volumetric.
            this.b008.GetOptionGroup("CalVal").PropertyChanged += new PropertyChangedEventHandler(this.B008_PropertyChanged);
            // Copies the source block's neo-Pentane value into the 2-Dimethylpropane (Neopentane)
            // inputs of the density and molecular weight blocks as soon as it changes, not only
            // when a calculation runs. The Wobbe index, relative density and calorific value
            // blocks get no such copy.
            b004.GetInput("neo-Pentane").PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
                {
                    // Notifications for any other property name are ignored; only a change of
                    // Value is copied.
                    if (e.PropertyName != "Value")
                    {
                        return;
                    }

                    // Both inputs are looked up by name on every change rather than cached, so the
                    // handler always writes to the inputs the blocks hold at that moment.
                    Input i = this.b006.GetInput("2-Dimethylpropane (Neopentane)");
                    Input im = this.b006MolWeight.GetInput("2-Dimethylpropane (Neopentane)");

                    // Chained assignment: im.Value is set first and the same value is then
                    // assigned to i.Value, so both blocks end with the sender's value. The sender
                    // is cast to Input; any other sender type throws InvalidCastException.
                    i.Value = im.Value = ((Input)sender).Value;
                };
        }

        /// <summary>
        /// Rebuilds the table on each CalVal change; neither the sender nor the event arguments are
        /// examined.
        /// </summary>
        private void B008_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateOutputTable();
        }

        /// <summary>
        /// Creates this module's only input. Until it runs, kfactor is null, so CalculateModule
        /// needs it to have run first or its first KFactor copy throws NullReferenceException.
        /// </summary>
        protected override void InitInputs()
        {
            // The key "KFactor" matches the name of the block inputs it is copied into; the
            // default 2.00 is a unitless scalar.
            this.kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.00, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Empty: every output the module shows is taken from its blocks by UpdateOutputTable
        /// rather than declared here.
        /// </summary>
        protected override void InitOutputs()
        {
        }

        /// <summary>
        /// Rebuilds UncertaintyOutputs from scratch. Each row joins a result with its expanded
        /// absolute and relative uncertainty, all taken from one block by output key. It is called
        /// from the constructor, at the end of CalculateModule and on every CalVal change, so it
        /// must work when called again and again.
        /// </summary>
        private void UpdateOutputTable()
        {
            // Without this Clear, each call would append another five rows after the existing
            // ones.
            base.UncertaintyOutputs.Clear();

            // For the four BL006-type blocks, the three keys of a row are a name, ExpAbs plus that
            // name and ExpRel plus that name; the keys must match those the block defines.
            Output oStandardDensity = this.AddOutput(this.b006.GetOutput("StdDensity"), true);
            Output oExpStandardDensity = this.AddOutput(this.b006.GetOutput("ExpAbsStdDensity"), true);
            Output oRelExpStandardDensity = this.AddOutput(this.b006.GetOutput("ExpRelStdDensity"), true);
            
            // Row one: standard density and its two uncertainties from b006.
            this.AddUncertaintyOutput("Standard density", oStandardDensity, oExpStandardDensity, oRelExpStandardDensity);

            // Row two draws on b006MolWeight with the same three-key layout.
            Output oMolWeight = this.AddOutput(this.b006MolWeight.GetOutput("MolWeight"), true);
            Output oExpMolWeight = this.AddOutput(this.b006MolWeight.GetOutput("ExpAbsMolWeight"), true);
            Output oRelExpMolWeight = this.AddOutput(this.b006MolWeight.GetOutput("ExpRelMolWeight"), true);
            
            this.AddUncertaintyOutput("Molecular Weight", oMolWeight, oExpMolWeight, oRelExpMolWeight);
            
            // Row three draws on b006WobbeIndex.
            Output oWobbeIndex = this.AddOutput(this.b006WobbeIndex.GetOutput("WobbeIndex"), true);
            Output oExpWobbeIndex = this.AddOutput(this.b006WobbeIndex.GetOutput("ExpAbsWobbeIndex"), true);
            Output oRelExpWobbeIndex = this.AddOutput(this.b006WobbeIndex.GetOutput("ExpRelWobbeIndex"), true);
            
            this.AddUncertaintyOutput("Wobbe Index", oWobbeIndex, oExpWobbeIndex, oRelExpWobbeIndex);
            
            // Row four draws on b006RelDensity.
            Output oRelDensity = this.AddOutput(this.b006RelDensity.GetOutput("RelDensity"), true);
            Output oExpRelDensity = this.AddOutput(this.b006RelDensity.GetOutput("ExpAbsRelDensity"), true);
            Output oRelExpRelDensity = this.AddOutput(this.b006RelDensity.GetOutput("ExpRelRelDensity"), true);
            
            this.AddUncertaintyOutput("Relative Density", oRelDensity, oExpRelDensity, oRelExpRelDensity);

            // Exactly one calorific row is added per call: mass when the Mass option of CalVal is
            // set, otherwise volumetric. So each call makes five AddUncertaintyOutput calls in the
            // same order, density first and calorific value last.
            if (this.b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue)
            {
                // Mass branch: result, absolute and relative uncertainty all come from b008.
                Output oCalorificValueMass = this.AddOutput(this.b008.GetOutput("CVmass"), true);
                Output oCalorificValueMassADU = this.AddOutput(this.b008.GetOutput("ExpAbsCVmass"), true);
                Output oCalorificValueMassRDU = this.AddOutput(this.b008.GetOutput("RelAbsCVmass"), true);
                
                this.AddUncertaintyOutput("Mass calorific value", oCalorificValueMass, oCalorificValueMassADU, oCalorificValueMassRDU);
            }
            else
            {
                // Volumetric branch, taken whenever the Mass option is not set, including when
                // another option of the group is chosen.
                Output oCalorificValueVol = this.AddOutput(this.b008.GetOutput("CVvol"), true);
                Output oCalorificValueVolADU = this.AddOutput(this.b008.GetOutput("ExpAbsCVvol"), true);
                Output oCalorificValueVolRDU = this.AddOutput(this.b008.GetOutput("ExpRelCVvol"), true);
                
                this.AddUncertaintyOutput("Volumetric calorific value", oCalorificValueVol, oCalorificValueVolADU, oCalorificValueVolRDU);
            }
        }

        /// <summary>
        /// Only defers to the base implementation; the module adds no activation rules of its own.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();
        }

        /// <summary>
        /// Runs one calculation pass. It reads three arrays from b004 once. Then, block by block,
        /// it sets PDDivArray, KFactor where applicable, 22 composition values and 22 Mol-prefixed
        /// values. Last, it rebuilds the table. Each index 0 to 21 maps to the same component in
        /// every block, so all five see the same mixture. An array shorter than 22 entries throws
        /// IndexOutOfRangeException partway through, leaving earlier blocks updated and later ones
        /// not.
        /// </summary>
        private void CalculateModule()
        {
            // This array from b004 goes to each block's PDDivArray; it is separate from the
            // module's single KFactor value, which only the BL006-type blocks receive.
            double[] coverage = this.b004.GetCoverageFactor();
            // Indexes 0 to 12 are the hydrocarbons methane to n-Decane and 13 to 21 the other
            // gases nitrogen to oxygen; every block below uses this order.
            double[] compositionInputs = b004.GetCompositionInputs();
            // Entry i goes to the input named Mol plus the component name, for example
            // compositionOutputs[3] to Moln-Butane; the order matches compositionInputs.
            double[] compositionOutputs = b004.GetUncertaintyOutputs();
            
            // 												   
            // Set volumetric                                *
            // 												   
            this.b006.PDDivArray = coverage;

            // Overwrites the block's switched-off KFactor input with the module's coverage factor,
            // here and in the next three sections, but not for b008.
            this.b006.GetInput("KFactor").Value = this.kfactor.Value;
            
            // Composition values by index: compositionInputs[0] to Methane, [1] to Ethane, and so
            // on through [21] to Oxygen.
            this.b006.GetInput("Methane").Value = compositionInputs[0];
            this.b006.GetInput("Ethane").Value = compositionInputs[1];
            this.b006.GetInput("Propane").Value = compositionInputs[2];
            this.b006.GetInput("n-Butane").Value = compositionInputs[3];
            this.b006.GetInput("i-Butane").Value = compositionInputs[4];
            this.b006.GetInput("n-Pentane").Value = compositionInputs[5];
            this.b006.GetInput("i-Pentane").Value = compositionInputs[6];
            // Index 7 goes to the neo-Pentane input; in this class, the block's 2-Dimethylpropane
            // (Neopentane) input is set only by the constructor's change handler.
            this.b006.GetInput("neo-Pentane").Value = compositionInputs[7];
            this.b006.GetInput("n-Hexane").Value = compositionInputs[8];
            this.b006.GetInput("n-Heptane").Value = compositionInputs[9];
            this.b006.GetInput("n-Octane").Value = compositionInputs[10];
            this.b006.GetInput("n-Nonane").Value = compositionInputs[11];
            this.b006.GetInput("n-Decane").Value = compositionInputs[12];

            // Indexes 13 to 21 cover the non-hydrocarbon gases, from nitrogen to oxygen.
            this.b006.GetInput("Nitrogen").Value = compositionInputs[13];
            this.b006.GetInput("CarbonDioxide").Value = compositionInputs[14];
            this.b006.GetInput("Hydrogen").Value = compositionInputs[15];
            this.b006.GetInput("Water").Value = compositionInputs[16];
            this.b006.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            this.b006.GetInput("Helium").Value = compositionInputs[18];
            this.b006.GetInput("Argon").Value = compositionInputs[19];
            this.b006.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            this.b006.GetInput("Oxygen").Value = compositionInputs[21];

            // 												   
            // Uncertainty
            // 

            this.b006.GetInput("MolMethane").Value = compositionOutputs[0];
            // Same index order as above, with Mol added to the front of each component name; index
            // 0 (MolMethane) is set just before this line.
            this.b006.GetInput("MolEthane").Value = compositionOutputs[1];
            this.b006.GetInput("MolPropane").Value = compositionOutputs[2];
            this.b006.GetInput("Moln-Butane").Value = compositionOutputs[3];
            this.b006.GetInput("Moli-Butane").Value = compositionOutputs[4];
            this.b006.GetInput("Moln-Pentane").Value = compositionOutputs[5];
            this.b006.GetInput("Moli-Pentane").Value = compositionOutputs[6];
            this.b006.GetInput("Molneo-Pentane").Value = compositionOutputs[7];
            this.b006.GetInput("Moln-Hexane").Value = compositionOutputs[8];
            this.b006.GetInput("Moln-Heptane").Value = compositionOutputs[9];
            this.b006.GetInput("Moln-Octane").Value = compositionOutputs[10];
            this.b006.GetInput("Moln-Nonane").Value = compositionOutputs[11];
            this.b006.GetInput("Moln-Decane").Value = compositionOutputs[12];
            
            this.b006.GetInput("MolNitrogen").Value = compositionOutputs[13];
            this.b006.GetInput("MolCarbonDioxide").Value = compositionOutputs[14];
            this.b006.GetInput("MolHydrogen").Value = compositionOutputs[15];
            this.b006.GetInput("MolWater").Value = compositionOutputs[16];
            this.b006.GetInput("MolHydrogenSulphide").Value = compositionOutputs[17];
            this.b006.GetInput("MolHelium").Value = compositionOutputs[18];
            this.b006.GetInput("MolArgon").Value = compositionOutputs[19];
            this.b006.GetInput("MolCarbonMonoxide").Value = compositionOutputs[20];
            this.b006.GetInput("MolOxygen").Value = compositionOutputs[21];

            // 												   
            // Set molar                                     *
            // 												   
            this.b006MolWeight.PDDivArray = coverage;
            
            // The molecular weight block gets the same feed as b006; any change to the index
            // mapping must be made again in all five sections, because each section writes its
            // inputs by name on its own.
            this.b006MolWeight.GetInput("KFactor").Value = this.kfactor.Value;
            
            this.b006MolWeight.GetInput("Methane").Value = compositionInputs[0];
            this.b006MolWeight.GetInput("Ethane").Value = compositionInputs[1];
            this.b006MolWeight.GetInput("Propane").Value = compositionInputs[2];
            this.b006MolWeight.GetInput("n-Butane").Value = compositionInputs[3];
            this.b006MolWeight.GetInput("i-Butane").Value = compositionInputs[4];
            this.b006MolWeight.GetInput("n-Pentane").Value = compositionInputs[5];
            this.b006MolWeight.GetInput("i-Pentane").Value = compositionInputs[6];
            // Index 7 again goes to neo-Pentane, matching the b006 section.
            this.b006MolWeight.GetInput("neo-Pentane").Value = compositionInputs[7];
            this.b006MolWeight.GetInput("n-Hexane").Value = compositionInputs[8];
            this.b006MolWeight.GetInput("n-Heptane").Value = compositionInputs[9];
            this.b006MolWeight.GetInput("n-Octane").Value = compositionInputs[10];
            this.b006MolWeight.GetInput("n-Nonane").Value = compositionInputs[11];
            this.b006MolWeight.GetInput("n-Decane").Value = compositionInputs[12];
            this.b006MolWeight.GetInput("Nitrogen").Value = compositionInputs[13];
            this.b006MolWeight.GetInput("CarbonDioxide").Value = compositionInputs[14];
            this.b006MolWeight.GetInput("Hydrogen").Value = compositionInputs[15];
            this.b006MolWeight.GetInput("Water").Value = compositionInputs[16];
            this.b006MolWeight.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            this.b006MolWeight.GetInput("Helium").Value = compositionInputs[18];
            this.b006MolWeight.GetInput("Argon").Value = compositionInputs[19];

            // Indexes 20 and 21 finish the list with carbon monoxide and oxygen.
            this.b006MolWeight.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            this.b006MolWeight.GetInput("Oxygen").Value = compositionInputs[21];

            // 												   
            // Uncertainty

            this.b006MolWeight.GetInput("MolMethane").Value = compositionOutputs[0];
            // The rest of the Mol-prefixed values, in the same order as for b006.
            this.b006MolWeight.GetInput("MolEthane").Value = compositionOutputs[1];
            this.b006MolWeight.GetInput("MolPropane").Value = compositionOutputs[2];
            this.b006MolWeight.GetInput("Moln-Butane").Value = compositionOutputs[3];
            this.b006MolWeight.GetInput("Moli-Butane").Value = compositionOutputs[4];
            this.b006MolWeight.GetInput("Moln-Pentane").Value = compositionOutputs[5];
            this.b006MolWeight.GetInput("Moli-Pentane").Value = compositionOutputs[6];
            this.b006MolWeight.GetInput("Molneo-Pentane").Value = compositionOutputs[7];
            this.b006MolWeight.GetInput("Moln-Hexane").Value = compositionOutputs[8];
            this.b006MolWeight.GetInput("Moln-Heptane").Value = compositionOutputs[9];
            this.b006MolWeight.GetInput("Moln-Octane").Value = compositionOutputs[10];
            this.b006MolWeight.GetInput("Moln-Nonane").Value = compositionOutputs[11];
            this.b006MolWeight.GetInput("Moln-Decane").Value = compositionOutputs[12];
            
            this.b006MolWeight.GetInput("MolNitrogen").Value = compositionOutputs[13];
            this.b006MolWeight.GetInput("MolCarbonDioxide").Value = compositionOutputs[14];
            this.b006MolWeight.GetInput("MolHydrogen").Value = compositionOutputs[15];
            this.b006MolWeight.GetInput("MolWater").Value = compositionOutputs[16];
            this.b006MolWeight.GetInput("MolHydrogenSulphide").Value = compositionOutputs[17];
            this.b006MolWeight.GetInput("MolHelium").Value = compositionOutputs[18];
            this.b006MolWeight.GetInput("MolArgon").Value = compositionOutputs[19];
            this.b006MolWeight.GetInput("MolCarbonMonoxide").Value = compositionOutputs[20];
            this.b006MolWeight.GetInput("MolOxygen").Value = compositionOutputs[21];
            // 												   
            // Set Wobbe                                     *
            // 												   
            this.b006WobbeIndex.PDDivArray = coverage;
            
            // Third and last but one KFactor copy; the Wobbe index block otherwise gets the same
            // feed.
            this.b006WobbeIndex.GetInput("KFactor").Value = this.kfactor.Value;
            
            // Same 22 composition values by the same index order.
            this.b006WobbeIndex.GetInput("Methane").Value = compositionInputs[0];
            this.b006WobbeIndex.GetInput("Ethane").Value = compositionInputs[1];
            this.b006WobbeIndex.GetInput("Propane").Value = compositionInputs[2];
            this.b006WobbeIndex.GetInput("n-Butane").Value = compositionInputs[3];
            this.b006WobbeIndex.GetInput("i-Butane").Value = compositionInputs[4];
            this.b006WobbeIndex.GetInput("n-Pentane").Value = compositionInputs[5];
            this.b006WobbeIndex.GetInput("i-Pentane").Value = compositionInputs[6];
            this.b006WobbeIndex.GetInput("neo-Pentane").Value = compositionInputs[7];
            this.b006WobbeIndex.GetInput("n-Hexane").Value = compositionInputs[8];
            this.b006WobbeIndex.GetInput("n-Heptane").Value = compositionInputs[9];
            this.b006WobbeIndex.GetInput("n-Octane").Value = compositionInputs[10];
            this.b006WobbeIndex.GetInput("n-Nonane").Value = compositionInputs[11];
            this.b006WobbeIndex.GetInput("n-Decane").Value = compositionInputs[12];
            this.b006WobbeIndex.GetInput("Nitrogen").Value = compositionInputs[13];
            this.b006WobbeIndex.GetInput("CarbonDioxide").Value = compositionInputs[14];
            this.b006WobbeIndex.GetInput("Hydrogen").Value = compositionInputs[15];
            this.b006WobbeIndex.GetInput("Water").Value = compositionInputs[16];
            this.b006WobbeIndex.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            this.b006WobbeIndex.GetInput("Helium").Value = compositionInputs[18];
            this.b006WobbeIndex.GetInput("Argon").Value = compositionInputs[19];
            this.b006WobbeIndex.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            this.b006WobbeIndex.GetInput("Oxygen").Value = compositionInputs[21];

            // 												   
            // Uncertainty

            this.b006WobbeIndex.GetInput("MolMethane").Value = compositionOutputs[0];
            // Mol-prefixed values for the Wobbe index block, indexes 1 to 21.
            this.b006WobbeIndex.GetInput("MolEthane").Value = compositionOutputs[1];
            this.b006WobbeIndex.GetInput("MolPropane").Value = compositionOutputs[2];
            this.b006WobbeIndex.GetInput("Moln-Butane").Value = compositionOutputs[3];
            this.b006WobbeIndex.GetInput("Moli-Butane").Value = compositionOutputs[4];
            this.b006WobbeIndex.GetInput("Moln-Pentane").Value = compositionOutputs[5];
            this.b006WobbeIndex.GetInput("Moli-Pentane").Value = compositionOutputs[6];
            this.b006WobbeIndex.GetInput("Molneo-Pentane").Value = compositionOutputs[7];
            this.b006WobbeIndex.GetInput("Moln-Hexane").Value = compositionOutputs[8];
            this.b006WobbeIndex.GetInput("Moln-Heptane").Value = compositionOutputs[9];
            this.b006WobbeIndex.GetInput("Moln-Octane").Value = compositionOutputs[10];
            this.b006WobbeIndex.GetInput("Moln-Nonane").Value = compositionOutputs[11];
            this.b006WobbeIndex.GetInput("Moln-Decane").Value = compositionOutputs[12];
            
            this.b006WobbeIndex.GetInput("MolNitrogen").Value = compositionOutputs[13];
            this.b006WobbeIndex.GetInput("MolCarbonDioxide").Value = compositionOutputs[14];
            this.b006WobbeIndex.GetInput("MolHydrogen").Value = compositionOutputs[15];
            this.b006WobbeIndex.GetInput("MolWater").Value = compositionOutputs[16];
            this.b006WobbeIndex.GetInput("MolHydrogenSulphide").Value = compositionOutputs[17];
            this.b006WobbeIndex.GetInput("MolHelium").Value = compositionOutputs[18];
            this.b006WobbeIndex.GetInput("MolArgon").Value = compositionOutputs[19];
            this.b006WobbeIndex.GetInput("MolCarbonMonoxide").Value = compositionOutputs[20];
            this.b006WobbeIndex.GetInput("MolOxygen").Value = compositionOutputs[21];
            // 												   
            // Set Relative Density                          *
            // 												   
            this.b006RelDensity.PDDivArray = coverage;
            
            // Fourth and final KFactor copy, for the relative density block.
            this.b006RelDensity.GetInput("KFactor").Value = this.kfactor.Value;
            
            // Same composition mapping, indexes 0 to 21.
            this.b006RelDensity.GetInput("Methane").Value = compositionInputs[0];
            this.b006RelDensity.GetInput("Ethane").Value = compositionInputs[1];
            this.b006RelDensity.GetInput("Propane").Value = compositionInputs[2];
            this.b006RelDensity.GetInput("n-Butane").Value = compositionInputs[3];
            this.b006RelDensity.GetInput("i-Butane").Value = compositionInputs[4];
            this.b006RelDensity.GetInput("n-Pentane").Value = compositionInputs[5];
            this.b006RelDensity.GetInput("i-Pentane").Value = compositionInputs[6];
            this.b006RelDensity.GetInput("neo-Pentane").Value = compositionInputs[7];
            this.b006RelDensity.GetInput("n-Hexane").Value = compositionInputs[8];
            this.b006RelDensity.GetInput("n-Heptane").Value = compositionInputs[9];
            this.b006RelDensity.GetInput("n-Octane").Value = compositionInputs[10];
            this.b006RelDensity.GetInput("n-Nonane").Value = compositionInputs[11];
            this.b006RelDensity.GetInput("n-Decane").Value = compositionInputs[12];
            this.b006RelDensity.GetInput("Nitrogen").Value = compositionInputs[13];
            this.b006RelDensity.GetInput("CarbonDioxide").Value = compositionInputs[14];
            this.b006RelDensity.GetInput("Hydrogen").Value = compositionInputs[15];
            this.b006RelDensity.GetInput("Water").Value = compositionInputs[16];
            this.b006RelDensity.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            this.b006RelDensity.GetInput("Helium").Value = compositionInputs[18];
            this.b006RelDensity.GetInput("Argon").Value = compositionInputs[19];
            this.b006RelDensity.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            this.b006RelDensity.GetInput("Oxygen").Value = compositionInputs[21];

            // 												   
            // Uncertainty

            this.b006RelDensity.GetInput("MolMethane").Value = compositionOutputs[0];
            // Mol-prefixed values for the relative density block, same order.
            this.b006RelDensity.GetInput("MolEthane").Value = compositionOutputs[1];
            this.b006RelDensity.GetInput("MolPropane").Value = compositionOutputs[2];
            this.b006RelDensity.GetInput("Moln-Butane").Value = compositionOutputs[3];
            this.b006RelDensity.GetInput("Moli-Butane").Value = compositionOutputs[4];
            this.b006RelDensity.GetInput("Moln-Pentane").Value = compositionOutputs[5];
            this.b006RelDensity.GetInput("Moli-Pentane").Value = compositionOutputs[6];
            this.b006RelDensity.GetInput("Molneo-Pentane").Value = compositionOutputs[7];
            this.b006RelDensity.GetInput("Moln-Hexane").Value = compositionOutputs[8];
            this.b006RelDensity.GetInput("Moln-Heptane").Value = compositionOutputs[9];
            this.b006RelDensity.GetInput("Moln-Octane").Value = compositionOutputs[10];
            this.b006RelDensity.GetInput("Moln-Nonane").Value = compositionOutputs[11];
            this.b006RelDensity.GetInput("Moln-Decane").Value = compositionOutputs[12];

            this.b006RelDensity.GetInput("MolNitrogen").Value = compositionOutputs[13];
            this.b006RelDensity.GetInput("MolCarbonDioxide").Value = compositionOutputs[14];
            this.b006RelDensity.GetInput("MolHydrogen").Value = compositionOutputs[15];
            this.b006RelDensity.GetInput("MolWater").Value = compositionOutputs[16];
            this.b006RelDensity.GetInput("MolHydrogenSulphide").Value = compositionOutputs[17];
            this.b006RelDensity.GetInput("MolHelium").Value = compositionOutputs[18];
            this.b006RelDensity.GetInput("MolArgon").Value = compositionOutputs[19];
            this.b006RelDensity.GetInput("MolCarbonMonoxide").Value = compositionOutputs[20];
            this.b006RelDensity.GetInput("MolOxygen").Value = compositionOutputs[21];

            // 												   
            // Set CalorificValue                            *
            // 												   
            this.b008.PDDivArray = coverage;

            // b008 gets the same composition and, just above, the same coverage array, but no
            // KFactor value from this module.
            this.b008.GetInput("Methane").Value = compositionInputs[0];
            this.b008.GetInput("Ethane").Value = compositionInputs[1];
            this.b008.GetInput("Propane").Value = compositionInputs[2];
            this.b008.GetInput("n-Butane").Value = compositionInputs[3];
            this.b008.GetInput("i-Butane").Value = compositionInputs[4];
            this.b008.GetInput("n-Pentane").Value = compositionInputs[5];
            this.b008.GetInput("i-Pentane").Value = compositionInputs[6];
            this.b008.GetInput("neo-Pentane").Value = compositionInputs[7];
            this.b008.GetInput("n-Hexane").Value = compositionInputs[8];
            this.b008.GetInput("n-Heptane").Value = compositionInputs[9];
            this.b008.GetInput("n-Octane").Value = compositionInputs[10];
            this.b008.GetInput("n-Nonane").Value = compositionInputs[11];
            this.b008.GetInput("n-Decane").Value = compositionInputs[12];
            this.b008.GetInput("Nitrogen").Value = compositionInputs[13];
            this.b008.GetInput("CarbonDioxide").Value = compositionInputs[14];
            this.b008.GetInput("Hydrogen").Value = compositionInputs[15];
            this.b008.GetInput("Water").Value = compositionInputs[16];
            this.b008.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            this.b008.GetInput("Helium").Value = compositionInputs[18];
            this.b008.GetInput("Argon").Value = compositionInputs[19];
            this.b008.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            this.b008.GetInput("Oxygen").Value = compositionInputs[21];

            // 												   
            // Uncertainty

            this.b008.GetInput("MolMethane").Value = compositionOutputs[0];
            // Mol-prefixed values for b008, completing the fifth copy of the arrays.
            this.b008.GetInput("MolEthane").Value = compositionOutputs[1];
            this.b008.GetInput("MolPropane").Value = compositionOutputs[2];
            this.b008.GetInput("Moln-Butane").Value = compositionOutputs[3];
            this.b008.GetInput("Moli-Butane").Value = compositionOutputs[4];
            this.b008.GetInput("Moln-Pentane").Value = compositionOutputs[5];
            this.b008.GetInput("Moli-Pentane").Value = compositionOutputs[6];
            this.b008.GetInput("Molneo-Pentane").Value = compositionOutputs[7];
            this.b008.GetInput("Moln-Hexane").Value = compositionOutputs[8];
            this.b008.GetInput("Moln-Heptane").Value = compositionOutputs[9];
            this.b008.GetInput("Moln-Octane").Value = compositionOutputs[10];
            this.b008.GetInput("Moln-Nonane").Value = compositionOutputs[11];
            this.b008.GetInput("Moln-Decane").Value = compositionOutputs[12];
            this.b008.GetInput("MolNitrogen").Value = compositionOutputs[13];
            this.b008.GetInput("MolCarbonDioxide").Value = compositionOutputs[14];
            this.b008.GetInput("MolHydrogen").Value = compositionOutputs[15];
            this.b008.GetInput("MolWater").Value = compositionOutputs[16];
            this.b008.GetInput("MolHydrogenSulphide").Value = compositionOutputs[17];
            this.b008.GetInput("MolHelium").Value = compositionOutputs[18];
            this.b008.GetInput("MolArgon").Value = compositionOutputs[19];
            this.b008.GetInput("MolCarbonMonoxide").Value = compositionOutputs[20];
            this.b008.GetInput("MolOxygen").Value = compositionOutputs[21];

            // Rebuilt only after all five blocks hold the new values, so the rows are read from
            // current block outputs and follow the current CalVal choice.
            this.UpdateOutputTable();
        }
    }
}
