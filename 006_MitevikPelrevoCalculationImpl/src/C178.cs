/*
 * Computes a gas supercompressibility factor (Fpv), a volume correction factor and a flowing
 * density from pressure, temperature and gas data, using one of four ways to get the temperature
 * and pressure adjusting factors. Each intermediate and output is registered with a lambda, and
 * those lambdas read other values back by id, which forms the chain Ft/Fp → tau, pi, Y, U → E,
 * Zbase, Zline, Fpv → VCF → RHOf. The selected Method option decides which inputs feed Ft, Fp and
 * the gravity, and the Calculate option decides whether VCF or line density is shown.
 * InitActivations looks up inputs, intermediates and outputs by id, so every id it names must
 * match one registered in the other Init methods.
 */
using System;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using System.Linq;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
   public class C178 : Calculation
    {
        // Default Options
        public const string CalcTitle = "NX-19 Gas Supercompressibility";
        public const string CalcCRef = "C178";
        public const string CalcFRef = "F051";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModifiedOptn = "09/02/2021";

        public C178()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The en-GB culture makes the parse read the string day-first whatever culture the
            // machine runs under.
            this.LastModified = DateTime.Parse(CalcLastModifiedOptn, new CultureInfo("en-GB"));
        }

        protected override void InitOptionGroups()
        {
            // Calc_G and FpFt pick the first option in this group whose BoolValue is true and
            // switch on its id, so the ids "M1" to "M4" must stay in step with those switch cases.
            OptionGroup grp = AddOptionGroup(OptionGroupType.Radio, "Method", "Method", true);
            grp.AddNamedOption("M1", "Method 1: The specific gravity method", true);
            grp.AddNamedOption("M2", "Method 2: The analysis method", false);
            grp.AddNamedOption("M3", "Method 3: The methane-gravity method", false);
            grp.AddNamedOption("M4", "Method 4: The heating value method", false);

            // These two ids are used only in InitActivations, to choose between showing the VCF
            // output alone and showing the VCF intermediate together with the RHOf output.
            OptionGroup grp1 = AddOptionGroup(OptionGroupType.Radio, "Calculate", "Calculate", true);
            grp1.AddNamedOption("VCF", "Volume correction factor",true);
            grp1.AddNamedOption("LD", "Line density",false);
        }

        protected override void InitInputs()
        {
            // G, Xc, Xn, Xm and CV are read directly by FpFt for methods 1, 3 and 4 and by Calc_G;
            // T and p feed Func_1 whatever method is chosen.
            var Gravity = AddInput("", "Inputs", "G", "Specific gravity", 0.000000, false, new UTScalar(), ScalarUnits.Scalar);
            Gravity.ValidRange = new Range(ScalarUnits.Scalar, 0.554000, 1.000000);
            var Carbondioxide = AddInput("", "Inputs", "Xc", "Carbon dioxide", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            Carbondioxide.ValidRange = new Range(FactorUnits.PerCent, 0.000000, 15.000000);
            var Nitrogen = AddInput("", "Inputs", "Xn", "Nitrogen", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            Nitrogen.ValidRange = new Range(FactorUnits.PerCent, 0.000000, 15.000000);
            var Temperature = AddInput("", "Inputs", "T", "Temperature", 0.000000, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            Temperature.ValidRange = new Range(TemperatureUnits.Fahrenheit, -40.000000, 240.000000);
            var Pressure = AddInput("", "Inputs", "p", "Pressure", 0.000000, true, new UTPressure(), PressureUnits.psig);
            Pressure.ValidRange = new Range(PressureUnits.psig, 0.000000, 5000.000000);
            // Tb and Pb are read only by VCF(), and RHOa only by the RHOb intermediate.
            var BaseTemperature = AddInput("", "Inputs", "Tb", "Base temperature", 60.000000, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            var BasePressure = AddInput("", "Inputs", "Pb", "Base pressure", 0.000000, true, new UTPressure(), PressureUnits.psig);
            var DensityofAir = AddInput("", "Inputs", "RHOa", "Density of air", 1.225000, true, new UTDensity(), DensityUnits.Kgperm3);
            var HeatingValue = AddInput("", "Inputs", "CV", "Heating value (wet)", 0.000000, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            var Methane = AddInput("", "Inputs", "Xm", "Methane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            // These composition inputs are read by Composition() in this declaration order, and
            // that order must match the rows of propertiesC178.
            var Methane1 = AddInput("Composition", "Methane", "Methane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Ethane = AddInput("Composition", "Ethane", "Ethane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Propane = AddInput("Composition", "Propane", "Propane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var iBut = AddInput("Composition", "IsoButane", "iso-Butane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var NBu = AddInput("Composition", "nButane", "n-Butane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var iPen = AddInput("Composition", "IsoPentane", "iso-Pentane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var nPen = AddInput("Composition", "nPentane", "n-Pentane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var nHe = AddInput("Composition", "nHexane", "n-Hexane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var nHep = AddInput("Composition", "nHeptane", "n-Heptane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var nOc = AddInput("Composition", "nOctane", "n-Octane", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var CarbonDioxide = AddInput("Composition", "CarbonDioxide", "Carbon dioxide", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Nitrogen1 = AddInput("Composition", "Nitrogen", "Nitrogen", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Air = AddInput("Composition", "Air", "Air", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Oxygen = AddInput("Composition", "Oxygen", "Oxygen", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Helium = AddInput("Composition", "Helium", "Helium", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Hydrogen = AddInput("Composition", "Hydrogen", "Hydrogen", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
            var Hydrogensulphide = AddInput("Composition", "HydrogenSulphide", "Hydrogen sulphide", 0.000000, false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Nothing is registered here; every coefficient sits inline in the methods or in
        /// propertiesC178.
        /// </summary>
        protected override void InitConstants()
        {
          
        }

        protected override void InitIntermediates()
        {

            // FpFt returns {Ft, Fp}, which is why Fp takes index 1 and Ft takes index 0; each
            // lambda calls the method again whenever it is evaluated.
            var FpIm = AddIntermediate("Factors", "Temperature and pressure adjusting factors", "Fp", "Fp", () => FpFt()[1], true, new UTScalar(), ScalarUnits.Scalar);
            var FtIm = AddIntermediate("Factors", "Temperature and pressure adjusting factors", "Ft", "Ft", () => FpFt()[0], true, new UTScalar(), ScalarUnits.Scalar);
            // Func1Output returns {{tau, Y}, {pi, U}}, so the first index picks the pi/U row and
            // the second picks the Y/U column.
            var PiIm = AddIntermediate("CorrPara", "Correlation Parameters", "pi", "π", () => Func1Output()[1,0], true, new UTScalar(), ScalarUnits.Scalar);
            var TauIm = AddIntermediate("CorrPara", "Correlation Parameters", "tau", "τ", () => Func1Output()[0,0], true, new UTScalar(), ScalarUnits.Scalar);
            var YIm = AddIntermediate("CorrPara", "Correlation Parameters", "Y", "Y", () => Func1Output()[0,1], false, new UTScalar(), ScalarUnits.Scalar);
            var UIm = AddIntermediate("CorrPara", "Correlation Parameters", "U", "U", () => Func1Output()[1,1], false, new UTScalar(), ScalarUnits.Scalar);
            // Func2Output returns {Fpv, Zbase, Zline, E}; these four lambdas only pick a different
            // element of the same result.
            var EIm = AddIntermediate("CorrPara", "Correlation Parameters", "E", "E", () => Func2Output()[3], true, new UTScalar(), ScalarUnits.Scalar);
            var Rhog = AddIntermediate("DenCompress", "Density and compressiblity", "Rhog", "Ideal specific gravity", () => Calc_G(), false, new UTScalar(), ScalarUnits.Scalar);
            // Base density is the gravity chosen by the method times the air density; for example,
            // G = 0.6 with RHOa = 1.225 kg/m3 gives 0.735 kg/m3.
            var RHOb = AddIntermediate("DenCompress", "Density and compressiblity", "RHOb", "Base density", () => Calc_G()*(double)GetInput("RHOa").InputUnit, true, new UTDensity(), DensityUnits.Kgperm3);
            var Zbase = AddIntermediate("DenCompress", "Density and compressiblity", "Zbase", "Base compressibility", () => Func2Output()[1], true, new UTScalar(), ScalarUnits.Scalar);
            var Zline = AddIntermediate("DenCompress", "Density and compressiblity", "Zline", "Line compressibility", () => Func2Output()[2], true, new UTScalar(), ScalarUnits.Scalar);
            var Fpv = AddIntermediate("DenCompress", "Density and compressiblity", "Fpv", "Supercompressibility factor", () => Func2Output()[0], true, new UTScalar(), ScalarUnits.Scalar);
            // This intermediate repeats the VCF output so that the line density option can display
            // it.
            var VCFIm = AddIntermediate("DenCompress","Density and compressiblity","VCF","Volume correction factor",()=>VCF(),false,new UTScalar(),ScalarUnits.Scalar);
            // N is the length of the Composition() array, which is 17.
            var N = AddIntermediate("Com", "Composition", "N", "N", () => Composition().Length, false, new UTScalar(), ScalarUnits.Scalar);
            var ComTotal = AddIntermediate("Com", "Composition", "ComTotal", "Composition total", () => Calc_CompositionTotal(), false, new UTFactor(), FactorUnits.PerCent);
            // Each index here follows the Composition() order, from 0 for methane to 16 for
            // hydrogen sulphide.
            var Methanen = AddIntermediate("Methanen", "Normalised composition", "Methanen", "Methane", () => Calc_NormalizedComponents()[0], false, new UTFactor(), FactorUnits.PerCent);
            var Ethanen = AddIntermediate("Methanen", "Normalised composition", "Ethanen", "Ethane", () => Calc_NormalizedComponents()[1], false, new UTFactor(), FactorUnits.PerCent);
            var Propanen = AddIntermediate("Methanen", "Normalised composition", "Propanen", "Propane", () => Calc_NormalizedComponents()[2], false, new UTFactor(), FactorUnits.PerCent);
            var IsoButanen = AddIntermediate("Methanen", "Normalised composition", "IsoButanen", "i-Butane", () => Calc_NormalizedComponents()[3], false, new UTFactor(), FactorUnits.PerCent);
            var nButanen = AddIntermediate("Methanen", "Normalised composition", "nButanen", "n-Butane", () => Calc_NormalizedComponents()[4], false, new UTFactor(), FactorUnits.PerCent);
            var IsoPentanen = AddIntermediate("Methanen", "Normalised composition", "IsoPentanen", "i-Pentane", () => Calc_NormalizedComponents()[5], false, new UTFactor(), FactorUnits.PerCent);
            var nPentanen = AddIntermediate("Methanen", "Normalised composition", "nPentanen", "n-Pentane", () => Calc_NormalizedComponents()[6], false, new UTFactor(), FactorUnits.PerCent);
            var nHexanen = AddIntermediate("Methanen", "Normalised composition", "nHexanen", "n-Hexane", () => Calc_NormalizedComponents()[7], false, new UTFactor(), FactorUnits.PerCent);
            var nHeptanen = AddIntermediate("Methanen", "Normalised composition", "nHeptanen", "n-Heptane", () => Calc_NormalizedComponents()[8], false, new UTFactor(), FactorUnits.PerCent);
            var nOctanen = AddIntermediate("Methanen", "Normalised composition", "nOctanen", "n-octane", () => Calc_NormalizedComponents()[9], false, new UTFactor(), FactorUnits.PerCent);
            var CarbonDioxiden = AddIntermediate("Methanen", "Normalised composition", "CarbonDioxiden", "Carbon dioxide", () => Calc_NormalizedComponents()[10], false, new UTFactor(), FactorUnits.PerCent);
            var Nitrogenn = AddIntermediate("Methanen", "Normalised composition", "Nitrogenn", "Nitrogen", () => Calc_NormalizedComponents()[11], false, new UTFactor(), FactorUnits.PerCent);
            var Airn = AddIntermediate("Methanen", "Normalised composition", "Airn", "Air", () => Calc_NormalizedComponents()[12], false, new UTFactor(), FactorUnits.PerCent);
            var Oxygenn = AddIntermediate("Methanen", "Normalised composition", "Oxygenn", "Oxygen", () => Calc_NormalizedComponents()[13], false, new UTFactor(), FactorUnits.PerCent);
            var Heliumn = AddIntermediate("Methanen", "Normalised composition", "Heliumn", "Helium", () => Calc_NormalizedComponents()[14], false, new UTFactor(), FactorUnits.PerCent);
            var Hydrogenn = AddIntermediate("Methanen", "Normalised composition", "Hydrogenn", "Hydrogen", () => Calc_NormalizedComponents()[15], false, new UTFactor(), FactorUnits.PerCent);
            var HydrogenSulphiden = AddIntermediate("Methanen", "Normalised composition", "HydrogenSulphiden", "Hydrogen sulphide", () => Calc_NormalizedComponents()[16], false, new UTFactor(), FactorUnits.PerCent);
         
        }

        protected override void InitOutputs()
        {
            var VolumeCorrectionFactor = AddOutput("VCF", "Volume correction factor","VCF", "VCF", () => VCF(), false, new UTScalar(), ScalarUnits.Scalar);
            // Flowing density reads RHOb and the registered VCF output by id instead of calling
            // VCF() itself, so the output id "VCF" must stay registered.
            var FlowingDensity = AddOutput("RHOf", "Density","RHOf", "Flowing (Line) density", () => (double)GetIntermediate("RHOb").OutputUnit * (double)GetOutput("VCF").OutputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            // Method 1 shows only the gravity, carbon dioxide and nitrogen inputs that Calc_Fp1
            // and Calc_Ft1 read.
            var OptionM1 = GetOptionGroup("Method").GetOption("M1");
            OptionM1.Activates(GetInput("G"));
            OptionM1.Activates(GetInput("Xc"));
            OptionM1.Activates(GetInput("Xn"));

            // Method 2 shows the 17 composition inputs, their normalised values, the count, the
            // total and the ideal gravity that Calc_G computes from them.
            var OptionM2 = GetOptionGroup("Method").GetOption("M2");
            OptionM2.Activates(GetInput("Methane"));
            OptionM2.Activates(GetInput("Ethane"));
            OptionM2.Activates(GetInput("Propane"));
            OptionM2.Activates(GetInput("IsoButane"));
            OptionM2.Activates(GetInput("nButane"));
            OptionM2.Activates(GetInput("IsoPentane"));
            OptionM2.Activates(GetInput("nPentane"));
            OptionM2.Activates(GetInput("nHexane"));
            OptionM2.Activates(GetInput("nHeptane"));
            OptionM2.Activates(GetInput("nOctane"));
            OptionM2.Activates(GetInput("CarbonDioxide"));
            OptionM2.Activates(GetInput("Nitrogen"));
            OptionM2.Activates(GetInput("Air"));
            OptionM2.Activates(GetInput("Oxygen"));
            OptionM2.Activates(GetInput("Helium"));
            OptionM2.Activates(GetInput("Hydrogen"));
            OptionM2.Activates(GetInput("HydrogenSulphide"));
            OptionM2.Activates(GetIntermediate("Methanen"));
            OptionM2.Activates(GetIntermediate("Ethanen"));
            OptionM2.Activates(GetIntermediate("Propanen"));
            OptionM2.Activates(GetIntermediate("IsoButanen"));
            OptionM2.Activates(GetIntermediate("nButanen"));
            OptionM2.Activates(GetIntermediate("IsoPentanen"));
            OptionM2.Activates(GetIntermediate("nPentanen"));
            OptionM2.Activates(GetIntermediate("nHexanen"));
            OptionM2.Activates(GetIntermediate("nHeptanen"));
            OptionM2.Activates(GetIntermediate("nOctanen"));
            OptionM2.Activates(GetIntermediate("CarbonDioxiden"));
            OptionM2.Activates(GetIntermediate("Nitrogenn"));
            OptionM2.Activates(GetIntermediate("Airn"));
            OptionM2.Activates(GetIntermediate("Oxygenn"));
            OptionM2.Activates(GetIntermediate("Heliumn"));
            OptionM2.Activates(GetIntermediate("Hydrogenn"));
            OptionM2.Activates(GetIntermediate("HydrogenSulphiden"));
            OptionM2.Activates(GetIntermediate("N"));
            OptionM2.Activates(GetIntermediate("ComTotal"));
            OptionM2.Activates(GetIntermediate("Rhog"));

            // Method 3 adds the methane fraction Xm to the method 1 inputs, matching the arguments
            // of Calc_Fp3 and Calc_Ft3.
            var OptionM3 = GetOptionGroup("Method").GetOption("M3");
            OptionM3.Activates(GetInput("Xc"));
            OptionM3.Activates(GetInput("Xn"));
            OptionM3.Activates(GetInput("Xm"));
            OptionM3.Activates(GetInput("G"));

            // Method 4 adds the heating value CV, which Calc_Fp4 and Calc_Ft4 read along with Xc
            // and Xn.
            var OptionM4 = GetOptionGroup("Method").GetOption("M4");
            OptionM4.Activates(GetInput("CV"));
            OptionM4.Activates(GetInput("Xc"));
            OptionM4.Activates(GetInput("Xn"));
            OptionM4.Activates(GetInput("G"));

            var CalculateVCF = GetOptionGroup("Calculate").GetOption("VCF");
            CalculateVCF.Activates(GetOutput("VCF"));
            
            var CalculateLD = GetOptionGroup("Calculate").GetOption("LD");
            CalculateLD.Activates(GetIntermediate("VCF"));
            CalculateLD.Activates(GetOutput("RHOf"));
        }
        /// <summary>
        /// The index order of this array is shared with propertiesC178 rows and with the normalised
        /// intermediates, so adding or moving a component means changing all three together.
        /// </summary>
        private double[] Composition()
        {
            return new double[] { (double)GetInput("Methane").InputUnit, (double)GetInput("Ethane").InputUnit, (double)GetInput("Propane").InputUnit, (double)GetInput("IsoButane").InputUnit, (double)GetInput("nButane").InputUnit, (double)GetInput("IsoPentane").InputUnit, (double)GetInput("nPentane").InputUnit, (double)GetInput("nHexane").InputUnit, (double)GetInput("nHeptane").InputUnit, (double)GetInput("nOctane").InputUnit, (double)GetInput("CarbonDioxide").InputUnit, (double)GetInput("Nitrogen").InputUnit, (double)GetInput("Air").InputUnit, (double)GetInput("Oxygen").InputUnit, (double)GetInput("Helium").InputUnit, (double)GetInput("Hydrogen").InputUnit, (double)GetInput("HydrogenSulphide").InputUnit };
        }  

        /// <summary>
        /// There is one row per component in Composition() order; PcTc(0) supplies the column
        /// Calc_Fp2 weights, PcTc(1) the column Calc_Ft2 weights, and PcTc(2) the column Calc_G
        /// weights into the ideal gravity.
        /// </summary>
        private static double[,] propertiesC178 =    
{
                    { 673.0, 344.0, 0.554, 994.0 },
                    { 712.0, 550.0, 1.038, 1.742 * Math.Pow(10, 3) },
                    { 617.0, 666.0, 1.523, 2.479 * Math.Pow(10, 3) },
                    { 529.0, 734.0, 2.006, 3.203 * Math.Pow(10, 3) },
                    { 551.0, 766.0, 2.006, 3.213 * Math.Pow(10, 3) },
                    { 483.0, 830.0, 2.49, 3.939 * Math.Pow(10, 3) },
                    { 485.0, 846.0, 2.49, 3.948 * Math.Pow(10, 3) },
                    { 440.0, 911.0, 2.973, 4.684 * Math.Pow(10, 3) },
                    { 400.0, 972.0, 3.46, 5.42 * Math.Pow(10, 3) },
                    { 361.0, 1.025 * Math.Pow(10, 3), 3.943, 6.153 * Math.Pow(10, 3) },
                    { 1.072 * Math.Pow(10, 3), 510.0, 1.519, 0 },
                    { 492.0, 216.0, 0.967, 0 },
                    { 547.0, 239.0, 1, 0 },
                    { 731.0, 278.0, 1.105, 0 },
                    { 33.0, 10.0, 0.138, 0 },
                    { 188.0, 60.0, 0.07, 319.0 },
                    { 1.306 * Math.Pow(10, 3), 678.0, 1.176, 630.0 }
                }; 

        /// <summary>
        /// Copies column j of propertiesC178 into an array sized for 17 components; the table must
        /// therefore keep exactly 17 rows, or the copy and the weighted sums will misalign.
        /// </summary>
        private double[] PcTc(int j){
            int len = propertiesC178.GetLength(0);
            double[] Values = new double[17];
            for (int i = 0; i < len; i++)
            {
                Values[i] = propertiesC178[i, j];
            }
            return Values;
        }
        
        /// <summary>
        /// Sums the 17 raw composition values as entered; for example, 90 methane and 10 ethane
        /// give 100.
        /// </summary>
        private double Calc_CompositionTotal()
        {
            int len = Composition().Length;
            double[] Xs = Composition();
            double Tot = 0;
            for (int i = 0; i < len; i++)
            {
                Tot += Xs[i];
            }
            return Tot;
        }

        /// <summary>
        /// Divides each raw value by the total so the result sums to 1; 90 and 10 become 0.9 and
        /// 0.1. A total of zero gives 0/0, which is NaN in double arithmetic for every element.
        /// </summary>
        private double[] Calc_NormalizedComponents()
        {
            int len = Composition().Length;
            double[] Xs = Composition();
            double[] NormComponents = new double[len];
            for (int i = 0; i < len; i++)
            {
                NormComponents[i] = Xs[i]/Calc_CompositionTotal();
            }
            return NormComponents;
        }


        /// <summary>
        /// Returns the gravity used for base density: the entered G for methods 1, 3 and 4, and for
        /// method 2 the gravity built from the composition.
        /// </summary>
        private double Calc_G()
        {
            var SelectedOption = GetOptionGroup("Method").Options.Where(o => o.BoolValue).FirstOrDefault();
            double GavMethod = 0;
            double MethaneCalc = 0;
            // The weighted sum is built for every method but used only by M2; pure methane gives
            // 1.0 × 0.554 = 0.554 from row 0, column 2.
            for (int i = 0; i < (Composition().Length); i++) { MethaneCalc += Calc_NormalizedComponents()[i] * PcTc(2)[i]; }
            switch (SelectedOption.Id)
            {
                case "M1":
                    GavMethod = (double)GetInput("G").InputUnit;
                    break;
                case "M2":
                    GavMethod = MethaneCalc;
                    break;
                case "M3":
                    GavMethod = (double)GetInput("G").InputUnit;
                    break;
                case "M4":
                    GavMethod = (double)GetInput("G").InputUnit;
                    break;
                default:
                    GavMethod = 0;
                    break;
            }
            return GavMethod;
        }


        /// <summary>
        /// Chooses the formula pair for the selected method and returns Ft and Fp; every input is
        /// read first, even those the chosen method ignores.
        /// </summary>
        private double[] FpFt()
        {
            //OUTPUT {"Ft", "Fp"}
            double g = (double)GetInput("G").InputUnit;
            double xC = (double)GetInput("Xc").InputUnit;
            double xN = (double)GetInput("Xn").InputUnit;
            double xM = (double)GetInput("Xm").InputUnit;
            double CV = (double)GetInput("CV").InputUnit;
            double[] PCs = PcTc(0);
            double[] TCs = PcTc(1);
            double[] Xs = Composition();
            var SelectedOption = GetOptionGroup("Method").Options.Where(o => o.BoolValue).FirstOrDefault();
            double Fp = 0;
            double Ft = 0;
            switch (SelectedOption.Id)
            {
                case "M1":
                    Fp = Calc_Fp1(g,xC,xN);
                    Ft = Calc_Ft1(g,xC,xN);
                    break;
                case "M2":
                    // The normalised composition values are passed here, so the weighted sums in
                    // Calc_Fp2/Calc_Ft2 use fractions that total 1 whatever total was entered.
                    Fp = Calc_Fp2(PCs, Calc_NormalizedComponents());
                    Ft = Calc_Ft2(TCs, Calc_NormalizedComponents());
                    break;
                case "M3":
                    Fp = Calc_Fp3(g,xC,xN,xM);
                    Ft = Calc_Ft3(g,xC,xN,xM);
                    break;
                case "M4":
                    Fp = Calc_Fp4(CV,xC,xN);
                    Ft = Calc_Ft4(CV, xC, xN);
                    break;
                default:
                    Fp = 0;
                    Ft = 0;
                    break;
            }
            // The order is Ft then Fp, which the index choices in InitIntermediates rely on.
            return new double[] { Ft,Fp };
        }

        /// <summary>
        /// Ft and Fp are taken from the registered intermediates rather than from FpFt directly, so
        /// this step depends on the "Ft" and "Fp" ids.
        /// </summary>
        private double[,] Func1Output()
        {
            double t = (double) GetInput("T").InputUnit;
            double p = (double)GetInput("p").InputUnit;
            double fT = (double)GetIntermediate("Ft").OutputUnit;
            double fP = (double)GetIntermediate("Fp").OutputUnit;
            return Func_1(t,p,fT,fP);                
        }

        /// <summary>
        /// Reads tau, pi, Y and U back through their intermediates, so Func_1 runs before Func_2 in
        /// the chain.
        /// </summary>
        private double[] Func2Output()
        {
            double tau = (double)GetIntermediate("tau").OutputUnit;
            double nPi = (double)GetIntermediate("pi").OutputUnit;
            double y = (double)GetIntermediate("Y").OutputUnit;
            double u = (double)GetIntermediate("U").OutputUnit;
            return Func_2(tau, nPi, y, u);
        }

        /// <summary>
        /// Flowing-to-base ratio p·Tb/(Pb·T) scaled by Fpv squared; for example, Fpv = 1, p = 2·Pb
        /// and T = Tb give VCF = 2.
        /// </summary>
        private double VCF()
        {
            double Fpv = (double)GetIntermediate("Fpv").OutputUnit;
            double p = (double)GetInput("p").InputUnit;
            double Tb = (double)GetInput("Tb").InputUnit;
            double Pb = (double)GetInput("Pb").InputUnit;
            double T = (double)GetInput("T").InputUnit;
            return Math.Pow(Fpv, 2) * ((p * Tb) / (Pb * T));
        }

        //Fp and Ft
        private double Calc_Fp1(double g, double xC, double xN)    //Method 1
        {
            // With g = 0.6 and no carbon dioxide or nitrogen, the denominator is 160.8 − 4.332 =
            // 156.468, so Fp ≈ 1.00002.
            double x = 100 * xC - 39.2 * xN;
            return 156.47 / (160.8-7.22 * g + x);
        }

        private double Calc_Ft1(double g, double xC, double xN)
        {
            // With g = 0.6 and no carbon dioxide or nitrogen, the denominator is 99.15 + 127.14 =
            // 226.29, so Ft = 1.0 exactly.
            double x = 100 * xC + 168.1 * xN; 
            return 226.29 / (99.15 + 211.9 * g - x);
        }

        /// <summary>
        /// Divides by the mole-fraction weighted sum of column 0; pure methane gives 671.4 / 673 ≈
        /// 0.9976.
        /// </summary>
        public double Calc_Fp2(double[] pC, double[] x)  //Method 2
        {
            int len = x.Length;
            double tot = 0;
            double[] pCF = new double[len];
            for (int i = 0; i < len; i++)
            {
                pCF[i] = x[i] * pC[i];
                tot += pCF[i];
            }
            return 671.4 / tot;
        }
        
        /// <summary>
        /// Divides by the mole-fraction weighted sum of column 1; pure methane gives 359.46 / 344 ≈
        /// 1.0449.
        /// </summary>
        public double Calc_Ft2(double[] tC, double[] x)
        {
            int len = x.Length;
            double tot = 0;
            double[] tCF = new double[len];
            for (int i = 0; i < len; i++)
            {
                tCF[i] = x[i] * tC[i];
                tot += tCF[i];
            }
            return 359.46 / tot;
        }

        public double Calc_Fp3(double g, double xC, double xN, double xM) //Method 3
        {
            double fp3 = 891.11 - 172.56 * g + 443.04 * xC - 232.23 * xN - 122.52 * xM;
            return 671.4 / fp3;
        }

        public double Calc_Ft3(double g, double xC, double xN, double xM)
        {
            // Subtracting the bracket gives 327.77 + 214.82·g − 144.12·xC − 319.52·xN − 102.78·xM.
            double ft3 = 327.77 - (-214.82 * g + 144.12 * xC + 319.52 * xN + 102.78 * xM);
            return 359.46 / ft3;
        }

        public double Calc_Fp4(double cV, double xC, double xN) //Method 4
        {
            // The heating value is divided by this constant before it enters the linear form;
            // Calc_Ft4 applies the same scaling.
            double x = cV / 37244.49;
            double fp4 = 693.0 - 0.02029 * x + 379.0 * xC - 201.0 * xN;
            return 671.4 / fp4;
        }

        public double Calc_Ft4(double cV, double xC, double xN)
        {
            double x = cV / 37244.49;
            double ft4 = 124.7 + 0.2203 * x + 384.99 * xC + 91.11 * xN;
            return 359.46 / ft4;
        }

        /// <summary>
        /// Turns T and p into the adjusted reduced temperature tau and reduced pressure pi, plus
        /// the two correction terms Y and U that Calc_E applies in the high-pressure regions.
        /// </summary>
        public double[,] Func_1(double t, double p, double fT, double fP) //Methods for the supercompressibility
        {
                // The expression K × 1.8 − 459.67 converts kelvin to °F, so t is taken as kelvin;
                // for example, 288.15 K gives 59 °F.
                double F = (t * 1.8) - 459.67; //Fahrenheit
                // Subtracting 101325 Pa and dividing by Pa per psi treats p as absolute pascals
                // and yields psig; 101325 Pa gives 0.
                double psi = (p - 101325) / 6894.757293168361; //psi
                // Scales the absolute Fahrenheit temperature by Ft; with fT = 1, 59 °F stays 59
                // °F.
                double Tf = (F + 460) * fT - 460; //adjusted temperature
                double Pf = psi * fP; //adjusted pressure
                // Continuing the example, tau = 519 / 500 = 1.038 and, at 0 psig, pi = 14.7 / 1000
                // = 0.0147.
                double tau = (Tf + 460) / 500;
                double nPi = ((Pf + 14.7) / 1000);
                // y, u, w and z are quartics in tau that yAll combines as a quartic in (pi − 2),
                // so yAll, like uAll, is 0 at pi = 2 and grows only above that pressure.
                double y = 1.7172 - 2.33123 * tau - 1.56796 * Math.Pow(tau, 2) + 3.47644 * Math.Pow(tau, 3) - 1.28603 * Math.Pow(tau, 4);
                double u = 0.016299 - 0.028094 * tau + 0.48782 * Math.Pow(tau, 2) - 0.728221 * Math.Pow(tau, 3) + 0.27839 * Math.Pow(tau, 4);
                double w = -0.35978 + 0.51419 * tau + 0.16453 * Math.Pow(tau, 2) - 0.52216 * Math.Pow(tau, 3) + 0.19687 * Math.Pow(tau, 4);
                double z = 0.075255 - 0.10573 * tau - 0.058598 * Math.Pow(tau, 2) + 0.14416 * Math.Pow(tau, 3) - 0.054533 * Math.Pow(tau, 4);
                double yAll = y * (nPi - 2) + u * Math.Pow(nPi - 2, 2) + w * Math.Pow(nPi - 2, 3) + z * Math.Pow(nPi - 2, 4);
                double uAll = Math.Pow(tau - 1.32, 2) * (nPi - 2) * (3 - 1.483 * (nPi - 2) - 0.1 * Math.Pow(nPi - 2, 2) + 0.0833 * Math.Pow(nPi - 2, 3));
                double[,] Output = new double[,]{{tau,yAll},{nPi,uAll}};
                return Output;
        }

        /// <summary>
        /// Computes all eight regional formulas and then keeps the one whose tau/pi range holds the
        /// point.
        /// </summary>
        public double Calc_E(double tau, double nPie, double y, double u) //To work out which region applies and it produces E for the calculation of the supercompressibility factor
        {
            double E = 0;
            double E111 = 0;
            double E211 = 0;
            double E212 = 0;
            double E221 = 0;
            double E321 = 0;
            double E322 = 0;
            double E421 = 0;
            double E422 = 0;

            double pie23 = Math.Pow(nPie, 2.3);
            double pie2 = Math.Pow(nPie, 2);
            double pie23P = Math.Pow(2, 2.3);
            // The square root is NaN for tau below 1.09, but t1 only feeds E111, E421 and E422,
            // which are only selected when tau is at least 1.09.
            double t1 = Math.Pow((tau - 1.09), 0.5);
            double t2 = 1.09 - tau;
            double t22 = Math.Pow(1.09 - tau, 2);
            double t23 = Math.Pow(1.09 - tau, 3);
            double t24 = Math.Pow(1.09 - tau, 4);
            double t26 = Math.Pow(1.09 - tau, 6);
            double t1minus = Math.Exp(-20 * (tau - 1.09));
            double t2minus = Math.Exp(-20 * (t2));
            // The exponent term depends on tau; power2 is the same expression with the tau part
            // left out.
            double power = 1.69 * Math.Pow(2, (1.25 + 80 * Math.Pow(0.88 - tau, 2)));
            double power2 = 1.69 * Math.Pow(2, 1.25);
            double z5 = 0.00075 * pie23 * t1minus;
            double z5S = 0.0011 * t1;
            double squaredz51 = Math.Pow(2.17 + 1.4 * t1 - nPie, 2);
            E111 = 1 - z5 - z5S * (pie2 * squaredz51);
            E211 = 1 - 0.00075 * pie23 * (2 - t2minus) - 1.317* t24 * nPie* (1.69 - pie2);
            E212 = 1 - 0.00075 * pie23 * (2 - t2minus) + 0.455 * (200 * t26 - 0.03249 * t2 + 2.0167 * t22 - 18.028 * t23 + 42.844 * t24) * (nPie - 1.3) * (power2 - pie2);
            E221 = 1 - 0.00075 * pie23 * (2 - t2minus) + 0.455 * (200 * t26 - 0.03249 * t2 + 2.0167 * t22 - 18.028 * t23 + 42.844 * t24) * (nPie - 1.3) * (power - pie2);
            // E321 to E422 use pi fixed at 2 (pie23P and 2 squared) and then subtract the Y term,
            // and U as well for E422, to carry the value above pi = 2.
            E321 = 1 - 0.00075 * pie23P * (2 - t2minus) + 0.455 * (200 * t26 - 0.03249 * t2 + 2.0167 * t22 - 18.028 * t23 + 42.844 * t24) * 0.7 * (power - Math.Pow(2, 2)) - y;
            E322 = 1 - 0.00075 * pie23P * (2 - t2minus) + 0.455 * (200 * t26 - 0.03249 * t2 + 2.0167 * t22 - 18.028 * t23 + 42.844 * t24) * 0.7 * (power2 - Math.Pow(2, 2)) - y;
            E421 = 1 - 0.00075 * (pie23P * t1minus) - 0.0011 * t1 * Math.Pow(2, 2) * Math.Pow((2.17 + 1.4 * t1 - 2), 2) - y;
            E422 = 1 - 0.00075 * (pie23P * t1minus) - 0.0011 * t1 * Math.Pow(2, 2) * Math.Pow((2.17 + 1.4 * t1 - 2), 2) - y - u;
            // The tests run in order, and a later match overwrites an earlier one; at tau = 1.32
            // with pi from 2 to 5 both E421 and E422 match and E422 wins. A point matching no
            // range, such as pi above 5, leaves E at 0.
            if ((1.09 <= tau) && (tau <= 1.4) && ( 0 <= nPie) && (nPie < 2)) { E = E111; }
            if ((0.84 <= tau) && (tau < 1.09) && (0 <= nPie) && (nPie < 1.3)) { E = E211; }
            if ((0.88 <= tau) && ( tau < 1.09) && (1.3 <= nPie) && (nPie < 2)) { E = E212; }
            if ((0.84 < tau) && (tau < 0.88 ) && (1.3 < nPie) && (nPie < 2)) { E = E221; }
            if ((0.84 <= tau) && (tau < 0.88) && (2 <= nPie) && (nPie <= 5)) { E = E321; }
            if ((0.88 <= tau) && (tau < 1.09) && (2 <= nPie) && (nPie <= 5)) { E = E322; }
            if ((1.09 <= tau) && (tau <= 1.32) && (2 <= nPie) && (nPie <= 5)) { E = E421; }
            if ((1.32 <= tau) && (tau <= 1.4) && (2 <= nPie) && (nPie <= 5)) { E = E422; }
            return E;

        }

        /// <summary>
        /// Builds K1 to K6 from tau, pi and E, then returns Fpv, the tau-only value z, the
        /// cube-root based value z2, and E.
        /// </summary>
        public double[] Func_2(double tau, double nPie, double y, double u) //Supercompressibility calculations
        {
            double oneThird = 1.0 / 3.0;

            double t1 = Math.Pow(tau, -1);
            double t2 = Math.Pow(tau, -2);
            double t3 = Math.Pow(tau, -3);
            double t4 = Math.Pow(tau, -4);
            double t5 = Math.Pow(tau, -5);
            double K1 = 0.0330378 * t2 - 0.0221323 * t3 + 0.0161353 * t5;
            double K2 = (0.265827 * t2 + 0.0457697 * t4 - 0.133185 * t1) / K1;
            // K3 and K5 divide by powers of pi, and pi falls to 0 only at −14.7 psig.
            double K3 = (3 - (K1 * Math.Pow(K2, 2))) / (9 * K1 * Math.Pow(nPie, 2));
            double K4 = Calc_E(tau, nPie, y, u);
            double K5 = ((9 * K2 - 2 * K1 * Math.Pow(K2, 3)) / (54 * K1 * Math.Pow(nPie, 3))) - (K4 / (2 * K1 * Math.Pow(nPie, 2)));
            // Math.Pow with a fractional exponent returns NaN for a negative base, so K6 is a real
            // number only when K5 + √(K5² + K3³) is not negative.
            double K6 = Math.Pow(K5 + Math.Sqrt(Math.Pow(K5, 2) + Math.Pow(K3, 3)), oneThird);
            // z depends only on tau and is exposed as Zbase.
            double z = Math.Pow(1 + 0.00132 / Math.Pow(tau, 3.25), -2);
            double z2 = 1 / (K3 / K6 - K6 + K2 / (3 * nPie));
            // The value named zline is returned first and is exposed as Fpv, not as Zline; z2 is
            // the one exposed as Zline.
            double zline = Math.Sqrt(z / z2); //flowing compressibility
            return new double[] { zline,z, z2, K4 };
        }
    }    
}
