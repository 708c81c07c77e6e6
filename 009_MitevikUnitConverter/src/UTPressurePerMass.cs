/*
 * Converts pressure-per-mass values by splitting each unit into a pressure unit and a per-mass
 * unit with BreakDownUnits. It then chains four single-dimension conversions: pressure to Pa, mass
 * to Kg, then Pa to the target pressure and Kg to the target mass. The from side must be fully
 * normalised before the to side is applied, because the values in between are in Pa per Kg. NaN
 * values and equal units return immediately.
 */
using System;
using System.Linq;
using System.Text;

namespace Mitevik.UnitConverter
{
    public class UTPressurePerMass : UnitType<PressurePerMassUnits>
    {

        public UTPressurePerMass()
        {
            base.InternalUnit = PressurePerMassUnits.PaPerKg;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PressurePerMassUnits from, PressurePerMassUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double fu = 1;
            if (from == to)
            {
                return value;
            }

            PressureUnits from_pu;
            PerMassUnits from_pm;
            this.BreakDownUnits(from, out from_pu, out from_pm);
            // BarPerKg and PsiPerKg map to bara and psia, which are absolute units, so UTPressure
            // adds or removes no atmosphere here. Example: 2 BarPerKg becomes 200000 Pa per kg.
            fu = new UTPressure().Convert(value, from_pu, PressureUnits.Pa);
            // Every unit maps to PerMassUnits.Kg, so this call and the one further below take
            // UTPerMass's equal-unit path and return fu unchanged.
            fu = new UTPerMass().Convert(fu, from_pm, PerMassUnits.Kg);

            PressureUnits to_pu;
            PerMassUnits to_pm;
            this.BreakDownUnits(to, out to_pu, out to_pm);
            // Continuing the example, 200000 Pa per kg converted to the pressure part of KPaPerKg
            // gives 200.
            fu = new UTPressure().Convert(fu, PressureUnits.Pa, to_pu);
            fu = new UTPerMass().Convert(fu, PerMassUnits.Kg, to_pm);

            return fu;
        }

        /// <summary>
        /// Both out parameters are assigned on every path, as C# requires. Any member not listed
        /// falls back to Pa and Kg.
        /// </summary>
        private void BreakDownUnits(PressurePerMassUnits from, out PressureUnits fuPressure, out PerMassUnits fuPerMass)
        {
            // Both branches pick Kg, so every unit in this type shares the same mass basis.
            switch (from)
            {
                case PressurePerMassUnits.PaPerKg:
                case PressurePerMassUnits.KPaPerKg:
                case PressurePerMassUnits.MPaPerKg:
                case PressurePerMassUnits.BarPerKg:
                case PressurePerMassUnits.PsiPerKg:
                    fuPerMass = PerMassUnits.Kg;
                    break;
                default:
                    fuPerMass = PerMassUnits.Kg;
                    break;
            }


            // The pressure parts are absolute units, never gauge ones, which keeps the chained
            // conversions free of the atmosphere offset.
            switch (from)
            {
                case PressurePerMassUnits.PaPerKg:
                    fuPressure = PressureUnits.Pa;
                    break;
                case PressurePerMassUnits.KPaPerKg:
                    fuPressure = PressureUnits.kPa;
                    break;
                case PressurePerMassUnits.MPaPerKg:
                    fuPressure = PressureUnits.MPa;
                    break;
                case PressurePerMassUnits.BarPerKg:
                    fuPressure = PressureUnits.bara;
                    break;
                case PressurePerMassUnits.PsiPerKg:
                    fuPressure = PressureUnits.psia;
                    break;
                default:
                    fuPressure = PressureUnits.Pa;
                    break;
            }
        }
    }
}
