/*
 * Turns flow rates and an elapsed time into accumulated totals for up to five quantities: volume,
 * mass, standard volume, normal volume and energy. Elapsed time is either typed in directly or
 * derived from start and end date-times by DurationOutput, and TotalsOutput multiplies the chosen
 * rate input by it. When start and end totals are entered, DisplayedTotal reports their
 * difference. InitActivations ties each CalculateFor option to its own rate input and outputs, and
 * ties the start/end total inputs and displayed totals also to the Totals option. Inputs, outputs
 * and helpers are linked through shared string Ids.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl {
  public class C203 : Calculation {
    public const string CalcTitle = "Totalisation conversion";
    public const string CalcCRef = "C203";
    /// <summary>
    /// FRef and KRef are left null here, unlike C199 and C200.
    /// </summary>
    public const string CalcFRef = null;
    public const string CalcKRef = null;
    public const int CalcRevision = 1;
    public const string CalcLastModified = "24/01/2013";

    public C203() {
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
    }

    #region Metadata

    protected override void InitOptionGroups() {
      // A MultipleOption group, so several quantities can be chosen together; only volume is on by
      // default.
      OptionGroup CalcOptn = AddOptionGroup(OptionGroupType.MultipleOption, "CalculateFor", "Flowrates");
      CalcOptn.AddNamedOption("ObVol", "Volume", true);
      CalcOptn.AddOption("Mass", false);
      CalcOptn.AddNamedOption("StdVol", "Standard volume", false);
      CalcOptn.AddNamedOption("NormVol", "Normal volume", false);
      CalcOptn.AddOption("Energy", false);

      // TotalsOutput checks only the Duration option here; whenever it is off, elapsed time comes
      // from the Start and End path.
      OptionGroup ElapsedTime = AddOptionGroup(OptionGroupType.Radio, "ElapsedTime", "Enter elapsed time as");
      ElapsedTime.AddOption("Duration", true);
      ElapsedTime.AddNamedOption("StartEnd", "Start and end time");

      OptionGroup TotalsOpt = AddOptionGroup(OptionGroupType.MultipleOption, "Totals", true);
      TotalsOpt.AddNamedOption("StartEnd", "Use start and end totals");
    }

    protected override void InitInputs() {
      // Start and End are date-time inputs whose numeric InputUnit values DurationOutput
      // subtracts.
      AddInput("Default", "Duration", 0, false, new UTTime(), TimeUnits.s);
      AddInput("Default", "Start", "Start time", 0, false, new UTDateTime(), DateTimeUnits.DateTime);
      AddInput("Default", "End", "End Time", 0, false, new UTDateTime(), DateTimeUnits.DateTime);

      // Each rate input's Id (Volume, Mass, StdVolume, NormVolume, Energy) is the key TotalsOutput
      // reads and also the suffix DisplayedTotal appends to "Start" and "End", so renaming one
      // here breaks those lookups unless the total inputs and output lambdas change with it.
      AddInput("Flowrate", "Volume", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
      AddInput("Flowrate", "Mass", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
      AddInput("Flowrate", "StdVolume", "Standard volume", 0, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
      AddInput("Flowrate", "NormVolume", "Normal volume", 0, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
      AddInput("Flowrate", "Energy", "Energy", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);

      // Start and end total Ids must be exactly "Start" or "End" followed by the rate Id, because
      // DisplayedTotal builds them by string concatenation.
      AddInput("Start total", "StartVolume", "Volume", 0, false, new UTVolume(), VolumeUnits.m3);
      AddInput("Start total", "StartMass", "Mass", 0, false, new UTMass(), MassUnits.Kg);
      AddInput("Start total", "StartStdVolume", "Standard volume", 0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
      AddInput("Start total", "StartNormVolume", "Normal volume", 0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
      AddInput("Start total", "StartEnergy", "Energy", 0, false, new UTEnergy(), EnergyUnits.MJ);

      AddInput("End total", "EndVolume", "Volume", 0, false, new UTVolume(), VolumeUnits.m3);
      AddInput("End total", "EndMass", "Mass", 0, false, new UTMass(), MassUnits.Kg);
      AddInput("End total", "EndStdVolume", "Standard volume", 0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
      AddInput("End total", "EndNormVolume", "Normal volume", 0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
      AddInput("End total", "EndEnergy", "Energy", 0, false, new UTEnergy(), EnergyUnits.MJ);
    }

    protected override void InitConstants() {
    }

    protected override void InitIntermediates() {
    }

    protected override void InitOutputs() {
      // This derived Duration output shares its Id with the Duration input but is a separate item,
      // which TotalsOutput reaches through GetOutput rather than GetInput.
      AddOutput("Default", "Duration", DurationOutput, false, new UTTime(), TimeUnits.s);

      // The flowrate outputs echo their inputs unchanged.
      AddOutput("Flowrate", "FlowVolume", "Volume", () => {return (double)GetInput("Volume").InputUnit;},false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
      AddOutput("Flowrate", "FlowMass", "Mass", () => {return (double)GetInput("Mass").InputUnit;},false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
      AddOutput("Flowrate", "FlowStdVolume", "Standard volume", () => {return (double)GetInput("StdVolume").InputUnit;},false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
      AddOutput("Flowrate", "FlowNormVolume", "Normal volume", () => {return (double)GetInput("NormVolume").InputUnit;},false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
      AddOutput("Flowrate", "FlowEnergy", "Energy", () => {return (double)GetInput("Energy").InputUnit;},false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);

      // Each total is rate × elapsed time from TotalsOutput, keyed by the rate input's Id.
      AddOutput("Totals", "TotalVolume", "Volume", () => { return TotalsOutput("Volume"); }, false, new UTVolume(), VolumeUnits.m3);
      AddOutput("Totals", "TotalMass", "Mass", () => { return TotalsOutput("Mass"); }, false, new UTMass(), MassUnits.Kg);
      AddOutput("Totals", "TotalStdVolume", "Standard volume", () => { return TotalsOutput("StdVolume"); }, false, new UTStandardVolume(), StandardVolumeUnits.m3);
      AddOutput("Totals", "TotalNormVolume", "Normal volume", () => { return TotalsOutput("NormVolume"); }, false, new UTNormalVolume(), NormalVolumeUnits.m3);
      AddOutput("Totals", "TotalEnergy", "Energy", () => { return TotalsOutput("Energy"); }, false, new UTEnergy(), EnergyUnits.MJ);

      // Displayed totals are worked out from the start and end totals only, independent of the
      // rate and the elapsed time.
      AddOutput("Displayed Totals", "DisplayedVolume", "Volume", () => {return DisplayedTotal("Volume");}, false, new UTVolume(), VolumeUnits.m3);
      AddOutput("Displayed Totals", "DisplayedMass", "Mass", () => {return DisplayedTotal("Mass");}, false, new UTMass(), MassUnits.Kg);
      AddOutput("Displayed Totals", "DisplayedStdVolume", "Standard volume", () => {return DisplayedTotal("StdVolume");}, false, new UTStandardVolume(), StandardVolumeUnits.m3);
      AddOutput("Displayed Totals", "DisplayedNormVolume", "Normal volume", () => {return DisplayedTotal("NormVolume");}, false, new UTNormalVolume(), NormalVolumeUnits.m3);
      AddOutput("Displayed Totals", "DisplayedEnergy", "Energy", () => {return DisplayedTotal("Energy");}, false, new UTEnergy(), EnergyUnits.MJ);
    }

    protected override void InitActivations() {
      // Entering a duration directly needs only the Duration input.
      GetOptionGroup("ElapsedTime").GetOption("Duration")
      .Activates(GetInput("Duration"));

      Option timeOption = GetOptionGroup("ElapsedTime").GetOption("StartEnd");

      timeOption.Activates(GetInput("Start"));
      timeOption.Activates(GetInput("End"));
      // The Duration output is activated only for start/end entry, the case where DurationOutput
      // has date-times to subtract.
      timeOption.Activates(GetOutput("Duration"));

      // Each quantity repeats the same six links: rate input, flow output and total output follow
      // the quantity's option alone, while start total, end total and displayed total also take
      // the Totals StartEnd option as a second argument.
      Option volOpt = GetOptionGroup("CalculateFor").GetOption("ObVol");
      
      volOpt.Activates(GetInput("Volume"));
      volOpt.Activates(GetInput("StartVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
      volOpt.Activates(GetInput("EndVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
      volOpt.Activates(GetOutput("FlowVolume"));
      volOpt.Activates(GetOutput("TotalVolume"));
      volOpt.Activates(GetOutput("DisplayedVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

      Option massOpt = GetOptionGroup("CalculateFor").GetOption("Mass");

      massOpt.Activates(GetInput("Mass"));
      massOpt.Activates(GetInput("StartMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
      massOpt.Activates(GetInput("EndMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
      massOpt.Activates(GetOutput("FlowMass"));
      massOpt.Activates(GetOutput("TotalMass"));
      massOpt.Activates(GetOutput("DisplayedMass"), GetOptionGroup("Totals").GetOption("StartEnd"));

      Option stdvolOpt = GetOptionGroup("CalculateFor").GetOption("StdVol");

      stdvolOpt.Activates(GetInput("StdVolume"));
      stdvolOpt.Activates(GetInput("StartStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
      stdvolOpt.Activates(GetInput("EndStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
      stdvolOpt.Activates(GetOutput("FlowStdVolume"));
      stdvolOpt.Activates(GetOutput("TotalStdVolume"));
      stdvolOpt.Activates(GetOutput("DisplayedStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

      Option normvolOpt = GetOptionGroup("CalculateFor").GetOption("NormVol");

      normvolOpt.Activates(GetInput("NormVolume"));
      normvolOpt.Activates(GetInput("StartNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
      normvolOpt.Activates(GetInput("EndNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
      normvolOpt.Activates(GetOutput("FlowNormVolume"));
      normvolOpt.Activates(GetOutput("TotalNormVolume"));
      normvolOpt.Activates(GetOutput("DisplayedNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

      Option energyOpt = GetOptionGroup("CalculateFor").GetOption("Energy");

      energyOpt.Activates(GetInput("Energy"));
      energyOpt.Activates(GetInput("StartEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
      energyOpt.Activates(GetInput("EndEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
      energyOpt.Activates(GetOutput("FlowEnergy"));
      energyOpt.Activates(GetOutput("TotalEnergy"));
      // A new quantity needs these six Activates calls plus matching rate, start, end and output
      // entries using one shared Id suffix.
      energyOpt.Activates(GetOutput("DisplayedEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
    }
    #endregion

    /// <summary>
    /// Multiplying by 86400 seconds per day treats the date-time values as day counts; e.g. Start
    /// 0.5 and End 0.75 give 0.25 × 86400 = 21600 s, rounded to whole seconds. An End before Start
    /// yields a negative duration.
    /// </summary>
    private double DurationOutput() {
      double tmxS = (double)GetInput("End").InputUnit;
      double tmmS = (double)GetInput("Start").InputUnit;
      return Math.Round((tmxS - tmmS) * 86400);
    }

    /// <summary>
    /// Despite its name, fraction holds the elapsed time itself: the typed Duration input when that
    /// option is on, otherwise the Duration output computed from Start and End.
    /// </summary>
    private double TotalsOutput(string id) {
      double fraction;
      if (GetOptionGroup("ElapsedTime").GetOption("Duration").BoolValue) {
        fraction = (double)GetInput("Duration").InputUnit;
      } else {
        fraction = (double)GetOutput("Duration").OutputUnit;
      }

      // e.g. a rate value of 2 and an elapsed time of 3600 give 7200, in whatever units InputUnit
      // supplies for the two inputs.
      return (double)GetInput(id).InputUnit * fraction;
    }

    /// <summary>
    /// For id "Mass" this reads EndMass and StartMass; start 100 and end 250 give 150. The order is
    /// end minus start, so an end reading below the start one gives a negative total.
    /// </summary>
    private double DisplayedTotal(string id) {
      return (double)GetInput("End"+id).InputUnit - (double)GetInput("Start"+id).InputUnit;
    }
  }
}
