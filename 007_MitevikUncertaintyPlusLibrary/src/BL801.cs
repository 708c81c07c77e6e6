/*
 * Works out the uncertainty budget of a mass flow reading and carries it on to a standard volume
 * flow and an energy flow, each with a standard, an expanded and a relative uncertainty. The
 * option choices pick a manufacturer, model and range. BlockCalculations turns that choice into
 * six specification numbers, either from rangeLookups or from manual inputs, fills the computed
 * Input fields and returns one jagged array. The outputs, the budget tables and the summary table
 * all read that array or those fields at fixed positions. Each run overwrites the computed fields
 * and inuse, and the option groups and inputs made by the Init overrides must already exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uncertainty calculation built from the base type's Init overrides below: option groups and
    /// their activation links, user inputs, and outputs that read BlockCalculations. Two update
    /// methods turn the same results into a per-component budget table and a summary table.
    /// </summary>
    public class BL801 : UncertaintyCalculation
    {

        /// <summary>
        /// These hold computed results, not user entries. BlockCalculations sets their Units and
        /// then their Value on every run, and the returned array reads them back in fixed units.
        /// For standard volume flow, U_qsstd receives the standard absolute uncertainty, U_qs the
        /// expanded absolute uncertainty and U_qspc the relative one, going by which Resultqs
        /// element each is given.
        /// </summary>
        public Input U_qsstd = new Input("U_qsstd", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.lpermin);
        public Input U_qs = new Input("U_qs", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.lpermin);
        public Input U_qspc = new Input("U_qspc", 0, false, new UTScalar(), ScalarUnits.Scalar);

        /// <summary>
        /// Energy flow results for the mass-based and the volume-based calorific choice. All of
        /// them are reset to zero before the branch runs, so whichever branch is not taken reports
        /// zeros in the returned array and in its outputs.
        /// </summary>
        public Input U_qevmasstd = new Input("U_qevmasstd", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
        public Input U_qemas = new Input("U_qemas", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
        public Input U_qemaspc = new Input("U_qemaspc", 0, false, new UTScalar(), ScalarUnits.Scalar);
        public Input U_qevolstd = new Input("U_qevolstd", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
        public Input U_qevol = new Input("U_qevol", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
        public Input U_qevolpc = new Input("U_qevolpc", 0, false, new UTScalar(), ScalarUnits.Scalar);
        public Input qevol = new Input("qevol", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
        public Input qemass = new Input("qemass", 0, false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
        /// <summary>
        /// Mass flow results from the first combination: U_qmstd gets Result[2], U_qm Result[0] and
        /// U_qmpc Result[1]. U_qm, the expanded value, is what the later qs and mass-based energy
        /// combinations use as their mass component.
        /// </summary>
        public Input U_qmstd = new Input("U_qmstd", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_qm = new Input("U_qm", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_qmpc = new Input("U_qmpc", 0, false, new UTScalar(), ScalarUnits.Scalar);
        /// <summary>
        /// Per-component uncertainties in kg/min, rewritten on every run. Their order in mUnc
        /// decides the row order, names and distribution labels in the mass flow budget table, so
        /// adding one means changing mUnc, PDDiv, c and the table code together.
        /// </summary>
        public Input U_cal = new Input("U_cal", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_calerr = new Input("U_calerr", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_d = new Input("U_d", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_inst = new Input("U_inst", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_props = new Input("U_props", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_fc = new Input("U_fc", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_adc = new Input("U_adc", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_acc = new Input("U_acc", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        public Input U_rep = new Input("U_rep", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        /// <summary>
        /// Standard volume flow, set on each run to qm divided by standard density, in m³/s.
        /// </summary>
        public Input qs = new Input("qs", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.lpermin);

        /// <summary>
        /// Groups and options kept as fields so InitActivations can link them directly. Model and
        /// range groups are also looked up by id strings built from MakeModelRange, so their ids
        /// must keep the ManufacturerModels and ManufacturerModelsRange prefixes.
        /// </summary>
        private OptionGroup MeterOutput;
        private OptionGroup ManufacturerOptions;
        private OptionGroup ManufacturerModelsABB;
        private OptionGroup ManufacturerModelsBrooks;
        private OptionGroup ManufacturerModelsFCI;
        private OptionGroup ManufacturerModelsMagnetrol;
        private OptionGroup ManufacturerModelsBronkhorst;
        private OptionGroup ManufacturerModelsFoxThermal;
        private Option ManufacturerABB;
        private Option ManufacturerBrooks;
        private Option ManufacturerFCI;
        private Option ManufacturerMagnetrol;
        private Option ManufacturerBronkhorst;
        private Option ManufacturerFoxThermal;
        private Option ManufacturerUnspecified;
        /// <summary>
        /// Model options. The selected option's Id becomes the model key for the rangeLookups
        /// search and the model switch, so these ids must match the Model strings in that table.
        /// </summary>
        private Option ABB_FMT400;
        private Option ABB_FMT500;
        private Option ABB_FMT230;
        private Option ABB_FMT250;
        private Option ABB_FMT430;
        private Option ABB_FMT450;
        private Option Brooks_4800;
        private Option FCI_GF90;
        private Option FCI_MT86;
        private Option FCI_MT91;
        private Option FCI_ST75;
        private Option FCI_ST51;
        private Option FCI_ST80;
        private Option FCI_ST100;
        private Option FCI_MT100;
        private Option Magnetrol_TA2;
        private Option Bronkhorst_Inflow;
        private Option Bronkhorst_Exflow;
        private Option Bronkhorst_LowDPFlow;
        private Option FoxThermal_FT1Ins;
        private Option FoxThermal_FT2AIns;
        private Option FoxThermal_FT3Ins;
        private Option FoxThermal_FT4AIns;
        private Option FoxThermal_FT4XIns;
        private Option FoxThermal_FT1Inline;
        private Option FoxThermal_FT2AInline;
        private Option FoxThermal_FT3Inline;
        private Option FoxThermal_FT4AInline;
        private Option FoxThermal_FT4XInline;
        /// <summary>
        /// One group per range key in column 3 of MakeModelRange. All of them carry the display
        /// name Range, and BlockCalculations finds the chosen range by that name plus the group
        /// being active.
        /// </summary>
        private OptionGroup ManufacturerModelsRange_ABBR1;
        private OptionGroup ManufacturerModelsRange_BrooksR1;
        private OptionGroup ManufacturerModelsRange_FCIR1;
        private OptionGroup ManufacturerModelsRange_FCIR3;
        private OptionGroup ManufacturerModelsRange_FCIR4;
        private OptionGroup ManufacturerModelsRange_FCIR5;
        private OptionGroup ManufacturerModelsRange_MagnetrolR1;
        private OptionGroup ManufacturerModelsRange_BronkhorstR1;
        private OptionGroup ManufacturerModelsRange_BronkhorstR2;
        private OptionGroup ManufacturerModelsRange_BronkhorstR3;
        private OptionGroup ManufacturerModelsRange_FoxR1;
        private OptionGroup ManufacturerModelsRange_FoxR2;
        private OptionGroup ManufacturerModelsRange_FoxR3;

        //Inputs
        private Input Tcal;
        /// <summary>
        /// Calibration conditions. The temperature and pressure components scale with the line
        /// value minus these, so a line value equal to its calibration value contributes zero.
        /// </summary>
        private Input Pcal;
        /// <summary>
        /// Line pressure and temperature, compared with Pcal and Tcal in bar and kelvin when the
        /// effect components are worked out.
        /// </summary>
        private Input pressureInput;
        private Input temperatureInput;
        /// <summary>
        /// Initial objects that InitInputs replaces with registered inputs. From then on each field
        /// refers to the registered input and its default, not to the object created here.
        /// </summary>
        private Input qm_max = new Input("qm_max", 0, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        private Input qm = new Input("qm_max", 0, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        /// <summary>
        /// Manual specification values. They reach the calculation only through inuse, in the
        /// fallback used when no rangeLookups row matches, and they are activated only by the
        /// unspecified manufacturer option.
        /// </summary>
        private Input Rep = new Input("Rep", 0, true, new UTFactor(), FactorUnits.PerCent);
        private Input D = new Input("D", 0, true, new UTLength(), LengthUnits.mm);
        private Input p = new Input("p", 0, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
        private Input Acc_re = new Input("Acc_rep", 0, true, new UTFactor(), FactorUnits.PerCent);
        private Input Acc_sp = new Input("Acc_sp", 0, true, new UTFactor(), FactorUnits.PerCent);
        private Input P_eff = new Input("P_eff", 0, true, new UTPerPressure(), PerPressureUnits.percentBar);
        private Input T_eff = new Input("T_eff", 0, true, new UTPerTemperature(), PerTemperatureUnits.PerCentCelcius);
        /// <summary>
        /// Percentage inputs that each become a component proportional to flow, value/100 times qm
        /// in kg/min, shared by every manufacturer.
        /// </summary>
        private Input calref = new Input("calref", 0, true, new UTScalar(), ScalarUnits.Scalar);
        private Input calerr = new Input("calerr", 0, true, new UTScalar(), ScalarUnits.Scalar);
        private Input Drift = new Input("Drift", 0, true, new UTScalar(), ScalarUnits.Scalar);
        private Input inst = new Input("inst", 0, true, new UTScalar(), ScalarUnits.Scalar);
        private Input props = new Input("props", 0, true, new UTScalar(), ScalarUnits.Scalar);
        private Input Ufc = new Input("Ufc", 0, true, new UTScalar(), ScalarUnits.Scalar);
        private Input Uadc = new Input("Uadc", 0, true, new UTScalar(), ScalarUnits.Scalar);
        /// <summary>
        /// Standard density and its uncertainty. qs is qm divided by ps, and U_ps enters the qs
        /// combination as its second component with divisor 2.
        /// </summary>
        private Input ps = new Input("ps", 0, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
        private Input U_ps = new Input("U_ps", 0, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
                       
       


        /// <summary>
        /// Calorific value uncertainties. Each is the second component of its energy combination,
        /// read in kJ/m³ or kJ/kg.
        /// </summary>
        private Input U_CVv;
        private Input U_CVm;
        /// <summary>
        /// Public, but BlockCalculations overwrites their Value with the computed temperature and
        /// pressure components on every run, so a value set from outside lasts only until the next
        /// run.
        /// </summary>
        public Input U_temp;
        public Input U_press;
        /// <summary>
        /// Coverage factor given as k to every combination and shown in the summary table.
        /// </summary>
        private Input kfactor;

        //Presentation
        public const string CalcTitle = "Thermal Mass Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "01/11/2019";

        /// <summary>
        /// Each row gives a manufacturer option id, a model option id, a model label and a range
        /// key. InitActivations joins column 0 to ManufacturerModels and column 3 to
        /// ManufacturerModelsRange to find groups. A new model needs a row here, an option whose id
        /// equals column 1, a range group with the matching id, and rows in rangeLookups.
        /// </summary>
        string[][] MakeModelRange =
                {
                    new string[] { "ABB", "FMT400", "Sensyflow FMT400", "ABBR1"},
                    new string[] { "ABB", "FMT500", "Sensyflow FMT500", "ABBR1"},
                    new string[] { "ABB", "FMT230", "Sensyflow FMT230", "ABBR1"},
                    new string[] { "ABB", "FMT250", "Sensyflow FMT250", "ABBR1"},
                    new string[] { "ABB", "FMT430", "Sensyflow FMT430", "ABBR1"},
                    new string[] { "ABB", "FMT450", "Sensyflow FMT450", "ABBR1"},
                    new string[] { "Brooks", "4800", "4800 Series", "BrooksR1"},
                    new string[] { "FCI", "GF90", "GF90/92", "FCIR1"},
                    new string[] { "FCI", "MT86", "MT86", "FCIR1"},
                    new string[] { "FCI", "MT91", "MT91", "FCIR3"},
                    new string[] { "FCI", "ST75", "ST75 series", "FCIR4"},
                    new string[] { "FCI", "ST51", "ST51", "FCIR4"},
                    new string[] { "FCI", "ST80", "ST80", "FCIR1"},
                    new string[] { "FCI", "ST100", "ST100 series", "FCIR5"},
                    new string[] { "FCI", "MT100", "MT100 series", "FCIR1"},
                    new string[] { "Magnetrol", "TA2", "N/A", "MagnetrolR1"},
                    new string[] { "Bronkhorst", "Inflow", "In-Flow", "BronkhorstR1"},
                    new string[] { "Bronkhorst", "Exflow", "Ex-Flow", "BronkhorstR2"},
                    new string[] { "Bronkhorst", "LowDPFlow", "Low-DP-Flow", "BronkhorstR3"},
                    new string[] { "FoxThermal", "FT1Ins", "FT1 Insertion", "FoxR1"},
                    new string[] { "FoxThermal", "FT2AIns", "FT2A Insertion", "FoxR1"},
                    new string[] { "FoxThermal", "FT3Ins", "FT3 Insertion", "FoxR1"},
                    new string[] { "FoxThermal", "FT4AIns", "FT4A Insertion", "FoxR1"},
                    new string[] { "FoxThermal", "FT4XIns", "FT4X Insertion", "FoxR1"},
                    new string[] { "FoxThermal", "FT1Inline", "FT1 Inline", "FoxR2"},
                    new string[] { "FoxThermal", "FT2AInline", "FT2A Inline", "FoxR3"},
                    new string[] { "FoxThermal", "FT3Inline", "FT3 Inline", "FoxR3"},
                    new string[] { "FoxThermal", "FT4AInline", "FT4A Inline", "FoxR2"},
                    new string[] { "FoxThermal", "FT4XInline", "FT4X Inline", "FoxR2"}
                };
        /// <summary>
        /// Range choices per range key: key, option id and label, matching the options
        /// InitOptionGroups adds to each range group. Option ids such as STD, NA and 100 repeat
        /// across keys, which is why lookups pair a range with its model.
        /// </summary>
        string[][] RangeVal = {
                        new string[] { "ABBR1", "DN25", "DN 25"},
                        new string[] { "ABBR1", "DN40", "DN 40"},
                        new string[] { "ABBR1", "DN50", "DN 50"},
                        new string[] { "ABBR1", "DN65", "DN 65"},
                        new string[] { "ABBR1", "DN80", "DN 80"},
                        new string[] { "ABBR1", "DN100", "DN 100"},
                        new string[] { "ABBR1", "DN125", "DN 125"},
                        new string[] { "ABBR1", "DN150", "DN 150"},
                        new string[] { "ABBR1", "DN200", "DN 200"},
                        new string[] { "BrooksR1", "STD", "Standard accuracy"},
                        new string[] { "BrooksR1", "OPT", "Optional accuracy"},
                        new string[] { "FCIR1", "NA", "N/A"},
                        new string[] { "FCIR3", "Low", "Low temp range"},
                        new string[] { "FCIR3", "High", "High temp range"},
                        new string[] { "FCIR4", "STD", "Standard calibration"},
                        new string[] { "FCIR4", "OPT", "Optional calibration"},
                        new string[] { "FCIR5", "STD", "Standard calibration"},
                        new string[] { "FCIR5", "SR2X", "SR2X calibration"},
                        new string[] { "MagnetrolR1", "NA", "N/A"},
                        new string[] { "BronkhorstR1", "F116AI", "F-116AI"},
                        new string[] { "BronkhorstR1", "F116BI", "F-116BI"},
                        new string[] { "BronkhorstR1", "F106AI", "F-106AI/F-107AI/F-117AI"},
                        new string[] { "BronkhorstR1", "F106BI", "F-106BI/F-107BI/F-117BI"},
                        new string[] { "BronkhorstR1", "F106CI", "F-106CI/F-107CI/F-117CI"},
                        new string[] { "BronkhorstR1", "F106DI", "F-106DI/F-107DI/F-117DI"},
                        new string[] { "BronkhorstR1", "F106EI", "F-106EI"},
                        new string[] { "BronkhorstR1", "F106FI", "F-106FI"},
                        new string[] { "BronkhorstR1", "F106GI", "F-106GI"},
                        new string[] { "BronkhorstR2", "F116AX", "F-116AX"},
                        new string[] { "BronkhorstR2", "F116BX", "F-116BX"},
                        new string[] { "BronkhorstR2", "F106AX", "F-106AX/F-107AX/F-117AX"},
                        new string[] { "BronkhorstR2", "F106BX", "F-106BX/F-107BX/F-117BX"},
                        new string[] { "BronkhorstR2", "F106CX", "F-106CX/F-107CX/F-117CX"},
                        new string[] { "BronkhorstR2", "F106DX", "F-106DX/F-107DX/F-117DX"},
                        new string[] { "BronkhorstR2", "F106EX", "F-106EX"},
                        new string[] { "BronkhorstR2", "F106FX", "F-106FX"},
                        new string[] { "BronkhorstR2", "F106GX", "F-106GX"},
                        new string[] { "BronkhorstR3", "F106Z", "F-106Z/F-107Z"},
                        new string[] { "FoxR1", "15", "1.5\" (40 mm)"},
                        new string[] { "FoxR1", "20", "2\" (50 mm)"},
                        new string[] { "FoxR1", "25", "2.5\" (63 mm)"},
                        new string[] { "FoxR1", "30", "3\" (80 mm)"},
                        new string[] { "FoxR1", "40", "4\" (100 mm)"},
                        new string[] { "FoxR1", "60", "6\" (150 mm)"},
                        new string[] { "FoxR1", "80", "8\" (200 mm)"},
                        new string[] { "FoxR1", "100", "10\" (250 mm)"},
                        new string[] { "FoxR1", "120", "12\" (300 mm)"},
                        new string[] { "FoxR2", "75", "0.75\""},
                        new string[] { "FoxR2", "100", "1\""},
                        new string[] { "FoxR2", "125", "1.25\""},
                        new string[] { "FoxR2", "150", "1.5\""},
                        new string[] { "FoxR2", "200", "2\""},
                        new string[] { "FoxR2", "260", "2.5\""},
                        new string[] { "FoxR2", "300", "3\""},
                        new string[] { "FoxR2", "400", "4\""},
                        new string[] { "FoxR2", "600", "6\""},
                        new string[] { "FoxR3", "25", "0.25\""},
                        new string[] { "FoxR3", "50", "0.50\""},
                        new string[] { "FoxR3", "75", "0.75\""},
                        new string[] { "FoxR3", "100", "1\""},
                        new string[] { "FoxR3", "125", "1.25\""},
                        new string[] { "FoxR3", "150", "1.5\""},
                        new string[] { "FoxR3", "200", "2\""},
                        new string[] { "FoxR3", "260", "2.5\""},
                        new string[] { "FoxR3", "300", "3\""},
                        new string[] { "FoxR3", "400", "4\""},
                        new string[] { "FoxR3", "600", "6\""}
                    };
        /// <summary>
        /// Coverage factors written by the three set-only properties near the end of the class.
        /// Each starts at 2.
        /// </summary>
        private double densityKfactor = 2, vcfKfactor = 2, ecfKfactor = 2;
        /// <summary>
        /// Specification rows keyed by model option id and range option id. Taking the order in
        /// which the fallback in BlockCalculations fills RangeValues, the six numbers are maximum
        /// flow, accuracy of reading, accuracy of span, repeatability, temperature effect and
        /// pressure effect. The first row gives 160, 1.8, 0.1, 0.2, 0.05 and 0.2. A zero in either
        /// of the last two marks that effect as absent, unless its computed component comes out
        /// positive.
        /// </summary>
        private RangeVal[] rangeLookups = {
                        new RangeVal("FMT400", "DN25", new double[] { 160, 1.8, 0.1, 0.2, 0.05 , 0.2 }),
                        new RangeVal("FMT400", "DN40", new double[] { 430, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN50", new double[] { 700, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN65", new double[] { 1200, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN80", new double[] { 1700, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN100", new double[] { 3000, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN125", new double[] { 5100, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN150", new double[] { 8000, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT400", "DN200", new double[] { 13000, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN25", new double[] { 180, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN40", new double[] { 450, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN50", new double[] { 750, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN65", new double[] { 1400, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN80", new double[] { 2000, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN100", new double[] { 3200, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN125", new double[] { 5600, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN150", new double[] { 9000, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT500", "DN200", new double[] { 15000, 1.8, 0.1, 0.2, 0.05 , 0.2 } ),
                        new RangeVal("FMT230", "DN25", new double[] { 180, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN40", new double[] { 450, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN50", new double[] { 800, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN65", new double[] { 1400, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN80", new double[] { 1900, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN100", new double[] { 3200, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN125", new double[] { 4800, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN150", new double[] { 7000, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT230", "DN200", new double[] { 12000, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN25", new double[] { 240, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN40", new double[] { 590, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN50", new double[] { 1050, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN65", new double[] { 1750, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN80", new double[] { 2400, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN100", new double[] { 4100, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN125", new double[] { 6200, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN150", new double[] { 9000, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT250", "DN200", new double[] { 15000, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN25", new double[] { 180, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN40", new double[] { 480, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN50", new double[] { 800, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN65", new double[] { 1400, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN80", new double[] { 1900, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN100", new double[] { 3200, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN125", new double[] { 4800, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN150", new double[] { 7000, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT430", "DN200", new double[] { 12000, 1.6, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN25", new double[] { 240, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN40", new double[] { 590, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN50", new double[] { 1050, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN65", new double[] { 1750, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN80", new double[] { 2400, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN100", new double[] { 4100, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN125", new double[] { 6200, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN150", new double[] { 9000, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("FMT450", "DN200", new double[] { 15000, 1.8, 0.1, 0.2, 0.025 , 0.1 } ),
                        new RangeVal("4800", "STD", new double[] { 0, 0, 3, 0.15, 0.1 , 0 }),
                        new RangeVal("4800", "OPT", new double[] { 0, 0, 1, 0.15, 0.1 , 0 }),
                        new RangeVal("GF90", "NA", new double[] { 0, 1, 0.5, 0.5, 0 , 0 }),
                        new RangeVal("MT86", "NA", new double[] { 0, 2, 0.5, 1, 0 , 0 }),
                        new RangeVal("MT91", "Low", new double[] { 0, 2, 0, 0.5, 0 , 0 }),
                        new RangeVal("MT91", "High", new double[] { 0, 4, 0, 0.5, 0 , 0 }),
                        new RangeVal("ST75", "STD", new double[] { 0, 2, 0.5, 0.5, 0.05 , 0 }),
                        new RangeVal("ST75", "OPT", new double[] { 0, 4, 0.5, 0.5, 0.05 , 0 }),
                        new RangeVal("ST51", "STD", new double[] { 0, 2, 0.5, 0.5, 0.03 , 0 }),
                        new RangeVal("ST51", "OPT", new double[] { 0, 1, 0.5, 0.5, 0.03 , 0 }),
                        new RangeVal("ST80", "NA", new double[] { 0, 1, 0.5, 0.5, 0.03 , 0 }),
                        new RangeVal("ST100", "STD", new double[] { 0, 0.75, 0.5, 0.5, 0.03 , 0 }),
                        new RangeVal("ST100", "SR2X", new double[] { 0, 0.75, 0.5, 0.5, 0.03 , 0 }),
                        new RangeVal("MT100", "NA", new double[] { 0, 1.75, 0.5, 0.5, 0.03 , 0 }),
                        new RangeVal("TA2", "NA", new double[] { 0, 1, 0.5, 0.5, 0.04 , 0 }),
                        new RangeVal("Inflow", "F116AI", new double[] { 200, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F116BI", new double[] { 500, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106AI", new double[] { 200, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106BI", new double[] { 500, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106CI", new double[] { 1000, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106DI", new double[] { 1800, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106EI", new double[] { 4000, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106FI", new double[] { 7000, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Inflow", "F106GI", new double[] { 11000, 0.5, 0.1, 0.2, 0 , 0.1 }),
                        new RangeVal("Exflow", "F116AX", new double[] { 200, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F116BX", new double[] { 500, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106AX", new double[] { 200, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106BX", new double[] { 500, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106CX", new double[] { 1000, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106DX", new double[] { 1800, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106EX", new double[] { 4000, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106FX", new double[] { 7000, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("Exflow", "F106GX", new double[] { 11000, 0, 1, 0.2, 0 , 0 }),
                        new RangeVal("LowDPFlow", "F106Z", new double[] { 1000, 0, 1, 0.2, 0 , 0.1 }),
                        new RangeVal("FT1Ins", "15", new double[] { 672, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "20", new double[] { 1108, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "25", new double[] { 1445, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "30", new double[] { 2432, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "40", new double[] { 4190, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "60", new double[] { 9524, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "80", new double[] { 16496, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "100", new double[] { 25828, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Ins", "120", new double[] { 36846, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "15", new double[] { 1595, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "20", new double[] { 2661, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "25", new double[] { 3793, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "30", new double[] { 5888, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "40", new double[] { 10066, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "60", new double[] { 22794, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "80", new double[] { 39579, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "100", new double[] { 62300, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT2AIns", "120", new double[] { 88502, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "15", new double[] { 1595, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "20", new double[] { 2661, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "25", new double[] { 3793, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "30", new double[] { 5888, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "40", new double[] { 10066, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "60", new double[] { 22794, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "80", new double[] { 39579, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "100", new double[] { 62300, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT3Ins", "120", new double[] { 88502, 1, 0.2, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "15", new double[] { 1595, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "20", new double[] { 2661, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "25", new double[] { 3793, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "30", new double[] { 5888, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "40", new double[] { 10066, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "60", new double[] { 22794, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "80", new double[] { 39579, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "100", new double[] { 62300, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4AIns", "120", new double[] { 88502, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "15", new double[] { 1595, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "20", new double[] { 2661, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "25", new double[] { 3793, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "30", new double[] { 5888, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "40", new double[] { 10066, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "60", new double[] { 22794, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "80", new double[] { 39579, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "100", new double[] { 62300, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT4XIns", "120", new double[] { 88502, 1.5, 0.5, 0.2, 0 , 0 }),
                        new RangeVal("FT1Inline", "75", new double[] { 176, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "100", new double[] { 285, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "125", new double[] { 494, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "150", new double[] { 672, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "200", new double[] { 1108, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "260", new double[] { 1445, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "300", new double[] { 2432, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "400", new double[] { 4190, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT1Inline", "600", new double[] { 4756, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "25", new double[] { 14, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "50", new double[] { 241, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "75", new double[] { 421, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "100", new double[] { 686, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "125", new double[] { 1192, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "150", new double[] { 1595, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "200", new double[] { 2661, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "260", new double[] { 3793, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "300", new double[] { 5888, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "400", new double[] { 10066, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT2AInline", "600", new double[] { 22794, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "25", new double[] { 14, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "50", new double[] { 241, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "75", new double[] { 421, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "100", new double[] { 686, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "125", new double[] { 1192, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "150", new double[] { 1595, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "200", new double[] { 2661, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "260", new double[] { 3793, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "300", new double[] { 5888, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "400", new double[] { 10066, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT3Inline", "600", new double[] { 22794, 1, 0.2, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "75", new double[] { 421, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "100", new double[] { 686, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "125", new double[] { 1192, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "150", new double[] { 1595, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "200", new double[] { 2661, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "260", new double[] { 3793, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "300", new double[] { 5888, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "400", new double[] { 10066, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4AInline", "600", new double[] { 22794, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "75", new double[] { 421, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "100", new double[] { 686, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "125", new double[] { 1192, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "150", new double[] { 1595, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "200", new double[] { 2661, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "260", new double[] { 3793, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "300", new double[] { 5888, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "400", new double[] { 10066, 1.5, 0.5, 0.2, 0, 0 }),
                        new RangeVal("FT4XInline", "600", new double[] { 22794, 1.5, 0.5, 0.2, 0, 0 })
                    };
        /// <summary>
        /// Specification in force for the latest run. It is replaced on each BlockCalculations
        /// call, and the model switch there may then change its Rep and T_eff values.
        /// </summary>
        public RangeVal inuse;

        /// <summary>
        /// Sets the reference, title and revision texts and stores both table builders as
        /// delegates. It then builds both tables once, so they exist straight after construction.
        /// </summary>
        public BL801()
        {
            UncertaintyRef = "BL-801";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with en-GB culture rules, so the text is read day first.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            UpdateInputTablesMethod = new Action(UpdateInputTable);
            UpdateOutputTableMetod = new Action(UpdateOutputTable);

            // Both builders run BlockCalculations, which looks up option groups and inputs by id.
            // These calls therefore depend on the Init overrides having already created them.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Creates every option group with its default choice: volume-based calorific value,
        /// analogue output, the first manufacturer, and the first model and range in each group.
        /// Among the model and range groups, the last argument is true only for those of the
        /// default manufacturer and model. The other groups are turned on through the links made in
        /// InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {

            // CalVal decides which energy branch BlockCalculations takes, which energy table is
            // built and which energy outputs the summary shows. Vol is the default.
            OptionGroup calvalo = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            calvalo.AddOption("Vol", true, true, "Volume based");
            calvalo.AddOption("Mass", false, true, "Mass based");

            // With Analogue chosen, the ADC component is added as the eleventh mUnc entry with
            // divisor 2, and Uadc is activated.
            MeterOutput = AddOptionGroup(OptionGroupType.Radio, "Meter Output", true);
            MeterOutput.AddOption("Analogue", true, true, "Analogue");
            MeterOutput.AddOption("HartPulse", false, true, "HART/Pulse");
            // The selected option's Id is joined to ManufacturerModels to find the model group.
            // The Unspecified option skips model and range entirely, which sends the calculation
            // to the manual inputs.
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);
            ManufacturerABB = ManufacturerOptions.AddOption("ABB", true, true, "ABB");
            ManufacturerBrooks = ManufacturerOptions.AddOption("Brooks", false, true, "Brooks");
            ManufacturerFCI = ManufacturerOptions.AddOption("FCI", false, true, "FCI");
            ManufacturerMagnetrol = ManufacturerOptions.AddOption("Magnetrol", false, true, "Magnetrol");
            ManufacturerBronkhorst = ManufacturerOptions.AddOption("Bronkhorst", false, true, "Bronkhorst");
            ManufacturerFoxThermal = ManufacturerOptions.AddOption("FoxThermal", false, true, "Fox Thermal");
            ManufacturerUnspecified = ManufacturerOptions.AddOption("Unspecified", false, true, "Unspecified");
            // Only the model group of the default manufacturer is created with the last argument
            // true. Changing manufacturer depends on the Activates links.
            ManufacturerModelsABB = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsABB", "Model", true);
            ABB_FMT400 = ManufacturerModelsABB.AddOption("FMT400", true, true, "Sensyflow FMT400");
            ABB_FMT500 = ManufacturerModelsABB.AddOption("FMT500", false, true, "Sensyflow FMT500");
            ABB_FMT230 = ManufacturerModelsABB.AddOption("FMT230", false, true, "Sensyflow FMT230");
            ABB_FMT250 = ManufacturerModelsABB.AddOption("FMT250", false, true, "Sensyflow FMT250");
            ABB_FMT430 = ManufacturerModelsABB.AddOption("FMT430", false, true, "Sensyflow FMT430");
            ABB_FMT450 = ManufacturerModelsABB.AddOption("FMT450", false, true, "Sensyflow FMT450");
            ManufacturerModelsBrooks = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsBrooks", "Model", false);
            Brooks_4800 = ManufacturerModelsBrooks.AddOption("4800", true, true, "4800 Series");
            ManufacturerModelsFCI = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsFCI", "Model", false);
            FCI_GF90 = ManufacturerModelsFCI.AddOption("GF90", true, true, "GF90/92");
            FCI_MT86 = ManufacturerModelsFCI.AddOption("MT86", false, true, "MT86");
            FCI_MT91 = ManufacturerModelsFCI.AddOption("MT91", false, true, "MT91");
            FCI_ST75 = ManufacturerModelsFCI.AddOption("ST75", false, true, "ST75 series");
            FCI_ST51 = ManufacturerModelsFCI.AddOption("ST51", false, true, "ST51");
            FCI_ST80 = ManufacturerModelsFCI.AddOption("ST80", false, true, "ST80");
            FCI_ST100 = ManufacturerModelsFCI.AddOption("ST100", false, true, "ST100 series");
            FCI_MT100 = ManufacturerModelsFCI.AddOption("MT100", false, true, "MT100 series");
            ManufacturerModelsMagnetrol = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsMagnetrol", "Model", false);
            Magnetrol_TA2 = ManufacturerModelsMagnetrol.AddOption("TA2", true, true, "N/A");
            ManufacturerModelsBronkhorst = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsBronkhorst", "Model", false);
            Bronkhorst_Inflow = ManufacturerModelsBronkhorst.AddOption("Inflow", true, true, "In-Flow");
            Bronkhorst_Exflow = ManufacturerModelsBronkhorst.AddOption("Exflow", false, true, "Ex-Flow");
            Bronkhorst_LowDPFlow = ManufacturerModelsBronkhorst.AddOption("LowDPFlow", false, true, "Low-DP-Flow");
            ManufacturerModelsFoxThermal = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsFoxThermal", "Model", false);
            FoxThermal_FT1Ins = ManufacturerModelsFoxThermal.AddOption("FT1Ins", true, true, "FT1 Insertion");
            FoxThermal_FT2AIns = ManufacturerModelsFoxThermal.AddOption("FT2AIns", false, true, "FT2A Insertion");
            FoxThermal_FT3Ins = ManufacturerModelsFoxThermal.AddOption("FT3Ins", false, true, "FT3 Insertion");
            FoxThermal_FT4AIns = ManufacturerModelsFoxThermal.AddOption("FT4AIns", false, true, "FT4A Insertion");
            FoxThermal_FT4XIns = ManufacturerModelsFoxThermal.AddOption("FT4XIns", false, true, "FT4X Insertion");
            FoxThermal_FT1Inline = ManufacturerModelsFoxThermal.AddOption("FT1Inline", false, true, "FT1 Inline");
            FoxThermal_FT2AInline = ManufacturerModelsFoxThermal.AddOption("FT2AInline", false, true, "FT2A Inline");
            FoxThermal_FT3Inline = ManufacturerModelsFoxThermal.AddOption("FT3Inline", false, true, "FT3 Inline");
            FoxThermal_FT4AInline = ManufacturerModelsFoxThermal.AddOption("FT4AInline", false, true, "FT4A Inline");
            FoxThermal_FT4XInline = ManufacturerModelsFoxThermal.AddOption("FT4XInline", false, true, "FT4X Inline");

            // Range group ids are ManufacturerModelsRange plus a key from column 3 of
            // MakeModelRange, and every one shares the display name Range.
            ManufacturerModelsRange_ABBR1 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeABBR1", "Range", true);
            ManufacturerModelsRange_ABBR1.AddOption("DN25", true, true, "DN 25");
            ManufacturerModelsRange_ABBR1.AddOption("DN40", false, true, "DN 40");
            ManufacturerModelsRange_ABBR1.AddOption("DN50", false, true, "DN 50");
            ManufacturerModelsRange_ABBR1.AddOption("DN65", false, true, "DN 65");
            ManufacturerModelsRange_ABBR1.AddOption("DN80", false, true, "DN 80");
            ManufacturerModelsRange_ABBR1.AddOption("DN100", false, true, "DN 100");
            ManufacturerModelsRange_ABBR1.AddOption("DN125", false, true, "DN 125");
            ManufacturerModelsRange_ABBR1.AddOption("DN150", false, true, "DN 150");
            ManufacturerModelsRange_ABBR1.AddOption("DN200", false, true, "DN 200");
            ManufacturerModelsRange_BrooksR1 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeBrooksR1", "Range", false);
            ManufacturerModelsRange_BrooksR1.AddOption("STD", true, true, "Standard accuracy");
            ManufacturerModelsRange_BrooksR1.AddOption("OPT", false, true, "Optional accuracy");
            ManufacturerModelsRange_FCIR1 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFCIR1", "Range", false);
            ManufacturerModelsRange_FCIR1.AddOption("NA", true, true, "N/A");
            ManufacturerModelsRange_FCIR3 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFCIR3", "Range", false);
            ManufacturerModelsRange_FCIR3.AddOption("Low", true, true, "Low temp range");
            ManufacturerModelsRange_FCIR3.AddOption("High", false, true, "High temp range");
            ManufacturerModelsRange_FCIR4 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFCIR4", "Range", false);
            ManufacturerModelsRange_FCIR4.AddOption("STD", true, true, "Standard calibration");
            ManufacturerModelsRange_FCIR4.AddOption("OPT", false, true, "Optional calibration");
            ManufacturerModelsRange_FCIR5 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFCIR5", "Range", false);
            ManufacturerModelsRange_FCIR5.AddOption("STD", true, true, "Standard calibration");
            ManufacturerModelsRange_FCIR5.AddOption("SR2X", false, true, "SR2X calibration");
            ManufacturerModelsRange_MagnetrolR1 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeMagnetrolR1", "Range", false);
            ManufacturerModelsRange_MagnetrolR1.AddOption("NA", true, true, "N/A");
            ManufacturerModelsRange_BronkhorstR1 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeBronkhorstR1", "Range", false);
            ManufacturerModelsRange_BronkhorstR1.AddOption("F116AI", true, true, "F-116AI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F116BI", false, true, "F-116BI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106AI", false, true, "F-106AI/F-107AI/F-117AI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106BI", false, true, "F-106BI/F-107BI/F-117BI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106CI", false, true, "F-106CI/F-107CI/F-117CI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106DI", false, true, "F-106DI/F-107DI/F-117DI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106EI", false, true, "F-106EI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106FI", false, true, "F-106FI");
            ManufacturerModelsRange_BronkhorstR1.AddOption("F106GI", false, true, "F-106GI");
            ManufacturerModelsRange_BronkhorstR2 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeBronkhorstR2", "Range", false);
            ManufacturerModelsRange_BronkhorstR2.AddOption("F116AX", true, true, "F-116AX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F116BX", false, true, "F-116BX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106AX", false, true, "F-106AX/F-107AX/F-117AX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106BX", false, true, "F-106BX/F-107BX/F-117BX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106CX", false, true, "F-106CX/F-107CX/F-117CX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106DX", false, true, "F-106DX/F-107DX/F-117DX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106EX", false, true, "F-106EX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106FX", false, true, "F-106FX");
            ManufacturerModelsRange_BronkhorstR2.AddOption("F106GX", false, true, "F-106GX");
            ManufacturerModelsRange_BronkhorstR3 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeBronkhorstR3", "Range", false);
            ManufacturerModelsRange_BronkhorstR3.AddOption("F106Z", true, true, "F-106Z/F-107Z");
            ManufacturerModelsRange_FoxR1 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFoxR1", "Range", false);
            ManufacturerModelsRange_FoxR1.AddOption("15", true, true, "1.5\" (40 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("20", false, true, "2\" (50 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("25", false, true, "2.5\" (63 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("30", false, true, "3\" (80 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("40", false, true, "4\" (100 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("60", false, true, "6\" (150 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("80", false, true, "8\" (200 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("100", false, true, "10\" (250 mm)");
            ManufacturerModelsRange_FoxR1.AddOption("120", false, true, "12\" (300 mm)");
            ManufacturerModelsRange_FoxR2 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFoxR2", "Range", false);
            ManufacturerModelsRange_FoxR2.AddOption("75", true, true, "0.75\"");
            ManufacturerModelsRange_FoxR2.AddOption("100", false, true, "1\"");
            ManufacturerModelsRange_FoxR2.AddOption("125", false, true, "1.25\"");
            ManufacturerModelsRange_FoxR2.AddOption("150", false, true, "1.5\"");
            ManufacturerModelsRange_FoxR2.AddOption("200", false, true, "2\"");
            ManufacturerModelsRange_FoxR2.AddOption("260", false, true, "2.5\"");
            ManufacturerModelsRange_FoxR2.AddOption("300", false, true, "3\"");
            ManufacturerModelsRange_FoxR2.AddOption("400", false, true, "4\"");
            ManufacturerModelsRange_FoxR2.AddOption("600", false, true, "6\"");
            ManufacturerModelsRange_FoxR3 = AddOptionGroup(OptionGroupType.Radio, "ManufacturerModelsRangeFoxR3", "Range", false);
            ManufacturerModelsRange_FoxR3.AddOption("25", true, true, "0.25\"");
            ManufacturerModelsRange_FoxR3.AddOption("50", false, true, "0.50\"");
            ManufacturerModelsRange_FoxR3.AddOption("75", false, true, "0.75\"");
            ManufacturerModelsRange_FoxR3.AddOption("100", false, true, "1\"");
            ManufacturerModelsRange_FoxR3.AddOption("125", false, true, "1.25\"");
            ManufacturerModelsRange_FoxR3.AddOption("150", false, true, "1.5\"");
            ManufacturerModelsRange_FoxR3.AddOption("200", false, true, "2\"");
            ManufacturerModelsRange_FoxR3.AddOption("260", false, true, "2.5\"");
            ManufacturerModelsRange_FoxR3.AddOption("300", false, true, "3\"");
            ManufacturerModelsRange_FoxR3.AddOption("400", false, true, "4\"");
            ManufacturerModelsRange_FoxR3.AddOption("600", false, true, "6\"");



        }

        /// <summary>
        /// Registers every user input with its default and unit, and rebinds the fields to the
        /// registered objects. Ids matter: CVvol and CVmass have no fields and are read only
        /// through GetInput by id.
        /// </summary>
        protected override void InitInputs()
        {
            #region Inputs
            //---- basic inputs ------

            qm = AddInput("Inputs", "qm", "Mass flow rate", 5, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            // Defaults of 20 °C and 1 bar. With line temperature and pressure left at 0, the
            // differences are −20 K and −1 bar, so both effect components start out negative.
            Tcal = AddInput("Inputs", "Tcal", "Calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            Pcal = AddInput("Inputs", "Pcal", "Calibration pressure", 1.0, true, new UTPressureU(), PressureUUnits.bar);



            // Each becomes value/100 × qm in kg/min. With the 0.5 % default and qm at 300 kg/min,
            // that is 1.5 kg/min.
            calref = AddInput("Inputs", "calref", "Calibration reference uncertainty", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            calerr = AddInput("Inputs", "calerr", "Uncorrected calibration errors", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            Drift = AddInput("Inputs", "Drift", "Drift", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            inst = AddInput("Inputs", "inst", "Installation effects", 1, true, new UTFactor(), FactorUnits.PerCent);
            props = AddInput("Inputs", "props", "Process effects", 1, true, new UTFactor(), FactorUnits.PerCent);
            Ufc = AddInput("Inputs", "Ufc", "Computation ", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            // Standard density default, used as the divisor for qs. A zero here makes qs infinite,
            // or NaN when qm is also zero.
            ps = AddInput("Inputs", "ps", "Standard density", 0.841482491682814, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            U_ps = AddInput("Inputs", "U_ps", "Uncertainty in standard density", 0.05, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            // Defaults are entered in MJ/m³ and MJ/kg but read in kJ units for the energy
            // combinations, so 43.2699286 MJ/m³ enters as 43,269.93 kJ/m³.
            U_CVv = AddInput("Inputs", "U_CVv", "volumetric calorific uncertainty", 43.2699286, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            U_CVm = AddInput("Inputs", "U_CVm", "mass calorific uncertainty", 51.4163181385905, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            // Registered with zero defaults, but BlockCalculations replaces Value with the
            // computed components on every run.
            U_temp = AddInput("Inputs", "U_temp", "from B003", 0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            U_press = AddInput("Inputs", "U_press", "from B001", 0, false, new UTPressureU(), PressureUUnits.bar);
            // Defaults to 0 and is active only for some manufacturer and model choices. When
            // active and exceeded by qm, a warning is added. A zero here removes the span term in
            // most branches, and in one branch it makes the three meter components infinite.
            qm_max = AddInput("Inputs", "qm_max", "Maximum mass flow rate", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            D = AddInput("Inputs", "D", "Meter diameter", 100, false, new UTLength(), LengthUnits.mm);
            p = AddInput("Inputs", "p", "Line Density", 20, false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            Uadc = AddInput("Inputs", "Uadc", "Analogue input", 0.01, false, new UTFactor(), FactorUnits.PerCent);
            // Manual specification defaults: 0.2 % repeatability, 1 % of reading, 0.5 % of span,
            // 0.01 %/bar and 0.1 %/°C. They are used only in the fallback when no table row
            // matches.
            Rep = AddInput("Inputs", "Rep", "Repeatability ", 0.2, false, new UTFactor(), FactorUnits.PerCent);
            Acc_re = AddInput("Inputs", "Acc_rep", "Accuracy (% of Reading) ", 1, false, new UTFactor(), FactorUnits.PerCent);
            Acc_sp = AddInput("Inputs", "Acc_sp", "Accuracy (% of Span) ", 0.5, false, new UTFactor(), FactorUnits.PerCent);
            P_eff = AddInput("Inputs", "P_eff", "Pressure effect ", 0.01, false, new UTPerPressure(), PerPressureUnits.percentBar);
            T_eff = AddInput("Inputs", "T_eff", "Temperature effect ", 0.1, false, new UTPerTemperature(), PerTemperatureUnits.PerCentCelcius);

            // Coverage factor, 2 by default, passed as k to every combination.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            kfactor.Description = "** Will come from Input/Output block **";
            pressureInput = AddInput("Inputs", "Pressure", 0, true, new UTPressureU(), PressureUUnits.bar);
            pressureInput.Description = "** Will come from Input/Output block **";
            temperatureInput = AddInput("Inputs", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Will come from Input/Output block **";
            // Registered without fields. BlockCalculations reads CVvol and CVmass by these ids, so
            // renaming them breaks the energy calculation.
            AddInput("Inputs", "CVvol", "Calorific Value (Volumetric)", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3).Description = "** Will come from CV block **";
            AddInput("Inputs", "CVmass", "Calorific Value (Mass)", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg).Description = "** Will come from CV block **";
            AddInput("Inputs", "UVolCal", "Uncertainty in volumetric calorific value", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3).Description = "** Will come from CV block **";
            AddInput("Inputs", "UMassCal", "Uncertainty in mass calorific value", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg).Description = "** Will come from CV block **";
            #endregion
        }

        /// <summary>
        /// No constants or intermediates are registered. Every derived value lives in the computed
        /// Input fields.
        /// </summary>
        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Registers four output groups. Each lambda calls BlockCalculations afresh and picks one
        /// cell: element 0 of a result row is the expanded absolute uncertainty, 1 the relative, 2
        /// the standard absolute and 3 the value. Every read therefore repeats the whole
        /// calculation, including the qm_max warning check.
        /// </summary>
        protected override void InitOutputs()
        {
            // Row 0 holds the volume-based energy results, in kJ/s, under ids starting with Vol.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "VolFlowRate", "Energy", () => BlockCalculations()[0][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "VolExpAbsUnc", "Energy", () => BlockCalculations()[0][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc", "Energy", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Row 1 holds standard volume flow, from the qs combination.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.lpermin),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.lpermin),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.lpermin),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Reads row 3, mass flow, while the group after it reads row 2. Registration order and
            // row order differ.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[3][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPermin),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[3][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPermin),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[3][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPermin),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Row 2 holds the mass-based energy results, except under the volume-based choice,
            // where BlockCalculations fills it with the volume-based results too.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "EnergyFlowRate", "Energy", () => BlockCalculations()[2][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Energy", () => BlockCalculations()[2][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Energy", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });

        }

        /// <summary>
        /// Links options to the groups and inputs they switch on. qm_max is switched on by options
        /// whose branch reads the qm_max input for the span term. Manufacturers whose branch reads
        /// the table's QMax do not switch it on.
        /// </summary>
        protected override void InitActivations()
        {
            #region Group Activations

            ManufacturerABB.Activates(ManufacturerModelsABB);
            ManufacturerBrooks.Activates(ManufacturerModelsBrooks);
            // For this manufacturer the branch reads qm_max itself, both for the span term and to
            // guard against zero.
            ManufacturerBrooks.Activates(qm_max);
            ManufacturerFCI.Activates(ManufacturerModelsFCI);

            // One model of this manufacturer is left out here. Its table rows have 0 span
            // accuracy, so the qm_max term its branch still reads adds nothing.
            FCI_GF90.Activates(qm_max);
            FCI_MT86.Activates(qm_max);
            FCI_ST75.Activates(qm_max);
            FCI_ST51.Activates(qm_max);
            FCI_ST80.Activates(qm_max);
            FCI_ST100.Activates(qm_max);
            FCI_MT100.Activates(qm_max);

            ManufacturerMagnetrol.Activates(ManufacturerModelsMagnetrol);
            ManufacturerMagnetrol.Activates(qm_max);
            ManufacturerBronkhorst.Activates(ManufacturerModelsBronkhorst);
            ManufacturerFoxThermal.Activates(ManufacturerModelsFoxThermal);
            // Unspecified turns on the manual specification inputs that feed inuse in the
            // fallback, plus qm_max for the span term.
            ManufacturerUnspecified.Activates(Rep);
            ManufacturerUnspecified.Activates(Acc_re);
            ManufacturerUnspecified.Activates(Acc_sp);
            ManufacturerUnspecified.Activates(P_eff);
            ManufacturerUnspecified.Activates(T_eff);
            ManufacturerUnspecified.Activates(qm_max);

            // Uadc only matters with analogue output, the only case where U_adc joins mUnc.
            MeterOutput.GetOption("Analogue").Activates(Uadc);

            // Links each model option to its range group, using group ids built from
            // MakeModelRange. A bad id is logged by ActivationSetup and the loop carries on.
            foreach (string[] item in MakeModelRange)
            {
                ActivationSetup("ManufacturerModels" + item[0], item[1], "ManufacturerModelsRange" + item[3]);
            }

            #endregion
        }

        /// <summary>
        /// Looks up a group and an option by id and links the option to another group. Any
        /// exception from the lookups or the link is written to the console and swallowed. A
        /// mistyped row therefore leaves that model without its range group but does not stop the
        /// remaining rows.
        /// </summary>
        private void ActivationSetup(string groupname, string drivingOption, string activatedGroup)
        {
            try
            {
                GetOptionGroup(groupname).GetOption(drivingOption).Activates(GetOptionGroup(activatedGroup));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Runs the whole budget and returns 17 arrays. Rows 0–3 are [expanded, relative, standard,
        /// value] for volume-based energy, standard volume, energy and mass. Rows 4–15 are the
        /// component, divisor and sensitivity arrays of the four combinations, and row 16 holds the
        /// flags {volume-based, no pressure effect, no temperature effect}. UpdateInputTable
        /// indexes rows 4–16 by position, so their order is fixed. It also rewrites the computed
        /// fields and inuse and may add a qm_max warning.
        /// </summary>
        private double[][] BlockCalculations()
        {
            #region Find Known Model & Range and set up object
            // Takes the Id of the selected manufacturer. If more than one option were true, the
            // last one in the group would win.
            string Manufacturer = "";
            foreach (Option opt in GetOptionGroup("Manufacturer").Options)
            {
                if (opt.BoolValue == true)
                {
                    Manufacturer = opt.Id;
                }
            }

            string model = "";
            string range = "";
            // Unspecified leaves model and range empty. Later that matches no rangeLookups row and
            // selects the manual fallback.
            if (Manufacturer != "Unspecified")
            {
                foreach (Option opt in GetOptionGroup("ManufacturerModels" + Manufacturer).Options)
                {
                    if (opt.BoolValue == true)
                    {
                        model = opt.Id;
                    }
                }
                // Scans every group for an active one named Range instead of building the id from
                // the model. If several range groups were active with a selection, the last one in
                // OptionGroups would decide range.
                foreach (OptionGroup optgr in this.OptionGroups)
                {

                    if (optgr.IsActive == true && optgr.Name == "Range")
                    {
                        foreach (Option opt in optgr.Options)
                        {
                            if (opt.BoolValue == true)
                            {
                                range = opt.Id;
                            }
                        }

                    }
                }

            }

            // Compared in kg/s: qm 5 against an active qm_max of 4 adds ValueMayBeTooHigh. Nothing
            // is clamped, and the calculation goes on with the entered values.
            if (qm_max.IsActive)
            {
                if (qm.InputUnit[MassPerTimeUnits.KgPers] > qm_max.InputUnit[MassPerTimeUnits.KgPers])
                {
                    qm_max.AddWarning(WarningType.ValueMayBeTooHigh);
                }
            }
            // Tries an exact model and range match first. If the range is not one of the model's
            // keys, the first row for that model is used, for example its smallest size. With no
            // model match at all, inuse is built from the manual inputs instead.
            var checkRange = rangeLookups.FirstOrDefault(rl => rl.Model == model && rl.RangeKey == range);

            if (checkRange == null)
                checkRange = rangeLookups.FirstOrDefault(rl => rl.Model == model);
            // inuse is rebuilt on each run, either from the matched row's model, key and six
            // values, or from the manual inputs with those same six values in the same order.
            if (checkRange != null)
                inuse = new RangeVal(checkRange.Model, checkRange.RangeKey, checkRange.RangeValues);
            else
                inuse = new RangeVal() { QMax = qm_max, AccRead = Acc_re, AccSpan = Acc_sp, Rep = Rep, T_eff = T_eff, P_eff = P_eff,
                    RangeValues = new double[]{ qm_max.Value, Acc_re.Value, Acc_sp.Value, Rep.Value, T_eff.Value, P_eff.Value }};



            double P_none = 0; //#no pressure effect
            double T_none = 0; // #no temperature effect
            // An effect counts as absent only when its coefficient is exactly 0. These flags are
            // cleared again near the end if the computed component turns out positive, and they
            // decide which rows the budget table shows.
            if (inuse.T_eff.Value == 0)
            {
                T_none = 1;
            }
            if (inuse.P_eff.Value == 0)
            {
                P_none = 1;
            }
            #endregion model specific calcs
            
            // Only one model key changes anything here. All the other listed keys break straight
            // away and keep the values in inuse as found.
            switch (model)
            {
                case "FMT400":
                case "FMT500":
                case "FMT230":
                case "FMT250":
                case "FMT430":
                case "FMT450":
                    break;
                case "4800":
                    // For this model, repeatability and temperature effect scale with qm_max/qm in
                    // kg/s. A repeatability of 0.15 with qm_max 10 and qm 5 becomes 0.30, and 0.1
                    // becomes 0.2. A zero qm sets both to +∞ instead of dividing.
                    if (qm.InputUnit[MassPerTimeUnits.KgPers] == 0)
                    {
                        inuse.Rep.Value = double.PositiveInfinity;
                        inuse.T_eff.Value = double.PositiveInfinity;
                    }
                    else
                    {
                        inuse.Rep.Value = inuse.Rep.Value * (qm_max.InputUnit[MassPerTimeUnits.KgPers] / qm.InputUnit[MassPerTimeUnits.KgPers]);
                        inuse.T_eff.Value = inuse.T_eff.Value * (qm_max.InputUnit[MassPerTimeUnits.KgPers] / qm.InputUnit[MassPerTimeUnits.KgPers]);

                    }

                    break;
                case "GF90":
                case "MT91":
                case "ST75":
                case "ST51":
                case "ST80":
                case "ST100":
                case "MT86":
                case "MT100":
                case "TA2":
                case "Inflow":
                case "Exflow":
                case "LowDPFlow":
                case "FT1Ins":
                case "FT2AIns":
                case "FT3Ins":
                case "FT4AIns":
                case "FT4XIns":
                case "FT1Inline":
                case "FT2AInline":
                case "FT3Inline":
                case "FT4AInline":
                case "FT4XInline":
                    break;
            }
            // Divisors that turn percentage coefficients into fractions. B divides the pressure
            // coefficient and stays 100 on every path.
            int g = 100;
            int B = 100;
            #region calculations
            // Each branch sets U_acc, U_rep and U_temp in kg/min. The usual form is U_acc =
            // read%/100·qm + span%/100·Qmax and U_rep = rep%/100·qm. Branches differ in whether
            // Qmax is the table's QMax or the qm_max input, and in the special cases below.
            switch (Manufacturer)
            {
                case "ABB":
                    // Worked case: qm 300 kg/min, 1.8 % of reading, 0.1 % of span and a QMax of
                    // 600 kg/min give 5.4 + 0.6 = 6 kg/min. A repeatability of 0.2 % gives 0.6
                    // kg/min.
                    U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin]);
                    U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    // Temperature component = T_eff%/100 × (line temperature − Tcal, both in K) ×
                    // qm. With 0.1 %/°C, 30 °C against 20 °C and 300 kg/min, that is 0.001 × 10 ×
                    // 300 = 3 kg/min. Below Tcal it comes out negative.
                    U_temp.Value = inuse.T_eff.InputUnit[PerTemperatureUnits.PerCentCelcius] / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    B = 100;
                    break;
                case "Brooks":
                    // A zero maximum or a zero reading makes all three components +∞ instead of
                    // computing them. Otherwise the span term uses the qm_max input.
                    if ((qm_max.InputUnit[MassPerTimeUnits.KgPermin] == 0) || (qm.InputUnit[MassPerTimeUnits.KgPermin] == 0))
                    {
                        U_acc.Value = double.PositiveInfinity;
                        U_rep.Value = double.PositiveInfinity;
                        U_temp.Value = double.PositiveInfinity;
                    }
                    else
                    {
                        U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * qm_max.InputUnit[MassPerTimeUnits.KgPermin]);
                        U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin];
                        U_temp.Value = inuse.T_eff.InputUnit[PerTemperatureUnits.PerCentCelcius] / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    }
                    break;
                case "FCI":
                    U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * qm_max.InputUnit[MassPerTimeUnits.KgPermin]);
                    U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    U_temp.Value = inuse.T_eff.InputUnit[PerTemperatureUnits.PerCentCelcius] / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    // For the range key tested here, the accuracy component is capped at 5 % of
                    // qm. With qm 300 kg/min the cap is 15 kg/min, so a computed 17.25 kg/min
                    // becomes 15. Values below the cap pass unchanged.
                    if (range == "SR2X")
                    {
                        double Min_SR2X_accuracy = 0.05 * qm.InputUnit[MassPerTimeUnits.KgPermin];
                        if (Min_SR2X_accuracy < U_acc.Value)
                        {
                            U_acc.Value = Min_SR2X_accuracy;
                        }
                    }

                    break;
                case "Magnetrol":
                    // Same three formulas as the branch above without the cap, with the span term
                    // taken from the qm_max input.
                    U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * qm_max.InputUnit[MassPerTimeUnits.KgPermin]);
                    U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    U_temp.Value = inuse.T_eff.InputUnit[PerTemperatureUnits.PerCentCelcius] / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    break;
                case "Bronkhorst":
                    // The span term uses the table's QMax. The table's T_eff is not read in this
                    // branch, because the temperature component below uses fixed coefficients per
                    // model.
                    U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin]);
                    U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    switch (model)
                    {
                        case "Inflow":
                            // For these two model keys the temperature term is 0.05 % per K
                            // applied to both full scale and reading. With QMax 600 kg/min, qm 300
                            // kg/min and 10 K, that is 0.0005 × 10 × 900 = 4.5 kg/min.
                            U_temp.Value = (0.05 / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin]) + (0.05 / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin]);
                            break;
                        case "Exflow":
                            U_temp.Value = (0.05 / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin]) + (0.05 / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin]);
                            break;
                        default:
                            // Any other model of this manufacturer uses 0.1 % per K of full scale
                            // only: 0.001 × 10 × 600 = 6 kg/min, whatever qm is.
                            U_temp.Value = 0.1 / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin];
                            break;
                    }


                    break;
                case "FoxThermal":
                    U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin]);
                    // Here repeatability is a share of the table's full scale, not of the reading:
                    // 0.2 % of 600 kg/min is 1.2 kg/min at any qm.
                    U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * inuse.QMax.InputUnit[MassPerTimeUnits.KgPermin];
                    U_temp.Value = inuse.T_eff.InputUnit[PerTemperatureUnits.PerCentCelcius] / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    break;
                default:
                    // Reached by the unspecified choice, or by any manufacturer id not listed
                    // above. All coefficients come through inuse, and the span term uses the
                    // qm_max input.
                    U_acc.Value = (inuse.AccRead.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin]) + (inuse.AccSpan.InputUnit[FactorUnits.PerCent] / g * qm_max.InputUnit[MassPerTimeUnits.KgPermin]);
                    U_rep.Value = inuse.Rep.InputUnit[FactorUnits.PerCent] / g * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    U_temp.Value = inuse.T_eff.InputUnit[PerTemperatureUnits.PerCentCelcius] / g * (temperatureInput.InputUnit[TemperatureUnits.Kelvin] - Tcal.InputUnit[TemperatureUnits.Kelvin]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
                    B = 100;
                    break;
            }
            // Pressure component, shaped like the temperature one: 0.01 %/bar × (11 − 1) bar × 300
            // kg/min = 0.0001 × 10 × 300 = 0.3 kg/min. Pressure equal to Pcal gives 0.
            U_press.Value = inuse.P_eff.InputUnit[PerPressureUnits.percentBar] / B * (pressureInput.InputUnit[PressureUUnits.bar] - Pcal.InputUnit[PressureUUnits.bar]) * qm.InputUnit[MassPerTimeUnits.KgPermin];
            // The remaining components are percent inputs times qm in kg/min, so with qm at 0 all
            // of them are 0.
            U_cal.Value = (calref.InputUnit[FactorUnits.PerCent] / 100) * qm.InputUnit[MassPerTimeUnits.KgPermin];
            U_calerr.Value = (calerr.InputUnit[FactorUnits.PerCent] / 100) * qm.InputUnit[MassPerTimeUnits.KgPermin];
            U_d.Value = Drift.InputUnit[FactorUnits.PerCent] / 100 * qm.InputUnit[MassPerTimeUnits.KgPermin];
            U_inst.Value = inst.InputUnit[FactorUnits.PerCent] / 100 * qm.InputUnit[MassPerTimeUnits.KgPermin];
            U_props.Value = props.InputUnit[FactorUnits.PerCent] / 100 * qm.InputUnit[MassPerTimeUnits.KgPermin];
            U_fc.Value = (Ufc.InputUnit[FactorUnits.PerCent] / 100) * qm.InputUnit[MassPerTimeUnits.KgPermin];
            // U_adc is always computed, but it enters mUnc only when the output is analogue.
            U_adc.Value = (Uadc.InputUnit[FactorUnits.PerCent] / 100) * qm.InputUnit[MassPerTimeUnits.KgPermin];
            #endregion calculations work through the lists and create result functions


            // Inputs to the mass flow combination: component values, their divisors and
            // sensitivity coefficients, aligned by index.
            double[] mUnc;
            double[] PDDiv;
            double[] c; //sensitivity coefficients
            double[] Result;

            // Reads the Analogue option directly. The other output choice takes the else branch,
            // which drops the ADC term.
            if (GetOptionGroup("Meter Output").GetOption("Analogue").BoolValue == true)
            {
                // Eleven components in a fixed order: accuracy, repeatability, temperature,
                // pressure, calibration reference, calibration errors, drift, installation,
                // process, computation and ADC. UpdateInputTable labels its rows by this order.
                // U_temp and U_press are read through their own unit types, kelvin difference and
                // bar; the rest are read in kg/min.
                mUnc = new double[] { U_acc.InputUnit[MassPerTimeUnits.KgPermin], U_rep.InputUnit[MassPerTimeUnits.KgPermin], U_temp.InputUnit[TemperatureDifferenceUnits.Kelvin],
                        U_press.InputUnit[PressureUUnits.bar], U_cal.InputUnit[MassPerTimeUnits.KgPermin], U_calerr.InputUnit[MassPerTimeUnits.KgPermin],
                        U_d.InputUnit[MassPerTimeUnits.KgPermin], U_inst.InputUnit[MassPerTimeUnits.KgPermin], U_props.InputUnit[MassPerTimeUnits.KgPermin]
                        , U_fc.InputUnit[MassPerTimeUnits.KgPermin], U_adc.InputUnit[MassPerTimeUnits.KgPermin] };

                // Divisor 2 for components treated as normal and √3 for rectangular ones. An
                // accuracy of 6 kg/min becomes 3 kg/min standard, and a drift of 1.5 kg/min
                // becomes about 0.866.
                PDDiv = new double[] { 2, 2, 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2 };
                // Every sensitivity is 1 because each component is already expressed as a flow.
                c = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            }
            else
            {
                // Without analogue output the list is the same minus ADC, so the budget table
                // finds ten entries and leaves out the ADC row.
                mUnc = new double[] { U_acc.InputUnit[MassPerTimeUnits.KgPermin], U_rep.InputUnit[MassPerTimeUnits.KgPermin], U_temp.InputUnit[TemperatureDifferenceUnits.Kelvin],
                        U_press.InputUnit[PressureUUnits.bar], U_cal.InputUnit[MassPerTimeUnits.KgPermin], U_calerr.InputUnit[MassPerTimeUnits.KgPermin],
                        U_d.InputUnit[MassPerTimeUnits.KgPermin], U_inst.InputUnit[MassPerTimeUnits.KgPermin], U_props.InputUnit[MassPerTimeUnits.KgPermin]
                        , U_fc.InputUnit[MassPerTimeUnits.KgPermin] };

                PDDiv = new double[] { 2, 2, 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3) };
                c = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            }

            // Combines the components at qm in kg/min with coverage factor kfactor. The mass
            // fields below get their unit set to kg/min before their values, so the later reads in
            // kg/s convert from kg/min.
            Result = Func_Comb_Unc(kfactor.Value, mUnc, PDDiv, c, qm.InputUnit[MassPerTimeUnits.KgPermin]);
            // # ---------- assigned to outputs -----------
            this.U_qmstd.Units = MassPerTimeUnits.KgPermin;
            this.U_qm.Units = MassPerTimeUnits.KgPermin;
            this.U_qmpc.Units = ScalarUnits.Scalar;
            // Result[2] is the standard absolute, Result[0] the expanded absolute and Result[1]
            // the relative uncertainty. The same order holds for every Func_Comb_Unc result in
            // this method.
            this.U_qmstd.Value = Result[2];
            this.U_qm.Value = Result[0];
            this.U_qmpc.Value = Result[1];


            #region qs
            //#second calculation (qs) starts here


            qs.Units = VolumePerTimeUnits.m3pers;
            // Standard volume flow is mass flow divided by standard density. For example, 5
            // kg/s / 0.8415 kg/m³ ≈ 5.94 m³/s.
            qs.Value = qm.InputUnit[MassPerTimeUnits.KgPers] / ps.InputUnit[MassPerVolumeUnits.Kgperm3];

            double[] Resultqs;
            // The expanded mass uncertainty is read back in kg/s and paired with U_ps. For
            // example, 12 kg/min enters as 0.2 kg/s.
            double[] mUncqs = { U_qm.InputUnit[MassPerTimeUnits.KgPers], U_ps.InputUnit[MassPerVolumeUnits.Kgperm3] };
            // Both qs components use divisor 2.
            double[] PDCoefqs = { 2, 2 };
            // The sensitivities are ∂qs/∂qm = 1/ps and the magnitude of ∂qs/∂ps = qm/ps². For
            // example, with qm 5 and ps 0.8415 they are about 1.19 and 7.06.
            double[] Sensqs = Sens_qs(qm.InputUnit[MassPerTimeUnits.KgPers], ps.InputUnit[MassPerVolumeUnits.Kgperm3]);
            // Same combination as for mass flow, now with two components, the sensitivities above
            // and qs in m³/s as the flow.
            Resultqs = Func_Comb_Unc(kfactor.Value, mUncqs, PDCoefqs, Sensqs, qs.InputUnit[VolumePerTimeUnits.m3pers]);

            // # ---------- assigned to outputs -----------
            this.U_qsstd.Units = VolumePerTimeUnits.m3pers;
            this.U_qs.Units = VolumePerTimeUnits.m3pers;
            this.U_qspc.Units = ScalarUnits.Scalar;
            // Resultqs uses the same element order as Result: 2 standard, 0 expanded, 1 relative.
            this.U_qsstd.Value = Resultqs[2];
            this.U_qs.Value = Resultqs[0];
            this.U_qspc.Value = Resultqs[1];


            //#third calculation (qe(m), qemass) starts here
            this.U_qevmasstd.Units = EnergyPerTimeUnits.KJpers;
            this.U_qemas.Units = EnergyPerTimeUnits.KJpers;
            this.U_qemaspc.Units = ScalarUnits.Scalar;
            this.U_qevolstd.Units = EnergyPerTimeUnits.KJpers;
            this.U_qemaspc.Units = ScalarUnits.Scalar;
            this.U_qevol.Units = EnergyPerTimeUnits.KJpers;
            this.U_qevolpc.Units = ScalarUnits.Scalar;
            this.qevol.Units = EnergyPerTimeUnits.KJpers;
            this.qemass.Units = EnergyPerTimeUnits.KJpers;
            // Default zero arrays. Whichever energy branch is not taken returns {0, 0} for its
            // component, divisor and sensitivity rows, and the table code reads them unchanged.
            double[] UqevSEmtpy = { 0, 0 };
            double[] UqevmSEmtpy = { 0, 0 };
            double[] UqemSE = { 0, 0 };
            double[] UqemDiv = { 0, 0 };
            double[] SensVSE = { 0, 0 };
            double[] SensVSEm = { 0, 0 };
            this.U_qevmasstd.Value = 0;
            this.U_qemas.Value = 0;
            this.U_qemaspc.Value = 0;
            this.U_qevolstd.Value = 0;
            this.U_qevol.Value = 0;
            this.U_qevolpc.Value = 0;
            this.qevol.Value = 0;
            this.qemass.Value = 0;

            double[] Resultqevmass, Resultqevol;
            // Volume-based choice: energy flow = qs × CVvol in kJ/m³. With qs 5.94 m³/s and 40
            // MJ/m³ (40,000 kJ/m³) it is 237,600 kJ/s. With CVvol left at its default of 0, the
            // energy flow is 0.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
            {
                // qs.Value is in m³/s because its Units were set just before the division above.
                qevol.Value = qs.Value * GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.KJperm3];
                UqevmSEmtpy = new double[] { 2, 2 };
                // U_qs is the expanded qs uncertainty in m³/s and U_CVv the calorific uncertainty
                // in kJ/m³. Both get divisor 2.
                UqevSEmtpy[0] = U_qs.Value;
                UqevSEmtpy[1] = U_CVv.InputUnit[EnergyPerVolumeUnits.KJperm3];

                // Sensitivities for the flow and the calorific value, taken at the current qs and
                // CVvol.
                SensVSEm = Sens_qe(qs.InputUnit[VolumePerTimeUnits.m3pers], GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.KJperm3]);

                // Skips the combination when the energy flow is NaN, for example when qm and ps
                // are both 0 and qs is 0/0. The three volume-based results then stay 0. An
                // infinite value passes this check.
                if (!double.IsNaN(qevol.InputUnit[EnergyPerTimeUnits.KJpers]))
                {
                    Resultqevol = Func_Comb_Unc(kfactor.Value, UqevSEmtpy, UqevmSEmtpy, SensVSEm, qevol.InputUnit[EnergyPerTimeUnits.KJpers]);
                    this.U_qevolstd.Value = Resultqevol[2];
                    this.U_qevol.Value = Resultqevol[0];
                    this.U_qevolpc.Value = Resultqevol[1];
                }
            }
            else
            {
                // Mass-based choice: energy flow = qm in kg/s × CVmass in kJ/kg, so 5 kg/s at 50
                // MJ/kg gives 250,000 kJ/s. This path has no NaN check.
                qemass.Value = qm.InputUnit[MassPerTimeUnits.KgPers] * GetInput("CVmass").InputUnit[EnergyPerMassUnits.KJperKg];
                UqemDiv = new double[] { 2, 2 };
                // Uses the expanded mass uncertainty in kg/s and U_CVm in kJ/kg, each with divisor
                // 2.
                UqemSE[0] = U_qm.InputUnit[MassPerTimeUnits.KgPers];
                UqemSE[1] = U_CVm.InputUnit[EnergyPerMassUnits.KJperKg];

                // Same call as in the volume branch, with qm in kg/s and CVmass in kJ/kg.
                SensVSE = Sens_qe(qm.InputUnit[MassPerTimeUnits.KgPers], GetInput("CVmass").InputUnit[EnergyPerMassUnits.KJperKg]);
                Resultqevmass = Func_Comb_Unc(kfactor.Value, UqemSE, UqemDiv, SensVSE, qemass.InputUnit[EnergyPerTimeUnits.KJpers]);
                this.U_qevmasstd.Value = Resultqevmass[2];
                this.U_qemas.Value = Resultqevmass[0];
                this.U_qemaspc.Value = Resultqevmass[1];
            }

            #endregion

            //# Selection Statement to select relevant outputs 
            //# This method just checks if Volume is selected and then selects certain bits of the pulled data
            double Mass = 0;
            // A flag of 1 means volume-based. UpdateInputTable reads it to choose which energy
            // table to build.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
            {
                Mass = 1;
            }

            // Clears a no-effect flag whenever its computed component is positive, so a positive
            // term gets its budget row even with a zero coefficient. A zero or negative term keeps
            // the flag set from the coefficient. For example, a model with 0 temperature
            // coefficient still shows the row at 30 °C against 20 °C, but not at 10 °C.
            if (U_press.Value > 0)
            {
                P_none = 0;
            }
            if (U_temp.Value > 0)
            {
                T_none = 0;
            }

            // Flags row: {volume-based, no pressure effect, no temperature effect}, each either 0
            // or 1.
            double[] CalculationResultsinSi = { Mass, P_none, T_none };

            if (Mass == 1)
            {
                // Volume-based layout: rows 0 and 2 both carry the volume-based energy results, so
                // the Energy outputs equal the Vol outputs. Rows 1 and 3 are read in m³/s and
                // kg/s.
                return new double[][]
                {
                    new double[] {  ValueInSiunitfor(U_qevol), ValueInSiunitfor(U_qevolpc), ValueInSiunitfor(U_qevolstd), ValueInSiunitfor(qevol) },
                    new double[] { U_qs.InputUnit[VolumePerTimeUnits.m3pers], U_qspc.InputUnit[ScalarUnits.Scalar], U_qsstd.InputUnit[VolumePerTimeUnits.m3pers], qs.InputUnit[VolumePerTimeUnits.m3pers] },
                    new double[] {  ValueInSiunitfor(U_qevol), ValueInSiunitfor(U_qevolpc), ValueInSiunitfor(U_qevolstd), ValueInSiunitfor(qevol) },
                    new double[] { U_qm.InputUnit[MassPerTimeUnits.KgPers], U_qmpc.InputUnit[ScalarUnits.Scalar], U_qmstd.InputUnit[MassPerTimeUnits.KgPers], qm.InputUnit[MassPerTimeUnits.KgPers]  },
                    UqevSEmtpy,
                    UqevmSEmtpy,
                    SensVSEm,
                    mUncqs,
                    PDCoefqs,
                    Sensqs,
                    UqemSE,
                    UqemDiv,
                    SensVSE,
                    mUnc,
                    PDDiv,
                    c,
                    CalculationResultsinSi
                };

            }

            // Mass-based layout: row 0 carries the zeroed volume-based results and row 2 the
            // mass-based energy results.
            return new double[][]
            {
                new double[] {  ValueInSiunitfor(U_qevol), ValueInSiunitfor(U_qevolpc), ValueInSiunitfor(U_qevolstd), ValueInSiunitfor(qevol) },
                new double[] { U_qs.InputUnit[VolumePerTimeUnits.m3pers], U_qspc.InputUnit[ScalarUnits.Scalar], U_qsstd.InputUnit[VolumePerTimeUnits.m3pers], qs.InputUnit[VolumePerTimeUnits.m3pers] },
                new double[] {  ValueInSiunitfor(U_qemas), ValueInSiunitfor(U_qemaspc), ValueInSiunitfor(U_qevmasstd), ValueInSiunitfor(qemass) },
                new double[] { U_qm.InputUnit[MassPerTimeUnits.KgPers], U_qmpc.InputUnit[ScalarUnits.Scalar], U_qmstd.InputUnit[MassPerTimeUnits.KgPers], qm.InputUnit[MassPerTimeUnits.KgPers] },
                UqevSEmtpy,
                UqevmSEmtpy,
                SensVSEm,
                mUncqs,
                PDCoefqs,
                Sensqs,
                UqemSE,
                UqemDiv,
                SensVSE,
                mUnc,
                PDDiv,
                c,
                CalculationResultsinSi
            };
        }

        /// <summary>
        /// Returns an input's value in the SI unit named by its own unit type, so callers need not
        /// know which unit type the input has.
        /// </summary>
        private double ValueInSiunitfor(Input i)
        {
            return i.InputUnit[i.InputUnit.SiUnit];
        }
        /// <summary>
        /// Builds the budget tables from a single BlockCalculations run: the mass flow components,
        /// standard volume flow (mass flow and standard density), and energy flow for whichever
        /// calorific choice is active. Each row holds symbol, name, uncertainty, distribution,
        /// divisor, uncertainty divided by divisor, sensitivity and contribution. After the rows
        /// come a blank row and a footer with the root sum of squares of the contributions.
        /// </summary>
        private void UpdateInputTable()
        {
            #region table creation
            // If BlockCalculations or table creation throws, the outer catch swallows it and
            // InputTables keeps its previous value.
            try
            {
                // datatable receives the mass flow budget and datatableDensity the standard volume
                // flow budget. datatablevol or datatablemass receives the energy budget, depending
                // on the calorific choice.
                DataTable datatable = CommonFunctions.CreateInputTableAndColumns();
                DataTable datatablevol = CommonFunctions.CreateInputTableAndColumns();
                DataTable datatablesq = CommonFunctions.CreateInputTableAndColumns();
                DataTable datatablemass = CommonFunctions.CreateInputTableAndColumns();
                DataTable datatableDensity = CommonFunctions.CreateInputTableAndColumns();
                double[][] BCALC = BlockCalculations();
                // Row indices into BCALC. Starting after the four result rows, ++row gives 4
                // through 16 in the order BlockCalculations returns its arrays: volume-based
                // energy, qs, mass-based energy and mass components, then the flags. Reordering
                // either side breaks every table.
                int row = 3;
                int volUnc = ++row;
                int volDiv = ++row;
                int volSens = ++row;
                int qsUnc = ++row;
                int qsDiv = ++row;
                int qsSens = ++row;
                int massUnc = ++row;
                int massDiv = ++row;
                int massSens = ++row;
                int qmUnc = ++row;
                int qmDiv = ++row;
                int qmSens = ++row;
                int flags = ++row;
                // A flag of 1 hides the pressure or temperature row.
                double pressNone = BCALC[flags][1]; //Press
                double tempNone = BCALC[flags][2]; //Temp

                // If an exception happens partway, the inner catch swallows it. The rows added so
                // far are still published below.
                try
                {
                    string deg = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.LengthUnits.m);
                    string si = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.VolumePerTimeUnits.lpermin);
                    string stdvol = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.StandardVolumePerTimeUnits.m3pers);
                    string vol = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.MassPerTimeUnits.KgPermin);
                    string stdvolmass = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.EnergyPerTimeUnits.KJpers);

                    // sum0 collects the squared contributions, and its square root is the combined
                    // standard uncertainty shown in the footer. x walks the component index.
                    double sum0 = 0;
                    int x = 0;
                    DataRow r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Accuracy";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Normal";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = BCALC[qmUnc][x] / BCALC[qmDiv][x];// #'Divisor
                    r[6] = BCALC[qmSens][x]; // #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    // Squares uncertainty/divisor times sensitivity, reading both values back from
                    // the row's cells as text.
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Repeatability";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Normal";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]); //# 'Divisor
                    r[6] = BCALC[qmSens][x];// # c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    // A hidden row still advances x, keeping the index aligned with the mUnc
                    // positions. A hidden term is also left out of sum0.
                    if (tempNone < 1)
                    {
                        r = datatable.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "Temperature effect";
                        r[2] = BCALC[qmUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[qmDiv][x];
                        r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]);// #'Divisor
                        r[6] = BCALC[qmSens][x];// #c_i
                        r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                        datatable.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    }
                    x = x + 1;
                    if (pressNone < 1)
                    {
                        r = datatable.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "Pressure effect";
                        r[2] = BCALC[qmUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[qmDiv][x];
                        r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]); //  #'Divisor
                        r[6] = BCALC[qmSens][x];// #c_i
                        r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                        datatable.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    }
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Calibration reference uncertainty";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Normal";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]);//'Divisor
                    r[6] = BCALC[qmSens][x];// #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Uncorrected calibration errors";
                    r[2] = (BCALC[qmUnc][x]);
                    // From here through the data logging row, rows are rectangular, matching the
                    // √3 divisors in PDDiv.
                    r[3] = "Rectangular";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]);// #'Divisor
                    r[6] = BCALC[qmSens][x];// #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Calibraton drift";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Rectangular";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]); //#'Divisor
                    r[6] = BCALC[qmSens][x];// #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Installation effects";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Rectangular";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]);// #'Divisor
                    r[6] = BCALC[qmSens][x];// #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Uncertainty due to fluid property variations";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Rectangular";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]); //#'Divisor
                    r[6] = BCALC[qmSens][x];// #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    r = datatable.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Data logging uncertainty components";
                    r[2] = BCALC[qmUnc][x];
                    r[3] = "Rectangular";
                    r[4] = BCALC[qmDiv][x];
                    r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]); //#'Divisor
                    r[6] = BCALC[qmSens][x];// #c_i
                    r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                    datatable.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                    x = x + 1;
                    // The ADC row appears only when mUnc has eleven entries, which means analogue
                    // output.
                    if (BCALC[qmUnc].Count() > x)
                    {
                        r = datatable.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "Uncertainty due to DCS/Flow Computer ADC";
                        r[2] = BCALC[qmUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[qmDiv][x];
                        r[5] = (BCALC[qmUnc][x] / BCALC[qmDiv][x]); //#'Divisor
                        r[6] = BCALC[qmSens][x];// #c_i
                        r[7] = (BCALC[qmUnc][x] / BCALC[qmDiv][x] * BCALC[qmSens][x]);
                        datatable.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(Double.Parse(r[5].ToString()) * Double.Parse(r[6].ToString()), 2);
                        x = x + 1;

                    }
                    r = datatable.NewRow();
                    datatable.Rows.Add(r); //#this is an empty row to create a space for the below to be presented 
                    r = datatable.NewRow();
                    r[6] = "\u221a\u03A3(ci·ui)²";
                    // Footer with the kg/min label. With just two contributions of 3 and 0.3
                    // kg/min it would show √(9 + 0.09) ≈ 3.015.
                    r[7] = String.Concat(Math.Sqrt((sum0)).ToString(), " ", vol);
                    datatable.Rows.Add(r);

                    // Starts the sum again for the standard volume table.
                    sum0 = 0;
                    deg = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.DensityUnits.Kgperm3);

                    x = 0;
                    r = datatableDensity.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Mass flow rate";
                    r[2] = BCALC[qsUnc][x];
                    r[3] = "Normal";
                    r[4] = BCALC[qsDiv][x];
                    r[5] = (BCALC[qsUnc][x] / BCALC[qsDiv][x]);// #'Divisor
                    r[6] = BCALC[qsSens][x];// #c_i
                    r[7] = (BCALC[qsUnc][x] / BCALC[qsDiv][x] * BCALC[qsSens][x]);
                    datatableDensity.Rows.Add(r);
                    // Here sum0 is computed from the BCALC values directly, not from the row
                    // cells.
                    sum0 = sum0 + Math.Pow(BCALC[qsUnc][x] / BCALC[qsDiv][x] * BCALC[qsSens][x], 2);
                    x = x + 1;
                    r = datatableDensity.NewRow();
                    r[0] = ""; //#'Symbol'
                    r[1] = "Standard Density";
                    r[2] = BCALC[qsUnc][x];
                    r[3] = "Normal";
                    r[4] = BCALC[qsDiv][x];
                    r[5] = (BCALC[qsUnc][x] / BCALC[qsDiv][x]);// #'Divisor
                    r[6] = BCALC[qsSens][x];// #c_i
                    r[7] = (BCALC[qsUnc][x] / BCALC[qsDiv][x] * BCALC[qsSens][x]);
                    datatableDensity.Rows.Add(r);
                    sum0 = sum0 + Math.Pow(BCALC[qsUnc][x] / BCALC[qsDiv][x] * BCALC[qsSens][x], 2);
                    x = x + 1;
                    r = datatableDensity.NewRow();
                    datatableDensity.Rows.Add(r); //#this is an empty row to create a space for the below to be presented 
                    r = datatableDensity.NewRow();
                    r[6] = "\u221a\u03A3(ci·ui)²";
                    // The standard volume footer uses the m³/s label.
                    r[7] = String.Concat(Math.Sqrt(sum0).ToString(), " ", stdvol );
                    datatableDensity.Rows.Add(r);

                    // A flag of 1 (volume-based) builds the energy table from rows 4–6. Otherwise
                    // it is built from rows 10–12.
                    if (BCALC[flags][0] > 0)
                    {
                        sum0 = 0;
                        deg = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.DensityUnits.Kgperm3);
                        x = 0;
                        r = datatablevol.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "Standard volume flow rate";
                        r[2] = BCALC[volUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[volDiv][x];
                        r[5] = (BCALC[volUnc][x] / BCALC[volDiv][x]);// #'Divisor
                        r[6] = BCALC[volSens][x];// #c_i
                        r[7] = (BCALC[volUnc][x] / BCALC[volDiv][x] * BCALC[volSens][x]);

                        datatablevol.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(BCALC[volUnc][x] / BCALC[volDiv][x] * BCALC[volSens][x], 2);
                        x = x + 1;
                        r = datatablevol.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "CV (volumetric)";
                        r[2] = BCALC[volUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[volDiv][x];
                        r[5] = (BCALC[volUnc][x] / BCALC[volDiv][x]); //#'Divisor
                        r[6] = BCALC[volSens][x];// #c_i
                        r[7] = (BCALC[volUnc][x] / BCALC[volDiv][x] * BCALC[volSens][x]);
                        datatablevol.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(BCALC[volUnc][x] / BCALC[volDiv][x] * BCALC[volSens][x], 2);
                        x = x + 1;
                        r = datatablevol.NewRow();
                        datatablevol.Rows.Add(r);// # this is an empty row to create a space for the below to be presented 
                        r = datatablevol.NewRow();
                        r[6] = "\u221a\u03A3(ci·ui)²";
                        // Both energy footers use the kJ/s label.
                        r[7] = String.Concat(Math.Sqrt(sum0).ToString(), " ", stdvolmass );
                        datatablevol.Rows.Add(r);
                    }
                    else
                    {
                        sum0 = 0;
                        x = 0;
                        r = datatablemass.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "Mass flow rate";
                        r[2] = BCALC[massUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[massDiv][x];
                        r[5] = (BCALC[massUnc][x] / BCALC[massDiv][x]);// #'Divisor
                        r[6] = BCALC[massSens][x];// #c_i
                        r[7] = (BCALC[massUnc][x] / BCALC[massDiv][x] * BCALC[massSens][x]);
                        datatablemass.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(BCALC[massUnc][x] / BCALC[massDiv][x] * BCALC[massSens][x], 2);
                        x = x + 1;
                        r = datatablemass.NewRow();
                        r[0] = ""; //#'Symbol'
                        r[1] = "CV (mass)";
                        r[2] = BCALC[massUnc][x];
                        r[3] = "Normal";
                        r[4] = BCALC[massDiv][x];
                        r[5] = (BCALC[massUnc][x] / BCALC[massDiv][x]); //#'Divisor
                        r[6] = BCALC[massSens][x];// #c_i
                        r[7] = (BCALC[massUnc][x] / BCALC[massDiv][x] * BCALC[massSens][x]);
                        datatablemass.Rows.Add(r);
                        sum0 = sum0 + Math.Pow(BCALC[massUnc][x] / BCALC[massDiv][x] * BCALC[massSens][x], 2);
                        x = x + 1;
                        r = datatablemass.NewRow();
                        datatablemass.Rows.Add(r); //#this is an empty row to create a space for the below to be presented 
                        r = datatablemass.NewRow();
                        r[6] = "\u221a\u03A3(ci·ui)²";
                        r[7] = String.Concat(Math.Sqrt(sum0).ToString(), " ",stdvolmass );
                        datatablemass.Rows.Add(r);

                    }
                }
                catch { }
                // If the volume-based table has rows, it goes in the third slot. Otherwise the
                // mass-based table takes that slot, even when an exception left it empty.
                if (datatablevol.Rows.Count > 0)
                    InputTables = new List<UncertaintyTable>()
                    {
                        new UncertaintyTable {Name = "Mass Flow rate", Table = datatable}
                        , new UncertaintyTable {Name = "Standard volume flow rate", Table = datatableDensity}
                        , new UncertaintyTable {Name = "Energy flow rate", Table = datatablevol}
                    };
                else
                    InputTables = new List<UncertaintyTable>()
                    {
                        new UncertaintyTable {Name = "Mass Flow rate", Table = datatable}
                        , new UncertaintyTable {Name = "Standard volume flow rate", Table = datatableDensity}
                        , new UncertaintyTable {Name = "Energy flow rate", Table = datatablemass}
                    };
            }
            catch { }

            #endregion
        }
        /// <summary>
        /// Builds the summary with one row each for mass flow, standard volume flow and energy
        /// flow, reading the registered outputs in display units. Each row holds symbol, name,
        /// value, standard uncertainty, distribution, k, expanded uncertainty and relative
        /// uncertainty in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable datatableOut = CommonFunctions.CreateOutputTableAndColumns();
            string si = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.MassPerTimeUnits.KgPermin);

            DataRow row = datatableOut.NewRow();
            try
            {


                row = datatableOut.NewRow();
                row[0] = "qm";
                row[1] = "Mass flow rate";
                row[2] = String.Format("{0} {1}", base.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPermin], si);
                row[3] = String.Format("{0} {1}", base.GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPermin], si);
                row[4] = "Normal";
                // Column 5 shows the coverage factor, the same k given to every combination.
                row[5] = (double)kfactor.InputUnit;
                row[6] = String.Format("{0} {1}", base.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPermin], si);
                row[7] = (base.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");

                datatableOut.Rows.Add(row);


                string Stdvol = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.StandardVolumePerTimeUnits.lpermin);
                row = datatableOut.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                row[2] = String.Format("{0} {1}", base.GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.lpermin], Stdvol);
                row[3] = String.Format("{0} {1}", base.GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.lpermin], Stdvol);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = String.Format("{0} {1}", base.GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.lpermin], Stdvol);
                row[7] = (base.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");
                datatableOut.Rows.Add(row);


                string kw = UnitConverter.EnumHelper.GetDescription(Mitevik.UnitConverter.EnergyPerTimeUnits.KJpers);
                row = datatableOut.NewRow();
                // The energy row reads the Vol outputs for the volume-based choice and the Energy
                // outputs otherwise. Both are shown in kJ/s.
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
                {
                    row[0] = "qe";
                    row[1] = "Energy flow rate";
                    row[2] = String.Format("{0} {1}", base.GetOutput("VolFlowRate").OutputUnit[EnergyPerTimeUnits.KJpers], kw);
                    row[3] = String.Format("{0} {1}", base.GetOutput("VolStdAbsUnc").OutputUnit[EnergyPerTimeUnits.KJpers], kw);
                    row[4] = "Normal";
                    row[5] = (double)kfactor.InputUnit;
                    row[6] = String.Format("{0} {1}", base.GetOutput("VolExpAbsUnc").OutputUnit[EnergyPerTimeUnits.KJpers], kw);
                    row[7] = (base.GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");

                    datatableOut.Rows.Add(row);
                }
                else
                {

                    row[0] = "qe";
                    row[1] = "Energy flow rate";
                    row[2] = String.Format("{0} {1}", base.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.KJpers], kw);
                    row[3] = String.Format("{0} {1}", base.GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.KJpers], kw);
                    row[4] = "Normal";
                    row[5] = (double)kfactor.InputUnit;
                    row[6] = String.Format("{0} {1}", base.GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.KJpers], kw);
                    row[7] = (base.GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");

                    datatableOut.Rows.Add(row);
                }
            }
            catch { }
            // Assigned even after an exception, so a failure leaves a table with the rows added
            // before it.
            OutputTable = datatableOut;


        }

        /// <summary>
        /// Set-only coverage factor properties. With no getter, they can be written from outside
        /// but not read back through these properties.
        /// </summary>
        public double DensityKfactor
        {
            set
            {
                densityKfactor = value;
            }
        }
        public double VCFKfactor
        {
            set
            {
                vcfKfactor = value;
            }
        }
        public double ECFKfactor
        {
            set
            {
                ecfKfactor = value;
            }
        }

        #region functions
        /// <summary>
        /// Forwards to CommonFunctions.Fun_Comb_Unc, moving k from the first argument to the last.
        /// mUnc, PDDiv and c are aligned by index. Callers here read element 0 as the expanded
        /// absolute, 1 as the relative and 2 as the standard absolute uncertainty, matching the
        /// output labels in InitOutputs.
        /// </summary>
        public static double[] Func_Comb_Unc(double k, double[] mUnc, double[] PDDiv, double[] c, double q)
        {
            return CommonFunctions.Fun_Comb_Unc(mUnc, PDDiv, c, q, k);
        }
        /// <summary>
        /// Returns (U_Cd + U_Cdadd) × Cd, with U_Cd replaced by 0.05 when Uncalibrated is true. Cd
        /// 0.6, U_Cd 0.01 and U_Cdadd 0.002 give 0.0072. Uncalibrated, the same inputs give (0.05 +
        /// 0.002) × 0.6 = 0.0312.
        /// </summary>
        public static double Fun_UCd(double Cd, double U_Cd, double U_Cdadd, bool Uncalibrated)
        {
            if (Uncalibrated)
            {
                U_Cd = 0.05;
            }
            return (U_Cd + U_Cdadd) * Cd;

        }
        /// <summary>
        /// Forwards to CommonFunctions.Sens_qe. Both energy branches pass a flow and a calorific
        /// value and use the two results as sensitivities for those two components.
        /// </summary>
        public static double[] Sens_qe(double qs, double CVvol)
        {
            return CommonFunctions.Sens_qe(qs, CVvol);
        }
        /// <summary>
        /// Returns eight sensitivities in a fixed order: qm/Cd, qm/Epsilon, a d term, a D term,
        /// qm/(0.02·deltaP), qm/(2·Rho), and then two entries of 1. AlphaA = beta² + beta⁴. With
        /// beta 0.5 it is 0.3125, so 2/AlphaA = 6.4 and 2(1 + AlphaA)/AlphaA = 8.4.
        /// </summary>
        public static double[] Fun_Sens_Qm(double qm, double deltaP, double Rho, double D, double d, double beta, double Cd, double Epsilon)
        {
            double AlphaA = (Math.Pow(beta, 2) + Math.Pow(beta, 4));
            // Both diameter terms divide the diameter by 1000. A zero Cd, Epsilon, d, D, deltaP,
            // Rho or beta gives infinity, or NaN when qm is 0, by double arithmetic rather than an
            // exception.
            return new double[] { qm / Cd, qm / Epsilon, qm / (1000 * d) * (2 / AlphaA),
            qm / (1000 * D) * (2 * (1 + AlphaA) / AlphaA),
            qm / (0.02 * deltaP),
            qm / (2 * Rho),
            1,
            1
            };
        }
        /// <summary>
        /// Returns 0.096 × deltaP/(kappa·P) × epsilon. P 10, deltaP 0.5, kappa 1.3 and epsilon 0.99
        /// give 0.096 × 0.03846 × 0.99 ≈ 0.00366.
        /// </summary>
        public static double Fun_U_e(double P, double deltaP, double epsilon, double kappa)
        {
            // A zero kappa or P returns 0 before any division is done.
            if (kappa.Equals(0) || P.Equals(0))
            {
                return 0;
            }
            else
            {
                return 0.096 * ((deltaP / (kappa * P)) * epsilon);
            }
        }
        /// <summary>
        /// Both entries are magnitudes. With ps at 0, 1/ps is +∞ and qm/ps² is +∞, or NaN if qm is
        /// also 0.
        /// </summary>
        public static double[] Sens_qs(double qm, double ps)
        {

            return new double[] { 1 / ps, qm / Math.Pow(ps, 2) };
        }
        /// <summary>
        /// Returns an array the length of munc filled with 2, giving every component divisor 2. An
        /// empty input gives an empty array, and null throws on Length.
        /// </summary>
        public static double[] Fun_PD_Div(double[] munc)
        {
            double[] ret = new double[munc.Length];
            for (int i = 0; i < munc.Length; i++)
            {
                ret[i] = 2;
            }
            return ret;
        }
        #endregion
    }
}
