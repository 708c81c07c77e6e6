/*
 * Builds an uncertainty budget for liquid flow through an orifice plate. It runs one of three
 * embedded flow calculations: c280 under the ISO 5167 option, or c266 or c285 under the AGA 3 1992
 * or 2012 option. The resulting flow and geometry feed sensitivity and combination helpers that
 * yield mass and standard volume flow with their uncertainties. Every output is a lambda that
 * reruns BlockCalculations or MultipleMeterCalculation, and BlockCalculations leaves m_unc_qm,
 * PD_Div_qm and c_qm in fields that MultipleMeterCalculation reads afterwards. The two table
 * builders turn the same results into display rows.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.Pelrevo.Calculation.Impl;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// Inputs whose Description says they come from the DP, temperature, density or standard
    /// density blocks are filled from elsewhere. All other inputs are user entries grouped by
    /// category.
    /// </summary>
    public class BL303 : UncertaintyCalculation
    {
        #region Constant Texts
        public const string CalcTitle = "Liquid Orifice Plate Flow Rate";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this with the en-GB culture, so it is read as day/month/year.
        /// Changing the format without changing the culture would misread it or fail to parse.
        /// </summary>
        public const string CalcLastModified = "21/01/2016";
        #endregion

        #region Calculations
        /// <summary>
        /// Engine read for AGA 3 when the 1992 version option is set. ConfigureC266AndC285 rewrites
        /// its options and inputs on every AGA run of BlockCalculations.
        /// </summary>
        C266 c266 = new C266();
        /// <summary>
        /// Engine read when the ISO 5167 option is set. ConfigureC280 rewrites its options and
        /// inputs on every ISO run of BlockCalculations.
        /// </summary>
        C280 c280 = new C280();
        /// <summary>
        /// Engine read for AGA 3 whenever the 1992 option is not set.
        /// </summary>
        C285 c285 = new C285();
        #endregion

        #region Option Groups
        /// <summary>
        /// Kept as fields because BlockCalculations and InitActivations test or wire them directly
        /// rather than looking them up by group name.
        /// </summary>
        Option iso5167Option;
        Option agaOption;

        /// <summary>
        /// Only aga31992Option is tested in BlockCalculations, so any state where it is false
        /// selects c285.
        /// </summary>
        Option aga31992Option;
        Option aga32012Option;
        #endregion

        #region Inputs
        /// <summary>
        /// Coverage factor for the single-meter results. It goes to Fun_Comb_Unc for both budgets,
        /// is the divisor for the expanded mass uncertainty in the standard volume budget, and is
        /// shown in the output table.
        /// </summary>
        Input kfactor;
        /// <summary>
        /// Fed inputs are kept as fields so the calculation code reads them without a name lookup.
        /// All of them default to zero until a value arrives.
        /// </summary>
        Input diffPressureInput;
        Input temperatureInput;
        Input densityInput;
        Input standardDensityInput;
        Input uncertaintyDiffPressureInput;
        Input uncertaintyTemperatureInput;
        Input uncertaintyDensityInput;
        Input uncertaintyStandardDensityInput;
        Input uncertaintyRelativeStandardDensityInput;
        #endregion

        #region In/Out
        #endregion

        #region Intermediates
        #endregion

        #region Additional properties
        /// <summary>
        /// Edition index passed to Fun_U_Cd and Fun_dia. ConfigureC280 sets 0, 1 or 2 for the 1991,
        /// 1998 or 2003 option, and nothing else assigns it. The AGA branch therefore uses whatever
        /// the last ISO run left, or 0 before any ISO run.
        /// </summary>
        int o_std;

        /// <summary>
        /// Component uncertainties in a fixed order: orifice diameter, pipe diameter, differential
        /// pressure, density, discharge coefficient, drift, computation. c_qm, PD_Div_qm and MRC()
        /// use the same order, and Multi_Met pairs them by index.
        /// </summary>
        private double[] m_unc_qm;

        /// <summary>
        /// Divisors from B301.Fun_PD_Div, one per entry of m_unc_qm. Multi_Met divides each
        /// component by its entry, so a zero entry gives an infinite or NaN term.
        /// </summary>
        private double[] PD_Div_qm;

        /// <summary>
        /// Sensitivity coefficients from Fun_Sens_Qm_5167_liq. BlockCalculations returns this same
        /// array as results[3], so writing into results[3] also changes this field.
        /// </summary>
        private double[] c_qm;

        /// <summary>
        /// Divisor for the standard density uncertainty in the standard volume budget. It defaults
        /// to 2 and can be changed through StdDensityKfactor.
        /// </summary>
        private double stdDensityKfactor = 2.0;
        #endregion

        #region Constructor
        /// <summary>
        /// Registers the two table builders with the base class and runs each once, so InputTables
        /// and OutputTable are set after construction. The embedded engines are then switched to SI
        /// input units.
        /// </summary>
        public BL303()
        {
            // 1. Provide some initial texts
            UncertaintyRef = "BL-303";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // 4. Setup of Input and Output tables
            UpdateInputTablesMethod = new Action(UpdateInputTable);
            UpdateOutputTableMetod = new Action(UpdateOutputTable);
            // UpdateInputTable calls BlockCalculations, which configures c280 or the AGA engines.
            // That configuration therefore happens before AllInputsToSiUnit is called on them
            // below.
            UpdateInputTable();
            UpdateOutputTable();

            // 7. Step seven - C# constructor does any necessary pre-calculation.

            c266.AllInputsToSiUnit();
            c280.AllInputsToSiUnit();
            c285.AllInputsToSiUnit();
        }
        #endregion

        #region Initialisation Methods
        /// <summary>
        /// Declares the radio groups read by BlockCalculations, ConfigureC280 and the table
        /// builders. In every group exactly one option is created with its second argument true.
        /// Option names such as "UserEntered", "BS1042" or "91" are looked up by string later, so a
        /// rename here must be matched at each GetOption call.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup optionGroup;

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Standard", "Reference", true);

            // Chooses the flow engine: with iso5167Option true BlockCalculations runs c280,
            // otherwise it takes the AGA branch with Rf set to 1.
            this.iso5167Option = optionGroup.AddOption("5167", true, true, "ISO 5167");
            this.agaOption = optionGroup.AddOption("AGA", false, true, "AGA 3");


            optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "AGA3Version", "Version", false);
            this.aga31992Option = optionGroup.AddOption("92", true, true, "1992");
            this.aga32012Option = optionGroup.AddOption("12", false, true, "2012");

            // ConfigureC280 maps this group to o_std and to c280's o_StdOptnGp. A state where
            // neither 91 nor 98 is set is treated as 2003.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "5167Standard", "Version", false);

            optionGroup.AddOption("91", false, true, "1991");
            optionGroup.AddOption("98", false, true, "1998");
            optionGroup.AddOption("03", true, true, "2003");

            // ConfigureC280 tests Flange, then DD2, and treats any other state as Corner.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Tapp", "Tapping type", false);
            optionGroup.AddOption("Flange", true, true, "Flange");
            optionGroup.AddOption("DD2", false, true, "D/D2");
            optionGroup.AddOption("Corner", false, true, "Corner");

            // UserEntered uses PipeUncDia as given. UncLimit takes element [1] of
            // CommonFunctions.Fun_dia instead.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "PipeDiameterUnc", "Pipe diameter uncertainty", true);
            optionGroup.AddOption("UserEntered", false, true, "User entered");
            optionGroup.AddOption("UncLimit", true, true, "Standard default");

            // UserEntered uses PipeUncOrificeDia as given. UncLimit takes element [0] of
            // CommonFunctions.Fun_dia instead.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "OrificeDiameterUnc", "Orifice diameter uncertainty", true);
            optionGroup.AddOption("UserEntered", false, true, "User entered");
            optionGroup.AddOption("UncLimit", true, true, "Standard default");

            // BS1042 adds the 0.55·(drain/d)² term to the discharge coefficient uncertainty and
            // selects c280's BS1042 drain option. None leaves that term at zero.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Drain", "Drain hole", false);
            optionGroup.AddOption("None", true, true, "None");
            optionGroup.AddOption("BS1042", false, true, "BS 1042");

            // ParallelStreams switches UpdateInputTable to the multiple-meter layout and activates
            // the correlation coefficient group.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", false);
            optionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
            optionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);

            // Default uses the fixed coefficients built into MRC(). UserEntered makes MRC() read
            // the seven U* inputs instead.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation Coefficient", false);
            optionGroup.AddNamedOption("Default", "Default", true, true);
            optionGroup.AddNamedOption("UserEntered", "User entered", false, true);
        }

        /// <summary>
        /// Registers each input with category, name, label, default value and unit type. The name
        /// is the key for every GetInput call, both in this class and in the engine configuration
        /// methods, so renaming one breaks those lookups.
        /// </summary>
        protected override void InitInputs()
        {
            // Information you need to  add when adding an input box:
            // o Initial input box value, error bar, and default values could be accomplished in the Add_inputs_box routine
            // o Category that the input is to appear in.
            //   a. What 'Title' should appear at the top of the category ?
            //   b. Within a category is it necessary to 'Clear' the category in readiness for values being assigned to it
            //      or does the second assignment to a category add on to the existing category
            // o Units of the input

            //Pipe data
            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300, true,
               new UTLength(), LengthUnits.mm);

            AddInput("Pipe data", "PipeTempCo", "Pipe temperature coefficient", 1.1e-5, true,
                new UTPerTemperature(), PerTemperatureUnits.Celcius);

            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true,
                new UTTemperature(), TemperatureUnits.Celcius);

            // Read only when PipeDiameterUnc is UserEntered; otherwise Fun_dia supplies the pipe
            // diameter uncertainty.
            AddInput("Pipe data", "PipeUncDia", "Uncertainty in measured pipe diameter", 1, false,
                new UTLength(), LengthUnits.mm);


            //Orifice data
            AddInput("Orifice data", "OrificeDia", "Orifice diameter (d)", 180, true,
               new UTLength(), LengthUnits.mm);

            AddInput("Orifice data", "OrificeTempCo", "Orifice temperature coefficient", 1.6e-5, true,
                new UTPerTemperature(), PerTemperatureUnits.Celcius);

            AddInput("Orifice data", "OrificeCalTemp", "Orifice calibration temperature", 20, true,
                new UTTemperature(), TemperatureUnits.Celcius);

            // BlockCalculations divides the drain hole by OrificeDia, which relies on both
            // InputUnit values being in the same unit.
            AddInput("Orifice data", "DrainHole", "Drain hole diameter", 2, false,
                new UTLength(), LengthUnits.mm);

            // Read only when OrificeDiameterUnc is UserEntered; otherwise Fun_dia supplies the
            // orifice diameter uncertainty.
            AddInput("Orifice data", "PipeUncOrificeDia", "Uncertainty in measured orifice diameter", 0.1, false,
                new UTLength(), LengthUnits.mm);

            //Process data
            AddInput("Process data", "Viscosity", "Dynamic viscosity", 0.012, true,
                new UTViscosity(), ViscosityUnits.cP);


            //Uncertainty parameters
            AddInput("Uncertainty parameters", "Drift", 0.1, true,
                new UTFactor(), FactorUnits.PerCent);

            // BlockCalculations multiplies Drift and Computation by qm. They therefore enter the
            // budget as flow rate uncertainties with a sensitivity of 1.
            AddInput("Uncertainty parameters", "Computation", 0.01, true,
                new UTFactor(), FactorUnits.PerCent);


            //Additional discharge coefficient uncertainty
            AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true,
                new UTFactor(), FactorUnits.PerCent);

            // StrLengths, PipeCircle and Alignment are added linearly to the drain term to form
            // unc_addCd, not combined in quadrature.
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true,
                new UTFactor(), FactorUnits.PerCent);

            AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/orifice alignment", 0, true,
                new UTFactor(), FactorUnits.PerCent);

            //Inputs
            AddInput("Inputs", "NM", "Number of parallel meter", 2, false,
                new UTScalar(), ScalarUnits.Scalar);


            //Multiple run correlation coefficients 
            AddInput("Multiple run correlation coefficients", "UdisCoeff", "Discharge coefficient", 1, false,
                new UTScalar(), ScalarUnits.Scalar);

            // The default values of these seven inputs equal the fixed coefficients in MRC().
            // Switching CorrelationCoeff to UserEntered without editing them gives the same
            // result.
            AddInput("Multiple run correlation coefficients", "UorificeTD", "Orifice throat diameter", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Multiple run correlation coefficients", "Udiameter", "Pipe diameter", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Multiple run correlation coefficients", "Upressure", "Differential pressure", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Multiple run correlation coefficients", "Udensity", "Density", 1, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Multiple run correlation coefficients", "Udrift", "Drift", 0.5, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Multiple run correlation coefficients", "Ucomp", "Computation", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false,
               new UTScalar(), ScalarUnits.Scalar);
            kfactor.Description = "** Will come from Input/Output block **";
            
            // Hidden Inputs -- inputs controlled by hidden copy boss
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 0, false,
                new UTPressureU(), PressureUUnits.mbar);
            diffPressureInput.Description = "** Will come from DP block **";

            temperatureInput = AddInput("Inputs", "Temperature", 0, false,
                new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Will come from Temperature block **";

            densityInput = AddInput("Inputs", "Density", 0, false,
                new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "** Will come from Density block **";

            standardDensityInput = AddInput("Inputs", "StdDensity", "Standard density", 0, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            standardDensityInput.Description = "** Will come from Standard Density block **";

            // Used only by MultipleMeterCalculation. The single-meter standard volume budget uses
            // the absolute UStdDensity instead.
            uncertaintyRelativeStandardDensityInput = AddInput("Inputs", "URelativeStdDensity", "Relative Uncertainty in standard density", 0, false,
                new UTFactor(), FactorUnits.PerCent);
            uncertaintyRelativeStandardDensityInput.Description = "** Will come from Standard Density block **";

            // Hidden Inputs -- for inputting uncertainty input blocks
            uncertaintyDiffPressureInput = AddInput("Inputs", "UDiffPress", "Uncertainty in differential pressure", 0, false,
                new UTPressureU(), PressureUUnits.mbar);
            uncertaintyDiffPressureInput.Description = "** Will come from DP block **";

            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0, false,
                new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            uncertaintyTemperatureInput.Description = "** Will come from Temperature block **";

            uncertaintyDensityInput = AddInput("Inputs", "UDensity", "Uncertainty in density", 0, false,
                new UTDensity(), DensityUnits.Kgperm3);
            uncertaintyDensityInput.Description = "** Will come from Density block **";

            // Absolute standard density uncertainty. BlockCalculations pairs it with
            // stdDensityKfactor as divisor and with the second entry of c_qs as sensitivity.
            uncertaintyStandardDensityInput = AddInput("Inputs", "UStdDensity", "Uncertainty in standard density", 0, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            uncertaintyStandardDensityInput.Description = "** Will come from Standard Density block **";
        }

        /// <summary>
        /// No constants or intermediates are declared here; every value is either an input or is
        /// computed inside BlockCalculations.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each output reads one cell of a fresh BlockCalculations or MultipleMeterCalculation
        /// result, so reading any output reruns the whole block, including the embedded flow
        /// engine. BlockCalculations row 0 holds mass flow: expanded absolute at [0], expanded
        /// relative at [1], standard absolute at [2] and the value at [3]. Row 1 has the same
        /// layout for standard volume, and row 2 holds the component uncertainties.
        /// </summary>
        protected override void InitOutputs()
        {
            //The last part of function "AddOutput" is a lambda expression,
            //The reason that it is a lambda expression is the
            //output values change upon calculations.
            //We will have to call this parameters dynamically!

            //Main group: Outputs
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlowRate", "Mass",
            () => BlockCalculations()[0][3], true,
           new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty",
            () => BlockCalculations()[0][2], true,
           new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass",
            () => BlockCalculations()[0][0], true,
           new UTMassPerTime(), MassPerTimeUnits.KgPers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass",
            () => BlockCalculations()[0][1], true,
           new UTFactor(), FactorUnits.PerCent)

            });

            // Standard volume flow reads row 1 of BlockCalculations, laid out like the mass row.
            // The table builders include it only while this output is active.
            var stdMassOutputOutput = AddOutput("Outputs", "StdFlowRate", "Standard volume",
            () => BlockCalculations()[1][3], true,
           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = stdMassOutputOutput,
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty",
            () => BlockCalculations()[1][2], true,
           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),


                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume",
            () => BlockCalculations()[1][0], true,
           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),


                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume",
            () => BlockCalculations()[1][1], true,
           new UTFactor(), FactorUnits.PerCent)


            });

            // Component outputs read row 2 in order: drain term, additional Cd uncertainty, U_Cd,
            // orifice and pipe diameter uncertainties, then drift and computation in flow units.
            // UpdateInputTable reads several of these back through GetOutput.
            AddOutput("Outputs", "UDrain", "Uncertainty in drain hole",
                () => BlockCalculations()[2][0], true,
               new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "UAddCd", "Additional discharge coefficient uncertainty",
                () => BlockCalculations()[2][1], true,
               new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "UCd", "Uncertainty in discharge coefficient",
                () => BlockCalculations()[2][2], true,
               new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Outputs", "UOrifice", "Uncertainty in expansibility factor",
                () => BlockCalculations()[2][3], true,
               new UTLength(), LengthUnits.m);

            AddOutput("Outputs", "UPipe", "Uncertainty in expansibility factor",
                () => BlockCalculations()[2][4], true,
               new UTLength(), LengthUnits.m);

            AddOutput("Outputs", "UDrift", "Drift",
                () => BlockCalculations()[2][5], true,
               new UTDensity(), DensityUnits.Kgperm3);

            AddOutput("Outputs", "UComp", "Computation uncertainty",
                () => BlockCalculations()[2][6], true,
               new UTDensity(), DensityUnits.Kgperm3);

            //Multiple group: Outputs
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassFlowRateMM", "Mass",
            () => MultipleMeterCalculation()[0][0], true,
           new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsUncMM", "Mass",
            () => MultipleMeterCalculation()[0][1], true,
           new UTMassPerTime(), MassPerTimeUnits.KgPers),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelUncMM", "Mass",
            () => MultipleMeterCalculation()[0][2], true,
           new UTFactor(), FactorUnits.PerCent)
            });

            // Multiple-meter groups read MultipleMeterCalculation, whose rows hold only the value,
            // expanded absolute and expanded relative uncertainty. No standard uncertainty is
            // assigned to them.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdFlowRateMM", "Standard volume",
            () => MultipleMeterCalculation()[1][0], true,
           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdExpAbsUncMM", "Standard volume",
            () => MultipleMeterCalculation()[1][1], true,
           new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdExpRelUncMM", "Standard volume",
            () => MultipleMeterCalculation()[1][2], true,
           new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Ties option groups and inputs to the options that enable them. ISO 5167 enables the
        /// tapping, drain and edition choices, AGA enables the AGA 3 version, and each UserEntered
        /// choice enables its matching entry fields.
        /// </summary>
        protected override void InitActivations()
        {
            // Define effect of options on input and output activations
            this.iso5167Option.Activates(this.GetOptionGroup("Tapp"));
            this.iso5167Option.Activates(this.GetOptionGroup("Drain"));
            this.iso5167Option.Activates(this.GetOptionGroup("5167Standard"));
            this.agaOption.Activates(this.GetOptionGroup("AGA3Version"));
            // The drain hole diameter is only needed when the BS 1042 drain term is computed.
            this.GetOptionGroup("Drain").GetOption("BS1042").Activates(this.GetInput("DrainHole"));

            this.GetOptionGroup("PipeDiameterUnc").GetOption("UserEntered").Activates(this.GetInput("PipeUncDia"));
            this.GetOptionGroup("OrificeDiameterUnc").GetOption("UserEntered").Activates(this.GetInput("PipeUncOrificeDia"));

            OptionGroup correlationCoeff = this.GetOptionGroup("CorrelationCoeff");

            // MRC() is used only by Multi_Met and the parallel-streams table, so the correlation
            // group is opened only under ParallelStreams.
            this.GetOptionGroup("StationUnc").GetOption("ParallelStreams").Activates(correlationCoeff);

            Option useUserEnteredOptionCorrelationCoeff = correlationCoeff.GetOption("UserEntered");



            // Each of the seven coefficients read by MRC() is editable only under UserEntered;
            // otherwise MRC() returns its built-in values.
            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("UdisCoeff"));
            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("UorificeTD"));
            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("Udiameter"));
            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("Upressure"));
            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("Udensity"));

            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("Udrift"));
            useUserEnteredOptionCorrelationCoeff.Activates(this.GetInput("Ucomp"));
        }

        #endregion

        #region Input/Output Table updates
        /// <summary>
        /// Builds the budget tables shown to the user. Each row lists a component's expanded
        /// uncertainty, distribution, divisor 2, standard uncertainty, sensitivity from row 3 or 4
        /// of BlockCalculations, and their product. A closing row shows the root of the summed
        /// squared products. A standard volume table is added only while StdFlowRate is active, and
        /// the list replaces InputTables.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable tableInput = CommonFunctions.CreateInputTableAndColumns();

            List<UncertaintyTable> uncTables = new List<UncertaintyTable>();

            // This one run supplies the sensitivities: results[3] is c_qm and results[4] is c_qs.
            // The uncertainties themselves are read from outputs and inputs below.
            double[][] results = BlockCalculations();

            string unitstr;

            double currentValue;

            double varianceInput = 0;

            DataRow row;

            // Unit text appended to each product cell of the mass table, since every ci·ui is a
            // mass flow contribution.
            string uUnits = $" {EnumHelper.GetDescription(MassPerTimeUnits.KgPers)}";

            varianceInput = 0;

            // set units
            unitstr = string.Format($" %");

            // Read before the branch because both layouts start with the discharge coefficient
            // row. No unit text is appended to this value.
            currentValue = (double)this.GetOutput("UCd").OutputUnit;

            #region Assign values - Mass Flow Rate
            // Single-stream layout. The else branch builds the same rows with a correlation
            // coefficient from MRC() inserted at column 2, which shifts every later column right
            // by one.
            if (!this.GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue)
            {
                row = tableInput.NewRow();
                row[0] = "U(Cd)";
                row[1] = "Discharge coefficient";
                row[2] = currentValue;
                row[3] = "Normal";
                row[4] = 2;
                // Expanded values are halved to give standard uncertainties, matching the divisor
                // 2 written in row[4]. For example, an expanded U(Cd) of 0.6 becomes 0.3, and with
                // a sensitivity of 20 it contributes 6 to the product column.
                row[5] = currentValue / 2.0;
                row[6] = results[3][4];
                row[7] = (currentValue / 2.0 * results[3][4]) + uUnits;
                tableInput.Rows.Add(row);

                // Each contribution is squared and accumulated so the closing row can show the
                // root-sum-square.
                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][4], 2);

                // set units
                unitstr = $" mm";

                // Taken in mm to match the unit text; the sensitivity is passed through the length
                // converter on the next line before pairing.
                currentValue = this.GetOutput("UOrifice").OutputUnit[LengthUnits.mm];

                // results[3] is the array BlockCalculations also stored in c_qm. Unless a later
                // run has replaced that field, this conversion also changes the sensitivities
                // Multi_Met reads.
                results[3][0] = new UTLength().Convert(results[3][0], LengthUnits.mm, LengthUnits.m);

                row = tableInput.NewRow();
                row[0] = "U(d)";
                row[1] = "Orifice diameter";
                row[2] = currentValue + unitstr;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + unitstr;
                row[6] = results[3][0];
                row[7] = (currentValue / 2.0 * results[3][0]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][0], 2);

                currentValue = this.GetOutput("UPipe").OutputUnit[LengthUnits.mm];

                // Same treatment as the orifice row, applied to the pipe diameter sensitivity in
                // results[3][1].
                results[3][1] = new UTLength().Convert(results[3][1], LengthUnits.mm, LengthUnits.m);

                row = tableInput.NewRow();
                row[0] = "U(D)";
                row[1] = "Pipe diameter";
                row[2] = currentValue + unitstr;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + unitstr;
                row[6] = results[3][1];
                row[7] = (currentValue / 2.0 * results[3][1]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][1], 2);

                unitstr = $" mbar";

                currentValue = this.uncertaintyDiffPressureInput.InputUnit[PressureUUnits.mbar];

                // The pressure sensitivity is passed through the pressure converter between mbar
                // and bar before pairing with the uncertainty read in mbar.
                results[3][2] = new UTPressureU().Convert(results[3][2], PressureUUnits.mbar, PressureUUnits.bar);

                row = tableInput.NewRow();
                row[0] = "U(Δp)";
                row[1] = "Differential pressure";
                row[2] = currentValue + unitstr;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + unitstr;
                row[6] = results[3][2];
                row[7] = (currentValue / 2.0 * results[3][2]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][2], 2);

                // set units
                unitstr = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";

                // The density uncertainty is used in the input's own unit, labelled kg/m³, without
                // conversion.
                currentValue = (double)this.uncertaintyDensityInput.InputUnit;

                row = tableInput.NewRow();
                row[0] = "U(p)";
                row[1] = "Density";
                row[2] = currentValue + unitstr;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + unitstr;
                row[6] = results[3][3];
                row[7] = (currentValue / 2.0 * results[3][3]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][3], 2);

                // set units
                currentValue = (double)this.GetOutput("UDrift").OutputUnit;

                // Drift is already a mass flow (the Drift percentage times qm), so its sensitivity
                // is 1 and its unit text is the mass flow unit.
                row = tableInput.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = currentValue + uUnits;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + uUnits;
                row[6] = 1;
                row[7] = (currentValue / 2.0) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0, 2);

                // set units
                currentValue = (double)this.GetOutput("UComp").OutputUnit;

                // Computation is handled like drift: a mass flow with sensitivity 1.
                row = tableInput.NewRow();
                row[0] = "U(comp)";
                row[1] = "Computation";
                row[2] = currentValue + uUnits;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + uUnits;
                row[6] = 1;
                row[7] = (currentValue / 2.0) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0, 2);

                // Empty separator row before the total.
                row = tableInput.NewRow();
                tableInput.Rows.Add(row);

                row = tableInput.NewRow();
                row[6] = "√Σ(ci·ui)²";
                // Root of the accumulated sum; contributions of 3 and 4 give a total of 5.
                row[7] = Math.Sqrt(varianceInput) + uUnits;
                tableInput.Rows.Add(row);

                //Set tables
                uncTables.Add(new UncertaintyTable { Name = "Mass flow rate", Table = tableInput });
            }
            #endregion
            else
            {
                // Coefficients only appear as a column here. The total row below still sums plain
                // squares without weighting them.
                double[] MRC = this.MRC();

                tableInput = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();

                row = tableInput.NewRow();
                row[0] = "U(Cd)";
                row[1] = "Discharge coefficient";
                row[2] = MRC[4];
                row[3] = currentValue;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = currentValue / 2;
                row[7] = results[3][4];
                row[8] = (currentValue / 2 * results[3][4]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][4], 2);

                // set units
                unitstr = $" mm";

                currentValue = this.GetOutput("UOrifice").OutputUnit[LengthUnits.mm];

                results[3][0] = new UTLength().Convert(results[3][0], LengthUnits.mm, LengthUnits.m);

                row = tableInput.NewRow();
                row[0] = "U(d)";
                row[1] = "Orifice diameter";
                row[2] = MRC[0];
                row[3] = currentValue + unitstr;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = (currentValue / 2.0) + unitstr;
                row[7] = results[3][0];
                row[8] = (currentValue / 2.0 * results[3][0]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][0], 2);

                currentValue = this.GetOutput("UPipe").OutputUnit[LengthUnits.mm];

                results[3][1] = new UTLength().Convert(results[3][1], LengthUnits.mm, LengthUnits.m);

                row = tableInput.NewRow();
                row[0] = "U(D)";
                row[1] = "Pipe diameter";
                row[2] = MRC[1];
                row[3] = currentValue + unitstr;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = (currentValue / 2.0) + unitstr;
                row[7] = results[3][1];
                row[8] = (currentValue / 2.0 * results[3][1]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][1], 2);

                unitstr = $" mbar";

                currentValue = this.uncertaintyDiffPressureInput.InputUnit[PressureUUnits.mbar];

                results[3][2] = new UTPressureU().Convert(results[3][2], PressureUUnits.mbar, PressureUUnits.bar);

                row = tableInput.NewRow();
                row[0] = "U(Δp)";
                row[1] = "Differential pressure";
                row[2] = MRC[2];
                row[3] = currentValue + unitstr;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = (currentValue / 2.0) + unitstr;
                row[7] = results[3][2];
                row[8] = (currentValue / 2.0 * results[3][2]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][2], 2);

                // set units
                unitstr = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";

                currentValue = (double)this.uncertaintyDensityInput.InputUnit;

                row = tableInput.NewRow();
                row[0] = "U(p)";
                row[1] = "Density";
                row[2] = MRC[3];
                row[3] = currentValue + unitstr;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = (currentValue / 2.0) + unitstr;
                row[7] = results[3][3];
                row[8] = (currentValue / 2.0 * results[3][3]) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0 *
                        results[3][3], 2);

                // set units
                currentValue = (double)this.GetOutput("UDrift").OutputUnit;

                row = tableInput.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = MRC[5];
                row[3] = currentValue + uUnits;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = (currentValue / 2.0) + uUnits;
                row[7] = 1;
                row[8] = (currentValue / 2.0) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0, 2);

                // set units
                currentValue = (double)this.GetOutput("UComp").OutputUnit;

                row = tableInput.NewRow();
                row[0] = "U(comp)";
                row[1] = "Computation";
                row[2] = MRC[6];
                row[3] = currentValue + uUnits;
                row[4] = "Normal";
                row[5] = 2;
                row[6] = (currentValue / 2.0) + uUnits;
                row[7] = 1;
                row[8] = (currentValue / 2.0) + uUnits;
                tableInput.Rows.Add(row);

                varianceInput += Math.Pow(currentValue / 2.0, 2);

                row = tableInput.NewRow();
                tableInput.Rows.Add(row);

                row = tableInput.NewRow();
                row[7] = "√Σ(ci·ui)²";
                row[8] = Math.Sqrt(varianceInput) + uUnits;
                tableInput.Rows.Add(row);

                //Set tables
                uncTables.Add(new UncertaintyTable { Name = "Mass flow rate", Table = tableInput });
            }

            #region Assign values - Standard Volume Flow Rate
            // Created unconditionally, but added to the list only when StdFlowRate is active.
            DataTable tableInput1 = CommonFunctions.CreateInputTableAndColumns();

            if (GetOutput("StdFlowRate").IsActive)
            {
                double varianceInput1 = 0;

                // The standard volume budget has two components, the expanded mass flow
                // uncertainty and the standard density uncertainty, with sensitivities c_qs[0] and
                // c_qs[1].
                currentValue = (double)this.GetOutput("MassExpAbsUnc").OutputUnit;

                // uUnits is reset for each row because the two components have different units,
                // while every product is labelled in m³/s.
                uUnits = $" {EnumHelper.GetDescription(MassPerTimeUnits.KgPers)}";

                row = tableInput1.NewRow();
                row[0] = "U(Qm)";
                row[1] = "Mass flow rate";
                row[2] = currentValue + uUnits;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + uUnits;
                row[6] = results[4][0];
                row[7] = (results[4][0] * (currentValue / 2.0)) +
                        $" {EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)}";

                tableInput1.Rows.Add(row);

                varianceInput1 += Math.Pow(results[4][0] *
                        (currentValue / 2.0), 2);

                currentValue = (double)this.uncertaintyStandardDensityInput.InputUnit;

                uUnits = $" {EnumHelper.GetDescription(StandardDensityUnits.Kgperm3)}";

                row = tableInput1.NewRow();
                row[0] = "U(pstd)";
                row[1] = "Standard density";
                row[2] = currentValue + uUnits;
                row[3] = "Normal";
                row[4] = 2;
                row[5] = (currentValue / 2.0) + uUnits;
                row[6] = results[4][1];
                row[7] = (results[4][1] * (currentValue / 2.0)) +
                        $" {EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)}";

                tableInput1.Rows.Add(row);

                varianceInput1 += Math.Pow(results[4][1] *
                        (currentValue / 2.0), 2);

                row = tableInput1.NewRow();
                tableInput1.Rows.Add(row);

                row = tableInput1.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(varianceInput1) + $" {EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)}";
                tableInput1.Rows.Add(row);

                //Set tables
                uncTables.Add(new UncertaintyTable { Name = "Standard volume flow rate", Table = tableInput1 });
            }

            #endregion

            #region Assign Values
            // The whole list is replaced, so a table omitted on this run, such as the standard
            // volume one, disappears from the display.
            this.InputTables = uncTables;
            #endregion
        }

        /// <summary>
        /// Builds the summary table. Mass flow is shown in g/s and standard volume flow in l/s, the
        /// latter only while StdFlowRate is active. Each value is converted by indexing its
        /// OutputUnit with the display unit and suffixed with that unit's description.
        /// </summary>
        private void UpdateOutputTable()
        {
            // going to need a get on the description
            string str = EnumHelper.GetDescription(MassPerTimeUnits.gPers);

            // generates rows
            DataTable tableOutput = CommonFunctions.CreateOutputTableAndColumns();

            DataRow row = tableOutput.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = $"{this.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.gPers]} {str}";
            row[3] = $"{this.GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.gPers]} {str}";
            row[4] = "Normal";
            // This column shows kfactor, while the rows of the input budget always show a divisor
            // of 2.
            row[5] = (double)kfactor.InputUnit;
            row[6] = $"{this.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.gPers]} {str}";
            row[7] = $"{this.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            tableOutput.Rows.Add(row);

            // Outputs - Std Volume Flow Rate
            if (GetOutput("StdFlowRate").IsActive)
            {
                str = EnumHelper.GetDescription(StandardVolumePerTimeUnits.lpers);

                row = tableOutput.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                row[2] = $"{this.GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.lpers]} {str}";
                row[3] = $"{this.GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.lpers]} {str}";
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = $"{this.GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.lpers]} {str}";
                row[7] = $"{this.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
                tableOutput.Rows.Add(row);
            }

            #region Assign Values
            this.OutputTable = tableOutput;
            #endregion
        }
        #endregion//Tables

        #region Calculations
        /// <summary>
        /// Runs the selected flow engine, derives each component uncertainty and combines them into
        /// mass and standard volume results. It returns five rows: [0] mass flow and [1] standard
        /// volume, each as expanded absolute, expanded relative, standard absolute and value; [2]
        /// the component values; [3] c_qm; and [4] c_qs. As a side effect it stores m_unc_qm,
        /// PD_Div_qm and c_qm for MultipleMeterCalculation.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Passed to Fun_U_Cd and Fun_dia: 0 on the ISO 5167 path and 1 on the AGA 3 path.
            int Rf = 0;

            double D, d, Cd, B, Re, qm, qs;

            double U_Ori, U_Del, U_Cd, U_Pip, U_Dri_value, U_Com_value;

            double[] U_combin, U_combin_std, c_qs;

            // Flow computation
            if (this.iso5167Option.BoolValue)
            {
                // Options and inputs are copied into c280 before its intermediates and outputs are
                // read below.
                this.ConfigureC280();

                D = (double)this.c280.GetIntermediate("C270D").OutputUnit;
                d = (double)this.c280.GetIntermediate("C270d").OutputUnit;
                Cd = (double)this.c280.GetIntermediate("C270Cd").OutputUnit;
                B = (double)this.c280.GetIntermediate("C270Beta").OutputUnit;
                Re = (double)this.c280.GetIntermediate("C270Re").OutputUnit;
                qm = (double)this.c280.GetOutput("C270qm").OutputUnit;
                qs = (double)this.c280.GetOutput("C261QsOutput").OutputUnit;
 
            }
            else
            {// AGA3
                Rf = 1;

                // Both AGA engines are configured, then only the one matching the chosen version
                // is read.
                this.ConfigureC266AndC285();

                Calculation c = null;

                if (this.aga31992Option.BoolValue)
                {
                    c = this.c266;
                }
                else
                {
                    c = this.c285;
                }

                D = (double)c.GetIntermediate("D").OutputUnit;
                d = (double)c.GetIntermediate("d").OutputUnit;
                Cd = (double)c.GetIntermediate("Cd").OutputUnit;
                B = (double)c.GetIntermediate("B").OutputUnit;
                Re = (double)c.GetIntermediate("ReD").OutputUnit;
                qm = (double)c.GetOutput("Qm").OutputUnit;
                qs = (double)c.GetOutput("C261QsOutput").OutputUnit;  
            }

            // Calculation of drain hole uncertainty
            double unc_drain = 0;

            // The drain term applies only with the BS 1042 option. For example, a 2 mm hole in a
            // 180 mm orifice gives 0.55 × (2/180)² ≈ 6.8e-5.
            if (this.GetOptionGroup("Drain").GetOption("BS1042").BoolValue)
            {
                unc_drain = 0.55 * Math.Pow((double)this.GetInput("DrainHole").InputUnit /
                        (double)this.GetInput("OrificeDia").InputUnit, 2);
            }

            //Calculation of additional discharge coefficient
            double unc_addCd = unc_drain + (double)this.GetInput("StrLengths").InputUnit + (double)this.GetInput("PipeCircle").InputUnit + (double)this.GetInput("Alignment").InputUnit;

            // Calculation of uncertainty in discharge coefficient
            U_Cd = CommonFunctions.Fun_U_Cd(D, (Math.Round(B, 12)), Cd, unc_addCd, Re, Rf, this.o_std);

            // Calculation of uncertainty in expansibility factor
            double d_usere = (double)this.GetInput("OrificeDia").InputUnit;
            // These raw input diameters feed Fun_dia for the default diameter uncertainties; they
            // are not the D and d read from the engine above.
            double D_usere = (double)this.GetInput("PipeDia").InputUnit;

            U_Ori = 0;//for unc_Oridia

            U_Pip = 0;//for unc_Pipedia

            // Each diameter uncertainty is either the user entry or the matching element of
            // Fun_dia: [0] for the orifice, [1] for the pipe.
            if (this.GetOptionGroup("OrificeDiameterUnc").GetOption("UserEntered").BoolValue)
            {
                U_Ori = (double)this.GetInput("PipeUncOrificeDia").InputUnit;
            }
            else
            {
                U_Ori = CommonFunctions.Fun_dia(d_usere, D_usere, Rf, this.o_std)[0];
            }

            if (this.GetOptionGroup("PipeDiameterUnc").GetOption("UserEntered").BoolValue)
            {
                U_Pip = (double)this.GetInput("PipeUncDia").InputUnit;
            }
            else
            {
                U_Pip = CommonFunctions.Fun_dia(d_usere, D_usere, Rf, this.o_std)[1];
            }

            // calculation of uncertainty in drift (percentage from drift input)
            double value_U_Drift = (double)this.GetInput("Drift").InputUnit * qm;

            //Calculation of uncertainty in computation (percentage from computation input)
            double value_U_Comp = (double)this.GetInput("Computation").InputUnit * qm;

            //Calculations of Combined uncertainty and sensitivity
            this.m_unc_qm = new double[] { U_Ori, U_Pip, (double)this.uncertaintyDiffPressureInput.InputUnit, (double)this.uncertaintyDensityInput.InputUnit, U_Cd, value_U_Drift, value_U_Comp };

            // Fun_PD_Div yields one divisor per component. Fun_Comb_Unc receives them next to the
            // uncertainties, and Multi_Met later divides by them.
            this.PD_Div_qm = B301.Fun_PD_Div(this.m_unc_qm);

            // Sensitivities follow the order of m_unc_qm, so a component added to one array must
            // also be added to this one and to MRC().
            this.c_qm = Fun_Sens_Qm_5167_liq(qm, d, D, (double)this.diffPressureInput.InputUnit, (double)this.densityInput.InputUnit, Cd);

            // The first three entries of U_combin are wired in InitOutputs as expanded absolute,
            // expanded relative and standard absolute uncertainty.
            U_combin = CommonFunctions.Fun_Comb_Unc(this.m_unc_qm, this.PD_Div_qm, this.c_qm, qm, (double)this.kfactor.InputUnit);

            // The standard volume budget treats the expanded mass uncertainty and the standard
            // density uncertainty as its two components. standardKfactors fills the argument that
            // takes PD_Div_qm in the mass call, pairing kfactor with the first and
            // stdDensityKfactor with the second.
            U_combin_std = new double[] { U_combin[0], (double)this.uncertaintyStandardDensityInput.InputUnit };
            double[] standardKfactors = new double[] { (double)this.kfactor.InputUnit, this.stdDensityKfactor };

            // c_qs is derived from qm and the standard density. UpdateInputTable shows its two
            // entries against the two components.
            c_qs = B301.Sens_qs(qm, (double)this.standardDensityInput.InputUnit);

            double[] U_combin_qs = CommonFunctions.Fun_Comb_Unc(U_combin_std, standardKfactors, c_qs, qs, (double)this.kfactor.InputUnit);

            return new double[][] { new double[] { U_combin[0], U_combin[1], U_combin[2], qm }, new double[] { U_combin_qs[0], U_combin_qs[1], U_combin_qs[2], qs }, new double[] { unc_drain, unc_addCd, U_Cd, U_Ori, U_Pip, value_U_Drift, value_U_Comp }, this.c_qm, c_qs };
        }

        /// <summary>
        /// Returns correlation coefficients in m_unc_qm order. The defaults treat density and Cd as
        /// fully correlated between meters, drift as half correlated and the rest as independent.
        /// UserEntered replaces all seven at once.
        /// </summary>
        private double[] MRC()
        {
            double[] MRC = new double[] { 0, 0, 0, 1, 1, 0.5, 0 };

            if (this.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue)
            {
                MRC[4] = (double)this.GetInput("UdisCoeff").InputUnit;
                MRC[0] = (double)this.GetInput("UorificeTD").InputUnit;
                MRC[1] = (double)this.GetInput("Udiameter").InputUnit;
                MRC[2] = (double)this.GetInput("Upressure").InputUnit;
                MRC[3] = (double)this.GetInput("Udensity").InputUnit;
                MRC[5] = (double)this.GetInput("Udrift").InputUnit;
                MRC[6] = (double)this.GetInput("Ucomp").InputUnit;
            }

            return MRC;
        }

        /// <summary>
        /// Scales the single-meter mass flow by NM and combines the stored per-meter components
        /// through Multi_Met. It relies on m_unc_qm, PD_Div_qm and c_qm from the latest
        /// BlockCalculations run. It returns value, expanded absolute and expanded relative
        /// uncertainty for mass flow, and the same for standard volume.
        /// </summary>
        private double[][] MultipleMeterCalculation()
        {
            double masssrand = (double)this.GetOutput("MassFlowRate").OutputUnit;

            double stdDensity = (double)this.standardDensityInput.InputUnit;

            double uncertaintyStdDensity = (double)this.uncertaintyRelativeStandardDensityInput.InputUnit;

            // Fixed at 2 here, independent of the KFactor input.
            double k = 2;

            double NMNew = (double)this.GetInput("NM").InputUnit;
            // For example, 5 kg/s per meter with NM set to 2 gives 10 kg/s.
            masssrand = masssrand * NMNew;

            double[] MultipleMeter = this.Multi_Met(k, NMNew, this.m_unc_qm, this.PD_Div_qm, this.c_qm, this.MRC(), masssrand);

            double VC = MultipleMeter[2];
            double COND = MultipleMeter[0];
            double COMM = MultipleMeter[1];

            // Total standard volume flow is mass flow over standard density; for example, 10 kg/s
            // / 800 kg/m³ = 0.0125 m³/s.
            double stdmassrand = masssrand / stdDensity;

            // Relative uncertainties are combined in quadrature: a COMM of 0.01 and 0.002 give
            // √(0.0001 + 0.000004) ≈ 0.0102.
            double stdCOMM = Math.Sqrt(Math.Pow(COMM, 2) + Math.Pow(uncertaintyStdDensity, 2));
            double stdCOND = stdmassrand * stdCOMM;

            return new double[][] { new double[] { masssrand, COND, COMM }, new double[] { stdmassrand, stdCOND, stdCOMM } };
        }

        /// <summary>
        /// Combines per-meter components for NM meters with partial correlation. For each x =
        /// c·u/pdDiv the variance adds NM·x² + r·(NM²·x² − NM·x²), so r = 0 gives NM·x² and r = 1
        /// gives (NM·x)². With NM = 2 and x = 1, r of 0, 0.5 and 1 give 2, 3 and 4. It returns k
        /// times the root, that divided by measurerand, and the root.
        /// </summary>
        private double[] Multi_Met(double k, double NM, double[] munc, double[] pdDiv, double[] c, double[] MRC,
            double measurerand)
        {
            // munc, pdDiv, c and MRC each need at least n entries; a shorter array throws
            // IndexOutOfRangeException.
            int n = munc.Length;
            double[] c_munc_qm = new double[n];

            for (int i = 0; i < n; i++)
            {
                c_munc_qm[i] = munc[i] / pdDiv[i];
            }

            double varianceCOMM = 0;

            for (int i = 0; i < c_munc_qm.Length; i++)
            {
                varianceCOMM = varianceCOMM + NM *
                    Math.Pow(c[i] * c_munc_qm[i], 2) + MRC[i] *
                    (Math.Pow(NM * c[i] * c_munc_qm[i], 2) - NM *
                    Math.Pow(c[i] * c_munc_qm[i], 2));
            }

            double U_combiMN = Math.Sqrt(varianceCOMM);

            double COND = k * U_combiMN;

            // Relative result; a zero measurerand gives infinity or NaN.
            double COMM = COND / measurerand;

            return new double[] { COND, COMM, U_combiMN };
        }

        /// <summary>
        /// Puts both AGA 3 engines in the same state: liquid, solve for flow, pressure at P1,
        /// Newton solution, mass and standard results only, and user standard density. It then
        /// copies geometry, viscosity and process values across under the engines' own input names,
        /// which differ from this block's.
        /// </summary>
        private void ConfigureC266AndC285()
        {
            this.c266.GetOptionGroup("Fluid").GetOption("Liquid").Value = true;
            this.c266.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            this.c266.GetOptionGroup("Pressure").GetOption("P1").Value = true;
            this.c266.GetOptionGroup("SolMeth").GetOption("Newton").Value = true;
            this.c266.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            // The CalcFor options are set one by one, so Mass and Standard are switched on and the
            // other three are switched off explicitly.
            this.c266.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            this.c266.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            this.c266.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            this.c266.GetOptionGroup("CalcFor").GetOption("Energy").Value = false;
            this.c266.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;

            this.c285.GetOptionGroup("Fluid").GetOption("Liquid").Value = true;
            this.c285.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            this.c285.GetOptionGroup("Pressure").GetOption("P1").Value = true;
            this.c285.GetOptionGroup("SolMeth").GetOption("Newton").Value = true;
            this.c285.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            this.c285.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            this.c285.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            this.c285.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            this.c285.GetOptionGroup("CalcFor").GetOption("Energy").Value = false;
            this.c285.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;

            // c285 below receives exactly the same values, so the two engines differ only in their
            // own internal calculation.
            this.c266.GetInput("Dr").Value = (double)this.GetInput("PipeDia").InputUnit;
            this.c266.GetInput("Td").Value = (double)this.GetInput("PipeCalTemp").InputUnit;
            this.c266.GetInput("Omega2").Value = (double)this.GetInput("PipeTempCo").InputUnit;
            this.c266.GetInput("dr").Value = (double)this.GetInput("OrificeDia").InputUnit;
            this.c266.GetInput("td").Value = (double)this.GetInput("OrificeCalTemp").InputUnit;
            this.c266.GetInput("Omega1").Value = (double)this.GetInput("OrificeTempCo").InputUnit;
            this.c266.GetInput("u").Value = (double)this.GetInput("Viscosity").InputUnit;
            this.c266.GetInput("deltaP").Value = (double)this.diffPressureInput.InputUnit;
            this.c266.GetInput("Tf").Value = (double)this.temperatureInput.InputUnit;
            this.c266.GetInput("Ptlp").Value = (double)this.densityInput.InputUnit;
            this.c266.GetInput("Rhob").Value = (double)this.standardDensityInput.InputUnit;

            this.c285.GetInput("Dr").Value = (double)this.GetInput("PipeDia").InputUnit;
            this.c285.GetInput("Td").Value = (double)this.GetInput("PipeCalTemp").InputUnit;
            this.c285.GetInput("Omega2").Value = (double)this.GetInput("PipeTempCo").InputUnit;
            this.c285.GetInput("dr").Value = (double)this.GetInput("OrificeDia").InputUnit;
            this.c285.GetInput("td").Value = (double)this.GetInput("OrificeCalTemp").InputUnit;
            this.c285.GetInput("Omega1").Value = (double)this.GetInput("OrificeTempCo").InputUnit;
            this.c285.GetInput("u").Value = (double)this.GetInput("Viscosity").InputUnit;
            this.c285.GetInput("deltaP").Value = (double)this.diffPressureInput.InputUnit;
            this.c285.GetInput("Tf").Value = (double)this.temperatureInput.InputUnit;
            this.c285.GetInput("Ptlp").Value = (double)this.densityInput.InputUnit;
            this.c285.GetInput("Rhob").Value = (double)this.standardDensityInput.InputUnit;
        }

        /// <summary>
        /// Sets c280 to solve for liquid mass and standard flow with user-supplied line and
        /// standard density. It maps the tapping, drain and edition choices onto c280's own groups,
        /// records the edition in o_std, and copies the inputs across.
        /// </summary>
        private void ConfigureC280()
        {
            this.c280.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            this.c280.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Value = true;
            this.c280.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            this.c280.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
            this.c280.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            this.c280.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            this.c280.GetOptionGroup("CalcFor").GetOption("Energy").Value = false;
            this.c280.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;
            this.c280.GetOptionGroup("LineDen").GetOption("User").Value = true;

            if (this.GetOptionGroup("Tapp").GetOption("Flange").BoolValue)
            {
                this.c280.GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").Value = true;
            }
            else if (this.GetOptionGroup("Tapp").GetOption("DD2").BoolValue)
            {
                this.c280.GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").Value = true;
            }
            else
            {
                this.c280.GetOptionGroup("o_tappOptnGp").GetOption("CornerOptn").Value = true;
            }

            // Any drain state other than None selects BS1042Optn.
            if (this.GetOptionGroup("Drain").GetOption("None").BoolValue)
            {
                this.c280.GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn").Value = true;
            }
            else
            {
                this.c280.GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").Value = true;
            }

            if (this.GetOptionGroup("5167Standard").GetOption("91").BoolValue)
            {
                this.o_std = 0;
                this.c280.GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").Value = true;
            }
            else if (this.GetOptionGroup("5167Standard").GetOption("98").BoolValue)
            {
                this.o_std = 1;
                this.c280.GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").Value = true;
            }
            else
            {
                this.o_std = 2;
                this.c280.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").Value = true;
            }

            this.c280.GetInput("DuInput").Value = (double)this.GetInput("PipeDia").InputUnit;
            this.c280.GetInput("alphaDInput").Value = (double)this.GetInput("PipeTempCo").InputUnit;
            this.c280.GetInput("TDcInput").Value = (double)this.GetInput("PipeCalTemp").InputUnit;
            this.c280.GetInput("duInput").Value = (double)this.GetInput("OrificeDia").InputUnit;
            this.c280.GetInput("alphadInput").Value = (double)this.GetInput("OrificeTempCo").InputUnit;
            this.c280.GetInput("TdcInput").Value = (double)this.GetInput("OrificeCalTemp").InputUnit;
            // The drain hole diameter is copied whether or not BS1042 is selected.
            this.c280.GetInput("drInput").Value = (double)this.GetInput("DrainHole").InputUnit;
            this.c280.GetInput("u1Input").Value = (double)this.GetInput("Viscosity").InputUnit;
            this.c280.GetInput("deltaPInput").Value = (double)this.diffPressureInput.InputUnit;
            // The same fluid temperature is passed as both T1Input and T3Input.
            this.c280.GetInput("T1Input").Value = (double)this.temperatureInput.InputUnit;
            this.c280.GetInput("T3Input").Value = (double)this.temperatureInput.InputUnit;
            this.c280.GetInput("rhoInput").Value = (double)this.densityInput.InputUnit;
            this.c280.GetInput("StandardDen").Value = (double)this.standardDensityInput.InputUnit;
        }

        /// <summary>
        /// Returns sensitivity coefficients of qm in m_unc_qm order: d, D, Δp, density and Cd, then
        /// 1 for drift and computation, which are already flow rate uncertainties. With β = d/D,
        /// the d term is qm/d·2/(1−β⁴) and the D term is qm/D·2β⁴/(1−β⁴). Δp and density each enter
        /// as qm/(2x), the derivative of a square root dependence.
        /// </summary>
        public static double[] Fun_Sens_Qm_5167_liq(
            double qm, double d, double D, double deltaP, double p, double Cd)
        {
            // Holds the diameter ratio d/D; d equal to D makes 1 − β⁴ zero and both diameter
            // sensitivities infinite.
            double U_Eps = d / D;

            double _c266Value = qm / Cd;

            // For example, qm 10 kg/s, d 0.18 m and D 0.3 m give β 0.6, β⁴ 0.1296, and 10/0.18 ×
            // 2/0.8704 ≈ 127.7.
            double c_qm_d = qm / d *
                (2 / (1 - Math.Pow(U_Eps, 4)));

            // With the same numbers, 10/0.3 × 2·0.1296/0.8704 ≈ 9.93.
            double c_qm_D = qm / D *
            (2 * Math.Pow(U_Eps, 4) /
            (1 - Math.Pow(U_Eps, 4)));

            // A zero Δp, the default of the fed input, gives an infinite or NaN coefficient; zero
            // density does the same on the next line.
            double c_qm_P1 = qm / (2 * deltaP);

            double c_qm_p = qm / (2 * p);

            return new double[] {
                c_qm_d,
                c_qm_D,
                c_qm_P1,
                c_qm_p,
                _c266Value,
                1,
                1
            };
        }
        #endregion

        #region Calculation methods and properties
        /// <summary>
        /// Write-only setter for the standard density divisor, which defaults to 2. The new value
        /// takes effect on the next BlockCalculations run.
        /// </summary>
        public double StdDensityKfactor { set => this.stdDensityKfactor = value; }
        #endregion
    }
}
