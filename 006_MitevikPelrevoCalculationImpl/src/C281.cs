/*
 * Computes venturi flow results by handing the work to five sub-calculation objects. c271 solves
 * for mass flow, c274 for throat diameter and c273 for differential pressure, while c261 and c262
 * turn mass flow into gas or liquid volume, energy and density results. The Init methods register
 * option groups, inputs, intermediates, outputs and activation links. Each intermediate and output
 * is a function that first copies the current option selections and input values into its
 * sub-calculation through a Configure method, then reads that sub-calculation's result. The
 * SolveFor selection decides which of c271, c273 and c274 gets configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

/// <summary>
/// Implementation of calculation C281
/// </summary>

namespace Mitevik.Pelrevo.Calculation.Impl
{

	/// <summary>
	/// <para>This template file generates the Main calculation for M281 i.e. ISO 5167 Venturi Calculations.</para>
	/// <para>It is implicitly associated with K216_ISO_Venturi_Calc_Calc$, K216_ISO_Venturi_Calc_Link$, Rev 31, 05/11/2013.</para>
	/// <para>based on revision 1.0.6 of the template.</para>
	/// </summary>
	public class C281: Calculation
	{

#region Identification

		/// <summary>
		/// The constructor copies these identification values onto the base-class properties.
		/// Because CalcFRef is null, FRef is also set to null.
		/// </summary>
		public const string CalcTitle = "ISO 5167 Venturi Calculations";
		public const string CalcCRef = "C281";
		public const string CalcFRef = null;
		public const string CalcKRef = "K216";
		public const int CalcRevision = 1;
		/// <summary>
		/// The constructor parses this string with the en-GB culture, which reads it day first,
		/// then month, then year. Changing its order or format changes the parsed LastModified
		/// value, or makes DateTime.Parse throw FormatException.
		/// </summary>
		public const string CalcLastModified = "05/11/2013";

		/// <summary>
		/// Each sub-calculation has one instance that lives as long as this object and is reused on
		/// every read. ConfigureMainSubCalc, ConfigureC261 and ConfigureC262 overwrite its options
		/// and inputs before each read, and anything those methods do not write keeps the value it
		/// last held. GetC261DensityIntermediate and GetParticularC262Output build throwaway C261
		/// and C262 instances instead, so they never change these shared ones.
		/// </summary>
		private C261 c261 = new C261();
		private C262 c262 = new C262();
		private C271 c271 = new C271();
		private C273 c273 = new C273();
		private C274 c274 = new C274();

		/// <summary>
		/// Sets the base identification properties from the constants above. The base constructor
		/// runs before this body, as C# requires.
		/// </summary>
		public C281() : base()
		{
			this.Title = CalcTitle;
			this.CRef = CalcCRef;
			this.FRef = CalcFRef;
			this.KRef = CalcKRef;
			this.Revision = CalcRevision;
			// Passing false to CultureInfo turns off user overrides, so regional settings
			// customised on the machine cannot change how the string is parsed.
			this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
		}

#endregion

		/// <summary>
		/// Registers every option group the calculation offers. Group and option ids are the keys
		/// used everywhere else. The Configure methods take the selected option of a group here and
		/// set the option with the same Id in the same-named group of a sub-calculation, so an id
		/// renamed here must also exist there. Radio groups are read by taking their first selected
		/// option. CalcFor and VapPress are MultipleOption groups, so their flags are copied one at
		/// a time.
		/// </summary>
		protected override void InitOptionGroups()
		{
			// SolveFor chooses the solving path: Flow uses c271, Throat uses c274, and Differ uses
			// c273. ConfigureMainSubCalc, BetaRatioWaring and ReynoldsNumberWarning test Flow
			// first, then Throat, and treat anything else as Differ.
			OptionGroup optgrpC281SolveFor = AddOptionGroup(OptionGroupType.Radio, "SolveFor", "Solve for", true);
			optgrpC281SolveFor.AddOption ("Flow", true, true, "Flow rate");
			optgrpC281SolveFor.AddOption ("Throat", false, true, "Throat diameter");
			optgrpC281SolveFor.AddOption ("Differ", false, true, "Differential pressure");

			// The Gas/Liquid choice drives most of the activations. Gas volume and energy results
			// come from c261 outputs and liquid ones from c262 outputs. Both options share one
			// PropertyChanged handler, so toggling either one renames the density items.
			OptionGroup o_flOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);

			Option o_flOptnGp_GasOption = o_flOptnGp.AddOption ("GasOptn", true, true, "Gas");
			o_flOptnGp_GasOption.PropertyChanged += this.FluidOption_PropertyChanged;
			Option o_flOptnGp_LiquidOption = o_flOptnGp.AddOption ("LiquidOptn", false, true, "Liquid");
			o_flOptnGp_LiquidOption.PropertyChanged += this.FluidOption_PropertyChanged;

			// The selected standard version is copied by Id to whichever of c271, c273 and c274 is
			// solving. In the activations, 2003Optn adds the Joule-Thomson group and the T3, Z1
			// and Z3 inputs for downstream density. 1991Optn adds the isentropic exponent when the
			// downstream temperature is used.
			OptionGroup o_StdOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_StdOptnGp", "Standard version", true);
			o_StdOptnGp.AddNamedOption ("1991Optn", "1991", true);
			o_StdOptnGp.AddNamedOption ("2003Optn", "2003", false);

			// Chooses how the discharge coefficient is found. UserEntOptn exposes CdInput.
			// ReynoldOptn exposes the calibration point count and tables. The four named designs
			// each have their own pipe diameter, beta and Reynolds number ranges in the warning
			// methods. Every option except UserEntOptn also activates the viscosity input and the
			// Reynolds number intermediates.
			OptionGroup o_v_CdOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient", true);
			o_v_CdOptnGp.AddNamedOption ("UserEntOptn", "User entered", true);
			o_v_CdOptnGp.AddNamedOption ("ReynoldOptn", "Variable with Reynold's number", false);
			o_v_CdOptnGp.AddNamedOption ("as_castOptn", "Clasical venturi with 'as cast' convergent section", false);
			o_v_CdOptnGp.AddNamedOption ("rough-weldedOptn", "Clasical venturi with rough-welded convergent section", false);
			o_v_CdOptnGp.AddNamedOption ("machinedOptn", "Clasical venturi with a machined convergent section", false);
			o_v_CdOptnGp.AddNamedOption ("nozzleOptn", "Venturi nozzle", false);

			// An Integer group with one option, nOptn, whose value (default 5) is labelled as the
			// number of data points. ConfigureMainSubCalc copies Options[0].Value, which depends
			// on nOptn staying the first option of this group.
			OptionGroup DisCoeffValOptnGp = AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false);
			DisCoeffValOptnGp.AddNamedOption ("nOptn", "No. of data points", 5);

			OptionGroup Ex_cnOptnGp = AddOptionGroup(OptionGroupType.Radio, "Ex_cnOptnGp", "Exit cone angle", false);
			Ex_cnOptnGp.AddNamedOption ("Optn_7", "7°", true);
			Ex_cnOptnGp.AddNamedOption ("Optn_15", "15°", false);

			// Lists the flow bases wanted when solving for flow. Each flag is copied into c261's
			// CalcOptnGp (the volume and energy flags) and into c262's Calculate group. Mass in
			// air is added with a false flag, is activated by the Mass option for a liquid, and is
			// worked out here by Qm_air rather than taken from a sub-calculation.
			OptionGroup CalcFor = AddOptionGroup(OptionGroupType.MultipleOption, "CalcFor", "Calculate for", false);
			CalcFor.AddOption ("Mass", true, true);
			CalcFor.AddOption ("Observed", false, true, "Observed volume");
			CalcFor.AddOption ("Standard", false, true, "Standard volume");
			CalcFor.AddOption ("Normal", false, true, "Normal volume");
			CalcFor.AddOption ("Energy", false, true);
			CalcFor.AddOption ("Mass in air", false, false);

			// The expansibility, temperature, Joule-Thomson and density groups are linked to
			// GasOptn in the activations. ConfigureMainSubCalc copies the selected option of
			// whichever of these groups its sub-calculation takes, whether or not the group is
			// currently active.
			OptionGroup o_EOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor", false);
			o_EOptnGp.AddNamedOption ("UserEntOptn", "User entered", false);
			o_EOptnGp.AddNamedOption ("CalcOptn", "Calculated", true);

			// Choosing DownstrmOptn activates T3Input. For gas it also makes ConfigureC261 and
			// GetC261DensityIntermediate pass the C271T1 intermediate, instead of T1Input, as the
			// temperature for c261.
			OptionGroup o_TempOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature", false);
			o_TempOptnGp.AddNamedOption ("UpstrmOptn", "Upstream (T1)", true);
			o_TempOptnGp.AddNamedOption ("DownstrmOptn", "Downstream (T3)", false);

			OptionGroup o_JTOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule-Thomson coefficient", false);
			o_JTOptnGp.AddNamedOption ("UserEntOptn", "User entered", true);
			o_JTOptnGp.AddNamedOption ("CalcOptn", "Calculated", false);

			// Sets where c261's density comes from. UpstrmOptn passes the user's rhoInput as
			// c261's pInput. DownstrmOptn passes the C271rho intermediate instead and also
			// activates rhoDInput.
			OptionGroup o_DenOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density", false);
			o_DenOptnGp.AddNamedOption ("UpstrmOptn", "Upstream (P1)", true);
			o_DenOptnGp.AddNamedOption ("DownstrmOptn", "Downstream (P2)", false);

			// Sets the calorific value basis. VolBOptn activates CVvolInput and MassBOptn
			// activates CVmassInput. c262 names these options Vol and Mass, so ConfigureC262 maps
			// the choice explicitly. c261 receives it by Id.
			OptionGroup CalValOptnGp = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value", false);
			CalValOptnGp.AddNamedOption ("VolBOptn", "Volume based", false);
			CalValOptnGp.AddNamedOption ("MassBOptn", "Mass based", true);

			// Sets the method for gas standard and normal volumes. ConfigureC261 forces
			// DensityOptn when Observed is the only volume basis requested, so the choice here
			// matters only in the other cases.
			OptionGroup MethOptnGp = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Method", false);
			MethOptnGp.AddNamedOption ("DensityOptn", "Density", true);
			MethOptnGp.AddNamedOption ("VolCorrFacOptn", "Volume correction factor", false);

			// Chooses whether the gas volume correction factors are entered in VCFslInput and
			// VCFnlInput or calculated by c261 from the base or normal P, T and Z inputs. The
			// choice is copied to c261 by Id.
			OptionGroup VCFOptnGp = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor", false);
			VCFOptnGp.AddNamedOption ("UserEntOptn", "User entered", true);
			VCFOptnGp.AddNamedOption ("CalcOptn", "Calculated", false);

			// Sets the gas standard density source copied to c261. RelDen exposes the density of
			// air, the RD input and the C261psOutput intermediate. User exposes StandardDen.
			OptionGroup StdDenOptnGp = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
			StdDenOptnGp.AddOption ("User", true, true, "User entered");
			StdDenOptnGp.AddOption ("RelDen", false, true, "Input as relative density");

			// The flow basis the user supplies when solving for throat or differential pressure.
			// Mass sends the Mass input straight to the sub-calculation's qmInput. Observed,
			// Standard and Normal make GetParticularC262Output convert that flow to mass with a
			// throwaway C262.
			OptionGroup From = AddOptionGroup(OptionGroupType.Radio, "From", "Calculate from", false);
			From.AddOption ("Mass", true, true);
			From.AddOption ("Observed", false, true, "Observed volume");
			From.AddOption ("Standard", false, true, "Standard volume");
			From.AddOption ("Normal", false, true, "Normal volume");

			//Selection lists used by liquids and custom methods
			OptionGroup LineDen = AddOptionGroup(OptionGroupType.Radio, "LineDen", "Line density", false);
			// Chooses the liquid line density. With User, rhoInput is used. With Calculated,
			// ConfigureMainSubCalc takes C262Density from a throwaway C262 for Mass, Observed or
			// Standard. For gas, ConfigureC262 and GetParticularC262Output set c262's LineDen to
			// User no matter what is selected here.
			LineDen.AddOption ("User", true, true, "User entered");
			LineDen.AddOption ("Calculated", false, true);

			// Besides going to c262, this selection is what StdDensityForAir reads for the
			// mass-in-air output. Calculated uses the C262StdDensity intermediate, and User uses
			// the StandardDen input.
			OptionGroup StdDen = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard density", false);
			StdDen.AddOption ("User", true, true, "User entered");
			StdDen.AddOption ("Calculated", false, true);

			// Chooses the liquid density calculation method, copied to c262 by Id. Each method
			// activates its own sub-groups in InitActivations. The three user-entered methods
			// instead expose the VCF input, the CTL and CPL inputs, or SG.
			OptionGroup DenCal = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density calculation", false);
			DenCal.AddOption ("IP", true, true, "IP Paper II");
			DenCal.AddOption ("IPTab54", false, true, "IP Paper II/Table 54");
			DenCal.AddOption ("APITab54", false, true, "API 1984-86/Table 54");
			DenCal.AddOption ("APIDenRef84", false, true, "API Density Referral 1980-86");
			DenCal.AddOption ("APIDenRef04", false, true, "API Density Referral 2004");
			DenCal.AddOption ("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
			DenCal.AddOption ("UserVCF", false, true, "User entered VCF");
			DenCal.AddOption ("UserCtlCpl", false, true, "User entered Ctl and Cpl");
			DenCal.AddOption ("UserRD", false, true, "User entered specific gravity");

			// VapPress2 and Precision2 are activated by APIGPA. VapPress and Precision are
			// activated by IP, IPTab54, APITab54 and APIDenRef84. ConfigureC262 copies both pairs
			// whichever method is selected.
			OptionGroup VapPress2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure", false);
			VapPress2.AddOption ("Include", true, true, "User entered");
			VapPress2.AddOption ("Calculated", false, true, "Calculated using TP-15");

			OptionGroup Precision2 = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision", false);
			Precision2.AddOption ("FullPrec", true, true, "Full precision");
			Precision2.AddOption ("FullRound", false, true, "Full rounding");
			Precision2.AddOption ("InputsOnly", false, true, "Rounding of inputs");

			OptionGroup VapPress = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour pressure", false);
			VapPress.AddOption ("VapPress", false, true, "Include");

			// This overload is called without a display label.
			OptionGroup Precision = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
			Precision.AddOption ("Rounding", true, true);
			Precision.AddOption ("Full", false, true);

			// ComGroup and StdTemp2 are activated by APIDenRef04. ProdGroup, StdTemp, DenRange and
			// Units are activated by the older IP and API methods. ProdGroup Other exposes K0 to
			// K2, and ComGroup User exposes the thermal expansion coefficient input.
			OptionGroup ComGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity group", false);
			ComGroup.AddOption ("Crude", true, true, "Crude Oil");
			ComGroup.AddOption ("Fuel", false, true, "Fuel Oils");
			ComGroup.AddOption ("Jet", false, true, "Jet Fuels");
			ComGroup.AddOption ("Trans", false, true, "Transition Zone");
			ComGroup.AddOption ("Gas", false, true, "Gasolines");
			ComGroup.AddOption ("Lube", false, true, "Lubricating Oil");
			ComGroup.AddOption ("User", false, true, "User entered");

			OptionGroup ProdGroup = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product group", false);
			ProdGroup.AddOption ("Crude", true, true, "Crude Oil");
			ProdGroup.AddOption ("Gas", false, true, "Gasoline Napthenes");
			ProdGroup.AddOption ("JetNap", false, true, "Jet Fuel Napthenes");
			ProdGroup.AddOption ("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
			ProdGroup.AddOption ("Diesel", false, true, "Diesel and heating oil");
			ProdGroup.AddOption ("Lube", false, true, "Lubricating oil");
			ProdGroup.AddOption ("Other", false, true);

			OptionGroup StdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature", false);
			StdTemp.AddOption ("15C", true, true, "15°C");
			StdTemp.AddOption ("60F", false, true, "60°F");

			OptionGroup StdTemp2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard temperature", false);
			StdTemp2.AddOption ("15C", true, true, "15°C");
			StdTemp2.AddOption ("20C", false, true, "20°C");
			StdTemp2.AddOption ("60F", false, true, "60°F");

			OptionGroup DenRange = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density range", false);
			DenRange.AddOption ("Auto", true, true);
			DenRange.AddOption ("350", false, true, "350 to 637 kg/m³");
			DenRange.AddOption ("637", false, true, "637 to 1074 kg/m³");

			OptionGroup Units = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", false);
			Units.AddOption("Metric", true);
			Units.AddOption("US Customary", false);
		}

		/// <summary>
		/// Renames rhoInput and C262Density to Upstream density when gas is selected, and to Liquid
		/// density otherwise. It ignores the sender and the property name and reads GasOptn
		/// directly, so an event from either option, for any property, gives the same result. Both
		/// items are looked up by id, so they must already be registered when the first event is
		/// raised.
		/// </summary>
		private void FluidOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Input rhoInput = GetInput("rhoInput");
			Output C262Density = GetIntermediate("C262Density");
			if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
			{
				rhoInput.Name = "Upstream density";
				C262Density.Name = "Upstream density";
			}
			else
			{
				rhoInput.Name = "Liquid density";
				C262Density.Name = "Liquid density";
			}
		}

		/// <summary>
		/// Registers the inputs with ids, display names, defaults and units. The Configure methods
		/// read these ids through InputUnit and write the values into the sub-calculations, so an
		/// id renamed here must also be renamed there. Overloads that repeat the section name and
		/// end with a method group take one of the warning methods below; each returns an empty
		/// string when there is nothing to report.
		/// </summary>
		protected override void InitInputs()
		{
			//Inputs on INPUTS sheet section Pipe Data
			AddInput("Pipe data", "Pipe data", "DuInput", "Pipe diameter", 0.0, true, new UTLength(), LengthUnits.m, this.PipeDiameterWarning);
			AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient", 0.0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			// The calibration and process temperatures default to 20 and the density of air has
			// its own default. Every other input defaults to 0. A 0 left in place is passed on
			// unchanged, and for example Qm_air divides by a StandardDen of 0.
			AddInput("Pipe data", "TDcInput", "Pipe calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);

			//Inputs on INPUTS sheet section Flow Element Data
			AddInput("Flow element data", "Flow element data", "duInput", "Venturi throat diameter", 0.0, false, new UTLength(), LengthUnits.m, ThroatDiameterWarning);
			AddInput("Flow element data", "alphadInput", "Venturi temperature coefficient", 0.0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			AddInput("Flow element data", "TdcInput", "Venturi calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);

			//Inputs on INPUTS sheet section Process Data
			AddInput("Process data", "u1Input", "Dynamic viscosity", 0.0, false, new UTViscosity(), ViscosityUnits.Pas);
			// For Flow and Throat this is the measured differential. The Differ activations never
			// link it and ConfigureMainSubCalc never passes it to c273, whose deltap output takes
			// its place.
			AddInput("Process data", "deltaPInput", "Differential pressure", 0.0, false, new UTPressure(), PressureUnits.kPa);
			AddInput("Process data", "T1Input", "Upstream temperature", 20.0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Process data", "Process data", "T3Input", "Downstream temperature", 20.0, false, new UTTemperature(), TemperatureUnits.Celcius, DownstreamTempWarning);
			AddInput("Process data", "uJTInput", "Joule thomson coefficient", 0.0, false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperMPa);
			AddInput("Process data", "EqPress", "Vapour pressure", 0.0, false, new UTPressure(), PressureUnits.Pa);
			AddInput("Process data", "Process data", "P1Input", "Upstream pressure", 0.0, false, new UTPressure(), PressureUnits.kPaGauge, LinePressureWarning);
			// Holds the gas upstream density and the liquid line density.
			// FluidOption_PropertyChanged renames it when the fluid changes, ConfigureC262 passes
			// it as c262's LineDen, and ConfigureC261 passes it as pInput when upstream density is
			// selected.
			AddInput("Process data", "rhoInput", "Upstream density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Process data", "StandardDen", "Standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddInput("Process data", "NormDen", "Normal density", 0.0, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
			AddInput("Process data", "rhoDInput", "Downstream density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
			// c261 receives this value through pAirInput. StdDenOptnGp RelDen activates it,
			// together with RD.
			AddInput("Process data", "pAirInput", "Density of air", 1.22541, false, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Process data", "RD", "Relative density", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Process data", "E1Input", "Expansibility factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Process data", "kInput", "Isentropic exponent", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Process data", "Z1Input", "Upstream compressibility", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Process data", "Z3Input", "Downstream compressibility", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Process data", "Thermal", "Thermal expansion coefficient", 0.0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);

			//Inputs on INPUTS sheet section Flow Rate
			AddInput("Process data", "Mass","Mass flow rate",0.0, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			// These flow inputs share their ids with the From options (Mass, Observed, Standard
			// and Normal), and each From option activates the input with its own id. Mass is also
			// the mass flow for c261 and c262 whenever SolveFor is not Flow.
			AddInput("Process data", "Observed","Observed volume flow rate",0.0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
			AddInput("Process data", "Standard","Standard volume flow rate",0.0, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
			AddInput("Process data", "Normal","Normal volume flow rate",0.0, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);

			//Inputs on INPUTS sheet section Corrections
			AddInput("Corrections", "VCF", "Volume correction factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			// ConfigureC261 and GetC261DensityIntermediate copy the three VCF inputs one-to-one
			// onto c261 inputs with the same ids.
			AddInput("Corrections", "VCFslInput", "Volume correction factor from standard to line density", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Corrections", "VCFnlInput", "Volume correction factor from normal to line density", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Corrections", "VCFsnInput", "Volume correction factor from standard to normal density", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Corrections", "CTL", "Temperature correction factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Corrections", "CPL", "Pressure correction factor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

			//Inputs on INPUTS sheet section PTZ states
			AddInput("PTZ", "TbInput", "Base temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
			// c261 uses the base and normal P, T and Z when it calculates the VCF. VCFOptnGp
			// CalcOptn activates the base set for Observed, Standard or volume-based Energy, and
			// the normal set for Normal.
			AddInput("PTZ", "PbInput", "Base pressure", 0.0, false, new UTPressure(), PressureUnits.kPaGauge);
			AddInput("PTZ", "ZbInput", "Base compressibilty", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("PTZ", "TnInput", "Normal temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("PTZ", "PnInput", "Normal pressure", 0.0, false, new UTPressure(), PressureUnits.kPaGauge);
			AddInput("PTZ", "ZnInput", "Normal compressibilty", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

			//Inputs on INPUTS sheet section Calorific value
			AddInput("Calorific value", "CVvolInput", "Real calorific value", 0.0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
			AddInput("Calorific value", "CVmassInput", "Calorific value", 0.0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

			//Inputs on INPUTS sheet section Inputs
			AddInput("Inputs", "K0", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "SG", "Specific gravity", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

			//Discharge coefficient and calibration inputs
			AddInput("Discharge coefficient", "CdInput", "Discharge coefficient", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			// RInput and CInput each hold several values. Their Multiples are handed whole to the
			// solving sub-calculation, along with the nOptn value from DisCoeffValOptnGp.
			AddInput("Certified Reynold's number", "RInput", "Certified reynold's number", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			GetInput("RInput").UseIndexForMultipleName = true;
			AddInput("Certified discharge coefficient", "CInput", "Certified discharge coefficient", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			GetInput("CInput").UseIndexForMultipleName = true;

			//AllInputsToIS
			c261.AllInputsToSiUnit();
			// Switches the inputs of each shared sub-calculation to SI units once, during set-up.
			// The Configure methods then write plain doubles into those inputs' Value, so the
			// values they read through InputUnit must match what the sub-calculations expect. The
			// throwaway C261 and C262 instances make the same call before anything is written to
			// them.
			c262.AllInputsToSiUnit();
			c271.AllInputsToSiUnit();
			c273.AllInputsToSiUnit();
			c274.AllInputsToSiUnit();
		}


		/// <summary>
		/// No constants are registered for this calculation.
		/// </summary>
		protected override void InitConstants()
		{
		}

		/// <summary>
		/// Registers each displayed intermediate as a function that forwards to a sub-calculation.
		/// The GetC2xxIntermediate wrapper reconfigures that sub-calculation and returns its
		/// intermediate with the inner id; for example, C271Beta reads c271's Beta. The C271, C274
		/// and C273 items are linked in InitActivations only to Flow, Throat and Differ, matching
		/// the single instance ConfigureMainSubCalc configures.
		/// </summary>
		protected override void InitIntermediates()
		{
			//*******Intermediates needed for main calculation*******

			AddIntermediate("Intermediates", "C271T1", "Upstream temperature",() => this.GetC271Intermediate("T1"), false, new UTTemperature(), TemperatureUnits.Kelvin);
			AddIntermediate("Intermediates", "C271d", "Corrected throat diameter", () => {return GetC271Intermediate("d");}, false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C271D", "Corrected pipe diameter", () => {return GetC271Intermediate("D");}, false, new UTLength(), LengthUnits.m);
			// All three beta intermediates share BetaRatioWaring. That method reads the beta of
			// the path SolveFor selects, not necessarily the item it is attached to.
			AddIntermediate("Intermediates", "Intermediates", "C271Beta", "Beta ratio", () => {return GetC271Intermediate("Beta"); }, false, new UTScalar(), ScalarUnits.Scalar, this.BetaRatioWaring);
			AddIntermediate("Intermediates", "C271deltaW", "Pressure loss", () => {return GetC271Intermediate("deltaW"); }, false, new UTPressure(), PressureUnits.Pa);
			AddIntermediate("Intermediates", "C271uJT", "Joule-Thomson coefficient", () => {return GetC271Intermediate("uJT"); }, false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperMPa);
			AddIntermediate("Intermediates", "C271d-Upstream", "Corrected throat diameter", () => {return GetC271Intermediate("d-Upstream"); }, false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "Intermediates", "C271E1", "Expansibility factor", () => { return GetC271Intermediate("E1");}, false, new UTScalar(), ScalarUnits.Scalar, ExpansibilityWarning);
			AddIntermediate("Intermediates", "C271rho", "Density", () => {return GetC271Intermediate("rho"); }, false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C271Cd", "Discharge coefficient", () => { return GetC271Intermediate("Cd"); }, false, new UTScalar(), ScalarUnits.Scalar);
			// The three Reynolds number intermediates share ReynoldsNumberWarning, which also
			// chooses its value by SolveFor.
			AddIntermediate("Intermediates", "Intermediates", "C271ReD", "Reynold's number", () => {return GetC271Intermediate("ReD"); }, false, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
			// c273 and c274 use different inner ids for the same quantities: d-throat versus
			// d-venturi, B versus beta, and Re versus c271's ReD. Each function names the id its
			// own sub-calculation uses.
			AddIntermediate("Intermediates", "C273d-throat", "Corrected throat diameter", () => { return GetC273Intermediate("d-throat");}, false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C273D", "Corrected pipe diameter", () => {return GetC273Intermediate("D"); }, false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C273Cd", "Discharge coefficient", () => { return GetC273Intermediate("Cd"); }, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "Intermediates", "C273Re", "Reynold's number", () => {return GetC273Intermediate("Re"); }, false, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
			AddIntermediate("Intermediates", "Intermediates", "C273B", "Beta ratio", () => { return GetC273Intermediate("B"); }, false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWaring);
			AddIntermediate("Intermediates", "C274D", "Pipe diameter at operating temperature", () => {return GetC274Intermediate("D"); }, false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C274d-venturi", "Venturi throat at operating temperature", () => {return GetC274Intermediate("d-venturi");}, false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "Intermediates", "C274beta", "Beta ratio", () => { return GetC274Intermediate("beta"); }, false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWaring);
			AddIntermediate("Intermediates", "C274Cd", "Discharge coefficient", () => { return GetC274Intermediate("Cd"); }, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "Intermediates", "C274E1", "Expansibility factor", () => {return GetC274Intermediate("E1"); }, false, new UTScalar(), ScalarUnits.Scalar, ExpansibilityWarning);
			AddIntermediate("Intermediates", "Intermediates", "C274Re", "Reynold's number", () => {return GetC274Intermediate("Re"); }, false, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
			AddIntermediate("Intermediates", "C274deltaW", "Permanent pressure loss", () => { return GetC274Intermediate("deltaW"); }, false, new UTPressure(), PressureUnits.Pa);

			//*******Intermediates needed for pressure loss calculation*******

			AddIntermediate("Intermediates", "C261slVCFOutput", "Volume correction factor from standard to line density",() => GetC261Intermediate("slVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
			// These read c261 and c262 through ConfigureC261 and ConfigureC262. When solving for
			// flow, those methods read this calculation's C271qm output as the mass flow.
			AddIntermediate("Intermediates", "C261nlVCFOutput", "Volume correction factor from normal to line density",() => GetC261Intermediate("nlVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "C261snVCFOutput", "Volume correction factor from standard to normal density", () => GetC261Intermediate("snVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "C261pOutput", "Density", () => GetC261Intermediate("pOutput"), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C261psOutput", "Standard density", ()=> GetC261Intermediate("psOutput"), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C261pnOutput", "Normal density", () => GetC261Intermediate("pnOutput"), false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
			// Displayed as Line density at first. FluidOption_PropertyChanged renames it together
			// with rhoInput.
			AddIntermediate("Intermediates", "C262Density", "Line density", () => GetC262Intermediate("C262Density"), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C262StdDensity", "Standard density", ()=> GetC262Intermediate("C262StdDensity"), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
		}

		/// <summary>
		/// Registers the results. C271qm, C273deltap and C274duV answer the Flow, Differ and Throat
		/// paths. The C261 outputs are the gas volume and energy flows and the C262 outputs the
		/// liquid ones, each linked to a CalcFor option and a fluid. C262Mass is the mass converted
		/// from a volume basis when not solving for flow. Qm_air is computed by this class.
		/// </summary>
		protected override void InitOutputs()
		{
			// When solving for flow, C271qm is also the QmInput passed to c261 and the Mass input
			// passed to c262, both in the Configure methods and in GetParticularC262Output.
			AddOutput("Flow rate", "C271qm", "Mass", () => GetC271Output("qm"), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			AddOutput("Outputs", "C273deltap", "Differential pressure", () => GetC273Output("deltap"), false, new UTPressure(), PressureUnits.Pa);
			AddOutput("Outputs", "C274duV", "Throat diameter", () => GetC274Output("duV"), false, new UTLength(), LengthUnits.m);
			
			AddOutput("Flow rate", "C261QvOutput", "Observed volume", () => GetC261Output("QvOutput"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
			AddOutput("Flow rate", "C261QsOutput", "Standard volume", () => GetC261Output("QsOutput"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
			AddOutput("Flow rate", "C261QnOutput", "Normal volume", () => GetC261Output("QnOutput"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
			AddOutput("Flow rate", "C261QeOutput", "Energy", () => GetC261Output("QeOutput"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);

			AddOutput("Flow rate", "C262Mass", "Mass", () => GetC262Output("Mass"), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			AddOutput("Flow rate", "C262Observed", "Observed volume", ()=> GetC262Output("Observed"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
			AddOutput("Flow rate", "C262Standard", "Standard volume", () => GetC262Output("Standard"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
			AddOutput("Flow rate", "C262Normal", "Normal volume", () => GetC262Output("Normal"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
			AddOutput("Flow rate", "C262Energy", "Energy", () => GetC262Output("Energy"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
			AddOutput("Flow rate", "Qm_air", "Mass in air flow rate", () => this.Qm_air(), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
		}

		/// <summary>
		/// Registers which option groups, inputs, intermediates and outputs each option activates.
		/// Calls with a second argument give one condition option, and calls with a
		/// List&lt;Option&gt; give several. When a target has alternative conditions, as C271ReD
		/// does, each alternative is a separate call. Nothing is computed here, but every id looked
		/// up must already be registered.
		/// </summary>
		protected override void InitActivations()
		{
			// Every discharge coefficient option except UserEntOptn links the viscosity input.
			// ReynoldOptn also links the calibration point count group.
			Option o_v_CdOptnGp_ReynoldOptionC1 = this.GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn");
			o_v_CdOptnGp_ReynoldOptionC1.Activates(this.GetOptionGroup("DisCoeffValOptnGp"));
			o_v_CdOptnGp_ReynoldOptionC1.Activates(this.GetInput("u1Input"));
			this.GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").Activates(this.GetInput("u1Input"));
			this.GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").Activates(this.GetInput("u1Input"));
			this.GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").Activates(this.GetInput("u1Input"));
			this.GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").Activates(this.GetInput("u1Input"));

			//Option group SolveFor
			Option SolveForC281FlowC1 = this.GetOptionGroup("SolveFor").GetOption("Flow");
			// Flow path: links the exit cone and CalcFor groups, the throat diameter and
			// differential inputs, the c271 intermediates, and the conversion groups for the
			// chosen fluid and bases.
			SolveForC281FlowC1.Activates(this.GetOptionGroup("Ex_cnOptnGp"));
			SolveForC281FlowC1.Activates(this.GetOptionGroup("CalcFor"));
			SolveForC281FlowC1.Activates(this.GetOptionGroup("o_EOptnGp"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			SolveForC281FlowC1.Activates(this.GetOptionGroup("o_TempOptnGp"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			// The Joule-Thomson group is given three conditions: gas, downstream temperature and
			// the 2003 version.
			SolveForC281FlowC1.Activates(this.GetOptionGroup("o_JTOptnGp"), new List<Option> {this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), this.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("o_DenOptnGp"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			// The method group is linked three times, each with gas as a condition: for
			// volume-based energy, for standard volume and for normal volume. VCFOptnGp follows
			// the same pattern with VolCorrFacOptn added.
			SolveForC281FlowC1.Activates(this.GetOptionGroup("CalValOptnGp"), this.GetOptionGroup("CalcFor").GetOption("Energy"));
			SolveForC281FlowC1.Activates(this.GetOptionGroup("MethOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("MethOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("MethOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Normal")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("VCFOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("VCFOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("VCFOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Normal"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			// For a liquid, LineDen is linked for Mass, Observed or Standard, and StdDen for
			// Standard. These are the same bases for which ConfigureMainSubCalc consults LineDen.
			SolveForC281FlowC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Mass")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Observed")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard")});
			SolveForC281FlowC1.Activates(this.GetOptionGroup("StdDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard")});
			SolveForC281FlowC1.Activates(this.GetInput("duInput"));
			SolveForC281FlowC1.Activates(this.GetInput("deltaPInput"));
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271D"));
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271Beta"));
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271deltaW"));
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271E1"));
			// C271rho is linked for gas with downstream density. In that case ConfigureC261 and
			// GetC261DensityIntermediate read it as c261's pInput.
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271rho"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271Cd"));
			// C271ReD is linked once for each of the five discharge coefficient options other than
			// UserEntOptn.
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271ReD"), o_v_CdOptnGp_ReynoldOptionC1);			SolveForC281FlowC1.Activates(this.GetIntermediate("C271ReD"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn"));			SolveForC281FlowC1.Activates(this.GetIntermediate("C271ReD"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn"));			SolveForC281FlowC1.Activates(this.GetIntermediate("C271ReD"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn"));			SolveForC281FlowC1.Activates(this.GetIntermediate("C271ReD"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn"));
			// For gas with downstream temperature, the referred T1 and throat diameter are linked,
			// and the Joule-Thomson coefficient when it is calculated. d-Upstream is linked
			// separately, to liquid and to upstream temperature.
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271T1"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271d"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271uJT"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), this.GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271d-Upstream"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			SolveForC281FlowC1.Activates(this.GetIntermediate("C271d-Upstream"), this.GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn"));
			// These C261 intermediates show the VCF, line density and standard or normal density
			// that c261 works out for gas in the volume correction factor method. C261pOutput also
			// decides, through IsActive, which density ConfigureMainSubCalc hands to c271.
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261slVCFOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), this.GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261slVCFOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), this.GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261nlVCFOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Normal"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), this.GetOptionGroup("VCFOptnGp").GetOption("CalcOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261pOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Observed"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261psOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261psOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			SolveForC281FlowC1.Activates(this.GetIntermediate("C261pnOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Normal"), this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn")});
			// C271qm is linked without a condition. The gas volume and energy outputs come from
			// c261 and the liquid ones from c262, each gated by its CalcFor option.
			SolveForC281FlowC1.Activates(this.GetOutput("C271qm"));
			SolveForC281FlowC1.Activates(this.GetOutput("C261QvOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Observed")});
			SolveForC281FlowC1.Activates(this.GetOutput("C261QsOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard")});
			SolveForC281FlowC1.Activates(this.GetOutput("C261QnOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Normal")});
			SolveForC281FlowC1.Activates(this.GetOutput("C261QeOutput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalcFor").GetOption("Energy")});
			SolveForC281FlowC1.Activates(this.GetOutput("C262Observed"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Observed")});
			SolveForC281FlowC1.Activates(this.GetOutput("C262Standard"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Standard")});
			SolveForC281FlowC1.Activates(this.GetOutput("C262Normal"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Normal")});
			SolveForC281FlowC1.Activates(this.GetOutput("C262Energy"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("CalcFor").GetOption("Energy")});
			// Throat path: the flow comes in through From, the throat diameter input is not
			// linked, and C274duV is the result.
			Option SolveForC281ThroatC1 = this.GetOptionGroup("SolveFor").GetOption("Throat");
			SolveForC281ThroatC1.Activates(this.GetOptionGroup("Ex_cnOptnGp"));
			SolveForC281ThroatC1.Activates(this.GetOptionGroup("From"));
			SolveForC281ThroatC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Observed")});
			SolveForC281ThroatC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Standard")});
			SolveForC281ThroatC1.Activates(this.GetOptionGroup("StdDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Standard")});
			SolveForC281ThroatC1.Activates(this.GetInput("u1Input"));
			SolveForC281ThroatC1.Activates(this.GetInput("T1Input"));
			SolveForC281ThroatC1.Activates(this.GetInput("deltaPInput"));
			// rhoInput is linked for gas without further condition. For a liquid it is linked only
			// with Normal or Mass, because for Observed and Standard the LineDen User option links
			// it instead.
			SolveForC281ThroatC1.Activates(this.GetInput("kInput"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			SolveForC281ThroatC1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("From").GetOption("Standard"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn")});
			SolveForC281ThroatC1.Activates(this.GetInput("rhoInput"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			SolveForC281ThroatC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Normal")});
			SolveForC281ThroatC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Mass")});
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274D"));
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274d-venturi"));
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274beta"));
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274Cd"));
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274E1"));
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274Re"));
			SolveForC281ThroatC1.Activates(this.GetIntermediate("C274deltaW"));
			// C262Mass shows the mass converted from a volume flow. It is the same value
			// GetParticularC262Output passes to c274 or c273 as qmInput.
			SolveForC281ThroatC1.Activates(this.GetOutput("C262Mass"), this.GetOptionGroup("From").GetOption("Observed"));
			SolveForC281ThroatC1.Activates(this.GetOutput("C262Mass"), this.GetOptionGroup("From").GetOption("Standard"));
			SolveForC281ThroatC1.Activates(this.GetOutput("C262Mass"), this.GetOptionGroup("From").GetOption("Normal"));
			SolveForC281ThroatC1.Activates(this.GetOutput("C274duV"));
			// The differential pressure path mirrors the throat path but uses c273: the throat
			// diameter is an input, deltaPInput is not linked, and C273deltap is the result.
			Option SolveForC281DifferC1 = this.GetOptionGroup("SolveFor").GetOption("Differ");
			SolveForC281DifferC1.Activates(this.GetOptionGroup("From"));
			SolveForC281DifferC1.Activates(this.GetOptionGroup("o_EOptnGp"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			SolveForC281DifferC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Observed")});
			SolveForC281DifferC1.Activates(this.GetOptionGroup("LineDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Standard")});
			SolveForC281DifferC1.Activates(this.GetOptionGroup("StdDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Standard")});
			SolveForC281DifferC1.Activates(this.GetInput("T1Input"));
			SolveForC281DifferC1.Activates(this.GetInput("duInput"));
			SolveForC281DifferC1.Activates(this.GetInput("kInput"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			SolveForC281DifferC1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("From").GetOption("Standard"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn")});
			SolveForC281DifferC1.Activates(this.GetInput("rhoInput"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			SolveForC281DifferC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Normal")});
			SolveForC281DifferC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("From").GetOption("Mass")});
			SolveForC281DifferC1.Activates(this.GetIntermediate("C273d-throat"));
			SolveForC281DifferC1.Activates(this.GetIntermediate("C273D"));
			SolveForC281DifferC1.Activates(this.GetIntermediate("C273B"));
			SolveForC281DifferC1.Activates(this.GetIntermediate("C273Cd"));
			SolveForC281DifferC1.Activates(this.GetIntermediate("C273Re"), o_v_CdOptnGp_ReynoldOptionC1);			SolveForC281DifferC1.Activates(this.GetIntermediate("C273Re"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn"));			SolveForC281DifferC1.Activates(this.GetIntermediate("C273Re"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn"));			SolveForC281DifferC1.Activates(this.GetIntermediate("C273Re"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn"));			SolveForC281DifferC1.Activates(this.GetIntermediate("C273Re"), this.GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn"));
			SolveForC281DifferC1.Activates(this.GetOutput("C262Mass"), this.GetOptionGroup("From").GetOption("Observed"));
			SolveForC281DifferC1.Activates(this.GetOutput("C262Mass"), this.GetOptionGroup("From").GetOption("Standard"));
			SolveForC281DifferC1.Activates(this.GetOutput("C262Mass"), this.GetOptionGroup("From").GetOption("Normal"));
			SolveForC281DifferC1.Activates(this.GetOutput("C273deltap"));

			//Option group DenCal
			Option DenCalOption1 = this.GetOptionGroup("DenCal").GetOption("IP");
			// Each density calculation method activates the sub-groups it uses. ConfigureC262
			// copies all of those groups to c262 whichever method is selected.
			DenCalOption1.Activates(this.GetOptionGroup("VapPress"));
			DenCalOption1.Activates(this.GetOptionGroup("Precision"));
			DenCalOption1.Activates(this.GetOptionGroup("ProdGroup"));
			DenCalOption1.Activates(this.GetOptionGroup("StdTemp"));
			Option DenCalOption2 = this.GetOptionGroup("DenCal").GetOption("IPTab54");
			DenCalOption2.Activates(this.GetOptionGroup("VapPress"));
			DenCalOption2.Activates(this.GetOptionGroup("Precision"));
			Option DenCalOption3 = this.GetOptionGroup("DenCal").GetOption("APITab54");
			DenCalOption3.Activates(this.GetOptionGroup("VapPress"));
			DenCalOption3.Activates(this.GetOptionGroup("Precision"));
			DenCalOption3.Activates(this.GetOptionGroup("DenRange"));
			DenCalOption3.Activates(this.GetOptionGroup("Units"));
			Option DenCalOption4 = this.GetOptionGroup("DenCal").GetOption("APIDenRef84");
			DenCalOption4.Activates(this.GetOptionGroup("VapPress"));
			DenCalOption4.Activates(this.GetOptionGroup("Precision"));
			DenCalOption4.Activates(this.GetOptionGroup("ProdGroup"));
			DenCalOption4.Activates(this.GetOptionGroup("StdTemp"));
			DenCalOption4.Activates(this.GetOptionGroup("DenRange"));
			DenCalOption4.Activates(this.GetOptionGroup("Units"));
			Option DenCalOption5 = this.GetOptionGroup("DenCal").GetOption("APIDenRef04");
			DenCalOption5.Activates(this.GetOptionGroup("ComGroup"));
			DenCalOption5.Activates(this.GetOptionGroup("StdTemp2"));
			DenCalOption5.Activates(this.GetOptionGroup("StdTemp2"));
			Option DenCalOption6 = this.GetOptionGroup("DenCal").GetOption("APIGPA");
			DenCalOption6.Activates(this.GetOptionGroup("VapPress2"));
			DenCalOption6.Activates(this.GetOptionGroup("Precision2"));
			DenCalOption6.Activates(this.GetOptionGroup("StdTemp2"));
			this.GetOptionGroup("DenCal").GetOption("UserRD").Activates(this.GetOptionGroup("StdTemp2"));

			//Option group o_v_CdOptnGp
			this.GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(this.GetInput("CdInput"));

			//Option group DisCoeffValOptnGp
			Option DisCoeffValOptnGpnOptionC1 = this.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
			DisCoeffValOptnGpnOptionC1.Activates(this.GetInput("RInput"));
			DisCoeffValOptnGpnOptionC1.Activates(this.GetInput("CInput"));

			//Option group o_TempOptnGp
			this.GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Activates(this.GetInput("T1Input"));
			// T3Input is linked here to downstream temperature, and again below to downstream
			// density under the 2003 version.
			this.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(this.GetInput("T3Input"));

			//Option group o_DenOptnGp
			Option o_DenOptnGp_DownstrmOptionC1 = this.GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn");
			// Downstream density always links rhoDInput. Under the 2003 version it also links T3,
			// Z1 and Z3.
			o_DenOptnGp_DownstrmOptionC1.Activates(this.GetInput("T3Input"), this.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"));
			o_DenOptnGp_DownstrmOptionC1.Activates(this.GetInput("Z1Input"), this.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"));
			o_DenOptnGp_DownstrmOptionC1.Activates(this.GetInput("Z3Input"), this.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"));
			o_DenOptnGp_DownstrmOptionC1.Activates(this.GetInput("rhoDInput"));

			//Option group o_JTOptnGp
			this.GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").Activates(this.GetInput("uJTInput"));

			//Option group StdDen
			Option StdDenOptnGpCalculated1 = this.GetOptionGroup("StdDen").GetOption("Calculated");
			// A calculated liquid standard density brings in DenCal and the inputs each method
			// reads. These are P1 for the pressure-corrected methods, vapour pressure for
			// APIDenRef04 or when included, K0 to K2 for ProdGroup Other, the thermal coefficient
			// for ComGroup User, and CTL with CPL, SG or VCF for the user-entered methods.
			StdDenOptnGpCalculated1.Activates(this.GetOptionGroup("DenCal"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("rhoInput"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("EqPress"), this.GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress").GetOption("VapPress"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress2").GetOption("Include"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("IP"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("IPTab54"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APITab54"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APIDenRef84"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APIGPA"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("Thermal"), this.GetOptionGroup("ComGroup").GetOption("User"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("K0"), this.GetOptionGroup("ProdGroup").GetOption("Other"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("K1"), this.GetOptionGroup("ProdGroup").GetOption("Other"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("K2"), this.GetOptionGroup("ProdGroup").GetOption("Other"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("CTL"), this.GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("CPL"), this.GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("SG"), this.GetOptionGroup("DenCal").GetOption("UserRD"));
			StdDenOptnGpCalculated1.Activates(this.GetInput("VCF"), this.GetOptionGroup("DenCal").GetOption("UserVCF"));
			StdDenOptnGpCalculated1.Activates(this.GetIntermediate("C262StdDensity"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			Option StdDenOptnGpUser1 = this.GetOptionGroup("StdDen").GetOption("User");
			StdDenOptnGpUser1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn")});
			StdDenOptnGpUser1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn")});
			
			//Option group LineDen
			Option LineDenOptnGpCalculated1 = this.GetOptionGroup("LineDen").GetOption("Calculated");
			// A calculated line density links the same DenCal inputs as a calculated standard
			// density, plus StandardDen and the C262Density intermediate for a liquid.
			LineDenOptnGpCalculated1.Activates(this.GetOptionGroup("DenCal"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("EqPress"), this.GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress").GetOption("VapPress"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("EqPress"), this.GetOptionGroup("VapPress2").GetOption("Include"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("IP"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("IPTab54"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APITab54"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APIDenRef84"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("P1Input"), this.GetOptionGroup("DenCal").GetOption("APIGPA"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("Thermal"), this.GetOptionGroup("ComGroup").GetOption("User"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("K0"), this.GetOptionGroup("ProdGroup").GetOption("Other"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("K1"), this.GetOptionGroup("ProdGroup").GetOption("Other"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("K2"), this.GetOptionGroup("ProdGroup").GetOption("Other"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("CTL"), this.GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("CPL"), this.GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("SG"), this.GetOptionGroup("DenCal").GetOption("UserRD"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("VCF"), this.GetOptionGroup("DenCal").GetOption("UserVCF"));
			LineDenOptnGpCalculated1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn")});
			LineDenOptnGpCalculated1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn")});
			LineDenOptnGpCalculated1.Activates(this.GetIntermediate("C262Density"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			this.GetOptionGroup("LineDen").GetOption("User").Activates(this.GetInput("rhoInput"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

			//Option group o_flOptnGp
			Option o_flOptnGp_GasOptnOptionC1 = this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
			// Gas always links the line pressure P1, and a user-entered expansibility adds
			// E1Input. A liquid links T1 directly.
			o_flOptnGp_GasOptnOptionC1.Activates(this.GetInput("P1Input"));
			o_flOptnGp_GasOptnOptionC1.Activates(this.GetInput("E1Input"), this.GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn"));
			this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Activates(this.GetInput("T1Input"));

			//Option group o_EOptnGp
			this.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Activates(this.GetInput("kInput"));

			//Option group o_TempOptnGp
			this.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(this.GetInput("kInput"), this.GetOptionGroup("o_StdOptnGp").GetOption("1991Optn"));

			//Option group MethOptnGp
			this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").Activates(this.GetInput("Z1Input"), this.GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"));

			//Option group From
			Option FromC281MassC1 = this.GetOptionGroup("From").GetOption("Mass");
			// Each From option links the flow input with its own id. From Mass with upstream gas
			// density, and From Normal, also bring in the density input used for the conversion.
			FromC281MassC1.Activates(this.GetInput("Mass"));
			FromC281MassC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")});
			this.GetOptionGroup("From").GetOption("Observed").Activates(this.GetInput("Observed"));
			this.GetOptionGroup("From").GetOption("Standard").Activates(this.GetInput("Standard"));
			Option FromC281NormalC1 = this.GetOptionGroup("From").GetOption("Normal");
			FromC281NormalC1.Activates(this.GetInput("Normal"));
			FromC281NormalC1.Activates(this.GetInput("NormDen"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			FromC281NormalC1.Activates(this.GetInput("NormDen"), new List<Option> { this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn")});

			//Option group VCFOptnGp
			Option VCFOptnGp_CalcOptionC1 = this.GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");
			// A calculated VCF links the base conditions for Observed, Standard or volume-based
			// Energy, and the normal conditions for Normal.
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("TbInput"), this.GetOptionGroup("CalcFor").GetOption("Observed"));
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("PbInput"), this.GetOptionGroup("CalcFor").GetOption("Observed"));
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("ZbInput"), this.GetOptionGroup("CalcFor").GetOption("Observed"));
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("TbInput"), this.GetOptionGroup("CalcFor").GetOption("Standard"));
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("PbInput"), this.GetOptionGroup("CalcFor").GetOption("Standard"));
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("ZbInput"), this.GetOptionGroup("CalcFor").GetOption("Standard"));
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("TbInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")});
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("PbInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")});
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("ZbInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn")});
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("TnInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Normal")});
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("PnInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Normal")});
			VCFOptnGp_CalcOptionC1.Activates(this.GetInput("ZnInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Normal")});

			//Option group CalValOptnGp
			Option CalValOptnGp_VolBOptionC1 = this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn");
			// A volume-based calorific value also needs a liquid standard density, so StdDen is
			// linked for liquids.
			CalValOptnGp_VolBOptionC1.Activates(this.GetOptionGroup("StdDen"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			CalValOptnGp_VolBOptionC1.Activates(this.GetInput("CVvolInput"));
			this.GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(this.GetInput("CVmassInput"));

			//Option group CalcFor
			Option CalcForC281MassC1 = this.GetOptionGroup("CalcFor").GetOption("Mass");
			// For Mass, rhoInput is linked for a liquid with a user line density, or for gas with
			// upstream density. For a liquid, Mass also offers the Mass in air option.
			CalcForC281MassC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("LineDen").GetOption("User")});
			CalcForC281MassC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")});
			CalcForC281MassC1.Activates(this.GetOptionGroup("CalcFor").GetOption("Mass in air"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			// Mass in air links the Qm_air output for liquids, and the StdDen group whose
			// selection StdDensityForAir reads.
			Option CalcForC281MassInAirC1 = this.GetOptionGroup("CalcFor").GetOption("Mass in air");
			CalcForC281MassInAirC1.Activates(this.GetOutput("Qm_air"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			CalcForC281MassInAirC1.Activates(this.GetOptionGroup("StdDen"));
			CalcForC281MassInAirC1.Activates(this.GetInput("StandardDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), this.GetOptionGroup("StdDen").GetOption("User")});
			// Gas Observed volume with the Density method and upstream density needs the upstream
			// density input.
			Option CalcForC281ObservedC1 = this.GetOptionGroup("CalcFor").GetOption("Observed");
			CalcForC281ObservedC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), this.GetOptionGroup("MethOptnGp").GetOption("DensityOptn"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn")});
			// For gas Standard, Normal and volume-based Energy with the Density method, the
			// standard density group or normal density input is linked together with the upstream
			// rhoInput.
			Option CalcForC281StandardC1 = this.GetOptionGroup("CalcFor").GetOption("Standard");
			CalcForC281StandardC1.Activates(this.GetOptionGroup("StdDenOptnGp"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("MethOptnGp").GetOption("DensityOptn")});
			CalcForC281StandardC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("MethOptnGp").GetOption("DensityOptn")});
			Option CalcForC281NormalC1 = this.GetOptionGroup("CalcFor").GetOption("Normal");
			CalcForC281NormalC1.Activates(this.GetInput("NormDen"), this.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			CalcForC281NormalC1.Activates(this.GetInput("NormDen"), new List<Option> { this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("MethOptnGp").GetOption("DensityOptn")});
			CalcForC281NormalC1.Activates(this.GetInput("rhoInput"), new List<Option> { this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("MethOptnGp").GetOption("DensityOptn")});
			this.GetOptionGroup("CalcFor").GetOption("Energy").Activates(this.GetOptionGroup("StdDenOptnGp"), new List<Option> { this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), this.GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), this.GetOptionGroup("MethOptnGp").GetOption("DensityOptn")});

			//Option group VCFOptnGp
			Option VCFOptnGp_UserEntOptionC1 = this.GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");
			// The user-entered VCF inputs are linked once for each density option and basis, so
			// they appear with either density choice.
			VCFOptnGp_UserEntOptionC1.Activates(this.GetInput("VCFslInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Standard"), this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")});
			VCFOptnGp_UserEntOptionC1.Activates(this.GetInput("VCFslInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Standard"), this.GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")});
			VCFOptnGp_UserEntOptionC1.Activates(this.GetInput("VCFnlInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Normal"), this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")});
			VCFOptnGp_UserEntOptionC1.Activates(this.GetInput("VCFnlInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Normal"), this.GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")});
			VCFOptnGp_UserEntOptionC1.Activates(this.GetInput("VCFslInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), this.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn")});
			VCFOptnGp_UserEntOptionC1.Activates(this.GetInput("VCFslInput"), new List<Option> { this.GetOptionGroup("CalcFor").GetOption("Energy"), this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), this.GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn")});

			//Option group StdDenOptnGp
			this.GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(this.GetInput("StandardDen"));
			// Relative density mode links the density of air and RD, and shows the standard
			// density that c261 derives from them.
			Option StdDenOptnGpRelDenC1 = this.GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
			StdDenOptnGpRelDenC1.Activates(this.GetInput("pAirInput"));
			StdDenOptnGpRelDenC1.Activates(this.GetInput("RD"));
			StdDenOptnGpRelDenC1.Activates(this.GetIntermediate("C261psOutput"));
		}

		/// <summary>
		/// This is the standard density adjusted for the mass-in-air conversion. Qm_air divides by
		/// the unadjusted standard density, so both must be read from the same source.
		/// </summary>
		protected double rhos_air()
		{
			double trhos_air = 0.0;
			// The result is the standard density scaled by 1.000149926 and reduced by
			// 1.199407795, in the same unit. For example, a standard density of 1000 gives
			// 1000 × 1.000149926 − 1.199407795 ≈ 998.9505.
			trhos_air = (StdDensityForAir() * 1.000149926) - 1.199407795;
			return trhos_air;
		}

		/// <summary>
		/// Returns the standard density used for the mass-in-air output: the C262StdDensity
		/// intermediate when StdDen is Calculated, otherwise the StandardDen input. With
		/// Calculated, each call goes through that intermediate's function, which runs
		/// ConfigureC262 on the shared c262 again.
		/// </summary>
		protected double StdDensityForAir()
		{
			if (GetOptionGroup("StdDen").GetOption("Calculated").BoolValue)
				return (double)GetIntermediate("C262StdDensity").OutputUnit;
			return (double)GetInput("StandardDen").InputUnit;
		}

		/// <summary>
		/// Backs the Qm_air output. Its mass comes from this calculation's C262Mass output, not
		/// from C271qm.
		/// </summary>
		private double Qm_air()
		{
			double tQm_air = 0.0;
			// The mass-in-air flow is the C262 mass output times rhos_air() over the standard
			// density. For example, 5000 kg/h with a standard density of 1000 gives 5000 × 998.9505
			// / 1000 ≈ 4994.75. A standard density of zero divides by zero and yields infinity or
			// NaN, not an exception, because the arithmetic is double.
			tQm_air = ((double)GetOutput("C262Mass").OutputUnit * rhos_air()) / StdDensityForAir();
			return tQm_air;
		}

		#region Warnings

		/// <summary>
		/// Flags a venturi nozzle throat diameter below 0.05, as read through InputUnit. For
		/// example, 0.04 with nozzleOptn returns Out of range, while 0.04 with any other discharge
		/// coefficient option returns an empty string. A NaN diameter compares false and is not
		/// flagged.
		/// </summary>
		private string ThroatDiameterWarning()
		{
			double duInput = (double)GetInput("duInput").InputUnit;
			if(GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").BoolValue && duInput < 0.05)
			{
				return "Out of range";
			}
			return string.Empty;
		}

		/// <summary>
		/// Checks the pipe diameter against the range for the selected design, bounds included: as
		/// cast 0.1 to 0.8, rough-welded 0.2 to 1.2, machined 0.05 to 0.25, nozzle 0.065 to 0.5.
		/// UserEntOptn and ReynoldOptn match no branch, so no range applies to them. For example,
		/// machined with 0.3 fails the upper test and returns Out of range.
		/// </summary>
		private string PipeDiameterWarning()
		{
			bool diaInRange = true;
			double DuInput = (double)GetInput("DuInput").InputUnit;

			if(GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue)
			{
				// In the form !(x >= low) || !(x <= high), a NaN diameter makes both comparisons
				// false and is reported as out of range. The same form is used in every branch.
				if(!(DuInput >= 0.1) || !(DuInput <= 0.8))
				{
					diaInRange = false;
				}
			}
			else if(GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue)
			{
				if(!(DuInput >= 0.2) || !(DuInput <= 1.2))
				{
					diaInRange = false;
				}
			}
			else if(GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue)
			{
				if(!(DuInput >= 0.05) || !(DuInput <= 0.25))
				{
					diaInRange = false;
				}
			}
			else if(GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").BoolValue)
			{
				if(!(DuInput >= 0.065) || !(DuInput <= 0.5))
				{
					diaInRange = false;
				}
			}
			
			if(!diaInRange)
			{
				return "Out of range";
			}
			return string.Empty;
		}

		/// <summary>
		/// Warns when the pressure ratio (P1 minus ΔP) over P1 is below 0.75. For example, P1 of
		/// 200 and ΔP of 60 give 140 / 200 = 0.7 and a warning, while ΔP of 40 gives 0.8 and none.
		/// </summary>
		private string ExpansibilityWarning()
		{
			double p1 = (double)GetInput("P1Input").InputUnit;
			double deltaP = (double)GetInput("deltaPInput").InputUnit;

			// With P1 at zero the double division does not throw. If ΔP is also zero the ratio is
			// NaN and no warning is given; a positive ΔP gives negative infinity and the warning.
			if((p1 - deltaP) / p1 < 0.75)
			{
				return "Pressure ratio does not meet requirements for expansibility factor equation";
			}

			return string.Empty;
		}

		/// <summary>
		/// Checked only when the Joule-Thomson coefficient is calculated. T3, as read through
		/// InputUnit, must lie between 273.15 and 373.15 inclusive, so 380 returns the message and
		/// 300 returns an empty string.
		/// </summary>
		private string DownstreamTempWarning()
		{
			if(GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue)
			{
				if((double)GetInput("T3Input").InputUnit < 273.15 || (double)GetInput("T3Input").InputUnit > 373.15)
				{
					return "Temperature is outside limits for Joule-Thomson temperature referral";
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Uses the same gating as DownstreamTempWarning, with P1 required to lie between 100000
		/// and 20000000 inclusive. The lower bound is a float literal, but 100000 is exactly
		/// representable, so the comparison gives the same result as with a double.
		/// </summary>
		private string LinePressureWarning()
		{
			if(GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue)
			{
				if((double)GetInput("P1Input").InputUnit < 100000.0f || (double)GetInput("P1Input").InputUnit > 20000000.0)
				{
					return "Line pressure is outside limits for Joule-Thomson temperature referral";
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Reads beta from the sub-calculation that SolveFor selects, with Differ as the fallback,
		/// and checks it against the range for the selected design, bounds included: as cast 0.3 to
		/// 0.75, rough-welded 0.4 to 0.7, machined 0.4 to 0.75, nozzle 0.316 to 0.775. For example,
		/// rough-welded with beta 0.72 returns the message. UserEntOptn and ReynoldOptn get no beta
		/// check.
		/// </summary>
		private string BetaRatioWaring()
		{
			double beta;
			if(GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				beta = (double)GetIntermediate("C271Beta").OutputUnit;
			}
			else if(GetOptionGroup("SolveFor").GetOption("Throat").BoolValue) 
			{
				beta = (double)GetIntermediate("C274beta").OutputUnit;
			}
			else
			{
				beta = (double)GetIntermediate("C273B").OutputUnit;
			}
			if((GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue && (beta < 0.3 || beta > 0.75))
			|| (GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue && (beta < 0.4 || beta > 0.7))
			|| (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue && (beta < 0.4 || beta > 0.75))
			|| (GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").BoolValue && (beta < 0.316 || beta > 0.775)))
			{
				return "Diameter ratio outside limits";
			}
			
			return string.Empty;
		}

		/// <summary>
		/// Picks the Reynolds number the same way as BetaRatioWaring, then checks it: as cast and
		/// rough-welded 200000 to 2000000, machined 200000 to 1000000, nozzle 150000 to 2000000,
		/// bounds included. All these float literals are exact. For example, a nozzle at 140000
		/// returns the message.
		/// </summary>
		private string ReynoldsNumberWarning()
		{
			double ReD;
			if(GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				ReD = (double)GetIntermediate("C271ReD").OutputUnit;
			}
			else if (GetOptionGroup("SolveFor").GetOption("Throat").BoolValue)
			{
				ReD = (double)GetIntermediate("C274Re").OutputUnit;
			}
			else
			{
				ReD = (double)GetIntermediate("C273Re").OutputUnit;
			}
			if(((GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue || GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue) && (ReD < 200000.0f || ReD > 2000000.0f)) 
			|| (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue && (ReD < 200000.0f || ReD > 1000000.0f)) 
			|| (GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").BoolValue && (ReD < 150000.0f || ReD > 2000000.0f)))
			{
				return "Reynolds number outside limits";
			}
			return string.Empty;
		}

		#endregion

		#region Intermediates and outputs

		/// <summary>
		/// Prepares the single sub-calculation that SolveFor selects: c271 for Flow, c274 for
		/// Throat, c273 otherwise. It copies the selected option of each relevant group by Id and
		/// the input values read through InputUnit. Each branch leaves out the quantity its
		/// sub-calculation solves for: mass flow for c271, throat diameter for c274, differential
		/// pressure for c273. The two unselected instances keep whatever they last held.
		/// </summary>
		private void ConfigureMainSubCalc()
		{
			Calculation calc;
			//set the C271 ones
			if(GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				calc = c271;
				// FirstOrDefault returns the first selected option of the radio group. If none
				// were selected it would return null and reading tiO.Id would throw
				// NullReferenceException, so every copied group needs a selection. Only the
				// matching option in the sub-calculation is written.
				IOption tiO = GetOptionGroup("o_StdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_StdOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_flOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_v_CdOptnGp").GetOption(tiO.Id).Value = true;
				// The integer group is read by position. Options[0] is nOptn, and its Value is
				// copied, not a selection.
				tiO = GetOptionGroup("DisCoeffValOptnGp").Options[0];
				calc.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = tiO.Value;
				tiO = GetOptionGroup("Ex_cnOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("Ex_cnOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_EOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_TempOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_TempOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_JTOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_JTOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_DenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_DenOptnGp").GetOption(tiO.Id).Value = true;
				// Chooses the density handed to c271. For a liquid asking for Mass, Observed or
				// Standard with a calculated line density, it comes from a throwaway C262's
				// C262Density intermediate. In every other case, an active C261pOutput
				// intermediate takes precedence and the user's rhoInput is the fallback. For
				// example, gas with C261pOutput inactive gets rhoInput unchanged.
				if(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					if(GetOptionGroup("CalcFor").GetOption("Mass").BoolValue || GetOptionGroup("CalcFor").GetOption("Observed").BoolValue || GetOptionGroup("CalcFor").GetOption("Standard").BoolValue)
					{
						if(GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
						{
							// The throwaway C262 leaves the shared c262 configuration untouched.
							calc.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);//C
						}
						else
						{
							if(GetIntermediate("C261pOutput").IsActive)
							{
								// GetC261DensityIntermediate builds its own C261 rather than
								// running ConfigureC261 on the shared c261.
								calc.GetInput("rhoInput").Value = GetC261DensityIntermediate();//C - Intermediate
							}
							else
							{
								calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
							}
						}
					}
					else
					{
						if(GetIntermediate("C261pOutput").IsActive)
						{
							calc.GetInput("rhoInput").Value = GetC261DensityIntermediate();//C - Intermediate
						}
						else
						{
							calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
						}
					}
				}
				else
				{
					if(GetIntermediate("C261pOutput").IsActive)
					{
						calc.GetInput("rhoInput").Value = GetC261DensityIntermediate();//C - Intermediate
					}
					else
					{
						calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
					}
				}
				// The pipe, throat and process inputs are copied under the ids c271 uses. The c274
				// and c273 branches below use V-suffixed ids for the venturi values.
				calc.GetInput("DuInput").Value = (double)GetInput("DuInput").InputUnit;
				calc.GetInput("alphaDInput").Value = (double)GetInput("alphaDInput").InputUnit;
				calc.GetInput("TDcInput").Value = (double)GetInput("TDcInput").InputUnit;
				calc.GetInput("duInput").Value = (double)GetInput("duInput").InputUnit;
				calc.GetInput("alphadInput").Value = (double)GetInput("alphadInput").InputUnit;
				calc.GetInput("TdcInput").Value = (double)GetInput("TdcInput").InputUnit;
				calc.GetInput("deltaPInput").Value = (double)GetInput("deltaPInput").InputUnit;
				calc.GetInput("u1Input").Value = (double)GetInput("u1Input").InputUnit;
				calc.GetInput("T1Input").Value = (double)GetInput("T1Input").InputUnit;
				calc.GetInput("T3Input").Value = (double)GetInput("T3Input").InputUnit;
				calc.GetInput("uJTInput").Value = (double)GetInput("uJTInput").InputUnit;
				calc.GetInput("P1Input").Value = (double)GetInput("P1Input").InputUnit;
				calc.GetInput("rhoDInput").Value = (double)GetInput("rhoDInput").InputUnit;
				calc.GetInput("E1Input").Value = (double)GetInput("E1Input").InputUnit;
				calc.GetInput("kInput").Value = (double)GetInput("kInput").InputUnit;
				calc.GetInput("Z1Input").Value = (double)GetInput("Z1Input").InputUnit;
				calc.GetInput("Z3Input").Value = (double)GetInput("Z3Input").InputUnit;
				calc.GetInput("CdInput").Value = (double)GetInput("CdInput").InputUnit;
				// The calibration tables are passed as whole Multiples collections, not value by
				// value.
				calc.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
				calc.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
			}
			else if(GetOptionGroup("SolveFor").GetOption("Throat").BoolValue)
			{
				// Throat path: c274 is set to its VenturiOptn meter type, a group this calculation
				// does not itself offer. It gets qmInput either from the Mass input or from a
				// volume flow converted to mass.
				calc = c274;
				calc.GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").Value = true;
				IOption tiO = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_flOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_v_CdOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("Ex_cnOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("Ex_cnOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("DisCoeffValOptnGp").Options[0];
				calc.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = tiO.Value;
				tiO = GetOptionGroup("o_StdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_StdOptnGp").GetOption(tiO.Id).Value = true;
				// From Mass passes the user's mass flow unchanged. A volume basis is converted by
				// GetParticularC262Output, which, because SolveFor is not Flow, sets its C262 to
				// calculate Mass from the From basis.
				if(GetOptionGroup("From").GetOption("Mass").BoolValue)
				{
					calc.GetInput("qmInput").Value = (double)GetInput("Mass").InputUnit;
				}
				else
				{
					calc.GetInput("qmInput").Value = GetParticularC262Output("Mass", false);//C
				}
				// For a liquid with Observed or Standard flow and a calculated line density, the
				// density comes from a throwaway C262. Every other case uses rhoInput directly,
				// without the C261 route used on the flow path.
				if(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					if(GetOptionGroup("From").GetOption("Observed").BoolValue || GetOptionGroup("From").GetOption("Standard").BoolValue)
					{
						if(GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
						{
							calc.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);//C
						}
						else
						{
							calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
						}
					}
					else
					{
						calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
					}
				}
				else
				{
					calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
				}
				calc.GetInput("DuInput").Value = (double)GetInput("DuInput").InputUnit;
				calc.GetInput("alphaDInput").Value = (double)GetInput("alphaDInput").InputUnit;
				calc.GetInput("TDcInput").Value = (double)GetInput("TDcInput").InputUnit;
				// The venturi's temperature coefficient and calibration temperature go to c274's
				// V-suffixed ids. No throat diameter is passed, because c274 returns it as duV.
				calc.GetInput("alphadInputV").Value = (double)GetInput("alphadInput").InputUnit;
				calc.GetInput("TdcInputV").Value = (double)GetInput("TdcInput").InputUnit;
				calc.GetInput("deltaPInput").Value = (double)GetInput("deltaPInput").InputUnit;
				calc.GetInput("P1Input").Value = (double)GetInput("P1Input").InputUnit;
				calc.GetInput("T1Input").Value = (double)GetInput("T1Input").InputUnit;
				calc.GetInput("u1Input").Value = (double)GetInput("u1Input").InputUnit;
				calc.GetInput("kInput").Value = (double)GetInput("kInput").InputUnit;
				calc.GetInput("CdInput").Value = (double)GetInput("CdInput").InputUnit;
				calc.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
				calc.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
			}
			else
			{
				// Differential path: c273 gets the same meter type setting, the expansibility
				// choice, and the throat diameter as duInputV, and it returns deltap. deltaPInput
				// is not passed.
				calc = c273;
				calc.GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").Value = true;
				IOption tiO = GetOptionGroup("o_StdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_StdOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_flOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_EOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				calc.GetOptionGroup("o_v_CdOptnGp").GetOption(tiO.Id).Value = true;
				tiO = GetOptionGroup("DisCoeffValOptnGp").Options[0];
				calc.GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn").Value = tiO.Value;
				if(GetOptionGroup("From").GetOption("Mass").BoolValue)
				{
					calc.GetInput("qmInput").Value = (double)GetInput("Mass").InputUnit;
				}
				else
				{
					calc.GetInput("qmInput").Value = GetParticularC262Output("Mass", false);//C
				}
				if(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					if(GetOptionGroup("From").GetOption("Observed").BoolValue || GetOptionGroup("From").GetOption("Standard").BoolValue)
					{
						if(GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
						{
							calc.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);//C
						}
						else
						{
							calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
						}
					}
					else
					{
						calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
					}
				}
				else
				{
					calc.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;//I
				}
				calc.GetInput("DuInput").Value = (double)GetInput("DuInput").InputUnit;
				calc.GetInput("alphaDInput").Value = (double)GetInput("alphaDInput").InputUnit;
				calc.GetInput("TDcInput").Value = (double)GetInput("TDcInput").InputUnit;
				calc.GetInput("duInputV").Value = (double)GetInput("duInput").InputUnit;
				calc.GetInput("alphadInputV").Value = (double)GetInput("alphadInput").InputUnit;
				calc.GetInput("TdcInputV").Value = (double)GetInput("TdcInput").InputUnit;
				calc.GetInput("T1Input").Value = (double)GetInput("T1Input").InputUnit;
				calc.GetInput("u1Input").Value = (double)GetInput("u1Input").InputUnit;
				calc.GetInput("P1Input").Value = (double)GetInput("P1Input").InputUnit;
				calc.GetInput("kInput").Value = (double)GetInput("kInput").InputUnit;
				// c273 names its expansibility input EInput, so the user's E1Input is copied into
				// it.
				calc.GetInput("EInput").Value = (double)GetInput("E1Input").InputUnit;
				calc.GetInput("CdInput").Value = (double)GetInput("CdInput").InputUnit;
				calc.GetInput("RInput").Multiples = GetInput("RInput").Multiples;
				calc.GetInput("CInput").Multiples = GetInput("CInput").Multiples;
			}
		}
		
		/// <summary>
		/// Prepares the shared c261, which turns a mass flow into gas volume and energy results. It
		/// copies the CalcFor volume and energy flags, always selects line density as the input
		/// density, and copies the calorific value, VCF and standard density selections. It then
		/// fills the inputs from this calculation's inputs or from C271 results. It runs before
		/// every read of a c261 intermediate or output.
		/// </summary>
		private void ConfigureC261()
		{	
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
			
			c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
			IOption tiO = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261.GetOptionGroup("CalValOptnGp").GetOption(tiO.Id).Value = true;
			tiO = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261.GetOptionGroup("VCFOptnGp").GetOption(tiO.Id).Value = true;
			tiO = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261.GetOptionGroup("StdDenOptnGp").GetOption(tiO.Id).Value = true;
			// Forces the Density method when Observed is the only volume basis and Energy is
			// either off or volume based; otherwise the user's method is copied. For example,
			// Observed with volume-based Energy forces Density, Observed plus Standard copies
			// MethOptnGp, and Observed only with mass-based Energy also copies it.
			if((GetOptionGroup("CalcFor").GetOption("Observed").BoolValue==true && GetOptionGroup("CalcFor").GetOption("Standard").BoolValue==false && GetOptionGroup("CalcFor").GetOption("Normal").BoolValue==false) 
			&& (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue==false || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue==true && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue==true)))
			{
				c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
			}
			else
			{
				tiO = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c261.GetOptionGroup("MethOptnGp").GetOption(tiO.Id).Value = true;
			}
			
			// The mass flow is the computed C271qm output when solving for flow, and the Mass
			// input as entered otherwise.
			if(GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				c261.GetInput("QmInput").Value = (double)GetOutput("C271qm").OutputUnit;
			}
			else
			{
				c261.GetInput("QmInput").Value = (double)GetInput("Mass").InputUnit;
			}
			// Density and temperature follow the gas density and temperature choices. Downstream
			// density uses C271rho, and downstream gas temperature uses C271T1. Both are read
			// through this calculation's own intermediate functions, which configure c271.
			if(GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
			{
				c261.GetInput("pInput").Value = (double)GetInput("rhoInput").InputUnit;
			}
			else
			{
				c261.GetInput("pInput").Value = (double)GetIntermediate("C271rho").OutputUnit;
			}
			if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
			{
				c261.GetInput("TInput").Value = (double)GetIntermediate("C271T1").OutputUnit;
			}
			else
			{
				c261.GetInput("TInput").Value = (double)GetInput("T1Input").InputUnit;
			}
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
		/// Prepares the shared c262, which converts between mass and liquid volume or energy flows
		/// and works out densities. For Flow it mirrors CalcFor into c262's Calculate group and
		/// converts from Mass. Otherwise it converts from the From basis and asks for Mass only.
		/// For gas it sets c262's LineDen to User, and off the flow path also StdDen.
		/// </summary>
		private void ConfigureC262()
		{
			OptionGroup optgrpsolveFor = GetOptionGroup("SolveFor");
			if(optgrpsolveFor.GetOption("Flow").BoolValue)
			{
				c262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
				c262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
				c262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
				c262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
				c262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
				c262.GetOptionGroup("Calculate").GetOption("Mass in air").Value = GetOptionGroup("CalcFor").GetOption("Mass in air").Value;
				c262.GetOptionGroup("From").GetOption("Mass").Value = true;
			}
			else
			{
				IOption tiO = GetOptionGroup("From").Options.Where(x => x.BoolValue).FirstOrDefault();
				c262.GetOptionGroup("From").GetOption(tiO.Id).Value = true;
				c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
				c262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
				c262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
				c262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
				c262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
			}
			
			// VapPress is a MultipleOption group with a single option, so its flag is copied
			// directly.
			c262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;
			// StdDen is copied here and, for gas off the flow path, overwritten with User a few
			// lines below.
			IOption tiO2 = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("StdDen").GetOption(tiO2.Id).Value = true;
			if(optgrpsolveFor.GetOption("Flow").BoolValue)
			{
				if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
				}
				else
				{
					tiO2 = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					c262.GetOptionGroup("LineDen").GetOption(tiO2.Id).Value = true;
				}
			}
			else
			{
				if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
					c262.GetOptionGroup("StdDen").GetOption("User").Value = true;
				}
				else
				{
					tiO2 = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					c262.GetOptionGroup("LineDen").GetOption(tiO2.Id).Value = true;
				}
			}

			// c262 names the calorific bases Vol and Mass, so the choice is mapped here instead of
			// copied by Id.
			if(GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
			{
				c262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
			}
			else
			{
				c262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
			}

			// The density method groups are copied whether or not they are active, so c262 always
			// holds the current selections shown here.
			tiO2 = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("DenCal").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("Precision").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("Precision2").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("VapPress2").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("ComGroup").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("ProdGroup").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("StdTemp").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("StdTemp2").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("DenRange").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("Units").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("Units").GetOption(tiO2.Id).Value = true;
			
			if(optgrpsolveFor.GetOption("Flow").BoolValue)
			{
				// On the flow path the mass comes from C271qm, otherwise from the Mass input. The
				// volume inputs are copied in both cases, and c262's From selection decides which
				// one it uses.
				c262.GetInput("Mass").Value = (double)GetOutput("C271qm").OutputUnit;
			}
			else
			{
				c262.GetInput("Mass").Value = (double)GetInput("Mass").InputUnit;
			}
			c262.GetInput("Observed").Value = (double)GetInput("Observed").InputUnit;
			c262.GetInput("Standard").Value = (double)GetInput("Standard").InputUnit;
			c262.GetInput("Normal").Value = (double)GetInput("Normal").InputUnit;
			// The user's rhoInput becomes c262's LineDen, and T1 and P1 become its temperature and
			// pressure.
			c262.GetInput("LineDen").Value = (double)GetInput("rhoInput").InputUnit;
			c262.GetInput("StandardDen").Value = (double)GetInput("StandardDen").InputUnit;
			c262.GetInput("NormDen").Value = (double)GetInput("NormDen").InputUnit;
			c262.GetInput("C262Temp").Value = (double)GetInput("T1Input").InputUnit;
			c262.GetInput("C262Pressure").Value = (double)GetInput("P1Input").InputUnit;
			c262.GetInput("C262EqPress").Value = (double)GetInput("EqPress").InputUnit;
			c262.GetInput("C262Thermal").Value = (double)GetInput("Thermal").InputUnit;
			c262.GetInput("C262RelDen").Value = (double)GetInput("SG").InputUnit;
			c262.GetInput("C262K0").Value = (double)GetInput("K0").InputUnit;
			c262.GetInput("C262K1").Value = (double)GetInput("K1").InputUnit;
			c262.GetInput("C262K2").Value = (double)GetInput("K2").InputUnit;
			c262.GetInput("C262VCF").Value = (double)GetInput("VCF").InputUnit;
			c262.GetInput("C262CTL").Value = (double)GetInput("CTL").InputUnit;
			c262.GetInput("C262CPL").Value = (double)GetInput("CPL").InputUnit;
			c262.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
			c262.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
		}
		
		/// <summary>
		/// Each wrapper reconfigures its sub-calculation and then reads the requested id's
		/// OutputUnit, so every read repeats the whole configuration. The C271, C273 and C274
		/// wrappers share ConfigureMainSubCalc, which configures only the instance SolveFor
		/// selects.
		/// </summary>
		private double GetC261Intermediate(string id)
		{
			ConfigureC261();
			return (double)c261.GetIntermediate(id).OutputUnit;
		}
		
		private double GetC262Intermediate(string id)
		{
			ConfigureC262();
			return (double)c262.GetIntermediate(id).OutputUnit;
		}
		
		/// <summary>
		/// For example, reading through this wrapper while SolveFor is Throat configures c274, not
		/// c271, and returns c271's value as last configured.
		/// </summary>
		private double GetC271Intermediate(string id)
		{
			ConfigureMainSubCalc();
			return (double)c271.GetIntermediate(id).OutputUnit;
		}
		
		private double GetC273Intermediate(string id)
		{
			ConfigureMainSubCalc();
			return (double)c273.GetIntermediate(id).OutputUnit;
		}
		
		private double GetC274Intermediate(string id)
		{
			ConfigureMainSubCalc();
			return (double)c274.GetIntermediate(id).OutputUnit;
		}
			
		/// <summary>
		/// The output wrappers follow the same configure-then-read pattern, but read from GetOutput
		/// instead of GetIntermediate.
		/// </summary>
		private double GetC261Output(string id)
		{
			ConfigureC261();
			return (double)c261.GetOutput(id).OutputUnit;
		}
		
		private double GetC262Output(string id)
		{
			ConfigureC262();
			return (double)c262.GetOutput(id).OutputUnit;
		}
		
		private double GetC271Output(string id)
		{
			ConfigureMainSubCalc();
			return (double)c271.GetOutput(id).OutputUnit;
		}
		
		private double GetC273Output(string id)
		{
			ConfigureMainSubCalc();
			return (double)c273.GetOutput(id).OutputUnit;
		}
		
		private double GetC274Output(string id)
		{
			ConfigureMainSubCalc();
			return (double)c274.GetOutput(id).OutputUnit;
		}
		
		/// <summary>
		/// Returns the pOutput density of a throwaway C261 configured like ConfigureC261 but
		/// without a mass flow, so the shared c261 is left unchanged. ConfigureMainSubCalc uses it
		/// as c271's density while the C261pOutput intermediate is active.
		/// </summary>
		private double GetC261DensityIntermediate()
		{
			C261 localc261 = new C261();
			// The throwaway instance gets the same unit switch that InitInputs applies to the
			// shared c261, before any value is written to it.
			localc261.AllInputsToSiUnit();
			localc261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
			localc261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
			localc261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
			localc261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;

			localc261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
			IOption tiO = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc261.GetOptionGroup("CalValOptnGp").GetOption(tiO.Id).Value = true;
			tiO = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc261.GetOptionGroup("VCFOptnGp").GetOption(tiO.Id).Value = true;
			tiO = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc261.GetOptionGroup("StdDenOptnGp").GetOption(tiO.Id).Value = true;
			// Applies the same Density-method override as ConfigureC261: forced when Observed is
			// the only volume basis and Energy is off or volume based.
			if((GetOptionGroup("CalcFor").GetOption("Observed").BoolValue==true && GetOptionGroup("CalcFor").GetOption("Standard").BoolValue==false && GetOptionGroup("CalcFor").GetOption("Normal").BoolValue==false) 
			&& (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue==false || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue==true && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue==true)))
			{
				localc261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
			}
			else
			{
				tiO = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				localc261.GetOptionGroup("MethOptnGp").GetOption(tiO.Id).Value = true;
			}

			// For downstream density this reads C271rho, whose function reconfigures c271 through
			// ConfigureMainSubCalc.
			if(GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
			{
				localc261.GetInput("pInput").Value = (double)GetInput("rhoInput").InputUnit;
			}
			else
			{
				localc261.GetInput("pInput").Value = (double)GetIntermediate("C271rho").OutputUnit;
			}
			if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
			{
				localc261.GetInput("TInput").Value = (double)GetIntermediate("C271T1").OutputUnit;
			}
			else
			{
				localc261.GetInput("TInput").Value = (double)GetInput("T1Input").InputUnit;
			}
			localc261.GetInput("psInput").Value = (double)GetInput("StandardDen").InputUnit;
			localc261.GetInput("pnInput").Value = (double)GetInput("NormDen").InputUnit;
			localc261.GetInput("VCFslInput").Value = (double)GetInput("VCFslInput").InputUnit;
			localc261.GetInput("VCFnlInput").Value = (double)GetInput("VCFnlInput").InputUnit;
			localc261.GetInput("VCFsnInput").Value = (double)GetInput("VCFsnInput").InputUnit;
			localc261.GetInput("PInput").Value = (double)GetInput("P1Input").InputUnit;
			localc261.GetInput("ZInput").Value = (double)GetInput("Z1Input").InputUnit;
			localc261.GetInput("TbInput").Value = (double)GetInput("TbInput").InputUnit;
			localc261.GetInput("PbInput").Value = (double)GetInput("PbInput").InputUnit;
			localc261.GetInput("ZbInput").Value = (double)GetInput("ZbInput").InputUnit;
			localc261.GetInput("TnInput").Value = (double)GetInput("TnInput").InputUnit;
			localc261.GetInput("PnInput").Value = (double)GetInput("PnInput").InputUnit;
			localc261.GetInput("ZnInput").Value = (double)GetInput("ZnInput").InputUnit;
			localc261.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
			localc261.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
			localc261.GetInput("pAirInput").Value = (double)GetInput("pAirInput").InputUnit;
			localc261.GetInput("RD").Value = (double)GetInput("RD").InputUnit;

			// The value is read as an intermediate, and the local instance is discarded once this
			// method returns.
			return (double)localc261.GetIntermediate("pOutput").OutputUnit;
		}
		
		/// <summary>
		/// Runs a throwaway C262 set up the way ConfigureC262 sets up the shared one, and returns
		/// either an intermediate or an output with the given id, depending on the intermediate
		/// flag. C262Density is read as an intermediate for line density, and Mass as an output for
		/// converted flow. The shared c262 is not touched, so these values can be taken while c262
		/// holds other settings.
		/// </summary>
		private double GetParticularC262Output(string id, bool intermediate)//depends on SolveFor, there are so many options that it's easier to use GetOption here
		{
			OptionGroup optgrpsolveFor = GetOptionGroup("SolveFor");
			C262 localc262 = new C262();
			localc262.AllInputsToSiUnit();
			if(optgrpsolveFor.GetOption("Flow").BoolValue)
			{
				localc262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
				localc262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
				localc262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
				localc262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
				localc262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
				localc262.GetOptionGroup("From").GetOption("Mass").Value = true;
			}
			else
			{
				IOption tiO = GetOptionGroup("From").Options.Where(x => x.BoolValue).FirstOrDefault();
				localc262.GetOptionGroup("From").GetOption(tiO.Id).Value = true;
				localc262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
				localc262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
				localc262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
				localc262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
				localc262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
			}
			
			localc262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;
			IOption tiO2 = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("StdDen").GetOption(tiO2.Id).Value = true;
			if(optgrpsolveFor.GetOption("Flow").BoolValue)
			{
				if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					localc262.GetOptionGroup("LineDen").GetOption("User").Value = true;
				}
				else
				{
					tiO2 = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					localc262.GetOptionGroup("LineDen").GetOption(tiO2.Id).Value = true;
				}
			}
			else
			{
				if(GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					localc262.GetOptionGroup("LineDen").GetOption("User").Value = true;
					localc262.GetOptionGroup("StdDen").GetOption("User").Value = true;
				}
				else
				{
					tiO2 = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					localc262.GetOptionGroup("LineDen").GetOption(tiO2.Id).Value = true;
				}
			}

			if(GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
			{
				localc262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
			}
			else
			{
				localc262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
			}

			tiO2 = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("DenCal").GetOption(tiO2.Id).Value = true;
			// As in ConfigureC262, this copy passes Precision2, VapPress2 and Units.
			tiO2 = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("Precision").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("Precision2").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("VapPress2").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("ComGroup").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("ProdGroup").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("StdTemp").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("StdTemp2").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("DenRange").GetOption(tiO2.Id).Value = true;
			tiO2 = GetOptionGroup("Units").Options.Where(x => x.BoolValue).FirstOrDefault();
			localc262.GetOptionGroup("Units").GetOption(tiO2.Id).Value = true;

			if(optgrpsolveFor.GetOption("Flow").BoolValue)
			{
				localc262.GetInput("Mass").Value = (double)GetOutput("C271qm").OutputUnit;
			}
			else
			{
				localc262.GetInput("Mass").Value = (double)GetInput("Mass").InputUnit;
			}
			localc262.GetInput("Observed").Value = (double)GetInput("Observed").InputUnit;
			localc262.GetInput("Standard").Value = (double)GetInput("Standard").InputUnit;
			localc262.GetInput("Normal").Value = (double)GetInput("Normal").InputUnit;
			localc262.GetInput("LineDen").Value = (double)GetInput("rhoInput").InputUnit;
			localc262.GetInput("StandardDen").Value = (double)GetInput("StandardDen").InputUnit;
			localc262.GetInput("NormDen").Value = (double)GetInput("NormDen").InputUnit;
			localc262.GetInput("C262Temp").Value = (double)GetInput("T1Input").InputUnit;
			localc262.GetInput("C262Pressure").Value = (double)GetInput("P1Input").InputUnit;
			localc262.GetInput("C262EqPress").Value = (double)GetInput("EqPress").InputUnit;
			localc262.GetInput("C262Thermal").Value = (double)GetInput("Thermal").InputUnit;
			localc262.GetInput("C262RelDen").Value = (double)GetInput("SG").InputUnit;
			localc262.GetInput("C262K0").Value = (double)GetInput("K0").InputUnit;
			localc262.GetInput("C262K1").Value = (double)GetInput("K1").InputUnit;
			localc262.GetInput("C262K2").Value = (double)GetInput("K2").InputUnit;
			localc262.GetInput("C262VCF").Value = (double)GetInput("VCF").InputUnit;
			localc262.GetInput("C262CTL").Value = (double)GetInput("CTL").InputUnit;
			localc262.GetInput("C262CPL").Value = (double)GetInput("CPL").InputUnit;
			localc262.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
			localc262.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
			// A true intermediate flag reads from the intermediates and false reads from the
			// outputs. Callers pick the flag to match where the id is registered in C262.
			double value;
			if(intermediate)
			{
				value = (double)localc262.GetIntermediate(id).OutputUnit;
			}
			else
			{
				value = (double)localc262.GetOutput(id).OutputUnit;
			}
			return value;
		}
		#endregion
	}
}
