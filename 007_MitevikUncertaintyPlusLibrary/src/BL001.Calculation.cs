/*
 * Computes the uncertainty results for a pressure measurement, either passing through a
 * user-entered uncertainty or deriving it from a specification row for the selected instrument.
 * CalculateOutputs is the entry point. It gets a 12-value row through AlteredRow. GetRowFromTable
 * builds that row either from user-typed specification inputs or from the table attached to the
 * selected model option, indexed by the selected range. AlterRow then rewrites some entries with
 * model-specific formulas, most of them scaled by the ratio of row entry 0 to the span in pascals.
 * The adjusted row feeds Fun_PD, Fun_sens and Fun_PT_Unc, whose component values are unpacked into
 * a fixed 12-slot result.
 */
#region Using

using System;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

#endregion

namespace Mitevik.UncertaintyPlus.Library
{
    public partial class BL001 : UncertaintyCalculation
    {
        /// <summary>
        /// The result has two shapes: 3 values on the user-uncertainty path and 12 values
        /// otherwise, so callers must check the length before reading past index 2.
        /// </summary>
        private double[] CalculateOutputs()
        {
            // The gauge pressure is the default static pressure; the absolute pressure input
            // replaces it only when the Type group's Absolute option is set.
            double staticPressureValue = (double)this.gaugePressureInput.InputUnit;
            if (this.GetOptionGroup("Type").GetOption("Absolute").BoolValue)
                staticPressureValue = (double)this.pressureInput.InputUnit;

            // User mode skips the specification row entirely. For example, UPress = 50 with static
            // pressure 10000 gives the values 50, 0.005 and 50 divided by the k factor.
            if (this.GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
            {
                var uncertaintyPressureValue = (double)this.GetInput("UPress").InputUnit;
                return new double[] { uncertaintyPressureValue, uncertaintyPressureValue / staticPressureValue, uncertaintyPressureValue / (double)this.kfactor.InputUnit };
            }
            // Never null: when no row can be found, this is a zero-filled array of 12, so the
            // index reads below stay in range.
            double[] newRow = AlteredRow();
            // The flags are encoded as 0/1 integers because Fun_PD and Fun_PT_Unc take them in
            // that form, and the unpacking below branches on the pair.
            int analogue = 0;
            int absolute = 0;
            if (this.absoluteOption.BoolValue)
                absolute = 1;
            if (this.analogueOption.BoolValue)
                analogue = 1;

            // Row index 11 is the confidence entry (Conf in the user-specified row layout). It is
            // passed with the two flags to build the PD matrix, which Fun_sens then turns into the
            // sensitivity matrix. Both matrices go on to Fun_PT_Unc.
            double[] thePDMatrix = Fun_PD(newRow[11], analogue, absolute);

            double[] theSensInfMat = Fun_sens(thePDMatrix);

            double staticPressure = staticPressureValue;
            // These inputs are read as the numeric value in each input's own unit, unlike
            // AlterRow, which converts Span explicitly to pascals.
            double span = (double)GetInput("Span").InputUnit;
            double lrv = (double)GetInput("LRV").InputUnit;
            double voltageVariation = (double)GetInput("VoltDiff").InputUnit;
            double ambTempDifference = (double)GetInput("TempDiff").InputUnit;
            double refUnc = (double)GetInput("RefUnc").InputUnit;
            double intXCal = (double)GetInput("CalTol").InputUnit;
            double intTCal = (double)GetInput("CalInt").InputUnit;
            double resRest = (double)GetInput("Urestol").InputUnit;
            double adcRes = (double)GetInput("Uadcres").InputUnit;
            double upAmb = (double)GetInput("Upambient").InputUnit;
            // Row index 0 holds the upper range limit in bar in the user-specified layout, so
            // multiplying by 100000 gives pascals. For example, 2.5 bar becomes 250000.
            double maxSpan = newRow[0] * 100000;

            // Fun_PT_Unc supplies the three headline results directly and the per-component
            // contributions through indirectValues. The layout of indirectValues depends on the
            // analogue/absolute combination.
            var uncResult = Fun_PT_Unc(staticPressure, span, lrv, maxSpan,
                upAmb, ambTempDifference, voltageVariation,
                intTCal, refUnc, intXCal, resRest, adcRes, thePDMatrix, theSensInfMat, newRow, (double)kfactor.InputUnit, analogue, absolute,
                out double[] indirectValues);

            // Components that the current configuration does not produce stay 0, so the returned
            // array always keeps the same 12 positions.
            double uOutput = 0;
            double tnHyst = 0;
            double uIntXCal = 0;
            double uIntTCal = 0;
            double uresRest = 0;
            double uadcRes = 0;
            double uUpAmb = 0;
            double uSpecLRV = 0;
            double uBaroDPInfl = 0;

            /**
             * Gauge with analogue
             */
            if (analogue == 1 && absolute == 0)
            {
                // Nine components: only this configuration fills both the ambient, LRV and
                // barometric slots.
                uOutput = indirectValues[0];
                tnHyst = indirectValues[1];
                uIntXCal = indirectValues[2];
                uIntTCal = indirectValues[3];
                uresRest = indirectValues[4];
                uadcRes = indirectValues[5];
                uUpAmb = indirectValues[6];
                uSpecLRV = indirectValues[7];
                uBaroDPInfl = indirectValues[8];
            }
            /**
             * Absolute with analogue
             */
            else if (analogue == 1 && absolute == 1)
            {
                // Eight components: the same as gauge analogue, but with no barometric influence,
                // so uBaroDPInfl stays 0.
                uOutput = indirectValues[0];
                tnHyst = indirectValues[1];
                uIntXCal = indirectValues[2];
                uIntTCal = indirectValues[3];
                uresRest = indirectValues[4];
                uadcRes = indirectValues[5];
                uUpAmb = indirectValues[6];
                uSpecLRV = indirectValues[7];
            }
            /**
             * Gauge with digital
             */
            else if (analogue == 0 && absolute == 0)
            {
                // Seven components: the ambient and LRV slots are absent, so the barometric value
                // sits at index 6 rather than 8.
                uOutput = indirectValues[0];
                tnHyst = indirectValues[1];
                uIntXCal = indirectValues[2];
                uIntTCal = indirectValues[3];
                uresRest = indirectValues[4];
                uadcRes = indirectValues[5];
                uBaroDPInfl = indirectValues[6];
            }
            /**
             * Absolute with digital
             */
            else
            {
                // Six components: only the entries shared by all four configurations.
                uOutput = indirectValues[0];
                tnHyst = indirectValues[1];
                uIntXCal = indirectValues[2];
                uIntTCal = indirectValues[3];
                uresRest = indirectValues[4];
                uadcRes = indirectValues[5];
            }

            // Slots 0 to 2 are the headline results from Fun_PT_Unc. Slots 3 to 11 are the
            // components, in a fixed order whatever the configuration.
            return new double[] { uncResult[0], uncResult[1], uncResult[2], uOutput, tnHyst, uIntXCal, uIntTCal, uresRest, uadcRes, uUpAmb, uSpecLRV, uBaroDPInfl };
        }

        /// <summary>
        /// Wraps GetRowFromTable and AlterRow so that CalculateOutputs always receives an indexable
        /// row.
        /// </summary>
        private double[] AlteredRow()
        {
            double[] inuse = GetRowFromTable();
            double[] previousRow = null;
            if (inuse != null)
            {
                previousRow = this.AlterRow(inuse);
            }
            // Falls back to 12 zeros, matching the length of the user-specified row. A missing
            // table or range selection therefore yields zeros rather than an exception.
            if (inuse == null || previousRow == null)
                return new double[12];
            return previousRow;
        }

        /// <summary>
        /// Edits the passed array in place and returns the same reference. This is harmless because
        /// GetRowFromTable returns either a fresh array or a clone of the table row.
        /// </summary>
        private double[] AlterRow(double[] inuse)
        {
            // Uses the same gauge/absolute selection as CalculateOutputs. It is needed only by the
            // branches that scale static pressure against span.
            double staticPressure = (double)this.gaugePressureInput.InputUnit;

            if (this.GetOptionGroup("Type").GetOption("Absolute").BoolValue)
                staticPressure = (double)this.pressureInput.InputUnit;

            if (inuse != null)
            {
                // The span is taken twice. baseSpanInPa, converted to pascals, is the divisor for
                // the row-entry-0 ratio. baseSpan, in the input's own unit, is the divisor for the
                // static-pressure terms.
                double baseSpanInPa = this.GetInput("Span").InputUnit[PressureUUnits.Pa];
                double baseSpan = (double)this.GetInput("Span").InputUnit;
                
                // Only one manufacturer group is handled, in this order of precedence. Within it,
                // the first selected model wins. Models with no branch keep their table values
                // unchanged.
                if (this.RosemountOption.BoolValue)
                {
                    if (this.Rosemount_3051CA.BoolValue)
                    {
                        // Index 3 (Ref_Acc_hi_span in the user-specified layout) is rewritten as a
                        // multiple of the ratio of row entry 0 to span. For example, a ratio of 10
                        // gives 0.075.
                        inuse[3] = 0.0075 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Rosemount_3051CG.BoolValue)
                    {
                        // Range 0 uses a larger fixed term. With a ratio of 4, range 0 gives 0.045
                        // and other ranges give 0.035.
                        if (GetRangeIndex() == 0)
                        {
                            inuse[3] = 0.025 + 0.005 * (inuse[0] / baseSpanInPa);
                        }
                        else
                        {
                            inuse[3] = 0.015 + 0.005 * (inuse[0] / baseSpanInPa);
                        }
                    }
                    else if (this.Rosemount_3051T.BoolValue)
                    {
                        inuse[3] = 0.0075 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Rosemount_3051H.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * (inuse[0] / baseSpanInPa);
                        // Index 6 is set inversely to row entry 0 rather than to the ratio. Index
                        // 9 is then kept equal to it, as the two positions are also equal (both 0)
                        // in the user-specified layout.
                        inuse[6] = 0.087094 / inuse[0] + 0.025;
                        inuse[9] = inuse[6];
                    }
                    else if (this.Rosemount_3051SCG.BoolValue)
                    {
                        // Range 0 gets the largest fixed term, and ranges 6 to 9 get smaller ones.
                        // For example, range 7 with a ratio of 4 gives 0.005 + 0.014 = 0.019.
                        switch (GetRangeIndex())
                        {
                            case 0:
                                inuse[3] = 0.025 + 0.005 * (inuse[0] / baseSpanInPa);
                                break;
                            case 6:
                            case 7:
                            case 8:
                                inuse[3] = 0.005 + 0.0035 * (inuse[0] / baseSpanInPa);
                                break;
                            case 9:
                                inuse[3] = 0.005 + 0.0045 * (inuse[0] / baseSpanInPa);
                                break;
                            default:
                                inuse[3] = 0.015 + 0.005 * (inuse[0] / baseSpanInPa);
                                break;
                        }
                    }
                    else if (this.Rosemount_3051ST.BoolValue)
                    {
                        // Ranges 0 to 4 use coefficient 0.0065, higher ranges use 0.004. An index
                        // of -1, meaning no active range, also falls in the first group.
                        if (GetRangeIndex() <= 4)
                        {
                            inuse[3] = 0.0065 * (inuse[0] / baseSpanInPa);
                        }
                        else
                        {
                            inuse[3] = 0.004 * (inuse[0] / baseSpanInPa);
                        }
                    }
                    else if (this.Rosemount_1151Smart.BoolValue)
                    {
                        switch (GetRangeIndex())
                        {
                            case 6:
                                // Ranges 6 and 7 use fixed values that ignore the ratio.
                                inuse[3] = 0.25;
                                break;
                            case 7:
                                inuse[3] = 0.7;
                                break;
                            default:
                                // The constant is subtracted, so small ratios go negative. A ratio
                                // of 100 gives 0.1, while a ratio of 20 gives -0.06.
                                inuse[3] = 0.002 * (inuse[0] / baseSpanInPa) - 0.1;
                                break;
                        }
                    }
                    else if (this.Rosemount_3095M.BoolValue)
                    {
                        inuse[3] = 0.03 + 0.0075 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Rosemount_DVS205.BoolValue)
                    {
                        // Ranges 0 and 1, and -1 when no range is active, produce NaN. NaN then
                        // propagates through every later calculation that uses index 3.
                        if (GetRangeIndex() > 1)
                        {
                            inuse[3] = 0.03 + 0.0075 * (inuse[0] / baseSpanInPa);
                        }
                        else
                        {
                            inuse[3] = double.NaN;
                        }
                    }
                    else if (this.Rosemount_2051CG.BoolValue)
                    {
                        if (GetRangeIndex() <= 4)
                        {
                            inuse[3] = 0.025 + 0.005 * (inuse[0] / baseSpanInPa);
                        }
                        else
                        {
                            inuse[3] = 0.015 + 0.005 * (inuse[0] / baseSpanInPa);
                        }
                    }
                    else if (this.Rosemount_2051T.BoolValue)
                    {
                        inuse[3] = 0.0075 * (inuse[0] / baseSpanInPa);
                    }
                }
                else if (YokogawaOption.BoolValue)
                {
                    if (this.Yokogawa_EJA310A.BoolValue)
                    {
                        // This branch and the others that read index 12 require the table rows for
                        // these models to have at least 13 entries. The user-specified row has
                        // only 12.
                        inuse[3] = inuse[3] + (inuse[12] / baseSpanInPa);
                    }
                    else if (this.Yokogawa_EJA430A.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Yokogawa_EJA440A.BoolValue)
                    {
                        // Here the table's own index-3 value acts as the coefficient, so the table
                        // entry is reused rather than replaced.
                        inuse[3] = 0.03 + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Yokogawa_EJX430A.BoolValue || this.Yokogawa_EJX440A.BoolValue)
                    {
                        inuse[3] = 0.005 + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Yokogawa_EJX510A.BoolValue)
                    {
                        if (GetRangeIndex() == 0 || GetRangeIndex() == 3)
                        {
                            // The EJX510A and EJX530A branches only assign for ranges 0 to 3. Any
                            // other range leaves the table value in place.
                            inuse[3] = 0.004 * inuse[0] / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 1 || GetRangeIndex() == 2)
                        {
                            inuse[3] = 1.7500000000000002e-05 * inuse[0] / baseSpanInPa;
                        }
                    }
                    else if (this.Yokogawa_EJX530A.BoolValue)
                    {
                        if (GetRangeIndex() == 0 || GetRangeIndex() == 3)
                        {
                            inuse[3] = 0.004 * inuse[0] / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 1 || GetRangeIndex() == 2)
                        {
                            inuse[3] = 1.7500000000000002e-05 * inuse[0] / baseSpanInPa;
                        }
                    }
                    else if (this.Yokogawa_EJX610A.BoolValue || this.Yokogawa_EJX630A.BoolValue)
                    {
                        inuse[3] = inuse[12] + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Yokogawa_EJA430E.BoolValue)
                    {
                        // Ranges 3 to 5 use the smaller fixed term, 0.005. All other ranges,
                        // including -1, use 0.01.
                        if (GetRangeIndex() == 3 || GetRangeIndex() == 4 || GetRangeIndex() == 5)
                        {
                            inuse[3] = 0.005 + inuse[3] * (inuse[0] / baseSpanInPa);
                        }
                        else
                        {
                            inuse[3] = 0.01 + inuse[3] * (inuse[0] / baseSpanInPa);
                        }
                    }
                    else if (this.Yokogawa_EJA510E.BoolValue || this.Yokogawa_EJA530E.BoolValue)
                    {
                        // The whole sum is divided by span for ranges 6 and 7, unlike most other
                        // formulas in this method.
                        if (GetRangeIndex() == 3 || GetRangeIndex() == 4)
                        {
                            inuse[3] = 4.4 / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 5)
                        {
                            inuse[3] = 0.004 * inuse[0] / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 6 || GetRangeIndex() == 7)
                        {
                            inuse[3] = (0.005 + 0.0035 * inuse[0]) / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 8)
                        {
                            inuse[3] = 3.2 / baseSpanInPa;
                        }
                        else
                        {
                            inuse[3] = 0.0055 * inuse[0] / baseSpanInPa;
                        }
                        // Range 4 additionally overrides index 6 with a value inverse to row entry
                        // 0, after index 3 has already been set to its fixed value.
                        if (GetRangeIndex() == 4)
                        {
                            inuse[6] = 0.75 / inuse[0];
                        }
                    }
                    else if (this.Yokogawa_EJX310A.BoolValue || this.Yokogawa_EJX310A.BoolValue)
                    {
                        // Ranges 2, 3 and the default all compute the same value. Only ranges 0
                        // and 1 differ.
                        if (GetRangeIndex() == 0)
                        {
                            inuse[3] = 0.02 + 0.03 * inuse[0] / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 1)
                        {
                            inuse[3] = 0.01 + 0.005 * inuse[0] / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 2)
                        {
                            inuse[3] = 0.005 + 0.0035 * inuse[0] / baseSpanInPa;
                        }
                        else if (GetRangeIndex() == 3)
                        {
                            inuse[3] = 0.005 + 0.0035 * inuse[0] / baseSpanInPa;
                        }
                        else
                        {
                            inuse[3] = 0.005 + 0.0035 * inuse[0] / baseSpanInPa;
                        }
                    }
                }
                else if (this.HoneywellOption.BoolValue)
                {
                    // The Honeywell and Foxboro branches mix two kinds of formula: some use the
                    // table's index-3 value as the coefficient, and others replace it with fixed
                    // constants.
                    if (this.Honeywell_ST3000100.BoolValue)
                    {
                        inuse[3] = 0.025 + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Honeywell_ST3000100HT.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.0025 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Honeywell_ST3000900.BoolValue)
                    {
                        inuse[3] = inuse[12] + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Honeywell_ST2000.BoolValue)
                    {
                        // This branch writes index 1 as well as index 3, so both accuracy-related
                        // entries depart from the table.
                        inuse[1] = 0.2 * inuse[0] / baseSpanInPa;
                        inuse[3] = 0.2 / inuse[0] * baseSpanInPa;
                    }
                }
                else if (this.ABBOption.BoolValue)
                {
                    if (this.ABB_2600T264GS.BoolValue || this.ABB_2600T264PS.BoolValue || this.ABB_2600T264PF.BoolValue)
                    {
                        // The ABB branches also set index 5, which in the user-specified layout
                        // carries Volt_eff, scaled by the same ratio.
                        inuse[3] = inuse[3] * (inuse[0] / baseSpanInPa);
                        inuse[5] = 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.ABB_26000T265.BoolValue)
                    {
                        inuse[3] = 0.004 + 0.005 * (inuse[0] / baseSpanInPa);
                        inuse[5] = 0.001 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.ABB_600T621G.BoolValue)
                    {
                        inuse[5] = 0.005 * (inuse[0] / baseSpanInPa);
                        // The ratio of (static pressure - 101325) to the span is scaled here. For
                        // example, with static pressure 201325 and span 100000, this gives 0.13. A
                        // static pressure below 101325 makes it negative.
                        inuse[7] = 0.13 * ((staticPressure - 101325) / baseSpan);
                        // Index 10 mirrors index 7, as the two slots hold the same
                        // Amb_temp_eff_span value in the user-specified layout.
                        inuse[10] = inuse[7];
                    }
                    else if (this.ABB_2600T266HSH.BoolValue)
                    {
                        double aTerm;
                        // The coefficient depends on the range: 0.0075 for ranges 0, 6 and 7; 0.03
                        // for range 8; and 0.006 for all others, including -1.
                        switch (GetRangeIndex())
                        {
                            case 0:
                            case 6:
                            case 7:
                                aTerm = 0.0075;
                                break;
                            case 8:
                                aTerm = 0.03;
                                break;
                            default:
                                aTerm = 0.006;
                                break;
                        }

                        inuse[3] = aTerm * (inuse[0] / baseSpanInPa);
                        inuse[5] = 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.ABB_2600T266NSH.BoolValue)
                    {
                        inuse[3] = 0.0075 * (inuse[0] / baseSpanInPa);
                        inuse[5] = 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.ABB_2600T266GST.BoolValue)
                    {
                        // Net fixed term is -0.01. A ratio of 4 gives 0.01, and ratios below 2
                        // give a negative value.
                        inuse[3] = 0.04 + 0.005 * (inuse[0] / baseSpanInPa) - 0.05;
                        inuse[5] = 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.ABB_2600T266AST.BoolValue)
                    {
                        inuse[3] = 0.04 + 0.005 * (inuse[0] / baseSpanInPa) - 0.05;
                        inuse[5] = 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.ABB_KSG.BoolValue)
                    {
                        // Depends only on the ratio, not on static pressure. A ratio of 2 gives
                        // 0.56 × 0.4 = 0.224.
                        inuse[7] = 0.56 * (0.1 * inuse[0] / baseSpanInPa + 0.2);
                        inuse[10] = inuse[7];
                    }
                    else if (this.ABB_KGM.BoolValue)
                    {
                        // Same static-pressure form as the 600T621G branch, with coefficient 0.15.
                        inuse[7] = 0.15 * ((staticPressure - 101325) / baseSpan);
                        inuse[10] = inuse[7];
                    }
                }
                else if (this.FoxboroOption.BoolValue)
                {
                    if (this.Foxboro_IGP10Ana.BoolValue)
                    {
                        inuse[3] = 0.1 + 0.0067 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Foxboro_IGP10Hart.BoolValue || this.Foxboro_IGP20Hart.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.0035 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Foxboro_IGP10Field.BoolValue || this.Foxboro_IGP20Field.BoolValue)
                    {
                        inuse[3] = inuse[12] + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Foxboro_IGP20Ana.BoolValue)
                    {
                        inuse[3] = 0.1 + inuse[3] * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Foxboro_IGP25.BoolValue)
                    {
                        inuse[3] = 0.000625 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Foxboro_IGP50.BoolValue)
                    {
                        inuse[3] = 0.021 + 0.0004 * (inuse[0] / baseSpanInPa);
                    }
                }
                else if (this.AutrolOption.BoolValue)
                {
                    if (this.Autrol_APT3100.BoolValue || this.Autrol_APT3700.BoolValue)
                    {
                        inuse[3] = inuse[3] + 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Autrol_APT3200G.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Autrol_APT3200R.BoolValue)
                    {
                        inuse[3] = 0.1 + 0.01 * (inuse[0] / baseSpanInPa);
                    }
                }
                else if (this.SolartronMobOption.BoolValue)
                {
                    if (this.Solatron_4301.BoolValue)
                    {
                        // Scales the existing table value rather than replacing it. A ratio of 5
                        // multiplies it by 1.5.
                        inuse[3] = inuse[3] * (1 + 0.1 * inuse[0] / baseSpanInPa);
                    }
                }
                else if (this.FujiOption.BoolValue)
                {
                    if (this.Fuji_FCXAII.BoolValue)
                    {
                        inuse[3] = 0.015 + 0.005 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Fuji_FCXAIII.BoolValue)
                    {
                        inuse[3] = 0.05 + 0.005 * (inuse[0] / baseSpanInPa);
                        // The static-pressure term is weighted by a ratio-dependent factor. Only
                        // index 7 is set here, so index 10 keeps its table value.
                        inuse[7] = (0.475 + 0.1 * (inuse[0] / baseSpanInPa)) * ((staticPressure - 101325) / baseSpan);
                    }
                }
                else if (this.GEDruckOption.BoolValue)
                {
                    if (this.GEDruck_PTX600.BoolValue)
                    {
                        inuse[1] = 0.15 * (inuse[0] / baseSpanInPa);
                        // Both index 1 and index 3 follow the ratio, with no fixed term.
                        inuse[3] = 15.0 * (inuse[0] / baseSpanInPa);
                    }
                }
                else if (this.EndressHauserOption.BoolValue)
                {
                    // For these five models, the table's index-3 value is used as a coefficient.
                    // The PMP75P branch instead replaces it with 0.05.
                    if (this.EndressHauser_PMC71S.BoolValue || this.EndressHauser_PMC71P.BoolValue || this.EndressHauser_PMP71S.BoolValue || this.EndressHauser_PMP71P.BoolValue || this.EndressHauser_PMP75S.BoolValue)
                    {
                        inuse[3] = inuse[3] * (inuse[0] / baseSpanInPa);
                        inuse[5] = 0.0006 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.EndressHauser_PMP75P.BoolValue)
                    {
                        inuse[3] = 0.05 * (inuse[0] / baseSpanInPa);
                        inuse[5] = 0.0006 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.EndressHauser_PMP71MIDS.BoolValue)
                    {
                        inuse[3] = 0.0075 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.EndressHauser_PMP71MIDP.BoolValue)
                    {
                        inuse[3] = 0.005 * (inuse[0] / baseSpanInPa);
                    }
                }
                else if (this.SiemensOption.BoolValue)
                {
                    if (this.Siemens_SistranP310.BoolValue)
                    {
                        inuse[3] = 0.07 + 0.005 * (inuse[0] / baseSpanInPa);
                        // The Siemens branches also set index 4, which in the user-specified
                        // layout holds Drift × 5, in proportion to the ratio.
                        inuse[4] = 0.25 * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Siemens_SistranP410.BoolValue)
                    {
                        inuse[3] = 0.045 + 0.004 * (inuse[0] / baseSpanInPa);
                        double extra = 0.125;
                        // Ranges 0 and 1, and -1, double the drift coefficient from 0.125 to 0.25.
                        if (GetRangeIndex() <= 1)
                            extra = 0.25;

                        inuse[4] = extra * (inuse[0] / baseSpanInPa);
                    }
                    else if (this.Siemens_Sistran_PDSIIIGauge.BoolValue)
                    {
                        // Read once and reused, because the range decides both the accuracy
                        // formula and the drift coefficient.
                        var resultIndex = GetRangeIndex();
                        if (resultIndex <= 4)
                        {
                            inuse[3] = 0.045 + 0.004 * (inuse[0] / baseSpanInPa);
                        }
                        else if ((inuse[0] / baseSpanInPa) < 10)
                        {
                            inuse[3] = 0.071 + 0.0029 * (inuse[0] / baseSpanInPa);
                        }
                        else
                        {
                            inuse[3] = 0.05 + 0.005 * (inuse[0] / baseSpanInPa);
                        }
                        // Ranges 0, 1 and 6 use 0.25, and the others 0.125. For example, range 6
                        // with a ratio of 5 sets index 4 to 1.25.
                        double extra = 0.125;
                        if (resultIndex <= 1 || resultIndex == 6)
                            extra = 0.25;
                        inuse[4] = extra * (inuse[0] / baseSpanInPa);
                    }
                }
            }

            // Returns null only when null was passed in; otherwise returns the same array,
            // modified in place.
            return inuse;
        }

        /// <summary>
        /// Returns either a 12-value row built from the user's specification inputs, a copy of the
        /// selected model's row for the active range, or null when neither is available.
        /// </summary>
        private double[] GetRowFromTable()
        {
            // When Unspecified is selected, the row is built from inputs, ignoring any
            // manufacturer table.
            if (this.UnspecifiedOption.BoolValue)
            {
                // Layout: 0 = P_URL in bar, 1 and 3 = Ref_Acc_hi_span in percent, 4 = Drift × 5, 5
                // = Volt_eff, 7 and 10 = Amb_temp_eff_span × 28, 11 = Conf, with fixed constants
                // in the remaining slots.
                return new[] { GetInput("P_URL").InputUnit[PressureUUnits.bar], GetInput("Ref_Acc_hi_span").InputUnit[FactorUnits.PerCent], 1.0, GetInput("Ref_Acc_hi_span").InputUnit[FactorUnits.PerCent], GetInput("Drift").InputUnit[FactorUnits.PerCent] * 5.0, GetInput("Volt_eff").InputUnit[FactorUnits.PerCent], 0.0, GetInput("Amb_temp_eff_span").InputUnit[FactorUnits.PerCent] * 28.0, 1.0, 0.0, GetInput("Amb_temp_eff_span").InputUnit[FactorUnits.PerCent] * 28.0, (double)GetInput("Conf").InputUnit };
            }
            var theData = this.GetDataTable();
            if (theData != null)
            {
                // A range index of -1, meaning no active selection, or one past the table's end,
                // gives null. AlteredRow then turns that null into zeros.
                int rangeIndex = GetRangeIndex();
                if (rangeIndex >= 0 && rangeIndex < theData.Length)
                {
                    // The clone matters because AlterRow writes into the row, and without it those
                    // edits would change the shared AttachedData table for later calculations.
                    return (double[])theData[rangeIndex].Clone();
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the selected manufacturer in a fixed order, then its first selected model, and
        /// returns that model's AttachedData as a table with one row per range.
        /// </summary>
        private double[][] GetDataTable()
        {
            Option activeOption;
            if (this.RosemountOption.BoolValue)
            {
                activeOption = (Option)RosemountModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (this.YokogawaOption.BoolValue)
            {
                activeOption = (Option)YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (HoneywellOption.BoolValue)
            {
                activeOption = (Option)this.HoneywellModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (ABBOption.BoolValue)
            {
                activeOption = (Option)this.ABBModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (FoxboroOption.BoolValue)
            {
                activeOption = (Option)this.FoxboroModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (AutrolOption.BoolValue)
            {
                activeOption = (Option)this.AutrolModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SolartronMobOption.BoolValue)
            {
                activeOption = (Option)this.SolartronMobModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (FujiOption.BoolValue)
            {
                activeOption = (Option)this.FujiModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (GEDruckOption.BoolValue)
            {
                activeOption = (Option)this.GEDruckModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SolartronISAOption.BoolValue)
            {
                // SolartronISA models are looked up here, but AlterRow has no branch for them, so
                // their rows pass through unchanged.
                activeOption = (Option)this.SolartronISAModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (EndressHauserOption.BoolValue)
            {
                activeOption = (Option)this.EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SiemensOption.BoolValue)
            {
                activeOption = (Option)this.SiemensModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else
            {
                activeOption = null;
            }
            // Returns null when no manufacturer is selected or the group has no selected model.
            // GetRowFromTable then yields null.
            if (activeOption != null)
            {
                return (double[][])activeOption.AttachedData;
            }
            return null;
        }

        /// <summary>
        /// Shared by GetRowFromTable and AlterRow, so the same range selection chooses both the
        /// table row and the per-range formula.
        /// </summary>
        private int GetRangeIndex()
        {
            // Several option groups may be named "Range". Only the first active one counts.
            var GetRangeIndex = OptionGroups.Where(x => x.Name == "Range").ToList();
            if(GetRangeIndex != null)
            {
                foreach (var rangeItem in GetRangeIndex)
                {
                    var tmpOptionGroup = (OptionGroup)rangeItem;

                    if (tmpOptionGroup.IsActive)
                    {
                        // This is the position of the selected option within the group. The
                        // returned index must line up with the row order of the model's attached
                        // table.
                        return tmpOptionGroup.Options.IndexOf(tmpOptionGroup.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
                
            }

            // -1 means no active Range group. GetRowFromTable rejects it, and AlterRow sends it to
            // the default branches.
            return -1;
        }
    }
}
