/*
 * Reuses the C259 calculation unchanged and only gives it its own title, references and revision
 * in the constructor; the last-modified string is parsed day-first with the en-GB culture.
 */
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	public class C269 : C259
	{
		public const string CalcTitle = "AGA 9 - Ultrasonic Meter Gas Flow Rate Calculation";
		public const string CalcCRef = "C269";
		public const string CalcFRef = "F089";
		public const string CalcKRef = null;
		public const int CalcRevision = 1;
		public const string CalcLastModified = "20/03/2014";

		public C269()
		{
			this.Title = C269.CalcTitle;
			this.CRef = C269.CalcCRef;
			this.FRef = C269.CalcFRef;
			this.KRef = C269.CalcKRef;
			this.Revision = C269.CalcRevision;
			this.LastModified = DateTime.Parse(C269.CalcLastModified, new CultureInfo("en-GB", false));
		}
	}
}
