/*
 * Works out the anticipated density error of a density transducer for a methane calibration gas, a
 * nitrogen calibration gas and a sample gas, and from it their anticipated and relative densities.
 * The Init overrides register options, inputs, gas-constant constants, intermediates and outputs.
 * Each intermediate and output carries a lambda that reads earlier inputs, intermediates or
 * outputs by name. Results therefore chain from base densities and correction factors, through
 * total factors and interpolated factors, to anticipated densities. The private formula methods
 * read the current option and input values and return three-element arrays ordered methane,
 * nitrogen, sample, while the public static methods hold the bare equations.
 */
using Mitevik.UnitConverter;
using System;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C230 : Calculation
    {
        /// <summary>
        /// Identification metadata that the constructor copies into the inherited properties.
        /// </summary>
        public const string CalcTitle = "Solartron Appendix A Calculation";
        public const string CalcCRef = "C230";
        public const string CalcFRef = "F017";
        public const string CalcKRef = "K207";
        public const int CalcRevision = 1;
        public const string CalcLastModifiedOptn = "28/01/2014";

        public C230()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the constant day first; under a
            // month-first culture the same text could be rejected or misread.
            LastModified = DateTime.Parse(CalcLastModifiedOptn, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            // Whichever option here is selected decides the R that GasConstant returns; Solartron
            // starts selected.
            OptionGroup gasConstantROptn = AddOptionGroup(OptionGroupType.Radio, "GasConstantR", "Gas constant R", true);
            gasConstantROptn.AddNamedOption("Solartron", "Solartron", true);
            gasConstantROptn.AddNamedOption("AGA8", "AGA 8", false);
            gasConstantROptn.AddNamedOption("CODATA", "CODATA", false);
            gasConstantROptn.AddNamedOption("User", "User entered", false);

            // Calc_VelocityOfSoundCorrectnFactor reads this choice; the Transducer group below
            // only affects the Simplified path.
            OptionGroup velocityOptn = AddOptionGroup(OptionGroupType.Radio, "VOSCorrection", "Velocity of sound correction", true);
            velocityOptn.AddNamedOption("Simplified", "Simplified", true);
            velocityOptn.AddNamedOption("Extended", "Extended", false);
            OptionGroup transOptn = AddOptionGroup(OptionGroupType.Radio, "Transducer", "Transducer model", false);
            transOptn.AddNamedOption("TM3096", "3096", true);
            transOptn.AddNamedOption("TM3098", "3098", false);
        }

        protected override void InitInputs()
        {
            // The first argument groups inputs as shared conditions, methane "x", nitrogen "y",
            // sample "C" and the extended "VOS" data; formulas read them back by the third
            // argument.
            AddInput("", "Inputs", "Ps", "Base pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("", "Inputs", "Ts", "Base temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("", "Inputs", "P", "Sample gas pressure", 8, true, new UTPressure(), PressureUnits.bara);
            AddInput("", "Inputs", "T", "Sample gas temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("", "Inputs", "Rhoa", "Density of air", 1.22541, true, new UTDensity(), DensityUnits.Kgperm3);
            // Starts at the same value as the AGA 8 constant and is read only when the User option
            // is selected.
            AddInput("", "Inputs", "GasConstantR", "Gas constant R", 8.31451, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            AddInput("x", "Calibration gas x (Methane)", "Mx", "Molecular weight", 16.043, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            AddInput("x", "Calibration gas x (Methane)", "Gammax", "Ratio of specific heats", 1.324517, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("x", "Calibration gas x (Methane)", "Zsx", "Compressibility factor at base conditions", 0.998024, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("x", "Calibration gas x (Methane)", "Zx", "Compressibility factor at sample conditions", 0.985377, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("y", "Calibration gas y (Nitrogen)", "My", "Molecular weight", 28.014, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            AddInput("y", "Calibration gas y (Nitrogen)", "Gammay", "Ratio of specific heats", 1.4141527, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("y", "Calibration gas y (Nitrogen)", "Zsy", "Compressibility factor at base conditions", 0.999706, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("y", "Calibration gas y (Nitrogen)", "Zy", "Compressibility factor at sample conditions", 0.998195, true, new UTScalar(), ScalarUnits.Scalar);
            // Sample properties default to zero, so until they are entered ZF is 0/0 and the
            // sample base density and simplified VF also divide zero by zero, all giving NaN.
            AddInput("C", "Sample", "M", "Molecular weight", 0, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            AddInput("C", "Sample", "Gamma", "Ratio of specific heats", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("C", "Sample", "Zs", "Compressibility factor at base conditions", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("C", "Sample", "Z", "Compressibility factor at sample conditions", 0, true, new UTScalar(), ScalarUnits.Scalar);
            // These also default to zero; choosing Extended before entering them makes Calc_VF
            // divide 0 by 0 and return NaN for every gas.
            AddInput("VOS", "Velocity of Sound Correction", "K3", "Velocity of Sound Coefficient K3",0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("VOS", "Velocity of Sound Correction", "Taux", "Sensor periodic time for methane", 0, false, new UTTime(), TimeUnits.s);
            AddInput("VOS", "Velocity of Sound Correction", "Tauy", "Sensor periodic time for nitrogen", 0, false, new UTTime(), TimeUnits.s);
            AddInput("VOS", "Velocity of Sound Correction", "Tau", "Sensor periodic time for sample", 0, false, new UTTime(), TimeUnits.s);
        }

        protected override void InitConstants()
        {
            // All three constants share the first argument; GasConstant chooses among them by
            // option Id, not by registration order.
            AddConstant("GCSolartron", "Gas constant R", "GCSolartron", "Value of gas constant provided by Solarton", () => 8.31434, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            AddConstant("GCSolartron", "Gas constant R", "GCCODATA", "Value of gas constant provided by CODATA", () => 8.3144621, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            AddConstant("GCSolartron", "Gas constant R", "GCAGA8", "Value of gas constant provided by AGA 8", () => 8.31451, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
        }

        protected override void InitIntermediates()
        {
            // Each lambda reruns Calc_BaseDensityOfGas and keeps one element (0 methane, 1
            // nitrogen, 2 sample), so evaluating the row computes all three densities three times.
            AddIntermediate("Rhosx", "Base density of gas", "Rhosx", "Methane", () => { return Calc_BaseDensityOfGas()[0]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Rhosx", "Base density of gas", "Rhosy", "Nitrogen", () => { return Calc_BaseDensityOfGas()[1]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Rhosx", "Base density of gas", "Rhos", "Sample", () => { return Calc_BaseDensityOfGas()[2]; }, true, new UTDensity(), DensityUnits.Kgperm3);
            // Same index scheme; the values come from whichever correction path the VOSCorrection
            // option selects.
            AddIntermediate("VFx", "Velocity of sound correction factor", "VFx", "Methane", () => { return Calc_VelocityOfSoundCorrectnFactor()[0]; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("VFx", "Velocity of sound correction factor", "VFy", "Nitrogen", () => { return Calc_VelocityOfSoundCorrectnFactor()[1]; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("VFx", "Velocity of sound correction factor", "VF", "Sample", () => { return Calc_VelocityOfSoundCorrectnFactor()[2]; }, true, new UTFactor(), FactorUnits.Decimal);
            // Ratio of compressibility at sample conditions to base conditions; with the methane
            // defaults 0.985377 / 0.998024 gives about 0.98733.
            AddIntermediate("ZFx", "Compressibility correction factor", "ZFx", "Methane", () => { return (double)GetInput("Zx").InputUnit / (double)GetInput("Zsx").InputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("ZFx", "Compressibility correction factor", "ZFy", "Nitrogen", () => { return (double)GetInput("Zy").InputUnit / (double)GetInput("Zsy").InputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("ZFx", "Compressibility correction factor", "ZF", "Sample", () => { return (double)GetInput("Z").InputUnit / (double)GetInput("Zs").InputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            // The total factor multiplies the two corrections, so it depends on VFx and ZFx
            // already being registered under those names.
            AddIntermediate("EFx", "Total factor", "EFx", "Methane", () => { return (double)GetIntermediate("VFx").OutputUnit * (double)GetIntermediate("ZFx").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("EFx", "Total factor", "EFy", "Nitrogen", () => { return (double)GetIntermediate("VFy").OutputUnit * (double)GetIntermediate("ZFy").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("EFx", "Total factor", "EF", "Sample", () => { return (double)GetIntermediate("VF").OutputUnit * (double)GetIntermediate("ZF").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            // Shown in PPM; for example an EF of 0.9995 gives 0.0005, i.e. 500 ppm.
            AddIntermediate("DeltaFx", "Total factor Δ", "DeltaFx", "Methane", () => { return 1 - (double)GetIntermediate("EFx").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            AddIntermediate("DeltaFx", "Total factor Δ", "DeltaFy", "Nitrogen", () => { return 1 - (double)GetIntermediate("EFy").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            AddIntermediate("DeltaFx", "Total factor Δ", "DeltaF", "Sample", () => { return 1 - (double)GetIntermediate("EF").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            // With both calibration gases as references, their own factors are taken unchanged and
            // only the sample factor E1 is interpolated.
            AddIntermediate("E1x", "Total Factor using calibration gases as reference", "E1x", "Methane", () => { return (double)GetIntermediate("EFx").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("E1x", "Total Factor using calibration gases as reference", "E1y", "Nitrogen", () => { return (double)GetIntermediate("EFy").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            // Interpolates the sample factor from the two calibration gases by base density
            // through Calc_Eq_A10.
            AddIntermediate("E1x", "Total Factor using calibration gases as reference", "E1", "Sample", () => { return Calc_Eq_A10((double)GetIntermediate("Rhosx").OutputUnit, (double)GetIntermediate("E1x").OutputUnit,
                                                                                                                     (double)GetIntermediate("Rhosy").OutputUnit, (double)GetIntermediate("E1y").OutputUnit,
                                                                                                                     (double)GetIntermediate("Rhos").OutputUnit); }, true, new UTFactor(), FactorUnits.Decimal);
            // E1x and E1y are copies of EFx and EFy, so Delta1x and Delta1y are zero; Delta1
            // carries the sample's interpolation error.
            AddIntermediate("Delta1x", "Anticipated Error (Referencing calibration gas)", "Delta1x", "Methane", () => { return (double)GetIntermediate("E1x").OutputUnit - (double)GetIntermediate("EFx").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            AddIntermediate("Delta1x", "Anticipated Error (Referencing calibration gas)", "Delta1y", "Nitrogen", () => { return (double)GetIntermediate("E1y").OutputUnit - (double)GetIntermediate("EFy").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            AddIntermediate("Delta1x", "Anticipated Error (Referencing calibration gas)", "Delta1", "Sample", () => { return (double)GetIntermediate("E1").OutputUnit - (double)GetIntermediate("EF").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            // Here methane and the sample are the references, so E2x and E2 copy EFx and EF and
            // only the nitrogen factor E2y is interpolated.
            AddIntermediate("E2x", "Total Factor using methane and sample gas as reference", "E2x", "Methane", () => { return (double)GetIntermediate("EFx").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            // Calc_Eq_A11 evaluates the methane-to-sample line at the nitrogen base density.
            AddIntermediate("E2x", "Total Factor using methane and sample gas as reference", "E2y", "Nitrogen", () => { return Calc_Eq_A11((double)GetIntermediate("Rhosx").OutputUnit, (double)GetIntermediate("E2x").OutputUnit,
                                                                                                                                 (double)GetIntermediate("Rhos").OutputUnit, (double)GetIntermediate("EF").OutputUnit,
                                                                                                                                 (double)GetIntermediate("Rhosy").OutputUnit); }, true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("E2x", "Total Factor using methane and sample gas as reference", "E2", "Sample", () => { return (double)GetIntermediate("EF").OutputUnit; }, true, new UTFactor(), FactorUnits.Decimal);
            // As with Delta1, only the interpolated entry, Delta2y, can differ from zero.
            AddIntermediate("Delta2x", "Anticipated Error (Referencing methane and sample gas)", "Delta2x", "Methane", () => { return (double)GetIntermediate("E2x").OutputUnit - (double)GetIntermediate("EFx").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            AddIntermediate("Delta2x", "Anticipated Error (Referencing methane and sample gas)", "Delta2y", "Nitrogen", () => { return (double)GetIntermediate("E2y").OutputUnit - (double)GetIntermediate("EFy").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            AddIntermediate("Delta2x", "Anticipated Error (Referencing methane and sample gas)", "Delta2", "Sample", () => { return (double)GetIntermediate("E2").OutputUnit - (double)GetIntermediate("EF").OutputUnit; }, true, new UTFactor(), FactorUnits.PPM);
            // Densities at sample pressure and temperature; the Extended velocity-of-sound path
            // also uses them through Calc_DensityOfGas.
            AddIntermediate("Rhox", "Density of gas", "Rhox", "Methane", () => { return Calc_DensityOfGas()[0]; }, false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Rhox", "Density of gas", "Rhoy", "Nitrogen", () => { return Calc_DensityOfGas()[1]; }, false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Rhox", "Density of gas", "Rho", "Sample", () => { return Calc_DensityOfGas()[2]; }, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitOutputs()
        {
            // Scales base density by 1 + Delta2, e.g. Delta2y 0.001 with Rhosy 1.0 gives 1.001;
            // Delta2x and Delta2 are zero, so only the nitrogen value moves.
            AddOutput("Rhosix", "Anticipated density", "Rhosix", "Methane", () => { return (1 + (double)GetIntermediate("Delta2x").OutputUnit) * (double)GetIntermediate("Rhosx").OutputUnit; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Rhosix", "Anticipated density", "Rhosiy", "Nitrogen", () => { return (1 + (double)GetIntermediate("Delta2y").OutputUnit) * (double)GetIntermediate("Rhosy").OutputUnit; }, true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Rhosix", "Anticipated density", "Rhosi", "Sample", () => { return (1 + (double)GetIntermediate("Delta2").OutputUnit) * (double)GetIntermediate("Rhos").OutputUnit; }, true, new UTDensity(), DensityUnits.Kgperm3);
            // Relative density divides the anticipated density by air density, e.g. 0.6127 /
            // 1.22541 gives about 0.5; the anticipated-density rows above must already exist for
            // GetOutput to find them.
            AddOutput("RDx", "Relative density", "RDx", "Methane", () => { return (double)GetOutput("Rhosix").OutputUnit /(double)GetInput("Rhoa").InputUnit; }, true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("RDx", "Relative density", "RDy", "Nitrogen", () => { return (double)GetOutput("Rhosiy").OutputUnit /(double)GetInput("Rhoa").InputUnit; }, true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("RDx", "Relative density", "RD", "Sample", () => { return (double)GetOutput("Rhosi").OutputUnit /(double)GetInput("Rhoa").InputUnit; }, true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Looks items up by name, so it depends on the other Init methods having registered them;
        /// each item registered with false as its boolean argument is exactly one that an option
        /// here activates.
        /// </summary>
        protected override void InitActivations()
        {
            GetOptionGroup("GasConstantR").GetOption("Solartron").Activates(GetConstant("GCSolartron"));
            GetOptionGroup("GasConstantR").GetOption("AGA8").Activates(GetConstant("GCAGA8"));
            GetOptionGroup("GasConstantR").GetOption("CODATA").Activates(GetConstant("GCCODATA"));
            GetOptionGroup("GasConstantR").GetOption("User").Activates(GetInput("GasConstantR"));

            // Simplified is linked to the Transducer group, while Extended is linked to the four
            // extended inputs and the sample-condition density intermediates.
            GetOptionGroup("VOSCorrection").GetOption("Simplified").Activates(GetOptionGroup("Transducer"));
            Option extendedOpn = GetOptionGroup("VOSCorrection").GetOption("Extended");
            extendedOpn.Activates(GetInput("K3"));
            extendedOpn.Activates(GetInput("Taux"));
            extendedOpn.Activates(GetInput("Tauy"));
            extendedOpn.Activates(GetInput("Tau"));
            extendedOpn.Activates(GetIntermediate("Rhox"));
            extendedOpn.Activates(GetIntermediate("Rhoy"));
            extendedOpn.Activates(GetIntermediate("Rho"));
        }

        #region Formulae

        private double GasConstant()
        {
            // Takes the first option of the group whose BoolValue is true.
            IOption gasConstROptn = GetOptionGroup("GasConstantR").Options.Where(o => o.BoolValue == true).FirstOrDefault();
            // The Solartron value is both the starting value and the choice for any Id the switch
            // does not name.
            double gasConst = (double)GetConstant("GCSolartron").OutputUnit;
            switch (gasConstROptn.Id)
            {
                case "Solartron":
                    gasConst = (double)GetConstant("GCSolartron").OutputUnit;
                    break;
                case "CODATA":
                    gasConst = (double)GetConstant("GCCODATA").OutputUnit;
                    break;
                case "AGA8":
                    gasConst = (double)GetConstant("GCAGA8").OutputUnit;
                    break;
                case "User":
                    // Only this branch reads the user input; the other cases read constants.
                    gasConst = (double)GetInput("GasConstantR").InputUnit;
                    break;
                default:
                    gasConst = (double)GetConstant("GCSolartron").OutputUnit;
                    break;
            }
            return gasConst;
        }

        /// <summary>
        /// Base densities use the shared base pressure and temperature with each gas's base
        /// compressibility, and the same R for all three gases.
        /// </summary>
        private double[] Calc_BaseDensityOfGas()
        {
            double Ps = (double)GetInput("Ps").InputUnit;
            double Ts = (double)GetInput("Ts").InputUnit;
            double Zsx = (double)GetInput("Zsx").InputUnit;
            double Zsy = (double)GetInput("Zsy").InputUnit;
            double Zs = (double)GetInput("Zs").InputUnit;
            double Mx = (double)GetInput("Mx").InputUnit;
            double My = (double)GetInput("My").InputUnit;
            double M = (double)GetInput("M").InputUnit;
            double gasConstant = GasConstant();
            double rhosx = Calc_rho(Ps, Ts, Zsx, Mx, gasConstant);
            double rhosy = Calc_rho(Ps, Ts, Zsy, My, gasConstant);
            double rhos = Calc_rho(Ps, Ts, Zs, M, gasConstant);
            return new double[] { rhosx, rhosy, rhos };
        }

        /// <summary>
        /// Both branches fill all three factors in the methane, nitrogen, sample order that the VF
        /// intermediates index into.
        /// </summary>
        private double[] Calc_VelocityOfSoundCorrectnFactor()
        {
            double Vfx = 0;
            double Vfy = 0;
            double Vf = 0;
            double Gammax = (double)GetInput("Gammax").InputUnit;
            double Gammay = (double)GetInput("Gammay").InputUnit;
            double Gamma = (double)GetInput("Gamma").InputUnit;
            if (GetOptionGroup("VOSCorrection").GetOption("Simplified").BoolValue == true)
            {
                double Mx = (double)GetInput("Mx").InputUnit;
                double My = (double)GetInput("My").InputUnit;
                double M = (double)GetInput("M").InputUnit;
                // TM3096 uses Calc_VFs; any other selection, here TM3098, falls to Calc_VFs_2,
                // which differs only in its multiplier.
                if (GetOptionGroup("Transducer").GetOption("TM3096").BoolValue == true)
                {
                    Vfx = Calc_VFs(Gammax, Mx);
                    Vfy = Calc_VFs(Gammay, My);
                    Vf = Calc_VFs(Gamma, M);
                }
                else
                {
                    Vfx = Calc_VFs_2(Gammax, Mx);
                    Vfy = Calc_VFs_2(Gammay, My);
                    Vf = Calc_VFs_2(Gamma, M);
                }
            }
            else
            {
                // The extended form needs sample pressure, density at sample conditions and each
                // gas's periodic time in addition to the ratio of specific heats.
                double P = (double)GetInput("P").InputUnit;
                double K3 = (double)GetInput("K3").InputUnit;
                double taux = (double)GetInput("Taux").InputUnit;
                double tauy = (double)GetInput("Tauy").InputUnit;
                double tau = (double)GetInput("Tau").InputUnit;
                double[] rho = Calc_DensityOfGas();
                Vfx = Calc_VF(Gammax, P, rho[0], K3, taux);
                Vfy = Calc_VF(Gammay, P, rho[1], K3, tauy);
                Vf = Calc_VF(Gamma, P, rho[2], K3, tau);
            }
            return new double[] { Vfx, Vfy, Vf };
        }

        /// <summary>
        /// Same shape as Calc_BaseDensityOfGas but with sample-condition pressure, temperature and
        /// compressibilities.
        /// </summary>
        private double[] Calc_DensityOfGas()
        {
            double P = (double)GetInput("P").InputUnit;
            double T = (double)GetInput("T").InputUnit;
            double Zx = (double)GetInput("Zx").InputUnit;
            double Zy = (double)GetInput("Zy").InputUnit;
            double Z = (double)GetInput("Z").InputUnit;
            double Mx = (double)GetInput("Mx").InputUnit;
            double My = (double)GetInput("My").InputUnit;
            double M = (double)GetInput("M").InputUnit;
            double gasConstant = GasConstant();
            double rhox = Calc_rho(P, T, Zx, Mx, gasConstant);
            double rhoy = Calc_rho(P, T, Zy, My, gasConstant);
            double rho = Calc_rho(P, T, Z, M, gasConstant);
            return new double[] { rhox, rhoy, rho };
        }

        #endregion Formulae

        #region static methods

        /// <summary>
        /// Real-gas density p·m/(r·t·z); for example p=2, m=16, r=8, t=1, z=1 gives 4. A zero r, t
        /// or z divides by zero.
        /// </summary>
        public static double Calc_rho(double p, double t, double z, double m, double r)
        {
            return p * m / (r * t * z);
        }

        /// <summary>
        /// Simplified factor 1 − 1.7·m/y; for example m=0.014, y=1.4 gives m/y=0.01 and a factor of
        /// 0.983.
        /// </summary>
        public static double Calc_VFs(double y, double m)
        {
            return 1 - ((m / y) * 1.7);
        }

        /// <summary>
        /// Same form as Calc_VFs with multiplier 0.695; m=0.014, y=1.4 gives 0.99305.
        /// </summary>
        public static double Calc_VFs_2(double y, double m)
        {
            return 1 - ((m / y) * 0.695);
        }

        /// <summary>
        /// c is √(y·p/ρ) and the factor is 1 − k3/(c·t·10⁶)²; for y=1, p=4, ρ=1, c=2, so with
        /// t=1e-6 and k3=0.4 the factor is 1 − 0.4/4 = 0.9.
        /// </summary>
        public static double Calc_VF(double y, double p, double rho, double k3, double t)
        {
            double c = Math.Sqrt(y * (p / rho));
            return 1 - k3 / Math.Pow(c * t * Math.Pow(10, 6), 2);
        }

        /// <summary>
        /// Treats ρ·(1−E) as linear in base density through the points (rhoSx, rhoSx(1−e1x)) and
        /// (rhoSy, rhoSy(1−e1y)), evaluates it at rhoS and divides by rhoS. When rhoS equals rhoSx
        /// the result is e1x, when it equals rhoSy it is e1y. Equal rhoSx and rhoSy, or a zero
        /// rhoS, give infinity or NaN.
        /// </summary>
        public static double Calc_Eq_A10(double rhoSx, double e1x, double rhoSy, double e1y, double rhoS)
        {
            double pp = rhoSx * (1 - e1x) / rhoS;
            double qq = (rhoS - rhoSx) * (rhoSy * (1 - e1y) - rhoSx * (1 - e1x)) / (rhoS * (rhoSy - rhoSx));
            return 1 - pp - qq;
        }

        /// <summary>
        /// Same interpolation as Calc_Eq_A10 with methane and the sample as the line's end points,
        /// evaluated at the nitrogen density rhoSy. It returns eF when rhoSy equals rhoS, and equal
        /// rhoS and rhoSx divide by zero.
        /// </summary>
        public static double Calc_Eq_A11(double rhoSx, double e2x, double rhoS, double eF, double rhoSy)
        {
            double pp = rhoSx * (1 - e2x) / rhoSy;
            double qq = (rhoSy - rhoSx) * (rhoS * (1 - eF) - rhoSx * (1 - e2x)) / (rhoSy * (rhoS - rhoSx));
            return 1 - pp - qq;
        }

        #endregion static methods
    }
}
