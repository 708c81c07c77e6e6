/*
 * Computes a gas line density through a shared C156 helper calculation and combines the
 * uncertainties of 22 component fractions, line pressure, line temperature and an
 * equation-of-state term into standard and expanded density uncertainties. CalculateLineDensity
 * copies this calculation's inputs into c156 and reads its LineDensity output. Each sensitivity
 * coefficient is then found by nudging one c156 input up and down and restoring it.
 * BlockCalculations gathers 25 uncertainties, divisors and coefficients in one fixed order and
 * passes them to CommonFunctions.Fun_Comb_Unc. The two table methods, registered as update
 * delegates, show the resulting uncertainty budget and final result.
 */
using System;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System.Data;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Component inputs such as methaneInput and methaneMolInput are not declared here, so they are
    /// inherited from CompositionCalculation; the plain inputs supply the composition and the Mol
    /// inputs supply each component's uncertainty.
    /// </summary>
    public class B005 : CompositionCalculation
    {
        public const String CalcTitle = "Density"; ///< Title.
        public const int CalcRevision = 1; ///< Revision.
        public const String CalcLastModified = "15/04/2015"; ///< Date last modified.

        /// <summary>
        /// Holds one divisor per component, in the same order as coefficients c1 to c22, the first
        /// 22 entries of the arrays in BlockCalculations and the table rows. The coefficient
        /// lambdas and BlockCalculations read it each time they run, so a replacement set through
        /// PDDivArray takes effect on the next evaluation.
        /// </summary>
        private double[] PD_Div = { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 }; ///< Divisor for mainin component input table.
        /// <summary>
        /// These fields are assigned in InitInputs and read by the coefficient lambdas,
        /// BlockCalculations and the table methods.
        /// </summary>
        private Input pressureInput, temperatureInput, uncertaintyTemperatureInput, uncertaintyPressureInput, kfactor, ueosInput; ///< Additional inputs.

        /// <summary>
        /// This single instance is shared state. CalculateLineDensity overwrites all of its inputs,
        /// and every coefficient evaluation changes one input temporarily before restoring it.
        /// Calls that use it must therefore not overlap.
        /// </summary>
        private C156 c156 = new C156(); ///< Instance variable to store calculations.

        /// <summary>
        /// These divisors apply to the pressure and temperature uncertainties (entries 22 and 23 of
        /// the divisor array) and to the coefficient step sizes, and are replaced only through the
        /// write-only properties below.
        /// </summary>
        private double pressureKfactor = 2;
        private double temperatureKfactor = 2;
        
        /// <summary>
        /// The calculation class constructor.
        /// </summary>
        public B005()
        {
            // The instance's runtime type name becomes its uncertainty reference, so a subclass
            // would report its own name.
            UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // Parsing with a fixed en-GB culture reads the constant as day/month/year no matter
            // what culture the machine uses.
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            
            // The base class calls these delegates when tables need refreshing. Calling both
            // methods at once builds the tables at construction, which evaluates the density,
            // coefficient and uncertainty outputs with the current inputs.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Initialises option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // A single radio group with one default option, so AGA 8 is the only reference that
            // can be selected.
            AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true).AddOption("AGA", true, true, "AGA 8");
            // The Std and addto groups come from c156, so their options match those of the helper
            // calculation. The addto group is added with a false flag, and InitActivations ties it
            // to one Std option.
            AddOptionGroup(c156.GetOptionGroup("Std"));
            AddOptionGroup(c156.GetOptionGroup("addto"), false);
        }

        /// <summary>
        /// Initialises inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // The coverage factor defaults to 2. It is the divisor for the EOS term and is also
            // passed to Fun_Comb_Unc to expand the result.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // The default is 0.1 in percent units. BlockCalculations multiplies the stored value
            // by the line density to give the EOS uncertainty in density units.
            ueosInput = AddInput("Inputs", "U_EOS", "Uncertainty in equation of state for line density", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            ueosInput.Description = "Uncertainty in equation of state";
            // These four inputs are created with a false flag and default to 0. With UPress or
            // UTemp at 0, CalculateSensitivityCoefficient returns 0 for c23 or c24.
            pressureInput = AddInput("Inputs", "Pressure", 0, false, new UTPressureU(), PressureUUnits.Pa);
            pressureInput.Description = "** Would normally be hidden **";
            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0, false, new UTPressureU(), PressureUUnits.Pa);
            uncertaintyPressureInput.Description = "** Would normally be hidden **";
            temperatureInput = AddInput("Inputs", "Temperature", 0, false, new UTTemperature(), TemperatureUnits.Kelvin);
            temperatureInput.Description = "** Would normally be hidden **";
            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            uncertaintyTemperatureInput.Description = "** Would normally be hidden **";
            // The base inputs are registered after this class's own inputs.
            base.InitInputs();
        }

        /// <summary>
        /// Initialises constants.
        /// </summary>
        protected override void InitConstants()
        {

        }

        /// <summary>
        /// Initialises intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {

        }

        /// <summary>
        /// Initialises outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // LineDensity is computed by CalculateLineDensity, which reconfigures c156. The
            // coefficient outputs below perturb c156 in whatever state that call left it.
            AddOutput("Outputs", "LineDensity", "Line density", CalculateLineDensity, true, new UTDensity(), DensityUnits.Kgperm3);
            // Each uncertainty output calls BlockCalculations again and picks one element: [2] is
            // the standard absolute uncertainty, [0] the expanded absolute and [1] the expanded
            // relative. The whole combination is therefore recomputed once for each of these
            // outputs.
            AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density (Standard)", () => { return BlockCalculations()[2]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in density (Expanded)", () => { return BlockCalculations()[0]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density (Expanded)", () => { return BlockCalculations()[1]; }, true, new UTFactor(), FactorUnits.PerCent);

            // Each coefficient pairs a component's composition (in percent) with its uncertainty
            // (in percent), the c156 input id and the PD_Div entry of the same position. c1 to c22
            // must keep this alignment with X, cArray and PD_Div_Array in BlockCalculations and
            // with the rows in UpdateInputTable.
            AddOutput("Coefficients", "c1", () => { return CalculateSensitivityCoefficient(methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent], "CH4", PD_Div[0]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => { return CalculateSensitivityCoefficient(ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent], "C2H6", PD_Div[1]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => { return CalculateSensitivityCoefficient(propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent], "C3H8", PD_Div[2]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => { return CalculateSensitivityCoefficient(nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent], "C4H10_n", PD_Div[3]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => { return CalculateSensitivityCoefficient(iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent], "C4H10_iso", PD_Div[4]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => { return CalculateSensitivityCoefficient(nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent], "C5H12_n", PD_Div[5]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => { return CalculateSensitivityCoefficient(iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent], "C5H12_iso", PD_Div[6]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => { return CalculateSensitivityCoefficient(neoPentaneInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent], "C5H12_neo", PD_Div[7]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => { return CalculateSensitivityCoefficient(nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent], "C6H14_n", PD_Div[8]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => { return CalculateSensitivityCoefficient(nHeptaneInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent], "C7H16_n", PD_Div[9]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => { return CalculateSensitivityCoefficient(nOctaneInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent], "C8H18_n", PD_Div[10]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => { return CalculateSensitivityCoefficient(nNonaneInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent], "C9H20_n", PD_Div[11]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => { return CalculateSensitivityCoefficient(nDecaneInput.InputUnit[FactorUnits.PerCent], nDecaneMolInput.InputUnit[FactorUnits.PerCent], "C10H22_n", PD_Div[12]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => { return CalculateSensitivityCoefficient(nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent], "N2", PD_Div[13]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => { return CalculateSensitivityCoefficient(carbonDioxideInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent], "CO2", PD_Div[14]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => { return CalculateSensitivityCoefficient(hydrogenInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent], "H2", PD_Div[15]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => { return CalculateSensitivityCoefficient(waterInput.InputUnit[FactorUnits.PerCent], waterMolInput.InputUnit[FactorUnits.PerCent], "H2O", PD_Div[16]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => { return CalculateSensitivityCoefficient(hydrogenSulphideInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent], "H2S", PD_Div[17]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => { return CalculateSensitivityCoefficient(heliumInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent], "He", PD_Div[18]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => { return CalculateSensitivityCoefficient(argonInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent], "Ar", PD_Div[19]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => { return CalculateSensitivityCoefficient(carbonMonoxideInput.InputUnit[FactorUnits.PerCent], carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent], "CO", PD_Div[20]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c22", () => { return CalculateSensitivityCoefficient(oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent], "O2", PD_Div[21]); }, false, new UTScalar(), ScalarUnits.Scalar);
            // Pressure and temperature use their own k factors as divisors for the step size, and
            // their values pass to c156 as plain doubles rather than in percent.
            AddOutput("Coefficients", "c23", () => { return CalculateSensitivityCoefficient((double)pressureInput.InputUnit, (double)uncertaintyPressureInput.InputUnit, "LinePressure", pressureKfactor); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c24", () => { return CalculateSensitivityCoefficient((double)temperatureInput.InputUnit, (double)uncertaintyTemperatureInput.InputUnit, "LineTemp", temperatureKfactor); }, false, new UTScalar(), ScalarUnits.Scalar);
            // The EOS coefficient is fixed at 1 because entry 24 of X is already an absolute
            // density uncertainty (U_EOS × density).
            AddOutput("Coefficients", "c25", () => { return 1; }, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Initialises activations.
        /// </summary>
        protected override void InitActivations()
        {
            // Choosing the Std option "94" activates the addto group. No other activation is set
            // up.
            GetOptionGroup("Std").GetOption("94").Activates(GetOptionGroup("addto"));
        }

        // Main Functions

        private double CalculateLineDensity()
        {
            // ConfigureC156 must run before the output is read so that c156 reflects the current
            // inputs. The same call also leaves c156 ready for the coefficient perturbations.
            ConfigureC156(c156);
            return (double)c156.GetOutput("LineDensity").OutputUnit;
        }
        
        // Block Uncertainty Calculations
        private double[] BlockCalculations()
        {
            // Density is read first. It scales the EOS uncertainty in X and is passed to
            // Fun_Comb_Unc, whose relative result ([1]) is returned in percent through
            // ExpRelDensity.
            double Density = (double)GetOutput("LineDensity").OutputUnit;
            double U_EOS = (double)ueosInput.InputUnit;            

            // Builds 25 uncertainties in a fixed order: 22 component uncertainties in percent,
            // then the pressure uncertainty, the temperature uncertainty and U_EOS × density. The
            // index of each entry must match cArray and PD_Div_Array.
            double[] X = { methaneMolInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent], 
                            nPentaneMolInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent],
                            nHexaneMolInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent],
                            nDecaneMolInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent],
                            waterMolInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent],
                            carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent], (double)GetInput("UPress").InputUnit, (double)GetInput("UTemp").InputUnit, U_EOS * Density };

            // The coefficients are read through their outputs, so each one runs its
            // central-difference perturbation on c156 again.
            double[] cArray = { (double)GetOutput("c1").OutputUnit, (double)GetOutput("c2").OutputUnit, (double)GetOutput("c3").OutputUnit, (double)GetOutput("c4").OutputUnit, (double)GetOutput("c5").OutputUnit,
                                (double)GetOutput("c6").OutputUnit, (double)GetOutput("c7").OutputUnit, (double)GetOutput("c8").OutputUnit, (double)GetOutput("c9").OutputUnit, (double)GetOutput("c10").OutputUnit,
                                (double)GetOutput("c11").OutputUnit, (double)GetOutput("c12").OutputUnit, (double)GetOutput("c13").OutputUnit, (double)GetOutput("c14").OutputUnit, (double)GetOutput("c15").OutputUnit,
                                (double)GetOutput("c16").OutputUnit, (double)GetOutput("c17").OutputUnit, (double)GetOutput("c18").OutputUnit, (double)GetOutput("c19").OutputUnit, (double)GetOutput("c20").OutputUnit,
                                (double)GetOutput("c21").OutputUnit, (double)GetOutput("c22").OutputUnit, (double)GetOutput("c23").OutputUnit, (double)GetOutput("c24").OutputUnit, (double)GetOutput("c25").OutputUnit
                       };

            // Divisors in the same order as X. The EOS entry uses the coverage factor, so with k =
            // 2 and U_EOS × density = 0.08 kg/m³ its standard contribution is 0.04 kg/m³.
            double[] PD_Div_Array = { PD_Div[0], PD_Div[1], PD_Div[2], PD_Div[3], PD_Div[4], PD_Div[5], PD_Div[6], PD_Div[7], PD_Div[8], PD_Div[9],
                                        PD_Div[10], PD_Div[11], PD_Div[12], PD_Div[13], PD_Div[14], PD_Div[15], PD_Div[16], PD_Div[17], PD_Div[18],
                                        PD_Div[19], PD_Div[20], PD_Div[21],  pressureKfactor, temperatureKfactor, (double)kfactor.InputUnit};

            // Returns the three-element result that the StdAbsDensity, ExpAbsDensity and
            // ExpRelDensity lambdas index into.
            return CommonFunctions.Fun_Comb_Unc(X, PD_Div_Array, cArray, Density, (double)kfactor.InputUnit);
        }

        // Helper functions

        private void ConfigureC156(C156 calculation)
        {
            // All inputs are switched to SI first, and then the two base conditions are
            // overridden. The unconverted values copied below are therefore read in those units.
            calculation.AllInputsToSiUnit();
            calculation.GetInput("BaseTemp").Units = TemperatureUnits.Kelvin;
            // Line temperature and pressure come from this calculation's Temperature and Pressure
            // inputs. Composition values come from the plain component inputs, not from the Mol
            // inputs.
            calculation.GetInput("BasePressure").Units = PressureUnits.barg;
            (calculation.GetInput("LineTemp")).Value = (double)GetInput("Temperature").InputUnit;
            (calculation.GetInput("LinePressure")).Value = (double)GetInput("Pressure").InputUnit;

            // COpy the composition
            (calculation.GetInput("CH4")).Value = (double)methaneInput.InputUnit;
            (calculation.GetInput("C2H6")).Value = (double)ethaneInput.InputUnit;
            (calculation.GetInput("C3H8")).Value = (double)propaneInput.InputUnit;
            (calculation.GetInput("C4H10_n")).Value = (double)nButaneInput.InputUnit;
            (calculation.GetInput("C4H10_iso")).Value = (double)iButaneInput.InputUnit;
            (calculation.GetInput("C5H12_n")).Value = (double)nPentaneInput.InputUnit;
            (calculation.GetInput("C5H12_iso")).Value = (double)iPentaneInput.InputUnit;
            (calculation.GetInput("C5H12_neo")).Value = (double)neoPentaneInput.InputUnit;
            (calculation.GetInput("C6H14_n")).Value = (double)nHexaneInput.InputUnit;
            (calculation.GetInput("C7H16_n")).Value = (double)nHeptaneInput.InputUnit;
            (calculation.GetInput("C8H18_n")).Value = (double)nOctaneInput.InputUnit;
            (calculation.GetInput("C9H20_n")).Value = (double)nNonaneInput.InputUnit;
            (calculation.GetInput("C10H22_n")).Value = (double)nDecaneInput.InputUnit;
            (calculation.GetInput("N2")).Value = (double)nitrogenInput.InputUnit;
            (calculation.GetInput("CO2")).Value = (double)carbonDioxideInput.InputUnit;
            (calculation.GetInput("H2")).Value = (double)hydrogenInput.InputUnit;
            (calculation.GetInput("H2O")).Value = (double)waterInput.InputUnit;
            (calculation.GetInput("H2S")).Value = (double)hydrogenSulphideInput.InputUnit;
            (calculation.GetInput("He")).Value = (double)heliumInput.InputUnit;
            (calculation.GetInput("Ar")).Value = (double)argonInput.InputUnit;
            (calculation.GetInput("CO")).Value = (double)carbonMonoxideInput.InputUnit;
            (calculation.GetInput("O2")).Value = (double)oxygenInput.InputUnit;
        }

        /// <summary>
        /// Returns dρ/dx by central difference: the c156 input is moved by ±(uncertainty / divisor)
        /// and the change in density is divided by twice that step. For example, with 90 % methane,
        /// an uncertainty of 0.5 % and a divisor of 2, the step is 0.25. Density is evaluated at
        /// 89.75 and 90.25, and c = (ρ₊ − ρ₋) / 0.5.
        /// </summary>
        private double CalculateSensitivityCoefficient(double compositionInput, double uncertaintyValue, String aga8InputId, double pdDivValue)
        {
            double c = 0;
            // A zero or negative uncertainty leaves c at 0 and skips the perturbation, which also
            // avoids dividing by a zero step.
            if (uncertaintyValue > 0)
            {
                Input inputObj = c156.GetInput(aga8InputId);
                double originalValue = inputObj.Value;
                // Component inputs are switched to percent so that the percent values passed in
                // can be assigned directly. Pressure and temperature keep the units set in
                // ConfigureC156.
                if (aga8InputId != "LinePressure" && aga8InputId != "LineTemp")
                {
                    inputObj.Units = FactorUnits.PerCent;
                }
                // A divisor of 0 would make the step infinite; the shown callers pass the PD_Div
                // entries or the k factors.
                double correctedUncertainty = uncertaintyValue / pdDivValue;
                double plusPercent = compositionInput + correctedUncertainty;
                double minusPercent = compositionInput - correctedUncertainty;
                // The minus side is evaluated before the plus side. Each read of the LineDensity
                // output on c156 reflects the value assigned just before it.
                inputObj.Value = minusPercent;
                double minusOutput = (double)c156.GetOutput("LineDensity").OutputUnit;
                inputObj.Value = plusPercent;
                double plusOutput = (double)c156.GetOutput("LineDensity").OutputUnit;
                // The difference is divided by the full width of the interval, 2 × step, not by
                // the step alone.
                c = (plusOutput - minusOutput) / (2 * correctedUncertainty);
                // The original value is written back, and component inputs are set to decimal
                // units, so that later coefficients and outputs see the configured c156 and not
                // the perturbed one.
                inputObj.Value = originalValue;
                if (aga8InputId != "LinePressure" && aga8InputId != "LineTemp")
                {
                    inputObj.Units = FactorUnits.Decimal;
                }
            }
            return c;
        }

        /// <summary>
        /// The method called when the input table is updated.
        /// </summary>
        private void UpdateInputTable()
        {        
            // The suffix starts as " %" for the component rows and is reassigned to the pressure
            // and temperature display units for those rows.
            String percentSuffix = " %";
            // Columns, as filled below: 0 symbol, 1 name, 2 uncertainty, 3 distribution, 4
            // divisor, 5 standard uncertainty (uncertainty / divisor), 6 sensitivity coefficient,
            // 7 contribution (standard uncertainty × coefficient) in kg/m³.
            System.Data.DataTable table = CommonFunctions.CreateInputTableAndColumns();
            // Contributions are always labelled in kg/m³, whatever unit LineDensity is displayed
            // in, because the coefficients are taken from c156's density in that unit.
            String t2Suffix = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

            DataRow row;
            row = table.NewRow();
            // Each component row shows its Mol input in percent as the uncertainty. For example,
            // 0.5 % with divisor 2 gives 0.25 %, and with c1 = 3 the contribution is 0.75 kg/m³.
            row[0] = "CH₄"; row[1] = methaneInput.Name; row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            // The same PD_Div index is used here as in the coefficient output, so the table and
            // BlockCalculations use the same divisor.
            row[4] = PD_Div[0]; row[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + percentSuffix;
            // The coefficient output is read twice per row, and each read evaluates its central
            // difference on c156 again.
            row[6] = (double)GetOutput("c1").OutputUnit; row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * (double)GetOutput("c1").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "C₂H₆"; row[1] = ethaneInput.Name; row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[1]; row[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + percentSuffix;
            row[6] = (double)GetOutput("c2").OutputUnit; row[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * (double)GetOutput("c2").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "C₃H₈"; row[1] = propaneInput.Name; row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[2]; row[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + percentSuffix;
            row[6] = (double)GetOutput("c3").OutputUnit; row[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * (double)GetOutput("c3").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₄H₁₀"; row[1] = nButaneInput.Name; row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[3]; row[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + percentSuffix;
            row[6] = (double)GetOutput("c4").OutputUnit; row[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * (double)GetOutput("c4").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "iC₄H₁₀"; row[1] = iButaneInput.Name; row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[4]; row[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + percentSuffix;
            row[6] = (double)GetOutput("c5").OutputUnit; row[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * (double)GetOutput("c5").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₅H₁₂"; row[1] = nPentaneInput.Name; row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[5]; row[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + percentSuffix;
            row[6] = (double)GetOutput("c6").OutputUnit; row[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * (double)GetOutput("c6").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "iC₅H₁₂"; row[1] = iPentaneInput.Name; row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[6]; row[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + percentSuffix;
            row[6] = (double)GetOutput("c7").OutputUnit; row[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * (double)GetOutput("c7").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "neoC₅H₁₂"; row[1] = neoPentaneInput.Name; row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[7]; row[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + percentSuffix;
            row[6] = (double)GetOutput("c8").OutputUnit; row[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * (double)GetOutput("c8").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₆H₁₄"; row[1] = nHexaneInput.Name; row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[8]; row[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + percentSuffix;
            row[6] = (double)GetOutput("c9").OutputUnit; row[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * (double)GetOutput("c9").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₇H₁₆"; row[1] = nHeptaneInput.Name; row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[9]; row[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + percentSuffix;
            row[6] = (double)GetOutput("c10").OutputUnit; row[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * (double)GetOutput("c10").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₈H₁₈"; row[1] = nOctaneInput.Name; row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[10]; row[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + percentSuffix;
            row[6] = (double)GetOutput("c11").OutputUnit; row[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * (double)GetOutput("c11").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₉H₂₀"; row[1] = nNonaneInput.Name; row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[11]; row[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + percentSuffix;
            row[6] = (double)GetOutput("c12").OutputUnit; row[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * (double)GetOutput("c12").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "nC₁₀H₂₂"; row[1] = nDecaneInput.Name; row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[12]; row[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + percentSuffix;
            row[6] = (double)GetOutput("c13").OutputUnit; row[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * (double)GetOutput("c13").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "N₂"; row[1] = nitrogenInput.Name; row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[13]; row[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + percentSuffix;
            row[6] = (double)GetOutput("c14").OutputUnit; row[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * (double)GetOutput("c14").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "CO₂"; row[1] = carbonDioxideInput.Name; row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[14]; row[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + percentSuffix;
            row[6] = (double)GetOutput("c15").OutputUnit; row[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * (double)GetOutput("c15").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "H₂"; row[1] = hydrogenInput.Name; row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[15]; row[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + percentSuffix;
            row[6] = (double)GetOutput("c16").OutputUnit; row[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * (double)GetOutput("c16").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "H₂O"; row[1] = waterInput.Name; row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[16]; row[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + percentSuffix;
            row[6] = (double)GetOutput("c17").OutputUnit; row[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * (double)GetOutput("c17").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "H₂S"; row[1] = hydrogenSulphideInput.Name; row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[17]; row[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + percentSuffix;
            row[6] = (double)GetOutput("c18").OutputUnit; row[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * (double)GetOutput("c18").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "He"; row[1] = heliumInput.Name; row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[18]; row[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + percentSuffix;
            row[6] = (double)GetOutput("c19").OutputUnit; row[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * (double)GetOutput("c19").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "Ar"; row[1] = argonInput.Name; row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[19]; row[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + percentSuffix;
            row[6] = (double)GetOutput("c20").OutputUnit; row[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * (double)GetOutput("c20").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "CO"; row[1] = carbonMonoxideInput.Name; row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[20]; row[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + percentSuffix;
            row[6] = (double)GetOutput("c21").OutputUnit; row[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * (double)GetOutput("c21").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "O₂"; row[1] = oxygenInput.Name; row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + percentSuffix; row[3] = "Normal";
            row[4] = PD_Div[21]; row[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + percentSuffix;
            row[6] = (double)GetOutput("c22").OutputUnit; row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * (double)GetOutput("c22").OutputUnit) + t2Suffix;
            table.Rows.Add(row);

            // Pressure is shown in the unit the Pressure input currently uses, and its uncertainty
            // is read in that same unit.
            Enum unit = pressureInput.Units;
            percentSuffix = " " + EnumHelper.GetDescription(unit);
            // Reading the uncertainty with an indexer in the display unit keeps column 5
            // consistent with the unit suffix.
            double U_P = uncertaintyPressureInput.InputUnit[unit];
            // c23 is taken per Pa and converted between the display unit and Pa so that U_P / k ×
            // coefficient still comes out in kg/m³.
            double c_x_pressure = new UTPressureU().Convert((double)GetOutput("c23").OutputUnit, (PressureUUnits)unit, PressureUUnits.Pa);
            row = table.NewRow();
            row[0] = "P"; row[1] = "Pressure"; row[2] = U_P + percentSuffix; row[3] = "Normal";
            row[4] = pressureKfactor; row[5] = (U_P / pressureKfactor) + percentSuffix;
            row[6] = c_x_pressure; row[7] = (U_P / pressureKfactor * c_x_pressure) + t2Suffix;
            table.Rows.Add(row);

            // The temperature uncertainty is shown in the temperature-difference unit that matches
            // the Temperature input's unit.
            Enum tUnits = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)temperatureInput.Units);
            percentSuffix = " " + EnumHelper.GetDescription(tUnits);
            double U_T = uncertaintyTemperatureInput.InputUnit[tUnits];
            // c24 is used as returned, without unit conversion.
            double c_x_temp = (double)GetOutput("c24").OutputUnit;
            row = table.NewRow();
            row[0] = "T"; row[1] = "Temperature"; row[2] = U_T + percentSuffix; row[3] = "Normal";
            row[4] = temperatureKfactor; row[5] = (U_T / temperatureKfactor) + percentSuffix;
            row[6] = c_x_temp; row[7] = (U_T / temperatureKfactor * c_x_temp) + t2Suffix;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "EOS"; row[1] = "Equation of state"; 
            // The EOS row shows U_EOS times density in kg/m³ with the coverage factor as divisor
            // and a coefficient of 1.
            row[2] = ((double)ueosInput.InputUnit * (double)GetOutput("LineDensity").OutputUnit); row[3] = "Normal";
            row[4] = (double)kfactor.InputUnit; row[5] = (double)((double)ueosInput.InputUnit * (double)GetOutput("LineDensity").OutputUnit) / (double)kfactor.InputUnit;
            row[6] = 1; row[7] = ((double)ueosInput.InputUnit * (double)GetOutput("LineDensity").OutputUnit) / (double)kfactor.InputUnit + t2Suffix;
            table.Rows.Add(row);

            // An empty row separates the budget rows from the total.
            row = table.NewRow();
            table.Rows.Add(row);

            row = table.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // The square root of the square is the absolute value of StdAbsDensity in kg/m³, so
            // this row repeats the combined standard uncertainty from BlockCalculations and does
            // not sum the rows shown above.
            row[7] = Math.Sqrt(Math.Pow(GetOutput("StdAbsDensity").OutputUnit[DensityUnits.Kgperm3], 2)) + t2Suffix;
            table.Rows.Add(row);

            // Each update replaces the whole list with a new single-table list.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable {
                    Table = table
                }
            };
        }

        /// <summary>
        /// The method called when the output table is updated.
        /// </summary>
        private void UpdateOutputTable()
        {
            // The result row follows LineDensity's current display unit, and all density columns
            // are read in that unit.
            Enum unit = GetOutput("LineDensity").Units;
            String suffix = EnumHelper.GetDescription(unit);
            System.Data.DataTable table = CommonFunctions.CreateOutputTableAndColumns();
            DataRow row;

            row = table.NewRow();
            row[0] = "ρ"; row[1] = "Line density";
            // Columns: 2 density, 3 standard absolute uncertainty, 4 distribution, 5 coverage
            // factor, 6 expanded absolute uncertainty, 7 expanded relative uncertainty.
            row[2] = GetOutput("LineDensity").OutputUnit[unit] + " " + suffix;
            row[3] = GetOutput("StdAbsDensity").OutputUnit[unit] + " " + suffix;
            row[4] = "Normal"; row[5] = (double)kfactor.InputUnit;
            row[6] = GetOutput("ExpAbsDensity").OutputUnit[unit] + " " + suffix;
            // The relative uncertainty is always shown in percent, independent of the density
            // unit.
            row[7] = GetOutput("ExpRelDensity").OutputUnit[FactorUnits.PerCent].ToString() + " " + "%";
            table.Rows.Add(row);

            OutputTable = table;
        }

        /// <summary>
        /// Takes pressure in Pa and temperature in K, and returns the equation-of-state uncertainty
        /// as a fraction. For example, 2e7 Pa is about 2900.8 psi and 350 K is 170.33 °F. That
        /// point fails the first two bands and returns 0.005 from the third.
        /// </summary>
        public static double Calc_U_EOS(double P, double T)
        {
            // Dividing by the number of pascals in one pound per square inch gives psi.
            P = P / 6894.757293168361;
            // The Kelvin value is converted to Fahrenheit: 300 K becomes 1.8 × 26.85 + 32 = 80.33
            // °F.
            T = 1.8 * (T - 273.15) + 32;

            // The bands are checked in order, so the narrowest band wins where ranges overlap.
            // Example: 725 psi at 59 °F returns 0.001, which is 0.1 %. The first band includes 17
            // °F and 143 °F; each later band holds the points of the bands before it that it
            // encloses, as BL005's band sets do.
            if (P > 0 && P <= 1750) if (T >= 17 && T <= 143) return 0.001;
            if (P > 0 && P <= 2500) if (T >= -80 && T <= 250) return 0.003;
            if (P > 0 && P <= 10000) if (T >= -200 && T <= 400) return 0.005;
            if (P > 10000 && P <= 20000) if (T >= -200 && T <= 400) return 0.01;

            // Points outside every band, including zero or negative pressure and pressures above
            // 20000 psi, return 1, a 100 % uncertainty.
            return 1;
        }

        /// <summary>
        /// This property is write-only. It sets the divisor for the pressure uncertainty and the
        /// step size of c23 on their next evaluation.
        /// </summary>
        public double PressureKFactor
        {
            set { pressureKfactor = value; }
        }

        public double TemperatureKFactor
        {
            set { temperatureKfactor = value; }
        }

        /// <summary>
        /// Replaces the reference to the divisor array without copying it. BlockCalculations and
        /// the coefficients read indices 0 to 21, so a replacement needs at least 22 entries.
        /// </summary>
        public double[] PDDivArray
        {
            set { PD_Div = value; }
        }
    }
}
