using System.ComponentModel;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;

namespace Mitevik.UncertaintyPlus.Library
{
  #region BL201 explanation

  // **************************************************
  // Algorithms for quantifying uncertainty of a flow meter address a single
  // meter or meter run. When a metering station consists of parallel meter
  // runs, users have the option to select between entering uncertainties
  // for individual runs or for the full station. The former approach is
  // taken when selecting option 1 in input cell B4 (as shown in highlighted
  // cell B4 below). Parallel meter uncertainties are combined using
  // Eq. (3-31). Meter metrology inputs are grouped by station uncertainty
  // option; therefore, users should update all of these cells accordingly.
  // Note that if input cell B9 is left blank, then the line uncertainty will
  // carry over from the corresponding base calculation.
  // https://www.nist.gov/system/files/documents/pml/div683/Metering_SMET_Section_3_Uncertainty_-_Revised_2020-10-21.xlsm

  // A single meter is the default.
  // **************************************************
  /*
  BL201=IF($B$4=1,
    CL201,
    DL201) & "

  ' The uncertainty of one or more individual meter runs is
  ' = " & CL201 & "%.

  'When meter runs operate in parallel, their uncertainties are
  ' combined using Eq. (3-31),
  'uC = " & DL201 & "%."
    CL201=BK199    
    DL201=SQRT(SUMSQ(MIN(K201,0.995*CL201),MIN(K203,0.995*CL201)))/$B$79
    BK199=SQRT(((1-$B$78)^2*CK192)+($B$78^2*CK197))
    
    $B$4 = "Single or parallel meter runs"
    $B$78 = NM

    K201 = One parallel meter
    K203 = Another parallel meter
    */
  #endregion
  public class MultipleMeter: BaseModule
  {
    private OptionGroup stationUncOptionGroup; // question of SS or PM
    private OptionGroup correlationCoeffOptionGroup; // all spreadsheets have this theoretical limitation of 0.995 in it
    private OptionGroup NMOptionGroup; // number of parallel meters

    protected BL201 bl201 = new BL201();

    public MultipleMeter()
    {
    }

    protected override void InitOptionGroups()
    {
      base.InitOptionGroups();
      // Single stream is the default selection, matching the single meter default described above.
      stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
      stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
      stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);
      stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

      correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
      // CK198, CK199: Default or user-entered?
      correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true, true);
      correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false, true);
      correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

      //N M: Number of parallel meters
      NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
      NMOptionGroup.AddNamedOption("2", "2", true, true);
      // Adds options "3" to "99", so together with "2" the user can pick between 2 and 99 parallel
      // meters. A single meter is covered by the station option, not by this group.
      for (int iter = 3; iter < 100; iter++)
      {
        NMOptionGroup.AddNamedOption(iter.ToString(), iter.ToString(), false, true);
      }
      NMOptionGroup.PropertyChanged += NMOptionChange;

    }

    /// <summary>
    /// No action is needed here, because the meter count is read in CalculateModule.
    /// </summary>
    private void NMOptionChange(object sender, PropertyChangedEventArgs e)
    {
    }

    private void CorrelationCoeffOptionChange(object sender, PropertyChangedEventArgs e)
    {
      // User-entered correlation data enables the full set of bl201 meter inputs; default data
      // disables them again.
      if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue == true) // UserEntered
      {
        this.IsActiveTrue();
      }
      else
      {
        this.IsActiveFalse();
      }

    }

    /// <summary>
    /// Call this when there is a change in the SStream/PStream buttons
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void StationUncOptionChange(object sender, PropertyChangedEventArgs e)
    {

      if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue == true)
      {
        base.ShowMultipleMeterContent = true;
        bl201.ShowMultipleMeterInReport = 1;

        // Switching to parallel streams only enables the meter inputs if user-entered correlation
        // data is already chosen; with the default data they stay as they were.
        if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue == true)
        {
          this.IsActiveTrue();
        }

      }
      else
      {
        base.ShowMultipleMeterContent = false;
        bl201.ShowMultipleMeterInReport = 0;
        // Going back to a single stream disables the meter inputs whatever the correlation choice,
        // so user-entered data only takes part in parallel mode.
        this.IsActiveFalse();
      }


    }



    /// <summary>
    /// Disables every meter input used by bl201. The names must match the input ids bl201 defines,
    /// and this list must stay in step with IsActiveTrue.
    /// </summary>
    private void IsActiveFalse()
    {
      bl201.GetInput("IntMeterDia").IsActive = false;
      bl201.GetInput("ExtMeterDia").IsActive = false;
      bl201.GetInput("YoungMod").IsActive = false;
      bl201.GetInput("TempCoeff").IsActive = false;
      bl201.GetInput("CalibPress").IsActive = false;
      bl201.GetInput("CaliTemp").IsActive = false;
      bl201.GetInput("Pressure").IsActive = false;
      bl201.GetInput("Temperature").IsActive = false;

      bl201.GetInput("VelocityResolution").IsActive = false;
      bl201.GetInput("Calibration").IsActive = false;
      bl201.GetInput("Linearity").IsActive = false;
      bl201.GetInput("Accuracy").IsActive = false;
      bl201.GetInput("Drift").IsActive = false;
      bl201.GetInput("Computation").IsActive = false;

      bl201.GetInput("Repeatability").IsActive = false;
      bl201.GetInput("InstallEff").IsActive = false;
    }


    /// <summary>
    /// Mirror of IsActiveFalse; any input added to one list must be added to the other, or it stays
    /// stuck in one state.
    /// </summary>
    private void IsActiveTrue()
    {
      bl201.GetInput("IntMeterDia").IsActive = true;
      bl201.GetInput("ExtMeterDia").IsActive = true;
      bl201.GetInput("YoungMod").IsActive = true;
      bl201.GetInput("TempCoeff").IsActive = true;
      bl201.GetInput("CalibPress").IsActive = true;
      bl201.GetInput("CaliTemp").IsActive = true;
      bl201.GetInput("Pressure").IsActive = true;
      bl201.GetInput("Temperature").IsActive = true;

      bl201.GetInput("VelocityResolution").IsActive = true;
      bl201.GetInput("Calibration").IsActive = true;
      bl201.GetInput("Linearity").IsActive = true;
      bl201.GetInput("Accuracy").IsActive = true;
      bl201.GetInput("Drift").IsActive = true;
      bl201.GetInput("Computation").IsActive = true;

      bl201.GetInput("Repeatability").IsActive = true;

      bl201.GetInput("InstallEff").IsActive = true;
    }

    protected override void InitInputs()
    {
      base.InitInputs();

    }

    protected override void InitConstants()
    {

    }

    protected override void InitIntermediates()
    {

    }

    protected override void InitOutputs()
    {
      // Outputs are taken from bl201 and placed in one group, so the station results for all four
      // flow quantities are reported together.
      Output volumeFlowMM = this.AddOutput(bl201.GetOutput("VolumeFlowMM"), true, "MultipleMeterOutputGroup");
      Output obVolExpAbsMM = this.AddOutput(bl201.GetOutput("ObVolExpAbsMM"), true, "MultipleMeterOutputGroup");
      Output obVolExpRelMM = this.AddOutput(bl201.GetOutput("ObVolExpRelMM"), true, "MultipleMeterOutputGroup");

      Output StdFlowRateMM = this.AddOutput(bl201.GetOutput("StdFlowRateMM"), true, "MultipleMeterOutputGroup");
      Output stdExpAbsMM = this.AddOutput(bl201.GetOutput("StdExpAbsMM"), true, "MultipleMeterOutputGroup");
      Output stdExpRelMM = this.AddOutput(bl201.GetOutput("StdExpRelMM"), true, "MultipleMeterOutputGroup");

      Output MassFlowMM = this.AddOutput(bl201.GetOutput("MassFlowMM"), true, "MultipleMeterOutputGroup");
      Output massExpAbsMM = this.AddOutput(bl201.GetOutput("MassExpAbsMM"), true, "MultipleMeterOutputGroup");
      Output massExpRelMM = this.AddOutput(bl201.GetOutput("MassExpRelMM"), true, "MultipleMeterOutputGroup");

      Output energyFlowRateMM = this.AddOutput(bl201.GetOutput("EnergyFlowRateMM"), true, "MultipleMeterOutputGroup");
      Output energyExpAbsMM = this.AddOutput(bl201.GetOutput("EnergyExpAbsMM"), true, "MultipleMeterOutputGroup");
      Output energyExpRelMM = this.AddOutput(bl201.GetOutput("EnergyExpRelMM"), true, "MultipleMeterOutputGroup");

      // Needed to make visible the MM outputs
      AddUncertaintyMMOutput("Observed volume flow rate", volumeFlowMM, obVolExpAbsMM, obVolExpRelMM);
      AddUncertaintyMMOutput("Standard volume flow rate", StdFlowRateMM, stdExpAbsMM, stdExpRelMM);
      AddUncertaintyMMOutput("Mass flow rate", MassFlowMM, massExpAbsMM, massExpRelMM);
      AddUncertaintyMMOutput("Energy flow rate", energyFlowRateMM, energyExpAbsMM, energyExpRelMM);
    }

    protected override void InitActivations()
    {
      base.InitActivations();

      // The correlation and meter count groups are only relevant to parallel runs, so the
      // ParallelStreams option controls their activation.
      stationUncOptionGroup.GetOption("ParallelStreams").Activates(this.GetOptionGroup("CorrelationCoeff"));
      stationUncOptionGroup.GetOption("ParallelStreams").Activates(this.GetOptionGroup("NMx"));

    }

   




    protected void CalculateModule()
    {
      base.CalculateModule();


      // BL201 values are set here instead of at input assign time because input time is before MM/MF selection decision

      double nm = 2;
      // The default of 2 does not survive a failed parse: TryParse sets nm to 0 when the selected
      // id is not numeric. Option ids here are "2" to "99", so parsing succeeds for every option
      // added in InitOptionGroups.
      double.TryParse(NMOptionGroup.SelectedOption.Id, out nm);
      bl201.GetInput(Inputs.NM.ToString()).Value = nm;

      // Option value assignments, at the last possible (synchronous) moment

      bl201.GetOptionGroup("StationUnc").GetOption("SingleStream").Value = GetOptionGroup("StationUnc").GetOption("SingleStream").BoolValue;
      bl201.GetOptionGroup("StationUnc").GetOption("ParallelStreams").Value = GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;

      bl201.GetOptionGroup("CorrelationCoeff").GetOption("Default").Value = correlationCoeffOptionGroup.GetOption("Default").BoolValue;
      bl201.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").Value = correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;
    }
  }
}
