/*
 * Computes flare tip velocity by dividing a 15-minute cumulative standard volume by the tip area
 * and the 900 seconds of a block. The constant is registered for display, but the output lambda
 * uses the literal value directly. Inputs are read in ft³ and ft² at evaluation time.
 */
using Mitevik.Pelrevo.Calculation.Impl.Misc;
using Mitevik.UnitConverter;
using System;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    [CalcDetail(DetailType.Title, "Flare tip velocity")]
    [CalcDetail(DetailType.CRef, "C407")]
    [CalcDetail(DetailType.FRef, "F407")]
    [CalcDetail(DetailType.KRef, "")]
    [CalcDetail(DetailType.Revision, 1)]
    [CalcDetail(DetailType.LastModified, "2023-06-28")]
    public class C407 : CalculationInDetails
    {
        private const string CONVERSION_FACTOR = "Conversion factor per 15-minute block average";
        /// <summary>
        /// Fifteen minutes expressed in seconds, the length of the block period.
        /// </summary>
        private const double CONVERSION_FACTOR_VALUE = 900;
        private const string CUMULATIVE_VOLUMETRIC_FLOW = "Cumulative volumetric flow over 15-minute block average period";
        private const string AREA = "Unobstructed area of the flare tip";
        private const string VELOCITY = "Flare tip velocity";

        protected override void InitOptionGroups() { }

        protected override void InitConstants()
        {
            // Registered as a time in seconds so it can be shown; the output calculation does not
            // read this constant back.
            AddConstant(
                CONVERSION_FACTOR,
                () => CONVERSION_FACTOR_VALUE,
                isActive: true,
                type: new UTTime(),
                displayUnits: TimeUnits.s);
        }

        protected override void InitIntermediates() { }

        protected override void InitInputs()
        {
            // Entered in Kft3 but read in ft³ by the output, so the unit converter rescales it by
            // 1000.
            AddInput("Default", CUMULATIVE_VOLUMETRIC_FLOW, "Qcum", 0,
                isActive: true,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            AddInput("Default", AREA, "Area", 0,
                isActive: true,
                type: new UTArea(),
                unit: AreaUnits.sqFeet);
        }

        protected override void InitActivations() { }

        protected override void InitOutputs()
        {
            var velocity = new UTVelocity();
            AddOutput(
                "Default",
                VELOCITY,
                "Vtip",
                () =>
                {
                    double area = GetInput(AREA).InputUnit[AreaUnits.sqFeet];

                    // Zero or negative area yields 0 rather than a division by zero or a negative
                    // velocity.
                    if (area <= 0)
                    {
                        return 0;
                    }

                    // Example: Qcum 9 MSCF (9000 scf) over an area of 1 ft² gives 9000 / (1 × 900)
                    // = 10 ft/s. The value is taken in scf.
                    double result = GetInput(CUMULATIVE_VOLUMETRIC_FLOW).InputUnit[StandardVolumeUnits.ft3] / (area * CONVERSION_FACTOR_VALUE);
                    // Tagged as feet per second, the unit the output is declared in.
                    return velocity.Convert(result, VelocityUnits.FeetPerSec);
                },
                isActive: true,
                type: velocity,
                unit: VelocityUnits.FeetPerSec);
        }
    }
}
