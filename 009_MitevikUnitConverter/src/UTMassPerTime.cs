/*
 * Converts mass flow rates between metric, imperial and long-ton units per second, minute, hour
 * and day. Every conversion goes through kilograms per second: the first switch turns the input
 * into kg/s and the second turns kg/s into the target unit. Mass parts are changed with UTMass and
 * time denominators with UTPerTime, while factors of 1000 and 60 are applied inline. Each unit
 * therefore needs a matching case in both switches so the round trip stays consistent.
 */
using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Provides functionality to convert between various units of mass per time (e.g., kg/s, lb/hr, ton/day).
	/// </summary>
	public class UTMassPerTime : UnitType<MassPerTimeUnits>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UTMassPerTime"/> class.
		/// </summary>
		public UTMassPerTime()
		{
			InternalUnit = MassPerTimeUnits.KgPers;
			InternalValue = 0;
		}

		/// <summary>
		/// Converts a given value from one mass per time unit to another.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="from">The original mass per time unit.</param>
		/// <param name="to">The mass per time unit to convert to.</param>
		/// <returns>The converted value in the target unit.</returns>
		public override double Convert(double value, MassPerTimeUnits from, MassPerTimeUnits to)
		{
			// NaN passes through unchanged before any switch runs, so no helper converter sees it.
			if (double.IsNaN(value)) return value;

			// Identical units return the input exactly, which skips the round trip through kg/s
			// and any rounding it would add.
			if (from == to) { return value; }

			// Holds the value in kg/s once the first switch has run; the second switch reads only
			// this.
			double targetValue = 1;
			switch (from)
			{
				case MassPerTimeUnits.KgPers:
					targetValue = value;
					break;
				case MassPerTimeUnits.lbPerhr:
					// Two steps: UTMass turns pounds into kilograms, then UTPerTime changes the
					// per-hour rate on that kilogram figure to a per-second rate.
					var m1 = (new UTMass()).Convert(value, MassUnits.lb, MassUnits.Kg);
					targetValue = (new UTPerTime()).Convert(m1, PerTimeUnits.Hour, PerTimeUnits.Sec);
					break;
				case MassPerTimeUnits.KgPerhr:
					targetValue = (new UTPerTime()).Convert(value, PerTimeUnits.Hour, PerTimeUnits.Sec);
					break;
				case MassPerTimeUnits.tonnePerhr:
					{
						var m2 = value * 1000; //tonne per hr to kg/hr
						targetValue = (new UTPerTime()).Convert(m2, PerTimeUnits.Hour, PerTimeUnits.Sec);
					}
					break;
				case MassPerTimeUnits.tonnePers:
					// Metric tonnes are scaled inline by 1000, so 2 tonne/s gives 2000 kg/s; the
					// tonPer cases go through UTMass with MassUnits.Ton instead, so tonne and ton
					// are separate units here.
					targetValue = value * 1000;
					break;
				case MassPerTimeUnits.tonPerhr:
					{
						var m3 = (new UTMass()).Convert(value, MassUnits.Ton, MassUnits.Kg);
						targetValue = (new UTPerTime()).Convert(m3, PerTimeUnits.Hour, PerTimeUnits.Sec);
					}
					break;
				case MassPerTimeUnits.tonPers:
					{
						var m4 = (new UTMass()).Convert(value, MassUnits.Ton, MassUnits.Kg);
						targetValue = m4;
					}
					break;
				case MassPerTimeUnits.KgPerd:
					targetValue = (new UTPerTime()).Convert(value, PerTimeUnits.Day, PerTimeUnits.Sec); //kg/d to kg/s
					break;
				case MassPerTimeUnits.tonnePerd:
					{
						var m5 = value * 1000; //tonne per day to kg/day
						targetValue = (new UTPerTime()).Convert(m5, PerTimeUnits.Day, PerTimeUnits.Sec);
					}
					break;
				case MassPerTimeUnits.tonPerd:
					{
						var m6 = (new UTMass()).Convert(value, MassUnits.Ton, MassUnits.Kg);
						targetValue = (new UTPerTime()).Convert(m6, PerTimeUnits.Day, PerTimeUnits.Sec);
					}
					break;
				case MassPerTimeUnits.lbPers:
					targetValue = (new UTMass()).Convert(value, MassUnits.lb, MassUnits.Kg);
					break;
				case MassPerTimeUnits.KlbPers:
					targetValue = (new UTMass()).Convert(value, MassUnits.Klb, MassUnits.Kg);
					break;
				case MassPerTimeUnits.KlbPerhr:
					{
						var m7 = (new UTMass()).Convert(value, MassUnits.Klb, MassUnits.Kg);
						targetValue = (new UTPerTime()).Convert(m7, PerTimeUnits.Hour, PerTimeUnits.Sec);
					}
					break;
				case MassPerTimeUnits.KlbPerd:
					{
						var m8 = (new UTMass()).Convert(value, MassUnits.Klb, MassUnits.Kg);
						targetValue = (new UTPerTime()).Convert(m8, PerTimeUnits.Day, PerTimeUnits.Sec);
					}
					break;

				case MassPerTimeUnits.longtonPers:
					targetValue = (new UTMass()).Convert(value, MassUnits.longton, MassUnits.Kg);
					break;
				case MassPerTimeUnits.longtonPerhr:
					{
						var m9 = (new UTMass()).Convert(value, MassUnits.longton, MassUnits.Kg);
						targetValue = (new UTPerTime()).Convert(m9, PerTimeUnits.Hour, PerTimeUnits.Sec);
					}
					break;
				case MassPerTimeUnits.longtonPerd:
					{
						var m10 = (new UTMass()).Convert(value, MassUnits.longton, MassUnits.Kg);
						targetValue = (new UTPerTime()).Convert(m10, PerTimeUnits.Day, PerTimeUnits.Sec);
					}
					break;
				// Dividing by 60 gives kg/s, so 120 kg/min becomes 2 kg/s; the KgPermin case in
				// the second switch multiplies by 60 to undo it.
				case MassPerTimeUnits.KgPermin:
					targetValue = value / 60;
					break;
				case MassPerTimeUnits.gPers:
					targetValue = value / 1000;
					break;
				case MassPerTimeUnits.gPerhr:
					// Grams become kilograms by dividing by 1000 before UTPerTime changes the
					// hourly rate to a per-second rate.
					targetValue = (new UTPerTime()).Convert(value / 1000, PerTimeUnits.Hour, PerTimeUnits.Sec);
					break;
				case MassPerTimeUnits.lbPermin:
					// The inner UTMass call runs first, so the per-minute rate is converted on a
					// kilogram value.
					targetValue = (new UTPerTime()).Convert((new UTMass()).Convert(value, MassUnits.lb, MassUnits.Kg), PerTimeUnits.Minute, PerTimeUnits.Sec);
					break;
			}
			double convertedValue = 1;
			// Mirrors the first switch in reverse order: kg/s is turned into the target mass unit
			// first and only then into the target time base, as in the lbPerhr case.
			switch (to)
			{
				case MassPerTimeUnits.KgPers:
					convertedValue = targetValue;
					break;
				case MassPerTimeUnits.lbPerhr:
					{
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.lb);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Hour);
					}
					break;
				case MassPerTimeUnits.KgPerhr:
					convertedValue = (new UTPerTime()).Convert(targetValue, PerTimeUnits.Sec, PerTimeUnits.Hour);
					break;
				case MassPerTimeUnits.tonPerhr:
					{
						// Uses MassUnits.Ton through UTMass, not the inline 1000 used for the
						// tonne units.
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Ton);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Hour);

					}
					break;
				case MassPerTimeUnits.tonPers:
					{
						convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Ton);
					}
					break;
				case MassPerTimeUnits.tonnePerhr:
					{
						// Kilograms become tonnes inline, so 2000 kg/s becomes 2 tonne/s before
						// the per-hour conversion.
						double temp = targetValue / 1000;
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Hour);
					}
					break;
				case MassPerTimeUnits.tonnePers:
					convertedValue = targetValue / 1000;
					break;
				case MassPerTimeUnits.KgPerd:
					convertedValue = (new UTPerTime()).Convert(targetValue, PerTimeUnits.Sec, PerTimeUnits.Day); //kg/s to kg/d
					break;
				case MassPerTimeUnits.tonnePerd:
					{
						double temp = targetValue / 1000;
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Day);
					}
					break;
				case MassPerTimeUnits.tonPerd:
					{
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Ton);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Day);
					}
					break;
				case MassPerTimeUnits.lbPers:
					convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.lb);
					break;
				case MassPerTimeUnits.KlbPers:
					convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Klb);
					break;
				case MassPerTimeUnits.KlbPerhr:
					{
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Klb);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Hour);
					}
					break;
				case MassPerTimeUnits.KlbPerd:
					{
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Klb);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Day);
					}
					break;
				case MassPerTimeUnits.longtonPers:
					convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.longton);
					break;
				case MassPerTimeUnits.longtonPerhr:
					{
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.longton);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Hour);
					}
					break;
				case MassPerTimeUnits.longtonPerd:
					{
						double temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.longton);
						convertedValue = (new UTPerTime()).Convert(temp, PerTimeUnits.Sec, PerTimeUnits.Day);
					}
					break;
				case MassPerTimeUnits.KgPermin:
					// Multiplying kg/s by 60 gives kg/min, so 2 kg/s becomes 120 kg/min.
					convertedValue = targetValue * 60;
					break;
				case MassPerTimeUnits.gPers:
					convertedValue = targetValue * 1000;
					break;
				case MassPerTimeUnits.gPerhr:
					// Kilograms become grams by multiplying by 1000 before UTPerTime converts the
					// per-second rate to a per-hour rate.
					convertedValue = (new UTPerTime()).Convert(targetValue * 1000, PerTimeUnits.Sec, PerTimeUnits.Hour);
					break;
				case MassPerTimeUnits.lbPermin:
					// Mass is converted to pounds first, then the rate is moved from per second to
					// per minute.
					convertedValue = (new UTPerTime()).Convert((new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.lb), PerTimeUnits.Sec, PerTimeUnits.Minute);
					break;
			}
			return convertedValue;
		}
	}
}
