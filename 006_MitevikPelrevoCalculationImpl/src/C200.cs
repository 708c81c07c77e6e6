/*
 * Computes the temperature correction factor Ctl from a 60/60°F specific gravity and a
 * temperature, and from it the specific gravity at that temperature. CalculateCtl passes the
 * inputs and the rounding choice to the static Calc_T24. CalculateSG then reads the Ctl output, so
 * it depends on Ctl having a value, and multiplies it by SG60. No iteration is needed, unlike
 * C199, because the C197.Tab3 row is chosen directly from the known SG60.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl {
  public class C200 : Calculation {
    public const string CalcTitle = "ASTM-IP Table 24:1952";
    public const string CalcCRef = "C200";
    public const string CalcFRef = "F086";
    public const string CalcKRef = "K226";
    public const int CalcRevision = 1;
    public const string CalcLastModified = "16/12/2013";

    public C200() {
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
    }

    #region Metadata

    protected override void InitOptionGroups() {
      OptionGroup le3dig = AddOptionGroup(OptionGroupType.Radio, "Options", "Precision");
      le3dig.AddNamedOption("Full", "Full", true);
      le3dig.AddNamedOption("Rounding", "Rounded");
    }

    protected override void InitInputs() {
      AddInput("Inputs", "Temp", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Fahrenheit)
        .ValidRange = new Range(TemperatureUnits.Fahrenheit, 0, 300);
      AddInput("Inputs", "SG60", "Specific Gravity 60/60°F", 0, true, new UTScalar(), ScalarUnits.Scalar)
        .ValidRange = new Range(ScalarUnits.Scalar, 0.6, 1.1);
    }

    protected override void InitConstants() {
    }

    protected override void InitIntermediates() {
    }

    protected override void InitOutputs() {
      AddOutput("Outputs", "Ctl", CalculateCtl, true, new UTScalar(), ScalarUnits.Scalar);
      AddOutput("Outputs", "SGt", "Specific gravity at observed temperature", CalculateSG, true, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitActivations() {
    }

    #endregion

    private double CalculateCtl() {
      double T = (double)GetInput("Temp").InputUnit;
      double SG = (double)GetInput("SG60").InputUnit;
      int Rnd = 0;

      // Only an exact 1 turns rounding on in Calc_T24.
      if (GetOptionGroup("Options").GetOption("Rounding").BoolValue) {
        Rnd = 1;
      }
      return Calc_T24(T, SG, Rnd);
    }

    private double CalculateSG() {
      double SG60 = (double)GetInput("SG60").InputUnit;
      // This is the Ctl output as already rounded or not by the precision option; the product
      // below is never rounded itself.
      double Ctl = (double)GetOutput("Ctl").OutputUnit;

      return (SG60 * Ctl);
    }

    static public double Calc_T24(double T, double SG, int Rnd) {
      // Tf is absolute °F here, unlike C199, which subtracts 60 at once; the 60 is taken off
      // inside the Ctl formula below.
      double Tf = 1.8 * T - 459.67;

      // The row comes straight from SG, and rows of 20 or more give NaN, the same limit C199
      // applies.
      int Root = C197.Interval(SG);
      if (Root >= 20) {
        return double.NaN;
      }

      double k0 = C197.Tab3[Root - 1, 0] * Math.Pow(10, -6);
      double k1 = C197.Tab3[Root - 1, 1] * Math.Pow(10, -6);
      double k2 = C197.Tab3[Root - 1, 2] * Math.Pow(10, -6);
      double k3 = C197.Tab3[Root - 1, 3] * Math.Pow(10, -6);

      // Ctl = 1 + a·ΔT + b·ΔT² with ΔT = Tf − 60; at 60°F ΔT is 0, so Ctl is exactly 1 whatever
      // row was chosen.
      double a = k0 / SG + k1;
      double b = k2 / SG + k3;

      double Ret = 1 + a * (Tf - 60) + b * Math.Pow(Tf - 60, 2);
      // Rounding to 4 places applies only when Rnd is exactly 1.
      if (Rnd == 1) {
        Ret = Math.Round(Ret, 4);
      }
      return Ret;
    }
  }
}
