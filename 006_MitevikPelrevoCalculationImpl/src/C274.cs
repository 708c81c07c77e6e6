/*
 * Sizes a differential-pressure flow element (orifice, venturi or one of several cone types) from
 * mass flowrate, differential pressure and fluid properties, using the ISO5167Functions routines.
 * The Init methods register option groups, inputs, intermediates and outputs with the Calculation
 * base, then wire which items each option switches on. Intermediates and outputs are lambdas or
 * method groups that the base evaluates on demand. DuOutputs reads every input, turns the chosen
 * options into integer codes, calls the routine for the selected meter and packs seven results
 * into an array; orderDuOutputs returns one slot of it, recomputing the whole array on every call.
 * Helpers supply the operating-temperature pipe diameter, pipe Reynolds number, thermal factor and
 * discharge coefficient, and the pressure-loss and orifice-diameter results read other
 * intermediates back by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo;
using Mitevik.Pelrevo.Calculation;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	#region CalculationClass Definition
	public class C274 : Calculation
	{
		//----------------- calculation class constants  definition -------------------------
		/// <summary>
		/// Calculation title - redefined from Calculation definition
		/// </summary>
		new public const string CalcTitle = "ISO 5167 Sizing Calculation";
		/// <summary>
		/// Calculation C reference - redefined from Calculation definition
		/// </summary>
		new public const string CalcCRef = "C274";
		/// <summary>
		/// Calculation F reference - redefined from Calculation definition
		/// </summary>
		new public const string CalcFRef = null;
		/// <summary>
		/// Calculation K reference - redefined from Calculation definition
		/// </summary>
		new public const string CalcKRef = null;
		/// <summary>
		/// Calculation revision - redefined from Calculation definition
		/// </summary>
		new public const int CalcRevision = 1;
		/// <summary>
		/// Calculation last modified - redefined from Calculation definition
		/// </summary>
		new public const string CalcLastModified = "22/07/2013";
		//----------------- end calculation class constants ---------------------------------

		#region constructors and destructors
		/// <summary>
		/// Calculation C274 constructor
		/// (it is assumed that an instance of the UnitManager class has been created already)
		/// </summary>
		public C274()
			: base()
		{
			Title = CalcTitle;
			CRef = CalcCRef;
			FRef = CalcFRef;
			KRef = CalcKRef;
			Revision = CalcRevision;
			// Parsed with the en-GB culture so the stored string is read day first whatever the
			// machine's culture; a string not in that form makes DateTime.Parse throw a
			// FormatException.
			LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
		}
		#endregion constructors and destructors

		//------------------------- init option groups routine ------------------------------
		/// <summary>
		/// Initialise OptionGroup properties routine
		/// </summary>
		protected override void InitOptionGroups()
		{
			// Only the meter type and fluid groups pass true as the last argument; every other
			// group here passes false and is switched on from InitActivations. The option names
			// are the keys later looked up in DuOutputs, DeltaWOutput and GetCdOutput, so a rename
			// must be matched there.
			OptionGroup meterTypeGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_MeterTypeOptnGp", "Meter type", true);
			meterTypeGroup.AddNamedOption("OrificeOptn", "Orifice", true);
			meterTypeGroup.AddNamedOption("VenturiOptn", "Venturi", false);
			meterTypeGroup.AddNamedOption("V-ConeOptn", "V-Cone", false);
			meterTypeGroup.AddNamedOption("WaferConeOptn", "Wafer-Cone", false);
			meterTypeGroup.AddNamedOption("ConeISO51675Optn", "Cone (ISO5167-5)", false);
			meterTypeGroup.AddNamedOption("NozzleOptn", "Nozzle", false);

			// Standard version for orifice and venturi; DuOutputs maps 1991, 1998 and 2003 to iStd
			// 0, 1 and 2, and DeltaWOutput picks its separate loss formula only for 2003Optn.
			OptionGroup stdGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_StdOptnGp", "Standard version", false);
			stdGroup.AddNamedOption("1991Optn", "1991", true);
			stdGroup.AddNamedOption("1998Optn", "1998", false);
			stdGroup.AddNamedOption("2003Optn", "2003", false);

			// DuOutputs maps 2000Optn to 0 and anything else to 1, passing it as iCone in the cone
			// branch.
			OptionGroup std1Group = base.AddOptionGroup(OptionGroupType.Radio, "o_Std1OptnGp", "Standard version", false);
			std1Group.AddNamedOption("2000Optn", "2000", true);
			std1Group.AddNamedOption("2005Optn", "2005", false);

			OptionGroup fluidGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
			fluidGroup.AddNamedOption("GasOptn", "Gas", true);
			fluidGroup.AddNamedOption("LiquidOptn", "Liquid", false);

			// Tapping choice becomes the code L in DuOutputs: flange 0, D and D/2 1, corner 2;
			// only the orifice routine receives it.
			OptionGroup tappingGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_tappOptnGp", "Tapping type", false);
			tappingGroup.AddNamedOption("FlangeOptn", "Flange", true);
			tappingGroup.AddNamedOption("D_D2Optn", "D / D2", false);
			tappingGroup.AddNamedOption("CornerOptn", "Corner", false);

			OptionGroup drainGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_drainOptnGp", "Drain hole", false);
			drainGroup.AddNamedOption("NoneOptn", "None", true);
			drainGroup.AddNamedOption("BS1042Optn", "BS 1042", false);

			// User-entered and Reynolds options send a Cd from GetCdOutput to ivcCalc_d_ucd; the
			// four fixed convergent types go to ivCalc_d as codes 2 to 5.
			OptionGroup venturiCdGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient", false);
			venturiCdGroup.AddNamedOption("UserEntOptn", "User entered", true);
			venturiCdGroup.AddNamedOption("ReynoldOptn", "Variable with Reynold's number", false);
			venturiCdGroup.AddNamedOption("as_castOptn", "Clasical venturi with 'as cast' convergent section", false);
			venturiCdGroup.AddNamedOption("rough-weldedOptn", "Clasical venturi with rough-welded convergent section", false);
			venturiCdGroup.AddNamedOption("machinedOptn", "Clasical venturi with a machined convergent section", false);
			venturiCdGroup.AddNamedOption("nozzleOptn", "Venturi nozzle", false);

			// Read only by DeltaWOutput, as iN 0 for 7° and 1 otherwise, and used only for a
			// venturi.
			OptionGroup exitConeGroup = base.AddOptionGroup(OptionGroupType.Radio, "Ex_cnOptnGp", "Exit cone angle", false);
			exitConeGroup.AddNamedOption("Optn_7", "7°", true);
			exitConeGroup.AddNamedOption("Optn_15", "15°", false);

			OptionGroup coneCdGroup = base.AddOptionGroup(OptionGroupType.Radio, "o_c_CdOptnGp", "Discharge coefficient", false);
			coneCdGroup.AddNamedOption("UserEntOptn", "User entered", true);
			coneCdGroup.AddNamedOption("ReynoldOptn", "Variable with Reynold's number", false);
			coneCdGroup.AddNamedOption("UncalibrateOptn", "Uncalibrated", false);

			// Integer option whose initial value 5 is the number of data points; through
			// InitActivations it switches on the indexed R and C inputs that GetCdOutput
			// interpolates between.
			base.AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false
				).AddNamedOption("nOptn", "No. of data points", 5);
		}
		//------------------------ end init option groups routine ---------------------------

		//--------------------------- init inputs routine -----------------------------------
		/// <summary>
		/// Initialise Input properties routine
		/// </summary>
		protected override void InitInputs()
		{
			// Calibration and upstream temperatures default to 20, so every thermal factor 1 + α(T
			// − Tc) is exactly 1 until one of them changes; the other inputs default to 0.
			base.AddInput("Pipe data", "DuInput", "Pipe diameter (D)", 0, true, new UTLength(), LengthUnits.m);
			base.AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient (αD)", 0, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
			base.AddInput("Pipe data", "TDcInput", "Pipe calibration temperature (TDc)", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
			// Each meter family has its own coefficient and calibration-temperature pair (suffix
			// O, V or C); GetFlowElementInputs picks the pair for the selected meter.
			base.AddInput("Flow element data", "alphadInputO", "Orifice temperature coefficient (αd)", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
			base.AddInput("Flow element data", "TdcInputO", "Orifice calibration temperature (Tdc)", 20, false, new UTTemperature(), TemperatureUnits.Celcius);

			base.AddInput("Flow element data", "drInput", "Drain hole diameter (dr)", 0, false, new UTLength(), LengthUnits.m);
			base.AddInput("Flow element data", "alphadInputV", "Throat temperature coefficient (αd)", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
			base.AddInput("Flow element data", "TdcInputV", "Venturi calibration temperature (Tdc)", 20, false, new UTTemperature(), TemperatureUnits.Celcius);

			base.AddInput("Flow element data", "alphadInputC", "Cone temperature coefficient (αd)", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
			base.AddInput("Flow element data", "TdcInputC", "Cone calibration temperature (Tdc)", 20, false, new UTTemperature(), TemperatureUnits.Celcius);

			// All process inputs are read as InputUnit cast to double by DuOutputs and the helper
			// methods.
			base.AddInput("Process data", "deltaPInput", "Differential pressure (Δp)", 0, true, new UTPressure(), PressureUnits.Pa);
			base.AddInput("Process data", "qmInput", "Mass flowrate (qm)", 0, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
			base.AddInput("Process data", "P1Input", "Upstream pressure (P₁)", 0, true, new UTPressure(), PressureUnits.PaGauge);
			base.AddInput("Process data", "T1Input", "Upstream temperature (T₁)", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
			base.AddInput("Process data", "rhoInput", "Line density (p₁)", 0, true, new UTDensity(), DensityUnits.Kgperm3);
			base.AddInput("Process data", "u1Input", "Dynamic viscosity (µ₁)", 0, true, new UTViscosity(), ViscosityUnits.cP);
			// Active only for gas; for liquid DuOutputs replaces both k and P1 with 0 before
			// calling the sizing routines.
			base.AddInput("Process data", "kInput", "Isentropic exponent (k)", 0, false, new UTScalar(), ScalarUnits.Scalar);
			base.AddInput("Discharge coeffficient", "CdInput", "Cd ", 0, false, new UTScalar(), ScalarUnits.Scalar);
			// With UseIndexForMultipleName set, R and C can hold several indexed copies
			// (Multiples); GetCdOutput reads them in order, pairing the nth R with the nth C.
			base.AddInput("Certified Reynold's number", "RInput", "R", 0, false, new UTFactor(), FactorUnits.Decimal);
			GetInput("RInput").UseIndexForMultipleName = true;
			base.AddInput("Certified Discharge coefficient", "CInput", "C", 0, false, new UTFactor(), FactorUnits.Decimal);
			GetInput("CInput").UseIndexForMultipleName = true;
		}
		//------------------------- end init inputs routine ---------------------------------

		//--------------------------- init constants routine --------------------------------
		/// <summary>
		/// Initialise constants properties routine
		/// </summary>
		protected override void InitConstants()
		{
		}
		//--------------------- end init constants routine --------------------------------

		//------------------------- init intermediates routine ------------------------------
		/// <summary>
		/// Initialise intermediate value properties routine.
		/// </summary>
		protected override void InitIntermediates()
		{
			// Each lambda runs DuOutputs in full through orderDuOutputs, so every intermediate
			// read costs one complete sizing run. Only one of d, d-venturi and d-cone is
			// activated, according to the meter type, and all three read the same slot.
			base.AddIntermediate("Intermediates", "D", "Pipe diameter at operating temperature (D)", () => orderDuOutputs(0), true, new UTLength(), LengthUnits.m);
			base.AddIntermediate("Intermediates", "d", "Orifice bore at operating temperature (d)", () => orderDuOutputs(1), false, new UTLength(), LengthUnits.m);
			base.AddIntermediate("Intermediates", "d-venturi", "Venturi throat at operating temperature (d)", () => orderDuOutputs(1), false, new UTLength(), LengthUnits.m);
			base.AddIntermediate("Intermediates", "d-cone", "Cone diameter at operating temperature (d)", () => orderDuOutputs(1), false, new UTLength(), LengthUnits.m);
			base.AddIntermediate("Intermediates", "beta", "Beta ratio (β)", () => orderDuOutputs(2), true, new UTScalar(), ScalarUnits.Scalar);
			base.AddIntermediate("Intermediates", "Cd", "Discharge coefficient (Cd)", () => orderDuOutputs(3), true, new UTScalar(), ScalarUnits.Scalar);
			base.AddIntermediate("Intermediates", "E1", "Expansibility factor (E1)", () => orderDuOutputs(4), true, new UTScalar(), ScalarUnits.Scalar);
			base.AddIntermediate("Intermediates", "Re", "Reynold's number (Re)", () => orderDuOutputs(5), true, new UTScalar(), ScalarUnits.Scalar);
			// deltaW is not an array slot; DeltaWOutput reads beta and Cd back through
			// GetIntermediate.
			base.AddIntermediate("Intermediates", "deltaW", "Permanent pressure loss (Δw)", DeltaWOutput, true, new UTPressure(), PressureUnits.Pa);
		}

		//------------------------- init intermediates routine ------------------------------

		//--------------------------  init outputs routine ----------------------------------
		/// <summary>
		/// Initialise output value properties routine.
		/// </summary>
		protected override void InitOutputs()
		{
			// duO comes from GetDuOutput, which takes the orifice bore back from operating
			// temperature; duV and duC read slot 6, the element diameter from the venturi and cone
			// routines.
			base.AddOutput("Output", "duO", "Orifice diameter (du)", GetDuOutput, false, new UTLength(), LengthUnits.m);
			base.AddOutput("Output", "duV", "Throat diameter (du)", () => orderDuOutputs(6), false, new UTLength(), LengthUnits.m);
			base.AddOutput("Output", "duC", "Cone diameter (du)", () => orderDuOutputs(6), false, new UTLength(), LengthUnits.m);
		}
		//------------------------  end init outputs routine ----------------------------------

		//----------------------- init activations routine ------------------------------------
		/// <summary>
		/// Initialise Activation routine
		/// </summary>
		protected override void InitActivations()
		{
			// Orifice activations; drInput is activated only while the BS 1042 drain-hole option
			// is also set, given as the second argument.
			var options1 = GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn");
			options1.Activates(GetOptionGroup("o_StdOptnGp"));
			options1.Activates(GetOptionGroup("o_tappOptnGp"));
			options1.Activates(GetOptionGroup("o_drainOptnGp"));
			options1.Activates(GetInput("alphadInputO"));
			options1.Activates(GetInput("TdcInputO"));
			options1.Activates(GetInput("drInput"), GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn"));
			options1.Activates(GetIntermediate("d"));
			options1.Activates(GetOutput("duO"));

			var options2 = GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn");
			options2.Activates(GetOptionGroup("o_StdOptnGp"));
			options2.Activates(GetOptionGroup("o_v_CdOptnGp"));
			options2.Activates(GetOptionGroup("Ex_cnOptnGp"));
			options2.Activates(GetInput("alphadInputV"));
			options2.Activates(GetInput("TdcInputV"));
			options2.Activates(GetIntermediate("d-venturi"));
			options2.Activates(GetOutput("duV"));

			var options3 = GetOptionGroup("o_MeterTypeOptnGp").GetOption("V-ConeOptn");
			// The cone standard-version group is activated only for a V-cone while gas is
			// selected.
			options3.Activates(GetOptionGroup("o_Std1OptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
			options3.Activates(GetOptionGroup("o_c_CdOptnGp"));
			options3.Activates(GetInput("alphadInputC"));
			options3.Activates(GetInput("TdcInputC"));
			options3.Activates(GetIntermediate("d-cone"));
			options3.Activates(GetOutput("duC"));

			var options4 = GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn");
			options4.Activates(GetOptionGroup("o_c_CdOptnGp"));
			options4.Activates(GetInput("alphadInputC"));
			options4.Activates(GetInput("TdcInputC"));
			options4.Activates(GetIntermediate("d-cone"));
			options4.Activates(GetOutput("duC"));

			var options5 = GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn");
			options5.Activates(GetOptionGroup("o_c_CdOptnGp"));
			options5.Activates(GetInput("alphadInputC"));
			options5.Activates(GetInput("TdcInputC"));
			options5.Activates(GetIntermediate("d-cone"));
			options5.Activates(GetOutput("duC"));

			// Gas exposes upstream pressure and isentropic exponent; with liquid they stay hidden
			// and DuOutputs sets both to 0.
			var options6 = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
			options6.Activates(GetInput("P1Input"));
			options6.Activates(GetInput("kInput"));

			// Both coefficient groups use the same option names, so each option is fetched through
			// its own group key.
			GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));
			GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").Activates(GetOptionGroup("DisCoeffValOptnGp"));
			GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));
			GetOptionGroup("o_c_CdOptnGp").GetOption("ReynoldOptn").Activates(GetOptionGroup("DisCoeffValOptnGp"));
			// The data-point count governs the indexed R and C inputs.
			var options7 = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
			options7.Activates(GetInput("RInput"));
			options7.Activates(GetInput("CInput"));

		}

		//----------------------- end init activations routine --------------------------------

		//----------------------------- functions routine -------------------------------------
		private double[] DuOutputs()
		{
			// Every result starts at 0.0, so a value the chosen branch does not set (element_du
			// for an orifice) is returned as 0.
			double du = 0.0;
			double d = 0.0;
			double beta = 0.0;
			double Cd = 0.0;
			double Re = 0.0;
			double expansibility_factor = 0.0;
			double element_du = 0.0;

			double flowrate = (double)GetInput("qmInput").InputUnit;
			double differential_pressure = (double)GetInput("deltaPInput").InputUnit;
			double upstream_pressure = (double)GetInput("P1Input").InputUnit;
			double du_20 = (double)GetInput("DuInput").InputUnit;
			double density = (double)GetInput("rhoInput").InputUnit;
			double viscosity_mu = (double)GetInput("u1Input").InputUnit;
			double k = (double)GetInput("kInput").InputUnit;
			double temperature = (double)GetInput("T1Input").InputUnit;
			// Operating-temperature D, pipe Reynolds number and discharge coefficient are computed
			// up front for the venturi and cone routines; the orifice routine is given du_20 and D
			// instead.
			double D = GetCapitalDInput();
			double recd = ReDOutput();
			double CdReD = GetCdOutput();
			OptionGroup fl_type = GetOptionGroup("o_MeterTypeOptnGp");
			double alpha = 0.0;
			double Tc = 0.0;
			// Fills alpha and Tc from the input pair of the selected meter family.
			GetFlowElementInputs(fl_type, ref alpha, ref  Tc);

			// For liquid the gas-only values are forced to 0, so whatever remains in those hidden
			// inputs does not reach the routines.
			if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
			{
				upstream_pressure = 0.0;
				k = 0.0;
			}
			int i = 0;
			short L = 0;
			// Tapping code L: flange 0, D and D/2 1, anything else 2.
			if (GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").BoolValue) { L = 0; }
			else if (GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").BoolValue) { L = 1; }
			else { L = 2; }
			// Standard code iStd: 1991 gives 0, 1998 gives 1, anything else 2.
			int iStd = 0;
			if (GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue) { iStd = 0; }
			else if (GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").BoolValue) { iStd = 1; }
			else { iStd = 2; }
			// Fluid code iGasOp: gas 0, liquid 1.
			short iGasOp = 0;
			if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue) { iGasOp = 0; }
			else { iGasOp = 1; }

			// Meter code i: orifice 0, venturi 1, V-cone 2, wafer-cone 3, anything else (ISO
			// 5167-5 cone or nozzle) 4; it is passed to ivcCalc_d_ucd.
			if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue) { i = 0; }
			else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue) { i = 1; }
			else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("V-ConeOptn").BoolValue) { i = 2; }
			else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn").BoolValue) { i = 3; }
			else { i = 4; }

			if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue == true)
			{
				// The orifice routine returns a two-dimensional table read cell by cell: row 0
				// holds beta then du, row 1 Re then Cd, row 2 the expansibility factor then d.
				var Result = ISO5167Functions.ioCalc_d(flowrate, differential_pressure, upstream_pressure, D,
					du_20, L, density, viscosity_mu, k, iStd, iGasOp);
				du = Result[0, 1];
				beta = Result[0, 0];
				Cd = Result[1, 1];
				Re = Result[1, 0];
				d = Result[2, 1];
				expansibility_factor = Result[2, 0];
			}
			else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue)
			{
				var Result = new double[2, 1];
				if (GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue ||
					GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").BoolValue)
				{
					// This routine's table uses another layout: element diameter at [0,0], du at
					// [0,1], Re and Cd at [1,0] and [1,1], beta at [1,2], expansibility at [2,0]
					// and d at [2,2].
					Result = ISO5167Functions.ivcCalc_d_ucd(differential_pressure, upstream_pressure, D, density,
						viscosity_mu, alpha, temperature, Tc, k, recd, CdReD, i, iStd, iGasOp);
					du = Result[0, 1];
					beta = Result[1, 2];
					Cd = Result[1, 1];
					Re = Result[1, 0];
					d = Result[2, 2];
					expansibility_factor = Result[2, 0];
					element_du = Result[0, 0];
				}
				else
				{
					// x picks a fixed-coefficient venturi type: as cast 2, rough-welded 3,
					// machined 4, otherwise the venturi nozzle 5.
					int x = 0;
					if (GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue) { x = 0; }
					else if (GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").BoolValue) { x = 1; }
					else if (GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue) { x = 2; }
					else if (GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue) { x = 3; }
					else if (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue) { x = 4; }
					else { x = 5; }
					// Takes the pipe Re but no Cd, and its table is read with the same layout as
					// the ivcCalc_d_ucd call above.
					Result = ISO5167Functions.ivCalc_d(differential_pressure, upstream_pressure, D, density,
						viscosity_mu, alpha, temperature, Tc, k, recd, x, iGasOp);
					du = Result[0, 1];
					beta = Result[1, 2];
					Cd = Result[1, 1];
					Re = Result[1, 0];
					d = Result[2, 2];
					expansibility_factor = Result[2, 0];
					element_du = Result[0, 0];
				}
			}
			else
			{
				// Every meter that is neither orifice nor venturi takes this branch; iCone goes
				// where the venturi call passes iStd.
				int iCone = 0;
				if (GetOptionGroup("o_Std1OptnGp").GetOption("2000Optn").BoolValue) { iCone = 0; }
				else { iCone = 1; }

				var Result = ISO5167Functions.ivcCalc_d_ucd(differential_pressure, upstream_pressure, D, density,
					viscosity_mu, alpha, temperature, Tc, k, recd, CdReD, i, iCone, iGasOp);
				du = Result[0, 1];
				beta = Result[1, 2];
				Cd = Result[1, 1];
				Re = GetCdOutput();
				d = Result[2, 2];
				expansibility_factor = Result[2, 0];
				element_du = Result[0, 0];
			}

			// Slot order: 0 du, 1 beta, 2 Cd, 3 Re, 4 d, 5 expansibility factor, 6 element_du;
			// orderDuOutputs and the lambdas in InitIntermediates and InitOutputs index into this
			// order.
			double[] Results =
				new double[] { du, beta, Cd, Re, d, expansibility_factor, element_du };
			return Results;
		}

		/// <summary>
		/// Runs the full sizing and returns one slot; an index outside 0 to 6 throws
		/// IndexOutOfRangeException.
		/// </summary>
		private double orderDuOutputs(int i)
		{
			double[] Results = DuOutputs();
			return Results[i];
		}

		/// <summary>
		/// Sets both ref values from the orifice pair, the venturi pair, or for every other meter
		/// the cone pair.
		/// </summary>
		private void GetFlowElementInputs(OptionGroup optionGroup, ref double alphad, ref double Tdc)
		{
			if (optionGroup.GetOption("OrificeOptn").BoolValue)
			{
				alphad = (double)GetInput("alphadInputO").InputUnit;
				Tdc = (double)GetInput("TdcInputO").InputUnit;
			}
			else if (optionGroup.GetOption("VenturiOptn").BoolValue)
			{
				alphad = (double)GetInput("alphadInputV").InputUnit;
				Tdc = (double)GetInput("TdcInputV").InputUnit;
			}
			else
			{
				alphad = (double)GetInput("alphadInputC").InputUnit;
				Tdc = (double)GetInput("TdcInputC").InputUnit;
			}
		}

		/// <summary>
		/// Takes the operating-temperature bore back to reference: d = 0.1 m with Ctd = 1.0016
		/// gives Du ≈ 0.09984 m. Any meter other than the orifice returns 0.
		/// </summary>
		private double GetDuOutput()
		{
			double Du = 0.0;
			double d = (double)GetIntermediate("d").OutputUnit;
			double dr = (double)GetInput("drInput").InputUnit;
			double Ctd = GetCtdOutput();
			if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue)
			{
				// With a BS 1042 drain hole the drain diameter dr enters through Orifice_Du;
				// otherwise the result is the plain thermal division.
				if (GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").BoolValue)
				{
					Du = ISO5167Functions.Orifice_Du(d, dr, Ctd);
				}
				else
				{
					Du = d / Ctd;
				}
			}
			return Du;
		}

		/// <summary>
		/// Thermal factor for the selected element: α = 1.6e-5 per °C, T = 120, Tc = 20 gives 1 +
		/// 1.6e-5 × 100 = 1.0016; equal temperatures or α = 0 give exactly 1.
		/// </summary>
		private double GetCtdOutput()
		{
			double temperature = (double)GetInput("T1Input").InputUnit;
			OptionGroup fl_type = GetOptionGroup("o_MeterTypeOptnGp");
			double alpha = 0.0;
			double Tc = 0.0;
			GetFlowElementInputs(fl_type, ref alpha, ref  Tc);
			return 1 + alpha * (temperature - Tc);
		}

		/// <summary>
		/// Pipe diameter at operating temperature: du_20 = 0.2 m, αD = 1.2e-5, T = 70, TDc = 20
		/// gives 0.2 × 1.0006 = 0.20012 m.
		/// </summary>
		private double GetCapitalDInput()
		{
			double du_20 = (double)GetInput("DuInput").InputUnit;
			double alpha_D = (double)GetInput("alphaDInput").InputUnit;
			double T_Dc = (double)GetInput("TDcInput").InputUnit;
			double temperature = (double)GetInput("T1Input").InputUnit;
			return du_20 * (1 + alpha_D * (temperature - T_Dc));
		}

		/// <summary>
		/// Pipe Reynolds number from mass flowrate, viscosity and the operating-temperature D; both
		/// DuOutputs and GetCdOutput call it.
		/// </summary>
		private double ReDOutput()
		{
			double flowrate = (double)GetInput("qmInput").InputUnit;
			double viscosity_mu = (double)GetInput("u1Input").InputUnit;
			double D = GetCapitalDInput();
			return ISO5167Functions.Calc_ReD(flowrate, viscosity_mu, D);
		}

		/// <summary>
		/// beta and Cd are read through the intermediates, so each read triggers a full DuOutputs
		/// run.
		/// </summary>
		private double DeltaWOutput()
		{
			double deltaW = 0.0;
			double beta = (double)GetIntermediate("beta").OutputUnit;
			double Cd = (double)GetIntermediate("Cd").OutputUnit;
			double differential_pressure = (double)GetInput("deltaPInput").InputUnit;
			int iN = 0;
			if (GetOptionGroup("Ex_cnOptnGp").GetOption("Optn_7").BoolValue) { iN = 0; }
			else { iN = 1; }
			// Orifice: the 2003 standard uses Calc_DeltaW03, while 1991 and 1998 both use
			// Calc_DeltaW91; only these two formulas take Cd.
			if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue)
			{
				if (GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").BoolValue)
				{
					deltaW = ISO5167Functions.Calc_DeltaW03(beta, Cd, differential_pressure);
				}
				else
				{
					deltaW = ISO5167Functions.Calc_DeltaW91(beta, Cd, differential_pressure);
				}
			}
			else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue)
			{
				// Venturi loss depends on the exit-cone code iN as well as beta.
				deltaW = ISO5167Functions.Calc_DeltaWVenturi(beta, differential_pressure, iN);
			}
			else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn").BoolValue)
			{
				deltaW = ISO5167Functions.Calc_DeltaWConeISO51675(beta, differential_pressure);
			}
			else
			{
				// V-cone, wafer-cone and any other meter not matched above fall to PressureLoss.
				deltaW = ISO5167Functions.PressureLoss(beta, differential_pressure);
			}
			return deltaW;
		}

		/// <summary>
		/// Starts from the user-entered Cd and then overrides it: orifice takes the Cd
		/// intermediate, the Reynolds option interpolates linearly over the calibration pairs at
		/// the current pipe Re, and an uncalibrated cone takes 0.82; any other choice keeps the
		/// user value.
		/// </summary>
		private double GetCdOutput()
		{
			double cdOutput = (double)GetInput("CdInput").InputUnit;
			double reD = ReDOutput();
			// R and C multiples are collected in order even when no interpolation follows.
			List<double> r = new List<double> { };
			foreach (Input item in GetInput("RInput").Multiples)
			{
				r.Add((double)item.InputUnit);
			};
			List<double> c = new List<double> { };
			foreach (Input item in GetInput("CInput").Multiples)
			{
				c.Add((double)item.InputUnit);
			};

			if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue)
			{
				cdOutput = (double)GetIntermediate("Cd").OutputUnit;
			}
			else
			{
				// Venturi and cone keep separate coefficient groups with identical option names.
				// Only the selected meter's group decides; the other keeps its hidden choice.
				bool venturi = GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue;
				if (GetOptionGroup(venturi ? "o_v_CdOptnGp" : "o_c_CdOptnGp").GetOption("ReynoldOptn").BoolValue)
				{
					cdOutput = TransducerInterpolation.LinearInterpolation(r, c, reD);
				}
				// Uncalibrated is a cone choice only, so a venturi never takes the fixed 0.82.
				if (!venturi && GetOptionGroup("o_c_CdOptnGp").GetOption("UncalibrateOptn").BoolValue)
				{
					cdOutput = 0.82;
				}
			}
			return cdOutput;
		}
		//------------------------- end functions routine ---------------------------------
	}
	#endregion CalculationClass Definition

}//end namespace
