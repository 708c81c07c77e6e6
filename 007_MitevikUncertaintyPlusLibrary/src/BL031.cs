/*
 * Computes gas density at line and base conditions, with an uncertainty budget for each, along one
 * of two paths chosen by the Density option. In the calculated path, a shared C256 calculation
 * turns molecular weight, pressure, temperature and compressibility into densities. The partial
 * derivatives of ρ = P·MW/(Z·R·T) give the sensitivity coefficients that weight each input's
 * expanded uncertainty. In the user path, the densities and their uncertainties come straight from
 * inputs. BlockCalculations is the hub: the output delegates and the budget tables read its jagged
 * result, and the summary table reads the outputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL031 : UncertaintyCalculation
    {
        #region Properties

        public const string CalcTitle = "Gas Density from MW";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/03/2017";

        const double GasConstantValue = 8.3144598;
        const double ExtendedUncertaintyMolarGasConstant = 9.6e-6;

#pragma warning disable CS0649
        /// <summary>
        /// Coverage factor passed to Fun_Comb_Unc and shown in the k column of the output table;
        /// the budget-table divisors and the user-entered branch use a literal 2 instead.
        /// </summary>
        Input kFactor;
        /// <summary>
        /// Only its selected unit is used in this class, as the label on the line-pressure row of
        /// the budget table; its value is not read here.
        /// </summary>
        public Input pressureUnit;
#pragma warning restore CS0649

        /// <summary>
        /// Single C256 instance shared by CalculateLineDensity and CalculateBaseDensity; each call
        /// reconfigures it through ConfigureC256 before reading rhoOutput, so the most recent
        /// configuration determines the result.
        /// </summary>
        C256 c256 = new C256();

        #endregion

        #region General Method(s)

        public BL031()
        {
            UncertaintyRef = "BL-031";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes the string parse day-first whatever the machine culture is.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Builds both tables at construction, which relies on the option group, inputs,
            // constants and outputs created by the Init overrides, since both methods look them up
            // by name.
            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // The group and option names are looked up by string in InitActivations,
            // BlockCalculations and UpdateInputTable, so a rename must be made in all of them.
            OptionGroup densityOptions = AddOptionGroup(OptionGroupType.Radio,
                "Density", true);
            densityOptions.AddOption("Calculated", true, true, "Calculated from MW");
            densityOptions.AddOption("User", false, true, "User Entered");
        }

        protected override void InitInputs()
        {
            // Inputs are retrieved again by their string keys throughout the class; U_MW, U_Z and
            // U_Zb are relative (percent) and are made absolute in BlockCalculations by
            // multiplying with their quantity, while UPress and UTemp are already absolute.
            kFactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                2.0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Inputs", "MW", "Molecular Weight", 17.5591, false,
                new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            AddInput("Inputs", "Z", "Line Compressibility", 0.991261, false,
                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Zb", "Base Compressibility", 0.99762, false,
                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "P", "Line Pressure", 11.01325, false,
                new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "T", "Line Temperature", 29.5, false,
                new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "Pb", "Base Pressure", 1.01325, false,
                new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "Tb", "Base Temperature", 15.0, false,
                new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("Inputs Uncertainty", "UPress",
                "Combined expanded uncertainty in pressure", 0.2996423,
                false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs Uncertainty", "UTemp",
                "Combined expanded uncertainty in temperature", 0.40522743,
                false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Inputs Uncertainty", "U_MW",
                "Expanded uncertainty in molecular weight (k = 2)",
                0.3, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs Uncertainty", "U_Z",
                "Expanded uncertainty in line compressibility (k = 2)",
                1.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs Uncertainty", "U_Zb",
                "Expanded uncertainty in base compressibility (k = 2)",
                0.1, false, new UTFactor(), FactorUnits.PerCent);

            // Rho, Rhob and their uncertainties feed only the user-entered branch of
            // BlockCalculations, which treats U_Rho and U_Rhob as expanded values with k = 2.
            AddInput("Inputs", "Rho", "Line Density", 10.0, false,
                new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            AddInput("Inputs", "Rhob", "Base Density", 0.75, false,
                new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            AddInput("Inputs Uncertainty", "U_Rho",
                "Expanded uncertainty in line density (k = 2)",
                1.0, false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            AddInput("Inputs Uncertainty", "U_Rhob",
                "Expanded uncertainty in standard density (k = 2)",
                0.1, false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);

            pressureUnit = AddInput("Inputs", "PressureUnit", 0.0,
                false, new UTPressureU(), PressureUUnits.bar);
        }

        protected override void InitConstants()
        {
            // R is used only for the sensitivity coefficients, not as a C256 input; U_R goes into
            // both budgets as an absolute expanded uncertainty without any scaling.
            AddConstant("R", () => GasConstantValue, true,
                new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JperKmolperK);
            AddConstant("U_R", () => ExtendedUncertaintyMolarGasConstant, true,
                new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JperKmolperK);
        }
        protected override void InitOutputs()
        {
            // Each of the eight outputs reads one cell of row 0 (line) or row 1 (base) of
            // BlockCalculations: index 0 is the density, 1 the standard absolute uncertainty, 2
            // the expanded absolute and 3 the relative expanded. Every delegate calls
            // BlockCalculations itself, so each evaluation reruns the whole block, including both
            // C256 configurations in the calculated path.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "LineDensity", "Line density", () => BlockCalculations()[0][0], true,
                    new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsLineDensity", "Absolute uncertainty in line density (Standard)",
                    () => BlockCalculations()[0][1], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsLineDensity", "Absolute uncertainty in line density (Expanded)",
                    () => BlockCalculations()[0][2], true, new UTDensity(), DensityUnits.Kgperm3)
            ,               RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelLineDensity", "Relative uncertainty in line density (Expanded)",
                    () => BlockCalculations()[0][3], true, new UTFactor(), FactorUnits.PerCent)});
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "BaseDensity", "Base density", () => BlockCalculations()[1][0],
                true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsBaseDensity", "Absolute uncertainty in standard density (Standard)",
                   () => BlockCalculations()[1][1], true, new UTDensity(),
                   DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsBaseDensity", "Absolute uncertainty in standard density (Expanded)",
                   () => BlockCalculations()[1][2], true, new UTDensity(),
                   DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelBaseDensity",
                      "Relative uncertainty in standard density (Expanded)", () => BlockCalculations()[1][3], true, new UTFactor(),
                      FactorUnits.PerCent)
            });

        }

        protected override void InitActivations()
        {
            // Links each option to the inputs its path reads; P, T, UPress and UTemp appear in
            // neither list although only the calculated path uses them.
            OptionGroup group = GetOptionGroup("Density");

            Option calculated = group.GetOption("Calculated");
            calculated.Activates(GetInput("MW"));
            calculated.Activates(GetInput("Z"));
            calculated.Activates(GetInput("Zb"));
            calculated.Activates(GetInput("Pb"));
            calculated.Activates(GetInput("Tb"));
            calculated.Activates(GetInput("U_MW"));
            calculated.Activates(GetInput("U_Z"));
            calculated.Activates(GetInput("U_Zb"));

            Option user = group.GetOption("User");
            user.Activates(GetInput("Rho"));
            user.Activates(GetInput("Rhob"));
            user.Activates(GetInput("U_Rho"));
            user.Activates(GetInput("U_Rhob"));

        }

        /// <summary>
        /// Returns a jagged array whose first two rows hold {density, standard absolute, expanded
        /// absolute, relative expanded uncertainty} for line and base conditions. The calculated
        /// path appends six rows for the budget tables: rows 2 to 4 hold the line expanded
        /// uncertainties, divisors and sensitivity coefficients, and rows 5 to 7 hold the same for
        /// base conditions. The user path returns only the two rows, so callers must not index past
        /// 1 there.
        /// </summary>
        double[][] BlockCalculations()
        {

            if (GetOptionGroup("Density").GetOption("Calculated").BoolValue)
            {
                double lineDensity = CalculateLineDensity();
                double baseDensity = CalculateBaseDensity();

                // These act as divisors turning each expanded uncertainty into a standard one (k =
                // 2 for every input), as UpdateInputTable's ui = Ui / divisor column shows; their
                // order matches quantValsLng and the coefficient array.
                double[] sensCoff = { 2.0, 2.0, 2.0, 2.0, 2.0 }; //5 uncertainties in this case

                // Converting to Pa, K, kg/mol and J/(mol·K) makes the coefficients come out in
                // kg/m³ per unit; UPress stays in bar, which is why Fun_sens_MWL scales the
                // pressure coefficient by 100000.
                double[] sensCoffCalc = Fun_sens_MWL(GetInput("P").Unit[PressureUUnits.Pa], GetInput("T").Unit[TemperatureUnits.Kelvin],
                    GetInput("MW").Unit[MassPerMoleUnits.KgPerMole],GetConstant("R").Unit[EnergyPerMolePerTemperatureUnits.JpermolperK],
                    (double)GetInput("Z").InputUnit);

                //expanded uncertainties values

                double[] quantValsLng = { GetInput("UPress").Unit[PressureUUnits.bar], GetInput("UTemp").Unit[TemperatureDifferenceUnits.Kelvin],
                    (double)GetInput("U_MW").InputUnit * (double)GetInput("MW").InputUnit, 
                    (double)GetConstant("U_R").Unit, (double)GetInput("U_Z").InputUnit * (double)GetInput("Z").InputUnit};

                // quantValsLng holds absolute expanded uncertainties in the order pressure,
                // temperature, MW, R, Z. The return below takes index 2 as the standard absolute,
                // 0 as the expanded absolute and 1 as the relative expanded uncertainty, matching
                // the output names that read them.
                double[] resultLng = CommonFunctions.Fun_Comb_Unc(quantValsLng, sensCoff, sensCoffCalc, lineDensity, (double)kFactor.InputUnit);

                // Base density has three contributors, MW, R and Zb; base pressure and temperature
                // have no uncertainty inputs.
                double[] sensCoffStd = { 2.0, 2.0, 2.0 };

                // The returned coefficients come in the order MW, R, Z, matching quantValsStd and
                // sensCoffStd element by element.
                double[] sensCoffCalcStd = Fun_sens_MWS((double)GetInput("Pb").InputUnit, (double)GetInput("Tb").InputUnit,
                (double)GetInput("MW").InputUnit, 
                (double)GetConstant("R").Unit, (double)GetInput("Zb").InputUnit);

                double[] quantValsStd = { (double)GetInput("U_MW").InputUnit * (double)GetInput("MW").InputUnit,
                    (double)GetConstant("U_R").Unit, (double)GetInput("U_Zb").InputUnit * (double)GetInput("Zb").InputUnit};

                double[] resultStd = CommonFunctions.Fun_Comb_Unc(quantValsStd, sensCoffStd, sensCoffCalcStd, baseDensity, (double)kFactor.InputUnit);

                // Rows 0 and 1 reorder Fun_Comb_Unc's results into {value, standard, expanded,
                // relative}; rows 2 to 7 are passed through only for UpdateInputTable's budget
                // rows.
                return new double[][] { new double[] { lineDensity, resultLng[2], resultLng[0], resultLng[1] }, new double[] { baseDensity, resultStd[2], resultStd[0], resultStd[1] },
                    // print to table
             
                quantValsLng, sensCoff, sensCoffCalc,quantValsStd, sensCoffStd, sensCoffCalcStd };
            }
            else
            {
                // The standard uncertainty is the expanded value divided by 2, and the relative
                // uncertainty is expanded over density: Rho 10 with U_Rho 1 gives 0.5 and 0.1. A
                // zero density gives infinity or NaN rather than an exception, because this is
                // double division.
                return new double[][] { new double[] { (double)GetInput("Rho").InputUnit, (double)GetInput("U_Rho").InputUnit / 2,
            (double)GetInput("U_Rho").InputUnit, (double)GetInput("U_Rho").InputUnit / (double)GetInput("Rho").InputUnit },
                new double[] { (double)GetInput("Rhob").InputUnit, (double)GetInput("U_Rhob").InputUnit / 2,
            (double)GetInput("U_Rhob").InputUnit, (double)GetInput("U_Rhob").InputUnit / (double)GetInput("Rhob").InputUnit } };
            }
        }

        /// <summary>
        /// 
        ///   Sensitivity coefficient acc to text book formulaes
        ///  
        /// </summary>
        /// <param name="P">Pressure</param>
        /// <param name="T">Temperature</param>
        /// <param name="MW">Molecular weight</param>
        /// <param name="R">Gas constant</param>
        /// <param name="Z">Compressibility</param>
        private double[] Fun_sens_MWS(double P, double T, double MW, double R, double Z)
        {
            // Each coefficient equals ±ρ/x for ρ = P·MW/(Z·R·T): ∂ρ/∂MW = ρ/MW, ∂ρ/∂R = −ρ/R and
            // ∂ρ/∂Z = −ρ/Z; a zero Z, R or T yields infinity or NaN.
            double p = P / (Z * R * T);   //for MW   
            double t = (-1 * P * MW) / (Z * R * R * T);  //for R   
            double m = (-1 * P * MW) / (R * Z * Z * T); //for compressibility 

            return new double[] { p, t, m };
        }
        /// <summary>
        /// Returns the partial derivatives of ρ = P·MW/(Z·R·T) with respect to pressure,
        /// temperature, MW, R and Z, in that order. It expects P in Pa, T in K, MW in kg/mol and R
        /// in J/(mol·K), as BlockCalculations supplies them.
        /// </summary>
        private double[] Fun_sens_MWL(double P, double T, double MW, double R, double Z)
        {
            // The factor 100000 (Pa per bar) gives the change in density per bar, because UPress
            // is supplied in bar; it equals ρ/P in bar, so 7.75 kg/m³ at 11.01325 bar gives about
            // 0.704 kg/m³ per bar.
            double p = (100000 * MW) / (Z * R * T);   //for pressure     

            // Equals −ρ/T: at 7.75 kg/m³ and 302.65 K it is about −0.0256 kg/m³ per K, and it
            // multiplies UTemp, which is taken in kelvin.
            double t = (-1 * P * MW) / (Z * R * T * T);  //for temparature     
            double z = P / (Z * R * T);    //for MW   
            double m = (-1 * P * MW) / (Z * R * R * T);  //for R   
            double r = (-1 * P * MW) / (Z * Z * R * T); //for compressibility   

            return new double[] { p, t, z, m, r };
        }

        /// <summary>
        /// Calculates density at flowing conditions using calculation C256
        /// </summary>
        private double CalculateLineDensity()
        {
            // Feeds the line T, P and Z; the shared c256 keeps this configuration until the next
            // ConfigureC256 call.
            ConfigureC256(c256, false);
            return (double)c256.GetOutput("rhoOutput").OutputUnit;
        }

        /// <summary>
        /// Calculates density at standard conditions using calculation C256
        /// </summary>
        private double CalculateBaseDensity()
        {
            // Same C256 solve as for the line density, with the base T, P and Z fed in instead.
            ConfigureC256(c256, true);
            return (double)c256.GetOutput("rhoOutput").OutputUnit;
        }

        private void ConfigureC256(C256 calculation, bool useBase)
        {
            calculation.AllInputsToSiUnit();
            // The solve mode and molecular-weight source are set again on every call, so both
            // density calls run in the same mode whatever was set before.
            calculation.GetOptionGroup("SolvForOptnGp").GetOption("LineDenOptn").Value = true;
            calculation.GetOptionGroup("CalFrmOptnGp_C1").GetOption("MoleWgtOptnC1").Value = true;

            calculation.GetInput("MrInput").Value = (double)GetInput("MW").InputUnit;

            // The flag switches only T, P and Z; MW is the same for both conditions.
            if (useBase)
            {
                calculation.GetInput("TInput").Value = (double)GetInput("Tb").InputUnit;
                calculation.GetInput("PInput").Value = (double)GetInput("Pb").InputUnit;
                calculation.GetInput("ZInput").Value = (double)GetInput("Zb").InputUnit;
            }
            else
            {
                calculation.GetInput("TInput").Value = (double)GetInput("T").InputUnit;
                calculation.GetInput("PInput").Value = (double)GetInput("P").InputUnit;
                calculation.GetInput("ZInput").Value = (double)GetInput("Z").InputUnit;
            }

        }
        #endregion

        #region UI Methods

        /// <summary>
        /// Builds the line and base budgets from rows 2 to 7 of BlockCalculations. Each row lists
        /// the expanded uncertainty, a normal distribution, the divisor, the standard uncertainty,
        /// the sensitivity coefficient and the contribution ci·ui.
        /// </summary>
        private void UpdateInputTable()
        {
            // The user branch of BlockCalculations returns no rows past 1, so without this return
            // ans[2] would be out of range; setting InputTables to null leaves no budget to show.
            if (GetOptionGroup("Density").GetOption("User").BoolValue)
            {
                InputTables = null;
                return;

            }

            // Running sum of squared contributions, reset before the base table so that each table
            // gets its own root-sum-square.
            double sumSqrSmFac = 0;
            //Pressure at line condition
            string pressUnit = pressureUnit.Units.GetDescription();
            //Temperature at line condition
            string tempUnit = GetInput("T").Units.GetDescription();
            //Molecular weight unit (the MW uncertainty is worked in kg/mol)
            string mWunit = MassPerMoleUnits.KgPerMole.GetDescription();
            //Gas const R (its uncertainty is worked in J/(mol·K))
            string gunit = EnergyPerMolePerTemperatureUnits.JpermolperK.GetDescription();
            //Line density
            string std_unc_units = GetOutput("LineDensity").Units.GetDescription();
            double[][] ans = BlockCalculations();
            DataTable dataTable = CommonFunctions.CreateInputTableAndColumns();
            DataRow row = dataTable.NewRow();
            row[0] = "U(p)";
            row[1] = "Line Pressure";
            row[2] = string.Format("{0} {1}", ans[2][0], pressUnit);
            row[3] = "Normal";
            row[4] = ans[3][0];
            // Standard uncertainty is the expanded value over the divisor: 0.2996423 bar / 2 =
            // 0.1498 bar. Column 7 multiplies it by the sensitivity, 0.1498 × 0.704 ≈ 0.105 kg/m³.
            row[5] = string.Format("{0} {1}", ans[2][0] / ans[3][0], pressUnit);
            row[6] = ans[4][0];
            row[7] = string.Format("{0} {1}", ans[2][0] / ans[3][0] * ans[4][0], std_unc_units);

            dataTable.Rows.Add(row);
            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[2][0] / ans[3][0] * ans[4][0], 2);
            row = dataTable.NewRow();
            row[0] = "U(t)";
            row[1] = "Line Temperature";
            row[2] = string.Format("{0} {1}", ans[2][1], tempUnit);
            row[3] = "Normal";
            row[4] = ans[3][1];
            row[5] = string.Format("{0} {1}", ans[2][1] / ans[3][1], tempUnit);
            row[6] = ans[4][1];
            row[7] = string.Format("{0} {1}", ans[2][1] / ans[3][1] * ans[4][1], std_unc_units);

            dataTable.Rows.Add(row);
            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[2][1] / ans[3][1] * ans[4][1], 2);
            row = dataTable.NewRow();
            row[0] = "U(mw)";
            row[1] = "Molecular Weight";
            row[2] = string.Format("{0} {1}", ans[2][2], mWunit);
            row[3] = "Normal";
            row[4] = ans[3][2];
            row[5] = string.Format("{0} {1}", ans[2][2] / ans[3][2], mWunit);
            row[6] = ans[4][2];
            row[7] = string.Format("{0} {1}", ans[2][2] / ans[3][2] * ans[4][2], std_unc_units);

            dataTable.Rows.Add(row);

            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[2][2] / ans[3][2] * ans[4][2], 2);
            row = dataTable.NewRow();
            row[0] = "U(r)";
            row[1] = "Gas Constant (R)";
            row[2] = string.Format("{0} {1}", ans[2][3], gunit);
            row[3] = "Normal";
            row[4] = ans[3][3];
            row[5] = string.Format("{0} {1}", ans[2][3] / ans[3][3], gunit);
            row[6] = ans[4][3];
            row[7] = string.Format("{0} {1}", ans[2][3] / ans[3][3] * ans[4][3], std_unc_units);

            dataTable.Rows.Add(row);
            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[2][3] / ans[3][3] * ans[4][3], 2);
            row = dataTable.NewRow();
            row[0] = "U(z)";
            row[1] = "Line Compressibility";
            // Compressibility is dimensionless, so these cells hold bare numbers with no unit.
            row[2] = ans[2][4];
            row[3] = "Normal";
            row[4] = ans[3][4];
            row[5] = ans[2][4] / ans[3][4];
            row[6] = ans[4][4];
            row[7] = string.Format("{0} {1}", ans[2][4] / ans[3][4] * ans[4][4], std_unc_units);

            dataTable.Rows.Add(row);
            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[2][4] / ans[3][4] * ans[4][4], 2);
            // Empty spacer row before the total.
            row = dataTable.NewRow();

            dataTable.Rows.Add(row);

            row = dataTable.NewRow();
            // Total row: the square root of the summed squared contributions, in the line
            // density's display unit.
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sumSqrSmFac) + " " + std_unc_units;
            dataTable.Rows.Add(row);

            // Reset so that the base budget's total excludes the line contributions.
            sumSqrSmFac = 0;
            DataTable stdTable = CommonFunctions.CreateInputTableAndColumns();

            row = stdTable.NewRow();
            row[0] = "U(mw)";
            row[1] = "Molecular Weight";
            row[2] = string.Format("{0} {1}", ans[5][0], mWunit);
            row[3] = "Normal";
            row[4] = ans[6][0];
            row[5] = string.Format("{0} {1}", ans[5][0] / ans[6][0], mWunit);
            row[6] = ans[7][0];
            row[7] = string.Format("{0} {1}", ans[5][0] / ans[6][0] * ans[7][0], std_unc_units);

            stdTable.Rows.Add(row);

            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[5][0] / ans[6][0] * ans[7][0], 2);
            row = stdTable.NewRow();
            row[0] = "U(r)";
            row[1] = "Gas Constant (R)";
            row[2] = string.Format("{0} {1}", ans[5][1], gunit);
            row[3] = "Normal";
            row[4] = ans[6][1];
            row[5] = string.Format("{0} {1}", ans[5][1] / ans[6][1], gunit);
            row[6] = ans[7][1];
            row[7] = string.Format("{0} {1}", ans[5][1] / ans[6][1] * ans[7][1], std_unc_units);

            stdTable.Rows.Add(row);
            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[5][1] / ans[6][1] * ans[7][1], 2);
            row = stdTable.NewRow();
            row[0] = "U(zb)";
            row[1] = "Base Compressibility";
            row[2] = ans[5][2];
            row[3] = "Normal";
            row[4] = ans[6][2];
            row[5] = ans[5][2] / ans[6][2];
            row[6] = ans[7][2];
            row[7] = string.Format("{0} {1}", ans[5][2] / ans[6][2] * ans[7][2], std_unc_units);

            stdTable.Rows.Add(row);
            sumSqrSmFac = sumSqrSmFac + Math.Pow(ans[5][2] / ans[6][2] * ans[7][2], 2);
            row = stdTable.NewRow();

            stdTable.Rows.Add(row);

            row = stdTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sumSqrSmFac) + " " + std_unc_units;
            stdTable.Rows.Add(row);

            // Replaces both tables in one assignment, labelled as line and standard density.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable { Table = dataTable, Name = "Line Density" },
                new UncertaintyTable { Table = stdTable, Name = "Standard Density" }
            };
        }

        /// <summary>
        /// Summary table with one row per density, read from the registered outputs, so it reflects
        /// whichever path BlockCalculations takes.
        /// </summary>
        private void UpdateOutputTable()
        {
            // The line density's selected unit is applied to both rows, so base density is shown
            // in that same unit.
            Enum UnitType = GetOutput("LineDensity").Units;
            string outUnit = UnitType.GetDescription();
            DataTable dataTable = CommonFunctions.CreateOutputTableAndColumns();
            DataRow row = dataTable.NewRow();
            row[0] = "ρ";
            row[1] = "Line Density";
            row[2] = GetOutput("LineDensity").OutputUnit[UnitType] + " " + outUnit;
            row[3] = GetOutput("StdAbsLineDensity").OutputUnit[UnitType] + " " + outUnit;
            row[4] = "Normal";
            // The k column shows kFactor, the same value passed to Fun_Comb_Unc.
            row[5] = (double)kFactor.InputUnit;
            row[6] = GetOutput("ExpAbsLineDensity").OutputUnit[UnitType] + " " + outUnit;
            row[7] = GetOutput("ExpRelLineDensity").OutputUnit[FactorUnits.PerCent] + " " + '%';

            dataTable.Rows.Add(row);
            row = dataTable.NewRow();
            row[0] = "ρb";
            row[1] = "Standard Density";
            row[2] = GetOutput("BaseDensity").OutputUnit[UnitType] + " " + outUnit;
            row[3] = GetOutput("StdAbsBaseDensity").OutputUnit[UnitType] + " " + outUnit;
            row[4] = "Normal";
            row[5] = (double)kFactor.InputUnit;
            row[6] = GetOutput("ExpAbsBaseDensity").OutputUnit[UnitType] + " " + outUnit;
            row[7] = GetOutput("ExpRelBaseDensity").OutputUnit[FactorUnits.PerCent] + " " + '%';

            dataTable.Rows.Add(row);

            OutputTable = dataTable;

        }

        #endregion



    }
}
