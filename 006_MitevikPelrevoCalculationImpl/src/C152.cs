/*
 * Sets up a totalisation calculation over one station and a variable number of streams, each
 * carrying five quantities: volume, standard volume, normal volume, mass and energy. Option groups
 * choose which quantities are totalled and whether totals come from start and end readings or from
 * a single increment reading. Activations tie each input to its quantity option and to the
 * matching method option. Changing the stream count adds or removes a stream's id option, its
 * fifteen inputs and their activations, then regroups the input groups by kind. Outputs are
 * lambdas that read the current method option when evaluated, so the station and stream totals
 * follow the inputs and options as they stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;


namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Per-stream objects share a numeric suffix: option NameForStreamN, input groups StreamStartN,
    /// StreamEndN and StreamN, and input ids such as StreamVolN. The handlers and totals find them
    /// only through these string patterns, so a renamed id breaks the link silently.
    /// </summary>
    public class C152 : Calculation
    {
        public const string CalcTitle = "Supervisory Computer Totalisation";
        public const string CalcCRef = "C152";
        public const string CalcFRef = null;
        public const string CalcKRef = "K112";
        public const int CalcRevision = 1;
        /// <summary>
        /// Kept as a string so it can be a const; it becomes a DateTime only in the constructor.
        /// </summary>
        public const string CalcLastModified = "12/09/2012";

        /// <summary>
        /// Copies the constants onto the base properties; the options, inputs and outputs are built
        /// in the Init overrides.
        /// </summary>
        public C152()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the parse read the string day first, whatever the machine
            // culture is.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Defines four option groups. StreamIds is built after NoOfStreams so that it starts with
        /// exactly one id option per stream of the initial count.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup optionGroup;
            //
            // Totals
            //
            optionGroup = AddOptionGroup(OptionGroupType.MultipleOption, "Totals");
            // Only Volume is passed true here; the other four quantities are added without that
            // flag. InitActivations hangs each quantity's inputs and outputs on these options by
            // their ids.
            optionGroup.AddOption("Volume", true);
            // Named options keep a spaceless id (StandardVolume, NormalVolume) apart from the
            // shown text, and the activation code looks them up by that id.
            optionGroup.AddNamedOption("StandardVolume", "Standard Volume");
            optionGroup.AddNamedOption("NormalVolume", "Normal Volume");
            optionGroup.AddOption("Mass");
            optionGroup.AddOption("Energy");

            //
            // Calculate Using
            //
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CalculateUsing", "Calculate Using");

            // Radio group. The totals test only Increment's BoolValue, so any state in which
            // Increment is false is computed by the start and end path.
            optionGroup.AddNamedOption("StartEnd", "Start and End Totals", true);
            
            optionGroup.AddOption("Increment");

            //
            // Number of Streams
            //
            optionGroup = AddOptionGroup(OptionGroupType.Integer, "NoOfStreams", "Number of Streams");
            // Initial value 1 matches the single stream whose inputs InitInputs creates.
            Option numStreamOption = optionGroup.AddOption("Number of Streams", 1);
            // Every property change on this option reruns NoOfStreamsOptionChanged. That handler
            // compares the new value with the number of StreamIds options, not with a stored old
            // value.
            numStreamOption.PropertyChanged += NoOfStreamsOptionChanged;
            
            //
            // Stream Ids
            //
            optionGroup = AddOptionGroup(OptionGroupType.List, "StreamIds");
            // Value is an object and is cast to int. With the initial value 1, this loop adds only
            // NameForStream1.
            for (int i = 0; i < (int)numStreamOption.Value; i++)
            {
                // Id NameForStreamN, label Stream N and initial value N as text; for example
                // NameForStream1, Stream 1 and "1". The handler renames the stream's input groups
                // whenever the option changes.
                optionGroup.AddNamedOption("NameForStream" + (i + 1), "Stream " + (i + 1), (i + 1).ToString()).PropertyChanged += StreamIdChanged;
            }
            
        }


        /// <summary>
        /// Relabels the three input groups of one stream. Cutting the NameForStream prefix off
        /// NameForStream3 gives suffix 3, so groups Stream3, StreamStart3 and StreamEnd3 are looked
        /// up. A value of Inlet names them Inlet, Inlet Start and Inlet End.
        /// </summary>
        private void StreamIdChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cast and the prefix cut both assume the sender is one of the NameForStream
            // options this handler is attached to. PropertyName is not checked, so any property
            // change relabels the groups.
            Option option = (Option)sender;
            string suffix = option.Id.Substring("NameForStream".Length);
            // A non-string value gives null here. The total group's name then becomes null, and
            // the other two become just " Start" and " End".
            string id = option.Value as string;

            InputGroup inputGroup;
            inputGroup = GetInputGroup("Stream" + suffix);
            // A group that is not found is skipped rather than raising an error.
            if (inputGroup != null)
                inputGroup.Name = id;

            inputGroup = GetInputGroup("StreamStart" + suffix);
            if (inputGroup != null)
                inputGroup.Name = id + " Start";

            inputGroup = GetInputGroup("StreamEnd" + suffix);
            if (inputGroup != null)
                inputGroup.Name = id + " End";
        }


        /// <summary>
        /// Brings the stream options and inputs into line with the Number of Streams value. Growing
        /// from 1 to 3 adds streams 2 and 3, and shrinking from 3 to 1 removes stream 3 and then
        /// stream 2. An equal count changes nothing but still reorders the groups.
        /// </summary>
        private void NoOfStreamsOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
            //
            // Add new streams
            //
            OptionGroup streamIdsOptionGroup = GetOptionGroup("StreamIds");

            // The count of id options stands for the current number of streams. Id options and
            // input groups must therefore always be added and removed together.
            int currentValue = streamIdsOptionGroup.Options.Count;
            // Reads the value through the option groups rather than through the sender, then casts
            // it to int.
            int newValue = (int)GetOptionGroup("NoOfStreams").GetOption("Number of Streams").Value;
            if (newValue > currentValue)
            {
                // i is zero-based, so the stream being added is numbered i + 1.
                for (int i = currentValue; i < newValue; i++)
                {
                    // Subscribed for the same relabelling as in InitOptionGroups; the remove
                    // branch below unsubscribes it.
                    streamIdsOptionGroup.AddNamedOption("NameForStream" + (i + 1), "Stream " + (i + 1), (i + 1).ToString()).PropertyChanged += StreamIdChanged;

                    // Same text as the option id's suffix, so StreamIdChanged can find these
                    // groups.
                    string suffix = (i + 1).ToString();

                    // Stream Start
                    AddInput("StreamStart" + suffix, "Stream " + suffix + " Start",
                        "StreamStartVol" + suffix, "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
                    // The StreamStart, StreamEnd and Stream groups mirror InitInputs' stream 1
                    // inputs with the suffix swapped, using 0.0 defaults and units m3, Kg or MJ.
                    // Group labels read Stream N until StreamIdChanged relabels them.
                    AddInput("StreamStart" + suffix, "Stream " + suffix + " Start",
                        "StreamStartStdVol" + suffix, "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
                    AddInput("StreamStart" + suffix, "Stream " + suffix + " Start",
                        "StreamStartNormVol" + suffix, "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
                    AddInput("StreamStart" + suffix, "Stream " + suffix + " Start",
                        "StreamStartMass" + suffix, "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
                    AddInput("StreamStart" + suffix, "Stream " + suffix + " Start",
                        "StreamStartEnergy" + suffix, "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

                    // Stream End
                    AddInput("StreamEnd" + suffix, "Stream " + suffix + " End",
                        "StreamEndVol" + suffix, "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
                    AddInput("StreamEnd" + suffix, "Stream " + suffix + " End",
                        "StreamEndStdVol" + suffix, "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
                    AddInput("StreamEnd" + suffix, "Stream " + suffix + " End",
                        "StreamEndNormVol" + suffix, "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
                    AddInput("StreamEnd" + suffix, "Stream " + suffix + " End",
                        "StreamEndMass" + suffix, "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
                    AddInput("StreamEnd" + suffix, "Stream " + suffix + " End",
                        "StreamEndEnergy" + suffix, "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

                    // Stream Total
                    AddInput("Stream" + suffix, "Stream " + suffix + " Total",
                        "StreamVol" + suffix, "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
                    // The total group's id is just StreamN. OrderGroupInputs therefore picks it
                    // out as a Stream id containing neither Start nor End.
                    AddInput("Stream" + suffix, "Stream " + suffix + " Total",
                        "StreamStdVol" + suffix, "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
                    AddInput("Stream" + suffix, "Stream " + suffix + " Total",
                        "StreamNormVol" + suffix, "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
                    AddInput("Stream" + suffix, "Stream " + suffix + " Total",
                        "StreamMass" + suffix, "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
                    AddInput("Stream" + suffix, "Stream " + suffix + " Total",
                        "StreamEnergy" + suffix, "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

                    // Repeats InitActivations' stream 1 wiring for this stream. Each Totals option
                    // turns on the start and end inputs under StartEnd and the total input under
                    // Increment. Outputs are not rewired, since the stream outputs are shared by
                    // all streams.
                    Option option;
                    option = GetOptionGroup("Totals").GetOption("Volume");
                    // The input is looked up by id right after being added above, so the AddInput
                    // ids and these GetInput ids must match.
                    option.Activates(
                        GetInput("StreamStartVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamEndVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("Increment"));

                    option = GetOptionGroup("Totals").GetOption("StandardVolume");
                    option.Activates(
                        GetInput("StreamStartStdVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamEndStdVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamStdVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("Increment"));

                    option = GetOptionGroup("Totals").GetOption("NormalVolume");
                    option.Activates(
                        GetInput("StreamStartNormVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamEndNormVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamNormVol" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("Increment"));

                    option = GetOptionGroup("Totals").GetOption("Mass");
                    option.Activates(
                        GetInput("StreamStartMass" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamEndMass" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamMass" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("Increment"));

                    // Energy is the last of five blocks. Each quantity needs matching entries
                    // here, in InitInputs, in InitActivations and in the remove branch.
                    option = GetOptionGroup("Totals").GetOption("Energy");
                    option.Activates(
                        GetInput("StreamStartEnergy" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamEndEnergy" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
                    option.Activates(
                        GetInput("StreamEnergy" + suffix),
                        GetOptionGroup("CalculateUsing").GetOption("Increment"));
                }
            }
            else  // Remove streams
            {
                // Counts down from the current count to one above the new value. A new value of 0
                // therefore removes stream 1 as well.
                for (int i = currentValue; i > newValue; i--)
                {
                    // Undoes the subscription made when the stream's option was added, before the
                    // option itself is removed.
                    streamIdsOptionGroup.GetOption("NameForStream" + i).PropertyChanged -= StreamIdChanged;
                    // Looks the group up again by id; it is the same group held in
                    // streamIdsOptionGroup.
                    GetOptionGroup("StreamIds").RemoveOption("NameForStream" + i);

                    // Removes all fifteen inputs by group id and input id, for example
                    // StreamStartVol3 in group StreamStart3. These ids must match the ones used
                    // when the stream was added.
                    RemoveInput("StreamStart" + i, "StreamStartVol" + i);
                    RemoveInput("StreamStart" + i, "StreamStartStdVol" + i);
                    RemoveInput("StreamStart" + i, "StreamStartNormVol" + i);
                    RemoveInput("StreamStart" + i, "StreamStartMass" + i);
                    RemoveInput("StreamStart" + i, "StreamStartEnergy" + i);

                    RemoveInput("StreamEnd" + i, "StreamEndVol" + i);
                    RemoveInput("StreamEnd" + i, "StreamEndStdVol" + i);
                    RemoveInput("StreamEnd" + i, "StreamEndNormVol" + i);
                    RemoveInput("StreamEnd" + i, "StreamEndMass" + i);
                    RemoveInput("StreamEnd" + i, "StreamEndEnergy" + i);

                    RemoveInput("Stream" + i, "StreamVol" + i);
                    RemoveInput("Stream" + i, "StreamStdVol" + i);
                    RemoveInput("Stream" + i, "StreamNormVol" + i);
                    RemoveInput("Stream" + i, "StreamMass" + i);
                    RemoveInput("Stream" + i, "StreamEnergy" + i);
                }
            }

            // Runs after either branch, so newly added stream groups move next to the others of
            // their kind.
            OrderGroupInputs();
        }

        /// <summary>
        /// Rebuilds CalculationInputGroups in four blocks: station groups, every StreamStart group,
        /// every StreamEnd group, then every plain StreamN group. FindAll keeps the existing order
        /// within a block. With two streams, StreamStart1, StreamStart2, StreamEnd1, StreamEnd2,
        /// Stream1 and Stream2 follow the station groups.
        /// </summary>
        private void OrderGroupInputs()
        {
            // Any id containing Station lands here, which places StationStart, StationEnd and
            // StationTotal first.
            List<InputGroup> stations = CalculationInputGroups.FindAll(x => x.Id.Contains("Station"));

            List<InputGroup> streamStarts = CalculationInputGroups.FindAll(x => x.Id.Contains("StreamStart"));
            List<InputGroup> streamEnds = CalculationInputGroups.FindAll(x => x.Id.Contains("StreamEnd"));
            // StartsWith shuts out the Station ids, and the Contains tests shut out StreamStart
            // and StreamEnd groups, leaving only StreamN.
            List<InputGroup> stream = CalculationInputGroups.FindAll(x => x.Id.StartsWith("Stream") && !x.Id.Contains("Start") && !x.Id.Contains("End"));

            // A group whose id fits none of the four filters is not re-added after this Clear, so
            // any new group id must follow these patterns.
            CalculationInputGroups.Clear();
            CalculationInputGroups.AddRange(stations);
            CalculationInputGroups.AddRange(streamStarts);
            CalculationInputGroups.AddRange(streamEnds);
            CalculationInputGroups.AddRange(stream);
        }


        /// <summary>
        /// Creates the station start, end and total groups and stream 1's three groups, with five
        /// quantities each. Stream 1 matches the initial Number of Streams value and the single
        /// StreamIds option. NoOfStreamsOptionChanged therefore counts it as existing and adds new
        /// streams only from 2 upward.
        /// </summary>
        protected override void InitInputs()
        {
            // Station inputs use fixed ids such as StartVol, EndVol and StationVol, which the
            // station totals read one at a time by id.
            AddInput("StationStart", "Station Start",
                "StartVol", "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
            AddInput("StationStart", "Station Start",
                "StartStdVol", "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddInput("StationStart", "Station Start",
                "StartNormVol", "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddInput("StationStart", "Station Start",
                "StartMass", "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
            AddInput("StationStart", "Station Start",
                "StartEnergy", "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);


            AddInput("StationEnd", "Station End",
                "EndVol", "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
            AddInput("StationEnd", "Station End",
                "EndStdVol", "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddInput("StationEnd", "Station End",
                "EndNormVol", "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddInput("StationEnd", "Station End",
                "EndMass", "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
            AddInput("StationEnd", "Station End",
                "EndEnergy", "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

            // These inputs hold the single increment readings, which InitActivations enables only
            // under Increment.
            AddInput("StationTotal", "Station Total",
                "StationVol", "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
            AddInput("StationTotal", "Station Total",
                "StationStdVol", "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddInput("StationTotal", "Station Total",
                "StationNormVol", "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddInput("StationTotal", "Station Total",
                "StationMass", "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
            AddInput("StationTotal", "Station Total",
                "StationEnergy", "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

            // Stream Start
            AddInput("StreamStart1", "Stream 1 Start",
                "StreamStartVol1", "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
            // Stream 1 uses suffix 1, the same scheme NoOfStreamsOptionChanged builds for later
            // streams.
            AddInput("StreamStart1", "Stream 1 Start",
                "StreamStartStdVol1", "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddInput("StreamStart1", "Stream 1 Start",
                "StreamStartNormVol1", "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddInput("StreamStart1", "Stream 1 Start",
                "StreamStartMass1", "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
            AddInput("StreamStart1", "Stream 1 Start",
                "StreamStartEnergy1", "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

            // Stream End
            AddInput("StreamEnd1", "Stream 1 End",
                "StreamEndVol1", "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
            AddInput("StreamEnd1", "Stream 1 End",
                "StreamEndStdVol1", "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddInput("StreamEnd1", "Stream 1 End",
                "StreamEndNormVol1", "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddInput("StreamEnd1", "Stream 1 End",
                "StreamEndMass1", "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
            AddInput("StreamEnd1", "Stream 1 End",
                "StreamEndEnergy1", "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);

            // Stream Total
            AddInput("Stream1", "Stream 1 Total",
                "StreamVol1", "Volume", 0.0, false, new UTVolume(), VolumeUnits.m3);
            AddInput("Stream1", "Stream 1 Total",
                "StreamStdVol1", "Standard Volume", 0.0, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddInput("Stream1", "Stream 1 Total",
                "StreamNormVol1", "Normal Volume", 0.0, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddInput("Stream1", "Stream 1 Total",
                "StreamMass1", "Mass", 0.0, false, new UTMass(), MassUnits.Kg);
            AddInput("Stream1", "Stream 1 Total",
                "StreamEnergy1", "Energy", 0.0, false, new UTEnergy(), EnergyUnits.MJ);
        }


        /// <summary>
        /// No constants are defined for this calculation.
        /// </summary>
        protected override void InitConstants()
        {
        }


        /// <summary>
        /// No intermediates are defined; each output is computed directly from the inputs.
        /// </summary>
        protected override void InitIntermediates()
        {
        }


        /// <summary>
        /// Ten outputs in two groups, one per quantity in each. Each value is a lambda, so the
        /// total is worked out from the inputs and the CalculateUsing option as they stand when the
        /// output is read.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Station Total", "StationVolume", "Volume",
                () => StationVolTotal(),
                false, new UTVolume(), VolumeUnits.m3);
            AddOutput("Station Total", "StationStdVolume", "Standard Volume",
                () => StationStdVolTotal(),
                false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddOutput("Station Total", "StationNormVolume", "Normal Volume",
                () => StationNormVolTotal(),
                false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddOutput("Station Total", "StationMass", "Mass",
                () => StationMassTotal(),
                false, new UTMass(), MassUnits.Kg);
            AddOutput("Station Total", "StationEnergy", "Energy",
                () => StationEnergyTotal(),
                false, new UTEnergy(), EnergyUnits.MJ);

            // The stream outputs are single totals over all streams, not one per stream. That is
            // why adding a stream needs no new output.
            AddOutput("Stream Totals", "StreamVolume", "Volume",
                () => StreamVolumeTotal(),
                false, new UTVolume(), VolumeUnits.m3);
            AddOutput("Stream Totals", "StreamStdVolume", "Standard Volume",
                () => StreamStandardVolumeTotal(),
                false, new UTStandardVolume(), StandardVolumeUnits.m3);
            AddOutput("Stream Totals", "StreamNormVolume", "Normal Volume",
                () => StreamNormalVolumeTotal(),
                false, new UTNormalVolume(), NormalVolumeUnits.m3);
            AddOutput("Stream Totals", "StreamMass", "Mass",
                () => StreamMassTotal(),
                false, new UTMass(), MassUnits.Kg);
            AddOutput("Stream Totals", "StreamEnergy", "Energy",
                () => StreamEnergyTotal(),
                false, new UTEnergy(), EnergyUnits.MJ);
        }

        /// <summary>
        /// Looks up each input, output and option by id, so the other Init methods must already
        /// have created them. For each quantity, the Totals option activates the station and stream
        /// 1 start and end inputs under StartEnd and their total inputs under Increment. It also
        /// activates both outputs with no method condition.
        /// </summary>
        protected override void InitActivations()
        {
            Option option;
            //
            // Totals
            //
            option = GetOptionGroup("Totals").GetOption("Volume");
            option.Activates(
                GetInput("StartVol"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("EndVol"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StationVol"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));
            // The outputs depend only on the quantity being selected, not on which method is
            // chosen.
            option.Activates(GetOutput("StationVolume"));
            option.Activates(GetOutput("StreamVolume"));

            // Covers stream 1 only; later streams receive the same three activations when
            // NoOfStreamsOptionChanged adds them.
            option.Activates(
                GetInput("StreamStartVol1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamEndVol1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamVol1"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));

            option = GetOptionGroup("Totals").GetOption("StandardVolume");
            option.Activates(
                GetInput("StartStdVol"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("EndStdVol"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StationStdVol"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));
            option.Activates(GetOutput("StationStdVolume"));
            option.Activates(GetOutput("StreamStdVolume"));

            option.Activates(
                GetInput("StreamStartStdVol1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamEndStdVol1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamStdVol1"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));

            option = GetOptionGroup("Totals").GetOption("NormalVolume");
            option.Activates(
                GetInput("StartNormVol"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("EndNormVol"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StationNormVol"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));
            option.Activates(GetOutput("StationNormVolume"));
            option.Activates(GetOutput("StreamNormVolume"));

            option.Activates(
                GetInput("StreamStartNormVol1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamEndNormVol1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamNormVol1"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));

            option = GetOptionGroup("Totals").GetOption("Mass");
            option.Activates(
                GetInput("StartMass"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("EndMass"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StationMass"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));
            option.Activates(GetOutput("StationMass"));
            option.Activates(GetOutput("StreamMass"));

            option.Activates(
                GetInput("StreamStartMass1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamEndMass1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamMass1"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));

            option = GetOptionGroup("Totals").GetOption("Energy");
            option.Activates(
                GetInput("StartEnergy"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("EndEnergy"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StationEnergy"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));
            option.Activates(GetOutput("StationEnergy"));
            option.Activates(GetOutput("StreamEnergy"));

            option.Activates(
                GetInput("StreamStartEnergy1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamEndEnergy1"),
                GetOptionGroup("CalculateUsing").GetOption("StartEnd"));
            option.Activates(
                GetInput("StreamEnergy1"),
                GetOptionGroup("CalculateUsing").GetOption("Increment"));
        }

        /// <summary>
        /// Sums every stream's volume, read in m3. Under Increment it adds each StreamVolN.
        /// Otherwise it subtracts the sum of all start readings from the sum of all end readings,
        /// which equals the sum of the per-stream differences. For example, starts 100 and 20 with
        /// ends 150 and 50 give 200 − 120 = 80.
        /// </summary>
        private double StreamVolumeTotal()
        {
            InputList inputList = AllInputs;
            double totalVol = 0.0;
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                foreach (Input input in inputList)
                {
                    // The StreamVol prefix matches StreamVol1 and StreamVol12 but not
                    // StreamStartVol or StreamEndVol, so only total inputs are counted.
                    if (input.Id.StartsWith("StreamVol"))
                        totalVol += input.InputUnit[VolumeUnits.m3];
                }
            }
            else
            {
                // Starts and ends are summed separately and subtracted once after the loop.
                double inputStartVol = 0.0, inputEndVol = 0.0;
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamStartVol"))
                        inputStartVol += input.InputUnit[VolumeUnits.m3];
                    else if (input.Id.StartsWith("StreamEndVol"))
                        inputEndVol += input.InputUnit[VolumeUnits.m3];
                }
                // End minus start, so a later, larger end reading gives a positive total. An end
                // total below the start total returns a negative value as is.
                totalVol = inputEndVol - inputStartVol;
            }
            return totalVol;
        }

        /// <summary>
        /// Same scheme as StreamVolumeTotal, applied to the StdVol inputs and read in standard m3.
        /// </summary>
        private double StreamStandardVolumeTotal()
        {
            InputList inputList = AllInputs;
            double totalVol = 0.0;
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                foreach (Input input in inputList)
                {
                    // StreamStdVol cannot match StreamStartStdVol or StreamEndStdVol, because
                    // their text after Stream differs.
                    if (input.Id.StartsWith("StreamStdVol"))
                        totalVol += input.InputUnit[StandardVolumeUnits.m3];
                }
            }
            else
            {
                double inputStartVol = 0.0, inputEndVol = 0.0;
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamStartStdVol"))
                        inputStartVol += input.InputUnit[StandardVolumeUnits.m3];
                    else if (input.Id.StartsWith("StreamEndStdVol"))
                        inputEndVol += input.InputUnit[StandardVolumeUnits.m3];
                }
                totalVol = inputEndVol - inputStartVol;
            }
            return totalVol;
        }

        /// <summary>
        /// Same scheme for normal volume, reading the NormVol inputs in normal m3.
        /// </summary>
        private double StreamNormalVolumeTotal()
        {
            InputList inputList = AllInputs;
            double totalVol = 0.0;
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamNormVol"))
                        totalVol += input.InputUnit[NormalVolumeUnits.m3];
                }
            }
            else
            {
                double inputStartVol = 0.0, inputEndVol = 0.0;
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamStartNormVol"))
                        inputStartVol += input.InputUnit[NormalVolumeUnits.m3];
                    else if (input.Id.StartsWith("StreamEndNormVol"))
                        inputEndVol += input.InputUnit[NormalVolumeUnits.m3];
                }
                totalVol = inputEndVol - inputStartVol;
            }
            return totalVol;
        }

        /// <summary>
        /// Same scheme for mass, reading the Mass inputs in Kg.
        /// </summary>
        private double StreamMassTotal()
        {
            InputList inputList = AllInputs;
            double totalMass = 0.0;
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamMass"))
                        totalMass += input.InputUnit[MassUnits.Kg];
                }
            }
            else
            {
                    double inputStartMass = 0.0, inputEndMass = 0.0;
                    foreach (Input input in inputList)
                    {
                        if (input.Id.StartsWith("StreamStartMass"))
                            inputStartMass += input.InputUnit[MassUnits.Kg];
                        else if (input.Id.StartsWith("StreamEndMass"))
                            inputEndMass += input.InputUnit[MassUnits.Kg];
                    }
                    totalMass = inputEndMass - inputStartMass;
            }
            return totalMass;
        }

        /// <summary>
        /// Same scheme for energy, reading the Energy inputs in MJ.
        /// </summary>
        private double StreamEnergyTotal()
        {
            InputList inputList = AllInputs;
            double totalEnergy = 0.0;
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamEnergy"))
                        totalEnergy += input.InputUnit[EnergyUnits.MJ];
                }
            }
            else
            {
                double inputStartEnergy = 0.0, inputEndEnergy = 0.0;
                foreach (Input input in inputList)
                {
                    if (input.Id.StartsWith("StreamStartEnergy"))
                        inputStartEnergy += input.InputUnit[EnergyUnits.MJ];
                    else if (input.Id.StartsWith("StreamEndEnergy"))
                        inputEndEnergy += input.InputUnit[EnergyUnits.MJ];
                }
                totalEnergy = inputEndEnergy - inputStartEnergy;
            }
            return totalEnergy;
        }

        /// <summary>
        /// Station volume: under Increment it is the StationVol input alone, otherwise EndVol minus
        /// StartVol, both in m3. For example, start 1200 and end 1450 give 250.
        /// </summary>
        private double StationVolTotal()
        {
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                return GetInput("StationVol").InputUnit[VolumeUnits.m3];
            }
            // Reached whenever Increment is false, matching the StartEnd activations of the start
            // and end inputs.
            return GetInput("EndVol").InputUnit[VolumeUnits.m3] - GetInput("StartVol").InputUnit[VolumeUnits.m3];
        }

        /// <summary>
        /// Same choice for standard volume, in standard m3, from StationStdVol or EndStdVol minus
        /// StartStdVol.
        /// </summary>
        private double StationStdVolTotal()
        {
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                return GetInput("StationStdVol").InputUnit[StandardVolumeUnits.m3];
            }
            return GetInput("EndStdVol").InputUnit[StandardVolumeUnits.m3] - GetInput("StartStdVol").InputUnit[StandardVolumeUnits.m3];
        }

        /// <summary>
        /// Same choice for normal volume, in normal m3, from StationNormVol or EndNormVol minus
        /// StartNormVol.
        /// </summary>
        private double StationNormVolTotal()
        {
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                return GetInput("StationNormVol").InputUnit[NormalVolumeUnits.m3];
            }
            return GetInput("EndNormVol").InputUnit[NormalVolumeUnits.m3] - GetInput("StartNormVol").InputUnit[NormalVolumeUnits.m3];
        }

        /// <summary>
        /// Same choice for mass in Kg, from StationMass or EndMass minus StartMass.
        /// </summary>
        private double StationMassTotal()
        {
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                return GetInput("StationMass").InputUnit[MassUnits.Kg];
            }
            return GetInput("EndMass").InputUnit[MassUnits.Kg] - GetInput("StartMass").InputUnit[MassUnits.Kg];
        }

        /// <summary>
        /// Same choice for energy in MJ, from StationEnergy or EndEnergy minus StartEnergy.
        /// </summary>
        private double StationEnergyTotal()
        {
            if (GetOptionGroup("CalculateUsing").GetOption("Increment").BoolValue)
            {
                return GetInput("StationEnergy").InputUnit[EnergyUnits.MJ];
            }
            return GetInput("EndEnergy").InputUnit[EnergyUnits.MJ] - GetInput("StartEnergy").InputUnit[EnergyUnits.MJ];
        }
    }
}
