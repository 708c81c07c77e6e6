/*
 * Builds an uncertainty module from a RestCalcData configuration and runs it. The constructor
 * places the Lo pressure block in Blocks. It then reads option groups, blocks, inputs,
 * intermediates, outputs, uncertainty outputs, mappings, activations and overrides from the
 * settings. On each calculation, CalculateModule first runs the base calculation. It then chooses
 * one of three pressure blocks to feed the BL002 intermediates, and copies units, values or option
 * states between fields along the stored mappings. The GetThe lookup helpers find a field by id,
 * either on the module or in a named block. They turn lookup failures into NaN or null, so the
 * mapping and override loops keep going.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UncertaintyPlus.Library.Models;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Most of this module's fields, blocks and wiring come from settings data. The parameterless
    /// constructor gives only the base module, with the fixed title and reference.
    /// </summary>
    public class UN999 : BaseModule
    {
        /// <summary>
        /// One stored mapping. It holds a source field (block, id, a type whose prefix In, Out or
        /// Opt selects the lookup, and an option id) and a target field described the same way.
        /// </summary>
        class GenericMappingItems
        {

            public string IdFrom;
            public string Idto;
            public string Typefrom;
            public string Typeto;
            public string BlockFrom;
            public string BlockTo;
            public string OptionFrom;
            public string OptionTo;
            /// <summary>
            /// The letters in this string are tested one by one: U copies units and V copies the
            /// value. AddMapping turns an empty mode into "UV".
            /// </summary>
            public string Mode;
            /// <summary>
            /// For UNCOutput mappings, doUNCMapping splits this title on '|'.
            /// </summary>
            public string Title;

        }

        public const string CalcTitle = "Generic module driver";
        public const string UncertaintyCalcRef = "UN-999";
        /// <summary>
        /// Index in Blocks where the first pressure block sits. It is set just after b002Lo is
        /// added and moved up one for each BL001 or BL004 block inserted at the front, so
        /// DPTransmitterOptionChange puts the pressure blocks back in the same slot.
        /// </summary>
        private int BL002Position;
        private OptionGroup dpTransmitterOptionGroup;
        private OptionGroup stationUncOptionGroup;
        private OptionGroup correlationCoeffOptionGroup;
        private OptionGroup NMOptionGroup;
        private List<GenericMappingItems> genericMappings;
        private List<RestCalcActivation> genericActivations;
        private RestCalcData calcData;
        /// <summary>
        /// The three pressure block objects exist from construction. Only those that match the
        /// transmitter count are placed in Blocks, but GetTheBlockObject returns all three by key
        /// even while they are out of Blocks.
        /// </summary>
        private BL002 b002Lo = new BL002();
        private BL002 b002Mid = new BL002();
        private BL002 b002Hi = new BL002();
        /// <summary>
        /// These start as outputs that evaluate to 0, so the BL002 intermediates have a value
        /// before any calculation. CalculateModule replaces each field with the chosen block's
        /// output object.
        /// </summary>
        private Output BL002DiffPressure = new Output("DiffPressure", () => 0, true, new UTPressureU(), PressureUUnits.mmH2O);
        private Output BL002StdAbsUnc = new Output("StdAbsUnc", () => 0, true, new UTPressureU(), PressureUUnits.mmH2O);
        private Output BL002ExpAbsUnc = new Output("ExpAbsUnc", () => 0, true, new UTPressureU(), PressureUUnits.mmH2O);
        private Output BL002ExpRelUnc = new Output("ExpRelUnc", () => 0, true, new UTFactor(), FactorUnits.PerCent);

        /// <summary>
        /// Returned by the numeric lookups when a block or field cannot be resolved. NaN then
        /// carries through arithmetic instead of throwing.
        /// </summary>
        private double BadValue = double.NaN;

        /// <summary>
        /// Without data, calcData and both mapping lists stay null and no pressure block is added
        /// to Blocks.
        /// </summary>
        public UN999() : base()
        { 
            Title = UN999.CalcTitle;
            UncertaintyRef = UN999.UncertaintyCalcRef;
            CalculateModuleMethod = CalculateModule;
        }
        /// <summary>
        /// The order of steps matters. b002Lo is added and its index recorded before configured
        /// blocks are inserted at the front, and both lists exist before
        /// ApplyDataAndGenerateCalculationObject fills them. Mid and Hi only enter Blocks when the
        /// transmitter option changes.
        /// </summary>
        public UN999(RestCalcData rdata) : base()
        {
           calcData  = rdata;
          


           // An empty configured title falls back to the fixed CalcTitle.
           Title = calcData.CalcTitle;
           if (string.IsNullOrEmpty(Title))
           {
                Title = UN999.CalcTitle;
           }
            // The reference comes from the selected calc in the data, not from the UN-999
            // constant.
            UncertaintyRef = calcData.SelectedCalc;

            // Mappings, overrides and GetTheBlockObject find the pressure blocks by these keys.
            b002Lo.BlockIDKey = "BL002Lo";
            b002Mid.BlockIDKey = "BL002Mid";
            b002Hi.BlockIDKey = "BL002Hi";

            (b002Hi as Calculation).Title = "Differential Pressure (Hi)";
            (b002Mid as Calculation).Title = "Differential Pressure (Mid)";
            // The list is empty of pressure blocks before this call, so BL002Position is the index
            // of b002Lo right after it.
            Blocks.Add(b002Lo);
            BL002Position = Blocks.Count - 1;
            this.genericMappings = new List<GenericMappingItems>();
            this.genericActivations = new List<RestCalcActivation>();

            ApplyDataAndGenerateCalculationObject();

            // The calculation and the table refresh are both registered with the base. The table
            // is then built once, so UNCOutput mappings apply before any calculation runs.
            CalculateModuleMethod = CalculateModule;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateOutputTable();
        }

        



        /// <summary>
        /// The DP transmitter group is added before the base groups and the others after, so the
        /// groups appear in that order. Each is a radio group whose first option is the default:
        /// one transmitter, single stream, default coefficients and two meters.
        /// </summary>
        protected override void InitOptionGroups()
        {

            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            // Changing the transmitter count rebuilds the pressure block layout in Blocks.
            dpTransmitterOptionGroup.PropertyChanged += new PropertyChangedEventHandler(this.DPTransmitterOptionChange);



            base.InitOptionGroups();

            stationUncOptionGroup = base.AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);
            stationUncOptionGroup.PropertyChanged += new PropertyChangedEventHandler(StationUncOptionChange);

            correlationCoeffOptionGroup = base.AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", true);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true, true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false, true);
            correlationCoeffOptionGroup.PropertyChanged += new PropertyChangedEventHandler(CorrelationCoeffOptionChange);

            NMOptionGroup = base.AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", true);

            NMOptionGroup.AddNamedOption("2", "2", true, true);
            // Options 3 through 99 follow the default 2, so the group offers 2 to 99 parallel
            // meters.
            for (int i = 3; i < 100; i++)
            {
                NMOptionGroup.AddNamedOption(i.ToString(), i.ToString(), false, true);
            }
            NMOptionGroup.PropertyChanged += new PropertyChangedEventHandler(NMOptionChange);


        }
        private void NMOptionChange(object sender, PropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Removes all three pressure blocks, then reinserts only those needed at BL002Position.
        /// Option 1 gives Lo alone, option 2 gives Lo then Hi, and anything else gives Lo, Mid and
        /// Hi. Because all three are removed first, each block appears in Blocks at most once,
        /// whatever was selected before.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
        {
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);


            // Only the Lo title changes with the count; Mid and Hi keep the titles set in the
            // constructor.
            if (this.dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                (b002Lo as Calculation).Title = "Differential Pressure";
                Blocks.Insert(BL002Position, b002Lo);

            }else if (this.dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                (b002Lo as Calculation).Title = "Differential Pressure (Lo)";
                // With two transmitters, Hi takes the slot right after Lo, and Mid stays out of
                // Blocks.
                Blocks.Insert(BL002Position, b002Lo);
                Blocks.Insert(BL002Position + 1, b002Hi);

            }
            else
            {
                (b002Lo as Calculation).Title = "Differential Pressure (Lo)";
                Blocks.Insert(BL002Position, b002Lo);
                Blocks.Insert(BL002Position + 1, b002Mid);
                Blocks.Insert(BL002Position + 2, b002Hi);
            }
        }
        private void CorrelationCoeffOptionChange(object sender, PropertyChangedEventArgs e)
        {
            bool s = this.correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;

        }
        private void StationUncOptionChange(object sender, PropertyChangedEventArgs e)
        {
            // Parallel streams turn on the multiple-meter content, and single stream turns it off.
            // The correlation and meter-count groups follow ParallelStreams through
            // InitActivations.
            if (this.stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                this.ShowMultipleMeterContent = true;
                bool s = this.correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;

            }
            else
            {
                this.ShowMultipleMeterContent = false;
            }
        }

        /// <summary>
        /// The base inputs come first, and these are appended to the Inputs group with their
        /// defaults, for example a coverage factor of k = 2 and a switch point of 95 percent.
        /// </summary>
        protected override void InitInputs()
        {
      
            base.InitInputs();
            AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0000, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95.0000, true, new UTFactor(), FactorUnits.PerCent);
            // The switch point is a single fixed threshold, not a ranged value.
            GetInput("DP_Threshold").IsRangable = false;
            AddInput("Inputs", "Temperature", 50.0000, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            AddInput("Inputs", "pd", "Measured density", 800.0000, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "qm", "Mass flow rate", 5000.0000, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Inputs", "qv", "Volume flow rate", 1000.0000, true, new UTVolumePerTime(), VolumePerTimeUnits.barrelperhr);
            // Velocity is added inactive, unlike the other inputs here.
            AddInput("Inputs", "v", "Velocity", 30.0000, false, new UTVelocity(), VelocityUnits.MetresPerSec);
        }


        /// <summary>
        /// Each BL002 intermediate reads the current BL002 field through a lambda at read time.
        /// After CalculateModule swaps in the chosen block's outputs, the intermediates report that
        /// block's values in mmH2O or percent.
        /// </summary>
        protected override void InitIntermediates()
        {

            base.InitIntermediates();
            AddIntermediate("BL002", "BL002 DiffPressure", "Differential pressure (output)", () => BL002DiffPressure.OutputUnit[PressureUUnits.mmH2O], true, new UTPressureU(), PressureUUnits.mmH2O);
            AddIntermediate("BL002", "BL002 StdAbsUnc", "Diff pressure Standard absolute uncertainty (output)", () => BL002StdAbsUnc.OutputUnit[PressureUUnits.mmH2O], true, new UTPressureU(), PressureUUnits.mmH2O);
            AddIntermediate("BL002", "BL002 ExpAbsUnc", "Diff pressure Expanded absolute uncertainty (output)", () => BL002ExpAbsUnc.OutputUnit[PressureUUnits.mmH2O], true, new UTPressureU(), PressureUUnits.mmH2O);
            AddIntermediate("BL002", "BL002 ExpRelUnc", "Diff pressure Relative uncertainty (output)", () => BL002ExpRelUnc.OutputUnit[FactorUnits.PerCent], true, new UTFactor(), FactorUnits.PerCent);

        }
        protected override void InitOutputs()
        {
            base.InitOutputs();
        }

        /// <summary>
        /// Selecting ParallelStreams activates both the correlation coefficient group and the
        /// meter-count group.
        /// </summary>
        protected override void InitActivations()
        {


            base.InitActivations();
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));

        }

        /// <summary>
        /// Pass-throughs so that settings code building the module can add uncertainty outputs
        /// through the base.
        /// </summary>
        internal void AddUNCOutput(string title, Output o1, Output o2, Output o3)
        {
            AddUncertaintyOutput(title, o1, o2, o3);
        }

        internal void AddUNCOutputMM(string title, Output o1, Output o2, Output o3)
        {
            AddUncertaintyMMOutput(title, o1, o2, o3);
        }

        /// <summary>
        /// Any exception from the lookup, such as an unknown id, gives BadValue (NaN) instead of
        /// propagating.
        /// </summary>
        protected internal double GetTheInput(string id)
        {
            try
            {
                return GetInput(id).Value;
            }catch
            {

            }
            return BadValue;
        }
        /// <summary>
        /// The block is resolved first. An unknown block or an unknown field in it gives NaN.
        /// </summary>
        protected internal double GetTheInput(string id, string blockId)
        {
            var block = GetTheBlockObject(blockId);
            if (block == null)
            {
                return BadValue;
            }
            try
            {
                return block.GetInput(id).Value;
            }
            catch
            {
            }
            return BadValue;
        }
        protected internal double GetTheOutput(string id)
        {
            try
            {
                return GetOutput(id).Value;
            }
            catch
            {

            }
            return BadValue;
        }
        /// <summary>
        /// Same as the input form, but a missing block is also written to the console before NaN is
        /// returned.
        /// </summary>
        protected internal double GetTheOutput(string id, string blockId)
        {
            var block = GetTheBlockObject(blockId);
            if (block == null)
            {
              

                System.Console.WriteLine("mapping error, field not found (Output) " + blockId + "." + id);
                return BadValue;
            }
            try
            {
                return block.GetOutput(id).Value;
            }
            catch
            {
            }
            return BadValue;
        }
        /// <summary>
        /// The object lookups return null on failure instead of NaN, so every caller must check for
        /// null.
        /// </summary>
        protected internal IInput GetTheInputObject(string id)
        {
            try
            {
                return GetInput(id);
            }
            catch
            {

            }
            return null;
        }
        /// <summary>
        /// An empty blockId means the field belongs to the module itself rather than to a block.
        /// </summary>
        protected internal IInput GetTheInputObject(string id, string blockId)
        {
            if (string.IsNullOrEmpty(blockId))
            {
                return GetTheInputObject(id);
            }

            var block = GetTheBlockObject(blockId);
            if (block == null)
            {
                return null;
            }
            try
            {
                return block.GetInput(id);
            }
            catch
            {
            }
            return null;
        }
        protected internal IOutput GetTheOutputObject(string id)
        {
            try
            {
                return GetOutput(id);
            }
            catch
            {

            }
            return null;
        }



        protected internal IOutput GetTheIntermediateObject(string id)
        {
            try
            {
                return GetIntermediate(id);
            }
            catch
            {

            }
            return null;
        }
        /// <summary>
        /// As with inputs, an empty blockId falls back to the module's own intermediates.
        /// </summary>
        protected internal IOutput GetTheIntermediateObject(string id, string blockId)
        {
            if (string.IsNullOrEmpty(blockId))
            {
                return GetTheIntermediateObject(id);
            }
            var block = GetTheBlockObject(blockId);
            if (block == null)
            {
                return null;
            }
            try
            {
                return block.GetIntermediate(id);
            }
            catch
            {
            }
            return null;
        }


        /// <summary>
        /// An empty blockId searches the module's own outputs; otherwise only the named block is
        /// searched.
        /// </summary>
        protected internal IOutput GetTheOutputObject(string id, string blockId)
        {
            if (string.IsNullOrEmpty(blockId))
            {
                return GetTheOutputObject(id);
            }
            var block = GetTheBlockObject(blockId);
            if (block == null)
            {
                return null;
            }
            try
            {
                return block.GetOutput(id);
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// With an option id, this returns that option of group id. Without one, it returns the
        /// first option whose BoolValue is true, which is the current choice in a radio group, or
        /// null if none is set. For example, with two transmitters selected, ("DP_Transmitters",
        /// null) returns option "2".
        /// </summary>
        protected internal IOption GetTheOptionObject(string id, string optionId)
        {
            try
            {
                if (!string.IsNullOrEmpty(optionId))
                {
                    return GetOptionGroup(id).GetOption(optionId);

                }
                else
                {
                    var group = GetOptionGroup(id);
                    if (group != null)
                    {
                        return group.Options.FirstOrDefault(c => c.BoolValue == true);
                    }


                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// The block form always looks the option up by optionId. It has no fallback to the
        /// selected option.
        /// </summary>
        protected internal IOption GetTheOptionObject(string id, string blockId,string optionId)
        {
            if (string.IsNullOrEmpty(blockId))
            {
                return GetTheOptionObject(id,optionId);
            }


            var block = GetTheBlockObject(blockId);
            if (block == null)
            {
                return null;
            }
            try
            {
                return block.GetOptionGroup(id).GetOption(optionId);
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// The three pressure keys map straight to their fields, so they resolve even when those
        /// blocks are not in Blocks. Any other id is matched first against BlockIDKey, then against
        /// the end of the block's full type name. Any exception, for example from a block with a
        /// null key, returns null.
        /// </summary>
        protected internal UncertaintyCalculation GetTheBlockObject(string blockId)
        {

            switch (blockId)
            {
                case "BL002Lo":
                    return b002Lo;
                case "BL002Mid":
                    return b002Mid;
                case "BL002Hi":
                    return b002Hi;

                default:
                    try
                    {
                        UncertaintyCalculation o1 = Blocks.FirstOrDefault(c => c.BlockIDKey.Equals(blockId));
                        if (o1 != null)
                        {
                            return o1;
                        }
                        else
                        {
                            // The leading dot means only the whole last segment of the type name
                            // matches. For example, "UN123" matches a type named X.UN123 but not
                            // X.AUN123.
                            return Blocks.FirstOrDefault(c =>c.GetType().ToString().EndsWith("."+blockId));   
                        }
                    }catch
                    {
                        return null;
                    }


            }
        }


        /// <summary>
        /// The mapping is only stored here and nothing is resolved. Unknown fields show up as
        /// console messages only when CalculateModule or UpdateOutputTable applies the mapping.
        /// </summary>
        internal void AddMapping(string fromBlock, string fromId, string fromType, string fromOption, string toBlock, string toId, string toType, string toOption, string mode, string title)
        {
            if(string.IsNullOrEmpty(mode))
            {
                // An empty mode means both units and value are copied.
                mode = "UV"; 
            }
            genericMappings.Add(new GenericMappingItems() { BlockFrom = fromBlock, BlockTo = toBlock, IdFrom = fromId, Idto = toId, Typefrom = fromType, Typeto = toType, Mode = mode, OptionFrom = fromOption, OptionTo = toOption, Title = title });
        }

        internal void AddActivation(RestCalcActivation a)
        {
            genericActivations.Add(a);
        }

        /// <summary>
        /// Reruns the base calculation, the pressure block choice and all field mappings.
        /// </summary>
        public void ReapplyUNCGenericScript()
        {
            CalculateModule();
        }
        /// <summary>
        /// The base calculation runs first, so the pressure blocks' outputs are current before one
        /// is chosen and mapped. Lo is the default choice, and an exception while choosing, such as
        /// a missing DiffPressure input, leaves Lo in place. For example, if Lo span × switch point
        /// gives 95 and Mid span × switch point gives 475, a DiffPressure of 90 stays on Lo. A
        /// value of 95 to 475 picks Mid, and 500 picks Hi (with two transmitters, anything from 95
        /// up picks Hi).
        /// </summary>
        private void CalculateModule()
        {
            
            base.CalculateModule();
            string currentblock = "BL002Lo";
            try
            {
                // With one transmitter there is nothing to choose.
                if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
                {

                }
                else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
                {
                    // The test is written as "not less than", so a NaN on either side makes the
                    // inner comparison false and moves the choice off Lo.
                    if (!((double)GetInput("DiffPressure").InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit))
                    {
                        currentblock = "BL002Hi";
                    }
                }
                else
                {
                    if (!((double)GetInput("DiffPressure").InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit))
                    {
                        // The lower bound repeats the outer test. A NaN here fails both
                        // comparisons, so the choice falls through to Hi.
                        if (((double)GetInput("DiffPressure").InputUnit >= (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit) &&
                            (double)GetInput("DiffPressure").InputUnit <= (double)b002Mid.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                        {
                            currentblock = "BL002Mid";
                        }
                        else
                        {
                            currentblock = "BL002Hi";
                        }
                    }
                }
            }
            catch
            {

            }
            // The BL002 fields are swapped for the chosen block's output objects, and the
            // intermediate lambdas pick up the new objects on their next read.
            switch (currentblock)
            {
                case "BL002Hi":
                    BL002DiffPressure =  b002Hi.GetOutput("DiffPressure");
                    BL002ExpAbsUnc = b002Hi.GetOutput("ExpAbsUnc");
                    BL002ExpRelUnc = b002Hi.GetOutput("ExpRelUnc");
                    BL002StdAbsUnc = b002Hi.GetOutput("StdAbsUnc");
                    break;
                case "BL002Mid":
                    BL002DiffPressure = b002Mid.GetOutput("DiffPressure");
                    BL002ExpAbsUnc = b002Mid.GetOutput("ExpAbsUnc");
                    BL002ExpRelUnc = b002Mid.GetOutput("ExpRelUnc");
                    BL002StdAbsUnc = b002Mid.GetOutput("StdAbsUnc");
                    break;
                default:
                    BL002DiffPressure = b002Lo.GetOutput("DiffPressure");
                    BL002ExpAbsUnc = b002Lo.GetOutput("ExpAbsUnc");
                    BL002ExpRelUnc = b002Lo.GetOutput("ExpRelUnc");
                    BL002StdAbsUnc = b002Lo.GetOutput("StdAbsUnc");
                    break;


            }



            
            // Field mappings run after the block choice so they see current outputs. They run in
            // the order they were added, so a later mapping can read a value that an earlier one
            // wrote. UNCOutput mappings are left to UpdateOutputTable.
            var mappings = genericMappings.Where(m => m.Typefrom != "UNCOutput");
            foreach (GenericMappingItems mapping in mappings)
            {
                doMapping(mapping);
            }
            UpdateOutputTable();
        }
        /// <summary>
        /// Creates a new output table and passes it, together with each UNCOutput mapping, to
        /// doUNCMapping.
        /// </summary>
        private void UpdateOutputTable()
        {
            var stdUnitaccl = pressureUnit.Units;
            var unitName = EnumHelper.GetDescription(stdUnitaccl);

            DataTable aTable = CommonFunctions.CreateOutputTableAndColumns();

            var mappings = genericMappings.Where(m => m.Typefrom == "UNCOutput");
            foreach (GenericMappingItems mapping in mappings)
            {
                doUNCMapping(mapping, aTable);
            }
        }
        private void doUNCMapping(GenericMappingItems mapping, DataTable dataTable)
        {

            var split = mapping.Title.Split('|');
 

        }
        /// <summary>
        /// Reads the source according to the prefix of Typefrom, then writes to the target chosen
        /// by the prefix of Typeto. Input and output targets receive units and/or value according
        /// to Mode and are marked inactive. Option targets receive the source option's state. A
        /// missing end is logged, and any exception, such as an object of another class failing the
        /// cast, is swallowed so the other mappings still run.
        /// </summary>
        private void doMapping(GenericMappingItems mapping)
        {
            try
            {
                
                Enum fromUnits = null;
                double fromValue = BadValue;
                bool? fromOPtionBool = null;
                int? fromOPtionInt = null;
                bool foundFrom = false;
                bool foundTo = false;
                // The prefix checks use StartsWith, so any type that begins with "In", "Out" or
                // "Opt" takes the matching path.
                if (mapping.Typefrom.StartsWith("In"))
                {
                    var fromInput = (Input)GetTheInputObject(mapping.IdFrom, mapping.BlockFrom);
                    if (fromInput != null)
                    {
                        fromUnits = fromInput.Units;
                        fromValue = fromInput.Value;
                        foundFrom = true;
                    }

                }
                if (mapping.Typefrom.StartsWith("Out"))
                {
                    var fromOutput = (Output)GetTheOutputObject(mapping.IdFrom, mapping.BlockFrom);
                    if (fromOutput != null)
                    {
                        fromUnits = fromOutput.Units;
                        fromValue = fromOutput.Value;
                        foundFrom = true;
                    }

                }
                if (mapping.Typefrom.StartsWith("Opt"))
                {
                    var fromOption = (Option)GetTheOptionObject(mapping.IdFrom, mapping.BlockFrom, mapping.OptionFrom);
                    if (fromOption != null)
                    {
                        // An integer option group passes its number both as the int and as the
                        // value. Other option types pass a bool and leave the value NaN, so a
                        // V-mode mapping from such an option to an input writes NaN.
                        if (fromOption.ParentGroup.Type == OptionGroupType.Integer)
                        {
                            fromOPtionInt = (int)fromOption.Value;
                            fromValue = fromOPtionInt.Value;
                        }
                        else
                        {
                            fromOPtionBool = (bool)fromOption.Value;
                            fromValue = double.NaN;

                        }
                        foundFrom = true;
                    }
                }
                if (foundFrom)
                {
                    if (mapping.Typeto.StartsWith("In"))
                    {
                     var toInput = (Input)GetTheInputObject(mapping.Idto, mapping.BlockTo);
                        if (toInput != null)
                        { foundTo = true;

                            // Mode letters are tested independently. "UV" copies both, "U" copies
                            // only units, and a mode with neither letter only counts the target as
                            // found.
                            if (mapping.Mode.Contains("U"))
                            {
                                toInput.Units = fromUnits;
                                toInput.IsActive = false;
                            }
                            if (mapping.Mode.Contains("V"))
                            { 
                                toInput.Value = fromValue;
                                toInput.IsActive = false;
                            }
                        }

                    }
                    if (mapping.Typeto.StartsWith("Out"))
                    {
                        var toOutput = (Output)GetTheOutputObject(mapping.Idto, mapping.BlockTo);
                        if (toOutput != null)
                        {
                            foundTo = true;
                            if (mapping.Mode.Contains("U"))
                            {
                                toOutput.Units = fromUnits;
                                toOutput.IsActive = false;
                            }
                            if (mapping.Mode.Contains("V"))
                            {
                                toOutput.Value = fromValue;
                                toOutput.IsActive = false;
                            }
                        }

                    }
                    if (mapping.Typeto.StartsWith("Opt"))
                    {
                        var toOption = (Option)GetTheOptionObject(mapping.Idto, mapping.BlockTo, mapping.OptionTo);
                        if (toOption != null)
                        {
                            foundTo = true;
                            // A bool source sets the bool. Otherwise the int is written, which is
                            // null when the source was an input or an output.
                            if (fromOPtionBool != null)
                            {
                                toOption.Value = fromOPtionBool;
                                toOption.IsActive = false;
                            }
                            else
                            {
                                toOption.Value = fromOPtionInt;
                                toOption.IsActive = false;
                            }
                        }
                    }

                }
                // foundTo is only set inside the foundFrom branch, so a missing source logs both
                // messages.
                if (!foundFrom)
                {
                    System.Console.WriteLine("mapping error, field not found (Input) " + mapping.Typefrom + " " + mapping.BlockFrom + "." + mapping.IdFrom);
                }
                if (!foundTo)
                {
                    System.Console.WriteLine("mapping error, field not found (Output) " + mapping.Typeto + " " + mapping.BlockTo + "." + mapping.Idto);
                }

            }
            catch
            {
           
                        }
            }



        /// <summary>
        /// Builds the configured parts in a fixed order: option groups, blocks, deletions, inputs,
        /// intermediates, outputs, uncertainty outputs, mappings, activations, overrides, and
        /// finally the transmitter wiring. Activations and overrides look fields up by id, so they
        /// can only reach fields created by the earlier steps. The method returns without changes
        /// when there is no data or no settings.
        /// </summary>
        public void ApplyDataAndGenerateCalculationObject()
        {
            if (calcData == null)
            {
                return;
            }
            if(calcData.Settings == null)
            {
                return;
            }



            foreach (OptionGroup optionGroup in calcData.Settings.ReturnCalculationObjectOptionGroups())
            {
                base.AddOptionGroup(optionGroup);
            }

            // need to insert the blocks in the correct position
            foreach(UncertaintyCalculation bb in calcData.Settings.ReturnCalculationObjectBlocks().OrderBy(b =>b.BlockIDKey))
            {
                // Blocks are visited sorted by key. BL001 and BL004 are inserted at index 0, and
                // each one moves the pressure slot down one place. With both present, the order
                // becomes BL004, BL001, then the Lo block, because BL004 is inserted last. Every
                // other key is appended.
                string blockRef = bb.BlockIDKey;
                switch (blockRef)
                {
                    case "BL001":
                    case "BL004":
                        base.Blocks.Insert(0, bb);
                        BL002Position++;
                        break;
                    default:
                        base.Blocks.Add(bb);
                        break; 

                }
            }

            //Delete blocks
            if (calcData.Settings.DeleteBlocks != null)
            {
                // Every block whose key equals the deletion reference is removed. An exception
                // during one reference is swallowed, and the next reference is still processed.
                foreach (RestCalcBlock bDel in calcData.Settings.DeleteBlocks)
                {
                    try
                    {
                        foreach (UncertaintyCalculation bb in Blocks.Where(c => c.BlockIDKey.Equals(bDel.BlockRef)))
                        {
                            Blocks.Remove(bb);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            UTNone tmp = new UTNone();
            // Unit-type classes and unit enums named in the settings are looked up by name in the
            // assembly that contains UTNone.
            Assembly unitConverterAssembly = typeof(UTNone).Assembly;

            foreach (RestCalcGroup ic in calcData.Settings.ReturnCalculationObjectInput().Where(r => r.Id != null))
            {
                foreach (RestCalcSetting input in ic.Entries.Where(r => r.Id != null))
                {

                    // Type names a unit-type class. UnitType names an enum, which is instantiated
                    // only for its type and default. The loop picks the member whose name equals
                    // Unit. If none matches, un2 keeps the enum's default value.
                    UnitTypeBase en = (UnitTypeBase)Activator.CreateInstance(unitConverterAssembly.GetType(input.Type));
                    Enum un1 = (Enum)Activator.CreateInstance(unitConverterAssembly.GetType(input.UnitType));
                    Enum un2 = (Enum)Activator.CreateInstance(unitConverterAssembly.GetType(input.UnitType));

                    foreach (Enum a in Enum.GetValues(un1.GetType()))
                    {

                        if (a.ToString() == input.Unit)
                        {
                            un2 = a;
                        }
                    }

                    // A null IsRangeable in the setting is treated as rangeable.
                    AddInput(ic.Id, ic.Title, input.Id, input.Title, input.ValueAsDouble(), input.IsActive, en, un2).IsRangable = input.IsRangeable ?? true;
                }


            }

            foreach (RestCalcGroup ic in calcData.Settings.ReturnCalculationObjectIntermediate().Where(r => r.Id != null))
            {
                foreach (RestCalcSetting id in ic.Entries.Where(r => r.Id != null))
                {

                    UnitTypeBase en = (UnitTypeBase)Activator.CreateInstance(unitConverterAssembly.GetType(id.Type));
                    Enum un1 = (Enum)Activator.CreateInstance(unitConverterAssembly.GetType(id.UnitType));
                    Enum un2 = (Enum)Activator.CreateInstance(unitConverterAssembly.GetType(id.UnitType));

                    foreach (Enum a in Enum.GetValues(un1.GetType()))
                    {

                        if (a.ToString() == id.Unit)
                        {
                            un2 = a;
                        }
                    }
                    // The lambda captures the setting, so the intermediate reports the configured
                    // value each time it is read rather than a computed result.
                    AddIntermediate(ic.Id, ic.Title, id.Id, id.Title, () => id.ValueAsDouble(), id.IsActive, en, un2);

                }

            }


            foreach (RestCalcGroup ic in calcData.Settings.ReturnCalculationObjectOutput().Where(r => r.Id != null))
            {
                foreach (RestCalcSetting io in ic.Entries.Where(r => r.Id != null))
                {

                    UnitTypeBase en = (UnitTypeBase)Activator.CreateInstance(unitConverterAssembly.GetType(io.Type));
                    Enum un1 = (Enum)Activator.CreateInstance(unitConverterAssembly.GetType(io.UnitType));
                    Enum un2 = (Enum)Activator.CreateInstance(unitConverterAssembly.GetType(io.UnitType));

                    foreach (Enum a in Enum.GetValues(un1.GetType()))
                    {

                        if (a.ToString() == io.Unit)
                        {
                            un2 = a;
                        }
                    }

                    // Outputs also capture their setting and report its configured value on every
                    // read.
                    AddOutput(ic.Id, ic.Title, io.Id, io.Title, () => io.ValueAsDouble(), io.IsActive, en, un2);

                }
            }





            // Only settings with an Id and a named first output are used. For each block whose key
            // equals the first output's block id, the three referenced outputs of that block are
            // re-added as module outputs, and the last matching block wins. If no block matches,
            // all three stay null and are passed on as null.
            foreach (RestCalcUNCSetting io in calcData.Settings.ReturnCalculationObjectUNCOutput().Where(r => r.Id != null && r.Output1 != null && r.Output1.Name != null))
            {

                //need to output uncertanity values in the correct unit, otherwise tool will convert them on output is displayed

                Output until1 = null;
                Output until2 =null;
                Output until3 = null ;
                
                foreach (UncertaintyCalculation bb in Blocks.Where(bb => bb.BlockIDKey == io.Output1.ValueBlockId))
                {
                    until1 =  AddOutput(bb.GetOutput(io.Output1.ValueId), true);
                    until2 =  AddOutput(bb.GetOutput(io.Output2.ValueId), true);
                    until3 =  AddOutput(bb.GetOutput(io.Output3.ValueId), true);
                }

                // Each setting is given the output object it produced.
                io.Output1.SetOutputUnit(until1);
                io.Output2.SetOutputUnit(until2);
                io.Output3.SetOutputUnit(until3);
                AddUNCOutput(io.Title, until1, until2, until3);



            }

            // The three multi-meter outputs are resolved by the settings against this module.
            foreach (RestCalcUNCSetting io in calcData.Settings.ReturnCalculationObjectUNCOutputMM().Where(r => r.Id != null))
            {
                AddUNCOutputMM(io.Title, (Output)io.Output1.AsOutput(this), (Output)io.Output2.AsOutput(this), (Output)io.Output3.AsOutput(this));
            }



            // Mappings are only stored here. UNCOutput ones first run in the UpdateOutputTable
            // call at the end of the constructor, and the rest run on each calculation.
            if (calcData.Settings.Mappings != null)
            {
                foreach (RestCalcMapping mapping in calcData.Settings.Mappings)
                {
                    AddMapping(mapping.FromBlock, mapping.FromId, mapping.FromType, mapping.FromOption, mapping.ToBlock, mapping.ToId, mapping.ToType, mapping.ToOption, mapping.Mode, mapping.Title);
                }
            }
            if (calcData.Settings.Activations != null)
            {
                foreach (RestCalcActivation a in calcData.Settings.Activations)
                {
                    AddActivation(a);
                }
            }

            // Each activation ties a module option to module inputs, outputs or options by id. A
            // failing target is logged and the other targets continue. A failing option lookup
            // logs once and skips the whole activation.
            if (genericActivations != null)
            {
                foreach (RestCalcActivation activation in genericActivations)
                {
                    try
                    {
                        var activatorOption = GetOptionGroup(activation.OptionGroupId).GetOption(activation.OptionId);

                        if (activatorOption != null)
                        {
                            foreach (RestCalcActivationTarget tar in activation.Activates)
                            {
                                try
                                {
                                    // Target types are matched exactly, so a type other than these
                                    // three is ignored silently.
                                    if (tar.Type == "Input")
                                    {
                                        activatorOption.Activates(GetInput(tar.Id));
                                    }
                                    if (tar.Type == "Output")
                                    {
                                        activatorOption.Activates(GetOutput(tar.Id));
                                    }
                                    if (tar.Type == "Option")
                                    {
                                        activatorOption.Activates(GetOptionGroup(tar.Id).GetOption(tar.OptionId));
                                    }

                                }
                                catch (Exception ex)
                                {
                                    System.Console.WriteLine(string.Format("Activations error, {0} {1} {2} ", activation.OptionId, tar.Id, ex.Message));
                                }

                            }
                        }

                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(string.Format("Activations error, {0} {1} {2} ", activation.OptionId, "", ex.Message));
                    }

                }
            }

            // Overrides adjust fields once everything exists. Input, Output and Intermediate
            // overrides find the field, in a block when BlockId is set, and apply IsActiveFalse,
            // IsActiveTrue or ExcludeActivation; inputs also accept SetValue. Each override has
            // its own try, so one failure is logged and the rest still apply.
            if (calcData.Settings.Overrides != null)
            {
                foreach (RestCalcOverride over in calcData.Settings.Overrides)
                {
                    try
                    {
                        if (over.Type == "Input")
                        {
                            var fo = (Input)GetTheInputObject(over.Id, over.BlockId);
                            if (fo != null)
                            {
                                if (over.Action == "IsActiveFalse")
                                {
                                    fo.IsActive = false;

                                }
                                if (over.Action == "IsActiveTrue")
                                {
                                    fo.IsActive = true;
                                }
                                if (over.Action == "ExcludeActivation")
                                {
                                    // ExcludeActivation is handed to the block named by the
                                    // override. When that block cannot be resolved, nothing
                                    // happens.
                                    var tmpBlock = GetTheBlockObject(over.BlockId);
                                    if (tmpBlock != null)
                                    {

                                        tmpBlock.ExcludeActivation(fo);
                                    }

                                }
                                if (over.Action == "SetValue")
                                {
                                    try
                                    {
                                        // double.Parse follows the current culture. An unparsable
                                        // or null value sets the input to NaN rather than keeping
                                        // the old value.
                                        fo.Value = double.Parse(over.Value);
                                    }
                                    catch
                                    {
                                        fo.Value = double.NaN;
                                    }


                                }
                            }
                            else
                            {
                                System.Console.WriteLine(string.Format("Overrides error field not found, {0} {1} {2} {3} ", over.Id, over.BlockId, over.Action, ""));
                            }
                        }
                        if (over.Type == "Output")
                        {

                            var fo = (Output)GetTheOutputObject(over.Id, over.BlockId);
                            if (fo != null)
                            {
                                if (over.Action == "IsActiveFalse")
                                {
                                    fo.IsActive = false;

                                }
                                if (over.Action == "IsActiveTrue")
                                {
                                    fo.IsActive = true;
                                }
                                if (over.Action == "ExcludeActivation")
                                {
                                    var tmpBlock = GetTheBlockObject(over.BlockId);
                                    if (tmpBlock != null)
                                    {

                                        tmpBlock.ExcludeActivation(fo);
                                    }

                                }
                            }
                            else
                            {
                                System.Console.WriteLine(string.Format("Overrides error field not found, {0} {1} {2} {3} ", over.Id, over.BlockId, over.Action, ""));
                            }
                        }

                        if (over.Type == "Intermediate")
                        {

                            var fo = (Output)GetTheIntermediateObject(over.Id, over.BlockId);
                            if (fo != null)
                            {
                                if (over.Action == "IsActiveFalse")
                                {
                                    fo.IsActive = false;

                                }
                                if (over.Action == "IsActiveTrue")
                                {
                                    fo.IsActive = true;
                                }
                                if (over.Action == "ExcludeActivation")
                                {
                                    var tmpBlock = GetTheBlockObject(over.BlockId);
                                    if (tmpBlock != null)
                                    {
                                        tmpBlock.ExcludeActivation(fo);
                                    }

                                }
                            }
                            else
                            {
                                System.Console.WriteLine(string.Format("Overrides error field not found, {0} {1} {2} {3} ", over.Id, over.BlockId, over.Action, ""));
                            }
                        }
                        if (over.Type == "Option")
                        {

                            // Option overrides act only on SetValue, or on IsActive actions with
                            // no option id, which target a whole group. For example, IsActiveFalse
                            // with empty Id and BlockId deactivates group OptionGroupId. SetValue
                            // with an Id assigns the override's Value string to that option as it
                            // is.
                            if (over.Action == "SetValue" || (over.Action.StartsWith("IsActive") && (string.IsNullOrEmpty(over.Id))))
                            {
                                if (string.IsNullOrEmpty(over.BlockId))
                                {
                                    if (string.IsNullOrEmpty(over.Id))
                                    {
                                        try
                                        {
                                            switch (over.Action)
                                            {

                                                // Any other action on a group, including SetValue
                                                // without an Id, leaves the group unchanged.
                                                case "IsActiveFalse":
                                                    GetOptionGroup(over.OptionGroupId).IsActive = false;
                                                    break;
                                                case "IsActiveTrue":
                                                    GetOptionGroup(over.OptionGroupId).IsActive = true;
                                                    break;

                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }                                    else
                                    {

                                        var fo = (IOption)GetOptionGroup(over.OptionGroupId).GetOption(over.Id);
                                        if (fo != null)
                                        {
                                            fo.Value = over.Value;
                                        }
                                        else
                                        {

                                            System.Console.WriteLine(string.Format("Overrides error field not found, {0} {1} {2} {3} ", over.Id, over.BlockId, over.Action, ""));
                                        }
                                    }
                                }
                                else
                                {

                                    // Block-level option overrides set only values. A block that
                                    // cannot be found is passed over without a log message.
                                    var block = GetTheBlockObject(over.BlockId);
                                    if (block != null)
                                    {
                                        var fo = (IOption)block.GetOptionGroup(over.OptionGroupId).GetOption(over.Id);
                                        if (fo != null)
                                        {
                                            fo.Value = over.Value;
                                        }
                                        else
                                        {


                                            System.Console.WriteLine(string.Format("Overrides error field not found, {0} {1} {2} {3} ", over.Id, over.BlockId, over.Action, ""));
                                        }
                                    }

                                }

                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(string.Format("Overrides error, {0} {1} {2} {3} ", over.Id, over.BlockId, over.Action, ex.Message));
                    }
                }
            }

            // When the transmitter group is active, choosing two or three transmitters activates
            // the switch point input. Otherwise all three pressure blocks are taken out of Blocks,
            // which leaves only the configured blocks.
            if (dpTransmitterOptionGroup.IsActive)
            {
                dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
                dpTransmitterOptionGroup.GetOption("3").Activates (GetInput("DP_Threshold"));
            }
            else
            {
                try
                {
                    Blocks.Remove(b002Lo);
                    Blocks.Remove(b002Mid);
                    Blocks.Remove(b002Hi);
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// Each part other than fieldType has every character that is not a letter, digit or hyphen
        /// replaced by 'x' and is upper-cased; null parts become empty. For example, ("In",
        /// "Inputs", "DP_Threshold", "BL002 Lo") gives
        /// In_BlockBL002XLO_GroupINPUTS_FieldDPXTHRESHOLD.
        /// </summary>
        public static string GetFormName(string fieldType, string groupName, string fieldName, string blockName)
        {
            Regex r = new Regex("[^a-zA-Z0123456789-]");
            string block = r.Replace(blockName ?? "", "x").ToUpper();
            string group = r.Replace(groupName ?? "", "x").ToUpper();
            string field = r.Replace(fieldName ?? "", "x").ToUpper();
            return fieldType + "_Block" + block + "_Group" + group + "_Field" + field;
        }

    }
}
