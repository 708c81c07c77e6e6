/*
 * Computes a gas mixture's compressibility factor, molar mass and densities at line and base
 * conditions from a composition indexed by component id, using fixed per-component and pairwise
 * tables that the constructor loads. Calculate keeps the components with positive fractions,
 * renormalises them and copies their parameters into compact 1-based arrays. Combin then forms
 * pair parameters, and CalculateCoefficients folds them with the mole fractions into the mixture
 * coefficients Bx to Fx for one temperature. CalculateMolarVolume solves pcalc's pressure equation
 * for density at line conditions. The coefficients are then rebuilt at base temperature for a
 * second-virial base compressibility. All working arrays are instance fields that each call
 * overwrites.
 */
using System;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class AGA_85
    {
        /// <summary>
        /// Mole fractions indexed by component id 1 to 20, matching the table rows in
        /// InitialiseTableData. Slot 0 is ignored, so the array needs at least 21 entries. Values
        /// need not sum to one, because Calculate divides by their total.
        /// </summary>
        public double[] NormalisedValues { get; set; }
        /// <summary>
        /// Base temperature is used both for the base compressibility coefficients and for the
        /// temperature ratio in BaseDensity.
        /// </summary>
        public double BaseTempInRankine { get; set; }
        public double BasePressureInPsi { get; set; }

        public double LineTempInRankine { get; set; }
        public double LinePressureInPsi { get; set; }

        /// <summary>
        /// These outputs are written only at the end of Calculate. MolecularWeight is the
        /// mole-fraction-weighted sum of the component molar masses.
        /// </summary>
        public double MolecularWeight { get; set; }
        /// <summary>
        /// Keeps only the second-virial term, 1 + P·Bx/(R·T), evaluated at base pressure and
        /// temperature.
        /// </summary>
        public double BaseCompressibility { get; set; }
        public double BaseDensity { get; set; }

        public double LineCompressibility { get; set; }
        /// <summary>
        /// LineDensity is the reciprocal of the scaled line molar volume per unit molar mass.
        /// MolarVolume, despite its name, is set from the reciprocal of that scaled volume, so it
        /// rises with density.
        /// </summary>
        public double LineDensity { get; set; }
        public double MolarVolume { get; set; }

        /// <summary>
        /// Gas constant in psia·ft³/(lbmol·°R), matching the Rankine and psi inputs. pcalc uses it
        /// in p = z·R·ρ·T.
        /// </summary>
        const double Aga85GasConstant = 10.73164;

        /// <summary>
        /// sigx3, epsx, gamx and Bx to Fx are rebuilt by each CalculateCoefficients call for one
        /// temperature and read by pcalc. z is overwritten by every pcalc call.
        /// </summary>
        private double
            tmfrac, lineTempInRankine, pressureInPsi, avgmw, tmw, z, zx1, zx2, sigx3, epsx, gamx,
            Bx, Cx, Dx, Ex, Fx;

        /// <summary>
        /// Count of components with a positive fraction. cid, xi and the compact per-component and
        /// pair arrays are meaningful only in 1..nc.
        /// </summary>
        private int nc;

        /// <summary>
        /// Fixed tables indexed from 1. aga85Constants uses slots 1..27, the tables ending in b use
        /// component ids 1..20, and slot 0 stays zero.
        /// </summary>
        private double[] aga85Constants = new double[28];
        private double[] cmwb = new double[21];
        private double[] epsb = new double[21];
        private double[] sigb = new double[21];
        private double[] gamb = new double[21];
        /// <summary>
        /// Maps compact position 1..nc to component id. Because it is filled in rising id order,
        /// cid[i] ≤ cid[j] holds whenever i ≤ j.
        /// </summary>
        private int[] cid = new int[21];
        private double[] xi = new double[21];
        /// <summary>
        /// U, V and W hold pairwise factors only on and above the diagonal (row id ≤ column id),
        /// and entries below stay zero. Uij, Vij and Wij are their symmetric copies in compact
        /// component order.
        /// </summary>
        private double[,] U = new double[21, 21];
        private double[,] V = new double[21, 21];
        private double[,] W = new double[21, 21];
        private double[,] Uij = new double[21, 21];
        private double[,] Vij = new double[21, 21];
        private double[,] Wij = new double[21, 21];
        /// <summary>
        /// Pair values built by Combin, indexed by compact position.
        /// </summary>
        private double[,] Sij = new double[21, 21];
        private double[,] Eij = new double[21, 21];
        private double[,] Gij = new double[21, 21];
        private double[,] BEij = new double[21, 21];
        private double[,] BSij = new double[21, 21];
        private double[] gam = new double[21];
        private double[] cmw = new double[21];
        private double[] eps = new double[21];
        private double[] sig = new double[21];

        public AGA_85()
        {
            // The tables are loaded once here; Calculate reads them but never changes them.
            this.InitialiseTableData();
        }

        /// <summary>
        /// NormalisedValues and all four condition properties must be set first. Line results are
        /// computed before base ones, because the base step overwrites the coefficients and
        /// pressureInPsi.
        /// </summary>
        public void Calculate()
        {
            // Normalise values
            this.tmfrac = 0;
            this.nc = 0;

            // Only ids 1..20 are scanned. A zero or negative fraction drops that component
            // entirely, so nc can be below 20.
            for (int i = 1; i < 21; i++)
            {
                if (this.NormalisedValues[i] > 0)
                {
                    this.nc++;
                    this.cid[this.nc] = i;
                    this.xi[this.nc] = this.NormalisedValues[i];
                    this.tmfrac += this.xi[this.nc];
                }
            }

            this.lineTempInRankine = LineTempInRankine;
            this.pressureInPsi = LinePressureInPsi;

            // Dividing by the total makes the kept fractions sum to one, e.g. 0.9 and 0.3 become
            // 0.75 and 0.25.
            for (int i = 1; i <= this.nc; i++)
            {
                this.xi[i] = this.xi[i] / this.tmfrac;
            }

            this.tmw = this.avgmw = this.tmfrac = 0;
            // Copies per-component parameters into compact order and accumulates avgmw as Σx·M,
            // e.g. 0.75·16.043 + 0.25·30.07 ≈ 19.55.
            for (int i = 1; i <= this.nc; i++)
            {
                this.gam[i] = this.gamb[this.cid[i]];
                this.cmw[i] = this.cmwb[this.cid[i]];
                this.eps[i] = this.epsb[this.cid[i]];
                this.sig[i] = this.sigb[this.cid[i]];
                this.tmw += this.cmw[i];
                this.avgmw += this.xi[i] * this.cmw[i];
                this.tmfrac += this.xi[i];
            }
            // j starts at i and cid rises with position, so the reads hit only the filled upper
            // triangle of U, V and W. Each value is then mirrored into the symmetric compact
            // matrix.
            for (int i = 1; i <= this.nc; i++)
            {
                for (int j = i; j <= this.nc; j++)
                {
                    this.Uij[i, j] = this.U[this.cid[i], this.cid[j]];
                    this.Uij[j, i] = this.Uij[i, j];
                    this.Vij[i, j] = this.V[this.cid[i], this.cid[j]];
                    this.Vij[j, i] = this.Vij[i, j];
                    this.Wij[i, j] = this.W[this.cid[i], this.cid[j]];
                    this.Wij[j, i] = this.Wij[i, j];
                }
            }

            // Order matters: Combin builds the pair arrays that CalculateCoefficients reads, and
            // the coefficients must be set before CalculateMolarVolume calls pcalc.
            this.Combin();
            this.CalculateCoefficients(this.lineTempInRankine);
            // CalculateMolarVolume returns a density, so its reciprocal xg is the molar volume,
            // giving z = P·xg/(R·T).
            double xg = 1 / this.CalculateMolarVolume(this.lineTempInRankine, this.pressureInPsi);
            this.z = this.pressureInPsi * xg / (Aga85GasConstant * this.lineTempInRankine);
            this.zx1 = this.z;

            // From here pressureInPsi holds the base pressure, which the BaseDensity ratio below
            // relies on. Recomputing at base temperature overwrites Bx to Fx.
            this.pressureInPsi = this.BasePressureInPsi;
            this.CalculateCoefficients(this.BaseTempInRankine);
            // Example: Pb 14.73, Tb 519.67 and Bx −0.8 give 1 − 11.784/5576.9 ≈ 0.99789.
            this.zx2 = 1 + this.BasePressureInPsi * this.Bx / (Aga85GasConstant * this.BaseTempInRankine);

            // oneOverVb scales the line molar volume xg by two fixed factors, so despite its name
            // it is a volume. xdb is that volume per unit molar mass and xl its reciprocal, the
            // line density.
            double oneOverVb = xg / 35.314667 * 2.204634;
            double vb = 1 / oneOverVb;
            double xdb = oneOverVb / this.avgmw;
            double xl = 1.0 / xdb;
            // Base density is the line density times (Pb/Pl)·(Tl/Tb)·(zl/zb). For example, Pb
            // 14.73 and Pl 147.3 with equal temperatures and z give a tenth of the line density.
            double xdb1 = this.pressureInPsi / this.LinePressureInPsi * this.lineTempInRankine / this.BaseTempInRankine * this.zx1
                / this.zx2 / xdb;

            this.MolecularWeight = this.avgmw;
            BaseCompressibility = this.zx2;
            BaseDensity = xdb1;
            LineCompressibility = zx1;
            LineDensity = xl;
            MolarVolume = vb;
        }

        /// <summary>
        /// Despite its name, returns the density at which pcalc matches pressure at temp. A secant
        /// search runs first unless temp is below 0.4·tc. If the secant search fails to converge,
        /// or its root lies above rmidv or has pressure falling with density, a stepping search
        /// followed by bisection takes over.
        /// </summary>
        private double CalculateMolarVolume(double temp, double pressure)
        {
            int itmax = 50;
            int it;
            double epsr = 0.00001, epsp = 0.00001;
            double thresh = pressure;

            // tc and rollim scale the mixture parameters from CalculateCoefficients. rmidv caps
            // acceptable densities, widened from 1.2 to 3.5 times rollim when temp exceeds tc.
            double tc = this.epsx * 1.2593;
            double rollim = 0.3189 / this.sigx3;
            double rmidv = 1.2 * rollim;

            if (temp > tc)
            {
                rmidv = 3.5 * rollim;
            }

            double rho1, rho2, p1, p2;

            if (!(temp / tc < 0.4))
            {
                it = 1;
                // Starts from half the ideal-gas density P/(R·T) and 0.8 of that, working with
                // pressure offsets from the target.
                rho1 = 0.5 * thresh / Aga85GasConstant / temp;
                rho2 = 0.8 * rho1;
                p1 = pcalc(temp, rho1) - thresh;
                p2 = pcalc(temp, rho2) - thresh;
                bool converged = false;

                while (it <= itmax)
                {
                    // Stops when the pressure offsets or the densities agree within a relative
                    // 1e-5.
                    if (System.Math.Abs(p1 - p2) < epsp * thresh || System.Math.Abs(rho1 - rho2) < System.Math.Abs(rho2) * epsr)
                    {
                        converged = true;
                        break;
                    }

                    // Secant step through the last two points. A negative result or one above
                    // rmidv is reset; it/50 is integer division, so for it below 50 the reset is
                    // the full ideal-gas density.
                    double rho3 = (rho1 * p2 - rho2 * p1) / (p2 - p1);
                    if (rho3 > rmidv || rho3 < 0)
                    {
                        rho3 = (1 - it / 50) * thresh / Aga85GasConstant / temp;
                    }

                    rho1 = rho2;
                    rho2 = rho3;
                    it++;
                    p1 = p2;
                    p2 = pcalc(temp, rho2) - thresh;
                }

                if (converged)
                {
                    // The root is accepted only if pressure rises with density there, checked
                    // against 0.99·rho2, and rho2 lies within rmidv. Otherwise control falls
                    // through to the search below.
                    rho1 = 0.99 * rho2;
                    p1 = pcalc(temp, rho1) - thresh;

                    if (!(rho2 > rmidv) && p1 < p2)
                    {
                        return rho2;
                    }
                }
            }

            // The step is a tenth of the ideal-gas density, e.g. 1000 psi at 500 °R gives
            // 0.18636/10 ≈ 0.01864. itmax allows enough steps to pass rmidv, plus five.
            double rdel = thresh / Aga85GasConstant / temp / 10.0;
            itmax = (int)(rmidv / rdel) + 5;
            it = 0;
            rho1 = rdel;
            p1 = pcalc(temp, rho1);

            // Here p1 and p2 are absolute pressures, not offsets. If the first step already
            // reaches the target, it is returned directly.
            if (!(p1 < thresh))
            {
                return rho1;
            }

            rho2 = rho1 + rdel;
            double pmax = p1;
            double rhomax = rho1;

            // Walks upward until pressure exceeds the target, recording the highest pressure seen.
            // If the step count runs out, the next density is returned; if rho1 reaches rmidv
            // first, the density of that maximum is returned.
            while (true)
            {
                p2 = pcalc(temp, rho2);
                if (p2 > thresh)
                {
                    break;
                }

                if (p2 > pmax)
                {
                    pmax = p2;
                    rhomax = rho2;
                }

                it++;
                rho1 = rho2;
                p1 = p2;
                rho2 = rho2 + rdel;
                if (it > itmax)
                {
                    return rho2;
                }
                if (!(rho1 < rmidv))
                {
                    return rhomax;
                }
            }

            // Bisection between rho1 (pressure at or below target) and rho2 (above). It returns
            // the midpoint once the secant tolerances are met, or rho2 after itmax halvings.
            it = 0;
            while (true)
            {
                double rho3 = (rho1 + rho2) * 0.5;
                double p3 = pcalc(temp, rho3);
                if (System.Math.Abs(p1 - p2) < epsp * thresh || System.Math.Abs(rho1 - rho2) < System.Math.Abs(rho2) * epsr)
                {
                    return rho3;
                }

                it++;
                if (it > itmax)
                {
                    return rho2;
                }

                if (p3 > thresh)
                {
                    rho2 = rho3;
                    p2 = p3;
                }
                else
                {
                    rho1 = rho3;
                    p1 = p3;
                }
            }
        }

        /// <summary>
        /// With r = sigx3·ρ and k from slot 19, z = 1 + ρ·Bx + r²·Cx + r³·Dx + r⁵·Ex +
        /// r²(1+k·r²)·e^(−k·r²)·Fx, and p = z·R·ρ·T. Bx multiplies the unreduced density. Each call
        /// overwrites the field z.
        /// </summary>
        private double pcalc(double t, double rho)
        {
            double roi = sigx3 * rho;
            double roi1 = rho;
            double roi2 = roi * roi;
            double roi3 = roi * roi2;
            // roi2·roi3 is the fifth power of roi, so Ex multiplies r⁵.
            double roi4 = roi2 * roi3;
            double expterm = Math.Exp(-aga85Constants[19] * roi2);
            double p1 = 1.0 + aga85Constants[19] * roi2;

            double expterm2 = roi2 * p1 * expterm;
            z = 1.0 + roi1 * Bx + roi2 * Cx + roi3 * Dx + roi4 * Ex + expterm2 * Fx;

            return z * Aga85GasConstant * rho * t;
        }

        /// <summary>
        /// BSij = (σl·σm)^(1/6), so BSij³ = √(σl·σm), which equals σ for a like pair. Sij applies V
        /// to BSij, Eij and BEij apply U and W to √(εl·εm), and Gij averages the two gam values.
        /// </summary>
        private void Combin()
        {
            double d = 0.33333333333333333;

            double vn1;
            for (int l = 1; l <= nc; l++)
            {
                for (int m = 0; m <= nc; m++)
                {
                    BSij[l, m] = Math.Pow(sig[l] * sig[m], 0.5 * d);
                    Sij[l, m] = Vij[l, m] * BSij[l, m];
                    vn1 = Math.Sqrt(eps[l] * eps[m]);
                    Eij[l, m] = Uij[l, m] * vn1;
                    BEij[l, m] = Wij[l, m] * vn1;
                    Gij[l, m] = (gam[l] + gam[m]) * 0.5;
                }
            }
        }

        /// <summary>
        /// Each pair adds xl·xm times four terms: a series in t/BEij scaled by BSij³ into Bx, Sij⁶
        /// into sigx3, Sij⁶·Eij into epsx, and Eij³·Gij into gamx.
        /// </summary>
        private void CalculateCoefficients(double t)
        {
            double d1 = 6, d2 = 6, d3 = 3;
            sigx3 = 0;
            epsx = 0;
            gamx = 0;
            double D = 0;

            double vi, x, c12, x15, x2, x25, x5, x35, x6, eij, temp;
            for (int l = 1; l <= nc; l++)
            {
                for (int m = 1; m <= nc; m++)
                {
                    vi = xi[l] * xi[m];
                    x = t / BEij[l, m];
                    c12 = Math.Sqrt(x);
                    x15 = x * c12;
                    x2 = x * x;
                    x25 = x2 * c12;
                    x5 = x * x2;
                    x35 = x5 * c12;
                    x6 = x * x5;

                    temp = aga85Constants[1] + aga85Constants[2] / c12 + aga85Constants[3] / x + aga85Constants[4] / x15
                        + aga85Constants[5] / x2 + aga85Constants[6] / x25 + aga85Constants[7] / x35 + aga85Constants[8] / x6
                        + Gij[l, m] * (aga85Constants[20] / c12 + aga85Constants[21] / x2);

                    D = D + vi * temp * Math.Pow(BSij[l, m], 3.0);
                    sigx3 = sigx3 + vi * Math.Pow(Sij[l, m], d1);
                    epsx = epsx + vi * Math.Pow(Sij[l, m], d2) * Eij[l, m];
                    gamx = gamx + vi * Math.Pow(Eij[l, m], d3) * Gij[l, m];
                }
            }

            // sigx3 becomes the square root of its sum, so dividing epsx by sigx3² gives the
            // Sij⁶-weighted mean of Eij. For a single component with unit factors, sigx3 = σ, epsx
            // = ε and gamx = gam.
            sigx3 = Math.Pow(sigx3, 3.0 / d1);
            epsx = epsx / Math.Pow(sigx3, d2 / 3.0);
            gamx = gamx / Math.Pow(epsx, d3);
            // T99 = t/epsx. Cx to Fx are fixed-constant series in its half-integer powers, each
            // with a gamx-weighted part.
            double T99 = t / epsx;
            double y, yy, yy1, yy2, yy25, yy3, yy4, yy5;

            y = Math.Sqrt(T99);
            yy = T99;
            yy1 = yy * y;
            yy2 = yy * yy;
            yy25 = yy2 * y;
            yy3 = yy * yy2;
            yy4 = yy * yy3;
            yy5 = yy * yy4;

            Bx = D;
            Cx = aga85Constants[9] / y + aga85Constants[10] / yy2 + aga85Constants[11] / yy25 + aga85Constants[12] / yy5
                + gamx * (aga85Constants[22] + aga85Constants[23] / yy2);
            Dx = aga85Constants[13] / y + aga85Constants[14] / yy + aga85Constants[15] / yy1
                + gamx * (aga85Constants[24] / yy2 + aga85Constants[25] / yy25);
            Ex = aga85Constants[16] / yy + aga85Constants[17] / yy3 + gamx * (aga85Constants[26] / yy);
            Fx = (aga85Constants[18] + aga85Constants[27] * gamx) / yy3;
        }

        private void InitialiseTableData()
        {
            // Only the upper triangle of U, V and W is set, first to 1 and then overwritten for
            // the listed pairs; Calculate's read order depends on this.
            aga85Constants[1] = 0.258370;
            aga85Constants[2] = 7.047940;
            aga85Constants[3] = -19.536000;
            aga85Constants[4] = 14.439030;
            aga85Constants[5] = -7.363550;
            aga85Constants[6] = -0.188770;
            aga85Constants[7] = 0.033920;
            aga85Constants[8] = -0.281120;
            aga85Constants[9] = 2.629980;
            aga85Constants[10] = 1.883150;
            aga85Constants[11] = -7.158230;
            aga85Constants[12] = 0.058330;
            aga85Constants[13] = 18.028090;
            aga85Constants[14] = -40.204120;
            aga85Constants[15] = 21.356310;
            aga85Constants[16] = 14.155280;
            aga85Constants[17] = 2.030470;
            aga85Constants[18] = 9.965090;
            aga85Constants[19] = 4.550530;
            aga85Constants[20] = 6.517060;
            aga85Constants[21] = -12.335770;
            aga85Constants[22] = -4.822220;
            aga85Constants[23] = 12.228850;
            aga85Constants[24] = -16.837810;
            aga85Constants[25] = 0.559060;
            aga85Constants[26] = 18.252110;
            aga85Constants[27] = 11.794250;

            cmwb[1] = 28.0134;
            cmwb[2] = 44.0100;
            cmwb[3] = 34.0800;
            cmwb[4] = 18.0153;
            cmwb[5] = 4.0026;
            cmwb[6] = 16.0430;
            cmwb[7] = 30.0700;
            cmwb[8] = 44.0970;
            cmwb[9] = 58.1230;
            cmwb[10] = 58.1230;
            cmwb[11] = 72.1500;
            cmwb[12] = 72.1500;
            cmwb[13] = 86.1770;
            cmwb[14] = 100.2040;
            cmwb[15] = 114.2310;
            cmwb[16] = 128.2580;
            cmwb[17] = 142.2850;
            cmwb[18] = 31.9988;
            cmwb[19] = 28.0100;
            cmwb[20] = 2.0159;

            epsb[1] = 180.3859;
            epsb[2] = 434.8201;
            epsb[3] = 533.4392;
            epsb[4] = 925.2283;
            epsb[5] = 7.4184;
            epsb[6] = 272.3728;
            epsb[7] = 436.51394;
            epsb[8] = 528.6508;
            epsb[9] = 607.7662;
            epsb[10] = 583.3241;
            epsb[11] = 671.3809;
            epsb[12] = 658.0799;
            epsb[13] = 725.1171;
            epsb[14] = 769.5704;
            epsb[15] = 811.1649;
            epsb[16] = 849.815;
            epsb[17] = 879.7745;
            epsb[18] = 220.9799;
            epsb[19] = 189.9627;
            epsb[20] = 47.4549;

            sigb[1] = 0.46095778;
            sigb[2] = 0.48211409;
            sigb[3] = 0.50316559;
            sigb[4] = 0.2860648;
            sigb[5] = 0.29270502;
            sigb[6] = 0.50829243;
            sigb[7] = 0.75595467;
            sigb[8] = 1.03093604;
            sigb[9] = 1.30266947;
            sigb[10] = 1.34347318;
            sigb[11] = 1.60501714;
            sigb[12] = 1.56312364;
            sigb[13] = 1.85938487;
            sigb[14] = 2.15821879;
            sigb[15] = 2.47290897;
            sigb[16] = 2.77307859;
            sigb[17] = 3.01640866;
            sigb[18] = 0.37494774;
            sigb[19] = 0.47558333;
            sigb[20] = 0.33203906;

            gamb[1] = 0.0404;
            gamb[2] = 0.1923;
            gamb[3] = 0.1;
            gamb[4] = 0.344;
            gamb[5] = 0.0;
            gamb[6] = 0.0115;
            gamb[7] = 0.0915;
            gamb[8] = 0.152;
            gamb[9] = 0.1957;
            gamb[10] = 0.176;
            gamb[11] = 0.2637;
            gamb[12] = 0.227;
            gamb[13] = 0.2988;
            gamb[14] = 0.3577;
            gamb[15] = 0.4026;
            gamb[16] = 0.4342;
            gamb[17] = 0.498;
            gamb[18] = 0.021;
            gamb[19] = 0.0402;
            gamb[20] = 0.0;

            // Set default temperature dependency equal to one
            for (int i = 1; i < 21; i++)
            {
                U[1, i] = 1;
            }

            U[1, 2] = 1.0102;
            U[1, 6] = 0.9555;
            U[1, 7] = 1.0751;

            for (int i = 2; i < 21; i++)
            {
                U[2, i] = 1;
            }

            U[2, 6] = 0.9642;
            U[2, 7] = 0.8614;
            U[2, 8] = 0.7957;

            // Rows 3 to 5 and 7 to 20 keep 1 for every pair, with each row loop starting at the
            // diagonal.
            for (int i = 3; i < 6; i++)
            {
                for (int j = i; j < 21; j++)
                {
                    U[i, j] = 1;
                }
            }

            for (int i = 6; i < 21; i++)
            {
                U[6, i] = 1;
            }

            U[6, 7] = 1.0414;
            U[6, 8] = 1.0014;
            U[6, 11] = 1.0116;
            U[6, 13] = 1.1028;
            U[6, 14] = 0.9913;
            U[6, 15] = 0.9673;
            U[6, 16] = 0.9433;
            U[6, 17] = 0.9193;

            for (int i = 7; i < 21; i++)
            {
                for (int j = i; j < 21; j++)
                {
                    U[i, j] = 1;
                }
            }

            // Set default volume dependency equal to one
            for (int i = 1; i < 21; i++)
            {
                for (int j = i; j < 21; j++)
                {
                    V[i, j] = 1;
                }
            }

            // Only these pairs differ from 1 in V; every other upper entry stays at 1.
            V[1, 2] = 1.0494;
            V[1, 6] = 1.0166;
            V[1, 7] = 1.0118;

            V[2, 6] = 1.0253;
            V[2, 7] = 1.0159;
            V[2, 8] = 1.0126;

            V[6, 7] = 0.9982;
            V[6, 8] = 1.0041;
            V[6, 11] = 0.9738;
            V[6, 13] = 0.9681;
            V[6, 14] = 0.9793;
            V[6, 15] = 0.9790;
            V[6, 16] = 0.9790;
            V[6, 17] = 0.9789;

            for (int i = 1; i < 21; i++)
            {
                for (int j = i; j < 21; j++)
                {
                    W[i, j] = 1;
                }
            }

            // W differs from 1 only in rows 1, 2 and 6, for the columns listed up to 17; all other
            // upper entries stay at 1.
            W[1, 2] = 1.0096;
            W[1, 6] = 0.9757;
            W[1, 7] = 0.9707;
            W[1, 8] = 0.9416;
            W[1, 9] = 0.9297;
            W[1, 10] = 0.9274;
            W[1, 11] = 0.9161;
            W[1, 12] = 0.9155;
            W[1, 13] = 0.8981;
            W[1, 14] = 0.8806;
            W[1, 15] = 0.8656;
            W[1, 16] = 0.8499;
            W[1, 17] = 0.8335;

            W[2, 6] = 0.9559;
            W[2, 7] = 0.9159;
            W[2, 8] = 0.8935;
            W[2, 9] = 0.8517;
            W[2, 10] = 0.8454;
            W[2, 11] = 0.8131;
            W[2, 12] = 0.8115;
            W[2, 13] = 0.7620;
            W[2, 14] = 0.7124;
            W[2, 15] = 0.6698;
            W[2, 16] = 0.6252;
            W[2, 17] = 0.5786;

            W[6, 7] = 1.0015;
            W[6, 8] = 0.9904;
            W[6, 9] = 0.9795;
            W[6, 10] = 0.9779;
            W[6, 11] = 0.9695;
            W[6, 12] = 0.9691;
            W[6, 13] = 0.9561;
            W[6, 14] = 0.9432;
            W[6, 15] = 0.9321;
            W[6, 16] = 0.9205;
            W[6, 17] = 0.9084;
        }
    }
}
