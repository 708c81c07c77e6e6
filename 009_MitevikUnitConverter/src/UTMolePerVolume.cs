/*
 * Converts molar concentrations between mole, kilomole and megamole per cubic metre, cubic
 * centimetre, cubic decimetre and litre. The value is brought to mol/m3 by first scaling the
 * numerator prefix by 1000 or 1000000 and then changing the volume denominator with UTPerVolume.
 * The second switch removes the prefix first and then converts out of cubic metres. NaN and
 * identical units return the input unchanged.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.UnitConverter
{
	public class UTMolePerVolume : UnitType<MolePerVolumeUnits>
	{
		public UTMolePerVolume()
		{
			InternalUnit = MolePerVolumeUnits.molperm3;
			InternalValue = 0;
		}

		public override double Convert(double value, MolePerVolumeUnits from, MolePerVolumeUnits to)
		{
			if (double.IsNaN(value)) return value;
			// Becomes the value in mol/m3 after the first switch; the second switch reads only
			// this.
			double targetValue = 1;
			double convertedValue = 1;
			if (from == to) { convertedValue = value; return convertedValue; }

			switch (from)
			{
				case MolePerVolumeUnits.molperm3:
					targetValue = value;
					break;
				case MolePerVolumeUnits.molpercm3:
					targetValue = (new UTPerVolume()).Convert(value, PerVolumeUnits.CubicCentimetre, PerVolumeUnits.CubicMetre);
					break;
				case MolePerVolumeUnits.molperdm3:
					targetValue = (new UTPerVolume()).Convert(value, PerVolumeUnits.CubicDecimetre, PerVolumeUnits.CubicMetre);
					break;
				case MolePerVolumeUnits.molperl:
					targetValue = (new UTPerVolume()).Convert(value, PerVolumeUnits.litre, PerVolumeUnits.CubicMetre);
					break;
				case MolePerVolumeUnits.kmolperm3:
					// Kilomoles become moles inline, so 3 kmol/m3 gives 3000 mol/m3, with no
					// volume step because the denominator is already cubic metres.
					targetValue = (value * 1000);
					break;
				case MolePerVolumeUnits.kmolpercm3:
					// The prefix is scaled before the volume step, so UTPerVolume receives a
					// per-cubic-centimetre value in moles; for example, 2 kmol/cm3 is passed on as
					// 2000 mol/cm3.
					targetValue = (value * 1000);
					targetValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicCentimetre, PerVolumeUnits.CubicMetre);
					break;
				case MolePerVolumeUnits.kmolperl:
					targetValue = (value * 1000);
					targetValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.litre, PerVolumeUnits.CubicMetre);
					break;
				case MolePerVolumeUnits.Mmolperm3:
					targetValue = (value * 1000000);
					break;
				case MolePerVolumeUnits.Mmolpercm3:
					targetValue = (value * 1000000);
					targetValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicCentimetre, PerVolumeUnits.CubicMetre);
					break;
				case MolePerVolumeUnits.Mmolperl:
					targetValue = (value * 1000000);
					targetValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.litre, PerVolumeUnits.CubicMetre);
					break;
			}
			switch (to)
			{
				case MolePerVolumeUnits.molperm3:
					convertedValue = targetValue;
					break;
				case MolePerVolumeUnits.molpercm3:
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.CubicCentimetre);
					break;
				case MolePerVolumeUnits.molperdm3:
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.CubicDecimetre);
					break;
				case MolePerVolumeUnits.molperl:
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.litre);
					break;
				case MolePerVolumeUnits.kmolperm3:
					convertedValue = targetValue / 1000;
					break;
				case MolePerVolumeUnits.kmolpercm3:
					// Divides back to kilomoles while still per cubic metre, then UTPerVolume
					// moves the denominator to cubic centimetres; targetValue is reused for this
					// intermediate because nothing reads it after this switch.
					targetValue = targetValue / 1000;
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.CubicCentimetre);
					break;
				case MolePerVolumeUnits.kmolperl:
					targetValue = targetValue / 1000;
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.litre);
					break;
				case MolePerVolumeUnits.Mmolperm3:
					// Megamoles per cubic metre need only the prefix step, so 5000000 mol/m3 gives
					// 5 Mmol/m3.
					convertedValue = targetValue / 1000000;
					break;
				case MolePerVolumeUnits.Mmolpercm3:
					targetValue = targetValue / 1000000;
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.CubicCentimetre);
					break;
				case MolePerVolumeUnits.Mmolperl:
					targetValue = targetValue / 1000000;
					convertedValue = (new UTPerVolume()).Convert(targetValue, PerVolumeUnits.CubicMetre, PerVolumeUnits.litre);
					break;
			}
			return convertedValue;
		}
	}
}
