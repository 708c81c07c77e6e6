/*
 * Computes a calorific value, volume or mass based, from a gas composition and estimates its
 * uncertainty. It configures one of four sub-calculations (c127, c263, c111 or c103), chosen by
 * the Calc reference radio group, and reads its result. Each of the 22 component coefficients is a
 * central-difference slope, found by nudging one composition input of the already configured
 * sub-calculation down and up by its standard uncertainty; a 23rd equation-of-state term has a
 * fixed coefficient of 1. BlockCalculations hands the uncertainties, divisors and coefficients to
 * CommonFunctions.Fun_Comb_Unc, and the input and output tables show the same figures row by row.
 * The calorific value must be read, which configures the sub-calculation, before the coefficients
 * are evaluated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;


namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Settings live in the option groups and inputs registered by the CompositionCalculation
    /// overrides below. Outputs are lambdas, so each value is produced from the current selections
    /// and inputs rather than stored in a field.
    /// </summary>
    public class B008 : CompositionCalculation
    {


        /// <summary>
        /// Copied into the instance's Title, Revision and LastModified by the constructor.
        /// </summary>
        public const string CalcTitle = "Calorific Value";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first
        /// whatever the machine's culture is.
        /// </summary>
        public const string CalcLastModified = "01/08/2015";

        //Inputs
        private Input kfactor;
        /// <summary>
        /// Kept as fields because the branch methods test them directly. Every if/else chain checks
        /// AGA, ASTM and ISO in that order, and the final fallthrough case is the API option.
        /// </summary>
        private Option aga5Option;
        private Option astmOption;
        private Option iso6976Option;
        private Option apiOption;
        /// <summary>
        /// Relative equation-of-state uncertainty. BlockCalculations multiplies it by the calorific
        /// value to form the 23rd term, which is absolute.
        /// </summary>
        private Input ueosInput;
        /// <summary>
        /// Passed to c127 as PInput and to c263 as PbInput. c103 takes its pressure base from the
        /// BasePress option group instead.
        /// </summary>
        private Input basePressure;



        /// <summary>
        /// One sub-calculation for each Calc reference: c127 for AGA, c263 for ASTM, c111 for ISO
        /// and c103 for the remaining choice. Each is created once and reconfigured on every
        /// CalculateCalorificValue call. Its state persists between calls, and CalculateSensitivity
        /// relies on that.
        /// </summary>
        private C103 c103 = new C103();
        private C111 c111 = new C111();
        private C127 c127 = new C127();
        private C263 c263 = new C263();

        /// <summary>
        /// One divisor per component, indexed like the c0 to c21 outputs, that turns a stated
        /// component uncertainty into a standard uncertainty; with 2, an entry of 0.5 % becomes
        /// 0.25 %. CalculateSensitivity also uses it to size its perturbation step. It can be
        /// replaced through PDDivArray and must keep at least 22 entries.
        /// </summary>
        private double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };


        public B008()
        {
            // Takes the runtime type name, so a subclass would report its own name.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));


            // Registering the table builders as delegates lets the base class rebuild the tables
            // after the first build done below.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Builds both tables once so they exist from the start. These calls read kfactor, the
            // option fields and every output, so the Init overrides must already have filled them
            // in.
            UpdateInputTable();
            UpdateOutputTable();

        }

        /// <summary>
        /// Registers every radio group; many are shown only through the activations in
        /// InitActivations. The Configure methods look up these Id strings, so renaming one means
        /// changing those lookups as well. StdTempOptnGp, StdCondtnOptnGp, IdealCVmassMethod and
        /// IdealCVvolMethod are copied by the selected option's Id, so the sub-calculation must
        /// have options with the same Ids.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // ISO 6976 is the default reference. Any state in which AGA, ASTM and ISO are all
            // unselected is handled as API.
            OptionGroup o = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            aga5Option = o.AddOption("AGA", false, true, "AGA 5");
            astmOption =o.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = o.AddOption("ISO", true, true, "ISO 6976");
            apiOption = o.AddOption("API", false, true, "API MPMS Ch 14.5/GPA 2172");



            // The Vol/Mass choice decides which output GetCalorificValueFromSubCalc reads. It also
            // decides whether BlockCalculations takes the value in kJ/m3 or kJ/kg.
            o = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", false);
            o.AddOption("Vol", true, true, "Volume based");
            o.AddOption("Mass", false, true, "Mass based");

            // Used only with AGA. Mol makes ConfigureC127 copy the standard temperature; Vol makes
            // it copy the standard conditions.
            o = AddOptionGroup(OptionGroupType.Radio, "HeatVal", "Heating Value Method", false);
            o.AddOption("Mol", true, true, "Molar");
            o.AddOption("Vol", false, true, "Volumetric");

            // The selected option's Id, such as "0COptn", is passed unchanged to the StdTempOptnGp
            // group of c127.
            o = AddOptionGroup(OptionGroupType.Radio, "StdTempOptnGp", "Standard temperature", false);
            o.AddNamedOption("0COptn", "0°C", true);
            o.AddNamedOption("15COptn", "15°C", false);
            o.AddNamedOption("20COptn", "20°C", false);
            o.AddNamedOption("25COptn", "25°C", false);
            o.AddNamedOption("60FOptn", "60°F", false);


            // Copied by Id to the StdCondtnOptnGp group of c127 when HeatVal is Vol, so these Ids
            // must stay matched with that group.
            o = AddOptionGroup(OptionGroupType.Radio, "StdCondtnOptnGp", "Standard conditions", false);
            o.AddNamedOption("0C100Optn", "0°C, 100kPa", true);
            o.AddNamedOption("15C101325Optn", "15°C, 101.325kPa", false);
            o.AddNamedOption("20CO980665ptn", "20°C, 98.0665kPa", false);
            o.AddNamedOption("59F14696Optn", "59°F, 14.696psi", false);
            o.AddNamedOption("60F144Optn", "60°F, 14.4psi", false);
            o.AddNamedOption("60F1465Optn", "60°F, 14.65psi", false);
            o.AddNamedOption("60F1469Optn", "60°F, 14.696psi", false);
            o.AddNamedOption("60F1473Optn", "60°F, 14.73psi", false);
            o.AddNamedOption("60F15025Optn", "60°F, 15.025psi", false);



            // The option labelled 2009 has the Id "08". ConfigureC263 reaches it through its final
            // else and sets "2009Optn".
            o = AddOptionGroup(OptionGroupType.Radio, "ASTMStd", "Standard", false);
            o.AddOption("89", true, true, "1989");
            o.AddOption("00", false, true, "2000");
            o.AddOption("03", false, true, "2003");
            o.AddOption("08", false, true, "2009");

            // Decides which RefTemp group is active and which c111 standard ConfigureC111 sets;
            // 1995 is the default.
            o = AddOptionGroup(OptionGroupType.Radio, "ISOStd", "Standard", false);
            o.AddOption("83", false, true, "1983");
            o.AddOption("89", false, true, "1989");
            o.AddOption("95", true, true, "1995");

            // There is one reference-temperature group per ISO edition, each listing more pairs
            // than the last. ConfigureC111 maps the chosen pair onto the single RefTemp group of
            // c111, and each mapping chain ends in an else that selects the last listed pair.
            // Defaults differ: 25/0 for 1983 and 1989, 15/15 for 1995.
            o = AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature", false);
            o.AddNamedOption("25_0", "25/0", true, true);
            o.AddNamedOption("15_0", "15/0", false, true);
            o.AddNamedOption("0_0", "0/0", false, true);
            o.AddNamedOption("15_15", "15/15", false, true);

            o = AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature", false);
            o.AddNamedOption("25_0", "25/0", true, true);
            o.AddNamedOption("15_0", "15/0", false, true);
            o.AddNamedOption("0_0", "0/0", false, true);
            o.AddNamedOption("15_15", "15/15", false, true);
            o.AddNamedOption("25_20", "25/20", false, true);

            o = AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature", false);
            o.AddNamedOption("25_0", "25/0", false, true);
            o.AddNamedOption("15_0", "15/0", false, true);
            o.AddNamedOption("0_0", "0/0", false, true);
            o.AddNamedOption("15_15", "15/15", true, true);
            o.AddNamedOption("25_20", "25/20", false, true);
            o.AddNamedOption("20_20", "20/20", false, true);
            o.AddNamedOption("25_15", "25/15", false, true);

            // Both ideal-gas method groups are used only with ISO 1995. ConfigureC111 copies each
            // to c111 by the Id of the selected option.
            o = AddOptionGroup(OptionGroupType.Radio, "IdealCVmassMethod", "Ideal Gas CV (Mass) Method", false);
            o.AddNamedOption("Definitive", "Definitive (Table 3)", true);
            o.AddNamedOption("Alternative", "Alternative (Table 4)", false);

            o = AddOptionGroup(OptionGroupType.Radio, "IdealCVvolMethod", "Ideal Gas CV (Volumetric) Method", false);
            o.AddNamedOption("Definitive", "Definitive (Table 3)", false, true);
            o.AddNamedOption("Alternative", "Alternative (Table 5)", true, true);


            // ConfigureC103 maps these to c103 pressure-base options: "0" to "760", "1" to "762"
            // and anything else to "30". This group shares the Id "BasePress" with the
            // base-pressure input; GetOptionGroup and GetInput keep the two apart.
            o = AddOptionGroup(OptionGroupType.Radio, "BasePress", "Base Pressure", false);
            o.AddOption("0", true, true, "14.696 psi");
            o.AddOption("1", false, true, "14.73 psi");
            o.AddOption("2", false, true, "14.7345 psi");
        }

        /// <summary>
        /// Adds the coverage factor, the equation-of-state uncertainty and the base pressure, then
        /// calls base.InitInputs, so these three are registered before the base class's own inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // The coverage factor is used as the EOS divisor, in the Fun_Comb_Unc call and in the
            // output table's k column. A value of 0 makes the EOS row of the input table divide by
            // zero.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            ueosInput = AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            basePressure = AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.kPa);

            base.InitInputs();
        }

        protected override void InitConstants()
        {
            // None
        }

        protected override void InitIntermediates()
        {
            // None
        }

        /// <summary>
        /// Output indices must stay aligned with GetSubCalcId, PD_Div and the arrays in
        /// BlockCalculations. For example c3 uses nButane and c4 uses iButane, matching indices 3
        /// and 4 in all of those.
        /// </summary>
        protected override void InitOutputs()
        {
            // Each coefficient lambda passes the component index and that component's uncertainty
            // value. CalculateSensitivity returns 0 when the uncertainty is not positive, so a
            // component with no uncertainty runs no sub-calculation.
            AddOutput("Coefficients", "c0", () => CalculateSensitivity(0, (double)methaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c1", () => CalculateSensitivity(1, (double)ethaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => CalculateSensitivity(2, (double)propaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => CalculateSensitivity(3, (double)nButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => CalculateSensitivity(4, (double)iButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => CalculateSensitivity(5, (double)nPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => CalculateSensitivity(6, (double)iPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => CalculateSensitivity(7, (double)neoPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => CalculateSensitivity(8, (double)nHexaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => CalculateSensitivity(9, (double)nHeptaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => CalculateSensitivity(10, (double)nOctaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => CalculateSensitivity(11, (double)nNonaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => CalculateSensitivity(12, (double)nDecaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => CalculateSensitivity(13, (double)nitrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => CalculateSensitivity(14, (double)carbonDioxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => CalculateSensitivity(15, (double)hydrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => CalculateSensitivity(16, (double)waterMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => CalculateSensitivity(17, (double)hydrogenSulphideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => CalculateSensitivity(18, (double)heliumMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => CalculateSensitivity(19, (double)argonMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => CalculateSensitivity(20, (double)carbonMonoxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => CalculateSensitivity(21, (double)oxygenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // Fixed coefficient for the equation-of-state term. BlockCalculations already supplies
            // that term in absolute units, as the uncertainty times the calorific value.
            AddOutput("Coefficients", "c22", () => 1d, false, new UTScalar(), ScalarUnits.Scalar);

            // CVvol and CVmass share CalculateCalorificValue and differ only in unit type. The
            // CalVal selection decides which sub-calculation output is read, so only the output
            // matching that selection carries the quantity its label names.
            AddOutput("Outputs", "CVvol", "CV volume", () => CalculateCalorificValue(), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            // These read the Fun_Comb_Unc result by index: element 2 feeds the standard absolute
            // output, element 0 the expanded absolute and element 1 the expanded relative. Each
            // lambda calls BlockCalculations again and repeats the whole combination.
            AddOutput("Outputs", "StdAbsCVvol", "Absolute uncertainty in volumetric calorfic value", () => BlockCalculations()[0][2], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            AddOutput("Outputs", "ExpAbsCVvol", "Absolute uncertainty in volumetric calorfic value", () => BlockCalculations()[0][0], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            AddOutput("Outputs", "ExpRelCVvol", "Relative uncertainty in volumetric calorfic value", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "CVmass", "CV mass", () => CalculateCalorificValue(), false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "StdAbsCVmass", "Absolute uncertainty in mass calorfic value", () => BlockCalculations()[0][2], true, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "ExpAbsCVmass", "Absolute uncertainty in mass calorfic value", () => BlockCalculations()[0][0], true, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "RelAbsCVmass", "Relative uncertainty in mass calorfic value", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Ties the visibility of groups and inputs to selections. The two-argument form passes a
        /// further option, or a list of options, on which the activation also depends.
        /// </summary>
        protected override void InitActivations()
        {

            // CalVal is activated by AGA, ASTM and ISO but not by API. The API result is read from
            // c103 without checking CalVal.
            GetOptionGroup("Calc").GetOption("AGA").Activates(GetOptionGroup("CalVal"));
            GetOptionGroup("Calc").GetOption("ASTM").Activates(GetOptionGroup("CalVal"));
            GetOptionGroup("Calc").GetOption("ISO").Activates(GetOptionGroup("CalVal"));

            aga5Option.Activates(GetOptionGroup("HeatVal"));
            aga5Option.Activates(GetOptionGroup("StdTempOptnGp"), GetOptionGroup("HeatVal").GetOption("Mol"));
            aga5Option.Activates(GetOptionGroup("StdCondtnOptnGp"), GetOptionGroup("HeatVal").GetOption("Vol"));
            // The base-pressure input is activated for AGA only with the Mol method, and for ASTM
            // always. ConfigureC127 and ConfigureC263 pass its value through in every case.
            aga5Option.Activates(GetInput("BasePress"), GetOptionGroup("HeatVal").GetOption("Mol"));

            astmOption.Activates(GetOptionGroup("ASTMStd"));
            astmOption.Activates(GetInput("BasePress"));

            iso6976Option.Activates(GetOptionGroup("ISOStd"));
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), GetOptionGroup("ISOStd").GetOption("83"));
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), GetOptionGroup("ISOStd").GetOption("89"));
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), GetOptionGroup("ISOStd").GetOption("95"));
            // The ideal-gas method groups need both ISO 1995 and the matching CalVal choice.
            iso6976Option.Activates(GetOptionGroup("IdealCVmassMethod"), new List<Option> { GetOptionGroup("ISOStd").GetOption("95"), GetOptionGroup("CalVal").GetOption("Mass") });
            iso6976Option.Activates(GetOptionGroup("IdealCVvolMethod"), new List<Option> { GetOptionGroup("ISOStd").GetOption("95"), GetOptionGroup("CalVal").GetOption("Vol") });

            // API picks its pressure through the BasePress option group rather than the pressure
            // input.
            apiOption.Activates(GetOptionGroup("BasePress"));


        }

        /// <summary>
        /// Combines the component uncertainties into the uncertainty of the calorific value. It
        /// returns three arrays: the Fun_Comb_Unc result with elements 0 and 2 rescaled, the 23
        /// coefficients, and a one-element array holding the absolute EOS uncertainty, which
        /// UpdateInputTable reuses. The calorific value is read first because that read configures
        /// the sub-calculation the coefficients then perturb.
        /// </summary>
        private double[][] BlockCalculations()
        {
            double value;

            // Reading the CV output runs CalculateCalorificValue, which configures the
            // sub-calculation; this read must stay ahead of the coefficient reads below. The value
            // comes in kJ/m3 or kJ/kg according to CalVal.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue){
                value = GetOutput("CVvol").OutputUnit[EnergyPerStandardVolumeUnits.KJperm3];
            }
            else {
                value = GetOutput("CVmass").OutputUnit[EnergyPerMassUnits.KJperKg];
            }
  



            double eos_uncertainty = (double)ueosInput.InputUnit;

            // Uncertainties in percent, in the same 0 to 21 order as the c outputs, followed by
            // the absolute EOS term as entry 22. Reordering this array without also reordering
            // InitOutputs, GetSubCalcId and pdarray would pair uncertainties with the wrong
            // coefficients.
            double[] uiarray = new double[] { methaneMolInput.InputUnit[FactorUnits.PerCent],
                                                ethaneMolInput.InputUnit[FactorUnits.PerCent],
                                                propaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nButaneMolInput.InputUnit[FactorUnits.PerCent],
                                                iButaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nPentaneMolInput.InputUnit[FactorUnits.PerCent],
                                                iPentaneMolInput.InputUnit[FactorUnits.PerCent],
                                                neoPentaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nHexaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nHeptaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nOctaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nNonaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nDecaneMolInput.InputUnit[FactorUnits.PerCent],
                                                nitrogenMolInput.InputUnit[FactorUnits.PerCent],
                                                carbonDioxideMolInput.InputUnit[FactorUnits.PerCent],
                                                hydrogenMolInput.InputUnit[FactorUnits.PerCent],
                                                waterMolInput.InputUnit[FactorUnits.PerCent],
                                                hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent],
                                                heliumMolInput.InputUnit[FactorUnits.PerCent],
                                                argonMolInput.InputUnit[FactorUnits.PerCent],
                                                carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent],
                                                oxygenMolInput.InputUnit[FactorUnits.PerCent],
                                              eos_uncertainty * value};
            // Reading each c output runs CalculateSensitivity against the sub-calculation
            // configured by the read above; c22 is the constant 1.
            double[] cixarray = new double[] {
                                                (double)GetOutput("c0").OutputUnit,
                                                (double)GetOutput("c1").OutputUnit,
                                                (double)GetOutput("c2").OutputUnit,
                                                (double)GetOutput("c3").OutputUnit,
                                                (double)GetOutput("c4").OutputUnit,
                                                (double)GetOutput("c5").OutputUnit,
                                                (double)GetOutput("c6").OutputUnit,
                                                (double)GetOutput("c7").OutputUnit,
                                                (double)GetOutput("c8").OutputUnit,
                                                (double)GetOutput("c9").OutputUnit,
                                                (double)GetOutput("c10").OutputUnit,
                                                (double)GetOutput("c11").OutputUnit,
                                                (double)GetOutput("c12").OutputUnit,
                                                (double)GetOutput("c13").OutputUnit,
                                                (double)GetOutput("c14").OutputUnit,
                                                (double)GetOutput("c15").OutputUnit,
                                                (double)GetOutput("c16").OutputUnit,
                                                (double)GetOutput("c17").OutputUnit,
                                                (double)GetOutput("c18").OutputUnit,
                                                (double)GetOutput("c19").OutputUnit,
                                                (double)GetOutput("c20").OutputUnit,
                                                (double)GetOutput("c21").OutputUnit,
                                                (double)GetOutput("c22").OutputUnit};
            // The 22 PD_Div entries, followed by the coverage factor as the divisor of the EOS
            // term, the same divisor the EOS row of the input table shows.
            double[] pdarray = new double[] { PD_Div[0], PD_Div[1], PD_Div[2], PD_Div[3], PD_Div[4],
                                              PD_Div[5], PD_Div[6], PD_Div[7], PD_Div[8], PD_Div[9],
                                              PD_Div[10], PD_Div[11], PD_Div[12], PD_Div[13], PD_Div[14],
                                              PD_Div[15], PD_Div[16], PD_Div[17], PD_Div[18], PD_Div[19], PD_Div[20], PD_Div[21],
                                              (double)kfactor.InputUnit};

            // Fun_Comb_Unc receives the uncertainties, divisors, coefficients, the calorific value
            // and k. The final row of the input table computes the root-sum-square of the same
            // ui/divisor·ci terms.
            double[] result = CommonFunctions.Fun_Comb_Unc(uiarray, pdarray, cixarray, value, (double)kfactor.InputUnit);
            // The coefficients were built from the calorific value divided by 1,000,000 in
            // CalculateSensitivity. Elements 0 and 2 are multiplied back by the same factor;
            // element 1 is returned as Fun_Comb_Unc gave it.
            result[0] *= 1000000;
            result[2] *= 1000000;

            return new double[][] { result, cixarray, new double[] { eos_uncertainty * value } };
        }

        /// <summary>
        /// Configuration must come before the read: ConfigureSubCalc writes the current options and
        /// composition into the sub-calculation that GetCalorificValueFromSubCalc then queries.
        /// </summary>
        private double CalculateCalorificValue()
        {

            ConfigureSubCalc();
            return GetCalorificValueFromSubCalc();
        }

        /// <summary>
        /// Picks the output of the sub-calculation for the Calc selection, and for AGA, ASTM and
        /// ISO also for the CalVal selection. Volume outputs are VolGHVre, RealD_GHVvol_re and
        /// RealCVSm; mass outputs are MasGHV, MassD_GHVmas and RealCVSkg. The API branch always
        /// reads Hvid_z. CalculateSensitivity calls this twice per coefficient between its own
        /// input changes, so it must not reconfigure anything.
        /// </summary>
        private double GetCalorificValueFromSubCalc()
        {
            double result;
            if (aga5Option.BoolValue)
            {
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    result = (double)c127.GetOutput("VolGHVre").OutputUnit;
                }
                else
                {
                    result = (double)c127.GetOutput("MasGHV").OutputUnit;
                }
            }
            else if (astmOption.BoolValue)
            {
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    result = (double)c263.GetOutput("RealD_GHVvol_re").OutputUnit;
                }
                else
                {
                    result = (double)c263.GetOutput("MassD_GHVmas").OutputUnit;
                }
            }
            else if (iso6976Option.BoolValue)
            {
                if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
                {
                    result = (double)c111.GetOutput("RealCVSm").OutputUnit;
                }
                else
                {
                    result = (double)c111.GetOutput("RealCVSkg").OutputUnit;
                }
            }
            else
            {
                result = (double)c103.GetOutput("Hvid_z").OutputUnit;
            }
            return result;
        }

        /// <summary>
        /// Uses the same branch order as GetCalorificValueFromSubCalc and CalculateSensitivity. All
        /// three must agree, or coefficients would come from a sub-calculation other than the one
        /// configured.
        /// </summary>
        private void ConfigureSubCalc()
        {
            if (aga5Option.BoolValue)
            {
                ConfigureC127();
            }
            else if (astmOption.BoolValue)
            {
                ConfigureC263();
            }
            else if (iso6976Option.BoolValue)
            {
                ConfigureC111();
            }
            else
            {
                ConfigureC103();
            }

        }

        /// <summary>
        /// Prepares c103 for the API path: dry pressure conditions, a pressure base chosen from the
        /// BasePress group, and the 22 composition values.
        /// </summary>
        private void ConfigureC103()
        {
            c103.GetOptionGroup("PressureConditions").GetOption("Dry").Value = true;

            // Any selection other than "0" or "1", including none, falls through to "30".
            if (GetOptionGroup("BasePress").GetOption("0").BoolValue)
            {
                c103.GetOptionGroup("PressureBase").GetOption("760").Value = true;
            }
            else if (GetOptionGroup("BasePress").GetOption("1").BoolValue)
            {
                c103.GetOptionGroup("PressureBase").GetOption("762").Value = true;
            }
            else
            {
                c103.GetOptionGroup("PressureBase").GetOption("30").Value = true;
            }

            // Switching the sub-calculation's inputs to SI units first means the plain Values
            // assigned next are read in those units. CalculateSensitivity later moves one input to
            // percent and back to Decimal, and relies on this state.
            c103.AllInputsToSiUnit();

            // Each target Id must also appear in the API case of GetSubCalcId, which looks up the
            // same Ids for perturbation.
            c103.GetInput("ch4").Value = (double)methaneInput.InputUnit;
            c103.GetInput("c2h6").Value = (double)ethaneInput.InputUnit;
            c103.GetInput("c3h8").Value = (double)propaneInput.InputUnit;
            c103.GetInput("ic4h10").Value = (double)iButaneInput.InputUnit;
            c103.GetInput("c4h10").Value = (double)nButaneInput.InputUnit;
            c103.GetInput("ic5h12").Value = (double)iPentaneInput.InputUnit;
            c103.GetInput("c5h12").Value = (double)nPentaneInput.InputUnit;
            c103.GetInput("c6h14").Value = (double)nHexaneInput.InputUnit;
            c103.GetInput("c7h16").Value = (double)nHeptaneInput.InputUnit;
            c103.GetInput("c8h18").Value = (double)nOctaneInput.InputUnit;
            c103.GetInput("c9h20").Value = (double)nNonaneInput.InputUnit;
            c103.GetInput("c10h22").Value = (double)nDecaneInput.InputUnit;
            c103.GetInput("h2").Value = (double)hydrogenInput.InputUnit;
            c103.GetInput("he").Value = (double)heliumInput.InputUnit;
            c103.GetInput("h2o").Value = (double)waterInput.InputUnit;
            c103.GetInput("co").Value = (double)carbonMonoxideInput.InputUnit;
            c103.GetInput("n2").Value = (double)nitrogenInput.InputUnit;
            c103.GetInput("o2").Value = (double)oxygenInput.InputUnit;
            c103.GetInput("h2s").Value = (double)hydrogenSulphideInput.InputUnit;
            c103.GetInput("ar").Value = (double)argonInput.InputUnit;
            c103.GetInput("co2").Value = (double)carbonDioxideInput.InputUnit;
            c103.GetInput("Nc5h12").Value = (double)neoPentaneInput.InputUnit;
        }

        /// <summary>
        /// Sets the fixed Tails and MWCalc choices of c111, then the edition with its analysis
        /// flags and reference temperature, then the SI switch and the composition.
        /// </summary>
        private void ConfigureC111()
        {
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            // 1983 and 1989 switch ExtendedAnalysis and RefineryTraceGases off, and 1995 switches
            // both on. The flags are written on every call, so a previous edition's setting does
            // not carry over.
            if (GetOptionGroup("ISOStd").GetOption("83").BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                OptionGroup optgrp = GetOptionGroup("RefTemp83");

                if (optgrp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (optgrp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (optgrp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    // This final else covers 15_15 and also the case where nothing in RefTemp83 is
                    // selected.
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
            }
            else if (GetOptionGroup("ISOStd").GetOption("89").BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                OptionGroup optgrp = GetOptionGroup("RefTemp89");

                if (optgrp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (optgrp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (optgrp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (optgrp.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
            }
            else
            {
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;

                // Copies whichever method is selected, by its Id. When nothing is selected,
                // FirstOrDefault gives null and c111 keeps its current choice. Both method groups
                // are copied whatever CalVal holds.
                IOption idealMassOption = GetOptionGroup("IdealCVmassMethod").Options.Where((IOption x) => x.BoolValue).FirstOrDefault();
                if (idealMassOption != null)
                {
                    c111.GetOptionGroup("IdealCVmassMethod").GetOption(idealMassOption.Id).Value = true;
                }

                IOption idealVolOption = GetOptionGroup("IdealCVvolMethod").Options.Where((IOption x) => x.BoolValue).FirstOrDefault();
                if (idealVolOption != null)
                {
                    c111.GetOptionGroup("IdealCVvolMethod").GetOption(idealVolOption.Id).Value = true;
                }

                OptionGroup optgrp = GetOptionGroup("RefTemp95");

                if (optgrp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (optgrp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (optgrp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (optgrp.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (optgrp.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (optgrp.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    // Falls back to 25_15, the last option of RefTemp95, when no earlier option
                    // matches.
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }

            }

            // Same SI switch as in ConfigureC103, done before the composition is written.
            c111.AllInputsToSiUnit();

            // These Ids must match the ISO case of GetSubCalcId. Unlike the AGA and ASTM cases,
            // that case includes C5H12_neo at index 7.
            c111.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c111.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c111.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c111.GetInput("C4H10_n").Value = (double)nButaneInput.InputUnit;
            c111.GetInput("C4H10_iso").Value = (double)iButaneInput.InputUnit;
            c111.GetInput("C5H12_n").Value = (double)nPentaneInput.InputUnit;
            c111.GetInput("C5H12_iso").Value = (double)iPentaneInput.InputUnit;
            c111.GetInput("C5H12_neo").Value = (double)neoPentaneInput.InputUnit;
            c111.GetInput("C6H14_n").Value = (double)nHexaneInput.InputUnit;
            c111.GetInput("C7H16_n").Value = (double)nHeptaneInput.InputUnit;
            c111.GetInput("C8H18_n").Value = (double)nOctaneInput.InputUnit;
            c111.GetInput("C9H20_n").Value = (double)nNonaneInput.InputUnit;
            c111.GetInput("C10H22_n").Value = (double)nDecaneInput.InputUnit;
            c111.GetInput("N2").Value = (double)nitrogenInput.InputUnit;
            c111.GetInput("CO2").Value = (double)carbonDioxideInput.InputUnit;
            c111.GetInput("O2").Value = (double)oxygenInput.InputUnit;
            c111.GetInput("CO").Value = (double)carbonMonoxideInput.InputUnit;
            c111.GetInput("H2").Value = (double)hydrogenInput.InputUnit;
            c111.GetInput("H2O").Value = (double)waterInput.InputUnit;
            c111.GetInput("H2S").Value = (double)hydrogenSulphideInput.InputUnit;
            c111.GetInput("He").Value = (double)heliumInput.InputUnit;
            c111.GetInput("Ar").Value = (double)argonInput.InputUnit;


        }

        /// <summary>
        /// Sets the heating-value method of c127 and copies the selected standard temperature or
        /// standard conditions by Id, then writes the base pressure and composition. The copied Id
        /// must exist in the c127 group. An option must be selected, because the FirstOrDefault
        /// result is used without a null check.
        /// </summary>
        private void ConfigureC127()
        {
            if (GetOptionGroup("HeatVal").GetOption("Mol").BoolValue)
            {
                c127.GetOptionGroup("HeatValMethOptnGp").GetOption("MolarOptn").Value = true;
                IOption StdTempOption = GetOptionGroup("StdTempOptnGp").Options.Where((IOption x) => x.BoolValue).FirstOrDefault();
                c127.GetOptionGroup("StdTempOptnGp").GetOption(StdTempOption.Id).Value = true;
            }
            else
            {
                c127.GetOptionGroup("HeatValMethOptnGp").GetOption("VolumeOptn").Value = true;
                IOption StdCondOption = GetOptionGroup("StdCondtnOptnGp").Options.Where((IOption x) => x.BoolValue).FirstOrDefault();
                c127.GetOptionGroup("StdCondtnOptnGp").GetOption(StdCondOption.Id).Value = true;
            }

            c127.AllInputsToSiUnit();

            // No neoPentane value is assigned here, and GetSubCalcId returns null for index 7
            // under AGA, so that component gets a coefficient of 0.
            c127.GetInput("PInput").Value = (double)basePressure.InputUnit;
            c127.GetInput("MethaneInput").Value = (double)methaneInput.InputUnit;
            c127.GetInput("EthaneInput").Value = (double)ethaneInput.InputUnit;
            c127.GetInput("PropaneInput").Value = (double)propaneInput.InputUnit;
            c127.GetInput("i-ButaneInput").Value = (double)iButaneInput.InputUnit;
            c127.GetInput("n-ButaneInput").Value = (double)nButaneInput.InputUnit;
            c127.GetInput("i-PentaneInput").Value = (double)iPentaneInput.InputUnit;
            c127.GetInput("n-PentaneInput").Value = (double)nPentaneInput.InputUnit;
            c127.GetInput("n-HexaneInput").Value = (double)nHexaneInput.InputUnit;
            c127.GetInput("n-HeptaneInput").Value = (double)nHeptaneInput.InputUnit;
            c127.GetInput("n-OctaneInput").Value = (double)nOctaneInput.InputUnit;
            c127.GetInput("n-NonaneInput").Value = (double)nNonaneInput.InputUnit;
            c127.GetInput("n-DecaneInput").Value = (double)nDecaneInput.InputUnit;
            c127.GetInput("NitrogenInput").Value = (double)nitrogenInput.InputUnit;
            c127.GetInput("OxygenInput").Value = (double)oxygenInput.InputUnit;
            c127.GetInput("CarbonDioxideInput").Value = (double)carbonDioxideInput.InputUnit;
            c127.GetInput("CarbonMonoxideInput").Value = (double)carbonMonoxideInput.InputUnit;
            c127.GetInput("HydrogenSulphideInput").Value = (double)hydrogenSulphideInput.InputUnit;
            c127.GetInput("WaterInput").Value = (double)waterInput.InputUnit;
            c127.GetInput("HydrogenInput").Value = (double)hydrogenInput.InputUnit;
            c127.GetInput("HeliumInput").Value = (double)heliumInput.InputUnit;
            c127.GetInput("ArgonInput").Value = (double)argonInput.InputUnit;



        }

        /// <summary>
        /// Selects the reference gas-analysis option and the table year, then writes the base
        /// pressure and 16 composition values. Hydrogen, water, hydrogen sulphide, helium, argon
        /// and neoPentane are not assigned, matching the null cases 7 and 15 to 19 in the ASTM
        /// branch of GetSubCalcId.
        /// </summary>
        private void ConfigureC263()
        {
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;

            if (GetOptionGroup("ASTMStd").GetOption("89").BoolValue)
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("1989Optn").Value = true;
            }
            else if (GetOptionGroup("ASTMStd").GetOption("00").BoolValue)
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("2000Optn").Value = true;
            }
            else if (GetOptionGroup("ASTMStd").GetOption("03").BoolValue)
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("2003Optn").Value = true;
            }
            else
            {
                // Reached for Id "08" (labelled 2009) and also when nothing in ASTMStd is
                // selected.
                c263.GetOptionGroup("TabYrOptnGp").GetOption("2009Optn").Value = true;
            }

            c263.AllInputsToSiUnit();

            c263.GetInput("PbInput").Value = (double)basePressure.InputUnit;
            c263.GetInput("MethaneInput").Value = (double)methaneInput.InputUnit;
            c263.GetInput("EthaneInput").Value = (double)ethaneInput.InputUnit;
            c263.GetInput("PropaneInput").Value = (double)propaneInput.InputUnit;
            c263.GetInput("i-ButaneInput").Value = (double)iButaneInput.InputUnit;
            c263.GetInput("n-ButaneInput").Value = (double)nButaneInput.InputUnit;
            c263.GetInput("i-PentaneInput").Value = (double)iPentaneInput.InputUnit;
            c263.GetInput("n-PentaneInput").Value = (double)nPentaneInput.InputUnit;
            c263.GetInput("n-HexaneInput").Value = (double)nHexaneInput.InputUnit;
            c263.GetInput("n-HeptaneInput").Value = (double)nHeptaneInput.InputUnit;
            c263.GetInput("n-OctaneInput").Value = (double)nOctaneInput.InputUnit;
            c263.GetInput("n-NonaneInput").Value = (double)nNonaneInput.InputUnit;
            c263.GetInput("n-DecaneInput").Value = (double)nDecaneInput.InputUnit;
            c263.GetInput("NitrogenInput").Value = (double)nitrogenInput.InputUnit;
            c263.GetInput("CarbonDioxideInput").Value = (double)carbonDioxideInput.InputUnit;
            c263.GetInput("CarbonMonoxideInput").Value = (double)carbonMonoxideInput.InputUnit;
            c263.GetInput("OxygenInput").Value = (double)oxygenInput.InputUnit;
        }

        /// <summary>
        /// Builds the uncertainty budget: one row per component, one for the EOS term, a blank row
        /// and a root-sum-square total. Each component row shows the stated uncertainty in percent,
        /// its divisor, the standard uncertainty, the coefficient and their product. For example,
        /// 0.5 % with divisor 2 gives 0.25 %; a coefficient of 3 then gives a contribution of 0.75,
        /// which adds 0.5625 to rssub.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable result = CommonFunctions.CreateInputTableAndColumns();
            string pcnt = " %";
            // A single BlockCalculations call supplies the coefficients (output[1]) and the
            // absolute EOS term (output[2][0]), so every row reflects the same configuration.
            double[][] output = BlockCalculations();
            double[] cix = output[1];
            double rssub = 0;
            string enstd;

            // API counts as volumetric here whatever CalVal holds. The units string is only a
            // label appended to the contribution cells.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue || GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                enstd = " " + EnumHelper.GetDescription(EnergyPerStandardVolumeUnits.KJperm3);
            }
            else
            {
                enstd = " " + EnumHelper.GetDescription(EnergyPerMassUnits.KJperKg);
            }

            DataRow row;
            row = result.NewRow();
            row[0] = "CH₄";
            // The name comes from the composition input and the uncertainty from the paired
            // methaneMolInput. Rows follow the 0 to 21 order of PD_Div and cix.
            row[1] = methaneInput.Name;
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[0];
            row[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + pcnt;
            row[6] = cix[0];
            row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * cix[0]) + enstd;
            result.Rows.Add(row);
            // rssub accumulates the square of each row's contribution, the same product shown in
            // column 7.
            rssub += Math.Pow((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) * cix[0], 2);

            row = result.NewRow();
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name;
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + pcnt;
            row[6] = cix[1];
            row[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * cix[1]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) * cix[1], 2);

            row = result.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name;
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + pcnt;
            row[6] = cix[2];
            row[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * cix[2]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) * cix[2], 2);

            row = result.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name;
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + pcnt;
            row[6] = cix[3];
            row[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * cix[3]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) * cix[3], 2);

            row = result.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name;
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + pcnt;
            row[6] = cix[4];
            row[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * cix[4]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) * cix[4], 2);

            row = result.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name;
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + pcnt;
            row[6] = cix[5];
            row[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * cix[5]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) * cix[5], 2);

            row = result.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name;
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + pcnt;
            row[6] = cix[6];
            row[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * cix[6]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) * cix[6], 2);

            row = result.NewRow();
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name;
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + pcnt;
            row[6] = cix[7];
            row[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * cix[7]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) * cix[7], 2);

            row = result.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name;
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + pcnt;
            row[6] = cix[8];
            row[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * cix[8]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) * cix[8], 2);

            row = result.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name;
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + pcnt;
            row[6] = cix[9];
            row[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * cix[9]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) * cix[9], 2);

            row = result.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name;
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + pcnt;
            row[6] = cix[10];
            row[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * cix[10]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) * cix[10], 2);

            row = result.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name;
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + pcnt;
            row[6] = cix[11];
            row[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * cix[11]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) * cix[11], 2);

            row = result.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name;
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[12];
            row[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + pcnt;
            row[6] = cix[12];
            row[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * cix[12]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) * cix[12], 2);

            row = result.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name;
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[13];
            row[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + pcnt;
            row[6] = cix[13];
            row[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * cix[13]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) * cix[13], 2);

            row = result.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name;
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[14];
            row[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + pcnt;
            row[6] = cix[14];
            row[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * cix[14]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * cix[14], 2);

            row = result.NewRow();
            row[0] = "H₂";
            row[1] = hydrogenInput.Name;
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[15];
            row[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + pcnt;
            row[6] = cix[15];
            row[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * cix[15]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) * cix[15], 2);

            row = result.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name;
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[16];
            row[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + pcnt;
            row[6] = cix[16];
            row[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * cix[16]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) * cix[16], 2);

            row = result.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name;
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[17];
            row[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + pcnt;
            row[6] = cix[17];
            row[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * cix[17]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) * cix[17], 2);

            row = result.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name;
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[18];
            row[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + pcnt;
            row[6] = cix[18];
            row[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * cix[18]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) * cix[18], 2);

            row = result.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name;
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[19];
            row[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + pcnt;
            row[6] = cix[19];
            row[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * cix[19]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) * cix[19], 2);

            row = result.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name;
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[20];
            row[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + pcnt;
            row[6] = cix[20];
            row[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * cix[20]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) * cix[20], 2);

            row = result.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name;
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + pcnt;
            row[3] = "Normal";
            row[4] = PD_Div[21];
            row[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + pcnt;
            row[6] = cix[21];
            row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * cix[21]) + enstd;
            result.Rows.Add(row);
            rssub += Math.Pow((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) * cix[21], 2);

            // output[2][0] is already absolute (EOS uncertainty times calorific value), so it is
            // shown without a percent sign and given coefficient 1.
            double eos_uncertainty = output[2][0];
            row = result.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = eos_uncertainty;
            row[3] = "Normal";
            // The divisor is the coverage factor input, as BlockCalculations uses for the same
            // term.
            row[4] = (double)kfactor.InputUnit;
            row[5] = eos_uncertainty / (double)kfactor.InputUnit;
            row[6] = 1;
            row[7] = (eos_uncertainty / (double)kfactor.InputUnit) + enstd;
            result.Rows.Add(row);
            // Added with an implied coefficient of 1, matching the constant c22 output.
            rssub += Math.Pow(eos_uncertainty / (double)kfactor.InputUnit, 2);

            // Empty spacer row before the total.
            row = result.NewRow();
            result.Rows.Add(row);

            row = result.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Square root of the summed squares; with only the worked example row above it would
            // be √0.5625 = 0.75.
            row[7] = Math.Sqrt(rssub) + enstd;
            result.Rows.Add(row);

            // Replaces the whole list each time, so only the latest table is kept.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable
                {
                    Table = result
                }
            };
        }

        /// <summary>
        /// Builds a single summary row for the volumetric or mass result: value, standard
        /// uncertainty, distribution, k, expanded uncertainty and relative uncertainty in percent.
        /// Each cell reads an output, so building the row runs the calorific value and the
        /// combination again.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable result = CommonFunctions.CreateOutputTableAndColumns();
            string enunits;

            // Uses the same volume-or-API test as UpdateInputTable, so both tables use the same
            // units.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue || GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                enunits = EnumHelper.GetDescription(EnergyPerStandardVolumeUnits.KJperm3);
                DataRow row = result.NewRow();

                row[0] = "U(CVv)";
                row[1] = "Volumetric calorific value";
                row[2] = GetOutput("CVvol").OutputUnit[EnergyPerStandardVolumeUnits.KJperm3] + " " + enunits;
                row[3] = this.GetOutput("StdAbsCVvol").OutputUnit[EnergyPerStandardVolumeUnits.KJperm3] + " " + enunits;
                row[4] = "Normal";
                // The k column shows the coverage factor input directly.
                row[5] = (double)kfactor.InputUnit;
                row[6] = this.GetOutput("ExpAbsCVvol").OutputUnit[EnergyPerStandardVolumeUnits.KJperm3] + " " + enunits;
                row[7] = this.GetOutput("ExpRelCVvol").OutputUnit[FactorUnits.PerCent] + " %";

                result.Rows.Add(row);
            }
            else
            {
                enunits = EnumHelper.GetDescription(EnergyPerMassUnits.KJperKg);
                DataRow row = result.NewRow();

                row[0] = "U(CVm)";
                row[1] = "Mass calorific value";
                row[2] = GetOutput("CVmass").OutputUnit[EnergyPerMassUnits.KJperKg] + " " + enunits;
                row[3] = GetOutput("StdAbsCVmass").OutputUnit[EnergyPerMassUnits.KJperKg] + " " + enunits;
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = GetOutput("ExpAbsCVmass").OutputUnit[EnergyPerMassUnits.KJperKg] + " " + enunits;
                row[7] = GetOutput("RelAbsCVmass").OutputUnit[FactorUnits.PerCent] + " %";

                result.Rows.Add(row);
            }

            OutputTable = result;
        }

        /// <summary>
        /// Estimates the slope of the calorific value with respect to one component's percentage,
        /// by central difference on the configured sub-calculation. The step is the component's
        /// standard uncertainty in percent, uncertaintyValue × 100 / PD_Div[index]. For example, an
        /// original value of 0.9, an uncertainty of 0.005 and divisor 2 give diff 0.25, so the
        /// sub-calculation is evaluated at 89.75 and 90.25. If the scaled results are 37.90 and
        /// 38.00, the slope is 0.10 / 0.5 = 0.2.
        /// </summary>
        private double CalculateSensitivity(int index, double uncertaintyValue)
        {
            double partialDiff = 0;

            // Zero or negative uncertainties skip the sub-calculation entirely and give 0.
            if (uncertaintyValue > 0)
            {
                string id = GetSubCalcId(index);
                if (id == null)
                {
                    return 0;
                }

                Calculation calculation;
                // Must mirror the branch order of ConfigureSubCalc, so that the perturbed input
                // belongs to the configured sub-calculation.
                if (aga5Option.BoolValue)
                {
                    calculation = c127;
                }
                else if (astmOption.BoolValue)
                {
                    calculation = c263;
                }
                else if (iso6976Option.BoolValue)
                {
                    calculation = c111;
                }
                else
                {
                    calculation = c103;
                }
                Input inp = calculation.GetInput(id);

                // Captured before the unit switch, so it is multiplied by 100 below to express it
                // in percent.
                double originalValue = inp.Value;
                inp.Units = FactorUnits.PerCent;
                // uncertaintyValue is scaled by 100 to match the percent units just set.
                double diff = uncertaintyValue * 100 / PD_Div[index];
                double upper = originalValue * 100 + diff;
                double lower = originalValue * 100 - diff;

                // The lower point is evaluated first, then the upper. Each result is divided by
                // 1,000,000, which BlockCalculations undoes on elements 0 and 2 of its result.
                inp.Value = lower;
                double lowerValue = GetCalorificValueFromSubCalc() / 1000000;
                inp.Value = upper;
                partialDiff = (GetCalorificValueFromSubCalc() / 1000000 - lowerValue) / (2 * diff);

                // Restoring the value and Decimal units leaves the sub-calculation as
                // ConfigureSubCalc set it, so the next coefficient perturbs from the same base.
                inp.Value = originalValue;
                inp.Units = FactorUnits.Decimal;
            }

            return partialDiff;
        }

        /// <summary>
        /// Maps a component index (0 to 21, in the order of the c outputs) to the input Id of the
        /// sub-calculation selected by Calc. Null means that component has no input there and gives
        /// a coefficient of 0: index 7 for AGA, and 7 and 15 to 19 for ASTM. Any index outside 0 to
        /// 21 returns null in every branch.
        /// </summary>
        private string GetSubCalcId(int index)
        {
            if (aga5Option.BoolValue)
            {
                switch (index)
                {
                    case 0:
                        return "MethaneInput";
                    case 1:
                        return "EthaneInput";
                    case 2:
                        return "PropaneInput";
                    case 3:
                        return "n-ButaneInput";
                    case 4:
                        return "i-ButaneInput";
                    case 5:
                        return "n-PentaneInput";
                    case 6:
                        return "i-PentaneInput";
                    case 7:
                        return null;
                    case 8:
                        return "n-HexaneInput";
                    case 9:
                        return "n-HeptaneInput";
                    case 10:
                        return "n-OctaneInput";
                    case 11:
                        return "n-NonaneInput";
                    case 12:
                        return "n-DecaneInput";
                    case 13:
                        return "NitrogenInput";
                    case 14:
                        return "CarbonDioxideInput";
                    case 15:
                        return "HydrogenInput";
                    case 16:
                        return "WaterInput";
                    case 17:
                        return "HydrogenSulphideInput";
                    case 18:
                        return "HeliumInput";
                    case 19:
                        return "ArgonInput";
                    case 20:
                        return "CarbonMonoxideInput";
                    case 21:
                        return "OxygenInput";
                    default:
                        return null;
                }
            }
            else if (astmOption.BoolValue)
            {
                switch (index)
                {
                    case 0:
                        return "MethaneInput";
                    case 1:
                        return "EthaneInput";
                    case 2:
                        return "PropaneInput";
                    case 3:
                        return "n-ButaneInput";
                    case 4:
                        return "i-ButaneInput";
                    case 5:
                        return "n-PentaneInput";
                    case 6:
                        return "i-PentaneInput";
                    case 7:
                        return null;
                    case 8:
                        return "n-HexaneInput";
                    case 9:
                        return "n-HeptaneInput";
                    case 10:
                        return "n-OctaneInput";
                    case 11:
                        return "n-NonaneInput";
                    case 12:
                        return "n-DecaneInput";
                    case 13:
                        return "NitrogenInput";
                    case 14:
                        return "CarbonDioxideInput";
                    case 15:
                        return null;
                    case 16:
                        return null;
                    case 17:
                        return null;
                    case 18:
                        return null;
                    case 19:
                        return null;
                    case 20:
                        return "CarbonMonoxideInput";
                    case 21:
                        return "OxygenInput";
                    default:
                        return null;
                }
            }
            else if (iso6976Option.BoolValue)
            {
                switch (index)
                {
                    case 0:
                        return "CH4";
                    case 1:
                        return "C2H6";
                    case 2:
                        return "C3H8";
                    case 3:
                        return "C4H10_n";
                    case 4:
                        return "C4H10_iso";
                    case 5:
                        return "C5H12_n";
                    case 6:
                        return "C5H12_iso";
                    case 7:
                        return "C5H12_neo";
                    case 8:
                        return "C6H14_n";
                    case 9:
                        return "C7H16_n";
                    case 10:
                        return "C8H18_n";
                    case 11:
                        return "C9H20_n";
                    case 12:
                        return "C10H22_n";
                    case 13:
                        return "N2";
                    case 14:
                        return "CO2";
                    case 15:
                        return "H2";
                    case 16:
                        return "H2O";
                    case 17:
                        return "H2S";
                    case 18:
                        return "He";
                    case 19:
                        return "Ar";
                    case 20:
                        return "CO";
                    case 21:
                        return "O2";
                    default:
                        return null;
                }
            }
            else
            {
                switch (index)
                {
                    case 0:
                        return "ch4";
                    case 1:
                        return "c2h6";
                    case 2:
                        return "c3h8";
                    case 3:
                        return "c4h10";
                    case 4:
                        return "ic4h10";
                    case 5:
                        return "c5h12";
                    case 6:
                        return "ic5h12";
                    case 7:
                        return "Nc5h12";
                    case 8:
                        return "c6h14";
                    case 9:
                        return "c7h16";
                    case 10:
                        return "c8h18";
                    case 11:
                        return "c9h20";
                    case 12:
                        return "c10h22";
                    case 13:
                        return "n2";
                    case 14:
                        return "co2";
                    case 15:
                        return "h2";
                    case 16:
                        return "h2o";
                    case 17:
                        return "h2s";
                    case 18:
                        return "he";
                    case 19:
                        return "ar";
                    case 20:
                        return "co";
                    case 21:
                        return "o2";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Maps an integer code to 0, 15 or 20: codes 0 to 2 give 0, codes 3 and 6 give 15, and
        /// every other code, negatives included, gives 20. Read against the RefTemp95 labels in
        /// their listed order (0 to 6), the result equals the figure after the slash.
        /// </summary>
        public static double Tb_6976(int refTemp)
        {
            switch (refTemp)
            {
                case 0:
                case 1:
                case 2:
                    return 0;
                case 3:
                case 6:
                    return 15;
                default:
                    return 20;
            }
        }

        /// <summary>
        /// Maps an integer code to a temperature value: 0 gives 273.15, 1 and 4 give 288.15, 2
        /// gives 293.15, 3 gives 298.15, and any other code falls to the default.
        /// </summary>
        public static double Std_T(int stdTemp)
        {
            switch (stdTemp)
            {
                case 0:
                    return 273.15;
                case 1:
                case 4:
                    return 288.15;
                case 2:
                    return 293.15;
                case 3:
                    return 298.15;
                default:
                    return 288.7055555555555;
            }
        }

        /// <summary>
        /// Write-only replacement for the divisors used by UpdateInputTable, BlockCalculations and
        /// CalculateSensitivity. The array reference is stored, so later changes the caller makes
        /// to it are seen. It needs at least 22 entries, and a zero entry makes the divisions that
        /// use it give infinite or NaN results.
        /// </summary>
        public double[] PDDivArray
        {
            set { PD_Div = value; }
        }

    }
}
