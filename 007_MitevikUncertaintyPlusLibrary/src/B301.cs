/*
 * Computes the flow rate of a gas through an orifice plate and carries the input uncertainties
 * through to the mass, standard-volume and energy flow rates, giving each a standard and an
 * expanded uncertainty. BlockCalculations is the hub. It copies this calculation's options and
 * inputs into one sub-block: c280 when ISO 5167 is selected, otherwise c266 or c285 for AGA 3. It
 * then reads back diameters, Cd, β, Re, expansibility and the three flows, and combines the
 * individual uncertainties through CommonFunctions.Fun_Comb_Unc. The mass result feeds the
 * standard-volume combination, and one of those two feeds the energy combination, depending on the
 * calorific-value basis. Each output lambda and UpdateInputTable call BlockCalculations afresh, so
 * every evaluation reconfigures and reruns the sub-block from the current inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Owns three sub-calculation blocks and drives them from its own option and input set. The
    /// block state persists between calls, and BlockCalculations overwrites the relevant options
    /// and inputs each time.
    /// </summary>
    public class B301 : UncertaintyPlus.Model.UncertaintyCalculation
    {
        public const string CalcTitle = "Flow Rate";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "23/06/2015";

        //Options
        private Option iso5167Option;

        /// <summary>
        /// Read in BlockCalculations to choose between c266 (1992 selected) and c285 (otherwise).
        /// </summary>
        private Option aga31992Option;

        /// <summary>
        /// When selected, BlockCalculations sets aga = 1, which makes Fun_U_e use the 2012
        /// coefficient.
        /// </summary>
        private Option aga32012Option;


        //Inputs
        private Input kfactor;
        /// <summary>
        /// These five inputs, plus the uncertainty fields below, are also read directly in
        /// BlockCalculations and the table builders, so they are held as fields rather than looked
        /// up by key.
        /// </summary>
        private Input pressureInput;
        private Input diffPressureInput;
        private Input temperatureInput;
        private Input densityInput;
        private Input standardDensityInput;

        /// <summary>
        /// Each of these inputs holds an expanded uncertainty. BlockCalculations and the input
        /// tables divide it by 2 to get the standard uncertainty.
        /// </summary>
        private Input uncertaintyPressureInput;
        private Input uncertaintyDiffPressureInput;
        private Input uncertaintyTemperatureInput;
        private Input uncertaintyDensityInput;
        private Input uncertaintyStandardDensityInput;


        //Intermediates
        private Option agaOption;

        //c280 block
        private C280 c280 = new C280();

        //c266 block
        private C266 c266 = new C266();

        //c285 block
        private C285 c285 = new C285();

        /// <summary>
        /// Divisor applied to the standard-density uncertainty in the standard-volume combination.
        /// The mass-flow term uses the user's coverage factor instead.
        /// </summary>
        private double stdDensityKfactor = 2;
        /// <summary>
        /// Divisor applied to the calorific-value uncertainty in the energy combination. It plays
        /// the same role as stdDensityKfactor.
        /// </summary>
        private double calorifcKfactor = 2;

        /// <summary>
        /// Registers the table-builder delegates with the base and builds both tables once.
        /// UpdateInputTable reaches BlockCalculations, which reads the option fields set in
        /// InitOptionGroups, so those must already be populated when the constructor body runs.
        /// </summary>
        public B301() : base()
        {
            UncertaintyRef = this.GetType().Name;
            this.Title = B301.CalcTitle;
            this.Revision = B301.CalcRevision;
            // The en-GB culture makes the constant parse in day/month/year order, whatever the
            // machine's culture is.
            this.LastModified = DateTime.Parse(B301.CalcLastModified, new CultureInfo("en-GB", false));

            // The base holds these delegates, so it can rebuild the tables later without knowing
            // this class.
            this.UpdateInputTablesMethod = UpdateInputTable;
            this.UpdateOutputTableMetod = UpdateOutputTable;

            // The input table is built first. Its BlockCalculations pass also configures whichever
            // sub-block the default options select.
            UpdateInputTable();
            UpdateOutputTable();

            // Runs on each sub-block once, after the initial tables have been built.
            this.c266.AllInputsToSiUnit();
            this.c280.AllInputsToSiUnit();
            this.c285.AllInputsToSiUnit();

        }

        /// <summary>
        /// Sets up seven radio groups. In each group, exactly one option is passed true as its
        /// second argument. The groups created with false as their last argument are the ones that
        /// InitActivations ties to a parent option.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Top-level choice between ISO 5167 and AGA 3. Both agaOption and iso5167Option are
            // kept as fields because BlockCalculations and InitActivations test them directly.
            OptionGroup group = base.AddOptionGroup(OptionGroupType.Radio, "Standard", "Reference", true);
            this.iso5167Option = group.AddOption("5167", true, true, "ISO 5167");
            this.agaOption = group.AddOption("AGA", false, true, "AGA 3");

            // The AGA 3 edition picks both the sub-block (c266 or c285) and the expansibility
            // coefficient in Fun_U_e.
            group = base.AddOptionGroup(OptionGroupType.Radio, "AGA3Version", "Version", false);
            this.aga31992Option = group.AddOption("92", true, true, "1992");
            this.aga32012Option = group.AddOption("12", false, true, "2012");

            // The ISO 5167 edition is forwarded to c280. Together with the Temperature group, it
            // also decides which temperature-correction options ConfigureC280 sets.
            group = base.AddOptionGroup(OptionGroupType.Radio, "5167Standard", "Version", false);
            group.AddOption("91", false, true, "1991");
            group.AddOption("98", false, true, "1998");
            group.AddOption("03", true, true, "2003");

            // The basis switches the energy sensitivities between (CV_vol, qsv) and (CV_mass, qm).
            // It also switches which calorific-value inputs the tables show.
            group = base.AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", true);
            group.AddOption("Vol", true, true, "Volume based");
            group.AddOption("Mass", false, true, "Mass based");

            // Mapped one-to-one onto c280's tapping options. The third choice, Corner, is the
            // fallback when neither of the others is selected.
            group = base.AddOptionGroup(OptionGroupType.Radio, "Tapp", "Tapping type", false);
            group.AddOption("Flange", true, true, "Flange");
            group.AddOption("DD2", false, true, "D/D2");
            group.AddOption("Corner", false, true, "Corner");

            // Selecting BS 1042 activates the DrainHole input and adds the U_drain term to the Cd
            // uncertainty.
            group = base.AddOptionGroup(OptionGroupType.Radio, "Drain", "Drain hole", false);
            group.AddOption("None", true, true, "None");
            group.AddOption("BS1042", false, true, "BS 1042");

            // Tells c280 whether the measured temperature is upstream or downstream. The
            // downstream default, P3, triggers the extra correction options in ConfigureC280.
            group = base.AddOptionGroup(OptionGroupType.Radio, "Temperature", false);
            group.AddOption("P1", false, true, "Upstream (P1)");
            group.AddOption("P3", true, true, "Downstream (P3)");
        }


        /// <summary>
        /// Defines the user-editable geometry, fluid and uncertainty inputs first, then the
        /// "Inputs" group fed from other blocks. The percent-factor inputs (Drift, Computation and
        /// the three additional Cd terms) are used as multipliers in BlockCalculations.
        /// </summary>
        protected override void InitInputs()
        {
            // Pipe diameter
            Input pipeDia = base.AddInput("Pipe data", "PipeDia",
                   "Pipe diameter (D)",
            300, true,
            new UTLength(),
            LengthUnits.mm);

            // Pipe temperature coefficient
            Input pipeTempCo = base.AddInput("Pipe data", "PipeTempCo",
                   "Pipe temperature coefficient",
            1.1E-5, true,
            new UTPerTemperature(),
            PerTemperatureUnits.Celcius);

            // Pipe calibration temperature
            Input pipeCalTemp = base.AddInput("Pipe data", "PipeCalTemp",
                   "Pipe calibration temperature",
            20, true,
            new UTTemperature(),
            TemperatureUnits.Celcius);

            // Orifice diameter
            Input orificeDia = base.AddInput("Orifice data", "OrificeDia",
                   "Orifice diameter (d)",
            180, true,
            new UTLength(),
            LengthUnits.mm);

            // Orifice temperature coefficient
            Input orificeTempCo = base.AddInput("Orifice data", "OrificeTempCo",
                   "Orifice temperature coefficient",
            1.6E-5, true,
            new UTPerTemperature(),
            PerTemperatureUnits.Celcius);

            // Orifice calibration temperature
            Input orificeCalTemp = base.AddInput("Orifice data", "OrificeCalTemp",
                   "Orifice calibration temperature",
            20, true,
            new UTTemperature(),
            TemperatureUnits.Celcius);

            // Drain hole diameter
            Input drainHoleDia = base.AddInput("Orifice data", "DrainHole",
                   "Drain hole diameter", 2, false,
            new UTLength(),
            LengthUnits.mm);

            // Dynamic viscosity
            Input viscosity = base.AddInput("Process data", "Viscosity",
                   "Dynamic viscosity",
            0.012, true,
            new UTViscosity(),
            ViscosityUnits.cP);

            // Isentropic exponent
            Input IsentEx = base.AddInput("Process data", "IsentEx",
                   "Isentropic exponent",
            1.3, true,
            new UTScalar(),
            ScalarUnits.Scalar);

            // Drift
            Input Drift = base.AddInput("Uncertainty parameters", "Drift",
                   0.1, true,
            new UTFactor(),
            FactorUnits.PerCent);

            // Computation
            Input Computation = base.AddInput("Uncertainty parameters", "Computation",
                   0.01, true,
            new UTFactor(),
            FactorUnits.PerCent);

            // Straight lengths
            Input strLengths = base.AddInput("Additional discharge coefficient uncertainty", "StrLengths",
                   "Straight lengths", 0, true,
            new UTFactor(),
            FactorUnits.PerCent);

            // Pipe circularity
            Input pipeCircle = base.AddInput("Additional discharge coefficient uncertainty", "PipeCircle",
                   "Pipe circularity", 0, true,
            new UTFactor(),
            FactorUnits.PerCent);

            // Pipe/orifice alignment
            Input alignment = base.AddInput("Additional discharge coefficient uncertainty", "Alignment",
                   "Pipe/orifice alignment", 0, true,
            new UTFactor(),
            FactorUnits.PerCent);


            // Coverage factor used to expand the combined uncertainties. It is also the divisor
            // applied to the already-expanded mass and standard-volume uncertainties when they
            // feed the next combination.
            kfactor = base.AddInput("Inputs", "KFactor", "Coverage factor (k)",
                2, false, new UTScalar(), ScalarUnits.Scalar);
            kfactor.Description = "** Will come from Input/Output block **";

            // Used as P in Fun_U_e, so Δp/P must be a ratio of like units. Both inputs share the
            // UTPressureU type.
            pressureInput = AddInput("Inputs", "Pressure",
                0, false, new UTPressureU(),
                PressureUUnits.mbar);
            pressureInput.Description = "** Will come from Pressure **";

            diffPressureInput = base.AddInput("Inputs", "DiffPressure", "Differential pressure",
                0, false, new UTPressureU(), PressureUUnits.mbar);
            diffPressureInput.Description = "** Will come from DP block **";

            temperatureInput = base.AddInput("Inputs", "Temperature", 0, false,
                new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Will come from Temperature block **";

            densityInput = AddInput("Inputs", "Density", 0, false,
                new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "** Will come from Density block **";

            // Divides the mass flow in the standard-volume sensitivities (Sens_qs). A zero here
            // makes those sensitivities infinite under double arithmetic.
            standardDensityInput = base.AddInput("Inputs", "StdDensity", "Standard density",
                0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            standardDensityInput.Description = "** Will come from Standard Density block **";

            // Only one of CVvol or CVmass enters the energy sensitivity, depending on the CalVal
            // option. Both are still copied into every sub-block.
            Input calValV = base.AddInput("Inputs", "CVvol", "Calorific Value (Volumetric)",
                0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            calValV.Description = "** Will come from CV block **";

            Input calValM = base.AddInput("Inputs", "CVmass", "Calorific Value (Mass)",
                0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            calValM.Description = "** Will come from CV block **";

            // Unlike uncertaintyDiffPressureInput and the others held as fields, this one is not
            // placed in the mass-flow uncertainty vector.
            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure",
                0, false, new UTPressureU(),
                PressureUUnits.mbar);
            uncertaintyPressureInput.Description = "** Will come from Pressure block **";

            uncertaintyDiffPressureInput = base.AddInput("Inputs", "UDiffPress", "Uncertainty in differential pressure",
                0, false, new UTPressureU(), PressureUUnits.mbar);
            uncertaintyDiffPressureInput.Description = "** Will come from DP block **";

            uncertaintyTemperatureInput = base.AddInput("Inputs", "UTemp", "Uncertainty in temperature",
                0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            uncertaintyTemperatureInput.Description = "** Will come from Temperature block **";

            uncertaintyDensityInput = AddInput("Inputs", "UDensity", "Uncertainty in density",
                0, false, new UTDensity(), DensityUnits.Kgperm3);
            uncertaintyDensityInput.Description = "** Will come from Density block **";

            uncertaintyStandardDensityInput = base.AddInput("Inputs", "UStdDensity", "Uncertainty in standard density",
                0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            uncertaintyStandardDensityInput.Description = "** Will come from Standard Density block **";

            Input uncalValV = base.AddInput("Inputs", "UVolCal", "Uncertainty in volumetric calorific value",
                0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            uncalValV.Description = "** Will come from CV block **";

            Input uncalValM = base.AddInput("Inputs", "UMassCal", "Uncertainty in mass calorific value",
                0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            uncalValM.Description = "** Will come from CV block **";

        }

        /// <summary>
        /// No constants are registered. The fixed factors live inside the static helpers and
        /// BlockCalculations.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// agaOption is assigned in InitOptionGroups, so nothing needs setting up here.
        /// </summary>
        protected override void InitIntermediates()
        {

        }
        /// <summary>
        /// Registers 20 outputs. Each one indexes the jagged array returned by BlockCalculations:
        /// row 0 is mass, row 1 standard volume, row 2 energy and row 3 the individual terms.
        /// Within a flow row, the columns are expanded absolute, expanded relative, standard
        /// absolute and the flow value.
        /// </summary>
        protected override void InitOutputs()
        {
            // Column 3 of row 0 is qm as read from the sub-block.
            base.AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[0][3], false,
            new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Column 2 is the standard absolute uncertainty returned by Fun_Comb_Unc.
            base.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false,
            new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Column 0 is the expanded absolute uncertainty. It is the value that feeds the
            // standard-volume and mass-based energy combinations.
            base.AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[0][0], false,
            new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Column 1 is the relative expanded uncertainty. It is declared as a factor and shown
            // in percent by UpdateOutputTable.
            base.AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[0][1], false,
            new UTFactor(), FactorUnits.PerCent);

            // Same column layout as the mass outputs, taken from row 1.
            base.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], false,
            new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);

            base.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false,
            new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);

            base.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], false,
            new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);

            base.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], false,
            new UTFactor(), FactorUnits.PerCent);

            // Row 2 values are scaled by 1,000,000 in BlockCalculations from MJ/s figures. The
            // relative column is left unscaled.
            base.AddOutput("Outputs", "EnergyFlowRate", "Energy", () => BlockCalculations()[2][3], false,
            new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);

            base.AddOutput("Outputs", "EnergyStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], false,
            new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);

            base.AddOutput("Outputs", "EnergyExpAbsUnc", "Energy", () => BlockCalculations()[2][0], false,
            new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);

            base.AddOutput("Outputs", "EnergyExpRelUnc", "Energy", () => BlockCalculations()[2][1], false,
            new UTFactor(), FactorUnits.PerCent);

            // Row 3 holds the individual terms in this order: U_drain, U_addCd, U_cd, U_exp,
            // U_orifice, U_pipe, U_drift, U_comp.
            base.AddOutput("Outputs", "UDrain", "Uncertainty in drain hole", () => BlockCalculations()[3][0], false,
            new UTFactor(), FactorUnits.PerCent);

            base.AddOutput("Outputs", "UAddCd", "Additional discharge coefficient uncertainty", () => BlockCalculations()[3][1], false,
            new UTFactor(), FactorUnits.PerCent);

            // U_cd is an absolute uncertainty in Cd (it is already multiplied by Cd), hence the
            // scalar unit rather than a percent factor.
            base.AddOutput("Outputs", "UCd", "Uncertainty in discharge coefficient", () => BlockCalculations()[3][2], false,
            new UTScalar(), ScalarUnits.Scalar);

            base.AddOutput("Outputs", "UExp", "Uncertainty in expansibility factor", () => BlockCalculations()[3][3], false,
            new UTScalar(), ScalarUnits.Scalar);

            // U_orifice and U_pipe are fixed fractions of the diameters. UpdateInputTable reads
            // them back in millimetres.
            base.AddOutput("Outputs", "UOrifice", "Uncertainty in expansibility factor", () => BlockCalculations()[3][4], false,
            new UTLength(), LengthUnits.m);

            base.AddOutput("Outputs", "UPipe", "Uncertainty in expansibility factor", () => BlockCalculations()[3][5], false,
            new UTLength(), LengthUnits.m);

            // U_drift and U_comp are factor × qm, so their values are mass flows.
            base.AddOutput("Outputs", "UDrift", "Drift", () => BlockCalculations()[3][6], false,
            new UTDensity(), DensityUnits.Kgperm3);

            base.AddOutput("Outputs", "UComp", "Computation uncertainty", () => BlockCalculations()[3][7], false,
            new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Wires the visibility rules. The ISO option controls the four groups that only c280
        /// consumes, the AGA option controls the edition group, and the BS1042 drain choice
        /// controls the drain-hole diameter input.
        /// </summary>
        protected override void InitActivations()
        {
            this.iso5167Option.Activates(base.GetOptionGroup("Tapp"));
            this.iso5167Option.Activates(base.GetOptionGroup("Drain"));
            this.iso5167Option.Activates(base.GetOptionGroup("Temperature"));
            this.iso5167Option.Activates(base.GetOptionGroup("5167Standard"));

            this.agaOption.Activates(base.GetOptionGroup("AGA3Version"));

            // DrainHole is created with false and depends on this option. The same option gates
            // U_drain in BlockCalculations.
            base.GetOptionGroup("Drain").GetOption("BS1042").Activates(base.GetInput("DrainHole"));

        }

        /// <summary>
        /// Runs the selected sub-block and combines the uncertainties. Rows 0–3 feed the outputs.
        /// Rows 4–6 are the sensitivity vectors for mass, standard volume and energy, which
        /// UpdateInputTable reuses.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // standard is 0 for ISO 5167 and 1 for AGA 3. aga is 0 for 1992 and 1 for 2012. These
            // codes are what Fun_U_Cd and Fun_U_e branch on.
            int aga = 0, standard = 0;

            //General outputs
            Double diameterD, orificeD, cd, Beta, Re, Y1, qm, qsv, qe;

            // ISO path. c280 exposes its quantities under C270- and C261-prefixed keys, whereas
            // the AGA blocks use shorter keys.
            if (iso5167Option.BoolValue == true)
            {
                // The configuration must precede the reads below, because the values returned
                // depend on the options and inputs written there.
                ConfigureC280();

                diameterD = (double)c280.GetIntermediate("C270D").OutputUnit;
                orificeD = (double)c280.GetIntermediate("C270d").OutputUnit;
                cd = (double)c280.GetIntermediate("C270Cd").OutputUnit;
                Beta = (double)c280.GetIntermediate("C270Beta").OutputUnit;
                Re = (double)c280.GetIntermediate("C270Re").OutputUnit;
                Y1 = (double)c280.GetIntermediate("C270E1").OutputUnit;
                qm = (double)c280.GetOutput("C270qm").OutputUnit;
                qsv = (double)c280.GetOutput("C261QsOutput").OutputUnit;
                // Energy flow is read explicitly in MJ/s. The 1,000,000 factor in the return
                // statement depends on that unit.
                qe = c280.GetOutput("C261QeOutput").OutputUnit[EnergyPerTimeUnits.MJpers];
            }
            else
            {
                // AGA path. Both AGA blocks are configured, but only the one matching the selected
                // edition is read.
                standard = 1;
                if (aga32012Option.BoolValue == true)
                    aga = 1;
                // ConfigureC266AndC285 writes the same settings into c266 and c285, so switching
                // editions needs no extra setup.
                ConfigureC266AndC285();

                // Both blocks are reached through the common Calculation type, so the reads below
                // work for either block. Example: with 2012 selected, aga31992Option is false and
                // c285 is used.
                Calculation c = (aga31992Option.BoolValue == true) ? (Calculation)c266 : c285;

                // The AGA blocks name β "B" and the Reynolds number "ReD". The values fill the
                // same locals as the ISO path.
                diameterD = (double)c.GetIntermediate("D").OutputUnit;
                orificeD = (double)c.GetIntermediate("d").OutputUnit;
                cd = (double)c.GetIntermediate("Cd").OutputUnit;
                Beta = (double)c.GetIntermediate("B").OutputUnit;
                Re = (double)c.GetIntermediate("ReD").OutputUnit;
                Y1 = (double)c.GetIntermediate("Y1").OutputUnit;
                qm = (double)c.GetOutput("Qm").OutputUnit;
                qsv = (double)c.GetOutput("C261QsOutput").OutputUnit;
                qe = c.GetOutput("C261QeOutput").OutputUnit[EnergyPerTimeUnits.MJpers];

            }

            //Uncertainties from B301
            Double U_drain = 0, U_addCd, U_cd, U_exp, U_orifice, U_pipe, U_drift, U_comp;
            // U_drain = 0.55·(drain/orifice)², a pure ratio because both diameters share a unit.
            // Example: 2 mm over 180 mm gives 0.55 × 0.0001235 ≈ 0.000068.
            if (base.GetOptionGroup("Drain").GetOption("BS1042").BoolValue)
                U_drain = 0.55 * Math.Pow((double)base.GetInput("DrainHole").InputUnit / (double)base.GetInput("OrificeDia").InputUnit, 2);
            // The additional Cd uncertainty is a plain sum of relative terms. Fun_U_Cd later
            // multiplies it by Cd.
            U_addCd = U_drain
                    + (double)base.GetInput("StrLengths").InputUnit
                    + (double)base.GetInput("PipeCircle").InputUnit
                    + (double)base.GetInput("Alignment").InputUnit;

            // β is rounded to 12 decimals so that floating-point noise from the block cannot push
            // a value such as 0.6 across one of Fun_U_Cd's band edges.
            U_cd = Fun_U_Cd(diameterD, Math.Round(Beta, 12), cd, U_addCd, Re, standard);
            // The pressure and differential pressure come straight from the inputs, not from the
            // sub-block.
            U_exp = Fun_U_e((double)pressureInput.InputUnit, (double)diffPressureInput.InputUnit, Y1, (double)base.GetInput("IsentEx").InputUnit, standard, aga);
            // 0.07 % of the orifice diameter. For example, 180 mm gives 0.126 mm.
            U_orifice = 0.0007 * (double)base.GetInput("OrificeDia").InputUnit;
            // 0.4 % of the pipe diameter. For example, 300 mm gives 1.2 mm.
            U_pipe = 0.004 * (double)base.GetInput("PipeDia").InputUnit;

            // The percent factors turn into absolute mass-flow terms. This is why their
            // sensitivities in Fun_Sens_Qm_5167 are 1.
            U_drift = (double)base.GetInput("Drift").InputUnit * qm;
            U_comp = (double)base.GetInput("Computation").InputUnit * qm;

            // The order here must match the order of the coefficients from Fun_Sens_Qm_5167: d, D,
            // Δp, ρ, Cd, ε, drift, computation. Fun_Comb_Unc pairs the two arrays by index.
            double[] munc = { U_orifice, U_pipe, (double)uncertaintyDiffPressureInput.InputUnit, (double)uncertaintyDensityInput.InputUnit, U_cd, U_exp, U_drift, U_comp };
            // One divisor per entry, all 2, so every term above is treated as an expanded
            // uncertainty at k = 2.
            Double[] PD = Fun_PD_Div(munc);
            // The ISO-named sensitivity set is used for both standards.
            Double[] SENS = Fun_Sens_Qm_5167(qm, orificeD, diameterD, (double)diffPressureInput.InputUnit, (double)densityInput.InputUnit, cd, Y1);
            // Element 0 of the result is the expanded absolute uncertainty, 1 the relative, and 2
            // the standard absolute, as the output mapping in InitOutputs reads them.
            Double[] U_res_qm = CommonFunctions.Fun_Comb_Unc(munc, PD, SENS, qm, (double)kfactor.InputUnit);

            // The expanded mass uncertainty carries the user's k. It is therefore divided by
            // kfactor here, while the standard-density term is divided by stdDensityKfactor.
            double[] muncqs = { U_res_qm[0], (double)uncertaintyStandardDensityInput.InputUnit };
            double[] PDqs = { (double)kfactor.InputUnit, stdDensityKfactor };
            // qs = qm/ρs. For example, qm = 10 and ρs = 0.8 give the sensitivities 1.25 and
            // 15.625.
            Double[] SENSqs = Sens_qs(qm, (double)standardDensityInput.InputUnit);
            Double[] U_res_qsv = CommonFunctions.Fun_Comb_Unc(muncqs, PDqs, SENSqs, qsv, (double)kfactor.InputUnit);

            Double[] U_res_qe;
            double[] SENSqem;
            // The energy is CV × flow. On the volume basis, the flow is the standard volume flow
            // and the energy uncertainty builds on U_res_qsv. On the mass basis, the flow is qm
            // and it builds on U_res_qm.
            if (base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                // The calorific-value uncertainty is read in MJ/m³, matching the MJ/s energy flow
                // qe passed as the reference value.
                Double[] mnuncqem = { U_res_qsv[0], base.GetInput("UVolCal").InputUnit[EnergyPerStandardVolumeUnits.MJperm3] };
                double[] PDqem = { (double)kfactor.InputUnit, calorifcKfactor };
                // Each sensitivity of a product is the other factor: ∂qe/∂qsv = CV, and ∂qe/∂CV =
                // qsv.
                SENSqem = new double[] { base.GetInput("CVvol").InputUnit[EnergyPerStandardVolumeUnits.MJperm3], qsv };
                U_res_qe = CommonFunctions.Fun_Comb_Unc(mnuncqem, PDqem, SENSqem, qe, (double)kfactor.InputUnit);
            }
            else
            {
                // Mass basis: the expanded mass uncertainty replaces the standard-volume one.
                Double[] mnuncqem = { U_res_qm[0], base.GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg] };
                double[] PDqem = { (double)kfactor.InputUnit, calorifcKfactor };
                // Same product rule with CV_mass and qm.
                SENSqem = new double[] { base.GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg], qm };
                U_res_qe = CommonFunctions.Fun_Comb_Unc(mnuncqem, PDqem, SENSqem, qe, (double)kfactor.InputUnit);
            }

            // The energy values, worked out in MJ/s, are multiplied by 1,000,000 to give J/s. The
            // relative term [1] is a ratio and stays unscaled.
            return new double[][]
            {
                new double[] {U_res_qm[0],U_res_qm[1],U_res_qm[2],qm},
                new double[] {U_res_qsv[0],U_res_qsv[1],U_res_qsv[2],qsv},
                new double[] {U_res_qe[0]*1000000,U_res_qe[1],U_res_qe[2]*1000000,qe*1000000},
                new double[] {U_drain,U_addCd,U_cd,U_exp,U_orifice,U_pipe,U_drift,U_comp},
                SENS,SENSqs,SENSqem
            };


        }


        /// <summary>
        /// Writes the fixed gas-flow settings into both AGA blocks, then copies the same geometry,
        /// fluid and measurement values into each. Only the calorific-value basis depends on this
        /// calculation's options. The tapping, drain, temperature-position and edition options
        /// apply to c280 only and are not forwarded here.
        /// </summary>
        private void ConfigureC266AndC285()
        {
            #region Configuring c266 and c285
            //Gas optn
            (c266.GetOptionGroup("Fluid").GetOption("Gas") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("Fluid").GetOption("Gas") as Option).Value = (bool?)true;

            //Solve for flow
            (c266.GetOptionGroup("SolveFor").GetOption("Flow") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("SolveFor").GetOption("Flow") as Option).Value = (bool?)true;

            //Pressure
            (c266.GetOptionGroup("Pressure").GetOption("P1") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("Pressure").GetOption("P1") as Option).Value = (bool?)true;

            //Method
            (c266.GetOptionGroup("Method").GetOption("FromDen") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("Method").GetOption("FromDen") as Option).Value = (bool?)true;

            //Sol Method
            (c266.GetOptionGroup("SolMeth").GetOption("Newton") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("SolMeth").GetOption("Newton") as Option).Value = (bool?)true;

            //CalcFor
            (c266.GetOptionGroup("CalcFor").GetOption("Mass") as Option).Value = (bool?)true;
            (c266.GetOptionGroup("CalcFor").GetOption("Observed") as Option).Value = (bool?)false;
            (c266.GetOptionGroup("CalcFor").GetOption("Standard") as Option).Value = (bool?)true;
            (c266.GetOptionGroup("CalcFor").GetOption("Normal") as Option).Value = (bool?)false;
            (c266.GetOptionGroup("CalcFor").GetOption("Energy") as Option).Value = (bool?)true;

            (c285.GetOptionGroup("CalcFor").GetOption("Mass") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("CalcFor").GetOption("Observed") as Option).Value = (bool?)false;
            (c285.GetOptionGroup("CalcFor").GetOption("Standard") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("CalcFor").GetOption("Normal") as Option).Value = (bool?)false;
            (c285.GetOptionGroup("CalcFor").GetOption("Energy") as Option).Value = (bool?)true;

            //StdDenOptnGp
            (c266.GetOptionGroup("StdDenOptnGp").GetOption("User") as Option).Value = (bool?)true;
            (c285.GetOptionGroup("StdDenOptnGp").GetOption("User") as Option).Value = (bool?)true;

            //All calVals
            if (base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                (c266.GetOptionGroup("CalVal").GetOption("VolBOptn") as Option).Value = (bool?)true;
                (c285.GetOptionGroup("CalVal").GetOption("VolBOptn") as Option).Value = (bool?)true;
            }
            else
            {
                (c266.GetOptionGroup("CalVal").GetOption("MassBOptn") as Option).Value = (bool?)true;
                (c285.GetOptionGroup("CalVal").GetOption("MassBOptn") as Option).Value = (bool?)true;
            }

            //c266 inputs
            (c266.GetInput("Dr") as Input).Value = (double)base.GetInput("PipeDia").InputUnit;
            (c266.GetInput("Td") as Input).Value = (double)base.GetInput("PipeCalTemp").InputUnit;
            (c266.GetInput("Omega2") as Input).Value = (double)base.GetInput("PipeTempCo").InputUnit;
            (c266.GetInput("dr") as Input).Value = (double)base.GetInput("OrificeDia").InputUnit;
            (c266.GetInput("td") as Input).Value = (double)base.GetInput("OrificeCalTemp").InputUnit;
            (c266.GetInput("Omega1") as Input).Value = (double)base.GetInput("OrificeTempCo").InputUnit;
            (c266.GetInput("u") as Input).Value = (double)base.GetInput("Viscosity").InputUnit;
            (c266.GetInput("deltaP") as Input).Value = (double)diffPressureInput.InputUnit;
            (c266.GetInput("Tf") as Input).Value = (double)temperatureInput.InputUnit;
            (c266.GetInput("Pfl") as Input).Value = (double)pressureInput.InputUnit;
            (c266.GetInput("Ptlp") as Input).Value = (double)densityInput.InputUnit;
            (c266.GetInput("k") as Input).Value = (double)base.GetInput("IsentEx").InputUnit;
            (c266.GetInput("Rhob") as Input).Value = (double)standardDensityInput.InputUnit;
            (c266.GetInput("CVvolInput") as Input).Value = (double)base.GetInput("CVvol").InputUnit;
            (c266.GetInput("CVmassInput") as Input).Value = (double)base.GetInput("CVmass").InputUnit;

            //c285 inputs
            (c285.GetInput("Dr") as Input).Value = (double)base.GetInput("PipeDia").InputUnit;
            (c285.GetInput("Td") as Input).Value = (double)base.GetInput("PipeCalTemp").InputUnit;
            (c285.GetInput("Omega2") as Input).Value = (double)base.GetInput("PipeTempCo").InputUnit;
            (c285.GetInput("dr") as Input).Value = (double)base.GetInput("OrificeDia").InputUnit;
            (c285.GetInput("td") as Input).Value = (double)base.GetInput("OrificeCalTemp").InputUnit;
            (c285.GetInput("Omega1") as Input).Value = (double)base.GetInput("OrificeTempCo").InputUnit;
            (c285.GetInput("u") as Input).Value = (double)base.GetInput("Viscosity").InputUnit;
            (c285.GetInput("deltaP") as Input).Value = (double)diffPressureInput.InputUnit;
            (c285.GetInput("Tf") as Input).Value = (double)temperatureInput.InputUnit;
            (c285.GetInput("Pfl") as Input).Value = (double)pressureInput.InputUnit;
            (c285.GetInput("Ptlp") as Input).Value = (double)densityInput.InputUnit;
            (c285.GetInput("k") as Input).Value = (double)base.GetInput("IsentEx").InputUnit;
            (c285.GetInput("Rhob") as Input).Value = (double)standardDensityInput.InputUnit;
            (c285.GetInput("CVvolInput") as Input).Value = (double)base.GetInput("CVvol").InputUnit;
            (c285.GetInput("CVmassInput") as Input).Value = (double)base.GetInput("CVmass").InputUnit;
            #endregion
        }

        /// <summary>
        /// Writes the ISO settings into c280: fixed choices for solving for flow, gas, density
        /// method and the flows to compute, followed by options that mirror this calculation's
        /// radio groups. Each mirrored group sets only the c280 option for the current choice.
        /// </summary>
        private void ConfigureC280()
        {
            #region Configuring c280
            //Solve for flow
            (c280.GetOptionGroup("SolveFor").GetOption("Flow") as Option).Value = (bool?)true;

            //Gas optn
            (c280.GetOptionGroup("o_flOptnGp").GetOption("GasOptn") as Option).Value = (bool?)true;
            (this.c280.GetOptionGroup("CalcFor").GetOption("Mass") as Option).Value = (bool?)true;
            (this.c280.GetOptionGroup("CalcFor").GetOption("Observed") as Option).Value = (bool?)false;
            (this.c280.GetOptionGroup("CalcFor").GetOption("Standard") as Option).Value = (bool?)true;
            (this.c280.GetOptionGroup("CalcFor").GetOption("Normal") as Option).Value = (bool?)false;
            (this.c280.GetOptionGroup("CalcFor").GetOption("Energy") as Option).Value = (bool?)true;

            (c280.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn") as Option).Value = (bool?)true;
            (c280.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") as Option).Value = (bool?)true;
            (c280.GetOptionGroup("MethOptnGp").GetOption("DensityOptn") as Option).Value = (bool?)true;
            (c280.GetOptionGroup("StdDenOptnGp").GetOption("User") as Option).Value = (bool?)true;

            // With the 2003 edition and a downstream temperature, both the isenthalpic and the
            // Joule–Thomson calculation options are set. With another edition and a downstream
            // temperature, only the isentropic option is set. An upstream (P1) temperature sets
            // neither.
            if (base.GetOptionGroup("5167Standard").GetOption("03").BoolValue && base.GetOptionGroup("Temperature").GetOption("P3").BoolValue)
            {
                (c280.GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn") as Option).Value = (bool?)true;
                (c280.GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn") as Option).Value = (bool?)true;
            }
            else if (base.GetOptionGroup("5167Standard").GetOption("03").BoolValue == false && base.GetOptionGroup("Temperature").GetOption("P3").BoolValue)
            {
                (c280.GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn") as Option).Value = (bool?)true;
            }

            // Mirrors the CalVal basis, matching the basis BlockCalculations uses for the energy
            // sensitivities.
            if (base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                (c280.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") as Option).Value = (bool?)true;
            }
            else
            {
                (c280.GetOptionGroup("CalValOptnGp").GetOption("MassBOptn") as Option).Value = (bool?)true;
            }

            // Flange and D/D2 are tested explicitly. Any other state maps to Corner.
            if (base.GetOptionGroup("Tapp").GetOption("Flange").BoolValue)
            {
                (c280.GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn") as Option).Value = (bool?)true;
            }
            else if (base.GetOptionGroup("Tapp").GetOption("DD2").BoolValue)
            {
                (c280.GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn") as Option).Value = (bool?)true;
            }
            else
            {
                (c280.GetOptionGroup("o_tappOptnGp").GetOption("CornerOptn") as Option).Value = (bool?)true;
            }

            // Drain holes have two states: None, and otherwise BS 1042.
            if (base.GetOptionGroup("Drain").GetOption("None").BoolValue)
            {
                (c280.GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn") as Option).Value = (bool?)true;
            }
            else
            {
                (c280.GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn") as Option).Value = (bool?)true;
            }

            // The single measured temperature is copied into both T1Input and T3Input below. This
            // option is what marks it as upstream or downstream for c280.
            if (base.GetOptionGroup("Temperature").GetOption("P1").BoolValue)
            {
                (c280.GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn") as Option).Value = (bool?)true;
            }
            else
            {
                (c280.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn") as Option).Value = (bool?)true;
            }

            // The 1991 and 1998 editions are tested explicitly. Any other state maps to 2003,
            // matching the group's default.
            if (base.GetOptionGroup("5167Standard").GetOption("91").BoolValue)
            {
                (c280.GetOptionGroup("o_StdOptnGp").GetOption("1991Optn") as Option).Value = (bool?)true;
            }
            else if (base.GetOptionGroup("5167Standard").GetOption("98").BoolValue)
            {
                (c280.GetOptionGroup("o_StdOptnGp").GetOption("1998Optn") as Option).Value = (bool?)true;
            }
            else
            {
                (c280.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn") as Option).Value = (bool?)true;
            }

            //Inputs
            (c280.GetInput("DuInput") as Input).Value = (double)base.GetInput("PipeDia").InputUnit;
            (c280.GetInput("alphaDInput") as Input).Value = (double)base.GetInput("PipeTempCo").InputUnit;
            (c280.GetInput("TDcInput") as Input).Value = (double)base.GetInput("PipeCalTemp").InputUnit;
            (c280.GetInput("duInput") as Input).Value = (double)base.GetInput("OrificeDia").InputUnit;
            (c280.GetInput("alphadInput") as Input).Value = (double)base.GetInput("OrificeTempCo").InputUnit;
            (c280.GetInput("TdcInput") as Input).Value = (double)base.GetInput("OrificeCalTemp").InputUnit;
            (c280.GetInput("drInput") as Input).Value = (double)base.GetInput("DrainHole").InputUnit;
            (c280.GetInput("u1Input") as Input).Value = (double)base.GetInput("Viscosity").InputUnit;
            (c280.GetInput("deltaPInput") as Input).Value = (double)diffPressureInput.InputUnit;
            (c280.GetInput("T1Input") as Input).Value = (double)temperatureInput.InputUnit;
            (c280.GetInput("T3Input") as Input).Value = (double)temperatureInput.InputUnit;
            (c280.GetInput("P1Input") as Input).Value = (double)pressureInput.InputUnit;
            (c280.GetInput("rhoInput") as Input).Value = (double)densityInput.InputUnit;
            (c280.GetInput("kInput") as Input).Value = (double)base.GetInput("IsentEx").InputUnit;
            (c280.GetInput("StandardDen") as Input).Value = (double)standardDensityInput.InputUnit;
            (c280.GetInput("CVvolInput") as Input).Value = (double)base.GetInput("CVvol").InputUnit;
            (c280.GetInput("CVmassInput") as Input).Value = (double)base.GetInput("CVmass").InputUnit;
            #endregion
        }

        /// <summary>
        /// Builds three budget tables (mass, standard volume, energy). Each row gives a symbol,
        /// name, expanded U, distribution, divisor 2, standard u = U/2, sensitivity c and
        /// contribution c·u. A final row holds √Σ(c·u)². It uses its own BlockCalculations result
        /// for the sensitivities and reads the output values for U.
        /// </summary>
        private void UpdateInputTable()
        {

            // The columns are addressed by index below, 0 to 7, so the column layout from
            // CreateInputTableAndColumns must stay in that order.
            DataTable DTqm = CommonFunctions.CreateInputTableAndColumns();

            // Rows 4, 5 and 6 are the sensitivity vectors. Rows 4 and 5 are rescaled in place
            // below, which affects only this local copy.
            double[][] BC = BlockCalculations();

            DataRow dr;


            // Running sum of squared contributions. It is reset to 0 before each of the other two
            // tables.
            Double DIQmSQrt = 0;

            Double U;
            string Symbol;
            // The mass-flow unit label is appended to every contribution in the mass table.
            string Units = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers)); ;

            //Offset file if Bs drain hole 
            if (base.GetOptionGroup("Drain").GetOption("BS1042").BoolValue)
            {
                // The drain term is shown in percent with sensitivity 1, so its contribution is
                // U/2.
                Symbol = string.Format(" %");
                U = base.GetOutput("UDrain").OutputUnit[FactorUnits.PerCent];

                dr = DTqm.NewRow();
                dr[0] = "U(drain)";
                dr[1] = "Drain hole";
                dr[2] = U.ToString() + Symbol;
                dr[3] = "Normal";
                dr[4] = 2;
                dr[5] = ((U / 2)).ToString() + Symbol;
                dr[6] = 1;
                dr[7] = ((U / 2)).ToString() + Units;

                DTqm.Rows.Add(dr);

                // The sum uses BC[3][0] from the local calculation, not the percent value shown in
                // the row.
                DIQmSQrt += Math.Pow((BC[3][0] / 2), 2);

            }


            Symbol = string.Format(" %");
            // U(Cd) is absolute, so its row shows bare numbers without a unit suffix.
            U = (double)base.GetOutput("UCd").OutputUnit;


            dr = DTqm.NewRow();
            dr[0] = "U(Cd)";
            dr[1] = "Discharge coefficient";
            dr[2] = U;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = U / 2;
            // BC[4][4] is qm/Cd, the Cd sensitivity.
            dr[6] = BC[4][4];
            dr[7] = ((U / 2) * BC[4][4]).ToString() + Units;

            DTqm.Rows.Add(dr);

            // For example, U = 0.003 and c = 16.7 give a contribution of 0.0015 × 16.7 ≈ 0.025.
            DIQmSQrt += Math.Pow((U / 2) * BC[4][4], 2);

            U = (double)base.GetOutput("UExp").OutputUnit;


            dr = DTqm.NewRow();
            dr[0] = "U(ε)";
            dr[1] = "Expansibility factor";
            dr[2] = U;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = U / 2;
            dr[6] = BC[4][5];
            dr[7] = ((U / 2) * BC[4][5]).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2) * BC[4][5], 2);

            Symbol = string.Format(" mm");
            // The orifice uncertainty is read in millimetres for display.
            U = base.GetOutput("UOrifice").OutputUnit[LengthUnits.mm];
            // The length converter rescales the d sensitivity so that multiplying it by U in
            // millimetres still yields a mass flow.
            BC[4][0] = new UTLength().Convert(BC[4][0], LengthUnits.mm, LengthUnits.m);

            dr = DTqm.NewRow();
            dr[0] = "U(d)";
            dr[1] = "Orifice throat diameter";
            dr[2] = U.ToString() + Symbol;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = ((U / 2)).ToString() + Symbol;
            dr[6] = BC[4][0];
            dr[7] = ((U / 2) * BC[4][0]).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2) * BC[4][0], 2);

            // Reuses the " mm" symbol set for the orifice row.
            U = base.GetOutput("UPipe").OutputUnit[LengthUnits.mm];
            // The same rescaling is applied to the D sensitivity.
            BC[4][1] = new UTLength().Convert(BC[4][1], LengthUnits.mm, LengthUnits.m);

            dr = DTqm.NewRow();
            dr[0] = "U(D)";
            dr[1] = "Pipe diameter";
            dr[2] = U.ToString() + Symbol;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = ((U / 2)).ToString() + Symbol;
            dr[6] = BC[4][1];
            dr[7] = ((U / 2) * BC[4][1]).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2) * BC[4][1], 2);

            Symbol = string.Format(" mbar");
            // The differential-pressure uncertainty is shown in mbar.
            U = uncertaintyDiffPressureInput.InputUnit[PressureUUnits.mbar];
            // The pressure converter rescales the Δp sensitivity to match the mbar uncertainty.
            BC[4][2] = new UTPressureU().Convert(BC[4][2], PressureUUnits.mbar, PressureUUnits.Pa);

            dr = DTqm.NewRow();
            dr[0] = "U(Δp)";
            dr[1] = "Differential pressure";
            dr[2] = U.ToString() + Symbol;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = ((U / 2)).ToString() + Symbol;
            dr[6] = BC[4][2];
            dr[7] = ((U / 2) * BC[4][2]).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2) * BC[4][2], 2);

            Symbol = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            // The density uncertainty is used as read, so its sensitivity BC[4][3] needs no
            // rescaling.
            U = (double)uncertaintyDensityInput.InputUnit;

            dr = DTqm.NewRow();
            dr[0] = "U(p)";
            dr[1] = "Density";
            dr[2] = U.ToString() + Symbol;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = ((U / 2)).ToString() + Symbol;
            // BC[4][3] is qm/(2ρ).
            dr[6] = BC[4][3];
            dr[7] = ((U / 2) * BC[4][3]).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2) * BC[4][3], 2);

            // The drift output is already factor × qm, so the row uses mass-flow units and
            // sensitivity 1.
            U = (double)base.GetOutput("UDrift").OutputUnit;

            dr = DTqm.NewRow();
            dr[0] = "U(drift)";
            dr[1] = "Drift";
            dr[2] = U.ToString() + Units;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = ((U / 2)).ToString() + Units;
            // Sensitivity 1 matches the trailing 1s returned by Fun_Sens_Qm_5167.
            dr[6] = 1;
            dr[7] = ((U / 2)).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2), 2);


            U = (double)base.GetOutput("UComp").OutputUnit;

            dr = DTqm.NewRow();
            dr[0] = "U(comp)";
            dr[1] = "Computation";
            dr[2] = U.ToString() + Units;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = ((U / 2)).ToString() + Units;
            dr[6] = 1;
            dr[7] = ((U / 2)).ToString() + Units;

            DTqm.Rows.Add(dr);
            DIQmSQrt += Math.Pow((U / 2), 2);

            ////Empty row
            dr = DTqm.NewRow();
            // A blank row separates the budget from the sum row.
            DTqm.Rows.Add(dr);

            //Sum row
            dr = DTqm.NewRow();
            // Only columns 6 and 7 are filled: the formula label and the root-sum-square value.
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(DIQmSQrt).ToString() + Units;

            DTqm.Rows.Add(dr);

            #region StandardVol table creation

            // The standard-volume budget has two rows: the expanded mass uncertainty and the
            // standard-density uncertainty.
            DataTable DTqs = CommonFunctions.CreateInputTableAndColumns();

            DIQmSQrt = 0;

            // The expanded mass uncertainty is taken from the output, which reruns
            // BlockCalculations whenever the base evaluates its lambda.
            U = (double)base.GetOutput("MassExpAbsUnc").OutputUnit;
            Units = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));

            double Unc = (double)base.GetInput("UStdDensity").InputUnit;
            string Units2 = string.Format(" {0}", EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));
            string Units3 = string.Format(" {0}", EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers));

            dr = DTqs.NewRow();
            dr[0] = "U(Qm)";
            dr[1] = "Mass flow rate";
            dr[2] = U.ToString() + Units;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = (U / 2).ToString() + Units;
            // BC[5][0] = 1/ρs turns a mass-flow uncertainty into a standard-volume one, hence the
            // m³/s label in column 7.
            dr[6] = BC[5][0];
            dr[7] = (BC[5][0] * (U / 2)).ToString() + Units3;


            DTqs.Rows.Add(dr);
            DIQmSQrt += Math.Pow(BC[5][0] * (U / 2), 2);

            dr = DTqs.NewRow();
            dr[0] = "U(pstd)";
            dr[1] = "Standard density";
            dr[2] = Unc.ToString() + Units2;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = (Unc / 2).ToString() + Units2;
            // BC[5][1] = qm/ρs².
            dr[6] = BC[5][1];
            dr[7] = (BC[5][1] * (Unc / 2)).ToString() + Units3;


            DTqs.Rows.Add(dr);
            DIQmSQrt += Math.Pow(BC[5][1] * (Unc / 2), 2);

            ////Empty row
            dr = DTqs.NewRow();
            DTqs.Rows.Add(dr);

            //Sum row
            dr = DTqs.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(DIQmSQrt).ToString() + Units3;

            DTqs.Rows.Add(dr);

            #endregion

            #region Energy Flow Rate table creation

            // The energy budget has two rows: the flow uncertainty and the calorific-value
            // uncertainty. Which flow is used follows the CalVal basis.
            DataTable DTqe = CommonFunctions.CreateInputTableAndColumns();

            DIQmSQrt = 0;

            // The volume basis is the default: the standard-volume expanded uncertainty, labelled
            // U(Qsv).
            U = (double)base.GetOutput("StdExpAbsUnc").OutputUnit;
            string flowName = "U(Qsv)", flowTitle = "Standard volume flow rate";
            if (base.GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                // The volumetric calorific-value uncertainty in MJ/m³.
                Unc = base.GetInput("UVolCal").InputUnit[EnergyPerVolumeUnits.MJperm3];
                Units2 = string.Format(" {0}", EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3));
            }
            else
            {
                // Mass basis: the calorific value is in MJ/kg, and the flow row switches to the
                // expanded mass uncertainty with kg/s units.
                Unc = base.GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg];
                Units2 = string.Format(" {0}", EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));
                // Replaces the standard-volume U chosen above.
                U = (double)base.GetOutput("MassExpAbsUnc").OutputUnit;
                Units3 = Units;
                flowName = "U(Qm)";
                flowTitle = "Mass flow rate";
            }


            // The contributions are labelled MJ/s, matching the MJ/s energy flow that the BC[6]
            // sensitivities were built from.
            string Units4 = string.Format(" {0}", EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers));


            dr = DTqe.NewRow();
            dr[0] = flowName;
            dr[1] = flowTitle;
            dr[2] = U.ToString() + Units3;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] =(U / 2).ToString() + Units3; ;
            // BC[6] holds the CV value and the flow (qsv, or qm on the mass basis), which are the
            // sensitivities to the flow and to the calorific value.
            dr[6] = BC[6][0];
            dr[7] = (BC[6][0] * (U / 2)).ToString() + Units4;

            DTqe.Rows.Add(dr);

            DIQmSQrt += Math.Pow(BC[6][0] * (U / 2), 2);

            dr = DTqe.NewRow();
            dr[0] = "U(Cv)";
            dr[1] = "Calorific value";
            dr[2] = Unc.ToString() + Units2;
            dr[3] = "Normal";
            dr[4] = 2;
            dr[5] = (Unc / 2).ToString() + Units2;
            // BC[6][1] is the flow value (qsv or qm), the sensitivity to the calorific value.
            dr[6] = BC[6][1];
            dr[7] = (BC[6][1]*(Unc / 2)).ToString() + Units4;

            DTqe.Rows.Add(dr);

            DIQmSQrt += Math.Pow(BC[6][1] * (Unc / 2), 2);

            ////Empty row
            dr = DTqe.NewRow();
            DTqe.Rows.Add(dr);

            //Sum row
            dr = DTqe.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(DIQmSQrt).ToString() + Units4;

            DTqe.Rows.Add(dr);

            #endregion

            // Each table is wrapped with its display name. The order of the list set below is
            // mass, standard volume, energy.
            UncertaintyTable MassFR = new UncertaintyTable();
            UncertaintyTable stdVol = new UncertaintyTable();
            UncertaintyTable EnergyFR = new UncertaintyTable();

            MassFR.Name = "Mass flow rate";
            MassFR.Table = DTqm;
            stdVol.Name = "Standard volume flow rate";
            stdVol.Table = DTqs;
            EnergyFR.Name = "Energy flow rate";
            EnergyFR.Table = DTqe;

            // Replaces the whole list on each call instead of appending to it.
            base.InputTables = new List<UncertaintyTable> { MassFR, stdVol, EnergyFR };

        }

        /// <summary>
        /// Builds a one-row-per-flow summary: symbol, name, value, standard uncertainty,
        /// distribution, k, expanded uncertainty and relative expanded uncertainty in percent. All
        /// values come from the registered outputs.
        /// </summary>
        private void UpdateOutputTable()
        {
            string Symbol;

            // Columns are addressed by index 0 to 7, in the layout from
            // CreateOutputTableAndColumns.
            DataTable DT = CommonFunctions.CreateOutputTableAndColumns();

            //Masfflow rate row
            DataRow dr = DT.NewRow();
            // The unit label for all three mass values is taken from MassStdAbsUnc. All three mass
            // outputs are declared in kg/s.
            dr[0] = "qm";
            dr[1] = "Mass flow rate";
            dr[2] = string.Format("{0} {1}", (double)base.GetOutput("MassFlowRate").OutputUnit, EnumHelper.GetDescription(base.GetOutput("MassStdAbsUnc").Units));
            dr[3] = string.Format("{0} {1}", (double)base.GetOutput("MassStdAbsUnc").OutputUnit, EnumHelper.GetDescription(base.GetOutput("MassStdAbsUnc").Units));
            dr[4] = "Normal";
            // k is the user's coverage factor, the same one used to expand every combined
            // uncertainty.
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", (double)base.GetOutput("MassExpAbsUnc").OutputUnit, EnumHelper.GetDescription(base.GetOutput("MassStdAbsUnc").Units));
            dr[7] = (base.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");

            DT.Rows.Add(dr);

            // One symbol is shared by the three standard-volume values, all of which are declared
            // in m³/s.
            Symbol = EnumHelper.GetDescription(base.GetOutput("StdStdAbsUnc").Units);
            //Standard volume flow rate
            dr = DT.NewRow();
            dr[0] = string.Format("qs");
            dr[1] = "Standard volume flow rate";
            dr[2] = string.Format("{0} {1}", (double)base.GetOutput("StdFlowRate").OutputUnit, Symbol);
            dr[3] = string.Format("{0} {1}", (double)base.GetOutput("StdStdAbsUnc").OutputUnit, Symbol);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", (double)base.GetOutput("StdExpAbsUnc").OutputUnit, Symbol);

            dr[7] = (base.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");

            DT.Rows.Add(dr);

            // The energy values are read explicitly in MJ/hr, the unit the energy outputs are
            // declared in.
            Symbol = EnumHelper.GetDescription(base.GetOutput("EnergyFlowRate").Units);
            //energyFlowRate
            dr = DT.NewRow();
            dr[0] = "qe";
            dr[1] = "Energy flow rate";
            // The indexer converts the stored J/s value into MJ/hr for display.
            dr[2] = string.Format("{0} {1}",base.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJperhr], Symbol);
            dr[3] = string.Format("{0} {1}", base.GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], Symbol);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", base.GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], Symbol);
            dr[7] = (base.GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() +" %");

            DT.Rows.Add(dr);

            // Replaces the base's output table in one assignment.
            base.OutputTable = DT;
        }

        //Function: Uncertaitnty in Cd B301
        public static double Fun_U_Cd(double D, double B, double Cd, double U_Cdadd, double ReD, int standard) //standard: 0-5167,1-AGA3
        {
            // λ grows steeply as the Reynolds number drops below 4000. For example, ReD = 4000
            // gives 1.7895 and ReD = 40000 gives about 1.0. Only the AGA branch for β ≤ 0.175 uses
            // it.
            double lam = 1 + 0.7895 * Math.Pow((4000 / ReD), 8);

            double U_cd;
            //independ. of D
            if (standard == 0)
            {
                // The ISO bands are joined end to end. At β = 0.2 the first formula gives
                // 0.005·Cd, and at β = 0.6 the third gives about 0.005·Cd.
                if (B >= 0.1 && B < 0.2)
                {
                    // For example, β = 0.15 gives 0.01·Cd·0.55 = 0.0055·Cd.
                    U_cd = 0.01 * Cd * (0.7 - B);
                }
                else if (B >= 0.2 && B <= 0.6)
                {
                    // A flat 0.5 % of Cd across the middle band.
                    U_cd = 0.005 * Cd;
                }
                else if (B > 0.6 && B <= 0.75)
                {
                    // The value rises linearly to about 0.0075·Cd at β = 0.75.
                    U_cd = 0.01 * Cd * (1.667 * B - 0.5);
                }
                else
                {
                    // For β outside 0.1–0.75, the band term is zero, leaving only the add-ons
                    // below.
                    U_cd = 0;
                }
            }
            else
            {
                // AGA 3 uses a single polynomial above β = 0.175. For example, β = 0.5 gives 0.56
                // − 0.1275 + 0.0075 ≈ 0.440, so U_cd ≈ 0.0044·Cd.
                if (B > 0.175)
                {
                    // The β⁸ term matters only at large β. At β = 0.7 it adds about 0.11
                    // percentage points.
                    U_cd = 0.01 * Cd * (0.56 - 0.255 * B + 1.9316 * Math.Pow(B, 8));

                }
                else
                {
                    // Below β = 0.175 the percentage is scaled by Cd like above and multiplied by λ.
                    U_cd = 0.01 * Cd * (0.7 - 1.055 * B) * lam;
                }
            }

            //dependent of D
            if (D < 0.07112 && standard == 0)
            {
                // D is in metres, as in the condition, so D / 0.0254 is the diameter in inches
                // (the standard's D in mm over 25.4).
                U_cd += 0.009 * Cd * (0.75 - B) * (2.8 - (D / 0.0254));
            }

            // An extra 0.5 % of Cd is added whenever β > 0.5 and Re < 10000, under both standards.
            if (B > 0.5 && ReD < 10000)
            {
                // For example, β = 0.6 with Re = 8000 under ISO gives 0.005·Cd + 0.005·Cd =
                // 0.01·Cd.
                U_cd += 0.005 * Cd;
            }

            // U(Cdadd)
            U_cd += (Cd * U_Cdadd);


            // Returns an absolute uncertainty in Cd, which pairs with the sensitivity qm/Cd in
            // BlockCalculations.
            return U_cd;
        }

        //Function: Sensitivity Coefficient for Qm B301 - ISO5167
        public static double[] Fun_Sens_Qm_5167(double qm, double d, double D, double deltaP, double p, double Cd, double e)
        {
            // The partial derivatives of qm ∝ Cd·ε·d²·√(Δp·ρ)/√(1−β⁴). Each sensitivity is qm
            // divided by its variable, times that variable's exponent. For example, c6 = qm/(2Δp)
            // because Δp enters under a square root.
            double Beta = d / D;

            // Cd and ε enter linearly, so their sensitivities are qm over the value.
            double c1 = qm / Cd;
            double c7 = qm / e;

            // d enters through d² and through β in 1/√(1−β⁴), giving a factor of 2/(1−β⁴). For
            // example, β = 0.6 gives 2/0.8704 ≈ 2.298.
            double c4 = (qm / d) * (2 / (1 - Math.Pow(Beta, 4)));
            // D enters only through β. With β = 0.6, this gives 2 × 0.1296/0.8704 ≈ 0.298 times
            // qm/D.
            double c5 = (qm / D) * (2 * Math.Pow(Beta, 4) / (1 - Math.Pow(Beta, 4)));
            // A zero differential pressure makes this coefficient infinite under double
            // arithmetic.
            double c6 = qm / (2 * deltaP);
            double c8 = qm / (2 * p);

            // The order must match munc in BlockCalculations. The last two 1s are for drift and
            // computation, which are already mass flows.
            return new double[] { c4, c5, c6, c8, c1, c7, 1, 1 };
        }

        //Function: Uncertainty in expansibility factor B301 - 5167
        public static double Fun_U_e(double P, double deltaP, double e, double k, int standard, int version)
        {
            // Picks a base coefficient from the standard and edition, then scales it by Δp/P·ε.
            // The result is an absolute uncertainty in the expansibility factor.
            double U_e;
            // standard and version use the codes set in BlockCalculations: standard 1 is AGA 3,
            // and version 0 is the 1992 edition.
            if (standard == 1) //AGA3
            {
                if (version == 0) //AGA3 1992
                {
                    // With Δp/P = 0.1 and ε = 0.99, this gives 0.04 × 0.099 = 0.00396.
                    U_e = 0.04;
                }
                else //AGA3 2012
                {
                    // The same example gives 0.026 × 0.099 ≈ 0.00257.
                    U_e = 0.026;
                }
            }
            else //5167
            {
                // The ISO coefficient falls as the isentropic exponent rises. For example, k = 1.3
                // gives about 0.0269, or about 0.00267 after scaling by 0.099.
                U_e = (0.035 / k);
            }

            // Δp and P must be in the same unit for the ratio to be dimensionless. A zero P gives
            // an infinite result.
            U_e *= ((deltaP / P) * e);
            return U_e;
        }

        //Function: Sensitivity Coefficient for Qs B301 - ISO5167
        public static double[] Sens_qs(double qm, double ps)
        {
            // For qs = qm/ρs, the derivative with respect to qm is 1/ρs, and the magnitude of the
            // derivative with respect to ρs is qm/ρs². The sign is dropped, which does not matter
            // because the contributions are squared.
            return new double[] { (1 / ps), (qm / Math.Pow(ps, 2)) };
        }

        //Function: Partial Derivative 
        public static double[] Fun_PD_Div(double[] munc)
        {
            // One divisor per uncertainty, matched by index to munc. An empty input gives an empty
            // array.
            double[] PD = new double[munc.Length];
            for (int i = 0; i < munc.Length; i++)
            {
                // Every entry is 2, the divisor for an expanded uncertainty at k = 2.
                PD[i] = 2;
            }

            return PD;
        }

    }
}
