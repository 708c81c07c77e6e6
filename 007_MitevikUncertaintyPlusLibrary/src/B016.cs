/*
 * Computes an oil volume correction factor together with line density and standard density, and
 * the uncertainty of each, from line and densitometer pressure, temperature and measured density.
 * For most density references the densities come from sub-calculation objects that are driven
 * twice per call: once at densitometer conditions to get a standard density, then at line
 * conditions to get line density. For the manual reference a closed-form model in Fun_UE is used
 * instead. Sensitivities come from central differences, either by re-running those
 * sub-calculations with one perturbed input or by re-running Fun_UE. Each sensitivity is combined
 * with the input uncertainties into output values and budget tables.
 */
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;


namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Option groups, inputs and outputs are looked up by string id throughout, so an id renamed in
    /// one Init method must be renamed in BlockCalculations, GetSubCalcOutputs and InitActivations
    /// too. Several ids, such as those of the ComGroup, StdTemp, StdTemp2, ProductGroup and
    /// VapPress2 options, are also passed on unchanged to a sub-calculation's option group. They
    /// must therefore exist there as well.
    /// </summary>
    public class B016 : UncertaintyCalculation
    {
        public const string CalcTitle = "Oil VCF";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so it is read as day/month/year.
        /// </summary>
        public const string CalcLastModified = "21/07/2015";

        /// <summary>
        /// Kept as a field because the coverage factor is read many times per calculation: as the
        /// divisor for the two model uncertainties and as the k passed to every combined
        /// uncertainty.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Divisors that turn the pressure, temperature and measured-density uncertainties into
        /// standard uncertainties. The densitometer pressure and temperature reuse the line
        /// pressure and temperature divisors.
        /// </summary>
        private double pressureKfactor = 2;
        private double temperatureKfactor = 2;
        private double measuredDensityKfactor = 2;

        /// <summary>
        /// Write-only, so other code can change a divisor but only BlockCalculations reads it. A
        /// new value takes effect on the next recalculation.
        /// </summary>
        public double PressureKfactor { set { this.pressureKfactor = value; } }
        public double TemperatureKfactor { set { this.temperatureKfactor = value; } }
        public double MeasuredDensityKfactor { set { this.measuredDensityKfactor = value; } }

        /// <summary>
        /// Sub-calculation instances held for the life of this block and reused on every call.
        /// GetSubCalcOutputs therefore re-selects their options and re-assigns their inputs each
        /// time instead of relying on any earlier state.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.Impl.C251 c251 = new Mitevik.Pelrevo.Calculation.Impl.C251();
        private Mitevik.Pelrevo.Calculation.Impl.C023 c023 = new Mitevik.Pelrevo.Calculation.Impl.C023();
        private Mitevik.Pelrevo.Calculation.Impl.C012 c012 = new Mitevik.Pelrevo.Calculation.Impl.C012();
        private Mitevik.Pelrevo.Calculation.Impl.C019 c019 = new Mitevik.Pelrevo.Calculation.Impl.C019();
        private Mitevik.Pelrevo.Calculation.Impl.C022 c022 = new Mitevik.Pelrevo.Calculation.Impl.C022();
        private Mitevik.Pelrevo.Calculation.Impl.C295 c295 = new Mitevik.Pelrevo.Calculation.Impl.C295();
        private Mitevik.Pelrevo.Calculation.Impl.C296 c296 = new Mitevik.Pelrevo.Calculation.Impl.C296();
        private Mitevik.Pelrevo.Calculation.Impl.C303 c303 = new Mitevik.Pelrevo.Calculation.Impl.C303();

        /// <summary>
        /// Runs base() first, so the option groups, inputs and outputs must already exist when the
        /// body calls UpdateInputTable and UpdateOutputTable. Both of those methods look them up by
        /// id.
        /// </summary>
        public B016()
            : base()
        {
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Registers the table builders so the base class can rebuild the tables later. The
            // calls below fill them once so the tables are populated right after construction.
            this.UpdateInputTablesMethod = this.UpdateInputTable;
            this.UpdateOutputTableMetod = this.UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// In every radio group the ids double as lookup keys. The Calc ids drive the flag chain in
        /// BlockCalculations and the branch chosen in GetSubCalcOutputs.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "FRT", "Flow rate", false);
            calcOptGrp.AddOption("Mass", true, true);
            calcOptGrp.AddOption("Volume", false, true);

            // Each option maps to one branch of GetSubCalcOutputs. In BlockCalculations they also
            // map to api2540_flag values: API1980 1, Table54API 2, Table54IP 3, IP 4, TP25 5, TP27
            // 6 and User 7. API2004 and Table24 both leave the flag at 0.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            calcOptGrp.AddOption("API2004", true, true, "API MPMS Ch11.1(2004)");
            calcOptGrp.AddOption("API1980", false, true, "API MPMS Ch11.1(1980)");
            calcOptGrp.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calcOptGrp.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calcOptGrp.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calcOptGrp.AddOption("IP", false, true, "IP Paper 2");
            calcOptGrp.AddOption("TP25", false, true, "GPA TP-25");
            calcOptGrp.AddOption("TP27", false, true, "GPA TP-27");
            calcOptGrp.AddOption("User", false, true, "Manual");

            // API makes BlockCalculations derive the Ctl and Cpl model uncertainties from line
            // temperature and pressure. Manual uses the U_Ctl and U_Cpl inputs.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "DR_Unc", "Density Referral Uncertainty", true);
            calcOptGrp.AddOption("API", false, true, "API MPMS Ch11.1");
            calcOptGrp.AddOption("Manual", true, true);

            // Read only for API2004: the selected option's id is copied into c251's ComGroup
            // group.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
            calcOptGrp.AddOption("Crude", true, true, "Crude Oil");
            calcOptGrp.AddOption("Fuel", false, true, "Fuel Oils");
            calcOptGrp.AddOption("Jet", false, true, "Jet Fuels");
            calcOptGrp.AddOption("Trans", false, true, "Transition Zone");
            calcOptGrp.AddOption("Gas", false, true, "Gasolines");
            calcOptGrp.AddOption("Lube", false, true, "Lubricating Oil");
            calcOptGrp.AddOption("User", false, true, "User entered");

            // The selected id is forwarded to the ProductGroup group of c023 (API1980) or c022
            // (IP). Other also unlocks K0 to K2.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
            calcOptGrp.AddOption("CrudeOil", true, true, "Crude Oil");
            calcOptGrp.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            calcOptGrp.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            calcOptGrp.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            calcOptGrp.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            calcOptGrp.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            calcOptGrp.AddOption("Other", false, true);

            // Used for API1980 and IP. In BlockCalculations, 15 gives std_flag 0 and any other
            // selection gives 1.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
            calcOptGrp.AddOption("15", true, true, "15°C");
            calcOptGrp.AddOption("60", false, true, "60°F");

            // Used for API2004, TP25, TP27 and User. In BlockCalculations, 15 gives std_flag 0, 20
            // gives 1 and 60 gives 2, which Fun_UE turns into 288.15 K, 293.15 K or about 288.706
            // K.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
            calcOptGrp.AddOption("15", true, true, "15°C");
            calcOptGrp.AddOption("20", false, true, "20°C");
            calcOptGrp.AddOption("60", false, true, "60°F");

            // A single checkbox whose value is copied to the Vapour Pressure or VapPress include
            // option of c023, c303, c012, c019 and c022.
            calcOptGrp = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
            calcOptGrp.AddOption("VapPress", false, true, "Include");

            // For TP25 and TP27 only. The selected id, Include or Calculated, is forwarded by name
            // to the VapPress group of c295 or c296.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
            calcOptGrp.AddOption("Include", true, true, "User entered");
            calcOptGrp.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Full gives prec_flag 0 and Rounding gives 1. The selected id goes by name to c023,
            // c012, c019 and c022, and maps to Full or Rounding on c303 and to FullPrec or
            // FullRound on c295 and c296.
            calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
            calcOptGrp.AddOption("Full", true, true);
            calcOptGrp.AddOption("Rounding", false, true);
        }

        /// <summary>
        /// All inputs are read through InputUnit. Fun_UE works in kelvin, and the Pa-to-bar and
        /// kelvin-to-°F conversions in Fun_UCpl_API and Fun_UCtl_API expect pressures and
        /// temperatures on those scales.
        /// </summary>
        protected override void InitInputs()
        {
            this.kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "Fp", "Compressibility", 0, false, new UTPerPressure(), PerPressureUnits.KPascal);
            this.AddInput("Inputs", "Omega", "Thermal expansion coefficient", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            this.AddInput("Inputs", "K0", 0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "K1", 0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "K2", 0, false, new UTScalar(), ScalarUnits.Scalar);
            // Vapour pressure enters every sub-calculation as its vapour or equilibrium pressure
            // input, and enters Fun_UE as the reference pressure subtracted inside both
            // compressibility terms.
            this.AddInput("Inputs", "Pe", "Vapour pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            this.AddInput("Inputs", "Pd", "Densitometer pressure", 0, true, new UTPressureU(), PressureUUnits.bar);
            this.AddInput("Inputs", "Td", "Densitometer temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Used only when DR_Unc is Manual. Otherwise BlockCalculations replaces these two with
            // values from Fun_UCtl_API and Fun_UCpl_API.
            this.AddInput("Inputs", "U_Ctl", "Ctl model uncertainty", 0, false, new UTFactor(), FactorUnits.PerCent).Description = "Uncertainty in temperature correction on fluid volume";
            this.AddInput("Inputs", "U_Cpl", "Cpl model uncertainty", 0, false, new UTFactor(), FactorUnits.PerCent).Description = "Uncertainty in pressure correction on fluid volume";
            // Line pressure, line temperature and measured density are the values perturbed for
            // sensitivities 0, 1 and 2. Densitometer pressure and temperature are perturbed for 3
            // and 4.
            this.AddInput("Inputs", "Pm", "Line pressure", 0f, false, new UTPressureU(), PressureUUnits.bar).Description = "** Will come from B001 **";
            this.AddInput("Inputs", "Tm", "Line temperature", 0f, false, new UTTemperature(), TemperatureUnits.Celcius).Description = "** Will come from B003 **";
            this.AddInput("Inputs", "pd", "Measured density", 800f, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            // These five uncertainties are expanded values. BlockCalculations divides them by the
            // matching field k-factors, and any of them that is zero or negative gets a
            // sensitivity of zero in CalculateSensitivity.
            this.AddInput("Inputs", "U_pressm", "Uncertainty in pressure", 0, false, new UTPressureU(), PressureUUnits.bar).Description = "** Will come from B001 **";
            this.AddInput("Inputs", "U_tempm", "Uncertainty in temperature", 0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius).Description = "** Will come from B003 **";
            this.AddInput("Inputs", "U_Mden", "Uncertainty in density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            this.AddInput("Inputs", "U_pressd", "Uncertainty in densitometer pressure", 0, false, new UTPressureU(), PressureUUnits.bar).Description = "** Will come from B001 **";
            this.AddInput("Inputs", "U_tempd", "Uncertainty in densitometer temperature", 0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius).Description = "** Will come from B003 **";
        }

        protected override void InitConstants() {}
        protected override void InitIntermediates() {}

        /// <summary>
        /// Outputs index the jagged array from BlockCalculations. Row 0 is VCF, row 1 is line
        /// density and row 7 is standard density. Within a row, [0] is read as expanded absolute,
        /// [1] as expanded relative, [2] as standard absolute uncertainty and [3] as the value.
        /// </summary>
        protected override void InitOutputs()
        {
            // Each lambda calls BlockCalculations afresh, so every output read repeats the full
            // calculation, including all sub-calculation and sensitivity runs.
            this.AddOutput("Outputs", "VCF", () => BlockCalculations()[0][3], false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Outputs", "VCFStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Outputs", "VCFExpAbsUnc", "Expanded absolute uncertainty", () => BlockCalculations()[0][0], false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Outputs", "VCFExpRelUnc", "Expanded relative uncertainty", () => BlockCalculations()[0][1], false, new UTFactor(), FactorUnits.PerCent);

            this.AddOutput("Outputs", "LineDen", "Line density", () => BlockCalculations()[1][3], false, new UTDensity(), DensityUnits.Kgperm3);
            this.AddOutput("Outputs", "LineDenStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false, new UTDensity(), DensityUnits.Kgperm3);
            this.AddOutput("Outputs", "LineDenExpAbsUnc", "Expanded absolute uncertainty", () => BlockCalculations()[1][0], false, new UTDensity(), DensityUnits.Kgperm3);
            this.AddOutput("Outputs", "LineDenExpRelUnc", "Expanded relative uncertainty", () => BlockCalculations()[1][1], false, new UTFactor(), FactorUnits.PerCent);

            this.AddOutput("Outputs", "StdDen", "Standard density", () => BlockCalculations()[7][3], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.AddOutput("Outputs", "StdDenStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[7][2], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.AddOutput("Outputs", "StdDenExpAbsUnc", "Expanded absolute uncertainty", () => BlockCalculations()[7][0], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.AddOutput("Outputs", "StdDenExpRelUnc", "Expanded relative uncertainty", () => BlockCalculations()[7][1], false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Links decide which groups and inputs apply for each reference. The groups they expose
        /// are the ones the matching branches of BlockCalculations and GetSubCalcOutputs read, for
        /// example API1980 with ProductGroup, StdTemp, VapPress and Precision.
        /// </summary>
        protected override void InitActivations()
        {
            var api2004Option = GetOptionGroup("Calc").GetOption("API2004");
            api2004Option.Activates(GetOptionGroup("ComGroup"));
            api2004Option.Activates(GetOptionGroup("StdTemp2"));
            api2004Option.Activates(GetInput("Pe"));

            var api1980Option = GetOptionGroup("Calc").GetOption("API1980");
            api1980Option.Activates(GetOptionGroup("ProductGroup"));
            api1980Option.Activates(GetOptionGroup("StdTemp"));
            api1980Option.Activates(GetOptionGroup("VapPress"));
            api1980Option.Activates(GetOptionGroup("Precision"));

            var t24Option = GetOptionGroup("Calc").GetOption("Table24");
            t24Option.Activates(GetOptionGroup("VapPress"));
            t24Option.Activates(GetOptionGroup("Precision"));

            var t54APIOption = GetOptionGroup("Calc").GetOption("Table54API");
            t54APIOption.Activates(GetOptionGroup("VapPress"));
            t54APIOption.Activates(GetOptionGroup("Precision"));

            var t54IPOption = GetOptionGroup("Calc").GetOption("Table54IP");
            t54IPOption.Activates(GetOptionGroup("VapPress"));
            t54IPOption.Activates(GetOptionGroup("Precision"));

            var ipOption = GetOptionGroup("Calc").GetOption("IP");
            ipOption.Activates(GetOptionGroup("ProductGroup"));
            ipOption.Activates(GetOptionGroup("StdTemp"));
            ipOption.Activates(GetOptionGroup("VapPress"));
            ipOption.Activates(GetOptionGroup("Precision"));

            var tp25Option = GetOptionGroup("Calc").GetOption("TP25");
            tp25Option.Activates(GetOptionGroup("StdTemp2"));
            tp25Option.Activates(GetOptionGroup("VapPress2"));
            tp25Option.Activates(GetOptionGroup("Precision"));

            var tp27Option = GetOptionGroup("Calc").GetOption("TP27");
            tp27Option.Activates(GetOptionGroup("StdTemp2"));
            tp27Option.Activates(GetOptionGroup("VapPress2"));
            tp27Option.Activates(GetOptionGroup("Precision"));

            // Manual reference exposes the inputs that Fun_UE consumes directly: vapour pressure,
            // compressibility and thermal expansion coefficient.
            var userOption = GetOptionGroup("Calc").GetOption("User");
            userOption.Activates(GetOptionGroup("StdTemp2"));
            userOption.Activates(GetInput("Pe"));
            userOption.Activates(GetInput("Fp"));
            userOption.Activates(GetInput("Omega"));
            // Omega is also exposed when the API2004 commodity is User entered, since c251 then
            // receives it as its Thermal input.
            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Omega"));

            // K0 to K2 are passed to c023 and c022 on every call, but they are exposed only for
            // the Other product group.
            var productGroupOther = GetOptionGroup("ProductGroup").GetOption("Other");
            productGroupOther.Activates(GetInput("K0"));
            productGroupOther.Activates(GetInput("K1"));
            productGroupOther.Activates(GetInput("K2"));

            GetOptionGroup("VapPress").GetOption("VapPress").Activates(GetInput("Pe"));
            GetOptionGroup("VapPress2").GetOption("Include").Activates(GetInput("Pe"));

            // Manual model uncertainties are entered by hand; with API they are derived in
            // BlockCalculations.
            var manUnc = GetOptionGroup("DR_Unc").GetOption("Manual");
            manUnc.Activates(GetInput("U_Ctl"));
            manUnc.Activates(GetInput("U_Cpl"));
        }

        /// <summary>
        /// Returns eight rows. [0] is VCF, [1] line density and [7] standard density, each as
        /// {expanded abs, expanded rel, standard abs, value}. [2] holds the seven divisors and [3],
        /// [4] and [6] the sensitivities for VCF, line density and standard density. [5] holds the
        /// Ctl and Cpl uncertainties. Every call recomputes everything from the current options and
        /// inputs.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // prec_flag and std_flag travel only through add_inputs, so only Fun_UE, on the User
            // path, ever reads std_flag.
            int prec_flag = GetOptionGroup("Precision").GetOption("Full").BoolValue ? 0 : 1;
            int std_flag = 0;
            int api2540_flag = 0;

            // First match wins. If no listed option is set, which covers API2004 and Table24, the
            // flag stays 0.
            if (GetOptionGroup("Calc").GetOption("API1980").BoolValue) { api2540_flag = 1; }
            else if (GetOptionGroup("Calc").GetOption("Table54API").BoolValue) { api2540_flag = 2; }
            else if (GetOptionGroup("Calc").GetOption("Table54IP").BoolValue) { api2540_flag = 3; }
            else if (GetOptionGroup("Calc").GetOption("IP").BoolValue) { api2540_flag = 4; }
            else if (GetOptionGroup("Calc").GetOption("TP25").BoolValue) { api2540_flag = 5; }
            else if (GetOptionGroup("Calc").GetOption("TP27").BoolValue) { api2540_flag = 6; }
            else if (GetOptionGroup("Calc").GetOption("User").BoolValue) { api2540_flag = 7; }

            // Flags 2, 3 and 5 fall through both tests and keep std_flag 0.
            if (api2540_flag == 1 || api2540_flag == 4)
            {
                if (GetOptionGroup("StdTemp").GetOption("15").BoolValue) { std_flag = 0; }
                else { std_flag = 1; }
            }
            else if (api2540_flag == 0 || api2540_flag == 6 || api2540_flag == 7)
            {
                if (GetOptionGroup("StdTemp2").GetOption("15").BoolValue) { std_flag = 0; }
                else if (GetOptionGroup("StdTemp2").GetOption("20").BoolValue) { std_flag = 1; }
                else { std_flag = 2; }
            }

            // The two trailing 1.00 values are the Ctl and Cpl multipliers that Fun_UE applies.
            // Fun_sens perturbs them by the model uncertainties like any other input, which is how
            // those two uncertainties gain sensitivities on the User path.
            Double[] inputs = new Double[7] { GetInput("Pm").InputUnit, GetInput("Tm").InputUnit, GetInput("pd").InputUnit, GetInput("Pd").InputUnit, GetInput("Td").InputUnit, 1.00, 1.00 };
            // Order matters because Fun_UE reads these positionally: Pe, Omega, Fp, then the three
            // flags.
            Double[] add_inputs = new Double[6] { GetInput("Pe").InputUnit, GetInput("Omega").InputUnit, GetInput("Fp").InputUnit, prec_flag, std_flag, api2540_flag };
            Double vcf;
            Double standardDensity;
            Double measuredDensity;
            // User reference: Fun_UE element 0 is the VCF, 5 the standard density and 4 the line
            // density.
            if (api2540_flag == 7)
            {
                vcf = Fun_UE(inputs, add_inputs)[0];
                standardDensity = Fun_UE(inputs, add_inputs)[5];
                measuredDensity = Fun_UE(inputs, add_inputs)[4];
            }
            else
            {
                // GetSubCalcOutputs returns {standard density, line density}. With no overrides it
                // uses the block's own inputs for both passes.
                var subCalculationOutputs = GetSubCalcOutputs();
                measuredDensity = subCalculationOutputs[1];
                standardDensity = subCalculationOutputs[0];
                // Example: line density 795 and standard density 810 give a VCF of about 0.98148.
                vcf = (measuredDensity / standardDensity);
            }

            Double Ctl_per;
            Double Cpl_per;
            // Ctl_per and Cpl_per are positions 5 and 6 of the uncertainty vector. They are
            // divided by the coverage factor like the other entries.
            if (GetOptionGroup("DR_Unc").GetOption("API").BoolValue)
            {
                // The /100 treats the figure returned by each API function as a percentage. For
                // example, a line temperature of 323.15 K returns 0.094, which becomes 0.00094.
                Ctl_per = Fun_UCtl_API(GetInput("Tm").InputUnit) / 100;
                Cpl_per = Fun_UCpl_API(GetInput("Pm").InputUnit) / 100;
            }
            else
            {
                Ctl_per = GetInput("U_Ctl").InputUnit;
                Cpl_per = GetInput("U_Cpl").InputUnit;
            }

            // Position i of m_unc, PU_Div and each sensitivity array refers to the same source:
            // line pressure, line temperature, measured density, densitometer pressure,
            // densitometer temperature, Ctl, Cpl.
            Double[] m_unc = new Double[7] { GetInput("U_pressm").InputUnit, GetInput("U_tempm").InputUnit, GetInput("U_Mden").InputUnit, GetInput("U_pressd").InputUnit, GetInput("U_tempd").InputUnit, Ctl_per, Cpl_per };
            // The model uncertainties at positions 5 and 6 are divided by the block coverage
            // factor. The measured quantities use the three field divisors.
            Double[] PU_Div = new Double[7] { this.pressureKfactor, this.temperatureKfactor, this.measuredDensityKfactor, this.pressureKfactor, this.temperatureKfactor, this.kfactor.InputUnit, this.kfactor.InputUnit };

            Double[] Ci;
            // Non-User references get each sensitivity by re-running the sub-calculations. Flag 0
            // differentiates the VCF, that is line density over standard density.
            if (api2540_flag != 7)
            {
                Ci = new Double[7] { CalculateSensitivity(0, GetInput("U_pressm").InputUnit, PU_Div[0], 0), CalculateSensitivity(1, GetInput("U_tempm").InputUnit, PU_Div[1], 0), CalculateSensitivity(2, GetInput("U_Mden").InputUnit, PU_Div[2], 0), CalculateSensitivity(3, GetInput("U_pressd").InputUnit, PU_Div[3], 0), CalculateSensitivity(4, GetInput("U_tempd").InputUnit, PU_Div[4], 0), CalculateSensitivity(5, Ctl_per, PU_Div[5], 0), CalculateSensitivity(6, Cpl_per, PU_Div[6], 0) };
            }
            else
            {
                // Row 0 of Fun_sens holds the seven sensitivities. Fun_sens perturbs the inputs
                // array in place but restores each element before moving to the next.
                Ci = Fun_sens(inputs, m_unc, PU_Div, add_inputs, 0)[0];
            }

            // Combines the uncertainties, their divisors and the VCF sensitivities with the VCF
            // value. The three leading results are stored in row 0 in the order the outputs read
            // them.
            var stdVCFvalues = CommonFunctions.Fun_Comb_Unc(m_unc, PU_Div, Ci, vcf, this.kfactor.InputUnit);

            // Flag 1 differentiates the line density, which here is named measuredDensity.
            Double[] Cs;
            if (api2540_flag != 7)
            {
                Cs = new Double[7] { CalculateSensitivity(0, GetInput("U_pressm").InputUnit, PU_Div[0], 1), CalculateSensitivity(1, GetInput("U_tempm").InputUnit, PU_Div[1], 1), CalculateSensitivity(2, GetInput("U_Mden").InputUnit, PU_Div[2], 1), CalculateSensitivity(3, GetInput("U_pressd").InputUnit, PU_Div[3], 1), CalculateSensitivity(4, GetInput("U_tempd").InputUnit, PU_Div[4], 1), CalculateSensitivity(5, Ctl_per, PU_Div[5], 1), CalculateSensitivity(6, Cpl_per, PU_Div[6], 1) };
            }
            else
            {
                Cs = Fun_sens(inputs, m_unc, PU_Div, add_inputs, 1)[0];
            }
            var stdMDenvalues = CommonFunctions.Fun_Comb_Unc(m_unc, PU_Div, Cs, measuredDensity, this.kfactor.InputUnit);

            // Flag 2 differentiates the standard density.
            Double[] Cm;
            if (api2540_flag != 7)
            {
                Cm = new Double[7] { CalculateSensitivity(0, GetInput("U_pressm").InputUnit, PU_Div[0], 2), CalculateSensitivity(1, GetInput("U_tempm").InputUnit, PU_Div[1], 2), CalculateSensitivity(2, GetInput("U_Mden").InputUnit, PU_Div[2], 2), CalculateSensitivity(3, GetInput("U_pressd").InputUnit, PU_Div[3], 2), CalculateSensitivity(4, GetInput("U_tempd").InputUnit, PU_Div[4], 2), CalculateSensitivity(5, Ctl_per, PU_Div[5], 2), CalculateSensitivity(6, Cpl_per, PU_Div[6], 2) };
            }
            else
            {
                Cm = Fun_sens(inputs, m_unc, PU_Div, add_inputs, 2)[0];
            }
            var stdSDenvalues = CommonFunctions.Fun_Comb_Unc(m_unc, PU_Div, Cm, standardDensity, this.kfactor.InputUnit);

            Double[] VCFvals = new Double[4] { stdVCFvalues[0], stdVCFvalues[1], stdVCFvalues[2], vcf };
            Double[] MDenvals = new Double[4] { stdMDenvalues[0], stdMDenvalues[1], stdMDenvalues[2], measuredDensity };
            // Same values as PU_Div, built again for row 2, which UpdateInputTable shows as the
            // divisor column.
            Double[] PU_DIVVals = new Double[7] { this.pressureKfactor, this.temperatureKfactor, this.measuredDensityKfactor, this.pressureKfactor, this.temperatureKfactor, this.kfactor.InputUnit, this.kfactor.InputUnit };
            Double[] UC_Vals = new Double[2] { Ctl_per, Cpl_per };
            Double[] SDenVals = new Double[4] { stdSDenvalues[0], stdSDenvalues[1], stdSDenvalues[2], standardDensity };

            // UpdateInputTable rescales entries 0 and 3 of the Ci, Cs and Cm rows in place. That
            // is harmless only because every call builds new arrays.
            return new Double[][] { VCFvals, MDenvals, PU_DIVVals, Ci, Cs, UC_Vals, Cm, SDenVals };
        }

        /// <summary>
        /// Returns {standard density, line density}. Any non-null argument overrides the matching
        /// block input for that call only; CalculateSensitivity uses this to perturb one value at a
        /// time. If no Calc branch matches, for example User, both stay 0. Each branch expects a
        /// selected option in every radio group it reads: FirstOrDefault returning null would throw
        /// on .Id.
        /// </summary>
        private double[] GetSubCalcOutputs(object linePressure = null, object lineTemperature = null, object measuredDensity = null, object densPressure = null, object densTemp = null, object standardDensity = null)
        {
            double stdDensity = 0, den = 0;

            // c251 is solved in one mode or the other. Without standardDensity it goes from the
            // densitometer density to line density. With standardDensity it goes from that
            // standard density to line density.
            if (GetOptionGroup("Calc").GetOption("API2004").BoolValue)
            {
                IOption selectedCommodity;
                selectedCommodity = this.GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c251.GetOptionGroup("ComGroup").GetOption(selectedCommodity.Id).Value = true;
                selectedCommodity = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c251.GetOptionGroup("StdTemp").GetOption(selectedCommodity.Id).Value = true;
                // Called after the options are chosen and before any value is assigned, in every
                // branch.
                this.c251.AllInputsToSiUnit();
                if (standardDensity == null)
                {
                    this.c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
                    this.c251.GetInput("AltPressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                    this.c251.GetInput("AltTemp").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                    this.c251.GetInput("AltDensity").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                    this.c251.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                    this.c251.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                    this.c251.GetInput("Vapour").Value = GetInput("Pe").InputUnit;
                    this.c251.GetInput("Thermal").Value = GetInput("Omega").InputUnit;
                    // The standard density is read from an intermediate of c251 and the line
                    // density from its output.
                    stdDensity = this.c251.GetIntermediate("StdDen").OutputUnit;
                    den = this.c251.GetOutput("Density").OutputUnit;
                }
                else
                {
                    // Only standardDensity is taken from the arguments in this mode. Pressure and
                    // temperature come from Pm and Tm, and stdDensity stays 0, so callers use only
                    // element [1] of the result.
                    this.c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                    this.c251.GetInput("StdDensity").Value = (double)standardDensity;
                    this.c251.GetInput("Pressure").Value = GetInput("Pm").InputUnit;
                    this.c251.GetInput("Temp").Value = GetInput("Tm").InputUnit;
                    this.c251.GetInput("Vapour").Value = GetInput("Pe").InputUnit;
                    den = this.c251.GetOutput("Density").OutputUnit;
                }
            }
            else if (GetOptionGroup("Calc").GetOption("API1980").BoolValue)
            {
                // Two passes on one object. Solve For StdDen with densitometer inputs gives the
                // standard density. Switching to Den with line inputs then gives line density. The
                // first output must be read before Pressure and T are overwritten, because both
                // passes use the same inputs.
                this.c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                this.c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                var selectedOption = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c023.GetOptionGroup("ProductGroup").GetOption(selectedOption.Id).Value = true;
                selectedOption = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c023.GetOptionGroup("StdTemp").GetOption(selectedOption.Id).Value = true;
                selectedOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c023.GetOptionGroup("Precision").GetOption(selectedOption.Id).Value = true;
                this.c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                this.c023.AllInputsToSiUnit();
                this.c023.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c023.GetInput("T").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c023.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c023.GetInput("Equilibrium Pressure").Value = GetInput("Pe").InputUnit;
                this.c023.GetInput("K0").Value = GetInput("K0").InputUnit;
                this.c023.GetInput("K1").Value = GetInput("K1").InputUnit;
                this.c023.GetInput("K2").Value = GetInput("K2").InputUnit;
                stdDensity = this.c023.GetOutput("Standard Density").OutputUnit;
                this.c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                // An explicit standardDensity replaces the one just computed. That is how cases 5
                // and 6 of CalculateSensitivity feed in a scaled standard density.
                this.c023.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                this.c023.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                this.c023.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                den = this.c023.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("Table24").BoolValue)
            {
                // Same two-pass pattern as c023, using c303's option and input names. The standard
                // density goes back in through StdDen.
                this.c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
                this.c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;
                this.c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    this.c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }
                this.c303.AllInputsToSiUnit();
                this.c303.GetInput("DummyEqPress").Value = 101325;
                this.c303.GetInput("Temp").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c303.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c303.GetInput("LineDen").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c303.GetInput("EqPress").Value = GetInput("Pe").InputUnit;
                stdDensity = this.c303.GetOutput("StdDensity").OutputUnit;

                this.c303.GetOptionGroup("Solve").GetOption("Density").Value = true;
                this.c303.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                this.c303.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                this.c303.GetInput("StdDen").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                den = this.c303.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("Table54API").BoolValue)
            {
                // Same two-pass pattern, with automatic density range and no product group or K
                // inputs.
                this.c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                this.c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var selectedOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c012.GetOptionGroup("Precision").GetOption(selectedOption.Id).Value = true;
                this.c012.AllInputsToSiUnit();
                this.c012.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c012.GetInput("T").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c012.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c012.GetInput("Equilibrium Pressure").Value = GetInput("Pe").InputUnit;
                stdDensity = this.c012.GetOutput("Standard Density").OutputUnit;
                this.c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                this.c012.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                this.c012.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                this.c012.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                den = this.c012.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("Table54IP").BoolValue)
            {
                // As Table54API but on c019, which gets no Density Range option.
                this.c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var selectedOption = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c019.GetOptionGroup("Precision").GetOption(selectedOption.Id).Value = true;
                this.c019.AllInputsToSiUnit();
                this.c019.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c019.GetInput("T").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c019.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c019.GetInput("Equilibrium Pressure").Value = GetInput("Pe").InputUnit;
                stdDensity = this.c019.GetOutput("Standard Density").OutputUnit;
                this.c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                this.c019.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                this.c019.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                this.c019.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                den = this.c019.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("IP").BoolValue)
            {
                // As API1980 on c022, including ProductGroup, StdTemp and the K0 to K2 inputs.
                this.c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
                this.c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;
                var selected = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c022.GetOptionGroup("Precision").GetOption(selected.Id).Value = true;
                selected = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c022.GetOptionGroup("ProductGroup").GetOption(selected.Id).Value = true;
                selected = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c022.GetOptionGroup("StdTemp").GetOption(selected.Id).Value = true;
                this.c022.AllInputsToSiUnit();
                this.c022.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c022.GetInput("T").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c022.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c022.GetInput("Equilibrium Pressure").Value = GetInput("Pe").InputUnit;
                this.c022.GetInput("K0").Value = GetInput("K0").InputUnit;
                this.c022.GetInput("K1").Value = GetInput("K1").InputUnit;
                this.c022.GetInput("K2").Value = GetInput("K2").InputUnit;
                stdDensity = this.c022.GetOutput("Standard Density").OutputUnit;
                this.c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                this.c022.GetInput("Standard Density").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                this.c022.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                this.c022.GetInput("T").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                den = this.c022.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("TP25").BoolValue)
            {
                // Two passes on c295. The second pass feeds the standard density back through
                // DensityCon. Vapour pressure mode and standard temperature are forwarded by
                // option id.
                this.c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                IOption selected = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c295.GetOptionGroup("VapPress").GetOption(selected.Id).Value = true;
                selected = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c295.GetOptionGroup("StdTemp").GetOption(selected.Id).Value = true;
                // This block's Precision ids differ from c295's, so they are mapped here rather
                // than forwarded by id.
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    this.c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                this.c295.AllInputsToSiUnit();
                this.c295.GetInput("Temp").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c295.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c295.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c295.GetInput("VapPress").Value = GetInput("Pe").InputUnit;
                stdDensity = this.c295.GetOutput("StdDensity").OutputUnit;
                this.c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                this.c295.GetInput("DensityCon").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                this.c295.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                this.c295.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                den = this.c295.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("TP27").BoolValue)
            {
                // Identical to the TP25 branch but on c296.
                this.c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
                IOption selected = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c296.GetOptionGroup("VapPress").GetOption(selected.Id).Value = true;
                selected = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c296.GetOptionGroup("StdTemp").GetOption(selected.Id).Value = true;
                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    this.c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    this.c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }
                this.c296.AllInputsToSiUnit();
                this.c296.GetInput("Temp").Value = (densTemp != null) ? (double)densTemp : GetInput("Td").InputUnit;
                this.c296.GetInput("Pressure").Value = (densPressure != null) ? (double)densPressure : GetInput("Pd").InputUnit;
                this.c296.GetInput("Density").Value = (measuredDensity != null) ? (double)measuredDensity : GetInput("pd").InputUnit;
                this.c296.GetInput("VapPress").Value = GetInput("Pe").InputUnit;
                stdDensity = this.c296.GetOutput("StdDensity").OutputUnit;
                this.c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                this.c296.GetInput("DensityCon").Value = (standardDensity != null) ? (double)standardDensity : stdDensity;
                this.c296.GetInput("Temp").Value = (lineTemperature != null) ? (double)lineTemperature : GetInput("Tm").InputUnit;
                this.c296.GetInput("Pressure").Value = (linePressure != null) ? (double)linePressure : GetInput("Pm").InputUnit;
                den = this.c296.GetOutput("Density").OutputUnit;
            }

            // Order must match what callers expect: [0] is standard density, [1] is line density.
            return new double[] { stdDensity, den };
        }

        /// <summary>
        /// Central-difference sensitivity of one result to input index 0 to 6, stepping by the
        /// standard uncertainty, uncertaintyValue / pDDivValue. sensitivityFlag 0 selects line over
        /// standard density, 1 line density and any other value standard density. Each call runs
        /// GetSubCalcOutputs at least twice.
        /// </summary>
        private Double CalculateSensitivity(int index, Double uncertaintyValue, Double pDDivValue, int sensitivityFlag)
        {
            Double sensitivity = 0;
            // A zero or negative uncertainty returns 0 without running any sub-calculation, which
            // also avoids dividing by a zero step.
            if (uncertaintyValue > 0)
            {
                switch (index)
                {
                    // Example: Pm = 1,000,000, uncertainty 10,000 and divisor 2 give a step of
                    // 5,000. Results at 995,000 and 1,005,000 are differenced and divided by
                    // 10,000.
                    case 0:
                        Double fam = GetInput("Pm").InputUnit;
                        var famMinus = fam - uncertaintyValue / pDDivValue;
                        var famPlus = fam + uncertaintyValue / pDDivValue;

                        var subCalcOutputsMin = this.GetSubCalcOutputs(famMinus);
                        var subCalcOutputsPlus = this.GetSubCalcOutputs(famPlus);

                        // Picks the quantity from the {standard, line} pair according to
                        // sensitivityFlag; flag 0 reproduces the VCF formula of BlockCalculations.
                        var minVCF = (sensitivityFlag == 0) ? subCalcOutputsMin[1] / subCalcOutputsMin[0] : (sensitivityFlag == 1) ? subCalcOutputsMin[1] : subCalcOutputsMin[0];
                        var plusVCF = (sensitivityFlag == 0) ? subCalcOutputsPlus[1] / subCalcOutputsPlus[0] : (sensitivityFlag == 1) ? subCalcOutputsPlus[1] : subCalcOutputsPlus[0];

                        sensitivity = (plusVCF - minVCF) / (2 * (uncertaintyValue / pDDivValue));
                        break;
                    // Line temperature is perturbed through the named lineTemperature argument.
                    // The other steps match case 0.
                    case 1:
                        Double fan = GetInput("Tm").InputUnit;
                        var fanPlus = fan + uncertaintyValue / pDDivValue;
                        var fanMinus = fan - uncertaintyValue / pDDivValue;

                        var calcOutputsMin = this.GetSubCalcOutputs(lineTemperature: fanMinus);
                        var calcOutputsPlus = this.GetSubCalcOutputs(lineTemperature: fanPlus);

                        var calcMinVCF = (sensitivityFlag == 0) ? calcOutputsMin[1] / calcOutputsMin[0] : (sensitivityFlag == 1) ? calcOutputsMin[1] : calcOutputsMin[0];
                        var calcPlusVCF = (sensitivityFlag == 0) ? calcOutputsPlus[1] / calcOutputsPlus[0] : (sensitivityFlag == 1) ? calcOutputsPlus[1] : calcOutputsPlus[0];

                        sensitivity = (calcPlusVCF - calcMinVCF) / (2 * (uncertaintyValue / pDDivValue));
                        break;
                    // Measured density enters only the first, densitometer-condition pass of each
                    // sub-calculation.
                    case 2:
                        Double ffm = GetInput("pd").InputUnit;
                        var pdMinus = ffm - uncertaintyValue / pDDivValue;
                        var pdPlus = ffm + uncertaintyValue / pDDivValue;

                        var pdOutputsMin = this.GetSubCalcOutputs(measuredDensity: pdMinus);
                        var pdOutputsPlus = this.GetSubCalcOutputs(measuredDensity: pdPlus);

                        var pdMinVCF = (sensitivityFlag == 0) ? pdOutputsMin[1] / pdOutputsMin[0] : (sensitivityFlag == 1) ? pdOutputsMin[1] : pdOutputsMin[0];
                        var pdPlusVCF = (sensitivityFlag == 0) ? pdOutputsPlus[1] / pdOutputsPlus[0] : (sensitivityFlag == 1) ? pdOutputsPlus[1] : pdOutputsPlus[0];

                        sensitivity = (pdPlusVCF - pdMinVCF) / (2 * (uncertaintyValue / pDDivValue));
                        break;
                    // Densitometer pressure is perturbed and also enters only the first pass.
                    case 3:
                        Double fap = GetInput("Pd").InputUnit;
                        var pPressMinus = fap - uncertaintyValue / pDDivValue;
                        var pPressPlus = fap + uncertaintyValue / pDDivValue;

                        var calcMinusOutputs = this.GetSubCalcOutputs(densPressure: pPressMinus);
                        var calcPlusOutputs = this.GetSubCalcOutputs(densPressure: pPressPlus);

                        var pMinVCF = (sensitivityFlag == 0) ? calcMinusOutputs[1] / calcMinusOutputs[0] :
                            (sensitivityFlag == 1) ? calcMinusOutputs[1] : calcMinusOutputs[0];

                        var pPressPlusVCF = (sensitivityFlag == 0) ? calcPlusOutputs[1] / calcPlusOutputs[0] :
                            (sensitivityFlag == 1) ? calcPlusOutputs[1] : calcPlusOutputs[0];

                        sensitivity = (pPressPlusVCF - pMinVCF) / (2 * (uncertaintyValue / pDDivValue));
                        break;
                    // Densitometer temperature, handled like case 3.
                    case 4:
                        Double fat = GetInput("Td").InputUnit;
                        var dTempplus = fat + (uncertaintyValue / pDDivValue);
                        var dTempMinus = fat - (uncertaintyValue / pDDivValue);

                        var minusOutputs = this.GetSubCalcOutputs(densTemp: dTempMinus);
                        var plusOutputs = this.GetSubCalcOutputs(densTemp: dTempplus);

                        var minDenVals = (sensitivityFlag == 0) ? minusOutputs[1] / minusOutputs[0] :
                            (sensitivityFlag == 1) ? minusOutputs[1] : minusOutputs[0];

                        var plusDenVals = (sensitivityFlag == 0) ? plusOutputs[1] / plusOutputs[0] :
                            (sensitivityFlag == 1) ? plusOutputs[1] : plusOutputs[0];

                        sensitivity = (plusDenVals - minDenVals) / (2 * (uncertaintyValue / pDDivValue));
                        break;
                    // The Ctl model uncertainty acts as a relative step fav. The unperturbed
                    // standard density is divided by 1 ± fav, line density is recomputed from that
                    // value, and the result is scaled back by 1 ± fav. Example: Ctl_per 0.001 and
                    // k 2 give multipliers 1.0005 and 0.9995, and the difference is divided by
                    // 0.001.
                    case 5:
                        Double fav = (uncertaintyValue / pDDivValue);
                        Double one = 1;
                        Double two = 1;
                        Double VCFPlus = one + fav;
                        Double VCFMinus = one - fav;
                        Double tempPlusVCF, tempMinusVCF;

                        Double tempPlusDens = this.GetSubCalcOutputs()[0] / (VCFPlus * two);
                        Double tempPlusMDens = this.GetSubCalcOutputs(standardDensity: tempPlusDens)[1] * (VCFPlus * two);
                        tempPlusVCF = (sensitivityFlag == 0) ? tempPlusMDens / tempPlusDens : (sensitivityFlag == 1) ? tempPlusMDens : tempPlusDens;

                        Double tempMinusDens = this.GetSubCalcOutputs()[0] / (VCFMinus * two);
                        Double tempMinusMDens = this.GetSubCalcOutputs(standardDensity: tempMinusDens)[1] * (VCFMinus * two);
                        tempMinusVCF = (sensitivityFlag == 0) ? tempMinusMDens / tempMinusDens : (sensitivityFlag == 1) ? tempMinusMDens : tempMinusDens;

                        sensitivity = (tempPlusVCF - tempMinusVCF) / (2 * fav);
                        break;
                    // Same procedure as case 5, driven by the Cpl model uncertainty.
                    case 6:
                        Double fup = (uncertaintyValue / pDDivValue);
                        Double ch1 = 1;
                        Double ch2 = 1;
                        Double pVCFPlus = ch1 + fup;
                        Double pVCFMinus = ch1 - fup;
                        Double pPlusVCF, pMinusVCF;

                        Double pPlusDens = this.GetSubCalcOutputs()[0] / (pVCFPlus * ch2);
                        Double pPlusMDens = this.GetSubCalcOutputs(standardDensity: pPlusDens)[1] * (pVCFPlus * ch2);
                        pPlusVCF = (sensitivityFlag == 0) ? pPlusMDens / pPlusDens : (sensitivityFlag == 1) ? pPlusMDens :
                            pPlusDens;

                        Double pMinusDens = this.GetSubCalcOutputs()[0] / (pVCFMinus * ch2);
                        Double tempPlusMDennt = this.GetSubCalcOutputs(standardDensity: pMinusDens)[1] * (pVCFMinus * ch2);
                        pMinusVCF = (sensitivityFlag == 0) ? tempPlusMDennt / pMinusDens : (sensitivityFlag == 1) ? tempPlusMDennt : pMinusDens;

                        sensitivity = (pPlusVCF - pMinusVCF) / (2 * (uncertaintyValue / pDDivValue));
                        break;
                    // Only reached for an index outside 0 to 6 with a positive uncertainty.
                    default:
                        return 1;
                }
            }
            return sensitivity;
        }

        /// <summary>
        /// Builds three uncertainty budgets from one BlockCalculations run. Main_Table uses the VCF
        /// sensitivities, stdDenTable the standard-density ones and measDenTable the line-density
        /// ones. Each gets seven input rows, a blank row and a root-sum-square row. Which two
        /// tables are published depends on FRT.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable Main_Table = CommonFunctions.CreateInputTableAndColumns();
            DataTable stdDenTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable measDenTable = CommonFunctions.CreateInputTableAndColumns();

            Double[][] Result_Set = BlockCalculations();
            // input1 holds the divisors, input2 the VCF, input3 the standard-density and input4
            // the line-density sensitivities.
            Double[] input1 = Result_Set[2];
            Double[] input2 = Result_Set[3];
            Double[] input3 = Result_Set[6];
            Double[] input4 = Result_Set[4];
            double sumVCF = 0, sumMDen = 0, sumSDen = 0;
            // Pressure sensitivities at positions 0 and 3 are multiplied by 100000 to match the
            // bar units shown in the pressure rows. For example, 1e-6 becomes 0.1.
            input2[0] = input2[0] * 100000;
            input2[3] = input2[3] * 100000;
            input3[0] = input3[0] * 100000;
            input3[3] = input3[3] * 100000;
            input4[0] = input4[0] * 100000;
            input4[3] = input4[3] * 100000;


            // Process first input
            var uncValue1 = this.GetInput("U_pressm").InputUnit[PressureUUnits.bar];
            var uncUnitAbbr1 = " " + EnumHelper.GetDescription(PressureUUnits.bar);

            // Column 2 holds the uncertainty with its unit, 4 the divisor, 5 the standard
            // uncertainty, 6 the sensitivity and 7 the contribution ci·ui. Example: 0.5 bar over
            // divisor 2 gives 0.25 bar; with sensitivity 0.1 that contributes 0.025.
            DataRow dr = Main_Table.NewRow();
            dr[0] = "Pm";
            dr[1] = "Line pressure";
            dr[2] = uncValue1 + uncUnitAbbr1;
            dr[3] = "Normal";
            dr[4] = input1[0];
            dr[5] = (uncValue1 / input1[0]) + uncUnitAbbr1;
            dr[6] = input2[0];
            dr[7] = uncValue1 / input1[0] * input2[0];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue1 / input1[0] * input2[0], 2);
            // ImportRow copies the VCF row, then columns 6 and 7 are overwritten. Rows[i] is the
            // row just imported only because rows are added strictly in order.
            stdDenTable.ImportRow(dr);
            // stdDenTable takes the standard-density sensitivities, and their squared
            // contributions accumulate in sumMDen.
            stdDenTable.Rows[0][6] = input3[0];
            stdDenTable.Rows[0][7] = uncValue1 / input1[0] * input3[0];
            sumMDen = sumMDen + Math.Pow(uncValue1 / input1[0] * input3[0], 2);
            measDenTable.ImportRow(dr);
            // measDenTable takes the line-density sensitivities, accumulated in sumSDen.
            measDenTable.Rows[0][6] = input4[0];
            measDenTable.Rows[0][7] = uncValue1 / input1[0] * input4[0];
            sumSDen = sumSDen + Math.Pow(uncValue1 / input1[0] * input4[0], 2);

            // Process second input
            var uncValue2 = this.GetInput("U_tempm").InputUnit[TemperatureDifferenceUnits.Celcius];
            // The same per-row steps are repeated for line temperature, shown in °C difference
            // units.
            var uncUnitAbbr2 = " " + EnumHelper.GetDescription(TemperatureDifferenceUnits.Celcius);

            dr = Main_Table.NewRow();
            dr[0] = "Tm";
            dr[1] = "Line temperature";
            dr[2] = uncValue2 + uncUnitAbbr2;
            dr[3] = "Normal";
            dr[4] = input1[1];
            dr[5] = (uncValue2 / input1[1]) + uncUnitAbbr2;
            dr[6] = input2[1];
            dr[7] = uncValue2 / input1[1] * input2[1];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue2 / input1[1] * input2[1], 2);
            stdDenTable.ImportRow(dr);
            stdDenTable.Rows[1][6] = input3[1];
            stdDenTable.Rows[1][7] = uncValue2 / input1[1] * input3[1];
            sumMDen = sumMDen + Math.Pow(uncValue2 / input1[1] * input3[1], 2);
            measDenTable.ImportRow(dr);
            measDenTable.Rows[1][6] = input4[1];
            measDenTable.Rows[1][7] = uncValue2 / input1[1] * input4[1];
            sumSDen = sumSDen + Math.Pow(uncValue2 / input1[1] * input4[1], 2);

            // Process third input
            var uncValue3 = this.GetInput("U_Mden").InputUnit[DensityUnits.Kgperm3];
            // Measured-density row uses kg/m³ for the uncertainty text.
            var uncUnitAbbr3 = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

            dr = Main_Table.NewRow();
            dr[0] = "pd";
            dr[1] = "Measured density";
            dr[2] = uncValue3 + uncUnitAbbr3;
            dr[3] = "Normal";
            dr[4] = input1[2];
            dr[5] = (uncValue3 / input1[2]) + uncUnitAbbr3;
            dr[6] = input2[2];
            dr[7] = uncValue3 / input1[2] * input2[2];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue3 / input1[2] * input2[2], 2);
            stdDenTable.ImportRow(dr);
            stdDenTable.Rows[2][6] = input3[2];
            stdDenTable.Rows[2][7] = uncValue3 / input1[2] * input3[2];
            sumMDen = sumMDen + Math.Pow(uncValue3 / input1[2] * input3[2], 2);
            measDenTable.ImportRow(dr);
            measDenTable.Rows[2][6] = input4[2];
            measDenTable.Rows[2][7] = uncValue3 / input1[2] * input4[2];
            sumSDen = sumSDen + Math.Pow(uncValue3 / input1[2] * input4[2], 2);

            // Process fourth input
            var uncValue4 = this.GetInput("U_pressd").InputUnit[PressureUUnits.bar];
            var uncUnitAbbr4 = " " + EnumHelper.GetDescription(PressureUUnits.bar);

            // Densitometer pressure row is the second position scaled by 100000 above.
            dr = Main_Table.NewRow();
            dr[0] = "Pd";
            dr[1] = "Densitometer pressure";
            dr[2] = uncValue4 + uncUnitAbbr4;
            dr[3] = "Normal";
            dr[4] = input1[3];
            dr[5] = (uncValue4 / input1[3]) + uncUnitAbbr4;
            dr[6] = input2[3];
            dr[7] = uncValue4 / input1[3] * input2[3];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue4 / input1[3] * input2[3], 2);
            stdDenTable.ImportRow(dr);
            stdDenTable.Rows[3][6] = input3[3];
            stdDenTable.Rows[3][7] = uncValue4 / input1[3] * input3[3];
            sumMDen = sumMDen + Math.Pow(uncValue4 / input1[3] * input3[3], 2);
            measDenTable.ImportRow(dr);
            measDenTable.Rows[3][6] = input4[3];
            measDenTable.Rows[3][7] = uncValue4 / input1[3] * input4[3];
            sumSDen = sumSDen + Math.Pow(uncValue4 / input1[3] * input4[3], 2);

            // Process fifth input
            var uncValue5 = this.GetInput("U_tempd").InputUnit[TemperatureDifferenceUnits.Celcius];
            var uncUnitAbbr5 = " " + EnumHelper.GetDescription(TemperatureDifferenceUnits.Celcius);

            dr = Main_Table.NewRow();
            dr[0] = "Td";
            dr[1] = "Densitometer temperature";
            dr[2] = uncValue5 + uncUnitAbbr5;
            dr[3] = "Normal";
            dr[4] = input1[4];
            dr[5] = (uncValue5 / input1[4]) + uncUnitAbbr5;
            dr[6] = input2[4];
            dr[7] = uncValue5 / input1[4] * input2[4];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue5 / input1[4] * input2[4], 2);
            stdDenTable.ImportRow(dr);
            stdDenTable.Rows[4][6] = input3[4];
            stdDenTable.Rows[4][7] = uncValue5 / input1[4] * input3[4];
            sumMDen = sumMDen + Math.Pow(uncValue5 / input1[4] * input3[4], 2);
            measDenTable.ImportRow(dr);
            measDenTable.Rows[4][6] = input4[4];
            measDenTable.Rows[4][7] = uncValue5 / input1[4] * input4[4];
            sumSDen = sumSDen + Math.Pow(uncValue5 / input1[4] * input4[4], 2);

            // Process sixth input
            var uncValue6 = Result_Set[5][0];

            // Model-uncertainty rows come from row 5 of the results, and their cells carry no unit
            // text.
            dr = Main_Table.NewRow();
            dr[0] = "Ctl";
            dr[1] = "Ctl model uncertainty";
            dr[2] = uncValue6;
            dr[3] = "Normal";
            dr[4] = input1[5];
            dr[5] = uncValue6 / input1[5];
            dr[6] = input2[5];
            dr[7] = uncValue6 / input1[5] * input2[5];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue6 / input1[5] * input2[5], 2);
            stdDenTable.ImportRow(dr);
            stdDenTable.Rows[5][6] = input3[5];
            stdDenTable.Rows[5][7] = uncValue6 / input1[5] * input3[5];
            sumMDen = sumMDen + Math.Pow(uncValue6 / input1[5] * input3[5], 2);
            measDenTable.ImportRow(dr);
            measDenTable.Rows[5][6] = input4[5];
            measDenTable.Rows[5][7] = uncValue6 / input1[5] * input4[5];
            sumSDen = sumSDen + Math.Pow(uncValue6 / input1[5] * input4[5], 2);

            // Process seventh input
            var uncValue7 = Result_Set[5][1];

            dr = Main_Table.NewRow();
            dr[0] = "Cpl";
            dr[1] = "Cpl model uncertainty";
            dr[2] = uncValue7;
            dr[3] = "Normal";
            dr[4] = input1[6];
            dr[5] = uncValue7 / input1[6];
            dr[6] = input2[6];
            dr[7] = uncValue7 / input1[6] * input2[6];
            Main_Table.Rows.Add(dr);
            sumVCF = sumVCF + Math.Pow(uncValue7 / input1[6] * input2[6], 2);
            stdDenTable.ImportRow(dr);
            stdDenTable.Rows[6][6] = input3[6];
            stdDenTable.Rows[6][7] = uncValue7 / input1[6] * input3[6];
            sumMDen = sumMDen + Math.Pow(uncValue7 / input1[6] * input3[6], 2);
            measDenTable.ImportRow(dr);
            measDenTable.Rows[6][6] = input4[6];
            measDenTable.Rows[6][7] = uncValue7 / input1[6] * input4[6];
            sumSDen = sumSDen + Math.Pow(uncValue7 / input1[6] * input4[6], 2);

            //Last Row
            dr = Main_Table.NewRow();
            // Blank spacer row, then a row whose column 7 holds the square root of the summed
            // squared contributions.
            Main_Table.Rows.Add(dr);
            dr = Main_Table.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sumVCF);
            Main_Table.Rows.Add(dr);

            dr = stdDenTable.NewRow();
            stdDenTable.Rows.Add(dr);
            dr = stdDenTable.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sumMDen);
            stdDenTable.Rows.Add(dr);

            dr = measDenTable.NewRow();
            measDenTable.Rows.Add(dr);
            dr = measDenTable.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sumSDen);
            measDenTable.Rows.Add(dr);

            // Volume flow publishes line density and VCF budgets; otherwise, the Mass default,
            // line density and standard density budgets are published.
            if (GetOptionGroup("FRT").GetOption("Volume").BoolValue)
            {
                this.InputTables = new List<UncertaintyTable>()
                        {
                            new UncertaintyTable { Name = "Line density", Table = measDenTable },
                            new UncertaintyTable { Name = "Volume correction factor", Table = Main_Table },
                        };
            }
            else
            {
                this.InputTables = new List<UncertaintyTable>()
                        {
                            new UncertaintyTable { Name = "Line density", Table = measDenTable },
                            new UncertaintyTable { Name = "Standard density", Table = stdDenTable },
                        };
            }
        }

        /// <summary>
        /// Each GetOutput read below evaluates its output lambda, so building this table runs
        /// BlockCalculations once per value read.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable tblOut = CommonFunctions.CreateOutputTableAndColumns();

            // Units are taken from the output's configured units so the text matches the values
            // read.
            string su = EnumHelper.GetDescription(this.GetOutput("LineDen").Units);

            DataRow dr = tblOut.NewRow();
            dr[0] = "ρl";
            dr[1] = "Line density";
            dr[2] = string.Format("{0} {1}", (double)this.GetOutput("LineDen").OutputUnit, su);
            dr[3] = string.Format("{0} {1}", (double)this.GetOutput("LineDenStdAbsUnc").OutputUnit, su);
            dr[4] = "Normal";
            dr[5] = (double)this.kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", (double)this.GetOutput("LineDenExpAbsUnc").OutputUnit, su);
            dr[7] = this.GetOutput("LineDenExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            tblOut.Rows.Add(dr);

            // The second row mirrors the FRT choice made in UpdateInputTable: VCF for Volume,
            // standard density otherwise.
            if (GetOptionGroup("FRT").GetOption("Volume").BoolValue)
            {
                dr = tblOut.NewRow();
                dr[0] = "VCF";
                dr[1] = "VCF";
                dr[2] = (double)this.GetOutput("VCF").OutputUnit;
                dr[3] = (double)this.GetOutput("VCFStdAbsUnc").OutputUnit;
                dr[4] = "Normal";
                dr[5] = (double)this.kfactor.InputUnit;
                dr[6] = (double)this.GetOutput("VCFExpAbsUnc").OutputUnit;
                dr[7] = this.GetOutput("VCFExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                tblOut.Rows.Add(dr);
            }
            else
            {
                su = EnumHelper.GetDescription(this.GetOutput("StdDen").Units);

                dr = tblOut.NewRow();
                dr[0] = "ρs";
                dr[1] = "Standard density";
                dr[2] = string.Format("{0} {1}", (double)this.GetOutput("StdDen").OutputUnit, su);
                dr[3] = string.Format("{0} {1}", (double)this.GetOutput("StdDenStdAbsUnc").OutputUnit, su);
                dr[4] = "Normal";
                dr[5] = (double)this.kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)this.GetOutput("StdDenExpAbsUnc").OutputUnit, su);
                dr[7] = this.GetOutput("StdDenExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                tblOut.Rows.Add(dr);
            }
            // Assigned only after all rows exist, so a partly built table is never exposed.
            this.OutputTable = tblOut;
        }

        public static double[] Fun_VCF(double[] x, double[] add_in)
        {
            //x=inputs
            //add_inputs
            var pm = x[0];
            var tm = x[1];
            var pd = x[2];
            var pdens = x[3];
            var td = x[4];
            var Ctl_unc = x[5];
            var Cpl_unc = x[6];
            var Pe = add_in[0];
            var prec_flag = add_in[3];
            var std_flag = add_in[4];
            var api2540_flag = add_in[5];

            double standardDensity = 0;
            double measuredDensity = 0;

            double vcf = measuredDensity / standardDensity;

            return new double[] { vcf, measuredDensity };
        }

        /// <summary>
        /// Closed-form model used for the User reference, with temperatures in kelvin. Returns
        /// {VCF, standard temperature, Term1, Term3, line density, standard density, Term2, Term4}.
        /// BlockCalculations and Fun_sens read elements 0, 4 and 5.
        /// </summary>
        public static double[] Fun_UE(double[] x, double[] add_in)
        {
            //x=inputs
            //add_inputs
            var pm = x[0];
            var tm = x[1];
            var pd = x[2];
            var pdens = x[3];
            var td = x[4];
            var C_track = x[5];
            var P_track = x[6];

            var Pe = add_in[0];
            var Omega = add_in[1];
            var Fp = add_in[2];
            var prec_flag = add_in[3];
            var std_flag = add_in[4];
            var api2540_flag = add_in[5];

            Double std_temp;
            // std_flag 0 gives 288.15 K and 1 gives 293.15 K. Any other value gives 60°F as
            // (60−32)·5/9 + 273.15 ≈ 288.706 K.
            if (std_flag == 0) { std_temp = 273.15 + 15.0; }
            else if (std_flag == 1) { std_temp = 273.15 + 20.0; }
            else { std_temp = (((60.0 - 32.0) * 5.0) / 9.0) + 273.15; }

            // Term1 and Term2 are the temperature and pressure corrections at densitometer
            // conditions; Term3 and Term4 the same at line conditions. Fp multiplies pressure
            // minus Pe, so zero Fp makes both pressure terms 1.
            var Term1 = 1 - (Omega * (td - std_temp));
            double Term2 = 1 / (1 - (Fp * (pdens - Pe)));
            var Term3 = 1 - Omega * (tm - std_temp);
            var Term4 = 1 / (1 - Fp * (pm - Pe));

            // Measured density corrected to standard, then carried to line conditions. Example:
            // Omega 0.001, Fp 0, td 298.15 K, tm 308.15 K, std 288.15 K and pd 800 give Term1 0.99
            // and Term3 0.98. Cor is then about 808.08 and meas about 791.92.
            var Cor = pd / (Term1 * Term2 * C_track * P_track);
            var meas = Cor * Term3 * Term4 * C_track * P_track;

            // Cor cancels, so the VCF equals Term3·Term4·C_track·P_track; 0.98 in the example
            // above.
            var vcf = meas / Cor;

            return new double[] { vcf, std_temp, Term1, Term3, meas, Cor, Term2, Term4 };
        }

        /// <summary>
        /// Converts P from Pa to bar above atmospheric, then returns 0.05 up to 34.47. Beyond that
        /// it rises linearly to about 0.21 at 103.42 and stays at 0.21 above. The slope makes both
        /// ends meet; for example, 50 bar gives about 0.086.
        /// </summary>
        public static double Fun_UCpl_API(double P)
        {
            P = P * Math.Pow(10, -5) - 1.01325;

            if (P <= 34.47)
            {
                return 0.05;

            }
            else if (P > 34.47 && P <= 103.42)
            {
                return 0.0023205221174764316 * (P - 34.47) + 0.05;

            }
            else
            {
                return 0.21;
            }

        }

        /// <summary>
        /// Converts T from kelvin to °F, then returns 0.05 up to 100°F. It rises by 0.002 per
        /// degree to 0.35 at 250°F and stays at 0.35 above. Example: 323.15 K is 122°F, giving
        /// 0.094.
        /// </summary>
        public static double Fun_UCtl_API(double T)
        {
            T = 1.8 * (T - 273.15) + 32;

            if (T <= 100)
            {
                return 0.05;

            }
            else if (T > 100 && T <= 250)
            {
                return 0.002 * (T - 100) + 0.05;
            }
            else { return 0.35; }
        }

        /// <summary>
        /// Central-difference sensitivities of Fun_UE, one per element of inp, each stepped by
        /// m_unc[i]/PD_Div[i]. Row 0 of the result holds the sensitivities; the later rows expose
        /// the intermediate arrays. inp and m_unc must have the same length and PD_Div at least as
        /// many entries.
        /// </summary>
        public static double[][] Fun_sens(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, double variable)
        {
            // inputs refers to the caller's array, not a copy, so the perturbations below are
            // visible to the caller until each element is restored.
            var inputs = inp;
            var measUnc = m_unc;
            var stdFlag = add_in[5];

            double[] sens = new double[inp.Length];
            double[] div = new double[inp.Length];
            double[] negvals = new double[inp.Length];
            double[] minval = new double[inp.Length];
            double[] plusval = new double[inp.Length];
            double[] termvals = new double[inp.Length];

            for (int i = 0; i < inp.Length; i++)
            {
                // Example: Pm uncertainty 10000 with divisor 2 gives a step of 5000, so the model
                // is evaluated at Pm − 5000 and Pm + 5000.
                div[i] = measUnc[i] / PD_Div[i];
                termvals[i] = inputs[i] + div[i];
                negvals[i] = inputs[i] - div[i];

                inputs[i] = negvals[i];
                // When 'variable' is 0 the sensitivity is taken of the VCF (element 0 of Fun_UE).
                // A value of 2 takes it of the standard density (element 5), and any other value
                // takes it of the line density (element 4).
                if (variable == 0)
                { minval[i] = Fun_UE(inputs, add_in)[0]; }
                else { minval[i] = Fun_UE(inputs, add_in)[variable == 2 ? 5 : 4]; }

                // After the minus evaluation the element holds the plus value, so only position i
                // differs from the original during each pair of calls.
                inputs[i] = termvals[i];
                if (variable == 0)
                { plusval[i] = Fun_UE(inputs, add_in)[0]; }
                else { plusval[i] = Fun_UE(inputs, add_in)[variable == 2 ? 5 : 4]; }

                // Zero uncertainty yields 0 instead of dividing by a zero step. A negative
                // uncertainty still divides, by a negative step.
                if (measUnc[i] != 0)
                { sens[i] = (plusval[i] - minval[i]) / (2 * div[i]); }
                else
                { sens[i] = 0.0; }
                // Subtracting the step from the plus value restores the original element before
                // the next input is perturbed.
                inputs[i] = inputs[i] - div[i];
            }
            return new double[][] { sens, minval, plusval, div, inp, m_unc, inputs, termvals, negvals };
        }
    }
}
