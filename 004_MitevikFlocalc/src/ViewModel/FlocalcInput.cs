using Mitevik.Base;
using Mitevik.Base.Application;
using Mitevik.Base.Control;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Opc;
using Mitevik.Pelrevo.Calculation;
using System;
using System.Collections.Generic;
using System.Globalization;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc.ViewModel
{
    /// <summary>
    /// View-model for one PELREVO input of a calculation. Its value is entered by the user, taken
    /// from an earlier calculation of the workbook, or read from an OPC item; the link is kept in
    /// the calculation's InputSources under InputId.
    /// </summary>
    public class FlocalcInput : BaseModel
    {
        private IInput pelrevoInput;
        private bool updated;
        private List<TreeVM> outputSourcesTree;

        public FlocalcInput(Calculation calculation, FlocalcInputGroup group, IInput pelrevoInput)
            : base()
        {
            Calculation = calculation;
            Group = group;
            this.pelrevoInput = pelrevoInput;
        }

        public Calculation Calculation { get; private set; }

        public FlocalcInputGroup Group { get; private set; }

        public IInput PelrevoInput
        {
            get { return pelrevoInput; }
        }

        /// <summary>
        /// The same key as Calculation.GetFlocalcInputId, e.g. "&lt;guid&gt;_Input_G1_I2".
        /// </summary>
        public string InputId
        {
            get { return Calculation.CalculationId.ToString() + "_Input_" + Group.PelrevoGroup.Id + "_" + pelrevoInput.Id; }
        }

        public string Name
        {
            get { return pelrevoInput.Name; }
        }

        /// <summary>
        /// Written straight to the PELREVO input, so a save or a copy sees it before any run.
        /// </summary>
        public double Value
        {
            get { return pelrevoInput.Value; }
            set
            {
                if (pelrevoInput.Value != value)
                {
                    pelrevoInput.Value = value;
                    Updated = true;
                    Calculation.IsDirty = true;
                    OnPropertyChanged("Value");
                }
            }
        }

        public Enum Units
        {
            get { return pelrevoInput.Units; }
            set
            {
                if (!object.Equals(pelrevoInput.Units, value))
                {
                    pelrevoInput.Units = value;
                    Updated = true;
                    Calculation.IsDirty = true;
                    OnPropertyChanged("Units");
                }
            }
        }

        /// <summary>
        /// True when the value or units changed since the last run.
        /// </summary>
        public bool Updated
        {
            get { return updated; }
            set
            {
                updated = value;
                OnPropertyChanged("Updated");
            }
        }

        /// <summary>
        /// Null for a user-entered value, the FlocalcOutput or FlocalcInput of an earlier workbook
        /// calculation, or an OpcItem. Workbook links are stored by their id.
        /// </summary>
        public object Source
        {
            get
            {
                object source;
                if (!Calculation.InputSources.TryGetValue(InputId, out source))
                {
                    return null;
                }
                string id = source as string;
                if (id != null && Calculation.Workbook != null)
                {
                    return (object)Calculation.Workbook.GetCalculationOutput(id) ?? Calculation.Workbook.GetCalculationInput(id);
                }
                return source;
            }
            set
            {
                if (value == null)
                {
                    Calculation.InputSources.Remove(InputId);
                }
                else if (value is FlocalcOutput)
                {
                    Calculation.InputSources[InputId] = ((FlocalcOutput)value).OutputId;
                }
                else if (value is FlocalcInput)
                {
                    Calculation.InputSources[InputId] = ((FlocalcInput)value).InputId;
                }
                else
                {
                    Calculation.InputSources[InputId] = value;
                }
                Calculation.IsDirty = true;
                OnPropertyChanged("Source");
                OnPropertyChanged("IsUserEntered");
                UpdateSource();
            }
        }

        public bool IsUserEntered
        {
            get { return !Calculation.InputSources.ContainsKey(InputId); }
        }

        /// <summary>
        /// The choices of source, built on first read; set to null to rebuild it.
        /// </summary>
        public List<TreeVM> OutputSourcesTree
        {
            get
            {
                if (outputSourcesTree == null)
                {
                    outputSourcesTree = Calculation.GetOutputSourcesTree();
                }
                return outputSourcesTree;
            }
            set
            {
                outputSourcesTree = value;
                OnPropertyChanged("OutputSourcesTree");
            }
        }

        /// <summary>
        /// Takes the value of a linked workbook output or input. Units are taken too when they are
        /// of the same kind.
        /// </summary>
        public void UpdateSource()
        {
            object source = Source;
            FlocalcOutput output = source as FlocalcOutput;
            FlocalcInput input = source as FlocalcInput;
            if (output != null)
            {
                SetFromSource(output.PelrevoOutput.Value, output.PelrevoOutput.Units);
            }
            else if (input != null)
            {
                SetFromSource(input.Value, input.Units);
            }
        }

        private void SetFromSource(double value, Enum units)
        {
            if (units != null && Units != null && units.GetType().Equals(Units.GetType()))
            {
                Units = units;
            }
            Value = value;
        }

        /// <summary>
        /// Reads the linked OPC item, rounded to ApplicationConfig.OPCInputsSigFig significant
        /// figures. Date and time items are taken as OLE Automation dates.
        /// </summary>
        public void SetOpcInput()
        {
            OpcItem item = Source as OpcItem;
            if (item == null)
            {
                return;
            }

            IOpcServer server = Calculation.ApplicationModel.Host.GetOpcServer(item.Host, item.Server)
                ?? Calculation.ApplicationModel.Host.GetDataCollectorServer(item.Host, item.Server);
            if (server == null)
            {
                return;
            }

            object read = server.ReadValue(item);
            if (read != null)
            {
                double value = read is DateTime ? ((DateTime)read).ToOADate() : Convert.ToDouble(read, CultureInfo.InvariantCulture);
                Value = RoundToSignificantFigures(value, ApplicationConfig.OPCInputsSigFig);
            }
        }

        private static double RoundToSignificantFigures(double value, int figures)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1);
            return scale * Math.Round(value / scale, Math.Min(figures, 15));
        }
    }
}
