/*
 * Computes the 60 °F density ρ60 of a liquid from whichever density the selected Solve option
 * supplies, then derives its standard density at 15 °C, 20 °C or 60 °F and its density at Temp and
 * Pressure. Results() does all the work: it reads the commodity group and base temperature from
 * the options and obtains ρ60 by fixed-point iteration, because α60 and Fp both depend on ρ60. It
 * then applies Calc_Ctl and Calc_Cpl. Every intermediate and output is a lambda that calls
 * Results() anew, so the whole chain, iterations included, reruns for each value read.
 */
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API MPMS 11.1:2004 liquid density referral. Ctl = e^(-α60·ΔT·(1 + 0.8·α60·(ΔT + δ60)))
    /// on IPTS-68 temperatures (C250, C249); Cpl = 1 / (1 - 1e-5·Fp·(P - Pe)) with Fp =
    /// e^(-1.9947 + 0.00013427·t + (793920 + 2326·t)/ρ60²), t in °F and pressures in psig. Bases of
    /// 15 °C and 20 °C are referred to 60 °F through ρ60.
    /// </summary>
    public class C251 : Calculation
    {
        public const string CalcTitle = "API MPMS 11.1:2004 - Density Referral";
        public const string CalcCRef = "C251";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        /// <summary>
        /// Calc_Cpl takes gauge pressures against this absolute value in Pa, and PaPerPsi then
        /// turns the difference into psi.
        /// </summary>
        private const double Atmosphere = 101325.0;
        private const double PaPerPsi = 6894.757293168361;
        /// <summary>
        /// 60 °F in kelvin: (60 - 32) / 1.8 + 273.15. Calc_Ctl measures its ΔT from here, so
        /// Calc_Ctl(T60, α) is exactly 1 for any α.
        /// </summary>
        private const double T60 = 288.70555555555552;

        /// <summary>
        /// Option ids in index order. SelectedComGroup returns the position, which is also the row
        /// of C250.kCoefficients for 0 to 5; 6 (User) has no row and is handled in Alpha60.
        /// </summary>
        private static readonly string[] ComGroups = { "Crude", "Fuel", "Jet", "Trans", "Gas", "Lube", "User" };

        public C251()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Parsed with the en-GB culture so the day/month order of CalcLastModified is read the
            // same whatever the machine's culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            OptionGroup stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature", true);
            stdTemp.AddNamedOption("15", "15°C", true);
            stdTemp.AddNamedOption("20", "20°C", false);
            stdTemp.AddNamedOption("60", "60°F", false);

            OptionGroup solve = AddOptionGroup(OptionGroupType.Radio, "Solve", "Solve for", true);
            solve.AddNamedOption("StdFromDen", "Standard density from density", true);
            solve.AddNamedOption("DenFromStd", "Density from standard density", false);
            // With this option ρ60 comes from the alternative conditions, and Density is then
            // referred to Temp and Pressure.
            solve.AddNamedOption("DenFromAltDen", "Density from alternative density", false);

            OptionGroup comGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity group", true);
            comGroup.AddNamedOption("Crude", "Crude oil", true);
            comGroup.AddNamedOption("Fuel", "Fuel oils", false);
            comGroup.AddNamedOption("Jet", "Jet fuels", false);
            comGroup.AddNamedOption("Trans", "Transition zone", false);
            comGroup.AddNamedOption("Gas", "Gasolines", false);
            comGroup.AddNamedOption("Lube", "Lubricating oil", false);
            comGroup.AddNamedOption("User", "User entered", false);
        }

        protected override void InitInputs()
        {
            AddInput("Default", "Temp", "Temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Default", "Pressure", "Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Default", "Density", "Density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Default", "StdDensity", "Standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Default", "Vapour", "Equilibrium vapour pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            // Only the User commodity group activates this input, and only Alpha60 for group 6
            // uses it.
            AddInput("Default", "Thermal", "Thermal expansion coefficient at 60°F", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            AddInput("Default", "AltTemp", "Alternative temperature", 15.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Default", "AltPressure", "Alternative pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("Default", "AltDensity", "Alternative density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // Each of these lambdas calls Results() on its own, so values shown together come from
            // separate runs over the same inputs.
            AddIntermediate("Rho60", () => Results()[0], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddIntermediate("Ctl", () => Results()[1], true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Cpl", () => Results()[2], true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("StdDen", () => Results()[3], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitOutputs()
        {
            AddOutput("Density", () => Results()[4], false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("StdDensity", () => Results()[3], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            Option stdFromDen = GetOptionGroup("Solve").GetOption("StdFromDen");
            stdFromDen.Activates(GetInput("Density"));
            stdFromDen.Activates(GetOutput("StdDensity"));

            Option denFromStd = GetOptionGroup("Solve").GetOption("DenFromStd");
            denFromStd.Activates(GetInput("StdDensity"));
            denFromStd.Activates(GetOutput("Density"));

            Option denFromAlt = GetOptionGroup("Solve").GetOption("DenFromAltDen");
            denFromAlt.Activates(GetInput("AltTemp"));
            denFromAlt.Activates(GetInput("AltPressure"));
            denFromAlt.Activates(GetInput("AltDensity"));
            denFromAlt.Activates(GetOutput("Density"));
            denFromAlt.Activates(GetOutput("StdDensity"));

            GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));
        }

        /// <summary>
        /// Returns {ρ60, Ctl, Cpl, standard density, density}; Ctl (from the base temperature) and
        /// Cpl belong to Temp and Pressure.
        /// </summary>
        private double[] Results()
        {
            short group = SelectedComGroup();
            // Read whatever the group; Alpha60 ignores it unless the group is 6.
            double alphaUser = (double)GetInput("Thermal").InputUnit;
            double Tb = BaseTemperature();
            double T = (double)GetInput("Temp").InputUnit;
            double P = (double)GetInput("Pressure").InputUnit;
            double Pe = (double)GetInput("Vapour").InputUnit;
            double rho60;

            // The Solve options are checked in this order. StdFromDen is the fall-through, so it
            // also applies if neither of the other two is on.
            if (GetOptionGroup("Solve").GetOption("DenFromStd").BoolValue)
            {
                rho60 = Rho60FromBase((double)GetInput("StdDensity").InputUnit, Tb, group, alphaUser);
            }
            else if (GetOptionGroup("Solve").GetOption("DenFromAltDen").BoolValue)
            {
                // The alternative conditions reuse the Vapour pressure Pe, as there is no separate
                // alternative vapour input.
                rho60 = Rho60FromObserved((double)GetInput("AltDensity").InputUnit, (double)GetInput("AltTemp").InputUnit,
                    (double)GetInput("AltPressure").InputUnit, Pe, group, alphaUser);
            }
            else
            {
                rho60 = Rho60FromObserved((double)GetInput("Density").InputUnit, T, P, Pe, group, alphaUser);
            }

            // Ctl refers T to the selected base temperature: Ctl60(T) / Ctl60(Tb).
            double alpha = Alpha60(rho60, group, alphaUser);
            // For a 60 °F base ctlBase is 1 and stdDen equals rho60. For a 15 °C base, Tb is below
            // T60, so ΔT is negative and ctlBase exceeds 1, which makes the standard density
            // higher than ρ60.
            double ctlBase = Calc_Ctl(Tb, alpha);
            double ctl = Calc_Ctl(T, alpha) / ctlBase;
            double cpl = Calc_Cpl(T, P, Pe, rho60);
            double stdDen = rho60 * ctlBase;
            // The density output is rho60 * Ctl60(T) * Cpl, as ctlBase cancels between stdDen and
            // ctl. Cpl uses Temp and Pressure even when ρ60 came from the alternative conditions.
            return new double[] { rho60, ctl, cpl, stdDen, stdDen * ctl * cpl };
        }

        private short SelectedComGroup()
        {
            // Returns the index of the first selected option in ComGroups order. If none is
            // selected, it falls back to 0, crude oil.
            for (short i = 0; i < ComGroups.Length; i++)
            {
                if (GetOptionGroup("ComGroup").GetOption(ComGroups[i]).BoolValue)
                {
                    return i;
                }
            }
            return 0;
        }

        private double BaseTemperature()
        {
            if (GetOptionGroup("StdTemp").GetOption("15").BoolValue)
            {
                return 288.15;
            }
            if (GetOptionGroup("StdTemp").GetOption("20").BoolValue)
            {
                return 293.15;
            }
            // Any other state, including no selection, yields the 60 °F base.
            return T60;
        }

        /// <summary>
        /// Returns the K-coefficients {K0, K1, K2} of a commodity group (0 = crude oil … 5 =
        /// lubricating oils); the user-entered group (6) has none.
        /// </summary>
        public static double[] Calc_K(double rho60, double[,] k, short comGroup)
        {
            // Out-of-range groups, including 6, get all-zero coefficients instead of an index
            // exception.
            if (comGroup < 0 || comGroup >= k.GetLength(0))
            {
                return new double[] { 0.0, 0.0, 0.0 };
            }
            return new double[] { k[comGroup, 0], k[comGroup, 1], k[comGroup, 2] };
        }

        /// <summary>
        /// α60 per K: from the group's K-coefficients, or the user's value for group 6.
        /// </summary>
        public static double Alpha60(double rho60, short comGroup, double alphaUser)
        {
            // Group 6 must be caught here because it has no K-coefficient row.
            if (comGroup == 6)
            {
                return alphaUser;
            }
            double[] k = Calc_K(rho60, C250.kCoefficients, comGroup);
            // C249 first shifts ρ60 to ρ* and evaluates α60 there. It returns α60 per K, scaled by
            // 1.8 from per °F; element [1], ρ*, is discarded.
            return C249.Calc_Density60(rho60, k[0], k[1], k[2])[0];
        }

        /// <summary>
        /// Ctl from 60 °F to T (K) for α60 per K.
        /// </summary>
        public static double Calc_Ctl(double T, double alpha60)
        {
            // Both temperatures go through the ITS-90 to IPTS-68 conversion before they are
            // subtracted, so ΔT is an IPTS-68 difference in kelvin.
            double dT = C250.Calc_Itps68(T) - C250.Calc_Itps68(T60);
            // δ60 is given in °F; dividing by 1.8 puts it in kelvin to match dT and α60 per K.
            double delta = C249.Delta60 / 1.8;
            return Math.Exp(-alpha60 * dT * (1.0 + 0.8 * alpha60 * (dT + delta)));
        }

        /// <summary>
        /// Cpl at T (K) and absolute pressure P (Pa) with vapour pressure Pe (Pa absolute; below
        /// atmospheric it counts as atmospheric).
        /// </summary>
        public static double Calc_Cpl(double T, double P, double Pe, double rho60)
        {
            // The Fp correlation takes temperature in °F, so the kelvin value is converted to °F
            // after the IPTS-68 shift.
            double t = (C250.Calc_Itps68(T) - 273.15) * 1.8 + 32.0;
            double Fp = Math.Exp(-1.9947 + 0.00013427 * t + (793920.0 + 2326.0 * t) / (rho60 * rho60));
            double Pg = (P - Atmosphere) / PaPerPsi;
            // Clamping at 0 means a vapour pressure at or below atmospheric adds nothing. So at
            // atmospheric P with such a Pe, Pg - Peg is 0 and Cpl is exactly 1.
            double Peg = Math.Max(Pe - Atmosphere, 0.0) / PaPerPsi;
            // Fp is an exponential and so always positive; Cpl is therefore above 1 whenever P
            // exceeds the clamped vapour pressure. For example, at 100 psig with Pe atmospheric,
            // Cpl = 1 / (1 - 0.001·Fp).
            return 1.0 / (1.0 - 1e-5 * Fp * (Pg - Peg));
        }

        private static double Rho60FromBase(double rhoBase, double Tb, short group, double alphaUser)
        {
            // Fixed-point iteration starting from the base density itself. Because α60 depends on
            // ρ60, each pass recomputes Ctl at Tb from the previous estimate.
            double rho60 = rhoBase;
            for (int i = 0; i < 100; i++)
            {
                double next = rhoBase / Calc_Ctl(Tb, Alpha60(rho60, group, alphaUser));
                // Converged when successive estimates differ by less than 1e-10 kg/m³. Otherwise
                // the loop returns the last estimate after 100 passes, with no signal that it did
                // not converge.
                if (Math.Abs(next - rho60) < 1e-10)
                {
                    return next;
                }
                rho60 = next;
            }
            return rho60;
        }

        private static double Rho60FromObserved(double rho, double T, double P, double Pe, short group, double alphaUser)
        {
            double rho60 = rho;
            for (int i = 0; i < 100; i++)
            {
                // Both Ctl and Cpl depend on ρ60, through α60 and through Fp, so both are
                // re-evaluated with the latest estimate on each pass. The stopping rule is the
                // same as in Rho60FromBase.
                double next = rho / (Calc_Ctl(T, Alpha60(rho60, group, alphaUser)) * Calc_Cpl(T, P, Pe, rho60));
                if (Math.Abs(next - rho60) < 1e-10)
                {
                    return next;
                }
                rho60 = next;
            }
            return rho60;
        }
    }
}
