/*
 * Computes a volume correction factor (line density over standard density), line density and
 * standard density, each with standard, expanded and relative uncertainty. Inputs are line and
 * densitometer pressure and temperature, measured density and Ctl/Cpl model uncertainties. Every
 * output is a lambda that reruns BlockCalculations and picks one cell of its jagged result. Except
 * for the User reference, densities come from GetSubCalcOutputs, which drives one of eight held
 * sub-calculation objects, and sensitivities from CalculateSensitivity, which reruns it with one
 * input stepped up and down; User uses Fun_UE and Fun_sens. UpdateInputTable and UpdateOutputTable
 * lay the same results out as tables.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL016 : UncertaintyCalculation
    {
        public const string CalcTitle = "Oil VCF";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "21/07/2015";

        /// <summary>
        /// Kept as a field because the KFactor input is read repeatedly: as the divisor for the Ctl
        /// and Cpl uncertainties, as the k passed to CommonFunctions.Fun_Comb_Unc, and as the k
        /// column of the output table.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Divisors of 2 applied to the pressure, temperature and measured-density uncertainties
        /// when BlockCalculations builds PD_Div. They can only be changed through the write-only
        /// properties below, and nothing in this class reads them back except that build.
        /// </summary>
        private double pressureKfactor = 2;
        private double temperatureKfactor = 2;
        private double measuredDensityKfactor = 2;

        /// <summary>
        /// Held sub-calculation objects, one per Calc reference in GetSubCalcOutputs: c251 for
        /// API2004, c023 for API1980, c303 for Table24, c012 for Table54API, c019 for Table54IP,
        /// c022 for IP, c295 for TP25 and c296 for TP27. They live as long as this object and keep
        /// whatever options and inputs the last call set, so each branch sets its solve mode again
        /// before use.
        /// </summary>
        private C251 c251 = new C251();
        private C023 c023 = new C023();
        private C012 c012 = new C012();
        private C019 c019 = new C019();
        private C022 c022 = new C022();
        private C295 c295 = new C295();
        private C296 c296 = new C296();
        private C303 c303 = new C303();

        /// <summary>
        /// Write-only setter: the new divisor takes effect the next time BlockCalculations runs,
        /// and setting it does not rebuild the input or output tables by itself.
        /// </summary>
        public double PressureKfactor
        {
            set { this.pressureKfactor = value; }
        }

        public double TemperatureKfactor
        {
            set { this.temperatureKfactor = value; }
        }

        public double MeasuredDensityKfactor
        {
            set { this.measuredDensityKfactor = value; }
        }

        /// <summary>
        /// Sets the identification properties, hands the two table builders to the base as
        /// delegates and builds both tables once. Both builders call BlockCalculations, which reads
        /// inputs and option groups by id, so those must already be registered when this body runs.
        /// </summary>
        public BL016()
        {
            this.UncertaintyRef = "BL-016";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // Parsing with the en-GB culture reads the string day first whatever the machine's
            // culture; a value in another format makes DateTime.Parse throw FormatException during
            // construction.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Input table first, then output table; each runs the full calculation independently,
            // so construction costs at least two complete BlockCalculations passes.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Option ids matter beyond display: GetSubCalcOutputs copies several selections into
        /// sub-calculation objects by their Id, and BlockCalculations and the table builders test
        /// others by literal id, so renaming an id here breaks those lookups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup flowRateType = AddOptionGroup(OptionGroupType.Radio, "FRT", "Flow rate");
            flowRateType.AddOption("Mass");
            flowRateType.AddOption("Volume", false);

            // The Calc selection decides both calcSelection in BlockCalculations and which branch
            // of GetSubCalcOutputs runs; choosing User switches the whole method to the
            // closed-form Fun_UE model instead.
            OptionGroup calc = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            calc.AddOption("API2004", true, true, "API MPMS Ch11.1(2004)");
            calc.AddOption("API1980", false, true, "API MPMS Ch11.1(1980)");
            calc.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calc.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calc.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calc.AddOption("IP", false, true, "IP Paper 2");
            calc.AddOption("TP25", false, true, "GPA TP-25");
            calc.AddOption("TP27", false, true, "GPA TP-27");
            calc.AddOption("User", false, true, "Manual");

            // With API the Ctl and Cpl uncertainties come from the Fun_UCtl_API and Fun_UCpl_API
            // charts at line temperature and pressure; with Manual they come from the U_Ctl and
            // U_Cpl inputs, which only this option enables.
            OptionGroup densRef = AddOptionGroup(OptionGroupType.Radio, "DR_Unc", "Density Referral Uncertainty", true);
            densRef.AddOption("API", true, true, "API MPMS Ch11.1");
            densRef.AddOption("Manual");

            // The selected id is written into the API2004 object's ComGroup group by Id, so each
            // id here has to exist in that object's group too.
            OptionGroup commGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group");
            commGroup.AddOption("Crude", true, true, "Crude Oil");
            commGroup.AddOption("Fuel", false, true, "Fuel Oils");
            commGroup.AddOption("Jet", false, true, "Jet Fuels");
            commGroup.AddOption("Trans", false, true, "Transition Zone");
            commGroup.AddOption("Gas", false, true, "Gasolines");
            commGroup.AddOption("Lube", false, true, "Lubricating Oil");
            commGroup.AddOption("User", false, true, "User entered");

            // Copied by Id into the API1980 and IP objects' ProductGroup groups; Other
            // additionally enables the K0, K1 and K2 inputs those two branches pass on.
            OptionGroup prodGroup = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group");
            prodGroup.AddOption("CrudeOil", true, true, "Crude Oil");
            prodGroup.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            prodGroup.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            prodGroup.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            prodGroup.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            prodGroup.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            prodGroup.AddOption("Other", false, true);

            // StdTemp serves API1980 and IP; StdTemp2 serves API2004, TP25, TP27 and User. Both
            // are copied by Id into the objects' StdTemp groups, and for User the StdTemp2 ids 15,
            // 20 and 60 become base temperatures 288.15 K, 293.15 K and about 288.706 K in Fun_UE.
            OptionGroup stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature");
            stdTemp.AddOption("15", true, true, "15°C");
            stdTemp.AddOption("60", false, true, "60°F");

            OptionGroup stdTemp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature");
            stdTemp2.AddOption("15", true, true, "15°C");
            stdTemp2.AddOption("20", false, true, "20°C");
            stdTemp2.AddOption("60", false, true, "60°F");

            // The option whose id is VapPress stands for Include: the API1980, Table24,
            // Table54API, Table54IP and IP branches set their vapour-pressure Include option from
            // its state.
            OptionGroup vapPress = AddOptionGroup(OptionGroupType.Radio, "VapPress", "Vapour Pressure");
            vapPress.AddOption("VapPress", false, true, "Include"); //only the special case Include should be expecting the value to be input
            vapPress.AddOption("No", true, true, "Don't include");

            // Copied by Id into the TP25 and TP27 objects' VapPress group, so Include and
            // Calculated must be option ids there as well.
            OptionGroup vapPress2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure");
            vapPress2.AddOption("Include", true, true, "User entered");
            vapPress2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Full versus Rounding is copied by Id for API1980, Table54API, Table54IP and IP,
            // mapped by name to Full/Rounding for Table24 and to FullPrec/FullRound for TP25 and
            // TP27.
            OptionGroup precision = AddOptionGroup(OptionGroupType.Radio, "Precision");
            precision.AddOption("Full");
            precision.AddOption("Rounding", false);

            // Yes is the default, so unless this is changed both table builders show only standard
            // density; No lets FRT choose between volume and mass layouts.
            OptionGroup hideLineAndVCFTables = AddOptionGroup(OptionGroupType.Radio, "HideLineAndVCFTables", "Hide Line And VCF Tables");
            hideLineAndVCFTables.AddOption("Yes", true, false);
            hideLineAndVCFTables.AddOption("No", false, false);
        }

        protected override void InitInputs()
        {
            // Coverage factor for the Ctl and Cpl terms and for combining the totals; the measured
            // pressure, temperature and density terms use the separate field divisors instead.
            kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "Fp", "Compressibility", 0.0, false, new UTPerPressure(), PerPressureUnits.Bar);
            this.AddInput("Inputs", "Omega", "Thermal expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            this.AddInput("Inputs", "K0", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Defaults to 1.01325 bar, one standard atmosphere. Every GetSubCalcOutputs branch
            // writes it to its object and Fun_UE uses it as the zero point of the pressure
            // factors, whether or not an option has enabled it.
            this.AddInput("Inputs", "Pe", "Vapour pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Pd here is densitometer pressure while pd below is measured density; the ids differ
            // only by letter case and the code reads each by its exact id.
            this.AddInput("Inputs", "Pd", "Densitometer pressure", 0.0, true, new UTPressureU(), PressureUUnits.bar);
            this.AddInput("Inputs", "Td", "Densitometer temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // U_Ctl and U_Cpl are read only when DR_Unc is Manual; with API selected their values
            // are ignored.
            this.AddInput("Inputs", "U_Ctl", "Ctl model uncertainty", 0, false, new UTFactor(), FactorUnits.PerCent).Description = "Uncertainty in temperature correction on fluid volume";
            this.AddInput("Inputs", "U_Cpl", "Cpl model uncertainty", 0, false, new UTFactor(), FactorUnits.PerCent).Description = "Uncertainty in pressure correction on fluid volume";
            this.AddInput("Inputs", "Pm", "Line pressure", 0.0, false, new UTPressureU(), PressureUUnits.bar).Description = "** Will come from B001 **";
            this.AddInput("Inputs", "Tm", "Line temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius).Description = "** Will come from B003 **";
            
            this.AddInput("Inputs", "pd", "Measured density", 800.0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            // All five measurement uncertainties default to 0, and a zero uncertainty yields zero
            // sensitivity and zero contribution, so every budget row is empty until these are set.
            this.AddInput("Inputs", "U_pressm", "Uncertainty in pressure", 0, false, new UTPressureU(), PressureUUnits.bar).Description = "** Will come from B001 **";
            this.AddInput("Inputs", "U_tempm", "Uncertainty in temperature", 0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius).Description = "** Will come from B003 **";
            this.AddInput("Inputs", "U_Mden", "Uncertainty in density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            this.AddInput("Inputs", "U_pressd", "Uncertainty in densitometer pressure", 0, false, new UTPressureU(), PressureUUnits.bar).Description = "** Will come from B001 **";
            this.AddInput("Inputs", "U_tempd", "Uncertainty in densitometer temperature", 0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius).Description = "** Will come from B003 **";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Cell order within rows 0, 1 and 7 of BlockCalculations is [0] expanded absolute, [1]
            // expanded relative, [2] standard absolute and [3] the value, the first three taken
            // from Fun_Comb_Unc. Each lambda calls BlockCalculations itself and nothing is cached
            // in this class.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "VCF", () => BlockCalculations()[0][3], true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "VCFStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "VCFExpAbsUnc", "Expanded absolute uncertainty", () => BlockCalculations()[0][0], true, new UTScalar(), ScalarUnits.Scalar),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "VCFExpRelUnc", "Expanded relative uncertainty", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 1 holds line density (Vol_ambUE) and its uncertainties from the Sens_Vol
            // combination.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "LineDen", "Line density", () => BlockCalculations()[1][3], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "LineDenStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "LineDenExpAbsUnc", "Expanded absolute uncertainty", () => BlockCalculations()[1][0], true, new UTDensity(), DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "LineDenExpRelUnc", "Expanded relative uncertainty", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 7 holds standard density (Den_ambUE) and its uncertainties from the Sens_Den
            // combination.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "StdDen", "Standard density", () => BlockCalculations()[7][3], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "StdDenStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[7][2], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "StdDenExpAbsUnc", "Expanded absolute uncertainty", () => BlockCalculations()[7][0], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "StdDenExpRelUnc", "Expanded relative uncertainty", () => BlockCalculations()[7][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links options to the option groups and inputs they enable. The calculation does not
        /// consult activation: it reads each input's current value whatever is enabled.
        /// </summary>
        protected override void InitActivations()
        {
            Option API2004_chk = this.GetOptionGroup("Calc").GetOption("API2004");
            API2004_chk.Activates(this.GetOptionGroup("ComGroup"));
            API2004_chk.Activates(this.GetOptionGroup("StdTemp2"));
            // Pe is enabled from four places (API2004, User, VapPress Include and VapPress2
            // Include), yet every calculation path reads it.
            API2004_chk.Activates(this.GetInput("Pe"));

            Option API1980_chk = this.GetOptionGroup("Calc").GetOption("API1980");
            API1980_chk.Activates(this.GetOptionGroup("ProductGroup"));
            API1980_chk.Activates(this.GetOptionGroup("StdTemp"));
            API1980_chk.Activates(this.GetOptionGroup("VapPress"));
            API1980_chk.Activates(this.GetOptionGroup("Precision"));

            // Table24 enables no standard temperature or product group, and its GetSubCalcOutputs
            // branch copies neither.
            Option Table24 = this.GetOptionGroup("Calc").GetOption("Table24");
            Table24.Activates(this.GetOptionGroup("VapPress"));
            Table24.Activates(this.GetOptionGroup("Precision"));

            Option Table54API = this.GetOptionGroup("Calc").GetOption("Table54API");
            Table54API.Activates(this.GetOptionGroup("VapPress"));
            Table54API.Activates(this.GetOptionGroup("Precision"));

            Option Table54IP = this.GetOptionGroup("Calc").GetOption("Table54IP");
            Table54IP.Activates(this.GetOptionGroup("VapPress"));
            Table54IP.Activates(this.GetOptionGroup("Precision"));

            Option IP = this.GetOptionGroup("Calc").GetOption("IP");
            IP.Activates(this.GetOptionGroup("ProductGroup"));
            IP.Activates(this.GetOptionGroup("StdTemp"));
            IP.Activates(this.GetOptionGroup("VapPress"));
            IP.Activates(this.GetOptionGroup("Precision"));

            // TP25 and TP27 enable the groups their branches copy into the objects: StdTemp2,
            // VapPress2 and Precision.
            Option TP25 = this.GetOptionGroup("Calc").GetOption("TP25");
            TP25.Activates(this.GetOptionGroup("StdTemp2"));
            TP25.Activates(this.GetOptionGroup("VapPress2"));
            TP25.Activates(this.GetOptionGroup("Precision"));

            Option TP27 = this.GetOptionGroup("Calc").GetOption("TP27");
            TP27.Activates(this.GetOptionGroup("StdTemp2"));
            TP27.Activates(this.GetOptionGroup("VapPress2"));
            TP27.Activates(this.GetOptionGroup("Precision"));

            // User enables exactly the values Fun_UE needs beyond the measurements: Pe, Fp, Omega
            // and the StdTemp2 choice that sets its base temperature.
            Option user_chk = this.GetOptionGroup("Calc").GetOption("User");
            user_chk.Activates(this.GetOptionGroup("StdTemp2"));
            user_chk.Activates(this.GetInput("Pe"));
            user_chk.Activates(this.GetInput("Fp"));
            user_chk.Activates(this.GetInput("Omega"));

            // Omega is also enabled for a user-entered commodity group; the API2004 branch passes
            // it to its object's Thermal input.
            Option userfactors_chk = this.GetOptionGroup("ComGroup").GetOption("User");
            userfactors_chk.Activates(this.GetInput("Omega"));

            // K0 to K2 are passed on by the API1980 and IP branches.
            Option productGroup_Other = this.GetOptionGroup("ProductGroup").GetOption("Other");
            productGroup_Other.Activates(this.GetInput("K0"));
            productGroup_Other.Activates(this.GetInput("K1"));
            productGroup_Other.Activates(this.GetInput("K2"));

            Option IncludeVapPress = this.GetOptionGroup("VapPress").GetOption("VapPress");
            IncludeVapPress.Activates(this.GetInput("Pe"));

            Option include2 = this.GetOptionGroup("VapPress2").GetOption("Include");
            include2.Activates(this.GetInput("Pe"));

            // Manual replaces the API chart values with the two model-uncertainty inputs.
            Option calcRef_chk = this.GetOptionGroup("DR_Unc").GetOption("Manual");
            calcRef_chk.Activates(this.GetInput("U_Ctl"));
            calcRef_chk.Activates(this.GetInput("U_Cpl"));
        }

        // Update calculation methods
        private double[][] BlockCalculations()
        {
            int prec = this.GetOptionGroup("Precision").GetOption("Full").BoolValue ? 0 : 1;
            int sett2NumberofCalcOption = 0;
            // Numbers the Calc selection 0 to 7 for add_in. API2004 and Table24 both stay 0
            // because Table24 is not tested. Within this method only 7 (User) changes the path.
            int calcSelection = 0;
            if (this.GetOptionGroup("Calc").GetOption("API1980").BoolValue) { calcSelection = 1; }
            else if (this.GetOptionGroup("Calc").GetOption("Table54API").BoolValue) { calcSelection = 2; }
            else if (this.GetOptionGroup("Calc").GetOption("Table54IP").BoolValue) { calcSelection = 3; }
            else if (this.GetOptionGroup("Calc").GetOption("IP").BoolValue) { calcSelection = 4; }
            else if (this.GetOptionGroup("Calc").GetOption("TP25").BoolValue) { calcSelection = 5; }
            else if (this.GetOptionGroup("Calc").GetOption("TP27").BoolValue) { calcSelection = 6; }
            else if (this.GetOptionGroup("Calc").GetOption("User").BoolValue) { calcSelection = 7; }

            // For API1980 and IP the index is 0 when StdTemp is 15 and 1 otherwise. For API2004,
            // TP27 and User it follows StdTemp2: 15 gives 0, 20 gives 1, else 2. Other references
            // keep 0. Fun_UE reads it and runs only for User.
            if (calcSelection == 1 || calcSelection == 4) //API1980, IP
            {
                if (this.GetOptionGroup("StdTemp").GetOption("15").BoolValue) { sett2NumberofCalcOption = 0; }
                else { sett2NumberofCalcOption = 1; }
            }
            else if (calcSelection == 0 || calcSelection == 6 || calcSelection == 7) //API2004, TP27, User
            { if (this.GetOptionGroup("StdTemp2").GetOption("15").BoolValue) { sett2NumberofCalcOption = 0; } else if (this.GetOptionGroup("StdTemp2").GetOption("20").BoolValue) { sett2NumberofCalcOption = 1; } else { sett2NumberofCalcOption = 2; } }

            // Seven quantities in the order shared by m_unc, PD_Div, every sensitivity array and
            // the budget rows. Ctl and Cpl are nominal factors of 1 so that a step of h changes
            // them to 1 ± h.
            double[] inp = {
                           (double)this.GetInput("Pm").InputUnit, 
                           (double)this.GetInput("Tm").InputUnit, 
                           (double)this.GetInput("pd").InputUnit, 
                           (double)this.GetInput("Pd").InputUnit, 
                           (double)this.GetInput("Td").InputUnit,
                           1,//Ctl
                           1//Cpl
                           }; //Input value for Blocks (LP, LT, Den, Pd, Td, Ctl, Cpl)
            
            // Fun_UE and Fun_sens read these six values by position, so the order here is part of
            // their contract.
            double[] add_in = {
                           (double)this.GetInput("Pe").InputUnit, 
                           (double)this.GetInput("Omega").InputUnit, 
                           (double)this.GetInput("Fp").InputUnit, 
                           prec, 
                           sett2NumberofCalcOption, 
                           calcSelection
                           };//Additional inputs needed

            double mass_std, Vol_ambUE, Den_ambUE;
            // Fun_UE returns the ratio at [0], line density at [4] and standard density at [5].
            // These land in mass_std, Vol_ambUE and Den_ambUE, which therefore hold ratio, line
            // density and standard density.
            if (calcSelection == 7)
            {
                var funUeOut = Fun_UE(inp, add_in);
                mass_std = funUeOut[0];
                Vol_ambUE = funUeOut[4];
                Den_ambUE = funUeOut[5];
            }
            else
            {
                // GetSubCalcOutputs returns {standard, line}. For example {850, 830} gives
                // Den_ambUE 850, Vol_ambUE 830 and mass_std = 830 / 850 ≈ 0.97647, the value shown
                // as VCF.
                var Output = GetSubCalcOutputs();
                Vol_ambUE = Output[1];
                Den_ambUE = Output[0];
                mass_std = Vol_ambUE / Den_ambUE;
            }

            double Ctl_err, Cpl_err;
            // The chart functions return percent, so dividing by 100 gives a fraction. For example
            // a line temperature of 333.15 K is 140 °F, the chart gives 0.13 and Ctl_err becomes
            // 0.0013.
            if (this.GetOptionGroup("DR_Unc").GetOption("API").BoolValue)
            {
                Ctl_err = Fun_UCtl_API((double)this.GetInput("Tm").InputUnit) / 100;
                Cpl_err = Fun_UCpl_API((double)this.GetInput("Pm").InputUnit) / 100;
            } // Ctl, Cpl
            else
            {
                Ctl_err = (double)this.GetInput("U_Ctl").InputUnit;
                Cpl_err = (double)this.GetInput("U_Cpl").InputUnit;
            }

            // Uncertainties in inp order; the last two are the fractions chosen above rather than
            // input values.
            double[] m_unc = {
                              (double)this.GetInput("U_pressm").InputUnit,
                              (double)this.GetInput("U_tempm").InputUnit,
                              (double)this.GetInput("U_Mden").InputUnit,
                              (double)this.GetInput("U_pressd").InputUnit,
                              (double)this.GetInput("U_tempd").InputUnit,
                              Ctl_err,
                              Cpl_err
                              };//Inputs uncertainties for Blocks (LP, LT, Den, Pd, Td, Ctl, Cpl)
            
            // Divisor per quantity in inp order. The field k-factors cover pressures, temperatures
            // and measured density, and the KFactor input covers Ctl and Cpl. UpdateInputTable
            // shows this row as its divisor column.
            double[] PD_Div = {
                               pressureKfactor,
                               temperatureKfactor, 
                               measuredDensityKfactor, 
                               pressureKfactor, 
                               temperatureKfactor, 
                               (double)kfactor.InputUnit, 
                               (double)kfactor.InputUnit
                               };//Distribution k-factor

            double[] Sens;
            // Flag 0 asks CalculateSensitivity for slopes of the line-to-standard ratio. Each
            // entry with positive uncertainty costs two GetSubCalcOutputs runs (four for Ctl and
            // Cpl), so the three sensitivity arrays take up to 54 runs on top of the one at the
            // start.
            if (calcSelection != 7)
            {
                Sens = new double[]{
                                     CalculateSensitivity(0, (double)this.GetInput("U_pressm").InputUnit, PD_Div[0], 0), 
                                     CalculateSensitivity(1, (double)this.GetInput("U_tempm").InputUnit, PD_Div[1], 0), 
                                     CalculateSensitivity(2, (double)this.GetInput("U_Mden").InputUnit, PD_Div[2], 0), 
                                     CalculateSensitivity(3, (double)this.GetInput("U_pressd").InputUnit, PD_Div[3], 0), 
                                     CalculateSensitivity(4, (double)this.GetInput("U_tempd").InputUnit, PD_Div[4], 0),
                                     CalculateSensitivity(5, Ctl_err, PD_Div[5], 0), 
                                     CalculateSensitivity(6, Cpl_err, PD_Div[6], 0)
                                   };
            }
            else
            {
                // Fun_sens steps inp in place but sets each entry back (up to rounding) before
                // moving on, so inp can be reused by the two later calls.
                Sens = Fun_sens(inp, m_unc, PD_Div, add_in, 0)[0];
            }

            // Combines the uncertainties, divisors and ratio slopes around mass_std with the
            // KFactor input; the first three elements of the result feed row 0 as described in
            // InitOutputs.
            double[] mass_comb_unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, Sens, mass_std, (double)kfactor.InputUnit);

            double[] Sens_Vol;
            if (calcSelection != 7)
            {
                // Same seven slopes with flag 1, taken on line density.
                Sens_Vol = new double[]{
                                     CalculateSensitivity(0, (double)this.GetInput("U_pressm").InputUnit, PD_Div[0], 1),
                                     CalculateSensitivity(1, (double)this.GetInput("U_tempm").InputUnit, PD_Div[1], 1),
                                     CalculateSensitivity(2, (double)this.GetInput("U_Mden").InputUnit, PD_Div[2], 1),
                                     CalculateSensitivity(3, (double)this.GetInput("U_pressd").InputUnit, PD_Div[3], 1),
                                     CalculateSensitivity(4, (double)this.GetInput("U_tempd").InputUnit, PD_Div[4], 1),
                                     CalculateSensitivity(5, Ctl_err, PD_Div[5], 1), 
                                     CalculateSensitivity(6, Cpl_err, PD_Div[6], 1)
                                   };
            }
            else
            {
                Sens_Vol = Fun_sens(inp, m_unc, PD_Div, add_in, 1)[0];
            }
            // Line-density combination around Vol_ambUE, feeding row 1.
            double[] volume_comb_unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, Sens_Vol, Vol_ambUE, (double)kfactor.InputUnit);

            double[] Sens_Den;
            if (calcSelection != 7)
            {
                // Flag 2 gives slopes of standard density; stepping only line pressure or
                // temperature leaves the first solve untouched in the two-step branches.
                Sens_Den = new double[]{
                                     CalculateSensitivity(0, (double)this.GetInput("U_pressm").InputUnit, PD_Div[0], 2),
                                     CalculateSensitivity(1, (double)this.GetInput("U_tempm").InputUnit, PD_Div[1], 2),
                                     CalculateSensitivity(2, (double)this.GetInput("U_Mden").InputUnit, PD_Div[2], 2),
                                     CalculateSensitivity(3, (double)this.GetInput("U_pressd").InputUnit, PD_Div[3], 2),
                                     CalculateSensitivity(4, (double)this.GetInput("U_tempd").InputUnit, PD_Div[4], 2),
                                     CalculateSensitivity(5, Ctl_err, PD_Div[5], 2), 
                                     CalculateSensitivity(6, Cpl_err, PD_Div[6], 2)
                                   };
            }
            else
            {
                Sens_Den = Fun_sens(inp, m_unc, PD_Div, add_in, 2)[0];
            }
            // Standard-density combination around Den_ambUE, feeding row 7.
            double[] dens_amb_comb_unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, Sens_Den, Den_ambUE, (double)kfactor.InputUnit);

            // Row layout: 0 ratio group, 1 line-density group, 2 PD_Div, 3 Sens, 4 Sens_Vol, 5
            // {Ctl_err, Cpl_err}, 6 Sens_Den, 7 standard-density group. InitOutputs reads rows 0,
            // 1 and 7 and UpdateInputTable reads 2 to 6, so any reordering must change all three.
            var blocOutput = new double[][]{
                                                 new double[]{ 
                                                     mass_comb_unc[0], 
                                                     mass_comb_unc[1] ,
                                                     mass_comb_unc[2],
                                                     mass_std},
                                                 new double[]{ 
                                                     volume_comb_unc[0], 
                                                     volume_comb_unc[1] ,
                                                     volume_comb_unc[2],
                                                     Vol_ambUE},
                                                 PD_Div,
                                                 Sens,
                                                 Sens_Vol,
                                                 new double[]{Ctl_err , Cpl_err},
                                                 Sens_Den,
                                                 new double[]{ 
                                                     dens_amb_comb_unc[0], 
                                                     dens_amb_comb_unc[1] ,
                                                     dens_amb_comb_unc[2],
                                                     Den_ambUE}
                                                 };

            return blocOutput;
        }


        /// <summary>
        /// Returns {standard density, line density} for the selected Calc reference by configuring
        /// one held object. Each argument, when non-null, is unboxed as double and replaces the
        /// input this calculation would read, which is how CalculateSensitivity steps one quantity.
        /// Arguments must be boxed doubles, since casting a boxed int to double throws
        /// InvalidCastException. With no matching branch, as for User, both results stay 0.
        /// </summary>
        private double[] GetSubCalcOutputs(object linePressure = null, object lineTemperature = null, object measuredDensity = null, object densPressure = null, object densTemp = null, object standardDensity = null)
        {
            double standardDensityOutput = 0d; 
            double densityOutput = 0d;    

            Mitevik.Pelrevo.Calculation.OptionGroup calculationReference = this.GetOptionGroup("Calc");

            if (calculationReference.GetOption("API2004").BoolValue)
            {
                // FirstOrDefault returns null when no option in the group is selected, and reading
                // Id then throws NullReferenceException; every copy by Id below has the same
                // precondition.
                IOption commGroup = this.GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault(); 
                c251.GetOptionGroup("ComGroup").GetOption(commGroup.Id).Value = true;
                commGroup = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(commGroup.Id).Value = true;

                // Each branch calls AllInputsToSiUnit on its object before writing inputs. It then
                // writes the plain double casts of this calculation's inputs, the form
                // Fun_UCtl_API and Fun_UCpl_API document as kelvin and pascals.
                c251.AllInputsToSiUnit();

                // With a standardDensity override the object goes straight from that value to line
                // density at line conditions, and standardDensityOutput stays 0;
                // CalculateSensitivity, the only caller passing it, reads only element [1].
                if (standardDensity != null)
                {
                    c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                    c251.GetInput("StdDensity").Value = (double)standardDensity;
                    c251.GetInput("Pressure").Value = (double)this.GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = (double)this.GetInput("Tm").InputUnit;
                    c251.GetInput("Vapour").Value = (double)this.GetInput("Pe").InputUnit;
                    densityOutput = (double)c251.GetOutput("Density").OutputUnit;
                }
                else
                {
                    // Without an override a single solve goes from measured density at
                    // densitometer conditions (the Alt inputs) to line conditions. Omega goes to
                    // Thermal here, unlike the override path.
                    c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
                    c251.GetInput("AltPressure").Value =
                        densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                    c251.GetInput("AltTemp").Value =
                        densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                    c251.GetInput("AltDensity").Value =
                        measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;


                    c251.GetInput("Pressure").Value =
                        linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value =
                        lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;

                    c251.GetInput("Vapour").Value = (double)this.GetInput("Pe").InputUnit;
                    c251.GetInput("Thermal").Value = (double)this.GetInput("Omega").InputUnit;
                    
                    // Both results come from the same solve: standard density as an intermediate
                    // of the object and line density as its output.
                    standardDensityOutput = (double)c251.GetIntermediate("StdDen").OutputUnit;
                    densityOutput = (double)c251.GetOutput("Density").OutputUnit;
                }
            }
            else if (calculationReference.GetOption("API1980").BoolValue)
            {
                // API1980 and the remaining branches solve twice on one object: first standard
                // density from measured density at densitometer pressure and temperature, then
                // line density from that standard density at line conditions. Solve For is set to
                // StdDen first because an earlier call may have left it on Den.
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;

                c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                IOption commGroup = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("ProductGroup").GetOption(commGroup.Id).Value = true;
                commGroup = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(commGroup.Id).Value = true;
                commGroup = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(commGroup.Id).Value = true;

                if (this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue)
                {
                    c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                }
                else
                {
                    c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                }

                // Conversion runs after the options are set and before any input value is written.
                c023.AllInputsToSiUnit();
                c023.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c023.GetInput("T").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                c023.GetInput("Density").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                c023.GetInput("Equilibrium Pressure").Value = (double)this.GetInput("Pe").InputUnit;
                c023.GetInput("K0").Value = (double)this.GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double)this.GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double)this.GetInput("K2").InputUnit;

                // Must be read before Solve For, Pressure and T are switched below, since the same
                // object is then reconfigured for line conditions. This computed value is what
                // element [0] returns even when an override is given; the override feeds only the
                // second solve.
                standardDensityOutput = (double)c023.GetOutput("Standard Density").OutputUnit;
                
                // Second solve: override or computed standard density in, line pressure and
                // temperature in place of the densitometer values.
                c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c023.GetInput("Standard Density").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;
                c023.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                c023.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;

                densityOutput = (double)c023.GetOutput("Density").OutputUnit;
            }
            else if (calculationReference.GetOption("Table24").BoolValue)
            {
                // Table24 fixes the density input mode to Density and maps Full/Rounding by name
                // into its Rnd group rather than copying an Id.
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;

                c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;

                if (this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue)
                {
                    c303.GetOptionGroup("VapPress").GetOption("Include").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("VapPress").GetOption("Include").Value = false;
                }
                if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }

                c303.AllInputsToSiUnit();

                // DummyEqPress receives a fixed 101325.0 while EqPress receives Pe; in the second
                // solve the standard density is written to StdDen rather than a Standard Density
                // input.
                c303.GetInput("DummyEqPress").Value = 101325.0;
                c303.GetInput("Temp").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                c303.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c303.GetInput("LineDen").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                c303.GetInput("EqPress").Value = (double)this.GetInput("Pe").InputUnit;

                standardDensityOutput = (double)c303.GetOutput("StdDensity").OutputUnit;

                c303.GetOptionGroup("Solve").GetOption("Density").Value = true;

                c303.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                c303.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                c303.GetInput("StdDen").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;

                densityOutput = (double)c303.GetOutput("Density").OutputUnit;
            }
            else if (calculationReference.GetOption("Table54API").BoolValue)
            {
                // Same two-step pattern as API1980, with Density Range on Auto, the
                // vapour-pressure Include from VapPress and Precision copied by Id; no product
                // group or standard temperature is copied.
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;

                c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                if (this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue)
                {
                    c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                }
                else
                {
                    c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                }
                IOption commGroup = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c012.GetOptionGroup("Precision").GetOption(commGroup.Id).Value = true;
                c012.AllInputsToSiUnit();


                c012.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c012.GetInput("T").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                c012.GetInput("Density").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                c012.GetInput("Equilibrium Pressure").Value =
                    (double)this.GetInput("Pe").InputUnit;

                standardDensityOutput = (double)c012.GetOutput("Standard Density").OutputUnit;

                c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;

                c012.GetInput("Standard Density").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;
                c012.GetInput("Pressure").Value =
                    linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                c012.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;

                densityOutput = (double)c012.GetOutput("Density").OutputUnit;
            }
            else if (calculationReference.GetOption("Table54IP").BoolValue)
            {
                // Same two-step pattern as Table54API, but this object receives no Density Range
                // option.
                c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                if (this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue)
                {
                    c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                }
                else
                {
                    c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                }
                IOption commGroup = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c019.GetOptionGroup("Precision").GetOption(commGroup.Id).Value = true;
                c019.AllInputsToSiUnit();


                c019.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c019.GetInput("T").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;

                c019.GetInput("Density").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                c019.GetInput("Equilibrium Pressure").Value =
                    (double)this.GetInput("Pe").InputUnit;

                standardDensityOutput = (double)c019.GetOutput("Standard Density").OutputUnit;

                c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;

                c019.GetInput("Standard Density").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;

                c019.GetInput("Pressure").Value =
                    linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                c019.GetInput("T").Value =
                    lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;

                densityOutput = (double)c019.GetOutput("Density").OutputUnit;
            }
            else if (calculationReference.GetOption("IP").BoolValue)
            {
                // Copies Precision, ProductGroup and StdTemp by Id and, like API1980, passes K0 to
                // K2, which ProductGroup Other enables.
                c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

                if (this.GetOptionGroup("VapPress").GetOption("VapPress").BoolValue)
                {
                    c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
                }
                else
                {
                    c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = false;
                }
                IOption commGroup = this.GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("Precision").GetOption(commGroup.Id).Value = true;

                commGroup = this.GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(commGroup.Id).Value = true;

                commGroup = this.GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(commGroup.Id).Value = true;

                c022.AllInputsToSiUnit();
                
                c022.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c022.GetInput("T").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;

                c022.GetInput("Density").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;


                c022.GetInput("Equilibrium Pressure").Value =
                    (double)this.GetInput("Pe").InputUnit;
                c022.GetInput("K0").Value =
                    (double)this.GetInput("K0").InputUnit;
                c022.GetInput("K1").Value =
                    (double)this.GetInput("K1").InputUnit;
                c022.GetInput("K2").Value =
                    (double)this.GetInput("K2").InputUnit;

                standardDensityOutput = (double)c022.GetOutput("Standard Density").OutputUnit;

                c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c022.GetInput("Standard Density").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;
                c022.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;
                c022.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;

                densityOutput = (double)c022.GetOutput("Density").OutputUnit;
            }
            else if (calculationReference.GetOption("TP25").BoolValue)
            {
                // VapPress2 and StdTemp2 are copied by Id into this object's VapPress and StdTemp
                // groups, and Pe goes to its VapPress input. In the second solve the standard
                // density is written to DensityCon.
                c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

                IOption commGroup = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("VapPress").GetOption(commGroup.Id).Value = true;
                commGroup = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("StdTemp").GetOption(commGroup.Id).Value = true;

                if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                c295.AllInputsToSiUnit();

                c295.GetInput("Temp").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                c295.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c295.GetInput("Density").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;

                c295.GetInput("VapPress").Value = (double)this.GetInput("Pe").InputUnit;

                standardDensityOutput = (double)c295.GetOutput("StdDensity").OutputUnit;

                c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                c295.GetInput("DensityCon").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;
                c295.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                c295.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;

                densityOutput = (double)c295.GetOutput("Density").OutputUnit;
            }
            else if (calculationReference.GetOption("TP27").BoolValue)
            {
                // Same configuration as the TP25 branch, applied to c296.
                c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

                IOption commGroup = this.GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(commGroup.Id).Value = true;
                commGroup = this.GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(commGroup.Id).Value = true;

                if (this.GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                c296.AllInputsToSiUnit();

                c296.GetInput("Temp").Value =
                    densTemp != null ? (double)densTemp : (double)this.GetInput("Td").InputUnit;
                c296.GetInput("Pressure").Value =
                    densPressure != null ? (double)densPressure : (double)this.GetInput("Pd").InputUnit;
                c296.GetInput("Density").Value =
                    measuredDensity != null ? (double)measuredDensity : (double)this.GetInput("pd").InputUnit;
                c296.GetInput("VapPress").Value = (double)this.GetInput("Pe").InputUnit;

                standardDensityOutput = (double)c296.GetOutput("StdDensity").OutputUnit;

                c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                c296.GetInput("DensityCon").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityOutput;

                c296.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)this.GetInput("Tm").InputUnit;
                c296.GetInput("Pressure").Value = linePressure != null ? (double)linePressure : (double)this.GetInput("Pm").InputUnit;

                densityOutput = (double)c296.GetOutput("Density").OutputUnit;
            }


            // The order {standard, line} is relied on by BlockCalculations (Output[0], Output[1])
            // and by every flag switch in CalculateSensitivity.
            return new double[] { standardDensityOutput, densityOutput };
        }


        /// <summary>
        /// Central-difference slope of one result against one input for the sub-calculation path.
        /// index follows inp order (0 Pm, 1 Tm, 2 pd, 3 Pd, 4 Td, 5 Ctl, 6 Cpl). sensitivityFlag 0
        /// selects the line/standard ratio, 1 line density, and any other value standard density. A
        /// non-positive uncertainty returns 0 with no runs; any other index with positive
        /// uncertainty returns 1.
        /// </summary>
        private double CalculateSensitivity(int index, double uncertaintyValue, double pDDivValue, int sensitivityFlag)
        {
            double Sens_Out = 0;

            if (uncertaintyValue > 0)
            {
                if (index == 0) // Pm
                {
                    var value0 = (double)this.GetInput("Pm").InputUnit;
                    // The half-step is the standard uncertainty u/k: u = 20000 with k = 2 gives h
                    // = 10000 either side of the current value.
                    var h = uncertaintyValue / pDDivValue;

                    var plusH = value0 + h;
                    var minusH = value0 - h;
                    double plusOutput, minusOutput;
                    // Only linePressure is overridden, so densitometer conditions and measured
                    // density keep their own values in both runs.
                    double[] minusOutputs = GetSubCalcOutputs(linePressure: minusH);
                    double[] plusOutputs = GetSubCalcOutputs(linePressure: plusH);

                    // Case 0 divides element [1] by [0], line over standard, matching mass_std in
                    // BlockCalculations.
                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = minusOutputs[1] / minusOutputs[0];
                            plusOutput = plusOutputs[1] / plusOutputs[0];
                            break;
                        case 1:
                            minusOutput = minusOutputs[1];
                            plusOutput = plusOutputs[1];
                            break;
                        default:
                            minusOutput = minusOutputs[0];
                            plusOutput = plusOutputs[0];
                            break;
                    }

                    // Example: ratios 0.97660 at +h and 0.97640 at −h with h = 10000 give (0.97660
                    // − 0.97640) / 20000 = 1e-8 per unit of pressure.
                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else if (index == 1) // Tm
                {
                    // Same pattern with only lineTemperature stepped.
                    var value0 = (double)this.GetInput("Tm").InputUnit;
                    var h = uncertaintyValue / pDDivValue;

                    var plusH = value0 + h;
                    var minusH = value0 - h;
                    double plusOutput, minusOutput;
                    double[] minusOutputs = GetSubCalcOutputs(lineTemperature: minusH);
                    double[] plusOutputs = GetSubCalcOutputs(lineTemperature: plusH);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = minusOutputs[1] / minusOutputs[0];
                            plusOutput = plusOutputs[1] / plusOutputs[0];
                            break;
                        case 1:
                            minusOutput = minusOutputs[1];
                            plusOutput = plusOutputs[1];
                            break;
                        default:
                            minusOutput = minusOutputs[0];
                            plusOutput = plusOutputs[0];
                            break;
                    }

                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else if (index == 2) // Den
                {
                    // Stepping measured density moves the first solve and, through the standard
                    // density, the second one too.
                    var value0 = (double)this.GetInput("pd").InputUnit;
                    var h = uncertaintyValue / pDDivValue;

                    var plusH = value0 + h;
                    var minusH = value0 - h;
                    double plusOutput, minusOutput;
                    double[] minusOutputs = GetSubCalcOutputs(measuredDensity: minusH);
                    double[] plusOutputs = GetSubCalcOutputs(measuredDensity: plusH);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = minusOutputs[1] / minusOutputs[0];
                            plusOutput = plusOutputs[1] / plusOutputs[0];
                            break;
                        case 1:
                            minusOutput = minusOutputs[1];
                            plusOutput = plusOutputs[1];
                            break;
                        default:
                            minusOutput = minusOutputs[0];
                            plusOutput = plusOutputs[0];
                            break;
                    }

                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else if (index == 3) // Pd
                {
                    // Only the densitometer pressure of the first solve is stepped.
                    var value0 = (double)this.GetInput("Pd").InputUnit;
                    var h = uncertaintyValue / pDDivValue;

                    var plusH = value0 + h;
                    var minusH = value0 - h;
                    double plusOutput, minusOutput;
                    double[] minusOutputs = GetSubCalcOutputs(densPressure: minusH);
                    double[] plusOutputs = GetSubCalcOutputs(densPressure: plusH);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = minusOutputs[1] / minusOutputs[0];
                            plusOutput = plusOutputs[1] / plusOutputs[0];
                            break;
                        case 1:
                            minusOutput = minusOutputs[1];
                            plusOutput = plusOutputs[1];
                            break;
                        default:
                            minusOutput = minusOutputs[0];
                            plusOutput = plusOutputs[0];
                            break;
                    }

                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else if (index == 4) // Td
                {
                    // Only the densitometer temperature of the first solve is stepped.
                    var value0 = (double)this.GetInput("Td").InputUnit;
                    var h = uncertaintyValue / pDDivValue;

                    var plusH = value0 + h;
                    var minusH = value0 - h;
                    double plusOutput, minusOutput;
                    double[] minusOutputs = GetSubCalcOutputs(densTemp: minusH);
                    double[] plusOutputs = GetSubCalcOutputs(densTemp: plusH);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = minusOutputs[1] / minusOutputs[0];
                            plusOutput = plusOutputs[1] / plusOutputs[0];
                            break;
                        case 1:
                            minusOutput = minusOutputs[1];
                            plusOutput = plusOutputs[1];
                            break;
                        default:
                            minusOutput = minusOutputs[0];
                            plusOutput = plusOutputs[0];
                            break;
                    }

                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else if (index == 5) // Ctl
                {
                    // Ctl has no input of its own: its nominal value is 1 and the step acts as a
                    // factor. Standard density from an unchanged run is divided by 1 ± h, line
                    // density is solved again from that value through the standardDensity
                    // override, then multiplied by 1 ± h.
                    var h = uncertaintyValue / pDDivValue;
                    var value0 = 1;
                    var value1 = 1;

                    var plusH = value0 + h;
                    var minusH = value0 - h;

                    double[] subCalcOutputs = GetSubCalcOutputs();
                    double[] intermediateCalcOutputs;
                    
                    double CtlOutput = 0, CplOutput = 0;

                    double minusOutput, plusOutput;

                    // Example: h = 0.00025 and standard density 850 give CtlOutput = 850 / 1.00025
                    // ≈ 849.7876, which then goes in as the override.
                    CtlOutput = subCalcOutputs[0] / (plusH * value1);
                    intermediateCalcOutputs = GetSubCalcOutputs(standardDensity: CtlOutput);
                    // Element [1] is the only part read, since the override path of
                    // GetSubCalcOutputs does not produce a usable standard density.
                    CplOutput = (double)intermediateCalcOutputs[1] * (plusH * value1);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            plusOutput = CplOutput / CtlOutput;
                            break;
                        case 1:
                            plusOutput = CplOutput;
                            break;
                        default:
                            plusOutput = CtlOutput;
                            break;
                    }

                    // The unchanged run is repeated before the minus step, so both steps start
                    // from the same base standard density.
                    subCalcOutputs = GetSubCalcOutputs();
                    CtlOutput = subCalcOutputs[0] / (minusH * value1);
                    intermediateCalcOutputs = GetSubCalcOutputs(standardDensity: CtlOutput);
                    CplOutput = (double)intermediateCalcOutputs[1] * (minusH * value1);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = CplOutput / CtlOutput;
                            break;
                        case 1:
                            minusOutput = CplOutput;
                            break;
                        default:
                            minusOutput = CtlOutput;
                            break;
                    }

                    // Divided by 2h like the measured inputs, so the slope is per unit of the
                    // dimensionless factor.
                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else if (index == 6) // Cpl
                {
                    // Cpl is stepped with the same factor scheme as Ctl, dividing standard density
                    // and multiplying the recomputed line density by 1 ± h, with h taken from the
                    // uncertainty passed in.
                    var h = uncertaintyValue / pDDivValue;
                    var value0 = 1;
                    var value1 = 1;

                    var plusH = value0 + h;
                    var minusH = value0 - h;

                    double[] subCalcOutputs = GetSubCalcOutputs();
                    double[] intermediateCalcOutputs;

                    double CtlOutput = 0, CplOutput = 0;

                    double minusOutput, plusOutput;

                    CtlOutput = subCalcOutputs[0] / (plusH * value1);
                    intermediateCalcOutputs = GetSubCalcOutputs(standardDensity: CtlOutput);
                    CplOutput = (double)intermediateCalcOutputs[1] * (plusH * value1);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            plusOutput = CplOutput / CtlOutput;
                            break;
                        case 1:
                            plusOutput = CplOutput;
                            break;
                        default:
                            plusOutput = CtlOutput;
                            break;
                    }

                    subCalcOutputs = GetSubCalcOutputs();
                    CtlOutput = subCalcOutputs[0] / (minusH * value1);
                    intermediateCalcOutputs = GetSubCalcOutputs(standardDensity: CtlOutput);
                    CplOutput = (double)intermediateCalcOutputs[1] * (minusH * value1);

                    switch (sensitivityFlag)
                    {
                        case 0:
                            minusOutput = CplOutput / CtlOutput;
                            break;
                        case 1:
                            minusOutput = CplOutput;
                            break;
                        default:
                            minusOutput = CtlOutput;
                            break;
                    }

                    Sens_Out = (plusOutput - minusOutput) / (2 * h);
                }
                else { return 1; }

            }

            // 0 here means either a non-positive uncertainty or a zero slope.
            return Sens_Out;
        }

        /// <summary>
        /// Updates all the input tables, which later will be shown if the files or html is created.
        /// </summary>
        private void UpdateInputTable()
        {
            // Three budget tables that share the same seven input rows. Row i of each table is the
            // same quantity because each row is added to VCFTable and copied into the other two
            // before the next quantity is started.
            System.Data.DataTable VCFTable = CommonFunctions.CreateInputTableAndColumns();
            System.Data.DataTable LineDenTable = CommonFunctions.CreateInputTableAndColumns();
            System.Data.DataTable StdDenTable = CommonFunctions.CreateInputTableAndColumns();

            // Runs the whole calculation again. The rows of BlockValues are arrays created by that
            // run, so the in-place scaling below changes nothing held elsewhere.
            double[][] BlockValues = BlockCalculations();

            // in_val is row 2, the PD_Div divisors, not the input values; column 4 therefore shows
            // k and unc / in_val is the standard uncertainty u/k.
            double[] in_val = BlockValues[2];
            double[] sens = BlockValues[3];
            double[] sens_vol = BlockValues[4];
            double[] sens_den = BlockValues[6];

            double sum_conv_vcf = 0, sum_conv_line_den = 0, sum_conv_std_den = 0;

            // Pressure slopes (inputs 0 and 3) are multiplied by 100000 pascals per bar to pair
            // with pressure uncertainties read in bar below: 1e-8 per Pa becomes 1e-3 per bar.
            sens[0] = sens[0] * 100000;
            sens[3] = sens[3] * 100000;

            sens_vol[0] = sens_vol[0] * 100000;
            sens_vol[3] = sens_vol[3] * 100000;

            sens_den[0] = sens_den[0] * 100000;
            sens_den[3] = sens_den[3] * 100000;

            // Unit suffixes for the text contribution cells of the two density tables.
            string densityUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            string standardDensityUnits = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);

            // Line pressure
            double unc = this.GetInput("U_pressm").InputUnit[PressureUUnits.bar];
            string unitStr = " " + EnumHelper.GetDescription(PressureUUnits.bar);
            // Columns: symbol, name, uncertainty with unit, distribution, divisor, standard
            // uncertainty, slope, contribution. Example: 0.2 bar with k = 2 gives 0.1 bar, and a
            // slope of 1e-3 per bar gives a contribution of 1e-4.
            DataRow dr = VCFTable.NewRow();
            dr[0] = "Pm"; dr[1] = "Line pressure";
            dr[2] = unc.ToString() + unitStr; dr[3] = "Normal";
            dr[4] = in_val[0];
            dr[5] = (unc / in_val[0]).ToString() + unitStr; dr[6] = sens[0]; dr[7] = (unc / in_val[0]) * sens[0];
            VCFTable.Rows.Add(dr);
            // Squares of contributions are summed for the root-sum-square row at the end of each
            // table.
            sum_conv_vcf += Math.Pow((unc / in_val[0]) * sens[0], 2);
            // ImportRow copies the row, which has already been added to VCFTable. Columns 0 to 5
            // are kept and 6 and 7 are overwritten with this table's slope and contribution; the
            // VCF table holds a number, the density tables text with a unit.
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[0][6] = sens_vol[0];
            LineDenTable.Rows[0][7] = ((unc / in_val[0]) * sens_vol[0]).ToString() + densityUnit;
            sum_conv_line_den += Math.Pow((unc / in_val[0]) * sens_vol[0], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[0][6] = sens_den[0];
            StdDenTable.Rows[0][7] = ((unc / in_val[0]) * sens_den[0]).ToString() + standardDensityUnits;
            sum_conv_std_den += Math.Pow((unc / in_val[0]) * sens_den[0], 2);

            // Line temperature
            unc = this.GetInput("U_tempm").InputUnit[TemperatureDifferenceUnits.Celcius];
            unitStr = " " + EnumHelper.GetDescription(TemperatureDifferenceUnits.Celcius);
            // Temperature slopes are used unscaled, since a step of one degree Celsius equals a
            // step of one kelvin.
            dr = VCFTable.NewRow();
            dr[0] = "Tm"; dr[1] = "Line temperature";
            dr[2] = unc.ToString() + unitStr; dr[3] = "Normal";
            dr[4] = in_val[1];
            dr[5] = (unc / in_val[1]).ToString() + unitStr; dr[6] = sens[1]; dr[7] = (unc / in_val[1]) * sens[1];
            VCFTable.Rows.Add(dr);
            sum_conv_vcf = sum_conv_vcf + Math.Pow((unc / in_val[1]) * sens[1], 2);
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[1][6] = sens_vol[1];
            LineDenTable.Rows[1][7] = ((unc / in_val[1]) * sens_vol[1]).ToString() + densityUnit;
            sum_conv_line_den = sum_conv_line_den + Math.Pow((unc / in_val[1]) * sens_vol[1], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[1][6] = sens_den[1];
            StdDenTable.Rows[1][7] = ((unc / in_val[1]) * sens_den[1]).ToString() + standardDensityUnits;
            sum_conv_std_den = sum_conv_std_den + Math.Pow((unc / in_val[1]) * sens_den[1], 2);

            // Measured density
            unc = this.GetInput("U_Mden").InputUnit[DensityUnits.Kgperm3];
            unitStr = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            // Density is already in kg/m³, so its slopes need no scaling either.
            dr = VCFTable.NewRow();
            dr[0] = "pd"; dr[1] = "Measured density";
            dr[2] = unc.ToString() + unitStr; dr[3] = "Normal";
            dr[4] = in_val[2];
            dr[5] = (unc / in_val[2]).ToString() + unitStr; dr[6] = sens[2]; dr[7] = (unc / in_val[2]) * sens[2];
            VCFTable.Rows.Add(dr);
            sum_conv_vcf = sum_conv_vcf + Math.Pow((unc / in_val[2]) * sens[2], 2);
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[2][6] = sens_vol[2];
            LineDenTable.Rows[2][7] = ((unc / in_val[2]) * sens_vol[2]).ToString() + densityUnit;
            sum_conv_line_den = sum_conv_line_den + Math.Pow((unc / in_val[2]) * sens_vol[2], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[2][6] = sens_den[2];
            StdDenTable.Rows[2][7] = ((unc / in_val[2]) * sens_den[2]).ToString() + standardDensityUnits;
            sum_conv_std_den = sum_conv_std_den + Math.Pow((unc / in_val[2]) * sens_den[2], 2);

            // Densitometer pressure
            unc = this.GetInput("U_pressd").InputUnit[PressureUUnits.bar];
            unitStr = " " + EnumHelper.GetDescription(PressureUUnits.bar);
            // Uses sens[3], already scaled to per-bar above.
            dr = VCFTable.NewRow();
            dr[0] = "Pd"; dr[1] = "Densitometer pressure";
            dr[2] = unc.ToString() + unitStr; dr[3] = "Normal";
            dr[4] = in_val[3];
            dr[5] = (unc / in_val[3]).ToString() + unitStr; dr[6] = sens[3]; dr[7] = (unc / in_val[3]) * sens[3];
            VCFTable.Rows.Add(dr);
            sum_conv_vcf = sum_conv_vcf + Math.Pow((unc / in_val[3]) * sens[3], 2);
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[3][6] = sens_vol[3];
            LineDenTable.Rows[3][7] = ((unc / in_val[3]) * sens_vol[3]).ToString() + densityUnit;
            sum_conv_line_den = sum_conv_line_den + Math.Pow((unc / in_val[3]) * sens_vol[3], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[3][6] = sens_den[3];
            StdDenTable.Rows[3][7] = ((unc / in_val[3]) * sens_den[3]).ToString() + standardDensityUnits;
            sum_conv_std_den = sum_conv_std_den + Math.Pow((unc / in_val[3]) * sens_den[3], 2);

            // Densitometer temperature
            unc = this.GetInput("U_tempd").InputUnit[TemperatureDifferenceUnits.Celcius];
            unitStr = " " + EnumHelper.GetDescription(TemperatureDifferenceUnits.Celcius);
            // Densitometer temperature row, built the same way as the line temperature row.
            dr = VCFTable.NewRow();
            dr[0] = "Td"; dr[1] = "Densitometer temperature";
            dr[2] = unc.ToString() + unitStr; dr[3] = "Normal";
            dr[4] = in_val[4];
            dr[5] = (unc / in_val[4]).ToString() + unitStr; dr[6] = sens[4]; dr[7] = (unc / in_val[4]) * sens[4];
            VCFTable.Rows.Add(dr);
            sum_conv_vcf = sum_conv_vcf + Math.Pow((unc / in_val[4]) * sens[4], 2);
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[4][6] = sens_vol[4];
            LineDenTable.Rows[4][7] = ((unc / in_val[4]) * sens_vol[4]).ToString() + densityUnit;
            sum_conv_line_den = sum_conv_line_den + Math.Pow((unc / in_val[4]) * sens_vol[4], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[4][6] = sens_den[4];
            StdDenTable.Rows[4][7] = ((unc / in_val[4]) * sens_den[4]).ToString() + standardDensityUnits;
            sum_conv_std_den = sum_conv_std_den + Math.Pow((unc / in_val[4]) * sens_den[4], 2);

            // Ctl
            unc = BlockValues[5][0];
            // The Ctl and Cpl rows take their uncertainty from row 5 of BlockValues, the
            // fractional Ctl_err and Cpl_err, carry no unit, and are divided by the KFactor input.
            dr = VCFTable.NewRow();
            dr[0] = "Ctl"; dr[1] = "Ctl model uncertainty";
            dr[2] = unc; dr[3] = "Normal";
            dr[4] = in_val[5];
            dr[5] = unc / in_val[5]; dr[6] = sens[5]; dr[7] = (unc / in_val[5]) * sens[5];
            VCFTable.Rows.Add(dr);
            sum_conv_vcf = sum_conv_vcf + Math.Pow((unc / in_val[5]) * sens[5], 2);
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[5][6] = sens_vol[5];
            LineDenTable.Rows[5][7] = ((unc / in_val[5]) * sens_vol[5]).ToString() + densityUnit;
            sum_conv_line_den = sum_conv_line_den + Math.Pow((unc / in_val[5]) * sens_vol[5], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[5][6] = sens_den[5];
            StdDenTable.Rows[5][7] = ((unc / in_val[5]) * sens_den[5]).ToString() + standardDensityUnits;
            sum_conv_std_den = sum_conv_std_den + Math.Pow((unc / in_val[5]) * sens_den[5], 2);

            // Cpl
            unc = BlockValues[5][1];
            // Cpl row, filled exactly like the Ctl row with index 6 values.
            dr = VCFTable.NewRow();
            dr[0] = "Cpl"; dr[1] = "Cpl model uncertainty";
            dr[2] = unc; dr[3] = "Normal";
            dr[4] = in_val[6];
            dr[5] = unc / in_val[6]; dr[6] = sens[6]; dr[7] = (unc / in_val[6]) * sens[6];
            VCFTable.Rows.Add(dr);
            sum_conv_vcf = sum_conv_vcf + Math.Pow((unc / in_val[6]) * sens[6], 2);
            LineDenTable.ImportRow(dr);
            LineDenTable.Rows[6][6] = sens_vol[6];
            LineDenTable.Rows[6][7] = ((unc / in_val[6]) * sens_vol[6]).ToString() + densityUnit;
            sum_conv_line_den = sum_conv_line_den + Math.Pow((unc / in_val[6]) * sens_vol[6], 2);
            StdDenTable.ImportRow(dr);
            StdDenTable.Rows[6][6] = sens_den[6];
            StdDenTable.Rows[6][7] = ((unc / in_val[6]) * sens_den[6]).ToString() + standardDensityUnits;
            sum_conv_std_den = sum_conv_std_den + Math.Pow((unc / in_val[6]) * sens_den[6], 2);

            // Addding empty row for more readable tables & output
            dr = VCFTable.NewRow();
            // Blank separator row before the total.
            VCFTable.Rows.Add(dr);

            dr = VCFTable.NewRow();
            // Root-sum-square of the contributions: 3e-5 and 4e-5 give √(9e-10 + 1.6e-9) = 5e-5.
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum_conv_vcf);
            VCFTable.Rows.Add(dr);

            dr = LineDenTable.NewRow();
            LineDenTable.Rows.Add(dr);

            dr = LineDenTable.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum_conv_line_den) + densityUnit;
            LineDenTable.Rows.Add(dr);

            dr = StdDenTable.NewRow();
            StdDenTable.Rows.Add(dr);

            dr = StdDenTable.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum_conv_std_den) + standardDensityUnits;
            StdDenTable.Rows.Add(dr);

            // Hide Yes shows only the standard-density table. Otherwise Volume shows line density
            // and VCF, and Mass shows line density and standard density. UpdateOutputTable picks
            // its rows the same way.
            if (this.GetOptionGroup("HideLineAndVCFTables").GetOption("Yes").BoolValue)
            {
                base.InputTables = new List<UncertaintyTable> { new UncertaintyTable { Name = "Standard density", Table = StdDenTable } };
            }

            else if (this.GetOptionGroup("FRT").GetOption("Volume").BoolValue)
            {
                base.InputTables = new List<UncertaintyTable>
                {
                    new UncertaintyTable { Name = "Line density", Table = LineDenTable },
                    new UncertaintyTable { Name = "Volume correction factor", Table = VCFTable }
                };
            }
            else
            {
                base.InputTables = new List<UncertaintyTable>
                {
                    new UncertaintyTable { Name = "Line density", Table = LineDenTable },
                    new UncertaintyTable { Name = "Standard density", Table = StdDenTable }
                };
            }

        }

        /// <summary>
        /// Creates the output table
        /// </summary>
        private void UpdateOutputTable()
        {
            // One row per shown result: symbol, name, value, standard absolute uncertainty,
            // distribution, k, expanded absolute uncertainty and expanded relative uncertainty in
            // percent.
            System.Data.DataTable dt = CommonFunctions.CreateOutputTableAndColumns();

            DataRow dr = dt.NewRow();

            // Starts as line density's unit; it is replaced by the standard-density unit before
            // any standard-density row is written.
            string den_unit = Mitevik.UnitConverter.EnumHelper.GetDescription(this.GetOutput("LineDen").Units);

            if (this.GetOptionGroup("HideLineAndVCFTables").GetOption("Yes").BoolValue) // The output table has standard density
            {
                den_unit = Mitevik.UnitConverter.EnumHelper.GetDescription(this.GetOutput("StdDen").Units);
                dr = dt.NewRow();
                dr[0] = "ρs"; dr[1] = "Standard density";
                dr[2] = string.Format("{0} {1}", (double)this.GetOutput("StdDen").OutputUnit, den_unit);
                dr[3] = string.Format("{0} {1}", (double)this.GetOutput("StdDenStdAbsUnc").OutputUnit, den_unit);
                dr[4] = "Normal";
                // The k column shows the KFactor input, the same k passed to Fun_Comb_Unc.
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)this.GetOutput("StdDenExpAbsUnc").OutputUnit, den_unit);
                dr[7] = this.GetOutput("StdDenExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
                dt.Rows.Add(dr);
            }
            else
            {
                dr[0] = "ρl"; dr[1] = "Line density";
                dr[2] = string.Format("{0} {1}", (double)this.GetOutput("LineDen").OutputUnit, den_unit);
                dr[3] = string.Format("{0} {1}", (double)this.GetOutput("LineDenStdAbsUnc").OutputUnit, den_unit);
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)this.GetOutput("LineDenExpAbsUnc").OutputUnit, den_unit);
                dr[7] = this.GetOutput("LineDenExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
                dt.Rows.Add(dr);

                if (this.GetOptionGroup("FRT").GetOption("Volume").BoolValue) // The output table has Volume Correction Factor
                {
                    dr = dt.NewRow();
                    dr[0] = "VCF"; dr[1] = "VCF";
                    // The VCF row has no unit because the ratio is a scalar.
                    dr[2] = (double)this.GetOutput("VCF").OutputUnit;
                    dr[3] = (double)this.GetOutput("VCFStdAbsUnc").OutputUnit;
                    dr[4] = "Normal";
                    dr[5] = (double)kfactor.InputUnit;
                    dr[6] = (double)this.GetOutput("VCFExpAbsUnc").OutputUnit;
                    dr[7] = this.GetOutput("VCFExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
                    dt.Rows.Add(dr);
                }
                else // The output table has standard density
                {
                    den_unit = Mitevik.UnitConverter.EnumHelper.GetDescription(this.GetOutput("StdDen").Units);
                    dr = dt.NewRow();
                    dr[0] = "ρs"; dr[1] = "Standard density";
                    dr[2] = string.Format("{0} {1}", (double)this.GetOutput("StdDen").OutputUnit, den_unit);
                    dr[3] = string.Format("{0} {1}", (double)this.GetOutput("StdDenStdAbsUnc").OutputUnit, den_unit);
                    dr[4] = "Normal";
                    dr[5] = (double)kfactor.InputUnit;
                    dr[6] = string.Format("{0} {1}", (double)this.GetOutput("StdDenExpAbsUnc").OutputUnit, den_unit);
                    dr[7] = this.GetOutput("StdDenExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
                    dt.Rows.Add(dr);
                }
            }

            // Replaces the base table on every call rather than appending rows.
            base.OutputTable = dt;
        }


        public static double[] Fun_VCF(double[] x, double[] add_in)
        {
            double LP = x[0];
            double LT = x[1];
            double den = x[2];
            double Pd = x[3];
            double Td = x[4];
            double Ctl = x[5];
            double Cpl = x[6];
            double Pe = add_in[0];
            double prec = add_in[3];
            int sett2_num = (int)add_in[4];
            int calc = (int)add_in[5];

            double mass = 0;
            double vol = 0;

            double output = vol / mass;
            return new double[] { output, vol };
        }


        /// <summary>
        /// Closed-form model for the User reference. Measured density is taken from densitometer to
        /// standard conditions with linear expansion Omega and compressibility Fp about Pe, then
        /// carried to line conditions. Ctl and Cpl enter as plain factors, 1 in BlockCalculations'
        /// inp, which Fun_sens steps like any other input.
        /// </summary>
        public static double[] Fun_UE(double[] x, double[] add_in)
        {
            //inputs from outside this sub
            double LP = x[0];
            double LT = x[1];
            double den = x[2];
            double Pd = x[3];
            double Td = x[4];
            double Ctl = x[5];
            double Cpl = x[6];

            double Pe = add_in[0];
            double Omega = add_in[1];
            double Fp = add_in[2];
            double prec = add_in[3];
            int sett2_num = (int)add_in[4];
            int calc = (int)add_in[5];

            double baseTemp;
            // sett2_num 0, 1 and 2 give 15 °C, 20 °C and 60 °F in kelvin, so Td and LT must be in
            // kelvin too.
            if (sett2_num == 0) { baseTemp = 288.15; }
            else if (sett2_num == 1) { baseTemp = 293.15; }
            else { baseTemp = 288.7055555555555; }

            // x1 and x3 are thermal factors at densitometer and line temperature, x2 and x4
            // pressure factors; x2 or x4 becomes infinite if Fp·(P − Pe) equals 1.
            double x1 = 1 - Omega * (Td - baseTemp);
            double x2 = 1 / (1 - Fp * (Pd - Pe));
            double x3 = 1 - Omega * (LT - baseTemp);
            double x4 = 1 / (1 - Fp * (LP - Pe));

            // Example: Omega 0.0008 /K, Fp 0, base 288.15 K, Td 298.15 K, LT 308.15 K, den 800
            // give x1 = 0.992, mass ≈ 806.45 (standard density), x3 = 0.984, Vol_amb ≈ 793.55
            // (line density), Den_amb = 0.984. Ctl and Cpl cancel in Den_amb, so its slope against
            // them is zero.
            double mass = den / (x1 * x2 * Ctl * Cpl);
            double Vol_amb = mass * x3 * x4 * Ctl * Cpl;
            double Den_amb = Vol_amb / mass;

            // Callers read [0] ratio, [4] line density and [5] standard density; the other
            // elements expose the intermediate factors.
            return new double[] { Den_amb, baseTemp, x1, x3, Vol_amb, mass, x2, x4 };

        }
        /// <summary>
        /// Charts of the pressure correction calculations on products
        /// </summary>
        /// <param name="P">Measurement pressure, Pascals</param>
        /// <returns>Pressure correction uncertainty, %</returns>
        public static double Fun_UCpl_API(double P)
        {
            // Example: 5101325 Pa becomes 51.01325 − 1.01325 = 50 bar gauge.
            P = P * Math.Pow(10, -5) - 1.01325; // Pascals -> bar gauge

            // Flat 0.05 % up to 34.47 bar gauge, a straight line to 103.42 bar, then flat 0.21 %.
            // The slope equals (0.21 − 0.05) / (103.42 − 34.47), so the pieces join. At 50 bar:
            // 0.05 + 0.0023205 × 15.53 ≈ 0.0860 %.
            if (P <= 34.47) { return 0.05; }
            else if ((P > 34.47) && (P <= 103.42)) { return 0.0023205221174764316 * (P - 34.47) + 0.05; }
            else { return 0.21; }
        }
        /// <summary>
        /// Charts of the temperature correction calculations on products
        /// </summary>
        /// <param name="T">Measurement temperature, Kelvin</param>
        /// <returns>Temperature correction uncertainty, %</returns>
        public static double Fun_UCtl_API(double T)
        {
            // Example: 333.15 K becomes 1.8 × 60 + 32 = 140 °F.
            T = 1.8 * (T - 273.15) + 32;// Convert Kelvins to Fahrenheits
            // Flat 0.05 % to 100 °F, then rising 0.002 % per °F to 0.35 % at 250 °F and flat
            // beyond, so the pieces join; 140 °F gives 0.05 + 0.002 × 40 = 0.13 %.
            if (T <= 100)
            {
                return 0.05;
            }
            else if ((T > 100) && (T <= 250))
            {
                return 0.002 * (T - 100) + 0.05;
            }
            else { return 0.35; }
        }

        /// <summary>
        /// Central-difference sensitivities for the manual path. For each input l, the step is h =
        /// u/k, and the model is run at x−h and x+h. With variable 0 the result is taken from
        /// Fun_UE element 0 (the line-to-standard ratio), with 2 element 5 (standard density), and any
        /// other value element 4 (line density). For example, with u = 0.5 bar and k = 2, h = 0.25
        /// bar and the slope is (f(x+0.25) − f(x−0.25)) / 0.5.
        /// </summary>
        public static double[][] Fun_sens(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, double variable)
        {
            // in0 is the caller's inp array, not a copy, so each entry is stepped in place and the
            // caller's array changes while the loop runs.
            double[] in0 = inp;
            double[] m_unc2 = m_unc;
            double calc = add_in[5];
            double[] h = new double[inp.Length];
            double[] minus_h = new double[inp.Length];
            double[] plus_h = new double[inp.Length];
            double[] min0 = new double[inp.Length];
            double[] plu0 = new double[inp.Length];
            double[] sens0 = new double[inp.Length];

            for (int l = 0; l < inp.Length; l++)
            {
                // One input at a time is moved by its own u/k; the others keep their current
                // values in both runs.
                h[l] = m_unc2[l] / PD_Div[l];
                plus_h[l] = in0[l] + h[l];
                minus_h[l] = in0[l] - h[l];
                in0[l] = minus_h[l];
                if (variable == 0)
                {
                    min0[l] = Fun_UE(in0, add_in)[0];
                }
                else
                {
                    min0[l] = Fun_UE(in0, add_in)[variable == 2 ? 5 : 4];
                }
                in0[l] = plus_h[l];
                if (variable == 0)
                {
                    plu0[l] = Fun_UE(in0, add_in)[0];
                }
                else
                {
                    plu0[l] = Fun_UE(in0, add_in)[variable == 2 ? 5 : 4];
                }
                // A zero uncertainty gives h = 0 and 0/0, so the slope is set to 0 instead,
                // matching what CalculateSensitivity returns for no uncertainty.
                if (m_unc2[l] != 0)
                {
                    sens0[l] = (plu0[l] - min0[l]) / (2 * h[l]);
                }
                else { sens0[l] = 0; }
                // in0[l] holds plus_h here, so subtracting h puts the original value back (up to
                // rounding) before the next input is stepped.
                in0[l] = in0[l] - h[l];
            }
            // BlockCalculations reads only element [0]; the rest expose the step values, and inp
            // and in0 are the same array.
            return new double[][] 
            { 
                sens0, 
                min0, 
                plu0, 
                h, 
                inp, 
                m_unc, 
                in0, 
                plus_h, 
                minus_h 
            };
        }
    }
}
