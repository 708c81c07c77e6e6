using System;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// COSTALD-Tait Density Calculation.
    /// </summary>
    public class C180 : Calculation
    {
        /// <summary>
        /// Title to display alongside this calculation.
        /// </summary>
        public const string CalcTitle = "COSTALD-Tait Density Calculation";

        /// <summary>
        /// The CalcRef ID of this class.
        /// </summary>
        public const string CalcCRef = "C180";

        /// <summary>
        /// The fluid-reference ids that this calculation is useful for.
        /// </summary>
        public const string CalcFRef = "F059";

        /// <summary>
        /// The ids of the various knowledgements that this calculation is based on.
        /// </summary>
        public const string CalcKRef = "K201";

        /// <summary>
        /// Revision number of this calculations.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Last modified date as a string (implicit BeginDayDate). Will fail at compile-time if invalid.
        /// </summary>
        public const string CalcLastModified = "05/11/2012";

        /// <summary>
        /// The order of this array defines the index used by every TableB5 array, MolWtValues and
        /// both axes of Karray. Adding or reordering a component requires the same change in all of
        /// them, and molWtNames must keep the same length.
        /// </summary>
        private string[] molWtIds = { "CH4", "C2H6", "C3H8", "nC4H10", "iC4H10", "nC5H12", "iC5H12", "nC6H14", "nC7H16", "C2H4", "C3H6", "nC4H8", "N2", "O2", "CO2", "H2S" };
        private string[] molWtNames = { "methane", "ethane", "propane", "n-butane", "i-butane", "n-pentane", "i-pentane", "hexane", "heptane", "ethylene", "propene", "n-butene", "nitrogen", "oxygen", "carbon dioxide", "hydrogen sulfide" };

        /// <summary>
        /// Constructs a new instance of the C180 class.
        /// </summary>
        public C180()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The date is parsed with the en-GB culture, so the string is read as day/month/year
            // whatever the machine locale.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            OptionGroup method = AddOptionGroup(OptionGroupType.Radio, "Calculation Method", true);

            method.AddOption("COSTALD", true);
            method.AddOption("Enhanced COSTALD", false);

            OptionGroup pressureCorrection = AddOptionGroup(OptionGroupType.Radio, "Pressure Correction", true);
            pressureCorrection.AddOption("None", true);
            pressureCorrection.AddOption("COSTALD-Tait", false);
        }

        protected override void InitInputs()
        {
            AddInput("Temperature of Fluid", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Pressure of Fluid", 0.0, false, new UTPressure(), PressureUnits.kPa);

            //Mole fractions of Fluid
            for (int i = 0; i < molWtIds.Length; i++)
            {
                AddInput("Mole Fraction", molWtIds[i], molWtNames[i], 0.0, true, new UTFactor(), FactorUnits.Decimal);
            }
        }

        protected override void InitConstants()
        {
            AddConstant("Universal Gas Constant", () => { return 8.31441; }, true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);

            for (int i = 0; i < molWtIds.Length; i++)
            {
                // The loop index is copied into Temp so each lambda captures its own index.
                // Capturing i directly would leave every lambda reading the final value of i,
                // which is out of range.
                int Temp = i;
                this.AddConstant("Gas", "Molecular Weights", molWtIds[i], molWtNames[i], () => { return MolWtValues[Temp]; }, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            }
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("Critical Temperature", CriticalTemperatureIntermediate, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddIntermediate("Vapour Pressure", VapourPressureIntermediate, false, new UTPressure(), PressureUnits.kPa);
        }

        protected override void InitOutputs()
        {
            AddOutput("Density", this.CalculateDensityOutput, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            // Choosing the Tait option is what enables the fluid pressure input and the vapour
            // pressure intermediate. The correction branch reads both.
            Option calc = GetOptionGroup("Pressure Correction").GetOption("COSTALD-Tait");

            calc.Activates(GetInput("Pressure of Fluid"));
            calc.Activates(GetIntermediate("Vapour Pressure"));
        }

        private double VapourPressureIntermediate()
        {

            // Tr divides the input temperature by the critical temperature, which is in Kelvin.
            // This ratio only makes sense if InputUnit yields Kelvin as well.
            double Tr = (double)GetInput("Temperature of Fluid").InputUnit / (double)GetIntermediate("Critical Temperature").OutputUnit;

            double[] moleFractions = new double[molWtIds.Length];

            for (int i = 0; i < molWtIds.Length; i++)
            {
                moleFractions[i] = (double)GetInput(molWtIds[i]).InputUnit;
            }

            double Wm = 0;
            // This mole-fraction-weighted sum gives the mixture acentric factor. It is repeated in
            // several places, and each copy must use the same table.
            for (int i = 0; i < moleFractions.Length; i++)
                Wm += moleFractions[i] * TableB5Column4[i];

            double Pr = C180.Pr(Tr, Wm);

            double Zcm = C180.GeneralisedVapourPressure(moleFractions, TableB5Column4);

            double Vim = C180.Vim(TableB5Column5, moleFractions);

            double Tcm;

            // The method choice must match CriticalTemperatureIntermediate so that Tcm here equals
            // the intermediate value used for Tr.
            if (GetOptionGroup("Calculation Method").GetOption("COSTALD").BoolValue == true)
            {
                Tcm = C180.CriticalTemperatureMixture(moleFractions, TableB5Column2, TableB5Column5, Karray, false, Vim);
            }
            else
            {
                Tcm = C180.CriticalTemperatureMixture(moleFractions, TableB5Column2, TableB5Column5, Karray, true, Vim);
            }

            double Pcm = C180.CriticalPressure(Zcm, (double)GetConstant("Universal Gas Constant").OutputUnit, Tcm, Vim);


            return Pr * Pcm;

        }

        private double CriticalTemperatureIntermediate()
        {
            //Mole fractions of Fluid
            double[] moleFractions = new double[molWtIds.Length];
            for (int i = 0; i < molWtIds.Length; i++)
            {
                moleFractions[i] = (double)GetInput(molWtIds[i]).InputUnit;
            }

            double Vim = C180.Vim(TableB5Column5, moleFractions);

            if (GetOptionGroup("Calculation Method").GetOption("COSTALD").BoolValue == true)
            {
                return C180.CriticalTemperatureMixture(moleFractions, TableB5Column2, TableB5Column5, Karray, false, Vim);
            }
            else
            {
                return C180.CriticalTemperatureMixture(moleFractions, TableB5Column2, TableB5Column5, Karray, true, Vim);
            }
        }

        private double CalculateDensityOutput()
        {

            //Mole fractions of Fluid
            double[] moleFractions = new double[molWtIds.Length];
            for (int i = 0; i < molWtIds.Length; i++)
            {
                moleFractions[i] = (double)GetInput(molWtIds[i]).InputUnit;
            }

            //Molecular weights of fluid
            double[] molecularWeightConstants = new double[molWtIds.Length];
            for (int i = 0; i < molWtIds.Length; i++)
            {
                molecularWeightConstants[i] = (double)GetConstant(molWtIds[i]).OutputUnit;
            }

            // With no correction, density uses the saturated volume only. Pressure and vapour
            // pressure are not read here because they are only activated by the Tait option.
            if (GetOptionGroup("Pressure Correction").GetOption("None").BoolValue == true)
            {
                double Vim = C180.Vim(TableB5Column5, moleFractions);
                double Vor = C180.Vor((double)GetInput("Temperature of Fluid").InputUnit / (double)GetIntermediate("Critical Temperature").OutputUnit);
                double Vor2 = C180.Vor2((double)GetInput("Temperature of Fluid").InputUnit / (double)GetIntermediate("Critical Temperature").OutputUnit);
                return DensityCalculation(moleFractions, TableB5Column4, Vor, Vor2, Vim, molecularWeightConstants);

            }
            else
            {
                double Zcm = C180.GeneralisedVapourPressure(moleFractions, TableB5Column4);

                double Vim = C180.Vim(TableB5Column5, moleFractions);

                double Tcm;

                // Tcm is recomputed here for Pcm. Tr still comes from the intermediate, so both
                // rely on the same method choice.
                if (GetOptionGroup("Calculation Method").GetOption("COSTALD").BoolValue == true)
                {
                    Tcm = C180.CriticalTemperatureMixture(moleFractions, TableB5Column2, TableB5Column5, Karray, false, Vim);
                }
                else
                {
                    Tcm = C180.CriticalTemperatureMixture(moleFractions, TableB5Column2, TableB5Column5, Karray, true, Vim);
                }

                double Tr = (double)GetInput("Temperature of Fluid").InputUnit / (double)GetIntermediate("Critical Temperature").OutputUnit;
                double Wm = 0;

                for (int i = 0; i < moleFractions.Length; i++)
                    Wm += moleFractions[i] * TableB5Column4[i];

                double Pcm = C180.CriticalPressure(Zcm, (double)GetConstant("Universal Gas Constant").OutputUnit, Tcm, Vim);

                double Vor = C180.Vor(Tr);

                double Vor2 = C180.Vor2(Tr);

                double Vs = C180.Vs(Vim, Vor, Wm, Vor2);

                // Pe comes from the Vapour Pressure intermediate, which is activated together with
                // this option in InitActivations.
                double Pe = (double)GetIntermediate("Vapour Pressure").OutputUnit;

                double p = (double)GetInput("Pressure of Fluid").InputUnit;



                double VCorrected = C180.CorrectionValueV(Pcm, Tr, Pe, moleFractions, TableB5Column4, Vs, p);

                

                return C180.CostaldDensityCalculation(moleFractions, molecularWeightConstants, VCorrected);
            }

        }

        /// <summary>
        /// Used to calculate Vim
        /// </summary>
        /// <param name="Vi">Vector of critical parameters</param>
        /// <param name="moleFractions">Vector of mole fractions</param>
        /// <returns></returns>
        public static double Vim(double[] Vi, double[] moleFractions)
        {
            double value1 = 0;
            // The loop length comes from Vi. moleFractions must be at least as long as Vi, or
            // indexing throws.
            for (int i = 0; i < Vi.Length; i++)
            {
                value1 += Vi[i] * moleFractions[i];
            }
            double value2 = 0;
            for (int i = 0; i < Vi.Length; i++)
            {
                value2 += moleFractions[i] * Math.Pow(Vi[i], 2.0 / 3.0);
            }
            double value3 = 0;
            for (int i = 0; i < Vi.Length; i++)
            {
                value3 += moleFractions[i] * Math.Pow(Vi[i], 1.0 / 3.0);
            }
            // The mixing rule is Vim = 0.25 * (Σx·V + 3·(Σx·V^(2/3))·(Σx·V^(1/3))). For a single
            // pure component with x = 1 this reduces to 0.25 * (V + 3V) = V.
            double vim = 0.25 * (value1 + 3 * (value2 * value3));
            return vim;
        }

        /// <summary>
        /// Table B5 column 2, list of critical temperatures for each compound
        /// </summary>
        public static double[] TableB5Column2 = { 190.58, 305.42, 369.82, 425.18, 408.14, 469.65, 460.43, 507.43, 540.26, 
            282.36, 364.76, 419.57, 126.2, 154.58, 304.21, 373.54
        };

        /// <summary>
        /// Table B5 column 3, quantum correction applied to each gas in the table
        /// </summary>
        public static double[] TableB5Column3 = { 46.6, 48.9, 42.5, 38, 36.5, 33.8, 33.3, 30.1, 27.4, 51.2, 
            46.0, 89.5, 34.0, 50.4, 74.0, 90.1
        };

        /// <summary>
        /// Table B5 column 4, acentric factor for each gas (w)
        /// </summary>
        public static double[] TableB5Column4 = { 0.0074, 0.0983, 0.1532, 0.2008, 0.1825, 0.2522, 0.240, 
            0.3007, 0.3507, 0.0882, 0.1455, 0.1921, 0.0358, 0.0298, 0.2373, 0.1039
        };

        /// <summary>
        /// Table B5 column 5, Vci/Tci, in (m^3/kg)/k
        /// </summary>
        public static double[] TableB5Column5 = { 9.939e-5, 1.458e-4, 2.001e-4, 2.544e-4, 2.568e-4, 3.113e-4, 
            3.096e-4, 3.682e-4, 4.304e-4, 1.310e-4, 1.829e-4, 2.377e-4, 9.012e-5, 7.382e-5, 9.384e-5, 9.941e-5
        };

        /// <summary>
        /// Returns the critical temperature for a mixture of gases.
        /// If method = true, then enhanced. If method = false, don't
        /// </summary>
        /// <param name="moleFractions"></param>
        /// <param name="Tc"></param>
        /// <param name="Vi"></param>
        /// <param name="k"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static double CriticalTemperatureMixture(double[] moleFractions, double[] Tc, double[] Vi, double[,] k, bool method, double Vim)
        {
            double temp = 0;
            // The two branches differ only in the k_ij factor. With an all-zero Karray the
            // enhanced and standard results would be identical.
            if (method)
            {
                for (int i = 0; i < Vi.Length; ++i)
                {
                    for (int j = 0; j < Vi.Length; ++j)
                    {
                        // The enhanced rule scales each pair term by (1 - k_ij). Karray is
                        // symmetric, so the i,j and j,i terms match. All diagonal entries are
                        // zero, which leaves the pure-component terms unchanged.
                        temp += moleFractions[i] * moleFractions[j] * Math.Sqrt(Vi[i] * Tc[i] * Vi[j] * Tc[j]) * (1 - k[i, j]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < Vi.Length; ++i)
                {
                    for (int j = 0; j < Vi.Length; ++j)
                    {
                        temp += moleFractions[i] * moleFractions[j] * Math.Sqrt(Vi[i] * Tc[i] * Vi[j] * Tc[j]);
                    }
                }
            }
                // Dividing by Vim means an all-zero composition gives Vim = 0 and so a result of
                // NaN. The same zero Vim feeds Tr and every later step.
                return temp / Vim;
        }

        /// <summary>
        /// Karray = a11-12xd array of k_ij for eq. 2.38b
        /// </summary>
        public static double[,] Karray =
        {
   //        CH4      C2H6	    C3H8    C4H10   C4H10  C5H12   C5H12  C6H14   C7H16   C2H4    C3H6   C4H8   N2      O2     CO2   H2S
   /*CH4*/{00,      0.000945, 0.03,   0.054,  0.06,  0.10,     0.1,   00,     00,     00,     00,    00,    0.06,   00,    -0.04, 00},
   /*C2H6*/{0.000945,00,      0.008226,00,    00,    00,       00,    00,     00,     00,     00,    00,    0.12,   00,    00,    00},
   /*C3H8*/{0.03,    0.008226, 00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    -0.285, 00,    00,    00},
   /*C4H10*/{0.054,  00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    0.12,   00,    00,    00},
   /*C4H10*/{0.06,   00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    0.12,   00,    00,    00},
   /*C5H12*/{0.10,   00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    0.12,   00,    00,    00},
   /*C5H12*/{0.10,   00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    0.12,   00,    00,    00},
   /*C6H14*/{00,     00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00},
   /*C7H16*/{00,     00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00},
   /*C2H4*/{00,      00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00},
   /*C3H6*/{00,      00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00},
   /*C4H8*/{00,      00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00},
   /*N2*/{0.06,    0.12,      -0.285,0.12,  0.12,  0.12,     0.12,  00,     00,     00,     00,    00,    00,     00,    -0.36, 00},
   /*O2*/{00,      00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00},
   /*CO2*/{-0.04,  00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    -0.36,  00,    00,    00},
   /*H2S*/{00,      00,      00,    00,    00,    00,       00,    00,     00,     00,     00,    00,    00,     00,    00,    00}
};

        /// <summary>
        /// Table B5 Column 6, shows the molecular weights for each gas in the table (Array of mol wt)
        /// </summary>
        public static double[] MolWtValues =
            {16.0426E-3, 30.0694E-3, 44.0962E-3, 58.123E-3, 58.123E-3, 72.1498E-3, 72.1498E-3, 86.1766E-3, 100.2034E-3,
            28.0536E-3, 42.0804E-3, 56.1072E-3, 28.0134E-3, 31.9988E-3, 44.0100E-3, 34.082E-3
        };
        /// <summary>
        /// Calculate the Vor (Vo(r)) reduced volume for a mixture of gases
        /// Tr = temperature of the system / Tc of the mixture
        /// </summary>
        public static double Vor(double Tr)
        {
            double a = -1.52816;
            double b = 1.43907;
            double c = -0.81446;
            double d = 0.190454;
            // The reduced volume is a series in powers of (1 - Tr). At Tr = 1 every term vanishes
            // and vor equals 1. Above Tr = 1, Math.Pow of a negative base returns NaN.
            double vor = 1 + a * Math.Pow(1 - Tr, 1.0 / 3.0) + b * Math.Pow(1 - Tr, 2.0 / 3.0) + c * (1 - Tr) + d * Math.Pow(1 - Tr, 4.0 / 3.0);

            return vor;
        }

        /// <summary>
        /// Using 2.36b - for calculating Vo(2) - Calculate the Vor2 (Vo(2)) reduced volume for a mixture of gases
        /// using the equation from the generalisedPureFluidDensity(Vor2)design_basis doc, Tr = temperature of the system / Tc of the mixture 
        /// </summary>
        public static double Vor2(double Tr)
        {
            double a = 0.386914;
            double b = -0.0427258;
            double c = -0.0480645;
            double d = -0.296123;
            // The denominator is Tr - 1.00001 rather than Tr - 1. The small offset keeps the
            // division finite when Tr is exactly 1. Near that point the result still grows very
            // large.
            double vor2 = (d + a * Tr + b * (Math.Pow(Tr, 2)) + c * (Math.Pow(Tr, 3))) / (Tr - 1.00001);

            return vor2;
        }

        /// <summary>
        /// Calculate the density of a mixture of gases
        /// using vor, mole fractions, Vor 2 from above.
        /// 
        /// Vim(0.25 * Math.Sum(Vci[i] * moleFractions[i]) + 3 * Math.Sum(moleFractions[i] * Math.Pow(Vci[i], 2 / 3) * Math.Sum(moleFractions[i] * Math.Pow(Vci[i], 1 / 3)), and Tci
        /// </summary>
        public static double DensityCalculation(double[] moleFractions, double[] w, double Vor, double Vor2, double Vim, double[] molecularWeightConstants)
        {
            //sum the acentric factors which are required to calculate the vapour pressure mixture
            double value1 = 0;
            for (int i = 0; i < moleFractions.Length; i++)
            {
                value1 += moleFractions[i] * w[i];
            }

            //Using 2.36 - For calculating other calculated fluid density, vapour pressure is calculated - need to solve eq's 2.36 and 2.36b 
            double saturatedFluid = Vs(Vim, Vor, value1, Vor2);

            //Density of a mixture of condensed phase referring to the amount of gas in one mole of the fluid
            double value2 = 0;
            for (int i = 0; i < moleFractions.Length; i++)
            {
                value2 += moleFractions[i] * molecularWeightConstants[i];
            }

            // The mixture molar mass is divided by the saturated molar volume. The molecular
            // weights are in kg/mol, and the result goes to the output in kg/m³.
            return value2 / saturatedFluid;
        }

        /// <summary>
        /// calculate density using V
        /// </summary>
        /// <returns></returns>
        public static double CostaldDensityCalculation(double[] moleFractions, double[] molecularWeights, double V)
        {
            //Density of a mixture of condensed phase referring to the amount of gas in one mole of the fluid
            double value = 0;
            for (int i = 0; i < moleFractions.Length; i++)
            {
                value += moleFractions[i] * molecularWeights[i];
            }

            // V equals zero gives an infinite density. With all mole fractions zero the numerator
            // is zero, so the result is NaN.
            return value / V;
        }

        /// <summary>
        /// Calculate the vapour pressure - mole fractions and acentric factor w
        /// </summary>
        public static double GeneralisedVapourPressure(double[] moleFractions, double[] w)
        {
            double acentricFactorMixture = 0;
            for (int i = 0; i < moleFractions.Length; i++)
            {
                acentricFactorMixture += moleFractions[i] * w[i];
            }

            //generalised vapour pressure
            double vapourPressure = 0.291 - 0.08 * acentricFactorMixture;

            return vapourPressure;
        }

        /// <summary>
        /// calculate critical pressure
        /// Pcm = Zcm * R * Tcm / Vim
        /// </summary>
        /// <returns></returns>
        public static double CriticalPressure(double Zcm, double R, double Tcm, double Vim)
        {
            // R is in J/(mol·K). The pressure's units therefore follow from the units of Vim.
            double criticalPressure = Zcm * R * Tcm / Vim;

            return criticalPressure;
        }

        /// <summary>
        /// Pr - Vapour Pressure Calculation
        /// </summary>
        /// <param name="Tr"></param>
        /// <param name="Wm"></param>
        /// <returns></returns>
        public static double Pr(double Tr, double Wm)
        {
            //equation in text below eqn 2.20a
            double value1 = 35 - (36 / Tr) - (96.736 * Math.Log10(Tr)) + Math.Pow(Tr, 6.0);
            double value2 = Math.Log10(Tr) + 0.03721754 * value1;
            double value3 = 4.86601 * value2;
            double value4 = 5.8031817 * Math.Log10(Tr) + 0.07608141 * value1;

            // The reduced vapour pressure is 10^(value4 + Wm·value3). Log10(Tr) requires Tr > 0; a
            // zero Tr gives an infinite value1 and a NaN or infinite result.
            double Pr = Math.Pow(10, value4 + Wm * value3);

            return Pr;

        }

        /// <summary>
        /// Uses eqn 2.36 for calculating Vs (volume of the saturated fluid)
        /// </summary>
        public static double Vs(double Vim, double Vor, double Wm, double Vor2)
        {
            // Vs = Vim·Vor·(1 - w·Vor2). A negative or zero Vs gives a negative or infinite
            // density downstream.
            return Vim * Vor * (1 - (Wm * Vor2));
        }

        /// <summary>
        /// Final Corrected V Calculation (2.37 in text)
        /// </summary>
        /// <param name="Pcm"></param>
        /// <param name="Tr"></param>
        /// <param name="Pe"></param>
        /// <param name="Vs"></param>
        /// <returns></returns>
        public static double CorrectionValueV(double Pcm, double Tr, double Pe, double[] moleFractions, double[] w, double Vs, double p)
        {

            //COSTALD coefficients
            double C1 = -9.070217;
            double C2 = 62.45326;
            double C3 = -135.1102;
            double C4 = 4.79594;
            double C5 = 0.250047;
            double C6 = 1.14188;
            double C7 = 0.0861488;
            double C8 = 0.0344483;

            double value1 = 0;
            for (int i = 0; i < moleFractions.Length; i++)
            {
                value1 += moleFractions[i] * w[i];
            }

            // The mixture acentric factor w enters as a quadratic inside the exponent. For
            // example, w = 0.1 gives exp(4.79594 + 0.0250047 + 0.0114188), which is about
            // exp(4.8324), or roughly 125.5.
            double value2 = Math.Exp(C4 + C5 * value1 + C6 * Math.Pow(value1, 2));

            double valueX = C7 + C8 * value1;

            // The powers of (1 - Tr) are only real for Tr below 1, so the fluid must be below the
            // mixture critical temperature. At Tr of 1 or above, Math.Pow of a negative base with
            // a fractional exponent returns NaN.
            double valueB = Pcm * (-1 + C1 * Math.Pow(1 - Tr, 1.0 / 3.0) + C2 * Math.Pow(1 - Tr, 2.0 / 3.0) + C3 * (1 - Tr) + value2 * Math.Pow(1 - Tr, 4.0 / 3.0));

            // Tait pressure correction: V = Vs * (1 - X * ln((B + p) / (B + Pe))). When p equals
            // Pe the log is zero and V equals Vs; a fluid pressure above the vapour pressure gives
            // a smaller volume and so a higher density. B + Pe must stay positive and nonzero,
            // otherwise the log is undefined or infinite.
            return Vs * (1 - valueX * Math.Log((valueB + p) / (valueB + Pe)));

        }

    }
}
