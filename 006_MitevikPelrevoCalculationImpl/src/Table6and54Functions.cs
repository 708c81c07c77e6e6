using System;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Cell lookups in a volume-correction table laid out as: row 0 holds the density (or API
    /// gravity) of each column from column 1 on, column 0 holds the temperature of each row from
    /// row 1 on, and cell [i, j] the Ctl at that temperature and density. Both headers must be
    /// ascending with an even step. Each method returns the grid value above x first and the
    /// grid value at or below x second, which is the order Calc_IntCtl of C198 and C219
    /// interpolates from. A value outside the table throws IndexOutOfRangeException.
    /// </summary>
    public static class Table6and54Functions
    {
        /// <summary>{density above, density at or below} the given density.</summary>
        public static double[] Calc_RhoAPIvals(double x, double[,] t)
        {
            int j = FloorIndex(t, x, false);
            return new double[] { t[0, j + 1], t[0, j] };
        }

        /// <summary>{temperature above, temperature at or below} the given temperature.</summary>
        public static double[] Calc_Tvals(double temp, double[,] tab)
        {
            int i = FloorIndex(tab, temp, true);
            return new double[] { tab[i + 1, 0], tab[i, 0] };
        }

        /// <summary>
        /// The four corner values: {T above/ρ above, T above/ρ at or below, T at or below/ρ above,
        /// T at or below/ρ at or below}.
        /// </summary>
        public static double[] Calc_Ctlvals(double temp, double x, double[,] tab)
        {
            int i = FloorIndex(tab, temp, true);
            int j = FloorIndex(tab, x, false);
            return new double[] { tab[i + 1, j + 1], tab[i + 1, j], tab[i, j + 1], tab[i, j] };
        }

        /// <summary>
        /// Index of the last header value at or below value, kept below the last header so that
        /// index + 1 is still in the table.
        /// </summary>
        private static int FloorIndex(double[,] table, double value, bool rows)
        {
            if (table == null)
            {
                throw new IndexOutOfRangeException("The lookup table is not available.");
            }
            int last = table.GetLength(rows ? 0 : 1) - 1;
            Func<int, double> header = k => rows ? table[k, 0] : table[0, k];
            if (last < 2 || double.IsNaN(value) || value < header(1) || value > header(last))
            {
                throw new IndexOutOfRangeException("Value " + value + " is outside the lookup table.");
            }
            int index = 1;
            while (index < last - 1 && header(index + 1) <= value)
            {
                index++;
            }
            return index;
        }
    }
}
