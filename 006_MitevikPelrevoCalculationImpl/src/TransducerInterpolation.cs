using System;
using System.Collections.Generic;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Piecewise-linear interpolation of y against x through a set of points. The points are
    /// paired by index and may come in any order; they are sorted by x first. Outside the first
    /// and last point the end segments are extended, unless the caller asks for no
    /// extrapolation.
    /// </summary>
    public static class TransducerInterpolation
    {
        public static double LinearInterpolation(List<double> xs, List<double> ys, double x)
        {
            return Interpolate(xs, ys, x, false);
        }

        /// <summary>
        /// As LinearInterpolation; a limits value of 1 holds the result at the end points
        /// (no extrapolation).
        /// </summary>
        public static double LinearInterpolationC244(List<double> xs, List<double> ys, double x, int limits)
        {
            return Interpolate(xs, ys, x, limits == 1);
        }

        private static double Interpolate(List<double> xs, List<double> ys, double x, bool noExtrapolation)
        {
            if (xs == null || ys == null)
            {
                throw new ArgumentNullException(xs == null ? "xs" : "ys");
            }
            int count = Math.Min(xs.Count, ys.Count);
            if (count == 0)
            {
                throw new ArgumentException("No points to interpolate between.");
            }
            var points = Enumerable.Range(0, count).Select(i => new KeyValuePair<double, double>(xs[i], ys[i])).OrderBy(p => p.Key).ToList();
            if (count == 1)
            {
                return points[0].Value;
            }
            if (noExtrapolation)
            {
                if (x <= points[0].Key)
                {
                    return points[0].Value;
                }
                if (x >= points[count - 1].Key)
                {
                    return points[count - 1].Value;
                }
            }

            // The segment whose upper end is the first point above x; below the first point or
            // above the last, the end segment is used.
            int upper = 1;
            while (upper < count - 1 && points[upper].Key < x)
            {
                upper++;
            }
            int lower = upper - 1;
            // Equal x values would give a zero-width segment; step back to a segment with width.
            while (lower > 0 && points[lower].Key == points[upper].Key)
            {
                lower--;
            }
            double x0 = points[lower].Key, y0 = points[lower].Value;
            double x1 = points[upper].Key, y1 = points[upper].Value;
            if (x1 == x0)
            {
                return y0;
            }
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }
    }
}
