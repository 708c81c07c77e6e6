/*
 * Computes the gas volume correction factor P/Pb · Tb/T · Zb/Z and its uncertainty budget from
 * pressure, temperature and the line and base compressibilities. BlockCalculations does all of the
 * arithmetic. It reads the inputs, builds the factor, gets divisors and the combined uncertainty
 * from CommonFunctions and sensitivities from Fun_C, and returns one jagged array. Each of the
 * four outputs re-runs it through a lambda. UpdateInputTable rebuilds the per-source budget from
 * rows 1 to 3 of that array, and UpdateOutputTable formats the outputs into one summary row. Both
 * table methods are registered as refresh callbacks and are also run once when an instance is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System.Data;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The input keys registered in InitInputs are the same strings that BlockCalculations and the
    /// table methods look up, so a renamed key must be changed in every place it appears.
    /// </summary>
    public class BL019 : UncertaintyCalculation
    {
        public const string CalcTitle = "Gas PTZ";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "17/03/2017";

        #region BL-019 Constructor

        public BL019()
        {
            // base : Calculation
            this.UncertaintyRef = "BL-019";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // Parsing with en-GB reads the constant as day/month/year whatever the machine culture
            // is.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));

            // The callbacks are registered first and then run directly. Both methods read values
            // through GetInput and GetOutput, so those must already be registered when this
            // constructor body runs.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();

        }
        #endregion

        #region UncertaintyCalculation Implementation

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // The coverage factor k, default 2, is passed to the combined-uncertainty routine and
            // shown in the output row.
            AddInput(                "Coverage factor", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(            "Gas parameters", "BasePress", "Base pressure", 1.01325, true, new UTPressureU(), PressureUUnits.bar);
            AddInput(            "Gas parameters", "BaseTemp", "Base temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(            "Gas parameters", "LineCompress", "Line compressibility", 0.941278, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(            "Gas parameters", "UncLineCompress", "Uncertainty in line compressibility", 0.003, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(            "Gas parameters", "BaseCompress", "Base compressibility", 0.99768, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(            "Gas parameters", "UncBaseCompress", "Uncertainty in base compressibility", 0.001, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(            "Prerequisites", "Press", "Pressure", 51.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput(            "Prerequisites", "Temp", "Temperature", 50, false, new UTTemperature(), TemperatureUnits.Celcius);
            // The two prerequisite uncertainties are expanded values. U_Temp is declared with a
            // temperature-difference type, unlike Temp.
            AddInput(            "Prerequisites", "U_Press", "Combined expanded uncertainty in pressure", 0.2505545, false, new UTPressureU(), PressureUUnits.bar);
            AddInput(            "Prerequisites", "U_Temp", "Combined expanded uncertainty in temperature", 0.4278434, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
        }

        protected override void InitOutputs()
        {
            // The outputs are grouped as value, standard, expanded and relative uncertainty. Each
            // lambda calls BlockCalculations afresh and picks one entry of row 0, so every read
            // recomputes the whole block.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties ()
            {
                Value = AddOutput(            "Outputs", "VCF", "Flow rate", () => BlockCalculations()[0][0], true, new UTScalar(), ScalarUnits.Scalar),

                AbsoluteUncertaintyStandard = AddOutput(            "Outputs", "U_VCFstd", "Standard volume flow rate", () => BlockCalculations()[0][1], true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyExpanded = AddOutput(            "Outputs", "U_VCF", "Expanded volume flow rate", () => BlockCalculations()[0][2], true, new UTScalar(), ScalarUnits.Scalar),
                RelativeUncertaintyExpanded = AddOutput( "Outputs", "U_VCFpc", "Relative volume flow rate", () => BlockCalculations()[0][3], true, new UTFactor(), FactorUnits.PerCent)
            });

        }

        /// <summary>
        /// Ref : R_2017_HD-001_Issue 2
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Pressures are read explicitly in bar. Temperatures, compressibilities and k are
            // taken through the InputUnit double cast.
            double press = GetInput("Press").InputUnit[PressureUUnits.bar];
            double basePress = GetInput("BasePress").InputUnit[PressureUUnits.bar];
            double baseTemp = (double)GetInput("BaseTemp").InputUnit;
            double temp = (double)GetInput("Temp").InputUnit;
            double baseCompress = (double)GetInput("BaseCompress").InputUnit;
            double lineCompress = (double)GetInput("LineCompress").InputUnit;
            double uPress = GetInput("U_Press").InputUnit[PressureUUnits.bar];
            double uTemp = (double)GetInput("U_Temp").InputUnit;
            double uLinCompress = (double)GetInput("UncLineCompress").InputUnit;
            double uBaseCompress = (double)GetInput("UncBaseCompress").InputUnit;
            double kFactor = (double)GetInput("KFactor").InputUnit;

            // Ref : R_2017_HD-001 Table 2 Equation 2b
            double vcf = press / basePress * (baseTemp / temp) * (baseCompress / lineCompress);

            // The order here fixes the index meaning for di and ci as well: 0 pressure, 1
            // temperature, 2 line compressibility, 3 base compressibility. With the defaults, the
            // pressure ratio in vcf is 51.01325/1.01325 ≈ 50.346 and the compressibility ratio is
            // 0.99768/0.941278 ≈ 1.0599.
            double[] uPar = { uPress, uTemp, uLinCompress, uBaseCompress };

            //Divisors
            double[] di = CommonFunctions.Fun_PD_Div(uPar);

            //Sensitivity
            double[] ci = Fun_C(press, basePress, temp, baseTemp, lineCompress, baseCompress);

            //Absolute uncertainty
            double[] U_Cal_output = CommonFunctions.Fun_Comb_Unc(uPar, di, ci, vcf, kFactor);

            // The combined-uncertainty result is read by position: index 2 is taken as the
            // standard, 0 as the expanded and 1 as the relative uncertainty. They are reordered
            // into the output order of row 0.
            double uCalStd = U_Cal_output[2];
            double absoluteUncertaintyExpanded = U_Cal_output[0];
            double uCalRelative = U_Cal_output[1];

            // Row 0 feeds the four outputs by index. Rows 1 to 3 carry the per-source
            // uncertainties, divisors and sensitivities that UpdateInputTable reads back by
            // position.
            return new double[][]
            {
                new double [] { vcf, uCalStd, absoluteUncertaintyExpanded, uCalRelative },
                uPar,
                di,
                ci
            };
        }


        #endregion

        /// <summary>
        /// Builds one budget row per source. The columns are symbol, description, expanded
        /// uncertainty, distribution, divisor, standard uncertainty U/di, sensitivity ci and
        /// contribution ci·ui, followed by a blank row and a root-sum-square total.
        /// </summary>
        private void UpdateInputTable()
        {
            // get the required table with formatted columns
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            double[][] calcResults = BlockCalculations();
            double[] uPar = calcResults[1];
            double[] di = calcResults[2];
            double[] ci = calcResults[3];
            // Running sum of the squared contributions. For example, contributions of 0.03 and
            // 0.04 give a total of √(0.0009 + 0.0016) = 0.05.
            double u_y = 0;

            // Unit suffixes are fixed to bar and to the temperature-difference Celsius symbol,
            // matching how BlockCalculations reads these values. The two compressibility rows
            // carry no suffix because they are dimensionless.
            string dpUnit = " " + EnumHelper.GetDescription(PressureUUnits.bar);
            string dtUnit = " " + EnumHelper.GetDescription(TemperatureDifferenceUnits.Celcius);


            // Build rows
            DataRow row = table.NewRow();

            // U_press
            row[0] = "U_press";
            row[1] = "Pressure";
            row[2] = uPar[0] + dpUnit;
            row[3] = "Normal";
            row[4] = di[0];
            row[5] = uPar[0] / di[0] + dpUnit;
            row[6] = ci[0];
            // The contribution is left unitless because the correction factor itself is a scalar.
            row[7] = (uPar[0] / di[0] * ci[0]);
            table.Rows.Add(row);

            u_y += Math.Pow(uPar[0] / di[0] * ci[0], 2);

            // U_temp
            row = table.NewRow();
            row[0] = "U_temp";
            row[1] = "Temperature";
            row[2] = uPar[1] + dtUnit;
            row[3] = "Normal";
            row[4] = di[1];
            row[5] = uPar[1] / di[1] + dtUnit;
            row[6] = ci[1];
            row[7] = (uPar[1] / di[1] * ci[1]);
            table.Rows.Add(row);

            u_y += Math.Pow(uPar[1] / di[1] * ci[1], 2);

            // U_Z
            row = table.NewRow();
            row[0] = "U_Z";
            row[1] = "Line compressibility";
            row[2] = uPar[2];
            row[3] = "Normal";
            row[4] = di[2];
            row[5] = uPar[2] / di[2];
            row[6] = ci[2];
            row[7] = (uPar[2] / di[2] * ci[2]);
            table.Rows.Add(row);

            u_y += Math.Pow(uPar[2] / di[2] * ci[2], 2);

            // U_Zb
            row = table.NewRow();
            row[0] = "U_Zb";
            row[1] = "Base compressibility";
            row[2] = uPar[3];
            row[3] = "Normal";
            row[4] = di[3];
            row[5] = uPar[3] / di[3];
            row[6] = ci[3];
            row[7] = (uPar[3] / di[3] * ci[3]);
            table.Rows.Add(row);

            u_y += Math.Pow(uPar[3] / di[3] * ci[3], 2);

            // Blank separator row before the total.
            row = table.NewRow();
            table.Rows.Add(row);


            row = table.NewRow();
            // The indices 0+6 and 1+6 put the label and the total in columns 6 and 7, under the
            // sensitivity and contribution columns.
            row[0 + 6] = "√Σ(ci·ui)²";
            row[1 + 6] = Math.Sqrt(u_y);
            table.Rows.Add(row);

            // The budget replaces InputTables as a single-table list.
            InputTables = new List<UncertaintyTable> 
            { 
                new UncertaintyTable 
                { 
                    Table = table
                }
            };
        }

        /// <summary>
        /// Builds a single summary row: value, standard uncertainty, distribution, k, expanded
        /// uncertainty and relative uncertainty. Every figure comes from the outputs defined over
        /// BlockCalculations.
        /// </summary>
        private void UpdateOutputTable()
        {
            // get the required table with formatted columns
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();


            // Build rows
            // Block
            DataRow row = table.NewRow();
            row[0] = "VCF";
            row[1] = "VCF";
            row[2] = string.Format("{0}", (double)GetOutput("VCF").OutputUnit);
            row[3] = string.Format("{0}", (double)GetOutput("U_VCFstd").OutputUnit);
            row[4] = "Normal";
            row[5] = (double)GetInput("KFactor").InputUnit;
            row[6] = string.Format("{0}", (double)GetOutput("U_VCF").OutputUnit);
            // The relative uncertainty is converted to percent explicitly before the % sign is
            // appended.
            row[7] = GetOutput("U_VCFpc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(row);
            OutputTable = table;
        }

        #region Calculation Blocks

        /// <summary>
        /// Ref : R_2017_HD-001 Table 2 Equation 2 
        /// https://www.mathsisfun.com/calculus/derivatives-rules.html
        /// 
        ///     V_std = P / P_b * T_b / T * Z_b / Z
        /// </summary>
        /// <param name="P">(P) Pressure </param>
        /// <param name="Pb">(Pb) Base pressure</param>
        /// <param name="T">(T) Temperature</param>
        /// <param name="Tb">(Tb) Base temperature</param>
        /// <param name="Z">(Z) Line compressibility</param>
        /// <param name="Zb">(Zb) Base compressibility</param>
        /// <returns>Ref. R_2017_HD-001_Issue 2 Table 8 Row 1</returns>
        public static double[] Fun_C(double P, double Pb, double T, double Tb, double Z, double Zb)
        {
            // Holds the four partial derivatives of P/Pb · Tb/T · Zb/Z, indexed like uPar:
            // pressure, temperature, line compressibility, base compressibility. c[0] equals vcf
            // divided by P.
            double[] c = new double[4];
 
            c[0]= 1 / Pb * (Tb / T) * (Zb / Z);
            // The temperature and line-compressibility coefficients are the derivative sizes
            // P·Tb·Zb/(Pb·T²·Z) and P·Tb·Zb/(Pb·T·Z²), written without a minus sign. The budget
            // table squares each contribution.
            c[1] = P / Pb * (Tb / Math.Pow(T,2)) * (Zb / Z);
            c[2] = P / Pb * (Tb / T) * (Zb / Math.Pow(Z,2));
            // Zb appears to the first power, so this coefficient equals vcf divided by Zb.
            c[3] = P / Pb * (Tb / T) * (1 / Z);

            return c;
        }

        #endregion
    }

    
}
