/*
 * Converts a gas mass flow rate into a volume, standard-volume, normal-volume or energy flow rate.
 * Option groups, inputs, intermediates and outputs are registered under string keys, and
 * activation rules tie each item to the option choices that need it. Each output lambda calls a
 * density method (Calc_pOutput, Calc_psOutput or Calc_pnOutput). Those methods may read the VCF
 * intermediates, which call GetVCFOutput, which may call Calc_VCF. The only shared state is the
 * option selections and input values held by the base Calculation. Nothing is cached here, so
 * every output re-reads them on each evaluation.
 */
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	/// <summary>
	/// Every item is looked up later by its string key. A key renamed in one Init method must be
	/// renamed in every GetOptionGroup, GetOption, GetInput, GetIntermediate and GetOutput call in
	/// this class, or the lookups will no longer match.
	/// </summary>
	public class C261 : Calculation
	{
		/// <summary>
		/// Public constants let callers read this calculation's identity without creating an
		/// instance; the constructor copies each one into the matching base property.
		/// </summary>
		public const string CalcTitle = "Gas Flowrate Conversion from Qm";
		public const string CalcCRef = "C261";
		/// <summary>
		/// FRef and KRef are null for this calculation, so the base properties receive null.
		/// </summary>
		public const string CalcFRef = null;
		public const string CalcKRef = null;
		public const int CalcRevision = 1;
		public const string CalcLastModified = "15/07/2013";

		public C261() : base()
		{
			Title = CalcTitle;
			CRef = CalcCRef;
			FRef = CalcFRef;
			KRef = CalcKRef;
			Revision = CalcRevision;
			// The en-GB culture reads the text day-first, and passing false for user overrides
			// keeps the parse independent of the machine's regional settings.
			LastModified = DateTime.Parse(C261.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
		}

		protected override void InitOptionGroups()
		{

			// Chooses which flow rate is produced. None of its four options is passed true here;
			// the chosen key decides which branches of GetVCFOutput and InitActivations apply.
			OptionGroup calcOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CalcOptnGp", "Calculate", true);
			calcOptionGroup.AddNamedOption("C_QvOptn", "Volume flow rate", false);
			calcOptionGroup.AddNamedOption("C_QsOptn", "Standard volume flow rate", false);
			calcOptionGroup.AddNamedOption("C_QnOptn", "Normal volume flow rate", false);
			calcOptionGroup.AddNamedOption("C_QeOptn", "Energy flow rate", false);


			// Calorific-value basis for the energy output. Calc_QeOutput takes the mass branch
			// whenever VolBOptn is not selected.
			OptionGroup calValOptnGp = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value", false);
			calValOptnGp.AddNamedOption("VolBOptn", "Volume based", false);
			calValOptnGp.AddNamedOption("MassBOptn", "Mass based", true);

			// With DensityOptn, the density in the target basis is read directly from an input.
			// With VolCorrFacOptn, it is derived from another basis through a volume correction
			// factor.
			OptionGroup methOptnGp = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Density calculation method", false);
			methOptnGp.AddNamedOption("DensityOptn", "Density", true);
			methOptnGp.AddNamedOption("VolCorrFacOptn", "Volume correction factor", false);


			// Decides whether GetVCFOutput computes each factor with Calc_VCF from pressure,
			// temperature and compressibility, or reads the user-entered VCF input.
			OptionGroup vCFOptnGp = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor", false);
			vCFOptnGp.AddNamedOption("UserEntOptn", "User entered", true);
			vCFOptnGp.AddNamedOption("CalcOptn", "Calculated", false);

			// The basis of the density the user supplies when the volume-correction-factor method
			// is used; the density methods convert from this basis to the requested one.
			OptionGroup inputDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "InputDenOptnGp", "Input density", false);
			inputDenOptnGp.AddNamedOption("LineDenOptn", "Line density", true);
			inputDenOptnGp.AddNamedOption("StdDenOptn", "Standard density", false);
			inputDenOptnGp.AddNamedOption("NormDenOptn", "Normal density", false);

			// Built with AddOption rather than AddNamedOption. Its "User" and "RelDen" keys are
			// read by GetStandardDensity and Calc_psOutput to choose between a typed standard
			// density and air density times relative density.
			OptionGroup stdDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
			stdDenOptnGp.AddOption("User", true, true, "User entered");
			stdDenOptnGp.AddOption("RelDen", false, true, "Input as relative density");

		}

		protected override void InitInputs()
		{
			// The mass flow rate is the dividend of the three volume outputs and a factor of the
			// energy output.
			AddInput("Flow rate", "QmInput", "Mass flow rate", 0, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
			AddInput("Density", "pInput", "Density (ρ)", 0, false, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Density", "psInput", "Standard density (ρs)", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddInput("Density", "pnInput", "Normal density (ρn)", 0, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
			// This is the only input with a non-zero default, and it is read only through
			// GetStandardDensity when the relative-density option is chosen.
			AddInput("Density", "pAirInput", "Density of air", 1.225410, false, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Density", "RD", "Relative density", 0, false, new UTScalar(), ScalarUnits.Scalar);
			// These three factors are read only by GetVCFOutput, and only when VCFOptnGp is not on
			// "Calculated".
			AddInput("Volume correction factor", "VCFslInput", "Volume correction factor from standard to line density (VCFsl)", 0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Volume correction factor", "VCFnlInput", "Volume correction factor from normal to line density (VCFnl)", 0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Volume correction factor", "VCFsnInput", "Volume Correction Factor from standard to normal density (VCFsn)", 0, false, new UTScalar(), ScalarUnits.Scalar);
			// Line, base and normal conditions. GetVCFOutput reads all nine values on each call,
			// even those its selected branch does not use.
			AddInput("PTZ", "TInput", "Line temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("PTZ", "PInput", "Line pressure", 0, false, new UTPressure(), PressureUnits.barg);
			AddInput("PTZ", "ZInput", "Line compressibility", 0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("PTZ", "TbInput", "Base temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("PTZ", "PbInput", "Base pressure", 0, false, new UTPressure(), PressureUnits.barg);
			AddInput("PTZ", "ZbInput", "Base compressibilty", 0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("PTZ", "TnInput", "Normal temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("PTZ", "PnInput", "Normal pressure", 0, false, new UTPressure(), PressureUnits.barg);
			AddInput("PTZ", "ZnInput", "Normal compressibilty", 0, false, new UTScalar(), ScalarUnits.Scalar);
			// The volume-based value is divided by standard density in Calc_QeOutput; the
			// mass-based value is multiplied by the mass flow directly.
			AddInput("Calorific value", "CVvolInput", "Real calorific value", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
			AddInput("Calorific value", "CVmassInput", "Calorific value", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

		}

		/// <summary>
		/// This calculation registers no constants.
		/// </summary>
		protected override void InitConstants()
		{
		}

		protected override void InitIntermediates()
		{
			// Indices 0, 1 and 2 select the sl, nl and sn slots of the array built in
			// GetVCFOutput, so this order must match that method.
			AddIntermediate("Intermediates", "slVCFOutput", "VCFsl", () => GetVCFOutput(0), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "nlVCFOutput", "VCFnl", () => GetVCFOutput(1), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "snVCFOutput", "VCFsn", () => GetVCFOutput(2), false, new UTScalar(), ScalarUnits.Scalar);
			// The density intermediates run the same public methods the outputs call, so shown and
			// used values come from one computation path.
			AddIntermediate("Intermediates", "pOutput", "ρ", () => Calc_pOutput(), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "psOutput", "ρs", () => Calc_psOutput(), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "pnOutput", "ρn", () => Calc_pnOutput(), false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
		}

		protected override void InitOutputs()
		{

			// Qv = Qm / ρ, for example 2 / 40 = 0.05. With density left at its default of 0,
			// double division gives infinity or NaN rather than throwing.
			AddOutput("Flowrates", "QvOutput", "Mass to Observed Volume (Qv)", () => ((double) GetInput("QmInput").InputUnit) / Calc_pOutput(), false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
			AddOutput("Flowrates", "QsOutput", "Mass to Standard Volume (Qs)", () => ((double) GetInput("QmInput").InputUnit) / Calc_psOutput(), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
			AddOutput("Flowrates", "QnOutput", "Mass to Normal Volume (Qn)", () => ((double) GetInput("QmInput").InputUnit) / Calc_pnOutput(), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
			// Delegated because the energy result depends on the calorific-value basis.
			AddOutput("Flowrates", "QeOutput", "Mass to Energy (Qe)", () => Calc_QeOutput(), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers);
		}
		/// <summary>
		/// Each Activates call ties a target (group, input, intermediate or output) to this option,
		/// with any further option or list passed as extra conditions. The lookups assume every key
		/// above is already registered.
		/// </summary>
		protected override void InitActivations()
		{
			// For volume flow, the target basis is line density. It is read from pInput under the
			// Density method, or derived through VCFsl or VCFnl depending on which density basis
			// was entered.
			Option c_QvOption = GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn");
			c_QvOption.Activates(GetOptionGroup("MethOptnGp"));

			c_QvOption.Activates(GetInput("pInput"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));

			// The conditions here match the sl branch of GetVCFOutput: volume output, calculated
			// factors and standard input density.
			c_QvOption.Activates(GetIntermediate("slVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			c_QvOption.Activates(GetIntermediate("nlVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			c_QvOption.Activates(GetIntermediate("pOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
			c_QvOption.Activates(GetOutput("QvOutput"));

			// For standard volume flow, the target basis is standard density. The conversions go
			// from line (VCFsl) or normal (VCFsn) density.
			Option c_QsOption = GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn");
			c_QsOption.Activates(GetOptionGroup("MethOptnGp"));

			// Under the Density method, ρs comes from GetStandardDensity, so the user-or-relative
			// choice is exposed.
			c_QsOption.Activates(GetOptionGroup("StdDenOptnGp"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));

			c_QsOption.Activates(GetIntermediate("slVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			c_QsOption.Activates(GetIntermediate("snVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			c_QsOption.Activates(GetIntermediate("psOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
			c_QsOption.Activates(GetOutput("QsOutput"));

			// For normal volume flow, the target basis is normal density. The conversions go from
			// line (VCFnl) or standard (VCFsn) density.
			Option c_QnOption = GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn");
			c_QnOption.Activates(GetOptionGroup("MethOptnGp"));

			c_QnOption.Activates(GetInput("pnInput"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));

			c_QnOption.Activates(GetIntermediate("nlVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			c_QnOption.Activates(GetIntermediate("snVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			c_QnOption.Activates(GetIntermediate("pnOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
			c_QnOption.Activates(GetOutput("QnOutput"));

			// Energy flow needs standard density only for a volume-based calorific value. Every
			// dependent rule below therefore also requires VolBOptn, while mass-based energy needs
			// only CVmassInput.
			Option c_QeOption = GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn");
			c_QeOption.Activates(GetOptionGroup("CalValOptnGp"));
			c_QeOption.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option>(new Option[] { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") }));
			c_QeOption.Activates(GetIntermediate("slVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			c_QeOption.Activates(GetIntermediate("snVCFOutput"), new List<Option>(new Option[] { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			c_QeOption.Activates(GetIntermediate("psOutput"), new List<Option>(new Option[] { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") }));
			c_QeOption.Activates(GetOutput("QeOutput"));

			// The volume-based value brings in the density method, because Calc_QeOutput divides
			// by Calc_psOutput.
			Option volBOption = GetOptionGroup("CalValOptnGp").GetOption("VolBOptn");
			volBOption.Activates(GetOptionGroup("MethOptnGp"));
			volBOption.Activates(GetInput("CVvolInput"));

			GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(GetInput("CVmassInput"));

			// Base conditions are activated for exactly the cases that use the sl or sn factor,
			// both of which pass Tb, Zb and Pb to Calc_VCF: Qv from standard, Qs from line or
			// normal, Qn from standard, and volume-based Qe from line or normal.
			Option calcOptions = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");
			calcOptions.Activates(GetInput("TbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("PbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("ZbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("TbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("PbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("ZbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("TbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("PbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("ZbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("TbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("PbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("ZbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("TbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("PbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("ZbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("TbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("PbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("ZbInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			// Normal conditions are activated for the cases that use the nl or sn factor: Qv, Qs
			// and volume-based Qe from normal density, and Qn from line or standard density.
			calcOptions.Activates(GetInput("TnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("PnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("ZnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("TnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("PnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("ZnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("TnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("PnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("ZnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("TnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("PnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("ZnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("TnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("PnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("ZnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			// Line conditions are activated for the cases that use the sl or nl factor, the only
			// two that pass P, T and Z. The sn factor uses normal conditions in their place.
			calcOptions.Activates(GetInput("TInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("PInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("ZInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			calcOptions.Activates(GetInput("TInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("PInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("ZInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			calcOptions.Activates(GetInput("TInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("PInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("ZInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("TInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("PInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("ZInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("TInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("PInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			calcOptions.Activates(GetInput("ZInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));



			// Each user-entered factor input is activated under the same output-and-basis pairs as
			// the matching branch of GetVCFOutput, so the visible input is the one that method
			// will read.
			Option userEntOption = GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");
			userEntOption.Activates(GetInput("VCFslInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			userEntOption.Activates(GetInput("VCFslInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			userEntOption.Activates(GetInput("VCFsnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			userEntOption.Activates(GetInput("VCFsnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") }));
			userEntOption.Activates(GetInput("VCFnlInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			userEntOption.Activates(GetInput("VCFnlInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));
			userEntOption.Activates(GetInput("VCFsnInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") }));
			userEntOption.Activates(GetInput("VCFslInput"), new List<Option>(new Option[] { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") }));

			Option volCorrFacOption = GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn");
			// The VCF choice group is shown for every output, but for energy only when the
			// calorific value is volume based.
			volCorrFacOption.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"));
			volCorrFacOption.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"));
			volCorrFacOption.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"));
			volCorrFacOption.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"));

			// The input-density basis is tied only to this option, so the Density method never
			// shows it.
			volCorrFacOption.Activates(GetOptionGroup("InputDenOptnGp"));

			GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Activates(GetInput("pInput"));
			GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn").Activates(GetOptionGroup("StdDenOptnGp"));
			GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn").Activates(GetInput("pnInput"));
			// The typed standard density is tied to the "User" option, while the relative-density
			// inputs below replace it when "RelDen" is chosen.
			GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(GetInput("psInput"));

			Option relDenOpt = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
			relDenOpt.Activates(GetInput("pAirInput"));
			relDenOpt.Activates(GetInput("RD"));
			// The derived standard density is also exposed as an intermediate, because
			// Calc_psOutput returns air density times relative density in that case.
			relDenOpt.Activates(GetIntermediate("psOutput"));
		}

		/// <summary>
		/// Builds all three factors and returns the one at index i. A slot is filled only when the
		/// selected output and input basis need that conversion, and every other slot stays 0. An
		/// index outside 0 to 2 throws IndexOutOfRangeException.
		/// </summary>
		private double GetVCFOutput(int i)
		{
			double P = (double)GetInput("PInput").InputUnit;
			double T = (double)GetInput("TInput").InputUnit;
			double Z = (double)GetInput("ZInput").InputUnit;
			double Tb = (double)GetInput("TbInput").InputUnit;
			double Zb = (double)GetInput("ZbInput").InputUnit;
			double Pb = (double)GetInput("PbInput").InputUnit;
			double Tn = (double)GetInput("TnInput").InputUnit;
			double Zn = (double)GetInput("ZnInput").InputUnit;
			double Pn = (double)GetInput("PnInput").InputUnit;

			Option C_QvOption = GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn");
			Option C_QsOption = GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn");
			Option C_QnOption = GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn");
			Option C_QeOption = GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn");

			// This local holds the "Calculated" option of VCFOptnGp. When it is selected, factors
			// come from Calc_VCF; otherwise they come from the VCF inputs.
			Option volCorrFacOption = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");

			Option lineDenInputOption = GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn");
			Option stdDenInputOption = GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn");
			Option normDenInputOption = GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn");

			double[] vCFs = new double[3];
			// Line-to-standard factor (slot 0): needed for Qv from standard density, or for Qs and
			// Qe from line density.
			if ((C_QvOption.BoolValue && stdDenInputOption.BoolValue) || ((C_QsOption.BoolValue || C_QeOption.BoolValue) && lineDenInputOption.BoolValue))
			{

				if (volCorrFacOption.BoolValue)
				{
					// Converts from line to base conditions. For example, P=4, Tb=300, Zb=1, Pb=1,
					// T=300, Z=1 gives 4.
					vCFs[0] = Calc_VCF(P, Tb, Zb, Pb, T, Z);
				}
				else
				{
					vCFs[0] = (double)GetInput("VCFslInput").InputUnit;
				}
			}

			// Line-to-normal factor (slot 1): needed for Qv from normal density, or for Qn from
			// line density.
			if ((C_QvOption.BoolValue && normDenInputOption.BoolValue) || (C_QnOption.BoolValue && lineDenInputOption.BoolValue))
			{

				if (volCorrFacOption.BoolValue)
				{
					vCFs[1] = Calc_VCF(P, Tn, Zn, Pn, T, Z);
				}
				else
				{
					vCFs[1] = (double)GetInput("VCFnlInput").InputUnit;
				}
			}

			// Standard-to-normal factor (slot 2): needed for Qs and Qe from normal density, or for
			// Qn from standard density.
			if (((C_QsOption.BoolValue || C_QeOption.BoolValue) && normDenInputOption.BoolValue) || (C_QnOption.BoolValue && stdDenInputOption.BoolValue))
			{

				if (volCorrFacOption.BoolValue)
				{
					// Normal conditions take the place of line ones here, so the result relates
					// normal density to standard density.
					vCFs[2] = Calc_VCF(Pn, Tb, Zb, Pb, Tn, Zn);
				}
				else
				{
					vCFs[2] = (double)GetInput("VCFsnInput").InputUnit;
				}
			}

			return vCFs[i];
		}

		/// <summary>
		/// Line density (ρ). Under the VCF method with a standard or normal basis, it is that
		/// density times VCFsl or VCFnl. The later check restores the line-density input for the
		/// Density method or a line basis, and that check wins.
		/// </summary>
		public double Calc_pOutput()
		{
			double psInput = GetStandardDensity();
			double pnInput = (double)GetInput("pnInput").InputUnit;
			double pOutput = (double)GetInput("pInput").InputUnit;

			// The line basis is excluded here because in that case the input already is line
			// density.
			if (GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").BoolValue && !GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").BoolValue)
			{
				if (GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn").BoolValue)
				{
					// Example: ρs = 0.8 and VCFsl = 50 give ρ = 40.
					pOutput = psInput * (double)GetIntermediate("slVCFOutput").OutputUnit;
				}
				if (GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn").BoolValue)
				{
					pOutput = pnInput * (double)GetIntermediate("nlVCFOutput").OutputUnit;
				}
			}

			// This runs after the conversions, so it overrides them whenever density is entered
			// directly.
			if (GetOptionGroup("MethOptnGp").GetOption("DensityOptn").BoolValue || GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").BoolValue)
			{
				pOutput = (double)GetInput("pInput").InputUnit;
			}

			return pOutput;
		}

		/// <summary>
		/// Standard density (ρs). It starts from GetStandardDensity, divides line or normal density
		/// by VCFsl or VCFsn under the VCF method, and lets the relative-density option override at
		/// the end.
		/// </summary>
		public double Calc_psOutput()
		{
			double pInput = (double)GetInput("pInput").InputUnit;
			double psOutput = GetStandardDensity();
			double pnInput = (double)GetInput("pnInput").InputUnit;


			if (GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").BoolValue && !GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn").BoolValue)
			{
				if (GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").BoolValue)
				{
					// Division by the factor undoes the multiplication in Calc_pOutput: ρ = 40 and
					// VCFsl = 50 give 0.8. A factor of 0 yields infinity or NaN.
					psOutput = pInput / (double)GetIntermediate("slVCFOutput").OutputUnit;
				}
				if (GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn").BoolValue)
				{
					psOutput = pnInput / (double)GetIntermediate("snVCFOutput").OutputUnit;
				}
			}

			// The group's IsActive state is checked as well as the option, so a stale RelDen
			// selection in a hidden group does not replace the converted value.
			if (GetOptionGroup("StdDenOptnGp").GetOption("RelDen").BoolValue && GetOptionGroup("StdDenOptnGp").IsActive)
			{
				psOutput = GetStandardDensity();
			}

			return psOutput;
		}

		/// <summary>
		/// Normal density (ρn). It defaults to the normal-density input, divides line density by
		/// VCFnl or multiplies standard density by VCFsn under the VCF method, and returns to the
		/// input for the Density method or a normal basis.
		/// </summary>
		public double Calc_pnOutput()
		{
			double pInput = (double)GetInput("pInput").InputUnit;
			double pnInput = (double)GetInput("pnInput").InputUnit;
			double psInput = GetStandardDensity();
			double pnOutput = pnInput;


			// The normal basis is excluded because the input is then already in the target basis.
			if (GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").BoolValue && !GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn").BoolValue)
			{
				if (GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").BoolValue)
				{
					pnOutput = pInput / (double)GetIntermediate("nlVCFOutput").OutputUnit;
				}
				if (GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn").BoolValue)
				{
					pnOutput = psInput * (double)GetIntermediate("snVCFOutput").OutputUnit;
				}
			}

			if (GetOptionGroup("MethOptnGp").GetOption("DensityOptn").BoolValue || GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn").BoolValue)
			{
				pnOutput = (double)GetInput("pnInput").InputUnit;
			}

			return pnOutput;
		}

		/// <summary>
		/// Energy flow. The volume-based branch turns mass into standard volume before applying the
		/// calorific value. For example, Qm = 2, CVvol = 40 and ρs = 0.8 give 100; the mass branch
		/// with CVmass = 50 gives the same 100.
		/// </summary>
		public double Calc_QeOutput()
		{
			double QeOutput;
			if (GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
			{
				QeOutput = (double)GetInput("QmInput").InputUnit * (double)GetInput("CVvolInput").InputUnit / Calc_psOutput();
			}
			else
			{
				QeOutput = (double)GetInput("QmInput").InputUnit * (double)GetInput("CVmassInput").InputUnit;
			}
			return QeOutput;
		}

		/// <summary>
		/// Standard density as the user defined it, without volume-correction conversion. It is
		/// read as the starting or fallback value by all three density methods.
		/// </summary>
		private double GetStandardDensity()
		{
			double psOutput;
			// Both the option and the group's active state must hold. Otherwise the typed standard
			// density is used, even if RelDen was left selected.
			if (GetOptionGroup("StdDenOptnGp").GetOption("RelDen").BoolValue && GetOptionGroup("StdDenOptnGp").IsActive)
			{
				double pAir = (double)GetInput("pAirInput").InputUnit;
				double relDen = (double)GetInput("RD").InputUnit;

				// Example: the default air density 1.225410 times a relative density of 0.6 gives
				// 0.735246.
				psOutput = pAir * relDen;
			}
			else
			{
				psOutput = (double)GetInput("psInput").InputUnit;
			}
			return psOutput;
		}


		/// <summary>
		/// Ratio used by every calculated factor: P·Tj·Zj / (Pj·T·Z). With Pj, T or Z equal to 0,
		/// double division gives infinity or NaN rather than an exception.
		/// </summary>
		public static double Calc_VCF(double P, double Tj, double Zj, double Pj, double T, double Z)
		{
			return P * Tj * Zj / (Pj * T * Z);
		}
	}
}
