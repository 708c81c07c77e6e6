/*
 * Checks a user-set number of values against optional lower and upper limits, and reports how far
 * each value falls below or rises above them, all in one unit type chosen by the user. Option
 * groups drive the class: the Units radio group picks the unit type through CurrentMainUnitType,
 * which also stores its SI unit in mainUnit; the Values count adds or removes a set of three
 * inputs and three outputs for each 1-based index; the Limits options activate the limit inputs
 * and outputs; and the Labels options rename them. Every input and output is looked up by a string
 * id made of a prefix and an index, such as "Value2", "Lower2" and "Upper2", so all the handlers
 * and LimitOutput depend on that naming. Outputs are lambdas that read the current inputs each
 * time they are evaluated.
 */
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using System;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// A discrepancy calculation whose inputs and outputs grow and shrink at runtime, so it reacts
    /// to option changes through event handlers instead of a fixed layout.
    /// </summary>
    public class C149 : Calculation
    {
        /// <summary>
        /// The title of the calculation.
        /// </summary>
        public const string CalcTitle = "Discrepancy Test";

        /// <summary>
        /// The reference of the calculation.
        /// </summary>
        public const string CalcCRef = "C149";

        /// <summary>
        /// The file reference of the calculation.
        /// </summary>
        public const string CalcFRef = null;

        /// <summary>
        /// The kernel reference of the calculation.
        /// </summary>
        public const string CalcKRef = "K101";

        /// <summary>
        /// The revision number of the calculation.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modification date of the calculation.
        /// </summary>
        public const string CalcLastModified = "19/12/2012";

        /// <summary>
        /// Their are two values by default.
        /// </summary>
        private const int DefaultNumberOfValues = 2;

        /// <summary>
        /// The main unit of the measurement - used in all output conversions.
        /// </summary>
        private Enum mainUnit;
  
        /// <summary>
        /// Initialise a new instance of the <see cref="C149"/> class.
        /// </summary>
        public C149()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The en-GB culture makes the constant parse with the day first, whatever the
            // machine's culture is.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }
     
        /// <summary>
        /// Initialise option groups for C149.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Each option id here must match a case string in CurrentMainUnitType exactly, because
            // that switch maps the selected id to a unit type; Scalar starts as the selected
            // option, so a unit type is available when the inputs are first created.
            OptionGroup units = this.AddOptionGroup(OptionGroupType.Radio, "Units", true);
            units.AddOption("Scalar", true);
            units.AddOption("Factor", false);
            units.AddOption("Boolean", false);
            units.AddOption("Acceleration", false);
            units.AddOption("Angle", false);
            units.AddOption("Area", false);
            units.AddOption("Current", false);
            units.AddOption("Density", false);
            units.AddOption("Density/Temperature", false);
            units.AddOption("Energy", false);
            units.AddOption("Energy/Normal Volume", false);
            units.AddOption("Energy/Mass", false);
            units.AddOption("Energy/Mole", false);
            units.AddOption("Energy/(Mole.Temperature)", false);
            units.AddOption("Energy/(Mass.Temperature)", false);
            units.AddOption("Energy/Standard Volume", false);
            units.AddOption("Energy/Time", false);
            units.AddOption("Energy/Volume", false);
            units.AddOption("Force", false);
            units.AddOption("Kinetic Viscosity", false);
            units.AddOption("Length", false);
            units.AddOption("Length/Temperature", false);
            units.AddOption("/Length", false);
            units.AddOption("Force/Length", false);
            units.AddOption("Mass", false);
            units.AddOption("Mass/Mole", false);
            units.AddOption("Mass/Pulse", false);
            units.AddOption("Mass/Time", false);
            units.AddOption("Mole", false);
            units.AddOption("Mole/Volume", false);
            units.AddOption("Normal Density", false);
            units.AddOption("Normal Volume", false);
            units.AddOption("Normal Volume/Pulse", false);
            units.AddOption("Normal Volume/Time", false);
            units.AddOption("/Mass", false);
            units.AddOption("/Mole", false);
            units.AddOption("/Pressure", false);
            units.AddOption("/Temperature", false);
            units.AddOption("/Time", false);
            units.AddOption("/Normal Volume", false);
            units.AddOption("/Standard Volume", false);
            units.AddOption("/Volume", false);
            units.AddOption("Power", false);
            units.AddOption("Power/Mass", false);
            units.AddOption("Pressure", false);
            units.AddOption("Pressure/Pressure", false);
            units.AddOption("Pressure/Mass", false);
            units.AddOption("Pulses/Volume", false);
            units.AddOption("Pulses/Mass", false);
            units.AddOption("Resistance", false);
            units.AddOption("Standard Density", false);
            units.AddOption("Standard Volume", false);
            units.AddOption("Standard Volume/Pulse", false);
            units.AddOption("Standard Volume/Time", false);
            units.AddOption("Temperature", false);
            units.AddOption("Time", false);
            units.AddOption("Time/Pressure", false);
            units.AddOption("Time/Temperature", false);
            units.AddOption("Velocity", false);
            units.AddOption("Viscosity", false);
            units.AddOption("Volume", false);
            units.AddOption("Volume/Time", false);
            units.AddOption("Voltage", false);
            units.AddOption("Volume/Pulse", false);
            units.AddOption("Temperature/Pressure", false);
            // Changing the selected unit re-applies the unit type and SI unit to every value,
            // limit input and limit output.
            units.PropertyChanged += new PropertyChangedEventHandler(this.UnitsOptionGroup_PropertyChanged);
            // The handler is attached to the NoOf option itself rather than to the group, and it
            // starts from the same default count of two that the loops below use.
            OptionGroup values = this.AddOptionGroup(OptionGroupType.Integer, "Values", true);
            (values.AddNamedOption("NoOf", "Number of", C149.DefaultNumberOfValues)).PropertyChanged += new PropertyChangedEventHandler(this.ValuesOptionGroup_PropertyChanged);
            // Both limit options start off, so the limit inputs and outputs stay inactive until
            // InitActivations links them and the user turns them on.
            OptionGroup limits = this.AddOptionGroup(OptionGroupType.List, "Limits", true);
            limits.AddOption("Lower", false);
            limits.AddOption("Upper", false);
            OptionGroup text = this.AddOptionGroup(OptionGroupType.List, "Labels", true);
            // Label options get ids "Value 1", "Value 2" and so on, with the index as their text;
            // LabelText_PropertyChanged later strips the "Value " prefix from the id to find the
            // matching inputs and outputs.
            for (int i = 0; i < C149.DefaultNumberOfValues; i++)
            {
                Option option = text.AddOption("Value " + (i + 1).ToString(), (i + 1).ToString());
                option.PropertyChanged += new PropertyChangedEventHandler(this.LabelText_PropertyChanged);
            }
        }

        /// <summary>
        /// Initialise the inputs for C149.
        /// </summary>
        protected override void InitInputs()
        {
            for (int i = 0; i < C149.DefaultNumberOfValues; i++)
            {
                // CurrentMainUnitType is evaluated before this.mainUnit in each argument list, and
                // C# evaluates arguments left to right, so mainUnit is already set to the selected
                // unit's SI unit when it is passed, even on the very first call.
                this.AddInput("Default", "Value" + (i + 1).ToString(), "Value " + (i + 1).ToString(), 0.0, true, this.CurrentMainUnitType(), this.mainUnit);
                this.AddInput("Default", "Lower" + (i + 1).ToString(), "Value " + (i + 1).ToString() + " Lower Limit", 0.0, false, this.CurrentMainUnitType(), this.mainUnit);
                this.AddInput("Default", "Upper" + (i + 1).ToString(), "Value " + (i + 1).ToString() + " Upper Limit", 0.0, false, this.CurrentMainUnitType(), this.mainUnit);
            }
        }

        /// <summary>
        /// Initialise the constants for C149.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initialise the intermediates for C149.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initialise the outputs for C149.
        /// </summary>
        protected override void InitOutputs()
        {
            for (int i = 0; i < C149.DefaultNumberOfValues; i++)
            {
                // Declaring id inside the loop gives each lambda its own copy; capturing i instead
                // would make every output read the loop's final value, which names no existing
                // input.
                int id = i + 1;
                // The Value output echoes its input, so values and their exceedances are shown
                // side by side in the same unit.
                this.AddOutput("Default", "Value" + id.ToString(), "Value " + id.ToString(), () => (double)this.GetInput("Value" + id.ToString()).InputUnit, true, this.CurrentMainUnitType(), this.mainUnit);
                // The lambdas are called on demand, so LimitOutput always uses the current input
                // values rather than those present at setup.
                this.AddOutput("Default", "Lower" + id.ToString(), "Value " + id.ToString() + " Below Limit", () => this.LimitOutput(true, id), false, this.CurrentMainUnitType(), this.mainUnit);
                this.AddOutput("Default", "Upper" + id.ToString(), "Value " + id.ToString() + " Above Limit", () => this.LimitOutput(false, id), false, this.CurrentMainUnitType(), this.mainUnit);
            }
        }
        /// <summary>
        /// Initialise the activations for C149.
        /// </summary>
        protected override void InitActivations()
        {
            // Only the default number of values is wired here; sets added later by
            // ValuesOptionGroup_PropertyChanged wire their own activations.
            Option optionUpper = this.GetOptionGroup("Limits").GetOption("Upper");
            for (int i = 0; i < C149.DefaultNumberOfValues; i++)
            {
                optionUpper.Activates(this.GetInput("Upper" + (i + 1).ToString()));
                optionUpper.Activates(this.GetOutput("Upper" + (i + 1).ToString()));
            }

            Option optionLower = this.GetOptionGroup("Limits").GetOption("Lower");
            for (int i = 0; i < C149.DefaultNumberOfValues; i++)
            {
                optionLower.Activates(this.GetInput("Lower" + (i + 1).ToString()));
                optionLower.Activates(this.GetOutput("Lower" + (i + 1).ToString()));
            }
        }

        /// <summary>
        /// Handle label text changes
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguements.</param>
        private void LabelText_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is always one of the Labels options, because this handler is only
            // attached to those options.
            Option option = (Option)sender;
            // For an id of "Value 3" this yields "3", which is the index suffix of "Value3",
            // "Upper3" and the other ids below.
            string id = option.Id.Replace("Value ", string.Empty);
            // The new label replaces the whole base name; for example, a label of "Inlet" gives
            // the inputs "Inlet", "Inlet Upper Limit" and "Inlet Lower Limit", and the outputs
            // "Inlet Above Limit" and "Inlet Below Limit".
            string name = option.Value as string;

            Input input = this.GetInput("Value" + id);
            // Each lookup is null-checked, so an index with only some of its inputs or outputs
            // present is still renamed where it can be.
            if (input != null)
            {
                input.Name = name;
            }

            input = this.GetInput("Upper" + id);
            if (input != null)
            {
                input.Name = name + " Upper Limit";
            }

            input = this.GetInput("Lower" + id);
            if (input != null)
            {
                input.Name = name + " Lower Limit";
            }

            Output output = this.GetOutput("Value" + id);
            if (output != null)
            {
                output.Name = name;
            }

            output = this.GetOutput("Upper" + id);
            if (output != null)
            {
                output.Name = name + " Above Limit";
            }

            output = this.GetOutput("Lower" + id);
            if (output != null)
            {
                output.Name = name + " Below Limit";
            }
        }

        /// <summary>
        /// Handle value option changes
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguements.</param>
        private void ValuesOptionGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The number of label options is the count of value sets currently present, since
            // every set is added and removed together with its label.
            OptionGroup textGroup = this.GetOptionGroup("Labels");
            int options = textGroup.Options.Count();
            // The option value is cast straight to int, so NoOf must hold an integer.
            int noOf = (int)this.GetOptionGroup("Values").GetOption("NoOf").Value;

            // Growing from 2 to 4 runs i = 2 and 3, which creates ids 3 and 4; shrinking from 4 to
            // 2 takes the other branch; an equal count falls through to that branch, where the
            // loop does not run.
            if (noOf > options)
            {
                for (int i = options; i < noOf; i++)
                {
                    int id = i + 1;
                    // This repeats the setup from InitOptionGroups, InitInputs, InitOutputs and
                    // InitActivations for a single new index, so added sets behave like the
                    // default ones.
                    Option option = textGroup.AddOption("Value " + id.ToString(), id.ToString());
                    option.PropertyChanged += new PropertyChangedEventHandler(this.LabelText_PropertyChanged);

                    this.AddInput("Default", "Value" + id.ToString(), "Value " + id.ToString(), 0.0, true, this.CurrentMainUnitType(), this.mainUnit);
                    this.AddInput("Default", "Lower" + id.ToString(), "Value " + id.ToString() + " Lower Limit", 0.0, false, this.CurrentMainUnitType(), this.mainUnit);
                    this.AddInput("Default", "Upper" + id.ToString(), "Value " + id.ToString() + " Upper Limit", 0.0, false, this.CurrentMainUnitType(), this.mainUnit);

                    // As in InitOutputs, id is declared inside the loop, so each lambda captures
                    // its own index.
                    this.AddOutput("Default", "Value" + id.ToString(), "Value " + id.ToString(), () => (double)this.GetInput("Value" + id.ToString()).InputUnit, true, this.CurrentMainUnitType(), this.mainUnit);
                    this.AddOutput("Default", "Lower" + id.ToString(), "Value " + id.ToString() + " Below Limit", () => this.LimitOutput(true, id), false, this.CurrentMainUnitType(), this.mainUnit);
                    this.AddOutput("Default", "Upper" + id.ToString(), "Value " + id.ToString() + " Above Limit", () => this.LimitOutput(false, id), false, this.CurrentMainUnitType(), this.mainUnit);

                    // New limit inputs and outputs must be tied to the Limits options here, or
                    // they would ignore the Upper and Lower switches.
                    Option optionUpper = this.GetOptionGroup("Limits").GetOption("Upper");
                    optionUpper.Activates(this.GetInput("Upper" + id.ToString()));
                    optionUpper.Activates(this.GetOutput("Upper" + id.ToString()));

                    Option optionLower = this.GetOptionGroup("Limits").GetOption("Lower");
                    optionLower.Activates(this.GetInput("Lower" + id.ToString()));
                    optionLower.Activates(this.GetOutput("Lower" + id.ToString()));
                }
            }
            else
            {
                // Removes indices from the highest down to noOf + 1; for example, going from 4 to
                // 2 removes index 4 and then index 3, so the remaining ids stay contiguous from 1.
                for (int i = options; i > noOf; i--)
                {
                    // A new delegate built from the same target and method compares equal to the
                    // one added earlier, so this unsubscribes the original handler before its
                    // option is removed.
                    textGroup.GetOption("Value " + i.ToString()).PropertyChanged -= new PropertyChangedEventHandler(this.LabelText_PropertyChanged);
                    textGroup.RemoveOption("Value " + i.ToString());

                    this.RemoveInput("Default", "Value" + i.ToString());
                    this.RemoveInput("Default", "Lower" + i.ToString());
                    this.RemoveInput("Default", "Upper" + i.ToString());

                    this.RemoveOutput("Default", "Value" + i.ToString());
                    this.RemoveOutput("Default", "Lower" + i.ToString());
                    this.RemoveOutput("Default", "Upper" + i.ToString());
                }
            }
        }

        /// <summary>
        /// Handle units option changes
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguements.</param>
        private void UnitsOptionGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The prefix match picks up every value input whatever its index, including ones added
            // at runtime, such as "Value1" and "Value12".
            foreach (Input value in this.AllInputs.Where<IInput>(o => o.Id.StartsWith("Value")))
            {
                // CurrentMainUnitType is called before mainUnit is read, because that call is what
                // updates mainUnit to the newly selected unit's SI unit.
                value.InputUnit = this.CurrentMainUnitType();
                value.Units = this.mainUnit;
            }

            foreach (Input value in this.AllInputs.Where<IInput>(o => o.Id.StartsWith("Lower")))
            {
                value.InputUnit = this.CurrentMainUnitType();
                value.Units = this.mainUnit;
            }

            foreach (Input value in this.AllInputs.Where<IInput>(o => o.Id.StartsWith("Upper")))
            {
                value.InputUnit = this.CurrentMainUnitType();
                value.Units = this.mainUnit;
            }

            // Outputs are updated the same way as inputs, so the computed exceedances are
            // converted with the same unit type as the values they come from.
            foreach (Output value in this.AllOutputs.Where<IOutput>(o => o.Id.StartsWith("Value")))
            {
                value.OutputUnit = this.CurrentMainUnitType();
                value.Units = this.mainUnit;
            }

            foreach (Output value in this.AllOutputs.Where<IOutput>(o => o.Id.StartsWith("Lower")))
            {
                value.OutputUnit = this.CurrentMainUnitType();
                value.Units = this.mainUnit;
            }

            foreach (Output value in this.AllOutputs.Where<IOutput>(o => o.Id.StartsWith("Upper")))
            {
                value.OutputUnit = this.CurrentMainUnitType();
                value.Units = this.mainUnit;
            }
        }

        /// <summary>
        /// Return the current unit type that is selected.
        /// </summary>
        /// <returns>The current selected unit Type.</returns>
        private UnitTypeBase CurrentMainUnitType()
        {
            // Units is a radio group, so this picks the single selected option; the first option
            // with a true BoolValue is taken.
            IOption optionUnits = this.GetOptionGroup("Units").Options.Where<IOption>(o => o.BoolValue).FirstOrDefault<IOption>();
            UnitTypeBase result = null;
            // Each option id maps to its own unit type class, and a new instance is created on
            // every call.
            switch (optionUnits.Id)
            {
                case "Scalar":
                    result = new UTScalar();
                    break;
                case "Factor":
                    result = new UTFactor();
                    break;
                case "Boolean":
                    result = new UTBoolean();
                    break;
                case "Acceleration":
                    result = new UTAcceleration();
                    break;
                case "Angle":
                    result = new UTAngle();
                    break;
                case "Area":
                    result = new UTArea();
                    break;
                case "Current":
                    result = new UTCurrent();
                    break;
                case "Density":
                    result = new UTDensity();
                    break;
                case "Density/Temperature":
                    result = new UTDensityPerTemperature();
                    break;
                case "Energy":
                    result = new UTEnergy();
                    break;
                case "Energy/Normal Volume":
                    result = new UTEnergyPerNormalVolume();
                    break;
                case "Energy/Mass":
                    result = new UTEnergyPerMass();
                    break;
                case "Energy/Mole":
                    result = new UTEnergyPerMole();
                    break;
                case "Energy/(Mole.Temperature)":
                    result = new UTEnergyPerMolePerTemperature();
                    break;
                case "Energy/(Mass.Temperature)":
                    result = new UTEnergyPerMassTemperature();
                    break;
                case "Energy/Standard Volume":
                    result = new UTEnergyPerStandardVolume();
                    break;
                case "Energy/Time":
                    result = new UTEnergyPerTime();
                    break;
                case "Energy/Volume":
                    result = new UTEnergyPerVolume();
                    break;
                case "Force":
                    result = new UTForce();
                    break;
                case "Kinetic Viscosity":
                    result = new UTKinematicViscosity();
                    break;
                case "Length":
                    result = new UTLength();
                    break;
                case "Length/Temperature":
                    result = new UTLengthPerTemperature();
                    break;
                case "/Length":
                    result = new UTPerLength();
                    break;
                case "Force/Length":
                    result = new UTForcePerLength();
                    break;
                case "Mass":
                    result = new UTMass();
                    break;
                case "Mass/Mole":
                    result = new UTMassPerMole();
                    break;
                case "Mass/Pulse":
                    result = new UTMassPerPulse();
                    break;
                case "Mass/Time":
                    result = new UTMassPerTime();
                    break;
                case "Mole":
                    result = new UTMole();
                    break;
                case "Mole/Volume":
                    result = new UTMolePerVolume();
                    break;
                case "Normal Density":
                    result = new UTNormalDensity();
                    break;
                case "Normal Volume":
                    result = new UTNormalVolume();
                    break;
                case "Normal Volume/Pulse":
                    result = new UTNormalVolumePerPulse();
                    break;
                // "Normal Volume/Time" maps to UTNormalVolumePerTime here, distinct from
                // "Volume/Time".
                case "Normal Volume/Time":
                    result = new UTNormalVolumePerTime();
                    break;
                case "/Mass":
                    result = new UTPerMass();
                    break;
                case "/Mole":
                    result = new UTPerMole();
                    break;
                case "/Pressure":
                    result = new UTPerPressure();
                    break;
                case "/Temperature":
                    result = new UTPerTemperature();
                    break;
                case "/Time":
                    result = new UTPerTime();
                    break;
                case "/Normal Volume":
                    result = new UTPerNormalVolume();
                    break;
                case "/Standard Volume":
                    result = new UTPerStandardVolume();
                    break;
                case "/Volume":
                    result = new UTPerVolume();
                    break;
                case "Power":
                    result = new UTPower();
                    break;
                case "Power/Mass":
                    result = new UTPowerPerMass();
                    break;
                case "Pressure":
                    result = new UTPressure();
                    break;
                case "Pressure/Pressure":
                    result = new UTPressurePerPressure();
                    break;
                case "Pressure/Mass":
                    result = new UTPressurePerMass();
                    break;
                case "Pulses/Volume":
                    result = new UTPulsesPerVolume();
                    break;
                case "Pulses/Mass":
                    result = new UTPulsesPerMass();
                    break;
                case "Resistance":
                    result = new UTResistance();
                    break;
                case "Standard Density":
                    result = new UTStandardDensity();
                    break;
                case "Standard Volume":
                    result = new UTStandardVolume();
                    break;
                case "Standard Volume/Pulse":
                    result = new UTStandardVolumePerPulse();
                    break;
                case "Standard Volume/Time":
                    result = new UTStandardVolumePerTime();
                    break;
                case "Temperature":
                    result = new UTTemperature();
                    break;
                case "Time":
                    result = new UTTime();
                    break;
                case "Time/Pressure":
                    result = new UTTimePerPressure();
                    break;
                case "Time/Temperature":
                    result = new UTTimePerTemperature();
                    break;
                case "Velocity":
                    result = new UTVelocity();
                    break;
                case "Viscosity":
                    result = new UTViscosity();
                    break;
                case "Volume":
                    result = new UTVolume();
                    break;
                case "Volume/Time":
                    result = new UTVolumePerTime();
                    break;
                case "Voltage":
                    result = new UTVoltage();
                    break;
                case "Volume/Pulse":
                    result = new UTVolumePerPulse();
                    break;
                case "Temperature/Pressure":
                    result = new UTTemperaturePerPressure();
                    break;
            }

            // Besides returning the type, this stores its SI unit in mainUnit, which other methods
            // then pass as the units argument right after calling this method.
            this.mainUnit = result.SiUnit;
            return result;
        }
        /// <summary>
        /// Output value of limit excedences.
        /// </summary>
        /// <param name="lowerLimit">Is this a lower limit.</param>
        /// <param name="id">The id of the inputs and outputs..</param>
        /// <returns>The limit excedence.</returns>
        private double LimitOutput(bool lowerLimit, int id)
        {
            // Starting at zero means a value within its limit, or exactly on it, reports 0, so the
            // output is never negative and is the size of the exceedance only.
            double outputValue = 0;
            // All three inputs share one unit type, so the value and its limit can be compared
            // directly after the cast.
            double value = (double)this.GetInput("Value" + id.ToString()).InputUnit;

            if (lowerLimit)
            {
                double lowerLimitValue = (double)this.GetInput("Lower" + id.ToString()).InputUnit;
                // For example, a value of 8 with a lower limit of 10 gives 10 - 8 = 2, and a value
                // of 12 gives 0.
                if (value < lowerLimitValue)
                {
                    outputValue = lowerLimitValue - value;
                }
            }
            else
            {
                double upperLimitValue = (double)this.GetInput("Upper" + id.ToString()).InputUnit;
                // For example, a value of 12 with an upper limit of 11 gives 12 - 11 = 1, and a
                // value of 9 gives 0.
                if (value > upperLimitValue)
                {
                    outputValue = value - upperLimitValue;
                }
            }

            return outputValue;
        }
    }
}
