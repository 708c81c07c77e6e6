/*
 * Adds totalisation to the C281 Venturi flow calculation. It keeps a private C203 instance and
 * takes C203's elapsed-time and totals option groups, and its time and start/end total inputs, as
 * its own. Each totals output is a delegate that first copies the current flow rates from this
 * calculation's outputs into C203's Mass, Volume, StdVolume, NormVolume and Energy inputs, and
 * then reads the named C203 output. When the gas option is set, C203 is fed from the C261 outputs;
 * otherwise it is fed from the C262 outputs. Mass always comes from C271qm. Activations link each
 * input and output to the ElapsedTime, CalcFor and Totals options.
 */
using System;
using Mitevik.UnitConverter;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C291 : C281
    {

        /// <summary>
        /// These constants are the calculation's descriptive metadata; the constructor copies each
        /// one into the matching base property.
        /// </summary>
        public const string CalcTitle = "ISO 5167 Venturi Totalisation";
        public const string CalcCRef = "C291";
        public const string CalcFRef = null;
        public const string CalcKRef = "K219";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "22/11/2013";

        /// <summary>
        /// C# runs instance field initializers before the base-class constructor. So c203 already
        /// exists if any of the Init overrides below run during base construction, and every one of
        /// them dereferences it.
        /// </summary>
        C203 c203 = new C203();
		
        #region [---------- Constructor ----------]
        public C291()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture reads the constant as day/month/year, so the result does not
            // depend on the culture of the machine running it.
            LastModified = DateTime.Parse(CalcLastModified,
                new System.Globalization.CultureInfo("en-GB", false));
            // Phase 1 Only - Flow calc only
            GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            // Flow is set to true before SolveFor is passed to ExcludeActivation, so the forced
            // choice is already in place when the group is excluded.
            ExcludeActivation(GetOptionGroup("SolveFor"));
            // C203's CalculateFor group is not added to this calculation, so the ObVol setting can
            // only be changed here on the embedded instance.
            c203.GetOptionGroup("CalculateFor").GetOption("ObVol").Value = false;
        }
        #endregion

        #region [---------- Initialisation ----------]
        protected override void InitOptionGroups()
        {
            // Base groups are registered first, then C203's ElapsedTime and Totals groups are
            // added. InitActivations relies on being able to look up every one of them by name
            // through GetOptionGroup.
            base.InitOptionGroups();

            // Get option groups from C203
            AddOptionGroup(c203.GetOptionGroup("ElapsedTime"));
            AddOptionGroup(c203.GetOptionGroup("Totals"));
        }

        protected override void InitInputs()
        {
            base.InitInputs();

            // Each C203 input is registered under a category label: "Time" for duration, start and
            // end, and "Start total" or "End total" for the meter readings.
            AddInput( c203.GetInput("Duration"), "Time" );

            AddInput( c203.GetInput("Start"), "Time" );
            AddInput( c203.GetInput("End"), "Time" );

            AddInput( c203.GetInput("StartMass"), "Start total" );
            AddInput( c203.GetInput("StartVolume"), "Start total" );
            AddInput( c203.GetInput("StartStdVolume"), "Start total" );
            AddInput( c203.GetInput("StartNormVolume"), "Start total" );
            AddInput( c203.GetInput("StartEnergy"), "Start total" );
            // The rename is done after AddInput, through this calculation's GetInput, so the
            // displayed label of the registered input becomes "Observed volume".
            GetInput("StartVolume").Name = "Observed volume";


            AddInput( c203.GetInput("EndMass"), "End total" );
            AddInput( c203.GetInput("EndVolume"), "End total" );
            AddInput( c203.GetInput("EndStdVolume"), "End total" );
            AddInput( c203.GetInput("EndNormVolume"), "End total" );
            AddInput( c203.GetInput("EndEnergy"), "End total" );
            GetInput("EndVolume").Name = "Observed volume";
        }

        protected override void InitConstants()
        {
            base.InitConstants();
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();

        }

        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Duration is reported in hours and is only activated by the ElapsedTime StartEnd
            // option. When the user enters Duration directly, this output is not activated.
            AddOutput( "Duration",
                      "Duration", delegate () { return Get203Output("Duration"); },
                      false, new UTTime(),
                      TimeUnits.hour );

            // Every Totals and Displayed Totals output except mass in air is a thin delegate over
            // Get203Output. Each read therefore reconfigures C203 from the current flow outputs
            // before taking its value.
            AddOutput( "Totals", "TotalMass", "Mass",
                      delegate { return Get203Output("TotalMass"); },
                      false, new UTMass(),
                      MassUnits.Kg );
            // Mass in air is computed locally from the TotalMass output rather than taken from
            // C203.
            AddOutput( "Totals", "TotalMassInAir", "Mass in air",
                      delegate { return Qm_airTotal(); },
                      false, new UTMass(),
                      MassUnits.Kg );
            AddOutput( "Totals", "TotalVolume", "Observed volume",
                      delegate { return Get203Output("TotalVolume"); },
                      false, new UTVolume(),
                      VolumeUnits.m3 );
            AddOutput( "Totals", "TotalStdVolume", "Standard volume",
                      delegate { return Get203Output("TotalStdVolume"); },
                      false, new UTStandardVolume(),
                      StandardVolumeUnits.m3 );
            AddOutput( "Totals", "TotalNormVolume", "Normal volume",
                      delegate { return Get203Output("TotalNormVolume"); },
                      false, new UTNormalVolume(),
                      NormalVolumeUnits.m3 );
            AddOutput( "Totals", "TotalEnergy", "Energy",
                      delegate { return Get203Output("TotalEnergy"); },
                      false, new UTEnergy(),
                      EnergyUnits.GJ );

            // The Displayed Totals outputs mirror the Totals outputs and use the same units: kg,
            // m3 and GJ.
            AddOutput( "Displayed Totals", "DisplayedMass", "Mass",
                      delegate { return Get203Output("DisplayedMass"); },
                      false, new UTMass(),
                      MassUnits.Kg );
            AddOutput( "Displayed Totals", "DisplayedVolume", "Observed volume",
                      delegate { return Get203Output("DisplayedVolume"); },
                      false, new UTVolume(),
                      VolumeUnits.m3 );
            AddOutput( "Displayed Totals", "DisplayedStdVolume", "Standard volume",
                      delegate { return Get203Output("DisplayedStdVolume"); },
                      false, new UTStandardVolume(),
                      StandardVolumeUnits.m3 );
            AddOutput( "Displayed Totals", "DisplayedNormVolume", "Normal volume",
                      delegate { return Get203Output("DisplayedNormVolume"); },
                      false, new UTNormalVolume(),
                      NormalVolumeUnits.m3 );
            AddOutput( "Displayed Totals", "DisplayedEnergy", "Energy",
                      delegate { return Get203Output("DisplayedEnergy"); },
                      false, new UTEnergy(),
                      EnergyUnits.GJ );
            
		}

        protected override void InitActivations()
        {
            base.InitActivations();

            // The two ElapsedTime options choose how elapsed time is given: the Duration option
            // activates the Duration input, and StartEnd activates the Start and End inputs plus
            // the computed Duration output.
            GetOptionGroup("ElapsedTime").GetOption("Duration").Activates(
                GetInput("Duration")  );

            Option option = GetOptionGroup("ElapsedTime").GetOption("StartEnd");
            option.Activates( GetInput("Start") );
            option.Activates( GetInput("End") );
            option.Activates( GetOutput("Duration") );


            // Each CalcFor quantity (Observed, Mass, Standard, Normal, Energy) follows the same
            // pattern. Its total output is activated by the quantity alone. Its start and end
            // inputs and its displayed output are also passed the Totals StartEnd option as a
            // second argument.
            option = GetOptionGroup("CalcFor").GetOption("Observed");
            option.Activates( GetInput("StartVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetInput("EndVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetOutput("TotalVolume") );
            option.Activates( GetOutput("DisplayedVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalcFor").GetOption("Mass");
            option.Activates( GetInput("StartMass"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetInput("EndMass"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetOutput("TotalMass") );
            option.Activates( GetOutput("DisplayedMass"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalcFor").GetOption("Standard");
            option.Activates( GetInput("StartStdVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetInput("EndStdVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetOutput("TotalStdVolume") );
            option.Activates( GetOutput("DisplayedStdVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalcFor").GetOption("Normal");
            option.Activates( GetInput("StartNormVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetInput("EndNormVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetOutput("TotalNormVolume") );
            option.Activates( GetOutput("DisplayedNormVolume"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalcFor").GetOption("Energy");
            option.Activates( GetInput("StartEnergy"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetInput("EndEnergy"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates( GetOutput("TotalEnergy") );
            option.Activates( GetOutput("DisplayedEnergy"),
                              GetOptionGroup("Totals").GetOption("StartEnd"));

            // The mass-in-air total is activated by the CalcFor option "Mass in air" together with
            // the LiquidOptn option from the o_flOptnGp group.
            GetOptionGroup("CalcFor").GetOption("Mass in air").Activates(
                GetOutput("TotalMassInAir"),
                GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") );

		}
        #endregion

        #region [---------- Outputs ----------]
        double Get203Output(string id)
        {
            // C203 is reconfigured on every call, so the value read always reflects this
            // calculation's flow outputs at that moment. Reading before configuring would return
            // results based on whatever inputs C203 last held.
            ConfigureC203();
            // OutputUnit is cast to double, so every C203 output used here must yield a numeric
            // value.
            return (double)(c203.GetOutput( id ).OutputUnit);
        }

        void ConfigureC203()
        {   // connecting C203 inputs
            
            // Mass is always determined by C27x
            c203.GetInput("Mass").Value = (double)(GetOutput("C271qm").OutputUnit);
            // When the GasOptn option is true, volumes and energy come from the C261 outputs. Any
            // other state falls through to the C262 outputs.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                c203.GetInput("Volume").Value =
                    (double)(GetOutput("C261QvOutput").OutputUnit);
                c203.GetInput("StdVolume").Value =
                    (double)(GetOutput("C261QsOutput").OutputUnit);
                c203.GetInput("NormVolume").Value =
                    (double)(GetOutput("C261QnOutput").OutputUnit);
                c203.GetInput("Energy").Value =
                    (double)(GetOutput("C261QeOutput").OutputUnit);
            }
            else
            {
                // In this branch, observed, standard and normal volumes and energy are read from
                // the C262 outputs.
                c203.GetInput("Volume").Value = (double)(GetOutput("C262Observed").OutputUnit);
                c203.GetInput("StdVolume").Value =
                    (double)GetOutput("C262Standard").OutputUnit;
                c203.GetInput("NormVolume").Value =
                    (double)GetOutput("C262Normal").OutputUnit;
                c203.GetInput("Energy").Value = (double)GetOutput("C262Energy").OutputUnit;
            }
        }

        /// <summary>
        /// Scales the mass total by the mass-in-air density over the standard density. For example,
        /// 1000 kg at a standard density of 850 gives 1000 × 848.928 / 850 ≈ 998.739 kg.
        /// </summary>
        double Qm_airTotal()
        {
            // TotalMass is itself read through GetOutput, so it goes through the same C203
            // configuration as the other totals. Because the arithmetic is double, a zero
            // StdDensityForAir gives infinity or NaN instead of throwing.
            return (double)GetOutput("TotalMass").OutputUnit
                * rhos_air() / StdDensityForAir();
        }

        #endregion
    }
}
