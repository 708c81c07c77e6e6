/*
 * Builds every choice this transmitter calculation offers as radio option groups, by calling
 * AddOptionGroup and then AddOption or AddDataOption on the group each call returns. The groups
 * come in three tiers. First are general choices: the uncertainty source, gauge or absolute type,
 * and signal kind. Next come a manufacturer list and one model group per manufacturer except
 * Unspecified. Last is one range group per model option, declared in the same order as the models.
 * Every group passes true as the second argument to exactly one of its options. Most groups and
 * options are assigned to fields of this partial class, so code that reads those fields depends on
 * this method having run first.
 */
using System;
using Mitevik.Pelrevo.ICalculation;
using Newtonsoft.Json;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Provides a library of transmitters along with the options and avaialable ranges for each one.
    /// </summary>
    public partial class BL001 : UncertaintyCalculation
    {
        /// <summary>
        /// Set up our option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            //setup our option groups
            OptionGroup group = AddOptionGroup(OptionGroupType.Radio, "Uncertainty", true);
            // The Uncertainty group made just above is the only one whose last AddOptionGroup
            // argument is true; every other group in this method passes false there. Calculated
            // gets true as its second argument and User gets false, which is the
            // one-true-per-group pattern that each later group repeats. The third argument is true
            // in every AddOption and AddDataOption call in this method, so it never separates one
            // option from another here.
            group.AddOption("Calculated", true, true);
            // User takes the optional fourth string, while Calculated is called with three
            // arguments. Throughout the method, this fourth string holds longer or friendlier text
            // for a short option name. It is left off where the name already reads well on its
            // own.
            group.AddOption("User", false, true, "User entered");

            // The local variable group is simply reused for Type and then Signal. For these first
            // three groups, only the options are kept in fields (gaugeOption, absoluteOption,
            // digitalOption, analogueOption). No field set in this method holds the Uncertainty,
            // Type or Signal group objects themselves.
            group = AddOptionGroup(OptionGroupType.Radio, "Type", false);
            // Gauge is flagged true and Absolute false, so Gauge is the marked choice of this
            // two-way group.
            gaugeOption = group.AddOption("Gauge", true, true);
            absoluteOption = group.AddOption("Absolute", false, true);
            

            group = AddOptionGroup(OptionGroupType.Radio, "Signal", false);
            // In the Signal group, Analogue is listed second but is the one flagged true. The
            // flag, not the position in the list, marks the chosen option; later range groups rely
            // on the same rule.
            digitalOption = group.AddOption("Digital", false, true);
            analogueOption = group.AddOption("Analogue", true, true);

            // Unlike the first three groups, the manufacturer group itself is stored, in
            // ManufacturerOptions, along with each of its thirteen options. The one flagged true
            // is RosemountOption further down, so the matching RosemountModels group is the one
            // paired with the marked manufacturer.
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", false);
            ABBOption = ManufacturerOptions.AddOption("ABB", false, true);
            AutrolOption = ManufacturerOptions.AddOption("Autrol", false, true);
            // Four manufacturer options use a short name with a longer fourth string: EH here,
            // then GE, SolISA and SolMob. The short names are what later group names reuse, for
            // example EHModels, GEModels, SolISAModels and SolMobModels.
            EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
            FoxboroOption = ManufacturerOptions.AddOption("Foxboro", false, true);
            FujiOption = ManufacturerOptions.AddOption("Fuji", false, true);
            GEDruckOption = ManufacturerOptions.AddOption("GE", false, true, "GE Druck");
            HoneywellOption = ManufacturerOptions.AddOption("Honeywell", false, true);
            RosemountOption = ManufacturerOptions.AddOption("Rosemount", true, true);
            SiemensOption = ManufacturerOptions.AddOption("Siemens", false, true);
            SolartronISAOption = ManufacturerOptions.AddOption("SolISA", false, true, "Solartron ISA");
            SolartronMobOption = ManufacturerOptions.AddOption("SolMob", false, true, "Solartron Mobrey");
            YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", false, true);
            // Unspecified is the only manufacturer option that gets no model group and no range
            // group anywhere in this method.
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            // Model groups use the four-argument AddOptionGroup. The second argument is a name
            // unique to the group, and the third is the text Model, which every model group
            // shares. Group names therefore tell groups apart, while the text repeats. Options in
            // these groups come from AddDataOption rather than AddOption, and each is stored in
            // its own field.
            RosemountModels = AddOptionGroup(OptionGroupType.Radio, "RosemountModels", "Model", false);
            // AddDataOption appears in two forms. The four-argument form takes a name, the two
            // flags and a data argument. The five-argument form adds a text string after the name.
            // The final argument is a per-model class member, R3051CA here, handed to the option
            // together with its name, so each model option carries its own object.
            Rosemount_3051CA = RosemountModels.AddDataOption("3051CA", false, true, R3051CA);
            // 3051CG, second in the list, is this group's flagged option, not the first entry
            // 3051CA. Its range group below is also the one range group whose flagged option is
            // not listed first.
            Rosemount_3051CG = RosemountModels.AddDataOption("3051CG", true, true, R3051CG);
            Rosemount_3051T = RosemountModels.AddDataOption("3051T", false, true, R3051T);
            Rosemount_3051H = RosemountModels.AddDataOption("3051H", false, true, R3051H);
            // The five-argument form is used where the name cannot hold a space. For example, the
            // name 3051SCG is paired with the text 3051S CG, and 3051ST further down with 3051S T.
            Rosemount_3051SCG = RosemountModels.AddDataOption("3051SCG", "3051S CG", false, true, R3051SCG);
            Rosemount_3051ST = RosemountModels.AddDataOption("3051ST", "3051S T", false, true, R3051ST);
            // The two 1151 options differ only in their last name letter and their text: 1151GPS
            // reads 1151GP Smart and 1151GPA reads 1151GP Analogue. Each gets its own data member,
            // R1151GPSmart and R1151GPAnal.
            Rosemount_1151Smart = RosemountModels.AddDataOption("1151GPS", "1151GP Smart", false, true,  R1151GPSmart);
            Rosemount_1151Ana = RosemountModels.AddDataOption("1151GPA", "1151GP Analogue", false, true, R1151GPAnal);
            Rosemount_2088 = RosemountModels.AddDataOption("2088", false, true, R2088);
            // The field, the option name and the data member are spelled differently here:
            // Rosemount_2090P, 2090P and R2090. Code that looks the option up by name must use
            // 2090P.
            Rosemount_2090P = RosemountModels.AddDataOption("2090P", false, true, R2090);
            Rosemount_3095M = RosemountModels.AddDataOption("3095M", false, true, R3095M);
            // The name DVS205 is shown with the text DVS205 (FloBoss), and its range group below
            // splits into four sub-variants.
            Rosemount_DVS205 = RosemountModels.AddDataOption("DVS205", "DVS205 (FloBoss)", false, true, RDVS205);
            Rosemount_2051CG = RosemountModels.AddDataOption("2051CG", false, true, R2051CG);
            Rosemount_2051T = RosemountModels.AddDataOption("2051T", false, true, R2051T);

            // YokogawaModels lists fifteen models, with EJA310A flagged true. Every option here
            // passes a data member built from R plus the model name, for example REJA310A.
            YokogawaModels = AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model", false);
            Yokogawa_EJA310A = YokogawaModels.AddDataOption("EJA310A", true, true, REJA310A);
            Yokogawa_EJA430A = YokogawaModels.AddDataOption("EJA430A", false, true, REJA430A);
            Yokogawa_EJA440A = YokogawaModels.AddDataOption("EJA440A", false, true, REJA440A);
            Yokogawa_EJX430A = YokogawaModels.AddDataOption("EJX430A", false, true, REJX430A);
            Yokogawa_EJX440A = YokogawaModels.AddDataOption("EJX440A", false, true, REJX440A);
            // EJX510A and EJX530A use the five-argument form, but the text they give is identical
            // to the name.
            Yokogawa_EJX510A = YokogawaModels.AddDataOption("EJX510A", "EJX510A", false, true, REJX510A);
            Yokogawa_EJX530A = YokogawaModels.AddDataOption("EJX530A", "EJX530A", false, true, REJX530A);
            Yokogawa_EJX610A = YokogawaModels.AddDataOption("EJX610A", false, true, REJX610A);
            Yokogawa_EJX630A = YokogawaModels.AddDataOption("EJX630A", false, true, REJX630A);
            Yokogawa_EJX910A = YokogawaModels.AddDataOption("EJX910A", false, true, REJX910A);
            Yokogawa_EJX930A = YokogawaModels.AddDataOption("EJX930A", false, true, REJX930A);
            Yokogawa_EJA430E = YokogawaModels.AddDataOption("EJA430E", false, true, REJA430E);
            Yokogawa_EJA510E = YokogawaModels.AddDataOption("EJA510E", false, true, REJA510E);
            Yokogawa_EJA530E = YokogawaModels.AddDataOption("EJA530E", false, true, REJA530E);
            Yokogawa_EJX310A = YokogawaModels.AddDataOption("EJX310A", false, true, REJX310A);

            HoneywellModels = AddOptionGroup(OptionGroupType.Radio, "HoneywellModels", "Model", false);
            // Honeywell names are shortened, so ST100 is paired with the text ST3000/100. The data
            // members drop the R prefix used elsewhere: ST3000100, ST3000HT, ST3000900 and ST2000.
            Honeywell_ST3000100 = HoneywellModels.AddDataOption("ST100", "ST3000/100", true, true, ST3000100);
            Honeywell_ST3000100HT = HoneywellModels.AddDataOption("ST100HT", "ST3000/100HT", false, true, ST3000HT);
            Honeywell_ST3000900 = HoneywellModels.AddDataOption("ST900", "ST3000/900", false, true, ST3000900);
            Honeywell_ST2000 = HoneywellModels.AddDataOption("ST2000", false, true, ST2000);

            // ABB names remove the slash the text contains. For example, the name 2600T264GS is
            // given the text 2600T/264GS, which keeps option names free of that character.
            ABBModels = AddOptionGroup(OptionGroupType.Radio, "ABBModels", "Model", false);
            ABB_2600T264GS = ABBModels.AddDataOption("2600T264GS", "2600T/264GS", true, true, R264GS);
            ABB_2600T264PS = ABBModels.AddDataOption("2600T264PS", "2600T/264PS", false, true, R264PS);
            ABB_2600T264PF = ABBModels.AddDataOption("2600T264PF", "2600T/264PF", false, true, R264PF);
            // The field is ABB_26000T265, but the option name is 2600T265 and the text is
            // 2600T/265. Its range group further down is named 26000T265_Ranges, following the
            // field spelling.
            ABB_26000T265 = ABBModels.AddDataOption("2600T265", "2600T/265", false, true, R265);
            ABB_2600T266HSH = ABBModels.AddDataOption("2600T266HSH", "2600T/266HSH", false, true, R266HSH);
            ABB_2600T266NSH = ABBModels.AddDataOption("2600T266NSH", "2600T/266NSH", false, true, R266NSH);
            ABB_2600T266GST = ABBModels.AddDataOption("2600T266GST", "2600T/266GST", false, true, R266GST);
            ABB_2600T266AST = ABBModels.AddDataOption("2600T266AST", "2600T/266AST", false, true, R266AST);
            ABB_600T621G = ABBModels.AddDataOption("600T621G", "600T/621G", false, true, R621G);
            // KSG and KGM remove a hyphen that the text keeps: K-SG and K-GM. 2010TC uses the
            // four-argument form because its name needs no separate text.
            ABB_KSG = ABBModels.AddDataOption("KSG", "K-SG", false, true, RKSG);
            ABB_KGM = ABBModels.AddDataOption("KGM", "K-GM", false, true, RKGM);
            ABB_2010TC = ABBModels.AddDataOption("2010TC", false, true, R2010TC);

            FoxboroModels = AddOptionGroup(OptionGroupType.Radio, "FoxboroModels", "Model", false);
            // Foxboro names encode the signal variant in the last letter: IGP10A, IGP10H and
            // IGP10F are shown as Analogue, HART and Fieldbus. The same scheme applies to IGP20.
            // IGP25 and IGP50 have no variant letter.
            Foxboro_IGP10Ana = FoxboroModels.AddDataOption("IGP10A", "IGP 10 Analogue", true, true, RIGP10A);
            Foxboro_IGP10Hart = FoxboroModels.AddDataOption("IGP10H", "IGP 10 HART", false, true, RIGP10H);
            Foxboro_IGP10Field = FoxboroModels.AddDataOption("IGP10F", "IGP 10 Fieldbus", false, true, RIGP10F);
            Foxboro_IGP20Ana = FoxboroModels.AddDataOption("IGP20A", "IGP 20 Analogue", false, true, RIGP20A);
            Foxboro_IGP20Hart = FoxboroModels.AddDataOption("IGP20H", "IGP 20 HART", false, true, RIGP20H);
            Foxboro_IGP20Field = FoxboroModels.AddDataOption("IGP20F", "IGP 20 Fieldbus", false, true, RIGP20F);
            Foxboro_IGP25 = FoxboroModels.AddDataOption("IGP25", "IGP 25", false, true, RIGP25);
            Foxboro_IGP50 = FoxboroModels.AddDataOption("IGP50", "IGP 50", false, true, RIGP50);

            // All four Autrol models use the four-argument AddDataOption, because their names are
            // shown as they stand.
            AutrolModels = AddOptionGroup(OptionGroupType.Radio, "AutrolModels", "Model", false);
            Autrol_APT3100 = AutrolModels.AddDataOption("APT3100", true, true, RAPT3100);
            Autrol_APT3200G = AutrolModels.AddDataOption("APT3200G", false, true, RAPT3200G);
            Autrol_APT3200R = AutrolModels.AddDataOption("APT3200R", false, true, RAPT3200R);
            Autrol_APT3700 = AutrolModels.AddDataOption("APT3700", false, true, RAPT3700);

            // This group's name is SolMobModels, while its field is SolartronMobModels. Its only
            // option, 4301, is flagged true, so the group has a single choice. The option field is
            // spelled Solatron_4301.
            SolartronMobModels = AddOptionGroup(OptionGroupType.Radio, "SolMobModels", "Model", false);
            Solatron_4301 = SolartronMobModels.AddDataOption("4301", true, true, R4301);

            FujiModels = AddOptionGroup(OptionGroupType.Radio, "FujiModels", "Model", false);
            // The Fuji data members are RFCX for FCX-AII and RAIII for FCX-AIII, so they do not
            // follow the option names. Both option names remove the hyphen shown in their text.
            Fuji_FCXAII = FujiModels.AddDataOption("FCXAII", "FCX-AII", true, true, RFCX);
            Fuji_FCXAIII = FujiModels.AddDataOption("FCXAIII", "FCX-AIII", false, true, RAIII);

            GEDruckModels = AddOptionGroup(OptionGroupType.Radio, "GEModels", "Model", false);
            // GEModels has one option, PTX600, flagged true, and the same holds for the
            // SolISAModels group below with SST0310GP. Single-option groups are still created, so
            // every listed manufacturer other than Unspecified has a model group.
            GEDruck_PTX600 = GEDruckModels.AddDataOption("PTX600", true, true, RPTX600);

            SolartronISAModels = AddOptionGroup(OptionGroupType.Radio, "SolISAModels", "Model", false);
            SolatronISA_SST0310GP = SolartronISAModels.AddDataOption("SST0310GP", true, true, RSST0310GP);

            EndressHauserModels = AddOptionGroup(OptionGroupType.Radio, "EHModels", "Model", false);
            // EH names end in S or P for the Standard and Platinum forms of each model. For
            // example, PMC71S is shown as PMC71 Standard and PMC71P as PMC71 Platinum.
            EndressHauser_PMC71S = EndressHauserModels.AddDataOption("PMC71S", "PMC71 Standard", true, true, RPMC71S);
            EndressHauser_PMC71P = EndressHauserModels.AddDataOption("PMC71P", "PMC71 Platinum", false, true, RPMC71P);
            EndressHauser_PMP71S = EndressHauserModels.AddDataOption("PMP71S", "PMP71 Standard", false, true, RPMP71S);
            EndressHauser_PMP71P = EndressHauserModels.AddDataOption("PMP71P", "PMP71 Platinum", false, true, RPMP71P);
            // The MID options shorten MIDS and MIDP to MS and MP in their names, giving PMP71MS
            // and PMP71MP. Their fields are EndressHauser_PMP71MIDS and EndressHauser_PMP71MIDP.
            EndressHauser_PMP71MIDS = EndressHauserModels.AddDataOption("PMP71MS", "PMP71 MID Standard", false, true, RPMP71MS);
            EndressHauser_PMP71MIDP = EndressHauserModels.AddDataOption("PMP71MP", "PMP71 MID Platinum", false, true, RPMP71MP);
            EndressHauser_PMP75S = EndressHauserModels.AddDataOption("PMP75S", "PMP75 Standard", false, true, RPMP75S);
            EndressHauser_PMP75P = EndressHauserModels.AddDataOption("PMP75P", "PMP75 Platinum", false, true, RPMP75P);

            SiemensModels = AddOptionGroup(OptionGroupType.Radio, "SiemensModels", "Model", false);
            // Siemens option names are upper case with no spaces, for example SISTRANP310. The
            // text restores the space, as in SISTRAN P310. The PDSIII gauge model uses the name
            // SISTRANPDSGauge with the data member R_PDS3.
            Siemens_SistranP310 = SiemensModels.AddDataOption("SISTRANP310", "SISTRAN P310", true, true, R_P310);
            Siemens_SistranP410 = SiemensModels.AddDataOption("SISTRANP410", "SISTRAN P410", false, true, R_P410);
            Siemens_Sistran_PDSIIIGauge = SiemensModels.AddDataOption("SISTRANPDSGauge", "SISTRAN PDSIII Gauge", false, true, R_PDS3);

            ///RANGES ///
            ///RANGES ///
            ///RANGES ///

            Rosemount_3051CARanges = AddOptionGroup(OptionGroupType.Radio, "3051CA_Ranges", "Range", false);
            // Each model option above gets a range group, built the same way as this one. Each
            // uses a four-argument AddOptionGroup with a distinct name ending in _Ranges and the
            // shared text Range. Plain AddOption calls follow, and their return values are
            // discarded, unlike the model options. Only the range group objects are kept in
            // fields. For 3051CA, the names R1 to R4 show as Range 1 to Range 4, and R1 is
            // flagged.
            Rosemount_3051CARanges.AddOption("R1", true, true, "Range 1");
            Rosemount_3051CARanges.AddOption("R2", false, true, "Range 2");
            Rosemount_3051CARanges.AddOption("R3", false, true, "Range 3");
            Rosemount_3051CARanges.AddOption("R4", false, true, "Range 4");


            Rosemount_3051CGRanges = AddOptionGroup(OptionGroupType.Radio, "3051CG_Ranges", "Range", false);
            // The 3051CG list holds R1 to R5 plus H2 to H4, shown as High Acc 2 to 4. R5, fifth in
            // the list, is the flagged option, the one range group in this method whose true
            // option is not its first entry.
            Rosemount_3051CGRanges.AddOption("R1", false, true, "Range 1");
            Rosemount_3051CGRanges.AddOption("R2", false, true, "Range 2");
            Rosemount_3051CGRanges.AddOption("R3", false, true, "Range 3");
            Rosemount_3051CGRanges.AddOption("R4", false, true, "Range 4");
            Rosemount_3051CGRanges.AddOption("R5", true, true, "Range 5");
            Rosemount_3051CGRanges.AddOption("H2", false, true, "High Acc 2");
            Rosemount_3051CGRanges.AddOption("H3", false, true, "High Acc 3");
            Rosemount_3051CGRanges.AddOption("H4", false, true, "High Acc 4");

            Rosemount_3051TRanges = AddOptionGroup(OptionGroupType.Radio, "3051T_Ranges", "Range", false);
            // 3051T has the same eight option names and texts as 3051CG, but its flagged option is
            // R1.
            Rosemount_3051TRanges.AddOption("R1", true, true, "Range 1");
            Rosemount_3051TRanges.AddOption("R2", false, true, "Range 2");
            Rosemount_3051TRanges.AddOption("R3", false, true, "Range 3");
            Rosemount_3051TRanges.AddOption("R4", false, true, "Range 4");
            Rosemount_3051TRanges.AddOption("R5", false, true, "Range 5");
            Rosemount_3051TRanges.AddOption("H2", false, true, "High Acc 2");
            Rosemount_3051TRanges.AddOption("H3", false, true, "High Acc 3");
            Rosemount_3051TRanges.AddOption("H4", false, true, "High Acc 4");

            Rosemount_3051HRanges = AddOptionGroup(OptionGroupType.Radio, "3051H_Ranges", "Range", false);
            // 3051H begins at R2 and has no R1, so R2 is both first and flagged. It has no High
            // Acc options.
            Rosemount_3051HRanges.AddOption("R2", true, true, "Range 2");
            Rosemount_3051HRanges.AddOption("R3", false, true, "Range 3");
            Rosemount_3051HRanges.AddOption("R4", false, true, "Range 4");
            Rosemount_3051HRanges.AddOption("R5", false, true, "Range 5");


            Rosemount_3051SCGRanges = AddOptionGroup(OptionGroupType.Radio, "3051SCG_Ranges", "Range", false);
            // Names with a letter prefix split the ranges into two series: C1 to C5 show as
            // Classic 1 to 5 and U1 to U5 as Ultra 1 to 5. C1 is flagged. The 3051ST group below
            // repeats this list exactly.
            Rosemount_3051SCGRanges.AddOption("C1", true, true, "Classic 1");
            Rosemount_3051SCGRanges.AddOption("C2", false, true, "Classic 2");
            Rosemount_3051SCGRanges.AddOption("C3", false, true, "Classic 3");
            Rosemount_3051SCGRanges.AddOption("C4", false, true, "Classic 4");
            Rosemount_3051SCGRanges.AddOption("C5", false, true, "Classic 5");
            Rosemount_3051SCGRanges.AddOption("U1", false, true, "Ultra 1");
            Rosemount_3051SCGRanges.AddOption("U2", false, true, "Ultra 2");
            Rosemount_3051SCGRanges.AddOption("U3", false, true, "Ultra 3");
            Rosemount_3051SCGRanges.AddOption("U4", false, true, "Ultra 4");
            Rosemount_3051SCGRanges.AddOption("U5", false, true, "Ultra 5");

            Rosemount_3051STRanges = AddOptionGroup(OptionGroupType.Radio, "3051ST_Ranges", "Range", false);
            Rosemount_3051STRanges.AddOption("C1", true, true, "Classic 1");
            Rosemount_3051STRanges.AddOption("C2", false, true, "Classic 2");
            Rosemount_3051STRanges.AddOption("C3", false, true, "Classic 3");
            Rosemount_3051STRanges.AddOption("C4", false, true, "Classic 4");
            Rosemount_3051STRanges.AddOption("C5", false, true, "Classic 5");
            Rosemount_3051STRanges.AddOption("U1", false, true, "Ultra 1");
            Rosemount_3051STRanges.AddOption("U2", false, true, "Ultra 2");
            Rosemount_3051STRanges.AddOption("U3", false, true, "Ultra 3");
            Rosemount_3051STRanges.AddOption("U4", false, true, "Ultra 4");
            Rosemount_3051STRanges.AddOption("U5", false, true, "Ultra 5");


            Rosemount_1151SmartRanges = AddOptionGroup(OptionGroupType.Radio, "1151Smart_Ranges", "Range", false);
            // The 1151 range names are bare digits with no text. They run 3 to 9 and then 0, so 0
            // is the last option listed rather than the first. The 1151Ana group below has the
            // same eight names in the same order.
            Rosemount_1151SmartRanges.AddOption("3", true, true);
            Rosemount_1151SmartRanges.AddOption("4", false, true);
            Rosemount_1151SmartRanges.AddOption("5", false, true);
            Rosemount_1151SmartRanges.AddOption("6", false, true);
            Rosemount_1151SmartRanges.AddOption("7", false, true);
            Rosemount_1151SmartRanges.AddOption("8", false, true);
            Rosemount_1151SmartRanges.AddOption("9", false, true);
            Rosemount_1151SmartRanges.AddOption("0", false, true);

            Rosemount_1151AnaRanges = AddOptionGroup(OptionGroupType.Radio, "1151Ana_Ranges", "Range", false);
            Rosemount_1151AnaRanges.AddOption("3", true, true);
            Rosemount_1151AnaRanges.AddOption("4", false, true);
            Rosemount_1151AnaRanges.AddOption("5", false, true);
            Rosemount_1151AnaRanges.AddOption("6", false, true);
            Rosemount_1151AnaRanges.AddOption("7", false, true);
            Rosemount_1151AnaRanges.AddOption("8", false, true);
            Rosemount_1151AnaRanges.AddOption("9", false, true);
            Rosemount_1151AnaRanges.AddOption("0", false, true);

            Rosemount_2088Ranges = AddOptionGroup(OptionGroupType.Radio, "2088_Ranges", "Range", false);
            // 2088 lists 1 to 4 and 2090 lists 1 to 3, both as bare digit names with no text and
            // the first entry flagged.
            Rosemount_2088Ranges.AddOption("1", true, true);
            Rosemount_2088Ranges.AddOption("2", false, true);
            Rosemount_2088Ranges.AddOption("3", false, true);
            Rosemount_2088Ranges.AddOption("4", false, true);

            Rosemount_2090Ranges = AddOptionGroup(OptionGroupType.Radio, "2090_Ranges", "Range", false);
            Rosemount_2090Ranges.AddOption("1", true, true);
            Rosemount_2090Ranges.AddOption("2", false, true);
            Rosemount_2090Ranges.AddOption("3", false, true);

            Rosemount_3095MRanges = AddOptionGroup(OptionGroupType.Radio, "3095M_Ranges", "Range", false);
            // For 3095M, the name and text differ completely: option 1 is shown as C and option 2
            // as D. Anything matching on the stored name sees digits, while the shown text is
            // letters.
            Rosemount_3095MRanges.AddOption("1", true, true, "C");
            Rosemount_3095MRanges.AddOption("2", false, true, "D");

            Rosemount_DVS205Ranges = AddOptionGroup(OptionGroupType.Radio, "DVS205_Ranges", "Range", false);
            // DVS205 names pack a sub-model and a pressure into one token. For example, 205E55bar
            // is shown as 205E (55 bar), and 205P250bar as 205P (250 bar). This gives four
            // options: two sub-models at two pressures each.
            Rosemount_DVS205Ranges.AddOption("205E55bar", true, true, "205E (55 bar)");
            Rosemount_DVS205Ranges.AddOption("205E250bar", false, true, "205E (250 bar)");
            Rosemount_DVS205Ranges.AddOption("205P55bar", false, true, "205P (55 bar)");
            Rosemount_DVS205Ranges.AddOption("205P250bar", false, true, "205P (250 bar)");

            Rosemount_2051CGRanges = AddOptionGroup(OptionGroupType.Radio, "2051CG_Ranges", "Range", false);
            // 2051CG runs from R1 to R5 and from H2 to H5. It is the only Rosemount list here that
            // reaches H5.
            Rosemount_2051CGRanges.AddOption("R1", true, true, "Range 1");
            Rosemount_2051CGRanges.AddOption("R2", false, true, "Range 2");
            Rosemount_2051CGRanges.AddOption("R3", false, true, "Range 3");
            Rosemount_2051CGRanges.AddOption("R4", false, true, "Range 4");
            Rosemount_2051CGRanges.AddOption("R5", false, true, "Range 5");
            Rosemount_2051CGRanges.AddOption("H2", false, true, "High Acc 2");
            Rosemount_2051CGRanges.AddOption("H3", false, true, "High Acc 3");
            Rosemount_2051CGRanges.AddOption("H4", false, true, "High Acc 4");
            Rosemount_2051CGRanges.AddOption("H5", false, true, "High Acc 5");

            Rosemount_2051TRanges = AddOptionGroup(OptionGroupType.Radio, "2051T_Ranges", "Range", false);
            // 2051T also has R1 to R5, but its high-accuracy options run H1 to H4. It has H1 where
            // 2051CG has H5, so the two lists share H2 to H4 only.
            Rosemount_2051TRanges.AddOption("R1", true, true, "Range 1");
            Rosemount_2051TRanges.AddOption("R2", false, true, "Range 2");
            Rosemount_2051TRanges.AddOption("R3", false, true, "Range 3");
            Rosemount_2051TRanges.AddOption("R4", false, true, "Range 4");
            Rosemount_2051TRanges.AddOption("R5", false, true, "Range 5");
            Rosemount_2051TRanges.AddOption("H1", false, true, "High Acc 1");
            Rosemount_2051TRanges.AddOption("H2", false, true, "High Acc 2");
            Rosemount_2051TRanges.AddOption("H3", false, true, "High Acc 3");
            Rosemount_2051TRanges.AddOption("H4", false, true, "High Acc 4");

            Yokogawa_EJA310ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA310A_Ranges", "Range", false);
            // Yokogawa range names use single letters with no text. A letter followed by H is the
            // high-accuracy form, and its text spells this out; for example, LH is shown as L
            // (High Acc).
            Yokogawa_EJA310ARanges.AddOption("L", true, true);
            Yokogawa_EJA310ARanges.AddOption("M", false, true);
            Yokogawa_EJA310ARanges.AddOption("A", false, true);
            Yokogawa_EJA310ARanges.AddOption("LH", false, true, "L (High Acc)");
            Yokogawa_EJA310ARanges.AddOption("MH", false, true,  "M (High Acc)");
            Yokogawa_EJA310ARanges.AddOption("AH", false, true, "A (High Acc)");

            Yokogawa_EJA430ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA430A_Ranges", "Range", false);
            // EJA430A offers only A and B, and EJA440A below offers only C and D, so the two
            // models' letters do not overlap.
            Yokogawa_EJA430ARanges.AddOption("A", true, true);
            Yokogawa_EJA430ARanges.AddOption("B", false, true);

            Yokogawa_EJA440ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA440A_Ranges", "Range", false);
            Yokogawa_EJA440ARanges.AddOption("C", true, true);
            Yokogawa_EJA440ARanges.AddOption("D", false, true);

            Yokogawa_EJX430ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX430A_Ranges", "Range", false);
            // EJX430A is flagged on H. Under the letter-plus-H rule, HH means the high-accuracy
            // form of H and is shown as H (High Acc), not as a doubled letter.
            Yokogawa_EJX430ARanges.AddOption("H", true, true);
            Yokogawa_EJX430ARanges.AddOption("A", false, true);
            Yokogawa_EJX430ARanges.AddOption("B", false, true);
            Yokogawa_EJX430ARanges.AddOption("HH", false, true, "H (High Acc)");
            Yokogawa_EJX430ARanges.AddOption("AH", false, true, "A (High Acc)");
            Yokogawa_EJX430ARanges.AddOption("BH", false, true, "B (High Acc)");

            Yokogawa_EJX440ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX440A_Ranges", "Range", false);
            // EJX440A repeats the C and D pair used by EJA440A.
            Yokogawa_EJX440ARanges.AddOption("C", true, true);
            Yokogawa_EJX440ARanges.AddOption("D", false, true);

            Yokogawa_EJX510ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX510A_Ranges", "Range", false);
            // EJX510A and EJX530A below share the plain letters A to D, with no high-accuracy
            // forms.
            Yokogawa_EJX510ARanges.AddOption("A", true, true);
            Yokogawa_EJX510ARanges.AddOption("B", false, true);
            Yokogawa_EJX510ARanges.AddOption("C", false, true);
            Yokogawa_EJX510ARanges.AddOption("D", false, true);

            Yokogawa_EJX530ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX530A_Ranges", "Range", false);
            Yokogawa_EJX530ARanges.AddOption("A", true, true);
            Yokogawa_EJX530ARanges.AddOption("B", false, true);
            Yokogawa_EJX530ARanges.AddOption("C", false, true);
            Yokogawa_EJX530ARanges.AddOption("D", false, true);

            Yokogawa_EJX610ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX610A_Ranges", "Range", false);
            // EJX610A offers A to D together with their high-accuracy forms AH to DH, eight
            // options in all. EJX630A below repeats this list exactly.
            Yokogawa_EJX610ARanges.AddOption("A", true, true);
            Yokogawa_EJX610ARanges.AddOption("B", false, true);
            Yokogawa_EJX610ARanges.AddOption("C", false, true);
            Yokogawa_EJX610ARanges.AddOption("D", false, true);
            Yokogawa_EJX610ARanges.AddOption("AH", false, true, "A (High Acc)");
            Yokogawa_EJX610ARanges.AddOption("BH", false, true, "B (High Acc)");
            Yokogawa_EJX610ARanges.AddOption("CH", false, true, "C (High Acc)");
            Yokogawa_EJX610ARanges.AddOption("DH", false, true, "D (High Acc)");

            Yokogawa_EJX630ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX630A_Ranges", "Range", false);
            Yokogawa_EJX630ARanges.AddOption("A", true, true);
            Yokogawa_EJX630ARanges.AddOption("B", false, true);
            Yokogawa_EJX630ARanges.AddOption("C", false, true);
            Yokogawa_EJX630ARanges.AddOption("D", false, true);
            Yokogawa_EJX630ARanges.AddOption("AH", false, true, "A (High Acc)");
            Yokogawa_EJX630ARanges.AddOption("BH", false, true, "B (High Acc)");
            Yokogawa_EJX630ARanges.AddOption("CH", false, true, "C (High Acc)");
            Yokogawa_EJX630ARanges.AddOption("DH", false, true, "D (High Acc)");

            Yokogawa_EJX910ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX910A_Ranges", "Range", false);
            // EJX910A offers L, M and H, while EJX930A below offers only M and H. Here H is a
            // plain range letter, not the high-accuracy suffix, because it stands alone.
            Yokogawa_EJX910ARanges.AddOption("L", true, true);
            Yokogawa_EJX910ARanges.AddOption("M", false, true);
            Yokogawa_EJX910ARanges.AddOption("H", false, true);

            Yokogawa_EJX930ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX930A_Ranges", "Range", false);
            Yokogawa_EJX930ARanges.AddOption("M", true, true);
            Yokogawa_EJX930ARanges.AddOption("H", false, true);

            Yokogawa_EJA430ERanges = AddOptionGroup(OptionGroupType.Radio, "EJA430E_Ranges", "Range", false);
            // EJA430E has the same six names and texts as EJX430A, with H flagged.
            Yokogawa_EJA430ERanges.AddOption("H", true, true);
            Yokogawa_EJA430ERanges.AddOption("A", false, true);
            Yokogawa_EJA430ERanges.AddOption("B", false, true);
            Yokogawa_EJA430ERanges.AddOption("HH", false, true, "H (High Acc)");
            Yokogawa_EJA430ERanges.AddOption("AH", false, true, "A (High Acc)");
            Yokogawa_EJA430ERanges.AddOption("BH", false, true, "B (High Acc)");

            Yokogawa_EJA510ERanges = AddOptionGroup(OptionGroupType.Radio, "EJA510E_Ranges", "Range", false);
            Yokogawa_EJA510ERanges.AddOption("A", true, true);
            Yokogawa_EJA510ERanges.AddOption("B", false, true);
            Yokogawa_EJA510ERanges.AddOption("C", false, true);
            Yokogawa_EJA510ERanges.AddOption("D", false, true);
            // DHG is shown as D (HG), a separate option from DH, which is shown as D (High Acc).
            // Both are listed for EJA510E and EJA530E, so matching on names must not treat DHG as
            // DH.
            Yokogawa_EJA510ERanges.AddOption("DHG", false, true, "D (HG)");
            Yokogawa_EJA510ERanges.AddOption("AH", false, true, "A (High Acc)");
            Yokogawa_EJA510ERanges.AddOption("BH", false, true, "B (High Acc)");
            Yokogawa_EJA510ERanges.AddOption("CH", false, true, "C (High Acc)");
            Yokogawa_EJA510ERanges.AddOption("DH", false, true, "D (High Acc)");

            Yokogawa_EJA530ERanges = AddOptionGroup(OptionGroupType.Radio, "EJA530E_Ranges", "Range", false);
            Yokogawa_EJA530ERanges.AddOption("A", true, true);
            Yokogawa_EJA530ERanges.AddOption("B", false, true);
            Yokogawa_EJA530ERanges.AddOption("C", false, true);
            Yokogawa_EJA530ERanges.AddOption("D", false, true);
            Yokogawa_EJA530ERanges.AddOption("DHG", false, true, "D (HG)");
            Yokogawa_EJA530ERanges.AddOption("AH", false, true, "A (High Acc)");
            Yokogawa_EJA530ERanges.AddOption("BH", false, true, "B (High Acc)");
            Yokogawa_EJA530ERanges.AddOption("CH", false, true, "C (High Acc)");
            Yokogawa_EJA530ERanges.AddOption("DH", false, true, "D (High Acc)");

            Yokogawa_EJX310ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX310A_Ranges", "Range", false);
            // EJX310A offers L, M, A and B as plain letters with no high-accuracy forms, unlike
            // EJA310A, which has six options.
            Yokogawa_EJX310ARanges.AddOption("L", true, true);
            Yokogawa_EJX310ARanges.AddOption("M", false, true);
            Yokogawa_EJX310ARanges.AddOption("A", false, true);
            Yokogawa_EJX310ARanges.AddOption("B", false, true);

            Honeywell_ST3000100Ranges = AddOptionGroup(OptionGroupType.Radio, "ST3000100_Ranges", "Range", false);
            // Honeywell range names remove the slash that the text keeps. For example, STG140L is
            // shown as STG140/L.
            Honeywell_ST3000100Ranges.AddOption("STG140L", true, true, "STG140/L");
            Honeywell_ST3000100Ranges.AddOption("STG170L", false, true, "STG170/L");
            Honeywell_ST3000100Ranges.AddOption("STG180L", false, true, "STG180/L");
            Honeywell_ST3000100Ranges.AddOption("STG19L", false, true, "STG19/L");

            Honeywell_ST3000100HTRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000100HT_Ranges", "Range", false);
            // ST3000/100HT has a single range, STG14T, flagged true and with no text.
            Honeywell_ST3000100HTRanges.AddOption("STG14T", true, true);

            Honeywell_ST3000900Ranges = AddOptionGroup(OptionGroupType.Radio, "ST3000900_Ranges", "Range", false);
            Honeywell_ST3000900Ranges.AddOption("STG940L", true, true, "STG940/L");
            Honeywell_ST3000900Ranges.AddOption("STG970L", false, true, "STG970/L");
            Honeywell_ST3000900Ranges.AddOption("STG98L", false, true, "STG98/L");
            Honeywell_ST3000900Ranges.AddOption("STG99L", false, true, "STG99/L");

            Honeywell_ST2000Ranges = AddOptionGroup(OptionGroupType.Radio, "ST2000_Ranges", "Range", false);
            // ST2000 lists eight names that differ only in their last letter, from STG20F to
            // STG20P, all with no text.
            Honeywell_ST2000Ranges.AddOption("STG20F", true, true);
            Honeywell_ST2000Ranges.AddOption("STG20G", false, true);
            Honeywell_ST2000Ranges.AddOption("STG20H", false, true);
            Honeywell_ST2000Ranges.AddOption("STG20K", false, true);
            Honeywell_ST2000Ranges.AddOption("STG20L", false, true);
            Honeywell_ST2000Ranges.AddOption("STG20M", false, true);
            Honeywell_ST2000Ranges.AddOption("STG20N", false, true);
            Honeywell_ST2000Ranges.AddOption("STG20P", false, true);

            ABB_2600T264GSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264GS_Ranges", "Range", false);
            // ABB range names are single letters with no text. Each model has its own letter set;
            // for example, 264GS uses C, F, L, U, R and V, and 264PS uses A to S.
            ABB_2600T264GSRanges.AddOption("C", true, true);
            ABB_2600T264GSRanges.AddOption("F", false, true);
            ABB_2600T264GSRanges.AddOption("L", false, true);
            ABB_2600T264GSRanges.AddOption("U", false, true);
            ABB_2600T264GSRanges.AddOption("R", false, true);
            ABB_2600T264GSRanges.AddOption("V", false, true);

            ABB_2600T264PSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264PS_Ranges", "Range", false);
            ABB_2600T264PSRanges.AddOption("A", true, true);
            ABB_2600T264PSRanges.AddOption("B", false, true);
            ABB_2600T264PSRanges.AddOption("E", false, true);
            ABB_2600T264PSRanges.AddOption("F", false, true);
            ABB_2600T264PSRanges.AddOption("G", false, true);
            ABB_2600T264PSRanges.AddOption("H", false, true);
            ABB_2600T264PSRanges.AddOption("M", false, true);
            ABB_2600T264PSRanges.AddOption("P", false, true);
            ABB_2600T264PSRanges.AddOption("Q", false, true);
            ABB_2600T264PSRanges.AddOption("S", false, true);

            ABB_2600T264PFRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264PF_Ranges", "Range", false);
            ABB_2600T264PFRanges.AddOption("B", true, true);
            ABB_2600T264PFRanges.AddOption("E", false, true);
            ABB_2600T264PFRanges.AddOption("F", false, true);
            ABB_2600T264PFRanges.AddOption("G", false, true);
            ABB_2600T264PFRanges.AddOption("H", false, true);

            ABB_26000T265Ranges = AddOptionGroup(OptionGroupType.Radio, "26000T265_Ranges", "Range", false);
            // This range group's name, 26000T265_Ranges, matches the field spelling, not the model
            // option name 2600T265.
            ABB_26000T265Ranges.AddOption("C", true, true);
            ABB_26000T265Ranges.AddOption("F", false, true);
            ABB_26000T265Ranges.AddOption("L", false, true);
            ABB_26000T265Ranges.AddOption("D", false, true);
            ABB_26000T265Ranges.AddOption("U", false, true);
            ABB_26000T265Ranges.AddOption("R", false, true);
            ABB_26000T265Ranges.AddOption("V", false, true);

            ABB_2600T266HSHRanges = AddOptionGroup(OptionGroupType.Radio, "2600T266HSH_Ranges", "Range", false);
            ABB_2600T266HSHRanges.AddOption("E", true, true);
            ABB_2600T266HSHRanges.AddOption("G", false, true);
            ABB_2600T266HSHRanges.AddOption("H", false, true);
            ABB_2600T266HSHRanges.AddOption("M", false, true);
            ABB_2600T266HSHRanges.AddOption("P", false, true);
            ABB_2600T266HSHRanges.AddOption("Q", false, true);
            ABB_2600T266HSHRanges.AddOption("S", false, true);
            ABB_2600T266HSHRanges.AddOption("V", false, true);
            ABB_2600T266HSHRanges.AddOption("Z", false, true);

            ABB_2600T266NSHRanges = AddOptionGroup(OptionGroupType.Radio, "2600T266NSH_Ranges", "Range", false);
            ABB_2600T266NSHRanges.AddOption("G", true, true);
            ABB_2600T266NSHRanges.AddOption("H", false, true);
            ABB_2600T266NSHRanges.AddOption("M", false, true);
            ABB_2600T266NSHRanges.AddOption("P", false, true);
            ABB_2600T266NSHRanges.AddOption("Q", false, true);
            ABB_2600T266NSHRanges.AddOption("S", false, true);

            ABB_2600T266GSTRanges = AddOptionGroup(OptionGroupType.Radio, "2600T266GST_Ranges", "Range", false);
            ABB_2600T266GSTRanges.AddOption("C", true, true);
            ABB_2600T266GSTRanges.AddOption("F", false, true);
            ABB_2600T266GSTRanges.AddOption("L", false, true);
            // In this group, high-accuracy options spell their form out in the name itself, for
            // example L High Accuracy, with no separate text. This differs from the Yokogawa
            // groups, which use short names such as LH with the text L (High Acc).
            ABB_2600T266GSTRanges.AddOption("L High Accuracy", false, true);
            ABB_2600T266GSTRanges.AddOption("D", false, true);
            ABB_2600T266GSTRanges.AddOption("D High Accuracy", false, true);
            ABB_2600T266GSTRanges.AddOption("U", false, true);
            ABB_2600T266GSTRanges.AddOption("U High Accuracy", false, true);
            ABB_2600T266GSTRanges.AddOption("R", false, true);
            ABB_2600T266GSTRanges.AddOption("R High Accuracy", false, true);
            ABB_2600T266GSTRanges.AddOption("V", false, true);

            ABB_2600T266ASTRanges = AddOptionGroup(OptionGroupType.Radio, "2600T266AST_Ranges", "Range", false);
            ABB_2600T266ASTRanges.AddOption("C", true, true);
            ABB_2600T266ASTRanges.AddOption("F", false, true);
            ABB_2600T266ASTRanges.AddOption("L", false, true);
            ABB_2600T266ASTRanges.AddOption("D", false, true);
            ABB_2600T266ASTRanges.AddOption("U", false, true);
            ABB_2600T266ASTRanges.AddOption("R", false, true);
            ABB_2600T266ASTRanges.AddOption("V", false, true);

            ABB_600T621GRanges = AddOptionGroup(OptionGroupType.Radio, "600T621G_Ranges", "Range", false);
            ABB_600T621GRanges.AddOption("E", true, true);
            ABB_600T621GRanges.AddOption("F", false, true);
            ABB_600T621GRanges.AddOption("H", false, true);
            ABB_600T621GRanges.AddOption("U", false, true);

            ABB_KSGRanges = AddOptionGroup(OptionGroupType.Radio, "KSG_Ranges", "Range", false);
            ABB_KSGRanges.AddOption("K", true, true);
            ABB_KSGRanges.AddOption("L", false, true);
            ABB_KSGRanges.AddOption("M", false, true);
            ABB_KSGRanges.AddOption("N", false, true);
            ABB_KSGRanges.AddOption("P", false, true);
            ABB_KSGRanges.AddOption("V", false, true);
            ABB_KSGRanges.AddOption("Z", false, true);

            ABB_KGMRanges = AddOptionGroup(OptionGroupType.Radio, "KGM_Ranges", "Range", false);
            // KGM lists 2 to 6, and 2010TC below lists 2 to 5, both as bare digits.
            ABB_KGMRanges.AddOption("2", true, true);
            ABB_KGMRanges.AddOption("3", false, true);
            ABB_KGMRanges.AddOption("4", false, true);
            ABB_KGMRanges.AddOption("5", false, true);
            ABB_KGMRanges.AddOption("6", false, true);

            ABB_2010TCRanges = AddOptionGroup(OptionGroupType.Radio, "2010TC_Ranges", "Range", false);
            ABB_2010TCRanges.AddOption("2", true, true);
            ABB_2010TCRanges.AddOption("3", false, true);
            ABB_2010TCRanges.AddOption("4", false, true);
            ABB_2010TCRanges.AddOption("5", false, true);

            Foxboro_IGP10AnaRanges = AddOptionGroup(OptionGroupType.Radio, "IGP10Ana_Ranges", "Range", false);
            // The three IGP10 variants, Analogue, HART and Fieldbus, share the same C to F letter
            // list, with C flagged.
            Foxboro_IGP10AnaRanges.AddOption("C", true, true);
            Foxboro_IGP10AnaRanges.AddOption("D", false, true);
            Foxboro_IGP10AnaRanges.AddOption("E", false, true);
            Foxboro_IGP10AnaRanges.AddOption("F", false, true);

            Foxboro_IGP10HartRanges = AddOptionGroup(OptionGroupType.Radio, "IGP10Hart_Ranges", "Range", false);
            Foxboro_IGP10HartRanges.AddOption("C", true, true);
            Foxboro_IGP10HartRanges.AddOption("D", false, true);
            Foxboro_IGP10HartRanges.AddOption("E", false, true);
            Foxboro_IGP10HartRanges.AddOption("F", false, true);

            Foxboro_IGP10FieldRanges = AddOptionGroup(OptionGroupType.Radio, "IGP10Field_Ranges", "Range", false);
            Foxboro_IGP10FieldRanges.AddOption("C", true, true);
            Foxboro_IGP10FieldRanges.AddOption("D", false, true);
            Foxboro_IGP10FieldRanges.AddOption("E", false, true);
            Foxboro_IGP10FieldRanges.AddOption("F", false, true);

            Foxboro_IGP20AnaRanges = AddOptionGroup(OptionGroupType.Radio, "IGP20Ana_Ranges", "Range", false);
            // IGP20Ana and IGP20Hart list A to F, but IGP20Field stops at E. The same letter can
            // therefore exist for one IGP20 variant and not for another.
            Foxboro_IGP20AnaRanges.AddOption("A", true, true);
            Foxboro_IGP20AnaRanges.AddOption("B", false, true);
            Foxboro_IGP20AnaRanges.AddOption("C", false, true);
            Foxboro_IGP20AnaRanges.AddOption("D", false, true);
            Foxboro_IGP20AnaRanges.AddOption("E", false, true);
            Foxboro_IGP20AnaRanges.AddOption("F", false, true);

            Foxboro_IGP20HartRanges = AddOptionGroup(OptionGroupType.Radio, "IGP20Hart_Ranges", "Range", false);
            Foxboro_IGP20HartRanges.AddOption("A", true, true);
            Foxboro_IGP20HartRanges.AddOption("B", false, true);
            Foxboro_IGP20HartRanges.AddOption("C", false, true);
            Foxboro_IGP20HartRanges.AddOption("D", false, true);
            Foxboro_IGP20HartRanges.AddOption("E", false, true);
            Foxboro_IGP20HartRanges.AddOption("F", false, true);

            Foxboro_IGP20FieldRanges = AddOptionGroup(OptionGroupType.Radio, "IGP20Field_Ranges", "Range", false);
            Foxboro_IGP20FieldRanges.AddOption("A", true, true);
            Foxboro_IGP20FieldRanges.AddOption("B", false, true);
            Foxboro_IGP20FieldRanges.AddOption("C", false, true);
            Foxboro_IGP20FieldRanges.AddOption("D", false, true);
            Foxboro_IGP20FieldRanges.AddOption("E", false, true);

            Foxboro_IGP25Ranges = AddOptionGroup(OptionGroupType.Radio, "IGP25_Ranges", "Range", false);
            // IGP25 and IGP50 below each offer just D and E, with D flagged.
            Foxboro_IGP25Ranges.AddOption("D", true, true);
            Foxboro_IGP25Ranges.AddOption("E", false, true);

            Foxboro_IGP50Ranges = AddOptionGroup(OptionGroupType.Radio, "IGP50_Ranges", "Range", false);
            Foxboro_IGP50Ranges.AddOption("D", true, true);
            Foxboro_IGP50Ranges.AddOption("E", false, true);

            Autrol_APT3100Ranges = AddOptionGroup(OptionGroupType.Radio, "APT3100_Ranges", "Range", false);
            // APT3100, and APT3700 below, list 3 to 9 and then 0, the same ordering as the 1151
            // groups. APT3200G and APT3200R list 4 to 9 only.
            Autrol_APT3100Ranges.AddOption("3", true, true);
            Autrol_APT3100Ranges.AddOption("4", false, true);
            Autrol_APT3100Ranges.AddOption("5", false, true);
            Autrol_APT3100Ranges.AddOption("6", false, true);
            Autrol_APT3100Ranges.AddOption("7", false, true);
            Autrol_APT3100Ranges.AddOption("8", false, true);
            Autrol_APT3100Ranges.AddOption("9", false, true);
            Autrol_APT3100Ranges.AddOption("0", false, true);

            Autrol_APT3200GRanges = AddOptionGroup(OptionGroupType.Radio, "APT3200G_Ranges", "Range", false);
            Autrol_APT3200GRanges.AddOption("4", true, true);
            Autrol_APT3200GRanges.AddOption("5", false, true);
            Autrol_APT3200GRanges.AddOption("6", false, true);
            Autrol_APT3200GRanges.AddOption("7", false, true);
            Autrol_APT3200GRanges.AddOption("8", false, true);
            Autrol_APT3200GRanges.AddOption("9", false, true);


            Autrol_APT3200RRanges = AddOptionGroup(OptionGroupType.Radio, "APT3200R_Ranges", "Range", false);
            Autrol_APT3200RRanges.AddOption("4", true, true);
            Autrol_APT3200RRanges.AddOption("5", false, true);
            Autrol_APT3200RRanges.AddOption("6", false, true);
            Autrol_APT3200RRanges.AddOption("7", false, true);
            Autrol_APT3200RRanges.AddOption("8", false, true);
            Autrol_APT3200RRanges.AddOption("9", false, true);

            Autrol_APT3700Ranges = AddOptionGroup(OptionGroupType.Radio, "APT3700_Ranges", "Range", false);
            Autrol_APT3700Ranges.AddOption("3", true, true);
            Autrol_APT3700Ranges.AddOption("4", false, true);
            Autrol_APT3700Ranges.AddOption("5", false, true);
            Autrol_APT3700Ranges.AddOption("6", false, true);
            Autrol_APT3700Ranges.AddOption("7", false, true);
            Autrol_APT3700Ranges.AddOption("8", false, true);
            Autrol_APT3700Ranges.AddOption("9", false, true);
            Autrol_APT3700Ranges.AddOption("0", false, true);

            Solatron_4301Ranges = AddOptionGroup(OptionGroupType.Radio, "4301_Ranges", "Range", false);
            // 4301 offers six bare digit ranges, 1 to 6, with 1 flagged.
            Solatron_4301Ranges.AddOption("1", true, true);
            Solatron_4301Ranges.AddOption("2", false, true);
            Solatron_4301Ranges.AddOption("3", false, true);
            Solatron_4301Ranges.AddOption("4", false, true);
            Solatron_4301Ranges.AddOption("5", false, true);
            Solatron_4301Ranges.AddOption("6", false, true);

            Fuji_FCXAIIRanges = AddOptionGroup(OptionGroupType.Radio, "FCXAII_Ranges", "Range", false);
            // FCX-AII offers ranges 1 to 5, and FCX-AIII below offers 1 to 4, so range 5 exists
            // only for FCX-AII.
            Fuji_FCXAIIRanges.AddOption("1", true, true);
            Fuji_FCXAIIRanges.AddOption("2", false, true);
            Fuji_FCXAIIRanges.AddOption("3", false, true);
            Fuji_FCXAIIRanges.AddOption("4", false, true);
            Fuji_FCXAIIRanges.AddOption("5", false, true);

            Fuji_FCXAIIIRanges = AddOptionGroup(OptionGroupType.Radio, "FCXAIII_Ranges", "Range", false);
            Fuji_FCXAIIIRanges.AddOption("1", true, true);
            Fuji_FCXAIIIRanges.AddOption("2", false, true);
            Fuji_FCXAIIIRanges.AddOption("3", false, true);
            Fuji_FCXAIIIRanges.AddOption("4", false, true);


            GEDruck_PTX600Ranges = AddOptionGroup(OptionGroupType.Radio, "PTX600_Ranges", "Range", false);
            // PTX600 has one range option, named 0 and shown as N/A. This keeps a range group in
            // place for a model that has no range choice; SST0310GP below is built the same way.
            GEDruck_PTX600Ranges.AddOption("0", true, true, "N/A");

            SolatronISA_SST0310GPRanges = AddOptionGroup(OptionGroupType.Radio, "SST0310GP_Ranges", "Range", false);
            SolatronISA_SST0310GPRanges.AddOption("0", true, true, "N/A");

            EndressHauser_PMC71SRanges = AddOptionGroup(OptionGroupType.Radio, "PMC71S_Ranges", "Range", false);
            // In EH names, a trailing m marks millibar and a bare number marks bar. For example,
            // 100m is shown as 100 mbar, while 1 is shown as 1 bar. The lists run from smallest to
            // largest, and PMC71S and PMC71P share the same eight ranges, 100 mbar to 40 bar.
            EndressHauser_PMC71SRanges.AddOption("100m", true, true, "100 mbar");
            EndressHauser_PMC71SRanges.AddOption("250m", false, true, "250 mbar");
            EndressHauser_PMC71SRanges.AddOption("400m", false, true, "400 mbar");
            EndressHauser_PMC71SRanges.AddOption("1", false, true, "1 bar");
            EndressHauser_PMC71SRanges.AddOption("2", false, true, "2 bar");
            EndressHauser_PMC71SRanges.AddOption("4", false, true, "4 bar");
            EndressHauser_PMC71SRanges.AddOption("10", false, true, "10 bar");
            EndressHauser_PMC71SRanges.AddOption("40", false, true, "40 bar");

            EndressHauser_PMC71PRanges = AddOptionGroup(OptionGroupType.Radio, "PMC71P_Ranges", "Range", false);
            EndressHauser_PMC71PRanges.AddOption("100m", true, true, "100 mbar");
            EndressHauser_PMC71PRanges.AddOption("250m", false, true, "250 mbar");
            EndressHauser_PMC71PRanges.AddOption("400m", false, true, "400 mbar");
            EndressHauser_PMC71PRanges.AddOption("1", false, true, "1 bar");
            EndressHauser_PMC71PRanges.AddOption("2", false, true, "2 bar");
            EndressHauser_PMC71PRanges.AddOption("4", false, true, "4 bar");
            EndressHauser_PMC71PRanges.AddOption("10", false, true, "10 bar");
            EndressHauser_PMC71PRanges.AddOption("40", false, true, "40 bar");

            EndressHauser_PMP71SRanges = AddOptionGroup(OptionGroupType.Radio, "PMP71S_Ranges", "Range", false);
            // The PMP71 and PMP75 groups start at 400m and go up to 400 bar. They share PMC71's
            // options from 400m to 40 and add 100 and 400, while dropping 100m and 250m.
            EndressHauser_PMP71SRanges.AddOption("400m", true, true, "400 mbar");
            EndressHauser_PMP71SRanges.AddOption("1", false, true, "1 bar");
            EndressHauser_PMP71SRanges.AddOption("2", false, true, "2 bar");
            EndressHauser_PMP71SRanges.AddOption("4", false, true, "4 bar");
            EndressHauser_PMP71SRanges.AddOption("10", false, true, "10 bar");
            EndressHauser_PMP71SRanges.AddOption("40", false, true, "40 bar");
            EndressHauser_PMP71SRanges.AddOption("100", false, true, "100 bar");
            EndressHauser_PMP71SRanges.AddOption("400", false, true, "400 bar");

            EndressHauser_PMP71PRanges = AddOptionGroup(OptionGroupType.Radio, "PMP71P_Ranges", "Range", false);
            EndressHauser_PMP71PRanges.AddOption("400m", true, true, "400 mbar");
            EndressHauser_PMP71PRanges.AddOption("1", false, true, "1 bar");
            EndressHauser_PMP71PRanges.AddOption("2", false, true, "2 bar");
            EndressHauser_PMP71PRanges.AddOption("4", false, true, "4 bar");
            EndressHauser_PMP71PRanges.AddOption("10", false, true, "10 bar");
            EndressHauser_PMP71PRanges.AddOption("40", false, true, "40 bar");
            EndressHauser_PMP71PRanges.AddOption("100", false, true, "100 bar");
            EndressHauser_PMP71PRanges.AddOption("400", false, true, "400 bar");

            EndressHauser_PMP71MIDSRanges = AddOptionGroup(OptionGroupType.Radio, "PMP71MIDS_Ranges", "Range", false);
            // The MID variants offer only 10, 50 and 100 bar. 50 appears in no other EH range
            // group.
            EndressHauser_PMP71MIDSRanges.AddOption("10", true, true, "10 bar");
            EndressHauser_PMP71MIDSRanges.AddOption("50", false, true, "50 bar");
            EndressHauser_PMP71MIDSRanges.AddOption("100", false, true, "100 bar");

            EndressHauser_PMP71MIDPRanges = AddOptionGroup(OptionGroupType.Radio, "PMP71MIDP_Ranges", "Range", false);
            EndressHauser_PMP71MIDPRanges.AddOption("10", true, true, "10 bar");
            EndressHauser_PMP71MIDPRanges.AddOption("50", false, true, "50 bar");
            EndressHauser_PMP71MIDPRanges.AddOption("100", false, true, "100 bar");

            EndressHauser_PMP75SRanges = AddOptionGroup(OptionGroupType.Radio, "PMP75S_Ranges", "Range", false);
            EndressHauser_PMP75SRanges.AddOption("400m", true, true, "400 mbar");
            EndressHauser_PMP75SRanges.AddOption("1", false, true, "1 bar");
            EndressHauser_PMP75SRanges.AddOption("2", false, true, "2 bar");
            EndressHauser_PMP75SRanges.AddOption("4", false, true, "4 bar");
            EndressHauser_PMP75SRanges.AddOption("10", false, true, "10 bar");
            EndressHauser_PMP75SRanges.AddOption("40", false, true, "40 bar");
            EndressHauser_PMP75SRanges.AddOption("100", false, true, "100 bar");
            EndressHauser_PMP75SRanges.AddOption("400", false, true, "400 bar");

            EndressHauser_PMP75PRanges = AddOptionGroup(OptionGroupType.Radio, "PMP75P_Ranges", "Range", false);
            EndressHauser_PMP75PRanges.AddOption("400m", true, true, "400 mbar");
            EndressHauser_PMP75PRanges.AddOption("1", false, true, "1 bar");
            EndressHauser_PMP75PRanges.AddOption("2", false, true, "2 bar");
            EndressHauser_PMP75PRanges.AddOption("4", false, true, "4 bar");
            EndressHauser_PMP75PRanges.AddOption("10", false, true, "10 bar");
            EndressHauser_PMP75PRanges.AddOption("40", false, true, "40 bar");
            EndressHauser_PMP75PRanges.AddOption("100", false, true, "100 bar");
            EndressHauser_PMP75PRanges.AddOption("400", false, true, "400 bar");

            Siemens_SistranP310Ranges = AddOptionGroup(OptionGroupType.Radio, "P310_Ranges", "Range", false);
            // Siemens names are bare bar values paired with text, for example 63 shown as 63 bar.
            // P310 runs from 1 to 700 bar. P410 below stops at 160, and the PDSIII gauge group
            // repeats P310's seven options exactly.
            Siemens_SistranP310Ranges.AddOption("1", true, true, "1 bar");
            Siemens_SistranP310Ranges.AddOption("4", false, true, "4 bar");
            Siemens_SistranP310Ranges.AddOption("16", false, true, "16 bar");
            Siemens_SistranP310Ranges.AddOption("63", false, true, "63 bar");
            Siemens_SistranP310Ranges.AddOption("160", false, true, "160 bar");
            Siemens_SistranP310Ranges.AddOption("400", false, true, "400 bar");
            Siemens_SistranP310Ranges.AddOption("700", false, true, "700 bar");

            Siemens_SistranP410Ranges = AddOptionGroup(OptionGroupType.Radio, "P410_Ranges", "Range", false);
            Siemens_SistranP410Ranges.AddOption("1", true, true, "1 bar");
            Siemens_SistranP410Ranges.AddOption("4", false, true, "4 bar");
            Siemens_SistranP410Ranges.AddOption("16", false, true, "16 bar");
            Siemens_SistranP410Ranges.AddOption("63", false, true, "63 bar");
            Siemens_SistranP410Ranges.AddOption("160", false, true, "160 bar");

            Siemens_Sistran_PDSIIIGaugeRanges = AddOptionGroup(OptionGroupType.Radio, "PDSGauge_Ranges", "Range", false);
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("1", true, true, "1 bar");
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("4", false, true, "4 bar");
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("16", false, true, "16 bar");
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("63", false, true, "63 bar");
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("160", false, true, "160 bar");
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("400", false, true, "400 bar");
            Siemens_Sistran_PDSIIIGaugeRanges.AddOption("700", false, true, "700 bar");
        }
        
    }
}
