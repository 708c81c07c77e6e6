/*
 * Defines a gas-composition calculation block that holds 22 component values, one user uncertainty
 * per component and a coverage factor. The Init overrides register a radio group that chooses
 * between ASTM, Norsok and Custom, then the inputs, then 66 outputs. Each output is a lambda that
 * calls BlockCalculations with index 0, 1 or 2 every time it is read, so no result is stored and
 * each read reflects the current inputs. Outside Custom, BlockCalculations passes the values from
 * GetCompositionInputs through the banded table in Fun_ASTM_Comp_Unc. In Custom it returns the
 * entered uncertainties. GetUncertaintyOutputs and GetCoverageFactor return per-component arrays
 * in one fixed component order, and InitOutputs builds the CompositionInputGroup that links each
 * component's inputs to its three outputs.
 */
using System;
using System.Globalization;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Every per-component array in this class uses one order, from index 0 methane through 12
    /// n-decane, then nitrogen, carbon dioxide, hydrogen, water, hydrogen sulphide, helium, argon,
    /// carbon monoxide, and 21 oxygen. The array builders, the output indices, the weight table and
    /// the group rows all depend on that order, so a component must be added or moved in every one
    /// of them together.
    /// </summary>
    public class B004 : UncertaintyCalculation
    {
        public const string CalcTitle = "Composition";

        public const int CalcRevision = 1;

        /// <summary>
        /// The constructor parses this with en-GB culture, which reads it as day/month/year.
        /// Changing the format without changing that culture would make DateTime.Parse misread the
        /// value or throw.
        /// </summary>
        public const string CalcLastModified = "15/04/2015";

        //variable declaration to hold option for use as reference later on
        private Option astmOption;
        private Option norsokOption;
        private Option customOption;
        /// <summary>
        /// These fields hold the component values, grouped under the block title.
        /// GetCompositionInputs reads them, and so does the table path of BlockCalculations.
        /// </summary>
        private Input nitrogenInput;
        private Input carbonDioxideInput;
        private Input methaneInput;
        private Input ethaneInput;
        private Input propaneInput;
        private Input nButaneInput;
        private Input iButaneInput;
        private Input nPentaneInput;
        private Input iPentaneInput;
        private Input neoPentaneInput;
        private Input nHexaneInput;
        private Input nHeptaneInput;
        private Input nOctaneInput;
        private Input nNonaneInput;
        private Input nDecaneInput;
        private Input hydrogenInput;
        private Input waterInput;
        private Input hydrogenSulphideInput;
        private Input heliumInput;
        private Input argonInput;
        private Input carbonMonoxideInput;
        private Input oxygenInput;
        /// <summary>
        /// These fields hold the per-component uncertainties entered under the "Moler" group. Only
        /// the Custom branches read them, in BlockCalculations index 0 and in
        /// GetUncertaintyOutputs.
        /// </summary>
        private Input nitrogenMolInput;
        private Input carbonDioxideMolInput;
        private Input methaneMolInput;
        private Input ethaneMolInput;
        private Input propaneMolInput;
        private Input nButaneMolInput;
        private Input iButaneMolInput;
        private Input nPentaneMolInput;
        private Input iPentaneMolInput;
        private Input neoPentaneMolInput;
        private Input nHexaneMolInput;
        private Input nHeptaneMolInput;
        private Input nOctaneMolInput;
        private Input nNonaneMolInput;
        private Input nDecaneMolInput;
        private Input hydrogenMolInput;
        private Input waterMolInput;
        private Input hydrogenSulphideMolInput;
        private Input heliumMolInput;
        private Input argonMolInput;
        private Input carbonMonoxideMolInput;
        private Input oxygenMolInput;
        /// <summary>
        /// This is the coverage factor input. GetCoverageFactor copies its value into one slot per
        /// component.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// This table holds 22 values in the fixed component order, with methane at index 0 and
        /// oxygen at index 21, so entry i belongs to the same component as element i of every other
        /// array here.
        /// </summary>
        private double[] molucularWeight = new double[] { 16.043, 30.070, 44.097, 58.123, 58.123, 72.150, 72.150, 72.150, 86.177, 100.204, 114.231, 128.258, 142.285, 28.0135, 44.0100, 2.0159, 18.0153, 34.0820, 4.0026, 39.9480, 28.0100, 31.9988 };

        /// <summary>
        /// The constructor copies the constants onto the inherited metadata. UncertaintyRef takes
        /// the runtime type name, so a subclass would report its own name instead of B004.
        /// </summary>
        public B004()
        {

            UncertaintyRef = this.GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // This sets the IsCompositionBlock flag inherited from UncertaintyCalculation.
            IsCompositionBlock = true;

        }
     

        protected override void InitOptionGroups()
        {
          
            OptionGroup optionGroup;
            // The three CompUnc options are kept in fields because BlockCalculations,
            // GetUncertaintyOutputs and the column-visibility handler in InitOutputs read their
            // BoolValue.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CompUnc", "Composition Uncertainty", true);
            astmOption = optionGroup.AddOption("Default", true, true, "ASTM D1945");
            norsokOption = optionGroup.AddOption("Norsok", false, false, "NORSOK I104");
            customOption = optionGroup.AddOption("Custom", false, true);

            // Three more radio groups of two options each are registered through the same
            // AddOptionGroup call as CompUnc, but with the last argument false. Their options are
            // not kept in fields.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "NorsokOptions", "NORSOK Composition", false);
            optionGroup.AddOption("Overall", true, true);
            optionGroup.AddOption("Detailed", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "NorsokCalGasOptions", "Calibration Gas Uncertainty", false);
            optionGroup.AddOption("Norsok", true, true, "NORSOK I104");
            optionGroup.AddOption("User", false, true, "User entered");

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "NorsokRepUncOptions", "Reproducibility Uncertainty", false);
            optionGroup.AddOption("Norsok", true, true, "NORSOK I104");
            optionGroup.AddOption("User", false, true, "User entered");
        }

        protected override void InitInputs()
        {

            // The coverage factor goes under "Inputs" with a scalar unit, apart from the
            // composition grid, and defaults to 2.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.000, true, new UTScalar(), ScalarUnits.Scalar);
            kfactor.Description = "The coverage factor to use in this block";
            //////////////////////composition input variables/////////////////////////

            methaneInput = AddInput(CalcTitle, "Methane", 90.6724, false, new UTFactor(), FactorUnits.PerCent);
            // The defaults describe a sample gas whose percentages add up to exactly 100: methane
            // 90.6724 + ethane 4.5279 + propane 0.828 + butanes 0.26 + pentanes 0.0764 + n-hexane
            // 0.0393 + nitrogen 3.1284 + carbon dioxide 0.4676.
            ethaneInput = AddInput(CalcTitle, "Ethane", 4.5279, false, new UTFactor(), FactorUnits.PerCent);
            propaneInput = AddInput(CalcTitle, "Propane", 0.828, false, new UTFactor(), FactorUnits.PerCent);
            nButaneInput = AddInput(CalcTitle, "n-Butane", 0.1563, false, new UTFactor(), FactorUnits.PerCent);
            iButaneInput = AddInput(CalcTitle, "i-Butane", 0.1037, false, new UTFactor(), FactorUnits.PerCent);
            nPentaneInput = AddInput(CalcTitle, "n-Pentane", 0.0443, false, new UTFactor(), FactorUnits.PerCent);
            iPentaneInput = AddInput(CalcTitle, "i-Pentane", 0.0321, false, new UTFactor(), FactorUnits.PerCent);
            neoPentaneInput = AddInput(CalcTitle, "neo-Pentane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nHexaneInput = AddInput(CalcTitle, "n-Hexane", 0.0393, false, new UTFactor(), FactorUnits.PerCent);
            nHeptaneInput = AddInput(CalcTitle, "n-Heptane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nOctaneInput = AddInput(CalcTitle, "n-Octane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nNonaneInput = AddInput(CalcTitle, "n-Nonane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nDecaneInput = AddInput(CalcTitle, "n-Decane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nitrogenInput = AddInput(CalcTitle, "Nitrogen", 3.1284, false, new UTFactor(), FactorUnits.PerCent);
            carbonDioxideInput = AddInput(CalcTitle, "CarbonDioxide", "Carbon Dioxide", 0.4676, false, new UTFactor(), FactorUnits.PerCent);
            hydrogenInput = AddInput(CalcTitle, "Hydrogen", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            waterInput = AddInput(CalcTitle, "Water", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            hydrogenSulphideInput = AddInput(CalcTitle, "HydrogenSulphide", "Hydrogen sulphide", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            heliumInput = AddInput(CalcTitle, "Helium", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            argonInput = AddInput(CalcTitle, "Argon", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            carbonMonoxideInput = AddInput(CalcTitle, "CarbonMonoxide", "Carbon Monoxide", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            oxygenInput = AddInput(CalcTitle, "Oxygen", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            // The uncertainty inputs all default to 0. Their names, such as "MethaneMol", are the
            // same strings as the index-0 output names added in InitOutputs.
            methaneMolInput = AddInput("Moler", "MethaneMol", "Methane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            ethaneMolInput = AddInput("Moler", "EthaneMol", "Ethane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            propaneMolInput = AddInput("Moler", "PropaneMol", "Propane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nButaneMolInput = AddInput("Moler", "n-ButaneMol", "n-Butane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            iButaneMolInput = AddInput("Moler", "i-ButaneMol", "i-Butane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nPentaneMolInput = AddInput("Moler", "n-PentaneMol", "n-Pentane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            iPentaneMolInput = AddInput("Moler", "i-PentaneMol", "i-Pentane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            neoPentaneMolInput = AddInput("Moler", "neo-PentaneMol", "neo-Pentane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nHexaneMolInput = AddInput("Moler", "n-HexaneMol", "n-Hexane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nHeptaneMolInput = AddInput("Moler", "n-HeptaneMol", "n-Heptane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nOctaneMolInput = AddInput("Moler", "n-OctaneMol", "n-Octane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nNonaneMolInput = AddInput("Moler", "n-NonaneMol", "n-Nonane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nDecaneMolInput = AddInput("Moler", "n-DecaneMol", "n-Decane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            nitrogenMolInput = AddInput("Moler", "NitrogenMol", "Nitrogen", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            carbonDioxideMolInput = AddInput("Moler", "CarbonDioxideMol", "Carbon Dioxide", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            hydrogenMolInput = AddInput("Moler", "HydrogenMol", "Hydrogen", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            waterMolInput = AddInput("Moler", "WaterMol", "Water", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            hydrogenSulphideMolInput = AddInput("Moler", "HydrogenSulphideMol", "Hydrogen sulphide", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            heliumMolInput = AddInput("Moler", "HeliumMol", "Helium", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            argonMolInput = AddInput("Moler", "ArgonMol", "Argon", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            carbonMonoxideMolInput = AddInput("Moler", "CarbonMonoxideMol", "Carbon Monoxide", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            oxygenMolInput = AddInput("Moler", "OxygenMol", "Oxygen", 0.0, false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// This override is empty because the block defines no constants.
        /// </summary>
        protected override void InitConstants()
        {


        }

        /// <summary>
        /// This override is empty because no intermediate values are registered. Every derived
        /// value is computed inside the output lambdas.
        /// </summary>
        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {

            // Each lambda reruns BlockCalculations and keeps one element, so reading all 22 of
            // these outputs builds the whole table 22 times. Index 0 holds the combined
            // uncertainty on the table path and the entered value in Custom.
            AddOutput("Outputs", "MethaneMol", () => BlockCalculations(0)[0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "EthaneMol", () => BlockCalculations(0)[1], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "PropaneMol", () => BlockCalculations(0)[2], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-ButaneMol", () => BlockCalculations(0)[3], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "i-ButaneMol", () => BlockCalculations(0)[4], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-PentaneMol", () => BlockCalculations(0)[5], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "i-PentaneMol", () => BlockCalculations(0)[6], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "neo-PentaneMol", () => BlockCalculations(0)[7], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-HexaneMol", () => BlockCalculations(0)[8], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-HeptaneMol", () => BlockCalculations(0)[9], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-OctaneMol", () => BlockCalculations(0)[10], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-NonaneMol", () => BlockCalculations(0)[11], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-DecaneMol", () => BlockCalculations(0)[12], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "NitrogenMol", () => BlockCalculations(0)[13], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "CarbonDioxideMol", () => BlockCalculations(0)[14], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HydrogenMol", () => BlockCalculations(0)[15], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "WaterMol", () => BlockCalculations(0)[16], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HydrogenSulphideMol", () => BlockCalculations(0)[17], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HeliumMol", () => BlockCalculations(0)[18], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "ArgonMol", () => BlockCalculations(0)[19], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "CarbonMonoxideMol", () => BlockCalculations(0)[20], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "OxygenMol", () => BlockCalculations(0)[21], false, new UTScalar(), ScalarUnits.Scalar);

            // Index 1 is the molUc array from the table. In Custom, BlockCalculations returns 22
            // zeros for this index, so every Repeat output reads 0.
            AddOutput("Outputs", "MethaneRepeat", () => BlockCalculations(1)[0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "EthaneRepeat", () => BlockCalculations(1)[1], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "PropaneRepeat", () => BlockCalculations(1)[2], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-ButaneRepeat", () => BlockCalculations(1)[3], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "i-ButaneRepeat", () => BlockCalculations(1)[4], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-PentaneRepeat", () => BlockCalculations(1)[5], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "i-PentaneRepeat", () => BlockCalculations(1)[6], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "neo-PentaneRepeat", () => BlockCalculations(1)[7], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-HexaneRepeat", () => BlockCalculations(1)[8], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-HeptaneRepeat", () => BlockCalculations(1)[9], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-OctaneRepeat", () => BlockCalculations(1)[10], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-NonaneRepeat", () => BlockCalculations(1)[11], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-DecaneRepeat", () => BlockCalculations(1)[12], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "NitrogenRepeat", () => BlockCalculations(1)[13], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "CarbonDioxideRepeat", () => BlockCalculations(1)[14], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HydrogenRepeat", () => BlockCalculations(1)[15], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "WaterRepeat", () => BlockCalculations(1)[16], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HydrogenSulphideRepeat", () => BlockCalculations(1)[17], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HeliumRepeat", () => BlockCalculations(1)[18], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "ArgonRepeat", () => BlockCalculations(1)[19], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "CarbonMonoxideRepeat", () => BlockCalculations(1)[20], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "OxygenRepeat", () => BlockCalculations(1)[21], false, new UTScalar(), ScalarUnits.Scalar);


            // Index 2 is the reprod array from the table. In Custom it is also 22 zeros.
            AddOutput("Outputs", "MethaneRepro", () => BlockCalculations(2)[0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "EthaneRepro", () => BlockCalculations(2)[1], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "PropaneRepro", () => BlockCalculations(2)[2], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-ButaneRepro", () => BlockCalculations(2)[3], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "i-ButaneRepro", () => BlockCalculations(2)[4], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-PentaneRepro", () => BlockCalculations(2)[5], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "i-PentaneRepro", () => BlockCalculations(2)[6], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "neo-PentaneRepro", () => BlockCalculations(2)[7], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-HexaneRepro", () => BlockCalculations(2)[8], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-HeptaneRepro", () => BlockCalculations(2)[9], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-OctaneRepro", () => BlockCalculations(2)[10], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-NonaneRepro", () => BlockCalculations(2)[11], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "n-DecaneRepro", () => BlockCalculations(2)[12], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "NitrogenRepro", () => BlockCalculations(2)[13], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "CarbonDioxideRepro", () => BlockCalculations(2)[14], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HydrogenRepro", () => BlockCalculations(2)[15], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "WaterRepro", () => BlockCalculations(2)[16], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HydrogenSulphideRepro", () => BlockCalculations(2)[17], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "HeliumRepro", () => BlockCalculations(2)[18], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "ArgonRepro", () => BlockCalculations(2)[19], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "CarbonMonoxideRepro", () => BlockCalculations(2)[20], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "OxygenRepro", () => BlockCalculations(2)[21], false, new UTScalar(), ScalarUnits.Scalar);
            /////////////////////////////////end/////////////////////////////////////

            var cG = new CompositionInputGroup();
            // Column 2 is filled from the Repro outputs (table index 2), column 3 from the Repeat
            // outputs (index 1) and column 4 from the Mol outputs (index 0). The headers follow
            // that mapping.
            cG.PrimaryInputHeader = "Component value" + " (" + "mol %" + ")";
            cG.RelatedInputHeader = "U" + "(" + "mol %" + ")";
            cG.Output2Header = "Reproducability" + " (" + "mol %" + ")";
            cG.Output3Header = "Repeatability" + " (" + "mol %" + ")";
            cG.Output4Header = "U" + "(" + "mol %" + ")";
            // GetOutput is called with the exact names passed to AddOutput above. These rows must
            // therefore be built after those calls, and renaming an output means renaming it here
            // too. The rows follow the fixed component order.
            cG.Add(new CompositionInput { PrimaryInput = methaneInput, RelatedInput = methaneMolInput, RelatedOutput2 = GetOutput("MethaneRepro"), RelatedOutput3 = GetOutput("MethaneRepeat"), RelatedOutput4 = GetOutput("MethaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = ethaneInput, RelatedInput = ethaneMolInput, RelatedOutput2 = GetOutput("EthaneRepro"), RelatedOutput3 = GetOutput("EthaneRepeat"), RelatedOutput4 = GetOutput("EthaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = propaneInput, RelatedInput = propaneMolInput, RelatedOutput2 = GetOutput("PropaneRepro"), RelatedOutput3 = GetOutput("PropaneRepeat"), RelatedOutput4 = GetOutput("PropaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nButaneInput, RelatedInput = nButaneMolInput, RelatedOutput2 = GetOutput("n-ButaneRepro"), RelatedOutput3 = GetOutput("n-ButaneRepeat"), RelatedOutput4 = GetOutput("n-ButaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = iButaneInput, RelatedInput = iButaneMolInput, RelatedOutput2 = GetOutput("i-ButaneRepro"), RelatedOutput3 = GetOutput("i-ButaneRepeat"), RelatedOutput4 = GetOutput("i-ButaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nPentaneInput, RelatedInput = nPentaneMolInput, RelatedOutput2 = GetOutput("n-PentaneRepro"), RelatedOutput3 = GetOutput("n-PentaneRepeat"), RelatedOutput4 = GetOutput("n-PentaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = iPentaneInput, RelatedInput = iPentaneMolInput, RelatedOutput2 = GetOutput("i-PentaneRepro"), RelatedOutput3 = GetOutput("i-PentaneRepeat"), RelatedOutput4 = GetOutput("i-PentaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = neoPentaneInput, RelatedInput = neoPentaneMolInput, RelatedOutput2 = GetOutput("neo-PentaneRepro"), RelatedOutput3 = GetOutput("neo-PentaneRepeat"), RelatedOutput4 = GetOutput("neo-PentaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nHexaneInput, RelatedInput = nHexaneMolInput, RelatedOutput2 = GetOutput("n-HexaneRepro"), RelatedOutput3 = GetOutput("n-HexaneRepeat"), RelatedOutput4 = GetOutput("n-HexaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nHeptaneInput, RelatedInput = nHeptaneMolInput, RelatedOutput2 = GetOutput("n-HeptaneRepro"), RelatedOutput3 = GetOutput("n-HeptaneRepeat"), RelatedOutput4 = GetOutput("n-HeptaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nOctaneInput, RelatedInput = nOctaneMolInput, RelatedOutput2 = GetOutput("n-OctaneRepro"), RelatedOutput3 = GetOutput("n-OctaneRepeat"), RelatedOutput4 = GetOutput("n-OctaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nNonaneInput, RelatedInput = nNonaneMolInput, RelatedOutput2 = GetOutput("n-NonaneRepro"), RelatedOutput3 = GetOutput("n-NonaneRepeat"), RelatedOutput4 = GetOutput("n-NonaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nDecaneInput, RelatedInput = nDecaneMolInput, RelatedOutput2 = GetOutput("n-DecaneRepro"), RelatedOutput3 = GetOutput("n-DecaneRepeat"), RelatedOutput4 = GetOutput("n-DecaneMol") });
            cG.Add(new CompositionInput { PrimaryInput = nitrogenInput, RelatedInput = nitrogenMolInput, RelatedOutput2 = GetOutput("NitrogenRepro"), RelatedOutput3 = GetOutput("NitrogenRepeat"), RelatedOutput4 = GetOutput("NitrogenMol") });
            cG.Add(new CompositionInput { PrimaryInput = carbonDioxideInput, RelatedInput = carbonDioxideMolInput, RelatedOutput2 = GetOutput("CarbonDioxideRepro"), RelatedOutput3 = GetOutput("CarbonDioxideRepeat"), RelatedOutput4 = GetOutput("CarbonDioxideMol") });
            cG.Add(new CompositionInput { PrimaryInput = hydrogenInput, RelatedInput = hydrogenMolInput, RelatedOutput2 = GetOutput("HydrogenRepro"), RelatedOutput3 = GetOutput("HydrogenRepeat"), RelatedOutput4 = GetOutput("HydrogenMol") });
            cG.Add(new CompositionInput { PrimaryInput = waterInput, RelatedInput = waterMolInput, RelatedOutput2 = GetOutput("WaterRepro"), RelatedOutput3 = GetOutput("WaterRepeat"), RelatedOutput4 = GetOutput("WaterMol") });
            cG.Add(new CompositionInput { PrimaryInput = hydrogenSulphideInput, RelatedInput = hydrogenSulphideMolInput, RelatedOutput2 = GetOutput("HydrogenSulphideRepro"), RelatedOutput3 = GetOutput("HydrogenSulphideRepeat"), RelatedOutput4 = GetOutput("HydrogenSulphideMol") });
            cG.Add(new CompositionInput { PrimaryInput = heliumInput, RelatedInput = heliumMolInput, RelatedOutput2 = GetOutput("HeliumRepro"), RelatedOutput3 = GetOutput("HeliumRepeat"), RelatedOutput4 = GetOutput("HeliumMol") });
            cG.Add(new CompositionInput { PrimaryInput = argonInput, RelatedInput = argonMolInput, RelatedOutput2 = GetOutput("ArgonRepro"), RelatedOutput3 = GetOutput("ArgonRepeat"), RelatedOutput4 = GetOutput("ArgonMol") });
            cG.Add(new CompositionInput { PrimaryInput = carbonMonoxideInput, RelatedInput = carbonMonoxideMolInput, RelatedOutput2 = GetOutput("CarbonMonoxideRepro"), RelatedOutput3 = GetOutput("CarbonMonoxideRepeat"), RelatedOutput4 = GetOutput("CarbonMonoxideMol") });
            cG.Add(new CompositionInput { PrimaryInput = oxygenInput, RelatedInput = oxygenMolInput, RelatedOutput2 = GetOutput("OxygenRepro"), RelatedOutput3 = GetOutput("OxygenRepeat"), RelatedOutput4 = GetOutput("OxygenMol") });

            // The column of user uncertainties starts hidden. The handler below shows it only when
            // Custom is selected.
            cG.ShowRelatedInputs = false;

            // The handler sets column visibility whenever the CompUnc group raises
            // PropertyChanged. ASTM shows columns 2, 3 and 4 and hides the user column. Norsok
            // shows only column 4. Custom shows only the user column.
            GetOptionGroup("CompUnc").PropertyChanged += (sender, e) =>
            {
                // The handler is attached before CompositionInputs is assigned at the end of this
                // method, so without this check a change event raised in between would dereference
                // null.
                if (CompositionInputs != null)
                {
                    CompositionInputs.ShowRelatedInputs = customOption.BoolValue;
                    // Column 4 shows the combined value that both non-Custom options produce,
                    // while the repeatability and reproducibility columns appear only under ASTM.
                    CompositionInputs.ShowColumn4 = astmOption.BoolValue || norsokOption.BoolValue;
                    CompositionInputs.ShowColumn2 = astmOption.BoolValue;
                    CompositionInputs.ShowColumn3 = astmOption.BoolValue;
                }
            };

            // The group is assigned last, after all of its rows and the handler exist.
            CompositionInputs = cG;
            ///////////////////////////////////////////////////////////////////////////
        }

        /// <summary>
        /// This override is empty because the block registers no activation rules.
        /// </summary>
        protected override void InitActivations()
        {


        }
        /// <summary>
        /// This returns one per-component array of length 22, selected by arrayIndex: 0 for the
        /// combined value, 1 for repeatability, 2 for reproducibility. A new array is built on
        /// every call, so callers may change the result in place.
        /// </summary>
        double[] BlockCalculations(int arrayIndex)
        {
            // Every selection other than Custom takes the table path, and that includes Norsok.
            if (!customOption.BoolValue)
            {
                // The table result is jagged, so arrayIndex picks one of its three rows. An index
                // above 2 throws IndexOutOfRangeException here.
                return Fun_ASTM_Comp_Unc(GetCompositionInputs())[arrayIndex];
            }
            switch (arrayIndex)
            {
                case 0:  //mol of components
                    // In Custom, index 0 reads the 22 entered uncertainties in the fixed order.
                    // Each InputUnit is cast at the moment of the call.
                    return new double[] { (double)methaneMolInput.InputUnit, (double)ethaneMolInput.InputUnit, (double)propaneMolInput.InputUnit, (double)nButaneMolInput.InputUnit, (double)iButaneMolInput.InputUnit, (double)nPentaneMolInput.InputUnit, (double)iPentaneMolInput.InputUnit, (double)neoPentaneMolInput.InputUnit, (double)nHexaneMolInput.InputUnit, (double)nHeptaneMolInput.InputUnit, (double)nOctaneMolInput.InputUnit, (double)nNonaneMolInput.InputUnit, (double)nDecaneMolInput.InputUnit, (double)nitrogenMolInput.InputUnit, (double)carbonDioxideMolInput.InputUnit, (double)hydrogenMolInput.InputUnit, (double)waterMolInput.InputUnit, (double)hydrogenSulphideMolInput.InputUnit, (double)heliumMolInput.InputUnit, (double)argonMolInput.InputUnit, (double)carbonMonoxideMolInput.InputUnit, (double)oxygenMolInput.InputUnit };
                default:
                    // Any other index in Custom gives 22 zeros. The length matches the component
                    // count, so the lambdas' [0] through [21] stay in range.
                    return new double[22];
            }
        }

        /// <summary>
        /// This method will get the composition inputs for use in the calculation of uncertainty
        /// </summary>
        public double[] GetCompositionInputs()
        {
            // Each of the 22 component InputUnit values is cast to double at the moment of the
            // call, in the fixed component order, so the result is always a fresh snapshot of the
            // current inputs.
            return new double[] { (double)methaneInput.InputUnit, (double)ethaneInput.InputUnit, (double)propaneInput.InputUnit, (double)nButaneInput.InputUnit, (double)iButaneInput.InputUnit, (double)nPentaneInput.InputUnit, (double)iPentaneInput.InputUnit, (double)neoPentaneInput.InputUnit, (double)nHexaneInput.InputUnit, (double)nHeptaneInput.InputUnit, (double)nOctaneInput.InputUnit, (double)nNonaneInput.InputUnit, (double)nDecaneInput.InputUnit, (double)nitrogenInput.InputUnit, (double)carbonDioxideInput.InputUnit, (double)hydrogenInput.InputUnit, (double)waterInput.InputUnit, (double)hydrogenSulphideInput.InputUnit, (double)heliumInput.InputUnit, (double)argonInput.InputUnit, (double)carbonMonoxideInput.InputUnit, (double)oxygenInput.InputUnit };
        }
        /// <summary>
        /// This method will calculate and return the uncertainty outputs to be used in other blocks.
        /// </summary>
        public double[] GetUncertaintyOutputs()
        {
            // In Custom the entered uncertainties are returned as entered. The division by 100
            // below is applied only on the table path.
            if (customOption.BoolValue)
            {
                return new[] { (double)methaneMolInput.InputUnit, (double)ethaneMolInput.InputUnit, (double)propaneMolInput.InputUnit, (double)nButaneMolInput.InputUnit, (double)iButaneMolInput.InputUnit, (double)nPentaneMolInput.InputUnit, (double)iPentaneMolInput.InputUnit, (double)neoPentaneMolInput.InputUnit, (double)nHexaneMolInput.InputUnit, (double)nHeptaneMolInput.InputUnit, (double)nOctaneMolInput.InputUnit, (double)nNonaneMolInput.InputUnit, (double)nDecaneMolInput.InputUnit, (double)nitrogenMolInput.InputUnit, (double)carbonDioxideMolInput.InputUnit, (double)hydrogenMolInput.InputUnit, (double)waterMolInput.InputUnit, (double)hydrogenSulphideMolInput.InputUnit, (double)heliumMolInput.InputUnit, (double)argonMolInput.InputUnit, (double)carbonMonoxideMolInput.InputUnit, (double)oxygenMolInput.InputUnit };
            }
            else
            {
                //convert from mol% to mol fraction
                var compUc = BlockCalculations(0);
                for (int i = 0; i < compUc.Length; i++)
                {
                    // Each element is divided by 100 in place, which does not change later results
                    // because BlockCalculations built a new array. For example, a combined value
                    // of 0.18028 becomes 0.0018028.
                    compUc[i] = compUc[i] / 100;
                }
                return compUc;
            }
        }
        /// <summary>
        /// This method will return the coverage factor for each component.
        /// </summary>
        public double[] GetCoverageFactor()
        {
            // The length comes from GetCompositionInputs, so it is 22, and every composition input
            // is read just to count them. For example, k = 2 gives 22 copies of 2.0.
            return Calc_PD_Div((double)kfactor.InputUnit, GetCompositionInputs().Length);
        }

        /// <summary>
        /// Each value is placed in one of five bands, which yields a fixed pair of numbers, and the
        /// pair is combined in quadrature. The result is three arrays as long as the input: [0]
        /// combined, [1] molUc, [2] reprod. An empty input gives three empty arrays.
        /// </summary>
        public static double[][] Fun_ASTM_Comp_Unc(double[] composition)
        {
            var compUncList = new double[composition.Length];
            var molUc = new double[composition.Length];
            var reprod = new double[composition.Length];
            for (int i = 0; i < composition.Length; i++)
            {
                // The value is scaled by 100 before the bands are compared. For example, 0.906724
                // gives z = 90.6724, which is above 10, so the pair is 0.1 and 0.15. A value of
                // 0.045279 gives z = 4.5279, which falls in the band above 1, so the pair is 0.07
                // and 0.10.
                double z = composition[i] * 100;
                // Every lower limit is strict, so a boundary value falls into the band below it.
                // For example, z = 10 gets 0.08 and 0.12, not 0.1 and 0.15.
                if (z > 10)
                {
                    molUc[i] = .1;
                    reprod[i] = .15;
                }
                else if (z > 5)
                {
                    molUc[i] = .08;
                    reprod[i] = .12;
                }
                else if (z > 1)
                {
                    molUc[i] = .07;
                    reprod[i] = .10;
                }
                else if (z > .1)
                {
                    molUc[i] = .04;
                    reprod[i] = .07;
                }
                else if (z >= 0)
                {
                    molUc[i] = .01;
                    reprod[i] = .02;
                }
                else
                {
                    // Negative values end up here, and so does NaN, because every comparison with
                    // NaN is false. Both produce 0 for all three arrays.
                    molUc[i] = 0;
                    reprod[i] = 0;
                }
                // The combined value is the root of the sum of squares. For 0.1 and 0.15 that is
                // sqrt(0.01 + 0.0225) ≈ 0.18028, and for 0.07 and 0.10 it is sqrt(0.0149) ≈
                // 0.12207.
                compUncList[i] = Math.Sqrt(Math.Pow(molUc[i], 2) + (Math.Pow(reprod[i], 2)));
            }

            return new double[][] { compUncList, molUc, reprod };
        }
        /// <summary>
        /// This builds an array of the given length with every slot set to k. A length of 0 gives
        /// an empty array, and a negative length throws OverflowException when the array is
        /// created.
        /// </summary>
        public static double[] Calc_PD_Div(double k, int length)
        {
            var output = new double[length];
            for (int i = 0; i < length; i++)
            {
                output[i] = k;
            }
            return output;
        }
    }
}
