/*
 * Computes gas line density, standard density and relative density from pressure, temperature and
 * compressibility. One radio group picks what to solve for, and a second group picks the starting
 * quantity. InitActivations links each choice to the inputs, intermediate and outputs its formula
 * reads. Each output delegate reads the current inputs and option states, then sends the values to
 * one of the small static formulas at the end of the class. The delegates call each other:
 * relative density evaluates both density outputs, and line density evaluates standard density. So
 * every input is read on each evaluation, even when the chosen branch ignores it.
 */
using System;
using System.Globalization;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
  /// <summary>
  /// Gas Density Computation PTZ.
  /// </summary>
  public class C256 : Calculation
  {
    #region constants
    public const string CalcTitle = "Gas Density Computation PTZ";
    public const string CalcCRef = "C256";
    public const string CalcFRef = "F065";
    public const string CalcKRef = "K205";

    public const int CalcRevision = 1;
    public const string CalcLastModified = "13/06/2013";
    /// <summary>
    /// Molar gas constant shared by both molecular-weight formulas. Its unit in the trailing
    /// comment sets the units the pressure, temperature and weight terms must be in for the Kg/m3
    /// results.
    /// </summary>
    private const double GasConstantR = 8.3144621; //J/K.mol
    #endregion

    public C256()
    {
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      // The en-GB culture makes the string parse as day/month/year, whatever the machine's own
      // culture is.
      LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
    }

    protected override void InitOptionGroups()
    {
      const string SolvForOptnGp = "SolvForOptnGp";
      const string CalFrmOptnGp_C1 = "CalFrmOptnGp_C1";
      const string CalFrmOptnGp_C2 = "CalFrmOptnGp_C2";
      const string CalOptnGp = "CalOptnGp";

      // These key strings are looked up again as literals in InitActivations and in the output
      // delegates, so renaming an option or group means changing every copy.
      var group1 = AddOptionGroup(OptionGroupType.Radio, SolvForOptnGp, "Solve For", true);
      group1.AddNamedOption("LineDenOptn", "Line density", true);
      group1.AddNamedOption("StdDenOptn", "Standard density", false);

      // C1 holds the starting quantities for solving line density and C2 those for solving
      // standard density. InitActivations exposes only the group that matches the Solve For
      // choice.
      var group2 = AddOptionGroup(OptionGroupType.Radio, CalFrmOptnGp_C1, "Calculate From", false);
      group2.AddNamedOption("StdDenOptnC1", "Standard density", true);
      group2.AddNamedOption("RDenOptnC1", "Relative density", false);
      group2.AddNamedOption("MoleWgtOptnC1", "Molecular weight", false);

      var group3 = AddOptionGroup(OptionGroupType.Radio, CalFrmOptnGp_C2, "Calculate From", false);
      group3.AddNamedOption("LineDenOptnC2", "Line density", true);
      group3.AddNamedOption("RDenOptnC2", "Relative density", false);
      group3.AddNamedOption("MoleWgtOptnC2", "Molecular weight", false);

      // A multiple-option group, so the relative-density checkbox is set independently of the
      // radio choices. Calc_RDOutput tests it directly.
      var group4 = AddOptionGroup(OptionGroupType.MultipleOption, CalOptnGp, "Calculate", true);
      group4.AddNamedOption("CRDOptn", "Relative density", false);
    }

    protected override void InitInputs()
    {
      const string InputGp = "Inputs";

      AddInput(InputGp, "TInput", "Temperature", 0F, false, new UTTemperature(), TemperatureUnits.Celcius);
      AddInput(InputGp, "PInput", "Pressure", 0F, false, new UTPressure(), PressureUnits.Pa);
      AddInput(InputGp, "ZInput", "Compressibility", 0F, false, new UTScalar(), ScalarUnits.Scalar);
      
      AddInput(InputGp, "MrInput", "Molecular weight", 0F, false, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
      AddInput(InputGp, "TbInput", "Base temperature", 0F, false, new UTTemperature(), TemperatureUnits.Celcius);
      AddInput(InputGp, "PbInput", "Base pressure", 0F, false, new UTPressure(), PressureUnits.Pa);

      AddInput(InputGp, "ZbInput", "Base compressibilty", 0F, false, new UTScalar(), ScalarUnits.Scalar);
      AddInput(InputGp, "RDInput", "Relative density", 0F, false, new UTScalar(), ScalarUnits.Scalar);
      // Air density is the only input with a non-zero default. It divides a density to give
      // relative density and multiplies a relative density to give standard density.
      AddInput(InputGp, "rho_aInput", "Density of air", 1.225, false, new UTDensity(), DensityUnits.Kgperm3);

      AddInput(InputGp, "rho_sInput", "Standard density", 0F, false, new UTDensity(), DensityUnits.Kgperm3);
      AddInput(InputGp, "rhoInput", "Line density", 0F, false, new UTDensity(), DensityUnits.Kgperm3);
    }

    protected override void InitConstants()
    {
    }

    protected override void InitIntermediates()
    {
      const string IntermediateGp = "Intermediate";
      // VCF is shown as an intermediate by calling the same delegate the density formulas use, so
      // the displayed factor matches the one applied.
      AddIntermediate(IntermediateGp, "VCF", Calc_VCFOutput, false, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitOutputs()
    {
      const string OutputGp = "Outputs";

      AddOutput(OutputGp, "rho_sOutput", "ρs", Calc_rho_sOutput, false, new UTDensity(), DensityUnits.Kgperm3);
      AddOutput(OutputGp, "rhoOutput", "ρ", Calc_rhoOutput, false, new UTDensity(), DensityUnits.Kgperm3);
      AddOutput(OutputGp, "RDOutput", "RD", Calc_RDOutput, false, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitActivations()
    {
      const string SolvForOptnGp = "SolvForOptnGp";
      const string CalFrmOptnGp_C1 = "CalFrmOptnGp_C1";
      const string CalFrmOptnGp_C2 = "CalFrmOptnGp_C2";
      const string CalOptnGp = "CalOptnGp";

      const string LineDenOptn = "LineDenOptn";
      const string StdDenOptn ="StdDenOptn";
      const string StdDenOptnC1 = "StdDenOptnC1";
      const string LineDenOptnC2 = "LineDenOptnC2";
      const string RDenOptnC1 = "RDenOptnC1";
      const string RDenOptnC2 = "RDenOptnC2";
      const string MoleWgtOptnC1 = "MoleWgtOptnC1";
      const string MoleWgtOptnC2 = "MoleWgtOptnC2";
      const string CRDOptn = "CRDOptn";

      Option activator;

      // Choosing line density exposes the C1 group and the line conditions T, P and Z. All three
      // C1 sources read those conditions, so the individual sources below don't repeat them.
      activator = GetOptionGroup(SolvForOptnGp).GetOption(LineDenOptn);
      activator.Activates(GetOptionGroup(CalFrmOptnGp_C1));
      activator.Activates(GetInput("TInput"));
      activator.Activates(GetInput("PInput"));
      activator.Activates(GetInput("ZInput"));
      
      // From standard density, the base conditions feed VCF and line density is ρs·VCF.
      activator = GetOptionGroup(CalFrmOptnGp_C1).GetOption(StdDenOptnC1);
      activator.Activates(GetOptionGroup(CalOptnGp));
      activator.Activates(GetInput("TbInput"));
      activator.Activates(GetInput("PbInput"));
      activator.Activates(GetInput("ZbInput"));
      activator.Activates(GetInput("rho_sInput"));
      activator.Activates(GetIntermediate("VCF"));
      activator.Activates(GetOutput("rhoOutput"));

      // The molecular-weight source needs only Mr beyond the line conditions, because it doesn't
      // use VCF.
      activator = GetOptionGroup(CalFrmOptnGp_C1).GetOption(MoleWgtOptnC1);
      activator.Activates(GetOptionGroup(CalOptnGp));
      activator.Activates(GetInput("MrInput"));
      activator.Activates(GetOutput("rhoOutput"));

      // The relative-density source leaves CalOptnGp off, so the relative-density checkbox isn't
      // offered here. It also shows rho_sOutput, because line density is built from the deduced
      // standard density.
      activator = GetOptionGroup(CalFrmOptnGp_C1).GetOption(RDenOptnC1);
      activator.Activates(GetInput("TbInput"));
      activator.Activates(GetInput("PbInput"));
      activator.Activates(GetInput("ZbInput"));
      activator.Activates(GetInput("RDInput"));
      activator.Activates(GetInput("rho_aInput"));
      activator.Activates(GetIntermediate("VCF"));
      activator.Activates(GetOutput("rho_sOutput"));
      activator.Activates(GetOutput("rhoOutput"));

      // Choosing standard density only exposes the C2 group. Each C2 source below activates its
      // own inputs.
      GetOptionGroup(SolvForOptnGp).GetOption(StdDenOptn).Activates(GetOptionGroup(CalFrmOptnGp_C2));

      activator =  GetOptionGroup(CalFrmOptnGp_C2).GetOption(LineDenOptnC2);
      activator.Activates(GetOptionGroup(CalOptnGp));
      activator.Activates(GetInput("TbInput"));
      activator.Activates(GetInput("PbInput"));
      activator.Activates(GetInput("ZbInput"));
      activator.Activates(GetInput("TInput"));
      activator.Activates(GetInput("PInput"));
      activator.Activates(GetInput("ZInput"));
      activator.Activates(GetInput("rhoInput"));
      activator.Activates(GetIntermediate("VCF"));
      activator.Activates(GetOutput("rho_sOutput"));

      // From relative density only RD and air density are needed, since Calc_rho_s ignores
      // pressure and temperature.
      activator = GetOptionGroup(CalFrmOptnGp_C2).GetOption(RDenOptnC2);
      activator.Activates(GetInput("RDInput"));
      activator.Activates(GetInput("rho_aInput"));
      activator.Activates(GetOutput("rho_sOutput"));

      activator = GetOptionGroup(CalFrmOptnGp_C2).GetOption(MoleWgtOptnC2);
      activator.Activates(GetOptionGroup(CalOptnGp));
      activator.Activates(GetInput("TbInput"));
      activator.Activates(GetInput("PbInput"));
      activator.Activates(GetInput("ZbInput"));
      activator.Activates(GetInput("MrInput"));
      activator.Activates(GetOutput("rho_sOutput"));

      // Ticking the relative-density checkbox adds air density and the RD output on top of
      // whatever the chosen source already shows.
      activator = GetOptionGroup(CalOptnGp).GetOption(CRDOptn);
      activator.Activates(GetInput("rho_aInput"));
      activator.Activates(GetOutput("RDOutput"));
    }

    /// <summary>
    /// Volume correction factor from base to line conditions. Example: P=2,000,000, Tb=288.15,
    /// Zb=1, Pb=101,325, T=300, Z=0.9 gives 576,300,000 / 27,357,750 ≈ 21.07.
    /// </summary>
    double Calc_VCFOutput()
    {
      var P = ((double)GetInput("PInput").InputUnit);
      var Tb = ((double)GetInput("TbInput").InputUnit);
      var Zb = ((double)GetInput("ZbInput").InputUnit);
      var Pb = ((double)GetInput("PbInput").InputUnit);
      var T = ((double)GetInput("TInput").InputUnit);
      var Z = ((double)GetInput("ZInput").InputUnit);

      return Calc_VCF(P, Tb, Zb, Pb, T, Z);
    }

    /// <summary>
    /// Every value is read before branching, including VCF and the deduced standard density. With
    /// zero inputs these come out as Infinity or NaN rather than throwing, and only the chosen
    /// branch's result is returned.
    /// </summary>
    double Calc_rhoOutput()
    {
      var rho_s = ((double)GetInput("rho_sInput").InputUnit);
      var VCF = Calc_VCFOutput();
      var rhoSDeduced = Calc_rho_sOutput();

      var Mr = ((double)GetInput("MrInput").InputUnit);
      var P = ((double)GetInput("PInput").InputUnit);
      var Z = ((double)GetInput("ZInput").InputUnit);
      var T = ((double)GetInput("TInput").InputUnit);

      // From standard density, ρ = ρs·VCF, e.g. 0.8 × 21.07 ≈ 16.85. The relative-density source
      // reuses Calc_rho_sOutput, which returns RD·ρa while line density is solved. Any other state
      // falls through to the molecular-weight formula, including the standard-density solve that
      // Calc_RDOutput can reach.
      if(GetOptionGroup("SolvForOptnGp").GetOption("LineDenOptn").BoolValue && GetOptionGroup("CalFrmOptnGp_C1").GetOption("StdDenOptnC1").BoolValue)
        return Calc_rho(rho_s, VCF);
      else if (GetOptionGroup("SolvForOptnGp").GetOption("LineDenOptn").BoolValue && GetOptionGroup("CalFrmOptnGp_C1").GetOption("RDenOptnC1").BoolValue)
        return Calc_rho(rhoSDeduced, VCF);
      else
        return Calc_rho_MoleWgtOptnC1(Mr, P, Z, T);
    }

    /// <summary>
    /// Standard density is needed in three ways: as an output when solving standard density, as an
    /// input to line density from relative density, and as the fallback for Calc_RDOutput.
    /// </summary>
    double Calc_rho_sOutput()
    {
      var RD = ((double)GetInput("RDInput").InputUnit);
      var rho_a = ((double)GetInput("rho_aInput").InputUnit);

      var rho = ((double)GetInput("rhoInput").InputUnit);
      var VCF = Calc_VCFOutput();

      var Mr = ((double)GetInput("MrInput").InputUnit);
      var Pb = ((double)GetInput("PbInput").InputUnit);
      var Zb = ((double)GetInput("ZbInput").InputUnit);
      var Tb = ((double)GetInput("TbInput").InputUnit);

      // When standard density is solved, the C2 source picks the formula. Otherwise this delegate
      // only serves the line-density path and returns RD·ρa, e.g. 0.7 × 1.225 = 0.8575.
      if (GetOptionGroup("SolvForOptnGp").GetOption("StdDenOptn").BoolValue)
      {
        if (GetOptionGroup("CalFrmOptnGp_C2").GetOption("LineDenOptnC2").BoolValue) 
          return Calc_rho_s_LineDenOptnC2(rho, VCF);
        else if (GetOptionGroup("CalFrmOptnGp_C2").GetOption("RDenOptnC2").BoolValue)
          return Calc_rho_s(RD, rho_a);
        else
          return Calc_rho_s_MoleWgtOptnC2(Mr, Pb, Zb, Tb);
      }
      else
        return Calc_rho_s(RD, rho_a);

    }

    /// <summary>
    /// Both density delegates run first, so one call evaluates the VCF chain more than once.
    /// </summary>
    double Calc_RDOutput()
    {
      var rho =  Calc_rhoOutput();
      var rho_a = ((double)GetInput("rho_aInput").InputUnit);

      var rhoSDeduced = Calc_rho_sOutput();

      // Line density is divided by air density only when the checkbox is ticked and line density
      // is solved. Every other state divides the standard density result by air density. Example:
      // 0.8575 / 1.225 = 0.7.
      if (GetOptionGroup("CalOptnGp").GetOption("CRDOptn").BoolValue && GetOptionGroup("SolvForOptnGp").GetOption("LineDenOptn").BoolValue)
        return Calc_RD(rho, rho_a);
      else
        return Calc_RD(rhoSDeduced, rho_a);
    }

    /// <summary>
    /// A zero Pb, T or Z makes the denominator zero, and the double result becomes Infinity or NaN.
    /// </summary>
    private static double Calc_VCF(double P, double Tb, double Zb, double Pb, double T, double Z)
    {
      return (P * Tb * Zb) / (Pb * T * Z);
    }

    private static double Calc_rho(double rho_s, double VCF)
    {
      return (rho_s * VCF);
    }

    /// <summary>
    /// The same relation as Calc_rho_s_MoleWgtOptnC2, but evaluated at line conditions instead of
    /// base conditions.
    /// </summary>
    private static double Calc_rho_MoleWgtOptnC1(double Mr, double P, double Z, double T)
    {
        return Mr*P/(Z*GasConstantR*T); // Kg/m3
    }

    private static double Calc_rho_s(double RD, double rho_a)
    {
      return (RD * rho_a);
    }

    /// <summary>
    /// Inverse of Calc_rho: it undoes the base-to-line correction, so 16.85 / 21.07 ≈ 0.8.
    /// </summary>
    private static double Calc_rho_s_LineDenOptnC2(double rho, double VCF)
    {
        return rho/VCF;
    }

    private static double Calc_rho_s_MoleWgtOptnC2(double Mr, double Pb, double Zb, double Tb)
    {
        return Mr*Pb/(Zb*GasConstantR*Tb); // Kg/m3
    }

    private static double Calc_RD(double rho, double rho_a)
    {
      return (rho/rho_a);
    }
  }
}
