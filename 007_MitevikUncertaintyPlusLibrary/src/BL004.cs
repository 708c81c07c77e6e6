#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

#endregion

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL004 : UncertaintyCalculation
    {
        public const string CalcTitle = "Composition";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/04/2015";

        private Option astmOption;

        private Option norsokOption;

        private Option customOption;

        #region Inputs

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

        private Input methaneInputUcg;
        private Input ethaneInputUcg;
        private Input propaneInputUcg;
        private Input nButaneInputUcg;
        private Input iButaneInputUcg;
        private Input nPentaneInputUcg;
        private Input iPentaneInputUcg;
        private Input neoPentaneInputUcg;
        private Input nHexaneInputUcg;
        private Input nHeptaneInputUcg;
        private Input nOctaneInputUcg;
        private Input nNonaneInputUcg;
        private Input nDecaneInputUcg;
        private Input nitrogenInputUcg;
        private Input carbonDioxideInputUcg;
        private Input hydrogenInputUcg;
        private Input waterInputUcg;
        private Input hydrogenSulphideInputUcg;
        private Input heliumInputUcg;
        private Input argonInputUcg;
        private Input carbonMonoxideInputUcg;
        private Input oxygenInputUcg;

        private Input methaneInputUr;
        private Input ethaneInputUr;
        private Input propaneInputUr;
        private Input nButaneInputUr;
        private Input iButaneInputUr;
        private Input nPentaneInputUr;
        private Input iPentaneInputUr;
        private Input neoPentaneInputUr;
        private Input nHexaneInputUr;
        private Input nHeptaneInputUr;
        private Input nOctaneInputUr;
        private Input nNonaneInputUr;
        private Input nDecaneInputUr;
        private Input nitrogenInputUr;
        private Input carbonDioxideInputUr;
        private Input hydrogenInputUr;
        private Input waterInputUr;
        private Input hydrogenSulphideInputUr;
        private Input heliumInputUr;
        private Input argonInputUr;
        private Input carbonMonoxideInputUr;
        private Input oxygenInputUr;

        private Input methaneInputUi;
        private Input ethaneInputUi;
        private Input propaneInputUi;
        private Input nButaneInputUi;
        private Input iButaneInputUi;
        private Input nPentaneInputUi;
        private Input iPentaneInputUi;
        private Input neoPentaneInputUi;
        private Input nHexaneInputUi;
        private Input nHeptaneInputUi;
        private Input nOctaneInputUi;
        private Input nNonaneInputUi;
        private Input nDecaneInputUi;
        private Input nitrogenInputUi;
        private Input carbonDioxideInputUi;
        private Input hydrogenInputUi;
        private Input waterInputUi;
        private Input hydrogenSulphideInputUi;
        private Input heliumInputUi;
        private Input argonInputUi;
        private Input carbonMonoxideInputUi;
        private Input oxygenInputUi;


        /// <summary>
        /// Molar masses indexed in the exact component order used by GetCompositionInputs and the
        /// output indices: methane through n-decane, then nitrogen, CO2, hydrogen, water, H2S,
        /// helium, argon, CO and oxygen. Reordering either list without the other misaligns the
        /// NORSOK simplified result.
        /// </summary>
        private double[] molucularWeight = { 16.043, 30.07, 44.097, 58.123, 58.123, 72.15, 72.15, 72.15, 86.177, 100.204, 114.231, 128.258, 142.285, 28.0135, 44.01, 2.0159, 18.0153, 34.082, 4.0026, 39.948, 28.01, 31.9988};

        #endregion

        public BL004()
        {
            UncertaintyRef = "BL-004";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with en-GB so the constant is read day-first, whatever the machine's culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            IsCompositionBlock = true;
        }

        protected override void InitOptionGroups()
        {
            var optionGroup = AddOptionGroup(OptionGroupType.Radio, "CompUnc", "Composition Uncertainty", true);
            // CompUnc is a radio group, so exactly one of ASTM, NORSOK or Custom is selected. ASTM
            // is the default.
            astmOption = optionGroup.AddOption("Default", true, true, "ASTM D1945");
            norsokOption = optionGroup.AddOption("Norsok", false, true, "NORSOK I-106");
            customOption = optionGroup.AddOption("Custom", false, true);
            optionGroup = AddOptionGroup(OptionGroupType.Boolean, "LinOptions", "Linearity check data", false);
            optionGroup.AddOption("Lin", false, true, "Include");

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "NorsokOptions", "NORSOK", false);
            optionGroup.AddOption("Simple", true, true, "Simple method");
            optionGroup.AddOption("Detailed", false, true, "Detailed method");

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CalGasOptions", "Calibration gas uncertainty", false);
            optionGroup.AddOption("User", true, true, "User entered");
            optionGroup.AddOption("UncLmt", false, true, "Uncertainity limits");

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RepUncOptions", "Repeatability", false);
            optionGroup.AddOption("User", true, true, "User entered");
            optionGroup.AddOption("UncLmt", false, true, "Uncertainty limits");

        }

        protected override void InitInputs()
        {
            methaneInput = AddInput(CalcTitle, "Methane", 90.6724, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            // Each component is kept within 0–100%. The total can still exceed 100, which the
            // CompTotal warning reports.
            methaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            methaneInput.EnforceRange = true;

            ethaneInput = AddInput(CalcTitle, "Ethane", 4.5279, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            ethaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            ethaneInput.EnforceRange = true;

            propaneInput = AddInput(CalcTitle, "Propane", 0.828, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            propaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            propaneInput.EnforceRange = true;

            nButaneInput = AddInput(CalcTitle, "n-Butane", 0.1563, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nButaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nButaneInput.EnforceRange = true;

            iButaneInput = AddInput(CalcTitle, "i-Butane", 0.1037, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iButaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            iButaneInput.EnforceRange = true;

            nPentaneInput = AddInput(CalcTitle, "n-Pentane", 0.0443, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nPentaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nPentaneInput.EnforceRange = true;

            iPentaneInput = AddInput(CalcTitle, "i-Pentane", 0.0321, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iPentaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            iPentaneInput.EnforceRange = true;

            neoPentaneInput = AddInput(CalcTitle, "neo-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            neoPentaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            neoPentaneInput.EnforceRange = true;

            nHexaneInput = AddInput(CalcTitle, "n-Hexane", 0.0393, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHexaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nHexaneInput.EnforceRange = true;

            nHeptaneInput = AddInput(CalcTitle, "n-Heptane", 0.0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHeptaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nHeptaneInput.EnforceRange = true;

            nOctaneInput = AddInput(CalcTitle, "n-Octane", 0.0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nOctaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nOctaneInput.EnforceRange = true;

            nNonaneInput = AddInput(CalcTitle, "n-Nonane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nNonaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nNonaneInput.EnforceRange = true;

            nDecaneInput = AddInput(CalcTitle, "n-Decane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nDecaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nDecaneInput.EnforceRange = true;

            nitrogenInput = AddInput(CalcTitle, "Nitrogen", 3.1284, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nitrogenInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            nitrogenInput.EnforceRange = true;

            carbonDioxideInput = AddInput(CalcTitle, "CarbonDioxide", "Carbon Dioxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonDioxideInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            carbonDioxideInput.EnforceRange = true;

            hydrogenInput = AddInput(CalcTitle, "Hydrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            hydrogenInput.EnforceRange = true;

            waterInput = AddInput(CalcTitle, "Water", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            waterInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            waterInput.EnforceRange = true;

            hydrogenSulphideInput = AddInput(CalcTitle, "HydrogenSulphide", "Hydrogen sulphide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenSulphideInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            hydrogenSulphideInput.EnforceRange = true;

            heliumInput = AddInput(CalcTitle, "Helium", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            heliumInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            heliumInput.EnforceRange = true;

            argonInput = AddInput(CalcTitle, "Argon", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            argonInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            argonInput.EnforceRange = true;

            carbonMonoxideInput = AddInput(CalcTitle, "CarbonMonoxide", "Carbon Monoxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonMonoxideInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            carbonMonoxideInput.EnforceRange = true;

            oxygenInput = AddInput(CalcTitle, "Oxygen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            oxygenInput.ValidRange = new Range(FactorUnits.PerCent, 0, 100, true);
            oxygenInput.EnforceRange = true;


            // The Mol, Ucg, Ur and Ui inputs have no enforced range. Their values go straight into
            // the formulas.
            methaneMolInput = AddInput("Moler", "MethaneMol", "Methane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            ethaneMolInput = AddInput("Moler", "EthaneMol", "Ethane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            propaneMolInput = AddInput("Moler", "PropaneMol", "Propane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nButaneMolInput = AddInput("Moler", "n-ButaneMol", "n-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iButaneMolInput = AddInput("Moler", "i-ButaneMol", "i-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nPentaneMolInput = AddInput("Moler", "n-PentaneMol", "n-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iPentaneMolInput = AddInput("Moler", "i-PentaneMol", "i-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            neoPentaneMolInput = AddInput("Moler", "neo-PentaneMol", "neo-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHexaneMolInput = AddInput("Moler", "n-HexaneMol", "n-Hexane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHeptaneMolInput = AddInput("Moler", "n-HeptaneMol", "n-Heptane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nOctaneMolInput = AddInput("Moler", "n-OctaneMol", "n-Octane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nNonaneMolInput = AddInput("Moler", "n-NonaneMol", "n-Nonane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nDecaneMolInput = AddInput("Moler", "n-DecaneMol", "n-Decane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nitrogenMolInput = AddInput("Moler", "NitrogenMol", "Nitrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonDioxideMolInput = AddInput("Moler", "CarbonDioxideMol", "Carbon Dioxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenMolInput = AddInput("Moler", "HydrogenMol", "Hydrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            waterMolInput = AddInput("Moler", "WaterMol", "Water", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenSulphideMolInput = AddInput("Moler", "HydrogenSulphideMol", "Hydrogen sulphide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            heliumMolInput = AddInput("Moler", "HeliumMol", "Helium", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            argonMolInput = AddInput("Moler", "ArgonMol", "Argon", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonMonoxideMolInput = AddInput("Moler", "CarbonMonoxideMol", "Carbon Monoxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            oxygenMolInput = AddInput("Moler", "OxygenMol", "Oxygen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);

            methaneInputUcg = AddInput("Moler", "MethaneUcg", "Methane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            ethaneInputUcg = AddInput("Moler", "EthaneUcg", "Ethane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            propaneInputUcg = AddInput("Moler", "PropaneUcg", "Propane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nButaneInputUcg = AddInput("Moler", "n-ButaneUcg", "n-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iButaneInputUcg = AddInput("Moler", "i-ButaneUcg", "i-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nPentaneInputUcg = AddInput("Moler", "n-PentaneUcg", "n-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iPentaneInputUcg = AddInput("Moler", "i-PentaneUcg", "i-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            neoPentaneInputUcg = AddInput("Moler", "neo-PentaneUcg", "neo-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHexaneInputUcg = AddInput("Moler", "n-HexaneUcg", "n-Hexane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHeptaneInputUcg = AddInput("Moler", "n-HeptaneUcg", "n-Heptane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nOctaneInputUcg = AddInput("Moler", "n-OctaneUcg", "n-Octane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nNonaneInputUcg = AddInput("Moler", "n-NonaneUcg", "n-Nonane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nDecaneInputUcg = AddInput("Moler", "n-DecaneUcg", "n-Decane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nitrogenInputUcg = AddInput("Moler", "NitrogenUcg", "Nitrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonDioxideInputUcg = AddInput("Moler", "CarbonDioxideUcg", "Carbon Dioxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenInputUcg = AddInput("Moler", "HydrogenUcg", "Hydrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            waterInputUcg = AddInput("Moler", "WaterUcg", "Water", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenSulphideInputUcg = AddInput("Moler", "HydrogenSulphideUcg", "Hydrogen sulphide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            heliumInputUcg = AddInput("Moler", "HeliumUcg", "Helium", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            argonInputUcg = AddInput("Moler", "ArgonUcg", "Argon", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonMonoxideInputUcg = AddInput("Moler", "CarbonMonoxideUcg", "Carbon Monoxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            oxygenInputUcg = AddInput("Moler", "OxygenUcg", "Oxygen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);

            methaneInputUr = AddInput("Moler", "MethaneUr", "Methane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            ethaneInputUr = AddInput("Moler", "EthaneUr", "Ethane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            propaneInputUr = AddInput("Moler", "PropaneUr", "Propane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nButaneInputUr = AddInput("Moler", "n-ButaneUr", "n-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iButaneInputUr = AddInput("Moler", "i-ButaneUr", "i-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nPentaneInputUr = AddInput("Moler", "n-PentaneUr", "n-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iPentaneInputUr = AddInput("Moler", "i-PentaneUr", "i-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            neoPentaneInputUr = AddInput("Moler", "neo-PentaneUr", "neo-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHexaneInputUr = AddInput("Moler", "n-HexaneUr", "n-Hexane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHeptaneInputUr = AddInput("Moler", "n-HeptaneUr", "n-Heptane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nOctaneInputUr = AddInput("Moler", "n-OctaneUr", "n-Octane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nNonaneInputUr = AddInput("Moler", "n-NonaneUr", "n-Nonane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nDecaneInputUr = AddInput("Moler", "n-DecaneUr", "n-Decane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nitrogenInputUr = AddInput("Moler", "NitrogenUr", "Nitrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonDioxideInputUr = AddInput("Moler", "CarbonDioxideUr", "Carbon Dioxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenInputUr = AddInput("Moler", "HydrogenUr", "Hydrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            waterInputUr = AddInput("Moler", "WaterUr", "Water", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenSulphideInputUr = AddInput("Moler", "HydrogenSulphideUr", "Hydrogen sulphide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            heliumInputUr = AddInput("Moler", "HeliumUr", "Helium", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            argonInputUr = AddInput("Moler", "ArgonUr", "Argon", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonMonoxideInputUr = AddInput("Moler", "CarbonMonoxideUr", "Carbon Monoxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            oxygenInputUr = AddInput("Moler", "OxygenUr", "Oxygen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);

            methaneInputUi = AddInput("Moler", "MethaneUi", "Methane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            ethaneInputUi = AddInput("Moler", "EthaneUi", "Ethane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            propaneInputUi = AddInput("Moler", "PropaneUi", "Propane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nButaneInputUi = AddInput("Moler", "n-ButaneUi", "n-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iButaneInputUi = AddInput("Moler", "i-ButaneUi", "i-Butane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nPentaneInputUi = AddInput("Moler", "n-PentaneUi", "n-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            iPentaneInputUi = AddInput("Moler", "i-PentaneUi", "i-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            neoPentaneInputUi = AddInput("Moler", "neo-PentaneUi", "neo-Pentane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHexaneInputUi = AddInput("Moler", "n-HexaneUi", "n-Hexane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nHeptaneInputUi = AddInput("Moler", "n-HeptaneUi", "n-Heptane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nOctaneInputUi = AddInput("Moler", "n-OctaneUi", "n-Octane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nNonaneInputUi = AddInput("Moler", "n-NonaneUi", "n-Nonane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nDecaneInputUi = AddInput("Moler", "n-DecaneUi", "n-Decane", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            nitrogenInputUi = AddInput("Moler", "NitrogenUi", "Nitrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonDioxideInputUi = AddInput("Moler", "CarbonDioxideUi", "Carbon Dioxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenInputUi = AddInput("Moler", "HydrogenUi", "Hydrogen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            waterInputUi = AddInput("Moler", "WaterUi", "Water", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            hydrogenSulphideInputUi = AddInput("Moler", "HydrogenSulphideUi", "Hydrogen sulphide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            heliumInputUi = AddInput("Moler", "HeliumUi", "Helium", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            argonInputUi = AddInput("Moler", "ArgonUi", "Argon", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            carbonMonoxideInputUi = AddInput("Moler", "CarbonMonoxideUi", "Carbon Monoxide", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
            oxygenInputUi = AddInput("Moler", "OxygenUi", "Oxygen", 0, allowCorrelation: false, unitType: new UTFactor(), unit: FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            short noOfDigits = 6;
            // Rounding to six digits keeps floating-point summation noise, such as 100.0000000001,
            // from tripping the over-100% warning on a composition that is exactly 100.
            AddIntermediate("Intermediates", "Intermediates", "CompTotal", "Composition Total",
                () => Math.Round((double) methaneInput.InputUnit + (double) ethaneInput.InputUnit + (double) propaneInput.InputUnit + (double) nButaneInput.InputUnit + (double) iButaneInput.InputUnit +
                              (double) nPentaneInput.InputUnit + (double) iPentaneInput.InputUnit + (double) neoPentaneInput.InputUnit + (double) nHexaneInput.InputUnit + (double) nHeptaneInput.InputUnit +
                              (double) nOctaneInput.InputUnit + (double) nNonaneInput.InputUnit + (double) nDecaneInput.InputUnit + (double) nitrogenInput.InputUnit + (double) carbonDioxideInput.InputUnit +
                              (double) hydrogenInput.InputUnit + (double) waterInput.InputUnit + (double) hydrogenSulphideInput.InputUnit + (double) heliumInput.InputUnit + (double) argonInput.InputUnit +
                              (double) carbonMonoxideInput.InputUnit + (double) oxygenInput.InputUnit, noOfDigits), true, new UTFactor(), FactorUnits.PerCent, CompositionTotalWarning);
        }

        private string CompositionTotalWarning()
        {
            // Returns an empty string when the total is at or under 100%. Only totals strictly
            // above 100 produce the warning.
            return GetIntermediate("CompTotal").OutputUnit[FactorUnits.PerCent] > 100 ? "Composition total is over 100%" : String.Empty;
        }

        protected override void InitOutputs()
        {
            AddOutput("Outputs", "MethaneMol", () => BlockCalculations(0)[0], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "EthaneMol", () => BlockCalculations(0)[1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "PropaneMol", () => BlockCalculations(0)[2], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-ButaneMol", () => BlockCalculations(0)[3], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "i-ButaneMol", () => BlockCalculations(0)[4], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-PentaneMol", () => BlockCalculations(0)[5], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "i-PentaneMol", () => BlockCalculations(0)[6], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "neo-PentaneMol", () => BlockCalculations(0)[7], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-HexaneMol", () => BlockCalculations(0)[8], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-HeptaneMol", () => BlockCalculations(0)[9], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-OctaneMol", () => BlockCalculations(0)[10], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-NonaneMol", () => BlockCalculations(0)[11], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-DecaneMol", () => BlockCalculations(0)[12], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "NitrogenMol", () => BlockCalculations(0)[13], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CarbonDioxideMol", () => BlockCalculations(0)[14], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HydrogenMol", () => BlockCalculations(0)[15], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "WaterMol", () => BlockCalculations(0)[16], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HydrogenSulphideMol", () => BlockCalculations(0)[17], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HeliumMol", () => BlockCalculations(0)[18], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "ArgonMol", () => BlockCalculations(0)[19], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CarbonMonoxideMol", () => BlockCalculations(0)[20], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "OxygenMol", () => BlockCalculations(0)[21], true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "MethaneRepeat", () => BlockCalculations(1)[0], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "EthaneRepeat", () => BlockCalculations(1)[1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "PropaneRepeat", () => BlockCalculations(1)[2], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-ButaneRepeat", () => BlockCalculations(1)[3], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "i-ButaneRepeat", () => BlockCalculations(1)[4], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-PentaneRepeat", () => BlockCalculations(1)[5], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "i-PentaneRepeat", () => BlockCalculations(1)[6], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "neo-PentaneRepeat", () => BlockCalculations(1)[7], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-HexaneRepeat", () => BlockCalculations(1)[8], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-HeptaneRepeat", () => BlockCalculations(1)[9], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-OctaneRepeat", () => BlockCalculations(1)[10], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-NonaneRepeat", () => BlockCalculations(1)[11], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-DecaneRepeat", () => BlockCalculations(1)[12], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "NitrogenRepeat", () => BlockCalculations(1)[13], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CarbonDioxideRepeat", () => BlockCalculations(1)[14], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HydrogenRepeat", () => BlockCalculations(1)[15], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "WaterRepeat", () => BlockCalculations(1)[16], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HydrogenSulphideRepeat", () => BlockCalculations(1)[17], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HeliumRepeat", () => BlockCalculations(1)[18], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "ArgonRepeat", () => BlockCalculations(1)[19], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CarbonMonoxideRepeat", () => BlockCalculations(1)[20], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "OxygenRepeat", () => BlockCalculations(1)[21], true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "MethaneCalgas", () => BlockCalculations(2)[0], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "EthaneCalgas", () => BlockCalculations(2)[1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "PropaneCalgas", () => BlockCalculations(2)[2], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-ButaneCalgas", () => BlockCalculations(2)[3], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "i-ButaneCalgas", () => BlockCalculations(2)[4], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-PentaneCalgas", () => BlockCalculations(2)[5], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "i-PentaneCalgas", () => BlockCalculations(2)[6], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "neo-PentaneCalgas", () => BlockCalculations(2)[7], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-HexaneCalgas", () => BlockCalculations(2)[8], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-HeptaneCalgas", () => BlockCalculations(2)[9], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-OctaneCalgas", () => BlockCalculations(2)[10], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-NonaneCalgas", () => BlockCalculations(2)[11], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "n-DecaneCalgas", () => BlockCalculations(2)[12], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "NitrogenCalgas", () => BlockCalculations(2)[13], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CarbonDioxideCalgas", () => BlockCalculations(2)[14], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HydrogenCalgas", () => BlockCalculations(2)[15], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "WaterCalgas", () => BlockCalculations(2)[16], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HydrogenSulphideCalgas", () => BlockCalculations(2)[17], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "HeliumCalgas", () => BlockCalculations(2)[18], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "ArgonCalgas", () => BlockCalculations(2)[19], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "CarbonMonoxideCalgas", () => BlockCalculations(2)[20], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "OxygenCalgas", () => BlockCalculations(2)[21], true, new UTFactor(), FactorUnits.PerCent);


            var compositionGroup = new CompositionInputGroup();
            //Header setting                
            compositionGroup.PrimaryInputHeader = "Component value (mol %)";
            compositionGroup.RelatedInputHeader = "Uncertainty (mol %)";
            compositionGroup.RelatedInput2Header = "Calibration gas uncertainty (mol %)";
            compositionGroup.RelatedInput3Header = "Repeatability (mol %)";
            compositionGroup.RelatedInput4Header = "Linearity (mol %)";

            compositionGroup.Output2Header = "Calibration gas uncertainty (mol %)";
            // This header is set once from the initial option state. Later switches update it in
            // the CompUnc handler.
            compositionGroup.Output3Header = astmOption.BoolValue ? "Reproducibility (mol %)" : "Repeatability (mol %)"; // Is default. 
            compositionGroup.Output4Header = "Uncertainty (mol %)";

            //Methane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = methaneInput,
                                     RelatedInput = methaneMolInput,
                                     RelatedInput2 = methaneInputUcg,
                                     RelatedInput3 = methaneInputUr,
                                     RelatedInput4 = methaneInputUi,

                                     RelatedOutput2 = GetOutput("MethaneCalgas"),
                                     RelatedOutput3 = GetOutput("MethaneRepeat"),
                                     RelatedOutput4 = GetOutput("MethaneMol")
                                 });
            //Ethane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = ethaneInput,
                                     RelatedInput = ethaneMolInput,
                                     RelatedInput2 = ethaneInputUcg,
                                     RelatedInput3 = ethaneInputUr,
                                     RelatedInput4 = ethaneInputUi,

                                     RelatedOutput2 = GetOutput("EthaneCalgas"),
                                     RelatedOutput3 = GetOutput("EthaneRepeat"),
                                     RelatedOutput4 = GetOutput("EthaneMol")
                                 });
            //Propane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = propaneInput,
                                     RelatedInput = propaneMolInput,
                                     RelatedInput2 = propaneInputUcg,
                                     RelatedInput3 = propaneInputUr,
                                     RelatedInput4 = propaneInputUi,

                                     RelatedOutput2 = GetOutput("PropaneCalgas"),
                                     RelatedOutput3 = GetOutput("PropaneRepeat"),
                                     RelatedOutput4 = GetOutput("PropaneMol")
                                 });

            //Butane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nButaneInput,
                                     RelatedInput = nButaneMolInput,
                                     RelatedInput2 = nButaneInputUcg,
                                     RelatedInput3 = nButaneInputUr,
                                     RelatedInput4 = nButaneInputUi,

                                     RelatedOutput2 = GetOutput("n-ButaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-ButaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-ButaneMol")
                                 });
            //i-Butane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = iButaneInput,
                                     RelatedInput = iButaneMolInput,
                                     RelatedInput2 = iButaneInputUcg,
                                     RelatedInput3 = iButaneInputUr,
                                     RelatedInput4 = iButaneInputUi,

                                     RelatedOutput2 = GetOutput("i-ButaneCalgas"),
                                     RelatedOutput3 = GetOutput("i-ButaneRepeat"),
                                     RelatedOutput4 = GetOutput("i-ButaneMol")
                                 });
            //n-Pentane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nPentaneInput,
                                     RelatedInput = nPentaneMolInput,
                                     RelatedInput2 = nPentaneInputUcg,
                                     RelatedInput3 = nPentaneInputUr,
                                     RelatedInput4 = nPentaneInputUi,

                                     RelatedOutput2 = GetOutput("n-PentaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-PentaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-PentaneMol")
                                 });
            //i-Pentane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = iPentaneInput,
                                     RelatedInput = iPentaneMolInput,
                                     RelatedInput2 = iPentaneInputUcg,
                                     RelatedInput3 = iPentaneInputUr,
                                     RelatedInput4 = iPentaneInputUi,

                                     RelatedOutput2 = GetOutput("i-PentaneCalgas"),
                                     RelatedOutput3 = GetOutput("i-PentaneRepeat"),
                                     RelatedOutput4 = GetOutput("i-PentaneMol")
                                 });
            //neo-Pentane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = neoPentaneInput,
                                     RelatedInput = neoPentaneMolInput,
                                     RelatedInput2 = neoPentaneInputUcg,
                                     RelatedInput3 = neoPentaneInputUr,
                                     RelatedInput4 = neoPentaneInputUi,

                                     RelatedOutput2 = GetOutput("neo-PentaneCalgas"),
                                     RelatedOutput3 = GetOutput("neo-PentaneRepeat"),
                                     RelatedOutput4 = GetOutput("neo-PentaneMol")
                                 });
            //n-Hexane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nHexaneInput,
                                     RelatedInput = nHexaneMolInput,
                                     RelatedInput2 = nHexaneInputUcg,
                                     RelatedInput3 = nHexaneInputUr,
                                     RelatedInput4 = nHexaneInputUi,

                                     RelatedOutput2 = GetOutput("n-HexaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-HexaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-HexaneMol")
                                 });
            //n-Heptane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nHeptaneInput,
                                     RelatedInput = nHeptaneMolInput,
                                     RelatedInput2 = nHeptaneInputUcg,
                                     RelatedInput3 = nHeptaneInputUr,
                                     RelatedInput4 = nHeptaneInputUi,

                                     RelatedOutput2 = GetOutput("n-HeptaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-HeptaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-HeptaneMol")
                                 });
            //n-Octane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nOctaneInput,
                                     RelatedInput = nOctaneMolInput,
                                     RelatedInput2 = nOctaneInputUcg,
                                     RelatedInput3 = nOctaneInputUr,
                                     RelatedInput4 = nOctaneInputUi,

                                     RelatedOutput2 = GetOutput("n-OctaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-OctaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-OctaneMol")
                                 });
            //n-Nonane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nNonaneInput,
                                     RelatedInput = nNonaneMolInput,
                                     RelatedInput2 = nNonaneInputUcg,
                                     RelatedInput3 = nNonaneInputUr,
                                     RelatedInput4 = nNonaneInputUi,

                                     RelatedOutput2 = GetOutput("n-NonaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-NonaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-NonaneMol")
                                 });
            //n-Decane
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nDecaneInput,
                                     RelatedInput = nDecaneMolInput,
                                     RelatedInput2 = nDecaneInputUcg,
                                     RelatedInput3 = nDecaneInputUr,
                                     RelatedInput4 = nDecaneInputUi,

                                     RelatedOutput2 = GetOutput("n-DecaneCalgas"),
                                     RelatedOutput3 = GetOutput("n-DecaneRepeat"),
                                     RelatedOutput4 = GetOutput("n-DecaneMol")
                                 });
            //Nitrogen
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = nitrogenInput,
                                     RelatedInput = nitrogenMolInput,
                                     RelatedInput2 = nitrogenInputUcg,
                                     RelatedInput3 = nitrogenInputUr,
                                     RelatedInput4 = nitrogenInputUi,

                                     RelatedOutput2 = GetOutput("NitrogenCalgas"),
                                     RelatedOutput3 = GetOutput("NitrogenRepeat"),
                                     RelatedOutput4 = GetOutput("NitrogenMol")
                                 });
            //CarbonDioxide
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = carbonDioxideInput,
                                     RelatedInput = carbonDioxideMolInput,
                                     RelatedInput2 = carbonDioxideInputUcg,
                                     RelatedInput3 = carbonDioxideInputUr,
                                     RelatedInput4 = carbonDioxideInputUi,

                                     RelatedOutput2 = GetOutput("CarbonDioxideCalgas"),
                                     RelatedOutput3 = GetOutput("CarbonDioxideRepeat"),
                                     RelatedOutput4 = GetOutput("CarbonDioxideMol")
                                 });
            //Hydrogen
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = hydrogenInput,
                                     RelatedInput = hydrogenMolInput,
                                     RelatedInput2 = hydrogenInputUcg,
                                     RelatedInput3 = hydrogenInputUr,
                                     RelatedInput4 = hydrogenInputUi,

                                     RelatedOutput2 = GetOutput("HydrogenCalgas"),
                                     RelatedOutput3 = GetOutput("HydrogenRepeat"),
                                     RelatedOutput4 = GetOutput("HydrogenMol")
                                 });
            //Water
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = waterInput,
                                     RelatedInput = waterMolInput,
                                     RelatedInput2 = waterInputUcg,
                                     RelatedInput3 = waterInputUr,
                                     RelatedInput4 = waterInputUi,

                                     RelatedOutput2 = GetOutput("WaterCalgas"),
                                     RelatedOutput3 = GetOutput("WaterRepeat"),
                                     RelatedOutput4 = GetOutput("WaterMol")
                                 });
            //HydrogenSulphide
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = hydrogenSulphideInput,
                                     RelatedInput = hydrogenSulphideMolInput,
                                     RelatedInput2 = hydrogenSulphideInputUcg,
                                     RelatedInput3 = hydrogenSulphideInputUr,
                                     RelatedInput4 = hydrogenSulphideInputUi,

                                     RelatedOutput2 = GetOutput("HydrogenSulphideCalgas"),
                                     RelatedOutput3 = GetOutput("HydrogenSulphideRepeat"),
                                     RelatedOutput4 = GetOutput("HydrogenSulphideMol")
                                 });
            //Helium
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = heliumInput,
                                     RelatedInput = heliumMolInput,
                                     RelatedInput2 = heliumInputUcg,
                                     RelatedInput3 = heliumInputUr,
                                     RelatedInput4 = heliumInputUi,

                                     RelatedOutput2 = GetOutput("HeliumCalgas"),
                                     RelatedOutput3 = GetOutput("HeliumRepeat"),
                                     RelatedOutput4 = GetOutput("HeliumMol")
                                 });
            //Argon
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = argonInput,
                                     RelatedInput = argonMolInput,
                                     RelatedInput2 = argonInputUcg,
                                     RelatedInput3 = argonInputUr,
                                     RelatedInput4 = argonInputUi,

                                     RelatedOutput2 = GetOutput("ArgonCalgas"),
                                     RelatedOutput3 = GetOutput("ArgonRepeat"),
                                     RelatedOutput4 = GetOutput("ArgonMol")
                                 });
            //CarbonMonoxide
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = carbonMonoxideInput,
                                     RelatedInput = carbonMonoxideMolInput,
                                     RelatedInput2 = carbonMonoxideInputUcg,
                                     RelatedInput3 = carbonMonoxideInputUr,
                                     RelatedInput4 = carbonMonoxideInputUi,

                                     RelatedOutput2 = GetOutput("CarbonMonoxideCalgas"),
                                     RelatedOutput3 = GetOutput("CarbonMonoxideRepeat"),
                                     RelatedOutput4 = GetOutput("CarbonMonoxideMol")
                                 });
            //Oxygen
            compositionGroup.Add(
                                 new CompositionInput
                                 {
                                     PrimaryInput = oxygenInput,
                                     RelatedInput = oxygenMolInput,
                                     RelatedInput2 = oxygenInputUcg,
                                     RelatedInput3 = oxygenInputUr,
                                     RelatedInput4 = oxygenInputUi,

                                     RelatedOutput2 = GetOutput("OxygenCalgas"),
                                     RelatedOutput3 = GetOutput("OxygenRepeat"),
                                     RelatedOutput4 = GetOutput("OxygenMol")
                                 });
            //establish starting settings (for ASTM as that's the default)
            compositionGroup.ShowRelatedInputs = false;
            // These initial visibility settings match the default ASTM selection. They must be
            // changed together with the default option in InitOptionGroups.
            compositionGroup.ShowRelatedInputs3 = false;
            compositionGroup.ShowRelatedInputs4 = false;
            compositionGroup.ShowColumn2 = false;

            // The handlers are attached before CompositionInputs is assigned at the end of this
            // method. The null checks make any change raised during setup a no-op.
            GetOptionGroup("CompUnc").PropertyChanged += (sender, e) =>
            {
                if (CompositionInputs != null)
                {
                    // Every column is hidden first. The branch below then turns on only what the
                    // chosen method needs, so nothing left over from the previous method stays
                    // visible.
                    ResetTableDisplay();

                    if (astmOption.BoolValue)
                    {
                        compositionGroup.Output3Header = "Reproducibility (mol %)";

                        // Linearity entry is shown under ASTM only when the linearity checkbox is
                        // ticked.
                        if (GetOptionGroup("LinOptions").GetOption("Lin").BoolValue)
                        {
                            CompositionInputs.ShowRelatedInputs4 = true;
                        }
                        CompositionInputs.ShowRelatedInputs2 = true;
                        CompositionInputs.ShowColumn4 = true;
                        CompositionInputs.ShowColumn3 = true;
                    }
                    else
                    {
                        if (norsokOption.BoolValue)
                        {
                            compositionGroup.Output3Header = "Repeatability (mol %)";

                            CompositionInputs.ShowColumn4 = true;
                            // Simple NORSOK shows only the result column, since the method needs
                            // no user uncertainty entries.
                            if (!GetOptionGroup("NorsokOptions").GetOption("Simple").BoolValue)
                            {

                                CompositionInputs.ShowRelatedInputs4 = true;
                                CompositionInputs.ShowRelatedInputs2 = true;
                                CompositionInputs.ShowRelatedInputs3 = true;

                                // For each of calibration gas and repeatability, user entry shows
                                // the input column. Uncertainty limits hide that input and show
                                // the computed column instead.
                                if (GetOptionGroup("CalGasOptions").GetOption("User").BoolValue)
                                {
                                    CompositionInputs.ShowRelatedInputs2 = true;
                                }
                                else
                                {
                                    CompositionInputs.ShowRelatedInputs2 = false;
                                    CompositionInputs.ShowColumn2 = true;
                                }
                                if (GetOptionGroup("RepUncOptions").GetOption("User").BoolValue)
                                {
                                    CompositionInputs.ShowRelatedInputs3 = true;
                                }
                                else
                                {
                                    CompositionInputs.ShowRelatedInputs3 = false;
                                    CompositionInputs.ShowColumn3 = true;
                                }
                            }
                        }
                        else
                        {
                            if (customOption.BoolValue)
                            {
                                CompositionInputs.ShowRelatedInputs = true;
                            }
                        }
                    }
                }
            };

            GetOptionGroup("LinOptions").PropertyChanged += (sender, e) =>
            {
                if (CompositionInputs != null)
                {
                    // This follows the checkbox directly and does not re-run the full method
                    // reset. The calibration gas input is always shown with it.
                    CompositionInputs.ShowRelatedInputs4 = GetOptionGroup("LinOptions").GetOption("Lin").BoolValue;
                    CompositionInputs.ShowRelatedInputs2 = true;
                }
            };

            GetOptionGroup("NorsokOptions").PropertyChanged += (sender, e) =>
            {
                if (CompositionInputs != null)
                {
                    ResetTableDisplay();

                    CompositionInputs.ShowRelatedInputs4 = false; // normally linearity is optional.
                    // The detailed method always shows linearity input, since its formula always
                    // includes Ui.
                    CompositionInputs.ShowRelatedInputs4 = GetOptionGroup("NorsokOptions").GetOption("Detailed").BoolValue;

                    CompositionInputs.ShowRelatedInputs2 = GetOptionGroup("NorsokOptions").GetOption("Detailed").BoolValue && GetOptionGroup("CalGasOptions").GetOption("User").BoolValue;
                    CompositionInputs.ShowRelatedInputs3 = GetOptionGroup("NorsokOptions").GetOption("Detailed").BoolValue && GetOptionGroup("RepUncOptions").GetOption("User").BoolValue;

                    CompositionInputs.ShowColumn4 = GetOptionGroup("NorsokOptions").GetOption("Simple").BoolValue || GetOptionGroup("NorsokOptions").GetOption("Detailed").BoolValue;

                    CompositionInputs.ShowColumn2 = GetOptionGroup("NorsokOptions").GetOption("Detailed").BoolValue && GetOptionGroup("CalGasOptions").GetOption("UncLmt").BoolValue;
                    CompositionInputs.ShowColumn3 = GetOptionGroup("NorsokOptions").GetOption("Detailed").BoolValue && GetOptionGroup("RepUncOptions").GetOption("UncLmt").BoolValue;
                }
            };

            GetOptionGroup("CalGasOptions").PropertyChanged += (sender, e) =>
            {
                if (CompositionInputs != null)
                {
                    CompositionInputs.ShowRelatedInputs2 = GetOptionGroup("CalGasOptions").GetOption("User").BoolValue;
                    CompositionInputs.ShowColumn2 = GetOptionGroup("CalGasOptions").GetOption("UncLmt").BoolValue;
                }
            };
            GetOptionGroup("RepUncOptions").PropertyChanged += (sender, e) =>
            {
                if (CompositionInputs != null)
                {
                    CompositionInputs.ShowRelatedInputs3 = GetOptionGroup("RepUncOptions").GetOption("User").BoolValue;
                    CompositionInputs.ShowColumn3 = GetOptionGroup("RepUncOptions").GetOption("UncLmt").BoolValue;
                }
            };

            // This is assigned last, so the null checks in the handlers stay false until the group
            // is fully built.
            CompositionInputs = compositionGroup;
        }

        private void ResetTableDisplay()
        {
            CompositionInputs.ShowRelatedInputs = false;
            CompositionInputs.ShowRelatedInputs2 = false;
            CompositionInputs.ShowRelatedInputs3 = false;
            CompositionInputs.ShowRelatedInputs4 = false;
            CompositionInputs.ShowColumn2 = false;
            CompositionInputs.ShowColumn3 = false;
            CompositionInputs.ShowColumn4 = false;
        }

        protected override void InitActivations()
        {
            //Option ASTM D1945
            astmOption.Activates(GetOptionGroup("LinOptions"));
            
            //Option NORSOK

            norsokOption.Activates(GetOptionGroup("NorsokOptions"));
            // Calibration gas and repeatability option groups are active only when the detailed
            // NORSOK method is chosen.
            Option option = GetOptionGroup("NorsokOptions").GetOption("Detailed");
            option.Activates(GetOptionGroup("CalGasOptions"));
            option.Activates(GetOptionGroup("RepUncOptions"));
        }


        /// <summary>
        /// Returns one 22-entry result set, chosen by arrayIndex. Index 0 is the overall
        /// uncertainty, index 1 is reproducibility or repeatability, and index 2 is the third array
        /// from the chosen method. The method is recomputed in full on every call, so each output
        /// lambda triggers its own run.
        /// </summary>
        private double[] BlockCalculations(int arrayIndex)
        {
            // In Custom mode the user's uncertainty entries are returned directly, without the
            // /100 step. Indices 1 and 2 are all zeros.
            if (customOption.BoolValue)
            {
                return arrayIndex == 0 ? new double[] { (double)methaneMolInput.InputUnit, (double)ethaneMolInput.InputUnit, (double)propaneMolInput.InputUnit, (double)nButaneMolInput.InputUnit, (double)iButaneMolInput.InputUnit, (double)nPentaneMolInput.InputUnit, (double)iPentaneMolInput.InputUnit, (double)neoPentaneMolInput.InputUnit, (double)nHexaneMolInput.InputUnit, (double)nHeptaneMolInput.InputUnit, (double)nOctaneMolInput.InputUnit, (double)nNonaneMolInput.InputUnit, (double)nDecaneMolInput.InputUnit, (double)nitrogenMolInput.InputUnit, (double)carbonDioxideMolInput.InputUnit, (double)hydrogenMolInput.InputUnit, (double)waterMolInput.InputUnit, (double)hydrogenSulphideMolInput.InputUnit, (double)heliumMolInput.InputUnit, (double)argonMolInput.InputUnit, (double)carbonMonoxideMolInput.InputUnit, (double)oxygenMolInput.InputUnit } : new double[22];
            }

            double[] composition = GetCompositionInputs();
            double[] UcalgasInputs = GetUcgInputs();
            double[] UiInputs = GetUiInputs();
            double[] UrInputs = GetUrInputs();

            // The method functions take these flags as 0/1 integers, not booleans.
            int Lin = 0;
            if (GetOptionGroup("LinOptions").GetOption("Lin").BoolValue)
            {
                Lin = 1;
            }
            int calGasUnc = 0;
            if (GetOptionGroup("CalGasOptions").GetOption("UncLmt").BoolValue)
            {
                calGasUnc = 1;
            }
            int repUnc = 0;
            if (GetOptionGroup("RepUncOptions").GetOption("UncLmt").BoolValue)
            {
                repUnc = 1;
            }

            // These start as zeros so that any array the chosen method does not fill still divides
            // cleanly and reads as zero.
            double[] compUnc = new double[22];
            double[] reproducibility = new double[22];
            double[] repeatability = new double[22];
            if (astmOption.BoolValue)
            {
                // ASTM gives no third array, so index 2 stays zeros in this mode.
                double[][] Output = Fun_ASTM_Comp_Unc(composition, UcalgasInputs, UiInputs, Lin);
                compUnc = Output[0];
                reproducibility = Output[1];
            }
            else
            {
                if (norsokOption.BoolValue)
                {
                    if (GetOptionGroup("NorsokOptions").GetOption("Simple").BoolValue)
                    {
                        // The simplified NORSOK method gives only the overall uncertainty. Indices
                        // 1 and 2 stay zeros.
                        compUnc = Fun_Norsok_simplified_comp_unc(composition, molucularWeight);
                    }
                    else
                    {
                        double[][] Output = Fun_Norsok_detailed_Comp_Unc(composition, UiInputs, UcalgasInputs, UrInputs, calGasUnc, repUnc);
                        compUnc = Output[0];
                        // The detailed method's repeatability goes to index 1 and its calibration
                        // gas value to index 2. The "Repeat" and "Calgas" outputs read them from
                        // those positions.
                        reproducibility = Output[1];
                        repeatability = Output[2];
                    }
                }
            }
            // The methods work in mol%, but the outputs are declared in FactorUnits.PerCent and
            // read from the fraction value. Dividing by 100 converts back to that scale.
            for (int i = 0; i < compUnc.Length; i++)
            {
                compUnc[i] /= 100;
                reproducibility[i] /= 100;
                repeatability[i] /= 100;
            }
            double[][] data = {compUnc, reproducibility, repeatability };
            return data[arrayIndex];
        }

        public double[] GetCompositionInputs()
        {
            return new double[] {(double) methaneInput.InputUnit, (double) ethaneInput.InputUnit, (double) propaneInput.InputUnit, (double) nButaneInput.InputUnit, (double) iButaneInput.InputUnit, (double) nPentaneInput.InputUnit, (double) iPentaneInput.InputUnit, (double) neoPentaneInput.InputUnit, (double) nHexaneInput.InputUnit, (double) nHeptaneInput.InputUnit, (double) nOctaneInput.InputUnit, (double) nNonaneInput.InputUnit, (double) nDecaneInput.InputUnit, (double) nitrogenInput.InputUnit, (double) carbonDioxideInput.InputUnit, (double) hydrogenInput.InputUnit, (double) waterInput.InputUnit, (double) hydrogenSulphideInput.InputUnit, (double) heliumInput.InputUnit, (double) argonInput.InputUnit, (double) carbonMonoxideInput.InputUnit, (double) oxygenInput.InputUnit };
        }

        public double[] GetUcgInputs()
        {
            return new double[] {(double) methaneInputUcg.InputUnit, (double) ethaneInputUcg.InputUnit, (double) propaneInputUcg.InputUnit, (double) nButaneInputUcg.InputUnit, (double) iButaneInputUcg.InputUnit, (double) nPentaneInputUcg.InputUnit, (double) iPentaneInputUcg.InputUnit, (double) neoPentaneInputUcg.InputUnit, (double) nHexaneInputUcg.InputUnit, (double) nHeptaneInputUcg.InputUnit, (double) nOctaneInputUcg.InputUnit, (double) nNonaneInputUcg.InputUnit, (double) nDecaneInputUcg.InputUnit, (double) nitrogenInputUcg.InputUnit, (double) carbonDioxideInputUcg.InputUnit, (double) hydrogenInputUcg.InputUnit, (double) waterInputUcg.InputUnit, (double) hydrogenSulphideInputUcg.InputUnit, (double) heliumInputUcg.InputUnit, (double) argonInputUcg.InputUnit, (double) carbonMonoxideInputUcg.InputUnit, (double) oxygenInputUcg.InputUnit };
        }

        public double[] GetUrInputs()
        {
            return new double[] {(double) methaneInputUr.InputUnit, (double) ethaneInputUr.InputUnit, (double) propaneInputUr.InputUnit, (double) nButaneInputUr.InputUnit, (double) iButaneInputUr.InputUnit, (double) nPentaneInputUr.InputUnit, (double) iPentaneInputUr.InputUnit, (double) neoPentaneInputUr.InputUnit, (double) nHexaneInputUr.InputUnit, (double) nHeptaneInputUr.InputUnit, (double) nOctaneInputUr.InputUnit, (double) nNonaneInputUr.InputUnit, (double) nDecaneInputUr.InputUnit, (double) nitrogenInputUr.InputUnit, (double) carbonDioxideInputUr.InputUnit, (double) hydrogenInputUr.InputUnit, (double) waterInputUr.InputUnit, (double) hydrogenSulphideInputUr.InputUnit, (double) heliumInputUr.InputUnit, (double) argonInputUr.InputUnit, (double) carbonMonoxideInputUr.InputUnit, (double) oxygenInputUr.InputUnit };
        }

        public double[] GetUiInputs()
        {
            return new double[] {(double) methaneInputUi.InputUnit, (double) ethaneInputUi.InputUnit, (double) propaneInputUi.InputUnit, (double) nButaneInputUi.InputUnit, (double) iButaneInputUi.InputUnit, (double) nPentaneInputUi.InputUnit, (double) iPentaneInputUi.InputUnit, (double) neoPentaneInputUi.InputUnit, (double) nHexaneInputUi.InputUnit, (double) nHeptaneInputUi.InputUnit, (double) nOctaneInputUi.InputUnit, (double) nNonaneInputUi.InputUnit, (double) nDecaneInputUi.InputUnit, (double) nitrogenInputUi.InputUnit, (double) carbonDioxideInputUi.InputUnit, (double) hydrogenInputUi.InputUnit, (double) waterInputUi.InputUnit, (double) hydrogenSulphideInputUi.InputUnit, (double) heliumInputUi.InputUnit, (double) argonInputUi.InputUnit, (double) carbonMonoxideInputUi.InputUnit, (double) oxygenInputUi.InputUnit };
        }

        /// <summary>
        /// In Custom mode this returns the user entries unscaled. In other modes it returns the
        /// computed uncertainty already divided by 100.
        /// </summary>
        public double[] GetUncertaintyOutputs()
        {
            if (customOption.BoolValue)
            {
                return new double[] { (double)methaneMolInput.InputUnit, (double)ethaneMolInput.InputUnit, (double)propaneMolInput.InputUnit, (double)nButaneMolInput.InputUnit, (double)iButaneMolInput.InputUnit, (double)nPentaneMolInput.InputUnit, (double)iPentaneMolInput.InputUnit, (double)neoPentaneMolInput.InputUnit, (double)nHexaneMolInput.InputUnit, (double)nHeptaneMolInput.InputUnit, (double)nOctaneMolInput.InputUnit, (double)nNonaneMolInput.InputUnit, (double)nDecaneMolInput.InputUnit, (double)nitrogenMolInput.InputUnit, (double)carbonDioxideMolInput.InputUnit, (double)hydrogenMolInput.InputUnit, (double)waterMolInput.InputUnit, (double)hydrogenSulphideMolInput.InputUnit, (double)heliumMolInput.InputUnit, (double)argonMolInput.InputUnit, (double)carbonMonoxideMolInput.InputUnit, (double)oxygenMolInput.InputUnit };
            }
            return BlockCalculations(0);
        }

        /// <summary>
        /// Returns a coverage factor of k = 2 for every component, one entry per composition input
        /// (22).
        /// </summary>
        public double[] GetCoverageFactor()
        {
            int noOfParameters = GetCompositionInputs().Length;

            return Calc_PD_Div(2.0, noOfParameters);
        }


        #region Methods

        /// <summary>
        /// Works out the ASTM D1945 composition uncertainty for each component. Composition values
        /// arrive as fractions and are scaled by 100 to compare against mol% bands. It returns {
        /// expanded uncertainty, reproducibility }, both in mol%. The caller divides both by 100.
        /// </summary>
        public static double[][] Fun_ASTM_Comp_Unc(double[] composition, double[] Ucalgas, double[] Ulin, int Lin)
        {
            double[] num = new double[composition.Length];
            double[] num1 = new double[composition.Length];

            for (int i = 0; i < composition.Length; i++)
            {
                double UcmiTemp1 = composition[i] * 100;
                // The bands are checked from high to low, so each value lands in the first band it
                // meets. The band edges differ: above 10 is strict, while 5, 1 and 0.1 are
                // inclusive. An exact 10% therefore takes 0.12.
                if (UcmiTemp1 > 10)
                {
                    num1[i] = 0.15;
                }
                else if (UcmiTemp1 >= 5)
                {
                    num1[i] = 0.12;
                }
                else if (UcmiTemp1 >= 1)
                {
                    num1[i] = 0.10;
                }
                else if (UcmiTemp1 >= 0.1)
                {
                    num1[i] = 0.07;
                }
                else if (UcmiTemp1 > 0)
                {
                    num1[i] = 0.02;
                }
                else
                {
                    num1[i] = 0;
                }

                // When linearity data is not included, this writes zeros into the caller's Ulin
                // array in place. Anyone reusing that array afterwards sees zeros, not the entered
                // values.
                if (Lin == 0)
                {
                    Ulin[i] = 0;
                }

                // Combines three terms in quadrature, each halved to a standard uncertainty, then
                // expands the total with k = 2. Example: composition 0.906724 gives 90.67%, which
                // is over 10, so reproducibility is 0.15. With Ucalgas 0.001 (0.1 mol%) and no
                // linearity, the result is 2·√(0.05² + 0.075²) = 2·√0.008125 ≈ 0.1803 mol%.
                num[i] = 2 * Math.Sqrt(Math.Pow(((Ucalgas[i] * 100) / 2), 2) + Math.Pow((num1[i] / 2), 2) + Math.Pow(((Ulin[i] * 100) / 2), 2));
            }

            double[][] returnValue = { num, num1 }; // { Overall composition, Reproducibility }.
            return returnValue;
        }

        /// <summary>
        /// Applies the simplified NORSOK I-106 method. It converts each mole fraction to a
        /// mass-based percentage using the molar masses, picks an uncertainty band on that mass
        /// percentage, and scales the band value back by mixture molar mass over component molar
        /// mass. mwi must be in the same component order as composition.
        /// </summary>
        public static double[] Fun_Norsok_simplified_comp_unc(double[] composition, double[] mwi)
        {
            double[] UcmiTemp2 = new double[composition.Length];
            double[] Ucmi = new double[composition.Length];
            double[] UcmiTemp1 = new double[composition.Length];
            double[] DfTemp3 = new double[composition.Length];
            double[] UcmTemp = new double[composition.Length];
            double SumOfCompositionInput;

            for (int i = 0; i < composition.Length; i++)
            {
                UcmiTemp1[i] = composition[i] * 100;
                // Normalises by the total, so the mixture molar mass is right even if the entries
                // do not add up to exactly 1. If every entry is zero this gives NaN. The NaN then
                // fails every band comparison below, so all results come out 0.
                DfTemp3[i] = composition[i] / composition.Sum();
                UcmTemp[i] = DfTemp3[i] * mwi[i];
            }

            // This is the mixture molar mass, Σ xᵢ·Mᵢ, taken over the normalised fractions.
            SumOfCompositionInput = UcmTemp.Sum();

            for (int i = 0; i < composition.Length; i++)
            {
                // This uses the raw, un-normalised percentage, not DfTemp3. Example: pure methane
                // (1.0) gives a mixture molar mass of 16.043 and a value of 100, which falls in
                // the ≥ 50 band. The result is then 0.6 · 16.043/16.043 = 0.6.
                UcmiTemp2[i] = UcmiTemp1[i] * (mwi[i] / SumOfCompositionInput);

                if (UcmiTemp2[i] >= 50)
                {
                    Ucmi[i] = 0.6 * (SumOfCompositionInput / mwi[i]);
                }
                else if (UcmiTemp2[i] >= 20)
                {
                    Ucmi[i] = 0.3 * (SumOfCompositionInput / mwi[i]);
                }
                else if (UcmiTemp2[i] >= 0.5)
                {
                    Ucmi[i] = 0.15 * (SumOfCompositionInput / mwi[i]);
                }
                else
                {
                    Ucmi[i] = 0;
                }
            }
            return Ucmi;
        }

        /// <summary>
        /// Applies the detailed NORSOK I-106 method. The argument order is (composition, Ulin, ucg,
        /// ur, ...), which differs from the ASTM call; the caller must pass arrays in this order.
        /// It returns { expanded uncertainty, repeatability, calibration gas uncertainty }, all in
        /// mol%.
        /// </summary>
        public static double[][] Fun_Norsok_detailed_Comp_Unc(double[] composition, double[] Ulin, double[] ucg, double[] ur, int calGasUnc, int repUnc)
        {
            double[] num = new double[composition.Length];
            double[] num1 = new double[composition.Length];
            double[] num2 = new double[composition.Length];

            for (int i = 0; i < composition.Length; i++)
            {
                double UcmiTemp1 = composition[i] * 100;

                // When calGasUnc is 0, the user-entered calibration gas value is used as is. When
                // it is 1, the value comes from the relative limits below. Example: 90.67% ≥ 10
                // gives 0.002 · 90.67 ≈ 0.1813 mol%.
                if (calGasUnc == 0)
                {
                    num2[i] = ucg[i] * 100;
                }
                else if (UcmiTemp1 >= 10)
                {
                    num2[i] = 0.002 * UcmiTemp1;
                }
                else if (UcmiTemp1 >= 1)
                {
                    num2[i] = 0.005 * UcmiTemp1;
                }
                else if (UcmiTemp1 >= 0.25)
                {
                    num2[i] = 0.01 * UcmiTemp1;
                }
                else if (UcmiTemp1 >= 0.1)
                {
                    num2[i] = 0.05 * UcmiTemp1;
                }
                else
                {
                    num2[i] = 0;
                }

                // When repUnc is 0, the user-entered repeatability is used. When it is 1, the
                // value is 0.05 mol% at or above 25%, 0.02 for any positive amount below that, and
                // 0 for zero.
                if (repUnc == 0)
                {
                    num1[i] = ur[i] * 100;
                }
                else if (UcmiTemp1 >= 25)
                {
                    num1[i] = 0.05;
                }
                else if (UcmiTemp1 > 0)
                {
                    num1[i] = 0.02;
                }
                else
                {
                    num1[i] = 0;
                }

                // This is the same k = 2 quadrature combination as the ASTM method. Linearity is
                // not zeroed here, so the Ui inputs always take part.
                num[i] = 2 * Math.Sqrt(Math.Pow((num2[i] / 2), 2) + Math.Pow((num1[i] / 2), 2) + Math.Pow(((Ulin[i] * 100) / 2), 2));
            }

            double[][] returnValue = { num, num1, num2 }; // { Overall composition, Repeatability, Calibration gas }.
            return returnValue;
        }
        #endregion

        #region Common

        /// <summary>
        /// Builds an array of the given length with every element set to k. A length of 0 gives an
        /// empty array.
        /// </summary>
        public static double[] Calc_PD_Div(double k, int length)
        {
            double[] Calc_PD_DivTemp1 = new double[length];
            for (int i = 0; i < length; i++)
            {
                Calc_PD_DivTemp1[i] = k;
            }
            return Calc_PD_DivTemp1;
        }
        #endregion
    }
}
