/*
 * Sets up the pressure uncertainty calculation on the UncertaintyCalculation base: the constructor
 * fills the reference, title, revision and last-modified date, stores UpdateInputTables and
 * UpdateOutputTable as the base's update callbacks, then runs both once, inputs before outputs.
 * The fields below are declared in tiers: unit, factor and pressure inputs, then measurement-type
 * options, then manufacturer options, then model options and range groups grouped by manufacturer.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public partial class BL001 : UncertaintyCalculation
    {
        public const string CalcTitle = "Pressure";
        public const int CalcRevision = 1;
        /// <summary>
        /// Read by DateTime.Parse in the constructor with the en-GB culture, so it must stay in
        /// day/month/year form; a string that culture cannot parse throws FormatException and
        /// construction fails.
        /// </summary>
        public const string CalcLastModified = "02/06/2021";

        /// <summary>
        /// Runs the update methods itself, so a new instance already has its tables filled without
        /// anyone calling the stored delegates first.
        /// </summary>
        public BL001()
        {
            UncertaintyRef = "BL-001";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Passing false for useUserOverride makes the parse ignore the machine user's regional
            // overrides, so the same constant gives the same date on every host.
            LastModified = System.DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            OptionsTitle = "Transmitter";
            // Stored as delegates so they can be invoked again through the base members after
            // construction, not only from here.
            UpdateInputTablesMethod = UpdateInputTables;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Inputs are refreshed before outputs here, matching the order the callbacks are
            // assigned above.
            UpdateInputTables();
            UpdateOutputTable();
        }

        /// <summary>
        /// Unlike the other inputs this one is public, so code outside the class can read or
        /// replace it directly.
        /// </summary>
        public Input pressureUnit;

        private Input kfactor;

        /// <summary>
        /// Two pressure inputs are declared side by side; the gauge and absolute options below name
        /// the same split.
        /// </summary>
        private Input pressureInput;
        private Input gaugePressureInput;
        /// <summary>
        /// Two pairs of alternatives, gauge/absolute and digital/analogue, plus an unspecified
        /// choice.
        /// </summary>
        private Option gaugeOption, absoluteOption, digitalOption, analogueOption, UnspecifiedOption;

        /// <summary>
        /// ManufacturerOptions heads the list; the rest are model groups named after the
        /// manufacturer options declared next.
        /// </summary>
        private OptionGroup ManufacturerOptions, RosemountModels, YokogawaModels, HoneywellModels, ABBModels, FoxboroModels, AutrolModels,
                   SolartronMobModels, FujiModels, GEDruckModels, SolartronISAModels, EndressHauserModels, SiemensModels;

        // Device OPTIONS
        private Option RosemountOption, YokogawaOption, HoneywellOption, ABBOption, FoxboroOption, AutrolOption, SolartronMobOption, FujiOption,
                       GEDruckOption, SolartronISAOption, EndressHauserOption, SiemensOption;

        /// <summary>
        /// Model options per manufacturer; field names keep their catalogue spellings, so renaming
        /// one means updating every reference to it.
        /// </summary>
        private Option Rosemount_3051CA, Rosemount_3051CG, Rosemount_3051T, Rosemount_3051H, Rosemount_3051SCG, Rosemount_3051ST, Rosemount_1151Smart, Rosemount_1151Ana,
                       Rosemount_2088, Rosemount_2090P, Rosemount_3095M, Rosemount_DVS205, Rosemount_2051CG, Rosemount_2051T;

        private Option Yokogawa_EJA310A, Yokogawa_EJA430A, Yokogawa_EJA440A, Yokogawa_EJX430A, Yokogawa_EJX440A, Yokogawa_EJX510A, Yokogawa_EJX530A, Yokogawa_EJX610A,
                       Yokogawa_EJX630A, Yokogawa_EJX910A, Yokogawa_EJX930A, Yokogawa_EJA430E, Yokogawa_EJA510E, Yokogawa_EJA530E, Yokogawa_EJX310A;

        private Option Honeywell_ST3000100, Honeywell_ST3000100HT, Honeywell_ST3000900, Honeywell_ST2000;

        private Option ABB_2600T264GS, ABB_2600T264PS, ABB_2600T264PF, ABB_26000T265, ABB_2600T266HSH, ABB_2600T266NSH, ABB_2600T266GST, ABB_2600T266AST, ABB_600T621G,
                       ABB_KSG, ABB_KGM, ABB_2010TC;

        private Option Foxboro_IGP10Ana, Foxboro_IGP10Hart, Foxboro_IGP10Field, Foxboro_IGP20Ana, Foxboro_IGP20Hart, Foxboro_IGP20Field, Foxboro_IGP25, Foxboro_IGP50;

        private Option Autrol_APT3100, Autrol_APT3200G, Autrol_APT3200R, Autrol_APT3700;

        private Option Solatron_4301;

        private Option Fuji_FCXAII, Fuji_FCXAIII;

        private Option GEDruck_PTX600;

        private Option SolatronISA_SST0310GP;

        private Option EndressHauser_PMC71S, EndressHauser_PMC71P, EndressHauser_PMP71S, EndressHauser_PMP71P, EndressHauser_PMP75S, EndressHauser_PMP75P, EndressHauser_PMP71MIDS,
                       EndressHauser_PMP71MIDP;

        private Option Siemens_SistranP310, Siemens_SistranP410, Siemens_Sistran_PDSIIIGauge;

        /// <summary>
        /// Range groups, named as the model options with a Ranges suffix, declared in the same
        /// manufacturer order as the model fields above.
        /// </summary>
        private OptionGroup Rosemount_3051CARanges, Rosemount_3051CGRanges, Rosemount_3051TRanges, Rosemount_3051HRanges, Rosemount_3051SCGRanges, Rosemount_3051STRanges,
                            Rosemount_1151SmartRanges, Rosemount_1151AnaRanges, Rosemount_2088Ranges, Rosemount_2090Ranges, Rosemount_3095MRanges, Rosemount_DVS205Ranges,
                            Rosemount_2051CGRanges, Rosemount_2051TRanges;

        private OptionGroup Yokogawa_EJA310ARanges, Yokogawa_EJA430ARanges, Yokogawa_EJA440ARanges, Yokogawa_EJX430ARanges,
                            Yokogawa_EJX440ARanges, Yokogawa_EJX510ARanges, Yokogawa_EJX530ARanges, Yokogawa_EJX610ARanges,
                            Yokogawa_EJX630ARanges, Yokogawa_EJX910ARanges, Yokogawa_EJX930ARanges, Yokogawa_EJA430ERanges,
                            Yokogawa_EJA510ERanges, Yokogawa_EJA530ERanges, Yokogawa_EJX310ARanges;

        private OptionGroup Honeywell_ST3000100Ranges, Honeywell_ST3000100HTRanges, Honeywell_ST3000900Ranges, Honeywell_ST2000Ranges;
        private OptionGroup ABB_2600T264GSRanges, ABB_2600T264PSRanges, ABB_2600T264PFRanges, ABB_26000T265Ranges, ABB_2600T266HSHRanges, ABB_2600T266NSHRanges,
                            ABB_2600T266GSTRanges, ABB_2600T266ASTRanges, ABB_600T621GRanges, ABB_KSGRanges, ABB_KGMRanges, ABB_2010TCRanges;

        private OptionGroup Foxboro_IGP10AnaRanges, Foxboro_IGP10HartRanges, Foxboro_IGP10FieldRanges, Foxboro_IGP20AnaRanges, Foxboro_IGP20HartRanges, Foxboro_IGP20FieldRanges,
                            Foxboro_IGP25Ranges, Foxboro_IGP50Ranges;

        private OptionGroup Autrol_APT3100Ranges, Autrol_APT3200GRanges, Autrol_APT3200RRanges, Autrol_APT3700Ranges;

        private OptionGroup Solatron_4301Ranges;

        private OptionGroup Fuji_FCXAIIRanges, Fuji_FCXAIIIRanges;

        private OptionGroup GEDruck_PTX600Ranges;

        private OptionGroup SolatronISA_SST0310GPRanges;

        private OptionGroup EndressHauser_PMC71SRanges, EndressHauser_PMC71PRanges, EndressHauser_PMP71SRanges, EndressHauser_PMP71PRanges, EndressHauser_PMP75SRanges, EndressHauser_PMP75PRanges,
                            EndressHauser_PMP71MIDSRanges, EndressHauser_PMP71MIDPRanges;

        /// <summary>
        /// The last tier, matching the three Siemens model options declared earlier.
        /// </summary>
        private OptionGroup Siemens_SistranP310Ranges, Siemens_SistranP410Ranges, Siemens_Sistran_PDSIIIGaugeRanges;
    }
}
