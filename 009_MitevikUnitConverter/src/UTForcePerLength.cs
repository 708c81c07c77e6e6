/*
 * Converts force-per-length values whose units combine five force units with six length units.
 * BreakDownUnits splits a combined unit into a ForceUnits part and a PerLengthUnits part. Convert
 * then uses UTForce and UTPerLength to reach N/m, and goes from N/m out to the target parts. The
 * force leg always runs before the length leg, on both the input side and the output side. New
 * converter instances are created for each step, so no state carries over between calls.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTForcePerLength : UnitType<ForcePerLengthUnits>
    {
        public UTForcePerLength() : base()
        {
            InternalUnit = ForcePerLengthUnits.Nperm;
            InternalValue = 0;
        }

        /// <summary>
        /// N/m is the pivot. For example, 2 lbfperft first becomes 2 * 4.4482216152605 =
        /// 8.896443230521 N per foot, and its per-foot part is then converted to per metre.
        /// </summary>
        public override double Convert(double value, ForcePerLengthUnits from, ForcePerLengthUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double intV = 1;

            // Identical units return early, so BreakDownUnits is not called.
            if (from == to) { return value; }

            double fromForceValue;
            ForceUnits fromForceUnit;
            PerLengthUnits fromLengthUnit;

            // Splits the source unit, for example lbfpercm into lbf and cm.
            BreakDownUnits(from, out fromForceUnit, out fromLengthUnit);
            fromForceValue = new UTForce().Convert(value, fromForceUnit, ForceUnits.N);
            // intV now holds the value in N/m, and it is the only thing passed to the output side.
            intV = new UTPerLength().Convert(fromForceValue, fromLengthUnit, PerLengthUnits.m);

            ForceUnits toForceUnit;
            PerLengthUnits toLengthUnit;

            // The target unit is split only after the source value has been fully reduced to N/m.
            BreakDownUnits(to, out toForceUnit, out toLengthUnit);


            // fromForceValue is reused here to hold the target-force value that is still per
            // metre.
            fromForceValue = new UTForce().Convert(intV, ForceUnits.N, toForceUnit);

            return new UTPerLength().Convert(fromForceValue, PerLengthUnits.m, toLengthUnit);
        }

        /// <summary>
        /// Both out parameters are assigned before the switches, which satisfies the
        /// definite-assignment rule for out parameters. This also gives any unlisted unit an N/m
        /// breakdown.
        /// </summary>
        private void BreakDownUnits(ForcePerLengthUnits fplUnits, out ForceUnits fUnits, out PerLengthUnits plUnits)
        {
            plUnits = PerLengthUnits.m;
            fUnits = ForceUnits.N;

            // The first switch picks the length part from the suffix of the unit name. The six
            // length groups each list the same five force prefixes.
            switch (fplUnits)
            {
                case ForcePerLengthUnits.Nperm:
                case ForcePerLengthUnits.lbfperm:
                case ForcePerLengthUnits.pdlperm:
                case ForcePerLengthUnits.tfperm:
                case ForcePerLengthUnits.kgfperm:
                    plUnits = PerLengthUnits.m;
                    break;
                case ForcePerLengthUnits.Npercm:
                case ForcePerLengthUnits.lbfpercm:
                case ForcePerLengthUnits.pdlpercm:
                case ForcePerLengthUnits.tfpercm:
                case ForcePerLengthUnits.kgfpercm:
                    plUnits = PerLengthUnits.cm;
                    break;
                case ForcePerLengthUnits.Npermm:
                case ForcePerLengthUnits.lbfpermm:
                case ForcePerLengthUnits.pdlpermm:
                case ForcePerLengthUnits.tfpermm:
                case ForcePerLengthUnits.kgfpermm:
                    plUnits = PerLengthUnits.mm;
                    break;
                case ForcePerLengthUnits.Nperft:
                case ForcePerLengthUnits.lbfperft:
                case ForcePerLengthUnits.pdlperft:
                case ForcePerLengthUnits.tfperft:
                case ForcePerLengthUnits.kgfperft:
                    plUnits = PerLengthUnits.ft;
                    break;
                case ForcePerLengthUnits.Nperin:
                case ForcePerLengthUnits.lbfperin:
                case ForcePerLengthUnits.pdlperin:
                case ForcePerLengthUnits.tfperin:
                case ForcePerLengthUnits.kgfperin:
                    plUnits = PerLengthUnits.inch;
                    break;
                case ForcePerLengthUnits.Nperyd:
                case ForcePerLengthUnits.lbfperyd:
                case ForcePerLengthUnits.pdlperyd:
                case ForcePerLengthUnits.tfperyd:
                case ForcePerLengthUnits.kgfperyd:
                    plUnits = PerLengthUnits.yd;
                    break;
            }

            // The second switch picks the force part by grouping each prefix over the six length
            // suffixes. So each of the 30 combined units sets both halves.
            switch (fplUnits)
            {
                case ForcePerLengthUnits.Nperm:
                case ForcePerLengthUnits.Npercm:
                case ForcePerLengthUnits.Npermm:
                case ForcePerLengthUnits.Nperft:
                case ForcePerLengthUnits.Nperin:
                case ForcePerLengthUnits.Nperyd:
                    fUnits = ForceUnits.N;
                    break;
                case ForcePerLengthUnits.lbfperm:
                case ForcePerLengthUnits.lbfpercm:
                case ForcePerLengthUnits.lbfpermm:
                case ForcePerLengthUnits.lbfperft:
                case ForcePerLengthUnits.lbfperin:
                case ForcePerLengthUnits.lbfperyd:
                    fUnits = ForceUnits.lbf;
                    break;
                case ForcePerLengthUnits.pdlperm:
                case ForcePerLengthUnits.pdlpercm:
                case ForcePerLengthUnits.pdlpermm:
                case ForcePerLengthUnits.pdlperft:
                case ForcePerLengthUnits.pdlperin:
                case ForcePerLengthUnits.pdlperyd:
                    fUnits = ForceUnits.pdl;
                    break;
                case ForcePerLengthUnits.tfperm:
                case ForcePerLengthUnits.tfpercm:
                case ForcePerLengthUnits.tfpermm:
                case ForcePerLengthUnits.tfperft:
                case ForcePerLengthUnits.tfperin:
                case ForcePerLengthUnits.tfperyd:
                    fUnits = ForceUnits.tf;
                    break;
                case ForcePerLengthUnits.kgfperm:
                case ForcePerLengthUnits.kgfpercm:
                case ForcePerLengthUnits.kgfpermm:
                case ForcePerLengthUnits.kgfperft:
                case ForcePerLengthUnits.kgfperin:
                case ForcePerLengthUnits.kgfperyd:
                    fUnits = ForceUnits.Kgf;
                    break;
            }
        }
    }
}
