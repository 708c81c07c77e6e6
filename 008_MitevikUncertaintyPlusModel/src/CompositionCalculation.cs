/*
 * Defines a calculation whose only content is its inputs. InitInputs registers twenty-two gas
 * components in the "Composition" group, then the same twenty-two again with "Mol"-prefixed keys
 * in the "Mole Composition" group. Every input starts at 0 and is a UTFactor in
 * FactorUnits.Decimal. Each AddInput result is kept in a protected field, so derived classes can
 * read a component directly instead of looking it up by key. The remaining Init overrides are
 * empty, so the class adds no option groups, constants, intermediates, outputs or activations of
 * its own.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Model
{
    /// <summary>
    /// Of the initialization hooks it overrides from UncertaintyCalculation, only InitInputs does
    /// any work.
    /// </summary>
    public class CompositionCalculation : UncertaintyCalculation
    {
        /// <summary>
        /// There is one field per registered input: plain names belong to the Composition group and
        /// Mol-suffixed names to the Mole Composition group. All stay null until InitInputs assigns
        /// them.
        /// </summary>
        protected Input methaneInput, ethaneInput, propaneInput, nButaneInput, iButaneInput, nPentaneInput, iPentaneInput, neoPentaneInput, nHexaneInput, nHeptaneInput, nOctaneInput, nNonaneInput, nDecaneInput, nitrogenInput, carbonDioxideInput,
            hydrogenInput, waterInput, hydrogenSulphideInput, heliumInput, argonInput, carbonMonoxideInput, oxygenInput, methaneMolInput, ethaneMolInput, propaneMolInput, nButaneMolInput, iButaneMolInput, nPentaneMolInput, iPentaneMolInput,
            neoPentaneMolInput, nHexaneMolInput, nHeptaneMolInput, nOctaneMolInput, nNonaneMolInput, nDecaneMolInput, nitrogenMolInput, carbonDioxideMolInput, hydrogenMolInput, waterMolInput, hydrogenSulphideMolInput, heliumMolInput, argonMolInput, carbonMonoxideMolInput, oxygenMolInput;

        /// <summary>
        /// Group names are public and static, so other code can refer to these groups by the same
        /// text that AddInput receives.
        /// </summary>
        public static string CompositionGroupName { get { return "Composition"; } }
        /// <summary>
        /// Mole inputs sit in a group of their own, so they can be shown or read apart from the
        /// plain composition.
        /// </summary>
        public static string MoleCompositionGroupName { get { return "Mole Composition"; } }

        /// <summary>
        /// Left empty, so this calculation defines no option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

        /// <summary>
        /// Inputs are added to each group in the order written here. The key-only AddInput overload
        /// is used where the key is already readable, and the key-plus-display-name overload is
        /// used where the key runs words together.
        /// </summary>
        protected override void InitInputs()
        {
            // Each component defaults to 0 as a decimal fraction, so a component the user leaves
            // untouched reads as zero.
            methaneInput = AddInput(CompositionGroupName, "Methane", 0, false, new UTFactor(), FactorUnits.Decimal);
            ethaneInput = AddInput(CompositionGroupName, "Ethane", 0, false, new UTFactor(), FactorUnits.Decimal);
            propaneInput = AddInput(CompositionGroupName, "Propane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nButaneInput = AddInput(CompositionGroupName, "n-Butane", 0, false, new UTFactor(), FactorUnits.Decimal);
            iButaneInput = AddInput(CompositionGroupName, "i-Butane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nPentaneInput = AddInput(CompositionGroupName, "n-Pentane", 0, false, new UTFactor(), FactorUnits.Decimal);
            iPentaneInput = AddInput(CompositionGroupName, "i-Pentane", 0, false, new UTFactor(), FactorUnits.Decimal);
            neoPentaneInput = AddInput(CompositionGroupName, "neo-Pentane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nHexaneInput = AddInput(CompositionGroupName, "n-Hexane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nHeptaneInput = AddInput(CompositionGroupName, "n-Heptane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nOctaneInput = AddInput(CompositionGroupName, "n-Octane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nNonaneInput = AddInput(CompositionGroupName, "n-Nonane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nDecaneInput = AddInput(CompositionGroupName, "n-Decane", 0, false, new UTFactor(), FactorUnits.Decimal);
            nitrogenInput = AddInput(CompositionGroupName, "Nitrogen", 0, false, new UTFactor(), FactorUnits.Decimal);
            // Multi-word keys such as CarbonDioxide carry a separate spaced display name, while
            // single-word components pass only the key.
            carbonDioxideInput = AddInput(CompositionGroupName, "CarbonDioxide", "Carbon dioxide", 0, false, new UTFactor(), FactorUnits.Decimal);
            hydrogenInput = AddInput(CompositionGroupName, "Hydrogen", 0, false, new UTFactor(), FactorUnits.Decimal);
            waterInput = AddInput(CompositionGroupName, "Water", 0, false, new UTFactor(), FactorUnits.Decimal);
            hydrogenSulphideInput = AddInput(CompositionGroupName, "HydrogenSulphide", "Hydrogen sulphide", 0, false, new UTFactor(), FactorUnits.Decimal);
            heliumInput = AddInput(CompositionGroupName, "Helium", 0, false, new UTFactor(), FactorUnits.Decimal);
            argonInput = AddInput(CompositionGroupName, "Argon", 0, false, new UTFactor(), FactorUnits.Decimal);
            carbonMonoxideInput = AddInput(CompositionGroupName, "CarbonMonoxide", "Carbon monoxide", 0, false, new UTFactor(), FactorUnits.Decimal);
            oxygenInput = AddInput(CompositionGroupName, "Oxygen", 0, false, new UTFactor(), FactorUnits.Decimal);

            // Mole inputs mirror the list above component for component and in the same order.
            // Keys gain a Mol prefix so they stay distinct from the plain inputs, and display
            // names gain a "(Mole)" suffix.
            methaneMolInput = AddInput(MoleCompositionGroupName, "MolMethane", "Methane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            ethaneMolInput = AddInput(MoleCompositionGroupName, "MolEthane", "Ethane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            propaneMolInput = AddInput(MoleCompositionGroupName, "MolPropane", "Propane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nButaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Butane", "n-Butane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            iButaneMolInput = AddInput(MoleCompositionGroupName, "Moli-Butane", "i-Butane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nPentaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Pentane", "n-Pentane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            iPentaneMolInput = AddInput(MoleCompositionGroupName, "Moli-Pentane", "i-Pentane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            neoPentaneMolInput = AddInput(MoleCompositionGroupName, "Molneo-Pentane", "neo-Pentane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nHexaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Hexane", "n-Hexane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nHeptaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Heptane", "n-Heptane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nOctaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Octane", "n-Octane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nNonaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Nonane", "n-Nonane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nDecaneMolInput = AddInput(MoleCompositionGroupName, "Moln-Decane", "n-Decane (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            nitrogenMolInput = AddInput(MoleCompositionGroupName, "MolNitrogen", "Nitrogen (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            carbonDioxideMolInput = AddInput(MoleCompositionGroupName, "MolCarbonDioxide", "Carbon dioxide (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            hydrogenMolInput = AddInput(MoleCompositionGroupName, "MolHydrogen", "Hydrogen (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            waterMolInput = AddInput(MoleCompositionGroupName, "MolWater", "Water (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            hydrogenSulphideMolInput = AddInput(MoleCompositionGroupName, "MolHydrogenSulphide", "Hydrogen sulphide (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            heliumMolInput = AddInput(MoleCompositionGroupName, "MolHelium", "Helium (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            argonMolInput = AddInput(MoleCompositionGroupName, "MolArgon", "Argon (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            carbonMonoxideMolInput = AddInput(MoleCompositionGroupName, "MolCarbonMonoxide", "Carbon Monoxide (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
            oxygenMolInput = AddInput(MoleCompositionGroupName, "MolOxygen", "Oxygen (Mole)", 0, false, new UTFactor(), FactorUnits.Decimal);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
        }

        protected override void InitActivations()
        {
        }
    }
}
