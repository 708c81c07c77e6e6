/*
 * Base for calculations that take a process pressure either as absolute or as gauge, chosen by a
 * radio option group, with an atmospheric pressure input linking the two. InitInputs keeps the
 * inputs in protected fields, and InitActivations enables only the input that matches the selected
 * option. CalculateModule fills the three protected value fields from whichever pressure was
 * entered and sets pressureUnit to that input's units. It must run before those fields are read,
 * since until then they hold zero.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;

    public class BaseModule : UncertaintyCalculation
    {
        protected Input aps;
        protected Input densitometerPressureInput;
        protected Input atmosphericPressureInput;
        protected Input gaugePressureInput;

        /// <summary>
        /// Filled by CalculateModule, each in a different input's units: absolute in the absolute
        /// input's units, gauge in the gauge input's units, and densitometer in its own.
        /// </summary>
        protected double absolutePressureValue;
        protected double gaugePressureValue;
        protected double densitometerPressureValue;

        /// <summary>
        /// CalculateModule uses only its Units, setting them to those of the active pressure input.
        /// </summary>
        protected Input pressureUnit;

        public BaseModule()
        {
            Title = " ";
            UncertaintyRef = " ";
        }

        protected override void InitOptionGroups()
        {
            var group = AddOptionGroup(OptionGroupType.Radio, "PressureUnits", "Pressure units", true);
            group.AddOption("Absolute", true, true, "Absolute");
            group.AddOption("Gauge", false, true, "Gauge");
        }

        protected override void InitInputs()
        {
            aps = AddInput("Inputs", "Pressure", "Absolute pressure", 60, true, new UTPressureU(), PressureUUnits.bar);
            gaugePressureInput = AddInput("Inputs", "GaugePressure", "Gauge pressure", 60, false, new UTPressureU(), PressureUUnits.bar);
            atmosphericPressureInput =
                AddInput("Inputs", "AtmosphericPressure", "Atmospheric pressure", 1.01325, true, new UTPressureU(), PressureUUnits.bar);
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60, false, new UTPressureU(), PressureUUnits.bar);

            pressureUnit = AddInput("Inputs", "PressureUnit", "pressure unit", 60, false, new UTPressureU(), PressureUUnits.bar);
        }

        protected override void InitActivations()
        {
            // Each pressure option enables only its own input; CalculateModule recomputes the
            // other value instead of reading the inactive input.
            GetOptionGroup("PressureUnits").GetOption("Absolute").Activates(GetInput("Pressure"));
            GetOptionGroup("PressureUnits").GetOption("Gauge").Activates(GetInput("GaugePressure"));
        }

        protected void CalculateModule()
        {
            // Each value starts in its own input's units; the branch below then overwrites the one
            // that belongs to the inactive input.
            absolutePressureValue = aps.InputUnit[aps.Units];
            gaugePressureValue = gaugePressureInput.InputUnit[gaugePressureInput.Units];
            densitometerPressureValue = densitometerPressureInput.InputUnit[densitometerPressureInput.Units];
            pressureUnit.Units = gaugePressureInput.Units;

            // With Absolute selected, gauge = absolute - atmospheric, with both converted into the
            // gauge input's units; 60 bar absolute and 1.01325 bar atmospheric give 58.98675 bar.
            if (GetOptionGroup("PressureUnits").GetOption("Absolute").BoolValue)
            {
                //if aps selected, then gaugePressureInput is not active
                //and its value cannot be used.
                //Calculate the gauge pressure from aps - Atm
                gaugePressureValue = aps.InputUnit[gaugePressureInput.Units] - atmosphericPressureInput.InputUnit[gaugePressureInput.Units];
                pressureUnit.Units = aps.Units;
            }
            else
            {
                //if gaugePressureInput selected, then aps is not active
                //and its value cannot be used.
                //Calculate the absolute pressure from gauge + Atm
                absolutePressureValue = gaugePressureInput.InputUnit[aps.Units] + atmosphericPressureInput.InputUnit[aps.Units];
                // In the gauge case the absolute and densitometer values are each the entered
                // pressure plus atmospheric, for example 60 + 1.01325 = 61.01325 bar; in the
                // absolute case the densitometer pressure is kept as entered.
                densitometerPressureValue = densitometerPressureInput.InputUnit[densitometerPressureInput.Units] + atmosphericPressureInput.InputUnit[densitometerPressureInput.Units];
                pressureUnit.Units = gaugePressureInput.Units;
            }
        }
    }
}
