/*
 * Converts kinematic viscosity between m²/s and mm²/s or centistokes. The area part is handed to
 * UTArea, because the per-second part is the same for every unit.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTKinematicViscosity : UnitType<KinematicViscosityUnits>
    {
        public UTKinematicViscosity() : base()
        {
            InternalUnit = KinematicViscosityUnits.SqMetrePerSec;
            InternalValue = 0;
        }

        public override double Convert(double value, KinematicViscosityUnits from, KinematicViscosityUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            if (from == to) { oV = value; return oV; }
            switch (from)
            {
                case KinematicViscosityUnits.SqMetrePerSec:
                    iV = value;
                    break;
                // cSt shares this branch with SqMillimetrePerSec, so the two always convert as
                // equal amounts.
                case KinematicViscosityUnits.SqMillimetrePerSec:
                case KinematicViscosityUnits.cSt:
                    iV = new UTArea().Convert(value, AreaUnits.sqmm, AreaUnits.sqMetre);
                    break;
            }

            switch (to)
            {
                case KinematicViscosityUnits.SqMetrePerSec:
                    oV = iV;
                    break;
                // This is the reverse area conversion, square metres to square millimetres, used
                // for both mm²/s and cSt.
                case KinematicViscosityUnits.SqMillimetrePerSec:
                case KinematicViscosityUnits.cSt:
                    oV = new UTArea().Convert(iV, AreaUnits.sqMetre, AreaUnits.sqmm);
                    break;
            }

            return oV;
        }
    }
}
