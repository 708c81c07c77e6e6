/*
 * Extends the C270 orifice calculation into a wet-gas one. The base produces an uncorrected gas
 * mass flow qm; this class applies a Chisholm-type over-reading correction to it, and can then
 * turn the corrected mass flow into observed, standard or normal volume flow or energy flow. The
 * correction comes from o_ChisOutputs, which either calls ISO5167Functions.Fun_WGC (calculated
 * exponent) or evaluates OutputsWhenOChis0 (user-entered exponent); each Chisholm intermediate or
 * output reads one cell of the returned array. Volume and energy flows are delegated to the held
 * C261 instance, and ConfigureC261 copies this object's options and inputs into it before every
 * read. Each Init* override calls its base version first, then adds the groups, inputs,
 * intermediates, outputs and activation links for the chosen options.
 */
using System;
using System.Linq;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Relies on items created by C270, such as the option groups o_flOptnGp, o_tappOptnGp,
    /// o_DenOptnGp and o_TempOptnGp, the intermediates rho, Beta, Re, D and T1, and the output qm.
    /// Each of these is looked up by its string id, so renaming one in the base breaks these
    /// lookups.
    /// </summary>
    public class C311 : C270
    {
        // Global Constants
        // The calculation name as defined in the specification
        public const String CalcTitle = "ISO 5167/TR 12748 Wet Gas Orifice Flow Calculation";
        // Calculation Reference
        public const String CalcCRef = "C311";
        // Function Reference
        public const String CalcFRef = "F072";
        /// <summary>
        /// The K reference is left null and is assigned to KRef in the constructor as it stands.
        /// </summary>
        public const String CalcKRef = null;
        // Calculation Version
        public const Int32 CalcRevision = 1;
        // Date of last modification
        public const String CalcLastModified = "24/04/2017";

        /// <summary>
        /// Long-lived helper that does the volume, energy and density conversions. It holds state
        /// between calls: ConfigureC261 overwrites its options and inputs before each read through
        /// GetC261Intermediate or GetC261Output.
        /// </summary>
        private C261 c261 = new C261();

        /// <summary>
        /// Runs after the base constructor, which is expected to have called the Init* overrides,
        /// because every GetOptionGroup, GetInput and GetIntermediate lookup here needs the items
        /// those methods create.
        /// </summary>
        public C311()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read CalcLastModified as day/month/year. A
            // month-first culture would misread or reject the string.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Four base option groups get a fixed choice: gas flow, the 2003 standard, no drain
            // hole and the isentropic temperature option. Each group is then passed to
            // ExcludeActivation after its value is set, so the choice is made before the group is
            // excluded.
            OptionGroup optnGrp;
            optnGrp = GetOptionGroup("o_flOptnGp");
            optnGrp.GetOption("GasOptn").Value = true;
            ExcludeActivation(optnGrp);
            optnGrp = GetOptionGroup("o_StdOptnGp");
            optnGrp.GetOption("2003Optn").Value = true;
            ExcludeActivation(optnGrp);
            optnGrp = GetOptionGroup("o_drainOptnGp");
            optnGrp.GetOption("NoneOptn").Value = true;
            ExcludeActivation(optnGrp);
            optnGrp = GetOptionGroup("o_T_ROptnGp");
            optnGrp.GetOption("IsenthaOptn").Value = true;
            ExcludeActivation(optnGrp);
            // The drain-hole diameter input is switched off, which matches the "NoneOptn" drain
            // choice fixed above.
            GetInput("drInput").IsActive = false;
            // The base rho intermediate is renamed because here it is the gas density that feeds
            // the density ratio, Fun_WGC and OutputsWhenOChis0.
            GetIntermediate("rho").Name = "Upstream gas density";
            // Beta, Re and the differential-pressure input each get their own warning method at
            // Critical severity, replacing the limits the base would otherwise apply.
            Output qmg_corr = GetIntermediate("Beta");
            qmg_corr.WarningMethod = BetaWarning;
            qmg_corr.WarningSeverity = WarningSeverity.Critical;
            Output Re = GetIntermediate("Re");
            Re.WarningMethod = ReWarning;
            Re.WarningSeverity = WarningSeverity.Critical;
            Input deltaPInput = GetInput("deltaPInput");
            deltaPInput.WarningMethod = P1Warning;
            deltaPInput.WarningSeverity = WarningSeverity.Critical;

            // Valid ranges are given in explicit units, so a value entered in other units is
            // checked against these bounds in the stated unit. The throat-diameter range passes
            // null as its upper bound, which leaves it with only a lower limit of 0.0125 m.
            GetInput("DuInput").ValidRange = new Range(LengthUnits.m, 0.0493, 0.1023);
            GetInput("duInput").ValidRange = new Range(LengthUnits.m, 0.0125, null);
            GetInput("P1Input").ValidRange = new Range(PressureUnits.bara, 1.0, 78.9);

            // Renamed because the base output qm is the uncorrected flow; the corrected one is
            // qmg_corr or qmg_corrChis1.
            GetOutput("qm").Name = "Uncorrected gas mass flow rate";
        }

        /// <summary>
        /// The groups added here are read by id elsewhere. o_Liq_TypeOptnGp drives GetWLMR and
        /// GetPi, o_ChisOptnGp picks the branch in o_ChisOutputs, and CalcFor maps onto the C_Qv,
        /// C_Qs, C_Qn and C_Qe options of C261 in ConfigureC261.
        /// </summary>
        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();

            OptionGroup optnGrp;
            // Radio groups built with AddNamedOption take their option ids from the first
            // argument. HydroOptn is the default, so GetWLMR returns 0 unless another liquid type
            // is chosen.
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "o_Liq_TypeOptnGp", "Liquid", true);
            optnGrp.AddNamedOption("HydroOptn", "Hydrocarbon", true);
            optnGrp.AddNamedOption("WaterOptn", "Water", false);
            optnGrp.AddNamedOption("WaterHydroOptn", "Water-hydrocarbon mixture", false);
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "o_LiqDenOptnGp", "Liquid density", false);
            optnGrp.AddNamedOption("UserEntOptn", "User entered", true);
            optnGrp.AddNamedOption("CalcOptn", "Calculated", false);
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "o_ChisOptnGp", "Chisholm exponent (n)", true);
            optnGrp.AddNamedOption("UserEntOptn", "User entered", false);
            optnGrp.AddNamedOption("CalcOptn", "Calculated", true);
            // Multiple-option group, so several flows can be requested together. ConfigureC261 and
            // InitActivations test each member separately.
            optnGrp = AddOptionGroup(OptionGroupType.MultipleOption, "CalcFor", "Calculate for", true);
            optnGrp.AddOption("Mass", true, true);
            optnGrp.AddOption("Observed", false, true, "Observed volume");
            optnGrp.AddOption("Standard", false, true, "Standard volume");
            optnGrp.AddOption("Normal", false, true, "Normal volume");
            optnGrp.AddOption("Energy", false, true);
            // The ids in CalValOptnGp, VCFOptnGp, StdDenOptnGp and MethOptnGp are passed by Id to
            // the groups of the same names in C261. They must stay identical to C261's option ids.
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value", false);
            optnGrp.AddNamedOption("VolBOptn", "Volume based", false);
            optnGrp.AddNamedOption("MassBOptn", "Mass based", true);
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Density calculation method", false);
            optnGrp.AddNamedOption("DensityOptn", "Density", true);
            optnGrp.AddNamedOption("VolCorrFacOptn", "Volume correction factor", false);
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
            optnGrp.AddOption("User", true, true, "User entered");
            optnGrp.AddOption("RelDen", false, true, "Input as relative density");
            optnGrp = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor", false);
            optnGrp.AddNamedOption("UserEntOptn", "User entered", true);
            optnGrp.AddNamedOption("CalcOptn", "Calculated", false);
        }

        /// <summary>
        /// New inputs go into the "Process data", "Corrections", "PTZ" and "Calorific value"
        /// sections. Most start inactive and are switched on by the links set up in
        /// InitActivations.
        /// </summary>
        protected override void InitInputs()
        {
            // Call the InitInputs function of the base class to initialise all of its inputs
            base.InitInputs();

            // Add the inputs that are specific to the new calculation function
            AddInput("Process data", "XInput", "Gas mass ratio", 0, true, new UTFactor(), (FactorUnits)Flow.DefaultFactor);
            // Three density inputs feed GetPi. piLiqInput is the entered liquid density, while
            // PwInput and PhclInput are blended only when the mixture liquid and the calculated
            // density are chosen.
            AddInput("Process data", "piLiqInput", "Liquid density", 0, false, new UTDensity(), (DensityUnits)Flow.DefaultDensity);
            AddInput("Process data", "PwInput", "Water density", 0, false, new UTDensity(), (DensityUnits)Flow.DefaultDensity);
            AddInput("Process data", "PhclInput", "Hydrocarbon liquid density", 0, false, new UTDensity(), (DensityUnits)Flow.DefaultDensity);
            // Default Chisholm exponent of 0.25, used only in the user-entered branch
            // (OutputsWhenOChis0).
            AddInput("Process data", "nInput", "Chisholm exponent (n)", 0.25, false, new UTScalar(), ScalarUnits.Scalar);
            // Standard gravity as the default, passed to Fun_WGC in the calculated branch.
            AddInput("Process data", "gInput", "Gravity", 9.80665, false, new UTAcceleration(), (AccelerationUnits)Flow.DefaultAcceleration);
            // This overload takes the section name twice and attaches WLMRWarning as the warning
            // method. The default of 0.12 applies only when the water-hydrocarbon mixture is
            // chosen, since GetWLMR returns fixed values for the other two liquid types.
            AddInput("Process data", "Process data", "WLMRInput", "Water liquid mass ratio", 0.12, false,
            new UTFactor(), (FactorUnits)Flow.DefaultFactor, WLMRWarning);
            AddInput("Process data", "StandardDen", "Standard density", 0, false, new UTStandardDensity(), (StandardDensityUnits)Flow.DefaultStandardDensity);
            AddInput("Process data", "NormDen", "Normal density", 0, false, new UTNormalDensity(), (NormalDensityUnits)Flow.DefaultNormalDensity);
            // Default air density, used by C261 when standard density is given as a relative
            // density.
            AddInput("Process data", "pAirInput", "Density of air", 1.225410, false, new UTDensity(), (DensityUnits)Flow.DefaultDensity);
            AddInput("Process data", "RD", "Relative density", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "VCFslInput", "Volume correction factor from standard to line density", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "VCFnlInput", "Volume correction factor from normal to line density", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Corrections", "VCFsnInput", "Volume correction factor from standard to normal density", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("PTZ", "TbInput", "Base temperature", 0, false, new UTTemperature(), (TemperatureUnits)Flow.DefaultTemperature);
            AddInput("PTZ", "PbInput", "Base pressure", 0, false, new UTPressure(), (PressureUnits)Flow.DefaultPressure);
            AddInput("PTZ", "ZbInput", "Base compressibilty", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("PTZ", "TnInput", "Normal temperature", 0, false, new UTTemperature(), (TemperatureUnits)Flow.DefaultTemperature);
            AddInput("PTZ", "PnInput", "Normal pressure", 0, false, new UTPressure(), (PressureUnits)Flow.DefaultPressure);
            AddInput("PTZ", "ZnInput", "Normal compressibilty", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Calorific value", "CVvolInput", "Real calorific value", 0, false, new UTEnergyPerStandardVolume(), (EnergyPerStandardVolumeUnits)Flow.DefaultEnergyPerStandardVolume);
            AddInput("Calorific value", "CVmassInput", "Calorific value", 0, false, new UTEnergyPerMass(), (EnergyPerMassUnits)Flow.DefaultEnergyPerMass);

            // Called on the helper once this object's inputs exist. ConfigureC261 later copies raw
            // doubles from InputUnit into the helper's inputs without any unit argument.
            c261.AllInputsToSiUnit();
        }

        /// <summary>
        /// Flags a water liquid mass ratio outside 0 to 1. The end values 0 and 1 pass. An empty
        /// string means no warning, the same convention every warning method here follows.
        /// </summary>
        public string WLMRWarning()
        {
            if ((double)GetInput("WLMRInput").InputUnit < 0 ||
            (double)GetInput("WLMRInput").InputUnit > 1)
            {
                return "Out of range";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Left empty, so this calculation adds no constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Each intermediate is defined by a lambda that recomputes its value from current inputs.
        /// Every Chisholm lambda calls o_ChisOutputs again, so the correction array is rebuilt for
        /// each value read.
        /// </summary>
        protected override void InitIntermediates()
        {
            base.InitIntermediates();

            // Create a function to instantiate the outputs of the new calculation function that were not
            // covered by the base class
            AddIntermediate("Intermediates", "LiquidDen", "Liquid Density", () =>
            {
                // Liquid density is either the entered value or the blend computed in GetPi.
                return GetPi();
            }, true, new UTDensity(), (DensityUnits)Flow.DefaultDensity);
            AddIntermediate("Intermediates", "Intermediates", "DR", "Density ratio", () =>
            {
                // Density ratio of gas to liquid, e.g. rho 50 over liquid density 800 gives
                // 0.0625, inside the DRWarning band of 0.007 to 0.11.
                return (double)GetIntermediate("rho").OutputUnit / (double)GetIntermediate("LiquidDen").OutputUnit;
            }, true, new UTScalar(), ScalarUnits.Scalar, DRWarning);
            // The intermediates from here to OR are activated by the calculated-exponent option.
            // They read cells of the array returned by Fun_WGC, whose layout is set by that
            // function.
            AddIntermediate("Intermediates", "Intermediates", "Frg", "Gas Froude number", () =>
            {
                return o_ChisOutputs()[0, 1];
            }, false, new UTScalar(), ScalarUnits.Scalar, FrgWarning);
            AddIntermediate("Intermediates", "A", "A", () =>
            {
                return o_ChisOutputs()[0, 2];
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "v", "Superficial gas velocity", () =>
            {
                return o_ChisOutputs()[1, 2];
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Intermediates", "xLM", "Lockhart-Martinelli parameter", () =>
            {
                return o_ChisOutputs()[2, 2];
            }, false, new UTScalar(), ScalarUnits.Scalar, XLMWarning);
            AddIntermediate("Intermediates", "n", "Chisholm exponent (n)", () =>
            {
                return o_ChisOutputs()[2, 1];
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "cCh", "Chisholm coefficient (CCh)", () =>
            {
                return o_ChisOutputs()[2, 0];
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "OR", "Over reading", () =>
            {
                return o_ChisOutputs()[1, 0];
            }, false, new UTFactor(), FactorUnits.Decimal);
            // The Chis1 intermediates are activated by the user-entered option. They read row 0 of
            // the array from OutputsWhenOChis0: [0,0] Lockhart-Martinelli parameter, [0,1]
            // Chisholm coefficient, [0,2] over-reading.
            AddIntermediate("Intermediates", "Intermediates", "xLMChis1", "Lockhart-Martinelli paramater", () =>
            {
                return o_ChisOutputs()[0, 0];
            }, false, new UTScalar(), ScalarUnits.Scalar, XLMWarning);
            AddIntermediate("Intermediates", "cChChis1", "Chisholm coefficient (CCh)", () =>
            {
                return o_ChisOutputs()[0, 1];
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "ORChis1", "Over reading", () =>
            {
                return o_ChisOutputs()[0, 2];
            }, false, new UTFactor(), FactorUnits.Decimal);
            // The C261 intermediates from here on are read back from the helper after
            // ConfigureC261 has updated it.
            AddIntermediate("Intermediates", "C261slVCFOutput", "VCFsl", () =>
            {
                return GetC261Intermediate("slVCFOutput");
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C261nlVCFOutput", "VCFnl", () =>
            {
                return GetC261Intermediate("nlVCFOutput");
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C261snVCFOutput", "VCFsn", () =>
            {
                return GetC261Intermediate("snVCFOutput");
            }, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C261pOutput", "Density", () =>
            {
                return GetC261Intermediate("pOutput");
            }, false, new UTDensity(), (DensityUnits)Flow.DefaultDensity);
            AddIntermediate("Intermediates", "C261psOutput", "Standard density", () =>
            {
                return GetC261Intermediate("psOutput");
            }, false, new UTStandardDensity(), (StandardDensityUnits)Flow.DefaultStandardDensity);
            AddIntermediate("Intermediates", "C261pnOutput", "Normal density", () =>
            {
                return GetC261Intermediate("pnOutput");
            }, false, new UTNormalDensity(), (NormalDensityUnits)Flow.DefaultNormalDensity);
        }

        /// <summary>
        /// Diameter ratio must lie within 0.24 to 0.74. The end values themselves pass.
        /// </summary>
        public string BetaWarning()
        {
            if ((double)GetIntermediate("Beta").OutputUnit < 0.24 ||
            (double)GetIntermediate("Beta").OutputUnit > 0.74)
            {
                return "Diameter ratio outside limits";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reynolds number limits depend on the tapping type. For D and D/2 or corner tappings: Re
        /// must be at least 5000 when beta ≤ 0.56, and at least 16000·beta² above that (beta 0.6
        /// gives 5760). For flange tappings: Re must exceed 5000 and also be at least
        /// 170000·beta²·D (beta 0.5 with D 0.1 gives 4250).
        /// </summary>
        public string ReWarning()
        {
            // Uses the base tapping group. A tapping choice other than D and D/2, corner or flange
            // never produces this warning, because the condition has no branch for it.
            OptionGroup tptnGrp = GetOptionGroup("o_tappOptnGp");
            if ((tptnGrp.GetOption("D_D2Optn").BoolValue || tptnGrp.GetOption("CornerOptn").BoolValue) &&
            ((((double)GetIntermediate("Beta").OutputUnit <= 0.56) && ((double)GetIntermediate("Re").OutputUnit < 5000)) ||
            (((double)GetIntermediate("Beta").OutputUnit > 0.56) && ((double)GetIntermediate("Re").OutputUnit < 16000 * Math.Pow((double)GetIntermediate("Beta").OutputUnit, 2)))) ||
            (tptnGrp.GetOption("FlangeOptn").BoolValue && (((double)GetIntermediate("Re").OutputUnit <= 5000) ||
            ((double)GetIntermediate("Re").OutputUnit < 170000 * Math.Pow((double)GetIntermediate("Beta").OutputUnit, 2) * (double)GetIntermediate("D").OutputUnit))))
            {
                return "Reynolds number outside limits";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks the pressure ratio (P1 − ΔP)/P1 only for gas flow. For example, P1 10 and ΔP 3
        /// gives 0.7, which is below 0.75 and warns. Both inputs are read as raw InputUnit values,
        /// so they are compared in whatever unit each holds.
        /// </summary>
        public string P1Warning()
        {
            if ((((double)GetInput("P1Input").InputUnit -
            (double)GetInput("deltaPInput").InputUnit) / (double)GetInput("P1Input").InputUnit) < 0.75 &&
            GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                return "Pressure ratio does not meet requirements for expansibility factor equation";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks the Lockhart-Martinelli value of whichever Chisholm mode is selected: xLM when
        /// calculated, xLMChis1 when user-entered. The limit is 0.3, and exactly 0.3 passes. If
        /// neither option is set, it returns an empty string.
        /// </summary>
        public string XLMWarning()
        {
            if (GetOptionGroup("o_ChisOptnGp").GetOption("CalcOptn").BoolValue &&
            (double)GetIntermediate("xLM").OutputUnit > 0.3)
            {
                return "Lockhart Martinelli parameter is above the range of a wet gas";
            }
            if (GetOptionGroup("o_ChisOptnGp").GetOption("UserEntOptn").BoolValue &&
            (double)GetIntermediate("xLMChis1").OutputUnit > 0.3)
            {
                return "Lockhart Martinelli parameter is above the range of a wet gas";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gas-to-liquid density ratio band of 0.007 to 0.11, both ends inclusive.
        /// </summary>
        public string DRWarning()
        {
            if ((double)GetIntermediate("DR").OutputUnit < 0.007 ||
            (double)GetIntermediate("DR").OutputUnit > 0.11)
            {
                return "Density ratio outside limits";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gas Froude number band of 0.2 to 7.25, both ends inclusive.
        /// </summary>
        public string FrgWarning()
        {
            if ((double)GetIntermediate("Frg").OutputUnit < 0.2 ||
            (double)GetIntermediate("Frg").OutputUnit > 7.25)
            {
                return "Gas Froude number outside limits";
            }
            else
            {
                return string.Empty;
            }
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Create a function to instantiate the outputs of the new calculation function that were not
            // covered by the base class
            AddOutput("Output", "qmg_corr", "Corrected gas mass flow rate", () =>
            {
                return o_ChisOutputs()[0, 0];
            }, false, new UTMassPerTime(), (MassPerTimeUnits)Flow.DefaultMassPerTime);
            AddOutput("Output", "qmg_corrChis1", "Corrected gas mass flow rate", () =>
            {
                return o_ChisOutputs()[0, 3];
            }, false, new UTMassPerTime(), (MassPerTimeUnits)Flow.DefaultMassPerTime);
            // The volume and energy flows come from C261's outputs, each read after a full
            // ConfigureC261.
            AddOutput("Flow rate", "C261QvOutput", "Observed volume", () =>
            {
                return GetC261Output("QvOutput");
            }, false, new UTVolumePerTime(), (VolumePerTimeUnits)Flow.DefaultVolumePerTime);
            AddOutput("Flow rate", "C261QsOutput", "Standard volume", () =>
            {
                return GetC261Output("QsOutput");
            }, false, new UTStandardVolumePerTime(), (StandardVolumePerTimeUnits)Flow.DefaultStandardVolumePerTime);
            AddOutput("Flow rate", "C261QnOutput", "Normal volume", () =>
            {
                return GetC261Output("QnOutput");
            }, false, new UTNormalVolumePerTime(), (NormalVolumePerTimeUnits)Flow.DefaultNormalVolumePerTime);
            AddOutput("Flow rate", "C261QeOutput", "Energy", () =>
            {
                return GetC261Output("QeOutput");
            }, false, new UTEnergyPerTime(), (EnergyPerTimeUnits)Flow.DefaultEnergyPerTime);
        }

        /// <summary>
        /// Activates(target) links an item to the option it is called on. The overloads with a
        /// second option or a List also pass those options, tying the target to them as well.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();

            // The water-hydrocarbon mixture needs a mass ratio and a choice of liquid density
            // source. Hydrocarbon and water each use the entered liquid density directly.
            Option option = GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterHydroOptn");
            option.Activates(GetInput("WLMRInput"));
            option.Activates(GetOptionGroup("o_LiqDenOptnGp"));
            // An entered liquid density uses piLiqInput. A calculated one needs both pure
            // densities and shows the blended LiquidDen.
            GetOptionGroup("o_LiqDenOptnGp").GetOption("UserEntOptn").Activates(GetInput("piLiqInput"));
            option = GetOptionGroup("o_LiqDenOptnGp").GetOption("CalcOptn");
            option.Activates(GetInput("PwInput"));
            option.Activates(GetInput("PhclInput"));
            option.Activates(GetIntermediate("LiquidDen"));
            GetOptionGroup("o_Liq_TypeOptnGp").GetOption("HydroOptn").Activates(GetInput("piLiqInput"));
            GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterOptn").Activates(GetInput("piLiqInput"));
            // The user-entered Chisholm mode takes the exponent from nInput and shows the Chis1
            // results. The calculated mode needs gravity and shows the Froude-based set and
            // qmg_corr.
            option = GetOptionGroup("o_ChisOptnGp").GetOption("UserEntOptn");
            option.Activates(GetInput("nInput"));
            option.Activates(GetIntermediate("xLMChis1"));
            option.Activates(GetIntermediate("cChChis1"));
            option.Activates(GetIntermediate("ORChis1"));
            option.Activates(GetOutput("qmg_corrChis1"));
            option = GetOptionGroup("o_ChisOptnGp").GetOption("CalcOptn");
            option.Activates(GetInput("gInput"));
            option.Activates(GetIntermediate("Frg"));
            option.Activates(GetIntermediate("A"));
            option.Activates(GetIntermediate("v"));
            option.Activates(GetIntermediate("xLM"));
            option.Activates(GetIntermediate("n"));
            option.Activates(GetIntermediate("cCh"));
            option.Activates(GetIntermediate("OR"));
            option.Activates(GetOutput("qmg_corr"));

            // Mass flow shows the gas density. The rhoInput entry also passes the gas and
            // upstream-density options.
            option = GetOptionGroup("CalcFor").GetOption("Mass");
            option.Activates(GetIntermediate("rho"));
            option.Activates(GetInput("rhoInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")}
);
            // Observed volume needs the line density entry only alongside the upstream and
            // density-method options. With the correction-factor method it shows C261's density
            // output instead.
            option = GetOptionGroup("CalcFor").GetOption("Observed");
            option.Activates(GetInput("rhoInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"),
                GetOptionGroup("MethOptnGp").GetOption("DensityOptn")}
);
            option.Activates(GetOutput("C261QvOutput"));
            option.Activates(GetIntermediate("C261pOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));

            // Standard volume shows the standard-density group under the density method. Under the
            // correction-factor method it shows C261's VCF and standard density outputs, with
            // VCFslOutput also linked to the calculated factor.
            option = GetOptionGroup("CalcFor").GetOption("Standard");
            option.Activates(GetOptionGroup("StdDenOptnGp"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));
            option.Activates(GetInput("rhoInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"),
                GetOptionGroup("MethOptnGp").GetOption("DensityOptn")}
);
            option.Activates(GetOutput("C261QsOutput"));
            option.Activates(GetIntermediate("C261slVCFOutput"), new System.Collections.Generic.List<Option> { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"),
                GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")}
);
            option.Activates(GetIntermediate("C261psOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
            option.Activates(GetOptionGroup("MethOptnGp"));
            option.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));

            // Normal volume handles liquid and gas separately for NormDen. Gas flow with the
            // density method also needs the upstream density entry.
            option = GetOptionGroup("CalcFor").GetOption("Normal");
            option.Activates(GetInput("NormDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
            option.Activates(GetInput("NormDen"), new System.Collections.Generic.List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"),
                GetOptionGroup("MethOptnGp").GetOption("DensityOptn")}
);
            option.Activates(GetInput("rhoInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"),
                GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn")}
);
            option.Activates(GetOutput("C261QnOutput"));
            option.Activates(GetIntermediate("C261nlVCFOutput"), new System.Collections.Generic.List<Option> { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"),
                GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")}
);
            option.Activates(GetIntermediate("C261pnOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
            option.Activates(GetOptionGroup("MethOptnGp"));
            option.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));

            // Energy needs standard density and a standard-to-line factor only with volume-based
            // calorific value, since a mass-based value uses the mass flow directly.
            option = GetOptionGroup("CalcFor").GetOption("Energy");
            option.Activates(GetOptionGroup("StdDenOptnGp"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("MethOptnGp").GetOption("DensityOptn")}
);
            option.Activates(GetOptionGroup("CalValOptnGp"));
            option.Activates(GetOutput("C261QeOutput"));
            option.Activates(GetIntermediate("C261slVCFOutput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")}
);
            option.Activates(GetIntermediate("C261psOutput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")}
);
            option.Activates(GetOptionGroup("MethOptnGp"));
            option.Activates(GetOptionGroup("VCFOptnGp"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")}
);

            // Each calorific basis shows only its own input, matching the CVvolInput and
            // CVmassInput values passed to C261.
            GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").Activates(GetInput("CVvolInput"));
            GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(GetInput("CVmassInput"));

            // The compressibility input is linked to the correction-factor method together with
            // calculated factors.
            GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").Activates(GetInput("Z1Input"),
                GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"));

            // Calculated correction factors need the line density at the chosen tapping and the
            // base or normal conditions for each requested flow. Observed and standard both use
            // base conditions, and so does energy with volume-based calorific value.
            option = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");
            option.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
            option.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            option.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            option.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            option.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
            option.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            option.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            option.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
            option.Activates(GetInput("TbInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")}
);
            option.Activates(GetInput("PbInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")}
);
            option.Activates(GetInput("ZbInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")}
);
            option.Activates(GetInput("TnInput"), GetOptionGroup("CalcFor").GetOption("Normal"));
            option.Activates(GetInput("PnInput"), GetOptionGroup("CalcFor").GetOption("Normal"));
            option.Activates(GetInput("ZnInput"), GetOptionGroup("CalcFor").GetOption("Normal"));

            // User-entered factors: VCFsl serves standard volume and volume-based energy, and
            // VCFnl serves normal volume. Each is linked for both upstream and downstream density.
            option = GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");
            option.Activates(GetInput("VCFslInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"),
                GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")}
);
            option.Activates(GetInput("VCFslInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"),
                GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")}
);
            option.Activates(GetInput("VCFnlInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"),
                GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")}
);
            option.Activates(GetInput("VCFnlInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"),
                GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")}
);
            option.Activates(GetInput("VCFslInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")}
);
            option.Activates(GetInput("VCFslInput"), new System.Collections.Generic.List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")}
);

            // Standard density is either entered or derived from relative density and air density.
            // The derived case also shows C261's standard density output.
            GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(GetInput("StandardDen"));
            option = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
            option.Activates(GetInput("pAirInput"));
            option.Activates(GetInput("RD"));
            option.Activates(GetIntermediate("C261psOutput"));
        }

        /// <summary>
        /// Hydrocarbon gives 0 and water gives 1. Any other choice, in practice the mixture,
        /// returns the entered ratio unchecked, so an out-of-range value only raises WLMRWarning.
        /// </summary>
        private double GetWLMR()
        {
            double WLMR = 0;
            if (GetOptionGroup("o_Liq_TypeOptnGp").GetOption("HydroOptn").GetBoolValue())
            {
                WLMR = 0;
            }
            else if (GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterOptn").GetBoolValue())
            {
                WLMR = 1;
            }
            else
            {
                WLMR = (double)GetInput("WLMRInput").InputUnit;
            }
            return WLMR;
        }

        /// <summary>
        /// For the mixture with calculated density, it blends by mass ratio as Pw·Phc/(Phc·WLMR +
        /// Pw·(1−WLMR)). Example: Pw 1000, Phc 800 and WLMR 0.12 give 800000/976 ≈ 819.7. WLMR 0
        /// returns Phc and WLMR 1 returns Pw. Otherwise the entered piLiqInput is returned.
        /// </summary>
        private double GetPi()
        {
            double Pi = (double)GetInput("piLiqInput").InputUnit;
            if (GetOptionGroup("o_Liq_TypeOptnGp").GetOption("WaterHydroOptn").GetBoolValue() &&
            GetOptionGroup("o_LiqDenOptnGp").GetOption("CalcOptn").GetBoolValue())
            {
                double Pw = (double)GetInput("PwInput").InputUnit;
                double Phc = (double)GetInput("PhclInput").InputUnit;
                double WLMR = GetWLMR();
                Pi = (Pw * Phc) / (Phc * WLMR + Pw * (1 - WLMR));
            }
            return Pi;
        }

        /// <summary>
        /// With the downstream temperature option, it passes P1, T3 and the entered Joule-Thomson
        /// value to ISO5167Functions.CalcT1jt and returns that result. Otherwise it returns the
        /// entered value itself.
        /// </summary>
        private double GetUJT()
        {
            double uJT = (double)GetInput("uJTInput").InputUnit;
            if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").GetBoolValue())
            {
                return ISO5167Functions.CalcT1jt((double)GetInput("P1Input").InputUnit,
                (double)GetInput("T3Input").InputUnit, uJT);
            }
            else
            {
                return uJT;
            }
        }

        /// <summary>
        /// The single switch between the two Chisholm modes. Every Chisholm intermediate and output
        /// goes through here, so the array's layout depends on which branch is selected.
        /// </summary>
        private double[,] o_ChisOutputs()
        {
            if (GetOptionGroup("o_ChisOptnGp").GetOption("CalcOptn").GetBoolValue())
            {
                return Fun_WGCOutput();
            }
            else
            {
                return OutputsWhenOChis0();
            }
        }

        /// <summary>
        /// Gathers qm, gas density, liquid density, pipe diameter, gravity, gas mass ratio and
        /// WLMR. It passes them to Fun_WGC in that order, and changing the order changes the
        /// result.
        /// </summary>
        private double[,] Fun_WGCOutput()
        {
            double qm = (double)GetOutput("qm").OutputUnit;
            double rogInput = (double)GetIntermediate("rho").OutputUnit;
            double roInput = (double)GetIntermediate("LiquidDen").OutputUnit;
            double DInput = (double)GetIntermediate("D").OutputUnit;
            double gInput = (double)GetInput("gInput").InputUnit;
            double XInput = (double)GetInput("XInput").InputUnit;
            double WLMR = GetWLMR();

            return ISO5167Functions.Fun_WGC(qm, rogInput, roInput, DInput, gInput, XInput, WLMR);
        }

        /// <summary>
        /// User-entered exponent path. Example: X 0.9, rho 50, liquid density 800 and n 0.25 give
        /// xLM = (0.1/0.9)·0.25 ≈ 0.0278, CCh = 0.5 + 2 = 2.5, a ≈ 1.0702, OR ≈ 0.0345, and qm 10
        /// corrects to about 9.67. An X of 0 makes (1−X)/X infinite under double arithmetic.
        /// </summary>
        private double[,] OutputsWhenOChis0()
        {
            double qm = (double)GetOutput("qm").OutputUnit;
            double nc = (double)GetInput("nInput").InputUnit;
            double rg = (double)GetIntermediate("rho").OutputUnit;
            double pi = GetPi();
            double XI = (double)GetInput("XInput").InputUnit;

            double xLMChis = (1 - XI) / XI * Math.Sqrt(rg / pi);
            double CChChis = Math.Pow(rg / pi, nc) + Math.Pow(pi / rg, nc);
            double a = 1 + CChChis * xLMChis + Math.Pow(xLMChis, 2);
            double OROutput = Math.Sqrt(a) - 1;
            double qmgOutput = qm / Math.Sqrt(a);

            // Sized 3 by 4 but only row 0 is filled. Rows 1 and 2 stay 0, so any read of them in
            // this mode gives 0.
            double[,] result = new double[3, 4];
            result[0, 0] = xLMChis;
            result[0, 1] = CChChis;
            result[0, 2] = OROutput;

            result[0, 3] = qmgOutput;
            return result;
        }

        /// <summary>
        /// Copies the current state into the shared helper before each of its values is read. The
        /// helper keeps whatever was last written, so reading it without this call would give
        /// results for stale inputs.
        /// </summary>
        private void ConfigureC261()
        {
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
            // Line density is always the density input mode, because the helper gets a density at
            // line conditions in pInput.
            c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;

            // FirstOrDefault picks the selected option of each radio group. Its Id then selects
            // the same-named option in C261, so a group with no option selected would give a null
            // here.
            IOption calValOption = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("CalValOptnGp").GetOption(calValOption.Id).Value = true;
            IOption vcfOption = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("VCFOptnGp").GetOption(vcfOption.Id).Value = true;
            IOption stdDenOption = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261.GetOptionGroup("StdDenOptnGp").GetOption(stdDenOption.Id).Value = true;

            // When observed volume is the only volume flow, the density method is forced unless
            // energy with mass-based calorific value is also requested. In that case, as with any
            // other mix of flows, the user's method choice is copied.
            if (GetOptionGroup("CalcFor").GetOption("Observed").BoolValue && !GetOptionGroup("CalcFor").GetOption("Standard").BoolValue &&
            !GetOptionGroup("CalcFor").GetOption("Normal").BoolValue)
            {
                if (!GetOptionGroup("CalcFor").GetOption("Energy").BoolValue ||
                (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue))
                {
                    c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
                }
                else
                {
                    IOption methGPOption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                    c261.GetOptionGroup("MethOptnGp").GetOption(methGPOption.Id).Value = true;
                }
            }
            else
            {
                IOption methGPOption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c261.GetOptionGroup("MethOptnGp").GetOption(methGPOption.Id).Value = true;
            }

            // The helper starts from the corrected gas mass flow of the active Chisholm mode, so
            // changing o_ChisOptnGp changes every volume and energy flow.
            if (GetOptionGroup("o_ChisOptnGp").GetOption("UserEntOptn").BoolValue)
            {
                c261.GetInput("QmInput").Value = (double)GetOutput("qmg_corrChis1").OutputUnit;
            }
            else
            {
                c261.GetInput("QmInput").Value = (double)GetOutput("qmg_corr").OutputUnit;
            }

            // The line density is the entered upstream value when upstream density is chosen.
            // Otherwise it is the gas density intermediate.
            if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
            {
                c261.GetInput("pInput").Value = (double)GetInput("rhoInput").InputUnit;
            }
            else
            {
                c261.GetInput("pInput").Value = (double)GetIntermediate("rho").OutputUnit;
            }

            // For gas flow with downstream temperature, the base T1 intermediate is used rather
            // than the entered T1Input.
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
            {
                c261.GetInput("TInput").Value = (double)GetIntermediate("T1").OutputUnit;
            }
            else
            {
                c261.GetInput("TInput").Value = (double)GetInput("T1Input").InputUnit;
            }

            // The remaining values are copied one for one as raw doubles, whether or not they are
            // currently active.
            c261.GetInput("psInput").Value = (double)GetInput("StandardDen").InputUnit;
            c261.GetInput("pnInput").Value = (double)GetInput("NormDen").InputUnit;
            c261.GetInput("VCFslInput").Value = (double)GetInput("VCFslInput").InputUnit;
            c261.GetInput("VCFnlInput").Value = (double)GetInput("VCFnlInput").InputUnit;
            c261.GetInput("VCFsnInput").Value = (double)GetInput("VCFsnInput").InputUnit;
            c261.GetInput("PInput").Value = (double)GetInput("P1Input").InputUnit;
            c261.GetInput("ZInput").Value = (double)GetInput("Z1Input").InputUnit;
            c261.GetInput("TbInput").Value = (double)GetInput("TbInput").InputUnit;
            c261.GetInput("PbInput").Value = (double)GetInput("PbInput").InputUnit;
            c261.GetInput("ZbInput").Value = (double)GetInput("ZbInput").InputUnit;
            c261.GetInput("TnInput").Value = (double)GetInput("TnInput").InputUnit;
            c261.GetInput("PnInput").Value = (double)GetInput("PnInput").InputUnit;
            c261.GetInput("ZnInput").Value = (double)GetInput("ZnInput").InputUnit;
            c261.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
            c261.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
            c261.GetInput("pAirInput").Value = (double)GetInput("pAirInput").InputUnit;
            c261.GetInput("RD").Value = (double)GetInput("RD").InputUnit;
        }

        /// <summary>
        /// Reconfigures the helper first, then reads an intermediate by its id in C261.
        /// </summary>
        private double GetC261Intermediate(String id)
        {
            ConfigureC261();
            return (double)c261.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// Same as GetC261Intermediate, but reads a C261 output.
        /// </summary>
        private double GetC261Output(String id)
        {
            ConfigureC261();
            return (double)c261.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Builds a fresh C261 on every call instead of using the shared one. It copies the same
        /// options and inputs as ConfigureC261 except QmInput, then returns the helper's pOutput
        /// density.
        /// </summary>
        private double GetC261DensityIntermediate()
        {
            C261 c261temp = new C261();

            c261temp.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
            c261temp.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
            c261temp.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
            c261temp.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
            c261temp.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;

            IOption calValOption = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261temp.GetOptionGroup("CalValOptnGp").GetOption(calValOption.Id).Value = true;
            IOption vcfOption = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261temp.GetOptionGroup("VCFOptnGp").GetOption(vcfOption.Id).Value = true;
            IOption stdDenOption = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
            c261temp.GetOptionGroup("StdDenOptnGp").GetOption(stdDenOption.Id).Value = true;

            if (GetOptionGroup("CalcFor").GetOption("Observed").BoolValue && !GetOptionGroup("CalcFor").GetOption("Standard").BoolValue &&
            !GetOptionGroup("CalcFor").GetOption("Normal").BoolValue)
            {
                if (!GetOptionGroup("CalcFor").GetOption("Energy").BoolValue ||
                (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue))
                {
                    c261temp.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
                }
                else
                {
                    IOption methGPOption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                    c261temp.GetOptionGroup("MethOptnGp").GetOption(methGPOption.Id).Value = true;
                }
            }
            else
            {
                IOption methGPOption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c261temp.GetOptionGroup("MethOptnGp").GetOption(methGPOption.Id).Value = true;
            }

            if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
            {
                c261temp.GetInput("pInput").Value = (double)GetInput("rhoInput").InputUnit;
            }
            else
            {
                c261temp.GetInput("pInput").Value = (double)GetIntermediate("rho").OutputUnit;
            }

            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
            {
                c261temp.GetInput("TInput").Value = (double)GetIntermediate("T1").OutputUnit;
            }
            else
            {
                c261temp.GetInput("TInput").Value = (double)GetInput("T1Input").InputUnit;
            }
            c261temp.GetInput("psInput").Value = (double)GetInput("StandardDen").InputUnit;
            c261temp.GetInput("pnInput").Value = (double)GetInput("NormDen").InputUnit;
            c261temp.GetInput("VCFslInput").Value = (double)GetInput("VCFslInput").InputUnit;
            c261temp.GetInput("VCFnlInput").Value = (double)GetInput("VCFnlInput").InputUnit;
            c261temp.GetInput("VCFsnInput").Value = (double)GetInput("VCFsnInput").InputUnit;
            c261temp.GetInput("PInput").Value = (double)GetInput("P1Input").InputUnit;
            c261temp.GetInput("ZInput").Value = (double)GetInput("Z1Input").InputUnit;
            c261temp.GetInput("TbInput").Value = (double)GetInput("TbInput").InputUnit;
            c261temp.GetInput("PbInput").Value = (double)GetInput("PbInput").InputUnit;
            c261temp.GetInput("ZbInput").Value = (double)GetInput("ZbInput").InputUnit;
            c261temp.GetInput("TnInput").Value = (double)GetInput("TnInput").InputUnit;
            c261temp.GetInput("PnInput").Value = (double)GetInput("PnInput").InputUnit;
            c261temp.GetInput("ZnInput").Value = (double)GetInput("ZnInput").InputUnit;
            c261temp.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
            c261temp.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
            c261temp.GetInput("pAirInput").Value = (double)GetInput("pAirInput").InputUnit;
            c261temp.GetInput("RD").Value = (double)GetInput("RD").InputUnit;
            return (double)c261temp.GetIntermediate("pOutput").OutputUnit;
        }
    }
}
