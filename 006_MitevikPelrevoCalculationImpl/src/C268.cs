/*
 * Reuses the C259 calculation unchanged and only gives it its own title, references and revision
 * in the constructor; the last-modified string is parsed day-first with the en-GB culture.
 */
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	public class C268 : C259
	{
		public const string CalcTitle = "AGA 7 - Turbine Meter Gas Flow Rate Calculation";
		public const string CalcCRef = "C268";
		public const string CalcFRef = "F088";
		public const string CalcKRef = null;
		public const int CalcRevision = 1;
		public const string CalcLastModified = "20/03/2014";

		public C268()
		{
			this.Title = C268.CalcTitle;
			this.CRef = C268.CalcCRef;
			this.FRef = C268.CalcFRef;
			this.KRef = C268.CalcKRef;
			this.Revision = C268.CalcRevision;
			this.LastModified = DateTime.Parse(C268.CalcLastModified, new CultureInfo("en-GB", false));
		}
	}
}
