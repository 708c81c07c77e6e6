/*
 * Converts a specific gravity observed at temperature T into specific gravity at 60/60°F.
 * CalculateSG reads the two inputs and the precision and hydrometer options, turns the options
 * into 0/1 flags and hands everything to the static Calc_T23. Calc_T23 repeatedly picks a
 * coefficient row of C197.Tab3 through C197.Interval until the row stops changing. It can also
 * return early with NaN or stop after 100 passes. The equation it solves is the inverse of the one
 * in C200.Calc_T24, optionally scaled by a hydrometer factor.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl {
  public class C199 : Calculation {
    public const string CalcTitle = "ASTM-IP Table 23:1952";
    public const string CalcCRef = "C199";
    public const string CalcFRef = "F085";
    public const string CalcKRef = "K225";
    public const int CalcRevision = 1;
    public const string CalcLastModified = "16/12/2013";

    public C199() {
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
    }

    #region Metadata

    protected override void InitOptionGroups() {
      OptionGroup precisnOptnGp = AddOptionGroup(OptionGroupType.Radio, "PrecisnOptnGp", "Precision");
      precisnOptnGp.AddNamedOption("FullOptn", "Full", true);
      precisnOptnGp.AddNamedOption("Rounding", "Rounded");

      OptionGroup Options = AddOptionGroup(OptionGroupType.MultipleOption, "Options", "Hydrometer correction");
      Options.AddOption("Hydro", false, true, "Apply");
    }

    protected override void InitInputs() {
      AddInput("Inputs", "Temp", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Fahrenheit)
        .ValidRange = new Range(TemperatureUnits.Fahrenheit, 0, 300);
      AddInput("Inputs", "SGt", "Specific gravity at observed temperature", 0, true, new UTScalar(), ScalarUnits.Scalar)
        .ValidRange = new Range(ScalarUnits.Scalar, 0.6, 1.1);
    }

    protected override void InitConstants() {
    }

    protected override void InitIntermediates() {
    }

    protected override void InitOutputs() {
      AddOutput("Outputs", "SG", "Specific gravity 60/60°F", CalculateSG, true, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitActivations() {
    }

    #endregion

    private double CalculateSG() {
      double T = (double)GetInput("Temp").InputUnit;
      double SGt = (double)GetInput("SGt").InputUnit;
      // Calc_T23 compares each flag with exactly 1, so 0 here means the option is off.
      int hyCorr = 0, rnd = 0;

      if (GetOptionGroup("Options").GetOption("Hydro").BoolValue) {
        hyCorr = 1;
      }
      if (GetOptionGroup("PrecisnOptnGp").GetOption("Rounding").BoolValue) {
        rnd = 1;
      }

      return Calc_T23(T, SGt, hyCorr, rnd);
    }

    static public double Calc_T23(double T, double SGt, int hydCorr, int round) {
      // 1.8*T − 459.67 is the kelvin-to-Fahrenheit formula, so T is taken in kelvin; subtracting
      // 60 leaves degrees above 60°F, e.g. T = 300 gives 80.33 − 60 = 20.33.
      double Tf = 1.8 * T - 459.67 - 60;
      // Fp stays 1 and has no effect unless the hydrometer flag is 1; even with the flag on it is
      // exactly 1 at Tf = 0.
      double Fp = 1.0;

      if (hydCorr == 1) {
        Fp = 1.0 - (1.278 * Math.Pow(10, -5) * Tf) -
        (6.2 * Math.Pow(10, -9) * Math.Pow(Tf, 2));
      }

      // Lst and Cur start unequal so the loop runs at least once, beginning with row 1; Cnt caps
      // the search at 100 passes, after which the last Ret is returned as it stands.
      int Cnt = 0, Lst = 0, Cur = 1;
      double Ret = 0;
      while ((Math.Abs(Lst - Cur) > 0) && (Cnt < 100)) {
        Cnt++;
        Lst = Cur;

        // A row number of 20 or higher ends the calculation with NaN instead of reading the table.
        if (Lst >= 20) {
          return double.NaN;
        }
        // Rows are 1-based and table entries are scaled by 10^-6; the row comes from the previous
        // estimate, so the first pass always uses row 1.
        double k0 = C197.Tab3[Lst - 1, 0] * Math.Pow(10, -6);
        double k1 = C197.Tab3[Lst - 1, 1] * Math.Pow(10, -6);
        double k2 = C197.Tab3[Lst - 1, 2] * Math.Pow(10, -6);
        double k3 = C197.Tab3[Lst - 1, 3] * Math.Pow(10, -6);

        // Solving C200's relation SGt = SG60·(1 + (k0/SG60 + k1)·Tf + (k2/SG60 + k3)·Tf²) for SG60
        // gives this expression, which is then multiplied by the hydrometer factor.
        Ret = (SGt - (k0 * Tf) - (k2 * Math.Pow(Tf, 2))) / (1 + (k1 * Tf) +
        (k3 * Math.Pow(Tf, 2))) * Fp;
        // Rounding happens inside the loop, so the rounded value is what selects the next row.
        if (round == 1) {
          Ret = Math.Round(Ret, 4);
        }

        // When the new estimate maps to the same row that produced it, Lst equals Cur and the loop
        // ends.
        Cur = C197.Interval(Ret);
      }
      return Ret;
    }
  }
}
