/*
 * Computes the uncertainty of a measured relative density, and of the standard density got by
 * multiplying it by air density, and builds the budget and summary tables shown for it. The
 * Uncertainty option chooses between a user-entered expanded uncertainty and one calculated from
 * component inputs plus a row of data attached to the selected manufacturer model and range.
 * Option groups, inputs, outputs and activations are declared in the Init overrides, and each
 * output value is a lambda that calls CalculateOutputs again. CalculateOutputs follows the
 * selected model option to its attached table, then the active range group to a row index.
 * UpdateInputTable and UpdateOutputTable read those options, inputs and outputs, so all of them
 * must exist before the constructor calls the two methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    // Summary: BL-014 - Line Blending System - Density

    //Measurement Systems Operated on Injection to Blender

    public class BL014 : UncertaintyCalculation
    {

        public const string CalcTitle = "Measured Relative Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "19/12/2015";

        // Field that refers to the group "Manufacturer"
        private OptionGroup ManufacturerOptions;
        // The "Solartron" model is an option in the field above ("ManufacturerOptions")
        private OptionGroup SolartronModels;
        // All models from "Solartron" are groups in the field above this table
        private Option SolartronOption;
        /// <summary>
        /// Model option that carries R3098_3096 as its attached data, so selecting it decides which
        /// table GetDataTable returns.
        /// </summary>
        private Option Solartron_30983096;

        /// <summary>
        /// Range group for that model; the position of each of its options is the row index into
        /// R3098_3096, so options and rows must stay in the same order.
        /// </summary>
        private OptionGroup Solartron_30983096Ranges;

        /// <summary>
        /// One row per range, picked by the index of the selected range option. Only element 2 is
        /// read directly here, as Uacc; the whole row is also passed to Fun_RD_Unc.
        /// </summary>
        private double[][] R3098_3096 = new double[][] { new double[] { 0.1, 0.01, 2.0 } };

        public BL014()
        {
            UncertaintyRef = "BL-014";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with en-GB culture reads the string day-first, whatever the culture of the
            // running machine.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
            // The two table builders are stored in the base class delegate properties; the calls
            // below then build both tables once, so they exist as soon as the object is created.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // Calculated is the default choice; User switches to a directly entered expanded
            // uncertainty (input U_RD).
            var uncertainty = AddOptionGroup(OptionGroupType.RadioButtons, "Uncertainty", true);
            uncertainty.AddOption("Calculated", true, true);
            uncertainty.AddOption("User", false, true, "User entered");

            //Methodology options are defined
            ManufacturerOptions = AddOptionGroup(OptionGroupType.RadioButtons, "Manufacturer", false);
            SolartronOption = ManufacturerOptions.AddOption("Solartron", true, true);

            SolartronModels = AddOptionGroup(OptionGroupType.RadioButtons, "SolartronModels", "Model", false);
            // AddDataOption attaches R3098_3096 to this option, which is how GetDataTable later
            // reaches the range rows through AttachedData.
            Solartron_30983096 = SolartronModels.AddDataOption("30983096", "3098 & 3096", true, true, R3098_3096);

            Solartron_30983096Ranges = AddOptionGroup(OptionGroupType.RadioButtons, "Solartron_30983096Ranges", "Range", false);
            // The only range option sits at index 0, matching the single row of R3098_3096.
            Solartron_30983096Ranges.AddOption("R3098/3096", true, true);
        }

        protected override void InitInputs()
        {
            // Only read in User mode, where CalculateOutputs takes it as the expanded value and
            // halves it for the standard uncertainty.
            AddInput("Inputs", "U_RD", "Expanded uncertainty in relative density (k = 2)", 0.003, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("Inputs", "Ucalref", "Reference uncertainty", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "Ucaltol", "Calibration tolerance", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "Drift", "Drift", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "TD", "Temperature difference", 10, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            AddInput("Inputs", "Uinst", "Installation", 0.2, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "Usig", "Signal conversion", 0.01, false, new UTFactor(), FactorUnits.PerCent);
            // RD is both the reported value and the divisor for the relative uncertainty in User
            // mode.
            AddInput("Inputs", "RD", "Relative density", 0.6, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "pa", "Standard density of air", 1.225, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }
        protected override void InitOutputs()
        {
            // Relative density outputs map onto row 0 of CalculateOutputs: index 0 expanded, index
            // 1 relative, index 2 standard.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "RelDensity", "Relative Density",
                    () => (double)GetInput("RD").InputUnit, true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_RD_Std", "Standard Uncertainty",
                    () =>
                    {
                        // Each of these lambdas runs the whole calculation again instead of
                        // sharing one result.
                        var result = CalculateOutputs();
                        return result[0][2];
                    }, true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_RD", "Absolute Uncertainty",
                    () =>
                    {
                        var result = CalculateOutputs();
                        return result[0][0];
                    }, true, new UTScalar(), ScalarUnits.Scalar),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_RD_Rel", "Relative uncertainty",
                    () =>
                    {
                        var result = CalculateOutputs();
                        return result[0][1];
                    }, true, new UTFactor(), FactorUnits.PerCent),
            });

            // Standard density outputs are RD outputs scaled by air density; with defaults 0.6 ×
            // 1.225 gives 0.735, and a User U_RD of 0.003 gives 0.003675.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdDensity", "Standard Density",
                    () => (double)GetInput("RD").InputUnit * (double)GetInput("pa").InputUnit, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "UpsStd", "Standard Uncertainty",
                    () =>
                    {
                        return GetOutput("U_RD_Std").Value * (double)GetInput("pa").InputUnit;
                    }, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "Ups", "Absolute Uncertainty",
                    () =>
                    {
                        return GetOutput("U_RD").Value * (double)GetInput("pa").InputUnit;
                    }, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "Upspc", "Relative uncertainty",
                    () =>
                    {
                        // Multiplying value and uncertainty by the same pa leaves the ratio
                        // unchanged, so the relative uncertainty is taken straight from U_RD_Rel.
                        return (double)GetOutput("U_RD_Rel").OutputUnit;
                    }, true, new UTFactor(), FactorUnits.PerCent),
            });
        }

        protected override void InitActivations()
        {
            // Activations of inputs and options
            GetOptionGroup("Uncertainty").GetOption("User").Activates(GetInput("U_RD"));
            // Calculated activates the component inputs and the manufacturer group; the chain
            // below then activates the model group and the range group, and GetRangeIndex depends
            // on that active state.
            var calc = GetOptionGroup("Uncertainty").GetOption("Calculated");
            calc.Activates(GetInput("Ucalref"));
            calc.Activates(GetInput("Ucaltol"));
            calc.Activates(GetInput("Drift"));
            calc.Activates(GetInput("TD"));
            calc.Activates(GetInput("Uinst"));
            calc.Activates(GetInput("Usig"));
            calc.Activates(ManufacturerOptions);

            SolartronOption.Activates(SolartronModels);
            Solartron_30983096.Activates(Solartron_30983096Ranges);
        }

        /// <summary>
        /// Row 0 is always {expanded, relative, standard}. In Calculated mode rows 1 and 2 hold the
        /// component uncertainties and their divisors, which UpdateInputTable reads; in User mode
        /// only row 0 exists.
        /// </summary>
        private double[][] CalculateOutputs()
        {
            double GCinput = (double)GetInput("RD").InputUnit;

            double[] UncCalculated;
            if (GetOptionGroup("Uncertainty").GetOption("Calculated").BoolValue)
            {
                var Ucalref = (double)GetInput("Ucalref").InputUnit;
                var Ucaltol = (double)GetInput("Ucaltol").InputUnit;
                var Drift = (double)GetInput("Drift").InputUnit;
                var TD = (double)GetInput("TD").InputUnit;
                var Uinst = (double)GetInput("Uinst").InputUnit;
                var Usig = (double)GetInput("Usig").InputUnit;

                // data is an array of 3 elements taken from the selected range row
                var data = GetRowFromTable() ?? new double[3];

                // With the single default row, Uacc is 2.0; if no row was found the fallback array
                // makes it 0.
                var Uacc = data[2];
                var sqrtN3 = Math.Sqrt(3);
                // Divisors for the seven budget rows: the first three use Uacc, the fourth uses 2
                // and the last three use √3 (about 1.732).
                double[] myun = new double[] { Uacc, Uacc, Uacc, 2, sqrtN3, sqrtN3, sqrtN3 };
                double[] mydf = new double[] { 1, 1, 1, 1, 1, 1, 1 };

                var Unc_calc = CommonFunctions.Fun_RD_Unc(GCinput, Ucalref, Ucaltol, Drift, TD, Uinst, Usig, myun, mydf, data);

                // Takes the first element of each of the first three result arrays to build the
                // {expanded, relative, standard} row that the output lambdas index.
                UncCalculated = new double[] { Unc_calc[0][0], Unc_calc[1][0], Unc_calc[2][0] };
                // Fun_RD_Unc's fourth array becomes row 1, the component uncertainties, and myun
                // becomes row 2, the divisors.
                return new[] { UncCalculated, Unc_calc[3], myun };

            }

            // User mode, for example U_RD 0.003 with RD 0.6, gives {0.003, 0.005, 0.0015}; halving
            // uses the k = 2 coverage factor. With RD of 0 the relative term is a double division
            // by zero.
            var result = (double)GetInput("U_RD").InputUnit;
            return new double[][]
                {
                    new double[]{result, result/GCinput, result/ 2 },
                };
        }

        /// <summary>
        /// Returns the selected range row of the selected model, or null when no model table exists
        /// or the range index is outside the table.
        /// </summary>
        private double[] GetRowFromTable()
        {
            double[][] attachedData = GetDataTable();

            if (attachedData != null)
            {
                int range = GetRangeIndex();

                if (range >= 0 && range < attachedData.Length)
                {
                    // The returned row is a copy, so changes made to it by the caller do not reach
                    // the array held in AttachedData.
                    return (double[])attachedData[range].Clone();
                }
            }
            return null;
        }

        private int GetRangeIndex()
        {
            // Range groups are found by an Id containing "Ranges", so another model's range group
            // must use that naming to be picked up.
            var rangeGroups = OptionGroups.Where(x => x.Id.Contains("Ranges")).ToList();
            if (rangeGroups != null)
            {
                foreach (var grp in rangeGroups)

                {
                    var opg = (OptionGroup)grp;
                    // The first active range group in OptionGroups order decides the index;
                    // inactive groups are skipped.
                    if (opg.IsActive)
                    {
                        // The index is the position of the first selected option within that
                        // group's options.
                        return opg.Options.IndexOf(opg.Options.Where(x=>x.BoolValue).FirstOrDefault());
                    }
                }
            }
            return -1;
        }

        private double[][] GetDataTable()
        {
            // A model table is only looked up when the Solartron manufacturer option is selected;
            // otherwise null is returned.
            var model =
                SolartronOption.BoolValue
                    ? (Option)SolartronModels.Options.Where(x => x.BoolValue).FirstOrDefault()
                    : null;

            if (model != null)
            {
                return (double[][])model.AttachedData;
            }
            return null;
        }

        private void UpdateInputTable()
        {
            // Budget table is built only in Calculated mode, because only that mode returns the
            // component and divisor rows.
            if (GetOptionGroup("Uncertainty").GetOption("Calculated").BoolValue)
            {
                var inputTable = CommonFunctions.CreateInputTableAndColumns();

                var outputs = CalculateOutputs();
                var myunc = outputs[1];
                var mydef = outputs[2];
                var suma = 0.0;

                // Each budget row holds the symbol, description, uncertainty, distribution,
                // divisor, standard uncertainty (uncertainty ÷ divisor), sensitivity 1 and
                // contribution; the contribution is squared into suma.
                var rowInput = inputTable.NewRow();
                rowInput[0] = "U(ac)";
                rowInput[1] = "Reference sensor accuracy";
                rowInput[2] = myunc[0];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[0];
                rowInput[5] = myunc[0] / mydef[0];
                rowInput[6] = 1;
                rowInput[7] = myunc[0] / mydef[0];
                inputTable.Rows.Add(rowInput);
                // With Uacc of 2.0, a component of u contributes (u / 2)² to the sum; the last
                // three rows contribute (u / √3)².
                suma = suma + Math.Pow(myunc[0] / mydef[0] * 1, 2);

                rowInput = inputTable.NewRow();
                rowInput[0] = "U(d)";
                rowInput[1] = "Drift";
                rowInput[2] = myunc[1];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[1];
                rowInput[5] = myunc[1] / mydef[1];
                rowInput[6] = 1;
                rowInput[7] = myunc[1] / mydef[1];
                inputTable.Rows.Add(rowInput);
                suma = suma + Math.Pow(myunc[1] / mydef[1] * 1, 2);

                rowInput = inputTable.NewRow();
                rowInput[0] = "U(temp)";
                rowInput[1] = "Temperature Effect";
                rowInput[2] = myunc[2];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[2];
                rowInput[5] = myunc[2] / mydef[2];
                rowInput[6] = 1;
                rowInput[7] = myunc[2] / mydef[2];
                inputTable.Rows.Add(rowInput);
                suma = suma + Math.Pow(myunc[2] / mydef[2] * 1, 2);

                rowInput = inputTable.NewRow();
                rowInput[0] = "U(cal)";
                rowInput[1] = "Transmitter calibration reference uncertainty";
                rowInput[2] = myunc[3];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[3];
                rowInput[5] = myunc[3] / mydef[3];
                rowInput[6] = 1;
                rowInput[7] = myunc[3] / mydef[3];
                inputTable.Rows.Add(rowInput);
                suma = suma + Math.Pow(myunc[3] / mydef[3] * 1, 2);

                rowInput = inputTable.NewRow();
                rowInput[0] = "U(tol)";
                rowInput[1] = "Transmitter calibration acceptability tolerance";
                rowInput[2] = myunc[4];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[4];
                rowInput[5] = myunc[4] / mydef[4];
                rowInput[6] = 1;
                rowInput[7] = myunc[4] / mydef[4];
                inputTable.Rows.Add(rowInput);
                suma = suma + Math.Pow(myunc[4] / mydef[4] * 1, 2);

                rowInput = inputTable.NewRow();
                rowInput[0] = "U(inst)";
                rowInput[1] = "Installation Effects";
                rowInput[2] = myunc[5];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[5];
                rowInput[5] = myunc[5] / mydef[5];
                rowInput[6] = 1;
                rowInput[7] = myunc[5] / mydef[5];
                inputTable.Rows.Add(rowInput);
                suma = suma + Math.Pow(myunc[5] / mydef[5] * 1, 2);

                rowInput = inputTable.NewRow();
                rowInput[0] = "U(freq)";
                rowInput[1] = "Frequency signal conversion";
                rowInput[2] = myunc[6];
                rowInput[3] = "Normal";
                rowInput[4] = mydef[6];
                rowInput[5] = myunc[6] / mydef[6];
                rowInput[6] = 1;
                rowInput[7] = myunc[6] / mydef[6];
                inputTable.Rows.Add(rowInput);
                suma = suma + Math.Pow(myunc[6] / mydef[6] * 1, 2);

                // Empty row separating the components from the total.
                rowInput = inputTable.NewRow();
                inputTable.Rows.Add(rowInput);

                rowInput = inputTable.NewRow();
                rowInput[6] = "√Σ(ci·ui)²";
                // Root-sum-square of the seven contributions, the combined standard uncertainty of
                // the budget.
                rowInput[7] = Math.Sqrt(suma);
                inputTable.Rows.Add(rowInput);

                InputTables = new List<UncertaintyTable>
                {
                    new UncertaintyTable {Table = inputTable}
                };
                return;
            }
            // User mode has no component breakdown, so the budget table list is cleared.
            InputTables = null;
        }

        private void UpdateOutputTable()
        {

            // Unit text with a leading space, appended to each density value below.
            string pa = String.Format(" {0}", EnumHelper.GetDescription(StandardDensityUnits.Kgperm3));

            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            var rowOutput = outputTable.NewRow();

            rowOutput[0] = "RD";
            rowOutput[1] = "Relative density";
            // The RD row shows raw values, while the density row below converts each output to
            // kg/m³ and appends the unit text.
            rowOutput[2] = GetInput("RD").Value;
            rowOutput[3] = GetOutput("U_RD_Std").Value;
            rowOutput[4] = "Normal";
            // Coverage factor is written as the fixed text "2", matching the k = 2 halving in
            // CalculateOutputs.
            rowOutput[5] = "2";
            rowOutput[6] = GetOutput("U_RD").Value;
            // Relative uncertainty is converted to percent and shown as text with a "%" suffix.
            rowOutput[7] = GetOutput("U_RD_Rel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(rowOutput);

            rowOutput = outputTable.NewRow();
            rowOutput[0] = "ps";
            rowOutput[1] = "Standard density";
            rowOutput[2] = GetOutput("StdDensity").OutputUnit[StandardDensityUnits.Kgperm3].ToString() + pa;
            rowOutput[3] = GetOutput("UpsStd").OutputUnit[StandardDensityUnits.Kgperm3].ToString() + pa;
            rowOutput[4] = "Normal";
            rowOutput[5] = "2";
            rowOutput[6] = GetOutput("Ups").OutputUnit[StandardDensityUnits.Kgperm3].ToString() + pa;
            rowOutput[7] = GetOutput("Upspc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(rowOutput);

            OutputTable = outputTable;
        }
    }
}
