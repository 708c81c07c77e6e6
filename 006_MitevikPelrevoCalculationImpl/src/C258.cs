/*
 * Relates gas relative density to a densitometer's periodic time through RD = K0 + K2·τ², with τ
 * in microseconds. Solve For either derives K0 and K2 from two calibration gases of known relative
 * density and period, or gives the relative density of a measured gas from its period. In the
 * second mode the constants are either typed in or recomputed from the calibration data, as the
 * Transducer Constants group selects. The delegates read every input on each call and call each
 * other, then use whichever constants the options pick.
 */
using System;
using System.Globalization;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
  /// <summary>
  /// Gas Relative Density Calculation - Solartron.
  /// </summary>
  /// <remarks>
  /// Additional calc for Solartron Densitometer.
  /// </remarks>
  public class C258 : Calculation
  {
    #region constants
    public const string CalcTitle = "Gas Relative Density Calculation - Solartron";
    public const string CalcCRef = "C258";
    public const string CalcFRef = "F061";
    public const string CalcKRef = "K204";

    public const int CalcRevision = 1;
    public const string CalcLastModified = "11/06/2013";
    #endregion

    /// <summary>
    /// Group names for the inputs. The input, option and intermediate keys are repeated as string
    /// literals across the class, so a rename must touch each copy.
    /// </summary>
    private string RelativeDenInputGp = "Relative Density";
    private string PTimeInputGp = "Periodic Time";
    private string TransConstInputGp = "Transducer Constants";

    public C258()
    {
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
    }

    protected override void InitOptionGroups()
    {
      const string SolveForOptnGp = "SolveForOptnGp";
      const string TransCOptnGp = "TransCOptnGp";
      const string C_TransOptn = "C_TransOptn";
      const string C_RDOptn = "C_RDOptn";
      const string UserEnteredOptn = "UserEnteredOptn";
      const string CalcOptn = "CalcOptn";

      var group1 = AddOptionGroup(OptionGroupType.Radio, SolveForOptnGp, "Solve For", true);
      group1.AddNamedOption(C_TransOptn, "Transducer constants", true);
      group1.AddNamedOption(C_RDOptn, "Relative density", false);

      // Only reachable through C_RDOptn in InitActivations; it chooses where Cal_RDOutput takes K0
      // and K2 from.
      var group2 = AddOptionGroup(OptionGroupType.Radio, TransCOptnGp, "Transducer Constants", false);
      group2.AddNamedOption(UserEnteredOptn, "User Entered", true);
      group2.AddNamedOption(CalcOptn, "Calculated", false);
    }

    protected override void InitInputs()
    {
      AddInput(RelativeDenInputGp, "RDxInput", "Calibration gas X", 0F, false, new UTScalar(), ScalarUnits.Scalar);
      AddInput(RelativeDenInputGp, "RDyInput", "Calibration gas Y", 0F, false, new UTScalar(), ScalarUnits.Scalar);

      AddInput(PTimeInputGp, "TxInput", "Calibration gas X", 0F, false, new UTTime(), TimeUnits.s);
      AddInput(PTimeInputGp, "TyInput", "Calibration gas Y", 0F, false, new UTTime(), TimeUnits.s);
      AddInput(PTimeInputGp, "TInput", "Measured gas", 0F, false, new UTTime(), TimeUnits.s);

      AddInput(TransConstInputGp, "K0Input", "K0", 0F, false, new UTScalar(), ScalarUnits.Scalar);
      AddInput(TransConstInputGp, "K2Input", "K2", 0F, false, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitConstants()
    {
    }

    protected override void InitIntermediates()
    {
      // The K2 and K0 intermediates reuse the output delegates, so calculated constants can be
      // shown while relative density is solved. The gas X and Y intermediates just echo the
      // calibration relative densities.
      AddIntermediate("Intermediates", "Transducer Constants", "K2Intermediate", "K2", Calc_K2Output, false, new UTScalar(), ScalarUnits.Scalar);
      AddIntermediate("Intermediates", "Transducer Constants", "K0Intermediate", "K0", Calc_K0Output, false, new UTScalar(), ScalarUnits.Scalar);
      AddIntermediate("RelativeDensity", "Relative Density", "gasXIntermediate", "Calibration gas X", ()=>(double)GetInput("RDxInput").InputUnit, false, new UTScalar(), ScalarUnits.Scalar);
      AddIntermediate("RelativeDensity", "Relative Density", "gasYIntermediate", "Calibration gas Y", () => (double)GetInput("RDyInput").InputUnit, false, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitOutputs()
    {
      AddOutput("Outputs", "K2Output", "K2", Calc_K2Output, false, new UTScalar(), ScalarUnits.Scalar);
      AddOutput("Outputs", "K0Output", "K0", Calc_K0Output, false, new UTScalar(), ScalarUnits.Scalar);
      AddOutput("Outputs", "RDOutput", "RD", Cal_RDOutput, false, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitActivations()
    {
      const string SolveForOptnGp = "SolveForOptnGp";
      const string TransCOptnGp = "TransCOptnGp";
      const string C_TransOptn = "C_TransOptn";
      const string C_RDOptn = "C_RDOptn";
      const string UserEnteredOptn = "UserEnteredOptn";
      const string CalcOptn = "CalcOptn";

      Option activator;

      // Solving for the constants exposes the calibration inputs and the K outputs. The measured
      // period TInput isn't needed here.
      activator = GetOptionGroup(SolveForOptnGp).GetOption(C_TransOptn);
      activator.Activates(GetInput("RDxInput"));
      activator.Activates(GetInput("RDyInput"));
      activator.Activates(GetInput("TxInput"));
      activator.Activates(GetInput("TyInput"));
      activator.Activates(GetOutput("K2Output"));
      activator.Activates(GetOutput("K0Output"));
      activator.Activates(GetIntermediate("gasXIntermediate"));
      activator.Activates(GetIntermediate("gasYIntermediate"));

      // Solving relative density always needs the measured period. The constants group then adds
      // the inputs for its chosen source.
      activator = GetOptionGroup(SolveForOptnGp).GetOption(C_RDOptn);
      activator.Activates(GetOptionGroup(TransCOptnGp));
      activator.Activates(GetInput("TInput"));

      // User-entered constants need only K0 and K2, plus the measured period activated above.
      activator = GetOptionGroup(TransCOptnGp).GetOption(UserEnteredOptn);
      activator.Activates(GetInput("K0Input"));
      activator.Activates(GetInput("K2Input"));
      activator.Activates(GetOutput("RDOutput"));

      // Calculated constants reuse the calibration inputs and show K2 and K0 as intermediates
      // rather than outputs.
      activator = GetOptionGroup(TransCOptnGp).GetOption(CalcOptn);
      activator.Activates(GetInput("RDxInput"));
      activator.Activates(GetInput("RDyInput"));
      activator.Activates(GetInput("TxInput"));
      activator.Activates(GetInput("TyInput"));
      activator.Activates(GetIntermediate("K2Intermediate"));
      activator.Activates(GetIntermediate("K0Intermediate"));
      activator.Activates(GetIntermediate("gasXIntermediate"));
      activator.Activates(GetIntermediate("gasYIntermediate"));
      activator.Activates(GetOutput("RDOutput"));


    }

    double Calc_K2Output()
    {
      var RDx = ((double)GetInput("RDxInput").InputUnit);
      var RDy = ((double)GetInput("RDyInput").InputUnit);
      var Tx = ((double)GetInput("TxInput").InputUnit);
      var Ty = ((double)GetInput("TyInput").InputUnit);
      return Calc_K2(RDx, RDy, Tx, Ty);
    }

    /// <summary>
    /// K0 needs K2 first, so K2 is recomputed from the calibration inputs. Only gas Y anchors the
    /// intercept.
    /// </summary>
    double Calc_K0Output()
    {
      var RDy = ((double)GetInput("RDyInput").InputUnit);
      var K2 = Calc_K2Output();
      var Ty = ((double)GetInput("TyInput").InputUnit);
      return Calc_K0(RDy, K2, Ty);
    }

    /// <summary>
    /// Typed and deduced constants are both computed on every call. With zero calibration periods
    /// the deduced ones are NaN, but they are used only when relative density is solved with
    /// calculated constants.
    /// </summary>
    double Cal_RDOutput()
    {
      var K0 = ((double)GetInput("K0Input").InputUnit);
      var K2 = ((double)GetInput("K2Input").InputUnit);
      var K0Deduced = Calc_K0Output();
      var K2Deduced = Calc_K2Output();
      var T = ((double)GetInput("TInput").InputUnit);
      if (GetOptionGroup("SolveForOptnGp").GetOption("C_RDOptn").BoolValue && GetOptionGroup("TransCOptnGp").GetOption("CalcOptn").BoolValue)
        return Calc_RD(K0Deduced, K2Deduced, T);
      else
        return Calc_RD(K0, K2, T);
    }

    /// <summary>
    /// K2 calculator.
    /// </summary>
    static public double Calc_K2(double RDx, double RDy, double Tx, double Ty)
    {
      // Slope of RD against τ². Periods are in seconds, so τ² in µs² is T²·10^12, and the 10^-12
      // factor turns the slope per s² into one per µs². Example: RDx 0.6, Tx 500e-6 s, RDy 1.0, Ty
      // 600e-6 s gives −0.4 / −1.1e-7 ≈ 3.636e6, so K2 ≈ 3.636e-6. Equal periods make the
      // denominator zero, giving Infinity or NaN.
      var Tx2 = Math.Pow(Tx, 2);
      var Ty2 = Math.Pow(Ty, 2);

      return ((RDx - RDy) / (Tx2 - Ty2)) * Math.Pow(10, -12);
    }

    /// <summary>
    /// K0 calculator.
    /// </summary>
    private static double Calc_K0(double RDy, double K2, double Ty)
    {
      // Intercept taken through gas Y. With the example above, Ty is 600 µs, so K0 = 1.0 −
      // 3.636e-6 × 360000 ≈ −0.309. Gas X then checks out: −0.309 + 3.636e-6 × 250000 ≈ 0.600.
      var TyMicroSeconds = Ty * Math.Pow(10, 6);
      return RDy - (K2 * Math.Pow(TyMicroSeconds, 2));
    }

    /// <summary>
    /// RD calculator.
    /// </summary>
    private static double Calc_RD(double K0, double K2, double T)
    {
      // Uses the same microsecond scaling as Calc_K0, so K0 and K2 from either source apply
      // unchanged. Example: 550 µs with the constants above gives −0.309 + 3.636e-6 × 302500 ≈
      // 0.791.
      var TMicroSeconds = T * Math.Pow(10, 6);
      return K0 + (K2 * Math.Pow(TMicroSeconds, 2));
    }
  }
}
