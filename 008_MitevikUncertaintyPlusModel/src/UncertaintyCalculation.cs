using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Model
{
    /// <summary>
    /// Base of every uncertainty block and module. A module holds its blocks in Blocks; after an
    /// input or option change the base runs CalculateModuleMethod (wires the block inputs), then
    /// UpdateInputTablesMethod and UpdateOutputTableMetod, before the results are read.
    /// </summary>
    public abstract class UncertaintyCalculation : Calculation
    {
        // Created in field initializers: the base constructor runs the Init methods first.
        private readonly ObservableCollection<UncertaintyCalculation> blocks = new ObservableCollection<UncertaintyCalculation>();
        private readonly List<KeyValuePair<string, OutputValuesWithUncertainties>> uncertaintyOutputs = new List<KeyValuePair<string, OutputValuesWithUncertainties>>();
        private bool updating;
        private Action calculateModuleMethod;

        protected bool firstTime = true;
        protected List<OutputValuesWithUncertainties> _outputValuesWithUncertainties = new List<OutputValuesWithUncertainties>();

        protected UncertaintyCalculation() : base()
        {
            CalibrationDate = DateTime.Today;
            foreach (var block in blocks)
            {
                block.PropertyChanged += Block_PropertyChanged;
            }
            blocks.CollectionChanged += Blocks_CollectionChanged;
        }

        public ObservableCollection<UncertaintyCalculation> Blocks => blocks;
        public string BlockIDKey { get; set; }

        /// <summary>
        /// Set by a module (last in its constructor): the blocks are wired at once, so the first
        /// results read are those of the module's inputs.
        /// </summary>
        public Action CalculateModuleMethod
        {
            get { return calculateModuleMethod; }
            set
            {
                calculateModuleMethod = value;
                if (value != null)
                {
                    Reset();
                }
            }
        }
        public Action UpdateInputTablesMethod { get; set; }
        public Action UpdateOutputTableMetod { get; set; }

        public List<UncertaintyTable> InputTables { get; set; }
        public DataTable OutputTable { get; set; }

        /// <summary>
        /// The (title, value and expanded uncertainties) entries of the report, in the order added.
        /// </summary>
        public List<KeyValuePair<string, OutputValuesWithUncertainties>> UncertaintyOutputs => uncertaintyOutputs;

        public string OptionsTitle { get; set; }
        public bool ShowCalibrationDate { get; set; }
        public DateTime CalibrationDate { get; set; }
        public bool ShowMultipleMeterContent { get; set; }
        public int ShowMultipleMeterInReport { get; set; }
        public bool ExcludeTableOrRow { get; set; }
        public bool ExcludeTableOrRow2 { get; set; }
        public bool IsCompositionBlock { get; set; }
        public CompositionInputGroup CompositionInputs { get; set; }

        protected override void InitOptionGroups() { }
        protected override void InitInputs() { }
        protected override void InitConstants() { }
        protected override void InitIntermediates() { }
        protected override void InitOutputs() { }
        protected override void InitActivations() { }

        public void AddUncertaintyOutput(string title, Output value, Output expAbs, Output expRel)
        {
            AddUncertaintyOutput(title, value, expAbs, expRel, OutputType.BuiltIn);
        }

        public void AddUncertaintyMMOutput(string title, Output value, Output expAbs, Output expRel)
        {
            AddUncertaintyOutput(title, value, expAbs, expRel, OutputType.MultipleMeter);
        }

        private void AddUncertaintyOutput(string title, Output value, Output expAbs, Output expRel, OutputType type)
        {
            uncertaintyOutputs.Add(new KeyValuePair<string, OutputValuesWithUncertainties>(title, new OutputValuesWithUncertainties
            {
                OutputType = type,
                Value = value,
                AbsoluteUncertaintyExpanded = expAbs,
                RelativeUncertaintyExpanded = expRel
            }));
        }

        /// <summary>
        /// Runs after every reset of the results (input or option change of this calculation or of
        /// one of its blocks).
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            if (updating)
            {
                return;
            }
            updating = true;
            try
            {
                CalculateModuleMethod?.Invoke();
                UpdateInputTablesMethod?.Invoke();
                UpdateOutputTableMetod?.Invoke();
                if (blocks.Count > 0)
                {
                    // A module's budget is the tables of its blocks, and its results table the
                    // registered uncertainty outputs.
                    InputTables = blocks.Where(b => b.InputTables != null).SelectMany(b => b.InputTables).ToList();
                    if (uncertaintyOutputs.Count > 0)
                    {
                        OutputTable = CreateUncertaintyOutputTable();
                    }
                }
            }
            finally
            {
                updating = false;
            }
        }

        private DataTable CreateUncertaintyOutputTable()
        {
            var table = new DataTable();
            table.Columns.Add("Quantity");
            table.Columns.Add("Value");
            table.Columns.Add("Expanded absolute uncertainty");
            table.Columns.Add("Expanded relative uncertainty");
            foreach (var entry in uncertaintyOutputs)
            {
                var o = entry.Value;
                table.Rows.Add(entry.Key, Format(o.Value), Format(o.AbsoluteUncertaintyExpanded), Format(o.RelativeUncertaintyExpanded));
            }
            return table;
        }

        private static string Format(Output output)
        {
            if (output == null)
            {
                return string.Empty;
            }
            return output.Units == null ? output.Value.ToString() : output.Value + " " + EnumHelper.GetDescription(output.Units);
        }

        private void Blocks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (UncertaintyCalculation block in e.OldItems)
                {
                    block.PropertyChanged -= Block_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (UncertaintyCalculation block in e.NewItems)
                {
                    block.PropertyChanged += Block_PropertyChanged;
                }
            }
        }

        // A change made in a block (not by this module's own wiring) resets the module too, so
        // the module rewires and its tables follow.
        private void Block_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IgnorePropertyChanges || updating || e.PropertyName != "WarningGroups")
            {
                return;
            }
            ResetOutputs();
        }
    }
}
