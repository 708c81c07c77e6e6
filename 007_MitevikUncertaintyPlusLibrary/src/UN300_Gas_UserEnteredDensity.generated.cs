/*
 * Builds a gas flow uncertainty module whose density figures are supplied by subclasses through
 * abstract properties. It adds a user-entered calibration block (BL008) and a flow block (BL501)
 * to the inherited Blocks list, and removes the inherited _b004 block from that list. On each
 * calculation, CalculateModule runs the base calculation first. It then copies K factor, coverage
 * factor, calibration results, pressure, temperature, density and their uncertainties from the
 * base inputs and base blocks into BL008 and BL501. InitInputs must run before any calculation,
 * since it caches two inputs that CalculateModule reads. InitOutputs publishes BL501's mass,
 * standard volume and energy flow results with their uncertainties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library {
	[global::System.CodeDom.Compiler.GeneratedCode("Gas300.cs.ftl", "1.0.0.0")]
	public abstract partial class UN_300_Gas_UserEnteredDensity : UN300_Gas {
		/// <summary>
		/// Declared as BL008 but created as the user-entered variant; its calibration outputs feed
		/// BL501's calibration inputs in CalculateModule.
		/// </summary>
		protected readonly BL008 _bl008 = new global::Mitevik.UncertaintyPlus.Library.Generic.Blocks.BL008_UserEntered();
		/// <summary>
		/// Every module output published in InitOutputs comes from this block.
		/// </summary>
		protected readonly BL501 _bl501 = new BL501();
		///<inheritdoc/>
		protected UN_300_Gas_UserEnteredDensity() {
			// Field initializers run before this body, so _bl008 and _bl501 already exist when
			// IncludedBlocks returns them. Exclusion is applied after inclusion, so it takes
			// effect when a subclass lists a block in both.
			foreach(var block in IncludedBlocks) {
				Blocks.Add( block );
			}
			foreach(var block in ExcludedBlocks) {
				Blocks.Remove( block );
			}

			// The same check, an input with Id KFactor that is a Pelrevo Input, guards
			// bl008KFactor here and in two places in CalculateModule.
			if ( _bl008.Inputs.Any( i => i.Id == "KFactor" && i is global::Mitevik.Pelrevo.Calculation.Input )) {
				bl008KFactor.IsActive = false;
			}

			// Both inputs are switched off here, even though CalculateModule still writes values
			// to them.
			_bl501.GetInput( "Pressure" ).IsActive       = false;
			_bl501.GetInput( "KFactor" ).IsActive        = false;

			// Registers this module's CalculateModule as the delegate held in
			// CalculateModuleMethod.
			CalculateModuleMethod                 = CalculateModule;
		}
		///<inheritdoc/>
		protected override void InitInputs() {
			// Base inputs are set up first. The two inputs cached below are then dereferenced in
			// CalculateModule without null checks.
			base.InitInputs();

			_kfactor           = GetInput( "KFactor");
			_diffPressureInput = GetInput("DiffPressure");
		}
		///<inheritdoc/>
		protected virtual void CalculateModule() {
			// The base calculation runs before any of the copies below that read from _b001,
			// _b003, _b004 and _b301.
			base.CalculateModule();

            // ============== BL008 ==============

			if ( _bl008.Inputs.Any( i => i.Id == "KFactor" && i is global::Mitevik.Pelrevo.Calculation.Input ) ) {
				bl008KFactor.Value = _kfactor.Value;
			}

			_bl501.GetInput( "KFactor" ).Value = _kfactor.Value;

			// The coverage factor still comes from _b004, although the constructor removes that
			// block from Blocks by default.
			var coverageFactor0       = _b004.GetCoverageFactor();
			_bl008.PDDivArray         = coverageFactor0;

			_bl501.GetInput( "KFactor" ).Value             = bl008KFactor.Value;

			if ( _bl008.Inputs.Any( i => i.Id == "KFactor" && i is global::Mitevik.Pelrevo.Calculation.Input ) ) {
				_bl501.GetInput( "K008" ).Value                 = (double) bl008KFactor.InputUnit;
			}

			// ============== BL501 ==============

			_bl501.GetInput( "AtmosphericPressure" ).Units = atmosphericPressureInput.Units;
			// The value comes from InputUnit indexed by the input's own Units, so BL501 receives
			// the number expressed in the units assigned on the line above.
			_bl501.GetInput( "AtmosphericPressure" ).Value = atmosphericPressureInput.InputUnit[atmosphericPressureInput.Units];

			_bl501.GetInput( "DiffPressure" ).Units        = _diffPressureInput.Units;
			_bl501.GetInput( "DiffPressure" ).Value        = _diffPressureInput.Value;

			_bl501.GetInput( "Temperature" ).Units         = temperatureInput.Units;
			_bl501.GetInput( "Temperature" ).Value         = temperatureInput.Value;

			var stdDensity = StdDensity;
			// (0, null) marks an unsupplied value. ValueTuple equality compares both items, so (0,
			// someUnit) is still copied, while (0, null) leaves BL501's StdDensity unchanged. The
			// same rule applies to the next two blocks.
			if ( stdDensity != (0, null) ) {
				_bl501.GetInput( "StdDensity" ).Value = stdDensity.Item1;
				_bl501.GetInput( "StdDensity" ).Units = stdDensity.Item2;
			}

			var uStdDensity = UStdDensity;
			if ( uStdDensity != (0,null) ) {
				_bl501.GetInput( "UStdDensity" ).Value = uStdDensity.Item1;
				_bl501.GetInput( "UStdDensity" ).Units = uStdDensity.Item2;
			}

			var uRelativeStdDensity = URelativeStdDensity;
			if ( uRelativeStdDensity != ( 0, null )) {
				_bl501.GetInput( "URelativeStdDensity" ).Value = uRelativeStdDensity.Item1;
				_bl501.GetInput( "URelativeStdDensity" ).Units = uRelativeStdDensity.Item2;
			}

			// Volume basis applies when BL008's CalVal/Vol option is set, or when its Calc group
			// exists and API is set. A missing Calc group counts as false through ?. and ??. The
			// two BL501 options are always set opposite, so exactly one of Vol and Mass is true.
			if ( _bl008.GetOptionGroup( "CalVal" ).GetOption( "Vol" ).BoolValue || ( _bl008.GetOptionGroup( "Calc" )?.GetOption( "API" ).BoolValue ?? false ) ) {
				_bl501.GetOptionGroup( "CalVal" ).GetOption( "Vol" ).Value = true;
				_bl501.GetOptionGroup( "CalVal" ).GetOption( "Mass" ).Value = false;
			} else {
				_bl501.GetOptionGroup( "CalVal" ).GetOption( "Vol" ).Value = false;
				_bl501.GetOptionGroup( "CalVal" ).GetOption( "Mass" ).Value = true;
			}

			// Volume and mass calibration values and their uncertainties are all copied, whichever
			// basis was chosen above.
			_bl501.GetInput( "CVvol" ).Value            = _bl008.GetOutput( "CVvol" ).Value;
			_bl501.GetInput( "CVvol" ).Units            = _bl008.GetOutput( "CVvol" ).Units;

			_bl501.GetInput( "CVmass" ).Value           = _bl008.GetOutput( "CVmass" ).Value;
			_bl501.GetInput( "CVmass" ).Units           = _bl008.GetOutput( "CVmass" ).Units;
			_bl501.GetInput( "UVolCal" ).Value          = _bl008.GetOutput( "ExpAbsCVvol" ).Value;
			_bl501.GetInput( "UVolCal" ).Units          = _bl008.GetOutput( "ExpAbsCVvol" ).Units;

			_bl501.GetInput( "UMassCal" ).Value         = _bl008.GetOutput( "ExpAbsCVmass" ).Value;
			_bl501.GetInput( "UMassCal" ).Units         = _bl008.GetOutput( "ExpAbsCVmass" ).Units;
			_bl501.GetInput( "UVolCalRelative" ).Value  = _bl008.GetOutput( "ExpRelCVvol" ).Value;
			_bl501.GetInput( "UVolCalRelative" ).Units  = _bl008.GetOutput( "ExpRelCVvol" ).Units;

			_bl501.GetInput( "UMassCalRelative" ).Value = _bl008.GetOutput( "RelAbsCVmass" ).Value;
			_bl501.GetInput( "UMassCalRelative" ).Units = _bl008.GetOutput( "RelAbsCVmass" ).Units;

			// Unlike the standard-density values, Density and UDensity have no sentinel check and
			// are copied on every run.
			var density = Density;
			_bl501.GetInput( "Density" ).Value = density.Item1;
			_bl501.GetInput( "Density" ).Units = density.Item2;

			var uDensity = UDensity;
			_bl501.GetInput( "UDensity" ).Value = uDensity.Item1;
			_bl501.GetInput( "UDensity" ).Units = uDensity.Item2;

			_bl501.GetInput( "UTemp" ).Units                = _b003.GetOutput( "ExpAbsUnc" ).Units;
			_bl501.GetInput( "UTemp" ).Value                = _b003.GetOutput( "ExpAbsUnc" ).Value;

			// The differential-pressure uncertainty is read from one of _b301's inputs, not from
			// an output.
			_bl501.GetInput( "UDiffPress" ).Units           = _b301.GetInput( "UDiffPress" ).Units;
			_bl501.GetInput( "UDiffPress" ).Value           = _b301.GetInput( "UDiffPress" ).Value;

			_bl501.GetInput( "UPress" ).Units               = _b001.GetOutput( "ExpAbsUnc" ).Units;
			_bl501.GetInput( "UPress" ).Value               = _b001.GetOutput( "ExpAbsUnc" ).Value;

			// The absolute pressure is written here even though the constructor deactivated this
			// input.
			_bl501.GetInput( "Pressure" ).Units             = absolutePressureInput.Units;
			_bl501.GetInput( "Pressure" ).Value             = absolutePressureValue;
		}
		///<inheritdoc/>
		protected override void InitOutputs() {
			// Each returned module output is kept so that its units and grouping can be set below.
			var massFlowRateOutput     =          AddOutput(_bl501.GetOutput( "MassFlowRate" )    , true);
			var massExpAbsUncOutput    =          AddOutput(_bl501.GetOutput( "MassExpAbsUnc" )   , true);
			var massExpRelUncOutput    =          AddOutput(_bl501.GetOutput( "MassExpRelUnc" )   , true);
			var stdFlowRateOutput      =          AddOutput(_bl501.GetOutput( "StdFlowRate" )     , true );
			var stdExpAbsUncOutput     =          AddOutput(_bl501.GetOutput( "StdExpAbsUnc" )    , true);
			var stdExpRelUncOutput     =          AddOutput(_bl501.GetOutput( "StdExpRelUnc" )    , true);
			var energyFlowRateOutput   =          AddOutput(_bl501.GetOutput( "EnergyFlowRate" )  , true);
			var energyExpAbsUncOutput  =          AddOutput(_bl501.GetOutput( "EnergyExpAbsUnc" ) , true);
			var energyExpRelUncOutput  =          AddOutput(_bl501.GetOutput( "EnergyExpRelUnc" ) , true);

			massFlowRateOutput.Units  =  (MassPerTimeUnits) MassPerTimeUnits.lbPermin;
			stdFlowRateOutput.Units =  (StandardVolumePerTimeUnits) StandardVolumePerTimeUnits.ft3permin;
			// The energy rate is shown in MMBtu per hour, but its absolute uncertainty uses Btu
			// per minute. Mass and standard volume use one unit for both.
			energyFlowRateOutput.Units  = (EnergyPerTimeUnits) EnergyPerTimeUnits.MMBtuperhr;

			massExpAbsUncOutput.Units = (MassPerTimeUnits) MassPerTimeUnits.lbPermin ;
			stdExpAbsUncOutput.Units = (StandardVolumePerTimeUnits) StandardVolumePerTimeUnits.ft3permin;
			energyExpAbsUncOutput.Units = (EnergyPerTimeUnits) EnergyPerTimeUnits.Btupermin;

			// Each call groups a flow rate with its absolute and relative uncertainty outputs
			// under a display label.
			AddUncertaintyOutput("Mass flow" , massFlowRateOutput, massExpAbsUncOutput, massExpRelUncOutput);
			AddUncertaintyOutput("Standard volume flow", stdFlowRateOutput, stdExpAbsUncOutput, stdExpRelUncOutput);
			AddUncertaintyOutput("Energy flow", energyFlowRateOutput, energyExpAbsUncOutput, energyExpRelUncOutput);
		}

        /// <summary>
        /// Packs Value and Units into the (double, Enum) shape that the abstract density properties
        /// return.
        /// </summary>
        protected static ( double, Enum ) ParamsOf(global::Mitevik.Pelrevo.Calculation.Input input) { return (input.Value, input.Units); }
        protected static ( double, Enum ) ParamsOf(global::Mitevik.Pelrevo.Calculation.Output output) { return (output.Value, output.Units); }

		/// <summary>
		///     List of included blocks in this module.
		/// </summary>
		protected virtual IEnumerable<global::Mitevik.UncertaintyPlus.Model.UncertaintyCalculation> IncludedBlocks => new global::Mitevik.UncertaintyPlus.Model.UncertaintyCalculation[] { _bl008, _bl501 };
		/// <summary>
		///     List of excluded blocks in this module.
		/// </summary>
		protected virtual IEnumerable<global::Mitevik.UncertaintyPlus.Model.UncertaintyCalculation> ExcludedBlocks => new global::Mitevik.UncertaintyPlus.Model.UncertaintyCalculation[] { _b004 };

		/// <summary>
		/// Null until InitInputs assigns it.
		/// </summary>
		private global::Mitevik.Pelrevo.Calculation.Input _kfactor;
		private global::Mitevik.Pelrevo.Calculation.Input _diffPressureInput;

		/// <summary>
		/// Subclasses supply these as (value, units) pairs; Density and UDensity are written to
		/// BL501 on every calculation.
		/// </summary>
		protected abstract (double, Enum) Density { get; }
		protected abstract (double, Enum) UDensity { get; }
		/// <summary>
		/// For this property and the next, returning (0, null) skips the copy in CalculateModule.
		/// </summary>
		protected abstract (double, Enum) StdDensity { get; }
		protected abstract (double, Enum) UStdDensity { get; }
		protected abstract (double, Enum) URelativeStdDensity { get; }
	}
}
