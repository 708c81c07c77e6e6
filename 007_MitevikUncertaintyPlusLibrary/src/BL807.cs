/*
 * Computes the volume flow rate of a water vortex meter and its combined uncertainty, then fills
 * the output table and a per-source input table. BlockCalculations is the core: it takes flow from
 * meter factor, velocity and bore area, builds seven uncertainty terms with their divisors and
 * sensitivities, and hands them to CommonFunctions.Fun_Comb_Unc. One of those terms is the
 * accuracy from U_Acc_percent, which depends on the Reynolds number band. Every output delegate
 * and both table builders call BlockCalculations again rather than caching, so each read reflects
 * the current inputs and options. The Re intermediate feeds both the accuracy bands and the NaN
 * rule for Reynolds numbers below 5000.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.UncertaintyPlus.Model;


namespace Mitevik.UncertaintyPlus.Library 
{
    public class BL807 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Vortex Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "04/07/2019";

      
        /// <summary>
        /// Raw uncertainty per source in fixed order: bore diameter, calibration, accuracy, drift,
        /// repeatability, installation, computation; UpdateInputTable relies on this order.
        /// </summary>
        private double[] m_unc1;
        /// <summary>
        /// Divisor per source that turns a raw uncertainty into a standard one: square root of 3
        /// for rectangular terms, 2 for normal ones.
        /// </summary>
        private double[] PD_Div1;
        /// <summary>
        /// Sensitivity coefficient per source; only the bore diameter entry differs from 1.
        /// </summary>
        private double[] c1;
        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable read the coverage factor
        /// directly.
        /// </summary>
        private Input kfactor;
        public BL807()
        {
            UncertaintyRef = "BL807";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with the en-GB culture, so the string is read day first.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Both builders run the full calculation, so every input, option group and
            // intermediate they look up, plus kfactor, has to be registered before this point.
            UpdateInputTable();
            UpdateOutputTable();
        }


        protected override void InitOptionGroups()
        {

            // Output type decides whether U_Acc_percent adds the analog span term and whether the
            // span input is active.
            OptionGroup meterOutput = AddOptionGroup(OptionGroupType.Radio, "Output_type", "Meter Output", true);
            meterOutput.AddOption("DigitalPulse", true, true, "Digital/Pulse");
            meterOutput.AddOption("Analog", false, true, "Analog");

            // Meter type picks the flat accuracy above Re 20000 and the upper end point of
            // Linear1.
            OptionGroup meterType = AddOptionGroup(OptionGroupType.Radio, "Meter_type", "Meter Type", true);
            meterType.AddOption("Rosemount8800D", true, true, "Rosemount 8800D");
            meterType.AddOption("Rosemount8800DR", false, true, "Rosemount 8800DR");
        }

        protected override void InitInputs()
        {
           kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
           AddInput("Inputs", "Velocity", "Flow velocity", 100, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "u", "Viscosity", 1, true, new UTViscosity(), ViscosityUnits.cP);
            AddInput("Inputs", "Density", 1000, true, new UTDensity(), DensityUnits.Kgperm3);

            AddInput("Meter Data", "MF", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Meter Data", "Din", "Internal pipe diameter", 100, true, new UTLength(), LengthUnits.mm);
            AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter", 0.5, true, new UTLength(), LengthUnits.mm);
            // Registered inactive; InitActivations enables it only with the Analog option, and
            // U_Acc_percent adds it only in the two analog branches.
            AddInput("Meter Data", "Output_span", "Analog Output Span", 1500, false, new UTScalar(), ScalarUnits.Scalar);

            // These five percentages are multiplied straight into the flow S in BlockCalculations
            // to give uncertainties in flow units.
            AddInput("Uncertainty parameters", "Cal", "Calibration", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Drift", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Rep", "Repeatability", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Inst", "Installation effects", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Comp", "Computation", 0.01, true, new UTFactor(), FactorUnits.PerCent);
           

        }

        protected override void InitOutputs()
        {

            // Each lambda indexes BlockCalculations()[0]: 3 is the flow S, 2 the standard absolute
            // uncertainty, 0 the expanded absolute and 1 the expanded relative; each lambda reruns
            // the whole calculation.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs","VolFlowRate" ,"Volume",
                    () => BlockCalculations()[0][3], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs","VolStdAbsUnc",
                "Standard absolute uncertainty", () => (BlockCalculations())[0][2], true, new UTVolumePerTime(),
                VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs","VolExpAbsUnc" ,"Volume",
                () => (BlockCalculations())[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc","Volume",
                () => (BlockCalculations())[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {           
                GetOptionGroup("Output_type").GetOption("Analog")
                    .Activates(GetInput("Output_span"));
            

        }
        protected override void InitIntermediates()
        {

            // Re is read back by name through GetIntermediate in U_Acc_percent, Linear1, Linear2
            // and ReynoldsNumberValid.
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "Re",
                               "Reynold's number", ReynoldsNumber, true, new UTScalar(), ScalarUnits.Scalar,ReynoldsNumberWarning);
            // Acc shows the same percentage that BlockCalculations uses, and it carries the same
            // low-Re warning as Re.
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "Acc",
                              "Accuracy", () => U_Acc_percent(), true, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);

        }
        /// <summary>
        /// Returns the accuracy as a bare percentage chosen by meter type (a), output type (b) and
        /// Reynolds band: flat above 20000, Linear1 over 10000 to 20000, Linear2 from 5000 to
        /// 10000, and 6 below 5000. For an 8800D with digital output at Re 15000, Linear1 gives 2 +
        /// (0.65 - 2) * 0.5 = 1.325.
        /// </summary>
        private double U_Acc_percent()
        {
            double U_Acc = 0;
            int a = GetOptionGroup("Meter_type").SelectedOption.Id == "Rosemount8800D" ? 0 : 1;
            int b = GetOptionGroup("Output_type").SelectedOption.Id == "DigitalPulse" ? 0 : 1;
            double Re = (double)GetIntermediate("Re").OutputUnit;
            double Seo = (double)GetInput("Output_span").InputUnit;
            // Both interpolations are computed up front whatever the band; each is only meaningful
            // inside its own range.
            double Unc_Digital_8800D = Linear1();
            double Unc_Digital_8800DR = Linear2();

            if (b == 0 && a == 0)
            {
                // The bands meet continuously: at Re 20000 Linear1 equals the flat value, at 10000
                // both lines give 2, and at 5000 Linear2 gives 6. A negative Re matches no band
                // here and leaves 0.
                if (Re > 20000)
                    U_Acc = 0.65;
                else if (10000 < Re && Re <= 20000)
                    U_Acc = Linear1();
                else if (5000 <= Re && Re <= 10000)
                    U_Acc = Linear2();
                else if (0 <= Re && Re < 5000)
                    U_Acc = 6;
            }
            else if (b == 1 && a == 0)
            {
                // Analog output adds 0.025 % of the span value per unit of span on top of the
                // digital figure. With a span of 1500 that is 1500 * 0.00025 = 0.375 percentage
                // points, so 0.65 becomes 1.025 above Re 20000. In this branch Re below 5000
                // matches no band and leaves 0.
                if (Re > 20000)
                    U_Acc = 0.650 + Seo * 0.00025;
                else if (10000 < Re && Re <= 20000)
                    U_Acc = Unc_Digital_8800D + Seo * 0.00025;
                else if (5000 <= Re && Re <= 10000)
                    U_Acc = Unc_Digital_8800DR + Seo * 0.00025;
            }
            else if (b == 0 && a == 1)
            {
                // Linear1 switches its end point on meter type, so here it runs from 2 at Re 10000
                // to 1 at 20000. Unlike the first branch, any Re below 5000, including a negative
                // one, gives 6.
                if (Re > 20000)
                    U_Acc = 1;
                else if (10000 < Re && Re <= 20000)
                    U_Acc = Unc_Digital_8800D  ;
                else if (5000 <= Re && Re <= 10000)
                    U_Acc = Unc_Digital_8800DR;
                else if (Re < 5000)
                    U_Acc = 6;
            }
            else if (b == 1 && a == 1)
            {
                // Uses the same bands as the digital 8800DR branch, with the span term added to
                // each, including below Re 5000. With a span of 1500 the flat value is 1.375.
                if (Re > 20000)
                    U_Acc = 1 + Seo * 0.00025;
                else if (10000 < Re && Re <= 20000)
                    U_Acc = Unc_Digital_8800D + Seo * 0.00025;
                else if (5000 <= Re && Re <= 10000)
                    U_Acc = Unc_Digital_8800DR + Seo * 0.00025;
                else if (0 <= Re && Re < 5000)
                    U_Acc = 6 + Seo * 0.00025;

            }
            // Stays 0 when no band matched, which gives BlockCalculations a zero accuracy term.
            return U_Acc;
        }

        /// <summary>
        /// Straight-line interpolation from 2 at Re 10000 to 0.65 (8800D) or 1 (8800DR) at Re
        /// 20000; outside that range it extrapolates, so callers confine it to the band.
        /// </summary>
        private double Linear1()
        {
            double x = (double)GetIntermediate("Re").OutputUnit;

            double x1 = 10000;
            double x2 = 20000;
            double y1 = 2;
            double y2 = GetOptionGroup("Meter_type").SelectedOption.Id == "Rosemount8800D" ? 0.650 : 1;

            return y1 + ((y2 - y1) * ((x - x1) / (x2 - x1)));

        }
        /// <summary>
        /// Interpolates from 6 at Re 5000 to 2 at Re 10000; at Re 7500 it gives 6 + (2 - 6) * 0.5 =
        /// 4.
        /// </summary>
        private double Linear2()
        {
            double x = (double)GetIntermediate("Re").OutputUnit;

            double x1 = 5000;
            double x2 = 10000;
            double y1 = 6;
            double y2 = 2;

            return y1 + ((y2 - y1) * ((x - x1) / (x2 - x1)));

        }
        /// <summary>
        /// Density times velocity times internal diameter over viscosity, using each input's double
        /// value; a zero viscosity gives infinity, or NaN if the numerator is also zero.
        /// </summary>
        private double ReynoldsNumber()
        {           
                return (double)GetInput("Density").InputUnit * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit / (double)GetInput("u").InputUnit;            
        }     
        /// <summary>
        /// Returns 1 when Re is below the 5000 minimum and 0 otherwise, so 1 flags an out-of-range
        /// value.
        /// </summary>
        private int ReynoldsNumberValid()

        {
            return (double)GetIntermediate("Re").OutputUnit < 5000 ? 1 : 0;
        }
        /// <summary>
        /// An empty string means no warning.
        /// </summary>
        private string ReynoldsNumberWarning()
        {
            if (ReynoldsNumberValid() == 1)
            {
                return "Reynold's number below minimum of 5000";
            }

            return string.Empty;
        }
        /// <summary>
        /// Rebuilds the three array fields and returns a jagged array: [0] holds expanded absolute,
        /// relative and standard absolute uncertainty, then the flow S; [1], [2] and [3] are the
        /// raw uncertainties, divisors and sensitivities in source order.
        /// </summary>
        private double[][] BlockCalculations()
        {

            double U_Acc = U_Acc_percent();


            // Volume flow S = MF * velocity * pi * Din^2 / 4; with MF 1, velocity 1 and Din 0.1
            // that is 0.007854.
            double S = (double)GetInput("MF").InputUnit * (double)GetInput("Velocity").InputUnit * (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2) / 4);

            // U_Acc is a bare percentage, so it is divided by 100 to become a fraction of S; the
            // other terms multiply S by each input's double value directly.
            var Qda = U_Acc / 100 * S;
            // Below Re 5000 the accuracy term is replaced by NaN, so the 6 figure from
            // U_Acc_percent never reaches the budget.
            if (ReynoldsNumberValid() != 0)
            {
                Qda = Double.NaN;
            }
            double Qdc = S *  (double)GetInput("Cal").InputUnit ;
            double Qdd = S * (double)GetInput("Drift").InputUnit;
            double Qdr = S * (double)GetInput("Rep").InputUnit;
            double Qdi = S * (double)GetInput("Inst").InputUnit;
            double Qdk = S * (double)GetInput("Comp").InputUnit ;


            // The first entry is a length, not a flow; c1[0] converts it into flow units.
            m_unc1 = new double[] { (double)GetInput("U_Din").InputUnit, Qdc, Qda, Qdd, Qdr, Qdi, Qdk };

            // The divisors match the distribution labels in UpdateInputTable: square root of 3 for
            // the rectangular diameter, drift and installation terms, and 2 for the normal ones.
            PD_Div1 = new double[] { Math.Sqrt(3), 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), 2 };

            c1 = new double[] { 1, 1, 1, 1, 1, 1, 1 };
            // This is the derivative of velocity * pi * Din^2 / 4 with respect to Din; the meter
            // factor is left out, so it equals dS/dDin only when MF is 1.
            c1[0] = Math.PI / 2 * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit;
            // Fun_Comb_Unc receives the flow S and the coverage factor; its first three results
            // are read as expanded absolute, relative and standard absolute uncertainty, the same
            // positions InitOutputs reads.
            var returni = CommonFunctions.Fun_Comb_Unc(m_unc1, PD_Div1, c1, S, (double)kfactor.InputUnit);
            return new double[][] { new double[] { returni[0], returni[1], returni[2], S }, m_unc1, PD_Div1, c1 };
        }

        /// <summary>
        /// Builds a single summary row whose columns are symbol, description, value, standard
        /// uncertainty, distribution, coverage factor, expanded uncertainty and relative expanded
        /// uncertainty.
        /// </summary>
        private void UpdateOutputTable()
        {
            string temp = string.Empty;
            DataRow row;
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();
            // The m3/s unit description is appended to each flow figure read through the double
            // cast.
            temp = UnitConverter.EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            row = outputTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            row[2] = (double)GetOutput("VolFlowRate").OutputUnit + " " + temp;           
            row[3] = (double)GetOutput("VolStdAbsUnc").OutputUnit + " " + temp;
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = (double)GetOutput("VolExpAbsUnc").OutputUnit + " " + temp;
            // The relative value is read explicitly in percent, unlike the flow columns.
            row[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);
            OutputTable = outputTable;
        }
        /// <summary>
        /// Writes one row per uncertainty source in the order of m_unc1, using a single
        /// BlockCalculations run for all rows.
        /// </summary>
        private void UpdateInputTable()
         {
            DataRow tableRow;
            DataTable inputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable inputTable1 = CommonFunctions.CreateInputTableAndColumns();
            DataTable inputTable2 = CommonFunctions.CreateInputTableAndColumns();
            double Unc1;
            double c;
            double Unc;
            List<UncertaintyTable> inputTables = new List<UncertaintyTable>();

            double[][] result1 = BlockCalculations();
            int i = 0;
            // Here c holds the divisor from result1[2] and Unc the sensitivity from result1[3], so
            // column 5 is the standard uncertainty and column 7 is its contribution to the flow.
            Unc1 = result1[1][i];
            c = result1[2][i];
            Unc = result1[3][i];
            tableRow = inputTable.NewRow();
            tableRow[0] = "U(Din)"; tableRow[1] = "Internal pipe diameter";
            tableRow[2] = Unc1;
            tableRow[3] = "Rectangular";
            tableRow[4] = c;
            tableRow[5] = Unc1 / c;
            tableRow[6] = Unc;
            tableRow[7] = Unc1 / c * Unc;
            inputTable.Rows.Add(tableRow);           
            
                i = 1;
                Unc1 = result1[1][i];
                c = result1[2][i];
                Unc = result1[3][i];
                tableRow = inputTable.NewRow();
                tableRow[0] = "U(Cal)"; tableRow[1] = "Calibration";
                tableRow[2] = Unc1;
                tableRow[3] = "Normal";
                tableRow[4] = c;
                // If Cal's double value is 0.005 and S is 0.007854, the raw 0.00003927 becomes a
                // standard 0.000019635 after dividing by 2, and the sensitivity of 1 leaves the
                // contribution unchanged.
                tableRow[5] = Unc1 / c;
                tableRow[6] = Unc;
                tableRow[7] = Unc1 / c * Unc;
                inputTable.Rows.Add(tableRow);            
            
                i = 2;
                Unc1 = result1[1][i];
                c = result1[2][i];
                Unc = result1[3][i];
                tableRow = inputTable.NewRow();
                tableRow[0] = "U(Acc)"; tableRow[1] = "Accuracy";
                tableRow[2] = Unc1;
                tableRow[3] = "Normal";
                tableRow[4] = c;
                // Below Re 5000 the raw, standard and contribution columns of this row are NaN.
                tableRow[5] = Unc1 / c;
                tableRow[6] = Unc;
                tableRow[7] = Unc1 / c * Unc;
                inputTable.Rows.Add(tableRow);
            
                i = 3;
                Unc1 = result1[1][i];
                c = result1[2][i];
                Unc = result1[3][i];
                tableRow = inputTable.NewRow();
                tableRow[0] = "U(d)"; tableRow[1] = "Drift";
                tableRow[2] = Unc1;
                tableRow[3] = "Rectangular";
                tableRow[4] = c;
                tableRow[5] = Unc1 / c;
                tableRow[6] = Unc;
                tableRow[7] = Unc1 / c * Unc;
                inputTable.Rows.Add(tableRow);
            
                i = 4;
                Unc1 = result1[1][i];
                c = result1[2][i];
                Unc = result1[3][i];
                tableRow = inputTable.NewRow();
                tableRow[0] = "U(Rep)"; tableRow[1] = "Repeatability";
                tableRow[2] = Unc1;
                tableRow[3] = "Normal";
                tableRow[4] = c;
                tableRow[5] = Unc1 / c;
                tableRow[6] = Unc;
                tableRow[7] = Unc1 / c * Unc;
                inputTable.Rows.Add(tableRow);
            
                i = 5;
                Unc1 = result1[1][i];
                c = result1[2][i];
                Unc = result1[3][i];
                tableRow = inputTable.NewRow();
                tableRow[0] = "U(Inst)"; tableRow[1] = "Installation Effects";
                tableRow[2] = Unc1;
                tableRow[3] = "Rectangular";
                tableRow[4] = c;
                tableRow[5] = Unc1 / c;
                tableRow[6] = Unc;
                tableRow[7] = Unc1 / c * Unc;
                inputTable.Rows.Add(tableRow);
            
                i = 6;
                Unc1 = result1[1][i];
                c = result1[2][i];
                Unc = result1[3][i];
                tableRow = inputTable.NewRow();
                tableRow[0] = "U(Comp)"; tableRow[1] = "Computation";
                tableRow[2] = Unc1;
                tableRow[3] = "Normal";
                tableRow[4] = c;
                tableRow[5] = Unc1 / c;
                tableRow[6] = Unc;
                tableRow[7] = Unc1 / c * Unc;
                inputTable.Rows.Add(tableRow);


            // All seven rows go into one table named for the volume flow rate, and this list
            // replaces InputTables as a whole.
            inputTables.Add(new UncertaintyTable()
            {
                Name = "Volume flow rate",
                Table = inputTable
            });
            InputTables = inputTables;
        }
              

    }
}       
