/*
 * Computes volume correction factors, standard volumes, densities in vacuo and in air, and weights
 * for a set of aromatic products and cyclohexane, at a standard temperature of 15°C, 20°C or 60°F.
 * Option groups pick the product, standard temperature, purity and rounding. GetCommonParameters
 * turns those choices into integer indices that address the coefficient tables. Each output is a
 * lambda that recomputes on demand. Density outputs call CalculateStandardDensity, which uses a
 * table value for pure listed products and the user's density otherwise. All other outputs call
 * CalculateOutputs, which passes that density, the temperature and the volume to Calc (60°F) or
 * Calc_Met (15°C and 20°C).
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
   /// <summary>
   /// Calculation with no cached results: every output value is rebuilt from the current options
   /// and inputs each time it is requested.
   /// </summary>
   public class C301 : Calculation
   {
      public const string CalcTitle = "ASTM D1555 - Volume and Weight of Industrial Aromatics and Cyclohexane";
      public const string CalcCRef = "C301";
      public const string CalcFRef = "F101";
      public const string CalcKRef = "K236";
      public const int CalcRevision = 1;
      /// <summary>
      /// Parsed in the constructor with the en-GB culture, so this constant is read day-first.
      /// </summary>
      public const string CalcLastModified = "26/02/2015";

      /// <summary>
      /// Rows follow the product index 0 to 8 set in GetCommonParameters (Benzene through
      /// p-Xylene). Only column 3 is read, by Calc_Pvac for the 60°F density. There are only nine
      /// rows, so indices 9 to 11 must never reach this table.
      /// </summary>
      private double[,] Tab1 = new double[,]
      {
         { 42.0, 176.2, 0.88373, 7.3751, 7.3662 },
         { -140.9, 306.3, 0.86538, 7.2219, 7.213 },
         { 43.8, 177.3, 0.78265, 6.5315, 6.5225 },
         { -139.0, 277.1, 0.87077, 7.2669, 7.258 },
         { -23.1, 293.4, 0.90979, 7.5926, 7.5837 },
         { -139.0, 231.1, 0.87096, 7.2685, 7.2596 },
         { -54.2, 282.4, 0.86784, 7.2425, 7.2336 },
         { -13.3, 291.9, 0.8634, 7.3723, 7.3634 },
         { 55.9, 281.0, 0.86456, 7.2151, 7.2062 }
      };

      /// <summary>
      /// Same nine-row product order as Tab1. Calc_Pvac reads column 2 for the 15°C standard and
      /// column 4 for the 20°C standard.
      /// </summary>
      private double[,] Tab1M = new double[,]
      {
         { 5.6, 80.1, 0.88431, 0.88324, 0.87908, 0.87801 },
         { -96.1, 152.4, 0.86586, 0.86479, 0.8616, 0.86053 },
         { 6.6, 80.7, 0.78317, 0.78206, 0.77849, 0.77741 },
         { -95.0, 136.2, 0.87126, 0.87019, 0.86685, 0.86578 },
         { -30.6, 145.2, 0.91028, 0.90922, 0.90586, 0.9048 },
         { -95.0, 110.6, 0.87147, 0.8704, 0.86686, 0.86579 },
         { -47.9, 139.1, 0.86831, 0.86724, 0.86408, 0.86301 },
         { -25.2, 144.4, 0.88387, 0.8828, 0.87968, 0.87861 },
         { 13.3, 138.3, 0.86503, 0.86396, 0.86076, 0.85969 }
      };

      /// <summary>
      /// Twelve rows, one per product index 0 to 11. Columns 0 to 4 are the coefficients of a
      /// quartic in degrees Fahrenheit. Calc_Met divides by column 5 for a 15°C standard and by
      /// column 6 for 20°C.
      /// </summary>
      private double[,] Tab3 = new double[,]
      {
         { 1.038382492, -0.00062307, -2.8505e-07, 1.2692e-10, 0.0, 1.00066, 0.99474 },
         { 1.032401114, -0.00053445, -9.5067e-08, 3.6272e-11, 0.0, 1.00055, 0.99563 },
         { 1.039337296, -0.00064728, -1.4582e-07, 1.03538e-10, 0.0, 1.00066, 0.99468 },
         { 1.033346632, -0.00055243, 8.37035e-10, -1.2692e-09, 5.55061e-12, 1.00056, 0.9955 },
         { 1.032227515, -0.00053444, -4.4323e-08, 0.0, 0.0, 1.00054, 0.99568 },
         { 1.035323647, -0.00058887, 2.46508e-09, -7.2802e-12, 0.0, 1.00059, 0.99529 },
         { 1.031887514, -0.00052326, -1.3253e-07, -7.3596e-11, 0.0, 1.00054, 0.99567 },
         { 1.031436449, -0.00052302, -2.5217e-09, -2.1384e-10, 0.0, 1.00053, 0.99579 },
         { 1.032307, -0.00052815, -1.8416e-07, 1.89256e-10, 0.0, 1.00054, 0.9956 },
         { 1.031887514, -0.00052326, -1.3253e-07, -7.3596e-11, 0.0, 1.00054, 0.99567 },
         { 1.031118, -0.00051827, -3.5109e-09, -1.9836e-11, 0.0, 1.00052, 0.99585 },
         { 1.029099, -0.00048287, -3.7692e-08, 3.78575e-11, 0.0, 1.00049, 0.9961 }
      };

      #region Constructor

      public C301()
      {
         Title = CalcTitle;
         CRef = CalcCRef;
         FRef = CalcFRef;
         KRef = CalcKRef;
         Revision = CalcRevision;
         LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
      }

      #endregion

      #region Initialisation

      /// <summary>
      /// Initialize the Option Groups.
      /// </summary>
      protected override void InitOptionGroups()
      {
         // Benzene is the default. GetCommonParameters tests these option names, not their
         // positions, to build the product index.
         OptionGroup optionGroup = AddOptionGroup(OptionGroupType.Radio, "Com", "Product", true);
         optionGroup.AddOption("Benzene", true);
         optionGroup.AddOption("Cumene");
         optionGroup.AddOption("Cyclohexane");
         optionGroup.AddOption("Ethylbenzene");
         optionGroup.AddOption("Styrene");
         optionGroup.AddOption("Toluene");
         optionGroup.AddNamedOption("mXy", "m-Xylene");
         optionGroup.AddNamedOption("oXy", "o-Xylene");
         optionGroup.AddNamedOption("pXy", "p-Xylene");
         optionGroup.AddNamedOption("Mixed", "Mixed Xylenes");
         optionGroup.AddNamedOption("300Aro", "300-350°F Aromatics");
         optionGroup.AddNamedOption("350Aro", "350-400°F Aromatics");
         // The 15°C option is the default and maps to stdTemp 0; 20°C maps to 1 and 60°F to 2.
         OptionGroup optionGroup3 = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", true);
         optionGroup3.AddNamedOption("15", "15°C", true);
         optionGroup3.AddNamedOption("20", "20°C", false);
         optionGroup3.AddNamedOption("60", "60°F", false);
         // The Imp flag has effect only for the nine pure products, because GetCommonParameters
         // forces imp to 0 when com is 9 or more.
         AddOptionGroup(OptionGroupType.MultipleOption, "Purity", false).AddNamedOption("Imp", "Impure Products", false);
         OptionGroup optionGroup2 = AddOptionGroup(OptionGroupType.MultipleOption, "Rnd", "Rounding", true);
         optionGroup2.AddOption("Apply");
      }

      /// <summary>
      /// Initialise Calculation Inputs.
      /// </summary>
      protected override void InitInputs()
      {
         // Calc and Calc_Met convert T with 1.8*(t-273.15)+32, so the value read from T is handled
         // as kelvin.
         AddInput("Inputs", "T", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Kelvin);
         AddInput("Inputs", "V", "Volume", 0.0, true, new UTVolume(), VolumeUnits.m3);
         AddInput("Inputs", "Pvac15", "Density at 15°C in vacuo", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
         AddInput("Inputs", "Pvac20", "Density at 20°C in vacuo", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
         // The 60°F density is entered in pounds per US gallon, while the 15°C and 20°C densities
         // are entered in kg/m3.
         AddInput("Inputs", "Pvac60", "Density at 60°F in vacuo", 0.0, false, new UTDensity(), DensityUnits.lbperUSgallon);
      }

      /// <summary>
      /// Initialise Calculation Constants.
      /// </summary>
      protected override void InitConstants()
      {
      }

      /// <summary>
      /// Initialise Calculation Intermediate values.
      /// </summary>
      protected override void InitIntermediates()
      {
      }

      /// <summary>
      /// Initialise Calculation Outputs.
      /// </summary>
      protected override void InitOutputs()
      {
         // Each CalculateOutputs lambda reads one cell of its 2x3 result: [0,1] density in air,
         // [0,2] standard volume, [1,0] weight in vacuo, [1,1] weight in air, [1,2] VCF.
         AddOutput("Outputs", "pvac60", "Density at 60°F in vacuo", () => this.CalculateStandardDensity(), active: false, unit: new UTDensity(), units: DensityUnits.lbperUSgallon);
         AddOutput("Outputs", "VCF60", "VCF", () => this.CalculateOutputs()[1, 2], active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
         AddOutput("Outputs", "pair60", "Density at 60°F in air", () => this.CalculateOutputs()[0, 1], active: false, unit: new UTDensity(), units: DensityUnits.lbperUSgallon);
         AddOutput("Outputs", "vs60", "Volume at 60°F", () => this.CalculateOutputs()[0, 2], active: false, unit: new UTVolume(), units: VolumeUnits.galUS);
         AddOutput("Outputs", "wvac60", "Weight in vacuo", () => this.CalculateOutputs()[1, 0], active: false, unit: new UTMass(), units: MassUnits.lb);
         AddOutput("Outputs", "wair60", "Weight in air", () => this.CalculateOutputs()[1, 1], active: false, unit: new UTMass(), units: MassUnits.lb);
         // pvac15, pvac20 and pvac60 share one method, which reads the currently selected standard
         // temperature. Each therefore gives its named value when its own temperature option, the
         // one that activates it, is selected.
         AddOutput("Outputs", "pvac15", "Density at 15°C in vacuo", () => this.CalculateStandardDensity(), active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
         AddOutput("Outputs", "pvac20", "Density at 20°C in vacuo", () => this.CalculateStandardDensity(), active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
         AddOutput("Outputs", "VCF", "VCF", () => this.CalculateOutputs()[1, 2], active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
         AddOutput("Outputs", "pair15", "Density at 15°C in air", () => this.CalculateOutputs()[0, 1], active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
         AddOutput("Outputs", "pair20", "Density at 20°C in air", () => this.CalculateOutputs()[0, 1], active: false, unit: new UTDensity(), units: DensityUnits.Kgperm3);
         AddOutput("Outputs", "vs15", "Volume at 15°C", () => this.CalculateOutputs()[0, 2], active: false, unit: new UTVolume(), units: VolumeUnits.m3);
         AddOutput("Outputs", "vs20", "Volume at 20°C", () => this.CalculateOutputs()[0, 2], active: false, unit: new UTVolume(), units: VolumeUnits.m3);
         AddOutput("Outputs", "wvac", "Weight in vacuo", () => this.CalculateOutputs()[1, 0], active: false, unit: new UTMass(), units: MassUnits.Kg);
         AddOutput("Outputs", "wair", "Weight in air", () => this.CalculateOutputs()[1, 1], active: false, unit: new UTMass(), units: MassUnits.Kg);
      }

      /// <summary>
      /// Initialise Activations.
      /// </summary>
      /// <remarks>
      /// Activates methos uses the standard syntax and so type will
      /// be inferred using type inference (click on the method name to view details).
      /// </remarks>
      protected override void InitActivations()
      {
         // The Purity group is tied only to the nine products that have rows in Tab1 and Tab1M.
         GetOptionGroup("Com").GetOption("Benzene")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("Cumene")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("Cyclohexane")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("Ethylbenzene")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("Styrene")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("Toluene")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("mXy")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("oXy")
            .Activates(GetOptionGroup("Purity"));
         GetOptionGroup("Com").GetOption("pXy")
            .Activates(GetOptionGroup("Purity"));
         // Mixed xylenes and the two boiling-range aromatics have no standard density in the
         // tables. They are tied to the user density input that matches the chosen standard
         // temperature.
         Option option = GetOptionGroup("Com").GetOption("Mixed");
         option.Activates(GetInput("Pvac15"), GetOptionGroup("StdTemp").GetOption("15"));
         option.Activates(GetInput("Pvac20"), GetOptionGroup("StdTemp").GetOption("20"));
         option.Activates(GetInput("Pvac60"), GetOptionGroup("StdTemp").GetOption("60"));
         Option option2 = GetOptionGroup("Com").GetOption("300Aro");
         option2.Activates(GetInput("Pvac15"), GetOptionGroup("StdTemp").GetOption("15"));
         option2.Activates(GetInput("Pvac20"), GetOptionGroup("StdTemp").GetOption("20"));
         option2.Activates(GetInput("Pvac60"), GetOptionGroup("StdTemp").GetOption("60"));
         Option option3 = GetOptionGroup("Com").GetOption("350Aro");
         option3.Activates(GetInput("Pvac15"), GetOptionGroup("StdTemp").GetOption("15"));
         option3.Activates(GetInput("Pvac20"), GetOptionGroup("StdTemp").GetOption("20"));
         option3.Activates(GetInput("Pvac60"), GetOptionGroup("StdTemp").GetOption("60"));
         // Marking a pure product as impure also switches to a user-entered density, so the same
         // three inputs are tied to Imp.
         Option option4 = GetOptionGroup("Purity").GetOption("Imp");
         option4.Activates(GetInput("Pvac15"), GetOptionGroup("StdTemp").GetOption("15"));
         option4.Activates(GetInput("Pvac20"), GetOptionGroup("StdTemp").GetOption("20"));
         option4.Activates(GetInput("Pvac60"), GetOptionGroup("StdTemp").GetOption("60"));
         // Each standard temperature shows its own set of six outputs. The 15°C and 20°C options
         // share the VCF, wvac and wair outputs, which are all in metric units.
         Option option5 = GetOptionGroup("StdTemp").GetOption("15");
         option5.Activates(GetOutput("pvac15"));
         option5.Activates(GetOutput("VCF"));
         option5.Activates(GetOutput("pair15"));
         option5.Activates(GetOutput("vs15"));
         option5.Activates(GetOutput("wvac"));
         option5.Activates(GetOutput("wair"));
         Option option6 = GetOptionGroup("StdTemp").GetOption("20");
         option6.Activates(GetOutput("pvac20"));
         option6.Activates(GetOutput("VCF"));
         option6.Activates(GetOutput("pair20"));
         option6.Activates(GetOutput("vs20"));
         option6.Activates(GetOutput("wvac"));
         option6.Activates(GetOutput("wair"));
         Option option7 = GetOptionGroup("StdTemp").GetOption("60");
         option7.Activates(GetOutput("pvac60"));
         option7.Activates(GetOutput("VCF60"));
         option7.Activates(GetOutput("pair60"));
         option7.Activates(GetOutput("vs60"));
         option7.Activates(GetOutput("wvac60"));
         option7.Activates(GetOutput("wair60"));
      }
      #endregion

      #region Calculation Helper Functions

      /// <summary>
      /// Calculate standard density.
      /// </summary>
      /// <returns>The standard density.</returns>
      private double CalculateStandardDensity()
      {
         int com;
         int imp;
         int rnd;
         int stdTemp;
         double densityInput;
         double result = 0.0;
         GetCommonParameters(out com, out imp, out rnd, out stdTemp, out densityInput);
         // stdTemp 2 is the 60°F standard.
         if (stdTemp == 2)
         {
            // com <= 8 keeps the index inside the nine-row Tab1 and Tab1M tables.
            if ((imp == 0) && (com <= 8))
            {
               // 119.82642731689664 equals 1000 / 8.345404452019. For Benzene the table gives
               // 7.3751, which becomes about 883.73. Calc later multiplies it by 0.001 and by
               // 8.345404452019, which returns 7.3751.
               result = 119.82642731689664 * Calc_Pvac(Tab1, Tab1M, com, 2, rnd);
            }
            else
            {
               // Impure products, and products without table rows, use the density the user
               // entered for this standard temperature.
               result = densityInput;
            }
         }
         else if ((imp == 0) && (com <= 8))
         {
            // For example, Benzene at 15°C gives 1000 * 0.88431 = 884.31. Calc_Met multiplies this
            // by 0.001 to get back the table value.
            result = 1000.0 * Calc_Pvac(Tab1, Tab1M, com, stdTemp, rnd);
         }
         else
         {
            result = densityInput;
         }
         return result;
      }

      /// <summary>
      /// Calculate the outputs.
      /// </summary>
      /// <returns>The Output array.</returns>
      private double[,] CalculateOutputs()
      {
         int com;
         int imp;
         int rnd;
         int stdTemp;
         double densityInput;
         GetCommonParameters(out com, out imp, out rnd, out stdTemp, out densityInput);
         // For pure products the density is taken from the matching density output, so the
         // table-derived value from CalculateStandardDensity overrides the density input.
         if ((imp == 0) && (com <= 8))
         {
            if (stdTemp == 0)
            {
               densityInput = (double)GetOutput("pvac15").OutputUnit;
            }
            else if (stdTemp == 1)
            {
               densityInput = (double)GetOutput("pvac20").OutputUnit;
            }
            else
            {
               densityInput = (double)GetOutput("pvac60").OutputUnit;
            }
         }
         double T = (double)GetInput("T").InputUnit;
         double volumeInput;
         if (stdTemp == 2)
         {
            // The 60°F path works in US gallons, because Calc multiplies the volume directly by
            // the VCF and later converts gallons to m3.
            volumeInput = GetInput("V").InputUnit[VolumeUnits.galUS];
         }
         else
         {
            // The metric path takes the plain volume value. Calc_Met scales it by 1000 and its
            // result by 0.001, so the returned volume ends up in the same unit.
            volumeInput = (double)GetInput("V").InputUnit;
         }
         double[,] result;
         if (stdTemp == 2)
         {
            // Calc takes no stdTemp, because its polynomial is not divided by a standard factor.
            result = Calc(T, densityInput, volumeInput, Tab3, com, rnd);
         }
         else
         {
            result = Calc_Met(T, densityInput, volumeInput, Tab3, com, stdTemp, rnd);
         }
         return result;

      }

      /// <summary>
      /// Retrieves the common parameters used in the calculation.
      /// </summary>
      /// <param name="com">Product id.</param>
      /// <param name="imp">Product purity.</param>
      /// <param name="rnd">Apply rounding.</param>
      /// <param name="stdTemp">Temperature scale used.</param>
      /// <param name="densityInput">Density value.</param>
      private void GetCommonParameters(out int com, out int imp, out int rnd, out int stdTemp, out double densityInput)
      {
         // The first option that reads true sets the index. If none of the first eleven options is
         // set, the product index becomes 11, the 350-400°F aromatics row of Tab3.
         if (GetOptionGroup("Com").GetOption("Benzene").BoolValue)
         {
            com = 0;
         }
         else if (GetOptionGroup("Com").GetOption("Cumene").BoolValue)
         {
            com = 1;
         }
         else if (GetOptionGroup("Com").GetOption("Cyclohexane").BoolValue)
         {
            com = 2;
         }
         else if (GetOptionGroup("Com").GetOption("Ethylbenzene").BoolValue)
         {
            com = 3;
         }
         else if (GetOptionGroup("Com").GetOption("Styrene").BoolValue)
         {
            com = 4;
         }
         else if (GetOptionGroup("Com").GetOption("Toluene").BoolValue)
         {
            com = 5;
         }
         else if (GetOptionGroup("Com").GetOption("mXy").BoolValue)
         {
            com = 6;
         }
         else if (GetOptionGroup("Com").GetOption("oXy").BoolValue)
         {
            com = 7;
         }
         else if (GetOptionGroup("Com").GetOption("pXy").BoolValue)
         {
            com = 8;
         }
         else if (GetOptionGroup("Com").GetOption("Mixed").BoolValue)
         {
            com = 9;
         }
         else if (GetOptionGroup("Com").GetOption("300Aro").BoolValue)
         {
            com = 10;
         }
         else
         {
            com = 11;
         }
         // imp is forced to 0 for indices 9 to 11, so callers can treat imp == 0 with com <= 8 as
         // "use the tables".
         if (GetOptionGroup("Purity").GetOption("Imp").BoolValue && (com < 9))
         {
            imp = 1;
         }
         else
         {
            imp = 0;
         }
         // Any value other than 1 skips every SigFigs call in the helpers below.
         if (GetOptionGroup("Rnd").GetOption("Apply").BoolValue)
         {
            rnd = 1;
         }
         else
         {
            rnd = 0;
         }
         // densityInput is read from the input for the selected temperature even when a later step
         // replaces it with a table density.
         if (GetOptionGroup("StdTemp").GetOption("15").BoolValue)
         {
            stdTemp = 0;
            densityInput = (double)GetInput("Pvac15").InputUnit;
         }
         else if (GetOptionGroup("StdTemp").GetOption("20").BoolValue)
         {
            stdTemp = 1;
            densityInput = (double)GetInput("Pvac20").InputUnit;
         }
         else
         {
            stdTemp = 2;
            densityInput = (double)GetInput("Pvac60").InputUnit;
         }
      }

      /// <summary>
      /// Rounds a value to the given number of significant figures.
      /// </summary>
      /// <param name="n">Value for significant figure rounding.</param>
      /// <param name="N">Number of significant figures required.</param>
      /// <returns>N significant figure rounded value.</returns>
      public static double SigFigs(double n, double N)
      {
         // The magnitude is taken from the absolute value. For n = 0 the logarithm is negative
         // infinity and the final result is NaN.
         double magnitude = Math.Log10(Math.Abs(n));
         double order;
         if (n > 0.0)
         {
            // For positive n, ceiling gives the digit count. For 123.456, log10 is about 2.09, so
            // order is 3. For 0.88431, log10 is about -0.053, so order is 0.
            order = Math.Ceiling(magnitude);
         }
         else
         {
            order = Math.Floor(magnitude);
         }
         double scale = -(order - N);
         // Shift so that N digits sit left of the decimal point, add 0.5, truncate, then shift
         // back. For 123.456 with N = 5, scale is 2: 12345.6 + 0.5 = 12346.1, truncated to 12346,
         // which gives 123.46.
         return Math.Truncate(n * Math.Pow(10.0, scale) + 0.5) * Math.Pow(10.0, -scale);
      }

      /// <summary>
      /// Standard density calculation.
      /// </summary>
      /// <param name="tab1"> Table 1 from studies.</param>
      /// <param name="tab1m">Table 1 Metric from studies.</param>
      /// <param name="com">Product Id.</param>
      /// <param name="stdTemp">Standard Temperature Label.</param>
      /// <param name="rnd">Using Rounded Value.</param>
      /// <returns>Standard density value.</returns>
      public static double Calc_Pvac(double[,] tab1, double[,] tab1m, int com, int stdTemp, int rnd)
      {
         double result;
         // Only pure-product indices 0 to 8 are valid here, because both tables have nine rows.
         if (stdTemp == 0)
         {
            result = tab1m[com, 2];
         }
         else if (stdTemp == 1)
         {
            result = tab1m[com, 4];
         }
         else
         {
            result = tab1[com, 3];
         }
         if (rnd == 1)
         {
            // The table values already have five significant figures, so rounding here normally
            // leaves them unchanged.
            result = SigFigs(result, 5.0);
         }
         return result;
      }

      /// <summary>
      /// Calculation of the Metric.
      /// </summary>
      /// <param name="t">Temperature.</param>
      /// <param name="pvac">Density in vacuo.</param>
      /// <param name="v">Given volume.</param>
      /// <param name="tab3">Table 3 from studies.</param>
      /// <param name="com">Product Id.</param>
      /// <param name="stdTemp">Standard Temperature Label.</param>
      /// <param name="rnd">Using Rounded Value.</param>
      public static double[,] Calc_Met(double t, double pvac, double v, double[,] tab3, int com, int stdTemp, int rnd)
      {
         // Converts kelvin to degrees Fahrenheit, because the Tab3 polynomial is in °F. For
         // example, 288.15 K becomes 1.8 * 15 + 32 = 59°F.
         t = (1.8 * (t - 273.15)) + 32.0;
         double c0 = tab3[com, 0];
         double c1 = tab3[com, 1];
         double c2 = tab3[com, 2];
         double c3 = tab3[com, 3];
         double c4 = tab3[com, 4];
         double stdFactor;
         if (stdTemp == 0)
         {
            stdFactor = tab3[com, 5];
         }
         else
         {
            stdFactor = tab3[com, 6];
         }
         // The quartic is close to 1 at 60°F. For Benzene at t = 60: 1.038382492 - 0.0373842 -
         // 0.0010262 + 0.0000274 gives about 0.9999995.
         double vcf = (((c0 + (c1 * t)) + (c2 * Math.Pow(t, 2.0))) + (c3 * Math.Pow(t, 3.0))) + (c4 * Math.Pow(t, 4.0));
         // Dividing by the row's 15°C or 20°C factor moves the reference to the metric standard
         // temperature. For Benzene at 60°F with a 15°C standard, this gives about 0.9999995 /
         // 1.00066 ≈ 0.99934.
         vcf /= stdFactor;
         if (rnd == 1)
         {
            vcf = SigFigs(vcf, 5.0);
         }
         // Scales a kg/m3 density down by 1000, so 884.31 becomes 0.88431, which is the scale of
         // Tab1M.
         pvac *= 0.001;
         // Linear conversion from the in-vacuo to the in-air density. For 0.88431: 0.88431 *
         // 1.00014992597 - 0.00119940779543 ≈ 0.88324, the Tab1M column 3 value for Benzene.
         double airDensity = (1.00014992597 * pvac) - 0.00119940779543;
         if (rnd == 1)
         {
            airDensity = SigFigs(airDensity, 5.0);
         }
         double standardVolume;
         if (rnd == 0)
         {
            // The factor 1000 pairs with the 0.001-scaled density, so volume times density gives
            // the weight directly. For example, 1 m3 with VCF 1 gives 1000, and 1000 * 0.88431 =
            // 884.31.
            standardVolume = 1000.0 * v * vcf;
         }
         else
         {
            standardVolume = SigFigs(1000.0 * v * vcf, 5.0);
         }
         // Both weights use standardVolume after any rounding, so with rounding on, the rounding
         // of the volume carries into the weights.
         double rawWeightVacuo = standardVolume * pvac;
         double weightVacuo;
         if (rnd == 0)
         {
            weightVacuo = rawWeightVacuo;
         }
         else
         {
            weightVacuo = SigFigs(rawWeightVacuo, 5.0);
         }
         double rawWeightAir = standardVolume * airDensity;
         double weightAir;
         if (rnd == 0)
         {
            weightAir = rawWeightAir;
         }
         else
         {
            weightAir = SigFigs(rawWeightAir, 5.0);
         }
         // Row 0 holds the density in vacuo (still 0.001-scaled), the density in air scaled back
         // up by 1000, and the volume scaled back by 0.001. Row 1 holds the two weights and the
         // VCF. In the example, the results are 883.24 density in air, 1.0 volume, 884.31 and
         // 883.24 weights.
         double[,] result = new double[,]
         {
            {
               pvac,
               1000.0 * airDensity,
               0.001 * standardVolume
            },
            {
               weightVacuo,
               weightAir,
               vcf
            }
         };
         return result;
      }

      /// <summary>
      /// Main Calculation.
      /// </summary>
      /// <param name="t">Temperature.</param>
      /// <param name="pvac">Density in vacuo.</param>
      /// <param name="v">Given volume.</param>
      /// <param name="tab3">Table 3 from studies.</param>
      /// <param name="com">Product Id.</param>
      /// <param name="rnd">Apply Rounding.</param>
      public static double[,] Calc(double t, double pvac, double v, double[,] tab3, int com, int rnd)
      {
         // Same kelvin-to-Fahrenheit step as Calc_Met, because Tab3 is in °F for every standard.
         t = (1.8 * (t - 273.15)) + 32.0;
         double c0 = tab3[com, 0];
         double c1 = tab3[com, 1];
         double c2 = tab3[com, 2];
         double c3 = tab3[com, 3];
         double c4 = tab3[com, 4];
         // Columns 5 and 6 are not applied, because the polynomial is already referenced to 60°F.
         double vcf = (((c0 + (c1 * t)) + (c2 * Math.Pow(t, 2.0))) + (c3 * Math.Pow(t, 3.0))) + (c4 * Math.Pow(t, 4.0));
         if (rnd == 1)
         {
            vcf = SigFigs(vcf, 5.0);
         }
         pvac *= 0.001;
         // Same in-air line as Calc_Met, then multiplied by 8.345404452019 to reach the scale of
         // the lb per US gallon table values.
         double airDensity = ((1.00014992597 * pvac) - 0.00119940779543) * 8.345404452019;
         if (rnd == 1)
         {
            airDensity = SigFigs(airDensity, 5.0);
         }
         // Undoes the 119.826 factor from CalculateStandardDensity. 883.73 * 0.001 *
         // 8.345404452019 ≈ 7.3751, the Benzene Tab1 value.
         pvac *= 8.345404452019;
         double standardVolume;
         if (rnd == 0)
         {
            // v is in US gallons here and needs no 1000 factor. Gallons times the lb per gallon
            // density gives the weight in pounds.
            standardVolume = v * vcf;
         }
         else
         {
            standardVolume = SigFigs(v * vcf, 5.0);
         }
         double rawWeightVacuo = standardVolume * pvac;
         double weightVacuo;
         if (rnd == 0)
         {
            weightVacuo = rawWeightVacuo;
         }
         else
         {
            weightVacuo = SigFigs(rawWeightVacuo, 5.0);
         }
         double rawWeightAir = standardVolume * airDensity;
         double weightAir;
         if (rnd == 0)
         {
            weightAir = rawWeightAir;
         }
         else
         {
            weightAir = SigFigs(rawWeightAir, 5.0);
         }
         // Rounding has already been applied in lb, gallons and lb per gallon. Only these four
         // values are then converted to metric units before they are returned.
         airDensity = new UTDensity().Convert(airDensity, DensityUnits.lbperUSgallon, DensityUnits.Kgperm3);
         standardVolume = new UTVolume().Convert(standardVolume, VolumeUnits.galUS, VolumeUnits.m3);
         weightVacuo = new UTMass().Convert(weightVacuo, MassUnits.lb, MassUnits.Kg);
         weightAir = new UTMass().Convert(weightAir, MassUnits.lb, MassUnits.Kg);
         // Same layout as Calc_Met, except the density in vacuo in cell [0,0] stays at the lb per
         // gallon scale and is not converted.
         double[,] result = new double[,]
         {
            {
               pvac,
               airDensity,
               standardVolume
            },
            {
               weightVacuo,
               weightAir,
               vcf
            }
         };
         return result;
      }

      #endregion
   }
}
