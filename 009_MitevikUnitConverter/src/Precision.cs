using System;
using System.Globalization;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// How a value is shown: in full, or rounded or truncated to DecimalPlaces. A struct, so an
	/// unset Precision shows in full.
	/// </summary>
	public struct Precision
	{
		public PrecisionType Type { get; set; }

		public int DecimalPlaces { get; set; }

		/// <summary>
		/// The value as text with group separators in the current culture.
		/// </summary>
		public string Apply(double value)
		{
			switch (Type)
			{
				case PrecisionType.Round:
					return value.ToString("N" + DecimalPlaces, CultureInfo.CurrentCulture);
				case PrecisionType.Truncate:
					double scale = Math.Pow(10, DecimalPlaces);
					return (Math.Truncate(value * scale) / scale).ToString("N" + DecimalPlaces, CultureInfo.CurrentCulture);
				default:
					return value.ToString("#,0.###############", CultureInfo.CurrentCulture);
			}
		}
	}
}
