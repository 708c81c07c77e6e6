/*
 * Computes mass, standard-volume and, for gas, energy flow rates with expanded uncertainties for a
 * cone differential-pressure meter, using c288 for the flow values and its intermediates.
 * BlockCalculations runs ConfigureC288, builds contributor, divisor and sensitivity arrays,
 * combines them through CommonFunctions and returns a 13-row jagged array. The output delegates,
 * UpdateInputTable and UpdateOutputTable all read that array by position, so its row order and
 * each array's member order must stay fixed. The c288 field and the reyPrev list persist between
 * passes. The constructor registers both update methods as callbacks and runs each once to fill
 * the initial tables.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Budget registered as BL-501. The Init overrides declare its options, inputs, outputs and
    /// activations. The IsGas switch decides whether the isentropic exponent input, the
    /// expansibility contributor, and the energy table and output row take part.
    /// </summary>
    public class BL501 : UncertaintyCalculation
    {
        /// <summary>
        /// Rows of BlockCalculations read by UpdateInputTable: the mass, standard-volume and energy
        /// uncertainties, the divisors, the sensitivities and the row whose first element is the
        /// calorific-value basis.
        /// </summary>
        private enum InputUncertaintyBlockCalculationRef { UcInputTableIndex = 0, StandardInputTableIndex = 1, CentralInputTableIndex = 2, DivisorInputTableIndex = 3, SensitivityInputTableIndex = 6, UnitRef = 9, DegOfFreedom, qRef }

        /// <summary>
        /// Revision number copied into Revision by the constructor.
        /// </summary>
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first, then
        /// month, then year.
        /// </summary>
        public const string CalcLastModified = "23/08/2019";
        /// <summary>
        /// Instance kept for the life of this calculation. InitOptionGroups and InitInputs borrow
        /// groups and inputs from it, and ConfigureC288 writes this calculation's inputs and
        /// options into it on every BlockCalculations pass. Its outputs and intermediates then
        /// supply the flow values, Cd, expansibility and beta.
        /// </summary>
        C288 c288 = new C288();

        /// <summary>
        /// Ten default Reynolds numbers paired by index with dischargeCoeff. ConfigureC288 writes
        /// entry i into a newly added Reynolds row i whose value is still zero; for example, a
        /// third row gets 12150 and a discharge coefficient of 0.8.
        /// </summary>
        private readonly double[] reynoldsDefaults = { 1e3, 1e4, 12150, 3.491e6, 6e6, 8e6, 1e7, 1.5e7, 1.4e8, 1.6e8 };
        /// <summary>
        /// Discharge coefficients matched by position to reynoldsDefaults. One index reads both
        /// arrays, so they go together entry by entry.
        /// </summary>
        private readonly double[] dischargeCoeff = { 0.1, 0.5, 0.8, 0.85, 0.87, 0.88, 0.89, 0.9, 0.95, 1 };
        /// <summary>
        /// Reynolds rows of c288 already handled by ConfigureC288. Its Count marks where the search
        /// for new zero-valued rows starts, and the list is rebuilt when the row count drops below
        /// it.
        /// </summary>
        private List<Input> reyPrev = new List<Input>();

        //Inputs
        private const string ISENTROPIC_EXPONENT_ID = "IsentEx";
        /// <summary>
        /// Coverage factor used as k in all three combinations. It is also the divisor of the
        /// expanded flow uncertainty carried into the standard-volume and energy budgets, and the
        /// value shown in the k column of the output table.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Divisor for the standard-density uncertainty; BlockCalculations reads it through the
        /// input id K006.
        /// </summary>
        private Input k006;
        /// <summary>
        /// Divisor for the calorific-value uncertainty in the energy budget, read through the input
        /// id K008.
        /// </summary>
        private Input k008;

        /// <summary>
        /// Added to AtmosphericPressure, both read in Pa, to form the pressure passed to Fun_U_e.
        /// ConfigureC288 passes this value alone to c288 as P1Input.
        /// </summary>
        private Input pressureInput;
        /// <summary>
        /// Takes part only in the pressure sum for the expansibility uncertainty; a sum of zero
        /// makes Fun_U_e return 0.
        /// </summary>
        private Input AtmosphericPressure;
        /// <summary>
        /// Read in Pa for the expansibility uncertainty and the mass sensitivities, and handed to
        /// c288 as its cast InputUnit.
        /// </summary>
        private Input diffPressureInput;
        private Input temperatureInput;
        /// <summary>
        /// Handed to c288 for its density calculation; the budgets do not read it directly.
        /// </summary>
        private Input densityInput;
        /// <summary>
        /// Handed to c288; BlockCalculations reads the same input by id StdDensity for the
        /// standard-volume sensitivities.
        /// </summary>
        private Input standardDensityInput;

        /// <summary>
        /// Uncertainty inputs filled by other blocks. BlockCalculations reads those for
        /// differential pressure, density and standard density by id, not through these fields.
        /// </summary>
        private Input uncertaintyPressureInput;
        private Input uncertaintyDiffPressureInput;
        private Input uncertaintyTemperatureInput;
        private Input uncertaintyDensityInput;
        private Input uncertaintyStandardDensityInput;
        private Input uncertaintyRelativeStandardDensityInput;

        /// <summary>
        /// Virtual so a derived calculation can supply its own title; the constructor copies it
        /// into Title.
        /// </summary>
        public virtual string CalcTitle => "Gas Cone Flow Rate";

        /// <summary>
        /// The update methods are assigned first and then run once. Both runs read inputs, option
        /// groups and outputs by id, so everything declared in the Init overrides must already
        /// exist when this body runs.
        /// </summary>
        public BL501(){
            UncertaintyRef = "BL-501";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The fixed en-GB culture makes the day-first string parse the same way under any
            // machine locale.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false)); ;

            //The methods that are called when the user updates the settings in the UncertaintyUserControl
            UpdateInputTablesMethod = UpdateInputTable;
            // Both delegates point at methods that rebuild their tables from a fresh
            // BlockCalculations pass.
            UpdateOutputTableMetod = UpdateOutputTable;

            //Adds data to the default input tables
            UpdateInputTable();
            //Adds data to the default output table
            UpdateOutputTable();

            // Runs after the first BlockCalculations pass, which has already written this
            // calculation's inputs into c288 through ConfigureC288.
            c288.AllInputsToSiUnit();
        }

        /// <summary>
        /// Mixes groups borrowed from c288 with three radio groups of its own. BlockCalculations
        /// later reads the borrowed Cd source group by id through base.GetOptionGroup, so the
        /// option ids it tests must be the ones c288 defines.
        /// </summary>
        protected override void InitOptionGroups(){
            //Choose the source of the discharge coefficient...
            base.AddOptionGroup(c288.GetOptionGroup("o_v_CdOptnGp"));

            //The factors applied to the uncertainty in the certified discharge coefficients
            base.AddOptionGroup(c288.GetOptionGroup("DisCoeffValOptnGp"));

            // UncLimit makes BlockCalculations replace the user value with 1% of the pipe
            // diameter, which is 3 mm for the 300 mm default. UserEntered is the default choice.
            OptionGroup PipeDiameterUnc = base.AddOptionGroup(OptionGroupType.Radio, "PipeDiameterUnc", "Pipe diameter uncertainty", true);
            PipeDiameterUnc.AddOption("UserEntered", true, isActive: true, displayName: "User entered");
            PipeDiameterUnc.AddOption("UncLimit", false, isActive: true, displayName: "Uncertainty Limit");

            // UncLimit gives 0.1% of the cone diameter, which is 0.1 mm for the 100 mm default;
            // otherwise PipeUncConeDia is used.
            OptionGroup ConeDiameterUnc = base.AddOptionGroup(OptionGroupType.Radio, "ConeDiameterUnc", "Cone diameter uncertainty", true);
            ConeDiameterUnc.AddOption("UserEntered", true, isActive: true, displayName: "User entered");
            ConeDiameterUnc.AddOption("UncLimit", false, isActive: true, displayName: "Uncertainty Limit");

            // Picks the energy route. Vol multiplies the standard-volume flow by CVvol and carries
            // the standard-volume uncertainty; Mass multiplies the mass flow by CVmass and carries
            // the mass uncertainty. It also sets the flag in row 9 that UpdateInputTable uses to
            // label the energy table.
            OptionGroup calVal = base.AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            calVal.AddOption("Vol", true, isActive: true, displayName: "Volume based");
            calVal.AddOption("Mass", false, isActive: true, displayName: "Mass based");

            //Windows: P2, P1, dP and T options
            base.AddOptionGroup(c288.GetOptionGroup("o_TempOptnGp"));

            //Windows: Re, Cd, Cd combined uncertainty options
            base.AddOptionGroup(c288.GetOptionGroup("o_T_ROptnGp"));
        }

        /// <summary>
        /// Declares user inputs with their defaults and units, then the block inputs that other
        /// blocks fill. Most of them are read by id elsewhere, so the id strings here must match
        /// those used in BlockCalculations and ConfigureC288.
        /// </summary>
        protected override void InitInputs(){
            // Read in mm by BlockCalculations and divided by 1000 before Fun_Sens_Qm, which
            // multiplies by 1000 again, so the pipe sensitivity is per mm.
            base.AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300, true, new UTLength(), LengthUnits.mm);
            base.AddInput("Pipe data", "PipeTempCo", "Pipe temperature coefficient", 1.1e-5, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            base.AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);

            // Inactive until the UserEntered pipe option activates it in InitActivations.
            base.AddInput("Pipe data", "PipeUncDia", "Uncertainty in measured pipe diameter", 0.1, false, new UTLength(), LengthUnits.mm);


            // Handled in mm, the same way as PipeDia, and also the base of the 0.1% cone
            // uncertainty limit.
            base.AddInput("Cone data", "ConeDia", "Cone diameter (d)", 100, true, new UTLength(), LengthUnits.mm);
            base.AddInput("Cone data", "ConeTempCo", "Cone temperature coefficient", 1.6e-5, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            base.AddInput("Cone data", "ConeCalTemp", "Cone calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);

            // User-entered cone diameter uncertainty. It is read in mm when ConeDiameterUnc is
            // UserEntered and is activated by that option.
            base.AddInput("Cone data", "PipeUncConeDia", "Uncertainty in measured cone diameter", 0.1, false, new UTLength(), LengthUnits.mm);

            // Copied into c288 as u1Input, so it acts only through c288's results.
            base.AddInput("Process data", "Viscosity", "Dynamic viscosity", 1.8e-2, true, new UTViscosity(), ViscosityUnits.cP);

            // Exists only for gas. IsentropicExponent reads it under the same IsGas test and
            // returns 0 otherwise, which makes Fun_U_e return 0.
            if(IsGas) { base.AddInput("Process data", ISENTROPIC_EXPONENT_ID, "Isentropic exponent", 1.3, true, new UTScalar(), ScalarUnits.Scalar); }

            // Drift and Computation are percent inputs. Their cast InputUnit is multiplied by the
            // mass flow value to give absolute contributors whose sensitivity is 1.
            base.AddInput("Uncertainty parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Uncertainty parameters", "Computation", 0.01, true, new UTFactor(), FactorUnits.PerCent);

            // These three percent values are read through Value, divided by 100 and summed into c,
            // which Fun_UCd adds to the relative Cd uncertainty. For inputs of 0.5, 0.2 and 0, c
            // is 0.007.
            base.AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/orifice alignment", 0, true, new UTFactor(), FactorUnits.PerCent);

            // Used as Cd only when UserEntOptn is chosen, yet ConfigureC288 copies it into c288 as
            // CdInput on every pass.
            base.AddInput("Discharge coefficient", "Cd", "Discharge Coefficient", 0.82, false, new UTScalar(), ScalarUnits.Scalar);
            // RInput and CInput come from c288 and are registered here under new labels.
            // ConfigureC288 fills zero rows of both from the default arrays.
            base.AddInput(c288.GetInput("RInput"), "Certified Reynold's number");
            base.AddInput(c288.GetInput("CInput"), "Certified discharge coefficient");
            // Percent value divided by 100 in BlockCalculations for the user-entered and Reynolds
            // Cd sources, so the 0.005 default becomes 0.00005.
            base.AddInput("Discharge coefficient", "U_Cd", "Uncertainty in discharge coefficient", 0.005, false, new UTFactor(), FactorUnits.PerCent);

            //Block inputs
            kfactor = base.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, active: false, new UTScalar(), ScalarUnits.Scalar);
            kfactor.Description = "** Will come from Input/Output block **";
            k006 =    base.AddInput("Inputs", "K006", "Coverage factor (k)", 2, active: false, new UTScalar(), ScalarUnits.Scalar);
            k006.Description = "** Will come from Input/Output block **";
            k008 =    base.AddInput("Inputs", "K008", "Coverage factor (k)", 2, active: false, new UTScalar(), ScalarUnits.Scalar);
            k008.Description = "** Will come from Input/Output block **";

            pressureInput =       base.AddInput("Inputs", "Pressure", 0, active: false, new UTPressureU(), PressureUUnits.kPa);
            pressureInput.Description = "** Will come from Input/Output block **";
            AtmosphericPressure = base.AddInput("Inputs", "AtmosphericPressure", 0, active: false, new UTPressureU(), PressureUUnits.kPa);
            AtmosphericPressure.Description = "** Will come from Input/Output block **";
            // BlockCalculations reads this in Pa, so the inH2O default display unit does not
            // change the formulas.
            diffPressureInput =   base.AddInput("Inputs", "DiffPressure", 0, active: false, new UTPressureU(), PressureUUnits.inH2O);
            diffPressureInput.Description = "** Will come from Input/Output block **";
            temperatureInput =    base.AddInput("Inputs", "Temperature", 0, active: false, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Will come from Input/Output block **";
            densityInput =        base.AddInput("Inputs", "Density", 0, active: false, new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "** Will come from Density block **";
            standardDensityInput =base.AddInput("Inputs", "StdDensity", "Standard density", 0, active: false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            standardDensityInput.Description = "** Will come from Standard Density block **";
            // CVvol and CVmass feed both c288 and the energy value and sensitivities in
            // BlockCalculations, where the CalVal group chooses between them.
            var inputCVvol =      base.AddInput("Inputs", "CVvol", "Calorific Value (Volumetric)", 0, active: false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            inputCVvol.Description = "** Will come from CV block **";
            var inputCVmass =     base.AddInput("Inputs", "CVmass", "Calorific Value (Mass)", 0, active: false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            inputCVmass.Description = "** Will come from CV block **";
            var inputStdAbsCVvol =base.AddInput("Inputs", "StdAbsCVvol", "StdAbsCalorific Value (Volumetric)", 0, active: false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            inputStdAbsCVvol.Description = "** Will come from CV block **";
            var inputStdAbsCVmass=base.AddInput("Inputs", "StdAbsCVmass", "StdAbsCalorific Value (Mass)", 0, active: false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            inputStdAbsCVmass.Description = "** Will come from CV block **";

            uncertaintyPressureInput =      base.AddInput("Inputs", "UPress", "Uncertainty in pressure", 0, active: false, new UTPressureU(), PressureUUnits.kPa);
            uncertaintyPressureInput.Description = "** Will come from Pressure block **";
            // Read in cmH2O as the differential-pressure contributor of the mass budget; its
            // sensitivity comes from Fun_Sens_Qm.
            uncertaintyDiffPressureInput =  base.AddInput("Inputs", "UDiffPress", "Uncertainty in differential pressure", 0, active: false, new UTPressureU(), PressureUUnits.inH2O);
            uncertaintyDiffPressureInput.Description = "** Will come from DP block **";
            uncertaintyTemperatureInput =   base.AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0, active: false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            uncertaintyTemperatureInput.Description = "** Will come from Temperature block **";

            // Read in MJ/m3 as the second energy contributor when CalVal is Vol.
            var inputVolCalo = base.AddInput("Inputs", "UVolCal", "Uncertainty in volumetric calorific value", 0, active: false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            inputVolCalo.Description = "** Will come from CV block **";

            // Read in MJ/kg as the second energy contributor when CalVal is Mass.
            var inputMassCalo = base.AddInput("Inputs", "UMassCal", "Uncertainty in mass calorific value", 0, active: false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            inputMassCalo.Description = "** Will come from CV block **";
            // Read in kg/m3 as the density contributor of the mass budget.
            uncertaintyDensityInput =       base.AddInput("Inputs", "UDensity", "Uncertainty in density", 0, active: false, new UTDensity(), DensityUnits.Kgperm3);
            uncertaintyDensityInput.Description = "** Will come from Density block **";
            // Read in kg/m3 as the second contributor of the standard-volume budget and divided by
            // K006.
            uncertaintyStandardDensityInput =base.AddInput("Inputs", "UStdDensity", "Uncertainty in standard density", 0, active: false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            uncertaintyStandardDensityInput.Description = "** Will come from Standard Density block **";
            uncertaintyRelativeStandardDensityInput = base.AddInput("Inputs", "URelativeStdDensity", "Relative Uncertainty in standard density", 0, active: false, new UTFactor(), FactorUnits.PerCent);
            uncertaintyRelativeStandardDensityInput.Description = "** Will come from Standard Density block **";

            var inputVolCaloRelative = base.AddInput("Inputs", "UVolCalRelative", "Relative Uncertainty in volumetric calorific value", 0, active: false, new UTFactor(), FactorUnits.PerCent);
            inputVolCaloRelative.Description = "** Will come from CV block **";

            var inputMassCaloRelative = base.AddInput("Inputs", "UMassCalRelative", "Relative Uncertainty in mass calorific value", 0, active: false, new UTFactor(), FactorUnits.PerCent);
            inputMassCaloRelative.Description = "** Will come from CV block **";
        }
        /// <summary>
        /// Nothing is declared here; the intermediates BlockCalculations uses come from c288.
        /// </summary>
        protected override void InitConstants(){}
        protected override void InitIntermediates(){}

        /// <summary>
        /// Each output wraps a delegate that calls BlockCalculations and takes one element, so
        /// evaluating any output runs ConfigureC288 and the whole calculation. Rows 10 to 12 are
        /// read as element 0 for the expanded absolute, element 1 for the expanded relative and
        /// element 2 for the standard absolute uncertainty.
        /// </summary>
        protected override void InitOutputs(){
            base.InitOutputs();
            //Output values with uncertainties
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties() {
                Value = base.AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[9][6], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = base.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[10][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = base.AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[10][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = base.AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[10][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Standard volume takes its value from row 9 element 7 and its uncertainties from row
            // 11.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties() {
                Value = base.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[9][7], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = base.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[11][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = base.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[11][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = base.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[11][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Energy takes its value from row 9 element 8, already multiplied by 1e6 in
            // BlockCalculations, and its uncertainties from row 12.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties() {
                Value = base.AddOutput("Outputs", "EnergyFlowRate", "Energy", () => BlockCalculations()[9][8], true, new UTEnergyPerTime(), EnergyPerTimeUnits.TJpers),
                AbsoluteUncertaintyStandard = base.AddOutput("Outputs", "EnergyStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[12][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.TJpers),
                AbsoluteUncertaintyExpanded = base.AddOutput("Outputs", "EnergyExpAbsUnc", "Energy", () => BlockCalculations()[12][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.TJpers),
                RelativeUncertaintyExpanded = base.AddOutput("Outputs", "EnergyExpRelUnc", "Energy", () => BlockCalculations()[12][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            //Uncertainty values with uncertainties
            base.AddOutput("Outputs", "UCd", "UCd", () => BlockCalculations()[0][0], active: true, new UTScalar(), ScalarUnits.Scalar);
            // These per-contributor outputs give UpdateInputTable, through ReturnUnitText, the
            // unit label of each budget row. Their ids must match its units arrays, and their
            // units are the ones in which BlockCalculations reads each contributor, such as cmH2O
            // for differential pressure.
            base.AddOutput("Outputs", "UExp", "UExp", () => BlockCalculations()[0][1], active: true, new UTScalar(), ScalarUnits.Scalar);
            base.AddOutput("Outputs", "UConeDia", "UConeDia", () => BlockCalculations()[0][2], active: true, new UTLength(), LengthUnits.mm);
            base.AddOutput("Outputs", "UPipeDia", "UPipeDia", () => BlockCalculations()[0][3], active: true, new UTLength(), LengthUnits.mm);
            base.AddOutput("Outputs", "UDiffPressure", "UDiffPressure", () => BlockCalculations()[0][4], active: true, new UTPressure(), PressureUnits.cmH2O);
            base.AddOutput("Outputs", "UDensity", "UDensity", () => BlockCalculations()[0][5], active: true, new UTDensity(), DensityUnits.Kgperm3);
            base.AddOutput("Outputs", "UComputation", "UComputation", () => BlockCalculations()[0][6], active: true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            base.AddOutput("Outputs", "UDrift", "UDrift", () => BlockCalculations()[0][7], active: true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            
            // Row 1 holds the standard-volume contributors: the expanded mass uncertainty and the
            // standard density uncertainty.
            base.AddOutput("Outputs", "Uqm", "Uqm", () => BlockCalculations()[1][0], active: true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            base.AddOutput("Outputs", "UcalcStdDen", "UcalcStdDen", () => BlockCalculations()[1][1], active: true, new UTDensity(), DensityUnits.Kgperm3);

            // Row 2 holds the energy contributors; depending on CalVal, the first is the
            // standard-volume or the mass uncertainty.
            base.AddOutput("Outputs", "Uq", "Uq", () => BlockCalculations()[2][0], active: true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            base.AddOutput("Outputs", "UCV", "UCV", () => BlockCalculations()[2][1], active: true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Links options to the inputs they enable. U_Cd is enabled by both the user-entered and
        /// the Reynolds Cd sources, which are the two branches in BlockCalculations that read it.
        /// </summary>
        protected override void InitActivations(){
            //Use UserEntered Pipe diameter value
            GetOptionGroup("PipeDiameterUnc").GetOption("UserEntered").Activates(GetInput("PipeUncDia"));
            //Use UserEntered Cone diameter value
            GetOptionGroup("ConeDiameterUnc").GetOption("UserEntered").Activates(GetInput("PipeUncConeDia"));

            //Use user entered Cd
            c288.GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("Cd"));
            //Discharge coefficient uncertainty
            c288.GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(base.GetInput("U_Cd"));
            //Reynold derived Cd
            c288.GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").Activates(base.GetInput("U_Cd"));
        }

        /// <summary>
        /// Runs the whole budget and returns its rows in this order: 0 mass contributors, 1
        /// standard-volume contributors, 2 energy contributors, 3 to 5 their divisors, 6 to 8 their
        /// sensitivities, 9 a summary, and 10 to 12 the combined results for mass, standard volume
        /// and energy. Each call reconfigures c288 first, so the results follow the current inputs
        /// and options.
        /// </summary>
        private double[][] BlockCalculations() {
            // Must run before any c288 read below, because it writes this calculation's current
            // inputs and options into c288.
            ConfigureC288();
            // Standard-volume and mass flow values from c288. They are the q passed to the
            // combinations and the base of the drift, computation and energy terms.
            double qsUnc =                      (double)c288.GetOutput("C261QsOutput").OutputUnit;
            double mUnc =                       (double)c288.GetOutput("C262Mass").OutputUnit;
            // Relative Cd additions as fractions; with all three defaults at 0, c is 0.
            double c =                          base.GetInput("StrLengths").Value / 100 + base.GetInput("PipeCircle").Value / 100 + base.GetInput("Alignment").Value / 100;
            double Cd = 0;
            double U_Cd = 0;
            bool uncalibrate = false;
            // The Cd source sets both Cd and a relative U_Cd. The final branch is reached when
            // none of the three named options is set, and it uses c288's Cd with a fixed 0.5%.
            if (base.GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue)
            {
                //User entered, read from the inputs on the options table
                Cd = base.GetInput("Cd").Value;
                U_Cd = base.GetInput("U_Cd").Value / 100;
            }
            else if (base.GetOptionGroup("o_v_CdOptnGp").GetOption("UncalibrateOptn").BoolValue)
            {
                //User selected uncalibrated or her certificate has no discharge coeffficient value
                U_Cd = 0.05;
                //As we need something to start with and make the calculations work we chose the 'Uncalibrated Cd' as the Cd value
                Cd = 0.82;
                uncalibrate = true;
            }
            else if (base.GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").BoolValue)
            {
                // Cd is taken from c288's intermediate result, while U_Cd still comes from the
                // user input.
                Cd = (double)c288.GetIntermediate("C276Cd").OutputUnit;
                U_Cd = base.GetInput("U_Cd").Value / 100;
            }
            else
            {
                Cd = (double)c288.GetIntermediate("C276Cd").OutputUnit;
                U_Cd = 0.005;
            }

            // Turns the relative figure into an absolute one, (U_Cd + c) × Cd. In the uncalibrated
            // case with c = 0.007, that is 0.057 × 0.82 = 0.04674.
            U_Cd = Fun_UCd(Cd, U_Cd, c, uncalibrate);
            // Expansibility and beta from c288, needed for the expansibility uncertainty and the
            // geometry sensitivities.
            double Epsilon =  (double)c288.GetIntermediate("C276E1").OutputUnit;
            double Beta =     (double)c288.GetIntermediate("C276beta").OutputUnit;
            // Pressure in Pa formed from both pressure inputs for Fun_U_e; c288 itself receives
            // only pressureInput.
            double pF1 = pressureInput.InputUnit[PressureUnits.Pa] + 
                    AtmosphericPressure.InputUnit[PressureUnits.Pa];
            double p1F1 = diffPressureInput.InputUnit[PressureUnits.Pa];
            // Example: with ΔP 25000 Pa, κ 1.3, P 5e6 Pa and ε 0.99, the result is 0.096 × 25000 /
            // 6.5e6 × 0.99 ≈ 0.000366. For liquids κ is 0 and the result is 0.
            double U_e = Fun_U_e(pF1, p1F1, Epsilon, IsentropicExponent);
            
            double UCone = 0.0;
            // Diameters stay in mm here because the diameter uncertainties are in mm and
            // Fun_Sens_Qm returns per-mm sensitivities.
            double coneD = base.GetInput("ConeDia").InputUnit[LengthUnits.mm];
            if (base.GetOptionGroup("ConeDiameterUnc").GetOption("UncLimit").BoolValue)
            {
                UCone = 0.1 / 100 * coneD; //0.1%
            }
            else
            {
                UCone = base.GetInput("PipeUncConeDia").InputUnit[LengthUnits.mm];
            }

            // Both terms are absolute and in mass-flow units, which is why their sensitivities in
            // Fun_Sens_Qm are 1.
            double driftmUnc = (double) base.GetInput("Drift").InputUnit * mUnc;
            double compmUnc = (double) base.GetInput("Computation").InputUnit * mUnc;
            double U_D = 0.0;
            double DeviceDiameter = base.GetInput("PipeDia").InputUnit[LengthUnits.mm];
            if (base.GetOptionGroup("PipeDiameterUnc").GetOption("UncLimit").BoolValue)
            {
                // The pipe limit is 1% of the pipe diameter, against 0.1% for the cone above.
                U_D = 1.0 / 100 * DeviceDiameter;
            }
            else
            {
                U_D = base.GetInput("PipeUncDia").InputUnit[LengthUnits.mm];
            }

            //Calculate
            //All the values are now elements of the double array to aid calculation of discharge coefficient uncertainties

            double[] munc = new double[] {
                                            U_Cd,
                                            U_e,
                                            UCone,
                                            U_D,
                                            base.GetInput("UDiffPress").InputUnit[PressureUnits.cmH2O],
                                            base.GetInput("UDensity").InputUnit[DensityUnits.Kgperm3],
                                            compmUnc,
                                            driftmUnc
                                         };

            // The munc order is U_Cd, U_e, cone, pipe, differential pressure, density, computation
            // and drift. Fun_Sens_Qm and the units list in UpdateInputTable follow the same order,
            // and every divisor is 2.
            double[] PDDiv = Fun_PD_Div(munc);

            // Diameters go in as metres and Fun_Sens_Qm multiplies by 1000 again, so the geometry
            // sensitivities are per mm. ΔP goes in Pa and density in kg/m3.
            double[] c_Udqm = Fun_Sens_Qm(mUnc,
                        p1F1,
                        base.GetInput("Density").InputUnit[DensityUnits.Kgperm3], 
                        DeviceDiameter / 1000,
                        (double)coneD / 1000,
                        Beta,
                        Cd,
                        Epsilon);

            //Calculates the combined uncertainty & relative expanded uncertainty of the mass flow  according to the
            //formula: qm = (± Ud(q) 2 + Udiam(q) 2 + ...)       and U(qm) = qm x (k x (qm/c)

            double[] comb_uncs_qm = Fun_Comb_Unc((double)kfactor.InputUnit, munc, PDDiv, c_Udqm, mUnc);
            // Element 0 of the mass combination is the expanded absolute uncertainty. It is
            // carried into the standard-volume budget, where kfactor divides it.
            double qmUnc = comb_uncs_qm[0];


            // Standard volume is mass flow over standard density, so its contributors are the
            // expanded mass uncertainty and the standard density uncertainty.
            double[] puncs = new double[] {
                                            qmUnc,
                                            base.GetInput("UStdDensity").InputUnit[DensityUnits.Kgperm3]
                                          };

            // Divisors follow puncs: kfactor undoes the expansion of the mass uncertainty, and
            // K006 does the same for the standard density uncertainty.
            double[] pdiv = new double[] {
                                            (double) kfactor.InputUnit,
                                            (double) base.GetInput("K006").InputUnit
                                         };
            // Example: a mass flow of 10 kg/s and a standard density of 0.8 kg/m3 give
            // sensitivities of 1.25 and 15.625.
            double[] c_Den = Sens_qs(mUnc,
                                     base.GetInput("StdDensity").InputUnit[DensityUnits.Kgperm3]);
            
            // Here q is the standard-volume value from c288.
            double[] comb_uncs_qs = Fun_Comb_Unc((double)kfactor.InputUnit, puncs, pdiv, c_Den, qsUnc);

            double qsUnc_rel = comb_uncs_qs[0];
            // Energy flow value: Vol gives standard volume × CVvol, and Mass gives mass × CVmass.
            // For example, 12.5 m3/s × 39 MJ/m3 = 487.5, which is multiplied by 1e6 after the
            // combination.
            double qmUnc_rel = base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue?qsUnc * base.GetInput("CVvol").InputUnit[EnergyPerStandardVolumeUnits.MJperm3]: mUnc * base.GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg];

            double[] puncs2;
            double[] pdiv2;
            double[] c_qe;
            double[] comb_uncs_qe = null;
            // Both branches combine a flow uncertainty with a calorific-value uncertainty; only
            // the flow source, the calorific input and its unit differ.
            if (base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                // Element 0 is the expanded standard-volume uncertainty, divided by kfactor below.
                puncs2 = new double[]  {
                                        comb_uncs_qs[0],
                                        base.GetInput("UVolCal").InputUnit[EnergyPerStandardVolumeUnits.MJperm3]
                                       };

                pdiv2 = new double[] {
                                        (double) kfactor.InputUnit,
                                        (double) base.GetInput("K008").InputUnit
                                     };

                // Sensitivities come from CommonFunctions.Sens_qe with the standard-volume value
                // and CVvol.
                c_qe =  Sens_qe(qsUnc, base.GetInput("CVvol").InputUnit[EnergyPerStandardVolumeUnits.MJperm3]);
                comb_uncs_qe = Fun_Comb_Unc((double)kfactor.InputUnit, puncs2, pdiv2, c_qe, qmUnc_rel);
            }
            else
            {
                // Mass route: the expanded mass uncertainty and the mass calorific uncertainty.
                puncs2 = new double[]   {
                                            comb_uncs_qm[0],
                                            base.GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg],
                                        };

                pdiv2 = new double[] {
                                        (double) kfactor.InputUnit,
                                        (double) base.GetInput("K008").InputUnit
                                     };

                // Sensitivities come from CommonFunctions.Sens_qe with the mass value and CVmass.
                c_qe =  Sens_qe(mUnc, base.GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg]);
                comb_uncs_qe = Fun_Comb_Unc((double)kfactor.InputUnit, puncs2, pdiv2, c_qe, qmUnc_rel);
            }
            
            // Scaling runs after Fun_Comb_Unc. The value and both absolute elements get the same
            // factor, so their ratio to each other is unchanged.
            qmUnc_rel = qmUnc_rel * 1e6;
            // The absolute elements 0 and 2 of the energy result are scaled; the relative element 1 is unitless.
            comb_uncs_qe[0] = comb_uncs_qe[0] * 1e6;
            comb_uncs_qe[2] = comb_uncs_qe[2] * 1e6;

            double [][] calculations;
            // The two layouts differ only in element 0 of row 9: 0 for Vol and 1 for Mass, which
            // UpdateInputTable uses as an index into its label pairs. Row 9 then holds UCone, c,
            // U_Cd, U_e, drift, mass, standard volume and energy, and the outputs read elements 6
            // to 8.
            if (base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                calculations = new double[][]{
                                                 munc, puncs, puncs2, PDDiv, pdiv, pdiv2, c_Udqm, c_Den, c_qe, new double[] {0,
                                                    UCone,
                                                    c,
                                                    U_Cd,
                                                    U_e,
                                                    driftmUnc,
                                                    mUnc,
                                                    qsUnc,
                                                    qmUnc_rel
                                                }, comb_uncs_qm, comb_uncs_qs, comb_uncs_qe
                                             };
            }
            else
            {
                calculations = new double[][]{
                                                 munc, puncs, puncs2, PDDiv, pdiv, pdiv2, c_Udqm, c_Den, c_qe, new double[] {1,
                                                    UCone,
                                                    c,
                                                    U_Cd,
                                                    U_e,
                                                    driftmUnc,
                                                    mUnc,
                                                    qsUnc,
                                                    qmUnc_rel
                                                }, comb_uncs_qm, comb_uncs_qs, comb_uncs_qe
                                             };
            }

            // Callers index the result by position, so the enum in this class, the output
            // delegates and both update methods depend on this order.
            return calculations;
        }

        /// <summary>
        /// Virtual switch, true here. An override returning false drops the isentropic input, the
        /// expansibility row, the energy budget and the energy output row, and sets c288 to its
        /// liquid option.
        /// </summary>
        protected virtual bool IsGas { get => true; }

        /// <summary>
        /// Runs at the start of every BlockCalculations pass, so c288 always holds this
        /// calculation's current choices before any of its results are read. It solves for flow
        /// with mass, standard and energy results, sets the calculated o_EOptnGp and o_JTOptnGp
        /// options, upstream density and user standard density, and then copies the inputs.
        /// </summary>
        private void ConfigureC288() {
            c288.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;

            OptionGroup flow = c288.GetOptionGroup("o_flOptnGp");

            // Follows IsGas, so a derived calculation that returns false switches c288 to its
            // liquid option.
            if (IsGas)
            {
                flow.GetOption("GasOptn").Value = true;
            }
            else
            {
                flow.GetOption("LiquidOptn").Value = true;
            }

            // Mass, standard volume and energy are the results BlockCalculations reads back; the
            // other CalcFor options are turned off.
            c288.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            c288.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            c288.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            c288.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            c288.GetOptionGroup("CalcFor").GetOption("Energy").Value = true;
            c288.GetOptionGroup("CalcFor").GetOption("Mass in air").Value = false;

            c288.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Value = true;
            //Density calculated using pressure and temperature
            c288.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
            //Use user entered dynamic viscosity
            c288.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;

            //Standard Density ISO5167...
            c288.GetOptionGroup("StdDen").GetOption("User").Value = true;

            c288.GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").Value = true;

            // The range and its enforcement are reapplied on each pass, before the row defaults
            // below are written.
            c288.GetInput("RInput").ValidRange = new Range(ScalarUnits.Scalar, 1, 10, true);
            c288.GetInput("RInput").EnforceRange = true;
            // Only positions from reyPrev.Count upward are visited, so rows handled earlier keep
            // the values the user gave them. A visited row that is zero gets the default pair for
            // its index and is recorded; a non-zero row is left unrecorded.
            if (c288.GetInput("RInput").Multiples.Count > reyPrev.Count)
            {
                for (int i = reyPrev.Count; i < c288.GetInput("RInput").Multiples.Count; i++)
                {
                    if (c288.GetInput("RInput").Multiples[i].Value.Equals(0))
                    {
                        // Past index 9 the default arrays run out and the read throws before
                        // anything is written. The empty catch discards the exception, so that row
                        // keeps its zero but is still recorded.
                        try
                        {
                            c288.GetInput("RInput").Multiples[i].Value = reynoldsDefaults[i];
                            c288.GetInput("CInput").Multiples[i].Value = dischargeCoeff[i];
                        }
                        catch
                        {
                        }
                        reyPrev.Add(c288.GetInput("RInput").Multiples[i]);
                    }

                }
            }

            //When sets of Re are deleted (e.g. changed to being uncalibrated) the arraylist isn't updatedpropperly, I believe this resolves the matter
            if (c288.GetInput("RInput").Multiples.Count < reyPrev.Count)
            {
                // The rebuild records every current row, zero or not, so the next growth check
                // starts at the current row count.
                reyPrev.Clear();
                foreach (var item in c288.GetInput("RInput").Multiples)
                {
                    reyPrev.Add(item);
                }
            }

            //Pipe diameter
            c288.GetInput("DuInput").Value = (double)base.GetInput("PipeDia").InputUnit;
            //Pipe thermal expansion coefficient
            c288.GetInput("alphaDInput").Value = (double) base.GetInput("PipeTempCo").InputUnit;
            // Geometry, viscosity, pressure and density values are copied as the cast InputUnit of
            // each input, not read through a named unit as BlockCalculations does.
            c288.GetInput("TDcInput").Value = (double)base.GetInput("PipeCalTemp").InputUnit;
            //Cone diameter
            c288.GetInput("duInput").Value = (double) base.GetInput("ConeDia").InputUnit;
            //Cone thermal expansion coefficient
            c288.GetInput("alphadInput").Value = (double) base.GetInput("ConeTempCo").InputUnit;
            c288.GetInput("TdcInput").Value = (double) base.GetInput("ConeCalTemp").InputUnit;
            //Viscosity
            c288.GetInput("u1Input").Value = (double) base.GetInput("Viscosity").InputUnit;
            //Differential Pressure
            c288.GetInput("deltaPInput").Value = (double) diffPressureInput.InputUnit;
            //Density
            c288.GetInput("T1Input").Value = (double) temperatureInput.InputUnit;
            c288.GetInput("P1Input").Value = (double) pressureInput.InputUnit;

            // NormDen below receives this same density value.
            c288.GetInput("rhoInput").Value = (double) densityInput.InputUnit;
            c288.GetInput("StandardDen").Value = (double) standardDensityInput.InputUnit;
            //Normal density does not exist in the REnSP5.2_userguide
            c288.GetInput("NormDen").Value = (double) densityInput.InputUnit;

            //Isentropic exponent & CV values
            c288.GetInput("kInput").Value = IsentropicExponent;
            // Both calorific values go to c288 whichever CalVal option is chosen.
            c288.GetInput("CVvolInput").Value = (double) base.GetInput("CVvol").InputUnit;
            c288.GetInput("CVmassInput").Value = (double) base.GetInput("CVmass").InputUnit;
            //The user enters the Discharge coefficient
            c288.GetInput("CdInput").Value = (double) base.GetInput("Cd").InputUnit;
        }

        /// <summary>
        /// Builds one budget table per quantity from a single BlockCalculations pass. Each row
        /// shows the expanded uncertainty, the divisor, the standard uncertainty U/divisor, the
        /// sensitivity and the contribution u·c. The squared contributions are summed and the last
        /// row holds their square root. For example, a cone uncertainty of 0.1 mm with divisor 2
        /// and sensitivity 0.64 gives u = 0.05 mm and a contribution of 0.032, adding 0.001024 to
        /// the total.
        /// </summary>
        private void UpdateInputTable()
        {
            // A single pass feeds every table, so all the tables show figures from the same
            // calculation.
            double[][] inputTableCalcs = BlockCalculations();
            // These indices come from the enum and name rows of the array returned by
            // BlockCalculations.
            int outputTableIndex = (int)InputUncertaintyBlockCalculationRef.UcInputTableIndex;
            int standardTableIndex = (int)InputUncertaintyBlockCalculationRef.StandardInputTableIndex;
            int centralTableIndex = (int)InputUncertaintyBlockCalculationRef.CentralInputTableIndex;
            int divisorTableIndex = (int)InputUncertaintyBlockCalculationRef.DivisorInputTableIndex;
            int sensitivityTableIndex = (int)InputUncertaintyBlockCalculationRef.SensitivityInputTableIndex;
            int degOfFreedomTableIndex = (int)InputUncertaintyBlockCalculationRef.DegOfFreedom;
            int qTableRefIndex = (int)InputUncertaintyBlockCalculationRef.qRef;
            int unitRefIndex = (int)InputUncertaintyBlockCalculationRef.UnitRef;

            DataRow dr;
            double total = 0;
            DataTable inputTable = CommonFunctions.CreateInputTableAndColumns();
            // i walks the contributor position. The units list below names output ids in munc
            // order, and ReturnUnitText turns each one into a unit label, or into an empty string
            // if the lookup fails.
            int i = 0;
            //The units to be looked up from the calc for the centraltable
            string[] units = { "UCd", "UExp", "UConeDia", "UPipeDia", "UDiffPressure", "UDensity", "UComputation", "UDrift"};
            dr = inputTable.NewRow();
            dr[0] =  "U(Cd)";
            dr[1] = "Discharge coefficient";
            dr[2] =   $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] =     "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] =  $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            // The expansibility row is written only for gas.
            if (IsGas)
            {
                dr = inputTable.NewRow();
                dr[0] = "U(ε)";
                dr[1] = "Expansibility factor";
                dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
                dr[3] = "Normal";
                dr[4] = inputTableCalcs[divisorTableIndex][i];
                dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
                dr[6] = inputTableCalcs[sensitivityTableIndex][i];
                dr[7] =
                    $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
                inputTable.Rows.Add(dr);
                total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            }
            // i advances even for liquids, so the cone row still reads element 2 of each array.
            i += 1;
            dr = inputTable.NewRow();
            dr[0] = "U(d)";
            dr[1] = "Cone Diameter";
            dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            dr = inputTable.NewRow();
            dr[0] = "U(D)";
            dr[1] = "Pipe Diameter";
            dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            dr = inputTable.NewRow();
            dr[0] = "U(Δp)";
            dr[1] = "Differential pressure";
            dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            dr = inputTable.NewRow();
            dr[0] = "U(p)";
            dr[1] = "Density";
            dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            dr = inputTable.NewRow();
            dr[0] = "U(comp)";
            dr[1] = "Computation";
            dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            dr = inputTable.NewRow();
            dr[0] = "U(drift)";
            dr[1] = "Drift";
            dr[2] = $"{inputTableCalcs[outputTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable.Rows.Add(dr);
            total += Math.Pow(inputTableCalcs[outputTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            //Rel exp uncertainty
            dr = inputTable.NewRow();
            // Total row: column 7 holds the formula text and column 2 the root of the summed
            // squares as a number. For example, if the cone were the only contributor, the total
            // would be √0.001024 = 0.032.
            dr[7] = "√Σ(ci·ui)²";
            dr[2] = Math.Sqrt(total);
            inputTable.Rows.Add(dr);
            UncertaintyTable un1 = new UncertaintyTable()
            {
                Name = "Mass flow rate",
                Table = inputTable
            };

            //Qs Table
            DataTable inputTable2 = CommonFunctions.CreateInputTableAndColumns();
            // The standard-volume table reads row 1 of BlockCalculations through
            // standardTableIndex, and its divisors and sensitivities from the next row of
            // the divisor and sensitivity groups.
            divisorTableIndex += 1;
            sensitivityTableIndex += 1;
            // The second table reads rows 1, 4 and 7 of the result.
            double total2 = 0;
            units = new[] { "Uqm", "UcalcStdDen" };
            i = 0;
            //First input
            dr = inputTable2.NewRow();
            dr[0] = "U(Qm)";
            dr[1] = "Mass Flow Rate";
            dr[2] = $"{inputTableCalcs[standardTableIndex][i].ToString()}{ReturnUnitText(units[i])}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable2.Rows.Add(dr);
            total2 += Math.Pow(inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            i += 1;
            dr = inputTable2.NewRow();
            dr[0] = "U(pstd)";
            dr[1] = "Standard density";
            // Both branches format the same double, so a NaN from a zero standard density shows as
            // NaN.
            string bing0 = Double.IsNaN(inputTableCalcs[standardTableIndex][i])?(double.NaN).ToString():inputTableCalcs[standardTableIndex][i].ToString();
            // Column 2 of this row takes its label from the standard-density unit description
            // rather than from ReturnUnitText.
            dr[2] = $"{bing0} {EnumHelper.GetDescription(StandardDensityUnits.Kgperm3)}";
            dr[3] = "Normal";
            dr[4] = inputTableCalcs[divisorTableIndex][i];
            dr[5] = $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
            dr[6] = inputTableCalcs[sensitivityTableIndex][i];
            dr[7] =
                $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
            inputTable2.Rows.Add(dr);
            total2 += Math.Pow(inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
            //Rel exp uncertainty
            dr = inputTable2.NewRow();
            dr[7] = "√Σ(ci·ui)²";
            dr[2] = Math.Sqrt(total2);
            inputTable2.Rows.Add(dr);
            UncertaintyTable un2 = new UncertaintyTable()
            {
                Name = "Standard volume flow rate",
                Table = inputTable2
            };

            // The energy table is built only for gas, and its indices move on to rows 2, 5 and 8.
            if (IsGas)
            {
                //Qe Table
                DataTable inputTable3 = CommonFunctions.CreateInputTableAndColumns();
                standardTableIndex += 1;
                divisorTableIndex += 1;
                sensitivityTableIndex += 1;
                double total3 = 0;
                units = new[] { "Uq", "UCV" };
                i = 0;

                // Label pairs for the first energy contributor, indexed by the row 9 flag: 0 for
                // the Vol route and 1 for the Mass route.
                string[][] descriptors = new string[][]
                {
                    new string[]
                    {
                        "U(Qsv)",
                        "Standard Volume Flow Rate"
                    }
                    ,
                    new string[]
                    {
                        "U(Qm)",
                        "Mass Flow Rate"
                    }
                };

                // The flag is stored as 0 or 1 in a double, so the cast gives a valid index into
                // descriptors.
                int uncVal = (int)inputTableCalcs[unitRefIndex][0];
                //First input
                dr = inputTable3.NewRow();
                dr[0] = descriptors[uncVal][0];
                dr[1] = descriptors[uncVal][1];
                // Calorific unit label for the second row, following the CalVal choice.
                Enum outputEnumType = base.GetOptionGroup("CalVal").GetOption("Mass").BoolValue ? (Enum)EnergyPerMassUnits.MJperKg : EnergyPerStandardVolumeUnits.MJperm3;
                string bing = Double.IsNaN(inputTableCalcs[standardTableIndex][i])?(double.NaN).ToString():inputTableCalcs[standardTableIndex][i].ToString();
                dr[2] = $"{bing} {EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)}";
                dr[3] = "Normal";
                dr[4] = inputTableCalcs[divisorTableIndex][i];
                dr[5] = $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i]}{ReturnUnitText(units[i])}";
                dr[6] = inputTableCalcs[sensitivityTableIndex][i];
                dr[7] =
                    $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]}{ReturnUnitText(units[i])}";
                inputTable3.Rows.Add(dr);
                total3 += Math.Pow(inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
                i += 1;
                dr = inputTable3.NewRow();
                dr[0] = "U(Cv)";
                dr[1] = "Calorific Value";
                dr[2] = $"{inputTableCalcs[standardTableIndex][i].ToString()} {EnumHelper.GetDescription(outputEnumType)}";
                dr[3] = "Normal";
                dr[4] = inputTableCalcs[divisorTableIndex][i];
                dr[5] = $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i]} {EnumHelper.GetDescription(outputEnumType)}";
                dr[6] = inputTableCalcs[sensitivityTableIndex][i];
                dr[7] = $"{inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i]} {EnumHelper.GetDescription(outputEnumType)}";
                inputTable3.Rows.Add(dr);
                total3 += Math.Pow(inputTableCalcs[standardTableIndex][i] / inputTableCalcs[divisorTableIndex][i] * inputTableCalcs[sensitivityTableIndex][i], 2);
                
                //Rel exp uncertainty
                dr = inputTable3.NewRow();
                dr[7] = "√Σ(ci·ui)²";
                dr[2] = Math.Sqrt(total3);
                inputTable3.Rows.Add(dr);
                
                UncertaintyTable un3 = new UncertaintyTable()
                {
                    Name = "Energy flow rate",
                    Table = inputTable3
                };

                // The whole list is replaced on each call, with three tables for gas and two
                // otherwise.
                InputTables = new List<UncertaintyTable>()
                {
                    un1,
                    un2,
                    un3
                };
            }
            else
            {
                InputTables = new List<UncertaintyTable>()
                {
                    un1,
                    un2
                };
            }
        }

        /// <summary>
        /// Builds the summary table from the outputs declared in InitOutputs, reading them by id in
        /// display units: g/h for mass, kft3/min for standard volume and GWh/d for energy. Each row
        /// shows the value, the standard and expanded absolute uncertainty, kfactor and the
        /// expanded relative uncertainty in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            DataRow dr = outputTable.NewRow();
            string unit = EnumHelper.GetDescription(MassPerTimeUnits.gPerhr);
            dr[0] = "qm";
            dr[1] = "Mass flow rate";
            dr[2] = $"{GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.gPerhr]} {unit}";
            dr[3] = $"{GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.gPerhr]} {unit}";
            dr[4] = "Normal";
            // Column 5 shows the coverage factor used as k in every combination.
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = $"{GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.gPerhr]} {unit}";
            dr[7] = $"{GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            outputTable.Rows.Add(dr);

            dr = outputTable.NewRow();
            unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.kft3permin);
            dr[0] = "qs";
            dr[1] = "Standard volume flow rate";
            dr[2] = $"{GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.kft3permin]} {unit}";
            dr[3] = $"{GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.kft3permin]} {unit}"; ;
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = $"{GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.kft3permin]} {unit}"; ;
            dr[7] = $"{GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            outputTable.Rows.Add(dr);

            // The energy row is added only for gas, matching the table set in UpdateInputTable.
            if (IsGas)
            {
                dr = outputTable.NewRow();
                unit = EnumHelper.GetDescription(EnergyPerTimeUnits.GWHrperd);
                dr[0] = "qe";
                dr[1] = "Energy flow rate";
                dr[2] = $"{GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.GWHrperd]} {unit}";
                dr[3] = $"{GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.GWHrperd]} {unit}"; ;
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = $"{GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.GWHrperd]} {unit}"; ;
                dr[7] = $"{GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
                outputTable.Rows.Add(dr);
            }
            // The table is assigned in one step, after all its rows are built.
            OutputTable = outputTable;
        }

        /// <summary>
        /// Returns the unit description of the output with id s, prefixed by a space. Any exception
        /// raised while looking up the id or its units gives an empty string, so the row simply has
        /// no unit label.
        /// </summary>
        private string ReturnUnitText(string s)
        {
            try
            {
                return " " + EnumHelper.GetDescription(GetOutput(s).Units);
            }
            catch { }
            return "";
        }        
        
        /// <summary>
        /// Moves k to the last position to match CommonFunctions.Fun_Comb_Unc; q is the flow value
        /// the uncertainties belong to.
        /// </summary>
        public static double[] Fun_Comb_Unc(double k, double[] mUnc, double[] PDDiv, double[] c, double q)
        {
            return CommonFunctions.Fun_Comb_Unc(mUnc, PDDiv, c, q, k);
        }

        //discharge coefficients
        public static double Fun_UCd(double Cd, double U_Cd, double U_Cdadd, bool Uncalibrated)
        {
            // Uncalibrated forces 5%, whatever U_Cd was passed. The result is absolute: the
            // relative sum times Cd, so the user-entered default gives (0.00005 + 0) × 0.82 =
            // 0.000041.
            if (Uncalibrated)
            {
                U_Cd = 0.05;
            }
            return (U_Cd + U_Cdadd) * Cd;
        }

        /// <summary>
        /// Thin wrapper over CommonFunctions.Sens_qe; qs is whichever flow value is multiplied by
        /// the calorific value.
        /// </summary>
        public static double[] Sens_qe(double qs, double CVvol)
        {
            return CommonFunctions.Sens_qe(qs, CVvol);
        }

        /// <summary>
        /// Sensitivities in munc order: qm/Cd and qm/ε follow from flow proportional to Cd·ε, and
        /// qm/(2ρ) from flow proportional to √ρ. The geometry terms use Az = β² + β⁴. For β = 0.5,
        /// Az is 0.3125, the cone factor 2/Az is 6.4 and the pipe factor 2(1+Az)/Az is 8.4, giving
        /// 0.64 kg/s per mm for 10 kg/s and a 0.1 m cone. The last two are 1 because drift and
        /// computation are already mass flows.
        /// </summary>
        public static double[] Fun_Sens_Qm(double qm, double deltaP, double Rho, double D, double d, double beta, double Cd, double Epsilon)
        {
            double Az = Math.Pow(beta, 2) + Math.Pow(beta, 4);
            double[] array = new[] { qm / Cd, 
                                        qm / Epsilon, 
                                        qm / (1000 * d) * (2 / Az), 
                                        qm / (1000 * D) * (2 * (1 + Az) / Az), 
                                        qm / (0.02 * deltaP), 
                                        qm / (2 * Rho), 
                                        1, 
                                        1 
                                       };
            return array;
        }

        /// <summary>
        /// Returns 0 when κ or P is exactly zero, which covers liquids, where IsentropicExponent is
        /// 0, and unfilled pressure inputs. Otherwise the result scales with ΔP/(κP) times ε.
        /// </summary>
        public static double Fun_U_e(double P, double deltaP, double epsilon, double kappa)
        {
            if (kappa.Equals(0) || P.Equals(0)) return 0;
            return 0.096 * (deltaP / (kappa * P) * epsilon);
        }

        /// <summary>
        /// Sensitivities of the standard volume q = qm/ρs to mass flow and to standard density,
        /// given as magnitudes; a ρs of 0 gives infinite values.
        /// </summary>
        public static double[] Sens_qs(double qm, double ps)
        {
            return new[] { 1 / ps, qm / Math.Pow(ps, 2) };
        }

        /// <summary>
        /// One divisor of 2 per contributor, the same length as munc; an empty array gives an empty
        /// result.
        /// </summary>
        public static double[] Fun_PD_Div(double[] munc)
        {
            double[] array = new double[munc.Length];
            for (int i = 0; i < munc.Length; i++) array[i] = 2;
            return array;
        }
        /// <summary>
        /// Reads the input only when IsGas is true, because InitInputs adds it only under that same
        /// test.
        /// </summary>
        private double IsentropicExponent => IsGas? (double)base.GetInput(ISENTROPIC_EXPONENT_ID).InputUnit:0;
        
    }//end of class
}//end of namespace
