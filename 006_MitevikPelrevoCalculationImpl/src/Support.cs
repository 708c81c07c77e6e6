using System;
using System.Data;
using System.IO;
using System.Reflection;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Shared helpers of the calculations: data tables embedded in this assembly and a few
    /// mathematical functions.
    /// </summary>
    public static class Support
    {
        private const string ResourcePrefix = "Mitevik.Pelrevo.Calculation.Impl.Resources.Data.";

        /// <summary>
        /// The embedded table Resources/Data/&lt;name&gt;.XML, whose rows are "row" elements with one
        /// child element per column. Cells are strings; callers parse them with the invariant
        /// culture.
        /// </summary>
        public static DataTable GetResourceDataTable(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePrefix + name + ".XML"))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("The data table " + name + " is not shipped with this assembly.");
                }
                DataSet dataSet = new DataSet();
                dataSet.ReadXml(stream);
                return dataSet.Tables["row"];
            }
        }

        /// <summary>
        /// coth(x) = cosh(x) / sinh(x). At x = 0 it gives 0, so a term whose coefficient is 0
        /// drops out instead of turning the sum into NaN.
        /// </summary>
        public static double HyperbolicCotangent(double x)
        {
            if (x == 0.0)
            {
                return 0.0;
            }
            return 1.0 / Math.Tanh(x);
        }
    }
}
