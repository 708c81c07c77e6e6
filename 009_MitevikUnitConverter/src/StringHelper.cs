using System.Text.RegularExpressions;

namespace Mitevik.UnitConverter
{
	public static class StringHelper
	{
		/// <summary>
		/// Spaces out a PascalCase name between words, e.g. "PPMPerPressure" becomes "PPM Per
		/// Pressure".
		/// </summary>
		public static string ToNonPascalString(this string value)
		{
			return Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
		}
	}
}
