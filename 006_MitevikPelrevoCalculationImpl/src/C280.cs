/*
 * Sets up an orifice-meter calculation that holds no flow formulas of its own. It declares option
 * groups, inputs, intermediates and outputs, wires which of them show for each combination of
 * choices, and passes the numbers to five sub-calculations held in fields. Every intermediate and
 * output is registered as a lambda. When read, the lambda copies the current option choices and SI
 * input values into one sub-calculation and returns that sub-calculation's value. SolveFor picks
 * c270, c274 or c273 as the main solver, while c261 and c262 convert between mass flow and volume
 * or energy flows and supply densities.
 */
using Mitevik.Pelrevo.Calculation;
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	/// <summary>
	/// The Init overrides fill the base class registries. InitActivations looks up by id the
	/// groups, inputs, intermediates and outputs added by the other Init methods, and the two
	/// property-change handlers look up rhoInput and C262Density. All of these lookups therefore
	/// depend on those items being registered before they run.
	/// </summary>
	public class C280 : Calculation
	{
		public const string CalcTitle = "ISO 5167 Orifice Calculations";

		/// <summary>
		/// The title, references, revision and modification date are copied onto the base
		/// properties by the constructor. Because they are const, other code can read them from the
		/// class name without creating an instance.
		/// </summary>
		public const string CalcCRef = "C280";
		public const string CalcFRef = null;
		public const string CalcKRef = "K215";
		public const Int32 CalcRevision = 1;
		/// <summary>
		/// The constructor parses this string with the en-GB culture, so it is read day first and
		/// month second.
		/// </summary>
		public const string CalcLastModified = "22/07/2013";

		#region Calculations

		/// <summary>
		/// These five sub-calculations are shared by every read. Each Configure method overwrites
		/// their options and inputs just before a value is taken, so between reads a field holds
		/// whatever the last configuration left in it.
		/// </summary>
		private C261 c261 = new C261();
		private C262 c262 = new C262();
		/// <summary>
		/// ConfigureMainSubCalc selects one of these three from SolveFor: c270 for Flow, c274 for
		/// Orifice and c273 for DiffPress.
		/// </summary>
		private C270 c270 = new C270();
		private C273 c273 = new C273();
		private C274 c274 = new C274();

		#endregion
		public C280()
			: base()
		{
			this.Title = CalcTitle;
			this.CRef = CalcCRef;
			this.FRef = CalcFRef;
			this.KRef = CalcKRef;
			this.Revision = CalcRevision;
			// The false argument is useUserOverride, so user customisations of the machine's en-GB
			// settings are ignored. The day/month/year order is then fixed whatever culture the
			// process runs under.
			this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
		}


		/// <summary>
		/// The ids registered here do more than label options. The Configure methods and the two
		/// local-instance helpers copy the selected option's Id into a sub-calculation group of the
		/// same name, so renaming an option here breaks that copy unless the sub-calculation uses
		/// the same id. Option ids such as UserEntOptn, CalcOptn, IsenOptn and UpstrmOptn repeat
		/// across groups, which works because every lookup goes through its group first.
		/// </summary>
		protected override void InitOptionGroups()
		{
			// SolveFor drives most of what follows. InitActivations hangs three separate trees of
			// rules off its three options, and the Configure methods branch on it to choose the
			// solver and to decide where the mass flow comes from.
			OptionGroup solveForGroup = AddOptionGroup(OptionGroupType.Radio, "SolveFor", "Solve for", true);
			solveForGroup.AddNamedOption("Flow", "Flow rate", true);
			solveForGroup.AddNamedOption("Orifice", "Orifice size", false);
			solveForGroup.AddNamedOption("DiffPress", "Differential pressure", false);

			OptionGroup fluidOptions = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
			// Both fluid options get the same handler, so switching the fluid either way reruns
			// the relabelling in FluidOption_PropertyChanged.
			fluidOptions.AddNamedOption("GasOptn", "Gas", true).PropertyChanged += FluidOption_PropertyChanged;
			fluidOptions.AddNamedOption("LiquidOptn", "Liquid", false).PropertyChanged += FluidOption_PropertyChanged;

			// The selected standard and tapping type are copied to whichever solver is active.
			// They also choose the limits applied in BetaRatioWarning and ReynoldsNumberWarning.
			OptionGroup standardGroup = AddOptionGroup(OptionGroupType.Radio, "o_StdOptnGp", "Standard version", true);
			standardGroup.AddNamedOption("1991Optn", "1991", true);
			standardGroup.AddNamedOption("1998Optn", "1998", false);
			standardGroup.AddNamedOption("2003Optn", "2003", false);

			OptionGroup tappingGroup = AddOptionGroup(OptionGroupType.Radio, "o_tappOptnGp", "Tapping type", true);
			tappingGroup.AddNamedOption("FlangeOptn", "Flange", true);
			tappingGroup.AddNamedOption("D_D2Optn", "D / D2", false);
			tappingGroup.AddNamedOption("CornerOptn", "Corner", false);

			// Choosing BS1042Optn activates drInput. The drain hole diameter is copied to every
			// main solver whatever this group says, and the group itself is copied too, so the
			// solver receives both.
			OptionGroup drainOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_drainOptnGp", "Drain hole", true);
			drainOptnGp.AddNamedOption("NoneOptn", "None", true);
			drainOptnGp.AddNamedOption("BS1042Optn", "BS 1042", false);

			// Unlike the radio groups around it, this is a multiple-choice group, so several flow
			// bases can be ticked at once. ConfigureC261, ConfigureC262 and
			// GetParticularC262Output copy each tick separately into their own groups.
			OptionGroup calcFor = AddOptionGroup(OptionGroupType.MultipleOption, "CalcFor", "Calculate for");
			// Mass carries a handler that clears Mass in air whenever Mass is unticked.
			calcFor.AddOption("Mass", true, true).PropertyChanged += MassOption_PropertyChanged;
			calcFor.AddOption("Observed", false, true, "Observed volume");
			calcFor.AddOption("Standard", false, true, "Standard volume");
			calcFor.AddOption("Normal", false, true, "Normal volume");
			calcFor.AddOption("Energy", false, true);
			calcFor.AddOption("Mass in air", false, false);

			// Expansibility factor choice for gas. CalcOptn activates kInput. UserEntOptn
			// activates E1Input only under Flow or DiffPress, matching the two solvers that
			// receive EInput.
			OptionGroup expansibilityGroup = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor");
			expansibilityGroup.AddNamedOption("UserEntOptn", "User entered");
			expansibilityGroup.AddNamedOption("CalcOptn", "Calculated", true);

			OptionGroup upOrDown = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature");
			upOrDown.AddNamedOption("UpstrmOptn", "Upstream (T1)", true);
			upOrDown.AddNamedOption("DownstrmOptn", "Downstream (T3)");

			// Referral of the downstream temperature. It is shown only for gas with DownstrmOptn
			// in o_TempOptnGp, and its isenthalpic choice is what brings in the Joule-Thomson
			// group.
			OptionGroup isenOrIsenthalpic = AddOptionGroup(OptionGroupType.Radio, "o_T_ROptnGp", "Temperature referral");
			isenOrIsenthalpic.AddNamedOption("IsenOptn", "Isentropic", true);
			isenOrIsenthalpic.AddNamedOption("IsenthaOptn", "Isenthalpic");

			OptionGroup coefOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule-Thomson Coefficient");
			coefOptnGp.AddNamedOption("UserEntOptn", "User entered", true);
			coefOptnGp.AddNamedOption("CalcOptn", "Calculated");

			OptionGroup isenOrIsentha = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density");
			isenOrIsentha.AddNamedOption("UpstrmOptn", "Upstream (P1)", true);
			isenOrIsentha.AddNamedOption("DownstrmOptn", "Downstream (P2)");

			// Referral of the downstream density, as opposed to o_T_ROptnGp, which refers the
			// temperature. ConfigureMainSubCalc copies this choice into c270 under the different
			// group id DenRefMethOptnGp.
			OptionGroup isenOrIsenthalpic2 = AddOptionGroup(OptionGroupType.Radio, "DenCorrMethOptnGp", "Density referral");
			isenOrIsenthalpic2.AddNamedOption("IsenOptn", "Isentropic", true);
			isenOrIsenthalpic2.AddNamedOption("IsenthaOptn", "Isenthalpic");

			// The calorific value basis decides whether CVvolInput or CVmassInput is shown.
			// ConfigureC262 maps it onto c262's CalVal group, where the ids are Vol and Mass
			// instead of VolBOptn and MassBOptn.
			OptionGroup volOrMass = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value");
			volOrMass.AddNamedOption("VolBOptn", "Volume based", false);
			volOrMass.AddNamedOption("MassBOptn", "Mass based", true);

			// Choosing the volume correction factor method unlocks VCFOptnGp and, through it, the
			// base and normal pressure, temperature and compressibility inputs. ConfigureC261
			// overrides this choice with DensityOptn in the observed-volume-only case.
			OptionGroup densityOrVCF = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Density calculation method");
			densityOrVCF.AddNamedOption("DensityOptn", "Density", true);
			densityOrVCF.AddNamedOption("VolCorrFacOptn", "Volume correction factor", false);

			OptionGroup calcOrUser = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor");
			calcOrUser.AddNamedOption("UserEntOptn", "User entered", true);
			calcOrUser.AddNamedOption("CalcOptn", "Calculated", false);

			// StdDenOptnGp is activated only under gas conditions and is copied to c261. StdDen,
			// further down, is copied to c262 and read by StdDensityForAir. Despite their similar
			// labels, the two groups are independent. RelDen swaps StandardDen for pAirInput and
			// RD and shows c261's computed standard density.
			OptionGroup rdOrDen = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density");
			rdOrDen.AddOption("User", true, true, "User entered");
			rdOrDen.AddOption("RelDen", false, true, "Input as relative density");

			// Decides whether the liquid line density is typed in or calculated. When it is
			// calculated, the solvers receive C262Density from a fresh c262 instead of rhoInput.
			OptionGroup userOrLineDen = AddOptionGroup(OptionGroupType.Radio, "LineDen", "Line Density");
			userOrLineDen.AddOption("User", true, true, "User entered");
			userOrLineDen.AddOption("Calculated", false, true);

			OptionGroup userOrStdDen = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard Density");
			userOrStdDen.AddOption("User", true, true, "User entered");
			userOrStdDen.AddOption("Calculated", false, true);

			// Radio counterpart of CalcFor, used when solving for orifice size or differential
			// pressure; it names which flow rate the user supplies. Any choice except Mass makes
			// the solver's qmInput come from c262's Mass output.
			OptionGroup calcFrom = AddOptionGroup(OptionGroupType.Radio, "From", "Calculate from");
			calcFrom.AddOption("Mass", true, true);
			calcFrom.AddOption("Observed", false, true, "Observed volume");
			calcFrom.AddOption("Standard", false, true, "Standard volume");
			calcFrom.AddOption("Normal", false, true, "Normal volume");

			// Each density calculation method activates its own subset of the detail groups below;
			// see the DenCal rules in InitActivations.
			OptionGroup denCalc = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density Calculation");
			denCalc.AddOption("IP", true, true, "IP Paper II");
			denCalc.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
			denCalc.AddOption("APITab54", false, true, "API 1984-86/Table 54");
			denCalc.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
			denCalc.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
			denCalc.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
			denCalc.AddOption("UserVCF", false, true, "User entered VCF");
			denCalc.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
			denCalc.AddOption("UserRD", false, true, "User entered specific gravity");

			// VapPress2 with Precision2 serve only the APIGPA method. VapPress with Precision
			// serve the IP, IP Table 54, API Table 54 and 1980-86 referral methods. Both pairs
			// reach c262 under their own ids.
			OptionGroup vapOptn = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure");
			vapOptn.AddOption("Include", true, true, "User entered");
			vapOptn.AddOption("Calculated", false, true, "Calculated using TP-15");

			OptionGroup presc = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision");
			presc.AddOption("FullPrec", true, true, "Full precision");
			presc.AddOption("FullRound", false, true, "Full rounding");
			presc.AddOption("InputsOnly", false, true, "Rounding of inputs");

			// A single checkbox. ConfigureC262 therefore copies its Value directly instead of
			// looking up a selected id. When ticked under a calculated density, it activates
			// EqPress.
			OptionGroup VapOptnGp = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour Pressure");
			VapOptnGp.AddOption("VapPress", false, true, "Include");

			OptionGroup PrecOptnGp = AddOptionGroup(OptionGroupType.Radio, "Precision");
			PrecOptnGp.AddOption("Rounding", true, true);
			PrecOptnGp.AddOption("Full", false, true);

			// Used only by the 2004 referral. Its User option activates the Thermal input.
			OptionGroup comGroup = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group");
			comGroup.AddOption("Crude", true, true, "Crude Oil");
			comGroup.AddOption("Fuel", false, true, "Fuel Oils");
			comGroup.AddOption("Jet", false, true, "Jet Fuels");
			comGroup.AddOption("Trans", false, true, "Transition Zone");
			comGroup.AddOption("Gas", false, true, "Gasolines");
			comGroup.AddOption("Lube", false, true, "Lubricating Oil");
			comGroup.AddOption("User", false, true, "User entered");

			// Used by the IP and 1980-86 referral methods. Its Other option activates K0, K1 and
			// K2.
			OptionGroup prodGroup = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product Group");
			prodGroup.AddOption("Crude", true, true, "Crude Oil");
			prodGroup.AddOption("Gas", false, true, "Gasoline Napthenes");
			prodGroup.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
			prodGroup.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
			prodGroup.AddOption("Diesel", false, true, "Diesel and heating oil");
			prodGroup.AddOption("Lube", false, true, "Lubricating oil");
			prodGroup.AddOption("Other", false, true);

			OptionGroup stdT = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature");
			stdT.AddOption("15C", true, true, "15°C");
			stdT.AddOption("60F", false, true, "60°F");

			// Three-way standard temperature used by the 2004 referral, APIGPA and UserRD. The
			// two-way StdTemp above serves IP and the 1980-86 referral.
			OptionGroup stdT2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature");
			stdT2.AddOption("15C", true, true, "15°C");
			stdT2.AddOption("20C", false, true, "20°C");
			stdT2.AddOption("60F", false, true, "60°F");

			// Shown together with Units for the API Table 54 and 1980-86 referral methods.
			OptionGroup denRange = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density Range");
			denRange.AddOption("Auto", true, true);
			denRange.AddOption("350", false, true, "350 to 637 kg/m³");
			denRange.AddOption("637", false, true, "637 to 1074 kg/m³");

			OptionGroup apiUnits = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility");
			apiUnits.AddOption("Metric", true);
			apiUnits.AddOption("US Customary");

		}

		/// <summary>
		/// Reads the fluid group's current state instead of the sender, so the outcome is the same
		/// whichever option raised the event. The input and the C262Density intermediate are
		/// renamed together to keep their labels matching. For gas, rhoInput is the upstream
		/// density fed to the solver. For liquid, the same input is also sent to c262 as LineDen.
		/// </summary>
		private void FluidOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var densityInput = GetInput("rhoInput");
			var C262DensityIntermediate = GetIntermediate("C262Density");
			if (GetOptionGroup(@"o_flOptnGp").GetOption(@"GasOptn").BoolValue)
			{
				densityInput.Name = "Upstream density";
				C262DensityIntermediate.Name = "Upstream density";
			}
			else
			{
				densityInput.Name = "Liquid density";
				C262DensityIntermediate.Name = "Liquid density";
			}
			
		}

		/// <summary>
		/// Qm_air scales C262Mass, so unticking Mass forces Mass in air off. Ticking Mass again
		/// does not turn Mass in air back on.
		/// </summary>
		private void MassOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var CalcForGroup = GetOptionGroup("CalcFor");
			if (!CalcForGroup.GetOption("Mass").BoolValue)
			{
				CalcForGroup.GetOption("Mass in air").Value = false;
			}
		}

		/// <summary>
		/// Inputs are created with display units, but every transfer to a sub-calculation reads
		/// InputUnit as a double. The warning bounds compare that value with kelvin and pascal
		/// figures, and the sub-calculations are switched to SI units at the end so the copied
		/// numbers line up.
		/// </summary>
		protected override void InitInputs()
		{
			// The pipe diameter accepts 0.05 m to 1 m. The orifice diameter below gets only a
			// lower bound of 0.0125 m.
			AddInput("Pipe data", "DuInput", "Pipe diameter", 0, true, new UTLength(), LengthUnits.m).ValidRange = new Range(LengthUnits.m, 0.05, 1);
			AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient", 0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			// Both calibration temperatures default to 20 °C, as do the upstream and downstream
			// process temperatures.
			AddInput("Pipe data", "TDcInput", "Pipe calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Flow element data", "duInput", "Orifice diameter", 0, false, new UTLength(), LengthUnits.m).ValidRange = new Range(LengthUnits.m, 0.0125);
			AddInput("Flow element data", "alphadInput", "Orifice temperature coefficient", 0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			AddInput("Flow element data", "TdcInput", "Orifice calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Flow element data", "drInput", "Drain hole diameter", 0, false, new UTLength(), LengthUnits.m);
			AddInput("Process data", "u1Input", "Dynamic viscosity", 0, true, new UTViscosity(), ViscosityUnits.cP);
			AddInput("Process data", "deltaPInput", "Differential pressure", 0, false, new UTPressure(), PressureUnits.Pa);
			AddInput("Process data", "T1Input", "Upstream temperature", 20, false, new UTTemperature(), TemperatureUnits.Celcius);
			// This overload also takes a warning function. DownstreamTempWarning here, and
			// LinePressureWarning for P1Input, return an empty string when there is nothing to
			// report.
			AddInput("Process data", "Process data", "T3Input", "Downstream temperature", 20, false, new UTTemperature(), TemperatureUnits.Celcius, DownstreamTempWarning);
			AddInput("Process data", "uJTInput", "Joule thomson coefficient", 0, false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperBar);
			AddInput("Process data", "EqPress", "Vapour pressure", 0, false, new UTPressure(), PressureUnits.bara);
			AddInput("Process data", "Process data", "P1Input", "Upstream pressure", 0, false, new UTPressure(), PressureUnits.barg, LinePressureWarning);
			// rhoInput is the most widely used input. Fifteen activation rules target it, and the
			// Configure methods send it to the solvers, to c261 as pInput and to c262 as LineDen.
			// FluidOption_PropertyChanged renames it.
			AddInput("Process data", "rhoInput", "Upstream density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Process data", "StandardDen", "Standard density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddInput("Process data", "NormDen", "Normal density", 0, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
			AddInput("Process data", "rhoDInput", "Downstream density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
			// Shown only when the standard density is entered as a relative density. It is then
			// passed to c261 together with RD.
			AddInput("Process data", "pAirInput","Density of air", 1.22541, false, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Process data", "RD","Relative density", 0, false, new UTScalar());
			AddInput("Process data", "E1Input", "Expansibility factor", 0, false, new UTScalar());
			AddInput("Process data", "kInput", "Isentropic exponent", 0, false, new UTScalar());
			AddInput("Process data", "Z1Input", "Upstream compressibility", 0, false, new UTScalar());
			AddInput("Process data", "Z3Input", "Downstream compressibility", 0, false, new UTScalar());
			AddInput("Process data", "Thermal", "Thermal expansion coefficient", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
			AddInput("Process data", "Mass", "Mass flow rate", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
			AddInput("Process data", "Observed", "Observed volume flow rate", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
			AddInput("Process data", "Standard", "Standard volume flow rate", 0, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
			AddInput("Process data", "Normal", "Normal volume flow rate", 0, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
			AddInput("Corrections", "VCF", "Volume correction factor", 0, false, new UTScalar());
			AddInput("Corrections", "VCFslInput", "Volume correction factor from standard to line density", 0, false, new UTScalar());
			AddInput("Corrections", "VCFnlInput", "Volume correction factor from normal to line density", 0, false, new UTScalar());
			AddInput("Corrections", "VCFsnInput", "Volume correction factor from standard to normal density", 0, false, new UTScalar());
			AddInput("Corrections", "CTL", "Temperature correction factor", 0, false, new UTScalar());
			AddInput("Corrections", "CPL", "Pressure correction factor", 0, false, new UTScalar());
			AddInput("PTZ", "TbInput", "Base temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("PTZ", "PbInput", "Base pressure", 0, false, new UTPressure(), PressureUnits.barg);
			AddInput("PTZ", "ZbInput", "Base compressibilty", 0, false, new UTScalar());
			AddInput("PTZ", "TnInput", "Normal temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("PTZ", "PnInput", "Normal pressure", 0, false, new UTPressure(), PressureUnits.barg);
			AddInput("PTZ", "ZnInput", "Normal compressibilty", 0, false, new UTScalar());
			AddInput("Calorific value", "CVvolInput", "Real calorific value", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
			AddInput("Calorific value", "CVmassInput", "Calorific value", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
			// K0, K1 and K2 use a shorter overload with no separate label. They are activated only
			// when ProdGroup is Other, and are sent to c262 as C262K0 to C262K2.
			AddInput("Inputs", "K0", 0,false, new UTScalar());
			AddInput("Inputs", "K1", 0, false, new UTScalar());
			AddInput("Inputs", "K2", 0, false, new UTScalar());
			AddInput("Inputs","SG", "Specific gravity", 0, false, new UTScalar());

			// Switches every input of the shared sub-calculations to SI units. The values copied
			// into them are SI doubles read from InputUnit, so without this step they would be
			// read in each input's own default unit.
			c261.AllInputsToSiUnit();
			c262.AllInputsToSiUnit();
			c270.AllInputsToSiUnit();
			c273.AllInputsToSiUnit();
			c274.AllInputsToSiUnit();
		}

		protected override void InitConstants()
		{
		}

		/// <summary>
		/// The first id is this calculation's name, used by InitActivations and the warnings. The
		/// string passed to the GetC2xx helper is the sub-calculation's own id and must match its
		/// case exactly. For example, c270 uses e1 and Beta, c274 uses E1 and beta, and c273 uses
		/// B.
		/// </summary>
		protected override void InitIntermediates()
		{
			AddIntermediate("Intermediates", "C270T1", "Upstream Temperature", () => GetC270Intermediate("T1"), false, new UTTemperature(), TemperatureUnits.Kelvin);
			AddIntermediate("Intermediates", "C270d", "Corrected orifice diameter", () => GetC270Intermediate("d"), false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C270D", "Corrected pipe diameter", () => GetC270Intermediate("D"), false, new UTLength(), LengthUnits.m);
			// Overloads carrying a second category argument also attach a warning function.
			// BetaRatioWarning, ExpansibilityWarning and ReynoldsNumberWarning each work out which
			// solver is active for themselves.
			AddIntermediate("Intermediates", "Intermediates", "C270Beta", "Beta ratio", () => GetC270Intermediate("Beta"), false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWarning);
			AddIntermediate("Intermediates", "C270deltaW", "Pressure loss", () => GetC270Intermediate("deltaW"), false, new UTPressure(), PressureUnits.Pa);
			AddIntermediate("Intermediates", "Intermediates", "C270E1", "Expansibility factor", () => GetC270Intermediate("e1"), false, new UTScalar(), ScalarUnits.Scalar, ExpansibilityWarning);
			AddIntermediate("Intermediates", "C270Cd", "Discharge coefficient", () => GetC270Intermediate("Cd"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "Intermediates", "C270Re", "Reynolds number", () => GetC270Intermediate("Re"), false, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
			AddIntermediate("Intermediates", "C270uJT", "Joule-Thomson coefficient", () => GetC270Intermediate("uJT"), false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperBar);
			AddIntermediate("Intermediates", "C270rho", "Density", () => GetC270Intermediate("rho"), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C273d", "Corrected orifice diameter", () => GetC273Intermediate("d"), false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C273D", "Corrected pipe diameter", () => GetC273Intermediate("D"), false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C273Cd", "Discharge coefficient", () => GetC273Intermediate("Cd"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "Intermediates", "C273Re", "Reynold's number", () => GetC273Intermediate("Re"), false, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
			AddIntermediate("Intermediates", "Intermediates", "C273B", "Beta ratio", () => GetC273Intermediate("B"), false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWarning);
			AddIntermediate("Intermediates", "C274D", "Pipe diameter at operating temperature", () => GetC274Intermediate("D"), false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "C274d", "Orifice bore at operating temperature", () => GetC274Intermediate("d"), false, new UTLength(), LengthUnits.m);
			AddIntermediate("Intermediates", "Intermediates", "C274beta", "Beta ratio", () => GetC274Intermediate("beta"), false, new UTScalar(), ScalarUnits.Scalar, BetaRatioWarning);
			AddIntermediate("Intermediates", "C274Cd", "Discharge coefficient", () => GetC274Intermediate("Cd"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "Intermediates", "C274E1", "Expansibility factor", () => GetC274Intermediate("E1"), false, new UTScalar(), ScalarUnits.Scalar, ExpansibilityWarning);
			AddIntermediate("Intermediates", "Intermediates", "C274Re", "Reynold's number", () => GetC274Intermediate("Re"), false, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
			// Shown in bara, while the flow-solve pressure loss C270deltaW is shown in Pa.
			AddIntermediate("Intermediates", "C274deltaW", "Permanent pressure loss", () => GetC274Intermediate("deltaW"), false, new UTPressure(), PressureUnits.bara);
			// The c261 intermediates are read through ConfigureC261. When solving for flow, its
			// mass flow comes from C270qm, so these values follow the flow solver's result.
			AddIntermediate("Intermediates", "C261slVCFOutput", "VCFsl", () => GetC261Intermediate("slVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "C261nlVCFOutput", "VCFnl", () => GetC261Intermediate("nlVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "C261snVCFOutput", "VCFsn", () => GetC261Intermediate("snVCFOutput"), false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "C261pOutput", "Density", () => GetC261Intermediate("pOutput"), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C261psOutput", "Standard density", () => GetC261Intermediate("psOutput"), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C261pnOutput", "Normal density", () => GetC261Intermediate("pnOutput"), false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
			// FluidOption_PropertyChanged relabels this intermediate along with rhoInput. The same
			// id is also read from a fresh c262 in GetParticularC262Output when the line density
			// is calculated.
			AddIntermediate("Intermediates", "C262Density", "Line density", () => GetC262Intermediate("C262Density"), false, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate("Intermediates", "C262StdDensity", "Standard density", () => GetC262Intermediate("C262StdDensity"), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
		}

		/// <summary>
		/// InitActivations shows the c261 observed, standard, normal and energy outputs for gas and
		/// the matching c262 set for liquid. C262Mass serves the orifice and differential pressure
		/// solves when a volume flow is given.
		/// </summary>
		protected override void InitOutputs()
		{

			AddOutput("Flow rates", "C270qm", "Mass", () => GetC270Output("qm"), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
			// Differential pressure from c273, shown in bara.
			AddOutput("Output", "C273deltap", "Differential pressure", () => GetC273Output("deltap"), false, new UTPressure(), PressureUnits.bara);
			AddOutput("Output", "C274duO", "Orifice diameter", () => GetC274Output("duO"), false, new UTLength(), LengthUnits.m);
			AddOutput("Flow rates", "C261QvOutput", "Observed volume", () => GetC261Output("QvOutput"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
			AddOutput("Flow rates", "C261QsOutput", "Standard volume", () => GetC261Output("QsOutput"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
			AddOutput("Flow rates", "C261QnOutput", "Normal volume", () => GetC261Output("QnOutput"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
			AddOutput("Flow rates", "C261QeOutput", "Energy", () => GetC261Output("QeOutput"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
			AddOutput("Flow rates", "C262Mass", "Mass", () => GetC262Output("Mass"), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
			AddOutput("Flow rates", "C262Observed", "Observed volume", () => GetC262Output("Observed"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
			AddOutput("Flow rates", "C262Standard", "Standard volume", () => GetC262Output("Standard"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
			AddOutput("Flow rates", "C262Normal", "Normal volume", () => GetC262Output("Normal"), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
			AddOutput("Flow rates", "C262Energy", "Energy", () => GetC262Output("Energy"), false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);
			// Qm_air divides by the standard density, so it needs a non-zero standard density.
			AddOutput("Flow rates", "Qm_air", "Mass in air flow rate", () => Qm_air(), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

		}

		/// <summary>
		/// Activates(target) ties the target to an option alone; the two-argument forms add one
		/// more option or a list of options. The same target is often registered several times with
		/// different lists, one per combination of choices under which it should appear. To learn
		/// why an item shows, search for every rule that names it.
		/// </summary>
		protected override void InitActivations()
		{
			// Rules for solving flow rate. The c270 intermediates, the c261 gas outputs and the
			// c262 liquid outputs appear only under this option.
			Option solveFlow = GetOptionGroup("SolveFor").GetOption("Flow");
			solveFlow.Activates(GetOptionGroup("CalcFor"));
			solveFlow.Activates(GetOptionGroup("o_EOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			solveFlow.Activates(GetOptionGroup("o_TempOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			solveFlow.Activates(GetOptionGroup("o_T_ROptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn") });
			// The Joule-Thomson group needs gas, downstream temperature and isenthalpic referral
			// together. Its CalcOptn in turn shows C270uJT, and its UserEntOptn shows uJTInput.
			solveFlow.Activates(GetOptionGroup("o_JTOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn") });
			solveFlow.Activates(GetOptionGroup("o_DenOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			solveFlow.Activates(GetOptionGroup("DenCorrMethOptnGp"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
			solveFlow.Activates(GetOptionGroup("CalValOptnGp"), GetOptionGroup("CalcFor").GetOption("Energy"));
			// MethOptnGp is offered to gas in three cases: volume-based energy, standard volume
			// and normal volume. Each case is registered as its own list.
			var densityOptions = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") };
			solveFlow.Activates(GetOptionGroup("MethOptnGp"), densityOptions);
			var calcDOrStd = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard") };
			solveFlow.Activates(GetOptionGroup("MethOptnGp"), calcDOrStd);
			var calcDOrNorm = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal") };
			solveFlow.Activates(GetOptionGroup("MethOptnGp"), calcDOrNorm);
			var cfOptions = new List<Option>() { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetOptionGroup("VCFOptnGp"), cfOptions);
			var cfOptions2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetOptionGroup("VCFOptnGp"), cfOptions2);
			var cfOptions3 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetOptionGroup("VCFOptnGp"), cfOptions3);
			// LineDen appears for a liquid with Mass, Observed or Standard ticked. These are the
			// same three choices for which ConfigureMainSubCalc uses the calculated line density
			// when LineDen is Calculated.
			var linedenOrLiquid = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Mass") };
			solveFlow.Activates(GetOptionGroup("LineDen"), linedenOrLiquid);
			var linedenOrLiq = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Observed") };
			solveFlow.Activates(GetOptionGroup("LineDen"), linedenOrLiq);
			var linedenOrLid = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Standard") };
			solveFlow.Activates(GetOptionGroup("LineDen"), linedenOrLid);
			var stdOrLiq = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Standard") };
			solveFlow.Activates(GetOptionGroup("StdDen"), stdOrLiq);
			// Orifice diameter and differential pressure are the knowns when solving for flow.
			solveFlow.Activates(GetInput("duInput"));
			solveFlow.Activates(GetInput("deltaPInput"));
			solveFlow.Activates(GetIntermediate("C270D"));
			solveFlow.Activates(GetIntermediate("C270Beta"));
			solveFlow.Activates(GetIntermediate("C270deltaW"));
			solveFlow.Activates(GetIntermediate("C270E1"));
			// C270rho shows only for gas with downstream density, the case in which ConfigureC261
			// takes pInput from it. C270T1 likewise matches the gas-with-downstream-temperature
			// case that feeds c261's TInput.
			solveFlow.Activates(GetIntermediate("C270rho"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") });
			solveFlow.Activates(GetIntermediate("C270Cd"));
			solveFlow.Activates(GetIntermediate("C270Re"));
			solveFlow.Activates(GetIntermediate("C270T1"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn") });
			solveFlow.Activates(GetIntermediate("C270d"));
			solveFlow.Activates(GetIntermediate("C270uJT"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn"), GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn") });
			// The VCF intermediates appear only with the volume correction factor method and a
			// calculated VCF. VCFsl appears for standard volume or volume-based energy, and VCFnl
			// for normal volume.
			var C261slVCFOptn = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn") };
			solveFlow.Activates(GetIntermediate("C261slVCFOutput"), C261slVCFOptn);
			var C261slVCFOptn2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn") };
			solveFlow.Activates(GetIntermediate("C261slVCFOutput"), C261slVCFOptn2);
			var C261nlVCFOptn = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn") };
			solveFlow.Activates(GetIntermediate("C261nlVCFOutput"), C261nlVCFOptn);
			// ConfigureMainSubCalc tests C261pOutput.IsActive to decide whether the flow solver's
			// density comes from GetC261DensityIntermediate. This rule (gas, Observed and the VCF
			// method) therefore also decides the density source.
			var C261pOptn = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Observed"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetIntermediate("C261pOutput"), C261pOptn);
			var C261psOptn = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetIntermediate("C261psOutput"), C261psOptn);
			var C261psOptn2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetIntermediate("C261psOutput"), C261psOptn2);
			var C261pnOptn = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") };
			solveFlow.Activates(GetIntermediate("C261pnOutput"), C261pnOptn);
			solveFlow.Activates(GetOutput("C270qm"));
			// Each c261 output needs gas plus the matching CalcFor tick. The c262 outputs below
			// need liquid plus the same tick, so at most one of each pair is shown.
			var outputc261Observed = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Observed") };
			solveFlow.Activates(GetOutput("C261QvOutput"), outputc261Observed);
			var outputc261Standard = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Standard") };
			solveFlow.Activates(GetOutput("C261QsOutput"), outputc261Standard);
			var outputc261Normal = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Normal") };
			solveFlow.Activates(GetOutput("C261QnOutput"), outputc261Normal);
			var outputc261Energy = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalcFor").GetOption("Energy") };
			solveFlow.Activates(GetOutput("C261QeOutput"), outputc261Energy);
			var outputc262Observed = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Observed") };
			solveFlow.Activates(GetOutput("C262Observed"), outputc262Observed);
			var outputc262Standard = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Standard") };
			solveFlow.Activates(GetOutput("C262Standard"), outputc262Standard);
			var outputc262Normal = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Normal") };
			solveFlow.Activates(GetOutput("C262Normal"), outputc262Normal);
			var outputc262Energy = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("CalcFor").GetOption("Energy") };
			solveFlow.Activates(GetOutput("C262Energy"), outputc262Energy);

			// Solving for orifice size makes T1Input and deltaPInput the knowns and shows the c274
			// intermediates. duInput is left out because c274 produces the bore as C274duO.
			Option solveOrifice = GetOptionGroup("SolveFor").GetOption("Orifice");
			solveOrifice.Activates(GetOptionGroup("From"));
			var linedenOrLiq1 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Observed") };
			solveOrifice.Activates(GetOptionGroup("LineDen"), linedenOrLiq1);
			var linedenOrLid1 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") };
			solveOrifice.Activates(GetOptionGroup("LineDen"), linedenOrLid1);
			var stdOrLiq1 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") };
			solveOrifice.Activates(GetOptionGroup("StdDen"), stdOrLiq1);
			solveOrifice.Activates(GetInput("T1Input"));
			solveOrifice.Activates(GetInput("deltaPInput"));
			var kOptn = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
			solveOrifice.Activates(GetInput("kInput"), kOptn);
			var inputOptn = new List<Option> { GetOptionGroup("From").GetOption("Standard"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") };
			solveOrifice.Activates(GetInput("StandardDen"), inputOptn);
			var inputOptn1 = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
			// rhoInput is always shown for gas. For a liquid it is shown only when From is Normal
			// or Mass. With Observed or Standard, the LineDen group is shown instead, and its User
			// option brings rhoInput back.
			solveOrifice.Activates(GetInput("rhoInput"), inputOptn1);
			var inputOptn2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Normal") };
			solveOrifice.Activates(GetInput("rhoInput"), inputOptn2);
			var inputOptn3 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Mass") };
			solveOrifice.Activates(GetInput("rhoInput"), inputOptn3);
			solveOrifice.Activates(GetIntermediate("C274D"));
			solveOrifice.Activates(GetIntermediate("C274d"));
			solveOrifice.Activates(GetIntermediate("C274beta"));
			solveOrifice.Activates(GetIntermediate("C274Cd"));
			solveOrifice.Activates(GetIntermediate("C274E1"));
			solveOrifice.Activates(GetIntermediate("C274Re"));
			solveOrifice.Activates(GetIntermediate("C274deltaW"));
			// C262Mass is shown whenever From is a volume, since that mass is what becomes the
			// solver's qmInput.
			solveOrifice.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Observed"));
			solveOrifice.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Standard"));
			solveOrifice.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Normal"));
			solveOrifice.Activates(GetOutput("C274duO"));

			// Mirrors the orifice-size block but activates duInput instead of deltaPInput,
			// together with the c273 intermediates. The expansibility group is offered for gas
			// because c273 receives EInput.
			Option solveDiffPress = GetOptionGroup("SolveFor").GetOption("DiffPress");
			solveDiffPress.Activates(GetOptionGroup("From"));
			solveDiffPress.Activates(GetOptionGroup("o_EOptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			var linedenOrLiq2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Observed") };
			solveDiffPress.Activates(GetOptionGroup("LineDen"), linedenOrLiq2);
			var linedenOrLid2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") };
			solveDiffPress.Activates(GetOptionGroup("LineDen"), linedenOrLid2);
			var stdOrLiq2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Standard") };
			solveDiffPress.Activates(GetOptionGroup("StdDen"), stdOrLiq2);
			solveDiffPress.Activates(GetInput("T1Input"));
			solveDiffPress.Activates(GetInput("duInput"));
			var inputOptn4 = new List<Option> { GetOptionGroup("From").GetOption("Standard"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") };
			solveDiffPress.Activates(GetInput("StandardDen"), inputOptn4);
			var inputOptn5 = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
			solveDiffPress.Activates(GetInput("rhoInput"), inputOptn5);
			var inputOptn6 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Normal") };
			solveDiffPress.Activates(GetInput("rhoInput"), inputOptn6);
			var inputOptn7 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("From").GetOption("Mass") };
			solveDiffPress.Activates(GetInput("rhoInput"), inputOptn7);
			solveDiffPress.Activates(GetIntermediate("C273d"));
			solveDiffPress.Activates(GetIntermediate("C273D"));
			solveDiffPress.Activates(GetIntermediate("C273B"));
			solveDiffPress.Activates(GetIntermediate("C273Cd"));
			solveDiffPress.Activates(GetIntermediate("C273Re"));
			solveDiffPress.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Observed"));
			solveDiffPress.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Standard"));
			solveDiffPress.Activates(GetOutput("C262Mass"), GetOptionGroup("From").GetOption("Normal"));
			solveDiffPress.Activates(GetOutput("C273deltap"));

			// drInput is shown only for the BS1042Optn drain hole choice.
			GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").Activates(GetInput("drInput"));

			// IP needs the vapour pressure, precision, product group and two-way standard
			// temperature choices. The blocks below list what each other DenCal method needs.
			Option denCal277 = GetOptionGroup("DenCal").GetOption("IP");
			denCal277.Activates(GetOptionGroup("VapPress"));
			denCal277.Activates(GetOptionGroup("Precision"));
			denCal277.Activates(GetOptionGroup("ProdGroup"));
			denCal277.Activates(GetOptionGroup("StdTemp"));

			Option denCal321 = GetOptionGroup("DenCal").GetOption("IPTab54");
			denCal321.Activates(GetOptionGroup("VapPress"));
			denCal321.Activates(GetOptionGroup("Precision"));

			Option denCal319 = GetOptionGroup("DenCal").GetOption("APITab54");
			denCal319.Activates(GetOptionGroup("VapPress"));
			denCal319.Activates(GetOptionGroup("Precision"));
			denCal319.Activates(GetOptionGroup("DenRange"));
			denCal319.Activates(GetOptionGroup("Units"));

			Option denCal320 = GetOptionGroup("DenCal").GetOption("APIDenRef84");
			denCal320.Activates(GetOptionGroup("VapPress"));
			denCal320.Activates(GetOptionGroup("Precision"));
			denCal320.Activates(GetOptionGroup("ProdGroup"));
			denCal320.Activates(GetOptionGroup("StdTemp"));
			denCal320.Activates(GetOptionGroup("DenRange"));
			denCal320.Activates(GetOptionGroup("Units"));

			// The 2004 referral uses the commodity group and the three-way standard temperature
			// instead of the product group and the precision settings.
			Option denCal323 = GetOptionGroup("DenCal").GetOption("APIDenRef04");
			denCal323.Activates(GetOptionGroup("ComGroup"));
			denCal323.Activates(GetOptionGroup("StdTemp2"));
			denCal323.Activates(GetOptionGroup("StdTemp2"));

			// APIGPA uses the second vapour-pressure and precision pair, which are sent to c262
			// under their own ids.
			Option denCal322 = GetOptionGroup("DenCal").GetOption("APIGPA");
			denCal322.Activates(GetOptionGroup("VapPress2"));
			denCal322.Activates(GetOptionGroup("Precision2"));
			denCal322.Activates(GetOptionGroup("StdTemp2"));

			GetOptionGroup("DenCal").GetOption("UserRD").Activates(GetOptionGroup("StdTemp2"));

			// The upstream temperature choice shows T1Input and the downstream choice shows
			// T3Input. T3Input is also needed for isenthalpic referral of the downstream density.
			GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Activates(GetInput("T1Input"));
			GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(GetInput("T3Input"));
			GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").Activates(GetInput("T3Input"), GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenthaOptn"));
			GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").Activates(GetInput("uJTInput"));

			// With a calculated standard density, DenCal is shown and each method pulls in its own
			// inputs. P1Input is shown for every named non-user method. CTL and CPL, SG and VCF
			// are shown for the matching user-entered methods. EqPress is shown for the 2004
			// referral or when either vapour-pressure include option is on.
			Option stdDensity = GetOptionGroup("StdDen").GetOption("Calculated");
			stdDensity.Activates(GetOptionGroup("DenCal"));
			stdDensity.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			stdDensity.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			stdDensity.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
			stdDensity.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
			stdDensity.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IP"));
			stdDensity.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IPTab54"));
			stdDensity.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APITab54"));
			stdDensity.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
			stdDensity.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			stdDensity.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIGPA"));
			stdDensity.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
			stdDensity.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
			stdDensity.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
			stdDensity.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
			stdDensity.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			stdDensity.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			stdDensity.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
			stdDensity.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
			// For liquids this shows the calculated standard density that StdDensityForAir reads
			// in place of StandardDen.
			stdDensity.Activates(GetIntermediate("C262StdDensity"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

			Option stdDenUser = GetOptionGroup("StdDen").GetOption("User");
			stdDenUser.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
			stdDenUser.Activates(GetInput("StandardDen"), new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });

			// Mirrors the calculated standard density rules, adding StandardDen for liquids and
			// the C262Density intermediate that the solvers take as their liquid density.
			Option lineDen = GetOptionGroup("LineDen").GetOption("Calculated");
			lineDen.Activates(GetOptionGroup("DenCal"));
			lineDen.Activates(GetInput("EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			lineDen.Activates(GetInput("EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
			lineDen.Activates(GetInput("EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
			lineDen.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IP"));
			lineDen.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("IPTab54"));
			lineDen.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APITab54"));
			lineDen.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
			lineDen.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
			lineDen.Activates(GetInput("P1Input"), GetOptionGroup("DenCal").GetOption("APIGPA"));
			lineDen.Activates(GetInput("Thermal"), GetOptionGroup("ComGroup").GetOption("User"));
			lineDen.Activates(GetInput("K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
			lineDen.Activates(GetInput("K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
			lineDen.Activates(GetInput("K2"), GetOptionGroup("ProdGroup").GetOption("Other"));
			lineDen.Activates(GetInput("CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			lineDen.Activates(GetInput("CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
			lineDen.Activates(GetInput("SG"), GetOptionGroup("DenCal").GetOption("UserRD"));
			lineDen.Activates(GetInput("VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
			lineDen.Activates(GetInput("StandardDen"), new List<Option>() { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
			lineDen.Activates(GetInput("StandardDen"), new List<Option>() { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn") });
			lineDen.Activates(GetIntermediate("C262Density"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			Option lineDenUser = GetOptionGroup("LineDen").GetOption("User");
			lineDenUser.Activates(GetInput("rhoInput"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));

			// Every gas case needs P1Input. rhoDInput is needed only for downstream density in a
			// flow solve. E1Input is needed only for a user-entered expansibility factor in the
			// flow or differential pressure solve.
			Option fluidOptions = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
			fluidOptions.Activates(GetInput("P1Input"));
			fluidOptions.Activates(GetInput("rhoDInput"), new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("SolveFor").GetOption("Flow") });
			fluidOptions.Activates(GetInput("E1Input"), new List<Option> { GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn"), GetOptionGroup("SolveFor").GetOption("Flow") });
			fluidOptions.Activates(GetInput("E1Input"), new List<Option> { GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn"), GetOptionGroup("SolveFor").GetOption("DiffPress") });
			GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Activates(GetInput("T1Input"));
			// kInput is needed by isentropic density referral, by calculated expansibility and by
			// isentropic referral of the downstream temperature.
			GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenOptn").Activates(GetInput("kInput"));
			GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Activates(GetInput("kInput"));
			GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Activates(GetInput("kInput"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn"));
			// Isenthalpic density referral needs both compressibilities. A calculated VCF needs
			// Z1Input, which ConfigureC261 sends as ZInput.
			Option Z1input = GetOptionGroup("DenCorrMethOptnGp").GetOption("IsenthaOptn");
			Z1input.Activates(GetInput("Z1Input"));
			Z1input.Activates(GetInput("Z3Input"));
			GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").Activates(GetInput("Z1Input"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"));
			// Each From choice shows its matching flow rate input, and Normal also shows NormDen.
			// Mass additionally shows rhoInput for gas at upstream density.
			Option comTypeOption = GetOptionGroup("From").GetOption("Mass");
			comTypeOption.Activates(GetInput("Mass"));
			var densityInput = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") };
			comTypeOption.Activates(GetInput("rhoInput"), densityInput);
			GetOptionGroup("From").GetOption("Observed").Activates(GetInput("Observed"));
			GetOptionGroup("From").GetOption("Standard").Activates(GetInput("Standard"));
			Option comTypeOption1 = GetOptionGroup("From").GetOption("Normal");
			comTypeOption1.Activates(GetInput("Normal"));
			comTypeOption1.Activates(GetInput("NormDen"));
			// A calculated VCF needs the base pressure, temperature and compressibility for
			// observed volume, standard volume and volume-based energy, and the normal set for
			// normal volume.
			Option VCFtype = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");
			VCFtype.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
			VCFtype.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
			VCFtype.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
			VCFtype.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
			VCFtype.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Observed"));
			VCFtype.Activates(GetInput("TbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
			VCFtype.Activates(GetInput("PbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
			VCFtype.Activates(GetInput("ZbInput"), GetOptionGroup("CalcFor").GetOption("Standard"));
			VCFtype.Activates(GetInput("TbInput"), new List<Option>() { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
			VCFtype.Activates(GetInput("PbInput"), new List<Option>() { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
			VCFtype.Activates(GetInput("ZbInput"), new List<Option>() { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn") });
			VCFtype.Activates(GetInput("TnInput"), new List<Option>() { GetOptionGroup("CalcFor").GetOption("Normal") });
			VCFtype.Activates(GetInput("PnInput"), new List<Option>() { GetOptionGroup("CalcFor").GetOption("Normal") });
			VCFtype.Activates(GetInput("ZnInput"), new List<Option>() { GetOptionGroup("CalcFor").GetOption("Normal") });
			Option volOrMass = GetOptionGroup("CalValOptnGp").GetOption("VolBOptn");
			volOrMass.Activates(GetOptionGroup("StdDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			volOrMass.Activates(GetInput("CVvolInput"));
			GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(GetInput("CVmassInput"));
			// CalcFor Mass shows rhoInput for a liquid with a user line density or for a gas at
			// upstream density. It offers Mass in air only for liquids.
			Option calcForoption = GetOptionGroup("CalcFor").GetOption("Mass");
			var inputO = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("LineDen").GetOption("User") };
			calcForoption.Activates(GetInput("rhoInput"), inputO);
			var inputO1 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") };
			calcForoption.Activates(GetInput("rhoInput"), inputO1);
			calcForoption.Activates(GetOptionGroup("CalcFor").GetOption("Mass in air"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			// Mass in air shows Qm_air for liquids and brings in StdDen, plus StandardDen when
			// that is user entered. These are the values StdDensityForAir reads.
			Option CFMassair = GetOptionGroup("CalcFor").GetOption("Mass in air");
			CFMassair.Activates(GetOutput("Qm_air"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			CFMassair.Activates(GetOptionGroup("StdDen"));
			var inputO2 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"), GetOptionGroup("StdDen").GetOption("User") };
			CFMassair.Activates(GetInput("StandardDen"), inputO2);

			// For gas with the density method, each volume basis needs rhoInput at upstream
			// density. Standard volume and volume-based energy also need the StdDenOptnGp choice,
			// and normal volume needs NormDen.
			var observedRho = new List<Option>() { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn") };
			GetOptionGroup("CalcFor").GetOption("Observed").Activates(GetInput("rhoInput"), observedRho);
			Option calcForoption1 = GetOptionGroup("CalcFor").GetOption("Standard");
			calcForoption1.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option>() { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });
			var inputO3 = new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") };
			calcForoption1.Activates(GetInput("rhoInput"), inputO3);
			Option calcForoption2 = GetOptionGroup("CalcFor").GetOption("Normal");
			calcForoption2.Activates(GetInput("NormDen"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
			var inputO4 = new List<Option> { GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") };
			calcForoption2.Activates(GetInput("NormDen"), inputO4);
			var inputO5 = new List<Option> { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") };
			calcForoption2.Activates(GetInput("rhoInput"), inputO5);
			var inputO6 = new List<Option>() { GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") };
			GetOptionGroup("CalcFor").GetOption("Energy").Activates(GetOptionGroup("StdDenOptnGp"), inputO6);
			// User-entered VCFs: VCFslInput serves standard volume and volume-based energy, and
			// VCFnlInput serves normal volume. Each is registered once for upstream and once for
			// downstream density.
			Option vcfUserOption = GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");
			var vcfOptions = new List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") };
			vcfUserOption.Activates(GetInput("VCFslInput"), vcfOptions);
			var vcfOptions1 = new List<Option> { GetOptionGroup("CalcFor").GetOption("Standard"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") };
			vcfUserOption.Activates(GetInput("VCFslInput"), vcfOptions1);
			var vcfOptions2 = new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") };
			vcfUserOption.Activates(GetInput("VCFnlInput"), vcfOptions2);
			var vcfOptions3 = new List<Option> { GetOptionGroup("CalcFor").GetOption("Normal"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") };
			vcfUserOption.Activates(GetInput("VCFnlInput"), vcfOptions3);
			var vcfOptions4 = new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn") };
			vcfUserOption.Activates(GetInput("VCFslInput"), vcfOptions4);
			var vcfOptions5 = new List<Option> { GetOptionGroup("CalcFor").GetOption("Energy"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn") };
			vcfUserOption.Activates(GetInput("VCFslInput"), vcfOptions5);
			// StdDenOptnGp's user option shows StandardDen. RelDen instead shows pAirInput and RD
			// and reveals c261's standard density intermediate.
			GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(GetInput("StandardDen"));
			Option C261pInputOption = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");
			C261pInputOption.Activates(GetInput("pAirInput"));
			C261pInputOption.Activates(GetInput("RD"));
			C261pInputOption.Activates(GetIntermediate("C261psOutput"));

		}


		/// <summary>
		/// Applies a fixed linear map to the standard density returned by StdDensityForAir.
		/// Example: a standard density of 1000 gives 1000 × 1.000149926 − 1.199407795 =
		/// 998.950518205.
		/// </summary>
		protected double rhos_air()
		{
			return StdDensityForAir() * 1.000149926 - 1.199407795;
		}

		/// <summary>
		/// Takes the standard density from c262's calculated intermediate when StdDen is
		/// Calculated, otherwise from the StandardDen input. This matches the two StdDen choices
		/// that Mass in air activates.
		/// </summary>
		protected double StdDensityForAir()
		{
			if (GetOptionGroup("StdDen").GetOption("Calculated").BoolValue)
				return (double)GetIntermediate("C262StdDensity").OutputUnit;
			return (double)GetInput("StandardDen").InputUnit;
		}

		/// <summary>
		/// Example: with C262Mass at 10 and a standard density of 1000, the result is 10 ×
		/// 998.950518205 / 1000 ≈ 9.9895.
		/// </summary>
		private double Qm_air()
		{
			return (double)GetOutput("C262Mass").OutputUnit * rhos_air() / StdDensityForAir();
		}

		/// <summary>
		/// Warns only for gas, when the downstream-to-upstream pressure ratio falls below 0.75.
		/// Example: P1 of 200000 with deltaP of 60000 gives 140000 / 200000 = 0.7, which triggers
		/// the message; a deltaP of 40000 gives 0.8 and returns an empty string.
		/// </summary>
		private string ExpansibilityWarning()
		{
			var p1 = (double)GetInput("P1Input").InputUnit;
			var deltaP = (double)GetInput("deltaPInput").InputUnit;
			if (((p1 - deltaP) / p1 < 0.75) && GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				return "Pressure ratio does not meet requirements for expansibility factor equation";
			return string.Empty;
		}
		/// <summary>
		/// Applies only when a downstream temperature is referred isenthalpically with a calculated
		/// Joule-Thomson coefficient. Under those choices T3 must lie within 273.15 K to 373.15 K
		/// (0 °C to 100 °C), inclusive at both ends.
		/// </summary>
		private string DownstreamTempWarning()
		{
			if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue && GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn").BoolValue && GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue)
			{
				if ((double)(GetInput("T3Input").InputUnit) < 273.15 || (double)(GetInput("T3Input").InputUnit) > 373.15)
					return "Temperature is outside limits for Joule-Thomson temperature referral";
			}
			return string.Empty;
		}
		/// <summary>
		/// Uses the same three conditions as the temperature check. P1 must lie within 100000 Pa to
		/// 20000000 Pa (1 bar to 200 bar), inclusive.
		/// </summary>
		private string LinePressureWarning()
		{
			if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue && GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn").BoolValue && GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").BoolValue)
			{
				if ((double)(GetInput("P1Input").InputUnit) < 100000 || (double)(GetInput("P1Input").InputUnit) > 20000000)
					return "Line pressure is outside limits for Joule-Thomson temperature referral";
			}
			return string.Empty;
		}

		/// <summary>
		/// Picks beta, Reynolds number and pipe diameter from the intermediates of the solver that
		/// SolveFor selects, then applies the limits for the chosen standard and tapping type. An
		/// empty string means no limit was broken.
		/// </summary>
		private string ReynoldsNumberWarning()
		{
			double reNumber, beta, pipeD;
			if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				beta = (double)GetIntermediate("C270Beta").OutputUnit;
				reNumber = (double)GetIntermediate("C270Re").OutputUnit;
				pipeD = (double)GetIntermediate("C270D").OutputUnit;
			}
			else if (GetOptionGroup("SolveFor").GetOption("Orifice").BoolValue)
			{
				beta = (double)GetIntermediate("C274beta").OutputUnit;
				reNumber = (double)GetIntermediate("C274Re").OutputUnit;
				pipeD = (double)GetIntermediate("C274D").OutputUnit;

			}
			else
			{
				beta = (double)GetIntermediate("C273B").OutputUnit;
				reNumber = (double)GetIntermediate("C273Re").OutputUnit;
				pipeD = (double)GetIntermediate("C273D").OutputUnit;

			}

			// 2003 standard. With D / D2 or corner tappings, beta up to 0.56 needs Re of at least
			// 5000, and above that Re of at least 16000 × beta²; for beta 0.6 the threshold is
			// 5760. With flange tappings, Re must reach both 5000 and 170000 × beta² × D; for beta
			// 0.5 and D 0.2 that is 8500. If no 2003 limit is broken, control falls through to the
			// next block, whose condition is false under 2003.
			if (GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").BoolValue)
			{
				if ((GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").BoolValue || GetOptionGroup("o_tappOptnGp").GetOption("CornerOptn").BoolValue) && ((beta <= .56 && reNumber < 5000) || (beta > .56 && reNumber < 16000 * Math.Pow(beta, 2.0))))
					return "Reynolds number outside limits";
				else if (GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").BoolValue && (reNumber < 5000 || reNumber < 170000 * Math.Pow(beta, 2.0) * pipeD))
					return "Reynolds number outside limits";
			}
			// 1991 and 1998 standards. Corner tappings need Re of 5000 for beta up to 0.45 and
			// 10000 above that. Flange and D / D2 tappings need Re of at least 1.26e6 × beta² × D;
			// for beta 0.5 and D 0.2 that is 63000.
			if (GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue || GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").BoolValue)
			{
				if (GetOptionGroup("o_tappOptnGp").GetOption("CornerOptn").BoolValue && ((beta <= .45 && reNumber < 5000) || (beta > .45 && reNumber < 10000)))
					return "Reynolds number outside limits";
				else if ((GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").BoolValue || GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").BoolValue) && reNumber < 1.26e6 * Math.Pow(beta, 2.0) * pipeD)
					return "Reynolds number outside limits";


			}
			return string.Empty;
		}

		/// <summary>
		/// The allowed beta range is 0.1 to 0.75 under 2003 and 0.2 to 0.75 under 1991 and 1998,
		/// inclusive. Example: a beta of 0.15 warns under 1991 but passes under 2003.
		/// </summary>
		private string BetaRatioWarning()
		{
			double beta;
			if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				beta = (double)GetIntermediate("C270Beta").OutputUnit;
			}
			else if (GetOptionGroup("SolveFor").GetOption("Orifice").BoolValue)
			{
				beta = (double)GetIntermediate("C274beta").OutputUnit;
			}
			else
			{
				beta = (double)GetIntermediate("C273B").OutputUnit;
			}
			if (GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").BoolValue && (beta < 0.1 || beta > 0.75))
				return "Diameter ratio outside limits";
			else if ((GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue || GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").BoolValue) && (beta < 0.2 || beta > 0.75))
				return "Diameter ratio outside limits";

			return string.Empty;
		}


		/// <summary>
		/// Loads the solver chosen by SolveFor with this calculation's state. It copies selected
		/// radio options by id into same-named groups, picks a density source, then copies the
		/// remaining inputs as SI doubles. Only the chosen solver is touched, so c270 values are
		/// refreshed only while SolveFor is Flow, and likewise c274 and c273 under their own
		/// options.
		/// </summary>
		private void ConfigureMainSubCalc()
		{

			Calculation c;
			var calcForOption = GetOptionGroup("SolveFor");
			IOption ioption;
			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				c = c270;

				// Pattern used throughout this file: find the one option that is on in this
				// calculation's group and switch on the option with the same Id in the
				// sub-calculation. Every copied group needs a selected option, which the true
				// flags in InitOptionGroups supply. With none selected, FirstOrDefault gives null
				// and reading Id throws.
				ioption = GetOptionGroup("o_StdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_StdOptnGp").GetOption(ioption.Id).Value = true;

				//options
				ioption = GetOptionGroup("o_tappOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_tappOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_drainOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_drainOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_flOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_EOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_TempOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_TempOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_T_ROptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_T_ROptnGp").GetOption(ioption.Id).Value = true;

				ioption = GetOptionGroup("o_JTOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_JTOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_DenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_DenOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("DenCorrMethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				// The density referral choice is sent to c270 under the group id DenRefMethOptnGp;
				// the option ids themselves are shared.
				c.GetOptionGroup("DenRefMethOptnGp").GetOption(ioption.Id).Value = true;

				// Example: for a liquid with CalcFor Mass and LineDen Calculated, c270's rhoInput
				// is C262Density from a fresh c262. For a gas, it is c261's pOutput when
				// C261pOutput is active and rhoInput otherwise. A liquid with only Normal or
				// Energy ticked reaches the inner else and uses the same c261-or-rhoInput test.
				if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					if ((GetOptionGroup("CalcFor").GetOption("Mass").BoolValue || GetOptionGroup("CalcFor").GetOption("Observed").BoolValue || (GetOptionGroup("CalcFor").GetOption("Standard").BoolValue)))
					{
						if (GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
						{
							// GetParticularC262Output builds its own C262, so this lookup does not
							// disturb the shared c262 field.
							c.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);
						}
						else
						{
							if (GetIntermediate("C261pOutput").IsActive)
							{
								// GetC261DensityIntermediate likewise works on a new C261 and
								// leaves the shared c261 field as it was.
								c.GetInput("rhoInput").Value = GetC261DensityIntermediate();
							}
							else
							{
								c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
							}
						}
					}
					else
					{
						if (GetIntermediate("C261pOutput").IsActive)
						{
							c.GetInput("rhoInput").Value = GetC261DensityIntermediate();
						}
						else
						{
							c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
						}
					}
				}
				else
				{
					if (GetIntermediate("C261pOutput").IsActive)
					{
						c.GetInput("rhoInput").Value = GetC261DensityIntermediate();
					}
					else
					{
						c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
					}
				}

				// The remaining inputs are copied one to one as SI values. The only rename is
				// E1Input, which c270 receives as EInput.
				c.GetInput("DuInput").Value = (double)(GetInput("DuInput").InputUnit);
				c.GetInput("alphaDInput").Value = (double)(GetInput("alphaDInput").InputUnit);
				c.GetInput("TDcInput").Value = (double)(GetInput("TDcInput").InputUnit);
				c.GetInput("drInput").Value = (double)(GetInput("drInput").InputUnit);
				c.GetInput("duInput").Value = (double)(GetInput("duInput").InputUnit);
				c.GetInput("alphadInput").Value = (double)(GetInput("alphadInput").InputUnit);
				c.GetInput("TdcInput").Value = (double)(GetInput("TdcInput").InputUnit);
				c.GetInput("deltaPInput").Value = (double)(GetInput("deltaPInput").InputUnit);
				c.GetInput("u1Input").Value = (double)(GetInput("u1Input").InputUnit);
				c.GetInput("T1Input").Value = (double)(GetInput("T1Input").InputUnit);
				c.GetInput("T3Input").Value = (double)(GetInput("T3Input").InputUnit);
				c.GetInput("uJTInput").Value = (double)(GetInput("uJTInput").InputUnit);
				c.GetInput("P1Input").Value = (double)(GetInput("P1Input").InputUnit);
				c.GetInput("rhoDInput").Value = (double)(GetInput("rhoDInput").InputUnit);
				c.GetInput("EInput").Value = (double)(GetInput("E1Input").InputUnit);
				c.GetInput("kInput").Value = (double)(GetInput("kInput").InputUnit);
				c.GetInput("Z1Input").Value = (double)(GetInput("Z1Input").InputUnit);
				c.GetInput("Z3Input").Value = (double)(GetInput("Z3Input").InputUnit);
			}
			else if (calcForOption.GetOption(@"Orifice").BoolValue)
			{
				// Orifice-size branch. Only the fluid, drain, tapping and standard groups are
				// copied, since the other referral and expansibility groups are not sent to c274.
				c = c274;

				// The sub-calculation's meter type is fixed to its orifice option; this
				// calculation offers no meter-type choice.
				c.GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").Value = true;
				ioption = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_flOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_drainOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_drainOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_tappOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_tappOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_StdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_StdOptnGp").GetOption(ioption.Id).Value = true;

				// With From set to Mass, the solver takes the Mass input directly. Otherwise a
				// fresh c262 converts the volume flow that From names into mass, which is the same
				// value shown as C262Mass.
				if (GetOptionGroup("From").GetOption("Mass").BoolValue)
				{
					c.GetInput("qmInput").Value = (double)GetInput("Mass").InputUnit;
				}
				else
				{
					c.GetInput("qmInput").Value = GetParticularC262Output("Mass", false);
				}
				// Unlike the flow branch, no c261 density is considered here. A liquid given as
				// observed or standard volume uses the calculated line density when LineDen is
				// Calculated; every other case uses rhoInput.
				if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					if (GetOptionGroup("From").GetOption("Observed").BoolValue || GetOptionGroup("From").GetOption("Standard").BoolValue)
					{
						if (GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
						{
							c.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);
						}
						else
						{
							c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
						}
					}
					else
					{
						c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
					}
				}
				else
				{
					c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
				}

				// No duInput is copied, since c274 yields the bore as duO. The orifice temperature
				// coefficient and calibration temperature go to c274's O-suffixed inputs.
				c.GetInput("DuInput").Value = (double)(GetInput("DuInput").InputUnit);
				c.GetInput("alphaDInput").Value = (double)(GetInput("alphaDInput").InputUnit);
				c.GetInput("TDcInput").Value = (double)(GetInput("TDcInput").InputUnit);
				c.GetInput("alphadInputO").Value = (double)(GetInput("alphadInput").InputUnit);
				c.GetInput("TdcInputO").Value = (double)(GetInput("TdcInput").InputUnit);
				c.GetInput("deltaPInput").Value = (double)(GetInput("deltaPInput").InputUnit);
				c.GetInput("P1Input").Value = (double)(GetInput("P1Input").InputUnit);
				c.GetInput("T1Input").Value = (double)(GetInput("T1Input").InputUnit);
				c.GetInput("u1Input").Value = (double)(GetInput("u1Input").InputUnit);
				c.GetInput("kInput").Value = (double)(GetInput("kInput").InputUnit);
				c.GetInput("drInput").Value = (double)(GetInput("drInput").InputUnit);
			}
			else
			{
				// Differential pressure branch. Unlike the orifice branch, it also copies the
				// expansibility group, because c273 receives EInput.
				c = c273;

				c.GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").Value = true;
				ioption = GetOptionGroup("o_StdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_StdOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_flOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_flOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_EOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_EOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_tappOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_tappOptnGp").GetOption(ioption.Id).Value = true;
				ioption = GetOptionGroup("o_drainOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c.GetOptionGroup("o_drainOptnGp").GetOption(ioption.Id).Value = true;

				if (GetOptionGroup("From").GetOption("Mass").BoolValue)
				{
					c.GetInput("qmInput").Value = (double)GetInput("Mass").InputUnit;
				}
				else
				{
					c.GetInput("qmInput").Value = GetParticularC262Output("Mass", false);
				}
				if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					if (GetOptionGroup("From").GetOption("Observed").BoolValue || GetOptionGroup("From").GetOption("Standard").BoolValue)
					{
						if (GetOptionGroup("LineDen").GetOption("Calculated").BoolValue)
						{
							c.GetInput("rhoInput").Value = GetParticularC262Output("C262Density", true);
						}
						else
						{
							c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
						}
					}
					else
					{
						c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
					}
				}
				else
				{
					c.GetInput("rhoInput").Value = (double)GetInput("rhoInput").InputUnit;
				}

				// No deltaPInput is copied, since c273 yields deltap. The orifice diameter goes to
				// duInputO alongside the other O-suffixed orifice inputs.
				c.GetInput("DuInput").Value = (double)(GetInput("DuInput").InputUnit);
				c.GetInput("alphaDInput").Value = (double)(GetInput("alphaDInput").InputUnit);
				c.GetInput("TDcInput").Value = (double)(GetInput("TDcInput").InputUnit);
				c.GetInput("duInputO").Value = (double)(GetInput("duInput").InputUnit);
				c.GetInput("alphadInputO").Value = (double)(GetInput("alphadInput").InputUnit);
				c.GetInput("TdcInputO").Value = (double)(GetInput("TdcInput").InputUnit);
				c.GetInput("T1Input").Value = (double)(GetInput("T1Input").InputUnit);
				c.GetInput("u1Input").Value = (double)(GetInput("u1Input").InputUnit);
				c.GetInput("P1Input").Value = (double)(GetInput("P1Input").InputUnit);
				c.GetInput("kInput").Value = (double)(GetInput("kInput").InputUnit);
				c.GetInput("EInput").Value = (double)(GetInput("E1Input").InputUnit);
				c.GetInput("drInput").Value = (double)(GetInput("drInput").InputUnit);
			}
		}

		/// <summary>
		/// Loads the shared c261 with the CalcFor ticks, the VCF, standard density and calorific
		/// choices, the mass flow, a density and a temperature, plus the base and normal condition
		/// inputs. Its input density option is always LineDenOptn.
		/// </summary>
		private void ConfigureC261()
		{
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
			c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
			c261.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
			var ioption = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261.GetOptionGroup("CalValOptnGp").GetOption(ioption.Id).Value = true;
			ioption = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261.GetOptionGroup("VCFOptnGp").GetOption(ioption.Id).Value = true;
			ioption = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261.GetOptionGroup("StdDenOptnGp").GetOption(ioption.Id).Value = true;
			// The density method is forced only when Observed is the sole volume tick and energy
			// is either unticked or volume based. Example: Observed alone forces DensityOptn.
			// Observed with mass-based Energy copies MethOptnGp, and Observed with Standard copies
			// it as well.
			if (GetOptionGroup("CalcFor").GetOption("Observed").BoolValue && !GetOptionGroup("CalcFor").GetOption("Standard").BoolValue && !GetOptionGroup("CalcFor").GetOption("Normal").BoolValue)
			{
				if (!GetOptionGroup("CalcFor").GetOption("Energy").BoolValue || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue))
				{
					c261.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
				}
				else
				{
					ioption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
					c261.GetOptionGroup("MethOptnGp").GetOption(ioption.Id).Value = true;
				}
			}
			else
			{
				ioption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c261.GetOptionGroup("MethOptnGp").GetOption(ioption.Id).Value = true;
			}
			// When solving for flow, the mass comes from c270's result. In the other solves it
			// comes from the Mass input, even if From names a volume.
			if (GetOptionGroup("SolveFor").GetOption("Flow").BoolValue)
			{
				c261.GetInput("QmInput").Value = (double)GetOutput("C270qm").OutputUnit;
			}
			else
			{
				c261.GetInput("QmInput").Value = (double)GetInput("Mass").InputUnit;
			}


			// At upstream density c261 gets rhoInput; otherwise it gets c270's downstream density
			// intermediate C270rho.
			if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
			{
				c261.GetInput("pInput").Value = (double)GetInput("rhoInput").InputUnit;
			}
			else
			{
				c261.GetInput("pInput").Value = (double)GetIntermediate("C270rho").OutputUnit;
			}
			// For gas with a downstream temperature, c261 gets C270T1 from c270; in every other
			// case it gets T1Input.
			if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
			{
				c261.GetInput("TInput").Value = (double)(GetIntermediate("C270T1").OutputUnit);
			}
			else
			{
				c261.GetInput("TInput").Value = (double)GetInput("T1Input").InputUnit;
			}

			// The remaining values are copied as SI doubles under their own names. P1Input goes as
			// PInput and Z1Input as ZInput.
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
		/// Loads the shared c262 from the same selections as GetParticularC262Output, but into the
		/// field that the C262 intermediates and outputs read. The order of assignments matters,
		/// because some later lines overwrite what an earlier copy set.
		/// </summary>
		private void ConfigureC262()
		{
			var calcForOption = GetOptionGroup("SolveFor");
			// From is copied first, so that the liquid flow-solve line below can override it with
			// Mass. Moving this copy after that line would undo the override.
			IOption ioption = GetOptionGroup("From").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("From").GetOption(ioption.Id).Value = true;
			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				c262.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
				c262.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
				c262.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
				c262.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
				c262.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
				c262.GetOptionGroup("Calculate").GetOption("Mass in air").Value = GetOptionGroup("CalcFor").GetOption("Mass in air").Value;

				// In a liquid flow solve, c262 starts from mass, because its Mass input is c270's
				// result set further down.
				if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
				{
					c262.GetOptionGroup("From").GetOption("Mass").Value = true;
				}
			}
			else
			{
				// Outside a flow solve, c262 only needs to produce a mass flow from the given
				// basis, so every other Calculate option is switched off.
				c262.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
				c262.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
				c262.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
				c262.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
				c262.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
			}


			// VapPress is a single checkbox, so its Value is copied directly instead of through a
			// selected id.
			c262.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

			// StdDen is copied here and then, for a gas outside a flow solve, forced to User
			// below. Keep that override after this copy.
			ioption = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("StdDen").GetOption(ioption.Id).Value = true;

			// Gas always uses a user line density in c262. A liquid copies the LineDen selection.
			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
				}
				else
				{
					ioption = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					c262.GetOptionGroup("LineDen").GetOption(ioption.Id).Value = true;
				}
			}
			else
			{
				if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					c262.GetOptionGroup("LineDen").GetOption("User").Value = true;
					c262.GetOptionGroup("StdDen").GetOption("User").Value = true;
				}
				else
				{
					ioption = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					c262.GetOptionGroup("LineDen").GetOption(ioption.Id).Value = true;
				}
			}

			// Maps VolBOptn and MassBOptn onto c262's CalVal ids Vol and Mass.
			if (GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
			{
				c262.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
			}
			else
			{
				c262.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
			}

			// The density method groups are copied as they stand, whether or not they are active
			// for the current choices.
			ioption = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("DenCal").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("Precision2").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("VapPress2").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("Precision").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("ComGroup").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("ProdGroup").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("StdTemp").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("StdTemp2").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("DenRange").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("Units").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262.GetOptionGroup("Units").GetOption(ioption.Id).Value = true;

			// The mass comes from c270's result in a flow solve and from the Mass input otherwise,
			// the same rule as in ConfigureC261.
			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				c262.GetInput("Mass").Value = (double)GetOutput("C270qm").OutputUnit;
			}
			else
			{
				c262.GetInput("Mass").Value = (double)GetInput("Mass").InputUnit;
			}
			// Several inputs change name on the way: rhoInput becomes LineDen, T1Input becomes
			// C262Temp, P1Input becomes C262Pressure, SG becomes C262RelDen, and EqPress, Thermal,
			// K0 to K2, VCF, CTL and CPL gain the C262 prefix.
			c262.GetInput("Observed").Value = (double)GetInput("Observed").InputUnit;
			c262.GetInput("Standard").Value = (double)GetInput("Standard").InputUnit;
			c262.GetInput("Normal").Value = (double)GetInput("Normal").InputUnit;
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
		/// These helpers are the lambda targets of the registered intermediates and outputs. Each
		/// one reconfigures its sub-calculation in full and then reads the value, so a read
		/// reflects the current options and inputs but repeats the whole copy for every item
		/// displayed.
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
		/// ConfigureMainSubCalc loads whichever solver SolveFor names, which need not be c270. The
		/// activation rules show C270 items only under Flow.
		/// </summary>
		private double GetC270Intermediate(string id)
		{
			ConfigureMainSubCalc();
			return (double)c270.GetIntermediate(id).OutputUnit;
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
		private double GetC270Output(string id)
		{
			ConfigureMainSubCalc();
			return (double)c270.GetOutput(id).OutputUnit;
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
		/// Repeats ConfigureC261's option and input copying on a new C261, without setting QmInput,
		/// and returns its pOutput. Because the instance is local, the shared c261 field is not
		/// touched. It still reads C270rho and C270T1 under the same conditions as ConfigureC261.
		/// </summary>
		private double GetC261DensityIntermediate()
		{
			C261 c261local = new C261();
			// A new instance needs its inputs switched to SI units, just as InitInputs does for
			// the shared fields, before SI values are written into it.
			c261local.AllInputsToSiUnit();
			c261local.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
			c261local.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
			c261local.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
			c261local.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;
			c261local.GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Value = true;
			var ioption = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261local.GetOptionGroup("CalValOptnGp").GetOption(ioption.Id).Value = true;
			ioption = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261local.GetOptionGroup("VCFOptnGp").GetOption(ioption.Id).Value = true;
			ioption = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c261local.GetOptionGroup("StdDenOptnGp").GetOption(ioption.Id).Value = true;
			if (GetOptionGroup("CalcFor").GetOption("Observed").BoolValue && !GetOptionGroup("CalcFor").GetOption("Standard").BoolValue && !GetOptionGroup("CalcFor").GetOption("Normal").BoolValue)
			{
				if (!GetOptionGroup("CalcFor").GetOption("Energy").BoolValue || (GetOptionGroup("CalcFor").GetOption("Energy").BoolValue && GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue))
				{
					c261local.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
				}
				else
				{
					ioption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
					c261local.GetOptionGroup("MethOptnGp").GetOption(ioption.Id).Value = true;
				}
			}
			else
			{
				ioption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
				c261local.GetOptionGroup("MethOptnGp").GetOption(ioption.Id).Value = true;
			}

			if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
			{
				c261local.GetInput("pInput").Value = (double)GetInput("rhoInput").InputUnit;
			}
			else
			{
				c261local.GetInput("pInput").Value = (double)GetIntermediate("C270rho").OutputUnit;
			}
			if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue && GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
			{
				c261local.GetInput("TInput").Value = (double)GetIntermediate("C270T1").OutputUnit;
			}
			else
			{
				c261local.GetInput("TInput").Value = (double)GetInput("T1Input").InputUnit;
			}
			c261local.GetInput("psInput").Value = (double)GetInput("StandardDen").InputUnit;
			c261local.GetInput("pnInput").Value = (double)GetInput("NormDen").InputUnit;
			c261local.GetInput("VCFslInput").Value = (double)GetInput("VCFslInput").InputUnit;
			c261local.GetInput("VCFnlInput").Value = (double)GetInput("VCFnlInput").InputUnit;
			c261local.GetInput("VCFsnInput").Value = (double)GetInput("VCFsnInput").InputUnit;
			c261local.GetInput("PInput").Value = (double)GetInput("P1Input").InputUnit;
			c261local.GetInput("ZInput").Value = (double)GetInput("Z1Input").InputUnit;
			c261local.GetInput("TbInput").Value = (double)GetInput("TbInput").InputUnit;
			c261local.GetInput("PbInput").Value = (double)GetInput("PbInput").InputUnit;
			c261local.GetInput("ZbInput").Value = (double)GetInput("ZbInput").InputUnit;
			c261local.GetInput("TnInput").Value = (double)GetInput("TnInput").InputUnit;
			c261local.GetInput("PnInput").Value = (double)GetInput("PnInput").InputUnit;
			c261local.GetInput("ZnInput").Value = (double)GetInput("ZnInput").InputUnit;
			c261local.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
			c261local.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
			c261local.GetInput("pAirInput").Value = (double)GetInput("pAirInput").InputUnit;
			c261local.GetInput("RD").Value = (double)GetInput("RD").InputUnit;


			return (double)c261local.GetIntermediate("pOutput").OutputUnit;
		}
		/// <summary>
		/// Builds and configures a new C262 and returns either an intermediate or an output by id.
		/// ConfigureMainSubCalc calls it for C262Density and for Mass, so the shared c262 field is
		/// left as it was.
		/// </summary>
		private double GetParticularC262Output(string id, bool intermediate)
		{
			var calcForOption = GetOptionGroup("SolveFor");
			IOption ioption;
			C262 c262local = new C262();
			c262local.AllInputsToSiUnit();

			// Differs from ConfigureC262 in that a flow solve forces From to Mass for any fluid,
			// not only for liquids.
			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				c262local.GetOptionGroup("Calculate").GetOption("Mass").Value = GetOptionGroup("CalcFor").GetOption("Mass").Value;
				c262local.GetOptionGroup("Calculate").GetOption("Observed").Value = GetOptionGroup("CalcFor").GetOption("Observed").Value;
				c262local.GetOptionGroup("Calculate").GetOption("Standard").Value = GetOptionGroup("CalcFor").GetOption("Standard").Value;
				c262local.GetOptionGroup("Calculate").GetOption("Normal").Value = GetOptionGroup("CalcFor").GetOption("Normal").Value;
				c262local.GetOptionGroup("Calculate").GetOption("Energy").Value = GetOptionGroup("CalcFor").GetOption("Energy").Value;

				c262local.GetOptionGroup("From").GetOption("Mass").Value = true;
			}
			else
			{
				// Outside a flow solve, From is copied so the new c262 converts the given volume
				// flow, or takes the given mass, into Mass.
				ioption = GetOptionGroup("From").Options.Where(x => x.BoolValue).FirstOrDefault();
				c262local.GetOptionGroup("From").GetOption(ioption.Id).Value = true;

				c262local.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
				c262local.GetOptionGroup("Calculate").GetOption("Observed").Value = false;
				c262local.GetOptionGroup("Calculate").GetOption("Standard").Value = false;
				c262local.GetOptionGroup("Calculate").GetOption("Normal").Value = false;
				c262local.GetOptionGroup("Calculate").GetOption("Energy").Value = false;
			}


			c262local.GetOptionGroup("VapPress").GetOption("VapPress").Value = GetOptionGroup("VapPress").GetOption("VapPress").Value;

			ioption = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("StdDen").GetOption(ioption.Id).Value = true;

			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					c262local.GetOptionGroup("LineDen").GetOption("User").Value = true;
				}
				else
				{
					ioption = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					c262local.GetOptionGroup("LineDen").GetOption(ioption.Id).Value = true;
				}
			}
			else
			{
				if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
				{
					c262local.GetOptionGroup("LineDen").GetOption("User").Value = true;
					c262local.GetOptionGroup("StdDen").GetOption("User").Value = true;
				}
				else
				{
					ioption = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
					c262local.GetOptionGroup("LineDen").GetOption(ioption.Id).Value = true;
				}
			}

			if (GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
			{
				c262local.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
			}
			else
			{
				c262local.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
			}

			ioption = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("DenCal").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("Precision2").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("VapPress2").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("Precision").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("ComGroup").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("ProdGroup").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("StdTemp").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("StdTemp2").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("DenRange").GetOption(ioption.Id).Value = true;

			ioption = GetOptionGroup("Units").Options.Where(x => x.BoolValue).FirstOrDefault();
			c262local.GetOptionGroup("Units").GetOption(ioption.Id).Value = true;

			// Same mass source rule as ConfigureC262: c270's result in a flow solve, the Mass
			// input otherwise.
			if (calcForOption.GetOption(@"Flow").BoolValue)
			{
				c262local.GetInput("Mass").Value = (double)GetOutput("C270qm").OutputUnit;
			}
			else
			{
				c262local.GetInput("Mass").Value = (double)GetInput("Mass").InputUnit;
			}
			c262local.GetInput("Observed").Value = (double)GetInput("Observed").InputUnit;
			c262local.GetInput("Standard").Value = (double)GetInput("Standard").InputUnit;
			c262local.GetInput("Normal").Value = (double)GetInput("Normal").InputUnit;
			c262local.GetInput("LineDen").Value = (double)GetInput("rhoInput").InputUnit;
			c262local.GetInput("StandardDen").Value = (double)GetInput("StandardDen").InputUnit;
			c262local.GetInput("NormDen").Value = (double)GetInput("NormDen").InputUnit;
			c262local.GetInput("C262Temp").Value = (double)GetInput("T1Input").InputUnit;
			c262local.GetInput("C262Pressure").Value = (double)GetInput("P1Input").InputUnit;
			c262local.GetInput("C262EqPress").Value = (double)GetInput("EqPress").InputUnit;
			c262local.GetInput("C262Thermal").Value = (double)GetInput("Thermal").InputUnit;
			c262local.GetInput("C262RelDen").Value = (double)GetInput("SG").InputUnit;
			c262local.GetInput("C262K0").Value = (double)GetInput("K0").InputUnit;
			c262local.GetInput("C262K1").Value = (double)GetInput("K1").InputUnit;
			c262local.GetInput("C262K2").Value = (double)GetInput("K2").InputUnit;
			c262local.GetInput("C262VCF").Value = (double)GetInput("VCF").InputUnit;
			c262local.GetInput("C262CTL").Value = (double)GetInput("CTL").InputUnit;
			c262local.GetInput("C262CPL").Value = (double)GetInput("CPL").InputUnit;
			c262local.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
			c262local.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;

			double c262LocalOutput;
			// Callers pass true for C262Density, which c262 registers as an intermediate, and
			// false for Mass, which it registers as an output. The flag must match where c262
			// registers the id.
			if (intermediate)
				c262LocalOutput = (double)c262local.GetIntermediate(id).OutputUnit;
			else
				c262LocalOutput = (double)c262local.GetOutput(id).OutputUnit;

			return c262LocalOutput;
		}
	}
}
