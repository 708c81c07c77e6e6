/*
 * Leaves sound intensity values unconverted: Convert returns the input as is, whatever the source
 * and target units, so decibel values are never rescaled.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTSoundIntensity : UnitType<SoundIntensityUnits>
    {
        public UTSoundIntensity()
        {
            InternalUnit = SoundIntensityUnits.Decibel;
            InternalValue = 0;
        }

        public override double Convert(double value, SoundIntensityUnits from, SoundIntensityUnits to)
        {
            return value;
        }
    }
}
