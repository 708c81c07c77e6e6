/*
 * Converts pressures among absolute, gauge, liquid-column and mercury-column units by way of an
 * absolute pascal value in fu. Four switches run in a fixed order. The first scales the input to
 * pascals. The second adds one standard atmosphere when the input is a gauge unit. The third
 * subtracts that atmosphere when the target is a gauge unit. The last scales pascals into the
 * target unit. The offset steps must sit between the two scaling steps, because the atmosphere
 * constant is expressed in pascals. NaN values and equal units return before any step runs.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPressure : UnitType<PressureUnits>
    {
        // Relative = Absolute - Atmosphere

        private const double AtmosphericPressureValue = 101325.0;
        /// <summary>
        /// This is standard gravity. Below it also serves as the pascals per millimetre of water
        /// and per kgf per square metre, since both equal 9.80665 Pa.
        /// </summary>
        private const double GravitationalConstantValue = 9.80665; // m/s2

        /// <summary>
        /// Sets Pa, the unit the Convert switches pass through, as the base type's internal unit,
        /// with a starting value of zero.
        /// </summary>
        public UTPressure()
        {
            base.InternalUnit = PressureUnits.Pa;
            base.InternalValue = 0;
        }
        /// <summary>
        /// Exposes the fixed 101325 Pa atmosphere that both the gauge offset and the atm factor
        /// use. It is a const behind a getter, so it cannot vary per instance.
        /// </summary>
        public double AtmosphericPressure
        {
            get
            {
                return AtmosphericPressureValue;
            }
        }
        /// <summary>
        /// Read-only access to 9.80665. The kgf, mmH2O and cmH2O factors are built from this value
        /// rather than from separate literals.
        /// </summary>
        public double GravitationalConstant
        {
            get
            {
                return GravitationalConstantValue;
            }
        }

        public override double Convert(double value, PressureUnits from, PressureUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double fu = 1; // From converted to pascal
            double tu = 1; // To converted from pascal

            // Returning here also skips the gauge offset. A psig to psig call therefore gives back
            // the exact input, instead of adding and then subtracting 101325, which could round
            // off small values.
            if(from == to)
            {
                tu = value;
                return tu;
            }

            switch (from)
            {
                case PressureUnits.Pa:
                    fu = value;
                    break;
                case PressureUnits.atm:
                    // atm scales by the same 101325 used as the gauge offset, so 1 atm gives
                    // exactly AtmosphericPressure pascals.
                    fu = value * AtmosphericPressure;
                    break;
                // bara and barg share one scale factor; the gauge distinction is applied only in
                // the two offset switches further down.
                case PressureUnits.bara:
                case PressureUnits.barg:
                    fu = value * 100000;
                    break;
                case PressureUnits.ftH2O:
                    fu = value * 2989.06692;
                    break;
                case PressureUnits.ftH2O_39:
                    fu = value * 2988.98;
                    break;
                case PressureUnits.inH2O:
                    fu = value * 249.08891;
                    break;
                case PressureUnits.inH20_39:
                    fu = value * 249.082;
                    break;
                case PressureUnits.inH2O_60:
                    fu = value * 248.84;
                    break;
                case PressureUnits.inH2O_68:
                    fu = value * 248.64;
                    break;
                // Water at 4 °C, the head the ftH2O and inH2O @ 39.2°F factors use per metre.
                case PressureUnits.mH2O_4:
                    fu = value * 9806.38;
                    break;
                // One cm of water column is ten mm, 98.0665 Pa.
                case PressureUnits.cmH2O:
                    fu = value * GravitationalConstant * 10;
                    break;
                case PressureUnits.inHg_60:
                    fu = value * 3376.85;
                    break;
                case PressureUnits.inHg:
                    fu = value * 3386.389;
                    break;
                case PressureUnits.inHg_32:
                    fu = value * 3386.38;
                    break;
                case PressureUnits.kgfpercm2:
                case PressureUnits.kgfpercm2Gauge:
                    // One kgf per square centimetre is 10000 kgf per square metre, or 98066.5 Pa.
                    fu = value * GravitationalConstant * 10000;
                    break;
                case PressureUnits.kgfperm2:
                case PressureUnits.kgfperm2Gauge:
                    fu = value * GravitationalConstant;
                    break;
                case PressureUnits.kPa:
                case PressureUnits.kPaGauge:
                    fu = value * 1000;
                    break;
                case PressureUnits.lbfperft2:
                case PressureUnits.lbfperft2Gauge:
                    // This factor equals the psi factor divided by 144, the number of square
                    // inches in a square foot.
                    fu = value * 47.88025898033584;
                    break;
                case PressureUnits.lbfperin2:
                // lbfperin2, psia and psig share the psi size; only psig receives the atmosphere
                // offset in the next switch.
                case PressureUnits.psia:
                case PressureUnits.psig:
                    fu = value * 6894.757293168361;
                    break;
                case PressureUnits.mbar:
                case PressureUnits.mbarg:
                    fu = value * 100;
                    break;
                case PressureUnits.mmHg:
                case PressureUnits.mmHgGauge:
                    fu = value * 133.3224;
                    break;
                case PressureUnits.MPa:
                case PressureUnits.MPaGauge:
                    fu = value * 1000000;
                    break;
                case PressureUnits.GPa:
                case PressureUnits.GPaGauge:
                    fu = value * 1000000000;
                    break;
                case PressureUnits.mmH2O:
                    fu = value * GravitationalConstant;
                    break;
                case PressureUnits.mmH2O_60:
                    fu = value * 9.796850393700788;
                    break;
                case PressureUnits.torr:
                    // This equals 101325 / 760, so 760 torr maps onto exactly one
                    // AtmosphericPressure.
                    fu = value * 133.32236842105263;
                    break;
                // PaGauge needs no scaling; its atmosphere is added in the following switch.
                case PressureUnits.PaGauge:
                    fu = value;
                    break;
            }

            // Gauge units become absolute here. For example, 0 psig is still 0 Pa after the first
            // switch and becomes 101325 Pa at this step. Units named in neither group, such as Pa,
            // atm, torr or the water and mercury columns, pass through unchanged because the
            // switch has no default.
            switch (from)
            {
                // If we have a gauge pressure - already converted to Pascal
                case PressureUnits.PaGauge:
                case PressureUnits.kPaGauge:
                case PressureUnits.MPaGauge:
                case PressureUnits.GPaGauge:
                case PressureUnits.kgfperm2Gauge:
                case PressureUnits.kgfpercm2Gauge:
                case PressureUnits.lbfperft2Gauge:
                case PressureUnits.psig:
                case PressureUnits.barg:
                case PressureUnits.mbarg:
                case PressureUnits.mmHgGauge:
                    // Convert to absolute
                    fu = fu + AtmosphericPressure;
                    break;
                // Absolute units keep the pascal value produced by the first switch.
                case PressureUnits.kPa:
                case PressureUnits.MPa:
                case PressureUnits.GPa:
                case PressureUnits.kgfperm2:
                case PressureUnits.kgfpercm2:
                case PressureUnits.psia:
                case PressureUnits.bara:
                case PressureUnits.mbar:
                case PressureUnits.mmHg:
                    // Leave it as is
                    break;
            }
            // Gauge targets subtract the atmosphere after any addition above, so gauge to gauge
            // across units nets out. For example, 1 barg becomes 100000 Pa, then 201325 Pa, then
            // 100000 Pa again, and finally 1000 mbarg.
            switch (to)
            {
                // If we want a gauge pressure - still in Pascal
                case PressureUnits.PaGauge:
                case PressureUnits.kPaGauge:
                case PressureUnits.MPaGauge:
                case PressureUnits.GPaGauge:
                case PressureUnits.kgfperm2Gauge:
                case PressureUnits.kgfpercm2Gauge:
                case PressureUnits.lbfperft2Gauge:
                case PressureUnits.psig:
                case PressureUnits.barg:
                case PressureUnits.mbarg:
                case PressureUnits.mmHgGauge:
                    // Convert to gauge
                    fu = fu - AtmosphericPressure;
                    break;
                // Absolute targets keep the pascal value as it stands. An absolute source with a
                // gauge target can go negative: 50000 Pa to kPaGauge gives 50000 − 101325 = −51325
                // Pa, which the last switch turns into −51.325.
                case PressureUnits.kPa:
                case PressureUnits.MPa:
                case PressureUnits.GPa:
                case PressureUnits.kgfperm2:
                case PressureUnits.kgfpercm2:
                case PressureUnits.psia:
                case PressureUnits.bara:
                case PressureUnits.mbar:
                case PressureUnits.mmHg:
                    // Leave it as is
                    break;
            }

            // This last step divides the pascal value by the target's size, using the same literal
            // or expression the first switch multiplied by. Example: 0 psig is 101325 Pa after the
            // offsets, which psia turns into about 14.696.
            switch (to)
            {
                case PressureUnits.Pa:
                    tu = fu;
                    break;
                case PressureUnits.atm:
                    tu = fu / AtmosphericPressure;
                    break;
                case PressureUnits.bara:
                case PressureUnits.barg:
                    tu = fu / 100000;
                    break;
                case PressureUnits.ftH2O:
                    tu = fu / 2989.06692;
                    break;
                case PressureUnits.ftH2O_39:
                    tu = fu / 2988.98;
                    break;
                case PressureUnits.inH2O:
                    tu = fu / 249.08891;
                    break;
                case PressureUnits.inH20_39:
                    tu = fu / 249.082;
                    break;
                case PressureUnits.inH2O_60:
                    tu = fu / 248.84;
                    break;
                case PressureUnits.inH2O_68:
                    tu = fu / 248.64;
                    break;
                case PressureUnits.mH2O_4:
                    tu = fu / 9806.38;
                    break;
                case PressureUnits.cmH2O:
                    // The parentheses keep the divisor as a single product, 98.0665 Pa per cm,
                    // matching the factor used in the first switch.
                    tu = fu / (GravitationalConstant * 10);
                    break;
                case PressureUnits.inHg:
                    tu = fu / 3386.389;
                    break;
                case PressureUnits.inHg_32:
                    tu = fu / 3386.38;
                    break;
                case PressureUnits.inHg_60:
                    tu = fu / 3376.85;
                    break;
                case PressureUnits.kgfpercm2:
                case PressureUnits.kgfpercm2Gauge:
                    // Dividing by 98066.5 turns 200000 Pa into about 2.039 kgf per square
                    // centimetre.
                    tu = fu / (GravitationalConstant * 10000);
                    break;
                case PressureUnits.kgfperm2:
                case PressureUnits.kgfperm2Gauge:
                    tu = fu / GravitationalConstant;
                    break;
                case PressureUnits.kPa:
                case PressureUnits.kPaGauge:
                    tu = fu / 1000;
                    break;
                case PressureUnits.lbfperft2:
                case PressureUnits.lbfperft2Gauge:
                    tu = fu / 47.88025898033584;
                    break;
                case PressureUnits.lbfperin2:
                case PressureUnits.psia:
                case PressureUnits.psig:
                    tu = fu / 6894.757293168361;
                    break;
                case PressureUnits.mbar:
                case PressureUnits.mbarg:
                    tu = fu / 100;
                    break;
                case PressureUnits.mmHg:
                case PressureUnits.mmHgGauge:
                    tu = fu / 133.3224;
                    break;
                case PressureUnits.MPa:
                case PressureUnits.MPaGauge:
                    tu = fu / 1000000;
                    break;
                case PressureUnits.GPa:
                case PressureUnits.GPaGauge:
                    tu = fu / 1000000000;
                    break;
                case PressureUnits.mmH2O:
                    tu = fu / GravitationalConstant;
                    break;
                case PressureUnits.mmH2O_60:
                    tu = fu / 9.796850393700788;
                    break;
                case PressureUnits.torr:
                    tu = fu / 133.32236842105263;
                    break;
                // PaGauge needs no scaling; its atmosphere was already removed in the offset
                // switch above.
                case PressureUnits.PaGauge:
                    tu = fu;
                    break;
            }
            return tu;
        }
    }
}
