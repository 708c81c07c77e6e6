/*
 * Computes a compensated flow rate for mass, volume or energy. It takes an uncompensated flow,
 * either entered directly or placed as a fraction between a lower and upper range value, and
 * multiplies it by a scale factor, the ratio C1/C2 and a compensation term. Cterm builds that term
 * from ratios of measured to design values, picks the one for the selected calculation method, and
 * takes the square root only for square-root input. The Init overrides register inputs,
 * intermediates and outputs by symbol and tie them to options with Activates. The private
 * evaluators then read them back by those same symbols, so a renamed symbol must be changed
 * everywhere it appears.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C195 : Calculation
    {
        public const string CalcTitle = "AP09-600 - Flow Rate Calculation (Compensation Method)";
        public const string CalcCRef = "C195";
        public const string CalcFRef = "F052";
        public const string CalcKRef = "K195";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "02/12/2013";

        public C195()
            : base()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // Parsing with a fixed en-GB culture reads the day-first constant the same way on
            // every machine, where the current culture could swap day and month or reject the
            // string.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            // Only the PV group is subscribed to Group_PropertyChanged, so the calculation method
            // is re-checked when the primary variable changes, not when the input or method groups
            // change.
            OptionGroup pvGroup = this.AddOptionGroup(OptionGroupType.Radio, "PV", "Primary variable", true);
            pvGroup.AddOption("Mass", true, true);
            pvGroup.AddOption("Volume", false, true);
            pvGroup.AddOption("Energy", false, true);
            pvGroup.PropertyChanged += Group_PropertyChanged;

            OptionGroup inGroup = this.AddOptionGroup(OptionGroupType.Radio, "Input", "Input method", true);
            inGroup.AddOption("Lin", true, true, "Linear value");
            inGroup.AddOption("PerLin", false, true, "% Linear");
            inGroup.AddOption("Square", false, true, "% Square root");

            // CompTermIntermediate maps these options by name, A to E, onto indexes 0 to 4 of the
            // Cterm result.
            OptionGroup calcmGroup = this.AddOptionGroup(OptionGroupType.Radio, "CalcMeth", "Calculation method", true);
            calcmGroup.AddOption("A", true, false, "A: Liquids");
            calcmGroup.AddOption("B", false, false, "B: Gasses and vapours");
            calcmGroup.AddOption("C", false, false, "C: Gasses and vapours with specific gravity");
            calcmGroup.AddOption("D", false, false, "D: Volumetric flow of gasses and vapours");
            calcmGroup.AddOption("E", false, false, "E: Steam");
        }

        private void Group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If no calculation method is selected, this falls back to the first option, A. A is
            // the only method that all three PV options activate, so the fallback fits whichever
            // PV is chosen. The Count check guards the index on an empty group.
            if (this.GetOptionGroup("CalcMeth").Options.Where(x => x.BoolValue).Count() == 0 && this.GetOptionGroup("CalcMeth").Options.Count > 0)
                this.GetOptionGroup("CalcMeth").Options[0].Value = true;
        }

        protected override void InitInputs()
        {
            // C2 is the divisor of C1/C2 in CompensatedOutput. Left at its zero default, the
            // result becomes NaN or infinite under double arithmetic.
            this.AddInput("Inputs", "C", "Scale factor", 0d, true, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "C1", "Correction constant C1", 0d, true, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "C2", "Correction constant C2", 0d, true, new UTFactor(), FactorUnits.Decimal);

             //Input for PV1 calculation
            this.AddInput("Inputs", "Fmass", "Uncompensated flow input", 0d, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddInput("Inputs", "Fvol", "Uncompensated flow input", 0d, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddInput("Inputs", "Fenergy", "Uncompensated flow input", 0d, false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
      
            // Fr serves both % Linear and % Square root; Calc_F uses it, or its square root, as a
            // multiplier of the span URV - LRV.
            this.AddInput("Inputs", "Fr", "Uncompensated input", 0d, false, new UTFactor(), FactorUnits.PerCent);

            // Each PV has its own range pair, and CompensatedOutput chooses the pair by the same
            // PV test it uses for the flow input.
            this.AddInput("Inputs", "URVm", "Upper range value", 0d, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddInput("Inputs", "LRVm", "Lower range value", 0d, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddInput("Inputs", "URVv", "Upper range value", 0d, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddInput("Inputs", "LRVv", "Lower range value", 0d, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddInput("Inputs", "URVe", "Upper range value", 0d, false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
            this.AddInput("Inputs", "LRVe", "Lower range value", 0d, false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);

            //Inputs for input constants 
            this.AddInput("Inputs", "T", "Temperature", 0d, false, new UTTemperature(), TemperatureUnits.Kelvin);
            this.AddInput("Inputs", "RT", "Design temperature", 0d, false, new UTTemperature(), TemperatureUnits.Kelvin);
            this.AddInput("Inputs", "P", "Pressure", 0d, false, new UTPressure(), PressureUnits.psia);
            this.AddInput("Inputs", "RP", "Design pressure", 0d, false, new UTPressure(), PressureUnits.psia);
            this.AddInput("Inputs", "G", "Specific gravity", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "RG", "Design specific gravity", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "X", "Steam compressibility", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "RX", "Design steam compressibility", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "Q", "Steam quality factor", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("Inputs", "RQ", "Design steam quality factor", 0d, false, new UTFactor(), FactorUnits.Decimal);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // CompensatedOutput reads this intermediate's OutputUnit instead of calling
            // CompTermIntermediate, so the output uses the same value the intermediate shows.
            this.AddIntermediate("Compensation term", "COMPTERM", () => CompTermIntermediate(), true, new UTScalar(), ScalarUnits.Scalar);
            // Each lambda calls CompensatedOutput and takes element 1, the uncompensated flow,
            // while the outputs take element 0, so the whole computation runs again for every
            // value requested.
            this.AddIntermediate("Uncompensated flow input", "UncompMass", "F", () => CompensatedOutput()[1], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddIntermediate("Uncompensated flow input", "UncompVol", "F", () => CompensatedOutput()[1], false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddIntermediate("Uncompensated flow input", "UncompEnergy", "F", () => CompensatedOutput()[1], false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
        }

        protected override void InitOutputs()
        {
            this.AddOutput("Compensated flow rate", "CompMass", "PVCALC", () => CompensatedOutput()[0], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddOutput("Compensated flow rate", "CompVol", "PVCALC", () => CompensatedOutput()[0], false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddOutput("Compensated flow rate", "CompEnergy", "PVCALC", () => CompensatedOutput()[0], false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
        }

        protected override void InitActivations()
        {
            //activates Input for PV1 calculation
            Option massG = this.GetOptionGroup("PV").GetOption("Mass");
            // Mass offers every method except D, Volume offers only A and D, and Energy offers all
            // five.
            massG.Activates(this.GetOptionGroup("CalcMeth").GetOption("A"));
            massG.Activates(this.GetOptionGroup("CalcMeth").GetOption("B"));
            massG.Activates(this.GetOptionGroup("CalcMeth").GetOption("C"));
            massG.Activates(this.GetOptionGroup("CalcMeth").GetOption("E"));

            massG.Activates(this.GetInput("URVm"));
            massG.Activates(this.GetInput("LRVm"));

            // Direct flow entry is tied to the Lin input option as well as the PV option, while Fr
            // is tied to PerLin and Square below, so each input method has its own source of flow.
            massG.Activates(this.GetInput("Fmass"), this.GetOptionGroup("Input").GetOption("Lin"));
            massG.Activates(this.GetIntermediate("UncompMass"));
            massG.Activates(this.GetOutput("CompMass"));

            Option volG = this.GetOptionGroup("PV").GetOption("Volume");
            volG.Activates(this.GetOptionGroup("CalcMeth").GetOption("A"));
            volG.Activates(this.GetOptionGroup("CalcMeth").GetOption("D"));

            volG.Activates(this.GetInput("URVv"));
            volG.Activates(this.GetInput("LRVv"));

            volG.Activates(this.GetInput("Fvol"), this.GetOptionGroup("Input").GetOption("Lin"));
            volG.Activates(this.GetIntermediate("UncompVol"));
            volG.Activates(this.GetOutput("CompVol"));

            Option enG = this.GetOptionGroup("PV").GetOption("Energy");
            enG.Activates(this.GetOptionGroup("CalcMeth").GetOption("A"));
            enG.Activates(this.GetOptionGroup("CalcMeth").GetOption("B"));
            enG.Activates(this.GetOptionGroup("CalcMeth").GetOption("C"));
            enG.Activates(this.GetOptionGroup("CalcMeth").GetOption("D"));
            enG.Activates(this.GetOptionGroup("CalcMeth").GetOption("E"));

            enG.Activates(this.GetInput("URVe"));
            enG.Activates(this.GetInput("LRVe"));

            enG.Activates(this.GetInput("Fenergy"), this.GetOptionGroup("Input").GetOption("Lin"));
            enG.Activates(this.GetIntermediate("UncompEnergy"));
            enG.Activates(this.GetOutput("CompEnergy"));

            this.GetOptionGroup("Input").GetOption("PerLin").Activates(this.GetInput("Fr"));
            this.GetOptionGroup("Input").GetOption("Square").Activates(this.GetInput("Fr"));


            //activates Input for input constants 
            Option CMA = this.GetOptionGroup("CalcMeth").GetOption("A");
            // Each method activates the inputs its Cterm formula uses. Cterm still computes all
            // five results from every input, and a NaN in an unused result does not reach the
            // selected one.
            CMA.Activates(this.GetInput("G"));
            CMA.Activates(this.GetInput("RG"));

            Option CMB = this.GetOptionGroup("CalcMeth").GetOption("B");
            CMB.Activates(this.GetInput("T"));
            CMB.Activates(this.GetInput("RT"));
            CMB.Activates(this.GetInput("P"));
            CMB.Activates(this.GetInput("RP"));

            Option CMC = this.GetOptionGroup("CalcMeth").GetOption("C");
            CMC.Activates(this.GetInput("T"));
            CMC.Activates(this.GetInput("RT"));
            CMC.Activates(this.GetInput("P"));
            CMC.Activates(this.GetInput("RP"));
            CMC.Activates(this.GetInput("G"));
            CMC.Activates(this.GetInput("RG"));

            Option CMD = this.GetOptionGroup("CalcMeth").GetOption("D");
            CMD.Activates(this.GetInput("T"));
            CMD.Activates(this.GetInput("RT"));
            CMD.Activates(this.GetInput("P"));
            CMD.Activates(this.GetInput("RP"));
            CMD.Activates(this.GetInput("G"));
            CMD.Activates(this.GetInput("RG"));

            Option CME = this.GetOptionGroup("CalcMeth").GetOption("E");
            CME.Activates(this.GetInput("T"));
            CME.Activates(this.GetInput("RT"));
            CME.Activates(this.GetInput("P"));
            CME.Activates(this.GetInput("RP"));
            CME.Activates(this.GetInput("X"));
            CME.Activates(this.GetInput("RX"));
            CME.Activates(this.GetInput("Q"));
            CME.Activates(this.GetInput("RQ"));
                        
        }

        #region calculation functions

        /// <summary>
        /// Places Fr within the range LRV to URV: linearly for method 1, and through the square
        /// root of Fr for any other value. For Fr = 0.25, LRV = 20 and URV = 100, method 1 gives
        /// 0.25 * 80 + 20 = 40 and method 2 gives 0.5 * 80 + 20 = 60. A negative Fr under the
        /// square root yields NaN.
        /// </summary>
        public static double Calc_F(double Fr, double URV, double LRV, int inputMethod)
        {       
            double res;
            if (inputMethod == 1)
                res = Fr * (URV - LRV) + LRV;
            else
                res = Math.Sqrt(Fr) * (URV - LRV) + LRV;
            return res;
        }



        /// <param name="G">Specific gravity</param>
        /// <param name="RG">Design specific gravity</param>
        /// <param name="P">Pressure</param>
        /// <param name="RP">Design pressure</param>
        /// <param name="T">Temperature</param>
        /// <param name="RT">Design temperature</param>
        /// <param name="X">Steam compressibility</param>
        /// <param name="RX">Design steam compressibility</param>
        /// <param name="Q">Steam quality factor</param>
        /// <param name="RQ">Design steam quality factor</param>
        /// <param name="inputMethod">0 - Linear, 1 - % Linear, 2 - % Sqrt</param>
        /// <returns> double array res
        /// res[0] - A: Liquids
        /// res[1] - B: Gasses and vapours
        /// res[2] - C: Gasses and vapours with specific gravity
        /// res[3] - D: Volumetric flow of gasses and vapours
        /// res[4] - E: Steam
        /// </returns>
        public static double[] Cterm(double G, double RG, double P, double RP, double T, double RT, double X, double RX, double Q, double RQ, int inputMethod)
        {
            double resultA, resultB, resultC, resultD, resultE;
            // Only method 2 takes square roots; 0 and 1 share the plain ratios. With P = 30, RP =
            // 15 and T = RT = 300, resultB is 2 for the plain ratios and about 1.414 under method
            // 2.
            if (inputMethod == 2)
            {
                resultA = Math.Sqrt(G / RG);
                resultB = Math.Sqrt((P / RP) * (RT / T));
                resultC = Math.Sqrt((P / RP) * (RT / T) * (G / RG));
                // D uses RG/G where C uses G/RG, and E inverts the quality ratio as RQ/Q. A zero
                // in any denominator gives infinity or NaN in that entry.
                resultD = Math.Sqrt((P / RP) * (RT / T) * (RG / G));
                resultE = Math.Sqrt((P / RP) * (RT / T) * (X / RX) * (RQ / Q));
            }
            else
            {
                resultA = G / RG;
                resultB = (P / RP) * (RT / T);
                resultC = (P / RP) * (RT / T) * (G / RG);
                resultD = (P / RP) * (RT / T) * (RG / G);
                resultE = (P / RP) * (RT / T) * (X / RX) * (RQ / Q);
            }

            return new double[] { resultA, resultB, resultC, resultD, resultE };
        }

        #endregion


        #region Intermediates & outputs

        /// <summary>
        /// Reads all ten property inputs whether or not the chosen method activates them, and lets
        /// Cterm compute every variant before indexing one.
        /// </summary>
        private double CompTermIntermediate()
        {
            double G = (double)this.GetInput("G").InputUnit;
            double RG = (double)this.GetInput("RG").InputUnit;
            double P = (double)this.GetInput("P").InputUnit;
            double RP = (double)this.GetInput("RP").InputUnit;
            double T = (double)this.GetInput("T").InputUnit;
            double RT = (double)this.GetInput("RT").InputUnit;
            double X = (double)this.GetInput("X").InputUnit;
            double RX = (double)this.GetInput("RX").InputUnit;
            double Q = (double)this.GetInput("Q").InputUnit;
            double RQ = (double)this.GetInput("RQ").InputUnit;
           
            int inptM;
            // Linear maps to 0, which Cterm treats the same as % Linear. Any state with neither
            // Lin nor PerLin set falls through to 2.
            if (this.GetOptionGroup("Input").GetOption("Lin").BoolValue)
                inptM = 0;
            else if (this.GetOptionGroup("Input").GetOption("PerLin").BoolValue)
                inptM = 1;
            else
                inptM = 2;

            int calcM;
            // As with the input method, a state with none of A to D set falls through to E (index
            // 4).
            if (this.GetOptionGroup("CalcMeth").GetOption("A").BoolValue)
                calcM = 0;
            else if (this.GetOptionGroup("CalcMeth").GetOption("B").BoolValue)
                calcM = 1;
            else if (this.GetOptionGroup("CalcMeth").GetOption("C").BoolValue)
                calcM = 2;
            else if (this.GetOptionGroup("CalcMeth").GetOption("D").BoolValue)
                calcM = 3;
            else
                calcM = 4;

            return Cterm(G, RG, P, RP, T, RT, X, RX, Q, RQ, inptM)[calcM];
        }


        /// <summary>
        /// Returns the compensated flow in element 0 and the uncompensated flow in element 1, which
        /// the outputs and intermediates read by index.
        /// </summary>
        private double[] CompensatedOutput()
        {
            double val_F, newFr, URV, LRV, C, C1, C2, CTERM, result;

            // With Linear input, the flow is taken as entered, and the range values and Fr are
            // ignored.
            if (this.GetOptionGroup("Input").GetOption("Lin").BoolValue)
            {
                if (this.GetOptionGroup("PV").GetOption("Mass").BoolValue)
                    val_F = (double)this.GetInput("Fmass").InputUnit;
                else if (this.GetOptionGroup("PV").GetOption("Volume").BoolValue)
                    val_F = (double)this.GetInput("Fvol").InputUnit;
                else
                    val_F = (double)this.GetInput("Fenergy").InputUnit;
            }
            else
            {
                newFr = (double)this.GetInput("Fr").InputUnit;

                // Only PerLin and Square reach this branch, so anything other than PerLin is
                // treated as square root (2).
                int inptM;
                if (this.GetOptionGroup("Input").GetOption("PerLin").BoolValue)
                    inptM = 1;
                else
                    inptM = 2;

                if (this.GetOptionGroup("PV").GetOption("Mass").BoolValue)
                {
                    URV = (double)this.GetInput("URVm").InputUnit;
                    LRV = (double)this.GetInput("LRVm").InputUnit;
                }
                else if (this.GetOptionGroup("PV").GetOption("Volume").BoolValue)
                {
                    URV = (double)this.GetInput("URVv").InputUnit;
                    LRV = (double)this.GetInput("LRVv").InputUnit;
                }
                else
                {
                    URV = (double)this.GetInput("URVe").InputUnit;
                    LRV = (double)this.GetInput("LRVe").InputUnit;
                }

                val_F = Calc_F(newFr, URV, LRV, inptM);
            }

            C = (double)this.GetInput("C").InputUnit;
            C1 = (double)this.GetInput("C1").InputUnit;
            C2 = (double)this.GetInput("C2").InputUnit;
            // Depends on COMPTERM being evaluated from the same current inputs and options.
            CTERM = (double)this.GetIntermediate("COMPTERM").OutputUnit;

            // With C = 1, C1 = 2, C2 = 4, CTERM about 1.414 and val_F = 60, the result is 1 * 0.5
            // * 1.414 * 60, about 42.4.
            result = C * (C1 / C2) * CTERM * val_F;

            return new double[] { result, val_F };
        }
        #endregion Intermediates & outputs
    }



}
